/*
 * Provides a spreadsheet cell type that shows a push button or a two-state toggle button and also
 * serves as its own text formatter. When a cell is only displayed, PaintCell draws the button face
 * through FpButton.DoPaint. When a cell is edited, an FpButton control is created or reused,
 * loaded from this object's settings in InitializeEditorControl, and kept in editorButton. While
 * that reference is set, most property setters push their new values straight to the live control,
 * until StopEditing or CancelEditing clears it. The cell value is read as an integer, and 1 draws
 * the button pressed. Settings persist through versioned binary serialization and through an XML
 * Serialize/Deserialize pair that use matching element names.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Resources;
using System.ComponentModel;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using System.Globalization;
using FarPoint.Win;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Specifies the type of cell that contains an FpButton control.
    /// </summary>
    [FpDescriptionAttribute("ButtonCellType"), Serializable]
    public class ButtonCellType : BaseCellType, ISerializeSupport, ISerializable, IWordWrapSupport, IReuseEditorControl2, IReuseEditorControl, ITextOrientationSupport, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.IFormatter
    {
#region Private variables

        /// <summary>
        /// The version written by the serialization code.
        /// </summary>
        private const int saveVersion = 5;

        /// <summary>
        /// The Button object.
        /// </summary>
        internal FpButton editorButton;

        /// <summary>
        /// The Button Color.
        /// </summary>
        private Color buttonColor = SystemColors.Control;

        /// <summary>
        /// The Button Text Color.
        /// </summary>
        private Color textColor = SystemColors.ControlText;

        /// <summary>
        /// The Button DarkColor.
        /// </summary>
        private Color darkColor = SystemColors.ControlDark;

        /// <summary>
        /// The Button LightColor.
        /// </summary>
        private Color lightColor = SystemColors.ControlLightLight;

        /// <summary>
        /// The Button Picture.
        /// </summary>
        private System.Drawing.Image picture;

        /// <summary>
        /// The Down Buffer Picture - used for check boxes.
        /// </summary>
        private System.Drawing.Image pictureDown;

        /// <summary>
        /// The Button Shadow Size.
        /// </summary>
        private int shadowSize = 1;

        /// <summary>
        /// The Button Text.
        /// </summary>
        private string text = null;

        /// <summary>
        /// The Button Pressed Text.
        /// </summary>
        private string textDown = null;

        /// <summary>
        /// The Text Align.
        /// </summary>
        private ButtonTextAlign textAlign = ButtonTextAlign.TextBottomPictTop;

        /// <summary>
        /// The Text Orientation.
        /// </summary>
        private TextOrientation textOrientation = TextOrientation.TextHorizontal;

        /// <summary>
        /// True for the button to toggle.
        /// </summary>
        private bool twoState = false;

        /// <summary>
        /// Enables WordWrap.
        /// </summary>
        private bool wordWrap = false;

        /// <summary>
        /// Prefix Type.
        /// </summary>
        private HotkeyPrefix hotkeyPrefix = HotkeyPrefix.None;

        /// <summary>
        /// Text Rotation Angle.
        /// </summary>
	    private double textRotationAngle = 0;

        /// <summary>
        /// Gets or sets the second color of the FpButton control's fill.
        /// </summary>
        private Color buttonColor2 = SystemColors.ButtonFace;

        /// <summary>
        /// Gets or sets the Linear gradient fill direction and  the arrangement of the linear gradient.
        /// </summary>
        private LinearGradientMode gradientMode = LinearGradientMode.Horizontal;

        /// <summary>
        /// Gets or sets the style of background color and fill for the control.
        /// </summary>
        private BackStyle backgroundStyle = BackStyle.Default;

        /// <summary>
        /// to paint button using visual style back color or not
        /// </summary>
        private bool useVisualStyleBackColor = true;
	
        /// <summary>
        /// If <name>PictureZoomEffect</name> is <c>true</c>, <name>Picture</name> and <name>PictureDown</name> 
        /// are stretched when the panel is enlarged by zoom and the stretched pictures are used. See also <see cref="PictureZoomEffect"/>.
        /// </summary>
        private bool pictureZoomEffect = false;

#endregion

#region Constructor

        /// <summary>
        /// Creates a new ButtonCellType with the default colors
        /// </summary>
        public ButtonCellType()
        {
        }

        /// <summary>
        /// Creates a new ButtonCellType by copying an old ButtonCellType.
        /// </summary>
        /// <param name="from">The original ButtonCell to copy</param>
        public ButtonCellType(ButtonCellType from)
        {
            // Copies the settings field by field. The Image fields are reference types, so the new
            // cell type shares the same picture objects rather than getting copies. editorButton
            // is not copied, so the new instance starts with no live editor.
            this.buttonColor = from.buttonColor;
            this.textColor = from.textColor;
            this.darkColor = from.darkColor;
            this.lightColor = from.lightColor;
            this.picture = from.picture;
            this.pictureDown = from.pictureDown;
            this.shadowSize = from.shadowSize;
            this.text = from.text;
            this.textDown = from.textDown;
            this.textAlign = from.textAlign;
            this.twoState = from.twoState;
            this.wordWrap = from.wordWrap;
            this.textOrientation = from.textOrientation;
            this.hotkeyPrefix = from.hotkeyPrefix;
            this.backgroundStyle = from.backgroundStyle;
            this.gradientMode = from.gradientMode;
            this.buttonColor2 = from.buttonColor2;
            this.useVisualStyleBackColor = from.useVisualStyleBackColor;
            this.textRotationAngle = from.textRotationAngle;
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected ButtonCellType(SerializationInfo info, StreamingContext context)
		{
			// The save version is read first because it decides which later keys exist in the
			// stream. For example, a stream written at version 3 supplies the orientation and
			// hotkey prefix, but not the gradient, rotation or visual-style keys, so those fields
			// keep their initializer defaults. A version 0 stream forces horizontal text and
			// leaves the hotkey prefix as None.
			int sVer = info.GetInt32("ButtonCellType_saveVersion");
			this.buttonColor = (Color)info.GetValue("mbuttonColor", typeof(Color));
            this.textColor = (Color)info.GetValue("mtextColor", typeof(Color));
            this.darkColor = (Color)info.GetValue("mdarkColor", typeof(Color));
            this.lightColor = (Color)info.GetValue("mlightColor", typeof(Color));
            this.picture = (System.Drawing.Image)info.GetValue("mpicture", typeof(System.Drawing.Image));
			this.pictureDown = (System.Drawing.Image)info.GetValue("mpictureDown", typeof(System.Drawing.Image));
            if (sVer > 4)
            {
                // This goes through the property setter. No editor exists during construction, so
                // the only effect is to store the flag. Streams older than version 5 leave it
                // false.
                this.PictureZoomEffect = info.GetBoolean("pictureZoomEffect");
            }
			this.shadowSize = info.GetInt32("mshadowSize");
			// GetObjectData stores the text fields even when they are null, so GetString can hand
			// back null here. Null means no text.
			this.text = info.GetString("mtext");
			this.textDown = info.GetString("mtextDown");
			this.textAlign = (ButtonTextAlign)info.GetValue("mtextAlign", typeof(ButtonTextAlign));
			this.twoState = info.GetBoolean("mtwoState");
			this.wordWrap = info.GetBoolean("mwrapText");
            // Streams at version 0 carry no orientation key, so horizontal is assigned explicitly.
            if (sVer > 0)
                this.textOrientation = (TextOrientation)info.GetValue("mtextOrientation", typeof(TextOrientation));
            else
                this.textOrientation = TextOrientation.TextHorizontal;
			// The hotkey prefix key exists only from version 2 onward. Older streams keep
			// HotkeyPrefix.None.
			if(sVer > 1)
				this.hotkeyPrefix = (HotkeyPrefix)info.GetValue("mprefix", typeof(HotkeyPrefix));
			if(sVer > 3)
			{
				// The second fill color, the gradient direction and the background style are read
				// only from version 4 streams onward.
				this.buttonColor2 = (Color)info.GetValue("backColor2", typeof(Color));
				this.gradientMode = (LinearGradientMode)info.GetValue("mode", typeof(LinearGradientMode));
				this.backgroundStyle = (BackStyle)info.GetValue("style", typeof(BackStyle));

			}
			if(sVer > 3)
			{
				// The rotation angle and the visual-style flag are assigned straight to the
				// fields. This skips the range check that the TextRotationAngle setter applies.
				this.textRotationAngle = info.GetDouble("textRotationAngle");
				this.useVisualStyleBackColor = info.GetBoolean("useVSBackColor");
			}			
		}


#endregion
#region ICellType メンバ

        /// <summary>
        /// The cell type acts as its own formatter, and the culture argument is not used.
        /// </summary>
        GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(CultureInfo culture)
        {
            return this;
        }

        #endregion

        #region IFormatter メンバ

        /// <summary>
        /// Reports a formatter with no culture, an empty format code and zero sections. The queries
        /// below answer to match: nothing is recognized as a number, date or currency format.
        /// </summary>
        CultureInfo GrapeCity.Spreadsheet.IFormatter.Culture
        {
            get { return null; }
        }

        string GrapeCity.Spreadsheet.IFormatter.FormatCode
        {
            get { return ""; }
        }

        int GrapeCity.Spreadsheet.IFormatter.SectionCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Each Contains query in this block returns false, because no format code is ever parsed
        /// into this formatter.
        /// </summary>
        bool GrapeCity.Spreadsheet.IFormatter.ContainsCurrencyFormat(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsDateFormat()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsDateTimeFormat()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsFraction()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsGroupSeparator(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsNumberFormat(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsPercentage(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsScientificFormat(int section)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.ContainsTimeFormat()
        {
            return false;
        }

        /// <summary>
        /// No numeric section exists, so the decimal part length is always 0.
        /// </summary>
        int GrapeCity.Spreadsheet.IFormatter.GetDecimalPartLength(int section)
        {
            return 0;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsDateGeneral()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsExportCustomizable()
        {
            return false;
        }

        /// <summary>
        /// Values are never treated as numeric display. Both IsFormattedAsText overloads below
        /// return true, so any value is shown as text.
        /// </summary>
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsNumeric(double value)
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(double value)
        {
            return true;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(object value)
        {
            return true;
        }

        /// <summary>
        /// No negative-value coloring, DBNum, parenthesis style or General format applies to this
        /// cell type.
        /// </summary>
        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedColorForNegativeValues()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithDBNum()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsFormattedWithParenthesesForPositiveValues()
        {
            return false;
        }

        bool GrapeCity.Spreadsheet.IFormatter.IsGeneral()
        {
            return false;
        }

        /// <summary>
        /// Format strings are never accepted, so Parse reports failure for every input.
        /// </summary>
        bool GrapeCity.Spreadsheet.IFormatter.Parse(string formatString, NumberFormatConvertMode flags)
        {
            return false;
        }

        /// <summary>
        /// Each Format overload boxes its argument and sends it to the public Format(object), with
        /// default style and no color. For example, a double 3.5 becomes its ToString text, and
        /// true becomes "True". The options argument is ignored.
        /// </summary>
        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(DateTime value, FormatOptions options)
        {
            return FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(TimeSpan value, FormatOptions options)
        {
            return FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(double value, FormatOptions options)
        {
            return FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(string value, FormatOptions options)
        {
            return FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(bool value, FormatOptions options)
        {
            return FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        FormatResult GrapeCity.Spreadsheet.IFormatter.Format(object value, FormatOptions options)
        {
            return FormatResult.Create(Format(value), DisplayValueStyle.Default, FormatColorEnum.None);
        }

        /// <summary>
        /// Text entry goes through the cell type's Parse, so "1" becomes the integer 1 and "abc"
        /// becomes 0.
        /// </summary>
        object GrapeCity.Spreadsheet.IFormatter.ParseText(string s)
        {
            return Parse(s);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// <para>Populates a SerializationInfo with the data needed to serialize the target object.  </para>
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true), System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            // The version is written first and the key names must match the serialization
            // constructor exactly. Renaming a key would make streams unreadable, and adding one
            // needs a saveVersion increase plus a version-gated read.
            info.AddValue("ButtonCellType_saveVersion", saveVersion);
			info.AddValue("mbuttonColor", this.buttonColor);
			info.AddValue("mtextColor", this.textColor);
			info.AddValue("mdarkColor", this.darkColor);
			info.AddValue("mlightColor", this.lightColor);
			// The images are stored as objects, and null images are stored as null.
			info.AddValue("mpicture", this.picture);
			info.AddValue("mpictureDown", this.pictureDown);
			// This key is always written, but the constructor reads it only from version 5 streams
			// onward.
			info.AddValue("pictureZoomEffect", this.pictureZoomEffect);
			info.AddValue("mshadowSize", this.shadowSize);
			info.AddValue("mtext", this.text);
			info.AddValue("mtextDown", this.textDown);
			info.AddValue("mtextAlign", this.textAlign);
			info.AddValue("mtwoState", this.twoState);
			info.AddValue("mwrapText", this.wordWrap);
			info.AddValue("mtextOrientation", this.textOrientation);
			info.AddValue("mprefix", this.hotkeyPrefix);
			info.AddValue("backColor2", this.buttonColor2);
			info.AddValue("mode", this.gradientMode);
			info.AddValue("style", this.backgroundStyle);
			info.AddValue("textRotationAngle", this.textRotationAngle);
            info.AddValue("useVSBackColor", this.useVisualStyleBackColor);
		}

        #endregion

        /// <summary>
        /// Convert cell's horizontal alignment to component's horizontal alignment.
        /// </summary>
        /// <param name="alignment">Cell's horizontal alignment.</param>
        /// <returns>Component's horizontal alignment.</returns>
        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            // Maps each named cell alignment to the matching control alignment. Any value not
            // listed in the switch falls through to Center.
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
            }
            return HorizontalAlignment.Center;
        }

        /// <summary>
        /// Convert cell's vertical alignment to component's vertical alignment.
        /// </summary>
        /// <param name="alignment">Cell's vertical alignment.</param>
        /// <returns>Component's vertical alignment.</returns>
        protected virtual VerticalAlignment ToVerticalAlignment(CellVerticalAlignment alignment)
        {
            // Same mapping for vertical alignment: any value not listed falls through to Center.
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
            }
            return VerticalAlignment.Center;
        }

        /// <override/>
        public override string Format(object o)
        {
		   // A null value displays as an empty string.
		   if (o == null)
		   {
			  return "";
		   }
		   // A CalcError is turned back into its formula error text by FormulaEngine.UnparseError,
		   // rather than shown with ToString.
		   if (o is CalcError)
		   {
			  CalcError e = (CalcError)o;
			  return FormulaEngine.UnparseError(e);
		   }
		   // Any other value uses its own ToString, so numbers follow the current culture.
		   return o.ToString();
        }

        /// <override/>
        public override object Parse(string s)
        {
            // Null or empty input yields null, meaning no value. Any other text becomes an int.
            if (s != null && s.Length != 0)
            {
                // int.TryParse sets value to 0 when it fails, so unparsable text yields 0, not
                // null. NumberStyles.Any with the invariant culture accepts thousands separators
                // and a decimal point followed only by zeros. For example, "1,000" gives 1000 and
                // "1.0" gives 1, but "1.5" and "abc" both give 0.
                int value = 0;
                int.TryParse(s, System.Globalization.NumberStyles.Any, 
                    CultureInfo.InvariantCulture, out value);
                return value;
            }
            return null;
        }

        /// <override/>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // Always builds a fresh FpButton on this path. The reusable path is the overload that
            // takes a parent control. InitializeEditorControl also stores the control in
            // editorButton.
            this.editorButton  = new FpButton();
            this.InitializeEditorControl(this.editorButton, appearance, zoomFactor);
            return this.editorButton;
        }

        /// <override/>
        public override object GetEditorValue()
        {
            // Returns null when there is no live editor or when it has been disposed.
            if (this.editorButton != null &&! this.editorButton.IsDisposed)
            {
                // A plain push button returns null, so clicking it stores no value. Only a
                // two-state button reports its toggled Value.
                if (!this.twoState)
                {
                    return null;
                }
                return this.editorButton.Value;
            }
            return null;
        }

        /// <override/>
        public override void SetEditorValue(object value)
        {
            // Values are ignored until an editor has been attached.
            if (this.editorButton == null)
            {
                return;
            }
            // Null and DBNull both reset the button to 0, which is not pressed.
            if ((value != null) && (value != DBNull.Value))
            {
                try
                {
                    try
                    {
                        // Any conversion failure is rethrown as ArgumentException, so the outer
                        // handler resets the value to 0. For example, "abc" gives a
                        // FormatException and the value becomes 0. The number 2.6 converts with
                        // rounding and becomes 3.
                        this.editorButton.Value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    this.editorButton.Value = 0;
                }
            }
            else
            {
                this.editorButton.Value = 0;
            }
        }

        /// <override/>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

        /// <override/>
        public override void CancelEditing()
        {
            // The cancel event fires before the reference is dropped. After this, property setters
            // no longer reach the control.
            base.FireEditingCanceled();
            if (this.editorButton != null)
            {
                this.editorButton = null;
            }
        }

        /// <override/>
        public override bool StopEditing()
        {
            // The stopped event fires, then the editor reference is released. This always reports
            // success.
            base.FireEditingStopped();
            if (this.editorButton != null)
            {
                this.editorButton = null;
            }
            return true;
        }

        /// <override/>
        public override bool IsReservedKey(KeyEventArgs e)
        {
            // Space is reported as reserved for this cell type unless Alt is held. Every other
            // key, including Alt+Space, returns false.
            if ((e.KeyCode == Keys.Space) && !e.Alt)
            {
                return true;
            }
            return false;
        }

        /// <override/>
        public override object IsReservedLocation(Graphics g, int x, int y, 
            Rectangle rc, Appearance appearance, object value, float zoomFactor)
        {
            // Cell padding is removed first, so a click in the padding does not count as a hit on
            // the button. A hit returns this object as the marker, and a miss returns null.
            rc = BaseCellType.GetInnerRectangle(appearance.CellPadding, rc, zoomFactor);
            if (rc.Contains(x, y))
            {
                return this;
            }
            return null;
        }

        /// <override/>
        public override Cursor GetReservedCursor(object o)
        {
            // The arrow cursor is shown for every reserved location.
            return Cursors.Arrow;
        }

        /// <override/>
        public override void PaintCell(Graphics g, Rectangle r, 
            Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
	        // With padding, the whole cell is filled with the cell background first so the padding
	        // shows that color. Drawing then continues in the inner rectangle. If no inner area is
	        // left, nothing more is drawn.
	        if (!appearance.CellPadding.IsEmpty)
	        {
		        using(SolidBrush sb = new SolidBrush(appearance.BackColor))
		        {
			        g.FillRectangle(sb, RectangleClamp.ClampRectangle(r));
		        }
                r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
		        if (r == Rectangle.Empty)
		        {
			        return;
		        }
	        }

	        // These hold either the stored pictures or zoomed copies, chosen below.
	        System.Drawing.Image pictUp = null;
	        System.Drawing.Image pictDown = null;
            // Zoomed copies are made only when the zoom is not 1 and PictureZoomEffect is on. For
            // example, a 32 by 16 picture at zoom 1.5 becomes a 48 by 24 thumbnail. These
            // thumbnails are created for this call only and are disposed at the end of it.
            bool zoomPicture = (zoomFactor != 1) && PictureZoomEffect;
            if (zoomPicture)
            {
                if (this.picture != null)
			        pictUp = this.picture.GetThumbnailImage((int)(this.picture.Width * zoomFactor),
				        (int)(this.picture.Height * zoomFactor), null, IntPtr.Zero);
		        if (this.pictureDown != null)
			        pictDown = this.pictureDown.GetThumbnailImage((int)(this.pictureDown.Width * zoomFactor),
				        (int)(this.pictureDown.Height * zoomFactor), null, IntPtr.Zero);
            }
            else
            {
                // Without zoom scaling, the stored pictures are used as they are and are not
                // disposed afterwards.
                pictUp = this.picture;
                pictDown = this.pictureDown;
            }
	        // A primary button uses its own color unless that color is Transparent. Otherwise the
	        // cell background is used. Text follows the same split between textColor and the cell
	        // fore color.
	        Color back = appearance.DrawPrimaryButton && this.buttonColor != Color.Transparent ? this.buttonColor : appearance.BackColor;
            Color fore = appearance.DrawPrimaryButton ? this.textColor : appearance.ForeColor;
            
            // The cell value decides the pressed state. Numeric values are converted to int, and a
            // failed conversion, such as an overflow, gives 0. For example, 1.0 becomes 1 and
            // draws pressed.
            int vValue = 0;
            if (Calculator.IsNumeric(value))
            {
                // convert the value to an integer
                try
                {
                    try 
                    {
                        vValue = Convert.ToInt32(value);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    vValue = 0;
                }
            }
            else if (value is string)
            {
                // Strings go through Parse. Empty text returns null, and Convert.ToInt32 turns
                // null into 0. So "1" is pressed, while "", "abc" and "2" are not.
                vValue = Convert.ToInt32(Parse(value.ToString()));
            }

		    // The graphics state is saved and clipping is narrowed to the cell so that button
		    // drawing cannot spill outside it. The state is restored after painting.
		    GraphicsState state = g.Save();
		    g.IntersectClip(r);
		    // A null appearance font falls back to the control default. When zoomed, a scaled font
		    // is created and disposed at the end of this method, so the appearance's own font is
		    // never disposed.
		    Font cellFont = appearance.Font;
		    if (cellFont == null)
		    {
			    cellFont = Control.DefaultFont;
		    }
            if (zoomFactor != 1)
            {
                cellFont = FontScaler.Scale(cellFont, zoomFactor);
            }
		    // Empty colors fall back to the appearance colors.
		    if (back == Color.Empty)
		    {
			    back = appearance.BackColor;
		    }
		    if (fore == Color.Empty)
		    {
			    fore = appearance.ForeColor;
		    }
		    // Lock colors are applied before selection colors, so a cell that is both locked and
		    // selected ends up with the selection colors wherever those are set.
		    if (isLocked)
		    {
			    if (!appearance.LockBackColor.IsEmpty)
			    {
				    back = appearance.LockBackColor;
			    }
			    if (!appearance.LockForeColor.IsEmpty)
			    {
				    fore = appearance.LockForeColor;
			    }
		    }
		    if (isSelected)
		    {
			    if (!appearance.SelectionBackColor.IsEmpty)
			    {
				    back = appearance.SelectionBackColor;
			    }
			    if (!appearance.SelectionForeColor.IsEmpty)
			    {
				    fore = appearance.SelectionForeColor;
			    }
		    }
		    // In grayscale mode, the pictures and the resolved colors are all passed through
		    // ElementWindowless.ToGrayscale before drawing.
		    if (appearance.IsGrayscale)
		    {
			    pictUp = ElementWindowless.ToGrayscale(pictUp);
			    pictDown = ElementWindowless.ToGrayscale(pictDown);
			    back = ElementWindowless.ToGrayscale(back);
			    fore = ElementWindowless.ToGrayscale(fore);
		    }

            // Without a primary button, no button face is drawn. The cell gets a flat background
            // fill, and then any enhanced conditional formatting is drawn over it.
            if (!appearance.DrawPrimaryButton)
            {
                using (SolidBrush sb = new SolidBrush(back))
                {
                    g.FillRectangle(sb, RectangleClamp.ClampRectangle(r));
                }

                RectangleF rectText = r;
                this.PaintEnhancedConditionalFormat(g, 
                    r, appearance, value, isSelected, isLocked, zoomFactor, ref rectText);

            }
            else
            {
                // Everything the static painter needs is gathered in one argument object. Focus
                // and mouse-over are always false because this draws a cell, not a live control.
                FpButtonPaintArgs args = new FpButtonPaintArgs();
                args.g = g;
                args.r = r;
                args.rectTextIn = r;
                args.backColor = back;
                args.foreColor = fore;
                args.font = cellFont;
                args.halign = this.ToHorizontalAlignment(appearance.HorizontalAlignment);
                args.valign = this.ToVerticalAlignment(appearance.VerticalAlignment);
                // Only the exact value 1 draws pressed. A value of 2, for example, draws released.
                args.pressed = (vValue == 1);
                args.focus = false;
                args.text = this.Text;
                args.textDown = this.TextDown;
                args.nAlign = this.TextAlign;
                args.textOrientation = this.TextOrientation;
                args.wordWrap = this.WordWrap;
                args.shadowSize = this.ShadowSize;
                // Border colors come from the properties and are converted to gray only in
                // grayscale mode.
                args.darkColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.DarkColor) : this.DarkColor;
                args.lightColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.LightColor) : this.LightColor;
                args.pictUp = pictUp;
                args.pictDown = pictDown;
                args.bLocked = isLocked;
                args.prefix = this.HotkeyPrefix;
                args.style = appearance.VisualStyles;
                args.mouseOver = false;
                args.backcolor2 = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.ButtonColor2) : this.buttonColor2;
                args.backstyle = this.BackgroundStyle;
                args.mode = this.GradientMode;
                args.rightToLeft = appearance.RightToLeft;
                args.txtRotationAngle = this.textRotationAngle;
                // Static painting always uses a text indent of 0, while the editor takes
                // appearance.TextIndent.
                args.txtIndent = 0;
                args.useVSBackColor = this.UseVisualStyleBackColor;
                args.isGrayScale = appearance.IsGrayscale;
                FpButton.DoPaint(args);
            }
            
            // Restores the clip and transform that were saved before drawing.
            g.Restore(state);
	        // Only the scaled font was created here. At zoom 1, cellFont is the appearance or
	        // default font and is left alone.
	        if (zoomFactor != 1)
	        {
		        cellFont.Dispose();
		        cellFont = null;
	        }
            // Disposes the thumbnails made for this zoomed paint. The stored pictures are
            // untouched.
            if (zoomPicture)
            {
		        if (pictUp != null)
			        pictUp.Dispose();
		        if (pictDown != null)
			        pictDown.Dispose();
            }
	        // In grayscale mode, the images returned by ToGrayscale above are disposed.
	        if (appearance.IsGrayscale)
	        {
		        if (pictUp != null)
		        {
			        pictUp.Dispose();
		        }
		        if (pictDown != null)
		        {
			        pictDown.Dispose();
		        }
	        }
        }

        /// <override/>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
	        // Padding is taken off the available size before measuring, and added back after
	        // measuring. This way the button is measured against the space it actually gets.
	        Rectangle rectPadding = BaseCellType.GetPaddedRectangle(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false);
	        size = rectPadding.Size;

            // Only the values that affect layout are set here: text, pictures, alignment,
            // orientation, wrapping, shadow, prefix and rotation. Colors play no part in the size.
            FpButtonPaintArgs args = new FpButtonPaintArgs();
            args.g = g;
            args.r = new Rectangle(new Point(0, 0), size);
            args.font = appearance.Font;
            args.text = this.Text;
            args.textDown = this.TextDown;
            args.nAlign = this.TextAlign;
            args.halign = this.ToHorizontalAlignment(appearance.HorizontalAlignment);
            args.valign = this.ToVerticalAlignment(appearance.VerticalAlignment);
            args.textOrientation = this.TextOrientation;
            args.wordWrap = this.WordWrap;
            args.shadowSize = this.ShadowSize;
            args.pictUp = this.Picture;
            args.pictDown = this.PictureDown;
            args.prefix = this.HotkeyPrefix;
            args.txtRotationAngle = this.textRotationAngle;
            args.txtIndent = 0;
            args.rightToLeft = appearance.RightToLeft;
            // The auto-size direction from the appearance tells FpButton which dimension to
            // compute.
            args.getPreferredSizeDirection = appearance.AutoSizeDirection;
            size = FpButton.GetPreferredSize(args);

	        
	        // A measured width below 1, as can happen with no text and no picture, falls back to
	        // 60. A height below 1 falls back to 20.
	        if (size.Width < 1)
	        {
		        size.Width = 60;
	        }
	        if (size.Height < 1)
	        {
		        size.Height = 20;
	        }
	       // The padding is added back so the result covers the whole cell.
	       size = BaseCellType.GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
	       return size;
        }

        #region also in ButtonCellType

        /// <summary>
        /// Gets or sets the background color of the FpButton.
        /// <para>When using this cell type, also see <see cref="FarPoint.Win.Spread.Appearance.DrawPrimaryButton"/>.</para>
        /// </summary>
        [DefaultValue(typeof(Color), "Control"), FpDescriptionAttribute("ButtonCellType.ButtonColor")]
        public Color ButtonColor
        {
            // The setter stores the raw color and forwards it to a live editor as its BackColor.
            // It does not apply the Empty or Transparent fallback that InitializeEditorControl
            // applies.
            get { return this.buttonColor; }
            set
            {
                this.buttonColor = value;
                if (this.editorButton != null)
                {
                    this.editorButton.BackColor = this.buttonColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an ampersand (&amp;) included in the text of the control 
        /// is interpreted as an access key prefix character.
        /// </summary>
        [DefaultValue(System.Drawing.Text.HotkeyPrefix.None), FpDescriptionAttribute("TextCellType.HotkeyPrefix")]
        public HotkeyPrefix HotkeyPrefix
        {
            // The new prefix mode is forwarded to a live editor.
            get { return this.hotkeyPrefix; }
            set
            {
                this.hotkeyPrefix = value;
                if (this.editorButton != null)
                {
                    this.editorButton.HotkeyPrefix = this.hotkeyPrefix;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text color of the FpButton.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlText"), FpDescriptionAttribute("ButtonCellType.TextColor")]
        public Color TextColor
        {
            // The text color is forwarded to a live editor as its ForeColor.
            get { return this.textColor; }
            set
            {
                this.textColor = value;
                if (this.editorButton != null)
                {
                    this.editorButton.ForeColor = this.textColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the dark line color of the FpButton.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlDark"), FpDescriptionAttribute("ButtonCellType.DarkColor")]
        public Color DarkColor
        {
            // The new dark line color is forwarded to a live editor.
            get { return this.darkColor; }
            set
            {
                this.darkColor = value;
                if (this.editorButton != null)
                {
                    this.editorButton.DarkColor = this.darkColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the light line color of the FpButton.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlLightLight"), FpDescriptionAttribute("ButtonCellType.LightColor")]
        public Color LightColor
        {
            // The new light line color is forwarded to a live editor.
            get { return this.lightColor; }
            set
            {
                this.lightColor = value;
                if (this.editorButton != null)
                {
                    this.editorButton.LightColor = this.lightColor;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Picture displayed on the FpButton.
        /// </summary>
        [DefaultValue(null), FpDescriptionAttribute("ButtonCellType.Picture"), TypeConverter(typeof(FarPoint.Win.FpImageConverter)), Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public Image Picture
        {
            get { return this.picture; }
            set
            {
                this.picture = value;

				// A Metafile is replaced with a bitmap copy made by CopyImageToBitmap before it is
				// stored or forwarded. Other image types are kept as given.
				if( this.picture is System.Drawing.Imaging.Metafile )
					this.picture = FarPoint.Win.Spread.CellType.ButtonCellType.CopyImageToBitmap( this.picture );

                if (this.editorButton != null)
                {
                    this.editorButton.Picture = this.picture;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Picture displayed on the FpButton when it is pressed.
        /// </summary>
        [DefaultValue(null), FpDescriptionAttribute("ButtonCellType.PictureDown"), TypeConverter(typeof(FarPoint.Win.FpImageConverter)), Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public Image PictureDown
        {
            get { return this.pictureDown; }
            set
            {
                this.pictureDown = value;

				// The down-state picture gets the same Metafile-to-bitmap conversion.
				if( this.pictureDown is System.Drawing.Imaging.Metafile )
					this.pictureDown = FarPoint.Win.Spread.CellType.ButtonCellType.CopyImageToBitmap( this.pictureDown );

                if (this.editorButton != null)
                {
                    this.editorButton.PictureDown = this.pictureDown;
                }
            }
        }

        /// <summary>
        /// Gets or sets the shadow size on the FpButton.
        /// </summary>
        [DefaultValue(1), FpDescriptionAttribute("ButtonCellType.ShadowSize")]
        public int ShadowSize
        {
            get { return this.shadowSize; }
            set
            {
                // Accepts 0 through 256 inclusive. For example, -1 or 257 throws an
                // ArgumentException with a resource message, and the old value and the editor stay
                // unchanged.
                if ((value >= 0) && (value <= 256))
                {
                    this.shadowSize = value;

                    if (this.editorButton != null)
                    {
                        this.editorButton.ShadowSize = this.shadowSize;
                    }
                }
                else
                {
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.ShadowSizeOutOfRange"), "value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the text displayed on the FpButton.
        /// </summary>
        [FpDescriptionAttribute("ButtonCellType.Text"), DefaultValue(null)]
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                // An empty string is stored as null, so "" and null both mean no text. This
                // matches Serialize, which skips empty text.
                if ((value != null) && (value.Length == 0))
                {
                    this.text = null;
                }
                else
                {
                    this.text = value;
                }
                if (this.editorButton != null)
                {
                    this.editorButton.Text = this.text;
                }
            }
        }

        /// <summary>
        /// Gets or sets text displayed on the FpButton when it is pressed.
        /// </summary>
        [FpDescriptionAttribute("ButtonCellType.TextDown"), DefaultValue(null)]
        public string TextDown
        {
            get
            {
                return this.textDown;
            }

            set
            {
                // The pressed text uses the same rule: an empty string is stored as null.
                if ((value != null) && (value.Length == 0))
                {
                    this.textDown = null;
                }
                else
                {
                    this.textDown = value;
                }

                if (this.editorButton != null)
                {
                    this.editorButton.TextDown = this.textDown;
                }
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the button text.
        /// </summary>
        [DefaultValue(TextOrientation.TextHorizontal), FpDescriptionAttribute("ButtonCellType.TextOrientation")]
        public TextOrientation TextOrientation
        {
            // The orientation is only stored here. The editor receives it in
            // InitializeEditorControl.
            get { return this.textOrientation; }
            set
            {
                this.textOrientation = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to use a visual style appearence for the control.
        /// <para>Set this property to false, so that you can use your own color through <see cref="ButtonColor"/></para>
        /// </summary>
        [DefaultValue(true), FpDescriptionAttribute("ButtonCellType.UseVisualStyleBackColor")]
        public bool UseVisualStyleBackColor
        {
            get { return this.useVisualStyleBackColor; }
            set
            {
                // The new flag is forwarded to a live editor.
                this.useVisualStyleBackColor = value;

                if (this.editorButton != null)
                    this.editorButton.UseVisualStyleBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the angle of text rotation.
        /// </summary>
        [FpDescriptionAttribute("EditBaseCellType.TextRotationAngle"), DefaultValue(0.0d), Editor(typeof(RotationAngleTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public double TextRotationAngle
        {
            get { return this.textRotationAngle; }
            set
            {
                // Accepts -90 through 90 degrees inclusive. For example, 90 is allowed and 90.5
                // throws, leaving the stored angle unchanged.
                if ((value < -90) || (value > 90))
                {
                    throw new ArgumentException();
                }
                this.textRotationAngle = value;
                if (this.editorButton != null)
                {
                    this.editorButton.TextRotationAngle = this.textRotationAngle;
                }
            }
        }

        /// <summary>
        /// Gets or sets where the text is displayed on the FpButton.
        /// </summary>
        [DefaultValue(ButtonTextAlign.TextBottomPictTop), FpDescriptionAttribute("ButtonCellType.TextAlign")]
        public ButtonTextAlign TextAlign
        {
            get { return this.textAlign; }
            set
            {
                // The new layout is forwarded to a live editor.
                this.textAlign = value;
                if (this.editorButton != null)
                {
                    this.editorButton.TextAlign = this.textAlign;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the button toggles its Value between 0 and 1 (only for the editor).
        /// </summary>
        [DefaultValue(false), FpDescriptionAttribute("ButtonCellType.TwoState")]
        public bool TwoState
        {
            get { return this.twoState; }
            set
            {
                // Toggling affects only the live editor. Painting reads pressed state from the
                // cell value, and GetEditorValue returns a value only when this is true.
                this.twoState = value;

                if (this.editorButton != null)
                {
                    this.editorButton.TwoState = this.twoState;
                }
            }
        }

        #endregion

        #region added to ButtonCellType

        /// <summary>
        /// Gets or sets the second color of the FpButton control's fill.
        /// <para>When using this cell type, also see <see cref="FarPoint.Win.Spread.Appearance.DrawPrimaryButton"/>.</para>
        /// </summary>
        [DefaultValue(typeof(Color), "SystemColors.ButtonFace"), FpDescriptionAttribute("ButtonCellType.ButtonColor2")]
        public Color ButtonColor2
        {
            get { return this.buttonColor2; }
            set
            {
                // The second fill color is forwarded to a live editor as BackColor2.
                this.buttonColor2 = value;
                if (this.editorButton != null)
                {
                    this.editorButton.BackColor2 = this.buttonColor2;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Linear gradient fill direction and  the arrangement of the linear gradient.
        /// </summary>
        [DefaultValue(LinearGradientMode.Horizontal), FpDescriptionAttribute("ButtonCellType.GradientMode")]
        public LinearGradientMode GradientMode
        {
            get { return this.gradientMode; }
            set
            {
                // The new gradient direction is forwarded to a live editor.
                this.gradientMode = value;
                if (this.editorButton != null)
                    this.editorButton.GradientMode = this.gradientMode;
            }
        }

        /// <summary>
        /// Gets or sets the style of background color and fill for the control.
        /// <para>When using this cell type, also see <see cref="FarPoint.Win.Spread.Appearance.DrawPrimaryButton"/>.</para>
        /// </summary>
        [DefaultValue(BackStyle.Default), FpDescriptionAttribute("ButtonCellType.BackgroundStyle")]
        public BackStyle BackgroundStyle
        {
            get { return this.backgroundStyle; }
            set
            {
                // The new background style is forwarded to a live editor.
                this.backgroundStyle = value;
                if (this.editorButton != null)
                    this.editorButton.BackgroundStyle = this.backgroundStyle;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text in the FpButton wraps at the end of a line.
        /// </summary>
        [DefaultValue(false), FpDescriptionAttribute("ButtonCellType.WordWrap")]
        public bool WordWrap
        {
            get { return this.wordWrap; }
            set
            {
                // The new wrap setting is forwarded to a live editor.
                this.wordWrap = value;
                if (this.editorButton != null)
                {
                    this.editorButton.WordWrap = this.wordWrap;
                }
            }
        }

        #endregion

        #region serialization code

        /// <summary>
        /// Save the property settings for this object to the specified text writer.
        /// </summary>
        /// <param name="w">The XmlTextWriter object used to write the object's property information into an XML file.</param>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            // The four main colors are always written. Deserialize reads them by these element
            // names.
            Serializer.SerializeColor(this.buttonColor, "ButtonColor", w);
            Serializer.SerializeColor(this.textColor, "TextColor", w);
            Serializer.SerializeColor(this.darkColor, "DarkColor", w);
            Serializer.SerializeColor(this.lightColor, "LightColor", w);

            // A picture element is written only when an image is set. A missing element leaves the
            // picture unchanged on load.
            if (this.picture != null)
            {
                Serializer.SerializeImage(this.picture, "Picture", w);
            }

            if (this.pictureDown != null)
            {
                Serializer.SerializeImage(this.pictureDown, "PictureDown", w);
            }

            // bool.ToString gives "True" or "False". Deserialize lowercases the text before
            // XmlConvert.ToBoolean, which accepts only the lowercase forms.
            w.WriteElementString("PictureZoomEffect", this.PictureZoomEffect.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShadowSize", this.shadowSize.ToString(CultureInfo.InvariantCulture));

            // Null or empty text is skipped, which matches the setters that store "" as null.
            if ((this.text != null) && (this.text.Length > 0))
            {
                Serializer.SerializeString(this.text, "Text", w);
            }
            if ((this.textDown != null) && (this.textDown.Length > 0))
            {
                Serializer.SerializeString(this.textDown, "TextDown", w);
            }

            Serializer.SerializeEnum(this.textAlign, "TextAlign", w);
            Serializer.SerializeEnum(this.textOrientation, "TextOrientation", w);
            w.WriteElementString("TwoState", this.twoState.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("WordWrap", this.wordWrap.ToString(CultureInfo.InvariantCulture));

            Serializer.SerializeEnum(this.hotkeyPrefix, "HotkeyPrefix", w);

            Serializer.SerializeColor(this.buttonColor2, "ButtonColor2", w);
            Serializer.SerializeEnum(this.gradientMode, "GradientMode", w);
            Serializer.SerializeEnum(this.backgroundStyle, "BackgroundStyle", w);
            // The angle is written only when it is nonzero. On load, a missing element leaves the
            // current angle in place.
            if(this.textRotationAngle != 0.0d)
                Serializer.SerializeObject(this.textRotationAngle, "TextRotationAngle", w);
            // The visual-style flag is always written, using the same "True"/"False" form as the
            // other booleans.
            w.WriteElementString("UseVisualStyleBackColor", this.useVisualStyleBackColor.ToString(CultureInfo.InvariantCulture));

            return true;
        }

        /// <summary>
        /// Load the property settings for this object from the specified XML reader.
        /// </summary>
        /// <param name="r">The XmlTextReader object used to read the object's property information from the XML file.</param>        
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
		{
			// Each flag marks which element is currently open. A text node is applied to the first
			// set flag in the chain below, and the matching end element clears that flag. Element
			// names not listed are passed over.
			bool button = false;
            bool text = false;
            bool darkColor = false;
            bool lightColor = false;
            bool picture = false;
            bool pictureDown = false;
            bool shadowSize = false;
            bool textAlign = false;
            bool textOrientation = false;
            bool twostate = false;
            bool wordwrap = false;
            bool prefix = false;
            bool button2 = false;
            bool gMode = false;
            bool bStyle = false;
            bool textRotAngle = false;
            bool useVSb = false;
            bool zoom = false;

            // An empty element has no children, so nothing is read and the current settings stay.
            if (!r.IsEmptyElement)
            {
                // Only element, text and end-element nodes are handled. All other node types are
                // ignored.
                while (r.Read())
                {
                    switch (r.NodeType)
                    {
                        case System.Xml.XmlNodeType.Element:
                            {
                                if (r.Name.Equals("ButtonColor"))
                                {
                                    button = true;
                                }
                                else if (r.Name.Equals("TextColor"))
                                {
                                    text = true;
                                }
                                else if (r.Name.Equals("DarkColor"))
                                {
                                    darkColor = true;
                                }
                                else if (r.Name.Equals("LightColor"))
                                {
                                    lightColor = true;
                                }
                                else if (r.Name.Equals("Picture"))
                                {
                                    picture = true;
                                }
                                else if (r.Name.Equals("PictureDown"))
                                {
                                    pictureDown = true;
                                }
                                else if (r.Name.Equals("ShadowSize"))
                                {
                                    shadowSize = true;
                                }
                                else if (r.Name.Equals("Text"))
                                {
                                    // Text and TextDown are read at once from the element by
                                    // DeserializeString, instead of waiting for a text node, and
                                    // they go through the setters that turn "" into null.
                                    this.Text = Serializer.DeserializeString(r);
                                }
                                else if (r.Name.Equals("TextDown"))
                                {
                                    this.TextDown = Serializer.DeserializeString(r);
                                }
                                else if (r.Name.Equals("TextAlign"))
                                {
                                    textAlign = true;
                                }
                                else if (r.Name.Equals("TextOrientation"))
                                {
                                    textOrientation = true;
                                }
                                else if (r.Name.Equals("TwoState"))
                                {
                                    twostate = true;
                                }
                                else if (r.Name.Equals("WordWrap") || r.Name.Equals("WrapText"))
                                {
                                    wordwrap = true;
                                }
                                else if (r.Name.Equals("HotkeyPrefix"))
                                {
                                    prefix = true;
                                }
                                else if (r.Name.Equals("ButtonColor2"))
                                {
                                    button2 = true;
                                }
                                else if (r.Name.Equals("GradientMode"))
                                {
                                    gMode = true;
                                }
                                else if (r.Name.Equals("BackgroundStyle"))
                                {
                                    bStyle = true;
                                }
                                else if (r.Name.Equals("TextRotationAngle"))
                                {
                                    textRotAngle = true;
                                }
                                else if (r.Name.Equals("UseVisualStyleBackColor"))
                                {
                                    useVSb = true;
                                }
                                else if (r.Name.Equals("PictureZoomEffect"))
                                {
                                    zoom = true;
                                }
                                break;
                            }
                        case System.Xml.XmlNodeType.Text:
                            {
                                // Values go through the public setters wherever possible, so a
                                // live editor also receives them.
                                if (button)
                                {
                                    this.ButtonColor = Serializer.DeserializeColorValue(r.Value);
                                }
                                else if (text)
                                {
                                    this.TextColor = Serializer.DeserializeColorValue(r.Value);
                                }
                                else if (darkColor)
                                {
                                    this.DarkColor = Serializer.DeserializeColorValue(r.Value);
                                }
                                else if (lightColor)
                                {
                                    this.LightColor = Serializer.DeserializeColorValue(r.Value);
                                }
                                else if (picture)
                                {
                                    this.Picture = Serializer.DeserializeImage(r.Value);
                                }
                                else if (pictureDown)
                                {
                                    this.PictureDown = Serializer.DeserializeImage(r.Value);
                                }
                                else if (shadowSize)
                                {
                                    // Using the property means a value outside 0 to 256 throws
                                    // here.
                                    this.ShadowSize = XmlConvert.ToInt32(r.Value);
                                }
                                else if (textAlign)
                                {
                                    this.TextAlign = (ButtonTextAlign)Serializer.DeserializeEnumValue(r.Value, typeof(ButtonTextAlign));
                                }
                                else if (textOrientation)
                                {
                                    this.TextOrientation = (TextOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(TextOrientation));
                                }
                                else if (twostate)
                                {
                                    // The text is lowercased because XmlConvert.ToBoolean rejects
                                    // "True". For example, "True" becomes "true", which parses to
                                    // true.
                                    this.TwoState = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (wordwrap)
                                {
                                    this.WordWrap = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (prefix)
                                {
                                    this.HotkeyPrefix = (HotkeyPrefix)Serializer.DeserializeEnumValue(r.Value, typeof(HotkeyPrefix));
                                }
                                else if (button2)
                                {
                                    this.ButtonColor2 = Serializer.DeserializeColorValue(r.Value);
                                }
                                else if (gMode)
                                {
                                    this.GradientMode = (LinearGradientMode)Serializer.DeserializeEnumValue(r.Value, typeof(LinearGradientMode));
                                }
                                else if (bStyle)
                                {
                                    this.BackgroundStyle = (BackStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BackStyle));
                                }
                                else if (textRotAngle)
                                {
                                    // The angle is assigned to the field directly, so it skips the
                                    // -90 to 90 check and is not forwarded to a live editor.
                                    this.textRotationAngle = XmlConvert.ToDouble(r.Value);
                                }
                                else if (useVSb)
                                {
                                    // The flag is written to the field directly and is not
                                    // forwarded to a live editor.
                                    this.useVisualStyleBackColor = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (zoom)
                                {
                                    this.PictureZoomEffect = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                break;
                            }
                        case System.Xml.XmlNodeType.EndElement:
                            {
                                // A flag is cleared only when it is set and the closing name
                                // matches it. For a wrap element, the closing name can be either
                                // of its two accepted names.
                                if (button && r.Name.Equals("ButtonColor"))
                                {
                                    button = false;
                                }
                                else if (text && r.Name.Equals("TextColor"))
                                {
                                    text = false;
                                }
                                else if (darkColor && r.Name.Equals("DarkColor"))
                                {
                                    darkColor = false;
                                }
                                else if (lightColor && r.Name.Equals("LightColor"))
                                {
                                    lightColor = false;
                                }
                                else if (picture && r.Name.Equals("Picture"))
                                {
                                    picture = false;
                                }
                                else if (pictureDown && r.Name.Equals("PictureDown"))
                                {
                                    pictureDown = false;
                                }
                                else if (shadowSize && r.Name.Equals("ShadowSize"))
                                {
                                    shadowSize = false;
                                }
                                else if (textAlign && r.Name.Equals("TextAlign"))
                                {
                                    textAlign = false;
                                }
                                else if (textOrientation && r.Name.Equals("TextOrientation"))
                                {
                                    textOrientation = false;
                                }
                                else if (twostate && r.Name.Equals("TwoState"))
                                {
                                    twostate = false;
                                }
                                else if (wordwrap && (r.Name.Equals("WordWrap") || r.Name.Equals("WrapText")))
                                {
                                    wordwrap = false;
                                }
                                else if (prefix && r.Name.Equals("HotkeyPrefix"))
                                {
                                    prefix = false;
                                }
                                else if (button2 && r.Name.Equals("ButtonColor2"))
                                {
                                    button2 = false;
                                }
                                else if (gMode && r.Name.Equals("GradientMode"))
                                {
                                    gMode = false;
                                }
                                else if (bStyle && r.Name.Equals("BackgroundStyle"))
                                {
                                    bStyle = false;
                                }
                                else if (textRotAngle && r.Name.Equals("TextRotationAngle"))
                                {
                                    textRotAngle = false;
                                }
                                else if (useVSb && r.Name.Equals("UseVisualStyleBackColor"))
                                {
                                    useVSb = false;
                                }
                                else if (zoom && r.Name.Equals("PictureZoomEffect"))
                                {
                                    zoom = false;
                                }
                                break;
                            }
                    }
                }
            }
            // Always reports success. Malformed values surface as exceptions from the parsing
            // calls instead.
            return true;
        }

        #endregion

        /// <summary>
        /// Copies the image into a bitmap of the same size and pixel format.
        /// </summary>
        /// <param name="img"></param>
        /// <returns>The bitmap copy.</returns>
        static internal System.Drawing.Image CopyImageToBitmap( System.Drawing.Image img )
		{
			// Makes a raster copy with the source's width, height and pixel format, and draws the
			// source at the origin. The Graphics object is disposed, and the new bitmap is handed
			// to the caller.
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap( img.Width, img.Height, img.PixelFormat );
			using( System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage( bmp ) )
				gr.DrawImage( img, 0, 0 );

			return bmp;

		}

        #region IReuseEditorControl2 メンバ

        /// <override/>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // A control that is not an FpButton is ignored, and editorButton is left as it was.
            FpButton editor = control as FpButton;
            if (editor == null)
                return;

            // The editor background falls back to the cell background when the button color is
            // Transparent, or when it is Empty and the cell background is not Transparent. For
            // example, Empty with a white cell gives white, and Empty with a Transparent cell
            // stays Empty.
            Color backColor = this.buttonColor, foreColor = this.textColor;
            if ((backColor == Color.Empty && appearance.BackColor != Color.Transparent) || backColor == Color.Transparent)
                backColor = appearance.BackColor;

            // The text color falls back to the cell fore color only when it is Empty and the cell
            // fore color is not Transparent.
            if (foreColor == Color.Empty && appearance.ForeColor != Color.Transparent)
                foreColor = appearance.ForeColor;

            // properties common with other cell types or from an IReuseEditorControl interface
            editor.TwoState = this.twoState;
            editor.WordWrap = this.wordWrap;
            editor.DarkColor = this.darkColor;
            editor.LightColor = this.lightColor;
            // The zoom factor and zoom-effect flag are set on the editor together with the
            // pictures, so it can scale them as PaintCell does.
            editor.ZoomFactor = zoomFactor;
            editor.PictureZoomEffect = this.pictureZoomEffect;
            editor.Picture = this.picture;
            editor.PictureDown = this.pictureDown;
            editor.ShadowSize = this.shadowSize;
            editor.Text = this.text;
            editor.TextDown = this.textDown;
            editor.TextAlign = this.textAlign;
            editor.TextOrientation = this.textOrientation;
            editor.BackColor = backColor;
            editor.ForeColor = foreColor;
            editor.HotkeyPrefix = this.hotkeyPrefix;

            // Visual styles come from the cell appearance, not from a property of this type.
            editor.VisualStyles = appearance.VisualStyles;

            // properties added to ButtonCellType
            editor.BackColor2 = this.buttonColor2;
            editor.GradientMode = this.gradientMode;
            editor.BackgroundStyle = this.backgroundStyle;

            // properties added to FpButton
            editor.TextRotationAngle = this.textRotationAngle;
            // The editor takes the appearance text indent, although static painting uses 0.
            editor.TextIndent = appearance.TextIndent;
            editor.UseVisualStyleBackColor = this.useVisualStyleBackColor;

            // At zoom 1, the appearance font is used directly. Otherwise a scaled font is created
            // and given to the editor.
            Font font = appearance.Font;
            if (zoomFactor != 1)
            {
                font = FontScaler.Scale(appearance.Font, zoomFactor);
            }
            editor.Font = font;
            // The alignments use the same mapping as painting, so the editor and the static cell
            // lay out text alike.
            editor.HorizontalAlignment = ToHorizontalAlignment(appearance.HorizontalAlignment);
            editor.VerticalAlignment = ToVerticalAlignment(appearance.VerticalAlignment);

            // Storing the control makes the property setters forward changes to it until
            // StopEditing or CancelEditing clears the reference.
            this.editorButton = editor;
        }

        /// <override/>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // Gets a reusable editor for the parent through BaseCellType.GetReusableEditorControl.
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <override/>
        public bool IsReusable(Control control)
        {
            // Any FpButton counts as reusable because InitializeEditorControl resets every setting
            // it uses.
            return control is FpButton;
        }
        #endregion


        /// <summary>
        /// Gets or sets whether picture is zoomed.
        /// If the value is true, Picture and PictureDown are scaled when the panel is enlarged by zoom and the scaled pictures are used.
        /// </summary>
        [DefaultValue(false), 
       FpDescriptionAttribute("ButtonCellType.PictureZoomEffect")]
        public bool PictureZoomEffect
        {
            get { return this.pictureZoomEffect; }
            set
            {
                // An unchanged value does nothing. A changed value is stored and, while editing,
                // forwarded to the live editor.
                if (this.pictureZoomEffect != value)
                {
                    this.pictureZoomEffect = value;

                    if (this.editorButton != null)
                    {
                        this.editorButton.PictureZoomEffect = value; 
                    }
                }
            }
        }
    }
}
