namespace bbs
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	public abstract class Header : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label topbar_username;
		protected System.Web.UI.WebControls.Label topbar_unlogin;	
		protected System.Web.UI.WebControls.Label topbar_man;
		protected System.Web.UI.WebControls.HyperLink newmail;
		protected System.Web.UI.HtmlControls.HtmlAnchor loginlink1;
		protected System.Web.UI.HtmlControls.HtmlAnchor reglink;
		protected System.Web.UI.HtmlControls.HtmlAnchor logoutlink;
		protected System.Web.UI.HtmlControls.HtmlAnchor searchlink1;	
		protected System.Web.UI.HtmlControls.HtmlAnchor loginlink2;
		protected System.Web.UI.HtmlControls.HtmlAnchor searchlink2;
		protected System.Web.UI.HtmlControls.HtmlAnchor favlink;
		protected System.Web.UI.HtmlControls.HtmlAnchor manlink;
		protected System.Web.UI.WebControls.Label topbar_logined;
		protected System.Web.UI.WebControls.Label text1;
		protected System.Web.UI.WebControls.Label text2;
		protected System.Web.UI.WebControls.HyperLink helplink;
		protected System.Web.UI.WebControls.Literal mytopic;
		string mypath;
		string runname="";
		int msgcount=0;
		bool moreinfoseted=false;
		private int hgrade=-1,Forum=-1;
		inc bic=new inc();
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Literal infoshow;
		protected System.Web.UI.WebControls.Literal moreinfoshow;
		protected System.Web.UI.WebControls.Literal statdata;
		protected System.Web.UI.WebControls.Literal ad;
		protected System.Web.UI.WebControls.HyperLink logo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (mypath!="Errors.aspx" && mypath!="Login.aspx")
			{
				if (var.ng_forumclose)
				{
					Response.Redirect("Errors.aspx?v=论坛暂时关闭&msg=forumclose");
					return;
				}
				if (!bic.PassDis(var.ng_disip,Request.UserHostAddress))
				{
					Response.Redirect("Errors.aspx?v=禁止访问&msg=您的IP已经被禁止访问");	
					return;
				}
			}
			if (Session["NGAdmin"]==null)
			{
				manlink.HRef="javascript:ml()";
			}
			else
			{
				manlink.HRef="images/html/manage.htm";
			}
			statdata.Text = "<a href=\"UserList.aspx?action=1\">最新注册</a>：<a ipop=\"查看&quot;"+var.ng_lastreguser+"&quot;的资料\" href=\"UserInfo.aspx?name="+var.ng_lastreguser+"\"target=_blank\">"+var.ng_lastreguser+"</a> | 共有 <a href=\"UserList.aspx?action=4\"><b>"+var.ng_regusernum+"</b></a> 名用户、<b>"+var.ng_topic_tnum+"</b> 篇主题、<b>"+(var.ng_topic_tnum+var.ng_topic_bnum)+"</b> 篇帖子";
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			mypath=Request.Url.AbsolutePath;
			mypath=mypath.Substring(mypath.LastIndexOf("/")+1);
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		public string ads
		{
			set
			{
				if (value!="")
				{
					ad.Text="<div align=\"center\">"+value+"</div>";
				}
			}
		}
		public int headgrade
		{
			get
			{
				return hgrade;
			}
		}
		public string user
		{
			set
			{
				if (value=="访客")
				{
					topbar_logined.Visible=false;
					topbar_unlogin.Visible=true;
					topbar_man.Visible=false;
					runname="";
				}
				else
				{
					if (mypath!="Errors.aspx" && mypath!="Login.aspx" && !bic.PassDis(var.ng_disid,value))
					{
						Response.Redirect("Errors.aspx?v=禁止访问&msg=您的ID已经被禁止访问");	
						return;
					}
					topbar_logined.Visible=true;
					topbar_unlogin.Visible=false;
					hgrade=bic.getheadgrade(value);
					topbar_man.Visible=hgrade>2;
					runname=value;
					mytopic.Text = "<a ipop=\"我的主题\" href=\"Search.aspx?keywords=" + value + "&stype=writer&swriter=topic" + (Forum==-1?"":"&sforum="+Forum) + "\">我的主题</a> | <a ipop=\"我的回复\" href=\"Search.aspx?keywords=" + value + "&stype=writer&swriter=re" + (Forum==-1?"":"&sforum="+Forum) + "\">我的回复</a> | ";
				}
				topbar_username.Text=value;
			}
		}
	
		public System.Data.OleDb.OleDbConnection MsgConn
		{
			set
			{
				if (runname!="")
				{
					bool openit=Request.Cookies["ng_config"]==null ? var.ng_msgnewwindow : bool.Parse(Request.Cookies["ng_config"].Values["msgnewwindow"]);
					OleDbCommand Comm=new OleDbCommand("select count(id) as co from [ng_qq] where [readed]<>? and [towho]=?",value);
					Comm.Parameters.Add(new OleDbParameter("readed",OleDbType.Boolean,2,"readed"));
					Comm.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
					Comm.Parameters["readed"].Value=true;
					Comm.Parameters["towho"].Value=runname;
					msgcount=(int)Comm.ExecuteScalar();
					if (msgcount>0)
					{
						newmail.Visible=true;
						newmail.Text=(openit?"<script language=\"javascript\" type=\"text/javascript\">w(\"Messages.aspx\",\"ngmsg\",\"height=320,width=420\")</script>":"")+"<span id=\"i_newmail\"></span>您有<b>"+msgcount+"</b>条新短消息<bgsound src=\"images/media/msg.wav\" loop=\"1\" />";
						newmail.Attributes["ipop"]="有<b>"+msgcount+"</b>条新短消息";
					}
					else
					{
						newmail.Visible=false;
					}
				}
			}
		}

		public int MsgCount
		{
			get
			{
				return msgcount;
			}
		}
		public int forum
		{
			set
			{
				loginlink1.HRef+="?forum="+value;
				reglink.HRef+="?forum="+value;
				logoutlink.HRef+="?forum="+value;
				loginlink2.HRef+="?forum="+value;
				searchlink1.HRef+="?forum="+value;
				searchlink2.HRef+="?forum="+value;
				favlink.HRef+="?forum="+value;
				Forum=value;
				if (runname!="")
				{
					mytopic.Text = "<a ipop=\"我的主题\" href=\"Search.aspx?keywords=" + runname + "&stype=writer&swriter=topic&sdate=3&sforum=" + value + "\">我的主题</a> | <a ipop=\"我的回复\" href=\"Search.aspx?keywords=" + runname + "&stype=writer&swriter=re&sdate=3&sforum=" + value + "\">我的回复 |</a>";
				}
			}
		}

		public string logourl
		{
			set
			{
				logo.ImageUrl=value;
			}
		}

        public string logolink
        {
            set
            {
                logo.NavigateUrl = value;
            }
        }

		public string info
		{
			set
			{
				if (moreinfoseted)
				{
					if (value.IndexOf("|")==-1)
					{
						infoshow.Text="<span class=\"i_closedfold\"></span>&nbsp;&nbsp;<span class=\"i_pluscolor\"><a ipop=\"返回论坛首页\" href=\"Board.aspx\">"+var.ng_boardname+"</a> → "+value+"</span>";
					}
					else
					{
						string[] mypath=value.Split('|');
						infoshow.Text="<span class=\"i_closedfold\"></span>&nbsp;&nbsp;<span class=\"i_pluscolor\"><a ipop=\"返回论坛首页\" href=\"Board.aspx\">"+var.ng_boardname+"</a> → <a ipop=\"后退到&quot;"+mypath[0]+"&quot;\" href=\""+mypath[1]+"\">"+mypath[0]+"</a></span>";
						if (mypath.Length>2)
						{
							infoshow.Text+="[<a ipop=\"后退到&quot;"+mypath[0]+"&quot;的来访位置\" href=\""+mypath[1]+"&forumpage="+mypath[2]+"\">后退</a>]";
						}
					}
				}
				else
				{
					if (value.IndexOf("|")==-1)
					{
						infoshow.Text="<span class=\"i_closedfold\"></span>&nbsp;<span class=\"i_pluscolor\"><a ipop=\"返回论坛首页\" href=\"Board.aspx\">"+var.ng_boardname+"</a> → "+value+"</span>";
					}
					else
					{
						string[] mypath=value.Split('|');
						infoshow.Text="<span class=\"i_closedfold\"></span>&nbsp;<span class=\"i_pluscolor\"><a ipop=\"返回论坛首页\" href=\"Board.aspx\">"+var.ng_boardname+"</a> → <a ipop=\"后退到&quot;"+mypath[0]+"&quot;\" href=\""+mypath[1]+"\">"+mypath[0]+"</a></span>";
						if (mypath.Length>2)
						{
							infoshow.Text+="[<a ipop=\"后退到&quot;"+mypath[0]+"&quot;的来访位置\" href=\""+mypath[1]+"&forumpage="+mypath[2]+"\">后退</a>]";
						}
					}
				}
			}
		}
		public string moreinfo
		{
			set
			{
				moreinfoshow.Text=" → <span class=\"i_pluscolor\">"+value+"</span>";
				moreinfoseted=true;
			}
		}
		public string help
		{
			set
			{
				helplink.Visible=true;
				helplink.NavigateUrl="javascript:h('"+value+"')";
			}
		}
		public string txt1
		{
			set
			{
				text1.Visible=true;
				text1.Text=value;
			}
		}
		public string txt2
		{
			get
			{
				return text2.Text;
			}
			set
			{
				text2.Visible=true;
				text2.Text=value;
			}
		}
		public void CheckMsg()
		{
			//连接论坛数据库
			OleDbConnection BBSConn;
			//初始化数据库
			BBSConn=new OleDbConnection(var.ng_conn);
			//打开数据库
			BBSConn.Open();
			MsgConn=BBSConn;
			BBSConn.Close();
			BBSConn.Dispose();

		}
	}
}
