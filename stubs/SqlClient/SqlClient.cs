// Stand-in for SQL Server's client classes (System.Data.SqlClient): no SQL Server can be had
// here. Compiled into the program, these take the place of the framework's types (warning
// CS0436) with only the members the program calls, and hand the work to SQLite through
// Mono.Data.Sqlite. The connection string's Initial Catalog names the file <catalog>.db in the
// working folder; like SQL Server with an unknown database, Open fails when that file does not
// exist. Every SQLite error surfaces as SqlException.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : IDisposable
    {
        internal SqliteConnection Sqlite;

        public SqlConnection() { }

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public void Open()
        {
            string catalog = "";
            foreach (string part in (ConnectionString ?? "").Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Initial Catalog", StringComparison.OrdinalIgnoreCase))
                    catalog = pair[1].Trim(' ', '\'');
            }

            string file = Path.Combine(Environment.CurrentDirectory, catalog + ".db");
            if (!File.Exists(file))
                throw new SqlException("Cannot open database \"" + catalog + "\" requested by the login.", null);
            Sqlite = new SqliteConnection("Data Source=" + file);
            Sqlite.Open();
        }

        public void Close()
        {
            if (Sqlite != null) Sqlite.Dispose();
            Sqlite = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class SqlCommand : IDisposable
    {
        // T-SQL takes a statement that follows another with no separator, and a number written
        // against the next word (0WHERE); SQLite needs a ';' and a space there. String literals
        // are matched first so that nothing inside them changes.
        private static readonly Regex TSqlToken = new Regex(
            @"'(?:[^']|'')*'" +
            @"|(?<![\w@$.])(?>\d+(?:\.\d+)?(?:E[+-]?\d+)?)(?=[A-Z_])" +
            @"|(?<=\S\s*)\b(?=(?:INSERT|UPDATE|DELETE)\b)",
            RegexOptions.IgnoreCase);

        public SqlCommand() { }

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public SqlConnection Connection { get; set; }
        public CommandType CommandType { get; set; }
        public int CommandTimeout { get; set; }
        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public int ExecuteNonQuery()
        {
            return Run(command => command.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            return Run(command => command.ExecuteScalar());
        }

        internal T Run<T>(Func<SqliteCommand, T> action)
        {
            if (Connection == null || Connection.Sqlite == null)
                throw new InvalidOperationException("The command needs an open connection.");

            string sql = TSqlToken.Replace(CommandText, m => m.Value.StartsWith("'") ? m.Value : m.Length == 0 ? ";" : m.Value + " ");
            using (SqliteCommand command = new SqliteCommand(sql, Connection.Sqlite))
            {
                foreach (KeyValuePair<string, object> parameter in Parameters.Values)
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                try
                {
                    return action(command);
                }
                catch (SqliteException e)
                {
                    throw new SqlException(e.Message, e);
                }
            }
        }

        public void Dispose() { }
    }

    public class SqlParameterCollection
    {
        internal readonly List<KeyValuePair<string, object>> Values = new List<KeyValuePair<string, object>>();

        public void AddWithValue(string parameterName, object value)
        {
            Values.Add(new KeyValuePair<string, object>(parameterName, value));
        }
    }

    public class SqlDataAdapter : IDisposable
    {
        private readonly SqlCommand SelectCommand;

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet)
        {
            return SelectCommand.Run(command => new SqliteDataAdapter(command).Fill(dataSet));
        }

        public int Fill(DataTable dataTable)
        {
            return SelectCommand.Run(command => new SqliteDataAdapter(command).Fill(dataTable));
        }

        public void Dispose() { }
    }

    public class SqlException : DbException
    {
        public SqlException(string message, Exception innerException) : base(message, innerException) { }
    }
}
