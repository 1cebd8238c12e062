namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	/// <summary>
	/// Admin page that edits the main board settings kept in images\xml\Configs.config. On first
	/// load it fills the form from the in-memory settings, and on save it writes them back to that
	/// file.
	/// </summary>
	public class Setups : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox r_logo;
		protected System.Web.UI.WebControls.TextBox r_homepage;
		protected System.Web.UI.WebControls.TextBox r_url;
		protected System.Web.UI.WebControls.TextBox r_sessiontimeout;
		protected System.Web.UI.WebControls.RadioButtonList r_openlmboard;
		protected System.Web.UI.WebControls.RadioButtonList r_openmyinfo;
		protected System.Web.UI.WebControls.RadioButtonList r_openonlineview;
		protected System.Web.UI.WebControls.RadioButtonList r_showguest;
		protected System.Web.UI.WebControls.RadioButtonList r_logwritemore;
		protected System.Web.UI.WebControls.RadioButtonList r_newtmodehigh;
		protected System.Web.UI.WebControls.RadioButtonList r_msgnewwindow;
		protected System.Web.UI.WebControls.RadioButtonList r_disableico;
		protected System.Web.UI.WebControls.RadioButtonList r_disabletext;
		protected System.Web.UI.WebControls.RadioButtonList r_msg_can_html;
		protected System.Web.UI.WebControls.RadioButtonList r_msg_can_ng;
		protected System.Web.UI.WebControls.TextBox r_timezone;
		protected System.Web.UI.WebControls.DropDownList r_timespan;
		protected System.Web.UI.WebControls.RadioButtonList r_opensendmail;
		protected System.Web.UI.WebControls.TextBox r_mailServer;
		protected System.Web.UI.WebControls.TextBox r_mailFrom;
		protected System.Web.UI.WebControls.TextBox r_mailReplyTo;
		protected System.Web.UI.WebControls.DropDownList r_defaultskin;
		protected System.Web.UI.WebControls.TextBox r_emoteheight;
		protected System.Web.UI.WebControls.TextBox r_emotewidth;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.RadioButtonList mustlogin;
		protected System.Web.UI.WebControls.RadioButtonList o_poll;
		protected System.Web.UI.WebControls.TextBox c_pollcount;
		protected System.Web.UI.WebControls.RadioButtonList o_xzb;
		protected System.Web.UI.WebControls.RadioButtonList o_enevt;
		protected System.Web.UI.WebControls.RadioButtonList o_rec;
		protected System.Web.UI.WebControls.RadioButtonList c_html;
		protected System.Web.UI.WebControls.RadioButtonList c_ng;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_img;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_flash;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_sound;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_media;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_font;
		protected System.Web.UI.WebControls.RadioButtonList c_smilie;
		protected System.Web.UI.WebControls.RadioButtonList c_emote;
		protected System.Web.UI.WebControls.TextBox c_emote_count;
		protected System.Web.UI.WebControls.RadioButtonList c_msgtell;
		protected System.Web.UI.WebControls.RadioButtonList c_emailtell;
		protected System.Web.UI.WebControls.RadioButtonList c_upfile;
		protected System.Web.UI.WebControls.TextBox c_upfilesize;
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
		protected System.Web.UI.HtmlControls.HtmlInputHidden c_upfiletypes;
		protected System.Web.UI.WebControls.TextBox r_forumname;
		protected System.Web.UI.WebControls.TextBox adheader;
		protected System.Web.UI.WebControls.TextBox adfooter;
		protected System.Web.UI.WebControls.TextBox adfly;
		private manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, before the form is filled or saved.
			bmm.CheckUser(false);
			// Fill the controls on the first load only. On postback the posted values must survive
			// until Button1_Click reads them.
			if (!this.Page.IsPostBack)
			{
				inc Inc = new inc();
				this.r_defaultskin.DataSource=var.ng_skins;
				this.r_defaultskin.DataBind();
				// Select the default skin only if it is still in the skin list, so a removed skin
				// leaves the list at its first entry.
				if (var.ng_skins.Contains(var.ng_defaultskin)) {Inc.SetSelected(this.r_defaultskin,var.ng_defaultskin,true);}
				// Every yes/no radio list here maps true to index 0 and false to index 1.
				// Button1_Click reads index 0 as true, so the items must stay in Yes-then-No
				// order.
				this.r_disableico.SelectedIndex=(var.ng_disableico==true?0:1);
				this.r_disabletext.SelectedIndex=(var.ng_disabletext==true?0:1);

				// ng_emotestyle must hold at least two ';'-separated parts, height first and width
				// second. With fewer parts, strarr[1] throws.
				string[] strarr = var.ng_emotestyle.Split(';');
				// Keeps only the text between the colon and "px", e.g. "height:20px" becomes "20".
				strarr[0] = System.Text.RegularExpressions.Regex.Replace(strarr[0],@"(.+?):(.+?)px","$2",System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
				strarr[1] = System.Text.RegularExpressions.Regex.Replace(strarr[1],@"(.+?):(.+?)px","$2",System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
				this.r_emoteheight.Text=strarr[0];
				this.r_emotewidth.Text=strarr[1];
				// The name is saved HTML-encoded, so it is decoded here. Otherwise every save
				// would encode it one more level, e.g. "&" would become "&amp;amp;".
				this.r_forumname.Text=Server.HtmlDecode(var.ng_boardname);
				this.r_homepage.Text=var.ng_homepage;
				this.r_logo.Text=var.ng_logo;
				this.r_logwritemore.SelectedIndex=(var.ng_logwritemore==true?0:1);
				this.r_mailFrom.Text=var.ng_mailFrom;
				this.r_mailReplyTo.Text=var.ng_mailReplyTo;
				this.r_mailServer.Text=var.ng_mailServer;
				this.r_msg_can_html.SelectedIndex=(var.ng_msg_can_html==true?0:1);
				this.r_msg_can_ng.SelectedIndex=(var.ng_msg_can_ng==true?0:1);
				this.r_msgnewwindow.SelectedIndex=(var.ng_msgnewwindow==true?0:1);
				this.r_newtmodehigh.SelectedIndex=(var.ng_newtmodehigh==true?0:1);
				this.r_openlmboard.SelectedIndex=(var.ng_openlmboard==true?0:1);
				this.r_openmyinfo.SelectedIndex=(var.ng_openmyinfo==true?0:1);
				this.r_openonlineview.SelectedIndex=(var.ng_openonlineview==true?0:1);
				this.r_opensendmail.SelectedIndex=(var.ng_opensendmail==true?0:1);
				this.r_sessiontimeout.Text=var.ng_sessiontimeout.ToString();
				this.r_showguest.SelectedIndex=(var.ng_showguest==true?0:1);
				Inc.SetSelected(this.r_timespan,var.ng_timespan.ToString(),true);
				this.r_timezone.Text=var.ng_timezone;
				this.r_url.Text=var.ng_boardurl;

				var.BoardVar boardvar=var.systemvar;
				this.mustlogin.SelectedIndex=(boardvar.MustLogin==true?0:1);
				this.o_poll.SelectedIndex=(boardvar.Open_Poll==true?0:1);
				this.o_xzb.SelectedIndex=(boardvar.open_note==true?0:1);
				this.o_enevt.SelectedIndex=(boardvar.Open_Event==true?0:1);
				this.o_rec.SelectedIndex=(boardvar.Open_Rec==true?0:1);
				this.c_html.SelectedIndex=(boardvar.Can_Html==true?0:1);
				this.c_ng.SelectedIndex=(boardvar.Can_NG==true?0:1);
				this.c_ng_flash.SelectedIndex=(boardvar.Can_NG_Flash==true?0:1);
				this.c_ng_font.SelectedIndex=(boardvar.Can_NG_Font==true?0:1);
				this.c_ng_img.SelectedIndex=(boardvar.Can_NG_Img==true?0:1);
				this.c_ng_media.SelectedIndex=(boardvar.Can_NG_Media==true?0:1);
				this.c_ng_sound.SelectedIndex=(boardvar.Can_NG_Sound==true?0:1);
				this.c_smilie.SelectedIndex=(boardvar.Can_Smilie==true?0:1);
				this.c_emote.SelectedIndex=(boardvar.Can_Emote==true?0:1);
				this.c_emote_count.Text=boardvar.Can_Emote_Count.ToString();
				this.c_msgtell.SelectedIndex=(boardvar.Can_MsgTell==true?0:1);
				this.c_emailtell.SelectedIndex=(boardvar.Can_EmailTell==true?0:1);
				// Uploads have no switch of their own. A size of 0 means uploads are off (index
				// 1), and any other size turns them on.
				this.c_upfile.SelectedIndex=(boardvar.Can_UpFileSize==0?1:0);
				this.c_upfilesize.Text=boardvar.Can_UpFileSize.ToString();
				this.c_upfiletypes.Value=boardvar.Can_UpFileTypes;
				this.c_pollcount.Text=boardvar.Can_PollCount.ToString();
				this.i_boardpagecount.Text=boardvar.BoardPageCount.ToString();
				this.i_boardpagesize.Text=boardvar.BoardPageSize.ToString();
				this.i_boardtitleshow.Text=boardvar.BoardTitleShow.ToString();
				this.i_topicpagecount.Text=boardvar.TopicPageCount.ToString();
				this.i_topicpagesize.Text=boardvar.TopicPageSize.ToString();
				this.i_reloadtime.Text=boardvar.ReloadTime.ToString();
				this.i_maxtop.Text=boardvar.MaxTop.ToString();
				this.s_disableword.Text=boardvar.DisableWord;
				this.s_replaceword.Text=boardvar.ReplaceWord;
				// The stored number is used directly as a list index, and the save writes
				// SelectedItem.Value. So the item at index k must carry the value k, or the number
				// changes on every save.
				this.p_iplen0.SelectedIndex=boardvar.ShowIPLen[0];
				this.p_iplen1.SelectedIndex=boardvar.ShowIPLen[1];
				this.p_iplen2.SelectedIndex=boardvar.ShowIPLen[2];
				this.p_iplen3.SelectedIndex=boardvar.ShowIPLen[3];
				this.p_iplen4.SelectedIndex=boardvar.ShowIPLen[4];
				this.p_iplen5.SelectedIndex=boardvar.ShowIPLen[5];
				// The save writes SelectedItem.Value for these lists, so item 0's value must read
				// back as true. The six slots 0–5 are joined in this fixed order on save.
				this.p_location0.SelectedIndex=(boardvar.ShowLocation[0]==true?0:1);
				this.p_location1.SelectedIndex=(boardvar.ShowLocation[1]==true?0:1);
				this.p_location2.SelectedIndex=(boardvar.ShowLocation[2]==true?0:1);
				this.p_location3.SelectedIndex=(boardvar.ShowLocation[3]==true?0:1);
				this.p_location4.SelectedIndex=(boardvar.ShowLocation[4]==true?0:1);
				this.p_location5.SelectedIndex=(boardvar.ShowLocation[5]==true?0:1);

				//广告管理

				this.adheader.Text=var.ng_ads_header;
				this.adfooter.Text=var.ng_ads_footer;
				this.adfly.Text=var.ng_ads_fly;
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Every number is parsed and range-checked before Configs.config is opened. A rejected
		/// entry therefore leaves the file untouched.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			int sessiontimeout;
			// Server.Transfer ends the request, so nothing after it runs. The return after it in
			// each catch lets the compiler treat the variable as assigned. Leading and trailing
			// spaces are trimmed, e.g. " 20 " gives 20, but "20.5" or an empty box fails.
			try {sessiontimeout=int.Parse(r_sessiontimeout.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=Session超时时间必须为数字");return;}
			if (sessiontimeout<=0) {Server.Transfer("Info.aspx?v=err&msg=Session超时时间必须大于0");}

			int emote_height;
			try {emote_height=int.Parse(r_emoteheight.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=EMOTE图片高度必须为数字");return;}
			if (emote_height<=0) {Server.Transfer("Info.aspx?v=err&msg=EMOTE图片高度必须大于0");}
			int emote_width;
			try {emote_width=int.Parse(r_emotewidth.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=EMOTE图片宽度必须为数字");return;}
			if (emote_width<=0) {Server.Transfer("Info.aspx?v=err&msg=EMOTE图片宽度必须大于0");}

			int emote_count;
			try {emote_count=int.Parse(c_emote_count.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=每个Emote标签最多可同时显示的次数必须为数字");return;}
			if (emote_count<=0) {Server.Transfer("Info.aspx?v=err&msg=投每个Emote标签最多可同时显示的次数必须大于0");}

			int pollcount;
			try {pollcount=int.Parse(this.c_pollcount.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=投票允许的最大项数必须为数字");return;}
			if (pollcount<=0) {Server.Transfer("Info.aspx?v=err&msg=投票允许的最大项数必须大于0");}

			int can_upfilesize;
			// With uploads switched off the size box is ignored and 0 is stored, which is what
			// Page_Load reads as "off".
			if (this.c_upfile.SelectedIndex==0)
			{
				try {can_upfilesize=int.Parse(c_upfilesize.Text.Trim());}
				catch {Server.Transfer("Info.aspx?v=err&msg=允许上传的文件大小必须为数字");return;}
				if (can_upfilesize<=0) {Server.Transfer("Info.aspx?v=err&msg=允许上传的文件大小必须大于0");}
			}
			else {can_upfilesize=0;}

			int boardpagesize;
			try {boardpagesize=int.Parse(i_boardpagesize.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=论坛中一页显示多少主题必须为数字");return;}
			if (boardpagesize<=0) {Server.Transfer("Info.aspx?v=err&msg=论坛中一页显示多少主题必须大于0");}

			int boardpagecount;
			try {boardpagecount=int.Parse(i_boardpagecount.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=论坛中显示多少个分页链接必须为数字");return;}
			if (boardpagecount<=0) {Server.Transfer("Info.aspx?v=err&msg=论坛中显示多少个分页链接必须大于0");}
			
			int topicpagesize;
			try {topicpagesize=int.Parse(i_topicpagesize.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=主题中一页显示多少帖子必须为数字");return;}
			if (topicpagesize<=0) {Server.Transfer("Info.aspx?v=err&msg=主题中一页显示多少帖子必须大于0");}
			
			int topicpagecount;
			try {topicpagecount=int.Parse(i_topicpagecount.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=主题中显示多少个分页链接必须为数字");return;}
			if (topicpagecount<=0) {Server.Transfer("Info.aspx?v=err&msg=主题中显示多少个分页链接必须大于0");}
			
			int titleshow;
			try {titleshow=int.Parse(i_boardtitleshow.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=主题列表中每个主题的标题最多显示的字符数必须为数字");return;}
			if (titleshow<=0) {Server.Transfer("Info.aspx?v=err&msg=主题列表中每个主题的标题最多显示的字符数必须大于0");}
			
			int reloadtime;
			// Unlike the other numbers, reload time and max top may be 0; only negatives are
			// rejected.
			try {reloadtime=int.Parse(i_reloadtime.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=论坛自动刷新时间必须为数字");return;}
			if (reloadtime<0) {Server.Transfer("Info.aspx?v=err&msg=论坛自动刷新时间不能为负数");}
			
			int maxtop;
			try {maxtop=int.Parse(i_maxtop.Text.Trim());}
			catch {Server.Transfer("Info.aspx?v=err&msg=最多允许的置顶帖子数必须为数字");return;}
			if (maxtop<0) {Server.Transfer("Info.aspx?v=err&msg=最多允许的置顶帖子数不能为负数");}


			DataSet ds=new DataSet("Board");
			// Load the schema before the data so columns get their declared types, letting the
			// ints and bools below be stored as such. Only the first row of the "config" table is
			// used.
			ds.ReadXmlSchema(var.ng_apppath+"images\\xml\\Configs.xsd");
			ds.ReadXml(var.ng_apppath+"images\\xml\\Configs.config");
			DataRow row=ds.Tables["config"].Rows[0];
			row.BeginEdit();
			row["forumname"]=Server.HtmlEncode(r_forumname.Text);
			row["logo"]=r_logo.Text.Trim();
			row["homepage"]=r_homepage.Text.Trim();
			row["url"]=r_url.Text.Trim();
			row["timeout"]=sessiontimeout;
			row["openlmboard"]=(this.r_openlmboard.SelectedIndex==0?true:false);
			row["openmyinfo"]=(this.r_openmyinfo.SelectedIndex==0?true:false);
			row["openonlineview"]=(this.r_openonlineview.SelectedIndex==0?true:false);
			row["showguest"]=(this.r_showguest.SelectedIndex==0?true:false);
			row["logwritemore"]=(this.r_logwritemore.SelectedIndex==0?true:false);
			row["newtmodehigh"]=(this.r_newtmodehigh.SelectedIndex==0?true:false);
			row["msgnewwindow"]=(this.r_msgnewwindow.SelectedIndex==0?true:false);
			row["disableico"]=(this.r_disableico.SelectedIndex==0?true:false);
			row["disabletext"]=(this.r_disabletext.SelectedIndex==0?true:false);
			row["msg_can_html"]=(this.r_msg_can_html.SelectedIndex==0?true:false);
			row["msg_can_ng"]=(this.r_msg_can_ng.SelectedIndex==0?true:false);
			row["timezone"]=(r_timezone.Text.Trim());
			// Dropdown values must be integer text, or this parse throws after validation has
			// already passed.
			row["timespan"]=int.Parse(r_timespan.SelectedItem.Value);
			row["opensendmail"]=(r_opensendmail.SelectedIndex==0?true:false);
			row["mailServer"]=r_mailServer.Text.Trim();
			row["mailFrom"]=r_mailFrom.Text.Trim();
			row["mailReplyTo"]=r_mailReplyTo.Text.Trim();
			// Throws if the skin list is empty and nothing is selected.
			row["defaultskin"]=r_defaultskin.SelectedItem.Value;
			row["emoteheight"]=emote_height;
			row["emotewidth"]=emote_width;
			row["can_emailtell"]=(c_emailtell.SelectedIndex==0?true:false);
			row["can_emote"]=(c_emote.SelectedIndex==0?true:false);
			row["can_emote_count"]=emote_count;
			row["can_html"]=(c_html.SelectedIndex==0?true:false);
			row["can_msgtell"]=(c_msgtell.SelectedIndex==0?true:false);
			row["can_ng"]=(c_ng.SelectedIndex==0?true:false);
			row["can_ng_flash"]=(c_ng_flash.SelectedIndex==0?true:false);
			row["can_ng_font"]=(c_ng_font.SelectedIndex==0?true:false);
			row["can_ng_img"]=(c_ng_img.SelectedIndex==0?true:false);
			row["can_ng_media"]=(c_ng_media.SelectedIndex==0?true:false);
			row["can_ng_sound"]=(c_ng_sound.SelectedIndex==0?true:false);
			row["can_pollcount"]=pollcount;
			row["can_smilie"]=(c_smilie.SelectedIndex==0?true:false);
			row["can_upfilesize"]=can_upfilesize;
			row["can_upfiletypes"]=this.c_upfiletypes.Value.Trim();
			row["boardpagecount"]=boardpagecount;
			row["boardpagesize"]=boardpagesize;
			row["disableword"]=s_disableword.Text.Trim();
			row["maxtop"]=maxtop;
			row["mustlogin"]=(this.mustlogin.SelectedIndex==0?true:false);
			row["reloadtime"]=reloadtime;
			row["replaceword"]=s_replaceword.Text.Trim();
			row["titleshow"]=titleshow;
			row["topicpagecount"]=topicpagecount;
			row["topicpagesize"]=topicpagesize;
			row["open_event"]=(this.o_enevt.SelectedIndex==0?true:false);
			row["open_poll"]=(this.o_poll.SelectedIndex==0?true:false);
			row["open_rec"]=(this.o_rec.SelectedIndex==0?true:false);
			row["open_note"]=(this.o_xzb.SelectedIndex==0?true:false);
			row["show_iplen"]=this.p_iplen0.SelectedItem.Value + "," + this.p_iplen1.SelectedItem.Value + "," + this.p_iplen2.SelectedItem.Value + "," + this.p_iplen3.SelectedItem.Value + "," + this.p_iplen4.SelectedItem.Value + "," + this.p_iplen5.SelectedItem.Value;
			row["show_location"]=this.p_location0.SelectedItem.Value + "," + this.p_location1.SelectedItem.Value + "," + this.p_location2.SelectedItem.Value + "," + this.p_location3.SelectedItem.Value + "," + this.p_location4.SelectedItem.Value + "," + this.p_location5.SelectedItem.Value;

			//广告
			row["ads_header"]=adheader.Text.Trim();
			row["ads_footer"]=adfooter.Text.Trim();
			row["ads_fly"]=adfly.Text.Trim();

			row.EndEdit();
			// Written without the schema. The next load reads Configs.xsd first, so it still gets
			// typed columns.
			ds.WriteXml(var.ng_apppath+"images\\xml\\Configs.config",XmlWriteMode.IgnoreSchema);
			ds.Dispose();

			inc In=new inc();
			// Runs only after the file has been written, so anything it reads from Configs.config
			// includes this save.
			In.GetConfigs();

			bmm.AddLog_Manage("编辑论坛基本设置");
			Server.Transfer("Info.aspx?msg=已经成功更改论坛基本设置");
		}
	}
}
