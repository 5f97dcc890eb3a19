using System.IO;

namespace GrapeCity.Core
{
    /// <summary>A growable in-memory stream (images, parts of files) that can be read back from the start.</summary>
    public class ChunkedMemoryStream : MemoryStream
    {
        public ChunkedMemoryStream()
        {
        }

        public ChunkedMemoryStream(byte[] data)
        {
            Write(data, 0, data.Length);
            Position = 0;
        }
    }
}
