using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

namespace bbs.Manage
{
	/// <summary>
	/// Summary description for LogAdminLogin.
	/// </summary>
	public class LogAdminLogin:Page
	{
		protected DataGrid eventdata;
		protected Literal showpage;
		protected int timespan = @var.ng_timespan;
		protected LinkButton clearlog;

		private void Page_Load(object sender, System.EventArgs e)
		{
			manageinc bbsmanage=new manageinc();
			bbsmanage.CheckUser(false);
			if(!Page.IsPostBack)
			{
				int PageSize = 15;
				int nstep = 10;

				string P = Request.QueryString["page"];
				int currentpage = (P==null||P=="") ? 1 : Int32.Parse(P);

				DataSet metaDataset = new DataSet();
				metaDataset.ReadXmlSchema(@var.ng_apppath + "images\\xml\\systemlog\\adminlogin.xsd");
				try
				{metaDataset.ReadXml(@var.ng_apppath + "images\\xml\\systemlog\\adminlogin.config");}
				catch
				{
					metaDataset.Dispose();
					showpage.Text = "<div align=\"center\">日志文件格式错误，请管理员修复。</div>";
					return;
				}
				int recordcount = metaDataset.Tables["log"].Rows.Count;
				if (recordcount==0)
				{
					metaDataset.Dispose();
					showpage.Text = "<div align=\"center\">目前还没有任何日志</div>";
					return;
				}
				
				int pagecount = (int) Math.Floor(Convert.ToDouble(recordcount/PageSize)) + ((recordcount%PageSize)==0 ? 0: 1);
				if(currentpage<1)
					currentpage = 1;
				else if(pagecount>0 && currentpage>pagecount)
					currentpage = pagecount;
				DataView myDataView = metaDataset.Tables["log"].DefaultView;
				myDataView.Sort = "logintime desc";
				eventdata.DataSource = myDataView;
				eventdata.AllowPaging = true;
				eventdata.PageSize = PageSize;
				eventdata.CurrentPageIndex = currentpage-1;
				eventdata.DataBind();
				metaDataset.Dispose();

				StringBuilder showpageStr = new StringBuilder("<table width=\"95%\" border=\"0\" cellpadding=\"2\" style=\"border-collapse: collapse\"><tr><td>");
				if (pagecount <= 1)
					showpageStr.Append("管理日志只有一页");
				else
				{
					inc bbshowpage=new inc();
					showpageStr.Append(bbshowpage.makepagelink("LogAdminLogin.aspx?page=", PageSize, nstep, pagecount, currentpage));
				}

				showpageStr.Append("</td></tr></table>");
				showpage.Text = showpageStr.ToString();
			}
		}

		private void clearlog_Click(object sender, System.EventArgs e)
		{
			DataSet metaDataset = new System.Data.DataSet("Board");
			metaDataset.ReadXmlSchema(@var.ng_apppath + "images\\xml\\systemlog\\adminlogin.xsd");
			metaDataset.WriteXml(@var.ng_apppath + "images\\xml\\systemlog\\adminlogin.config",XmlWriteMode.IgnoreSchema);
			metaDataset.Dispose();
			Server.Transfer("Info.aspx?msg=已经清空了论坛管理员登录日志");
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.clearlog.Click += new EventHandler(this.clearlog_Click);
		}
		#endregion
	}
}
