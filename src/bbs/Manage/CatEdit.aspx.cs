namespace bbs.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Data.OleDb;

	/// <summary>
	///		CatEdit 的摘要说明。
	/// </summary>
	public class CatEdit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox indeximg;
		protected System.Web.UI.WebControls.TextBox logo;
		protected System.Web.UI.WebControls.DropDownList skin;
		protected System.Web.UI.WebControls.DropDownList forumtype;
		protected System.Web.UI.WebControls.TextBox forumpassword;
		protected System.Web.UI.WebControls.TextBox adheader;
		protected System.Web.UI.WebControls.TextBox adfooter;
		protected System.Web.UI.WebControls.Button addok;
		protected System.Web.UI.HtmlControls.HtmlInputHidden manager;
		protected System.Web.UI.HtmlControls.HtmlInputHidden rightuser;
		protected System.Web.UI.WebControls.DropDownList cataname;
		protected System.Web.UI.WebControls.TextBox forumname;
		protected System.Web.UI.WebControls.TextBox forumdemo;
	
		private int forum;
        private var.BoardInfo bi;
		private manageinc bmm = new manageinc();
	
		/// <summary>
		/// forum must be a numeric query value, or int.Parse throws. It is checked against
		/// ng_catturn before ng_catlist is read.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
            forum = int.Parse(Request.QueryString["forum"]);
            if (!var.ng_catturn.Contains(forum))
            {
                Server.Transfer("Info.aspx?v=err&msg=此分类不存在");
            }
            bi = (var.BoardInfo)var.ng_catlist[forum];
            if (!Page.IsPostBack)
            {
                inc i = new inc();
                skin.DataSource = var.ng_skins;
                skin.DataBind();
                // The stored skin is preselected only if it is still installed. Otherwise the list
                // keeps its first item.
                if (var.ng_skins.Contains(bi.Skin))
                {
                    i.SetSelected(skin, bi.Skin, true);
                }
                // The category is shown but cannot be changed. The update below leaves ng_bbsname,
                // ng_bbsby and ng_boardby as they are.
                cataname.Items.Add(bi.BBSName);
				cataname.Enabled = false;
				forumname.Text = bi.BoardName;
				forumdemo.Text = bi.Memo;
				indeximg.Text = bi.IndexIMG;
				logo.Text = bi.Logo;
                i.SetSelected(forumtype, bi.BoardType, true);
                forumpassword.Text = bi.PassWord;
				adheader.Text = bi.Ads_Header;
				adfooter.Text = bi.Ads_Footer;
				manager.Value = bi.Manager;
				rightuser.Value = bi.RightUser;
			}
		}

		#region Web Form 设计器生成的代码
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
			this.addok.Click += new System.EventHandler(this.addok_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void addok_Click(object sender, System.EventArgs e)
		{
			// The name is checked after trimming but stored and compared as entered.
			string strboardname = forumname.Text;
			if(strboardname.Trim() == "")
			{
				Server.Transfer("Info.aspx?v=err&msg=分类名称必须填写");
			}

			foreach(int intForum in var.ng_catturn)
			{
                var.BoardInfo BoardInfo = (var.BoardInfo)var.ng_catlist[intForum];
				// The entry's own id is skipped, so keeping its current name is not a clash.
				if(BoardInfo.BoardName == strboardname && forum != intForum)
				{
					Server.Transfer("Info.aspx?v=err&msg=已经有同名分类存在");
				}
			}

			string boardmemo = forumdemo.Text.Trim();
			if(boardmemo == "")
			{
				Server.Transfer("Info.aspx?v=err&msg=分类说明必须填写");
			}

			string boardlogo = logo.Text.Trim();
			if(boardlogo == "")
			{
				Server.Transfer("Info.aspx?v=err&msg=分类Logo必须填写");
			}

			string boardmanager = manager.Value.Trim();

			string boardimage = indeximg.Text.Trim();

			string boardskin = skin.SelectedItem.Value.Trim();
			
			string boardstyle = forumtype.SelectedItem.Value.Trim();

			string pass = forumpassword.Text.Trim();

			string rightuserlist = rightuser.Value.Trim();

			string boardadheader = adheader.Text.Trim();
			string boardadfooter = adfooter.Text.Trim();

			OleDbConnection cn = new OleDbConnection(var.ng_conn);
			cn.Open();
			// ng_newvar is not in this update, so the entry's custom-options flag stays as it was.
			OleDbCommand oleCmd = new OleDbCommand(
				"update [ng_cat] set [ng_skin]=?, [ng_chkuser]=?, [userpassword]=?, [ng_intro]=?, [ng_manager]=?, [ng_logo]=?, [ng_icon]=?, [ng_boardtype]=?, [ng_boardname]=?, [ng_ads_header]=?, [ng_ads_footer]=? where [id]=" + forum, cn);

			// OLE DB binds "?" by position, so this Add order must match the SET list.
			oleCmd.Parameters.Add(new OleDbParameter("ng_skin", OleDbType.VarWChar, 50, "ng_skin"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_chkuser", OleDbType.VarWChar, 0, "ng_chkuser"));
			oleCmd.Parameters.Add(new OleDbParameter("userpassword", OleDbType.VarWChar, 50, "userpassword"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_intro", OleDbType.VarWChar, 0, "ng_intro"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_manager", OleDbType.VarWChar, 255, "ng_manager"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_logo", OleDbType.VarWChar, 255, "ng_logo"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_icon", OleDbType.VarWChar, 255, "ng_icon"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_boardtype", OleDbType.VarWChar, 8, "ng_boardtype"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_boardname", OleDbType.VarWChar, 50, "ng_boardname"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_ads_header", OleDbType.VarWChar, 0, "ng_ads_header"));
			oleCmd.Parameters.Add(new OleDbParameter("ng_ads_footer", OleDbType.VarWChar, 0, "ng_ads_footer"));

			oleCmd.Parameters["ng_skin"].Value = boardskin;
			oleCmd.Parameters["ng_chkuser"].Value = rightuserlist;
			oleCmd.Parameters["userpassword"].Value = pass;
			oleCmd.Parameters["ng_intro"].Value = boardmemo;
			oleCmd.Parameters["ng_manager"].Value = boardmanager;
			oleCmd.Parameters["ng_logo"].Value = boardlogo;
			oleCmd.Parameters["ng_icon"].Value = boardimage;
			oleCmd.Parameters["ng_boardtype"].Value = boardstyle;
			oleCmd.Parameters["ng_boardname"].Value = strboardname;
			oleCmd.Parameters["ng_ads_header"].Value = boardadheader;
			oleCmd.Parameters["ng_ads_footer"].Value = boardadfooter;

			// Exactly one row must change for the id in the query.
			if(oleCmd.ExecuteNonQuery() != 1)
			{
				cn.Close();
                cn.Dispose();
                Server.Transfer("Info.aspx?v=err&msg=更新数据库发生错误");
			}

            // The cached lists are reloaded before the connection is closed.
            bmm.GlobalForum(cn);
			cn.Close();
            cn.Dispose();
			// bi still holds the values loaded before the update, which lets the log show the old
			// name and any rename.
			bmm.AddLog_Manage("编辑分类(<font class=\"plus\">" + bi.BoardName + "</font>)的参数"
				+ (strboardname == bi.BoardName? "":"(更名为<font class=\"plus\">" + strboardname + "</font>)"));
            Server.Transfer("Info.aspx?msg=分类参数已经成功修改");
		}
	}
}
