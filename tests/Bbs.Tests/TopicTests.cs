using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Bbs.Tests
{
	// Boards from TopicBoards.sql: 31 开放论坛 (guests may post; disabled word 禁用词; two topics and two posts a page; manager tmod), 32 正规论坛.
	[Collection("site")]
	public class TopicTests
	{
		readonly Site site;
		public TopicTests(Site site) { this.site = site; }

		static Dictionary<string, (string, string)> Upload(string name = "", string text = "") => new() { ["upfile"] = (name, text) };

		// Opens a posting page (TopicAdd, ReTopic, TopicEdit) and sends its form as a browser does ("直接发表").
		static string Send(Client c, string url, Dictionary<string, string> fields, Dictionary<string, (string, string)> files = null)
		{
			c.Get(url);
			// TryAdd lets a caller override these defaults, as the edit with face3.gif does.
			fields.TryAdd("previewfirst", "0");
			fields.TryAdd("mys", "face1.gif");
			// With no file given, an empty upfile entry is still sent, as a browser sends an
			// unchosen file field.
			return c.Postback(url, fields, "submitok", files ?? Upload());
		}

		static string NewTopic(Client c, int forum, string user, string pass, string title, string body = "内容") =>
			Send(c, $"TopicAdd.aspx?forum={forum}&forumpage=1", new() { ["username"] = user, ["userpassword"] = pass, ["inng_title"] = title, ["inpost"] = body });

		/// <summary>
		/// The account is created only if the name is missing, so tests using one name share the
		/// same user.
		/// </summary>
		string Member(string name) => site.Sql($"select count(*) from ng_user where username='{name}'")[0] == "0" ? site.AddUser(name) : name;

		/// <summary>
		/// Single throws unless exactly one topic has the title, so every title in these tests must
		/// be unique.
		/// </summary>
		string Id(string title) => site.Sql($"select id from ng_topic where ng_title='{title}'").Single();

		static string QuickReply(Client c, int forum, string topic, string user, string pass, string body, string topicpage = "1") =>
			c.Post($"R.aspx?forum={forum}&forumpage=1&topic={topic}", new Dictionary<string, string> { ["forum"] = forum + "", ["topic"] = topic, ["topicpage"] = topicpage,
				["quick_username"] = user, ["quick_password"] = pass, ["ng_posttitle"] = "Re:", ["inpost"] = body });

		// Follows a moderation link of the page last fetched and confirms it as moderator tmod.
		static string Manage(Client c, string action, Dictionary<string, string> more = null)
		{
			// The link is HTML-encoded in the page, and the match ends on the closing quote, which
			// is trimmed off. With no such link the value is "" and the next assert fails.
			var url = WebUtility.HtmlDecode(Regex.Match(c.Html, "TopicAdmin\\.aspx\\?[^\"]*action=" + action + "\"").Value.TrimEnd('"'));
			Assert.NotEqual("", url);
			c.Get(url);
			var f = new Dictionary<string, string> { ["username"] = "tmod", ["userpassword"] = "pass1234", ["whymanage"] = "测试", ["money"] = "0", ["meili"] = "0", ["jingyan"] = "0" };
			// Entries in more override the defaults, for example to confirm as admin instead of
			// tmod.
			foreach (var m in more ?? new()) f[m.Key] = m.Value;
			return c.Postback(url, f, "mannow");
		}

		// The home page's row of a board shows the topic and post counts and the last post (a topic, and its poster, of the latest second) that the database holds.
		void BoardMatchesDb(int forum)
		{
			// Singleline lets .*? run across lines from the board link to its AddFavorite link, so
			// the match covers that board's row only.
			var row = Regex.Match(new Client(site).Get("Board.aspx"), $"Forums.aspx\\?forum={forum}\"><font.*?AddFavorite", RegexOptions.Singleline).Value;
			var n = Regex.Matches(row, "<font class=\"i_seccolor\">(\\d+)</font>").Select(m => m.Groups[1].Value);
			var where = $"from ng_topic where forumid={forum} and isdeleted=0";
			// Site.Sql joins the columns of a row with '|', so this reads as "topics|posts". Two
			// topics with 1 and 3 replies give "2|6". ifnull keeps an empty board at "0|0" rather
			// than a null sum.
			Assert.Equal(site.Sql($"select count(*), count(*)+ifnull(sum(renum),0) {where}").Single(), string.Join("|", n));
			// An empty lastposter means the topic has no reply, so its writer is the last poster.
			// Several topics can share the latest second, so any one of them may be the one shown.
			var last = site.Sql($"select '&topic='||id||'&', 'name='||(case lastposter when '' then writer else lastposter end)||'\"' {where} and lastposttime=(select max(lastposttime) {where})");
			// With no rows the board is empty and the row must say 暂无数据 instead.
			Assert.True(last.Length == 0 ? row.Contains("暂无数据") : last.Any(l => l.Split('|').All(row.Contains)), row);
		}

		[Fact]
		public void MemberPostsRepliesAndQuickReplies()
		{
			var c = new Client(site);
			var user = Member("tpmember");
			var html = Send(c, "TopicAdd.aspx?forum=31&forumpage=1", new() { ["username"] = user, ["userpassword"] = "pass1234", ["inng_title"] = "tp 第一个主题", ["inpost"] = "第一帖 [b]粗体[/b]", ["c_useng"] = "on" }, Upload("a.txt", "附件内容"));
			Assert.Contains("tpmember，您的帖子已经成功发表", html);
			var id = Id("tp 第一个主题");
			var post = site.Sql($"select id||'|'||upfilename from ng_post where parentid={id}").Single().Split('|');
			Assert.Equal("附件内容", File.ReadAllText(Path.Combine(site.Root, "upfiles", "31", post[1])));

			html = c.Get($"ReTopic.aspx?forum=31&forumpage=1&topic={id}&topicpage=1&quote={post[0]}");
			Assert.Contains("[quote][b]下面引用由[u]tpmember[/u]", html);
			html = Send(c, $"ReTopic.aspx?forum=31&forumpage=1&topic={id}&topicpage=1&quote={post[0]}",
				new() { ["username"] = user, ["userpassword"] = "pass1234", ["ng_posttitle"] = "Re:引用", ["inpost"] = "[quote]第一帖[/quote]我的回复" });
			Assert.Contains("您的回复已经成功发表", html);

			// The topicpage sent here comes back in the return link checked below.
			html = QuickReply(c, 31, id, user, "pass1234", "快速回复的内容", "2");
			Assert.Contains("您的回复已经成功发表", html);
			Assert.Contains($"topic={id}&topicpage=2\">返回来访主题", html);

			html = c.Get($"Topics.aspx?forum=31&forumpage=1&topic={id}");
			Assert.Contains("<b>粗体</b>", html);
			Assert.Contains("我的回复", html);
			// At two posts a page, the first post and the quoted reply fill page 1, so the quick
			// reply goes to page 2.
			Assert.DoesNotContain("快速回复的内容", html);
			Assert.Contains($"topicpage=2\">[2]</a>", html);
			Assert.Contains("快速回复的内容", c.Get($"Topics.aspx?forum=31&forumpage=1&topic={id}&topicpage=2"));
			Assert.Contains("第一帖", c.Get("Posts.aspx?postid=" + post[0]));
			Assert.Equal("2|tpmember", site.Sql($"select renum||'|'||lastposter from ng_topic where id={id}").Single());
			// One topic and three posts: the opening post plus two replies.
			Assert.Equal("1|3", site.Sql("select topicnum||'|'||postnum from ng_user where username='tpmember'").Single());
			BoardMatchesDb(31);
			Assert.Contains("Forums.aspx?forum=31'", c.Get("Board.aspx"));
		}

		[Fact]
		public void EachModerationActionKeepsTheBoardListRight()
		{
			Member("tmod");
			var c = new Client(site);
			NewTopic(c, 31, "访客", "", "tp 管理的主题");
			var id = Id("tp 管理的主题");
			QuickReply(c, 31, id, "访客", "", "访客的回复");
			var topics = $"Topics.aspx?forum=31&forumpage=1&topic={id}";
			// The first digit is 1 when sorttime sorts above '5' as text, which marks a topped
			// topic; then come isgood, islock and isdeleted, then forumid. A locked topic in board
			// 31 reads "001031".
			string State() => site.Sql($"select (sorttime>'5')||isgood||islock||isdeleted||forumid from ng_topic where id={id}").Single();
			// tttt leaves the four flags as they were in both places it runs here.
			var steps = new (string action, string state)[] { ("top", "1000"), ("tttt", "1000"), ("untop", "0000"), ("good", "0100"), ("ungood", "0000"), ("tttt", "0000"), ("lock", "0010") };
			foreach (var (action, state) in steps)
			{
				c.Get(topics);
				Assert.Contains("成功", Manage(c, action));
				Assert.Equal(state + "31", State());
				BoardMatchesDb(31);
			}
			// A lock must block both the reply page and the quick reply.
			Assert.Contains("此帖子已经被锁定，不允许回复", c.Get($"ReTopic.aspx?forum=31&topic={id}"));
			Assert.Contains("此帖子已经被锁定，不允许回复", QuickReply(c, 31, id, "访客", "", "锁定后"));
			c.Get(topics);
			Assert.Contains("解除锁定成功", Manage(c, "unlock"));
			c.Get(topics);
			Assert.Contains("回收主题成功", Manage(c, "rec"));
			// Only the flags are compared; the forum stays 31.
			Assert.Equal("0001", State().Substring(0, 4));
			BoardMatchesDb(31);
			// The unrec link is taken from the recycled view of the topic.
			c.Get(topics + "&view=isdelete");
			Assert.Contains("还原主题成功", Manage(c, "unrec"));
			BoardMatchesDb(31);

			c.Get(topics);
			Assert.Contains("删除回复成功", Manage(c, "deletere"));
			Assert.Equal("0", site.Sql($"select renum from ng_topic where id={id}").Single());
			BoardMatchesDb(31);
			// The reply count is corrupted on purpose so that recount must rebuild it from the
			// posts, giving 0.
			site.Sql($"update ng_topic set renum=5 where id={id}");
			c.Get(topics);
			Assert.Contains("修复主题成功", Manage(c, "recount"));
			Assert.Equal("0", site.Sql($"select renum from ng_topic where id={id}").Single());
			BoardMatchesDb(31);

			c.Get(topics);
			Assert.Contains("没有指定目标论坛", Manage(c, "move"));
			c.Get(topics);
			Assert.Contains("移动主题成功", Manage(c, "move", new() { ["toforum"] = "32" }));
			// Every post of the topic, not only the topic row, must end up in board 32.
			Assert.Equal("32", site.Sql($"select group_concat(distinct forumid) from ng_post where parentid={id}").Single());
			BoardMatchesDb(31);
			BoardMatchesDb(32);
			c.Get($"Topics.aspx?forum=32&forumpage=1&topic={id}");
			// tmod is refused once the topic is in board 32, while admin may delete it.
			Assert.Contains("您没有管理帖子的权限", Manage(c, "delete"));
			c.Get($"Topics.aspx?forum=32&forumpage=1&topic={id}");
			Assert.Contains("删除主题成功", Manage(c, "delete", new() { ["username"] = "admin", ["userpassword"] = "admin123" }));
			Assert.Equal("0", site.Sql($"select count(*) from ng_post where parentid={id}").Single());
			BoardMatchesDb(32);
			// The log keeps the title with its space as &nbsp;, HTML-encoded once more.
			Assert.Contains("tp&amp;nbsp;管理的主题", File.ReadAllText(Path.Combine(site.Root, "images", "xml", "systemlog", "topic.config")));
		}

		[Fact]
		public void BulkModerationFromTheTopicList()
		{
			var c = new Client(site);
			// Bulk actions rely on this logged-in session, so the confirm form carries no
			// username.
			c.Login(Member("tmod"), "pass1234");
			foreach (var t in new[] { "一", "二", "三" }) NewTopic(new Client(site), 31, "访客", "", "tp 批量" + t);
			string a = Id("tp 批量一"), b = Id("tp 批量二"), d = Id("tp 批量三");
			QuickReply(new Client(site), 31, b, "访客", "", "批量的回复");
			var html = c.Get("Forums.aspx?forum=31");
			Assert.Contains("<input type=\"checkbox\" name=\"topic\" value=", html);
			Assert.Contains("<input type=\"radio\" name=\"action\" value=\"lockall\">", html);
			string Bulk(string action, string[] ids, string toforum = null)
			{
				// Each selected topic is sent as its own "topic" field, as checked boxes are.
				html = c.Post("TopicAdmin.aspx?forum=31&forumpage=1", ids.Select(i => KeyValuePair.Create("topic", i)).Append(KeyValuePair.Create("action", action)));
				Assert.Contains("tp&nbsp;批量", html);
				var f = new Dictionary<string, string> { ["userpassword"] = "pass1234", ["whymanage"] = "批量", ["money"] = "0", ["meili"] = "0", ["jingyan"] = "0" };
				if (toforum != null) f["toforum"] = toforum;
				html = c.Postback("TopicAdmin.aspx?forum=31&forumpage=1", f, "mannow");
				BoardMatchesDb(31);
				// Only a and b are reported, joined by a space. d matters only for the bulk
				// delete.
				return site.Sql($"select group_concat((sorttime>'5')||isgood||islock||isdeleted||forumid, ' ') from ng_topic where id in ({a},{b})").Single();
			}
			Assert.Equal("001031 001031", Bulk("lockall", new[] { a, b }));
			Assert.Contains("批量锁定成功", html);
			Assert.Equal("011031 011031", Bulk("goodall", new[] { a, b }));
			Assert.Equal("111031 111031", Bulk("topall", new[] { a, b }));
			// Unlike the single tttt, ttttall here clears the top flag: 111 becomes 011.
			Assert.Equal("011031 011031", Bulk("ttttall", new[] { a, b }));
			site.Sql($"update ng_topic set renum=4 where id={a}");
			Bulk("repireall", new[] { a, b });
			// Ordered by id, a comes first: its corrupted 4 is repaired to 0, and b keeps its one
			// reply.
			Assert.Equal(new[] { "0", "1" }, site.Sql($"select renum from ng_topic where id in ({a},{b}) order by id"));
			Assert.Equal("011131 011031", Bulk("recyall", new[] { a }));
			Assert.Equal("011131 011032", Bulk("moveall", new[] { b }, "32"));
			BoardMatchesDb(32);
			Bulk("deleteall", new[] { a, d });
			Assert.Contains("批量删除成功", html);
			Assert.Equal("0", site.Sql($"select count(*) from ng_topic where id in ({a},{d})").Single());
			Assert.Equal("0", site.Sql($"select count(*) from ng_post where parentid in ({a},{d})").Single());
		}

		[Fact]
		public void MemberStartsAPollVotesWatchesAndEdits()
		{
			var c = new Client(site);
			var user = Member("tpvoter");
			// These fields make the post show the sx and flags images counted below.
			site.Sql($"update ng_user set usersx=12, userxz=1, userflag='Japan' where username='{user}'");
			c.Login(user, "pass1234");
			var poll = "TopicAdd.aspx?action=poll&forum=31&forumpage=1";
			// A poll with a single option is refused.
			Assert.Contains("投票项目至少需要两个", Send(c, poll, new() { ["username"] = user, ["userpassword"] = "pass1234", ["inng_title"] = "tp 投票", ["polltext"] = "只有一项" }));
			Assert.Contains("您的帖子已经成功发表", Send(c, poll, new() { ["username"] = user, ["userpassword"] = "pass1234", ["inng_title"] = "tp 投票", ["polltext"] = "甲\n乙\n丙" }));
			var id = Id("tp 投票");
			Assert.Contains("<form method=\"post\" action=\"Polls.aspx\">", c.Get($"Topics.aspx?forum=31&topic={id}"));
			// mypoll is a zero-based option index: "1" is 乙 and "0" is 甲.
			KeyValuePair<string, string>[] Vote(string choice) => new[] { KeyValuePair.Create("forumid", "31"), KeyValuePair.Create("forumpage", "1"), KeyValuePair.Create("pollid", id), KeyValuePair.Create("pollpage", "1"), KeyValuePair.Create("mypoll", choice) };
			Assert.Contains("您必须先登录才能参与投票", new Client(site).Post("Polls.aspx", Vote("1")));
			Assert.Contains("请至少选择一个选项", c.Post("Polls.aspx", Vote("")));
			Assert.Contains("您的投票已经记录", c.Post("Polls.aspx", Vote("1")));
			Assert.Contains("此投票您已经投过票了", c.Post("Polls.aspx", Vote("2")));
			// Each option is stored as text, tab, count, tab, then the voters between commas. Line
			// breaks become '|' here, and the topic's pollnum is 1.
			Assert.Equal("1|甲\t0\t,|乙\t1\t,tpvoter,|丙\t0\t,|", site.Sql($"select pollnum||'|'||replace(replace(polltext,char(13),''),char(10),'|') from ng_topic where id={id}").Single());
			Assert.Contains("您已经投过票了", c.Get($"Topics.aspx?forum=31&topic={id}"));
			var images = Regex.Matches(c.Html, "\\.\\./(images/(bar|sx|star|flags)/\\w+\\.gif)").Select(m => m.Groups[1].Value).Distinct().ToList();
			Assert.Equal(6, images.Count);
			// The file signatures show that the real image and sound files are served.
			Assert.All(images, i => Assert.StartsWith("GIF89a", c.Get(i)));
			Assert.StartsWith("RIFF", c.Get("images/media/msg.wav"));

			// 关注本帖 (the Topics page's script calls NGService.ReportTopic): a reply then sends the watcher a short message
			Assert.Contains(">True<", c.Post("NGService.asmx/ReportTopic", new Dictionary<string, string> { ["OldChecked"] = "false", ["ReportType"] = "msg", ["forum"] = "31", ["topic"] = id }));
			QuickReply(new Client(site), 31, id, "访客", "", "访客来回复");
			Assert.Equal("1", site.Sql("select count(*) from ng_qq where towho='tpvoter' and msgtitle='您所关注的帖子有新回复'").Single());

			// The topic's opening post is the one whose myface is '*'.
			var post = site.Sql($"select id from ng_post where parentid={id} and myface='*'").Single();
			var edit = $"TopicEdit.aspx?forum=31&topic={id}&reid={post}";
			Assert.Contains("帖子的标题不能为空", Send(c, edit, new() { ["userpassword"] = "pass1234", ["inng_title"] = "", ["inpost"] = "说明" }));
			Assert.Contains("您的帖子已经成功修改", Send(c, edit, new() { ["userpassword"] = "pass1234", ["inng_title"] = "tp 投票(改)", ["inpost"] = "补充说明", ["mys"] = "face3.gif" }));
			// Editing the opening post changes the topic's title and face as well.
			Assert.Equal("tp 投票(改)|face3.gif|补充说明", site.Sql($"select t.ng_title||'|'||t.myface||'|'||p.ng_subject from ng_topic t join ng_post p on p.id={post} where t.id={id}").Single());
			QuickReply(c, 31, id, user, "pass1234", "自己的回复");
			var reply = site.Sql($"select id from ng_post where parentid={id} and writer='{user}' and myface<>'*'").Single();
			Assert.Contains("您的帖子已经成功修改", Send(c, $"TopicEdit.aspx?forum=31&topic={id}&reid={reply}", new() { ["userpassword"] = "pass1234", ["inng_title"] = "Re:改过的回复", ["inpost"] = "改过", ["mys"] = "face2.gif" }));
			// Editing a reply leaves the topic's title and face untouched.
			Assert.Equal("tp 投票(改)|face3.gif", site.Sql($"select ng_title||'|'||myface from ng_topic where id={id}").Single());
			Assert.Contains("您必须先登录才能编辑帖子", new Client(site).Get(edit));
			var other = new Client(site);
			other.Login(Member("tpother"), "pass1234");
			Assert.Contains("您没有编辑帖子的权限", other.Get(edit));
		}

		// Titles, poll options and the poster's addresses are shown as typed; the page number a vote came from goes back into its links encoded.
		[Fact]
		public void TopicPageShowsTitlesOptionsAndAddressesAsText()
		{
			var c = new Client(site);
			var user = Member("tptext");
			// The markup in the email and the & in the homepage must come out encoded in the
			// links.
			site.Sql($"update ng_user set email='<b>tptext@example.com', homepage='http://example.com/?a=1&b=2' where username='{user}'");
			c.Login(user, "pass1234");
			Send(c, "TopicAdd.aspx?action=poll&forum=31&forumpage=1", new() { ["username"] = user, ["userpassword"] = "pass1234", ["inng_title"] = "tp <b>标签</b>", ["polltext"] = "<i>甲</i>\n乙" });
			var id = Id("tp <b>标签</b>");
			Assert.Contains("您的回复已经成功发表", Send(c, $"ReTopic.aspx?forum=31&forumpage=1&topic={id}&topicpage=1", new() { ["username"] = user, ["userpassword"] = "pass1234", ["inpost"] = "回复" }));
			var html = c.Get($"Topics.aspx?forum=31&topic={id}");
			Assert.Contains(">tp &lt;b&gt;标签&lt;/b&gt;<br>", html);
			// The default reply title shows the space as &#160;.
			Assert.Contains(">Re:tp&#160;&lt;b&gt;标签&lt;/b&gt;<br>", html);
			Assert.Contains("<label for=\"mypoll0\">&lt;i&gt;甲&lt;/i&gt;</label>", html);
			Assert.Contains("href=\"mailto:&lt;b&gt;tptext@example.com\"", html);
			Assert.Contains("href=\"http://example.com/?a=1&amp;b=2\" target=\"_blank\"", html);
			// A quote in forumpage must come back URL-encoded as %22 in the return link.
			html = c.Post("Polls.aspx", new Dictionary<string, string> { ["forumid"] = "31", ["forumpage"] = "1\"", ["pollid"] = id, ["pollpage"] = "1", ["mypoll"] = "0" });
			Assert.Contains("您的投票已经记录", html);
			Assert.Contains($"href=\"Topics.aspx?forum=31&forumpage=1%22&topic={id}\">返回此投票</a>", html);
			Assert.Contains("<td width=\"300\">&lt;i&gt;甲&lt;/i&gt;</td>", c.Get($"Topics.aspx?forum=31&topic={id}"));
		}

		[Fact]
		public void PostingFollowsTheBoardTypeTheUserAndTheDisabledWords()
		{
			var c = new Client(site);
			var user = Member("tprules");
			// Board 1 refuses guests for both new topics and quick replies.
			Assert.Contains("访客不能进行此操作", NewTopic(c, 1, "访客", "", "tp 访客在正规论坛"));
			Assert.Contains("访客不能进行此操作", QuickReply(c, 1, "1", "访客", "", "访客回复"));
			Assert.Contains("您的帖子已经成功发表", NewTopic(c, 31, "访客", "", "tp 访客在开放论坛"));
			var html = c.Get($"Topics.aspx?forum=31&topic={Id("tp 访客在开放论坛")}");
			Assert.Contains("class=\"i_user_guest\">访客</td>", html);
			Assert.DoesNotContain("该用户不存在", html);
			foreach (var (name, pass, error) in new[] { (user, "wrong123", "您的密码不正确"), ("tpnobody", "pass1234", "您填写的用户名不存在"), (user, "abc", "您填写的密码太短"), ("tp_x", "pass1234", "用户名非法") })
				Assert.Contains(error, NewTopic(c, 1, name, pass, "tp 出错的主题"));
			Assert.Contains("帖子的标题包含有禁止使用的字符", NewTopic(c, 31, user, "pass1234", "tp 有禁用词"));
			Assert.Contains("帖子的内容包含有禁止使用的字符", NewTopic(c, 31, user, "pass1234", "tp 内容有", "这里有禁用词"));
			var reply = "ReTopic.aspx?forum=31&forumpage=1&topic=" + Id("tp 访客在开放论坛");
			Assert.Contains("禁止使用的字眼", Send(c, reply, new() { ["username"] = user, ["userpassword"] = "pass1234", ["ng_posttitle"] = "Re:", ["inpost"] = "回复禁用词" }));
			Assert.Contains("禁止使用的字眼", QuickReply(c, 31, Id("tp 访客在开放论坛"), user, "pass1234", "快速禁用词"));
			Assert.Contains("帖子的内容不能为空", Send(c, reply, new() { ["username"] = user, ["userpassword"] = "pass1234", ["ng_posttitle"] = "Re:", ["inpost"] = "" }));
			// None of the rejected attempts may leave a topic behind.
			Assert.Equal("0", site.Sql("select count(*) from ng_topic where ng_title in ('tp 访客在正规论坛', 'tp 出错的主题', 'tp 有禁用词', 'tp 内容有')").Single());
			// Rejected replies must not raise the reply count.
			Assert.Equal("0", site.Sql("select renum from ng_topic where ng_title='tp 访客在开放论坛'").Single());
		}

		[Fact]
		public void ListsPageAndFollowTheReadersOptions()
		{
			foreach (var t in new[] { "一", "二", "三" }) NewTopic(new Client(site), 31, "访客", "", "tp 分页" + t);
			var c = new Client(site);
			var html = c.Get("Forums.aspx?forum=31");
			var pages = int.Parse(Regex.Match(html, "共 <b>(\\d+)</b> 页").Groups[1].Value);
			// At two topics a page, pages = (count + 1) / 2; for example 5 topics give 3 pages.
			Assert.Equal((int.Parse(site.Sql("select count(*) from ng_topic where forumid=31 and isdeleted=0").Single()) + 1) / 2, pages);
			Assert.Contains("Forums.aspx?forum=31&forumpage=2\">[2]</a>", html);
			var all = Enumerable.Range(1, pages).Select(p => c.Get($"Forums.aspx?forum=31&forumpage={p}")).ToList();
			// Every page lists one or two topic rows.
			Assert.All(all, p => Assert.InRange(Regex.Matches(p, "onmouseover=\"this.className='i_forum_color1'\"").Count, 1, 2));
			Assert.All(new[] { "一", "二", "三" }, t => Assert.Contains("tp&nbsp;分页" + t, string.Concat(all)));
			Assert.Contains($"topic={Id("tp 分页二")}\"", c.Post("NGService.asmx/GetNextTopic", new Dictionary<string, string> { ["Type"] = "Previous", ["forum"] = "31", ["topic"] = Id("tp 分页三"), ["forumpage"] = "1", ["view"] = "" }));

			Assert.Contains("<option selected=\"selected\" value=\"1\">", c.Get("Forums.aspx?forum=31&see=1"));
			// With no see parameter, option 1 is selected, just as with see=1.
			Assert.Contains("<option selected=\"selected\" value=\"1\">", c.Get("Forums.aspx?forum=31"));
			Assert.Contains("测试开放论坛", c.Get("Board.aspx"));
			// ChangeViewMode returns the class that follows the old one.
			Assert.Contains(">i_newwindow<", c.Post("NGService.asmx/ChangeViewMode", new Dictionary<string, string> { ["OldCssClass"] = "i_oldwindow" }));
			Assert.Contains("id=\"windowmode\" class=\"i_newwindow\"", c.Get("Forums.aspx?forum=31"));

			var writer = Member("tpsigner");
			site.Sql($"update ng_user set signature='我的签名档' where username='{writer}'");
			Send(c, "TopicAdd.aspx?forum=31&forumpage=1", new() { ["username"] = writer, ["userpassword"] = "pass1234", ["inng_title"] = "tp 有签名", ["inpost"] = "正文", ["showsignature"] = "on" });
			var topic = $"Topics.aspx?forum=31&topic={Id("tp 有签名")}";
			Assert.Contains("我的签名档", c.Get(topic));
			c.Get("Login.aspx");
			// disabletext hides signatures for this reader, so the same topic no longer shows it.
			c.Postback("Login.aspx", new() { ["login_username"] = writer, ["login_password"] = "pass1234", ["disabletext"] = "on" }, "loginnow");
			Assert.DoesNotContain("我的签名档", c.Get(topic));
		}
	}
}
