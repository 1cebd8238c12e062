using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;

namespace bbs.Manage
{
	/// <summary>
	/// DeleteAll 的摘要说明。
	/// </summary>
	public class DeleteAll : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Literal forumslist;
		protected System.Web.UI.WebControls.Literal showpage;

		private inc bic = new inc();
		private int bts = var.systemvar.BoardTitleShow;

		protected System.Web.UI.WebControls.DataGrid topiclist;
		protected System.Web.UI.WebControls.CheckBox chkRow;
		protected System.Web.UI.WebControls.LinkButton DelButton;
		
		private var.UserInfo info;
		protected int timespan;

		/// <summary>
		/// Casts the cached board entry directly, so the forum id must be a key of
		/// var.ng_boardlist.
		/// </summary>
		protected string GetForumName(int forum){
			var.BoardInfo my = (var.BoardInfo)var.ng_boardlist[forum];
			return my.BoardName;
		}
		/// <summary>
		/// The ipop attribute holds the full encoded title and the link text holds the title cut by
		/// CutString with bts+4 and bts. Spaces become &amp;nbsp; after encoding so the encoder
		/// leaves the entity intact.
		/// </summary>
		protected string GetTitle(int forumid,int id,string ng_title){
			var.BoardInfo myb = (var.BoardInfo)var.ng_boardlist[forumid];
			if(!myb.NewVar){
				var.BoardVar mybv = var.systemvar;
			}else{
				var.BoardVar mybv = (var.BoardVar)var.ng_boardvar[forumid];
			}
			return "<a href=\"../Topics.aspx?forum="+forumid+"&topic="+id+"\" ipop=\""+Server.HtmlEncode(ng_title).Replace(" ","&nbsp;")+"\">"+Server.HtmlEncode(bic.CutString(ng_title,bts+4,bts)).Replace(" ","&nbsp;")+"</a>";
		}
		/// <summary>
		/// An empty name shows as dashes instead of a link.
		/// </summary>
		protected string GetLastPoster(string name){
			if(name==""){
				return "--------";
			}
			return "<a href=\"../UserInfo.aspx?name="+name+"\"target=_blank\">"+name+"</a>";
		}

		manageinc bmm = new manageinc();

		/// <summary>
		/// Cell 0 must hold the topic id and cell 4 the chkRow checkbox, so this depends on the
		/// grid's column order. A cell text that is not an integer throws and stops the loop
		/// partway.
		/// </summary>
		private void DelButton_Click(object sender, System.EventArgs e)
		{
			OleDbConnection conn = new OleDbConnection( var.ng_conn );
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;

			foreach(DataGridItem di in topiclist.Items){
				CheckBox chk = (CheckBox)di.Cells[4].FindControl("chkRow");
				if(chk.Checked){
					string ID = di.Cells[0].Text;
					cmd.Parameters.Clear();
					cmd.CommandText="Delete from [ng_topic] where [id] = ?";
					cmd.Parameters.Add(new OleDbParameter("id",OleDbType.Integer,4,"id"));
					cmd.Parameters["id"].Value=int.Parse(ID);
					cmd.ExecuteNonQuery();
				}
			}
			conn.Close();
			conn.Dispose();
			// The redirect repeats the same query string as a GET, so the search runs again and
			// the deleted topics drop out of the list.
			Response.Redirect(Request.RawUrl);
		}



		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			bmm.CheckUser(false);
			// 回发时表格的行来自 ViewState：删除的是管理员看到并选中的主题，不再重新搜索
			if(Page.IsPostBack){
				return;
			}
			
			// Uses the logged-in user's time offset, or the site default when there is no session
			// user.
			if(Session["Board"]==null){
				timespan = var.ng_timespan;
			}else{
				info = (var.UserInfo)Session["Board"];
				timespan = info.TimeSpan;
			}
			string nowskin = var.ng_defaultskin;


