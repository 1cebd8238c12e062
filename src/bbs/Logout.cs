using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace bbs
{
    /// <summary>
    /// Signs the current user out by clearing the stored login, the online entry and the session,
    /// then links back to the forum or to Board.aspx.
    /// </summary>
    public class Logout : System.Web.UI.Page
    {
        
        protected System.Web.UI.WebControls.Literal iecss;
        protected System.Web.UI.WebControls.Literal ietitle;
        protected System.Web.UI.WebControls.HyperLink backforumlink;
        protected Header myheader;
        protected Footer myfooter;
        private string forumid;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Server.Transfer ends this request, so the cast below only runs when the session
            // holds a login.
            if(Session["Board"]==null)
                Server.Transfer("Errors.aspx?v=退出论坛&msg=您并没有登录论坛，无须退出");


            var.UserInfo info=(var.UserInfo) Session["Board"];

            inc bic=new inc();
            bic.SetCookie_UserInfo("","",DateTime.MaxValue);
            bic.OnlineDel(false,info.UserName);

            Session.Abandon();

            myheader.info="<a href=\"Messages.aspx\" class=\"i_pluscolor\">我的短信</a>";
            myheader.logourl=var.ng_logo;
            myheader.ads=var.ng_ads_header;
            myfooter.ads=var.ng_ads_footer;

            string skin=var.ng_defaultskin;
            ietitle.Text=var.ng_boardname;

            backforumlink.NavigateUrl="Forums.aspx?forum="+forumid;

            // A missing or empty forum parameter points the back link at Board.aspx instead.
            forumid=Request.QueryString["forum"];
            if(forumid==null || forumid=="")
                backforumlink.NavigateUrl="Board.aspx";
            else
                backforumlink.NavigateUrl="Forums.aspx?forum="+forumid;

            // The skin name is URL-encoded before it is placed inside the href attribute.
            iecss.Text = "<link href=\"skin/" + Server.UrlEncode(skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";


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
