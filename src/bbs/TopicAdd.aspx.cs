using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.IO;

namespace bbs
{
	public class TopicAdd : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm ReTopic;
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.HtmlControls.HtmlInputFile upfile;
		protected System.Web.UI.WebControls.TextBox username;
		protected System.Web.UI.WebControls.TextBox userpassword;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;
		protected System.Web.UI.WebControls.CheckBox showsignature;
		protected System.Web.UI.WebControls.TextBox inpost;
		protected System.Web.UI.WebControls.TextBox inng_title;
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
		protected System.Web.UI.WebControls.CheckBox c_useng;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Label whocanadd;
		protected System.Web.UI.WebControls.Label upmax;
		protected System.Web.UI.WebControls.Label pollmax;
		protected System.Web.UI.WebControls.DropDownList canupfile;
		inc bic = new inc();
		var.UserInfo info;
		var.BoardInfo bi;
		var.BoardVar xbv;
		bool logined;
		protected System.Web.UI.WebControls.Literal addokname;
		protected System.Web.UI.WebControls.HyperLink newtopiclink;
		protected System.Web.UI.WebControls.HyperLink backforumlink;
		protected System.Web.UI.WebControls.Table Table2;
		int forum;
		protected System.Web.UI.WebControls.Literal c_usengmore;
		protected System.Web.UI.WebControls.Literal topic_info;
		protected System.Web.UI.WebControls.Literal eimgs;
		protected System.Web.UI.WebControls.RadioButtonList previewfirst;
		bool ispoll;
		protected System.Web.UI.WebControls.CheckBox canselectmore;
		protected System.Web.UI.WebControls.CheckBox viewafterpoll;
		protected System.Web.UI.WebControls.DropDownList selectmoremax;

