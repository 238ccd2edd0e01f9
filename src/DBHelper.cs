/*
 * Runs a single SQL text through whatever ADO.NET provider ProviderName names. Each public method
 * opens a fresh connection for the one command and disposes the connection and command before
 * returning. Both properties must be set before any call.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;

namespace WebService.DBAccess
{
    /// <summary>
    /// Runs one statement on the database that ConnectionString names, through the ADO.NET provider
    /// registered under ProviderName.
    /// </summary>
    public class DBHelper
    {
        public string ConnectionString { get; set; }
        public string ProviderName { get; set; }

        /// <summary>
        /// Execute has already opened the connection, so Fill leaves it open and the using blocks
        /// close it. The returned table is a detached copy of the rows.
        /// </summary>
        public DataTable FillTable(string sql)
        {
            return Execute(sql, (factory, command) =>
            {
                using (DbDataAdapter adapter = factory.CreateDataAdapter())
                {
                    DataTable table = new DataTable();
                    adapter.SelectCommand = command;
                    adapter.Fill(table);
                    return table;
                }
            });
        }

        public int ExecuteNonQuery(string sql)
        {
            return Execute(sql, (factory, command) => command.ExecuteNonQuery());
        }

        public object ExecuteScalar(string sql)
        {
            return Execute(sql, (factory, command) => command.ExecuteScalar());
        }

        private T Execute<T>(string sql, Func<DbProviderFactory, DbCommand, T> run)
        {
            // GetFactory looks the provider up by its invariant name. A name that is not
            // registered throws before any connection is made.
            DbProviderFactory factory = DbProviderFactories.GetFactory(ProviderName);
            using (DbConnection connection = factory.CreateConnection())
            using (DbCommand command = factory.CreateCommand())
            {
                connection.ConnectionString = ConnectionString;
                command.Connection = connection;
                command.CommandText = sql;
                connection.Open();
                // The delegate runs while the connection is open, so the result is complete before
                // the connection is disposed.
                return run(factory, command);
            }
        }
    }
}
