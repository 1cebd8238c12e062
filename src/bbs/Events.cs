using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace bbs {
	public class Events : Page {

		protected Literal iecss;
		protected Literal ietitle;
		protected DataGrid eventdata;
		protected Header myheader;
		protected Footer myfooter;
		protected Literal showpage;
		protected int timespan;
		protected int viewiplen;
		protected inc bic=new inc();
		/// <summary>
		/// Null, a value that is not a DateTime, or a year of 1000 all show the same placeholder.
		/// Otherwise the user's hour offset is added and date and time are split over two lines by
		/// a br tag.
		/// </summary>
		protected string ParseTime(object time) {
			if (time==null) {
				return "(未能记录)";
			}
			try {
				DateTime dt=(DateTime)time;
				if (dt.Year==1000) throw new Exception();
				return dt.AddHours(timespan).ToString("yyyy-MM-dd<br>HH:mm:ss");
			}
			catch {
				return "(未能记录)";
			}
		}
		private void Page_Load(object sender, System.EventArgs e) {
			string forum=Request.QueryString["forum"];
			string v=Request.QueryString["page"];
			// A non-numeric page value makes int.Parse throw; out-of-range numbers are clamped
			// further down.
			int page=(v==null || v=="")?1:int.Parse(v);
			int boardpagesize,boardpagecount;
			int iforum;
			string skin;
			string username="";
			int userlevel;
			string passforum;
			// Guests get level -1, which must be mapped to another slot before indexing ShowIPLen.
			if (Session["Board"]==null) {//游客资料
				userlevel=-1;
				myheader.user="访客";
				timespan=var.ng_timespan;
				passforum="";
			}
			else {//已注册用户
				var.UserInfo userinfo=(var.UserInfo)Session["Board"];
				username=userinfo.UserName;
				myheader.user=username;
				userlevel=myheader.headgrade;
				timespan=userinfo.TimeSpan;
				passforum=userinfo.PassForum;
			}
			if (forum==null || forum=="") {//不分版面查看日志时
				boardpagesize=var.systemvar.BoardPageSize;
				boardpagecount=var.systemvar.BoardPageCount;
				iforum=-1;
				skin=var.ng_defaultskin;
				myheader.logourl=var.ng_logo;
				myheader.logolink="Board.aspx";
				myheader.info="管理日志";
				myheader.ads=var.ng_ads_header;
				myfooter.ads=var.ng_ads_footer;
				ietitle.Text=var.ng_boardname;
				if (userlevel<3 && !var.systemvar.Open_Event) {
					// Server.Transfer ends the request, so the code below never runs for a refused
					// user.
					Server.Transfer("Errors.aspx?v=查看日志&msg=所有论坛日志并没有对普通用户开放，总版主以上才能查看所有论坛的日至");
				}
				// Guests read slot 5 of ShowIPLen because -1 cannot be an index.
				viewiplen=var.systemvar.ShowIPLen[(userlevel==-1)?5:userlevel];
			}
			else {//按版面查看日志时
				iforum=int.Parse(forum);
				if (!var.ng_boardlist.ContainsKey(iforum)) {
					// The cast below relies on this transfer ending the request when the key is
					// missing.
					Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
				}
				var.BoardInfo boardinfo=(var.BoardInfo)var.ng_boardlist[iforum];
				myheader.forum=iforum;
				myheader.logourl=boardinfo.Logo;
				myheader.logolink="Forums.aspx?forum="+iforum;
				myheader.info=boardinfo.BoardName+"|Forums.aspx?forum="+iforum;
				myheader.moreinfo="管理日志";
				myheader.ads=boardinfo.Ads_Header;
				myfooter.ads=boardinfo.Ads_Footer;
				ietitle.Text=var.ng_boardname+" - "+boardinfo.BoardName;
				skin=var.ng_skins.Contains(boardinfo.Skin)?boardinfo.Skin:var.ng_defaultskin;
				var.BoardVar boardvar=boardinfo.NewVar?(var.BoardVar)var.ng_boardvar[iforum]:var.systemvar;
				//boardinfo.BoardType变量是此版面的类型 “普通论坛”、“保密讨论区”、“个人讨论区”、“论坛测试版块”
				//boardinfo.Manager变量是此版面的版主名单
				if (boardinfo.BoardType=="保密论坛" || boardvar.MustLogin) {//如果是保密论区而且还未登录
					if (userlevel==-1) {
						Response.Redirect("Login.aspx?forum="+iforum);
					}
				}
				if (userlevel<3) {//非总版和论坛管理员身份的需要口令才能访问保密论区
					// Wrapping both sides in commas matches whole names only, ignoring case: "bob"
					// matches ",al,bob," but not ",bobby,".
					if (userlevel==2 && ("," + boardinfo.Manager.ToLower()+ ",").IndexOf("," + username.ToLower()+ ",")!=-1) {
						//版面管理员是总版主以下级别，而且在此版面的版主名单中
					}
					else {//如果不是总版和论坛副版主
						// PassForum holds forum ids each enclosed in pipes, such as "|7|".
						if (boardinfo.BoardType=="保密论坛" && ("," + boardinfo.RightUser.ToLower()+ ",").IndexOf("," + username.ToLower()+ ",")==-1 && passforum.IndexOf("|"+iforum+"|")==-1) {
							Server.Transfer("LoginSafe.aspx?forum="+iforum);
						}
						if(!var.systemvar.Open_Event) Server.Transfer("Errors.aspx?v=查看日志&msg=论坛日志并没有对普通用户开放，总版主以上或者该版块版主才能查看日至");
					}
				}
				boardpagesize=boardvar.BoardPageSize;
				boardpagecount=boardvar.BoardPageCount;
				// Column 2 is hidden when logs are shown for a single forum.
				eventdata.Columns[2].Visible=false;
				viewiplen=boardvar.ShowIPLen[(userlevel==-1)?5:userlevel];
			}
			if (userlevel==-1) {
				// Guests are tracked by session id, members by user name.
				bic.OnlineUp(true,Session.SessionID,"查看管理日志",iforum,"管理日志");
			}
			else {
				bic.OnlineUp(false,username,"查看管理日志",iforum,"管理日志");
			}
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			//jump forum
			myheader.txt2="<select onchange=\"if (this.value=='all'){location.href='Events.aspx'}else if(this.value!=''){location.href='Events.aspx?forum='+this.value}\">\r\n"+
				"<option value=\"\">选择要查看的日志范围</option>\r\n<option value=\"all\">所有论坛</option>\r\n"+var.ng_jumpforum+"</select>";

			DataSet ds=new DataSet();
			// The schema is read first so that the columns get their declared types before the
			// data is loaded.
			ds.ReadXmlSchema(var.ng_apppath+"images\\xml\\systemlog\\topic.xsd");//读取结构
			try {
				ds.ReadXml(var.ng_apppath+"images\\xml\\systemlog\\topic.config");//读取数据
			}
			catch {
				ds.Dispose();
				showpage.Text="<div align=\"center\">日志文件格式错误，请管理员修复。</div>";
				return;
			}
			// The filter "True" keeps every row, and rows are sorted newest first.
			DataRow[] drs=(iforum==-1)?ds.Tables["log"].Select("True","dotime desc"):ds.Tables["log"].Select("forum="+iforum,"dotime desc");//询问
			ds.Dispose();//释放对象
			int totalrec=drs.Length;//满足条件的记录总数
			if (totalrec==0) {
				showpage.Text="<div align=\"center\">目前还没有任何日志</div>";
				return;
			}
			// Integer division already rounds down, so any remainder adds one page. For example,
			// 25 records at 10 per page give 2+1=3. A page size of 0 would throw.
			int mypagecount=(int)Math.Floor((double)(totalrec/boardpagesize))+((totalrec%boardpagesize==0)?0:1);//计算的我的总页数
			// Clamps the requested page so that CurrentPageIndex stays inside the grid's range.
			if (page<1) {
				page=1;
			}
			else if (mypagecount>0 && page>mypagecount) {
				page=mypagecount;
			}
			eventdata.DataSource=drs;
			eventdata.AllowPaging=true;
			eventdata.PageSize=boardpagesize;
			eventdata.CurrentPageIndex=page-1;
			try {
				eventdata.DataBind();
				ds.Dispose();
			}
			catch {//找到多余的字段或流程错误
				ds.Dispose();
				eventdata.Visible=false;
				showpage.Text="<div align=\"center\">日志文件格式错误，请管理员修复。</div>";
				return;
			}
			
			StringBuilder pagelink=new StringBuilder("<table align=\"center\" border=\"0\" cellpadding=\"2\" style=\"border-collapse: collapse\" class=\"i_hidetable\"><tr><td>");

			if (mypagecount<=1) {
				pagelink.Append("管理日志只有一页");
			}
			else if (iforum==-1) {
				pagelink.Append(bic.makepagelink("Events.aspx?page=",boardpagesize,boardpagecount,mypagecount,page));
			}
			else {
				pagelink.Append(bic.makepagelink("Events.aspx?forum="+iforum+"&page=",boardpagesize,boardpagecount,mypagecount,page));
			}
			pagelink.Append("</td></tr></table>");
			showpage.Text=pagelink.ToString();
		}
		/// <summary>
		/// Forum ids that are no longer in the board list get a placeholder name.
		/// </summary>
		protected string GetForumName(int forum) {
			if (var.ng_boardlist.Contains(forum)) {
				var.BoardInfo boardinfo=(var.BoardInfo)var.ng_boardlist[forum];
				return boardinfo.BoardName;
			}
			else {
				return "(此论坛不存在)";
			}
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
