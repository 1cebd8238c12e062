using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using bbs;

namespace bbs
{
	public class _NowTopicAdd : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm NowTopicAdd;
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.HtmlControls.HtmlInputFile upfile;
		protected System.Web.UI.WebControls.TextBox now_username;
		protected System.Web.UI.WebControls.TextBox now_password;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;
		protected System.Web.UI.WebControls.CheckBox showsignature;
		protected System.Web.UI.WebControls.TextBox inpost;
		protected System.Web.UI.WebControls.TextBox intopictitle;
		protected System.Web.UI.WebControls.TextBox polltext;
		protected System.Web.UI.WebControls.Literal eshowtime;
		protected System.Web.UI.WebControls.Button submitok;
		protected System.Web.UI.WebControls.LinkButton newtmodeshow;
		protected System.Web.UI.WebControls.Literal gj1;
		protected System.Web.UI.WebControls.Literal gj2;
		protected System.Web.UI.WebControls.RadioButtonList mys;
		protected System.Web.UI.WebControls.CheckBox msgtell;
		protected System.Web.UI.WebControls.CheckBox emailtell;
		protected System.Web.UI.WebControls.CheckBox c_usehtml;
		protected System.Web.UI.WebControls.CheckBox c_useemote;
		protected System.Web.UI.WebControls.CheckBox c_usesmilie;
		protected System.Web.UI.WebControls.CheckBox c_usenb;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Label whocanadd;
		protected System.Web.UI.WebControls.Label upmax;
		protected System.Web.UI.WebControls.Label pollmax;
		protected System.Web.UI.WebControls.DropDownList canupfile;
		private var.UserInfo info;
		private var.BoardInfo bi;
		private var.BoardVar xbv;
		private bool logined;
		protected System.Web.UI.WebControls.Literal addokname;
		protected System.Web.UI.WebControls.HyperLink newtopiclink;
		protected System.Web.UI.WebControls.HyperLink backforumlink;
		protected System.Web.UI.WebControls.Table Table2;
		private int forum;
		protected System.Web.UI.WebControls.Literal c_usenbmore;
		protected System.Web.UI.WebControls.Literal nowtopic_info;
		protected System.Web.UI.WebControls.Literal eimgs;
		protected System.Web.UI.WebControls.RadioButtonList previewfirst;
		private bool ispoll;
		protected System.Web.UI.WebControls.CheckBox canselectmore;
		protected System.Web.UI.WebControls.CheckBox viewafterpoll;
		protected System.Web.UI.WebControls.DropDownList selectmoremax;

