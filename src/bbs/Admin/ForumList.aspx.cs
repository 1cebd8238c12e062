namespace bbs.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using bbs.Components;

	public class ForumList : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList fnlist;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.DataGrid dgrTopicList;

		private void Page_Load(object sender, System.EventArgs e)
		{	
			// Runs on every request, postbacks included, before any data is read.
			bbs.Components.UsersDB.AdminLogin();
			if (!IsPostBack) 
			{
				bbs.Components.FunctionDB fn=new bbs.Components.FunctionDB();
				System.Data.OleDb.OleDbDataReader dr=fn.ReaderGetFunctionList();
				fnlist.DataSource=dr;
				fnlist.DataTextField="FunctionDesc";
				fnlist.DataValueField="FunctionID";
				fnlist.DataBind();
				// Called after fnlist is bound, because DataList reads its selected item.
				DataList();
			}

		}
		/// <summary>
		/// Rebinds the grid to the topics of the function selected in fnlist. fnlist must hold at
		/// least one item.
		/// </summary>
		public void DataList()
		{			
			ArticleDB a=new ArticleDB();
			DataSet ds=a.GetTopicByFunction(fnlist.SelectedItem.Value,false);
			this.dgrTopicList.DataSource=ds;
			this.dgrTopicList.DataBind();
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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.fnlist.SelectedIndexChanged += new System.EventHandler(this.fnlist_SelectedIndexChanged);
			this.dgrTopicList.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgrTopicList_CancelCommand);
			this.dgrTopicList.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgrTopicList_EditCommand);
			this.dgrTopicList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgrTopicList_UpdateCommand);
			this.dgrTopicList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgrTopicList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void fnlist_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ArticleDB a=new ArticleDB();
			DataSet ds=a.GetTopicByFunction(fnlist.SelectedItem.Value,false);
			this.dgrTopicList.DataSource=ds;
			this.dgrTopicList.DataBind();
		}

		private void dgrTopicList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			ArticleDB a=new ArticleDB();
			// The first grid column must hold the topic id.
			string id=e.Item.Cells[0].Text.ToString();
			a.DeleteForum(id);
			DataList();
		}

		private void dgrTopicList_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			this.dgrTopicList.EditItemIndex=e.Item.ItemIndex;
			DataList();
		}

		private void dgrTopicList_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			this.dgrTopicList.EditItemIndex=-1;
			DataList();
		}

		private void dgrTopicList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			
			DropDownList IsTop=new DropDownList(); 
			IsTop=(DropDownList)e.Item.FindControl("IsTop");
			bbs.Components.ArticleDB Dt=new bbs.Components.ArticleDB();
			string id=e.Item.Cells[0].Text.ToString();
		    // Convert.ToBoolean accepts only "True" or "False" in any case, so the IsTop item
		    // values must be one of those.
		    Dt.IsTop(System.Convert.ToBoolean(IsTop.SelectedValue),id);
			
			// Edit mode is left before rebinding, so the row shows as read-only again.
			this.dgrTopicList.EditItemIndex=-1;
			DataList();
		}
	}
}
