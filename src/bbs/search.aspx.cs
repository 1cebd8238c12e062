using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace bbs
{
	/// <summary>
	/// Search 的摘要说明。
	/// </summary>
	public class Search : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Literal forumslist;
		protected System.Web.UI.WebControls.Literal showpage;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.WebControls.DataGrid topiclist;
		private var.UserInfo info;
		protected int timespan;
		private int bts=var.systemvar.BoardTitleShow;
		private int headgrade;
		private bool logined;
		private inc bic=new inc();
		
		/// <summary>
		/// forum must be a key in var.ng_boardlist, or BoardName is read from null.
		/// </summary>
		protected string GetForumName( int forum )
		{
			return ((var.BoardInfo) var.ng_boardlist[forum]).BoardName;
		}

		protected string GetTitle( int forumid , int id , string ng_title )
		{
			var.BoardInfo currentboard=(var.BoardInfo) var.ng_boardlist[forumid];
			var.BoardVar boardvar=(currentboard.NewVar)?(var.BoardVar) var.ng_boardvar[forumid]:var.systemvar;
			// !logined is tested before info is used, because info stays null for guests. On a
			// 保密论坛 board, access needs grade 3 or above, or grade 2 as one of its managers, or a
			// listing in RightUser, or "|id|" in PassForum. Commas are wrapped around both sides,
			// so "ab" does not match "xab".
			if((boardvar.MustLogin && !logined)
				|| (currentboard.BoardType=="保密论坛"
				&& (!logined
				|| (headgrade<3 && (headgrade!=2 || ("," + currentboard.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1)
				&& ("," + currentboard.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1
				&& info.PassForum.IndexOf("|" + forumid + "|")==-1))))
				return "<u>尚未获得访问权限</u>";
			else
				return "<a href=\"Topics.aspx?forum=" + forumid + "&topic=" +id+ "\" ipop=\"" + Server.HtmlEncode(ng_title).Replace(" ","&nbsp;") + "\">" + Server.HtmlEncode(bic.CutString(ng_title,bts + 4,bts)).Replace(" ","&nbsp;") + "</a>";
		}

		protected string GetLastPoster( string name )
		{
			// A topic with no last poster shows dashes instead of a link.
			if(name=="")
				return "--------";
			else//用户名在这里编码，调用处不要再编码
				return "<a href=\"UserInfo.aspx?name=" + Server.UrlEncode(name) +"\" target=\"_blank\">" + Server.HtmlEncode(name) + "</a>";
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(Session["Board"]==null)
			{
				myheader.user="访客";
				timespan=var.ng_timespan;
				logined=false;
			}
			else
			{
				info=(var.UserInfo) Session["Board"];
				myheader.user=info.UserName;
				timespan=info.TimeSpan;
				logined=true;
			}
			headgrade=myheader.headgrade;

			string ng_currentskin=var.ng_defaultskin;
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(ng_currentskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			myheader.logourl=var.ng_logo;
			myheader.ads=var.ng_ads_header;
			myfooter.ads=var.ng_ads_footer;

			//分页
			string spage=Request.QueryString["page"];
			int page;
			if(spage==null || spage=="")
				page=1;
			else
				page=int.Parse(spage);
			string hidetable;
			string forumid=Request.QueryString["forum"];
			if(forumid==null || forumid=="")
			{
				hidetable="";
				myheader.logolink="Board.aspx";
			}
			else
			{
				hidetable="<script language=\"javascript\" type=\"text/javascript\">document.Search.sforum.value = \"" + forumid  + "\";</script>"; 
				myheader.forum=int.Parse(forumid);
				myheader.logolink="Forums.aspx?forum=" + forumid;
			}
			
			//现在分析搜索类型
			string stype=Request.QueryString["stype"];
			// Any other stype, including none, shows the search form instead of results.
			if(stype!="topic" && stype!="writer")//未选择搜索类型
			{
				Table1.Visible=true;
				topiclist.Visible=false;
				forumslist.Text="<select name=\"sforum\"><option value=\"all\">所有论坛</option>" + var.ng_jumpforum + "</select>" + hidetable;
			}
			else
			{
				//得到主题关键字
				string keywords=Request.QueryString["keywords"];
				if(keywords==null)
				{
					// Transfer ends the request, so Trim is never reached with null.
					Server.Transfer("Errors.aspx?v=帖子搜索&msg=必须指定关键字");
				}
				keywords=keywords.Trim();
				if(keywords=="")
					Server.Transfer("Errors.aspx?v=帖子搜索&msg=必须指定关键字");

				//判断关键字（如果是按发帖人搜索的话）
				int keylen;
				if(stype=="writer")
				{
					// The messages treat one Chinese character as 2 in GetLength, so the limit of
					// 2 to 12 allows 1 to 6 Chinese characters.
					keylen=bic.GetLength(keywords);
					if(keylen<2)
						Server.Transfer("Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字太短，不能少于2个字符（1个汉字）");
					if(keylen>12)
						Server.Transfer("Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字太长，不能超过12个字符（6个汉字）");
					if(keywords.IndexOf("  ")!=-1)
						Server.Transfer("Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字中不允许使用连续空格");
					for(int i=0;i<keywords.Length;i++)
					{
						// Allowed characters are space, U+4E00 to U+9FA6, 0 to 9 (48 to 57), '@'
						// and A to Z (64 to 90), a to z (97 to 122), and '.' (46).
						int n=keywords[i];
						// 只允许输入中英数字符点空格
						if(keywords[i]!=' ')
							if(n<0x4e00 || n>0x9fa6)
								if(n<48 || n>57)
									if(n<64 || n>90)
										if(n<97 || n>122)
											if(n!=46)
												Server.Transfer("Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字非法。只能使用中文、英文字母、数字、点号和不连续空格");
					}
				} 

				//分析数据库搜索条件
				//所需表名 t:ng_topic p:ng_post
				string ts=Request.QueryString["swriter"];
				string ps=Request.QueryString["stopic"];
				string relate="";
				string sqltrue;
				string datepart;
				// SQL Server stores booleans as bit 1 and names the DateDiff unit day. Access uses
				// True and 'd'.
				if(var.IsSQLServer)
				{
					sqltrue="1";
					datepart="day";
				}
				else
				{
					sqltrue="True";
					datepart="'d'";
				}
				string sortby="";
				string days=Request.QueryString["sdate"];
				if(days!=null && days!="" && days!="all")
				{
					relate=" and DateDiff(" + datepart + ", [ng_topic].[lastposttime], '" + DateTime.Now + "')<" + int.Parse(days).ToString();
				}

				sortby=Request.QueryString["skind"];
				//设置特殊分类特殊条件
				switch (sortby)
				{
					case "good":
						relate=relate + " and [ng_topic].[isgood]=" + sqltrue;
						break;
					case "poll":
						relate=relate + " and [ng_topic].[pollmore]<>0";
						break;
					case "lock":
						relate=relate + " and [ng_topic].[islock]=" + sqltrue;
						break;
					case "hot":
						// "hot" means more than 15 replies.
						relate=relate + " and [ng_topic].[renum]>15";
						break;
					case "locktop":
						// sorttime is compared as text against this fixed value.
						relate=relate + " and [ng_topic].[sorttime]>'50000000000000000'";
						break;
				}

				//得到要搜索的论坛
				string stForum=Request.QueryString["sforum"];
				int boardid;
				if(stForum!=null && stForum!="" && stForum!="all")
				{
					boardid=int.Parse(stForum);
					// An unknown board id is rejected before it reaches the query.
					if(!var.ng_boardlist.ContainsKey(boardid))
						Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
					relate=relate + " and [ng_topic].[forumid]=" + boardid;
				}

				//必须在最后将条件总结出来
				relate=relate + " and [ng_topic].[isdeleted]<>" + sqltrue + " order by [ng_topic].[sorttime] desc";
				//开始搜索
				DataSet ds=new DataSet();
				OleDbConnection myConnection=new OleDbConnection(var.ng_conn);
				myConnection.Open();
				OleDbDataAdapter myCommand=new OleDbDataAdapter();
				myCommand.SelectCommand=new OleDbCommand();
				myCommand.SelectCommand.Connection=myConnection;
				//按发帖人搜索
				if(stype=="writer")
				{
			        if(ts=="both")
					{
						// OleDb binds "?" by position, so parameters must be added in placeholder
						// order. The pattern "%,name,%" matches only whole names, which requires
						// relist to start and end with a comma.
						myCommand.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where ([writer]=? or [relist] like ?)" + relate;
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("writer",OleDbType.VarWChar ,12,"writer"));
						myCommand.SelectCommand.Parameters["writer"].Value=keywords;
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("relist",OleDbType.VarWChar ,16,"relist"));
						myCommand.SelectCommand.Parameters["relist"].Value="%," + keywords + ",%";
					}
			        else if(ts=="re")
					{
						myCommand.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where [relist] like ?" + relate;
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("relist",OleDbType.VarWChar ,16,"relist"));
						myCommand.SelectCommand.Parameters["relist"].Value="%," + keywords + ",%";
					}
					else
					{
						myCommand.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where [writer]=?" + relate;
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("writer",OleDbType.VarWChar ,12,"writer"));
						myCommand.SelectCommand.Parameters["writer"].Value=keywords;
					}
				}
				//按主题和内容搜索
				else
				{
			        if(ps=="both")
					{
						// The join gives one row per matching post, so distinct collapses these to
						// one row per topic. sorttime is selected because the ORDER BY needs it in
						// a distinct select list.
						myCommand.SelectCommand.CommandText="select distinct [ng_topic].[id],[ng_topic].[forumid],[ng_topic].[ng_title],[ng_topic].[writetime],[ng_topic].[writer],[ng_topic].[lastposttime],[ng_topic].[lastposter],[ng_topic].[sorttime] from [ng_post] inner join [ng_topic] on [ng_topic].[id]=[ng_post].[parentid] where ([ng_topic].[ng_title] like ? or [ng_post].[ng_subject] like ?)" + relate;
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("ng_title",OleDbType.VarWChar ,80,"ng_title"));
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("ng_subject",OleDbType.VarWChar ,0,"ng_subject"));
						myCommand.SelectCommand.Parameters["ng_title"].Value="%" + keywords + "%";
						myCommand.SelectCommand.Parameters["ng_subject"].Value="%" + keywords + "%";
					}
						//回复中搜索
			        else if(ps=="re")
					{
						myCommand.SelectCommand.CommandText="select distinct [ng_topic].[id],[ng_topic].[forumid],[ng_topic].[ng_title],[ng_topic].[writetime],[ng_topic].[writer],[ng_topic].[lastposttime],[ng_topic].[lastposter],[ng_topic].[sorttime] from [ng_post] inner join [ng_topic] on [ng_topic].[id]=[ng_post].[parentid] where [ng_post].[ng_subject] like ?" + relate;
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("ng_subject",OleDbType.VarWChar ,0,"ng_subject"));
						myCommand.SelectCommand.Parameters["ng_subject"].Value="%" + keywords + "%";
					}
						//只在主题中搜索
			        else
					{
						myCommand.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where [ng_title] like ?" + relate;
						myCommand.SelectCommand.Parameters.Add( new OleDbParameter("ng_title",OleDbType.VarWChar ,80,"ng_title"));
						myCommand.SelectCommand.Parameters["ng_title"].Value="%" + keywords + "%";
					}
				}
				myCommand.Fill(ds,"topic");
				myCommand.Dispose();
				myheader.MsgConn=myConnection;
				myConnection.Close();
				myConnection.Dispose();
				Table1.Visible=false;
			
				int allnum=ds.Tables["topic"].Rows.Count;
				// An empty result goes to the error page before any paging.
				if(allnum==0)
				{
					ds.Dispose();
					Server.Transfer("Errors.aspx?v=帖子搜索&msg=没有找到任何相匹配的帖子");
				}
				topiclist.Visible=true;
				//设置分页
				int listnum=var.systemvar.BoardPageSize;
				// allnum/listnum is already integer division, and one more page is added for any
				// remainder. For example, 45 rows at 20 per page gives 2 + 1 = 3 pages.
				int pagenum=(int) System.Math.Floor((double)(allnum/listnum)) + ((allnum%listnum==0)?0:1);
				if (page<1) 
					page=1; 
				else if (pagenum>0 && page>pagenum) 
					page=pagenum;

				//绑定数据
				topiclist.DataSource=ds.Tables["topic"].DefaultView ;
				topiclist.AllowPaging=true;
				topiclist.PageSize=listnum;
				// The page number is clamped to 1 through pagenum, and the grid index starts at 0.
				topiclist.CurrentPageIndex=page-1;
				topiclist.DataBind() ; 
				ds.Dispose();

				//分页和显示总数目
				StringBuilder sb=new StringBuilder("<table align=\"center\" border=\"0\" cellpadding=\"2\" class=\"i_hidetable\"><tr><td nowrap>");
				if(pagenum<=1)
					sb.Append("搜索结果只有一页");
				else
					sb.Append(bic.makepagelink("Search.aspx?keywords=" + Server.UrlEncode(keywords) + "&stype=" + stype + "&swriter=" + Server.UrlEncode(ts) + "&stopic=" + Server.UrlEncode(ps) + "&skind=" + Server.UrlEncode(sortby) + "&sdate=" + days + "&sforum=" + stForum + "&page=",listnum,var.systemvar.BoardPageCount,pagenum,page));
				sb.Append("&nbsp;[搜索结果：<b>" + allnum + "</b> 条记录]</td>");
				sb.Append("<td align=\"right\">\r\n<select language=\"javascript\" onchange=\"if(this.value!=''){location.href='Forums.aspx?forum='+this.value}\">\r\n<option value=\"\" selected>论坛跳转至...</option>" + var.ng_jumpforum + "</select>\r\n</td>\r\n</tr>\r\n</table>"); 
				showpage.Text=sb.ToString();
			}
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
