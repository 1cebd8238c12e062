namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class ForumAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox forumname;
		protected System.Web.UI.WebControls.TextBox forumdemo;
		protected System.Web.UI.WebControls.TextBox indeximg;
		protected System.Web.UI.WebControls.TextBox logo;
		protected System.Web.UI.WebControls.DropDownList skin;
		protected System.Web.UI.WebControls.DropDownList forumtype;
		protected System.Web.UI.WebControls.TextBox forumpassword;
		protected System.Web.UI.WebControls.TextBox adheader;
		protected System.Web.UI.WebControls.TextBox adfooter;
		protected System.Web.UI.WebControls.Button addok;
		protected System.Web.UI.HtmlControls.HtmlInputHidden manager;
		protected System.Web.UI.WebControls.DropDownList cataname;
		protected System.Web.UI.HtmlControls.HtmlInputHidden rightuser;

		manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);

			if(!Page.IsPostBack)
			{
				skin.DataSource = var.ng_skins;
				skin.DataBind();
				skin.SelectedIndex = 0;

				string i_bbs_by="";
				// A category is added only when KindBy differs from the previous board's, so each
				// consecutive run of boards in ng_boardturn order gives one entry.
				foreach(int i in var.ng_boardturn)
				{
					var.BoardInfo bi = (var.BoardInfo)var.ng_boardlist[i];
					if(bi.KindBy != i_bbs_by)
					{
						i_bbs_by = bi.KindBy;
						// The item text is the category name. The value is KindBy, which
						// addok_Click parses as an integer.
						cataname.Items.Add(new ListItem(bi.BBSName, i_bbs_by));
					}
				}

				logo.Text = var.ng_logo;
				adheader.Text = var.ng_ads_header;
				adfooter.Text = var.ng_ads_footer;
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
			this.addok.Click += new System.EventHandler(this.addok_Click);
			this.Load += new System.EventHandler(Page_Load);
		}

		private void addok_Click(object sender, System.EventArgs e)
		{
			string newbbsby_string = cataname.SelectedItem.Value;
			// Server.Transfer ends the request, so int.Parse never sees an empty value.
			if(newbbsby_string.Trim() == "")
				Server.Transfer("Info.aspx?v=err&msg=所属分类必须选择");
			int newbbsby = int.Parse(newbbsby_string);

			string newboardname = forumname.Text;
			if(newboardname.Trim() == "")
				Server.Transfer("Info.aspx?v=err&msg=论坛名称必须填写");

			string BBSBy="";
			string BBSName="";
			// One pass finds the chosen category's name and rejects a board name equal, by exact
			// string comparison, to any existing board.
			foreach(int i in var.ng_boardturn)
			{
				var.BoardInfo bi = (var.BoardInfo)var.ng_boardlist[i];
				if(bi.KindBy != BBSBy)
				{
					BBSBy = bi.KindBy;
					if(BBSBy == newbbsby_string)
						BBSName = bi.BBSName;
				}

				if(bi.BoardName == newboardname)
					Server.Transfer("Info.aspx?v=err&msg=已经有同名论坛存在");
			}

			// BBSName stays empty when no cached board belongs to the chosen category.
			if(BBSBy == "" || BBSName == "")
				Server.Transfer("Info.aspx?v=err&msg=您所选择的分类并不存在");

			string newdemo = forumdemo.Text.Trim();
			if(newdemo == "")
				Server.Transfer("Info.aspx?v=err&msg=论坛说明必须填写");

			string newlogo = logo.Text.Trim();
			if(newlogo == "")
				Server.Transfer("Info.aspx?v=err&msg=论坛徽标必须填写");

			string newmanager = manager.Value.Trim();
			string newindeximg = indeximg.Text.Trim();
			string newskin = skin.SelectedItem.Value.Trim();
			string newboardtype = forumtype.SelectedItem.Value.Trim();
			string newuserpassword = forumpassword.Text.Trim();
			string newrightuser = rightuser.Value.Trim();
			string newadheader = adheader.Text.Trim();
			string newadfooter = adfooter.Text.Trim();

			System.Data.OleDb.OleDbConnection myConn = new System.Data.OleDb.OleDbConnection(var.ng_conn);
			myConn.Open();

			try
			{
				// The new board takes the highest ng_boardby in the category plus one, placing it
				// last. If the table holds no row for this category, ExecuteScalar returns null
				// and the cast throws.
				System.Data.OleDb.OleDbCommand myCommand = new System.Data.OleDb.OleDbCommand("select top 1 [ng_boardby] from [ng_board] where [ng_bbsby]=" + newbbsby_string + " order by [ng_boardby] desc", myConn);
				int i_boardby = (int)myCommand.ExecuteScalar();

				// OleDb binds ? by position, so the Add calls below must follow the column list
				// order.
				myCommand.CommandText = "insert into [ng_board]([ng_skin], [ng_chkuser], [userpassword], [ng_newvar], [ng_intro], [ng_manager], [ng_logo], [ng_bbsname], [ng_bbsby], [ng_icon], [ng_boardtype], [ng_boardname], [ng_boardby], [ng_ads_header], [ng_ads_footer]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_skin", System.Data.OleDb.OleDbType.WChar, 50, "ng_skin"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_chkuser", System.Data.OleDb.OleDbType.WChar, 0, "ng_chkuser"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("userpassword", System.Data.OleDb.OleDbType.WChar, 50, "userpassword"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_newvar", System.Data.OleDb.OleDbType.Boolean, 2, "ng_newvar"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_intro", System.Data.OleDb.OleDbType.WChar, 0, "ng_intro"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_manager", System.Data.OleDb.OleDbType.WChar, 255, "ng_manager"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_logo", System.Data.OleDb.OleDbType.WChar, 255, "ng_logo"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_bbsname", System.Data.OleDb.OleDbType.WChar, 50, "ng_bbsname"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_bbsby", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_bbsby", System.Data.DataRowVersion.Current, null));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_icon", System.Data.OleDb.OleDbType.WChar, 255, "ng_icon"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_boardtype", System.Data.OleDb.OleDbType.WChar, 8, "ng_boardtype"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_boardname", System.Data.OleDb.OleDbType.WChar, 50, "ng_boardname"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_boardby", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_boardby", System.Data.DataRowVersion.Current, null));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_ads_header", System.Data.OleDb.OleDbType.WChar, 0, "ng_ads_header"));
				myCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_ads_footer", System.Data.OleDb.OleDbType.WChar, 0, "ng_ads_footer"));
				myCommand.Parameters["ng_skin"].Value = newskin;
				myCommand.Parameters["ng_chkuser"].Value = newrightuser;
				myCommand.Parameters["userpassword"].Value = newuserpassword;
				// New boards start with NewVar false, so pages such as GetTitle use var.systemvar
				// for them.
				myCommand.Parameters["ng_newvar"].Value = false;
				myCommand.Parameters["ng_intro"].Value = newdemo;
				myCommand.Parameters["ng_manager"].Value = newmanager;
				myCommand.Parameters["ng_logo"].Value = newlogo;
				myCommand.Parameters["ng_bbsname"].Value = BBSName;
				myCommand.Parameters["ng_bbsby"].Value = newbbsby;
				myCommand.Parameters["ng_icon"].Value = newindeximg;
				myCommand.Parameters["ng_boardtype"].Value = newboardtype;
				myCommand.Parameters["ng_boardname"].Value = newboardname;
				myCommand.Parameters["ng_boardby"].Value = i_boardby + 1;
				myCommand.Parameters["ng_ads_header"].Value = newadheader;
				myCommand.Parameters["ng_ads_footer"].Value = newadfooter;

				// Anything other than exactly one inserted row is treated as a failure.
				if(myCommand.ExecuteNonQuery() != 1)
				{
					myConn.Close();
					myConn.Dispose();
					// Server.Transfer ends the request by throwing, so the finally block still
					// runs after this.
					Server.Transfer("Info.aspx?v=err&msg=更新数据库发生错误");
				}

				// Runs inside the try so the connection is still open.
				bmm.GlobalForum(myConn);
			}
			finally
			{
				myConn.Close();
				myConn.Dispose();
			}
			// The log entry is written only after the insert succeeded and the connection is
			// closed.
			bmm.AddLog_Manage("在分类(<font class=\"plus\">" + BBSName + "</font>)中添加论坛(<font class=\"plus\">" + newboardname + "</font>)");

			Server.Transfer("Info.aspx?msg=新的论坛已经成功添加");
		}
	}
}
