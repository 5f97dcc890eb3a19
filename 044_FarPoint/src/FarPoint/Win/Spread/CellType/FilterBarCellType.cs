/*
 * Paints a spreadsheet cell that holds a filter item (a filter button, an optional value box and a
 * label), and supplies a FilterBarEditor control for editing that cell. Settings such as the
 * visibility flags, label color, context menu type, interval and format settings are stored on the
 * cell type. They are copied onto the editor by InitializeEditorControl each time an editor is
 * obtained. GetEditorValue and SetEditorValue pass clones of the active filter item between the
 * grid and the editor, and StopEditing and CancelEditing close drop-downs, raise events and
 * release the editor reference. Format settings go either to a GeneralFormatter (when AutoFormat
 * is on) or to plain fields. Button images are cached per zoom factor and shared between painting
 * and editor setup. State is saved and restored both as XML and through ISerializable, using the
 * same key names.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Win.DeviceDependentInput;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Text;

namespace FarPoint.Win.Spread.CellType
{
    /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/*'/>
    [Serializable, FpDescription("FilterBarCellType"), DesignerSerializer(typeof(FarPoint.Win.Spread.Design.FilterBarCellTypeCodeDomSerializer), typeof(CodeDomSerializer))]
	public class FilterBarCellType : BaseCellType, ISerializeSupport, ISerializable, IDeserializationCallback, IDisposable, IFilterItemEditor, IEditor, INotifyEditorValueChanged, IReuseEditorControl
	{
        #region IFilterItemEditor

        /// <include file='doc/IFilterItemEditor.xml' path='IFilterItemEditor/class[@name="IFilterItemEditor"]/*'/>
        [FpDescription("FilterBarCellType.ShowDropDownMenuStrip")]
        [DefaultValue(true)]
        public bool ShowDropDownMenuStrip
        {
            // PaintCell reads this to decide whether to reserve and draw the filter button at one
            // edge of the cell; InitializeEditorControl also copies it onto the editor.
            get
            {
                return this.showDropDownMenuStrip;
            }
            set
            {
                // Changing this does not reach an editor that was already initialized; the new
                // value takes effect at the next InitializeEditorControl call or repaint.
                this.showDropDownMenuStrip = value;
            }
        }

        /// <include file='doc/IFilterItemEditor.xml' path='IFilterItemEditor/class[@name="IFilterItemEditor"]/*'/>
        [FpDescription("FilterBarCellType.ShowEditor")]
        [DefaultValue(true)]
        public bool ShowEditor
        {
            // Used in PaintCell together with a non-null list-item object value to decide whether
            // the value box is drawn. InitializeEditorControl does not copy it onto the editor.
            get
            {
                return this.showEditor;
            }
            set
            {
                this.showEditor = value;
            }
        }

        /// <include file='doc/IFilterItemEditor.xml' path='IFilterItemEditor/class[@name="IFilterItemEditor"]/*'/>
        [FpDescription("FilterBarCellType.ShowLabel")]
        [DefaultValue(true)]
        public bool ShowLabel
        {
            // When false, PaintCell measures the label as Size.Empty and skips drawing it, so the
            // value box can use the whole width left after the buttons. The flag is also copied
            // onto the editor.
            get
            {
                return this.showLabel;
            }
            set
            {
                this.showLabel = value;
            }
        }

        /// <include file='doc/IFilterItemEditor.xml' path='IFilterItemEditor/class[@name="IFilterItemEditor"]/*'/>
        [FpDescription("FilterBarCellType.LabelColor")]
        [DefaultValue(typeof(Color), "GrayText")]
        public Color LabelColor
        {
            // PaintCell converts this color to grayscale before drawing the label when the
            // appearance is grayscale; the editor receives the color unchanged.
            get
            {
                return this.labelColor;
            }
            set
            {
                this.labelColor = value;
            }
        }

        /// <include file='doc/IFilterItemEditor.xml' path='IFilterItemEditor/class[@name="IFilterItemEditor"]/*'/>
        [FpDescription("FilterBarCellType.ContextMenuType")]
        [DefaultValue(FilterBarContextMenuType.Text)]
        public FilterBarContextMenuType ContextMenuType
        {
            get
            {
                return this.contextMenuType;
            }

            set
            {
                // The field is stored before the picker flag and the formatter are adjusted below,
                // because those steps depend on the new value.
                this.contextMenuType = value;
                // A DateTime menu turns the date picker button on and any other menu type turns it
                // off, so this setter overwrites whatever showDateTimePicker value was loaded
                // earlier.
                datePickerShowing = (value == FilterBarContextMenuType.DateTime);

                // The formatter is re-set only when its date mode disagrees with the new menu
                // type, and it keeps its current format string. For example, switching from Text
                // to DateTime on a formatter that is not in date mode calls
                // SetFormatString(current, true). This runs whether or not AutoFormat is on.
                if (datePickerShowing != this.generalFormatter.IsDateFormat)
                    this.generalFormatter.SetFormatString(this.generalFormatter.FormatString, datePickerShowing);
            }
        }
        /// <summary>
        /// These initial values match the DefaultValue attributes on the properties above, so
        /// designer serialization treats them as unchanged until they are set.
        /// </summary>
        private bool showDropDownMenuStrip = true;
        private bool showEditor = true;
        private bool showLabel = true;
        private FilterBarContextMenuType contextMenuType = FilterBarContextMenuType.Text;

        #endregion IFilterItemEditor

        #region Pickers

        /// <summary>
        /// Controls whether a date picker button is drawn beside an editable list value.
        /// ContextMenuType sets it, but deserialization writes it directly from the stored
        /// showDateTimePicker value.
        /// </summary>
        private bool datePickerShowing;
        /// <summary>
        /// Assigned to editor.margin on every editor initialization.
        /// </summary>
        private const int filterBarMargin = 20;

        /// <summary>
        /// Base button size at zoom 1. The filter and date picker buttons use it multiplied by the
        /// zoom factor, so zoom 1.5 gives (int)(18 * 1.5) = 27.
        /// </summary>
        private const int filterBarHeight = 18;

        /// <summary>
        /// Built-in images loaded from resources at a size chosen from the zoomed button width.
        /// InitializeEditorControl and PaintCell rebuild them when the zoom changes, and Dispose
        /// releases them.
        /// </summary>
        private Image dateTimePickerButtonImage;
        private Image dropDownButtonImage;
        private Image dropDownButtonImageActive;

        /// <summary>
        /// The custom images are excluded from binary serialization. Each custom setter keeps the
        /// image it replaces in the matching old field, so the active getters can dispose that
        /// replaced image on their next read.
        /// </summary>
        [NonSerialized]
        private Image customDatePickerButtonImageField;
        private Image oldCustomDatePickerButtonImage;
        [NonSerialized]
        private Image customDropDownButtonImageField;
        private Image oldCustomDropDownButtonImage;
        [NonSerialized]
        private Image customDropDownButtonImageActiveField;
        private Image oldCustomDropDownButtonImageActive;

        /// <summary>
        /// The zoom factor the cached built-in images were made for. InitializeEditorControl and
        /// PaintCell compare the incoming zoom with it to decide whether to rebuild the images, and
        /// store the new zoom afterwards. It starts at 0 and the images start null, so the first
        /// call always loads them.
        /// </summary>
        private float zoomFactor;

        internal Image customDatePickerButtonImage
        {
            get
            {
                return customDatePickerButtonImageField;
            }
            set
            {
                // The replaced image is kept rather than disposed here;
                // activeDatePickerButtonImage releases it later, unless it is the built-in image.
                oldCustomDatePickerButtonImage = customDatePickerButtonImageField;
                customDatePickerButtonImageField = value;
            }
        }

        internal Image customDropDownButtonImage
        {
            get
            {
                return customDropDownButtonImageField;
            }
            set
            {
                // Same deferred release as the date picker image; activeDropDownButtonImage
                // disposes the replaced image on its next read.
                oldCustomDropDownButtonImage = customDropDownButtonImageField;
                customDropDownButtonImageField = value;
            }
        }

        internal Image customDropDownButtonImageActive
        {
            get
            {
                return customDropDownButtonImageActiveField;
            }
            set
            {
                // Same deferred release; activeDropDownButtonImageActive disposes the replaced
                // image on its next read.
                oldCustomDropDownButtonImageActive = customDropDownButtonImageActiveField;
                customDropDownButtonImageActiveField = value;
            }
        }

        private Image activeDatePickerButtonImage
        {
            get
            {
                // The replaced custom image is disposed only when it is not the cached built-in
                // image, because the built-in image is still in use. Reading this property
                // therefore can release an image as a side effect.
                if ((oldCustomDatePickerButtonImage != null) && (dateTimePickerButtonImage != oldCustomDatePickerButtonImage))
                {
                    oldCustomDatePickerButtonImage.Dispose();
                    oldCustomDatePickerButtonImage = null;
                }

                // A custom image wins when one is set. Otherwise the built-in image is returned,
                // which is null until InitializeEditorControl or PaintCell has loaded it.
                return (customDatePickerButtonImage == null) ? dateTimePickerButtonImage : customDatePickerButtonImage;
            }
        }

        private Image activeDropDownButtonImage
        {
            get
            {
                // The replaced custom image is released unless it is the built-in
                // dropDownButtonImage, which stays cached.
                if ((oldCustomDropDownButtonImage != null) && (dropDownButtonImage != oldCustomDropDownButtonImage))
                {
                    oldCustomDropDownButtonImage.Dispose();
                    oldCustomDropDownButtonImage = null;
                }

                // Returns the custom inactive filter image if one is set, otherwise the built-in
                // one. PaintCell draws it when the cell's item is not valid.
                return (customDropDownButtonImage == null) ? dropDownButtonImage : customDropDownButtonImage;
            }
        }

        private Image activeDropDownButtonImageActive
        {
            get
            {
                // Same release rule, applied to the image used when the filter item is valid.
                if ((oldCustomDropDownButtonImageActive != null) && (dropDownButtonImageActive != oldCustomDropDownButtonImageActive))
                {
                    oldCustomDropDownButtonImageActive.Dispose();
                    oldCustomDropDownButtonImageActive = null;
                }

                // Returns the custom active filter image if one is set, otherwise the built-in
                // one. PaintCell draws it when IsValidFilterItem accepts the cell's item.
                return (customDropDownButtonImageActive == null) ? dropDownButtonImageActive : customDropDownButtonImageActive;
            }
        }
        #endregion Pickers

        /// <summary>
        /// Gets or sets the format string returned by <see cref="Format"/> and received by <see cref="Parse"/>.
        /// </summary>
        /// <for>StringCellType</for>
        /// <include file='doc/StringCellType.xml' path='StringCellType/property[@name="FormatString"]/*'/>
        [FpDescription("FilterBarCellType.FormatString")]
        public string FormatString
        {
            get
            {
                // With AutoFormat on, the format string lives in generalFormatter; otherwise it is
                // kept in formatString, which the formatter does not see.
                return autoFormat ?
                        this.generalFormatter.FormatString
                        :
                        this.formatString;
            }
            set
            {
                // AutoFormat off: the value is only stored in the field. Turning AutoFormat on
                // later pushes it into the formatter.
                if (!autoFormat)
                {
                    this.formatString = value;
                    return;
                }
                // AutoFormat on: the formatter is re-set only when the string actually differs,
                // and it is put in date mode when the context menu type is DateTime.
                if (generalFormatter.FormatString != value)
                    this.generalFormatter.SetFormatString(value, (contextMenuType == FilterBarContextMenuType.DateTime));
            }
        }


        /// <summary>
        /// Sets the System.Globalization.DateTimeFormatInfo that defines the culturally appropriate
        /// format of displaying date and time.
        /// </summary>
        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/property[@name="DateTimeFormatInfo"]/*'/>
        [FpDescription("FilterBarCellType.DateTimeFormatInfo")]
        [TypeConverter(typeof(FpExpandableObjectConverter))]
        [Editor(typeof(DateTimeFormatEditor), typeof(UITypeEditor))]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateTimeFormatInfo DateTimeFormatInfo
        {
            get
            {
                // Same routing as FormatString: the formatter's DateTimeFormat when AutoFormat is
                // on, otherwise the plain field.
                return autoFormat ?
                        this.generalFormatter.DateTimeFormat
                        :
                        this.dateTimeFormatInfo;

            }
            set
            {
                // The setter routes the value the same way, so a value set while AutoFormat is off
                // reaches the formatter only when AutoFormat is later turned on.
                if (autoFormat)
                    this.generalFormatter.DateTimeFormat = value;
                else
                    this.dateTimeFormatInfo = value;
            }
        }

        /// <summary>
        /// Sets the System.Globalization.NumberFormatInfo that defines the culturally appropriate
        /// format of displaying numbers, currency, and percentage.
        /// </summary>
        /// <for>StringCellType</for>
        /// <include file='doc/StringCellType.xml' path='StringCellType/property[@name="NumberFormatInfo"]/*'/>
        [FpDescription("FilterBarCellType.NumberFormatInfo")]
        [TypeConverter(typeof(FpExpandableObjectConverter))]
        [Editor(typeof(NumberFormatEditor), typeof(UITypeEditor))]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NumberFormatInfo NumberFormatInfo
        {
            get
            {
                // Same routing as FormatString: the formatter's NumberFormat when AutoFormat is
                // on, otherwise the plain field.
                return autoFormat ?
                        this.generalFormatter.NumberFormat
                        :
                        this.numberFormatInfo;

            }
            set
            {
                // A value set while AutoFormat is off stays in numberFormatInfo until AutoFormat
                // is turned on.
                if (autoFormat)
                    this.generalFormatter.NumberFormat = value;
                else
                    this.numberFormatInfo = value;
            }
        }

        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/property[@name="AutoFormat"]/*'/>
        [DefaultValue(false)]
        [FpDescription("FilterBarCellType.AutoFormat")]
        public bool AutoFormat
        {
            get
            {
                return autoFormat;
            }

            set
            {
                // Returning early on an unchanged value means the formatter is neither replaced
                // nor re-applied when the same value is set again.
                if (autoFormat == value) return;

                autoFormat = value;
                if (autoFormat)
                {
                    // Turning on: the stored format string goes into the formatter, in date mode
                    // when the menu type is DateTime. Null format infos are skipped so the
                    // formatter keeps its own.
                    this.generalFormatter.SetFormatString(this.formatString, (contextMenuType == FilterBarContextMenuType.DateTime));
                    if (dateTimeFormatInfo != null)
                        this.generalFormatter.DateTimeFormat = this.dateTimeFormatInfo;

                    if (numberFormatInfo != null)
                        this.generalFormatter.NumberFormat = this.numberFormatInfo;
                }
                else
                {
                    // Turning off: the formatter's settings are copied back into the fields and a
                    // fresh GeneralFormatter replaces it. The FormatString and format-info getters
                    // therefore return the same values after the switch. Editors initialized
                    // earlier keep a reference to the old formatter until they are initialized
                    // again.
                    this.dateTimeFormatInfo = this.generalFormatter.DateTimeFormat;
                    this.numberFormatInfo = this.generalFormatter.NumberFormat;
                    this.formatString = this.generalFormatter.FormatString;
                    this.generalFormatter = new GeneralFormatter();
                }
            }
        }
       
        /// <summary>
        /// Shared by reference with each editor in InitializeEditorControl, and used by PaintCell
        /// to format the value box and to measure it.
        /// </summary>
        private GeneralFormatter generalFormatter = new GeneralFormatter();
        private string formatString = string.Empty;
        /// <summary>
        /// Default label color; it matches the DefaultValue attribute on LabelColor.
        /// </summary>
        private Color labelColor = SystemColors.GrayText;
        private bool autoFormat;
        private DateTimeFormatInfo dateTimeFormatInfo;
        private NumberFormatInfo numberFormatInfo;
        /// <summary>
        /// Editor created on demand by the GetEditorControl overload that takes no parent.
        /// StopEditing, CancelEditing and Dispose clear this reference, so the next call to that
        /// overload creates a new editor.
        /// </summary>
        private FilterBarEditor filterBar;

        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/constructor/*'/>
        public FilterBarCellType()
        {
        }
        /// <summary>
        /// Written by GetObjectData under FilterBarCellType_saveVersion and read back first by the
        /// deserializing constructor.
        /// </summary>
        private const int CURRENT_VERSION = 0;
        // Increment the const to introduce a new version
        // and also the new version is to be identified when loading a file.

        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/constructor[@name="constructor"]/*'/>
        protected FilterBarCellType(SerializationInfo info,
                                        StreamingContext context)
        {
            // Every key read here must match one written in GetObjectData; SerializationInfo
            // throws when a key is missing.
            int version = info.GetInt32("FilterBarCellType_saveVersion");

            showDropDownMenuStrip = info.GetBoolean("showDropDownMenuStrip");
            // The picker flag is restored straight into the field. The menu type on the next line
            // is also assigned to its field, so the ContextMenuType setter does not run and the
            // stored flag is kept.
            datePickerShowing = info.GetBoolean("showDateTimePicker");
            showEditor = info.GetBoolean("showEditor");
            showLabel = info.GetBoolean("showLabel");

            contextMenuType = (FilterBarContextMenuType)info.GetValue("contextMenuType", typeof(FilterBarContextMenuType));
            // The menu type is restored before AutoFormat, so turning AutoFormat on here puts the
            // formatter in date mode when that type is DateTime. AutoFormat is also applied before
            // the format values, so the property setters below send them to the formatter or to
            // the fields according to the restored setting.
            AutoFormat = info.GetBoolean("autoFormat");
            FormatString = info.GetString("formatString");
            DateTimeFormatInfo = (DateTimeFormatInfo)info.GetValue("dateTimeFormatInfo", typeof(DateTimeFormatInfo));
            NumberFormatInfo = (NumberFormatInfo)info.GetValue("numberFormatInfo", typeof(NumberFormatInfo));

            // Interval and the ignore flag are restored directly into their fields.
            interval = info.GetInt32("interval");
            ignoreFiringFilterItemValueChangedEvent = info.GetBoolean("ignoreFiringFilterItemValueChangedEvent");
            // The label color is restored last; it does not depend on any other setting.
            labelColor = (Color)info.GetValue("labelColor", typeof(Color));
        }

		#region Reserved Locations

		/// <summary>
		///  Is called to determine if the (x,y) position is a reserved location and if so to do the needed 
		///  drawing or any other maintenance done.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="rc"></param>
		/// <param name="appearance"></param>
		/// <param name="value"></param>
		/// <param name="zoomFactor"></param>	
        /// <include file='FarPoint.Win.Spread_CellType_BaseCellType/IsReservedLocation.xml' path='FarPoint.Win.Spread_CellType_BaseCellType/Member[@member="IsReservedLocation(Graphics,System.Int32,System.Int32,Rectangle,Appearance,System.Object,System.Single)"]/*'/>
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
		{
			// Returns a non-null object for every position, whatever the coordinates, so each
			// point in the cell is reported as a reserved location.
			return this;
		}
		#endregion



        #region Serialization

        /// <summary>
        /// Serializes the edit settings of this cell type.
        /// </summary>
        /// <param name="w">The XML writer.</param>
        public bool Serialize(XmlTextWriter w)
        {
			// Booleans and the interval are written as invariant-culture text, so Deserialize can
			// read them back with XmlConvert whatever the current culture is.
			w.WriteElementString("showDropDownMenuStrip",showDropDownMenuStrip.ToString(CultureInfo.InvariantCulture)); 
			w.WriteElementString("showDateTimePicker",datePickerShowing.ToString(CultureInfo.InvariantCulture)); 
			w.WriteElementString("showEditor",showEditor.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("showLabel", showLabel.ToString(CultureInfo.InvariantCulture));
			// autoFormat is written before formatString and the format infos. When Deserialize
			// meets those later elements, the AutoFormat setting is therefore already applied and
			// decides where they go.
			w.WriteElementString("autoFormat",autoFormat.ToString(CultureInfo.InvariantCulture));

			w.WriteElementString("ignoreFiringFilterItemValueChangedEvent",ignoreFiringFilterItemValueChangedEvent.ToString(CultureInfo.InvariantCulture)); 
			w.WriteElementString("interval",interval.ToString(CultureInfo.InvariantCulture));

			// The menu type is written after showDateTimePicker. Deserialize assigns it to the
			// field, so it does not overwrite the picker flag read earlier.
			Serializer.SerializeEnum(contextMenuType, "contextMenuType", w); 

            // The format values are read through the properties, so they come from the formatter
            // when AutoFormat is on. Null infos are not written at all.
            if (DateTimeFormatInfo != null)
            {
                Serializer.SerializeDateTimeFormatInfo(DateTimeFormatInfo, "dateTimeFormatInfo", w);
            }

            // A null or empty format string is not written, so Deserialize leaves the format
            // string at its current value.
            if (FormatString != null && FormatString.Length != 0)
            {
                Serializer.SerializeString(FormatString, "formatString", w);
            }

            if (NumberFormatInfo != null)
            {
                Serializer.SerializeNumberFormatInfo(NumberFormatInfo, "numberFormatInfo", w);
            }

            Serializer.SerializeColor(labelColor, "labelColor", w);

            // Always reports success; write errors surface as exceptions from the XML writer.
            return true;
        }

        /// <summary>
        /// Deserializes the edit settings of this cell type.
        /// </summary>
        /// <param name="r">The XML reader.</param>
        public bool Deserialize(XmlNodeReader r)
        {
            // Each flag marks that the reader is inside the matching element, so the next Text
            // node is assigned to the right setting. The flag is cleared at that element's end
            // tag.
            bool bIsShowDropDownMenuStripElement = false;
            bool bIsDatePickerVisible = false;
            bool bIsEditorVisibleElement = false;
            bool bIsLabelVisibleElement = false;
            bool bIsIgnoreFiringFilterItemValueChangedEvent = false;
            bool bIsInterval = false;
            bool bIsContextMenuType = false;
            bool bIsAutoFormat = false;
            bool bIsLabelColor = false;
            // When false, the next iteration skips r.Read() so that the node current after
            // ExtractNode returns is processed. The assignment in the loop condition then sets
            // readnext back to true, which also yields true and keeps the loop going.
            bool readnext = true;

            // An empty element carries no settings, so all current values are kept.
            if (r.IsEmptyElement)return true;

            // The loop stops only when Read returns false, so reading goes on past this element's
            // end tag to the end of the reader's input.
            while (readnext ? r.Read() : (readnext = true))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("showDropDownMenuStrip"))
                        {
                            bIsShowDropDownMenuStripElement = true;
                        }
						else if (r.Name.Equals("showDateTimePicker"))
                        {
                            bIsDatePickerVisible = true;
                        }
						else if (r.Name.Equals("showEditor"))
                        {
                            bIsEditorVisibleElement = true;
                        }
                        else if (r.Name.Equals("showLabel"))
                        {
                            bIsLabelVisibleElement = true;
                        }
						else if (r.Name.Equals("contextMenuType"))
                        {
                            bIsContextMenuType = true;
                        }
                        // A formatString element is read in full by DeserializeString and assigned
                        // through the property, so its destination depends on the AutoFormat value
                        // read so far.
                        if (r.Name.Equals("formatString"))
                        {
                            FormatString = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("autoFormat"))
                        {
                            bIsAutoFormat = true;
                        }
						else if (r.Name.Equals("ignoreFiringFilterItemValueChangedEvent"))
						{
							bIsIgnoreFiringFilterItemValueChangedEvent = true;
						}
						else if (r.Name.Equals("interval"))
						{
							bIsInterval = true;
						}
                        else if (r.Name.Equals("dateTimeFormatInfo"))
                        {
                            // The format-info element is extracted and read as a whole. A result
                            // that is not a DateTimeFormatInfo is ignored, and readnext is cleared
                            // so the reader's current node is not skipped.
                            object obj = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            if (obj is DateTimeFormatInfo)
                            {
                                this.DateTimeFormatInfo = (DateTimeFormatInfo)obj; 
                            }
                            readnext = false;
                        }
                        else if (r.Name.Equals("numberFormatInfo"))
                        {
                            // Handled the same way as dateTimeFormatInfo; only a NumberFormatInfo
                            // result is assigned, through the property.
                            object obj = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if (obj is NumberFormatInfo)
                            {
                                this.NumberFormatInfo = (NumberFormatInfo)obj;
                            }
                            readnext = false;
                        }
                        else if (r.Name.Equals("labelColor"))
                        {
                            bIsLabelColor = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (bIsShowDropDownMenuStripElement)
                        {
                            // XmlConvert.ToBoolean accepts lowercase true or false (or 1 or 0),
                            // while Serialize wrote bool.ToString output such as True, hence the
                            // conversion to lowercase.
                            showDropDownMenuStrip = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
						else if (bIsDatePickerVisible)
                        {
                            // The picker flag goes straight into the field, so it does not depend
                            // on the menu type.
                            datePickerShowing= XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
						else if (bIsEditorVisibleElement)
                        {
                            showEditor = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (bIsLabelVisibleElement)
                        {
                            showLabel = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
						else if (bIsContextMenuType)
                        {
                            // Assigned to the field, so the ContextMenuType setter does not run.
                            // The separately stored picker flag and the formatter's date mode are
                            // left as they are.
                            contextMenuType = (FilterBarContextMenuType)Serializer.DeserializeEnumValue(r.Value, typeof(FilterBarContextMenuType));
                        }
                        else if (bIsAutoFormat)
                        {
                            // Goes through the AutoFormat setter, so a value of true moves the
                            // current format fields into the formatter at this point.
                            this.AutoFormat = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
						else if (bIsIgnoreFiringFilterItemValueChangedEvent)
						{
							IgnoreFiringFilterItemValueChangedEvent = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (bIsInterval)
						{
							// XmlConvert.ToInt32 throws on text that is not a valid integer.
							Interval = XmlConvert.ToInt32(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (bIsLabelColor)
                        {
							// DeserializeColorValue turns the element text back into a Color.
							labelColor = Serializer.DeserializeColorValue(r.Value);
                        }
						break;
                    case XmlNodeType.EndElement:
                        // Each end tag clears only its own flag, so Text nodes after the element
                        // closes are not assigned to it.
                        if (bIsShowDropDownMenuStripElement &&
                            r.Name.Equals("showDropDownMenuStrip"))
                        {
                            bIsShowDropDownMenuStripElement = false;
                        }
                        if (bIsDatePickerVisible &&
						   r.Name.Equals("showDateTimePicker"))
                        {
                            bIsDatePickerVisible = false;
                        }
                        else if (bIsEditorVisibleElement &&
                            r.Name.Equals("showEditor"))
                        {
                            bIsEditorVisibleElement = false;
                        }
                        else if (bIsLabelVisibleElement &&
                            r.Name.Equals("showLabel"))
                        {
                            bIsLabelVisibleElement = false;
                        }
						else if (bIsContextMenuType &&
							r.Name.Equals("contextMenuType"))
						{
							bIsContextMenuType =false;
						}
                        else if (bIsAutoFormat &&
                            r.Name.Equals("autoFormat"))
                        {
                            bIsAutoFormat = false;
                        }
						else if (bIsIgnoreFiringFilterItemValueChangedEvent &&
							r.Name.Equals("ignoreFiringFilterItemValueChangedEvent"))
						{
							bIsIgnoreFiringFilterItemValueChangedEvent = false;
						}
						else if (bIsInterval && r.Name.Equals("interval"))
						{
							bIsInterval =false;
						}
						else if (bIsLabelColor && r.Name.Equals("labelColor"))
						{
							bIsLabelColor = false;
						}
                        break;
                }

            }
            // Always returns true; malformed values surface as exceptions from the conversions
            // above.
            return true;
        }
        #region ISerializable Members

        /// <summary>
        /// Populates the serialization data for this cell type.
        /// </summary>
        public void GetObjectData(SerializationInfo info,
            StreamingContext context)
        {
            // The keys mirror the deserializing constructor. The format values are read through
            // the properties, so with AutoFormat on they come from the formatter, and the
            // constructor restores them through the same properties.
            info.AddValue("FilterBarCellType_saveVersion", CURRENT_VERSION);
            info.AddValue("showDropDownMenuStrip", showDropDownMenuStrip);
            // The picker flag is stored under showDateTimePicker, the same key the XML form uses.
            info.AddValue("showDateTimePicker", datePickerShowing);
            info.AddValue("showEditor", showEditor);
            info.AddValue("showLabel", showLabel);

            info.AddValue("contextMenuType", contextMenuType);
            info.AddValue("autoFormat", AutoFormat);
            info.AddValue("formatString", FormatString);
            info.AddValue("dateTimeFormatInfo", DateTimeFormatInfo);
            info.AddValue("numberFormatInfo", NumberFormatInfo);
            info.AddValue("ignoreFiringFilterItemValueChangedEvent", ignoreFiringFilterItemValueChangedEvent);
            info.AddValue("interval", interval);
            info.AddValue("labelColor", labelColor);

        }

        #endregion

        #region IDeserializationCallback Members

        /// <summary>
        /// All state is restored in the deserializing constructor, so nothing runs after
        /// deserialization.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
        }


        #endregion

        #endregion         



        #region Dispose

        /// <summary>
        /// Releases the resources allocated by this cell type.
        /// </summary>
        public void Dispose()
        {
            // The editor's handlers are detached so it no longer calls back into this cell type,
            // and the reference is cleared.
            if (this.filterBar != null)
            {
                this.filterBar.ActiveFilterItemChanged -= FilterBar_ActiveFilterItemChanged;
                this.filterBar.TextChanged -= filterBar_TextChanged;
                this.filterBar = null;
            }

            // Releases any replaced custom images that are still waiting for disposal, then the
            // cached built-in images.
            if (this.oldCustomDatePickerButtonImage != null)
                this.oldCustomDatePickerButtonImage.Dispose();

            if (this.oldCustomDropDownButtonImage != null)
                this.oldCustomDropDownButtonImage.Dispose();

            if (this.oldCustomDropDownButtonImageActive != null)
                this.oldCustomDropDownButtonImageActive.Dispose();

            if (this.dateTimePickerButtonImage != null)
                this.dateTimePickerButtonImage.Dispose();

            if (this.dropDownButtonImage != null)
                this.dropDownButtonImage.Dispose();

            if (this.dropDownButtonImageActive != null)
                this.dropDownButtonImageActive.Dispose();
        }
        #endregion




        #region IReuseEditorControl

        /// <summary>
        /// Determines if the control in question can be used.
        /// </summary>
        ///<param name="control">The control.</param>
        ///<example>
        /// <para>The following code example demonstrates this member.</para>
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using FarPoint.Win;
        /// using FarPoint.Win.Spread;
        /// using  FarPoint.Win.Spread.CellType;
        /// using  FarPoint.Win.Spread.Method;
        /// </code>
        /// <code>[C#]
        /// public bool CustomCellType::IsReusable(System.Windows.Forms.Control control)
        /// {
        ///    return (control is System.Windows.Forms.TextBox);
        /// }
        /// </code>
        /// <code>[VB.NET]
        /// Public Function IsReusable(ByVal control As System.Windows.Forms.Control) As Boolean Implements IReuseEditorControl.IsReusable
        ///   Return TypeOf control Is System.Windows.Forms.TextBox
        /// End Function
        /// </code>
        /// </example>
        public bool IsReusable(Control control)
        {
            // Any FilterBarEditor from the reuse pool is accepted, so one editor instance can
            // serve several filter bar cells; InitializeEditorControl re-applies this cell type's
            // settings each time.
            return control is FilterBarEditor;
        }

        /// <summary>
        /// Gets a reusable editor control for the <see cref="FilterBarCellType"/> class.  
        /// </summary>
        /// <param name="parent">The current cell's parent Spread.SheetView</param>
        /// <param name="appearance">The current cell's appearance.</param>
        /// <param name="zoomFactor">The current zoom factor.</param>
        /// <returns>
        /// When implemented by a class, returns the <see cref="Control"/> that is 
        /// the editor for the current cell from the reusable control pool.
        /// </returns>
        ///<example>
        /// <para>The following code example demonstrates this member.</para>
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using FarPoint.Win;
        /// using FarPoint.Win.Spread;
        /// using  FarPoint.Win.Spread.CellType;
        /// using  FarPoint.Win.Spread.Method;
        /// </code>
        /// <code>[C#]
        /// public System.Windows.Forms.Control CustomCellType::GetEditorControl(System.Windows.Forms.Control parent, Appearance appearance, System.Single zoomFactor)
        /// {
        ///    return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        /// }
        /// </code>
        /// <code>[VB.NET]
        /// Public Function GetEditorControl(ByVal parent As System.Windows.Forms.Control, ByVal appearance As Appearance, ByVal zoomFactor As System.Single) As System.Windows.Forms.Control Implements IReuseEditorControl.GetEditorControl
        ///   Return BaseCellType.GetReusableEditorControl(Me, parent, appearance, zoomFactor)
        /// End Function
        /// </code>
        /// </example>
        public Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Takes the editor from the shared reuse pool. Unlike the overload without a parent,
            // this one does not store the control in filterBar.
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }



        /// <summary>
        /// Displays and updates controls for editing the value of the cell within the <see cref="RalraNo"/> array.
        /// </summary> 
        /// <param name="control">The editor.</param>
        /// <param name="appearance">The current cell's appearance.</param>
        /// <param name="zoomFactor">The current zoom factor.</param>
        /// <example>
        /// <para>The following code example demonstrates this member.</para>
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using FarPoint.Win;
        /// using FarPoint.Win.Spread;
        /// using  FarPoint.Win.Spread.CellType;
        /// using  FarPoint.Win.Spread.Method;
        /// </code>
        /// <code>[C#]
        /// public void CustomCellType::InitializeEditorControl(System.Windows.Forms.Control control, Appearance appearance, System.Single zoomFactor)
        /// {
        ///    ((System.Windows.Forms.TextBox)control).Text = appearance.Font.Name;
        ///    ((System.Windows.Forms.TextBox)control).CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
        ///    control.Font = appearance.Font;
        ///    control.ForeColor = appearance.ForeColor;
        ///    control.BackColor = appearance.BackColor;
        /// }
        /// </code>
        /// <code>[VB.NET]
        /// Public Sub InitializeEditorControl(ByVal control As System.Windows.Forms.Control, ByVal appearance As Appearance, ByVal zoomFactor As System.Single) Implements IReuseEditorControl.InitializeEditorControl
        ///   CType(control, System.Windows.Forms.TextBox).Text = appearance.Font.Name
        ///   CType(control, System.Windows.Forms.TextBox).CharacterCasing = System.Windows.Forms.CharacterCasing.Upper
        ///   control.Font = appearance.Font
        ///   control.ForeColor = appearance.ForeColor
        ///   control.BackColor = appearance.BackColor
        /// End Sub
        /// </code>
        /// </example>
        public void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // Controls of any other type are left untouched.
            if (control is FilterBarEditor)
            {
                FilterBarEditor editor = control as FilterBarEditor;

                // The editor is reset before this cell type's settings are copied in, because the
                // same instance may have served another cell.
                editor.Reset();
                // The formatter is shared by reference, so later format changes made through this
                // cell type while AutoFormat stays on also reach the editor.
                editor.generalFormatter = this.generalFormatter;
                editor.autoFormat = this.autoFormat;
                editor.RightToLeft = RightToLeft.Inherit;
				editor.margin = filterBarMargin;
				editor.showDropDownMenuStrip = this.showDropDownMenuStrip;
				editor.showDateTimePicker = this.datePickerShowing;
				editor.showLabel = this.showLabel;
				editor.contextMenuType = this.contextMenuType;
                editor.labelColor = this.labelColor;
                // A transparent appearance color is not copied; the editor's own default color is
                // restored instead.
                if (appearance.BackColor != Color.Transparent)
                    editor.BackColor = appearance.BackColor;
                else
                    editor.ResetBackColor();
                if (appearance.ForeColor != Color.Transparent)
                    editor.ForeColor = appearance.ForeColor;
                else
                    editor.ResetForeColor();
                editor.height = filterBarHeight;
				editor.RightToLeft = ((appearance.RightToLeft) ? RightToLeft.Yes : RightToLeft.No);

				// The font is scaled only when the horizontal scale dimension differs from 1;
				// otherwise the appearance font is used as is.
				editor.Font = ((appearance.ScaleDimensionX != 1.0f) ? FontScaler.Scale(appearance.Font, appearance.ScaleDimensionX) : appearance.Font);
                // The cast binds to zoomFactor before the multiplication by 2, so zoom 1 gives 18
                // - 2 = 16, zoom 1.5 gives 27 - 2 = 25 and zoom 2 gives 36 - 4 = 32. This matches
                // the deflated button width in PaintCell.
                int width = (int)(filterBarHeight * zoomFactor) - (int)zoomFactor * 2;

                // The image is rebuilt when it is missing or when the zoom differs from the one it
                // was built for. The resource is chosen by width: up to 24 the name ending in 16,
                // up to 48 the one ending in 32, and so on up to 256 for widths above 192. For
                // example, widths 16 and 25 pick the one ending in 16, and 32 picks the one ending
                // in 32.
                if (dropDownButtonImage == null || this.zoomFactor != zoomFactor)
                {
                    // The previous image is disposed before it is replaced, because this object is
                    // its only holder.
                    if (dropDownButtonImage != null)
                        dropDownButtonImage.Dispose();
                    if (width <= 24)
                        dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive16.png", true);
                    else if (width <= 48)
                        dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive32.png", true);
                    else if (width <= 96)
                        dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive64.png", true);
                    else if (width <= 192)
                        dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive128.png", true);
                    else
                        dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive256.png", true);
                }
                // Same rule for the image shown when the filter item is valid.
                if (dropDownButtonImageActive == null || this.zoomFactor != zoomFactor)
                {
                    if (dropDownButtonImageActive != null)
                        dropDownButtonImageActive.Dispose();
                    if (width <= 24)
                        dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive16.png", true);
                    else if (width <= 48)
                        dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive32.png", true);
                    else if (width <= 96)
                        dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive64.png", true);
                    else if (width <= 192)
                        dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive128.png", true);
                    else
                        dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive256.png", true);
                }

                if (dateTimePickerButtonImage == null || this.zoomFactor != zoomFactor)
                {
                    // The bitmap is scaled by width / 16, which gives 1.0 at zoom 1 and 2.0 at
                    // zoom 2.
                    dateTimePickerButtonImage = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", width / 16f);
                }
                // The zoom is recorded only after all three images are refreshed, because each
                // check above compares against the old value.
                this.zoomFactor = zoomFactor;

                // Going through the active getters gives the editor the custom images when they
                // are set, and releases any replaced custom image.
                editor.dateTimePickerButtonImage = activeDatePickerButtonImage;
                editor.dropDownButtonImage = activeDropDownButtonImage;
                editor.dropDownButtonImageActive = activeDropDownButtonImageActive;
                editor.zoomFactor = zoomFactor;

                // Interval and the ignore flag are copied so the editor applies the same settings
                // as this cell type.
                editor.interval = interval;
                editor.ignoreFiringFilterItemValueChangedEvent = ignoreFiringFilterItemValueChangedEvent;
                editor.ActiveFilterItemChanged -= FilterBar_ActiveFilterItemChanged;
                // We need to remove previous event handler, because another cell 
                // might has been assigned this cell type (or a different one)
                // to this editor instance.
                editor.ActiveFilterItemChanged += FilterBar_ActiveFilterItemChanged;
                // Same goes for this event handler.
                editor.TextChanged -= filterBar_TextChanged;
                editor.TextChanged += filterBar_TextChanged;

                // The editor's drop-down selection event is forwarded to this cell type's internal
                // DropDownSelectionChanging event. Removing the handler first prevents a second
                // subscription when the same editor is initialized again.
                editor.DropDownSelectionChanging -= FilterBar_DropDownSelectionChanging;
                editor.DropDownSelectionChanging += FilterBar_DropDownSelectionChanging;

                // An appearance TouchDropDownScale of zero is treated as unset and replaced by 1.
                if (appearance.TouchDropDownScale == 0)
                    editor.TouchDropDownScale = 1.0F;
                else
                    editor.TouchDropDownScale = appearance.TouchDropDownScale;
            }
        }

        private void filterBar_TextChanged(object sender, EventArgs e)
        {
            // Every text change in the editor is reported as an editor value change through the
            // base class.
            this.FireEditorValueChanged(e);
        }

        private void FilterBar_ActiveFilterItemChanged(object sender, EventArgs e)
        {
            // Raised on each change of the editor's active item unless the ignore flag is set. In
            // that case StopEditing raises FilterItemValueChanged once when editing ends.
            if (!this.ignoreFiringFilterItemValueChangedEvent && (FilterItemValueChanged != null))
                FilterItemValueChanged(this, EventArgs.Empty);
        }

        #endregion

        #region IEditor


        /// <summary>
        /// Gets the editor for the current cell type.
        /// </summary>
        /// <param name="appearance">The current cell's appearance.</param>
        /// <param name="zoomFactor">The current zoom factor.</param>
        /// <returns>The <see cref="Control"/> that is the editor for the current cell.</returns>
        /// <for>CurrencyCellType</for>
        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/method[@name="GetEditorControl"]/*'/>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // One editor is created per cell type instance and initialized again on every call, so
            // the current appearance and zoom are applied each time editing starts.
            if (this.filterBar == null)
				this.filterBar = new FilterBarEditor();

            InitializeEditorControl(this.filterBar, appearance, zoomFactor);

            return this.filterBar;
        }

        /// <summary>
        /// Gets the value that the cell is editing.
        /// </summary>
        /// <returns>Returns an <see cref="Object"/> of the current editor value.</returns>
        /// <include file='FarPoint.Win.Spread_CellType_BaseCellType/doc/GetEditorValue.xml' path='FarPoint.Win.Spread_CellType_BaseCellType/class[@name="BaseCellType"]/method[@name="GetEditorValue"]/*'/>
        public override object GetEditorValue()
        {
            // A missing or disposed editor yields null. Otherwise the active item is cloned when
            // it supports ICloneable, so later edits in the editor do not change the value already
            // handed to the grid.
            if ((this.filterBar != null) && !this.filterBar.IsDisposed)
            {
                IFilterItem filterItem = this.filterBar.ActiveFilterItem;

                if ((filterItem != null) && (filterItem is ICloneable))
                    return (filterItem as ICloneable).Clone() as IFilterItem;

                return filterItem;
            }
			return null;
        }

        /// <summary>
        /// Sets the editing value of the cell.
        /// </summary>
        /// <param name="value">The value of the cell.</param>
        /// <include file='FarPoint.Win.Spread_CellType_BaseCellType/doc/SetEditorValue.xml' path='FarPoint.Win.Spread_CellType_BaseCellType/class[@name="BaseCellType"]/method[@name="SetEditorValue"]/*'/>
        public override void SetEditorValue(object value)
        {
            // Any value that is not a filter item becomes null, which clears the editor's active
            // item. A cloneable item is cloned, so the editor works on its own copy and not on the
            // caller's instance.
            IFilterItem filterItem = value as IFilterItem;
            if((filterItem != null) && (filterItem is ICloneable))
                filterItem = (filterItem as ICloneable).Clone() as IFilterItem;

            if ((this.filterBar != null) && !this.filterBar.IsDisposed)
            {
                this.filterBar.ActiveFilterItem = filterItem;

                // When change events are deferred to StopEditing, the editor's status flag is set
                // from the validity of the newly assigned item.
                if(ignoreFiringFilterItemValueChangedEvent)
                    this.filterBar.filterItemValueChangedStatus = this.filterBar.IsValidFilterItem(filterItem);
            }
        }

        /// <summary>
        /// Use this method if you want to paint something in cell
        /// when it is high light or in normal state.
        /// </summary>
        /// <param name="g">A Graphics object</param>
        /// <param name="r">A rectangle specifying the whole cell</param>
        /// <param name="appearance">Appearance Information</param>
        /// <param name="value">The cell value that has been formatted</param>
        /// <param name="isSelected">True if the cell is selected</param>
        /// <param name="isLocked">True of the cell is locked</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public override void PaintCell(Graphics g, Rectangle r, 
            Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The graphics state is saved and the clip narrowed to the cell so nothing drawn below
            // spills outside it; Restore at the end undoes both.
            GraphicsState state = g.Save();
            g.SetClip(r, CombineMode.Intersect);
			object original = value;
			// Wrapper values are unwrapped for the label and value display, while original keeps
			// the wrapper for the validity check that picks the button image.
			if (value is FilterItemWrapper) value = ((FilterItemWrapper)value).inner;

            Brush brush = null;
            Color bkColor;
            Color foreColor;
            BaseCellType.ResolveCellColors(appearance, isSelected, isLocked, value, out bkColor, out foreColor);

            // Empty resolved colors fall back to the window system colors, so the background fill
            // below always runs.
            if (bkColor == Color.Empty)
                bkColor = SystemColors.Window;
            if (foreColor == Color.Empty)
                foreColor = SystemColors.WindowText;

            if (bkColor != Color.Empty)
            {
                brush = new SolidBrush(bkColor);
                g.FillRectangle(brush, r);
                brush.Dispose();
            }

            // Padding is applied after the background fill, so the padding area is painted with
            // the cell color but holds no content.
            r = BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor);

            if (r != Rectangle.Empty)
            {
                // The zoomed button size, for example 18 at zoom 1 and 36 at zoom 2.
                int buttonWidth = (int)(filterBarHeight * zoomFactor);

                if (showDropDownMenuStrip)
                {
                    // The square button is centered vertically when the cell is taller than it. It
                    // sits at the right edge, or at the left edge for right-to-left, and r shrinks
                    // by the button width. For example, with r = (0,0,100,30) at zoom 1 the button
                    // is (82,6,18,18) and r becomes (0,0,82,30).
                    Rectangle buttonRectangle = new Rectangle(r.X, (r.Height > buttonWidth) ? r.Y + (r.Height - buttonWidth) / 2 : r.Y, buttonWidth, buttonWidth);
                    if (!appearance.RightToLeft)
                        buttonRectangle.X += r.Width - buttonRectangle.Width;
                    r.Width -= buttonRectangle.Width;
                    if (appearance.RightToLeft)
                        r.X += buttonRectangle.Width;

                    // Deflating by the integer part of the zoom turns (82,6,18,18) into
                    // (83,7,16,16). That width of 16 equals the width InitializeEditorControl
                    // computes, so both paths pick the same image size.
                    buttonRectangle.Inflate(-(int)zoomFactor, -(int)zoomFactor);

                    // The same cached image fields are shared with InitializeEditorControl. They
                    // are rebuilt only when missing or when the zoom has changed since they were
                    // last built.
                    if (zoomFactor != this.zoomFactor || dropDownButtonImage == null)
                    {
                        if (dropDownButtonImage != null)
                            dropDownButtonImage.Dispose();
                        if (buttonRectangle.Width <= 24)
                            dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive16.png", true);
                        else if (buttonRectangle.Width <= 48)
                            dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive32.png", true);
                        else if (buttonRectangle.Width <= 96)
                            dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive64.png", true);
                        else if (buttonRectangle.Width <= 192)
                            dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive128.png", true);
                        else
                            dropDownButtonImage = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterInactive256.png", true);
                    }
                    // Same rule for the active image, chosen from the same deflated button width.
                    if (zoomFactor != this.zoomFactor || dropDownButtonImageActive == null)
                    {
                        if (dropDownButtonImageActive != null)
                            dropDownButtonImageActive.Dispose();
                        if (buttonRectangle.Width <= 24)
                            dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive16.png", true);
                        else if (buttonRectangle.Width <= 48)
                            dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive32.png", true);
                        else if (buttonRectangle.Width <= 96)
                            dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive64.png", true);
                        else if (buttonRectangle.Width <= 192)
                            dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive128.png", true);
                        else
                            dropDownButtonImageActive = global::NativeMethods.ImageResources.GetImage("SpreadResources.EnhancedFilter.FilterActive256.png", true);
                    }

                    // Grayscale copies are made for each paint and disposed after drawing; the
                    // cached images themselves stay in color.
                    Image dropDownButtonImageGrayscaleActive = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(activeDropDownButtonImageActive) : activeDropDownButtonImageActive;
                    Image dropDownButtonImageGrayscale = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(activeDropDownButtonImage) : activeDropDownButtonImage;

                    // original is checked so that a wrapper counts through its own emptiness test.
                    // The active image is drawn for a valid item and the inactive one otherwise.
                    if (IsValidFilterItem(original as IFilterItem))
                        g.DrawImage(dropDownButtonImageGrayscaleActive, buttonRectangle);
                    else
                        g.DrawImage(dropDownButtonImageGrayscale, buttonRectangle);

                    // The images are disposed only when grayscale copies were made; otherwise
                    // these variables hold the cached images, which must survive.
                    if (appearance.IsGrayscale)
                    {
                        if (dropDownButtonImageGrayscaleActive != null)
                            dropDownButtonImageGrayscaleActive.Dispose();
                        if (dropDownButtonImageGrayscale != null)
                            dropDownButtonImageGrayscale.Dispose();
                    }
                }

                // The label and value are drawn only if width remains after the filter button.
                if (r.Width > 0)
                {
                    // Label priority: a list item's Label, then any other filter item's
                    // DisplayName, then the localized no-filter text for null, then the formula
                    // text for a calculation error, and otherwise the value's ToString.
                    string label = (value is IListFilterItem) ?
                        (value as IListFilterItem).Label
                        :
                        ((value is IFilterItem) ?
                        (value as IFilterItem).DisplayName
                        :
                        ((value == null) ?
                             LocalizedStrings.GetString("FilterBar.NoFilter")
                             :
                             ((value is CalcError) ?
                             FormulaEngine.UnparseError((CalcError)value) : value.ToString())));

                    // Only list items carry an object value; for every other value the value box
                    // is not drawn.
                    object actualValue = (value is IListFilterItem) ?
                        (value as IListFilterItem).ObjectValue
                        :
                        null;

                    // The value box with its text-box frame is drawn only when ShowEditor is on
                    // and an object value exists. Without ShowEditor a non-null value is still
                    // drawn, but without the frame.
                    bool showActualValue = (this.showEditor && (actualValue != null));

                    Font font = (appearance.Font == null) ? EditBaseCellType.DefaultFont : appearance.Font;

                    // A zoomed font is a new object, so it is disposed at the end; the unzoomed
                    // font belongs to the appearance or to EditBaseCellType and is left alone.
                    if (zoomFactor != 1.0f)
                        font = FontScaler.Scale(font, zoomFactor);

                    StringFormat labelFormat = new StringFormat();
                    labelFormat.FormatFlags |= StringFormatFlags.NoWrap;
                    DrawTextArgs labelArgs = new DrawTextArgs(g, label, font, Color.Empty, r);
                    // With the label hidden its size is empty, so the value box can claim the
                    // whole remaining width.
                    Size labelSize = (this.showLabel) ? Size.Ceiling(TextHelper.Measure(labelArgs)) : Size.Empty;

                    // labelArgs is reused to measure the formatted object value.
                    labelArgs.Text = generalFormatter.FormatValue(actualValue);
                    // An Icon is measured by its own size and a Color by a fixed 50 by 14 box; any
                    // other value is measured as formatted text.
                    Size actualValueSize = actualValue is Icon ? ((Icon)actualValue).Size :
                                           actualValue is Color ? new Size(50, 14) :
                                           actualValue != null ? Size.Ceiling(TextHelper.Measure(labelArgs)) : Size.Empty;

                    // The value box is at least 20 zoomed pixels wide, for example 40 at zoom 2,
                    // even for short or empty text.
                    actualValueSize.Width = Math.Max(actualValueSize.Width, (int)(20 * zoomFactor));

                    if (labelFormat != null)
                    {
                        labelFormat.Dispose();
                        labelFormat = null;
                    }

                    if (showActualValue)
                    {
                        // The date picker button is carved from the same edge as the filter
                        // button, next to it. It is drawn only for an editable list value while
                        // the picker flag is set.
                        if (this.datePickerShowing && (value is IListFilterItem) && ((IListFilterItem)value).IsObjectValueEditable)
                        {
                            Rectangle buttonRectangle = new Rectangle(r.X, (r.Height > buttonWidth) ? r.Y + (r.Height - buttonWidth) / 2 : r.Y, buttonWidth, buttonWidth);

                            if (!appearance.RightToLeft)
                                buttonRectangle.X += r.Width - buttonRectangle.Width;

                            r.Width -= buttonRectangle.Width;

                            if (appearance.RightToLeft)
                                r.X += buttonRectangle.Width;

                            buttonRectangle.Inflate(-(int)zoomFactor, -(int)zoomFactor);

                            // The picker bitmap is rebuilt here at width / 16 scale when it is
                            // missing or the zoom has changed, and the old one is disposed first.
                            if (zoomFactor != this.zoomFactor || dateTimePickerButtonImage == null)
                            {
                                if (dateTimePickerButtonImage != null)
                                    dateTimePickerButtonImage.Dispose();
                                dateTimePickerButtonImage = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.DateTimePicker.png", buttonRectangle.Width / 16f);
                            }

                            // The active getter lets a custom picker image replace the built-in
                            // one.
                            g.DrawImage(activeDatePickerButtonImage, buttonRectangle);
                        }

                        if (r.Width > 0)
                        {
                            // If label + value + extra button (for color, custom and icon items) +
                            // 2*zoom + 2 fits in r, the box takes all the width left after the
                            // label; otherwise it takes only its needed width. For example, with r
                            // width 200, label 60, value 40, no extra button and zoom 1: 60 + 40 +
                            // 2 + 2 = 104 < 200, so the width is 140.
                            int actualValueWidth = (labelSize.Width + actualValueSize.Width + ((value is ColorFilterItem || value is CustomFilterItem || value is IconFilterItem) ? buttonWidth : 0) + (int)(zoomFactor * 2) + 2) <
                                     r.Width ? r.Width - labelSize.Width
                                     : actualValueSize.Width + ((value is ColorFilterItem || value is CustomFilterItem || value is IconFilterItem) ? buttonWidth : 0) + (int)(zoomFactor * 2) + 2;
                            Rectangle actualValueRectangle = new Rectangle(r.X, r.Y, actualValueWidth, r.Height);

                            if (!appearance.RightToLeft)
                                actualValueRectangle.X += r.Width - actualValueRectangle.Width;

                            // Intersecting keeps the box inside r when its needed width is larger,
                            // so r.Width below cannot go negative.
                            actualValueRectangle.Intersect(r);

                            // The label keeps whatever width the box leaves, on the opposite side
                            // from the buttons.
                            r.Width -= actualValueRectangle.Width;

                            if (appearance.RightToLeft)
                                r.X += actualValueRectangle.Width;

                            actualValueRectangle.Inflate(-(int)zoomFactor, -(int)zoomFactor);

                            if (actualValueRectangle != Rectangle.Empty)
                            {
                                // A visual-style text box frame is used when visual styles are
                                // supported; otherwise a window fill and a border are drawn.
                                if (TextBoxRenderer.IsSupported)
                                    TextBoxRenderer.DrawTextBox(g, actualValueRectangle, TextBoxState.Normal);
                                else
                                {
                                    g.FillRectangle(SystemBrushes.Window, actualValueRectangle);
                                    ControlPaint.DrawVisualStyleBorder(g, actualValueRectangle);
                                }
                                // The frame's one-pixel edge is excluded before the content is
                                // drawn.
                                actualValueRectangle.Inflate(-1, -1);

                                // A color value is shown as a swatch filling the box, and no text
                                // is drawn for it.
                                if (actualValue is Color)
                                {
                                    brush = new SolidBrush((Color)actualValue);
                                    g.FillRectangle(brush, actualValueRectangle);
                                    brush.Dispose();
                                }
                                // Color, custom and icon items get a combo drop-down arrow inside
                                // the box, buttonWidth minus 2*zoom wide, on the same side as the
                                // other buttons.
                                if (value is ColorFilterItem || value is CustomFilterItem || value is IconFilterItem)
                                {
                                    Rectangle buttonRectangle = new Rectangle(actualValueRectangle.X, actualValueRectangle.Y, (buttonWidth - ((int)(zoomFactor * 2))), actualValueRectangle.Height);
                                    
                                    if (!appearance.RightToLeft)
                                        buttonRectangle.X += actualValueRectangle.Width - buttonRectangle.Width;

                                    buttonRectangle.Intersect(actualValueRectangle);

                                    actualValueRectangle.Width -= buttonRectangle.Width;

                                    if (appearance.RightToLeft)
                                        actualValueRectangle.X += buttonRectangle.Width;

                                    buttonRectangle.Inflate(-1, -1);

                                    if(ComboBoxRenderer.IsSupported)
                                        ComboBoxRenderer.DrawDropDownButton(g, buttonRectangle, ComboBoxState.Normal);
                                    else
                                        ControlPaint.DrawComboButton(g, buttonRectangle, ButtonState.Normal);
                                }
                                // Text or an icon is drawn only if width remains after the arrow,
                                // and never over a color swatch.
                                if ((actualValueRectangle.Width > 0) && !(actualValue is Color))
                                {
                                    if (actualValue is Icon)
                                    {
                                        Icon icon = actualValue as Icon;
                                        // The icon is centered at its own size when the box is
                                        // larger, and is not scaled.
                                        if (actualValueRectangle.Width > icon.Size.Width)
                                        {
                                            actualValueRectangle.X += (actualValueRectangle.Width - icon.Size.Width) / 2;
                                            actualValueRectangle.Width = icon.Size.Width;
                                        }
                                        if (actualValueRectangle.Height > icon.Size.Height)
                                        {
                                            actualValueRectangle.Y += (actualValueRectangle.Height - icon.Size.Height) / 2;
                                            actualValueRectangle.Height = icon.Size.Height;
                                        }
                                        g.DrawIcon(icon, actualValueRectangle);
                                    }
                                    else if (actualValue != null)
                                    {
                                        // Strings are drawn as they are; other values go through
                                        // the shared formatter, with an ellipsis when they do not
                                        // fit.
                                        labelArgs = new DrawTextArgs(g, (actualValue is string) ? (string)actualValue : generalFormatter.FormatValue(actualValue), font, foreColor, actualValueRectangle)
                                        {
                                            VerticalAlignment = GrapeCity.Win.Elements.Core.VerticalAlignment.Center,
                                            StringTrimming = StringTrimming.EllipsisCharacter,
                                            DrawRectHeight = actualValueRectangle.Height,
                                            RightToLeft = appearance.RightToLeft
                                        };
                                        TextHelper.Draw(labelArgs);
                                    }
                                }
                            }
                        }
                    }
                    else if (actualValue != null)
                    {
                        // Without the value box frame only 5 pixels of slack are allowed, and the
                        // text is centered horizontally. For example, r width 200, label 60 and
                        // value 40 give 105 < 200, so the width is 140.
                        int actualValueWidth = (labelSize.Width + actualValueSize.Width + 5) <
                                     r.Width ? r.Width - labelSize.Width
                                     : actualValueSize.Width + 5;
                        Rectangle actualValueRectangle = new Rectangle(r.X, r.Y, actualValueWidth, r.Height );

                        if (!appearance.RightToLeft)
                            actualValueRectangle.X += r.Width - actualValueRectangle.Width;

                        actualValueRectangle.Intersect(r);

                        r.Width -= actualValueRectangle.Width;

                        if (appearance.RightToLeft)
                            r.X += actualValueRectangle.Width;

                        actualValueRectangle.Inflate(-(int)zoomFactor, -(int)zoomFactor);

                        // A color is shown as a swatch over the whole deflated area.
                        if (actualValue is Color)
                        {
                            brush = new SolidBrush((Color)actualValue);
                            g.FillRectangle(brush, actualValueRectangle);
                            brush.Dispose();
                        }
                        else if (actualValue is Icon)
                        {
                            // Icons are centered at their own size, as in the framed path.
                            Icon icon = actualValue as Icon;
                            if (actualValueRectangle.Width > icon.Size.Width)
                            {
                                actualValueRectangle.X += (actualValueRectangle.Width - icon.Size.Width) / 2;
                                actualValueRectangle.Width = icon.Size.Width;
                            }
                            if (actualValueRectangle.Height > icon.Size.Height)
                            {
                                actualValueRectangle.Y += (actualValueRectangle.Height - icon.Size.Height) / 2;
                                actualValueRectangle.Height = icon.Size.Height;
                            }
                            g.DrawIcon(icon, actualValueRectangle);
                        }
                        else if (actualValue != null)
                        {
                            // Unlike the framed path, the text here is centered horizontally and
                            // uses the height of r.
                            labelArgs = new DrawTextArgs(g, (actualValue is string) ? (string)actualValue : generalFormatter.FormatValue(actualValue), font, foreColor, actualValueRectangle)
                            {
                                HorizontalAlignment = GrapeCity.Win.Elements.Core.HorizontalAlignment.Center,
                                VerticalAlignment = GrapeCity.Win.Elements.Core.VerticalAlignment.Center,
                                StringTrimming = StringTrimming.EllipsisCharacter,
                                DrawRectHeight = r.Height,
                                RightToLeft = appearance.RightToLeft
                            };
                            TextHelper.Draw(labelArgs);
                        }
                    }


                    // The label is drawn in whatever remains of r, shrunk vertically by the
                    // integer zoom.
                    if (r.Width > 0 && this.showLabel)
                    {
                        r.Inflate(0, -(int)zoomFactor);
                        // Grayscale appearances convert the label color as well, to match the
                        // grayscale button images.
                        Color color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.labelColor) : this.labelColor;
                        labelArgs = new DrawTextArgs(g, label, font, color, r)
                        {
                            VerticalAlignment = GrapeCity.Win.Elements.Core.VerticalAlignment.Center,
                            StringTrimming = StringTrimming.EllipsisCharacter,
                            DrawRectHeight = r.Height,
                            RightToLeft = appearance.RightToLeft
                        };

                        TextHelper.Draw(labelArgs);
                    }

                    // Only the zoom-scaled font was created in this method, so only that font is
                    // disposed.
                    if (zoomFactor != 1.0f)
                    {
                        font.Dispose();
                        font = null;
                    }
                }
            }

            g.Restore(state);
            // The zoom is stored after painting, so the next call rebuilds the images only if the
            // zoom changes again.
            this.zoomFactor = zoomFactor;
            return;
        }

        /// <summary>
        /// Use this method if you when cell sizing (either calculate AutoSize or just rezizing a cell with mouse drag).
        /// </summary>
        /// <param name="g">A Graphics object</param>
        /// <param name="size">Current cell size</param>
        /// <param name="appearance">Appearance Information</param>
        /// <param name="value">The cell value that has been formatted</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <returns>It should return a Size</returns>
        /// <include file='FarPoint.Win.Spread_CellType_BaseCellType/doc/GetPreferredSize.xml' path='FarPoint.Win.Spread_CellType_BaseCellType/class[@name="BaseCellType"]/method[@name="GetPreferredSize"]/*'/>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Returns an empty size for every value, so this cell type contributes no preferred
            // extent when cells are sized.
            return Size.Empty;
        }

        #endregion

        #region ICellType Members

        /// <summary>
        /// Gets a string that represents the value of the specified value object.
        /// </summary>
        /// <param name="obj">The cell format.</param>
        /// <returns>A string representing the specified value object.</returns>
        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/method[@name="Format"]/*'/>
        public override string Format(object obj)
        {
            // Only filter items have a text form; any other value, including null, formats as an
            // empty string.
            return ((obj is IFilterItem) ? (obj as IFilterItem).DisplayName : String.Empty);
        }

        /// <summary>
        /// Parses the passed string and returns an object.
        /// </summary>
        /// <param name="s">The string to be parsed.</param>
        /// <returns>An object of the specified string.</returns>
        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/method[@name="Parse"]/*'/>
        public override object Parse(string s)
        {
            // Returns null for every string, so typed text is never turned into a filter item.
            return null;
        }

        /// <summary>
        /// Determines whether a value can be assigned to the cell type.
        /// </summary>
        /// <param name="value">The cell value.</param>
        /// <returns>
        /// <b>True</b> if the specified value is valid; otherwise, <b>false</b>.
        /// </returns>
        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/method[@name="IsValid"]/*'/>
        public override bool IsValid(object value)
        {
            // Null counts as valid because it means no filter, matching the no-filter label that
            // PaintCell draws.
            return ((value == null) || (value is IFilterItem));
        }
        #endregion

        #region EventHandling

        /// <summary>
        /// Raises the EditorValueChanged event.
        /// </summary>
        /// <param name="e">Additional event data.</param>
        /// <include file='doc/StringCellType.xml' path='/StringCellType/FireEditorValueChanged/*'/>
        protected override void FireEditorValueChanged(EventArgs e)
        {
            // Also reached through filterBar_TextChanged for every text change in the editor.
            base.FireEditorValueChanged(e);
        }
        /// <summary>
        /// Stops cell editing.
        /// </summary>
        ///<example>
        /// <para>The following code example demonstrates this member.</para>
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using FarPoint.Win;
        /// using FarPoint.Win.Spread;
        /// using  FarPoint.Win.Spread.CellType;
        /// using  FarPoint.Win.Spread.Method;
        /// </code>
        /// <code>[C#]
        /// public bool CustomCellType::StopEditing()
        /// {
        ///    object obj = this.GetEditorValue(); //Get the value of the editor
        ///    if(ValidInput(obj))
        ///    {
        ///       this.FireEditingStopped();
        ///       return true;
        ///    }
        ///    else
        ///       return false;
        /// }
        /// </code>
        /// <code>[VB.NET]
        /// Function CustomCellType::StopEditing() Implements IEditor.StopEditing
        ///   Dim obj As Object = Me.GetEditorValue() 'Get the value of the editor
        ///   If ValidInput(obj) Then
        ///       Me.FireEditingStopped()
        ///       Return True
        ///   Else
        ///       Return False
        ///   End If
        /// End Function
        /// </code>
        /// </example>
        public override bool StopEditing()
        {
            // Open drop-downs are closed before the value is read and the events are raised.
            if (this.filterBar != null)
                this.filterBar.CloseAllDropDown();

            // With deferred notification, FilterItemValueChanged is raised once for the whole
            // edit, before EditingStopped.
            if (this.ignoreFiringFilterItemValueChangedEvent && (FilterItemValueChanged != null))
                FilterItemValueChanged(this, EventArgs.Empty);

            // The editor reference is dropped after EditingStopped, so handlers of that event can
            // still see the editor through this cell type.
            FireEditingStopped();

            //releasing editor
            if (this.filterBar != null)
                this.filterBar = null;

            // Always accepts the edit; no value is rejected here.
            return true;
        }
        /// <summary>
        /// Cancels cell editing.
        /// </summary>
        ///<example>
        /// <para>The following code example demonstrates this member.</para>
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using FarPoint.Win;
        /// using FarPoint.Win.Spread;
        /// using  FarPoint.Win.Spread.CellType;
        /// using  FarPoint.Win.Spread.Method;
        /// </code>
        /// <code>[C#]
        /// public void CustomCellType::CancelEditing()
        /// {
        ///    this.FireEditingCanceled(); //Fires IEditor.EditingCanceled Event
        /// }
        /// </code>
        /// <code>[VB.NET]
        /// Sub CustomCellType::CancelEditing() Implements IEditor.CancelEditing
        ///   Me.FireEditingCanceled() 'Fires IEditor.EditingCanceled Event
        /// End Sub
        /// </code>
        /// </example>
        public override void CancelEditing()
        {
            // Only the current drop-down is cancelled, and no FilterItemValueChanged is raised
            // when editing is cancelled.
            if (this.filterBar != null)
                this.filterBar.CancelCurrentDropDown();

            // The editor reference is released after EditingCanceled, as in StopEditing.
            FireEditingCanceled();

            //releasing editor
            if (this.filterBar != null)
                this.filterBar = null;
        }
        #endregion EventHandling
        /// <summary>
        /// Copied onto the editor in InitializeEditorControl and saved in both serialization forms;
        /// this class applies no range check.
        /// </summary>
        private int interval = 0;
		/// <summary>
		/// When true, the per-change FilterItemValueChanged is suppressed and raised once in
		/// StopEditing instead.
		/// </summary>
		private bool ignoreFiringFilterItemValueChangedEvent = false;

        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/property[@name="Interval"]/*'/>
        [FpDescription("FilterBarCellType.Interval"), DefaultValue(0)]
        public int Interval
        {
            get
            {
                return interval;
            }
            set
            {
                // Stored without any check; editors that are already initialized keep the old
                // value until they are initialized again.
                interval = value;
            }
        }

        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/property[@name="IgnoreFiringFilterItemValueChangedEvent"]/*'/>
        [FpDescription("FilterBarCellType.IgnoreFiringFilterItemValueChangedEvent"), DefaultValue(false)]
        public bool IgnoreFiringFilterItemValueChangedEvent
        {
            get
            {
                return ignoreFiringFilterItemValueChangedEvent;
            }
            set
            {
                // Takes effect at once for FilterBar_ActiveFilterItemChanged and StopEditing, and
                // reaches editors at their next initialization.
                ignoreFiringFilterItemValueChangedEvent = value;
            }
        }

        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/event[@name="FilterItemValueChanged"]/*'/>
        public event EventHandler FilterItemValueChanged;

        /// <include file='doc/FilterBarCellType.xml' path='FilterBarCellType/class[@name="FilterBarCellType"]/method[@name="IsValidFilterItem"]/*'/>
        public virtual bool IsValidFilterItem(IFilterItem filterItem)
        {
            // While an editor exists, the check is delegated to it. Otherwise a custom item needs
            // a non-empty value on each condition it has, a wrapper must not be empty, and any
            // other non-null item is valid. For example, a custom item whose first condition value
            // is an empty string fails, while one with both conditions null passes.
            if (this.filterBar != null)
                return this.filterBar.IsValidFilterItem(filterItem);

            if (filterItem is CustomFilterItem)
            {
                // Validate editable comboboxes.
                CustomFilterItem customFilterItem = filterItem as CustomFilterItem;
                if (customFilterItem.FirstCondition != null)
                {
                    if ((customFilterItem.FirstCondition.Value == null) || (customFilterItem.FirstCondition.Value.ToString().Length == 0))
                        return false;
                }
                if (customFilterItem.SecondCondition != null)
                {
                    if ((customFilterItem.SecondCondition.Value == null) || (customFilterItem.SecondCondition.Value.ToString().Length == 0))
                        return false;
                }
            }
            else if (filterItem is FilterItemWrapper)
            {
                return !((FilterItemWrapper)filterItem).IsEmpty;
            }

            return (filterItem != null);
        }

        /// <summary>
        /// Internal relay of the editor's drop-down selection-changing event, subscribed to the
        /// editor in InitializeEditorControl.
        /// </summary>
        internal event FilterBarDropDownSelectionChangingEventHandler DropDownSelectionChanging;
        private void FilterBar_DropDownSelectionChanging(object sender, FilterBarDropDownSelectionChangingEventArgs e)
        {
            // The editor is passed on as the sender, so listeners see the control that raised the
            // event and not this cell type.
            if (this.DropDownSelectionChanging != null)
                this.DropDownSelectionChanging(sender, e);
        }
    }
}
