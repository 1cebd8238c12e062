using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Data.OleDb;
using System.Web.Services;

namespace bbs
{
	/// <summary>
	/// NowServices 的摘要说明。
	/// </summary>
	[WebService(Namespace="http://nowboard.example/")]
	public class NowServices : System.Web.Services.WebService
	{
		inc bic = new inc();//公共函数对象
		
		public NowServices()
		{
			InitializeComponent();
		}

		private System.ComponentModel.IContainer components = null;
			
		private void InitializeComponent()
		{
		}

		/// <summary> 
		/// 释放所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region web服务

		#region 注册用户
		[WebMethod]
		public string RegUserNameCheck(string UserName)
		{
			UserName=UserName.Trim();

			string StrMsg;
			
			// CheckUserName returns an empty string when the name is acceptable, otherwise the
			// message to show.
			StrMsg = bic.CheckUserName(UserName,false);
			
			if(StrMsg!="")
			{
				return(StrMsg);
			}
			
			// PassDis returning false means the name matches the registration ban list.
			if(!bic.PassDis(var.ng_regdisid,UserName))
			{
				return("此ID已经被禁止注册");
			}
			
			//下面开始检查帐号是否已经存在了
			//----------------------------------
			OleDbConnection objConnection=new OleDbConnection(var.ng_conn);
			objConnection.Open();
			OleDbCommand objCmd=new OleDbCommand("select [id] from [reguser] where [now_username]=?",objConnection);
			objCmd.Parameters.Add(new OleDbParameter("now_username",OleDbType.VarWChar,12,"now_username"));
			objCmd.Parameters["now_username"].Value=UserName;

			OleDbDataReader rsdb=objCmd.ExecuteReader();
			
			if(rsdb.Read())
			{
				rsdb.Close();
				objConnection.Close();
				objConnection.Dispose();
				return("该帐号已经存在，请选择其他的用户名");
			}
			else
			{
				rsdb.Close();
				objConnection.Close();
				objConnection.Dispose();
				return("该帐号没有问题，可以正常注册");
			}
		}
		#endregion

		#region 论坛浏览方式
		[WebMethod]
		public string ChangeViewMode(string OldCssClass)
		{
			string NewCssClass;

			// This toggles to the other class and stores the matching windowmodeself value in the
			// user config cookie.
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
			
			return(NewCssClass);
		}
		#endregion

