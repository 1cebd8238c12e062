using System;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace bbs
{
	/// <summary>
	/// SendTo 的摘要说明。
	/// </summary>
	public class SendTo : System.Web.UI.Page
	{	
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Table Table1;	
		protected System.Web.UI.WebControls.Table Table2;	
		
		protected System.Web.UI.WebControls.TextBox username;	
		protected System.Web.UI.WebControls.TextBox userpassword;	
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;	
		protected System.Web.UI.WebControls.TextBox f_name;	
		protected System.Web.UI.WebControls.TextBox f_email;	
		protected System.Web.UI.WebControls.TextBox e_title;	
		protected System.Web.UI.WebControls.TextBox e_text;	
		//内置控件	
		protected System.Web.UI.WebControls.Button sendnow;
		protected System.Web.UI.WebControls.Literal addokname;
		protected System.Web.UI.WebControls.Literal returnlink;
		protected Header myheader;	
		protected Footer myfooter;	
		private int forum;	
		private string topic;	
		private bool logined;	
		private var.UserInfo info;	
		private string forumpage;
		
		private void Page_Load(object sender, System.EventArgs e)
		{	// 检查来访用户身份	
			if(Session["Board"]==null)	
			{		
				myheader.user="访客";		
				logined=false;	
			}	
			else	
			{		
				info=(var.UserInfo) Session["Board"];		
				myheader.user=info.UserName;		
				logined=true;	
			}	
			
			// A missing or non-numeric forum value throws here, before the board check below can
			// show its error page.
			forum=int.Parse(Request.QueryString["forum"]);	
			// Encoded because it is pasted into the "|"-separated header info and into link query
			// strings.
			forumpage=Server.UrlEncode(Request.QueryString["forumpage"]);
			// Server.Transfer ends this request, so nothing after a failed check runs.
			if(!var.ng_boardlist.ContainsKey(forum))		
				Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");	
			if(!var.ng_opensendmail)		
				Server.Transfer("Errors.aspx?v=发送帖子&msg=论坛没有开放邮件功能，不能使用此功能&forum=" + forum);	
			topic=Request.QueryString["topic"];	
			// Round-tripping through int.Parse leaves only digits, which is what lets topic be
			// pasted into the SQL and the links below; a non-number throws.
			topic=int.Parse(topic).ToString();	
			var.BoardInfo currentboard=(var.BoardInfo) var.ng_boardlist[forum];	
			//设置Skin	
			string ng_currentskin=(var.ng_skins.Contains(currentboard.Skin))?currentboard.Skin:var.ng_defaultskin;	
			
			//判断所有情况,可以访问后继续设置变量
			var.BoardVar boardvar=(currentboard.NewVar)?(var.BoardVar) var.ng_boardvar[forum]:var.systemvar;
			if(currentboard.BoardType=="保密论坛" || boardvar.MustLogin)	
			{		
				//只给保密论坛或需要登录的论坛设置访问权限		
				if(!logined)			
					Response.Redirect ("Login.aspx?forum=" + forum);		
				// Grade 3 and above always pass. A grade 2 user passes only when listed in
				// Manager. Everyone else must be in RightUser or have already entered this forum's
				// password.
				if(currentboard.BoardType=="保密论坛" && myheader.headgrade<3)			
				{			
					// Wrapping the list in commas matches whole names only, e.g. ",amy,bob,"
					// contains ",bob," but not ",bo,"; the match ignores case.
					if(myheader.headgrade!=2 || ("," + currentboard.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1)			
					{				
						if(("," + currentboard.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")==-1 && info.PassForum.IndexOf("|" + forum + "|")==-1)				
							Server.Transfer("LoginSafe.aspx?forum=" + forum);			
					}		
				}	
			}	
			
			ietitle.Text=currentboard.BoardName;	
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(ng_currentskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			
			//最后设置+并输出所有参数
			myheader.forum=forum;	
			myheader.logourl=currentboard.Logo;	
			myheader.logolink="Forums.aspx?forum=" + forum;	
			myheader.info=currentboard.BoardName + "|Forums.aspx?forum=" + forum + "|" + forumpage;
			myheader.ads=currentboard.Ads_Header;
			myfooter.ads=currentboard.Ads_Footer;
				
			// On postback the typed user name must survive, so it is filled in and the form shown
			// only on first load.
			if(!Page.IsPostBack)	
			{		
				if(logined)		
				{			
					username.Text=info.UserName;			
					myheader.CheckMsg();		
				}		
				else		
				{			
					username.Text="访客";		
				}		
				//设置开始状态，对话框状态		
				Table1.Visible=true;		
				Table2.Visible=false;	
			}
		}		
		
		private void sendng_Click(object sender, System.EventArgs e)
		{	
			//取得管理进程	
			inc bic=new inc();	
			//判断所有情况	
			string tmpusername=username.Text.Trim();	
			string backstr=bic.CheckUserName(tmpusername,false);	
			if(backstr!="")		
				Server.Transfer("Errors.aspx?v=发送帖子&msg=" + backstr + "&forum=" + forum);	
			string userpass=userpassword.Text.Trim();	
			// A logged-in user may leave the password blank; the session password is used instead.
			if(userpass=="" && logined) userpass=info.PassWord;
			backstr=bic.CheckPassWord(userpass,false);	
			if(backstr!="")		
				Server.Transfer("Errors.aspx?v=发送帖子&msg=" + backstr + "&forum=" + forum);	
				
			string fname=f_name.Text.Trim();	
			string femail=f_email.Text.Trim();	
			string etitle=e_title.Text.Trim();	
			string etext=e_text.Text.Trim();
			if(fname=="" || femail=="" || etitle=="" || etext=="")		
				Server.Transfer("Errors.aspx?v=发送帖子&msg=所有的项目都必须填写&forum=" + forum);	
				
			//判断是否是合法的email地址	
			System.Text.RegularExpressions.Regex b;	
			b= new System.Text.RegularExpressions.Regex(@"[\w-]+@([\w-]+\.)+[\w-]+");	

			// The pattern is not anchored, so it only needs an address-like part somewhere in the
			// text; a double quote is refused on its own.
			if(!b.IsMatch(femail) || femail.IndexOf("\"")!=-1)		
				Server.Transfer("Errors.aspx?v=发送帖子&msg=您所填写的朋友的电子邮件地址无效&forum=" + forum);	
				
			//现在开始查询数据资料	
			string mymail="";	
			OleDbConnection myConnection=new OleDbConnection(var.ng_conn);	
			myConnection.Open();	
			OleDbCommand myCommand=new OleDbCommand();	
			myCommand.Connection=myConnection;	
			// The database is checked only when the name or password differs from the session,
			// otherwise the session email is used.
			if(!logined || tmpusername!=info.UserName  || userpass!=info.PassWord)	
			{		
				myCommand.CommandText="select [username],[userpassword],[email],[ipaddress] from [ng_user] where [username]=?";		
				myCommand.Parameters.Add( new OleDbParameter("username",OleDbType.VarWChar ,12,"username"));		
				myCommand.Parameters["username"].Value=tmpusername;		
				OleDbDataReader myReader=myCommand.ExecuteReader();	
				if(myReader.Read())		
				{	 
					// The typed password is encoded with the row's ipaddress value before
					// comparing it with the stored one.
					if(bic.encodePWD(userpass,myReader["ipaddress"].ToString())==myReader["userpassword"].ToString())			
					{	
						// Takes the name as stored, so the mail and header use its spelling.
						tmpusername=myReader["username"].ToString();				
						mymail=myReader["email"].ToString();				
						myReader.Close();			
					}			
					else			
					{				
						myReader.Close();				
						myConnection.Close();				
						myConnection.Dispose();				
						Server.Transfer("Errors.aspx?v=发送帖子&msg=您的密码不正确&forum=" + forum);			
					}		
				}		
				else		
				{			
					myReader.Close();			
					myConnection.Close();			
					myConnection.Dispose();			
					Server.Transfer("Errors.aspx?v=发送帖子&msg=您填写的用户名不存在&forum=" + forum);		
				}	
			}	
			else	
			{		
				mymail=info.Email;	
			}	
			
			// forum and topic are integers here, so only isdeleted needs a parameter; deleted
			// topics count as missing.
			myCommand.CommandText="select [ng_title] from [ng_topic] where [forumid]=" + forum + " and [isdeleted]<>? and [id]=" + topic;	
			myCommand.Parameters.Clear();
			myCommand.Parameters.Add( new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));	
			myCommand.Parameters["isdeleted"].Value=true;	
			OleDbDataReader newReader=myCommand.ExecuteReader();	
			if(!newReader.Read())	
			{		
				newReader.Close();		
				myConnection.Close();		
				myConnection.Dispose();		
				Server.Transfer("Errors.aspx?v=发送帖子&msg=该帖子并不存在&forum=" + forum);	
			}	
			string threadname=newReader["ng_title"].ToString();	
			newReader.Close();
			myheader.user=tmpusername;	
			myheader.MsgConn=myConnection;	
			myConnection.Close();	
			myConnection.Dispose();
			
			//以下开始发邮件	
			ESmtpMail newman=new ESmtpMail();	
			newman.MailDomain=var.ng_mailServer;	
			newman.From=var.ng_mailFrom;	
			newman.FromName=tmpusername;	
			newman.ReplyTo=mymail;	
			newman.AddRecipient(femail);	
			newman.Priority="high";	
			newman.Subject=etitle;
			newman.Body=fname + "：\r\n\r\n" + etext + "\r\n------------------------------------\r\n该帖子主题：" + threadname + "\r\n该帖子URL：" + var.ng_boardurl + "Topics.aspx?forum=" + forum + "&topic=" + topic + "\r\n\r\n\r\n------------------------------------\r\nBoard由ExampleSoft荣誉出品\r\n(http://www.examplesoft.example)";	
			newman.RecipientName=fname;	
			// Send returns false rather than throwing, so failure goes to the error page and
			// success swaps the form for the result table.
			if(newman.Send()==true)	
			{		
				//显示成功信息		
				Table1.Visible=false;		
				Table2.Visible=true;		
				addokname.Text=tmpusername;		
				// The markup closes and reopens li elements, so the page must wrap this literal in
				// an outer li.
				returnlink.Text="<a id=\"backforumlink\" href=\"Topics.aspx?forum=" + forum + "&forumpage=" + forumpage + "&topic=" + topic + "\">返回此帖子</a></li><li><a href=\"Forums.aspx?forum=" + forum + "&forumpage=" + forumpage + "\">返回来访论坛</a></li><li><a href=\"Board.aspx\">返回论坛首页</a>";	
			}	
			else	
			{		
				Server.Transfer("Errors.aspx?v=发送帖子&msg=邮件发送失败，请检查您是否正确填写了邮件地址&forum=" + forum);	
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
			this.sendnow.Click += new System.EventHandler(this.sendng_Click);
		}
		#endregion
	}
}
