namespace bbs.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class EditClass : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox cataname;
		protected System.Web.UI.WebControls.TextBox cataid;
		protected System.Web.UI.WebControls.Button editok;

		manageinc bmm = new manageinc();
		private string r_cataid;
		private string r_cataname;

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);

			// int.Parse throws on a missing or non-numeric cataid; keeping the re-formatted number
			// means only integer text is concatenated into the SQL below.
			r_cataid = int.Parse(Request.QueryString["cataid"]).ToString();
			r_cataname = Request.QueryString["cataname"];

			if(!Page.IsPostBack)
			{
				cataid.Text = r_cataid;
				cataid.Enabled = false;
				cataname.Text = r_cataname;
			}
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.editok.Click += new System.EventHandler(this.editok_Click);
			this.Load += new System.EventHandler(Page_Load);
		}

		private void editok_Click(object sender, System.EventArgs e)
		{
			string newname = cataname.Text;

			if(newname.Trim() == "")
				Server.Transfer("Info.aspx?v=err&msg=新分类名称必须填写");

			if(newname == r_cataname)
				Server.Transfer("Info.aspx?v=err&msg=新分类名称和旧分类名称相同，无须更改");

			System.Data.OleDb.OleDbConnection myConn = new System.Data.OleDb.OleDbConnection(var.ng_conn);
			myConn.Open();

			// Matching on the old name too means a concurrent rename by another admin updates zero
			// rows, which is caught below.
			System.Data.OleDb.OleDbCommand myCommand = new System.Data.OleDb.OleDbCommand("update [ng_cat] set [ng_bbsname]=? where [ng_bbsby]=" + r_cataid + " and [ng_bbsname]=?", myConn);
			// OleDb binds ? by position, so the first Add fills the new name and the second the
			// old one.
			myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_bbsname1", System.Data.OleDb.OleDbType.WChar, 50, "ng_bbsname1"));
			myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_bbsname2", System.Data.OleDb.OleDbType.WChar, 50, "ng_bbsname2"));
			myCommand.Parameters["ng_bbsname1"].Value = newname;
			myCommand.Parameters["ng_bbsname2"].Value = r_cataname;
			// Server.Transfer ends the request, so the connection must be closed before it.
			if(myCommand.ExecuteNonQuery() < 1)
			{
				myConn.Close();
				myConn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=更新失败,可能是多个管理员同时进行了操作造成数据不同步");
			}

			bmm.GlobalForum(myConn);
			myConn.Close();
			myConn.Dispose();
			bmm.AddLog_Manage("将分类(<font class=\"plus\">" + r_cataname + "</font>)更名为(<font class=\"plus\">" + newname + "</font>)");

			Server.Transfer("Info.aspx?msg=已经成功更新了分类名称");
		}
	}
}
