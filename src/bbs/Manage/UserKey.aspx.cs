namespace bbs.Manage
{
	using System;
	using System.Data.OleDb;
	using System.Text;

	/// <summary>
	/// 列出用户名以某个字开头的用户 (SearchUser 的首字链接)
	/// </summary>
	public class UserKey : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal userlist;

		private void Page_Load(object sender, System.EventArgs e)
		{
			new manageinc().CheckUser(true);
			string key=(Request.QueryString["keyword"]+"").Trim();
			if(key=="")
			{
				Server.Transfer("Info.aspx?v=err&msg=必须指定用户名的首字");
			}
			StringBuilder sb=new StringBuilder();
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand("select [username],[joineddate],[postnum] from [ng_user] where [username] like ? order by [username]",conn);
			cmd.Parameters.AddWithValue("?",key+"%");
			OleDbDataReader dr=cmd.ExecuteReader();
			while(dr.Read())
			{
				string n=dr["username"].ToString();
				sb.Append("<br /><br /><font class=\"plus\">"+n+"</font><hr align=\"left\" />"
					+"[<a href=\"UserEdit.aspx?name="+Server.UrlEncode(n)+"\">编辑资料</a>]&nbsp;"
					+"[<a href=\"javascript:rt('"+n+"')\">编辑威望</a>]&nbsp;"
					+"[<a href=\"DelUser.aspx?name="+Server.UrlEncode(n)+"\">删除帐号</a>]"
					+"<br />注册时间："+((DateTime)dr["joineddate"]).AddHours(var.ng_timespan).ToString("yyyy-MM-dd HH:mm")
					+"<br />发帖总数："+dr["postnum"]);
			}
			dr.Close();
			conn.Close();
			conn.Dispose();
			userlist.Text=sb.Length==0?"没有符合条件的用户":sb.ToString();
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
