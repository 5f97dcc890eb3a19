using System;
using System.Collections.Generic;
using System.IO;
using static FarPoint.Excel.ZipHelper;

namespace FarPoint.Excel
{
    /// <summary>
    /// Reads the parts of an opened Open XML package as entity objects.
    /// </summary>
    public class ObjectsDeserializer
    {
        private readonly bool keepObjects;
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <param name="folder">The parts of the package.</param>
        /// <param name="keepObjects">When true, each part is read once and the same object is
        /// returned for later requests.</param>
        public ObjectsDeserializer(MemoryFolder folder, bool keepObjects)
        {
            Folder = folder;
            this.keepObjects = keepObjects;
            Cache = new CacheContext.CacheState(folder);
        }

        public MemoryFolder Folder { get; private set; }

        /// <summary>The package as a cache for a later save with document caching.</summary>
        public CacheContext.CacheState Cache { get; private set; }

        /// <summary>The parts read through this deserializer.</summary>
        public ObjectDescriptors Descriptors { get; } = new ObjectDescriptors();

        /// <summary>True when the package holds the part.</summary>
        internal bool HasPart(string partName)
        {
            return Folder != null && !string.IsNullOrEmpty(partName) && Folder.HasFile(partName);
        }

        /// <summary>The part read as T, or null when it is missing or is not a T.</summary>
        public T GetObject<T>(string partName) where T : class
        {
            return GetObject(partName, typeof(T)) as T;
        }

        public object GetObject(string partName, Type type)
        {
            if (Folder == null || string.IsNullOrEmpty(partName))
                return null;
            string key = Folder.NormalizeFileName(partName, true);
            object value;
            if (keepObjects && objects.TryGetValue(key, out value) && value != null && type.IsInstanceOfType(value))
                return value;
            Stream stream = Folder.GetFile(partName);
            if (stream == null)
                return null;
            value = ExcelXMLHelpers.CreateObjectFromStream(stream, type);
            if (keepObjects && value != null)
                objects[key] = value;
            return value;
        }
    }
}
