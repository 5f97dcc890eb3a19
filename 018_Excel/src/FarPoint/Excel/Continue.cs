namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// Carries the payload of a CONTINUE record as raw bytes; Parent links it to the structure
    /// whose data it extends.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Continue : IBiff8Structure
    {
        /// <summary>
        /// Body length taken from the record header; Read consumes exactly this many bytes.
        /// </summary>
        private int _a;
        private IBiff8Structure _b;
        private byte[] _c;
        /// <summary>
        /// Reference to parent structure
        /// </summary>
        public IBiff8Structure Parent
        {
            get { return _b; }
            set { _b = value; }
        }
        public byte[] data
        {
            get { return _c; }
            set { _c = value; }
        }
        /// <summary>
        /// constructor
        /// </summary>
        public Continue(int size)
        {
            _a = size;
        }
        /// <summary>
        /// reading this structure from stream
        /// </summary>
        public void Read(BinaryReader reader)
        {
            // Bytes are kept uninterpreted so the continued data can be written back in its
            // original split.
            _c = reader.ReadBytes(_a);
        }
        /// <summary>
        /// writing this structure to stream
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            // A null payload writes nothing while Size still reports the constructed length.
            if (_c != null)
            {
                writer.Write(_c);
            }
        }
        public BiffRec Type
        {
            get { return BiffRec.CONTINUE; }
        }
        public int Size
        {
            get { return _a; }
        }
    }
}
