using System;
using System.Web.UI;

namespace bbs
{
	public class NowLoginOut : System.Web.UI.Page
	{
		//声明服务器端元素
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected NowHeader myheader;
		protected NowFooter myfooter;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Session["NowBoard"]==null)
			{
				Server.Transfer("NowError.aspx?v=退出论坛&msg=你并没有登录论坛，无须退出");
			}
			else
			{
				x.UserInfo userinfo=(x.UserInfo)Session["NowBoard"];
				inc bic=new inc();
				bic.SetCookie_UserInfo("","",DateTime.MaxValue);
				bic.OnlineDel(false,userinfo.UserName);
				Session.Abandon();
			}

			myheader.ads=var.now_ads_header;
			myfooter.ads=var.now_ads_footer;

			string skin=var.now_defaultskin;
			ietitle.Text=var.now_boardname;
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
