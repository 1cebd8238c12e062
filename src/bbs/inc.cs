namespace bbs
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Data.OleDb;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI.WebControls;

	/// <summary>
	/// 论坛的公用函数：输入检查、帖子格式化、在线列表、Cookie、读取设置文件
	/// </summary>
	public class inc
	{
		//Code_Format 的转换开关
		public bool Reed=false;
		public bool Is_Sign=false;
		public int QuoteCssClass=1;
		public string ReplaceWord="";
		public bool Can_Html=false;
		public bool Can_NG=true;
		public bool Can_NG_Img=true;
		public bool Can_NG_Flash=false;
		public bool Can_NG_Sound=false;
		public bool Can_NG_Media=false;
		public bool Can_NG_Font=true;
		public bool Can_Emote=false;
		/// <summary>
		/// Copied from var.systemvar each time an inc is constructed.
		/// </summary>
		public int Can_Emote_Count=var.systemvar.Can_Emote_Count;
		public bool Can_Smilie=false;

		private static Random ran=new Random();
		/// <summary>
		/// Order must match the defs array in SetCookie_UserConfig one to one (16 entries).
		/// </summary>
		private static readonly string[] ConfigKeys={"webicqbak","newtmodehigh","seetopic","windowmodeself","disableico","disabletext","disableimg","msgnewwindow","reloadtime","logwritemore","lmboard","myinfo","onlineview","hideedcatlog","onlinehide","savetimeindex"};

		/// <summary>
		/// Creates the shared online table once under lock(typeof(var)), the lock every online-list
		/// method uses. UserName is the primary key, so Rows.Find works, and guest session IDs
		/// share that key space with user names.
		/// </summary>
		static inc()
		{
			lock(typeof(var))
			{
				if(var.ng_onlineinfo==null)
				{
					DataTable t=new DataTable("online");
					t.Columns.Add("Forum",typeof(int));
					t.Columns.Add("HeadGrade",typeof(int));
					t.Columns.Add("UserName",typeof(string));
					t.Columns.Add("ForumName",typeof(string));
					t.Columns.Add("DoWhat",typeof(string));
					t.Columns.Add("LoginedTime",typeof(DateTime));
					t.Columns.Add("UseTime",typeof(DateTime));
					t.Columns.Add("OS",typeof(string));
					t.Columns.Add("Browser",typeof(string));
					t.Columns.Add("IP",typeof(string));
					t.Columns.Add("Location",typeof(string));
					t.Columns.Add("Hidden",typeof(bool));
					t.PrimaryKey=new DataColumn[]{t.Columns["UserName"]};
					var.ng_onlineinfo=t;
				}
			}
		}

		#region 用户名、密码、权限
		/// <summary>
		/// The IP is appended before hashing, so one password yields a different hash per address.
		/// The result is 32 hex characters.
		/// </summary>
		public string encodePWD(string password,string ip)
		{
			return FormsAuthentication.HashPasswordForStoringInConfigFile(password+ip,"MD5");
		}

		//登录正常的用户：由 ng_user 的一行 ([username],[email],[timespan],[lastread]) 得到用户的信息
		public var.UserInfo ReadUserInfo(OleDbDataReader dr,string password)
		{
			var.UserInfo userinfo=new var.UserInfo();
			userinfo.UserName=dr["username"].ToString();
			userinfo.PassWord=password;
			userinfo.Email=dr["email"].ToString();
			userinfo.TimeSpan=(int)dr["timespan"];
			userinfo.LastRead=(DateTime)dr["lastread"];
			userinfo.PassForum="|";
			userinfo.MyIP=HttpContext.Current.Request.UserHostAddress;
			userinfo.MyLocation=FoundWhere(userinfo.MyIP);
			return userinfo;
		}

		/// <summary>
		/// Returns "" when the name passes and a message otherwise. Width comes from GetLength, so
		/// "张三" counts 4, and 2–12 allows 1–6 Chinese characters.
		/// </summary>
		public string CheckUserName(string name,bool guestCan)
		{
			if(name=="访客" || name=="客人")
			{
				return guestCan?"":"访客不能进行此操作，请先登录或者填写您的用户名";
			}
			int len=GetLength(name);
			if(len==0) return "用户名不能为空";
			if(len<2) return "您填写的用户名太短，不能少于2个字符（1个汉字）";
			if(len>12) return "您填写的用户名太长，不能超过12个字符（6个汉字）";
			if(name.IndexOf("  ")!=-1) return "用户名中不允许使用连续空格";
			if(!Regex.IsMatch(name,@"^[\u4e00-\u9fa6A-Za-z0-9. ]+$")) return "用户名非法。用户名只能使用中文、英文字母、数字、点号和不连续空格";
			return "";
		}

		public string CheckPassWord(string password,bool guestCan)
		{
			if(password=="") return guestCan?"":"密码不能为空";
			// Limits here count characters, not GetLength width.
			if(password.Length<4) return "您填写的密码太短，不能少于4个字符";
			if(password.Length>16) return "您填写的密码太长，不能超过16个字符";
			return "";
		}

		//-1 访客，0 普通用户，1 认证用户，2 版主，3 总版主，4 管理员
		public int getheadgrade(string name)
		{
			// The first list that matches wins, so a name in both list_tz and list_bz gets 4.
			if(name==null || name=="" || name=="访客" || name=="客人") return -1;
			if(InList(var.list_tz,name)) return 4;
			if(InList(var.list_zbz,name)) return 3;
			if(InList(var.list_bz,name)) return 2;
			if(InList(var.list_rz,name)) return 1;
			return 0;
		}

		public string gethead(int headgrade)
		{
			string[] s={"访客","普通用户","认证用户","版主","总版主","管理员"};
			// Maps -1..4 to indexes 0..5; anything else gives "".
			return (headgrade<-1 || headgrade>4)?"":s[headgrade+1];
		}

		//按发帖数得到等级，-2 坛主，-1 总版主
		public int getgrade(int topicnum,string name)
		{
			if(InList(var.list_tz,name)) return -2;
			if(InList(var.list_zbz,name)) return -1;
			// Scanning down from 20 returns the highest reached threshold and skips zero
			// thresholds. E.g. with t[5]=100 and no higher threshold at or below 150, topicnum 150
			// gives 5.
			for(int i=20;i>0;i--)
			{
				if(var.ng_gradetopic[i]>0 && topicnum>=var.ng_gradetopic[i]) return i;
			}
			return 0;
		}

		public string getgradename(int grade)
		{
			if(grade==-2) return var.ng_gradename_tz;
			if(grade==-1) return var.ng_gradename_zbz;
			// grade must be 0..20 here or the index throws.
			return var.ng_gradename[grade];
		}

		//样式 i_pips 后的编号：0-20 为等级，21 总版主，22 坛主
		public string getgradeimg(int grade)
		{
			// -1 becomes 21 and -2 becomes 22.
			return (grade<0?20-grade:grade).ToString();
		}

		public string getsx(int sx)
		{
			return (sx<1 || sx>12)?"":"鼠牛虎兔龙蛇马羊猴鸡狗猪".Substring(sx-1,1);
		}

		public string getstar(int xz)
		{
			// Two characters per sign, e.g. xz=2 takes Substring(2,2).
			return (xz<1 || xz>12)?"":"白羊金牛双子巨蟹狮子处女天秤天蝎射手摩羯水瓶双鱼".Substring(xz*2-2,2)+"座";
		}

		public bool CheckGuestCan(string boardtype)
		{
			return boardtype=="开放论坛";
		}

		public bool CanPostNew(string name)
		{
			return !InList(var.list_disnew,name) && !InList(var.list_disall,name);
		}

		//不在禁止名单中返回 true，名单可以使用通配符 *
		public bool PassDis(string[] list,string value)
		{
			if(list==null || value==null) return true;
			foreach(string s in list)
			{
				string d=s.Trim();
				if(d!="" && Regex.IsMatch(value,"^"+Regex.Escape(d).Replace("\\*",".*")+"$",RegexOptions.IgnoreCase)) return false;
			}
			return true;
		}

		internal static bool InList(string list,string name)
		{
			// Wrapping both sides in commas matches whole entries only, so "ab" is not found in
			// "abc,d". Case-insensitive.
			return (","+list.ToLower()+",").IndexOf(","+name.ToLower()+",")!=-1;
		}
		#endregion

		#region 字符串
		public int GetLength(string s)
		{
			int n=0;
			// Characters above 127 count as 2.
			foreach(char c in s) n+=c>127?2:1;
			return n;
		}

		/// <summary>
		/// Example: 15 Chinese characters (width 30) with 22/20 keeps the first 10 (width 20) plus
		/// "..".
		/// </summary>
		public string CutString(string s,int maxlength,int cutlength)
		{
			if(GetLength(s)<=maxlength) return s;
			int n=0;
			for(int i=0;i<s.Length;i++)
			{
				n+=s[i]>127?2:1;
				if(n>cutlength) return s.Substring(0,i)+"..";
			}
			return s;
		}

		public string GetLastPostText(string text)
		{
			// Strips [tags] and <tags>, collapses whitespace, then cuts to 40/36.
			string s=Regex.Replace(text,@"\[[^\]]*\]|<[^>]*>","");
			return CutString(Regex.Replace(s,@"\s+"," ").Trim(),40,36);
		}

		public string FormatMillSec(int millisecond)
		{
			return millisecond.ToString("000");
		}

		public string IPSubString(string ip,int len)
		{
			string[] p=ip.Split('.');
			if(p.Length!=4) return len>=4?ip:"*";
			for(int i=Math.Max(len,0);i<4;i++) p[i]="*";
			return String.Join(".",p);
		}

		public string getdisabled(bool enabled)
		{
			return enabled?"允许":"<b>禁用</b>";
		}

		public string GetRanFileName()
		{
			// Random is shared, so access is locked. The name is a 17-digit timestamp plus three
			// digits.
			lock(ran) return DateTime.Now.ToString("yyyyMMddHHmmssfff")+ran.Next(100,1000);
		}

		public string GetRanPwd()
		{
			StringBuilder sb=new StringBuilder();
			byte[] b=new byte[8];
			new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(b);
			// The 31-character alphabet leaves out i, l, o, 0 and 1.
			for(int i=0;i<8;i++) sb.Append("abcdefghjkmnpqrstuvwxyz23456789"[b[i]%31]);
			return sb.ToString();
		}

		/// <summary>
		/// url must end where the page number goes. The window is centred on page and shifted at
		/// the ends, e.g. 50 pages, linkcount 10: page 25 lists 20–29 and page 48 lists 41–50.
		/// </summary>
		public string makepagelink(string url,int pagesize,int linkcount,int pagecount,int page)
		{
			if(linkcount<1) linkcount=10;
			if(page>pagecount) page=pagecount;
			if(page<1) page=1;
			int first=Math.Max(1,page-linkcount/2);
			int last=Math.Min(pagecount,first+linkcount-1);
			first=Math.Max(1,last-linkcount+1);
			StringBuilder sb=new StringBuilder("共 <b>"+pagecount+"</b> 页，每页 <b>"+pagesize+"</b> 条&nbsp;");
			if(page>1) sb.Append("<a href=\""+url+"1\" ipop=\"第一页\">[|&lt;]</a> <a href=\""+url+(page-1)+"\" ipop=\"上一页\">[&lt;]</a> ");
			for(int i=first;i<=last;i++)
			{
				sb.Append(i==page?"<b>["+i+"]</b> ":"<a href=\""+url+i+"\">["+i+"]</a> ");
			}
			if(page<pagecount) sb.Append("<a href=\""+url+(page+1)+"\" ipop=\"下一页\">[&gt;]</a> <a href=\""+url+pagecount+"\" ipop=\"最后一页\">[&gt;|]</a>");
			return sb.ToString();
		}

		public void SetSelected(ListControl list,string value,bool selected)
		{
			ListItem li=list.Items.FindByValue(value);
			if(li==null) return;
			// Other items are cleared only when selecting, so deselecting leaves them as they are.
			if(selected) list.ClearSelection();
			li.Selected=selected;
		}

		public bool UpLoadFile(HttpPostedFile file,string path)
		{
			try
			{
				file.SaveAs(path);
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region 帖子格式化 (UBB 标签)
		public string Code_Format(string text)
		{
			if(text==null) return "";
			string s=text.Replace("\r","");
			if(!Can_Html) s=HttpUtility.HtmlEncode(s);
			foreach(string w in ReplaceWord.Split(','))
			{
				int i=w.IndexOf('=');
				string f=i==-1?w:w.Substring(0,i);
				// "bad=good,worse" turns bad into good and worse into *****.
				if(f!="") s=s.Replace(f,i==-1?new string('*',f.Length):w.Substring(i+1));
			}
			ArrayList codes=new ArrayList();
			if(Can_NG)
			{
				s=Regex.Replace(s,@"\[code\]([\s\S]*?)\[/code\]",delegate(Match m){codes.Add(m.Groups[1].Value);return "\u0001"+(codes.Count-1)+"\u0002";},RegexOptions.IgnoreCase);
				// Rejects targets starting with javascript: or vbscript: (leading spaces allowed,
				// case-insensitive), plus brackets and quotes.
				string url=@"((?!\s*(?:java|vb)script:)[^\[\]""]+?)";
				string q="<table class=\"i_topic_color"+QuoteCssClass+"\" border=\"1\" cellpadding=\"6\" cellspacing=\"0\" style=\"border-collapse:collapse;margin:6px;width:95%\"><tr><td>$2</td></tr></table>";
				string hide=Is_Sign?"$2":Reed?"<div class=\"i_hide\">$2</div>":"<font class=\"i_pluscolor\">[此处内容已经隐藏，回复后才能查看]</font>";
				string[] tags={
					"b","","<b>$2</b>",
					"i","","<i>$2</i>",
					"u","","<u>$2</u>",
					"align","=(left|center|right)","<div align=\"$1\">$2</div>",
					"url","","<a href=\"$2\" target=\"_blank\">$2</a>",
					"url","="+url,"<a href=\"$1\" target=\"_blank\">$2</a>",
					"email","","<a href=\"mailto:$2\">$2</a>",
					"email","=([^\\]]+)","<a href=\"mailto:$1\">$2</a>",
					"quote","",q,
					"hide","",hide,
					"color","=([#\\w]+)",Can_NG_Font?"<font color=\"$1\">$2</font>":"$2",
					"size","=([1-7])",Can_NG_Font?"<font size=\"$1\">$2</font>":"$2",
					"face","=([^\\]]+)",Can_NG_Font?"<font face=\"$1\">$2</font>":"$2",
					"img","",Can_NG_Img?"<img src=\"$2\" border=\"0\" onload=\"javascript:if(this.width>screen.width-333)this.width=screen.width-333\" />":"<a href=\"$2\" target=\"_blank\">$2</a>",
					"flash","",Can_NG_Flash?"<embed src=\"$2\" type=\"application/x-shockwave-flash\" width=\"480\" height=\"360\" />":"<a href=\"$2\" target=\"_blank\">Flash: $2</a>",
					"sound","",Can_NG_Sound?"<audio src=\"$2\" controls=\"controls\"></audio>":"<a href=\"$2\" target=\"_blank\">$2</a>",
					"media","",Can_NG_Media?"<video src=\"$2\" controls=\"controls\" width=\"480\" height=\"360\"></video>":"<a href=\"$2\" target=\"_blank\">$2</a>"};
				for(int i=0;i<tags.Length;i+=3)
				{
					string arg=tags[i+1]==""?"()":tags[i+1];
					// The lazy body stops short of a nested opening of the same tag, so the
					// innermost pair is replaced first.
					string inner=(tags[i]=="url" || tags[i]=="img" || tags[i]=="flash" || tags[i]=="sound" || tags[i]=="media")&&tags[i+1]==""?url:@"((?:(?!\["+tags[i]+@"[\]=])[\s\S])*?)";
					Regex r=new Regex(@"\["+tags[i]+arg+@"\]"+inner+@"\[/"+tags[i]+@"\]",RegexOptions.IgnoreCase);
					string o;
					// Repeated until nothing changes, e.g. [b][b]x[/b][/b] takes two passes.
					do
					{
						o=s;
						s=r.Replace(s,tags[i+2]);
					}
					while(o!=s);
				}
				s=Regex.Replace(s,@"\[br\]","<br />",RegexOptions.IgnoreCase);
			}
			if(Can_Emote)
			{
				Hashtable used=new Hashtable();
				s=Regex.Replace(s,@"\[(\w+)\]",delegate(Match m)
				{
					string e=m.Groups[1].Value;
					int n=used[e]==null?0:(int)used[e];
					// Each emote name converts at most Can_Emote_Count times per text. Unknown
					// names stay as typed.
					if(!var.ng_emotelist.Contains(e) || n>=Can_Emote_Count) return m.Value;
					used[e]=n+1;
					return "<img src=\"../images/emot/"+e+".gif\" border=\"0\" />";
				});
			}
			if(Can_Smilie)
			{
				string[] faces={":)",":(",":D",";)"};
				for(int i=0;i<faces.Length && i<var.ng_smilielist.Count;i++)
				{
					// Faces convert only at the start or after whitespace or '>'. The ith face
					// maps to the ith smilie image.
					s=Regex.Replace(s,@"(^|[\s>])"+Regex.Escape(faces[i]),"$1<img src=\"../images/posticons/"+var.ng_smilielist[i]+"\" border=\"0\" style=\""+var.ng_emotestyle+"\" />");
				}
			}
			s=s.Replace("\n","<br />");
			for(int i=0;i<codes.Count;i++)
			{
				// Runs after newline conversion, so code keeps raw line breaks inside pre.
				s=s.Replace("\u0001"+i+"\u0002","<pre class=\"i_code\">"+codes[i]+"</pre>");
			}
			return s;
		}
		#endregion

		#region 在线列表
		public void OnlineUp(bool guest,string name,string dowhat)
		{
			// forum -2 keeps the current forum on update; a new row gets -1 and the board name.
			Online(guest,name,dowhat,-2,null);
		}

		public void OnlineUp(bool guest,string name,string dowhat,int forum,string forumname)
		{
			Online(guest,name,dowhat,forum,forumname);
		}

		public void OnlineAdd(string ip,string location,string name,int headgrade,string dowhat,int forum,string forumname)
		{
			OnlineAdd(ip,location,name,headgrade,dowhat,forum,forumname,false);
		}

		public void OnlineAdd(string ip,string location,string name,int headgrade,string dowhat,int forum,string forumname,bool hidden)
		{
			lock(typeof(var))
			{
				// Delete and add happen under one lock so Add never meets a duplicate key and no
				// reader sees the name missing.
				OnlineDel(headgrade==-1,name);
				AddRow(ip,location,name,headgrade,dowhat,forum,forumname,hidden);
			}
		}

		public void OnlineDel(bool guest,string name)
		{
			lock(typeof(var))
			{
				DataRow r=var.ng_onlineinfo.Rows.Find(name);
				if(r!=null) var.ng_onlineinfo.Rows.Remove(r);
				// ng_onlinelist holds only registered, visible names.
				if(!guest) var.ng_onlinelist.Remove(name);
			}
		}

		//更新在线用户的位置，不在列表中时加入，同时清除超时的用户
		private void Online(bool guest,string name,string dowhat,int forum,string forumname)
		{
			DateTime now=DateTime.Now;
			lock(typeof(var))
			{
				DataTable t=var.ng_onlineinfo;
				// Iterates backwards so RemoveAt does not skip rows. The caller's own row is never
				// swept.
				for(int i=t.Rows.Count-1;i>=0;i--)
				{
					DataRow o=t.Rows[i];
					if(((DateTime)o["UseTime"]).AddMinutes(var.ng_sessiontimeout)<now && (string)o["UserName"]!=name)
					{
						var.ng_onlinelist.Remove(o["UserName"]);
						t.Rows.RemoveAt(i);
					}
				}
				DataRow r=t.Rows.Find(name);
				if(r==null)
				{
					string ip=HttpContext.Current.Request.UserHostAddress;
					HttpCookie c=HttpContext.Current.Request.Cookies["ng_config"];
					// Only registered users whose ng_config has onlinehide=True start invisible.
					AddRow(ip,FoundWhere(ip),name,guest?-1:getheadgrade(name),dowhat,forum==-2?-1:forum,forum==-2?var.ng_boardname:forumname,!guest && c!=null && c.Values["onlinehide"]=="True");
				}
				else
				{
					// Grade is refreshed on each hit, so list changes apply without logging in
					// again.
					if(!guest) r["HeadGrade"]=getheadgrade(name);
					r["DoWhat"]=dowhat;
					if(forum!=-2)
					{
						r["Forum"]=forum;
						r["ForumName"]=forumname;
					}
					r["UseTime"]=now;
				}
			}
		}

		/// <summary>
		/// The caller must hold lock(typeof(var)). Rows.Add throws on a duplicate UserName, and the
		/// peak count is recorded here.
		/// </summary>
		private void AddRow(string ip,string location,string name,int headgrade,string dowhat,int forum,string forumname,bool hidden)
		{
			DateTime now=DateTime.Now;
			var.ng_onlineinfo.Rows.Add(new object[]{forum,headgrade,name,forumname,dowhat,now,now,FoundOS(),FoundBrowser(),ip,location,hidden});
			if(headgrade!=-1 && !hidden && !var.ng_onlinelist.Contains(name)) var.ng_onlinelist.Add(name);
			if(var.ng_onlineinfo.Rows.Count>var.ng_onlinemax)
			{
				var.ng_onlinemax=var.ng_onlineinfo.Rows.Count;
				var.ng_onlinemaxtime=now;
			}
		}

		//IP 改变时更新在线列表和登录信息中的来源
		public string UpIP(bool guest,string name,string ip)
		{
			string location=FoundWhere(ip);
			lock(typeof(var))
			{
				DataRow r=var.ng_onlineinfo.Rows.Find(name);
				if(r!=null)
				{
					r["IP"]=ip;
					r["Location"]=location;
				}
			}
			var.UserInfo info=guest?null:HttpContext.Current.Session["Board"] as var.UserInfo;
			if(info!=null && info.UserName==name)
			{
				info.MyIP=ip;
				info.MyLocation=location;
			}
			return location;
		}

		//没有IP数据库，只区分本机、局域网和其他
		public string FoundWhere(string ip)
		{
			if(ip==null || ip=="") return "未知";
			if(ip=="::1" || ip.StartsWith("127.")) return "本机";
			// Private ranges 10/8, 192.168/16 and 172.16–172.31.
			if(Regex.IsMatch(ip,@"^(10\.|192\.168\.|172\.(1[6-9]|2\d|3[01])\.)")) return "局域网";
			return "未知";
		}

		public string FoundOS()
		{
			string a=HttpContext.Current.Request.UserAgent??"";
			// Substring and name pairs, checked in order: specific NT versions precede "Windows",
			// and Android and iPhone precede Linux and Mac OS X, which their user agents also
			// contain.
			string[] os={"Windows NT 10","Windows 10","Windows NT 6.3","Windows 8.1","Windows NT 6.2","Windows 8","Windows NT 6.1","Windows 7","Windows NT 6.0","Windows Vista","Windows NT 5.1","Windows XP","Windows NT 5","Windows 2000","Windows","Windows","Android","Android","iPhone","iOS","iPad","iOS","Mac OS X","Mac OS X","Linux","Linux"};
			for(int i=0;i<os.Length;i+=2)
			{
				if(a.IndexOf(os[i])!=-1) return os[i+1];
			}
			return "未知";
		}

		public string FoundBrowser()
		{
			string a=HttpContext.Current.Request.UserAgent??"";
			// Edge and Opera precede Chrome, which precedes Safari, because their agents carry
			// those tokens too. Digits after the token give the version, e.g. "Chrome/120.0.6099"
			// gives "Chrome 120.0".
			string[] br={"Edg/","Edge","OPR/","Opera","Opera","Opera","Firefox/","Firefox","Chrome/","Chrome","MSIE ","Internet Explorer","Trident/7","Internet Explorer 11","Safari/","Safari","curl/","curl"};
			for(int i=0;i<br.Length;i+=2)
			{
				int p=a.IndexOf(br[i]);
				if(p!=-1) return (br[i+1]+" "+Regex.Match(a.Substring(p+br[i].Length),@"^\d+(\.\d+)?").Value).Trim();
			}
			return "未知";
		}
		#endregion

		#region Cookie
		//ng_config 总是写入全部键值，没有的取论坛默认值
		public void SetCookie_UserConfig(string key,string value)
		{
			HttpContext c=HttpContext.Current;
			// The cookie already set in this response is preferred, so several calls in one
			// request add up. AllKeys is checked because indexing Response.Cookies creates an
			// empty cookie.
			HttpCookie old=Array.IndexOf(c.Response.Cookies.AllKeys,"ng_config")!=-1?c.Response.Cookies["ng_config"]:c.Request.Cookies["ng_config"];
			string[] defs={"",var.ng_newtmodehigh.ToString(),"all","True",var.ng_disableico.ToString(),var.ng_disabletext.ToString(),"False",var.ng_msgnewwindow.ToString(),"",var.ng_logwritemore.ToString(),var.ng_openlmboard.ToString(),var.ng_openmyinfo.ToString(),var.ng_openonlineview.ToString(),"|","False","0"};
			HttpCookie hc=new HttpCookie("ng_config");
			for(int i=0;i<ConfigKeys.Length;i++)
			{
				string v=ConfigKeys[i]==key?value:(old==null?null:old.Values[ConfigKeys[i]]);
				hc.Values[ConfigKeys[i]]=v??defs[i];
			}
			// MaxValue keeps the cookie persistent.
			hc.Expires=DateTime.MaxValue;
			c.Response.Cookies.Set(hc);
		}

		//用户名为空时删除 ng_info；用户名和密码经过 UrlEncode
		public void SetCookie_UserInfo(string name,string password,DateTime expires)
		{
			HttpCookie hc=new HttpCookie("ng_info");
			if(name=="")
			{
				// An expiry in the past makes the browser delete the cookie.
				hc.Expires=DateTime.Now.AddDays(-1);
			}
			else
			{
				hc.Values["username"]=HttpUtility.UrlEncode(name);
				hc.Values["password"]=HttpUtility.UrlEncode(password);
				hc.Values["expires"]=expires.ToString("yyyy-MM-ddTHH:mm:ss");
				hc.Expires=expires;
			}
			HttpContext.Current.Response.Cookies.Set(hc);
		}
		#endregion

		#region 数据库
		//设置全部已读，返回新的阅读时间
		public DateTime readall(OleDbConnection conn,string name)
		{
			DateTime now=DateTime.Now;
			// OleDb binds ? markers by position, so parameters must be added in placeholder order.
			OleDbCommand cmd=new OleDbCommand("update [ng_user] set [lastread]=? where [username]=?",conn);
			cmd.Parameters.Add(new OleDbParameter("lastread",OleDbType.VarWChar,20,"lastread"));
			cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			cmd.Parameters["lastread"].Value=now;
			cmd.Parameters["username"].Value=name;
			cmd.ExecuteNonQuery();
			return now;
		}

		//重新统计一个论坛的主题数、回复数和最后发表
		public void ForumGlobal(int forum,OleDbConnection conn,int topicpagesize)
		{
			lock(typeof(var))
			{
				var.BoardInfo bi=(var.BoardInfo)var.ng_boardlist[forum];
				int t=bi.Topic_T,b=bi.Topic_B;
				ReadCounts(bi,forum,conn,topicpagesize);
				// Only the difference is added, keeping global totals in step with the recount.
				var.ng_topic_tnum+=bi.Topic_T-t;
				var.ng_topic_bnum+=bi.Topic_B-b;
				var.ng_boardlist[forum]=bi;
			}
		}

		internal static void ReadCounts(var.BoardInfo bi,int forum,OleDbConnection conn,int topicpagesize)
		{
			// The deleted flag is compared as 0 for SQL Server and as False otherwise.
			string where=" from [ng_topic] where [forumid]="+forum+" and [isdeleted]="+(var.IsSQLServer?"0":"False");
			OleDbCommand cmd=new OleDbCommand("select count(id) as co,sum(renum) as re"+where,conn);
			OleDbDataReader dr=cmd.ExecuteReader();
			dr.Read();
			bi.Topic_T=Convert.ToInt32(dr["co"]);
			// sum() is NULL when the board has no topics.
			bi.Topic_B=dr["re"]==DBNull.Value?0:Convert.ToInt32(dr["re"]);
			dr.Close();
			cmd.CommandText="select top 1 [id],[ng_title],[writer],[lastposter],[lastposttime],[renum]"+where+" order by [lastposttime] desc";
			dr=cmd.ExecuteReader();
			if(dr.Read())
			{
				int n=Convert.ToInt32(dr["renum"]);
				if(topicpagesize<1) topicpagesize=10;
				bi.LastPost_Topic=dr["ng_title"].ToString();
				bi.LastPost_UserName=dr["lastposter"].ToString()==""?dr["writer"].ToString():dr["lastposter"].ToString();
				// Example: renum 25 with page size 10 gives topicpage=3 and #f6.
				bi.LastPost_Url="topic="+dr["id"]+"&topicpage="+(n/topicpagesize+1)+"#f"+(n%topicpagesize+1);
				bi.LastPost_Time=(DateTime)dr["lastposttime"];
			}
			else
			{
				bi.LastPost_Topic="";
				bi.LastPost_UserName="";
				bi.LastPost_Url="";
				bi.LastPost_Time=DateTime.MinValue;
			}
			dr.Close();
		}

		//发送短消息，出错时返回以 ~ 开头的说明
		public string sendmsg(string title,string text,string from,string[] to,OleDbConnection conn,bool copy)
		{
			OleDbCommand find=new OleDbCommand("select [username] from [ng_user] where [username]=?",conn);
			find.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			OleDbCommand cmd=new OleDbCommand("insert into [ng_qq]([fromwho],[towho],[msgtitle],[msgtext],[sendtime],[readed],[sendbox]) values (?,?,?,?,?,?,?)",conn);
			cmd.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
			cmd.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
			cmd.Parameters.Add(new OleDbParameter("msgtitle",OleDbType.VarWChar,80,"msgtitle"));
			cmd.Parameters.Add(new OleDbParameter("msgtext",OleDbType.VarWChar,0,"msgtext"));
			cmd.Parameters.Add(new OleDbParameter("sendtime",OleDbType.VarWChar,20,"sendtime"));
			cmd.Parameters.Add(new OleDbParameter("readed",OleDbType.Boolean,2,"readed"));
			cmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
			cmd.Parameters["fromwho"].Value=from;
			cmd.Parameters["msgtitle"].Value=title;
			cmd.Parameters["msgtext"].Value=text;
			cmd.Parameters["sendtime"].Value=DateTime.Now;
			string sent=",",miss="";
			foreach(string t in to)
			{
				string name=t.Trim();
				// Blank and repeated names are skipped; sent keeps the names already delivered.
				if(name=="" || InList(sent,name)) continue;
				find.Parameters["username"].Value=name;
				object o=find.ExecuteScalar();
				if(o==null || o==DBNull.Value)
				{
					miss+=","+name;
					continue;
				}
				// The name stored in ng_user is used, not the typed form.
				cmd.Parameters["towho"].Value=o.ToString();
				// With copy, a read sendbox row is written first, then the recipient's unread row.
				for(int i=copy?1:0;i>=0;i--)
				{
					cmd.Parameters["readed"].Value=i==1;
					cmd.Parameters["sendbox"].Value=i==1;
					cmd.ExecuteNonQuery();
				}
				sent+=o+",";
			}
			miss=HttpUtility.HtmlEncode(miss.TrimStart(','));
			// A leading "~" marks failure to the caller.
			if(sent==",") return "~"+(miss==""?"没有指定收件人":"收件人("+miss+")不存在");
			return "短消息已经成功发送给："+sent.Trim(',')+(miss==""?"":"<br />以下用户不存在，没有发送："+miss);
		}

		//联盟论坛
		public string GetLMForum(OleDbConnection conn)
		{
			StringBuilder sb=new StringBuilder();
			OleDbDataReader dr=new OleDbCommand("select [forumname],[forumurl],[logourl],[signature] from [ng_link] order by [id]",conn).ExecuteReader();
			while(dr.Read())
			{
				string logo=dr["logourl"].ToString();
				sb.Append("<a href=\""+dr["forumurl"]+"\" target=\"_blank\" ipop=\""+dr["forumname"]+"{&br}"+dr["signature"]+"\">"+(logo==""?dr["forumname"]:"<img src=\""+logo+"\" border=\"0\" style=\"width:88px;height:31px\" />")+"</a>&nbsp;&nbsp;");
			}
			dr.Close();
			return sb.Length==0?"还没有联盟论坛":sb.ToString();
		}

		//管理帖子的日志 images\xml\systemlog\topic.config
		public void AddLog_Topic(int forum,string manager,string writer,string text)
		{
			AddLog("topic",new string[]{"forum","manager","writer","demo","dotime","ip"},new object[]{forum,manager,writer,text,DateTime.Now,HttpContext.Current.Request.UserHostAddress});
		}

		/// <summary>
		/// Reads, appends to and rewrites the whole log file under the shared lock.
		/// </summary>
		internal static void AddLog(string name,string[] cols,object[] vals)
		{
			string path=var.ng_apppath+"images\\xml\\systemlog\\"+name;
			lock(typeof(var))
			{
				DataSet ds=new DataSet("Board");
				ds.ReadXmlSchema(path+".xsd");
				ds.ReadXml(path+".config");
				DataRow r=ds.Tables["log"].NewRow();
				for(int i=0;i<cols.Length;i++) r[cols[i]]=vals[i];
				ds.Tables["log"].Rows.Add(r);
				ds.WriteXml(path+".config",XmlWriteMode.IgnoreSchema);
				ds.Dispose();
			}
		}
		#endregion

		#region 读取设置文件 images\xml
		private static DataTable ReadXml(string name,string table)
		{
			DataSet ds=new DataSet("Board");
			ds.ReadXmlSchema(var.ng_apppath+"images\\xml\\"+name+".xsd");
			ds.ReadXml(var.ng_apppath+"images\\xml\\"+name+".config");
			return ds.Tables[table];
		}

		private static bool B(DataRow r,string c)
		{
			return Convert.ToBoolean(r[c]);
		}

		private static int I(DataRow r,string c)
		{
			return Convert.ToInt32(r[c]);
		}

		private static string S(DataRow r,string c)
		{
			return r[c].ToString();
		}

		//版块参数：Configs.config 的列名，或者 ng_board 的列名 (p="ng_")
		internal static var.BoardVar ReadBoardVar(DataRow r,string p)
		{
			var.BoardVar v=new var.BoardVar();
			v.MustLogin=B(r,p+"mustlogin");
			v.Open_Poll=B(r,"open_poll");
			v.Open_Event=B(r,"open_event");
			v.Open_Rec=B(r,"open_rec");
			v.open_note=B(r,"open_note");
			v.BoardPageSize=I(r,p+"boardpagesize");
			v.BoardPageCount=I(r,p+"boardpagecount");
			v.BoardTitleShow=I(r,p+"titleshow");
			v.TopicPageSize=I(r,p+"topicpagesize");
			v.TopicPageCount=I(r,p+"topicpagecount");
			v.ReloadTime=I(r,p+"reloadtime");
			v.MaxTop=I(r,p+"maxtop");
			v.DisableWord=S(r,p+"disableword");
			v.ReplaceWord=S(r,p+"replaceword");
			v.Can_Html=B(r,"can_html");
			v.Can_NG=B(r,"can_ng");
			v.Can_NG_Img=B(r,"can_ng_img");
			v.Can_NG_Flash=B(r,"can_ng_flash");
			v.Can_NG_Sound=B(r,"can_ng_sound");
			v.Can_NG_Media=B(r,"can_ng_media");
			v.Can_NG_Font=B(r,"can_ng_font");
			v.Can_Emote=B(r,"can_emote");
			v.Can_Emote_Count=I(r,"can_emote_count");
			v.Can_Smilie=B(r,"can_smilie");
			v.Can_MsgTell=B(r,"can_msgtell");
			v.Can_EmailTell=B(r,"can_emailtell");
			v.Can_PollCount=I(r,"can_pollcount");
			v.Can_UpFileSize=I(r,"can_upfilesize");
			v.Can_UpFileTypes=S(r,"can_upfiletypes");
			string[] len=S(r,"show_iplen").Split(',');
			string[] loc=S(r,"show_location").Split(',');
			// Up to six slots. Blank values keep the defaults, and location accepts "1" or "true".
			for(int i=0;i<6;i++)
			{
				if(i<len.Length && len[i]!="") v.ShowIPLen[i]=int.Parse(len[i]);
				if(i<loc.Length && loc[i]!="") v.ShowLocation[i]=loc[i]=="1" || loc[i].ToLower()=="true";
			}
			return v;
		}

		public void GetConfigs()
		{
			// Parsed before locking; only the assignments are done under the lock.
			DataRow r=ReadXml("Configs","config").Rows[0];
			var.BoardVar bv=ReadBoardVar(r,"");
			lock(typeof(var))
			{
				var.ng_boardname=S(r,"forumname");
				var.ng_logo=S(r,"logo");
				var.ng_homepage=S(r,"homepage");
				var.ng_boardurl=S(r,"url");
				var.ng_sessiontimeout=I(r,"timeout");
				var.ng_openlmboard=B(r,"openlmboard");
				var.ng_openmyinfo=B(r,"openmyinfo");
				var.ng_openonlineview=B(r,"openonlineview");
				var.ng_showguest=B(r,"showguest");
				var.ng_logwritemore=B(r,"logwritemore");
				var.ng_newtmodehigh=B(r,"newtmodehigh");
				var.ng_msgnewwindow=B(r,"msgnewwindow");
				var.ng_disableico=B(r,"disableico");
				var.ng_disabletext=B(r,"disabletext");
				var.ng_msg_can_html=B(r,"msg_can_html");
				var.ng_msg_can_ng=B(r,"msg_can_ng");
				var.ng_timezone=S(r,"timezone");
				var.ng_timespan=I(r,"timespan");
				var.ng_opensendmail=B(r,"opensendmail");
				var.ng_mailServer=S(r,"mailServer");
				var.ng_mailFrom=S(r,"mailFrom");
				var.ng_mailReplyTo=S(r,"mailReplyTo");
				var.ng_defaultskin=S(r,"defaultskin");
				var.ng_emotestyle="height:"+I(r,"emoteheight")+"px;width:"+I(r,"emotewidth")+"px";
				var.ng_ads_header=S(r,"ads_header");
				var.ng_ads_footer=S(r,"ads_footer");
				var.ng_ads_fly=S(r,"ads_fly");
				var.ng_forumclose=B(r,"close");
				var.ng_disip=S(r,"disip").Split('|');
				var.ng_disid=S(r,"disid").Split('|');
				var.list_disnew=S(r,"postdisnew");
				var.list_disall=S(r,"postdisall");
				var.list_zbz=S(r,"zbz");
				var.list_tz=S(r,"tz");
				var.systemvar=bv;
			}
		}

		public void GetRegConfig()
		{
			DataRow r=ReadXml("regconfig","config").Rows[0];
			lock(typeof(var))
			{
				var.ng_regclose=B(r,"close");
				var.ng_regmode=I(r,"regmode");
				var.ng_regwritemore=B(r,"writemore");
				var.ng_notenewreg=B(r,"notenewreg");
				var.ng_canmembertitle=B(r,"canmembertitle");
				var.ng_canjhmp=B(r,"canjhmp");
				var.ng_max_upicomax=I(r,"max_upicomax");
				var.ng_max_icowidth=I(r,"max_icowidth");
				var.ng_max_icoheight=I(r,"max_icoheight");
				var.ng_max_mymemolength=I(r,"max_mymemolength");
				var.ng_max_mymemorow=I(r,"max_mymemorow");
				var.ng_max_myshowtextlength=I(r,"max_myshowtextlength");
				var.ng_max_myshowtextrow=I(r,"max_myshowtextrow");
				var.ng_can_html=B(r,"can_html");
				var.ng_can_ng=B(r,"can_ng");
				var.ng_can_ng_img=B(r,"can_ng_img");
				var.ng_can_ng_flash=B(r,"can_ng_flash");
				var.ng_can_ng_sound=B(r,"can_ng_sound");
				var.ng_can_ng_media=B(r,"can_ng_media");
				var.ng_can_ng_font=B(r,"can_ng_font");
				var.ng_regdisip=S(r,"disip").Split('|');
				var.ng_regdisid=S(r,"disid").Split('|');
			}
		}

		public void GetUserValue()
		{
			Hashtable h=new Hashtable();
			foreach(DataRow r in ReadXml("uservalue","config").Rows)
			{
				var.UserValue v=new var.UserValue();
				v.money=I(r,"money");
				v.jy=I(r,"jy");
				v.ml=I(r,"ml");
				// A later row with the same "do" replaces an earlier one.
				h[S(r,"do")]=v;
			}
			lock(typeof(var))
			{
				var.ng_uservalue=h;
			}
		}

		public void GetGradeInfo()
		{
			int[] t=new int[21];
			string[] n=new string[21];
			string tz="",zbz="";
			foreach(DataRow r in ReadXml("grade","grade").Rows)
			{
				int id=I(r,"id");
				// -2 and -1 carry only names. Ids 0–20 set thresholds and names, other ids are
				// ignored, and missing ids keep threshold 0, which getgrade skips.
				if(id==-2) tz=S(r,"n");
				else if(id==-1) zbz=S(r,"n");
				else if(id>=0 && id<=20)
				{
					t[id]=I(r,"t");
					n[id]=S(r,"n");
				}
			}
			lock(typeof(var))
			{
				var.ng_gradetopic=t;
				var.ng_gradename=n;
				var.ng_gradename_tz=tz;
				var.ng_gradename_zbz=zbz;
			}
		}
		#endregion
	}
}
