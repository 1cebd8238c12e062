using System;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using System.Web;

namespace bbs.Components
{
	/// <summary>
	/// 主题帖与回复帖
	/// </summary>
	public class ArticleDB
	{
		/// <summary>
		/// 根据版面号接收该版面所有主题(置顶的在前)
		/// </summary>
		public DataSet GetTopicByFunction(string FunctionID,bool IsDelete)
		{
			// Pinned topics (IsTop true) sort first. Order within the same IsTop value is left to
			// the database.
			return Query("Select * from bbs_Topic TP left outer Join Operator OP on TP.OperatorID = OP.UserID left outer join bbs_Function Fun on TP.FunctionID=Fun.FunctionID where Fun.FunctionID=@FunctionID order by TP.IsTop desc",FunctionID);
		}

		/// <summary>
		/// 获取主题贴及其回复帖(主题在前)
		/// </summary>
		public DataSet GetTopic(string TopicID)
		{
			// OleDb binds parameters by position rather than by name, so TopicID is passed once
			// for each @TopicID. Reply rows fill the topic-only columns with '' and null so both
			// selects have the same column count.
			return Query("select TP.TopicCaption,OP.LoginName,TP.TopicMiange,TP.CreateTime,TP.ClickCount,TP.ReplyCount,TP.TopicDetail from bbs_Topic TP left outer join Operator OP on TP.OperatorID = OP.UserID where TP.TopicID=@TopicID union all select FR.ForumCaption,OP.LoginName,'',FR.ReplyTime,null,null,FR.ForumDetail from bbs_Forum FR left outer join Operator OP on FR.OperatorID = OP.UserID where FR.FatherID=@TopicID",TopicID,TopicID);
		}

		/// <summary>
		/// 添加主题贴
		/// </summary>
		public void AddMessage(string TopicCaption,string TopicDetail,string TopicMiange,int OperatorID,int FunctionID)
		{
			// Values must follow the placeholder order exactly. A new topic always starts
			// unpinned, not marked good and not deleted.
			Execute("Insert Into bbs_Topic(TopicCaption,TopicDetail,TopicMiange,OperatorID,CreateTime,IsTop,IsGood,IsDelete,FunctionID) values(@TopicCaption,@TopicDetail,@TopicMiange,@OperatorID,@CreateTime,@IsTop,@IsGood,@IsDelete,@FunctionID)",TopicCaption,TopicDetail,TopicMiange,OperatorID,DateTime.Now,false,false,false,FunctionID);
			TopicCount(OperatorID);
		}

		/// <summary>
		/// 回复主题贴,统计版面与主题的回复数
		/// </summary>
		public void ReplyTopMessage(string ForumCaption,string ForumDetail,int OperatorID,int TopicID,int FunctionID)
		{
			// The reply is inserted first. Then the function's reply count, the topic's reply
			// count and the author's post count are each raised by one, in that order.
			Execute("insert into bbs_Forum(ForumCaption,FatherID,ForumDetail,OperatorID,ReplyTime) values(@ForumCaption,@FatherID,@ForumDetail,@OperatorID,@ReplyTime)",ForumCaption,TopicID,ForumDetail,OperatorID,DateTime.Now);
			Execute("Update bbs_function set ReplyForumCount=ReplyForumCount+1 Where FunctionID=@FunctionID",FunctionID);
			Execute("Update bbs_Topic set ReplyCount=ReplyCount+1 Where TopicID=@TopicID",TopicID);
			TopicCount(OperatorID);
		}

		/// <summary>
		/// 删除主题贴及其回复
		/// </summary>
		public void DeleteForum(string ID)
		{
			// Removes the topic row first, then every reply whose FatherID matches the same ID.
			Execute("Delete from bbs_Topic Where TopicID=@ID",ID);
			Execute("Delete from bbs_Forum Where FatherID=@ID",ID);
		}

		/// <summary>
		/// 设置或取消置顶
		/// </summary>
		public void IsTop(bool IsTop,string ID)
		{
			Execute("Update bbs_Topic Set IsTop=@IsTop Where TopicID=@TopicID",IsTop,ID);
		}

		/// <summary>
		/// 更新用户的帖数
		/// </summary>
		public void TopicCount(int userid)
		{
			Execute("Update Operator set TopicCount=TopicCount+1 where userid=@userid",userid);
		}

		/// <summary>
		/// 论坛数据库的连接串
		/// </summary>
		internal static string ConnectionStr
		{
			// The "forum" setting must end so that the mapped .mdb path completes it. MapPath
			// needs HttpContext.Current, so this works only inside a request.
			get { return ConfigurationSettings.AppSettings["forum"]+HttpContext.Current.Server.MapPath("/bbs/database/bbs.mdb"); }
		}

		/// <summary>
		/// 执行查询，参数按顺序对应 SQL 中的 @ 参数
		/// </summary>
		internal static DataSet Query(string mysql,params object[] values)
		{
			DataSet ds=new DataSet();
			OleDbDataAdapter MyCommand=new OleDbDataAdapter(mysql,new OleDbConnection(ConnectionStr));
			foreach(object value in values)
				MyCommand.SelectCommand.Parameters.Add(new OleDbParameter("?",value));
			// Fill opens the closed connection itself and closes it again afterwards.
			MyCommand.Fill(ds);
			return ds;
		}

		/// <summary>
		/// 执行更新，参数按顺序对应 SQL 中的 @ 参数
		/// </summary>
		internal static void Execute(string mysql,params object[] values)
		{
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
