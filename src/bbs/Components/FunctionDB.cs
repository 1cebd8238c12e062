using System;
using System.Data;
using System.Data.OleDb;

namespace bbs.Components
{
	/// <summary>
	/// 版面
	/// </summary>
	public class FunctionDB
	{
		/// <summary>
		/// 获取版面目录
		/// </summary>
		public DataSet GetFunctionList()
		{
			return ArticleDB.Query("select * from bbs_function");
		}

		/// <summary>
		/// 以 DataReader 获取版面目录(读完时关闭连接)
		/// </summary>
		public OleDbDataReader ReaderGetFunctionList()
		{
			// Uses the same connection string as ArticleDB, so the "forum" setting and a current
			// request are both needed.
			OleDbConnection MyConnection=new OleDbConnection(ArticleDB.ConnectionStr);
			OleDbCommand MyCommand=new OleDbCommand("select * from bbs_function",MyConnection);
			MyConnection.Open();
			// CloseConnection ties the connection's lifetime to the reader. The caller must close
			// the reader, or the connection stays open.
			return (OleDbDataReader)MyCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// 获取一个版面
		/// </summary>
		public DataSet GetOneFunction(string ID)
		{
			// Returns an empty table, not an error, when no function has that ID.
			return ArticleDB.Query("select * from bbs_function where FunctionID=@ID",ID);
		}

		/// <summary>
		/// 添加版面
		/// </summary>
		public void AddFunction(string FunctionName,string FunctionDesc)
		{
			ArticleDB.Execute("Insert into bbs_function(FunctionName,FunctionDesc) values(@FunctionName,@FunctionDesc)",FunctionName,FunctionDesc);
		}

		/// <summary>
		/// 修改版面
		/// </summary>
		public void EditFunction(string FunctionName,string FunctionDesc,string ID)
		{
			ArticleDB.Execute("Update bbs_function set FunctionName=@FunctionName,FunctionDesc=@FunctionDesc where FunctionID=@ID",FunctionName,FunctionDesc,ID);
		}

		/// <summary>
		/// 删除版面
		/// </summary>
		public void DeleteFunction(string ID)
		{
			ArticleDB.Execute("Delete from bbs_function where FunctionID=@ID",ID);
		}
	}
}
