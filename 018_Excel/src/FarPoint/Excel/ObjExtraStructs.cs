/*
 * Reads and writes the list-box data block of an object record, and the drop-down block that can
 * sit inside it. FtLbsData.Read takes its fields in a fixed order and decodes a flags byte. It
 * reads optional parts only when the object type given to the constructor, or the flags, call for
 * them. Write emits every part that is set, and Size adds up those same parts. LbsDropData pads
 * its text to an even byte count, and FtGboData only passes 10 and a default record type to its
 * base class.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// List-box data: two leading words, a formula, line count, selection, a flags byte, list type,
    /// edit id, then optional drop-down data, line strings and per-line selection bytes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CLSCompliant(false)]
    public class FtLbsData : IBiff8Structure
    {
        /// <summary>
        /// Set only by the constructor. Read checks it to decide whether drop-down data follows,
        /// and it is never written out.
        /// </summary>
        private ushort objectType;
        private ushort recordType;
        private ushort continuedSize;
        private ObjFmla formula;
        private ushort lineCount;
        private ushort selectedIndex;
        private bool useComboBox;
        private bool validPlex;
        private bool validIds;
        private bool noThreeD;
        private byte listSelectionType;
        private byte listType;
        private ushort editId;
        private LbsDropData dropDownData;
        /// <summary>
        /// Filled by Read only when fValidPlex is set, with cLines entries.
        /// </summary>
        private XLUnicodeString[] lines;
        /// <summary>
        /// One byte per line, read only when wListSelType is nonzero.
        /// </summary>
        private byte[] selections;

        public ushort RecordType
        {
            get => this.recordType;
            set => this.recordType = value;
        }

        public ushort cbFContinued
        {
            get => this.continuedSize;
            set => this.continuedSize = value;
        }

        public ObjFmla Formula
        {
            get => this.formula;
            set => this.formula = value;
        }

        public ushort cLines
        {
            get => this.lineCount;
            set => this.lineCount = value;
        }

        public ushort SelectedIndex
        {
            get => this.selectedIndex;
            set => this.selectedIndex = value;
        }

        public bool fUseCB
        {
            get => this.useComboBox;
            set => this.useComboBox = value;
        }

        public bool fValidPlex
        {
            get => this.validPlex;
            set => this.validPlex = value;
        }

        public bool fValidIds
        {
            get => this.validIds;
            set => this.validIds = value;
        }

        public bool NoThreeD
        {
            get => this.noThreeD;
            set => this.noThreeD = value;
        }

        public byte wListSelType
        {
            get => this.listSelectionType;
            set => this.listSelectionType = value;
        }

        public byte ListType
        {
            get => this.listType;
            set => this.listType = value;
        }

        public ushort idEdit
        {
            get => this.editId;
            set => this.editId = value;
        }

        public LbsDropData dropData
        {
            get => this.dropDownData;
            set => this.dropDownData = value;
        }

        public XLUnicodeString[] rgLines
        {
            get => this.lines;
            set => this.lines = value;
        }

        public byte[] bsels
        {
            get => this.selections;
            set => this.selections = value;
        }

        /// <summary>
        /// The object type given here picks the Read layout: a value of 20 adds an LbsDropData
        /// block after idEdit.
        /// </summary>
        public FtLbsData(ushort cmo_ot) => this.objectType = cmo_ot;

        public void Read(BinaryReader reader)
        {
            this.RecordType = reader.ReadUInt16();
            this.cbFContinued = reader.ReadUInt16();
            // Formula is always created and read, so Read expects it between the two leading words
            // and the line count.
            this.Formula = new ObjFmla(false);
            this.Formula.Read(reader);
            this.cLines = reader.ReadUInt16();
            this.SelectedIndex = reader.ReadUInt16();
            // Bits 0 to 3 are single flags and bits 4 and 5 the selection type. Example: flags
            // 0x13 gives fUseCB and fValidPlex true, fValidIds and NoThreeD false, and
            // wListSelType 1.
            byte flags = reader.ReadByte();
            this.fUseCB = (flags & 1) == 1;
            this.fValidPlex = (flags & 2) == 2;
            this.fValidIds = (flags & 4) == 4;
            this.NoThreeD = (flags & 8) == 8;
            this.wListSelType = (byte)(flags >> 4 & 3);
            this.ListType = reader.ReadByte();
            this.idEdit = reader.ReadUInt16();
            // The drop-down block comes before the line strings, so the order of these checks
            // matches the stream order.
            if (this.objectType == 20)
            {
                this.dropData = new LbsDropData();
                this.dropData.Read(reader);
            }
            if (this.fValidPlex)
            {
                this.rgLines = new XLUnicodeString[this.cLines];
                for (int i = 0; i < this.cLines; i++)
                {
                    this.rgLines[i] = new XLUnicodeString();
                    this.rgLines[i].Read(reader);
                }
            }
            // The byte count comes from cLines, not from rgLines, so these bytes are read even
            // when no line strings were stored.
            if (this.wListSelType != 0)
            {
                this.bsels = reader.ReadBytes(this.cLines);
            }
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(this.RecordType);
            writer.Write(this.cbFContinued);
            // A null Formula writes nothing in its place, and Size likewise skips it.
            if (this.Formula != null)
            {
                this.Formula.Write(writer);
            }
            writer.Write(this.cLines);
            writer.Write(this.SelectedIndex);
            byte flags = 0;
            if (this.fUseCB)
            {
                flags |= 1;
            }
            if (this.fValidPlex)
            {
                flags |= 2;
            }
            if (this.fValidIds)
            {
                flags |= 4;
            }
            if (this.NoThreeD)
            {
                flags |= 8;
            }
            // wListSelType is shifted into bit 4 and up, and Read keeps only two of those bits.
            flags |= (byte)(this.wListSelType << 4);
            writer.Write(flags);
            writer.Write(this.ListType);
            writer.Write(this.idEdit);
            // Write follows which parts are present rather than objectType and the flags. Callers
            // keep dropData, rgLines and bsels in step with the object type, fValidPlex and
            // wListSelType if the block is to read back the same way.
            if (this.dropData != null)
            {
                this.dropData.Write(writer);
            }
            if (this.rgLines != null && this.rgLines.Length != 0)
            {
                for (int i = 0; i < this.rgLines.Length; i++)
                {
                    this.rgLines[i].Write(writer);
                }
            }
            if (this.bsels != null && this.bsels.Length != 0)
            {
                writer.Write(this.bsels);
            }
        }

        public BiffRec Type => BiffRec.NOTAVAILABLE;

        public int Size
        {
            get
            {
                // The first 4 bytes are RecordType and cbFContinued. The 8 added after the formula
                // are cLines, SelectedIndex, the flags byte, ListType and idEdit.
                int size = 4;
                if (this.Formula != null)
                {
                    size += this.Formula.Size;
                }
                size += 8;
                if (this.dropData != null)
                {
                    size += this.dropData.Size;
                }
                if (this.rgLines != null && this.rgLines.Length != 0)
                {
                    for (int i = 0; i < this.rgLines.Length; i++)
                    {
                        size += this.rgLines[i].Size;
                    }
                }
                if (this.bsels != null && this.bsels.Length != 0)
                {
                    // Adds one byte per selection entry, the same total as bsels.Length.
                    for (int i = 0; i < this.bsels.Length; i++)
                    {
                        size++;
                    }
                }
                return size;
            }
        }
    }

    /// <summary>
    /// Drop-down settings: a 16-bit options word, a line count, a minimum width and a text string,
    /// padded so that the block has an even length.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CLSCompliant(false)]
    public class LbsDropData : IBiff8Structure
    {
        private byte style;
        private bool filtered;
        private ushort lineCount;
        private ushort minWidth;
        private XLUnicodeString text;

        public byte wStyle
        {
            get => this.style;
            set => this.style = value;
        }

        public bool fFiltered
        {
            get => this.filtered;
            set => this.filtered = value;
        }

        public ushort cLine
        {
            get => this.lineCount;
            set => this.lineCount = value;
        }

        public ushort dxMin
        {
            get => this.minWidth;
            set => this.minWidth = value;
        }

        public XLUnicodeString Text
        {
            get => this.text;
            set => this.text = value;
        }

        public void Read(BinaryReader reader)
        {
            ushort options = reader.ReadUInt16();
            // Bits 0 and 1 hold the style and bit 3 the filter flag; other bits are dropped.
            // Example: options 0x000A gives wStyle 2 and fFiltered true.
            this.wStyle = (byte)(options & 3);
            this.fFiltered = (options & 8) == 8;
            this.cLine = reader.ReadUInt16();
            this.dxMin = reader.ReadUInt16();
            this.Text = new XLUnicodeString();
            this.Text.Read(reader);
            // An odd text size is followed by one pad byte. Read skips that byte here, and Write
            // emits it as zero.
            if (this.Text.Size % 2 == 1)
            {
                reader.ReadByte();
            }
        }

        public void Write(BinaryWriter writer)
        {
            ushort options = this.wStyle;
            if (this.fFiltered)
            {
                options |= 8;
            }
            writer.Write(options);
            writer.Write(this.cLine);
            writer.Write(this.dxMin);
            // Text must be set before Write or Size is used, since both read its Size.
            this.Text.Write(writer);
            if (this.Text.Size % 2 == 1)
            {
                writer.Write((byte)0);
            }
        }

        public BiffRec Type => BiffRec.NOTAVAILABLE;

        public int Size
        {
            get
            {
                // There are 6 fixed bytes, then the text, then the pad. A 5-byte text gives 7 + 5
                // = 12.
                if (this.Text.Size % 2 == 1)
                {
                    return 7 + this.Text.Size;
                }
                return 6 + this.Text.Size;
            }
        }
    }

    /// <summary>
    /// Has no fields of its own; its behaviour comes from the base class, which is given 10 and a
    /// default BiffRec.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FtGboData : UndefinedBiff8Structure
    {
        public FtGboData() : base(10, default(BiffRec))
        {
        }
    }
}
