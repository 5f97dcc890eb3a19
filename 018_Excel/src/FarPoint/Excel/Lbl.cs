/*
 * Reads and writes the body of a NAME record. Flag bits are spread into properties on Read and
 * packed again on Write. The fixed part is 14 bytes: the flags, chKey, cch, cce, a reserved word,
 * itab and a reserved dword. After it come the name string and cce formula bytes.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The NAME record: a defined name with its option flags, keyboard shortcut, sheet scope
    /// (itab, 1-based, 0 for the workbook), name text and parsed formula. A built-in name holds
    /// its one-byte code instead of text.
    /// </summary>
    [CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class Lbl : IBiff8Structure, ICloneable
    {
        public bool fHidden { get; set; }

        public bool fFunc { get; set; }

        public bool fOB { get; set; }

        public bool fProc { get; set; }

        public bool fCalcExp { get; set; }

        public bool fBuiltin { get; set; }

        /// <summary>The function category (6 bits).</summary>
        public byte fGrp { get; set; }

        public bool fPublished { get; set; }

        public bool fWorkbookParam { get; set; }

        public byte chKey { get; set; }

        public byte cch { get; set; }

        public ushort cce { get; set; }

        public ushort itab { get; set; }

        public XLUnicodeStringNoCch Name { get; set; }

        public byte[] rgce { get; set; }

        public void Read(BinaryReader reader)
        {
            ushort flags = reader.ReadUInt16();
            fHidden = (flags & 0x0001) != 0;
            fFunc = (flags & 0x0002) != 0;
            fOB = (flags & 0x0004) != 0;
            fProc = (flags & 0x0008) != 0;
            fCalcExp = (flags & 0x0010) != 0;
            fBuiltin = (flags & 0x0020) != 0;
            // Bits 6 to 11 hold the group; for example, flags 0x0140 gives (0x140 >> 6) & 0x3F =
            // 5.
            fGrp = (byte)((flags >> 6) & 0x3F);
            fPublished = (flags & 0x2000) != 0;
            fWorkbookParam = (flags & 0x4000) != 0;
            chKey = reader.ReadByte();
            cch = reader.ReadByte();
            cce = reader.ReadUInt16();
            // A reserved word is skipped here; Write puts 0 in its place.
            reader.ReadUInt16();
            itab = reader.ReadUInt16();
            reader.ReadUInt32();
            Name = new XLUnicodeStringNoCch();
            // The string carries no length of its own, so its count must be set from cch before
            // Read.
            Name.cch = cch;
            Name.Read(reader);
            rgce = reader.ReadBytes(cce);
        }

        public void Write(BinaryWriter writer)
        {
            // fGrp is masked to 6 bits so that a larger value cannot run into the bits of
            // fPublished.
            int flags = (fHidden ? 0x0001 : 0) | (fFunc ? 0x0002 : 0) | (fOB ? 0x0004 : 0) | (fProc ? 0x0008 : 0)
                | (fCalcExp ? 0x0010 : 0) | (fBuiltin ? 0x0020 : 0) | ((fGrp & 0x3F) << 6)
                | (fPublished ? 0x2000 : 0) | (fWorkbookParam ? 0x4000 : 0);
            writer.Write((ushort)flags);
            writer.Write(chKey);
            writer.Write(cch);
            writer.Write(cce);
            writer.Write((ushort)0);
            writer.Write(itab);
            writer.Write((uint)0);
            Name.Write(writer);
            // When rgce is null, no formula bytes are written, and Size counts none either.
            if (rgce != null)
                writer.Write(rgce);
        }

        public BiffRec Type
        {
            get { return BiffRec.NAME; }
        }

        public int Size
        {
            // The 14 is the fixed part: 2 + 1 + 1 + 2 + 2 + 2 + 4 bytes.
            get { return 14 + Name.Size + (rgce == null ? 0 : rgce.Length); }
        }

        public object Clone()
        {
            // MemberwiseClone leaves Name shared between the copies; only rgce gets its own array.
            Lbl copy = (Lbl)MemberwiseClone();
            if (rgce != null)
                copy.rgce = (byte[])rgce.Clone();
            return copy;
        }
    }
}
