using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Bbs.Tests
{
	// The administration under Manage/: admin login, boards and categories, settings, users, the rules of manageinc.
	[Collection("site")]
	public class AdminTests
	{
		readonly Site site;
		public AdminTests(Site site) { this.site = site; }

		/// <summary>
		/// Milliseconds modulo 1,000,000, so the suffix repeats every 1000 seconds and has no
		/// leading zeros, e.g. ticks 638000000001234567 give "123".
		/// </summary>
		static string Id() => (DateTime.Now.Ticks / 10000 % 1000000).ToString();

		// NGService.asmx AdminLogin on the client's session; returns the text of its <string> ("" = logged in)
		static string Login(Client c, string name, string password) =>
			Regex.Match(c.Post("NGService.asmx/AdminLogin", new Dictionary<string, string> { ["username"] = name, ["password"] = password }), "<string[^>]*>([^<]*)").Groups[1].Value;

		Client Admin()
		{
			var c = new Client(site);
			// The test fails here at once if the administrator's login is refused.
			Assert.Equal("", Login(c, "admin", "admin123"));
			return c;
		}

		// opens the page and posts its form back with the given fields and button
		static string Form(Client c, string url, string button, params (string, string)[] fields)
		{
			// The Get loads the page's form, which Postback then sends back.
			c.Get(url);
			return c.Postback(url, fields.ToDictionary(f => f.Item1, f => f.Item2), button);
		}

		string Home() => new Client(site).Get("Board.aspx");

		static void Before(string html, string a, string b)
		{
			// Checked first because a missing `a` has IndexOf -1, which would pass the order test.
			Assert.Contains(a, html);
			Assert.True(html.IndexOf(a) < html.IndexOf(b), a + " before " + b);
		}

		[Fact]
		public void AdminLoginRefusesAMemberAndAdmitsTheAdministrator()
		{
			var member = site.AddUser("mem" + Id());
			var c = new Client(site);
			// A plain member is refused and stays out of Manage/, yet the attempt still reaches
			// the login log below.
			Assert.Contains("权限不够", Login(c, member, "pass1234"));
			Assert.Contains("您还没有登录后台管理", c.Get("Manage/Boards.aspx"));
			Assert.Equal("", Login(c, "admin", "admin123"));
			Assert.Contains("../../Manage/Boards.aspx", c.Get("images/html/manage.htm"));
			Assert.Contains("新手上路", c.Get("Manage/Boards.aspx"));
			var log = c.Get("Manage/LogAdminLogin.aspx");
			Assert.Contains(member, log);
			Assert.Contains("登录成功(管理员)", log);
			c.Get("Manage/Exit.aspx");
			Assert.Contains("您还没有登录后台管理", c.Get("Manage/Boards.aspx"));
		}

		[Fact]
		public void BoardsAndCategoriesFollowOnTheHomePage()
		{
			var c = Admin();
			string id = Id(), k1 = "甲类" + id, k2 = "乙类" + id, b1 = "甲板" + id, b2 = "乙板" + id, b3 = "丙板" + id;
			Assert.Contains("新的论坛和分类已经成功添加", Form(c, "Manage/AddBoard.aspx", "addok", ("cataname", k1), ("forumname", b1), ("forumdemo", "说明")));
			// A repeated category name is refused even when the board name differs.
			Assert.Contains("已经有同名分类存在", Form(c, "Manage/AddBoard.aspx", "addok", ("cataname", k1), ("forumname", "另" + b1), ("forumdemo", "说明")));
			Form(c, "Manage/AddBoard.aspx", "addok", ("cataname", k2), ("forumname", b2), ("forumdemo", "说明"));
			string Kind(string board) => site.Sql($"select ng_bbsby from ng_board where ng_boardname='{board}'")[0];
			string Board(string board) => site.Sql($"select id from ng_board where ng_boardname='{board}'")[0];
			// b3 goes into k2's category, after b2.
			Assert.Contains("新的论坛已经成功添加", Form(c, "Manage/ForumAdd.aspx", "addok", ("cataname", Kind(b2)), ("forumname", b3), ("forumdemo", "说明"), ("manager", "admin")));
			var home = Home();
			Before(home, k1, k2);
			Before(home, b2, b3);

			// Moving k2 up puts it before k1, and b3 up puts it before b2.
			c.Get($"Manage/SortBoard.aspx?action=up&cataid={Kind(b2)}");
			c.Get($"Manage/ForumSort.aspx?cataid={Kind(b2)}&action=up&forum={Board(b3)}");
			home = Home();
			Before(home, k2, k1);
			Before(home, b3, b2);

			Assert.Contains("已经成功更新了分类名称", Form(c, $"Manage/EditBoard.aspx?cataid={Kind(b1)}&cataname={Uri.EscapeDataString(k1)}", "editok", ("cataname", k1 + "改")));
			Assert.Contains("论坛已经成功更新", Form(c, $"Manage/ForumEdit.aspx?forum={Board(b1)}", "addok", ("forumname", b1 + "改"), ("forumtype", "开放论坛")));
			Assert.Contains("论坛已经成功移动", Form(c, $"Manage/MoveBoard.aspx?forum={Board(b3)}", "editok", ("newcataname", Kind(b1 + "改"))));
			Assert.Equal(k1 + "改|开放论坛", site.Sql($"select ng_bbsname,ng_boardtype from ng_board where ng_boardname='{b1}改'")[0]);
			Assert.Equal(k1 + "改", site.Sql($"select ng_bbsname from ng_board where ng_boardname='{b3}'")[0]);
			home = Home();
			Before(home, k1 + "改", b3);
			// The old category name is no longer shown as a link.
			Assert.DoesNotContain(k1 + "</a>", home);

			Assert.Contains("删除论坛的操作已经完成", c.Get($"Manage/ForumDo.aspx?action=delete&forum={Board(b2)}"));
			// b3 is now in the renamed category, so this removes that category together with b1改
			// and b3.
			Assert.Contains("已经成功删除了此分类", c.Get($"Manage/DelBoard.aspx?cataid={Kind(b3)}&cataname={Uri.EscapeDataString(k1 + "改")}"));
			Assert.Empty(site.Sql($"select id from ng_board where ng_boardname like '%{id}%'"));
			home = Home();
			foreach (var gone in new[] { k1 + "改", k2, b1 + "改", b2, b3 }) Assert.DoesNotContain(gone, home);
			Assert.Contains("新手上路", home);
			Assert.Contains($"删除分类(<font class=\"plus\">{k1}改</font>)", c.Get("Manage/LogAdminDo.aspx"));
		}

		[Fact]
		public void ASettingTakesEffect()
		{
			var c = Admin();
			var config = Path.Combine(site.Root, "images/xml/Configs.config");
			// The current name is saved so the finally block can restore it for the other tests.
			var name = Regex.Match(File.ReadAllText(config), "<forumname>(.*?)</forumname>").Groups[1].Value;
			try
			{
				// A timeout of 0 is refused before any setting is saved.
				Assert.Contains("Session超时时间必须大于0", Form(c, "Manage/Setups.aspx", "Button1", ("r_sessiontimeout", "0")));
				Assert.Contains("已经成功更改论坛基本设置", Form(c, "Manage/Setups.aspx", "Button1", ("r_forumname", "改名论坛")));
				Assert.Contains("<title>改名论坛</title>", Home());
				Assert.Contains("<forumname>改名论坛</forumname>", File.ReadAllText(config));
			}
			finally
			{
				Form(c, "Manage/Setups.aspx", "Button1", ("r_forumname", name));
			}
			Assert.Contains($"<title>{name}</title>", Home());
		}

		[Fact]
		public void SearchAndDeleteAUser()
		{
			var name = site.AddUser("删" + Id());
			// A topic by the user, so deleting with delpost must remove it too.
			site.Sql($"insert into ng_topic(forumid,ng_title,writer,lastposttime) values(1,'{name}的主题','{name}','2000-01-01 00:00:00');");
			var c = Admin();
			Assert.Contains("UserKey.aspx?keyword=删", c.Get("Manage/SearchUser.aspx"));
			// The page writes escapes in lower-case hex; only the hex letters change under
			// ToLower.
			Assert.Contains($"DelUser.aspx?name={Uri.EscapeDataString(name).ToLower()}", c.Get("Manage/UserKey.aspx?keyword=" + Uri.EscapeDataString("删")));
			Assert.Contains("此用户未找到", Form(c, "Manage/DelUser.aspx?name=nosuchuser", "delnow"));
			Assert.Contains("已经完全删除此用户的资料和帖子", Form(c, "Manage/DelUser.aspx?name=" + Uri.EscapeDataString(name), "delnow", ("delpost", "on")));
			Assert.Empty(site.Sql($"select id from ng_user where username='{name}'"));
			Assert.Empty(site.Sql($"select id from ng_topic where writer='{name}'"));
			// the header's totals and newest member follow the deletion
			var home = Home();
			// Totals come from the database at check time; only live topics in existing boards
			// count.
			Assert.Contains($"<b>{site.Sql("select count(*) from ng_user")[0]}</b></a> 名用户、<b>{site.Sql("select count(*) from ng_topic where isdeleted=0 and forumid in (select id from ng_board)")[0]}</b> 篇主题", home);
			// The newest member is the latest joineddate.
			Assert.Contains($"UserInfo.aspx?name={site.Sql("select username from ng_user order by joineddate desc limit 1")[0]}\"", home);
		}

		[Fact]
		public void ClosingTheForumClosesThePublicPages()
		{
			var c = Admin();
			var reason = "维护中" + Id();
			try
			{
				// Closing with an empty reason is refused.
				Assert.Contains("请填写关闭网站的理由", Form(c, "Manage/TurnOff.aspx", "turn", ("closeforum", "on"), ("disforum", "")));
				Assert.Contains("设置成功", Form(c, "Manage/TurnOff.aspx", "turn", ("closeforum", "on"), ("disforum", reason)));
				var visitor = new Client(site);
				Assert.Contains(reason, visitor.Get("Board.aspx"));
				Assert.Contains("Errors.aspx", visitor.Location);
				Assert.Contains("<close>true</close>", File.ReadAllText(Path.Combine(site.Root, "images/xml/Configs.config")));
			}
			finally
			{
				// The unchecked box is not sent, so this reopens the forum.
				Form(c, "Manage/TurnOff.aspx", "turn");
			}
			Assert.Contains("新手上路", Home());
		}

		[Fact]
		public void DeleteAllDeletesTheCheckedTopicsOfAMember()
		{
			var name = site.AddUser("批删" + Id());
			// Two listed topics and one recycled topic.
			site.Sql($"insert into ng_topic(forumid,ng_title,writer,lastposttime) values(1,'{name}甲','{name}','2000-01-01 00:00:00'),(1,'{name}乙','{name}','2000-01-01 00:00:00');"
				+ $"insert into ng_topic(forumid,ng_title,writer,lastposttime,isdeleted) values(1,'{name}丙','{name}','2000-01-01 00:00:00',1);");  // recycled: not listed
			var c = Admin();
			c.Login("admin", "admin123");  // the header then shows the admin's 管理 link
			// An empty keyword is refused before any search.
			Assert.Contains("必须指定关键字", c.Get("Manage/DeleteAll.aspx?stype=writer&sforum=all&keywords="));
			var url = "Manage/DeleteAll.aspx?stype=writer&swriter=both&sforum=all&keywords=" + Uri.EscapeDataString(name);
			string Delete(string t, string meanwhile = null)
			{
				var id = site.Sql($"select id from ng_topic where ng_title='{name}{t}'")[0];
				// The box is the first checkbox after the cell holding the id; Singleline lets .*?
				// cross lines.
				var box = Regex.Match(c.Get(url), $"<td>{id}</td>.*?name=\"([^\"]*chkRow)\"", RegexOptions.Singleline).Groups[1].Value;
				if (meanwhile != null) site.Sql(meanwhile);  // happens between the listing and the click
				return c.Postback(url, new Dictionary<string, string> { ["__EVENTTARGET"] = "DelButton", [box] = "on" });
			}
			var html = Delete("甲");
			Assert.DoesNotContain(name + "甲", html);
			Assert.Contains(name + "乙", html);
			// Only 甲 is gone; the recycled 丙 is untouched.
			Assert.Equal(new[] { name + "乙", name + "丙" }, site.Sql($"select ng_title from ng_topic where writer='{name}' order by id"));
			// a newer topic posted meanwhile heads the list, yet the box deletes the topic it was shown beside
			html = Delete("乙", $"insert into ng_topic(forumid,ng_title,writer,lastposttime,sorttime) values(1,'{name}丁','{name}','2000-01-01 00:00:00','20000101000000000');");
			Assert.Contains(name + "丁", html);
			Assert.Equal(new[] { name + "丙", name + "丁" }, site.Sql($"select ng_title from ng_topic where writer='{name}' order by id"));
			// 丙 is recycled and not listed, so the list is empty once 丁 is gone.
			Assert.Contains("没有找到任何相匹配的帖子", Delete("丁"));
			Assert.Equal(new[] { name + "丙" }, site.Sql($"select ng_title from ng_topic where writer='{name}'"));
			// the query's values reach the page links and the board script encoded
			site.Sql(string.Concat(Enumerable.Range(1, 21).Select(i => $"insert into ng_topic(forumid,ng_title,writer,lastposttime) values(1,'{name}页{i}','{name}','2000-01-01 00:00:00');")));
			Assert.Contains("&skind=%3cb%3e&", c.Get(url + "&skind=" + Uri.EscapeDataString("<b>")));
			// The quote is escaped with a backslash inside the script's string.
			Assert.Contains("sforum.value = \"1\\", c.Get("Manage/DeleteAll.aspx?forum=" + Uri.EscapeDataString("1\"")));
		}

		[Fact]
		public void TheEmailExportGoesToTheAdminUnderANameNobodyCanGuess()
		{
			var name = site.AddUser("exp" + Id());
			var c = Admin();
			// The link is relative to Manage/, so the ../ is dropped to fetch it from the site
			// root.
			var link = Regex.Match(Form(c, "Manage/OutEmail.aspx", "getnow", ("usertype", "所有用户")), "href=\"\\.\\./(images/emaillist/[^\"]*)\">点击此处下载").Groups[1].Value;
			// Each line starts with the name and then the member's address, name@localhost.
			Assert.Contains($"{name},{name}@localhost,", c.Get(link));
			Assert.Matches(@"/NG[0-9a-f]{32}\.csv$", link);  // the folder is open to visitors: not one of 9000 numbered names
		}

		[Fact]
		public void AdminPagesNeedTheSessionAndTheTopGradeWhereAsked()
		{
			// A guest's delete is refused, and board 1 still exists afterwards.
			Assert.Contains("您还没有登录后台管理", new Client(site).Get("Manage/ForumDo.aspx?action=delete&forum=1"));
			Assert.Single(site.Sql("select id from ng_board where id=1"));
			var name = site.AddUser("zbz" + Id());
			var admin = Admin();
			try
			{
				// The member named in zbz may enter Manage/ but not the top-grade pages.
				Assert.Contains("操作成功", Form(admin, "Manage/EditAdmin.aspx", "editok", ("zbz", name)));
				var z = new Client(site);
				Assert.Equal("", Login(z, name, "pass1234"));
				Assert.Contains("新手上路", z.Get("Manage/Boards.aspx"));
				Assert.Contains("只有论坛管理员才能使用此功能", z.Get("Manage/EditAdmin.aspx"));
				Assert.Contains("只有论坛管理员才能使用此功能", z.Get("Manage/SearchUser.aspx"));
			}
			finally
			{
				Form(admin, "Manage/EditAdmin.aspx", "editok", ("zbz", ""));
			}
			Assert.Contains("<zbz />", File.ReadAllText(Path.Combine(site.Root, "images/xml/Configs.config")));
		}
	}
}
