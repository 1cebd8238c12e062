using System;
using System.Collections;
using System.Data.OleDb;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace bbs
{
	/// <summary>
	/// Edit page for one post of a topic, chosen by the forum, topic and reid query values. Editing
	/// the topic's first post also updates the topic row.
	/// </summary>
	public class TopicEdit : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm TopicHtml;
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
		private @var.UserInfo info;
		private @var.BoardInfo bi;
		private @var.BoardVar xbv;
		protected System.Web.UI.WebControls.Literal addokname;
		protected System.Web.UI.WebControls.HyperLink newtopiclink;
		protected System.Web.UI.WebControls.HyperLink backforumlink;
		protected System.Web.UI.WebControls.Table Table2;
		private int forum;
		private int topic;
		private int reid;
		protected System.Web.UI.WebControls.Literal c_usengmore;
		protected System.Web.UI.WebControls.Literal topic_info;
		protected System.Web.UI.WebControls.Literal eimgs;
		protected System.Web.UI.WebControls.RadioButtonList previewfirst;
		protected System.Web.UI.WebControls.CheckBox canselectmore;
		protected System.Web.UI.WebControls.CheckBox viewafterpoll;
		protected System.Web.UI.WebControls.DropDownList selectmoremax;
		protected System.Web.UI.WebControls.Label upedname;

		inc bic=new inc();


		/// <summary>
		/// 显示页面
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{

			//参数检测
			forum=int.Parse(Request.QueryString["forum"].Trim());
			// Server.Transfer ends the current request, so no code after a failed check runs. This
			// is why each error path closes its reader and connection first.
			if(@var.ng_boardlist.ContainsKey(forum)==false) Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
			if(Session["Board"]==null) Server.Transfer("Errors.aspx?v=修改资料&msg=您必须先登录才能编辑帖子&forum="+forum);

			//获取页码和帖子及回复帖子的编号
			topic=int.Parse(Request.QueryString["topic"].Trim());
			reid=int.Parse(Request.QueryString["reid"].Trim());
			string forumpage=Request.QueryString["forumpage"];
			// A non-numeric page number throws instead of being passed on.
			if(forumpage==null || forumpage=="") forumpage="1"; else forumpage=int.Parse(forumpage).ToString();


			//获取论坛配置信息

			bi=(@var.BoardInfo) @var.ng_boardlist[forum];
			// Boards with their own settings use them, and all other boards use the system
			// defaults.
			if(bi.NewVar) xbv=(@var.BoardVar)@var.ng_boardvar[forum];
			else xbv=@var.systemvar;

			//设置头部信息

			myheader.forum=forum;
			myheader.logourl=bi.Logo;
			myheader.logolink="Forums.aspx?forum="+forum;
			myheader.info=bi.BoardName + "|Forums.aspx?forum=" + forum + "|" + forumpage;
			myheader.moreinfo="编辑帖子";
			myheader.ads=bi.Ads_Header;

			//设置尾部信息

			myfooter.ads=bi.Ads_Footer;



			//获取用户
			info=(@var.UserInfo)Session["Board"];




			// The form is filled only on first load. Postbacks rely on view state, including
			// "ist", "uf" and "loaded".
			if(!this.Page.IsPostBack==true)
			{


				myheader.user=info.UserName;

				username.Text=info.UserName;


				/*
				 * 读取帖子
				 * */

				OleDbConnection conn=new OleDbConnection(@var.ng_conn);
				conn.Open();
				OleDbCommand cmd=new OleDbCommand("select [msglist], [emaillist], [myface], [polltext], [pollmore], [pollnum], [relist], [ng_title], [upfileendname], [writer] from [ng_topic] where [forumid]="+forum+" and [id]="+topic,conn);
				OleDbDataReader odr=cmd.ExecuteReader();
				if(!odr.Read())
				{
					odr.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=编辑帖子&msg=此帖子不存在，可能已经被删除&forum="+forum);
				}
				string thisface=odr["myface"].ToString();


				string ng_title=odr["ng_title"].ToString();
				string nohtml_ng_title=Server.HtmlEncode(ng_title).Replace(" ","&nbsp;");
				int pollmore = (int)odr["pollmore"];
				bool pollshow;
				if(pollmore!=0) 
				{
					// For a poll topic the upfileendname column holds the "view results after
					// voting" flag as "True" or "False", not a file extension. Any other text
					// there makes bool.Parse throw.
					pollshow=bool.Parse(odr["upfileendname"].ToString());
				}
				else 
				{
					pollshow=false;
				}

				string[] lines=(odr["polltext"].ToString().Replace("\r","")).Split('\n');

				// Member lists are stored as ",a,b,". Wrapping the name in commas keeps "ab" from
				// matching inside "abc".
				emailtell.Checked=(odr["emaillist"].ToString().IndexOf("," + info.Email + ",")!=-1);

				string msglist=odr["msglist"].ToString();


				odr.Close();


				// Poll rows are tab-separated, and only the first field, the option text, is
				// shown. The box is disabled so the options cannot be changed on edit.
				string polltext="";
				foreach(string line in lines)
					if(line!="")
					{
						string[] thisline=line.Split('\t');
						polltext += thisline[0] + "\r";
					}

				this.polltext.Text=polltext;
				this.polltext.Enabled = false;





				//读取跟贴
				cmd.CommandText="select * from [ng_post] where [forumid]="+forum+" and [parentid]="+topic+" and [id]="+reid;
				odr=cmd.ExecuteReader();

				if(!odr.Read())
				{
					odr.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=编辑帖子&msg=此帖子不存在，可能已经被删除&forum="+forum);
				}

				// The writer may edit their own post, and a headgrade of 3 or more may edit any
				// post. Grade 2 may edit only when the user name is in the board's comma-separated
				// Manager list, and every other grade is refused.
				if(  odr["writer"].ToString()!=info.UserName && myheader.headgrade < 3)
				{
					if(myheader.headgrade !=2  ||  (","+bi.Manager+",").IndexOf( "," + info.UserName +"," )==-1)
					{
						odr.Close();
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=编辑帖子&msg=您没有编辑帖子的权限&forum="+forum);
					}
				}



				msgtell.Checked=(msglist.IndexOf("," + odr["writer"] + ","))!=-1;


				// A myface of "*" marks this post as the topic's own first post. Its real face is
				// kept in ng_topic.myface, so the title and poll settings come from the topic row.
				if(odr["myface"].ToString()=="*")
				{
					inng_title.Text=ng_title;

					ViewState["ist"] = true;
					switch(bi.BoardType)
					{
						case "开放论坛": this.whocanadd.Text += "任何人均可以发表和回复主题，未注册用户发贴密码请留空！"; break;
						case "评论论坛": this.whocanadd.Text += "在此论坛中新的主题只能由坛主、版主发表！普通用户只可以跟贴！"; break;
						case "保密论坛": this.whocanadd.Text += "在此论坛中新的主题只能由坛主、版主、认证用户和拥有访问密码的用户发表！"; break;
						case "认证论坛": this.whocanadd.Text += "在此论坛中新的主题只能由坛主、版主、认证用户发表！"; break;
						case "精华论坛": this.whocanadd.Text += "在此论坛中新的主题和贴子回复只能由坛主、版主发表！"; break;
						default: this.whocanadd.Text += "所有注册用户均可以发表和回复主题！"; break;
					}


					if(pollmore==0)
					{
						// Rows are addressed by index: 5 is the upload row, 6 is the poll row and
						// 8 is the emote-image row. Reordering the table markup breaks these
						// lines.
						this.Table1.Rows[6].Visible = false;

						if(xbv.Can_UpFileSize==0) this.Table1.Rows[5].Visible = false; 
						else
						{
							this.Table1.Rows[5].Visible = true;
							this.upmax.Text=xbv.Can_UpFileSize.ToString();

							if(xbv.Can_UpFileTypes!="")
							{
								string[] anewtype=xbv.Can_UpFileTypes.Split(',');
								foreach(string temp in anewtype)
									this.canupfile.Items.Add(temp);
							}
						}
					}
					else
					{
						this.Table1.Rows[5].Visible = false; 
						this.Table1.Rows[6].Visible = true;

						this.pollmax.Text=xbv.Can_PollCount.ToString();
						this.canselectmore.Checked = (pollmore==1);
						this.canselectmore.Enabled = false;
						// The list holds only the current value, because poll settings cannot be
						// changed while editing.
						this.selectmoremax.Items.Add(pollmore.ToString());
						this.selectmoremax.Enabled = false;

						this.viewafterpoll.Checked = pollshow;
					}
				}
				else
				{
					inng_title.Text=odr["ng_title"].ToString();
					ViewState["ist"] = false;

					thisface=odr["myface"].ToString();

					this.Table1.Rows[6].Visible = false; 
					if(xbv.Can_UpFileSize==0) this.Table1.Rows[5].Visible = false; 
					else
					{
						this.Table1.Rows[5].Visible = true;

						this.upmax.Text=xbv.Can_UpFileSize.ToString();

						if(xbv.Can_UpFileTypes!="")
						{
							string[] anewtype=xbv.Can_UpFileTypes.Split(',');
							foreach(string temp in anewtype)
								this.canupfile.Items.Add(temp);
						}
					}

					this.whocanadd.Text="<b>主题标题：&nbsp;</b>" + nohtml_ng_title + "&nbsp;&nbsp;&nbsp;&nbsp;";

				}

				inpost.Text=odr["ng_subject"].ToString();
				this.c_usehtml.Checked=(bool)odr["usehtml"];
				this.c_useng.Checked=(bool)odr["useng"];
				this.c_usesmilie.Checked=(bool)odr["usesmilie"];
				this.c_useemote.Checked=(bool)odr["useemote"];
				showsignature.Checked=(bool)odr["signflag"];

				string myupfile=odr["upfilename"].ToString();
				if(myupfile!="") 
				{
					ViewState["uf"]=myupfile;
					upedname.Text="<br />(已上传附件，<a target=\"_blank\" href=\"" + @var.ng_uptop.Replace("\\","/") + forum + "/" + myupfile + "\" class=\"i_pluscolor\" style=\"font-weight:normal\">点击查看</a>，"+
						"<input type=\"checkbox\" id=\"cuico\" name=\"cuico\" value=\"on\" checked=\"checked\" /><label for=\"cuico\">继续使用</label>。但如果您上传了新的文件，将覆盖现有文件。)";
				}

				odr.Close();

				myheader.MsgConn=conn;

				conn.Close();
				conn.Dispose();

				//初始化表单
				this.Table2.Visible=false;

				this.eshowtime.Text = xbv.Can_Emote_Count.ToString();
				this.newtmodeshow.Attributes.Add("onclick","page_change()");

				// The "(禁用)" prefix only labels a feature as disabled. The preview below applies a
				// feature only when both the board allows it and the box is checked.
				if(!xbv.Can_Html) this.c_usehtml.Text = "<b>(禁用)</b>" + this.c_usehtml.Text; 
				if(xbv.Can_NG) this.c_usengmore.Text = "<div style=\"MARGIN-LEFT:21px\">贴图标签&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Img)+"<br>"+"Flash标签&nbsp;: "+bic.getdisabled(xbv.Can_NG_Flash)+"<br>"+"音乐标签&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Sound)+"<br>"+"媒体标签&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Media)+"<br>"+"文字大小&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Font)+"</div>";
					        else { this.c_useng.Text = "<b>(禁用)</b>" + this.c_useng.Text; this.c_usengmore.Text = "<br />"; }
				if(!xbv.Can_Smilie) this.c_usesmilie.Text = "<b>(禁用)</b>" + this.c_usesmilie.Text; 
				if(!xbv.Can_Emote) this.c_useemote.Text = "<b>(禁用)</b>" + this.c_useemote.Text;
				if(!xbv.Can_EmailTell || !@var.ng_opensendmail) this.emailtell.Text = "<b>(禁用)</b>" + this.emailtell.Text; 
				if(!xbv.Can_MsgTell) this.msgtell.Text= "<b>(禁用)</b>" + this.msgtell.Text;
				if(@var.ng_disabletext) this.showsignature.Text = "<b>(禁用)</b>" + this.showsignature.Text;

				HttpCookie mycookie = Request.Cookies["ng_config"];
				if(mycookie == null)
				{
					if(@var.ng_newtmodehigh)
					{
						this.newtmodeshow.Text = "简单模式";
						showemoteimg();
					}
					else 
					{
						this.newtmodeshow.Text = "高级模式";
						this.gj1.Visible = false;
						this.gj2.Visible = false;
						this.Table1.Rows[8].Visible = false;
					}
				}
				else if(mycookie.Values["newtmodehigh"]=="True")
				{
					this.newtmodeshow.Text = "简单模式";
					showemoteimg();
				}
				else 
				{
					this.newtmodeshow.Text = "高级模式";
					this.gj1.Visible = false;
					this.gj2.Visible = false;
					this.Table1.Rows[8].Visible = false;
				}

				foreach(string a_emote in @var.ng_smilielist)
					this.mys.Items.Add(new ListItem("<img src=\"../images/posticons/" + a_emote + "\" border=\"0\" style=\"" + @var.ng_emotestyle + "\" /></label> <label>",a_emote));

				// If the stored face is not in the list, a random face is picked; Next's upper
				// bound is exclusive. With an empty list, nothing is selected.
				ListItem select_emote = this.mys.Items.FindByValue(thisface);

				if(select_emote==null)
				{
					int smilie_count=@var.ng_smilielist.Count;
					if(smilie_count != 0)
					{
						Random random = new Random();
						this.mys.SelectedIndex = random.Next(0,smilie_count);
					}
				}
				else select_emote.Selected = true;

				// A skin that is not installed falls back to the default skin.
				string the_skin = @var.ng_skins.Contains(bi.Skin) ? bi.Skin : @var.ng_defaultskin;
				this.iecss.Text = "<link href=\"skin/" + Server.UrlEncode(the_skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
				this.ietitle.Text = bi.BoardName + " - 编辑帖子";

				bic.OnlineUp(false,info.UserName,"编辑<b>"+nohtml_ng_title+"</b>", forum, bi.BoardName);

			}
		}
	


		#region Web 窗体设计器生成的代码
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
			Page.EnableViewState=true;
		}
		#endregion



		#region 提交表单
		/// <summary>
		/// Validates the user and input, then either renders a preview or updates the post, the
		/// topic row and any attachment.
		/// </summary>
		private void submitok_Click(object sender, System.EventArgs e)
		{
			/*
			 * 基本参数设置
			 * */
			bool ispreview;
			if(this.previewfirst.Items[0].Selected) ispreview=true; else ispreview=false;

			bool guestCan = bic.CheckGuestCan(bi.BoardType);

			//获取用户名
			string username = this.username.Text.Trim();
			string username_check = bic.CheckUserName(username,guestCan);
			if(username_check!="") redir(username_check,ispreview);


			//获取密码
			string password = this.userpassword.Text.Trim();
			// A blank password falls back to the session's password. If the name is also
			// unchanged, the database check below is skipped.
			if(password=="") password=info.PassWord;
			string password_check = bic.CheckPassWord(password,guestCan);
			if(password_check!="") redir(password_check,ispreview);





			/*
			 * 获取帖子的资料
			 * */
        
			string ng_title=this.inng_title.Text.Trim().Replace("\r","").Replace("\n","");
			string ng_content=this.inpost.Text.Trim();

			//检测位置
			if ((ng_title.Replace("　","") == "")) 
				redir("帖子的标题不能为空",ispreview);
			
			// The limit of 80 is reported to the user as 40 Chinese characters.
			if(bic.GetLength(ng_title) > 80)
				redir("帖子的标题的长度不能超过40个汉字",ispreview);


			//检查禁止使用的词汇
			string[] disablewordarray=(xbv.DisableWord).Split(',');
			foreach(string disableword in disablewordarray)
				if(disableword!="")
				{
					if(ng_title.IndexOf(disableword)!=-1) redir("帖子的标题包含有一些禁止使用的字眼，请检查您输入的内容",ispreview);
					if(ng_content!="" && ng_content.IndexOf(disableword)!=-1) redir("帖子的内容包含有一些禁止使用的字眼，请检查您输入的内容",ispreview);
				}

			//连接数据库
			string mymail="";
			OleDbConnection conn=new OleDbConnection(@var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand();
			cmd.Connection=conn;
			if(username=="访客")
			{
				mymail="";
			}
			else 
			{
				// The database is queried only when the name or password differs from the session.
				// The entered password is encoded with the user's stored ipaddress value before it
				// is compared.
				if(username!=info.UserName || password!=info.PassWord)
				{
					cmd.CommandText="select [username],[userpassword],[email],[ipaddress] from [ng_user] where [username]=?";
					cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
					cmd.Parameters["username"].Value=username;
					OleDbDataReader myreader=cmd.ExecuteReader();
					if(myreader.Read())
					{
						string memail=myreader["email"].ToString();
						string mypassword=myreader["userpassword"].ToString();
						string mname=myreader["username"].ToString();
						string encodedpassword=bic.encodePWD(password,myreader["ipaddress"].ToString());

						if(mypassword!=encodedpassword)
						{
							myreader.Close();
							conn.Close();
							conn.Dispose();
							redir("您的密码不正确",ispreview);
						}
						else
						{
							// On success, the name as stored in the database replaces the typed
							// one for every later write.
							username=mname;
							mymail=memail;
							myreader.Close();
						}
					}
					else 
					{
						myreader.Close();
						conn.Close();
						conn.Dispose();
						redir("您填写的用户名不存在",ispreview);
					}
				}
				else
				{
					mymail=info.Email;
				}
			}





			//读取帖子内容
			cmd.CommandText="select * from [ng_topic] where [forumid]="+forum+" and [id]="+topic;
			OleDbDataReader tmainreader=cmd.ExecuteReader();
			if(!tmainreader.Read())
			{
				tmainreader.Close();
				conn.Close();
				conn.Dispose();
				redir("此帖子不存在，可能已经被删除",ispreview);
			}

			int pollmore = (int)tmainreader["pollmore"];
			bool havepoll;
			if(pollmore==0) havepoll=false; else havepoll=true;

			string emaillist = tmainreader["emaillist"].ToString();
			string msglist = tmainreader["msglist"].ToString();
			string fileendname = tmainreader["upfileendname"].ToString();
			string polltext = tmainreader["polltext"].ToString();
			bool isdeleted = (bool)tmainreader["isdeleted"];
			string topictitle = tmainreader["ng_title"].ToString();
			string topicface = tmainreader["myface"].ToString();

			tmainreader.Close();

			//检测投票是否存在问题
			bool istopic = (bool)ViewState["ist"];

			// The content may be empty only for the first post of a poll topic.
			if((!havepoll || !istopic) && ng_content=="")
			{
				conn.Close();
				conn.Dispose();
				redir("帖子的内容不能为空",ispreview);
			}

			//文件上传设置
			bool cupt = false;
			string upfiletype ="";
			string upfilename = "";
			string upfilenamenew = "";

			string cuico = this.Request.Form["cuico"];             //删除原有文件
			HttpPostedFile myfile = this.upfile.PostedFile;        //获取文件信息

			int myfilelength;
			// Poll topics, and boards whose size limit is 0, ignore any posted file. A length of 0
			// skips every upload check below.
			if(havepoll && istopic || xbv.Can_UpFileSize==0 ) myfilelength=0;		//如果投票则自动为0																  
			else myfilelength = myfile.ContentLength;	



			//如果用户上传文件，则检测合法性
			if(myfilelength!=0)
			{
				cupt=true;
				upfilename = myfile.FileName;
				upfiletype = upfilename.Substring(upfilename.LastIndexOf(".") + 1);
				// When there is no dot, LastIndexOf gives -1 and Substring(0) returns the whole
				// name. "readme" therefore equals its "type", which means it has no extension.
				if(upfilename == upfiletype) 
				{
					conn.Close();
					conn.Dispose();
					redir("上传的文件必须有扩展名",ispreview);
				}
				else
				{
					// Commas are removed so the type cannot span two entries of the comma-wrapped
					// allowed list.
					upfiletype = upfiletype.Replace(",","").ToLower();
					if(("," + xbv.Can_UpFileTypes + ",").IndexOf("," + upfiletype + ",")==-1)
					{
						conn.Close();
						conn.Dispose();
						redir("本分论坛不允许上传该类型的文件",ispreview);
					}
					else if ( (myfilelength/1024) > xbv.Can_UpFileSize )
					{
						conn.Close();
						conn.Dispose();
						redir("本分论坛上传的文件不能超过" + xbv.Can_UpFileSize +"KB",ispreview);
					}
					else
					{
						// The stored name is a random part, then the topic id, then the lowercased
						// extension.
						upfilename = bic.GetRanFileName() + topic + "." + upfiletype;
						upfilenamenew = upfilename;
					}
				}
			}

			//投票帖则保存投票后查看的设置
			else if(havepoll && istopic) upfiletype = viewafterpoll.Checked.ToString();

			//如果用户没有上传新的文件，则继续使用原始的文件
			else if(cuico=="on")
			{
				// "old" is a marker. It is replaced by the stored file name once the post row has
				// been read below.
				upfilenamenew="old";
				upfiletype=fileendname;
			}

			//否则清空原有的文件
			else cupt=true;


			/*
			 * 预览帖子或者BBCodes
			 * */
			if(ispreview)
			{
				conn.Close();
				conn.Dispose();

				//禁止预览里的Ubb标签
				bic.Is_Sign=false;

				//允许进行的转换
				bic.Reed=true;
				if(xbv.Can_Html && this.c_usehtml.Checked == true) bic.Can_Html=true; else bic.Can_Html=false;
				if(xbv.Can_NG && this.c_useng.Checked == true) 
				{
					bic.Can_NG=true;
					bic.Can_NG_Flash=xbv.Can_NG_Flash;
					bic.Can_NG_Font=xbv.Can_NG_Font;
					bic.Can_NG_Img=xbv.Can_NG_Img;
					bic.Can_NG_Media=xbv.Can_NG_Media;
					bic.Can_NG_Sound=xbv.Can_NG_Sound;
				}
				else bic.Can_NG=false;
				if(xbv.Can_Emote && this.c_useemote.Checked == true) 
				{
					bic.Can_Emote=true;  
					bic.Can_Emote_Count=xbv.Can_Emote_Count;
				}
				else bic.Can_Emote=false;
				if(xbv.Can_Smilie && this.c_usesmilie.Checked == true) bic.Can_Smilie=true; else bic.Can_Smilie=false;
				bic.QuoteCssClass=1;

				//投票信息处理
				if(havepoll && istopic)
				{
					string thetype;
					// A pollmore of 1 means a single choice, and any other non-zero value means
					// multiple choice.
					if(pollmore==1) thetype = "radio"; else thetype = "checkbox";
					string[] temppolllines = polltext.Replace("\r","").Split('\n');
					string thetemppoll ="";
					int linecount = 0;
					foreach(string line in temppolllines)
					{
						if(line != "")
						{
							string[] thisline=line.Split('\t');
							thetemppoll += "<input type=\"" + thetype + "\" name=\"mypoll\" id=\"mypoll"+linecount+"\" value=\"\" />&nbsp;" +
								"<label for=\"mypoll"+linecount+"\">" + thisline[0] + "</label><br />";
							
						}
						// linecount also advances on empty lines, so each input id follows the
						// line's position in the text rather than the count of options shown.
						linecount ++;
					}


					if(ng_content=="")
					{
						this.TopicHtml.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\"><table align=\"center\" border=\"0\" cellpadding=\"6\" cellspacing=\"1\" class=\"i_table\" style=\"width: 95%; TABLE-LAYOUT: fixed\"><tr><form onsubmit=\"return false\"><td class=\"i_topic_color2\" id=\"viewpoll\" style=\"WORD-WRAP: break-word\">" + 
							thetemppoll + "<hr class=\"i_topic_hr\" /><div align=\"center\"><input type=\"button\" value=\"参加投票\" language=\"javascript\" onclick=\"alert('这是预览，不能投票！')\" /> <input type=\"reset\" value=\"重新选择\"></div></td></form></tr></table></td></tr></table>" ;
					}
					else this.TopicHtml.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\"><table align=\"center\" border=\"0\" cellpadding=\"6\" cellspacing=\"1\" class=\"i_table\" style=\"width: 95%; TABLE-LAYOUT: fixed\"><tr><form onsubmit=\"return false\"><td class=\"i_topic_color2\" id=\"viewpoll\" style=\"WORD-WRAP: break-word\">" + 
							thetemppoll + "<hr class=\"i_topic_hr\" /><div align=\"center\"><input type=\"button\" value=\"参加投票\" language=\"javascript\" onclick=\"alert('这是预览，不能投票！')\" /> <input type=\"reset\" value=\"重新选择\"></div></td></form></tr></table>"+bic.Code_Format(ng_content) + "</td></tr></table>";
				}
				else
				{
					if(myfilelength==0) 
					{
						if(cuico == "on")
							this.TopicHtml.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + addfile(@var.ng_uptop.Replace("\\","/") + forum + "\\" + ViewState["uf"].ToString()) + bic.Code_Format(ng_content) + "</td></tr></table>";
						else this.TopicHtml.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + bic.Code_Format(ng_content) + "</td></tr></table>";
					}
					else this.TopicHtml.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + addfile(myfile.FileName) + bic.Code_Format(ng_content) + "</td></tr></table>";
				}

				return;
			}


			myheader.user=""+username;



			/*
			 * 检测跟贴
			 * */

			cmd.CommandText="select * from [ng_post] where [forumid]="+forum+" and [parentid]="+topic+" and [id]="+reid;
			OleDbDataReader rmainreader=cmd.ExecuteReader();

			if(!rmainreader.Read())
			{
				rmainreader.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=编辑帖子&msg=此帖子不存在，可能已经被删除&forum="+forum);
			}

			// The permission test is repeated on submit against the submitted user name, because
			// the form lets a different name and password be given.
			if( rmainreader["writer"].ToString()!=username  && myheader.headgrade<3)
			{
				if(myheader.headgrade != 2 || (","+bi.Manager+",").IndexOf( "," + username +"," )==-1 )
				{
					rmainreader.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=编辑帖子&msg=您没有编辑帖子的权限&forum="+forum);
				}
			}

			//如果没有上传文件，则先检测一遍有没有上传文件
			string oldfile = rmainreader["upfilename"].ToString();
			if ( upfilenamenew=="old") upfilenamenew =  oldfile;  
			// With no stored file there is nothing to delete, so the delete below is skipped.
			if ( oldfile=="" || oldfile==null) cupt =false;




			//如果是投票帖则进行一次数据转化
			string thisface, postface, endname;
			// On the first post ("*"), the chosen face, the title and upfileendname are written to
			// the topic row and the post keeps "*". On a reply, the face goes to the post and the
			// topic row keeps its own values.
			if(rmainreader["myface"].ToString()=="*")
			{
				// "*" is stripped so a chosen face can never be mistaken for the first-post
				// marker.
				thisface=Server.HtmlEncode(this.mys.SelectedValue.Trim().Replace("*",""));
				postface="*";
				endname=upfiletype;
				topictitle=ng_title;
			}
			else
			{
				postface=Server.HtmlEncode(this.mys.SelectedValue.Trim().Replace("*",""));
				thisface=topicface;
				endname=fileendname;
			}

			rmainreader.Close();
			



			// The old file is removed before the post row is updated, and any error from the
			// delete is swallowed.
			if(cupt)
			{
				try
				{
					System.IO.File.Delete(@var.ng_apppath + @var.ng_uptop + forum + "\\" + oldfile);
				}
				catch
				{
				}
			}



			//开始转入更新跟贴
			string ip=Request.UserHostAddress;
			cmd.Parameters.Clear();
			cmd.CommandText="update [ng_post] set [ng_title]=?, [upfilename]=?, [ip]=?, [myface]=?, [signflag]=?, [ng_subject]=?, [useemote]=?, [usehtml]=?, [useng]=?, [usesmilie]=? where [id]="+reid;
			cmd.Parameters.Add(new OleDbParameter("ng_title",OleDbType.VarWChar,255,"ng_title"));
			cmd.Parameters.Add(new OleDbParameter("upfilename",OleDbType.VarWChar,255,"upfilename"));
			cmd.Parameters.Add(new OleDbParameter("ip",OleDbType.VarWChar,20,"ip"));
			cmd.Parameters.Add(new OleDbParameter("myface",OleDbType.VarWChar,50,"myface"));
			cmd.Parameters.Add(new OleDbParameter("signflag",OleDbType.Boolean,2,"signflag"));
			cmd.Parameters.Add(new OleDbParameter("ng_subject",OleDbType.VarWChar,0,"ng_subject"));
			cmd.Parameters.Add(new OleDbParameter("useemote",OleDbType.Boolean,2,"useemote"));
			cmd.Parameters.Add(new OleDbParameter("usehtml",OleDbType.Boolean,2,"usehtml"));
			cmd.Parameters.Add(new OleDbParameter("useng",OleDbType.Boolean,2,"useng"));
			cmd.Parameters.Add(new OleDbParameter("usesmilie",OleDbType.Boolean,2,"usesmilie"));

			cmd.Parameters["ng_title"].Value=ng_title;
			cmd.Parameters["upfilename"].Value=upfilenamenew;
			cmd.Parameters["ip"].Value=ip;
			cmd.Parameters["myface"].Value=postface;
			cmd.Parameters["signflag"].Value=this.showsignature.Checked;
			cmd.Parameters["ng_subject"].Value=ng_content;
			cmd.Parameters["useemote"].Value=this.c_useemote.Checked;
			cmd.Parameters["usehtml"].Value=this.c_usehtml.Checked;
			cmd.Parameters["useng"].Value=this.c_useng.Checked;
			cmd.Parameters["usesmilie"].Value=this.c_usesmilie.Checked;

			// Exactly one row must change. Any other count is reported as an update error.
			if(cmd.ExecuteNonQuery()!=1) 
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum="+forum);
			}





			//更新主题的最后跟贴
			cmd.CommandText="select top 1 [ng_subject],[writer],[writetime] from [ng_post] where [parentid]="+topic + " order by [writetime] desc";
			OleDbDataReader lreader=cmd.ExecuteReader();
			string lastposttext;
			if(lreader.Read())	lastposttext = bic.GetLastPostText(lreader["ng_subject"].ToString());
			else lastposttext = "此帖子已经损坏，请删除";
			lreader.Close();

			cmd.Parameters.Clear();
			cmd.CommandText="update [ng_topic] set " + 
				"[emaillist]=?, [lastposttext]=?, [msglist]=?, [myface]=?, [ng_title]=?, [upfileendname]=?" +
				" where [id]="+topic;

			cmd.Parameters.Add(new OleDbParameter("emaillist",OleDbType.VarWChar,0,"emaillist"));
			cmd.Parameters.Add(new OleDbParameter("lastposttext",OleDbType.VarWChar,50,"lastposttext"));
			cmd.Parameters.Add(new OleDbParameter("msglist",OleDbType.VarWChar,0,"msglist"));
			cmd.Parameters.Add(new OleDbParameter("myface",OleDbType.VarWChar,50,"myface"));
			cmd.Parameters.Add(new OleDbParameter("ng_title",OleDbType.VarWChar,255,"ng_title"));
			cmd.Parameters.Add(new OleDbParameter("upfileendname",OleDbType.VarWChar,10,"upfileendname"));

			// The address is removed before it is appended, so it is never listed twice. For
			// example, ",a,b," with b checked becomes ",a," and then ",a,b,". With b unchecked it
			// stays ",a,".
			if(this.emailtell.Checked && mymail!="")  cmd.Parameters["emaillist"].Value=emaillist.Replace("," + mymail + ",",",") + mymail + ",";
			else  cmd.Parameters["emaillist"].Value=emaillist.Replace("," + mymail + ",",",");

			cmd.Parameters["lastposttext"].Value=lastposttext;
			if(this.msgtell.Checked && username!="访客") cmd.Parameters["msglist"].Value=msglist.Replace("," + username + ",",",") + username + ",";
			else  cmd.Parameters["msglist"].Value=msglist.Replace("," + username + ",",",");

			cmd.Parameters["myface"].Value=thisface;
			cmd.Parameters["ng_title"].Value=topictitle;
			cmd.Parameters["upfileendname"].Value=endname;


			if(cmd.ExecuteNonQuery()!=1) 
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum="+forum);
			}

			//如果主题为未删除，则更新信息
			if(istopic && !isdeleted)
			{
				// The board list is shared by all requests, so the read, change and write-back of
				// the cached entry happen under one lock.
				lock(typeof(@var))
				{
					@var.BoardInfo tempbi=(@var.BoardInfo)@var.ng_boardlist[forum];
					// The trailing "&" stops topic 12 from matching a board whose last post is
					// topic 123. "topic=12&page=3" matches at index 0, while "topic=123&page=3"
					// does not.
					if(tempbi.LastPost_Url.IndexOf("topic=" + topic + "&")==0)
					{
						tempbi.LastPost_Topic=ng_title;
						@var.ng_boardlist[forum]=tempbi;
					}
				}
			}


			//设置页头信息
			myheader.MsgConn=conn;


			conn.Close();
			conn.Dispose();

			//如果存在附件，则上传附件
			if(upfilename!="")
			{
				// The forum's upload folder is created on first use. The upload runs after the
				// rows are written, so a failure only shows a note while the post still names the
				// file.
				if(!Directory.Exists(@var.ng_apppath + @var.ng_uptop + forum + "\\")) Directory.CreateDirectory(@var.ng_apppath + @var.ng_uptop + forum + "\\");
				if(!bic.UpLoadFile(myfile,@var.ng_apppath + @var.ng_uptop + forum + "\\" + upfilename))
				{
					topic_info.Text = "<li>提示：文件上传失败</li>";
				}
			}


			//显示发表帖子后信息表
			this.Table1.Visible=false;
			this.Table2.Visible=true;
			this.addokname.Text=username;
			this.newtopiclink.NavigateUrl="Topics.aspx?forum="+forum+"&topic="+topic;
			this.backforumlink.NavigateUrl="Forums.aspx?forum="+forum;


		}
		#endregion


		#region 当更改样式时更新状态
		private void newtmodeshow_Click(object sender, System.EventArgs e)
		{
			// The mode is read from the button's current text, and the cookie keeps the choice for
			// the next load.
			if(newtmodeshow.Text == "高级模式")
			{
				bic.SetCookie_UserConfig("newtmodehigh","True");
				this.newtmodeshow.Text = "简单模式";
				this.gj1.Visible = true;
				this.gj2.Visible = true;
				this.Table1.Rows[8].Visible = true;
				showemoteimg();
			}
			else 
			{
				bic.SetCookie_UserConfig("newtmodehigh","False");
				this.newtmodeshow.Text = "高级模式";
				this.gj1.Visible = false;
				this.gj2.Visible = false;
				this.Table1.Rows[8].Visible = false;
			}

			myheader.user=info.UserName;
			myheader.CheckMsg();
		}
		#endregion

		#region 返回添加附件的超链接
		/// <summary>
		/// Returns the attachment's icon and link, with an inline image for picture types, or ""
		/// for an empty path.
		/// </summary>
		private string addfile(string v)
		{
			string result;
			if(v!="")
			{
				// The extension is lowercased before it is compared. Types missing from the
				// ng_findicon list get the "unknow" icon.
				string thetype = v.Substring(v.LastIndexOf(".") + 1).ToLower();
				string htmltype = HttpUtility.HtmlEncode(thetype);
				string htmlv = HttpUtility.HtmlEncode(v);
				if(thetype=="gif" || thetype=="jpg" || thetype=="jpeg" || thetype=="bmp" || thetype=="png")
					result = "<img ipop=\"此主题有一个“" + htmltype + "”格式的图片\" src=\"images/icon/" + (@var.ng_findicon.IndexOf("," + thetype + ",")!=-1 ? htmltype : "unknow") + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> " +
						"此主题相关图片如下：<br />" +
						"<a href=\"" + htmlv + "\" target=\"_blank\"><img ipop=\"开新窗口浏览\" src=\"" + htmlv + "\" border=\"0\" onload=\"javascript:if(this.width>screen.width-333){this.width=screen.width-333}\" /></a>";
				else result = "<img ipop=\"此主题有一个“" + htmltype + "”格式的附件\" src=\"images/icon/" + (@var.ng_findicon.IndexOf("," + thetype + ",")!=-1 ? htmltype : "unknow") + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> " +
						 "<a href=\"" + htmlv + "\" target=\"_blank\">此主题有一个“" + htmltype + "”格式的附件，点击此处下载</a>";
			}
			else result = "";



			return result;
		}
		#endregion





		#region 当转入预览的时候跳出预览窗口
		/// <summary>
		/// Sends the message to the error page, marking it with p=false when in preview.
		/// </summary>
		private void redir(string msg,bool ispreview)
		{
			// The p=false flag is added only for preview requests.
			if(ispreview) Server.Transfer("Errors.aspx?p=false&v=编辑帖子&msg=" + msg + "&forum="+forum);
			else Server.Transfer("Errors.aspx?v=编辑帖子&msg=" + msg + "&forum="+forum);
		}
		#endregion


		#region 显示表情图片
		/// <summary>
		/// Fills the emote images when the board allows emotes, and otherwise hides their row.
		/// </summary>
		private void showemoteimg()
		{
			if(xbv.Can_Emote)
			{
				// The image list is built once per page. Later postbacks keep it in the Literal's
				// view state.
				if(this.ViewState["loaded"]==null)
				{
					string emoteimg="";
					ArrayList anemote=@var.ng_emotelist;
					foreach(string anitem in anemote) 
						emoteimg += " <img language=\"javascript\" onclick=\"emote('"+ anitem + "')\" style=\"CURSOR: hand\" src=\"../images/emot/" + anitem + ".gif\" border=\"0\" />";
					this.eimgs.Text = emoteimg;
					ViewState["loaded"]="ok";
				}
			}
			else
			{
				this.Table1.Rows[8].Visible = false;
			}
		}



		#endregion

	}
}
