using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Localization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Provides a color picker.  It can hook to the Spread ColorPickerCellType.
    /// </summary>
    /// <seealso cref="FarPoint.Win.Spread.CellType.ColorPickerCellType">ColorPickerCellType</seealso>
    [Serializable]
    [ToolboxItem(false)]
    public class FpColorPicker : Control
    {
        // Fields
        private bool fpFullOpen;
        private bool fpAnyColor;
        private bool fpSolidColorOnly;
        private Color fpColor = Color.Empty;
        private bool fpAllowFullOpen = true;
        private int[] fpCustomColors;
        private ColorPickerStyle fpStyle;
        private bool fpIsShowing;
        private HorizontalAlignment fpAlignHorz;
        private VerticalAlignment fpAlignVert = VerticalAlignment.Center;
        private UnknownTextStyle fpUnknownTextStyle;
        private string fpUnknownText;
        private bool fpDropDown = true;
        private int fpBoxWidth = -1;
        private float fpZoomFactor = 1;

        // Events
        /// <summary>
        /// Occurs when the control receives focus.
        /// </summary>
        public event EventHandler AfterFocus;
        /// <summary>
        /// Occurs when the value of the ColorProperty property changes.  
        /// This event is raised when the user deselects the color, even if 
        /// the user chooses the same color.
        /// </summary>
		public event EventHandler ValueChanged;

        /// <summary>
        /// Only the style and the unknown-text style feed the hash. Both are compared in Equals, so
        /// equal pickers always hash alike. The multiply runs before the shift: style 2 with text
        /// style 1 gives 24690 &gt;&gt; 1 = 12345.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 12345 * (int)fpStyle >> (int)fpUnknownTextStyle;
            return result;
        }

        /// <summary>
        /// Compares the picker's settings field by field, including IsShowing and the zoom factor.
        /// The Control base state (bounds, parent, Text set through base) takes no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            var other = obj as FpColorPicker;
            if (other == null)
                return false;

			// The reference check on CustomColors lets two null arrays match before SequenceEqual
			// is reached.
			if (other.fpAlignHorz == fpAlignHorz 
				&& other.fpAlignVert == fpAlignVert 
				&& other.fpAllowFullOpen == fpAllowFullOpen 
				&& other.fpAnyColor == fpAnyColor 
				&& other.fpBoxWidth == fpBoxWidth
				&& (other.fpColor == fpColor || other.fpColor.Equals(fpColor)) 
				&& (other.fpCustomColors == fpCustomColors ||
						System.Linq.Enumerable.SequenceEqual(other.fpCustomColors, fpCustomColors))
				&& other.fpDropDown == fpDropDown
				&& other.fpFullOpen == fpFullOpen
				&& other.fpIsShowing == fpIsShowing
				&& other.fpSolidColorOnly == fpSolidColorOnly
				&& other.fpStyle == fpStyle
				&& other.fpUnknownTextStyle == fpUnknownTextStyle
				&& other.fpUnknownText == fpUnknownText
				&& other.fpZoomFactor == fpZoomFactor)
                return true;

            return false;
        }

        /// <summary>
        /// Retrieves the name of the color property, or sets the text of the control.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that is the name of the color, or an empty string ("") when all of the color's components are zero.
        /// </returns>
        public override string Text
        {
            get
            {
				// A color whose four components are all zero, such as Color.Empty, yields an empty
				// string rather than a name.
				if (fpColor.B != 0 || fpColor.G != 0 || fpColor.R != 0 || fpColor.A != 0)
				{
					// For any other color, OnPaint passes this value as the caption. DoPaint then
					// draws this name directly, and the unknown-text rules are not reached for it.
					string name = fpColor.Name;
					return name;
				}
				return string.Empty;
            }
            set
            {
                // Setting stores into the base text but does not change what the getter returns,
                // which always comes from the color.
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of a <i>FpColorPicker</i> control's text on the control.
        /// </summary>
        /// <value>
        /// One of the <see cref="HorizontalAlignment"/> values.  
        /// </value>
        public HorizontalAlignment AlignHorz
        {
            get
            {
                return fpAlignHorz;
            }
            set
            {
                fpAlignHorz = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the alignment of a <i>FpColorPicker</i> control's text on the control.
        /// </summary>
        /// <value>
        /// One of the <see cref="VerticalAlignment"/> values.  
        /// The default value is <b>VerticalAlignment.Center</b>.
        /// </value>
        public VerticalAlignment AlignVert
        {
            get
            {
                return fpAlignVert;
            }
            set
            {
                fpAlignVert = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can use 
        /// the <b>ColorPicker</b>'s control to define custom colors.
        /// </summary>
        /// <value>
        /// <b>True</b> if the user can use the ColorPicker's control 
        /// to define custom colors; otherwise, <b>false</b>.
        /// </value>
        public bool AllowFullOpen
        {
            get
            {
                return fpAllowFullOpen;
            }
            set
            {
                fpAllowFullOpen = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the color block of a <b>BoxedWithText</b> or <b>Boxed</b> FpColorPicker control.
        /// </summary>
        /// <value>
        /// The width in pixels of the color block.  The default is -1, which defaults to the row height.
        /// </value>
        public int BoxWidth
        {
            get
            {
                return this.fpBoxWidth;

            }
            set
            {
                // Values below -1 are ignored, so the stored width keeps its previous value. The
                // repaint still happens.
                if (value >= -1)
                {
                    this.fpBoxWidth = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Only scales painting; changing it does not repaint by itself.
        /// </summary>
        internal float ZoomFactor
        {
            get
            {
                return this.fpZoomFactor;

            }
            set
            {
                this.fpZoomFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the style of the FpColorPicker, used to denote colors without / with text, and 
        /// how the color itself is displayed.
        /// </summary>
        /// <value>
        /// The default property is <see cref="ColorPickerStyle.BoxedWithText"></see>
        /// </value>
        public ColorPickerStyle Style
        {
            get
            {
                return fpStyle;
            }
            set
            {
                fpStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control displays all available colors 
        /// in the set of basic colors.
        /// </summary>
        /// <value>
        /// <b>true</b> to display all available colors in the set of basic colors; otherwise, <b>false</b>.
        /// </value>
        public bool AnyColor
        {
            get
            {
                return fpAnyColor;
            }
            set
            {
                fpAnyColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control allows only solid colors 
        /// to be selected.
        /// </summary>
        /// <value>
        /// <b>true</b> to restrict the controls to allow solid colors only; otherwise, <b>false</b>.
        /// </value>
        public bool SolidColorOnly
        {
            get
            {
                return fpSolidColorOnly;
            }
            set
            {
                fpSolidColorOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ColorPicker hooks to the base drop-down 
        /// control.  If set to <b>false</b>, a ColorDialog is shown.
        /// </summary>
        /// <value>
        /// <b>true</b> to hook up to the base drop-down control; otherwise, <b>false</b> to 
        /// use ColorDialog.
        /// </value>
        public bool DropDown
        {
            get
            {
                return fpDropDown;
            }
            set
            {
                fpDropDown = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control displays the full dialog box, 
        /// which includes the custom colors, controls.
        /// </summary>
        /// <value>
        /// <b>true</b> to display the full dialog box; otherwise, <b>false</b>.
        /// </value>
        public bool FullOpen
        {
            get
            {
                return fpFullOpen;
            }
            set
            {
                fpFullOpen = value;
            }
        }

        /// <summary>
        /// Gets or sets the RGB values of the user-defined custom colors to display.
        /// </summary>
        /// <value>
        /// The colors available in a customized form of the ColorPicker control.
        /// </value>
        public int[] CustomColors
        {
            get
            {
                return fpCustomColors;
            }
            set
            {
                fpCustomColors = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control has currently showing an dialog or drop-down.
        /// </summary>
        /// <value>
        /// <b>true</b> if the control is currently showing an dialog or drop-down; otherwise, <b>false</b>.
        /// </value>
        public bool IsShowing
        {
            get
            {
                return fpIsShowing;
            }
        }

        /// <summary>
        /// Gets or sets a value determining what the display of the color name would be when 
        /// it is not a <i>KnownColor</i>.  The default setting is Custom.
        /// </summary>
        /// <value>
        /// A value determining what the display of the color name would be when it is not a <i>KnownColor</i>.  
        /// The default setting is Custom.
        /// </value>
        public UnknownTextStyle UnknownTextStyle
        {
            get
            {
                return fpUnknownTextStyle;
            }
            set
            {
                fpUnknownTextStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the display of the color name when it is not a <i>KnownColor</i>.  
        /// </summary>
        /// <value>
        /// The custom text for displaying the color name when it is not a <i>KnownColor</i>.
        /// </value>
        public string UnknownText
        {
            get
            {
                return fpUnknownText;
            }
            set
            {
                fpUnknownText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the color selected.
        /// </summary>
        /// <value>
        /// The color chosen.
        /// </value>
        public Color Color
        {
            get
            {
                return fpColor;
            }
            set
            {
                fpColor = value;
                Invalidate();
            }
        }

        // Protected Methods
        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // The handler is checked for null before the call, so raising with no subscribers does
            // nothing.
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// Launches a dialog box where the user can edit colors.
        /// </summary>
        public void ShowColorDialog()
        {
            // The dialog starts from the picker's current color and options, and its choices are
            // copied back only on OK.
            ColorDialog dialog = new ColorDialog();
            dialog.Color = this.Color;
            dialog.FullOpen = this.fpFullOpen;
            dialog.AnyColor = this.fpAnyColor;
            dialog.AllowFullOpen = this.fpAllowFullOpen;
            dialog.SolidColorOnly = this.fpSolidColorOnly;
            dialog.CustomColors = this.fpCustomColors;
            // Stays true for the whole modal dialog so that callers can tell the picker is busy.
            this.fpIsShowing = true;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this.Color = dialog.Color;
                // The picked custom colors are kept first, so the comparison below has something
                // to test against.
                this.CustomColors = dialog.CustomColors;
                // Clearing the dialog's array and reading it back gives the set the dialog holds
                // when no custom colors were supplied.
                dialog.CustomColors = null;
                int[] colors = dialog.CustomColors;
                if (colors.Length == this.fpCustomColors.Length)
                {
                    bool bIsSameColors = true;
                    for (int i = 0, count = this.fpCustomColors.Length; i < count; i++)
                    {
                        if (colors[i] != this.fpCustomColors[i])
                        {
                            bIsSameColors = false;
                            break;
                        }
                    }
                    // When the picked colors equal that cleared set, nothing custom is stored and
                    // CustomColors becomes null.
                    if (bIsSameColors)
                        this.CustomColors = null;
                }
                // Raised on every OK, even when the same color is chosen again.
                OnValueChanged(EventArgs.Empty);
            }
            // Reset on cancel as well as on OK. After this the dialog is disposed and focus
            // returns to the picker.
            this.fpIsShowing = false;
            dialog.Dispose();
            Focus();
            Invalidate();
        }

        /// <summary>
        /// Overrides OnGotFocus.  Raises the <b>GotFocus</b> event and the <see cref="AfterFocus"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            OnAfterFocus(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="AfterFocus"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (AfterFocus != null)
                AfterFocus(this, e);
        }

        /// <summary>
        /// Overrides OnMouseDown.  
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (this.fpDropDown)
            {
                // The editor is built around the current color, so the drop-down opens on it.
                ColorCellEditor control = new ColorCellEditor(this.Color);
                control.RightToLeft = this.RightToLeft;
                // The drop-down is hosted as a child of this picker, placed just below its bottom
                // edge.
                this.Controls.Add(control.Picker);
                control.Picker.Location = control.Location = new System.Drawing.Point(0, this.Height);
                this.fpIsShowing = true;
                control.Picker.ShowDropDown();
                // The color is read back after ShowDropDown returns, and then the drop-down is
                // removed from the child controls.
                this.Color = control.Picker.Color;
                this.Controls.Remove(control.Picker);
                // Unlike the dialog path, this raises ValueChanged whatever the drop-down
                // returned.
                OnValueChanged(EventArgs.Empty);
                this.fpIsShowing = false;
                Focus();
                Invalidate();
            }
            else
                ShowColorDialog();
        }

        /// <summary>
        /// Overrides IsInputKey.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Only the key code is kept, so Enter counts as an input key with or without modifier
            // keys. This lets OnKeyDown see it instead of the form's dialog handling.
            Keys mod = keyData & Keys.KeyCode;
            if (mod == Keys.Enter || mod == Keys.Return)
                return true;
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Overrides ProcessDialogChar.
        /// </summary>
        /// <param name="charCode"></param>
        /// <returns></returns>
        protected override bool ProcessDialogChar(char charCode)
        {
            return base.ProcessDialogChar(charCode);
        }

        /// <summary>
        /// Overrides ProcessDialogKey.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Overrides OnKeyPress.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Overrides OnKeyDown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Enter always opens the color dialog, whatever the DropDown setting.
            if (e.KeyCode == Keys.Enter)
                ShowColorDialog();
        }

        // Static Methods
        /// <summary>
        /// Draws the ColorPicker onto the specified <see cref="System.Drawing.Graphics"> Graphics </see>surface.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> this method will draw to.</param>
        /// <param name="r">A <see cref="System.Drawing.Rectangle"/> that will be painted on.</param>
        /// <param name="backColor">The back <see cref="System.Drawing.Color"/> for the whole control.</param>
        /// <param name="foreColor">The fore <see cref="System.Drawing.Color"/> of the whole control.</param>
        /// <param name="font">The text <see cref="System.Drawing.Font"/> to be displayed.</param>
        /// <param name="c">The color value of the ColorPicker.</param>
        /// <param name="caption">The text to be displayed on the ColorPicker.</param>
        /// <param name="horizontalAlignment">The horizontal alignment</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="style">The <see cref="ColorPickerStyle"/> to be drawn.</param>
        /// <param name="textStyle">The <see cref="UnknownTextStyle"/> to display the text, if not known.</param>
        /// <param name="unknownText">The text to be displayed if the color is unknown.</param>
        /// <param name="rightToLeft">An indication of whether this ColorPicker is a right-to-left control</param>
        /// <param name="boxWidth">The width in pixels of the color box.  -1 defaults to the height of the row.</param>
        /// 
        public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, Color c, string caption, 
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ColorPickerStyle style,  UnknownTextStyle textStyle, 
            string unknownText, bool rightToLeft, int boxWidth)
        {
            // Paints with a zoom factor of 1.
            DoPaint(g, r, backColor, foreColor, font, c, caption, horizontalAlignment, verticalAlignment, style, textStyle, unknownText, rightToLeft, boxWidth, 1);
        }

        public static void DoPaint(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, Color c, string caption,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ColorPickerStyle style, UnknownTextStyle textStyle,
            string unknownText, bool rightToLeft, int boxWidth, float zoomFactor)
        {
            PaintPicker(g, r, backColor, foreColor, font, c, caption, horizontalAlignment, verticalAlignment, style, textStyle,
                unknownText, rightToLeft, boxWidth, zoomFactor, false);
        }

        /// <summary>
        /// Shared painter. In grayscale mode the cell color, the back color, the fore color and the
        /// indent pens are all converted. The text still comes from the unconverted color.
        /// </summary>
        internal static void PaintPicker(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font, Color c, string caption,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ColorPickerStyle style, UnknownTextStyle textStyle,
            string unknownText, bool rightToLeft, int boxWidth, float zoomFactor, bool enterGrayscaleMode)
        {
            Color tc = enterGrayscaleMode ? ElementWindowless.ToGrayscale(c) : c;
            if (enterGrayscaleMode)
            {
                backColor = ElementWindowless.ToGrayscale(backColor);
                foreColor = ElementWindowless.ToGrayscale(foreColor);
            }
            // The graphics state is saved and the clip is narrowed to the cell. Both are undone by
            // the Restore at the end.
            GraphicsState gs = g.Save();
            g.IntersectClip(r);
            RectangleF cr = new RectangleF();
            g.FillRectangle(new SolidBrush(backColor), r);
            
            // -1 gives 14 pixels scaled by the zoom: at zoom 1.5 that is 21. Other widths are
            // scaled and capped at two pixels under the scaled cell width: width 20 at zoom 2 in a
            // 30-pixel cell gives min(40, 58) = 40.
            boxWidth = boxWidth == -1 ? (int)(14 * zoomFactor) : Math.Min((int)(zoomFactor * boxWidth), (int)(zoomFactor * r.Width) - 2);

            switch (style)
            {
                case ColorPickerStyle.BoxedWithText:
                case ColorPickerStyle.Boxed:
                    {
                        // An empty color is painted white.
                        Brush fillBrush = new SolidBrush(tc.IsEmpty ? Color.White : tc);
                        g.FillRectangle(fillBrush, r);
                        fillBrush.Dispose();
                        // In these styles the color covers the whole cell and the text is drawn
                        // over it across the full rectangle.
                        cr = r;  // for text
                    }
                    break;
                case ColorPickerStyle.FillWithText:
                case ColorPickerStyle.Fill:
                    {
                        // In these styles only an inset box holds the color, and the text goes in
                        // the rest of the cell.
                        Brush fillBrush = new SolidBrush(tc.IsEmpty ? Color.White : tc);

                        Rectangle box = new Rectangle();
                        if (rightToLeft)
                        {
                            // Right to left puts the box against the right edge and the text area
                            // to its left.
                            box = new Rectangle(r.X + r.Width - boxWidth - 2, r.Y + 2, boxWidth, r.Height - 4);
                            cr = new RectangleF(r.X, r.Y, r.Width - boxWidth - 2, r.Height);
                        }
                        else
                        {
                            // Left to right, with r.X = 0, width 100 and a 14-pixel box: the box
                            // spans x 2 to 16 and the text starts at 17 with a width of 83.
                            box = new Rectangle(r.X + 2, r.Y + 2, boxWidth, r.Height - 4);
                            cr = new RectangleF(r.X + 2 + boxWidth + 1, r.Y, r.Width - boxWidth - 3, r.Height);
                        }

                        g.FillRectangle(fillBrush, box);
                        fillBrush.Dispose();

                        // draw 3d indent
                        Pen pen1 = SystemPens.ControlDark;
                        Pen pen2 = SystemPens.ControlLightLight;
                        Pen pen3 = SystemPens.ControlDarkDark;
                        Pen pen4 = SystemPens.ControlLight;
                        if (enterGrayscaleMode)
                        {
                            // In grayscale mode the outer top and left lines use the gray of
                            // ControlDarkDark, not ControlDark.
                            pen1 = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlDarkDark));
                            pen2 = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlLightLight));
                            pen3 = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlDarkDark));
                            pen4 = new Pen(ElementWindowless.ToGrayscale(SystemColors.ControlLight));
                        }
                        // Two nested bevels give a sunken look: dark on the top and left, light on
                        // the right and bottom.
                        g.DrawLine(pen1, box.X, box.Y, box.X + box.Width - 1, box.Y); //top
                        g.DrawLine(pen1, box.X, box.Y, box.X, box.Y + box.Height - 1); //left
                        g.DrawLine(pen2, box.X + box.Width, box.Y, box.X + box.Width, box.Bottom); //right
                        g.DrawLine(pen2, box.X, box.Y + box.Height, box.Right, box.Y + box.Height); //bottom
                        g.DrawLine(pen3, box.X + 1, box.Y + 1, box.X + box.Width - 2, box.Y + 1); //top
                        g.DrawLine(pen3, box.X + 1, box.Y + 1, box.X + 1, box.Y + box.Height - 2); //left
                        g.DrawLine(pen4, box.X + box.Width - 1, box.Y + 1, box.X + box.Width - 1, box.Y + box.Height - 1); //right
                        g.DrawLine(pen4, box.X + 1, box.Y + box.Height - 1, box.X + box.Width - 1, box.Y + box.Height - 1); //bottom
                        if (enterGrayscaleMode)
                        {
                            pen3.Dispose();
                            pen1.Dispose();
                            pen4.Dispose();
                            pen2.Dispose();
                        }
                    }
                    break;
            }
            if (style == ColorPickerStyle.BoxedWithText || style == ColorPickerStyle.FillWithText)
            {
                string text = caption;

                // A caption, when given, wins over any color name.
                if (caption == null || caption.Length == 0)
                {
                    text = c.Name;
                    // Known colors always show their name. The text style only decides the text
                    // for colors that are not known colors.
                    if (!c.IsKnownColor)
                    {
                        switch (textStyle)
                        {
                            case UnknownTextStyle.Custom:
                                text = unknownText;
                                break;
                            case UnknownTextStyle.Blank:
                                text = "";
                                break;
                            case UnknownTextStyle.ARGB:
                            // ARGB leaves the color's own Name in place.
                            default:
                                break;
                        }
                    }
                }
                FarPoint.Win.Text.DrawTextArgs drawArgs = new FarPoint.Win.Text.DrawTextArgs(g, text, font, foreColor, cr);
                drawArgs.HorizontalAlignment = horizontalAlignment;
                drawArgs.VerticalAlignment = verticalAlignment;
                // The full cell height is passed, so vertical alignment uses the whole row even
                // when the text rectangle is narrower.
                drawArgs.DrawRectHeight = r.Height;
                drawArgs.RightToLeft = rightToLeft;
                FarPoint.Win.Text.TextHelper.Draw(drawArgs);
            }
            g.Restore(gs);
        }

        // Protected Methods
        /// <summary>
        /// Overrides OnPaint.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The control's Text goes in as the caption. A non-zero color therefore shows its
            // Name, and a color with all components zero falls back to the unknown-text rules.
            DoPaint(e.Graphics, this.ClientRectangle, this.BackColor, this.ForeColor, this.Font, this.fpColor, this.Text, 
                this.fpAlignHorz, this.fpAlignVert, this.fpStyle, this.fpUnknownTextStyle, 
                this.fpUnknownText, RightToLeft == RightToLeft.Yes, this.fpBoxWidth, fpZoomFactor);
        }
    }
}
