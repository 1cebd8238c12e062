namespace bbs
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Text;
	using System.Data.OleDb;

	/// <summary>
	/// UserList 的摘要说明。
	/// </summary>
	public class UserList : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.WebControls.DropDownList sortby;
		protected System.Web.UI.WebControls.DataGrid showlist;
		protected inc bic=new inc();
		protected System.Web.UI.WebControls.Literal showpage;
		protected int timespan;

		/// <summary>
		/// 1 hides the address, 0 shows a mail link and any other value shows an MSN link.
		/// </summary>
		protected string ReturnEmail(int showemail,string email)
		{
			if(showemail==1)
			{
				return "保密";
			}
			else if(showemail==0)
			{
				return "<a ipop=\"电子邮件地址\" href=\"mailto:"+Server.HtmlEncode(email)+"\" class=\"i_email\"></a>";
			}
			else
			{
				return "<a ipop=\"MSN 用户名\" href=\"mailto:"+Server.HtmlEncode(email)+"\" class=\"i_msn\"></a>";
			}
		}

		/// <summary>
		/// An empty value gives 没有; otherwise the encoded value sits between the two fragments.
		/// </summary>
		protected string ReturnLink(string v,string basestr1,string basestr2)
		{
			if(v!="")
			{
				return basestr1+Server.HtmlEncode(v)+basestr2;
			}
			else
			{
				return "没有";
			}
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			string action=Request.QueryString["action"];
			// Only "0" to "5" are accepted; anything else, null included, falls back to "2".
			if(action!="0" && action!="1" && action!="2" && action!="3" && action!="4" && action!="5")
			{
				action="2";
			}

			string tpage=Request.QueryString["page"];
			// A missing or empty page means page 1; non-numeric text makes int.Parse throw.
			int pg=tpage==null || tpage==""?1:int.Parse(tpage.Trim());

			if(Session["Board"]==null)
			{
				myheader.user="访客";
				timespan=@var.ng_timespan;
				bic.OnlineUp(true,Session.SessionID,"查看用户列表",-1,"用户列表");
			}
			else
			{
				@var.UserInfo info=(@var.UserInfo) Session["Board"];
				myheader.user=info.UserName;
				timespan=info.TimeSpan;
				bic.OnlineUp(false,info.UserName,"查看用户列表",-1,"用户列表");
			}

			string skin=@var.ng_defaultskin;		//Using the default skin

			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=@var.ng_boardname;
			myheader.logourl=@var.ng_logo;			
			int rpc=@var.ng_regusernum;
			// With no matching item, the list selection and the header subtitle stay unchanged.
			ListItem li=sortby.Items.FindByValue(action);
			if(li!=null)
			{
				li.Selected=true;
				myheader.moreinfo=li.Text;
			}
			myheader.ads=@var.ng_ads_header;
			myfooter.ads=@var.ng_ads_footer;

			int PageSize=20;	//每页显示20条
			DataSet objDataSet=new DataSet();

  			OleDbConnection objConn=new OleDbConnection(@var.ng_conn);
			objConn.Open();
			myheader.MsgConn=objConn;
			OleDbDataAdapter objAdapter=new OleDbDataAdapter();
			objAdapter.SelectCommand=new OleDbCommand();
			objAdapter.SelectCommand.Connection=objConn;
			
			
			switch(action)
			{
				case "0":
					// The "top 20" lists hold at most one page of rows.
					objAdapter.SelectCommand.CommandText="select top 20 * from [ng_user] order by [postnum] desc";
					break;
				case "1":
					objAdapter.SelectCommand.CommandText="select top 20 * from [ng_user] order by [joineddate] desc";
					break;
				case "2":
					objAdapter.SelectCommand.CommandText="select * from [ng_user] order by [joineddate] desc";
					break;
				case "3":
					objAdapter.SelectCommand.CommandText="select * from [ng_user] order by [postnum] desc";
					break;
				case "4":
					objAdapter.SelectCommand.CommandText="select * from [ng_user] order by [username]";
					break;
				case "5":
					// The three name lists are joined and quoted, so "a", "b" and "c" become
					// 'a','b','c'.
					string mu="'"+(@var.list_tz+","+@var.list_zbz+","+@var.list_bz).Replace(",","','")+"'";
					objAdapter.SelectCommand.CommandText="select * from [ng_user] where [username] in ("+mu+") order by [username]";
					break;
				case "6":
					objAdapter.SelectCommand.CommandText="select * from [ng_user] order by [visitnum] desc";
					break;
				case "7":
					objAdapter.SelectCommand.CommandText="select * from [ng_user] order by [lastgone] desc";
					break;
				default:
					objAdapter.SelectCommand.CommandText="select * from [ng_user]";
					break;
			}

			try
			{
				// Page 3 skips 40 rows and takes 20; Math.Max keeps the start at 0 for page 0 or
				// below. The finally block closes the connection even if Fill throws.
				objAdapter.Fill(objDataSet,Math.Max(pg-1,0)*PageSize,PageSize,"reguser");
			}
			finally
			{
				objAdapter.Dispose();
				objConn.Close();
				objConn.Dispose();
			}

			showlist.DataSource=objDataSet.Tables["reguser"].DefaultView;
			showlist.DataBind();
			objDataSet.Dispose();

			//显示翻页链接
			int ttp=@var.ng_regusernum;
			// This rounds up: 45 users make 2 full pages plus 1. It counts all registered users,
			// not the rows the chosen list returns.
			int MaxPage=(int)  Math.Floor((double) (ttp/PageSize)) + ((ttp%PageSize)==0?0:1);
			// The page is clamped only after the fill, so this affects the links alone.
			if(pg<1)
			{
				pg=1;
			}
			else if(MaxPage>0 && pg>MaxPage)
			{
				pg=MaxPage;
			}

			StringBuilder sb=new StringBuilder("<table align=\"center\" border=\"0\" cellpadding=\"2\" class=\"i_hidetable\"><tr><td nowrap>");
			// With one page or none, plain text replaces the page links.
			if(MaxPage<=1)
			{
				sb.Append("用户列表只有一页");
			}
			else
			{
				sb.Append(bic.makepagelink("UserList.aspx?action="+action+"&page=",PageSize,15,MaxPage,pg));
			}
			sb.Append("&nbsp;[搜索结果：<b>"+rpc+"</b> 条记录]</td>");
			sb.Append("<td align=\"right\">\r\n<select language=\"javascript\" onchange=\"if(this.value!=''){location.href='Forums.aspx?forum='+this.value}\">\r\n<option value=\"\" selected>论坛跳转至...</option>"+@var.ng_jumpforum+"</select>\r\n</td>\r\n</tr>\r\n</table>");

			showpage.Text=sb.ToString();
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
