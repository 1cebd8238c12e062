namespace bbs.Manage
{
	using System;
	using System.Data.OleDb;
	using System.Text;

	/// <summary>
	/// 分类内论坛排序 (Boards 的“分类内论坛排序”)，同 ClassSort 排序商品小类
	/// </summary>
	public class ForumSort : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal str;
		private manageinc bmm=new manageinc();
		private string cataid;

		/// <summary>
		/// Runs on every request. cataid must be present and parse as an int, or int.Parse throws.
		/// Formatting it back through int leaves only a plain number in the value later put into
		/// SQL and links.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			cataid=int.Parse(Request.QueryString["cataid"]).ToString();
			string action=Request.QueryString["action"];
			if(action=="up" || action=="down")
			{
				ChangePlace(action=="up",int.Parse(Request.QueryString["forum"]));
			}
			StringBuilder sb=new StringBuilder();
			string cataname="";
			// ng_boardturn gives the display order, and only boards whose KindBy equals cataid are
			// listed. cataname ends up as the BBSName of the last match, and stays empty when the
			// category has no boards.
			foreach(int i in var.ng_boardturn)
			{
				var.BoardInfo bi=(var.BoardInfo)var.ng_boardlist[i];
				if(bi.KindBy==cataid)
				{
					cataname=bi.BBSName;
					string url="ForumSort.aspx?cataid="+cataid+"&forum="+i+"&action=";
					sb.Append("<a href=\""+url+"up\">拉上</a>&nbsp;<a href=\""+url+"down\">拉下</a>&nbsp;&nbsp;&nbsp;"+bi.BoardName+"<br /><br />");
				}
			}
			str.Text="<font class=\"plus\">"+cataname+"</font><br /><br />"+sb.ToString();
		}

		/// <summary>
		/// Swaps the ng_boardby value of this forum with its nearest neighbour in the same
		/// category. For example, moving up from 5 when the next smaller value is 3 leaves the
		/// forum at 3 and the neighbour at 5.
		/// </summary>
		private void ChangePlace(bool isup,int forum)
		{
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand("select [ng_boardby],[ng_boardname] from [ng_board] where [ng_bbsby]="+cataid+" and [id]="+forum,conn);
			OleDbDataReader dr=cmd.ExecuteReader();
			if(!dr.Read())
			{
				dr.Close();
				conn.Close();
				conn.Dispose();
				// Server.Transfer ends the request, so nothing below runs when the forum is not in
				// this category.
				Server.Transfer("Info.aspx?v=err&msg=未找到此论坛");
			}
			string nowsort=dr["ng_boardby"].ToString();
			string name=dr["ng_boardname"].ToString();
			dr.Close();
			// Strict < or > with top 1 picks the closest smaller value for up, or the closest
			// larger for down. A board with an equal sort value is never picked.
			cmd.CommandText="select top 1 [id],[ng_boardby] from [ng_board] where [ng_bbsby]="+cataid+" and [ng_boardby]"+(isup?"<"+nowsort+" order by [ng_boardby] desc":">"+nowsort+" order by [ng_boardby]");
			dr=cmd.ExecuteReader();
			if(!dr.Read())
			{
				dr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=此论坛已经处于临界位置，不能执行此操作");
			}
			string swapforum=dr["id"].ToString();
			string swapsort=dr["ng_boardby"].ToString();
			dr.Close();
			cmd.CommandText="update [ng_board] set [ng_boardby]="+nowsort+" where [id]="+swapforum;
			cmd.ExecuteNonQuery();
			cmd.CommandText="update [ng_board] set [ng_boardby]="+swapsort+" where [id]="+forum;
			cmd.ExecuteNonQuery();
			// Runs after both updates and before the connection closes, because it is handed this
			// open connection.
			bmm.GlobalForum(conn);
			conn.Close();
			conn.Dispose();
			bmm.AddLog_Manage("将论坛(<font class=\"plus\">"+name+"</font>)"+(isup?"上拉":"下拉"));
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load+=new System.EventHandler(this.Page_Load);
		}
	}
}
