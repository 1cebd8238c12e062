namespace bbs.Manage
{
	using System;
	using System.Data;
	
	/// <summary>
	///论坛选项设置 
	/// </summary>
	public class TurnOff : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox disturn;
		protected System.Web.UI.WebControls.CheckBox usereg;
		protected System.Web.UI.WebControls.Button turn;
		protected System.Web.UI.WebControls.TextBox distext;
		protected System.Web.UI.WebControls.CheckBox closeforum;
		protected System.Web.UI.WebControls.TextBox disforum;
		manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			if (!IsPostBack) 
			{
				// Each .config file read here must hold a "body" table with at least one row, or
				// Rows[0] throws.
				usereg.Checked = var.ng_regclose;
				DataSet bgset = new DataSet();
				bgset.ReadXml(var.ng_apppath+"images\\xml\\regclose.config");
				disturn.Text = bgset.Tables["body"].Rows[0]["text"].ToString();
				bgset.Dispose();
				
				DataSet myds = new DataSet();
				myds.ReadXml(var.ng_apppath+"images\\xml\\regagree.config");
				distext.Text = myds.Tables["body"].Rows[0]["text"].ToString();
				myds.Dispose();
		
				closeforum.Checked = var.ng_forumclose;
				DataSet fords = new DataSet();
				fords.ReadXml(var.ng_apppath+"images\\xml\\forumclose.config");
				disforum.Text = fords.Tables["body"].Rows[0]["text"].ToString();
				fords.Dispose();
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
			this.turn.Click += new System.EventHandler(this.turn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Steps run in order: forum open/close, then the registration agreement, then the
		/// registration switch. An empty field stops the request with Server.Transfer, but the
		/// earlier steps stay written.
		/// </summary>
		private void turn_Click(object sender, System.EventArgs e)
		{
			if(closeforum.Checked)
			{
				string disstr = disforum.Text.Trim();
				if(disstr=="")
					Server.Transfer("Info.aspx?v=err&msg=请填写关闭网站的理由");
				// A new DataSet built from the schema with a single fresh row, so the file is
				// replaced wholesale rather than appended to.
				DataSet myds = new DataSet("Board");
				myds.ReadXmlSchema(var.ng_apppath+"images\\xml\\forumclose.xsd");
				DataRow mydr = myds.Tables["body"].NewRow();
				mydr.BeginEdit();
				mydr["text"] = disstr;
				mydr.EndEdit();
				myds.Tables["body"].Rows.Add(mydr);
				myds.WriteXml(var.ng_apppath+"images\\xml\\forumclose.config",XmlWriteMode.WriteSchema);
				myds.Dispose();
				// The close text is rewritten on every save. The flag is written only when the
				// state actually changes.
				if(!var.ng_forumclose)
					setforumclose(true);
				bmm.AddLog_Manage("关闭论坛");
			}
			else
			{
				if(var.ng_forumclose)
					setforumclose(false);
				bmm.AddLog_Manage("开启论坛");
			}
			string tmpstr = distext.Text.Trim();
			if(tmpstr=="")
				Server.Transfer("Info.aspx?v=err&msg=网站注册协议不能为空");
			DataSet myaps = new DataSet("Board");
			myaps.ReadXmlSchema(var.ng_apppath+"images\\xml\\regagree.xsd");
			DataRow myapr = myaps.Tables["body"].NewRow();
			myapr.BeginEdit();
			myapr["text"] = tmpstr;
			myapr.EndEdit();
			myaps.Tables["body"].Rows.Add(myapr);
			myaps.WriteXml(var.ng_apppath+"images\\xml\\regagree.config",XmlWriteMode.WriteSchema);
			myaps.Dispose();
			bmm.AddLog_Manage("编辑注册声明");
			// Both branches end in Server.Transfer, which ends the request.
			if(usereg.Checked)
			{
				string tmpdis = disturn.Text.Trim();
				if(tmpdis=="")
					Server.Transfer("Info.aspx?v=err&msg=请填写暂时关闭注册的说明");
				DataSet myds = new DataSet("Board");
				myds.ReadXmlSchema(var.ng_apppath+"images\\xml\\regclose.xsd");
				DataRow mydr = myds.Tables["body"].NewRow();
				mydr.BeginEdit();
				mydr["text"] = tmpdis;
				mydr.EndEdit();
				myds.Tables["body"].Rows.Add(mydr);
				myds.WriteXml(var.ng_apppath+"images\\xml\\regclose.config",XmlWriteMode.WriteSchema);
				myds.Dispose();
				if(!var.ng_regclose)
					setregclose(true);
				bmm.AddLog_Manage("网站暂停注册");
				Server.Transfer("Info.aspx?msg=设置成功");
			}
			else 
			{
				if(var.ng_regclose)
					setregclose(false);
				bmm.AddLog_Manage("开启网站注册");
				Server.Transfer("Info.aspx?msg=设置成功");
			}
		}

		/// <summary>
		/// Rewrites only the "close" column of the first row in regconfig.config. The shared value
		/// is then updated under lock(typeof(var)), after the file is written.
		/// </summary>
		private void setregclose(bool isclose)
		{
			DataSet dset = new DataSet("Board");
			dset.ReadXmlSchema(var.ng_apppath+"images\\xml\\regconfig.xsd");
			dset.ReadXml(var.ng_apppath+"images\\xml\\regconfig.config");
			DataRow drow = dset.Tables["config"].Rows[0];
			drow.BeginEdit();
			drow["close"] = isclose;
			drow.EndEdit();
			dset.WriteXml(var.ng_apppath+"images\\xml\\regconfig.config",XmlWriteMode.WriteSchema);
			dset.Dispose();
			lock(typeof(var))
			{
				var.ng_regclose = isclose;
			}
		}
		
		/// <summary>
		/// Rewrites only the "close" column of the first config row in Configs.config, which is the
		/// file Setups also edits. The shared value is updated after the write.
		/// </summary>
		private void setforumclose(bool isclose)
		{
			DataSet dset = new DataSet("Board");
			dset.ReadXmlSchema(var.ng_apppath+"images\\xml\\Configs.xsd");
			dset.ReadXml(var.ng_apppath+"images\\xml\\Configs.config");
			DataRow drow = dset.Tables["config"].Rows[0];
			drow.BeginEdit();
			drow["close"] = isclose;
			drow.EndEdit();
			dset.WriteXml(var.ng_apppath+"images\\xml\\Configs.config",XmlWriteMode.WriteSchema);
			dset.Dispose();
			lock(typeof(var))
			{
				var.ng_forumclose = isclose;
			}
		}
	}
}
