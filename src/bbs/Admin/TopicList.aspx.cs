namespace bbs.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using bbs.Components;

	/// <summary>
	///		TopicList 的摘要说明。
	/// </summary>
	public class TopicList : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList FunctionList;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DataGrid dgrTopicList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Binding happens only on the first request. On postback the dropdown and grid come
			// back from view state, and rebinding here would reset the chosen function.
			if(!IsPostBack)
			{
				DataFunction();
				DataList("");
			}
		}

		private void DataFunction()
		{
			DiscussionDB BBS = new DiscussionDB();
					
			DataSet ds = BBS.GetFunctionList();

			FunctionList.DataSource = ds;
			FunctionList.DataTextField = "FunctionName";
			FunctionList.DataValueField = "FunctionID";
			FunctionList.DataBind();
		}

		private void DataList(string strFunctionID)
		{
			// An empty argument means "use the current selection". On first load, right after
			// DataFunction, this is the first FunctionID in the list. If the list is empty, it
			// stays "".
			if(strFunctionID=="")
				strFunctionID = FunctionList.SelectedValue;
			
			DiscussionDB BBS = new DiscussionDB();
					
			DataSet ds = BBS.GetTopicByFunction(strFunctionID,false);

			dgrTopicList.DataSource = ds;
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
			this.FunctionList.SelectedIndexChanged += new System.EventHandler(this.FunctionList_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void FunctionList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Passes the selected value directly. If that value is "", DataList reads
			// SelectedValue again and gets the same result.
			DataList(FunctionList.SelectedValue);
		}
	}
}
