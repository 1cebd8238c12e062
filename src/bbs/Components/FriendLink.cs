using System;
using System.Data;

namespace bbs.Components
{
	/// <summary>
	/// 友情链接
	/// </summary>
	public class FriendLink
	{
		/// <summary>
		/// 获取链接列表
		/// </summary>
		public DataSet GetLink()
		{
			// With no values, no parameters are added and the SQL runs as written.
			return ArticleDB.Query("select * from bbs_link");
		}

		/// <summary>
		/// 获取一个链接
		/// </summary>
		public DataSet GetOneLink(string ID)
		{
			return ArticleDB.Query("select * from bbs_link where LinkID=@ID",ID);
		}

		/// <summary>
		/// 添加链接
		/// </summary>
		public void AddLink(string LinkDEC,string Link_URL)
		{
			ArticleDB.Execute("Insert into bbs_link(LinkDEC,Link_URL) values(@LinkDEC,@Link_URL)",LinkDEC,Link_URL);
		}

		/// <summary>
		/// 修改链接
		/// </summary>
		public void EditLink(string LinkDEC,string Link_URL,string ID)
		{
			// Values follow the placeholder order: description, URL, then the ID in WHERE.
			ArticleDB.Execute("Update bbs_link set LinkDEC=@LinkDEC,Link_URL=@Link_URL where LinkID=@ID",LinkDEC,Link_URL,ID);
		}

		/// <summary>
		/// 删除链接
		/// </summary>
		public void DeleteLink(string ID)
		{
			ArticleDB.Execute("Delete from bbs_link where LinkID=@ID",ID);
		}
	}
}
