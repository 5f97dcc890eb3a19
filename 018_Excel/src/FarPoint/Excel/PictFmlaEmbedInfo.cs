using System;
using System.IO;
using FarPoint.Excel;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a PictFmlaEmbedInfo structure.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PictFmlaEmbedInfo : IBiff8Structure
    {
        private byte _bClass;
        private XLUnicodeStringNoCch _strClass;

        /// <summary>
        /// Gets or sets the specified class name.
        /// </summary>
        /// <value>The specified class name.</value>
        public byte cbClass
        {
            get { return this._bClass; }
            set { this._bClass = value; }
        }

        /// <summary>
        /// Gets or sets the string name of class. The class names are listed in the <see cref="UnformatedUnicode">http://support.microsoft.com/default.aspx/kb/166342</see>
        /// </summary>
        /// <value>The string name of class.</value>
        public XLUnicodeStringNoCch strClass
        {
            get { return this._strClass; }
            set { this._strClass = value; }
        }

        #region IRecStructure Members

        public void Read(BinaryReader reader)
        {
            // The leading byte is read and discarded. Write always emits 0x03 in its place.
            byte cb = reader.ReadByte();
            this.cbClass = reader.ReadByte();

            this.strClass = new XLUnicodeStringNoCch();
            // cch is taken from cbClass before strClass.Read runs, so keep this order.
            this.strClass.cch = this.cbClass;

            reader.ReadByte();

            this.strClass.Read(reader);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)0x03);
            // cbClass is written as stored and is not derived from strClass, so the caller must
            // keep it matching the string.
            writer.Write(this.cbClass);

            writer.Write((byte)0);

            this.strClass.Write(writer);
        }
        #endregion

        #region IBiff8Structure Members
        /// <summary>
        /// Gets the type of the record for this instance.
        /// </summary>
        /// <value>One of  <see cref="BiffRec"/> enumeration values.</value>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Gets the record size in bytes.
        /// </summary>
        /// <value>The size of this record.</value>
        public int Size
        {
            // This is three header bytes plus the string. strClass must be set before Size or
            // Write is used.
            get { return 3 + this.strClass.Size; }
        }
        #endregion
    }
}
