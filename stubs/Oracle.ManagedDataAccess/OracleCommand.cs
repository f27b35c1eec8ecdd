// Stand-in for the Oracle client (ODP.NET) and the Oracle server: not Oracle's code. Only the
// members BELMEREL calls. The SQL is changed only where MariaDB's Oracle mode cannot run it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        Clob,
        Date,
        TimeStamp
    }

    public sealed class OracleParameter
    {
        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>
        /// The direction argument is dropped in this stub; ODP.NET's OracleParameter keeps it in
        /// Direction.
        /// </summary>
        public OracleParameter(string parameterName, OracleDbType type, object value, ParameterDirection direction)
        {
            ParameterName = parameterName;
            OracleDbType = type;
            Value = value;
        }

        public string ParameterName { get; set; }
        public OracleDbType? OracleDbType { get; set; }
        public object Value { get; set; }

        internal string Name { get { return ParameterName.TrimStart(':'); } }

        internal bool IsDate
        {
            // Only Date and TimeStamp matter here, and only for date subtraction. A Clob type is
            // stored but bound like any other value, unlike ODP.NET, which binds it as an Oracle
            // CLOB.
            get { return OracleDbType == Client.OracleDbType.Date || OracleDbType == Client.OracleDbType.TimeStamp || Value is DateTime; }
        }
    }

    public sealed class OracleParameterCollection
    {
        internal readonly List<OracleParameter> Items = new List<OracleParameter>();

        public OracleParameter Add(OracleParameter parameter)
        {
            Items.Add(parameter);
            return parameter;
        }

        public void AddRange(OracleParameter[] parameters)
        {
            Items.AddRange(parameters);
        }

        public void Clear()
        {
            Items.Clear();
        }
    }

    public sealed class OracleCommand
    {
        public OracleCommand()
        {
            Parameters = new OracleParameterCollection();
            CommandType = CommandType.Text;
        }

        public OracleCommand(string commandText, OracleConnection connection) : this()
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public OracleConnection Connection { get; set; }
        public OracleTransaction Transaction { get; set; }
        public CommandType CommandType { get; set; }
        public OracleParameterCollection Parameters { get; private set; }
        /// <summary>As in ODP.NET, false binds the parameters by position, one to each placeholder.</summary>
        public bool BindByName { get; set; }

        public int ExecuteNonQuery()
        {
            return OracleException.Wrap(() => Build().ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            using (var reader = ExecuteReader())
                return reader.Read() ? reader[0] : null;
        }

        public OracleDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OracleDataReader(OracleException.Wrap(() => Build().ExecuteReader(behavior)));
        }

        static readonly Regex DateMinus = new Regex(@"'[^']*'|(?<![\w.:@])(:?[\w.]+)\s*-\s*(:?[\w.]+)(?![\w.])");
        static readonly Regex Bind = new Regex(@"'[^']*'|(?<![\w:]):(\w+)");
        static readonly Regex DeleteWithoutFrom = new Regex(@"^\s*DELETE\s+(?!FROM\s)", RegexOptions.IgnoreCase);

        MySqlCommand Build()
        {
            var dates = new HashSet<string>(Parameters.Items.Where(p => p.IsDate).Select(p => ":" + p.Name), StringComparer.OrdinalIgnoreCase);
            Func<string, bool> isDate = s => s.Equals("sysdate", StringComparison.OrdinalIgnoreCase) || dates.Contains(s);
            // Oracle's date - date is a number of days.
            var sql = DateMinus.Replace(CommandText, m => m.Groups[1].Success && (isDate(m.Groups[1].Value) || isDate(m.Groups[2].Value))
                ? "TIMESTAMPDIFF(SECOND," + m.Groups[2].Value + "," + m.Groups[1].Value + ")/86400" : m.Value);
            int placeholders = 0;
            sql = Bind.Replace(sql, m => !m.Groups[1].Success ? m.Value : BindByName ? "@" + m.Groups[1].Value : "@_" + placeholders++);
            sql = DeleteWithoutFrom.Replace(sql, "DELETE FROM ");

            var command = new MySqlCommand(sql, Connection.Inner);
            if (Transaction != null)
                command.Transaction = Transaction.Inner;
            if (placeholders > Parameters.Items.Count)
                throw new OracleException(1008, "ORA-01008: not all variables bound", null);
            for (int i = 0; i < placeholders; i++)
                command.Parameters.AddWithValue("@_" + i, Parameters.Items[i].Value ?? DBNull.Value);
            foreach (var p in Parameters.Items)
            {
                // A name that is added twice is bound once.
                if (BindByName && !command.Parameters.Contains("@" + p.Name))
                    command.Parameters.AddWithValue("@" + p.Name, p.Value ?? DBNull.Value);
            }
            return command;
        }
    }
}
