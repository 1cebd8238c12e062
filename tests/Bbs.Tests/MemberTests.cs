using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Bbs.Tests
{
	[Collection("site")]
	public class MemberTests
	{
		readonly Site site;
		public MemberTests(Site site) { this.site = site; }

		/// <summary>
		/// Pairs alternate key, value; an odd count throws, and a repeated key keeps its last
		/// value.
		/// </summary>
		static Dictionary<string, string> F(params string[] kv)
		{
			var d = new Dictionary<string, string>();
			for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
			return d;
		}

		// The decoded text of the last message sent to this address.
		string MailTo(string address)
		{
			// Last throws if no message matches; the match is a substring, so an address that
			// extends another also counts.
			var raw = site.Mails().Last(m => m.Contains("To: " + address));
			// Headers end at the first blank line; the base64 check looks at the whole raw
			// message, and whitespace is stripped from the body before decoding.
			var body = raw.Substring(raw.IndexOf("\n\n") + 2);
			return raw.Contains("base64") ? Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(body, "\\s", ""))) : body;
		}

		/// <summary>
		/// An empty upico part makes Post send multipart/form-data, as a form whose file input was
		/// left blank.
		/// </summary>
		static readonly Dictionary<string, (string, string)> NoFile = new() { ["upico"] = ("", "") };

		/// <summary>
		/// Three requests: the page, the agree postback that brings up the form, then regnow; pass
		/// a different again to test the mismatch.
		/// </summary>
		string Register(string name, string email, string again = "pass1234", Client c = null, string homeurl = "")
		{
			c ??= new Client(site);
			c.Get("Reg.aspx");
			c.Postback("Reg.aspx", F(), "agree");
			return c.Postback("Reg.aspx", F("reg_username", name, "reg_password", "pass1234", "reg_passwordagain", again, "email", email, "ico", "1.gif", "homeurl", homeurl), "regnow", NoFile);
		}

		[Fact]
		public void LoginShowsTheMemberBar()
		{
			var name = site.AddUser("login1");
			var c = new Client(site);
			Assert.Contains("登录成功", c.Login(name, "pass1234"));
			Assert.Contains("欢迎您，<span id=\"myheader_topbar_username\" class=\"i_seccolor\">login1</span>", c.Get("Board.aspx"));
			// visitnum is 1 after the first login.
			Assert.Equal("1", site.Sql("select visitnum from ng_user where username='login1'")[0]);
		}

		[Fact]
		public void LoginRefusesWrongPasswordAndUnknownUser()
		{
			site.AddUser("login2");
			var c = new Client(site);
			Assert.Contains("你的密码不正确", c.Login("login2", "wrong123"));
			Assert.Contains("你所填写的用户名不存在", c.Login("nobody2", "pass1234"));
			Assert.Contains("您还没有登录", c.Get("Board.aspx"));
		}

		// 保存登录信息 一个月: a new session with the ng_info cookie starts logged in; a cookie with another value for the password does not
		[Fact]
		public void SavedLoginLogsInOnANewSession()
		{
			var c = new Client(site);
			c.Get("Login.aspx");
			c.Postback("Login.aspx", F("login_username", site.AddUser("记住3"), "login_password", "pass1234", "cookietime", "30"), "loginnow");
			var info = c.Cookies.GetCookies(new Uri(site.Url))["ng_info"];
			Assert.DoesNotContain("pass1234", info.Value);
			var back = new Client(site);
			back.Cookies.Add(info);
			Assert.Contains("欢迎您，<span id=\"myheader_topbar_username\" class=\"i_seccolor\">记住3</span>", back.Get("Board.aspx"));
			var tampered = new Client(site);
			tampered.Cookies.Add(new System.Net.Cookie("ng_info", Regex.Replace(info.Value, "password=[^&]*", "password=pass1234"), "/", info.Domain));
			Assert.Contains("您还没有登录", tampered.Get("Board.aspx"));
		}

		// The forms of a logged-in member leave the password off the page; left blank, it is the member's own
		[Fact]
		public void LoggedInFormsKeepThePasswordOffThePage()
		{
			var c = new Client(site);
			c.Login("admin", "admin123");
			foreach (var url in new[] { "Login.aspx", "TopicAdd.aspx?forum=1&forumpage=1", "ReTopic.aspx?forum=1&forumpage=1&topic=1&topicpage=1", "Topics.aspx?forum=1&topic=1",
				"TopicEdit.aspx?forum=1&topic=1&reid=1", "TopicAdmin.aspx?forum=1&forumpage=1&topic=1&action=lock", "SendTo.aspx?forum=1&topic=1", "AddNotices.aspx?forum=1",
				"AdminNotice.aspx?id=1&action=delete", "TopMessAdd.aspx?forum=1&forumpage=1", "icqmsg.aspx?to=1234567" })
			{
				// Each page has a password field, but the admin's password never appears in it.
				Assert.Contains("password", c.Get(url));
				Assert.DoesNotContain("admin123", c.Html);
			}
			Assert.Contains("ICQ消息发送成功", c.Postback("icqmsg.aspx?to=1234567", F("icq_password", "", "icq_msg", "空密码"), "sendicqmsg"));
			c.Get("Login.aspx");
			Assert.Contains("登录成功", c.Postback("Login.aspx", F("login_username", "admin", "login_password", ""), "loginnow"));
		}

		[Fact]
		public void RegisterLogsInAndMailsTheWelcome()
		{
			var c = new Client(site);
			Assert.Contains("注册成功", Register("reg1", "reg1@example.com", c: c, homeurl: "<b>主页</b>http://example.com/"));
			Assert.Contains("class=\"i_seccolor\">reg1</span>", c.Html);
			// A homepage holding markup is stored empty.
			Assert.Equal("reg1@example.com|1.gif|", site.Sql("select email,useravatar,homepage from ng_user where username='reg1'")[0]);
			Assert.Contains("密　码： pass1234", MailTo("reg1@example.com"));
		}

		[Fact]
		public void RegisterRefusesTakenAndDisabledNames()
		{
			site.AddUser("reg2");
			// The name check ignores case: REG2 clashes with reg2.
			Assert.Contains("该帐号已经存在", Register("REG2", "reg2b@example.com"));
			Assert.Contains("已经被禁止注册", Register("管理员2", "reg2c@example.com"));
			Assert.Contains("您所填写的确认密码和密码不一致", Register("reg2d", "reg2d@example.com", "pass9999"));
			// None of the refused registrations left a row.
			Assert.Empty(site.Sql("select id from ng_user where username in ('管理员2','reg2d') or email='reg2b@example.com'"));
		}

		[Fact]
		public void EditProfileAndPasswordShowsInTheProfile()
		{
			site.AddUser("info1");
			var c = new Client(site);
			c.Login("info1", "pass1234");
			c.Get("Infos.aspx");
			Assert.Contains("资料修改成功", c.Postback("Infos.aspx", F("email", "info1@example.com", "sex", "美女", "myin", "上海", "edit_password", "newpass1", "edit_passwordagain", "newpass1", "ico", "2.gif", "homeurl", "http://example.com/?a=1&b=2"), "editnow", NoFile));
			Assert.Equal("info1@example.com|美女|上海|2.gif|http://example.com/?a=1&b=2", site.Sql("select email,sex,location,useravatar,homepage from ng_user where username='info1'")[0]);
			// After the change, the old password no longer logs in.
			Assert.Contains("你的密码不正确", new Client(site).Login("info1", "pass1234"));
			var html = new Client(site).Get("UserInfo.aspx?name=info1");
			Assert.Contains("<td>美女</td>", html);
			Assert.Contains("上海", html);
			// The & is written as &amp; in both the href and the link text.
			Assert.Contains("<a href=\"http://example.com/?a=1&amp;b=2\" target=\"_blank\">http://example.com/?a=1&amp;b=2</a>", html);
			Assert.Contains("该用户不存在", c.Get("UserInfo.aspx?name=nobody3"));
			c.Get("Infos.aspx");
			Assert.Contains("电子邮件地址无效", c.Postback("Infos.aspx", F("email", "bad", "ico", "2.gif"), "editnow", NoFile));
			c.Get("Infos.aspx");
			Assert.Contains("资料修改成功", c.Postback("Infos.aspx", F("email", "info1@example.com", "ico", "2.gif", "myin", "R&D", "homeurl", "<i>我的</i>http://example.com/"), "editnow", NoFile));
			c.Get("Infos.aspx");
			Assert.Contains("资料修改成功", c.Postback("Infos.aspx", F("email", "info1@example.com", "ico", "2.gif"), "editnow", NoFile));
			// The location stays HTML-encoded as R&amp;D although the last form left myin out; the
			// homepage is empty.
			Assert.Equal("R&amp;D|", site.Sql("select location,homepage from ng_user where username='info1'")[0]);
			c.Get("Infos.aspx");
			// The .png name makes Post send image/png; the width and height go with the upload.
			Assert.Contains("资料修改成功", c.Postback("Infos.aspx", F("email", "info1@example.com", "ico", "2.gif", "icowidth", "40", "icoheight", "40"), "editnow", new() { ["upico"] = ("a.png", "png") }));
			// The upavatar column holds this literal pattern, not a resolved path.
			Assert.Equal("<upicopath><userid>.png", site.Sql("select upavatar from ng_user where username='info1'")[0]);
		}

		[Fact]
		public void NewPasswordIsMailedForMatchingNameAndEmail()
		{
			site.AddUser("repass1", email: "repass1@example.com");
			var c = new Client(site);
			c.Get("RePass.aspx");
			Assert.Contains("用户名和电子邮件地址不符", c.Postback("RePass.aspx", F("username", "repass1", "email", "other@example.com"), "sendnow"));
			c.Get("RePass.aspx");
			// The email comparison ignores case.
			Assert.Contains("新密码已经发送到", c.Postback("RePass.aspx", F("username", "repass1", "email", "REPASS1@example.com"), "sendnow"));
			var pwd = Regex.Match(MailTo("REPASS1@example.com"), "密　码： (\\w+)").Groups[1].Value;
			Assert.Contains("登录成功", new Client(site).Login("repass1", pwd));
		}

		[Fact]
		public void MessageIsSentReadAndDeleted()
		{
			site.AddUser("msg1"); site.AddUser("msg2");
			var a = new Client(site);
			a.Login("msg1", "pass1234");
			a.Get("MessAdd.aspx?to=msg2");
			Assert.Contains("短消息已经成功发送给：msg2", a.Postback("MessAdd.aspx?to=msg2", F("msgtitle", "问候", "msgtext", "你好 [b]朋友[/b]", "copymsg", "on"), "msgsend"));
			Assert.Contains("MessShow.aspx?action=outbox", a.Get("Messages.aspx?action=outbox"));
			var b = new Client(site);
			Assert.Contains("您有<b>1</b>条新短消息", b.Login("msg2", "pass1234"));
			// sendbox=0 is the recipient's copy; copymsg keeps a sendbox=1 copy for the sender.
			var id = site.Sql("select id from ng_qq where towho='msg2' and sendbox=0")[0];
			Assert.Contains("MessShow.aspx?action=inbox&id=" + id + "\">问候", b.Get("Messages.aspx"));
			var html = b.Get("MessShow.aspx?action=inbox&id=" + id);
			Assert.Contains("<b>朋友</b>", html);
			// The reply link is taken before the delete and HTML-decoded, because the href is
			// written with &amp;.
			var reply = System.Net.WebUtility.HtmlDecode(Regex.Match(html, "MessAdd\\.aspx\\?to=msg1[^\"]*").Value);
			Assert.Equal("1", site.Sql("select readed from ng_qq where id=" + id)[0]);
			// Delete is a postback with __EVENTTARGET set and no button.
			Assert.Contains("成功删除该短消息", b.Postback("MessShow.aspx?action=inbox&id=" + id, F("__EVENTTARGET", "i_msg_delete")));
			// Only the sender's copy is left.
			Assert.Equal(new[] { "1" }, site.Sql("select sendbox from ng_qq where towho='msg2'"));
			// The reply form still opens after the delete, with the title prefilled.
			Assert.Contains("value=\"Re:问候\"", b.Get(reply));
			a.Get("MessAdd.aspx");
			Assert.Contains("收件人(nobody4)不存在", a.Postback("MessAdd.aspx", F("towho", "nobody4", "msgtitle", "x", "msgtext", "y"), "msgsend"));
		}

		[Fact]
		public void FriendIsAddedAndListed()
		{
			site.AddUser("fr1"); site.AddUser("fr2");
			var c = new Client(site);
			c.Login("fr1", "pass1234");
			Assert.Contains("javascript:sendmsg('fr2')", c.Get("Friends.aspx?action=add&name=fr2"));
			Assert.Equal("fr2", site.Sql("select friendlist from ng_user where username='fr1'")[0]);
			Assert.Contains("不能添加自己为好友", c.Get("Friends.aspx?action=add&name=fr1"));
			// Written straight into the database, past the form checks, to see how Friends and
			// UserInfo escape these values.
			site.Sql("update ng_user set email='<b>fr2@example.com', homepage='http://example.com/?a=1&b=2' where username='fr2'");
			var html = c.Get("Friends.aspx");
			Assert.Contains("href=\"mailto:&lt;b&gt;fr2@example.com\"", html);
			Assert.Contains("href=\"http://example.com/?a=1&amp;b=2\"", html);
			html = c.Get("UserInfo.aspx?name=fr2");
			Assert.Contains("<a href=\"mailto:&lt;b&gt;fr2@example.com\">&lt;b&gt;fr2@example.com</a>", html);
			Assert.Contains("<a href=\"http://example.com/?a=1&amp;b=2\" target=\"_blank\">", html);
		}

		[Fact]
		public void OnlineListShowsOneselfAndHidesTheHidden()
		{
			site.AddUser("on1"); site.AddUser("on2");
			var hidden = new Client(site);
			hidden.Get("Login.aspx");
			// on2 logs in hidden; the list must show 隐身人 and never its name.
			hidden.Postback("Login.aspx", F("login_username", "on2", "login_password", "pass1234", "hiddenlogin", "True"), "loginnow");
			var c = new Client(site);
			c.Login("on1", "pass1234");
			// A page past the end of the list still shows one's own entry.
			Assert.Contains("class=\"i_online_selffont\" href=\"UserInfo.aspx?name=on1\"", c.Get("OnlineList.aspx?page=999"));
			var html = c.Get("Board.aspx");
			Assert.Contains("s(false,\"隐身人\"", html);
			Assert.DoesNotContain("\"on2\"", html);
		}

		[Fact]
		public void GuestIsRefusedWhereMembersOnly()
		{
			var c = new Client(site);
			foreach (var page in new[] { "Infos.aspx", "Messages.aspx", "MessAdd.aspx", "Friends.aspx", "MessShow.aspx?id=1", "Ratings.aspx?name=admin" })
				Assert.Contains("您必须先登录", c.Get(page));
		}

		[Fact]
		public void SecretBoardAsksForItsPassword()
		{
			var c = new Client(site);
			c.Get("LoginSafe.aspx?forum=41");
			// A guest is sent to login with the forum kept in the query.
			Assert.EndsWith("Login.aspx?forum=41", c.Location);
			c.Login(site.AddUser("safe1"), "pass1234");
			Assert.Contains("login_password", c.Get("LoginSafe.aspx?forum=41"));
			Assert.Contains("您输入的密码错误", c.Postback("LoginSafe.aspx?forum=41", F("login_password", "wrong"), "loginnow"));
			c.Get("LoginSafe.aspx?forum=41");
			c.Postback("LoginSafe.aspx?forum=41", F("login_password", "secret41"), "loginnow");
			Assert.EndsWith("Forums.aspx?forum=41", c.Location);
			Assert.Contains("已经通过此论坛的验证", c.Get("LoginSafe.aspx?forum=41"));
		}

		[Fact]
		public void IcqMessageReachesThePager()
		{
			var c = new Client(site);
			c.Login(site.AddUser("icq1"), "pass1234");
			c.Get("icqmsg.aspx?to=1234567");
			Assert.Contains("ICQ消息发送成功", c.Postback("icqmsg.aspx?to=1234567", F("icq_password", "pass1234", "icq_msg", "寻呼测试"), "sendicqmsg"));
			// The pager appends a tab-separated line: number, sender name, sender email.
			Assert.Contains("1234567\ticq1\ticq1@localhost\t", File.ReadAllText($"/tmp/nowboard-{site.Port}/icq.txt"));
			Assert.Contains("ICQ消息不能为空", c.Postback("icqmsg.aspx?to=1234567", F("icq_password", "pass1234", "icq_msg", ""), "sendicqmsg"));
		}

		[Fact]
		public void WebMethodsAnswerOverHttpPost()
		{
			site.AddUser("ws1");
			// Returns the text of the <string> element; a self-closing <string/> gives "".
			string Call(Client cl, string method, params string[] kv) => Regex.Match(cl.Post("NGService.asmx/" + method, F(kv)), "<string[^>]*>([^<]*)</string>|<string[^>]*/>").Groups[1].Value;
			var c = new Client(site);
			Assert.Equal("该用户名已经被注册，请选择其他的用户名", Call(c, "RegUserNameCheck", "UserName", "ws1"));
			Assert.Equal("此ID已经被禁止注册", Call(c, "RegUserNameCheck", "UserName", "版主3"));
			// topic 0 with Next leads to topic 1.
			Assert.Contains("location.href = \"Topics.aspx?forum=1&amp;forumpage=1&amp;topic=1\"", Call(c, "GetNextTopic", "Type", "Next", "forum", "1", "topic", "0", "forumpage", "1", "view", ""));
			Assert.Equal("没有登录不能使用此功能", Call(c, "ReportTopic", "OldChecked", "false", "ReportType", "msg", "forum", "1", "topic", "1"));
		}
	}
}
