using System;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using System.Web;

namespace bbs.Components
{
	/// <summary>
	/// 版面
	/// </summary>
	public class FunctionDB
	{
		public string strpath=System.Web.HttpContext.Current.Server.MapPath("/bbs/database/bbs.mdb");

		/// <summary>
		/// 获取版面目录
		/// </summary>
		public DataSet GetFunctionList()
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			DataSet ds=new DataSet();
			OleDbDataAdapter MyCommand=new OleDbDataAdapter("select * from bbs_function",MyConnection);
			MyCommand.Fill(ds);
			return ds;
		}

		/// <summary>
		/// 以 DataReader 获取版面目录(读完时关闭连接)
		/// </summary>
		public OleDbDataReader ReaderetFunctionList()
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			OleDbCommand MyCommand=new OleDbCommand("select * from bbs_function",MyConnection);
			MyConnection.Open();
			return (OleDbDataReader)MyCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// 获取一个版面
		/// </summary>
		public DataSet GetOneFunction(string ID)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			DataSet ds=new DataSet();
			OleDbDataAdapter MyCommand=new OleDbDataAdapter("select * from bbs_function where FunctionID=@ID",MyConnection);
			MyCommand.SelectCommand.Parameters.Add(new OleDbParameter("@ID",ID));
			MyCommand.Fill(ds);
			return ds;
		}

		/// <summary>
		/// 添加版面
		/// </summary>
		public void AddFunction(string FunctionName,string FunctionDesc)
		{
			Execute("Insert into bbs_function(FunctionName,FunctionDesc) values(@FunctionName,@FunctionDesc)",FunctionName,FunctionDesc);
		}

		/// <summary>
		/// 修改版面
		/// </summary>
		public void EditFunction(string FunctionName,string FunctionDesc,string ID)
		{
			Execute("Update bbs_function set FunctionName=@FunctionName,FunctionDesc=@FunctionDesc where FunctionID=@ID",FunctionName,FunctionDesc,ID);
		}

		/// <summary>
		/// 删除版面
		/// </summary>
		public void DeleteFunction(string ID)
		{
			Execute("Delete from bbs_function where FunctionID=@ID",ID);
		}

		private void Execute(string mysql,params object[] values)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			OleDbCommand MyCommand=new OleDbCommand(mysql,MyConnection);
			foreach(object value in values)
				MyCommand.Parameters.Add(new OleDbParameter("?",value));
			MyConnection.Open();
			MyCommand.ExecuteNonQuery();
			MyConnection.Close();
		}
	}
}
