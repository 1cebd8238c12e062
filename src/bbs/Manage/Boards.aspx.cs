namespace bbs.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Data.OleDb;

	/// <summary>
	///		Boards 的摘要说明。
	/// </summary>
	public class Boards : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.LinkButton globalsort;
        protected System.Web.UI.WebControls.Literal forumlist;
        private manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);

			System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

			int intForumCurrent = 0;
			string strKind = "";
			// A heading is written only when KindBy differs from the previous entry, so
			// ng_boardturn must keep entries of one category together or that heading repeats.
			foreach(int intForum in var.ng_boardturn)
			{
				intForumCurrent ++;
                var.BoardInfo ForumInfo = (var.BoardInfo)var.ng_boardlist[intForum];
				if(ForumInfo.KindBy != strKind)
				{
					strKind = ForumInfo.KindBy;
					sbHtml.Append("<br /><br /><font class=\"plus\" style=\"FONT-SIZE: 12pt\">" + ForumInfo.BBSName
						+ "</font><br /><a href=\"EditBoard.aspx?cataid=" + strKind + "&cataname="
						+ Server.UrlEncode(ForumInfo.BBSName) + "\">编辑分类名</a>&nbsp;|&nbsp;"
						+ "<a href=\"javascript:catadel(" + strKind + ",'"
						+ Server.UrlEncode(ForumInfo.BBSName) + "')\">删除该分类</a>&nbsp;|&nbsp;"
						+ "<a href=\"ForumSort.aspx?cataid=" + strKind + "\">分类内论坛排序</a><HR align=\"left\">");
				}
				sbHtml.Append("<li><b>" + ForumInfo.BoardName + "</b><br />"
					+ "<a href=\"ForumEdit.aspx?forum=" + intForum + "\">编辑该论坛</a>&nbsp;|&nbsp;"
					+ "<a href=\"ForumDo.aspx?forum=" + intForum + "&action=rebuild\">修复该论坛</a>&nbsp;|&nbsp;"
					+ "<a href=\"javascript:forumdel(" + intForum + ")\">删除该论坛</a>&nbsp;|&nbsp;"
					+ "<a href=\"MoveBoard.aspx?forum=" + intForum + "\">移动到其他分类</a>&nbsp;|&nbsp;"
					+ (ForumInfo.NewVar
						? "<a href=\"Configs.aspx?forum=" + intForum + "\">编辑自定义选项</a>&nbsp;|&nbsp;"
							+ "<a href=\"javascript:delconfig(" + intForum + ")\">删除自定义选项</a>"
						: "<a href=\"Configs.aspx?forum=" + intForum + "\">新建自定义选项</a>")
					+ "&nbsp;|&nbsp;<a href=\"javascript:delother(" + intForum + ", 'delxzb', '公告')\">删除此论坛所有小字报</a>&nbsp;|&nbsp;"
					+ "<a href=\"javascript:delother(" + intForum + ", 'delannouncements', '公告')\">删除此论坛所有公告</a></li><br /><br />");
			}
			// Zero visited entries means ng_boardturn was empty, so the placeholder is shown
			// instead.
			if(intForumCurrent == 0)
			{
				forumlist.Text = "<br /><br />还没有任何分类和论坛";
			}
			else
			{
				forumlist.Text = sbHtml.ToString();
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
            // GlobalForum receives the connection already open; it is closed and disposed only
            // after the call.
            bmm.GlobalForum(cn);
			cn.Close();
            cn.Dispose();
			bmm.AddLog_Manage("初始化论坛排序");
            // Server.Transfer ends the current request, so cleanup and the log entry must come
            // first.
            Server.Transfer("Info.aspx?msg=论坛排序已经初始化");
		}
	}
}
