using System;

namespace WelreTia.P2P.FileTransportor
{
    /// <summary>
    /// Thrown when a file transfer cannot be set up, such as when its session does not open.
    /// </summary>
    public class FileTransportException : Exception
    {
        public FileTransportException(string message)
            : base(message)
        {
        }
    }
}
