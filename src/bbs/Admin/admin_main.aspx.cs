namespace bbs.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class admin_main : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.TextBox oldpasswd;
		protected System.Web.UI.WebControls.TextBox passwd;
		protected System.Web.UI.WebControls.TextBox repassword;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			bbs.Components.UsersDB.AdminLogin();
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			bbs.Components.UsersDB udb=new bbs.Components.UsersDB();
			// Session["UserID"] must be set, or ToString() throws.
			DataSet ds=udb.GetMessage(Session["UserID"].ToString()); 
			// The stored password is in column index 2 of the first row, and that row must exist.
			string opasswd=ds.Tables[0].Rows[0].ItemArray[2].ToString();  
			//判断原密码是否正确
			if (this.oldpasswd.Text!=opasswd) 
				JScript.Alert("旧密码不符合,请重新输入");
			else
			{
			//更改密码
			udb.EditPwd(this.passwd.Text,Session["UserID"].ToString());
			// The session ends after the change so the new password has to be used to sign in
			// again. The alert names admin_login.aspx as its target.
			Session.Abandon();
			JScript.Alertto("密码修改成功,请重新登录","admin_login.aspx");
			}
			
		}
	}
}
