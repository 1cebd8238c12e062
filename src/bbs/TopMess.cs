namespace bbs
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	/// <summary>
	/// TopMess 的摘要说明。
	/// </summary>
	public class TopMess : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		int id,forum;
		bool logined;
		@var.UserInfo info;
		@var.BoardInfo bi;
		protected System.Web.UI.WebControls.LinkButton dellink;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;
	

		/// <summary>
		/// Runs on every request, postbacks included, so forum, id, bi, logined and info are set
		/// before dellink_Click reads them. Server.Transfer and Response.Redirect end the request,
		/// so a failed check stops the rest of this method.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A missing forum or id makes Trim throw, and non-numeric text makes int.Parse throw.
			forum=int.Parse(Request.QueryString["forum"].Trim());
			id=int.Parse(Request.QueryString["id"].Trim());

			if(!@var.ng_boardlist.ContainsKey(forum))
			{
				Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
			}
			bi=(@var.BoardInfo) @var.ng_boardlist[forum];
			string skin=@var.ng_skins.Contains(bi.Skin)?bi.Skin:@var.ng_defaultskin;

			@var.BoardVar bv=bi.NewVar?((@var.BoardVar) @var.ng_boardvar[forum]):@var.systemvar;

			if(!bv.open_note)
			{
				Server.Transfer("Errors.aspx?p=false&v=查看公告&msg=此论坛并没有打开公告功能&forum="+forum);
			}

			inc myinc=new inc();

			int ts;
			if(Session["Board"]==null)
			{
				if(bi.BoardType=="保密论坛" || bv.MustLogin)
				{
					Response.Redirect("Login.aspx?forum="+forum);
				}
				logined=false;
				ts=@var.ng_timespan;
				Table1.Rows[1].Visible=false;
			}
			else
			{
				logined=true;
				info=(@var.UserInfo) Session["Board"];
				ts=info.TimeSpan;
				int hg=myinc.getheadgrade(info.UserName);
				// Names are wrapped in commas so only whole entries match: user "to" is not found
				// in ",tom,jerry,".
				if(hg>2 || (hg==2 && ("," + bi.Manager.ToLower()+",").IndexOf("," + info.UserName.ToLower() + ",")!=-1))
				{
					// Row 1 follows the same rule dellink_Click enforces: grade above 2, or grade
					// 2 and listed in bi.Manager.
					Table1.Rows[1].Visible=true;
				}
				else
				{
					// PassForum is matched the same way with "|" separators, e.g. "|3|" for forum
					// 3.
					if(bi.BoardType=="保密论坛" && ("," + bi.RightUser.ToLower()+",").IndexOf("," + info.UserName.ToLower()+",")==-1 && info.PassForum.IndexOf("|"+forum+"|")==-1)
					{
						Server.Transfer("LoginSafe.aspx?forum="+forum);
					}
					Table1.Rows[1].Visible=false;
				}
			}

			if(!Page.IsPostBack)
			{
				OleDbConnection objConn=new OleDbConnection(@var.ng_conn);
				objConn.Open();
				OleDbCommand objCmd=new OleDbCommand("select [smsgtitle],[smsgtext],[smsgwriter],[smsgwritetime] from [ng_msg] where [smsgforum]="+forum+" and [id]="+id,objConn);
				OleDbDataReader objR=objCmd.ExecuteReader();
				if(!objR.Read())
				{
					objR.Close();
					objConn.Close();
					objConn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=查看公告&msg=此公告不存在，可能已经被删除&forum="+forum);
				}
				Table1.Rows[0].Cells[0].Text=Server.HtmlEncode(objR["smsgtitle"].ToString()).Replace(" ","&nbsp;");
				myinc.Is_Sign=true;
				myinc.Can_Html=bv.Can_Html;
				myinc.Can_NG=bv.Can_NG;
				myinc.Can_NG_Flash=bv.Can_NG_Flash;
				myinc.Can_NG_Font=bv.Can_NG_Font;
				myinc.Can_NG_Img=bv.Can_NG_Img;
				myinc.Can_NG_Media=bv.Can_NG_Media;
				myinc.Can_NG_Sound=bv.Can_NG_Sound;

				Table1.Rows[2].Cells[0].Text="<br />"+myinc.Code_Format(objR["smsgtext"].ToString())+"<br />";
				// ts shifts the stored time by whole hours: 10:00 with ts 8 shows as 18:00.
				Table1.Rows[3].Cells[0].Text="<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"90%\">\r\n<tr>\r\n<td width=\"50%\"><nobr><b>发布人：</b><a href=\"UserInfo.aspx?name="+objR["smsgwriter"]+"\">"+objR["smsgwriter"]+"</a></nobr></td>\r\n<td width=\"50%\" align=\"right\"><nobr><b>发布时间：</b>"+((DateTime) objR["smsgwritetime"]).AddHours(ts)+"</nobr></td>\r\n</tr>\r\n</table>";
				objR.Close();

				objConn.Close();
				objConn.Dispose();
			}

			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=bi.BoardName;
			Table1.Visible=true;
			Table2.Visible=false;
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
			this.dellink.Click += new System.EventHandler(this.dellink_Click);

		}
		#endregion

		/// <summary>
		/// Grade below 2 is refused, grade 2 must also appear in bi.Manager, and higher grades may
		/// delete in any board.
		/// </summary>
		private void dellink_Click(object sender, System.EventArgs e)
		{
			// Delete notice
			if(!logined)
			{
				Server.Transfer("Errors.aspx?p=false&v=删除公告&msg=您没有登录，没有权限进行操作&forum="+forum);
			}
			inc myinc=new inc();

			int hg=myinc.getheadgrade(info.UserName);
			if(hg<2)
			{
				Server.Transfer("Errors.aspx?p=false&v=删除公告&msg=您不是管理员，没有权限进行操作&forum="+forum);
			}
			if(hg==2 && ("," + bi.Manager.ToLower()+",").IndexOf("," + info.UserName.ToLower() + ",")==-1)
			{
				Server.Transfer("Errors.aspx?p=false&v=删除公告&msg=您不是该版块的版主，没有权限进行操作&forum="+forum);
			}

			OleDbConnection objConn=new OleDbConnection(@var.ng_conn);
			objConn.Open();
			OleDbCommand objCmd=new OleDbCommand("delete from [ng_msg] where [smsgforum]="+forum+" and [id]="+id,objConn);

			// Zero rows means the notice was already gone or id does not belong to this forum.
			if(objCmd.ExecuteNonQuery()<1)
			{
				objConn.Close();
				objConn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=删除公告&msg=没有成功删除公告&forum="+forum);
			}
			objConn.Close();
			objConn.Dispose();
			
			Table1.Visible=false;
			Table2.Visible=true;
		}
	}
}
