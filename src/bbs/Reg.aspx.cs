namespace bbs
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Registration page. The agreement step, form step and result step are all served from this
	/// one page by switching which tables are visible.
	/// </summary>
	public class Reg : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Literal agreetext;
		protected System.Web.UI.WebControls.Button agree;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.WebControls.Button regnow;
		protected System.Web.UI.WebControls.TextBox reg_username;
		protected System.Web.UI.WebControls.TextBox reg_password;
		protected System.Web.UI.WebControls.TextBox reg_passwordagain;
		protected System.Web.UI.WebControls.TextBox email;
		protected System.Web.UI.WebControls.TextBox userquestion;
		protected System.Web.UI.WebControls.TextBox useranswer;
		protected System.Web.UI.WebControls.TextBox recommender;
		protected System.Web.UI.WebControls.RadioButtonList displayemail;
		protected System.Web.UI.WebControls.DropDownList sex;
		protected System.Web.UI.WebControls.DropDownList highestedu;
		protected System.Web.UI.WebControls.DropDownList marry;
		protected System.Web.UI.WebControls.DropDownList job;
		protected System.Web.UI.WebControls.TextBox born_year;
		protected System.Web.UI.WebControls.DropDownList born_month;
		protected System.Web.UI.WebControls.DropDownList born_day;
		protected System.Web.UI.WebControls.DropDownList usersx;
		protected System.Web.UI.WebControls.DropDownList userxz;
		protected System.Web.UI.WebControls.TextBox homeurl;
		protected System.Web.UI.WebControls.TextBox oicqnumber;
		protected System.Web.UI.WebControls.TextBox icqnumber;
		protected System.Web.UI.WebControls.TextBox myin;
		protected System.Web.UI.WebControls.TextBox mymemo;
		protected System.Web.UI.WebControls.TextBox myshowtext;
		protected System.Web.UI.WebControls.DropDownList ico;
		protected System.Web.UI.WebControls.TextBox icourl;
		protected System.Web.UI.WebControls.TextBox icowidth;
		protected System.Web.UI.WebControls.TextBox icoheight;
		protected System.Web.UI.HtmlControls.HtmlInputFile upico;
		protected System.Web.UI.WebControls.CheckBox writemore;
		protected System.Web.UI.WebControls.DropDownList usergj;
		protected System.Web.UI.WebControls.DropDownList timespan;
		protected System.Web.UI.WebControls.Label showtimezone;
		protected System.Web.UI.WebControls.Literal showicowidth;
		protected System.Web.UI.WebControls.Literal showicoheight;
		protected System.Web.UI.WebControls.Label iconum;
		protected System.Web.UI.WebControls.TextBox membertitle;
		protected System.Web.UI.WebControls.TextBox jhmp;
		protected System.Web.UI.WebControls.Literal regokname;
		protected System.Web.UI.WebControls.Literal regokmsg;
		protected System.Web.UI.WebControls.Label mymemomaxlength;
		protected System.Web.UI.WebControls.Label myshowtextmaxrow;
		protected System.Web.UI.WebControls.Label myshowtextmaxlength;
		protected System.Web.UI.WebControls.Label mymemomaxrow;
		private var.BoardVar xbv = var.systemvar;
		private inc bic = new inc();
		private var.UserInfo info;
		protected System.Web.UI.WebControls.CheckBox c_usehtml;
		protected System.Web.UI.WebControls.CheckBox c_useng;
		protected System.Web.UI.WebControls.Literal regtext;
		protected System.Web.UI.WebControls.Label upicomax;
		protected System.Web.UI.WebControls.Table Table1, Table2, Table3, Table4, Table5;
		protected System.Web.UI.WebControls.Literal c_usengmore;
		protected System.Web.UI.WebControls.HyperLink regokurl;

		private string forumid;
		private bool logined;
		private string oldname;
		private string userip;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Session["Board"] holds the logged-in user. A logged-in user may still register, and
			// oldname is kept to remove that user's online entry afterwards.
			if (Session["Board"]==null)
			{
				myheader.user = "访客";
				logined = false;
			}
			else
			{
				info = ((var.UserInfo)Session["Board"]);
				myheader.user = info.UserName;
				logined = true;
				oldname = info.UserName;
			}

			this.forumid = Request.QueryString["forum"];
			if (this.forumid==null || this.forumid=="")
			{
				myheader.logolink = "Board.aspx";
				regokurl.NavigateUrl = "Board.aspx";
			}
			else
			{
				myheader.forum = int.Parse(this.forumid);
				myheader.logolink = "Forums.aspx?forum=" + this.forumid;
				regokurl.NavigateUrl = "Forums.aspx?forum=" + this.forumid;
			}
			userip = Request.UserHostAddress;

			string skin = var.ng_defaultskin;          
			this.iecss.Text = "<link href=\"skin/" + Server.UrlEncode(skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			this.ietitle.Text = var.ng_boardname;
			myheader.logourl = var.ng_logo;
			myheader.ads = var.ng_ads_header;
			myfooter.ads = var.ng_ads_footer;

			// The page works as a sequence of tables. On first load only Table1 (the agreement)
			// shows. agree_Click shows Tables 2–4 (the form). A successful regng_Click shows only
			// Table5 (the result).
			if (!Page.IsPostBack)	// 第一次打开本网页
			{
				// Online
				if (logined)
				{
					bic.OnlineUp(false,info.UserName,"注册新用户",-1,"用户注册页面");
				}
				else
				{
					bic.OnlineUp(true,Session.SessionID,"注册新用户",-1,"用户注册页面");
				}
				myheader.CheckMsg();
				Table1.Visible = true;
				Table2.Visible = false;
				Table3.Visible = false;
				Table4.Visible = false;
				Table5.Visible = false;
				
				System.Data.DataSet ds = new System.Data.DataSet();
				if (var.ng_regclose)
				{
					// Both config files are read into a DataSet and must contain a "body" table
					// whose first row has a "text" column.
					ds.ReadXml(var.ng_apppath + @"images\xml\regclose.config");
					agreetext.Text = "<b>论坛已经暂时禁止注册</b><br /><br />" + ds.Tables["body"].Rows[0]["text"].ToString();
					agree.Enabled = false;
				}
				else
				{
					ds.ReadXml(var.ng_apppath + @"images\xml\regagree.config");
					agreetext.Text = "<b>继续注册前请先阅读论坛协议</b><br /><br />" + ds.Tables["body"].Rows[0]["text"].ToString();
				}
				ds.Dispose();
			}
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.agree.Click += new System.EventHandler(this.agree_Click);
			this.regnow.Click += new System.EventHandler(this.regng_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Second step: shows the registration form, configured by the board settings and the
		/// registration mode.
		/// </summary>
		private void agree_Click(object sender, System.EventArgs e)
		{
			// The closed-registration and IP checks are repeated on every step, not only on first
			// load, so a direct postback is handled the same way.
			if (var.ng_regclose) return;
			if (!bic.PassDis(var.ng_regdisip,userip))
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=您的IP({" + userip + "})已经被禁止注册");
			}

			myheader.CheckMsg();
			myheader.info = "用户注册|Reg.aspx";
			myheader.moreinfo = "第二步";

			writemore.Checked = var.ng_regwritemore;
			writemore.Attributes.Add("onclick", "sm()");
			Table1.Visible = false;
			Table2.Visible = true;
			Table3.Visible = true;
			// Table3 stays rendered and is only hidden with CSS, so the client-side sm() handler
			// on the checkbox can reveal it. Visible = false would leave nothing in the page to
			// show.
			if (!var.ng_regwritemore) Table3.Style["display"] = "none";
			Table4.Visible = true;
			Table5.Visible = false;

			// Which rows of Table2 show depends on the registration mode. Mode 2 hides rows 2–4,
			// mode 3 hides rows 2, 3 and 5, and any other mode hides rows 4 and 5. These indices
			// are tied to the row order in the markup.
			if (var.ng_regmode == 2)
			{
				Table2.Rows[2].Visible = false;
				Table2.Rows[3].Visible = false;
				Table2.Rows[4].Visible = false;
			}
			else if ( var.ng_regmode == 3)
			{
				Table2.Rows[2].Visible = false;
				Table2.Rows[3].Visible = false;
				Table2.Rows[5].Visible = false;
			}
			else
			{
				Table2.Rows[4].Visible = false;
				Table2.Rows[5].Visible = false;
			}

			if (!var.ng_canmembertitle) Table3.Rows[8].Visible = false;
			if (!var.ng_canjhmp) Table3.Rows[9].Visible = false;

			c_usehtml.Checked = var.ng_can_html;
			if (!var.ng_can_html)
			{
				c_usehtml.Text = "<b>(禁用)</b>" + this.c_usehtml.Text;
			}

			c_useng.Checked = var.ng_can_ng;
			if (var.ng_can_ng)
			{
				this.c_usengmore.Text = "<div style=\"MARGIN-LEFT:21px\">贴图标签&nbsp;&nbsp;: " + bic.getdisabled(var.ng_can_ng_img) + 
										"<br>Flash标签&nbsp;: " + bic.getdisabled(var.ng_can_ng_flash) + 
										"<br>音乐标签&nbsp;&nbsp;: " + bic.getdisabled(var.ng_can_ng_sound) + 
										"<br>媒体标签&nbsp;&nbsp;: " + bic.getdisabled(var.ng_can_ng_media) + 
										"<br>文字大小&nbsp;&nbsp;: " + bic.getdisabled(var.ng_can_ng_font) + 
										"</div>";
			}
			else
			{
				c_useng.Text = "<b>(禁用)</b>" + c_useng.Text;
			}
        
			this.mymemomaxrow.Text = var.ng_max_mymemorow.ToString();
			this.mymemomaxlength.Text = var.ng_max_mymemolength.ToString();
			this.myshowtextmaxrow.Text = var.ng_max_myshowtextrow.ToString();
			this.myshowtextmaxlength.Text = var.ng_max_myshowtextlength.ToString();
        
			this.showtimezone.Text = var.ng_timezone;
			this.showicoheight.Text = var.ng_max_icoheight.ToString();
			this.showicowidth.Text = var.ng_max_icowidth.ToString();
			// 0 means uploads are disabled. The upload handler in regng_Click treats 0 the same
			// way.
			this.upicomax.Text = (var.ng_max_upicomax==0)?"已禁用":"最大&nbsp;<b>" + var.ng_max_upicomax + "</b>&nbsp;KB";
		
			int icos = 0;
			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(var.ng_apppath + @"images\ico");
			System.IO.FileInfo[] fi = di.GetFiles();
			// Only gif, jpg, jpeg and png files are offered as built-in icons. The extension is
			// lowercased first, so ".GIF" also counts.
			foreach (System.IO.FileInfo fi1 in fi)
			{
				string fe = fi1.Extension.ToLower();
				if (fe==".gif" || fe==".jpg" || fe==".jpeg" || fe==".png")
				{
					icos++;
					ico.Items.Add(fi1.Name);
				}
			}
			this.iconum.Text = icos.ToString();

		}

		/// <summary>
		/// Final step: validates every field, inserts the user, optionally logs them in, stores the
		/// avatar and sends the mode-dependent mails.
		/// </summary>
		private void regng_Click(object sender, System.EventArgs e)
		{
			// Server.Transfer ends the current request, so each failed check below stops
			// processing. That is why the checks need no else branches.
			if (var.ng_regclose) return;
			if (!bic.PassDis(var.ng_regdisip,userip))
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=您的IP({" + userip + "})已经被禁止注册");
			}
        
			string regid = this.reg_username.Text.Trim();
			string ret = bic.CheckUserName(regid,false);
			if (ret != "")
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=" + ret);
			}
			if (!bic.PassDis(var.ng_regdisid,regid))
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=此ID({" + regid + "})已经被禁止注册");
			}
			string p1,p2;
			int visit;
        
			// In modes 2 and 3 the password is generated and visit stays 0, so the user is not
			// logged in at the end. Only in the remaining mode is the typed password checked, and
			// visit = 1 logs the user in right after registration.
			if (var.ng_regmode == 2 || var.ng_regmode == 3)
			{
				p1 = bic.GetRanPwd();
				visit = 0;
			}
			else
			{
				p1 = this.reg_password.Text.Trim();
				ret = bic.CheckPassWord(p1,false);
				if (ret != "")
				{
					Server.Transfer("Errors.aspx?v=用户注册&msg=" + ret);
				}
				p2 = this.reg_passwordagain.Text.Trim();
				if (p1 != p2) 
				{
					Server.Transfer("Errors.aspx?v=用户注册&msg=您所填写的确认密码和密码不一致");
				}
				visit = 1;
			}
        
			string mailreg = this.email.Text.Trim();
        
			Regex r = new Regex(@"[\w-]+@([\w-]+\.)+[\w-]+");  
			// The pattern is not anchored, so it only requires an address-like substring. Any
			// double quote is rejected separately.
			if (!r.IsMatch(mailreg) || mailreg.IndexOf("\"")!=-1)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=您所填写的电子邮件地址无效");
			}
        
			string ask = this.userquestion.Text.Trim();
			if (bic.GetLength(ask) >20)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=密码提示问题太长，不能超过20个字符（10个汉字）");
			}
			string answ = this.useranswer.Text.Trim();
			if (bic.GetLength(answ)>20)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=密码提示答案太长，不能超过20个字符（10个汉字）");
			}
			if (ask!="" && answ=="")
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=填写了密码提示问题则必须填写密码提示答案");
			}
			if (ask=="" && answ!="")
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=填写了密码提示答案则必须填写密码提示问题");
			}

			string recommender = this.recommender.Text.Trim();
			if (recommender==regid)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=推荐人不能为自己");
			}
        
			int showemail = this.displayemail.SelectedIndex;
			// An unselected list gives -1. This and anything outside 0..2 fall back to 0.
			if (showemail<0 || showemail>2) showemail = 0;

			// Only the three listed values are stored. Anything else posted becomes the first one.
			string sex= this.sex.SelectedItem.Value.Trim();
			if (sex!="保密" && sex!="帅哥" && sex!="美女")
			{
				sex = "保密";
			}
        
			string education = Server.HtmlEncode(this.highestedu.SelectedItem.Value.Trim());
			string marry     = Server.HtmlEncode(this.marry.SelectedItem.Value.Trim());
			string job       = Server.HtmlEncode(this.job.SelectedItem.Value.Trim());
			string  year       = Server.HtmlEncode(this.born_year.Text.Trim());
			string  month      = Server.HtmlEncode(this.born_month.SelectedItem.Value.Trim());
			string  day        = Server.HtmlEncode(this.born_day.SelectedItem.Value.Trim());
			int usersx         = int.Parse(this.usersx.SelectedItem.Value.Trim());
			int userxz         = int.Parse(this.userxz.SelectedItem.Value.Trim());
			string bir_other="";
			string bir_year="";
			// A birthday is only processed when all three parts are given. With a partial birthday
			// nothing is stored, and the two dropdown values posted for usersx and userxz are
			// kept. A complete, valid birthday overrides them.
			if (year!="" && month!="" && day!="")
			{
				int _year;
				int _month;
				int _day;
				try
				{
					_year  = int.Parse(year);
					_month = int.Parse(month);
					_day   = int.Parse(day);
				}
				catch
				{
					_year = _month = _day = 0;
				}
				// Accepts years 1901 through the current year, months 1–12 and days 1–31. Parse
				// failures set all three to 0 and so land in the error branch.
				if (_year<=DateTime.Now.Year && _year>1900 && _month>0 && _month<13 && _day>0 && _day<32)
				{
					// For example, 1990 gives 90 % 12 + 1 = 7, 1901 gives 2 and 1912 gives 1. The
					// result is always in 1..12.
					usersx=(_year-1900) % 12 +1;
                
					// Each month has a cut-off day. Days up to it get the first value and later
					// days get the next one. For example, March 20 gives 12 and March 21 gives 1.
					// The default branch is never reached, because the month has already been
					// bounded to 1..12.
					switch(_month)
					{
						case 1:
							userxz=(((_day>=1) && (_day<=19)))?10:11;
							break;
						case 2:
							userxz=(((_day>=1) && (_day<=18)))?11:12;
							break;
						case 3:
							userxz=(((_day>=1) && (_day<=20)))?12:1;
							break;
						case 4:
							userxz=(((_day>=1) && (_day<=19)))?1:2;
							break;
						case 5:
							userxz=(((_day>=1) && (_day<=20)))?2:3;
							break;
						case 6:
							userxz=(((_day>=1) && (_day<=21)))?3:4;
							break;
						case 7:
							userxz=(((_day>=1) && (_day<=22)))?4:5;
							break;
						case 8:
							userxz=(((_day>=1) && (_day<=22)))?5:6;
							break;
						case 9:
							userxz=(((_day>=1) && (_day<=22)))?6:7;
							break;
						case 10:
							userxz=(((_day>=1) && (_day<=23)))?7:8;
							break;
						case 11:
							userxz=(((_day>=1) && (_day<=21)))?8:9;
							break;
						case 12:
							userxz=(((_day>=1) && (_day<=21)))?9:10;
							break;
						default:
							userxz=0;
							break;
					} 
					bir_year = _year.ToString();
					// Stored unpadded, e.g. "3-5". The longest form, "12-31", is exactly 5
					// characters, the size of the born_other parameter.
					bir_other = _month + "-" + _day;
				}
				else
				{
					Server.Transfer("Errors.aspx?v=用户注册&msg=您输入的生日是一个虚假日期，如果您不想公开生日可以不填写");
				}
			}
			string ht = "", jh = "";
			if (var.ng_canmembertitle)
			{

				ht = Server.HtmlEncode(this.membertitle.Text.Trim());
				if (bic.GetLength(ht)>12)
				{
					Server.Transfer("Errors.aspx?v=用户注册&msg=用户头衔太长，不能超过12个字符（6个汉字）");
				}
			}
			if (var.ng_canjhmp)
			{
				jh = Server.HtmlEncode(this.jhmp.Text.Trim());
				if (bic.GetLength(jh)>12)
				{
					Server.Transfer("Errors.aspx?v=用户注册&msg=江湖门派太长，不能超过12个字符（6个汉字）");
				}
			}
        
			string qq = this.oicqnumber.Text.Trim();
			// Invalid contact numbers are silently cleared rather than rejected: 5–10 digits here,
			// 5–15 for ICQ. Invalid home page URLs are also cleared.
			r = new Regex(@"^[0-9]{5,10}$");
			if (!r.IsMatch(qq))
			{
				qq = "";
			}
			string icq = this.icqnumber.Text.Trim();
			r = new Regex(@"^[0-9]{5,15}$");
			if (!r.IsMatch(icq))
			{
				icq = "";
			}
			// r is reassigned here and is used again to check the custom avatar URL further down.
			// That check depends on r still holding this URL pattern, so don't reuse r in between.
			r = new Regex(@"^(http://[A-Za-z0-9\./=\?%\-&_~`@':+!]+)$");
			string zy = this.homeurl.Text.Trim();
			if (!r.IsMatch(zy))
			{
				zy = "";
			}
			string flag = Server.HtmlEncode(this.usergj.SelectedItem.Value.Trim());
			string from = Server.HtmlEncode(this.myin.Text.Trim());
			if (bic.GetLength(from)>20)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=来自地区太长，不能超过12个字符（6个汉字）");
			}
			int timespan  = int.Parse(this.timespan.SelectedItem.Value.Trim());
			string memo   = this.mymemo.Text.Trim();
			if (bic.GetLength(memo)>var.ng_max_mymemolength)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=自我简介不符合要求，不能超过 " + var.ng_max_mymemolength + " 个字符");
			}
			// Counting pieces after splitting on '\n' gives lines. "a\nb" counts as 2, and empty
			// text counts as 1.
			if (memo.Split('\n').Length > var.ng_max_mymemorow)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=自我简介不符合要求，不能超过 " + var.ng_max_mymemorow + " 行");
			}
			string showt  = this.myshowtext.Text.Trim();
			if (bic.GetLength(showt)>var.ng_max_myshowtextlength)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=签名不符合要求，不能超过 " + var.ng_max_myshowtextlength + " 个字符");
			}
			// In the signature, "[br]" tags count as line breaks alongside real newlines.
			if (showt.Replace("[br]","\n").Split('\n').Length > var.ng_max_myshowtextrow)
			{
				Server.Transfer("Errors.aspx?v=用户注册&msg=签名不符合要求，不能超过 " + var.ng_max_myshowtextrow + " 行");
			}
			string ico = Server.HtmlEncode(Request.Form["ico"].Trim());
			string icou = this.icourl.Text.Trim();
			int icoheight, icowidth;
			// If either size does not parse, both become 0, and then neither the avatar URL nor
			// the upload is used. Sizes that parse but fall outside 20..max end the request.
			try
			{
				icoheight = int.Parse(this.icoheight.Text.Trim());
				icowidth  = int.Parse(this.icowidth.Text.Trim());

				if (icoheight < 20 || icoheight > var.ng_max_icoheight)
				{
					Server.Transfer("Errors.aspx?v=用户注册&msg=自定义头像高度必须在 20 -- " + var.ng_max_icoheight + " 像素之间");
				}
				if (icowidth  < 20 || icowidth > var.ng_max_icowidth)
				{
					Server.Transfer("Errors.aspx?v=用户注册&msg=自定义头像宽度必须在 20 -- " + var.ng_max_icowidth + " 像素之间");
				}
			}
			catch
			{
				icoheight = icowidth = 0;
			}

			string up = "";
			string upname = "";
			HttpPostedFile upfile = this.upico.PostedFile;
			int filelength;
			if (icoheight==0 || icowidth==0)
			{
				up = "";
				upfile = null;
			}
			else
			{
				// A custom avatar URL takes precedence over an uploaded file. The upload is
				// dropped whenever a URL is given.
				if (icou!="")
				{
					if (!r.IsMatch(icou))
					{
						Server.Transfer("Errors.aspx?v=用户注册&msg=输入的自定义头像地址不是一个有效的Internet地址");
					}
					string filee = icou.LastIndexOf(".")==-1 ? "" : icou.Substring(icou.LastIndexOf("."));
					if (filee != ".gif" && filee != ".jpg" && filee != ".jpeg" && filee != ".bmp" && filee != ".png")
					{
						Server.Transfer("Errors.aspx?v=用户注册&msg=指定地址的自定义头像的格式只能是gif，jpg，png和bmp");
					}
					up = icou;
					upfile = null;
				}
				else
				{
					filelength = upfile.ContentLength;
					if (filelength!=0)
					{
						if (var.ng_max_upicomax==0)
						{
							Server.Transfer("Errors.aspx?v=用户注册&msg=管理员已经关闭了上传自定义头像的功能");
						}
						else if (filelength/1024 > var.ng_max_upicomax)
						{
							Server.Transfer("Errors.aspx?v=用户注册&msg=上传的自定义头像的大小不能超过" + var.ng_max_upicomax + "KB" );
						}

						string upicotype = upfile.ContentType.Trim();
						switch (upicotype)
						{
							case "image/gif":
								upicotype = ".gif";
								break;
							case "image/jpeg":
							case "image/pjpeg":
								upicotype = ".jpg";
								break;
							case "image/bmp":
								upicotype = ".bmp";
								break;
							case "image/png":
							case "image/x-png":
								upicotype = ".png";
								break;
							default:
								Server.Transfer("Errors.aspx?v=用户注册&msg=上传的自定义头像的格式只能是gif，jpg，png和bmp");
								return;
						}
                 
						// The stored path keeps the placeholder tokens. upname gets "<userid>"
						// replaced with the new row's id only after the insert, when that id
						// exists. For example, a PNG upload for id 42 is saved as "42.png" under
						// the upload folder.
						up = "<upicopath><userid>" + upicotype;
						upname = "<userid>" + upicotype;
					}
					else
					{
						up = "";
						upfile = null;
					}
				}
			}
			// Only a non-empty answer is encoded, so an account without a question keeps an empty
			// answer.
			if (answ != "")
			{
				answ = bic.encodePWD(answ,userip);
			}
        
			OleDbConnection conn = new OleDbConnection(var.ng_conn);
			// OleDb binds "?" placeholders by position, not by name, so these three parameters
			// must be added in the same order as the placeholders. The name given to the second
			// one is only a label; it carries the recommender. One round trip returns every row
			// whose username equals the new ID or the recommender, or whose email equals the new
			// address.
			OleDbCommand cmd = new OleDbCommand("select [username],[email] from [ng_user] where [username]=? or [username]=? or [email]=?",conn);
			cmd.Parameters.Add(new OleDbParameter("username", OleDbType.VarWChar, 12, "username"));
			cmd.Parameters.Add(new OleDbParameter("ng_recommender", OleDbType.VarWChar, 20, "ng_recommender"));
			cmd.Parameters.Add(new OleDbParameter("email", OleDbType.VarWChar, 50, "email"));
			cmd.Parameters["username"].Value = regid;
			cmd.Parameters["ng_recommender"].Value = recommender;
			cmd.Parameters["email"].Value = mailreg;
			bool isfind = false;
			conn.Open();
			OleDbDataReader dr =  cmd.ExecuteReader();
			while (dr.Read())
			{
				// The ID and email comparisons ignore case. A returned row may match on username,
				// on email, or both, so each test runs on every row.
				string dbuid = dr["username"].ToString().ToLower();
				if (dbuid == regid.ToLower())
				{
					dr.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=用户注册&msg=该帐号已经存在，请选择其他的用户名");
				}
				if (dbuid == recommender.ToLower())
				{
					isfind = true;
				}
				if (dr["email"].ToString().ToLower() == mailreg.ToLower())
				{
					dr.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=用户注册&msg=您输入的邮箱地址已经被注册用户 {" + dbuid + "} 使用了");
				}
			}
			// An empty recommender skips the existence check.
			if (!isfind && recommender!="")
			{
				dr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=用户注册&msg=您所填写的推荐人不存在");
			}
			dr.Close();

			//向用户表新添加纪录
			cmd.Parameters.Clear();
			// The parameters below must be added in exactly the order of this column list, because
			// OleDb binds "?" by position.
			cmd.CommandText = "insert into [ng_user]([addjy], [born_year], [born_other], [education], [email], [homepage], [icqnumber], [interests], [ipaddress], [jhmp], [joineddate], [lastgone], [lastpostdate], [lastposttopic], [location], [marry], [meili], [membertitle], [mymoney], [topicnum], [postnum], [oicqnumber], [upavatar], [avatarheight], [avatarwidth], [postdel], [userpassword], [username], [rating], [sex], [showemail], [signature], [signatureusehtml], [signatureuseng], [timespan], [useravatar], [userflag], [usersx], [userxz], [visitnum], [job], [userquestion], [useranswer], [lastread], [friendlist], [leavemsg], [favlist]) values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
			cmd.Parameters.Add(new OleDbParameter("addjy", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "addjy", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("born_year", OleDbType.VarWChar, 4, "born_year"));
			cmd.Parameters.Add(new OleDbParameter("born_other", OleDbType.VarWChar, 5, "born_other"));
			cmd.Parameters.Add(new OleDbParameter("education", OleDbType.VarWChar, 50, "education"));
			cmd.Parameters.Add(new OleDbParameter("email", OleDbType.VarWChar, 50, "email"));
			cmd.Parameters.Add(new OleDbParameter("homepage", OleDbType.VarWChar, 255, "homepage"));
			cmd.Parameters.Add(new OleDbParameter("icqnumber", OleDbType.VarWChar, 15, "icqnumber"));
			cmd.Parameters.Add(new OleDbParameter("interests", OleDbType.VarWChar, 0, "interests"));
			cmd.Parameters.Add(new OleDbParameter("ipaddress", OleDbType.VarWChar, 15, "ipaddress"));
			cmd.Parameters.Add(new OleDbParameter("jhmp", OleDbType.VarWChar, 20, "jhmp"));
			cmd.Parameters.Add(new OleDbParameter("joineddate", OleDbType.VarWChar, 20, "joineddate"));
			cmd.Parameters.Add(new OleDbParameter("lastgone", OleDbType.VarWChar, 20, "lastgone"));
			cmd.Parameters.Add(new OleDbParameter("lastpostdate", OleDbType.VarWChar, 20, "lastpostdate"));
			cmd.Parameters.Add(new OleDbParameter("lastposttopic", OleDbType.VarWChar, 255, "lastposttopic"));
			cmd.Parameters.Add(new OleDbParameter("location", OleDbType.VarWChar, 255, "location"));
			cmd.Parameters.Add(new OleDbParameter("marry", OleDbType.VarWChar, 50, "marry"));
			cmd.Parameters.Add(new OleDbParameter("meili", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "meili", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("membertitle", OleDbType.VarWChar, 50, "membertitle"));
			cmd.Parameters.Add(new OleDbParameter("mymoney", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "mymoney", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("topicnum", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "topicnum", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("postnum", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "postnum", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("oicqnumber", OleDbType.VarWChar, 15, "oicqnumber"));
			cmd.Parameters.Add(new OleDbParameter("upavatar", OleDbType.VarWChar, 255, "upavatar"));
			cmd.Parameters.Add(new OleDbParameter("avatarheight", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "avatarheight", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("avatarwidth", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "avatarwidth", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("postdel", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "postdel", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("userpassword", OleDbType.VarWChar, 50, "userpassword"));
			cmd.Parameters.Add(new OleDbParameter("username", OleDbType.VarWChar, 12, "username"));
			cmd.Parameters.Add(new OleDbParameter("rating", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "rating", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("sex", OleDbType.VarWChar, 10, "sex"));
			cmd.Parameters.Add(new OleDbParameter("showemail", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "showemail", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("signature", OleDbType.VarWChar, 0, "signature"));
			cmd.Parameters.Add(new OleDbParameter("signatureusehtml", OleDbType.Boolean, 2, "signatureusehtml"));
			cmd.Parameters.Add(new OleDbParameter("signatureuseng", OleDbType.Boolean, 2, "signatureuseng"));
			cmd.Parameters.Add(new OleDbParameter("timespan", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "timespan", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("useravatar", OleDbType.VarWChar, 255, "useravatar"));
			cmd.Parameters.Add(new OleDbParameter("userflag", OleDbType.VarWChar, 20, "userflag"));
			cmd.Parameters.Add(new OleDbParameter("usersx", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "usersx", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("userxz", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "userxz", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("visitnum", OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "visitnum", System.Data.DataRowVersion.Current, null));
			cmd.Parameters.Add(new OleDbParameter("job", OleDbType.VarWChar, 50, "job"));
			cmd.Parameters.Add(new OleDbParameter("userquestion", OleDbType.VarWChar, 50, "userquestion"));
			cmd.Parameters.Add(new OleDbParameter("useranswer", OleDbType.VarWChar, 50, "useranswer"));
			cmd.Parameters.Add(new OleDbParameter("lastread", OleDbType.VarWChar, 20, "lastread"));
			cmd.Parameters.Add(new OleDbParameter("friendlist", OleDbType.VarWChar, 0, "friendlist"));
			cmd.Parameters.Add(new OleDbParameter("leavemsg", OleDbType.VarWChar, 50, "leavemsg"));
			cmd.Parameters.Add(new OleDbParameter("favlist", OleDbType.VarWChar, 0, "favlist"));
			// The "reg" entry supplies the starting values for addjy, meili and mymoney.
			var.UserValue uv = (var.UserValue)var.ng_uservalue["reg"];
			cmd.Parameters["addjy"].Value = uv.jy;
			cmd.Parameters["born_year"].Value = bir_year;
			cmd.Parameters["born_other"].Value = bir_other;
			cmd.Parameters["education"].Value = education;
			// In mode 3 the account is stored with the board's reply-to address rather than the
			// user's own, which matches the mail text sent to the administrator below.
			if (var.ng_regmode == 3)
				cmd.Parameters["email"].Value = var.ng_mailReplyTo;
			else
				cmd.Parameters["email"].Value = mailreg;
			cmd.Parameters["homepage"].Value = zy;
			cmd.Parameters["icqnumber"].Value = icq;
			cmd.Parameters["interests"].Value = memo;
			cmd.Parameters["ipaddress"].Value = userip;
			cmd.Parameters["jhmp"].Value = jh;
			cmd.Parameters["joineddate"].Value = DateTime.Now;
			cmd.Parameters["lastgone"].Value = DateTime.Now;
			cmd.Parameters["lastpostdate"].Value = DateTime.Now;
			cmd.Parameters["lastposttopic"].Value = "";
			cmd.Parameters["location"].Value = from;
			cmd.Parameters["marry"].Value = marry;
			cmd.Parameters["meili"].Value = uv.ml;
			cmd.Parameters["membertitle"].Value = ht;
			cmd.Parameters["mymoney"].Value = uv.money;
			cmd.Parameters["topicnum"].Value = 0;
			cmd.Parameters["postnum"].Value = 0;
			cmd.Parameters["oicqnumber"].Value = qq;
			cmd.Parameters["upavatar"].Value = up;
			cmd.Parameters["avatarheight"].Value = icoheight;
			cmd.Parameters["avatarwidth"].Value = icowidth;
			cmd.Parameters["postdel"].Value = 0;
			cmd.Parameters["userpassword"].Value = bic.encodePWD(p1,userip);
			cmd.Parameters["username"].Value = regid;
			cmd.Parameters["rating"].Value = 0;
			cmd.Parameters["sex"].Value = sex;
			cmd.Parameters["showemail"].Value = showemail;
			cmd.Parameters["signature"].Value = showt;
			cmd.Parameters["signatureusehtml"].Value = this.c_usehtml.Checked;
			cmd.Parameters["signatureuseng"].Value = this.c_useng.Checked;
			cmd.Parameters["timespan"].Value = timespan;
			cmd.Parameters["useravatar"].Value = ico;
			cmd.Parameters["userflag"].Value = flag;
			cmd.Parameters["usersx"].Value = usersx;
			cmd.Parameters["userxz"].Value = userxz;
			cmd.Parameters["visitnum"].Value = visit;
			cmd.Parameters["job"].Value = job;
			cmd.Parameters["userquestion"].Value = ask;
			cmd.Parameters["useranswer"].Value = answ;
			cmd.Parameters["lastread"].Value = DateTime.Now;
			cmd.Parameters["friendlist"].Value = "";
			cmd.Parameters["leavemsg"].Value = "";
			cmd.Parameters["favlist"].Value = "";
			// Exactly one inserted row is expected. Any other count ends the request with an
			// error.
			if (cmd.ExecuteNonQuery()!=1)
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=数据更新&msg=对数据库进行数据更新时发生意外");
			}

			//取得该会员id
			cmd.Parameters.Clear();
			// The insert returns no id, so the row is read back by username. This relies on the
			// username check above having ensured only one such row exists.
			cmd.CommandText = "select [id] from [ng_user] where [username]=?";
			cmd.Parameters.Add(new OleDbParameter("username", OleDbType.VarWChar, 12, "username"));
			cmd.Parameters["username"].Value = regid;
			dr = cmd.ExecuteReader();
			if (!dr.Read())
			{
				dr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=数据更新&msg=对数据库进行数据更新时发生意外");
			}
			string uid = dr["id"].ToString();
			dr.Close();

			// The last-registered name and the counter are shared static state across requests.
			// Both are updated under one lock so they stay consistent.
			lock(typeof(var))
			{
				var.ng_lastreguser = regid;
				var.ng_regusernum++;
			}

			// Only when visit is 1 does the new account replace the current session user. The
			// online-list entry is then moved from the old identity (session id for guests,
			// previous name for logged-in users) to the new name.
			if (visit==1)
			{
				var.UserInfo uf = new var.UserInfo();
				uf.UserName = regid;
				uf.PassWord = p1;
				uf.Email = mailreg;
				uf.TimeSpan = timespan;
				uf.PassForum = "|";
				uf.MyIP = userip;
				uf.MyLocation = bic.FoundWhere(userip);
				Session["Board"] = uf;
           
				// Online
				if (logined)
				{
					bic.OnlineDel(false,oldname);
				}
				else
				{
					bic.OnlineDel(true,Session.SessionID);
				}
           
				myheader.user = regid;
				myheader.MsgConn = conn;
				bic.OnlineAdd(userip,uf.MyLocation,regid,myheader.headgrade,"完成新用户注册",-1,"用户注册页面");
			}
        
			conn.Close();
			conn.Dispose();

			// The file is saved after the database work is closed, because its name needs the new
			// id. A failed save only adds a notice; the account remains.
			if (upfile != null)
			{
				try
				{
					upfile.SaveAs(var.ng_apppath + var.ng_upico + upname.Replace("<userid>",uid));
				}
				catch
				{
					// Assigned with "=" rather than "+=" because this is the first possible
					// message. The mail results below append to it.
					regokmsg.Text = "<li>提示：图片上传失败</li>";
				}
			}
			if (var.ng_opensendmail)
			{
				string mailend = "\r\n\r\n\r\n------------------------------------\r\nBoard由Example Forum荣誉出品\r\n(http://www.forum.example)";
				if (var.ng_regmode == 1)
				{
					//发送欢迎函去新注册会员
					ESmtpMail newMail = new ESmtpMail();
					newMail.MailDomain = var.ng_mailServer;
					newMail.From = var.ng_mailFrom;
					newMail.FromName = var.ng_boardname;
					newMail.ReplyTo = var.ng_mailReplyTo;
					newMail.AddRecipient(mailreg);
					newMail.Priority = "high";
					newMail.Subject = "感谢您在" + var.ng_boardname + "中注册！";
					newMail.Body = "\r\n欢迎您加入" + var.ng_boardname + "！\r\n论坛URL:" + var.ng_boardurl + "Board.aspx"
						+ "\r\n\r\n\r\n------------------------------------\r\n您的用户名、密码如下。"
						+ "\r\n\r\n用户名： " + regid + "\r\n密　码： " + p1 + "\r\n\r\n\r\n密码是区分大小写的\r\n\r\n您随时可以使用用户资料修改您的密码"
						+ mailend;
					newMail.RecipientName = regid;
					if (newMail.Send())
					{
						regokmsg.Text += "<li>已经将一封欢迎邮件发送到您的信箱，请注意查收</li>";
					}
					else
					{
						regokmsg.Text += "<li>欢迎邮件没有成功地发送到您的邮箱</li>";
					}
				}
					//自动发送密码到新注册会员
				else if (var.ng_regmode == 2)
				{
					ESmtpMail newMail = new ESmtpMail();
					newMail.MailDomain = var.ng_mailServer;
					newMail.From = var.ng_mailFrom;
					newMail.FromName = var.ng_boardname;
					newMail.ReplyTo = var.ng_mailReplyTo;
					newMail.AddRecipient(mailreg);
					newMail.Priority = "high";
					newMail.Subject = "感谢您在" + var.ng_boardname + "中注册！";
					newMail.Body = "\r\n欢迎您加入" + var.ng_boardname + "！\r\n论坛URL:" + var.ng_boardurl + "Board.aspx"
						+ "\r\n\r\n\r\n------------------------------------\r\n您的用户名、密码如下。"
						+ "\r\n\r\n用户名： " + regid + "\r\n密　码： " + p1 + "\r\n\r\n\r\n密码是区分大小写的\r\n\r\n您随时可以使用用户资料修改您的密码\r\n如果您改变了您的邮件地址，\r\n将会有一个新的密码寄给您。"
						+ mailend;
					newMail.RecipientName = regid;
					if (newMail.Send())
					{
						regokmsg.Text += "<li>已经将密码发送到您的信箱，请注意查收</li>";
					}
					else
					{
						regokmsg.Text += "<li>没有成功将密码发送到您的邮箱，请确保您的邮件服务器没有问题后，使用“找回密码”功能再试</li>";
					}
				}
					
					//发送密码到论坛管理员
				else if (var.ng_regmode == 3)
				{
					ESmtpMail newMail = new ESmtpMail();
					newMail.MailDomain = var.ng_mailServer;
					newMail.From = var.ng_mailFrom;
					newMail.FromName = regid;
					newMail.ReplyTo = mailreg;
					newMail.AddRecipient(var.ng_mailReplyTo);
					newMail.Priority = "high";
					newMail.Subject = "等待您认证" + var.ng_boardname + "中的注册！";
					newMail.Body = "\r\n欢迎您加入" + var.ng_boardname + "！\r\n论坛URL:" + var.ng_boardurl + "Board.aspx"
						+ "\r\n\r\n\r\n------------------------------------\r\n您的用户名、密码如下。"
						+ "\r\n\r\n用户名： " + regid + "\r\n密　码： " + p1 + "\r\n信　箱： " + mailreg + "\r\n\r\n\r\n密码是区分大小写的\r\n\r\n请立即登录并修改信箱(现在信箱是管理员的\r\n信箱)，将会有新的密码直接寄给您。"
						+ "\r\n\r\n\r\n------------------------------------\r\n请回复或转发认证该用户，并要求其修改信箱！";
					newMail.Body += mailend;
					newMail.RecipientName = var.ng_boardname;
					if (newMail.Send())
					{
						regokmsg.Text += "<li>已经将密码发送到管理员的信箱，请等待管理员审核</li>";
					}
					else
					{
						regokmsg.Text += "<li>没有成功将密码发送到管理员的邮箱，请联系管理员以取得密码</li>";
					}
				}
				// In mode 3 the administrator has already been mailed above, so the separate
				// new-registration notice is skipped.
				if (var.ng_notenewreg && var.ng_regmode != 3)
				{
					ESmtpMail notmail = new ESmtpMail();
					notmail.MailDomain = var.ng_mailServer;
					notmail.From = var.ng_mailFrom;
					notmail.FromName = regid;
					notmail.ReplyTo = mailreg;
					notmail.AddRecipient(var.ng_mailReplyTo);
					notmail.Priority = "high";
					notmail.Subject = "有新用户在" + var.ng_boardname + "中注册！";
					notmail.Body = "\r\n欢迎 " + regid + " 加入" + var.ng_boardname + "！\r\n论坛URL:" + var.ng_boardurl + "Board.aspx"
						+ "\r\n\r\n\r\n------------------------------------\r\n该用户的用户名、密码如下。"
						+ "\r\n\r\n用户名： " + regid + "\r\n密　码： " + p1 + "\r\n信　箱： " + mailreg + "\r\n主　页： " + zy + "IP地址： " + userip
						+ mailend;
					notmail.RecipientName = var.ng_boardname;
					notmail.Send();
				}

			}
			
			Table1.Visible = false;
			Table2.Visible = false;
			Table3.Visible = false;
			Table4.Visible = false;
			Table5.Visible = true;
        
			this.regokname.Text = regid;
			myheader.info = "用户注册|Reg.aspx";
			myheader.moreinfo = "注册成功";
		}
	}
}
