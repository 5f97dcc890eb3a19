/*
 * Draws and edits the cells of a spreadsheet filter bar. Each painted cell shows a filter
 * drop-down button, an optional value box with an optional date-picker button, and a label naming
 * the current filter. Editing goes through a FilterBarEditor control that InitializeEditorControl
 * reconfigures from this object's settings each time it is handed out. Button bitmaps are cached
 * per zoom factor in fields shared by painting and editor setup, and m_prevZoomFactor tells both
 * paths when to reload them. Values moving in and out of the editor are cloned IFilterItem
 * objects. Settings persist through binary serialization and through the XML Serialize/Deserialize
 * pair.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Text;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using FarPoint.Win.Text;
using System.Globalization;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Cell type for a filter bar row. Format settings are stored in one of two places depending on
    /// AutoFormat: m_midFormatter when it is on, and the plain m_formatString, m_dateTimeFormatInfo
    /// and m_numberFormatInfo fields when it is off.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.FilterBarCellTypeCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [FpDescription("FilterBarCellType")]
    public class FilterBarCellType : BaseCellType, ISerializeSupport, ISerializable, IDeserializationCallback, IDisposable, IFilterItemEditor, IEditor, INotifyEditorValueChanged, IReuseEditorControl
    {
        /// <summary>
        /// Backed by m_flagUsingCMD. When true, PaintCell reserves a square at the trailing edge of
        /// the cell for the filter button, and InitializeEditorControl turns on the editor's drop
        /// button.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("FilterBarCellType.ShowDropDownMenuStrip")]
        public bool ShowDropDownMenuStrip
        {
            get
            {
                return m_flagUsingCMD;
            }
            set
            {
                m_flagUsingCMD = value;
            }
        }

        /// <summary>
        /// When true, PaintCell draws a bordered value box, but only for an IFilterListItem whose
        /// ObjectValue is not null. When false, such a value is drawn as plain right-aligned text.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("FilterBarCellType.ShowEditor")]
        public bool ShowEditor
        {
            get
            {
                return m_flagShowEditor;
            }
            set
            {
                m_flagShowEditor = value;
            }
        }

        /// <summary>
        /// Controls both measuring and drawing of the label text in PaintCell, and is copied to the
        /// editor's measureText. When false, the label takes no width and any value box can use the
        /// full remaining space.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("FilterBarCellType.ShowLabel")]
        public bool ShowLabel
        {
            get
            {
                return m_flagShowLabel;
            }
            set
            {
                m_flagShowLabel = value;
            }
        }

        /// <summary>
        /// Color of the label text in PaintCell and of the editor's text. It is converted to
        /// grayscale when the appearance is grayscale.
        /// </summary>
        [DefaultValue(typeof(Color), "GrayText")]
        [FpDescription("FilterBarCellType.LabelColor")]
        public Color LabelColor
        {
            get
            {
                return m_labelColor;
            }
            set
            {
                m_labelColor = value;
            }
        }

        /// <summary>
        /// The setter also derives m_flagShowDateTimePicker, so DateTime turns the date-picker
        /// button on and every other menu type turns it off.
        /// </summary>
        [DefaultValue(FilterBarContextMenuType.Text)]
        [FpDescription("FilterBarCellType.ContextMenuType")]
        public FilterBarContextMenuType ContextMenuType
        {
            get
            {
                return m_contextMenuType;
            }
            set
            {
                m_contextMenuType = value;
                m_flagShowDateTimePicker = (m_contextMenuType == FilterBarContextMenuType.DateTime);
                // Re-applies the current format string only when the formatter's date mode
                // disagrees with the new menu type. Example: switching from Text to DateTime while
                // IsDateFormat is false calls SetFormatString(sameString, true).
                if (m_flagShowDateTimePicker != m_midFormatter.IsDateFormat)
                    m_midFormatter.SetFormatString(m_midFormatter.FormatString, m_flagShowDateTimePicker);
            }
        }

        /// <summary>
        /// Reads and writes the plain field when AutoFormat is off and the shared formatter when it
        /// is on. AutoFormat must therefore be set first, or a value lands in the store that is not
        /// in use.
        /// </summary>
        [FpDescription("FilterBarCellType.FormatString")]
        public string FormatString
        {
            get
            {
                if (!this.m_autoFormat)
                    return m_formatString;
                return this.m_midFormatter.FormatString;
            }
            set
            {
                if (!this.m_autoFormat)
                {
                    m_formatString = value;
                }
                else
                {
                    // Skips the call when the string is unchanged, which avoids re-parsing the
                    // formatter's format.
                    if (!(this.m_midFormatter.FormatString != value))
                        return;
                    // The date flag comes from m_contextMenuType, so the menu type should be
                    // restored before this setter runs, as the deserialization constructor does.
                    this.m_midFormatter.SetFormatString(value, this.m_contextMenuType == FilterBarContextMenuType.DateTime);
                }
            }
        }

        /// <summary>
        /// Routed like FormatString: it goes to the formatter's DateTimeFormat under AutoFormat and
        /// to m_dateTimeFormatInfo otherwise.
        /// </summary>
        [FpDescription("FilterBarCellType.DateTimeFormatInfo")]
        [DefaultValue(null)]
        [Editor(typeof(DateTimeFormatEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(FpExpandableObjectConverter))]
        public DateTimeFormatInfo DateTimeFormatInfo
        {
            get
            {
                if (!this.m_autoFormat)
                    return this.m_dateTimeFormatInfo;
                return this.m_midFormatter.DateTimeFormat;
            }
            set
            {
                if (this.m_autoFormat)
                    this.m_midFormatter.DateTimeFormat = value;
                else
                    this.m_dateTimeFormatInfo = value;
            }
        }

        /// <summary>
        /// Routed like FormatString: it goes to the formatter's NumberFormat under AutoFormat and
        /// to m_numberFormatInfo otherwise.
        /// </summary>
        [FpDescription("FilterBarCellType.NumberFormatInfo")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor(typeof(NumberFormatEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FpExpandableObjectConverter))]
        [DefaultValue(null)]
        public NumberFormatInfo NumberFormatInfo
        {
            get
            {
                if (!this.m_autoFormat)
                    return this.m_numberFormatInfo;
                return this.m_midFormatter.NumberFormat;
            }
            set
            {
                if (this.m_autoFormat)
                    this.m_midFormatter.NumberFormat = value;
                else
                    this.m_numberFormatInfo = value;
            }
        }

        /// <summary>
        /// Switching this moves the format string and both format infos between the plain fields
        /// and m_midFormatter, so a value set before the switch is kept.
        /// </summary>
        [FpDescription("FilterBarCellType.AutoFormat")]
        [DefaultValue(false)]
        public bool AutoFormat
        {
            get
            {
                return this.m_autoFormat;
            }
            set
            {
                // Setting the same value does nothing, which keeps the formatter from being
                // replaced or re-parsed.
                if (this.m_autoFormat == value)
                    return;
                this.m_autoFormat = value;
                if (this.m_autoFormat)
                {
                    // Turning AutoFormat on pushes the stored string into the formatter first. The
                    // infos follow only when they are not null, so a null info keeps the
                    // formatter's own info.
                    this.m_midFormatter.SetFormatString(this.m_formatString, this.m_contextMenuType == FilterBarContextMenuType.DateTime);
                    if (this.m_dateTimeFormatInfo is DateTimeFormatInfo)
                        this.m_midFormatter.DateTimeFormat = this.m_dateTimeFormatInfo;
                    // With no stored number info the setter ends here, leaving the formatter's
                    // NumberFormat untouched.
                    if (!(this.m_numberFormatInfo is NumberFormatInfo))
                        return;
                    this.m_midFormatter.NumberFormat = this.m_numberFormatInfo;
                }
                else
                {
                    // Turning AutoFormat off copies the formatter's current state back into the
                    // plain fields. The formatter is then replaced with a fresh one, so a later
                    // switch back on starts from these fields alone.
                    this.m_dateTimeFormatInfo = this.m_midFormatter.DateTimeFormat;
                    this.m_numberFormatInfo = this.m_midFormatter.NumberFormat;
                    this.m_formatString = this.m_midFormatter.FormatString;
                    this.m_midFormatter = new GeneralFormatter();
                }
            }
        }

        /// <summary>
        /// Defaults come from the field initializers: all three show flags true, Text menu type,
        /// GrayText label color, an empty format string and AutoFormat off.
        /// </summary>
        public FilterBarCellType()
        {
        }

        /// <summary>
        /// Binary deserialization constructor. It reads the same keys that GetObjectData writes,
        /// and a missing key makes the SerializationInfo getter throw.
        /// </summary>
        protected FilterBarCellType(SerializationInfo info, StreamingContext context)
        {
            int num = info.GetInt32("FilterBarCellType_saveVersion");
            m_flagUsingCMD = info.GetBoolean("showDropDownMenuStrip");
            m_flagShowDateTimePicker = info.GetBoolean("showDateTimePicker");
            m_flagShowEditor = info.GetBoolean("showEditor");
            m_flagShowLabel = info.GetBoolean("showLabel");
            // The menu type is written straight to the field, so the date-picker flag read just
            // above is not recomputed. It is still in place before FormatString needs it for date
            // mode.
            m_contextMenuType = (FilterBarContextMenuType)info.GetValue("contextMenuType", typeof(FilterBarContextMenuType));
            // AutoFormat is restored through its property before FormatString and the two infos,
            // so those setters send their values to the store that AutoFormat selects.
            this.AutoFormat = info.GetBoolean("autoFormat");
            this.FormatString = info.GetString("formatString");
            this.DateTimeFormatInfo = (DateTimeFormatInfo)info.GetValue("dateTimeFormatInfo", typeof(DateTimeFormatInfo));
            this.NumberFormatInfo = (NumberFormatInfo)info.GetValue("numberFormatInfo", typeof(NumberFormatInfo));
            this.m_interval = info.GetInt32("interval");
            this.m_ignoreFiringFilterItemValueChangedEvent = info.GetBoolean("ignoreFiringFilterItemValueChangedEvent");
            this.m_labelColor = (Color)info.GetValue("labelColor", typeof(Color));
        }

        /// <summary>
        /// Returns this cell type whatever the coordinates are, so any point inside the cell is
        /// reported as a reserved location.
        /// </summary>
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            return this;
        }

        /// <summary>
        /// Writes the settings as child elements, with booleans and the interval in invariant
        /// culture. The autoFormat element comes before formatString, which Deserialize relies on
        /// when it routes the string.
        /// </summary>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            w.WriteElementString("showDropDownMenuStrip", this.m_flagUsingCMD.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("showDateTimePicker", this.m_flagShowDateTimePicker.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("showEditor", this.m_flagShowEditor.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("showLabel", this.m_flagShowLabel.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("autoFormat", this.m_autoFormat.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ignoreFiringFilterItemValueChangedEvent", this.m_ignoreFiringFilterItemValueChangedEvent.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("interval", this.m_interval.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.m_contextMenuType, "contextMenuType", w);
            // The format infos and the format string are written only when present. Reading them
            // goes through the properties, so the values come from whichever store AutoFormat
            // selects.
            if (this.DateTimeFormatInfo != null)
                Serializer.SerializeDateTimeFormatInfo(this.DateTimeFormatInfo, "dateTimeFormatInfo", w);
            if (this.FormatString != null && this.FormatString.Length != 0)
                Serializer.SerializeString(this.FormatString, "formatString", w);
            if (this.NumberFormatInfo != null)
                Serializer.SerializeNumberFormatInfo(this.NumberFormatInfo, "numberFormatInfo", w);
            Serializer.SerializeColor(this.m_labelColor, "labelColor", w);
            return true;
        }

        /// <summary>
        /// Reads the elements written by Serialize. Each flag marks an element whose text node has
        /// not been consumed yet: a start element raises its flag, the next text node is applied to
        /// the matching field, and the matching end element clears the flag. flag8 means "call Read
        /// before handling the next node". Always returns true.
        /// </summary>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool flag1 = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag8 = true;
            bool flag9 = false;
            bool flag10 = false;
            // An empty element has no children to read, so every setting keeps its current value.
            if (r.IsEmptyElement)
                return true;
            // Runs until Read returns false. End elements with unknown names, and all other node
            // types, are passed over.
            while (true)
            {
                if (flag8)
                {
                    if (!r.Read())
                        break;
                }
                else
                    flag8 = true;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        // These five names only raise a flag. The checks below are separate ifs,
                        // so a matching name still falls through them harmlessly before the final
                        // continue.
                        if (r.Name.Equals("showDropDownMenuStrip"))
                            flag1 = true;
                        else if (r.Name.Equals("showDateTimePicker"))
                            flag2 = true;
                        else if (r.Name.Equals("showEditor"))
                            flag3 = true;
                        else if (r.Name.Equals("showLabel"))
                            flag4 = true;
                        else if (r.Name.Equals("contextMenuType"))
                            flag7 = true;
                        if (r.Name.Equals("formatString"))
                        {
                            // The string is read in one call and applied through the property.
                            // Because the autoFormat text comes earlier in the stream, it is
                            // routed to the formatter or to the plain field as AutoFormat now
                            // dictates.
                            this.FormatString = Serializer.DeserializeString(r);
                            continue;
                        }
                        if (r.Name.Equals("autoFormat"))
                        {
                            flag9 = true;
                            continue;
                        }
                        if (r.Name.Equals("ignoreFiringFilterItemValueChangedEvent"))
                        {
                            flag5 = true;
                            continue;
                        }
                        if (r.Name.Equals("interval"))
                        {
                            flag6 = true;
                            continue;
                        }
                        if (r.Name.Equals("dateTimeFormatInfo"))
                        {
                            // ExtractNode consumes the whole subtree. flag8 is cleared so that the
                            // node the reader now sits on is handled on the next pass without
                            // another Read. A result that is not a DateTimeFormatInfo is ignored.
                            object obj = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            if (obj is DateTimeFormatInfo)
                                this.DateTimeFormatInfo = (DateTimeFormatInfo)obj;
                            flag8 = false;
                            continue;
                        }
                        if (r.Name.Equals("numberFormatInfo"))
                        {
                            // Same pattern as dateTimeFormatInfo: the subtree is extracted, only a
                            // NumberFormatInfo result is applied, and the next node is handled
                            // without a Read.
                            object obj = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if (obj is NumberFormatInfo)
                                this.NumberFormatInfo = (NumberFormatInfo)obj;
                            flag8 = false;
                            continue;
                        }
                        if (r.Name.Equals("labelColor"))
                        {
                            flag10 = true;
                            continue;
                        }
                        continue;
                    // A text node is applied to the first raised flag in this order. Only one flag
                    // is normally raised, because each one is cleared at its own end element.
                    case System.Xml.XmlNodeType.Text:
                        if (flag1)
                        {
                            // The text is lower-cased before XmlConvert.ToBoolean, so "True" as
                            // written by bool.ToString is accepted.
                            this.m_flagUsingCMD = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (flag2)
                        {
                            this.m_flagShowDateTimePicker = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (flag3)
                        {
                            this.m_flagShowEditor = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (flag4)
                        {
                            this.m_flagShowLabel = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (flag7)
                        {
                            // Assigned to the field, not the property, so the date-picker flag
                            // here comes from the showDateTimePicker element rather than being
                            // derived from the menu type.
                            this.m_contextMenuType = (FilterBarContextMenuType)Serializer.DeserializeEnumValue(r.Value, typeof(FilterBarContextMenuType));
                            continue;
                        }
                        if (flag9)
                        {
                            // Goes through the property so the formatter state moves between
                            // stores as it does for a direct assignment.
                            this.AutoFormat = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (flag5)
                        {
                            this.IgnoreFiringFilterItemValueChangedEvent = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (flag6)
                        {
                            // A non-numeric interval makes XmlConvert.ToInt32 throw, and that
                            // exception leaves this method.
                            this.Interval = System.Xml.XmlConvert.ToInt32(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        if (!flag10)
                            continue;
                        this.m_labelColor = Serializer.DeserializeColorValue(r.Value);
                        continue;
                    // A flag is cleared only when the end element's name matches it, so text that
                    // belongs to an unrelated element cannot be applied to that field.
                    case System.Xml.XmlNodeType.EndElement:
                        if (flag1 && r.Name.Equals("showDropDownMenuStrip"))
                        {
                            flag1 = false;
                            continue;
                        }
                        if (flag2 && r.Name.Equals("showDateTimePicker"))
                        {
                            flag2 = false;
                            continue;
                        }
                        if (flag3 && r.Name.Equals("showEditor"))
                        {
                            flag3 = false;
                            continue;
                        }
                        if (flag4 && r.Name.Equals("showLabel"))
                        {
                            flag4 = false;
                            continue;
                        }
                        if (flag7 && r.Name.Equals("contextMenuType"))
                        {
                            flag7 = false;
                            continue;
                        }
                        if (flag9 && r.Name.Equals("autoFormat"))
                        {
                            flag9 = false;
                            continue;
                        }
                        if (flag5 && r.Name.Equals("ignoreFiringFilterItemValueChangedEvent"))
                        {
                            flag5 = false;
                            continue;
                        }
                        if (flag6 && r.Name.Equals("interval"))
                        {
                            flag6 = false;
                            continue;
                        }
                        if (flag10 && r.Name.Equals("labelColor"))
                        {
                            flag10 = false;
                            continue;
                        }
                        continue;
                    default:
                        continue;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes version 0 and every setting under the keys the protected constructor reads. The
        /// format values are taken through their properties, so they reflect the store that is in
        /// use.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FilterBarCellType_saveVersion", 0);
            info.AddValue("showDropDownMenuStrip", this.m_flagUsingCMD);
            info.AddValue("showDateTimePicker", this.m_flagShowDateTimePicker);
            info.AddValue("showEditor", this.m_flagShowEditor);
            info.AddValue("showLabel", this.m_flagShowLabel);
            info.AddValue("contextMenuType", this.m_contextMenuType);
            info.AddValue("autoFormat", this.AutoFormat);
            info.AddValue("formatString", this.FormatString);
            info.AddValue("dateTimeFormatInfo", this.DateTimeFormatInfo);
            info.AddValue("numberFormatInfo", this.NumberFormatInfo);
            info.AddValue("ignoreFiringFilterItemValueChangedEvent", this.m_ignoreFiringFilterItemValueChangedEvent);
            info.AddValue("interval", this.m_interval);
            info.AddValue("labelColor", this.m_labelColor);
        }

        /// <summary>
        /// No work is needed after deserialization, because the constructor already restores all
        /// state.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
        }

        /// <summary>
        /// Unhooks this object's handlers from the cached editor and drops the reference to it. It
        /// then disposes the cached full-size bitmaps and any pending old custom images.
        /// </summary>
        public void Dispose()
        {
            if (this.filterBarEditor != null)
            {
                this.filterBarEditor.filterChanged -= new EventHandler(this.filterBarEditor_FilterItemValueChanged);
                this.filterBarEditor.TextChanged -= new EventHandler(this.filterBarEditor_TextChanged);
                this.filterBarEditor = null;
            }
            if (this.m_oldCustomDatePickerButtonImageShrink != null)
                this.m_oldCustomDatePickerButtonImageShrink.Dispose();
            if (this.m_oldCustomDropDownButtonImageShrink != null)
                this.m_oldCustomDropDownButtonImageShrink.Dispose();
            if (this.m_oldCustomDropDownButtonImageActiveShrink != null)
                this.m_oldCustomDropDownButtonImageActiveShrink.Dispose();
            if (this.m_datePickerButtonImageFull != null)
                this.m_datePickerButtonImageFull.Dispose();
            if (this.m_dropDownButtonImageFull != null)
                this.m_dropDownButtonImageFull.Dispose();
            if (this.m_dropDownButtonImageActiveFull == null)
                return;
            this.m_dropDownButtonImageActiveFull.Dispose();
        }

        /// <summary>
        /// Any FilterBarEditor can be reused, because InitializeEditorControl resets it and sets
        /// every property it depends on.
        /// </summary>
        public bool IsReusable(Control control)
        {
            return control is FilterBarEditor;
        }

        /// <summary>
        /// Passes this instance as the IReuseEditorControl to the shared base helper.
        /// </summary>
        public Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Reconfigures a possibly reused editor from scratch: Reset clears earlier state, and then
        /// every setting, image and handler is applied again. Controls of other types are ignored.
        /// </summary>
        public void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            if (!(control is FilterBarEditor))
                return;
            FilterBarEditor editorControl = control as FilterBarEditor;
            editorControl.Reset();
            editorControl.Formatter = this.m_midFormatter;
            editorControl.FormatterEnabled = this.m_autoFormat;
            editorControl.RightToLeft = RightToLeft.Inherit;
            // The editor's dropButtonWidth receives the constant m_checkedMenuCount, 20.
            editorControl.dropButtonWidth = m_checkedMenuCount;
            editorControl.showDropButton = this.m_flagUsingCMD;
            editorControl.showEditButton = this.m_flagShowDateTimePicker;
            editorControl.measureText = this.m_flagShowLabel;
            editorControl.contextMenuType = this.m_contextMenuType;
            editorControl.textColor = this.m_labelColor;
            // A Transparent color in the appearance means "not set", so the editor falls back to
            // its ambient color instead of drawing transparent.
            if (appearance.BackColor != Color.Transparent)
                editorControl.BackColor = appearance.BackColor;
            else
                editorControl.ResetBackColor();
            if (appearance.ForeColor != Color.Transparent)
                editorControl.ForeColor = appearance.ForeColor;
            else
                editorControl.ResetForeColor();
            editorControl.buttonBaseSize = m_originalButtonSize;
            // This second RightToLeft assignment replaces the Inherit value set earlier, based on
            // the appearance.
            editorControl.RightToLeft = appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No;
            // The font is scaled only when the horizontal scale dimension differs from 1, which
            // saves creating a new font.
            if ((double)appearance.ScaleDimensionX != 1.0)
                editorControl.Font = FontScaler.Scale(appearance.Font, appearance.ScaleDimensionX);
            else
                editorControl.Font = appearance.Font;
            // Pixel size of a button image after a zoom-wide inset on each side. Zoom 1 gives 18 -
            // 2 = 16, zoom 2 gives 36 - 4 = 32, and zoom 1.5 gives 27 - 2 = 25. This equals the
            // inflated button width in PaintCell, so both paths pick the same asset.
            int size = (int)(m_originalButtonSize * zoomFactor) - (int)zoomFactor * 2;
            // Reloads when nothing is cached or when the zoom differs from the last paint or
            // initialization. The old bitmap is disposed first.
            if (this.m_dropDownButtonImageFull == null || this.m_prevZoomFactor != (double)zoomFactor)
            {
                if (this.m_dropDownButtonImageFull != null)
                    this.m_dropDownButtonImageFull.Dispose();
                // Picks the smallest asset that covers the size. 16 takes the 16 px image, 25 and
                // 32 take the 32 px image, 60 takes the 64 px image, and anything over 192 takes
                // the 256 px image.
                if (size <= 24)
                    this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive16.png", true);
                else if (size <= 48)
                    this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive32.png", true);
                else if (size <= 96)
                    this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive64.png", true);
                else if (size <= 192)
                    this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive128.png", true);
                else
                    this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive256.png", true);
            }
            // Same reload rule and size buckets as the inactive image, applied to the
            // active-filter image.
            if (this.m_dropDownButtonImageActiveFull == null || this.m_prevZoomFactor != (double)zoomFactor)
            {
                if (this.m_dropDownButtonImageActiveFull != null)
                    this.m_dropDownButtonImageActiveFull.Dispose();
                if (size <= 24)
                    this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive16.png", true);
                else if (size <= 48)
                    this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive32.png", true);
                else if (size <= 96)
                    this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive64.png", true);
                else if (size <= 192)
                    this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive128.png", true);
                else
                    this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive256.png", true);
            }
            // The date-picker bitmap is scaled from a 16 px base. Size 32 requests a factor of 2,
            // and size 16 a factor of 1.
            if (this.m_datePickerButtonImageFull == null || this.m_prevZoomFactor != (double)zoomFactor)
                this.m_datePickerButtonImageFull = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", size / 16f);
            // Recording the zoom here lets a following PaintCell at the same zoom reuse these
            // bitmaps.
            this.m_prevZoomFactor = zoomFactor;
            // The active* getters return a custom image when one is set and the cached full image
            // otherwise. They also dispose any custom image that was replaced.
            editorControl.editButtonImage = this.activeDatePickerButtonImage;
            editorControl.dropButtonImage = this.activeDropDownButtonImage;
            editorControl.dropButtonActiveImage = this.activeDropDownButtonImageActive;
            editorControl.scaleFactor = zoomFactor;
            editorControl.changeDelay = this.m_interval;
            editorControl.suppressChanged = this.m_ignoreFiringFilterItemValueChangedEvent;
            // Removing each handler before adding it leaves exactly one subscription, even when
            // the same reused editor is initialized many times.
            editorControl.filterChanged -= new EventHandler(this.filterBarEditor_FilterItemValueChanged);
            editorControl.filterChanged += new EventHandler(this.filterBarEditor_FilterItemValueChanged);
            editorControl.TextChanged -= new EventHandler(this.filterBarEditor_TextChanged);
            editorControl.TextChanged += new EventHandler(this.filterBarEditor_TextChanged);
            editorControl.SelectionChanging -= new FilterBarDropDownSelectionChangingEventHandler(this.filterBarEditor_filterBarDropDownSelectionChanging);
            editorControl.SelectionChanging += new FilterBarDropDownSelectionChangingEventHandler(this.filterBarEditor_filterBarDropDownSelectionChanging);
            // A TouchDropDownScale of 0 means not set and is treated as a scale of 1.
            if ((double)appearance.TouchDropDownScale == 0.0)
                editorControl.DpiScale = 1f;
            else
                editorControl.DpiScale = appearance.TouchDropDownScale;
        }

        /// <summary>
        /// Before answering, this disposes the custom image that was replaced by the last setter
        /// call, once it is no longer the cached full image. It then prefers the current custom
        /// image over the cached full one.
        /// </summary>
        private Image activeDatePickerButtonImage
        {
            get
            {
                if (this.m_oldCustomDatePickerButtonImageShrink != null && this.m_datePickerButtonImageFull != this.m_oldCustomDatePickerButtonImageShrink)
                {
                    this.m_oldCustomDatePickerButtonImageShrink.Dispose();
                    this.m_oldCustomDatePickerButtonImageShrink = null;
                }
                if (this.customDatePickerButtonImage == null)
                    return this.m_datePickerButtonImageFull;
                return this.customDatePickerButtonImage;
            }
        }

        /// <summary>
        /// Same deferred disposal and preference as activeDatePickerButtonImage, for the inactive
        /// filter button.
        /// </summary>
        private Image activeDropDownButtonImage
        {
            get
            {
                if (this.m_oldCustomDropDownButtonImageShrink != null && this.m_dropDownButtonImageFull != this.m_oldCustomDropDownButtonImageShrink)
                {
                    this.m_oldCustomDropDownButtonImageShrink.Dispose();
                    this.m_oldCustomDropDownButtonImageShrink = null;
                }
                if (this.customDropDownButtonImage == null)
                    return this.m_dropDownButtonImageFull;
                return this.customDropDownButtonImage;
            }
        }

        /// <summary>
        /// Same deferred disposal and preference as activeDatePickerButtonImage, for the
        /// active-filter button.
        /// </summary>
        private Image activeDropDownButtonImageActive
        {
            get
            {
                if (this.m_oldCustomDropDownButtonImageActiveShrink != null && this.m_dropDownButtonImageActiveFull != this.m_oldCustomDropDownButtonImageActiveShrink)
                {
                    this.m_oldCustomDropDownButtonImageActiveShrink.Dispose();
                    this.m_oldCustomDropDownButtonImageActiveShrink = null;
                }
                if (this.customDropDownButtonImageActive == null)
                    return this.m_dropDownButtonImageActiveFull;
                return this.customDropDownButtonImageActive;
            }
        }

        /// <summary>
        /// The setter keeps the previous image in the matching m_old field. It is disposed on the
        /// next read through activeDatePickerButtonImage, or in Dispose.
        /// </summary>
        internal Image customDatePickerButtonImage
        {
            set
            {
                this.m_oldCustomDatePickerButtonImageShrink = this.m_customDatePickerButtonImageShrink;
                this.m_customDatePickerButtonImageShrink = value;
            }
            get
            {
                return this.m_customDatePickerButtonImageShrink;
            }
        }

        /// <summary>
        /// Same hand-over as customDatePickerButtonImage: the previous image waits in
        /// m_oldCustomDropDownButtonImageShrink until the next read of activeDropDownButtonImage.
        /// </summary>
        internal Image customDropDownButtonImage
        {
            set
            {
                this.m_oldCustomDropDownButtonImageShrink = this.m_customDropDownButtonImageShrink;
                this.m_customDropDownButtonImageShrink = value;
            }
            get
            {
                return this.m_customDropDownButtonImageShrink;
            }
        }

        /// <summary>
        /// Same hand-over, for the active-filter button image.
        /// </summary>
        internal Image customDropDownButtonImageActive
        {
            set
            {
                this.m_oldCustomDropDownButtonImageActiveShrink = this.m_customDropDownButtonImageActiveShrink;
                this.m_customDropDownButtonImageActiveShrink = value;
            }
            get
            {
                return this.m_customDropDownButtonImageActiveShrink;
            }
        }

        /// <summary>
        /// Every text change in the editor is reported as an editor value change of this cell type.
        /// </summary>
        private void filterBarEditor_TextChanged(object sender, EventArgs e)
        {
            this.FireEditorValueChanged(e);
        }

        /// <summary>
        /// Suppressed while IgnoreFiringFilterItemValueChangedEvent is set. In that mode
        /// StopEditing raises the event once instead, so listeners see a single change per edit.
        /// </summary>
        private void filterBarEditor_FilterItemValueChanged(object sender, EventArgs e)
        {
            if (this.m_ignoreFiringFilterItemValueChangedEvent)
                return;
            if (this.FilterItemValueChanged == null)
                return;
            this.FilterItemValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lazily creates a single editor for this cell type and reinitializes it on every call.
        /// StopEditing and CancelEditing clear the field, so the next edit gets a new control.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            if (this.filterBarEditor == null)
                this.filterBarEditor = new FilterBarEditor();
            this.InitializeEditorControl(this.filterBarEditor, appearance, zoomFactor);
            return this.filterBarEditor;
        }

        /// <summary>
        /// Returns null when there is no live editor or no active filter item. Cloneable items are
        /// copied so that later edits in the editor do not change the value the caller holds.
        /// </summary>
        public override object GetEditorValue()
        {
            if (this.filterBarEditor == null || this.filterBarEditor.IsDisposed)
                return null;
            IFilterItem activeFilterItem = this.filterBarEditor.ActiveFilterItem;
            if (activeFilterItem == null)
                return null;
            if (!(activeFilterItem is ICloneable))
                return activeFilterItem;
            return (activeFilterItem as ICloneable).Clone() as IFilterItem;
        }

        /// <summary>
        /// A value that is not an IFilterItem becomes null. Cloneable items are copied before they
        /// reach the editor. With no live editor, the value is dropped.
        /// </summary>
        public override void SetEditorValue(object value)
        {
            IFilterItem filterItem = value as IFilterItem;
            if (filterItem != null && filterItem is ICloneable)
                filterItem = (filterItem as ICloneable).Clone() as IFilterItem;
            if (this.filterBarEditor != null && !this.filterBarEditor.IsDisposed)
            {
                this.filterBarEditor.ActiveFilterItem = filterItem;
                // In deferred-event mode, the editor is told whether this item counts as active at
                // the moment it is set, through activeOverride.
                if (this.m_ignoreFiringFilterItemValueChangedEvent)
                    this.filterBarEditor.activeOverride = new bool?(this.filterBarEditor.IsFilterItemActive(filterItem));
            }
        }

        /// <summary>
        /// Lays the cell out from the trailing edge inward: background fill, padding, then the
        /// filter button, an optional date-picker button, an optional value box, and finally the
        /// label in whatever width remains. Right-to-left appearance mirrors every piece to the
        /// leading edge.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The clip and all later drawing are undone by the Restore at the end, so nothing
            // bleeds outside r.
            GraphicsState state = g.Save();
            g.SetClip(r, CombineMode.Intersect);
            object obj1 = value;
            // obj1 keeps the wrapper for IsValidFilterItem, which reads its IsEmpty flag. value is
            // unwrapped so the label and value box describe the inner item.
            if (value is FilterBarEmptyItemWrapper)
                value = (value as FilterBarEmptyItemWrapper).innerItem;
            Color backColor;
            Color foreColor;
            // Colors missing from the appearance default to the system window colors.
            BaseCellType.ResolveColors(appearance, isSelected, isLocked, value, out backColor, out foreColor);
            if (backColor == Color.Empty)
                backColor = SystemColors.Window;
            if (foreColor == Color.Empty)
                foreColor = SystemColors.WindowText;
            if (backColor != Color.Empty)
            {
                Brush brush2 = new SolidBrush(backColor);
                g.FillRectangle(brush2, r);
                brush2.Dispose();
            }
            // Everything after the background needs room. When padding leaves an empty rectangle,
            // only the background is drawn.
            r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
            if (r != Rectangle.Empty)
            {
                // Square button side at this zoom, for example 18 at zoom 1 and 27 at zoom 1.5.
                int length = (int)(m_originalButtonSize * zoomFactor);
                if (this.m_flagUsingCMD)
                {
                    // Worked example: r = (0,0,100,30) at zoom 1 gives length 18 and Y = (30-18)/2
                    // = 6. Without right-to-left, X moves to 82, and r shrinks to width 82. After
                    // the inset below the button is 16x16 at (83,7), which selects the 16 px
                    // asset.
                    Rectangle rect = new Rectangle(r.X, r.Height > length ? r.Y + (r.Height - length) / 2 : r.Y, length, length);
                    if (!appearance.RightToLeft)
                        rect.X += r.Width - rect.Width;
                    r.Width -= rect.Width;
                    if (appearance.RightToLeft)
                        r.X += rect.Width;
                    rect.Inflate(-(int)zoomFactor, -(int)zoomFactor);
                    // Reload rule shared with InitializeEditorControl. Here the bucket comes from
                    // the inset button width, which equals that method's size value.
                    if ((double)zoomFactor != this.m_prevZoomFactor || this.m_dropDownButtonImageFull == null)
                    {
                        if (this.m_dropDownButtonImageFull != null)
                            this.m_dropDownButtonImageFull.Dispose();
                        if (rect.Width <= 24)
                            this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive16.png", true);
                        else if (rect.Width <= 48)
                            this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive32.png", true);
                        else if (rect.Width <= 96)
                            this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive64.png", true);
                        else if (rect.Width <= 192)
                            this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive128.png", true);
                        else
                            this.m_dropDownButtonImageFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterInactive256.png", true);
                    }
                    if ((double)zoomFactor != this.m_prevZoomFactor || this.m_dropDownButtonImageActiveFull == null)
                    {
                        if (this.m_dropDownButtonImageActiveFull != null)
                            this.m_dropDownButtonImageActiveFull.Dispose();
                        if (rect.Width <= 24)
                            this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive16.png", true);
                        else if (rect.Width <= 48)
                            this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive32.png", true);
                        else if (rect.Width <= 96)
                            this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive64.png", true);
                        else if (rect.Width <= 192)
                            this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive128.png", true);
                        else
                            this.m_dropDownButtonImageActiveFull = NativeMethods2.ImageResources.GetBitmap("SpreadResources.EnhancedFilter.FilterActive256.png", true);
                    }
                    // Grayscale mode draws temporary converted copies, which are disposed below.
                    // Otherwise the cached images are drawn directly and stay cached.
                    Image image1 = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.activeDropDownButtonImageActive) : this.activeDropDownButtonImageActive;
                    Image image2 = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.activeDropDownButtonImage) : this.activeDropDownButtonImage;
                    // The active icon is chosen from the original, still-wrapped value, so a
                    // wrapper reporting IsEmpty shows as inactive.
                    if (this.IsValidFilterItem(obj1 as IFilterItem))
                    {
                        g.DrawImage(image1, rect);
                    }
                    else
                    {
                        g.DrawImage(image2, rect);
                    }
                    if (appearance.IsGrayscale)
                    {
                        if (image1 != null)
                            image1.Dispose();
                        if (image2 != null)
                            image2.Dispose();
                    }
                }
                if (r.Width > 0)
                {
                    // Label text by type: a list item uses Label, other filter items use
                    // DisplayName, null uses the localized no-filter string, a CalcError is
                    // unparsed to its error text, and anything else uses ToString.
                    string str = !(value is IFilterListItem) ? (!(value is IFilterItem) ? (value == null ? ResourceStrings3.GetString("FilterBar.NoFilter") : (!(value is CalcError) ? value.ToString() : FormulaEngine.UnparseError((CalcError)value))) : (value as IFilterItem).DisplayName) : (value as IFilterListItem).Label;
                    // Only list items carry an ObjectValue, so only they get a value drawn beside
                    // the label.
                    object obj2 = value is IFilterListItem ? (value as IFilterListItem).ObjectValue : null;
                    bool flag1 = this.m_flagShowEditor && obj2 != null;
                    Font font = appearance.Font == null ? EditBaseCellType.DefaultFont : appearance.Font;
                    if ((double)zoomFactor != 1.0)
                        font = FontScaler.Scale(font, zoomFactor);
                    StringFormat format = new StringFormat();
                    format.FormatFlags = format.FormatFlags | StringFormatFlags.NoWrap;
                    DrawTextArgs args = new DrawTextArgs(g, str, font, Color.Empty, (RectangleF)r);
                    // size1 is the label width, or zero when the label is hidden. size2 is the
                    // value's needed size: an icon's own size, a fixed 50x14 swatch for a color,
                    // nothing for null, or the measured formatted text. Its width is never below
                    // 20 times the zoom.
                    Size size1 = this.m_flagShowLabel ? Size.Ceiling(TextHelper.Measure(args)) : Size.Empty;
                    args.Text = this.m_midFormatter.FormatValue(obj2);
                    Size size2 = obj2 is Icon ? (obj2 as Icon).Size : (obj2 is Color ? new Size(50, 14) : (obj2 == null ? Size.Empty : Size.Ceiling(TextHelper.Measure(args))));
                    size2.Width = Math.Max(size2.Width, (int)(20f * zoomFactor));
                    if (format != null)
                    {
                        format.Dispose();
                        format = null;
                    }
                    // Value box path. The date-picker button, when shown, takes another square
                    // from the trailing edge before the box is placed.
                    if (flag1)
                    {
                        // The date-picker button appears only in DateTime menu mode and only when
                        // the list item says its value can be edited.
                        if (this.m_flagShowDateTimePicker && value is IFilterListItem && (value as IFilterListItem).IsObjectValueEditable)
                        {
                            Rectangle rectangle = new Rectangle(r.X, r.Height > length ? r.Y + (r.Height - length) / 2 : r.Y, length, length);
                            if (!appearance.RightToLeft)
                                rectangle.X += r.Width - rectangle.Width;
                            r.Width -= rectangle.Width;
                            if (appearance.RightToLeft)
                                r.X += rectangle.Width;
                            rectangle.Inflate(-(int)zoomFactor, -(int)zoomFactor);
                            if ((double)zoomFactor != this.m_prevZoomFactor || this.m_datePickerButtonImageFull == null)
                            {
                                if (this.m_datePickerButtonImageFull != null)
                                    this.m_datePickerButtonImageFull.Dispose();
                                this.m_datePickerButtonImageFull = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(FarPoint.Win.Spread.RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", rectangle.Width / 16f);
                            }
                            g.DrawImage(this.activeDatePickerButtonImage, rectangle);
                        }
                        if (r.Width > 0)
                        {
                            bool flag2 = value is ColorFilterItem || value is CustomFilterItem || value is IconFilterItem;
                            // Box width. It takes everything except the label when label, value,
                            // optional combo button and margins fit, and otherwise the minimum.
                            // Example at zoom 1, label 50, value 40, no combo: 50+40+2+2 = 94. If
                            // r.Width is 200 the box is 150 wide; if r.Width is 80 the box is 44
                            // and the label keeps 36.
                            int num = size1.Width + size2.Width + (flag2 ? length : 0) + (int)((double)zoomFactor * 2.0) + 2 < r.Width ? r.Width - size1.Width : size2.Width + (flag2 ? length : 0) + (int)((double)zoomFactor * 2.0) + 2;
                            Rectangle rectangle = new Rectangle(r.X, r.Y, num, r.Height);
                            if (!appearance.RightToLeft)
                                rectangle.X += r.Width - rectangle.Width;
                            // Clamps the box to r when the minimum width is larger than the space
                            // left. The label then gets zero width and is skipped.
                            rectangle.Intersect(r);
                            r.Width -= rectangle.Width;
                            if (appearance.RightToLeft)
                                r.X += rectangle.Width;
                            rectangle.Inflate(-(int)zoomFactor, -(int)zoomFactor);
                            if (rectangle != Rectangle.Empty)
                            {
                                // Uses the visual-style text box when the renderer supports it,
                                // and otherwise a window-colored fill with a plain border.
                                if (TextBoxRenderer.IsSupported)
                                    TextBoxRenderer.DrawTextBox(g, rectangle, TextBoxState.Normal);
                                else
                                {
                                    g.FillRectangle(SystemBrushes.Window, rectangle);
                                    ControlPaint.DrawVisualStyleBorder(g, rectangle);
                                }
                                rectangle.Inflate(-1, -1);
                                if (obj2 is Color)
                                {
                                    Brush brush2 = new SolidBrush((Color)obj2);
                                    g.FillRectangle(brush2, rectangle);
                                    brush2.Dispose();
                                }
                                // Color, custom and icon filter items get a drop-down arrow inside
                                // the box at its trailing edge. It is length minus twice the zoom
                                // wide, and the value is drawn in what is left.
                                if (flag2)
                                {
                                    Rectangle rect = new Rectangle(rectangle.X, rectangle.Y, length - (int)((double)zoomFactor * 2.0), rectangle.Height);
                                    if (!appearance.RightToLeft)
                                        rect.X += rectangle.Width - rect.Width;
                                    rect.Intersect(rectangle);
                                    rectangle.Width -= rect.Width;
                                    if (appearance.RightToLeft)
                                        rectangle.X += rect.Width;
                                    rect.Inflate(-1, -1);
                                    if (ComboBoxRenderer.IsSupported)
                                        ComboBoxRenderer.DrawDropDownButton(g, rect, ComboBoxState.Normal);
                                    else
                                        ControlPaint.DrawComboButton(g, rect, ButtonState.Normal);
                                }
                                // Color values are already painted as a fill. Icons are centered
                                // and shrunk to their own size, and any other value is drawn as
                                // trimmed text.
                                if (rectangle.Width > 0 && !(obj2 is Color))
                                {
                                    if (obj2 is Icon)
                                    {
                                        Icon icon = obj2 as Icon;
                                        if (rectangle.Width > icon.Size.Width)
                                        {
                                            rectangle.X = rectangle.X + (rectangle.Width - icon.Size.Width) / 2;
                                            rectangle.Width = icon.Size.Width;
                                        }
                                        if (rectangle.Height > icon.Size.Height)
                                        {
                                            rectangle.Y = rectangle.Y + (rectangle.Height - icon.Size.Height) / 2;
                                            rectangle.Height = icon.Size.Height;
                                        }
                                        g.DrawIcon(icon, rectangle);
                                    }
                                    else if (obj2 != null)
                                    {
                                        args = new DrawTextArgs(g, obj2 is string ? (string)obj2 : this.m_midFormatter.FormatValue(obj2), font, foreColor, (RectangleF)rectangle);
                                        args.VerticalAlignment = VerticalAlignment.Center;
                                        args.StringTrimming = StringTrimming.EllipsisCharacter;
                                        args.DrawRectHeight = rectangle.Height;
                                        args.RightToLeft = appearance.RightToLeft;
                                        TextHelper.Draw(args);
                                    }
                                }
                            }
                        }
                    }
                    else if (obj2 != null)
                    {
                        // Plain value path without a box. With 5 px of slack: if label + value + 5
                        // is at least r.Width, the value gets value + 5; otherwise it gets
                        // everything but the label. Example: r.Width 120, label 30, value 40 gives
                        // 75 < 120, so the value area is 90.
                        int num = size1.Width + size2.Width + 5 >= r.Width ? size2.Width + 5 : r.Width - size1.Width;
                        Rectangle rectangle = new Rectangle(r.X, r.Y, num, r.Height);
                        if (!appearance.RightToLeft)
                            rectangle.X += r.Width - rectangle.Width;
                        rectangle.Intersect(r);
                        r.Width -= rectangle.Width;
                        if (appearance.RightToLeft)
                            r.X += rectangle.Width;
                        rectangle.Inflate(-(int)zoomFactor, -(int)zoomFactor);
                        if (obj2 is Color)
                        {
                            Brush brush2 = new SolidBrush((Color)obj2);
                            g.FillRectangle(brush2, rectangle);
                            brush2.Dispose();
                        }
                        else if (obj2 is Icon)
                        {
                            Icon icon = obj2 as Icon;
                            if (rectangle.Width > icon.Size.Width)
                            {
                                rectangle.X = rectangle.X + (rectangle.Width - icon.Size.Width) / 2;
                                rectangle.Width = icon.Size.Width;
                            }
                            if (rectangle.Height > icon.Size.Height)
                            {
                                rectangle.Y = rectangle.Y + (rectangle.Height - icon.Size.Height) / 2;
                                rectangle.Height = icon.Size.Height;
                            }
                            g.DrawIcon(icon, rectangle);
                        }
                        else if (obj2 != null)
                        {
                            args = new DrawTextArgs(g, obj2 is string ? (string)obj2 : this.m_midFormatter.FormatValue(obj2), font, foreColor, (RectangleF)rectangle);
                            args.HorizontalAlignment = HorizontalAlignment.Right;
                            args.VerticalAlignment = VerticalAlignment.Center;
                            args.StringTrimming = StringTrimming.EllipsisCharacter;
                            args.DrawRectHeight = r.Height;
                            args.RightToLeft = appearance.RightToLeft;
                            TextHelper.Draw(args);
                        }
                    }
                    // The label fills whatever width the buttons and the value left, with a
                    // zoom-wide inset at the top and bottom.
                    if (r.Width > 0 && this.m_flagShowLabel)
                    {
                        r.Inflate(0, -(int)zoomFactor);
                        Color color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.m_labelColor) : this.m_labelColor;
                        args = new DrawTextArgs(g, str, font, color, (RectangleF)r);
                        args.VerticalAlignment = VerticalAlignment.Center;
                        args.StringTrimming = StringTrimming.EllipsisCharacter;
                        args.DrawRectHeight = r.Height;
                        args.RightToLeft = appearance.RightToLeft;
                        TextHelper.Draw(args);
                    }
                    // A font scaled for a non-1 zoom was created here and is disposed here. The
                    // appearance's own font is not.
                    if ((double)zoomFactor != 1.0)
                    {
                        font.Dispose();
                        font = null;
                    }
                }
            }
            g.Restore(state);
            // Recorded after drawing, so the next paint or editor setup at the same zoom reuses
            // the bitmaps loaded here.
            this.m_prevZoomFactor = zoomFactor;
        }

        /// <summary>
        /// Reports no preferred size, so this cell type never asks the grid for extra room.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            return Size.Empty;
        }

        /// <summary>
        /// Only filter items have display text. Anything else, null included, formats as an empty
        /// string.
        /// </summary>
        public override string Format(object obj)
        {
            if (obj is IFilterItem)
                return (obj as IFilterItem).DisplayName;
            return string.Empty;
        }

        /// <summary>
        /// Text cannot be turned back into a filter item, so parsing always yields null.
        /// </summary>
        public override object Parse(string s)
        {
            return null;
        }

        /// <summary>
        /// Accepts null, meaning no filter, or any IFilterItem.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (value != null)
                return value is IFilterItem;
            return true;
        }

        protected override void FireEditorValueChanged(EventArgs e)
        {
            base.FireEditorValueChanged(e);
        }

        /// <summary>
        /// Commits the editor's pending change, raises the deferred FilterItemValueChanged when
        /// events are being held back, and signals the end of editing. It then drops the editor so
        /// the next edit creates a new one. Always returns true.
        /// </summary>
        public override bool StopEditing()
        {
            if (this.filterBarEditor != null)
                this.filterBarEditor.CommitPendingChange();
            if (this.m_ignoreFiringFilterItemValueChangedEvent && this.FilterItemValueChanged != null)
                this.FilterItemValueChanged(this, EventArgs.Empty);
            this.FireEditingStopped();
            if (this.filterBarEditor != null)
                this.filterBarEditor = null;
            return true;
        }

        /// <summary>
        /// Discards the editor's pending change and signals cancellation. No FilterItemValueChanged
        /// is raised on this path.
        /// </summary>
        public override void CancelEditing()
        {
            if (this.filterBarEditor != null)
                this.filterBarEditor.CancelPendingChange();
            this.FireEditingCanceled();
            if (this.filterBarEditor != null)
                this.filterBarEditor = null;
        }

        /// <summary>
        /// Passed to the editor as changeDelay. No range check is made here.
        /// </summary>
        [DefaultValue(0)]
        [FpDescription("FilterBarCellType.Interval")]
        public int Interval
        {
            get
            {
                return this.m_interval;
            }
            set
            {
                this.m_interval = value;
            }
        }

        /// <summary>
        /// When true, the editor's change events are not forwarded as they happen, and StopEditing
        /// raises a single FilterItemValueChanged instead.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("FilterBarCellType.IgnoreFiringFilterItemValueChangedEvent")]
        public bool IgnoreFiringFilterItemValueChangedEvent
        {
            get
            {
                return this.m_ignoreFiringFilterItemValueChangedEvent;
            }
            set
            {
                this.m_ignoreFiringFilterItemValueChangedEvent = value;
            }
        }

        public event EventHandler FilterItemValueChanged;

        /// <summary>
        /// Decides whether PaintCell shows the active icon. A live editor decides on its own.
        /// Otherwise a CustomFilterItem with any condition whose value is null or has empty text is
        /// invalid, a wrapper is valid unless it is empty, and any other non-null item is valid.
        /// Example: FirstCondition.Value "" returns false.
        /// </summary>
        public virtual bool IsValidFilterItem(IFilterItem filterItem)
        {
            if (this.filterBarEditor != null)
                return this.filterBarEditor.IsFilterItemActive(filterItem);
            if (filterItem is CustomFilterItem)
            {
                CustomFilterItem customFilterItem = filterItem as CustomFilterItem;
                if (customFilterItem.FirstCondition != null && (customFilterItem.FirstCondition.Value == null || customFilterItem.FirstCondition.Value.ToString().Length == 0))
                    return false;
                if (customFilterItem.SecondCondition != null && (customFilterItem.SecondCondition.Value == null || customFilterItem.SecondCondition.Value.ToString().Length == 0))
                    return false;
            }
            else if (filterItem is FilterBarEmptyItemWrapper)
                return !(filterItem as FilterBarEmptyItemWrapper).IsEmpty;
            return filterItem != null;
        }

        /// <summary>
        /// Forwarded from the editor. The handler passes the editor, not this cell type, as sender.
        /// </summary>
        internal event FilterBarDropDownSelectionChangingEventHandler DropDownSelectionChanging;

        private void filterBarEditor_filterBarDropDownSelectionChanging(object sender, FilterBarDropDownSelectionChangingEventArgs e)
        {
            if (this.DropDownSelectionChanging == null)
                return;
            this.DropDownSelectionChanging(sender, e);
        }

        /// <summary>
        /// Cached full-size button bitmaps, reloaded whenever the zoom changes. Dispose frees them.
        /// </summary>
        private Image m_dropDownButtonImageFull;

        private Image m_dropDownButtonImageActiveFull;

        private Image m_datePickerButtonImageFull;

        /// <summary>
        /// Custom images are excluded from binary serialization and must be set again after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        private Image m_customDatePickerButtonImageShrink;

        /// <summary>
        /// A replaced custom image waiting for the next active* read, or for Dispose, to release
        /// it.
        /// </summary>
        private Image m_oldCustomDatePickerButtonImageShrink;

        [NonSerialized]
        private Image m_customDropDownButtonImageShrink;

        private Image m_oldCustomDropDownButtonImageShrink;

        [NonSerialized]
        private Image m_customDropDownButtonImageActiveShrink;

        private Image m_oldCustomDropDownButtonImageActiveShrink;

        /// <summary>
        /// Last zoom used to load the bitmaps. The null checks on the cached images force a load on
        /// first use whatever this holds.
        /// </summary>
        private float m_prevZoomFactor;

        /// <summary>
        /// Editor created lazily by GetEditorControl and cleared when editing stops or is canceled.
        /// </summary>
        private FilterBarEditor filterBarEditor;

        /// <summary>
        /// Matches the 0 written under the save-version key.
        /// </summary>
        private const int VERSION_NUMBER = 0;

        /// <summary>
        /// Button side in pixels at zoom 1, scaled by zoom for layout and image selection.
        /// </summary>
        private const int m_originalButtonSize = 18;

        private bool m_flagUsingCMD = true;

        private bool m_flagShowEditor = true;

        private bool m_flagShowLabel = true;

        /// <summary>
        /// Derived from ContextMenuType by its setter, and also restored directly from serialized
        /// data.
        /// </summary>
        private bool m_flagShowDateTimePicker;

        /// <summary>
        /// Value copied to the editor's dropButtonWidth.
        /// </summary>
        private const int m_checkedMenuCount = 20;

        private FilterBarContextMenuType m_contextMenuType = FilterBarContextMenuType.Text;

        private bool m_autoFormat;

        private string m_formatString = string.Empty;

        /// <summary>
        /// Used by PaintCell to format values whether or not AutoFormat is on. Under AutoFormat it
        /// also holds the format string and the format infos.
        /// </summary>
        private GeneralFormatter m_midFormatter = new GeneralFormatter();

        /// <summary>
        /// Holds the date format only while AutoFormat is off.
        /// </summary>
        private DateTimeFormatInfo m_dateTimeFormatInfo;

        /// <summary>
        /// Holds the number format only while AutoFormat is off.
        /// </summary>
        private NumberFormatInfo m_numberFormatInfo;

        private Color m_labelColor = SystemColors.GrayText;

        /// <summary>
        /// Delay passed to the editor as changeDelay. It defaults to 0.
        /// </summary>
        private int m_interval;

        private bool m_ignoreFiringFilterItemValueChangedEvent;
    }
}
