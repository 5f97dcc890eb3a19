namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// The SCL record specifies the current view scale of the worksheet. The scale is a percentage (ratio) of the normal zoom level.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Scl : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Numerator of the zoom ratio; together with the denominator, 3 over 4 means 75 percent.
        /// </summary>
        private short _nscl;
        private short _dscl;

        /// <summary>
        /// Gets or sets A signed integer whose value is the numerator of the fraction, which specifies the zoom ratio.
        /// </summary>
        public short nscl { get { return _nscl; } set { _nscl = value; } }

        /// <summary>
        /// Gets or sets A signed integer whose value is the denominator of the fraction, which specifies the zoom ratio.
        /// </summary>
        public short dscl { get { return _dscl; } set { _dscl = value; } }

        /// <summary>
        /// Gets ration of nscl / dscl as float.
        /// <remarks>If dscl = 0, ArgiumentException will be occured.</remarks>
        /// </summary>
        public float Fraction
        {
            get
            {
                // A zero denominator is rejected before dividing, because float division would
                // otherwise return infinity or NaN instead of failing.
                if (_dscl == 0) { throw new ArgumentException("dsclField"); }

                // Both values are converted to float so the ratio keeps its fraction; 3 over 4
                // gives 0.75, whereas integer division would give 0.
                float nr = Convert.ToSingle(_nscl, CultureInfo.InvariantCulture);
                float dnr = Convert.ToSingle(_dscl, CultureInfo.InvariantCulture);
                return (float)(nr / dnr);
            }
        }
        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _nscl = reader.ReadInt16();
            _dscl = reader.ReadInt16();
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_nscl);
            writer.Write(_dscl);
        }

        #region Method
        //Reads the data for a BIFF8 structure from the specified byte array.
        public int Read(byte[] buffer, int offset)
        {
            // Little-endian: the low byte comes first, so bytes 0x4B, 0x00 give 75. The cast to
            // short keeps values of 0x8000 and up negative.
            _nscl = (short)(buffer[offset++] | (buffer[offset++] << 8));
            _dscl = (short)(buffer[offset++] | (buffer[offset++] << 8));
            // Returns the offset just past the four consumed bytes so the caller can continue
            // parsing from there.
            return offset;
        }

        public int Write(byte[] buffer, int offset)
        {
            // Writing into a buffer is not supported; the record is written only through the
            // BinaryWriter overload.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.SCL; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            get { return 4; }
        }
        #endregion
    }
}
