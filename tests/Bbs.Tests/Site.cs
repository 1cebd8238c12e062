using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Bbs.Tests
{
	// Starts a copy of web/ with the README's start script on a free port, once for all tests.
	public class Site : IDisposable
	{
		public static readonly string Repo = FindRepo();
		public readonly string Root;
		public readonly string Url;
		public readonly int Port;
		readonly Process proc;

		public Site()
		{
			// A new directory for each run, so runs never share files.
			Root = Path.Combine(Path.GetTempPath(), "nowboard-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			// The repo's .mdb files are never copied, so tests never write to them.
			Copy(Path.Combine(Repo, "web"), Root);
			// boards are read at start: the rows of each tests/Bbs.Tests/*.sql go into the copy's database first
			var seed = string.Concat(Directory.GetFiles(Path.Combine(Repo, "tests", "Bbs.Tests"), "*.sql").Select(File.ReadAllText));
			// ng.sql goes first so the seed inserts find their tables; with no seed files, nothing
			// runs here.
			if (seed != "") Sql(File.ReadAllText(Path.Combine(Root, "database", "ng.sql")) + seed);
			var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
			// Port 0 lets the system pick a free port; the listener is stopped so run.sh can bind
			// it.
			int port = Port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			proc = Process.Start(new ProcessStartInfo("bash", $"\"{Repo}/run.sh\" {port} \"{Root}\"") { RedirectStandardOutput = true, RedirectStandardError = true });
			var c = new Client(this);
			for (int i = 0; ; i++)
			{
				// Up to 240 tries, 500 ms apart (about two minutes); a failed request is ignored
				// only until the last try.
				try { if (c.Get("Errors.aspx").Contains("错误")) break; } catch (Exception) when (i < 240) { }
				if (i >= 240) throw new Exception("the site did not start: " + File.ReadAllText($"/tmp/nowboard-{port}/mono.log"));
				Thread.Sleep(500);
			}
		}

		static string FindRepo()
		{
			var d = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(d, "run.sh"))) d = Path.GetDirectoryName(d);
			return d;
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (var f in Directory.GetFiles(from))
				if (!f.EndsWith(".mdb")) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		// Runs SQL on one of the site's databases (default: the NG board's) and returns the rows, columns joined by '|'.
		public string[] Sql(string sql, string db = "database/ng.mdb")
		{
			var p = Process.Start(new ProcessStartInfo("sqlite3", $"\"{Path.Combine(Root, db)}\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
			// .timeout is in milliseconds: sqlite3 waits up to 30 s while the running site holds a
			// lock.
			p.StandardInput.Write(".timeout 30000\n" + sql); p.StandardInput.Close();
			var o = p.StandardOutput.ReadToEnd(); p.WaitForExit();
			// Empty lines are dropped, so a query with no rows gives an empty array; '|' is
			// sqlite3's default column separator.
			return o.Split('\n', StringSplitOptions.RemoveEmptyEntries);
		}

		// Adds a member straight into ng_user (password stored as inc.encodePWD(password, ip)); returns the name.
		public string AddUser(string name, string password = "pass1234", string email = null)
		{
			// Uppercase hex, as Convert.ToHexString writes it.
			var hash = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(password + "127.0.0.1")));
			// name and email are placed inside quotes as given, so they must not contain a single
			// quote.
			Sql($"insert into ng_user(username,userpassword,email,ipaddress) values('{name}','{hash}','{email ?? name + "@localhost"}','127.0.0.1');");
			return name;
		}

		// The raw messages the local SMTP server has received (run.sh keeps them in a maildir).
		public string[] Mails()
		{
			var dir = $"/tmp/nowboard-{Port}/mail/new";
			// Before any mail arrives the directory may not exist; that gives an empty array.
			return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(File.ReadAllText).ToArray() : new string[0];
		}

		public void Dispose()
		{
			// Kill(true) ends the whole tree, bash and what run.sh started; errors are ignored so
			// the directory is still removed.
			try { proc.Kill(true); } catch (Exception) { }
			try { Directory.Delete(Root, true); } catch (Exception) { }
		}
	}

	/// <summary>
	/// One Site is shared by every class in the "site" collection, and xUnit runs them one at a
	/// time; the database is shared too, so each test uses names of its own.
	/// </summary>
	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<Site> { }

	// A browser session: cookies, and the fields a WebForms postback sends back.
	public class Client
	{
		readonly HttpClient http;
		public readonly CookieContainer Cookies = new CookieContainer();
		public string Html = "";
		public string Location;
		public string Referer;  // when set, sent with each request (the page a link was followed from)

		public Client(Site site)
		{
			// Redirects are followed, so Location is the final address; the handler keeps cookies
			// in Cookies.
			http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = true }) { BaseAddress = new Uri(site.Url), Timeout = TimeSpan.FromMinutes(3) };
		}

		public string Get(string url) => Send(new HttpRequestMessage(HttpMethod.Get, url));

		// With files (field -> file name and text; "" for none) the fields go as multipart/form-data, as from a form with a file input.
		public string Post(string url, IEnumerable<KeyValuePair<string, string>> fields, Dictionary<string, (string name, string text)> files = null)
		{
			HttpContent body = new FormUrlEncodedContent(fields);
			if (files != null)
			{
				var m = new MultipartFormDataContent();
				foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
				foreach (var f in files)
				{
					var part = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(f.Value.text));
					part.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") { Name = "\"" + f.Key + "\"", FileName = "\"" + f.Value.name + "\"" };
					if (f.Value.name.EndsWith(".png")) part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");  // as browsers send it
					m.Add(part);
				}
				body = m;
			}
			return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = body });
		}

		// Posts the form of the page last fetched back to itself, with its hidden fields, the given fields and the button.
		public string Postback(string url, Dictionary<string, string> fields, string button = null, Dictionary<string, (string, string)> files = null)
		{
			// Hidden fields come from the last page fetched, so a Postback must follow a Get of
			// the same page; only double-quoted attributes are read.
			var all = Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase)
				.Select(m => (Attr(m.Value, "name"), WebUtility.HtmlDecode(Attr(m.Value, "value") ?? "")))
				.Where(f => f.Item1 != null && !fields.ContainsKey(f.Item1))
				.ToDictionary(f => f.Item1, f => f.Item2);
			foreach (var f in fields) all[f.Key] = f.Value;
			// The clicked button is sent with the value "1".
			if (button != null) all[button] = "1";
			return Post(url, all, files);
		}

		// Logs in through Login.aspx (its default options); returns the page shown.
		public string Login(string name, string password)
		{
			Get("Login.aspx");
			return Postback("Login.aspx", new Dictionary<string, string> { ["login_username"] = name, ["login_password"] = password }, "loginnow");
		}

		static string Attr(string tag, string name)
		{
			// \b keeps "name" from matching inside a longer word such as "fullname".
			var m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		string Send(HttpRequestMessage req)
		{
			if (Referer != null) req.Headers.Referrer = new Uri(http.BaseAddress, Referer);
			var r = http.SendAsync(req).Result;
			// RequestMessage is the last request after redirects.
			Location = r.RequestMessage.RequestUri.ToString();
			Html = r.Content.ReadAsStringAsync().Result;
			return Html;
		}
	}
}
