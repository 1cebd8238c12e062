using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.IO;

namespace bbs.Manage
{
	/// <summary>
	/// DelBoard 的摘要说明。
	/// </summary>
	public class DelBoard : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			manageinc bmm=new manageinc();
			bmm.CheckUser(false);
			// int.Parse throws on a missing or non-numeric id, so only digits reach the SQL text
			// built from tmpby.
			int cataid=int.Parse(Request.QueryString["cataid"]);
			string tmpby=cataid.ToString();
			string cataname=Request.QueryString["cataname"];
			string forumidlist="";
			OleDbConnection myConnection=new OleDbConnection(var.ng_conn);
			myConnection.Open();
			OleDbCommand myCommand=new OleDbCommand("select [id] from [ng_board] where [ng_bbsby]="+tmpby+" and [ng_bbsname]=?",myConnection);
			myCommand.Parameters.Add(new OleDbParameter("ng_bbsname", OleDbType.VarWChar,50, "ng_bbsname"));
			myCommand.Parameters["ng_bbsname"].Value=cataname;
			OleDbDataReader myReader=myCommand.ExecuteReader(); 
			while(myReader.Read())
			{
				forumidlist+=","+myReader["id"].ToString();
			}
			myReader.Close();
			if(forumidlist=="")
			{
				myConnection.Close();
				myConnection.Dispose();
				// Server.Transfer ends the request here, so nothing below runs when no board
				// matched.
				Server.Transfer("Info.aspx?v=err&msg=更新失败,可能是多个管理员同时进行了操作造成数据不同步");
			}
			// Drops the leading comma, turning ",3,7" into "3,7" for the IN lists.
			forumidlist=forumidlist.Substring(1);
			myCommand.CommandText="delete from [ng_board] where [id] in ("+forumidlist+")";
			myCommand.ExecuteNonQuery();
			myCommand.CommandText="delete from [ng_topic] where [forumid] in ("+forumidlist+")";
			myCommand.ExecuteNonQuery();
			myCommand.CommandText="delete from [ng_post] where [forumid] in ("+forumidlist+")";
			myCommand.ExecuteNonQuery();
			// Shifts later categories down one to close the gap, so deleting category 2 makes
			// category 3 become 2.
			myCommand.CommandText="update [ng_board] set [ng_bbsby]=[ng_bbsby]-1 where [ng_bbsby]>"+tmpby;
			myCommand.ExecuteNonQuery();

			bmm.GlobalForum(myConnection);
			myConnection.Close();
			myConnection.Dispose();
			// Each board id names its own upload folder, removed only after the database work.
			foreach(string fn in forumidlist.Split(','))
			{
				try
				{
					Directory.Delete(var.ng_apppath+var.ng_uptop+fn+@"\",true);
				}
				catch
				{
				}
			}
			bmm.AddLog_Manage("删除分类(<font class=\"plus\">"+cataname+"</font>)");
			Server.Transfer("Info.aspx?msg=已经成功删除了此分类以及此分类下的所有论坛和帖子");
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
