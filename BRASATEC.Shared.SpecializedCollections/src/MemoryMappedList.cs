namespace BRASATEC.Shared.SpecializedCollections
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// A list of items kept in a temporary file mapped into memory instead of on the heap. Items
    /// are added through the writer from GetWriter; once the writer is disposed the file is mapped
    /// and the items can be read back by index, each read deserializing a fresh copy.
    /// </summary>
    public class MemoryMappedList<T> : IDisposable where T : ISupportMemoryMappedFileSerialization, new()
    {
        private readonly List<long> _offsets = new List<long>();
        private readonly List<long> _sizes = new List<long>();
        private readonly string _fileName = Path.GetTempFileName();
        private MemoryMappedFile _file;

        public int Count => _offsets.Count;

        public T this[int index]
        {
            get
            {
                if (_file == null)
                {
                    throw new InvalidOperationException("The list is still being written.");
                }

                using (var va = _file.CreateViewAccessor(_offsets[index], _sizes[index], MemoryMappedFileAccess.Read))
                {
                    var item = new T();
                    item.Deserialize(va);
                    return item;
                }
            }
        }

        /// <summary>
        /// Starts writing the list anew; items written before are dropped.
        /// </summary>
        public MemoryMappedListWriter<T> GetWriter()
        {
            CloseFile();
            _offsets.Clear();
            _sizes.Clear();
            return new MemoryMappedListWriter<T>(this, new FileStream(_fileName, FileMode.Create, FileAccess.Write));
        }

        internal void Added(long offset, long size)
        {
            _offsets.Add(offset);
            _sizes.Add(size);
        }

        internal void Written(long length)
        {
            // An empty file cannot be mapped; a list without items needs no file.
            if (length > 0)
            {
                _file = MemoryMappedFile.CreateFromFile(_fileName, FileMode.Open, null, length, MemoryMappedFileAccess.Read);
            }
        }

        private void CloseFile()
        {
            _file?.Dispose();
            _file = null;
        }

        public void Dispose()
        {
            CloseFile();
            try
            {
                File.Delete(_fileName);
            }
            catch (IOException)
            {
            }
        }
    }
}
