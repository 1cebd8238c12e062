using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Services;
using System.Data;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// NGWebService 的摘要说明。
	/// </summary>
	[WebService(Namespace="http://forum.example/")]
	public class NGService: System.Web.Services.WebService
	{
		private inc bic = new inc();

		public NGService()
		{
			//CODEGEN: 该调用是 ASP.NET Web 服务设计器所必需的
			InitializeComponent();
		}

		#region 组件设计器生成的代码
		private System.ComponentModel.IContainer components = null;
				
		private void InitializeComponent()
		{
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion
		
		[WebMethod()]
		public string RegUserNameCheck(string UserName)
		{
			UserName=UserName.Trim();
			string t_msg=bic.CheckUserName(UserName,false);
			if(t_msg!="")
			{
				return t_msg;
			}
			if(!bic.PassDis(var.ng_regdisid,UserName))
			{
				return "此ID已经被禁止注册";
			}

			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand oconn=new OleDbCommand("select [id] from [ng_user] where [username]=?",conn);
			oconn.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			oconn.Parameters["username"].Value=UserName;
			OleDbDataReader read=oconn.ExecuteReader();
			if(read.Read())
			{
				read.Close();
				conn.Close();
				conn.Dispose();
				return "该用户名已经被注册，请选择其他的用户名";
			}
			else
			{
				read.Close();
				conn.Close();
				conn.Dispose();
				return "该用户名可以注册";
			}
		}
		
		[WebMethod()]
		public string ChangeViewMode(string OldCssClass)
		{
			string NewCssClass;
			if(OldCssClass=="i_oldwindow")
			{
				NewCssClass="i_newwindow";
				bic.SetCookie_UserConfig("windowmodeself","False");
			}
			else
			{
				NewCssClass="i_oldwindow";
				bic.SetCookie_UserConfig("windowmodeself","True");
			}
			return NewCssClass;
		}
		

		[WebMethod(EnableSession=true)]
		public string ReportTopic(bool OldChecked, string ReportType, int forum, int topic)
		{
			if(ReportType!="msg"&&ReportType!="email")
			{
				ReportType="email";
			}
			//数据库连接数据库为未打开状态
			if(Session["Board"]==null)
			{
				return "没有登录不能使用此功能";
			}

			var.UserInfo myinfo=(var.UserInfo)Session["Board"];
				
			if(!var.ng_boardlist.ContainsKey(forum))
			{
				return "此论坛不存在";
			}

			var.BoardInfo binfo=(var.BoardInfo)var.ng_boardlist[forum];
					
			var.BoardVar bvar=binfo.NewVar ? (var.BoardVar)var.ng_boardvar[forum]:var.systemvar;


			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand oconn=new OleDbCommand("select ["+ReportType+"list] from [ng_topic] where [forumid]="+forum+" and [isdeleted]<>? and [id]="+topic,conn);
			oconn.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
			oconn.Parameters["isdeleted"].Value=true;
			OleDbDataReader read=oconn.ExecuteReader();
			if(!read.Read())
			{
				read.Close();
				conn.Close();
				conn.Dispose();
				return "该帖子不存在，可能已经被删除";
			}

			string tellist=read[ReportType+"list"].ToString();

			read.Close();

			string t_msg="没有对状态进行改变";
			if(bvar.Can_MsgTell && ReportType=="msg")
			{
				if(OldChecked)
				{
					tellist=tellist.Replace(","+myinfo.UserName+",",",");
					t_msg="False";
				}
				else
				{
					if(tellist.IndexOf(","+myinfo.UserName+",")==-1)
					{
						tellist=tellist+myinfo.UserName+",";
					}
					t_msg="True";
				}
			}
			if(var.ng_opensendmail && bvar.Can_EmailTell && ReportType=="email")
			{
				if(OldChecked)
				{
					tellist=tellist.Replace(","+myinfo.Email+",",",");
					t_msg="False";
				}
				else
				{
					if(tellist.IndexOf(","+myinfo.Email+",")==-1)
					{
						tellist=tellist+myinfo.Email+",";
					}
					t_msg="True";
				}
			}

			oconn.Parameters.Clear();
			oconn.CommandText="update [ng_topic] set ["+ReportType+"list]=? where [forumid]="+forum+" and [id]="+topic;
			oconn.Parameters.Add(new OleDbParameter("list",OleDbType.VarWChar,0,"list"));
			oconn.Parameters["list"].Value=tellist;
			oconn.ExecuteNonQuery();
			conn.Close();
			conn.Dispose();
			return t_msg;
		}
		
		[WebMethod()]
		public string GetNextTopic(string Type, int forum, int topic, int forumpage, string view)
		{
			string cn;
			if(view=="isgood")
			{
				cn="精华";
			}
			else if(view=="isdelete")
			{
				cn="回收";
			}
			else
			{
				view="";
				cn="";
			}

			string mark;
			string name;
			if(Type=="Next")
			{
				mark=">";
				name="下一篇";
			}
			else
			{
				mark="<";
				name="上一篇";
			}

			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();

			OleDbCommand myconn=new OleDbCommand();
			myconn.Connection=conn;
			if(view=="isgood")
			{
				myconn.CommandText="select top 1 [id] from [ng_topic] where [forumid]="+forum+" and [isgood]=? and [isdeleted]=? and [id]"+mark+topic+" order by [id]"+(mark=="<"?" desc":" asc");
				myconn.Parameters.Add(new OleDbParameter("isgood",OleDbType.Boolean,2,"isgood"));
				myconn.Parameters["isgood"].Value=true;
			}
			else
			{
				myconn.CommandText="select top 1 [id] from [ng_topic] where [forumid]="+forum+" and [isdeleted]=? and [id]"+mark+topic+" order by [id]"+(mark=="<"?" desc":" asc");
			}
			myconn.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
			myconn.Parameters["isdeleted"].Value=(view=="isdelete");
			OleDbDataReader read=myconn.ExecuteReader();
			if(!read.Read())
			{
				read.Close();
				conn.Close();
				conn.Dispose();
				return "alert(\"已经没有"+name+cn+"帖子了！\");";
			}
			topic=(int)read["id"];
			read.Close();
			conn.Close();
			conn.Dispose();
			return "location.href = \"Topics.aspx?forum="+forum+"&forumpage="+forumpage+"&topic="+topic+(view!=""?"&view="+view:"")+"\";";
		}

		[WebMethod(EnableSession=true)]
		public string AdminLogin(string username,string password)
		{
			username=username.Trim();
			password=password.Trim();
			//检查用户名的合法性
			string msg=bic.CheckUserName(username,false);
			if(msg!="")
			{
				return msg;
			}
			//检查密码的合法性
			msg=bic.CheckPassWord(password,false);
			if(msg!="")
			{
				return msg;
			}

			string demo;
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand myconn=new OleDbCommand("select [username],[userpassword],[ipaddress] from [ng_user] where [username]=?",conn);
			myconn.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			myconn.Parameters["username"].Value=username;

			OleDbDataReader read=myconn.ExecuteReader();

			if(read.Read())
			{
				if(bic.encodePWD(password,read["ipaddress"].ToString())==read["userpassword"].ToString())
				{
					username=read["username"].ToString();
					int hg=bic.getheadgrade(username);
					if(hg<3)
					{
						msg="权限不够,无法登录系统后台!";
						demo="权限不够";
					}
					else
					{
						Session["NGAdmin"]=username;
						password="(密码隐藏)";
						msg="";
						demo="登录成功("+(hg==4?"管理员":"总版主")+")";
					}
				}
				else
				{
					msg="密码错误,请正确输入用户名和密码!";
					demo="密码错误";
				}
			}
			else
			{
				msg="用户名不存在,无法登录系统管理台!";
				demo="用户不存在";
			}

			read.Close();
			conn.Close();
			conn.Dispose();

			lock(typeof(var))
			{
				DataSet ds=new DataSet("Board");
				ds.ReadXmlSchema(var.ng_apppath+"images\\xml\\systemlog\\adminlogin.xsd");
				ds.ReadXml(var.ng_apppath+"images\\xml\\systemlog\\adminlogin.config");
				DataRow login=ds.Tables["log"].NewRow();
				login.BeginEdit();
				login["username"]=username;
				login["password"]="(密码隐藏)";
				login["logintime"]=System.DateTime.Now;
				login["loginip"]=HttpContext.Current.Request.UserHostAddress;
				login["demo"]=demo;
				login.EndEdit();
				ds.Tables["log"].Rows.Add(login);
				ds.WriteXml(var.ng_apppath+"images\\xml\\systemlog\\adminlogin.config",XmlWriteMode.IgnoreSchema);			
				ds.Dispose();
			}

			return msg;
		}
	}
}
