using System.Text.RegularExpressions;
using Xunit;

namespace Bbs.Tests
{
	[Collection("site")]
	public class ShopTests
	{
		readonly Site site;
		public ShopTests(Site site) { this.site = site; }

		[Fact]
		public void ShopFrontListsTheCategoriesAndBoards()
		{
			var html = new Client(site).Get("shop/");
			Assert.Contains("<a href=\"TimesCat.aspx\"><b>数码产品</b></a>", html);
			Assert.Contains("<a href=\"TimesCat.aspx\">手机</a>", html);
			// The stylesheet linked from the shop front must be served from under shop/.
			Assert.Contains("font-size", new Client(site).Get("shop/" + Regex.Match(html, "<link href=\"([^\"]+)\"").Groups[1].Value));
		}
	}
}
