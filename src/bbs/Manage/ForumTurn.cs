namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		ForumTurn 的摘要说明。
	/// </summary>
	public class ForumTurn : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.CheckBox closeforum;
		protected System.Web.UI.WebControls.TextBox distext;
		protected System.Web.UI.WebControls.Button turn;

		private manageinc bmm = new manageinc();

		/// <summary>
		/// On first load this shows the stored closed flag and notice text. forumclose.config must
		/// hold a body table with at least one row, or Rows[0] throws.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			if(!this.Page.IsPostBack)
			{
				this.closeforum.Checked=var.ng_forumclose;
				DataSet MyDataSet = new DataSet();
				MyDataSet.ReadXml(var.ng_apppath + "bbslib\\xml\\forumclose.config");
				this.distext.Text=MyDataSet.Tables["body"].Rows[0]["text"].ToString();
				MyDataSet.Dispose();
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
			this.turn.Click +=new EventHandler(this.turn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void turn_Click(object sender, System.EventArgs e)
		{
			if(this.closeforum.Checked)
			{
				//服务器申请关闭论坛
				string mybody=this.distext.Text.Trim();
				// Closing needs a non-empty notice. Server.Transfer ends the request here, so
				// neither file is written.
				if(mybody=="")
				{
					Server.Transfer("Info.aspx?v=err&msg=关闭论坛需要填写站长说明");
				}
				//动态构建XML格式
				DataSet MyDataSet = new DataSet("NowBoard");
				MyDataSet.ReadXmlSchema(var.ng_apppath + "bbslib\\xml\\forumclose.xsd"); //原结构
				DataRow mydata;
				mydata = MyDataSet.Tables["body"].NewRow();
				mydata.BeginEdit();
				mydata["text"]=mybody;
				mydata.EndEdit();
				MyDataSet.Tables["body"].Rows.Add(mydata);
				// Overwrites the file with this single body row, which Page_Load shows next time.
				// IgnoreSchema keeps the schema in the .xsd only.
				MyDataSet.WriteXml(var.ng_apppath + "bbslib\\xml\\forumclose.config", XmlWriteMode.IgnoreSchema);
				MyDataSet.Dispose();

				// The flag is rewritten only when it changes, so closing an already closed forum
				// just replaces the notice.
				if(var.ng_forumclose==false)
				{
					setforumclose(true);
				}
				//记录日志
				bmm.AddLog_Manage("关闭论坛");
				Server.Transfer("Info.aspx?msg=论坛已经关闭");
			}
			else
			{
				if(var.ng_forumclose==true)
				{
					setforumclose(false);
				}
				//记录日志
				bmm.AddLog_Manage("开启论坛");
				Server.Transfer("Info.aspx?msg=论坛已经开启");
			}
		}

		/// <summary>
		/// The flag is written to forumconfig.config first, then to var.ng_forumclose. The
		/// in-memory write takes the same lock on var that the other manage pages here use.
		/// </summary>
		private void setforumclose(bool isclose)
		{
			DataSet MyDataSet = new DataSet("NowBoard");
			MyDataSet.ReadXmlSchema(var.ng_apppath + "bbslib\\xml\\forumconfig.xsd");
			MyDataSet.ReadXml(var.ng_apppath + "bbslib\\xml\\forumconfig.config");
			DataRow mydata=MyDataSet.Tables["config"].Rows[0];
			mydata.BeginEdit();
			mydata["close"]=isclose;
			mydata.EndEdit();
			MyDataSet.WriteXml(var.ng_apppath + "bbslib\\xml\\forumconfig.config", XmlWriteMode.IgnoreSchema);
			MyDataSet.Dispose();

			//锁定全局变量
			lock(typeof(var))
			{
				var.ng_forumclose=isclose;
			}
		}
	}
}