			string f,temp;
			//****************************************************
			// 获得真实页数
			//****************************************************
			
			temp = Request.QueryString["page"];
			
			// A missing or empty page means 1; any other non-numeric value throws.
			int page = (temp==null || temp=="")? 1: int.Parse(temp);

			temp = Request.QueryString["forum"];
			if( temp==null || temp=="" ){
				f="";
			}else{
				// Preselects the sforum dropdown from the forum query value;
				// JavaScriptStringEncode keeps quotes in it from ending the script string.
				f = "<script language=\"javascript\" type=\"text/javascript\">document.DeleteAll.sforum.value = \""+HttpUtility.JavaScriptStringEncode(temp)+"\";</script>";
			}

			// Any stype other than topic or writer shows only the search form.
			if( Request.QueryString["stype"]!="topic" && Request.QueryString["stype"]!="writer" ){
				Table1.Visible=true;
				topiclist.Visible=false;
				DelButton.Visible=false;
				forumslist.Text="<select name=\"sforum\"><option value=\"all\">所有论坛</option>"+var.ng_jumpforum+"</select>"+f;
				return;
			}
			
			string keywords = Request.QueryString["keywords"];
			// Server.Transfer ends the request, so Trim is never reached with null.
			if( keywords==null ) {
				Server.Transfer("../Errors.aspx?v=帖子搜索&msg=必须指定关键字");
			}
			keywords = keywords.Trim();
			if( keywords=="" ) {
				Server.Transfer("../Errors.aspx?v=帖子搜索&msg=必须指定关键字");
			}

			
			if( Request.QueryString["stype"]=="writer" ){
				// The writer keyword must measure 2 to 12 by bic.GetLength; the messages count one
				// Chinese character as 2 of these units.
				int len = bic.GetLength(keywords);
				if( len<2 ){
					Server.Transfer("../Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字太短，不能少于2个字符（1个汉字）");
				}else if( len>12 ){
					Server.Transfer("../Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字太长，不能超过12个字符（6个汉字）");
				}else if( keywords.IndexOf("  ")!=-1 ){
					Server.Transfer("../Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字中不允许使用连续空格");
				}else{
					// Each non-space character must be in 0x4E00–0x9FA6, a digit (48–57), '@' or
					// A–Z (64–90), a–z (97–122), or '.' (46). Single spaces pass here because
					// double spaces were rejected above.
					for(int kk=0;kk<keywords.Length;kk++){
						int temp2 = keywords[kk];
						if(keywords[kk]!=' '){
							if(temp2>=0x4e00 && temp2<=0x9fa6){
							}else if(temp2>=48 && temp2<=57){
							}else if(temp2>=64 && temp2<=90){
							}else if(temp2>=97 && temp2<=122){
							}else if(temp2==46){
							}else{
								Server.Transfer("../Errors.aspx?v=帖子搜索&msg=您所填写的发帖人关键字非法。只能使用中文、英文字母、数字、点号和不连续空格");
							}
						}
					}
				}
			}
			string swriter = Request.QueryString["swriter"];
			string stopic = Request.QueryString["stopic"];

			string kind = Request.QueryString["skind"];
			string sdate = Request.QueryString["sdate"];

			f = Request.QueryString["sforum"];


			// checkcp is the boolean literal for the database, 1 on SQL Server and True on Access.
			// DateDiff takes day there and 'd' here. sdate keeps topics whose last post is fewer
			// than sdate days old, and a non-numeric sdate throws.
			string checkcp;string more_where="";
			if(var.IsSQLServer){
				checkcp="1";
				if(sdate!=null && sdate!="" && sdate!="all"){
					more_where=" and DateDiff(day, [ng_topic].[lastposttime], '"+DateTime.Now+"')<"+int.Parse(sdate)+"";
				}
			}else{
				checkcp="True";
				if(sdate!=null && sdate!="" && sdate!="all"){
					more_where=" and DateDiff('d', [ng_topic].[lastposttime], '"+DateTime.Now+"')<"+int.Parse(sdate)+"";
				}
			}
			switch(kind){
				case "good":
					more_where+=" and [ng_topic].[isgood]="+checkcp;
					break;
				case "poll":
					more_where+=" and [ng_topic].[pollmore]<>0";
					break;
				case "lock":
					more_where+=" and [ng_topic].[islock]="+checkcp;
					break;
				case "hot":
					more_where+=" and [ng_topic].[renum]>15";
					break;
				case "locktop":
					more_where+=" and [ng_topic].[sorttime]>'50000000000000000'";
					break;
			}

