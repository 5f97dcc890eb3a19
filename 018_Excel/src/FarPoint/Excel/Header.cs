/*
 * Holds a header record carrying a single XLUnicodeString. HeaderString exposes its text and
 * creates the string on first assignment, while Read always replaces it with one parsed from the
 * stream. While no string exists, Write emits nothing and Size reports 0, which keeps the written
 * length and the reported length in step.
 */
#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
	#region Header

  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class Header : IBiff8Structure
	{

        #region Properties

        private XLUnicodeString _string;

        /// <summary>
        /// Header string
        /// </summary>
        public string HeaderString
        {
            get
            {
                if (_string != null)
                    return this._string.Text;

                return string.Empty;
            }
            set
            {
                if (_string == null)
                    _string = new XLUnicodeString();

                // Every assignment forces fHighByte to 1, so the text is written at two bytes per
                // character regardless of how the string was read.
                this._string.fHighByte = 1;
                this._string.Text = value;
            }
        }

        #endregion

        #region Biff8StructureObject implementation
        /// <summary>
        /// Read from a BinaryReader.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            // Any string set earlier through HeaderString is discarded here.
            _string = new XLUnicodeString();
            _string.Read(reader);
        }

        /// <summary>
        /// Write to a BinaryWriter.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            if (this._string != null)
                this._string.Write(writer);

        }

        /// <summary>
        /// Gets the type of the record.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.HEADER; }
        }

        /// <summary>
        /// Size in the data returned by Read.
        /// </summary>
        public int Size
        {
            get 
            {
                if (this._string == null)
                    return 0;

                return this._string.Size;               
            }
        }
        #endregion

	}
	#endregion
}
