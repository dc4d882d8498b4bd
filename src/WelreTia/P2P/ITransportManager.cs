/*
 * Looks up and updates transfer records by file id; each call reports success as a bool.
 */
using System;

namespace WelreTia.P2P
{
    public interface ITransportManager : IDisposable
    {
        bool GetFileInfo(TransFileInfo fileInfo);
        bool UpdateCompletedSize(string fileId, long newSize);
        bool UpdateLocalFilePath(string fileId, string localFilePath);
        bool DeleteCompletedFile(string fileId);
    }
}
