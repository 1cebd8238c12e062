namespace bbs
{
	using System;
	using System.Web.UI.WebControls;
	using System.Data.OleDb;

	/// <summary>
	/// 忘记密码：用户名和电子邮件地址相符时，产生新的密码并发送到该邮件地址
	/// </summary>
	public class RePass : System.Web.UI.Page
	{
		protected Literal iecss;
		protected Literal ietitle;
		protected Literal okmsg;
		protected TextBox username;
		protected TextBox email;
		protected Button sendnow;
		protected Table Table1;
		protected Table Table2;
		protected Header myheader;
		protected Footer myfooter;

		/// <summary>
		/// One inc instance serves each request of this page.
		/// </summary>
		private inc bic=new inc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// A guest is tracked by session ID, with forum -1 for this page.
			if(Session["Board"]==null)
			{
				myheader.user="访客";
				bic.OnlineUp(true,Session.SessionID,"找回密码",-1,"找回密码页面");
			}
			else
			{
				myheader.user=((var.UserInfo)Session["Board"]).UserName;
			}
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(var.ng_defaultskin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			myheader.info="找回密码";
			myheader.logourl=var.ng_logo;
			myheader.ads=var.ng_ads_header;
			myfooter.ads=var.ng_ads_footer;
			// Table2 holds the result message. It is hidden on first view and shown only after a
			// successful send.
			if(!Page.IsPostBack)
			{
				Table2.Visible=false;
			}
		}

		private void sendng_Click(object sender, System.EventArgs e)
		{
			string name=username.Text.Trim();
			string msg=bic.CheckUserName(name,false);
			if(msg!="")
			{
				Server.Transfer("Errors.aspx?v=找回密码&msg="+msg);
			}
			if(!var.ng_opensendmail)
			{
				Server.Transfer("Errors.aspx?v=找回密码&msg=论坛没有开启邮件功能，请与管理员联系");
			}
			string mail=email.Text.Trim();

			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand("select [username],[email],[ipaddress] from [ng_user] where [username]=?",conn);
			cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			cmd.Parameters["username"].Value=name;
			OleDbDataReader dr=cmd.ExecuteReader();
			// The email comparison ignores case. An empty email is always rejected, even when the
			// stored address is also empty.
			if(!dr.Read() || dr["email"].ToString().ToLower()!=mail.ToLower() || mail=="")
			{
				dr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=找回密码&msg=您填写的用户名和电子邮件地址不符");
			}
			// Uses the stored spelling of the name in the mail and the update.
			name=dr["username"].ToString();
			// The new hash must use the stored ipaddress, the same value checked at login.
			string ip=dr["ipaddress"].ToString();
			dr.Close();

			string pwd=bic.GetRanPwd();
			ESmtpMail newMail=new ESmtpMail();
			newMail.MailDomain=var.ng_mailServer;
			newMail.From=var.ng_mailFrom;
			newMail.FromName=var.ng_boardname;
			newMail.ReplyTo=var.ng_mailReplyTo;
			newMail.AddRecipient(mail);
			newMail.Priority="high";
			newMail.Subject="您在"+var.ng_boardname+"中的新密码";
			newMail.Body="\r\n论坛URL:"+var.ng_boardurl+"Board.aspx\r\n\r\n您的用户名、新密码如下。\r\n\r\n用户名： "+name+"\r\n密　码： "+pwd+"\r\n\r\n密码是区分大小写的，登录后请使用用户资料修改您的密码";
			newMail.RecipientName=name;
			// The mail is sent before the password is changed, so a failed send leaves the old
			// password working.
			if(!newMail.Send())
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=找回密码&msg=新密码没有成功发送到您的邮箱，请稍后再试");
			}

			cmd.Parameters.Clear();
			cmd.CommandText="update [ng_user] set [userpassword]=? where [username]=?";
			cmd.Parameters.Add(new OleDbParameter("userpassword",OleDbType.VarWChar,50,"userpassword"));
			cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			// Only the encoded form is stored. The plain password exists only in the mail.
			cmd.Parameters["userpassword"].Value=bic.encodePWD(pwd,ip);
			cmd.Parameters["username"].Value=name;
			cmd.ExecuteNonQuery();
			conn.Close();
			conn.Dispose();

			Table1.Visible=false;
			Table2.Visible=true;
			okmsg.Text="新密码已经发送到 "+Server.HtmlEncode(mail)+"，请注意查收";
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.sendnow.Click += new System.EventHandler(this.sendng_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
