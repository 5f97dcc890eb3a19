/*
 * Holds the payload of a CONTINUE record as raw, uninterpreted bytes. The constructor fixes the
 * byte count, Read fills the array from the stream with that many bytes, and Write emits the array
 * unchanged.
 */
namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Continue : IBiff8Structure
    {
        private int _size;
        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        private IBiff8Structure _parent;
        private byte[] _data;
        /// <summary>
        /// Reference to parent structure
        /// </summary>
        public IBiff8Structure Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        public byte[] data
        {
            get { return _data; }
            set { _data = value; }
        }
        /// <summary>
        /// constructor
        /// </summary>
        public Continue(int size)
        {
            _size = size;
        }
        /// <summary>
        /// reading this structure from stream
        /// </summary>
        public void Read(BinaryReader reader)
        {
            // BinaryReader.ReadBytes returns a shorter array if the stream ends early, so data can
            // hold fewer than size bytes.
            _data = reader.ReadBytes(_size);
        }
        /// <summary>
        /// writing this structure to stream
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            // If data is null, nothing is written.
            if (_data != null)
            {
                writer.Write(_data);
            }
        }
        public BiffRec Type
        {
            get { return BiffRec.CONTINUE; }
        }
        public int Size
        {
            // Returns the count given to the constructor, even if data has been replaced with an
            // array of another length.
            get { return _size; }
        }
    }
}
