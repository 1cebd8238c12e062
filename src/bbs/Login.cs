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
	/// Login Forms Screen 登入畫面
	/// </summary>
	public class Login : System.Web.UI.Page
	{
		#region Methods ==============================================
		/// <summary>
		/// Init and Load are subscribed here, so Page_Init and Page_Load run only through these two
		/// subscriptions.
		/// </summary>
		public Login() {
			Init += Page_Init;
			Load += Page_Load;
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

		private void Page_Load(System.Object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Runs only while a button assigned through btnLogin has this handler attached.
		/// </summary>
		private void btnLogin_Click(System.Object sender, System.EventArgs e)
		{
			// get account and password
			string account = txtAccount.Text.Trim();
			DataAccess objDataAccess;
			UserInfo objUserInfo;
			// Both values are trimmed, so an account or password differing only in leading or
			// trailing spaces is looked up the same way.
			string password = txtPassword.Text.Trim();
			objDataAccess = new DataAccess();
			objUserInfo = objDataAccess.Login(account, password);
			// When Login returns nothing, the session is left untouched and the page renders again
			// without a redirect.
			if (!Information.IsNothing(objUserInfo)) {
				// Session.Add overwrites any existing item stored under "UserInfo".
				Session.Add("UserInfo", objUserInfo);
				// Redirect ends the response, so nothing after this line runs on a successful
				// login.
				Response.Redirect("Preview.aspx");
			}
		}
		#region Fields ===============================================

		/// <summary>
		/// 使用者密碼
		/// </summary>
		protected virtual System.Web.UI.WebControls.TextBox txtPassword {
				get {
					return _txtPassword;
				}
			set {
					_txtPassword = value;
				}
		}

		/// <summary>
		/// 使用者帳號標籤
		/// </summary>
		protected virtual System.Web.UI.WebControls.Label lblAccount {
				get {
					return _lblAccount;
				}
			set {
					_lblAccount = value;
				}
		}

		/// <summary>
		/// 使用者帳號
		/// </summary>
		protected virtual System.Web.UI.WebControls.TextBox txtAccount {
				get {
					return _txtAccount;
				}
			set {
					_txtAccount = value;
				}
		}

		/// <summary>
		/// 使用者密碼標籤
		/// </summary>
		protected virtual System.Web.UI.WebControls.Label lblPassword {
				get {
					return _lblPassword;
				}
			set {
					_lblPassword = value;
				}
		}

		/// <summary>
		/// 登入開始存取站台按鍵
		/// </summary>
		protected virtual System.Web.UI.WebControls.Button btnLogin {
				get {
					return _btnLogin;
				}
			set {
					// The old button is unhooked before the new one is stored, so Click is
					// attached only once per button, and assigning null leaves no handler
					// attached.
					if (_btnLogin != null) {
						_btnLogin.Click -= btnLogin_Click;
					}

					_btnLogin = value;
					if (_btnLogin != null) {
						_btnLogin.Click += btnLogin_Click;
					}
				}
		}

		#endregion



		#region Fields ===============================================
		private System.Web.UI.WebControls.Button _btnLogin;
		private System.Web.UI.WebControls.TextBox _txtAccount;
		private System.Web.UI.WebControls.Label _lblPassword;
		private System.Web.UI.WebControls.Label _lblAccount;
		private System.Web.UI.WebControls.TextBox _txtPassword;

		#endregion

	}

}
