// Stand-in for the Oracle client (ODP.NET) and the Oracle server: not Oracle's code. Values come
// back typed as ODP.NET gives them: NUMBER(p,0) as Int16, Int32 or Int64 by p, every other number
// as decimal, DATE as DateTime, text as string, NULL as DBNull.
using System;
using System.Linq;
using MySqlConnector;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleDataReader : IDisposable
    {
        readonly MySqlDataReader inner;
        readonly Type[] types;

        internal OracleDataReader(MySqlDataReader inner)
        {
            this.inner = inner;
            types = inner.GetColumnSchema().Select(OracleType).ToArray();
        }

        static Type OracleType(System.Data.Common.DbColumn column)
        {
            var type = column.DataType;
            if (type == typeof(decimal) && column.NumericScale == 0 && column.NumericPrecision <= 18)
                return column.NumericPrecision <= 4 ? typeof(short) : column.NumericPrecision <= 9 ? typeof(int) : typeof(long);
            if (type.IsPrimitive && type != typeof(bool) && type != typeof(char))
                return typeof(decimal);
            return type;
        }

        public int FieldCount { get { return types.Length; } }

        public bool Read()
        {
            return OracleException.Wrap(() => inner.Read());
        }

        public string GetName(int i)
        {
            return inner.GetName(i);
        }

        public Type GetFieldType(int i)
        {
            return types[i];
        }

        object GetValue(int i)
        {
            var value = inner.GetValue(i);
            return value is DBNull ? value : Convert.ChangeType(value, types[i]);
        }

        public object this[int i] { get { return GetValue(i); } }

        public object this[string name] { get { return GetValue(inner.GetOrdinal(name)); } }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
