/*
 * Holds the settings of one label box: its text, font, fills, border, position, alignment and
 * padding. A host subscribes to Changed to learn of edits. The text can instead come from a bound
 * list, whose ListChanged events are passed on as Changed. Copies are made by the copy constructor
 * (used by Clone) or by CopyFrom. WriteXml writes the settings as attributes of one LabelArea
 * element, and ReadXml reads them back. A public Location assignment switches on manual layout,
 * while LocationInternal moves the box without doing so.
 */
namespace FarPoint.Win.Chart
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Threading;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Settings for one label (a chart title or note) box: its text and layout. Every public setter that changes a value raises Changed, and
    /// equal values raise nothing. Location, AlignmentX and AlignmentY must stay within 0..1 and
    /// each Padding side within 0..1584.
    /// </summary>
    [Serializable]
    [DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.LabelAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), TypeConverter(typeof(GenericTypeConverter<LabelArea>))]
    public class LabelArea : ICloneable, IXmlSerializable
    {
        // Fields
        private const bool _DefaultOverlay = false;
        private const float _DefaultAlignmentX = 0f;
        private const float _DefaultAlignmentY = 0f;
        /// <summary>
        /// Constants of a reference type can only be null, so by default no font, fills or border
        /// are set; the constructor starts from these values.
        /// </summary>
        private const Font _DefaultTextFont = null;
        private const Fill _DefaultTextFill = null;
        private const Line _DefaultBorder = null;
        private const Fill _DefaultFill = null;
        private const bool _DefaultManualLayout = false;
        private const string _DefaultText = "";
        private const TextDirection _DefaultTextDirection = TextDirection.Horizontal;
        private const int _DefaultTextRotationAngle = 0;
        /// <summary>
        /// Subscribers are left out of binary serialization, so a deserialized label starts with no
        /// Changed listeners.
        /// </summary>
        [NonSerialized]
        private EventHandler _Changed;
        private bool _ManualLayout;
        private bool _Overlay;
        private static readonly PointF _DefaultLocation = new PointF(0f, 0f);
        private PointF _Location;
        private float _AlignmentX;
        private float _AlignmentY;
        /// <summary>
        /// The constructor assigns this to the field directly, so it skips the range check in the
        /// Padding setter.
        /// </summary>
        private static readonly PaddingF _DefaultPadding = new PaddingF(3f);
        private PaddingF _Padding;
        private Font _TextFont;
        private Fill _TextFill;
        private Line _Border;
        private Fill _Fill;
        private string _Text;
        /// <summary>
        /// Holds both the rotation angle and the direction; TextRotationAngle and TextDirection
        /// read and write through it.
        /// </summary>
        private TextRotation _TextLayout;
        private object _TextDataSource;
        /// <summary>
        /// Initialized here because the default constructor doesn't set it; the copy constructor
        /// overwrites it.
        /// </summary>
        private string _TextDataField = string.Empty;

        // Methods
        public LabelArea()
        {
            // Fields are written directly, so construction raises no Changed.
            this._Overlay = false;
            this._ManualLayout = false;
            this._Location = _DefaultLocation;
            this._AlignmentX = 0f;
            this._AlignmentY = 0f;
            this._Padding = _DefaultPadding;
            this._TextFont = _DefaultTextFont;
            this._TextFill = _DefaultTextFill;
            this._Border = _DefaultBorder;
            this._Fill = _DefaultFill;
            this._Text = _DefaultText;
            this._TextLayout = new TextRotation(_DefaultTextRotationAngle, _DefaultTextDirection);
        }

        /// <summary>
        /// Copies every setting from legendArea, which must not be null. Font, fills and border are
        /// reference types, so the copy shares those objects with the source. If a shared Fill is
        /// changed in place, both labels see it. The new object starts with no Changed subscribers.
        /// </summary>
        public LabelArea(LabelArea legendArea)
        {
            this._Overlay = legendArea._Overlay;
            this._Location = legendArea._Location;
            this._AlignmentX = legendArea._AlignmentX;
            this._AlignmentY = legendArea._AlignmentY;
            this._Padding = legendArea._Padding;
            this._TextFont = legendArea._TextFont;
            this._TextFill = legendArea._TextFill;
            this._Border = legendArea._Border;
            this._Fill = legendArea._Fill;
            this._ManualLayout = legendArea.ManualLayout;
            this._Text = legendArea._Text;
            // A new TextRotation is built from the source's angle and direction, so the copy has
            // its own layout holder.
            this._TextLayout = new TextRotation(legendArea.TextRotationAngle, legendArea.TextDirection);
            // A copy reads its text from the same list; a host that copies the list too puts its
            // copy in afterwards.
            this._TextDataField = legendArea._TextDataField;
            // Assigned through the property, so the copy subscribes to a binding list's
            // ListChanged itself; OnChanged finds no handlers yet, so nothing is raised.
            this.TextDataSource = legendArea._TextDataSource;
        }

        /// <summary>
        /// The clone shares the font, fill and border objects and the data source, and has no
        /// Changed subscribers.
        /// </summary>
        public object Clone()
        {
            return new LabelArea(this);
        }


        [ResourceKey("LabelArea_Overlay"), DefaultValue(false), FpCategory("Category_Layout")]
        public bool Overlay
        {
            get
            {
                return this._Overlay;
            }
            set
            {
                if (this._Overlay != value)
                {
                    this._Overlay = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [ResourceKey("LabelArea_Location"), TypeConverter(typeof(Design.PointFConverter)), FpCategory("Category_Layout"), ReadOnly(false)]
        public PointF Location
        {
            get
            {
                return this._Location;
            }
            set
            {
                // An equal value skips the range check and goes to the else branch.
                if (this._Location != value)
                {
                    // The negated comparisons also reject NaN, because every comparison with NaN
                    // is false. Example: (0.5, 1.2) throws and (0.5, 1) passes.
                    if ((!(0f <= value.X) || !(value.X <= 1f)) || (!(0f <= value.Y) || !(value.Y <= 1f)))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this._Location = value;
                    // Writes the field rather than the property, so a new location raises Changed
                    // once even when ManualLayout was off.
                    this._ManualLayout = true;
                    this.OnChanged(EventArgs.Empty);
                }
                else
                {
                    // Assigning the current location still switches on manual layout; through the
                    // property, this raises Changed only if manual layout was off.
                    this.ManualLayout = true;
                }
            }
        }

        /// <summary>
        /// Moves the box without raising Changed or switching on ManualLayout, unlike Location.
        /// </summary>
        internal PointF LocationInternal
        {
            get
            {
                return this._Location;
            }
            set
            {
                // A change that vanishes when both coordinates are rounded to six decimals is
                // ignored. Example: 0.5000001 to 0.5000003 both round to 0.5 and are dropped,
                // while 0.1 to 0.2 is stored.
                if ((this._Location != value) &&
                    (Math.Round((double)_Location.X, 6) != Math.Round((double)value.X, 6) ||
                     Math.Round((double)_Location.Y, 6) != Math.Round((double)value.Y, 6)))
                {
                    // Out-of-range values still throw, but only when the change is not ignored.
                    if ((!(0f <= value.X) || !(value.X <= 1f)) || (!(0f <= value.Y) || !(value.Y <= 1f)))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this._Location = value;
                }
            }
        }

        /// <summary>
        /// Copies the same settings as the copy constructor into this instance, except
        /// TextDataField and TextDataSource, which stay as they are. Fields are written directly,
        /// so no range check runs and listeners are not notified.
        /// </summary>
        internal void CopyFrom(LabelArea legendArea)
        {
            this._Overlay = legendArea._Overlay;
            this._Location = legendArea._Location;
            this._AlignmentX = legendArea._AlignmentX;
            this._AlignmentY = legendArea._AlignmentY;
            this._Padding = legendArea._Padding;
            this._TextFont = legendArea._TextFont;
            this._TextFill = legendArea._TextFill;
            this._Border = legendArea._Border;
            this._Fill = legendArea._Fill;
            this._ManualLayout = legendArea.ManualLayout;
            this._Text = legendArea._Text;
            this._TextLayout = new TextRotation(legendArea.TextRotationAngle, legendArea.TextDirection);
        }

        [FpCategory("Category_Layout"), ResourceKey("LabelArea_AlignmentX"), DefaultValue(0f), ReadOnly(false)]
        public float AlignmentX
        {
            get
            {
                return this._AlignmentX;
            }
            set
            {
                if (this._AlignmentX != value)
                {
                    // Same 0..1 rule as Location, and NaN also fails it. ReadXml writes the field
                    // directly, so values read from XML are not checked here.
                    if (!(0f <= value) || !(value <= 1f))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this._AlignmentX = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [ResourceKey("LabelArea_AlignmentY"), DefaultValue(0f), FpCategory("Category_Layout"), ReadOnly(false)]
        public float AlignmentY
        {
            get
            {
                return this._AlignmentY;
            }
            set
            {
                if (this._AlignmentY != value)
                {
                    // Same rule as AlignmentX.
                    if (!(0f <= value) || !(value <= 1f))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this._AlignmentY = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Layout"), ResourceKey("Padding"), ReadOnly(false)]
        public PaddingF Padding
        {
            get
            {
                return this._Padding;
            }
            set
            {
                if (this._Padding != value)
                {
                    // Every side must lie in 0..1584. If any side is outside that range or NaN,
                    // the setter throws and the padding is left unchanged. Example: Left 2000 with
                    // the other sides at 3 throws.
                    if (((!(0f <= value.Left) || !(value.Left <= 1584f)) || (!(0f <= value.Top) || !(value.Top <= 1584f))) || ((!(0f <= value.Right) || !(value.Right <= 1584f)) || (!(0f <= value.Bottom) || !(value.Bottom <= 1584f))))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this._Padding = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [ResourceKey("TextFont"), DefaultValue((object)null), FpCategory("Category_Appearance")]
        public System.Drawing.Font TextFont
        {
            get
            {
                return this._TextFont;
            }
            set
            {
                // Font doesn't overload !=, so this is a reference comparison: assigning a
                // different Font object with the same settings still raises Changed.
                if (this._TextFont != value)
                {
                    this._TextFont = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Appearance"), ResourceKey("TextFill"), DefaultValue((object)null)]
        public Fill TextFill
        {
            get
            {
                return this._TextFill;
            }
            set
            {
                if (this._TextFill != value)
                {
                    this._TextFill = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [ResourceKey("LabelArea_Border"), FpCategory("Category_Appearance"), DefaultValue((object)null)]
        public Line Border
        {
            get
            {
                return this._Border;
            }
            set
            {
                if (this._Border != value)
                {
                    this._Border = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Appearance"), ResourceKey("LabelArea_Fill"), DefaultValue((object)null)]
        public Fill Fill
        {
            get
            {
                return this._Fill;
            }
            set
            {
                if (this._Fill != value)
                {
                    this._Fill = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }


        [FpCategory("Category_Appearance"), DefaultValue(_DefaultText), ResourceKey("LabelArea_Text")]
        public string Text
        {
            get
            {
                // With a data source bound, the text is its non-empty field values joined with
                // single spaces (as an axis title bound to a list).
                if (this._TextDataSource != null)
                {
                    // An empty list gives an empty string. Null or empty items are skipped, so no
                    // double spaces appear. Example: the values "Q1", "", "Sales" give "Q1 Sales".
                    // While a source is bound, the stored plain text is kept but not returned.
                    int count = ChartHelpers.GetListCount(this._TextDataSource);
                    string text = "";
                    for (int i = 0; i < count; i++)
                    {
                        string val = ChartHelpers.GetStringFromListItem(this._TextDataSource, i, this._TextDataField);
                        if (!string.IsNullOrEmpty(val))
                        {
                            if (text.Length > 0)
                            {
                                text += " ";
                            }
                            text += val;
                        }
                    }
                    return text;
                }
                return this._Text;
            }
            set
            {
                // The null check sits inside the inequality test. Since _Text is never null, a
                // null value always differs from it and so always throws.
                if (this._Text != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    this._Text = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The list the text is read from (for example cells of a sheet), or null for the plain
        /// <see cref="Text"/>. Edits of a binding list repaint the label.
        /// </summary>
        [Browsable(false), DefaultValue(null)]
        public object TextDataSource
        {
            get
            {
                return this._TextDataSource;
            }
            set
            {
                // Reference comparison, so assigning the same source again does nothing.
                if (this._TextDataSource != value)
                {
                    // The old binding list is unsubscribed first; otherwise it would keep raising
                    // Changed on this label after being replaced. When AsBindingList gives null,
                    // the source is read but not watched.
                    IBindingList old = ChartHelpers.AsBindingList(this._TextDataSource);
                    if (old != null)
                    {
                        old.ListChanged -= this.TextDataSourceListChanged;
                    }
                    this._TextDataSource = value;
                    IBindingList bl = ChartHelpers.AsBindingList(value);
                    if (bl != null)
                    {
                        bl.ListChanged += this.TextDataSourceListChanged;
                    }
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>The member of the <see cref="TextDataSource"/> items the text is read from ("" for the items themselves).</summary>
        [Browsable(false), DefaultValue("")]
        public string TextDataField
        {
            get
            {
                return this._TextDataField;
            }
            set
            {
                if (this._TextDataField != value)
                {
                    // As with Text, null is refused; the field starts as an empty string and this
                    // setter never makes it null.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    this._TextDataField = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Passes any edit of the bound list on as Changed, so listeners re-read Text.
        /// </summary>
        private void TextDataSourceListChanged(object sender, ListChangedEventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        [FpCategory("Category_Appearance"), DefaultValue(_DefaultTextDirection), ResourceKey("LabelArea_TextDirection")]
        public TextDirection TextDirection
        {
            get
            {
                return this._TextLayout.Direction;
            }
            set
            {
                if (this._TextLayout.Direction != value)
                {
                    this._TextLayout.Direction = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Appearance"), DefaultValue(_DefaultTextRotationAngle), ResourceKey("LabelArea_TextRotationAngle")]
        public int TextRotationAngle
        {
            get
            {
                return this._TextLayout.Angle;
            }
            set
            {
                // Compares the stored angle before and after the assignment, not the incoming
                // value, so Changed follows what TextRotation actually keeps.
                int old = this._TextLayout.Angle;
                this._TextLayout.Angle = value;
                if (old != this._TextLayout.Angle)
                {
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Layout"), ResourceKey("LabelArea_ManualLayout_Description"), ReadOnly(false)]
        public bool ManualLayout
        {
            get
            {
                return this._ManualLayout;
            }
            set
            {
                if (this._ManualLayout != value)
                {
                    // Switching manual layout off leaves Location as it is.
                    this._ManualLayout = value;
                    this.OnChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Adding and removing handlers needs no lock. Each loop builds a new combined delegate and
        /// swaps it in with CompareExchange. If another thread replaced _Changed in between, the
        /// loop retries, so no handler is lost.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler handler2;
                EventHandler _Changed = this._Changed;
                do
                {
                    handler2 = _Changed;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    _Changed = Interlocked.CompareExchange<EventHandler>(ref this._Changed, handler3, handler2);
                }
                while (_Changed != handler2);
            }
            remove
            {
                EventHandler handler2;
                EventHandler _Changed = this._Changed;
                do
                {
                    handler2 = _Changed;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    _Changed = Interlocked.CompareExchange<EventHandler>(ref this._Changed, handler3, handler2);
                }
                while (_Changed != handler2);
            }
        }

        /// <summary>
        /// Raises Changed with this label as the sender. All setters, including the list
        /// forwarding, report changes through here, so an override sees every notification.
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            if (this._Changed != null)
            {
                this._Changed(this, e);
            }
        }

        /// <summary>
        /// No schema is provided; null is returned.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads attributes from the current LabelArea element, then a bound text's DataSource
        /// element if one was written. Fields are set directly, so no range checks run.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            ChartHelpers.IValueConverter usage = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter usage2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter usage3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter usage4 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font));
            ChartHelpers.IValueConverter usage5 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(PointF));
            ChartHelpers.IValueConverter usage6 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(PaddingF));

            // A missing or empty Overlay or ManualLayout attribute leaves the current value.
            var overlay = reader.GetAttribute("Overlay");
            if (!string.IsNullOrEmpty(overlay))
            {
                this._Overlay = bool.Parse(overlay);
            }

            var manualLayout = reader.GetAttribute("ManualLayout");
            if (!string.IsNullOrEmpty(manualLayout))
            {
                this._ManualLayout = bool.Parse(manualLayout);
            }

            // These four attributes go to the converters as read, without a null test; WriteXml
            // always writes them.
            this._Location = (PointF)usage5.FromInvariantString(reader.GetAttribute("Location"));
            this._AlignmentX = (float)usage3.FromInvariantString(reader.GetAttribute("AlignmentX"));
            this._AlignmentY = (float)usage3.FromInvariantString(reader.GetAttribute("AlignmentY"));
            this._Padding = (PaddingF)usage6.FromInvariantString(reader.GetAttribute("Padding"));
            // A missing TextFont means no font; WriteXml omits the attribute when the font is
            // null.
            var font = reader.GetAttribute("TextFont");
            if (font == null)
            {
                this._TextFont = null;
            }
            else
            {
                this._TextFont = (Font)usage4.FromInvariantString(font);
            }

            this._TextFill = (Fill)usage2.FromInvariantString(reader.GetAttribute("TextFill"));
            this._Border = (Line)usage.FromInvariantString(reader.GetAttribute("Border"));
            this._Fill = (Fill)usage2.FromInvariantString(reader.GetAttribute("Fill"));
            // Missing Text, TextDirection, TextRotationAngle and TextDataField fall back to empty
            // text, horizontal, 0 and an empty field.
            this._Text = reader.GetAttribute("Text") ?? _DefaultText;
            string direction = reader.GetAttribute("TextDirection");
            this._TextLayout.Direction = direction == null ? _DefaultTextDirection : (TextDirection)Enum.Parse(typeof(TextDirection), direction);
            string angle = reader.GetAttribute("TextRotationAngle");
            // Parsed with the invariant culture, matching how WriteXml formats the angle.
            this._TextLayout.Angle = angle == null ? _DefaultTextRotationAngle : int.Parse(angle, System.Globalization.CultureInfo.InvariantCulture);
            this._TextDataField = reader.GetAttribute("TextDataField") ?? "";
            // Assigned through the property, unlike the fields above, so a binding list is
            // subscribed and Changed may be raised.
            this.TextDataSource = ChartHelpers.ReadDataSourceXml(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes its own LabelArea element. ReadXml expects the reader to be positioned on
            // that element.
            writer.WriteStartElement("LabelArea");
            ChartHelpers.IValueConverter usage = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Line));
            ChartHelpers.IValueConverter usage2 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
            ChartHelpers.IValueConverter usage3 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter usage6 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(PointF));
            ChartHelpers.IValueConverter usage7 = ChartHelpers.ValueConverters.CreateValueConverter(typeof(PaddingF));
            // bool.ToString gives True or False, which bool.Parse in ReadXml accepts.
            writer.WriteAttributeString("Overlay", this._Overlay.ToString());
            writer.WriteAttributeString("ManualLayout", this.ManualLayout.ToString());
            writer.WriteAttributeString("Location", usage6.ToInvariantString(this._Location));
            writer.WriteAttributeString("AlignmentX", usage3.ToInvariantString(this._AlignmentX));
            writer.WriteAttributeString("AlignmentY", usage3.ToInvariantString(this._AlignmentY));
            writer.WriteAttributeString("Padding", usage7.ToInvariantString(this._Padding));
            // A null font, fill or border is left out rather than written empty.
            if (this._TextFont != null)
            {
                writer.WriteAttributeString("TextFont", ChartHelpers.ValueConverters.CreateValueConverter(typeof(Font)).ToInvariantString(this._TextFont));
            }
            if (this._TextFill != null)
            {
                writer.WriteAttributeString("TextFill", usage2.ToInvariantString(this._TextFill));
            }
            if (this._Border != null)
            {
                writer.WriteAttributeString("Border", usage.ToInvariantString(this._Border));
            }
            if (this._Fill != null)
            {
                writer.WriteAttributeString("Fill", usage2.ToInvariantString(this._Fill));
            }
            // The direction is written by enum name and parsed back with Enum.Parse.
            writer.WriteAttributeString("TextDirection", this.TextDirection.ToString());
            writer.WriteAttributeString("TextRotationAngle", this.TextRotationAngle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteAttributeString("TextDataField", this._TextDataField);
            // Written after every attribute, because an XmlWriter accepts attributes only before
            // an element's content. The bound source and the plain text go to the helper together;
            // ReadXml takes them back through the Text attribute and ReadDataSourceXml.
            ChartHelpers.WriteObjectXml(writer, this._TextDataSource, this._Text, "Text");
            writer.WriteEndElement();
        }

        /// <summary>
        /// The designer writes Location only under manual layout.
        /// </summary>
        private bool ShouldSerializeLocation()
        {
            return this._ManualLayout;
        }

        /// <summary>
        /// The designer never writes ManualLayout. A Location assignment in designer code goes
        /// through the public setter, which switches manual layout on.
        /// </summary>
        private bool ShouldSerializeManualLayout()
        {
            return false;
        }
    }
}
