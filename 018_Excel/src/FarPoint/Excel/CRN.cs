using System.IO;
using System.ComponentModel;



namespace FarPoint.Excel
{
    /// <summary>
    /// Represents the external cell cache, the cells stored in a CRN are values that are temporarily used when referring external data
    /// </summary>
    [System.CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class XCT:IBiff8Structure
    {
        private short crnCount;
        /// <summary>
        /// This XCT’s number of CRNs (rows). The minimum value is 0x0000, maximum is 0xFFFF.
        /// </summary>
        public short ccrn
        {
            get { return crnCount; }
            set { crnCount = value; }
        }
        private ushort sheetIndex;
        /// <summary>
        /// Index to a sheet (XTI) or external defined name (EXTERNALNAME) record. If this XCT is a cropped external reference then this member is 0xFFFF. 
        /// If this XCT is internal to the current workbook (WORKBOOK) and otherwise appropriately addressable then this member is 0xFFFE.                        
        /// </summary>
        public ushort itab
        {
            get { return sheetIndex; }
            set { sheetIndex = value; }
        }
        /// <summary>
        /// Reads XCT data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            // Stored as a signed short, so counts above 0x7FFF read back as negative values, while
            // the 16 bits written stay the same.
            ccrn = reader.ReadInt16();
            itab = reader.ReadUInt16();
        }
        /// <summary>
        /// Writes XCT data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(ccrn);
            writer.Write(itab);
        }
        /// <summary>
        /// Gets the record type of XCT.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.XCT; }
        }
        /// <summary>
        /// Gets the size of XCT in Excel file.
        /// </summary>
        public int Size
        {
            // Two bytes hold ccrn and two hold itab.
            get { return 4; }
        }
    }


    /// <summary>
    /// Represents the record for specifying constants in external worksheets.
    /// </summary>
    [System.CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CRN:IBiff8Structure
    {
        private byte lastColumn;
        /// <summary>
        /// Last column where one of the cruns is contained.
        /// </summary>
        public byte colLast
        {
            get { return lastColumn; }
            set { lastColumn = value; }
        }
        private byte firstColumn;
        /// <summary>
        /// First column where one of the cruns is contained.
        /// </summary>
        public byte colFirst
        {
            get { return firstColumn; }
            set { firstColumn = value; }
        }
        private ushort rowIndex;
        /// <summary>
        /// Index of the row where this cruns is contained.
        /// </summary>
        public ushort row
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }
        private SerAr[] cachedValues;
        /// <summary>
        /// List of cached contents for this run of cruns.
        /// The length of the oper is determined from the columns of colFirst and colLast.
        /// </summary>
        public SerAr[] crnOper
        {
            get { return cachedValues; }
            set { cachedValues = value; }
        }
        /// <summary>
        /// Reads CRN data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            // colLast comes before colFirst in the record, and Write keeps the same order.
            colLast = reader.ReadByte();
            colFirst = reader.ReadByte();
            row = reader.ReadUInt16();
            // The value count comes from the column span, counting both ends: colFirst 2 and
            // colLast 5 give 4 values. The bytes widen to int, so a colLast below colFirst gives a
            // negative length and the allocation throws OverflowException.
            crnOper=new SerAr[colLast-colFirst+1];
            for(int i=0;i<crnOper.Length;i++)
            {
                crnOper[i]=new SerAr();
                crnOper[i].Read(reader); 
            }
        }
        /// <summary>
        /// Writes CRN data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(colLast);
            writer.Write(colFirst);
            writer.Write(row);
            // Writes exactly crnOper.Length values. Read derives the count from the columns, so
            // the array length must equal colLast - colFirst + 1 for the record to read back the
            // same way.
            for(int i=0;i<crnOper.Length;i++)
            {
                crnOper[i].Write(writer);
            }
        }
        /// <summary>
        /// Gets the record type of CRN.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.CRN; }
        }
        /// <summary>
        /// Gets the size of CRN in Excel file.
        /// </summary>
        public int Size
        {
            get
            {
                // The 4 bytes cover colLast, colFirst and row. Three numbers, for example, give 4
                // + 3 * 9 = 31 bytes.
                int total = 4;
                for (int i = 0; i < crnOper.Length; i++)
                {
                    total += crnOper[i].Size;
                }
                return total;
            }
        }
    }

    /// <summary>
    /// Represents a serialized array value.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SerAr:IBiff8Structure
    {
        private IBiff8Structure serializedValue;
        private IBiff8Structure serAr
        {
            get { return serializedValue; }
            set { serializedValue = value; }
        }
        /// <summary>
        /// Reads array data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            byte btType = reader.ReadByte();
            if(btType==0)
            {
                serAr=new SerNil();
            }
            else if(btType==1)
            {
                serAr=new SerNum();
            }
            else if(btType==2)
            {
                serAr=new SerStr();
            }
            else if(btType==4)
            {
                serAr=new SerBool();
            }
            else if(btType==0x10)
            {
                serAr=new SerErr();
            }

            // On a new instance, a type byte other than 0, 1, 2, 4 or 0x10 leaves serAr null, and
            // reading stops here with an exception.
            if (serAr == null)
            {
                throw new System.Exception();
            }
            
            // Step back over the type byte just read, because each value class reads and checks
            // its own type byte again. This needs a seekable stream; on one that cannot seek, Seek
            // throws NotSupportedException.
            reader.BaseStream.Seek(-1, SeekOrigin.Current);
            serAr.Read(reader);
        }
        /// <summary>
        /// Writes array data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            // Only an instance that has been read holds a value. A new one has nothing to write
            // and throws.
            if(serAr==null)
            {
                throw new System.Exception();
            }
            serAr.Write(writer);
        }
        /// <summary>
        /// Gets the record type of SerAr.
        /// </summary>
        public BiffRec Type
        {
            // NOTAVAILABLE because these values are not records of their own; they are written
            // inside a CRN.
            get { return BiffRec.NOTAVAILABLE; }
        }
        /// <summary>
        /// Gets the size of SerAr in Excel file.
        /// </summary>
        public int Size
        {
            // Throws NullReferenceException before a value has been read.
            get { return serAr.Size; }
        }
    }

    /// <summary>
    /// Represents an empty cell
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SerNil:IBiff8Structure
    {
        /// <summary>
        /// Reads serialized array data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            byte btType = reader.ReadByte();
            if (btType != 0)
            {
                throw new System.Exception();
            }
            // The 8 bytes after the type byte carry nothing for an empty cell. They are skipped
            // here, and Write emits zeros.
            reader.ReadBytes(8);
        }
        /// <summary>
        /// Writes serialized array data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)0);
            writer.Write(new byte[8]);
        }
        /// <summary>
        /// Gets the record type of SerNil.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }
        /// <summary>
        /// Gets the size of SerNil in Excel file.
        /// </summary>
        public int Size
        {
            // One type byte plus 8 bytes. Every fixed-size value here takes 9 bytes, the same as a
            // number's double.
            get { return 9; }
        }
    }

    /// <summary>
    /// Represents a nummeric cell
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SerNum:IBiff8Structure
    {
        private double number;
        /// <summary>
        /// Nummeric value of the cell.
        /// </summary>
        public double xnum
        {
            get { return number; }
            set { number = value; }
        }
        /// <summary>
        /// Reads nummeric data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            byte btType = reader.ReadByte();
            if (btType != 1)
            {
                throw new System.Exception();
            }
            // BinaryReader reads the double as 8 little-endian bytes.
            xnum = reader.ReadDouble();
        }
        /// <summary>
        /// Writes nummeric data to the Excel file stream
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)0x01);
            writer.Write(xnum);
        }
        /// <summary>
        /// Gets the record type of SerNum
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }
        /// <summary>
        /// Gets the size of SerNum in Excel file.
        /// </summary>
        public int Size
        {
            get { return 9; }
        }

    }

    /// <summary>
    /// Represents a string cell.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SerStr:IBiff8Structure
    {
        private XLUnicodeString text;
        /// <summary>
        /// String value of the cell.
        /// </summary>
        public XLUnicodeString @string
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Reads string data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            byte btType = reader.ReadByte();
            if (btType != 2)
            {
                throw new System.Exception();
            }

            @string=new XLUnicodeString();
            @string.Read(reader);
        }
        /// <summary>
        /// Writes string data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)0x02);
            @string.Write(writer);
        }
        /// <summary>
        /// Gets the record type of SerStr.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }
        /// <summary>
        /// Gets the size of SerStr in Excel file.
        /// </summary>
        public int Size
        {
            // The type byte plus the string, whose size varies with the text.
            get { return 1+@string.Size; }
        }
    }
    /// <summary>
    /// Represents a Boolean value.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SerBool:IBiff8Structure
    {
        private bool flagValue;
        /// <summary>
        /// Logical value of the cell(Boolean).
        /// </summary>
        public bool Flag
        {
            get { return flagValue; }
            set { flagValue = value; }
        }
        /// <summary>
        /// Reads Boolean data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            byte btType = reader.ReadByte();
            if (btType != 4)
            {
                throw new System.Exception();
            }
            byte value = reader.ReadByte();
            // Any nonzero byte reads as true. Write stores true as 1, so other nonzero values do
            // not round-trip.
            Flag = (value != 0);
            // These 7 padding bytes fill the value out to 9 bytes. Their contents are dropped and
            // written back as zeros.
            reader.ReadBytes(7);
        }
        /// <summary>
        /// Writes Boolean data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)0x04);

            byte value = (byte)(Flag ? 1 : 0);
            writer.Write(value);
            writer.Write(new byte[7]);
        }
        /// <summary>
        /// Gets the record type of SerBool.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }
        /// <summary>
        /// Gets the size of SerBool in Excel file.
        /// </summary>
        public int Size
        {
            get { return 9; }
        }
    }

    /// <summary>
    /// Error value of the cell.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SerErr:IBiff8Structure
    {
        private BErr error;
        /// <summary>
        /// Error value of the cell(2.5.280)
        /// </summary>
        public BErr err
        {
            get { return error; }
            set { error = value; }
        }
        /// <summary>
        /// Reads error data from the Excel file stream.
        /// </summary>
        /// <param name="reader">Binary reader to read data</param>
        public void Read(BinaryReader reader)
        {
            byte btType = reader.ReadByte();
            if (btType != 0x10)
            {
                throw new System.Exception();
            }
            // The cast keeps any byte, even one that names no BErr member, and Write stores it
            // unchanged.
            err = (BErr)reader.ReadByte();
            reader.ReadBytes(7);
        }
        /// <summary>
        /// Writes error data to the Excel file stream.
        /// </summary>
        /// <param name="writer">Binary writer to write data</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)0x10);
            writer.Write((byte)err);
            writer.Write(new byte[7]);
        }
        /// <summary>
        /// Gets the record type of SerErr.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }
        /// <summary>
        /// Gets the size of SerErr in Excel file.
        /// </summary>
        public int Size
        {
            get { return 9; }
        }
    }
}
