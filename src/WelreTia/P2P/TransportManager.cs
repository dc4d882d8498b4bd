using System;
using Zenmevio.Client.Data;

namespace WelreTia.P2P
{
    /// <summary>
    /// Keeps the state of resumable file receipts in an SQLite file, one row per file: which
    /// file it is (sender, name, size, MD5 of its first 100 MB), where it is saved and how much
    /// of it has arrived. A receipt of the same file finds its row again and resumes.
    /// </summary>
    public class TransportManager : ITransportManager
    {
        private const string Schema = "CREATE TABLE IF NOT EXISTS [TransportingFile] ([Id] TEXT PRIMARY KEY, "
            + "[SourceSid] INTEGER NOT NULL, [SourceFileName] TEXT, [FileSize] INTEGER NOT NULL, [First100MMd5] TEXT, "
            + "[LocalFilePath] TEXT, [CompletedSize] INTEGER NOT NULL)";

        private readonly DbHelper _db;
        private readonly object _syncRoot = new object();

        /// <summary>Opens (or makes) the store; throws when the file cannot be opened.</summary>
        public TransportManager(string dataSourceString)
        {
            _db = DbHelper.CreateInstance(dataSourceString, null);
            if (_db == null)
            {
                throw new InvalidOperationException("The file transfer store cannot be opened: " + dataSourceString);
            }
            _db.ExecuteNonQuery(Schema, null);
        }

        /// <summary>
        /// Finds the stored row of this file and fills in its Id, save path and completed size
        /// (true); or stores the file as new under a new Id (false).
        /// </summary>
        public bool GetFileInfo(TransFileInfo fileInfo)
        {
            lock (_syncRoot)
            {
                const string sqlFind = "SELECT [Id], [LocalFilePath], [CompletedSize] FROM [TransportingFile] WHERE [SourceSid] = @SourceSid "
                    + "AND [SourceFileName] = @SourceFileName AND [FileSize] = @FileSize AND [First100MMd5] = @First100MMd5";
                using (System.Data.SQLite.SQLiteDataReader reader = _db.ExecuteReader(sqlFind,
                    fileInfo.SourceSID, fileInfo.SourceFileName, fileInfo.FileSize, fileInfo.First100MMd5))
                {
                    if (reader.Read())
                    {
                        fileInfo.Id = reader.GetString(0);
                        fileInfo.LocalFilePath = reader.IsDBNull(1) ? null : reader.GetString(1);
                        fileInfo.CompletedSize = reader.GetInt64(2);
                        return true;
                    }
                }
                fileInfo.Id = Guid.NewGuid().ToString();
                _db.ExecuteNonQuery("INSERT INTO [TransportingFile] ([Id], [SourceSid], [SourceFileName], [FileSize], [First100MMd5], "
                    + "[LocalFilePath], [CompletedSize]) VALUES (@Id, @SourceSid, @SourceFileName, @FileSize, @First100MMd5, @LocalFilePath, @CompletedSize)",
                    fileInfo.Id, fileInfo.SourceSID, fileInfo.SourceFileName, fileInfo.FileSize, fileInfo.First100MMd5,
                    fileInfo.LocalFilePath, fileInfo.CompletedSize);
                return false;
            }
        }

        public bool UpdateCompletedSize(string fileId, long newSize)
        {
            return Execute("UPDATE [TransportingFile] SET [CompletedSize] = @CompletedSize WHERE [Id] = @Id", newSize, fileId);
        }

        public bool UpdateLocalFilePath(string fileId, string localFilePath)
        {
            return Execute("UPDATE [TransportingFile] SET [LocalFilePath] = @LocalFilePath WHERE [Id] = @Id", localFilePath, fileId);
        }

        public bool DeleteCompletedFile(string fileId)
        {
            return Execute("DELETE FROM [TransportingFile] WHERE [Id] = @Id", fileId);
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        private bool Execute(string sql, params object[] values)
        {
            lock (_syncRoot)
            {
                return _db.ExecuteNonQuery(sql, values) > 0;
            }
        }
    }
}
