/*
 * Wraps one file being sent or received over a peer connection. The sender constructors open an
 * existing local file read-only at a starting offset. The receiver constructors register with the
 * local user's transport manager, name a temp file after the target path and the first-100MB MD5,
 * and either reopen that temp file to resume at CompletedSize or restart from zero. Each incoming
 * chunk goes through WriteToFile, which writes at an explicit offset and then reports the grown
 * CompletedSize. Close, also reached through Dispose, releases the stream and then deletes,
 * renames or keeps a receiver's temp file according to its progress.
 */
using System;
using System.IO;
using System.Reflection;

using WelreTia.P2P.ICE;
using Zenmevio.Client.Utils;

using NCindy.Util;
using NCindy.Util.Logging;

namespace WelreTia.P2P.FileTransportor
{
    public class TransportingFile : TransFileInfo, IDisposable
    {

        #region Fields
        /// <summary>
        /// One logger is shared by all instances and is keyed to the declaring type.
        /// </summary>
        private static readonly ILogger log = LogFactory.CreateLogger(MethodInfo.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// Caps the hashed prefix at 104,857,600 bytes, so a 30 MB file is hashed whole and a 2 GB
        /// file only for its first 100 MB.
        /// </summary>
        private const int MaxMD5Size = 1024 * 1024 * 100;
        /// <summary>
        /// Buffer size of 40,960 bytes, used for the receiver's temp-file streams.
        /// </summary>
        private const int FileBufferSize = 1024 * 40;

        /// <summary>
        /// Read-only source stream for a sender, temp-file stream for a receiver; it stays null
        /// when the sender's file is missing, when the receiver has no temp name, or when
        /// createZeroTempFile is false on a fresh start.
        /// </summary>
        private FileStream innerFileStream;
        private readonly ITransportManager transportManager;
        private Byte transportingID;
        private readonly String tempFileName;
        private readonly ICE.Peer remotePeer;
        private readonly Boolean isSender;

        #endregion

        #region Properties

        public Byte TransportingID
        {
            get { return transportingID; }
            set
            {
                transportingID = value;
            }
        }

        /// <summary>
        /// Pure equality, so a zero-byte file with nothing received already counts as completed.
        /// </summary>
        public Boolean IsCompleted
        {
            get
            {
                return this.CompletedSize == this.FileSize;
            }
        }

        internal FileStream InnerFileStream
        {
            get
            {
                return this.innerFileStream;
            }
        }
        #endregion

        #region #write to file

        /// <summary>
        /// The write and the size update sit under separate locks, so concurrent chunks can't
        /// interleave a seek with another chunk's write. CompletedSize grows by length on every
        /// call whatever the offset.
        /// </summary>
        public void WriteToFile(Int64 offset, Byte[] data, Int32 length)
        {
            Int32 start = Environment.TickCount;
            DoWriteFile(offset, data, length);
            Int32 end = Environment.TickCount;

            lock (this)
            {
                CompletedSize += length;
                transportManager.UpdateCompletedSize(this.Id, CompletedSize);
            }
        }

        private void DoWriteFile(Int64 offset, Byte[] data, Int32 length)
        {
            lock (this.innerFileStream)
            {
                // Setting Position and writing must stay under one lock, or another thread could
                // move the position between the two steps.
                this.innerFileStream.Position = offset;
                this.innerFileStream.Write(data, 0, length);
            }
        }

        /// <summary>
        /// Writes the whole array without touching CompletedSize; a failure is logged as fatal and
        /// rethrown to the caller.
        /// </summary>
        private void WriteToFile(Int64 offset, Byte[] data)
        {
            try
            {
                DoWriteFile(offset, data, data.Length);
            }
            catch (Exception ex)
            {
                log.Fatal("WriteToFile(long offset, byte[] data) failed.", ex);
                throw;
            }
        }

        public Peer RemotePeer
        {
            get { return this.remotePeer; }
        }

        #endregion

        #region #constructor

        /// <summary>
        /// Constructor for receiver.
        /// </summary>
        /// <param name="localFilePath">File path that user intended to save the received data into onward.</param>
        /// <param name="completedLength">Total size of read bytes so far.</param>
        /// <param name="first100Mmd5">Md5 value of the first 100M of the requested file</param>
        public TransportingFile(String localFilePath, Int64 fileSize, String sourceFileName, Int64 completedLength, String first100Mmd5, Peer remotePeer)
            : this(localFilePath, fileSize, sourceFileName, completedLength, first100Mmd5, remotePeer, true)
        {
        }
        /// <summary>
        /// Receiver constructor; createZeroTempFile decides whether a missing or unusable temp file
        /// is created straight away.
        /// </summary>
        public TransportingFile(String localFilePath, Int64 fileSize, String sourceFileName, Int64 completedLength, String first100Mmd5, Peer remotePeer, Boolean createZeroTempFile)
        {
            this.isSender = false;
            this.FileSize = fileSize;
            this.CompletedSize = completedLength;
            this.First100MMd5 = first100Mmd5;
            this.SourceFileName = sourceFileName;
            this.remotePeer = remotePeer;
            this.SourceSID = remotePeer.Sid;
            this.InternalID = remotePeer.InternalID;
            try
            {
                // If the manager lookup throws, the error is only logged and construction goes on,
                // with transportManager left unassigned.
                transportManager = P2PManager.Instace.LocalUser.TransportManager;
                transportManager.GetFileInfo(this);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

            // Captures the path as it stands after GetFileInfo, before any caller-supplied path
            // replaces it, so a resume can be limited to an unchanged target.
            String originFilePath = this.LocalFilePath;
            if (!String.IsNullOrEmpty(localFilePath))
            {
                transportManager.UpdateLocalFilePath(this.Id, localFilePath); // save path incase transporting failed
                this.LocalFilePath = localFilePath;
            }

            if (String.IsNullOrEmpty(this.LocalFilePath))
            {
                tempFileName = String.Empty;
            }
            else
            {
                // For a path "d/x.bin" and a hash "h", the temp name is "d/x.bin.h.ftn".
                tempFileName = TransportingFile.GetTempFileName(this.LocalFilePath, first100Mmd5);
                // No temp file on disk means no earlier progress can be trusted.
                if (!File.Exists(tempFileName))
                {
                    CompletedSize = 0;
                }
            }

            // Without a target path there is no temp file, so the object ends with progress zero
            // and no stream.
            if (String.IsNullOrEmpty(tempFileName))
            {
                CompletedSize = 0;
                return;
            }

            // Both conditions are needed: a temp file left for a different target path must not be
            // resumed.
            if (File.Exists(tempFileName) && originFilePath == this.LocalFilePath) // if file does not exist, CompletedSize will be set to 0 so that the whole file will be transporting.
            {
                //create a existing file stream
                this.innerFileStream = new FileStream(tempFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read, TransportingFile.FileBufferSize);
                // The stream opens at position 0, so it is moved to the resume point, for example
                // 5,000,000 when that many bytes were already received.
                if (innerFileStream.Position != CompletedSize) // seek lazily
                {
                    innerFileStream.Position = CompletedSize;
                }
            }
            else
            {
                // Every other case starts the transfer over from byte zero.
                CompletedSize = 0;
                if (createZeroTempFile)
                {
                    CreateEmptyFile(); //create temp file
                }
            }
        }
        /// <summary>
        /// Static so that code without an instance can derive the same temp name.
        /// </summary>
        public static String GetTempFileName(String filePath, String first100Mmd5)
        {
            return filePath + "." + first100Mmd5 + ".ftn";
        }

        /// <summary>
        /// Get the first 100M md5
        /// </summary>
        protected override void GetFirst100MMD5()
        {
            // Hashes from offset 0 for min(FileSize, MaxMD5Size) bytes; the int cast cannot
            // overflow because the cap is 100 MB.
            this.First100MMd5 = CryptoHelper.GetFileMD5(LocalFilePath, 0, (int)Math.Min(FileSize, MaxMD5Size));
        }

        /// <summary>
        /// Constructor for sender
        /// </summary>
        /// <param name="localFilePath">the path of local file</param>
        public TransportingFile(String localFilePath)
            : this(localFilePath, 0)
        {
        }

        /// <summary>
        /// If the file doesn't exist, FileSize and CompletedSize keep their defaults and no stream
        /// is opened.
        /// </summary>
        public TransportingFile(String localFilePath, Int64 initCompletedSize)
        {
            isSender = true;
            this.LocalFilePath = localFilePath;
            if (File.Exists(localFilePath))
            {
                this.FileSize = new FileInfo(LocalFilePath).Length;
                innerFileStream = new FileStream(LocalFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                this.CompletedSize = initCompletedSize;
                // Reads continue from initCompletedSize, so a sender resumes where the receiver
                // stopped.
                innerFileStream.Position = initCompletedSize;
            }
        }
        #endregion

        // called when file transporting completed or failed.
        public void Close()
        {
            // Clearing the reference lets Close run again without disposing twice.
            if (innerFileStream != null)
            {
                innerFileStream.Dispose();
                innerFileStream = null;
            }

            //处理临时文件
            if (isSender || String.IsNullOrEmpty(tempFileName) || !File.Exists(tempFileName))
            {
                return;
            }

            try
            {
                // Nothing received for a non-empty file: the manager's record and the empty temp
                // file are both discarded.
                if (0 == CompletedSize && 0 != this.FileSize)
                {
                    transportManager.DeleteCompletedFile(Id);
                    File.Delete(tempFileName);
                }
                else if (CompletedSize == this.FileSize)
                {
                    // File.Move throws when the destination already exists, so an older target
                    // file is deleted first.
                    if (File.Exists(this.LocalFilePath))
                    {
                        File.Delete(LocalFilePath);
                    }

                    File.Move(tempFileName, this.LocalFilePath);
                    transportManager.DeleteCompletedFile(Id);
                }
                else
                {
                    // Partial progress is saved so a later receiver can reopen the temp file and
                    // resume.
                    transportManager.UpdateCompletedSize(Id, this.CompletedSize);
                }
            }
            catch (Exception ex)
            {   //might happen when the local file is deleted by user.
                if (log.IsWarnEnabled)
                    log.Warn("Close transporting file failed.", ex);
            }
        }

        // create a file at the very beginning.

        private void CreateEmptyFile()
        {
            // Only a receiver writes a temp file.
            if (isSender)
                return;

            if (log.IsInfoEnabled)
                log.Info(String.Format("Create file, file name {0}, file size {1}", this.LocalFilePath, this.FileSize));

            // OpenOrCreate keeps an existing file's contents instead of truncating it.
            // FileShare.None blocks other openers while the stream is held.
            innerFileStream = new FileStream(tempFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, TransportingFile.FileBufferSize);
        }


        #region IDisposable Members

        /// <summary>
        /// Any exception from Close is swallowed so that disposal never throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Close();
            }
            catch
            {

            }
        }

        #endregion
    }
}