		/// <summary>
		/// Login checks here run on every request. The finer 保密论坛 check runs only on first load,
		/// and submitok_Click repeats its own checks.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			forum = int.Parse(Request.QueryString["forum"].Trim());
			string forumpage;
			forumpage = Request.QueryString["forumpage"];
			if( forumpage == null || forumpage == "" )
			{
				forumpage = "1";
			}
			else
			{
				forumpage = int.Parse(forumpage).ToString();
			}
			if( !var.ng_boardlist.ContainsKey( forum ) )
			{
				Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
			}
			if( Session["Board"] == null )
				logined = false;
			else
			{
				info = (var.UserInfo) Session["Board"];
				logined = true;
			}
			bi = (var.BoardInfo) var.ng_boardlist[forum];
			xbv = bi.NewVar ? (var.BoardVar) var.ng_boardvar[forum] : var.systemvar;
			// Response.Redirect ends the request, so a guest never reaches the form on such a
			// board.
			if( bi.BoardType == "保密论坛" || xbv.MustLogin )
			{
				if( !logined )
					Response.Redirect("Login.aspx?forum=" + forum);
			}
			string act = Request.QueryString["action"];
			string headtop;
			if(act == "poll")
			{
				if( !xbv.Open_Poll)
				{
					Server.Transfer("Errors.aspx?v=发表新投票&msg=此论坛没有打开投票功能&forum=" + forum );
				}
				headtop = "发表新投票";
				ispoll = true;
			}
			else
			{
				headtop = "发表新帖子";
				ispoll = false;
			}
			myheader.forum = forum;
			myheader.logourl = bi.Logo;
			myheader.logolink = "Forums.aspx?forum=" + forum;
			myheader.info = bi.BoardName + "|Forums.aspx?forum=" + forum + "|" + forumpage;
			myheader.moreinfo = headtop;
			myheader.ads = bi.Ads_Header;
			myfooter.ads = bi.Ads_Footer;
			if (!Page.IsPostBack) 
			{		
				int i;
				if( logined )
				{					
					myheader.user = info.UserName;					
					if( bi.BoardType == "保密论坛" )
					{
						if( myheader.headgrade < 3 )
						{
							if( myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",") != -1 )
							{
							}
							else if( ("," + bi.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",") != -1 || info.PassForum.IndexOf("|" + forum + "|") != -1 )
							{
							}
							else
							{
								Server.Transfer("LoginSafe.aspx?forum=" + forum);
							}
						}
					}
					username.Text = info.UserName;
					bic.OnlineUp( false , info.UserName , headtop , forum , bi.BoardName);
				}
				else
				{
					myheader.user = "访客";
					username.Text = "访客";
					bic.OnlineUp( true , Session.SessionID , headtop , forum , bi.BoardName);
				}
				string usingskin = var.ng_skins.Contains(bi.Skin) ? bi.Skin : var.ng_defaultskin;
				iecss.Text = "<link href=\"skin/" + Server.UrlEncode(usingskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
				ietitle.Text = bi.BoardName + " - " + headtop;
				myheader.CheckMsg();		
				Table2.Visible = false;
				eshowtime.Text = xbv.Can_Emote_Count.ToString();				
				newtmodeshow.Attributes.Add("onclick","page_change()");
				switch(bi.BoardType)
				{
					case "开放论坛":
						whocanadd.Text = "任何人均可以发表和回复主题，未注册用户发贴密码请留空！";
						break;
					case "评论论坛":
						whocanadd.Text = "在此论坛中新的主题只能由坛主、版主发表！普通用户只可以跟贴！";
						break;
					case "保密论坛":
						whocanadd.Text = "在此论坛中新的主题只能由坛主、版主、认证用户和拥有访问密码的用户发表！";
						break;
					case "认证论坛":
						whocanadd.Text = "在此论坛中新的主题只能由坛主、版主、认证用户发表！";
						break;
					case "精华论坛":
						whocanadd.Text = "在此论坛中新的主题和贴子回复只能由坛主、版主发表！";
						break;
					default:
						whocanadd.Text = "所有注册用户均可以发表和回复主题！";
						break;
				}
				if(ispoll)
				{
					Table1.Rows[5].Visible = false;
					Table1.Rows[6].Visible = true;
					pollmax.Text = xbv.Can_PollCount.ToString();
					// Choices run from 2 to Can_PollCount. With Can_PollCount below 2 the list
					// stays empty.
					for(i=2;i<=xbv.Can_PollCount;i++)
					{
						selectmoremax.Items.Add(i.ToString());
					}
				}
				else
				{
					Table1.Rows[6].Visible = false;
					// Can_UpFileSize 0 turns uploads off, and submitok_Click skips the file in
					// that case too.
					if( xbv.Can_UpFileSize == 0 )
						Table1.Rows[5].Visible = false;
					else
					{
						Table1.Rows[5].Visible = true;
						upmax.Text = xbv.Can_UpFileSize.ToString();
						if( xbv.Can_UpFileTypes != "")
						{
							string[] upfts = xbv.Can_UpFileTypes.Split(',');
							foreach(string ft in upfts)
							{
								canupfile.Items.Add(ft);
							}
						}
					}
				}
				if( xbv.Can_Html )
				{
					c_usehtml.Checked = true;
				}
				else
				{
					c_usehtml.Checked = false;
					c_usehtml.Text = "<b>(禁用)</b>" + c_usehtml.Text;
				}
				if( xbv.Can_NG)
				{
					c_useng.Checked = true;
					c_usengmore.Text = "<div style=\"MARGIN-LEFT:21px\">贴图标签&nbsp;&nbsp;: " + bic.getdisabled(xbv.Can_NG_Img)
						+ "<br>Flash标签&nbsp;: " + bic.getdisabled(xbv.Can_NG_Flash)
						+ "<br>音乐标签&nbsp;&nbsp;: " + bic.getdisabled(xbv.Can_NG_Sound)
						+ "<br>媒体标签&nbsp;&nbsp;: " + bic.getdisabled(xbv.Can_NG_Media)
						+ "<br>文字大小&nbsp;&nbsp;: " + bic.getdisabled(xbv.Can_NG_Font)
						+ "</div>";
				}
				else
				{
					c_useng.Checked = false;
					c_useng.Text = "<b>(禁用)</b>" + c_useng.Text;
					c_usengmore.Text = "<br />";
				}
				if( xbv.Can_Smilie )
				{
					c_usesmilie.Checked = true;
				}
				else
				{
					c_usesmilie.Checked = false;
					c_usesmilie.Text = "<b>(禁用)</b>" + c_usesmilie.Text;
				}
				if( xbv.Can_Emote )
				{
					c_useemote.Checked = true;
				}
				else
				{
					c_useemote.Checked = false;
					c_useemote.Text = "<b>(禁用)</b>" + c_useemote.Text;
				}
				if( !xbv.Can_EmailTell || !var.ng_opensendmail)
				{
					emailtell.Text = "<b>(禁用)</b>" + emailtell.Text;
				}
				if( !xbv.Can_MsgTell )
				{
					msgtell.Text = "<b>(禁用)</b>" + msgtell.Text;
				}
				if(!var.ng_disabletext)
					showsignature.Checked = true;
				else
				{
					showsignature.Checked = false;
					showsignature.Text = "<b>(禁用)</b>" + showsignature.Text;
				}	
				// Without the cookie the site default decides. With it, only the exact text "True"
				// selects the fuller mode, matching what newtmodeshow_Click writes.
				if( Request.Cookies["ng_config"] == null)
				{
					if( var.ng_newtmodehigh)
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
					if( Request.Cookies["ng_config"].Values["newtmodehigh"] == "True" )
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
				foreach(string pic in var.ng_smilielist)
				{
					mys.Items.Add( new ListItem("<img src=\"../images/posticons/" + pic + "\" border=\"0\" style=\"" + var.ng_emotestyle + "\" /></label> <label>", pic));
				}
				// Setting SelectedIndex on an empty list would throw, so it is left unset when
				// there are no smilies.
				if( var.ng_smilielist.Count != 0)
				{
					mys.SelectedIndex = 0;
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.submitok.Click += new System.EventHandler(this.submitok_Click);
			this.newtmodeshow.Click += new System.EventHandler(this.newtmodeshow_Click);
			this.EnableViewState = true;
		}
		#endregion

		/// <summary>
		/// Each failed check calls redir, which transfers away and ends the request, so later steps
		/// rely on earlier ones having passed. Preview returns before any database write.
		/// </summary>
		private void submitok_Click(object sender, System.EventArgs e)
		{
			bool bispreview = previewfirst.Items[0].Selected;
			bool guestcan = bic.CheckGuestCan(bi.BoardType);
			string n = username.Text.Trim();
			string mystr = bic.CheckUserName(n , guestcan);
			if( mystr != "" ) redir( mystr , bispreview );
			string p = userpassword.Text.Trim();
			// A logged-in user may leave the password blank. The session password is used instead,
			// and with an unchanged name the lookup below is skipped.
			if (p == "" && logined) p = info.PassWord;
			mystr = bic.CheckPassWord(p , guestcan);
			if( mystr != "" ) redir( mystr , bispreview );
			string t = inng_title.Text.Trim().Replace("\r","").Replace("\n","");
			string posttext = inpost.Text.Trim();
			// Full-width spaces are removed as well, so a title of only such spaces counts as
			// empty.
			if( t.Replace("　","") == "")
			{
				redir( "帖子的标题不能为空" , bispreview );
			}
			if( bic.GetLength(t) > 80)
			{
				redir( "帖子的标题的长度不能超过40个汉字" , bispreview );
			}
			string ptext;
			int pmore;
			if(ispoll)
			{
				if (canselectmore.Checked)
				{
					// Values below 1 become 1. The value is capped later at the number of options.
					pmore = int.Parse(selectmoremax.SelectedItem.Value);
					if(pmore < 1)
						pmore = 1;
				}
				else
					pmore = 1;
				ptext = polltext.Text.Trim();
				int count=0;
				// Each non-blank line becomes "text\t0\t,\r\n", with tabs stripped from the text
				// since tab separates the fields. Lines "A", "", "B" give "A\t0\t,\r\nB\t0\t,\r\n"
				// and count 2. Lines past Can_PollCount are dropped.
				string[] plist = ptext.Replace("\r","").Split('\n');
				ptext = "";
				foreach(string str2 in plist)
				{
					if( str2.Trim() != "")
					{
						count++;
						if( count > xbv.Can_PollCount )
						{
							break;
						}
						ptext += str2.Replace("\t","") + "\t0\t,\r\n";
					}
				}
				if( count<2 )
				{
					redir( "投票项目至少需要两个" , bispreview );
				}
				// A poll with 3 options and 5 allowed choices stores 3.
				if( pmore > count )
				{
					pmore = count;
				}
			}
			else
			{
				ptext="";
				pmore=0;
				if(posttext=="")
				{
					redir( "帖子内容不能为空" , bispreview );
				}
			}
			string[] disablewords = xbv.DisableWord.Split(',');
			foreach(string disableword in disablewords)
			{
				// Empty entries from a blank list or a trailing comma are skipped, since
				// IndexOf("") returns 0 and would reject every post.
				if(disableword != "")
				{
					if( t.IndexOf( disableword ) != -1 )
					{
						redir( "帖子的标题包含有禁止使用的字符，请检查您输入的内容" , bispreview );
					}
					if( posttext != "" && posttext.IndexOf(disableword) != -1 )
					{
						redir( "帖子的内容包含有禁止使用的字符，请检查您输入的内容" , bispreview );
					}
				}
			}	
			string uemail = "";
			OleDbConnection myconn = new OleDbConnection( var.ng_conn );
			myconn.Open();
			OleDbCommand mycomm = new OleDbCommand();
			mycomm.Connection = myconn;
			// The guest name skips the user lookup and has no email for notification.
			if( n == "访客" )
			{
				uemail = "";
			}
			else 
			{
				// After a match the stored name replaces n, so its spelling is what gets saved.
				if( !logined || n != info.UserName || p != info.PassWord)
				{
					mycomm.CommandText = "select [username],[userpassword],[email],[ipaddress] from [ng_user] where [username]=?";
					mycomm.Parameters.Add( new OleDbParameter("username" , OleDbType.VarWChar , 12 , "username") );
					mycomm.Parameters["username"].Value = n;
				
					OleDbDataReader dr = mycomm.ExecuteReader();
					if( dr.Read() )
					{
						if( bic.encodePWD( p , dr["ipaddress"].ToString() ) == dr["userpassword"].ToString() )
						{
							n = dr["username"].ToString();
							uemail = dr["email"].ToString();
							dr.Close();
							mycomm.Parameters.Clear();
						}
						else
						{
							dr.Close();
							myconn.Close();
							myconn.Dispose();
							redir("您的密码不正确" , bispreview );
						}
					}
					else
					{
						dr.Close();
						myconn.Close();
						myconn.Dispose();
						redir( "您填写的用户名不存在" , bispreview );
					}
				}
				else
				{
					uemail = info.Email;
				}
			}		
			if( !bic.CanPostNew( n ) )
			{
				myconn.Close();
				myconn.Dispose();
				redir( "您已经被禁止发表帖子" , bispreview );
			}
			myheader.user = n;
			switch( bi.BoardType )
			{
				case "评论论坛":
					// Grade 3 and above, or grade 2 listed in bi.Manager, may start topics here.
					// Lists are comma-wrapped so only whole names match.
					if( myheader.headgrade<3 && !(myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + n.ToLower() + ",") != -1) )
					{
						myconn.Close();
						myconn.Dispose();
						redir("在此论坛中新的主题只能由坛主、版主发表！普通用户只可以跟贴" , bispreview );
					}
					break;
				case "保密论坛":
					if( myheader.headgrade<3 )
					{
						if( myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + n.ToLower() + ",") != -1 )
						{}
						else
						{
							if( ("," + bi.RightUser.ToLower() + ",").IndexOf("," + n.ToLower() + ",") != -1 || info.PassForum.IndexOf("|" + forum + "|") != -1 )
							{
							}
							else
							{
								myconn.Close();
								myconn.Dispose();			
								Server.Transfer("LoginSafe.aspx?forum=" + forum );
							}
						}
						
					}
					break;
				case "认证论坛":
					if( myheader.headgrade<3 && !(myheader.headgrade == 2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + n.ToLower() + ",") != -1) )
					{
						if( ("," + bi.RightUser.ToLower() + ",").IndexOf("," + n.ToLower() + ",") == -1 )
						{
							myconn.Close();
							myconn.Dispose();
							redir("在此论坛中新的主题和贴子回复只能由坛主、版主、认证用户发表" , bispreview );
						}
					}
					break;
				case "精华论坛":
					if( myheader.headgrade<2 )
					{
						myconn.Close();
						myconn.Dispose();
						redir( "在此论坛中新的主题和贴子回复只能由坛主、版主发表" , bispreview );
					}
					break;
				default:
					break;
			}
			
