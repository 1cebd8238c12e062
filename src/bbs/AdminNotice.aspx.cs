using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// 编辑或删除公告的类
	/// </summary>
	public class AdminNotice : System.Web.UI.Page
	{	
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;

		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;

		protected System.Web.UI.WebControls.TextBox username;
		protected System.Web.UI.WebControls.TextBox userpassword;

		protected System.Web.UI.WebControls.TextBox inng_title;
		protected System.Web.UI.WebControls.TextBox inpost;

		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;

		protected System.Web.UI.WebControls.Literal addokname;
		protected System.Web.UI.WebControls.Literal returnlink;

		protected System.Web.UI.WebControls.Button addnow;

		protected Header myheader;
		protected Footer myfooter;

		private @var.UserInfo info;
		
		/// <summary>
		/// 是否已经登陆
		/// </summary>
		private bool logined;
		/// <summary>
		/// 论坛的ID号
		/// </summary>
		private int forum;
		/// <summary>
		/// 所在论坛的论坛资料
		/// </summary>
		private @var.BoardInfo bi;

		inc bic = new inc();

		private string action;
		private string id;
		private string tinposttitle;
		private string tinpost;

		/// <summary>
		/// Runs the same user, board and access checks as the page that adds notices, and also
		/// reads the notice id and the action.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 取得用户的资料
			//
			if(Session["Board"]==null)
			{
				myheader.user="访客";
				logined=false;
			}
			else
			{
				info=(@var.UserInfo)Session["Board"];
				myheader.user=info.UserName;//检查是否已经登陆
				logined=true;
			}

			//获得论坛的ID
			String strforum=Request.QueryString["forum"];
			// The id is parsed and printed back, so only integer text reaches the SQL strings
			// below. A missing or non-numeric id throws.
			id=Int32.Parse(Request.QueryString["id"]).ToString();				//获得编辑或删除公告的ID号
			String skin;
			if(strforum==null || strforum=="")//如果是-1就是首页
			{
				myheader.logourl=@var.ng_logo;
				myheader.logolink="Board.aspx";
				myheader.ads=@var.ng_ads_header;
				myfooter.ads=@var.ng_ads_footer;

				skin=@var.ng_defaultskin;
				ietitle.Text=@var.ng_boardname;
				myheader.info="公告管理";
				forum=-1;
			}
			else
			{
				forum=Int32.Parse(strforum);
				//如果请求的论坛ID不存在就返回错误页面
				//
				if(!@var.ng_boardlist.ContainsKey(forum))
				{
					// Server.Transfer ends the request, so the lookup below only runs for a listed
					// board.
					Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
				}

				myheader.forum=forum;
				bi=(@var.BoardInfo)@var.ng_boardlist[forum];
			
				myheader.logourl=bi.Logo;
				myheader.logolink="Forums.aspx?forum="+strforum;
				myheader.ads=bi.Ads_Header;
				myfooter.ads=bi.Ads_Footer;
	
				if((@var.ng_skins.Contains(bi.Skin))==true)
				{
					skin=bi.Skin;
				}
				else
				{
					skin=@var.ng_defaultskin;
				}
				@var.BoardVar nv;
				if(bi.NewVar==true)
					nv=(@var.BoardVar)@var.ng_boardvar[forum];
				else
					nv=@var.systemvar;

				//保密论坛需要登陆，如果你把这两个if反过来可能会造成死循环。
				//
				if((bi.BoardType=="保密论坛")||nv.MustLogin)
				{
					// The redirect ends the request, so the check below reads info only when a
					// user is logged in.
					if(logined==false)
					{
						Response.Redirect("Login.aspx?forum="+forum);
					}
				}

				//判断是否有权限浏览
				//
				if(bi.BoardType=="保密论坛" && myheader.headgrade<3)
				{
					// For Manager "tom,ann", ",tom,ann," contains ",ann," but not ",an,", so only
					// whole names match.
					if (myheader.headgrade==2 && ("," + bi.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")!=-1) 
						;
					else
					{
						if((","+bi.RightUser.ToLower()+",").IndexOf(","+info.UserName.ToLower()+",")!=-1)
							;
						else
						{
							// PassForum holds board ids between pipes. "|3|17|" matches "|17|" but
							// not "|1|".
							if(info.PassForum.IndexOf("|"+forum+"|")==-1)
								Server.Transfer("LoginSafe.aspx?forum="+forum);
						}
					}
				}

				ietitle.Text=bi.BoardName;
				myheader.info=bi.BoardName+"|Forums.aspx?forum="+strforum;
				myheader.moreinfo="公告管理";
			}
			//设置皮肤
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";

			// 检查动作
			//
			action = Request.QueryString["action"];		//获得动作参数

			//第一次打开页面显示表格，按“:)”返回显示欢迎信息
			if(this.Page.IsPostBack==false)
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
				Table1.Visible=true;
				Table2.Visible=false;

				// Any action other than "delete" is treated as an edit.
				if (action == "delete") 
				{										//如果、是删除公告
					// Table rows are addressed by index, so the row order in the markup must stay.
					// Rows 4 to 6 are hidden for a delete.
					Table1.Rows[0].Cells[0].Text="删除公告";  //设置标题

					//修改显示
					Table1.Rows[4].Visible=false;
					Table1.Rows[5].Visible=false;
					Table1.Rows[6].Visible=false;
				}
				else 
				{										//如果是编辑公告
					Table1.Rows[0].Cells[0].Text="编辑公告";	//设置标题

					//打开数据库
					OleDbConnection conn =new OleDbConnection(@var.ng_conn);
					conn.Open();

					// Matching on both forum and id means a notice from another board is not
					// found.
					string strsql = "select [notetitle],[notetext] from [ng_note] where [forum]=" + forum + " and [id]=" + id;
					OleDbCommand sqlcmd = new OleDbCommand(strsql,conn);
					OleDbDataReader dr=sqlcmd.ExecuteReader();

					if (dr.Read())
					{
						inng_title.Text = dr["notetitle"].ToString();
						inpost.Text = dr["notetext"].ToString();
						dr.Close();
						conn.Close();
					}
					else
					{
						dr.Close();
						conn.Close();
						conn.Dispose();
						// st ends the request.
						st("不存在该公告");
					}
					conn.Close();
				}
			}
		}

		/// <summary>
		/// Checks the credentials and grade again, then deletes or updates the notice and rebuilds
		/// the board's headline from the notices that remain.
		/// </summary>
		private void addng_Click(object sender, System.EventArgs e)
		{
			String tinpostusername = username.Text.Trim(); ;
			string errmsg = bic.CheckUserName(tinpostusername,false);
			if (errmsg != "")
				st(errmsg);

			String tuserpassword=userpassword.Text.Trim();
			if (tuserpassword=="" && logined) tuserpassword=info.PassWord;

			errmsg=bic.CheckPassWord(tuserpassword,false);
			if (errmsg != "")
				st(errmsg);

			// Title and text are only read and checked for an edit, since a delete needs neither.
			if (action != "delete") 
			{
				tinposttitle = inng_title.Text.Trim().Replace("\r", "").Replace("\n", ""); 
				tinpost = inpost.Text.Trim();

				if (tinposttitle.Replace("　","")=="") 
					st("公告的标题不能为空");

				if (bic.GetLength(tinposttitle)>80)
					st("公告的标题的长度不能超过40个汉字");

				if (tinpost == "") 
					st("公告的内容不能为空");
			}

			//打开数据库
			OleDbConnection conn =new OleDbConnection(@var.ng_conn);
			conn.Open();

			OleDbCommand cmd=new OleDbCommand();
			cmd.Connection=conn;

			OleDbDataReader dr;
			// !logined short-circuits, so info is only read for a logged-in user.
			if (!logined || tinpostusername != info.UserName || tuserpassword != info.PassWord)
			{
				cmd.CommandText = "select [username],[userpassword],[ipaddress] from [ng_user] where [username]=?";
				cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				cmd.Parameters["username"].Value = tinpostusername;
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					if (bic.encodePWD(tuserpassword,dr["ipaddress"].ToString())==dr["userpassword"].ToString()) 
					{
						tinpostusername = dr["username"].ToString();
						dr.Close();
						// OleDb binds ? by position, so the username parameter must go before the
						// update adds its own.
						cmd.Parameters.Clear();
					}
					else
					{
						dr.Close(); 
						conn.Close();
						conn.Dispose();
						st("您的密码不正确");
					}
				}
				else
				{
					dr.Close(); 
					conn.Close();
					conn.Dispose();
					st("您填写的用户名不存在");
				}
			}

			// The grade is read after user is set to the verified name. Keep this order.
			myheader.user=tinpostusername;//检查是否已经登陆
			int grade=myheader.headgrade;
			// Below grade 2 nobody may manage notices. Grade 2 may do so only in boards that list
			// the user as manager, never on the front page.
			if(grade<2)
			{
				conn.Close();
				conn.Dispose();
				st("您不是管理员，没有权限管理公告");
			}
			if (grade == 2) 
			{
				if (forum == -1)
				{
					conn.Close();
					conn.Dispose();
					st("您不是总版主，没有权限管理首页的公告");
				}
				else if (("," + bi.Manager.ToLower() + ",").IndexOf("," + tinpostusername.ToLower() + ",") == -1) 
				{
					conn.Close();
					conn.Dispose();
					st("您不是该版块的版主，没有权限管理公告");
				}
			}

			if (action == "delete")
			{
				cmd.CommandText = "delete from [ng_note] where [forum]=" + forum + " and [id]=" + id ;
			}
			else 
			{ 
				cmd.CommandText =
					"update [ng_note] set [notetitle]=?, [notetext]=? where [forum]=" + forum + " and [id]=" + id;
				cmd.Parameters.Add(new OleDbParameter("notetitle",OleDbType.VarWChar,100,"notetitle"));
				cmd.Parameters.Add(new OleDbParameter("notetext",OleDbType.VarWChar,0,"notetext"));
				cmd.Parameters["notetitle"].Value = tinposttitle;
				cmd.Parameters["notetext"].Value = tinpost;
			}

			if(cmd.ExecuteNonQuery() < 1) 
			{
				conn.Close();
				conn.Dispose();
				st("更新数据库发生错误");
			}


			// The changed or deleted notice may be the one shown as headline, so the headline is
			// rebuilt from the newest notice left in this forum.
			cmd.CommandText ="select top 1 [forum],[notetitle],[notetime] from [ng_note] where [forum]=" + forum + " order by [notetime] desc" ;
			dr=cmd.ExecuteReader();

			if (dr.Read()) 
			{
				if (forum == -1) 
				{
					// The headline fields are shared by all requests, and the lock keeps the text
					// and its time written together.
					lock(typeof(@var))
					{
						@var.ng_RadioMsg="<a target=\"_blank\" href=\"Notices.aspx\"><b>" +  
							Server.HtmlEncode(bic.CutString(dr["notetitle"].ToString(),25,21)).Replace(" ","&nbsp;") + "</b></a>";
						@var.ng_RadioMsgTime = (DateTime)dr["notetime"];
					}
				}
				else 
				{
					lock(typeof(@var))
					{
						bi.RadioMsg="<a target=\"_blank\" href=\"Notices.aspx?forum=" + dr["forum"] + "\"><b>" +      
							Server.HtmlEncode(bic.CutString(dr["notetitle"].ToString(),25,21)).Replace(" ","&nbsp;") + "</b></a>";
						bi.RadioMsgTime = (DateTime)dr["notetime"];
						// bi is stored back so the board list holds the new headline.
						@var.ng_boardlist[forum] = bi;
					}
				}
			}
			else 
			{
				// When no notice is left, the headline text is cleared and its time stays as it
				// was.
				if (forum == -1) 
				{
					lock(typeof(@var))
					{
						@var.ng_RadioMsg = "";
					}
				}
				else 
				{
					lock(typeof(@var))
					{
						bi.RadioMsg = "";
						@var.ng_boardlist[forum] = bi;
					}
				}
			}
			// The reader is closed before the connection.
			dr.Close();
			myheader.MsgConn = conn;
			conn.Close();
			conn.Dispose();

			//页面切换
			//
			Table1.Visible=false;
			Table2.Visible=true;
			
			addokname.Text=tinpostusername;
			//修改回去你来的首页链接
			
			if (forum == -1) 
			{
				returnlink.Text="<a href=\"Board.aspx\" id=\"backforumlink\">返回论坛首页</a></li><li><a href=\"javascript:window.close()\">关闭窗口</a>";
			}
			else 
			{
				returnlink.Text="<a href=\"Forums.aspx?forum="+forum+"\" id=\"backforumlink\">返回来访论坛</a></li><li><a href=\"Board.aspx\">返回论坛首页</a></li><li><a href=\"javascript:window.close()\">关闭窗口</a>";
			}
		}
		/// <summary>
		/// Shows msg on the error page. Server.Transfer ends the request, so callers never continue
		/// past it. The front page (-1) sends no forum value.
		/// </summary>
		private void st(String msg)
		{

			if (forum == -1)
			{
				Server.Transfer("Errors.aspx?v=公告管理&msg="+msg);
			}
			else
			{
				Server.Transfer("Errors.aspx?v=公告管理&msg="+msg+"&forum="+forum);
			}
		}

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
			this.addnow.Click += new System.EventHandler(this.addng_Click);
		}
	}
}
