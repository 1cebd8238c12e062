namespace bbs.Components
{
	using System;
	using System.Text.RegularExpressions;
	using System.Web;

	/// <summary>
	/// 把 UBB 标签转换为 HTML
	/// </summary>
	public class UBB
	{
		private static readonly string[] tags={
			@"\[b\]([\s\S]*?)\[/b\]","<b>$1</b>",
			@"\[i\]([\s\S]*?)\[/i\]","<i>$1</i>",
			@"\[u\]([\s\S]*?)\[/u\]","<u>$1</u>",
			@"\[color=([#\w]+)\]([\s\S]*?)\[/color\]","<font color=\"$1\">$2</font>",
			@"\[url\]((?:https?|ftp)://[^\[""]+?)\[/url\]","<a href=\"$1\" target=\"_blank\">$1</a>",
			@"\[url=((?:https?|ftp)://[^\]""]+)\]([\s\S]*?)\[/url\]","<a href=\"$1\" target=\"_blank\">$2</a>",
			@"\[img\]((?:https?|ftp)://[^\[""]+?)\[/img\]","<img src=\"$1\" border=\"0\">",
			@"\[quote\]([\s\S]*?)\[/quote\]","<blockquote>$1</blockquote>",
			@"\r?\n","<br>"};

		public string UBBToHTML(string text)
		{
			// Text is encoded first, so markup typed by the user shows as text. Only the tag
			// patterns below produce HTML.
			string html=HttpUtility.HtmlEncode(text);
			// The array holds pattern and replacement pairs, applied in order. Newlines go last,
			// so "[b]x[/b]\n" becomes "<b>x</b><br>".
			for(int i=0;i<tags.Length;i+=2)
				html=Regex.Replace(html,tags[i],tags[i+1],RegexOptions.IgnoreCase);
			return html;
		}
	}
}
