namespace bbs
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	public class NowLogin : System.Web.UI.Page
	{
		//声明服务器端控件
		protected Literal iecss;
		protected Literal ietitle;
		protected NowHeader myheader;
		protected NowFooter myfooter;
		protected x.UserInfo info;	//保存用户信息的对象
		
		//声明form内控件
		protected TextBox login_username;
		protected TextBox login_password;
		protected RadioButtonList hiddenlogin;
		protected RadioButtonList cookietime;
		protected RadioButtonList webicq;
		protected TextBox webicqbak;
		protected RadioButtonList onlineview;
		protected RadioButtonList newtmode;
		protected DropDownList seetopic;
		protected RadioButtonList windowmode;
		protected CheckBox disableico;
		protected CheckBox disabletext;
		protected CheckBox disableimg;
		protected RadioButtonList webicqmode;
		protected TextBox reloadspan;
		protected Button loginnow;
		protected HtmlInputHidden hiddenpassword;
		
		//声明登录成功面板内控件
		protected Literal loginokname;
		protected HyperLink loginokurl;

		private inc bic=new inc();
		private string forumid;

		protected Table Table1;
		protected Table Table2;
		protected Table Table3;
		protected Table Table4;
		protected CheckBox writemore;

		//声明共享变量
		private bool logined;
		private string oldname;


		///<summary>
		///页面初始化化
		///</summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//读取Session
			if(Session["NowBoard"]==null)		//没有登录
			{
				myheader.user="客人";
				logined=false;
			}
			else
			{
				info=(x.UserInfo)Session["NowBoard"];
				myheader.user=info.UserName;
				logined=true;
				oldname=info.UserName;
			}
			
			forumid=Request.QueryString["forum"];
			if(forumid==null || forumid=="")
			{
				myheader.logolink="NowBoard.aspx";
			}
			else
			{
				myheader.forum=int.Parse(forumid);
				myheader.logolink="NowForums.aspx?forum="+forumid;
				loginokurl.NavigateUrl="NowForums.aspx?forum="+forumid;
			}
			
			//显示皮肤和标题
			string skin=var.now_defaultskin;
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.now_boardname;

			//显示页首页脚
			myheader.logourl=var.now_logo;
			myheader.ads=var.now_ads_header;
			myfooter.ads=var.now_ads_footer;

			//读取Cookie
			if(!this.Page.IsPostBack)		//第一次载入
			{
				myheader.CheckMsg();

				Table4.Visible=false;

				if(logined)		//转到本论坛
				{
					login_username.Text=info.UserName;
					hiddenpassword.Value=info.PassWord;
					bic.OnlineUp(false,info.UserName,"准备登录论坛",-1,"论坛登录页面");
				}
				else		//转到目的论坛
				{
					login_username.Text="客人";
					bic.OnlineUp(true,Session.SessionID,"准备登录论坛",-1,"论坛登录页面");
				}

				writemore.Attributes.Add("onclick","sm()");

				if(Request.Cookies["nb_config"]==null)
				{
					cookietime.SelectedIndex=0;
					hiddenlogin.SelectedIndex=0;
					webicq.SelectedIndex=0;
					webicqbak.Style["display"]="none";
					onlineview.SelectedIndex=var.now_openonlineview?0:1;
					newtmode.SelectedIndex=var.now_newtmodehigh?0:1;
					seetopic.SelectedIndex=0;
					windowmode.SelectedIndex=0;

					disableico.Checked=var.now_disableico;
					disableico.Enabled=!var.now_disableico;
					disabletext.Checked=var.now_disabletext;
					disabletext.Enabled=!var.now_disabletext;
					
					webicqmode.SelectedIndex=var.now_msgnewwindow?0:1;
					writemore.Checked=var.now_logwritemore;
				}
				else
				{
					HttpCookie cookie=Request.Cookies["nb_config"];

					cookietime.SelectedIndex=int.Parse(cookie.Values["savetimeindex"]);

					hiddenlogin.SelectedIndex=cookie.Values["onlinehide"]=="True"?1:0;
					
					if(cookie.Values["webicqbak"]=="")
					{
						webicq.SelectedIndex=0;
						webicqbak.Style["display"]="none";
					}
					else
					{
						webicq.SelectedIndex=1;
						webicqbak.Text=cookie.Values["webicqbak"];
					}
					
					onlineview.SelectedIndex=cookie.Values["onlineview"]=="True"?0:1;

					newtmode.SelectedIndex=cookie.Values["newtmodehigh"]=="True"?0:1;

					bic.SetSelected(seetopic,cookie.Values["seetopic"],true);

					windowmode.SelectedIndex=cookie.Values["windowmodeself"]=="True"?0:1;

					if(var.now_disableico)
					{
						disableico.Checked=true;
						disableico.Enabled=false;
					}
					else
					{
						disableico.Checked=bool.Parse(cookie.Values["disableico"]);
					}

					if(var.now_disabletext)
					{
						disabletext.Checked=true;
						disabletext.Enabled=false;
					}
					else
					{
						disabletext.Checked=bool.Parse(cookie.Values["disabletext"]);
					}

					disableimg.Checked=bool.Parse(cookie.Values["disableimg"]);

					webicqmode.SelectedIndex=cookie.Values["msgnewwindow"]=="True"?0:1;

					reloadspan.Text=cookie.Values["reloadtime"];

					writemore.Checked=bool.Parse(cookie.Values["logwritemore"]);
				}
			}

		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		///<summary>
		///设计器产生的方法
		///</summary>
		private void InitializeComponent()
		{
			this.loginnow.Click+=new EventHandler(loginnow_Click);
			this.Load+=new EventHandler(Page_Load);
		}


		///<summary>
		///检查用户登录论坛
		///</summary>
		private void loginnow_Click(object sender, EventArgs e)
		{
			//用户名的服务器端验证
			string username=login_username.Text.Trim();
			string mailkey;
			mailkey=bic.CheckUserName(username,false);
			if(mailkey!="")
			{
				Server.Transfer("NowError.aspx?v=用户登录&msg="+mailkey);
			}
			
			//密码的服务器端验证
			string pwd=login_password.Text.Trim();
			mailkey=bic.CheckPassWord(pwd,false);
			if(mailkey!="")
			{
				Server.Transfer("NowError.aspx?v=用户登录&msg="+mailkey);
			}
			
			//打开数据库
			OleDbConnection conn=new OleDbConnection(var.now_conn);
			conn.Open();
			
			//检测当前用户
			OleDbCommand command=new OleDbCommand("select [now_username],[now_password],[emailaddress],[ipaddress],[timespan],[lastread] from [reguser] where [now_username]=?",conn);
			command.Parameters.Add(new OleDbParameter("now_username",OleDbType.VarWChar,12,"now_username"));
			command.Parameters["now_username"].Value=username;
			OleDbDataReader datareader=command.ExecuteReader();
			if(datareader.Read())
			{
				//下面检测密码是否相同
				if(bic.encodePWD(pwd,datareader["ipaddress"].ToString())==datareader["now_password"].ToString())
				{
					username=datareader["now_username"].ToString();

					//用户登录正常，获得用户的信息
					x.UserInfo userinfo=new x.UserInfo();
					userinfo.UserName=username;
					userinfo.PassWord=pwd;
					userinfo.Email=datareader["emailaddress"].ToString();					
					userinfo.TimeSpan=(int)datareader["timespan"];
					userinfo.LastRead=(DateTime)datareader["lastread"];
					datareader.Close();					
					userinfo.PassForum="|";
					userinfo.MyIP=Request.UserHostAddress;
					userinfo.MyLocation=bic.FoundWhere(userinfo.MyIP);
					Session["NowBoard"]=userinfo;
					command.Parameters.Clear();
					myheader.user=username;
					loginokname.Text=username;
					
					//初始化用户
					if(logined)
					{
						bic.OnlineDel(false,oldname);
					}
					else
					{
						bic.OnlineDel(true,Session.SessionID);
					}

					string cookieonlinehide=hiddenlogin.SelectedItem.Value;
					bic.OnlineAdd(userinfo.MyIP,userinfo.MyLocation,username,myheader.headgrade,"正在登录论坛",-1,"论坛登录页面",bool.Parse(cookieonlinehide));
					
					//设置登录状态记录
					int cookietime=int.Parse(this.cookietime.SelectedItem.Value.Trim());
					if(cookietime==0)
					{
						bic.SetCookie_UserInfo("","",DateTime.MaxValue);
					}
					else if(cookietime==-1)
					{
						bic.SetCookie_UserInfo(username,pwd,DateTime.MaxValue);
					}
					else
					{
						bic.SetCookie_UserInfo(username,pwd,DateTime.Now.AddDays(cookietime));
					}

					string cookiereloadtime;
					try
					{
						cookiereloadtime=int.Parse(reloadspan.Text.Trim()).ToString();
					}
					catch
					{
						cookiereloadtime="";
					}

					//读取不被改变的Cookies的值
					string cookielmboard;
					string cookiemyinfo;
					string cookiehideedcatlog;
					if(Request.Cookies["nb_config"]==null)
					{
						cookielmboard=var.now_openlmboard.ToString();
						cookiemyinfo=var.now_openmyinfo.ToString();
						cookiehideedcatlog="|";
					}
					else
					{
						HttpCookie cookie=Request.Cookies["nb_config"];

						cookielmboard=cookie.Values["lmboard"];
						cookiemyinfo=cookie.Values["myinfo"];
						cookiehideedcatlog=cookie.Values["hideedcatlog"];
					}
				
					//建立cookie
					HttpCookie hcBoard=new HttpCookie("nb_config");
					string cookiewebicq;
					if(webicq.SelectedIndex==0)		//关闭
					{
						cookiewebicq="";
						hcBoard.Values.Add("webicqbak","");
					}
					else	//开启
					{
						cookiewebicq=webicqbak.Text.Trim();
						if(cookiewebicq=="")
						{
							cookiewebicq="您好，我现在有事，请稍候再和我联系";
						}
						hcBoard.Values.Add("webicqbak",cookiewebicq);
					}
					hcBoard.Values.Add("newtmodehigh",newtmode.SelectedItem.Value.Trim());
					hcBoard.Values.Add("seetopic",seetopic.SelectedItem.Value.Trim());
					hcBoard.Values.Add("windowmodeself",windowmode.SelectedItem.Value.Trim());
					hcBoard.Values.Add("disableico",disableico.Checked.ToString());
					hcBoard.Values.Add("disabletext",disabletext.Checked.ToString());
					hcBoard.Values.Add("disableimg",disableimg.Checked.ToString());
					hcBoard.Values.Add("msgnewwindow",webicqmode.SelectedItem.Value);
					hcBoard.Values.Add("reloadtime",cookiereloadtime);					
					hcBoard.Values.Add("logwritemore",writemore.Checked.ToString());
					hcBoard.Values.Add("lmboard",cookielmboard);
					hcBoard.Values.Add("myinfo",cookiemyinfo);
					hcBoard.Values.Add("onlineview",onlineview.SelectedItem.Value);
					hcBoard.Values.Add("hideedcatlog",cookiehideedcatlog);
					hcBoard.Values.Add("onlinehide",cookieonlinehide);
					hcBoard.Values.Add("savetimeindex",this.cookietime.SelectedIndex.ToString());
					hcBoard.Expires=DateTime.MaxValue;
					Response.AppendCookie(hcBoard);

					//以下设置登录赠送
					x.UserValue userval=(x.UserValue)var.now_uservalue["login"];
					command.CommandText="update [reguser] set [mymoney]=[mymoney]+"+userval.money+",[addjy]=[addjy]+"+userval.jy+",[meili]=[meili]+"+userval.ml+",[lastgone]=?,[visitno]=[visitno]+1,[leavemsg]=? where [now_username]=?";
					command.Parameters.Add(new OleDbParameter("lastgone",OleDbType.VarWChar,20,"lastgone"));
					command.Parameters.Add(new OleDbParameter("leavemsg",OleDbType.VarWChar,50,"leavemsg"));
					command.Parameters.Add(new OleDbParameter("now_username",OleDbType.VarWChar,12,"now_username"));
					command.Parameters["lastgone"].Value=DateTime.Now;
					command.Parameters["leavemsg"].Value=cookiewebicq;
					command.Parameters["now_username"].Value=username;
					command.ExecuteNonQuery();
					myheader.MsgConn=conn;
					conn.Close();
					conn.Dispose();					
					
					//使面板可见，并传递cookie
					Table1.Visible=false;
					Table2.Visible=false;
					Table3.Visible=false;
					Table4.Visible=true;
				}
				else
				{
					datareader.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("NowError.aspx?v=用户登录&msg=你的密码不正确");
				}
			}
			else
			{
				datareader.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("NowError.aspx?v=用户登录&msg=你所填写的用户名不存在");
			}
		}

	}
}
