namespace bbs
{
	using System;
	using System.Text;
	using System.Web.UI.WebControls;
	using System.Data.OleDb;

	/// <summary>
	/// 查看用户资料 UserInfo.aspx?name=
	/// </summary>
	public class UserInfos : System.Web.UI.Page
	{
		/// <summary>
		/// Session["Board"] being null marks a guest; guests get the board-wide hour offset,
		/// signed-in users their own.
		/// </summary>
		protected Literal iecss;
		protected Literal ietitle;
		protected Literal showinfo;
		protected Header myheader;
		protected Footer myfooter;

		private inc bic=new inc();
		private StringBuilder sb=new StringBuilder();
		private int rows=0;

		private void Page_Load(object sender, System.EventArgs e)
		{
			int timespan;
			if(Session["Board"]==null)
			{
				myheader.user="访客";
				timespan=var.ng_timespan;
				bic.OnlineUp(true,Session.SessionID,"查看用户资料",-1,"用户资料");
			}
			else
			{
				var.UserInfo info=(var.UserInfo)Session["Board"];
				myheader.user=info.UserName;
				timespan=info.TimeSpan;
				bic.OnlineUp(false,info.UserName,"查看用户资料",-1,"用户资料");
			}

			iecss.Text="<link href=\"skin/"+Server.UrlEncode(var.ng_defaultskin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			myheader.logourl=var.ng_logo;
			myheader.ads=var.ng_ads_header;
			myfooter.ads=var.ng_ads_footer;

			string name=Request.QueryString["name"];
			// Server.Transfer ends the current request, so a missing or blank name never reaches
			// name.Trim() below.
			if(name==null || name.Trim()=="")
			{
				Server.Transfer("Errors.aspx?v=查看用户资料&msg=必须指定用户名");
			}

			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			myheader.MsgConn=conn;
			OleDbCommand cmd=new OleDbCommand("select * from [ng_user] where [username]=?",conn);
			// OleDb binds "?" placeholders by position; the parameter name only serves the lookup
			// on the next line.
			cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			cmd.Parameters["username"].Value=name.Trim();
			OleDbDataReader dr=cmd.ExecuteReader();
			if(!dr.Read())
			{
				// The reader and connection are closed here because the transfer ends the request
				// before the closing calls at the end.
				dr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=查看用户资料&msg=该用户不存在");
			}
			// The stored spelling replaces the query text from here on, in the header and in every
			// row.
			name=dr["username"].ToString();
			myheader.info="用户资料";
			myheader.moreinfo=name;

			string avatar=dr["upavatar"].ToString();
			// An uploaded avatar is used only when both stored sizes are at least 20; otherwise
			// the preset one, and if both are empty the row shows 没有.
			if(avatar!="" && (int)dr["avatarwidth"]>=20 && (int)dr["avatarheight"]>=20)
			{
				avatar="<img border=\"0\" src=\"../"+avatar.Replace("<upicopath>",var.ng_upico).Replace("<userid>",dr["id"].ToString()).Replace("\\","/")+"\" style=\"width:"+dr["avatarwidth"]+"px;height:"+dr["avatarheight"]+"px\" />";
			}
			else if(dr["useravatar"].ToString()!="")
			{
				avatar="<img border=\"0\" src=\"../images/ico/"+dr["useravatar"]+"\" />";
			}
			// 1 hides the address, 2 shows it with " (MSN)", any other value shows it plain.
			int showemail=(int)dr["showemail"];
			string email=Server.HtmlEncode(dr["email"].ToString());
			string born=dr["born_year"].ToString()==""?"保密":dr["born_year"]+"-"+dr["born_other"];
			// These flags govern the signature rendered below; HTML and NG codes need both the
			// board setting and the user's own setting.
			bic.Is_Sign=true;
			bic.Can_Html=var.ng_can_html && (bool)dr["signatureusehtml"];
			bic.Can_NG=var.ng_can_ng && (bool)dr["signatureuseng"];

			Row("用户名",name+(var.ng_onlinelist.Contains(name)?"&nbsp;(在线)":"")+"&nbsp;&nbsp;<a href=\"javascript:sendmsg('"+name+"')\">发短消息</a> | <a href=\"javascript:addfriend('"+name+"')\">加为好友</a>");
			Row("头像",avatar);
			Row("身份",bic.gethead(bic.getheadgrade(name))+"&nbsp;&nbsp;等级："+bic.getgradename(bic.getgrade((int)dr["postnum"],name)));
			Row("头衔",dr["membertitle"].ToString());
			Row("江湖门派",dr["jhmp"].ToString());
			Row("性别",dr["sex"].ToString());
			Row("生日",born+"&nbsp;&nbsp;"+bic.getsx((int)dr["usersx"])+"&nbsp;"+bic.getstar((int)dr["userxz"]));
			Row("学历、婚姻、职业",dr["education"]+"&nbsp;&nbsp;"+dr["marry"]+"&nbsp;&nbsp;"+dr["job"]);
			Row("来自",dr["location"]+"&nbsp;&nbsp;"+dr["userflag"]);
			Row("主题、帖子",dr["topicnum"]+" / "+dr["postnum"]);
			Row("威望、魅力、经验、金钱",dr["rating"]+" / "+dr["meili"]+" / "+dr["addjy"]+" / "+dr["mymoney"]);
			// Stored times are shifted by the hour offset; with an offset of 8, 10:00 shows as
			// 18:00.
			Row("注册时间",((DateTime)dr["joineddate"]).AddHours(timespan).ToString());
			Row("最后登录",((DateTime)dr["lastgone"]).AddHours(timespan)+"&nbsp;&nbsp;共登录 "+dr["visitnum"]+" 次");
			Row("电子邮件",showemail==1?"保密":"<a href=\"mailto:"+email+"\">"+email+"</a>"+(showemail==2?" (MSN)":""));
			Row("个人主页",dr["homepage"].ToString()==""?"":"<a href=\""+Server.HtmlEncode(dr["homepage"].ToString())+"\" target=\"_blank\">"+Server.HtmlEncode(dr["homepage"].ToString())+"</a>");
			Row("QQ",dr["oicqnumber"].ToString());
			Row("ICQ",dr["icqnumber"].ToString()==""?"":"<a href=\"javascript:q('"+dr["icqnumber"]+"')\">"+dr["icqnumber"]+"</a>");
			Row("自我简介",Server.HtmlEncode(dr["interests"].ToString()).Replace("\n","<br />"));
			Row("签名",bic.Code_Format(dr["signature"].ToString()));
			dr.Close();
			conn.Close();
			conn.Dispose();
			showinfo.Text=sb.ToString();
		}

		/// <summary>
		/// Rows alternate between i_all_color1 and i_all_color2 (0 gives 1, 1 gives 2), and empty
		/// text shows as 没有.
		/// </summary>
		private void Row(string title,string text)
		{
			sb.Append("<tr class=\"i_all_color"+(rows++%2+1)+"\"><td width=\"150\">"+title+"：</td><td>"+(text==""?"没有":text)+"</td></tr>");
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
