using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data.OleDb;
using System.IO;

namespace bbs.Manage
{
	public partial class OutEmail : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList usertype;
		protected System.Web.UI.HtmlControls.HtmlInputHidden r_selftext;
		protected System.Web.UI.WebControls.Button getnow;
		protected System.Web.UI.WebControls.Literal msg;
		protected System.Web.UI.WebControls.LinkButton delfile;

		manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			bmm.CheckUser(false);

			if(!Page.IsPostBack)
			{
				delfile.Visible = false;
			}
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
			this.getnow.Click +=new EventHandler(getng_Click);
			this.delfile.Click +=new EventHandler(delfile_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Builds a filter for the chosen group, reads each matching username and email, and writes
		/// them to a CSV under images\emaillist. Any early return leaves the default message in
		/// place.
		/// </summary>
		private void getng_Click(Object sender, EventArgs e)
		{
			// This text stays if a branch returns early or the query finds no rows. It is replaced
			// only after a file is written.
			msg.Text = "没有符合条件的用户";
			string strw;
			ArrayList pars = new ArrayList();
			switch(usertype.SelectedItem.Value)
			{
				case "请选择一个分类":
					msg.Text = "请选择一个分类";
					return;
				case "自定义导出名单":		//自定义导出名单
					string s = r_selftext.Value.Trim();
					if(s=="")
					{
						return;
					}
					// InList queues one value per "?" in order. OleDb parameters are matched by
					// position, not by name.
					strw = " where [username] in (" + InList(s, pars) + ")";
					break;
				case "所有用户":		//所有用户
					strw = "";
					break;
				case "管理员":		//管理员
					// Returning here avoids querying with one empty name, because "".Split(',')
					// yields a single empty string.
					if(bbs.var.list_tz == "") return;
					strw = " where [username] in (" + InList(bbs.var.list_tz, pars) + ")";
					break;
				case "总版主":		//总版主
					if(bbs.var.list_zbz == "") return;
					strw = " where [username] in (" + InList(bbs.var.list_zbz, pars) + ")";
					break;
				case "版主":		//版主
					if(bbs.var.list_bz == "") return;
					strw = " where [username] in (" + InList(bbs.var.list_bz, pars) + ")";
					break;
				case "认证用户":		//认证用户
					if(bbs.var.list_rz == "") return;
					strw = " where [username] in (" + InList(bbs.var.list_rz, pars) + ")";
					break;
				case "禁止发言用户":		//禁止发言用户
					if(bbs.var.list_disnew == "") return;
					strw = " where [username] in (" + InList(bbs.var.list_disnew, pars) + ")";
					break;
				case "屏蔽发言用户":		// 屏蔽发言用户
					if(bbs.var.list_disall=="") return;
					strw = " where [username] in (" + InList(bbs.var.list_disall, pars) + ")";
					break;
				default:
					return;
			}
			DataSet myDataSet = new DataSet();
			OleDbConnection myConn = new OleDbConnection(bbs.var.ng_conn);
			myConn.Open();
			OleDbDataAdapter myComm = new OleDbDataAdapter();
			myComm.SelectCommand = new OleDbCommand("select [username],[email] from [ng_user]" + strw + " order by [username]",myConn);
			// Values are added in the order InList queued them, so they line up with the "?" marks
			// from left to right.
			foreach(string pv in pars)
			{
				myComm.SelectCommand.Parameters.AddWithValue("?", pv);
			}
			myComm.Fill(myDataSet,"reguser");
			myComm.Dispose();
			myConn.Close();
			myConn.Dispose();
			
			StringBuilder sb = new StringBuilder("");
			int autoID = 0;
			foreach(DataRow mdr in myDataSet.Tables["reguser"].Rows)
			{
				sb.Append(mdr["username"] + ","+ mdr["email"] + "," + autoID + ",\r\n");
				autoID++;
			}

			// Trim drops the final "\r\n". An empty string here means no rows, so no file is
			// written.
			string sbody = sb.ToString().Trim();
			if(sbody!="")
			{
				//写文件
				string fname = "NG" + Guid.NewGuid().ToString("N") + ".csv";	// 猜不到的文件名：此目录不需登录就能访问
				if(!Directory.Exists(bbs.var.ng_apppath + "images\\emaillist\\"))
				{
					Directory.CreateDirectory(bbs.var.ng_apppath + "images\\emaillist\\");
				}

				// Passing false overwrites any existing file. The text is written in GB2312.
				StreamWriter sw = new StreamWriter(bbs.var.ng_apppath + "images\\emaillist\\" + fname,false,System.Text.Encoding.GetEncoding("gb2312"));
				sw.Write("Username,Email,foxaddrID,foxaddrListMembers\r\n" + sbody);
				sw.Close();

				//导出完毕
				msg.Text = "Email地址已经导出，<a target=\"_blank\" href=\"../images/emaillist/" + fname + "\">点击此处下载</a>";
				delfile.Visible = true;
				// ViewState carries the file name to delfile_Click on the next postback.
				ViewState["filename"] = fname;
			}
		}

		/// <summary>
		/// For "a,b,c" this returns "?,?,?" and appends a, b and c to pars. Names are not trimmed,
		/// so "a, b" passes " b".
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

		/// <summary>
		/// The file may already be gone, for example if another admin deleted it; that case goes to
		/// the error page.
		/// </summary>
		private void delfile_Click(Object sender, EventArgs e)
		{
			string fname = bbs.var.ng_apppath + "images\\emaillist\\" + ViewState["filename"];

			if(File.Exists(fname))
			{
				File.Delete(fname);
				Response.Redirect("OutEmail.aspx");
			}
			else
			{
				Server.Transfer("Info.aspx?v=err&msg=文件未找到，可能多个管理员同时操作发生错误");
			}
		}
	}
}
