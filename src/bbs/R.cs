namespace bbs {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Microsoft.Win32;
    using System.Data.OleDb;
    using System.Net.Mail;


    /// <summary>
    /// Quick reply handler. It checks the board, the user and the content, inserts the reply,
    /// updates the topic, the board cache and the user counters, notifies watchers and renders the
    /// links back.
    /// </summary>
    public class QuickRe : System.Web.UI.Page {

        protected System.Web.UI.WebControls.Literal iecss;
        protected System.Web.UI.WebControls.Table Table1;
        protected System.Web.UI.WebControls.Literal ietitle;
        protected System.Web.UI.WebControls.Literal addokname;
        protected System.Web.UI.WebControls.Literal retopiclink;
        protected System.Web.UI.WebControls.Literal topic_info;
        protected Header myheader;
        protected Footer myfooter;

        var.UserInfo info;

        private void Page_Load(object sender, System.EventArgs e) {
            // int.Parse throws on a missing or non-numeric value. topicid is parsed and turned
            // back into text, so only an integer's text reaches the SQL built by concatenation
            // below.
            int forum = int.Parse(Request.Form["forum"].Trim());
            string topicid = int.Parse(Request.Form["topic"].Trim()).ToString();
            string forumpage = Request.QueryString["forumpage"];
            if (forumpage == null || forumpage == "") {
                forumpage = "1";
            }
            else {
                // forumpage is echoed into links, so it is normalised through int.Parse the same
                // way.
                forumpage = int.Parse(forumpage).ToString();
            }
            string topicpage_s = Request.Form["topicpage"];
            // A missing or empty topicpage means page 1. It is clamped once the page count is
            // known.
            int topicpage = topicpage_s == null || topicpage_s == "" ?
                1 : int.Parse(topicpage_s);

            inc aspnetforum = new inc();
            // Server.Transfer ends the current request, so nothing after a transfer in this method
            // runs.
            if (!var.ng_boardlist.ContainsKey(forum)) {
                Server.Transfer("Errors.aspx?v=打开论坛"
                    + "&msg=此论坛不存在");
            }
            var.BoardInfo thisboard = 
                (var.BoardInfo)var.ng_boardlist[forum];
            // The board's own settings are used only when NewVar is set. Otherwise the system-wide
            // settings apply.
            var.BoardVar boardvar = thisboard.NewVar ? 
                (var.BoardVar)var.ng_boardvar[forum] : var.systemvar;
            // An anonymous request to a board of this type, or to one with MustLogin, is
            // redirected to login and never reaches the post logic.
            if (Session["Board"] == null) {
                if (thisboard.BoardType == "保密论坛"
                    || boardvar.MustLogin) {
                    Response.Redirect("Login.aspx?forum=" + forum);
                }
                info = null;
            }
            else {
                info = (var.UserInfo)Session["Board"];
            }
            bool GuestCan = aspnetforum.CheckGuestCan(thisboard.BoardType);
            string username = Request.Form["quick_username"].Trim();
            string username_checkResult = 
                aspnetforum.CheckUserName(username, GuestCan);
            if (username_checkResult != "") {
                Server.Transfer("Errors.aspx?v=发表回复"
                    + "&msg=" + username_checkResult
                    + "&forum=" + forum);
            }
            string userpwd = Request.Form["quick_password"].Trim();
            // A blank password falls back to the session's password, so a logged-in member need
            // not retype it.
            if (userpwd == "" && info != null) userpwd = info.PassWord;
            string userpwd_checkResult = 
                aspnetforum.CheckPassWord(userpwd, GuestCan);
            if (userpwd_checkResult != "") {
                Server.Transfer("Errors.aspx?v=发表回复" 
                    + "&msg=" + userpwd_checkResult
                    + "&forum=" + forum);
            }
            
            string inpost = Request.Form["inpost"].Trim();
            string posttitle = Request.Form["ng_posttitle"].Trim();
            if (inpost == "") {
                Server.Transfer("Errors.aspx?v=发表回复" 
                    + "&msg=帖子的内容不能为空"
                    + "&forum=" + forum);
            }
            // DisableWord is comma separated. Empty entries are skipped because IndexOf("") is 0
            // and would reject every post.
            string[] disablewords = boardvar.DisableWord.Split(',');
            foreach (string disableword in disablewords) {
                if (disableword != "" && inpost.IndexOf(disableword) != -1) {
                    Server.Transfer("Errors.aspx?v=发表回复" 
                        + "&msg=帖子的内容包含有一些禁止使用的字眼"
                        + "，请检查您输入的内容"
                        + "&forum=" + forum);
                }
            }
            // Falls back to the default skin when the board's skin is not in the installed list.
            string ng_skin 
                = var.ng_skins.Contains(thisboard.Skin) ? 
                    thisboard.Skin : var.ng_defaultskin;

            iecss.Text = "<link href=\"skin/" 
                + Server.UrlEncode(ng_skin) + "/style.css\""
                + " type=\"text/css\" rel=\"stylesheet\">";
            ietitle.Text = thisboard.BoardName;
            myheader.forum = forum;
            myheader.logourl = thisboard.Logo;
            myheader.logolink = "Forums.aspx?forum=" + forum;
            // Header info is "name|url|page".
            myheader.info = thisboard.BoardName 
                + "|Forums.aspx?forum=" + forum 
                + "|" + forumpage;
            myheader.ads = thisboard.Ads_Header;
            myfooter.ads = thisboard.Ads_Footer;


            OleDbConnection msgConn = new OleDbConnection(var.ng_conn);
            msgConn.Open();
            OleDbCommand msgComm = new OleDbCommand();
            msgComm.Connection = msgConn;

            //确认用户登录
            if (username != "访客") {
                // The database is checked only when the posted name or password differs from the
                // session. A matching session skips the query.
                if (info == null || username != info.UserName 
                     || userpwd != info.PassWord) {
                    msgComm.CommandText 
                        = "select [username],[userpassword],[ipaddress]"
                            + " from [ng_user] where [username]=?";
                    // OleDb binds "?" placeholders by position. The parameter names here are used
                    // only to look values up.
                    msgComm.Parameters.Add(new OleDbParameter(
                            "username", OleDbType.VarWChar, 
                            12, "username"));
                    msgComm.Parameters["username"].Value = username;
                    OleDbDataReader userProReader 
                        = msgComm.ExecuteReader();
                    if (userProReader.Read()) {
                        // The stored hash is encodePWD of the plain password and the user's
                        // recorded ipaddress, so the same ipaddress must be passed here.
                        if (aspnetforum.encodePWD(userpwd, userProReader["ipaddress"].ToString()) == userProReader["userpassword"].ToString()) {
                            // The name is taken from the database, so later writes use its stored
                            // spelling.
                            username 
                                = userProReader["username"].ToString();
                            userProReader.Close();
                            // Cleared so the next command starts with no leftover parameters.
                            msgComm.Parameters.Clear();
                        }
                        else {
                            userProReader.Close();
                            msgConn.Close();
                            msgConn.Dispose();
                            Server.Transfer("Errors.aspx?v=发表回复"
                                + "&msg=您的密码不正确"
                                + "&forum=" + forum);
                        }
                    }
                    else {
                        userProReader.Close();
                        msgConn.Close();
                        msgConn.Dispose();
                        Server.Transfer("Errors.aspx?v=发表回复"
                            + "&msg=您填写的用户名不存在"
                            + "&forum=" + forum);
                    }
                }
            }
            // The ban check applies to guests as well as members.
            if (!aspnetforum.CanPostNew(username)) {
                msgConn.Close();
                msgConn.Dispose();
                Server.Transfer("Errors.aspx?v=发表回复"
                    + "&msg=您被禁止发表帖子"
                    + "&forum=" + forum);
            }
            myheader.user = username;

            // Grade 3 and above always passes. Grade 2 passes when listed in Manager, and anyone
            // in RightUser passes. Lists are wrapped in commas so a name matches only whole:
            // "tom,ann" becomes ",tom,ann,", which holds ",ann," but not ",an,".
            switch (thisboard.BoardType) {
                case "保密论坛":
                    // A member of the secret board also passes when PassForum contains "|forum|".
                    if (myheader.headgrade < 3 
                        && !(myheader.headgrade == 2 && (("," 
                                    + thisboard.Manager.ToLower() + ",").IndexOf("," 
                                            + username.ToLower() + ",") != -1)) 
                        && (("," + thisboard.RightUser.ToLower() + ",").IndexOf("," 
                                    + username.ToLower() + ",") == -1) 
                        && info.PassForum.IndexOf("|" + forum + "|") == -1) {
                        msgConn.Close();
                        msgConn.Dispose();
                        Server.Transfer("LoginSafe.aspx?forum=" + forum);
                    }
                    break;
                case "认证论坛":
                    if (myheader.headgrade < 3 
                        && !(myheader.headgrade == 2 && (("," 
                                + thisboard.Manager.ToLower() + ",").IndexOf("," 
                                        + username.ToLower() + ",") != -1)) 
                        && (("," + thisboard.RightUser.ToLower() + ",").IndexOf("," 
                                + username.ToLower() + ",") == -1)) {
                        msgConn.Close();
                        msgConn.Dispose();
                        Server.Transfer("Errors.aspx?v=发表回复"
                            + "&msg=在此论坛中新的主题和贴子回复"
                            + "只能由坛主、版主、认证用户发表"
                            + "&forum=" + forum);
                    }
                    break;
                case "精华论坛":
                    // Only grade 2 and above may reply here.
                    if (myheader.headgrade < 2) {
                        msgConn.Close();
                        msgConn.Dispose();
                        Server.Transfer("Errors.aspx?v=发表回复"
                            + "&msg=在此论坛中新的主题和贴子回复"
                            + "只能由坛主、版主发表"
                            + "&forum=" + forum);
                    }
                    break;
            }
            //确认用户登录属性

            msgComm.CommandText = "select [ng_title],[renum]"
                + ",[relist],[emaillist],[msglist],[sorttime]"
                + ",[islock] from [ng_topic] where [forumid]"
                + "=" + forum 
                + " and [isdeleted]<>? and [id]=" + topicid;
            // The single parameter feeds "[isdeleted]<>?". Set to true, it excludes deleted
            // topics.
            msgComm.Parameters.Add(new OleDbParameter( 
                    "isdeleted", OleDbType.Boolean, 
                    2, "isdeleted"));
            msgComm.Parameters["isdeleted"].Value = true;
            OleDbDataReader msgReader = msgComm.ExecuteReader();
            if (!msgReader.Read()) {
                msgReader.Close();
                msgConn.Close();
                msgConn.Dispose();
                Server.Transfer("Errors.aspx?v=发表回复"
                    + "&msg=此帖子不存在，可能已经被删除"
                    + "&forum=" + forum);
            }
            // A locked topic cannot take replies even if it exists.
            if ((bool)msgReader["islock"]) {
                msgReader.Close();
                msgConn.Close();
                msgConn.Dispose();
                Server.Transfer("Errors.aspx?v=发表回复"
                     + "&msg=此帖子已经被锁定，不允许回复"
                     + "&forum=" + forum);
            }
            string cometolist = msgReader["relist"].ToString();
            string cometo_owenemaillist = msgReader["emaillist"].ToString();
            string cometo_owenmsglist = msgReader["msglist"].ToString();
            string cometotitle = msgReader["ng_title"].ToString();
            // renum counts earlier replies. Adding the opening post and this reply gives this
            // post's position, e.g. renum 4 gives post 6.
            int post_renum = (int)msgReader["renum"] + 2;
            DateTime thistime = DateTime.Now;
            // sorttime is yyyyMMddHHmmss plus milliseconds. A topic whose stored year is above
            // 5000 keeps a +4000 year offset on update, e.g. 2024 becomes "6024...", so it keeps
            // sorting apart from topics with plain years.
            string sorttime = int.Parse(msgReader["sorttime"].ToString().Substring(0, 4))>5000 ?
                        (thistime.Year + 4000).ToString() + thistime.ToString("MMddHHmmss") + aspnetforum.FormatMillSec(thistime.Millisecond) : 
                        thistime.ToString("yyyyMMddHHmmss") + aspnetforum.FormatMillSec(thistime.Millisecond);
            msgReader.Close();
            msgComm.Parameters.Clear();

            string thisip = Request.UserHostAddress;
            // Values bind by position, so the parameters below must be added in this column order.
            msgComm.CommandText = "insert into [ng_post]"
                + "("
                + "[ng_title]"
                + ", [upfilename]"
                + ", [forumid]"
                + ", [ip]"
                + ", [myface]"
                + ", [parentid]"
                + ", [signflag]"
                + ", [ng_subject]"
                + ", [useemote]"
                + ", [usehtml]"
                + ", [useng]"
                + ", [usesmilie]"
                + ", [writer]"
                + ", [writetime]"
                + ")"
                + " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            msgComm.Parameters.Add(new OleDbParameter("ng_title", OleDbType.VarWChar, 255, "ng_title"));
            msgComm.Parameters.Add(new OleDbParameter("upfilename", OleDbType.VarWChar, 255, "upfilename"));
            msgComm.Parameters.Add(new OleDbParameter("forumid", OleDbType.Integer, 0, ParameterDirection.Input, false, ((byte)(10)), ((byte)(0)), "forumid", DataRowVersion.Current, null));
            msgComm.Parameters.Add(new OleDbParameter("ip", OleDbType.VarWChar, 20, "ip"));
            msgComm.Parameters.Add(new OleDbParameter("myface", OleDbType.VarWChar, 50, "myface"));
            msgComm.Parameters.Add(new OleDbParameter("parentid", OleDbType.Integer, 0, ParameterDirection.Input, false, ((byte)(10)), ((byte)(0)), "parentid", DataRowVersion.Current, null));
            msgComm.Parameters.Add(new OleDbParameter("signflag", OleDbType.Boolean, 2, "signflag"));
            // Size 0 lets the provider take the length from the value, so long post bodies are not
            // cut.
            msgComm.Parameters.Add(new OleDbParameter("ng_subject", OleDbType.VarWChar, 0, "ng_subject"));
            msgComm.Parameters.Add(new OleDbParameter("useemote", OleDbType.Boolean, 2, "useemote"));
            msgComm.Parameters.Add(new OleDbParameter("usehtml", OleDbType.Boolean, 2, "usehtml"));
            msgComm.Parameters.Add(new OleDbParameter("useng", OleDbType.Boolean, 2, "useng"));
            msgComm.Parameters.Add(new OleDbParameter("usesmilie", OleDbType.Boolean, 2, "usesmilie"));
            msgComm.Parameters.Add(new OleDbParameter("writer", OleDbType.VarWChar, 12, "writer"));
            msgComm.Parameters.Add(new OleDbParameter("writetime", OleDbType.VarWChar, 20, "writetime"));

            msgComm.Parameters["ng_title"].Value = posttitle;
            msgComm.Parameters["upfilename"].Value = "";
            msgComm.Parameters["forumid"].Value = forum;
            msgComm.Parameters["ip"].Value = thisip;
            msgComm.Parameters["myface"].Value = "00.gif";
            msgComm.Parameters["parentid"].Value = topicid;
            // A checked checkbox posts "on" and an unchecked one posts nothing. Null compares
            // false.
            msgComm.Parameters["signflag"].Value = Request.Form["c_usesignature"] == "on";
            msgComm.Parameters["ng_subject"].Value = inpost;
            msgComm.Parameters["useemote"].Value = Request.Form["c_useemote"] == "on";
            msgComm.Parameters["usehtml"].Value = Request.Form["c_usehtml"] == "on";
            msgComm.Parameters["useng"].Value = Request.Form["c_useng"] == "on";
            msgComm.Parameters["usesmilie"].Value = Request.Form["c_usesmilie"] == "on";
            msgComm.Parameters["writer"].Value = username;
            msgComm.Parameters["writetime"].Value = thistime;

            // Exactly one inserted row is expected. Anything else ends the request before the
            // topic or the counters change.
            if (msgComm.ExecuteNonQuery() != 1) {
                msgConn.Close();
                msgConn.Dispose();
                Server.Transfer("Errors.aspx?v=发表回复"
                    + "&msg=对数据库进行数据更新时发生意外"
                    + "&forum=" + forum);
            }
            msgComm.Parameters.Clear();

            // Example with page size 10: post 25 gives page 3 and anchor #f5, and post 30 gives
            // page 3 and anchor #f10. A page size of 0 would throw DivideByZeroException.
            int topicPageSize = boardvar.TopicPageSize;
            int topicPageNum_t = post_renum % topicPageSize;
            int topicPageNum;
            int posthighnum;
            if (topicPageNum_t == 0) {
                topicPageNum = (int)Math.Floor((double)(post_renum / topicPageSize));
                posthighnum = topicPageSize;
            }
            else {
                topicPageNum = (int)Math.Floor((double)(post_renum / topicPageSize)) + 1;
                posthighnum = topicPageNum_t;
            }

            // Serialises changes to the shared board table. The entry is read, edited and written
            // back, so the change holds whether BoardInfo is a value or a reference type.
            lock (typeof(var)) {
                var.BoardInfo refBoard = 
                    (var.BoardInfo)var.ng_boardlist[forum];
                refBoard.Topic_B = refBoard.Topic_B + 1;
                refBoard.LastPost_Topic = posttitle;
                refBoard.LastPost_UserName = username;
                refBoard.LastPost_Url = "topic=" + topicid + "&topicpage=" 
                    + topicPageNum + "#f" + posthighnum;
                refBoard.LastPost_Time = thistime;
                var.ng_boardlist[forum] = refBoard;
                var.ng_topic_bnum++;
            }

            // Clamps the returned page to the range 1..topicPageNum. The upper bound applies only
            // when a page count exists.
            if (topicpage < 1) {
                topicpage = 1;
            }
            else if (topicPageNum > 0 && topicpage 
                    > topicPageNum) {
                topicpage = topicPageNum;
            }

            string topicpagenumlist;
            // Page links are listed only when the topic spans more than one page.
            if (topicPageNum > 1) {
                topicpagenumlist = "&nbsp;&nbsp;[第 ";
                for (int i = 1; i < topicPageNum + 1; i++) {
                    topicpagenumlist += "<a href=\"Topics.aspx?forum=" + forum 
                        + "&forumpage=" + forumpage + "&topic=" + topicid 
                        + "&topicpage=" + i + "\" class=\"i_pluscolor\">" 
                        + i + "</a> ";
                }
                topicpagenumlist += "页]";
            }
            else {
                topicpagenumlist = "";
            }


            // renum is incremented in SQL rather than written from post_renum.
            msgComm.CommandText = "update [ng_topic] set"
                + " [renum]=[renum]+1,[relist]=?,[lastposter]=?"
                + ",[lastposttime]=?,[lastposttext]=?,[sorttime]=?"
                + " where [forumid]=" + forum 
                + " and [isdeleted]<>? and [id]=" + topicid;
            msgComm.Parameters.Add(new OleDbParameter(
                    "relist", OleDbType.VarWChar, 
                    0, "relist"));
            msgComm.Parameters.Add(new OleDbParameter(
                    "lastposter", OleDbType.VarWChar, 
                    12, "lastposter"));
            msgComm.Parameters.Add(new OleDbParameter(
                    "lastposttime", OleDbType.VarWChar, 
                    20, "lastposttime"));
            msgComm.Parameters.Add(new OleDbParameter(
                    "lastposttext", OleDbType.VarWChar, 
                    50, "lastposttext"));
            msgComm.Parameters.Add(new OleDbParameter(
                    "sorttime", OleDbType.VarWChar, 
                    20, "sorttime"));
            msgComm.Parameters.Add(new OleDbParameter(
                    "isdeleted", OleDbType.Boolean, 
                    2, "isdeleted"));

            // relist is kept as a comma-wrapped list of repliers: ",a,b," plus "c," gives
            // ",a,b,c,". A name is added once, and guests are never added.
            if (username != "访客" 
                    && cometolist.IndexOf("," + username + ",") 
                    == -1) {
                msgComm.Parameters["relist"].Value 
                    = cometolist + username + ",";
            }
            else {
                msgComm.Parameters["relist"].Value = cometolist;
            }
            msgComm.Parameters["lastposter"].Value = username;
            msgComm.Parameters["lastposttime"].Value = thistime;
            msgComm.Parameters["lastposttext"].Value = aspnetforum.GetLastPostText(posttitle);
            msgComm.Parameters["sorttime"].Value = sorttime;
            // Same deleted-topic filter as the earlier select.
            msgComm.Parameters["isdeleted"].Value = true;

            msgComm.ExecuteNonQuery();

            if (username != "访客") {
                // The amounts from the "retopic" reward entry are added to the member's counters.
                // They are concatenated into the SQL as numbers.
                var.UserValue uvalue = 
                    (var.UserValue)var.ng_uservalue["retopic"];
                msgComm.Parameters.Clear();
                msgComm.CommandText = "update [ng_user] set"
                    + " [mymoney]=[mymoney]+" + uvalue.money 
                    + ",[addjy]=[addjy]+" + uvalue.jy 
                    + ",[meili]=[meili]+" + uvalue.ml 
                    + ",[postnum]=[postnum]+1,[lastpostdate]=?"
                    + ",[lastposttopic]=?"
                    + " where [username]=?";
                msgComm.Parameters.Add(new OleDbParameter(
                        "lastpostdate", OleDbType.VarWChar, 
                        20, "lastpostdate"));
                msgComm.Parameters.Add(new OleDbParameter(
                        "lastposttopic", OleDbType.VarWChar, 
                        255, "lastposttopic"));
                msgComm.Parameters.Add(new OleDbParameter(
                        "username", OleDbType.VarWChar, 
                        12, "username"));

                msgComm.Parameters["lastpostdate"].Value 
                    = thistime;
                // The title is HTML-encoded and its spaces turned into &nbsp; before it is stored
                // as link markup.
                msgComm.Parameters["lastposttopic"].Value 
                    = "<a target=\"_blank\" href=\"Topics.aspx?forum=" 
                        + forum + "&topic=" + topicid + "&topicpage=" + topicPageNum 
                        + "#f" + posthighnum + "\">" 
                        + Server.HtmlEncode(posttitle).Replace(" ", "&nbsp;") 
                        + "</a>";
                msgComm.Parameters["username"].Value = username;

                msgComm.ExecuteNonQuery();
                myheader.user = username;
                // The header gets the open connection, which stays open until it is closed further
                // down.
                myheader.MsgConn = msgConn;
            }
            else {
                myheader.user = "访客";
            }

            // Guests are tracked by session ID, members by user name.
            if (info == null) {
                aspnetforum.OnlineUp(true,Session.SessionID,
                    "回复<b>" + Server.HtmlEncode(cometotitle).Replace(" ", "&nbsp;") 
                    + "</b>", forum, thisboard.BoardName);
            }
            else {
                aspnetforum.OnlineUp(false, info.UserName,
                    "回复<b>" + Server.HtmlEncode(cometotitle).Replace(" ", "&nbsp;") 
                    + "</b>", forum, thisboard.BoardName);
            }

            // "," or "" means nobody is watching. Substring strips the outer commas, so ",a,b,"
            // becomes "a,b" and then [a, b]. The list must be at least 2 characters long.
            if (boardvar.Can_MsgTell && cometo_owenmsglist != "," 
                    && cometo_owenmsglist != "") {
                string[] cometo_msguser =
                    cometo_owenmsglist.Substring(1, cometo_owenmsglist.Length - 2).Split(',');

                aspnetforum.sendmsg("您所关注的帖子有新回复",
                    "帖子标题： " + cometotitle + "\r\n帖子URL： "
                    + var.ng_boardurl + "Topics.aspx?forum=" 
                    + forum + "&topic=" + topicid + "&topicpage=" 
                    + topicPageNum + "#f" + posthighnum,
                    "【" + var.ng_boardname + "】",
                    cometo_msguser, msgConn, false);
            }

            // Closed before mailing, which needs no database access.
            msgConn.Close();
            msgConn.Dispose();

            // Mail goes out only when sending is enabled globally and allowed for this board.
            if (var.ng_opensendmail && boardvar.Can_EmailTell 
                    && cometo_owenemaillist != "," 
                    && cometo_owenemaillist != "") {
                string[] cometo_emailuser =
                    cometo_owenemaillist.Substring(1, cometo_owenemaillist.Length - 2).Split(',');
                ESmtpMail myemail = new ESmtpMail();
                myemail.MailDomain = var.ng_mailServer;
                myemail.From = var.ng_mailFrom;
                myemail.FromName = var.ng_boardname;
                myemail.ReplyTo = var.ng_mailReplyTo;
                foreach (string emailaddress in cometo_emailuser) {
                    myemail.AddRecipient(emailaddress);
                }
                myemail.Subject = "您所关注的在" + var.ng_boardname + "中的帖子有新回复";
                myemail.Body = "\r\n您好，您所关注的在" + var.ng_boardname
                    + "中的帖子有新回复！\r\n论坛URL:" + var.ng_boardurl + "Board.aspx"
                    + "\r\n\r\n\r\n------------------------------------\r\n"
                    + "该帖子的信息如下。\r\n\r\n帖子标题： " + cometotitle + "\r\n帖子URL： "
                    + var.ng_boardurl + "Topics.aspx?forum=" + forum + "&topic=" + topicid + "&topicpage=" + topicPageNum + "#f" + posthighnum
                    + "\r\n\r\n\r\n------------------------------------\r\n" + "Board由SampleSoft荣誉出品\r\n(http://www.samplesoft.example)";
                myemail.RecipientName = username;
                myemail.Send();
            }

            addokname.Text = username;
            // Both links use the clamped topicpage, not the raw posted value.
            retopiclink.Text = "<a id=\"backtopiclink\" href=\"Topics.aspx?forum=" + forum 
                + "&forumpage=" + forumpage + "&topic=" + topicid 
                + "&topicpage=" + topicpage 
                + "\">返回来访主题</a>&nbsp;&nbsp;[<a href=\"Topics.aspx?forum=" + forum 
                + "&forumpage=" + forumpage + "&topic=" + topicid 
                + "&topicpage=" + topicpage 
                + "\">来访位置</a>]" + topicpagenumlist 
                + "</li><li><a id=\"backforumlink\" href=\"Forums.aspx?forum=" + forum + "\">返回来访论坛</a>&nbsp;&nbsp;[<a href=\"Forums.aspx?forum=" + forum + "&forumpage=" 
                + forumpage + "\">来访位置</a>]";
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// Load is attached before base.OnInit runs.
        /// </summary>
        override protected void OnInit(EventArgs e) {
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
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
