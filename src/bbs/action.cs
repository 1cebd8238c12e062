namespace bbs
{
	using System.Collections;

	/// <summary>
	/// 首页动作名称与编号的对照表，Board 第一次打开时建立
	/// </summary>
	public class action
	{
		/// <summary>
		/// Shared across requests. It stays null until the first Board load fills it, and it maps
		/// action names to switch numbers.
		/// </summary>
		public static Hashtable ActionIndex=null;
	}
}
