// Stand-in for Jet OLE DB: OleDbParameter keeps name, OleDbType and value, and gives SQLite (Mono.Data.Sqlite) the value as Jet would store it.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace System.Data.OleDb
{
	public class OleDbParameter : DbParameter
	{
		public OleDbParameter()
		{
		}

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		public OleDbParameter(string name, OleDbType dataType)
		{
			ParameterName = name;
			OleDbType = dataType;
		}

		public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType)
		{
			Size = size;
		}

		public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn) : this(name, dataType, size)
		{
			SourceColumn = srcColumn;
		}

		public OleDbParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value) : this(parameterName, dbType, size, srcColumn)
		{
			Direction = direction;
			IsNullable = isNullable;
			SourceVersion = srcVersion;
			Value = value;
		}

		/// <summary>
		/// OleDbType and DbType are separate properties here, so setting one leaves the other
		/// unchanged, whereas in OleDb each setter also updates the other.
		/// </summary>
		public OleDbType OleDbType { get; set; }
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		public override object Value { get; set; }

		/// <summary>
		/// This does nothing, whereas OleDb's ResetDbType returns the type to the one inferred from
		/// Value.
		/// </summary>
		public override void ResetDbType()
		{
		}

		// Integer/Boolean/Date take the value as that type; booleans go in as 1/0, dates as yyyy-MM-dd HH:mm:ss
		internal object SqliteValue()
		{
			object v = Value;
			if (v == null || v is DBNull)
				return DBNull.Value;
			if (OleDbType == OleDbType.Integer)
				v = Convert.ToInt32(v);
			else if (OleDbType == OleDbType.Boolean)
				v = Convert.ToBoolean(v);
			else if (OleDbType == OleDbType.Date)
				v = Convert.ToDateTime(v);
			if (v is bool)
				return (bool)v ? 1 : 0;
			if (v is DateTime)
				return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			return v;
		}
	}
}
