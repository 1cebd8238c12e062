using System;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using System.Web;

namespace bbs.Components
{
	/// <summary>
	/// 友情链接
	/// </summary>
	public class FriendLink
	{
		public string strpath=System.Web.HttpContext.Current.Server.MapPath("/bbs/database/bbs.mdb");

		/// <summary>
		/// 获取链接列表
		/// </summary>
		public DataSet GetLink()
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			DataSet ds=new DataSet();
			OleDbDataAdapter MyCommand=new OleDbDataAdapter("select * from bbs_link",MyConnection);
			MyCommand.Fill(ds);
			return ds;
		}

		/// <summary>
		/// 获取一个链接
		/// </summary>
		public DataSet GetOneLink(string ID)
		{
			string ConnectionStr=ConfigurationSettings.AppSettings["forum"]+strpath;
			OleDbConnection MyConnection=new OleDbConnection(ConnectionStr);
			DataSet ds=new DataSet();
			OleDbDataAdapter MyCommand=new OleDbDataAdapter("select * from bbs_link where LinkID=@ID",MyConnection);
			MyCommand.SelectCommand.Parameters.Add(new OleDbParameter("@ID",ID));
			MyCommand.Fill(ds);
			return ds;
		}

		/// <summary>
		/// 添加链接
		/// </summary>
		public void AddLink(string LinkDEC,string Link_URL)
		{
			Execute("Insert into bbs_link(LinkDEC,Link_URL) values(@LinkDEC,@Link_URL)",LinkDEC,Link_URL);
		}

		/// <summary>
		/// 修改链接
		/// </summary>
		public void EditLink(string LinkDEC,string Link_URL,string ID)
		{
			Execute("Update bbs_link set LinkDEC=@LinkDEC,Link_URL=@Link_URL where LinkID=@ID",LinkDEC,Link_URL,ID);
		}

		/// <summary>
		/// 删除链接
		/// </summary>
		public void DeleteLink(string ID)
		{
			Execute("Delete from bbs_link where LinkID=@ID",ID);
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
