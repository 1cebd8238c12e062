using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// ICQ信息发送页面
	/// </summary>
	public class Msgs : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Label msg;
		protected System.Web.UI.WebControls.Literal tabletitle;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;

		private var.UserInfo info;
		protected System.Web.UI.WebControls.Label icqno;
		private bool logined;
		inc bic = new inc();
		protected System.Web.UI.WebControls.TextBox icq_username;
		protected System.Web.UI.WebControls.TextBox icq_password;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Button sendicqmsg;
		protected System.Web.UI.WebControls.TextBox icq_msg;

		
		private string icqnum;

		/// <summary>
		/// Runs on every request, postbacks included, so the "to" check below also guards the send
		/// handler. Server.Transfer ends the request, so later code only runs with a valid number.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (Session["Board"] == null)
			{
				logined = false;
				bic.OnlineUp(true,Session.SessionID,"发送ICQ消息");
			}
			else 
			{
				logined = true;
				info = (var.UserInfo)Session["Board"];
				bic.OnlineUp(false,info.UserName,"发送ICQ消息");
			}

			string skin = var.ng_defaultskin;
			iecss.Text = "<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text = var.ng_boardname;
			tabletitle.Text = var.ng_boardname;

			icqnum = Request.QueryString["to"];
			// A missing "to", or one made only of spaces, is rejected before the spaces are
			// stripped.
			if (icqnum == null || icqnum == "" || icqnum.Replace(" ","") == "")
				Server.Transfer("Errors.aspx?p=false&v=发送ICQ消息&msg=请指定将要发送信息的ICQ号码");
			icqnum = icqnum.Replace(" ","");
			// Allows 5 to 15 digits once spaces are removed, e.g. "123 456" becomes "123456" and
			// passes. Because only digits remain, the number goes into the form body without URL
			// encoding.
			Regex isnumber = new Regex("^[0-9]{5,15}$");
			if (!isnumber.IsMatch(icqnum))
			{
				Server.Transfer("Errors.aspx?p=false&v=发送ICQ消息&msg=您指定的ICQ号码不是一个有效的号码");
			}
			// The boxes are filled only on first load so the user's edits survive the postback.
			if (!Page.IsPostBack) 
			{
				Table2.Visible = false;
				icqno.Text = icqnum;
				if(logined) 
				{
					icq_username.Text = info.UserName;
				}
				else
					icq_username.Text = "访客";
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
			this.sendicqmsg.Click += new System.EventHandler(this.sendicqmsg_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Name, password and message are checked in that order. Any failure transfers to the error
		/// page and nothing is sent.
		/// </summary>
		private void sendicqmsg_Click(object sender, System.EventArgs e)
		{

			// 检索用户名
			string name = icq_username.Text.Trim();
			string str = bic.CheckUserName(name,false);
			if (str != "") 
			{
				Server.Transfer("Errors.aspx?p=false&v=发送ICQ消息&msg="+str);
			}

			// 检索密码
			string pwd = icq_password.Text.Trim();
			// A logged-in user may leave the password blank, and the session password is used
			// instead.
			if (pwd == "" && logined) pwd = info.PassWord;
			str = bic.CheckPassWord(pwd,false);
			if (str != "") 
			{
				Server.Transfer("Errors.aspx?p=false&v=发送ICQ消息&msg="+str);
			}

			// 短消息部分
			string sndstr = icq_msg.Text.Trim();
			if (sndstr == "") Server.Transfer("Errors.aspx?p=false&v=发送ICQ消息&msg=ICQ消息不能为空");

			// 检索用户地址
			string mail = "";
			// The session email is used only when the typed name and password match the session
			// user. Otherwise the credentials are checked against ng_user, and the stored name
			// replaces the typed one.
			if (!logined || name != info.UserName || pwd != info.PassWord) 
			{
				OleDbConnection myconn = new OleDbConnection(var.ng_conn);
				myconn.Open();
				OleDbCommand mycomm = new OleDbCommand("select [username],[userpassword],[email],[ipaddress] from [ng_user] where [username]=?",myconn);
				mycomm.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				mycomm.Parameters["username"].Value = name;
				OleDbDataReader myread=mycomm.ExecuteReader();
				if(myread.Read())
				{
					// The typed password is encoded with the row's ipaddress value before it is
					// compared with the stored one.
					if (bic.encodePWD(pwd,myread["ipaddress"].ToString()) == myread["userpassword"].ToString()) 
					{
						name = myread["username"].ToString();
						mail = myread["email"].ToString();
						myread.Close();
						myconn.Close();
						myconn.Dispose();
					}
					else 
					{
						myread.Close();
						myconn.Close();
						myconn.Dispose();
						Server.Transfer("Errors.aspx?p=false&v=发送ICQ消息&msg=您的密码不正确");
					}
				}
				else 
				{
					myread.Close();
					myconn.Close();
					myconn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=发送ICQ消息&msg=您填写的用户名不存在");
				}
			}
			else 
			{
				mail = info.Email;
			}

			string S = "from="+Server.UrlEncode(name)
				+"&fromemail="+Server.UrlEncode(mail)
				+"&subject="+Server.UrlEncode("这是“"+var.ng_boardname + "”的网友给您发送的消息")
				+"&body=" +Server.UrlEncode(sndstr)
				+"&to=" + icqnum;
			string P;

			P = "POST /scripts/WWPMsg.dll HTTP/1.1\r\n";
			P += "Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg,";
			P += " application/vnd.ms-excel,";
			P += " application/msword, application/vnd.ms-powerpoint, */*\r\n";
			P += "Accept-Language: zh-cn\r\n";
			P += "Content-Type: application/x-www-form-urlencoded\r\n";
			P += "Accept-Encoding: gzip, deflate\r\n";
			P += "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2)\r\n";
			P += "Host: wwp.icq.com\r\n";
			P += "Content-Length: "+S.Length+"\r\n";
			P += "Connection: Keep-Alive\r\n\r\n";
			P += S+"\r\n\r\n";

			byte[] dat = System.Text.Encoding.Default.GetBytes(P.ToCharArray());
			// Any failure to connect, write or read ends up in the catch and shows the timeout
			// message.
			try
			{
				TcpClient tcp = new TcpClient();
				// The current request's port is appended, so a setting with no port falls back to
				// it. A setting with its own port keeps it, because only pager[1] is read:
				// "host:8080" gives ["host","8080","80"].
				string[] pager=(System.Configuration.ConfigurationManager.AppSettings["icqpager"]+":"+Request.Url.Port).Split(':');
				tcp.Connect(pager[0],int.Parse(pager[1]));
				NetworkStream N = tcp.GetStream();
				N.Write(dat,0,P.Length);
				StreamReader rd = new StreamReader(tcp.GetStream(),System.Text.Encoding.Default);
				// Only the first response line is read. Any line containing "OK", e.g. "HTTP/1.1
				// 200 OK", counts as success.
				string resp = rd.ReadLine();
				rd.Close();
				if (resp.IndexOf("OK") != -1)
				{
					msg.Text = "ICQ消息发送成功";
				}
				else
				{
					msg.Text = "ICQ消息发送不成功";
				}
				N.Close();
				tcp.Close();
			}
			catch
			{
				msg.Text = "连接ICQ服务器超时，未能执行发送任务";
			}

			// The result table replaces the form whatever the outcome.
			Table1.Visible = false;
			Table2.Visible = true;
		}
	}
}
