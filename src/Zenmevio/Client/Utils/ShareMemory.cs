using System;
using System.IO.MemoryMappedFiles;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// A named block of memory shared with the other running client, which reads what one
    /// writes (the command-line arguments of a second start).
    /// </summary>
    public class ShareMemory : IDisposable
    {
        private readonly MemoryMappedFile _file;
        private readonly MemoryMappedViewAccessor _view;
        private readonly int _size;

        private ShareMemory(MemoryMappedFile file, MemoryMappedViewAccessor view, int size)
        {
            _file = file;
            _view = view;
            _size = size;
        }

        /// <summary>
        /// Opens the block of that name, creating it with size bytes when no process holds it.
        /// </summary>
        public static ShareMemory Create(string name, int size, bool readOnly)
        {
            MemoryMappedFile file = MemoryMappedFile.CreateOrOpen(name, size, readOnly ? MemoryMappedFileAccess.Read : MemoryMappedFileAccess.ReadWrite);
            MemoryMappedViewAccessor view = file.CreateViewAccessor(0, size, readOnly ? MemoryMappedFileAccess.Read : MemoryMappedFileAccess.ReadWrite);
            return new ShareMemory(file, view, size);
        }

        public int Size
        {
            get { return _size; }
        }

        /// <summary>
        /// Writes count bytes of buffer from offset to the start of the block and ends them
        /// with a zero byte when room is left; what does not fit is cut off.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            count = Math.Min(count, _size);
            _view.WriteArray(0, buffer, offset, count);
            if (count < _size)
            {
                _view.Write(count, (byte)0);
            }
        }

        /// <summary>
        /// The bytes of the block up to the first zero byte.
        /// </summary>
        public byte[] Read()
        {
            byte[] data = new byte[_size];
            _view.ReadArray(0, data, 0, _size);
            int length = Array.IndexOf(data, (byte)0);
            if (length < 0)
            {
                length = _size;
            }
            byte[] result = new byte[length];
            Array.Copy(data, result, length);
            return result;
        }

        public void Dispose()
        {
            _view.Dispose();
            _file.Dispose();
        }
    }
}
