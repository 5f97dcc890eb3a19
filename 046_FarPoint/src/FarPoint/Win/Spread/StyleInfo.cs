/*
 * Holds the style settings of a sheet cell or row. Each property has a value field plus one bit in
 * a shared flag word that records whether the property is explicitly set. Setters, ResetXxx
 * methods and IsXxxSet checks keep fields and bits in step, and Compose, Merge and ApplySetValues
 * read those bits so that an unset property never replaces a set one in fill-only mode. The same
 * bits drive binary serialization (a 27-entry bitset whose indices match the flag positions), XML
 * serialization, Equals and the ordering in CompareTo, which descends into borders, cell types,
 * images and number formats. Further members convert to and from the spreadsheet model's border,
 * alignment and extra-data types, and to and from an Appearance object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Permissions;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Runtime.Serialization;
using IBorder = FarPoint.Win.IBorder;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using ImeMode = System.Windows.Forms.ImeMode;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines style settings that apply to a cell or row on a sheet.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(StyleInfoConverter))]
    [FpDescriptionAttribute("StyleInfo.Class")]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Always)]
    public class StyleInfo : BaseStyleInfo, ISerializable, ICanSerializeXml, ISerializeSupport, IComparable, IComparable<StyleInfo>
    {
        /// <summary>
        /// Exposes the raw flag word. Bit n matches index n of the "ps" bitset written by
        /// GetObjectData. For example, bit 10 (1024) is the bit the Parent setter raises. Code that
        /// copies this word moves every "is set" mark at once and leaves the values themselves
        /// untouched.
        /// </summary>
        internal int PropertySetInt
        {
            get { return _propSetInt; }
            set { _propSetInt = value; }
        }

        /// <summary>
        /// Packs a BitArray into one int. CopyTo fills the int's bits from index 0 upward, so a set
        /// whose entries 0 and 2 are true yields 1 + 4 = 5. A single int holds up to 32 entries;
        /// the set written by GetObjectData has 27.
        /// </summary>
        internal static int BitArrayToInt32(BitArray bits)
        {
            int[] values = new int[1];
            bits.CopyTo(values, 0);
            return values[0];
        }
        /// <summary>
        /// Raises one flag bit and leaves the others as they are. Every caller in this class passes
        /// a single power of two, for example 4 for horizontal alignment or 1024 for the parent.
        /// </summary>
        internal void SetPropertyFlag(int flag)
        {
            _propSetInt |= flag;
        }
        /// <summary>
        /// Clears one flag bit with AND NOT. With the word at 5 (bits 0 and 2), clearing 4 leaves
        /// 1, and clearing a bit that is already clear changes nothing.
        /// </summary>
        internal void ClearPropertyFlag(int flag)
        {
            _propSetInt &= ~flag;
        }

        /// <summary>
        /// Defaults used by Reset and by the per-property ResetXxx methods. Some setters also
        /// compare against them to decide whether a value counts as set: NoteIndicatorColor against
        /// red, NoteIndicatorSize against 3 by 3, and the lock colors and font against Color.Empty
        /// and null.
        /// </summary>
        private static readonly CellHorizontalAlignment DefaultHorizontalAlignment = CellHorizontalAlignment.General;
        private static readonly CellVerticalAlignment DefaultVerticalAlignment = CellVerticalAlignment.General;
        private static readonly SpreadFontStyle DefaultFontStyle = null;
        private static readonly IBorder DefaultBorder = null;
        private static readonly CellType.IEditor DefaultEditor = null;
        private static readonly CellType.IRenderer DefaultRenderer = null;
        private static readonly CellType.IFormatter DefaultFormatter = null;
        private static readonly Color DefaultLockBackColor = Color.Empty;
        private static readonly Color DefaultLockForeColor = Color.Empty;
        private static readonly Font DefaultLockFont = null;
        private static readonly Color DefaultNoteIndicatorColor = Color.Red;
        private static readonly Size DefaultNoteIndicatorSize = new Size(3, 3);
        private static readonly bool DefaultCanFocus = true;
        private static readonly bool DefaultTabStop = true;
        private static readonly NoteIndicatorPosition DefaultNoteIndicatorPosition = NoteIndicatorPosition.TopRight;
        private static readonly NoteStyle DefaultNoteStyle = NoteStyle.PopupNote;
        private static readonly VisualStyles DefaultVisualStyles = VisualStyles.Auto;
        /// <summary>
        /// Number of flag positions handled here. The binary bitset has entries 0 to 26, and
        /// IsPropertySet treats any style id outside 0 to 26 as not set.
        /// </summary>
        private const int PropertyCount = 27;
        /// <summary>
        /// CompareTo uses this mark to put built-in styles after all others, whatever their
        /// properties.
        /// </summary>
        internal bool IsBuiltIn = false;

        /// <summary>
        /// Value fields. Each is paired with a bit in _propSetInt; the setters raise or clear that
        /// bit, while direct field writes, as in Reset, CopyTo or ApplyExtendData, do not.
        /// </summary>
        private int textIndent = 0;
        private CellHorizontalAlignment horizontalAlignment;
        private CellVerticalAlignment verticalAlignment;
        private IBorder border;
        private CellType.IEditor editor;
        private CellType.IRenderer renderer;
        private CellType.IFormatter formatter;
        private Font lockFont;
        private Color lockBackColor;
        private Color lockForeColor;

        /// <summary>
        /// For the IME modes and the input scope, "set" means the value differs from Inherit. Both
        /// their setters and their IsXxxSet checks use that test.
        /// </summary>
        private ImeMode imeMode = ImeMode.Inherit;
        private ImeSentenceMode imeSentenceMode;
        /// <summary>
        /// Optional font-style override. The FontStyle getter merges it with Font.Style, and null
        /// means no override; Compose either merges it or replaces it.
        /// </summary>
        private SpreadFontStyle fontStyle;
		/// <summary>
		/// Companion mark for ForeColor. Compose copies it whenever it copies ForeColor, and
		/// GetAppearance passes it on as Appearance.UseGdiFont.
		/// </summary>
		private bool ecfForeColorSet = false;

        private static ImeMode DefaultImeMode = ImeMode.Inherit;
        private static ImeSentenceMode DefaultImeSentenceMode = ImeSentenceMode.Inherit;

        private static InputScopeNameValue DefaultInputScope = InputScopeNameValue.Inherit;
        private InputScopeNameValue inputScope = DefaultInputScope;

        /// <summary>
        /// When reset is false the constructor skips Reset entirely. Fields keep their declaration
        /// values, so cellPadding stays null, and _xfId becomes int.MinValue, which fails the
        /// "_xfId &gt;= 0" test GetObjectData uses for entry 26.
        /// </summary>
        internal StyleInfo(bool reset)
        {
            if (reset)
                Reset();
            else
                this._xfId = int.MinValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleInfo"/> class.
        /// </summary>
        public StyleInfo()
        {
            // Reset writes every default and attaches a fresh empty CellPadding, so a new style
            // starts from known values with a padding object already subscribed for change events.
            Reset();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleInfo"/> class based on the specified, named <see cref="StyleInfo"/> instance.
        /// </summary>
        /// <param name="parentName">A <see cref="StyleInfo.Parent"/>.</param>
        public StyleInfo(string parentName) : this()
        {
            // Assigned through the setter, so bit 10 is raised for a non-empty name and cleared
            // for null or "".
            Parent = parentName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleInfo"/> class.
        /// </summary>
        /// <param name="info">The <see cref="StyleInfo"/> to copy.</param>
        public StyleInfo(StyleInfo info)
        {
            // Creates an empty padding object before copying. CopyTo copies padding values only
            // into an existing object, and this constructor does not call Reset, so without this
            // line the copy would have no padding object.
            SetCellPadding(null);
            // CopyFrom copies every field and the whole flag word from info. A null argument is
            // ignored, which leaves a style holding only the empty padding.
            CopyFrom(info);
        }
                        
        static StyleInfo()
        {
            // The static constructor runs once, before the first instance is built or any static
            // member is used, so the base type's initial Locked value is set for every StyleInfo.
            InitializeBaseDefaults();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleInfo"/> class based on the specified, named <see cref="StyleInfo"/> instance.
        /// </summary>
        /// <param name="parentName">A <see cref="StyleInfo.Parent"/>.</param>
        /// <param name="style">The <see cref="StyleInfo"/> style used to initialize the current class instance.</param>
        public StyleInfo(string parentName, StyleInfo style) : this(parentName)
        {
            // CopyFrom also copies the source's parent field and flag word, overwriting the name
            // that this(parentName) stored.
            CopyFrom(style);
            // Reapplies the requested parent so it takes priority over the copied one, and bit 10
            // again matches the stored name.
            Parent = parentName;
        }
                
        #region ISerializable Members

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleInfo"/> class.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/>.</param>
        /// <param name="context">A <see cref="StreamingContext"/>.</param>
        protected StyleInfo(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("StyleInfo_saveVersion");
            
            // The bitset records which keys were written. A key is read only when its entry is
            // true, because GetObjectData adds a key only for a set property; asking for a missing
            // key would fail.
            BitArray ps = (BitArray)info.GetValue("ps",typeof(BitArray));
            // Reset runs first so every property without a saved value falls back to its default.
            Reset();

			// The saved bits become the flag word, and they are assigned after Reset because Reset
			// itself clears bit 18 through SetCellPadding. Each setter below then derives its own
			// bit again from the loaded value.
			_propSetInt = BitArrayToInt32(ps);

            {
                // Values go through their setters, so each one is stored and also re-marks its
                // bit. For example, a NoteIndicatorColor loaded as red clears bit 13 even though
                // the saved entry was true.
                if(ps[0]) BackColor =(Color)info.GetValue("bc",typeof(Color));
                if(ps[1]) ForeColor=(Color)info.GetValue("fc",typeof(Color));
                if(ps[2]) HorizontalAlignment = (CellHorizontalAlignment)info.GetValue("ha",typeof(CellHorizontalAlignment));
                if (ps[3]) VerticalAlignment = (CellVerticalAlignment)info.GetValue("va", typeof(CellVerticalAlignment));
                if(ps[4]) Font=(Font)info.GetValue("fn",typeof(Font));
                // Interface-typed values are fetched as object and then cast, since the stored
                // instance can be any type that implements the interface.
                if(ps[5]) Border=(IBorder)info.GetValue("bd",typeof(object));
                if(ps[6]) Editor=(CellType.IEditor)info.GetValue("ed",typeof(object));
                if(ps[7]) Renderer=(CellType.IRenderer)info.GetValue("rd",typeof(object));
                if(ps[8]) Formatter=(CellType.IFormatter)info.GetValue("ft",typeof(object));
                if(ps[9]) Locked=info.GetBoolean("lk");
                
                if(ps[10]) Parent=info.GetString("pa");
                

                // Entries past 10 are guarded by the set's length. A bitset with fewer than 27
                // entries therefore still loads, and the properties it lacks keep their Reset
                // defaults.
                int bitsetLength = ps.Length;
                if(bitsetLength > 11 && ps[11]) NoteStyle=(NoteStyle) info.GetValue("ns",typeof(NoteStyle));
                if(bitsetLength > 12 && ps[12]) TabStop=info.GetBoolean("ts");

                if(bitsetLength > 13 && ps[13]) NoteIndicatorColor=(Color) info.GetValue("cnic",typeof(Color));
                if(bitsetLength > 14 && ps[14]) CanFocus=info.GetBoolean("cf");
                if(bitsetLength > 15 && ps[15]) VisualStyles=(VisualStyles)info.GetValue("vs",typeof(VisualStyles));
                if(bitsetLength > 16 && ps[16]) TextIndent=(int)info.GetValue("ti", typeof(int));
                if(bitsetLength > 17 && ps[17]) NoteIndicatorSize=(Size) info.GetValue("cnisize",typeof(Size));

                if(bitsetLength > 18 && ps[18]) CellPadding= (CellPadding) info.GetValue("cpd",typeof(CellPadding));
                if(bitsetLength > 19 && ps[19]) NoteIndicatorPosition=(NoteIndicatorPosition)info.GetValue("cniposition",typeof(NoteIndicatorPosition));
                if(bitsetLength > 20 && ps[20]) ImeMode = (ImeMode)info.GetValue("ime",typeof(ImeMode));
                if (bitsetLength > 21 && ps[21]) ImeSentenceMode = (ImeSentenceMode)info.GetValue("imese",typeof(ImeSentenceMode));
				if (bitsetLength > 22 && ps[22]) InputScope = (InputScopeNameValue)info.GetValue("inputScope", typeof(InputScopeNameValue));
                if (bitsetLength > 23 && ps[23]) LockBackColor = (Color)info.GetValue("lockBackColor", typeof(Color));
                if (bitsetLength > 24 && ps[24]) LockForeColor = (Color)info.GetValue("lockForeColor", typeof(Color));
                if (bitsetLength > 25 && ps[25]) LockFont = (Font)info.GetValue("lockFont", typeof(Font));
                // Entry 26 carries _xfId. Without it, _xfId becomes int.MinValue, the same
                // "absent" marker GetObjectData tests with "_xfId >= 0".
                if (bitsetLength > 26 && ps[26]) _xfId = (int)info.GetValue("xfId", typeof(int)); else this._xfId = int.MinValue;
            }
        }

        /// <summary>
        /// Invokes serialization.
        /// </summary>
        /// <param name="info">Specifies the provider of serialization data.</param>
        /// <param name="context">Specifies the source and destination contexts for the formatter.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // One entry per flag position. Entries 0 to 25 mirror the IsXxxSet checks, and entry
            // 26 records whether _xfId holds a value of zero or more. Some checks read bits and
            // others read values (TextIndent, Border, the cell-type slots and the IME settings),
            // so each entry follows its own check's rule.
            BitArray ps = new BitArray(PropertyCount, false);
            ps[0]=IsBackColorSet();
            ps[1]=IsForeColorSet();
            ps[2]=IsHorizontalAlignmentSet();
            ps[3]=IsVerticalAlignmentSet();
            ps[4]=IsFontSet();
            ps[5]=IsBorderSet();
            ps[6]=IsEditorSet();
            ps[7]=IsRendererSet();
            ps[8]=IsFormatterSet();
            ps[9]=IsLockedSet();
            ps[10]=IsParentSet();
            ps[11]=IsNoteStyleSet();
            ps[12]=IsTabStopSet();
            ps[13]=IsNoteIndicatorColorSet();
            ps[14]=IsCanFocusSet();
            ps[15]=IsVisualStyleSet();
            ps[16]=IsTextIndentSet();
            ps[17]=IsNoteIndicatorSizeSet();
            ps[18]=IsCellPaddingSet();
            ps[19]=IsNoteIndicatorPositionSet();
            ps[20]=IsImeModeSet();
            ps[21]=IsImeSentenceModeSet();
			ps[22] = IsInputScopeSet();
            ps[23] = IsLockBackColorSet();
            ps[24] = IsLockForeColorSet();
            ps[25] = IsLockFontSet();
            ps[26] = this._xfId >= 0;

            // Written first under a fixed key. The reading constructor fetches it by the same key
            // before the bitset.
            info.AddValue("StyleInfo_saveVersion",0);

            // Values follow under short fixed keys, only for true entries. The reading constructor
            // uses these exact keys and tests the same entry before each read, so changing a key
            // or an index on one side only breaks the round trip.
            info.AddValue("ps",ps);
            if(ps[0])info.AddValue("bc",BackColor);
            if(ps[1])info.AddValue("fc",ForeColor);
            if(ps[2])info.AddValue("ha",HorizontalAlignment);
            if(ps[3])info.AddValue("va",VerticalAlignment);
            if(ps[4])info.AddValue("fn",Font);
            if(ps[5])info.AddValue("bd",Border);
            if(ps[6])info.AddValue("ed",Editor);
            if(ps[7])info.AddValue("rd",Renderer);
            if(ps[8])info.AddValue("ft",Formatter);
            if(ps[9])info.AddValue("lk",Locked);

            if(ps[10])info.AddValue("pa",Parent);
            if(ps[11])info.AddValue("ns",NoteStyle);
            if(ps[12])info.AddValue("ts",TabStop);

            if(ps[13])info.AddValue("cnic",NoteIndicatorColor);
            if(ps[14])info.AddValue("cf",CanFocus);
            if(ps[15])info.AddValue("vs",VisualStyles);
            if(ps[16])info.AddValue("ti",TextIndent);
            if(ps[17])info.AddValue("cnisize",NoteIndicatorSize);
            if(ps[18])info.AddValue("cpd",CellPadding);
            if(ps[19])info.AddValue("cniposition",NoteIndicatorPosition);
            if(ps[20])info.AddValue("ime",ImeMode);
            if(ps[21])info.AddValue("imese",ImeSentenceMode);
			if (ps[22]) info.AddValue("inputScope", InputScope);
            if (ps[23]) info.AddValue("lockBackColor", LockBackColor);
            if (ps[24]) info.AddValue("lockForeColor", LockForeColor);
            if (ps[25]) info.AddValue("lockFont", LockFont);
            if(ps[26]) info.AddValue("xfId", this._xfId);
        }

        #endregion

        #region ICanSerializeXml Members

        /// <summary>
        /// Serializes the object using <see cref="XmlTextWriter"/>.
        /// </summary>
        /// <param name="w">The <see cref="XmlTextWriter"/> used to serialize the object.</param>
        /// <returns>If true, serialization succeeded. Otherwise, serialization failed.</returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // CellType is non-null only when editor, renderer and formatter hold one and the same
            // ICellType object. In that case a single CellType element stands for all three, and
            // the separate Editor, Formatter and Renderer elements are skipped.
            bool hasNewCT = (CellType != null);

            // Parent is written as an attribute and must come first. An XML writer accepts
            // attributes on the current element only before any child content, and every other
            // property below is written as a child element.
            if(IsPropertySet(SheetStyleProperty.Parent))
            {
                w.WriteAttributeString("Parent",Parent);
            }

            if(IsPropertySet(SheetStyleProperty.BackColor))
            {
                // Colors, fonts and enums have dedicated Serializer helpers. Deserialize reads
                // colors back with DeserializeColorValue, enums with DeserializeEnumValue, and
                // fonts from an extracted node.
                Serializer.SerializeColor(BackColor,"BackColor",w);
            }
            if(IsPropertySet(SheetStyleProperty.Border))
            {
                Serializer.SerializeObject(Border,"Border",w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if(hasNewCT)
            {
                Serializer.SerializeObject(CellType,"CellType",w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            // Without a combined cell type, each of the three slots is written separately, and
            // only when its flag is set.
            if(!hasNewCT && IsPropertySet(SheetStyleProperty.Editor))
            {
                Serializer.SerializeObject(Editor,"Editor",w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if(IsPropertySet(SheetStyleProperty.Font))
            {
                Serializer.SerializeFont(Font,"Font",w);
            }
            if(IsPropertySet(SheetStyleProperty.ForeColor))
            {
                Serializer.SerializeColor(ForeColor,"ForeColor",w);
            }
            if(!hasNewCT && IsPropertySet(SheetStyleProperty.Formatter))
            {
                Serializer.SerializeObject(Formatter,"Formatter",w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if(IsPropertySet(SheetStyleProperty.HorizontalAlignment))
            {
                Serializer.SerializeEnum(HorizontalAlignment,"HorizontalAlignment",w);
            }
            if(IsPropertySet(SheetStyleProperty.Locked))
            {
                // bool.ToString produces "True" or "False". Deserialize lowercases this text
                // before calling XmlConvert.ToBoolean, which accepts only "true", "false", "1" or
                // "0".
                w.WriteElementString("Locked",Locked.ToString());
            }
            if(!hasNewCT && IsPropertySet(SheetStyleProperty.Renderer))
            {
                Serializer.SerializeObject(Renderer,"Renderer",w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if(IsPropertySet(SheetStyleProperty.VerticalAlignment))
            {
                Serializer.SerializeEnum(VerticalAlignment,"VerticalAlignment",w);
            }
            if(IsPropertySet(SheetStyleProperty.NoteStyle))
			{
				Serializer.SerializeEnum(NoteStyle, "NoteStyle", w);
			}
			if(IsPropertySet(SheetStyleProperty.CanFocus))
            {
                w.WriteElementString("CanFocus",CanFocus.ToString());
            }
			if(IsPropertySet(SheetStyleProperty.TabStop))
			{
                w.WriteElementString("TabStop",TabStop.ToString());   
			}
			if(IsPropertySet(SheetStyleProperty.NoteIndicatorColor))
			{
                Serializer.SerializeColor(NoteIndicatorColor, "NoteIndicatorColor", w);
			}
			if(IsPropertySet(SheetStyleProperty.NoteIndicatorSize))
			{
                // The size goes through SizeConverter with the invariant culture, so the text does
                // not depend on the current culture. Deserialize parses it back with
                // ConvertFromInvariantString.
                System.Drawing.SizeConverter converter = new System.Drawing.SizeConverter();
                string strVal = converter.ConvertToInvariantString(NoteIndicatorSize);
                Serializer.SerializeObject(strVal, "NoteIndicatorSize", w);
			}
			if(IsPropertySet(SheetStyleProperty.NoteIndicatorPosition))
			{
                Serializer.SerializeEnum(NoteIndicatorPosition, "NoteIndicatorPosition", w);
			}
            if(IsPropertySet(SheetStyleProperty.VisualStyles))
            {
                Serializer.SerializeEnum(VisualStyles, "VisualStyles", w);
            }
            if(IsPropertySet(SheetStyleProperty.TextIndent))
            {
                // The indent is written as a plain object. Deserialize reads its text back with
                // XmlConvert.ToInt32.
                Serializer.SerializeObject(TextIndent, "TextIndent", w);
            }
            if(IsPropertySet(SheetStyleProperty.CellPadding))
            {
                Serializer.SerializeObject(this.CellPadding,"CellPadding",w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            if (IsPropertySet(SheetStyleProperty.ImeMode))
            {
                // IME and input-scope enums are written as plain objects. Deserialize rebuilds
                // them with CreateObjectInstanceAndDeserialize rather than reading text.
                Serializer.SerializeObject(ImeMode, "ImeMode", w);
            }

			if (IsPropertySet(SheetStyleProperty.ImeSentenceMode))
            {
                Serializer.SerializeObject(this.ImeSentenceMode, "ImeSentenceMode", w);
            }

			if (IsPropertySet(SheetStyleProperty.InputScope))
			{
				Serializer.SerializeObject(InputScope, "InputScope", w);
			}

            if (IsPropertySet(SheetStyleProperty.LockBackColor))
            {
                Serializer.SerializeColor(LockBackColor, "LockBackColor", w);
            }
            if (IsPropertySet(SheetStyleProperty.LockForeColor))
            {
                Serializer.SerializeColor(LockForeColor, "LockForeColor", w);
            }
            if (IsPropertySet(SheetStyleProperty.LockFont))
            {
                Serializer.SerializeFont(LockFont, "LockFont", w);
            }
            
            // Reports success on every path. A property whose flag is clear is simply left out of
            // the output.
            return true;
        }

        /// <summary>
        /// Deserializes the object using <see cref="XmlNodeReader"/>.
        /// </summary>
        /// <param name="r">The <see cref="XmlNodeReader"/> used to deserialize the object.</param>
        /// <returns>If true, deserialization succeeded. Otherwise, deserialization failed.</returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // Controls whether the loop advances. Helpers that consume a whole element set it
            // false, so the node they stop on is examined on the next pass instead of being
            // skipped by another Read.
            bool read = true;
            // One flag per property whose value is plain text. An Element node raises the flag,
            // the following Text node is applied to that property, and the matching EndElement
            // lowers it again.
            bool parseBackColor = false;
			bool parseForeColor = false;
            bool parseHorizontalAlignment  = false;            
            bool parseLocked = false;
			bool parseVerticalAlignment = false;
            bool parseNoteStyle = false;
            bool parseCanFocus = false;
            bool parseTabStop = false;
            bool parseNoteIndicatorColor = false;
            bool parseNoteIndicatorSize = false;
            bool parseNoteIndicatorPosition = false;
            bool parseVisualStyles = false;
            bool parseTextIndent = false;
            bool parseLockBackColor  = false;
            bool parseLockForeColor = false;

            // A missing Parent attribute clears the parent, so deserializing into a style that
            // already had one leaves it without a parent and with bit 10 cleared.
            if(r.MoveToAttribute("Parent"))
            {
                Parent = r.Value;
            }
            else
            {
                Parent = null;
            }
            // An empty element has no children, so every other property keeps its current value.
            if (r.IsEmptyElement)
                return true;

            while(true)
            {
                if(read)
                {
                    // The loop ends only when the reader has no more nodes.
                    if(!r.Read())
                        break;
                }
                else
                    read = true;
                
                switch(r.NodeType)
                {

                    // The element name picks the property. Names matched by none of these branches
                    // are ignored, and so is their text, because no parse flag is raised for them.
                    case System.Xml.XmlNodeType.Element:                        
                        if(r.Name.Equals("BackColor"))
                        {
							parseBackColor = true;
                        }
                        else if(r.Name.Equals("Border"))
                        {
                            // The helper builds the instance and reads its subtree. A null result
                            // keeps the current Border, and the helper's stopping node is
                            // processed next because read is false.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IBorder));
                            if (o != null) this.Border = (IBorder)o;
                            read = false;
                        }
                        else if(r.Name.Equals("CellType"))
						{
							// A CellType element fills editor, renderer and formatter together
							// through the CellType setter, matching how Serialize writes one
							// element for all three.
							object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(CellType.ICellType));
                            if (o != null) this.CellType = (CellType.ICellType)o;
                            read = false;
						}
						else if(r.Name.Equals("Editor"))
						{
							object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(CellType.IEditor));
                            if (o != null) this.Editor = (CellType.IEditor)o;
                            read = false;
						}
						else if(r.Name.Equals("Font"))
						{
							// A font is rebuilt from an extracted copy of its element rather than
							// from a text node, so Font has no parse flag.
							this.Font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
							read = false;
						}
						else if(r.Name.Equals("ForeColor"))
						{
                            parseForeColor = true;
						}
						else if(r.Name.Equals("Formatter"))
						{
							object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(CellType.IFormatter));
                            if (o != null) this.Formatter = (CellType.IFormatter)o;
                            read = false;
						}
						else if(r.Name.Equals("HorizontalAlignment"))
						{
							parseHorizontalAlignment = true;
						}
						else if(r.Name.Equals("Locked"))
						{
							parseLocked = true;
						}
						else if(r.Name.Equals("Renderer"))
						{
							object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(CellType.IRenderer));
							if (o != null) this.Renderer = (CellType.IRenderer)o;
                            read = false;
						}
						else if(r.Name.Equals("VerticalAlignment"))
						{
							parseVerticalAlignment = true;
						}
						else if(r.Name.Equals("NoteStyle"))
						{
                            parseNoteStyle = true;
						}
						else if(r.Name.Equals("CanFocus"))
						{
                            parseCanFocus = true;
						}
						else if(r.Name.Equals("TabStop"))
						{
                            parseTabStop = true;
						}
						else if(r.Name.Equals("NoteIndicatorColor"))
						{
                            parseNoteIndicatorColor = true;
						}
						else if(r.Name.Equals("NoteIndicatorSize"))
						{
                            parseNoteIndicatorSize = true;
						}
						else if(r.Name.Equals("NoteIndicatorPosition"))
						{
                            parseNoteIndicatorPosition = true;
						}
						else if( r.Name.Equals("VisualStyles")   )
						{
                            parseVisualStyles = true;
						}
                        else if (r.Name.Equals("TextIndent"))
                        {
                            parseTextIndent = true;
                        }
                        else if (r.Name.Equals("LockBackColor"))
                        {
                            parseLockBackColor = true;
                        }
                        else if (r.Name.Equals("LockForeColor"))
                        {
                            parseLockForeColor = true;
                        }
                        else if (r.Name.Equals("LockFont"))
                        {
                            // Like Font, LockFont is rebuilt from an extracted node and has no
                            // parse flag of its own.
                            LockFont = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                            read = false;
                        }
                        else if (r.Name.Equals("ImeMode"))
                        {
                            // Enum IME values are rebuilt as objects, the counterpart of
                            // SerializeObject in Serialize.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ImeMode));
                            if (o != null) this.ImeMode = (ImeMode)o;
                            read = false;
                        }
						else if (r.Name.Equals("ImeSentenceMode"))
                        {
                            object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ImeSentenceMode));
                            if (o != null) this.ImeSentenceMode = (ImeSentenceMode)o;
                            read = false;
                        }
						else if (r.Name.Equals("InputScope"))
						{
							object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(InputScopeNameValue));
							if (o != null) this.InputScope = (InputScopeNameValue)o;
							read = false;
						}
                        else if(r.Name.Equals("CellPadding") )
                        {
                            // Padding is rebuilt as a whole object and assigned through the
                            // setter, which subscribes to its change events and derives bit 18
                            // from whether it is empty.
                            object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.Win.Spread.CellPadding));
                            if (o != null) this.CellPadding = (CellPadding)o;
                            read = false;
                        }
						break;
                    // Only the first raised flag in this chain receives the text. Serialize never
                    // nests these elements, so at most one flag is raised while its output is
                    // read.
                    case System.Xml.XmlNodeType.Text:
                        if(parseBackColor)
                        {
                            this.BackColor = Serializer.DeserializeColorValue(r.Value);                            
                        }
						else if(parseForeColor)
						{
							this.ForeColor = Serializer.DeserializeColorValue(r.Value);                            
						}
						else if(parseHorizontalAlignment)
						{
							this.HorizontalAlignment = (CellHorizontalAlignment)Serializer.DeserializeEnumValue(r.Value,typeof(CellHorizontalAlignment));
						}
						else if(parseLocked)
						{
							// Lowercasing turns "True" from bool.ToString into "true", the form
							// XmlConvert.ToBoolean accepts. Any other text throws a
							// FormatException.
							this.Locked = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if(parseVerticalAlignment)
						{
							this.VerticalAlignment = (CellVerticalAlignment)Serializer.DeserializeEnumValue(r.Value,typeof(CellVerticalAlignment));
                        }
                        else if(parseNoteStyle)
						{
							this.NoteStyle = (NoteStyle)Serializer.DeserializeEnumValue(r.Value,typeof(NoteStyle));
						}
						else if(parseCanFocus)
						{
							this.CanFocus = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if(parseTabStop)
						{
							this.TabStop = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if(parseNoteIndicatorColor)
						{
                            this.NoteIndicatorColor =  Serializer.DeserializeColorValue(r.Value);
						}
						else if(parseNoteIndicatorSize)
						{
                            System.Drawing.SizeConverter fc = new System.Drawing.SizeConverter();
                            // Parses the invariant text written by Serialize back into a Size. The
                            // NoteIndicatorSize setter rejects a negative width or height with
                            // ArgumentOutOfRangeException.
                            Size newValue = (Size)fc.ConvertFromInvariantString(r.Value);
                            this.NoteIndicatorSize = newValue;
						}
						else if(parseNoteIndicatorPosition)
						{
							this.NoteIndicatorPosition = (NoteIndicatorPosition)Serializer.DeserializeEnumValue(r.Value,typeof(NoteIndicatorPosition));
						}
						else if(parseVisualStyles)
						{
							this.VisualStyles = (VisualStyles)Serializer.DeserializeEnumValue(r.Value,typeof(VisualStyles));
						}
                        else if (parseTextIndent)
                        {
                            // XmlConvert parses without regard to culture. A negative number
                            // reaches the TextIndent setter, which throws.
                            this.TextIndent = System.Xml.XmlConvert.ToInt32(r.Value);
                        }
                        else if (parseLockBackColor)
                        {
                            this.LockBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (parseLockForeColor)
                        {
                            this.LockForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
						break;
                    // Each EndElement lowers the flag of the element that closes, so later text is
                    // not applied to that property.
                    case System.Xml.XmlNodeType.EndElement:
                        if(parseBackColor &&  r.Name.Equals("BackColor"))
                        {
                            parseBackColor = false;
                        }
                        else if(parseForeColor &&  r.Name.Equals("ForeColor"))
                        {
                            parseForeColor = false;
						}
						else if(parseHorizontalAlignment && r.Name.Equals("HorizontalAlignment"))
						{
							parseHorizontalAlignment = false;
						}
						else if(parseLocked && r.Name.Equals("Locked"))
						{
							parseLocked = false;
						}
                        else if (parseLockBackColor && r.Name.Equals("LockBackColor"))
                        {
                            parseLockBackColor = false;
                        }
                        else if (parseLockForeColor && r.Name.Equals("LockForeColor"))
                        {
                            parseLockForeColor = false;
                        }
						else if(parseVerticalAlignment && r.Name.Equals("VerticalAlignment"))
						{
							parseVerticalAlignment = false;
						}
						else if(parseNoteStyle && r.Name.Equals("NoteStyle"))
						{
							parseNoteStyle = false;
						}
			            else if(parseCanFocus && r.Name.Equals("CanFocus"))
						{
							parseCanFocus = false;
						}
						else if(parseTabStop && r.Name.Equals("TabStop"))
						{
							parseTabStop = false;
						}
                        
						if(parseNoteIndicatorColor && r.Name.Equals("NoteIndicatorColor"))
						{
							parseNoteIndicatorColor = false;
						}
						if(parseNoteIndicatorSize && r.Name.Equals("NoteIndicatorSize"))
						{
							 parseNoteIndicatorSize = false;
						}
						if(parseNoteIndicatorPosition && r.Name.Equals("NoteIndicatorPosition"))
						{
							parseNoteIndicatorPosition = false;
						}
						if(parseVisualStyles && r.Name.Equals("VisualStyles"   ))
						{
							parseVisualStyles = false;
						}
						if(parseTextIndent && r.Name.Equals("TextIndent"))
						{
							parseTextIndent = false;
						}
                               
                        break;
                }
                
            }
            // Returns true whenever the loop finishes. Bad values surface as exceptions from the
            // parsers or setters.
            return true;
        }

        /// <summary>
        /// Gets whether the object can serialize.
        /// </summary>
        [Browsable(false)]
        public bool CanSerializeXml
        {
            get
            {
                // Applies two tests in order. First, every part that implements ICanSerializeXml
                // must report true. Then every non-null part must implement ISerializeSupport. An
                // editor reporting CanSerializeXml false makes the result false before the second
                // test runs.
                bool flag = true;
                if (flag && Editor is ICanSerializeXml)
                {
                    flag = ((ICanSerializeXml)Editor).CanSerializeXml;
                }
                if (flag && Renderer is ICanSerializeXml)
                {
                    flag = ((ICanSerializeXml)Renderer).CanSerializeXml;
                }
                if (flag && Formatter is ICanSerializeXml)
                {
                    flag = ((ICanSerializeXml)Formatter).CanSerializeXml;
                }
                if (flag && CellType is ICanSerializeXml)
                {
                    flag = ((ICanSerializeXml)CellType).CanSerializeXml;
                }
                if(!flag) 
                    return false;

                // The nested checks return true only when all four parts are null or
                // ISerializeSupport; a single failing part falls through to false.
                if(Editor==null || Editor is ISerializeSupport)
                    if(Renderer==null || Renderer is ISerializeSupport)
                        if(Formatter==null || Formatter is ISerializeSupport)
                            if(CellType==null || CellType is ISerializeSupport)
                                return true;
                return false;
            }
        } 
        #endregion
        
		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
        public virtual object Clone()
        {
			// Same as the copy constructor. Values and the flag word are copied, and padding
			// values go into the clone's own padding object, but border, editor, renderer,
			// formatter, lockFont and the font-style override are the same objects in both.
			return new StyleInfo(this);
        }

        #region Font Properties
        /// <summary>
        /// Gets the font style applied to text.
        /// </summary>
        [Browsable(false)]
        public virtual FontStyle FontStyle
        {
            get
            {
                // With an override present, the result combines it with Font.Style when a Font
                // exists, or uses the override alone when Font is null. Without an override the
                // result is Font.Style, or Regular when there is no font.
                if(HasFontStyleSet())
                {
                    if(Font==null)
                        return fontStyle.GetWindowFontSyle();
                    else
                    {
                        SpreadFontStyle fs =  SpreadFontStyle.FromDrawingFontStyle(Font.Style);
                        fs = SpreadFontStyle.Merge(fontStyle, fs);
                        return fs.GetWindowFontSyle();
                    }
                }
                else
                {
                    if(Font!=null)
                        return Font.Style;
                    else 
                        return FontStyle.Regular;
                }            
            }
        }

        /// <summary>
        /// Gets or sets the parent of the specified <see cref="StyleInfo"/>.
        /// </summary>
        [FpDescription("StyleInfo.Parent")]
        public virtual string Parent
        {
            get
            {
                // A null parent is reported as an empty string, so readers never see null.
                if(parent==null)
                    return string.Empty;
                return parent;
            }
            set
            {
                parent = value;
                // Null and "" both mean "no parent" and clear bit 10; any other string raises it.
                if (value == null || value.Length == 0)
                {
                    ClearPropertyFlag(1024);
                }
                else
                {
                    SetPropertyFlag(1024);
                }
            }
        }

        private bool ShouldSerializeParent()
        {
            // Designers call ShouldSerializeXxx methods to decide whether to persist a property.
            // This one persists the parent only when it is non-empty.
            return !string.IsNullOrEmpty(parent);
        }

        /// <summary>
        /// An override counts only when the object exists and itself reports a style bit set.
        /// </summary>
        internal bool HasFontStyleSet()
        {
            return fontStyle!=null && fontStyle.IsFontStyleSet();
        }

        /// <summary>
        /// Raw access to the override object. Compose merges it in merge mode and replaces it in
        /// overlay mode.
        /// </summary>
        internal SpreadFontStyle ECFFontStyle
        {
            get 
            {
                return fontStyle;
            }
            set
            {
                fontStyle = value;
            }
        }

		internal bool ECFForeColorSet { get { return ecfForeColorSet; } set { ecfForeColorSet = value; } }

        /// <summary>
        /// Most ShouldSerializeXxx hooks here defer to the matching IsXxxSet check, so the designer
        /// persists a property exactly when it is marked set.
        /// </summary>
        private bool ShouldSerializeLockBackColor()
        {
            return IsLockBackColorSet();
        }

        private bool ShouldSerializeLockForeColor()
        {
            return IsLockForeColorSet();
        }

        private bool ShouldSerializeLockFont()
        {
            // Tests the lockFont field itself rather than bit 25.
            return lockFont != null;
        }

        private bool ShouldSerializeLocked()
        {
            return IsLockedSet();
        }
        #endregion Font Properties
        private string parent;
        private NoteStyle noteStyle;
        private bool canFocus;
        private bool tabStop;
        /// <summary>
        /// These declaration values equal the Reset defaults, so a style built with reset false
        /// still has a red, 3 by 3, top-right note indicator.
        /// </summary>
        private Color noteIndicatorColor = DefaultNoteIndicatorColor;
        private Size noteIndicatorSize = DefaultNoteIndicatorSize;
        private NoteIndicatorPosition noteIndicatorPosition = DefaultNoteIndicatorPosition;

        #region Note Properties

        /// <summary>
        /// Gets or sets the behavior of cell notes.
        /// </summary>
        [FpDescription("StyleInfo.NoteStyle")]
        public virtual NoteStyle NoteStyle
        {
            get
            {
                return noteStyle;
            }
            set
            {
                noteStyle = value;
                // Any assignment, even of the default value, raises bit 11. NoteStyle therefore
                // stays "set" after its first write until ResetNoteStyle clears it.
                SetPropertyFlag(2048);
            }
        }
        private bool ShouldSerializeNoteStyle()
        {
            return IsNoteStyleSet();
        }

        /// <summary>
        /// Gets or sets the color of the cell note.
        /// </summary>
        [FpDescription("StyleInfo.NoteIndicatorColor")]
        public virtual Color NoteIndicatorColor
        {
            get
            {
                return noteIndicatorColor;
            }
            set
            {
                noteIndicatorColor = value;
                // Bit 13 follows the value. Assigning red, the default, clears it even when done
                // on purpose, so a red value is treated like no value when styles are combined.
                if(value != DefaultNoteIndicatorColor)
					SetPropertyFlag(8192);
				else
					ClearPropertyFlag(8192);
            }
        }
        private bool ShouldSerializeNoteIndicatorColor()
        {
            // Same test as the setter, read from the field.
            return noteIndicatorColor != DefaultNoteIndicatorColor;
        }

        /// <summary>
        /// Gets or sets the size of the cell note indicator.
        /// </summary>
        [FpDescription("StyleInfo.NoteIndicatorSize")]
        [TypeConverter(typeof(NoteIndicatorSizeConverter))]
        public virtual Size NoteIndicatorSize
        {
            get
            {
                return noteIndicatorSize;
            }
            set
            {
                // A width or height of zero is allowed; only a negative one is rejected, and the
                // check runs before anything is stored.
                if(value.Width < 0 || value.Height < 0)
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("StyleInfo.InvalidNoteIndicatorSize"));
                noteIndicatorSize = value;
                // Both dimensions are compared with the default. (3, 3) clears bit 17, while (4,
                // 3) differs in width and raises it.
                if (value.Height != DefaultNoteIndicatorSize.Height || value.Width != DefaultNoteIndicatorSize.Width)
                    SetPropertyFlag(131072);
                else
                    ClearPropertyFlag(131072);
            }
        }
        private bool ShouldSerializeNoteIndicatorSize()
        {
            return (noteIndicatorSize.Height != DefaultNoteIndicatorSize.Height || noteIndicatorSize.Width != DefaultNoteIndicatorSize.Width);
        }

        /// <summary>
        /// Gets or sets the position of the note indicator in the cell.
        /// </summary>
        [FpDescription("StyleInfo.NoteIndicatorPosition")]
        public virtual NoteIndicatorPosition NoteIndicatorPosition
        {
            get
            {
                return noteIndicatorPosition;
            }
            set
            {
                noteIndicatorPosition = value;
                // Any assignment raises bit 19, even of TopRight, the default.
                SetPropertyFlag(524288);
            }
        }
        private bool ShouldSerializeNoteIndicatorPosition()
        {
            return IsNoteIndicatorPositionSet();
        }

        private bool ShouldSerializeImeMode()
        {
            return IsImeModeSet();
        }

		private bool ShouldSerializeImeSentenceMode()
        {
            return IsImeSentenceModeSet();
        }

		private bool ShouldSerializeInputScope()
		{
			return IsInputScopeSet();
		}

		private bool ShouldSerializeVisualStyles()
        {
            return IsVisualStyleSet();
        }
        private VisualStyles visualStyles = DefaultVisualStyles;

        /// <summary>
        /// Gets or sets whether the visual styles are enabled on the parent cell, row, or column.
        /// </summary>
        [FpDescription("StyleInfo.VisualStyles")]
        public virtual VisualStyles VisualStyles
        {
            get
            {
                return visualStyles;
            }
            set
            {
                visualStyles = value;
                // Any assignment raises bit 15, even of Auto. SetAppearance instead raises it only
                // for values other than Auto.
                SetPropertyFlag(32768);
            }
        }
        #endregion

        #region Alignment

        /// <summary>
        /// Gets or sets how text is horizontally aligned in the cell.
        /// </summary>
        [FpDescription("StyleInfo.HorizontalAlignment")]
        public virtual CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                return horizontalAlignment;
            }
            set
            {
                horizontalAlignment = value;
                // Any write raises bit 2, including General. Only ResetHorizontalAlignment, or
                // replacing the flag word, clears it again.
                SetPropertyFlag(4);
            }
        }

        /// <summary>
        /// Gets or sets how the text is vertically aligned in the cell.
        /// </summary>
        [FpDescription("StyleInfo.VerticalAlignment")]
        public virtual CellVerticalAlignment VerticalAlignment
        {
            get
            {
                return verticalAlignment;
            }
            set
            {
                verticalAlignment = value;
                // Same rule for the vertical alignment, using bit 3 (value 8).
                SetPropertyFlag(8);
            }
        }

        private bool ShouldSerializeHorizontalAlignment()
        {
            return IsHorizontalAlignmentSet();
        }
        private bool ShouldSerializeVerticalAlignment()
        {
            return IsVerticalAlignmentSet();
        }
        #endregion

        #region IME Mode

        /// <summary>
        /// Gets or sets the Input Method Editor (IME) mode of the cell.
        /// </summary>
        [FpDescription("StyleInfo.ImeMode")]
        [DefaultValue(ImeMode.Inherit)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public virtual ImeMode ImeMode
        {
            get { return imeMode; }
            set
            {
                imeMode = value;
                // Inherit clears bit 20 and any other mode raises it, matching IsImeModeSet, which
                // compares the value with Inherit.
                if (value != ImeMode.Inherit)
                    SetPropertyFlag(1048576);
                else
                    ClearPropertyFlag(1048576);
            }
        }

		/// <summary>
		/// Gets or sets the Input Method Scope of the cell.
		/// </summary>
		[DefaultValue(typeof(InputScopeNameValue),"Inherit")]
		[FpDescription("StyleInfo.InputScope")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public virtual InputScopeNameValue InputScope
		{
			get { return inputScope; }
			set
			{
				inputScope = value;
				// Same pattern with bit 22: Inherit means not set.
				if (value != InputScopeNameValue.Inherit)
					SetPropertyFlag(4194304);
				else
					ClearPropertyFlag(4194304);
			}
		}

		/// <summary>
		/// Gets or sets the Input Method Editor (IME) sentence mode of the cell.
		/// </summary>
		[FpDescription("StyleInfo.ImeSentenseMode")]
		[DefaultValue(ImeSentenceMode.Inherit)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public virtual ImeSentenceMode ImeSentenceMode
        {
            get { return imeSentenceMode; }
            set { imeSentenceMode = value;
				// Inherit clears the flag. Any other sentence mode marks it as set.
				if (value != ImeSentenceMode.Inherit) SetPropertyFlag(2097152);
				else ClearPropertyFlag(2097152);
            }
        }

        #endregion
        
        #region Border
        /// <summary>
        /// Gets or sets the border data.
        /// </summary>
        [FpDescription("StyleInfo.Border")]
        [TypeConverter(typeof(FarPoint.Win.BorderConverter))]
        [DefaultValue(null)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public virtual IBorder Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
                // Bit 5 follows nullness, so assigning null has the same effect as ResetBorder.
                if(value!=null)
					SetPropertyFlag(32);
                else
					ClearPropertyFlag(32);
            }
        }
        #endregion

        #region Cell Types
        /// <summary>
        /// Gets or sets the cell type.
        /// </summary>
        [FpDescription("StyleInfo.CellType")]
        [TypeConverter(typeof(CellType.DesignTimeCellTypeConverter))]
        [DefaultValue(null)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public virtual CellType.ICellType CellType
        {
            get
            {
                // Returns the editor only when all three slots hold the very same object and that
                // object is an ICellType. If the editor and renderer differ, or the formatter is
                // null, there is no CellType even though some slots are filled.
                if(editor is CellType.ICellType && editor==renderer && renderer==formatter)
                    return (CellType.ICellType)editor;
                else
                    return null;
            }
            set
            {
                // Puts one object into all three slots. Null therefore clears editor, renderer and
                // formatter and their bits 6, 7 and 8 together.
                Editor=value;
                Renderer=value;
                Formatter=value;
            }
        }

        /// <summary>
        /// Gets or sets the editor.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual CellType.IEditor Editor
        {
            get
            {
                return editor;
            }
            set
            {
                editor=value;
                // Bit 6 follows nullness, so IsEditorSet, which reads the field, agrees with the
                // flag after any assignment made here.
                if(value!=null)
					SetPropertyFlag(64);
                else
					ClearPropertyFlag(64);
            }
        }

        /// <summary>
        /// Gets or sets the renderer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual CellType.IRenderer Renderer
        {
            get
            {
                return renderer;
            }
            set
            {
                renderer=value;
                // Bit 7 follows nullness, in the same way as the editor.
                if(value!=null)
					SetPropertyFlag(128);
                else
					ClearPropertyFlag(128);
            }
        }

        /// <summary>
        /// Gets or sets the formatter.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual CellType.IFormatter Formatter
        {
            get
            {
                return formatter;
            }
            set
            {
                formatter=value;
                // Bit 8 follows nullness; GetNumberFormatExtendData and SetCellTypeUsingFormatter
                // read this slot.
                if(value!=null)
					SetPropertyFlag(256);
                else
					ClearPropertyFlag(256);
            }
        }
        #endregion

        #region control properties
        /// <summary>
        /// Gets or sets whether the cell can receive focus.
        /// </summary>
        [FpDescription("StyleInfo.CanFocus")]
        public virtual bool CanFocus
        {
            get
            {
                return canFocus;
            }
            set
            {
                canFocus = value;
                // Any write raises bit 14, even of true, which is the default.
                SetPropertyFlag(16384);
            }
        }

        /// <summary>
        /// Gets or sets whether the specified cell can receive focus when the Tab key is pressed.
        /// </summary>
        [FpDescription("StyleInfo.TabStop")]
        public virtual bool TabStop
        {
            get
            {
                return tabStop;
            }
            set
            {
                tabStop = value;
                // Any write raises bit 12, even of true, which is the default.
                SetPropertyFlag(4096);
            }
        }

        private bool ShouldSerializeCanFocus()
        {
            return IsCanFocusSet();
        }
        private bool ShouldSerializeTabStop()
        {
            return IsTabStopSet();
        }
        #endregion
        private CellPadding cellPadding;

        #region TextIndent
        /// <summary>
        /// Gets or sets the text indent.
        /// </summary>
		[FpDescription("StyleInfo.TextIndent")]
        [DefaultValue(0)]
        public virtual int TextIndent
        {
            get
            {
                return textIndent;
            }
            set
            {
                // A negative value throws before the field or flag changes. Otherwise the value is
                // stored, and bit 16 is cleared for 0 and raised for any other value, for example
                // 2.
                if (value >= 0)
                    textIndent = value;
                else
                    throw new ArgumentOutOfRangeException();
                if (value != 0)
                    SetPropertyFlag(65536);
                else
                    ClearPropertyFlag(65536);
            }
        }

        private bool ShouldSerializeTextIndent()
        {
            // Persists only a non-zero indent, the same test IsTextIndentSet uses.
            return textIndent != 0;
        } 
        #endregion

        #region CellPadding
        /// <summary>
        /// Gets or sets the cell padding.
        /// </summary>
		[FpDescription("StyleInfo.CellPadding")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual CellPadding CellPadding
        {
            get
            {
                return cellPadding;
            }
            set
            {
                // Assigning the object already held does nothing. A different object, or null,
                // goes through SetCellPadding, which replaces null with a fresh empty CellPadding.
                if (cellPadding!=value)
                {
                    SetCellPadding(value);
                }
            }
        }

		private void SetCellPadding(CellPadding padding)
        {
			// Unhooks the old padding object so later edits made to it no longer change this
			// style's bit 18.
			if (cellPadding != null)
			{
				cellPadding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnCellPaddingChanged);
			}

			// After this line cellPadding is never null, so the getter returns an object whenever
			// SetCellPadding has run at least once.
			cellPadding = padding != null ? padding : new CellPadding();
            // An empty padding counts as not set, so assigning one clears bit 18.
            if (!cellPadding.IsEmpty)
                SetPropertyFlag(262144);
            else
                ClearPropertyFlag(262144);

			// Subscribes so that later edits to the padding object's own properties keep bit 18 in
			// step through OnCellPaddingChanged.
			cellPadding.PropertyChanged += new PropertyChangedEventHandler(OnCellPaddingChanged);
        }

        /// <summary>
        /// Recomputes bit 18 from the current padding on every change event. Returning all sides to
        /// empty clears it again.
        /// </summary>
        internal virtual void OnCellPaddingChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!cellPadding.IsEmpty)
                SetPropertyFlag(262144);
            else
                ClearPropertyFlag(262144);
        }

        /// <summary>
        /// Persists padding only while bit 18 is raised, which follows the padding's emptiness.
        /// </summary>
        private bool ShouldSerializeCellPadding()
        {
            return IsCellPaddingSet();
        }
        #endregion

        #region Reset

        /// <summary>
        /// Resets the current style to its default style.
        /// </summary>
        public override void Reset()
        {
            // CopyTo raises ignoreReset on its target and then calls Reset. That call returns here
            // at once and changes no field.
            if (ignoreReset)
                return;

            // Fields are written directly, bypassing the setters, so none of these lines changes a
            // flag bit; only SetCellPadding clears bit 18. base.Reset runs last.
            horizontalAlignment = StyleInfo.DefaultHorizontalAlignment;
            verticalAlignment = StyleInfo.DefaultVerticalAlignment;
            fontStyle = StyleInfo.DefaultFontStyle;
            border = StyleInfo.DefaultBorder;
            editor = StyleInfo.DefaultEditor;
            renderer = StyleInfo.DefaultRenderer;
            formatter = StyleInfo.DefaultFormatter;
            lockBackColor = StyleInfo.DefaultLockBackColor;
            lockForeColor = StyleInfo.DefaultLockForeColor;
            lockFont = StyleInfo.DefaultLockFont;
            noteStyle = StyleInfo.DefaultNoteStyle;
            canFocus = StyleInfo.DefaultCanFocus;
            tabStop = StyleInfo.DefaultTabStop;
            noteIndicatorColor = StyleInfo.DefaultNoteIndicatorColor;
            noteIndicatorSize = StyleInfo.DefaultNoteIndicatorSize;
            noteIndicatorPosition = StyleInfo.DefaultNoteIndicatorPosition;
            visualStyles = StyleInfo.DefaultVisualStyles;
            textIndent = 0;
            // A fresh empty padding replaces the old object, which is unhooked from this style.
            SetCellPadding(null);
            imeMode = StyleInfo.DefaultImeMode;
            imeSentenceMode = StyleInfo.DefaultImeSentenceMode;
            parent = null;
            inputScope = StyleInfo.DefaultInputScope;
            base.Reset();
        }
        /// <summary>
        /// Each ResetXxx method below writes the default into the field and clears that property's
        /// bit, without going through the setter. For example, ResetTextIndent stores 0 and clears
        /// bit 16.
        /// </summary>
        public virtual void ResetParent()
        {
            parent = null;
            ClearPropertyFlag(1024);
        }
        public virtual void ResetTextIndent()
        {
            textIndent = 0;
            ClearPropertyFlag(65536);
        }
        public virtual void ResetCellPadding()
        {
            // Goes through the setter. A non-null current padding is replaced by a fresh empty
            // one, which clears bit 18.
            this.CellPadding = null;
        }
        public virtual void ResetHorizontalAlignment()
        {
            horizontalAlignment = StyleInfo.DefaultHorizontalAlignment;
            ClearPropertyFlag(4);
        }
        public virtual void ResetVerticalAlignment()
        {
            verticalAlignment = StyleInfo.DefaultVerticalAlignment;
            ClearPropertyFlag(8);
        }
        public virtual void ResetBorder()
        {
            border = StyleInfo.DefaultBorder;
            ClearPropertyFlag(32);
        }

        public virtual void ResetInputScope()
        {
            inputScope = StyleInfo.DefaultInputScope;
            ClearPropertyFlag(4194304);
        }

        public virtual void ResetImeMode()
        {
            imeMode = StyleInfo.DefaultImeMode;
            ClearPropertyFlag(1048576);
        }

		public virtual void ResetImeSentenceMode()
        {
            imeSentenceMode = StyleInfo.DefaultImeSentenceMode;
			ClearPropertyFlag(2097152);
        }

        public virtual void ResetCellType()
        {
            // The CellType setter with null clears all three slots and their bits 6, 7 and 8.
            CellType = null;
        }

        public virtual void ResetEditor()
        {
            // Clears only the editor slot. After this, CellType reports null even if the renderer
            // and formatter still hold the same cell type.
            editor = StyleInfo.DefaultEditor;
            ClearPropertyFlag(64);
        }

        public virtual void ResetRenderer()
        {
            renderer = StyleInfo.DefaultRenderer;
            ClearPropertyFlag(128);
        }

        public virtual void ResetFormatter()
        {
            formatter = StyleInfo.DefaultFormatter;
            ClearPropertyFlag(256);
        }

        public virtual void ResetNoteStyle()
        {
            noteStyle = StyleInfo.DefaultNoteStyle;
            ClearPropertyFlag(2048);
        }

        public virtual void ResetCanFocus()
        {
            canFocus = StyleInfo.DefaultCanFocus;
            ClearPropertyFlag(16384);
        }

        public virtual void ResetTabStop()
        {
            tabStop = StyleInfo.DefaultTabStop;
            ClearPropertyFlag(4096);
        }

        public virtual void ResetNoteIndicatorColor()
        {
            noteIndicatorColor = StyleInfo.DefaultNoteIndicatorColor;
            ClearPropertyFlag(8192);
        }

        public virtual void ResetNoteIndicatorSize()
        {
            noteIndicatorSize = StyleInfo.DefaultNoteIndicatorSize;
            ClearPropertyFlag(131072);
        }

        public virtual void ResetNoteIndicatorPosition()
        {
            noteIndicatorPosition = StyleInfo.DefaultNoteIndicatorPosition;
            ClearPropertyFlag(524288);
        }

        public virtual void ResetVisualStyles()
        {
            visualStyles = StyleInfo.DefaultVisualStyles;
            ClearPropertyFlag(32768);
        }
        public virtual void ResetLockBackColor()
        {
            lockBackColor = StyleInfo.DefaultLockBackColor;
            ClearPropertyFlag(8388608);
        }
        public virtual void ResetLockForeColor()
        {
            lockForeColor = StyleInfo.DefaultLockForeColor;
            ClearPropertyFlag(16777216);
        }
        public virtual void ResetLockFont()
        {
            lockFont = StyleInfo.DefaultLockFont;
            ClearPropertyFlag(33554432);
        }
        
        /// <summary>
        /// Dispatches one property id to its Reset method; an id matched by none of the branches
        /// changes nothing. CellType resets all three slots together, while Editor, Renderer and
        /// Formatter reset one each.
        /// </summary>
        public virtual void ResetProperty(SheetStyleProperty styleProperty)
        { 
            if(styleProperty == SheetStyleProperty.BackColor)
            {
                ResetBackColor();
            }
            else if(styleProperty == SheetStyleProperty.ForeColor)
            {
                ResetForeColor();
            }
            else if(styleProperty == SheetStyleProperty.HorizontalAlignment)
            {
                ResetHorizontalAlignment();
            }
            else if(styleProperty== SheetStyleProperty.VerticalAlignment)
            {
                ResetVerticalAlignment();
            }
            else if(styleProperty == SheetStyleProperty.Font)
            {
                ResetFont();
            }
            
            else if(styleProperty == SheetStyleProperty.Border)
            {
                ResetBorder();
            }
            else if(styleProperty == SheetStyleProperty.CellType)
            {
                ResetCellType();
            }
            else if(styleProperty == SheetStyleProperty.Editor)
            {
                 ResetEditor();
            }
            else if(styleProperty == SheetStyleProperty.Renderer)
            {
                 ResetRenderer();
            }
            else if(styleProperty == SheetStyleProperty.Formatter)
            {
                 ResetFormatter();
            }            
            else if(styleProperty == SheetStyleProperty.Locked)
            {
                ResetLocked();
            }
            else if(styleProperty == SheetStyleProperty.NoteStyle)
            {
                ResetNoteStyle();
            }
            else if(styleProperty == SheetStyleProperty.CanFocus)
            {
                ResetCanFocus();
            }
            else if(styleProperty == SheetStyleProperty.TabStop)
            {
                ResetTabStop();
            }
            else if(styleProperty == SheetStyleProperty.NoteIndicatorColor)
            {
                ResetNoteIndicatorColor();
            }
            else if(styleProperty == SheetStyleProperty.NoteIndicatorSize)
            {
                ResetNoteIndicatorSize();
            }
            else if(styleProperty == SheetStyleProperty.NoteIndicatorPosition)
            {
                ResetNoteIndicatorPosition();
            }
            else if(styleProperty == SheetStyleProperty.VisualStyles)
            {
                ResetVisualStyles();
            }
            else if (styleProperty == SheetStyleProperty.ImeMode)
            {
                ResetImeMode();
            }

			else if (styleProperty == SheetStyleProperty.ImeSentenceMode)
            {
                ResetImeSentenceMode();
            }

			else if (styleProperty == SheetStyleProperty.InputScope)
			{
				ResetInputScope();
			}

            else if (styleProperty == SheetStyleProperty.LockBackColor)
            {
                ResetLockBackColor();
            }
            else if (styleProperty == SheetStyleProperty.LockForeColor)
            {
                ResetLockForeColor();
            }
            else if (styleProperty == SheetStyleProperty.LockFont)
            {
                ResetLockFont();
            }
            
            else if(styleProperty == SheetStyleProperty.Parent)
            {
                ResetParent();
            }
            else if(styleProperty == SheetStyleProperty.TextIndent)
            {
                ResetTextIndent();
            }
        }

        #endregion
        #region IsSet
        
        public virtual bool IsPropertySet(SheetStyleProperty styleProperty)
        {
            // CellType has no bit of its own, because it is derived from the three slots, so it is
            // answered by IsCellTypeSet.
            if(styleProperty == SheetStyleProperty.CellType)
                return IsCellTypeSet();
            int bit = styleProperty.styleId;
            // Turns the style id into a mask: an id of 10 gives 2^10 = 1024. Ids below 0, or 27
            // and above, report false.
            if (bit >= 0 && bit < PropertyCount && (this._propSetInt & ((int)Math.Pow(2, bit))) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns whether text indent is set.
        /// </summary>
        /// <returns>If true, the Text Index is set. Otherwise, the Text Index is not set.</returns>
        public override bool IsTextIndentSet()
        {
            // Reads the value rather than bit 16. The two agree whenever the indent is written
            // through the TextIndent setter or SetAppearance.
            return textIndent != 0;
        }

        /// <summary>
        /// Returns whether cell padding is set.
        /// </summary>
        /// <returns>If true, the Cell Padding is set. Otherwise, the Cell Padding is not set.</returns>
        public virtual bool IsCellPaddingSet()
        {
            // Reads bit 18, which SetCellPadding and the padding change event keep equal to
            // "padding is not empty".
            return (_propSetInt & 262144) != 0;
        }
        
        /// <summary>
        /// Returns whether the horizontal alignment is set.
        /// </summary>
        /// <returns>If true, the Horizontal Alignment is set. Otherwise, the Horizontal Alignment is not set.</returns>
        public override bool IsHorizontalAlignmentSet()
        {
            return (_propSetInt & 4) != 0;
        }

        /// <summary>
        /// Returns whether the vertical alignment is set.
        /// </summary>
        /// <returns>If true, the Vertical Alignment is set. Otherwise, the Vertical Alignment is not set.</returns>
        public override bool IsVerticalAlignmentSet()
        {
            return (_propSetInt & 8) != 0;
        }

        /// <summary>
        /// Gets whether the style sets no property at all (not even a parent).
        /// </summary>
        public bool IsEmpty
        {
            // Compares the whole flag word with zero. Values written to fields without their bits
            // do not count.
            get { return _propSetInt == 0; }
        }

        /// <summary>
        /// Returns whether a parent is set.
        /// </summary>
        /// <returns>If true, the Parent is set. Otherwise, the Parent is not set.</returns>
        public virtual bool IsParentSet()
        {
			return (_propSetInt & 1024) != 0;
        }

        /// <summary>
        /// Returns whether border data is set.
        /// </summary>
        /// <returns>If true, border data is set. Otherwise, border data is not set.</returns>
        public override bool IsBorderSet()
        {
            // Reads the field rather than bit 5; the Border setter keeps the two in agreement.
            return border != null;
        }

        /// <summary>
        /// Returns whether the cell type is set.
        /// </summary>
        /// <returns>If true, the cell type is set. Otherwise, the cell type is not set.</returns>
        public override bool IsCellTypeSet()
        {
            // Goes through the CellType getter, so three different objects in the slots count as
            // not set.
            return CellType != null;
        }

        /// <summary>
        /// Returns whether the editor is set.
        /// </summary>
        /// <returns>If true, the editor is set. Otherwise, the editor is not set.</returns>
        public virtual bool IsEditorSet()
        {
            return editor != null;
        }

        /// <summary>
        /// Returns whether the renderer is set.
        /// </summary>
        /// <returns>If true, the renderer is set. Otherwise, the renderer is not set.</returns>
        public virtual bool IsRendererSet()
        {
            return renderer != null;
        }

        /// <summary>
        /// Returns whether the formatter is set.
        /// </summary>
        /// <returns>If true, the formatter is set. Otherwise, the formatter is not set.</returns>
        public override bool IsFormatterSet()
        {
            return formatter != null;
        }

        /// <summary>
        /// When the formatter is itself a cell type, copies it into the editor and renderer slots
        /// so that the CellType getter returns it. Any other formatter leaves the slots as they
        /// are.
        /// </summary>
        internal override void SetCellTypeUsingFormatter()
        {
           if (formatter is CellType.ICellType)
            {
                Editor = (CellType.ICellType)formatter;
                Renderer = (CellType.ICellType)formatter;
            }
        }
        
        #region Enabled

        /// <summary>
        /// Returns whether the lock BackColor is set.	
        /// </summary>
        /// <returns>If true, the boolean value for the lock BackColor is set. Otherwise, the boolean value is not set.</returns>
        public virtual bool IsLockBackColorSet()
        {
            // The lock color and font bits 23, 24 and 25 are raised by their setters only for
            // values other than Color.Empty or null.
            return (_propSetInt & 8388608) != 0;
        }

        /// <summary>
        /// Returns whether the lock ForeColor is set.
        /// </summary>
        /// <returns>If true, the boolean value for the lock ForeColor is set. Otherwise, the boolean value is not set.</returns>
        public virtual bool IsLockForeColorSet()
        {
            return (_propSetInt & 16777216) != 0;
        }

        /// <summary>
        /// Returns whether the lock Font is set.
        /// </summary>
        /// <returns>If true, the boolean value for the lock Font is set. Otherwise, the boolean value is not set.</returns>
        public virtual bool IsLockFontSet()
        {
            return (_propSetInt & 33554432) != 0;
        }

        #endregion Enabled

        /// <summary>
        /// Returns whether the note style is set.
        /// </summary>
        /// <returns>If true, the note style is set. Otherwise, the note style is not set.</returns>
		public virtual bool IsNoteStyleSet()
        {

            // Reads bit 11, which any NoteStyle write raises.
            return (_propSetInt & 2048) != 0;		
        }

        /// <summary>
        /// Returns whether the can focus is set.
        /// </summary>
        /// <returns>If true, the can focus is set. Otherwise, the can focus is not set.</returns>
		public virtual bool IsCanFocusSet()
        {
            return (_propSetInt & 16384) != 0;		
        }

        /// <summary>
        /// Returns whether the tab stop is set.
        /// </summary>
        /// <returns>If true, the tab stop is set. Otherwise, the tab stop is not set.</returns>
		public virtual bool IsTabStopSet()
        {
            return (_propSetInt & 4096) != 0;		
        }

        /// <summary>
        /// Returns whether the note indicator color is set.
        /// </summary>
        /// <returns>If true, the note indicator color is set. Otherwise, the note indicator color is not set.</returns>
		public virtual bool IsNoteIndicatorColorSet()
        {
            return (_propSetInt & 8192) != 0;		
        }

        /// <summary>
        /// Returns whether the note indicator size is set.
        /// </summary>
        /// <returns>If true, the note indicator size is set. Otherwise, the note indicator size is not set.</returns>
		public virtual bool IsNoteIndicatorSizeSet()
        {
            return (_propSetInt & 131072) != 0;		
        }

        /// <summary>
        /// Returns whether the not indicator position is set.
        /// </summary>
        /// <returns>If true, the note indicator position is set. Otherwise, the note indicator position is not set.</returns>
		public virtual bool IsNoteIndicatorPositionSet()
        {
            return (_propSetInt & 524288) != 0;		
        }

        /// <summary>
        /// Returns whether the visual styles are set.
        /// </summary>
        /// <returns>If true, the visual styles are set. Otherwise, the visual styles are not set.</returns>
		public virtual bool IsVisualStyleSet()
        {
            return (_propSetInt & 32768) != 0;		
        }

		/// <summary>
		/// Returns whether the ime sentence mode is set.
		/// </summary>
		/// <returns>If true, the ime sentence mode is set. Otherwise, the ime sentence mode is not set.</returns>
		public virtual bool IsImeSentenceModeSet()
        {
			// Unlike most IsXxxSet methods here, the IME and input-scope checks compare the value
			// with Inherit instead of reading a bit.
			return imeSentenceMode != DefaultImeSentenceMode; 
        }

		/// <summary>
		/// Returns whether the ime mode is set.
		/// </summary>
		/// <returns>If true, the ime mode is set. Otherwise, the ime mode is not set.</returns>
        public virtual bool IsImeModeSet()
        {
            return imeMode != DefaultImeMode; 
        }

		/// <summary>
		/// Returns whether the Input scope is set.
		/// </summary>
		/// <returns>If true, the Input scope is set. Otherwise, the Input scope is not set.</returns>
		public virtual bool IsInputScopeSet()
		{
			return inputScope != StyleInfo.DefaultInputScope;
		}
		

        /// <summary>
        /// Copies the specified style information and all style setting and then merges the  
		/// copied info with the setting of the current <see cref="StyleInfo"/>.
        /// </summary>
        /// <param name="source">The <see cref="StyleInfo"/> to copy from or null.</param>
        /// <remarks>
        /// If the style in <paramref name="source"/> has a value that is not set (IsXXXSet() returns <b>false</b>),
        /// that value is not merged with the existing style. Use the Merge method (with <b>force</b> as <b>true</b>)
        /// or Compose method to override existing style values.
        /// </remarks>
        public virtual void Compose(StyleInfo source)
        {
            // Overlay mode: every property set in source replaces this style's value.
            Compose(source, false);
        }
        /// <summary>
        /// Copies the specified style information and merges the  
        /// copied info with the setting of the current <see cref="StyleInfo"/>.
        /// </summary>
        /// <param name="source">The <see cref="StyleInfo"/> to copy from or null.</param>
        /// <param name="merge">Indicats the possibility of overlay the existing style.</param>
        /// <remarks>
        /// If the style in <paramref name="source"/> has a value that is not set (IsXXXSet() returns <b>false</b>),
        /// that value is not merged with the existing style. Use the Merge method (with <b>force</b> as <b>true</b>)
        /// or Compose method to override existing style values.
        /// </remarks>
        public virtual void Compose(StyleInfo source, bool merge)
        {
            if (source != null)
            {
                // In merge mode a property is taken from source only when this style has not set
                // it and source has. Values already set here are kept.
                if (merge)
                {
                    #region ComposeStyle

                    
                    if (!IsTextIndentSet() && source.IsTextIndentSet())
                        TextIndent = source.TextIndent;

                    // Copies into the existing padding object rather than replacing it, so this
                    // style's subscription to its change events stays in place.
                    if (!IsCellPaddingSet() && source.IsCellPaddingSet())
                        this.CellPadding.CopyFrom(source.CellPadding, true);

                    if (!IsBackColorSet() && source.IsBackColorSet())
                        BackColor = source.BackColor;

                    if (!IsLockBackColorSet() && source.IsLockBackColorSet())
                        LockBackColor = source.LockBackColor;

                    if (!IsLockForeColorSet() && source.IsLockForeColorSet())
                        LockForeColor = source.LockForeColor;

                    if (!IsLockFontSet() && source.IsLockFontSet())
                        LockFont = source.LockFont;

                    // The companion mark travels with ForeColor, so the color and the UseGdiFont
                    // value given to Appearance stay paired.
                    if (!IsForeColorSet() && source.IsForeColorSet())
                    {
                        ForeColor = source.ForeColor;
						ECFForeColorSet = source.ECFForeColorSet;
                    }

                    if (!IsHorizontalAlignmentSet() && source.IsHorizontalAlignmentSet())
                        HorizontalAlignment = source.HorizontalAlignment;

                    if (!IsVerticalAlignmentSet() && source.IsVerticalAlignmentSet())
                        VerticalAlignment = source.VerticalAlignment;

                    if (!IsFontSet() && source.IsFontSet())
                        Font = source.Font;

                    // The font-style overrides are always combined, whichever side has one;
                    // SpreadFontStyle.Merge decides how null or partial overrides mix.
                    ECFFontStyle = SpreadFontStyle.Merge(ECFFontStyle, source.ECFFontStyle);

                    if (!IsBorderSet() && source.IsBorderSet())
                        Border = source.Border;

                    // Slots are filled one at a time, so source's editor can join this style's
                    // renderer and formatter, and CellType then reports a value only if all three
                    // end up as the same object.
                    if (!IsEditorSet() && source.IsEditorSet())
                        Editor = source.Editor;

                    if (!IsRendererSet() && source.IsRendererSet())
                        Renderer = source.Renderer;

                    if (!IsFormatterSet() && source.IsFormatterSet())
                        Formatter = source.Formatter;

                    if (!IsLockedSet() && source.IsLockedSet())
                        Locked = source.Locked;

                    if (!IsNoteStyleSet() && source.IsNoteStyleSet())
                        NoteStyle = source.NoteStyle;

                    if (!IsCanFocusSet() && source.IsCanFocusSet())
                        CanFocus = source.CanFocus;

                    if (!IsTabStopSet() && source.IsTabStopSet())
                        TabStop = source.TabStop;

                    if (!IsNoteIndicatorColorSet() && source.IsNoteIndicatorColorSet())
                        NoteIndicatorColor = source.NoteIndicatorColor;

                    if (!IsNoteIndicatorSizeSet() && source.IsNoteIndicatorSizeSet())
                        NoteIndicatorSize = source.NoteIndicatorSize;

                    if (!IsNoteIndicatorPositionSet() && source.IsNoteIndicatorPositionSet())
                        NoteIndicatorPosition = source.NoteIndicatorPosition;

                    if (!IsVisualStyleSet() && source.IsVisualStyleSet())
                        VisualStyles = source.VisualStyles;

                    if (!IsImeModeSet() && source.IsImeModeSet())
                        ImeMode = source.ImeMode;

                    if (!IsImeSentenceModeSet() && source.IsImeSentenceModeSet())
                        ImeSentenceMode = source.ImeSentenceMode;

					if (!IsInputScopeSet() && source.IsInputScopeSet())
						InputScope = source.InputScope;

                    #endregion
                }
                else
                {
                    #region OverlayStyle
                    // Overlay mode: every property source has set replaces this one, whether or
                    // not it was set here. Unset source properties leave this style alone.
                    if (source.IsTextIndentSet())
                        TextIndent = source.TextIndent;

                    if (source.IsCellPaddingSet())
                        this.CellPadding.CopyFrom(source.CellPadding, true);

                    if (source.IsBackColorSet())
                        BackColor = source.BackColor;

                    if (source.IsLockBackColorSet())
                        LockBackColor = source.LockBackColor;

                    if (source.IsLockForeColorSet())
                        LockForeColor = source.LockForeColor;

                    if (source.IsLockFontSet())
                        LockFont = source.LockFont;

                    if (source.IsForeColorSet())
                    {
                        ForeColor = source.ForeColor;
						ECFForeColorSet = source.ECFForeColorSet;
                    }
                       

                    if (source.IsHorizontalAlignmentSet())
                        HorizontalAlignment = source.HorizontalAlignment;

                    if (source.IsVerticalAlignmentSet())
                        VerticalAlignment = source.VerticalAlignment;

                    if (source.IsFontSet())
                        Font = source.Font;

                    // Overlay replaces the font-style override only when source actually has one.
                    if (source.HasFontStyleSet())
                        ECFFontStyle = source.ECFFontStyle;

                    if (source.IsBorderSet())
                        Border = source.Border;

                    if (source.IsEditorSet())
                        Editor = source.Editor;

                    if (source.IsRendererSet())
                        Renderer = source.Renderer;

                    if (source.IsFormatterSet())
                        Formatter = source.Formatter;

                    if (source.IsLockedSet())
                        Locked = source.Locked;

                    if (source.IsNoteStyleSet())
                        NoteStyle = source.NoteStyle;

                    if (source.IsCanFocusSet())
                        CanFocus = source.CanFocus;

                    if (source.IsTabStopSet())
                        TabStop = source.TabStop;

                    if (source.IsNoteIndicatorColorSet())
                        NoteIndicatorColor = source.NoteIndicatorColor;

                    if (source.IsNoteIndicatorSizeSet())
                        NoteIndicatorSize = source.NoteIndicatorSize;

                    if (source.IsNoteIndicatorPositionSet())
                        NoteIndicatorPosition = source.NoteIndicatorPosition;

                    if (source.IsVisualStyleSet())
                        VisualStyles = source.VisualStyles;

                    // The IME and input-scope fields are written directly here; their bits come
                    // from the OR that follows.
                    if (source.IsImeModeSet())
                        imeMode = source.ImeMode;

					if (source.IsImeSentenceModeSet())
                        imeSentenceMode = source.ImeSentenceMode;

					if (source.IsInputScopeSet())
						inputScope = source.InputScope;

                    #endregion
                }
                // In both modes every bit raised in source ends up raised here. This includes the
                // bits for the IME and input-scope fields written directly in overlay mode.
                _propSetInt |= source._propSetInt;			
            }
        }
        
        
        /// <summary>
        /// Merges the specified style information and merges the  
        /// copied info with the setting of the current <see cref="StyleInfo"/>.
        /// </summary>
        /// <param name="source">The <see cref="StyleInfo"/> to copy from or null.</param>
        /// <remarks>
        /// By default, <see cref="StyleInfo"/> values that are already explicitly set on the target <see cref="StyleInfo"/> are not overwritten when
        /// merged. To merge a source <see cref="StyleInfo"/>,that was not set, use this method without the <i>force</i> parameter being <b>true</b>.
        /// </remarks>
        public virtual void Merge(StyleInfo source)
        {
            // Fill-only: Compose with merge true keeps every property this style has already set.
            Compose(source,true);
        }

        /// <summary>
        /// Merges the specified style information and merges the 
        /// copied info with the setting of the current <see cref="StyleInfo"/>.
        /// </summary>
        /// <param name="source">The <see cref="StyleInfo"/> to copy from or null.</param>
        /// <param name="force">Indicates whether to merge the source style information.</param>
        /// <remarks>
        /// By default, <see cref="StyleInfo"/> values that are already explicitly set on the target <see cref="StyleInfo"/> are not overwritten when
        /// merged. To merge a source <see cref="StyleInfo"/>,that was not set, use this method with the <i>force</i> parameter being <b>true</b>.
        /// </remarks>
        public virtual void Merge(StyleInfo source, bool force)
        {
            // force true becomes Compose(source, false), the overlay in which source wins. force
            // false gives the same result as Merge(source).
            Compose(source,!force);
        }
        #endregion
        #region ECF members
        internal virtual void ApplySetValues(StyleInfo source)
        {
            // Defaults to overlay: merge false lets every set property of source replace this one.
            ApplySetValues(source, false);
        }
        internal virtual void ApplySetValues(StyleInfo source, bool merge)
        {
            if (source != null)
            {
                // ApplySetValues handles only the back and fore colors, editor, renderer,
                // formatter, Locked and the three lock settings; ResetOverlayProperties resets
                // exactly that group.
                if (merge)
                {
                    #region composestyle
                    if (!IsBackColorSet() && source.IsBackColorSet())
                        BackColor = source.BackColor;

                    if (!IsForeColorSet() && source.IsForeColorSet())
                        ForeColor = source.ForeColor;

                    if (!IsEditorSet() && source.IsEditorSet())
                        Editor = source.Editor;

                    if (!IsRendererSet() && source.IsRendererSet())
                        Renderer = source.Renderer;

                    if (!IsFormatterSet() && source.IsFormatterSet())
                        Formatter = source.Formatter;

                    if (!IsLockedSet() && source.IsLockedSet())
                        Locked = source.Locked;


                    // Writes the field directly; the masked OR below supplies the flag bits in
                    // this mode.
                    if (!IsLockBackColorSet() && source.IsLockBackColorSet())
                        lockBackColor = source.lockBackColor;

                    if (!IsLockForeColorSet() && source.IsLockForeColorSet())
                        LockForeColor = source.LockForeColor;

                    if (!IsLockFontSet() && source.IsLockFontSet())
                        LockFont = source.LockFont;

                    // Copies source bits through a fixed mask, so only the bits it selects
                    // transfer; bits outside it stay as the setters above left them.
                    this._propSetInt |= source._propSetInt & 58722179;

                    #endregion
                }
                else
                {
                    #region overlaystyle                    
                    // Overlay mode relies on the setters alone for the bits; no masked OR follows.
                    if (source.IsBackColorSet())
                        BackColor = source.BackColor;

                    if (source.IsForeColorSet())
                        ForeColor = source.ForeColor;

                    if (source.IsEditorSet())
                        Editor = source.Editor;

                    if (source.IsRendererSet())
                        Renderer = source.Renderer;

                    if (source.IsFormatterSet())
                        Formatter = source.Formatter;

                    if (source.IsLockedSet())
                        Locked = source.Locked;

                    if (source.IsLockBackColorSet())
                        LockBackColor = source.LockBackColor;

                    if (source.IsLockForeColorSet())
                        LockForeColor = source.LockForeColor;

                    if (source.IsLockFontSet())
                        LockFont = source.LockFont;

                    #endregion;
                }
            }
        }
        #endregion
        #region ECF members
        internal virtual bool TryMergeFrom(object source)
        {
            // Defaults to fill-only: overwrite false becomes merge true in ApplySetValues.
            return TryMergeFrom(source, false);
        }
        internal virtual bool TryMergeFrom(object source, bool overwrite)
        {
            // A null or non-StyleInfo source returns false and changes nothing. Any StyleInfo is
            // applied and returns true.
            if (source == null || !(source is StyleInfo))
                return false;
            StyleInfo style = (StyleInfo)source;
            ApplySetValues(style, !overwrite);
            return true;
        }
        #endregion
        #region ECF members
        internal virtual void ResetOverlayProperties()
        {
            // Clears exactly the group that ApplySetValues copies, so one overlay can be removed
            // before another is applied.
            ResetBackColor();
            ResetForeColor();
            ResetEditor();
            ResetRenderer();
            ResetFormatter();
            ResetLocked();

            ResetLockBackColor();
            ResetLockForeColor();
            ResetLockFont();
        }
        #endregion
        #region CopyTo/From
        /// <summary>
        /// Copy the <see cref="StyleInfo"/> to the destination.
        /// </summary>
        /// <param name="o">The <see cref="StyleInfo"/> to copy from.</param>
        public override void CopyTo(BaseStyleInfo o)
        {
            // The cast throws InvalidCastException when o is not a StyleInfo.
            StyleInfo si = (StyleInfo)o;

            // Raising ignoreReset makes Reset return at once, so the target keeps its existing
            // padding object and that object's change subscription. The assignments below then
            // overwrite the fields.
            si.ignoreReset = true;
            si.Reset();
            si.ignoreReset = false;

            // Base properties are copied first. The flag word is copied last, so it ends equal to
            // the source's whatever the earlier steps did to it.
            base.CopyTo(o);
            
            si.ecfForeColorSet = this.ecfForeColorSet;
            si.parent = this.parent;
            si.horizontalAlignment = this.horizontalAlignment;
            si.verticalAlignment = this.verticalAlignment;
            si.fontStyle = this.fontStyle;
            // Reference fields are shared rather than duplicated. Both styles then hold the same
            // border, editor, renderer, formatter, lock font and font-style override objects.
            si.border = this.border;
            si.editor = this.editor;
            si.renderer = this.renderer;
            si.formatter = this.formatter;
            si.lockBackColor = this.lockBackColor;
            si.lockForeColor = this.lockForeColor;
            si.lockFont = this.lockFont;
            si.noteStyle = this.noteStyle;
            si.canFocus = this.canFocus;
            si.tabStop = this.tabStop;
            si.noteIndicatorColor = this.noteIndicatorColor;
            si.noteIndicatorSize = this.noteIndicatorSize;
            si.noteIndicatorPosition = this.noteIndicatorPosition;
            si.visualStyles = this.visualStyles;
            si.textIndent = this.textIndent;
            // Padding values are copied into the target's own object. A target whose cellPadding
            // is null, such as one built with reset false, ends without padding.
            if (si.cellPadding != null)
            {
                si.cellPadding.CopyFrom(this.cellPadding, false);
            }
            si.imeMode = this.ImeMode;
            si.imeSentenceMode = this.ImeSentenceMode;
			si.inputScope = this.InputScope;
            si._propSetInt = this._propSetInt;
		}
		/// <summary>
		/// Copy the <see cref="StyleInfo"/> from the source.
		/// </summary>
		/// <param name="o">The <see cref="StyleInfo"/> to copy from.</param>
		public override void CopyFrom(object o)
            {
			// Copying a style onto itself is skipped, and objects of other types are ignored.
			if (o is StyleInfo && o!=this)
				((StyleInfo)o).CopyTo(this);
        }
        internal void ApplyExtendData(StyleExtendData data)
        {
            // Writes fields directly, without setters. The last step then replaces the whole flag
            // word with the saved flags, so the bits follow data rather than the values assigned
            // here.
            editor = data.Editor;
            renderer = data.Renderer;
            lockBackColor = data.LockBackColor;
            lockForeColor = data.LockForeColor;
            lockFont = data.LockFont;
            parent = data.Parent;
            noteStyle = data.NoteStyle;
            canFocus = data.CanFocus;
            tabStop = data.TabStop;
            noteIndicatorColor = data.NoteIndicatorColor;
            noteIndicatorSize = data.NoteIndicatorSize;
            noteIndicatorPosition = data.NoteIndicatorPosition;
            visualStyles = data.VisualStyles;
            // Padding values are copied only into an existing padding object.
            if (cellPadding != null)
                cellPadding.CopyFrom(data.CellPadding, true);
            imeMode = data.ImeMode;
            imeSentenceMode = data.ImeSentenceMode;
            inputScope = data.InputScope;
            _propSetInt = data.PropertyFlags;
        }
        #endregion
        #region New Properties

        /// <summary>
        /// Gets or sets the font used to display the locked text in the current cell.
        /// </summary>
        [FpDescription("StyleInfo.LockFont")]
        public virtual Font LockFont
        {
            get
            {
                return lockFont;
            }
            set
            {
                lockFont = value;
                // Any non-null font raises bit 25, and null clears it.
                if (value != StyleInfo.DefaultLockFont)
                    SetPropertyFlag(33554432);
                else
                    ClearPropertyFlag(33554432);
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        [FpDescription("StyleInfo.LockBackColor")]
        public virtual Color LockBackColor
        {
            get
            {
                return lockBackColor;
            }
            set
            {
                lockBackColor = value;
                // Color.Empty, the default, clears bit 23. Any other color raises it, including
                // Transparent, which is not equal to Color.Empty.
                if (value != StyleInfo.DefaultLockBackColor)
                    SetPropertyFlag(8388608);
                else
                    ClearPropertyFlag(8388608);
            }
        }

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        [FpDescription("StyleInfo.LockForeColor")]
        public virtual Color LockForeColor
        {
            get
            {
                return lockForeColor;
            }
            set
            {
                lockForeColor = value;
                // Same rule with bit 24 for the locked fore color.
                if (value != StyleInfo.DefaultLockForeColor)
                    SetPropertyFlag(16777216);
                else
                    ClearPropertyFlag(16777216);
            }
        }

		public Appearance GetAppearance(Appearance appearance)
		{
			// A null argument gets a new Appearance; otherwise the given object is filled and
			// returned.
			if (appearance == null) appearance = new Appearance();
			appearance.LockBackColor = lockBackColor;
			appearance.LockForeColor = lockForeColor;
			appearance.LockFont = lockFont;
            appearance.BackColor = BackColor;
            // The fore-color companion mark is passed on as UseGdiFont.
            appearance.UseGdiFont = this.ecfForeColorSet;
            appearance.ForeColor = ForeColor;
			appearance.Font = Font;
            appearance.FontStyleOverride = fontStyle;
			appearance.HorizontalAlignment = this.horizontalAlignment;
			appearance.VerticalAlignment = verticalAlignment;
            // Button drawing and the row selector are always switched off in the result, whatever
            // the style holds.
            appearance.DrawPrimaryButton = false;
            appearance.DrawSecondaryButton = false;
			appearance.VisualStyles = visualStyles;
            appearance.TextIndent = this.textIndent;
            // Padding values are copied into the Appearance's own padding object.
            appearance.CellPadding.CopyFrom(this.CellPadding, false);
            appearance.RowSelector = RowSelectorState.None;
			return appearance;
		}
		public void SetAppearance(Appearance appearance)
		{
			// A null appearance changes nothing.
			if (appearance ==null) return;
			lockBackColor = appearance.LockBackColor;
			// The lock settings are written to the fields, and their bits are set by the same
			// default test their setters use.
			if (lockBackColor != StyleInfo.DefaultLockBackColor)
				SetPropertyFlag(8388608);
			else
				ClearPropertyFlag(8388608);
			lockFont = appearance.LockFont;
			if (lockFont != StyleInfo.DefaultLockFont)
				SetPropertyFlag(33554432);
			else
				ClearPropertyFlag(33554432);
			lockForeColor = appearance.LockForeColor;
			if (lockForeColor != StyleInfo.DefaultLockForeColor)
				SetPropertyFlag(16777216);
			else
				ClearPropertyFlag(16777216);
			
			// These go through the setters, which mark their own bits.
			BackColor = appearance.BackColor;
			ForeColor = appearance.ForeColor;
			Font = appearance.Font;

			// Alignments are written directly, and bits 2 and 3 (values 4 and 8) are always
			// raised, even for General.
			this.horizontalAlignment = appearance.HorizontalAlignment;
			verticalAlignment = appearance.VerticalAlignment;
			SetPropertyFlag(4);
			SetPropertyFlag(8);


			visualStyles = appearance.VisualStyles;
			// Unlike the VisualStyles setter, Auto here clears bit 15.
			if (appearance.VisualStyles != StyleInfo.DefaultVisualStyles)
				SetPropertyFlag(32768);
			else
				ClearPropertyFlag(32768);

			// Written without the TextIndent setter's negative check. Bit 16 follows zero versus
			// non-zero.
			textIndent = appearance.TextIndent;
			if (this.textIndent != 0)
				SetPropertyFlag(65536);
			else
				ClearPropertyFlag(65536);

            // Copies the padding values into this style's existing padding object.
            this.CellPadding.CopyFrom(appearance.CellPadding, true);
		}

		#endregion
		#region Equals/GetHashCode

        public override bool Equals(object o)
        {
            if (o is StyleInfo)
            {
                StyleInfo si = (StyleInfo)o;

                // Different flag words mean unequal at once, so two styles with the same values
                // but different set marks are not equal.
                if (_propSetInt != si._propSetInt)
                    return false;

                bool baseEquals = base.Equals(o);

                bool isCellPaddingSet = IsCellPaddingSet();

                // Only properties whose bit is raised are compared. Border, editor, renderer,
                // formatter and lock font must be the very same objects, so two separately built
                // borders with equal settings make the styles unequal.
                if (!baseEquals ||
                    ((_propSetInt & 1024) != 0 && parent != si.parent) ||
                    ((_propSetInt & 4) != 0 && (HorizontalAlignment != si.HorizontalAlignment)) ||
                    ((_propSetInt & 8) != 0 && (VerticalAlignment != si.VerticalAlignment)) ||
                    ((_propSetInt & 32) != 0 && !object.ReferenceEquals(Border, si.Border)) ||
                    ((_propSetInt & 64) != 0 && !object.ReferenceEquals(Editor, si.Editor)) ||
                    ((_propSetInt & 128) != 0 && !object.ReferenceEquals(Renderer, si.Renderer)) ||
                    ((_propSetInt & 256) != 0 && !object.ReferenceEquals(Formatter, si.Formatter)) ||
                    ((_propSetInt & 2048) != 0 && NoteStyle != si.NoteStyle) ||
                    ((_propSetInt & 16384) != 0 && CanFocus != si.CanFocus) ||
                    ((_propSetInt & 4096) != 0 && TabStop != si.TabStop) ||
                    ((_propSetInt & 8192) != 0 && noteIndicatorColor != si.noteIndicatorColor) ||
                    ((_propSetInt & 131072) != 0 && noteIndicatorSize != si.noteIndicatorSize) ||
                    ((_propSetInt & 524288) != 0 && noteIndicatorPosition != si.noteIndicatorPosition) ||
                    ((_propSetInt & 32768) != 0 && VisualStyles != si.VisualStyles) ||
                    ((_propSetInt & 65536) != 0 && TextIndent != si.TextIndent) ||
                    ((_propSetInt & 8388608) != 0 && LockBackColor != si.LockBackColor) ||
                    ((_propSetInt & 16777216) != 0 && LockForeColor != si.LockForeColor) ||
                    ((_propSetInt & 33554432) != 0 && (!object.ReferenceEquals(LockFont, si.LockFont))) ||
                    isCellPaddingSet != si.IsCellPaddingSet() ||
                    (isCellPaddingSet && !CellPadding.Equals(si.CellPadding)) ||
                    ((_propSetInt & 1048576) != 0 && ((ImeMode != si.ImeMode))) ||
                    ((_propSetInt & 2097152) != 0 && ((ImeSentenceMode != si.ImeSentenceMode))) ||
					((_propSetInt & 4194304) != 0 && ((InputScope != si.InputScope))))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equals requires base.Equals to be true, so styles equal here get equal hashes as
            // long as the base hash follows base equality.
            return base.GetHashCode();
        }

        #endregion

        #region Compare

        /// <summary>
        /// Orders two cell types. Null sorts first, then type-specific settings are compared in a
        /// fixed sequence. Each hand-written boolean test puts the true side first: ShrinkToFit
        /// true on first and false on second returns -1.
        /// </summary>
        internal static int CompareCellTypes(ICellType first, ICellType second)
        {
            if (first == null)
            {
                if (second != null)
                    return -1;
                return 0;
            }

            if (second == null)
                return 1;

            #region ShrinkToFit is supported only for string based cell types.

            // ShrinkToFit is compared whenever both types support it, before any check on the
            // concrete type.
            if (first is IShrinkToFitSupport && second is IShrinkToFitSupport)
            {
                IShrinkToFitSupport shrinkToFitSupport1 = (IShrinkToFitSupport)first;
                IShrinkToFitSupport shrinkToFitSupport2 = (IShrinkToFitSupport)second;
                bool shrinkToFit1 = shrinkToFitSupport1.ShrinkToFit;
                if (shrinkToFit1 != shrinkToFitSupport2.ShrinkToFit)
                {
                    if (!shrinkToFit1)
                        return 1;
                    return -1;
                }
            }

            #endregion

            #region EditBaseCellType

            // Edit-based types share WordWrap. Every sub-block below returns, so at most one
            // applies; pairs matched by none reach the generic fallback at the end of this block.
            if (first is EditBaseCellType && second is EditBaseCellType)
            {
                EditBaseCellType editBaseCellType1 = (EditBaseCellType)first;
                EditBaseCellType editBaseCellType2 = (EditBaseCellType)second;
                bool wordWrap1 = editBaseCellType1.WordWrap;
                if (wordWrap1 != editBaseCellType2.WordWrap)
                {
                    if (!wordWrap1)
                        return 1;
                    return -1;
                }

                #region GeneralCellType

                // General types compare the date flag, multiline, and the format string. Then
                // comes either a date sample or the number-format details, and finally the text
                // orientation and angle.
                if (first is GeneralCellType && second is GeneralCellType)
                {
                    GeneralCellType generalCellType1 = (GeneralCellType)first;
                    GeneralCellType generalCellType2 = (GeneralCellType)second;
                    bool isDateFormat = generalCellType1.IsDateFormat;
                    if (isDateFormat != generalCellType2.IsDateFormat)
                    {
                        if (!isDateFormat)
                            return 1;
                        return -1;
                    }
                    if (generalCellType1.Multiline != generalCellType2.Multiline)
                    {
                        if (!generalCellType1.Multiline)
                            return 1;
                        return -1;
                    }

                    string formatString = generalCellType1.FormatString;
                    int compareTextProperties = string.CompareOrdinal(generalCellType1.FormatString, generalCellType2.FormatString);
                    // Equal format strings lead to finer checks; different strings decide the
                    // order at once.
                    if (compareTextProperties == 0)
                    {
                        if (isDateFormat)
                        {
                            // Formats the same fixed sample number with both types. Date settings
                            // that change the output text are caught even when the format strings
                            // are equal.
                            string formattedDate1 = generalCellType1.Format(1234.5678);
                            string formattedDate2 = generalCellType2.Format(1234.5678);
                            compareTextProperties = string.CompareOrdinal(formattedDate1, formattedDate2);
                        }
                        else
                        {
                            bool negativeRed = generalCellType1.NegativeRed;
                            if (negativeRed != generalCellType2.NegativeRed)
                            {
                                if (!negativeRed)
                                    return 1;
                                return -1;
                            }

                            // The format string chooses which NumberFormatInfo fields are
                            // compared.
                            compareTextProperties = CompareNumberFormats(generalCellType1.NumberFormat, generalCellType2.NumberFormat, formatString);
                        }
                        if (compareTextProperties == 0)
                        {
                            // Enums are compared by their integer codes.
                            int lcompare = (int)generalCellType1.TextOrientation - (int)generalCellType2.TextOrientation;
                            if (lcompare == 0)
                            {
                                // The angle difference is mapped to 1 or -1 rather than cast to
                                // int. Cast, 0.5 against 0.0 would become 0 and compare equal.
                                double rcompare = generalCellType1.TextRotationAngle - generalCellType2.TextRotationAngle;
                                if (rcompare != 0.0)
                                    compareTextProperties = rcompare > 0.0 ? 1 : -1;
                            }
                            else
                                compareTextProperties = lcompare > 0 ? 1 : -1;
                        }
                    }

                    return compareTextProperties;
                }

                #endregion

                #region CurrencyCellType

                // Currency types compare fixed point, negative red, separator and symbol display,
                // then decimal places, separators, leading zero, the negative and positive
                // formats, orientation and angle, and finally the currency symbol.
                if (first is CurrencyCellType && second is CurrencyCellType)
                {
                    CurrencyCellType currencyCellType1 = (CurrencyCellType)first;
                    CurrencyCellType currencyCellType2 = (CurrencyCellType)second;
                    bool fixedPoint = currencyCellType1.FixedPoint;
                    if (fixedPoint != currencyCellType2.FixedPoint)
                    {
                        if (!fixedPoint)
                            return 1;
                        return -1;
                    }
                    if (currencyCellType1.NegativeRed != currencyCellType2.NegativeRed)
                    {
                        if (!currencyCellType1.NegativeRed)
                            return 1;
                        return -1;
                    }
                    if (currencyCellType1.ShowSeparator != currencyCellType2.ShowSeparator)
                    {
                        if (!currencyCellType1.ShowSeparator)
                            return 1;
                        return -1;
                    }
                    if (currencyCellType1.ShowCurrencySymbol != currencyCellType2.ShowCurrencySymbol)
                    {
                        if (!currencyCellType1.ShowCurrencySymbol)
                            return 1;
                        return -1;
                    }

                    // An integer difference gives the sign directly: 2 decimal places against 4
                    // gives -2, so first sorts before second.
                    int compareTextProperties = currencyCellType1.DecimalPlaces - currencyCellType2.DecimalPlaces;
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(currencyCellType1.DecimalSeparator, currencyCellType2.DecimalSeparator);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = (int)currencyCellType1.LeadingZero - (int)currencyCellType2.LeadingZero;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = (int)currencyCellType1.NegativeFormat - (int)currencyCellType2.NegativeFormat;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = (int)currencyCellType1.PositiveFormat - (int)currencyCellType2.PositiveFormat;
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = string.CompareOrdinal(currencyCellType1.Separator, currencyCellType2.Separator);
                                        if (compareTextProperties == 0)
                                        {
                                            compareTextProperties = (int)currencyCellType1.TextOrientation - (int)currencyCellType2.TextOrientation;
                                            if (compareTextProperties == 0)
                                            {
                                                double rcompare = currencyCellType1.TextRotationAngle - currencyCellType2.TextRotationAngle;
                                                if (rcompare == 0.0)
                                                    compareTextProperties = string.CompareOrdinal(currencyCellType1.CurrencySymbol, currencyCellType2.CurrencySymbol);
                                                else
                                                    compareTextProperties = rcompare > 0.0 ? 1 : -1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return compareTextProperties;
                }
                #endregion

                #region IDateTimeCellType

                // Date-time types compare format, AM and PM strings, date separator, format enum,
                // orientation and angle, then day and month names, and finally the calendar type.
                if (first is IDateTimeCellType && second is IDateTimeCellType)
                {
                    IDateTimeCellType dateTimeCellType1 = (IDateTimeCellType)first;
                    IDateTimeCellType dateTimeCellType2 = (IDateTimeCellType)second;
                    int compareTextProperties = string.CompareOrdinal(dateTimeCellType1.UserDefinedFormat, dateTimeCellType2.UserDefinedFormat);
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(dateTimeCellType1.AMString, dateTimeCellType2.AMString);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = string.CompareOrdinal(dateTimeCellType1.PMString, dateTimeCellType2.PMString);
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = string.CompareOrdinal(dateTimeCellType1.DateSeparator, dateTimeCellType2.DateSeparator);
                                if (compareTextProperties == 0)
                                {

                                    compareTextProperties = (int)dateTimeCellType1.DateTimeFormat - (int)dateTimeCellType2.DateTimeFormat;
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = (int)dateTimeCellType1.TextOrientation - (int)dateTimeCellType2.TextOrientation;
                                        if (compareTextProperties == 0)
                                        {
                                            double tcompare = dateTimeCellType1.TextRotationAngle - dateTimeCellType2.TextRotationAngle;
                                            if (tcompare == 0.0)
                                            {
                                                // Day and month name arrays are compared by length
                                                // first, then element by element.
                                                compareTextProperties = CompareStringArrays(dateTimeCellType1.DayNames, dateTimeCellType2.DayNames);
                                                if (compareTextProperties == 0)
                                                {
                                                    compareTextProperties = CompareStringArrays(dateTimeCellType1.MonthNames, dateTimeCellType2.MonthNames);
                                                    if (compareTextProperties == 0)
                                                    {
                                                        // Calendars of different types are ordered by their
                                                        // hash codes; calendars of the same type count as
                                                        // equal here.
                                                        if (dateTimeCellType1.Calendar.GetType()!=dateTimeCellType2.Calendar.GetType())
                                                        {
                                                            if (dateTimeCellType1.Calendar.GetHashCode()> dateTimeCellType2.Calendar.GetHashCode())
                                                                return 1;
                                                            return -1;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                                compareTextProperties = tcompare > 0.0 ? 1 : -1;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return compareTextProperties;
                }
                #endregion

                #region NumberCellType

                // Number types follow the currency chain without the positive format or the
                // symbol. Equal angles end the chain at 0.
                if (first is NumberCellType && second is NumberCellType)
                {
                    NumberCellType numberCellType1 = (NumberCellType)first;
                    NumberCellType numberCellType2 = (NumberCellType)second;
                    bool fixedPoint = numberCellType1.FixedPoint;
                    if (fixedPoint != numberCellType2.FixedPoint)
                    {
                        if (!fixedPoint)
                            return 1;
                        return -1;
                    }
                    if (numberCellType1.NegativeRed != numberCellType2.NegativeRed)
                    {
                        if (!numberCellType1.NegativeRed)
                            return 1;
                        return -1;
                    }
                    if (numberCellType1.ShowSeparator != numberCellType2.ShowSeparator)
                    {
                        if (!numberCellType1.ShowSeparator)
                            return 1;
                        return -1;
                    }

                    int compareTextProperties = numberCellType1.DecimalPlaces - numberCellType2.DecimalPlaces;
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(numberCellType1.DecimalSeparator, numberCellType2.DecimalSeparator);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = (int)numberCellType1.LeadingZero - (int)numberCellType2.LeadingZero;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = (int)numberCellType1.NegativeFormat - (int)numberCellType2.NegativeFormat;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = string.CompareOrdinal(numberCellType1.Separator, numberCellType2.Separator);
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = (int)numberCellType1.TextOrientation - (int)numberCellType2.TextOrientation;
                                        if (compareTextProperties == 0)
                                        {
                                            double rcompare = numberCellType1.TextRotationAngle - numberCellType2.TextRotationAngle;
                                            if (rcompare != 0.0)
                                                compareTextProperties = rcompare > 0.0 ? 1 : -1;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return compareTextProperties;
                }
                #endregion

                #region PercentCellType

                // Percent types follow the currency chain, ending with the percent sign instead of
                // the currency symbol.
                if (first is PercentCellType && second is PercentCellType)
                {
                    PercentCellType percentCellType1 = (PercentCellType)first;
                    PercentCellType percentCellType2 = (PercentCellType)second;
                    bool fixedPoint = percentCellType1.FixedPoint;
                    if (fixedPoint != percentCellType2.FixedPoint)
                    {
                        if (!fixedPoint)
                            return 1;
                        return -1;
                    }
                    if (percentCellType1.NegativeRed != percentCellType2.NegativeRed)
                    {
                        if (!percentCellType1.NegativeRed)
                            return 1;
                        return -1;
                    }
                    if (percentCellType1.ShowSeparator != percentCellType2.ShowSeparator)
                    {
                        if (!percentCellType1.ShowSeparator)
                            return 1;
                        return -1;
                    }

                    int compareTextProperties = percentCellType1.DecimalPlaces - percentCellType2.DecimalPlaces;
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(percentCellType1.DecimalSeparator, percentCellType2.DecimalSeparator);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = (int)percentCellType1.LeadingZero - (int)percentCellType2.LeadingZero;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = (int)percentCellType1.NegativeFormat - (int)percentCellType2.NegativeFormat;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = (int)percentCellType1.PositiveFormat - (int)percentCellType2.PositiveFormat;
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = string.CompareOrdinal(percentCellType1.Separator, percentCellType2.Separator);
                                        if (compareTextProperties == 0)
                                        {
                                            compareTextProperties = (int)percentCellType1.TextOrientation - (int)percentCellType2.TextOrientation;
                                            if (compareTextProperties == 0)
                                            {
                                                double rcompare = percentCellType1.TextRotationAngle - percentCellType2.TextRotationAngle;
                                                if (rcompare == 0.0)
                                                    compareTextProperties = string.CompareOrdinal(percentCellType1.PercentSign, percentCellType2.PercentSign);
                                                else
                                                    compareTextProperties = rcompare > 0.0 ? 1 : -1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return compareTextProperties;
                }
                #endregion

                #region TextCellType

                // Text types compare Static, ReadOnly and Multiline first, then orientation,
                // angle, MaxLength, casing and character set.
                if (first is TextCellType && second is TextCellType)
                {
                    TextCellType textCellType1 = (TextCellType)first;
                    TextCellType textCellType2 = (TextCellType)second;
                    bool isStatic = textCellType1.Static;
                    if (isStatic != textCellType2.Static)
                    {
                        if (!isStatic)
                            return 1;
                        return -1;
                    }

                    bool isReadOnly = textCellType1.ReadOnly;
                    if (isReadOnly != textCellType2.ReadOnly)
                    {
                        if (!isReadOnly)
                            return 1;
                        return -1;
                    }

                    bool multiline = textCellType1.Multiline;
                    if (multiline != textCellType2.Multiline)
                    {
                        if (!multiline)
                            return 1;
                        return -1;
                    }

                    int compareTextProperties = (int)textCellType1.TextOrientation - (int)textCellType2.TextOrientation;
                    if (compareTextProperties == 0)
                    {
                        double rcompare = textCellType1.TextRotationAngle - textCellType2.TextRotationAngle;
                        if (rcompare == 0.0)
                        {

                            if (compareTextProperties == 0)
                            {
                                // MaxLength difference: 10 against 32 gives -22.
                                compareTextProperties = textCellType1.MaxLength - textCellType2.MaxLength;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = (int)textCellType1.CharacterCasing - (int)textCellType2.CharacterCasing;
                                    if (compareTextProperties == 0)
                                        compareTextProperties = (int)textCellType1.CharacterSet - (int)textCellType2.CharacterSet;
                                }
                            }
                        }
                        else
                            compareTextProperties = rcompare > 0.0 ? 1 : -1;
                    }
                    
                    return compareTextProperties;
                }
                #endregion

                #region MaskCellType

                // Mask types compare Static, ReadOnly, the drop-down button and the auto-fill
                // flag, then the enums, the mask and null display strings, the custom mask
                // characters, the angle and the background image.
                if (first is MaskCellType && second is MaskCellType)
                {
                    MaskCellType maskCellType1 = (MaskCellType)first;
                    MaskCellType maskCellType2 = (MaskCellType)second;
                    bool isStatic = maskCellType1.Static;
                    if (isStatic != maskCellType2.Static)
                    {
                        if (!isStatic)
                            return 1;
                        return -1;
                    }

                    bool isReadOnly = maskCellType1.ReadOnly;
                    if (isReadOnly != maskCellType2.ReadOnly)
                    {
                        if (!isReadOnly)
                            return 1;
                        return -1;
                    }

                    bool dropDownButton = maskCellType1.DropDownButton;
                    if (dropDownButton != maskCellType2.DropDownButton)
                    {
                        if (!dropDownButton)
                            return 1;
                        return -1;
                    }

                    bool autoFillAutoCompleteCustomSource = maskCellType1.AutoFillAutoCompleteCustomSource;
                    if (autoFillAutoCompleteCustomSource != maskCellType2.AutoFillAutoCompleteCustomSource)
                    {
                        if (!autoFillAutoCompleteCustomSource)
                            return 1;
                        return -1;
                    }

                    int compareTextProperties = (int)maskCellType1.AcceptsArrowKeys - (int)maskCellType2.AcceptsArrowKeys;
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = (int)maskCellType1.AutoCompleteMode - (int)maskCellType2.AutoCompleteMode;
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = (int)maskCellType1.AutoCompleteSource - (int)maskCellType2.AutoCompleteSource;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = (int)maskCellType1.ButtonAlign - (int)maskCellType2.ButtonAlign;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = (int)maskCellType1.TextOrientation - (int)maskCellType2.TextOrientation;
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = (int)maskCellType1.StringTrim - (int)maskCellType2.StringTrim;
                                        if (compareTextProperties == 0)
                                        {
                                            compareTextProperties = string.CompareOrdinal(maskCellType1.Mask, maskCellType2.Mask);
                                            if (compareTextProperties == 0)
                                            {
                                                compareTextProperties = string.CompareOrdinal(maskCellType1.NullDisplay, maskCellType2.NullDisplay);
                                                if (compareTextProperties == 0)
                                                {
                                                    compareTextProperties = CompareStringArrays(maskCellType1.CustomMaskCharacters, maskCellType2.CustomMaskCharacters);
                                                    if (compareTextProperties == 0)
                                                    {
                                                        double rcompare = maskCellType1.TextRotationAngle - maskCellType2.TextRotationAngle;
                                                        if (rcompare != 0.0)
                                                            compareTextProperties = rcompare > 0.0 ? 1 : -1;
                                                        else
                                                            compareTextProperties = CompareImages(maskCellType1.BackgroundImage, maskCellType2.BackgroundImage);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return compareTextProperties;
                }
                #endregion

                // Fallback for edit-based pairs matched by none of the blocks above. Different
                // concrete types are ordered by their assembly-qualified names, compared
                // ordinally.
                Type t1 = first.GetType();
                Type t2 = second.GetType();

                if (t1 != t2)
                    return string.CompareOrdinal(t1.AssemblyQualifiedName, t2.AssemblyQualifiedName);

                // Same-type pairs that implement IComparable decide for themselves; any others are
                // ordered by hash code.
                if (first is IComparable) // e.g., custom editors
                    return ((IComparable)first).CompareTo(second);

                return first.GetHashCode().CompareTo(second.GetHashCode());
            }

            #endregion

            #region ComboBoxCellType

            // Combo box types compare Editable first, then a long chain of enums and sizes, then
            // the item texts, the item data and the image lists.
            if (first is ComboBoxCellType && second is ComboBoxCellType)
            {
                ComboBoxCellType comboBoxCellType1 = (ComboBoxCellType)first;
                ComboBoxCellType comboBoxCellType2 = (ComboBoxCellType)second;
                bool editable = comboBoxCellType1.Editable;
                if (editable != comboBoxCellType2.Editable)
                {
                    if (!editable)
                        return 1;
                    return -1;
                }

                int compareTextProperties = (int)comboBoxCellType1.AcceptsArrowKeys - (int)comboBoxCellType2.AcceptsArrowKeys;
                if (compareTextProperties == 0)
                {
                    compareTextProperties = (int)comboBoxCellType1.AutoCompleteMode - (int)comboBoxCellType2.AutoCompleteMode;
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = (int)comboBoxCellType1.AutoCompleteSource - (int)comboBoxCellType2.AutoCompleteSource;
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = (int)comboBoxCellType1.AutoSearch - (int)comboBoxCellType2.AutoSearch;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = (int)comboBoxCellType1.ButtonAlign - (int)comboBoxCellType2.ButtonAlign;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = (int)comboBoxCellType1.CharacterCasing - (int)comboBoxCellType2.CharacterCasing;
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = (int)comboBoxCellType1.CharacterSet - (int)comboBoxCellType2.CharacterSet;
                                        if (compareTextProperties == 0)
                                        {
                                            compareTextProperties = (int)comboBoxCellType1.ListAlignment - (int)comboBoxCellType2.ListAlignment;
                                            if (compareTextProperties == 0)
                                            {
                                                compareTextProperties = comboBoxCellType1.ListOffset - comboBoxCellType2.ListOffset;
                                                if (compareTextProperties == 0)
                                                {
                                                    compareTextProperties = comboBoxCellType1.ListWidth - comboBoxCellType2.ListWidth;
                                                    if (compareTextProperties == 0)
                                                    {
                                                        compareTextProperties = comboBoxCellType1.MaxDrop - comboBoxCellType2.MaxDrop;
                                                        if (compareTextProperties == 0)
                                                        {
                                                           compareTextProperties = comboBoxCellType1.MaxLength - comboBoxCellType2.MaxLength;
                                                             if (compareTextProperties == 0)
                                                             {
                                                                // Items come before ItemData, and the image lists
                                                                // decide last.
                                                                compareTextProperties = CompareStringArrays(comboBoxCellType1.Items, comboBoxCellType2.Items);

                                                                if (compareTextProperties == 0)
                                                                {
                                                                    compareTextProperties = CompareStringArrays(comboBoxCellType1.ItemData, comboBoxCellType2.ItemData);

                                                                    if (compareTextProperties == 0)
                                                                        compareTextProperties = CompareImageLists(comboBoxCellType1.ImageList, comboBoxCellType2.ImageList);
                                                                }
                                                             }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return compareTextProperties;
            }
            #endregion

            #region CheckBoxCellType

            // Check box types compare ThreeState, then the caption and the three state texts, then
            // the state pictures.
            if (first is CheckBoxCellType && second is CheckBoxCellType)
            {
                CheckBoxCellType checkBoxCellType1 = (CheckBoxCellType)first;
                CheckBoxCellType checkBoxCellType2 = (CheckBoxCellType)second;
                bool threeState = checkBoxCellType1.ThreeState;
                if (threeState != checkBoxCellType2.ThreeState)
                {
                    if (!threeState)
                        return 1;
                    return -1;
                }

                int compareTextProperties = string.CompareOrdinal(checkBoxCellType1.Caption, checkBoxCellType2.Caption);
                if (compareTextProperties == 0)
                {
                    compareTextProperties = string.CompareOrdinal(checkBoxCellType1.TextFalse, checkBoxCellType2.TextFalse);
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(checkBoxCellType1.TextIndeterminate, checkBoxCellType2.TextIndeterminate);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = string.CompareOrdinal(checkBoxCellType1.TextTrue, checkBoxCellType2.TextTrue);
                            if (compareTextProperties == 0)
                            {
                                // Two check box types without pictures are equal at this point; a
                                // missing picture sorts before a present one.
                                if (checkBoxCellType1.Picture == null)
                                {
                                    if (checkBoxCellType2.Picture == null)
                                        return 0;
                                    return -1;
                                }
                                else if (checkBoxCellType2.Picture == null)
                                    return 1;

                                // The nine picture states are compared in a fixed order, stopping
                                // at the first difference.
                                compareTextProperties = CompareImages(checkBoxCellType1.Picture.False, checkBoxCellType2.Picture.False);
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = CompareImages(checkBoxCellType1.Picture.FalseDisabled, checkBoxCellType2.Picture.FalseDisabled);
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = CompareImages(checkBoxCellType1.Picture.FalsePressed, checkBoxCellType2.Picture.FalsePressed);
                                        if (compareTextProperties == 0)
                                        {
                                            compareTextProperties = CompareImages(checkBoxCellType1.Picture.True, checkBoxCellType2.Picture.True);
                                            if (compareTextProperties == 0)
                                            {
                                                compareTextProperties = CompareImages(checkBoxCellType1.Picture.TrueDisabled, checkBoxCellType2.Picture.TrueDisabled);
                                                if (compareTextProperties == 0)
                                                {
                                                    compareTextProperties = CompareImages(checkBoxCellType1.Picture.TruePressed, checkBoxCellType2.Picture.TruePressed);
                                                    if (compareTextProperties == 0)
                                                    {
                                                        compareTextProperties = CompareImages(checkBoxCellType1.Picture.Indeterminate, checkBoxCellType2.Picture.Indeterminate);
                                                        if (compareTextProperties == 0)
                                                        {
                                                            compareTextProperties = CompareImages(checkBoxCellType1.Picture.IndeterminatePressed, checkBoxCellType2.Picture.IndeterminatePressed);
                                                            if (compareTextProperties == 0)
                                                                compareTextProperties = CompareImages(checkBoxCellType1.Picture.IndeterminateDisabled, checkBoxCellType2.Picture.IndeterminateDisabled);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return compareTextProperties;
            }
            #endregion

            #region ButtonCellType

            // Button types compare WordWrap and TwoState first, then colors, enums, orientation,
            // angle, texts and the two pictures.
            if (first is ButtonCellType && second is ButtonCellType)
            {
                ButtonCellType buttonCellType1 = (ButtonCellType)first;
                ButtonCellType buttonCellType2 = (ButtonCellType)second;
                bool wordWrap = buttonCellType1.WordWrap;
                if (wordWrap != buttonCellType2.WordWrap)
                {
                    if (!wordWrap)
                        return 1;
                    return -1;
                }

                bool twoState = buttonCellType1.TwoState;
                if (twoState != buttonCellType2.TwoState)
                {
                    if (!twoState)
                        return 1;
                    return -1;
                }

                // Colors compare as 32-bit ARGB integers, so a named and an unnamed color with the
                // same ARGB value compare equal.
                int compareTextProperties = buttonCellType1.ButtonColor.ToArgb().CompareTo(buttonCellType2.ButtonColor.ToArgb());
                if (compareTextProperties == 0)
                {
                    compareTextProperties = (int)buttonCellType1.HotkeyPrefix - (int)buttonCellType2.HotkeyPrefix;
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = (int)buttonCellType1.BackgroundStyle - (int)buttonCellType2.BackgroundStyle;
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = (int)buttonCellType1.GradientMode - (int)buttonCellType2.GradientMode;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = buttonCellType1.ButtonColor2.ToArgb().CompareTo(buttonCellType2.ButtonColor2.ToArgb());
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = buttonCellType1.DarkColor.ToArgb().CompareTo(buttonCellType2.DarkColor.ToArgb());
                                    if (compareTextProperties == 0)
                                    {
                                        compareTextProperties = buttonCellType1.LightColor.ToArgb().CompareTo(buttonCellType2.LightColor.ToArgb());
                                        if (compareTextProperties == 0)
                                        {
                                            compareTextProperties = buttonCellType1.TextColor.ToArgb().CompareTo(buttonCellType2.TextColor.ToArgb());
                                            if (compareTextProperties == 0)
                                            {
                                                compareTextProperties = (int)buttonCellType1.TextAlign - (int)buttonCellType2.TextAlign;
                                                if (compareTextProperties == 0)
                                                {
                                                    compareTextProperties = (int)buttonCellType1.TextOrientation - (int)buttonCellType2.TextOrientation;
                                                    if (compareTextProperties == 0)
                                                    {
                                                        double rcompare = buttonCellType1.TextRotationAngle - buttonCellType2.TextRotationAngle;
                                                        if (rcompare == 0.0)
                                                        {

                                                            compareTextProperties = string.CompareOrdinal(buttonCellType1.Text, buttonCellType2.Text);
                                                            if (compareTextProperties == 0)
                                                            {
                                                                compareTextProperties = string.CompareOrdinal(buttonCellType1.TextDown, buttonCellType2.TextDown);
                                                                if (compareTextProperties == 0)
                                                                {
                                                                    compareTextProperties = CompareImages(buttonCellType1.Picture, buttonCellType2.Picture);
                                                                    if (compareTextProperties == 0)
                                                                        compareTextProperties = CompareImages(buttonCellType1.PictureDown, buttonCellType2.PictureDown);
                                                                }
                                                            }
                                                        }
                                                        else
                                                            compareTextProperties = rcompare > 0.0 ? 1 : -1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return compareTextProperties;
            }
            #endregion

            // Fallback for all other pairs, with the same rules as the one inside the edit-based
            // block.
            Type t10 = first.GetType();
            Type t21 = second.GetType();
            if (t10 != t21)
                return string.CompareOrdinal(t10.AssemblyQualifiedName, t21.AssemblyQualifiedName);

            if (first is IComparable) // e.g., custom editors
                return ((IComparable)first).CompareTo(second);

            return first.GetHashCode().CompareTo(second.GetHashCode());
        }

        /// <summary>
        /// Orders two borders. Null sorts first, line borders compare by the sides drawn then
        /// thickness and color, and complex borders compare side by side. Any other pair compares
        /// only by type name, so two borders of the same other type are equal here.
        /// </summary>
        internal static int CompareBorders(IBorder first, IBorder second)
        {
            if (first == null)
                return second == null ? 0 : -1;
            if (second == null)
                return 1;

            if (first is LineBorder && second is LineBorder)
            {
                LineBorder lineBorder1 = (LineBorder)first;
                LineBorder lineBorder2 = (LineBorder)second;
                // Sides are checked bottom, left, right, top. A side drawn on first but not on
                // second returns -1.
                bool bottom = lineBorder1.Bottom;
                if (bottom != lineBorder2.Bottom)
                {
                    if (!bottom)
                        return 1;
                    return -1;
                }

                bool left = lineBorder1.Left;
                if (left != lineBorder2.Left)
                {
                    if (!left)
                        return 1;
                    return -1;
                }

                bool right = lineBorder1.Right;
                if (right != lineBorder2.Right)
                {
                    if (!right)
                        return 1;
                    return -1;
                }

                bool top = lineBorder1.Top;
                if (top != lineBorder2.Top)
                {
                    if (!top)
                        return 1;
                    return -1;
                }

                int compareTextProperties = lineBorder1.Thickness - lineBorder2.Thickness;
                if (compareTextProperties == 0)
                    compareTextProperties = lineBorder1.Color.ToArgb().CompareTo(lineBorder2.Color.ToArgb());

                return compareTextProperties;
            }

            if (first is ComplexBorder && second is ComplexBorder)
            {
                ComplexBorder b1 = (ComplexBorder)first;
                ComplexBorder b2 = (ComplexBorder)second;
                // Sides are compared in order left, bottom, right, top and diagonal, followed by
                // the two diagonal direction flags.
                int compareTextProperties = CompareBorderSides(b1.Left, b2.Left);
                if (compareTextProperties == 0)
                {
                    compareTextProperties = CompareBorderSides(b1.Bottom, b2.Bottom);
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = CompareBorderSides(b1.Right, b2.Right);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = CompareBorderSides(b1.Top, b2.Top);
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = CompareBorderSides(b1.Diagonal, b2.Diagonal);
                                if (compareTextProperties == 0)
                                {
                                    // bool.CompareTo puts false before true, the reverse of the
                                    // hand-written boolean checks elsewhere in this ordering.
                                    compareTextProperties = b1.DiagonalUp.CompareTo(b2.DiagonalUp);
                                    if (compareTextProperties == 0)
                                        compareTextProperties = b1.DiagonalDown.CompareTo(b2.DiagonalDown);
                                }
                            }
                        }
                    }
                }

                return compareTextProperties;
            }

            Type t1 = first.GetType();
            Type t2 = second.GetType();
            if (t1 == t2)
                return 0;
            return string.CompareOrdinal(t1.AssemblyQualifiedName, t2.AssemblyQualifiedName);
        }

        /// <summary>
        /// Draw comes first, with a drawn side sorting first, then width, ARGB color, the compound
        /// and dash arrays, and the dash style.
        /// </summary>
        private static int CompareBorderSides(ComplexBorderSide first, ComplexBorderSide second)
        {
            bool draw = first.Draw;
            if (draw != second.Draw)
            {
                if (!draw)
                    return 1;
                return -1;
            }

            int compareTextProperties = first.Width - second.Width;
            if (compareTextProperties == 0)
            {
                compareTextProperties = first.Color.ToArgb().CompareTo(second.Color.ToArgb());
                if (compareTextProperties == 0)
                {
                    compareTextProperties = CompareFloatArrays(first.CompoundArray, second.CompoundArray);
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = CompareFloatArrays(first.DashPattern, second.DashPattern);
                        if (compareTextProperties == 0)
                            compareTextProperties = (int)first.DashStyle - (int)second.DashStyle;
                    }
                }
            }

            return compareTextProperties;
        }

        /// <summary>
        /// Null sorts first, then the shorter array. Equal lengths compare element by element: {1,
        /// 2} against {1, 3} returns -1 at index 1.
        /// </summary>
        private static int CompareFloatArrays(float[] first, float[] second)
        {
            if (first == null)
                return second == null ? 0 : -1;
            if (second == null) 
                return 1;
            int compareTextProperties = first.Length - second.Length;
            if (compareTextProperties == 0)
            {
                for (int i = 0; i < first.Length; i++)
                {
                    float f = first[i] - second[i];
                    if (f != 0.0)
                        return f < 0.0 ? -1 : 1;
                }
            }
            return compareTextProperties;
        }

        private static int CompareImageLists(ImageList first, ImageList second)
        {
            if (first == null)
                return second == null ? 0 : -1;
            if (second == null) 
                return 1;
            // Image count decides first, then the images are compared pairwise, stopping at the
            // first difference.
            int compareTextProperties = first.Images.Count - second.Images.Count;
            if (compareTextProperties == 0)
            {
                for (int i = 0; i < first.Images.Count; i++)
                {
                    compareTextProperties = CompareImages(first.Images[i], second.Images[i]);
                    if (compareTextProperties != 0)
                        break;
                }
            }
            return compareTextProperties;
        }

        /// <summary>
        /// A Picture is unwrapped to its Image, and anything else that is not an Image counts as
        /// null.
        /// </summary>
        private static int CompareImages(object first, object second)
        {
            Image image1;
            if (first is Picture)
                image1 = ((Picture)first).Image;
            else
                image1 = first as Image;
            Image image2;
            if (second is Picture)
                image2 = ((Picture)second).Image;
            else
                image2 = second as Image;
            if (image1 == null)
                return image2 == null ? 0 : -1;
            if (image2 == null)
                return 1;

            // Cheap checks run first: width, height, flags and the number of metadata property
            // ids. Only images equal in all of these are encoded.
            int compareTextProperties = image1.Width - image2.Width;
            if (compareTextProperties == 0)
            {
                compareTextProperties = image1.Height - image2.Height;
                if (compareTextProperties == 0)
                {
                    compareTextProperties = image1.Flags - image2.Flags;
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = image1.PropertyIdList.Length - image2.PropertyIdList.Length;
                        if (compareTextProperties == 0)
                        {
                            // Both images are encoded as PNG and the Base64 texts compared
                            // ordinally, so any difference in the encoded data decides. This is
                            // the costliest step of the whole ordering.
                            MemoryStream stream = new MemoryStream();
                            image1.Save(stream, ImageFormat.Png);
                            string imageString1 = Convert.ToBase64String(stream.ToArray());
                            stream = new MemoryStream();
                            image2.Save(stream, ImageFormat.Png);
                            string imageString2 = Convert.ToBase64String(stream.ToArray());
                            compareTextProperties = string.CompareOrdinal(imageString1, imageString2);
                        }
                    }
                }
            }

            return compareTextProperties;
        }

        /// <summary>
        /// Null sorts first, then length: {"a"} against {"a", "b"} returns -1. Equal lengths
        /// compare ordinally, element by element.
        /// </summary>
        private static int CompareStringArrays(string[] first, string[] second)
        {
            if (first == null)
                return second == null ? 0 : -1;
            if (second == null) 
                return 1;
            int compareTextProperties = first.Length - second.Length;
            if (compareTextProperties == 0)
            {
                for (int i = 0; i < first.Length; i++)
                {
                    compareTextProperties = string.CompareOrdinal(first[i], second[i]);
                    if (compareTextProperties != 0)
                        break;
                }
            }
            return compareTextProperties;
        }

        private static int CompareNumberFormats(NumberFormatInfo first, NumberFormatInfo second, string format)
        {
            if (first == null)
                return second != null ? -1 : 0;
            if (second == null)
                return 1;
            int compareTextProperties;
            // Only an exact "C" or "P", in either case, picks the currency or percent fields.
            // "C2", an empty string or null all use the number fields.
            string upper = format != null ? format.ToUpper(Parser.InvariantCulture) : "";
            if (upper == "C")
            {
                // Within the chosen group, digit count comes first, then the separators, the
                // patterns, the symbol where there is one, and the negative sign.
                compareTextProperties = first.CurrencyDecimalDigits - second.CurrencyDecimalDigits;
                if (compareTextProperties == 0)
                {
                    compareTextProperties = string.CompareOrdinal(first.CurrencyDecimalSeparator, second.CurrencyDecimalSeparator);
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(first.CurrencyGroupSeparator, second.CurrencyGroupSeparator);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = first.CurrencyNegativePattern - second.CurrencyNegativePattern;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = first.CurrencyPositivePattern - second.CurrencyPositivePattern;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = string.CompareOrdinal(first.CurrencySymbol, second.CurrencySymbol);
                                    if (compareTextProperties == 0)
                                        compareTextProperties = string.CompareOrdinal(first.NegativeSign, second.NegativeSign);
                                }
                            }
                        }
                    }
                }
            }
            else if (upper == "P")
            {
                compareTextProperties = first.PercentDecimalDigits - second.PercentDecimalDigits;
                if (compareTextProperties == 0)
                {
                    compareTextProperties = string.CompareOrdinal(first.PercentDecimalSeparator, second.PercentDecimalSeparator);
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(first.PercentGroupSeparator, second.PercentGroupSeparator);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = first.PercentNegativePattern - second.PercentNegativePattern;
                            if (compareTextProperties == 0)
                            {
                                compareTextProperties = first.PercentPositivePattern - second.PercentPositivePattern;
                                if (compareTextProperties == 0)
                                {
                                    compareTextProperties = string.CompareOrdinal(first.PercentSymbol, second.PercentSymbol);
                                    if (compareTextProperties == 0)
                                        compareTextProperties = string.CompareOrdinal(first.NegativeSign, second.NegativeSign);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                compareTextProperties = first.NumberDecimalDigits - second.NumberDecimalDigits;
                if (compareTextProperties == 0)
                {
                    compareTextProperties = string.CompareOrdinal(first.NumberDecimalSeparator, second.NumberDecimalSeparator);
                    if (compareTextProperties == 0)
                    {
                        compareTextProperties = string.CompareOrdinal(first.NumberGroupSeparator, second.NumberGroupSeparator);
                        if (compareTextProperties == 0)
                        {
                            compareTextProperties = first.NumberNegativePattern - second.NumberNegativePattern;
                            if (compareTextProperties == 0)
                                compareTextProperties = string.CompareOrdinal(first.NegativeSign, second.NegativeSign);
                        }
                    }
                }
            }
            return compareTextProperties;
        }
        #endregion
        #region Comparable

        /// <summary>
        /// Orders styles. Null sorts first, built-in styles come after the rest, then the flag
        /// words compare numerically, and then the set properties compare in a fixed sequence.
        /// </summary>
        public virtual int CompareTo(StyleInfo other)
        {
            if (other == null)
                return 1;

            if (this == other)
                return 0;

            // Built-in against non-built-in returns 1 whatever the properties, and the reverse
            // returns -1.
            if (this.IsBuiltIn && !other.IsBuiltIn)
                return 1;
            if (!this.IsBuiltIn && other.IsBuiltIn)
                return -1;
            
            
            // Different flag words decide by their numeric difference alone. For example, 4
            // against 12 gives -8, so the style marking only horizontal alignment sorts first.
            int compareTextProperties = _propSetInt - other._propSetInt;
            if (compareTextProperties == 0)
            {
                // No property marked on either side means the styles are equal.
                if (_propSetInt == 0)
                {
                    return 0;
                }
                // From here on both words are equal, so each bit test means the property is set on
                // both styles.
                if ((_propSetInt & 1024) != 0)
                    compareTextProperties = string.CompareOrdinal(Parent, other.Parent);
                if (compareTextProperties == 0)
                {
                    // Colors compare as ARGB integers.
                    if ((_propSetInt & 1) != 0)
                        compareTextProperties =  BackColor.ToArgb().CompareTo(other.BackColor.ToArgb());

                    if (compareTextProperties == 0)
                    {
                        if ((_propSetInt & 2) != 0)
                            compareTextProperties = ForeColor.ToArgb().CompareTo(other.ForeColor.ToArgb());

                        if (compareTextProperties == 0)
                        {

                            // A locked style sorts before an unlocked one.
                            if ((_propSetInt & 512) != 0)
                            {
                                bool locked = Locked;
                                if (locked != other.Locked)
                                {
                                    if (!locked)
                                        return 1;
                                    return -1;
                                }
                            }

                            if ((_propSetInt & 4) != 0)
                                compareTextProperties = (int)HorizontalAlignment - (int)other.HorizontalAlignment;

                            if (compareTextProperties == 0)
                            {
                                if ((_propSetInt & 8) != 0)
                                    compareTextProperties = (int)VerticalAlignment - (int)other.VerticalAlignment;

                                if (compareTextProperties == 0)
                                {
                                    if ((_propSetInt & 16) != 0)
                                    {
                                        Font f1 = Font;
                                        Font f2 = other.Font;
                                        // The same Font object means equal fonts. Otherwise the
                                        // style flags, size, unit and name decide, with each
                                        // flag's true side first.
                                        if (!object.ReferenceEquals(f1, f2))
                                        {
                                            bool bold = f1.Bold;
                                            if (bold != f2.Bold)
                                            {
                                                if (!bold)
                                                    return 1;
                                                return -1;
                                            }

                                            bool italic = f1.Italic;
                                            if (italic != f2.Italic)
                                            {
                                                if (!italic)
                                                    return 1;
                                                return -1;
                                            }

                                            bool strikeOut = f1.Strikeout;
                                            if (strikeOut != f2.Strikeout)
                                            {
                                                if (!strikeOut)
                                                    return 1;
                                                return -1;
                                            }

                                            bool underline = f1.Underline;
                                            if (underline != f2.Underline)
                                            {
                                                if (!underline)
                                                    return 1;
                                                return -1;
                                            }

                                            float size1 = f1.Size;
                                            float f = f2.Size;
                                            // Sizes are truncated to whole numbers, so 10.5
                                            // against 10.0 gives 0 and falls through to unit and
                                            // name.
                                            compareTextProperties = (int)size1 - (int)f;
                                            if (compareTextProperties == 0)
                                            {
                                                GraphicsUnit gu1 = f1.Unit;
                                                GraphicsUnit gu2 = f2.Unit;
                                                compareTextProperties = (int)gu1 - (int)gu2;
                                                if (compareTextProperties == 0)
                                                    compareTextProperties = f1.Name.CompareTo(f2.Name);
                                            }
                                        }
                                    }

                                    if (compareTextProperties == 0)
                                    {
                                        if ((_propSetInt & 65536) != 0)
                                            compareTextProperties = textIndent - other.textIndent;

                                        if (compareTextProperties == 0)
                                        {
                                            if ((_propSetInt & 32) != 0)
                                                compareTextProperties = CompareBorders(Border, other.Border);

                                            if (compareTextProperties == 0)
                                            {                                                
                                                // Cell types are compared when either side has one,
                                                // since no flag bit marks them.
                                                if ((IsCellTypeSet()) || (other.IsCellTypeSet()))
                                                {
                                                    CellType.ICellType ct1 = this.CellType;
                                                    CellType.ICellType ct2 = other.CellType;
                                                    compareTextProperties = CompareCellTypes(ct1, ct2);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // Properties outside this sequence, such as the note settings, IME modes and padding,
            // affect the order only through the flag word.
            return compareTextProperties;
        }

        int IComparable.CompareTo(object o)
        {
            // Arguments that are not StyleInfo become null and therefore return 1.
            return CompareTo(o as StyleInfo);
        }

        #endregion

        #region BaseStyleInfo multiplatform specific code

        internal override GrapeCity.Spreadsheet.Border GetSCBorder()
        {
            // Converts this style's border to the spreadsheet model's border type.
            return DifferentialFormatExtensions.ToBorder(border);
        }

        internal override GrapeCity.Spreadsheet.HorizontalAlignment GetHorizontalAlignment()
        {
            // Alignments are mapped between this library's enums and the spreadsheet model's
            // through AlignmentHelper, in both directions below.
            return AlignmentHelper.ToSCHorizontalAlignment(horizontalAlignment);
        }

        internal override GrapeCity.Spreadsheet.VerticalAlignment GetVerticalAlignment()
        {
            return AlignmentHelper.ToSCVerticalAlignment(verticalAlignment);
        }

        internal override int GetTextIndent()
        {
            return textIndent;
        }

        internal override SpreadWinExtendData GetExtendData()
        {
            // Builds extra data only when HasExtendData finds something to carry; otherwise
            // returns null.
            if(HasExtendData())
            {
                StyleExtendData extendData = new StyleExtendData();
                extendData.LoadFrom(this);
                return extendData;
            }
            else
                return null;
        }

        internal override ISpreadWinNumberFormatExtendData GetNumberFormatExtendData()
        {
            // Wraps the formatter for the number-format data unless it is null or a
            // UniversalCellType.
            if(formatter!=null && !(formatter is UniversalCellType))
            {
                NumberFormatExtendData numberFormatData = new NumberFormatExtendData();
                numberFormatData.Formatter = this.formatter;
                return numberFormatData;
            }
            return null;
        }

        private bool HasExtendData()
        {
            // An empty flag word has nothing to carry.
            if(this._propSetInt==0)
                return false;
            bool isCellPaddingSet = IsCellPaddingSet();

            // A set padding, or any bit inside the fixed mask, means extra data is needed.
            if(isCellPaddingSet || ((this._propSetInt & 200998080)!=0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal override string GetName()
        {
            // The style carries no name in this conversion, and SetName below discards any name it
            // receives.
            return null;
        }

        internal override void SetBorder(GrapeCity.Spreadsheet.Border scBorder, GrapeCity.Spreadsheet.Workbook workbook)
        {
            IBorder converted;    
            // Assigns through the setter only when the conversion returns a border, so a failed
            // conversion keeps the current border.
            if ((converted = CellPainter.ToComplexBorder(ref scBorder, workbook, false, false)) != null)
                this.Border = converted;
        }

        internal override void SetExtendData(SpreadWinExtendData data)
        {
            // Data of any other type is ignored.
            StyleExtendData extendData = data as StyleExtendData;
            if(extendData!= null)
                ApplyExtendData(extendData);   
        }

        internal override void SetHorizontalAlignment(GrapeCity.Spreadsheet.HorizontalAlignment alignment)
        {
            // Converts the alignment and assigns it through the setter, which raises bit 2.
            HorizontalAlignment = AlignmentHelper.ToCellHorizontalAlignment(alignment);
        }

        internal override void SetVerticalAlignment(GrapeCity.Spreadsheet.VerticalAlignment alignment)
        {
            VerticalAlignment = AlignmentHelper.ToCellVerticalAlignment(alignment);
        }
        internal override void SetTextIndent(int indent)
        {
            // Goes through the setter, so a negative indent throws.
            TextIndent = indent;
        }

        internal override void SetName(string name)
        {
            return;
        }


        /// <summary>
        /// Copies only the properties source has set among the colors, font, indent, border and
        /// alignments. A null source does nothing, and nothing is ever cleared.
        /// </summary>
        internal void CopySetProperties(StyleInfo source)
        {
            if (source == null)
                return;

            if (source.IsBackColorSet())
                this.BackColor = source.BackColor;

            if (source.IsForeColorSet())
                this.ForeColor = source.ForeColor;

            if (source.IsFontSet())
                this.Font = source.Font;

            if (source.IsTextIndentSet())
                this.TextIndent = source.TextIndent;

            if (source.IsBorderSet())
                this.Border = source.Border;           

            if (source.IsHorizontalAlignmentSet())
                this.HorizontalAlignment = source.HorizontalAlignment;

            if (source.IsVerticalAlignmentSet())
                this.VerticalAlignment = source.VerticalAlignment;                   
        }
        #endregion
		
        internal static void InitializeBaseDefaults()
        {
            // Makes the base type's initial Locked value false for all styles.
            BaseStyleInfo.LOCKED_INITVALUE = false;
        }
		
		#region StyleInfoConverter class

		private class StyleInfoConverter : FpExpandableObjectConverter
		{

			/// <summary>
			/// Tells designers that an InstanceDescriptor is available for code generation.
			/// </summary>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					StyleInfo info = (StyleInfo)value;
					// Describes the style as a call to the public parameterless constructor.
					// isComplete false tells the designer serializer that the descriptor alone
					// does not rebuild the object, so the properties are written separately.
					return new InstanceDescriptor(typeof(StyleInfo).GetConstructor(Type.EmptyTypes), null, false);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

		}

		#endregion

	} //class StyleInfo
} //namespace FarPoint.Win.Spread
