using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// OBJ Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// The OBJ record contains the unique identifier for the object being described.
    /// </para>
    /// <para>
    /// OBJ structure members
    /// </para>
    /// <para>
    /// - CommonObject
    /// - GroupObject
    /// - pictFormat
    /// - pictFlags
    /// - CheckBoxLink
    /// - RadioButtonLink
    /// - ScrollBar
    /// - Note
    /// - macro
    /// - pictFmla
    /// - linkFmla
    /// - checkBox
    /// - radioButton
    /// - EditBox
    /// - ListBox
    /// - GroupBox
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// </para>
    /// </remarks>
    [CLSCompliant(false),EditorBrowsable(EditorBrowsableState.Never)]
    public class OBJ : IBiff8Structure
    {
        private int _size;
        private CommonObjectData _cmo;
        private GroupObjectData _gmo;
        private ClipboardFormatData _pictFormat;
        private FtPioGrbit _pictFlags;
        private CheckBoxLinkData _cbls;
        private RadioButtonLinkData _rbo;
        private ScrollBarData _sbs;
        private NoteData _nts;
        private FtMacro _macro;
        private FtPictFmla _pictFmla;
        private ObjLinkFmla _linkFmla;
        private FtCblsData _checkBox;
        private FtRboData _radioButton;
        private FtEdoData _edit;
        private FtLbsData _list;
        private FtGboData _gbo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="size">Size of stream</param>
        public OBJ(int size)
        {
            // Declared byte length of the record. Read compares it against Size to decide whether
            // the optional macro and formula subrecords can still follow.
            this._size = size;
        }

        /// <summary>
        /// Gets or sets the ftCmo subrecord. CommonObjectData
        /// </summary>
        /// <value>ftCmo subrecord</value>
        public CommonObjectData CommonObject
        {
            get { return _cmo; }
            set { _cmo = value; }
        }

        /// <summary>
        /// Gets or sets the ftGmo subrecord. GroupObjectData
        /// </summary>
        /// <value>ftGmo subrecord</value>
        public GroupObjectData GroupObject
        {
            get { return _gmo; }
            set { _gmo = value; }
        }

        /// <summary>
        /// Gets or sets the ftCf subrecord. ClipboardFormatData
        /// </summary>
        /// <value>ftCf subrecord</value>
        public ClipboardFormatData pictFormat
        {
            get { return _pictFormat; }
            set { _pictFormat = value; }
        }

        /// <summary>
        /// Gets or sets the ftPioGrbit subrecord. FtPioGrbit
        /// </summary>
        /// <value>ftPioGrbit subrecord</value>
        public FtPioGrbit pictFlags
        {
            get { return _pictFlags; }
            set { _pictFlags = value; }
        }

        /// <summary>
        /// Gets or sets the ftCbls subrecord. CheckBoxLinkData
        /// </summary>
        /// <value>ftCbls subrecord</value>
        public CheckBoxLinkData CheckBoxLink
        {
            get { return _cbls; }
            set { _cbls = value; }
        }

        /// <summary>
        /// Gets or sets the ftRbo subrecord. RadioButtonLinkData
        /// </summary>
        /// <value>ftRbo subrecord</value>
        public RadioButtonLinkData RadioButtonLink
        {
            get { return _rbo; }
            set { _rbo = value; }
        }

        /// <summary>
        /// Gets or sets the ftSbs subrecord. ScrollBarData
        /// </summary>
        /// <value>ftSbs subrecord</value>
        public ScrollBarData ScrollBar
        {
            get { return _sbs; }
            set { _sbs = value; }
        }

        /// <summary>
        /// Gets or sets the ftNts subrecord. NoteData
        /// </summary>
        /// <value>ftNts subrecord</value>
        public NoteData Note
        {
            get { return _nts; }
            set { _nts = value; }
        }

        /// <summary>
        /// Gets or sets the ftMacro subrecord. ftMacro
        /// </summary>
        /// <value>ftMacro subrecord</value>
        public FtMacro macro
        {
            get { return _macro; }
            set { _macro = value; }
        }

        /// <summary>
        /// Gets or sets the ftPictFmla subrecord. FtPictFmla
        /// </summary>
        /// <value>ftPictFmla subrecord</value>
        public FtPictFmla pictFmla
        {
            get { return _pictFmla; }
            set { _pictFmla = value; }
        }

        /// <summary>
        /// Gets or sets the ftLinkedFmla subrecord. ObjLinkFmla
        /// </summary>
        /// <value>ObjLinkFmla subrecord</value>
        public ObjLinkFmla linkFmla
        {
            get { return _linkFmla; }
            set { _linkFmla = value; }
        }

        /// <summary>
        /// Gets or sets the ftCblsData subrecord. FtCblsData
        /// </summary>
        /// <value>FtCblsData subrecord</value>
        public FtCblsData checkBox
        {
            get { return _checkBox; }
            set { _checkBox = value; }
        }

        /// <summary>
        /// Gets or sets the ftRboData subrecord. FtRboData
        /// </summary>
        /// <value>FtRboData subrecord</value>
        public FtRboData radioButton
        {
            get { return _radioButton; }
            set { _radioButton = value; }
        }

        /// <summary>
        /// Gets or sets the ftEdoData subrecord. FtEdoData
        /// </summary>
        /// <value>FtEdoData subrecord</value>
        public FtEdoData EditBox
        {
            get { return _edit; }
            set { _edit = value; }
        }

        /// <summary>
        /// Gets or sets the ftLbsData subrecord. FtLbsData
        /// </summary>
        /// <value>FtLbsData subrecord</value>
        public FtLbsData ListBox
        {
            get { return _list; }
            set { _list = value; }
        }

        /// <summary>
        /// Gets or sets the ftGbo subrecord. FtGbo
        /// </summary>
        /// <value>FtGbo subrecord</value>
        public FtGboData GroupBox
        {
            get { return _gbo; }
            set { _gbo = value; }
        }

        /// <summary>
        /// Reads the OBJ record from a stream
        /// </summary>
        /// <param name="reader">ByteStreamReader</param>
        public void Read(BinaryReader reader)
        {
            // Reads ftCmo first because every later branch depends on its ObjectType. The order of
            // the blocks below follows the order in which the subrecords appear in the stream, so
            // the blocks must not be reordered.
            CommonObject = new CommonObjectData();
            CommonObject.Read(reader);
            //GroupObject
            if (CommonObject.ObjectType == (int)ObjectType.Group)
            {
                GroupObject = new GroupObjectData();
                GroupObject.Read(reader);
            }
            //PictFormat
            if (CommonObject.ObjectType == (int)ObjectType.PictureObj)
            {
                pictFormat = new ClipboardFormatData();
                pictFormat.Read(reader);
            }
            //PictFlags
            if (CommonObject.ObjectType == (int)ObjectType.PictureObj)
            {
                pictFlags = new FtPioGrbit();
                pictFlags.Read(reader);
            }
            //CheckBoxLink
            if (CommonObject.ObjectType == (int)ObjectType.CheckBox || CommonObject.ObjectType == (int)ObjectType.OptionButton)
            {
                CheckBoxLink = new CheckBoxLinkData();
                CheckBoxLink.Read(reader);
            }
            //RadioButtonLink
            if (CommonObject.ObjectType == (int)ObjectType.OptionButton)
            {
                RadioButtonLink = new RadioButtonLinkData();
                RadioButtonLink.Read(reader);
            }
            //ScrollBar
            if (CommonObject.ObjectType == (int)ObjectType.Spinner || CommonObject.ObjectType == (int)ObjectType.Scrollbar || CommonObject.ObjectType == (int)ObjectType.List || CommonObject.ObjectType == (int)ObjectType.ComboBox)
            {
                ScrollBar = new ScrollBarData();
                ScrollBar.Read(reader);
            }
            //Note
            if (CommonObject.ObjectType == (int)ObjectType.Comment)
            {
                Note = new NoteData();
                Note.Read(reader);
            }
            //Macro
            Int16 testPeekVal = 0;
            // Peeks at the next two bytes, which hold a subrecord type, and seeks back so the
            // subrecord reader still sees its own header. The peek only happens when the declared
            // record size leaves at least two bytes beyond what has been parsed so far. Without
            // the guard, a record that ends here would read into the next record. When no peek
            // happens, testPeekVal stays 0, so none of the macro, PictFmla or link checks below
            // match.
            if ((this._size) >= (this.Size + 2))
            {
                testPeekVal = reader.ReadInt16();
                reader.BaseStream.Seek(-2, SeekOrigin.Current);
            }
            if (testPeekVal == (int)SubrecordType.Macro)
            {
                macro = new FtMacro();
                macro.Read(reader);
                if ((this._size) >= (this.Size + 2))
                {
                    // The macro subrecord has been consumed, so this peeks again. The PictFmla,
                    // ObjLink and ScrollbarFmla tests below then compare against the subrecord
                    // that follows the macro, not the macro itself.
                    testPeekVal = reader.ReadInt16();
                    reader.BaseStream.Seek(-2, SeekOrigin.Current);
                }
            }
            //PictFmla
            if (CommonObject.ObjectType == (int)ObjectType.PictureObj && testPeekVal == (int)SubrecordType.PictFmla)
            {
                // Takes HasStream and HasControl from the pictFlags read earlier in this method.
                // This works because the PictureObj branch above always creates _pictFlags before
                // this line runs. Reordering those steps would leave _pictFlags null at this
                // point.
                pictFmla = new FtPictFmla(_pictFlags.HasStream, _pictFlags.HasControl);
                pictFmla.Read(reader);
            }
            //ObjLinkFmla
            if (testPeekVal == (int)SubrecordType.ObjLink)
            {
                // Both the ObjLink and the ScrollbarFmla branches assign to the single linkFmla
                // field. At most one of them can run, because the object types they accept do not
                // overlap.
                if (CommonObject.ObjectType == (int)ObjectType.CheckBox || CommonObject.ObjectType == (int)ObjectType.OptionButton)
                {
                    linkFmla = new ObjLinkFmla();
                    linkFmla.Read(reader);
                }
            }
            //ScrollBar/Spinner/List Box/Combo Box
            if (testPeekVal == (int)SubrecordType.ScrollbarFmla)
            {
                if (CommonObject.ObjectType == (int)ObjectType.Spinner || CommonObject.ObjectType == (int)ObjectType.Scrollbar || CommonObject.ObjectType == (int)ObjectType.List || CommonObject.ObjectType == (int)ObjectType.ComboBox)
                {
                    linkFmla = new ObjLinkFmla();
                    linkFmla.Read(reader);
                }
            }
            //Checkbox data
            if (CommonObject.ObjectType == (int)ObjectType.CheckBox || CommonObject.ObjectType == (int)ObjectType.OptionButton)
            {
                checkBox = new FtCblsData();
                checkBox.Read(reader);
            }
            //Radio button data
            if (CommonObject.ObjectType == (int)ObjectType.OptionButton)
            {
                radioButton = new FtRboData();
                radioButton.Read(reader);
            }
            //Edit box data
            if (CommonObject.ObjectType == (int)ObjectType.EditBox)
            {
                EditBox = new FtEdoData();
                EditBox.Read(reader);
            }
            //List box Data
            if (CommonObject.ObjectType == (int)ObjectType.List || CommonObject.ObjectType == (int)ObjectType.ComboBox)
            {
                ListBox = new FtLbsData(CommonObject.ObjectType);
                ListBox.Read(reader);
            }
            //Group box data
            if (CommonObject.ObjectType == (int)ObjectType.GroupBox)
            {
                GroupBox = new FtGboData();
                GroupBox.Read(reader);
            }
            // Every object type except ComboBox and List ends with a 4-byte terminator, which is
            // read and discarded here. List and ComboBox do not read one here. Write and Size
            // apply the same exception, so reading and writing stay symmetric.
            if (CommonObject.ObjectType != (int)ObjectType.ComboBox && CommonObject.ObjectType != (int)ObjectType.List)
            {
                // The value is ignored. Write always emits 0 in this position.
                int tmp = reader.ReadInt32();
            }
        }

        /// <summary>
        /// Writes the OBJ record.
        /// </summary>
        /// <param name="writer">ByteStreamWriter</param>
        public void Write(BinaryWriter writer)
        {
            // Writes the subrecords in the same order Read parses them. Each optional subrecord is
            // written only when it is non-null. The type-based conditions that Read uses are not
            // checked again here, so a caller must populate only the subrecords that fit
            // CommonObject.ObjectType. CommonObject must not be null.
            CommonObject.Write(writer);
            if (GroupObject != null)
            {
                GroupObject.Write(writer);
            }
            if (pictFormat != null)
            {
                pictFormat.Write(writer);
            }
            if (pictFlags != null)
            {
                pictFlags.Write(writer);
            }
            if (CheckBoxLink != null)
            {
                CheckBoxLink.Write(writer);
            }
            if (RadioButtonLink != null)
            {
                RadioButtonLink.Write(writer);
            }
            if (ScrollBar != null)
            {
                ScrollBar.Write(writer);
            }
            if (Note != null)
            {
                Note.Write(writer);
            }
            if (macro != null)
            {
                macro.Write(writer);
            }
            if (pictFmla != null)
            {
                pictFmla.Write(writer);
            }
            if (linkFmla != null)   
            {
                linkFmla.Write(writer);
            }
            if (checkBox != null)
            {
                checkBox.Write(writer);
            }
            if (radioButton != null)
            {
                radioButton.Write(writer);
            }
            if (EditBox != null)
            {
                EditBox.Write(writer);
            }
            if (ListBox != null)
            {
                ListBox.Write(writer);
            }
            if (GroupBox != null)
            {
                GroupBox.Write(writer);
            }
            // Mirrors the terminator rule in Read. Size adds 4 under the same condition, so these
            // three places must change together.
            if (CommonObject.ObjectType != (int)ObjectType.ComboBox && CommonObject.ObjectType != (int)ObjectType.List)
            {
                writer.Write(0);
            }

        }

        /// <summary>
        /// Returns the Biff Record declaration for this record.
        /// </summary>
        /// <value>Returns the Biff Record declaration for this record as a BiffRec.</value>
        public BiffRec Type
        {
            get { return BiffRec.OBJ; }
        }

        /// <summary>
        /// Returns the size of this record.
        /// </summary>
        /// <value>The size as an int.</value>
        public int Size
        {
            get
            {
                // Starts from the fixed 22-byte ftCmo. Each present subrecord's Size is then
                // added, plus 4 for the terminator. For example, a CheckBox holding CheckBoxLink
                // (16), checkBox (12) and the terminator gives 22 + 16 + 12 + 4 = 54. Read calls
                // this property while the object is only partly populated, which yields the number
                // of bytes consumed so far.
                int size = 22;
                if (GroupObject != null)
                {
                    size += GroupObject.Size;
                }
                if (pictFormat != null)
                {
                    size += pictFormat.Size;
                }
                if (pictFlags != null)
                {
                    size += pictFlags.Size;
                }
                if (CheckBoxLink != null)
                {
                    size += CheckBoxLink.Size;
                }
                if (RadioButtonLink != null)
                {
                    size += RadioButtonLink.Size;
                }
                if (ScrollBar != null)
                {
                    size += ScrollBar.Size;
                }
                if (Note != null)
                {
                    size += Note.Size;
                }
                if (macro != null)
                {
                    size += macro.Size;
                }
                if (pictFmla != null)
                {
                    size += pictFmla.Size;
                }
                if (linkFmla != null)
                {
                    size += linkFmla.Size;
                }
                if (checkBox != null)
                {
                    size += checkBox.Size;
                }
                if (radioButton != null)
                {
                    size += radioButton.Size;
                }
                if (EditBox != null)
                {
                    size += EditBox.Size;
                }
                if (ListBox != null)
                {
                    size += ListBox.Size;
                }
                if (GroupBox != null)
                {
                    size += GroupBox.Size;
                }
                if (CommonObject.ObjectType != (int)ObjectType.ComboBox && CommonObject.ObjectType != (int)ObjectType.List)
                {
                    size += 4;
                }
                return size;
            }
        }
    }

    /// <summary>
    /// OBJ Continued Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This implementation is not currently functional however because it
    /// is coded as UndefinedBiff8Structure it serves to allow Excel
    /// to function despite being passed a >8k OBJ Record
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OBJ_Contine : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="size">Size of the record</param>
        public OBJ_Contine(Int32 size)
            : base(size, BiffRec.CONTINUE)
        {
        }
    }

    /// <summary>
    /// ftCmo Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This subrecord stores information about the type of object, the object identifier and the attributes of the object.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftCmo
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [CLSCompliant(false),EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CommonObjectData : IBiff8Structure
    {
        private ushort _ft;
        private ushort _cb;
        private ushort _ot;
        private ushort _id;
        private bool _fLocked;
        private bool _fDefaultSize;
        private bool _fPublished;
        private bool _fPrint;
        private bool _fDisabled;
        private bool _fUIObj;
        private bool _fRecalcObj;
        private bool _fRecalcObjAlways;

        //Begin Properties

        /// <summary>
        /// Gets or sets the RecordType property.
        /// </summary>
        /// <value>ft UINT16</value>
        /// REQUIRED: Must be 0x0015
        public ushort RecordType
        {
            get { return _ft; }
            set { _ft = value; }
        }

        /// <summary>
        /// Gets or sets the DataSize property.
        /// </summary>
        /// <value>Count UINT16</value>
        /// REQUIRED: Must be 0x0012
        public ushort DataSize
        {
            get { return _cb; }
            set { _cb = value; }
        }

        /// <summary>
        /// Gets or sets the ObjectType property.
        /// </summary>
        /// <value>Object type UINT16</value>
        public ushort ObjectType
        {
            get { return _ot; }
            set { _ot = value; }
        }

        /// <summary>
        /// Gets or sets the ObjectId property.
        /// </summary>
        /// <value>Object identifier UINT16</value>
        public ushort ObjectId
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the fLocked property.
        /// </summary>
        /// <value>Object locked CBool</value>
        public bool fLocked
        {
            get { return _fLocked; }
            set { _fLocked = value; }
        }

        /// <summary>
        /// Gets or sets the fDefaultSize property.
        /// </summary>
        /// <value>Default size CBool</value>
        public bool fDefaultSize
        {
            get { return _fDefaultSize; }
            set { _fDefaultSize = value; }
        }

        /// <summary>
        /// Gets or sets the fPublished property.
        /// </summary>
        /// <value>Published CBool</value>
        public bool fPublished
        {
            get { return _fPublished; }
            set { _fPublished = value; }
        }

        /// <summary>
        /// Gets or sets the fPrint property.
        /// </summary>
        /// <value>Printable CBool</value>
        public bool fPrint
        {
            get { return _fPrint; }
            set { _fPrint = value; }
        }

        /// <summary>
        /// Gets or sets the fDisabled property.
        /// </summary>
        /// <value>Disabled CBool</value>
        public bool fDisabled
        {
            get { return _fDisabled; }
            set { _fDisabled = value; }
        }

        /// <summary>
        /// Gets or sets the fUIObj property.
        /// </summary>
        /// <value>UI object CBool</value>
        public bool fUIObj
        {
            get { return _fUIObj; }
            set { _fUIObj = value; }
        }

        /// <summary>
        /// Gets or sets the fRecalcObj property.
        /// </summary>
        /// <value>Recalculate object CBool</value>
        public bool fRecalcObj
        {
            get { return _fRecalcObj; }
            set { _fRecalcObj = value; }
        }

        /// <summary>
        /// Gets or sets the fRecalcObjAlways property.
        /// </summary>
        /// <value>Always recalculate object CBool</value>
        public bool fRecalcObjAlways
        {
            get { return _fRecalcObjAlways; }
            set { _fRecalcObjAlways = value; }
        }

        #region BIFF Serialization

        /// <summary>
        /// Reads the ftCmo
        /// </summary>
        /// <param name="reader">ByteStreamReader</param>
        public void Read(BinaryReader reader)
        {
            // ftCmo is a fixed 22-byte layout. It holds four UINT16 fields, a UINT16 flag word and
            // 12 reserved bytes.
            RecordType = reader.ReadUInt16(); 
            DataSize = reader.ReadUInt16();
            ObjectType = reader.ReadUInt16();
            ObjectId = reader.ReadUInt16();
            UInt16 grbit = reader.ReadUInt16();
            // Bits 0x0002, 0x0020, 0x0040 and the bits above 0x1000 are not mapped, so a
            // read-then-write sequence clears them.
            fLocked = (grbit & 0x0001) == 0x0001;
            fDefaultSize = (grbit & 0x0004) == 0x0004;
            fPublished = (grbit & 0x0008) == 0x0008;
            fPrint = (grbit & 0x0010) == 0x0010;
            fDisabled = (grbit & 0x0080) == 0x0080;
            fUIObj = (grbit & 0x0100) == 0x0100;
            fRecalcObj = (grbit & 0x0200) == 0x0200;
            fRecalcObjAlways = (grbit & 0x1000) == 0x1000;
            // Skips the 12 reserved bytes. Write emits zeros in their place.
            UInt32 tmp = reader.ReadUInt32();
            tmp = reader.ReadUInt32();
            tmp = reader.ReadUInt32();
        }

        /// <summary>
        /// Writes the ftCmo
        /// </summary>
        /// <param name="writer">ByteStreamWriter</param>
        public void Write(BinaryWriter writer)
        {
            // RecordType and DataSize are written back exactly as stored. Unlike the other
            // subrecords, this one does not force its header constants, so a newly built instance
            // must have them set.
            writer.Write(this.RecordType);
            writer.Write(this.DataSize);
            writer.Write(this.ObjectType);
            writer.Write(this.ObjectId);
            UInt16 grbit = 0;
            if (fLocked) { grbit |= 0x0001; }
            if (fDefaultSize) { grbit |= 0x0004; }
            if (fPublished) { grbit |= 0x0008; }
            if (fPrint) { grbit |= 0x0010; }
            if (fDisabled) { grbit |= 0x0080; }
            if (fUIObj) { grbit |= 0x0100; }
            if (fRecalcObj) { grbit |= 0x0200; }
            if (fRecalcObjAlways) { grbit |= 0x1000; }
            writer.Write(grbit);
            writer.Write((UInt32)0);
            writer.Write((UInt32)0);
            writer.Write((UInt32)0);
        }

        #endregion

        /// <summary>
        /// Returns the Biff Record declaration for this record.
        /// </summary>
        /// <value>Returns BiffRec.NOTAVAILABLE</value>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Returns the size of this record.
        /// </summary>
        /// <value>Returns 22</value>
        public int Size
        {
            get { return 22; }
        }
    }

    /// <summary>
    /// ftGmo Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This subrecord specifies that the object is a group of other objects.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftGmo
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GroupObjectData : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GroupObjectData()
            : base(6, BiffRec.NOTAVAILABLE)
        {
        }
    }

    /// <summary>
    /// pictFormat subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// The Cf record specifies the clipboard format for the associated picture.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// Cf (pictFormat)
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [CLSCompliant(false),EditorBrowsable(EditorBrowsableState.Never)]
    public class ClipboardFormatData : IBiff8Structure
    {
        private ushort _ft;
        private ushort _cb;
        private ushort _cf;

        //Begin Properties

        /// <summary>
        /// Gets or sets the RecordType property.
        /// </summary>
        /// <value>ft UINT16. Must be 0x0007.</value>
        public ushort RecordType
        {
            get { return _ft; }
            set { _ft = value; }
        }

        /// <summary>
        /// Gets or sets the DataSize property.
        /// </summary>
        /// <value>Count UINT16. Must be 0x0002.</value>
        public ushort DataSize
        {
            get { return _cb; }
            set { _cb = value; }
        }

        /// <summary>
        /// Gets or sets the ClipboardFormat property.
        /// </summary>
        /// <value>Cf UINT16</value>
        public ushort ClipboardFormat
        {
            get { return _cf; }
            set { _cf = value; }
        }

        #region BIFF Serialization

        /// <summary>
        /// Reads the Cf
        /// </summary>
        /// <param name="reader">ByteStreamReader</param>
        public void Read(BinaryReader reader)
        {
            RecordType = reader.ReadUInt16(); //should be 7
            DataSize = reader.ReadUInt16(); // should be 2
            ClipboardFormat = reader.ReadUInt16();
        }

        /// <summary>
        /// Writes the Cf
        /// </summary>
        /// <param name="writer">ByteStreamWriter</param>
        public void Write(BinaryWriter writer)
        {
            // The header constants are written directly rather than taken from RecordType and
            // DataSize. The result is always a valid 6-byte Cf subrecord, whatever values were
            // read.
            ushort ft = 0x0007;
            ushort cb = 0x0002;
            writer.Write(ft);
            writer.Write(cb);
            writer.Write(ClipboardFormat);
        }
        #endregion

        /// <summary>
        /// Returns the Biff Record declaration for this record.
        /// </summary>
        /// <value>Returns BiffRec.NOTAVAILABLE</value>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Returns the size of this record.
        /// </summary>
        /// <value>Returns 6.</value>
        public int Size
        {
            get { return 6; }
        }
    }

    /// <summary>
    /// ftPioGrbit Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This structure stores information about the object.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// Pictflags (ftPioGrbit)
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FtPioGrbit : IBiff8Structure
    {
        private bool _fAutoPict;
        private bool _fDde;
        private bool _fPrintCalc;
        private bool _fIcon;
        private bool _fCtl;
        private bool _fPrstm;
        private bool _fCamera;
        private bool _fDefaultSize;
        private bool _fAutoLoad;

        /// <summary>
        /// Gets or sets the fAutoPict property.
        /// </summary>
        /// <value>CBool</value>
        public bool fAutoPict
        {
            get { return _fAutoPict; }
            set { _fAutoPict = value; }
        }

        /// <summary>
        /// Gets or sets the DynamicDataExchange property.
        /// </summary>
        /// <value>CBool</value>
        public bool DynamicDataExchange
        {
            get { return _fDde; }
            set { _fDde = value; }
        }

        /// <summary>
        /// Gets or sets the fPrintCalc property.
        /// </summary>
        /// <value>CBool</value>
        public bool fPrintCalc
        {
            get { return _fPrintCalc; }
            set { _fPrintCalc = value; }
        }

        /// <summary>
        /// Gets or sets the fIcon property.
        /// </summary>
        /// <value>CBool</value>
        public bool fIcon
        {
            get { return _fIcon; }
            set { _fIcon = value; }
        }

        /// <summary>
        /// Gets or sets the HasControl property.
        /// </summary>
        /// <value>CBool</value>
        public bool HasControl
        {
            get { return _fCtl; }
            set { _fCtl = value; }
        }

        /// <summary>
        /// Gets or sets the HasStream property.
        /// </summary>
        /// <value>CBool</value>
        public bool HasStream
        {
            get { return _fPrstm; }
            set { _fPrstm = value; }
        }

        /// <summary>
        /// Gets or sets the fCamera property.
        /// </summary>
        /// <value>CBool</value>
        public bool fCamera
        {
            get { return _fCamera; }
            set { _fCamera = value; }
        }

        /// <summary>
        /// Gets or sets the fDefaultSize property.
        /// </summary>
        /// <value>CBool</value>
        public bool fDefaultSize
        {
            get { return _fDefaultSize; }
            set { _fDefaultSize = value; }
        }

        /// <summary>
        /// Gets or sets the fAutoLoad property.
        /// </summary>
        /// <value>CBool</value>
        public bool fAutoLoad
        {
            get { return _fAutoLoad; }
            set { _fAutoLoad = value; }
        }

        #region BIFF Serialization

        /// <summary>
        /// Reads the PictFlags
        /// </summary>
        /// <param name="reader">BinaryReader</param>
        public void Read(BinaryReader reader)
        {
            // The header fields are read only so that the stream advances past them, and they are
            // not checked. Write always emits 8 and 2.
            UInt16 ft = reader.ReadUInt16(); //should be 8
            UInt16 cb = reader.ReadUInt16(); // should be 2
            UInt16 grbit = reader.ReadUInt16();
            fAutoPict = (grbit & 0x0001) == 0x0001;
            DynamicDataExchange = (grbit & 0x0002) == 0x0002;
            fPrintCalc = (grbit & 0x0004) == 0x0004;
            fIcon = (grbit & 0x0008) == 0x0008;
            // HasControl and HasStream are passed to FtPictFmla when OBJ.Read creates it. They
            // have to be decoded before that subrecord is parsed.
            HasControl = (grbit & 0x0010) == 0x0010;
            HasStream = (grbit & 0x0020) == 0x0020;
            fCamera = (grbit & 0x0080) == 0x0080;
            fDefaultSize = (grbit & 0x0100) == 0x0100;
            fAutoLoad = (grbit & 0x0200) == 0x0200;
        }

        /// <summary>
        /// Writes the PictFlags
        /// </summary>
        /// <param name="writer">ByteStreamWriter</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((UInt16)8);
            writer.Write((UInt16)2);
            UInt16 grbit = 0;
            if (fAutoPict) { grbit |= 0x0001; }
            if (DynamicDataExchange) { grbit |= 0x0002; }
            if (fPrintCalc) { grbit |= 0x0004; }
            if (fIcon) { grbit |= 0x0008; }
            if (HasControl) { grbit |= 0x0010; }
            if (HasStream) { grbit |= 0x0020; }
            if (fCamera) { grbit |= 0x0080; }
            if (fDefaultSize) { grbit |= 0x0100; }
            if (fAutoLoad) { grbit |= 0x0200; }
            writer.Write(grbit);
        }
        #endregion

        /// <summary>
        /// Returns the Biff Record declaration for this record.
        /// </summary>
        /// <value>Returns BiffRec.NOTAVAILABLE</value>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Returns the size of this record.
        /// </summary>
        /// <value>Returns 6.</value>
        public int Size
        {
            get { return 6; }
        }
    }

    /// <summary>
    /// ftCbls Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This structure specifies settings for a check box.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftCbls
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CheckBoxLinkData : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CheckBoxLinkData()
            : base(16, BiffRec.NOTAVAILABLE)
        {
        }
    }

    /// <summary>
    /// ftRbo Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This structure specifies style and formatting settings for a radio button.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftRbo
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RadioButtonLinkData : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RadioButtonLinkData()
            : base(10, BiffRec.NOTAVAILABLE)
        {
        }
    }

    /// <summary>
    /// ftSbs Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This structure specifies settings for a scroll bar.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftSbs
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScrollBarData : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ScrollBarData()
            : base(24, BiffRec.NOTAVAILABLE)
        {
        }
    }

    /// <summary>
    /// ftNts Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This subrecord stores the identifier of a note and whether the note is shared.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftNts
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NoteData : IBiff8Structure
    {
        private byte[] _guid;
        private bool _fSharedNote;

        /// <summary>
        /// Constructor
        /// </summary>
        public NoteData()
        {
        }

        /// <summary>
        /// Gets or sets the guid property.
        /// </summary>
        /// <value>byte[] guid</value>
        public byte[] guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the fSharedNote property.
        /// </summary>
        /// <value>CBool</value>
        public bool fSharedNote
        {
            get { return _fSharedNote; }
            set { _fSharedNote = value; }
        }


        #region BIFF Serialization

        /// <summary>
        /// Reads the ftNts
        /// </summary>
        /// <param name="reader">ByteStreamReader</param>
        public void Read(BinaryReader reader)
        {
            UInt16 ft = reader.ReadUInt16();
            UInt16 cb = reader.ReadUInt16();
            // The 16-byte identifier is kept as raw bytes. Write emits the array unchanged, so it
            // must hold exactly 16 bytes. A null or different-length array would produce a
            // subrecord that disagrees with Size.
            guid = reader.ReadBytes(16);
            UInt16 flagint = reader.ReadUInt16();
            // Any nonzero value counts as shared. Write normalises it to 1.
            if (flagint == 0)
            {
                fSharedNote = false;
            }
            else
            {
                fSharedNote = true;
            }
            // Skips 4 trailing bytes, which makes the total 2 + 2 + 16 + 2 + 4 = 26, matching
            // Size.
            byte[] output = reader.ReadBytes(4);
        }

        /// <summary>
        /// Writes the ftNts
        /// </summary>
        /// <param name="writer">ByteStreamWriter</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((UInt16)13);
            // The cb field excludes the 4-byte ft/cb header: 26 - 4 = 22.
            writer.Write((UInt16)(26 - 4));
            writer.Write(guid);
            UInt16 flagint = (ushort)(fSharedNote ? 1 : 0);
            writer.Write(flagint);
            writer.Write((UInt32)0);
        }
        #endregion

        /// <summary>
        /// Returns the Biff Record declaration for this record.
        /// </summary>
        /// <value>Returns BiffRec.NOTAVAILABLE</value>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Returns the size of this record.
        /// </summary>
        /// <value>Returns 26.</value>
        public int Size
        {
            get { return 24 + 2; }
        }
    }

    /// <summary>
    /// ftMacro Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This subrecord stores the formula of the macro attached to the object.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftMacro
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [CLSCompliant(false),EditorBrowsable(EditorBrowsableState.Never)]
    public class FtMacro : IBiff8Structure
    {
        private ObjFmla _fmla;

        /// <summary>
        /// Gets or sets the Formula structure.
        /// </summary>
        /// <value>ObjFmla</value>
        public ObjFmla Formula
        {
            get { return _fmla; }
            set { _fmla = value; }
        }

        #region BIFF Serialization

        /// <summary>
        /// Reads the ftMacro
        /// </summary>
        /// <param name="reader">ByteStreamReader</param>
        public void Read(BinaryReader reader)
        {
            UInt16 ft = reader.ReadUInt16(); // should be 4
            // ftMacro has no separate cb field here. Only ft is read, and the rest of the layout
            // is left to ObjFmla.
            this.Formula = new ObjFmla(false); //false = not a UTF8 string
            this.Formula.Read(reader);
        }

        /// <summary>
        /// Writes the ftMacro
        /// </summary>
        /// <param name="writer">ByteStreamWriter</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write((UInt16)4);
            this.Formula.Write(writer);
        }
        #endregion

        /// <summary>
        /// Returns the Biff Record declaration for this record.
        /// </summary>
        /// <value>Returns BiffRec.NOTAVAILABLE</value>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Returns the size of this record.
        /// </summary>
        /// <value>Returns the size of this record.</value>
        public int Size
        {
            // Two bytes for ft plus the formula's own size. Formula must be set, or this property
            // and Write will throw.
            get { return 2 + this.Formula.Size; }
        }
    }

    /// <summary>
    /// ftCblsData Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This structure specifies style and formatting settings for a check box.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftCblsData
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FtCblsData : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FtCblsData()
            : base(12, BiffRec.NOTAVAILABLE)
        {
        }
    }

    /// <summary>
    /// ftRboData Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This structure specifies style and formatting settings for a radio button.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftRboData
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FtRboData : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FtRboData()
            : base(8, BiffRec.NOTAVAILABLE)
        {
        }
    }

    /// <summary>
    /// ftEdoData Subrecord Structure
    /// </summary>
    /// <remarks>
    /// <para>
    /// This structure specifies style and formatting settings for an edit box.
    /// </para>
    /// <para>
    /// Reference docs:
    /// Excel File Format v5
    /// OBJ Record
    /// ftEdoData
    /// 8.54 BIFF8 Object Records (Record Objs)
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FtEdoData : UndefinedBiff8Structure
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FtEdoData()
            : base(12, BiffRec.NOTAVAILABLE)
        {
        }
    }
}
