// Stand-in for Jet OLE DB: OleDbParameterCollection, the parameters of an OleDbCommand in the order they bind to the markers (SQLite through Mono.Data.Sqlite).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
	public class OleDbParameterCollection : DbParameterCollection
	{
		private List<DbParameter> list = new List<DbParameter>();

		public OleDbParameter Add(OleDbParameter value)
		{
			list.Add(value);
			return value;
		}

		public OleDbParameter AddWithValue(string parameterName, object value)
		{
			return Add(new OleDbParameter(parameterName, value));
		}

		// names compare without case, as OleDb's do
		public override int IndexOf(string parameterName)
		{
			return list.FindIndex(p => string.Compare(p.ParameterName, parameterName, true) == 0);
		}

		/// <summary>
		/// This accepts null and accepts the same parameter twice, whereas OleDb rejects both with
		/// an exception.
		/// </summary>
		public override int Add(object value) { list.Add((DbParameter)value); return list.Count - 1; }
		public override void AddRange(Array values) { foreach (object value in values) Add(value); }
		public override void Clear() { list.Clear(); }
		public override bool Contains(object value) { return list.Contains((DbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
		public override int Count { get { return list.Count; } }
		public override object SyncRoot { get { return list; } }
		public override IEnumerator GetEnumerator() { return list.GetEnumerator(); }
		protected override DbParameter GetParameter(int index) { return list[index]; }
		/// <summary>
		/// An unknown name gives index -1 and thus ArgumentOutOfRangeException from the list (also
		/// in RemoveAt and SetParameter by name), whereas OleDb throws IndexOutOfRangeException.
		/// </summary>
		protected override DbParameter GetParameter(string parameterName) { return list[IndexOf(parameterName)]; }
		public override int IndexOf(object value) { return list.IndexOf((DbParameter)value); }
		public override void Insert(int index, object value) { list.Insert(index, (DbParameter)value); }
		public override void Remove(object value) { list.Remove((DbParameter)value); }
		public override void RemoveAt(int index) { list.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { list.RemoveAt(IndexOf(parameterName)); }
		protected override void SetParameter(int index, DbParameter value) { list[index] = value; }
		protected override void SetParameter(string parameterName, DbParameter value) { list[IndexOf(parameterName)] = value; }
	}
}
