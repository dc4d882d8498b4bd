using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Runtime.InteropServices;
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
        private static bool nativeLoaded;

        private readonly SQLiteConnection connection;
        private SQLiteTransaction transaction;
        private int transactionDepth;

        private DbHelper(SQLiteConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Opens (or creates) the file; null when it cannot be opened or is not a database.
        /// The served SQLite build has no cipher, so the password does not encrypt the file.
        /// </summary>
        public static DbHelper CreateInstance(string file, string password)
        {
            SQLiteConnection connection = null;
            try
            {
                LoadNativeLibrary();
                SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
                // The program builds Windows paths; native SQLite does not see Mono's path mapping.
                builder.DataSource = Path.DirectorySeparatorChar == '/' ? file.Replace('\\', '/') : file;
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

        [DllImport("libc", EntryPoint = "dlopen")]
        private static extern IntPtr dlopen(string file, int mode);

        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        private static extern IntPtr dlopen2(string file, int mode);

        /// <summary>
        /// On Linux the native e_sqlite3 build comes in runtimes/linux-ARCH/native beside the
        /// program, where the P/Invoke of System.Data.SQLite does not look: it is loaded here
        /// first, so that the P/Invoke finds it by its name. Windows needs nothing.
        /// </summary>
        private static void LoadNativeLibrary()
        {
            if (nativeLoaded || Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return;
            }
            nativeLoaded = true;
            string arch = RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
            string dir = Path.GetDirectoryName(typeof(SQLiteConnection).Assembly.Location);
            string lib = Path.Combine(Path.Combine(Path.Combine(Path.Combine(dir, "runtimes"), "linux-" + arch), "native"), "libe_sqlite3.so");
            if (!File.Exists(lib))
            {
                return;
            }
            const int RTLD_NOW_GLOBAL = 0x002 | 0x100;
            try
            {
                dlopen(lib, RTLD_NOW_GLOBAL);
            }
            catch (EntryPointNotFoundException)
            {
                // glibc before 2.34 keeps dlopen in libdl
                dlopen2(lib, RTLD_NOW_GLOBAL);
            }
        }
    }
}
