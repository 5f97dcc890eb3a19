using System;
using System.IO;
using System.Text;

namespace FarPoint.Excel
{
    /// <summary>
    /// A BIFF8 Unicode string whose character count is stored elsewhere: one flag byte (bit 0 set
    /// when the characters take two bytes each) followed by the characters. Set cch before Read.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [CLSCompliant(false)]
    public class XLUnicodeStringNoCch : IBiff8Structure
    {
        /// <summary>The character count, supplied by the structure that holds this string.</summary>
        public int cch { get; set; }

        /// <summary>1 when the characters are stored as UTF-16, 0 when as single bytes.</summary>
        public int fHighByte { get; set; }

        /// <summary>The character bytes.</summary>
        public byte[] rgb { get; set; }

        /// <summary>The string; setting it sets rgb and cch in the encoding fHighByte picks.</summary>
        public string Text
        {
            get
            {
                if (rgb == null)
                    return null;
                return fHighByte == 1 ? Encoding.Unicode.GetString(rgb) : Encoding.GetEncoding(1252).GetString(rgb);
            }
            set
            {
                string s = value ?? string.Empty;
                rgb = fHighByte == 1 ? Encoding.Unicode.GetBytes(s) : Encoding.GetEncoding(1252).GetBytes(s);
                cch = s.Length;
            }
        }

        public void Read(BinaryReader reader)
        {
            fHighByte = reader.ReadByte() & 0x01;
            rgb = reader.ReadBytes(fHighByte == 1 ? cch * 2 : cch);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)(fHighByte & 0x01));
            if (rgb != null)
                writer.Write(rgb);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>The flag byte plus the character bytes.</summary>
        public int Size
        {
            get { return 1 + (rgb == null ? 0 : rgb.Length); }
        }

        /// <summary>Two strings are equal when their texts are (a NAME of the cached workbook is found among those written by its text).</summary>
        public override bool Equals(object obj)
        {
            XLUnicodeStringNoCch other = obj as XLUnicodeStringNoCch;
            return other != null && Text == other.Text;
        }

        public override int GetHashCode()
        {
            return Text == null ? 0 : Text.GetHashCode();
        }

        public static bool operator ==(XLUnicodeStringNoCch a, XLUnicodeStringNoCch b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(XLUnicodeStringNoCch a, XLUnicodeStringNoCch b)
        {
            return !(a == b);
        }
    }
}
