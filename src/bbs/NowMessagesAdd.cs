namespace bbs
{
	using System;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class NowMessagesAdd : System.Web.UI.Page
	{
		inc bic = new inc();
		protected System.Web.UI.WebControls.TextBox towho;
		protected System.Web.UI.WebControls.TextBox msgtitle;
		protected System.Web.UI.WebControls.TextBox msgtext;
		protected System.Web.UI.WebControls.Button msgsend;
		protected System.Web.UI.WebControls.DropDownList friendlist;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Table Table1;
		var.UserInfo info;
		protected System.Web.UI.WebControls.Label msg;
		protected System.Web.UI.WebControls.CheckBox copymsg;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Server.Transfer ends the current request, so each failed check in this class stops
			// processing and the later steps never run.
			if(Session["NowBoard"]==null)
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=你必须先登录才能发送短消息");
			}
			info=(var.UserInfo)Session["NowBoard"];
			
			string defaultskin=@var.ng_defaultskin;
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(defaultskin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=@var.ng_boardname;

			if (!Page.IsPostBack)
			{
				// Presence is only recorded on the first load, not on the send postback.
				bic.OnlineUp(false,info.UserName,"撰写论坛短消息");
					
				towho.Text=Request.QueryString["to"];
				Table2.Visible=false;
				msgtitle.Text=Request.QueryString["msgtitle"];
				msgtext.Text=Request.QueryString["msgtext"];

				OleDbConnection oleconn=new OleDbConnection(@var.ng_conn);
				oleconn.Open();

				OleDbCommand olecmd=new OleDbCommand("select [friendlist] from [reguser] where [now_username]=?",oleconn);
				olecmd.Parameters.Add(new OleDbParameter("now_username", OleDbType.VarWChar,12,"now_username"));
				olecmd.Parameters["now_username"].Value=info.UserName;

				OleDbDataReader dr=olecmd.ExecuteReader();

				if(dr.Read())
				{
					if(dr["friendlist"].ToString()!="")
					{
						friendlist.DataSource=dr["friendlist"].ToString().Split(',');
						friendlist.DataBind();
						// The placeholder item is inserted after DataBind because binding rebuilds
						// the item list; its empty value marks that no friend is chosen.
						friendlist.Items.Insert(0,new ListItem("好友名单",""));
					}
					dr.Close();
					oleconn.Close();
					oleconn.Dispose();
					return;
				}

				dr.Close();
				oleconn.Close();
				oleconn.Dispose();
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=无法在数据库中找到你的用户名");
			}
		}

		#region Web Form Designer generated code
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.msgsend.Click += new System.EventHandler(this.msgsend_Click);

		}
		#endregion

		private void msgsend_Click(object sender, System.EventArgs e)
		{
			string towho=this.towho.Text.Trim();
			if(towho=="")
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=收件人不能为空");
			}
			if(towho=="客人")
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=收件人不能为客人");
			}
			if(bic.GetLength(towho)>64)
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=收件人列表的长度超出了最大限度");
			}

			string msgtitle2=msgtitle.Text.Trim();
			if(msgtitle2=="")
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=短消息标题不能为空");			
			}
			// The limit is 80 units of GetLength, which the error text equates with 40 Chinese
			// characters.
			if(bic.GetLength(msgtitle2)>80)
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=短消息的标题的长度不能超过40个汉字");			
			}
			string msgtext2=msgtext.Text.Trim();
			if(msgtext2=="")
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=短消息内容不能为空");			
			}

			// The recipient list is comma-separated and split after the length check, so "a,b,c"
			// gives three recipients; an empty piece such as in "a,,b" still counts toward the
			// limit of 5.
			string[] arr=towho.Split(',');
			if(arr.Length>5)
			{
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg=收件人最多为5个");	
			}

			OleDbConnection oleconn=new OleDbConnection(@var.ng_conn);
			oleconn.Open();

			string strerr=bic.sendmsg(msgtitle2,msgtext2,info.UserName,arr,oleconn,copymsg.Checked);
			// sendmsg reports failure by starting its result with '~'; the rest of the string is
			// the error text, and any other result is shown as the success message.
			if(strerr[0]=='~')
			{
				oleconn.Close();
				oleconn.Dispose();
				Server.Transfer("NowError.aspx?p=false&v=发送短消息&msg="+strerr.Substring(1));
			}
			else
			{
				oleconn.Close();
				oleconn.Dispose();
				msg.Text=strerr;
			}
			// Hide the form and show the result table whether or not the send succeeded.
			Table1.Visible=false;
			Table2.Visible=true;
		}
	}
}
