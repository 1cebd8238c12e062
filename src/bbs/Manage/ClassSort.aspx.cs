namespace bbs.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Data.OleDb;

	/// <summary>
	///		ClassSort 的摘要说明。
	/// </summary>
	public class ClassSort : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal str;
		private string cataid;
		private manageinc bmm = new manageinc();
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);

			// Parsing and reformatting keeps cataid numeric text; a missing or non-numeric value
			// throws before any database work.
			cataid = int.Parse(Request.QueryString["cataid"]).ToString();
			string strAction = Request.QueryString["action"];
			// The move runs before the list is built. If it fails, ChangePlace transfers away, so
			// the list renders only after a move or when there is no action.
			if(strAction == "up")
			{
				ChangePlace(true, int.Parse(Request.QueryString["forum"]));
			}
			else if(strAction == "down")
			{
				ChangePlace(false, int.Parse(Request.QueryString["forum"]));
			}

			System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();
			int intForumCurrent = 0;
			int intForumLastId = -1;
			string strCataName = "";
			foreach(int intForum in var.ng_catturn)
			{
                var.BoardInfo ForumInfo = (var.BoardInfo)var.ng_catlist[intForum];
                if (ForumInfo.KindBy == cataid)
                {
                    strCataName = ForumInfo.BBSName;
                    // The first matching entry gets a placeholder instead of an up link.
                    if (intForumCurrent == 0)
                    {
                        sbHtml.Append("&nbsp;--&nbsp;&nbsp;<a href=\"ClassSort.aspx?cataid=" + cataid + "&action=down&forum=" + intForum + "\">拉下</a>&nbsp;&nbsp;&nbsp;"
                            + ForumInfo.BoardName + "<br /><br />");
                    }
                    else
                    {
                        sbHtml.Append("<a href=\"ClassSort.aspx?cataid=" + cataid + "&action=up&forum=" + intForum + "\">拉上</a>&nbsp;"
                            + "<a href=\"ClassSort.aspx?cataid=" + cataid + "&action=down&forum=" + intForum + "\">拉下</a>&nbsp;&nbsp;&nbsp;"
                            + ForumInfo.BoardName + "<br /><br />");
                    }
                    intForumLastId = intForum;
                    intForumCurrent++;
                }
            }
			// The down link of the last matching entry becomes a placeholder. For entries 4, 7, 9:
			// 4 has only down, 7 has both, and 9 has only up. With no match, intForumLastId stays
			// -1 and nothing is replaced.
			sbHtml.Replace("<a href=\"ClassSort.aspx?cataid=" + cataid + "&action=down&forum=" + intForumLastId + "\">拉下</a>",
				"&nbsp;--&nbsp;");
			str.Text = "<font class=\"plus\">" + strCataName + "</font><br /><br />" + sbHtml.ToString();
		}

        private void ChangePlace(bool isup, int forum)
        {
            OleDbConnection cn = new OleDbConnection(var.ng_conn);
            cn.Open();
            OleDbCommand oleCmd = new OleDbCommand("select [ng_bbsname],[ng_boardname],[ng_boardby] from [ng_cat] where [ng_bbsby]=" + cataid + " and [id]=" + forum, cn);
            OleDbDataReader oleRead = oleCmd.ExecuteReader();
            if (!oleRead.Read())
            {
                oleRead.Close();
                cn.Close();
                cn.Dispose();
                // Server.Transfer ends the request, so the reader and connection are closed first
                // and the code below is not reached.
                Server.Transfer("Info.aspx?v=err&msg=未找到此分类");
            }

            string nowsort = oleRead["ng_boardby"].ToString();
            string cataname = oleRead["ng_bbsname"].ToString();
            string forumname = oleRead["ng_boardname"].ToString();
            oleRead.Close();

            string strSql;
            // Up picks the nearest smaller ng_boardby in the same class, and down picks the
            // nearest larger one; rows with an equal value are never picked. Example: current 5
            // with neighbours 3 and 8, moving up, gives the other row 5 and this one 3.
            if (isup)
            {
                strSql = "select top 1 [id],[ng_boardby] from [ng_cat] where [ng_bbsby]=" + cataid
                    + " and [ng_boardby]<" + nowsort + " order by [ng_boardby] desc";
            }
            else
            {
                strSql = "select top 1 [id],[ng_boardby] from [ng_cat] where [ng_bbsby]=" + cataid
                    + " and [ng_boardby]>" + nowsort + " order by [ng_boardby]";
            }

            oleCmd.CommandText = strSql;
            oleRead = oleCmd.ExecuteReader();
            if (!oleRead.Read())
            {
                oleRead.Close();
                cn.Close();
                cn.Dispose();
                Server.Transfer("Info.aspx?v=err&msg=此分类已经处于临界位置，不能执行此操作");
            }

            string swapforum = oleRead["id"].ToString();
            string swapsort = oleRead["ng_boardby"].ToString();
            oleRead.Close();

            oleCmd.CommandText = "update [ng_cat] set [ng_boardby]=" + nowsort + " where [id]=" + swapforum;
            oleCmd.ExecuteNonQuery();

            oleCmd.CommandText = "update [ng_cat] set [ng_boardby]=" + swapsort + " where [id]=" + forum;
            oleCmd.ExecuteNonQuery();

            bmm.GlobalForum(cn);
            cn.Close();
            cn.Dispose();

            bmm.AddLog_Manage("将分类(<font class=\"plus\">" + cataname + "</font>)中的小类(<font class=\"plus\">" + forumname + "</font>)"
                + (isup ? "上拉" : "下拉"));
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
