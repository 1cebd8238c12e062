namespace bbs
{
	using System;
	using System.Web;

	/// <summary>
	/// 向浏览器输出提示脚本
	/// </summary>
	public class JScript
	{
		//弹出提示框
		public static void Alert(string message)
		{
			// The message goes straight into a double-quoted script string, so it must not contain
			// a double quote.
			HttpContext.Current.Response.Write("<script language=\"javascript\">alert(\""+message+"\");</script>");
		}

		//弹出提示框后转到另一页
		public static void Alertto(string message,string url)
		{
			// The alert is modal, so the redirect to url runs only after the box is closed.
			HttpContext.Current.Response.Write("<script language=\"javascript\">alert(\""+message+"\");location.href=\""+url+"\";</script>");
		}
	}
}
