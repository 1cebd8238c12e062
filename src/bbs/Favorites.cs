using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Text;
namespace bbs {
	/// <summary>
	/// Lists, adds and removes topic ids in the user's favlist column in ng_user, stored as
	/// comma-separated text.
	/// </summary>
	public class Favorites : Page {
		protected DataGrid favdata;
		protected Table Table1;
		protected Literal showpage;
		protected Literal iecss;
		protected Literal ietitle;
		protected Literal addokname;
		protected Literal returnlink;
		protected Header myheader;
		protected Footer myfooter;
		protected int timespan;
		protected inc bic=new inc();
		protected int bts=var.systemvar.BoardTitleShow;
		private int forum=-1;
		private void Page_Load(object sender, System.EventArgs e) {
			// st() calls Server.Transfer, which ends the current request, so nothing below runs
			// for a guest.
			if (Session["Board"]==null) {
				st("您必须先登录才能查看个人收藏夹");
			}
			string action=Request.QueryString["action"];
			string topic="";
			if (action!="delete" && action!="add") {
				action="";
			}
			else {
				// The topic is parsed to int and back, so topic holds only an integer's text,
				// which is later joined into SQL. Non-numeric input throws here.
				int ntopic=int.Parse(Request.QueryString["topic"]);
				topic=ntopic.ToString();
			}
			// This local shadows the field. this.forum stays -1 until it is set below, so st()
			// calls before then omit the forum.
			string forum=Request.QueryString["forum"];
			string v=Request.QueryString["page"];
			int page,boardpagesize,boardpagecount;
			string skin;
			if (v==null || v=="") {
				page=1;
			}
			else {
				page=int.Parse(v);
			}
			//先取得用户名
			var.UserInfo userinfo=(var.UserInfo)Session["Board"];
			string username=userinfo.UserName;
			myheader.user=username;
			int userlevel=myheader.headgrade;
			timespan=userinfo.TimeSpan;
			if (forum==null || forum=="") {//不分版面查看收藏时
				boardpagesize=var.systemvar.BoardPageSize;
				boardpagecount=var.systemvar.BoardPageCount;
				this.forum=-1;
				v="";
				skin=var.ng_defaultskin;
				myheader.logourl=var.ng_logo;
				myheader.logolink="Board.aspx";
				myheader.info="个人收藏";
				myheader.ads=var.ng_ads_header;
				myfooter.ads=var.ng_ads_footer;
				ietitle.Text=var.ng_boardname;
			}
			else {//按版面查看收藏时
				this.forum=int.Parse(forum);
				if (!var.ng_boardlist.ContainsKey(this.forum)) {
					Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
				}
				var.BoardInfo boardinfo=(var.BoardInfo)var.ng_boardlist[this.forum];
				myheader.forum=this.forum;
				myheader.logourl=boardinfo.Logo;
				myheader.logolink="Forums.aspx?forum="+this.forum;
				myheader.info=boardinfo.BoardName+"|Forums.aspx?forum="+this.forum;
				myheader.moreinfo="个人收藏";
				myheader.ads=boardinfo.Ads_Header;
				myfooter.ads=boardinfo.Ads_Footer;
				ietitle.Text=var.ng_boardname+" - "+boardinfo.BoardName;
				skin=var.ng_skins.Contains(boardinfo.Skin)?boardinfo.Skin:var.ng_defaultskin;
				// v is reused as a SQL fragment that limits the listing query to this board.
				v=" [forumid]="+this.forum+" and";
				var.BoardVar boardvar=boardinfo.NewVar?(var.BoardVar)var.ng_boardvar[this.forum]:var.systemvar;
				boardpagesize=boardvar.BoardPageSize;
				boardpagecount=boardvar.BoardPageCount;
				favdata.Columns[2].Visible=false;
			}
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand();
			cmd.Connection=conn;
			cmd.CommandText="select [favlist] from [ng_user] where [username]=?";
			cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			cmd.Parameters["username"].Value=username;
			OleDbDataReader dr=cmd.ExecuteReader();
			if (!dr.Read()) {
				dr.Close();
				conn.Close();
				conn.Dispose();
                st("用户名未找到");
			}
			string favlist=dr["favlist"].ToString();
			dr.Close();
			if (action=="add") {//加入收藏夹
				cmd.Parameters.Clear();
				//检测是否存在该帖子
				cmd.CommandText="select [id] from [ng_topic] where [forumid]="+this.forum+" and [isdeleted]<>? and [id]="+topic;
				cmd.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
				cmd.Parameters["isdeleted"].Value=true;
				dr=cmd.ExecuteReader();
				if (!dr.Read()) {
					dr.Close();
					conn.Close();
					conn.Dispose();
					st("不存在该帖子");
				}
				dr.Close();
				cmd.Parameters.Clear();
				cmd.CommandText="update [ng_user] set [favlist]=? where [username]=?";
				cmd.Parameters.Add(new OleDbParameter("favlist",OleDbType.VarWChar,0,"favlist"));
				cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				if (favlist==null || favlist=="") {
					cmd.Parameters["favlist"].Value=topic;
				}
				else {
					// Commas wrap both sides so that "12" does not match inside "112". With
					// favlist "3,112", topic 12 is appended, while an id already present leaves
					// the list unchanged.
					cmd.Parameters["favlist"].Value=(","+favlist+",").IndexOf(","+topic+",")==-1?favlist+","+topic:favlist;
				}
				cmd.Parameters["username"].Value=username;
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();
				favdata.Visible=false;
				Table1.Visible=true;
				addokname.Text=username+"，已经成功收藏此帖子";
				if (this.forum==-1) {
					returnlink.Text="<a href=\"Board.aspx\">返回论坛首页</a></li><li><a href=\"Favorites.aspx\" id=\"backforumlink\">返回收藏夹</a></li><li><a href=\"javascript:window.close()\">关闭窗口</a>";
				}
				else {
					returnlink.Text="<a href=\"Forums.aspx?forum=" + this.forum + "\">返回来访论坛</a></li><li><a href=\"Favorites.aspx?forum=" + this.forum + "\" id=\"backforumlink\">返回来访论坛的收藏夹</a></li><li><a href=\"Board.aspx\">返回论坛首页</a></li><li><a href=\"javascript:window.close()\">关闭窗口</a>";
				}
			}
			else {
				if (favlist==null || favlist=="") {
					conn.Close();
					conn.Dispose();
					showpage.Text="<div align=\"center\">目前还没有收藏任何帖子</div>";
					Table1.Visible=false;
				}
				else if (action=="delete") {
					// Wrapping in commas lets every id, including the first and last, match as
					// ",id,".
					favlist="," + favlist + ",";
					if (favlist.IndexOf(","+topic+",")==-1) {
						conn.Close();
						conn.Dispose();
						st("您并没有收藏此帖子");
					}
					// For "3,12,40", deleting 12 gives ",3,12,40," → ",3,40,". Deleting the only
					// id leaves ",".
					favlist=favlist.Replace(","+topic+",",",");
					if (favlist==",") {
						favlist="";
					}
					else {
						// Strips the outer commas: ",3,40," becomes "3,40".
						favlist=favlist.Substring(1,favlist.Length-2);
					}
					cmd.Parameters.Clear();
					cmd.CommandText="update [ng_user] set [favlist]=? where [username]=?";
					cmd.Parameters.Add(new OleDbParameter("favlist",OleDbType.VarWChar,0,"favlist"));
					cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
					cmd.Parameters["favlist"].Value=favlist;
					cmd.Parameters["username"].Value=username;
					cmd.ExecuteNonQuery();
					conn.Close();
					conn.Dispose();
					favdata.Visible=false;
					Table1.Visible=true;
					addokname.Text=username+"，已经成功删除收藏的帖子";
					if (this.forum==-1) {
						returnlink.Text="<a href=\"Board.aspx\">返回论坛首页</a></li><li><a href=\"Favorites.aspx\" id=\"backforumlink\">返回收藏夹</a></li><li><a href=\"javascript:window.close()\">关闭窗口</a>";
					}
					else {
						returnlink.Text="<a href=\"Forums.aspx?forum=" + this.forum + "\">返回来访论坛</a></li><li><a href=\"Favorites.aspx?forum=" + this.forum + "\" id=\"backforumlink\">返回来访论坛的收藏夹</a></li><li><a href=\"Board.aspx\">返回论坛首页</a></li><li><a href=\"javascript:window.close()\">关闭窗口</a>";
					}
				}
				else {
					DataSet ds=new DataSet();
					OleDbDataAdapter da=new OleDbDataAdapter();
					da.SelectCommand=new OleDbCommand();
					da.SelectCommand.Connection=conn;
					// favlist goes straight into the IN list, so it must stay a comma-separated
					// list of integers, as the add path writes it.
					da.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writer],[lastposter],[lastposttime],[writetime] from [ng_topic] where" + v + " [isdeleted]<>? and [id] in ("+favlist+") order by [sorttime] desc";
					da.SelectCommand.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
					da.SelectCommand.Parameters["isdeleted"].Value=true;
					da.Fill(ds,"topic");
					da.Dispose();
					conn.Close();
					conn.Dispose();
					int totalrec=ds.Tables["topic"].Rows.Count;
					if (totalrec==0) {
						ds.Dispose();
						showpage.Text="<div align=\"center\">目前还没有收藏任何帖子</div>";
					}
					else {
						// Integer division already floors, and one page is added for any
						// remainder: 25 rows with size 10 give 2+1=3. boardpagesize must be above
						// zero.
						int mypagecount=(int)Math.Floor((double)(totalrec/boardpagesize))+((totalrec%boardpagesize==0)?0:1);//计算的我的总页数
						if (page<1) {
							page=1;
						}
						else if (mypagecount>0 && page>mypagecount) {
							page=mypagecount;
						}
						favdata.Visible=true;
						Table1.Visible=false;
						favdata.DataSource=ds.Tables["topic"].DefaultView;
						favdata.AllowPaging=true;
						favdata.PageSize=boardpagesize;
						favdata.CurrentPageIndex=page-1;
						favdata.DataBind();
						ds.Dispose();
						StringBuilder pagelink=new StringBuilder("<table align=\"center\" border=\"0\" cellpadding=\"2\" style=\"border-collapse: collapse\" class=\"i_hidetable\"><tr><td>");
						if (mypagecount<=1) {
							pagelink.Append("收藏夹只有一页");
						}
						else if (this.forum==-1) {
							pagelink.Append(bic.makepagelink("Favorites.aspx?page=",boardpagesize,boardpagecount,mypagecount,page));
						}
						else {
							pagelink.Append(bic.makepagelink("Favorites.aspx?forum="+this.forum+"&page=",boardpagesize,boardpagecount,mypagecount,page));
						}
						pagelink.Append("</td></tr></table>");
						showpage.Text=pagelink.ToString();
					}
				}
				myheader.txt2="<select onchange=\"if (this.value=='all'){location.href='Favorites.aspx'}else if(this.value!=''){location.href='Favorites.aspx?forum='+this.value}\">\r\n"+
					"<option value=\"\">选择要查看的收藏夹范围</option>\r\n<option value=\"all\">所有论坛</option>\r\n"+var.ng_jumpforum+"</select>";
			}
			if (userlevel==-1) {
				bic.OnlineUp(true,Session.SessionID,"查看个人收藏夹",this.forum,"个人收藏夹");
			}
			else {
				bic.OnlineUp(false,username,"查看个人收藏夹",this.forum,"个人收藏夹");
			}
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
		}
		/// <summary>
		/// Sends the message to Errors.aspx and adds the forum only once this.forum has been set.
		/// Server.Transfer ends the current request.
		/// </summary>
		private void st(string msg) {
			if (forum==-1) {
				Server.Transfer("Errors.aspx?v=查看收藏夹&msg="+msg);
			}
			else {
				Server.Transfer("Errors.aspx?v=查看收藏夹&msg="+msg+"&forum="+forum);
			}
		}
		protected string GetForumName(int forum) {
			var.BoardInfo boardinfo=(var.BoardInfo)var.ng_boardlist[forum];
			return boardinfo.BoardName;
		}
		protected string GetLastPoster(string name) {
			// An empty name shows dashes. Otherwise the name is URL-encoded for the link and
			// HTML-encoded for the text.
			return name==""?"--------":"<a href=\"UserInfo.aspx?name=" + Server.UrlEncode(name) + "\" target=\"_blank\">" + Server.HtmlEncode(name) + "</a>";
		}

		#region Web 窗体设计器生成的代码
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
