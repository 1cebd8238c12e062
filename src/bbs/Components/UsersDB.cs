using System;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using System.Web;

namespace bbs.Components
{
	/// <summary>
	/// Data access for the Operator table in the forum's Access file. Every method opens and closes
	/// its own connection, and no state is shared between calls.
	/// </summary>
	public class UsersDB
	{
		/// <summary>
		/// This is resolved when the object is built, so a UsersDB can only be created while an
		/// HTTP request is in progress. The path is rooted at "/bbs", not at the current page.
		/// </summary>
		public string strpath=System.Web.HttpContext.Current.Server.MapPath("/bbs/database/bbs.mdb");
		/// <summary>
		/// 判断用户是否输入正确
		/// </summary>
		public bool Login(string LoginName,string LoginPwd)
		{
			// The "forum" setting is joined directly in front of the file path, so it must end
			// right where the data source value begins.
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConn = new OleDbConnection(ConnectionStr);
			// OleDb binds parameters by position, not by name. The Add calls must follow the order
			// of the placeholders in the SQL.
			string sql="Select LoginName from Operator Where LoginName=@User_Name and LoginPwd=@User_Password";
			OleDbCommand MyCommand=new OleDbCommand(sql,MyConn);
			OleDbParameter User_Name=new OleDbParameter("@User_Name",OleDbType.VarChar);
			User_Name.Value=LoginName;
			MyCommand.Parameters.Add(User_Name);	
			OleDbParameter User_Password =new OleDbParameter("@User_Password",OleDbType.VarChar);
			User_Password.Value=LoginPwd;
			MyCommand.Parameters.Add(User_Password);	
			MyConn.Open();
			OleDbDataReader MyReader=MyCommand.ExecuteReader();
			bool result;
			// Any matching row counts as a successful login. Duplicate matches make no difference.
			if(MyReader.Read())
			{
			result=true;
			}
			else
			{
			result=false;
			}
			MyReader.Close();
			MyConn.Close();
			return result;
		}
		
		/// <summary>
		/// 判断管理员是否输入正确
		/// </summary>
		public bool AdLogin(string LoginName,string LoginPwd)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConn = new OleDbConnection(ConnectionStr);
			// This is the same check as Login, plus the IsAdmin flag, so a valid non-admin account
			// returns false here.
			string sql="Select * from Operator Where LoginName=@User_Name and LoginPwd=@User_Password and IsAdmin=true";
			OleDbCommand MyCommand=new OleDbCommand(sql,MyConn);
			OleDbParameter User_Name=new OleDbParameter("@User_Name",OleDbType.VarChar);
			User_Name.Value=LoginName;
			MyCommand.Parameters.Add(User_Name);	
			OleDbParameter User_Password =new OleDbParameter("@User_Password",OleDbType.VarChar);
			User_Password.Value=LoginPwd;
			MyCommand.Parameters.Add(User_Password);	
			MyConn.Open();
			OleDbDataReader MyReader=MyCommand.ExecuteReader();
			bool result;
			if(MyReader.Read())
			{
			result=true;
			}
			else
			{
			result=false;
			}
			MyReader.Close();
			MyConn.Close();
			return result;
		}

		/// <summary>
		/// 判断管理员是否登陆
		/// </summary>
		public static void AdminLogin()
		{
			// Response.Redirect(url) ends the request, so the database check below runs only when
			// a session name exists.
			if (HttpContext.Current.Session["UserName"]==null) 
			{
				HttpContext.Current.Response.Redirect("admin_login.aspx");
			}  
			else
			{
				// This path is relative to the requesting page. It reaches the same file as
				// strpath only for pages one folder below the application root.
				string mdbpath=HttpContext.Current.Server.MapPath("../database/bbs.mdb");
				string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+mdbpath;
				OleDbConnection MyConn = new OleDbConnection(ConnectionStr);
				string sql="Select IsAdmin from Operator Where LoginName=@User_Name";
				OleDbCommand MyCommand=new OleDbCommand(sql,MyConn);
				OleDbParameter User_Name=new OleDbParameter("@User_Name",OleDbType.VarChar);
				User_Name.Value=HttpContext.Current.Session["UserName"].ToString();
				MyCommand.Parameters.Add(User_Name);					
				MyConn.Open();
				OleDbDataReader MyReader=MyCommand.ExecuteReader();
				// Precondition: the session user still has a row in Operator. The result of Read()
				// is not checked.
				MyReader.Read();
				// The Boolean column is read through its text form ("True"/"False"), which
				// Convert.ToBoolean parses.
				if (Convert.ToBoolean(MyReader["IsAdmin"].ToString())==false)
				{
					MyReader.Close();
					MyConn.Close();
					// The reader and connection are closed first, because the redirect ends the
					// request and the closes below would not run.
					HttpContext.Current.Response.Redirect("admin_login.aspx");
				} 
				MyReader.Close();
				MyConn.Close();        
            }
		}

