using Xunit;

namespace Bbs.Tests
{
	[Collection("site")]
	public class GuestbookTests
	{
		readonly Site site;
		public GuestbookTests(Site site) { this.site = site; }

		[Fact]
		public void LogInPostAndSeeTheMessageListedFirst()
		{
			const string db = "guestbook/database/pos.mdb";
			site.Sql("insert into BOARD values('1999010100000000001','1','旧留言','旧'||char(13,10)||'文','1999-01-01 00:00:00');", db);
			var c = new Client(site);
			c.Get("guestbook/Preview.aspx");
			// Location is the address after redirects, so a guest asking for Preview ends on the
			// login page.
			Assert.EndsWith("/guestbook/login.aspx", c.Location);
			c.Postback("guestbook/login.aspx", new() { ["txtAccount"] = "admin", ["txtPassword"] = "wrong" }, "btnLogin");
			Assert.EndsWith("/guestbook/login.aspx", c.Location);
			c.Postback("guestbook/login.aspx", new() { ["txtAccount"] = "admin", ["txtPassword"] = "admin123" }, "btnLogin");
			Assert.EndsWith("/guestbook/Preview.aspx", c.Location);

			c.Get("guestbook/Post.aspx");
			var html = c.Postback("guestbook/Post.aspx", new() { ["txtSubject"] = "新留言", ["txtMessage"] = "第一行\r\n第二行" }, "btnSubmit");
			Assert.EndsWith("/guestbook/Preview.aspx", c.Location);
			Assert.Contains("第一行<BR>第二行", html);
			Assert.Contains("旧<BR>文", html);
			// The new subject must appear, and before the old one; a missing subject gives -1 and
			// fails.
			Assert.InRange(html.IndexOf("新留言"), 0, html.IndexOf("旧留言"));
			Assert.Equal(new[] { "1|第一行/第二行" }, site.Sql("select USER_ID, replace(MESSAGE, char(13,10), '/') from BOARD where SUBJECT='新留言';", db));
		}
	}
}
