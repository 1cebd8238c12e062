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

		static Dictionary<string, (string, string)> File(string name = "", string text = "") => new() { ["upfile"] = (name, text) };

		// Opens a posting page (TopicAdd, ReTopic, TopicEdit) and sends its form as a browser does ("直接发表").
		static string Send(Client c, string url, Dictionary<string, string> fields, Dictionary<string, (string, string)> files = null)
		{
			c.Get(url);
			fields.TryAdd("previewfirst", "0");
			fields.TryAdd("mys", "face1.gif");
			return c.Postback(url, fields, "submitok", files ?? File());
		}

		static string NewTopic(Client c, int forum, string user, string pass, string title, string body = "内容") =>
			Send(c, $"TopicAdd.aspx?forum={forum}&forumpage=1", new() { ["username"] = user, ["userpassword"] = pass, ["inng_title"] = title, ["inpost"] = body });

		string Id(string title) => site.Sql($"select id from ng_topic where ng_title='{title}'").Single();

		static string QuickReply(Client c, int forum, string topic, string user, string pass, string body, string topicpage = "1") =>
			c.Post($"R.aspx?forum={forum}&forumpage=1&topic={topic}", new Dictionary<string, string> { ["forum"] = forum + "", ["topic"] = topic, ["topicpage"] = topicpage,
				["quick_username"] = user, ["quick_password"] = pass, ["ng_posttitle"] = "Re:", ["inpost"] = body });

		// Follows a moderation link of the page last fetched and confirms it as moderator tmod.
		static string Manage(Client c, string action, Dictionary<string, string> more = null)
		{
			var url = WebUtility.HtmlDecode(Regex.Match(c.Html, "TopicAdmin\\.aspx\\?[^\"]*action=" + action + "\"").Value.TrimEnd('"'));
			Assert.NotEqual("", url);
			c.Get(url);
			var f = new Dictionary<string, string> { ["username"] = "tmod", ["userpassword"] = "pass1234", ["whymanage"] = "测试", ["money"] = "0", ["meili"] = "0", ["jingyan"] = "0" };
			foreach (var m in more ?? new()) f[m.Key] = m.Value;
			return c.Postback(url, f, "mannow");
		}

		// The home page's row of a board shows the topic and post counts and the last post (topic, poster) that the database holds.
		void BoardMatchesDb(int forum)
		{
			var row = Regex.Match(new Client(site).Get("Board.aspx"), $"Forums.aspx\\?forum={forum}\"><font.*?AddFavorite", RegexOptions.Singleline).Value;
			var n = Regex.Matches(row, "<font class=\"i_seccolor\">(\\d+)</font>").Select(m => m.Groups[1].Value);
			var where = $"from ng_topic where forumid={forum} and isdeleted=0";
			Assert.Equal(site.Sql($"select count(*), count(*)+ifnull(sum(renum),0) {where}").Single(), string.Join("|", n));
			var last = site.Sql($"select '&topic='||id||'&', 'name='||(case lastposter when '' then writer else lastposter end)||'\"' {where} order by lastposttime desc limit 1");
			foreach (var s in last.Length == 0 ? new[] { "暂无数据" } : last[0].Split('|')) Assert.Contains(s, row);
		}

		[Fact]
		public void MemberPostsRepliesAndQuickReplies()
		{
			var c = new Client(site);
			var user = site.AddUser("tpmember");
			var html = Send(c, "TopicAdd.aspx?forum=31&forumpage=1", new() { ["username"] = user, ["userpassword"] = "pass1234", ["inng_title"] = "tp 第一个主题", ["inpost"] = "第一帖 [b]粗体[/b]", ["c_useng"] = "on" }, File("a.txt", "附件内容"));
			System.IO.File.WriteAllText("/tmp/i3a/dbg.html", html); Assert.Contains("tpmember，您的帖子已经成功发表", html);
			var id = Id("tp 第一个主题");
			var post = site.Sql($"select id||'|'||upfilename from ng_post where parentid={id}").Single().Split('|');
			Assert.Equal("附件内容", System.IO.File.ReadAllText(Path.Combine(site.Root, "upfiles", "31", post[1])));

			html = c.Get($"ReTopic.aspx?forum=31&forumpage=1&topic={id}&topicpage=1&quote={post[0]}");
			Assert.Contains("[quote][b]下面引用由[u]tpmember[/u]", html);
			html = Send(c, $"ReTopic.aspx?forum=31&forumpage=1&topic={id}&topicpage=1&quote={post[0]}",
				new() { ["username"] = user, ["userpassword"] = "pass1234", ["ng_posttitle"] = "Re:引用", ["inpost"] = "[quote]第一帖[/quote]我的回复" });
			Assert.Contains("您的回复已经成功发表", html);

			html = QuickReply(c, 31, id, user, "pass1234", "快速回复的内容", "2");
			Assert.Contains("您的回复已经成功发表", html);
			Assert.Contains($"topic={id}&topicpage=2\">返回来访主题", html);

			html = c.Get($"Topics.aspx?forum=31&forumpage=1&topic={id}");
			Assert.Contains("<b>粗体</b>", html);
			Assert.Contains("我的回复", html);
			Assert.DoesNotContain("快速回复的内容", html);
			Assert.Contains($"topicpage=2\">[2]</a>", html);
			Assert.Contains("快速回复的内容", c.Get($"Topics.aspx?forum=31&forumpage=1&topic={id}&topicpage=2"));
			Assert.Contains("第一帖", c.Get("Posts.aspx?postid=" + post[0]));
			Assert.Equal("2|tpmember", site.Sql($"select renum||'|'||lastposter from ng_topic where id={id}").Single());
			Assert.Equal("1|3", site.Sql("select topicnum||'|'||postnum from ng_user where username='tpmember'").Single());
			BoardMatchesDb(31);
			Assert.Contains("Forums.aspx?forum=31'", c.Get("Board.aspx"));
		}

		[Fact]
		public void EachModerationActionKeepsTheBoardListRight()
		{
			site.AddUser("tmod");
			var c = new Client(site);
			NewTopic(c, 31, "访客", "", "tp 管理的主题");
			var id = Id("tp 管理的主题");
			QuickReply(c, 31, id, "访客", "", "访客的回复");
			var topics = $"Topics.aspx?forum=31&forumpage=1&topic={id}";
			string State() => site.Sql($"select (sorttime>'5')||isgood||islock||isdeleted||forumid from ng_topic where id={id}").Single();
			var steps = new (string action, string state)[] { ("top", "1000"), ("untop", "0000"), ("good", "0100"), ("ungood", "0000"), ("tttt", "0000"), ("lock", "0010") };
			foreach (var (action, state) in steps)
			{
				c.Get(topics);
				Assert.Contains("成功", Manage(c, action));
				Assert.Equal(state + "31", State());
				BoardMatchesDb(31);
			}
			Assert.Contains("此帖子已经被锁定，不允许回复", c.Get($"ReTopic.aspx?forum=31&topic={id}"));
			Assert.Contains("此帖子已经被锁定，不允许回复", QuickReply(c, 31, id, "访客", "", "锁定后"));
			c.Get(topics);
			Manage(c, "unlock");
			c.Get(topics);
			Assert.Contains("回收主题成功", Manage(c, "rec"));
			Assert.Equal("0001", State().Substring(0, 4));
			BoardMatchesDb(31);
			c.Get(topics + "&view=isdelete");
			Assert.Contains("还原主题成功", Manage(c, "unrec"));
			BoardMatchesDb(31);

			c.Get(topics);
			Assert.Contains("删除回复成功", Manage(c, "deletere"));
			Assert.Equal("0", site.Sql($"select renum from ng_topic where id={id}").Single());
			BoardMatchesDb(31);
			site.Sql($"update ng_topic set renum=5 where id={id}");
			c.Get(topics);
			Assert.Contains("修复主题成功", Manage(c, "recount"));
			Assert.Equal("0", site.Sql($"select renum from ng_topic where id={id}").Single());
			BoardMatchesDb(31);

			c.Get(topics);
			Assert.Contains("没有指定目标论坛", Manage(c, "move"));
			c.Get(topics);
			Assert.Contains("移动主题成功", Manage(c, "move", new() { ["toforum"] = "32" }));
			Assert.Equal("32", site.Sql($"select group_concat(distinct forumid) from ng_post where parentid={id}").Single());
			BoardMatchesDb(31);
			BoardMatchesDb(32);
			c.Get($"Topics.aspx?forum=32&forumpage=1&topic={id}");
			Assert.Contains("您没有管理帖子的权限", Manage(c, "delete"));
			c.Get($"Topics.aspx?forum=32&forumpage=1&topic={id}");
			Assert.Contains("删除主题成功", Manage(c, "delete", new() { ["username"] = "admin", ["userpassword"] = "admin123" }));
			Assert.Equal("0", site.Sql($"select count(*) from ng_post where parentid={id}").Single());
			BoardMatchesDb(32);
			Assert.Contains("tp&amp;nbsp;管理的主题", System.IO.File.ReadAllText(Path.Combine(site.Root, "images", "xml", "systemlog", "topic.config")));
		}
	}
}
