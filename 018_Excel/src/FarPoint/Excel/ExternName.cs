/*
 * Reads and writes an EXTERNNAME record as a 16-bit option word followed by an ExternDocName body.
 * Read splits the word into flag bits and a 10-bit cf value, then reads the body. Write packs the
 * same bits back before writing the body, so body must be set before Write or Size is used.
 */
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The EXTERNNAME record: a name defined in a supporting workbook or add-in, with its option
    /// flags and its body.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExternName : IBiff8Structure
    {
        public bool fBuiltIn { get; set; }

        public bool fWantAdvise { get; set; }

        public bool fWantPict { get; set; }

        public bool fOle { get; set; }

        public bool fOleLink { get; set; }

        /// <summary>The clipboard format of a DDE link (10 bits).</summary>
        public ushort cf { get; set; }

        public bool fIcon { get; set; }

        public ExternDocName body { get; set; }

        public void Read(BinaryReader reader)
        {
            ushort flags = reader.ReadUInt16();
            fBuiltIn = (flags & 0x0001) != 0;
            fWantAdvise = (flags & 0x0002) != 0;
            fWantPict = (flags & 0x0004) != 0;
            fOle = (flags & 0x0008) != 0;
            fOleLink = (flags & 0x0010) != 0;
            // cf sits in bits 5 to 14; e.g. flags 0x0120 gives (0x0120 >> 5) & 0x3FF = 9, with
            // bits 0 to 4 and the icon bit clear.
            cf = (ushort)((flags >> 5) & 0x03FF);
            fIcon = (flags & 0x8000) != 0;
            body = new ExternDocName();
            body.Read(reader);
        }

        public void Write(BinaryWriter writer)
        {
            // cf is masked to 10 bits before the shift so it cannot spill into the fIcon bit 15;
            // e.g. cf 0x400 is written as 0.
            int flags = (fBuiltIn ? 0x0001 : 0) | (fWantAdvise ? 0x0002 : 0) | (fWantPict ? 0x0004 : 0)
                | (fOle ? 0x0008 : 0) | (fOleLink ? 0x0010 : 0) | ((cf & 0x03FF) << 5) | (fIcon ? 0x8000 : 0);
            writer.Write((ushort)flags);
            body.Write(writer);
        }

        public BiffRec Type
        {
            get { return BiffRec.EXTERNNAME; }
        }

        public int Size
        {
            // The 2 is the option word that comes before the body.
            get { return 2 + body.Size; }
        }
    }
}
