using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using FarPoint.Win;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Design;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Printing;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>Represents a color picker cell.</summary>
    [Serializable, Description("Represents a color picker cell.")]
    public class ColorPickerCellType : BaseCellType, ICommonDialogSupport, IReuseEditorControl, ISerializable, ICellRenderer
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ColorPickerCellType()
        {

        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="from"></param>
        public ColorPickerCellType(ColorPickerCellType from)
        {
            // customColors is an array, and this copies the reference, so both cell types share
            // one array until either one assigns a new one. _picker is not copied, so the copy makes
            // its own editor on first use.
            fullOpen = from.fullOpen;
            anyColor = from.anyColor;
            solidColorOnly = from.solidColorOnly;
            allowFullOpen = from.allowFullOpen;
            customColors = from.customColors;
            style = from.style;
            unknownText = from.unknownText;
            utStyle = from.utStyle;
            caption = from.caption;
            dropDown = from.dropDown;
            boxWidth = from.boxWidth;
        }

        /// <summary>
        /// Serialization Constructor
        /// </summary>
        /// <param name="info">The SerializationInfo that contains the data.</param>
        /// <param name="context">The streaming context.</param>
        protected ColorPickerCellType(SerializationInfo info, StreamingContext context)
        {
            // The version is read but not used yet; it lets a later format branch on it. The key
            // names must match GetObjectData exactly, including "textStyle" for utStyle.
            int saveVersion = info.GetInt32("ColorPickerCellType_saveVersion");
            fullOpen = info.GetBoolean("fullOpen");
            anyColor = info.GetBoolean("anyColor");
            solidColorOnly = info.GetBoolean("solidColorOnly");
            allowFullOpen = info.GetBoolean("allowFullOpen");
            // May be null when the source had no custom colors; the field is null by default.
            customColors = (int[])info.GetValue("customColors", typeof(int[]));
            style = (ColorPickerStyle)info.GetValue("style", typeof(ColorPickerStyle));
            unknownText = info.GetString("unknownText");
            utStyle = (UnknownTextStyle)info.GetValue("textStyle", typeof(UnknownTextStyle));
            caption = info.GetString("caption");
            dropDown = info.GetBoolean("dropDown");
            boxWidth = info.GetInt32("boxWidth");
        }

        #endregion

        #region ICellType Members

        /// <summary>
        /// Renders the cell to a bitmap and places it as a PNG in the print output. It returns true
        /// even when no bitmap came back, so the cell counts as drawn either way.
        /// </summary>
        bool ICellRenderer.Draw(PrintingContext context, ref CfExecutedResult cfResult, object value, GrapeCity.Drawing.Rectangle bounds)
        {
            var bitmap = RenderCellImage(context, ref cfResult, value, bounds);
            if (bitmap != null)
            {
                BaseCellType.DrawPngImage(bitmap, context, bounds);
            }
            return true;
        }

        #endregion

        #region ISerializable Members

        /// <summary>Performs serialization for the cell type. Used typically for the clipboard commands or for undo support.</summary>
        /// <remarks>The GetObjectData method gets data from the cell type and puts it into the SerializationInfo so 
        /// it can be serialized.</remarks>
        /// <param name="info">The SerializationInfo that contains the data.</param>
        /// <param name="context">The streaming context.</param>
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellType" />
        /// <seealso cref="FarPoint.Win.Spread.CellType.BaseCellTypeStates" />
        /// <seealso cref="System.Runtime.Serialization.ISerializable"/>
        [SecurityPermission(SecurityAction.Demand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes SAVE_VERSION's value, 0. The serialization constructor reads the same keys,
            // so a renamed key here must be renamed there too.
            info.AddValue("ColorPickerCellType_saveVersion", 0);
            info.AddValue("fullOpen", fullOpen);
            info.AddValue("anyColor", anyColor);
            info.AddValue("solidColorOnly", solidColorOnly);
            info.AddValue("allowFullOpen", allowFullOpen);
            info.AddValue("customColors", customColors);
            info.AddValue("style", style);
            info.AddValue("unknownText", unknownText);
            // The key is "textStyle", not "UnknownTextStyle"; the serialization constructor reads
            // this same name.
            info.AddValue("textStyle", utStyle);
            info.AddValue("caption", caption);
            info.AddValue("dropDown", dropDown);
            info.AddValue("boxWidth", boxWidth);
        }

        /// <summary>Performs serialization for the cell type.</summary>
        /// <remarks></remarks>
        /// <param name="w">The serialization information writer</param>
        /// <returns>Whether or not the serialize operation succeeded</returns>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Booleans and the int are written with the invariant culture so files read the same
            // on any locale. Deserialize lowercases booleans before XmlConvert.ToBoolean, which
            // accepts only "true"/"false"/"1"/"0".
            w.WriteElementString("FullOpen", fullOpen.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("AnyColor", anyColor.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SolidColorOnly", solidColorOnly.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("AllowFullOpen", allowFullOpen.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.style, "Style", w);
            Serializer.SerializeEnum(utStyle, "UnknownTextStyle", w);
            w.WriteElementString("UnknownText", unknownText);
            // customColors may be null here; how Serializer.SerializeIntArray writes that case is
            // outside this class.
            Serializer.SerializeIntArray(customColors, "CustomColors", w);
            w.WriteElementString("Caption", caption);
            w.WriteElementString("DropDown", dropDown.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("BoxWidth", boxWidth.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>Performs deserialization for the cell type.</summary>
        /// <remarks></remarks>
        /// <param name="r">The serialization information reader</param>
        /// <returns>Whether or not the de-serialize operation succeeded</returns>
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Each flag marks the element whose text node comes next; the Text case below uses it
            // to pick which property to assign.
            bool fullOpenFlag = false;
            bool solidColorOnlyFlag = false;
            bool allowFullOpenFlag = false;
            bool anyColorOnlyFlag = false;
            bool valueStyleFlag = false;
            bool valueUnknownTextStyleFlag = false;
            bool valueCustomColorsFlag = false;
            bool valueDropDownFlag = false;
            bool valueBoxWidthFlag = false;

            // An empty element has no children, so every setting keeps its current value.
            if (r.IsEmptyElement)
                return true;

            // Reads to the end of the reader, not just to this element's end tag. Unrecognized
            // elements set no flag, so their text is ignored.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("FullOpen"))
                            fullOpenFlag = true;
                        else if (r.Name.Equals("AnyColor"))
                            anyColorOnlyFlag = true;
                        else if (r.Name.Equals("AllowFullOpen"))
                            allowFullOpenFlag = true;
                        else if (r.Name.Equals("SolidColorOnly"))
                            solidColorOnlyFlag = true;
                        else if (r.Name.Equals("Style"))
                            valueStyleFlag = true;
                        else if (r.Name.Equals("UnknownText"))
                            UnknownText = Serializer.DeserializeString(r);
                        else if (r.Name.Equals("TextStyle") || r.Name.Equals("UnknownTextStyle"))
                            valueUnknownTextStyleFlag = true;
                        else if (r.Name.Equals("CustomColors"))
                            CustomColors = Serializer.DeserializeIntArray(r);
                        else if (r.Name.Equals("Caption"))
                            Caption = Serializer.DeserializeString(r);
                        else if (r.Name.Equals("DropDown"))
                            valueDropDownFlag = true;
                        else if (r.Name.Equals("BoxWidth"))
                            valueBoxWidthFlag = true;
                        break;
                    // Text nodes are routed by whichever flag is set, tested in this fixed order.
                    // A flag stays set until its end element is read, so this order decides which
                    // property takes a text value if two flags are set at once.
                    case XmlNodeType.Text:
                        if (fullOpenFlag)
                            FullOpen = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (valueDropDownFlag)
                            DropDown = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (anyColorOnlyFlag)
                            AnyColor = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (allowFullOpenFlag)
                            AllowFullOpen = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (solidColorOnlyFlag)
                            SolidColorOnly = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (valueUnknownTextStyleFlag)
                            UnknownTextStyle = (UnknownTextStyle)Serializer.DeserializeEnumValue(r.Value, typeof(UnknownTextStyle));
                        else if (valueStyleFlag)
                            Style = (ColorPickerStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ColorPickerStyle));
                        else if (valueCustomColorsFlag)
                            CustomColors = Serializer.DeserializeIntArray(r);
                        else if (valueBoxWidthFlag)
                            BoxWidth = XmlConvert.ToInt32(r.Value);
                        break;
                    case XmlNodeType.EndElement:
                        // Most branches check their flag before comparing the name, so an end tag
                        // only clears the flag that its own start tag set. Elements read here with
                        // DeserializeString (UnknownText, Caption) have no flag to clear.
                        if (r.Name.Equals("FullOpen"))
                            fullOpenFlag = false;
                        else if (anyColorOnlyFlag && r.Name.Equals("AnyColor"))
                            anyColorOnlyFlag = false;
                        else if (allowFullOpenFlag && r.Name.Equals("AllowFullOpen"))
                            allowFullOpenFlag = false;
                        else if (solidColorOnlyFlag && r.Name.Equals("SolidColorOnly"))
                            solidColorOnlyFlag = false;
                        else if (valueCustomColorsFlag && r.Name.Equals("CustomColors"))
                            valueCustomColorsFlag = false;
                        else if (valueStyleFlag && r.Name.Equals("Style"))
                            valueStyleFlag = false;
                        else if (valueUnknownTextStyleFlag && (r.Name.Equals("UnknownTextStyle") || r.Name.Equals("TextStyle")))
                            valueUnknownTextStyleFlag = false;
                        else if (valueDropDownFlag && r.Name.Equals("DropDown"))
                            valueDropDownFlag = false;
                        else if (valueBoxWidthFlag && r.Name.Equals("BoxWidth"))
                            valueBoxWidthFlag = false;
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Values not listed in the switch fall back to Left. This is virtual so a derived type can
        /// map alignments differently.
        /// </summary>
        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left:
                    return HorizontalAlignment.Left;
                case CellHorizontalAlignment.Center:
                    return HorizontalAlignment.Center;
                case CellHorizontalAlignment.Right:
                    return HorizontalAlignment.Right;
                case CellHorizontalAlignment.Justify:
                    return HorizontalAlignment.Justify;
                case CellHorizontalAlignment.Distributed:
                    return HorizontalAlignment.Distributed;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Values not listed in the switch fall back to Top.
        /// </summary>
        protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case CellVerticalAlignment.Top:
                    return VerticalAlignment.Top;
                case CellVerticalAlignment.Center:
                    return VerticalAlignment.Center;
                case CellVerticalAlignment.Bottom:
                    return VerticalAlignment.Bottom;
                case CellVerticalAlignment.Justify:
                    return VerticalAlignment.Justify;
                case CellVerticalAlignment.Distributed:
                    return VerticalAlignment.Distributed;
                default:
                    return VerticalAlignment.Top;
            }            
        }

        #endregion

        #region Editor

        /// <summary>Called by GetEditorControl to create and initialize a CobroControl so active editing can occur.
        /// <para>This method can be called independently to initialize an existing CobroControl without requiring GetEditorControl.</para>
        /// </summary>
        /// <param name="control">The CobroControl object.</param>
        /// <param name="appearance">The appearance of the cell being edited.</param>
        /// <param name="zoomFactor">The current zoom factor for the editor where this cell is being edited.</param>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // Any other control type is ignored, so a shared or reused editor that is not an
            // FpColorPicker is left untouched.
            FpColorPicker picker = control as FpColorPicker;
            if (picker == null) return;
            // initialize properties
            picker.AllowFullOpen = allowFullOpen;
            picker.FullOpen = fullOpen;
            picker.AnyColor = anyColor;
            picker.SolidColorOnly = solidColorOnly;
            picker.CustomColors = customColors;
            picker.Style = style;
            picker.UnknownText = unknownText;
            picker.UnknownTextStyle = utStyle;
            // A partly transparent back color is made opaque before it reaches the picker, by
            // passing the color and its own alpha to ColorHelper.BlendWithWhite.
            if (appearance.BackColor.A != 255)
            {
                picker.BackColor = ColorHelper.BlendWithWhite(appearance.BackColor, appearance.BackColor.A);
            }
            else
            {
                picker.BackColor = appearance.BackColor;
            }
            picker.Text = caption;
            picker.DropDown = dropDown;
            // A positive BoxWidth is passed unscaled: the picker scales it by its ZoomFactor when
            // it paints, as the cell's own painting does. Zero and -1 both pass -1 to the picker.
            if (boxWidth>0)
                picker.BoxWidth = boxWidth;
            else
                picker.BoxWidth = -1;
            picker.ZoomFactor = zoomFactor;
            // A transparent fore color means "not set", so the picker goes back to its default
            // fore color rather than drawing invisible text.
            if (appearance.ForeColor != Color.Transparent)
            {
                picker.ForeColor = appearance.ForeColor;
            }
            else
            {
                picker.ResetForeColor();
            }
            HorizontalAlignment alignment = ToHorizontalAlignment(appearance.HorizontalAlignment);
            VerticalAlignment vertAlignment = ToVerticalAlignment(appearance.VerticalAlignment);
            picker.AlignHorz = alignment;
            picker.AlignVert = vertAlignment;
            // Only ever switches to Yes; when the appearance is not right-to-left, the picker
            // keeps its current setting.
            picker.RightToLeft = appearance.RightToLeft ? RightToLeft.Yes : picker.RightToLeft;

            // handle zoomed font
            Font f = appearance.Font;
            // A new Font is made at the zoomed size, e.g. 9pt at zoom 1.5 gives 13.5pt. At zoom 1
            // the appearance's own Font object is passed through unchanged.
            if (zoomFactor != 1.0F)
            {
                float size = appearance.Font.Size * zoomFactor;
                f = new Font(appearance.Font.FontFamily, size, appearance.Font.Style);
            }
            picker.Font = f;
            // Stores the picker as this cell type's editor, so a control passed in from outside
            // becomes the one DialogShowing, ShowSubEditor and GetEditorValue use.
            this._picker = picker;
        }

        /// <summary>Called by Spread when the cell type is about to enter active editing mode.</summary>
        /// <param name="appearance">The appearance of the cell being edited</param>
        /// <param name="zoomFactor">The current zoom factor for the editor where this cell is being edited.</param>
        /// <returns>The editor object.</returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // One picker is created lazily and reused for every edit with this cell type instance;
            // only its settings are refreshed each time.
            if (_picker == null)
                _picker = new FpColorPicker();
            InitializeEditorControl(_picker, appearance, zoomFactor);

            // add event handlers
            _picker.ValueChanged -= cp_ValueChanged;
            _picker.ValueChanged += cp_ValueChanged;
            
            return _picker;
        }

        // Summary:
        //     Occurs when the editable value has changed.
        private void cp_ValueChanged(object sender, EventArgs e)
        {
            // Forwards the picker's change to the grid as an editor value change.
            this.FireEditorValueChanged(e);
        }

        #endregion

        #region Properties

        /// <summary>Gets or sets the style used for displaying the ColorPick cell.</summary>
        /// <value>The CoborColorBoxStyle value that determines the ColorPicker style.</value>
        /// <example>
        /// The following example demonstrates setting the style for Column 1 to be BoxedWithText. Column 2 is set to Fill.
        /// <code>
        ///	ColorPickerCellType cpt1 = new ColorPickerCellType();
        ///	ColorPickerCellType cpt2 = new ColorPickerCellType();
        ///	cpt1.Style = ColorPickerStyle.BoxedWithText;
        ///	cpt2.Style = ColorPickerStyle.Fill;
        ///	cpt1.AllowFullOpen = true;
        ///	cpt2.AllowFullOpen = true;
        ///	ralraNo1_Sheet1.Columns.Get(1).CellType = cpt1;
        ///	ralraNo1_Sheet1.Columns.Get(2).CellType = cpt2;
        /// </code></example>
        [DefaultValue(ColorPickerStyle.BoxedWithText), FpDescription("ColorPickerCellType.Style")]
        public ColorPickerStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show or hide the Define Custom Colors button 
        /// in the ColorPick dialog box.
        /// </summary>
        /// <value><see langword="true"/> to show the Define Custom Colors button; otherwise, 
        /// <see cref="false"/>. The default value is <see langword="true"/>.</value>
        /// <remarks>The Color dialog box can be expanded to show a Define Custom Color selection area 
        /// that is normally used to create a custom color selection. You can use the FullOpen and 
        /// AllowFullOpen properties to decide whether or not to allow the user to create a custom 
        /// color selection. If AllowFullOpen is not true, the FullOpen property value is ignored.</remarks>
        /// <example>
        /// The following example demonstrates setting AllowFullOpen to allow the user to create a custom color selection:
        /// <code>
        /// ColorPickerCellType cpt = new ColorPickerCellType();
        /// cpt.Style = ColorPickerStyle.BoxedWithText;
        /// cpt.AllowFullOpen = true;
        /// cpt.FullOpen = false;
        /// ralraNo1_Sheet1.Cells[1,1].CellType = cpt;
        /// </code></example>
        [DefaultValue(true), FpDescription("ColorPickerCellType.AllowFullOpen")]
        public bool AllowFullOpen
        {
            get { return allowFullOpen; }
            set { allowFullOpen = value; }
        }

        /// <summary>Gets or sets the text that identifies or labels the cell.</summary>
        /// <value>The text to be displayed on the label.</value>
        /// <example>
        /// <code>
        ///	ColorPickerCellType cpt = new ColorPickerCellType();
        ///	cpt.Style = ColorPickerStyle.BoxedWithText;
        ///	cpt.Caption = "Value:";
        ///	ralraNo1_Sheet1.Cells[1, 1].CellType = cpt;
        /// </code></example>
        [DefaultValue(null), FpDescription("ColorPickerCellType.Caption")]
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to allow any color to be selected.
        /// </summary>
        /// <value>
        /// <see langword="true"/> to allow any color to be selected; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
        /// </value>
        /// <example>
        /// <code>
        ///	ColorPickerCellType cpt = new ColorPickerCellType();
        ///	cpt.Style = ColorPickerStyle.BoxedWithText;
        ///	cpt.AnyColor = true;
        ///	ralraNo1_Sheet1.Cells[1,1].CellType = cpt;
        /// </code></example>
        [DefaultValue(false), FpDescription("ColorPickerCellType.AnyColor")]
        public bool AnyColor
        {
            get { return anyColor; }
            set { anyColor = value; }
        }

        /// <summary>Gets or sets the style of the label when the cell's color doesn't match any known color from .NET.</summary>
        /// <value>The representation of the unrecognized color.</value>
        /// <example>
        /// <code>
        ///	ColorPickerCellType cpt = new ColorPickerCellType();
        ///	cpt.Style = ColorPickerStyle.BoxedWithText;
        ///	cpt.UnknownTextStyle = UnknownTextStyle.Custom;
        ///	cpt.UnknownText = "I am special";
        ///	ralraNo1_Sheet1.Cells[1,1].CellType = cpt;
        /// </code></example>
        [DefaultValue(UnknownTextStyle.Blank), FpDescription("ColorPickerCellType.UnknownTextStyle")]
        public UnknownTextStyle UnknownTextStyle
        {
            get { return utStyle; }
            set { utStyle = value; }
        }

        /// <summary>Gets or sets the text that will be displayed when the cell value doesn't match one of the known colors.</summary>
        /// <value>The text to be displayed on the label.</value>
        /// <example>
        /// <code>
        ///	ColorPickerCellType cpt = new ColorPickerCellType();
        ///	cpt.Style = ColorPickerStyle.BoxedWithText;
        ///	cpt.UnknownTextStyle = UnknownTextStyle.Text;
        ///	cpt.UnknownText = "Random";
        ///	ralraNo1_Sheet1.Cells[1,1].CellType = cpt;
        /// </code></example>
        [DefaultValue(null), FpDescription("ColorPickerCellType.UnknownText")]
        public string UnknownText
        {
            get
            {
                return unknownText;
            }
            set
            {
                unknownText = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether to show only pure colors or any color.
        /// </summary>
        /// <value>
        /// <see langword="true"/> to show only pure colors; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
        /// </value>
        /// <example>
        /// The following example demonstrates setting SolidColorOnly to show only red, green, or blue colors:
        /// <code>
        ///	ColorPickerCellType cpt = new ColorPickerCellType();
        ///	cpt.Style = ColorPickerStyle.BoxedWithText;
        ///	cpt.SolidColorOnly = true;
        ///	ralraNo1_Sheet1.Cells[1,1].CellType = cpt;
        /// </code></example>
        [DefaultValue(false), FpDescription("ColorPickerCellType.SolidColorOnly")]
        public bool SolidColorOnly
        {
            get { return solidColorOnly; }
            set { solidColorOnly = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the part of the dialog box that allows custom colors is displayed when the dialog box is opened.
        /// </summary>
        /// <value>
        /// <see langword="true"/> to hide the custom colors dialog, <see langword="false"/> to show the custom color dialog. The default is <see langword="false"/>.
        /// </value>
        /// <example>
        /// <code>
        ///	ColorPickerCellType cpt = new ColorPickerCellType();
        ///	cpt.Style = ColorPickerStyle.BoxedWithText;
        ///	cpt.AnyColor = true;
        ///	cpt.AllowFullOpen = true;
        ///	cpt.FullOpen = true;
        ///	ralraNo1_Sheet1.Cells[1, 1].CellType = cpt;
        /// </code></example>
        [DefaultValue(false), FpDescription("ColorPickerCellType.FullOpen")]
        public bool FullOpen
        {
            get { return fullOpen; }
            set { fullOpen = value; }
        }

        /// <summary>
        /// Gets or sets whether the color picker includes a drop-down.
        /// </summary>
        /// <value>
        /// <see langword="true"/> to include drop-down options; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
        /// </value>
        [DefaultValue(false), FpDescription("ColorPickerCellType.DropDown")]
        public bool DropDown
        {
            get { return dropDown; }
            set { dropDown = value; }
        }

        /// <summary>
        /// Gets or sets an initial set of custom colors that appear in the dialog box. 
        /// This property specifies all 16 custom colors.
        /// </summary>
        /// <value>
        /// The array of custom colors to be displayed in the check boxes in the dialog box.
        /// </value>
        [DefaultValue(null), FpDescription("ColorPickerCellType.CustomColors")]
        public int[] CustomColors
        {
            get { return customColors; }
            set { customColors = value; }
        }
        #endregion

        #region CommonDialogSupport Members

        /// <summary>Determines if the custom dialog is showing.</summary>
        /// <value>If custom dialog is showing, the value will be <see langword="true"/>, else it will be <see langword="false"/>.</value>
        /// <remarks>This is mostly used internally by the control but you can use this to determine if the dialog appears to be showing.</remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool DialogShowing
        {
            get
            {
                // Before any editor has been created there is no dialog, so this reports false.
                if (_picker == null) return false;
                return _picker.IsShowing;
            }
        }

        /// <summary>Shows a dialog for the sub-editor such as a property editor.</summary>
        public override void ShowSubEditor()
        {
            // Does nothing until GetEditorControl or InitializeEditorControl has supplied a
            // picker.
            if (_picker != null)
            {
                _picker.ShowColorDialog();
            }
        }

        #endregion

        #region Attributes

        /// <summary>Gets or sets the width of the ColorPickerCellType in Column.</summary>
        /// <value>Value (int).</value>
        [FpDescription("ColorPickerCellType.BoxWidth")]
        public int BoxWidth
        {
            get { return boxWidth; }
            set
            {
                // Values above 32767, the largest signed 16-bit value, are clamped to 32767.
                // Values below -1 are ignored and the old width is kept; -1 means "use the default
                // width" (16 in GetPreferredSize).
                if (value > 32767)//16bit signed integer max value 
                {
                    value = 32767;
                }
                if (value >= -1)
                {
                    boxWidth = value;
                }
            }
        }
        #endregion

        #region Intenal

        /// <summary>Return the value contained in the cell type specified in the editor control.</summary>
        /// <returns>If editor value is unknown (blank) then it will return <see langword="null"/>, 
        /// otherwise it will return a Color object.</returns>
        public override object GetEditorValue()
        {
            // The picker's custom colors are copied back into this cell type, so colors defined in
            // the dialog persist and are serialized. A disposed or never-created editor yields
            // Color.Empty rather than null.
            if (_picker != null && !_picker.IsDisposed)
            {
                Color c = _picker.Color;
                this.customColors = _picker.CustomColors;
                // An empty color from the editor becomes a null cell value, so an unknown or blank
                // selection clears the cell.
                if (c.IsEmpty)
                    return null;
                return c;
            }
            return Color.Empty;
        }

        /// <summary>Assigns the value in the cell type to the editor control, most likely during start edit mode.</summary>
        /// <param name="value">The value to be assigned to the editor.</param>
        public override void SetEditorValue(object value)
        {
            // Strings go through Parse, which returns Color.Empty for unrecognized text. Any other
            // value, including null, shows as Color.Empty. This assumes the editor already exists.
            if (value is Color)
                _picker.Color = (Color)value;
            else if (value is string)
                _picker.Color = (Color)Parse((string)value);
            else
                _picker.Color = Color.Empty;
        }

        /// <summary>Paint the cell.</summary>
        /// <param name="g">The graphics context for the cell to be painted in.</param>
        /// <param name="r">The area the cell is being painted in.</param>
        /// <param name="appearance">The appearance of the cell when it is painted.</param>
        /// <param name="value">The value of the cell to be painted.</param>
        /// <param name="isSelected">if set to <see langword="true" /> the cell should be drawn as selected.</param>
        /// <param name="isLocked">if set to <see langword="true" /> the cell should be drawn as locked.</param>
        ///<param name="zoomFactor">The current zoom factor for the drawing where this cell is being painted.</param> 
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Non-Color values, including null and strings, paint as Color.Empty.
            Color color = value is Color ? (Color)value : Color.Empty;

            Color backColor = appearance.BackColor;
            Color foreColor = appearance.ForeColor;
            // Locked colors are applied first and selection colors second, so a locked and
            // selected cell shows the selection colors whenever those are set.
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    backColor = appearance.LockBackColor;
                }
                if (!appearance.LockForeColor.IsEmpty)
                {
                    foreColor = appearance.LockForeColor;
                }
            }

            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    backColor = appearance.SelectionBackColor;
                }

                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    foreColor = appearance.SelectionForeColor;
                }
            }

            bool useConditionalForeColor = false;
            // Conditional formatting may replace foreColor through the ref parameter; the returned
            // flag is kept but not used in this method.
            useConditionalForeColor = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, ExtraRendererSettings, value, ref foreColor);

            // The default font is assigned into the appearance itself, so it stays on that
            // Appearance object after painting.
            if (appearance.Font == null)
            {
                appearance.Font = new Font("System", 10);
            }

            // handle zoomed font
            if (zoomFactor != 1.0F)
            {
                float size = (appearance.Font.Size * zoomFactor);
                appearance.Font = new Font(appearance.Font.FontFamily, size, appearance.Font.Style);
            }
            HorizontalAlignment alignment = this.ToHorizontalAlignment(appearance.HorizontalAlignment);
            VerticalAlignment vertAlignment = this.ToVerticalAlignment(appearance.VerticalAlignment);
            Color renderBackColor = backColor;
            // Only the padding fill uses the grayscale color. PaintCore gets the original
            // backColor together with the IsGrayscale flag.
            if(appearance.IsGrayscale)
                renderBackColor = ElementWindowless.ToGrayscale(backColor);
            // The whole cell, padding included, is filled before it is shrunk to the inner
            // rectangle, so the padding shows the cell background.
            using (SolidBrush paddingBackBrush = new SolidBrush(renderBackColor))
            {
                g.FillRectangle(paddingBackBrush, r);
            }
            r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);

            // Padding can use up the whole cell; then nothing is left to draw the swatch or text
            // in.
            if (r == Rectangle.Empty)
            {
                return;
            }
            
            FpColorPicker.PaintCore(g, r, backColor, foreColor, appearance.Font, color, caption, alignment, vertAlignment, style, utStyle, unknownText, appearance.RightToLeft, boxWidth, zoomFactor, appearance.IsGrayscale);
            
        }

        /// <summary>Determines if the specified location is a special reserved part of the cell type. <seealso cref="GetReservedCursor"/></summary>
        /// <param name="g">The graphics object.</param>
        /// <param name="x">The mouse x coordinate.</param>
        /// <param name="y">The mouse y coordinate.</param>
        /// <param name="rc">The rc.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="value">The value.</param>
        /// <param name="zoomFactor">The current zoom factor for the drawing where this cell is being painted.</param> 
        /// <returns><see langword="null"/> or the cell type itself when the location is reserved.</returns>
        public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            // Only the area inside the padding counts as reserved; clicks on the padding return
            // null.
            rc = GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);

            if (rc.Contains(x,y))
            {
                return this;
            }
            
            return null;
        }

        /// <summary>Gets a custom cursor for a reserved part of the cell, such as the location of where the arrow is in a combo/pair/tree/names cell type.<seealso cref="IsReservedLocation"/></summary>
        /// <param name="o">The reserved object.</param>
        /// <returns>The arrow cursor.</returns>
        public override Cursor GetReservedCursor(object o)
        {
            return Cursors.Arrow;
        }

        /// <summary>Returns the preferred size for the cell, used primarily by the AutoFit feature for columns and rows.</summary>
        /// <returns>Preferred size</returns>
        /// <param name="g">The graphics object.</param>
        /// <param name="size">The size of the control.</param>
        /// <param name="appearance">The appearance of the cell.</param>
        /// <param name="value">The value of the cell.</param>
        /// <param name="zoomFactor">The current zoom factor for the drawing where this cell is being painted.</param>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // Width starts at 0 and is built from the text and box parts below; height starts at
            // the available height, and text measurement replaces it.
            Size pref = new Size(0, size.Height);
            if(this.style == ColorPickerStyle.BoxedWithText || this.style == ColorPickerStyle.FillWithText)
            {
                string labelText = this.Caption;
                Font f = appearance.Font != null ? appearance.Font : new Font("System", 10);
                // The caption takes priority. Only without a caption does the label come from the
                // color's name, and only when the value is a Color.
                if(labelText == null || labelText.Length==0)
                {
                    if(value is Color)
                    {
                        Color c = (Color)value;
                        labelText = c.Name;
                        // Colors that are not known colors follow UnknownTextStyle: Blank measures
                        // an empty label, Custom measures unknownText, and any other style keeps
                        // the color's Name (its hex form).
                        if(!c.IsKnownColor)
                        {
                            switch(utStyle)
                            {
                                case UnknownTextStyle.Blank:
                                    labelText = "";
                                    break;
                                case UnknownTextStyle.Custom:
                                    labelText = this.unknownText;
                                    break;
                            }
                        }
                    }
                }
                // Measures with the zoomed font, e.g. 10pt at zoom 2 becomes 20pt. That temporary
                // font is disposed below; the appearance's own font is left alone.
                if (zoomFactor != 1.0F)
                {
                    float size1 = (f.Size * zoomFactor);
                    f = new Font(f.FontFamily, size1, f.Style);
                }
                SizeF textOut = ElementWindowless.GetRotatedTextSize(g, labelText, f, new RectangleF(0,0,size.Width,size.Height), TextOrientation.TextHorizontal, false, HotkeyPrefix.None, StringTrimming.None, 0);
                // Measured sizes are rounded up so the text is never clipped, e.g. 37.2 becomes
                // 38.
                pref.Width += (int)Math.Ceiling(textOut.Width);
                pref.Height = (int)Math.Ceiling(textOut.Height);
                if (zoomFactor != 1.0F)
                {
                    f.Dispose();
                }
            }
            if(this.style == ColorPickerStyle.Boxed || this.style == ColorPickerStyle.BoxedWithText)
            {
                // A BoxWidth of -1 means the default 16-pixel swatch. The width is added to the
                // text width, but it is not scaled by the zoom.
                int boxWidth = (this.boxWidth == -1) ? 16 : this.boxWidth;
                pref.Width += boxWidth;
            }

            if (appearance != null)
            {
                // insert padding
                if (appearance.TextIndent > 0)
                {
                    size.Width += appearance.TextIndent;
                }
            }

            // Fill and Boxed have no text, so they get a fixed height of 20.
            if(this.style == ColorPickerStyle.Fill)
                pref.Height = 20;
            if (this.style == ColorPickerStyle.Boxed)
                pref.Height = 20;

            // Fill always reports width 16. Any style that still has width 0 or less (for example
            // an empty label) gets 16, and height 20 if it has none.
            if (this.style == ColorPickerStyle.Fill)
                pref.Width = 16;
            if (pref.Width < 1)
                pref.Width = 16;
            if (pref.Height < 1)
                pref.Height = 20;

            // Padding is added last, so it sits outside all the minimums above.
            if (appearance != null)
            {
                // add padding
                pref = BaseCellType.GetSizeWithPadding(pref, appearance.CellPadding, zoomFactor);
            }
            return pref;
        }

        /// <summary>
        /// Converts the string value to an appropriate object to be stored in the spreadsheet.
        /// </summary>
        /// <param name="s">The string value.</param>
        /// <returns>the object type</returns>
        public override object Parse(string s)
        {
            // Takes names or formats ColorConverter recognizes. If that fails, the text is tried
            // again with a leading '#' so bare hex such as "FF0000" is accepted. If both fail, the
            // result is Color.Empty rather than an exception.
            ColorConverter cc = new ColorConverter();
            try
            {
                return cc.ConvertFromString(s);
            }
            catch
            {
                // Input that already begins with '#' is not retried. A null s throws here, because
                // StartsWith is called on it.
                if(!s.StartsWith("#"))
                {
                    s = "#" + s;
                    try
                    {
                        return cc.ConvertFromString(s);
                    }
                    catch
                    {
                        // color not recognizable
                    }
                }
            }
            return Color.Empty;
        }

        /// <summary>
        /// Converts the cell value from appropriate obj to string 
        /// </summary>
        /// <param name="o">The cell value</param>
        /// <returns>Value string.</returns>
        public override string Format(object o)
        {
            // Known colors format as their name; others give the hex form from Color.Name. Any
            // non-Color value, including null, formats as unknownText.
            if(o is Color)
                return ((Color)o).Name;
            return this.unknownText;
        }

        /// <summary>
        /// Overload for editor reuse: BaseCellType decides whether to reuse an existing control
        /// under the parent.
        /// </summary>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
        #endregion

        private bool fullOpen;
        private bool anyColor;
        private bool solidColorOnly;
        /// <summary>
        /// Defaults must agree with the DefaultValue attributes on the properties: AllowFullOpen
        /// true, Style BoxedWithText, UnknownTextStyle Blank.
        /// </summary>
        private bool allowFullOpen = true;
        private int[] customColors;
        private ColorPickerStyle style = ColorPickerStyle.BoxedWithText;
        private string unknownText = "";
        private UnknownTextStyle utStyle = UnknownTextStyle.Blank;
        /// <summary>
        /// The live editor is never serialized; a deserialized cell type creates a new picker on
        /// its first edit.
        /// </summary>
        [NonSerialized]
        private FpColorPicker _picker;
        private const int SAVE_VERSION = 0;
        private string caption;
        private bool dropDown;
        /// <summary>
        /// -1 is the "default width" marker; BoxWidth accepts nothing below it.
        /// </summary>
        private int boxWidth = -1;
    }
}
