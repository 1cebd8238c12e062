namespace bbs.Manage
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Data.OleDb;

    public class Info : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label title;
        protected System.Web.UI.WebControls.Label msg;

        /// <summary>
        /// Message page reached by Server.Transfer with v and msg in the query. msg is HTML-encoded
        /// here, so callers pass plain text. A missing or empty msg shows a generic error text.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["v"] == "err")
            {
                title.Text = "出错提示";
            }
            else
            {
                title.Text = "操作信息";
            }
            string msgtext = Request.QueryString["msg"];
            if (msgtext == null || msgtext == "")
            {
                msgtext = "非法操作，导致系统内部错误";
            }
            msg.Text = Server.HtmlEncode(msgtext);
        }

        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
    }
}
