namespace bbs
{
	using System;
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;

	/// <summary>
	/// WebForm2 的摘要说明。
	/// </summary>
	public class WebForm2 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtLoginName;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.TextBox txtPWD;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Panel login;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.WebControls.Button btnLogin;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
	
		/// <summary>
		/// With a user name in session, the login panel is hidden and the welcome panel shown.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (Session["username"]!=null)
			{
				login.Visible=false;
				Panel1.Visible=true;
				Label1.Text="欢迎登录"+Session["username"].ToString();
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



		private void InitializeComponent()
		{    
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// IsValid reflects the required-field validators. Session values are written only after
		/// Login returns true, and the redirect back to this page lets Page_Load show the welcome
		/// panel.
		/// </summary>
		private void btnLogin_Click(object sender, System.EventArgs e) 
		{
			// If all validation controls validate with no error (that is, the input fields are valid)
			if (IsValid)
			{
				// Create a new instance of the UsersDB component
				bbs.Components.UsersDB objUsers = new bbs.Components.UsersDB();

				// Call the UsersDB's Login() method to see if this is a valid login
				if (objUsers.Login(txtLoginName.Text, txtPWD.Text))
				{
					// Valid login... 
					//把用户信息保存在Session中
					Session["UserID"] = objUsers.GetUserID(txtLoginName.Text);
					Session["UserName"] = txtLoginName.Text;
					Session["IsAdmin"] = objUsers.GetAdmin(txtLoginName.Text);
					//重新载入本页,显示欢迎面板
					Response.Redirect("WebForm2.aspx");
				}
				else
				{
					// Invalid login
					JScript.Alert("登败失败,请重新输入");
				}
			}
		}



	}
}
