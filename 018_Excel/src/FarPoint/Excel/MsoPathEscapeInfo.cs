/*
 * Packs one path-segment descriptor into a single 16-bit word and unpacks it again. The path type
 * sits in the top three bits of the word, and Read uses it to decide how to split the remaining
 * bits. Write rebuilds the word with the same shifts, so the two methods stay symmetric, and Size
 * reports the two bytes this takes.
 */
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MsoPathEscapeInfo : IBiff8Structure
    {

        #region fields
        private MsoPathType _pathType; // fragment type - unsigned value, takes 3 bits
        private MsoPathEscape _escape;// Vertex's type - unsigned value, takes 5 bits
        private short _segments;        // the number of vertices that it represents - unsigned value, takes 8 bits
        #endregion

        #region Properties

        public MsoPathType pathType
        {
            get { return _pathType; }
            set { _pathType = value; }
        }

        public MsoPathEscape escape
        {
            get { return _escape; }
            set { _escape = value; }
        }

        public short segments
        {
            get { return _segments; }
            set { _segments = value; }
        }
        #endregion
        #region IBiff8Structure Members

        public void Read(BinaryReader reader)
        {
            ushort buf = reader.ReadUInt16();
            pathType = (MsoPathType)(byte)(buf >> 13);
            // Only the two escape types split the lower 13 bits between an escape kind and a
            // segment count; any other type uses all 13 bits as the count, e.g. a word of 0x2005
            // gives a type value of 1 and, if that is not an escape type, 5 segments.
            if ((pathType == MsoPathType.Escape) || (pathType == MsoPathType.ClientEscape))
            {
                escape = (MsoPathEscape)(byte)((buf >> 8) & 0x1F);
                segments = (short)((buf >> 5) & 0xFF);
            }
            else segments = (short)(buf & 0x1FFF);
        }
        public void Write(BinaryWriter writer)
        {
            ushort buf = 0;
            buf = (ushort)(buf | ((byte)pathType << 13));

            // This tests the same two types as Read, so a word written here decodes back to the
            // same fields.
            if ((pathType == MsoPathType.ClientEscape) || (pathType == MsoPathType.Escape))
            {
                buf = (ushort)(buf | ((byte)escape << 8));
                buf = (ushort)(buf | (segments << 5));
            }
            else buf = (ushort)(buf | segments);

            writer.Write(buf);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 2; }
        }

        #endregion
    }
}
