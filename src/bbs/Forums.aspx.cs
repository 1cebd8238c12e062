using System;
using System.Web;
using System.Data;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// Forums 的摘要说明。
	/// </summary>
	public class Forums : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Literal metawords;
		protected System.Web.UI.HtmlControls.HtmlSelect seetopic;
		protected System.Web.UI.WebControls.HyperLink windowmode;
		protected System.Web.UI.HtmlControls.HtmlSelect managerlist;
		protected System.Web.UI.WebControls.Literal topiclist;
		protected System.Web.UI.WebControls.Literal forumid;
		protected System.Web.UI.WebControls.Literal viewstr;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.WebControls.HyperLink i_addtopic;
		protected System.Web.UI.WebControls.HyperLink i_addpoll;
		protected System.Web.UI.WebControls.HyperLink i_addxzb;
		protected System.Web.UI.HtmlControls.HtmlInputHidden forumpage;
		protected System.Web.UI.WebControls.Table showonlineview;
		protected System.Web.UI.WebControls.Table showimgexp;
		protected System.Web.UI.WebControls.Label radiomsg;
		protected System.Web.UI.WebControls.Label showxzb;
		protected System.Web.UI.WebControls.HyperLink m_jinghua;
		protected System.Web.UI.WebControls.HyperLink m_delete;
		protected System.Web.UI.WebControls.HyperLink m_event;
		protected System.Web.UI.WebControls.HyperLink m_read;

		#region WEB 窗体设计器生成的代码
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

		private @var.UserInfo info;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			#region 读取参数及论坛信息并验证
			// The forum query value must be present and numeric; Trim and int.Parse throw
			// otherwise.
			int _forum=int.Parse(Request.QueryString["forum"].Trim()); 
			string _forumpage=Request.QueryString["forumpage"];
			string _seetopic=Request.QueryString["see"];
			string _isview=Request.QueryString["view"];
			string _viewstr;
			// The view is one of "", "isgood" or "isdelete". _viewstr carries it on every
			// generated link so paging keeps the view.
			if(_isview!="isgood" && _isview!="isdelete")
			{
				_isview="";
				_viewstr="";
			}
			else
			{
				_viewstr="&view="+_isview;
			}
			// A missing or empty page means page 1. The upper bound is clamped once the page count
			// is known.
			int _forumpagenum=( _forumpage==null || _forumpage=="" )? 1:int.Parse(_forumpage.Trim());
			forumpage.Value=_forumpagenum.ToString();

			if (!@var.ng_boardlist.ContainsKey(_forum))
			{
				// Server.Transfer ends the current request, so an unknown forum id never reaches
				// the board lookup below.
				Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
			}
			@var.BoardInfo bi=(@var.BoardInfo)@var.ng_boardlist[_forum];

			//检查论坛皮肤是否可用
			string forumskin=@var.ng_skins.Contains(bi.Skin)? bi.Skin:@var.ng_defaultskin;

			//获取论坛自有配置
			@var.BoardVar bv=bi.NewVar? (@var.BoardVar)@var.ng_boardvar[_forum]:@var.systemvar;

			int timespan,headgrade;
			bool isbbsuser,isjzormr;
			inc xx=new inc();
			if(Session["Board"]==null)
			{
				// A guest is sent to login for either restricted board type, or when the board
				// requires login.
				if(bi.BoardType=="保密论坛" || bv.MustLogin)
				{
					Server.Transfer("Login.aspx?forum="+_forum);
				}
				if(bi.BoardType=="认证论坛" || bv.MustLogin)
				{
					Server.Transfer("Login.aspx?forum="+_forum);
				}
				myheader.user="访客";
				timespan=@var.ng_timespan;
				isbbsuser=false;

				//在线升级
				xx.OnlineUp(true,Session.SessionID,"查看帖子列表",_forum,bi.BoardName);

				//隐藏操作
				showimgexp.Rows[1].Visible=false;

				isjzormr=false;

				// -1 marks a guest. It picks slot 5 in the online list, and it never satisfies the
				// grade checks for hidden users.
				headgrade=-1;
			}
			else
			{
				info=(@var.UserInfo)Session["Board"];
				myheader.user=info.UserName;

				//判断管理权限
				headgrade=myheader.headgrade;
				// Managers are those with a grade above 2, or grade 2 and named in bi.Manager.
				// Both sides are wrapped in commas and lowercased so only whole names match: in
				// ",ab,abc," the search ",ab," finds "ab" but never a prefix of "abc".
				isjzormr=(headgrade>2 || (headgrade==2 && (@","+bi.Manager.ToLower()+",").IndexOf(@","+info.UserName.ToLower()+",")!=-1));

				//检查访问权限
				if(bi.BoardType=="保密论坛" && !isjzormr && (@","+bi.RightUser.ToLower()+",").IndexOf(@","+info.UserName.ToLower()+",")==-1 && info.PassForum.IndexOf("|"+_forum+"|")==-1)
				{
					Server.Transfer("LoginSafe.aspx?forum="+_forum);
				}
				if(bi.BoardType=="认证论坛" && !isjzormr && (@","+bi.RightUser.ToLower()+",").IndexOf(@","+info.UserName.ToLower()+",")==-1)
				{
					Server.Transfer("Errors.aspx?v=用户登录&msg=您的权限不足！");
				}

				timespan=info.TimeSpan;
				isbbsuser=true;

				//在线升级
				xx.OnlineUp(false,info.UserName,"查看帖子列表",_forum,bi.BoardName);

				//隐藏操作
				showimgexp.Rows[2].Visible=false;
			}

			//顶部文字图片广告
			myheader.forum=_forum;
			myheader.logourl=bi.Logo;
			myheader.logolink="Forums.aspx?forum="+_forum;
			myheader.ads=bi.Ads_Header;
			myfooter.ads=bi.Ads_Footer;
			#endregion

			m_read.NavigateUrl= "Forums.aspx?forum="+_forum+"&forumpage="+_forumpagenum.ToString()+_viewstr+"&action=readall";

			if(_isview=="")
			{
				myheader.info= bi.BoardName;
				if(bv.Open_Event || isjzormr)
				{
					m_event.NavigateUrl="Events.aspx?forum="+_forum;
				}
				else
				{
					m_event.Visible=false;
				}
				m_jinghua.NavigateUrl = "Forums.aspx?forum="+_forum+"&view=isgood";
				if(bv.Open_Rec || isjzormr)
				{
					m_delete.NavigateUrl  = "Forums.aspx?forum="+_forum+"&view=isdelete";
				}
				else
				{
					m_delete.Visible=false;
				}
			}
			else
			{
				myheader.info=bi.BoardName+"|Forums.aspx?forum="+_forum;
				if(_isview=="isgood")
				{
					myheader.moreinfo="本版精华区";
					if(bv.Open_Event || isjzormr)
					{
						m_event.NavigateUrl="Events.aspx?forum="+_forum;
					}
					else
					{
						m_event.Visible=false;
					}
					m_jinghua.CssClass = "i_pluscolor";
					if(bv.Open_Rec || isjzormr)
					{
						m_delete.NavigateUrl  = "Forums.aspx?forum="+_forum+"&view=isdelete";
					}
					else
					{
						m_delete.Visible=false;
					}
				}
				else
				{
					// The recycle bin is reachable only when it is open to users or the viewer is
					// a manager.
					if(!bv.Open_Rec && !isjzormr)
					{
						Server.Transfer("Errors.aspx?v=查看回收站&msg=此论坛没有对普通用户开放回收站");
					}
					myheader.moreinfo="本版回收站";
					if(bv.Open_Event || isjzormr)
					{
						m_event.NavigateUrl="Events.aspx?forum="+_forum;
					}
					else
					{
						m_event.Visible=false;
					}
					m_jinghua.NavigateUrl = "Forums.aspx?forum="+_forum+"&view=isgood";
					if(bv.Open_Rec || isjzormr)
					{
						m_delete.CssClass  = "i_pluscolor";
					}
					else
					{
						m_delete.Visible=false;
					}
				}
			}
			myheader.txt1="&gt;&gt; "+bi.Memo+" &lt;&lt;";
			myheader.txt2="";

			#region 初始化

			