		#region 举报帖子
		[WebMethod(EnableSession=true)]
		public string ReportTopic(bool OldChecked,string ReportType,int forum,int topic)
		{
			// Only "msg" and "email" are accepted, and anything else becomes "email". The value is
			// concatenated into a column name, so only msglist or emaillist can be addressed.
			if(ReportType!=("msg")&&ReportType!=("email"))
			{
				ReportType="email";
			}

			#region 判断是否登录和指定的版块帖子是否存在
			if(Session["NowBoard"]==null)
			{
				return("没有登录不能使用此功能");
			}

			var.UserInfo UserData=(var.UserInfo)Session["NowBoard"];
			
			if(!var.ng_boardlist.ContainsKey(forum))
			{
				return("此论坛不存在");
			}

			var.BoardInfo tmpBoardInfo=(var.BoardInfo)var.ng_boardlist[forum];
			
			var.BoardVar tmpBoardVar=tmpBoardInfo.NewVar?(var.BoardVar)var.ng_boardvar[forum]:var.systemvar;

			OleDbConnection objConnection=new OleDbConnection(var.ng_conn);
			objConnection.Open();
			
			string tmpSQL;
			// forum and topic are ints, so only numbers are concatenated; topics marked deleted
			// are excluded.
			tmpSQL="select ["+ReportType+"list] from [topic] where [forumid]="+forum+" and [isdeleted]<>? and [id]="+topic;

			OleDbCommand objCmd=new OleDbCommand(tmpSQL,objConnection);
			
			objCmd.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
			objCmd.Parameters["isdeleted"].Value=true;

			OleDbDataReader rsdb=objCmd.ExecuteReader();

			if(!rsdb.Read())
			{
				rsdb.Close();
				objConnection.Close();
				objConnection.Dispose();
				return("该帖子不存在，可能已经被删除");
			}

			string rsList=rsdb[ReportType+"list"].ToString();
			rsdb.Close();

			#endregion

			string ResultMsg;
			
			// If the board disables this kind of notice, the list is written back unchanged and
			// this message is returned.
			ResultMsg="没有对状态进行改变";
			
			#region 判断短信

			if(tmpBoardVar.Can_MsgTell&&ReportType == "msg")
			{

				if(OldChecked)
				{
					// Lists have the form ",a,b," with a comma at both ends. Removing bob from
					// ",alice,bob," gives ",alice,", and adding carol gives ",alice,bob,carol,".
					// Searching for ",name," keeps a name from matching inside a longer one.
					rsList=rsList.Replace(","+UserData.UserName+",",",");
					ResultMsg="False";
				}
				else
				{
					if(rsList.IndexOf(","+UserData.UserName+",")==-1)
					{
						rsList=rsList+UserData.UserName+",";
					}
					ResultMsg="True";
				}
			}
			#endregion
			
			#region 判断邮件
			if(var.ng_opensendmail&&tmpBoardVar.Can_EmailTell&&ReportType == "email")
			{
				if(OldChecked)
				{
					rsList=rsList.Replace(","+UserData.Email+",",",");
					ResultMsg="False";
				}
				else
				{
					if(rsList.IndexOf(","+UserData.Email+",")==-1)
					{
						rsList=rsList+UserData.Email+",";
					}					
					ResultMsg="True";
				}
			}
			#endregion
			
			#region 更新报告

			objCmd.Parameters.Clear();

			objCmd.CommandText="update [topic] set ["+ReportType+"list]=? where [forumid]="+forum+" and [id]="+topic;
			objCmd.Parameters.Add(new OleDbParameter("list",OleDbType.VarWChar,0,"list"));
			objCmd.Parameters["list"].Value=rsList;
			
			objCmd.ExecuteNonQuery();
			objConnection.Close();
			objConnection.Dispose();

			#endregion

			return(ResultMsg);
		}
		#endregion

		#region 浏览下一帖
		[WebMethod]
		public string GetNextTopic(string Type,int forum,int topic,int forumpage,string view)
		{
			string  StrPageType;
			switch(view)
			{
				case "isgood":
					StrPageType="精华";
					break;
				case "isdelete":
					StrPageType="回收";
					break;
				default:
					// Unknown view values are cleared so they are not carried into the returned
					// URL.
					view="";
					StrPageType="";
					break;
			}

			string StrOrder;
			string StrTypeMsg;
            if (Type == "Next")
            {
				// Next finds the smallest id above the current one; otherwise the largest id below
				// it. top 1 with the matching sort direction returns only the nearest topic.
				StrOrder=">";
				StrTypeMsg="下一篇";
            }
            else
            {
				StrOrder="<";
				StrTypeMsg="上一篇";
            }
	
			//数据库连接对象
			OleDbConnection objConnection=new OleDbConnection(var.ng_conn);
			objConnection.Open();
			
			OleDbCommand ObjCmd=new OleDbCommand();
			ObjCmd.Connection=objConnection;

			if(view=="isgood")
			{
				ObjCmd.CommandText="select top 1 [id] from [topic] where [forumid]="+forum+" and [isgood]=? and [isdeleted]=? and [id]"+StrOrder+topic+" order by [id]"+(StrOrder=="<"?" desc":" asc");
				ObjCmd.Parameters.Add(new OleDbParameter("isgood",OleDbType.Boolean,2,"isgood"));
				ObjCmd.Parameters["isgood"].Value=true;
			}
			else
			{
				ObjCmd.CommandText="select top 1 [id] from [topic] where [forumid]="+forum+" and [isdeleted]=? and [id]"+StrOrder+topic+" order by [id]"+(StrOrder=="<"?" desc":" asc");
			}
			
			ObjCmd.Parameters.Add(new OleDbParameter("isdeleted",OleDbType.Boolean,2,"isdeleted"));
			// OleDb binds parameters by position, not name. In the isgood branch that parameter is
			// added first, matching the order of the placeholders in the SQL text.
			ObjCmd.Parameters["isdeleted"].Value=view=="isdelete";
			
			OleDbDataReader rsdb=ObjCmd.ExecuteReader();
			
			if(!rsdb.Read())
			{
				rsdb.Close();
				objConnection.Close();
				objConnection.Dispose();
				// The result is a JavaScript statement: an alert when there is no neighbouring
				// topic, or a navigation to it.
				return("alert(\"已经没有"+StrTypeMsg+StrPageType+"帖子了！\");");
			}

			topic=(int)rsdb["id"];
			rsdb.Close();
			objConnection.Close();
			objConnection.Dispose();
			return("location.href = \"NowTopic.aspx?forum="+forum+"&forumpage="+forumpage+"&topic="+topic+(view!=""?("&view="+view):"")+"\";");
		}
		#endregion

