namespace bbs {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Text;
    using System.Collections;
    
    /// <summary>
    /// Renders one topic page: the opening post and one page of replies, poll, signatures, paging,
    /// quick-reply form and the admin link list.
    /// </summary>
    public class Topics : System.Web.UI.Page {
        /// <summary>
        /// One instance serves the whole request; its formatting flags are reset before each post
        /// body and each signature, so values carry over only where a branch leaves them unset.
        /// </summary>
        inc bic = new inc();

        protected System.Web.UI.WebControls.Label readernumber;
        protected System.Web.UI.WebControls.Literal topicshow;
        protected System.Web.UI.WebControls.Literal iecss;
        protected System.Web.UI.WebControls.Literal ietitle;
        protected System.Web.UI.WebControls.Literal metawords;
        protected System.Web.UI.WebControls.Literal managelist;

        protected bbs.Header myheader;
        protected bbs.Footer myfooter;

        protected System.Web.UI.WebControls.HyperLink i_addtopic;
        protected System.Web.UI.WebControls.HyperLink i_addpoll;
        protected System.Web.UI.WebControls.HyperLink i_retopic;
        protected System.Web.UI.WebControls.Label renumber;
        protected System.Web.UI.WebControls.Table quickre;

        /// <summary>
        /// Hour offset added to every stored time shown on this page. Page_Load sets it before
        /// getleftinfo runs, and getleftinfo depends on that order.
        /// </summary>
        private int timespan;
        private var.UserInfo info;
        int forum;

        /// <summary>
        /// Server.Transfer ends this request, so code after each transfer never runs for that case.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
            bool OpenIco = true;
            // int.Parse throws when forum or topic is missing or not numeric. The paging
            // parameters below fall back to 1 instead.
            forum = int.Parse(Request.QueryString["forum"].Trim());
            int topic=int.Parse(Request.QueryString["topic"].Trim())
                ;

            string strid=topic.ToString();
            string forumpage = Request.QueryString["forumpage"];
            int forump=forumpage==null||forumpage=="" ? 1 : int.Parse(forumpage.Trim());
            string topicpage = Request.QueryString["topicpage"];
            int topicp=topicpage==null||topicpage=="" ? 1 : int.Parse(topicpage.Trim());
            string view=Request.QueryString["view"];
            string viewlink;
            string viewtitle;
            // Any other view value is normalised to "", so later checks and the h_view hidden
            // field only see three states.
            if(view=="isgood") {
                viewlink="&view=isgood";
                viewtitle=" 的精华区";
            }else if(view=="isdelete") {
                viewlink="&view=isdelete";
                viewtitle=" 的回收站";
            }else{
                viewlink="";
                view="";
                viewtitle="";
            }
            if(!var.ng_boardlist.ContainsKey(forum)) {
                Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
            }

