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

        public DataTable FillTable(string sql)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(ProviderName);
            using (DbConnection connection = CreateConnection(factory))
            using (DbCommand command = CreateCommand(factory, connection, sql))
            using (DbDataAdapter adapter = factory.CreateDataAdapter())
            {
                DataTable table = new DataTable();
                adapter.SelectCommand = command;
                adapter.Fill(table);
                return table;
            }
        }

        public int ExecuteNonQuery(string sql)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(ProviderName);
            using (DbConnection connection = CreateConnection(factory))
            using (DbCommand command = CreateCommand(factory, connection, sql))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sql)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(ProviderName);
            using (DbConnection connection = CreateConnection(factory))
            using (DbCommand command = CreateCommand(factory, connection, sql))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        private DbConnection CreateConnection(DbProviderFactory factory)
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            return connection;
        }

        private static DbCommand CreateCommand(DbProviderFactory factory, DbConnection connection, string sql)
        {
            DbCommand command = factory.CreateCommand();
            command.Connection = connection;
            command.CommandText = sql;
            return command;
        }
    }
}
