using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace bbs
{
	public class NowLoginSecurity : Page
	{
		//声明服务器端元素
		protected Literal iecss;
		protected Literal ietitle;
		protected TextBox login_password;
		protected Button loginnow;
		protected Table Table1;
		protected Header myheader;
		protected Footer myfooter;

		//声明全局变量
		private var.BoardInfo bi;
		private int forum;
		private var.UserInfo info;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// This throws if the forum query value is missing or not numeric.
			forum=int.Parse(Request.QueryString["forum"].Trim());
			if(!var.ng_boardlist.ContainsKey(forum))
			{
				Server.Transfer("NowError.aspx?v=打开论坛&msg=此论坛不存在");
			}
			
			if(Session["NowBoard"]==null)		//没有登录
			{
				// Response.Redirect ends the response, so info is never read from a null session.
				Response.Redirect("NowLogin.aspx?forum="+forum);				
			}
			
			info=(var.UserInfo)Session["NowBoard"];
			bi=(var.BoardInfo)var.ng_boardlist[forum];			

			if(bi.BoardType!="保密论坛")
			{
				Server.Transfer("NowError.aspx?v=保密论坛登录&msg=此论坛不是保密论坛，无需登录&forum="+forum);
			}

			// Wrapping both sides in commas matches whole names only, ignoring case, so "ab" does
			// not match "abc,d".
			if(("," + bi.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")!=-1)		//是认证用户
			{																
				Server.Transfer("NowError.aspx?v=保密论坛登录&msg=你是此论坛的认证用户，无需登录&forum="+forum);
			}

			if(info.PassForum.IndexOf("|"+forum+"|")!=-1)
			{
				Server.Transfer("NowError.aspx?v=保密论坛登录&msg=你已经通过此论坛的验证，无需重复登录&forum="+forum);
			}

			if(!this.Page.IsPostBack)
			{
				string skin=var.ng_skins.Contains(bi.Skin)?bi.Skin:var.ng_defaultskin;
				iecss.Text="<link href=\"skin/" + Server.UrlEncode(skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";

				ietitle.Text=bi.BoardName;

				myheader.user=info.UserName;
				myheader.info=bi.BoardName;
				myheader.forum=forum;
				myheader.logourl=bi.Logo;
				myheader.ads=bi.Ads_Header;

				myfooter.ads=bi.Ads_Footer;

				myheader.CheckMsg();
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.loginnow.Click+=new EventHandler(loginnow_Click);
			this.Load+=new EventHandler(Page_Load);
		}

		private void loginnow_Click(object sender, EventArgs e)
		{
			string pwd=login_password.Text.Trim();
			
			// The board password is compared as plain, case-sensitive text after trimming.
			if(pwd!=bi.PassWord)		//密码错误
			{
				Server.Transfer("NowError.aspx?v=保密论坛登录&msg=你输入的密码错误，无法进入此论坛&forum="+forum);
			}
			else	//密码正确
			{
				// This assumes PassForum already ends with "|", so "|3|" becomes "|3|7|" and the
				// check above finds "|7|".
				info.PassForum+=forum+"|";
				Session["NowBoard"]=info;
				Response.Redirect("NowForums.aspx?forum="+forum);
			}			
		}

	}
}