            var.BoardInfo board=(var.BoardInfo)var.ng_boardlist[forum];
            // Falls back to the default skin when the board names one that is not installed.
            string skin=var.ng_skins.Contains(board.Skin) ? board.Skin : var.ng_defaultskin;
            // Boards with their own settings use them; all others share the system settings.
            var.BoardVar usevar=board.NewVar ? (var.BoardVar)var.ng_boardvar[forum] : var.systemvar;
            string username;
            int level;
            bool forummanager;
            int iplen;
            if(Session["Board"]==null) {
                // Guests are sent to login for a private board, a certified board, or any board
                // that requires login.
                if(board.BoardType=="保密论坛"||usevar.MustLogin) {
                    Server.Transfer("Login.aspx?forum="+forum);
                }
                if(board.BoardType=="认证论坛"||usevar.MustLogin) {
                    Server.Transfer("Login.aspx?forum="+forum);
                }
                username="";
                myheader.user="访客";
                timespan=var.ng_timespan;
                level=-1;
                forummanager=false;
                // Guests read IP mask length from slot 5; members index by their level, so
                // ShowIPLen must cover both.
                iplen=usevar.ShowIPLen[5];
            }else{
                info = (var.UserInfo)Session["Board"];
                username=info.UserName;
                myheader.user=username;
                level=myheader.headgrade;
                // The names are wrapped in commas so only whole names match: "bob" does not match
                // "bobby" in "bobby,ann". Level 3 and above manage every board; level 2 manages
                // only boards that list the user.
                forummanager=level>2||level==2&&(("," + board.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")!=-1);
                if(board.BoardType=="保密论坛"&&!forummanager) {
                    // PassForum is "|"-delimited, unlike the comma lists, so the forum id is
                    // wrapped in pipes.
                    if((("," + board.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1)&&(info.PassForum.IndexOf("|" + forum + "|")==-1)) {
                        Server.Transfer("LoginSafe.aspx?forum="+forum);
                    }
                }
                if(board.BoardType=="认证论坛"&&!forummanager&&("," + board.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1) {
                    Server.Transfer("Errors.aspx?v=用户登录&msg=您的权限不足！");
                }
                timespan=info.TimeSpan;
                iplen=usevar.ShowIPLen[level];
            }
            // The recycle bin is open to managers only, unless the board opens it to everyone.
            if(!usevar.Open_Rec && !forummanager && view=="isdelete") {
                Server.Transfer("Errors.aspx?v=查看帖子&msg=此论坛没有对普通用户开放回收站");
            }

            bool disableico;
            bool disabletext;
            bool disableimg;
            if(Request.Cookies["ng_config"]==null) {
                disableico=var.ng_disableico;
                disabletext=var.ng_disabletext;
                disableimg=false;
            }else{
                HttpCookie cookie=Request.Cookies["ng_config"];
                // Site-wide settings are OR'ed in, so a cookie can add restrictions but never lift
                // them. bool.Parse throws if a key is absent or not "True"/"False".
                disableico=var.ng_disableico||bool.Parse(cookie.Values["disableico"]);
                disabletext=var.ng_disabletext||bool.Parse(cookie.Values["disabletext"]);
                disableimg=bool.Parse(cookie.Values["disableimg"]);
            }

            StringBuilder msgbuilder=new StringBuilder();

            int forumtopicnumber=usevar.TopicPageSize;
            int forummsgnumber=0;
            bool reed=false;

            System.Data.OleDb.OleDbConnection MsgConn=new System.Data.OleDb.OleDbConnection(var.ng_conn);
            MsgConn.Open();
            //使用upavatar,avatarwidth,avatarheight是升级考虑，兼容patch
            System.Data.OleDb.OleDbCommand MsgCmd=new System.Data.OleDb.OleDbCommand("select [ng_title],[writer],[hits],[relist],[msglist],[emaillist],[renum],[myface],[upfileendname],[polltext],[pollmore],[pollnum],[islock],[isgood],[sorttime] from [ng_topic] where [forumid]="+forum+" and [isdeleted]=? and [id]="+strid,MsgConn);
            // This parameter stays bound to MsgCmd and is reused by the hit-count update below, so
            // that update targets the same deleted state.
            MsgCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("isdeleted", System.Data.OleDb.OleDbType.Boolean,2,"isdeleted"));
            MsgCmd.Parameters["isdeleted"].Value=view=="isdelete";
            System.Data.OleDb.OleDbDataReader MsgReader=MsgCmd.ExecuteReader();
            // The reader and connection are closed here because the transfer ends the request
            // before the normal close runs.
            if(!MsgReader.Read()) {
                MsgReader.Close();
                MsgConn.Close();
                MsgConn.Dispose();
                Server.Transfer("Errors.aspx?v=查看帖子&msg=此帖子不存在，可能已经被删除&forum="+forum);
            }

            string msglist=MsgReader["msglist"].ToString();
            string emaillist=MsgReader["emaillist"].ToString();
            // Nonzero marks a poll topic: 1 means single choice (radio), any other value means
            // multiple choice.
            int pollmore=(int)MsgReader["pollmore"];
            // A topic in the recycle bin is treated as locked. That hides the reply links and the
            // quick-reply form.
            bool topic_locked=view=="isdelete"||(bool)MsgReader["islock"];
            bool topic_good=(bool)MsgReader["isgood"];
            // A sort time whose first four characters exceed 5000 marks a pinned topic.
            bool topic_top=int.Parse(MsgReader["sorttime"].ToString().Substring(0,4))>5000;
            bool upfileendname;
            string polltext;
            int pollnum;
            if(pollmore!=0) {
                // For polls this column means results stay hidden until the viewer has voted (see
                // the result branch below).
                upfileendname=bool.Parse(MsgReader["upfileendname"].ToString());
                polltext=MsgReader["polltext"].ToString();
                pollnum=(int)MsgReader["pollnum"];
            }else{
                upfileendname=false;
                polltext="";
                pollnum=0;
            }
            // Shows hits + 1 because this view's increment is written later in the same request.
            readernumber.Text=((int)MsgReader["hits"]+1).ToString();
            renumber.Text=MsgReader["renum"].ToString();
            // Replies plus the opening post. Paging counts this total.
            forummsgnumber=(int)MsgReader["renum"]+1;
            // The title is HTML-encoded once here and reused in the header, page title, meta tags
            // and the quick-reply subject.
            string parenttitle=Server.HtmlEncode(MsgReader["ng_title"].ToString()).Replace(" ","&nbsp;");
            string parentface=MsgReader["myface"].ToString();
            msgbuilder.Append("<table class=\"i_table\" cellspacing=\"1\" cellpadding=\"0\" align=\"Center\" border=\"0\">\r\n<tr>\r\n<td class=\"i_tabletitle\">\r\n<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"100%\">\r\n<tr>\r\n<td>\r\n<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" style=\"table-layout: fixed\" class=\"i_tabletitle\" width=\"100%\" height=\"24\">\r\n<tr>\r\n<td style=\"word-wrap: break-word\">&nbsp;<b>--></b> <a ipop=\"贴子主题\" href=\"Topics.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+"&topicpage="+topicp+"\">"+parenttitle+"</a>");

            if(topic_locked) {
                msgbuilder.Append("<span ipop=\"该帖子禁止回复\" id=\"i_bar_disabledreply\"></span>");
            }else{
                msgbuilder.Append("&nbsp;");
            }
            msgbuilder.Append("</td>\r\n</tr>\r\n</table>\r\n</td>\r\n<td align=\"right\">\r\n<nobr>\r\n<object classid=\"CLSID:8856F961-340A-11D0-A96B-00C04FD705A2\" id=\"WebBrowser\" style=\"width:0px;height:0px\"></object>\r\n<span id=\"i_bar_saveas\" ipop=\"保存该页为文件\" style=\"cursor:hand\" language=\"javascript\" onclick=\"try{WebBrowser.ExecWB(4,1)}catch(e){alert('没有权限执行IE指令，请刷新浏览器再试')}\"></span>&nbsp;\r\n<span id=\"i_bar_report\" ipop=\"本贴有问题，发送短消息报告给版主\" style=\"cursor:hand\" language=\"javascript\" onclick=\"sendmsgs('"+board.Manager
                +"','报告错误帖子','该贴子有错误:"+var.ng_boardurl+"Topics.aspx?forum="+forum+"%26topic="+strid+"')\"></span>&nbsp;\r\n<span id=\"i_bar_fav\" ipop=\"加入个人收藏&amp;关注本贴\" style=\"cursor:hand\" language=\"javascript\" onclick=\"window.open('Favorites.aspx?forum="+forum+"&topic="+strid+"&action=add','fav')\"></span>&nbsp;\r\n<span id=\"i_bar_printpage\" ipop=\"打印本页\" style=\"cursor:hand\" language=\"javascript\" onclick=\"window.print()\"></span>&nbsp;\r\n<span id=\"i_bar_fav_add\" ipop=\"把本贴加入收藏夹\" style=\"cursor:hand\" language=\"javascript\" onclick=\"window.external.AddFavorite(location.href,document.title)\"></span>&nbsp;\r\n<span id=\"i_bar_emailtofriend\" ipop=\"发送本页面给朋友\" style=\"cursor:hand\" language=\"javascript\" onclick=\"window.open('SendTo.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+"','_self')\"></span>&nbsp;"
                +"</nobr></td></tr></table></td></tr></table>"

                );

            //查看参与者权限
            if(username!="") {
                // relist is comma-delimited with leading and trailing commas. The writer or any
                // replier counts as a participant.
                if(MsgReader["writer"].ToString()==username||MsgReader["relist"].ToString().IndexOf(","+username+",")!=-1) {
                    reed=true;
                }
                // Guests are tracked online by session id, members by name.
                bic.OnlineUp(false,username,"浏览<b>"+parenttitle+"</b>",forum,board.BoardName);
            }else{
                bic.OnlineUp(true,Session.SessionID,"浏览<b>"+parenttitle+"</b>",forum,board.BoardName);
            }

            if(topic_good) {
                myheader.moreinfo=parenttitle+"&nbsp;<span class=\"i_goodtopic\" ipop=\"此帖子为精华帖子\"></span>";
            }else{
                myheader.moreinfo=parenttitle;
            }
            MsgReader.Close();

            iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
            ietitle.Text=parenttitle+" - "+board.BoardName;
            metawords.Text="<META CONTENT="+parenttitle+"|"+board.BoardName+",name=keywords><META NAME=robots CONTENT=all><META name=AUTHOR content=sampleauthor,http://www.sampleauthor.example>";

            myheader.forum=forum;
            myheader.logourl=board.Logo;
            myheader.logolink="Forums.aspx?forum="+forum;
            myheader.info=board.BoardName+viewtitle+"|Forums.aspx?forum="+forum+viewlink+"|"+forump;
            myheader.ads=board.Ads_Header;
            myfooter.ads=board.Ads_Footer;

            // Ceiling of posts / page size. Example: 23 posts, 10 per page: 2 + 1 = 3 pages; 20
            // posts gives 2.
            int totalpage=(int)Math.Floor((double)(forummsgnumber/forumtopicnumber))+(forummsgnumber%forumtopicnumber==0 ? 0 : 1);
            // A page beyond the end is clamped to the last page. Links built earlier in the method
            // use the unclamped value.
            if(topicp<1) {
                topicp=1;
            }else if(totalpage>0 && topicp>totalpage) {
                topicp=totalpage;
            }

            i_addtopic.NavigateUrl="TopicAdd.aspx?forum="+forum+"&forumpage="+forump;
            i_retopic.NavigateUrl="ReTopic.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+"&topicpage="+topicp;
            if(usevar.Open_Poll) {
                i_addpoll.NavigateUrl="TopicAdd.aspx?action=poll&forum="+forum+"&forumpage="+forump;
            }else{
                i_addpoll.Visible=false;
            }

            DataSet Ds=new DataSet();
            System.Data.OleDb.OleDbDataAdapter da=new System.Data.OleDb.OleDbDataAdapter();
            da.SelectCommand=new System.Data.OleDb.OleDbCommand();
            da.SelectCommand.Connection=MsgConn;
            // TOP fetches every row up to the end of the wanted page. Fill then skips the earlier
            // pages. Example: page 3, size 10: TOP 30, skip 20, keep 10.
            da.SelectCommand.CommandText="select top "+(topicp*forumtopicnumber)+" [id],[ip],[writer],[myface],[writetime],[ng_subject],[ng_title],[upfilename],[usehtml],[useng],[useemote],[usesmilie],[signflag] from [ng_post] where [forumid]="+forum+" and [parentid]="+strid+" order by [writetime]";
            da.Fill(Ds,(topicp-1)*forumtopicnumber,forumtopicnumber,"ng_post");

            // Builds a quoted, de-duplicated IN list of the page's writers, with guests left out
            // and quotes doubled. Example: writers A, 访客, B, A give ",'A','B',", trimmed to
            // "'A','B'".
            string isuserlist=",";
            foreach(DataRow postrow in Ds.Tables["ng_post"].Rows) {
                string postuser=postrow["writer"].ToString();
                if(postuser!="访客") {
                    postuser=postuser.Replace("'","''");
                    if(isuserlist.IndexOf(",'"+postuser+"',")==-1) {
                        isuserlist+="'"+postuser+"',";
                    }
                }
            }
            if(isuserlist!=",") {
                isuserlist=isuserlist.Substring(1,isuserlist.Length-2);
            }else{
                // Keeps the IN clause valid when every post on the page is by a guest.
                isuserlist="''";
            }

            da.SelectCommand.CommandText="select [id],[username],[membertitle],[showemail],[email],[homepage],[oicqnumber],[icqnumber],[signature],[signatureusehtml],[signatureuseng],[sex],[usersx],[userxz],[jhmp],[upavatar],[avatarwidth],[avatarheight],[useravatar],[postnum],[rating],[meili],[addjy],[mymoney],[location],[joineddate],[lastgone],[userflag] from [ng_user] where [username] in ("+isuserlist+")";
            da.Fill(Ds,"reguser");
            da.Dispose();

            // The isdeleted parameter bound above is still in place, so the same row gets the hit.
            MsgCmd.CommandText="update [ng_topic] set [hits]=[hits]+1 where [forumid]="+forum+" and [isdeleted]=? and [id]="+strid;
            MsgCmd.ExecuteNonQuery();

            myheader.MsgConn=MsgConn;
            MsgConn.Close();
            MsgConn.Dispose();

            myheader.txt2="<span id=\"service\" style=\"BEHAVIOR: url(../images/jscript/webservice.htc)\"></span>"
                +"<input type=\"hidden\" id=\"h_forum\" value=\""+forum+"\" />"
                +"<input type=\"hidden\" id=\"h_topic\" value=\""+strid+"\" />"
                +"<input type=\"hidden\" id=\"h_forumpage\" value=\""+forump+"\" />"
                +"<input type=\"hidden\" id=\"h_view\" value=\""+view+"\" />";
            // The notification checkboxes start checked when the user's name is already in msglist
            // or their email is already in emaillist.
            if(username!="") {
                if(!usevar.Can_MsgTell) {
                    myheader.txt2+="关注本帖，有新回复时使用（";
                }else if(msglist.IndexOf(","+username+",")==-1){
                    myheader.txt2+="关注本帖，有新回复时使用（<input type=\"checkbox\" id=\"msgtell\" language=\"javascript\" onclick=\"return getmsgcheck()\" /><label for=\"msgtell\">短消息</label>&nbsp;";
                }else{
                    myheader.txt2+="关注本帖，有新回复时使用（<input type=\"checkbox\" id=\"msgtell\" language=\"javascript\" onclick=\"return getmsgcheck()\" checked=\"checked\" /><label for=\"msgtell\">短消息</label>&nbsp;";
                }
                if(!usevar.Can_EmailTell || !var.ng_opensendmail) {
                    myheader.txt2+="）通知我&nbsp;";
                }else if(emaillist.IndexOf(","+info.Email+",")==-1){
                    myheader.txt2+="<input type=\"checkbox\" id=\"emailtell\" language=\"javascript\" onclick=\"return OutEmailcheck()\" /><label for=\"emailtell\">邮件</label>）通知我&nbsp;";
                }else{
                    myheader.txt2+="<input type=\"checkbox\" id=\"emailtell\" language=\"javascript\" onclick=\"return OutEmailcheck()\" checked=\"checked\" /><label for=\"emailtell\">邮件</label>）通知我&nbsp;";
                }

                // With neither notification available, the whole txt2 is emptied, including the
                // hidden fields set above.
                if(!usevar.Can_MsgTell && (!usevar.Can_EmailTell || !var.ng_opensendmail)) {
                    myheader.txt2="";
                }
            }

            bic.Reed=reed;
            bic.Can_Emote_Count=usevar.Can_Emote_Count;
            bic.ReplaceWord=usevar.ReplaceWord;

            //重组用户资料,为帖子服务
            int TopicNumber=1;
            // Per-writer display data, built once per page. sisinfo is a struct, so a lookup
            // returns a copy, and changes must be stored back.
            Hashtable user_info=new Hashtable();
            foreach(DataRow userrow in Ds.Tables["reguser"].Rows) {
                string username_=userrow["username"].ToString();
                sisinfo si=new sisinfo();

                si.leftinfo=getleftinfo(
                    disableico,
                    username_,
                    userrow["sex"].ToString(),
                    userrow["membertitle"].ToString(),
                    (int)userrow["usersx"],
                    (int)userrow["userxz"],
                    userrow["jhmp"].ToString(),
                    userrow["upavatar"].ToString().Replace("<userid>",userrow["id"].ToString()),
                    (int)userrow["avatarwidth"],
                    (int)userrow["avatarheight"],
                    userrow["useravatar"].ToString(),
                    (int)userrow["postnum"],
                    userrow["rating"].ToString(),
                    userrow["meili"].ToString(),
                    userrow["addjy"].ToString(),
                    userrow["mymoney"].ToString(),
                    userrow["location"].ToString(),
                    userrow["userflag"].ToString(),
                    (DateTime)userrow["joineddate"],
                    (DateTime)userrow["lastgone"]
                    );
            
                StringBuilder sb=new StringBuilder();
                sb.Append("<a ipop=\"发送一个短消息给&quot;"+username_+"&quot;\" href=\"javascript:sendmsg('"+username_+"')\"><span style=\"cursor:hand\" class=\"i_message\"></span>消息</a>&nbsp;&nbsp;"
                    +"<a ipop=\"查看&quot;"+username_+"&quot;的个人资料\" href=\"UserInfo.aspx?name="+username_+"\"><span style=\"cursor:hand\" class=\"i_profile\"></span>查看</a>&nbsp;&nbsp;"
                    +"<a ipop=\"搜索&quot;"+username_+"&quot;在本分论坛的全部贴子\" href=\"javascript:s('"+username_+"',"+forum+")\"><span style=\"cursor:hand\" class=\"i_find\"></span>搜索</a>&nbsp;&nbsp;"
                    +"<a ipop=\"加&quot;"+username_+"&quot;为我的好友\" href=\"javascript:addfriend('"+username_+"')\"><span style=\"cursor:hand\" class=\"i_friend\"></span>好友</a>"
                    );

                // 1 hides the address, 0 shows it as an email link, any other value as an MSN
                // link.
                int showemail=(int)userrow["showemail"];
                if(showemail!=1) {
                    if(showemail==0) {
                        sb.Append("&nbsp;&nbsp;<a ipop=\"电子邮件:"+Server.HtmlEncode(userrow["email"].ToString())+"\" href=\"mailto:"+Server.HtmlEncode(userrow["email"].ToString())+"\"><span style=\"cursor:hand\" class=\"i_email\"></span>邮件</a>");
                    }else{
                        sb.Append("&nbsp;&nbsp;<a ipop=\"MSN:"+Server.HtmlEncode(userrow["email"].ToString())+"\" href=\"mailto:"+Server.HtmlEncode(userrow["email"].ToString())+"\"><span style=\"cursor:hand\" class=\"i_msn\"></span>MSN</a>");
                    }
                }
                if(userrow["homepage"].ToString()!="") {
                    sb.Append("&nbsp;&nbsp;<a ipop=\"访问&quot;"+username_+"&quot;的主页 "+Server.HtmlEncode(userrow["homepage"].ToString())+"\" href=\""+Server.HtmlEncode(userrow["homepage"].ToString())+"\" target=\"_blank\"><span style=\"cursor:hand\" class=\"i_homepage\"></span>主页</a>");
                }
                string oicq=userrow["oicqnumber"].ToString();
                if(oicq!="") {
                    sb.Append("&nbsp;&nbsp;<a ipop=\"查看 QQ:"+oicq+" 的资料\" href=\"http://search.tencent.com/cgi-bin/friend/user_show_info?ln="+oicq+"\" target=\"_blank\"><span style=\"cursor:hand\" class=\"i_oicq\"></span>QQ</a>");
                }
                string icq=userrow["icqnumber"].ToString();
                if(icq!="") {
                    sb.Append("&nbsp;&nbsp;<a ipop=\"给 ICQ:"+icq+" 发个消息\" href=\"javascript:q('"+icq+"')\"><span style=\"cursor:hand\" class=\"i_icq\"></span>ICQ</a>");
                }
                si.topinfo=sb.ToString();
                si.signature=userrow["signature"].ToString();
                si.s_ng=(bool)userrow["signatureuseng"];
                si.s_html=(bool)userrow["signatureusehtml"];
                si.s_formated=false;

                // Hashtable.Add throws if two user rows share the same username.
                user_info.Add(username_,si);
            }


            foreach(DataRow postul in Ds.Tables["ng_post"].Rows) {
                // Row colour alternates 2, 1, 2, ... starting with the first post.
                int trows=TopicNumber%2+1;//变色用
                string _msgid=postul["id"].ToString();
                string _writer=postul["writer"].ToString();
                sisinfo si;
                // Guests and writers with no user row get fixed entries with an empty signature,
                // so the signature branch never runs for them.
                if(_writer=="访客") {
                    si.leftinfo="<table><tr><td style=\"width:30px\"><span ipop=\"该用户为访客\" class=\"i_isonline_false\"></span></td><td class=\"i_user_guest\">访客</td></tr></table>";
                    si.topinfo="<a ipop=\"搜索&quot;访客&quot;在本分论坛的全部贴子\" href=\"javascript:s('访客',"+forum+")\"><span style=\"cursor:hand\" class=\"i_find\"></span>搜索</a>";
                    si.signature="";
                    si.s_formated=false;
                    si.s_ng=true;
                    si.s_html=false;
                }else if(user_info.ContainsKey(_writer)) {
                    // Lookup is case-sensitive. A writer name that differs in case from the stored
                    // username falls to the "user does not exist" branch.
                    si=(sisinfo)user_info[_writer];
                }else{
                    si.leftinfo="<table><tr><td style=\"width:30px\"><span ipop=\"该用户不存在,可能已经被管理员删除\" class=\"i_isonline_false\"></span></td><td class=\"i_user_guest\">"+_writer+"</td></tr></table><font class=\"i_pluscolor\">该用户不存在</font>";
                    si.topinfo="<a ipop=\"搜索&quot;"+_writer+"&quot;在本分论坛的全部贴子\" href=\"javascript:s('"+_writer+"',"+forum+")\"><span style=\"cursor:hand\" class=\"i_find\"></span>搜索</a>";
                    si.signature="";
                    si.s_formated=false;
                    si.s_ng=true;
                    si.s_html=false;
                }
                bool writerbanned=("," + var.list_disall.ToLower() + ",").IndexOf("," + _writer.ToLower() + ",")!=-1;

                msgbuilder.Append("<a name=\"f"+TopicNumber+"\"></a>\r\n"
                    +"<table align=\"center\" cellSpacing=\"1\" cellPadding=\"6\" class=\"i_table\" border=\"0\" style=\"border-top-width:0; border-collapse:collapse\">\r\n"
                    +"<tr>\r\n"
                    +"<td class=\"i_topic_color"+trows+"\">\r\n"
                    +"<table border=\"0\" cellspacing=\"4\" width=\"100%\" cellpadding=\"0\" style=\"border-collapse: collapse\">\r\n"
                    +"<tr>\r\n"
                    +"<td width=\"192\" rowspan=\"2\" valign=\"top\">\r\n"
                    +si.leftinfo
                    +"</td>\r\n"
                    +"<td width=\"1\" rowspan=\"2\" class=\"i_topic_line\"></td>\r\n"
                    +"<td width=\"5\" rowspan=\"2\"></td>\r\n"
                    +"<td valign=\"top\">\r\n"
                    +"<table border=\"0\" cellspacing=\"0\" width=\"100%\" cellpadding=\"0\" height=\"100%\">\r\n"
                    +"<tr>\r\n"
                    +"<td width=\"100%\" height=\"30\" valign=\"top\">\r\n"
                    +si.topinfo
                    );
                if(!topic_locked) {
                    msgbuilder.Append("&nbsp;&nbsp;<a ipop=\"引用回复这个贴子\" href=\"ReTopic.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+"&topicpage="+topicp+"&quote="+_msgid+"\"><span style=\"cursor:hand\" class=\"i_reply\"></span>引用</a>"
                        +"&nbsp;&nbsp;<a href=\"ReTopic.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+"&topicpage="+topicp+"\"><span style=\"cursor:hand\" class=\"i_replynow\"></span>回复</a>"
                        );
                }
                msgbuilder.Append("&nbsp;&nbsp;<a target=_blank href=Posts.aspx?postid="+_msgid+"><span style=cursor:hand class=i_find></span>放大浏览</a>");
                msgbuilder.Append("<hr class=\"i_topic_hr\" />\r\n"
                    +"</td>\r\n"
                    +"</tr>\r\n"
                    +"<tr>\r\n"
                    +"<td width=\"100%\">\r\n"
                    +"<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" style=\"table-layout: fixed\" width=\"100%\">\r\n"
                    +"<tr>\r\n"
                    +"<td valign=\"top\">\r\n"
                    +"<span>\r\n");

                string myface=postul["myface"].ToString();
                // "*" marks the opening post. It borrows the topic's icon and is the only post
                // that can carry the poll, and it never gets a delete link.
                msgbuilder.Append("<img ipop=心情 src=../images/posticons/"+(myface=="*" ? parentface : myface)+">"+Server.HtmlEncode(postul["ng_title"].ToString())+"<br>");

                if(writerbanned) {
                    msgbuilder.Append("<br /><p class=\"i_pluscolor\">========================<br />&nbsp;&nbsp;此用户发言已经被屏蔽<br />========================</p>");
                }else{
                    // Post bodies use the board's flags combined with the post's own flags.
                    // Signatures below use the site-wide flags instead.
                    bic.Is_Sign=false;
                    // Quotes take the other row colour: 3 - 2 = 1, 3 - 1 = 2.
                    bic.QuoteCssClass=3-trows;
                    bic.Can_Html=usevar.Can_Html && (bool)postul["usehtml"];
                    if(usevar.Can_NG && (bool)postul["useng"]) {
                        bic.Can_NG=true;
                        bic.Can_NG_Flash=usevar.Can_NG_Flash;
                        bic.Can_NG_Font=usevar.Can_NG_Font;
                        // OpenIco is always true here, so this reduces to "board allows images and
                        // the viewer has not disabled them".
                        bic.Can_NG_Img=usevar.Can_NG_Img && !(disableimg==OpenIco);
                        bic.Can_NG_Media=usevar.Can_NG_Media;
                        bic.Can_NG_Sound=usevar.Can_NG_Sound;
                    }else{
                        bic.Can_NG=false;
                    }
                    bic.Can_Emote=usevar.Can_Emote && (bool)postul["useemote"];
                    bic.Can_Smilie=usevar.Can_Smilie && (bool)postul["usesmilie"];
                    if(pollmore!=0 && myface=="*") {
                        string myinput=pollmore==1 ? "radio" : "checkbox";
                        // Each line is "option\tvotes\t,voter1,voter2,".
                        string[] polllist=polltext.Replace("\r","").Split('\n');

                        string outpoll="";
                        string outresult="";
                        int pollcount=0;
                        int pollratecount=0;
                        bool hassubmit=false;
                        foreach(string polltemp in polllist) {
                            if(polltemp!="") {
                                // The option number counts blank lines as well, because pollcount
                                // advances outside the blank-line check. Submitted values
                                // therefore match line positions in polltext.
                                string[] arypoll=polltemp.Split('\t');
                                arypoll[0]=Server.HtmlEncode(arypoll[0]);
                                outpoll+="<input type=\""+myinput+"\" name=\"mypoll\" id=\"mypoll"+pollcount+"\" value=\""+pollcount+"\" />&nbsp;<label for=\"mypoll"+pollcount+"\">"+arypoll[0]+"</label><br />";

                                if(pollnum!=0) {
                                    pollratecount++;
                                    // Percentage to two decimals by integer math. Example: 1 vote
                                    // of 3: 10000 / 3 = 3333, then / 100 = 33.33. Bar width is 1.6
                                    // px per percent, so 100% gives 160 px.
                                    float wid=int.Parse(arypoll[1])*10000/pollnum/100f;
                                    if(forummanager) {
                                        if(arypoll[1]=="0") {
                                            outresult+="<tr><td width=\"300\">"+arypoll[0]+"</td><td><nobr> <img src=\"../images/bar/bar"+pollratecount+".gif\" style=\"height:10px;width:"+(wid*1.6)+"px\"> <b>0</b> 票数 0%&nbsp;&nbsp;</nobr></td><td>[没有人投票]</td></tr>";
                                        }else{
                                            outresult+="<tr><td width=\"300\">"+arypoll[0]+"</td><td><nobr> <img src=\"../images/bar/bar"+pollratecount+".gif\" style=\"height:10px;width:"+(wid*1.6)+"px\"> <b>"+arypoll[1]+"</b> 票数 "+wid+"%&nbsp;&nbsp;</nobr></td><td><select><option selected=\"selected\">投票名单</option><option>"+arypoll[2].Substring(1,arypoll[2].Length-2).Replace(",","</option><option>")+"</option></select></td></tr>";
                                        }
                                    }else{
                                        outresult+="<tr><td width=\"300\">"+arypoll[0]+"</td><td><nobr> <img src=\"../images/bar/bar"+pollratecount+".gif\" style=\"height:10px;width:"+(wid*1.6)+"px\"> <b>"+arypoll[1]+"</b> 票数 "+wid+"%&nbsp;&nbsp;</nobr></td></tr>";
                                    }
                                    if(!hassubmit & username!="" && arypoll[2].IndexOf(","+username+",")!=-1) {
                                        hassubmit=true;
                                    }

                                    // Bar images cycle bar1 to bar6.
                                    if(pollratecount==6) {
                                        pollratecount=0;
                                    }
                                }
                            }
                            pollcount++;
                        }

                        // Precedence: hidden until voted (managers exempt), then "no votes yet",
                        // then the result table.
                        if(upfileendname && !hassubmit && !forummanager) {
                            outresult="<br /><font class=\"i_pluscolor\">您必须投票后才能查看结果</font>";
                        }else if(pollnum==0){
                            outresult="<br /><font class=\"i_pluscolor\">还没有任何人投票</font>";
                        }else{
                            outresult="<hr class=\"i_topic_hr\" />目前共有 <font class=\"i_pluscolor\">"+pollnum+"</font> 张投票<hr class=\"i_topic_hr\" /><table border=\"0\" cellpadding=\"6\" cellspacing=\"0\">"+outresult+"</table><hr class=\"i_topic_hr\" />";
                        }

                        if(username=="") {
                            msgbuilder.Append("<br /><font class=\"i_pluscolor\">您必须先登录才能投票</font>");
                        }else if(hassubmit) {
                            msgbuilder.Append("<br /><font class=\"i_pluscolor\">您已经投过票了，感谢您的参与</font>");
                        }else{
                            msgbuilder.Append("<table align=\"center\" border=\"0\" cellpadding=\"6\" cellspacing=\"1\" class=\"i_table\" style=\"width: 95%; TABLE-LAYOUT: fixed\"><tr><form method=\"post\" action=\"Polls.aspx\"><td class=\"i_topic_color"+trows+"\" style=\"WORD-WRAP: break-word\"><input type=\"hidden\" name=\"forumid\" value=\""+forum+"\" /><input type=\"hidden\" name=\"forumpage\" value=\""+forump+"\" /><input type=\"hidden\" name=\"pollid\" value=\""+strid+"\" /><input type=\"hidden\" name=\"pollpage\" value=\""+topicp+"\" />"+outpoll+"<hr class=\"i_topic_hr\" /><div align=\"center\"><input type=\"submit\" value=\"参加投票\" /> <input type=\"reset\" value=\"重新选择\"></div></td></form></tr></table>");
                        }
                        msgbuilder.Append(outresult);

                        // In the poll post, the body and attachment are added only when the post
                        // text is non-empty.
                        string outp=postul["ng_subject"].ToString();
                        if(outp!="") {
                            msgbuilder.Append(addfile(bic.Can_NG_Img,postul["upfilename"].ToString())+bic.Code_Format(outp));
                        }
                    }else{
                        msgbuilder.Append(addfile(bic.Can_NG_Img,postul["upfilename"].ToString())+bic.Code_Format(postul["ng_subject"].ToString()));
                    }
                }

                msgbuilder.Append("</span></td></tr>"
                    +"<tr>"
                    +"<td style=\"word-wrap: break-word\">"
                    );

                // A signature is formatted the first time its writer appears on the page. Later
                // posts reuse the formatted copy.
                if(si.s_formated) {
                    msgbuilder.Append("<br /><br /><br /><span class=\"i_signature\"></span><br />\n" + si.signature);
                }else if(si.signature!="" && !disabletext && (bool)postul["signflag"]) {
                    bic.Is_Sign=true;
                    bic.Can_Html=var.ng_can_html && si.s_html;
                    if(var.ng_can_ng && si.s_ng) {
                        bic.Can_NG=true;
                        bic.Can_NG_Flash=var.ng_can_ng_flash;
                        bic.Can_NG_Font=var.ng_can_ng_font;
                        bic.Can_NG_Img=var.ng_can_ng_img && !(disableimg==OpenIco);
                        bic.Can_NG_Media=var.ng_can_ng_media;
                        bic.Can_NG_Sound=var.ng_can_ng_sound;
                    }else{
                        bic.Can_NG=false;
                    }
                    si.signature=bic.Code_Format(si.signature);
                    msgbuilder.Append("<br /><br /><br /><span class=\"i_signature\"></span><br />\n" + si.signature);
                    si.s_formated=true;
                    // Written back because si is a copy of the cached struct.
                    user_info[_writer]=si;
                }

                msgbuilder.Append("</td>\r\n"
                    +"</tr>\r\n</table>\r\n<br />\r\n</td>\r\n</tr>\r\n</table>\r\n</td>\r\n</tr>\r\n"
                    +"<tr>\r\n<td valign=\"bottom\" height=\"25\">\r\n<hr class=\"i_topic_hr\" />\r\n"
                    +"<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" style=\"table-layout: fixed\" width=\"100%\">\r\n<tr>\r\n<td>\r\n"
                    +"<a ipop=\"编辑这个贴子\" href=\"TopicEdit.aspx?forum="+forum+"&topic="+strid+"&reid="+_msgid+"\"><span style=\"cursor:hand\" class=\"i_edit\"></span>编辑</a>&nbsp;&nbsp;"
                    );
                //删除链接与判断删除权限的判断移到TopicAdmin.aspx里
                if(myface!="*") {
                    msgbuilder.Append("<a ipop=\"删除这个贴子\" href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+"&reid="+_msgid+viewlink+"&action=deletere\"><span style=\"cursor:hand\" class=\"i_del\"></span>删除</a>");
                }

                // Floor number across pages. Example: page 2, 10 per page, third post: 3 + 10 =
                // 13. Floor 1 is labelled as the opening post.
                string floorstr=(TopicNumber+(topicp-1)*forumtopicnumber).ToString();
                if(floorstr=="1") {
                    floorstr="<font class=\"i_pluscolor\">楼主</font>";
                }else{
                    floorstr="第 <font class=\"i_pluscolor\">" + floorstr + "</font> 楼";
                }

                // The IP is cut to iplen parts for this viewer's level.
                msgbuilder.Append("&nbsp;&nbsp;<span class=\"i_posttime\"></span><span ipop=\"发贴时间\">"+((DateTime)postul["writetime"]).AddHours(timespan)+"</span>&nbsp;&nbsp;<span class=\"i_ip\"></span><span ipop=\"发贴者IP\">IP:"+bic.IPSubString(postul["ip"].ToString(),iplen)+"</span>\r\n</td>\r\n"
                    + "<td align=\"right\" width=\"80\">"+floorstr+"</td>\r\n</tr>\r\n</table>\r\n</td>\r\n</tr>\r\n</table>\r\n</td>\r\n</tr>\r\n</table>\r\n"
                    );

                TopicNumber=TopicNumber+1;

            }

            Ds.Dispose();

            msgbuilder.Append("<table align=\"center\" border=\"0\" cellpadding=\"2\" cellspacing=\"2\" style=\"border-collapse: collapse\" class=\"i_hidetable\">\r\n<tr>\r\n<td>"
                );
            if(totalpage<=1) {
                msgbuilder.Append("本主题只有一页");
            }else{
                msgbuilder.Append(bic.makepagelink("Topics.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&topicpage=",forumtopicnumber,usevar.BoardPageCount,totalpage,topicp));
            }
            msgbuilder.Append("</td>\r\n<td align=\"right\">\r\n<select language=\"javascript\" onchange=\"if(this.value!=''){location.href='Forums.aspx?forum='+this.value}\">\r\n<option value=\"\" selected>论坛跳转至...</option>"
                + var.ng_jumpforum
                + "</select>\r\n</td>\r\n</tr>\r\n</table>"
                );

            topicshow.Text=msgbuilder.ToString();

            //快速回复
            if(topic_locked) {
                quickre.Visible=false;
                i_retopic.Visible=false;
            }else{
                if(username!="") {
                    // Members get their name prefilled; guests get 访客.
                    quickre.Rows[1].Cells[1].Text="<b>用户名:</b><input tabindex=\"1\" type=\"text\" name=\"quick_username\" value=\""+username+"\" style=\"width:130px\" />&nbsp;"
                        +"<a href=\"Reg.aspx\">没有注册？</a>&nbsp;&nbsp;<b>密码:</b><input tabindex=\"2\" type=\"password\" name=\"quick_password\" value=\"\" style=\"width:130px\" />&nbsp;"
                        +"<a href=\"RePass.aspx\">忘记密码？</a><input type=\"hidden\" name=\"forum\" value=\""+forum+"\" /><input type=\"hidden\" name=\"topic\" value=\""+strid+"\" /><input type=\"hidden\" name=\"topicpage\" value=\""+topicp+"\" />";
                }else{
                    quickre.Rows[1].Cells[1].Text="<b>用户名:</b><input tabindex=\"1\" type=\"text\" name=\"quick_username\" value=\"访客\" style=\"width:130px\" />&nbsp;"
                        +"<a href=\"Reg.aspx\">没有注册？</a>&nbsp;&nbsp;<b>密码:</b><input tabindex=\"2\" type=\"password\" name=\"quick_password\" value=\"\" style=\"width:130px\" />&nbsp;"
                        +"<a href=\"RePass.aspx\">忘记密码？</a><input type=\"hidden\" name=\"forum\" value=\""+forum+"\" /><input type=\"hidden\" name=\"topic\" value=\""+strid+"\" /><input type=\"hidden\" name=\"topicpage\" value=\""+topicp+"\" />";
                }
                string titlere="Re:"+parenttitle;
                quickre.Rows[0].Cells[1].Text="<input value=\""+titlere+"\" tabindex=\"1\" name=\"ng_posttitle\" type=\"text\" id=\"ng_posttitle\" MaxLength=\"80\" size=\"80\">";

                string quickrecss="";
                // When the site disables signature text, the signature box starts unchecked and is
                // labelled disabled.
                if(var.ng_disabletext) {
                    quickrecss+="<input type=\"checkbox\" id=\"c_usesignature\" name=\"c_usesignature\" value=\"on\" /><label for=\"c_usesignature\"><b>(禁用)</b>在帖子中显示签名</label><br />";
                }else{
                    quickrecss+="<input type=\"checkbox\" id=\"c_usesignature\" name=\"c_usesignature\" value=\"on\" checked=\"checked\" /><label for=\"c_usesignature\">在帖子中显示签名</label><br />";
                }
                if(usevar.Can_Html) {
                    quickrecss+="<input type=\"checkbox\" id=\"c_usehtml\" name=\"c_usehtml\" value=\"on\" checked=\"checked\" /><label for=\"c_usehtml\">使用 HTML 标签</label><br />";
                }else{
                    quickrecss+="<input type=\"checkbox\" id=\"c_usehtml\" name=\"c_usehtml\" value=\"on\" /><label for=\"c_usehtml\"><b>(禁用)</b>使用 HTML 标签</label><br />";
                }
                if(usevar.Can_NG) {
                    quickrecss += "<input type=\"checkbox\" id=\"c_useng\" name=\"c_useng\" value=\"on\" checked=\"checked\" /><label for=\"c_useng\">使用 VA 标签</label><div style=\"MARGIN-LEFT:21px\">贴图标签&nbsp;&nbsp;: " + bic.getdisabled(usevar.Can_NG_Img)
                        +"<br>Flash标签&nbsp;: "+bic.getdisabled(usevar.Can_NG_Flash)
                        +"<br>音乐标签&nbsp;&nbsp;: "+bic.getdisabled(usevar.Can_NG_Sound)
                        +"<br>媒体标签&nbsp;&nbsp;: "+bic.getdisabled(usevar.Can_NG_Media)
                        +"<br>文字大小&nbsp;&nbsp;: "+bic.getdisabled(usevar.Can_NG_Font)
                        +"</div>";
                }else{
                    quickrecss+="<input type=\"checkbox\" id=\"c_useng\" name=\"c_useng\" value=\"on\" /><label for=\"c_useng\"><b>(禁用)</b>使用 VA 标签</label><br />";
                }
                if(usevar.Can_Emote) {
                    quickrecss+="<input type=\"checkbox\" id=\"c_useemote\" name=\"c_useemote\" value=\"on\" checked=\"checked\" /><label for=\"c_useemote\">使用 EMOTE 标签</label><br />";
                }else{
                    quickrecss+="<input type=\"checkbox\" id=\"c_useemote\" name=\"c_useemote\" value=\"on\" /><label for=\"c_useemote\"><b>(禁用)</b>使用 EMOTE 标签</label><br />";
                }
                if(usevar.Can_Smilie) {
                    quickrecss+="<input type=\"checkbox\" id=\"c_usesmilie\" name=\"c_usesmilie\" value=\"on\" checked=\"checked\" /><label for=\"c_usesmilie\">使用表情图标转换</label>";
                }else{
                    quickrecss+="<input type=\"checkbox\" id=\"c_usesmilie\" name=\"c_usesmilie\" value=\"on\" /><label for=\"c_usesmilie\"><b>(禁用)</b>使用表情图标转换</label>";
                }

                quickre.Rows[2].Cells[0].Text=quickrecss;
            }

            // In the recycle bin only restore is offered. Delete and recount appear in every view.
            if(view=="isdelete") {
                managelist.Text="<a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=unrec\">还原主题</a>";
            }else{
                if(topic_top) {
                    managelist.Text="<a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=untop\">解除置顶</a>";
                }else{
                    managelist.Text="<a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=top\">主题置顶</a>";
                }
                if(topic_good) {
                    managelist.Text+=" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=ungood\">解除精华</a>";
                }else{
                    managelist.Text+=" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=good\">标记精华</a>";
                }
                managelist.Text+=" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=tttt\">主题提升</a>";
                if(topic_locked) {
                    managelist.Text+=" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=unlock\">解除锁定</a>";
                }else{
                    managelist.Text+=" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=lock\">锁定主题</a>";
                }
                managelist.Text+=" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=move\">移动主题</a>"
                    +" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=rec\">回收主题</a>";
            }
            managelist.Text+=" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=delete\">删除主题</a>"
                +" | <a href=\"TopicAdmin.aspx?forum="+forum+"&forumpage="+forump+"&topic="+strid+viewlink+"&action=recount\">修复主题</a>";
        }
        #region 用户头像信息
        /// <summary>
        /// Builds the left-hand profile column for a registered writer. Times use the timespan
        /// field, so it must be set first.
        /// </summary>
        private string getleftinfo( 
            bool DisableIco,
            string UserName,
            string Sex,
            string MemberTitle,
            int sx,
            int xz,
            string jhmp,
            string upavatar,
            int avatarwidth,
            int avatarheight,
            string UserAvatar,
            int TopicNo,
            string Rating,
            string Meili,
            string Jingyan,
            string Money,
            string Location,
            string UserFlag,
            DateTime JoinDate,
            DateTime LastDate
            ) {

                int headlevel=bic.getheadgrade(UserName);
                StringBuilder mm=new StringBuilder("<table><tr><td style=\"width:30px\">");

                if(var.ng_onlinelist.Contains(UserName)) {
                    mm.Append("<span ipop=\"该用户目前在线\" class=\"i_isonline_true\"></span>");
                }else{
                    mm.Append("<span ipop=\"该用户目前不在线\" class=\"i_isonline_false\"></span>");
                }

                string desPost;
                // The 屏蔽 list is checked first, so a user on both lists shows as 屏蔽.
                if(("," + var.list_disall.ToLower() + ",").IndexOf("," + UserName.ToLower() + ",")!=-1) {
                    desPost="<font class=\"i_pluscolor\">已被屏蔽发言</font><br />";
                }else if(("," + var.list_disnew.ToLower() + ",").IndexOf("," + UserName.ToLower() + ",")!=-1) {
                    desPost="<font class=\"i_pluscolor\">已被禁止发言</font><br />";
                }else{
                    desPost="";
                }

                if(""==desPost) {
                    mm.Append("</td><td class=\"i_user_"+headlevel+"\">"+UserName+"</td><td>&nbsp;&nbsp;");
                }else{
                    mm.Append("</td><td class=\"i_user_dis\">"+UserName+"</td><td>&nbsp;&nbsp;");
                }
                if(Sex=="帅哥") {
                    mm.Append("<span ipop=\"帅哥\" class=\"i_sex_m\"></span>&nbsp;");
                }else if(Sex=="美女") {
                    mm.Append("<span ipop=\"美女\" class=\"i_sex_f\"></span>&nbsp;");
                }
                mm.Append("<span ipop=\"此人为"+bic.gethead(headlevel)+"\" class=\"i_man_"+headlevel+"\"></span></td></tr></table>"+desPost);

                if(MemberTitle!="") {
                    mm.Append("头衔: "+MemberTitle+" ");
                }
                if(sx!=0) {
                    mm.Append("&nbsp;<img style=\"width:15px;height:15px\" border=\"0\" ipop=\""+bic.getsx(sx)+"\" src=\"../images/sx/sx"+sx+"s.gif\" />");
                }
                if(xz!=0) {
                    mm.Append("&nbsp;<img style=\"width:15px;height:15px\" border=\"0\" ipop=\""+bic.getstar(xz)+"\" src=\"../images/star/z"+xz+".gif\" />");
                }
                if(jhmp!="") {
                    mm.Append("<br />门派: "+jhmp);
                }

                mm.Append("<br /><br />");
                if(!DisableIco) {
                    // An uploaded avatar is used only when both sides are at least 20 px;
                    // otherwise the built-in avatar is used, if set. DisableIco hides both.
                    if(upavatar!="" && avatarwidth>=20 && avatarheight>=20) {
                        // "<upicopath>" is expanded and backslashes become slashes so the path
                        // works as a URL.
                        mm.Append("&nbsp;&nbsp;<img border=\"0\" src=\"../"+upavatar.Replace("<upicopath>",var.ng_upico).Replace("\\","/")+"\" style=\"width:"+avatarwidth+"px;height:"+avatarheight+"px\" /><br />");
                    }else if(UserAvatar!=""){
                        mm.Append("&nbsp;&nbsp;<img border=\"0\" src=\"../images/ico/" + UserAvatar + "\" /><br />");
                    }
                }

                //威望级别
                int gradelevel=bic.getgrade(TopicNo,UserName);

                // An empty location displays as 保密.
                if(Location=="") {
                    Location="保密";
                }
                mm.Append(
                    "<span class=\"i_pips"
                    +bic.getgradeimg(gradelevel)
                    +"\"></span><br />威望: "+ Rating
                    +"<br />级别: "+ bic.getgradename(gradelevel)
                    +"<br />魅力: "+ Meili
                    +"<br />经验: "+ Jingyan
                    +"<br />金钱: "+ Money
                    +"<br />来自: "+ Location
                    );
                if(UserFlag!="") {
                    mm.Append(" <img src=\"../images/flags/" + UserFlag + ".gif\" style=\"width:21px;height:14px\" border=\"0\" />");
                }
                mm.Append("<br />帖子: "+ TopicNo
                    +"<br />注册: "+ JoinDate.AddHours(timespan).ToString("yyyy-MM-dd HH:mm")
                    );
                mm.Append("<br />登录: "+ LastDate.AddHours(timespan).ToString("yyyy-MM-dd HH:mm"));
                return mm.ToString();
            }
    #endregion

    #region 上传文件
        /// <summary>
        /// Returns the attachment markup for a post, or "" when it has no file. Uses the forum
        /// field, which Page_Load sets before any call.
        /// </summary>
        private string addfile(bool showimg,string v) {
            string outf;
            if(v!="") {
                // Extension after the last dot, lowercased. Example: "a.b.JPG" gives "jpg". A name
                // with no dot yields the whole name, since -1 + 1 = 0.
                string vext=v.Substring(v.LastIndexOf(".")+1).ToLower();
                string downurl="../"+var.ng_uptop.Replace("\\","/")+forum+"/"+v;

                if(vext=="gif" || vext=="jpg" || vext=="jpeg" || vext=="bmp" || vext=="png") {
                    // Falls back to the "unknow" icon for extensions not in the comma-delimited
                    // ng_findicon list.
                    outf="<img ipop=\"此主题有一个“"+vext+"”格式的图片\" src=\"../images/icon/"+(var.ng_findicon.IndexOf("," + vext + ",")!=-1 ? vext : "unknow")+".gif\" border=\"0\" style=\"width:16px;height:16px\" />";
                    if(showimg) {
                        // Inline images shrink on load to the screen width minus 333 px.
                        outf+=" 此主题相关图片如下：<br /><a href=\""+downurl+"\" target=\"_blank\"><img ipop=\"开新窗口浏览\" src=\""+downurl+"\" border=\"0\" onload=\"javascript:if(this.width>screen.width-333){this.width=screen.width-333}\" /></a>";
                    }else{
                        outf+=" <a href=\""+downurl+"\" target=\"_blank\">此主题有一个“"+vext+"”格式的图片，点击此处查看</a>";
                    }
                }else{
                    outf="<img ipop=\"此主题有一个“"+vext+"”格式的附件\" src=\"../images/icon/"+(var.ng_findicon.IndexOf("," + vext + ",")!=-1 ? vext : "unknow")+".gif\" border=\"0\" style=\"width:16px;height:16px\" /> <a href=\""+downurl+"\" target=\"_blank\">此主题有一个“"+vext+"”格式的附件，点击此处下载</a>";
                }
            }else{
                outf="";
            }
            return outf;
        }
    #endregion


        /// <summary>
        /// Per-writer display data. Being a struct, it is copied on every read from the Hashtable.
        /// </summary>
        struct sisinfo {
                public string leftinfo;
                public string topinfo;
                public string signature;
                public bool s_html;
                public bool s_ng;
                public bool s_formated;
            }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent() {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
