using Xunit;

namespace Bbs.Tests
{
	[Collection("site")]
	public class HomeTests
	{
		readonly Site site;
		public HomeTests(Site site) { this.site = site; }

		[Fact]
		public void HomeListsTheSeededCategoryAndBoard()
		{
			var html = new Client(site).Get("");
			Assert.Contains("综合讨论区", html);
			Assert.Contains("<a href=\"Forums.aspx?forum=1\"><font class=\"i_seccolor\">新手上路</font></a>", html);
			Assert.Contains("欢迎光临本论坛", html);
		}

		[Fact]
		public void ErrorsPageShowsTheMessage()
		{
			// Braces in msg show as underline: {空} becomes <u>空</u>.
			var html = new Client(site).Get("Errors.aspx?v=" + System.Uri.EscapeDataString("发表主题") + "&msg=" + System.Uri.EscapeDataString("标题不能为{空}"));
			Assert.Contains("错误：发表主题", html);
			Assert.Contains("标题不能为<u>空</u>", html);
			// the action and the reason are text: a tag in either shows as typed
			html = new Client(site).Get("Errors.aspx?v=" + System.Uri.EscapeDataString("发表<b>主题</b>") + "&msg=" + System.Uri.EscapeDataString("标题含有<i>{标签}</i>"));
			Assert.Contains("<span id=\"v1\">错误：发表&lt;b&gt;主题&lt;/b&gt;</span>", html);
			Assert.Contains("标题含有&lt;i&gt;<u>标签</u>&lt;/i&gt;", html);
		}

		[Fact]
		public void OneDisplayOptionKeepsTheOthersInTheCookie()
		{
			var c = new Client(site);
			// hide0 with catlog=0 hides that category's boards and offers show0 in its place.
			var html = c.Get("Board.aspx?action=hide0&catlog=0");
			Assert.Contains("action=show0&catlog=0", html);
			Assert.DoesNotContain("新手上路</font>", html);
			// No catlog is sent here, yet the earlier hide0 still holds, so each option is kept
			// alongside the others rather than replacing them.
			html = c.Get("Board.aspx?action=hide3");
			Assert.Contains("显示在线用户", html);
			Assert.Contains("action=show0&catlog=0", html);
			Assert.Contains("隐藏联盟论坛", html);
		}
	}
}
