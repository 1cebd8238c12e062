namespace bbs.Manage
{
	using System;
	using System.Data.OleDb;

	/// <summary>
	/// 编辑用户的资料 (SearchUser 的“编辑资料”)：Email、头衔，可以重设密码
	/// </summary>
	public class UserEdit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox email;
		protected System.Web.UI.WebControls.TextBox membertitle;
		protected System.Web.UI.WebControls.TextBox newpassword;
		protected System.Web.UI.WebControls.Button editok;
		private manageinc bmm=new manageinc();
		private string name;
		private string ip;

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(true);
			name=Request.QueryString["name"]+"";
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand("select [email],[membertitle],[ipaddress] from [ng_user] where [username]=?",conn);
			cmd.Parameters.AddWithValue("?",name);
			OleDbDataReader dr=cmd.ExecuteReader();
			bool found=dr.Read();
			if(found)
			{
				ip=dr["ipaddress"].ToString();
				if(!Page.IsPostBack)
				{
					email.Text=dr["email"].ToString();
					membertitle.Text=dr["membertitle"].ToString();
				}
			}
			dr.Close();
			conn.Close();
			conn.Dispose();
			if(!found)
			{
				Server.Transfer("Info.aspx?v=err&msg=此用户未找到");
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.editok.Click+=new System.EventHandler(this.editok_Click);
			this.Load+=new System.EventHandler(this.Page_Load);
		}

		private void editok_Click(object sender, System.EventArgs e)
		{
			if(email.Text.Trim()=="")
			{
				Server.Transfer("Info.aspx?v=err&msg=Email必须填写");
			}
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			OleDbCommand cmd=new OleDbCommand("update [ng_user] set [email]=?,[membertitle]=?",conn);
			cmd.Parameters.AddWithValue("?",email.Text.Trim());
			cmd.Parameters.AddWithValue("?",membertitle.Text.Trim());
			string pwd=newpassword.Text.Trim();
			if(pwd!="")
			{
				inc bic=new inc();
				string msg=bic.CheckPassWord(pwd,false);
				if(msg!="")
				{
					Server.Transfer("Info.aspx?v=err&msg="+msg);
				}
				cmd.CommandText+=",[userpassword]=?";
				cmd.Parameters.AddWithValue("?",bic.encodePWD(pwd,ip));
			}
			cmd.CommandText+=" where [username]=?";
			cmd.Parameters.AddWithValue("?",name);
			conn.Open();
			cmd.ExecuteNonQuery();
			conn.Close();
			conn.Dispose();
			bmm.AddLog_Manage("编辑用户(<font class=\"plus\">"+name+"</font>)的资料"+(pwd!=""?"和密码":""));
			Server.Transfer("Info.aspx?msg=已经成功更新此用户的资料");
		}
	}
}
