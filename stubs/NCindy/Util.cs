// Stand-in for NCindy (see Core.cs): hashing, argument checks and logging helpers.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NCindy.Util
{
    public static class CryptoHelper
    {
        /// <summary>The MD5 of the bytes as 32 lower-case hex digits.</summary>
        public static string GetMD5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(data));
            }
        }

        /// <summary>The MD5 of length bytes of the stream from offset; the stream position is kept.</summary>
        public static string GetMD5(Stream stream, long offset, int length)
        {
            long old = stream.Position;
            try
            {
                stream.Position = offset;
                byte[] data = new byte[length];
                int read = 0;
                while (read < length)
                {
                    int n = stream.Read(data, read, length - read);
                    if (n <= 0) break;
                    read += n;
                }
                using (MD5 md5 = MD5.Create())
                {
                    return ToHex(md5.ComputeHash(data, 0, read));
                }
            }
            finally
            {
                stream.Position = old;
            }
        }

        public static string GetFileMD5(string path, long offset, int length)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return GetMD5(fs, offset, length);
            }
        }

        private static string ToHex(byte[] hash)
        {
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    public static class LangHelper
    {
        public static void CheckNullArgument(string name, object value)
        {
            if (value == null) throw new ArgumentNullException(name);
        }
    }
}

namespace NCindy.Util.Logging
{
    public interface ILogger
    {
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        void Debug(string message);
        void Info(string message);
        void Warn(string message, Exception ex);
        void Error(string message);
        void Error(string message, Exception ex);
        void Fatal(string message, Exception ex);
    }

    /// <summary>Loggers that write to System.Diagnostics.Trace; debug and info are off unless Verbose is set.</summary>
    public static class LogFactory
    {
        public static bool Verbose;

        public static ILogger CreateLogger(Type type)
        {
            return new TraceLogger(type == null ? "NCindy" : type.FullName);
        }

        private class TraceLogger : ILogger
        {
            private readonly string category;

            public TraceLogger(string category) { this.category = category; }

            public bool IsDebugEnabled { get { return Verbose; } }
            public bool IsInfoEnabled { get { return Verbose; } }
            public bool IsWarnEnabled { get { return true; } }

            public void Debug(string message) { if (Verbose) Write("DEBUG", message, null); }
            public void Info(string message) { if (Verbose) Write("INFO", message, null); }
            public void Warn(string message, Exception ex) { Write("WARN", message, ex); }
            public void Error(string message) { Write("ERROR", message, null); }
            public void Error(string message, Exception ex) { Write("ERROR", message, ex); }
            public void Fatal(string message, Exception ex) { Write("FATAL", message, ex); }

            private void Write(string level, string message, Exception ex)
            {
                Trace.WriteLine(string.Format("{0} {1}: {2}{3}", level, category, message, ex == null ? "" : " " + ex));
            }
        }
    }
}
