/*
 * Lets a spreadsheet cell show and edit an integer as a slider. SliderCellType holds the slider
 * settings: range, tick spacing and length, orientation, knob and track sizes, colors and
 * pictures. It paints cells through FpSlider.DoPaint and configures an FpSlider control while a
 * cell is edited. Incoming values of any kind are turned into an int, with 0 as the fallback,
 * before painting or loading the editor, while IsValid rejects values it cannot convert and checks
 * the range. The editorControl field is shared state: GetEditorControl and InitializeEditorControl
 * set it, property setters push changes to it, and StopEditing and CancelEditing clear it.
 * Settings persist through versioned binary serialization and through the XML
 * Serialize/Deserialize pair.
 */
using System.Globalization;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread.CellType
{

	/// <summary>
	/// Represents a Slider cell type control.
	/// </summary>
	/// <seealso cref="BaseCellType">BaseCellType Class</seealso>
	/// <seealso cref="ICellType">ICellType Interface</seealso>
	[Serializable]
	[FpDescription("SliderCellType")]
    public class SliderCellType : BaseCellType, ISerializeSupport, System.Runtime.Serialization.ISerializable, IReuseEditorControl2, IReuseEditorControl, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
	{
		/// <summary>
		/// Lower bound of the slider range, default 0. IsValid, the knob hit test and painting all
		/// use it; it is inclusive in IsValid.
		/// </summary>
		private int minimum;

		/// <summary>
		/// Upper bound of the slider range, inclusive in IsValid. With the defaults, values 0
		/// through 10 are valid.
		/// </summary>
		private int maximum = 10;

		/// <summary>
		/// When true, IsReservedLocation claims the whole padded cell for the mouse instead of only
		/// the knob.
		/// </summary>
		private bool changeOnFocus;

		/// <summary>
		/// Distance between ticks. The TickSpacing setter accepts only 1 to 255, so zero can never
		/// be stored through the property.
		/// </summary>
		private int tickSpacing = 1;

		private SliderOrientation orientation;

		private Color knobColor = SystemColors.Control;

		private Picture backgroundImage;

		/// <summary>
		/// Knob width before zoom. Painting and the editor multiply it by the zoom factor, while
		/// trackWidth is always passed unscaled.
		/// </summary>
		private int knobWidth = 7;

		private int trackWidth = 4;

		/// <summary>
		/// Starts as an empty Picture rather than null, so it is non-null by default. Serialize
		/// writes it only once its Image is set.
		/// </summary>
		private Picture knobPicture = new Picture();

		private Picture trackPicture = new Picture();

		private Color trackColor = SystemColors.Window;

		/// <summary>
		/// The live editor between GetEditorControl or InitializeEditorControl and StopEditing or
		/// CancelEditing. While it is non-null, every property setter also writes the new value to
		/// it.
		/// </summary>
		internal FpSlider editorControl;

		private int tickLength = 2;

		private Color tickColor = Color.Black;

		/// <summary>
		/// Copies the attributes of the object.
		/// </summary>
		/// <returns>The new copy.</returns>
		public override object Clone()
		{
			// If the base clone hands back this same instance, the picture copying is skipped so
			// this object's own pictures are not replaced.
			SliderCellType sliderCellType = (SliderCellType)base.Clone();
			if (sliderCellType == this)
			{
				return this;
			}
			if (BackgroundImage != null)
			{
				// Each Picture is cloned, so the copy and the original can change their pictures
				// independently. The copy constructor, by contrast, shares the same Picture
				// references.
				sliderCellType.BackgroundImage = (Picture)BackgroundImage.Clone();
			}
			if (this.knobPicture != null)
			{
				sliderCellType.knobPicture = (Picture)this.knobPicture.Clone();
			}
			if (this.trackPicture != null)
			{
				sliderCellType.trackPicture = (Picture)this.trackPicture.Clone();
			}
			return sliderCellType;
		}

		/// <summary>
		/// Initializes a new instance of the SliderCellType class.
		/// </summary>
		public SliderCellType()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SliderCellType class from a specified SliderCellType.
		/// </summary>
		/// <param name="toBeCloned">A specified SliderCellType instance.</param>
		public SliderCellType(SliderCellType toBeCloned)
		{
			// Copies every setting field by value or by reference. editorControl is not copied, so
			// the new instance starts with no editor attached.
			this.minimum = toBeCloned.minimum;
			this.maximum = toBeCloned.maximum;
			this.changeOnFocus = toBeCloned.changeOnFocus;
			this.tickSpacing = toBeCloned.tickSpacing;
			this.orientation = toBeCloned.orientation;
			this.knobColor = toBeCloned.knobColor;
			this.backgroundImage = toBeCloned.backgroundImage;
			this.knobWidth = toBeCloned.knobWidth;
			this.trackWidth = toBeCloned.trackWidth;
			this.knobPicture = toBeCloned.knobPicture;
			this.trackPicture = toBeCloned.trackPicture;
			this.trackColor = toBeCloned.trackColor;
			this.tickColor = toBeCloned.tickColor;
			this.tickLength = toBeCloned.tickLength;
		}

		/// <summary>
		/// Initializes a new instance of the SliderCellType class based on serialized data.
		/// </summary>
		/// <param name="info">Serialized data.</param>
		/// <param name="context">Destination object.</param>
		protected SliderCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The save version decides which later fields are present. Version 0 streams lack the
			// tick color and version 0 or 1 streams lack the tick length; in those cases the field
			// initializers (Black and 2) stay in effect.
			int int32 = info.GetInt32("SliderCellType_saveVersion");
			this.minimum = info.GetInt32("mminimum");
			this.maximum = info.GetInt32("mmaximum");
			this.changeOnFocus = info.GetBoolean("mchangeOnFocus");
			this.tickSpacing = info.GetInt32("mtickSpacing");
			this.orientation = (SliderOrientation)info.GetValue("morientation", typeof(SliderOrientation));
			this.knobColor = (Color)info.GetValue("mknobColor", typeof(Color));
			this.backgroundImage = (Picture)info.GetValue("backgroundPict", typeof(Picture));
			this.knobWidth = info.GetInt32("mknobWidth");
			this.trackWidth = info.GetInt32("mtrackWidth");
			this.knobPicture = (Picture)info.GetValue("mknobPicture", typeof(Picture));
			this.trackPicture = (Picture)info.GetValue("mtrackPicture", typeof(Picture));
			this.trackColor = (Color)info.GetValue("mtrackColor", typeof(Color));
			// The tick color was added in version 1 of the stream layout.
			if (int32 > 0)
			{
				this.tickColor = (Color)info.GetValue("mtickColor", typeof(Color));
			}
			// The tick length was added in version 2, which is the version GetObjectData writes.
			if (int32 > 1)
			{
				this.tickLength = info.GetInt32("mtickLength");
			}
		}

		bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult cfResult, object value, GrapeCity.Drawing.Rectangle drawingBounds)
		{
			// Printing always goes through the bitmap renderer, with null as its last argument,
			// and always reports that the cell was drawn.
			this.RenderCellToBitmap(context, ref cfResult, value, drawingBounds, null);
			return true;
		}

		/// <summary>
		/// Supports the serialization of SliderCellType objects.
		/// </summary>
		/// <param name="info">Serialized data.</param>
		/// <param name="context">Destination object.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Writes version 2, the highest version the serialization constructor checks for.
			// Every key here must match a key read there, or deserialization fails for that field.
			info.AddValue("SliderCellType_saveVersion", 2);
			info.AddValue("mminimum", this.minimum);
			info.AddValue("mmaximum", this.maximum);
			info.AddValue("mchangeOnFocus", this.changeOnFocus);
			info.AddValue("mtickSpacing", this.tickSpacing);
			info.AddValue("morientation", this.orientation);
			info.AddValue("mknobColor", this.knobColor);
			info.AddValue("backgroundPict", this.backgroundImage);
			info.AddValue("mknobWidth", this.knobWidth);
			info.AddValue("mtrackWidth", this.trackWidth);
			info.AddValue("mknobPicture", this.knobPicture);
			info.AddValue("mtrackPicture", this.trackPicture);
			info.AddValue("mtrackColor", this.trackColor);
			info.AddValue("mtickColor", this.tickColor);
			info.AddValue("mtickLength", this.tickLength);
		}

		/// <summary>
		/// Formats an object to return a string.
		/// </summary>
		public override string Format(object value)
		{
			// A null value formats as an empty string.
			if (value == null)
			{
				return "";
			}
			// Formula errors are turned back into their error text by the calc engine. Any other
			// value uses its own ToString.
			if (value is CalcError)
			{
				CalcError e = (CalcError)value;
				return FormulaEngine.UnparseError(e);
			}
			return value.ToString();
		}

		public override object Parse(string text)
		{
			// Null or empty text parses to null, not to 0.
			if (text == null || text.Length == 0)
			{
				return null;
			}
			try
			{
				try
				{
					// Reads the text as a double with the invariant culture, then rounds it to an
					// int. Convert.ToInt32 rounds halves to even, so "2.5" gives 2 and "3.7" gives
					// 4.
					double value = System.Convert.ToDouble(text, System.Globalization.CultureInfo.InvariantCulture);
					return System.Convert.ToInt32(value);
				}
				catch
				{
					// Any failure is rethrown as ArgumentException so that the single outer catch
					// handles format and overflow errors alike. For example, "abc" or "1e20" come
					// back unchanged as strings.
					throw new System.ArgumentException();
				}
			}
			catch (System.ArgumentException)
			{
				// Parse therefore returns an int, null or the original string. Callers that cast
				// the result to int rely on the cast failing for the last two.
				return text;
			}
		}

		/// <summary>
		/// Gets a control in Edit mode (that is, an editor control) for the cell.
		/// </summary>
		/// <param name="appearance">The cell's appearance.</param>
		/// <param name="zoomFactor">The zoomFactor.</param>
		/// <returns>An instance of a control that will render the cell in Edit mode.</returns>
		/// <seealso cref="ICellType.GetEditorControl">ICellType.GetEditorControl Method</seealso>
		public override Control GetEditorControl(Appearance appearance, float zoomFactor)
		{
			// Creates a fresh FpSlider on every call and replaces any editor held before.
			this.editorControl = new FpSlider();
			this.InitializeEditorControl(this.editorControl, appearance, zoomFactor);
			return this.editorControl;
		}

		private void EditorControl_ValueChanged(object sender, System.EventArgs e)
		{
			// Forwards the slider's ValueChanged to the cell type's own editor-value-changed
			// notification.
			base.FireEditorValueChanged(e);
		}

		/// <summary>
		/// Checks whether the control should be reused.
		/// </summary>
		/// <param name="control">A control to reuse.</param>
		/// <returns>Returns true if the specified control type is supported for reuse. Otherwise, returns false.</returns>
		public bool IsReusable(Control control)
		{
			return control is FpSlider;
		}

		/// <summary>
		/// Initializes the editor control.
		/// </summary>
		/// <param name="control">An editor control type.</param>
		/// <param name="appearance">The appearance of <paramref name="control"/>.</param>
		/// <param name="zoomFactor">The zoomFactor.</param>
		public virtual void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
		{
			// Controls that are not FpSlider are ignored, so no state changes for them.
			FpSlider fpSlider = control as FpSlider;
			if (fpSlider == null)
			{
				return;
			}
			fpSlider.Minimum = this.minimum;
			fpSlider.Maximum = this.maximum;
			fpSlider.TickSpacing = this.tickSpacing;
			fpSlider.ChangeOnFocus = this.changeOnFocus;
			fpSlider.BackColor = appearance.BackColor;
			// A transparent fore color is not applied; the slider's fore color is reset to its
			// default instead.
			if (appearance.ForeColor != Color.Transparent)
			{
				fpSlider.ForeColor = appearance.ForeColor;
			}
			else
			{
				fpSlider.ResetForeColor();
			}
			fpSlider.Orientation = this.orientation;
			System.Drawing.Font font = appearance.Font;
			// The font is scaled only when zoom differs from 1, so at 100% the appearance font
			// object itself is used.
			if (zoomFactor != 1f)
			{
				font = global::FontScaler.Scale(appearance.Font, zoomFactor);
			}
			fpSlider.Font = font;
			fpSlider.KnobColor = this.knobColor;
			fpSlider.BackgroundImage = this.backgroundImage;
			// The knob width is truncated after scaling. For example, 7 at zoom 1.5 gives 10.5,
			// which becomes 10.
			fpSlider.KnobWidth = (int)((float)this.knobWidth * zoomFactor);
			fpSlider.TrackWidth = this.trackWidth;
			fpSlider.KnobPicture = this.knobPicture;
			fpSlider.TrackPicture = this.trackPicture;
			fpSlider.TrackColor = this.trackColor;
			fpSlider.VisualStyles = appearance.VisualStyles;
			fpSlider.TickColor = this.tickColor;
			fpSlider.TickLength = this.tickLength;
			// Stores the control so that later property setters, GetEditorValue and SetEditorValue
			// act on it, including a control that was reused.
			this.editorControl = fpSlider;
			// Detaching before attaching keeps a reused control from holding two handlers, which
			// would raise the value-changed notice twice for one change.
			fpSlider.ValueChanged -= new System.EventHandler(this.EditorControl_ValueChanged);
			fpSlider.ValueChanged += new System.EventHandler(this.EditorControl_ValueChanged);
		}

		public override object GetEditorValue()
		{
			// Returns null when no editor exists or the editor has been disposed.
			if (this.editorControl != null && !this.editorControl.IsDisposed)
			{
				return this.editorControl.Value;
			}
			return null;
		}

		public override void SetEditorValue(object value)
		{
			if (this.editorControl == null)
			{
				return;
			}
			// Every path below ends with an int. A value that cannot be converted becomes 0, and
			// no clamping to Minimum or Maximum is done here.
			int num = 0;
			// Numeric values go through Convert.ToInt32, which rounds; for example, 4.5 gives 4.
			// An overflow lands on 0.
			if (global::CalculatorControl.IsNumericValue(value))
			{
				try
				{
					try
					{
						num = System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch
					{
						throw new System.ArgumentException();
					}
				}
				catch (System.ArgumentException)
				{
					num = 0;
				}
			}
			else if (value is string)
			{
				try
				{
					try
					{
						// Parse returns an int, null or the original string. Casting null or a
						// string to int throws, so "" or "abc" both end as 0.
						num = (int)this.Parse((string)value);
					}
					catch
					{
						throw new System.ArgumentException();
					}
				}
				catch (System.ArgumentException)
				{
					num = 0;
				}
			}
			else
			{
				try
				{
					try
					{
						// Other objects are converted directly; Convert.ToInt32 returns 0 for null
						// and throws for types it cannot convert, which also end as 0.
						num = System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch
					{
						throw new System.ArgumentException();
					}
				}
				catch (System.ArgumentException)
				{
					num = 0;
				}
			}
			this.editorControl.Value = num;
		}
		/// <summary>
		/// Begins an editing session.
		/// </summary>
		/// <param name="e">The event that triggered the editing.</param>
		/// <param name="selectAll">A flag to specify to select the entire text in the edit control.  
		///						    This is usually true for initiating edit on mouse double click and false otherwise. </param>
		public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
		{
		}

		/// <summary>
		/// Stops an editing session.
		/// </summary>
		public override void CancelEditing()
		{
			// Raises the cancel notice first, then drops the background image and the editor
			// reference, so property setters no longer reach the old control.
			base.FireEditingCanceled();
			if (this.editorControl != null)
			{
				this.editorControl.BackgroundImage = null;
				this.editorControl = null;
			}
		}

		/// <summary>
		/// Indicates whether editing may stop or not.
		/// </summary>
		/// <returns>
		/// Returns true if the editing session can be stopped.
		/// Returns false if the editing session cannot be stopped.
		/// </returns>
		public override bool StopEditing()
		{
			// Does the same cleanup as CancelEditing after raising the stopped notice, and never
			// refuses to stop.
			base.FireEditingStopped();
			if (this.editorControl != null)
			{
				this.editorControl.BackgroundImage = null;
				this.editorControl = null;
			}
			return true;
		}

		public override bool IsReservedKey(KeyEventArgs e)
		{
			// No key is claimed by this cell type.
			return false;
		}

		/// <summary>
		/// Checks if the mouse location is on the slider's knob.
		/// </summary>
		/// <param name="g">The graphics context.</param>
		/// <param name="x">The x-coordinate of the mouse location.</param>
		/// <param name="y">The y-coordinate of the mouse location.</param>
		/// <param name="rc">The area with the slider's knob.</param>
		/// <param name="appearance">The cell's appearance.</param>
		/// <param name="value">The slider's current value.</param>
		/// <param name="zoomFactor">The zoom factor.</param>
		/// <returns>
		/// Returns this cell type if the location is reserved; otherwise, null.
		/// </returns>
		public override object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor)
		{
			// Hit testing uses the padded rectangle, the same area the slider is painted in. When
			// padding leaves nothing, no location is reserved.
			rc = BaseCellType.ApplyCellPadding(appearance.CellPadding, rc, zoomFactor);
			if (rc == Rectangle.Empty)
			{
				return null;
			}
			int num = 0;
			// Only numeric values are converted here. Strings and other non-numeric values leave
			// the knob position computed from 0.
			if (global::CalculatorControl.IsNumericValue(value))
			{
				try
				{
					try
					{
						num = System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch
					{
						throw new System.ArgumentException();
					}
				}
				catch (System.ArgumentException)
				{
					num = 0;
				}
			}
			SliderOrientation orientation = this.Orientation;
			// Under right-to-left layout the two horizontal orientations swap, so the hit test
			// matches the mirrored drawing. Vertical orientations are left as they are.
			if (appearance.RightToLeft)
			{
				if (orientation == SliderOrientation.Horizontal)
				{
					orientation = SliderOrientation.HorizontalUpsideDown;
				}
				else if (orientation == SliderOrientation.HorizontalUpsideDown)
				{
					orientation = SliderOrientation.Horizontal;
				}
			}
			// With changeOnFocus the whole padded cell is reserved. Otherwise a point is reserved
			// only when FpSlider reports it inside the knob, computed with the stored, unzoomed
			// knob width.
			if (!this.changeOnFocus && !FpSlider.IsPointInKnob(x, y, rc, num, orientation, this.minimum, this.maximum, this.knobWidth, this.trackWidth, this.tickLength))
			{
				return null;
			}
			return this;
		}

		/// <summary>
		/// Specifies the Cursors.Arrow cursor.
		/// </summary>
		/// <param name="o">The type of cursor.</param>
		/// <returns>The Cursor.Arrow cursor.</returns>
		public override Cursor GetReservedCursor(object o)
		{
			// The reserved area always shows the arrow cursor.
			return Cursors.Arrow;
		}

		/// <summary>
		/// Paints the cell's contents.
		/// </summary>
		/// <param name="g">The graphics context in which to paint.</param>
		/// <param name="r">The rectangle in which to paint.</param>
		/// <param name="appearance">Application's appearance.</param>
		/// <param name="value">The value to paint.</param>
		/// <param name="isSelected">Indicates if the cell is selected.</param>
		/// <param name="isLocked">Indicates if the cell is locked.</param>
		/// <param name="zoomFactor">The zoom factor.</param>
		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// Color priority: the plain appearance colors first, then the locked colors, then the
			// selection colors, each applied only when its color is not empty. A cell that is both
			// locked and selected therefore shows the selection colors.
			Color color = appearance.BackColor;
			Color fg = appearance.ForeColor;
			if (isLocked)
			{
				if (!appearance.LockBackColor.IsEmpty)
				{
					color = appearance.LockBackColor;
				}
				if (!appearance.LockForeColor.IsEmpty)
				{
					fg = appearance.LockForeColor;
				}
			}
			if (isSelected)
			{
				if (!appearance.SelectionBackColor.IsEmpty)
				{
					color = appearance.SelectionBackColor;
				}
				if (!appearance.SelectionForeColor.IsEmpty)
				{
					fg = appearance.SelectionForeColor;
				}
			}
			bool flag = false;
			// Conditional formatting may replace the fore color through the ref argument.
			flag = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, base.ExtraRendererSettings, value, ref fg);
			// Grayscale mode converts both colors before any drawing.
			if (appearance.IsGrayscale)
			{
				color = ElementWindowless.ToGrayscale(color);
				fg = ElementWindowless.ToGrayscale(fg);
			}
			// The background fills the whole cell before padding is removed, so the padding area
			// is colored too.
			using (SolidBrush solidBrush = new SolidBrush(color))
			{
				g.FillRectangle(solidBrush, r);
			}
			// Everything after this is drawn inside the padded rectangle. An empty result stops
			// painting with only the background drawn.
			r = BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor);
			if (r == Rectangle.Empty)
			{
				return;
			}
			if (this.backgroundImage != null)
			{
				this.backgroundImage.Paint(g, r.X, r.Y, r.Width, r.Height, appearance.IsGrayscale);
			}
			RectangleF rc = r;
			// Enhanced conditional formatting is painted over the background image and under the
			// slider.
			this.PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref rc);
			int num = 0;
            // Numeric values are read through their ToString text. A double such as 3.7 prints
            // "3.7", which int.TryParse rejects because the fraction is non-zero, so the knob is
            // drawn at 0 even though SetEditorValue would round it to 4.
            if (global::CalculatorControl.IsNumericValue(value))
            {
                int intValue;
                if (int.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
                {
                    num = intValue;
                }
                else
                {
                    num = 0;
                }
            }
            else if (value is string)
            {
                try
                {
                    try
                    {
                        // As in SetEditorValue, text that Parse cannot turn into an int, or empty
                        // text, falls back to 0.
                        num = (int)this.Parse((string)value);
                    }
                    catch
                    {
                        throw new System.ArgumentException();
                    }
                }
                catch (System.ArgumentException)
                {
                    num = 0;
                }
            }
            else
            {
                try
                {
                    try
                    {
                        num = System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        throw new System.ArgumentException();
                    }
                }
                catch (System.ArgumentException)
                {
                    num = 0;
                }
            }
			// Saves the graphics state and clips to the padded rectangle, so the slider cannot
			// draw outside it. The state is restored at the end.
			System.Drawing.Drawing2D.GraphicsState gs = g.Save();
			g.IntersectClip(r);
			if (appearance.IsGrayscale)
			{
				// For grayscale, the slider is drawn at the origin of an off-screen bitmap the
				// size of the padded area. The bitmap is converted to gray, drawn into the cell,
				// and both images are disposed.
				Bitmap bitmap = new Bitmap(r.Width, r.Height);
				using (Graphics g2 = Graphics.FromImage(bitmap))
				{
					// Color.Empty is passed as the back color; the cell background was already
					// filled above. The knob width is scaled by zoom here, as in the editor.
					FpSlider.DoPaint(g2, new Rectangle(0, 0, r.Width, r.Height), Color.Empty, fg, num, false, this.knobColor, this.orientation, this.minimum, this.maximum, this.tickSpacing, null, (int)((float)this.knobWidth * zoomFactor), this.trackWidth, this.knobPicture, this.trackColor, this.trackPicture, isLocked, false, false, appearance.VisualStyles, this.tickColor, appearance.RightToLeft, this.tickLength);
				}
				Image image = ElementWindowless.ToGrayscale(bitmap);
				g.DrawImage(image, r);
				bitmap.Dispose();
				image.Dispose();
			}
			else
			{
				FpSlider.DoPaint(g, r, Color.Empty, fg, num, false, this.knobColor, this.orientation, this.minimum, this.maximum, this.tickSpacing, null, (int)((float)this.knobWidth * zoomFactor), this.trackWidth, this.knobPicture, this.trackColor, this.trackPicture, isLocked, false, false, appearance.VisualStyles, this.tickColor, appearance.RightToLeft, this.tickLength);
			}
			g.Restore(gs);
		}

		/// <summary>
		/// Returns the preferred height and width of the SliderCellType control.
		/// </summary>
		/// <param name="g">The graphics context in which to paint.</param>
		/// <param name="size">A size specified by the parent to constrain size.</param>
		/// <param name="appearance">The cell's appearance.</param>
		/// <param name="value">The value to paint.</param>
		/// <param name="zoomFactor">The zoomFactor.</param>
		/// <returns>Returns a <see cref="System.Drawing.Size"/> object that represents the height and width of the SliderCellType control.</returns>
		public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
		{
			// The incoming size and value are ignored. The size comes only from orientation, range
			// and tick spacing, and padding is added only when an appearance is given.
			size = FpSlider.GetPreferredSize(this.orientation, this.minimum, this.maximum, this.tickSpacing);
			if (appearance != null)
			{
				size = BaseCellType.AddCellPaddingToSize(size, appearance.CellPadding, zoomFactor);
			}
			return size;
		}

		[FpDescription("SliderCellType.BackgroundImage")]
		public Picture BackgroundImage
		{
			get
			{
				return this.backgroundImage;
			}
			set
			{
				// Like the other setters, this also updates the live editor when one is attached.
				this.backgroundImage = value;
				if (this.editorControl != null)
				{
					this.editorControl.BackgroundImage = this.backgroundImage;
				}
			}
		}

		/// <summary>
		/// ShouldSerialize methods are looked up by name by component-model property descriptors to
		/// decide whether a property is persisted. A null picture is never persisted.
		/// </summary>
		private bool ShouldSerializeBackgroundImage()
		{
			if (this.backgroundImage == null)
			{
				return false;
			}
			return ShouldSerializeFarPointPicture(this.backgroundImage);
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Control")]
		[FpDescription("SliderCellType.KnobColor")]
		public Color KnobColor
		{
			get
			{
				return this.knobColor;
			}
			set
			{
				this.knobColor = value;
				if (this.editorControl != null)
				{
					this.editorControl.KnobColor = this.knobColor;
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Control")]
		[FpDescription("SliderCellType.TickColor")]
		public Color TickColor
		{
			get
			{
				return this.tickColor;
			}
			set
			{
				this.tickColor = value;
				if (this.editorControl != null)
				{
					this.editorControl.TickColor = this.tickColor;
				}
			}
		}

		[System.ComponentModel.DefaultValue(typeof(Color), "Window")]
		[FpDescription("SliderCellType.TrackColor")]
		public Color TrackColor
		{
			get
			{
				return this.trackColor;
			}
			set
			{
				this.trackColor = value;
				if (this.editorControl != null)
				{
					this.editorControl.TrackColor = this.trackColor;
				}
			}
		}

		[FpDescription("SliderCellType.TrackPicture")]
		public Picture TrackPicture
		{
			get
			{
				return this.trackPicture;
			}
			set
			{
				this.trackPicture = value;
				if (this.editorControl != null)
				{
					this.editorControl.TrackPicture = this.trackPicture;
				}
			}
		}

		private bool ShouldSerializeTrackPicture()
		{
			if (this.trackPicture == null)
			{
				return false;
			}
			return ShouldSerializeFarPointPicture(this.trackPicture);
		}

		[System.ComponentModel.DefaultValue(7)]
		[FpDescription("SliderCellType.KnobWidth")]
		public int KnobWidth
		{
			get
			{
				return this.knobWidth;
			}
			set
			{
				// Values outside 0 to 255 throw an ArgumentException and leave the stored width
				// unchanged.
				if (value >= 0 && value <= 255)
				{
					this.knobWidth = value;
					if (this.editorControl != null)
					{
						this.editorControl.KnobWidth = this.knobWidth;
						return;
					}
				}
				else
				{
					throw new System.ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.SliderCell.KnobWidth.ValueOutOfRange"), "value");
				}
			}
		}

		[System.ComponentModel.DefaultValue(4)]
		[FpDescription("SliderCellType.TrackWidth")]
		public int TrackWidth
		{
			get
			{
				return this.trackWidth;
			}
			set
			{
				// Same 0 to 255 rule as KnobWidth; the track width is never scaled by zoom.
				if (value >= 0 && value <= 255)
				{
					this.trackWidth = value;
					if (this.editorControl != null)
					{
						this.editorControl.TrackWidth = this.trackWidth;
						return;
					}
				}
				else
				{
					throw new System.ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.SliderCell.TrackWidth.ValueOutOfRange"), "value");
				}
			}
		}

		[System.ComponentModel.DefaultValue(2)]
		[FpDescription("SliderCellType.TickLength")]
		public int TickLength
		{
			get
			{
				return this.tickLength;
			}
			set
			{
				// Same 0 to 255 rule. A length of 0 is accepted.
				if (value >= 0 && value <= 255)
				{
					this.tickLength = value;
					if (this.editorControl != null)
					{
						this.editorControl.TickLength = this.tickLength;
						return;
					}
				}
				else
				{
					throw new System.ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.SliderCell.TickLength.ValueOutOfRange"), "value");
				}
			}
		}

		[FpDescription("SliderCellType.KnobPicture")]
		public Picture KnobPicture
		{
			get
			{
				return this.knobPicture;
			}
			set
			{
				this.knobPicture = value;
				if (this.editorControl != null)
				{
					this.editorControl.KnobPicture = this.knobPicture;
				}
			}
		}

		private bool ShouldSerializeKnobPicture()
		{
			if (this.knobPicture == null)
			{
				return false;
			}
			return ShouldSerializeFarPointPicture(this.knobPicture);
		}

		[System.ComponentModel.DefaultValue(0)]
		[FpDescription("SliderCellType.Minimum")]
		public int Minimum
		{
			get
			{
				return this.minimum;
			}
			set
			{
				// Stored as given; nothing here compares it with Maximum.
				this.minimum = value;
				if (this.editorControl != null)
				{
					this.editorControl.Minimum = this.minimum;
				}
			}
		}

		[System.ComponentModel.DefaultValue(10)]
		[FpDescription("SliderCellType.Maximum")]
		public int Maximum
		{
			get
			{
				return this.maximum;
			}
			set
			{
				// Stored as given; nothing here compares it with Minimum. IsValid simply finds no
				// valid integers if Minimum is greater than Maximum.
				this.maximum = value;
				if (this.editorControl != null)
				{
					this.editorControl.Maximum = this.maximum;
				}
			}
		}

		[System.ComponentModel.DefaultValue(1)]
		[FpDescription("SliderCellType.TickSpacing")]
		public int TickSpacing
		{
			get
			{
				return this.tickSpacing;
			}
			set
			{
				// Unlike the width properties, zero is rejected here, so the accepted range is 1
				// to 255.
				if (value > 0 && value <= 255)
				{
					this.tickSpacing = value;
					if (this.editorControl != null)
					{
						this.editorControl.TickSpacing = this.tickSpacing;
						return;
					}
				}
				else
				{
					throw new System.ArgumentException(global::SpreadResources.Strings.GetString("RalraNo.SliderCell.TickSpacing.ValueOutOfRange"), "value");
				}
			}
		}

		[System.ComponentModel.DefaultValue(false)]
		[FpDescription("SliderCellType.ChangeOnFocus")]
		public bool ChangeOnFocus
		{
			get
			{
				return this.changeOnFocus;
			}
			set
			{
				this.changeOnFocus = value;
				if (this.editorControl != null)
				{
					this.editorControl.ChangeOnFocus = this.changeOnFocus;
				}
			}
		}

		[System.ComponentModel.DefaultValue(SliderOrientation.Horizontal)]
		[FpDescription("SliderCellType.Orientation")]
		public SliderOrientation Orientation
		{
			get
			{
				return this.orientation;
			}
			set
			{
				this.orientation = value;
				if (this.editorControl != null)
				{
					this.editorControl.Orientation = this.orientation;
				}
			}
		}

		/// <summary>
		///	Serialize the slider cell type attributes.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			// Writes one child element per setting with invariant-culture text. The background
			// picture is written only when it is non-null, and the knob and track pictures only
			// when they hold an image.
			if (this.backgroundImage != null)
			{
				Serializer.SerializeObject(this.backgroundImage, "BackgroundImage", w);
			}
			// bool.ToString writes "True" or "False", which is why Deserialize lowercases the text
			// before XmlConvert.ToBoolean reads it.
			w.WriteElementString("ChangeOnFocus", this.changeOnFocus.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Serializer.SerializeColor(this.knobColor, "KnobColor", w);
			if (this.knobPicture != null && this.knobPicture.Image != null)
			{
				Serializer.SerializeObject(this.knobPicture, "KnobPicture", w);
			}
			w.WriteElementString("KnobWidth", this.knobWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Maximum", this.maximum.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Minimum", this.minimum.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(this.orientation, "Orientation", w);
			w.WriteElementString("TickSpacing", this.tickSpacing.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Serializer.SerializeColor(this.trackColor, "TrackColor", w);
			if (this.trackPicture != null && this.trackPicture.Image != null)
			{
				Serializer.SerializeObject(this.trackPicture, "TrackPicture", w);
			}
			Serializer.SerializeColor(this.tickColor, "TickColor", w);
			w.WriteElementString("TickLength", this.tickLength.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// TrackWidth must stay the last element written, because Deserialize returns as soon
			// as it reaches the end of TrackWidth and would skip anything after it.
			w.WriteElementString("TrackWidth", this.trackWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return true;
		}

		/// <summary>
		///	Deserialize the slider cell type attributes.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			// flag decides whether to read the next node at the top of the loop. Picture
			// deserialization leaves the reader already on the following node, so it clears flag
			// to avoid skipping that node. flag2 through flag12 each mark which element's text is
			// expected next.
			bool flag = true;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			bool flag5 = false;
			bool flag6 = false;
			bool flag7 = false;
			bool flag8 = false;
			bool flag9 = false;
			bool flag10 = false;
			bool flag11 = false;
			bool flag12 = false;
			// An empty element has no children to read, so nothing changes.
			if (r.IsEmptyElement)
			{
				return true;
			}
			while (true)
			{
				if (flag)
				{
					// Running out of input also counts as success, keeping whatever values were
					// read so far.
					if (!r.Read())
					{
						return true;
					}
				}
				else
				{
					flag = true;
				}
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						// Element names not listed here are ignored.
						if (r.Name.Equals("BackgroundImage"))
						{
							this.backgroundImage = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
							flag = false;
						}
						else if (r.Name.Equals("ChangeOnFocus"))
						{
							flag2 = true;
						}
						else if (r.Name.Equals("KnobColor"))
						{
							flag3 = true;
						}
						else if (r.Name.Equals("TickColor"))
						{
							flag11 = true;
						}
						else if (r.Name.Equals("TickLength"))
						{
							flag12 = true;
						}
						else if (r.Name.Equals("KnobPicture"))
						{
							this.knobPicture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
							flag = false;
						}
						else if (r.Name.Equals("KnobWidth"))
						{
							flag4 = true;
						}
						else if (r.Name.Equals("Maximum"))
						{
							flag5 = true;
						}
						else if (r.Name.Equals("Minimum"))
						{
							flag6 = true;
						}
						else if (r.Name.Equals("Orientation"))
						{
							flag7 = true;
						}
						else if (r.Name.Equals("TickSpacing"))
						{
							flag8 = true;
						}
						else if (r.Name.Equals("TrackColor"))
						{
							flag9 = true;
						}
						else if (r.Name.Equals("TrackPicture"))
						{
							this.trackPicture = (Picture)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Picture));
							flag = false;
						}
						else if (r.Name.Equals("TrackWidth"))
						{
							flag10 = true;
						}
						break;
					case XmlNodeType.Text:
						if (flag2)
						{
							// Values go through the property setters, so their range checks apply.
							// For example, a TickSpacing of 0 in the XML throws.
							this.ChangeOnFocus = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
						}
						else if (flag11)
						{
							this.TickColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if (flag12)
						{
							this.TickLength = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						else if (flag3)
						{
							this.KnobColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if (flag4)
						{
							this.KnobWidth = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						else if (flag5)
						{
							this.Maximum = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						else if (flag6)
						{
							this.Minimum = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						else if (flag7)
						{
							this.Orientation = (SliderOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(SliderOrientation));
						}
						else if (flag8)
						{
							this.TickSpacing = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						else if (flag9)
						{
							this.TrackColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if (flag10)
						{
							this.TrackWidth = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						break;
					// Each end tag clears its pending flag, so a later text node is not applied to
					// the wrong setting.
					case XmlNodeType.EndElement:
						if (flag2 && r.Name.Equals("ChangeOnFocus"))
						{
							flag2 = false;
						}
						else if (flag3 && r.Name.Equals("KnobColor"))
						{
							flag3 = false;
						}
						else if (flag4 && r.Name.Equals("KnobWidth"))
						{
							flag4 = false;
						}
						else if (flag5 && r.Name.Equals("Maximum"))
						{
							flag5 = false;
						}
						else if (flag6 && r.Name.Equals("Minimum"))
						{
							flag6 = false;
						}
						else if (flag7 && r.Name.Equals("Orientation"))
						{
							flag7 = false;
						}
						else if (flag8 && r.Name.Equals("TickSpacing"))
						{
							flag8 = false;
						}
						else if (flag9 && r.Name.Equals("TrackColor"))
						{
							flag9 = false;
						}
						else if (flag11 && r.Name.Equals("TickColor"))
						{
							flag11 = false;
						}
						else if (flag12 && r.Name.Equals("TickLength"))
						{
							flag12 = false;
						}
						else if (flag10 && r.Name.Equals("TrackWidth"))
						{
							// The end of TrackWidth ends reading, matching the order Serialize
							// writes.
							return true;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Checks if the specified value is a valid value for the cell type.
		/// </summary>
		public override bool IsValid(object value)
		{
			// Null, DBNull and the empty string are always valid, whatever the range.
			if (value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0))
			{
				return true;
			}
			int num;
			if (value is string)
			{
				try
				{
					try
					{
						// Text that Parse returns as a string cannot be cast to int, so it makes
						// the value invalid. "2.5" parses to 2 and is valid under the defaults.
						num = (int)this.Parse((string)value);
					}
					catch
					{
						throw new System.ArgumentException();
					}
				}
				catch (System.ArgumentException)
				{
					return false;
				}
			}
			else
			{
				try
				{
					try
					{
						// Non-string values are converted with rounding; a value that cannot be
						// converted, or one that overflows, is invalid.
						num = System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch
					{
						throw new System.ArgumentException();
					}
				}
				catch (System.ArgumentException)
				{
					return false;
				}
			}
			// Both bounds are inclusive. With the defaults, 10 is valid and 11 is not.
			return this.minimum <= num && num <= this.maximum;
		}

		/// <summary>
		/// Creates and initializes the editor control.
		/// </summary>
		/// <param name="parent">The parent control.</param>
		/// <param name="appearance">The appearance of <paramref name="parent"/>.</param>
		/// <param name="zoomFactor">The zoomFactor.</param>
		/// <returns>The created editor control.</returns>
		public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
		{
			// Delegates to the shared BaseCellType helper, passing this cell type, the parent
			// control, the appearance and the zoom factor.
			return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
		}
	}
}
