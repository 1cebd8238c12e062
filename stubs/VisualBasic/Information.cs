// Stand-in for the VB runtime (Microsoft.VisualBasic, missing on Mono): Information.IsNothing, as the guestbook calls it.

namespace Microsoft.VisualBasic
{
	public sealed class Information
	{
		public static bool IsNothing(object Expression)
		{
			return Expression == null;
		}
	}
}
