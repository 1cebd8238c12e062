using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Bbs.Tests
{
	// Search, new topics, favourites, the management log, mailing a topic, board notes and announcements.
	[Collection("site")]
	public class FindAndNoticeTests
	{
		readonly Site site;
		public FindAndNoticeTests(Site site) { this.site = site; }

		/// <summary>
		/// Escapes a string as a query value.
		/// </summary>
		static string E(string s) => Uri.EscapeDataString(s);

		// A topic in board 1 (its sort key puts it before the others); returns its id.
		string AddTopic(string title, string writer, string lastpost = "+0 hour")
		{
			// lastpost is a SQLite datetime modifier, e.g. "+1 hour" gives local now plus an hour.
			// The id is found by title, so titles must be unique.
			site.Sql($"insert into ng_topic(forumid,ng_title,writer,lastposttime,sorttime) values(1,'{title}','{writer}',datetime('now','localtime','{lastpost}'),'20990101000000000');");
			return site.Sql($"select id from ng_topic where ng_title='{title}'")[0];
		}

		// A member logged in (a password left blank on the member pages is then the member's own).
		Client Member(string name, string password = "pass1234")
		{
			var c = new Client(site);
			// admin already exists; any other name is created with the given password.
			if (name != "admin") site.AddUser(name, password);
			c.Login(name, password);
			return c;
		}

		[Fact]
		public void SearchFindsTopicsByKeywordAndByWriter()
		{
			AddTopic("搜索钥匙甲题", "finder1");
			var c = new Client(site);
			Assert.Contains("name=\"keywords\"", c.Get("Search.aspx?forum=1"));
			// The search form preselects the board it was opened from.
			Assert.Contains("document.Search.sforum.value = \"1\"", c.Html);
			Assert.Contains(">搜索钥匙甲题</a>", c.Get("Search.aspx?stype=topic&stopic=topic&sforum=1&sdate=all&keywords=" + E("钥匙甲")));
			Assert.Contains("搜索结果：<b>1</b>", c.Html);
			Assert.Contains(">搜索钥匙甲题</a>", c.Get("Search.aspx?stype=writer&swriter=topic&keywords=finder1"));
			var gone = AddTopic("搜索钥匙回收题", "finder1");
			// The recycled topic and its reply by finder1 add nothing to the count of 1.
			site.Sql($"update ng_topic set isdeleted=1 where id={gone}; insert into ng_post(parentid,forumid,writer) values({gone},1,'finder1');");
			Assert.Contains("搜索结果：<b>1</b>", c.Get("Search.aspx?stype=writer&swriter=both&keywords=finder1"));
			Assert.Contains("没有找到任何相匹配的帖子", c.Get("Search.aspx?stype=topic&stopic=both&keywords=" + E("钥匙回收")));
			Assert.Contains("没有找到任何相匹配的帖子", c.Get("Search.aspx?stype=topic&keywords=" + E("无此钥匙")));
			// A one-letter writer keyword is refused.
			Assert.Contains("发帖人关键字太短", c.Get("Search.aspx?stype=writer&keywords=f"));
			// 21 matches make two pages of results.
			site.Sql(string.Concat(Enumerable.Range(1, 21).Select(i => $"insert into ng_topic(forumid,ng_title,writer,lastposttime,sorttime) values(1,'搜索多页{i}','finder2',datetime('now','localtime'),'20990101000000000');")));
			// The page links carry every query value, with the quote in swriter encoded as %22.
			Assert.Contains("&swriter=a%22b&stopic=topic&skind=&sdate=all&sforum=all&page=2\">[2]</a>", c.Get("Search.aspx?stype=topic&stopic=topic&swriter=" + E("a\"b") + "&sdate=all&sforum=all&skind=&keywords=" + E("搜索多页")));
		}

		[Fact]
		public void NewTopicsListsWhatChangedSinceTheLastVisit()
		{
			var c = Member("newt1");
			// A last post an hour after the login counts as new, one an hour before does not.
			AddTopic("新帖页面甲", "newt1", "+1 hour");
			AddTopic("新帖页面乙", "newt1", "-1 hour");
			Assert.Contains("<a href=\"NewTopics.aspx\">查看新帖</a>", c.Get("Board.aspx"));
			var html = c.Get("NewTopics.aspx");
			Assert.Contains(">新帖页面甲</a>", html);
			Assert.DoesNotContain("新帖页面乙", html);
		}

		[Fact]
		public void FavoritesAddListAndRemove()
		{
			var id = AddTopic("收藏的主题", "fav1");
			var c = Member("fav1");
			// A name with a space shows whether the link encodes it, as fav+two.
			site.Sql($"update ng_topic set lastposter='fav two' where id={id}");
			Assert.Contains("已经成功收藏此帖子", c.Get($"Favorites.aspx?forum=1&topic={id}&action=add"));
			// After one add, favlist holds just this id.
			Assert.Equal(id, site.Sql("select favlist from ng_user where username='fav1'")[0]);
			Assert.Contains(">收藏的主题</a>", c.Get("Favorites.aspx"));
			Assert.Contains("<a href=\"UserInfo.aspx?name=fav+two\" target=\"_blank\">fav two</a>", c.Html);
			Assert.Contains($"Favorites.aspx?forum=1&topic={id}&action=delete", c.Html);
			Assert.Contains("不存在该帖子", c.Get("Favorites.aspx?forum=1&topic=999999&action=add"));
			Assert.Contains("已经成功删除收藏的帖子", c.Get($"Favorites.aspx?forum=1&topic={id}&action=delete"));
			// After removal favlist is null or empty.
			Assert.Empty(site.Sql("select favlist from ng_user where username='fav1' and favlist<>''"));
			Assert.Contains("目前还没有收藏任何帖子", c.Get("Favorites.aspx"));
		}

		[Fact]
		public void EventsShowsTheManagementLog()
		{
			var path = Path.Combine(site.Root, "images/xml/systemlog/topic");
			var ds = new DataSet("Board");
			ds.ReadXmlSchema(path + ".xsd");
			// The log file is read with its schema, so Rows.Add takes values in the schema's
			// column order.
			ds.ReadXml(path + ".config");
			ds.Tables["log"].Rows.Add(1, "admin", "evt1", "<b>锁定</b>日志里的主题", DateTime.Now, "127.0.0.1");
			ds.WriteXml(path + ".config", XmlWriteMode.IgnoreSchema);
			var html = new Client(site).Get("Events.aspx");
			// The board 1 given in the row is shown as its name, the IP with its last two parts
			// masked, and the text's HTML as it was written.
			Assert.Contains("<td><b>锁定</b>日志里的主题</td><td>新手上路</td><td>admin</td><td>evt1</td><td>127.0.*.*</td>", html);
			// Within one board the board column is left out.
			Assert.Contains("<td><b>锁定</b>日志里的主题</td><td>admin</td>", new Client(site).Get("Events.aspx?forum=1"));
		}

		[Fact]
		public void SendToMailsTheTopicToAFriend()
		{
			var id = AddTopic("邮寄的主题", "mail1");
			var c = Member("mail1");
			var url = $"SendTo.aspx?forum=1&forumpage=1%22&topic={id}";
			var f = new Dictionary<string, string> { ["userpassword"] = "pass1234", ["f_name"] = "老王", ["f_email"] = "friend-sendto@example.org", ["e_title"] = "好帖", ["e_text"] = "快来看" };
			c.Get(url);
			Assert.Contains("value=\"mail1\"", c.Html);
			Assert.Contains("您所填写的朋友的电子邮件地址无效", c.Postback(url, new Dictionary<string, string>(f) { ["f_email"] = "friend" }, "sendnow"));
			c.Get(url);
			// The address passes the form's check, but sending fails.
			Assert.Contains("邮件发送失败", c.Postback(url, new Dictionary<string, string>(f) { ["f_email"] = "x@example.com;y" }, "sendnow"));
			c.Get(url);
			Assert.Contains("帖子已经发送给您的朋友", c.Postback(url, f, "sendnow"));
			Assert.Contains($"href=\"Topics.aspx?forum=1&forumpage=1%22&topic={id}\">返回此帖子</a>", c.Html);
			// Single also shows that the refused attempts sent nothing to this address.
			var mail = site.Mails().Single(m => m.Contains("To: friend-sendto@example.org"));
			Assert.Contains("Reply-To: mail1@localhost", mail);
			// The body is taken as base64 after the first blank line.
			var body = Encoding.UTF8.GetString(Convert.FromBase64String(mail.Substring(mail.IndexOf("\n\n") + 2)));
			Assert.Contains("老王：", body);
			Assert.Contains("该帖子主题：邮寄的主题", body);
			Assert.Contains($"Topics.aspx?forum=1&topic={id}", body);
		}

		[Fact]
		public void BoardNoteIsAddedShownAndDeleted()
		{
			var c = Member("note1");
			c.Get("TopMessAdd.aspx?forum=1&forumpage=1");
			Assert.Contains("您的短公告已经发布", c.Postback("TopMessAdd.aspx?forum=1&forumpage=1", new Dictionary<string, string> { ["userpassword"] = "pass1234", ["inng_title"] = "短公告甲", ["inpost"] = "[b]今晚维护[/b]" }, "addnow"));
			var id = site.Sql("select id from ng_msg where smsgtitle='短公告甲' and smsgwriter='note1' and smsgforum=1")[0];
			var html = c.Get($"TopMess.aspx?forum=1&id={id}");
			Assert.Contains("<b>今晚维护</b>", html);
			Assert.DoesNotContain("dellink", html);
			Assert.Contains("您不是管理员", c.Postback($"TopMess.aspx?forum=1&id={id}", new Dictionary<string, string> { ["__EVENTTARGET"] = "dellink" }));
			// the moderator of board 31 deletes only board 31's notes
			Assert.Contains("没有成功删除公告", Member("tmod").Postback($"TopMess.aspx?forum=31&id={id}", new Dictionary<string, string> { ["__EVENTTARGET"] = "dellink" }));
			// The refused delete left the note in place.
			Assert.Single(site.Sql($"select id from ng_msg where id={id}"));
			var admin = Member("admin", "admin123");
			Assert.Contains("dellink", admin.Get($"TopMess.aspx?forum=1&id={id}"));
			Assert.Contains("公告已经删除", admin.Postback($"TopMess.aspx?forum=1&id={id}", new Dictionary<string, string> { ["__EVENTTARGET"] = "dellink" }));
			Assert.Empty(site.Sql($"select id from ng_msg where id={id}"));
		}

		[Fact]
		public void AnnouncementShowsOnNoticesAndHomeUntilDeleted()
		{
			var c = Member("admin", "admin123");
			c.Get("AddNotices.aspx");
			Assert.Contains("操作已经成功完成", c.Postback("AddNotices.aspx", new Dictionary<string, string> { ["userpassword"] = "admin123", ["inng_title"] = "首页公告甲", ["inpost"] = "[i]欢迎[/i]" }, "addnow"));
			// forum=-1 marks an announcement for the home page.
			var id = site.Sql("select id from ng_note where forum=-1 and notetitle='首页公告甲'")[0];
			Assert.Contains("<a target=\"_blank\" href=\"Notices.aspx\"><b>首页公告甲</b></a>", new Client(site).Get("Board.aspx"));
			var html = new Client(site).Get("Notices.aspx");
			Assert.Contains("<b>首页公告甲</b>", html);
			Assert.Contains("<i>欢迎</i>", html);
			Assert.Contains($"AdminNotice.aspx?id={id}&action=delete", html);
			// The delete page asks for the password only, with no title field.
			Assert.DoesNotContain("inng_title", c.Get($"AdminNotice.aspx?id={id}&action=delete"));
			Assert.Contains("操作已经成功完成", c.Postback($"AdminNotice.aspx?id={id}&action=delete", new Dictionary<string, string> { ["userpassword"] = "admin123" }, "addnow"));
			Assert.Empty(site.Sql($"select id from ng_note where id={id}"));
			Assert.DoesNotContain("首页公告甲", new Client(site).Get("Board.aspx"));
		}

		[Fact]
		public void MemberPagesRefuseGuestsAndAnnouncementsRefuseMembers()
		{
			var g = new Client(site);
			Assert.Contains("您必须先登录才能查看论坛新帖", g.Get("NewTopics.aspx"));
			Assert.Contains("您必须先登录才能查看个人收藏夹", g.Get("Favorites.aspx?forum=1&topic=1&action=add"));
			g.Get("AddNotices.aspx");
			Assert.Contains("访客不能进行此操作", g.Postback("AddNotices.aspx", new Dictionary<string, string> { ["inng_title"] = "访客公告", ["inpost"] = "x" }, "addnow"));
			var m = Member("rule1");
			m.Get("AddNotices.aspx?forum=1");
			Assert.Contains("您不是管理员，没有权限发布公告", m.Postback("AddNotices.aspx?forum=1", new Dictionary<string, string> { ["userpassword"] = "pass1234", ["inng_title"] = "会员公告", ["inpost"] = "x" }, "addnow"));
			Assert.Empty(site.Sql("select id from ng_note where notetitle in ('访客公告','会员公告')"));
		}

		[Fact]
		public void EmptyTitleOrBodyIsRefused()
		{
			var c = Member("admin", "admin123");
			c.Get("AddNotices.aspx");
			// A title of one full-width space counts as empty.
			Assert.Contains("公告的标题不能为空", c.Postback("AddNotices.aspx", new Dictionary<string, string> { ["userpassword"] = "admin123", ["inng_title"] = "　", ["inpost"] = "x" }, "addnow"));
			c.Get("TopMessAdd.aspx?forum=1");
			Assert.Contains("公告的内容不能为空", c.Postback("TopMessAdd.aspx?forum=1", new Dictionary<string, string> { ["userpassword"] = "admin123", ["inng_title"] = "空内容短公告", ["inpost"] = " " }, "addnow"));
			c.Get("SendTo.aspx?forum=1&topic=1");
			// e_text is left out, so one field is missing.
			Assert.Contains("所有的项目都必须填写", c.Postback("SendTo.aspx?forum=1&topic=1", new Dictionary<string, string> { ["userpassword"] = "admin123", ["f_name"] = "x", ["f_email"] = "empty-sendto@example.org", ["e_title"] = "x" }, "sendnow"));
			// The "+" decodes to a space, leaving an empty keyword.
			Assert.Contains("必须指定关键字", c.Get("Search.aspx?stype=topic&keywords=+"));
			Assert.Empty(site.Sql("select id from ng_msg where smsgtitle='空内容短公告'"));
			// None of the refused forms sent a mail.
			Assert.DoesNotContain(site.Mails(), m => m.Contains("empty-sendto@example.org"));
		}
	}
}