		private void Page_Load(object sender, System.EventArgs e)
		{
			forum = int.Parse( Request.QueryString["forum"].Trim() );
			string inforumpage = Request.QueryString["forumpage"];
			// forumpage defaults to "1" and is otherwise normalised to an integer string, which
			// throws if it is not numeric.
			if (inforumpage == null || inforumpage == "")
				inforumpage = "1";
			else
				inforumpage = int.Parse(inforumpage).ToString();

			if (!var.ng_boardlist.ContainsKey(forum) )
				Server.Transfer("NowError.aspx?v=打开论坛&msg=此论坛不存在");
			if (Session["NowBoard"] == null)
				logined = false;
			else
			{
				info = (var.UserInfo)Session["NowBoard"];
				logined = true;
			}
			bi = (var.BoardInfo)var.ng_boardlist[forum];
			xbv = bi.NewVar ? (var.BoardVar)var.ng_boardvar[forum] : var.systemvar;
			// Private boards and boards that require login send guests to the login page.
			if (bi.BoardType == "保密论坛" || xbv.MustLogin)
			{
				if (!logined)
					Response.Redirect("NowLogin.aspx?forum=" + forum);
			}
			string abtitle;
			if (Request.QueryString["action"] == "poll")
			{
				if (!xbv.Open_Poll)
					Server.Transfer("NowError.aspx?v=发表新投票&msg=此论坛没有打开投票功能&forum=" + forum);
				ispoll = true;
				abtitle = "发表新投票";
			}
			else
			{
				ispoll = false;
				abtitle = "发表新帖子";
			}
			myheader.forum = forum;
			myheader.logourl = bi.Logo;
			myheader.logolink = "NowForums.aspx?forum=" + forum;
			myheader.info = bi.BoardName + "|NowForums.aspx?forum=" + forum + "|" + inforumpage;
			myheader.moreinfo = abtitle;
			myheader.ads = bi.Ads_Header;
			myfooter.ads = bi.Ads_Footer;
			if (!this.Page.IsPostBack)
			{
				if (logined)
				{
					myheader.user = info.UserName;
					// On a private board, grade 3 or higher passes, as does grade 2 when listed in
					// Manager. Anyone else must appear in RightUser (comma list, compared
					// case-insensitively) or have this forum in PassForum as "|id|".
					if (bi.BoardType == "保密论坛" && myheader.headgrade < 3 && !(myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",") != -1 ))
					{
						if (("," + bi.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",") == -1 && info.PassForum.IndexOf("|" + forum + "|") == -1 )
							Server.Transfer("NowLoginSecurity.aspx?forum=" + forum);
					}
					now_username.Text = info.UserName;
					bic.OnlineUp(false, info.UserName, abtitle, forum, bi.BoardName);
				}
				else
				{
					myheader.user = "客人";
					now_username.Text = "客人";
					bic.OnlineUp(true, Session.SessionID, abtitle, forum, bi.BoardName);
				}
				string abskin = var.ng_skins.Contains(bi.Skin) ? bi.Skin : var.ng_defaultskin;
				iecss.Text = "<link href=\"skin/" + Server.UrlEncode(abskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
				ietitle.Text =  bi.BoardName + " - " + abtitle;
				myheader.CheckMsg();
////////// 页面传递类型
				Table2.Visible = false;
				eshowtime.Text = xbv.Can_Emote_Count.ToString();
				newtmodeshow.Attributes.Add("onclick", "page_change()");
				switch (bi.BoardType)
				{
					case "开放论坛":
						whocanadd.Text = "任何人均可以发表和回复主题，未注册用户发贴密码请留空！";
						break;
					case "评论论坛":
						whocanadd.Text = "在此论坛中新的主题只能由坛主、版主发表！普通会员只可以跟贴！";
						break;
					case "保密论坛":
						whocanadd.Text = "在此论坛中新的主题只能由坛主、版主、认证会员和拥有访问密码的用户发表！";
						break;
					case "认证论坛":
						whocanadd.Text = "在此论坛中新的主题只能由坛主、版主、认证会员发表！";
						break;
					case "精华论坛":
						whocanadd.Text = "在此论坛中新的主题和贴子回复只能由坛主、版主发表！";
						break;
					default:
						whocanadd.Text = "所有注册会员均可以发表和回复主题！";
						break;
				}
////////////// 预置投票
				int abctemp;
				if (ispoll)
				{
					// Table1 row 5 holds the upload field, row 6 the poll options and row 8 the
					// emote images; these indexes depend on the page layout.
					Table1.Rows[5].Visible = false;
					Table1.Rows[6].Visible = true;
					pollmax.Text = xbv.Can_PollCount.ToString();
					// Multi-choice maxima run from 2 to Can_PollCount; for example, 5 gives items
					// 2, 3, 4 and 5, and a limit below 2 leaves the list empty.
					for (abctemp=2; abctemp <= xbv.Can_PollCount; abctemp++)
						selectmoremax.Items.Add(abctemp.ToString());
				}
////////////// 预置附件
				else
				{
					Table1.Rows[6].Visible = false;
					// An upload size limit of 0 disables attachments on this board.
					if (xbv.Can_UpFileSize == 0)
						Table1.Rows[5].Visible = false;
					else
					{
						Table1.Rows[5].Visible = true;
						upmax.Text = xbv.Can_UpFileSize.ToString();
						if (xbv.Can_UpFileTypes != "")
						{
							foreach (string ext in xbv.Can_UpFileTypes.Split(','))
								canupfile.Items.Add(ext);
						}
					}
				}
///////////// 参数设置
				c_usehtml.Checked = xbv.Can_Html;
				if (! xbv.Can_Html)
					c_usehtml.Text = "<b>(禁用)</b>" + c_usehtml.Text;
				c_usenb.Checked = xbv.Can_NG;
				if (xbv.Can_NG)
					c_usenbmore.Text = "<div style=\"MARGIN-LEFT:21px\">贴图标签&nbsp;&nbsp;: "
						+ bic.getdisabled(xbv.Can_NG_Img)
						+ "<br>Flash标签&nbsp;: " + bic.getdisabled(xbv.Can_NG_Flash)
						+ "<br>音乐标签&nbsp;&nbsp;: " + bic.getdisabled(xbv.Can_NG_Sound)
						+ "<br>媒体标签&nbsp;&nbsp;: " + bic.getdisabled(xbv.Can_NG_Media)
						+ "<br>文字大小&nbsp;&nbsp;: " + bic.getdisabled(xbv.Can_NG_Font)
						+ "</div>";
				else
				{
					c_usenb.Text = "<b>(禁用)</b>" + c_usenb.Text;
					c_usenbmore.Text = "<br />";
				}
				c_usesmilie.Checked = xbv.Can_Smilie;
				if (! xbv.Can_Smilie)
					c_usesmilie.Text = "<b>(禁用)</b>" + c_usesmilie.Text;
				c_useemote.Checked = xbv.Can_Emote;
				if (! xbv.Can_Emote)
					c_useemote.Text = "<b>(禁用)</b>" + c_useemote.Text;
				if (! (xbv.Can_EmailTell && var.ng_opensendmail) )
					emailtell.Text = "<b>(禁用)</b>" + emailtell.Text;
				if (! xbv.Can_MsgTell)
					msgtell.Text = "<b>(禁用)</b>" + msgtell.Text;
				showsignature.Checked = !var.ng_disabletext;
				if (var.ng_disabletext)
					showsignature.Text = "<b>(禁用)</b>" + showsignature.Text;

				// Without the config cookie the site default decides between advanced and simple
				// mode; otherwise only the cookie value "True" selects advanced mode.
				if (Request.Cookies["nb_config"] == null)
				{
					if (var.ng_newtmodehigh)
					{
						newtmodeshow.Text = "简单模式";
						showemoteimg();
					}
					else
					{
						newtmodeshow.Text = "高级模式";
						gj1.Visible = false;
						gj2.Visible = false;
						Table1.Rows[8].Visible = false;
					}
				}
				else
				{
					if (Request.Cookies["nb_config"].Values["newtmodehigh"] == "True")
					{
						newtmodeshow.Text = "简单模式";
						showemoteimg();
					}
					else
					{
						newtmodeshow.Text = "高级模式";
						gj1.Visible = false;
						gj2.Visible = false;
						Table1.Rows[8].Visible = false;
					}
				}
////////////// 添加表情
			foreach(string Item in var.ng_smilielist )
				mys.Items.Add(new ListItem("<img src=\"bbslib/posticons/"
					+ Item + "\" border=\"0\" style=\"" + var.ng_emotestyle + "\" /></label> <label>",Item));
///////////// 随机预置表情
			int myint = var.ng_smilielist.Count;
			// A random post icon in the range [0, count) is preselected; with no icons nothing is
			// selected.
			if (myint != 0)
			{
				System.Random random = new System.Random();
				mys.SelectedIndex = random.Next(0, myint);
			}
////////////
			}
////////// 页面传递类型结束
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.submitok.Click += new System.EventHandler(this.submitok_Click);
			this.newtmodeshow.Click += new System.EventHandler(this.newtmodeshow_Click);
			this.EnableViewState = true;
		}
		#endregion

