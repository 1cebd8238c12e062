// Stand-in for Jet OLE DB: OleDbConnection opens the .mdb named by "Data Source" as an SQLite file and hands each command to SQLite through Mono.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : DbConnection
	{
		private string connectionString;
		internal SqliteConnection Sqlite;

		static OleDbConnection()
		{
			SqliteFunction.RegisterFunction(typeof(OleDbDateDiff));
		}

		public OleDbConnection(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}

		public override string DataSource
		{
			get
			{
				foreach (string part in connectionString.Split(';'))
				{
					int eq = part.IndexOf('=');
					if (eq > 0 && string.Compare(part.Substring(0, eq).Trim(), "Data Source", true) == 0)
						return part.Substring(eq + 1).Trim().Replace('\\', '/');
				}
				return "";
			}
		}

		public override string Database { get { return DataSource; } }
		/// <summary>
		/// A fixed string here, where OleDbConnection reports the version that the provider gives.
		/// </summary>
		public override string ServerVersion { get { return "04.00.0000"; } }

		public override ConnectionState State
		{
			get { return Sqlite != null ? ConnectionState.Open : ConnectionState.Closed; }
		}

		public override void Open()
		{
			Sqlite = new SqliteConnection("Data Source=" + DataSource + ";FailIfMissing=True;Journal Mode=Default");
			Sqlite.Open();
			using (SqliteCommand busy = new SqliteCommand("PRAGMA busy_timeout=30000", Sqlite))
				busy.ExecuteNonQuery();
		}

		public override void Close()
		{
			if (Sqlite != null)
				Sqlite.Dispose();
			Sqlite = null;
		}

		protected override void Dispose(bool disposing)
		{
			Close();
			base.Dispose(disposing);
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Transactions throw NotSupportedException in this stub, while OleDbConnection starts one
		/// on the provider.
		/// </summary>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException();
		}

		protected override DbCommand CreateDbCommand()
		{
			return new OleDbCommand(null, this);
		}
	}
}
