namespace bbs
{
	/// <summary>
	/// ReTopic 的摘要说明。
	/// </summary>
	public class ReTopic : System.Web.UI.Page
	{
		#region define

        protected System.Web.UI.HtmlControls.HtmlForm TopicRe;

        protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;

		protected Header myheader;
		protected Footer myfooter;

        protected System.Web.UI.HtmlControls.HtmlInputFile upfile;
        protected System.Web.UI.WebControls.TextBox username;
        protected System.Web.UI.WebControls.TextBox userpassword;
        protected System.Web.UI.WebControls.TextBox ng_posttitle;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;
        protected System.Web.UI.WebControls.CheckBox showsignature;
        protected System.Web.UI.WebControls.TextBox inpost;
        protected System.Web.UI.WebControls.Literal eshowtime;
        protected System.Web.UI.WebControls.Button submitok;
        protected System.Web.UI.WebControls.LinkButton newtmodeshow;
        protected System.Web.UI.WebControls.Literal gj1;
        protected System.Web.UI.WebControls.Literal gj2;
        protected System.Web.UI.WebControls.RadioButtonList mys;
        protected System.Web.UI.WebControls.CheckBox c_usehtml;
        protected System.Web.UI.WebControls.CheckBox c_useemote;
        protected System.Web.UI.WebControls.CheckBox c_usesmilie;
        protected System.Web.UI.WebControls.CheckBox c_useng;
        protected System.Web.UI.WebControls.Table Table1;
        protected System.Web.UI.WebControls.Label showng_title;
        protected System.Web.UI.WebControls.DropDownList canupfile;

        inc bic = new inc();

		private @var.UserInfo info;
		private @var.BoardInfo bi;
		private @var.BoardVar xbv;
		private bool logined;

		protected System.Web.UI.WebControls.Literal addokname;
        protected System.Web.UI.WebControls.Table Table2;

        private int forum;
        private string topic;
        private string forumpage;

        protected System.Web.UI.WebControls.Literal c_usengmore;
        protected System.Web.UI.WebControls.Literal topic_info;

        protected System.Web.UI.WebControls.Literal eimgs;
        protected System.Web.UI.WebControls.Literal retopiclink;
        protected System.Web.UI.WebControls.RadioButtonList previewfirst;

        #endregion
		