			int forum;
			if( f!=null && f!="" && f!="all"){
				forum = int.Parse(f);

				// The forum must exist in the cached board list; otherwise the request ends with
				// an error.
				if( !var.ng_boardlist.ContainsKey(forum) ) {
					Server.Transfer("../Errors.aspx?v=打开论坛&msg=此论坛不存在");
				}

				more_where+=" and [ng_topic].[forumid]="+forum;
			}

			// Every query below ends with more_where, so the deleted filter and ORDER BY must come
			// last.
			more_where+=" and [ng_topic].[isdeleted]<>"+checkcp+" order by [ng_topic].[sorttime] desc";
			DataSet myds = new DataSet();
			OleDbConnection conn = new OleDbConnection( var.ng_conn );
			conn.Open();
			OleDbDataAdapter myda = new OleDbDataAdapter();
			myda.SelectCommand = new OleDbCommand();
			myda.SelectCommand.Connection = conn;

			if( Request.QueryString["stype"]=="writer" ){
				if( swriter=="both" ){
					// The ? placeholders are positional, so parameters must be added in
					// placeholder order. The writer value has no wildcards, so it matches the
					// whole name. relist matches the name only as a comma-delimited entry.
					myda.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where ([writer] like ? or [relist] like ?)"+more_where;
					myda.SelectCommand.Parameters.Add(new OleDbParameter("writer",OleDbType.VarWChar,12,"writer"));
					myda.SelectCommand.Parameters["writer"].Value=keywords;
					myda.SelectCommand.Parameters.Add(new OleDbParameter("relist",OleDbType.VarWChar,16,"relist"));
					// The size of 16 fits the longest keyword of 12 plus the four characters "%,"
					// and ",%".
					myda.SelectCommand.Parameters["relist"].Value="%,"+keywords+",%";
				} else if( swriter=="re" ){
					myda.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where [relist] like ?"+more_where;
					myda.SelectCommand.Parameters.Add(new OleDbParameter("relist",OleDbType.VarWChar,16,"relist"));
					myda.SelectCommand.Parameters["relist"].Value="%,"+keywords+",%";
				} else {
					myda.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where [writer] like ?"+more_where;
					myda.SelectCommand.Parameters.Add(new OleDbParameter("writer",OleDbType.VarWChar,12,"writer"));
					myda.SelectCommand.Parameters["writer"].Value=keywords;
				}
			} else {
				if( stopic=="both" ){
					// DISTINCT collapses the one row per matching post that the join yields.
					// sorttime is selected because the appended ORDER BY uses it.
					myda.SelectCommand.CommandText="select distinct [ng_topic].[id],[ng_topic].[forumid],[ng_topic].[ng_title],[ng_topic].[writetime],[ng_topic].[writer],[ng_topic].[lastposttime],[ng_topic].[lastposter],[ng_topic].[sorttime] from [ng_post] inner join [ng_topic] on [ng_topic].[id]=[ng_post].[parentid] where ([ng_topic].[ng_title] like ? or [ng_post].[ng_subject] like ?)"+more_where;
					myda.SelectCommand.Parameters.Add(new OleDbParameter("ng_title",OleDbType.VarWChar,80,"ng_title"));
					myda.SelectCommand.Parameters.Add(new OleDbParameter("ng_subject",OleDbType.VarWChar,0,"ng_subject"));
					myda.SelectCommand.Parameters["ng_title"].Value="%"+keywords+"%";
					myda.SelectCommand.Parameters["ng_subject"].Value="%"+keywords+"%";
				} else if( stopic=="re" ){
					myda.SelectCommand.CommandText="select distinct [ng_topic].[id],[ng_topic].[forumid],[ng_topic].[ng_title],[ng_topic].[writetime],[ng_topic].[writer],[ng_topic].[lastposttime],[ng_topic].[lastposter],[ng_topic].[sorttime] from [ng_post] inner join [ng_topic] on [ng_topic].[id]=[ng_post].[parentid] where [ng_post].[ng_subject] like ?"+more_where;
					myda.SelectCommand.Parameters.Add(new OleDbParameter("ng_subject",OleDbType.VarWChar,0,"ng_subject"));
					myda.SelectCommand.Parameters["ng_subject"].Value="%"+keywords+"%";
				} else {
					myda.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where [ng_title] like ?"+more_where;
					myda.SelectCommand.Parameters.Add(new OleDbParameter("ng_title",OleDbType.VarWChar,80,"ng_title"));
					myda.SelectCommand.Parameters["ng_title"].Value="%"+keywords+"%";
				}
			}
			myda.Fill(myds,"topic");
			myda.Dispose();
			conn.Close();
			conn.Dispose();
			
