/*
 * Runs SQL against Oracle with parameters bound by name, and each call opens its own connection
 * from the connection string. It returns a reader that owns its connection, a DataTable filled
 * from such a reader, or a single scalar value.
 */
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace DAL
{
    /// <summary>
    /// 执行SQL的帮助类
    /// </summary>
    public class OracleHelper
    {
        /// <summary>
        /// 读取器关闭时同时关闭它的连接
        /// </summary>
        public static OracleDataReader ExecuteReader(string sql, string connString, params OracleParameter[] dbps)
        {
            // On success the connection is not disposed here; CloseConnection closes it when the
            // caller closes the reader, so the caller must dispose the reader. On failure the
            // catch disposes it and rethrows.
            OracleConnection conn = new OracleConnection(connString);
            try
            {
                conn.Open();
                // 参数按名称绑定：同一参数名可在语句中出现多次
                OracleCommand cmd = new OracleCommand(sql, conn) { BindByName = true };
                cmd.Parameters.AddRange(dbps);
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        public static DataTable ExecuteDataTable(string sql, string connString, params OracleParameter[] dbps)
        {
            using (OracleDataReader reader = ExecuteReader(sql, connString, dbps))
            {
                DataTable dt = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                    dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                while (reader.Read())
                {
                    DataRow row = dt.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[i] = reader[i];
                    dt.Rows.Add(row);
                }
                return dt;
            }
        }

        /// <summary>
        /// cmdType lets sql be a stored procedure name; the connection closes when the call
        /// returns.
        /// </summary>
        public static object ExecuteScalar(string sql, string connString, CommandType cmdType, params OracleParameter[] dbps)
        {
            using (OracleConnection conn = new OracleConnection(connString))
            {
                conn.Open();
                OracleCommand cmd = new OracleCommand(sql, conn) { CommandType = cmdType, BindByName = true };
                cmd.Parameters.AddRange(dbps);
                return cmd.ExecuteScalar();
            }
        }
    }
}
