using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace bbs
{
    /// <summary>
    /// Asks for a board password before a user may enter a secret board.
    /// </summary>
    public class LoginSafe : System.Web.UI.Page
    {
        
        protected System.Web.UI.WebControls.Literal iecss;
        protected System.Web.UI.WebControls.Literal ietitle;
        protected System.Web.UI.WebControls.TextBox login_password;
        protected System.Web.UI.WebControls.Button loginnow;
        protected System.Web.UI.WebControls.Table Table1;
        protected Header myheader;
        protected Footer myfooter;

        private var.BoardInfo bi;
        private int forum;
        private var.UserInfo info;

        /// <summary>
        /// Each Server.Transfer ends the request, so the checks act as a chain. In order: the board
        /// exists, the user is logged in, the board is secret, the user is not in RightUser, and
        /// the board is not already passed.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //转换论坛id参数
            int.TryParse(Request.QueryString["forum"],out forum);

            //判断论坛数据包是否含有此ID
            if(!var.ng_boardlist.ContainsKey(forum))
                Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");

            //检测用户是否登录
            if(Session["Board"]==null)
                Response.Redirect("Login.aspx?forum="+forum);

            //载入用户信息
            info=(var.UserInfo)Session["Board"];

            //获取论坛的资料
            bi=(var.BoardInfo) var.ng_boardlist[forum];

            //检测论坛类型
            if(bi.BoardType!="保密论坛")
                Server.Transfer("Errors.aspx?v=保密论坛登录&msg=此论坛不是保密论坛，无需登录&forum="+forum);

            //检测是否为合法身份进入
            if(("," + bi.RightUser.ToLower() + ",").IndexOf("," +info.UserName.ToLower() + ",") !=-1)
                Server.Transfer("Errors.aspx?v=保密论坛登录&msg=您是此论坛的认证用户，无需登录&forum="+forum);

            //检测是否已经登录
            if(info.PassForum.IndexOf("|"+forum+"|")!=-1)
                Server.Transfer("Errors.aspx?v=保密论坛登录&msg=您已经通过此论坛的验证，无需重复登录&forum="+forum);

            // On postback the header, skin and title are not set again.
            if (!this.Page.IsPostBack)
            {
                // A board whose skin is no longer installed falls back to the default skin.
                string skin=var.ng_skins.Contains(bi.Skin)? bi.Skin:var.ng_defaultskin;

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
            this.loginnow.Click += new System.EventHandler(this.loginng_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void loginng_Click(object sender, System.EventArgs e)
        {
            string pass=login_password.Text.Trim();
            // The password is trimmed, then compared exactly, so case matters.
            if(pass!=bi.PassWord)
                Server.Transfer("Errors.aspx?v=保密论坛登录&msg=您输入的密码错误，无法进入此论坛&forum="+forum);
            // The check in Page_Load looks for "|id|", so PassForum must already end with "|". For
            // example "|3|" plus "5|" gives "|3|5|".
            info.PassForum+=forum.ToString()+"|";
            // The updated info is stored back so later requests see the passed board.
            Session["Board"]=info;
            Response.Redirect("Forums.aspx?forum=" + forum);
        }
    }
}