		private void submitok_Click(object sender, System.EventArgs e)
		{
			// Choosing the first item of previewfirst means the post is only previewed.
			bool abpreview = previewfirst.Items[0].Selected;
//// 用户名和密码的处理
			bool guestcan = bic.CheckGuestCan( bi.BoardType );
			string username = now_username.Text.Trim();
			string inputmassage = bic.CheckUserName(username, guestcan);
			if (inputmassage != "")
				redir(inputmassage, abpreview );
			string userpass = now_password.Text.Trim();
			// A logged-in user may leave the password blank, and the session password is used
			// instead.
			if (userpass == "" && logined) userpass = info.PassWord;
			inputmassage = bic.CheckPassWord(userpass, guestcan);
			if (inputmassage != "")
				redir(inputmassage, abpreview );
//// 判断帖子的标题和内容的处理
			string abtopictitle = intopictitle.Text.Trim().Replace("\r","").Replace("\n","");
			string posttext = inpost.Text.Trim();
			// A title of only full-width spaces (U+3000) counts as empty; line breaks were
			// stripped from it above.
			if (abtopictitle.Replace("\u3000","") == "")
				redir("帖子的标题不能为空", abpreview );
			if (bic.GetLength(abtopictitle) > 80)
				redir("帖子的标题的长度不能超过40个汉字", abpreview );
			int inpollmore = 0;
			int aninpollnum;
			string outpolltext;
			if (ispoll)
			{
				if (canselectmore.Checked)
				{
					// This is the maximum number of choices a voter may tick. It is at least 1 and
					// is later capped at the number of options.
					inpollmore = int.Parse(selectmoremax.SelectedItem.Value);
					if (inpollmore < 1)
						inpollmore = 1;
				}
				else
					inpollmore = 1;
				outpolltext = polltext.Text.Trim();
				string[] strs;
				// Each non-blank line becomes one option record, "text\t0\t,\r\n", with tabs
				// removed from the text because tab separates the fields. For example,
				// "Yes\r\nNo\r\n\r\nMaybe" gives three records, and lines past Can_PollCount are
				// dropped.
				strs = outpolltext.Replace("\r","").Split('\n');
				outpolltext = "";
				aninpollnum = 0;
				foreach(string ts in strs)
				{
					if (ts.Trim() != "")
					{
						aninpollnum ++;
						if (aninpollnum > xbv.Can_PollCount)
							break;
						outpolltext = outpolltext + ts.Replace("\t","") + "\t0\t,\r\n";
					}
				}
				// A poll needs at least two non-blank options.
				if (aninpollnum < 2)
					redir("投票项目至少需要两个", abpreview );
				if (inpollmore > aninpollnum)
					inpollmore = aninpollnum;
			}
			else
			{
				outpolltext = "";
				inpollmore = 0;
				if (posttext == "")
					redir("帖子的内容不能为空", abpreview );
			}
			// The banned-word list is comma-separated, and empty entries such as from a trailing
			// comma are skipped.
			string[] disablewords = xbv.DisableWord.Split(',');
			foreach(string disableword in disablewords)
			{
				if (disableword != "")
				{
					if (abtopictitle.IndexOf(disableword) != -1)
						redir("帖子的标题包含有一些禁止使用的字眼，请检查你输入的内容", abpreview );
					if (posttext != "" && posttext.IndexOf(disableword) != -1)
						redir("帖子的内容包含有一些禁止使用的字眼，请检查你输入的内容", abpreview );
				}
			}
//// 用户名和密码的处理
			string now_email = "";
			OleDbConnection adoConn = new OleDbConnection(var.ng_conn);
			adoConn.Open();
			OleDbCommand adoCmd = new OleDbCommand();
			adoCmd.Connection = adoConn;
			if (username == "客人")
			{
				now_email = "";
			}
			else if ( (!logined) || username != info.UserName || userpass != info.PassWord )
			{
				adoCmd.CommandText = "select [now_username],[now_password],[emailaddress],[ipaddress] from [reguser] where [now_username]=?";
				adoCmd.Parameters.Add(new OleDbParameter("now_username", OleDbType.VarWChar, 12, "now_username"));
				adoCmd.Parameters["now_username"].Value = username;
				OleDbDataReader abdr = adoCmd.ExecuteReader();
				if (abdr.Read())
				{
					if ( bic.encodePWD(userpass,abdr["ipaddress"].ToString()) == abdr["now_password"].ToString() )
					{
						username = abdr["now_username"].ToString();
						now_email = abdr["emailaddress"].ToString();
						abdr.Close();
						adoCmd.Parameters.Clear();
					}
					else
					{
						abdr.Close();
						adoConn.Close();
						adoConn.Dispose();
						redir("你的密码不正确", abpreview );
					}
				}
				else
				{
					abdr.Close();
					adoConn.Close();
					adoConn.Dispose();
					redir("你所填写的用户名不存在", abpreview );
				}
			}
			else
			{
				now_email = info.Email;
			}
			if (! bic.CanPostNew(username))
			{
				adoConn.Close();
				adoConn.Dispose();
				redir("你已经被禁止发表帖子", abpreview );
			}
			myheader.user = username;
////////////////////// 注意边界初始化
				switch (bi.BoardType)
				{
					// Posting rights by board type: grade 3 or higher always passes, grade 2
					// passes only as a manager of this board. Some types also admit RightUser
					// members, and 精华论坛 needs grade 2 or more.
					case "评论论坛":
						if (! (myheader.headgrade >= 3 || (myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + username.ToLower() + ",") != -1 ) ) )
						{
							adoConn.Close();
							adoConn.Dispose();
							redir("在此论坛中新的主题只能由坛主、版主发表！普通会员只可以跟贴", abpreview);
						}
						break;
					case "保密论坛":
						if (!(myheader.headgrade >= 3 || (myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + username.ToLower() + ",") != -1 ) || ( ("," + bi.RightUser.ToLower() + ",").IndexOf("," + username.ToLower() + ",") != -1 || info.PassForum.IndexOf("|" + forum + "|") != -1 ) ) )
						{
							adoConn.Close();
							adoConn.Dispose();
							Server.Transfer("NowLoginSecurity.aspx?forum=" + forum);
						}
						break;
					case "认证论坛":
						if (! (myheader.headgrade >= 3 || (myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + username.ToLower() + ",") != -1 ) || ("," + bi.RightUser.ToLower() + ",").IndexOf("," + username.ToLower() + ",") != -1 ) )
						{
							adoConn.Close();
							adoConn.Dispose();
							redir("在此论坛中新的主题和贴子回复只能由坛主、版主、认证会员发表", abpreview);
						}
						break;
					case "精华论坛":
						if (myheader.headgrade < 2)
						{
							adoConn.Close();
							adoConn.Dispose();
							redir("在此论坛中新的主题和贴子回复只能由坛主、版主发表", abpreview);
						}
						break;
				}
