/*
 * Holds chart record structures, each mapping one binary record's fields to properties and
 * converting them to and from a little-endian stream. Every class reads its fields from a
 * BinaryReader in a fixed order and writes them back in the same order. Groups of one-bit flag
 * properties are packed into 16-bit words with masks and shifts. Several records begin with an
 * FrtHeader or FrtHeaderOld, which is read first and written only when it is not null. Size adds
 * up the same fields that Write emits. Four classes can also parse from a byte array at an offset
 * and return the offset just past the record, but their byte-array Write throws
 * NotSupportedException.
 */
namespace FarPoint.Excel
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;

    /// <summary>
    /// 表示数据标签的扩展内容。
    /// </summary>
    [CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class DataLabExtContents : IBiff8Structure
    {
        /// <summary>
        /// Read always creates and fills this header first. When it is null, Write skips it and
        /// Size counts it as zero bytes, so Size still matches the bytes actually written.
        /// </summary>
        private FrtHeader _frtHeader;
        /// <summary>
        /// These five fields hold single bits, bits 0 to 4 of one flag word. Read always leaves
        /// them at 0 or 1. Callers must keep them at 0 or 1 too, because Write ORs each value in
        /// without a mask, and a larger value would reach into the next flag's bit.
        /// </summary>
        private byte _serName;
        private byte _catName;
        private byte _value;
        private byte _percent;
        private byte _bubSize;
        /// <summary>
        /// Read reads this string after the flag word, and Write writes it last. When it is null,
        /// nothing is written for it and Size adds zero.
        /// </summary>
        private XLUnicodeStringMin2 _separator;

        /// <summary>
        /// 记录基本的 FRT 标题。
        /// </summary>
        public FrtHeader frtHeader
        {
            get
            {
                return this._frtHeader;
            }
            set
            {
                this._frtHeader = value;
            }
        }

        /// <summary>
        /// 该数据标签关联的序列名称。
        /// 可以为空。
        /// </summary>
        public byte fSerName
        {
            get
            {
                return this._serName;
            }
            set
            {
                this._serName = value;
            }
        }

        /// <summary>
        /// 该数据标签关联的文本名称。
        /// 可以为空。
        /// </summary>
        public byte fCatName
        {
            get
            {
                return this._catName;
            }
            set
            {
                this._catName = value;
            }
        }

        /// <summary>
        /// 该数据标签关联的单元格数值。
        /// 可以为空。
        /// </summary>
        public byte fValue
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        /// <summary>
        /// 该数据标签关联的值百分比。
        /// 可以为空。
        /// </summary>
        public byte fPercent
        {
            get
            {
                return this._percent;
            }
            set
            {
                this._percent = value;
            }
        }

        /// <summary>
        /// 混合类型图表中的泡沫图形百分比。
        /// </summary>
        public byte fBubSize
        {
            get
            {
                return this._bubSize;
            }
            set
            {
                this._bubSize = value;
            }
        }

        /// <summary>
        /// 指定了在值数据标签包括多个值时用于将每个值与其他值进行分隔的字符串。
        /// 字符个数为 1。
        /// </summary>
        public XLUnicodeStringMin2 rgchSep
        {
            get
            {
                return this._separator;
            }
            set
            {
                this._separator = value;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._frtHeader = new FrtHeader();
            this._frtHeader.Read(reader);
            // Reading the 16-bit flag word before the separator matches the order in which Write
            // emits them.
            Int16 num = reader.ReadInt16();
            // Each flag is masked and then shifted down to 0 or 1. For example, num = 0x0005 gives
            // serName 1, catName 0, value 1, percent 0 and bubSize 0. Bits 5 to 15 are not kept,
            // so Write later writes them as zero.
            this._serName = (byte)(num & 0x01);
            this._catName = (byte)((num & 0x02) >> 1);
            this._value = (byte)((num & 0x04) >> 2);
            this._percent = (byte)((num & 0x08) >> 3);
            this._bubSize = (byte)((num & 0x10) >> 4);
            // A new separator object is created on every Read, so any string set earlier is
            // replaced by the one in the stream.
            this._separator = new XLUnicodeStringMin2();
            this._separator.Read(reader);
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            // The header check here lines up with the null test in Size.
            if (this._frtHeader != null)
            {
                this._frtHeader.Write(writer);
            }
            // This packing is the reverse of Read. With serName 1 and value 1 and all other flags
            // 0, num becomes 0x0001 | 0x0004 = 0x0005.
            int num = 0;
            num |= this._serName;
            num |= this._catName << 1;
            num |= this._value << 2;
            num |= this._percent << 3;
            num |= this._bubSize << 4;
            // The cast to Int16 makes BinaryWriter emit exactly two bytes, which is the constant 2
            // counted in Size.
            writer.Write((Int16)num);

            if(this._separator != null)
            {
                this._separator.Write(writer);
            }
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 获取记录标识符。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                // The record identifier returned here is how callers tell which structure this is
                // when they dispatch records.
                return BiffRec.DATALABEXTCONTENTS;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // With a null header and a null separator, Size is 2, the flag word alone.
                return (this._frtHeader == null ? 0 : this._frtHeader.Size) + 2 + (this._separator == null ? 0 : this._separator.Size);
            }
        }

        #endregion
    }

    /// <summary>
    /// 图形布局大小的位置和布局状态。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CrtLayout12 : IBiff8Structure
    {
        /// <summary>
        /// Read fills this header first. Write skips it when it is null, but Size reads its Size
        /// directly, so the header must be set before Size is used.
        /// </summary>
        private FrtHeader _frtHeader;
        /// <summary>
        /// This is a 32-bit value stored right after the header. It is read and written as a plain
        /// Int32, with no computation behind it.
        /// </summary>
        private Int32 _checkSum;
        /// <summary>
        /// This holds the 4-bit value taken from bits 1 to 4 of the flag word. It must stay between
        /// 0 and 15 so that Write's shift keeps it inside those bits.
        /// </summary>
        private byte _autoLayoutType;
        /// <summary>
        /// The four mode fields are stored on disk as 16-bit integers and cast to CrtLayout12Mode.
        /// An enum cast does not check its value, so any number read from the stream passes through
        /// unchanged and is written back as it was.
        /// </summary>
        private CrtLayout12Mode _xMode;
        private CrtLayout12Mode _yMode;
        private CrtLayout12Mode _widthMode;
        private CrtLayout12Mode _heightMode;
        /// <summary>
        /// The four coordinates are 8-byte doubles, kept in the order x, y, dx, dy. Both Read and
        /// Write use that order.
        /// </summary>
        private double _x;
        private double _y;
        private double _dx;
        private double _dy;

        /// <summary>
        /// 记录基本的 FRT 标题。
        /// </summary>
        public FrtHeader frtHeader
        {
            get
            {
                return this._frtHeader;
            }
            set
            {
                this._frtHeader = value;
            }
        }

        /// <summary>
        /// 记录布局状态和大小的唯一标识符(ID: 32 位整数)。
        /// </summary>
        public Int32 dwCheckSum
        {
            get
            {
                return this._checkSum;
            }
            set
            {
                this._checkSum = value;
            }
        }

        /// <summary>
        /// 指定自动布局的类型。
        /// </summary>
        public byte autolayouttype
        {
            get
            {
                return this._autoLayoutType;
            }
            set
            {
                this._autoLayoutType = value;
            }
        }

        /// <summary>
        /// 指定如何确定 x 字段记录的横坐标。
        /// </summary>
        public CrtLayout12Mode wXMode
        {
            get
            {
                return this._xMode;
            }
            set
            {
                this._xMode = value;
            }
        }

        /// <summary>
        /// 指定如何确定 y 字段记录的纵坐标。
        /// </summary>
        public CrtLayout12Mode wYMode
        {
            get
            {
                return this._yMode;
            }
            set
            {
                this._yMode = value;
            }
        }

        /// <summary>
        /// 指定如何确定 dx 字段。
        /// </summary>
        public CrtLayout12Mode wWidthMode
        {
            get
            {
                return this._widthMode;
            }
            set
            {
                this._widthMode = value;
            }
        }

        /// <summary>
        /// 指定如何确定 dy 字段。
        /// </summary>
        public CrtLayout12Mode wHeightMode
        {
            get
            {
                return this._heightMode;
            }
            set
            {
                this._heightMode = value;
            }
        }

        /// <summary>
        /// 图形布局的横坐标。
        /// </summary>
        public double x
        {
            get
            {
                return this._x;
            }
            set
            {
                this._x = value;
            }
        }

        /// <summary>
        /// 图形布局的纵坐标。
        /// </summary>
        public double y
        {
            get
            {
                return this._y;
            }
            set
            {
                this._y = value;
            }
        }

        /// <summary>
        /// 图形布局的宽度。
        /// </summary>
        public double dx
        {
            get
            {
                return this._dx;
            }
            set
            {
                this._dx = value;
            }
        }

        /// <summary>
        /// 图形布局的高度。
        /// </summary>
        public double dy
        {
            get
            {
                return this._dy;
            }
            set
            {
                this._dy = value;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._frtHeader = new FrtHeader();
            this._frtHeader.Read(reader);

            this._checkSum = reader.ReadInt32();

            // The mask 0x1E keeps bits 1 to 4. For example, num = 0x0006 gives (0x06 & 0x1E) >> 1
            // = 3. Bits 5 to 15 are dropped, so Write later writes them as zero.
            Int16 num = reader.ReadInt16();
            byte num2 = (byte)(num & 0x01);
            this._autoLayoutType = (byte)((num & 0x1E) >> 1);

            // The modes must be read in the order x, y, width, height, which is the same order
            // Write uses. Swapping two of them would attach each mode to the wrong coordinate.
            this._xMode = (CrtLayout12Mode)reader.ReadInt16();
            this._yMode = (CrtLayout12Mode)reader.ReadInt16();
            this._widthMode = (CrtLayout12Mode)reader.ReadInt16();
            this._heightMode = (CrtLayout12Mode)reader.ReadInt16();

            // Each ReadDouble consumes 8 bytes, so these four reads account for 32 of the 48 body
            // bytes.
            this._x = reader.ReadDouble();
            this._y = reader.ReadDouble();
            this._dx = reader.ReadDouble();
            this._dy = reader.ReadDouble();

            // The trailing 2-byte field is consumed only to move the reader past the end of the
            // record. Its value is thrown away.
            Int16 reserved = reader.ReadInt16();
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            if (this._frtHeader != null)
            {
                this._frtHeader.Write(writer);
            }
            // The checksum is written back exactly as it was read or set.
            writer.Write(this._checkSum);

            // Only autoLayoutType is packed into the flag word, so bit 0 and every bit above 4 are
            // written as zero. For example, autoLayoutType 3 gives 0x0006.
            int num = 0;
            num |= this._autoLayoutType << 1;
            writer.Write((Int16)num);

            writer.Write((Int16)this._xMode);
            writer.Write((Int16)this._yMode);
            writer.Write((Int16)this._widthMode);
            writer.Write((Int16)this._heightMode);

            writer.Write(this._x);
            writer.Write(this._y);
            writer.Write(this._dx);
            writer.Write(this._dy);

            // A zero goes into the trailing 2-byte field so that the body always has 48 bytes.
            writer.Write((Int16)0);
        }

        #region IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.CRTLAYOUT12;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The body adds up as 4 (checksum) + 2 (flags) + 4 × 2 (modes) + 4 × 8 (doubles) +
                // 2 (trailing field) = 48 bytes, plus the header size.
                return this._frtHeader.Size + 4 + 2 + 2 + 2 + 2 + 2 + 8 + 8 + 8 + 8 + 2;
            }
        }

        #endregion
    }

    /// <summary>
    /// 表示一个包含富文本的图表对象。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class RichTextStream : IBiff8Structure
    {
        /// <summary>
        /// Read always creates this header. Write skips it when it is null, while Size reads it
        /// directly.
        /// </summary>
        private FrtHeader _frtHeader;
        /// <summary>
        /// This 32-bit value is read and written as it stands, with no computation behind it.
        /// </summary>
        private int _checkSum;
        /// <summary>
        /// This is the byte count stored in front of the data. Read and the Text setter both set it
        /// to the number of bytes in _data, and the Text getter decodes only this many bytes.
        /// </summary>
        private int _length;
        /// <summary>
        /// These are the raw text bytes. They stay null until Read or the Text setter runs.
        /// </summary>
        private Byte[] _data;

        /// <summary>
        /// 记录基本的 FRT 标题。<see cref="FrtHeader"/> 类型。
        /// </summary>
        public FrtHeader frtHeader
        {
            get
            {
                return this._frtHeader;
            }
            set
            {
                this._frtHeader = value;
            }
        }

        /// <summary>
        /// 富文本流记录的唯一标识符。
        /// </summary>
        public Int32 dwCheckSum
        {
            get
            {
                return this._checkSum;
            }
            set
            {
                this._checkSum = value;
            }
        }

        /// <summary>
        /// 流的文本。
        /// </summary>
        public string Text
        {
            // The getter picks a decoding by scanning the bytes. If every byte is 127 or lower,
            // the bytes are decoded as ASCII, one byte per character. If any byte is above 127,
            // the whole buffer is decoded as UTF-16 little-endian, two bytes per character.
            get
            {
                // The getter returns null when neither Read nor the Text setter has run.
                if (this._data == null)
                {
                    return null;
                }
                bool unicode = false;
                //check if there is any non ascii chars
                for (int i = 0; i < this._data.Length; i++)
                {
                    // A single byte above 127 anywhere in the buffer is enough to switch the whole
                    // buffer to UTF-16, so the scan stops at the first one it finds.
                    if (this._data[i] > 127)
                    {
                        unicode = true;
                        break;
                    }
                }
                char[] o;
                if (unicode)
                {
                    // With Encoding.Unicode, each pair of bytes forms one character, with the low
                    // byte first, so a buffer of 2n bytes yields n characters.
                    o = Encoding.Unicode.GetChars(this._data, 0, this._length);
                }
                else
                {
                    // In the ASCII branch, each byte becomes one character. For example, the bytes
                    // 0x48 0x69 decode to "Hi".
                    o = Encoding.ASCII.GetChars(this._data, 0, this._length);
                }
                return new string(o);
            }
            set
            {
                // The setter always encodes as ASCII, one byte per character. The default ASCII
                // encoder turns characters above 127 into '?'. Passing null makes GetBytes throw
                // ArgumentNullException.
                this._data = Encoding.ASCII.GetBytes(value);
                // Setting the length together with the data keeps the length prefix written by
                // Write equal to the number of data bytes.
                this._length = this._data.Length;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            // Fields are read in the order header, checksum, length, data. The length has to come
            // before the data because it tells ReadBytes how many bytes to take.
            this._frtHeader = new FrtHeader();
            this._frtHeader.Read(reader);
            this._checkSum = reader.ReadInt32();
            this._length = reader.ReadInt32();
            this._data = reader.ReadBytes(this._length);
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            if (this._frtHeader != null)
            {
                this._frtHeader.Write(writer);
            }
            // Write mirrors Read: the checksum, then the 4-byte length prefix, then the data.
            writer.Write(this._checkSum);
            writer.Write(this._length);
            // The whole array is written, so the number of bytes written equals _data.Length,
            // which is what Size counts.
            writer.Write(this._data);
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.RICHTEXTSTREAM;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // Size is the header plus 4 for the checksum, 4 for the length and the data bytes.
                // For example, "Hi" set through Text gives the header size + 10. Both the header
                // and the data must be set first.
                return this._frtHeader.Size + 4 + 4 + this._data.Length;
            }
        }

        #endregion
    }

    /// <summary>
    /// 表示特定于图表中文本的属性。 
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class TextPropsStream : IBiff8Structure
    {
        /// <summary>
        /// Read always creates and fills this header. Write skips it when it is null, but Size
        /// reads it directly.
        /// </summary>
        private FrtHeader _frtHeader;
        private int _checkSum;
        /// <summary>
        /// This is the byte count written in front of the data. Read and the Text setter keep it
        /// equal to the length of _data.
        /// </summary>
        private int _length;
        /// <summary>
        /// These are the raw property bytes. They stay null until Read or the Text setter runs.
        /// </summary>
        private Byte[] _data;

        /// <summary>
        /// 记录基本的 FRT 标题。
        /// </summary>
        public FrtHeader frtHeader
        {
            get
            {
                return this._frtHeader;
            }
            set
            {
                this._frtHeader = value;
            }
        }

        /// <summary>
        /// 文本属性记录的唯一标识符。
        /// </summary>
        public Int32 dwCheckSum
        {
            get
            {
                return this._checkSum;
            }
            set
            {
                this._checkSum = value;
            }
        }

        /// <summary>
        /// 当前实例的文本。
        /// </summary>
        public string Text
        {
            // The getter uses the same rule as above: ASCII when every byte is 127 or lower, and
            // UTF-16 little-endian for the whole buffer as soon as one byte is above 127.
            get
            {
                if (this._data == null)
                {
                    return null;
                }
                bool unicode = false;
                //check if there is any non ascii chars
                for (int i = 0; i < this._data.Length; i++)
                {
                    // The first byte above 127 settles the choice, so the loop stops there.
                    if (this._data[i] > 127)
                    {
                        unicode = true;
                        break;
                    }
                }
                char[] o;
                if (unicode)
                {
                    // In this branch, each two-byte pair, low byte first, becomes one character.
                    o = Encoding.Unicode.GetChars(this._data, 0, this._length);
                }
                else
                {
                    o = Encoding.ASCII.GetChars(this._data, 0, this._length);
                }
                return new string(o);
            }
            set
            {
                // Setting Text encodes as ASCII and sets the length together with the data. A null
                // value throws from GetBytes.
                this._data = Encoding.ASCII.GetBytes(value);
                this._length = this._data.Length;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._frtHeader = new FrtHeader();
            this._frtHeader.Read(reader);
            // The checksum comes before the length, and the length comes before the bytes it
            // counts.
            this._checkSum = reader.ReadInt32();
            this._length = reader.ReadInt32();
            this._data = reader.ReadBytes(this._length);
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            if (this._frtHeader != null)
            {
                this._frtHeader.Write(writer);
            }
            // Write emits the checksum, the length and then the data, the same order Read uses.
            writer.Write(this._checkSum);
            writer.Write(this._length);
            writer.Write(this._data);
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.TEXTPROPSSTREAM;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // Size is the header plus 8 bytes for the checksum and length, plus the data
                // length. It needs both the header and the data to be set.
                return this._frtHeader.Size + 4 + 4 + this._data.Length;
            }
        }

        #endregion
    }

    /// <summary>
    /// 表示特定于图表的属性。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class ShtProps : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// The five flag fields come from bits 0 to 4 of the first 16-bit word and hold 0 or 1.
        /// Write ORs them in without a mask, so they must stay at 0 or 1.
        /// </summary>
        private byte _manSerAlloc;
        private byte _plotVisOnly;
        private byte _notSizeWith;
        private byte _manPlotArea;
        private byte _alwaysAutoPlotArea;
        /// <summary>
        /// This single byte follows the flag word. A fourth byte follows it in the stream; it is
        /// read and discarded, and written as zero.
        /// </summary>
        private byte _blankMode;

        /// <summary>
        /// 指定系列是否由用户手动分配。
        /// </summary>
        public byte fManSerAlloc
        {
            get
            {
                return this._manSerAlloc;
            }
            set
            {
                this._manSerAlloc = value;
            }
        }

        /// <summary>
        /// 指定是否只绘制可见单元格中的数据。
        /// </summary>
        public byte fPlotVisOnly
        {
            get
            {
                return this._plotVisOnly;
            }
            set
            {
                this._plotVisOnly = value;
            }
        }

        /// <summary>
        /// 指定图表是否不随窗口调整大小。
        /// </summary>
        public byte fNotSizeWith
        {
            get
            {
                return this._notSizeWith;
            }
            set
            {
                this._notSizeWith = value;
            }
        }

        /// <summary>
        /// 指定绘图区的位置是否由用户指定。
        /// </summary>
        public byte fManPlotArea
        {
            get
            {
                return this._manPlotArea;
            }
            set
            {
                this._manPlotArea = value;
            }
        }

        /// <summary>
        /// 指定绘图区是否总是自动布局。
        /// </summary>
        public byte fAlwaysAutoPlotArea
        {
            get
            {
                return this._alwaysAutoPlotArea;
            }
            set
            {
                this._alwaysAutoPlotArea = value;
            }
        }

        /// <summary>
        /// 指定如何绘制空单元格。
        /// </summary>
        public byte mdBlank
        {
            get
            {
                return this._blankMode;
            }
            set
            {
                this._blankMode = value;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            // For example, num = 0x0012 gives plotVisOnly 1 and alwaysAutoPlotArea 1, with the
            // other three flags 0. Bits 5 to 15 are dropped.
            short num = reader.ReadInt16();
            this._manSerAlloc = (byte)(num & 0x01);
            this._plotVisOnly = (byte)((num & 0x02) >> 1);
            this._notSizeWith = (byte)((num & 0x04) >> 2);
            this._manPlotArea = (byte)((num & 0x08) >> 3);
            this._alwaysAutoPlotArea = (byte)((num & 0x10) >> 4);

            // The blank mode is a single byte, not a 16-bit word, so it takes up only the third
            // byte of the record.
            this._blankMode = reader.ReadByte();

            // Consuming the fourth byte leaves the reader at the end of the 4-byte record that
            // Size reports.
            reader.ReadByte(); //undocumented byte? 
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            // Flags are packed back into bits 0 to 4. For example, plotVisOnly 1 and
            // alwaysAutoPlotArea 1 give 0x0012.
            int num = 0;
            num |= this._manSerAlloc;
            num |= this._plotVisOnly << 1;
            num |= this._notSizeWith << 2;
            num |= this._manPlotArea << 3;
            num |= this._alwaysAutoPlotArea << 4;
            writer.Write((Int16)num);

            // Writing the byte-typed field emits exactly one byte.
            writer.Write(this._blankMode);

            writer.Write((byte)0); //undocumented byte? 
        }

        /// <summary>
        /// 根据指定的偏移从缓冲区读取记录。
        /// </summary>
        /// <param name="buffer">包含记录的缓冲区。</param>
        /// <param name="offset">开始读取的偏移值。</param>
        /// <returns>返回读取后的偏移量。</returns>
        public int Read(byte[] buffer, int offset)
        {
            // The two bytes are combined little-endian, low byte first, and offset moves forward
            // by 2. For example, the bytes 0x12 and 0x00 give num = 0x0012.
            short num = (short)(buffer[offset++] | (buffer[offset++] << 8));
            this._manSerAlloc = (byte)(num & 0x01);
            this._plotVisOnly = (byte)((num & 0x02) >> 1);
            this._notSizeWith = (byte)((num & 0x04) >> 2);
            this._manPlotArea = (byte)((num & 0x08) >> 3);
            // The shift operator binds more tightly than &, so 1 << 4 is 16, the same mask 0x10
            // that the stream version uses.
            this._alwaysAutoPlotArea = (byte)((num & 1 << 4) >> 4);

            // The blank mode is read at the current offset without moving forward. Adding 2 then
            // steps over it and over the extra byte, so a record starting at offset 0 returns 4,
            // which matches Size.
            this._blankMode = buffer[offset];
            offset += 2; // undocumented 1 extra byte
            return offset;
        }

        /// <summary>
        /// 将记录写入缓冲区。
        /// </summary>
        /// <param name="buffer">要写入的缓冲区。</param>
        /// <param name="offset">开始写入的偏移值。</param>
        /// <returns>返回写入后的偏移量。</returns>
        public int Write(byte[] buffer, int offset)
        {
            // Writing to a byte array is not supported for this record. Only the BinaryWriter path
            // can serialize it.
            throw new NotSupportedException();
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.SHTPROPS;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The record is always 4 bytes: 2 for the flags, 1 for the blank mode and 1 extra
                // byte.
                return 4;
            }
        }

        #endregion
    }

    /// <summary>
    /// 可选的。表示数据标签扩展记录。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class DataLabExt : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// The header is the record's only content, so Read, Write and Size all delegate to it.
        /// </summary>
        private FrtHeader _frtHeader;

        /// <summary>
        /// 记录基本的 FRT 标题。
        /// </summary>
        public FrtHeader frtHeader
        {
            get
            {
                return this._frtHeader;
            }
            set
            {
                this._frtHeader = value;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            // A new header is created on every Read, replacing any header that was set before.
            this._frtHeader = new FrtHeader();
            this._frtHeader.Read(reader);
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            // With a null header, this Write emits nothing at all.
            if (this._frtHeader != null)
            {
                this._frtHeader.Write(writer);
            }
        }

        /// <summary>
        /// 根据指定的偏移从缓冲区读取记录。
        /// </summary>
        /// <param name="buffer">包含记录的缓冲区。</param>
        /// <param name="offset">开始读取的偏移值。</param>
        /// <returns>返回读取后的偏移量。</returns>
        public int Read(byte[] buffer, int offset)
        {
            // The buffer version also creates a fresh header and returns whatever offset the
            // header's own Read returns, so the caller moves forward by exactly the header's
            // length.
            this._frtHeader = new FrtHeader();
            return this._frtHeader.Read(buffer, offset);
        }

        /// <summary>
        /// 将记录写入缓冲区。
        /// </summary>
        /// <param name="buffer">要写入的缓冲区。</param>
        /// <param name="offset">开始写入的偏移值。</param>
        /// <returns>返回写入后的偏移量。</returns>
        public int Write(byte[] buffer, int offset)
        {
            // Byte-array writing always throws here.
            throw new NotSupportedException();
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 获取记录标识符。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.DATALABEXT;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // Size is exactly the header size, so the header must be set before Size is used.
                return this._frtHeader.Size;
            }
        }

        #endregion
    }

    /// <summary>
    /// 表示后续文本属性所适用的默认对象。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class DefaultText : IBiff8Structure
    {
        /// <summary>
        /// This is a 16-bit unsigned identifier and the record's only field. It is read and written
        /// as 2 bytes.
        /// </summary>
        private UInt16 _id;

        /// <summary>
        /// 数字标识符。
        /// </summary>
        public UInt16 id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._id = reader.ReadUInt16();
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(this._id);
        }

        #region IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.DEFAULTTEXT;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The record is a fixed 2 bytes, one UInt16.
                return 2;
            }
        }

        #endregion
    }

    /// <summary>
    /// 必填。指定图表使用的轴组的数量。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class AxesUsed : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// This is a signed 16-bit count. It is read and written without checking its value.
        /// </summary>
        private Int16 _axesCount;

        /// <summary>
        /// 指定轴组中的轴的数量。
        /// 值为 1 表示主要的轴线组。
        /// 值为 2 表示主要的轴线组和次要的轴线组。
        /// </summary>
        public Int16 cAxes
        {
            get
            {
                return this._axesCount;
            }
            set
            {
                this._axesCount = value;
            }
        }

        #region IStructure 接口

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            // Read takes the count as stored, so values other than 1 or 2 are accepted.
            this._axesCount = reader.ReadInt16();
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(this._axesCount);
        }

        #endregion

        #region IStructureOptimized 接口

        /// <summary>
        /// 根据指定的偏移从缓冲区读取记录。
        /// </summary>
        /// <param name="buffer">包含记录的缓冲区。</param>
        /// <param name="offset">开始读取的偏移值。</param>
        /// <returns>返回读取后的偏移量。</returns>
        public int Read(byte[] buffer, int offset)
        {
            // The value is built little-endian from two bytes. For example, the bytes 0x02 and
            // 0x00 at offset 5 give 2, and the method returns 7.
            this._axesCount = (short)(buffer[offset++] | (buffer[offset++] << 8));
            return offset;
        }

        /// <summary>
        /// 将记录写入缓冲区。
        /// </summary>
        /// <param name="buffer">要写入的缓冲区。</param>
        /// <param name="offset">开始写入的偏移值。</param>
        /// <returns>返回写入后的偏移量。</returns>
        public int Write(byte[] buffer, int offset)
        {
            // Byte-array writing always throws for this record.
            throw new NotSupportedException();
        }

        #endregion

        #region IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.AXESUSED;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The record is a fixed 2 bytes.
                return 2;
            }
        }

        #endregion
    }

    /// <summary>
    /// 必填。指定在一个 Chart Group Record(用来定义单一类型的多坐标图表) 中，此轴集与其他轴集之间的关系。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class AxisParent : IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// This holds the 16-bit value at the start of the record.
        /// </summary>
        private Int16 _axisIndex;
        /// <summary>
        /// The rectangle fields can only be set, and only from inside the assembly. Read skips
        /// their 16 bytes, so after Read they keep whatever values they had before (zero on a new
        /// object). Write emits them after iax.
        /// </summary>
        private Int32 _x;
        private Int32 _y;
        private Int32 _width;
        private Int32 _height;

        /// <summary>
        /// 指定是主轴还是次轴。
        /// </summary>
        public Int16 iax
        {
            get
            {
                return this._axisIndex;
            }
            set
            {
                this._axisIndex = value;
            }
        }

        /// <summary>
        /// 轴区域的 x 坐标。
        /// </summary>
        internal Int32 X
        {
            set
            {
                this._x = value;
            }
        }

        /// <summary>
        /// 轴区域的 y 坐标。
        /// </summary>
        internal Int32 Y
        {
            set
            {
                this._y = value;
            }
        }

        /// <summary>
        /// 轴区域的宽度。
        /// </summary>
        internal Int32 Width
        {
            set
            {
                this._width = value;
            }
        }

        /// <summary>
        /// 轴区域的高度。
        /// </summary>
        internal Int32 Height
        {
            set
            {
                this._height = value;
            }
        }

        #region IStructure 接口

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._axisIndex = reader.ReadInt16();
            // Skipping 16 bytes steps over the four 32-bit rectangle values without storing them.
            reader.ReadBytes(16);
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            // Write emits iax and then X, Y, Width and Height, 2 + 4 × 4 = 18 bytes, which matches
            // Size.
            writer.Write(this._axisIndex);
            writer.Write(this._x);
            writer.Write(this._y);
            writer.Write(this._width);
            writer.Write(this._height);
        }

        #endregion

        #region IStructureOptimized 接口

        /// <summary>
        /// 根据指定的偏移从缓冲区读取记录。
        /// </summary>
        /// <param name="buffer">包含记录的缓冲区。</param>
        /// <param name="offset">开始读取的偏移值。</param>
        /// <returns>返回读取后的偏移量。</returns>
        public int Read(byte[] buffer, int offset)
        {
            // Only the first increment goes inside the expression, so offset then points at the
            // second byte of iax. Adding 17 covers that byte plus the 16 skipped bytes. For
            // example, offset 10 reads bytes 10 and 11 and returns 28, which is 10 + 18.
            this._axisIndex = (short)(buffer[offset++] | (buffer[offset] << 8));
            offset += 17;
            return offset;
        }

        /// <summary>
        /// 将记录写入缓冲区。
        /// </summary>
        /// <param name="buffer">要写入的缓冲区。</param>
        /// <param name="offset">开始写入的偏移值。</param>
        /// <returns>返回写入后的偏移量。</returns>
        public int Write(byte[] buffer, int offset)
        {
            // Byte-array writing always throws for this record.
            throw new NotSupportedException();
        }

        #endregion

        #region IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.AXISPARENT;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // 2 bytes for iax plus 16 for the four rectangle values.
                return 18;
            }
        }

        #endregion
    }

    /// <summary>
    /// 必填。指定轴定义记录之后存在的轴的类型。
    /// 此记录使应用程序确认必要的记录出现在流中。 
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Axis : IBiff8Structure
    {
        /// <summary>
        /// This 16-bit type value is followed in the stream by 16 bytes that are read and
        /// discarded, and written as zero.
        /// </summary>
        private Int16 _axisType;

        /// <summary>
        /// 轴定义记录之后存在的轴的类型。
        /// </summary>
        public Int16 wType
        {
            get
            {
                return this._axisType;
            }
            set
            {
                this._axisType = value;
            }
        }

        #region IStructure 接口

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            // The four Int32 reads after wType consume 16 bytes in total, leaving the reader at
            // the end of the 18-byte record.
            this._axisType = reader.ReadInt16(); //wType
            int unused = reader.ReadInt32(); //unused
            int unused2 = reader.ReadInt32(); //unused
            int unused3 = reader.ReadInt32(); //unused
            int unused4 = reader.ReadInt32(); //unused
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            // Write emits wType and then four zero Int32 values, giving the same 18 bytes that
            // Read consumes.
            writer.Write(this._axisType);
            writer.Write(0); //unused
            writer.Write(0); //unused
            writer.Write(0); //unused
            writer.Write(0); //unused
        }

        #endregion

        #region 实现 IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.AXIS;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // 2 bytes for wType plus 16 bytes that are written as zero.
                return 18;
            }
        }

        #endregion
    }

    /// <summary>
    /// 可选的。指定类别组和序列组的详细信息。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CatSerRange : IBiff8Structure
    {
        /// <summary>
        /// The three Int16 fields come first in the stream, in the order catCross, catLabel,
        /// catMark, followed by a flag word.
        /// </summary>
        private Int16 _catCross;
        private Int16 _catLabel;
        private Int16 _catMark;
        private byte _between;
        private byte _maxCross;
        private byte _reverse;

        /// <summary>
        /// 指定了类别组和序列组相交的类别数或序列数。
        /// </summary>
        public Int16 catCross
        {
            get
            {
                return this._catCross;
            }
            set
            {
                this._catCross = value;
            }
        }

        /// <summary>
        /// 指定每个多少个类别标签被显示。
        /// </summary>
        public Int16 catLabel
        {
            get
            {
                return this._catLabel;
            }
            set
            {
                // The setters for catLabel and catMark accept only values from 1 to 31999 and
                // throw ArgumentOutOfRangeException otherwise. Read assigns the fields directly,
                // so values read from a stream are not checked.
                if (value < 1 || value > 31999)
                {
                    throw (new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.CatLabelFieldOutOfRange")));
                }
                this._catLabel = value;
            }
        }

        /// <summary>
        /// 指定每个多少个类别标签或者系列值有一个类别轴标签。
        /// </summary>
        public Int16 catMark
        {
            get
            {
                return this._catMark;
            }
            set
            {
                // This is the same range check as for catLabel, using the same resource message
                // key.
                if (value < 1 || value > 31999)
                {
                    throw (new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.CatLabelFieldOutOfRange")));
                }
                this._catMark = value;
            }
        }

        /// <summary>
        /// 指定数据类别是否将显示为条形图。
        /// </summary>
        public byte fBetween
        {
            get
            {
                return this._between;
            }
            set
            {
                this._between = value;
            }
        }

        /// <summary>
        /// 指定类别组是否和最大的类别号码相交。
        /// 如果没有最大类号，那么该轴与最大的类别轴的另一端相交。
        /// </summary>
        public byte fMaxCross
        {
            get
            {
                return this._maxCross;
            }
            set
            {
                this._maxCross = value;
            }
        }

        /// <summary>
        /// 指定系列是否以非正常排序顺序被绘制。
        /// </summary>
        public byte fReverse
        {
            get
            {
                return this._reverse;
            }
            set
            {
                this._reverse = value;
            }
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            // The three 16-bit values are read in the same order Write uses.
            this._catCross = reader.ReadInt16();
            this._catLabel = reader.ReadInt16();
            this._catMark = reader.ReadInt16();

            // Only bits 0 to 2 of the flag word are used. For example, num = 0x0005 gives between
            // 1, maxCross 0 and reverse 1.
            Int16 num = reader.ReadInt16();
            this._between = (byte)(num & 0x01);
            this._maxCross = (byte)((num & 0x02) >> 1);
            this._reverse = (byte)((num & 0x04) >> 2);
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(this._catCross);
            writer.Write(this._catLabel);
            writer.Write(this._catMark);
            // The three flags are packed back into bits 0 to 2. Each must be 0 or 1 so that it
            // does not spill into the next bit.
            int num = 0;
            num |= this._between;
            num |= this._maxCross << 1;
            num |= this._reverse << 2;
            writer.Write((Int16)num);
        }

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.CATSERRANGE;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The record is four 16-bit words: three values plus the flag word.
                return 8;
            }
        }

        #endregion
    }

    /// <summary>
    /// 可选的。表示一个记录，它指定了即将在分类轴上被显示的扩展项目。  
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class AxcExt : IBiff8Structure
    {
        /// <summary>
        /// Eight 16-bit values come first in the stream, in the order catMin, catMax, catMajor,
        /// duMajor, catMinor, duMinor, duBase, catCrossDate, followed by one 16-bit flag word.
        /// </summary>
        private UInt16 _catMin;
        private UInt16 _catMax;
        private UInt16 _catMajor;
        private DateUnit _majorUnit;
        private UInt16 _catMinor;
        private DateUnit _minorUnit;
        private DateUnit _baseUnit;
        private UInt16 _catCrossDate;
        private byte _autoMin;
        private byte _autoMax;
        private byte _autoMajor;
        private byte _autoMinor;
        private byte _dateAxis;
        private byte _autoBase;
        private byte _autoCross;
        /// <summary>
        /// The eight flags come from bits 0 to 7 of the flag word and hold 0 or 1. Bits 8 to 15 are
        /// ignored on Read and written as zero.
        /// </summary>
        private byte _autoDate;

        /// <summary>
        /// 范围内最小分类。
        /// </summary>
        public UInt16 catMin
        {
            get
            {
                return this._catMin;
            }
            set
            {
                this._catMin = value;
            }
        }

        /// <summary>
        /// 范围内最大分类。
        /// </summary>
        public UInt16 catMax
        {
            get
            {
                return this._catMax;
            }
            set
            {
                this._catMax = value;
            }
        }

        /// <summary>
        /// 主要分类间隔。
        /// </summary>
        public UInt16 catMajor
        {
            get
            {
                return this._catMajor;
            }
            set
            {
                this._catMajor = value;
            }
        }

        /// <summary>
        /// 主要的时间范围。
        /// </summary>
        public DateUnit duMajor
        {
            get
            {
                return this._majorUnit;
            }
            set
            {
                this._majorUnit = value;
            }
        }

        /// <summary>
        /// 次要分类间隔。
        /// </summary>
        public UInt16 catMinor
        {
            get
            {
                return this._catMinor;
            }
            set
            {
                this._catMinor = value;
            }
        }

        /// <summary>
        /// 次要的时间范围。
        /// </summary>
        public DateUnit duMinor
        {
            get
            {
                return this._minorUnit;
            }
            set
            {
                this._minorUnit = value;
            }
        }

        /// <summary>
        /// 指示时间范围。
        /// </summary>
        public DateUnit duBase
        {
            get
            {
                return this._baseUnit;
            }
            set
            {
                this._baseUnit = value;
            }
        }

        /// <summary>
        /// 交叉点的范围。
        /// </summary>
        public UInt16 catCrossDate
        {
            get
            {
                return this._catCrossDate;
            }
            set
            {
                this._catCrossDate = value;
            }
        }

        /// <summary>
        /// 自动计算最小值。
        /// </summary>
        public byte fAutoMin
        {
            get
            {
                return this._autoMin;
            }
            set
            {
                this._autoMin = value;
            }
        }

        /// <summary>
        /// 自动计算最大值。
        /// </summary>
        public byte fAutoMax
        {
            get
            {
                return this._autoMax;
            }
            set
            {
                this._autoMax = value;
            }
        }

        /// <summary>
        /// 自动计算主要的计量单位。
        /// </summary>
        public byte fAutoMajor
        {
            get
            {
                return this._autoMajor;
            }
            set
            {
                this._autoMajor = value;
            }
        }

        /// <summary>
        /// 自动计算次要的计量单位。
        /// </summary>
        public byte fAutoMinor
        {
            get
            {
                return this._autoMinor;
            }
            set
            {
                this._autoMinor = value;
            }
        }

        /// <summary>
        /// 自动检测时间值。
        /// </summary>
        public byte fDateAxis
        {
            get
            {
                return this._dateAxis;
            }
            set
            {
                this._dateAxis = value;
            }
        }

        /// <summary>
        /// 自动计算基本计量单位(天或月)。
        /// </summary>
        public byte fAutoBase
        {
            get
            {
                return this._autoBase;
            }
            set
            {
                this._autoBase = value;
            }
        }

        /// <summary>
        /// 自动计算交叉点的日期。
        /// </summary>
        public byte fAutoCross
        {
            get
            {
                return this._autoCross;
            }
            set
            {
                this._autoCross = value;
            }
        }

        /// <summary>
        /// 自动计算日期范围。
        /// </summary>
        public byte fAutoDate
        {
            get
            {
                return this._autoDate;
            }
            set
            {
                this._autoDate = value;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._catMin = reader.ReadUInt16();
            this._catMax = reader.ReadUInt16();
            this._catMajor = reader.ReadUInt16();
            // The unit is read as an unsigned 16-bit value and cast through short to DateUnit. The
            // enum cast does not check the value, so unknown numbers pass through and are written
            // back unchanged.
            this._majorUnit = (DateUnit)(short)reader.ReadUInt16();
            this._catMinor = reader.ReadUInt16();
            this._minorUnit = (DateUnit)(short)reader.ReadUInt16();
            this._baseUnit = (DateUnit)(short)reader.ReadUInt16();
            this._catCrossDate = reader.ReadUInt16();
            // For example, grbit = 0x0011 gives autoMin 1 and dateAxis 1, with every other flag 0.
            Int16 grbit = reader.ReadInt16();
            this._autoMin = (byte)(grbit & 1);
            this._autoMax = (byte)((grbit & 2) >> 1);
            this._autoMajor = (byte)((grbit & 4) >> 2);
            this._autoMinor = (byte)((grbit & 8) >> 3);
            this._dateAxis = (byte)((grbit & 16) >> 4);
            this._autoBase = (byte)((grbit & 32) >> 5);
            this._autoCross = (byte)((grbit & 64) >> 6);
            this._autoDate = (byte)((grbit & 128) >> 7);
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(this._catMin);
            writer.Write(this._catMax);
            writer.Write(this._catMajor);
            writer.Write((Int16)this._majorUnit);
            writer.Write(this._catMinor);
            writer.Write((Int16)this._minorUnit);
            writer.Write((Int16)this._baseUnit);
            writer.Write(this._catCrossDate);
            // Flags are packed into bits 0 to 7 in the same order Read unpacks them. For example,
            // autoMin 1 and dateAxis 1 give 0x0011.
            int num = this._autoMin | this._autoMax << 1 | this._autoMajor << 2 | this._autoMinor << 3 | this._dateAxis << 4 | this._autoBase << 5 | this._autoCross << 6 | this._autoDate << 7;
            writer.Write((Int16)num);
        }

        #region IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.AXCEXT;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The record is nine 16-bit words, 9 × 2 = 18 bytes.
                return 18;
            }
        }

        #endregion
    }

    /// <summary>
    /// 可选的。指定一个自定义标签。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CatLab : IBiff8Structure
    {
        /// <summary>
        /// Read always reads this header from the stream. Write emits it only when it is not null,
        /// but Size reads it directly, so it must be set before Size is used.
        /// </summary>
        private FrtHeaderOld _frtHeaderOld;
        private UInt16 _offset;
        private UInt16 _labelType;
        private byte _autoCatLabelReal;

        /// <summary>
        /// 一种能提供一系列向后兼容性的文件格式以及作为可扩展性的共用报头。
        /// 这个字段是可选的。它的存在反映在 BiffRec.CATLAB 的头的大小。
        /// </summary>
        public FrtHeaderOld frtHeaderOld
        {
            get
            {
                return this._frtHeaderOld;
            }
            set
            {
                this._frtHeaderOld = value;
            }
        }

        /// <summary>
        /// 类别标签从分类轴得到的偏移量。必须大于或等于0，并且小于或等于1000。
        /// </summary>
        public UInt16 wOffset
        {
            get
            {
                return this._offset;
            }
            set
            {
                // Because the value is unsigned, only values above 1000 can reach the throw.
                // Anything from 0 to 1000 is stored.
                if (value < 0 || value > 1000)
                {
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.WOffsetOutOfRange"));
                }
                this._offset = value;
            }
        }

        /// <summary>
        /// 类别标签文本的对齐方式。
        /// </summary>
        public UInt16 LabelType
        {
            get
            {
                return this._labelType;
            }
            set
            {
                this._labelType = value;
            }
        }

        /// <summary>
        /// 指示该类别标签显示的是分类还是文本。
        /// </summary>
        public byte cAutoCatLabelReal
        {
            get
            {
                return this._autoCatLabelReal;
            }
            set
            {
                this._autoCatLabelReal = value;
            }
        }

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._frtHeaderOld = new FrtHeaderOld();
            this._frtHeaderOld.Read(reader);
            // Read assigns the offset directly, so the 0 to 1000 limit in the setter is not
            // applied to values read from a stream.
            this._offset = reader.ReadUInt16();
            this._labelType = reader.ReadUInt16();

            // Only bit 0 of this 16-bit word is kept. The remaining bits are dropped, and Write
            // writes them as zero.
            Int16 num = reader.ReadInt16();
            this._autoCatLabelReal = (byte)(num & 0x01);
            // The trailing 2-byte field is consumed so that the reader ends past the record. Its
            // value is thrown away.
            Int16 reserved = reader.ReadInt16();
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            if (this._frtHeaderOld != null)
            {
                this._frtHeaderOld.Write(writer);
            }
            writer.Write(this._offset);
            writer.Write(this._labelType);
            // The flag is written as a full 16-bit word. It stays in bit 0 only while the value is
            // 0 or 1.
            writer.Write((Int16)this._autoCatLabelReal);
            writer.Write((Int16)0); //Reserved
        }

        #region IStructure 接口

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.CATLAB;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // Size is the header plus four 16-bit words: offset, label type, flag word and the
                // trailing field.
                return this._frtHeaderOld.Size + 2 + 2 + 2 + 2;
            }
        }

        #endregion
    }

    /// <summary>
    /// 多个分布在较宽范围格式的引用记录。通常， Format 记录被数字对象所引用。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class IFmtRecord : IBiff8Structure
    {
        /// <summary>
        /// This is a 16-bit unsigned format index and the record's only field. It is read and
        /// written as 2 bytes.
        /// </summary>
        private UInt16 _formatIndex;

        /// <summary>
        /// 格式索引号。
        /// </summary>
        public UInt16 ifmt
        {
            get
            {
                return this._formatIndex;
            }
            set
            {
                this._formatIndex = value;
            }
        }

        #region IStructure 接口

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._formatIndex = reader.ReadUInt16();
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(this._formatIndex);
        }

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.IFMTRECORD;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The record is a fixed 2 bytes.
                return 2;
            }
        }

        #endregion
    }

    /// <summary>
    /// 可选的。表示图表上的刻度线和标签的格式。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Tick : IBiff8Structure
    {
        /// <summary>
        /// The first four fields are one byte each and are read in declaration order, before the
        /// color.
        /// </summary>
        private byte _majorTick;
        private byte _minorTick;
        private byte _labelPosition;
        private byte _backgroundMode;
        /// <summary>
        /// Read always creates this color. Write skips it when it is null, but Size reads its Size
        /// directly, so it must be set before Size is used.
        /// </summary>
        private LongRGB _rgb;
        private byte _autoColor;
        private byte _autoMode;
        /// <summary>
        /// Rotation holds 3 bits, bits 2 to 4 of the flag word, so it ranges from 0 to 7.
        /// readingOrder holds bits 14 and 15, so it ranges from 0 to 3.
        /// </summary>
        private byte _rotation;
        private byte _autoRotation;
        private byte _readingOrder;
        /// <summary>
        /// This is a palette index rather than a color value. The icvTextColor property converts
        /// between the index and a Color.
        /// </summary>
        private short _textColorIndex;
        private UInt16 _textRotation;

        /// <summary>
        /// 指定如何绘制主要分隔线。
        /// </summary>
        public byte tktMajor
        {
            get
            {
                return this._majorTick;
            }
            set
            {
                this._majorTick = value;
            }
        }

        /// <summary>
        /// 指定如何绘制次要分隔线。
        /// </summary>
        public byte tktMinor
        {
            get
            {
                return this._minorTick;
            }
            set
            {
                this._minorTick = value;
            }
        }

        /// <summary>
        /// 指定标签的位置。
        /// </summary>
        public byte tlt
        {
            get
            {
                return this._labelPosition;
            }
            set
            {
                this._labelPosition = value;
            }
        }

        /// <summary>
        /// 指定如何绘制文本的背景。
        /// </summary>
        public byte wBkgMode
        {
            get
            {
                return this._backgroundMode;
            }
            set
            {
                this._backgroundMode = value;
            }
        }

        /// <summary>
        /// 指定标签文本颜色的红色、绿色和蓝色的组合值。
        /// </summary>
        public LongRGB rgb
        {
            get
            {
                return this._rgb;
            }
            set
            {
                this._rgb = value;
            }
        }

        /// <summary>
        /// 自动指定的标签的前景色。
        /// </summary>
        public byte fAutoCo
        {
            get
            {
                return this._autoColor;
            }
            set
            {
                this._autoColor = value;
            }
        }

        /// <summary>
        /// 自动检测背景模式。
        /// </summary>
        public byte fAutoMode
        {
            get
            {
                return this._autoMode;
            }
            set
            {
                this._autoMode = value;
            }
        }

        /// <summary>
        /// 类别轴标签旋转的角度。该值正被设置在 TextRotation 字段之外。
        /// </summary>
        public byte Rotation
        {
            get
            {
                return this._rotation;
            }
            set
            {
                this._rotation = value;
            }
        }

        /// <summary>
        /// 标签总是旋转它们的文本。
        /// </summary>
        public byte fAutoRot
        {
            get
            {
                return this._autoRotation;
            }
            set
            {
                this._autoRotation = value;
            }
        }

        /// <summary>
        /// 指定标签文本出现在轴上的方向。
        /// </summary>
        public byte iReadingOrder
        {
            get
            {
                return this._readingOrder;
            }
            set
            {
                this._readingOrder = value;
            }
        }

        /// <summary>
        /// 文本颜色。
        /// </summary>
        public Color icvTextColor
        {
            get
            {
                // The stored index is turned into a Color by looking it up in ColorPalette.
                return ColorPalette.GetColor(this._textColorIndex);
            }
            set
            {
                // The setter stores the index that ColorPalette.GetColorIndex returns for the
                // color, narrowed to short.
                this._textColorIndex = (short)ColorPalette.GetColorIndex(value, 78);
            }
        }

        /// <summary>
        /// 标签文本的旋转角度。
        /// </summary>
        public UInt16 TextRotation
        {
            get
            {
                return this._textRotation;
            }
            set
            {
                this._textRotation = value;
            }
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            // Read takes, in order: four single bytes, the color, 16 skipped bytes, the flag word,
            // the color index and the rotation.
            this._majorTick = reader.ReadByte();
            this._minorTick = reader.ReadByte();
            this._labelPosition = reader.ReadByte();
            this._backgroundMode = reader.ReadByte();
            this._rgb = new LongRGB();
            this._rgb.Read(reader);
            // These 16 bytes are read and discarded. Write emits zeros in their place.
            byte[] padding1 = reader.ReadBytes(16); //skip unused bytes
            // For example, num = 0x4025 gives autoColor 1 and autoMode 0. After the shift by 2,
            // num is 0x1009, which gives rotation 1 and autoRotation 1. The next shift by 12
            // leaves 1, so readingOrder is 1.
            Int16 num = reader.ReadInt16();
            this._autoColor = (byte)(num & 0x1);
            this._autoMode = (byte)((num & 0x2) >> 1);
            num >>= 2;
            this._rotation = (byte)(num & 7);
            this._autoRotation = (byte)((num & 8) >> 3);
            // If bit 15 of num is set, num is negative and the right shift copies the sign bit.
            // The mask & 3 still limits readingOrder to 0 to 3.
            num >>= 12;
            this._readingOrder = (byte)(num & 3);
            this._textColorIndex = reader.ReadInt16();
            this._textRotation = reader.ReadUInt16();
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(this._majorTick);
            writer.Write(this._minorTick);
            writer.Write(this._labelPosition);
            writer.Write(this._backgroundMode);
            if (this._rgb != null)
            {
                this._rgb.Write(writer);
            }
            // Each of these writes emits a 4-byte int zero, filling the 16 bytes that Read skips.
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            // This is the reverse of Read. For example, autoColor 1, rotation 1, autoRotation 1
            // and readingOrder 1 pack to 0x4025. Each field must stay within its bit width, or it
            // spills into the next field.
            int num = this._autoColor | this._autoMode << 1 | this._rotation << 2 | this._autoRotation << 5 | this._readingOrder << 14;
            writer.Write((Int16)num);
            writer.Write(this._textColorIndex);
            writer.Write(this._textRotation);
        }

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.TICK;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // Size is 4 single bytes, the color's own size, the 16 skipped bytes and three
                // 16-bit words.
                return 4 + this._rgb.Size + 16 + 2 + 2 + 2;
            }
        }

        #endregion
    }

    /// <summary>
    /// 表示坐标轴线的格式。
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class AxisLine : IBiff8Structure
    {
        /// <summary>
        /// This is a 16-bit identifier and the record's only field. It is read and written without
        /// checking its range.
        /// </summary>
        private Int16 _id;

        /// <summary>
        /// 该轴线的标识符。
        /// 值为0时表示轴线。
        /// 值为1时表示主要的网格线。
        /// 值为2时表示次要的网格线。
        /// 值为3时表示图表表底或地平线。
        /// </summary>
        public Int16 id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        #region 实现 IStructure 接口

        /// <summary>
        /// 从流中读取。
        /// </summary>
        /// <param name="reader">BinaryReader 对象。</param>
        public void Read(BinaryReader reader)
        {
            this._id = reader.ReadInt16();
        }

        /// <summary>
        /// 写入流。
        /// </summary>
        /// <param name="writer">BinaryWriter 对象。</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(this._id);
        }

        /// <summary>
        /// 获取记录类型。
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.AXISLINE;
            }
        }

        /// <summary>
        /// 获取记录所占用的字节数。
        /// </summary>
        public int Size
        {
            get
            {
                // The record is a fixed 2 bytes.
                return 2;
            }
        }

        #endregion
    }
}
