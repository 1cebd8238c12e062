using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.Text;
using bbs;

namespace bbs.Manage
{
	public partial class SearchUser : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList usertype;
		protected System.Web.UI.WebControls.Literal userlist;
		protected System.Web.UI.WebControls.Literal nameOnelist;

		/// <summary>
		/// Runs on every request, including the postback from usertype. Load fires before control
		/// events, so the letter index is rebuilt before the list handler runs.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			manageinc bmm = new manageinc();
			bmm.CheckUser(true);

			userlist.Text = "没有符合条件的用户";
			
			DataSet myDataSet = new DataSet();
			OleDbConnection myConn = new OleDbConnection(bbs.var.ng_conn);
			myConn.Open();
			OleDbDataAdapter myComm = new OleDbDataAdapter();
			myComm.SelectCommand = new OleDbCommand("select [username] from [ng_user] order by [username]",myConn);
			myComm.Fill(myDataSet,"reguser");
			myComm.Dispose();
			myConn.Close();
			myConn.Dispose();

			string nameOne = "";
			string nshow;
			foreach(DataRow mdr in myDataSet.Tables["reguser"].Rows)
			{
				// The key is the first character of the name in upper case, so "amy" and "Adam"
				// share "A". An empty username would make Substring throw.
				nshow = mdr["username"].ToString().Substring(0,1).ToUpper();

				// Duplicates are skipped by searching the link text built so far. Because the rows
				// are sorted, the letters appear in username order.
				if(nameOne.IndexOf("<a href=\"UserKey.aspx?keyword=" + nshow + "\">" + nshow + "</a> ")==-1)
				{
					nameOne = nameOne + "<a href=\"UserKey.aspx?keyword=" + nshow + "\">" + nshow + "</a> ";
				}
			}

			nameOnelist.Text = nameOne;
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
			this.usertype.SelectedIndexChanged +=new EventHandler(usertype_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Only the named groups are listed. Any other value returns and leaves the default text
		/// set in Page_Load.
		/// </summary>
		private void usertype_SelectedIndexChanged(Object sender, EventArgs e)
		{
			string strw;
			ArrayList pars = new ArrayList();
			switch(usertype.SelectedItem.Value)
			{
				case "管理员":
					// An empty list returns early, because "".Split(',') would otherwise query for
					// one empty name.
					if(var.list_tz == "") return;
					strw = "[username] in (" + InList(var.list_tz, pars) + ")";
					break;
				case "总版主":
					if(var.list_zbz == "") return;
					strw = "[username] in (" + InList(var.list_zbz, pars) + ")";
					break;
				case "版主":
					if(var.list_bz == "") return;
					strw = "[username] in (" + InList(var.list_bz, pars) + ")";
					break;
				case "认证用户":
					if(var.list_rz == "") return;
					strw = "[username] in (" + InList(var.list_rz, pars) + ")";
					break;
				case "禁止发言用户":
					if(var.list_disnew == "") return;
					strw = "[username] in (" + InList(var.list_disnew, pars) + ")";
					break;
				case "屏蔽发言用户":
					if(var.list_disall=="") return;
					strw = "[username] in (" + InList(var.list_disall, pars) + ")";
					break;
				default:
					return;
			}
			DataSet myDataSet = new DataSet();
			OleDbConnection myConn = new OleDbConnection(var.ng_conn);
			myConn.Open();
			OleDbDataAdapter myComm = new OleDbDataAdapter();
			myComm.SelectCommand = new OleDbCommand("select [username],[joineddate],[lastposttopic],[lastpostdate],[postnum] from [ng_user] where " + strw + " order by [username]",myConn);
			foreach(string pv in pars)
			{
				myComm.SelectCommand.Parameters.AddWithValue("?", pv);
			}
			myComm.Fill(myDataSet,"reguser");
			myComm.Dispose();
			myConn.Close();
			myConn.Dispose();
			
			StringBuilder sb = new StringBuilder("");
			string sname;
			foreach(DataRow mdr in myDataSet.Tables["reguser"].Rows)
			{
				sname = mdr["username"].ToString();

				sb.Append(
					"<br /><br /><font class=\"plus\">" + sname + "</font><hr align=\"left\" />" +
					"[<a href=\"UserEdit.aspx?name=" + sname + "\">编辑资料</a>]&nbsp;" +
					"[<a href=\"javascript:rt('" + sname + "')\">编辑威望</a>]&nbsp;" +
					"[<a href=\"DelUser.aspx?name=" + sname + "\">删除帐号</a>]" + 
					"<br />注册时间：" + ((DateTime)mdr["joineddate"]).AddHours((double)var.ng_timespan).ToString("yyyy-MM-dd HH:mm") +
					"<br />发帖总数：" + mdr["postnum"] +
					"<br />最后发表：");

				if(mdr["lastposttopic"].ToString()!="")
				{
					// The stored link points at Topics.aspx in the same folder. It is prefixed
					// with "../" because this page sits one level down in Manage.
					sb.Append(mdr["lastposttopic"].ToString().Replace("<a target=\"_blank\" href=\"Topics.aspx?forum=",
						"<a target=\"_blank\" href=\"../Topics.aspx?forum=") +
						" (" + ((DateTime)mdr["lastpostdate"]).AddHours((double)var.ng_timespan).ToString("yyyy-MM-dd HH:mm") + ")");
				}
				else
				{
					sb.Append("没有发表过");
				}
			}

			string searchResult = sb.ToString().Trim();
			// If no rows were found, the default text from Page_Load stays.
			if(searchResult != "")
			{
				userlist.Text = searchResult;
			}
		}

		/// <summary>
		/// For "a,b" this returns "?,?" and appends a and b to pars, in the order the placeholders
		/// appear.
		/// </summary>
		private static string InList(string list, ArrayList pars)
		{
			StringBuilder sb = new StringBuilder();
			foreach(string name in list.Split(','))
			{
				if(sb.Length > 0) sb.Append(",");
				sb.Append("?");
				pars.Add(name);
			}
			return sb.ToString();
		}
	}
}
