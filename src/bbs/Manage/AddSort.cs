namespace bbs.Manage {
	using System.Data.OleDb;

	/// <summary>
	/// AddSort 的摘要说明。
	/// </summary>
	public class AddSort : System.Web.UI.Page {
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

		private manageinc bmm = new manageinc();

		/// <summary>
		/// The category list is built only on first load and then kept across postbacks.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			bmm.CheckUser(false);
			if (!Page.IsPostBack) {
				skin.DataSource = @var.ng_skins;
				skin.DataBind();
				skin.SelectedIndex = 0;
				string temp = "";
				// 遍历，得到分类列表
				foreach (int key in @var.ng_catturn) {
					var.BoardInfo info = (var.BoardInfo) @var.ng_catlist[key];
					if (info.KindBy != temp) { // 是分类名称
						temp = info.KindBy;
						cataname.Items.Add(new System.Web.UI.WebControls.ListItem(info.BBSName, temp));
					}
				}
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

		private void addok_Click(object sender, System.EventArgs e) {
			// 验证输入是否合法
			// 所属分类
			string cataid = cataname.SelectedItem.Value;
			if (cataid.Trim() == "") {
				Server.Transfer("Info.aspx?v=err&msg=所属分类必须选择");
			}
			// The value came from KindBy, so it parses as the category number.
			int bbsby = int.Parse(cataid);
			// 分类名称
			string catName = forumname.Text;
			if (catName.Trim() == "") {
				Server.Transfer("Info.aspx?v=err&msg=分类名称必须填写");
			}
			// 验证名称不能重名
			string temp = "", bbsname = "";
			// 遍历，得到分类列表
			foreach (int key in @var.ng_catturn) {
				var.BoardInfo info = (var.BoardInfo) @var.ng_catlist[key];
				if (info.KindBy != temp) { // 是分类名称
					temp = info.KindBy;
					if (temp == cataid) {
						bbsname = info.BBSName;
					}
				}
				if (info.BoardName == catName) {
					Server.Transfer("Info.aspx?v=err&msg=已经有同名分类存在");
				}
			}
			// temp stays empty only when there are no rows at all. bbsname stays empty when no
			// group's KindBy equals cataid.
			if (temp == "" || bbsname == "") {
				Server.Transfer("Info.aspx?v=err&msg=您所选择的分类并不存在");
			}
			// 论坛简介
			string catDemo = forumdemo.Text.Trim();
			if (catDemo == "") {
				Server.Transfer("Info.aspx?v=err&msg=分类说明必须填写");
			}
			// 论坛Logo
			string catLogo = logo.Text.Trim();
			if (catLogo == "") {
				Server.Transfer("Info.aspx?v=err&msg=分类Logo必须填写");
			}
			// 论坛管理员
			string catManager = manager.Value.Trim();
			// 首页图片
			string indeximgStr = indeximg.Text.Trim();
			// 选择的皮肤名
			string skinStr = skin.SelectedItem.Value.Trim();
			// 论坛访问类型
			string type = forumtype.SelectedItem.Value.Trim();
			string pass = forumpassword.Text.Trim();
			string pms = rightuser.Value.Trim();
			string adheaderStr = adheader.Text.Trim();
			string adfooterStr = adfooter.Text.Trim();
			// 插入数据库
			OleDbConnection conn = new OleDbConnection(var.ng_conn);
			conn.Open();
			// This finds the highest ng_boardby in the chosen category; the new entry gets one
			// more, so 0,1,4 gives 5. The category was found above, so at least one row exists and
			// the result is not null. The cast needs an Integer column.
			OleDbCommand sqlCommand = new OleDbCommand("select top 1 [ng_boardby] from [ng_cat] where [ng_bbsby]=" + bbsby + " order by [ng_boardby] desc", conn);
			int newBoardBy = (int) sqlCommand.ExecuteScalar();
			// The same command is reused. The select had no parameters, so the list below starts
			// empty and follows the column order.
			sqlCommand.CommandText = "insert into [ng_cat]([ng_skin], [ng_chkuser], [userpassword], [ng_newvar], [ng_intro], [ng_manager], [ng_logo], [ng_bbsname], [ng_bbsby], [ng_icon], [ng_boardtype], [ng_boardname], [ng_boardby], [ng_ads_header], [ng_ads_footer]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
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
			sqlCommand.Parameters["ng_newvar"].Value = false;
			sqlCommand.Parameters["ng_intro"].Value = catDemo;
			sqlCommand.Parameters["ng_manager"].Value = catManager;
			sqlCommand.Parameters["ng_logo"].Value = catLogo;
			// The category name is copied from an existing row so the new row joins that group.
			sqlCommand.Parameters["ng_bbsname"].Value = bbsname;
			sqlCommand.Parameters["ng_bbsby"].Value = bbsby;
			sqlCommand.Parameters["ng_icon"].Value = indeximgStr;
			sqlCommand.Parameters["ng_boardtype"].Value = type;
			sqlCommand.Parameters["ng_boardname"].Value = catName;
			// The new entry goes after the category's last entry.
			sqlCommand.Parameters["ng_boardby"].Value = newBoardBy + 1;
			sqlCommand.Parameters["ng_ads_header"].Value = adheaderStr;
			sqlCommand.Parameters["ng_ads_footer"].Value = adfooterStr;
			// Anything but one inserted row is treated as a database error.
			if (sqlCommand.ExecuteNonQuery() != 1) {
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=更新数据库发生错误");
			}
			// 重新读表
			bmm.GlobalForum(conn);
			conn.Close();
			conn.Dispose();
			// 添加日志
			bmm.AddLog_Manage("在大类(<font class=\"plus\">" + bbsname + "</font>)中添加小类(<font class=\"plus\">" + catName + "</font>)");
			Server.Transfer("Info.aspx?msg=成功添加新商品分类");
		}
	}
}
