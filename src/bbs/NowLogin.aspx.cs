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
		protected Header myheader;
		protected Footer myfooter;
		protected var.UserInfo info;	//保存用户信息的对象
		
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
			if(Session["Board"]==null)		//没有登录
			{
				myheader.user="访客";
				logined=false;
			}
			else
			{
				info=(var.UserInfo)Session["Board"];
				myheader.user=info.UserName;
				logined=true;
				oldname=info.UserName;
			}
			
			forumid=Request.QueryString["forum"];
			if(forumid==null || forumid=="")
			{
				myheader.logolink="Board.aspx";
			}
			else
			{
				// This throws if the forum query value is not numeric.
				myheader.forum=int.Parse(forumid);
				myheader.logolink="Forums.aspx?forum="+forumid;
				loginokurl.NavigateUrl="Forums.aspx?forum="+forumid;
			}
			
			//显示皮肤和标题
			string skin=var.ng_defaultskin;
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;

			//显示页首页脚
			myheader.logourl=var.ng_logo;
			myheader.ads=var.ng_ads_header;
			myfooter.ads=var.ng_ads_footer;

			//读取Cookie
			if(!this.Page.IsPostBack)		//第一次载入
			{
				myheader.CheckMsg();

				Table4.Visible=false;

				if(logined)		//转到本论坛
				{
					login_username.Text=info.UserName;
					bic.OnlineUp(false,info.UserName,"准备登录论坛",-1,"论坛登录页面");
				}
				else		//转到目的论坛
				{
					login_username.Text="访客";
					bic.OnlineUp(true,Session.SessionID,"准备登录论坛",-1,"论坛登录页面");
				}

				writemore.Attributes.Add("onclick","sm()");

				if(Request.Cookies["ng_config"]==null)
				{
					cookietime.SelectedIndex=0;
					hiddenlogin.SelectedIndex=0;
					webicq.SelectedIndex=0;
					webicqbak.Style["display"]="none";
					onlineview.SelectedIndex=var.ng_openonlineview?0:1;
					newtmode.SelectedIndex=var.ng_newtmodehigh?0:1;
					seetopic.SelectedIndex=0;
					windowmode.SelectedIndex=0;

					disableico.Checked=var.ng_disableico;
					disableico.Enabled=!var.ng_disableico;
					disabletext.Checked=var.ng_disabletext;
					disabletext.Enabled=!var.ng_disabletext;
					
					webicqmode.SelectedIndex=var.ng_msgnewwindow?0:1;
					writemore.Checked=var.ng_logwritemore;
				}
				else
				{
					HttpCookie cookie=Request.Cookies["ng_config"];

					// These parses throw if the cookie lacks a key or holds a non-numeric or
					// non-boolean value. The keys match the ones written in loginnow_Click.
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

					// A site-wide switch overrides the saved choice and locks the checkbox.
					if(var.ng_disableico)
					{
						disableico.Checked=true;
						disableico.Enabled=false;
					}
					else
					{
						disableico.Checked=bool.Parse(cookie.Values["disableico"]);
					}

					if(var.ng_disabletext)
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
			string checkresult;
			checkresult=bic.CheckUserName(username,false);
			if(checkresult!="")
			{
				// Server.Transfer ends the current request, so nothing below runs after a failed
				// check.
				Server.Transfer("Errors.aspx?v=用户登录&msg="+checkresult);
			}
			
			//密码的服务器端验证
			string pwd=login_password.Text.Trim();
			// An empty password field with an existing session reuses the session's password, so a
			// logged-in user can switch options without retyping it.
			if(pwd=="" && logined) pwd=info.PassWord;
			checkresult=bic.CheckPassWord(pwd,false);
			if(checkresult!="")
			{
				Server.Transfer("Errors.aspx?v=用户登录&msg="+checkresult);
			}
			
			//打开数据库
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			
			//检测当前用户
			OleDbCommand command=new OleDbCommand("select [username],[userpassword],[email],[ipaddress],[timespan],[lastread] from [ng_user] where [username]=?",conn);
			command.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			command.Parameters["username"].Value=username;
			OleDbDataReader datareader=command.ExecuteReader();
			if(datareader.Read())
			{
				//下面检测密码是否相同
				if(bic.encodePWD(pwd,datareader["ipaddress"].ToString())==datareader["userpassword"].ToString())
				{
					// The name is taken from the row so later keys use the stored form of the
					// name.
					username=datareader["username"].ToString();

					//用户登录正常，获得用户的信息
					var.UserInfo userinfo=bic.ReadUserInfo(datareader,pwd);
					string pwdkey=datareader["userpassword"].ToString();	//保存登录信息时 Cookie 中记录加密后的密码
					datareader.Close();					
					Session["Board"]=userinfo;
					// The update adds its own parameters, including a new username entry.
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
					// The hiddenlogin item values must parse as booleans.
					bic.OnlineAdd(userinfo.MyIP,userinfo.MyLocation,username,myheader.headgrade,"正在登录论坛",-1,"论坛登录页面",bool.Parse(cookieonlinehide));
					
					//设置登录状态记录
					int cookietime=int.Parse(this.cookietime.SelectedItem.Value.Trim());
					if(cookietime==0)
					{
						bic.SetCookie_UserInfo("","",DateTime.MaxValue);
					}
					else if(cookietime==-1)
					{
						bic.SetCookie_UserInfo(username,pwdkey,DateTime.MaxValue);
					}
					else
					{
						bic.SetCookie_UserInfo(username,pwdkey,DateTime.Now.AddDays(cookietime));
					}

					// A non-numeric reload interval is stored as empty instead of failing the
					// login.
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
					// The sidebar and catalog values are not on this form. They are carried over
					// from the old cookie, or from site defaults, so rewriting the cookie does not
					// reset them.
					if(Request.Cookies["ng_config"]==null)
					{
						cookielmboard=var.ng_openlmboard.ToString();
						cookiemyinfo=var.ng_openmyinfo.ToString();
						cookiehideedcatlog="|";
					}
					else
					{
						HttpCookie cookie=Request.Cookies["ng_config"];

						cookielmboard=cookie.Values["lmboard"];
						cookiemyinfo=cookie.Values["myinfo"];
						cookiehideedcatlog=cookie.Values["hideedcatlog"];
					}
				
					//建立cookie
					HttpCookie hcBoard=new HttpCookie("ng_config");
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
							// Messaging is on but no away text was given, so a default is stored.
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
					// The index is stored, not the value, because Page_Load restores it with
					// SelectedIndex.
					hcBoard.Values.Add("savetimeindex",this.cookietime.SelectedIndex.ToString());
					hcBoard.Expires=DateTime.MaxValue;
					Response.AppendCookie(hcBoard);

					//以下设置登录赠送
					var.UserValue userval=(var.UserValue)var.ng_uservalue["login"];
					// OleDb binds the ? placeholders by position, not by name, so the three
					// parameters below must be added in the order lastgone, leavemsg, username.
					// The reward amounts are joined into the SQL text directly.
					command.CommandText="update [ng_user] set [mymoney]=[mymoney]+"+userval.money+",[addjy]=[addjy]+"+userval.jy+",[meili]=[meili]+"+userval.ml+",[lastgone]=?,[visitnum]=[visitnum]+1,[leavemsg]=? where [username]=?";
					command.Parameters.Add(new OleDbParameter("lastgone",OleDbType.VarWChar,20,"lastgone"));
					command.Parameters.Add(new OleDbParameter("leavemsg",OleDbType.VarWChar,50,"leavemsg"));
					command.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
					command.Parameters["lastgone"].Value=DateTime.Now;
					command.Parameters["leavemsg"].Value=cookiewebicq;
					command.Parameters["username"].Value=username;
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
					Server.Transfer("Errors.aspx?v=用户登录&msg=你的密码不正确");
				}
			}
			else
			{
				datareader.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=用户登录&msg=你所填写的用户名不存在");
			}
		}

	}
}
