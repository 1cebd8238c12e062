using System; 
using System.Data; 
using System.Data.OleDb; 
using System.Text; 
using System.Collections; 
using System.Web; 
using System.Web.Security; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.WebControls.WebParts; 
using System.Web.UI.HtmlControls; 
 

namespace bbs 
{ 
	public class NowBoard : System.Web.UI.Page 
	{ 
		protected System.Web.UI.WebControls.Literal ietitle; 
		protected System.Web.UI.WebControls.Literal iecss; 
		protected System.Web.UI.WebControls.Literal foronlinestr; 
		protected System.Web.UI.WebControls.Image IsLogin; 
		protected System.Web.UI.WebControls.HyperLink c_lmboard; 
		protected System.Web.UI.WebControls.HyperLink c_onlineview; 
		protected System.Web.UI.WebControls.HyperLink c_myinfo; 
		protected Header myheader; 
		protected Footer myfooter; 
		protected System.Web.UI.WebControls.Label datetime_now; 
		protected System.Web.UI.WebControls.Label radiomsg; 
		protected System.Web.UI.WebControls.Table showforums; 
		protected System.Web.UI.WebControls.Table showlmboard; 
		protected System.Web.UI.WebControls.Table showmyinfo; 
		protected System.Web.UI.WebControls.Table showonlineview; 
		private int timespan; 
		protected System.Web.UI.WebControls.Table showimgexp; 
		protected System.Web.UI.WebControls.Label nowboardad; 
		protected System.Web.UI.WebControls.Literal adjs; 
		private var.UserInfo info; 


