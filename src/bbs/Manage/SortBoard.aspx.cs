namespace bbs.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using System.Text;

	/// <summary>
	/// Admin page that reorders the entries of ng_board by swapping their ng_bbsby values with a
	/// neighbour.
	/// </summary>
	public class SortBoard : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal str;
		private manageinc bmm=new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			string action=Request.QueryString["action"];
			// A missing or non-numeric cataid makes int.Parse throw. The swap runs before the list
			// below is built.
			if (action=="up") {ChangePlace(true,int.Parse(Request.QueryString["cataid"]));}
			else if (action=="down") {ChangePlace(false,int.Parse(Request.QueryString["cataid"]));}

			StringBuilder s=new StringBuilder();
		
			string lastkind="";
			int i=0;
			// One line per change of KindBy, so entries sharing a KindBy must be adjacent in
			// ng_boardturn. The first line gets no up link.
			foreach(int id in var.ng_boardturn)
			{
				var.BoardInfo binfo=(var.BoardInfo)var.ng_boardlist[id];
				if (binfo.KindBy!=lastkind)
				{
					lastkind=binfo.KindBy;
					if (i==0) {s.Append("&nbsp;--&nbsp;&nbsp;<a href=\"SortBoard.aspx?action=down&cataid=" + lastkind + "\">拉下</a>&nbsp;&nbsp;&nbsp;" + binfo.BBSName + "<br /><br />");}
					else {s.Append("<a href=\"SortBoard.aspx?action=up&cataid=" + lastkind + "\">拉上</a>&nbsp;<a href=\"SortBoard.aspx?action=down&cataid=" + lastkind + "\">拉下</a>&nbsp;&nbsp;&nbsp;" + binfo.BBSName + "<br /><br />");}
					i++;
				}
			}
			// The last group is only known after the loop, so its down link is replaced here. With
			// a single group, that line shows neither link.
			s=s.Replace("<a href=\"SortBoard.aspx?action=down&cataid=" + lastkind + "\">拉下</a>","&nbsp;--&nbsp;");
			this.str.Text=s.ToString();
		}

		private void ChangePlace(bool isup,int cataid)
		{
			string sql;
			// Up takes the nearest lower ng_bbsby and down the nearest higher one.
			if (isup) {sql="select top 1 [ng_bbsby] from [ng_board] where [ng_bbsby]<" + cataid + " order by [ng_bbsby] desc";}
			else {sql="select top 1 [ng_bbsby] from [ng_board] where [ng_bbsby]>" + cataid + " order by [ng_bbsby]";}
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand comm=new OleDbCommand("select top 1 [ng_bbsname] from [ng_board] where [ng_bbsby]=" + cataid,conn);
			OleDbDataReader objreader=comm.ExecuteReader();
			if (!objreader.Read())
			{
				objreader.Close();
				conn.Close();
				conn.Dispose();
				// Server.Transfer ends the request here, so the code below never sees a missing
				// row.
				Server.Transfer("Info.aspx?v=err&msg=未找到此分类");
			}
			string cataname=objreader["ng_bbsname"].ToString();
			objreader.Close();
			comm.CommandText=sql;
			objreader=comm.ExecuteReader();
			if (!objreader.Read())
			{
				objreader.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=此分类已经处于临界位置，不能执行此操作");
			}
			string idby=objreader["ng_bbsby"].ToString();
			objreader.Close();

			// Swap through -1, e.g. 3 with 5: 5→-1, 3→5, -1→3. A direct swap would merge both sets
			// of rows, and any row already holding -1 would be swept into the swap.
			comm.CommandText="update [ng_board] set [ng_bbsby]=-1 where [ng_bbsby]=" + idby;
			comm.ExecuteNonQuery();
			comm.CommandText="update [ng_board] set [ng_bbsby]=" + idby + " where [ng_bbsby]=" + cataid;
			comm.ExecuteNonQuery();
			comm.CommandText="update [ng_board] set [ng_bbsby]=" + cataid + " where [ng_bbsby]=-1";
			comm.ExecuteNonQuery();

			// Takes the open connection, so it must run before Close.
			bmm.GlobalForum(conn);
			conn.Close();
			conn.Dispose();
			bmm.AddLog_Manage("将分类(<font class=\"plus\">" + cataname + "</font>)" + (isup?"上拉":"下拉"));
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
