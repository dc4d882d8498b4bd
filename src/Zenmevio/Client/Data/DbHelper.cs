using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;

namespace Zenmevio.Client.Data
{
    /// <summary>
    /// Runs SQL on one SQLite database file (the message history). Values are bound to the
    /// statement's @parameters in the order the names first appear, so "@Uri ... @Uri ... @Type"
    /// takes two values. Transactions nest: only the outermost Join/Commit pair commits.
    /// </summary>
    public class DbHelper : IDisposable
    {
        private static readonly Regex ParameterName = new Regex(@"@\w+");

        private readonly SQLiteConnection connection;
        private SQLiteTransaction transaction;
        private int transactionDepth;

        private DbHelper(SQLiteConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Opens (or creates) the file; null when it cannot be opened or is not a database. A
        /// password keys the file (SQLite3 Multiple Ciphers): a new file is written encrypted, and
        /// a file keyed with another password, or with none, does not open.
        /// </summary>
        public static DbHelper CreateInstance(string file, string password)
        {
            SQLiteConnection connection = null;
            try
            {
                SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
                // The program builds Windows paths; native SQLite does not see Mono's path mapping.
                builder.DataSource = Path.DirectorySeparatorChar == '/' ? file.Replace('\\', '/') : file;
                if (!string.IsNullOrEmpty(password))
                {
                    builder.Password = password;
                }
                connection = new SQLiteConnection(builder.ConnectionString);
                connection.Open();
                DbHelper helper = new DbHelper(connection);
                // reading the schema fails on a file that is not a database
                helper.ExecuteScalar("SELECT COUNT(*) FROM sqlite_master");
                return helper;
            }
            catch (Exception)
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
                return null;
            }
        }

        /// <summary>The names of the tables and views in the database.</summary>
        public List<string> Objects
        {
            get
            {
                List<string> objects = new List<string>();
                using (SQLiteDataReader reader = ExecuteReader("SELECT [name] FROM [sqlite_master] WHERE [type] IN ('table', 'view')"))
                {
                    while (reader.Read())
                    {
                        objects.Add(reader.GetString(0));
                    }
                }
                return objects;
            }
        }

        public int ExecuteNonQuery(string sql, params object[] values)
        {
            using (SQLiteCommand command = CreateCommand(sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The first column of the first row as a number; 0 when there is no row.</summary>
        public int ExecuteScalar(string sql, params object[] values)
        {
            using (SQLiteCommand command = CreateCommand(sql, values))
            {
                object value = command.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }

        public SQLiteDataReader ExecuteReader(string sql, params object[] values)
        {
            SQLiteCommand command = CreateCommand(sql, values);
            return command.ExecuteReader(CommandBehavior.Default);
        }

        public void JoinTransaction()
        {
            if (transactionDepth++ == 0)
            {
                transaction = connection.BeginTransaction();
            }
        }

        public void CommitTransaction()
        {
            if (transactionDepth > 0 && --transactionDepth == 0)
            {
                transaction.Commit();
                transaction.Dispose();
                transaction = null;
            }
        }

        /// <summary>Undoes the whole outermost transaction, however deep the call.</summary>
        public void RollbackTransaction()
        {
            if (transaction != null)
            {
                transaction.Rollback();
                transaction.Dispose();
                transaction = null;
            }
            transactionDepth = 0;
        }

        public void Dispose()
        {
            RollbackTransaction();
            connection.Dispose();
        }

        private SQLiteCommand CreateCommand(string sql, object[] values)
        {
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = transaction;
            if (values != null)
            {
                List<string> names = new List<string>();
                foreach (Match m in ParameterName.Matches(sql))
                {
                    if (!names.Contains(m.Value))
                    {
                        names.Add(m.Value);
                    }
                }
                if (names.Count != values.Length)
                {
                    throw new ArgumentException(string.Format("The statement takes {0} values, not {1}.", names.Count, values.Length));
                }
                for (int i = 0; i < names.Count; i++)
                {
                    command.Parameters.AddWithValue(names[i], values[i] ?? DBNull.Value);
                }
            }
            return command;
        }
    }
}
