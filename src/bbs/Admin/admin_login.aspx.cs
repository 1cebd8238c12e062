namespace bbs.Admin
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class admin_login : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.TextBox txtLoginName;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.TextBox txtPWD;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.TextBox txtCOD;
		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.Button btnLogin;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Button btnCancel;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnLogin_Click(object sender, System.EventArgs e)
		{
			// The code is read and removed before anything else, so each code serves only one
			// attempt, whether it succeeds or not. With no code in the session, validatenum is
			// null and no input matches it.
			string validatenum=(string)Session["validatenum"];
			Session.Remove("validatenum");

			bbs.Components.UsersDB udb=new bbs.Components.UsersDB();
			bool rs=udb.AdLogin(this.txtLoginName.Text,this.txtPWD.Text);
			if (rs==true && this.txtCOD.Text.Trim()==validatenum)
			{
				Session["UserID"]=udb.GetUserID(this.txtLoginName.Text);
                Session["UserName"]=this.txtLoginName.Text.ToString();
			
				// Redirect ends the request only after both session values are set.
				Response.Redirect("admin_wel.aspx"); 
			}
			else
				JScript.Alert("登陆失败,请重新登陆");
		}

	}
}
