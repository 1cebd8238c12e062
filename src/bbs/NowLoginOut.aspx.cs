using System;
using System.Web.UI;

namespace bbs
{
	/// <summary>
	/// Logout needs the NowBoard session. It clears the saved login cookie, removes the online
	/// entry, and abandons the session.
	/// </summary>
	public class NowLoginOut : System.Web.UI.Page
	{
		//声明服务器端元素
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Session["NowBoard"]==null)
			{
				Server.Transfer("NowError.aspx?v=退出论坛&msg=你并没有登录论坛，无须退出");
			}
			else
			{
				var.UserInfo userinfo=(var.UserInfo)Session["NowBoard"];
				inc bic=new inc();
				bic.SetCookie_UserInfo("","",DateTime.MaxValue);
				bic.OnlineDel(false,userinfo.UserName);
				// Abandon comes last, after userinfo has been read from the session.
				Session.Abandon();
			}

			myheader.ads=var.ng_ads_header;
			myfooter.ads=var.ng_ads_footer;

			string skin=var.ng_defaultskin;
			ietitle.Text=var.ng_boardname;
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load+=new EventHandler(this.Page_Load);
		}
	}
}
