using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;

namespace bbs
{
	/// <summary>
	/// Summary description of Preview.
	/// </summary>
	public class Preview : BasePage

	{
		#region Methods ==============================================
		/// <summary>
		/// Load and Init are subscribed here, so Page_Init and Page_Load run only through these
		/// handlers.
		/// </summary>
		public Preview() {
			Load += Page_Load;
			Init += Page_Init;

		}
		#endregion

		#region WinForm Designer generated code
		/// <summary>
		/// This method is required by the Web Form Designer.
		/// Do not modify it using the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
		}

		private void Page_Init(System.Object sender, System.EventArgs e)
		{
			//CODEGEN: This method call is required by the Web Form Designer
			//Do not modify it using the code editor.
			InitializeComponent();
		}

		// modify display format of Text
		public void Item_DataBound(Object sender, DataListItemEventArgs e) {
			// Only data rows carry lblMessage. Header, footer and separator items would give null
			// from FindControl.
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
				Label lblMessage = (Label) e.Item.FindControl("lblMessage");
				// Replaces every CRLF pair with a break (start 1, count -1, binary compare). A
				// lone "\n" is left as it is.
				lblMessage.Text = Strings.Replace(lblMessage.Text, "\r\n", "<BR>", 1, -1, CompareMethod.Binary);
			}
		}

		#endregion

		private void Page_Load(System.Object sender, System.EventArgs e)
		{
			// check if user has logged
			LoginCheck();
			DataAccess objDataAccess;
			DataSet objDataSet;
			DataTable objDataTable;
			DataView objDataView;
			objDataAccess = new DataAccess();
			// get MessageDataSet
			objDataSet = objDataAccess.getMessageDataSet();
			// The name must match the table that getMessageDataSet fills. Tables[...] gives null
			// for an unknown name.
			objDataTable = objDataSet.Tables["MessageTable"];
			objDataView = new DataView(objDataTable);
			datalistMessage.DataSource = objDataView;
			datalistMessage.DataBind();
		}

		protected virtual System.Web.UI.WebControls.DataList datalistMessage {
				get {
					return _datalistMessage;
				}
			set {
					_datalistMessage = value;
				}
		}

		/// <summary>
		/// 新增留言
		/// </summary>
		protected virtual System.Web.UI.WebControls.HyperLink lnkNew {
				get {
					return _lnkNew;
				}
			set {
					_lnkNew = value;
				}
		}


		#region Fields ===============================================
		private System.Web.UI.WebControls.DataList _datalistMessage;
		private System.Web.UI.WebControls.HyperLink _lnkNew;
		#endregion

	}

}