forumid.Text = _forum.ToString();
viewstr.Text = _viewstr;
			

			//公告
			if(bi.RadioMsg=="")
			{
				radiomsg.Text="当前还没有公告 [<a href=\"AddNotices.aspx?forum="+_forum+"\">添加</a>]";
			}
			else
			{
				// Stored times are shifted by the user's timespan in hours.
				radiomsg.Text= bi.RadioMsg+"&nbsp;("+bi.RadioMsgTime.AddHours(timespan).ToString("yyyy-MM-dd HH:mm")+") [<a href=\"AddNotices.aspx?forum="+_forum+"\">添加</a>]";
			}
      
			//版主列表
			if(bi.Manager=="" || bi.Manager==null)
			{
				managerlist.Items.Add(new System.Web.UI.WebControls.ListItem("暂时空缺",""));
			}
			else
			{
				// The same comma list drives the manager check above.
				string[] managers=bi.Manager.Split(',');
				for(int i=0;i<managers.Length;i++)
				{
					managerlist.Items.Add(managers[i]);
				}
			}

			//临时浏览参数
			bool openonlineview;
			bool windowmodeself;
			int reloadtime;
			string _seetopicString;
			// Without the config cookie, defaults apply. With it, onlineview and windowmodeself
			// must parse as booleans, and an empty reloadtime falls back to the board setting.
			if(Request.Cookies["ng_config"]==null)
			{
				openonlineview=@var.ng_openonlineview;
				windowmodeself=true;
				reloadtime=bv.ReloadTime;
				_seetopicString="all";
			}
			else
			{
				HttpCookie hc=Request.Cookies["ng_config"];
				openonlineview=bool.Parse(hc.Values["onlineview"]);
				windowmodeself=bool.Parse(hc.Values["windowmodeself"]);
				reloadtime=(hc.Values["reloadtime"]=="")?bv.ReloadTime:int.Parse(hc.Values["reloadtime"]);
				_seetopicString=hc["seetopic"];
			}

			//生成头部信息
			iecss.Text=(reloadtime>0? "<script language=\"javascript\" type=\"text/javascript\">\nsetTimeout(\"location.reload()\", "+(reloadtime*6)+"0000)\n</script>\n":"")+"<link href=\"skin/"+Server.UrlEncode(forumskin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">"; //自动刷新,外观skins
			ietitle.Text=bi.BoardName; //标题
			metawords.Text="<META CONTENT="+bi.BoardName+",name=keywords><META NAME=robots CONTENT=all><META name=AUTHOR content=forumauthor,http://www.forum-site.example>"; //META属性


			//在线列表显示情况操作
			string onlineaction=Request.QueryString["action"];
			// show0/hide0 overrides the cookie for this request and stores the choice for later
			// ones.
			if(onlineaction=="show0")
			{
				openonlineview=true;

				xx.SetCookie_UserConfig("onlineview","True");
			}
			else if(onlineaction=="hide0")
			{
				openonlineview=false;

				xx.SetCookie_UserConfig("onlineview","False");
			}

			int countreguser;

			
{
// This counts everyone on this board, guests included. The guest count shown is this total minus
// registered users.
int countall = @var.ng_onlineinfo.Select("Forum="+_forum).Length;
			if(openonlineview)
			{	
				#region 显示在线列表
				// Grade -1 (guest) reads slot 5 of these per-grade arrays. Member grades index the
				// arrays directly.
				int ipx=(headgrade==-1?bv.ShowIPLen[5]:bv.ShowIPLen[headgrade]);
				bool locationx=(headgrade==-1?bv.ShowLocation[5]:bv.ShowLocation[headgrade]);
				// Each list in the emitted script is opened by st(...) and closed by ed();doit();.
				System.Text.StringBuilder jish=new System.Text.StringBuilder("st(false);");
				// Only registered users (HeadGrade not -1) are listed, in login order.
				DataRow[] sdr=@var.ng_onlineinfo.Select("Forum="+_forum+" and HeadGrade<>-1","LoginedTime");
				int countuser=sdr.Length;
				foreach(DataRow dr in sdr)
				{
					// The viewer's own row always shows the unshortened IP and location, plus the
					// hidden flag.
					if(isbbsuser && dr["UserName"].ToString()==info.UserName)
					{
						jish.Append("s(true,\""+jsText(info.UserName)+"\",\""+dr["HeadGrade"]+"\",\""+jsText(dr["DoWhat"])+"\",\""+((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+jsText(dr["OS"])+"\",\""+jsText(dr["Browser"])+"\",\""+jsText(dr["IP"])+"\",\""+jsText(dr["Location"])+((bool)dr["Hidden"]?"{&br}当前状态：<b>隐身</b>":"")+"\");\n");
					}
					else if((bool)dr["Hidden"])
					{
						// Hidden users appear by name only to grade 3 and above. Everyone else
						// sees an anonymous entry with grade "guest".
						jish.Append(headgrade>=3?"s(false,\""+jsText(dr["UserName"])+"\",\""+dr["HeadGrade"]+"\",\""+jsText(dr["DoWhat"])+"\",\""+((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+jsText(dr["OS"])+"\",\""+jsText(dr["Browser"])+"\",\""+jsText(xx.IPSubString(dr["IP"].ToString(),ipx))+"\",\""+jsText(locationx?dr["Location"].ToString():"保密")+"{&br}当前状态：<b>隐身</b>\");\n":"s(false,\"隐身人\",\"guest\",\""+jsText(dr["DoWhat"])+"\",\""+((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+jsText(dr["OS"])+"\",\""+jsText(dr["Browser"])+"\",\""+jsText(xx.IPSubString(dr["IP"].ToString(),ipx))+"\",\""+jsText(locationx?dr["Location"].ToString():"保密")+"\");\n");
					}
					else
					{
						jish.Append("s(false,\""+jsText(dr["UserName"])+"\",\""+dr["HeadGrade"]+"\",\""+jsText(dr["DoWhat"])+"\",\""+((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+jsText(dr["OS"])+"\",\""+jsText(dr["Browser"])+"\",\""+jsText(xx.IPSubString(dr["IP"].ToString(),ipx))+"\",\""+jsText(locationx?dr["Location"].ToString():"保密")+"\");\n");
					}
				}
				jish.Append("ed();doit();");

		
				if(@var.ng_showguest)
				{
					sdr=@var.ng_onlineinfo.Select("Forum="+_forum+" and HeadGrade=-1","LoginedTime");
					jish.Append("st(true);");
					string sid=Session.SessionID;
					foreach(DataRow dr in sdr)
					{
						// Guests are recorded with their session id in the UserName column (see
						// the OnlineUp call for guests). A match therefore marks the viewer's own
						// row, which shows the full IP and location.
						if(sid==dr["UserName"].ToString())
						{
							jish.Append("gs(true,\""+jsText(dr["DoWhat"])+"\",\""+((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+jsText(dr["OS"])+"\",\""+jsText(dr["Browser"])+"\",\""+jsText(dr["IP"])+"\",\""+jsText(dr["Location"])+"\");\n");
						}
						else
						{
							jish.Append("gs(false,\""+jsText(dr["DoWhat"])+"\",\""+((DateTime)dr["LoginedTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+((DateTime)dr["UseTime"]).AddHours(timespan).ToString("yyyy-MM-dd HH:mm:ss")+"\",\""+jsText(dr["OS"])+"\",\""+jsText(dr["Browser"])+"\",\""+jsText(xx.IPSubString(dr["IP"].ToString(),ipx))+"\",\""+jsText(locationx?dr["Location"].ToString():"保密")+"\");\n");
						}
					}
					jish.Append("ed();doit();");
				}

				//操作显示
				showonlineview.Rows[0].Cells[0].Text="目前论坛总在线 <a href=\"OnlineList.aspx\"><b>"+@var.ng_onlineinfo.Rows.Count+"</b></a> 人，本分论坛共有 <b>"+countall+"</b> 人在线。其中注册用户 <b>"+countuser+"</b> 人，访客 <b>"+(countall-countuser)+"</b> 人。&nbsp;&nbsp;&nbsp;[<a href=\"Forums.aspx?forum="+_forum+"&forumpage="+_forumpagenum+_viewstr+"&action=hide0\">隐藏详细列表</a>]";
				showonlineview.Rows[1].Cells[0].Text="<script language=\"javascript\" type=\"text/javascript\">"+jish.ToString()+"</script>";
				#endregion
			}
			else
			{
				countreguser = @var.ng_onlineinfo.Select("Forum="+_forum+" and HeadGrade<>-1").Length;
				showonlineview.Rows[0].Cells[0].Text="目前论坛总在线 <a href=\"OnlineList.aspx\"><b>"+@var.ng_onlineinfo.Rows.Count+"</b></a> 人，本分论坛共有 <b>"+countall+"</b> 人在线。其中注册用户 <b>"+countreguser+"</b> 人，访客 <b>"+(countall-countreguser)+"</b> 人。&nbsp;&nbsp;&nbsp;[<a href=\"Forums.aspx?forum="+_forum+"&forumpage="+_forumpagenum+_viewstr+"&action=show0\">显示详细列表</a>]";
				showonlineview.Rows[1].Visible=false;
			}
}
			//窗口模式
			windowmode.CssClass=(windowmodeself)?"i_oldwindow":"i_newwindow";

			#endregion

			#region 帖子操作

			
{
int topicnum=-1;
			string temp="";
			
			
			if(_isview=="isgood")
			{
				// The boolean literal differs between SQL Server (1) and Jet (True).
				temp+=" and [isgood]="+(@var.IsSQLServer?"1":"True");
			}

			
			
			
			// With no "see" parameter the cookie's choice applies. For "all" in the default view,
			// the cached Topic_T is used and the count query is skipped. topicnum stays -1
			// whenever a count is still needed.
			if (_seetopic==null)
			{
				if(_seetopicString=="all")
				{
					if(_isview=="")
					topicnum=bi.Topic_T;
				}
				else
				{
				// The day unit is written differently for SQL Server and Jet. int.Parse restricts
				// the value to an integer. The value must also be one of the seetopic options.
				temp+=" and DateDiff("+(@var.IsSQLServer?"day":"'d'")+",writetime,'"+System.DateTime.Now+"')<"+int.Parse(_seetopicString);
				seetopic.Items.FindByValue(_seetopicString).Selected=true;
				}
			}
			else if (_seetopic=="all")
			{
				if(_isview=="")
				topicnum=bi.Topic_T;
				
				xx.SetCookie_UserConfig("seetopic","all");
			}
			else
			{
			temp+=" and DateDiff("+(@var.IsSQLServer?"day":"'d'")+",writetime,'"+System.DateTime.Now+"')<"+int.Parse(_seetopic);
			seetopic.Items.FindByValue(_seetopic).Selected=true;

			xx.SetCookie_UserConfig("seetopic",_seetopic);
			}
	
			int _boardpagesize=bv.BoardPageSize;
			
			
			//连接
			OleDbConnection dbConn=new OleDbConnection(@var.ng_conn);
			dbConn.Open();

			//计算页数
			if(topicnum==-1)
			{
				// OleDb parameters are positional, so this single "?" takes the isdeleted value.
				// True lists the recycle bin.
				OleDbCommand dbComm=new OleDbCommand("select count(id) as co from [ng_topic] where [forumid]="+_forum+" and [isdeleted]=?"+temp,dbConn);
				dbComm.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
				dbComm.Parameters["isdeleted"].Value=(_isview=="isdelete");
				topicnum=(int)dbComm.ExecuteScalar();
			}
			// This is the ceiling of topicnum/size, since integer division already floors. For
			// example, 45 topics at 20 per page give 2+1 = 3. Zero topics give 0 pages, which is
			// why the clamp below tests totalpage>0.
			int totalpage = (int)Math.Floor((double)(topicnum/_boardpagesize))+((topicnum%_boardpagesize==0)?0:1);
			if(_forumpagenum<1)
			{
				_forumpagenum=1;
			}
			else if(totalpage>0 && _forumpagenum>totalpage)
			{
				_forumpagenum=totalpage;
			}

			DataSet myds =new DataSet();
			OleDbDataAdapter dadp=new OleDbDataAdapter();
			dadp.SelectCommand=new OleDbCommand();
			dadp.SelectCommand.Connection=dbConn;

			//小字报
			if(bv.open_note)
			{
				// Only notes written within the last 48 hours are read.
				dadp.SelectCommand.CommandText="select [id],[smsgtitle],[smsgwriter] from [ng_msg] where [smsgforum]="+_forum+" and DateDiff("+(@var.IsSQLServer?"hour":"'h'")+",smsgwritetime,'"+System.DateTime.Now+"')<48";
				dadp.Fill(myds,"smsg");
			}

			
			
			

			// Paging reads the first page*size rows, and Fill below skips all but the last page of
			// them. With page 3 and size 20, the query takes top 60, Fill skips 40 and keeps 20.
			// The page number must already be clamped at this point.
			dadp.SelectCommand.CommandText="select top "+(_forumpagenum*_boardpagesize)+" [id],[ng_title],[writer],[hits],[renum],[myface],[lastposter],[lastposttext],[lastposttime],[pollmore],[pollnum],[islock],[isgood],[upfileendname],[writetime],[sorttime] from [ng_topic] where [forumid]="+_forum+" and [isdeleted]=?"+temp+" order by [sorttime] desc";
			dadp.SelectCommand.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
			dadp.SelectCommand.Parameters["isdeleted"].Value=(_isview=="isdelete");
      
			//访问数据库
			dadp.Fill(myds,(_forumpagenum-1)*_boardpagesize,_boardpagesize,"topic");
			dadp.Dispose();

			//获取论坛标题连接
			myheader.MsgConn=dbConn;
			
			
			
			//设置已读
			if(isbbsuser && onlineaction=="readall")
			{
				// Marking all as read replaces LastRead, and the info is written back into the
				// session so later pages see it.
				info.LastRead=xx.readall(dbConn,info.UserName);
				Session["Board"]=info;
			}
      
			//连接关闭
			dbConn.Close();
			dbConn.Dispose();
			
			//链接操作
			i_addtopic.NavigateUrl="TopicAdd.aspx?forum="+_forum+"&forumpage="+_forumpagenum;
			if(bv.Open_Poll)
			{
				i_addpoll.NavigateUrl="TopicAdd.aspx?action=poll&forum="+_forum+"&forumpage="+_forumpagenum;
			}
			else
			{
				i_addpoll.Visible=false;
			}
			

			//小字报操作
			if(bv.open_note)
			{
				i_addxzb.NavigateUrl="TopMessAdd.aspx?forum="+_forum+"&forumpage="+_forumpagenum;

				// The "smsg" table exists only when open_note is set, the same flag that guarded
				// its fill.
				int smsgcount=myds.Tables["smsg"].Rows.Count;
				if(smsgcount==0)
				{
					showxzb.Visible=false;
				}
				else
				{
					Random r=new Random();
					// The upper bound of Next is exclusive, so any loaded note can be picked.
					DataRow drb=myds.Tables["smsg"].Rows[r.Next(0,smsgcount)];
					string smsgwriter=Server.HtmlEncode(drb["smsgwriter"].ToString());
					showxzb.Text+= " <a href=\"javascript:w('TopMess.aspx?forum="+_forum+"&id="+drb["id"]+"','smsg','height=320,width=420')\"><b>"+Server.HtmlEncode(xx.CutString(drb["smsgtitle"].ToString(),20,16)).Replace(" ","&nbsp;")+"</b></a> (<a href=\"UserInfo.aspx?name="+smsgwriter+"\"target=_blank\">"+smsgwriter+"</a>)";
				}
			}
			else
			{
				i_addxzb.Visible=false;
				showxzb.Visible=false;
			}

			#region 帖子列表生成
			
            int titleshow=bv.BoardTitleShow;
			int topicpagesize=bv.TopicPageSize;
			System.Text.StringBuilder htmlstr=new System.Text.StringBuilder("<table class=\"i_table\" cellspacing=\"1\" cellpadding=\"0\" align=\"center\" border=\"0\">\r\n<tr class=\"i_tabletitle\">\r\n<td align=\"center\" width=\"40\"><b>状态</b></td>\r\n<td align=\"center\"><b>主 题</b></td>\r\n<td align=\"center\" width=\"120\"><b>作 者</b></td>\r\n<td align=\"center\" width=\"60\"><b>回复</b></td>\r\n<td align=\"center\" width=\"60\"><b>浏览</b></td>\r\n<td align=\"center\" width=\"120\"><b>最后更新</b></td>\r\n"+(isjzormr?"<td align=\"center\" width=\"40\"><b>管理</b></td>":"")+"</tr>");
			htmlstr.Append("<form action=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"\" method=\"post\" name=\"forums\">");
			foreach(DataRow dr in myds.Tables["topic"].Rows)
			{ 
				string _id=dr["id"].ToString();
				string nowtopicwriter=Server.HtmlEncode(dr["writer"].ToString());
				// This counts the first post plus replies. Displays subtract 1 to show the reply
				// count.
				int _topicnum=(int)dr["renum"] + 1;
                
				htmlstr.Append("<tr height=\"40\">\r\n<td align=\"center\" class=\"i_forum_color1\">\r\n<a target=\"_blank\" href=\"Topics.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"\" class=\"i_");
				bool islock=(bool)dr["islock"];

				bool _isvotetopic;
				bool _istoptopic;

				int _topicpage;
				// This finds the page holding the last post and its position there, for the "#f"
				// anchor. With 25 posts and 10 per page the result is page 3, position 5. With 30
				// posts it is page 3, position 10, because a zero remainder means a full last
				// page.
				int _remain=_topicnum%topicpagesize;
				if(_remain==0)
				{
					_topicpage=(int)Math.Floor((double)(_topicnum/topicpagesize));
					_remain=topicpagesize;
				}
				else
				{
					_topicpage=(int)Math.Floor((double)(_topicnum/topicpagesize))+1;
				}

				// Topics whose sorttime starts with a four-digit year above 5000 are pinned. They
				// also sort first under the descending sorttime order used above.
				if(int.Parse(dr["sorttime"].ToString().Substring(0,4))>5000)
				{
					_istoptopic=true;
					htmlstr.Append("topiclocktop");
					_isvotetopic=(int)dr["pollmore"]!=0;
				}
				else if((int)dr["pollmore"]==0)
				{
					_istoptopic=false;
					_isvotetopic=false;
					if(islock)
					{
						htmlstr.Append("topiclocked");
					}
					else if(isbbsuser)
					{
						if((DateTime)dr["lastposttime"]>info.LastRead)
							htmlstr.Append(((int)dr["renum"]>15)? "topichot":"topicnew");
						else
							htmlstr.Append(((int)dr["renum"]>15)? "topichotnonew":"topicnonew");
					}
					else
					{
						htmlstr.Append("topicnonew");
					}
				}
				else
				{
					_istoptopic=false;
					_isvotetopic=true;
					if(islock)
					{
						htmlstr.Append("votelocked");
					}
					else if(isbbsuser && (int)dr["renum"]>15)
					{
						htmlstr.Append("votehot");
					}
					else
					{
						htmlstr.Append("vote");
					}
				}

				string title = dr["ng_title"].ToString();
				htmlstr.Append("\"></a></td>\r\n<td class=\"i_forum_color2\" onmouseover=\"this.className='i_forum_color1'\" onmouseout=\"this.className='i_forum_color2'\">\r\n&nbsp;<img ipop=\"心情\" src=\"../images/posticons/"+Server.HtmlEncode(dr["myface"].ToString())+"\" style=\""+@var.ng_emotestyle+"\" />&nbsp;"+this.getfileico(_isvotetopic,dr["upfileendname"].ToString())+"<a language=\"javascript\" onclick=\"a(this)\" ipop=\""+Server.HtmlEncode(title).Replace(" ","&nbsp;")+"{&br}发布时间："+((DateTime)dr["writetime"]).AddHours(timespan)+"{&br}最后回复："+Server.HtmlEncode(dr["lastposttext"].ToString())+"\" href=\"Topics.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"\">"+Server.HtmlEncode(xx.CutString(title,titleshow+4,titleshow)).Replace(" ","&nbsp;")+"</a>");

	
				
				bool isgood=(bool)dr["isgood"];
				if(isgood)
					htmlstr.Append("&nbsp;<span class=\"i_goodtopic\" ipop=\"此帖子为精华帖子\"></span>");

				if(_topicpage>1)
				{
					htmlstr.Append("&nbsp;&nbsp;&nbsp;&nbsp;[第 ");
					
					// Up to 10 pages are all linked. Otherwise pages 1–4, dots, then the last four
					// are linked, so 12 pages give 1 2 3 4 . . 9 10 11 12.
					if(_topicpage<11)
					{
						for(int j=1;j<=_topicpage;j++)
						{
							htmlstr.Append("<a href=\"Topics.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+"&topicpage="+j+_viewstr+"\" class=\"i_pluscolor\">"+j+"</a> ");
						}
					}
					else
					{
						for(int j=1;j<5;j++)
						{
							htmlstr.Append("<a href=\"Topics.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+"&topicpage="+j+_viewstr+"\" class=\"i_pluscolor\">"+j+"</a> ");
						}
						htmlstr.Append(". . ");
						for(int j=(_topicpage-3);j<=_topicpage;j++)
						{
							htmlstr.Append("<a href=\"Topics.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+"&topicpage="+j+_viewstr+"\" class=\"i_pluscolor\">"+j+"</a> ");
						}
					}

					htmlstr.Append("页]");
				}

				//删除管理
				if(isjzormr)
				{
					if(_isview=="isdelete")
					{
						htmlstr.Append("<div align=\"right\" class=\"i_forum_managemenu\"><a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=unrec\">还原主题</a>|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=delete\">删除主题</a></div>");
					}
					else
					{
						if(_istoptopic)
						{
							htmlstr.Append("<div align=\"right\" class=\"i_forum_managemenu\"><a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=untop\">消顶</a>");
						}
						else
						{
							htmlstr.Append("<div align=\"right\" class=\"i_forum_managemenu\"><a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=top\">置顶</a>");
						}
						if(isgood)
						{
							htmlstr.Append("|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=ungood\">消精</a>");
						}
						else
						{
							htmlstr.Append("|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=good\">精华</a>");
						}
						htmlstr.Append("|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=tttt\">提升</a>");
						if(islock)
						{
							htmlstr.Append("|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=unlock\">解锁</a>");
						}
						else
						{
							htmlstr.Append("|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=lock\">锁定</a>");
						}
						htmlstr.Append("|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=move\">移动</a>|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=rec\">回收</a>|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=delete\">删除</a>|<a href=\"TopicAdmin.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+_viewstr+"&action=recount\">修复</a>&nbsp;</div>");
					}
				}
				
				
				htmlstr.Append("</td><td align=\"center\" class=\"i_forum_color1\"  width=\"120\"><a ipop=\"查看&quot;"+nowtopicwriter+"&quot;的资料\" href=\"UserInfo.aspx?name="+nowtopicwriter+"\"target=_blank\">"+nowtopicwriter+"</a><br>"+((DateTime)dr["writetime"]).AddHours(timespan)+"</td>");

				//投票主题
				if(_isvotetopic)
				{
					// Poll topics show the vote count across the reply and hit columns.
					htmlstr.Append("<td align=\"center\" colspan=\"2\" class=\"i_forum_color2\">共 "+dr["pollnum"]+" 票</td>");
				}
				else
				{
					htmlstr.Append("<td align=\"center\" class=\"i_forum_color2\">"+(_topicnum-1)+"</td><td align=\"center\" class=\"i_forum_color2\">"+dr["hits"]+"</td>");
				}

				htmlstr.Append("<td class=\"i_forum_color1\" align=\"right\">&nbsp;<a href=\"Topics.aspx?forum="+_forum+"&forumpage="+_forumpagenum+"&topic="+_id+"&topicpage="+_topicpage+_viewstr+"#f"+_remain+"\">"+((DateTime)dr["lastposttime"]).AddHours(timespan)+"</a><br>By:");
				string lastposter=Server.HtmlEncode(dr["lastposter"].ToString());
				// With no last poster, the author is shown instead.
				if(lastposter=="") 
					htmlstr.Append(""+nowtopicwriter+""); 
				else 
					htmlstr.Append("<a ipop=\"查看&quot;"+lastposter+"&quot;的资料\" href=\"UserInfo.aspx?name="+lastposter+"\"target=_blank\">"+lastposter+"</a>");
				htmlstr.Append("&nbsp;</td>");

				// The checkbox column exists only for managers, matching the header cell added in
				// the first row.
				if(isjzormr) 
					htmlstr.Append("<td class=\"i_forum_color2\" align=\"center\"><input type=\"checkbox\" name=\"topic\" value=\""+_id+"\"></td>");

				htmlstr.Append("</tr>");
                
								
			}
			myds.Dispose();

			
			htmlstr.Append("<table align=\"center\" border=\"0\" cellpadding=\"2\" style=\"border-collapse: collapse\" class=\"i_hidetable\">");
			if(isjzormr)
			{
				htmlstr.Append("<tr class=\"i_forum_color1\" height=\"30\"><td align=\"center\" colspan=\"2\">管理选项：<input type=\"radio\" name=\"action\" value=\"deleteall\" checked>删除&nbsp;<input type=\"radio\" name=\"action\" value=\"topall\">置顶&nbsp;");
				htmlstr.Append("<input type=\"radio\" name=\"action\" value=\"goodall\">精华&nbsp;<input type=\"radio\" name=\"action\" value=\"ttttall\">提升&nbsp;<input type=\"radio\" name=\"action\" value=\"moveall\">移动&nbsp;");
				htmlstr.Append("<input type=\"radio\" name=\"action\" value=\"lockall\">锁定&nbsp;<input type=\"radio\" name=\"action\" value=\"repireall\">修复&nbsp;<input type=\"radio\" name=\"action\" value=\"recyall\">回收&nbsp;");
				htmlstr.Append("<input onclick=\"CheckAll(this.form)\" type=\"button\" value=\"全选\"><input onclick=\"FanAll(this.form)\" type=\"button\" value=\"反选\"><input type=\"reset\" value=\"重置\">");
				htmlstr.Append("<input type=\"submit\" name=\"submit1\" value=\"提交\"></td></tr>");
			}
			htmlstr.Append("</form><tr><td>");

			if(totalpage<=1) 
				htmlstr.Append("本论坛只有一页&nbsp;");
			else 
				htmlstr.Append(xx.makepagelink("Forums.aspx?forum="+_forum+_viewstr+"&forumpage=",_boardpagesize,bv.BoardPageCount,totalpage,_forumpagenum)+"&nbsp;");

			if(_isview=="")
			{
				// The default view shows the cached board totals; the other views show the counted
				// topicnum.
				htmlstr.Append("[主题<b>"+bi.Topic_T+"</b>篇，帖子<b>"+(bi.Topic_B+bi.Topic_T)+"</b>篇]");
			}
			else
			{
				htmlstr.Append("[共有"+(_isview=="isgood"? "精华":"回收")+"主题<b>"+topicnum+"</b>篇]");
			}
			htmlstr.Append("</td>\r\n<td align=\"right\">\r\n<select language=\"javascript\" onchange=\"if(this.value!=''){location.href='Forums.aspx?forum='+this.value}\">\r\n<option value=\"\" selected>论坛跳转至...</option>"+@var.ng_jumpforum+"</select>\r\n</td>\r\n</tr>\r\n</table>");
			topiclist.Text=htmlstr.ToString();
			#endregion
} 
			#endregion
		}

		private string getfileico(bool ispoll,string v)
		{
			// Only non-poll topics with an attachment extension get an icon. Extensions absent
			// from ng_findicon use the generic icon.
			return ((!ispoll && v!="")? "<img ipop=\"该主题有一个"+Server.HtmlEncode(v)+"格式的附件\" src=\"../images/icon/"+((@var.ng_findicon.IndexOf(","+v.ToLower()+",")!=-1)?Server.HtmlEncode(v):"unknow")+".gif\" border=\"0\" style=\"width:16px;height:16px\" />":""); //图形图标化
		}

		/// <summary>
		/// HtmlEncode runs first, turning double quotes into &amp;quot;, so a value cannot end the
		/// script's quoted argument. Backslashes and line terminators, including U+2028 and U+2029,
		/// are then escaped so the string literal stays on one line.
		/// </summary>
		private string jsText(object v)
		{
			string s=Server.HtmlEncode(v==null? "":v.ToString());
			if(s==null) return "";
			return s.Replace("\\","\\\\").Replace("\r","\\r").Replace("\n","\\n").Replace("\u2028","\\u2028").Replace("\u2029","\\u2029");
		}
	}
}
