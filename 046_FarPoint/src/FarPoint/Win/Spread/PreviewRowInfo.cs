/*
 * Holds the display settings for a sheet's preview area: colors, border, font, height, alignments,
 * padding, the source column and visibility. It reports each effective change through
 * PropertyChanged, and Height and Visible also raise an internal PropertyChanging first. Setters
 * compare against the stored value and do nothing when it is equal, so events fire only on real
 * changes. The settings are written and read in two ways. Serialize and Deserialize use XML
 * elements and skip default values, while GetObjectData and the protected constructor use runtime
 * serialization and store all ten values. A nested CellPadding is watched so that edits inside it
 * surface as a Padding change.
 */
using System;

using System.Xml;
using System.Threading;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Contains property settings for the Sheet Preview Window.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PreviewRowInfo : ISerializeSupport, ISerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults shared by the field initializers, the ShouldSerialize checks and the Reset
        /// methods. A null font or border means none is assigned on this object, and the Font
        /// documentation treats null as the default font.
        /// </summary>
        private static readonly Color DefaultBackColor = System.Drawing.Color.White;
        private static readonly Color DefaultForeColor = System.Drawing.Color.Black;
        private static readonly Font DefaultFont = null;
        private static readonly IBorder DefaultBorder = null;

        /// <summary>
        /// The default value of the ColumnIndex property.
        /// </summary>
        private const int DefaultColumnIndex = 0;
        
        /// <summary>
        /// The default value of the Height property.
        /// </summary>
        internal const int DefaultHeight = 15;
        
        /// <summary>
        /// The default value of the Visible property.
        /// </summary>
        internal const bool DefaultVisible = false;
        
        /// <summary>
        /// Both alignment defaults are the enum's zero value, which is also what the unassigned
        /// alignment fields start with, so a new instance begins at its defaults.
        /// </summary>
        private const HorizontalAlignment DefaultHorizontalAlignment = default(HorizontalAlignment);
        private const VerticalAlignment DefaultVerticalAlignment = default(VerticalAlignment);
        
        /// <summary>
        /// Fields without initializers (columnIndex, the alignments and visible) start at zero or
        /// false, matching DefaultColumnIndex, the alignment defaults and DefaultVisible. The
        /// padding field stays null until the Padding getter or setter assigns it.
        /// </summary>
        private Color     backColor = DefaultBackColor;
        private IBorder   border = DefaultBorder;
        private int       columnIndex;
        private Font      font = DefaultFont;
        private Color     foreColor = DefaultForeColor;
        private int       height = DefaultHeight;
        private HorizontalAlignment horizontalAlignment;
        private CellPadding padding;
        private VerticalAlignment verticalAlignment;
        private bool      visible;
        /// <summary>
        /// Holds the PropertyChanged subscribers and is changed only through the compare-and-swap
        /// accessors of that event.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        
        /// <summary>
        /// Backing delegate for the internal PropertyChanging event; only the Height and Visible
        /// setters raise it.
        /// </summary>
        [NonSerialized]
        private PropertyChangingEventHandler propertyChanging;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.PreviewRowInfo"/> class.
        /// </summary>
        public PreviewRowInfo() : base()
        {
        }

        /// <summary>
        /// This constructor is for deserialization.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        protected PreviewRowInfo(SerializationInfo info, StreamingContext context) : base()
        {
            // Restores each value through the property setters rather than the fields, so their
            // checks apply: a stored negative ColumnIndex or Height throws and aborts
            // deserialization, and a null Padding is replaced by a hooked, empty CellPadding. No
            // handler can be subscribed yet, so the change events raised here reach nobody.
            this.BackColor = (Color)info.GetValue("BackColor", typeof(Color));
            this.Border = (IBorder)info.GetValue("Border", typeof(IBorder));
            this.ColumnIndex = (int)info.GetValue("ColumnIndex", typeof(int));
            this.Font = (Font)info.GetValue("Font", typeof(Font));
            this.ForeColor = (Color)info.GetValue("ForeColor", typeof(Color));
            this.Height = (int)info.GetValue("Height", typeof(int));
            this.HorizontalAlignment = (HorizontalAlignment)info.GetValue("HorizontalAlignment", typeof(HorizontalAlignment));
            this.Padding = (CellPadding)info.GetValue("Padding", typeof(CellPadding));
            this.VerticalAlignment = (VerticalAlignment)info.GetValue("VerticalAlignment", typeof(VerticalAlignment));
            this.Visible = info.GetBoolean("Visible");
        }
        
        /// <summary>
        /// Gets or sets the background color of the preview area.
        /// </summary>
        [FpDescriptionAttribute("PreviewRowInfo.BackColor")]
        [DefaultValue(typeof(Color), "White")]
        public virtual Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                // Equal values are ignored, so reassigning the current color raises no
                // PropertyChanged; the other setters follow the same rule.
                if (this.backColor != value)
                {
                    this.backColor = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("BackColor"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the border style of the preview area.
        /// </summary>
        [FpDescriptionAttribute("PreviewRowInfo.Border")]
        [DefaultValue(null)]
        [TypeConverter(typeof(BorderConverter))]
        public virtual IBorder Border
        {
            get
            {
                return this.border;
            }
            set
            {
                // Interface operands compare by reference here, so any different IBorder instance
                // counts as a change, even one describing the same border.
                if (this.Border != value)
                {
                    this.border = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Border"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a column in the sheet to display in the preview area.
        /// </summary>
        [FpDescriptionAttribute("PreviewRowInfo.ColumnIndex")]
        [DefaultValue(0)]
        public int ColumnIndex
        {
            get
            {
                return this.columnIndex;
            }
            set
            {
                // The equality test runs first, but it cannot hide a negative value: columnIndex
                // only ever holds values this setter accepted, so a negative value always differs
                // and reaches the check. For example, with the column at 0, assigning -1 passes
                // the equality test and throws an ArgumentException whose message is a resource
                // string formatted with -1.
                if (this.columnIndex != value)
                {
                    if (value < 0)
                    {
                        string s = string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.PreviewRowInfo.ColumnIndex"), value);
                        throw new ArgumentException(s, "ColumnIndex");
                    }
                    this.columnIndex = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("ColumnIndex"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the font of the preview area text.
        /// </summary>
        /// <value>The font. "null" indicates the default font is used.</value>
        [FpDescriptionAttribute("PreviewRowInfo.Font")]
        [DefaultValue(null)]
        public virtual Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                // Null is accepted and is what ResetFont assigns.
                if (this.font != value)
                {
                    this.font = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Font"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the foreground color of the preview area.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [FpDescriptionAttribute("PreviewRowInfo.ForeColor")]
        public virtual Color ForeColor
        {
            get
            {
                return this.foreColor;
            }
            set
            {
                if (this.foreColor != value)
                {
                    this.foreColor = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the height of the preview area.
        /// </summary>
        [DefaultValue(DefaultHeight)]
        [FpDescriptionAttribute("PreviewRowInfo.Height")]
        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                // Validation comes before the equality test, so a negative value throws
                // ArgumentOutOfRangeException even when nothing would change; zero is accepted.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Height");
                }
                if (this.height != value)
                {
                    // PropertyChanging fires while the old height is still stored, so its
                    // listeners see the value before the change and PropertyChanged listeners see
                    // it after.
                    this.OnPropertyChanging(new PropertyChangingEventArgs("Height"));
                    this.height = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Height"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the horizontal cell content alignment for the preview area.
        /// </summary>
        [DefaultValue(DefaultHorizontalAlignment)]
        [FpDescriptionAttribute("PreviewRowInfo.HorizontalAlignment")]
        public virtual HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return this.horizontalAlignment;
            }
            set
            {
                if (this.horizontalAlignment != value)
                {
                    this.horizontalAlignment = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("HorizontalAlignment"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the space around the preview area.
        /// </summary>
        [FpDescriptionAttribute("PreviewRowInfo.Padding")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual CellPadding Padding
        {
            get
            {
                // The padding is created lazily on first read and subscribed at once, so the
                // getter never returns null. Reading it, even from ShouldSerializePadding or
                // GetObjectData, can therefore allocate and hook a padding object.
                if (this.padding == null)
                {
                    this.padding = new CellPadding();
                    this.padding.PropertyChanged += new PropertyChangedEventHandler(this.OnPaddingPropertyChanged);
                }
                return this.padding;
            }
            set
            {
                if (this.padding != value)
                {
                    // The old padding is unhooked before the new one is hooked, so edits to a
                    // replaced CellPadding no longer raise Padding changes here.
                    if (this.padding != null)
                    {
                        this.padding.PropertyChanged -= new PropertyChangedEventHandler(this.OnPaddingPropertyChanged);
                    }
                    // A null value is replaced with a new, empty CellPadding, which is how
                    // ResetPadding restores the default.
                    this.padding = value ?? new CellPadding();
                    this.padding.PropertyChanged += new PropertyChangedEventHandler(this.OnPaddingPropertyChanged);
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Padding"));
                }
            }
        }
        
        /// <summary>
        /// Forwards any edit inside the current CellPadding, whichever of its properties changed,
        /// as a change of Padding so listeners of this object see it.
        /// </summary>
        private void OnPaddingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs("Padding"));
        }
        
        /// <summary>
        /// Gets or sets the vertical cell content alignment for the preview area.
        /// </summary>
        [DefaultValue(DefaultVerticalAlignment)]
        [FpDescriptionAttribute("PreviewRowInfo.VerticalAlignment")]
        public virtual VerticalAlignment VerticalAlignment
        {
            get
            {
                return this.verticalAlignment;
            }
            set
            {
                if (this.verticalAlignment != value)
                {
                    this.verticalAlignment = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("VerticalAlignment"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether to preview one row of data displayed in the specified column.
        /// </summary>
        [FpDescriptionAttribute("PreviewRowInfo.Visible")]
        [DefaultValue(DefaultVisible)]
        [NotifyParentProperty(true)]
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                // Like Height, this raises PropertyChanging before storing the new value.
                if (this.visible != value)
                {
                    this.OnPropertyChanging(new PropertyChangingEventArgs("Visible"));
                    this.visible = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Visible"));
                }
            }
        }
        
        /// <summary>
        /// Each ShouldSerialize method reports whether its property differs from the default.
        /// Serialize writes only the properties that return true, so default values produce no XML
        /// element.
        /// </summary>
        internal bool ShouldSerializeBackColor()
        {
            return this.BackColor != DefaultBackColor;
        }
        
        internal bool ShouldSerializeBorder()
        {
            // This is a null test by reference, so any assigned border is written, whatever it
            // describes; ShouldSerializeFont works the same way for fonts.
            return this.Border != DefaultBorder;
        }
        
        internal bool ShouldSerializeColumnIndex()
        {
            return this.ColumnIndex != DefaultColumnIndex;
        }
        
        internal bool ShouldSerializeFont()
        {
            return this.Font != DefaultFont;
        }
        
        internal bool ShouldSerializeForeColor()
        {
            return this.ForeColor != DefaultForeColor;
        }
        
        internal bool ShouldSerializeHeight()
        {
            return this.Height != DefaultHeight;
        }
        
        internal bool ShouldSerializeHorizontalAlignment()
        {
            return this.HorizontalAlignment != DefaultHorizontalAlignment;
        }
        
        internal bool ShouldSerializePadding()
        {
            // This goes through the Padding getter, so on a fresh object it creates and hooks an
            // empty CellPadding. The padding is written only when IsEmpty is false.
            return !this.Padding.IsEmpty;
        }
        
        internal bool ShouldSerializeVerticalAlignment()
        {
            return this.VerticalAlignment != DefaultVerticalAlignment;
        }
        
        internal bool ShouldSerializeVisible()
        {
            return this.Visible != DefaultVisible;
        }
        
        /// <summary>
        /// Resets the background color to the default color.
        /// </summary>
        public void ResetBackColor()
        {
            this.BackColor = DefaultBackColor;
        }
        
        /// <summary>
        /// Resets the border style to the default.
        /// </summary>
        public void ResetBorder()
        {
            this.Border = DefaultBorder;
        }
        
        /// <summary>
        /// Resets the column to display in the preview area to the default value.
        /// </summary>
        public void ResetColumnIndex()
        {
            this.ColumnIndex = DefaultColumnIndex;
        }
        
        /// <summary>
        /// Resets the font to the default value.
        /// </summary>
        public void ResetFont()
        {
            this.Font = DefaultFont;
        }
        
        /// <summary>
        /// Resets the foreground color to the default value.
        /// </summary>
        public void ResetForeColor()
        {
            this.ForeColor = DefaultForeColor;
        }
        
        /// <summary>
        /// Resets the height to the default value.
        /// </summary>
        public void ResetHeight()
        {
            this.Height = DefaultHeight;
        }
        
        /// <summary>
        /// Resets the horizontal cell content alignment to the default value.
        /// </summary>
        public void ResetHorizontalAlignment()
        {
            this.HorizontalAlignment = DefaultHorizontalAlignment;
        }
        
        /// <summary>
        /// Resets the padding surrounding the preview area to the default value.
        /// </summary>
        public void ResetPadding()
        {
            // Assigning null makes the setter install a fresh CellPadding. If no padding was ever
            // created, the field is still null, the setter sees no change and nothing is raised.
            this.Padding = null;
        }
        
        /// <summary>
        /// Resets the vertical cell content alignment to the default value.
        /// </summary>
        public void ResetVerticalAlignment()
        {
            this.VerticalAlignment = DefaultVerticalAlignment;
        }
        
        /// <summary>
        /// Resets whether the preview area displays the data of one cell to the default value.
        /// </summary>
        public void ResetVisible()
        {
            this.Visible = DefaultVisible;
        }
        
        /// <summary>
        /// Resets the properties to their default values.
        /// </summary>
        public void Reset()
        {
            // Each reset goes through its setter, so only properties that actually change raise
            // PropertyChanged, and Height and Visible raise PropertyChanging first if they change.
            // Nothing is batched: a fully customized object raises ten separate PropertyChanged
            // notifications.
            this.ResetBackColor();
            this.ResetBorder();
            this.ResetColumnIndex();
            this.ResetFont();
            this.ResetForeColor();
            this.ResetHeight();
            this.ResetHorizontalAlignment();
            this.ResetPadding();
            this.ResetVerticalAlignment();
            this.ResetVisible();
        }
        
        /// <summary>
        /// Serializes the specified <see cref="T:System.Xml.XmlTextWriter"/> to serialize the <see cref="T:FarPoint.Win.Spread.PreviewRowInfo"/> object.
        /// </summary>
        /// <param name="w"> The <see cref="T:System.Xml.XmlTextWriter"/> to write the serialized <see cref="T:FarPoint.Win.Spread.PreviewRowInfo"/> object to.</param>
        /// <returns>
        ///   <see langword="true"/> if serialization of the was successful; otherwise <see langword="false"/>.
        /// </returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Elements are written in a fixed order and only for non-default values. Colors,
            // enums, the border, the font and the padding go through Serializer helpers, while
            // ColumnIndex, Height and Visible are written as plain element text. Deserialize
            // dispatches on element names, so it does not rely on this order.
            if (this.ShouldSerializeBackColor())
                Serializer.SerializeColor(BackColor, "BackColor", w);
            
            if (this.ShouldSerializeBorder())
                Serializer.SerializeObject(Border, "Border", w);
            
            if (this.ShouldSerializeColumnIndex())
                w.WriteElementString("ColumnIndex", ColumnIndex.ToString());
            
            if (this.ShouldSerializeFont())
                Serializer.SerializeFont(Font, "Font", w);
            
            if (this.ShouldSerializeForeColor())
                Serializer.SerializeColor(ForeColor, "ForeColor", w);
            
            if (this.ShouldSerializeHeight())
                w.WriteElementString("Height", Height.ToString());
            
            if (this.ShouldSerializeHorizontalAlignment())
                Serializer.SerializeEnum(HorizontalAlignment, "HorizontalAlignment", w);
            
            if (this.ShouldSerializePadding())
                Serializer.SerializeObject(Padding, "Padding", w);
            
            if (this.ShouldSerializeVerticalAlignment())
                Serializer.SerializeEnum(VerticalAlignment, "VerticalAlignment", w);
            
            // bool.ToString writes True or False, and Deserialize lowercases that text before
            // passing it to XmlConvert.ToBoolean.
            if (this.ShouldSerializeVisible())
                w.WriteElementString("Visible", Visible.ToString());
            // Always reports success, so the return value carries no failure information.
            return true;
        }
        
        /// <summary>
        /// Deserializes an <see cref="T:FarPoint.Win.Spread.PreviewRowInfo"/> object from an XML file.
        /// </summary>
        /// <param name="r">An <see cref="T:System.Xml.XmlNodeReader"/> for reading.</param>
        /// <returns>
        ///   <see langword="true"/> if successful; otherwise <see langword="false"/>.
        /// </returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // One flag per text-valued element marks that the next text node belongs to it.
            // Border, Font and Padding need no flag because their whole element is handed to a
            // Serializer helper at once.
            bool readNext = true;
            bool inBackColor = false;
            bool inColumnIndex = false;
            bool inForeColor = false;
            bool inHeight = false;
            bool inHorizontalAlignment = false;
            bool inVerticalAlignment = false;
            bool inVisible = false;
            // A self-closing element has no children, so all current values are kept.
            if (r.IsEmptyElement)
                return true;
            // Reads node by node until Read returns false. End elements that are not tracked,
            // including the enclosing one, are ignored, so the loop runs to the end of the
            // reader's content. Elements absent from the XML leave their properties unchanged
            // rather than resetting them.
            while (true)
            {
                if (readNext)
                {
                    if (!r.Read())
                        break;
                }
                // A branch clears readNext after handing the reader to a Serializer helper, so the
                // next pass examines the reader's current node instead of calling Read first.
                readNext = true;
                switch (r.NodeType)
                {
                    // Worked example: for <Height>20</Height>, the element node sets inHeight, the
                    // text node assigns Height = 20 through the setter, and the matching end
                    // element clears the flag.
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackColor"))
                        {
                            inBackColor = true;
                            break;
                        }
                        else if (r.Name.Equals("Border"))
                        {
                            // The whole Border element goes to the helper with IBorder as the
                            // expected type. A result that is not an IBorder becomes null through
                            // the as cast, which clears Border.
                            object borderValue = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IBorder));
                            Border = borderValue as IBorder;
                            readNext = false;
                            break;
                        }
                        else if (r.Name.Equals("ColumnIndex"))
                        {
                            inColumnIndex = true;
                            break;
                        }
                        else if (r.Name.Equals("Font"))
                        {
                            // ExtractNode provides a separate reader for the Font element, and
                            // DeserializeFont reads the font from that reader.
                            XmlNodeReader fontReader = Serializer.ExtractNode(r);
                            Font = Serializer.DeserializeFont(fontReader);
                            readNext = false;
                            break;
                        }
                        else if (r.Name.Equals("ForeColor"))
                        {
                            inForeColor = true;
                            break;
                        }
                        else if (r.Name.Equals("Height"))
                        {
                            inHeight = true;
                            break;
                        }
                        else if (r.Name.Equals("HorizontalAlignment"))
                        {
                            inHorizontalAlignment = true;
                            break;
                        }
                        else if (r.Name.Equals("Padding"))
                        {
                            object paddingValue = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(CellPadding));
                            // As with Border, a result that is not a CellPadding becomes null, and
                            // the Padding setter then installs a fresh, empty CellPadding.
                            Padding = paddingValue as CellPadding;
                            readNext = false;
                            break;
                        }
                        else if (r.Name.Equals("VerticalAlignment"))
                        {
                            inVerticalAlignment = true;
                            break;
                        }
                        else if (r.Name.Equals("Visible"))
                        {
                            inVisible = true;
                            break;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text goes to whichever flag is set, and text outside a tracked element
                        // is ignored. Values pass through the setters, so a negative ColumnIndex
                        // or Height throws, and XmlConvert.ToInt32 throws on text that is not an
                        // integer.
                        if (inBackColor)
                        {
                            this.BackColor = Serializer.DeserializeColorValue(r.Value);
                            break;
                        }
                        else if (inColumnIndex)
                        {
                            this.ColumnIndex = XmlConvert.ToInt32(r.Value);
                            break;
                        }
                        else if (inForeColor)
                        {
                            this.ForeColor = Serializer.DeserializeColorValue(r.Value);
                            break;
                        }
                        else if (inHeight)
                        {
                            this.Height = XmlConvert.ToInt32(r.Value);
                            break;
                        }
                        else if (inHorizontalAlignment)
                        {
                            HorizontalAlignment HorizontalAlignment = (HorizontalAlignment) Serializer.DeserializeEnumValue(r.Value, typeof(HorizontalAlignment));
                            this.HorizontalAlignment = HorizontalAlignment;
                            break;
                        }
                        else if (inVerticalAlignment)
                        {
                            VerticalAlignment VerticalAlignment = (VerticalAlignment) Serializer.DeserializeEnumValue(r.Value, typeof(VerticalAlignment));
                            this.VerticalAlignment = VerticalAlignment;
                            break;
                        }
                        else if (inVisible)
                        {
                            // Lowercasing with the invariant culture turns the True written by
                            // Serialize into true, a form XmlConvert.ToBoolean accepts along with
                            // false, 1 and 0.
                            Visible = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Each flag is cleared only by an end tag with its own name, so other end
                        // tags leave it set.
                        if (inBackColor && r.Name.Equals("BackColor"))
                        {
                            inBackColor = false;
                            break;
                        }
                        else if (inColumnIndex && r.Name.Equals("ColumnIndex"))
                        {
                            inColumnIndex = false;
                            break;
                        }
                        else if (inForeColor && r.Name.Equals("ForeColor"))
                        {
                            inForeColor = false;
                            break;
                        }
                        else if (inHeight && r.Name.Equals("Height"))
                        {
                            inHeight = false;
                            break;
                        }
                        else if (inHorizontalAlignment && r.Name.Equals("HorizontalAlignment"))
                        {
                            inHorizontalAlignment = false;
                            break;
                        }
                        else if (inVerticalAlignment && r.Name.Equals("VerticalAlignment"))
                        {
                            inVerticalAlignment = false;
                            break;
                        }
                        else
                        {
                            if (inVisible && r.Name.Equals("Visible"))
                            {
                                inVisible = false;
                                break;
                            }
                            break;
                        }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the object data required for serializing the target object.
        /// </summary>
        /// <param name="info">The information and data to serialize.</param>
        /// <param name="context">The destination context of the serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Unlike Serialize, this stores all ten values unconditionally under the keys the
            // protected constructor reads. Reading Padding creates a padding if none exists, so a
            // padding object is always stored.
            info.AddValue("BackColor", this.BackColor);
            info.AddValue("Border", this.Border);
            info.AddValue("ColumnIndex", this.ColumnIndex);
            info.AddValue("Font", this.Font);
            info.AddValue("ForeColor", this.ForeColor);
            info.AddValue("Height", this.Height);
            info.AddValue("HorizontalAlignment", this.HorizontalAlignment);
            info.AddValue("Padding", this.Padding);
            info.AddValue("VerticalAlignment", this.VerticalAlignment);
            info.AddValue("Visible", this.Visible);
        }

        /// <summary>
        /// Occurs when property changed.
        /// </summary>
        [FpDescriptionAttribute("PreviewRowInfo.PropertyChanged")]
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Subscribers are added with a lock-free compare-and-swap loop. A combined delegate is
            // built from a snapshot and stored only if the field still holds that snapshot; if
            // another thread changed it meanwhile, the loop retries with the newer value, so no
            // concurrent subscription is lost.
            add
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler original;
                handler = this.propertyChanged;
                do
                {
                    original = handler;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, updated, original);
                } while (handler != original);
            }
            // Removal uses the same retry loop; removing a handler that is not subscribed leaves
            // the list unchanged.
            remove
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler original;
                handler = this.propertyChanged;
                do
                {
                    original = handler;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, updated, original);
                } while (handler != original);
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="args">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // Invokes every subscriber synchronously with this object as sender; with no
            // subscribers nothing happens.
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, args);
            }
        }

        /// <summary>
        /// Internal event raised before Height or Visible changes. Its accessors lock on the
        /// instance through MethodImplOptions.Synchronized instead of using the compare-and-swap
        /// loop above.
        /// </summary>
        internal event PropertyChangingEventHandler PropertyChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.propertyChanging += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.propertyChanging -= value;
            }
        }

        /// <summary>
        /// Called only from the Height and Visible setters, after their equality test and before
        /// the field is written.
        /// </summary>
        private void OnPropertyChanging(PropertyChangingEventArgs args)
        {
            if (this.propertyChanging != null)
            {
                this.propertyChanging(this, args);
            }
        }
    }
}
