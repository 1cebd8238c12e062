using System;
using System.Data;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// Notices 的摘要说明。
	/// </summary>
	public class Notices : System.Web.UI.Page
	{
	    protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.WebControls.Repeater radios;
		protected int timespan;
		var.UserInfo info;

		protected inc bic = new inc();

		protected string forumstr;
		private void Page_Load(object sender, System.EventArgs e)
		{
			bool myok;
			if(Session["Board"]==null)
			{
				myheader.user="访客";
				timespan=var.ng_timespan;
				myok=false;
			}
			else
			{
				info=(var.UserInfo)Session["Board"];
				myheader.user=info.UserName;
				timespan=info.TimeSpan;
				myok=true;
			}

			string forumstr2=Request.QueryString["forum"];
			string defskin;
			int ForumID;
			if(forumstr2==null||forumstr2=="")
			{
				forumstr="";
				myheader.logourl=var.ng_logo;
				myheader.logolink="Board.aspx";
				myheader.ads=var.ng_ads_header;
				myfooter.ads=var.ng_ads_footer;
				defskin=var.ng_defaultskin;
				ietitle.Text=var.ng_boardname;
				myheader.info="论坛公告";
				// With no forum given, the notice query selects the rows stored under forum -1.
				forumstr2="-1";
			}
			else
			{
				ForumID=int.Parse(forumstr2);
				if(!var.ng_boardlist.ContainsKey(ForumID))
				{
					// Server.Transfer ends this page, so the board lookup below runs only for
					// known IDs.
					Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
				}
				myheader.forum = ForumID;

				forumstr = "forum=" + forumstr2 + "&";

				var.BoardInfo binfo=(var.BoardInfo)var.ng_boardlist[ForumID];

				
				myheader.logourl=binfo.Logo;
				myheader.logolink="Forums.aspx?forum="+forumstr2;
				myheader.ads=binfo.Ads_Header;
				myfooter.ads=binfo.Ads_Footer;
				// A skin that is not installed falls back to the default skin.
				defskin = var.ng_skins.Contains(binfo.Skin)?binfo.Skin:var.ng_defaultskin;

				var.BoardVar bvar=binfo.NewVar ? (var.BoardVar)var.ng_boardvar[ForumID]:var.systemvar;
				
				if(binfo.BoardType=="保密论坛" || bvar.MustLogin)
				{
					if(!myok)
					{
						// Response.Redirect ends the page here, so info is never null in the
						// secret-board checks below.
						Response.Redirect("Login.aspx?forum="+ForumID);
					}
				}
				// Users with headgrade 3 or higher skip every access check on a secret board.
				if(binfo.BoardType=="保密论坛" && myheader.headgrade<3)
				{
					// Both lists are wrapped in commas so a name matches only a whole entry; "ab"
					// does not match ",abc,". A grade-2 user listed as a manager gets in without
					// further checks.
					if(!(myheader.headgrade==2 && ("," + binfo.Manager.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")!=-1))
					{
						// Otherwise access needs the user in RightUser or "|id|" in PassForum.
						if(!(("," + binfo.RightUser.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",")!=-1 || info.PassForum.IndexOf("|"+ForumID+"|")!=-1))
						{
							Server.Transfer("LoginSafe.aspx?forum="+ForumID);
						}
					}
				}

				ietitle.Text=binfo.BoardName;
				myheader.info=binfo.BoardName+"|Forums.aspx?forum="+forumstr2;
				myheader.moreinfo="论坛公告";
			}
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(defskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";

			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			DataSet ds = new DataSet();
			OleDbDataAdapter da = new OleDbDataAdapter();
			da.SelectCommand = new OleDbCommand();
			da.SelectCommand.Connection = conn;

			da.SelectCommand.CommandText = "select [id],[notetitle],[notetext],[writer],[notetime] from [ng_note] where [forum]=" + forumstr2 + " order by [notetime] desc";

			da.Fill(ds, "notes");
			da.Dispose();

			//已经完成数据库创建且打开
			myheader.MsgConn = conn;

			conn.Close();
			conn.Dispose();

			radios.DataSource = ds.Tables["notes"].DefaultView;
			radios.DataBind();

			ds.Dispose();

			bic.Is_Sign=true;	//标记本页面不要插入SIGN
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
		}
		#endregion
	}
}