			string ftype = "";
			string fname = "";
			HttpPostedFile myFile = upfile.PostedFile;	
			if( xbv.Can_UpFileSize != 0 && !ispoll)
			{			
				int upsize = myFile.ContentLength;
				if( upsize != 0)
				{
					fname = myFile.FileName;
					// Without a dot, LastIndexOf gives -1 and the whole name is taken, so ftype
					// equals fname and "readme" is rejected.
					ftype = fname.Substring( fname.LastIndexOf(".") + 1);
					if( fname == ftype)
					{
						myconn.Close();
						myconn.Dispose();
						redir( "上传的文件必须有扩展名" , bispreview );
					}
					// Commas are removed so the extension cannot span two entries of the
					// comma-wrapped type list.
					ftype = ftype.Replace(",","").ToLower();
					if( ("," + xbv.Can_UpFileTypes.ToLower() + ",").IndexOf("," + ftype.ToLower() + ",") == -1 )
					{
						myconn.Close();
						myconn.Dispose();
						redir( "本分论坛不允许上传该类型的文件" , bispreview );
					}
					// Integer division rounds down. With a 100 KB limit, 103423 bytes give 100 and
					// pass, while 103424 give 101 and fail.
					if( upsize/1024 > xbv.Can_UpFileSize )
					{
						myconn.Close();
						myconn.Dispose();
						redir( "本分论坛上传的文件不能超过" + xbv.Can_UpFileSize + "KB" , bispreview );
					}
					// The topic id and extension are appended after the insert, e.g. id 57 and
					// "jpg" add "57.jpg".
					fname = bic.GetRanFileName();
				}
			}
			else if(ispoll)
			{
				// For a poll, upfileendname carries the viewafterpoll flag as "True" or "False"
				// instead of an extension.
				ftype = viewafterpoll.Checked.ToString();
			}

