using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace bbs
{
	/// <summary>
	/// 查看新帖
	/// </summary>
	public class NewTopics : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.WebControls.Table showforums;

		/// <summary>
		/// Login is required, since LastRead and TimeSpan come from the session user.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Session["Board"] == null) Server.Transfer("Errors.aspx?p=false&v=查看新帖&msg=您必须先登录才能查看论坛新帖");
			inc myinc = new inc();
			myheader.logourl = var.ng_logo;
			var.UserInfo user = (var.UserInfo)Session["Board"];
			myinc.OnlineUp(false,user.UserName,"查看论坛新帖",-1,"查看新帖");
			myheader.user = user.UserName;
			myheader.ads = var.ng_ads_header;
			myfooter.ads = var.ng_ads_footer;
			string skin = var.ng_defaultskin;
			iecss.Text = "<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text = var.ng_boardname;

			// 获得新帖
			DataSet mydataset = new DataSet();
			OleDbConnection myconn = new OleDbConnection(var.ng_conn);
			myconn.Open();
			OleDbDataAdapter myadp = new OleDbDataAdapter();
			// One query fetches every undeleted topic updated after the user's LastRead for all
			// forums. It is filtered per forum below.
			myadp.SelectCommand = new OleDbCommand("select [id],[forumid],[ng_title],[lastposttime],[lastposter],[sorttime] from [ng_topic] where [isdeleted]<>? and [lastposttime]>?",myconn);
			myadp.SelectCommand.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
			myadp.SelectCommand.Parameters.Add(new OleDbParameter("lastposttime",OleDbType.VarWChar,20,"lastposttime"));
			myadp.SelectCommand.Parameters["isdeleted"].Value = true;
			myadp.SelectCommand.Parameters["lastposttime"].Value = user.LastRead;
			myadp.Fill(mydataset,"topic");
			myadp.Dispose();
			
			myheader.MsgConn = myconn;
			myconn.Close();
			myconn.Dispose();

			string kind = "";
			// ng_boardturn sets display order. A category row is added whenever KindBy differs
			// from the previous board, so boards of one category share a header only if they are
			// adjacent.
			foreach (int i in var.ng_boardturn)
			{
				var.BoardInfo board =(var.BoardInfo)var.ng_boardlist[i];
				if (board.KindBy != kind) 
				{
					TableRow kindrow = new TableRow();
					kindrow.CssClass = "i_catlogbar";
					TableCell kindcell= new TableCell();
					kindcell.ColumnSpan = 2;
					kindcell.Height = 30;
					kindcell.Text = "<b>"+board.BBSName+"</b>";
					kindrow.Cells.Add(kindcell);
					showforums.Rows.Add(kindrow);
					kind = board.KindBy;
				}
				TableRow rows = new TableRow();
				rows.CssClass = "i_all_color2";
				TableCell cell = new TableCell();
				cell.ColumnSpan = 2;
				cell.Height = 30;
				cell.Text = "<a href=\"Forums.aspx?forum="+i+"\">"+board.BoardName+"</a>";
				rows.Cells.Add(cell);
				showforums.Rows.Add(rows);
				// An empty LastPost_Url means the forum has no posts at all. This is kept apart
				// from having no posts since the last visit.
				if (board.LastPost_Url == "")
				{
					AddMsg("此论坛在还没有任何帖子");
				}
				else
				{
					// Newest first by sorttime.
					DataRow[] datarow = mydataset.Tables["topic"].Select("forumid="+i,"sorttime desc");
					if (datarow.Length == 0)
						AddMsg("此论坛在您最后一次离开后没有新帖子");
					else 
					{
						int topicnum = 0;
						foreach (DataRow tp in datarow) 
						{
							topicnum++;
							// The 16th topic is not drawn. It triggers the "more" link instead, so
							// the link appears only when there are more than 15.
							if (topicnum > 15)
							{
								AddMsg("最多显示15帖，更多帖子请<a href=\"Forums.aspx?forum="+i+"\">进入该论坛</a>直接查看");
								break;
							}
							TableRow tprow = new TableRow();
							tprow.CssClass = "i_all_color1";
							TableCell tptitle = new TableCell();
							tptitle.Width = Unit.Parse("50%");
							tptitle.Height = 30;
							tptitle.Text = "<a href=\"Topics.aspx?forum="+i+"&forumpage=1&topic="+tp["id"]+"\">"+tp["ng_title"].ToString()+"</a>";
							tprow.Cells.Add(tptitle);
							TableCell tptime = new TableCell();
							tptime.Width = Unit.Parse("50%");
							if (tp["lastposter"].ToString() == "")
								tptime.Text = "最后更新："+((DateTime)tp["lastposttime"]).AddHours(user.TimeSpan).ToString("yyyy-MM-dd HH:mm")+" | 最后回复：--------";
							else
								tptime.Text = "最后更新："+((DateTime)tp["lastposttime"]).AddHours(user.TimeSpan).ToString("yyyy-MM-dd HH:mm")+" | 最后回复：<a href=\"UserInfo.aspx?name="+tp["lastposter"]+"\"target=_blank\">"+tp["lastposter"]+"</a>";
							tprow.Cells.Add(tptime);
							showforums.Rows.Add(tprow);
						}
					}
				}
			}
			mydataset.Dispose();
		}

		/// <summary>
		/// Adds a centered row spanning both columns. msg is inserted as HTML, so callers may pass
		/// links.
		/// </summary>
		private void AddMsg(string msg)
		{
			TableRow newrow = new TableRow();
			newrow.CssClass = "i_all_color1";
			TableCell newcell = new TableCell();
			newcell.ColumnSpan = 2;
			newcell.Height = 30;
			newcell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
			newcell.Text = msg;
			newrow.Cells.Add(newcell);
			showforums.Rows.Add(newrow);		
		}

		#region Web Form Designer generated code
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
