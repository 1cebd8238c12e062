using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace bbs.Components
{
	/// <summary>
	/// WebForm1 的摘要说明。
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button submit2;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator6;
		protected System.Web.UI.WebControls.Image face;
		protected System.Web.UI.WebControls.DropDownList myDrop;
		protected System.Web.UI.WebControls.Button submit;
		protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
		protected System.Web.UI.WebControls.RadioButtonList Sex;
		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.TextBox txtCOD;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.HtmlControls.HtmlInputText pwd;
		protected System.Web.UI.HtmlControls.HtmlInputText againpwd;
		protected System.Web.UI.HtmlControls.HtmlInputText qq;
		protected System.Web.UI.WebControls.TextBox LoginName;
		protected System.Web.UI.HtmlControls.HtmlInputText email;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected System.Web.UI.WebControls.CustomValidator CustomValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
		protected System.Web.UI.WebControls.CheckBox CheckBox1;
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
		protected System.Web.UI.HtmlControls.HtmlInputText home;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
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
			this.CustomValidator1.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.CustomValidator1_ServerValidate);
			this.submit.Click += new System.EventHandler(this.submit_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// The code is read and removed from the session before checking, so each code serves one
		/// submit only. With no code in the session, validatenum is null and the comparison always
		/// fails.
		/// </summary>
		private void submit_Click(object sender, System.EventArgs e) 
		{
			string validatenum=(string)Session["validatenum"];
			Session.Remove("validatenum");
			// Registration needs passing page validators, CheckBox1 checked and a matching code. A
			// failed submit also consumes the code.
			if (IsValid == true &&CheckBox1.Checked==true && txtCOD.Text.Trim()== validatenum)
			{
				UsersDB obj = new UsersDB();
				obj.AddUser(LoginName.Text, Sex.SelectedItem.Value, email.Value, pwd.Value, myDrop.SelectedItem.Value.ToString(), qq.Value, home.Value);
				JScript.Alertto("注册成功","Login.aspx");
				
			}
			else
			{
				JScript.Alert("注册失败");
			}
		}

		/// <summary>
		/// The name is valid only when Usevalidate finds no existing row for it.
		/// </summary>
		private void CustomValidator1_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			UsersDB obj = new UsersDB();
			if(!obj.Usevalidate(LoginName.Text))args.IsValid=false;
			else args.IsValid=true;
		}
	}
}