			var.BoardInfo xbi;
			xbi = (var.BoardInfo) var.ng_boardlist[forum];
			// Rejects a topic whose title and writer both match the board's last post.
			if( t == xbi.LastPost_Topic && n == xbi.LastPost_UserName )
			{
				myconn.Close();
				myconn.Dispose();
				redir( "为防止灌水，禁止连续发表相同标题的帖子" , bispreview );
			}
			if(bispreview)
			{
				myconn.Close();
				myconn.Dispose();
				bic.Is_Sign = false;
				bic.Reed = true;
				
				// Each preview option needs both the board setting and the user's checkbox.
				if( xbv.Can_Html && c_usehtml.Checked)
				{
					bic.Can_Html = true;
				}
				else
				{
					bic.Can_Html = false;
				}
				if( xbv.Can_NG && c_useng.Checked)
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
				if(	xbv.Can_Emote && c_useemote.Checked)
				{
					bic.Can_Emote = true;
					bic.Can_Emote_Count = xbv.Can_Emote_Count;
				}
				else
				{
					bic.Can_Emote = false;
				}
				if( xbv.Can_Smilie && c_usesmilie.Checked )
				{
					bic.Can_Smilie = true;
				}
				else
				{
					bic.Can_Smilie = false;
				}
				bic.QuoteCssClass = 1;
				if(ispoll)
				{
					// pmore 1 gives radio buttons, and more than 1 gives checkboxes.
					string pabc = pmore == 1 ? "radio" : "checkbox";
					string[] pa = ptext.Replace("\r","").Split('\n');
					string pao = "";
					int pai = 0;
					// Split leaves an empty last entry after the final "\r\n". It is skipped, but
					// pai still counts, so ids stay unique.
					foreach(string pas in pa)
					{
						if( pas != "" )
						{
							string[] pap = pas.Split('\t');
							pao = pao + "<input type=\"" + pabc + "\" name=\"mypoll\" id=\"mypoll" + pai + "\" value=\"\" />&nbsp;" + "<label for=\"mypoll" + pai + "\">" + pap[0] + "</label><br />";
						}
						pai++;
					}
					ReTopic.InnerHtml = "<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\"><table align=\"center\" border=\"0\" cellpadding=\"6\" cellspacing=\"1\" class=\"i_table\" style=\"width: 95%; TABLE-LAYOUT: fixed\"><tr><form onsubmit=\"return false\"><td class=\"i_topic_color2\" id=\"viewpoll\" style=\"WORD-WRAP: break-word\">"
													+ pao
													+ "<hr class=\"i_topic_hr\" /><div align=\"center\"><input type=\"button\" value=\"参加投票\" language=\"javascript\" onclick=\"alert('这是预览，不能投票！')\" /> <input type=\"reset\" value=\"重新选择\"></div></td></form></tr></table>"
											+ (posttext == "" ? "" : bic.Code_Format(posttext))
											+ "</td></tr></table>";
				}
				else
				{
					ReTopic.InnerHtml = "<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + addfile(myFile.FileName) + bic.Code_Format(posttext) + "</td></tr></table>";
				}
			}
			else 
			{	
				DateTime dt = DateTime.Now;
				// OleDb binds ? by position, so the parameters below must be added in the same
				// column order.
				mycomm.CommandText = "insert into [ng_topic]([emaillist], [forumid], [hits], [isdeleted], [isgood], [islock], [lastposter], [lastposttext], [lastposttime], [msglist], [myface], [polltext], [pollmore], [pollnum], [relist], [renum], [sorttime], [ng_title], [upfileendname], [writer], [writetime]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
				mycomm.Parameters.Add( new OleDbParameter("emaillist" , OleDbType.VarWChar , 0 , "emaillist" ));
				mycomm.Parameters.Add( new OleDbParameter("forumid" , OleDbType.Integer, 0 , ParameterDirection.Input , false , 10 ,0, "forumid", DataRowVersion.Current, null ));
				mycomm.Parameters.Add( new OleDbParameter("hits" , OleDbType.Integer, 0 , ParameterDirection.Input, false , 10 ,0, "hits", DataRowVersion.Current, null ));
				mycomm.Parameters.Add( new OleDbParameter("isdeleted" , OleDbType.Boolean, 2 , "isdeleted" ));
				mycomm.Parameters.Add( new OleDbParameter("isgood" , OleDbType.Boolean, 2 , "isgood"));
				mycomm.Parameters.Add( new OleDbParameter("islock" , OleDbType.Boolean, 2 , "islock") );
				mycomm.Parameters.Add( new OleDbParameter("lastposter" , OleDbType.VarWChar, 12, "lastposter")  );
				mycomm.Parameters.Add( new OleDbParameter("lastposttext" , OleDbType.VarWChar, 50 , "lastposttext")  );
				mycomm.Parameters.Add( new OleDbParameter("lastposttime" , OleDbType.VarWChar, 20 , "lastposttime") );
				mycomm.Parameters.Add( new OleDbParameter("msglist" , OleDbType.VarWChar, 0 , "msglist") );
				mycomm.Parameters.Add( new OleDbParameter("myface" , OleDbType.VarWChar, 50, "myface") );
				mycomm.Parameters.Add( new OleDbParameter("polltext" , OleDbType.VarWChar, 0 , "polltext" ));
				mycomm.Parameters.Add( new OleDbParameter("pollmore" , OleDbType.Integer , 0 ,  ParameterDirection.Input, false , 10 ,0, "pollmore", DataRowVersion.Current, null ));
				mycomm.Parameters.Add( new OleDbParameter("pollnum" , OleDbType.Integer , 0 ,  ParameterDirection.Input, false , 10 ,0, "pollnum", DataRowVersion.Current, null ));
				mycomm.Parameters.Add( new OleDbParameter("relist" , OleDbType.VarWChar, 0 , "relist" ));
				mycomm.Parameters.Add( new OleDbParameter("renum" , OleDbType.Integer , 0 ,  ParameterDirection.Input, false , 10 ,0, "renum", DataRowVersion.Current, null ));
				mycomm.Parameters.Add( new OleDbParameter("sorttime" , OleDbType.VarWChar, 20 , "sorttime" ));
				mycomm.Parameters.Add( new OleDbParameter("ng_title" , OleDbType.VarWChar, 255 , "ng_title" ));
				mycomm.Parameters.Add( new OleDbParameter("upfileendname" , OleDbType.VarWChar, 10 , "upfileendname"));
				mycomm.Parameters.Add( new OleDbParameter("writer" , OleDbType.VarWChar, 12 , "writer" ));
				mycomm.Parameters.Add( new OleDbParameter("writetime" , OleDbType.VarWChar, 20 , "writetime"));
				// Lists are comma-wrapped so whole entries can be matched with ",x,". A lone ","
				// is the empty list.
				if( emailtell.Checked && uemail != "")
				{
					mycomm.Parameters["emaillist"].Value = "," + uemail +",";
				}
				else
				{
					mycomm.Parameters["emaillist"].Value = ",";
				}
				mycomm.Parameters["forumid"].Value = forum;
				mycomm.Parameters["hits"].Value = 1;
				mycomm.Parameters["isdeleted"].Value = false;
				mycomm.Parameters["isgood"].Value = false;
				mycomm.Parameters["islock"].Value = false;
				mycomm.Parameters["lastposter"].Value = "";
				mycomm.Parameters["lastposttext"].Value = bic.GetLastPostText(posttext);
				mycomm.Parameters["lastposttime"].Value = dt;
				if( msgtell.Checked && n != "访客" )
				{
					mycomm.Parameters["msglist"].Value = "," + n + ",";
				}
				else
				{
					mycomm.Parameters["msglist"].Value = ",";
				}
				// "*" is removed from the topic's icon value, while the first post row below
				// stores "*" itself.
				mycomm.Parameters["myface"].Value = Server.HtmlEncode( mys.SelectedValue.Trim().Replace("*","") );
				mycomm.Parameters["polltext"].Value = ptext;
				mycomm.Parameters["pollmore"].Value = pmore;
				mycomm.Parameters["pollnum"].Value = 0;
				mycomm.Parameters["relist"].Value = ",";
				mycomm.Parameters["renum"].Value = 0;
				// Fixed-width digits make sorttime sort as text in time order. 13:05:09 gives
				// "130509" after the date, followed by the FormatMillSec part.
				string sorttime = dt.ToString("yyyyMMddHHmmss") + bic.FormatMillSec(dt.Millisecond) ;
				mycomm.Parameters["sorttime"].Value = sorttime;
				mycomm.Parameters["ng_title"].Value = t;
				mycomm.Parameters["upfileendname"].Value = ftype;
				mycomm.Parameters["writer"].Value = n;
				mycomm.Parameters["writetime"].Value = dt;
				if( mycomm.ExecuteNonQuery() != 1)
				{
					myconn.Close();
					myconn.Dispose();
					Server.Transfer( "Errors.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum=" + forum );
				}
				mycomm.Parameters.Clear();

				// The insert returns no id, so the new row is found again by forum, writer, time,
				// sorttime and title. If nothing matches, ExecuteScalar returns null and the cast
				// throws.
				mycomm.CommandText = "select [id] from [ng_topic] where [forumid]=" + forum + " and [writer]=? and [writetime]=? and [sorttime]='" + sorttime + "' and [ng_title]=?";
				mycomm.Parameters.Add( new OleDbParameter("writer" , OleDbType.VarWChar, 20, "writer") );
				mycomm.Parameters.Add( new OleDbParameter("writetime" , OleDbType.VarWChar, 20 , "writetime") );
				mycomm.Parameters.Add( new OleDbParameter("ng_title" , OleDbType.VarWChar, 255 , "ng_title") );
				mycomm.Parameters["writer"].Value = n;
				mycomm.Parameters["writetime"].Value = dt;
				mycomm.Parameters["ng_title"].Value = t;
				int rtid = (int)mycomm.ExecuteScalar();
				mycomm.Parameters.Clear();
				// Only an accepted upload sets fname, so it stays "" otherwise and no file is
				// written.
				if(fname != "")
				{
					fname = fname + rtid.ToString() + "." + ftype;
				}
				string ipadress = Request.UserHostAddress;
				mycomm.CommandText = "insert into [ng_post]([ng_title], [upfilename], [forumid], [ip], [myface], [parentid], [signflag], [ng_subject], [useemote], [usehtml], [useng], [usesmilie], [writer], [writetime]) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
				mycomm.Parameters.Add( new OleDbParameter("ng_title" , OleDbType.VarWChar, 255 , "ng_title"));
				mycomm.Parameters.Add( new OleDbParameter("upfilename" , OleDbType.VarWChar, 255 , "upfilename"));
				mycomm.Parameters.Add( new OleDbParameter("forumid" , OleDbType.Integer , 0 , ParameterDirection.Input , false , 10 , 0 , "forumid" , DataRowVersion.Current , null ));
				mycomm.Parameters.Add( new OleDbParameter("ip" , OleDbType.VarWChar, 20 , "ip") );
				mycomm.Parameters.Add( new OleDbParameter("myface" , OleDbType.VarWChar, 50 , "myface"));
				mycomm.Parameters.Add( new OleDbParameter("parentid" , OleDbType.Integer , 0 , ParameterDirection.Input , false , 10 , 0 , "parentid" , DataRowVersion.Current , null ));
				mycomm.Parameters.Add( new OleDbParameter("signflag" , OleDbType.Boolean, 2 , "signflag") );
				mycomm.Parameters.Add( new OleDbParameter("ng_subject" , OleDbType.VarWChar, 0 , "ng_subject"));
				mycomm.Parameters.Add( new OleDbParameter("useemote" , OleDbType.Boolean , 2 , "useemote"));
				mycomm.Parameters.Add( new OleDbParameter("usehtml" , OleDbType.Boolean, 2 , "usehtml") );
				mycomm.Parameters.Add( new OleDbParameter("useng" , OleDbType.Boolean, 2 , "useng"));
				mycomm.Parameters.Add( new OleDbParameter("usesmilie" , OleDbType.Boolean, 2 , "usesmilie") );
				mycomm.Parameters.Add( new OleDbParameter("writer" , OleDbType.VarWChar, 12 , "writer")  );
				mycomm.Parameters.Add( new OleDbParameter("writetime" , OleDbType.VarWChar, 20, "writetime"));
				mycomm.Parameters["ng_title"].Value = t;
				mycomm.Parameters["upfilename"].Value = fname;
				mycomm.Parameters["forumid"].Value = forum;
				mycomm.Parameters["ip"].Value = ipadress;
				mycomm.Parameters["myface"].Value = "*";
				mycomm.Parameters["parentid"].Value = rtid;
				mycomm.Parameters["signflag"].Value = showsignature.Checked;
				mycomm.Parameters["ng_subject"].Value = posttext;
				mycomm.Parameters["useemote"].Value = c_useemote.Checked;
				mycomm.Parameters["usehtml"].Value = c_usehtml.Checked;
				mycomm.Parameters["useng"].Value = c_useng.Checked;
				mycomm.Parameters["usesmilie"].Value = c_usesmilie.Checked;
				mycomm.Parameters["writer"].Value = n;
				mycomm.Parameters["writetime"].Value= dt;
				if( mycomm.ExecuteNonQuery() != 1)
				{
					myconn.Close();
					myconn.Dispose();
					Server.Transfer( "Errors.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum=" + forum );
				}
				mycomm.Parameters.Clear();
				// Board info is shared by all requests. The entry is re-read and updated inside
				// the lock so concurrent posts do not lose a count, then stored back.
				lock(typeof(var))
				{
					xbi = (var.BoardInfo) var.ng_boardlist[forum];
					xbi.Topic_T = xbi.Topic_T + 1;
					xbi.LastPost_Topic = t;
					xbi.LastPost_UserName = n;
					xbi.LastPost_Url = "topic=" + rtid + "&topicpage=1" + "#f1";
					xbi.LastPost_Time = dt;
					var.ng_boardlist[ forum ] = xbi;

					var.ng_topic_tnum++;
				}
				// Guests have no user row, so no score or counts are added.
				if( n != "访客")
				{
					var.UserValue myuservalue =	(var.UserValue) var.ng_uservalue["newtopic"] ;
					// The amounts come from the "newtopic" entry of ng_uservalue.
					mycomm.CommandText = "update [ng_user] set [mymoney]=[mymoney]+" + myuservalue.money
						+ ",[addjy]=[addjy]+" + myuservalue.jy
						+ ",[meili]=[meili]+" + myuservalue.ml
						+ ",[topicnum]=[topicnum]+1,[postnum]=[postnum]+1,[lastpostdate]=?,[lastposttopic]=? where [username]=?";
					mycomm.Parameters.Add( new OleDbParameter("lastpostdate" , OleDbType.VarWChar, 20 , "lastpostdate")  );
					mycomm.Parameters.Add( new OleDbParameter("lastposttopic" , OleDbType.VarWChar, 255, "lastposttopic")  );
					mycomm.Parameters.Add( new OleDbParameter("username" , OleDbType.VarWChar, 12 , "username") );
					mycomm.Parameters["lastpostdate"].Value = dt;
					mycomm.Parameters["lastposttopic"].Value ="<a target=\"_blank\" href=\"Topics.aspx?forum=" + forum + "&topic=" + rtid + "&topicpage=1#f1\">" + Server.HtmlEncode(t).Replace(" ","&nbsp;") + "</a>";	
					mycomm.Parameters["username"].Value = n;
					mycomm.ExecuteNonQuery();
					myheader.MsgConn = myconn;
				}
				myconn.Close();
				myconn.Dispose();	
				// The file is written after the database work. A failed upload only adds a note,
				// and the topic stays.
				if( fname != "" )
				{
					if(!Directory.Exists(var.ng_apppath + var.ng_uptop + forum + "\\") )
					{
						Directory.CreateDirectory(var.ng_apppath + var.ng_uptop + forum + "\\");
					}
					if(!bic.UpLoadFile( myFile , var.ng_apppath + var.ng_uptop + forum + "\\" + fname) )
					{
						topic_info.Text = "<li>提示：文件上传失败</li>";
					}
				}
				Table1.Visible = false;
				Table2.Visible = true;
				addokname.Text = n;
				newtopiclink.NavigateUrl = "Topics.aspx?forum=" + forum + "&topic=" + rtid;
				backforumlink.NavigateUrl = "Forums.aspx?forum=" + forum;
			}				
		}
		/// <summary>
		/// The mode is toggled by the button's current text and kept in a cookie that Page_Load
		/// reads on later visits.
		/// </summary>
		private void newtmodeshow_Click(object sender, System.EventArgs e)
		{
			if( newtmodeshow.Text == "高级模式")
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
			// Page_Load sets the header user only on first load, so it is set again for this
			// postback.
			myheader.user = logined ? info.UserName : "访客";
			myheader.CheckMsg();
		}
		/// <summary>
		/// Image extensions are shown inline and others as a download link. An extension missing
		/// from the comma-wrapped ng_findicon list gets the "unknow" icon.
		/// </summary>
		private string addfile(string addfile)
		{
			if( addfile != "")
			{
				string fname = addfile.Substring( addfile.LastIndexOf(".") + 1).ToLower();
				if( fname=="gif" || fname=="jpg" || fname=="jpeg" || fname=="bmp" || fname=="png")
				{
					return "<img ipop=\"此主题有一个“" + fname + "”格式的图片\" src=\"images/icon/" + (var.ng_findicon.IndexOf("," + fname + ",") != -1 ? fname : "unknow") + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> 此主题相关图片如下：<br /><a href=\"" + addfile + "\" target=\"_blank\"><img ipop=\"开新窗口浏览\" src=\"" + addfile + "\" border=\"0\" onload=\"javascript:if(this.width>screen.width-250){this.width=screen.width-250}\" /></a>";
				}
				else
				{
					return "<img ipop=\"此主题有一个“" + fname + "”格式的附件\" src=\"images/icon/" + (var.ng_findicon.IndexOf("," + fname + ",") != -1 ? fname : "unknow") + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> <a href=\"" + addfile + "\" target=\"_blank\">此主题有一个“" + fname + "”格式的附件，点击此处下载</a>";
				}
			}
			else
				return "";
		}
		/// <summary>
		/// The two targets differ only by p=false, which preview failures add.
		/// </summary>
		private void redir( string msg , bool ispreview)
		{
			if(ispreview)
				Server.Transfer( "Errors.aspx?p=false&v=发表新帖&msg=" + msg + "&forum=" + forum );
			else
				Server.Transfer("Errors.aspx?v=发表新帖&msg=" + msg + "&forum=" + forum);
		}
		private void showemoteimg()
		{
			if( xbv.Can_Emote )
			{
				// The emote images are built once, and the Literal keeps its Text across postbacks
				// through view state.
				if( this.ViewState["loaded"] == null )
				{
					string emotelist = "";
					ArrayList mylist = var.ng_emotelist;
					foreach(string emotename in mylist)
					{
						emotelist = emotelist + " <img language=\"javascript\" onclick=\"emote('" + emotename + "')\" style=\"CURSOR: hand\" src=\"../images/emot/" + emotename + ".gif\" border=\"0\" />";
					}
					eimgs.Text = emotelist;
					this.ViewState["loaded"] = "ok";
				}
			}
			else
			{
				Table1.Rows[8].Visible = false;
			}
		}
	}
}
