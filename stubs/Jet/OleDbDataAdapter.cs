// Stand-in for Jet OLE DB: OleDbDataAdapter fills DataSets from, and updates, an SQLite file through the OleDbCommand stand-in (Mono.Data.Sqlite).
using System;
using System.Data;
using System.Data.Common;

namespace System.Data.OleDb
{
	public class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter()
		{
		}

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
		}

		public new OleDbCommand SelectCommand
		{
			get { return (OleDbCommand)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}
	}
}
