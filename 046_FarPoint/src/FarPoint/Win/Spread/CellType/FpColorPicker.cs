using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Linq;
using FarPoint.Win.Text;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Displays a custom color well (button) that launches the color picker when a user clicks on it and display as color palette user control when in grid cell.
	/// </summary>
	[Serializable]
	[System.ComponentModel.ToolboxItem(false)]
	public class FpColorPicker : Control
	{
#region fields
        private bool fullOpen;
		private bool anyColor;
		private bool solidColorOnly = false;
		private int[] customColors;
		private ColorPickerStyle style;		
		private System.Drawing.Color color = System.Drawing.Color.Empty;
		private bool allowFullOpen = true;
		private UnknownTextStyle unknownTextStyle = UnknownTextStyle.Custom;
		private string unknownText = string.Empty;
		private bool isShowing = false;
		private HorizontalAlignment alignHorz = HorizontalAlignment.Left;
        /// <summary>
        /// Specifies the vertical text alignment in the cell.
        /// </summary>
		private VerticalAlignment alignVert = VerticalAlignment.Center;
        /// <summary>
        /// Determines whether the color dialog is displayed as a drop-down.  If true the color dialog is disaplayed as a drop-down when the grid cell is clicked.
        /// </summary>
		private bool dropDown = true;
#endregion
#region events
        /// <summary>
        /// Occurs when the control receives focus.
        /// </summary>
		public event EventHandler AfterFocus;
      /// <summary>
      /// Occurs when the selected color changes.
      /// </summary>
		public event EventHandler ValueChanged;
#endregion

        int _boxWidth = -1;
        float _zoomFactor = 1.0f;

        /// <summary>
        /// Initializes a new instance of the <see cref="FpColorPicker"/> class.
        /// </summary>
        public FpColorPicker()
        {
            // UserPaint means all drawing goes through OnPaint and PaintCore.
            // SupportsTransparentBackColor allows a transparent BackColor, which PaintCore fills
            // as the background.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Determines whether the specified object is the same as the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object</param>
        /// <returns>True if the specified object has the same value as the current object; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (!(obj is FpColorPicker other))
            {
                return false;
            }
            // Every configurable field takes part, including isShowing and the zoom factor. Two
            // pickers that differ only in dialog state or zoom are not equal.
            return other.alignHorz == this.alignHorz &&
                   other.alignVert == this.alignVert &&
                   other.allowFullOpen == this.allowFullOpen &&
                   other.anyColor == this.anyColor &&
                   other._boxWidth == this._boxWidth &&
                   (other.color == this.color || other.color.Equals(this.color)) && 
                   (other.customColors == this.customColors || (other.customColors != null && this.customColors != null && other.customColors.SequenceEqual(this.customColors))) &&
                   other.dropDown == this.dropDown && 
                   other.fullOpen == this.fullOpen &&  
                   other.isShowing == this.isShowing &&
                   other.solidColorOnly == this.solidColorOnly &&
                   other.style == this.style &&
                   other.unknownTextStyle == this.unknownTextStyle && 
                   other.unknownText == this.unknownText && 
                   other._zoomFactor == this._zoomFactor;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current Object.</returns>
        public override int GetHashCode()
        {
            // Only style and unknownTextStyle feed the hash. Both are compared in Equals, so equal
            // pickers always get equal hashes. For example, if style casts to 2 and
            // unknownTextStyle to 1, the result is (12345 * 2) >> 1 = 12345.
            return ((12345 * (int)style) >> (int)unknownTextStyle);
        }

        /// <summary>
        /// Gets the Text associated with the control.
        /// </summary>
        /// <value>The text associated with the control.</value>
        public override string Text
        {
            get
            {
                // Empty is returned whenever all four ARGB components are zero. That covers both
                // Color.Empty and fully transparent black. OnPaint passes this as the caption, and
                // an empty caption makes PaintCore fall back to the color name or the
                // unknown-color text.
                if (color.A != 0 || color.B != 0 || color.G != 0 || color.R != 0)
                {
                    return color.Name;                    
                }
                return string.Empty;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal text alignment.
        /// </summary>
        /// <value>A <see cref="System.Windows.Forms.HorizontalAlignment"/> that specifies the text alignment.</value>
        public HorizontalAlignment AlignHorz
        {
            get
            {
                return alignHorz;
            }
            set
            {
                alignHorz = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the vertical text alignment.
        /// </summary>
        /// <value>A VerticalAlignment that specifies the text alignment.</value>
        public VerticalAlignment AlignVert
        {
            get
            {
                return alignVert;
            }
            set
            {
                alignVert = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can use the dialog box
        /// to define custom colors.
        /// </summary>
        /// <value>true if the user can use the dialog box to define custom colors; otherwise, false.</value>
        public bool AllowFullOpen
        {
            get
            {
                return allowFullOpen;
            }
            set
            {
                allowFullOpen = value;
            }
        }

        /// <summary>
        /// Gets or sets the box width.
        /// </summary>
        /// <value>The box width.</value>
        public int BoxWidth
        {
            get
            {
                return _boxWidth;
            }
            set
            {
                // Values below -1 are ignored, but the control is still invalidated. -1 means the
                // default width is computed in PaintCore.
                if (value >= -1)
                {
                    _boxWidth = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor.
        /// </summary>
        /// <value>The zoom factor.</value>
        internal float ZoomFactor
        {
            get
            {
                return _zoomFactor;
            }
            set
            {
                _zoomFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>The style.</value>
        public ColorPickerStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display all available colors in the set of basic colors.
        /// </summary>
        /// <value>true to display all available colors in the set of basic colors; otherwise, false.</value>
        /// <remarks>Default value is false.</remarks>
        public bool AnyColor
        {
            get
            {
                return anyColor;
            }
            set
            {
                anyColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box will restrict users to selecting solid colors only.
        /// </summary>
        /// <value>true if the dialog box will restrict users to selecting solid colors only; false if the user can select non-solid colors.</value>
        /// <remarks>Default value is false.</remarks>
        public bool SolidColorOnly
        {
            get
            {
                return this.solidColorOnly;
            }
            set
            {
                this.solidColorOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the color dialog is displayed as a drop-down.  
        /// If true the color dialog is displayed as a drop-down when the grid cell is clicked.
        /// If false the full color dialog is shown.
        /// </summary>
        /// <value>true if the color dialog is displayed as a drop-down; otherwise, false.</value>
        public bool DropDown
        {
            get
            {
                return dropDown;
            }
            set
            {
                dropDown = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the controls used to create custom colors are visible when the dialog box is opened.
        /// </summary>
        /// <value>true if the controls used to create custom colors are visible when the dialog box is opened; otherwise, false.</value>
        /// <remarks>Default value is false.</remarks>
        public bool FullOpen
        {
            get
            {
                return fullOpen;
            }
            set
            {
                fullOpen = value;
            }
        }

        /// <summary>
        /// Gets or sets the user-defined custom colors.
        /// </summary>
        /// <value>The custom colors in the form of an integer array.</value>
        public int[] CustomColors
        {
            get
            {
                return customColors;
            }
            set
            {
                customColors = value;
            }
        }

        /// <summary>
        /// Gets the IsShowing property of the control.
        /// </summary>
        /// <value>true when the dialog box is displayed.; false if the dialog box is not displayed.</value>
        public bool IsShowing 
        { 
            get 
            { 
                return isShowing;
            } 
        }

        /// <summary>
        /// Gets or sets the behavior of unknown color.
        /// </summary>
        /// <value>THe unknown color behavior.</value>
        public UnknownTextStyle UnknownTextStyle 
        {
            get
            {
                return unknownTextStyle;
            }
            set
            {
                unknownTextStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the text used when UnknownTextStyle is set to Custom.
        /// </summary>
        /// <value>The custom text.</value>
        public string UnknownText
        {
            get
            {
                return unknownText;
            }
            set
            {
                unknownText = value;
                Invalidate();
            }
        }        

        /// <summary>
        /// Gets or sets the system color that represents the color selected by the user.
        /// </summary>
        /// <value>A System Color that represents the color selected by the user. If the user cancels the dialog box, the color is what it was prior to launching the dialog box.</value>
        public System.Drawing.Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e">EventArgs containing data related to this event.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }


		/// <summary>
        /// Shows the standard color dialog and applies the chosen color.
		/// </summary>
        public void ShowColorDialog()
        {
			ColorDialog cd = new ColorDialog();
			cd.Color = this.Color;
			cd.FullOpen = this.fullOpen;
			cd.AnyColor = this.anyColor;
			cd.AllowFullOpen = this.allowFullOpen;
			cd.SolidColorOnly = this.solidColorOnly;
			cd.CustomColors = this.customColors;
			// isShowing stays true only while the dialog is open, so IsShowing reports true during
			// the modal call.
			isShowing = true;
			if( cd.ShowDialog( this ) == DialogResult.OK )
			{
				// The color and custom colors are applied only when the user confirms with OK. On
				// cancel both keep their prior values and ValueChanged is not raised.
				this.Color = cd.Color;
				this.CustomColors = cd.CustomColors;
				cd.CustomColors = null;
				int[] newColors = cd.CustomColors;
				if (newColors.Length == this.customColors.Length)
				{
					bool customColorChangesExists = true;
					for (int count = 0, lenght = this.customColors.Length; count < lenght; count++)
					{
						if (newColors[count] != this.customColors[count])
						{
							customColorChangesExists = false;
							break;
						}
					}
					if (customColorChangesExists)
					{
						this.CustomColors = null;
					}
				}
				OnValueChanged(EventArgs.Empty);
			}
			isShowing = false;
			// After the dialog closes, it is disposed, focus returns to this control, and a
			// repaint shows the new swatch.
			cd.Dispose();
			this.Focus();
			Invalidate();
        }
 
      /// <summary>
      /// Raises the <see cref="Control.GotFocus"/> event.
      /// </summary>
      /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
			this.OnAfterFocus(EventArgs.Empty);
        }


      /// <summary>
      /// Raises the <see cref="AfterFocus"/> event.
      /// </summary>
      /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnAfterFocus(EventArgs e)
		{
			if (AfterFocus != null)
			{
				this.AfterFocus(this, e);
			}
		}

      /// <summary>
      /// Raises the <see cref="Control.MouseDown"/> event.
      /// </summary>
      /// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
			// DropDown chooses between the in-cell palette and the standard color dialog.
			if (this.DropDown)
			{
				ColorPickerEditor PickColor = new ColorPickerEditor(this.Color);
       		    PickColor.RightToLeft = this.RightToLeft;

				// The picker is hosted as a child of this control and placed directly below it at
				// y = Height.
				this.Controls.Add(PickColor.Picker);
				PickColor.Picker.Location = PickColor.Location = new System.Drawing.Point(0, this.Height);
				isShowing = true;
				PickColor.Picker.ShowDropDown();
				// The color is read back from the picker after ShowDropDown returns.
				this.Color = PickColor.Picker.Color;
 
				this.Controls.Remove( PickColor.Picker );

				// In this branch ValueChanged is raised every time, whether or not the color
				// actually changed.
				this.OnValueChanged(EventArgs.Empty);
				isShowing = false;
				this.Focus();
				Invalidate();
			}
			else
        		this.ShowColorDialog();
        }


        /// <summary>
        /// Processes input key that has been passed through the pre-processing phase of the message loop.
        /// </summary>
        /// <param name="keyData">One of the keys values</param>
        /// <returns>Returns true if the specified key is an input key; otherwise, returns false</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Modifier bits are masked off, so Shift+Enter and similar combinations also count as
            // Enter here.
            Keys key = keyData & Keys.KeyCode;
            switch (key)
            {
                // Enter is claimed as an input key so OnKeyDown receives it and opens the color
                // dialog, instead of the form treating it as a dialog key.
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
                         
        /// <summary>
        /// Processes a dialog character.
        /// </summary>
        /// <param name="charCode">Char representing the dialog character to process.</param>
        /// <returns>Returns true if the character was processed by the control; otherwise false.</returns>
        protected override bool ProcessDialogChar(char charCode)
        {
            return base.ProcessDialogChar(charCode);
        }

        /// <summary>
        /// Processes a dialog box key.
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to process. </param>
        /// <returns>true if the key was processed by the control; otherwise, false.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }


        /// <summary>
        /// Raises the <see cref="Control.KeyPress"/> event.
        /// </summary>
        /// <param name="e">A <see cref="System.Windows.Forms.KeyPressEventArgs"/> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.KeyDown"/> event. 
        /// </summary>
        /// <param name="e">A <see cref="System.Windows.Forms.KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (e.KeyCode == Keys.Enter)
			{
				// Enter always opens the full color dialog, regardless of the DropDown setting.
				ShowColorDialog();
			}
		}


		/// <summary>
		/// Draws the color picker.
		/// </summary>
		/// <param name="g">A graphics context.</param>
		/// <param name="r">The Rectangle for the drawing area.</param>
		/// <param name="backColor">A Color for the background color.</param>
		/// <param name="foreColor">A Color for the foreground color.</param>
		/// <param name="font">The font.</param>
		/// <param name="c">The color.</param>
		/// <param name="caption">A string that may provide an alternate caption to the color name.</param>
		/// <param name="horizontalAlignment">One of the HorizontalAlignment values.</param>
		/// <param name="verticalAlignment">One of the VerticalAlignment values.</param>
		/// <param name="style">One of the ColorPickerStyle values.</param>
		/// <param name="textStyle">One of the UnknownTextStyle values.</param>
		/// <param name="unknownText">A string that specifies the unknownText.</param>
		/// <param name="rightToLeft">True if the orientation is Right to Left.</param>
		/// <param name="boxWidth">The width of the box.</param>
		public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, Color c, string caption, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ColorPickerStyle style, UnknownTextStyle textStyle, string unknownText, bool rightToLeft, int boxWidth)
		{
			// This overload paints at a zoom factor of 1.0.
			FpColorPicker.DoPaint(g, r, backColor, foreColor, font, c, caption, horizontalAlignment, verticalAlignment, style, textStyle, unknownText, rightToLeft, boxWidth, 1.0f);
		}

      /// <summary>
      /// Draws the <see cref="FpColorPicker"/>.
      /// </summary>
      /// <param name="g">A graphics context.</param>
      /// <param name="r">The Rectangle for the drawing area.</param>
      /// <param name="backColor">A Color for the background color.</param>
      /// <param name="foreColor">A Color for the foreground color</param>
      /// <param name="font">The font.</param>
      /// <param name="c">The color.</param>
      /// <param name="caption">A string that may provide an alternate caption to the color name.</param>
      /// <param name="horizontalAlignment">One of the HorizontalAlignment values.</param>
      /// <param name="verticalAlignment">One of the VerticalAlignment values.</param>
      /// <param name="style">One of the ColorPickerStyle values.</param>
      /// <param name="textStyle">One of the UnknownTextStyle values.</param>
      /// <param name="unknownText">A string that specifies the unknownText.</param>
      /// <param name="rightToLeft">True if the orientation is Right to Left.</param>
      /// <param name="boxWidth">The width of the box.</param>
      /// <param name="zoomFactor">The zoom factor.</param>
		public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, Color c, string caption, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ColorPickerStyle style, UnknownTextStyle textStyle, string unknownText, bool rightToLeft, int boxWidth, float zoomFactor)
		{
			// Public painting is never grayscale; only internal callers of PaintCore can ask for
			// it.
			FpColorPicker.PaintCore(g, r, backColor, foreColor, font, c, caption, horizontalAlignment, verticalAlignment, style, textStyle, unknownText, rightToLeft, boxWidth, zoomFactor, false);
		}


		internal static void PaintCore(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, Color c, string caption, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ColorPickerStyle style, UnknownTextStyle textStyle, string unknownText, bool rightToLeft, int boxWidth, float zoomFactor, bool isGrayscale)
		{
			// Only the painted colors are converted to grayscale. The caption later uses the
			// original c, so the displayed name does not change in grayscale mode.
			Color c1 = isGrayscale ? ElementWindowless.ToGrayscale(c) : c;
			if (isGrayscale)
			{
				backColor = ElementWindowless.ToGrayscale(backColor);
				foreColor = ElementWindowless.ToGrayscale(foreColor);
			}
			// Save graphics state
			GraphicsState gs = g.Save();
			// The clip is narrowed to r and undone by the Restore below, so the caller's Graphics
			// keeps its own clip after painting.
			g.IntersectClip(r);
			RectangleF textArea = new RectangleF();

			// Paint background
			g.FillRectangle(new SolidBrush(backColor), r);

            // Calculate box width
            boxWidth = boxWidth == -1 ? (int)(zoomFactor * 14) : Math.Min((int)(zoomFactor * boxWidth), (int)(zoomFactor * r.Width) - 2);

			#region ColorPickerStyle switch
			switch (style)
			{
				#region FillRectangle
				case ColorPickerStyle.Fill:
				case ColorPickerStyle.FillWithText:
					{
						// An empty color is painted as white so the cell never shows an undefined
						// fill.
						Brush b = new SolidBrush(c1.IsEmpty ? Color.White : c1);
						g.FillRectangle(b, r);
						b.Dispose();
						textArea = r;
					}
					break;
				#endregion
				#region BoxedXXXTextXXX
				case ColorPickerStyle.BoxedWithText:
				case ColorPickerStyle.Boxed:
					{
						Brush b = new SolidBrush(c1.IsEmpty ? Color.White : c1);
						Rectangle box;
						if (rightToLeft)
						{
							// In right-to-left mode the swatch sits 2 pixels in from the right
							// edge, and the text takes the remaining width to its left.
							box = new Rectangle(r.Right - boxWidth - 2, r.Y + 2, boxWidth, r.Height - 4);
							textArea = new RectangleF(r.X, r.Y, r.Width - boxWidth - 2, r.Height);
						}
						else
						{
							// Left-to-right layout: 2 pixels of margin, then the swatch, then a
							// 1-pixel gap before the text. The text width is reduced by boxWidth +
							// 3 to match.
							box = new Rectangle(r.X + 2, r.Y + 2, boxWidth, r.Height - 4);
							textArea = new RectangleF(r.X + 2 + boxWidth + 1, r.Y, r.Width - boxWidth - 3, r.Height);
						}
						g.FillRectangle(b, box);
						b.Dispose();

                        // System pens are shared objects and must not be disposed. That is why
                        // disposal below happens only for the pens created in grayscale mode.
                        Pen penDark = SystemPens.ControlDark;
                        Pen penLightLight = SystemPens.ControlLightLight;
                        Pen penDarkDark = SystemPens.ControlDarkDark;
                        Pen penLight = SystemPens.ControlLight;

						if (isGrayscale)
						{
							penDark = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlDarkDark));
							penLightLight = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlLightLight));
							penDarkDark = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlDarkDark)); 
							penLight = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlLight)); 
						}

						// These lines draw a two-step sunken bevel. The outer top and left edges
						// are dark and the outer bottom and right edges are light-light. The inner
						// edges are dark-dark at top and left and light at bottom and right.
						g.DrawLine(penDark, box.X, box.Y, box.X + box.Width - 1, box.Y);
						g.DrawLine(penDark, box.X, box.Y, box.X, box.Y + box.Height - 1);
						g.DrawLine(penLightLight, box.X + box.Width, box.Y, box.X + box.Width, box.Bottom);
						g.DrawLine(penLightLight, box.X, box.Y + box.Height, box.Right, box.Y + box.Height);
						g.DrawLine(penDarkDark, box.X + 1, box.Y + 1, box.X + box.Width - 2, box.Y + 1);
						g.DrawLine(penDarkDark, box.X + 1, box.Y + 1, box.X + 1, box.Y + box.Height - 2);
						g.DrawLine(penLight, box.X + box.Width - 1, box.Y + 1, box.X + box.Width - 1, box.Y + box.Height - 1);
						g.DrawLine(penLight, box.X + 1, box.Y + box.Height - 1, box.X + box.Width - 1, box.Y + box.Height - 1);

						// Only the pens created with new in grayscale mode are disposed here.
						if (isGrayscale)
						{
							penDarkDark.Dispose();
							penDark.Dispose();
							penLight.Dispose();
							penLightLight.Dispose();
						}
					}
					break;
				#endregion
				default:
					textArea = r;
					break;
			}
			#endregion

			#region ColorPickerStyle -> Append text
			if (style == ColorPickerStyle.BoxedWithText || style == ColorPickerStyle.FillWithText)
			{
                string s = caption;
                // An explicit caption always wins. Without one, a known color shows its name. An
                // unknown color shows blank or the custom text, depending on textStyle. Any other
                // style keeps c.Name.
                if (caption == null || caption.Length == 0)
                {
                    s = c.Name;
                    if (!c.IsKnownColor)
                    {
                        switch (textStyle)
                        {
                            case UnknownTextStyle.Blank:
                                s = "";
                                break;
                            case UnknownTextStyle.Custom:
                                s = unknownText;
                                break;
                            default:
                                break;
                        }
                    }
                }

                DrawTextArgs args = new DrawTextArgs(g, s, font, foreColor, textArea);
                args.HorizontalAlignment = horizontalAlignment;
                args.VerticalAlignment = verticalAlignment;
                // The full cell height is passed separately because the text area can be narrower
                // than r but keeps r's height.
                args.DrawRectHeight = r.Height;
                args.RightToLeft = rightToLeft;
                TextHelper.Draw(args);
			}
			#endregion

			// Restore graphics state
			g.Restore(gs);
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			// The instance state feeds the shared static painter, so a cell drawn without a live
			// control looks the same as this control.
			FpColorPicker.DoPaint(e.Graphics, this.ClientRectangle, this.BackColor, this.ForeColor, this.Font, this.color, this.Text, this.alignHorz, this.alignVert, this.style, this.unknownTextStyle, this.unknownText, RightToLeft == RightToLeft.Yes, this._boxWidth, this._zoomFactor);
		}
	}
}
