// Stand-in for the VB runtime (Microsoft.VisualBasic, missing on Mono): CompilerServices.StringType.FromObject and FromDate, as the guestbook calls them.
using System;

namespace Microsoft.VisualBasic.CompilerServices
{
	public sealed class StringType
	{
		public static string FromObject(object Value)
		{
			return Value == null ? null : Value.ToString();
		}

		// VB's CStr(Date): the date alone at midnight, else date and time, in the current culture
		public static string FromDate(DateTime Value)
		{
			// Unlike VB, which gives only the time for a date of 1/1/0001, this keeps the date.
			return Value.ToString(Value.TimeOfDay.Ticks == 0 ? "d" : "G");
		}
	}
}
