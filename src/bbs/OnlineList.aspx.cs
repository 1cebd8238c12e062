using System;
using System.Text;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// OnlineList 的摘要说明。
	/// </summary>
	public class OnlineList : System.Web.UI.Page
	{
	    protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.DataGrid onlinedata;
		protected Header myheader;
		protected Footer myfooter;
		protected int timespan;
		protected int headgrade;
		protected int viewiplen;
		string username;
		protected bool viewlocation;

		protected inc bic = new inc();

		protected System.Web.UI.WebControls.Literal showpage;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// With no "Board" session entry the visitor is a guest: the session ID is used as the
			// name so CheckUserName can still mark the guest's own row, and grade -1 marks guests.
			if(Session["Board"]==null)
			{
				username=Session.SessionID;
				myheader.user="访客";
				timespan=var.ng_timespan;
				headgrade=-1;
				// Slot 5 of ShowIPLen and ShowLocation holds the guest settings, while members
				// index these arrays by their header grade.
				viewiplen=var.systemvar.ShowIPLen[5];
				viewlocation=var.systemvar.ShowLocation[5];
				bic.OnlineUp(true,Session.SessionID,"查看在线列表",-1,"在线列表");
			}
			else
			{
				var.UserInfo info=(var.UserInfo)Session["Board"];
				username=info.UserName;
				myheader.user=username;
				timespan=info.TimeSpan;
				headgrade=myheader.headgrade;
				viewiplen=var.systemvar.ShowIPLen[headgrade];
				viewlocation=var.systemvar.ShowLocation[headgrade];
				bic.OnlineUp(false,username,"查看在线列表",-1,"在线列表");
			}

			string pageindex=Request.QueryString["page"];
			int PageIndex=(pageindex==null || pageindex=="")?1:int.Parse(pageindex);

			
			string defskin;
			defskin=var.ng_defaultskin;

			iecss.Text="<link href=\"skin/" + Server.UrlEncode(defskin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			myheader.logourl=var.ng_logo;
			myheader.ads=var.ng_ads_header;
			myfooter.ads=var.ng_ads_footer;

			int PageSize=var.systemvar.BoardPageSize;
			int Count=var.ng_onlineinfo.Rows.Count;
			// Count/PageSize is integer division, so Floor changes nothing and a remainder adds
			// one partial page. For example, 45 rows at 20 per page gives 2 + 1 = 3 pages, and 0
			// rows gives 0 pages.
			int PageCount=(int)(Math.Floor((double)(Count/PageSize)))+((Count%PageSize==0)?0:1);
			// A page below 1 becomes 1 and a page past the end becomes the last page. With no rows
			// PageCount is 0 and only the lower bound applies.
			if(PageIndex<1)
			{
				PageIndex=1;
			}
			else if(PageCount>0 && PageIndex>PageCount)
			{
				PageIndex=PageCount;
			}
			

			onlinedata.DataSource = var.ng_onlineinfo.DefaultView;
			onlinedata.AllowPaging=true;
			onlinedata.PageSize=PageSize;

			// The query string counts pages from 1, while DataGrid.CurrentPageIndex counts from 0.
			onlinedata.CurrentPageIndex=PageIndex-1;

			onlinedata.DataBind();

			myheader.CheckMsg();

			//显示遍页信息
			StringBuilder showpagestr=new StringBuilder("<table align=\"center\" border=\"0\" cellpadding=\"2\" class=\"i_hidetable\"><tr><td nowrap>");
			if(PageCount<=1)
			{
				showpagestr.Append("在线列表只有一页");
			}
			else
			{
				showpagestr.Append(bic.makepagelink("OnlineList.aspx?page=",PageSize,var.systemvar.BoardPageCount,PageCount,PageIndex));
			}
			showpagestr.Append("&nbsp;[在线：<b>"+Count+"</b> 位用户]</td>");
			showpagestr.Append("<td align=\"right\">\r\n<select language=\"javascript\" onchange=\"if(this.value!=''){location.href='Forums.aspx?forum='+this.value}\">\r\n" +
				"<option value=\"\" selected>论坛跳转至...</option>"+var.ng_jumpforum+"</select>\r\n</td>\r\n</tr>\r\n</table>");

			showpage.Text=showpagestr.ToString();
		}

		/// <summary>
		/// HeadGrade is the listed row's grade, while the field headgrade is the viewer's. Guests
		/// always show the same label, the viewer's own row is styled, and hidden members are
		/// masked only for viewers below grade 3.
		/// </summary>
		protected string CheckUserName(int HeadGrade,bool Hidden,string UserName)
		{
			if(HeadGrade==-1)
			{
				if(UserName==username)
				{
					return "<font class=\"i_online_selffont\">访客</font>";
				}
				else
				{
					return "访客";
				}
			}
			else if(UserName==username)
			{
				return "<a class=\"i_online_selffont\" href=\"UserInfo.aspx?name="+UserName+"\" target=\"_blank\">"+UserName+"</a>";
			}
			else if(Hidden && headgrade<3)
			{
				return "<b>隐身人</b>";
			}
			else
			{
				return "<a href=\"UserInfo.aspx?name="+UserName+"\" target=\"_blank\">"+UserName+"</a>";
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
		}
		#endregion
	}
}
