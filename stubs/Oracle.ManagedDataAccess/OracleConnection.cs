// Stand-in for the Oracle client (ODP.NET) and the Oracle server: not Oracle's code. Only the
// members BELMEREL calls; every statement runs on MariaDB in its Oracle mode through MySqlConnector.
using System;
using MySqlConnector;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : IDisposable
    {
        internal readonly MySqlConnection Inner;

        public OracleConnection(string connectionString)
        {
            Inner = new MySqlConnection(connectionString);
        }

        public void Open()
        {
            OracleException.Wrap(() => { Inner.Open(); return 0; });
        }

        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(this, OracleException.Wrap(() => Inner.BeginTransaction()));
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class OracleTransaction : IDisposable
    {
        internal readonly MySqlTransaction Inner;
        readonly OracleConnection connection;

        internal OracleTransaction(OracleConnection connection, MySqlTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        public OracleConnection Connection { get { return connection; } }

        public void Commit()
        {
            OracleException.Wrap(() => { Inner.Commit(); return 0; });
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class OracleException : System.Data.Common.DbException
    {
        readonly int number;

        internal OracleException(int number, string message, Exception inner) : base(message, inner)
        {
            this.number = number;
        }

        /// <summary>The Oracle error number: 942 where the table does not exist, else the server's own.</summary>
        public int Number { get { return number; } }

        internal static T Wrap<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (MySqlException ex)
            {
                throw new OracleException(ex.Number == 1146 ? 942 : ex.Number, ex.Message, ex);
            }
        }
    }
}
