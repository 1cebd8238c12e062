// Stand-in for Jet OLE DB: Jet's DateDiff('d'|'h', a, b) as an SQLite function (Mono.Data.Sqlite), reading both dates in .NET (the code writes DateTime.Now in the current culture).
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	[SqliteFunction(Name = "DateDiff", Arguments = 3, FuncType = FunctionType.Scalar)]
	internal class OleDbDateDiff : SqliteFunction
	{
		public override object Invoke(object[] args)
		{
			if (args[1] is DBNull || args[2] is DBNull)
				return null;
			DateTime a = Convert.ToDateTime(args[1]), b = Convert.ToDateTime(args[2]);
			if (string.Compare(Convert.ToString(args[0]), "h", true) == 0)
				return (long)(b.Date.AddHours(b.Hour) - a.Date.AddHours(a.Hour)).TotalHours;
			return (long)(b.Date - a.Date).TotalDays;
		}
	}
}
