using System;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// Polls 的摘要说明。
	/// </summary>
	public class Polls : System.Web.UI.Page
	{
	    protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Literal pollokname;
		protected System.Web.UI.WebControls.Literal retopiclink;
		protected Header myheader;
		protected Footer myfooter;

		/// <summary>
		/// Records one vote. Every early exit goes through Server.Transfer, which ends the request,
		/// so the steps after it do not run.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//检查输入数据的合法性
			int forum=int.Parse(Request.Form["forumid"]);
			if(!var.ng_boardlist.ContainsKey(forum))
			{
				Server.Transfer("Errors.aspx?v=参与投票&msg=此论坛不存在");
			}
			if(Session["Board"]==null)
			{
				Server.Transfer("Errors.aspx?v=参与投票&msg=您必须先登录才能参与投票&forum="+forum);
			}

			string forumpage=Server.UrlEncode(Request.Form["forumpage"]);	/*保存当前页码*/
			int topic=int.Parse(Request.Form["pollid"]);	/*取得选中的.Id的值*/
			string mypoll=Request.Form["mypoll"];	/*取得选中的.Id的值*/
			if(mypoll==null || mypoll=="")
			{
				Server.Transfer("Errors.aspx?v=参与投票&msg=请至少选择一个选项&forum="+forum);
			}			
			var.BoardInfo binfo=(var.BoardInfo)var.ng_boardlist[forum];

			//检查被保密论坛是否匹配
			var.UserInfo myinfo=(var.UserInfo)Session["Board"];
			string username=myinfo.UserName;
			myheader.user=username;

			
			// In a hidden forum a viewer below grade 3 needs one of these: grade 2 and a place in
			// the manager list, a place in RightUser, or "|forum|" in PassForum. Lists are wrapped
			// in commas and lowercased, so only a whole name matches, without regard to case.
			if(binfo.BoardType=="保密论坛" && myheader.headgrade<3)
			{
				if(!(myheader.headgrade==2 && ("," + binfo.Manager.ToLower() + ",").IndexOf("," + username.ToLower() + ",")!=-1))
				{
					if(!(("," + binfo.RightUser.ToLower() + ",").IndexOf("," + username.ToLower() + ",")!=-1 || myinfo.PassForum.IndexOf("|"+forum+"|")!=-1))
					{
						Server.Transfer("LoginSafe.aspx?forum="+forum);
					}
				}
			}

			//数据库连接数据库为未打开状态
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			
			//检查投票是否存在
			OleDbCommand ocmd=new OleDbCommand("select [ng_title],[renum],[upfileendname],[polltext],[pollmore],[pollnum],[sorttime] from [ng_topic] where [forumid]="+forum+" and [isdeleted]<>? and [id]="+topic+" and [pollmore]<>0",conn);
			// Passing true here excludes topics flagged deleted, and pollmore<>0 limits the match
			// to topics that are polls.
			ocmd.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
			ocmd.Parameters["isdeleted"].Value=true;
			OleDbDataReader read=ocmd.ExecuteReader();
			if(!read.Read())
			{
				read.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=参与投票&msg=此投票不存在，可能已经被删除&forum="+forum);
			}
			string mtitle=Server.HtmlEncode(read["ng_title"].ToString()).Replace(" ","&nbsp;");
			int pollnum=(int)read["pollnum"];
			// The +1 counts the opening post, so the page count below covers the whole thread.
			int renum=(int)read["renum"]+1;
			bool upfileendname=bool.Parse(read["upfileendname"].ToString());
			string polltext=read["polltext"].ToString();
			int pollmore=(int)read["pollmore"];

			DateTime dt=DateTime.Now;
			inc bic = new inc();
			string mysorttime;
			// If the stored sorttime's first four digits exceed 5000, the new stamp keeps that
			// offset by writing the current year plus 4000.
			if(int.Parse(read["sorttime"].ToString().Substring(0,4))>5000)
			{
				mysorttime=""+(dt.Year+4000)+dt.ToString("MMddHHmmss")+bic.FormatMillSec(dt.Millisecond);
			}
			else
			{
				mysorttime=dt.ToString("yyyyMMddHHmmss")+bic.FormatMillSec(dt.Millisecond);
			}
			read.Close();

			// mypoll is the comma-joined list of checked option indexes. Its length is capped by
			// pollmore.
			if(mypoll.Split(',').Length>pollmore)
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=参与投票&msg=此投票最多只允许同时选择 "+pollmore+" 项&forum="+forum);
			}

			// Each line of polltext is one option with three tab-separated fields: label, count,
			// and a voter list that begins and ends with a comma.
			string[] spolltext=polltext.Replace("\r","").Split('\n');

			string username2=","+username+",";
			string ppolltext="";
			// polli advances on blank lines too, so option indexes match line positions. Blank
			// lines are left out of the rewritten text.
			int polli=0;
			mypoll=","+mypoll+",";
			foreach (string ps in spolltext)
			{
				if(ps!="")
				{
					string[] pss=ps.Split('\t');
					// A line that already holds the user's name rejects the whole vote, so each
					// user votes once per poll.
					if(pss[2].IndexOf(username2)!=-1)
					{
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=参与投票&msg=此投票您已经投过票了&forum="+forum);
					}
					if(mypoll.IndexOf(","+polli+",")==-1)
					{
						ppolltext=ppolltext+ps+"\r\n";
					}
					else
					{
						// pollnum rises once per chosen option, so it counts selections, not
						// voters.
						ppolltext=ppolltext+pss[0]+"\t"+(int.Parse(pss[1])+1)+"\t"+pss[2]+username+",\r\n";
						pollnum++;
					}
				}
				polli++;
			}
			
			ocmd.Parameters.Clear();
			ocmd.CommandText="update [ng_topic] set [pollnum]="+pollnum+",[polltext]=?,[sorttime]='"+mysorttime+"' where [id]="+topic;
			ocmd.Parameters.Add(new OleDbParameter("polltext",OleDbType.VarWChar,0,"polltext"));
			ocmd.Parameters["polltext"].Value=ppolltext;
			// Any result other than exactly one updated row is treated as a failed vote.
			if(ocmd.ExecuteNonQuery()!=1)
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=参与投票&msg=没有成功更新数据库，投票失败&forum="+forum);
			}
			
			//已经完成数据库创建且打开
			myheader.MsgConn = conn;

			conn.Close();
			conn.Dispose();

			// A board with NewVar uses its own settings; otherwise the system-wide ones apply.
			var.BoardVar bvar=binfo.NewVar ? (var.BoardVar)var.ng_boardvar[forum]:var.systemvar;

			string defskin=var.ng_skins.Contains(binfo.Skin)?binfo.Skin:var.ng_defaultskin;
			//输出HEADER
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(defskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			myheader.forum=forum;
			myheader.logourl=binfo.Logo;
			myheader.logolink="Forums.aspx?forum="+forum;
			myheader.info=binfo.BoardName+"|Forums.aspx?forum="+forum+"|"+forumpage;
			myheader.moreinfo=mtitle;
			myheader.ads=binfo.Ads_Header;
			myfooter.ads=binfo.Ads_Footer;

			int TopicPageSize=bvar.TopicPageSize;
			int TopicPageCount=(int)(Math.Floor((double)(renum/TopicPageSize)))+((renum%TopicPageSize==0)?0:1);

			//返回链接部分

			string showpage;
			if(TopicPageCount>1)
			{
				showpage="&nbsp;&nbsp;[第 ";
				for(int i=1;i<=TopicPageCount;i++)
				{
					showpage+="<a href=\"Topics.aspx?forum="+forum+"&forumpage="+forumpage+"&topic="+topic+"&topicpage="+i+"\" class=\"i_pluscolor\">"+i+"</a> ";
				}
				showpage+="页]";
			}
			else
			{
				showpage="";
			}
			
			retopiclink.Text="<a id=\"backtopiclink\" href=\"Topics.aspx?forum="+forum+"&forumpage="+forumpage+"&topic="+topic+"\">返回此投票</a>&nbsp;&nbsp;[<a href=\"Topics.aspx?forum="+forum+"&forumpage="+forumpage+"&topic="+topic+"&topicpage="+Server.UrlEncode(Request.Form["pollpage"])+"\">来访位置</a>]"+showpage
				+"</li><li><a id=\"backforumlink\" href=\"Forums.aspx?forum="+forum+"\">返回来访论坛</a>&nbsp;&nbsp;[<a href=\"Forums.aspx?forum="+forum+"&forumpage="+forumpage+"\">来访位置</a>]";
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