		/// <summary>
		/// Precondition: LoginName exists. Only the first matching row's userid is returned.
		/// </summary>
		public int GetUserID(string LoginName)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			string mysql="select * from Operator where LoginName=@LoginName";
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			OleDbParameter Login=new OleDbParameter("@LoginName",OleDbType.VarChar);
			Login.Value=LoginName;
			MyCommand.Parameters.Add(Login);
			MyConnection.Open();
			OleDbDataReader myread=MyCommand.ExecuteReader();
			myread.Read();
			int UserID=Convert.ToInt32(myread["userid"].ToString());
			myread.Close();
			MyConnection.Close();
			return UserID;
		}

		/// <summary>
		/// Precondition: LoginName exists. The isadmin value is read from the first matching row.
		/// </summary>
		public bool GetAdmin(string LoginName)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			string mysql="select * from Operator where LoginName=@LoginName";
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			OleDbParameter Login=new OleDbParameter("@LoginName",OleDbType.VarChar);
			Login.Value=LoginName;
			MyCommand.Parameters.Add(Login);
			MyConnection.Open();
			OleDbDataReader myread=MyCommand.ExecuteReader();
			myread.Read();
			bool IsAdmin=Convert.ToBoolean(myread["isadmin"].ToString());
			myread.Close();
			MyConnection.Close();
			return IsAdmin;
		}

		/// <summary>
		/// 用户注册
		/// </summary>
		public void AddUser(string LoginName, string Sex, string email, string password,string Icon,string QQ, string home)
		{
			// The parameters are added in the same order as the column list in the INSERT. Sex and
			// QQ arrive as strings for Integer parameters, so they must hold digits.
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			string mysql="INSERT INTO Operator(LoginName,Sex,Email,LoginPwd,CreateDate,Icon,qq,home) VALUES(@LoginName,@Sex,@Email,@LoginPwd,@CreateDate,@Icon,@qq,@home)";
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			OleDbParameter Login=new OleDbParameter("@LoginName",OleDbType.VarChar,50);
			Login.Value=LoginName;
			MyCommand.Parameters.Add(Login);	
			OleDbParameter Sex1=new OleDbParameter("@Sex",OleDbType.Integer);
			Sex1.Value=Sex;
			MyCommand.Parameters.Add(Sex1);	
			OleDbParameter Email1=new OleDbParameter("@Email",OleDbType.VarChar,100);
			Email1.Value=email;
			MyCommand.Parameters.Add(Email1);	
			OleDbParameter LoginPwd1=new OleDbParameter("@LoginPwd",OleDbType.VarChar,50);
			LoginPwd1.Value=password;
			MyCommand.Parameters.Add(LoginPwd1);	
			OleDbParameter CreateDate1=new OleDbParameter("@CreateDate",OleDbType.Date,10);
			// The "d" format keeps only the current culture's short date. A registration at 15:40
			// stores the day alone.
			CreateDate1.Value=System.DateTime.Now.ToString("d");
			MyCommand.Parameters.Add(CreateDate1);
			OleDbParameter Icon1=new OleDbParameter("@Icon",OleDbType.VarChar,50);
			Icon1.Value=Icon;
			MyCommand.Parameters.Add(Icon1);
			OleDbParameter QQ1=new OleDbParameter("@qq",OleDbType.Integer,50);
			QQ1.Value=QQ;
			MyCommand.Parameters.Add(QQ1);
			OleDbParameter Home1=new OleDbParameter("@home",OleDbType.VarChar,50);
			Home1.Value=home;
			MyCommand.Parameters.Add(Home1);
			MyConnection.Open();
			MyCommand.ExecuteNonQuery();
			MyConnection.Close();
		}

		/// <summary>
		/// 获取用户列表
		/// </summary>
		public DataSet GetOperatorList()
		{
			// Fill opens and closes the connection itself when it is closed, so no explicit Open
			// or Close is needed here.
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			DataSet ds=new DataSet();
			string mysql="select * from Operator";
			OleDbDataAdapter MyCommand=new OleDbDataAdapter(mysql,MyConnection);
			MyCommand.Fill(ds);
			return ds;
		}

		/// <summary>
		/// Returns true when the name is free (no row) and false when it is taken. The finally
		/// block closes the reader and connection on both return paths.
		/// </summary>
		public bool Usevalidate(string LoginName)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			DataSet ds=new DataSet();
			string mysql="select LoginName,LoginPwd from Operator where LoginName=@LoginName";
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			OleDbParameter Login=new OleDbParameter("@LoginName",OleDbType.VarChar,50);
			Login.Value=LoginName;
			MyCommand.Parameters.Add(Login);
			MyConnection.Open();
			OleDbDataReader MyReader=MyCommand.ExecuteReader();
			try
			{
				if(MyReader.Read())
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			finally
			{
				MyReader.Close();
				MyConnection.Close();
			}
		}

		/// <summary>
		/// 获取用户信息
		/// </summary>
		public DataSet GetMessage(string userID)
		{
			// userID is sent as text and left to the provider to compare with the column.
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			DataSet ds=new DataSet();
			string mysql="select * from Operator where userID=@userID";
			OleDbDataAdapter MyCommand=new OleDbDataAdapter(mysql,MyConnection);
			OleDbParameter UserIDParam=new OleDbParameter("@userID",OleDbType.VarChar,50);
			UserIDParam.Value=userID;
			MyCommand.SelectCommand.Parameters.Add(UserIDParam);
			MyCommand.Fill(ds);
			return ds;
		}

		/// <summary>
		/// 修改用户密码
		/// </summary>
		public void EditPwd(string Pwd,string UserID)
		{
			// The placeholder names (@TopicCaption, @OperatorID) and the parameter name @TopicID
			// do not need to match. By position, the first Add sets LoginPwd and the second sets
			// UserID.
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			string mysql;
			mysql="Update Operator Set LoginPwd=@TopicCaption ";
			mysql=mysql+"Where UserID=@OperatorID";
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			OleDbParameter LoginPwd=new OleDbParameter("@TopicCaption",OleDbType.VarChar,50);
			LoginPwd.Value=Pwd;
			MyCommand.Parameters.Add(LoginPwd);	
			OleDbParameter UserIDParam=new OleDbParameter("@TopicID",OleDbType.VarChar,50);
			UserIDParam.Value=UserID;
			MyCommand.Parameters.Add(UserIDParam);	
			MyConnection.Open();
			MyCommand.ExecuteNonQuery();
			MyConnection.Close();
		}

		/// <summary>
		/// 用户删除
		/// </summary>
		public void Delete(string ID)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			string mysql="Delete from Operator Where userID=@ID";
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			OleDbParameter UserIDParam=new OleDbParameter("@ID",OleDbType.VarChar,50);
			UserIDParam.Value=ID;
			MyCommand.Parameters.Add(UserIDParam);	
			MyConnection.Open();
			MyCommand.ExecuteNonQuery();
			MyConnection.Close();
		}

		public void IsAdmin(bool IsAdmin,string ID)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			string mysql;
			// Binding is by position: the flag first, then the user id, as in the SQL.
			mysql="Update Operator Set IsAdmin=@IsTop Where UserID=@TopicID";
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			OleDbParameter IsAdminParam=new OleDbParameter("@IsTop",OleDbType.Boolean,50);
			IsAdminParam.Value=IsAdmin;
			MyCommand.Parameters.Add(IsAdminParam);
			OleDbParameter UserIDParam=new OleDbParameter("@TopicID",OleDbType.VarChar,50);
			UserIDParam.Value=ID; 
			MyCommand.Parameters.Add(UserIDParam);  
			MyConnection.Open();
			MyCommand.ExecuteNonQuery();
			MyConnection.Close();
		}
	}
}
