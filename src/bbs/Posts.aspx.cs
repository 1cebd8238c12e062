using System;
using System.Data.OleDb;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace bbs
{
	/// <summary>
	///		Posts 的摘要说明。
	/// </summary>
	public class Posts : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Literal metawords;
		protected System.Web.UI.WebControls.Literal postshow;
		string postid,forum;
		inc bic = new inc();
		@var.UserInfo info;
	
		/// <summary>
		/// Shows one reply on its own, subject to the board's access rules.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Parsing to int and back reduces the query value to plain digits before it is joined
			// into the SQL. A missing or non-numeric value throws.
			postid = int.Parse(Request.QueryString["postid"].Trim()).ToString();
			OleDbConnection ng_conn=new OleDbConnection(@var.ng_conn);
			ng_conn.Open();
			OleDbCommand myCommand=new OleDbCommand("select * from [ng_post] where [id]="+postid,ng_conn);
			OleDbDataReader check=myCommand.ExecuteReader();
			if(!check.Read())
			{
				check.Close();
				ng_conn.Close();
				ng_conn.Dispose();
				Server.Transfer("Errors.aspx?v=查看回复&msg=此回复不存在，可能已经被删除&posts="+postid);
				return;
			}
			forum=check["forumid"].ToString();
			// Both board tables are keyed by the forum ID, here looked up with the raw column
			// value.
			@var.BoardInfo boardinfo=(@var.BoardInfo)@var.ng_boardlist[check["forumid"]];
			@var.BoardVar boardvar;
			if(boardinfo.NewVar)
				boardvar=(@var.BoardVar)@var.ng_boardvar[check["forumid"]];
			else
				boardvar=@var.systemvar;
			// A guest is sent to log in for hidden and certified boards, and for any board whose
			// settings require login.
			if (Session["Board"]==null)
			{
				//如果版面不是开放的，则判断为不能访问
				if(boardinfo.BoardType=="保密论坛" || boardvar.MustLogin)
					Server.Transfer("Login.aspx?forum="+forum);
				if(boardinfo.BoardType=="认证论坛" || boardvar.MustLogin)
					Server.Transfer("Login.aspx?forum="+forum);
			}
			else
			{
				info =(@var.UserInfo) Session["Board"];
				//为了下面方便调用，做的替换变量
				string yourname=info.UserName;
				//得到用户等级
				int grade=bic.getheadgrade(yourname);
				//判断是否是论坛管理员
				bool IsManager=grade>=3 || grade==2 && (","+boardinfo.Manager.ToLower()+",").IndexOf(","+info.UserName.ToLower()+",")!=-1;
				//判断是否是有权用户
				if(boardinfo.BoardType=="保密论坛")
					if(!IsManager && (","+boardinfo.RightUser.ToLower()+",").IndexOf(","+info.UserName.ToLower()+",")==-1 && info.PassForum.IndexOf("|"+forum+"|")==-1)
						Server.Transfer("LoginSafe.aspx?forum="+forum);
				// A certified board accepts only managers and RightUser members; PassForum is not
				// checked here.
				if(boardinfo.BoardType=="认证论坛")
					if(!IsManager && (","+boardinfo.RightUser.ToLower()+",").IndexOf(","+info.UserName.ToLower()+",")==-1)
						Server.Transfer("Errors.aspx?v=用户登录&msg=您的权限不足！");
			}
			bic.Is_Sign=false;
			// Each rendering feature needs both the board's permission and the post's own flag.
			bic.Can_Html = boardvar.Can_Html && (bool)check["usehtml"];
			if(boardvar.Can_NG && (bool)check["useng"])
			{
				bic.Can_NG = true;
				bic.Can_NG_Flash = boardvar.Can_NG_Flash;
				bic.Can_NG_Font =  boardvar.Can_NG_Font;
				bic.Can_NG_Img = boardvar.Can_NG_Img;
				bic.Can_NG_Media = boardvar.Can_NG_Media;
				bic.Can_NG_Sound = boardvar.Can_NG_Sound;
			}
			else
				bic.Can_NG=false;
			bic.Can_Emote = boardvar.Can_Emote && (bool)check["useemote"];
			bic.Can_Smilie = boardvar.Can_Smilie && (bool)check["usesmilie"];
			string ng_subject=check["ng_subject"].ToString();
			string ng_title=Server.HtmlEncode(check["ng_title"].ToString()).Replace(" ","&nbsp;");

			ietitle.Text=ng_title+" - "+boardinfo.BoardName;
			metawords.Text="<META CONTENT="+ng_title+"|"+boardinfo.BoardName+",name=keywords><META NAME=robots CONTENT=all><META name=AUTHOR content=forumauthor,http://www.forumsite.example>";
    		StringBuilder s=new StringBuilder();
			s.Append("<table class=\"i_table\" cellspacing=\"1\" cellpadding=\"0\" align=\"Center\" border=\"0\">\r\n"+
"<tr>\r\n"+
"<td class=\"i_tabletitle\">\r\n"+
"<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"100%\">\r\n"+
"<tr>\r\n"+
"<td>\r\n"+
"<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" style=\"table-layout: fixed\" class=\"i_tabletitle\" width=\"100%\" height=\"24\">\r\n"+
"<tr>\r\n"+
"<td><b>回复主题--></b> <a href=\"Posts.aspx?postid="+postid+"\">"+ng_title+"</a></td></tr>");
			// The upfilename field is read before the reader closes below.
			s.Append("<tr><td>"+bic.Code_Format(ng_subject)+addfile(bic.Can_NG_Img,check["upfilename"].ToString())+"</td></tr>");
			s.Append("</table>");
			postshow.Text=s.ToString();
			check.Close();
			ng_conn.Close();
			ng_conn.Dispose();
		}
		/// <summary>
		/// Builds the attachment markup, or an empty string when there is no file. The extension is
		/// the text after the last dot, lowercased, or the whole name if there is no dot. Image
		/// types get an inline preview. The icon falls back to "unknow" unless the extension
		/// appears in the comma-wrapped ng_findicon list.
		/// </summary>
		private string addfile(bool showimg,string v)
		{
			string r;
			if(v!="")
			{
				string filetype=v.Substring(v.LastIndexOf(".")+1).ToLower();
				string filetypetext=Server.HtmlEncode(filetype);
				string fileurl;
				fileurl=Server.HtmlEncode("../"+@var.ng_uptop.Replace("\\","/")+forum+"/"+v);
				if(filetype=="gif" || filetype=="jpg" || filetype=="jpeg" || filetype=="bmp" || filetype=="png")
				{
					r="<img ipop=\"此主题有一个“"+filetypetext+"”格式的图片\" src=\"../images/icon/"+(@var.ng_findicon.IndexOf(","+filetype+",")==-1?"unknow":filetypetext)
						+".gif\" border=\"0\" style=\"width:16px;height:16px\" />";
					r+=" 此主题相关图片如下：<br /><a href=\""+fileurl+"\" target=\"_blank\"><img ipop=\"开新窗口浏览\" src=\""+fileurl+"\" border=\"0\" /></a>";
				}
				else
					r="<img ipop=\"此主题有一个“"+filetypetext+"”格式的附件\" src=\"../images/icon/"+(@var.ng_findicon.IndexOf(","+filetype+",")==-1?"unknow":filetypetext)
						+".gif\" border=\"0\" style=\"width:16px;height:16px\" /> <a href=\""+fileurl+"\" target=\"_blank\">此主题有一个“"+filetypetext+"”格式的附件，点击此处下载</a>";
			}
			else
				r="";
			return r;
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
