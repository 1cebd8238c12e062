using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace bbs
{
	public class NowMessagesShow : System.Web.UI.Page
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

		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
			if (Session["NowBoard"]==null) Server.Transfer("NowError.aspx?p=false&v=查看短消息&msg=你必须先登录才能查看短消息");
			// This is evaluated on every request, including postbacks, because the delete handler
			// depends on it.
			isoutbox=Request.QueryString["action"]=="outbox";
			// The id is parsed and re-formatted so only an integer string is concatenated into the
			// SQL below; a missing or non-numeric id throws here.
			id=int.Parse(Request.QueryString["id"]).ToString();
			info=(var.UserInfo)Session["NowBoard"];
			string skin=var.ng_defaultskin;
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			
			if (this.Page.IsPostBack==false)
			{
				System.Data.OleDb.OleDbConnection cn=new System.Data.OleDb.OleDbConnection(var.ng_conn);
				cn.Open();
				System.Data.OleDb.OleDbCommand cm=new System.Data.OleDb.OleDbCommand();
				cm.Connection=cn;
				if (isoutbox)
				{
					// A message is only read when the current user is its sender and the row is
					// the sender's copy (sendbox true). The inbox branch requires the user to be
					// the recipient and the row to be the recipient's copy (sendbox false).
					cm.CommandText="select [msgtitle],[msgtext],[towho],[sendtime] from [webicq] where [id]="+id+" and [fromwho]=? and [sendbox]=?";
					cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("fromwho",System.Data.OleDb.OleDbType.VarWChar,20,"fromwho"));
					cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("sendbox",System.Data.OleDb.OleDbType.Boolean,2,"sendbox"));
					cm.Parameters["fromwho"].Value=info.UserName;
					cm.Parameters["sendbox"].Value=true;
				}
				else
				{
					cm.CommandText="select [msgtitle],[msgtext],[fromwho],[sendtime] from [webicq] where [id]="+id+" and [towho]=? and [sendbox]=?";
					cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("towho",System.Data.OleDb.OleDbType.VarWChar,20,"towho"));
					cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("sendbox",System.Data.OleDb.OleDbType.Boolean,2,"sendbox"));
					cm.Parameters["towho"].Value=info.UserName;
					cm.Parameters["sendbox"].Value=false;
				}
				System.Data.OleDb.OleDbDataReader dr=cm.ExecuteReader();
				if(dr.Read())
				{
					string msgtitle=Server.HtmlEncode(dr["msgtitle"].ToString());
					string msgtext=dr["msgtext"].ToString();
					if (isoutbox)
					{
						string towho=dr["towho"].ToString();
						// Stored times are shifted by the user's TimeSpan in hours before display.
						Table1.Rows[2].Cells[0].Text="在<b>"+((System.DateTime)dr["sendtime"]).AddHours(info.TimeSpan)+"</b>，您发送此消息给<b>"+Server.HtmlEncode(towho)+"</b>";
						// Reply and forward prefill NowMessagesAdd through its to, msgtitle and
						// msgtext query values.
						i_msg_reply.NavigateUrl="NowMessagesAdd.aspx?to="+Server.UrlEncode(towho)+"&msgtitle="+Server.UrlEncode("Re:"+dr["msgtitle"]);
						i_msg_fw.NavigateUrl="NowMessagesAdd.aspx?to="+Server.UrlEncode(towho)+"&msgtitle="+Server.UrlEncode("Fw:"+dr["msgtitle"])+"&msgtext="+Server.UrlEncode("以下是转发给您的内容："+'\n'+msgtext);
						// The reader is closed before the update because the connection cannot run
						// another command while a reader is open on it.
						dr.Close();
					}
					else
					{
						string fromwho=dr["fromwho"].ToString();
						Table1.Rows[2].Cells[0].Text="消息来自<b>"+Server.HtmlEncode(fromwho)+"</b>，发送给您的时间：<b>"+((System.DateTime)dr["sendtime"]).AddHours(info.TimeSpan)+"</b>";
						i_msg_reply.NavigateUrl="NowMessagesAdd.aspx?to="+Server.UrlEncode(fromwho)+"&msgtitle="+Server.UrlEncode("Re:"+dr["msgtitle"]);
						i_msg_fw.NavigateUrl="NowMessagesAdd.aspx?to="+Server.UrlEncode(fromwho)+"&msgtitle="+Server.UrlEncode("Fw:"+dr["msgtitle"])+"&msgtext="+Server.UrlEncode("以下是转发给您的内容："+'\n'+msgtext);
						dr.Close();
						// The command object is reused, so the select's parameters must be cleared
						// before the update adds its own.
						cm.Parameters.Clear();
						// Only opening a received message marks it as read; viewing a sent copy
						// changes nothing.
						cm.CommandText="update [webicq] set [readed]=? where [id]="+id;
						cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("readed",System.Data.OleDb.OleDbType.Boolean,2,"readed"));
						cm.Parameters["readed"].Value=true;
						cm.ExecuteNonQuery();
					}
					cn.Close();
					cn.Dispose();
					Table2.Visible=false;

					inc Code=new inc();
					Code.Is_Sign=true;
					Code.Can_Html=var.ng_msg_can_html;
					Code.Can_NG=var.ng_msg_can_ng;

					// The title was HTML-encoded above, and its spaces become &nbsp; so runs of
					// spaces survive; the body goes through Code_Format using the message-specific
					// HTML and NG switches.
					Table1.Rows[3].Cells[0].Text="<b>消息标题："+msgtitle.Replace(" ","&nbsp;")+"</b><br /><br />"+Code.Code_Format(msgtext)+"<br /><br />";
				}
				else
				{
					dr.Close();
					cn.Close();
					cn.Dispose();
					Server.Transfer("NowError.aspx?p=false&v=查看短消息&msg=不存在此短消息，可能已经被删除");
				}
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.i_msg_delete.Click += new System.EventHandler(this.i_msg_delete_Click);

		}
		#endregion

		/// <summary>
		/// This relies on id, isoutbox and info set by Page_Load, which runs before click events.
		/// The delete uses the same ownership conditions as the read, and zero affected rows is
		/// reported as an error.
		/// </summary>
		private void i_msg_delete_Click(object sender, System.EventArgs e)
		{
			System.Data.OleDb.OleDbConnection cn=new System.Data.OleDb.OleDbConnection(var.ng_conn);
			cn.Open();
			System.Data.OleDb.OleDbCommand cm=new System.Data.OleDb.OleDbCommand();
			cm.Connection=cn;
			if (isoutbox)
			{
				cm.CommandText="delete from [webicq] where [id]="+id+" and [fromwho]=? and [sendbox]=?";
				cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("fromwho",System.Data.OleDb.OleDbType.VarWChar,20,"fromwho"));
				cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("sendbox",System.Data.OleDb.OleDbType.Boolean,2,"sendbox"));
				cm.Parameters["fromwho"].Value=info.UserName;
				cm.Parameters["sendbox"].Value=true;
				backlink.Text="返回发件箱";
				backlink.NavigateUrl="NowMessages.aspx?action=outbox";
			}
			else
			{
				cm.CommandText="delete from [webicq] where [id]="+id+" and [towho]=? and [sendbox]=?";
				cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("towho",System.Data.OleDb.OleDbType.VarWChar,20,"towho"));
				cm.Parameters.Add(new System.Data.OleDb.OleDbParameter("sendbox",System.Data.OleDb.OleDbType.Boolean,2,"sendbox"));
				cm.Parameters["towho"].Value=info.UserName;
				cm.Parameters["sendbox"].Value=false;
				backlink.Text="返回收件箱";
				backlink.NavigateUrl="NowMessages.aspx?action=inbox";
			}
			if (cm.ExecuteNonQuery()==0)
			{
				cn.Close();
				cn.Dispose();
				Server.Transfer("NowError.aspx?p=false&v=删除短消息&msg=没有删除任何短消息");
			}
			else
			{
				cn.Close();
				cn.Dispose();
				Table1.Visible=false;
				Table2.Visible=true;
				msg.Text="成功删除该短消息";
			}
		}
	}
}
