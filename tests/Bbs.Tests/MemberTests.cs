using Xunit;

namespace Bbs.Tests
{
	[Collection("site")]
	public class MemberTests
	{
		readonly Site site;
		public MemberTests(Site site) { this.site = site; }

		[Fact]
		public void LoginShowsTheMemberBar()
		{
			var name = site.AddUser("login1");
			var c = new Client(site);
			Assert.Contains("登录成功", c.Login(name, "pass1234"));
			Assert.Contains("欢迎您，<span id=\"myheader_topbar_username\" class=\"i_seccolor\">login1</span>", c.Get("Board.aspx"));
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
	}
}
