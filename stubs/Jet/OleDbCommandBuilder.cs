// Stand-in for Jet OLE DB: OleDbCommandBuilder writes the INSERT for an OleDbDataAdapter from the SQLite schema of its select (Mono.Data.Sqlite).
using System;
using System.Data;
using System.Data.Common;

namespace System.Data.OleDb
{
	public class OleDbCommandBuilder : DbCommandBuilder
	{
		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			DataAdapter = adapter;
		}

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
		{
		}

		protected override string GetParameterName(int parameterOrdinal)
		{
			return "p" + parameterOrdinal;
		}

		protected override string GetParameterName(string parameterName)
		{
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal)
		{
			return "?";
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
		}
	}
}
