// Stand-in for the ESmtpMail outside mail component: it sends through System.Net.Mail to MailDomain,
// on the port the start script gives in SMTP_PORT (default 25).
namespace bbs
{
	using System;
	using System.Net.Mail;
	using System.Text;

	public class ESmtpMail
	{
		public string MailDomain="";
		public string From="";
		public string FromName="";
		public string ReplyTo="";
		public string RecipientName="";
		public string Priority="normal";
		public string Subject="";
		public string Body="";
		private MailMessage msg=new MailMessage();
		private string recipient;

		public void AddRecipient(string email)
		{
			recipient=email;
		}

		public bool Send()
		{
			try
			{
				msg.To.Add(recipient);
				msg.From=new MailAddress(From,FromName,Encoding.UTF8);
				if (ReplyTo!="") msg.ReplyToList.Add(ReplyTo);
				msg.Subject=Subject;
				msg.SubjectEncoding=msg.BodyEncoding=Encoding.UTF8;
				msg.Body=Body;
				msg.Priority=Priority=="high"?MailPriority.High:MailPriority.Normal;
				string port=Environment.GetEnvironmentVariable("SMTP_PORT");
				new SmtpClient(MailDomain,port==null?25:int.Parse(port)).Send(msg);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
