// Stand-in for the VB runtime (Microsoft.VisualBasic, missing on Mono): CompareMethod for Strings.Replace.

namespace Microsoft.VisualBasic
{
	public enum CompareMethod
	{
		Binary = 0,
		Text = 1
	}
}