////////////////////// 上传文件的处理
			string newfilename, upfileendname;
			newfilename = "";
			upfileendname = "";
			HttpPostedFile upfileStream = upfile.PostedFile;
			if (xbv.Can_UpFileSize != 0 && !ispoll)
			{
				int upfilesize = upfileStream.ContentLength;
				if (upfilesize != 0)
				{
					newfilename = upfileStream.FileName;
					// The extension is the text after the last '.'. With no '.', LastIndexOf gives
					// -1 and Substring(0) returns the whole name, so "report" equals its own
					// extension and is rejected, while "a.b.JPG" yields "JPG".
					upfileendname = newfilename.Substring(newfilename.LastIndexOf(".")+1);
					if (newfilename == upfileendname)
					{
						adoConn.Close();
						adoConn.Dispose();
						redir("上传的文件必须有扩展名", abpreview);
					}
					else
					{
						// Commas are removed so an extension cannot match across entries of the
						// comma-separated allowed list.
						upfileendname = upfileendname.Replace(",","").ToLower();
						if (("," + xbv.Can_UpFileTypes.ToLower() + ",").IndexOf("," + upfileendname.ToLower() + ",") == -1)
						{
							adoConn.Close();
							adoConn.Dispose();
							redir("本分论坛不允许上传该类型的文件", abpreview);
						}
						else if (upfilesize/1024 > xbv.Can_UpFileSize)
						{
							adoConn.Close();
							adoConn.Dispose();
							redir("本分论坛上传的文件不能超过" + xbv.Can_UpFileSize + "KB", abpreview);
						}
						else
							newfilename = bic.GetRanFileName();
					}
				}
			}
			else if (ispoll)
				upfileendname = viewafterpoll.Checked.ToString();
