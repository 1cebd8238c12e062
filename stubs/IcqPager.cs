// Stand-in for the ICQ web pager (wwp.icq.com/scripts/WWPMsg.dll, gone). Web.config maps POST scripts/WWPMsg.dll to it
// and its "icqpager" setting points icqmsg.aspx at this site. It keeps each message as one tab-separated line (time, to,
// from, fromemail, subject, body) in /tmp/nowboard-<port>/icq.txt, beside the mail run.sh keeps, and answers as the pager did.
namespace bbs
{
	using System;
	using System.IO;
	using System.Web;
	using System.Text.RegularExpressions;

	public class IcqPager : IHttpHandler
	{
		public bool IsReusable
		{
			get { return true; }
		}

		public void ProcessRequest(HttpContext context)
		{
			HttpRequest r=context.Request;
			string to=r.Form["to"]??"",body=r.Form["body"]??"";
			if(!Regex.IsMatch(to,"^[0-9]{5,15}$") || body=="")
			{
				context.Response.StatusCode=400;
				context.Response.Write("Message was not sent: recipient or message missing");
				return;
			}
			string[] f={DateTime.Now.ToString("s"),to,r.Form["from"],r.Form["fromemail"],r.Form["subject"],body};
			lock(this)
			{
				File.AppendAllText("/tmp/nowboard-"+r.ServerVariables["SERVER_PORT"]+"/icq.txt",String.Join("\t",f).Replace("\r","").Replace("\n","\\n")+"\n");
			}
			context.Response.Write("<html><body>Your message has been sent to ICQ #"+to+"</body></html>");
		}
	}
}
