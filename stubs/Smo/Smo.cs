// Stand-in for SQL Server Management Objects (SMO) and the SQL Server behind them: the members that
// Program.cs calls, reading tables from PostgreSQL. Built in with -p:SmoStandIn=true; see README.md.
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Npgsql;
using Microsoft.SqlServer.Management.Smo;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        public string ConnectionString { get; set; }

        public void Connect() => Query("postgres", "SELECT 1").ToList();

        // Each query opens and closes its own connection, so none is left to close.
        public void Disconnect() { }

        // Data Source, User ID and Password of the SQL Server connection string become PostgreSQL's;
        // values are bound to $1, $2, ... in order.
        internal IEnumerable<DbDataReader> Query(string database, string sql, params object[] values)
        {
            var given = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder
            {
                Host = (string)given["Data Source"],
                Username = (string)given["User ID"],
                Password = (string)given["Password"],
                Database = database
            }.ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddRange(values.Select(value => new NpgsqlParameter { Value = value }).ToArray());
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return reader;
                    }
                }
            }
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    using Microsoft.SqlServer.Management.Common;

    public abstract class SqlSmoObject
    {
    }

    public class Server(ServerConnection connection)
    {
        public ServerConnection ConnectionContext { get; } = connection;
        public DatabaseCollection Databases => new DatabaseCollection(ConnectionContext);
    }

    public class DatabaseCollection(ServerConnection connection)
    {
        public Database this[string name] => new Database(connection, name);
    }

    public class Database(ServerConnection connection, string name)
    {
        // The base tables of the user schemas.
        public List<Table> Tables => connection.Query(name, "SELECT table_schema, table_name FROM information_schema.tables WHERE table_type = 'BASE TABLE' AND table_schema NOT IN ('pg_catalog', 'information_schema') ORDER BY 1, 2")
            .Select(reader => new Table { Database = name, Schema = reader.GetString(0), Name = reader.GetString(1) }).ToList();
    }

    public class Table : SqlSmoObject
    {
        internal string Database;
        public string Schema { get; internal set; }
        public string Name { get; internal set; }
    }

    public class ScriptingOptions
    {
        public bool ScriptData { get; set; }
        public bool ScriptSchema { get; set; }
    }

    public class Scripter(Server server)
    {
        public ScriptingOptions Options { get; } = new ScriptingOptions();

        // One CREATE TABLE script per table: each column in order, its type with its length, NULL or NOT NULL.
        public IEnumerable<string> EnumScript(SqlSmoObject[] objects)
        {
            if (!Options.ScriptSchema)
            {
                yield break;
            }
            foreach (Table table in objects)
            {
                var columns = server.ConnectionContext.Query(table.Database, "SELECT column_name, udt_name, character_maximum_length, is_nullable FROM information_schema.columns WHERE table_schema = $1 AND table_name = $2 ORDER BY ordinal_position", table.Schema, table.Name)
                    .Select(reader => $"\t[{reader.GetString(0)}] [{reader.GetString(1)}]{(reader.IsDBNull(2) ? "" : $"({reader.GetInt32(2)})")} {(reader.GetString(3) == "YES" ? "NULL" : "NOT NULL")}");
                yield return $"CREATE TABLE [{table.Schema}].[{table.Name}](\n{string.Join(",\n", columns)}\n)";
            }
        }
    }
}
