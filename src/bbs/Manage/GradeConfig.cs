namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		GradeConfig 的摘要说明。
	/// </summary>
	public class GradeConfig : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox n0;
		protected System.Web.UI.WebControls.TextBox t1;
		protected System.Web.UI.WebControls.TextBox n1;
		protected System.Web.UI.WebControls.TextBox t2;
		protected System.Web.UI.WebControls.TextBox n2;
		protected System.Web.UI.WebControls.TextBox t3;
		protected System.Web.UI.WebControls.TextBox n3;
		protected System.Web.UI.WebControls.TextBox t4;
		protected System.Web.UI.WebControls.TextBox n4;
		protected System.Web.UI.WebControls.TextBox t5;
		protected System.Web.UI.WebControls.TextBox n5;
		protected System.Web.UI.WebControls.TextBox t6;
		protected System.Web.UI.WebControls.TextBox n6;
		protected System.Web.UI.WebControls.TextBox t7;
		protected System.Web.UI.WebControls.TextBox n7;
		protected System.Web.UI.WebControls.TextBox t8;
		protected System.Web.UI.WebControls.TextBox n8;
		protected System.Web.UI.WebControls.TextBox t9;
		protected System.Web.UI.WebControls.TextBox n9;
		protected System.Web.UI.WebControls.TextBox t10;
		protected System.Web.UI.WebControls.TextBox n10;
		protected System.Web.UI.WebControls.TextBox t11;
		protected System.Web.UI.WebControls.TextBox n11;
		protected System.Web.UI.WebControls.TextBox t12;
		protected System.Web.UI.WebControls.TextBox n12;
		protected System.Web.UI.WebControls.TextBox t13;
		protected System.Web.UI.WebControls.TextBox n13;
		protected System.Web.UI.WebControls.TextBox t14;
		protected System.Web.UI.WebControls.TextBox n14;
		protected System.Web.UI.WebControls.TextBox t15;
		protected System.Web.UI.WebControls.TextBox n15;
		protected System.Web.UI.WebControls.TextBox t16;
		protected System.Web.UI.WebControls.TextBox n16;
		protected System.Web.UI.WebControls.TextBox t17;
		protected System.Web.UI.WebControls.TextBox n17;
		protected System.Web.UI.WebControls.TextBox t18;
		protected System.Web.UI.WebControls.TextBox n18;
		protected System.Web.UI.WebControls.TextBox t19;
		protected System.Web.UI.WebControls.TextBox n19;
		protected System.Web.UI.WebControls.TextBox t20;
		protected System.Web.UI.WebControls.TextBox n20;
		protected System.Web.UI.WebControls.TextBox nzbz;
		protected System.Web.UI.WebControls.TextBox ntz;
		protected System.Web.UI.WebControls.Button editnow;

		private manageinc bmm = new manageinc();

		/// <summary>
		/// Fills the form from the cached arrays, so both need at least 21 entries. Grade 0 has a
		/// name but no post count box.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			bmm.CheckUser(false);
			if(!this.Page.IsPostBack)
			{
				int[] mygradetopic=var.ng_gradetopic;
				string[] mygradename=var.ng_gradename;
				this.n0.Text=mygradename[0];
				this.t1.Text=mygradetopic[1].ToString();
				this.n1.Text=mygradename[1];
				this.t2.Text=mygradetopic[2].ToString();
				this.n2.Text=mygradename[2];
				this.t3.Text=mygradetopic[3].ToString();
				this.n3.Text=mygradename[3];
				this.t4.Text=mygradetopic[4].ToString();
				this.n4.Text=mygradename[4];
				this.t5.Text=mygradetopic[5].ToString();
				this.n5.Text=mygradename[5];
				this.t6.Text=mygradetopic[6].ToString();
				this.n6.Text=mygradename[6];
				this.t7.Text=mygradetopic[7].ToString();
				this.n7.Text=mygradename[7];
				this.t8.Text=mygradetopic[8].ToString();
				this.n8.Text=mygradename[8];
				this.t9.Text=mygradetopic[9].ToString();
				this.n9.Text=mygradename[9];
				this.t10.Text=mygradetopic[10].ToString();
				this.n10.Text=mygradename[10];
				this.t11.Text=mygradetopic[11].ToString();
				this.n11.Text=mygradename[11];
				this.t12.Text=mygradetopic[12].ToString();
				this.n12.Text=mygradename[12];
				this.t13.Text=mygradetopic[13].ToString();
				this.n13.Text=mygradename[13];
				this.t14.Text=mygradetopic[14].ToString();
				this.n14.Text=mygradename[14];
				this.t15.Text=mygradetopic[15].ToString();
				this.n15.Text=mygradename[15];
				this.t16.Text=mygradetopic[16].ToString();
				this.n16.Text=mygradename[16];
				this.t17.Text=mygradetopic[17].ToString();
				this.n17.Text=mygradename[17];
				this.t18.Text=mygradetopic[18].ToString();
				this.n18.Text=mygradename[18];
				this.t19.Text=mygradetopic[19].ToString();
				this.n19.Text=mygradename[19];
				this.t20.Text=mygradetopic[20].ToString();
				this.n20.Text=mygradename[20];
				this.nzbz.Text=var.ng_gradename_zbz;
				this.ntz.Text=var.ng_gradename_tz;
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.editnow.Click += new System.EventHandler(this.editnow_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Index i in both arrays is grade id i (0 to 20). The values are written into the matching
		/// rows of grade.config.
		/// </summary>
		private void editnow_Click(object sender, System.EventArgs e)
		{
			//准备21个变量
			int[] gradetopic=new int[21];
			// Grade 0 always needs 0 posts.
			gradetopic[0]=0;
			// CheckT ends the request at the first bad box, so grade.config is written only when
			// all 20 counts are positive integers.
			gradetopic[1]=CheckT(this.t1.Text);
			gradetopic[2]=CheckT(this.t2.Text);
			gradetopic[3]=CheckT(this.t3.Text);
			gradetopic[4]=CheckT(this.t4.Text);
			gradetopic[5]=CheckT(this.t5.Text);
			gradetopic[6]=CheckT(this.t6.Text);
			gradetopic[7]=CheckT(this.t7.Text);
			gradetopic[8]=CheckT(this.t8.Text);
			gradetopic[9]=CheckT(this.t9.Text);
			gradetopic[10]=CheckT(this.t10.Text);
			gradetopic[11]=CheckT(this.t11.Text);
			gradetopic[12]=CheckT(this.t12.Text);
			gradetopic[13]=CheckT(this.t13.Text);
			gradetopic[14]=CheckT(this.t14.Text);
			gradetopic[15]=CheckT(this.t15.Text);
			gradetopic[16]=CheckT(this.t16.Text);
			gradetopic[17]=CheckT(this.t17.Text);
			gradetopic[18]=CheckT(this.t18.Text);
			gradetopic[19]=CheckT(this.t19.Text);
			gradetopic[20]=CheckT(this.t20.Text);
			// Names are not checked, so an empty name is stored as an empty string.
			string[] gradename=new string[21];
			gradename[0]=this.n0.Text.Trim();
			gradename[1]=this.n1.Text.Trim();
			gradename[2]=this.n2.Text.Trim();
			gradename[3]=this.n3.Text.Trim();
			gradename[4]=this.n4.Text.Trim();
			gradename[5]=this.n5.Text.Trim();
			gradename[6]=this.n6.Text.Trim();
			gradename[7]=this.n7.Text.Trim();
			gradename[8]=this.n8.Text.Trim();
			gradename[9]=this.n9.Text.Trim();
			gradename[10]=this.n10.Text.Trim();
			gradename[11]=this.n11.Text.Trim();
			gradename[12]=this.n12.Text.Trim();
			gradename[13]=this.n13.Text.Trim();
			gradename[14]=this.n14.Text.Trim();
			gradename[15]=this.n15.Text.Trim();
			gradename[16]=this.n16.Text.Trim();
			gradename[17]=this.n17.Text.Trim();
			gradename[18]=this.n18.Text.Trim();
			gradename[19]=this.n19.Text.Trim();
			gradename[20]=this.n20.Text.Trim();

			//读入配置文件
			DataSet MyDataSet = new DataSet("NowBoard");
			// The schema is loaded first so that id is typed as int. Without it ReadXml infers
			// string columns, and the (int) cast below throws.
			MyDataSet.ReadXmlSchema(var.ng_apppath + "bbslib\\xml\\grade.xsd"); //原结构
			MyDataSet.ReadXml(var.ng_apppath + "bbslib\\xml\\grade.config");
			// Rows are matched by id, not by position. Any id other than -2 or -1 indexes the
			// arrays, so it must be in 0..20 or the lookup throws.
			foreach(DataRow mydata in MyDataSet.Tables["grade"].Rows)
			{
				int myid=(int) mydata["id"];
				switch(myid)
				{
					// Row -2 takes the name from ntz and always keeps t at 0.
					case -2:
						mydata.BeginEdit();
						mydata["t"]=0;
						mydata["n"]=this.ntz.Text.Trim();
						mydata.EndEdit();
						break;
					// Row -1 takes the name from nzbz and always keeps t at 0.
					case -1:
						mydata.BeginEdit();
						mydata["t"]=0;
						mydata["n"]=this.nzbz.Text.Trim();
						mydata.EndEdit();
						break;
					default:
						mydata.BeginEdit();
						mydata["t"]=gradetopic[myid];
						mydata["n"]=gradename[myid];
						mydata.EndEdit();
						break;
				}
			}

			// IgnoreSchema writes data only, and the structure stays in grade.xsd.
			MyDataSet.WriteXml(var.ng_apppath + "bbslib\\xml\\grade.config", XmlWriteMode.IgnoreSchema);
			MyDataSet.Dispose();

			//重建索引
			inc ic=new inc();
			// Comes after WriteXml, so anything it reads from grade.config is already the new
			// data.
			ic.GetGradeInfo();

			//记录日志
			bmm.AddLog_Manage("更改论坛等级设置");
			Server.Transfer("Info.aspx?msg=已经成功更改论坛等级设置");
		}

		/// <summary>
		/// Returns the box as a positive int. Empty, non-numeric, overflowing, zero or negative
		/// input ends the request through Server.Transfer.
		/// </summary>
		private int CheckT(string v)
		{
			//检测帖子发放数量
			int myint;
			try
			{
				myint=int.Parse(v.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=要求的帖数必须填写数字");
				return 0;	//实际这句没有用
			}
			if(myint<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=要求的帖数必须为正数");
			}
			return myint;
		}

	}
}