		private void Page_Load(object sender, System.EventArgs e) 
		{ 
			if (action.ActionIndex == null) 
			{ 
				Hashtable bj = new Hashtable(24, 0.5F); 
				bj.Add("hideall", 0); 
				bj.Add("showall", 1); 
				bj.Add("hide0", 2); 
				bj.Add("show0", 3); 
				bj.Add("hide1", 4); 
				bj.Add("show1", 5); 
				bj.Add("hide2", 6); 
				bj.Add("show2", 7); 
				bj.Add("hide3", 8); 
				bj.Add("show3", 9); 
				bj.Add("delcookies", 10); 
				action.ActionIndex = bj; 
			} 
 
			bool IsRegMember; 
			inc n = new inc(); 
			if (Session["NowBoard"] == null) 
			{ 
				if (var.systemvar.MustLogin) 
				{ 
					Response.Redirect("NowLogin.aspx"); 
				} 
				myheader.user = "客人"; 
				this.timespan = var.ng_timespan; 
				IsRegMember = false; 
				n.OnlineUp(true, Session.SessionID, "查看论坛信息", -1, "论坛首页"); 
			} 
			else 
			{ 
				info = (var.UserInfo)Session["NowBoard"]; 
				this.myheader.user = info.UserName; 
				this.timespan = info.TimeSpan; 
				IsRegMember = true; 
				n.OnlineUp(false, info.UserName, "查看论坛信息", -1, "论坛首页"); 
			} 
 
			int headgrade = myheader.headgrade; 
			string defaultskin = var.ng_defaultskin; 
 
			this.iecss.Text = "<link href=\"skin/" + Server.UrlEncode(defaultskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">"; 
			this.ietitle.Text = var.ng_boardname; 
			myheader.logourl = var.ng_logo; 
			myheader.txt1 = "热烈欢迎新会员 \"<a ipop=\"查看&quot;" + var.ng_lastreguser + "&quot;的资料\" href=\"javascript:ci('" + var.ng_lastreguser + "')\">" + var.ng_lastreguser + "</a>\" 的加入。 [<a href=\"NowUserList.aspx?action=1\">新进会员</a>]<br>共有 <a href=\"NowUserList.aspx?action=4\"><b>" + var.ng_regusernum + "</b></a> 名注册会员、<b>" + var.ng_topic_tnum + "</b> 篇主题， <b>" + var.ng_topic_bnum + "</b> 篇回复"; 
			myheader.ads = var.ng_ads_header; 
			myfooter.ads = var.ng_ads_footer; 
			this.datetime_now.Text = System.DateTime.Now.AddHours(timespan).ToString("yyyy年MM月dd日 hh:mmtt") + " (" + var.ng_timezone + ")"; 
 
			bool _mod_lmboard, _mod_myinfo, _mod_onlineview; 
			string _merge_forumtype; 
			if (Request.Cookies["nb_config"] == null) 
			{ 
				_mod_lmboard = var.ng_openlmboard; 
				_mod_myinfo = var.ng_openmyinfo; 
				_mod_onlineview = var.ng_openonlineview; 
				_merge_forumtype = "|"; 
			} 
			else 
			{ 
				HttpCookie nbconfig = Request.Cookies["nb_config"]; 
				_mod_lmboard = bool.Parse(nbconfig.Values["lmboard"]); 
				_mod_myinfo = bool.Parse(nbconfig.Values["myinfo"]); 
				_mod_onlineview = bool.Parse(nbconfig.Values["onlineview"]); 
				_merge_forumtype = nbconfig.Values["hideedcatlog"]; 
			} 
 
			string act = Request.QueryString["action"]; 
			object actionid = (act==null||act=="")?null:action.ActionIndex[act]; 
			switch (actionid==null?-1:(int)actionid) 
			{ 
				case 0:	//hideall 
					_merge_forumtype = "|"; 
					string btype = ""; 
					foreach(int bi in var.ng_boardturn) 
					{ 
						var.BoardInfo b = (var.BoardInfo)var.ng_boardlist[bi]; 
						if (b.KindBy != btype) 
						{ 
							btype = b.KindBy; 
							_merge_forumtype += btype + "|"; 
						} 
					} 
					n.SetCookie_UserConfig("hideedcatlog", _merge_forumtype); 
					break; 
				case 1:	//showall 
					_merge_forumtype = "|"; 
					n.SetCookie_UserConfig("hideedcatlog", "|"); 
					break; 
				case 2:	//hide* 
					string catlog = int.Parse(Request.QueryString["catlog"]).ToString(); 
					if (_merge_forumtype.IndexOf("|" + catlog + "|") == -1) 
					{ 
						_merge_forumtype += catlog + "|"; 
					} 
					n.SetCookie_UserConfig("hideedcatlog", _merge_forumtype); 
					break; 
				case 3:	//show* 
					string catlog2 = int.Parse(Request.QueryString["catlog"]).ToString(); 
					_merge_forumtype = _merge_forumtype.Replace("|" + catlog2 + "|", "|"); 
					n.SetCookie_UserConfig("hideedcatlog", _merge_forumtype); 
					break; 
				case 4:	//hide1 
					_mod_lmboard = false; 
					n.SetCookie_UserConfig("lmboard", "False"); 
					break; 
				case 5:	//show1 
					_mod_lmboard = true; 
					n.SetCookie_UserConfig("lmboard", "True"); 
					break; 
				case 6:	//hide2 
					_mod_myinfo = false; 
					n.SetCookie_UserConfig("myinfo", "False"); 
					break; 
				case 7:	//show2 
					_mod_myinfo = true; 
					n.SetCookie_UserConfig("myinfo", "True"); 
					break; 
				case 8:	//hide3 
					_mod_onlineview = false; 
					n.SetCookie_UserConfig("onlineview", "False"); 
					break; 
				case 9:	//show3 
					_mod_onlineview = true; 
					n.SetCookie_UserConfig("onlineview", "True"); 
					break; 
				case 10://delcookies 
					_mod_lmboard = var.ng_openlmboard; 
					_mod_myinfo = var.ng_openmyinfo; 
					_mod_onlineview = var.ng_openonlineview; 
					_merge_forumtype = "|"; 
					if (Request.Cookies["nb_info"] != null) 
					{ 
						HttpCookie nbinfo = Request.Cookies["nb_info"]; 
						nbinfo.Expires = System.DateTime.Now; 
						Response.AppendCookie(nbinfo); 
					} 
					if (Request.Cookies["nb_config"] != null) 
					{ 
						HttpCookie nbconfig = Request.Cookies["nb_config"]; 
						nbconfig.Expires = System.DateTime.Now; 
						Response.AppendCookie(nbconfig); 
					} 
					break; 
			} 
 
 
			this.showforums.Rows[0].Cells[6].Text = "<a href=\"javascript:window.external.AddFavorite('" + var.ng_boardurl + "NowBoard.aspx', '" + var.ng_boardname + "')\">" + this.showforums.Rows[0].Cells[6].Text + "</a>"; 
			if (var.ng_RadioMsg == "") 
			{ 
				this.radiomsg.Text = "当前还没有公告 [<a target=\"_blank\" href=\"NowAnnouncementsAdd.aspx\">添加</a>]"; 
			} 
			else 
			{ 
				this.radiomsg.Text = var.ng_RadioMsg + "&nbsp;(" + var.ng_RadioMsgTime.AddHours(timespan).ToString("yyyy-MM-dd HH:mm") + ") [<a target=\"_blank\" href=\"NowAnnouncementsAdd.aspx\">添加</a>]"; 
			} 
 
			string btypetemp = ""; 
			bool viewtable = true; 
			foreach(int bi in var.ng_boardturn) 
			{ 
				var.BoardInfo b = (var.BoardInfo)var.ng_boardlist[bi]; 
				if (b.KindBy != btypetemp) 
				{ 
					btypetemp = b.KindBy; 
					TableRow tr = new TableRow(); 
					TableCell tc = new TableCell(); 
					tr.CssClass = "i_catlogbar"; 
					tc.ColumnSpan = 7; 
					if (_merge_forumtype.IndexOf("|" + btypetemp + "|") == -1) 
					{ 
						viewtable = true; 
						tc.Text = "<a href=\"NowBoard.aspx?action=hide0&catlog=" + btypetemp + "\"><span class=\"i_cat2\"></span>&nbsp;" + b.BBSName + "</a>"; 
					} 
					else 
					{ 
						viewtable = false; 
						tc.Text = "<a href=\"NowBoard.aspx?action=show0&catlog=" + btypetemp + "\"><span class=\"i_cat1\"></span>&nbsp;" + b.BBSName + "</a>"; 
					} 
					tr.Cells.Add(tc); 
					this.showforums.Rows.Add(tr); 
				} 
				if (viewtable) 
				{ 
					TableRow tr = new TableRow(); 
					tr.Height = 50; 
 
					TableCell tc1 = new TableCell(); 
					tc1.CssClass = "i_all_color1"; 
					tc1.HorizontalAlign = HorizontalAlign.Center; 
					// [正规][开放][评论][保密][认证][精华] 
					switch (b.BoardType) 
					{ 
						case "正规论坛": 
							if (b.Topic_T != 0) 
							{ 
								if (IsRegMember && b.LastPost_Time > info.LastRead) 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"正规论坛(有新帖子){&br}允许注册会员发言和回复\" class=\"i_forumtype_b1\"></a>"; 
								else 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"正规论坛(没有新帖子){&br}允许注册会员发言和回复\" class=\"i_forumtype_b2\"></a>"; 
							} 
							else 
							{ 
								tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"正规论坛(没有新帖子){&br}允许注册会员发言和回复\" class=\"i_forumtype_b2\"></a>"; 
							} 
							break; 
						case "开放论坛": 
							if (b.Topic_T != 0) 
							{ 
								if (IsRegMember && b.LastPost_Time > info.LastRead) 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"开放论坛(有新帖子){&br}允许任何人发言和回复\" class=\"i_forumtype_b3\"></a>"; 
								else 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"开放论坛(没有新帖子){&br}允许任何人发言和回复\" class=\"i_forumtype_b4\"></a>"; 
							} 
							else 
							{ 
								tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"开放论坛(没有新帖子){&br}允许任何人发言和回复\" class=\"i_forumtype_b4\"></a>"; 
							} 
							break; 
						case "评论论坛": 
							if (b.Topic_T != 0) 
							{ 
								if (IsRegMember && b.LastPost_Time > info.LastRead) 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"评论论坛(有新帖子){&br}允许坛主和版主发言，其他注册用户只能回复\" class=\"i_forumtype_b5\"></a>"; 
								else 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"评论论坛(没有新帖子){&br}允许坛主和版主发言，其他注册用户只能回复\" class=\"i_forumtype_b6\"></a>"; 
							} 
							else 
							{ 
								tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"评论论坛(没有新帖子){&br}允许坛主和版主发言，其他注册用户只能回复\" class=\"i_forumtype_b6\"></a>"; 
							} 
							break; 
						case "保密论坛": 
							if (b.Topic_T != 0) 
							{ 
								if (IsRegMember && b.LastPost_Time > info.LastRead) 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"保密论坛(有新帖子){&br}允许拥有访问密码或已经经过认证的注册会员访问\" class=\"i_forumtype_b7\"></a>"; 
								else 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"保密论坛(没有新帖子){&br}允许拥有访问密码或已经经过认证的注册会员访问\" class=\"i_forumtype_b8\"></a>"; 
							} 
							else 
							{ 
								tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"保密论坛(没有新帖子){&br}允许拥有访问密码或已经经过认证的注册会员访问\" class=\"i_forumtype_b8\"></a>"; 
							} 
							break; 
						case "认证论坛": 
							if (b.Topic_T != 0) 
							{ 
								if (IsRegMember && b.LastPost_Time > info.LastRead) 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"认证论坛(有新帖子){&br}允许认证会员发言和回复\" class=\"i_forumtype_b9\"></a>"; 
								else 
									tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"认证论坛(没有新帖子){&br}允许认证会员发言和回复\" class=\"i_forumtype_b10\"></a>"; 
							} 
							else 
							{ 
								tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"认证论坛(没有新帖子){&br}允许认证会员发言和回复\" class=\"i_forumtype_b10\"></a>"; 
							} 
							break; 
						case "精华论坛": 
							tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"精华论坛{&br}只允许版主和坛主发言和操作\" class=\"i_forumtype_b11\"></a>"; 
							break; 
						default: 
							if (b.Topic_T != 0 && IsRegMember && b.LastPost_Time > info.LastRead) 
								tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"正规论坛(有新帖子){&br}允许注册会员发言和回复\" class=\"i_forumtype_b1\"></a>"; 
							else 
								tc1.Text = "<a target=\"_blank\" href=\"NowForums.aspx?forum=" + bi + "\" ipop=\"正规论坛(没有新帖子){&br}允许注册会员发言和回复\" class=\"i_forumtype_b2\"></a>"; 
							break; 
					} 
					tr.Cells.Add(tc1); 
 
					TableCell tc2 = new TableCell(); 
					tc2.CssClass = "i_all_color2"; 
					tc2.HorizontalAlign = HorizontalAlign.Left; 
					tc2.Text = "<table style=\"BORDER-COLLAPSE: collapse\" cellPadding=\"2\" border=\"0\"><tr>" + 
						((b.IndexIMG=="")?"":"<td><img src=\"" + b.IndexIMG + "\" border=\"0\" /></td>")  + 
						"<td><a href=\"NowForums.aspx?forum=" + bi + "\"><font class=\"i_seccolor\">" + b.BoardName + "</font></a><br>" + b.Memo + "</td></tr></table>"; 
					tr.Cells.Add(tc2); 
 
					string[] Uid; 
					int i1,i2; 
					TableCell tc3 = new TableCell(); 
					tc3.CssClass = "i_all_color1"; 
					tc3.HorizontalAlign = HorizontalAlign.Center; 
					if (b.Manager != null && b.Manager != "") 
					{ 
						Uid = b.Manager.Split(','); 
						i1 = Uid.Length; 
						for (i2 = 0; i2 < i1 && i2 < 3; i2++) 
						{ 
							tc3.Text += "<a ipop=\"查看&quot;" + Uid[i2] + "&quot;的资料\" href=\"javascript:ci('" + Uid[i2] + "')\">" + Uid[i2] + "</a><br>"; 
						} 
						if (i1 > 3) 
						{ 
							tc3.Text += "<font class=\"i_seccolor\">More...</font>"; 
						} 
					} 
					else 
					{ 
						tc3.Text = "<font class=\"i_seccolor\">暂时空缺</font>"; 
					} 
					tr.Cells.Add(tc3); 
 
					TableCell tc4 = new TableCell(); 
					tc4.CssClass = "i_all_color2"; 
					tc4.HorizontalAlign = HorizontalAlign.Center; 
					tc4.Text = "<font class=\"i_pluscolor\">" + b.Topic_T + "</font>"; 
					tr.Cells.Add(tc4); 
 
					TableCell tc5 = new TableCell(); 
					tc5.CssClass = "i_all_color2"; 
					tc5.HorizontalAlign = HorizontalAlign.Center; 
					tc5.Text = "<font class=\"i_pluscolor\">" + b.Topic_B + "</font>"; 
					tr.Cells.Add(tc5); 
 
					TableCell tc6 = new TableCell(); 
					tc6.CssClass = "i_all_color1"; 
					tc6.HorizontalAlign = HorizontalAlign.Left; 
					bool noaccess = false; 
					if (b.BoardType=="保密论坛") 
					{ 
						if (headgrade<3&&(headgrade!=2||("," + b.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1)) 
						{ 
							if (!IsRegMember||(("," + b.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1&&info.PassForum.IndexOf("|" + bi + "|")==-1)) 
							{ 
								tc6.Text = "<font class=\"i_seccolor\">尚未获得此论坛的访问权限</font>"; 
								noaccess = true; 
							} 
						} 
					} 
					if (!noaccess) 
					{ 
						if (b.LastPost_Url == "") 
						{ 
							tc6.Text = "<font class=\"i_seccolor\">此论坛还没有帖子</font>"; 
						} 
						else 
						{ 
							tc6.Text =  
								"<font class=\"i_seccolor\">主题：</font><a href=\"NowTopic.aspx?forum=" + bi + "&forumpage=1&" + b.LastPost_Url + "\" ipop=\"" + Server.HtmlEncode(b.LastPost_Topic).Replace(" ", "&nbsp;") + "\">" + Server.HtmlEncode(n.CutString(b.LastPost_Topic, 18, 16)).Replace(" ", "&nbsp;") + "</a><br /><font class=\"i_seccolor\">最后发表：</font><a href=\"javascript:ci('" + b.LastPost_UserName + "')\" ipop=\"查看&quot;" + b.LastPost_UserName + "&quot;的资料\">" + b.LastPost_UserName + "</a><br />" + b.LastPost_Time.AddHours(timespan).ToString("yyyy年MM月dd日 hh:mmtt"); 
						} 
					} 
					tr.Cells.Add(tc6);	 
 
					TableCell tc7 = new TableCell(); 
					tc7.CssClass = "i_all_color2"; 
					tc7.HorizontalAlign = HorizontalAlign.Center; 
					tc7.Text = "<a href=\"javascript:window.external.AddFavorite('" + var.ng_boardurl + "NowForums.aspx?id=" + bi + "', '" + var.ng_boardname + " - " + b.BoardName + "')\" class=\"i_favadd\"></a>"; 
					tr.Cells.Add(tc7); 
 
					this.showforums.Rows.Add(tr); 
				} 
			} 
 
			if (_mod_lmboard) 
			{ 
				//显示联盟论坛 
				this.c_lmboard.Text = "隐藏联盟论坛"; 
				this.c_lmboard.NavigateUrl = "NowBoard.aspx?action=hide1"; 
				this.showlmboard.Rows[1].Cells[1].Text = "<span style=\"width:680px\">" + var.ng_lmforum + "</span>"; 
			} 
			else 
			{ 
				//不显示联盟论坛 
				this.c_lmboard.Text = "显示联盟论坛"; 
				this.c_lmboard.NavigateUrl = "NowBoard.aspx?action=show1"; 
				this.showlmboard.Rows[1].Visible = false; 
			} 
 
			OleDbConnection myconn = new OleDbConnection(var.ng_conn); 
			myconn.Open(); 
			myheader.MsgConn = myconn; 
 
			if (IsRegMember && act=="readall") 
			{ 
				info.LastRead = n.readall(myconn, info.UserName); 
				Session["NowBoard"] = info; 
			} 
			myconn.Close(); 
			myconn.Dispose(); 
 
			if (_mod_myinfo) 
			{ 
				//显示个人状态 
				this.c_myinfo.Text = "隐藏个人状态"; 
				this.c_myinfo.NavigateUrl = "NowBoard.aspx?action=hide2"; 
				if (IsRegMember) 
				{ 
					this.showmyinfo.Rows[1].Cells[0].Text = "<span id=\"i_logined\"></span>"; 
					this.showmyinfo.Rows[1].Cells[1].Text = (myheader.MsgCount==0?"目前您没有":"您有 <b>" + myheader.MsgCount + "</b> 条") + "新的短消息。"; 
				} 
				else 
				{ 
					this.showmyinfo.Rows[1].Cells[0].Text = "<span id=\"i_unlogined\"></span>"; 
					this.showmyinfo.Rows[1].Cells[1].Text = "你必须注册并登录后才能查看你的短消息信箱信息。"; 
				} 
				string showuserip = Request.UserHostAddress; 
				this.showmyinfo.Rows[1].Cells[1].Text += "<br />IP：<font class=\"i_seccolor\">" + showuserip + "</font>，来自：<font class=\"i_seccolor\">" + (IsRegMember?(info.MyIP==showuserip?info.MyLocation:n.UpIP(false, info.UserName, showuserip)):"(登录后才显示)") + "</font>。操作系统：<font class=\"i_seccolor\">" + n.FoundOS() + "</font>，浏览器：<font class=\"i_seccolor\">" + n.FoundBrowser() + "</font>。"; 
			} 
			else 
			{ 
				//不显示个人状态 
				this.c_myinfo.Text = "显示个人状态"; 
				this.c_myinfo.NavigateUrl = "NowBoard.aspx?action=show2"; 
				this.showmyinfo.Rows[1].Visible = false; 
			} 
 
			int onlineusers = var.ng_onlineinfo.Rows.Count; 
			if (_mod_onlineview) 
			{ 
				int showiplen = headgrade==-1?var.systemvar.ShowIPLen[5]:var.systemvar.ShowIPLen[headgrade]; 
				bool showlocation = headgrade==-1?var.systemvar.ShowLocation[5]:var.systemvar.ShowLocation[headgrade]; 
				//显示在线列表 
				this.c_onlineview.Text = "隐藏在线列表"; 
				this.c_onlineview.NavigateUrl = "NowBoard.aspx?action=hide3"; 
				StringBuilder sb = new StringBuilder("st(false);"); 
				DataRow[] drs = var.ng_onlineinfo.Select("HeadGrade<>-1","LoginedTime"); 
				foreach(DataRow dr in drs) 
				{ 
					if (IsRegMember&&dr["UserName"].ToString() == info.UserName) 
                        sb.Append("s(true,\"" + info.UserName + "\",\"" + dr["HeadGrade"] + "\",\"" + dr["ForumName"] + "\",\"" + dr["DoWhat"] + "\",\"" + ((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + dr["OS"] + "\",\"" + dr["Browser"] + "\",\"" + dr["IP"] + "\",\"" + dr["Location"] + (((bool)dr["Hidden"])?"{&br}当前状态：<b>隐身</b>\");\n":"\");\n")); 
					else if ((bool)dr["Hidden"]) 
						sb.Append((headgrade>=3)?"s(false,\"" + dr["UserName"] + "\",\"" + dr["HeadGrade"] + "\",\"" + dr["ForumName"] + "\",\"" + dr["DoWhat"] + "\",\"" + ((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + dr["OS"] + "\",\"" + dr["Browser"] + "\",\"" + n.IPSubString(dr["IP"].ToString(), showiplen) + "\",\"" + (showlocation?dr["Location"].ToString():"已设置保密") + "{&br}当前状态：<b>隐身</b>\");\n":"s(false,\"隐身人\",\"guest\",\"" + dr["ForumName"] + "\",\"" + dr["DoWhat"] + "\",\"" + ((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + dr["OS"] + "\",\"" + dr["Browser"] + "\",\"" + n.IPSubString(dr["IP"].ToString(), showiplen) + "\",\"" + (showlocation?dr["Location"].ToString():"已设置保密") + "\");\n"); 
					else 
						sb.Append("s(false,\"" + dr["UserName"] + "\",\"" + dr["HeadGrade"] + "\",\"" + dr["ForumName"] + "\",\"" + dr["DoWhat"] + "\",\"" + ((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + dr["OS"] + "\",\"" + dr["Browser"] + "\",\"" + n.IPSubString(dr["IP"].ToString(), showiplen) + "\",\"" + (showlocation?dr["Location"].ToString():"已设置保密") + "\");\n"); 
				} 
				sb.Append("ed();doit();"); 
				int reguserline = drs.Length; 
				//根据设置显示客人状态 
				if (var.ng_showguest) 
				{ 
					drs = var.ng_onlineinfo.Select("HeadGrade=-1","LoginedTime"); 
					sb.Append("st(true);"); 
					string sessionid = Session.SessionID; 
					foreach(DataRow dr in drs) 
					{ 
						if (dr["UserName"].ToString() == sessionid) 
                            sb.Append("gs(true,\"" + dr["ForumName"] + "\",\"" + dr["DoWhat"] + "\",\"" + ((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + dr["OS"] + "\",\"" + dr["Browser"] + "\",\"" + dr["IP"] + "\",\"" + dr["Location"] + "\");\n"); 
						else 
                            sb.Append("gs(false,\"" + dr["ForumName"] + "\",\"" + dr["DoWhat"] + "\",\"" + ((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + dr["OS"] + "\",\"" + dr["Browser"] + "\",\"" + n.IPSubString(dr["IP"].ToString(), showiplen) + "\",\"" + (showlocation?dr["Location"].ToString():"已设置保密") + "\");\n"); 
					} 
					sb.Append("ed();doit();"); 
				} 
				this.showonlineview.Rows[1].Cells[1].Text = "目前论坛总共有 <A href=\"NowOnlineList.aspx\"><B>" + onlineusers + "</B></A> 人在线。其中注册用户 <B>" + reguserline + "</B> 人，访客 <B>" + (onlineusers-reguserline) + "</B> 人。历史最高在线 <b>" + var.ng_onlinemax + "</b> 人，发生于 <b>" + var.ng_onlinemaxtime.AddHours(timespan).ToString("yyyy年MM月dd日 hh:mmtt") + "。</b><br />在线名单图例：&nbsp;<span class=\"i_online_4\"></span>&nbsp;论坛坛主，<span class=\"i_online_3\"></span>&nbsp;论坛总版主，<span class=\"i_online_2\"></span>&nbsp;论坛版主，<span class=\"i_online_1\"></span>&nbsp;认证会员，<span class=\"i_online_0\"></span>&nbsp;普通会员，<span class=\"i_online_guest\"></span>&nbsp;客人或隐身会员" + 
				"<hr size=\"1\" /><script language=\"javascript\" type=\"text/javascript\">" + sb.ToString() + "</script>"; 
			} 
			else 
			{ 
				//不显示在线列表 
				this.c_onlineview.Text = "显示在线列表"; 
				this.c_onlineview.NavigateUrl = "NowBoard.aspx?action=show3"; 
				int reguserline = var.ng_onlineinfo.Select("HeadGrade<>-1").Length; 
				this.showonlineview.Rows[1].Cells[1].Text = "目前论坛总共有 <a href=\"NowOnlineList.aspx\"><b>" + onlineusers + "</b></a> 人在线。其中注册用户 <b>" + reguserline + "</b> 人，访客 <b>" + (onlineusers-reguserline) + "</b> 人。历史最高在线 <b>" + var.ng_onlinemax + "</b> 人，发生于 <b>" + var.ng_onlinemaxtime.AddHours(timespan).ToString("yyyy年MM月dd日 hh:mmtt") + "。</b>"; 
			} 
			if (var.ng_ads_fly == "") 
			{ 
				this.adjs.Visible = false; 
				this.nowboardad.Visible = false; 
			} 
			else 
				this.nowboardad.Text = var.ng_ads_fly; 
		} 


		#region Web 窗体设计器生成的代码 

		override protected void OnInit(EventArgs e) 
		{ 
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。 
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
		} 
		#endregion 
	} 
} 
