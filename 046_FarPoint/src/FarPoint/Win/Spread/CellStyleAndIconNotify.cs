/*
 * Two validation actions that mark a cell holding an invalid value: CellStyleNotify carries an
 * appearance style for such a cell, and IconNotify picks, sizes, places and draws an error icon
 * inside the cell bounds. Both save their settings in two ways: binary serialization, through the
 * SerializationInfo constructor paired with GetObjectData, and XML, through Serialize and
 * Deserialize, each of which calls the base first. CreateActionState tags the state it returns
 * with a kind that ValidateActionState reads back, so the style action is reported as a style and
 * the icon action as an icon. For IconNotify, GetRenderBounds produces a rectangle that Render
 * then draws into, and an empty rectangle means nothing is drawn.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.DPISupporting;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Runtime.Serialization;
using System.Reflection;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Applies a style to a cell that holds an invalid value.
    /// </summary>
    [Serializable]
    [DefaultProperty("InvalidCellStyle")]
    [System.Drawing.ToolboxBitmap(typeof(RalraNo),"CellStyleNotify.png")]
    [TypeConverter(typeof(CellStyleNotifyConverter))]
    [ToolboxItem(false)]
    public class CellStyleNotify : AppearanceActionBase, IInvalidCellStyleProvider
    {
        /// <summary>
        /// Lets designer code generation recreate the action through its public parameterless
        /// constructor; the false completeness flag leaves the serializer to write the property
        /// settings after that construction.
        /// </summary>
        private class CellStyleNotifyConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
            {
                if (type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    CellStyleNotify item = (CellStyleNotify)value;
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(item.GetType().GetConstructor(Type.EmptyTypes), null, false);
                }
                return base.ConvertTo(context, culture, value, type);
            }
        }

        /// <summary>
        /// Written next to the binary data under the key CellStyleNotify_saveVersion.
        /// </summary>
        private const int _saveVersion = 1;
        /// <summary>
        /// Starts as a default style. The XML Serialize writes it whether or not it was changed,
        /// while ShouldSerializeInvalidCellStyle skips it for the designer as long as it matches a
        /// default style.
        /// </summary>
        private AppearanceStyleInfo _invalidCellStyle= new AppearanceStyleInfo();

        /// <summary>
        /// CellStyleNotify constructor
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "_invalidCellStyle is part of the state of the object and is not local in scope.")]
        public CellStyleNotify()
        {
        }

        /// <summary>
        /// CellStyleNotify constructor
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "_invalidCellStyle is part of the state of the object and is not local in scope.")]
        public CellStyleNotify(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Key names must match the ones GetObjectData adds; a missing key makes GetInt32 or
            // GetValue throw SerializationException.
            int num = info.GetInt32("CellStyleNotify_saveVersion");
            _invalidCellStyle = (AppearanceStyleInfo)info.GetValue("_invalidCellStyle", typeof(AppearanceStyleInfo));
        }

        /// <summary>
        /// Serialization Information
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data goes in first under its own keys, matching the base(info, context) call in
            // the deserializing constructor.
            base.GetObjectData(info, context);
            info.AddValue("CellStyleNotify_saveVersion", _saveVersion);
            info.AddValue("_invalidCellStyle", _invalidCellStyle);
        }

        #region Serialization

        /// <summary>
        /// Serialize CellStyleNotify as XML including appearance properties.
        /// </summary>
        /// <param name="w"><see cref="XmlTextWriter"/> helper</param>
        /// <returns>Serialized successful? true:yes</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            // The base writes its elements first, and the style follows as an InvalidCellStyle
            // element.
            base.Serialize(w);
            // <InvalidCellStyle>
            Serializer.SerializeObject(_invalidCellStyle, "InvalidCellStyle", w, Assembly.GetExecutingAssembly());
            return true;
        }

        /// <summary>
        /// Deserialize XML to CellStyleNotify
        /// </summary>
        /// <param name="r">XML reader helper</param>
        /// <returns>Serialized successful? true:yes</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "_invalidCellStyle is part of the state of the object and is not local in scope.")]
        public override bool Deserialize(XmlNodeReader r)
        {
            // The base reads its part first; the loop below then scans the following nodes for an
            // InvalidCellStyle element and ignores every other element.
            base.Deserialize(r);
            bool fFirstTime = true;
            object o = null;
            
            // An empty element has no children, so the current style is kept.
            if (r.IsEmptyElement)   // short cut
                return true;   
            // After a style element is handled, fFirstTime is false, so the next pass examines the
            // reader's current node without calling Read again. The loop ends only when Read
            // returns false; EndElement nodes do not stop it.
            while (fFirstTime ? r.Read() : true)
            {
                fFirstTime = true;
                switch (r.NodeType)
                {
                case XmlNodeType.EndElement: break;
                case XmlNodeType.Element:
                    if (r.Name.Equals("InvalidCellStyle"))
                    {
                        // The class attribute decides the form. A value containing the
                        // NamedAppearanceStyleInfo type name means the style is stored only as a
                        // cellStyleName reference; any other value means a full
                        // AppearanceStyleInfo that the Serializer reads.
                        string s = r.GetAttribute("class");
                        if (s.IndexOf(typeof(NamedAppearanceStyleInfo).Name) != -1)
                        {
                            o = new NamedAppearanceStyleInfo(r.GetAttribute("cellStyleName"));
                            _invalidCellStyle = (NamedAppearanceStyleInfo)o;
                            // Steps past the named-style element so the next pass sees the
                            // following node.
                            r.Read();
                        }
                        else
                        {
                            // A null result leaves the current style in place.
                            o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(AppearanceStyleInfo));
                            if (o != null)
                                _invalidCellStyle = (AppearanceStyleInfo)o;
                        }
                        fFirstTime = false;
                    }
                    break;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Gets or sets the style applied to a cell that holds an invalid value.
        /// </summary>
        [FpDescription("pd:CellStyleNotify_InvalidCellStyle")]
        [RefreshProperties(RefreshProperties.All)]
        public AppearanceStyleInfo InvalidCellStyle
        {
            get
            {
                return _invalidCellStyle;
            }
            set
            {
                // Compares references, not settings, so a different object with identical settings
                // still replaces the field.
                if (_invalidCellStyle != value)
                {
                    _invalidCellStyle = value;
                    
                }
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override ValidateActionBase Clone()
        {
            CellStyleNotify target = base.Clone() as CellStyleNotify;
            // The copy gets the result of the style's own Clone rather than sharing this
            // instance's style reference.
            target._invalidCellStyle = _invalidCellStyle.Clone(); 
            return target;
        }

        #region ICellStyleNotify Members

        /// <summary>
        /// Format22 is the kind that ValidateActionState.IsStyle tests, and it is the only kind for
        /// which that state's StyleProvider returns this action.
        /// </summary>
        internal override ValidateActionState CreateActionState(ValidateActionContext context)
        {
            return new ValidateActionState { Action = this, ValidationContext = context, Kind = Format2.Format22 };
        }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern that the component model finds by name: the
        /// style is persisted only when its settings differ from a newly created default style.
        /// </summary>
        internal bool ShouldSerializeInvalidCellStyle()
        {
            if (InvalidCellStyle.HasSameSettings(new AppearanceStyleInfo()))
                return false;
            return true;
        }

        /// <summary>
        /// Paired with ShouldSerializeInvalidCellStyle through the Reset naming pattern; it assigns
        /// a new default style through the property setter.
        /// </summary>
        internal void ResetInvalidCellStyle()
        {
            this.InvalidCellStyle = new AppearanceStyleInfo();
        }
        #endregion
    }

    #region Icon Notifier
    /// <summary>
    /// Displays an icon in a cell that holds an invalid value.
    /// </summary>
    [Serializable]
    [DefaultProperty("IconTip")]
    [System.Drawing.ToolboxBitmap(typeof(RalraNo), "IconNotify.png")]
    [TypeConverter(typeof(IconNotifyConverter))]
    [ToolboxItem(false)]
    public class IconNotify : AppearanceActionBase, IValidateActionRenderer
    {
        /// <summary>
        /// Works like CellStyleNotifyConverter: designer code recreates the action with the
        /// parameterless constructor and then sets its properties.
        /// </summary>
        private class IconNotifyConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
            {
                if (type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    IconNotify item = (IconNotify)value;
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(item.GetType().GetConstructor(Type.EmptyTypes), null, false);
                }
                return base.ConvertTo(context, culture, value, type);
            }
        }

        /// <summary>
        /// Null means there is no custom icon; RunAction and Render then fall back to an embedded
        /// error icon.
        /// </summary>
        private Icon _icon;
        private const int _saveVersion = 1;
        /// <summary>
        /// MiddleRight is the default, and XML output leaves out the alignment when it equals this
        /// value.
        /// </summary>
        private ContentAlignment _iconAlign = ContentAlignment.MiddleRight;
        /// <summary>
        /// Empty means no tip. CreateActionState copies only a non-empty tip into the context, and
        /// XML output leaves out an empty tip.
        /// </summary>
        private string _iconTip = String.Empty;

        /// <summary>
        /// IconNotify constructor
        /// </summary>
        public IconNotify()
        {
        }

        /// <summary>
        /// IconNotify constructor
        /// </summary>
        /// <param name="iconTip">The tip to display for the icon.</param>
        public IconNotify(string iconTip)
        {
            // Stored as given, without going through the setter's comparison.
            this._iconTip = iconTip;
        }

        /// <summary>
        /// Icon notifier constructor.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions", Justification = "MessageBoxOptions Right used for Right To Left.")]
        public IconNotify(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the four values under the same keys that GetObjectData writes, after the base
            // has read its own entries.
            int num = info.GetInt32("IconNotify_saveVersion");
            _icon = (Icon)info.GetValue("_icon", typeof(Icon));
            _iconAlign = (ContentAlignment)info.GetValue("_iconAlign", typeof(ContentAlignment));
            _iconTip = (string)info.GetValue("_iconTip", typeof(string));
        }

        /// <summary>
        /// Serialization information.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("IconNotify_saveVersion", _saveVersion);
            info.AddValue("_icon", _icon);
            info.AddValue("_iconAlign", _iconAlign);
            info.AddValue("_iconTip", _iconTip);
        }


        #region Serialization

        /// <summary>
        /// Serialize <see cref="IconNotify"/> as XML including appearance properties.
        /// </summary>
        /// <param name="w"><see cref="XmlTextWriter"/> helper</param>
        /// <returns>Serialized successful? true:yes</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            // Only non-default values are written: a null icon, an empty tip and MiddleRight
            // alignment produce no element. When an element is absent, Deserialize leaves the
            // matching field as it was.
            base.Serialize(w);
            // <Icon mime-type="" base64Binary=""/>
            if (_icon != null)
                Serializer.SerializeIcon(_icon, "Icon", w);
            if (!String.IsNullOrEmpty(_iconTip))
                w.WriteElementString("IconTip", _iconTip);
            //<IconAlign>4</IconAlign>
            if (_iconAlign != ContentAlignment.MiddleRight)
                Serializer.SerializeEnum(_iconAlign, "IconAlign", w);
            return true;
        }

        /// <summary>
        /// Deserialize <see cref="IconNotify"/> including appearance properties
        /// </summary>
        /// <param name="r">XML reader helper</param>
        /// <returns>Serialized successful? true:yes</returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool first = true;
            // Each flag records which known element is open, so the text node that follows goes to
            // the matching field.
            bool useIconAlign = false;
            bool useIconTip = false;
            bool useIcon = false;
            if (r.IsEmptyElement)   // short cut
            {
                return true;
            }
            // first is never set to false in this method, so every pass calls Read and the loop
            // runs until the reader has no more nodes.
            while (first ? r.Read() : true)
            {
                first = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("IconAlign"))
                            useIconAlign = true;
                        else if (r.Name.Equals("IconTip"))
                            useIconTip = true;
                        else if (r.Name.Equals("Icon"))
                            useIcon = true;
                        break;
                    // The first set flag, checked in the order alignment, tip, icon, decides where
                    // the text goes; text outside these three elements is ignored.
                    case XmlNodeType.Text:
                        if (useIconAlign)
                        {
                            this._iconAlign = (ContentAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(ContentAlignment));
                        }
                        else if (useIconTip)
                        {
                            this._iconTip = r.Value;
                        }
                        else if (useIcon)
                        {
                            // The icon element's text is passed to Serializer.DeserializeIcon.
                            this._icon = Serializer.DeserializeIcon(r.Value);
                        }
                        break;
                    // A flag is cleared only by the end tag of its own element, so text after that
                    // tag no longer reaches the field.
                    case XmlNodeType.EndElement:
                        if (useIconAlign && r.Name.Equals("IconAlign"))
                            useIconAlign = false;
                        else if (useIconTip && r.Name.Equals("IconTip"))
                            useIconTip = false;
                        else if (useIcon && r.Name.Equals("Icon"))
                            useIcon = false;

                        break;
                }
            }
            return true;
        }
        #endregion


        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        [DefaultValue(null)]
        [FpDescription("pd:IconNotify_Icon")]
        public Icon Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Stores the caller's Icon object as it is, and both drawing paths use that object
                // directly.
                _icon = value;
                
            }
        }

        /// <summary>
        /// Gets or sets the icon's alignment.
        /// </summary>
        [FpDescription("pd:IconNotify_IconAlignment")]
        [DefaultValue(ContentAlignment.MiddleRight)]
        public ContentAlignment IconAlignment
        {
            get
            {
                return _iconAlign;
            }
            set
            {
                // Enum.IsDefined accepts only single named values, so a combination such as
                // TopLeft | TopCenter (value 3) throws InvalidEnumArgumentException and the field
                // stays unchanged.
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("IconAlignment",
                        Convert.ToInt32(value), typeof(ContentAlignment));
                }
                if (value != _iconAlign)
                {
                    _iconAlign = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the tip for the icon.
        /// </summary>
        [FpDescription("pd:IconNotify_IconTip")]
        [DefaultValue("")]
        public string IconTip
        {
            get
            {
                return _iconTip;
            }
            set
            {
                // A null tip is stored as given; Serialize and CreateActionState treat it the same
                // as an empty tip.
                if (value != _iconTip)
                {
                    _iconTip = value;
                }
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "clone is part of the state of the object and not used past the scope of this method.")]
        public override ValidateActionBase Clone()
        {
            // Copies the tip and alignment. The icon is cloned only when one is set, so with a
            // null icon the target's field stays as base.Clone left it.
            IconNotify target = base.Clone() as IconNotify;
            target._iconTip = _iconTip;
            target._iconAlign = _iconAlign;
            if (_icon != null)
            {
                target._icon = (Icon)_icon.Clone();                    
            }
            
            return target;
        }

        #region IValidateActionRenderer Members

        /// <summary>
        /// Chooses the icon to use: the custom Icon whenever one is set, otherwise one of two
        /// embedded error icons picked by the sheet's horizontal scale. val is 96 times
        /// ScaleDimensionX, so a scale of 1.5 gives 144 and the standard icon, while 2.0 gives 192
        /// and the second resource. With no sheet, val stays at 96.
        /// </summary>
        internal Icon RunAction(ValidateActionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            float val = 96;
            SheetView sheet = context.sheetView;
            if (sheet != null) { val *= sheet.ScaleDimensionX; }
            bool useHigher = (val >= 192f);

            if (Icon != null) { return Icon; }//always use if not null

            //display default icons
            if(!useHigher){ //200+ not needed
                return DPIUtils.GetIcon(typeof(RalraNo).Assembly,"FarPoint.Win.Spread.SpreadResources.ValidationIcons.error.ico", 16,16);
            }
            return DPIUtils.GetIcon(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.error.200.ico", 16, 16);
        }

        /// <summary>
        /// Fits the icon inside bounds. The unscaled icon must fit first; its size is then
        /// multiplied by scale and clamped to bounds. A 16x16 icon in 20x20 bounds at scale 1.5
        /// gives 24x24, clamped to 20x20. In 12x20 bounds the unscaled 16 already fails, and
        /// Rectangle.Empty tells Render to draw nothing.
        /// </summary>
        Rectangle IValidateActionRenderer.GetRenderBounds(Rectangle bounds, float scale, ValidateActionContext context)
        {
            Icon icon = this._icon;
            if (icon == null)
            {

                // With no custom icon, RunAction supplies the scale-dependent default, and that
                // icon's size drives the fit test below.
                icon = RunAction(context);                    
            }
            int height = icon.Height, width = icon.Width;
            // check whether can draw
            if (bounds.Height < height || bounds.Width < width)
                return Rectangle.Empty;

            // draw			
            width = (int)(scale * width);
            // The cast truncates, so a scale of 0.9 applied to 16 gives 14.
            height = (int)(scale * height);
            height = Math.Min(bounds.Height, height);
            width = Math.Min(bounds.Width, width);

            // A zero or negative scale leaves a non-positive size, which is reported as empty.
            if (height <= 0 || width <= 0)
                return Rectangle.Empty;
            return valign(bounds, this.IconAlignment, height, width);
        }

        /// <summary>
        /// Places a height-by-width rectangle in bounds using the alignment's column and row, and
        /// integer division rounds centring down. MiddleRight in bounds (0, 0, 100, 21) with a
        /// 16x16 icon gives offsets 84 and 2, so the result is (84, 2, 16, 16). A value that
        /// matches no case, such as a combined flag, leaves both offsets at zero, which is the
        /// top-left corner.
        /// </summary>
        static Rectangle valign(Rectangle bounds, ContentAlignment align, int height, int width)
        {
            int offSetX = 0, offSetY = 0;
            switch (align)
            {
                // alignment x =0 
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    offSetX = 0;
                    break;
                // alignment x = middle 
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    offSetX = (bounds.Width - width) / 2;
                    break;
                // alignment x = rigth
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    offSetX = bounds.Width - width;
                    break;
            }

            // alignmen y
            switch (align)
            {
                // y = top
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    // Top rows keep offSetY at zero.
                    break;
                // y = middle
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    offSetY = (bounds.Height - height) / 2;
                    break;
                // y = bottom
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    offSetY = bounds.Height - height;
                    break;
            }
            return new Rectangle(bounds.X + offSetX, bounds.Y + offSetY, width, height);
        }

        /// <summary>
        /// Draws the icon stretched into bounds, which is normally the rectangle from
        /// GetRenderBounds. Its fallback is always the standard error icon; unlike RunAction, it
        /// does not consult the sheet scale.
        /// </summary>
        void IValidateActionRenderer.Render(Graphics g, Rectangle bounds, float scale, ValidateActionContext context)
        {
            Icon icon = this._icon;
            if (icon == null)
            {
                icon = DPIUtils.GetIcon(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.error.ico", 16, 16);                    
            }
            // Empty bounds, as returned when the icon does not fit, mean nothing is drawn.
            if (bounds.IsEmpty) return;
            g.DrawIcon(icon, bounds);
        }

        /// <summary>
        /// As a side effect, copies a non-empty tip into the context's infoText, then tags the
        /// state Format0, the kind ValidateActionState.IsIcon tests.
        /// </summary>
        internal override ValidateActionState CreateActionState(ValidateActionContext context)
        {
            if (!string.IsNullOrEmpty(this.IconTip)) context.infoText = this.IconTip;
            return new ValidateActionState { Action = this, ValidationContext = context, Kind = Format2.Format0 };
        }
        #endregion

    }
    #endregion
}
