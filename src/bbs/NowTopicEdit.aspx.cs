using System;
using System.Collections;
using System.Data.OleDb;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace bbs
{
	/// <summary>
	/// NowTopicEdit 的摘要说明。
	/// </summary>
	public class _NowTopicEdit : Page
	{
		protected HtmlForm NowTopicEdit;
		protected Literal iecss;
		protected Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		protected HtmlInputFile upfile;
		protected TextBox now_username;
		protected TextBox now_password;
		protected HtmlInputHidden hiddenpassword;
		protected CheckBox showsignature;
		protected TextBox inpost;
		protected TextBox intopictitle;
		protected TextBox polltext;
		protected Literal eshowtime;
		protected Button submitok;
		protected LinkButton newtmodeshow;
		protected Literal gj1,gj2;
		protected RadioButtonList mys;
		protected CheckBox msgtell;
		protected CheckBox emailtell;
		protected CheckBox c_usehtml;
		protected CheckBox c_useemote;
		protected CheckBox c_usesmilie;
		protected CheckBox c_usenb;
		protected Table Table1;
		protected Label whocanadd;
		protected Label upmax;	
		protected Label pollmax;
		protected DropDownList canupfile;

		var.UserInfo info;
		inc bic=new inc();
		var.BoardInfo bi;
		var.BoardVar xbv;
		protected Literal addokname;
		protected System.Web.UI.WebControls.HyperLink newtopiclink;
		protected System.Web.UI.WebControls.HyperLink backforumlink;
		protected System.Web.UI.WebControls.Table Table2;
		int forum;
		int topic;
		int reid;
		protected Literal c_usenbmore;
		protected Literal nowtopic_info;
		protected Literal eimgs;
		protected RadioButtonList previewfirst;
		protected CheckBox canselectmore;
		protected CheckBox viewafterpoll;
		protected DropDownList selectmoremax;
		protected System.Web.UI.WebControls.Label upedname;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// forum, topic and reid must be present integers. A missing value or one that is not a
			// number throws here.
			forum=Int32.Parse(Request.QueryString["forum"].Trim());
			if(!var.ng_boardlist.ContainsKey(forum))
			{
				Server.Transfer("NowError.aspx?v=打开论坛&msg=此论坛不存在");
			}
			if(Session["NowBoard"]==null)
			{
				Server.Transfer("NowError.aspx?v=修改资料&msg=你必须先登录才能编辑帖子&forum="+forum);
			}

			topic=Int32.Parse(Request.QueryString["topic"].Trim());
			reid=Int32.Parse(Request.QueryString["reid"].Trim());
			
			string forumpage=Request.QueryString["forumpage"];
			if(forumpage==null || forumpage=="")
			{
				forumpage="1";
			}
			else
			{
				// Parsing normalizes forumpage to a plain integer before it is put into the header
				// link.
				forumpage=Int32.Parse(forumpage).ToString();
			}
			
			bi=(var.BoardInfo)var.ng_boardlist[forum];
			// Boards without their own settings use the system-wide ones.
			xbv=bi.NewVar? (var.BoardVar)var.ng_boardvar[forum] : var.systemvar;
			
			//标题栏
			myheader.forum=forum;
			myheader.logourl=bi.Logo;
                        myheader.logolink="NowForums.aspx?forum="+forum;
			myheader.info=bi.BoardName + "|NowForums.aspx?forum="+forum+"|"+forumpage;
			myheader.moreinfo="编辑帖子";
			//广告
			myheader.ads=bi.Ads_Header;
			myfooter.ads=bi.Ads_Footer;
			//用户信息
			info=(var.UserInfo)Session["NowBoard"];
			
			// On postback the form keeps its values from view state, so loading from the database
			// happens only on the first request.
			if(!Page.IsPostBack)
			{
				myheader.user=info.UserName;
				now_username.Text=info.UserName;
                
				OleDbConnection MyConn=new OleDbConnection(var.ng_conn);
				MyConn.Open();
				
				OleDbCommand MyCmd=new OleDbCommand("select [msglist], [emaillist], [myface], [polltext], [pollmore], [pollnum], [relist], [topictitle], [upfileendname], [writer] from [topic] where [forumid]="+forum+" and [id]="+topic,MyConn);
				OleDbDataReader MyData=MyCmd.ExecuteReader();
				if(!MyData.Read())
				{
					MyData.Close();
					MyConn.Close();
					Server.Transfer("NowError.aspx?v=编辑帖子&msg=此帖子不存在，可能已经被删除&forum="+forum);
				}
				
				string nowface=MyData["myface"].ToString();
				string nowtitle=MyData["topictitle"].ToString();
				// Spaces become &nbsp; after encoding so runs of spaces in the title stay visible
				// in HTML.
				string nowtitlebr=Server.HtmlEncode(nowtitle).Replace(" ","&nbsp;");

				int pollmore=(int)MyData["pollmore"];
				// pollmore=0时为发表新话题，pollmore=1时为发表单选新话题，pollmore=2时为发表多选新话题
				bool viewafterpolle;
				if(pollmore!=0)
				{
					// For poll topics the upfileendname column holds the "show results after
					// voting" flag as "True" or "False", not a file extension. A poll topic with
					// an empty polltext is treated as finished and cannot be edited.
					viewafterpolle=Boolean.Parse(MyData["upfileendname"].ToString());
					
					if(MyData["polltext"].ToString()=="")
					{
						MyData.Close();
						MyConn.Close();
						Server.Transfer("NowError.aspx?v=修改资料&msg=此投票话题可能已经结束，没有必要再修改了&forum="+forum);
					}
				}
				else
				{
					viewafterpolle=false;
				}
				
				// Each polltext line is tab-separated, and only the first field (the option text)
				// is shown. The box is read-only because options cannot be edited here.
				string[] polllist=MyData["polltext"].ToString().Replace("\r","").Split('\n');
				emailtell.Checked=(MyData["emaillist"].ToString().IndexOf(","+info.Email+",")==-1? false : true);
				string msglist=MyData["msglist"].ToString();
				MyData.Close();

				string polltext_tmp="";
				foreach(string polltemp in polllist)
				{
					if(polltemp!="")
					{
						string[] polllist_x=polltemp.Split('\t');
						polltext_tmp=polltext_tmp + polllist_x[0] + "\r";
					}
				}
				polltext.Text=polltext_tmp;
				polltext.Enabled=false;
				MyCmd.CommandText="select * from [topicre] where [forumid]="+forum+" and [parentid]="+topic+" and [id]="+reid;
				
				MyData=MyCmd.ExecuteReader();
				if(!MyData.Read())
				{
					MyData.Close();
					MyConn.Close();
					Server.Transfer("NowError.aspx?v=编辑帖子&msg=此帖子不存在，可能已经被删除&forum="+forum);
				}

				//检查是否为  管理员 或者   本人修改 Begin
				if(MyData["writer"].ToString()!=info.UserName && myheader.headgrade<3)
				{
					if(myheader.headgrade!=2 || ("," + bi.Manager + ",").IndexOf("," + info.UserName + ",")==-1)
					{
						MyData.Close();
						MyConn.Close();
						Server.Transfer("NowError.aspx?v=编辑帖子&msg=你没有编辑帖子的权限&forum="+forum);
					}
				}
				//检查是否为  管理员 或者   本人修改 End
			
				msgtell.Checked=(msglist.IndexOf("," + MyData["writer"] + ",")==-1? false : true);
				intopictitle.Text=nowtitle;
				// A myface of "*" marks the topic's first post. For it the chosen icon is stored
				// on the topic row; for replies it is stored on the reply row itself.
				if(MyData["myface"].ToString()=="*")
				{
					this.ViewState["ist"]=true;
					switch(bi.BoardType)
					{
						case "开放论坛":
							whocanadd.Text+="任何人均可以发表和回复主题，未注册用户发贴密码请留空！";
							break;
						case "评论论坛":
							whocanadd.Text+="在此论坛中新的主题只能由坛主、版主发表！普通会员只可以跟贴！";
							break;
						case "保密论坛":
							whocanadd.Text+="在此论坛中新的主题只能由坛主、版主、认证会员和拥有访问密码的用户发表！";
							break;
						case "认证论坛":
							whocanadd.Text+="在此论坛中新的主题只能由坛主、版主、认证会员发表！";
							break;
						case "精华论坛":
							whocanadd.Text+="在此论坛中新的主题和贴子回复只能由坛主、版主发表！";
							break;
						default:
							whocanadd.Text+="所有注册会员均可以发表和回复主题！";
							break;
					}

					if(pollmore==0)
					{
						// The Table1 row indexes must match the row order in the page markup: row
						// 5 is upload, row 6 is poll, row 8 is the emote panel.
						Table1.Rows[6].Visible=false;
						
						if(xbv.Can_UpFileSize==0)
						{
							Table1.Rows[5].Visible=false;
						}
						else
						{
							Table1.Rows[5].Visible=true;
							upmax.Text=xbv.Can_UpFileSize.ToString();
							if(xbv.Can_UpFileTypes!="")
							{
								foreach(string up in xbv.Can_UpFileTypes.Split(','))
								{
									canupfile.Items.Add(up);
								}
							}
						}
					}
					else
					{
						Table1.Rows[5].Visible=false;
						Table1.Rows[6].Visible=true;
						pollmax.Text=xbv.Can_PollCount.ToString();
						// pollmore 1 means single choice. Any other non-zero value means multiple
						// choice and is shown as the selection limit.
						canselectmore.Checked=(pollmore==1? false : true);
						canselectmore.Enabled=false;
						selectmoremax.Items.Add(pollmore.ToString());
						selectmoremax.Enabled=false;
						viewafterpoll.Checked=viewafterpolle;
					}
				}
				else
				{
					this.ViewState["ist"]=false;
					nowface=MyData["myface"].ToString();
                    
					// Replies cannot change the topic title, so the title row is hidden and the
					// title is shown read-only in whocanadd.
					Table1.Rows[1].Visible=false;
					Table1.Rows[6].Visible=false;
					if(xbv.Can_UpFileSize==0)
					{
						Table1.Rows[5].Visible=false;
					}
					else
					{
						Table1.Rows[5].Visible=true;
						upmax.Text=xbv.Can_UpFileSize.ToString();
						if(xbv.Can_UpFileTypes!="")
						{
							foreach(string up in xbv.Can_UpFileTypes.Split(','))
							{
								canupfile.Items.Add(up);
							}
						}
					}

					whocanadd.Text="<b>主题标题：&nbsp;</b>"+nowtitlebr+"&nbsp;&nbsp;&nbsp;&nbsp;";
				}
				inpost.Text=MyData["topictext"].ToString();

				c_usehtml.Checked=(bool)MyData["usehtml"];
				c_usenb.Checked=(bool)MyData["usenb"];
				c_usesmilie.Checked=(bool)MyData["usesmilie"];
				c_useemote.Checked=(bool)MyData["useemote"];
				showsignature.Checked=(bool)MyData["signflag"];

				string updnow=MyData["upfilename"].ToString();
				if(updnow!="")
				{
					this.ViewState["uf"]=updnow;
					upedname.Text="<br />(已上传附件，<" + "a target=\"_blank\" href=\""+var.ng_uptop.Replace("\\","/") + forum + "/" + updnow + "\" class=\"i_pluscolor\" style=\"font-weight:normal\">点击查看</" + "a>，<input type=\"checkbox\" id=\"cuico\" name=\"cuico\" value=\"on\" checked=\"checked\" /><label for=\"cuico\">继续使用</label>。但如果你上传了新的文件，将覆盖现有文件。)";
				}
				
				MyData.Close();
				
				//标题栏
				myheader.MsgConn=MyConn;
				
				MyConn.Close();
				Table2.Visible=false;
				
				//显示表情
				eshowtime.Text=xbv.Can_Emote_Count.ToString();
				
				//新帖子提交页面的动层
				newtmodeshow.Attributes.Add("onclick","page_change()");
				
				if(xbv.Can_Html==false)
				{
					c_usehtml.Text="<b>(禁用)</b>" + c_usehtml.Text;
				}
				
				if(xbv.Can_NG)
				{
					c_usenbmore.Text="<div style=\"MARGIN-LEFT:21px\">贴图标签&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Img)+"<br>Flash标签&nbsp;: "+bic.getdisabled(xbv.Can_NG_Flash)+"<br>音乐标签&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Sound)+"<br>媒体标签&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Media)+"<br>文字大小&nbsp;&nbsp;: "+bic.getdisabled(xbv.Can_NG_Font)+"</div>";
				}
				else
				{
					c_usenb.Text="<b>(禁用)</b>" + c_usenb.Text;
					c_usenbmore.Text="<br />";
				}
		
				if(xbv.Can_Smilie==false)
				{
					c_usesmilie.Text="<b>(禁用)</b>" + c_usesmilie.Text;
				}
				
				if(xbv.Can_Emote==false)
				{
					c_useemote.Text="<b>(禁用)</b>" + c_useemote.Text;
				}
				
				if(xbv.Can_EmailTell==false || var.ng_opensendmail==false)
				{
					emailtell.Text="<b>(禁用)</b>" + emailtell.Text;
				}

				if(xbv.Can_MsgTell==false)
				{
					msgtell.Text="<b>(禁用)</b>" + msgtell.Text;
				}

				if(var.ng_disabletext==true)
				{
					showsignature.Text="<b>(禁用)</b>" + showsignature.Text;
				}
				
				// Without the nb_config cookie the site default picks the mode. Otherwise the
				// cookie's "True" value picks advanced mode.
				if(Request.Cookies["nb_config"]==null)
				{
					if(var.ng_newtmodehigh==true)
					{
						newtmodeshow.Text="简单模式";
						showemoteimg();
					}
					else
					{
						newtmodeshow.Text="高级模式";
						gj1.Visible=false;
						gj2.Visible=false;
						Table1.Rows[8].Visible=false;
					}
				}
				else
				{
					if(Request.Cookies["nb_config"].Values["newtmodehigh"]=="True")
					{
						newtmodeshow.Text="简单模式";
						showemoteimg();
					}
					else
					{
						newtmodeshow.Text="高级模式";
						gj1.Visible=false;
						gj2.Visible=false;
						Table1.Rows[8].Visible=false;
					}
				}
				//显示表情文件列表
				foreach(string SelItem in var.ng_smilielist)
				{
					mys.Items.Add(new ListItem("<img src=\"bbslib/posticons/" + SelItem + "\" border=\"0\" style=\""+var.ng_emotestyle+"\" /></label> <label>",SelItem));
				}
				
				//选择指定表情，怎样设置默认表情？这里简单啦，默认表情是本身的表情
				ListItem ti=mys.Items.FindByValue(nowface);
				// An icon that is no longer in the list gets a random one. An empty list leaves
				// nothing selected.
				if(ti==null)
				{
					int ii=var.ng_smilielist.Count;
					if(ii!=0)
					{
						Random rnd=new Random();
						mys.SelectedIndex=rnd.Next(0,ii);
					}
				}
				else
				{
					ti.Selected=true;
				}
				// A board skin that is not installed falls back to the default skin.
				string nowskin=(var.ng_skins.Contains(bi.Skin)? bi.Skin : var.ng_defaultskin);
                iecss.Text="<link href=\"skin/" + Server.UrlEncode(nowskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
				ietitle.Text=bi.BoardName + " - 编辑帖子";
				
				bic.OnlineUp(false, info.UserName, "编辑<b>"+nowtitlebr+"</b>", forum, bi.BoardName);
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
			this.Load += new EventHandler(Page_Load);
			this.submitok.Click += new EventHandler(submitok_Click);
			this.newtmodeshow.Click += new EventHandler(newtmodeshow_Click);
			this.EnableViewState=true;
		}
		#endregion

		#region 提交并刷新
		private void submitok_Click(object sender, System.EventArgs e)
		{
			bool ispreview;
			if(previewfirst.Items[0].Selected)
			{
				ispreview=true;
			}
			else
			{
				ispreview=false;
			}

			bool isguest=bic.CheckGuestCan(bi.BoardType);
			
			string un=now_username.Text.Trim();
			string unc=bic.CheckUserName(un,isguest);
			if(unc!="")
			{
				// Server.Transfer ends the current request, so redir never returns and no later
				// check runs after a failed one.
				redir(unc,ispreview);
			}

			string pw=now_password.Text.Trim();
			// An empty password field falls back to the session password. Together with an
			// unchanged name, this skips the database lookup below.
			if(pw=="") pw=info.PassWord;
			string pwc=bic.CheckPassWord(pw,isguest);
			if(pwc!="")
			{
				redir(pwc,ispreview);
			}
			
			string nowface;
            
			string titletm=intopictitle.Text.Trim().Replace("\r","").Replace("\n","");
			string posttext=inpost.Text.Trim();

			if(titletm.Replace("\u3000","")=="")
			{
				redir("帖子的标题不能为空",ispreview);
			}

			if(bic.GetLength(titletm)>80)
			{
				redir("帖子的标题的长度不能超过40个汉字",ispreview);
			}
            
			string[] badstr=xbv.DisableWord.Split(',');
			foreach(string bdstr in badstr)
			{
				if(bdstr!="")
				{
					if(titletm.IndexOf(bdstr)!=-1)
					{
						redir("帖子的标题包含有一些禁止使用的字眼，请检查你输入的内容",ispreview);
					}
					if(posttext!="")
					{
						if(posttext.IndexOf(bdstr)!=-1)
						{
							redir("帖子的内容包含有一些禁止使用的字眼，请检查你输入的内容",ispreview);
						}
					}
				}
			}

			string emailto="";
			OleDbConnection MyConn=new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbCommand MyCmd=new OleDbCommand();
			MyCmd.Connection=MyConn;

			// The guest name gets no notification address.
			if(un=="客人")
			{
				emailto="";
			}
			else if(un!=info.UserName || pw!=info.PassWord)
			{
				MyCmd.CommandText="select [now_username],[now_password],[emailaddress],[ipaddress] from [reguser] where [now_username]=?";
				MyCmd.Parameters.Add(new OleDbParameter("now_username",OleDbType.VarChar,12,"now_username"));
				MyCmd.Parameters["now_username"].Value=un;
				OleDbDataReader MyData=MyCmd.ExecuteReader();
				if(MyData.Read())
				{
					// The stored hash is compared against encodePWD with the row's ipaddress value
					// as its second input.
					if(bic.encodePWD(pw,MyData["ipaddress"].ToString())==MyData["now_password"].ToString())
					{						
						un=MyData["now_username"].ToString();
						emailto=MyData["emailaddress"].ToString();						
						MyData.Close();
					}
					else
					{
						MyData.Close();
						MyConn.Close();
						redir("你的密码不正确",ispreview);
					}
				}
				else
				{
					MyData.Close();
					MyConn.Close();
					redir("你所填写的用户名不存在",ispreview);
				}
			}
			else
			{
				emailto=info.Email;
			}

			MyCmd.CommandText="select * from [topic] where [forumid]="+forum+" and [id]="+topic;
			
			OleDbDataReader MyData2=MyCmd.ExecuteReader();
			if(!MyData2.Read())
			{
				MyData2.Close();
				MyConn.Close();
				redir("此帖子不存在，可能已经被删除",ispreview);
			}
			int pollmore=(int)MyData2["pollmore"];
			bool havepoll;
			if(pollmore==0)
			{
				havepoll=false;
			}
			else
			{
				havepoll=true;
			}

			string emaillist=MyData2["emaillist"].ToString();
			string msglist=MyData2["msglist"].ToString();
			string upfileendname1=MyData2["upfileendname"].ToString();
			string topictitle=MyData2["topictitle"].ToString();
			string topicface=MyData2["myface"].ToString();
			string polltext1=MyData2["polltext"].ToString();
			bool isdeleted=(bool)MyData2["isdeleted"];
			MyData2.Close();

			// Set only on the first page load, so a postback without that view state makes this
			// cast throw.
			bool istopic=(bool)this.ViewState["ist"];
			// Only a poll's first post may have empty content. Replies and ordinary topics need
			// text.
			if(!havepoll || !istopic)
			{
				if(posttext=="")
				{
					MyConn.Close();
					redir("帖子的内容不能为空",ispreview);
				}
			}
			bool isupfile=false;
			
			string upfiletype="";
			string tupfilename="";
			string upfilenamenew="";
            
			string cuico=Request.Form["cuico"];
			HttpPostedFile upf=upfile.PostedFile;
			
			int temp_filesize;
			// && binds tighter than ||, so this reads (poll first post) || (uploads disabled). In
			// both cases no posted file is looked at.
			if(havepoll && istopic!=false || xbv.Can_UpFileSize==0)
			{
				temp_filesize=0;
			}
			else
			{
				temp_filesize=upf.ContentLength;
			}

			if(xbv.Can_UpFileSize!=0)
			{
				if(!havepoll || !istopic)
				{
					if(temp_filesize!=0)
					{
						isupfile=true;
						tupfilename=upf.FileName;
						upfiletype=tupfilename.Substring(tupfilename.LastIndexOf(".")+1);
						// With no dot, LastIndexOf gives -1 and Substring(0) returns the whole
						// name, so equal strings mean there is no extension.
						if(tupfilename==upfiletype)
						{
							MyConn.Close();
							redir("上传的文件必须有扩展名",ispreview);
						}
                        
						// Commas are removed so the extension cannot match across entries of the
						// comma-separated type list.
						upfiletype=upfiletype.Replace(",","").ToLower();
                        
						//判断
						if(("," + xbv.Can_UpFileTypes + ",").IndexOf("," + upfiletype + ",")==-1)
						{
							MyConn.Close();
							redir("本分论坛不允许上传该类型的文件",ispreview);
						}
                        
						// Integer division rounds down. With a limit of 100 KB, a 103,423-byte
						// file gives 100 and is accepted.
						if(temp_filesize/1024 > xbv.Can_UpFileSize)
						{
							MyConn.Close();
                            
							redir("本分论坛上传的文件不能超过" + xbv.Can_UpFileSize + "KB",ispreview);
						}
						// The stored name is the random part followed by the topic id and the
						// lower-cased extension, e.g. "<random>123.jpg".
						tupfilename=bic.GetRanFileName() + topic + "." + upfiletype;
						upfilenamenew=tupfilename;
					}
				}
			}

			if(havepoll && istopic!=false)
			{
				// On a poll topic's first post, upfiletype carries the viewafterpoll flag, which
				// ends up in the topic's upfileendname column.
				upfiletype=viewafterpoll.Checked.ToString();
			}
			else if(tupfilename=="")
			{
				// When no new file is sent, a checked "继续使用" box keeps the stored name ("old" is
				// swapped for it later). An unchecked box marks the old file for deletion.
				if(cuico=="on")
				{
					upfilenamenew="old";
					upfiletype=upfileendname1;
				}
				else
				{
					isupfile=true;
				}
			}

			//预览开始
			if(ispreview)
			{
				MyConn.Close();
				
				bic.Is_Sign=false;
				bic.Reed=true;
				
				if(xbv.Can_Html && c_usehtml.Checked)
				{
					bic.Can_Html=true;
				}
				else
				{
					bic.Can_Html=false;
				}
				if(xbv.Can_NG && c_usenb.Checked)
				{
					bic.Can_NG=true;
					bic.Can_NG_Flash=xbv.Can_NG_Flash;
					bic.Can_NG_Font=xbv.Can_NG_Font;
					bic.Can_NG_Img=xbv.Can_NG_Img;
					bic.Can_NG_Media=xbv.Can_NG_Media;
					bic.Can_NG_Sound=xbv.Can_NG_Sound;
				}
				else
				{
					bic.Can_NG=false;
				}
				if(xbv.Can_Emote && c_useemote.Checked)
				{
					bic.Can_Emote=true;
					bic.Can_Emote_Count=xbv.Can_Emote_Count;
				}
				else
				{
					bic.Can_Emote=false;
				}
				if(xbv.Can_Smilie && c_usesmilie.Checked)
				{
					bic.Can_Smilie=true;
				}
				else
				{
					bic.Can_Smilie=false;
				}
				bic.QuoteCssClass=1;
				
				if(havepoll)
				{
					if(istopic)
					{
						string polltypes;
						if(pollmore==1)
						{
							polltypes="radio";
						}
						else
						{
							polltypes="checkbox";
						}
                        
						string[] polllist=polltext1.Replace("\r","").Split('\n');
						string polltemps="";
						int num=0;
						foreach(string polltemp in polllist)
						{
							if(polltemp!="")
							{
								string[] polllist_x=polltemp.Split('\t');
								// num advances even on empty lines, so the mypoll ids follow line
								// positions in polltext.
								polltemps+="<input type=\""+polltypes+"\" name=\"mypoll\" id=\"mypoll"+num+"\" value=\"\" />&nbsp;<label for=\"mypoll"+num+"\">"+polllist_x[0]+"</label><br />";
							}
							num++;
						}
						if(posttext=="")
						{
							NowTopicEdit.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\"><table align=\"center\" border=\"0\" cellpadding=\"6\" cellspacing=\"1\" class=\"i_table\" style=\"width: 95%; TABLE-LAYOUT: fixed\"><tr><form onsubmit=\"return false\"><td class=\"i_topic_color2\" id=\"viewpoll\" style=\"WORD-WRAP: break-word\">"+polltemps+"<hr class=\"i_topic_hr\" /><div align=\"center\"><input type=\"button\" value=\"参加投票\" language=\"javascript\" onclick=\"alert('这是预览，不能投票！')\" /> <input type=\"reset\" value=\"重新选择\"></div></td></form></tr></table></td></tr></table>";
						}
						else
						{
							NowTopicEdit.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\"><table align=\"center\" border=\"0\" cellpadding=\"6\" cellspacing=\"1\" class=\"i_table\" style=\"width: 95%; TABLE-LAYOUT: fixed\"><tr><form onsubmit=\"return false\"><td class=\"i_topic_color2\" id=\"viewpoll\" style=\"WORD-WRAP: break-word\">"+polltemps+"<hr class=\"i_topic_hr\" /><div align=\"center\"><input type=\"button\" value=\"参加投票\" language=\"javascript\" onclick=\"alert('这是预览，不能投票！')\" /> <input type=\"reset\" value=\"重新选择\"></div></td></form></tr></table>" + bic.Code_Format(posttext) + "</td></tr></table>";
						}
						return;
					}
				}

				if(temp_filesize==0)
				{
					if(cuico=="on")
					{
						NowTopicEdit.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + addfile(var.ng_uptop.Replace("\\","/") + forum + "\\" + ViewState["uf"].ToString()) + bic.Code_Format(posttext) + "</td></tr></table>";
					}
					else
					{
						NowTopicEdit.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + bic.Code_Format(posttext) + "</td></tr></table>";
					}
				}
				else
				{
					NowTopicEdit.InnerHtml="<table align=\"center\" id=\"viewbody\" class=\"i_topic_color2\" border=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" width=\"100%\" height=\"100%\" cellpadding=\"0\"><tr><td width=\"100%\" valign=\"top\">" + addfile(upf.FileName) + bic.Code_Format(posttext) + "</td></tr></table>";
				}
				return;
			}
			//预览结束
            
			myheader.user=un;

			MyCmd.CommandText="select * from [topicre] where [forumid]="+forum+" and [parentid]="+topic+" and [id]="+reid;
			
			MyData2=MyCmd.ExecuteReader();
			
			if(!MyData2.Read())
			{
				MyData2.Close();
				MyConn.Close();
				Server.Transfer("NowError.aspx?v=编辑帖子&msg=此帖子不存在，可能已经被删除&forum="+forum);
			}

			//检查是否为  管理员 或者   本人修改 Begin
			if(MyData2["writer"].ToString()!=un && myheader.headgrade<3)
			{
				if(myheader.headgrade!=2 || ("," + bi.Manager + ",").IndexOf("," + un + ",")==-1)
				{
					MyData2.Close();
					MyConn.Close();
					Server.Transfer("NowError.aspx?v=编辑帖子&msg=你没有编辑帖子的权限&forum="+forum);
				}
			}
			//检查是否为  管理员 或者   本人修改 End

			string oldfile=MyData2["upfilename"].ToString();

			if(upfilenamenew=="old")
			{
				upfilenamenew=oldfile;
			}
			// There is no old file to delete, so the deletion flag is dropped.
			if(oldfile=="" || oldfile==null)
			{
				isupfile=false;
			}

			string showtitletemp;
			string topicfacetemp;
			string upfileendnametemp;

			if(MyData2["myface"].ToString()=="*")
			{
				showtitletemp=titletm;
				// The "*" is stripped so a chosen icon can never equal the first-post marker. The
				// first-post row keeps "*", and the icon goes to the topic row.
				topicfacetemp=Server.HtmlEncode(mys.SelectedValue.Trim().Replace("*",""));
				nowface="*";
				upfileendnametemp=upfiletype;
			}
			else
			{
				showtitletemp=topictitle;
				topicfacetemp=topicface;
				nowface=Server.HtmlEncode(mys.SelectedValue.Trim().Replace("*",""));
				upfileendnametemp=upfileendname1;
			}
			
			MyData2.Close();
			
			// The old file is deleted before the rows are updated. Delete failures are ignored and
			// do not stop the edit.
			if(isupfile)
			{
				try
				{
					File.Delete(var.ng_apppath + var.ng_uptop + forum + "\\" + oldfile);
				}
				catch
				{
				}
			}

			string nowIP=Request.UserHostAddress;
			//修改此主题
			MyCmd.Parameters.Clear();
			// OleDb binds "?" placeholders by position, not by name, so the Add calls below must
			// stay in the same order as the placeholders in this statement.
			MyCmd.CommandText="update [topicre] set [upfilename]=?, [ip]=?, [myface]=?, [signflag]=?, [topictext]=?, [useemote]=?, [usehtml]=?, [usenb]=?, [usesmilie]=? where [id]="+reid;
			MyCmd.Parameters.Add(new OleDbParameter("upfilename",OleDbType.VarChar,255,"upfilename"));
			MyCmd.Parameters.Add(new OleDbParameter("ip",OleDbType.VarChar,20,"ip"));
			MyCmd.Parameters.Add(new OleDbParameter("myface",OleDbType.VarChar,50,"myface"));
			MyCmd.Parameters.Add(new OleDbParameter("signflag",OleDbType.Boolean,2,"signflag"));
			MyCmd.Parameters.Add(new OleDbParameter("topictext",OleDbType.VarChar,0,"topictext"));
			MyCmd.Parameters.Add(new OleDbParameter("useemote",OleDbType.Boolean,2,"useemote"));
			MyCmd.Parameters.Add(new OleDbParameter("usehtml",OleDbType.Boolean,2,"usehtml"));
			MyCmd.Parameters.Add(new OleDbParameter("usenb",OleDbType.Boolean,2,"usenb"));
			MyCmd.Parameters.Add(new OleDbParameter("usesmilie",OleDbType.Boolean,2,"usesmilie"));
			MyCmd.Parameters["upfilename"].Value=upfilenamenew;
			MyCmd.Parameters["ip"].Value=nowIP;
			MyCmd.Parameters["myface"].Value=nowface;
			MyCmd.Parameters["signflag"].Value=showsignature.Checked;
			MyCmd.Parameters["topictext"].Value=posttext;
			MyCmd.Parameters["useemote"].Value=c_useemote.Checked;
			MyCmd.Parameters["usehtml"].Value=c_usehtml.Checked;
			MyCmd.Parameters["usenb"].Value=c_usenb.Checked;
			MyCmd.Parameters["usesmilie"].Value=c_usesmilie.Checked;
			// The update is keyed by id alone, so exactly one row must change. Any other count is
			// reported as a database error.
			if(MyCmd.ExecuteNonQuery()!=1)
			{
				MyConn.Close();
				Server.Transfer("NowError.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum="+forum);
			}
			
			// Takes the newest reply of this topic by writetime for the topic's last-post excerpt.
			// No row leaves a fixed notice instead.
			MyCmd.CommandText="select top 1 [topictext],[writer],[writetime] from [topicre] where [parentid]="+topic+" order by [writetime] desc";
			MyData2=MyCmd.ExecuteReader();
			string lastposttext;
			if(MyData2.Read())
			{
				lastposttext=bic.GetLastPostText(MyData2["topictext"].ToString());
			}
			else
			{
				lastposttext="此帖子已经损坏，请删除";
			}
			MyData2.Close();
			MyCmd.Parameters.Clear();

			// As above, the Add order must match the placeholder order: emaillist, lastposttext,
			// msglist, myface, topictitle, upfileendname.
			MyCmd.CommandText="update [topic] set [emaillist]=?, [lastposttext]=?, [msglist]=?, [myface]=?, [topictitle]=?, [upfileendname]=? where [id]="+topic;
			MyCmd.Parameters.Add(new OleDbParameter("emaillist",OleDbType.VarChar,0,"emaillist"));
			MyCmd.Parameters.Add(new OleDbParameter("lastposttext",OleDbType.VarChar,50,"lastposttext"));
			MyCmd.Parameters.Add(new OleDbParameter("msglist",OleDbType.VarChar,0,"msglist"));
			MyCmd.Parameters.Add(new OleDbParameter("myface",OleDbType.VarChar,50,"myface"));
			MyCmd.Parameters.Add(new OleDbParameter("topictitle",OleDbType.VarChar,255,"topictitle"));
			MyCmd.Parameters.Add(new OleDbParameter("upfileendname",OleDbType.VarChar,10,"upfileendname"));
			if(emailtell.Checked && emailto!="")
			{
				// The address is removed first, then appended, so it never appears twice. With
				// ",a,b," and b, this gives ",a," + "b," = ",a,b,". The pattern assumes the list
				// starts with a comma.
				MyCmd.Parameters["emaillist"].Value=emaillist.Replace("," + emailto + ",",",") + emailto + ",";
			}
			else
			{
				MyCmd.Parameters["emaillist"].Value=emaillist.Replace("," + emailto + ",",",");
			}	
			MyCmd.Parameters["lastposttext"].Value=lastposttext;

			if(msgtell.Checked && un!="客人")
			{
				// The same remove-then-append pattern as emaillist. Guests ("客人") are never added.
				MyCmd.Parameters["msglist"].Value=msglist.Replace("," + un + ",",",") + un + ",";
			}
			else
			{
				MyCmd.Parameters["msglist"].Value=msglist.Replace("," + un + ",",",");
			}

			MyCmd.Parameters["myface"].Value=topicfacetemp;
			MyCmd.Parameters["topictitle"].Value=showtitletemp;
			MyCmd.Parameters["upfileendname"].Value=upfileendnametemp;
			if(MyCmd.ExecuteNonQuery()!=1)
			{
				MyConn.Close();
				Server.Transfer("NowError.aspx?v=发表新帖&msg=对数据库进行数据更新时发生意外&forum="+forum);
			}
			
			if(istopic && !isdeleted)
			{
				// The board list is shared by all requests. The lock serializes reading and
				// writing back the entry.
				lock(typeof(var))
				{
					var.BoardInfo cur=(var.BoardInfo)var.ng_boardlist[forum];
				
					// The match must start at index 0 and include the trailing "&", so topic=12
					// does not match a last post in topic=123.
					if(cur.LastPost_Url.IndexOf("topic="+topic+"&")==0)
					{
						cur.LastPost_Topic=showtitletemp;
						var.ng_boardlist[forum]=cur;
					}
				}
			}			

			//标题栏
			myheader.MsgConn=MyConn;
			MyConn.Close();
		
			// The new file is written only after both rows already name it. A failed upload only
			// adds a notice and does not roll back the update.
			if(tupfilename!="")
			{
				//上传文件路径是否存在
				string path=var.ng_apppath + var.ng_uptop + forum + "\\";
				if(!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				if(!bic.UpLoadFile(upf,var.ng_apppath + var.ng_uptop + forum + "\\" + tupfilename))
				{
					nowtopic_info.Text="<li>提示：文件上传失败</li>";
				}
			}
			
			Table1.Visible=false;
			Table2.Visible=true;

			addokname.Text=un;

			newtopiclink.NavigateUrl="NowTopic.aspx?forum="+forum+"&topic="+topic;
			backforumlink.NavigateUrl="NowForums.aspx?forum="+forum;			
		}
		#endregion

		#region 简单模式
		private void newtmodeshow_Click(object sender, System.EventArgs e)
		{
			// The button text tells the current mode, so clicking it switches to the other mode
			// and saves the choice in the user-config cookie.
			if(newtmodeshow.Text=="高级模式")
			{
				bic.SetCookie_UserConfig("newtmodehigh","True");
				newtmodeshow.Text="简单模式";
				gj1.Visible=true;
				gj2.Visible=true;
				Table1.Rows[8].Visible=true;
				showemoteimg();
			}
			else
			{
				bic.SetCookie_UserConfig("newtmodehigh","False");
				newtmodeshow.Text="高级模式";
				gj1.Visible=false;
				gj2.Visible=false;
				Table1.Rows[8].Visible=false;
			}
			myheader.user=info.UserName;
			myheader.CheckMsg();
		}

		private string addfile(string v)
		{	
			if(v!="")
			{
				// Without a dot the whole string is taken as the extension. Only the five listed
				// image types are shown inline; anything else becomes a download link.
				string up_file_endname=v.Substring(v.LastIndexOf(".")+1).ToLower();
                
				if (up_file_endname =="gif" || up_file_endname == "jpg" || up_file_endname == "jpeg" || up_file_endname == "bmp" || up_file_endname == "png" )
				{
					return "<img ipop=\"此主题有一个“"+up_file_endname+"”格式的图片\" src=\"bbslib/icon/" + (var.ng_findicon.IndexOf(","+up_file_endname+",")!=-1? up_file_endname : "unknow") + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> 此主题相关图片如下：<br /><a href=\""+v+"\" target=\"_blank\"><img ipop=\"开新窗口浏览\" src=\"" + v + "\" border=\"0\" onload=\"javascript:if(this.width>screen.width-333){this.width=screen.width-333}\" /></a>";
				}
				else
				{
					return "<img ipop=\"此主题有一个“"+up_file_endname+"”格式的附件\" src=\"bbslib/icon/" + (var.ng_findicon.IndexOf(","+up_file_endname+",")!=-1? up_file_endname : "unknow") + ".gif\" border=\"0\" style=\"width:16px;height:16px\" /> <a href=\""+v+"\" target=\"_blank\">此主题有一个“"+up_file_endname+"”格式的附件，点击此处下载</a>";
				}
			}
			else
			{
				return "";
			}
		}

		private void redir(string msg, bool ispreview)
		{
			if(ispreview)
			{
				// p=false is passed on to the error page only for preview submissions.
				Server.Transfer("NowError.aspx?p=false&v=编辑帖子&msg="+msg+"&forum="+forum);
			}
			else
			{
				Server.Transfer("NowError.aspx?v=编辑帖子&msg="+msg+"&forum="+forum);
			}
		}

		private void showemoteimg()
		{
			if(xbv.Can_Emote)
			{
				// The emote images are built once. eimgs keeps its text in view state on later
				// postbacks.
				if(this.ViewState["loaded"]==null)
				{
					string emoteimg="";
					ArrayList emoteall=var.ng_emotelist;
					foreach(string emoteurl in emoteall)
					{
						emoteimg=emoteimg + " <img language=\"javascript\" onclick=\"emote('"+emoteurl+"')\" style=\"CURSOR: hand\" src=\"bbslib/emot/"+emoteurl+".gif\" border=\"0\" />";
					}
                    
					eimgs.Text=emoteimg;

					this.ViewState["loaded"]="ok";
				}
			}
			else
			{
				Table1.Rows[8].Visible=false;
			}
		}

		#endregion
	}
}
