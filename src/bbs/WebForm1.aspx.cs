namespace bbs
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		WebForm1 的摘要说明。
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{

		/// <summary>
		/// Writes a fixed forecast image tag straight into the response, ahead of the page's own
		/// markup, with no input from the request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//执行天气预报
			Response.Write("<img src='http://www.nmc.gov.cn/nmc/images/RegionForecast/2006040820-024-A_Chn.png'>");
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
