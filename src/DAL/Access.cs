/*
 * Maps a class T onto one Oracle table. Reads build a SELECT from the optional where, fields,
 * order and table texts, and fill one new T per row by matching column names, ignoring case, to
 * the writable public properties not marked Ignore. Add builds an INSERT with one parameter per
 * mapped property and takes the sequence column from sequenceName.NextVal. Delete removes rows
 * either by the key columns or by a caller's WHERE text inside a transaction. Reads open their own
 * connection through OracleHelper; writes either open one or use the transaction's connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;

namespace DAL
{
    /// <summary>
    /// 表访问通道：类的公共属性按名称(不区分大小写)对应表的字段
    /// </summary>
    public class Access<T> where T : new()
    {
        public string TableName { get; private set; }
        public string connString { get; private set; }
        /// <summary>
        /// Key column names used by Delete(model) as column names, parameter names and, ignoring
        /// case, property names of T.
        /// </summary>
        readonly string[] keys;
        /// <summary>
        /// When set, Add takes this column's value from sequenceName.NextVal and skips the property
        /// of the same name.
        /// </summary>
        readonly string sequenceColumn;
        readonly string sequenceName;

        /// <param name="connString">连接串</param>
        /// <param name="tableName">表名，null为类名</param>
        /// <param name="keys">主键字段，Delete(model)按它删除</param>
        /// <param name="sequenceColumn">由序列取值的字段</param>
        /// <param name="sequenceName">序列名</param>
        public Access(string connString, string tableName = null, string[] keys = null, string sequenceColumn = null, string sequenceName = null)
        {
            this.connString = connString;
            // A null tableName uses the type name, so Access<OBTMIND> with no table reads OBTMIND.
            TableName = tableName ?? typeof(T).Name;
            this.keys = keys ?? new string[0];
            this.sequenceColumn = sequenceColumn;
            this.sequenceName = sequenceName;
        }

        /// <summary>
        /// 映射的属性(除去Ignore)
        /// </summary>
        static readonly PropertyInfo[] Columns = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanWrite && !(p.GetCustomAttribute<DbColumnAttribute>() ?? new DbColumnAttribute()).Ignore).ToArray();

        /// <summary>
        /// Builds the statement by concatenation. For example, where "A=:a", fields null, orderby
        /// "B" and tableName null give "SELECT * FROM T WHERE A=:a ORDER BY B". An empty fields
        /// becomes *, and a null tableName falls back to TableName.
        /// </summary>
        string Select(string where, string fields, string orderby, string tableName, bool distinct)
        {
            return "SELECT " + (distinct ? "DISTINCT " : "") + (string.IsNullOrEmpty(fields) ? "*" : fields) + " FROM " + (tableName ?? TableName)
                + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where)
                + (string.IsNullOrEmpty(orderby) ? "" : " ORDER BY " + orderby);
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="where">条件，空为全部</param>
        /// <param name="fields">字段</param>
        /// <param name="dbps">条件参数</param>
        /// <param name="orderby">排序</param>
        /// <param name="pageIndex">分页页码，各调用都取全部记录(0)</param>
        /// <param name="pageSize">分页大小，0为不分页</param>
        /// <param name="tableName">代替TableName的表名(如归档表)</param>
        /// <param name="distinct">去掉重复记录</param>
        public List<T> getList(string where = null, string fields = "*", OracleParameter[] dbps = null, string orderby = null, int pageIndex = 0, int pageSize = 0, string tableName = null, bool distinct = false)
        {
            return getListBySQL(Select(where, fields, orderby, tableName, distinct), dbps);
        }

        public List<T> getListBySQL(string sql, OracleParameter[] dbps)
        {
            // A null dbps becomes an empty array. Disposing the reader also closes the connection
            // that OracleHelper.ExecuteReader opened for it.
            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, connString, dbps ?? new OracleParameter[0]))
            {
                var list = new List<T>();
                // Columns are matched to properties once per result, not once per row. map[i] is
                // the property whose name equals column i ignoring case, or null, and null columns
                // are skipped below.
                var map = new PropertyInfo[reader.FieldCount];
                for (int i = 0; i < map.Length; i++)
                    map[i] = Columns.FirstOrDefault(p => string.Equals(p.Name, reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                while (reader.Read())
                {
                    T model = new T();
                    for (int i = 0; i < map.Length; i++)
                    {
                        object value = reader[i];
                        if (map[i] == null || value is DBNull)
                            continue;
                        // Nullable properties convert to their underlying type, e.g. a decimal 3
                        // becomes 3f for a float and 3 for an int?. A DBNull value was skipped
                        // above, so the property keeps its default.
                        Type type = Nullable.GetUnderlyingType(map[i].PropertyType) ?? map[i].PropertyType;
                        map[i].SetValue(model, Convert.ChangeType(value, type));
                    }
                    list.Add(model);
                }
                return list;
            }
        }

        public DataTable getDataTable(string where, string fields, params OracleParameter[] dbps)
        {
            return OracleHelper.ExecuteDataTable(Select(where, fields, null, null, false), connString, dbps);
        }

        /// <summary>
        /// 取第一条记录，没有时为null
        /// </summary>
        public T getModel(string where, params OracleParameter[] dbps)
        {
            // Every row matching where is read and only the first is kept.
            return getList(where, "*", dbps).FirstOrDefault();
        }

        public T getScalarModel(string where, params OracleParameter[] dbps)
        {
            return getModel(where, dbps);
        }

        /// <summary>
        /// The caller owns conn and must have opened it. The reader is opened without
        /// CloseConnection, so closing the reader leaves conn open. Parameters bind by name.
        /// </summary>
        public OracleDataReader GetReader(OracleConnection conn, string where, OracleParameter[] dbps, string fields, string orderby, int pageIndex, int pageSize, string tableName)
        {
            var cmd = new OracleCommand(Select(where, fields, orderby, tableName, false), conn) { BindByName = true };
            cmd.Parameters.AddRange(dbps ?? new OracleParameter[0]);
            return cmd.ExecuteReader();
        }

        public bool Add(T model)
        {
            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                return Add(model, conn, null);
            }
        }

        /// <summary>
        /// Runs on the transaction's connection, so the insert commits or rolls back with trans.
        /// </summary>
        public bool Add(T model, OracleTransaction trans)
        {
            return Add(model, trans.Connection, trans);
        }

        bool Add(T model, OracleConnection conn, OracleTransaction trans)
        {
            var cmd = new OracleCommand { Connection = conn, Transaction = trans };
            var names = new List<string>();
            var values = new List<string>();
            if (sequenceColumn != null)
            {
                names.Add(sequenceColumn);
                // The sequence value is written into the SQL text, not bound; sequence S_ID gives
                // S_ID.NextVal in the VALUES list.
                values.Add(sequenceName + ".NextVal");
            }
            foreach (PropertyInfo p in Columns)
            {
                // Skipping the property that matches the sequence column keeps that column from
                // being inserted twice.
                if (string.Equals(p.Name, sequenceColumn, StringComparison.OrdinalIgnoreCase))
                    continue;
                names.Add(p.Name);
                values.Add(":" + p.Name);
                // A null property value is sent as NULL through DBNull.Value.
                object value = p.GetValue(model) ?? DBNull.Value;
                // Properties marked IsClob are bound with the CLOB type; the others take a type
                // inferred from their value.
                if ((p.GetCustomAttribute<DbColumnAttribute>() ?? new DbColumnAttribute()).IsClob)
                    cmd.Parameters.Add(new OracleParameter(":" + p.Name, OracleDbType.Clob, value, ParameterDirection.Input));
                else
                    cmd.Parameters.Add(new OracleParameter(":" + p.Name, value));
            }
            // BindByName stays false here, so parameters bind by position. They were added in the
            // same order as the :name placeholders in VALUES, which keeps each value in its own
            // column.
            cmd.CommandText = "INSERT INTO " + TableName + "(" + string.Join(",", names) + ") VALUES(" + string.Join(",", values) + ")";
            // True only when exactly one row was inserted.
            return cmd.ExecuteNonQuery() == 1;
        }

        /// <summary>
        /// 按主键删除，返回删除的记录数
        /// </summary>
        public int Delete(T model)
        {
            var dbps = keys.Select(k => new OracleParameter(":" + k, typeof(T).GetProperty(k, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).GetValue(model))).ToArray();
            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                // keys {"OBTID","DDATETIME"} give "DELETE FROM T WHERE OBTID=:OBTID AND
                // DDATETIME=:DDATETIME". Binding is positional, and dbps follows the order of
                // keys.
                var cmd = new OracleCommand("DELETE FROM " + TableName + " WHERE " + string.Join(" AND ", keys.Select(k => k + "=:" + k)), conn);
                cmd.Parameters.AddRange(dbps);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The where text is used as given and must not be empty. Its parameters bind by name, and
        /// the delete runs inside trans on trans's connection.
        /// </summary>
        public int Delete(string where, OracleTransaction trans, params OracleParameter[] dbps)
        {
            var cmd = new OracleCommand("DELETE FROM " + TableName + " WHERE " + where, trans.Connection) { Transaction = trans, BindByName = true };
            cmd.Parameters.AddRange(dbps);
            return cmd.ExecuteNonQuery();
        }
    }
}
