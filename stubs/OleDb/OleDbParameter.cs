// Stand-in for System.Data.OleDb.OleDbParameter and OleDbParameterCollection of the Jet OLE DB
// provider: positional parameters, bound in the order of the collection to the "?" marks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbParameter : DbParameter
    {
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> list = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter value)
        {
            list.Add(value);
            return value;
        }

        public OleDbParameter Add(string name, OleDbType dbType)
        {
            return Add(name, dbType, 0, null);
        }

        public OleDbParameter Add(string name, OleDbType dbType, int size)
        {
            return Add(name, dbType, size, null);
        }

        // The type is left to the value: SQLite stores what it is given.
        public OleDbParameter Add(string name, OleDbType dbType, int size, string sourceColumn)
        {
            // OleDbParameterCollection stores the given OleDbType on the parameter. Here it is
            // dropped, so DbType stays String.
            return Add(new OleDbParameter { ParameterName = name, Size = size, SourceColumn = sourceColumn });
        }

        public override int Count { get { return list.Count; } }
        public override object SyncRoot { get { return ((ICollection)list).SyncRoot; } }

        public override int Add(object value)
        {
            list.Add((OleDbParameter)value);
            return list.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override void Clear() { list.Clear(); }
        public override bool Contains(object value) { return IndexOf(value) >= 0; }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        public override int IndexOf(object value) { return list.IndexOf(value as OleDbParameter); }
        public override int IndexOf(string parameterName) { return list.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { list.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { list.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { list.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { list.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return list[index]; }
        protected override DbParameter GetParameter(string parameterName) { return list[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { list[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { list[IndexOf(parameterName)] = (OleDbParameter)value; }
    }
}
