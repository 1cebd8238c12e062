using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Text;
using System.Data.SqlClient;

namespace bbs.shop
{
	/// <summary>
	///		CatList 的摘要说明。
	/// </summary>
	public class CatList : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Literal catlist;

		private void Page_Load(object sender, System.EventArgs e)
		{
            StringBuilder html = new StringBuilder();

            html.Append("<table border=0 cellpadding=0 cellspacing=0 class=i_lefttable>");
            
            int sum_=0; string sk="";
            // ng_catturn sets the display order. Each entry is a key into ng_catlist.
            foreach (int kind in @var.ng_catturn)
            {
                sum_++;
                @var.BoardInfo kind_ = (@var.BoardInfo)@var.ng_catlist[kind];

                // A heading is emitted whenever KindBy differs from the previous board's. Boards
                // of one group must therefore be adjacent in ng_catturn, or the group heading
                // repeats.
                if (kind_.KindBy != sk)
                {
                    sk = kind_.KindBy;
                    html.Append("<tr height=30><td align=center><a href=\"TimesCat.aspx\"><b>"+kind_.BBSName+"</b></a></td></tr><tr><td>");
                }

                html.Append("<a href=\"TimesCat.aspx\">"+kind_.BoardName + "</a> | ");
                // The count runs across all groups, not per group, so the break falls after every
                // third board overall.
                if (sum_ % 3 == 0)
                {
                    html.Append("<br>");
                }
            }
            html.Append("</td></tr></table>");
            // With no categories, the table built above is discarded.
            if (sum_ == 0)
            {
                catlist.Text = "<br />还没有任何分类";
                return;
            }
            catlist.Text = html.ToString();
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
