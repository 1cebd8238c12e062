using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace bbs {
	/// <summary>
	/// Error page. v is the title, msg the detail, forum picks board branding, and p=false hides
	/// the header and footer.
	/// </summary>
	public class Errors : Page {

		protected Header myheader;
		protected Footer myfooter;
		
		
		protected Literal v3;
		protected Label v1;
		protected Literal v2;
		protected Label errinfo;
		protected Panel moreerr;
		protected Literal iecss;
		protected Literal ietitle;

		private void Page_Load(object sender, System.EventArgs e) {
			if (Session["Board"]==null) {
				myheader.user="访客";
			}
			else {
				var.UserInfo userinfo=(var.UserInfo)Session["Board"];
				myheader.user=userinfo.UserName;
				myheader.CheckMsg();
			}
			string v=Request.QueryString["v"];
			string msg=Request.QueryString["msg"];
			string forum=Request.QueryString["forum"];
			// v is HTML-encoded, and "|" becomes an entity so it cannot act as the separator used
			// in info strings such as the one at 675.
			v=(v==null)?"非法操作":Server.HtmlEncode(v.Trim()).Replace("|","&#124;");
			string skin;
			if (forum==null || forum=="") {
				myheader.logourl=var.ng_logo;
				myheader.logolink="Board.aspx";
				myheader.ads=var.ng_ads_header;
				myfooter.ads=var.ng_ads_footer;
				skin=var.ng_defaultskin;
				myheader.info="错误："+v;
			}
			else {
				// Precondition: forum is numeric and present in ng_boardlist. Otherwise Parse
				// throws or boardinfo is null.
				int forumid=int.Parse(forum);
				var.BoardInfo boardinfo=(var.BoardInfo)var.ng_boardlist[forumid];
				myheader.forum=forumid;
				myheader.logourl=boardinfo.Logo;
				myheader.logolink="Forums.aspx?forum="+forumid;
				myheader.ads=boardinfo.Ads_Header;
				myfooter.ads=boardinfo.Ads_Footer;
				// An unknown board skin falls back to the default, and it is URL-encoded into the
				// stylesheet path below.
				skin=var.ng_skins.Contains(boardinfo.Skin)?boardinfo.Skin:var.ng_defaultskin;
				myheader.info=boardinfo.BoardName+"|Forums.aspx?forum="+forumid;
				myheader.moreinfo="错误："+v;
			}
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			v1.Text="错误："+v;
			v3.Text=v;
			if (msg!=null) {
				moreerr.Visible=true;
				v2.Text=v;
				if (msg=="forumclose") {
					DataSet ds=new DataSet();
					// The "forumclose" text comes from the first "body" row of this XML file and
					// is shown without encoding.
					ds.ReadXml(var.ng_apppath+"images\\xml\\forumclose.config");
					errinfo.Text=ds.Tables["body"].Rows[0]["text"].ToString();
				}
				else {
					// Encoding comes first, so only braces produce markup: "see {rules}" becomes
					// "see <u>rules</u>".
					errinfo.Text=Server.HtmlEncode(msg.Trim()).Replace("{","<u>").Replace("}","</u>");
				}
			}
			else {
				moreerr.Visible=false;
			}
			if (Request.QueryString["p"]=="false") {
				myheader.Visible=false;
				myfooter.Visible=false;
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
