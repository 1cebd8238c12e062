namespace bbs.Components
{
	using System;
	using System.Data.SqlClient;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	
	/// <summary>
	/// newTopic 的摘要说明。
	/// </summary>
	public class newTopic : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlInputButton btnSubmit;
		protected System.Web.UI.HtmlControls.HtmlInputText txtCaption;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.TextBox message;
		protected System.Web.UI.WebControls.RadioButtonList Miange;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnCancel;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!IsPostBack)
			{
				// The redirect ends the request, so anonymous visitors never get the referrer
				// stored below.
				if (Session["userid"]==null)
				{
					Response.Redirect("Login.aspx");
				}
				//取得发出请求的URL,便于返回(没有时返回本版面)
				ViewState["UrlReferrer"]=Request.UrlReferrer==null ? "TopList.aspx?id="+Request.QueryString["id"] : Request.UrlReferrer.ToString();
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
			this.btnSubmit.ServerClick += new System.EventHandler(this.btnSubmit_ServerClick);
			this.btnCancel.ServerClick += new System.EventHandler(this.btnCancel_ServerClick);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSubmit_ServerClick(object sender, System.EventArgs e)
		{
			if (!IsValid) return;
			// The session can expire between the first load and the postback, so it is checked
			// again before the casts below.
			if (Session["userid"]==null)
			{
				JScript.Alert("登录已过期,请重新登录后再提交");
				return;
			}
			int intUserID=Convert.ToInt32(Session["userid"].ToString());
			string userName=Session["username"].ToString();
			// A missing id gives 0, because Convert.ToInt32 returns 0 for a null string.
			int intID=Convert.ToInt32(Request.QueryString["id"]);
			ArticleDB articleDB=new ArticleDB();
			articleDB.AddMessage(txtCaption.Value, message.Text, Miange.SelectedItem.Text, intUserID, intID);
			Count.UpdateReply(intID, userName, txtCaption.Value);
			// The return address was saved in ViewState on the first load, so it survives
			// postbacks.
			Response.Redirect((string)(ViewState["UrlReferrer"]));


		}

		private void btnCancel_ServerClick(object sender, System.EventArgs e)
		{
			//返回
			Response.Redirect((string)(ViewState["UrlReferrer"]));

		}
	}
}