////////////////////// 继续初始化
			var.BoardInfo newbi = (var.BoardInfo)var.ng_boardlist[forum];
			// A repeat of the board's last topic title by the same user is refused.
			if (abtopictitle == newbi.LastPost_Topic && username == newbi.LastPost_UserName)
			{
				adoConn.Close();
				adoConn.Dispose();
				redir("为防止灌水，禁止连续发表相同标题的帖子", abpreview);
			}
////////////////////// 预览判断
			if (abpreview)
			{
				adoConn.Close();
				adoConn.Dispose();
				bic.Is_Sign = false;
				bic.Reed = true;
				if (xbv.Can_Html && c_usehtml.Checked)
				{
					bic.Can_Html = true;
				}
				else
				{
					bic.Can_Html = false;
				}
				if (xbv.Can_NG && c_usenb.Checked)
				{
					bic.Can_NG = true;
					bic.Can_NG_Flash = xbv.Can_NG_Flash;
					bic.Can_NG_Font = xbv.Can_NG_Font;
					bic.Can_NG_Img = xbv.Can_NG_Img;
					bic.Can_NG_Media = xbv.Can_NG_Media;
					bic.Can_NG_Sound = xbv.Can_NG_Sound;
				}
				else
				{
					bic.Can_NG = false;
				}
				if (xbv.Can_Emote && c_useemote.Checked)
				{
					bic.Can_Emote = true;
					bic.Can_Emote_Count = xbv.Can_Emote_Count;
				}
				else
				{
					bic.Can_Emote = false;
				}
				if (xbv.Can_Smilie && c_usesmilie.Checked)
				{
					bic.Can_Smilie = true;
				}
				else
				{
					bic.Can_Smilie = false;
				}
				bic.QuoteCssClass = 1;

				if (ispoll)
				{
					// A single allowed choice is rendered as radio buttons, more as checkboxes.
					string pollm = inpollmore == 1 ? "radio" : "checkbox" ;
					string[] strs = outpolltext.Replace("\r","").Split('\n');
					string pollmessage = "";
					aninpollnum = 0;
					foreach (string ts in strs)
					{
						if (ts != "")
						{
							string[] ab;
							ab = ts.Split('\t');
							pollmessage = pollmessage
								+ "<input type=\"" + pollm + "\" name=\"mypoll\" id=\"mypoll" + aninpollnum
								+ "\" value=\"\" />&nbsp;<label for=\"mypoll" + aninpollnum
								+ "\">" + ab[0] + "</label><br />" ;
						}
						// The index also advances on blank lines. outpolltext ends with "\r\n", so
						// the split always yields a trailing empty element.
						aninpollnum++;
					}
					// The preview replaces the whole form's markup, so the post form is not shown
					// with it.
					NowTopicAdd.InnerHtml =
					"<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\"><table align=\"center\" border=\"0\" cellpadding=\"6\" cellspacing=\"1\" class=\"i_table\" style=\"width: 95%; TABLE-LAYOUT: fixed\"><tr><form onsubmit=\"return false\"><td class=\"i_topic_color2\" id=\"viewpoll\" style=\"WORD-WRAP: break-word\">"
						+ pollmessage
						+ "<hr class=\"i_topic_hr\" /><div align=\"center\"><input type=\"button\" value=\"参加投票\" language=\"javascript\" onclick=\"alert('这是预览，不能投票！')\" /> <input type=\"reset\" value=\"重新选择\"></div></td></form></tr></table>"
						+ ( posttext == "" ? "" : bic.Code_Format(posttext) )
						+ "</td></tr></table>";
				}
				else
				{
				NowTopicAdd.InnerHtml =
					"<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">"
					+ addfile(upfileStream.FileName)
					+  bic.Code_Format(posttext)
					+ "</td></tr></table>";
				}
				return;
			}
