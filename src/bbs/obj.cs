namespace bbs
{
	using System.Collections;

	/// <summary>
	/// 导出邮件的分类名称与编号的对照表，GetEmail 第一次导出时建立
	/// </summary>
	public class obj
	{
		/// <summary>
		/// Stays null until first built, and is shared by every request.
		/// </summary>
		public static Hashtable MyObj=null;
	}
}
