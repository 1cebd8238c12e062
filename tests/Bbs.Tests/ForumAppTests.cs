using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Bbs.Tests
{
	// The Operator/Function forum under /bbs/ (its own database bbs/database/bbs.mdb).
	[Collection("site")]
	public class ForumAppTests
	{
		/// <summary>
		/// Passed to site.Sql so the query runs against this forum's own database.
		/// </summary>
		const string Db = "bbs/database/bbs.mdb";
		readonly Site site;
		public ForumAppTests(Site site) { this.site = site; }

		/// <summary>
		/// Six hex digits of a fresh GUID keep names apart between runs.
		/// </summary>
		static string Uniq(string p) => p + Guid.NewGuid().ToString("N").Substring(0, 6);
		/// <summary>
		/// The first row, with its columns joined by "|".
		/// </summary>
		string Sql1(string sql) => site.Sql(sql, Db)[0];
		/// <summary>
		/// last_insert_rowid in the same batch returns the new row's id.
		/// </summary>
		int NewBoard() => int.Parse(Sql1($"insert into bbs_function(FunctionName,FunctionDesc) values('{Uniq("b")}','d'); select last_insert_rowid();"));
		int NewTopic(int board, string caption) => int.Parse(Sql1($"insert into bbs_Topic(TopicCaption,OperatorID,FunctionID,CreateTime) values('{caption}',2,{board},'2024-01-01 00:00:00'); select last_insert_rowid();"));

		// Logged in through the login box /bbs/WebForm2.aspx (no captcha there).
		Client As(string name, string password)
		{
			var c = new Client(site);
			c.Get("bbs/WebForm2.aspx");
			c.Postback("bbs/WebForm2.aspx", new() { ["txtLoginName"] = name, ["txtPWD"] = password }, "btnLogin");
			return c;
		}

		// gif.aspx keeps the code it draws in the session; where a user reads it off the image, the test reads it
		// from the session through a page of its own in the site's copy.
		string Code(Client c)
		{
			var page = Path.Combine(site.Root, "bbs/forum/code.aspx");
			// The page is written into the site's copy once, and kept for later calls.
			if (!File.Exists(page)) File.WriteAllText(page, "<%@ Page Language=\"C#\" %><%= Session[\"validatenum\"] %>");
			// Loading the image first puts a fresh code in the session.
			c.Get("bbs/forum/gif.aspx");
			return c.Get("bbs/forum/code.aspx");
		}

		void WithCaptcha(Client c, string url, Dictionary<string, string> fields, string button)
		{
			fields["txtCOD"] = Code(c);
			// The code is four digits, so an empty or failed read shows up here.
			Assert.Matches("^\\d{4}$", fields["txtCOD"]);
			c.Get(url);
			c.Postback(url, fields, button);
		}

		// The code as a page's view state would carry it ("" when it is not there).
		static string Captcha(string html)
		{
			// The view state is HTML-decoded and then base64-decoded; Latin1 maps each byte to one
			// char, so the regex sees the raw bytes.
			var vs = Convert.FromBase64String(WebUtility.HtmlDecode(Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value));
			return Regex.Match(Encoding.Latin1.GetString(vs), "validatenum[\\x00-\\x1f]+(\\d+)").Groups[1].Value;
		}

		// The grid button `value` in the row whose first cell is `id`.
		static string Button(string html, object id, string value) =>
			Regex.Match(html, $"<tr>\\s*<td>{id}</td>(?:(?!</tr>)[\\s\\S])*?name=\"([^\"]+)\" value=\"{value}\"").Groups[1].Value;

		// Shows the admin topic list of one board (fnlist posts back on change).
		static void PickBoard(Client c, int board)
		{
			c.Get("bbs/Admin/ForumList.aspx");
			// Naming fnlist as the event target stands in for its auto postback.
			c.Postback("bbs/Admin/ForumList.aspx", new() { ["fnlist"] = board.ToString(), ["__EVENTTARGET"] = "fnlist" });
		}

		[Fact]
		public void RegisterAddsAMember()
		{
			var c = new Client(site);
			var name = Uniq("u");
			WithCaptcha(c, "bbs/forum/WebForm1.aspx", new() { ["LoginName"] = name, ["pwd"] = "pw1", ["againpwd"] = "pw1", ["qq"] = "12345", ["CheckBox1"] = "on" }, "submit");
			Assert.Contains("alert(\"注册成功\");location.href=\"Login.aspx\"", c.Html);
			Assert.Equal(name + "|pw1|12345|1|0", Sql1($"select LoginName,LoginPwd,qq,Sex,IsAdmin from Operator where LoginName='{name}'"));
		}

		[Fact]
		public void LogInWithTheCaptchaLeadsHomeAndLetsTheMemberPost()
		{
			var c = new Client(site);
			WithCaptcha(c, "bbs/forum/Login.aspx", new() { ["txtLoginName"] = "member", ["txtPWD"] = "member123" }, "btnLogin");
			Assert.EndsWith("/bbs/default.aspx", c.Location);
			Assert.Contains("<a href=\"forum/TopList.aspx?id=1\">新手上路</a>", c.Html);
			c.Referer = "bbs/forum/TopList.aspx?id=1";
			Assert.Contains("<title>发表新帖</title>", c.Get("bbs/forum/newTopic.aspx?id=1"));
		}

		[Fact]
		public void PostATopic()
		{
			int board = NewBoard();
			// The count is read before posting, to check that it rises by one.
			int before = int.Parse(Sql1("select TopicCount from Operator where LoginName='member'"));
			var c = As("member", "member123");
			Assert.Contains("欢迎登录member", c.Html);
			var list = "bbs/forum/TopList.aspx?id=" + board;
			Assert.Contains($"href=\"newTopic.aspx?id={board}\">发表新帖", c.Get(list));
			c.Referer = list;
			c.Get("bbs/forum/newTopic.aspx?id=" + board);
			c.Postback("bbs/forum/newTopic.aspx?id=" + board, new() { ["txtCaption"] = "新主题", ["message"] = "正文", ["Miange"] = "高兴" }, "btnSubmit");
			Assert.EndsWith(list, c.Location);
			Assert.Matches("TopicID=\\d+\">新主题</a></td><td>member</td><td>0</td><td>0</td>", c.Html);
			Assert.Equal("新主题|正文|高兴|2", Sql1($"select TopicCaption,TopicDetail,TopicMiange,OperatorID from bbs_Topic where FunctionID={board}"));
			Assert.Equal("member|新主题", Sql1($"select LastRePerson,LastReTopic from bbs_function where FunctionID={board}"));
			Assert.Equal((before + 1).ToString(), Sql1("select TopicCount from Operator where LoginName='member'"));
		}

		// Opened with no referring page, then sent after the session has ended: the text stays in the form and goes in
		// once the member has logged in again; a new topic then returns to its board.
		[Fact]
		public void PostAfterTheSessionEnds()
		{
			int board = NewBoard(), topic = NewTopic(board, "等回复");
			var c = As("member", "member123");
			var reply = $"bbs/forum/ForumList.aspx?id={board}&TopicID={topic}";
			foreach (var (url, back) in new[] { ("bbs/forum/newTopic.aspx?id=" + board, "bbs/forum/TopList.aspx?id=" + board), (reply, reply) })
			{
				Assert.Contains("name=\"txtCaption\"", c.Get(url));
				// Expiring every cookie ends the session for this client.
				foreach (Cookie k in c.Cookies.GetAllCookies()) k.Expired = true;
				c.Postback(url, new() { ["txtCaption"] = "迟到", ["message"] = "正文", ["Miange"] = "平静" }, "btnSubmit");
				Assert.Contains("alert(\"登录已过期,请重新登录后再提交\")", c.Html);
				Assert.Contains("value=\"迟到\"", c.Html);
				var form = c.Html;
				c.Get("bbs/WebForm2.aspx");
				c.Postback("bbs/WebForm2.aspx", new() { ["txtLoginName"] = "member", ["txtPWD"] = "member123" }, "btnLogin");
				// The login replaced Html; restoring the saved form makes the next postback send
				// the text kept in it.
				c.Html = form;
				c.Postback(url, new() { ["txtCaption"] = "迟到", ["message"] = "正文", ["Miange"] = "平静" }, "btnSubmit");
				Assert.EndsWith("/" + back, c.Location);
			}
			// The seeded topic plus the one posted in the loop, and one reply.
			Assert.Equal("2|1", Sql1($"select (select count(*) from bbs_Topic where FunctionID={board}),(select count(*) from bbs_Forum where FatherID={topic})"));
		}

		[Fact]
		public void OpenATopicAndReply()
		{
			int board = NewBoard(), topic = NewTopic(board, "读我");
			var c = As("member", "member123");
			var url = $"bbs/forum/ForumList.aspx?id={board}&TopicID={topic}";
			Assert.Contains("点击：0　回复：0", c.Get(url));
			// Checks [b], a raw tag that must be escaped, an http link, and a javascript link that
			// must stay as text.
			c.Postback(url, new() { ["txtCaption"] = "回复", ["message"] = "[b]粗[/b]<i>[url=http://example.com/]甲[/url][url=javascript:void(0)]乙[/url]" }, "btnSubmit");
			Assert.Matches("<h3>读我</h3>[\\s\\S]*<h3>回复</h3>\\s*<p>作者：member[^<]*</p>\\s*<p><b>粗</b>&lt;i&gt;<a href=\"http://example.com/\" target=\"_blank\">甲</a>\\[url=javascript:void\\(0\\)\\]乙\\[/url\\]</p>", c.Html);
			Assert.Contains("点击：1　回复：1", c.Html);
			// Each view adds one click and shows the count from before it: 0, then 1, leaving 2
			// stored.
			Assert.Equal("2|1", Sql1($"select ClickCount,ReplyCount from bbs_Topic where TopicID={topic}"));
			Assert.Equal("回复|<b>粗</b>&lt;i&gt;<a href=\"http://example.com/\" target=\"_blank\">甲</a>[url=javascript:void(0)]乙[/url]|2", Sql1($"select ForumCaption,ForumDetail,OperatorID from bbs_Forum where FatherID={topic}"));
			Assert.Equal("1|member|回复", Sql1($"select ReplyForumCount,LastRePerson,LastReTopic from bbs_function where FunctionID={board}"));
		}

		[Fact]
		public void EmptyTitleIsRefused()
		{
			int board = NewBoard(), topic = NewTopic(board, "有题");
			var c = As("member", "member123");
			c.Referer = "bbs/forum/TopList.aspx?id=" + board;
			foreach (var url in new[] { "bbs/forum/newTopic.aspx?id=" + board, $"bbs/forum/ForumList.aspx?id={board}&TopicID={topic}" })
			{
				c.Get(url);
				// An empty caption is refused on both the new-topic form and the reply form.
				Assert.Contains("请输入标题", c.Postback(url, new() { ["txtCaption"] = "", ["message"] = "无题", ["Miange"] = "平静" }, "btnSubmit"));
			}
			Assert.Equal("1|0", Sql1($"select (select count(*) from bbs_Topic where FunctionID={board}),(select count(*) from bbs_Forum where FatherID={topic})"));
		}

		[Fact]
		public void AdminLogsInWithTheCaptcha()
		{
			var c = new Client(site);
			WithCaptcha(c, "bbs/Admin/admin_login.aspx", new() { ["txtLoginName"] = "admin", ["txtPWD"] = "admin123" }, "btnLogin");
			Assert.EndsWith("/bbs/Admin/admin_wel.aspx", c.Location);
			Assert.Contains("欢迎您，<span id=\"Label1\">admin</span>", c.Html);
		}

		[Fact]
		public void AdminAddsEditsAndDeletesABoard()
		{
			var c = As("admin", "admin123");
			var name = Uniq("版");
			c.Get("bbs/Admin/OpenNew.aspx");
			c.Postback("bbs/Admin/OpenNew.aspx", new() { ["FunctionName"] = name, ["FunctionDesc"] = "说明" }, "submit");
			Assert.Contains($"<td>{name}</td><td>说明</td>", c.Html);
			var id = Sql1($"select FunctionID from bbs_function where FunctionName='{name}'");
			Assert.Contains($"<a href=\"forum/TopList.aspx?id={id}\">{name}</a>", new Client(site).Get("bbs/default.aspx"));
			Assert.Contains($"value=\"{name}\"", c.Get("bbs/Admin/editfunction.aspx?ID=" + id));
			c.Postback("bbs/Admin/editfunction.aspx?ID=" + id, new() { ["FunctionName"] = name + "x", ["FunctionDesc"] = "新说明" }, "submit");
			Assert.Contains($"<td>{name}x</td><td>新说明</td>", c.Html);
			Assert.Equal(name + "x|新说明", Sql1($"select FunctionName,FunctionDesc from bbs_function where FunctionID={id}"));
			// c.Html is the board list shown after the edit, so the row's delete button is taken
			// from it.
			c.Postback("bbs/Admin/FunctionList.aspx", new(), Button(c.Html, id, "删除"));
			Assert.DoesNotContain(name, c.Html);
			Assert.Equal("0", Sql1($"select count(*) from bbs_function where FunctionID={id}"));
		}

		[Fact]
		public void AdminSetsATopicOnTop()
		{
			int board = NewBoard(), first = NewTopic(board, "甲"), second = NewTopic(board, "乙");
			var c = As("admin", "admin123");
			PickBoard(c, board);
			// Edit turns the row into inputs; the IsTop select only exists then.
			c.Postback("bbs/Admin/ForumList.aspx", new(), Button(c.Html, second, "编辑"));
			var select = Regex.Match(c.Html, "name=\"([^\"]+\\$IsTop)\"").Groups[1].Value;
			c.Postback("bbs/Admin/ForumList.aspx", new() { [select] = "True" }, Button(c.Html, second, "更新"));
			Assert.Matches($"<td>{second}</td><td>乙</td><td>member</td><td>True</td>", c.Html);
			Assert.Equal("1", Sql1($"select IsTop from bbs_Topic where TopicID={second}"));
			var list = c.Get("bbs/forum/TopList.aspx?id=" + board);
			// The topic on top is listed before the older first topic.
			Assert.True(list.IndexOf("TopicID=" + second + "\"") < list.IndexOf("TopicID=" + first + "\""));
		}

		[Fact]
		public void AdminDeletesATopicWithItsReplies()
		{
			int board = NewBoard(), topic = NewTopic(board, "删我");
			site.Sql($"insert into bbs_Forum(ForumCaption,FatherID,OperatorID) values('re',{topic},2);", Db);
			var c = As("admin", "admin123");
			PickBoard(c, board);
			Assert.Contains("<td>删我</td>", c.Html);
			c.Postback("bbs/Admin/ForumList.aspx", new(), Button(c.Html, topic, "删除"));
			Assert.DoesNotContain("<td>删我</td>", c.Html);
			Assert.Equal("0|0", Sql1($"select (select count(*) from bbs_Topic where TopicID={topic}),(select count(*) from bbs_Forum where FatherID={topic})"));
		}

		[Fact]
		public void AdminMakesAMemberAdmin()
		{
			var name = Uniq("m");
			var id = Sql1($"insert into Operator(LoginName,LoginPwd) values('{name}','pw'); select last_insert_rowid();");
			var c = As("admin", "admin123");
			c.Get("bbs/Admin/UserList.aspx");
			// Pages forward through the pager's ">" link, at most 20 times, until the new user's
			// row shows.
			for (int i = 0; i < 20 && Button(c.Html, id, "编辑") == ""; i++)
				c.Postback("bbs/Admin/UserList.aspx", new() { ["__EVENTTARGET"] = Regex.Match(c.Html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">&gt;").Groups[1].Value });
			c.Postback("bbs/Admin/UserList.aspx", new(), Button(c.Html, id, "编辑"));
			var select = Regex.Match(c.Html, "name=\"([^\"]+\\$IsTop)\"").Groups[1].Value;
			c.Postback("bbs/Admin/UserList.aspx", new() { [select] = "True" }, Button(c.Html, id, "更新"));
			Assert.Matches($"<td>{id}</td><td>{name}</td><td>[^<]*</td><td>True</td>", c.Html);
			Assert.Equal("1", Sql1($"select IsAdmin from Operator where UserID={id}"));
			// The promoted member can open the admin board list.
			Assert.Contains("<title>版面管理</title>", As(name, "pw").Get("bbs/Admin/FunctionList.aspx"));
		}

		[Fact]
		public void AdminAddsEditsAndDeletesALink()
		{
			var c = As("admin", "admin123");
			var text = Uniq("链");
			c.Get("bbs/Admin/addlink.aspx");
			c.Postback("bbs/Admin/addlink.aspx", new() { ["LinkDEC"] = text, ["Link_URL"] = "http://example.com/" }, "submit");
			Assert.Contains($"<td>{text}</td><td>http://example.com/</td>", c.Html);
			var id = Sql1($"select LinkID from bbs_link where LinkDEC='{text}'");
			c.Get("bbs/Admin/editlink.aspx?ID=" + id);
			c.Postback("bbs/Admin/editlink.aspx?ID=" + id, new() { ["LinkDEC"] = text + "x", ["Link_URL"] = "http://example.org/" }, "submit");
			Assert.Equal(text + "x|http://example.org/", Sql1($"select LinkDEC,Link_URL from bbs_link where LinkID={id}"));
			Assert.Contains($"<a href=\"http://example.org/\" target=\"_blank\">{text}x</a>", new Client(site).Get("bbs/default.aspx"));
			// The link list is loaded first so its delete button can be found.
			c.Postback("bbs/Admin/link.aspx", new(), Button(c.Get("bbs/Admin/link.aspx"), id, "删除"));
			Assert.DoesNotContain(text, c.Html);
			Assert.Equal("0", Sql1($"select count(*) from bbs_link where LinkID={id}"));
		}

		[Fact]
		public void AdminSignsOut()
		{
			var c = As("admin", "admin123");
			Assert.Contains("<title>论坛管理</title>", c.Get("bbs/Admin/admin_wel.aspx"));
			Assert.Contains("您已退出管理", c.Get("bbs/Admin/SignOut.aspx"));
			c.Get("bbs/Admin/admin_wel.aspx");
			Assert.EndsWith("/bbs/Admin/admin_login.aspx", c.Location);
		}

		[Fact]
		public void TopicListShowsABoardsTopicsThroughTheSqlServer()
		{
			// Works without logging in.
			int board = NewBoard(), topic = NewTopic(board, "库中帖");
			site.Sql($"update bbs_Topic set ClickCount=7 where TopicID={topic};", Db);
			var c = new Client(site);
			c.Get("bbs/Admin/TopicList.aspx");
			c.Postback("bbs/Admin/TopicList.aspx", new() { ["FunctionList"] = board.ToString(), ["__EVENTTARGET"] = "FunctionList" });
			Assert.Contains($"<td>{topic}</td><td>库中帖</td><td>member</td><td>7</td><td>0</td><td>2024/1/1 0:00:00</td>", c.Html);
		}

		// The code stays on the server and is good for one check only.
		[Fact]
		public void WrongCaptchaIsRefused()
		{
			var c = new Client(site);
			var code = Code(c);
			c.Get("bbs/forum/Login.aspx");
			c.Postback("bbs/forum/Login.aspx", new() { ["txtLoginName"] = "member", ["txtPWD"] = "member123", ["txtCOD"] = "x" }, "btnLogin");
			Assert.Contains("alert(\"登败失败,请重新输入\")", c.Html);
			// A failed check leaves no code in the view state.
			Assert.Equal("", Captcha(c.Html));
			// The right code is refused too once it has been checked.
			c.Postback("bbs/forum/Login.aspx", new() { ["txtLoginName"] = "member", ["txtPWD"] = "member123", ["txtCOD"] = code }, "btnLogin");
			Assert.Contains("alert(\"登败失败,请重新输入\")", c.Html);
			c.Referer = "bbs/forum/TopList.aspx?id=1";
			c.Get("bbs/forum/newTopic.aspx?id=1");
			// The failed logins left no session, so posting goes to the login page.
			Assert.EndsWith("/bbs/forum/Login.aspx", c.Location);
			var name = Uniq("u");
			c.Get("bbs/forum/WebForm1.aspx");
			c.Postback("bbs/forum/WebForm1.aspx", new() { ["LoginName"] = name, ["pwd"] = "pw", ["againpwd"] = "pw", ["qq"] = "1", ["CheckBox1"] = "on", ["txtCOD"] = "x" }, "submit");
			Assert.Contains("alert(\"注册失败\")", c.Html);
			Assert.Equal("0", Sql1($"select count(*) from Operator where LoginName='{name}'"));
		}

		// No code in the session (the image never loaded, or the session ended): right names and passwords are refused.
		[Fact]
		public void NoCaptchaInTheSessionIsRefused()
		{
			var c = new Client(site);
			var name = Uniq("u");
			foreach (var (url, fields, button, alert) in new[] {
				("bbs/forum/Login.aspx", new Dictionary<string, string> { ["txtLoginName"] = "member", ["txtPWD"] = "member123" }, "btnLogin", "登败失败,请重新输入"),
				("bbs/Admin/admin_login.aspx", new() { ["txtLoginName"] = "admin", ["txtPWD"] = "admin123" }, "btnLogin", "登陆失败,请重新登陆"),
				("bbs/forum/WebForm1.aspx", new() { ["LoginName"] = name, ["pwd"] = "pw", ["againpwd"] = "pw", ["qq"] = "1", ["CheckBox1"] = "on" }, "submit", "注册失败") })
			{
				c.Get(url);
				// An empty code while the session holds none.
				fields["txtCOD"] = "";
				Assert.Contains($"alert(\"{alert}\")", c.Postback(url, fields, button));
			}
			// The refused registration added no member.
			Assert.Equal("0", Sql1($"select count(*) from Operator where LoginName='{name}'"));
		}

		[Fact]
		public void WeatherPageShowsTheForecastImage()
		{
			// Only the page's markup is checked; the image itself is not fetched.
			Assert.Contains("<img src='http://www.nmc.gov.cn/nmc/images/RegionForecast/", new Client(site).Get("bbs/WebForm1.aspx"));
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			var c = new Client(site);
			WithCaptcha(c, "bbs/forum/Login.aspx", new() { ["txtLoginName"] = "member", ["txtPWD"] = "nope" }, "btnLogin");
			Assert.Contains("alert(\"登败失败,请重新输入\")", c.Html);
			c = As("member", "nope");
			Assert.Contains("alert(\"登败失败,请重新输入\")", c.Html);
			// A failed login leaves no member logged in.
			Assert.DoesNotContain("欢迎登录", c.Get("bbs/WebForm2.aspx"));
		}

		[Fact]
		public void AdminPagesSendOthersToAdminLogin()
		{
			foreach (var c in new[] { new Client(site), As("member", "member123") })
				foreach (var page in new[] { "admin_wel", "admin_main", "FunctionList", "OpenNew", "editfunction.aspx?ID=1", "ForumList", "UserList", "link", "addlink", "editlink.aspx?ID=1" })
				{
					// Pages given with a query keep it; the others get .aspx.
					c.Get("bbs/Admin/" + (page.Contains('?') ? page : page + ".aspx"));
					Assert.EndsWith("/bbs/Admin/admin_login.aspx", c.Location);
				}
		}
	}
}
