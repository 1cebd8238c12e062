using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;

namespace bbs
{
	/// <summary>
	/// Summary description of Post.
	/// </summary>
	public class Post : BasePage
	{
		#region Methods ==============================================
		/// <summary>
		/// Subscription order does not matter here, because the page always raises Init before
		/// Load.
		/// </summary>
		public Post() {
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

		#endregion

		/// <summary>
		/// Runs on every request, including postbacks, before control events such as
		/// btnSubmit_Click.
		/// </summary>
		private void Page_Load(System.Object sender, System.EventArgs e)
		{
			// check if user has login
			objUserInfo = LoginCheck();
		}

		/// <summary>
		/// Depends on Page_Load having already set objUserInfo for this request.
		/// </summary>
		private void btnSubmit_Click(System.Object sender, System.EventArgs e)
		{
			// get subject and message from form
			string subject = txtSubject.Text.Trim();
			// Subject and message are trimmed, so input made only of whitespace reaches
			// postMessage as an empty string.
			string message = txtMessage.Text.Trim();
			DataAccess objDataAccess;
			objDataAccess = new DataAccess();
			// The message is stored under the current user's User_Id.
			objDataAccess.postMessage(subject, message, objUserInfo.User_Id);
			// go to Preview.aspx
			Response.Redirect("Preview.aspx");
		}

		/// <summary>
		/// 標題使用文字方塊
		/// </summary>
		protected virtual System.Web.UI.WebControls.TextBox txtSubject {
				get {
					return _txtSubject;
				}
			set {
					_txtSubject = value;
				}
		}

		/// <summary>
		/// 讀取現存使用者資訊
		/// </summary>
		private UserInfo objUserInfo;

		/// <summary>
		/// Validator for the message field.
		/// </summary>
		protected virtual System.Web.UI.WebControls.RequiredFieldValidator reqMessage {
				get {
					return _reqMessage;
				}
			set {
					_reqMessage = value;
				}
		}

		protected virtual System.Web.UI.WebControls.TextBox txtMessage {
				get {
					return _txtMessage;
				}
			set {
					_txtMessage = value;
				}
		}

		/// <summary>
		/// 標題標籤
		/// </summary>
		protected virtual System.Web.UI.WebControls.Label lblSubject {
				get {
					return _lblSubject;
				}
			set {
					_lblSubject = value;
				}
		}

		/// <summary>
		/// 留言標籤
		/// </summary>
		protected virtual System.Web.UI.WebControls.Label lblMessage {
				get {
					return _lblMessage;
				}
			set {
					_lblMessage = value;
				}
		}

		/// <summary>
		/// Validator for the subject field.
		/// </summary>
		protected virtual System.Web.UI.WebControls.RequiredFieldValidator reqSubject {
				get {
					return _reqSubject;
				}
			set {
					_reqSubject = value;
				}
		}

		/// <summary>
		/// 用來交付留言訊息
		/// </summary>
		protected virtual System.Web.UI.WebControls.Button btnSubmit {
				get {
					return _btnSubmit;
				}
			set {
					// The old button is unhooked before the new one is stored, so Click is
					// attached only once per button, and assigning null leaves no handler
					// attached.
					if (_btnSubmit != null) {
						_btnSubmit.Click -= btnSubmit_Click;
					}

					_btnSubmit = value;
					if (_btnSubmit != null) {
						_btnSubmit.Click += btnSubmit_Click;
					}
				}
		}


		#region Fields ===============================================
		private System.Web.UI.WebControls.Label _lblSubject;
		private System.Web.UI.WebControls.RequiredFieldValidator _reqMessage;
		private System.Web.UI.WebControls.TextBox _txtMessage;
		private System.Web.UI.WebControls.TextBox _txtSubject;
		private System.Web.UI.WebControls.Button _btnSubmit;
		private System.Web.UI.WebControls.Label _lblMessage;
		private System.Web.UI.WebControls.RequiredFieldValidator _reqSubject;
		#endregion
	}
}
