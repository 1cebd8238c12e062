using System;
using System.Data.SqlClient;
using System.Text;
using System.Web;

namespace bbs.shop
{
    /// <summary>
    ///		Header 的摘要说明。
    /// </summary>
    public class header : System.Web.UI.UserControl
    {
        #region 控件

        protected System.Web.UI.WebControls.Literal catlist;

        #endregion

        #region 页面加载

        /// <summary>
        /// Builds the logo and help bar, then one link for each category group.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            StringBuilder html = new StringBuilder();

            html.Append("<table border=0 cellpadding=0 cellspacing=0 class=i_hidetable align=center><tr height=60>");
            html.Append("<td align=center width=200><a href=./><img src=../images/shoplogo.gif border=0></a></td>");
            html.Append("<td align=right width=800><a href=help.aspx>购物指南</a> | <a href=help.aspx>购物指南</a> | <a href=help.aspx>购物指南</a> | <a href=help.aspx>购物指南</a><br><a href=help.aspx>购物指南</a></td>");
            html.Append("</tr></table>");

            html.Append("<table border=0 cellpadding=0 cellspacing=0 class=i_hidetable align=center><tr height=30><td align=center class=i_tablecat>");
            int sum_ = 0;
            string sk = "";

            // Uses the same walk as CatList but emits only the group headings, not the boards.
            foreach (int kind in @var.ng_catturn)
            {
                sum_++;
                @var.BoardInfo kind_ = (@var.BoardInfo)@var.ng_catlist[kind];
                // A group whose boards are not adjacent in ng_catturn gets its heading more than
                // once.
                if (kind_.KindBy != sk)
                {
                    sk = kind_.KindBy;
                    html.Append("<a href=\"TimesCat.aspx\"><b>"+kind_.BBSName+"</b></a> | ");
                }
            }
            html.Append("</td></tr></table>");
            // When there are no categories, the whole html is discarded, so the logo and help bar
            // are not shown either.
            if (sum_ == 0)
            {
                catlist.Text = "<br />还没有任何分类";
                return;
            }
            catlist.Text = html.ToString();
        }
        #endregion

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