        private void Page_Load(object sender, System.EventArgs e)
        {
            forum = int.Parse(Request.QueryString["forum"].Trim());
            // Parsing to int and back means only a canonical integer string is concatenated into
            // the SQL text and links below. A missing value fails on Trim, a non-numeric one fails
            // in int.Parse.
            this.topic = int.Parse(Request.QueryString["topic"].Trim()).ToString();
            string quote_id = Request.QueryString["quote"];
            // -1 means no quote was requested. Any other value must parse as an int.
            int quote = (null == quote_id || "" == quote_id) ? -1 : int.Parse(quote_id);
            this.forumpage = Request.QueryString["forumpage"];
            if (null == this.forumpage || "" == this.forumpage)
            {
                this.forumpage = "1";
            }
            else
            {
                // Same normalisation as topic, since forumpage is copied into header info and
                // return links.
                this.forumpage = int.Parse(this.forumpage).ToString();
            }
            if (!@var.ng_boardlist.ContainsKey(forum))
            {
                // Server.Transfer ends the current request, so the lookup below runs only for a
                // known forum.
                Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
            }
            this.bi = (@var.BoardInfo)@var.ng_boardlist[forum];
            // Boards flagged NewVar have their own settings entry; all others share systemvar.
            this.xbv = bi.NewVar ? (@var.BoardVar)@var.ng_boardvar[forum] : @var.systemvar;
            if (null == Session["Board"])
            {
                if (bi.BoardType == "保密论坛" || xbv.MustLogin)
                {
                    // Response.Redirect ends the request, so logined is left unset only on this
                    // path.
                    Response.Redirect("Login.aspx?forum=" + this.forum);

                }
                else
                {
                    this.logined = false;
                }
            }
            else
            {
                this.info = (@var.UserInfo)Session["Board"];
                this.logined = true;

            }
            this.myheader.forum = this.forum;
            this.myheader.logourl = bi.Logo;
            this.myheader.logolink = "Forums.aspx?forum=" + forum;
            this.myheader.info = bi.BoardName + "|Forums.aspx?forum=" + forum + "|" + this.forumpage;
            this.myheader.ads = bi.Ads_Header;
            this.myfooter.ads = bi.Ads_Footer;
            if (!this.IsPostBack)
            {
                if (this.logined)
                {
                    this.myheader.user = this.info.UserName;
                    // A secret board admits headgrade 3 and above, and grade-2 users named in
                    // Manager. Everyone else must be in RightUser or have "|forum|" in PassForum.
                    if (bi.BoardType == "保密论坛" && this.myheader.headgrade < 3)
                    {
                        // Both sides are wrapped in commas so only whole names match: for Manager
                        // "ann,bob", ",bo," is not found in ",ann,bob,".
                        if (!(2 == this.myheader.headgrade && ("," + bi.Manager.ToLower() + ",").IndexOf("," + this.info.UserName.ToLower() + ",") > -1))
                        {
                            if (("," + bi.RightUser.ToLower() + ",").IndexOf("," + this.info.UserName.ToLower() + ",") == -1 && this.info.PassForum.IndexOf("|" + forum + "|") == -1)
                            {
                                Server.Transfer("LoginSafe.aspx?forum=" + forum);
                        }
                        }
                    }
                    this.username.Text = info.UserName;
                }
                else
                {
                    this.myheader.user = "访客";
                    this.username.Text = "访客";

                }
                System.Data.OleDb.OleDbConnection myconnection = new System.Data.OleDb.OleDbConnection(@var.ng_conn);
                myconnection.Open();

                // The ? is bound to true, so topics flagged deleted are excluded.
                System.Data.OleDb.OleDbCommand thiscommand = new System.Data.OleDb.OleDbCommand("select [ng_title],[islock] from [ng_topic] where [forumid]=" + forum + " and [isdeleted]<>? and [id]=" + topic, myconnection);
                thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("isdeleted", System.Data.OleDb.OleDbType.Boolean, 2, "isdeleted"));
                thiscommand.Parameters["isdeleted"].Value = true;
                System.Data.OleDb.OleDbDataReader mydr = thiscommand.ExecuteReader();

                if (!mydr.Read())
                {
                mydr.Close();
                    myconnection.Close();
                    myconnection.Dispose();
                    Server.Transfer("Errors.aspx?v=发表回复&msg=此帖子不存在，可能已经被删除&forum=" + forum);
                }
                // Checked before any quote is built, so a locked topic never shows the form.
                if ((bool)mydr["islock"])
                {
                    mydr.Close();
                    myconnection.Close();
                    myconnection.Dispose();
                    Server.Transfer("Errors.aspx?v=发表回复&msg=此帖子已经被锁定，不允许回复&forum=" + forum);
                }
                string old_title = Server.HtmlEncode(mydr["ng_title"].ToString()).Replace(" ", "&nbsp;");
                mydr.Close();
                if (quote != -1)
                {
                    thiscommand.CommandText = "select [ng_subject],[writer],[writetime] from [ng_post] where [forumid]=" + forum + " and [parentid]=" + topic + " and [id]=" + quote;
                    mydr = thiscommand.ExecuteReader();
                    if (mydr.Read()) {
                        string quote_text = mydr["ng_subject"].ToString();
                        // Line breaks are swapped for a placeholder because '.' in the patterns
                        // below does not match '\n'. Without this, quote blocks spanning lines
                        // would not be removed.
                        quote_text = quote_text.Replace("\r", "");
                        quote_text = quote_text.Replace("\n", "[zbd_br}");
                        // The nested form is removed first. Run alone, the single-level pattern
                        // below would stop at the wrong closing tag of a nested quote.
                        quote_text = System.Text.RegularExpressions.Regex.Replace(quote_text, @"\[quote\](.*)\[quote\](.*)\[\/quote](.*)\[\/quote\]", "", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        quote_text = System.Text.RegularExpressions.Regex.Replace(quote_text, @"\[quote\](.*)\[\/quote\]", "", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        // Hidden blocks are replaced, not removed, so a quote never reveals their
                        // content.
                        quote_text = System.Text.RegularExpressions.Regex.Replace(quote_text, @"\[hide\](.*)\[\/hide\]", "[这是隐藏内容]", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        quote_text = quote_text.Replace("[zbd_br}", "\n");
                        bool quote_isdelete = false;
                        if (quote_text.Length > 120)
                        {
                            quote_text = quote_text.Substring(0, 120);
                            quote_isdelete = true;
                        }
                        string[] quote_lines = quote_text.Split('\n');
                        if (quote_lines.Length > 4)
                        {
                            quote_text = quote_lines[0] + "\n" + quote_lines[1] + "\n" + quote_lines[2] + "\n" + quote_lines[3] + "\n" + quote_lines[4];
                            quote_isdelete = true;
                        }
                        if (quote_isdelete)
                        {
                            quote_text += " ......";
                        }
                         this.inpost.Text = "[quote][b]下面引用由[u]" + mydr["writer"] + "[/u]在 [i]" + mydr["writetime"] + "[/i] 发表的内容：[/b]\n" + quote_text + "[/quote]";
            }
                    mydr.Close();
                }
                if (this.logined)
                {
                    // Members are tracked online by user name, guests by session id.
                    this.bic.OnlineUp(false, this.info.UserName, "回复<b>" + old_title + "</b>", forum, bi.BoardName);
                }
                else
                {
                    this.bic.OnlineUp(true, Session.SessionID, "回复<b>" + old_title + "</b>", forum, bi.BoardName);

                }
                this.myheader.MsgConn = myconnection;
                myconnection.Close();
                myconnection.Dispose();
                this.Table2.Visible = false;
                this.showng_title.Text = old_title;
                this.ng_posttitle.Text = "Re:" + Server.HtmlDecode(old_title);
                this.eshowtime.Text = this.xbv.Can_Emote_Count.ToString();
                this.newtmodeshow.Attributes.Add("onclick", "page_change()");
                // Rows[5] is the upload row. Its index depends on the row order in the page
                // markup.
                if (this.xbv.Can_UpFileSize == 0)
                {
                    this.Table1.Rows[5].Visible = false;
                }
                else
                {
                    this.Table1.Rows[5].Cells[0].Text = "上传附件或图片<br />(最大<b>" + this.xbv.Can_UpFileSize + "</b>KB)";
                    // Each comma-separated extension becomes one entry in the allowed-types list.
                    if (this.xbv.Can_UpFileTypes != "")
                    {
                        string[] old_upfilestype_list = this.xbv.Can_UpFileTypes.Split(',');
                        foreach (string my_file in old_upfilestype_list)
                        {
                            this.canupfile.Items.Add(my_file);
                        }
                    }
                }
                this.c_usehtml.Checked = this.xbv.Can_Html;
                if (!this.xbv.Can_Html)
                {
                    this.c_usehtml.Text = "<b>(禁用)</b>" + this.c_usehtml.Text;

                }
                this.c_useng.Checked = this.xbv.Can_NG;
                if (this.xbv.Can_NG)
                {
                    this.c_usengmore.Text = "<div style=\"MARGIN-LEFT:21px\">贴图标签&nbsp;&nbsp;: " + this.bic.getdisabled(this.xbv.Can_NG_Img) + "<br>Flash标签&nbsp;: " + this.bic.getdisabled(this.xbv.Can_NG_Flash) + "<br>音乐标签&nbsp;&nbsp;: " + this.bic.getdisabled(this.xbv.Can_NG_Sound) + "<br>媒体标签&nbsp;&nbsp;: " + this.bic.getdisabled(this.xbv.Can_NG_Media) + "<br>文字大小&nbsp;&nbsp;: " + this.bic.getdisabled(this.xbv.Can_NG_Font) + "</div>";
                }
                else
                {
                    this.c_useng.Text = "<b>(禁用)</b>" + this.c_useng.Text;
                    this.c_usengmore.Text = "<br />";

                }
                this.c_usesmilie.Checked = this.xbv.Can_Smilie;
                if (!this.xbv.Can_Smilie)
                {
                    this.c_usesmilie.Text = "<b>(禁用)</b>" + this.c_usesmilie.Text;

                }
                this.c_useemote.Checked = this.xbv.Can_Emote;
                if (!this.xbv.Can_Emote)
                {
                    this.c_useemote.Text = "<b>(禁用)</b>" + this.c_useemote.Text;

                }
                this.showsignature.Checked = !@var.ng_disabletext;
                if (@var.ng_disabletext)
                {
                    this.showsignature.Text = "<b>(禁用)</b>" + this.showsignature.Text;

                }
                // Without the ng_config cookie the site default picks the mode. With it, only the
                // exact value "True" selects advanced mode.
                if (null == Request.Cookies["ng_config"])
                {
                    if (@var.ng_newtmodehigh)
                    {
                        this.newtmodeshow.Text = "简单模式";
                        this.showemoteimg();
                    }
                    else
                    {
                        this.newtmodeshow.Text = "高级模式";
                        this.gj1.Visible = false;
                        this.gj2.Visible = false;
                        // Rows[7] holds the emote picker and is shown only in advanced mode.
                        this.Table1.Rows[7].Visible = false;
                    }
                }
                else if (Request.Cookies["ng_config"].Values["newtmodehigh"] == "True")
                {
                    this.newtmodeshow.Text = "简单模式";
                    this.showemoteimg();
                }
                else
                {
                    this.newtmodeshow.Text = "高级模式";
                    this.gj1.Visible = false;
                    this.gj2.Visible = false;
                    this.Table1.Rows[7].Visible = false;
                }
                foreach (string smilie in @var.ng_smilielist)
                {
                    this.mys.Items.Add(new System.Web.UI.WebControls.ListItem("<img src=\"../images/posticons/" + smilie + "\" border=\"0\" style=\"" + @var.ng_emotestyle + "\" /></label> <label>", smilie));
                }
                // SelectedIndex = 0 on an empty list would throw, so it is set only when smilies
                // exist.
                if (@var.ng_smilielist.Count != 0)
                {
                    this.mys.SelectedIndex = 0;

                }
                // Falls back to the default skin when the board's skin is not in the installed
                // list.
                string my_skin = @var.ng_skins.Contains(bi.Skin) ? bi.Skin : @var.ng_defaultskin;
                this.iecss.Text = "<link href=\"skin/" + Server.UrlEncode(my_skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
                this.ietitle.Text = bi.BoardName;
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
            this.Load += new System.EventHandler(this.Page_Load);
            this.submitok.Click += new System.EventHandler(this.submitok_Click);
            this.newtmodeshow.Click += new System.EventHandler(this.newtmodeshow_Click);
            this.EnableViewState = true;
        }
		#endregion

        /// <summary>
        /// Every redir call ends the request through Server.Transfer. Each failed check therefore
        /// stops the handler at that point.
        /// </summary>
        private void submitok_Click(object sender, System.EventArgs e)
        {
            string my_viewpage = Request.QueryString["topicpage"];
            int topicpage = ((null == my_viewpage) || ("" == my_viewpage)) ? 1 : int.Parse(my_viewpage);
            // The first option of previewfirst means preview instead of store.
            bool ispreview = this.previewfirst.Items[0].Selected;
            bool can_guest = bic.CheckGuestCan(bi.BoardType);
            string title = this.ng_posttitle.Text.Trim();
            string username = this.username.Text.Trim();
            string tmp_err = bic.CheckUserName(username, can_guest);
            if (tmp_err != "")
            {
                this.redir(tmp_err, ispreview);
            }
            string userpassword = this.userpassword.Text.Trim();
            // A logged-in user who leaves the password blank is checked with the session's stored
            // password.
            if (userpassword == "" && this.logined) userpassword = info.PassWord;
            tmp_err = bic.CheckPassWord(userpassword, can_guest);
            if (tmp_err != "")
            {
                this.redir(tmp_err, ispreview);
            }
            string posttext = this.inpost.Text.Trim();
            if (posttext == "")
            {
                this.redir("帖子的内容不能为空", ispreview);
            }
            string disableword = this.xbv.DisableWord;
            if (disableword != "")
            {
                string[] disableword_list = disableword.Split(',');
                foreach (string one_disableword in disableword_list)
                {
                    // Empty entries, such as the one after a trailing comma, are skipped.
                    // IndexOf("") returns 0 and would reject every post.
                    if (one_disableword != "" && posttext.IndexOf(one_disableword) != -1)
                    {
                        this.redir("帖子的内容包含有一些禁止使用的字眼，请检查您输入的内容", ispreview);
                    }
                }
            }
            System.Data.OleDb.OleDbConnection myconnection = new System.Data.OleDb.OleDbConnection(@var.ng_conn);
            myconnection.Open();
            System.Data.OleDb.OleDbCommand thiscommand = new System.Data.OleDb.OleDbCommand();
            thiscommand.Connection = myconnection;
            if (username != "访客")
            {
                // The database is consulted only when the posting identity differs from the
                // session or nobody is logged in.
                if (!this.logined || (username != info.UserName || userpassword != info.PassWord))
                {
                    thiscommand.CommandText = "select [username],[userpassword],[ipaddress] from [ng_user] where [username]=?";
                    thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("username", System.Data.OleDb.OleDbType.VarWChar, 12, "username"));
                    thiscommand.Parameters["username"].Value = username;
                    System.Data.OleDb.OleDbDataReader myreader = thiscommand.ExecuteReader();
                    if (myreader.Read())
                    {
                        // The stored ipaddress value is an input to encodePWD, so a match needs
                        // the same value that was used when the password was saved.
                        if (bic.encodePWD(userpassword, myreader["ipaddress"].ToString()) == myreader["userpassword"].ToString())
                        {
                            // The stored spelling of the name is used from here on.
                            username = myreader["username"].ToString();
                            myreader.Close();
                            // The command is reused for later statements. OleDb binds ? by
                            // position, so leftover parameters would shift the next bindings.
                            thiscommand.Parameters.Clear();
                        }
                        else
                        {
                            myreader.Close();
                            myconnection.Close();
                            myconnection.Dispose();
                            this.redir("您的密码不正确", ispreview);
                        }
                    }
                    else
                    {
                        myreader.Close();
                        myconnection.Close();
                        myconnection.Dispose();
                        this.redir("您填写的用户名不存在", ispreview);
                    }
                }
            }
            if (!bic.CanPostNew(username))
            {
                myconnection.Close();
                myconnection.Dispose();
                this.redir("您被禁止发表帖子", ispreview);
            }
            this.myheader.user = username;
            // The board-type rules are checked again here against the posting name, since the
            // form's user name may differ from the session.
            switch (bi.BoardType)
            {
                case "保密论坛":
                    if (this.myheader.headgrade < 3 && !(2 == this.myheader.headgrade && ("," + bi.Manager.ToLower() + ",").IndexOf("," + username.ToLower() + ",") > -1) && !(("," + bi.RightUser.ToLower() + ",").IndexOf("," + username.ToLower() + ",") > -1 || this.info.PassForum.IndexOf("|" + forum + "|") > -1))
                    {
                        myconnection.Close();
                        myconnection.Dispose();
                        Server.Transfer("LoginSafe.aspx?forum=" + forum);
                    }
                    break;

                case "认证论坛":
                    // Certified boards accept headgrade 3 and above, grade-2 managers, and names
                    // listed in RightUser.
                    if (!(this.myheader.headgrade >= 3) && !(2 == this.myheader.headgrade && ("," + bi.Manager.ToLower() + ",").IndexOf("," + username.ToLower() + ",") > -1) && !(("," + bi.RightUser.ToLower() + ",").IndexOf("," + username.ToLower() + ",") > -1))
                    {
                        myconnection.Close();
                        myconnection.Dispose();
                        this.redir("在此论坛中新的主题和贴子回复只能由坛主、版主、认证用户发表", ispreview);
                    }
                    break;

                case "精华论坛":
                    // Elite boards accept headgrade 2 and above only.
                    if (this.myheader.headgrade < 2)
                    {
                        myconnection.Close();
                        myconnection.Dispose();
                        this.redir("在此论坛中新的主题和贴子回复只能由坛主、版主发表", ispreview);
                    }
                    break;

            }
            string ng_upfilename = "";
            string uppath = "";
            System.Web.HttpPostedFile postedFile = this.upfile.PostedFile;
            if (this.xbv.Can_UpFileSize != 0)
            {
                int nfilesize = postedFile.ContentLength;
                if (nfilesize != 0)
                {
                    uppath = postedFile.FileName;
                    // Takes the text after the last dot, so "a.JPG" gives "JPG". With no dot,
                    // LastIndexOf returns -1 and the whole name comes back, which the next line
                    // rejects.
                    ng_upfilename = uppath.Substring(uppath.LastIndexOf(".") + 1);
                    if (uppath == ng_upfilename)
                    {
                        myconnection.Close();
                        myconnection.Dispose();
                        this.redir("上传的文件必须有扩展名", ispreview);
                    }
                    else
                    {
                        // Commas are stripped so the extension cannot match across two entries of
                        // the comma-wrapped allowed list.
                        ng_upfilename = ng_upfilename.Replace(",", "").ToLower();
                        if (("," + this.xbv.Can_UpFileTypes.ToLower() + ",").IndexOf("," + ng_upfilename.ToLower() + ",") == -1)
                        {
                            myconnection.Close();
                            myconnection.Dispose();
                            this.redir("本分论坛不允许上传该类型的文件", ispreview);
                        }
                        else if ((nfilesize / 1024) > this.xbv.Can_UpFileSize)
                        {
                            myconnection.Close();
                            myconnection.Dispose();
                            this.redir("本分论坛上传的文件不能超过" + this.xbv.Can_UpFileSize + "KB", ispreview);
                        }
                        else
                        {
                            // The stored name is a random part, then the topic id, then the
                            // lowercased extension.
                            ng_upfilename = bic.GetRanFileName() + topic + "." + ng_upfilename;
                        }
                    }
                }
            }
            // Preview closes the connection and returns before any write. Nothing is stored and
            // the file is not saved.
            if (ispreview)
            {
                myconnection.Close();
                myconnection.Dispose();
                this.bic.Is_Sign = false;
                this.bic.Reed = true;
                // Each preview flag is on only when the board allows it and the user ticked it.
                this.bic.Can_Html = (this.xbv.Can_Html && this.c_usehtml.Checked);
                if (this.xbv.Can_NG && this.c_useng.Checked)
                {
                    this.bic.Can_NG = true;
                    this.bic.Can_NG_Flash = this.xbv.Can_NG_Flash;
                    this.bic.Can_NG_Font = this.xbv.Can_NG_Font;
                    this.bic.Can_NG_Img = this.xbv.Can_NG_Img;
                    this.bic.Can_NG_Media = this.xbv.Can_NG_Media;
                    this.bic.Can_NG_Sound = this.xbv.Can_NG_Sound;
                }
                else
                {
                    this.bic.Can_NG = false;
                }
                if (this.xbv.Can_Emote && this.c_useemote.Checked)
                {
                    this.bic.Can_Emote = true;
                    this.bic.Can_Emote_Count = this.xbv.Can_Emote_Count;
                }
                else
                {
                    this.bic.Can_Emote = false;
                }
                this.bic.Can_Smilie = (this.xbv.Can_Smilie && this.c_usesmilie.Checked);
                this.bic.QuoteCssClass = 1;
                this.TopicRe.InnerHtml = "<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + this.addfile(postedFile.FileName) + bic.Code_Format(posttext) + "</td></tr></table>";
                return;
            }
            // The topic is read again at submit time because it may have been deleted or locked
            // since the form was shown.
            thiscommand.CommandText = "select [ng_title],[renum],[relist],[emaillist],[msglist],[sorttime],[islock] from [ng_topic] where [forumid]=" + forum + " and [isdeleted]<>? and [id]=" + topic;
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("isdeleted", System.Data.OleDb.OleDbType.Boolean, 2, "isdeleted"));
            thiscommand.Parameters["isdeleted"].Value = true;
            System.Data.OleDb.OleDbDataReader mydr = thiscommand.ExecuteReader();
            if (!mydr.Read())
            {
                mydr.Close();
                myconnection.Close();
                myconnection.Dispose();
                Server.Transfer("Errors.aspx?v=发表回复&msg=此帖子不存在，可能已经被删除&forum=" + forum);
            }
            if ((bool)mydr["islock"])
            {
                mydr.Close();
                myconnection.Close();
                myconnection.Dispose();
                Server.Transfer("Errors.aspx?v=发表回复&msg=此帖子已经被锁定，不允许回复&forum=" + forum);
            }
            string old_relist = mydr["relist"].ToString();
            string old_emaillist = mydr["emaillist"].ToString();
            string old_msglist = mydr["msglist"].ToString();
            string ng_title = mydr["ng_title"].ToString();
            // The new reply's 1-based position in the topic: the opening post plus renum existing
            // replies plus this one. renum 3 gives position 5.
            int mustpagesize = (int)mydr["renum"] + 2;
            System.DateTime dt = System.DateTime.Now;
            string ng_sorttime;
            // When the stored sorttime begins with a year above 5000, the new value keeps the
            // +4000 year offset, so 2024 is written as 6024. Such topics stay in their offset
            // range when sorted.
            if (int.Parse(mydr["sorttime"].ToString().Substring(0, 4)) > 5000)
            {
                ng_sorttime = (dt.Year + 4000) + dt.ToString("MMddHHmmss") + this.bic.FormatMillSec(dt.Millisecond);
            }
            else
            {
                ng_sorttime = dt.ToString("yyyyMMddHHmmss") + this.bic.FormatMillSec(dt.Millisecond);
            }
            mydr.Close();
            thiscommand.Parameters.Clear();
            
            string newip = base.Request.UserHostAddress;
            // OleDb ignores parameter names. The Add calls below must follow the order of the
            // columns in this statement.
            thiscommand.CommandText = "insert into [ng_post]([ng_title], [upfilename], [forumid], [ip], [myface], [parentid], [signflag], [ng_subject], [useemote], [usehtml], [useng], [usesmilie], [writer], [writetime]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_title", System.Data.OleDb.OleDbType.VarWChar, 255, "ng_title"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("upfilename", System.Data.OleDb.OleDbType.VarWChar, 255, "upfilename"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("forumid", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "forumid", System.Data.DataRowVersion.Current, null));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ip", System.Data.OleDb.OleDbType.VarWChar, 20, "ip"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("myface", System.Data.OleDb.OleDbType.VarWChar, 50, "myface"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("parentid", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "parentid", System.Data.DataRowVersion.Current, null));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("signflag", System.Data.OleDb.OleDbType.Boolean, 2, "signflag"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("ng_subject", System.Data.OleDb.OleDbType.VarWChar, 0, "ng_subject"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("useemote", System.Data.OleDb.OleDbType.Boolean, 2, "useemote"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("usehtml", System.Data.OleDb.OleDbType.Boolean, 2, "usehtml"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("useng", System.Data.OleDb.OleDbType.Boolean, 2, "useng"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("usesmilie", System.Data.OleDb.OleDbType.Boolean, 2, "usesmilie"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("writer", System.Data.OleDb.OleDbType.VarWChar, 12, "writer"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("writetime", System.Data.OleDb.OleDbType.VarWChar, 20, "writetime"));
            thiscommand.Parameters["ng_title"].Value = this.ng_posttitle.Text.Trim();
            thiscommand.Parameters["upfilename"].Value = ng_upfilename;
            thiscommand.Parameters["forumid"].Value = forum;
            thiscommand.Parameters["ip"].Value = newip;
            thiscommand.Parameters["myface"].Value = base.Server.HtmlEncode(this.mys.SelectedValue.Trim().Replace("*", ""));
            thiscommand.Parameters["parentid"].Value = topic;
            thiscommand.Parameters["signflag"].Value = this.showsignature.Checked;
            thiscommand.Parameters["ng_subject"].Value = posttext;
            thiscommand.Parameters["useemote"].Value = this.c_useemote.Checked;
            thiscommand.Parameters["usehtml"].Value = this.c_usehtml.Checked;
            thiscommand.Parameters["useng"].Value = this.c_useng.Checked;
            thiscommand.Parameters["usesmilie"].Value = this.c_usesmilie.Checked;
            thiscommand.Parameters["writer"].Value = username;
            thiscommand.Parameters["writetime"].Value = dt;
            if (thiscommand.ExecuteNonQuery() != 1)
            {
                myconnection.Close();
                myconnection.Dispose();
                Server.Transfer("Errors.aspx?v=发表回复&msg=对数据库进行数据更新时发生意外&forum=" + forum);
            }
            thiscommand.Parameters.Clear();
            // TopicPageSize must be nonzero, or % throws. With page size 10, position 5 gives page
            // 1 anchor f5, position 20 gives page 2 anchor f10, and position 21 gives page 3
            // anchor f1.
            int mustpageint = this.xbv.TopicPageSize;
            int topicarr = mustpagesize % mustpageint;
            int mustpageend;
            int topicpageend;
            if (topicarr == 0)
            {
                mustpageend = (int)(System.Math.Floor((double)(mustpagesize / mustpageint)));
                topicpageend = mustpageint;
            }
            else
            {
                mustpageend = (int)(System.Math.Floor((double)(mustpagesize / mustpageint))) + 1;
                topicpageend = topicarr;
            }
            // ng_boardlist and ng_topic_bnum are shared by all requests. The lock keeps each
            // read-modify-write of them whole.
            lock (typeof(@var))
            {
                @var.BoardInfo boardinfo = (@var.BoardInfo)@var.ng_boardlist[forum];
                boardinfo.Topic_B = boardinfo.Topic_B + 1;
                boardinfo.LastPost_Topic = title;
                boardinfo.LastPost_UserName = username;
                boardinfo.LastPost_Url = "topic=" + topic + "&topicpage=" + mustpageend + "#f" + topicpageend;
                boardinfo.LastPost_Time = dt;
                @var.ng_boardlist[forum] = boardinfo;
                @var.ng_topic_bnum++;
            }
            // Clamps the visitor's page for the return link. An upper bound applies only when a
            // last page is known.
            if (topicpage < 1)
            {
                topicpage = 1;
            }
            else if (mustpageend > 0 && topicpage > mustpageend)
            {
                topicpage = mustpageend;
            }
            string old_updatepage;
            // A page list is built only when the topic spans more than one page.
            if (mustpageend > 1)
            {
                old_updatepage = "&nbsp;&nbsp;[第 ";
                for (int x = 1; x <= mustpageend; x++)
                {
                    old_updatepage = old_updatepage + "<a href=\"Topics.aspx?forum=" + forum + "&forumpage=" + this.forumpage + "&topic=" + topic + "&topicpage=" + x + "\" class=\"i_pluscolor\">" + x + "</a> ";
                }
                old_updatepage += "页]";
            }
            else
            {
                old_updatepage = "";
            }
            // renum is incremented in SQL, not from the value read earlier. The parameters below
            // follow the order of the ? marks, with isdeleted last.
            thiscommand.CommandText = "update [ng_topic] set [renum]=[renum]+1,[relist]=?,[lastposter]=?,[lastposttime]=?,[lastposttext]=?,[sorttime]=? where [forumid]=" + forum + " and [isdeleted]<>? and [id]=" + topic;
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("relist", System.Data.OleDb.OleDbType.VarWChar, 0, "relist"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("lastposter", System.Data.OleDb.OleDbType.VarWChar, 12, "lastposter"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("lastposttime", System.Data.OleDb.OleDbType.VarWChar, 20, "lastposttime"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("lastposttext", System.Data.OleDb.OleDbType.VarWChar, 50, "lastposttext"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("sorttime", System.Data.OleDb.OleDbType.VarWChar, 20, "sorttime"));
            thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("isdeleted", System.Data.OleDb.OleDbType.Boolean, 2, "isdeleted"));
            // relist holds names each followed by a comma. A name is added only once, and guests
            // are never added.
            if (username != "访客" && old_relist.IndexOf("," + username + ",") == -1)
            {
                thiscommand.Parameters["relist"].Value = old_relist + username + ",";
            }
            else
            {
                thiscommand.Parameters["relist"].Value = old_relist;

            }
            thiscommand.Parameters["lastposter"].Value = username;
            thiscommand.Parameters["lastposttime"].Value = dt;
            // Uses the title from the form, not the topic's stored title.
            thiscommand.Parameters["lastposttext"].Value = bic.GetLastPostText(title);
            thiscommand.Parameters["sorttime"].Value = ng_sorttime;
            thiscommand.Parameters["isdeleted"].Value = true;
            thiscommand.ExecuteNonQuery();
            if (username != "访客")
            {
                @var.UserValue uservaluelist = (@var.UserValue)@var.ng_uservalue["retopic"];
                thiscommand.Parameters.Clear();
                // The reward amounts come from the "retopic" entry of ng_uservalue.
                thiscommand.CommandText = "update [ng_user] set [mymoney]=[mymoney]+" + uservaluelist.money + ",[addjy]=[addjy]+" + uservaluelist.jy + ",[meili]=[meili]+" + uservaluelist.ml + ",[postnum]=[postnum]+1,[lastpostdate]=?,[lastposttopic]=? where [username]=?";
                thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("lastpostdate", System.Data.OleDb.OleDbType.VarWChar, 20, "lastpostdate"));
                thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("lastposttopic", System.Data.OleDb.OleDbType.VarWChar, 255, "lastposttopic"));
                thiscommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("username", System.Data.OleDb.OleDbType.VarWChar, 12, "username"));
                thiscommand.Parameters["lastpostdate"].Value = dt;
                thiscommand.Parameters["lastposttopic"].Value = "<a target=\"_blank\" href=\"Topics.aspx?forum=" + forum + "&topic=" + topic + "&topicpage=" + mustpageend + "#f" + topicpageend + "\">" + base.Server.HtmlEncode(title).Replace(" ", "&nbsp;") + "</a>";
                thiscommand.Parameters["username"].Value = username;
                thiscommand.ExecuteNonQuery();
                myheader.MsgConn = myconnection;
            }
            // msglist is stored as ",a,b,", and stripping the first and last character leaves
            // "a,b". A bare "," is excluded because Substring(1, -1) would throw.
            if (this.xbv.Can_MsgTell && "," != old_msglist && "" != old_msglist)
            {
                string msglist = old_msglist.Substring(1, old_msglist.Length - 2);
                string[] old_msglist_arr = msglist.Split(',');
                this.bic.sendmsg("您所关注的帖子有新回复", "帖子标题： " + ng_title + "\r\n帖子URL： " + @var.ng_boardurl + "Topics.aspx?forum=" + forum + "&topic=" + topic + "&topicpage=" + mustpageend + "#f" + topicpageend, "【" + @var.ng_boardname + "】", old_msglist_arr, myconnection, false);
            }
            // The file and mail steps below do not use the database.
            myconnection.Close();
            myconnection.Dispose();
            // The file is written after the post row already names it. A failed write only shows a
            // note and does not undo the post.
            if (uppath != "")
            {
                // Each forum gets its own upload folder, created on first use.
                if (!System.IO.Directory.Exists(@var.ng_apppath + @var.ng_uptop + forum + "\\"))
                {
                    System.IO.Directory.CreateDirectory(@var.ng_apppath + @var.ng_uptop + forum + "\\");
                }
                if (!this.bic.UpLoadFile(postedFile, @var.ng_apppath + @var.ng_uptop + forum + "\\" + ng_upfilename))
                {
                    this.topic_info.Text = "<li>提示：" + "文件上传失败" + "</li>";
                }
            }
            if (@var.ng_opensendmail && this.xbv.Can_EmailTell && "," != old_emaillist && "" != old_emaillist)
            {
                // Same ",a,b," layout and exclusions as msglist above.
                string emaillist = old_emaillist.Substring(1, old_emaillist.Length - 2);
                string[] old_emaillist_arr = emaillist.Split(',');
                ESmtpMail mymail = new ESmtpMail();
                mymail.MailDomain = @var.ng_mailServer;
                mymail.From = @var.ng_mailFrom;
                mymail.FromName = @var.ng_boardname;
                mymail.ReplyTo = @var.ng_mailReplyTo;
                foreach (string emailtxt in old_emaillist_arr)
                {
                    mymail.AddRecipient(emailtxt);
                }
                mymail.Subject = "您所关注的在" + @var.ng_boardname + "中的帖子有新回复";
                mymail.Body = "\r\n您好，您所关注的在" + @var.ng_boardname + "中的帖子有新回复！\r\n论坛URL:" + @var.ng_boardurl + "Board.aspx\r\n\r\n\r\n------------------------------------\r\n该帖子的信息如下。\r\n\r\n帖子标题： " + ng_title + "\r\n帖子URL： " + @var.ng_boardurl + "Topics.aspx?forum=" + forum + "&topic=" + topic + "&topicpage=" + mustpageend + "#f" + topicpageend + "\r\n\r\n\r\n------------------------------------\r\nBoard由forum.example荣誉出品\r\n(http://www.forum.example)";
                mymail.RecipientName = username;
                mymail.Send();
            }
            Table1.Visible = false;
            this.Table2.Visible = true;
            this.addokname.Text = username;

            this.retopiclink.Text = "<a id=\"backtopiclink\" href=\"Topics.aspx?forum=" + forum + "&forumpage=" + this.forumpage + "&topic=" + topic + "&topicpage=" + topicpage + "\">返回来访主题</a>&nbsp;&nbsp;[<a href=\"Topics.aspx?forum=" + forum + "&forumpage=" + this.forumpage + "&topic=" + topic + "&topicpage=" + topicpage + "\">来访位置</a>]" + old_updatepage + "</li><li><a id=\"backforumlink\" href=\"Forums.aspx?forum=" + forum + "\">返回来访论坛</a>&nbsp;&nbsp;[<a href=\"Forums.aspx?forum=" + forum + "&forumpage=" + this.forumpage + "\">来访位置</a>]";
        }
        /// <summary>
        /// Preview errors add p=false to the URL. Server.Transfer ends the request, so the second
        /// transfer runs only when ispreview is false.
        /// </summary>
        private void redir(string msg, bool ispreview)
        {
            if (ispreview)
            {
                base.Server.Transfer("Errors.aspx?p=false&v=发表回复&msg=" + msg + "&forum=" + forum);
            }
            base.Server.Transfer("Errors.aspx?v=发表回复&msg=" + msg + "&forum=" + forum);

        }

        /// <summary>
        /// Toggles the editor mode based on the button's current text and saves the choice in the
        /// ng_config cookie that Page_Load reads.
        /// </summary>
        private void newtmodeshow_Click(object sender, System.EventArgs e)
        {
            if (this.newtmodeshow.Text == "高级模式")
            {
                this.bic.SetCookie_UserConfig("newtmodehigh", "True");
                this.newtmodeshow.Text = "简单模式";
                this.gj1.Visible = true;
                this.gj2.Visible = true;
                this.Table1.Rows[7].Visible = true;
                this.showemoteimg();
            }
            else
            {
                this.bic.SetCookie_UserConfig("newtmodehigh", "False");
                this.newtmodeshow.Text = "高级模式";
                this.gj1.Visible = false;
                this.gj2.Visible = false;
                this.Table1.Rows[7].Visible = false;

            }
            // Page_Load sets the header user only on the first request, so this postback sets it
            // here.
            this.myheader.user = (this.logined ? this.info.UserName : "访客");
            this.myheader.CheckMsg();
        }
        /// <summary>
        /// Builds the preview HTML for an attachment. Image extensions are shown inline, and
        /// anything else becomes a download link.
        /// </summary>
        private string addfile(string v)
        {
            string temppica;
            if (v != "")
            {
                string tempv = v.Substring(v.LastIndexOf(".") + 1).ToLower();
                if (tempv == "gif" || tempv == "jpg" || tempv == "jpeg" || tempv == "bmp" || tempv == "png")
                {
                    // The icon is used only when ng_findicon lists the extension between commas.
                    // Otherwise the "unknow" icon is used.
                    temppica = "<img ipop=\"此主题有一个“" + tempv + "”格式的图片\" src=\"images/icon/" + (@var.ng_findicon.IndexOf("," + tempv + ",") == -1 ? "unknow" : tempv) + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> 此主题相关图片如下：<br /><a href=\"" + v + "\" target=\"_blank\"><img ipop=\"开新窗口浏览\" src=\"" + v + "\" border=\"0\" onload=\"javascript:if(this.width>screen.width-333){this.width=screen.width-333}\" /></a>";
                }
                else
                {
                    temppica = "<img ipop=\"此主题有一个“" + tempv + "”格式的附件\" src=\"images/icon/" + (@var.ng_findicon.IndexOf("," + tempv + ",") == -1 ? "unknow" : tempv) + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> <a href=\"" + v + "\" target=\"_blank\">此主题有一个“" + tempv + "”格式的附件，点击此处下载</a>";
                }
            }
            else
            {
                temppica = "";
            }
            return temppica;
        }
        /// <summary>
        /// Fills the emote picker once per page. The Literal's text is kept in view state on later
        /// postbacks, and the "loaded" key prevents a rebuild.
        /// </summary>
        private void showemoteimg()
        {
            if (this.xbv.Can_Emote)
            {
                if (null == this.ViewState["loaded"])
                {
                    string emotelist = "";
                    System.Collections.ArrayList mylist = @var.ng_emotelist;
                    foreach (string emoteimg in mylist)
                    {
                        emotelist = emotelist + " <img language=\"javascript\" onclick=\"emote('" + emoteimg + "')\" style=\"CURSOR: hand\" src=\"../images/emot/" + emoteimg + ".gif\" border=\"0\" />";
                    }
                    this.eimgs.Text = emotelist;
                    this.ViewState["loaded"] = "ok";
                }
            }
            else
            {
                this.Table1.Rows[7].Visible = false;

            }
        }

    }
}