////////////////////// 开始写入数据库
			DateTime JustDoing = DateTime.Now;
			// OleDb binds ? placeholders by position. The Parameters.Add calls below must stay in
			// the same order as the column list, whatever names they carry.
			adoCmd.CommandText = "insert into [topic]([emaillist], [forumid], [hits], [isdeleted], [isgood], [islock], [lastposter], [lastposttext], [lastposttime], [msglist], [myface], [polltext], [pollmore], [pollnum], [relist], [renum], [sorttime], [topictitle], [upfileendname], [writer], [writetime]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
			adoCmd.Parameters.Add(new OleDbParameter("emaillist", OleDbType.VarWChar, 0, "emaillist"));
			adoCmd.Parameters.Add(new OleDbParameter("forumid", OleDbType.Integer, 0, ParameterDirection.Input, false, 10, 0, "forumid", DataRowVersion.Current, null));
			adoCmd.Parameters.Add(new OleDbParameter("hits", OleDbType.Integer, 0, ParameterDirection.Input, false, 10, 0, "hits", DataRowVersion.Current, null));
			adoCmd.Parameters.Add(new OleDbParameter("isdeleted", OleDbType.Boolean, 2, "isdeleted"));
			adoCmd.Parameters.Add(new OleDbParameter("isgood", OleDbType.Boolean, 2, "isgood"));
			adoCmd.Parameters.Add(new OleDbParameter("islock", OleDbType.Boolean, 2, "islock"));
			adoCmd.Parameters.Add(new OleDbParameter("lastposter", OleDbType.VarWChar, 12, "lastposter"));
			adoCmd.Parameters.Add(new OleDbParameter("lastposttext", OleDbType.VarWChar, 50, "lastposttext"));
			adoCmd.Parameters.Add(new OleDbParameter("lastposttime", OleDbType.VarWChar, 20, "lastposttime"));
			adoCmd.Parameters.Add(new OleDbParameter("msglist", OleDbType.VarWChar, 0, "msglist"));
			adoCmd.Parameters.Add(new OleDbParameter("myface", OleDbType.VarWChar, 50, "myface"));
			adoCmd.Parameters.Add(new OleDbParameter("polltext", OleDbType.VarWChar, 0, "polltext"));
			adoCmd.Parameters.Add(new OleDbParameter("pollmore", OleDbType.Integer, 0, ParameterDirection.Input, false, 10, 0, "pollmore", DataRowVersion.Current, null));
			adoCmd.Parameters.Add(new OleDbParameter("pollnum", OleDbType.Integer, 0, ParameterDirection.Input, false, 10, 0, "pollnum", DataRowVersion.Current, null));
			adoCmd.Parameters.Add(new OleDbParameter("relist", OleDbType.VarWChar, 0, "relist"));
			adoCmd.Parameters.Add(new OleDbParameter("renum", OleDbType.Integer, 0, ParameterDirection.Input, false, 10, 0, "renum", DataRowVersion.Current, null));
			adoCmd.Parameters.Add(new OleDbParameter("sorttime", OleDbType.VarWChar, 20, "sorttime"));
			adoCmd.Parameters.Add(new OleDbParameter("topictitle", OleDbType.VarWChar, 255, "topictitle"));
			adoCmd.Parameters.Add(new OleDbParameter("upfileendname", OleDbType.VarWChar, 10, "upfileendname"));
			adoCmd.Parameters.Add(new OleDbParameter("writer", OleDbType.VarWChar, 12, "writer"));
			adoCmd.Parameters.Add(new OleDbParameter("writetime", OleDbType.VarWChar, 20, "writetime"));
			// The emaillist and msglist columns start as "," or ",name,", the format ReportTopic
			// edits.
			if ( emailtell.Checked && now_email != "" )
				adoCmd.Parameters["emaillist"].Value = "," + now_email + ",";
			else
				adoCmd.Parameters["emaillist"].Value = ",";
			adoCmd.Parameters["forumid"].Value = forum;
			adoCmd.Parameters["hits"].Value = 0;
			adoCmd.Parameters["isdeleted"].Value = false;
			adoCmd.Parameters["isgood"].Value = false;
			adoCmd.Parameters["islock"].Value = false;
			adoCmd.Parameters["lastposter"].Value = "";
			adoCmd.Parameters["lastposttext"].Value = bic.GetLastPostText(posttext);
			adoCmd.Parameters["lastposttime"].Value = JustDoing;
			if ( msgtell.Checked && username != "客人")
				adoCmd.Parameters["msglist"].Value = "," + username + ",";
			else
				adoCmd.Parameters["msglist"].Value = ",";
			adoCmd.Parameters["myface"].Value = Server.HtmlEncode( mys.SelectedValue.Trim().Replace("*","") );
			adoCmd.Parameters["polltext"].Value = outpolltext;
			adoCmd.Parameters["pollmore"].Value = inpollmore;
			adoCmd.Parameters["pollnum"].Value = 0;
			adoCmd.Parameters["relist"].Value = ",";
			adoCmd.Parameters["renum"].Value = 0;
			// The sort key is the 14-digit local time followed by the milliseconds as formatted by
			// FormatMillSec.
			string SortTime = JustDoing.ToString("yyyyMMddHHmmss") + bic.FormatMillSec(JustDoing.Millisecond);
			adoCmd.Parameters["sorttime"].Value = SortTime;
			adoCmd.Parameters["topictitle"].Value = abtopictitle;
			adoCmd.Parameters["upfileendname"].Value = upfileendname;
			adoCmd.Parameters["writer"].Value = username;
			adoCmd.Parameters["writetime"].Value = JustDoing;
			if (adoCmd.ExecuteNonQuery() != 1)
			{
				adoConn.Close();
				adoConn.Dispose();
				Server.Transfer("NowError.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum=" + forum);
			}
			adoCmd.Parameters.Clear();
			// The new topic's id is found by re-querying on the values just inserted. writetime
			// and the millisecond sort key have to match the insert exactly.
			adoCmd.CommandText = "select [id] from [topic] where [forumid]=" + forum + " and [writer]=? and [writetime]=? and [sorttime]='"+SortTime+"' and [topictitle]=?";
			adoCmd.Parameters.Add(new OleDbParameter("writer", OleDbType.VarWChar, 20, "writer"));
			adoCmd.Parameters.Add(new OleDbParameter("writetime", OleDbType.VarWChar, 20, "writetime"));
			adoCmd.Parameters.Add(new OleDbParameter("topictitle", OleDbType.VarWChar, 255, "topictitle"));
			adoCmd.Parameters["writer"].Value = username;
			adoCmd.Parameters["writetime"].Value = JustDoing;
			adoCmd.Parameters["topictitle"].Value = abtopictitle;
			int intopicid =(int)adoCmd.ExecuteScalar();
			adoCmd.Parameters.Clear();

			if (newfilename != "")
				newfilename = newfilename + intopicid.ToString() + "." + upfileendname;
			string instrhostip = Request.UserHostAddress;
			// The opening post is stored as the first topicre row, linked to the topic through
			// parentid.
			adoCmd.CommandText = "insert into [topicre]([upfilename], [forumid], [ip], [myface], [parentid], [signflag], [topictext], [useemote], [usehtml], [usenb], [usesmilie], [writer], [writetime]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
			adoCmd.Parameters.Add(new OleDbParameter("upfilename", OleDbType.VarWChar, 255, "upfilename"));
			adoCmd.Parameters.Add(new OleDbParameter("forumid", OleDbType.Integer, 0, ParameterDirection.Input, false, 10, 0, "forumid", DataRowVersion.Current, null));
			adoCmd.Parameters.Add(new OleDbParameter("ip", OleDbType.VarWChar, 20, "ip"));
			adoCmd.Parameters.Add(new OleDbParameter("myface", OleDbType.VarWChar, 50, "myface"));
			adoCmd.Parameters.Add(new OleDbParameter("parentid", OleDbType.Integer, 0, ParameterDirection.Input, false, 10, 0, "parentid", DataRowVersion.Current, null));
			adoCmd.Parameters.Add(new OleDbParameter("signflag", OleDbType.Boolean, 2, "signflag"));
			adoCmd.Parameters.Add(new OleDbParameter("topictext", OleDbType.VarWChar, 0, "topictext"));
			adoCmd.Parameters.Add(new OleDbParameter("useemote", OleDbType.Boolean, 2, "useemote"));
			adoCmd.Parameters.Add(new OleDbParameter("usehtml", OleDbType.Boolean, 2, "usehtml"));
			adoCmd.Parameters.Add(new OleDbParameter("usenb", OleDbType.Boolean, 2, "usenb"));
			adoCmd.Parameters.Add(new OleDbParameter("usesmilie", OleDbType.Boolean, 2, "usesmilie"));
			adoCmd.Parameters.Add(new OleDbParameter("writer", OleDbType.VarWChar, 12, "writer"));
			adoCmd.Parameters.Add(new OleDbParameter("writetime", OleDbType.VarWChar, 20, "writetime"));
			adoCmd.Parameters["upfilename"].Value = newfilename;
			adoCmd.Parameters["forumid"].Value = forum;
			adoCmd.Parameters["ip"].Value = instrhostip;
			adoCmd.Parameters["myface"].Value = "*";
			adoCmd.Parameters["parentid"].Value = intopicid;
			adoCmd.Parameters["signflag"].Value = showsignature.Checked;
			adoCmd.Parameters["topictext"].Value = posttext;
			adoCmd.Parameters["useemote"].Value = c_useemote.Checked;
			adoCmd.Parameters["usehtml"].Value = c_usehtml.Checked;
			adoCmd.Parameters["usenb"].Value = c_usenb.Checked;
			adoCmd.Parameters["usesmilie"].Value = c_usesmilie.Checked;
			adoCmd.Parameters["writer"].Value = username;
			adoCmd.Parameters["writetime"].Value = JustDoing;
			if (adoCmd.ExecuteNonQuery() != 1)
			{
				adoConn.Close();
				adoConn.Dispose();
				Server.Transfer("NowError.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum=" + forum);
			}
			adoCmd.Parameters.Clear();
