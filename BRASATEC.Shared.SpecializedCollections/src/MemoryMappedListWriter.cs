/*
 * Add records the stream position before and after Serialize and hands that offset and byte count
 * to the list, which opens one view per item from them. Items must be added before Dispose, since
 * Dispose closes the writer.
 */
namespace BRASATEC.Shared.SpecializedCollections
{
    using System;
    using System.IO;

    /// <summary>
    /// Appends items to a MemoryMappedList; disposing it closes the file and maps it for reading.
    /// </summary>
    public class MemoryMappedListWriter<T> : IDisposable where T : ISupportMemoryMappedFileSerialization, new()
    {
        private readonly MemoryMappedList<T> _list;
        private readonly BinaryWriter _writer;

        internal MemoryMappedListWriter(MemoryMappedList<T> list, Stream stream)
        {
            _list = list;
            _writer = new BinaryWriter(stream);
        }

        public void Add(T item)
        {
            long offset = _writer.BaseStream.Position;
            item.Serialize(_writer);
            _list.Added(offset, _writer.BaseStream.Position - offset);
        }

        public void Dispose()
        {
            _writer.Flush();
            // Length is read after Flush so buffered bytes count; the list maps exactly this many
            // bytes, or nothing when it is zero.
            long length = _writer.BaseStream.Length;
            _writer.Dispose();
            _list.Written(length);
        }
    }
}
