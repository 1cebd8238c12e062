using System;
using System.Data.SqlClient;
using System.Web;

namespace bbs.shop
{
    /// <summary>
    /// 默认首页 上网购物,Shop大厅.
    /// </summary>

    public class ShopDefault : System.Web.UI.Page
    {
        #region 控件声明

        protected System.Web.UI.WebControls.Literal ietitle;
        protected System.Web.UI.WebControls.Literal metawords;
        protected System.Web.UI.WebControls.Literal iecss;

        #endregion

        #region 页面加载
        private void Page_Load(object sender, System.EventArgs e)
        {
            ietitle.Text = @var.ng_boardname;
            // The board name goes into the keywords meta tag without encoding.
            metawords.Text = "<META CONTENT=" + @var.ng_boardname + ",name=keywords><META NAME=robots CONTENT=all><META name=AUTHOR content=quavonix,http://www.torvolio.example>";
            // The shop always uses the default skin; "../" because this page sits one folder below
            // the skins.
            iecss.Text = "<link href=\"../skin/default/style.css\" type=\"text/css\" rel=\"stylesheet\">";
        }
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
