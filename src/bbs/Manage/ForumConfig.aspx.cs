namespace bbs.Manage
{


/// <summary>
/// Per-forum option page. A forum whose NewVar flag is set shows and keeps its own BoardVar.
/// Otherwise the form is filled from var.systemvar. Saving always turns the flag on, and
/// action=delete turns it off again.
/// </summary>
public class ForumConfig : System.Web.UI.Page
{
	protected System.Web.UI.WebControls.RadioButtonList o_poll;
	protected System.Web.UI.WebControls.RadioButtonList o_xzb;
	protected System.Web.UI.WebControls.RadioButtonList o_enevt;
	protected System.Web.UI.WebControls.RadioButtonList o_rec;
	protected System.Web.UI.WebControls.RadioButtonList c_html;
	protected System.Web.UI.WebControls.RadioButtonList c_nb_img;
	protected System.Web.UI.WebControls.RadioButtonList c_emote;
	protected System.Web.UI.WebControls.RadioButtonList c_nb;
	protected System.Web.UI.WebControls.RadioButtonList c_nb_flash;
	protected System.Web.UI.WebControls.RadioButtonList c_nb_sound;
	protected System.Web.UI.WebControls.RadioButtonList c_nb_media;
	protected System.Web.UI.WebControls.RadioButtonList c_nb_font;
	protected System.Web.UI.WebControls.RadioButtonList c_smilie;
	protected System.Web.UI.WebControls.TextBox c_emote_count;
	protected System.Web.UI.WebControls.RadioButtonList c_msgtell;
	protected System.Web.UI.WebControls.RadioButtonList c_emailtell;
	protected System.Web.UI.HtmlControls.HtmlInputHidden c_upfiletypes;
	protected System.Web.UI.WebControls.TextBox c_upfilesize;
	protected System.Web.UI.WebControls.TextBox c_pollcount;
	protected System.Web.UI.WebControls.RadioButtonList c_upfile;
	protected System.Web.UI.WebControls.TextBox i_boardpagesize;
	protected System.Web.UI.WebControls.TextBox i_boardpagecount;
	protected System.Web.UI.WebControls.TextBox i_topicpagesize;
	protected System.Web.UI.WebControls.TextBox i_topicpagecount;
	protected System.Web.UI.WebControls.TextBox i_boardtitleshow;
	protected System.Web.UI.WebControls.TextBox i_reloadtime;
	protected System.Web.UI.WebControls.TextBox i_maxtop;
	protected System.Web.UI.WebControls.TextBox s_disableword;
	protected System.Web.UI.WebControls.TextBox s_replaceword;
	protected System.Web.UI.WebControls.DropDownList p_iplen5;
	protected System.Web.UI.WebControls.DropDownList p_location5;
	protected System.Web.UI.WebControls.DropDownList p_iplen0;
	protected System.Web.UI.WebControls.DropDownList p_location0;
	protected System.Web.UI.WebControls.DropDownList p_iplen1;
	protected System.Web.UI.WebControls.DropDownList p_location1;
	protected System.Web.UI.WebControls.DropDownList p_iplen2;
	protected System.Web.UI.WebControls.DropDownList p_location2;
	protected System.Web.UI.WebControls.DropDownList p_iplen3;
	protected System.Web.UI.WebControls.DropDownList p_location3;
	protected System.Web.UI.WebControls.DropDownList p_iplen4;
	protected System.Web.UI.WebControls.DropDownList p_location4;
	protected System.Web.UI.WebControls.Button sendnow;
	protected System.Web.UI.WebControls.RadioButtonList mustlogin;
	protected System.Web.UI.WebControls.LinkButton getglobalset;

	private int forum;

	private void Page_Load(object sender, System.EventArgs e)
	{
		bmm.CheckUser(false);
		// Parsed on every request, postbacks included, so the forum id always comes from the query
		// string. A missing or non-numeric value throws here.
		this.forum=int.Parse(Request.QueryString["forum"]);
		if(!Page.IsPostBack)
		{
			// Reset happens on a plain GET with action=delete. Only now_newvar is cleared; the
			// stored option columns are left as they are.
			if(Request.QueryString["action"]=="delete")
			{
				System.Data.OleDb.OleDbConnection cn=new System.Data.OleDb.OleDbConnection(var.ng_conn);
				// The boolean literal depends on the database: SQL Server takes 0, the other
				// provider takes False.
				System.Data.OleDb.OleDbCommand cm=new System.Data.OleDb.OleDbCommand("update [forums] set [now_newvar]="+(var.IsSQLServer?"0":"False")+" where [id]="+this.forum,cn);
				cn.Open();
				try
				{
					// Anything but exactly one updated row means the forum row was not matched.
					// Server.Transfer ends the request, so GlobalForum is skipped, but the finally
					// block still runs and closes the connection again.
					if(cm.ExecuteNonQuery()!=1)
					{
						cn.Close();cn.Dispose();
						Server.Transfer("Info.aspx?v=err&msg="+"更新失败,可能是多个管理员同时进行了操作造成数据不同步");
					}

					// Needs the connection still open, so it must stay inside the try, before the
					// finally closes it.
					this.bmm.GlobalForum(cn);
				}
				finally
				{
					cn.Close();cn.Dispose();
				}
				Server.Transfer("Info.aspx?msg="+"已经成功删除了自定义选项");
				return;
			}
			var.BoardInfo xbf=(var.BoardInfo)var.ng_boardlist[this.forum];
			// NewVar picks the source: the forum's own entry in ng_boardvar, or the global
			// defaults.
			if(xbf.NewVar)getvalue((var.BoardVar)var.ng_boardvar[this.forum]);
			else getvalue(var.systemvar);
		}
	}

	#region Web 窗体设计器生成的代码
	override protected void OnInit(System.EventArgs e)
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
		this.sendnow.Click += new System.EventHandler(this.sendnow_Click);
		this.getglobalset.Click += new System.EventHandler(this.getglobalset_Click);
		this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion

	/// <summary>
	/// Every numeric field is checked before the database is touched. Each failure transfers away,
	/// so nothing is written unless all checks pass.
	/// </summary>
	private void sendnow_Click(object sender, System.EventArgs e)
	{
		int emote_count;
		// The return after Server.Transfer is never reached at run time. It is there so the
		// compiler sees emote_count as assigned on every path. The later range checks need no
		// return because the variable is already set.
		try{emote_count=int.Parse(c_emote_count.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"每个Emote标签最多可同时显示的次数必须为数字");return;}
		if(emote_count<=0)Server.Transfer("Info.aspx?v=err&msg="+"投每个Emote标签最多可同时显示的次数必须大于0");
		int pollcount;
		try{pollcount=int.Parse(c_pollcount.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"投票允许的最大项数必须为数字");return;}
		if(pollcount<=0)Server.Transfer("Info.aspx?v=err&msg="+"投票允许的最大项数必须大于0");
		int upfilesize;
		// Index 0 means uploads are allowed, and then the size must be positive. Any other choice
		// stores size 0. getvalue maps size 0 back to index 1, so the two stay consistent.
		if(c_upfile.SelectedIndex==0)
		{
			try{upfilesize=int.Parse(c_upfilesize.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"允许上传的文件大小必须为数字");return;}
			if(upfilesize<=0)Server.Transfer("Info.aspx?v=err&msg="+"允许上传的文件大小必须大于0");
		}
		else
		{
			upfilesize=0;
		}
		int boardpagesize;
		try{boardpagesize=int.Parse(i_boardpagesize.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"论坛中一页显示多少主题必须为数字");return;}
		if(boardpagesize<=0)Server.Transfer("Info.aspx?v=err&msg="+"论坛中一页显示多少主题必须大于0");
		int boardpagecount;
		try{boardpagecount=int.Parse(i_boardpagecount.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"论坛中显示多少个分页链接必须为数字");return;}
		if(boardpagecount<=0)Server.Transfer("Info.aspx?v=err&msg="+"论坛中显示多少个分页链接必须大于0");
		int topicpagesize;
		try{topicpagesize=int.Parse(i_topicpagesize.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"主题中一页显示多少帖子必须为数字");return;}
		if(topicpagesize<=0)Server.Transfer("Info.aspx?v=err&msg="+"主题中一页显示多少帖子必须大于0");
		int topicpagecount;
		try{topicpagecount=int.Parse(i_topicpagecount.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"主题中显示多少个分页链接必须为数字");return;}
		if(topicpagecount<=0)Server.Transfer("Info.aspx?v=err&msg="+"主题中显示多少个分页链接必须大于0");
		int boardtitleshow;
		try{boardtitleshow=int.Parse(i_boardtitleshow.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"主题列表中每个主题的标题最多显示的字符数必须为数字");return;}
		if(boardtitleshow<=0)Server.Transfer("Info.aspx?v=err&msg="+"主题列表中每个主题的标题最多显示的字符数必须大于0");
		int reloadtime;
		try{reloadtime=int.Parse(i_reloadtime.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"论坛自动刷新时间必须为数字");return;}
		// Unlike the fields above, reload time and max top accept 0. Only negatives are rejected.
		if(reloadtime<0)Server.Transfer("Info.aspx?v=err&msg="+"论坛自动刷新时间不能为负数");
		int maxtop;
		try{maxtop=int.Parse(i_maxtop.Text.Trim());}catch{Server.Transfer("Info.aspx?v=err&msg="+"最多允许的置顶帖子数必须为数字");return;}
		if(maxtop<0)Server.Transfer("Info.aspx?v=err&msg="+"最多允许的置顶帖子数不能为负数");
		System.Data.OleDb.OleDbConnection cn=new System.Data.OleDb.OleDbConnection(var.ng_conn);
		// OleDb binds "?" placeholders by position, not by name. The Parameters.Add calls below
		// must stay in the same order as the columns in this statement. The names are only used
		// for the Value assignments.
		System.Data.OleDb.OleDbCommand cm=new System.Data.OleDb.OleDbCommand(
			"update [forums] set [can_emailtell]=?, [can_emote]=?, [can_emote_count]=?, [can_html]=?, [can_msgtell]=?, [can_nb]=?, [can_nb_flash]=?, [can_nb_font]=?, [can_nb_img]=?, [can_nb_media]=?, [can_nb_sound]=?, [can_pollcount]=?, [can_smilie]=?, [can_upfilesize]=?, [can_upfiletypes]=?, [now_boardpagecount]=?, [now_boardpagesize]=?, [now_disableword]=?, [now_maxtop]=?, [now_mustlogin]=?, [now_newvar]=?, [now_reloadtime]=?, [now_replaceword]=?, [now_titleshow]=?, [now_topicpagecount]=?, [now_topicpagesize]=?, [open_event]=?, [open_poll]=?, [open_rec]=?, [open_xzb]=?, [show_iplen]=?, [show_location]=? where [id]="+this.forum,cn);
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_emailtell", System.Data.OleDb.OleDbType.Boolean, 2, "can_emailtell"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_emote", System.Data.OleDb.OleDbType.Boolean, 2, "can_emote"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_emote_count", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "can_emote_count", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_html", System.Data.OleDb.OleDbType.Boolean, 2, "can_html"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_msgtell", System.Data.OleDb.OleDbType.Boolean, 2, "can_msgtell"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_nb", System.Data.OleDb.OleDbType.Boolean, 2, "can_nb"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_nb_flash", System.Data.OleDb.OleDbType.Boolean, 2, "can_nb_flash"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_nb_font", System.Data.OleDb.OleDbType.Boolean, 2, "can_nb_font"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_nb_img", System.Data.OleDb.OleDbType.Boolean, 2, "can_nb_img"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_nb_media", System.Data.OleDb.OleDbType.Boolean, 2, "can_nb_media"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_nb_sound", System.Data.OleDb.OleDbType.Boolean, 2, "can_nb_sound"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_pollcount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "can_pollcount", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_smilie", System.Data.OleDb.OleDbType.Boolean, 2, "can_smilie"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_upfilesize", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "can_upfilesize", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("can_upfiletypes", System.Data.OleDb.OleDbType.WChar, 255, "can_upfiletypes"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_boardpagecount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "now_boardpagecount", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_boardpagesize", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "now_boardpagesize", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_disableword", System.Data.OleDb.OleDbType.WChar, 0, "now_disableword"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_maxtop", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "now_maxtop", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_mustlogin", System.Data.OleDb.OleDbType.Boolean, 2, "now_mustlogin"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_newvar", System.Data.OleDb.OleDbType.Boolean, 2, "now_newvar"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_reloadtime", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "now_reloadtime", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_replaceword", System.Data.OleDb.OleDbType.WChar, 0, "now_replaceword"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_titleshow", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "now_titleshow", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_topicpagecount", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "now_topicpagecount", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("now_topicpagesize", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "now_topicpagesize", System.Data.DataRowVersion.Current, null));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("open_event", System.Data.OleDb.OleDbType.Boolean, 2, "open_event"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("open_poll", System.Data.OleDb.OleDbType.Boolean, 2, "open_poll"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("open_rec", System.Data.OleDb.OleDbType.Boolean, 2, "open_rec"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("open_xzb", System.Data.OleDb.OleDbType.Boolean, 2, "open_xzb"));
		// Length 11 fits six one-character values joined by five commas, for example
		// "1,0,1,1,0,1".
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("show_iplen", System.Data.OleDb.OleDbType.WChar, 11, "show_iplen"));
		cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("show_location", System.Data.OleDb.OleDbType.WChar, 11, "show_location"));
		// For every radio list, index 0 is stored as true. This is the reverse of the "?0:1"
		// mapping in getvalue.
		cm.Parameters["can_emailtell"].Value=(c_emailtell.SelectedIndex==0);
		cm.Parameters["can_emote"].Value=(c_emote.SelectedIndex==0);
		cm.Parameters["can_emote_count"].Value=emote_count;
		cm.Parameters["can_html"].Value=(c_html.SelectedIndex==0);
		cm.Parameters["can_msgtell"].Value=(c_msgtell.SelectedIndex==0);
		cm.Parameters["can_nb"].Value=(c_nb.SelectedIndex==0);
		cm.Parameters["can_nb_flash"].Value=(c_nb_flash.SelectedIndex==0);
		cm.Parameters["can_nb_font"].Value=(c_nb_font.SelectedIndex==0);
		cm.Parameters["can_nb_img"].Value=(c_nb_img.SelectedIndex==0);
		cm.Parameters["can_nb_media"].Value=(c_nb_media.SelectedIndex==0);
		cm.Parameters["can_nb_sound"].Value=(c_nb_sound.SelectedIndex==0);
		cm.Parameters["can_pollcount"].Value=pollcount;
		cm.Parameters["can_smilie"].Value=(c_smilie.SelectedIndex==0);
		cm.Parameters["can_upfilesize"].Value=upfilesize;
		cm.Parameters["can_upfiletypes"].Value=c_upfiletypes.Value.Trim();
		cm.Parameters["now_boardpagecount"].Value=boardpagecount;
		cm.Parameters["now_boardpagesize"].Value=boardpagesize;
		cm.Parameters["now_disableword"].Value=s_disableword.Text.Trim();
		cm.Parameters["now_maxtop"].Value=maxtop;
		cm.Parameters["now_mustlogin"].Value=(mustlogin.SelectedIndex==0);
		// Saving always marks the forum as using its own options, even if the values were copied
		// from the global set.
		cm.Parameters["now_newvar"].Value=true;
		cm.Parameters["now_reloadtime"].Value=reloadtime;
		cm.Parameters["now_replaceword"].Value=s_replaceword.Text.Trim();
		cm.Parameters["now_titleshow"].Value=boardtitleshow;
		cm.Parameters["now_topicpagecount"].Value=topicpagecount;
		cm.Parameters["now_topicpagesize"].Value=topicpagesize;
		cm.Parameters["open_event"].Value=(o_enevt.SelectedIndex==0);
		cm.Parameters["open_poll"].Value=(o_poll.SelectedIndex==0);
		cm.Parameters["open_rec"].Value=(o_rec.SelectedIndex==0);
		cm.Parameters["open_xzb"].Value=(o_xzb.SelectedIndex==0);
		// Items are joined in index order 0 to 5. getvalue reads them back by the same positions.
		cm.Parameters["show_iplen"].Value=p_iplen0.SelectedItem.Value+","+p_iplen1.SelectedItem.Value+","+p_iplen2.SelectedItem.Value+","+
			p_iplen3.SelectedItem.Value+","+p_iplen4.SelectedItem.Value+","+p_iplen5.SelectedItem.Value;
		cm.Parameters["show_location"].Value=p_location0.SelectedItem.Value+","+p_location1.SelectedItem.Value+","+p_location2.SelectedItem.Value+","+
			p_location3.SelectedItem.Value+","+p_location4.SelectedItem.Value+","+p_location5.SelectedItem.Value;

		cn.Open();
		try
		{
			if(cm.ExecuteNonQuery()!=1)
			{
				cn.Close();cn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg="+"更新失败,可能是多个管理员同时进行了操作造成数据不同步");
			}
			this.bmm.GlobalForum(cn);
		}
		finally
		{
			cn.Close();cn.Dispose();
		}
		// Logged only after a successful update, because every failure path transfers away before
		// this line.
		bmm.AddLog_Manage("编辑论坛自定义选项");
		Server.Transfer("Info.aspx?msg="+"已经成功设置了自定义选项");
	}

	/// <summary>
	/// Copies a BoardVar into the form. ShowIPLen[i] is used directly as a dropdown index, so the
	/// order of the p_iplen options must match the stored numbers. ShowIPLen and ShowLocation must
	/// each have at least six entries.
	/// </summary>
	private void getvalue(var.BoardVar xbv)
	{
		this.mustlogin.SelectedIndex=(xbv.MustLogin?0:1);
		this.o_poll.SelectedIndex=(xbv.Open_Poll?0:1);
		this.o_xzb.SelectedIndex=(xbv.open_note?0:1);
		this.o_enevt.SelectedIndex=(xbv.Open_Event?0:1);
		this.o_rec.SelectedIndex=(xbv.Open_Rec?0:1);
		this.c_html.SelectedIndex=(xbv.Can_Html?0:1);
		this.c_nb.SelectedIndex=(xbv.Can_NG?0:1);
		this.c_nb_flash.SelectedIndex=(xbv.Can_NG_Flash?0:1);
		this.c_nb_font.SelectedIndex=(xbv.Can_NG_Font?0:1);
		this.c_nb_img.SelectedIndex=(xbv.Can_NG_Img?0:1);
		this.c_nb_media.SelectedIndex=(xbv.Can_NG_Media?0:1);
		this.c_nb_sound.SelectedIndex=(xbv.Can_NG_Sound?0:1);
		this.c_smilie.SelectedIndex=(xbv.Can_Smilie?0:1);
		this.c_emote.SelectedIndex=(xbv.Can_Emote?0:1);
		this.c_emote_count.Text=xbv.Can_Emote_Count.ToString();
		this.c_msgtell.SelectedIndex=(xbv.Can_MsgTell?0:1);
		this.c_emailtell.SelectedIndex=(xbv.Can_EmailTell?0:1);
		// An upload size of 0 means uploads are off, which selects the second radio item.
		this.c_upfile.SelectedIndex=(xbv.Can_UpFileSize==0?1:0);
		this.c_upfilesize.Text=xbv.Can_UpFileSize.ToString();
		this.c_upfiletypes.Value=xbv.Can_UpFileTypes;
		this.c_pollcount.Text=xbv.Can_PollCount.ToString();
		this.i_boardpagecount.Text=xbv.BoardPageCount.ToString();
		this.i_boardpagesize.Text=xbv.BoardPageSize.ToString();
		this.i_boardtitleshow.Text=xbv.BoardTitleShow.ToString();
		this.i_topicpagecount.Text=xbv.TopicPageCount.ToString();
		this.i_topicpagesize.Text=xbv.TopicPageSize.ToString();
		this.i_reloadtime.Text=xbv.ReloadTime.ToString();
		this.i_maxtop.Text=xbv.MaxTop.ToString();
		this.s_disableword.Text=xbv.DisableWord;
		this.s_replaceword.Text=xbv.ReplaceWord;
		this.p_iplen0.SelectedIndex=xbv.ShowIPLen[0];
		this.p_iplen1.SelectedIndex=xbv.ShowIPLen[1];
		this.p_iplen2.SelectedIndex=xbv.ShowIPLen[2];
		this.p_iplen3.SelectedIndex=xbv.ShowIPLen[3];
		this.p_iplen4.SelectedIndex=xbv.ShowIPLen[4];
		this.p_iplen5.SelectedIndex=xbv.ShowIPLen[5];
		this.p_location0.SelectedIndex=(xbv.ShowLocation[0]?0:1);
		this.p_location1.SelectedIndex=(xbv.ShowLocation[1]?0:1);
		this.p_location2.SelectedIndex=(xbv.ShowLocation[2]?0:1);
		this.p_location3.SelectedIndex=(xbv.ShowLocation[3]?0:1);
		this.p_location4.SelectedIndex=(xbv.ShowLocation[4]?0:1);
		this.p_location5.SelectedIndex=(xbv.ShowLocation[5]?0:1);
	}

	/// <summary>
	/// Only refills the form with the global values. Nothing is saved until sendnow is pressed.
	/// This handler runs on a postback, so Page_Load does not overwrite the values it sets.
	/// </summary>
	private void getglobalset_Click(object sender, System.EventArgs e)
	{
		getvalue(var.systemvar);
	}
	private manageinc bmm=new manageinc();	
}


}
