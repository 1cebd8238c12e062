// Stand-in for the VB runtime (Microsoft.VisualBasic, missing on Mono): Strings.Format, Right and Replace, as the guestbook calls them.
using System;
using System.Text;

namespace Microsoft.VisualBasic
{
	public sealed class Strings
	{
		public static string Format(object Expression, string Style)
		{
			IFormattable f = Expression as IFormattable;
			return f != null ? f.ToString(Style, null) : Convert.ToString(Expression);
		}

		public static string Right(string str, int Length)
		{
			if (str == null)
				return "";
			return Length >= str.Length ? str : str.Substring(str.Length - Length);
		}

		// from character Start (1-based) on, replaces Find at most Count times (-1: all)
		public static string Replace(string Expression, string Find, string Replacement, int Start, int Count, CompareMethod Compare)
		{
			if (string.IsNullOrEmpty(Expression))
				return null;
			StringComparison c = Compare == CompareMethod.Text ? StringComparison.CurrentCultureIgnoreCase : StringComparison.Ordinal;
			StringBuilder s = new StringBuilder();
			int i = Start - 1, j;
			while (Count-- != 0 && !string.IsNullOrEmpty(Find) && (j = Expression.IndexOf(Find, i, c)) >= 0)
			{
				s.Append(Expression, i, j - i).Append(Replacement);
				i = j + Find.Length;
			}
			return s.Append(Expression, i, Expression.Length - i).ToString();
		}
	}
}
