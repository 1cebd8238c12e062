using System;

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
			// Argument order follows SET first, then WHERE. UpdateTime is the web server's clock.
			ArticleDB.Execute("Update bbs_function set LastRePerson=@LastRePerson,LastReTopic=@LastReTopic,UpdateTime=@UpdateTime where FunctionID=@FunctionID",LastRePerson,LastReTopic,DateTime.Now,FunctionID);
		}

		/// <summary>
		/// 更新主题点击量
		/// </summary>
		public static void ClickCount(string TopicID)
		{
			ArticleDB.Execute("Update bbs_Topic set clickcount=clickcount+1 where TopicID=@TopicID",TopicID);
		}
	}
}
