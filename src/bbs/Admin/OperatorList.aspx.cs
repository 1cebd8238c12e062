namespace bbs.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using bbs.Components;

	/// <summary>
	///		OperatorList 的摘要说明。
	/// </summary>
	public class OperatorList : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgrTopicList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Binds on every request, postbacks included, so the grid is rebuilt from
			// GetOperatorList each time rather than restored from view state.
			DataList();
		}

		public void DataList()
		{
			UsersDB User = new UsersDB();
			DataSet ds = User.GetOperatorList();
			dgrTopicList.DataSource = ds;
			dgrTopicList.DataBind();
		}


		#region OnInit(Page 初始化期间使用特定值初始化页的生存期服务器设置。)
		/// <summary>
		/// Raised during Init. Use this event to initialize Page with specific values for the particular Page's Application Services server setting.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnInit(EventArgs e)
		{
			// 
			// CODEGEN: 此调用是
			// ASP.NET“Web 窗体设计器”所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// the page leaves Init and Load fires.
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