////// 互斥写入(Now Topic)
			lock(typeof(var))
			{
				newbi = (var.BoardInfo)var.ng_boardlist[forum];
				newbi.Topic_T += 1;
				newbi.LastPost_Topic = abtopictitle;
				newbi.LastPost_UserName = username;
				newbi.LastPost_Url = "topic=" + intopicid +"&topicpage=1#f1";
				newbi.LastPost_Time = JustDoing;
				var.ng_boardlist[forum] = newbi;
				var.ng_topic_tnum ++;
			}
//////
			if (username != "客人")
			{
				var.UserValue newuser = (var.UserValue)var.ng_uservalue["newtopic"];
				adoCmd.CommandText = "update [reguser] set [mymoney]=[mymoney]+" + newuser.money + ",[addjy]=[addjy]+" + newuser.jy + ",[meili]=[meili]+" + newuser.ml + ",[numberofpoststopic]=[numberofpoststopic]+1,[numberofpostsall]=[numberofpostsall]+1,[lastpostdate]=?,[lastposttopic]=? where [now_username]=?";
				adoCmd.Parameters.Add(new OleDbParameter("lastpostdate", OleDbType.VarWChar, 20, "lastpostdate"));
				adoCmd.Parameters.Add(new OleDbParameter("lastposttopic", OleDbType.VarWChar, 255, "lastposttopic"));
				adoCmd.Parameters.Add(new OleDbParameter("now_username", OleDbType.VarWChar, 12, "now_username"));
				adoCmd.Parameters["lastpostdate"].Value = JustDoing;
				adoCmd.Parameters["lastposttopic"].Value = "<a target=\"_blank\" href=\"NowTopic.aspx?forum=" + forum + "&topic=" + intopicid + "&topicpage=1#f1\">" + Server.HtmlEncode(abtopictitle).Replace(" " ,"&nbsp;") + "</a>";
				adoCmd.Parameters["now_username"].Value = username;
				adoCmd.ExecuteNonQuery();
				myheader.MsgConn = adoConn;
			}
			adoConn.Close();
			adoConn.Dispose();
			if (newfilename != "")
			{
				// The file is saved after the database rows exist, so a failed upload leaves the
				// topic in place and only adds a notice.
				if (!Directory.Exists(var.ng_apppath + var.ng_uptop + forum + "\\"))
					Directory.CreateDirectory(var.ng_apppath + var.ng_uptop + forum + "\\");
				if (! bic.UpLoadFile(upfileStream,var.ng_apppath + var.ng_uptop + forum + "\\" + newfilename ))
					nowtopic_info.Text = "<li>提示：文件上传失败</li>";
			}
			Table1.Visible = false;
			Table2.Visible = true;
			addokname.Text = username;
			newtopiclink.NavigateUrl = "NowTopic.aspx?forum=" + forum + "&topic=" + intopicid;
			backforumlink.NavigateUrl = "NowForums.aspx?forum=" + forum;
		}

		private void newtmodeshow_Click(object sender, System.EventArgs e)
		{
			// The current mode is read from the button text, which always names the mode a click
			// switches to.
			if (newtmodeshow.Text == "高级模式")
			{
				bic.SetCookie_UserConfig("newtmodehigh","True");
				newtmodeshow.Text = "简单模式";
				gj1.Visible = true;
				gj2.Visible = true;
				Table1.Rows[8].Visible = true;
				showemoteimg();
			}
			else
			{
				bic.SetCookie_UserConfig("newtmodehigh","False");
				newtmodeshow.Text = "高级模式";
				gj1.Visible = false;
				gj2.Visible = false;
				Table1.Rows[8].Visible = false;
			}
			myheader.user = logined ? info.UserName : "客人";
			myheader.CheckMsg();
		}

		private string addfile(string filename)
		{
			if (filename != "")
			{
				// An image extension shows the file inline, anything else a download link. The
				// icon falls back to "unknow" when the extension is not in ng_findicon.
				string FileExt = filename.Substring(filename.LastIndexOf(".")+1).ToLower();
				if ( FileExt == "gif" || FileExt == "jpg" || FileExt == "jpeg" || FileExt == "bmp" || FileExt == "png")
					return "<img ipop=\"此主题有一个“" + FileExt + "”格式的图片\" src=\"bbslib/icon/" + ( var.ng_findicon.IndexOf("," + FileExt + ",") != -1 ? FileExt : "unknow" ) + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> 此主题相关图片如下：<br /><a href=\"" + filename + "\" target=\"_blank\"><img ipop=\"开新窗口浏览\" src=\"" + filename + "\" border=\"0\" onload=\"javascript:if(this.width>screen.width-333){this.width=screen.width-333}\" /></a>";
				else
					return "<img ipop=\"此主题有一个“" + FileExt + "”格式的附件\" src=\"bbslib/icon/" + ( var.ng_findicon.IndexOf("," + FileExt + ",") != -1 ? FileExt : "unknow" ) + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> <a href=\"" + filename + "\" target=\"_blank\">此主题有一个“" + FileExt + "”格式的附件，点击此处下载</a>";
			}
			else
				return "";
		}
		/// <summary>
		/// Server.Transfer ends the request, so callers need no return after redir. A preview
		/// failure adds p=false to the error page query.
		/// </summary>
		private void redir(string msg, bool ispreview)
		{
			if (ispreview)
				Server.Transfer("NowError.aspx?p=false&v=发表新帖&msg=" + msg + "&forum=" + forum);
			else
				Server.Transfer("NowError.aspx?v=发表新帖&msg=" + msg + "&forum=" + forum);
		}
		private void showemoteimg()
		{
			if (xbv.Can_Emote)
			{
				// The ViewState flag builds the emote image list only once; after that eimgs keeps
				// its text across postbacks through view state.
				if (ViewState["loaded"] == null)
				{
					string emlist = "";
					System.Collections.ArrayList strs = var.ng_emotelist;
					foreach(string ts in strs)
						emlist = emlist + " <img language=\"javascript\" onclick=\"emote('" + ts + "')\" style=\"CURSOR: hand\" src=\"bbslib/emot/" + ts + ".gif\" border=\"0\" />";
					eimgs.Text = emlist;
					ViewState["loaded"] = "ok";
				}
			}
			else
				Table1.Rows[8].Visible = false;
		}
		inc bic = new inc();
	}
}
