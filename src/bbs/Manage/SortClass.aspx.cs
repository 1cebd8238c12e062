namespace bbs.Manage
{
	using System;
	using System.Data.OleDb;
	using System.Text;

	/// <summary>
	///论坛板块排序 
	/// </summary>
	public class SortClass : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal str;
		manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			string action = Request.QueryString["action"];
			if(action == "up")
				ChangePlace(true,int.Parse(Request.QueryString["cataid"]));
			else if(action == "down")
				ChangePlace(false,int.Parse(Request.QueryString["cataid"]));
			StringBuilder sb = new StringBuilder();
			string lastCat = "";
			int n = 0;
			var.BoardInfo catInfo;
			foreach(int turnid in var.ng_catturn)
			{
				catInfo =(var.BoardInfo) var.ng_catlist[turnid];
				
				if(catInfo.KindBy!=lastCat)
				{
					lastCat = catInfo.KindBy;
					if(n==0)
						sb.Append("&nbsp;--&nbsp;&nbsp;<a href=\"SortClass.aspx?action=down&cataid="+lastCat+"\">拉下</a>&nbsp;&nbsp;&nbsp;"+catInfo.BBSName+"<br /><br />");
					else
						sb.Append("<a href=\"SortClass.aspx?action=up&cataid="+lastCat+"\">拉上</a>&nbsp;<a href=\"SortClass.aspx?action=down&cataid="+lastCat+"\">拉下</a>&nbsp;&nbsp;&nbsp;"+catInfo.BBSName+"<br /><br />");
					n++;
				}
			}
			sb = sb.Replace("<a href=\"SortClass.aspx?action=down&cataid="+lastCat+"\">拉下</a>","&nbsp;--&nbsp;");
			str.Text = sb.ToString();
		}

		/// <summary>
		/// Swaps the ng_bbsby of a category in ng_cat with the nearest lower value (up) or the
		/// nearest higher value (down).
		/// </summary>
		private void ChangePlace(bool isup,int cataid)
		{
			string setSql;
			if(isup)
				setSql = "select top 1 [ng_bbsby] from [ng_cat] where [ng_bbsby]<"+cataid+" order by [ng_bbsby] desc";
			else
				setSql = "select top 1 [ng_bbsby] from [ng_cat] where [ng_bbsby]>"+cataid+" order by [ng_bbsby]";
			OleDbConnection conn = new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand("select top 1 [ng_bbsname] from [ng_cat] where [ng_bbsby]="+cataid,conn);
			OleDbDataReader dr = cmd.ExecuteReader();
			if(!dr.Read())
			{
				dr.Close();
				conn.Close();
				conn.Dispose();
				// Server.Transfer ends the request, so a missing category or an edge position
				// stops before any update.
				Server.Transfer("Info.aspx?v=err&msg=未找到此分类");
			}
			string cataname = dr["ng_bbsname"].ToString();
			dr.Close();
			cmd.CommandText = setSql;
			dr = cmd.ExecuteReader();
			if(!dr.Read())
			{
				dr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=此分类已经处于临界位置，不能执行此操作");
			}
			string othercataid = dr["ng_bbsby"].ToString();
			dr.Close();
			// Three steps through -1 so the two groups never share a value mid-swap, e.g. 2 and 4:
			// 4→-1, 2→4, -1→2.
			cmd.CommandText = "update [ng_cat] set [ng_bbsby]=-1 where [ng_bbsby]="+othercataid;
			cmd.ExecuteNonQuery();
			cmd.CommandText = "update [ng_cat] set [ng_bbsby]="+othercataid+" where [ng_bbsby]="+cataid;
			cmd.ExecuteNonQuery();
			cmd.CommandText = "update [ng_cat] set [ng_bbsby]="+cataid+" where [ng_bbsby]=-1";
			cmd.ExecuteNonQuery();
			// Called while the connection is still open, since it is handed conn.
			bmm.GlobalForum(conn);
			conn.Close();conn.Dispose();
			bmm.AddLog_Manage("将分类(<font class=\"plus\">"+cataname+"</font>)"+(isup?"上拉":"下拉"));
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
