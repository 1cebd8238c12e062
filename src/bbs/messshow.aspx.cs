using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace bbs
{
	/// <summary>
	/// 查看消息
	/// </summary>
	public class MessShow : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.LinkButton i_msg_delete;
		protected System.Web.UI.WebControls.HyperLink i_msg_reply;
		protected System.Web.UI.WebControls.HyperLink i_msg_fw;
		protected System.Web.UI.WebControls.HyperLink backlink;
		protected System.Web.UI.WebControls.Label msg;

		private var.UserInfo info;
		private bool isoutbox;
		protected System.Web.UI.WebControls.Table Table2;
		private string id;

		/// <summary>
		/// Login is required. The fields set before the IsPostBack check are also needed by the
		/// delete handler on postback.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Session["Board"] == null) Server.Transfer("Errors.aspx?p=false&v=查看短消息&msg=您必须先登录才能查看短消息");
			// Any other action value, including none, is treated as the inbox.
			isoutbox = (Request.QueryString["action"] == "outbox");
			// Parsing to int and back means only a number is concatenated into the SQL below. A
			// missing or non-numeric id throws here.
			id = int.Parse(Request.QueryString["id"]).ToString();
			info = (var.UserInfo)Session["Board"];

			string skin = var.ng_defaultskin;
			iecss.Text = "<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text = var.ng_boardname;

			if (!Page.IsPostBack) 
			{
				OleDbConnection myconn = new OleDbConnection(var.ng_conn);
				myconn.Open();
				OleDbCommand mycomm = new OleDbCommand();
				mycomm.Connection = myconn;
				if (isoutbox) 
				{
					// Outbox rows have sendbox true and match on fromwho. Inbox rows have sendbox
					// false and match on towho. Either way only the current user's own copy can be
					// read.
					mycomm.CommandText = "select [msgtitle],[msgtext],[towho],[sendtime] from [ng_qq] where [id]="+id+" and [fromwho]=? and [sendbox]=?";
					mycomm.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
					mycomm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
					mycomm.Parameters["fromwho"].Value = info.UserName;
					mycomm.Parameters["sendbox"].Value = true;
					
				} 
				else 
				{
					mycomm.CommandText = "select [msgtitle],[msgtext],[fromwho],[sendtime] from [ng_qq] where [id]="+id+" and [towho]=? and [sendbox]=?";
					mycomm.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
					mycomm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
					mycomm.Parameters["towho"].Value = info.UserName;
					mycomm.Parameters["sendbox"].Value = false;
				}
				OleDbDataReader myread = mycomm.ExecuteReader();
				if(myread.Read()) 
				{
					// The title is HTML-encoded for display. The raw title goes into the reply and
					// forward links, where UrlEncode handles it.
					string msgtitle = Server.HtmlEncode(myread["msgtitle"].ToString());
					string msgtext = myread["msgtext"].ToString();
					if (isoutbox) 
					{
						string towho = myread["towho"].ToString();
						// The stored time is shifted by the user's TimeSpan hours, e.g. 08:00 with
						// TimeSpan 8 shows 16:00.
						Table1.Rows[2].Cells[0].Text  = "在<b>"+((DateTime)(myread["sendtime"])).AddHours(info.TimeSpan)+"</b>，您发送此消息给<b>"+towho+"</b>";
						i_msg_reply.NavigateUrl = "MessAdd.aspx?to="+Server.UrlEncode(towho)+"&msgtitle="+Server.UrlEncode("Re:"+myread["msgtitle"]);
						i_msg_fw.NavigateUrl = "MessAdd.aspx?to="+Server.UrlEncode(towho)+"&msgtitle="+Server.UrlEncode("Fw:"+myread["msgtitle"])+"&msgtext="+Server.UrlEncode("以下是转发给您的内容：\n"+msgtext);
						myread.Close();
					} 
					else
					{
						string fromwho = myread["fromwho"].ToString();
						Table1.Rows[2].Cells[0].Text  = "消息来自<b>"+fromwho+"</b>，发送给您的时间：<b>"+((DateTime)(myread["sendtime"])).AddHours(info.TimeSpan)+"</b>";
						i_msg_reply.NavigateUrl = "MessAdd.aspx?to="+Server.UrlEncode(fromwho)+"&msgtitle="+Server.UrlEncode("Re:"+myread["msgtitle"]);
						i_msg_fw.NavigateUrl = "MessAdd.aspx?to="+Server.UrlEncode(fromwho)+"&msgtitle="+Server.UrlEncode("Fw:"+myread["msgtitle"])+"&msgtext="+Server.UrlEncode("以下是转发给您的内容：\n"+msgtext);
						// The reader must be closed before the same command and connection run the
						// update.
						myread.Close();	
						mycomm.Parameters.Clear();
						// Only inbox viewing marks a message read. Matching by id alone is enough
						// here because the select above already tied the id to this user.
						mycomm.CommandText = "update [ng_qq] set [readed]=? where [id]="+id;
						mycomm.Parameters.Add(new OleDbParameter("readed",OleDbType.Boolean,2,"readed"));
						mycomm.Parameters["readed"].Value = true;
						mycomm.ExecuteNonQuery();
					}
					myconn.Close();
					myconn.Dispose();
					Table2.Visible = false;
					inc myinc = new inc();
					// The body goes through Code_Format with the message settings. The title does
					// not; it is only HTML-encoded.
					myinc.Is_Sign = true;
					myinc.Can_Html = var.ng_msg_can_html;
					myinc.Can_NG = var.ng_msg_can_ng;
					Table1.Rows[3].Cells[0].Text = "<b>消息标题："+msgtitle.Replace(" ","&nbsp;")+"</b><br /><br />"+myinc.Code_Format(msgtext)+"<br /><br />";
				} 
				else 
				{
					myread.Close();
					myconn.Close();
					myconn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=查看短消息&msg=不存在此短消息，可能已经被删除");
				}
			}
		}

		#region Web Form Designer generated code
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
			this.i_msg_delete.Click += new System.EventHandler(this.i_msg_delete_Click);
		}
		#endregion

		/// <summary>
		/// Uses the same ownership conditions as the select. Zero affected rows, for a message
		/// already deleted or someone else's, goes to the error page.
		/// </summary>
		private void i_msg_delete_Click(object sender, System.EventArgs e)
		{
			// 删除消息
			OleDbConnection myconn = new OleDbConnection(var.ng_conn);
			myconn.Open();
			OleDbCommand mycomm = new OleDbCommand();
			mycomm.Connection = myconn;
			if (isoutbox) 
			{
				mycomm.CommandText = "delete from [ng_qq] where [id]="+id+" and [fromwho]=? and [sendbox]=?";
				mycomm.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
				mycomm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				mycomm.Parameters["fromwho"].Value = info.UserName;
				mycomm.Parameters["sendbox"].Value = true;
				// The back link is set before the outcome is known, but it only shows on success.
				backlink.Text = "返回发件箱";
				backlink.NavigateUrl = "Messages.aspx?action=outbox";
			} 
			else 
			{
				mycomm.CommandText = "delete from [ng_qq] where [id]="+id+" and [towho]=? and [sendbox]=?";
				mycomm.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
				mycomm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				mycomm.Parameters["towho"].Value = info.UserName;
				mycomm.Parameters["sendbox"].Value = false;
				backlink.Text = "返回收件箱";
				backlink.NavigateUrl = "Messages.aspx?action=inbox";
			}

			if (mycomm.ExecuteNonQuery() == 0)
			{
				myconn.Close();
				myconn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=删除短消息&msg=没有删除任何短消息");
			}
			else
			{
				myconn.Close();
				myconn.Dispose();
				Table1.Visible = false;
				Table2.Visible = true;
				msg.Text = "成功删除该短消息";
			}
		}
	}
}
