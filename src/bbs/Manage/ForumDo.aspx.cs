namespace bbs.Manage
{
	using System;
	using System.Data.OleDb;
	using System.IO;

	/// <summary>
	/// Boards 中对一个论坛的操作：rebuild 修复(重新统计)、delete 删除论坛和帖子、delxzb 删除小字报、delannouncements 删除公告
	/// </summary>
	public class ForumDo : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			manageinc bmm=new manageinc();
			bmm.CheckUser(false);
			int forum=int.Parse(Request.QueryString["forum"]);
			// Stops before the BoardName lookup below, which needs the forum to be in
			// ng_boardlist.
			if(!var.ng_boardlist.ContainsKey(forum))
			{
				Server.Transfer("Info.aspx?v=err&msg=此论坛不存在");
			}
			string name=((var.BoardInfo)var.ng_boardlist[forum]).BoardName;
			string action=Request.QueryString["action"],what;
			string[] sql;
			switch(action)
			{
				case "rebuild":
					what="修复论坛";
					// An empty list means no deletes run. Only GlobalForum below is called.
					sql=new string[0];
					break;
				case "delete":
					what="删除论坛";
					sql=new string[]{"delete from [ng_board] where [id]=","delete from [ng_topic] where [forumid]=","delete from [ng_post] where [forumid]=","delete from [ng_note] where [forum]=","delete from [ng_msg] where [smsgforum]="};
					break;
				case "delxzb":
					what="删除小字报";
					sql=new string[]{"delete from [ng_msg] where [smsgforum]="};
					break;
				case "delannouncements":
					what="删除公告";
					sql=new string[]{"delete from [ng_note] where [forum]="};
					break;
				default:
					Server.Transfer("Info.aspx?v=err");
					return;
			}
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand("",conn);
			foreach(string s in sql)
			{
				// forum came from int.Parse, so only a number is appended to each statement.
				cmd.CommandText=s+forum;
				cmd.ExecuteNonQuery();
			}
			bmm.GlobalForum(conn);
			conn.Close();
			conn.Dispose();
			if(action=="delete")
			{
				// Errors from removing the upload folder, including a missing folder, are ignored.
				// The database deletes have already been done by this point.
				try
				{
					Directory.Delete(var.ng_apppath+var.ng_uptop+forum+"\\",true);
				}
				catch
				{
				}
			}
			bmm.AddLog_Manage(what+"(<font class=\"plus\">"+name+"</font>)");
			Server.Transfer("Info.aspx?msg="+what+"的操作已经完成");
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
