// Stand-in for Jet OLE DB: OleDbCommand turns the Access dialect the code uses (TOP n, @name markers) into SQLite and binds its parameters by position through Mono.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbCommand : DbCommand
	{
		private OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbCommand()
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			CommandText = commandText;
			Connection = connection;
		}

		public override string CommandText { get; set; }
		/// <summary>
		/// CommandTimeout starts at 0 here and nothing reads it, whereas OleDbCommand defaults it
		/// to 30 seconds and enforces it.
		/// </summary>
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbTransaction DbTransaction { get; set; }

		public new OleDbParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		protected override DbParameter CreateDbParameter()
		{
			return new OleDbParameter();
		}

		/// <summary>
		/// Cancel does nothing in this stub, while OleDbCommand asks the provider to stop the
		/// running command.
		/// </summary>
		public override void Cancel()
		{
		}

		/// <summary>
		/// Prepare does nothing here, while OleDbCommand prepares the statement on the provider.
		/// </summary>
		public override void Prepare()
		{
		}

		// SELECT TOP n ... -> ... LIMIT n; @name -> ?; the markers outside quotes and brackets take the parameters in order, extra ones are left out
		private SqliteCommand ToSqlite()
		{
			string sql = CommandText;
			Match top = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
			if (top.Success)
				sql = "select " + sql.Substring(top.Length) + " limit " + top.Groups[1].Value;
			StringBuilder text = new StringBuilder();
			int markers = 0;
			char quote = '\0';
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				if (quote != '\0')
				{
					if (c == quote)
						quote = '\0';
				}
				else if (c == '\'' || c == '"')
					quote = c;
				else if (c == '[')
					quote = ']';
				else if (c == '?' || c == '@')
				{
					markers++;
					while (c == '@' && i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_'))
						i++;
					c = '?';
				}
				text.Append(c);
			}
			SqliteCommand command = new SqliteCommand(text.ToString(), ((OleDbConnection)Connection).Sqlite);
			for (int i = 0; i < markers && i < parameters.Count; i++)
				command.Parameters.Add(new SqliteParameter(null, ((OleDbParameter)parameters[i]).SqliteValue()));
			return command;
		}

		public new OleDbDataReader ExecuteReader()
		{
			return (OleDbDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			SqliteCommand command = ToSqlite();
			return new OleDbDataReader(command, command.ExecuteReader(behavior));
		}

		public override int ExecuteNonQuery()
		{
			using (SqliteCommand command = ToSqlite())
				return command.ExecuteNonQuery();
		}

		public override object ExecuteScalar()
		{
			using (OleDbDataReader reader = ExecuteReader())
				return reader.Read() ? reader.GetValue(0) : null;
		}
	}
}
