using System;
using System.Configuration;
using System.Data.OleDb;
using System.Web;

namespace bbs.Components
{
	/// <summary>
	/// 点击数与版面最后发表
	/// </summary>
	public class Count
	{
		/// <summary>
		/// 版块发帖、回复后调整最后回复人与回复主题
		/// </summary>
		public static void UpdateReply(int FunctionID,string LastRePerson,string LastReTopic)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+HttpContext.Current.Server.MapPath("/bbs/database/bbs.mdb");
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			OleDbCommand MyCommand=new OleDbCommand("Update bbs_function set LastRePerson=@LastRePerson,LastReTopic=@LastReTopic,UpdateTime=@UpdateTime where FunctionID=@FunctionID",MyConnection);
			MyCommand.Parameters.Add(new OleDbParameter("@LastRePerson",LastRePerson));
			MyCommand.Parameters.Add(new OleDbParameter("@LastReTopic",LastReTopic));
			MyCommand.Parameters.Add(new OleDbParameter("@UpdateTime",DateTime.Now));
			MyCommand.Parameters.Add(new OleDbParameter("@FunctionID",FunctionID));
			MyConnection.Open();
			MyCommand.ExecuteNonQuery();
			MyConnection.Close();
		}

		/// <summary>
		/// 更新主题点击量
		/// </summary>
		public static void ClickCount(string TopicID)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+HttpContext.Current.Server.MapPath("/bbs/database/bbs.mdb");
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			OleDbCommand MyCommand=new OleDbCommand("Update bbs_Topic set clickcount=clickcount+1 where TopicID=@TopicID",MyConnection);
			MyCommand.Parameters.Add(new OleDbParameter("@TopicID",TopicID));
			MyConnection.Open();
			MyCommand.ExecuteNonQuery();
			MyConnection.Close();
		}
	}
}
