using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace bbs.Manage
{
	/// <summary>
	/// DelUser 的摘要说明。
	/// </summary>
	public class DelUser : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.CheckBox delpost;
		protected System.Web.UI.WebControls.Button delnow;

		private manageinc bmm = new manageinc();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			
			bmm.CheckUser(false);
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
			this.delnow.Click += new System.EventHandler(this.delng_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void delng_Click(object sender, System.EventArgs e)
		{
			string r_name = Request.QueryString["name"];
			System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection( var.ng_conn );
			conn.Open();
			System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand("select [id],[upavatar] from [ng_user] where [username]=?",conn);
			cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("username",System.Data.OleDb.OleDbType.VarWChar,12,"username"));
			cmd.Parameters["username"].Value=r_name;
			System.Data.OleDb.OleDbDataReader dr = cmd.ExecuteReader();
			if (!dr.Read()) {
				conn.Close();
				conn.Dispose();
				// Server.Transfer ends the request, so nothing below runs for an unknown user.
				Server.Transfer("Info.aspx?v=err&msg=此用户未找到");
			}
			// These are copied out before the reader closes and the row is deleted, because both
			// feed the avatar cleanup below.
			string uid = dr["id"].ToString();
			string upavatar = dr["upavatar"].ToString();
			dr.Close();
			// This reuses the username parameter from the select. A count other than one stops
			// here, before any messages or posts are touched.
			cmd.CommandText = "delete from [ng_user] where [username]=?";
			if (cmd.ExecuteNonQuery() != 1) {
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=此用户未找到");
			}

			// OleDb binds ? by position, so the parameters are added in placeholder order.
			cmd.Parameters.Clear();
			cmd.CommandText = "delete from [ng_qq] where ([fromwho]=? and [sendbox]=?) or ([towho]=? and [sendbox]=?)";
			cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("fromwho",System.Data.OleDb.OleDbType.VarWChar,20,"fromwho"));
			cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("sendbox1",System.Data.OleDb.OleDbType.Boolean,2,"sendbox1"));
			cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("towho",System.Data.OleDb.OleDbType.VarWChar,20,"towho"));
			cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("sendbox2",System.Data.OleDb.OleDbType.Boolean,2,"sendbox2"));
			cmd.Parameters["fromwho"].Value = r_name;
			cmd.Parameters["sendbox1"].Value = true;
			cmd.Parameters["towho"].Value = r_name;
			cmd.Parameters["sendbox2"].Value = false;
			cmd.ExecuteNonQuery();

			string mypost;
			if (delpost.Checked) {
				mypost = "和帖子";
				cmd.Parameters.Clear();
				cmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("writer",System.Data.OleDb.OleDbType.VarWChar,12,"writer"));
				cmd.Parameters["writer"].Value = r_name;
				cmd.CommandText = "delete from [ng_topic] where [writer]=?";
				cmd.ExecuteNonQuery();
				cmd.CommandText = "delete from [ng_post] where [writer]=?";
				cmd.ExecuteNonQuery();

				// This needs the open connection, so it stays before the close.
				bmm.GlobalForum(conn);
			} else {
				mypost="";
				cmd.CommandText = "select count(id) as co from [ng_user]";
				int regnum = (int)cmd.ExecuteScalar();
				cmd.CommandText = "select top 1 [username] from [ng_user] order by [joineddate] desc";
				System.Data.OleDb.OleDbDataReader drb = cmd.ExecuteReader();
				string lastuser;
				if (drb.Read()) {
					lastuser=drb["username"].ToString();
				} else {
					lastuser="";
				}
				drb.Close();
				// Both cached values change together under the lock that other writers of var
				// take.
				lock(typeof(var)){
					var.ng_regusernum=regnum;
					var.ng_lastreguser=lastuser;
				}
			}
			conn.Close();
			conn.Dispose();

			System.Text.RegularExpressions.Regex ff = new System.Text.RegularExpressions.Regex(@"(http://[A-Za-z0-9\./=\?%\-&_~`@':+!]+)$");
			if (!ff.IsMatch(upavatar)) {
				try {
					System.IO.File.Delete(Server.UrlDecode(upavatar.Replace("<upicopath>",var.ng_apppath+var.ng_upico).Replace("<userid>",uid)));
				} catch{}
			}

			bmm.AddLog_Manage("删除用户(<font class=\"plus\">"+r_name+"</font>)的资料"+mypost);
			Server.Transfer("Info.aspx?msg=已经完全删除此用户的资料"+mypost);
		}


	}
}