		#region 坛主登录后台
		//登录系统管理控制台
		[WebMethod(EnableSession=true)]
		public string AdminLogin(string username,string password)
		{
			username=username.Trim();
			password=password.Trim();

			string checkresult;
			
			checkresult=bic.CheckUserName(username,false);
			if(checkresult!="")
			{
				return(checkresult);
			}
						
			checkresult=bic.CheckPassWord(password,false);
			if(checkresult!="")
			{
				return(checkresult);
			}

			string resultmsg,logdemo;

			//---验证并登录---
			OleDbConnection objConnection=new OleDbConnection(var.ng_conn);
			objConnection.Open();
			OleDbCommand objCmd=new OleDbCommand("select [now_username],[now_password],[ipaddress] from [reguser] where [now_username]=?",objConnection);
			objCmd.Parameters.Add(new OleDbParameter("now_username",OleDbType.VarWChar,12,"now_username"));
			objCmd.Parameters["now_username"].Value=username;
			OleDbDataReader rsdb=objCmd.ExecuteReader();
			int headgrade;
			if(rsdb.Read())
			{
				// The entered password is encoded with the stored ipaddress value and compared
				// with the stored password.
				if(bic.encodePWD(password,rsdb["ipaddress"].ToString())==rsdb["now_password"].ToString())
				{
					// The stored spelling of the name replaces the typed one for the session and
					// the log.
					username=rsdb["now_username"].ToString();
					headgrade=bic.getheadgrade(username); //得到用户职位级别
					
					// Grade 3 or higher may enter. Grade 4 is logged as 坛主 and any other allowed
					// grade as 总版主.
					if(headgrade<3)//权限不够
					{
						resultmsg="权限不够,无法登录系统管理台!";
						logdemo="权限不够";
					}
					else
					{
						Session["NBAdmin"]=username;
						password="(密码不显示)";
						resultmsg="";
						logdemo="登录成功("+(headgrade==4?"坛主":"总版主")+")";
					}
				}
				else
				{
					resultmsg="密码不正确,无法登录系统管理台!";
					logdemo="密码错误";
				}
			}
			else
			{
				resultmsg="用户名不存在,无法登录系统管理台!";
				logdemo="用户不存在";
			}
			rsdb.Close();
			objConnection.Close();
			objConnection.Dispose();
			//---登录end---
			
			#region 登录日志
			DataSet TempDataSet=new DataSet("NowBoard");
			
			// Every attempt, failed or not, is appended to the log. The whole file is read with
			// its schema, one row is added, and the whole file is rewritten with the schema
			// included.
			TempDataSet.ReadXmlSchema(var.ng_apppath+"bbslib\\xml\\systemlog\\adminlogin.xsd");
			TempDataSet.ReadXml(var.ng_apppath+"bbslib\\xml\\systemlog\\adminlogin.config");

			DataRow NewDataRow=TempDataSet.Tables["log"].NewRow();
			NewDataRow.BeginEdit();
			NewDataRow["username"]=username;
			NewDataRow["password"]="(密码不显示)";
			NewDataRow["logintime"]=DateTime.Now;
			NewDataRow["loginip"]=HttpContext.Current.Request.UserHostAddress;
			NewDataRow["demo"]=logdemo;
			NewDataRow.EndEdit();
			
			TempDataSet.Tables["log"].Rows.Add(NewDataRow);
			
			TempDataSet.WriteXml(var.ng_apppath+"bbslib\\xml\\systemlog\\adminlogin.config",XmlWriteMode.WriteSchema);
			TempDataSet.Dispose();

			#endregion

			return(resultmsg);
		}
		#endregion

		#endregion
	}
}
