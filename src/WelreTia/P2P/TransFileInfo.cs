/*
 * Abstract holder for the metadata of a file moved between peers: id, local path, size, source
 * identity, source file name, completed byte count and First100MMd5. Each property is a plain get
 * and set over its field except First100MMd5, whose getter calls the overridable GetFirst100MMD5
 * while the stored value is null or empty.
 */
using System;
using WelreTia;
using WelreTia.P2P;
using System.IO;

namespace WelreTia.P2P
{
    public abstract class TransFileInfo
    {
        protected string _id;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 本地文件的路径
        /// </summary>
        protected String _localFilePath;

        /// <summary>
        /// Local file path
        /// </summary>
        public string LocalFilePath
        {
            get { return _localFilePath; }
            set { _localFilePath = value; }
        }

        /// <summary>
        /// 文件的大小
        /// </summary>
        protected long _fileSize;

        /// <summary>
        /// File size
        /// </summary>
        public long FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }

        protected string _first100MMd5;

        public string First100MMd5
        {
            get
            {
                //用于延迟处理
                if (string.IsNullOrEmpty(this._first100MMd5))
                {
                    // The base hook does nothing. Without an override, the getter returns the
                    // stored null or empty value and calls the hook again on every read.
                    GetFirst100MMD5();
                }
                return this._first100MMd5;
            }
            set { _first100MMd5 = value; }
        }


        protected virtual void GetFirst100MMD5()
        {
        }

        /// <summary>
        /// 传输入的SID
        /// </summary>
        protected long _sourceSID = 0;

        public long SourceSID
        {
            get { return _sourceSID; }
            set { _sourceSID = value; }
        }

        /// <summary>
        /// 传输入的InternalID
        /// </summary>
        protected string _internalID = string.Empty;

        public string InternalID
        {
            get { return _internalID; }
            set
            {
                _internalID = value;
            }
        }

        private string _sourceFileName; //当前文件的名称

        public string SourceFileName
        {
            get { return _sourceFileName; }
            set { _sourceFileName = value; }
        }

        private long _completedSize;//已经完成的大小

        /// <summary>
        /// The property has no synchronization, so callers updating it from several threads must
        /// lock around it.
        /// </summary>
        public long CompletedSize
        {
            get { return _completedSize; }
            set { _completedSize = value; }
        }
    }//** Trans
}
