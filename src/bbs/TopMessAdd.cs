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

	/// <summary>
	/// TopMessAdd 的摘要说明。
	/// </summary>
	public class TopMessAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		bool logined;
		inc bic=new inc();
		@var.UserInfo info;
		@var.BoardInfo bi;
		int forum;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.TextBox username;
		protected System.Web.UI.WebControls.TextBox userpassword;
		protected System.Web.UI.WebControls.TextBox inng_title;
		protected System.Web.UI.WebControls.TextBox inpost;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;
		protected System.Web.UI.WebControls.Literal addokname;
		protected System.Web.UI.WebControls.HyperLink backforumlink;
		protected System.Web.UI.WebControls.Button addnow;

		private void Page_Load(object sender, System.EventArgs e)
		{
			forum=int.Parse(Request.QueryString["forum"].Trim());
			// An empty forumpage falls back to "1". A number is reparsed, so "07" becomes "7", and
			// non-numeric text throws.
			string tpage=Request.QueryString["forumpage"];
			if(tpage==null || tpage=="")
				tpage="1";
			else
				tpage=int.Parse(tpage).ToString();

			if(!@var.ng_boardlist.ContainsKey(forum))
			{
				Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
			}
			bi=(@var.BoardInfo) @var.ng_boardlist[forum];
			@var.BoardVar bv=bi.NewVar?((@var.BoardVar) @var.ng_boardvar[forum]):@var.systemvar;
			// Only the session is read here. The poster is checked again in addng_Click from the
			// typed name and password.
			if(Session["Board"]==null)
			{
				if(bi.BoardType=="保密论坛" || bv.MustLogin)
				{
					Response.Redirect("Login.aspx?forum="+forum);
				}
				logined=false;
			}
			else
			{
				info=(@var.UserInfo) Session["Board"];
				logined=true;
			}
			if(!bv.open_note)
			{
				Server.Transfer("Errors.aspx?p=false&v=查看公告&msg=此论坛并没有打开公告功能&forum="+forum);
			}

			string skin=@var.ng_skins.Contains(bi.Skin)?bi.Skin:@var.ng_defaultskin;
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=bi.BoardName;
			myheader.forum=forum;
			myheader.logourl=bi.Logo;
			myheader.logolink="Forums.aspx?forum="+forum;
			myheader.info=bi.BoardName+"|Forums.aspx?forum="+forum+"|"+tpage;
			myheader.ads=bi.Ads_Header;
			myfooter.ads=bi.Ads_Footer;

			if(!Page.IsPostBack)
			{
				if(logined)
				{
					myheader.user=info.UserName;

					// Grade 3 and above pass, and grade 2 passes if listed in bi.Manager. Others
					// need bi.RightUser or a "|forum|" entry in PassForum. Lists are comma-wrapped
					// so only whole names match.
					if(bi.BoardType=="保密论坛" && myheader.headgrade<3)
					{
						if(myheader.headgrade!=2 || ("," + bi.Manager.ToLower()+",").IndexOf("," + info.UserName.ToLower()+",")==-1)
						{
							if(("," + bi.RightUser.ToLower()+",").IndexOf("," + info.UserName.ToLower()+",")==-1 && info.PassForum.IndexOf("|"+forum+"|")==-1)
							{
								Server.Transfer("LoginSafe.aspx?forum="+forum);
							}
						}
					}
				
					username.Text=info.UserName;
					bic.OnlineUp(false,info.UserName,"发布公告",forum,bi.BoardName);
				}
				else
				{
					myheader.user="访客";
					username.Text="访客";
					bic.OnlineUp(true,Session.SessionID,"发布公告",forum,bi.BoardName);
				}
				myheader.CheckMsg();
				
				Table1.Visible=true;
				Table2.Visible=false;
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
			this.addnow.Click += new System.EventHandler(this.addng_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Checks run in order and each failure transfers away, so later steps can assume the
		/// earlier ones held.
		/// </summary>
		private void addng_Click(object sender, System.EventArgs e)
		{
			// Add notice
			string un=username.Text.Trim();
			string cu=bic.CheckUserName(un,false);
			if(cu!="")
			{
				Server.Transfer("Errors.aspx?v=发布公告&msg="+cu+"&forum="+forum);
			}
			string pwd=userpassword.Text.Trim();
			// A logged-in user may leave the password blank. The session password is used instead,
			// and with an unchanged name the database lookup below is skipped.
			if(pwd=="" && logined) pwd=info.PassWord;
			string cp=bic.CheckPassWord(pwd,false);
			if(cp!="")
			{
				Server.Transfer("Errors.aspx?v=发布公告&msg="+cp+"&forum="+forum);
			}

			string ong_title=inng_title.Text.Trim().Replace("\r","").Replace("\n","");
			string ong_post=inpost.Text.Trim();
			// Full-width spaces are removed too, so a title made only of such spaces counts as
			// empty.
			if(ong_title.Replace("　","")=="")
			{
				Server.Transfer("Errors.aspx?v=发布公告&msg=公告的标题不能为空&forum="+forum);
			}

			if(bic.GetLength(ong_title)>80)
			{
				Server.Transfer("Errors.aspx?v=发布公告&msg=公告的标题的长度不能超过40个汉字&forum="+forum);
			}

			if(ong_post=="")
			{
				Server.Transfer("Errors.aspx?v=发布公告&msg=公告的内容不能为空&forum="+forum);
			}

			if(bic.GetLength(ong_post)>400)
			{
				Server.Transfer("Errors.aspx?v=发布公告&msg=公告的标题的长度不能超过200个汉字&forum="+forum);
			}

			//passed
			OleDbConnection objConn=new OleDbConnection(@var.ng_conn);
			objConn.Open();
			OleDbCommand objCmd=new OleDbCommand();
			objCmd.Connection=objConn;
			
			// The lookup runs for guests and whenever the typed name or password differ from the
			// session. The stored name replaces un, so its spelling is the one saved.
			if(!logined || un!=info.UserName || pwd!=info.PassWord)
			{
				objCmd.CommandText="select [username],[userpassword],[ipaddress] from [ng_user] where [username]=?";
				objCmd.Parameters.Add(new OleDbParameter("username", OleDbType.VarWChar, 12, "username"));
				objCmd.Parameters["username"].Value=un;

				OleDbDataReader objR=objCmd.ExecuteReader();
				if(objR.Read())
				{
					if(bic.encodePWD(pwd,objR["ipaddress"].ToString())==objR["userpassword"].ToString())
					{
						un=objR["username"].ToString();
						objR.Close();
						// Cleared so the insert below starts with an empty parameter list.
						objCmd.Parameters.Clear();
					}
					else
					{
						objR.Close();
						objConn.Close();
						objConn.Dispose();
						Server.Transfer("Errors.aspx?v=发布公告&msg=您的密码不正确&forum="+forum);
					}
				}
				else
				{
					objR.Close();
					objConn.Close();
					objConn.Dispose();
					Server.Transfer("Errors.aspx?v=发布公告&msg=您填写的用户名不存在&forum="+forum);
				}
			}
			// Set before headgrade is read so the checks below rate the name just verified, not
			// the session user.
			myheader.user=un;	//overrite ->>获得基本的权限

			if(bi.BoardType=="保密论坛" && myheader.headgrade<3)
			{
				if(myheader.headgrade!=2 || ("," + bi.Manager.ToLower()+",").IndexOf("," + un.ToLower()+",")==-1)
				{
					if(("," + bi.RightUser.ToLower()+",").IndexOf("," + un.ToLower()+",")==-1 && info.PassForum.IndexOf("|"+forum+"|")==-1)
					{
						objConn.Close();
						objConn.Dispose();
						Server.Transfer("LoginSafe.aspx?forum="+forum);
					}
				}
			}

			//delete the expired notices
			objCmd.CommandText="delete from [ng_msg] where DateDiff(" + (@var.IsSQLServer?"hour":"'h'") + ",smsgwritetime,'" + DateTime.Now + "')>48";
			objCmd.ExecuteNonQuery();
			
			//inset the new notice
			objCmd.CommandText="insert into [ng_msg] ([smsgforum], [smsgtext], [smsgtitle], [smsgwriter], [smsgwritetime]) values (?, ?, ?, ?, ?)";
			// OleDb binds ? placeholders by position, so parameters must be added in the column
			// order of the insert.
			objCmd.Parameters.Add(new OleDbParameter("smsgforum", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "smsgforum", DataRowVersion.Current, null));
			objCmd.Parameters.Add(new OleDbParameter("smsgtext", OleDbType.VarWChar, 0, "smsgtext"));
			objCmd.Parameters.Add(new OleDbParameter("smsgtitle", OleDbType.VarWChar, 80, "smsgtitle"));
			objCmd.Parameters.Add(new OleDbParameter("smsgwriter", OleDbType.VarWChar, 12, "smsgwriter"));
			objCmd.Parameters.Add(new OleDbParameter("smsgwritetime", OleDbType.VarWChar, 20, "smsgwritetime"));
			objCmd.Parameters["smsgforum"].Value=forum;
			objCmd.Parameters["smsgtext"].Value=ong_post;
			objCmd.Parameters["smsgtitle"].Value=ong_title;
			objCmd.Parameters["smsgwriter"].Value=un;
			objCmd.Parameters["smsgwritetime"].Value=DateTime.Now;

			if(objCmd.ExecuteNonQuery()<1)
			{
				objConn.Close();
				objConn.Dispose();
				Server.Transfer("Errors.aspx?v=发布公告&msg=对数据库进行数据更新时发生意外&forum="+forum);
			}

			myheader.MsgConn=objConn;
			objConn.Close();
			objConn.Dispose();

			Table1.Visible=false;
			Table2.Visible=true;
			addokname.Text=un;
			backforumlink.NavigateUrl="Forums.aspx?forum="+forum;
		}
	}
}
