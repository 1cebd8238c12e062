namespace bbs.forum
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;
	
	/// <summary>
	/// ForumList 的摘要说明。
	/// </summary>
	public class ForumList : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlInputText txtCaption;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnSubmit;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.HtmlControls.HtmlTextArea Textarea1;
		protected System.Web.UI.HtmlControls.HtmlTextArea message;
		protected System.Web.UI.WebControls.Repeater Repeater1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (!IsPostBack)
			{
				// The reply panel is shown only when the session holds a user id; this is decided
				// on first load only and then kept in view state.
				if (Session["userid"]==null)
				{
					Panel1.Visible=false;
				}
				else
				{
					Panel1.Visible=true;
				}
				this.DataList();
			}
		}

		public void DataList()
		{
			string strTopicID=Request.QueryString["TopicID"];
			bbs.Components.ArticleDB articleDB = new bbs.Components.ArticleDB();
			DataSet dataset=articleDB.GetTopic(strTopicID);
			Repeater1.DataSource=dataset;
			Repeater1.DataBind();
			// The click count rises each time the topic is bound on first view; postbacks do not
			// reach this from Page_Load.
			bbs.Components.Count.ClickCount(strTopicID);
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
			this.Repeater1.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.Repeater1_ItemCommand);
			this.btnSubmit.ServerClick += new System.EventHandler(this.btnSubmit_ServerClick);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSubmit_ServerClick(object sender, EventArgs e)
		{
			// The validators must pass before any session or query string value is read.
			if (!IsValid) return;
			// The session can expire between showing the form and submitting it, so it is checked
			// again here.
			if (Session["userid"]==null)
			{
				JScript.Alert("登录已过期,请重新登录后再提交");
				return;
			}
			int intUserID=Convert.ToInt32(Session["userid"].ToString());
			string userName=Session["username"].ToString();
			// Convert.ToInt32 throws on a non-numeric TopicID or ID, while a missing one becomes
			// 0.
			int intTopicID=Convert.ToInt32(Request.QueryString["TopicID"]);
			int intID=Convert.ToInt32(Request.QueryString["ID"]);
			bbs.Components.ArticleDB articleDB=new bbs.Components.ArticleDB();
			bbs.Components.UBB ubb=new bbs.Components.UBB();
			articleDB.ReplyTopMessage(txtCaption.Value,ubb.UBBToHTML(message.Value),intUserID,intTopicID,intID);
			bbs.Components.Count.UpdateReply(intID,userName,txtCaption.Value);
			// Redirecting turns the post into a fresh GET, so a browser refresh does not post the
			// reply again.
			Response.Redirect("ForumList.aspx?id=" + intID + "&TopicID=" + intTopicID);
			this.DataList();
		}

		private void Repeater1_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
		}

	}
}
