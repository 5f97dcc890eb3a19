namespace BRASATEC.Shared.SpecializedCollections
{
    using System.IO;
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// An item that a MemoryMappedList can store: it writes itself to a stream and reads itself
    /// back from a view of the mapped file.
    /// </summary>
    public interface ISupportMemoryMappedFileSerialization
    {
        /// <summary>
        /// The exact number of bytes Serialize writes.
        /// </summary>
        long GetSerializedSize();

        void Serialize(BinaryWriter writer);

        /// <summary>
        /// Reads the item from the start of the view; returns the number of bytes read.
        /// </summary>
        long Deserialize(MemoryMappedViewAccessor va);
    }
}
