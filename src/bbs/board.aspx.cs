using System;
using System.Collections;
using System.Data; 
using System.Drawing; 
using System.Web; 
using System.Web.SessionState; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls; 
using System.Text;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// Forum home page. It builds the category and board table, the alliance panel, the personal
	/// panel and the online list from shared var state, the ng_config cookie and the action query
	/// value.
	/// </summary>
	public class Board : System.Web.UI.Page
	{
		//header
		protected System.Web.UI.WebControls.Literal ietitle;//页面标题

		protected System.Web.UI.WebControls.Literal metawords;

		//正文
		protected System.Web.UI.WebControls.Literal iecss;

		protected System.Web.UI.WebControls.Literal foronlinestr;

		protected System.Web.UI.WebControls.Image IsLogin;
		protected System.Web.UI.WebControls.HyperLink c_lmboard;
		protected System.Web.UI.WebControls.HyperLink c_onlineview;
		protected System.Web.UI.WebControls.HyperLink c_myinfo;

		
		protected System.Web.UI.WebControls.Label datetime_now;
		protected System.Web.UI.WebControls.Label radiomsg;
		protected System.Web.UI.WebControls.Table showforums;
		protected System.Web.UI.WebControls.Table showlmboard;
		protected System.Web.UI.WebControls.Table showmyinfo;
		protected System.Web.UI.WebControls.Table showonlineview;
		private int timespan;
	
		

		protected System.Web.UI.WebControls.Table showimgexp;
		protected System.Web.UI.WebControls.Label Boardad;
		protected System.Web.UI.WebControls.Literal adjs;

		protected Header myheader;
		protected Footer myfooter;

		private var.UserInfo info;
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// Built on first use without a lock. Two first requests may both build it, but they
			// build identical mappings, so whichever assignment lands last holds the same
			// contents.
			if(bbs.action.ActionIndex == null)
			{
				//HashTable
				int i = 0;
				// Numbers follow insertion order (hideall=0 … delcookies=10) and must stay in step
				// with the case labels of the switch below.
				System.Collections.Hashtable hashm = new Hashtable(24, 0.5f);
				hashm.Add("hideall",i++);//隐藏所有版块
				hashm.Add("showall",i++);//反之
				hashm.Add("hide0",i++);//隐藏单个版块
				hashm.Add("show0",i++);
				hashm.Add("hide1",i++);//隐藏联盟
				hashm.Add("show1",i++);
				hashm.Add("hide2",i++);//隐藏我的信息
				hashm.Add("show2",i++);
				hashm.Add("hide3",i++);//隐藏在线列表
				hashm.Add("show3",i++);
				hashm.Add("delcookies",i++);//删除cookie让用户恢复默认设置
				bbs.action.ActionIndex = hashm;
			}
			//判断是否登录
			bool login;
			inc log = new inc();
			// Session "Board" holds the var.UserInfo of a logged-in user; when it is absent the
			// visitor is a guest and this.info stays null.
			if(Session["Board"] == null)
			{
				if(@var.systemvar.MustLogin)
				{
					// Redirect ends the response, so when login is required a guest never gets
					// past this point.
					this.Response.Redirect("Login.aspx");
				}
				this.myheader.user = "访客";
				this.timespan = @var.ng_timespan;	

				login = false;
				// Guests are tracked in the online table under their session ID rather than a user
				// name.
				log.OnlineUp(true,Session.SessionID,"查看论坛信息",-1,"论坛首页");
			}
			else
			{
				this.info = (var.UserInfo)Session["Board"];
				this.myheader.user = this.info.UserName;
				this.timespan = this.info.TimeSpan;

				login = true;
				log.OnlineUp(false,this.info.UserName,"查看论坛信息",-1,"论坛首页");
			}

			// headgrade runs from -1 (guest) to 4 (admin). It picks the restricted-board rules and
			// the IP display slot below.
			int headgrade = this.myheader.headgrade;
			//全局代码
			string skinpath = @var.ng_defaultskin;
			this.iecss.Text = "<link href=\"skin/" + this.Server.UrlEncode(skinpath) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			this.ietitle.Text = var.ng_boardname;
			this.metawords.Text = "<META CONTENT=" + var.ng_boardname + ",name=keywords>" + "<META NAME=robots CONTENT=all>" + "<META name=AUTHOR content=forumdev,http://www.forumdev.example>";
			this.myheader.logourl = var.ng_logo;
			this.myheader.ads = var.ng_ads_header;
			this.myfooter.ads = var.ng_ads_footer;

			// timespan is an hour offset added to server time, e.g. 10:00 on the server with
			// timespan 8 shows 18:00.
			datetime_now.Text = DateTime.Now.AddHours(timespan).ToString("yyyy-MM-dd HH:mm") + " (" + var.ng_timezone + ")";

			//默认列表
			bool openlmboard; 
			bool openmyinfo; 
			bool openonlineview; 
			string hideedcatlog ;

			// bool.Parse throws on a missing or non-boolean value. SetCookie_UserConfig always
			// writes every key, so a cookie written by it parses.
			if(this.Request.Cookies["ng_config"] != null)
			{
				HttpCookie userconfig = this.Request.Cookies["ng_config"];
				openlmboard = bool.Parse(userconfig.Values["lmboard"]);
				openmyinfo = bool.Parse(userconfig.Values["myinfo"]);
				openonlineview = bool.Parse(userconfig.Values["onlineview"]);
				hideedcatlog = userconfig.Values["hideedcatlog"];
			}
			else
			{
				openlmboard = var.ng_openlmboard; 
				openmyinfo = var.ng_openmyinfo; 
				openonlineview = var.ng_openonlineview; 
				// The hidden-category list is pipe-delimited with pipes at both ends, e.g.
				// "|2|5|". A bare "|" means nothing is hidden.
				hideedcatlog = "|";
			}

			//动作选项
			//null or "" 都行
			string action  = this.Request.QueryString["action"];
			// Empty or unknown actions skip the switch. "readall" is not in the table and is
			// handled after the database connection opens.
			if(action != null && action != "" && bbs.action.ActionIndex[action] != null)
			{
				switch((int)bbs.action.ActionIndex[action])
				{
					case 0://隐藏所有版块
						hideedcatlog = "|";
						string lastcatlog;
						lastcatlog = "";
						// A category name is appended only when KindBy differs from the previous
						// board's, so only consecutive repeats in ng_boardturn are collapsed.
						foreach(int board in bbs.var.ng_boardturn){
							var.BoardInfo boarddd = (var.BoardInfo)var.ng_boardlist[board];
							if(boarddd.KindBy != lastcatlog)
							{
								lastcatlog = boarddd.KindBy;
								hideedcatlog = hideedcatlog + lastcatlog + "|";
							}
						}
						log.SetCookie_UserConfig("hideedcatlog",hideedcatlog);
						break;
					case 1://显示所有版块
						hideedcatlog = "|";
						log.SetCookie_UserConfig("hideedcatlog","|");
						break;
					case 2://隐藏单版块
						// int.Parse throws when catlog is missing or not a number.
						int cid = int.Parse(this.Request.QueryString["catlog"]);
						string catlog = cid.ToString();
						// Searching with both delimiters keeps "1" from matching inside "|12|".
						if(hideedcatlog.IndexOf("|" + catlog + "|") == -1) 
						{
							hideedcatlog = hideedcatlog + catlog + "|";
						}
						log.SetCookie_UserConfig("hideedcatlog",hideedcatlog);
						break;
					case 3://显示单版块
						cid = int.Parse(this.Request.QueryString["catlog"]);
						catlog = cid.ToString();
						// Replacing "|7|" with "|" drops one entry and keeps the list delimited,
						// e.g. "|3|7|9|" becomes "|3|9|".
						hideedcatlog = hideedcatlog.Replace("|" + catlog + "|","|");
						log.SetCookie_UserConfig("hideedcatlog",hideedcatlog);
						break;
					case 4://隐藏联盟
						openlmboard = false;
						log.SetCookie_UserConfig("lmboard","False");
						break;
					case 5://显示联盟
						openlmboard = true;
						log.SetCookie_UserConfig("lmboard","True");
						break;
					case 6://隐藏个人信息
						openmyinfo = false;
						log.SetCookie_UserConfig("myinfo","False");
						break;
					case 7://显示个人信息
						openmyinfo = true;
						log.SetCookie_UserConfig("myinfo","True");
						break;
					case 8://隐藏在线
						openonlineview = false;
						log.SetCookie_UserConfig("onlineview","False");
						break;
					case 9://显示在线
						openonlineview = true;
						log.SetCookie_UserConfig("onlineview","True");
						break;
					case 10://全部默认
						openlmboard = var.ng_openlmboard; 
						openmyinfo = var.ng_openmyinfo; 
						openonlineview = var.ng_openonlineview; 
						hideedcatlog = "|";
						// The local settings already hold the defaults, so this response renders
						// the default layout while both cookies are sent back expired.
						if(this.Request.Cookies["ng_info"] != null)
						{
							HttpCookie userinfo = this.Request.Cookies["ng_info"];
							userinfo.Expires = DateTime.Now;
							this.Response.AppendCookie(userinfo);
						}
						if(this.Request.Cookies["ng_config"] != null)
						{
							HttpCookie userconfig = this.Request.Cookies["ng_config"];
							userconfig.Expires = DateTime.Now;
							this.Response.AppendCookie(userconfig);
						}
						break;
				}
			}

			this.showforums.Rows[0].Cells[6].Text = "<a href=\"javascript:window.external.AddFavorite('" + var.ng_boardurl + "Board.aspx', '" + var.ng_boardname + "')\">" + showforums.Rows[0].Cells[6].Text + "</a>";
			//发布公告
			if(var.ng_RadioMsg == "")
			{
				radiomsg.Text = "当前还没有公告 [<a href=\"AddNotices.aspx\">添加</a>]";
			}
			else
			{
				radiomsg.Text = var.ng_RadioMsg + "&nbsp;(" + var.ng_RadioMsgTime.AddHours(timespan).ToString("yyyy-MM-dd HH:mm") + ") [<a href=\"AddNotices.aspx\">添加</a>]";
			}


			//内容设置
			//种类过滤
			string lastcat = "";
			// Board rows are added only while tohide is true, which holds when the current
			// category is absent from hideedcatlog.
			bool tohide = true;
			foreach(int board in var.ng_boardturn){
				var.BoardInfo boarddd = (var.BoardInfo)var.ng_boardlist[board];
				// A header row starts whenever KindBy changes. Its text is the BBSName of the
				// first board in that category.
				if(boarddd.KindBy != lastcat)
				{
					lastcat = boarddd.KindBy;
					TableRow catrow = new TableRow();
					TableCell catcell = new TableCell();
					catrow.CssClass = "i_catlogbar";
					// Spans the seven cells that every board row has.
					catcell.ColumnSpan = 7;
					//分类卡片
					if(hideedcatlog.IndexOf("|" + lastcat + "|") == -1)
					{
						tohide = true;
						catcell.Text = "&nbsp;<a href=\"Board.aspx?action=hide0&catlog="+ lastcat +"\"><span class=\"i_cat2\"></span>&nbsp;" + boarddd.BBSName + "</a>";
					}
					else
					{
						tohide = false;
						catcell.Text = "&nbsp;<a href=\"Board.aspx?action=show0&catlog="+ lastcat +"\"><span class=\"i_cat1\"></span>&nbsp;" + boarddd.BBSName + "</a>";
					}
					catrow.Cells.Add(catcell);
					showforums.Rows.Add(catrow);
				}
				if(tohide)
				{
					TableRow row = new TableRow();
					row.Height = 50;

					TableCell cell1 = new TableCell();
					cell1.CssClass = "i_all_color1";
					cell1.HorizontalAlign = HorizontalAlign.Center;

					switch (boarddd.BoardType)
					{
						case "正规论坛":
							// login is tested before this.info is read, so guests, whose info is
							// null, always get the no-new-posts icon.
							if(boarddd.Topic_T != 0 && login != false && boarddd.LastPost_Time > this.info.LastRead)
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"正规论坛(有新帖子){&br}允许注册用户发言和回复\" class=\"i_forumtype_b1\"></a>";
							}
							else 
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"正规论坛(没有新帖子){&br}允许注册用户发言和回复\" class=\"i_forumtype_b2\"></a>";
							}
							break;
						case "开放论坛":
							if(boarddd.Topic_T != 0 && login != false && boarddd.LastPost_Time > this.info.LastRead)
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"开放论坛(有新帖子){&br}允许任何人发言和回复\" class=\"i_forumtype_b1\"></a>";
							}
							else 
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"开放论坛(没有新帖子){&br}允许任何人发言和回复\" class=\"i_forumtype_b2\"></a>";
							}
							break;
						case "评论论坛":
							if(boarddd.Topic_T != 0 && login != false && boarddd.LastPost_Time > this.info.LastRead)
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"评论论坛(有新帖子){&br}允许管理员和版主发言，其他注册用户只能回复\" class=\"i_forumtype_b3\"></a>";
							}
							else 
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"评论论坛(没有新帖子){&br}允许管理员和版主发言，其他注册用户只能回复\" class=\"i_forumtype_b4\"></a>";
							}
							break;
						case "保密论坛":
							if(boarddd.Topic_T != 0 && login != false && boarddd.LastPost_Time > this.info.LastRead)
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"保密论坛(有新帖子){&br}允许拥有访问密码或已经经过认证的注册用户访问\" class=\"i_forumtype_b3\"></a>";
							}
							else 
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"保密论坛(没有新帖子){&br}允许拥有访问密码或已经经过认证的注册用户访问\" class=\"i_forumtype_b4\"></a>";
							}
							break;
						case "认证论坛":
							if(boarddd.Topic_T != 0 && login != false && boarddd.LastPost_Time > this.info.LastRead)
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"认证论坛(有新帖子){&br}允许认证用户发言和回复\" class=\"i_forumtype_b5\"></a>";
							}
							else 
							{
								cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"认证论坛(没有新帖子){&br}允许认证用户发言和回复\" class=\"i_forumtype_b5\"></a>";
							}
							break;
						case "精华论坛":
							cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"精华论坛{&br}只允许版主和管理员发言和操作\" class=\"i_forumtype_b2\"></a>";
							break;
						// Unknown board types render like 正规论坛.
						default:
								if(boarddd.Topic_T != 0 && login != false && boarddd.LastPost_Time > this.info.LastRead)
								{
									cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"正规论坛(有新帖子){&br}允许注册用户发言和回复\" class=\"i_forumtype_b1\"></a>";
								}
								else 
								{
									cell1.Text = "<a target=\"_blank\" href=\"Forums.aspx?forum="+board+"\" ipop=\"正规论坛(没有新帖子){&br}允许注册用户发言和回复\" class=\"i_forumtype_b2\"></a>";
								}
							break;
					}

					row.Cells.Add(cell1);

					TableCell cell2 = new TableCell();
					cell2.CssClass = "i_all_color3";
					cell2.HorizontalAlign = HorizontalAlign.Left;
					cell2.Text = "<table style=\"BORDER-COLLAPSE: collapse\" cellPadding=\"2\" border=\"0\"><tr>" +
						(boarddd.IndexIMG == ""?"":"<td style=\"padding-left: 10px\"><img src=\""+boarddd.IndexIMG+"\" border=\"0\" /></td>")+
						"<td style=\"padding-left: 10px\"><a href=\"Forums.aspx?forum=" + board + "\"><font class=\"i_seccolor\">" + boarddd.BoardName + "</font></a><br>" + boarddd.Memo + "</td></tr></table>";
					row.Cells.Add(cell2);

	   
					TableCell cell3 = new TableCell();
					cell3.CssClass = "i_all_color2";
					cell3.HorizontalAlign = HorizontalAlign.Center;
					if(boarddd.Manager != null && boarddd.Manager!="" )
					{
						// Manager is comma-separated and at most three names are listed, e.g.
						// "a,b,c,d" shows a, b, c and then More....
						string[] Parameters =  boarddd.Manager.Split(',');
						int total = Parameters.Length;
						for(int i = 0; i < total && i < 3; i++)
						{
							cell3.Text += "<a ipop=\"查看&quot;"+Server.HtmlEncode(Parameters[i])+"&quot;的资料\" href=\"UserInfo.aspx?name=" + Server.HtmlEncode(Parameters[i]) + "\"target=_blank\">" + Server.HtmlEncode(Parameters[i]) + "</a><br>";
						}
						if(total > 3)
						{
							cell3.Text += "<font class=\"i_seccolor\">More...</font>";
						}
					}
					else
					{
							cell3.Text = "<font class=\"i_seccolor\">暂时空缺</font>";
					}
					row.Cells.Add(cell3);

					TableCell cell4 = new TableCell();
					cell4.CssClass = "i_all_color1";
					cell4.HorizontalAlign = HorizontalAlign.Center;
					cell4.Text = "<font class=\"i_seccolor\">" + boarddd.Topic_T + "</font>";
					row.Cells.Add(cell4);

					TableCell cell5 = new TableCell();
					cell5.CssClass = "i_all_color1";
					cell5.HorizontalAlign = HorizontalAlign.Center;
					// Total posts are topics plus replies, e.g. 10 topics and 45 replies shows 55.
					cell5.Text = "<font class=\"i_seccolor\">" + (boarddd.Topic_B + boarddd.Topic_T) + "</font>";
					row.Cells.Add(cell5);

					TableCell cell6 = new TableCell();
					cell6.CssClass = "i_all_color2";
					cell6.Width = 190;

					//普通帖子无权限提示
					if(boarddd.BoardType == "保密论坛" && headgrade < 3){
						if(headgrade != 2 || ("," + boarddd.Manager.ToLower() + ",").IndexOf("," +this.info.UserName.ToLower()+ ",") == -1){
							if(!login || ("," + boarddd.RightUser.ToLower() + ",").IndexOf("," + this.info.UserName.ToLower() + ",") == -1 && this.info.PassForum.IndexOf("|" + board + "|") == -1){
								cell6.HorizontalAlign = HorizontalAlign.Center;
								cell6.Text = "<font class=\"i_seccolor\">权限不足，请联系管理员！</font>";
								row.Cells.Add(cell6);
							
								TableCell favcell = new TableCell();
								favcell.CssClass = "i_all_color1";
								favcell.HorizontalAlign = HorizontalAlign.Center;
								favcell.Text = "<a href=\"javascript:window.external.AddFavorite('" + var.ng_boardurl + "Forums.aspx?forum=" + board + "', '" + var.ng_boardname + " - " + boarddd.BoardName + "')\" class=\"i_favadd\"></a>";
								row.Cells.Add(favcell);
							
								showforums.Rows.Add(row);
								// The row still gets seven cells, but the last-post details are
								// withheld for a board the user may not open.
								continue;
							}
						}
					}
					// Same rules as above without the PassForum grant. Guests stop at !login
					// before this.info is read.
					if(boarddd.BoardType == "认证论坛" && headgrade < 3){
						if(headgrade != 2 || ("," + boarddd.Manager.ToLower() + ",").IndexOf("," + this.info.UserName.ToLower() + ",") == -1){
							if(!login || ("," + boarddd.RightUser.ToLower() + ",").IndexOf("," + this.info.UserName.ToLower() + ",") == -1){
								cell6.HorizontalAlign = HorizontalAlign.Center;
								cell6.Text = "<font class=\"i_seccolor\">权限不足，请联系管理员！</font>";
								row.Cells.Add(cell6);
							
								TableCell favcell = new TableCell();
								favcell.CssClass = "i_all_color1";
								favcell.HorizontalAlign = HorizontalAlign.Center;
								favcell.Text = "<a href=\"javascript:window.external.AddFavorite('" + var.ng_boardurl + "Forums.aspx?forum=" + board + "', '" + var.ng_boardname + " - " + boarddd.BoardName + "')\" class=\"i_favadd\"></a>";
								row.Cells.Add(favcell);
							
								showforums.Rows.Add(row);
								continue;
							}
						}
					}
					//普通帖子无权限提示结束
					if(boarddd.LastPost_Url == "")
					{
						cell6.HorizontalAlign = HorizontalAlign.Center;
						cell6.Text = "<font class=\"i_seccolor\">暂无数据</font>";
					}
					else
					{
						cell6.Text = 
							"<font class=\"i_seccolor\">主题：</font>" + "<a href=\"Topics.aspx?forum=" + board + "&forumpage=1&" + boarddd.LastPost_Url + "\" ipop=\""+ Server.HtmlEncode(boarddd.LastPost_Topic).Replace(" ","&nbsp;") + "\">"+ Server.HtmlEncode(log.CutString(boarddd.LastPost_Topic,22,20)).Replace(" ","&nbsp;") +"</a><br />" +
							"<font class=\"i_seccolor\">作者：</font>" + "<a href=\"UserInfo.aspx?name=" + Server.HtmlEncode(boarddd.LastPost_UserName) + "\" ipop=\"查看&quot;"+Server.HtmlEncode(boarddd.LastPost_UserName)+"&quot;的资料\" target=\"_blank\">" + Server.HtmlEncode(boarddd.LastPost_UserName) + "</a><br />" +
							"<font class=\"i_seccolor\">时间：</font>" + boarddd.LastPost_Time.AddHours(timespan);
					}
					row.Cells.Add(cell6);

					TableCell cell7 = new TableCell();
					cell7.CssClass = "i_all_color1";
					cell7.HorizontalAlign = HorizontalAlign.Center;
					cell7.Text = "<a href=\"javascript:window.external.AddFavorite('" + var.ng_boardurl + "Forums.aspx?forum=" + board + "', '" + var.ng_boardname + " - " + boarddd.BoardName + "')\" class=\"i_favadd\"></a>";
					row.Cells.Add(cell7);

					showforums.Rows.Add(row);
				}

			}

			if (openlmboard)
			{
				this.c_lmboard.Text = "隐藏联盟论坛";
				c_lmboard.NavigateUrl = "Board.aspx?action=hide1";
				showlmboard.Rows[2].Cells[1].Text = "<span style=\"width:680px\">" + bbs.var.ng_lmforum +"</span>";
			}
			else
			{
				this.c_lmboard.Text = "显示联盟论坛";
				c_lmboard.NavigateUrl = "Board.aspx?action=show1";
				showlmboard.Rows[1].Visible = false;
			}

			//myinfo表内容
			OleDbConnection dbcon2 = new OleDbConnection(var.ng_conn);
			dbcon2.Open();

			// 取得提示信息总数
			myheader.MsgConn = dbcon2;
			// The board rows above were built with the previous LastRead, so the cleared new-post
			// icons show from the next request on.
			if(login && action == "readall")
			{
				this.info.LastRead = log.readall(dbcon2,this.info.UserName);
				Session["Board"] = this.info;
			}
			dbcon2.Close();
			dbcon2.Dispose();

			//myinfo
			if (openmyinfo)
			{
				this.c_myinfo.Text = "隐藏个人状态";
				c_myinfo.NavigateUrl = "Board.aspx?action=hide2";
				if(login)
				{
					showmyinfo.Rows[1].Cells[0].Text = "<span id=\"i_logined\"></span>";
					showmyinfo.Rows[1].Cells[1].Text = (myheader.MsgCount == 0?"目前您没有":"您有 <b>"+ myheader.MsgCount +"</b> 条") + "新的短消息。";
				}
				else
				{
					showmyinfo.Rows[1].Cells[0].Text = "<span id=\"i_unlogined\"></span>";
					showmyinfo.Rows[1].Cells[1].Text = "您必须注册并登录才能查看到您的短消息。";
				}

				string iip=this.Request.UserHostAddress;
				// The cached location is reused while the IP matches the one seen at login.
				// Otherwise UpIP refreshes the online row and the session.
				showmyinfo.Rows[1].Cells[1].Text += "<br />IP：<font class=\"i_seccolor\">" + iip + "</font>，来自：<font class=\"i_seccolor\">" + (login?(info.MyIP == iip?info.MyLocation:log.UpIP(false,this.info.UserName,iip)):"(登录后才显示)") + "</font>。操作系统：<font class=\"i_seccolor\">" + log.FoundOS() + "</font>，浏览器：<font class=\"i_seccolor\">" + log.FoundBrowser() + "</font>。";

			}
			else
			{
				this.c_myinfo.Text = "显示个人状态";
				c_myinfo.NavigateUrl = "Board.aspx?action=show2";
				showmyinfo.Rows[1].Visible = false;
			}

			// 统计在线人数
			int onlinecount = var.ng_onlineinfo.Rows.Count;

			if (openonlineview)
			{
				//IP显示格式
				int showiplen = headgrade == -1?var.systemvar.ShowIPLen[5]:var.systemvar.ShowIPLen[headgrade];
				bool showlocation = headgrade == -1?var.systemvar.ShowLocation[5]:var.systemvar.ShowLocation[headgrade];

				this.c_onlineview.Text = "隐藏在线用户";
				c_onlineview.NavigateUrl = "Board.aspx?action=hide3";
				// The client script is emitted as st(false), one s(...) per user and then
				// ed();doit(); guests follow as st(true), gs(...) and ed();doit();.
				StringBuilder sb = new StringBuilder("st(false);");

				// Registered users only, oldest login first.
				DataRow[] dr = var.ng_onlineinfo.Select("HeadGrade<>-1","LoginedTime");

				foreach (DataRow row in dr)
				{
					//我的信息
					if(login && row["UserName"].ToString() == this.info.UserName)
					{
						// Viewers see their own row with their real name and full IP, tagged when
						// they are invisible.
						sb.Append("s(true,\"" + ScriptText(this.info.UserName) + "\",\"" + ScriptText(row["HeadGrade"]) + "\",\"" + ScriptText(row["ForumName"]) + "\",\"" + ScriptText(row["DoWhat"]) + "\",\"" + ((DateTime)row["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+ "\",\"" + ((DateTime)row["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ScriptText(row["OS"]) + "\",\"" + ScriptText(row["Browser"]) + "\",\"" + ScriptText(row["IP"]) + "\",\"" + ScriptText(row["Location"]) + ((bool)row["Hidden"]?"{&br}当前状态：<b>隐身</b>\");\n":"\");\n"));
					}
					else if((bool)row["Hidden"])//隐身对非个人
					{
						//隐身
						sb.Append((headgrade >= 3?"s(false,\"" + ScriptText(row["UserName"]) + "\",\"" + ScriptText(row["HeadGrade"]) + "\",\"" + ScriptText(row["ForumName"]) + "\",\"" + ScriptText(row["DoWhat"]) + "\",\"" + ((DateTime)row["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+ "\",\"" + ((DateTime)row["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ScriptText(row["OS"]) + "\",\"" + ScriptText(row["Browser"]) + "\",\"" + ScriptText(log.IPSubString(row["IP"].ToString(),showiplen)) + "\",\"" + (showlocation?ScriptText(row["Location"]):"保密") + "{&br}当前状态：<b>隐身</b>\");\n"
							:"s(false,\"隐身人\",\"guest\",\"" + ScriptText(row["ForumName"]) + "\",\"" + ScriptText(row["DoWhat"]) + "\",\"" + ((DateTime)row["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+ "\",\"" + ((DateTime)row["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ScriptText(row["OS"]) + "\",\"" + ScriptText(row["Browser"]) + "\",\"" + ScriptText(log.IPSubString(row["IP"].ToString(),showiplen)) + "\",\"" + (showlocation?ScriptText(row["Location"]):"保密") + "\");\n"));
					}
					else
					{
						//普通用户
						sb.Append("s(false,\"" + ScriptText(row["UserName"]) + "\",\"" + ScriptText(row["HeadGrade"]) + "\",\"" + ScriptText(row["ForumName"]) + "\",\"" + ScriptText(row["DoWhat"]) + "\",\"" + ((DateTime)row["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+ "\",\"" + ((DateTime)row["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ScriptText(row["OS"]) + "\",\"" + ScriptText(row["Browser"]) + "\",\"" + ScriptText(log.IPSubString(row["IP"].ToString(),showiplen)) + "\",\"" + (showlocation?ScriptText(row["Location"]):"保密") + "\");\n");
					}
				}
				sb.Append("ed();doit();");
				// Counts invisible users too, so guests = onlinecount - usercount.
				int usercount = dr.Length;

				if(bbs.var.ng_showguest)
				{
					dr = var.ng_onlineinfo.Select("HeadGrade=-1","LoginedTime");

					sb.Append("st(true);");//访客
					string guestname = Session.SessionID;
					foreach (DataRow row in dr)
					{
						// A guest's own row, matched by session ID, shows the full IP and
						// location.
						if(row["UserName"].ToString() == guestname)
						{
							sb.Append("gs(true,\"" + ScriptText(row["ForumName"]) + "\",\"" + ScriptText(row["DoWhat"]) + "\",\"" + ((DateTime)row["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+ "\",\"" + ((DateTime)row["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ScriptText(row["OS"]) + "\",\"" + ScriptText(row["Browser"]) + "\",\"" + ScriptText(row["IP"]) + "\",\"" + ScriptText(row["Location"]) + "\");\n");
						}
						else
						{
							sb.Append("gs(false,\"" + ScriptText(row["ForumName"]) + "\",\"" + ScriptText(row["DoWhat"]) + "\",\"" + ((DateTime)row["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+ "\",\"" + ((DateTime)row["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + ScriptText(row["OS"]) + "\",\"" + ScriptText(row["Browser"]) + "\",\"" + ScriptText(log.IPSubString(row["IP"].ToString(),showiplen)) + "\",\"" + (showlocation?ScriptText(row["Location"]):"保密") + "\");\n");
						}
					}
					sb.Append("ed();doit();");
				}

				this.showonlineview.Rows[1].Cells[1].Text = "论坛当前 <A href=\"OnlineList.aspx\"><B>" + onlinecount + "</B></A> 人在线。其中用户 <B>" + usercount + "</B> 人，访客 <B>" + (onlinecount-usercount) + "</B> 人。历史最高在线 <b>" + var.ng_onlinemax + "</b> 人，发生于 <b>" + var.ng_onlinemaxtime.AddHours(timespan).ToString("yyyy-MM-dd HH:mm") + "</b><br />在线图例：&nbsp;<span class=\"i_online_4\"></span>论坛管理员&nbsp;<span class=\"i_online_3\"></span>论坛总版主&nbsp;<span class=\"i_online_2\"></span>论坛版主&nbsp;<span class=\"i_online_1\"></span>认证用户&nbsp;<span class=\"i_online_0\"></span>普通用户&nbsp;<span class=\"i_online_guest\"></span>访客或隐身用户<hr size=\"1\" class=\"i_hr\" /><script language=\"javascript\" type=\"text/javascript\">" + sb + "</script>";

			}
			else
			{
				this.c_onlineview.Text = "显示在线用户";
				c_onlineview.NavigateUrl = "Board.aspx?action=show3";
				int usercount = var.ng_onlineinfo.Select("HeadGrade<>-1").Length;

				this.showonlineview.Rows[1].Cells[1].Text = "论坛当前 <a href=\"OnlineList.aspx\"><B>" + onlinecount + "</B></a> 人在线。其中用户 <b>" + usercount + "</b> 人，访客 <b>" + (onlinecount-usercount) + "</b> 人。历史最高在线 <b>" + var.ng_onlinemax + "</b> 人，发生于 <b>" + var.ng_onlinemaxtime.AddHours(timespan).ToString("yyyy-MM-dd HH:mm") + "</b>";
			}


			// An empty ads_fly hides both ad controls.
			if("" == var.ng_ads_fly)
			{
				this.adjs.Visible = false;
				this.Boardad.Visible = false;
			}
			else
			{
				Boardad.Text = var.ng_ads_fly;
			}
		}

		private static string ScriptText(object value)
		{
			string text = HttpUtility.HtmlEncode(Convert.ToString(value));
			StringBuilder sb = new StringBuilder(text.Length);
			foreach(char c in text)
			{
				switch(c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\'': sb.Append("\\'"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					default:
						if(c < ' ' || c == '\u2028' || c == '\u2029')
						{
							sb.Append("\\u" + ((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			return sb.ToString();
		}

		#region Web 窗体设计器生成的代码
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
