namespace bbs.forum
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;
	
	
	/// <summary>
	/// TopList 的摘要说明。
	/// </summary>
	public class TopList : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgrTopicList;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Label Label4;
	
		/// <summary>
		/// Runs on postbacks too, so the grid is rebound here and then again by the paging handler.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		
			this.newTopic();
			this.DataList();
		}

		public void newTopic()
		{
			string strid=Request.QueryString["id"];
			string uid=Request.QueryString["uid"];
			// The new-topic link carries the same forum id the grid is filtered by.
			HyperLink1.NavigateUrl="newTopic.aspx?id="+ strid;

	   	}
		public void DataList()
		{
			string strid=Request.QueryString["id"];
			bbs.Components.ArticleDB articleDB = new bbs.Components.ArticleDB();
			DataSet dataset=articleDB.GetTopicByFunction(strid,false);
			dgrTopicList.DataSource=dataset;
			dgrTopicList.DataBind();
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
			this.dgrTopicList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgrTopicList_PageIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgrTopicList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The page index must be set before rebinding, so the grid shows that page of the
			// reloaded data.
			dgrTopicList.CurrentPageIndex=e.NewPageIndex;
			this.DataList();
		}
	}
}
