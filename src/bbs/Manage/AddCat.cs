namespace bbs.Manage {
	using System.Data.OleDb;

	/// <summary>
	/// AddCat 的摘要说明。
	/// </summary>
	public class AddCat : System.Web.UI.Page {
		protected System.Web.UI.WebControls.TextBox cataname;
		protected System.Web.UI.WebControls.TextBox forumname;
		protected System.Web.UI.WebControls.TextBox forumdemo;
		protected System.Web.UI.WebControls.TextBox indeximg;
		protected System.Web.UI.WebControls.TextBox logo;
		protected System.Web.UI.HtmlControls.HtmlInputHidden manager;
		protected System.Web.UI.WebControls.TextBox forumpassword;
		protected System.Web.UI.WebControls.TextBox adheader;
		protected System.Web.UI.WebControls.TextBox adfooter;
		protected System.Web.UI.HtmlControls.HtmlInputHidden rightuser;
		protected System.Web.UI.WebControls.Button addok;
		protected System.Web.UI.WebControls.DropDownList skin;
		protected System.Web.UI.WebControls.DropDownList forumtype;

		private manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e) {
			bmm.CheckUser(false);
			if (!Page.IsPostBack) {
				skin.DataSource = @var.ng_skins;
				skin.DataBind();
				skin.SelectedIndex = 0;
				logo.Text = @var.ng_logo;
				adheader.Text = @var.ng_ads_header;
				adfooter.Text = @var.ng_ads_footer;
			}
		}

		protected override void OnInit(System.EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {
			this.addok.Click += new System.EventHandler(this.addok_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Validation runs in order, and each Server.Transfer ends the request before the insert.
		/// </summary>
		private void addok_Click(object sender, System.EventArgs e) {
			// 验证输入是否合法
			// 商品大类名称
			string cataName = cataname.Text;
			if (cataName.Trim() == "") {
				Server.Transfer("Info.aspx?v=err&msg=商品大类名称必须填写");
			}
			// 商品小类名称
			string boardName = forumname.Text;
			if (boardName.Trim() == "") {
				Server.Transfer("Info.aspx?v=err&msg=商品小类名称必须填写");
			}
			// 验证名称不能重名 
			string temp = "";
			int newKindBy = 0;
			// ng_catturn must list rows of one category together, because a group starts only
			// where KindBy changes. newKindBy becomes the highest KindBy plus 1; for example 1,1,4
			// gives 5, and no rows give 0.
			foreach (int key in @var.ng_catturn) {
				var.BoardInfo info = (var.BoardInfo) @var.ng_catlist[key];
				if (info.KindBy != temp) { // 是分类名称
					temp = info.KindBy;
					int kindBy = int.Parse(temp);
					if (kindBy >= newKindBy) { // 得到最大的排序 
						newKindBy = kindBy + 1;
					}
					// Only the first row of each group is checked for the category name, since the
					// group shares BBSName.
					if (info.BBSName == cataName) {
						Server.Transfer("Info.aspx?v=err&msg=已经有同名商品大类存在");
					}
				}
				// Subcategory names must be unique across all categories, not just within one.
				if (info.BoardName == boardName) {
					Server.Transfer("Info.aspx?v=err&msg=已经有同名商品小类存在");
				}
			}
			// 商城简介
			string catDemo = forumdemo.Text.Trim();
			if (catDemo == "") {
				Server.Transfer("Info.aspx?v=err&msg=分类说明必须填写");
			}
			// 商城Logo
			string catLogo = logo.Text.Trim();
			if (catLogo == "") {
				Server.Transfer("Info.aspx?v=err&msg=分类Logo必须填写");
			}
			// 商城管理员
			string catManager = manager.Value.Trim();
			// 首页图片
			string indeximgStr = indeximg.Text.Trim();
			// 选择的皮肤名
			string skinStr = skin.SelectedItem.Value.Trim();
			// 商城访问类型
			string type = forumtype.SelectedItem.Value.Trim();
			string pass = forumpassword.Text.Trim();
			string pms = rightuser.Value.Trim();
			string adheaderStr = adheader.Text.Trim();
			string adfooterStr = adfooter.Text.Trim();
			// 插入数据库
			OleDbConnection conn = new OleDbConnection(var.ng_conn);
			conn.Open();
			// Parameters are matched to "?" by position, so their Add order must follow the column
			// list.
			OleDbCommand sqlCommand = new OleDbCommand("insert into [ng_cat]([ng_skin], [ng_chkuser], [userpassword], [ng_newvar], [ng_intro], [ng_manager], [ng_logo], [ng_bbsname], [ng_bbsby], [ng_icon], [ng_boardtype], [ng_boardname], [ng_boardby], [ng_ads_header], [ng_ads_footer]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", conn);
			sqlCommand.Parameters.Add(new OleDbParameter("ng_skin", OleDbType.VarWChar, 50, "ng_skin"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_chkuser", OleDbType.VarWChar, 0, "ng_chkuser"));
			sqlCommand.Parameters.Add(new OleDbParameter("userpassword", OleDbType.VarWChar, 50, "userpassword"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_newvar", OleDbType.Boolean, 2, "ng_newvar"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_intro", OleDbType.VarWChar, 0, "ng_intro"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_manager", OleDbType.VarWChar, 255, "ng_manager"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_logo", OleDbType.VarWChar, 255, "ng_logo"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_bbsname", OleDbType.VarWChar, 50, "ng_bbsname"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_bbsby", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_bbsby", System.Data.DataRowVersion.Current, null));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_icon", OleDbType.VarWChar, 255, "ng_icon"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_boardtype", OleDbType.VarWChar, 8, "ng_boardtype"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_boardname", OleDbType.VarWChar, 50, "ng_boardname"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_boardby", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_boardby", System.Data.DataRowVersion.Current, null));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_ads_header", OleDbType.VarWChar, 0, "ng_ads_header"));
			sqlCommand.Parameters.Add(new OleDbParameter("ng_ads_footer", OleDbType.VarWChar, 0, "ng_ads_footer"));
			sqlCommand.Parameters["ng_skin"].Value = skinStr;
			sqlCommand.Parameters["ng_chkuser"].Value = pms;
			sqlCommand.Parameters["userpassword"].Value = pass;
			// The new entry has no custom options until they are saved for it.
			sqlCommand.Parameters["ng_newvar"].Value = false;
			sqlCommand.Parameters["ng_intro"].Value = catDemo;
			sqlCommand.Parameters["ng_manager"].Value = catManager;
			sqlCommand.Parameters["ng_logo"].Value = catLogo;
			sqlCommand.Parameters["ng_bbsname"].Value = cataName;
			// The new category gets the next order number, and its first subcategory gets
			// ng_boardby 0.
			sqlCommand.Parameters["ng_bbsby"].Value = newKindBy;
			sqlCommand.Parameters["ng_icon"].Value = indeximgStr;
			sqlCommand.Parameters["ng_boardtype"].Value = type;
			sqlCommand.Parameters["ng_boardname"].Value = boardName;
			sqlCommand.Parameters["ng_boardby"].Value = 0;
			sqlCommand.Parameters["ng_ads_header"].Value = adheaderStr;
			sqlCommand.Parameters["ng_ads_footer"].Value = adfooterStr;
			// The cached lists are reloaded on this connection, before the finally block closes
			// it.
			try {
				// Anything but one affected row is treated as a failed insert.
				if (sqlCommand.ExecuteNonQuery() != 1) {
					conn.Close();
					conn.Dispose();
					Server.Transfer("Info.aspx?v=err&msg=更新数据库发生错误");
				}
				// 重新读表
				bmm.GlobalForum(conn);
			} finally {
				conn.Close();
				conn.Dispose();
			}
			// 添加日志
			bmm.AddLog_Manage("添加商城大类(<font class=\"plus\">" + cataName + "</font>)和商城小类(<font class=\"plus\">" + boardName + "</font>)");
			Server.Transfer("Info.aspx?msg=成功添加商城分类");
		}
	}
}
