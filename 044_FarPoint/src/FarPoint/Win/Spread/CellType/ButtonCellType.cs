/*
 * Draws a spreadsheet cell as a push button and lets it be edited as one, either as a plain button
 * or as a two-state toggle. PaintCell gathers colors from the cell type and the Appearance,
 * applying lock, selection and grayscale rules. It turns the cell value into a pressed state and
 * passes everything to FpButton.DoPaint, and GetPreferredSize measures through
 * FpButton.GetPreferredSize in the same way. For editing, an FpButton is created or handed in,
 * InitializeEditorControl copies every setting onto it and keeps it in editorButton, and property
 * setters push later changes to that live editor until StopEditing or CancelEditing drops it.
 * Settings persist through versioned binary serialization and through XML elements, and the class
 * also serves as its own spreadsheet formatter, which reports every value as plain text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;

using System.ComponentModel;

using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;

using FarPoint.Win;

using System.Drawing.Printing;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Represents a cell type of a button.
	/// </summary>
	[
	Serializable,
	FpDescription("ButtonCellType")
	]
    public class ButtonCellType : BaseCellType, ISerializeSupport, ISerializable, IWordWrapSupport, IReuseEditorControl2, IReuseEditorControl, ITextOrientationSupport, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.IFormatter
	{
		#region Internal Data Members

		/// <summary>
		/// The FpButton of the edit in progress, or null when none is active.
		/// InitializeEditorControl sets it, GetEditorValue and SetEditorValue read and write its
		/// Value, and StopEditing and CancelEditing set it back to null. While it is non-null, most
		/// property setters forward their new value to it so the visible editor follows the change.
		/// </summary>
		internal FpButton editorButton;

		#endregion

		#region private fields

		/// <summary>
		/// Face and text colors of the button. PaintCell uses them only when
		/// Appearance.DrawPrimaryButton is true, and a Transparent buttonColor is replaced by the
		/// appearance back color.
		/// </summary>
		private Color buttonColor = SystemColors.Control; 
		private Color textColor = SystemColors.ControlText; 
		/// <summary>
		/// Shadow and highlight colors for the button's bevel. They are passed to FpButton when
		/// painting and when editing, and are converted to grayscale when the appearance asks for
		/// it.
		/// </summary>
		private Color darkColor = SystemColors.ControlDark; 
		private Color lightColor = SystemColors.ControlLightLight;

		/// <summary>
		/// Images for the normal and the pressed state. The Picture and PictureDown setters store a
		/// metafile as a bitmap copy, so these fields hold bitmaps whenever they were set through
		/// the properties.
		/// </summary>
		private Image picture = null;
		private Image pictureDown = null;
		/// <summary>
		/// Bevel shadow offset in pixels; the ShadowSize setter keeps it in the range 0 to 256.
		/// </summary>
		private int shadowSize = 1;
		/// <summary>
		/// Button captions for the normal and the pressed state; the setters turn an empty string
		/// into null, so null means no caption.
		/// </summary>
		private string text = null;
		private string textDown = null;
		private ButtonTextAlign textAlign;
        private TextOrientation textOrientation = TextOrientation.Default;
		private bool twoState = false;
		private bool wordWrap = false;
        private bool pictureZoomEffect = false;
        private HotkeyPrefix hotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
        private bool useVisualStyleBackColor = true;

        private Color buttonColor2 = SystemColors.ButtonFace;
        /// <summary>
        /// Text rotation in degrees; the TextRotationAngle setter keeps it between -90 and 90
        /// inclusive.
        /// </summary>
        private double textRotationAngle = 0d;  
		private LinearGradientMode gradientMode = LinearGradientMode.Horizontal;
		private BackStyle backStyle = BackStyle.Color;

		#endregion

		#region Schema definitions

		/// <summary>
		/// Written as the first value by GetObjectData. The deserializing constructor compares the
		/// stored number against thresholds and reads only the keys that version contains. For
		/// example, a stream saved with version 1 has mtextOrientation but no mprefix, so
		/// HotkeyPrefix stays None.
		/// </summary>
		private const int SaveVersion = 5;

		#endregion

		#region " Constructors / Destructor / Initializer "

		/// <summary>
		/// Constructs an empty button cell type.
		/// </summary>
		public ButtonCellType()
		{
		}

		/// <summary>
		/// Creates a copy of this button cell type.
		/// </summary>
		public ButtonCellType(ButtonCellType bct)
		{
			// Copies every setting field by field. Picture and PictureDown are reference
			// assignments, so the copy and the source share the same Image objects. editorButton
			// is not copied, which leaves the copy without a live editor.
			buttonColor = bct.buttonColor;
			textColor = bct.textColor;
			darkColor = bct.darkColor;
			lightColor = bct.lightColor;

			picture = bct.picture;
			pictureDown = bct.pictureDown;
			shadowSize = bct.shadowSize;
			text = bct.text;
			textDown = bct.textDown;
			textAlign = bct.textAlign;

			twoState = bct.twoState;
			wordWrap = bct.wordWrap;
			this.textOrientation = bct.textOrientation;
			hotkeyPrefix = bct.hotkeyPrefix;
            backStyle = bct.backStyle;
            gradientMode = bct.gradientMode;
            buttonColor2 = bct.buttonColor2;
            this.useVisualStyleBackColor = bct.useVisualStyleBackColor;
            this.textRotationAngle = bct.textRotationAngle;
            this.pictureZoomEffect = bct.pictureZoomEffect;
		}

		/// <summary>
		/// Deserializes the button cell.
		/// </summary>
		protected ButtonCellType(SerializationInfo info, StreamingContext context)
		{
			// The version is read before anything else, because each later block is gated on it
			// and reading a key the stream lacks would fail.
			int ver = info.GetInt32("ButtonCellType_saveVersion");
			
			buttonColor = (Color)info.GetValue("mbuttonColor", typeof(Color));
			textColor = (Color)info.GetValue("mtextColor", typeof(Color));
			darkColor = (Color)info.GetValue("mdarkColor", typeof(Color));
			lightColor = (Color)info.GetValue("mlightColor", typeof(Color));

			picture = (Image)info.GetValue("mpicture", typeof(Image));
			pictureDown = (Image)info.GetValue("mpictureDown", typeof(Image));
            // Only version 5 and later streams contain pictureZoomEffect; older ones keep the
            // field default of false.
            if (ver > 4)
            {
                pictureZoomEffect = (bool)info.GetBoolean("pictureZoomEffect");
            }
			// These keys exist in every version, so they are read without a version check.
			shadowSize = info.GetInt32("mshadowSize");
			text = info.GetString("mtext");
			textDown = info.GetString("mtextDown");
			textAlign = (ButtonTextAlign)info.GetValue("mtextAlign", typeof(ButtonTextAlign));
			
			twoState = info.GetBoolean("mtwoState");
			wordWrap = info.GetBoolean("mwrapText");

			// Version 0 streams have no orientation key, so the default orientation is assigned
			// explicitly.
			if (ver > 0)
				textOrientation = (TextOrientation)info.GetValue("mtextOrientation", typeof(TextOrientation));
			else
				textOrientation = TextOrientation.Default;

			// HotkeyPrefix appears from version 2 on; earlier streams keep None.
			if (ver > 1)
				hotkeyPrefix = (HotkeyPrefix)info.GetValue("mprefix", typeof(HotkeyPrefix));

			// Gradient color, gradient mode and background style appear from version 4 on; earlier
			// streams keep ButtonFace, Horizontal and BackStyle.Color.
			if (ver > 3)
			{
                buttonColor2 = (Color)info.GetValue("backColor2", typeof(Color));
				gradientMode = (LinearGradientMode)info.GetValue("mode", typeof(LinearGradientMode));
                backStyle = (BackStyle)info.GetValue("style", typeof(BackStyle));
			}
			// The rotation angle and the visual-style back color flag are read under the same
			// version test; when they are absent they stay 0 and true.
			if (ver > 3)
			{
                textRotationAngle = info.GetDouble("textRotationAngle");
                useVisualStyleBackColor = info.GetBoolean("useVSBackColor");
			}
		}
		#endregion

		#region " IFormatter Members "

		/// <summary>
		/// Returns this instance whatever culture is passed, so the formatter members below
		/// describe a formatter with no format code.
		/// </summary>
		GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(CultureInfo culture)
		{
			return this;
		}

		/// <summary>
		/// The formatter has no culture, an empty format code and no sections, which tells callers
		/// that no number or date format applies.
		/// </summary>
		CultureInfo GrapeCity.Spreadsheet.IFormatter.Culture
		{
			get { return null; }
		}

		string GrapeCity.Spreadsheet.IFormatter.FormatCode
		{
			get { return string.Empty; }
		}

		int GrapeCity.Spreadsheet.IFormatter.SectionCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Every format-content query answers false: the button formatter never holds currency,
		/// date, time, fraction, grouping, number, percentage or scientific parts.
		/// </summary>
		bool GrapeCity.Spreadsheet.IFormatter.ContainsCurrencyFormat(int sectionIndex)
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

		bool GrapeCity.Spreadsheet.IFormatter.ContainsGroupSeparator(int sectionIndex)
		{
			return false;
		}

		bool GrapeCity.Spreadsheet.IFormatter.ContainsNumberFormat(int sectionIndex)
		{
			return false;
		}

		bool GrapeCity.Spreadsheet.IFormatter.ContainsPercentage(int sectionIndex)
		{
			return false;
		}

		bool GrapeCity.Spreadsheet.IFormatter.ContainsScientificFormat(int sectionIndex)
		{
			return false;
		}

		bool GrapeCity.Spreadsheet.IFormatter.ContainsTimeFormat()
		{
			return false;
		}

		/// <summary>
		/// No section has decimals, so the decimal part length is 0 for any index.
		/// </summary>
		int GrapeCity.Spreadsheet.IFormatter.GetDecimalPartLength(int sectionIndex)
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

		bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsNumeric(double value)
		{
			return false;
		}

		/// <summary>
		/// Both overloads answer true for any value, so callers treat everything shown in a button
		/// cell as text rather than as a number.
		/// </summary>
		bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(double value)
		{
			return true;
		}

		bool GrapeCity.Spreadsheet.IFormatter.IsFormattedAsText(object value)
		{
			return true;
		}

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
		/// No format code parsing takes place, so false is returned for any text and mode.
		/// </summary>
		bool GrapeCity.Spreadsheet.IFormatter.Parse(string text, GrapeCity.Spreadsheet.NumberFormatConvertMode mode)
		{
			return false;
		}

		/// <summary>
		/// Each Format overload passes the value to Format and wraps the resulting string with
		/// default display style and color, so no formatter-driven coloring is applied.
		/// </summary>
		GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(DateTime value, GrapeCity.Spreadsheet.FormatOptions options)
		{
			return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), default(GrapeCity.Spreadsheet.DisplayValueStyle), default(GrapeCity.Spreadsheet.FormatColorEnum));
		}

		GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(TimeSpan value, GrapeCity.Spreadsheet.FormatOptions options)
		{
			return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), default(GrapeCity.Spreadsheet.DisplayValueStyle), default(GrapeCity.Spreadsheet.FormatColorEnum));
		}

		GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(double value, GrapeCity.Spreadsheet.FormatOptions options)
		{
			return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), default(GrapeCity.Spreadsheet.DisplayValueStyle), default(GrapeCity.Spreadsheet.FormatColorEnum));
		}

		GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(string value, GrapeCity.Spreadsheet.FormatOptions options)
		{
			return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), default(GrapeCity.Spreadsheet.DisplayValueStyle), default(GrapeCity.Spreadsheet.FormatColorEnum));
		}

		GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(bool value, GrapeCity.Spreadsheet.FormatOptions options)
		{
			return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), default(GrapeCity.Spreadsheet.DisplayValueStyle), default(GrapeCity.Spreadsheet.FormatColorEnum));
		}

		GrapeCity.Spreadsheet.FormatResult GrapeCity.Spreadsheet.IFormatter.Format(object value, GrapeCity.Spreadsheet.FormatOptions options)
		{
			return GrapeCity.Spreadsheet.FormatResult.Create(Format(value), default(GrapeCity.Spreadsheet.DisplayValueStyle), default(GrapeCity.Spreadsheet.FormatColorEnum));
		}

		/// <summary>
		/// Delegates to Parse, so text becomes an int, 0 for unparsable text, or null for an empty
		/// string.
		/// </summary>
		object GrapeCity.Spreadsheet.IFormatter.ParseText(string text)
		{
			return Parse(text);
		}

		#endregion

		#region " ISerializable members "

		/// <summary>
		/// Demands serialization-formatter permission both at link time and at run time before the
		/// object's state is written out.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter),
		SecurityPermission(SecurityAction.Demand, Flags=SecurityPermissionFlag.SerializationFormatter)
		]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key names and order here must match the deserializing constructor. The version
			// goes first because that constructor reads it before any other key to decide which
			// keys to expect.
			info.AddValue("ButtonCellType_saveVersion", SaveVersion);

			info.AddValue("mbuttonColor", buttonColor);
			info.AddValue("mtextColor", textColor);
			info.AddValue("mdarkColor", darkColor);
			info.AddValue("mlightColor", lightColor);

			// The images are added as objects, so they are serialized by the Image type's own
			// serialization. The pictureZoomEffect key must be present because readers at version
			// 5 and later read it unconditionally.
			info.AddValue("mpicture", picture);
			info.AddValue("mpictureDown", pictureDown);
            info.AddValue("pictureZoomEffect", pictureZoomEffect);
			info.AddValue("mshadowSize", shadowSize);
			info.AddValue("mtext", text);
			info.AddValue("mtextDown", textDown);
			info.AddValue("mtextAlign", textAlign);

			info.AddValue("mtwoState", twoState);
			info.AddValue("mwrapText", wordWrap);
			// Orientation, prefix, gradient and rotation keys are always written at the current
			// version, which satisfies all the version-gated reads in the constructor.
			info.AddValue("mtextOrientation", textOrientation);
			info.AddValue("mprefix", hotkeyPrefix);
            info.AddValue("backColor2", buttonColor2);
			info.AddValue("mode", gradientMode);
			info.AddValue("style", backStyle);
            info.AddValue("textRotationAngle", textRotationAngle);
            info.AddValue("useVSBackColor", useVisualStyleBackColor);
		}

		#endregion

		#region " Implementations of ISerializeSupport "
		/// <summary>
		/// Maps the cell's horizontal alignment onto the button's HorizontalAlignment. Left,
		/// Center, Right, Justify and Distributed map one to one, and any value not listed falls
		/// back to Center.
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
					return HorizontalAlignment.Center;
			}
		}
		/// <summary>
		/// Same mapping for vertical alignment: Top, Center, Bottom, Justify and Distributed map
		/// directly, and any other value becomes Center.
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
					return VerticalAlignment.Center;
			}
		}
		#endregion

		#region " ICellType Members "

		/// <summary>
		/// Null becomes an empty string. A CalcError is turned into its error text through
		/// FormulaEngine.UnparseError, and any other value uses ToString; for example, the int 1
		/// becomes "1".
		/// </summary>
		public override string Format(object o)
		{
			if (o == null)
				return string.Empty;
			if (o is GrapeCity.CalcEngine.CalcError)
			{
				GrapeCity.CalcEngine.CalcError v = (GrapeCity.CalcEngine.CalcError)o;
				return GrapeCity.CalcEngine.FormulaEngine.UnparseError(v);
			}
			return o.ToString();
		}

		/// <summary>
		/// Null or empty input returns null rather than 0, so an empty cell stays empty. Otherwise
		/// int.TryParse runs with NumberStyles.Any and the invariant culture, and its result is
		/// returned whether it succeeds or not. "1" gives 1, while "abc" or "1.5" fail and give 0.
		/// </summary>
		public override object Parse(string s)
		{
			if ((s == null) || (s.Length == 0))
				return null;
			int newValue = 0;
			int.TryParse(s, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out newValue);
			return newValue;
		}

		/// <summary>
		/// Creates a new FpButton on each call. InitializeEditorControl configures it and stores it
		/// in editorButton, so it must run before GetEditorValue or SetEditorValue can see the
		/// editor.
		/// </summary>
		public override Control GetEditorControl(Appearance appearance, float zoomFactor)
		{
			editorButton = new FpButton();
			InitializeEditorControl(editorButton, appearance, zoomFactor);
			return editorButton;
		}

		/// <summary>
		/// Returns the editor's Value only when an editor exists, is not disposed, and the cell is
		/// two-state. A plain push button always yields null.
		/// </summary>
		public override object GetEditorValue()
		{
			if (!(editorButton == null) && !(editorButton.IsDisposed))
			{
				if (!(twoState))
					return null;
				return editorButton.Value;
			}
			else
				return null;
		}

		/// <summary>
		/// Without an editor there is nothing to update. Null and DBNull set the editor to 0. Any
		/// other value goes through Convert.ToInt32, and the inner catch turns any conversion
		/// failure into an ArgumentException that the outer catch maps to 0. For example, "1" gives
		/// 1 and "x" gives 0.
		/// </summary>
		public override void SetEditorValue(object value)
		{
			if (editorButton == null)
				return;
			if ((value != null) && (value != System.DBNull.Value))
			{
				try
				{
					try
					{
						editorButton.Value = Convert.ToInt32(value,CultureInfo.InvariantCulture);
					}
					catch
					{
						throw new ArgumentException();
					}
				}
				catch (ArgumentException)
				{
					editorButton.Value = 0;
				}
			}
			else
				editorButton.Value = 0;
		}

        /// <summary>
        /// Nothing needs preparing when editing starts, so selectAll and autoClipboard have no
        /// effect on a button.
        /// </summary>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
        }

		/// <summary>
		/// Raises the canceled event first and then forgets the editor; the control itself is not
		/// disposed here.
		/// </summary>
		public override void CancelEditing()
		{
			FireEditingCanceled();
			if (editorButton != null)
				editorButton = null;
		}

		/// <summary>
		/// Raises the stopped event, forgets the editor, and always reports that editing stopped.
		/// </summary>
		public override bool StopEditing()
		{
			FireEditingStopped();
			if (editorButton != null)
				editorButton = null;
			return true;
		}

		/// <summary>
		/// Space without Alt is claimed by this cell type; Alt+Space and every other key are not.
		/// </summary>
		public override bool IsReservedKey(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Space) && (!e.Alt))
				return true;
			return false;
		}

		/// <summary>
		/// Cell padding is removed first, so a point inside the padding returns null and only the
		/// button area returns this cell type.
		/// </summary>
		public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
		{
			rc = ApplyCellPadding (appearance.CellPadding,rc,zoomFactor);
			if (rc.Contains(x, y))
				return this;
			return null;
		}

        /// <summary>
        /// The arrow cursor is shown over the reserved area whatever object is passed.
        /// </summary>
        public override Cursor GetReservedCursor(object o)
		{
			return Cursors.Arrow;
		}

		/// <summary>
		/// Paints the cell without an editor. It resolves the images, colors, pressed state and
		/// font, then either draws a full button through FpButton.DoPaint or, when
		/// DrawPrimaryButton is off, only fills the background and applies conditional formatting.
		/// Temporary fonts and images created here are disposed before returning.
		/// </summary>
		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
            // When padding exists, the whole cell is first filled with the appearance back color
            // so the padding band shows it. The rectangle is then shrunk, and painting stops if
            // nothing is left.
            if (!appearance.CellPadding.IsEmpty)
            {
                using (SolidBrush sb = new SolidBrush(appearance.BackColor))
                {
                    g.FillRectangle(sb, RectangleClamp.ClampRectangle(r));
                }

				r = ApplyCellPadding(appearance.CellPadding,r,zoomFactor);
	
                if (r == Rectangle.Empty)
                    return;
            }

            Image pict = null, pict2 = null;

            // Scaled copies are used only when zoom is not 1 and PictureZoomEffect is on. Each
            // size is truncated to int: a 32x32 picture at zoom 1.5 becomes 48x48, and at 0.4
            // becomes 12x12. Without the effect the original images are drawn as they are.
            bool thumbnail = (zoomFactor != 1f && PictureZoomEffect);
            if (thumbnail)
            {
                if (this.picture != null)
                    pict = this.picture.GetThumbnailImage((int)(this.picture.Width * zoomFactor), (int)(this.picture.Height * zoomFactor), null, IntPtr.Zero);
                if (pictureDown != null)
                    pict2 = pictureDown.GetThumbnailImage((int)(pictureDown.Width * zoomFactor), (int)(pictureDown.Height * zoomFactor), null, IntPtr.Zero);
            }
            else
            {
                pict = this.picture;
                pict2 = pictureDown;
            }

			// With DrawPrimaryButton off, the cell's own back and fore colors replace the button
			// colors. A Transparent buttonColor also falls back to the appearance back color.
			Color drawcolor = (appearance.DrawPrimaryButton && buttonColor != Color.Transparent) ? buttonColor : appearance.BackColor;
			Color textcolor = (appearance.DrawPrimaryButton) ? textColor : appearance.ForeColor;

			// The value decides the pressed state, and only 1 draws pressed. Numbers go through
			// Convert.ToInt32, which rounds, so 0.6 gives 1 (pressed) and 1.5 gives 2 (not
			// pressed). Strings go through Parse, where empty gives null and Convert.ToInt32 of
			// null gives 0. Any other type leaves 0, and a failed conversion is caught and becomes
			// 0.
			int state = 0;
			if (CalculatorControl.IsNumericValue(value))
			{
                try
                {
                    try
                    {
                        state = Convert.ToInt32(value);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    state = 0;
                }
			}
			else if (value is string)
			{
				state = Convert.ToInt32(Parse(value.ToString()));
			}

			// The graphics state is saved and the clip narrowed to the cell so button drawing
			// cannot spill into neighbors; g.Restore below undoes both.
			GraphicsState gs = g.Save();
			g.IntersectClip(r);

            // A missing font falls back to Control.DefaultFont. With a zoom other than 1 a scaled
            // font is created, and only that scaled font is disposed at the end.
            Font f = appearance.Font == null ? Control.DefaultFont : appearance.Font;
            if( zoomFactor != 1f )
                f = FontScaler.Scale(f, zoomFactor);

			// Colors that are still Empty fall back to the appearance colors.
			if (drawcolor == Color.Empty)
				drawcolor = appearance.BackColor;
			if (textcolor == Color.Empty)
				textcolor = appearance.ForeColor;

			// Lock colors are applied first and selection colors after, so a cell that is both
			// locked and selected shows the selection colors wherever they are set.
			if (isLocked)
			{
				if (!appearance.LockBackColor.IsEmpty)
					drawcolor = appearance.LockBackColor;
				if (!appearance.LockForeColor.IsEmpty)
					textcolor = appearance.LockForeColor;
			}
			if (isSelected)
			{
				if (!appearance.SelectionBackColor.IsEmpty)
					drawcolor = appearance.SelectionBackColor;
				if (!appearance.SelectionForeColor.IsEmpty)
					textcolor = appearance.SelectionForeColor;
			}

            // In grayscale mode the images and both resolved colors are converted before drawing;
            // the bevel and gradient colors are converted in the paint arguments below.
            if (appearance.IsGrayscale)
            {
                    pict = ElementWindowless.ToGrayscale(pict);
                    pict2 = ElementWindowless.ToGrayscale(pict2);
                    drawcolor = ElementWindowless.ToGrayscale(drawcolor);
                    textcolor = ElementWindowless.ToGrayscale(textcolor);
            }

			if (appearance.DrawPrimaryButton)
			{
                // focus and mouseOver are false because this draws the static cell, not a live
                // control. The text indent is fixed at 0.
                FpButton.DoPaint(new FpButtonPaintArgs()
                {
                    g = g,
                    r = r,
                    rectTextIn = r,
                    backColor = drawcolor,
                    foreColor = textcolor,
                    font = f,
                    halign = this.ToHorizontalAlignment(appearance.HorizontalAlignment),
                    valign = ToVerticalAlignment(appearance.VerticalAlignment),
                    pressed = state == 1,
                    focus = false,
                    text = Text,
                    textDown = TextDown,
                    nAlign = TextAlign,
                    textOrientation = TextOrientation,
                    wordWrap = WordWrap,
                    shadowSize = ShadowSize,
                    darkColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(DarkColor) : DarkColor,
                    lightColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(LightColor) : LightColor,
                    pictUp = pict,
                    pictDown = pict2,
                    bLocked = isLocked,
                    prefix = HotkeyPrefix,
                    style = appearance.VisualStyles,
                    mouseOver = false,
                    backcolor2 = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(ButtonColor2) : buttonColor2,
                    backstyle = BackgroundStyle,
                    mode = GradientMode,
                    rightToLeft = appearance.RightToLeft,
                    txtRotationAngle = textRotationAngle,
                    txtIndent = 0,
                    useVSBackColor = UseVisualStyleBackColor,
                    isGrayScale = appearance.IsGrayscale
                });
			}
			else
			{
				// Without the primary button, only the background fill is drawn, and enhanced
				// conditional formatting is painted over it within the same rectangle.
				SolidBrush sb = new SolidBrush(drawcolor);
				g.FillRectangle(sb, RectangleClamp.ClampRectangle(r));
				sb.Dispose();

                RectangleF ret = r;
                PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref ret);
            }

            // Restores the clip and transform saved before painting, so later drawing on g is
            // unaffected.
            g.Restore(gs);

            // free the resource
            if (zoomFactor != 1f)
            {
                // Disposes only the font created by FontScaler; when zoom is 1 the font belongs to
                // the appearance or to Control.
                f.Dispose();
                f = null;
            }

            // free the temporary objects
            if (thumbnail)
            {
                // Thumbnail images were created by GetThumbnailImage for this call alone, so they
                // are released here.
                if (pict != null)
                    pict.Dispose();
                if (pict2 != null)
                    pict2.Dispose();
            }

            if (appearance.IsGrayscale)
            {
                // Images produced by the grayscale conversion are released here as well.
                if (pict != null)
                    pict.Dispose();
                if (pict2 != null)
                    pict2.Dispose();
            }
		}

        /// <summary>
        /// Removes cell padding from the available size, measures the button content through
        /// FpButton.GetPreferredSize, and adds the padding back. A measured width or height below 1
        /// becomes 60 or 20, so an empty button still has a usable size; for example, a 0x0 result
        /// with no padding returns 60x20.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
			Rectangle r = ApplyCellPaddingCore(appearance.CellPadding,new Rectangle(Point.Empty,size), zoomFactor,false);
			size = r.Size;

            // The measurement uses the unzoomed pictures and appearance.Font. The direction in
            // appearance.SizeDirection tells FpButton which dimension to fit.
            size = FpButton.GetPreferredSize(new FpButtonPaintArgs()
                { 
                    g = g, 
                    r = new Rectangle(new Point(0, 0), size),
                    font = appearance.Font,
                    text = Text,
                    textDown = TextDown,
                    nAlign = TextAlign,
                    halign = this.ToHorizontalAlignment(appearance.HorizontalAlignment),
                    valign = this.ToVerticalAlignment(appearance.VerticalAlignment),
                    textOrientation = this.TextOrientation,
                    wordWrap = WordWrap,
                    shadowSize = ShadowSize,
                    pictUp = this.Picture,
                    pictDown = this.PictureDown,
                    prefix = HotkeyPrefix,
                    txtRotationAngle = textRotationAngle,
                    txtIndent = 0,
                    rightToLeft = appearance.RightToLeft,
                    getPreferredSizeDirection = appearance.SizeDirection
                });
            if (size.Width < 1)
                size.Width = 60;
            if (size.Height < 1)
                size.Height = 20;
			size = AddCellPaddingToSize(size,appearance.CellPadding,zoomFactor);
            return size;
        }

		#endregion

		#region " Public Properties "

		/// <summary>
		/// Gets or sets the color to be used to paint the button's surface.
		/// </summary>
		[DefaultValue(typeof(Color), "Control")]
		[FpDescription("ButtonCellType.ButtonColor")]
		public Color ButtonColor
		{
			get { return buttonColor; }
			// Like most setters here, this one stores the value and mirrors it onto the active
			// editor so a button being edited updates immediately.
			set
			{
				buttonColor = value;
				if (editorButton != null)
					editorButton.BackColor = buttonColor;
			}
		}

		/// <summary>
		/// Controls how an ampersand in the caption is treated when drawn; the setter also updates
		/// the active editor.
		/// </summary>
		[DefaultValue(HotkeyPrefix.None), FpDescription("TextCellType.HotkeyPrefix")]
		public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
		{
			get
			{
				return this.hotkeyPrefix;
			}

			set
			{
				this.hotkeyPrefix = value;
                if (editorButton != null)
                    editorButton.HotkeyPrefix = this.hotkeyPrefix;
			}
		}

		/// <summary>
		/// Gets or sets the font color of the button's text.
		/// </summary>
		[DefaultValue(typeof(Color), "ControlText")]
		[FpDescription("ButtonCellType.TextColor")]
		public Color TextColor
		{
			get { return textColor; }
			set
			{
				textColor = value;
				if (editorButton != null)
					editorButton.ForeColor = textColor;
			}
		}
		/// <summary>
		/// Gets or sets the color of the shadow.
		/// </summary>
		[DefaultValue(typeof(Color), "ControlDark")]
		[FpDescription("ButtonCellType.DarkColor")]
		public Color DarkColor
		{
			get { return darkColor; }
			set
			{
				darkColor = value;
				if (editorButton != null)
					editorButton.DarkColor = darkColor;
			}
		}
		/// <summary>
		/// Gets or sets the color of the inner lightshadow.
		/// </summary>
		[DefaultValue(typeof(Color), "ControlLightLight")]
		[FpDescription("ButtonCellType.LightColor")]
		public Color LightColor
		{
			get { return lightColor; }
			set
			{
				lightColor = value;
				if (editorButton != null)
					editorButton.LightColor = lightColor;
			}
		}

		/// <summary>
		/// Gets or sets the image to show on the button.
		/// </summary>
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[FpDescription("ButtonCellType.Picture")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image Picture
		{
			get { return picture; }
			// A metafile is replaced by a bitmap copy from CopyMetafileToBitmap before it is
			// stored or sent to the editor; other images are kept as given.
			set
			{
                // make image readable
                picture = value;
                if (picture is Metafile)
                    picture = CopyMetafileToBitmap(picture);
				if (editorButton != null)
					editorButton.Picture = picture;
			}
		}
		/// <summary>
		/// Gets or sets an image to be shown when the button is "pressed".
		/// </summary>
		[DefaultValue(null)]
		[Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[FpDescription("ButtonCellType.PictureDown")]
		[TypeConverter(typeof(FpImageConverter))]
		public Image PictureDown
		{
			get { return pictureDown; }
			set
			{ 
				// Same metafile-to-bitmap step as Picture, applied to the pressed-state image.
				pictureDown = value;
                if (pictureDown is Metafile)
                    pictureDown = CopyMetafileToBitmap(pictureDown);
  				if (editorButton != null)
					editorButton.PictureDown = pictureDown;
			}
		}
		/// <summary>
		/// Gets or sets the amount of offset of the shadow, in pixels.
		/// </summary>
		[DefaultValue(1)]
		[FpDescription("ButtonCellType.ShadowSize")]
		public int ShadowSize
		{
			get { return shadowSize; }
			set
			{
				// Values from 0 to 256 inclusive are accepted; anything else throws
				// ArgumentException and leaves the current size and the editor unchanged.
				if (value >= 0 && value <= 256)
				{
					shadowSize = value;
					if (editorButton != null)
						editorButton.ShadowSize = shadowSize;
				}
				else
				{
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.ShadowSizeOutOfRange"), "value");
				}
			}
		}
		/// <summary>
		/// Gets or sets the text to be shown on the button. This text can be null.
		/// </summary>
		[DefaultValue(null)]
		[FpDescription("ButtonCellType.Text")]
		public string Text
		{
			get { return text; }
			set
			{
				// An empty string is stored as null, so "" and null behave alike and Serialize
				// skips the Text element for both.
				if ((value != null) && (value.Length == 0))
					text = null;
				else
					text = value;
				if (editorButton != null)
					editorButton.Text = text;
			}
		}
		[DefaultValue(null)]
		[FpDescription("ButtonCellType.TextDown")]
		public string TextDown
		{
			get
			{
				return textDown;
			}
			set
			{
				// Empty is stored as null, as in Text, so no pressed-state caption is written when
				// serializing.
				if ((value != null) && (value.Length == 0))
					textDown = null;
				else
					textDown = value;
				if (editorButton != null)
					editorButton.TextDown = textDown;
			}
		}

		/// <summary>
		/// Gets or sets the text orientation of this part.
		/// </summary>
		[DefaultValue(TextOrientation.Default)]
		[FpDescription("ButtonCellType.TextOrientation")]
		public TextOrientation TextOrientation
		{
			get { return this.textOrientation; }
			// Unlike the other setters, this one does not update editorButton; a new orientation
			// reaches an editor only through InitializeEditorControl.
			set { this.textOrientation = value; }
		}

        [DefaultValue(true)]
        [FpDescription("ButtonCellType.UseVisualStyleBackColor")]
        public bool UseVisualStyleBackColor
        {
            get { return useVisualStyleBackColor; }
            set
            {
                useVisualStyleBackColor = value;
                if (editorButton != null)
                    editorButton.UseVisualStyleBackColor = value;
            }
        }

        [DefaultValue(0d)]
        [FpDescription("EditBaseCellType.TextRotationAngle")]
        [Editor(typeof(RotationAngleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public double TextRotationAngle
        {
            get
            {
                return this.textRotationAngle;
            }

            set
            {
                // Angles outside -90 to 90 throw ArgumentException; for example 90 is accepted and
                // 91 is rejected, leaving the old angle in place.
                if (value < -90 || value > 90)
                    throw new ArgumentException();

                this.textRotationAngle = value;
                if (editorButton != null)
                    editorButton.TextRotationAngle = this.textRotationAngle;
            }
        }

		/// <summary>
		/// Gets or sets the way the text on a button is aligned vertically.
		/// </summary>
		[DefaultValue(default(ButtonTextAlign))]
		[FpDescription("ButtonCellType.TextAlign")]
		public ButtonTextAlign TextAlign
		{
			get { return textAlign; }
			set
			{
				textAlign = value;
				if (editorButton != null)
					editorButton.TextAlign = textAlign;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button toggles when it is pressed.
		/// </summary>
		[DefaultValue(false)]
		[FpDescription("ButtonCellType.TwoState")]
		public bool TwoState
		{
			get { return twoState; }
			set
			{
				// The editor is told the new mode as well, and GetEditorValue returns a value only
				// while this flag is true.
				twoState = value;
				if (editorButton != null)
					editorButton.TwoState = twoState;
			}
		}
        [DefaultValue(typeof(Color), "SystemColors.ButtonFace")]
        [FpDescription("ButtonCellType.ButtonColor2")]
        public Color ButtonColor2
        {
            get { return buttonColor2; }
            set
            {
                // Second color of the gradient background; it is also forwarded to the editor as
                // BackColor2.
                buttonColor2 = value;
                if (editorButton != null)
                    editorButton.BackColor2 = buttonColor2;
            }
        }
        [DefaultValue(LinearGradientMode.Horizontal)]
        [FpDescription("ButtonCellType.GradientMode")]
        public LinearGradientMode GradientMode
        {
            get
            {
                return gradientMode;
            }

            set
            {
                // Direction of the gradient drawn between ButtonColor and ButtonColor2.
                gradientMode = value;
                if (editorButton != null)
                    editorButton.GradientMode = gradientMode;
            }
        }
        [DefaultValue(BackStyle.Color)]
        [FpDescription("ButtonCellType.BackgroundStyle")]
        public BackStyle BackgroundStyle
        {
            get { return backStyle; }
            set
            {
                // Selects how the button background is filled; the default BackStyle.Color uses a
                // plain color.
                backStyle = value;
                if (editorButton != null)
                    editorButton.BackgroundStyle = backStyle;
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether the button wraps the text using characters
		/// when there is not enough space for the text at the end of a line.
		/// </summary>
		[DefaultValue(false)]
		[FpDescription("ButtonCellType.WordWrap")]
		public bool WordWrap
		{		// in the new naming policy, WordWrap replaces WrapText
			get { return wordWrap; }
			set
			{
				// Forwarded to the editor like the other settings; Deserialize also accepts the
				// element name WrapText for this value.
				wordWrap = value;
				if (editorButton != null)
					editorButton.WordWrap = wordWrap;
			}
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes one XML element per setting through the shared Serializer helpers and
		/// WriteElementString. The images are written only when set, the captions only when
		/// non-empty, and the rotation angle only when non-zero; every other setting is always
		/// written. The element names must match those Deserialize looks for, and the method always
		/// returns true.
		/// </summary>
		virtual public bool Serialize(XmlTextWriter w)
		{
			Serializer.SerializeColor(buttonColor, "ButtonColor", w);
			Serializer.SerializeColor(textColor, "TextColor", w);
			Serializer.SerializeColor(darkColor, "DarkColor", w);
			Serializer.SerializeColor(lightColor, "LightColor", w);
			if (picture != null)
			{
				Serializer.SerializeImage(picture, "Picture", w);
			}
			if (pictureDown != null)
			{
				Serializer.SerializeImage(pictureDown, "PictureDown", w);
			}
            w.WriteElementString("PictureZoomEffect", pictureZoomEffect.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShadowSize", shadowSize.ToString(CultureInfo.InvariantCulture));
			if (text != null && text.Length > 0)
			{
				Serializer.SerializeString(text, "Text", w);
			}
			if (textDown != null && textDown.Length > 0)
			{
				Serializer.SerializeString(textDown, "TextDown", w);
			}
			Serializer.SerializeEnum(textAlign, "TextAlign", w);
			Serializer.SerializeEnum(textOrientation, "TextOrientation", w);
			w.WriteElementString("TwoState", twoState.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("WordWrap", wordWrap.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(hotkeyPrefix, "HotkeyPrefix", w);
            Serializer.SerializeColor(buttonColor2, "ButtonColor2", w);
			Serializer.SerializeEnum(gradientMode, "GradientMode", w);
			Serializer.SerializeEnum(backStyle, "BackgroundStyle", w);
            if (textRotationAngle != 0d)
            {
                Serializer.SerializeObject(textRotationAngle, "TextRotationAngle", w);
            }
            w.WriteElementString("UseVisualStyleBackColor", useVisualStyleBackColor.ToString(CultureInfo.InvariantCulture));

			return true;
		}
		
		/// <summary>
		/// Reads element by element, using one flag per setting. A start element sets its flag, the
		/// following text node applies the value, and the matching end element clears the flag.
		/// Text and TextDown are read directly at their start element through
		/// Serializer.DeserializeString. An empty element returns at once; otherwise the loop reads
		/// until the reader has no more nodes, and true is always returned.
		/// </summary>
		virtual public bool Deserialize(XmlNodeReader r)
		{
			bool colorElement = false, textColorElement = false;
			bool darkColorElement = false, lightColorElement = false;
			bool pictureElement = false, pictureDownElement = false;
			bool shadowSizeElement = false;
			bool textAlignElement = false;
			bool textOrientationElement = false;
            bool pictureZoomElement = false;
			bool twoStateElement = false, wordWrapElement = false;
			bool hotkeyPrefixElement = false;
            bool colorElement2 = false;
            bool gradModeElement = false;
            bool backStyleElement = false;
            bool txtRotationAngleElement = false;
            bool useVSBackColorElement = false;

			if (r.IsEmptyElement)
				return true;

			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						// Element names are matched exactly; unknown elements set no flag, so
						// their text is ignored.
						if (r.Name.Equals("ButtonColor"))
							colorElement = true;
						else if (r.Name.Equals("TextColor"))
							textColorElement = true;
						else if (r.Name.Equals("DarkColor"))
							darkColorElement = true;
						else if (r.Name.Equals("LightColor"))
							lightColorElement = true;
						else if (r.Name.Equals("Picture"))
							pictureElement = true;
						else if (r.Name.Equals("PictureDown"))
							pictureDownElement = true;
						else if (r.Name.Equals("ShadowSize"))
							shadowSizeElement = true;
						else if (r.Name.Equals("Text"))
							Text = Serializer.DeserializeString(r);
						else if (r.Name.Equals("TextDown"))
							TextDown = Serializer.DeserializeString(r);
						else if (r.Name.Equals("TextAlign"))
							textAlignElement = true;
						else if (r.Name.Equals("TextOrientation"))
							textOrientationElement = true;
						else if (r.Name.Equals("TwoState"))
							twoStateElement = true;
						else if (r.Name.Equals("WordWrap") || r.Name.Equals("WrapText"))
							wordWrapElement = true;
						else if (r.Name.Equals("HotkeyPrefix"))
							hotkeyPrefixElement = true;
						else if (r.Name.Equals("ButtonColor2"))
							colorElement2 = true;
						else if (r.Name.Equals("GradientMode"))
							gradModeElement = true;
						else if (r.Name.Equals("BackgroundStyle"))
							backStyleElement = true;
                        else if (r.Name.Equals("TextRotationAngle"))
                            txtRotationAngleElement = true;
                        else if (r.Name.Equals("UseVisualStyleBackColor"))
                            useVSBackColorElement = true;
						else if (r.Name.Equals("PictureZoomEffect"))
						    pictureZoomElement = true;
						break;
					case XmlNodeType.Text:
						// The text goes to the first setting in this chain whose flag is set. Most
						// values go through the public properties, so range checks and editor
						// updates apply, while the rotation angle and the visual-style flag are
						// assigned to their fields directly. Booleans are lowercased before
						// XmlConvert.ToBoolean, so "True" as written by Serialize parses.
						if (colorElement) ButtonColor = Serializer.DeserializeColorValue(r.Value);
						else if (textColorElement) TextColor = Serializer.DeserializeColorValue(r.Value);
						else if (darkColorElement) DarkColor = Serializer.DeserializeColorValue(r.Value);
						else if (lightColorElement) LightColor = Serializer.DeserializeColorValue(r.Value);
						else if (pictureElement) Picture = Serializer.DeserializeImage(r.Value);
						else if (pictureDownElement) PictureDown = Serializer.DeserializeImage(r.Value);
						else if (shadowSizeElement) ShadowSize = XmlConvert.ToInt32(r.Value);
						else if (textAlignElement) this.TextAlign = (ButtonTextAlign)Serializer.DeserializeEnumValue(r.Value, typeof(ButtonTextAlign));
						else if (textOrientationElement) this.TextOrientation = (TextOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(TextOrientation));
						else if (twoStateElement) TwoState = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (wordWrapElement) WordWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (hotkeyPrefixElement) HotkeyPrefix = (HotkeyPrefix)Serializer.DeserializeEnumValue(r.Value, typeof(HotkeyPrefix));
						else if (colorElement2) ButtonColor2 = Serializer.DeserializeColorValue(r.Value);
						else if (gradModeElement) GradientMode = (LinearGradientMode)Serializer.DeserializeEnumValue(r.Value, typeof(LinearGradientMode));
						else if (backStyleElement) BackgroundStyle = (BackStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BackStyle));
                        else if (txtRotationAngleElement) this.textRotationAngle = XmlConvert.ToDouble(r.Value);
                        else if (useVSBackColorElement) this.useVisualStyleBackColor = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (pictureZoomElement) PictureZoomEffect = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						break;
					case XmlNodeType.EndElement:
						// A flag is cleared only by the end element of its own name, so the next
						// element's text cannot be given to the previous setting.
						if (colorElement && r.Name.Equals("ButtonColor"))
							colorElement = false;
						else if (textColorElement && r.Name.Equals("TextColor"))
							textColorElement = false;
						else if (darkColorElement && r.Name.Equals("DarkColor"))
							darkColorElement = false;
						else if (lightColorElement && r.Name.Equals("LightColor"))
							lightColorElement = false;
						else if (pictureElement && r.Name.Equals("Picture"))
							pictureElement = false;
						else if (pictureDownElement && r.Name.Equals("PictureDown"))
							pictureDownElement = false;
						else if (shadowSizeElement && r.Name.Equals("ShadowSize"))
							shadowSizeElement = false;
						else if (textAlignElement && r.Name.Equals("TextAlign"))
							textAlignElement = false;
						else if (textOrientationElement && r.Name.Equals("TextOrientation"))
							textOrientationElement = false;
						else if (twoStateElement && r.Name.Equals("TwoState"))
							twoStateElement = false;
						else if (wordWrapElement && (r.Name.Equals("WordWrap") || r.Name.Equals("WrapText")))
							wordWrapElement = false;
						else if (hotkeyPrefixElement && r.Name.Equals("HotkeyPrefix"))
							hotkeyPrefixElement = false;
						else if (colorElement2 && r.Name.Equals("ButtonColor2"))
							colorElement2 = false;
						else if (gradModeElement && r.Name.Equals("GradientMode"))
							gradModeElement = false;
						else if (backStyleElement && r.Name.Equals("BackgroundStyle"))
							backStyleElement = false;
                        else if (txtRotationAngleElement && r.Name.Equals("TextRotationAngle"))
                            txtRotationAngleElement = false;
                        else if (useVSBackColorElement && r.Name.Equals("UseVisualStyleBackColor"))
                            useVSBackColorElement = false;
                        else if (pictureZoomElement && r.Name.Equals("PictureZoomEffect"))
						    pictureZoomElement = false;
						break;
				}
			}

			return true;
		}

        /// <summary>
        /// Creates a bitmap with the metafile's width, height and pixel format, draws the metafile
        /// onto it at the origin, and returns the bitmap. The Graphics is disposed, but the source
        /// image is left to the caller.
        /// </summary>
        internal static Image CopyMetafileToBitmap(Image me)
        {
            Bitmap bb = new Bitmap(me.Width, me.Height, me.PixelFormat);
            using (Graphics gg = Graphics.FromImage(bb))
            {
                gg.DrawImage(me, 0, 0);
            }
            return bb;
        }

		#endregion

        #region " IEditorControl2 interface implementation "

        /// <summary>
        /// Does nothing unless the control is an FpButton. Otherwise it copies every setting and
        /// the resolved colors, font and alignments onto the control, and records it in
        /// editorButton as the last step.
        /// </summary>
        public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            FpButton cb = control as FpButton;
            if (cb == null)
                return;

            Color c = this.buttonColor;
            Color tc = this.textColor;

            // An Empty button color takes the appearance back color unless that is Transparent,
            // and a Transparent button color always does. For example, Empty with a white
            // appearance gives white, and Empty with a Transparent appearance stays Empty.
            if ((c == Color.Empty &&
                appearance.BackColor != Color.Transparent)
                || c == Color.Transparent)
                c = appearance.BackColor;
            // An Empty text color takes the appearance fore color unless that fore color is
            // Transparent.
            if (tc == Color.Empty &&
                appearance.ForeColor != Color.Transparent)
                tc = appearance.ForeColor;

            cb.TwoState = twoState;
            cb.WordWrap = wordWrap;
            cb.DarkColor = darkColor;
            cb.LightColor = lightColor;
            cb.ZoomFactor = zoomFactor;
            cb.PictureZoomEffect = pictureZoomEffect;

            cb.Picture = picture;

            cb.PictureDown = pictureDown;

            cb.ShadowSize = shadowSize;
            cb.Text = text;
            cb.TextDown = textDown;
            cb.TextAlign = textAlign;
            cb.TextOrientation = this.textOrientation;
            cb.BackColor = c;
            cb.ForeColor = tc;
            cb.HotkeyPrefix = this.hotkeyPrefix;
            cb.VisualStyles = appearance.VisualStyles;

            cb.BackColor2 = buttonColor2;
            cb.GradientMode = gradientMode;
            cb.BackgroundStyle = this.backStyle;
            cb.TextRotationAngle = this.textRotationAngle;

            cb.TextIndent = appearance.TextIndent;
            cb.UseVisualStyleBackColor = this.useVisualStyleBackColor;

            // The appearance font is used directly at zoom 1; otherwise FontScaler produces a
            // scaled font for the editor.
            Font f = appearance.Font;
            if (zoomFactor != 1f)
                f = FontScaler.Scale(appearance.Font, zoomFactor);
            cb.Font = f;

            cb.HorizontalAlignment = ToHorizontalAlignment(appearance.HorizontalAlignment);
            cb.VerticalAlignment = ToVerticalAlignment(appearance.VerticalAlignment);
            editorButton = cb;
        }

        #endregion

        #region " IReuseEditorControl members "

        /// <summary>
        /// The reuse path hands this cell type to GetReusableEditorControl, which may return an
        /// existing control; IsReusable below decides which controls qualify.
        /// </summary>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        public bool IsReusable(Control control)
        {
            // Any FpButton is accepted for reuse, since InitializeEditorControl sets all of its
            // button settings again.
            return control is FpButton;
        }

        #endregion

        #region " PictureZoomEffect public property "
        [DefaultValue(false)]
        [FpDescription("ButtonCellType.PictureZoomEffect")]
        public bool PictureZoomEffect
        {
            get
            {
                return this.pictureZoomEffect;
            }

            set
            {
                // Only an actual change is stored and forwarded to the editor; assigning the
                // current value does nothing.
                if (pictureZoomEffect != value)
                {
                    pictureZoomEffect = value;
                    if (editorButton != null)
                        editorButton.PictureZoomEffect = value;
                }
            }
        }
        #endregion


    }
}
