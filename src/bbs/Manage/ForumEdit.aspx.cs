namespace bbs.Manage
{
	using System;
	using System.Data.OleDb;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// 编辑一个论坛 (Boards 的“编辑该论坛”)，同 CatEdit 编辑商品小类
	/// </summary>
	public class ForumEdit : System.Web.UI.Page
	{
		protected TextBox forumname;
		protected TextBox forumdemo;
		protected TextBox indeximg;
		protected TextBox logo;
		protected DropDownList skin;
		protected DropDownList forumtype;
		protected TextBox forumpassword;
		protected TextBox adheader;
		protected TextBox adfooter;
		protected Button addok;
		protected HtmlInputHidden manager;
		protected HtmlInputHidden rightuser;
		protected DropDownList cataname;

		private int forum;
		private manageinc bmm=new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			forum=int.Parse(Request.QueryString["forum"]);
			if(!var.ng_boardlist.ContainsKey(forum))
			{
				Server.Transfer("Info.aspx?v=err&msg=此论坛不存在");
			}
			if(!Page.IsPostBack)
			{
				var.BoardInfo bi=(var.BoardInfo)var.ng_boardlist[forum];
				inc bic=new inc();
				skin.DataSource=var.ng_skins;
				skin.DataBind();
				bic.SetSelected(skin,bi.Skin,true);
				// The category is shown read-only. The update below never writes it.
				cataname.Items.Add(bi.BBSName);
				cataname.Enabled=false;
				forumname.Text=bi.BoardName;
				forumdemo.Text=bi.Memo;
				indeximg.Text=bi.IndexIMG;
				logo.Text=bi.Logo;
				bic.SetSelected(forumtype,bi.BoardType,true);
				forumpassword.Text=bi.PassWord;
				adheader.Text=bi.Ads_Header;
				adfooter.Text=bi.Ads_Footer;
				manager.Value=bi.Manager;
				rightuser.Value=bi.RightUser;
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.addok.Click+=new System.EventHandler(this.addok_Click);
			this.Load+=new System.EventHandler(this.Page_Load);
		}

		private void addok_Click(object sender, System.EventArgs e)
		{
			string name=forumname.Text.Trim();
			if(name=="")
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛名称必须填写");
			}
			// The name must be unique among all forums in ng_boardturn. The forum being edited is
			// excluded, so keeping the same name passes.
			foreach(int i in var.ng_boardturn)
			{
				if(i!=forum && ((var.BoardInfo)var.ng_boardlist[i]).BoardName==name)
				{
					Server.Transfer("Info.aspx?v=err&msg=已经有同名论坛存在");
				}
			}
			if(forumdemo.Text.Trim()=="")
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛说明必须填写");
			}
			if(logo.Text.Trim()=="")
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛徽标必须填写");
			}
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand("update [ng_board] set [ng_skin]=?, [ng_chkuser]=?, [userpassword]=?, [ng_intro]=?, [ng_manager]=?, [ng_logo]=?, [ng_icon]=?, [ng_boardtype]=?, [ng_boardname]=?, [ng_ads_header]=?, [ng_ads_footer]=? where [id]="+forum,conn);
			// Values are bound by position to the "?" marks. This array must stay in the same
			// order as the columns in the SET list.
			foreach(string v in new string[]{skin.SelectedItem.Value,rightuser.Value.Trim(),forumpassword.Text.Trim(),forumdemo.Text.Trim(),manager.Value.Trim(),logo.Text.Trim(),indeximg.Text.Trim(),forumtype.SelectedItem.Value,name,adheader.Text.Trim(),adfooter.Text.Trim()})
			{
				cmd.Parameters.AddWithValue("?",v);
			}
			// Anything but one updated row is reported as a concurrent change. GlobalForum runs
			// only after a successful update.
			if(cmd.ExecuteNonQuery()!=1)
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=更新失败,可能是多个管理员同时进行了操作造成数据不同步");
			}
			bmm.GlobalForum(conn);
			conn.Close();
			conn.Dispose();
			bmm.AddLog_Manage("编辑论坛(<font class=\"plus\">"+name+"</font>)");
			Server.Transfer("Info.aspx?msg=论坛已经成功更新");
		}
	}
}
