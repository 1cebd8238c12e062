namespace bbs.Components {
	using System;
	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// 论坛数据访问
	/// </summary>
	public class DiscussionDB {

		//获取版面目录
		public DataSet GetFunctionList()
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			// TDS_PORT is appended to the "forumsql" setting. When the variable is unset,
			// GetEnvironmentVariable returns null and concatenation treats it as empty, so the
			// setting is used unchanged. Every method here builds the string this way.
			SqlConnection objConn = new SqlConnection(strConn);
						
			DataSet Result = new DataSet();
			string strSql = "select * from bbs_function";
			// Fill opens and closes the connection when it is not already open.
			SqlDataAdapter myCommand = new SqlDataAdapter(strSql,objConn);
						
			myCommand.Fill(Result);
			return Result;
		}

		//根据版面号接收该版面所有主题
		public DataSet GetTopicByFunction(string strFunctionID, bool IsDelete)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(
				strConn);
						
			DataSet Result = new DataSet();
			string strSql = "Select * from bbs_Topic TP left outer Join Operator OP on TP.OperatorID = OP.UserID left outer join bbs_Function Fun on TP.FunctionID=Fun.FunctionID where Fun.FunctionID=@FunctionID";
			SqlDataAdapter myCommand = new SqlDataAdapter(strSql,objConn);

			// SqlClient binds parameters by name, so their order need not match the SQL.
			SqlParameter Parameter = new SqlParameter("@FunctionID",SqlDbType.VarChar,50);
			Parameter.Value = strFunctionID;
			myCommand.SelectCommand.Parameters.Add(Parameter);
						
			myCommand.Fill(Result);
			return Result;
		}

		//添加主题贴
		public void AddMessage(string TopicCaption,string TopicDetail,string TopicMiange,
			string OperatorID,string FunctionID)
		{
			//实例化数据据库连接字符串
			SqlConnection objConn = new SqlConnection(
				System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT")
				);
						
			string strSql = "Insert Into bbs_Topic(TopicCaption,TopicDetail,TopicMiange,OperatorID,CreateTime,IsTop,IsGood,IsDelete,FunctionID) ";
			strSql += "values(@TopicCaption,@TopicDetail,@TopicMiange,@OperatorID,@CreateTime,@IsTop,@IsGood,@IsDelete,@FunctionID)";

			SqlCommand myCommand = new SqlCommand(strSql,objConn);
			
			// A Size on a variable-length parameter caps the input sent. Captions go out as at
			// most 50 characters and details as at most 200.
			SqlParameter Parameter = new SqlParameter("@TopicCaption",SqlDbType.VarChar,50);
			Parameter.Value = TopicCaption;
			myCommand.Parameters.Add(Parameter);

			SqlParameter Parameter2 = new SqlParameter("@TopicDetail",SqlDbType.VarChar,200);
			Parameter2.Value = TopicDetail;
			myCommand.Parameters.Add(Parameter2);

			SqlParameter Parameter3 = new SqlParameter("@TopicMiange",SqlDbType.VarChar,50);
			Parameter3.Value = TopicMiange;
			myCommand.Parameters.Add(Parameter3);

			SqlParameter Parameter4 = new SqlParameter("@OperatorID",SqlDbType.VarChar,50);
			Parameter4.Value = OperatorID;
			myCommand.Parameters.Add(Parameter4);

			// Size is ignored for fixed-size types such as DateTime and Bit.
			SqlParameter Parameter5 = new SqlParameter("@CreateTime",SqlDbType.DateTime,4);
			Parameter5.Value = DateTime.Now;
			myCommand.Parameters.Add(Parameter5);

			SqlParameter Parameter6 = new SqlParameter("@IsTop",SqlDbType.Bit,1);
			Parameter6.Value = false;
			myCommand.Parameters.Add(Parameter6);
			
			SqlParameter Parameter7 = new SqlParameter("@IsGood",SqlDbType.Bit,1);
			Parameter7.Value = false;
			myCommand.Parameters.Add(Parameter7);

			SqlParameter Parameter8 = new SqlParameter("@IsDelete",SqlDbType.Bit,1);
			Parameter8.Value = false;
			myCommand.Parameters.Add(Parameter8);
			
			SqlParameter Parameter9 = new SqlParameter("@FunctionID",SqlDbType.VarChar,50);
			Parameter9.Value = FunctionID;
			myCommand.Parameters.Add(Parameter9);
			
			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();

			// Runs after the insert has been closed, on a connection of its own.
			TopicCount(OperatorID);
		}

		//编辑主题贴
		public void EditTopic(string TopicCaption,string TopicDetail,string OperatorID,string TopicID)
		{
			//实例化数据据库连接字符串
			SqlConnection objConn = new SqlConnection(
				System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT")
				);
						
			// The WHERE clause matches both author and topic, so a different OperatorID updates no
			// row and raises no error. CreateTime is reset to the edit time.
			string strSql = "Update bbs_Topic Set TopicCaption=@TopicCaption,TopicDetail=@TopicDetail,CreateTime=@CreateTime ";
			strSql += "Where OperatorID=@OperatorID And TopicID=@TopicID";
			
			SqlCommand myCommand = new SqlCommand(strSql,objConn);
			
			SqlParameter Parameter = new SqlParameter("@TopicCaption",SqlDbType.VarChar,50);
			Parameter.Value = TopicCaption;
			myCommand.Parameters.Add(Parameter);

			SqlParameter Parameter2 = new SqlParameter("@TopicDetail",SqlDbType.VarChar,200);
			Parameter2.Value = TopicDetail;
			myCommand.Parameters.Add(Parameter2);

			SqlParameter Parameter3 = new SqlParameter("@CreateTime",SqlDbType.DateTime,4);
			Parameter3.Value = DateTime.Now;
			myCommand.Parameters.Add(Parameter3);

			SqlParameter Parameter4 = new SqlParameter("@OperatorID",SqlDbType.VarChar,50);
			Parameter4.Value = OperatorID;
			myCommand.Parameters.Add(Parameter4);

			SqlParameter Parameter5 = new SqlParameter("@TopicID",SqlDbType.VarChar,50);
			Parameter5.Value = TopicID;
			myCommand.Parameters.Add(Parameter5);
			
			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();
		}

		//编辑回复贴
		public void EditReply(string ForumCaption,string ForumDetail,string OperatorID,string ForumID)
		{
			//实例化数据据库连接字符串
			SqlConnection objConn = new SqlConnection(
				System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT")
				);
						
			// Only the author's own reply matches. ReplyTime is reset to the edit time.
			string strSql = "Update bbs_Forum Set ForumCaption=@ForumCaption,ForumDetail=@ForumDetail,ReplyTime=@ReplyTime ";
			strSql += "Where OperatorID=@OperatorID And ForumID=@ForumID";
			
			SqlCommand myCommand = new SqlCommand(strSql,objConn);
			
			SqlParameter Parameter = new SqlParameter("@ForumCaption",SqlDbType.VarChar,50);
			Parameter.Value = ForumCaption;
			myCommand.Parameters.Add(Parameter);

			SqlParameter Parameter2 = new SqlParameter("@ForumDetail",SqlDbType.VarChar,200);
			Parameter2.Value = ForumDetail;
			myCommand.Parameters.Add(Parameter2);

			SqlParameter Parameter3 = new SqlParameter("@ReplyTime",SqlDbType.DateTime,4);
			Parameter3.Value = DateTime.Now;
			myCommand.Parameters.Add(Parameter3);

			SqlParameter Parameter4 = new SqlParameter("@OperatorID",SqlDbType.VarChar,50);
			Parameter4.Value = OperatorID;
			myCommand.Parameters.Add(Parameter4);

			SqlParameter Parameter5 = new SqlParameter("@ForumID",SqlDbType.VarChar,50);
			Parameter5.Value = ForumID;
			myCommand.Parameters.Add(Parameter5);
			
			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();
		}

		//删除主题贴
		public void DeleteForum(string TopicOrForum,string TopicIDOrFatherID,string ID)
		{
			//实例化数据据库连接字符串
			SqlConnection objConn = new SqlConnection(
				System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT")
				);
						
			// TopicOrForum is a table name and TopicIDOrFatherID its key column. Both come from
			// the caller and go into the SQL only through QuoteIdentifier.
			string strSql = "Delete " + QuoteIdentifier(TopicOrForum) + " Where " + QuoteIdentifier(TopicIDOrFatherID) +"=@ID";

			SqlCommand myCommand = new SqlCommand(strSql,objConn);
			
			SqlParameter Parameter = new SqlParameter("@ID",SqlDbType.VarChar,50);
			Parameter.Value = ID;
			myCommand.Parameters.Add(Parameter);
			
			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();
		}
		
		//获取主题贴
		public DataSet GetTopic(string strTopicID)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			DataSet Result = new DataSet();
			string strSql = "select * from bbs_Topic TP left outer join Operator OP on TP.OperatorID = OP.UserID where TP.TopicID=@TopicID";
			
			SqlDataAdapter myCommand = new SqlDataAdapter(strSql,objConn);

			SqlParameter Parameter = new SqlParameter("@TopicID",SqlDbType.VarChar,50);
			Parameter.Value = strTopicID;
			myCommand.SelectCommand.Parameters.Add(Parameter);
						
			myCommand.Fill(Result);
			return Result;
		}

		//获取回复帖
		public DataSet GetBody(string TopicOrForum, string TopicIDOrForumID,string ID)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			DataSet Result = new DataSet();

			// Table and column names are bracketed by QuoteIdentifier. Only the ID is passed as a
			// parameter.
			string strSql = "select * from " + QuoteIdentifier(TopicOrForum) + " where "+ QuoteIdentifier(TopicIDOrForumID) +"=@ID";
			
			SqlDataAdapter myCommand = new SqlDataAdapter(strSql,objConn);

			SqlParameter Parameter = new SqlParameter("@ID",SqlDbType.VarChar,50);
			Parameter.Value = ID;
			myCommand.SelectCommand.Parameters.Add(Parameter);

			myCommand.Fill(Result);
			return Result;
		}

		//将表名或列名逐段加上方括号
		private static string QuoteIdentifier(string name)
		{
			// Each dot-separated part is bracketed and any "]" inside it is doubled. For example
			// "dbo.bbs_Forum" becomes "[dbo].[bbs_Forum]", and "a]b" becomes "[a]]b]". An empty
			// name yields "[]", and a null name throws.
			string[] parts = name.Split('.');
			for(int i = 0; i < parts.Length; i++)
			{
				parts[i] = "[" + parts[i].Replace("]", "]]") + "]";
			}
			return String.Join(".", parts);
		}

		//根据主题找出回复该主题的文章
		public DataSet GetForumByTopic(string strTopicID)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			DataSet Result = new DataSet();
			string strSql = "select * from bbs_Forum FR left outer join bbs_Topic TP on FR.FatherID=TP.TopicID ";
			strSql = strSql + " left outer join Operator OP on FR.OperatorID = OP.UserID where FR.FatherID=@TopicID";
			
			SqlDataAdapter myCommand = new SqlDataAdapter(strSql,objConn);

			SqlParameter Parameter = new SqlParameter("@TopicID",SqlDbType.VarChar,50);
			Parameter.Value = strTopicID;
			myCommand.SelectCommand.Parameters.Add(Parameter);
						
			myCommand.Fill(Result);
			return Result;
		}

		//回复主题贴
		public void ReplyTopMessage(string FatherID, string OperatorID, string ForumCaption,string ForumDetail)
		{
			//实例化数据据库连接字符串
			SqlConnection objConn = new SqlConnection(
				System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT")
				);
						
			string strSql = "insert into bbs_Forum(ForumCaption,FatherID,ForumDetail,OperatorID,ReplyTime)";
			strSql += " values(@ForumCaption,@FatherID,@ForumDetail,@OperatorID,@ReplyTime)";

			SqlCommand myCommand = new SqlCommand(strSql,objConn);
			
			// Parameters are added in a different order from the SQL, which is fine because
			// SqlClient matches them by name.
			SqlParameter Parameter = new SqlParameter("@OperatorID",SqlDbType.NVarChar,100);
			Parameter.Value = OperatorID;
			myCommand.Parameters.Add(Parameter);

			SqlParameter Parameter2 = new SqlParameter("@FatherID",SqlDbType.NVarChar,100);
			Parameter2.Value = FatherID;
			myCommand.Parameters.Add(Parameter2);

			SqlParameter Parameter3 = new SqlParameter("@ForumCaption",SqlDbType.NVarChar,100);
			Parameter3.Value = ForumCaption;
			myCommand.Parameters.Add(Parameter3);

			SqlParameter Parameter4 = new SqlParameter("@ForumDetail",SqlDbType.NVarChar,3000);
			Parameter4.Value = ForumDetail;
			myCommand.Parameters.Add(Parameter4);
			
			// SmallDateTime carries the time only to the minute.
			SqlParameter Parameter5 = new SqlParameter("@ReplyTime",SqlDbType.SmallDateTime,4);
			Parameter5.Value = DateTime.Now;
			myCommand.Parameters.Add(Parameter5);

			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();

		    // Only the author's post count is raised here. Topic and function reply counts come
		    // from ReplyTopCount or GetReplyCountByFunctionID.
		    TopicCount(OperatorID);
		}

		//更新主题点击量
		public void ClickCount(string TopicID)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			string strSql = "Update bbs_Topic set clickcount=clickcount+1 where TopicID=@TopicID";
			SqlCommand myCommand = new SqlCommand(strSql,objConn);

			SqlParameter Parameter1 = new SqlParameter("@TopicID",SqlDbType.VarChar,50);
			Parameter1.Value = TopicID;
			myCommand.Parameters.Add(Parameter1);

			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();
		}

		//更新主题回复量
		public void ReplyTopCount(string FatherID)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			string strSql = "Update bbs_Topic set replycount=replycount+1 where TopicID=@FatherID";
			SqlCommand myCommand = new SqlCommand(strSql,objConn);

			SqlParameter Parameter1 = new SqlParameter("@FatherID",SqlDbType.VarChar,50);
			Parameter1.Value = FatherID;
			myCommand.Parameters.Add(Parameter1);

			objConn.Open();
			// The finally block closes the connection even when the update throws.
			try
			{
				myCommand.ExecuteNonQuery();
			}
			finally
			{
				objConn.Close();
			}
		}

		//管理员调整最后回复人与回复版面名称
		public void UpdateRe(string FunctionID,string LastRePerson, string LastReTopic)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			string strSql="Update bbs_function set LastRePerson=@LastRePerson,LastReTopic=@LastReTopic,TopicForumCount=@TopicForumCount,";
			strSql += "UpdateTime=@UpdateTime where FunctionID=@FunctionID";

			SqlCommand myCommand = new SqlCommand(strSql,objConn);

			SqlParameter Parameter = new SqlParameter("@LastRePerson",SqlDbType.VarChar,50);
			Parameter.Value = LastRePerson;
			myCommand.Parameters.Add(Parameter);
            
			SqlParameter Parameter2 = new SqlParameter("@LastReTopic",SqlDbType.VarChar,50);
			Parameter2.Value = LastReTopic;
			myCommand.Parameters.Add(Parameter2);

			// Size is ignored for Int.
			SqlParameter Parameter3 = new SqlParameter("@TopicForumCount",SqlDbType.Int,50);
			// GetTopicCount opens and closes its own connection before this command's connection
			// opens.
			Parameter3.Value = GetTopicCount(FunctionID);
			myCommand.Parameters.Add(Parameter3);
			
			SqlParameter Parameter4 = new SqlParameter("@UpdateTime",SqlDbType.DateTime,4);
			Parameter4.Value = DateTime.Now;
			myCommand.Parameters.Add(Parameter4);

			SqlParameter Parameter5 = new SqlParameter("@FunctionID",SqlDbType.VarChar,50);
			Parameter5.Value = FunctionID;
			myCommand.Parameters.Add(Parameter5);
			
			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();
		}

		//版块回复调整最后回复人与回复版面名称
		public void UpdateReply(string FunctionID, string LastRePerson, string LastReTopic)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			string strSql="Update bbs_function set LastRePerson=@LastRePerson,LastReTopic=@LastReTopic,";
			strSql += "UpdateTime=@UpdateTime where FunctionID=@FunctionID";

			SqlCommand myCommand = new SqlCommand(strSql,objConn);

			SqlParameter Parameter = new SqlParameter("@LastRePerson",SqlDbType.VarChar,50);
			Parameter.Value = LastRePerson;
			myCommand.Parameters.Add(Parameter);
            
			SqlParameter Parameter2 = new SqlParameter("@LastReTopic",SqlDbType.VarChar,50);
			Parameter2.Value = LastReTopic;
			myCommand.Parameters.Add(Parameter2);

			
			SqlParameter Parameter3 = new SqlParameter("@UpdateTime",SqlDbType.DateTime,4);
			Parameter3.Value = DateTime.Now;
			myCommand.Parameters.Add(Parameter3);

			SqlParameter Parameter4 = new SqlParameter("@FunctionID",SqlDbType.VarChar,50);
			Parameter4.Value = FunctionID;
			myCommand.Parameters.Add(Parameter4);
			
			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();
		}

		//更新用户的主题帖数
		public void TopicCount(string userid)
		{

			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
						
			
			string strSql = "Update Operator set TopicCount=TopicCount+1 where userid=@userid";

			SqlCommand myCommand = new SqlCommand(strSql,objConn);

			SqlParameter Parameter = new SqlParameter("@userid",SqlDbType.VarChar,50);
			Parameter.Value = userid;
			myCommand.Parameters.Add(Parameter);

			objConn.Open();
			myCommand.ExecuteNonQuery();
			objConn.Close();

		}

		public int GetTopicCount(string FunctionID)
		{

			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
			
			string strSql = "select Count(*) as CountID from bbs_topic Where FunctionID=@FunctionID";
			SqlCommand myCommand = new SqlCommand(strSql,objConn);

			// With no Size given, SqlClient takes the size from the value.
			SqlParameter myparm = new SqlParameter("@FunctionID",SqlDbType.VarChar);
			myparm.Value = FunctionID;
			myCommand.Parameters.Add(myparm);

			objConn.Open();

			SqlDataReader myreader = myCommand.ExecuteReader();
			// COUNT(*) always returns exactly one row, so Read succeeds and a function with no
			// topics yields 0.
			myreader.Read();
			int TopicCount = Convert.ToInt32(myreader["CountID"].ToString());
			myreader.Close();
			
			objConn.Close();

			return TopicCount;
		}

		//统计板块回复
		public void GetReplyCountByFunctionID(string FunctionID, string TopicID)
		{
			//实例化数据据库连接字符串
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["forumsql"]+Environment.GetEnvironmentVariable("TDS_PORT");
			SqlConnection objConn = new SqlConnection(strConn);
			
			string strSql = "Update bbs_function set ReplyForumCount=ReplyForumCount+1 Where FunctionID=@FunctionID";
			SqlCommand mycommand = new SqlCommand(strSql,objConn);

			SqlParameter myparm = new SqlParameter("@FunctionID",SqlDbType.VarChar);
			myparm.Value = FunctionID;
			mycommand.Parameters.Add(myparm);

			string strSql2 = "Update bbs_Topic set ReplyCount=ReplyCount+1 Where TopicID=@TopicID";
			SqlCommand mycommand2 = new SqlCommand(strSql2,objConn);

			SqlParameter myparm2 = new SqlParameter("@TopicID",SqlDbType.VarChar);
			myparm2.Value = TopicID;
			mycommand2.Parameters.Add(myparm2);

			// Both updates share one connection and run in order, function count first, then topic
			// count.
			objConn.Open();
			mycommand.ExecuteNonQuery();
			mycommand2.ExecuteNonQuery();
			objConn.Close();

		}
	}
}
