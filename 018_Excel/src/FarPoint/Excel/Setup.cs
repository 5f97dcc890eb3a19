using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace FarPoint.Excel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Setup : IBiff8Structure
    {
        private Int16 _paperSize; 				// Paper size code
        private Int16 _scale;					// Print scaling factor (percentage)
        private Int16 _pageStart;				// Used in PPAGE field
        private Int16 _fitWidth;					// applies if fUsePage - the number of pages in x direction
        private Int16 _fitHeight;					// applies if fUsePage - the number of pages in y direction
        private Boolean _leftToRight; // f
        private Boolean _isPortrait;				// f
        private Boolean _noPls;					// not used
        private Boolean _noColor;					// f BW print
        private Boolean _draft;					// f BW printing
        private Boolean _notes;					// f
        private Boolean _noOrient;				// f
        private Boolean _usePage;					// f
        private Boolean _endNote;					// f
        private Int16 _iRes;						// The print resolution 
        private Int16 _iVRes;						// The vertical print resolution 
        private double _numHdr;					// Header distance
        private double _numFtr;					// Footer distance
        private Int16 _copies;					// The number of copies 

        #region Public Methods

        /// <summary>
        /// paper size code
        /// </summary>
        public Int16 paperSize
        {
            get { return _paperSize; }
            set { _paperSize = value; }
        }

        /// <summary>
        /// print scaling factor (percentage)
        /// </summary>
        public Int16 scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// used in PPAGE feild
        /// </summary>
        public Int16 pageStart
        {
            get { return _pageStart; }
            set { _pageStart = value; }
        }

        /// <summary>
        /// applies if fUsePage. the number of pages in x dir
        /// </summary>
        public Int16 fitWidth
        {
            get { return _fitWidth; }
            set { _fitWidth = value; }
        }

        /// <summary>
        /// applies if fUsePage. the number of pages in y dir
        /// </summary>
        public Int16 fitHeight
        {
            get { return _fitHeight; }
            set { _fitHeight = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean leftToRight 
        {
            get { return _leftToRight; }
            set { _leftToRight = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean isPortrait
        {
            get { return _isPortrait; }
            set { _isPortrait = value; }
        }

        /// <summary>
        /// not used
        /// </summary>
        public Boolean noPls
        {
            get { return _noPls; }
            set { _noPls = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean noColor
        {
            get { return _noColor; }
            set { _noColor = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean draft
        {
            get { return _draft; }
            set { _draft = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean noOrient
        {
            get { return _noOrient; }
            set { _noOrient = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean usePage
        {
            get { return _usePage; }
            set { _usePage = value; }
        }

        /// <summary>
        /// f
        /// </summary>
        public Boolean endNote
        {
            get { return _endNote; }
            set { _endNote = value; }
        }

        /// <summary>
        /// Print resolution
        /// </summary>
        public Int16 iRes
        {
            get { return _iRes; }
            set { _iRes = value; }
        }

        /// <summary>
        /// vertical print resolution
        /// </summary>
        public Int16 iVRes
        {
            get { return _iVRes; }
            set { _iVRes = value; }
        }

        /// <summary>
        /// header margin
        /// </summary>
        public double numHdr
        {
            get { return _numHdr; }
            set { _numHdr = value; }
        }

        /// <summary>
        /// footer margin
        /// </summary>
        public double numFtr
        {
            get { return _numFtr; }
            set { _numFtr = value; }
        }

        /// <summary>
        /// number of copies
        /// </summary>
        public Int16 copies
        {
            get { return _copies; }
            set { _copies = value; }
        }

        #endregion
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            _paperSize = reader.ReadInt16();
            _scale = reader.ReadInt16();
            _pageStart = reader.ReadInt16();
            _fitWidth = reader.ReadInt16();
            _fitHeight = reader.ReadInt16();
            // Bits 0x1 to 0x80 and 0x200 are mapped. Bit 0x100 and anything above 0x200 have no
            // field and are lost when the record is written back.
            Int16 grbit = reader.ReadInt16();
            _leftToRight = (grbit & 0x1) == 0x1;
            _isPortrait = (grbit & 0x2) == 0x2;
            _noPls = (grbit & 0x4) == 0x4;
            _noColor = (grbit & 0x8) == 0x8;
            _draft = (grbit & 0x10) == 0x10;
            _notes = (grbit & 0x20) == 0x20;
            _noOrient = (grbit & 0x40) == 0x40;
            _usePage = (grbit & 0x80) == 0x80;
            _endNote = (grbit & 0x200) == 0x200;
            _iRes = reader.ReadInt16();
            _iVRes = reader.ReadInt16();
            // The header and footer distances are 8-byte doubles, which make up 16 of the 34
            // bytes.
            _numHdr = reader.ReadDouble();
            _numFtr = reader.ReadDouble();
            _copies = reader.ReadInt16();
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_paperSize);
            writer.Write(_scale);
            writer.Write(_pageStart);
            writer.Write(_fitWidth);
            writer.Write(_fitHeight);
            // The flags word is rebuilt from the booleans only, so any unmapped bits read from the
            // file come out as 0.
            Int16 grbit = 0;
            if (_leftToRight)
                grbit |= 0x1;
            if (_isPortrait)
                grbit |= 0x2;
            if (_noPls)
                grbit |= 0x4;
            if (_noColor)
                grbit |= 0x8;
            if (_draft)
                grbit |= 0x10;
            if (_notes)
                grbit |= 0x20;
            if (_noOrient)
                grbit |= 0x40;
            if (_usePage)
                grbit |= 0x80;
            if (_endNote)
                grbit |= 0x200;
            writer.Write(grbit);
            writer.Write(_iRes);
            writer.Write(_iVRes);
            writer.Write(_numHdr);
            writer.Write(_numFtr);
            writer.Write(_copies);
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.SETUP; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            // Size is five size and fit words (10), the flags word (2), two resolution words (4),
            // two doubles (16) and the copies word (2): 34 in all. It must match the field order
            // in Read and Write.
            get { return 34; }
        }
        #endregion
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PrintSize : IBiff8Structure
    {
        private Int16 _printSize;

        /// <summary>
        /// print size
        /// </summary>
        public Int16 printSize
        {
            get { return _printSize; }
            set { _printSize = value; }
        }

        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            // The single 16-bit value is kept and written back unchanged, which matches the fixed
            // Size of 2.
            _printSize = reader.ReadInt16();
        }

        /// <summary>
        /// Write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_printSize);
        }

        /// <summary>
        /// Type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.PRINTSIZE; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            get { return 2; }
        }
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class HeaderFooter : IBiff8Structure
	{
        private FrtHeader _frtHeader;
        private byte[] _guidSView;
        private bool _fHFDiffOddEvenField;
        private bool _fHFDiffFirst;
        private bool _fHFScaleWithDoc;
        private bool _fHFAlignMargins;
        private Int16 _cchHeaderEven;
        private Int16 _cchFooterEven;
        private Int16 _cchHeaderFirst;
        private Int16 _cchFooterFirst;
        private XLUnicodeString _strHeaderEven;
        private XLUnicodeString _strFooterEven;
        private XLUnicodeString _strHeaderFirst;
        private XLUnicodeString _strFooterFirst;

        /// <summary>
        /// frt header
        /// </summary>
        [CLSCompliant(false)]
        public FrtHeader frtHeader
        {
            get { return _frtHeader; }
            set { _frtHeader = value; }
        }

        /// <summary>
        /// guid sView;
        /// </summary>
        public byte[] guidSView
        {
            get { return _guidSView; }
            set { _guidSView = value; }
        }

        /// <summary>
        /// fHFDiffOddEvenField
        /// </summary>
        public bool FHFDiffOddEvenField
        {
            get { return _fHFDiffOddEvenField; }
            set { _fHFDiffOddEvenField = value; }
        }

        /// <summary>
        /// fHFDiffFirst
        /// </summary>
        public bool fHFDiffFirst
        {
            get { return _fHFDiffFirst; }
            set { _fHFDiffFirst = value; }
        }

        /// <summary>
        /// scale with doc
        /// </summary>
        public bool fHFScaleWithDoc
        {
            get { return _fHFScaleWithDoc; }
            set { _fHFScaleWithDoc = value; }
        }

        /// <summary>
        /// algin margins
        /// </summary>
        public bool fHFAlignMargins
        {
            get { return _fHFAlignMargins; }
            set { _fHFAlignMargins = value; }
        }

        /// <summary>
        /// cchHeaderEven
        /// </summary>
        public Int16 cchHeaderEven
        {
            get { return _cchHeaderEven; }
            set { _cchHeaderEven = value; }
        }

        /// <summary>
        /// cchFooterEven
        /// </summary>
        public Int16 cchFooterEven
        {
            get { return _cchFooterEven; }
            set { _cchFooterEven = value; }
        }

        /// <summary>
        /// cchHeaderFirst
        /// </summary>
        public Int16 cchHeaderFirst
        {
            get { return _cchHeaderFirst; }
            set { _cchHeaderFirst = value; }
        }

        /// <summary>
        /// cchFooterFirst
        /// </summary>
        public Int16 cchFooterFirst
        {
            get { return _cchFooterFirst; }
            set { _cchFooterFirst = value; }
        }

        /// <summary>
        /// String contain the even page header
        /// </summary>
        public XLUnicodeString strHeaderEven
        {
            get { return _strHeaderEven; }
            set { _strHeaderEven = value; }
        }

        /// <summary>
        /// String contain the even page footer
        /// </summary>
        public XLUnicodeString strFooterEven
        {
            get { return _strFooterEven; }
            set { _strFooterEven = value; }
        }

        /// <summary>
        /// string contain the first page header
        /// </summary>
        public XLUnicodeString strHeaderFirst
        {
            get { return _strHeaderFirst; }
            set { _strHeaderFirst = value; }
        }

        /// <summary>
        /// string contain the first page footer
        /// </summary>
        public XLUnicodeString strFooterFirst
        {
            get { return _strFooterFirst; }
            set { _strFooterFirst = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
            // The FRT header comes first and the 16-byte view GUID follows it. Every later offset
            // depends on this order.
            _frtHeader = new FrtHeader();
            _frtHeader.Read(reader);
            // ReadBytes returns fewer than 16 bytes if the stream ends early. Write emits whatever
            // array is held, so a short or null GUID changes the record length.
            _guidSView = reader.ReadBytes(16);
            Int16 grbit = reader.ReadInt16();
            _fHFDiffOddEvenField = (grbit & 0x1) == 0x1;
            _fHFDiffFirst = (grbit & 0x2) == 0x2;
            _fHFScaleWithDoc = (grbit & 0x4) == 0x4;
            _fHFAlignMargins = (grbit & 0x8) == 0x8;
            // The four cch counts are kept as read and written back as stored. They are not
            // recomputed from the strings, so edits to a string need a matching count.
            _cchHeaderEven = reader.ReadInt16();
            _cchFooterEven = reader.ReadInt16();
            _cchHeaderFirst = reader.ReadInt16();
            _cchFooterFirst = reader.ReadInt16();
            _strHeaderEven = new XLUnicodeString();
            _strHeaderEven.Read(reader);
            _strFooterEven = new XLUnicodeString();
            _strFooterEven.Read(reader);
            _strHeaderFirst = new XLUnicodeString();
            _strHeaderFirst.Read(reader);
            _strFooterFirst = new XLUnicodeString();
            _strFooterFirst.Read(reader);
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            if (_frtHeader != null)
                _frtHeader.Write(writer);
            writer.Write(_guidSView);
            Int16 grbit = 0;
            if (_fHFDiffOddEvenField)
                grbit |= 0x1;
            if (_fHFDiffFirst)
                grbit |= 0x2;
            if (_fHFScaleWithDoc)
                grbit |= 0x4;
            if (_fHFAlignMargins)
                grbit |= 0x8;
            writer.Write(grbit);
            writer.Write(_cchHeaderEven);
            writer.Write(_cchFooterEven);
            writer.Write(_cchHeaderFirst);
            writer.Write(_cchFooterFirst);
            // Write skips null strings, but Size calls Size on every string and on the FRT header.
            // All five must be set before Size is asked.
            if (_strHeaderEven != null)
                _strHeaderEven.Write(writer);
            if (_strFooterEven != null)
                _strFooterEven.Write(writer);
            if (_strHeaderFirst != null)
                _strHeaderFirst.Write(writer);
            if (_strFooterFirst != null)
                _strFooterFirst.Write(writer);
        }

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get { return BiffRec.HEADERFOOTER; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
            // Size is the FRT header, the 16-byte GUID, the flags word and four 2-byte counts (16
            // + 2 + 8), then the four strings.
            get { return _frtHeader.Size + 16 + 2 + 2 + 2 + 2 + 2 + _strHeaderEven.Size + _strFooterEven.Size + _strHeaderFirst.Size + _strFooterFirst.Size; }
		}
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class BackgroundImage : IBiff8Structure
	{
        private Int16 _cf;
        private Int32 _lcb;
        private byte[] _imageBlob;
        
        /// <summary>
        /// always 1
        /// </summary>
        public Int16 cf
        {
            get { return _cf; }
            set { _cf = value; }
        }

        /// <summary>
        /// length of image data
        /// </summary>
        public Int32 lcb
        {
            get { return _lcb; }
            set { _lcb = value; }
        }

        /// <summary>
        /// image blob
        /// </summary>
        public byte[] imageBlob
        {
            get { return _imageBlob; }
            set { _imageBlob = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
            _cf = reader.ReadInt16();
            // The reserved word is read and discarded. Write always emits 0x1 in its place.
            reader.ReadInt16(); // reserved;
            _lcb = reader.ReadInt32();
            // The blob length comes from lcb. A negative lcb makes ReadBytes throw, and a stream
            // that ends early yields a shorter array.
            _imageBlob = reader.ReadBytes(_lcb);
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
            writer.Write(_cf);
            writer.Write((Int16)0x1);
            // lcb is written as stored and is not taken from the blob length. Size uses the blob
            // length, so the two must agree for the declared length to match the bytes written.
            writer.Write(_lcb);
            if (_imageBlob != null)
			    writer.Write(_imageBlob);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get { return BiffRec.BKHIM; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
            // Size is 8 bytes of cf, reserved and lcb, plus the blob. Example: a 100-byte blob
            // gives 108, and a null blob gives 8.
            get { return 8 + (_imageBlob != null ? _imageBlob.Length : 0); }
		}
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class FeatHdr : IBiff8Structure
    {
        private FrtHeader _frtHeader;
        private SharedFeatureType _isf;
        private uint _cbHdrData;
        /// <summary>
        /// Holds an EnhancedProtection only after Read sees the protection type with the 0xFFFFFFFF
        /// marker. Otherwise it stays as it was.
        /// </summary>
        private object _rgbHdrData;

        /// <summary>
        /// frt header
        /// </summary>
        [CLSCompliant(false)]
        public FrtHeader frtHeader
        {
            get { return _frtHeader; }
            set { _frtHeader = value; }
        }

        /// <summary>
        /// The type of Shared Feature
        /// </summary>
        public SharedFeatureType isf
        {
            get { return _isf; }
            set { _isf = value; }
        }

        /// <summary>
        /// the size of the rgbHdrData field
        /// </summary>
        [CLSCompliant(false)]
        public uint cbHdrData
        {
            get { return _cbHdrData; }
            set { _cbHdrData = value; }
        }

        /// <summary>
        /// the EnhancedProtection record
        /// </summary>
        public object rgbHdrData
        {
            get { return _rgbHdrData; }
            set { _rgbHdrData = value; }
        }

        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            _frtHeader = new FrtHeader();
            _frtHeader.Read(reader);
            _isf = (SharedFeatureType)reader.ReadUInt16();
            // One reserved byte is skipped on read. Write always puts 0x1 in its place.
            reader.ReadByte(); // reserved;
            _cbHdrData = reader.ReadUInt32();
            // A zero length means no header data follows, and rgbHdrData keeps its previous value.
            if (_cbHdrData == 0)
                return;
            // Only the 0xFFFFFFFF marker with the protection feature type leads to an
            // EnhancedProtection being read. Any other length, or another feature type with the
            // marker, reads nothing more and leaves the remaining bytes in the stream.
            if (cbHdrData == 0xFFFFFFFF)
            {
                if (isf == SharedFeatureType.ISFPROTECTION)
                {
                    EnhancedProtection ep = new EnhancedProtection();
                    ep.Read(reader);
                    _rgbHdrData = ep;
                }
            }
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            // The FRT header is written without a null check, so it must be set before Write is
            // called.
            _frtHeader.Write(writer);
            writer.Write((UInt16)_isf);
            writer.Write((Byte)0x1);
            writer.Write(_cbHdrData);
            // The protection block is written only when the stored length is the 0xFFFFFFFF marker
            // and the data is an EnhancedProtection. Otherwise only the fixed fields are emitted.
            if (_cbHdrData == 0xFFFFFFFF)
            {
                if (_rgbHdrData is EnhancedProtection)
                    ((EnhancedProtection)_rgbHdrData).Write(writer);
            }
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.FEATHDR; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            get
            {
                // Size is the 2-byte type, the 4-byte length and the reserved byte, plus 12 when
                // an FRT header is set and 4 for an EnhancedProtection under the marker. Example:
                // 12 + 2 + 4 + 1 + 4 = 23.
                int size = 0;
                if (_rgbHdrData is EnhancedProtection && cbHdrData == 0xFFFFFFFF)
                    size = 4;
                if (_frtHeader != null)
                    size += 12;
                return size + 2 + 4 + 1;
            }
        }
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class EnhancedProtection : IBiff8Structure
    {
        private bool _iprotObjects;
        private bool _iprotScenarios;
        private bool _iprotFormatCells;
        private bool _iprotFormatColumns;
        private bool _iprotFormatRows;
        private bool _iprotInsertColumns;
        private bool _iprotInsertRows;
        private bool _iprotInsertHyperlinks;
        private bool _iprotDeleteColumns;
        private bool _iprotDeleteRows;
        private bool _iprotSelLockedCells;
        private bool _iprotSort;
        private bool _iprotAutoFilter;
        private bool _iprotPivotTables;
        private bool _iprotSelUnlockedCells;

        /// <summary>
        /// The object are protected when the sheet is protted
        /// </summary>
        public bool iprotObjects
        {
            get { return _iprotObjects; }
            set { _iprotObjects = value; }
        }

        /// <summary>
        /// if the scenario are protected when the sheet is protted
        /// </summary>
        public bool iprotScenarios
        {
            get { return _iprotScenarios; }
            set { _iprotScenarios = value; }
        }

        /// <summary>
        /// formatting of cell are protected when the sheet is protted
        /// </summary>
        public bool iprotFormatCells
        {
            get { return _iprotFormatCells; }
            set { _iprotFormatCells = value; }
        }

        /// <summary>
        /// formatting of column are protected when the sheet is protted
        /// </summary>
        public bool iprotFormatColumns
        {
            get { return _iprotFormatColumns; }
            set { _iprotFormatColumns = value; }
        }

        /// <summary>
        /// Formatting of row are protected when the sheet is protted
        /// </summary>
        public bool iprotFormatRows
        {
            get { return _iprotFormatRows; }
            set { _iprotFormatRows = value; }
        }

        /// <summary>
        /// insert of column is not protected when the sheet is protted
        /// </summary>
        public bool iprotInsertColumns
        {
            get { return _iprotInsertColumns; }
            set { _iprotInsertColumns = value; }
        }

        /// <summary>
        /// insert of row is not protected when the sheet is protted
        /// </summary>
        public bool iprotInsertRows
        {
            get { return _iprotInsertRows; }
            set { _iprotInsertRows = value; }
        }

        /// <summary>
        /// insert of hyperlink is not protected when the sheet is protected
        /// </summary>
        public bool iprotInsertHyperlinks
        {
            get { return _iprotInsertHyperlinks; }
            set { _iprotInsertHyperlinks = value; }
        }

        /// <summary>
        /// delete of column is not protected when the sheet is protected
        /// </summary>
        public bool iprotDeleteColumns
        {
            get { return _iprotDeleteColumns; }
            set { _iprotDeleteColumns = value; }
        }

        /// <summary>
        /// delete of row is not protected when the sheet is protected
        /// </summary>
        public bool iprotDeleteRows
        {
            get { return _iprotDeleteRows; }
            set { _iprotDeleteRows = value; }
        }

        /// <summary>
        /// selection of locked cells are protected when the sheet is protected
        /// </summary>
        public bool iprotSelLockedCells
        {
            get { return _iprotSelLockedCells; }
            set { _iprotSelLockedCells = value; }
        }

        /// <summary>
        /// sort of data is not protected when the sheet is protected
        /// </summary>
        public bool iprotSort
        {
            get { return _iprotSort; }
            set { _iprotSort = value; }
        }

        /// <summary>
        /// AutoFilter is not protected when the sheet is protected
        /// </summary>
        public bool iprotAutoFilter
        {
            get { return _iprotAutoFilter; }
            set { _iprotAutoFilter = value; }
        }

        /// <summary>
        /// PivotTable is protected when the sheet is protected
        /// </summary>
        public bool iprotPivotTables
        {
            get { return _iprotPivotTables; }
            set { _iprotPivotTables = value; }
        }

        /// <summary>
        /// selection of unlocked cells are protected when the sheet is protected
        /// </summary>
        public bool iprotSelUnlockedCells
        {
            get { return _iprotSelUnlockedCells; }
            set { _iprotSelUnlockedCells = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            // Bits 0x1 through 0x4000 map to the fifteen flags in order. Bit 0x8000 has no field
            // and is dropped on a round trip.
            UInt16 grbit = reader.ReadUInt16();
            _iprotObjects = (grbit & 0x1) == 0x1;
            _iprotScenarios = (grbit & 0x2) == 0x2;
            _iprotFormatCells = (grbit & 0x4) == 0x4;
            _iprotFormatColumns = (grbit & 0x8) == 0x8;
            _iprotFormatRows = (grbit & 0x10) == 0x10;
            _iprotInsertColumns = (grbit & 0x20) == 0x20;
            _iprotInsertRows = (grbit & 0x40) == 0x40;
            _iprotInsertHyperlinks = (grbit & 0x80) == 0x80;
            _iprotDeleteColumns = (grbit & 0x100) == 0x100;
            _iprotDeleteRows = (grbit & 0x200) == 0x200;
            _iprotSelLockedCells = (grbit & 0x400) == 0x400;
            _iprotSort = (grbit & 0x800) == 0x800;
            _iprotAutoFilter = (grbit & 0x1000) == 0x1000;
            _iprotPivotTables = (grbit & 0x2000) == 0x2000;
            _iprotSelUnlockedCells = (grbit & 0x4000) == 0x4000;
            // The reserved word is read and discarded. Write always emits 0 in its place.
            UInt16 reserved = reader.ReadUInt16();
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            UInt16 grbit = 0;
            if (_iprotObjects)
                grbit |= 0x1;
            if (_iprotScenarios)
                grbit |= 0x2;
            if (_iprotFormatCells)
                grbit |= 0x4;
            if (_iprotFormatColumns)
                grbit |= 0x8;
            if (_iprotFormatRows)
                grbit |= 0x10;
            if (_iprotInsertColumns)
                grbit |= 0x20;
            if (_iprotInsertRows)
                grbit |= 0x40;
            if (_iprotInsertHyperlinks)
                grbit |= 0x80;
            if (_iprotDeleteColumns)
                grbit |= 0x100;
            if (_iprotDeleteRows)
                grbit |= 0x200;
            if (_iprotSelLockedCells)
                grbit |= 0x400;
            if (_iprotSort)
                grbit |= 0x800;
            if (_iprotAutoFilter)
                grbit |= 0x1000;
            if (_iprotPivotTables)
                grbit |= 0x2000;
            if (_iprotSelUnlockedCells)
                grbit |= 0x4000;
            writer.Write(grbit);
            writer.Write((UInt16)0);
        }

        /// <summary>
        /// type is null
        /// </summary>
        public BiffRec Type
        {
            // This block has no record type of its own. FeatHdr reads and writes it inline after
            // its length field.
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            // Size is the flag word plus the reserved word, 2 + 2 = 4.
            get { return 4; }
        }
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class WindowProtect : IBiff8Structure
	{
        private bool _fLockWn;
        
        /// <summary>
        /// Lock protection flag
        /// </summary>
        public bool fLockWn
        {
            get { return _fLockWn; }
            set { _fLockWn = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
            // Only bit 0 of the word is kept. The other bits read as 0 when the record is written.
            Int16 grbit = reader.ReadInt16();
            _fLockWn = (grbit & 0x1) == 0x1;
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			int num = 0;
			if (_fLockWn) 
				num |= 0x1;
            writer.Write((Int16)num);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get { return BiffRec.WINDOWPROTECT; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
			get { return 2; }
		}
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class Prot4Rev : IBiff8Structure
	{
        private bool _fRevLock;
        
        /// <summary>
        /// shared workbook protected flag
        /// </summary>
        public bool fRevLock
        {
            get { return _fRevLock; }
            set { _fRevLock = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Only bit 0 is kept, so any other bits in the word are dropped on a round trip.
			Int16 grbit = reader.ReadInt16();
            _fRevLock = (grbit & 0x1) == 0x1;
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			int num = 0;
			if (_fRevLock)
				num |= 0x1;
			writer.Write((Int16) num);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get{ return BiffRec.PROT4REV; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
			get{ return 2; }
		}
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class Prot4RevPass : IBiff8Structure
	{
        private Int16 _protPwdRev;
        
        /// <summary>
        /// revision password hash
        /// </summary>
        public Int16 protPwdRev
        {
            get { return _protPwdRev; }
            set { _protPwdRev = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// The hash is kept as a raw 16-bit value and written back unchanged.
			_protPwdRev = reader.ReadInt16();
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			writer.Write(_protPwdRev);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get{ return BiffRec.PROT4REVPASS; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
			get{ return 2; }
		}
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class Protect : IBiff8Structure
	{
        private bool _fLock;
        
        /// <summary>
        /// sheet protected fleg
        /// </summary>
        public bool fLock
        {
            get { return _fLock; }
            set { _fLock = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Only bit 0 is used for the sheet lock. The rest of the word is written back as 0.
			Int16 grbit = reader.ReadInt16();
			_fLock = (grbit & 0x1) == 0x1;
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			int num = 0;
			if (_fLock)
				num |= 0x1;
			writer.Write((Int16) num);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get { return BiffRec.PROTECT; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
			get { return 2; }
		}
        # endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class ScenarioProtect : IBiff8Structure
	{
        private bool _fScenProtect;
        
        /// <summary>
        /// fScenProtect
        /// </summary>
        public bool fScenProtect
        {
            get { return _fScenProtect; }
            set { _fScenProtect = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Only bit 0 is used, and the other bits are written back as 0.
			Int16 grbit = reader.ReadInt16();
			_fScenProtect = (grbit & 0x01) == 0x1;
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			int num = 0;
			if (_fScenProtect)
				num  |= 1;
			writer.Write((Int16) num);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get { return BiffRec.SCENPROTECT; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
			get { return 2; }
		}
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class ObjProtect : IBiff8Structure
	{
        private bool _fLockObj;
        
        /// <summary>
        /// if object is protected
        /// </summary>
        public bool fLockObj
        {
            get { return _fLockObj; }
            set { _fLockObj = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Only bit 0 is used, and the other bits are written back as 0.
			Int16 grbit = reader.ReadInt16();
			_fLockObj = (grbit & 0x01) == 0x1;
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			int num = 0;
			if (_fLockObj)
				num |= 0x01;
			writer.Write((Int16) num);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get { return BiffRec.OBJPROTECT; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
			get { return 2; }
		}
        #endregion
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class Password : IBiff8Structure
	{
        /// <summary>
        /// Stored as an int while the file holds 16 bits. Only the low 16 bits reach the output.
        /// </summary>
        private int _wPassword;

        /// <summary>
        /// The password verifier
        /// </summary>
        public int wPassword
        {
            get { return _wPassword; }
            set { _wPassword = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// ReadInt16 sign-extends into the int field. Example: the bytes for 0xCC3D read as
			// -13251.
			_wPassword = reader.ReadInt16();
		}

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// The cast keeps only the low 16 bits, so -13251 is written back as 0xCC3D and the
			// stored bytes survive a round trip.
			writer.Write((Int16) _wPassword);
		}

        /// <summary>
        /// type
        /// </summary>
		public BiffRec Type
		{
			get{ return BiffRec.PASSWORD; }
		}

        /// <summary>
        /// size
        /// </summary>
		public int Size
		{
			get { return 2; }
		}
        #endregion
    }

    /// <summary>
    /// Holds font scaling data. Read goes through the range-checked setters, so a file value
    /// outside a setter's range throws while loading instead of being stored.
    /// </summary>
    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class FontBaseInfo : IBiff8Structure
    {
        private UInt16 _dmixBasis;
        private UInt16 _dmiyBasis;
        private UInt16 _twpHeightBasis;
        private bool _scab;
        private FontIndex _fontIndex;

        /// <summary>
        /// x-decimal basis
        /// </summary>
        public UInt16 dmixBasis
        {
            get { return _dmixBasis; }
            set
            {
                // A UInt16 is never below 0, so only the upper limit of 32767 can reject a value.
                if (value < 0 || value > 32767)
                    throw new ArgumentOutOfRangeException("FBI", "dmixBasis");
                _dmixBasis = value;
            }
        }

        /// <summary>
        /// y-decimal basis
        /// </summary>
        public UInt16 dmiyBasis
        {
            get { return _dmiyBasis; }
            set
            {
                if (value < 0 || value > 32767)
                    throw new ArgumentOutOfRangeException("FBI", "dmiyBasis");
                _dmiyBasis = value;
            }
        }

        /// <summary>
        /// height basis
        /// </summary>
        public UInt16 twpHeightBasis
        {
            get { return _twpHeightBasis; }
            set
            {
                // The height basis must be from 20 to 8180 inclusive. Read calls this setter, so a
                // stored value outside that range throws.
                if (value < 20 || value > 8180)
                    throw new ArgumentOutOfRangeException("FBI", "twpHeightBasis");
                _twpHeightBasis = value;
            }
        }

        /// <summary>
        /// t if sheet not scaled
        /// </summary>
        public bool scab
        {
            get { return _scab; }
            set { _scab = value; }
        }

        /// <summary>
        /// font index
        /// </summary>
        public FontIndex fontIndex
        {
            get { return _fontIndex; }
            set
            {
                // Reading value.ifnt needs a non-null value, so assigning null throws before the
                // range check. Read assigns the field directly, so a file value never passes
                // through this check.
                if (value.ifnt < 0 || value.ifnt > 255)
                    throw new ArgumentOutOfRangeException("FBI", "fontIndex");
                _fontIndex = value;
            }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            dmixBasis = reader.ReadUInt16();
            dmiyBasis = reader.ReadUInt16();
            twpHeightBasis = reader.ReadUInt16();
            Int16 scab = reader.ReadInt16();
            // Only 0 and 1 are accepted, so any other word in the file aborts the read.
            if (scab != 0 && scab != 1)
                throw new ArgumentOutOfRangeException("FBI", "scab");
            // The flag is inverted against the file: a stored 0 becomes true and a stored 1
            // becomes false. Write maps it back the same way.
            this.scab = (scab == 0);
            _fontIndex = new FontIndex();
            _fontIndex.Read(reader);
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(dmixBasis);
            writer.Write(dmiyBasis);
            writer.Write(twpHeightBasis);
            if (scab)
                writer.Write((Int16)0);
            else
                writer.Write((Int16)1);
            if (_fontIndex != null)
                _fontIndex.Write(writer);
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.FBI; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            // The three basis words and the scab word take 8 bytes. The remaining 2 of the fixed
            // 10 are left for the font index.
            get { return 10; }
        }
        #endregion
    }

    /// <summary>
    /// Same layout and checks as FontBaseInfo, but typed as FBI2, with a different accepted range
    /// for the font index and "FBI2" in the exception text.
    /// </summary>
    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class FontBaseInfo2 : IBiff8Structure
    {
        private UInt16 _dmixBasis;
        private UInt16 _dmiyBasis;
        private UInt16 _twpHeightBasis;
        private bool _scab;
        private FontIndex _fontIndex;

        /// <summary>
        /// x-decimal basis
        /// </summary>
        public UInt16 dmixBasis
        {
            get { return _dmixBasis; }
            set
            {
                if (value < 0 || value > 32767)
                    throw new ArgumentOutOfRangeException("FBI2", "dmixBasis");
                _dmixBasis = value;
            }
        }

        /// <summary>
        /// y-decimal basis
        /// </summary>
        public UInt16 dmiyBasis
        {
            get { return _dmiyBasis; }
            set
            {
                if (value < 0 || value > 32767)
                    throw new ArgumentOutOfRangeException("FBI2", "dmiyBasis");
                _dmiyBasis = value;
            }
        }

        /// <summary>
        /// height basis
        /// </summary>
        public UInt16 twpHeightBasis
        {
            get { return _twpHeightBasis; }
            set
            {
                if (value < 20 || value > 8180)
                    throw new ArgumentOutOfRangeException("FBI2", "twpHeightBasis");
                _twpHeightBasis = value;
            }
        }

        /// <summary>
        /// t if sheet not scaled
        /// </summary>
        public bool scab
        {
            get { return _scab; }
            set { _scab = value; }
        }

        /// <summary>
        /// font index
        /// </summary>
        public FontIndex fontIndex
        {
            get { return _fontIndex; }
            set
            {
                // The font index is accepted only from 255 to 32767, unlike the 0 to 255 range in
                // FontBaseInfo. Read fills the field directly and skips this check.
                if (value.ifnt < 255 || value.ifnt > 32767)
                    throw new ArgumentOutOfRangeException("FBI2", "twpHeightBasis");
                _fontIndex = value;
            }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            dmixBasis = reader.ReadUInt16();
            dmiyBasis = reader.ReadUInt16();
            twpHeightBasis = reader.ReadUInt16();
            Int16 scab = reader.ReadInt16();
            if (scab != 0 && scab != 1)
                throw new ArgumentOutOfRangeException("FBI2", "scab");
            this.scab = (scab == 0);
            _fontIndex = new FontIndex();
            _fontIndex.Read(reader);
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(dmixBasis);
            writer.Write(dmiyBasis);
            writer.Write(twpHeightBasis);
            if (scab)
                writer.Write((Int16)0);
            else
                writer.Write((Int16)1);
            if (_fontIndex != null)
                _fontIndex.Write(writer);
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.FBI2; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            get { return 10; }
        }
        #endregion
    }

    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class ClrtClinet : IBiff8Structure
    {
        /// <summary>
        /// Stored as an int but read and written as a 16-bit value, so anything outside the Int16
        /// range is truncated on write.
        /// </summary>
        private int _ccv;
        private LongRGB[] _longRGB;
        
        /// <summary>
        /// the number of the color
        /// </summary>
        public int ccv
        {
            get { return _ccv; }
            set { _ccv = value; }
        }

        /// <summary>
        /// array of LongRGB
        /// </summary>
        public LongRGB[] longRGB
        {
            get { return _longRGB; }
            set { _longRGB = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            // The color count is read as a signed 16-bit value. A negative count makes the array
            // allocation throw.
            _ccv = reader.ReadInt16();
            _longRGB = new LongRGB[_ccv];
            for (int i = 0; i < ccv; i++)
            {
                _longRGB[i] = new LongRGB();
                _longRGB[i].Read(reader);
            }
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            // The written count comes from ccv, but the entries come from the array. ccv must
            // equal longRGB.Length for the count to describe what follows, and the array must be
            // non-null.
            writer.Write((Int16)_ccv);
            foreach (LongRGB longRGB in _longRGB)
                longRGB.Write(writer);
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.CLRTCLIENT; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            // Size is the 2-byte count plus one fixed-size entry per array element. Example: 3
            // entries give 2 + 3 × entry size.
            get { return 2 + longRGB.Length * new LongRGB().Size; }
        }
        #endregion 
    }

    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Paletee : IBiff8Structure
    {
        private int _ccv;
        private LongRGB[] _longRGB;
        
        /// <summary>
        /// the number of the color
        /// </summary>
        public int ccv
        {
            get { return _ccv; }
            set { _ccv = value; }
        }

        /// <summary>
        /// array of LongRGB
        /// </summary>
        public LongRGB[] longRGB
        {
            get { return _longRGB; }
            set { _longRGB = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            // As in ClrtClinet, a negative signed count makes the array allocation throw.
            _ccv = reader.ReadInt16();
            _longRGB = new LongRGB[_ccv];
            for (int i = 0; i < ccv; i++)
            {
                _longRGB[i] = new LongRGB();
                _longRGB[i].Read(reader);
            }
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            // ccv and the array length must agree, and the array must be set before writing.
            writer.Write((Int16)_ccv);
            foreach (LongRGB longRGB in _longRGB)
                longRGB.Write(writer);
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.PALETTE; }
        }

         /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            // Size is taken from the array length, not from ccv.
            get { return 2 + _longRGB.Length * new LongRGB().Size; }
        }
        #endregion 
    }

    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SXViewLink : IBiff8Structure
    {
        private UInt16 _rt;
        private Int16 _unused;
        private Int16 _reserved;
        private byte _cch;
        /// <summary>
        /// The string is written without its own count. The length travels in _cch ahead of it.
        /// </summary>
        private XLUnicodeStringNoCch _stPivotTable;
        
        /// <summary>
        /// record type
        /// </summary>
        public UInt16 rt
        {
            get { return _rt; }
            set { _rt = value; }
        }

        /// <summary>
        /// unused
        /// </summary>
        public Int16 unused
        {
            get { return _unused; }
            set { _unused = value; }
        }

        /// <summary>
        /// reserved
        /// </summary>
        public Int16 reserved
        {
            get { return _reserved; }
            set { _reserved =  value; }
        }

        /// <summary>
        /// cch
        /// </summary>
        public byte cch
        {
            get { return _cch; }
            set { _cch = value; }
        }

        /// <summary>
        /// stPivotTable
        /// </summary>
        public XLUnicodeStringNoCch stPivotTable
        {
            get { return _stPivotTable; }
            set { _stPivotTable = value; }
        }
        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            _rt = reader.ReadUInt16();
            _unused = reader.ReadInt16();
            _reserved = reader.ReadInt16();
            // The one-byte cch is read before the string and written back exactly as stored. It is
            // not recomputed from stPivotTable.
            _cch = reader.ReadByte();
            _stPivotTable = new XLUnicodeStringNoCch();
            _stPivotTable.Read(reader);
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_rt);
            writer.Write(_unused);
            writer.Write(_reserved);
            writer.Write(_cch);
            if (_stPivotTable != null)
                _stPivotTable.Write(writer);
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.SXVIEWLINK; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            // Size uses the current stPivotTable, so it follows the length of the string. The 7
            // covers rt, unused, reserved and the one-byte cch: 2 + 2 + 2 + 1.
            get { return 7 + (_stPivotTable != null ? _stPivotTable.Size : new XLUnicodeStringNoCch().Size); }
        }
        #endregion 
    }

    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class PivotChartBits : IBiff8Structure
    {
        private UInt16 _rt;
        private Int16 _unused1;
        private byte _fGXHide;
        private Int16 _reserved1;
        private Int16 _reserved2;
        private Int16 _reserved3;
        
        /// <summary>
        /// record type
        /// </summary>
        public UInt16 rt
        {
            get { return _rt; }
            set { _rt = value; }
        }

        /// <summary>
        /// unused
        /// </summary>
        public Int16 unused1
        {
            get { return _unused1; }
            set { _unused1 = value; }
        }

        /// <summary>
        /// a boolean that specifies wether the field headers are hidden
        /// </summary>
        public byte fGXHide
        {
            get { return _fGXHide; }
            set { _fGXHide = value; }
        }

        /// <summary>
        /// reserved
        /// </summary>
        public Int16 reserved1
        {
            get { return _reserved1; }
            set { _reserved1 = value; }
        }

        /// <summary>
        /// resvered
        /// </summary>
        public Int16 reserved2
        {
            get { return _reserved2; }
            set { _reserved2 = value; }
        }

        /// <summary>
        /// reserved
        /// </summary>
        public Int16 reserved3
        {
            get { return _reserved3; }
            set { _reserved3 = value; }
        }

        #region IBiff8Structure Members

        /// <summary>
        /// read
        /// </summary>
        /// <param name="reader"></param>
        public void Read(BinaryReader reader)
        {
            _rt = reader.ReadUInt16();
            _unused1 = reader.ReadInt16();
            // Only bit 0 of the 16-bit flags word is kept. The other bits of that word are dropped
            // on read.
            _fGXHide = (byte)(reader.ReadInt16() & 0x0001);
            _reserved1 = reader.ReadInt16();
            _reserved2 = reader.ReadInt16();
            _reserved3 = reader.ReadInt16();
        }

        /// <summary>
        /// write
        /// </summary>
        /// <param name="writer"></param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_rt);
            writer.Write(_unused1);
            // The flag byte followed by a zero byte rebuilds the same 2-byte little-endian word,
            // so the later fields keep their offsets.
            writer.Write(_fGXHide);
            writer.Write((byte)0);
            writer.Write(_reserved1);
            writer.Write(_reserved2);
            writer.Write(_reserved3);
        }

        /// <summary>
        /// type
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.PIVOTCHARTBITS; }
        }

        /// <summary>
        /// size
        /// </summary>
        public int Size
        {
            // Six 2-byte words: rt, unused1, the flags word and three reserved words.
            get { return 12; }
        }
        #endregion 
    }
}
