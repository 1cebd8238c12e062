namespace bbs.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Data.OleDb;

	/// <summary>
	///		AllCat 的摘要说明。
	/// </summary>
	public class AllCat : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.LinkButton globalsort;
        protected System.Web.UI.WebControls.Literal catlist;
        private manageinc bmm = new manageinc();
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);

            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

            int intForumCurrent = 0;
            string strKind = "";
            // A heading is written only when KindBy differs from the previous entry, so ng_catturn
            // must keep entries of one class together or that class heading repeats.
            foreach (int intForum in var.ng_catturn)
            {
                intForumCurrent++;
                var.BoardInfo ForumInfo = (var.BoardInfo)var.ng_catlist[intForum];
                if (ForumInfo.KindBy != strKind)
                {
                    strKind = ForumInfo.KindBy;
                    sbHtml.Append("<br /><br /><font class=\"plus\" style=\"FONT-SIZE: 12pt\">" + ForumInfo.BBSName +
                        "</font><br /><a href=\"EditClass.aspx?cataid=" + strKind + "&cataname=" +
                        Server.UrlEncode(ForumInfo.BBSName) + "\">编辑大类名称</a>&nbsp;|&nbsp;" +
                        "<a href=\"javascript:catadel(" + strKind + ",'" + Server.UrlEncode(ForumInfo.BBSName) + "')\">删除该大类</a>&nbsp;|&nbsp;" +
                        "<a href=\"ClassSort.aspx?cataid=" + strKind + "\">大类内小类排序</a><HR align=\"left\">");
                }
                sbHtml.Append("<li><b>" + ForumInfo.BoardName + "</b><br />" +
                    "<a href=\"CatEdit.aspx?forum=" + intForum + "\">编辑该小类</a>&nbsp;|&nbsp;" +
                    "<a href=\"javascript:forumdel(" + intForum + ")\">删除该小类</a>&nbsp;|&nbsp;" +
                    "<a href=\"MoveCat.aspx?forum=" + intForum + "\">移动到其他大类</a></li><br /><br />");
            }
            // The entry count is checked, not the builder, so an empty ng_catturn shows the
            // placeholder text.
            if (intForumCurrent == 0)
            {
                catlist.Text = "<br /><br />还没有任何商品分类";
            }
            else
            {
                catlist.Text = sbHtml.ToString();
            }
        }

		#region Web Form 设计器生成的代码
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
			this.globalsort.Click += new System.EventHandler(this.globalsort_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void globalsort_Click(object sender, System.EventArgs e)
		{
            OleDbConnection cn = new OleDbConnection(var.ng_conn);
            cn.Open();
            // GlobalForum receives the connection already open; this handler closes and disposes
            // it afterwards.
            bmm.GlobalForum(cn);
			cn.Close();
            cn.Dispose();
			bmm.AddLog_Manage("商品分类初始化排序完毕");
            // Server.Transfer ends the current request, so the connection must be closed and the
            // log written before it.
            Server.Transfer("Info.aspx?msg=商品分类初始化排序完毕");
		}
	}
}