			Table1.Visible=false;
			// When no topic matches, the request ends with an error before the grid is shown.
			int totrec=myds.Tables["topic"].Rows.Count;
			if(totrec==0){
				myds.Dispose();
				Server.Transfer("../Errors.aspx?v=帖子搜索&msg=没有找到任何相匹配的帖子");
				return;
			}
			topiclist.Visible=true;
			DelButton.Visible=true;

			// 总页数
			int pagesize = var.systemvar.BoardPageSize;
			// The division is already integer, so Floor changes nothing. For example, 45 rows at
			// 20 per page give 2 + 1 = 3 pages. A page size of 0 would throw.
			int totalpage = (int) Math.Floor( (double)( totrec / pagesize ) ) + ( totrec % pagesize==0 ? 0 : 1 );
			
			// Clamps page to the range 1 to totalpage.
			if( page < 1 ){
				page=1;
			}else if (totalpage > 0 && page > totalpage){ 
				page=totalpage;
			}

			// The whole result set is bound, and the DataGrid picks the page. CurrentPageIndex is
			// zero-based.
			topiclist.DataSource = myds.Tables["topic"].DefaultView;
			topiclist.AllowPaging=true;
			topiclist.PageSize = pagesize;
			topiclist.CurrentPageIndex = page-1;

			topiclist.DataBind();
			myds.Dispose();

			

			//生成分页
			
			string content;

			content = "<table align=\"center\" border=\"0\" cellpadding=\"0\" style=\"border-collapse: collapse\" class=\"i_hidetable\" width=\"98%\"><tr><td>";

			if ( totalpage<=1 ) {
				// 当只有一页的时候不须要分页
				content = content + "搜索结果只有一页";
			} else {
				// The link repeats every search parameter so each page runs the same search, and
				// it ends with page= for the page number.
				content = content + bic.makepagelink("DeleteAll.aspx?keywords="+Server.UrlEncode(keywords)+"&stype="+Request.QueryString["stype"]+"&swriter="+Server.UrlEncode(swriter)+"&stopic="+Server.UrlEncode(stopic)+"&skind="+Server.UrlEncode(kind)+"&sdate="+sdate+"&sforum="+f+"&page=",pagesize,var.systemvar.BoardPageCount,totalpage,page);
			}
			content = content + "</td></tr></table>";
			showpage.Text = content;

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
			this.DelButton.Click += new System.EventHandler(this.DelButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
