/*
 * Runs a modal color-picking dialog with a hexagonal palette tab and a custom tab. On the custom
 * tab the color comes from a hue/saturation pad, a luminance slider, three numeric boxes that show
 * either RGB or HSL, or a hex text box. Inputs end up in the working color m_color in one of two
 * ways: through setColor, which resolves a spreadsheet color to ARGB and recomputes HSL, or
 * through the hue, saturation and luminance fields, which are kept in 1/255 steps and rebuild
 * m_color. RefreshControls then pushes m_color back out to the other controls, and m_updating
 * keeps the resulting ValueChanged events and setter calls from feeding back. A workbook must be
 * set before setColor runs, because colors are resolved through its color manager; callers read
 * the result through Color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
	public class MoreColors : System.Windows.Forms.Form
	{
		/// <summary>
		/// Vertical margin in pixels above and below the luminance track. LuminanceMarkerY and the
		/// slider's key handling both offset by it, and the slider's gradient inset of 5 matches
		/// it.
		/// </summary>
		private const int PreviewHeight = 5;

		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Panel pnlPreviewColor;
		private System.Windows.Forms.Label lblNew;
		private System.Windows.Forms.Label lblCurrent;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabStandard;
		private System.Windows.Forms.Label lblColors;
		private HexagonalColorPalette hexagon;
		private System.Windows.Forms.TabPage tabCustom;
		private System.Windows.Forms.ComboBox cmbColorModel;
		private System.Windows.Forms.NumericUpDown numRedHue;
		private System.Windows.Forms.NumericUpDown numGreenSat;
		private System.Windows.Forms.NumericUpDown numBlueLum;
		private System.Windows.Forms.TextBox txtHex;
		private MoreColors.HueSaturationPad pnlHueSat;
		private MoreColors.LuminanceSlider pnlArrow;
		private System.Windows.Forms.Label lblColors2;
		private System.Windows.Forms.Label lblColorModel;
		private System.Windows.Forms.Label lblRedHue;
		private System.Windows.Forms.Label lblGreenSat;
		private System.Windows.Forms.Label lblBlueLum;
		private System.Windows.Forms.Label lblHex;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel sidePanel;
		private System.Windows.Forms.TableLayoutPanel tabPageStdLayout;

		/// <summary>
		/// Localized label texts kept so cmbColorModel_SelectedIndexChanged can swap the three
		/// channel labels between RGB and HSL names without looking them up again.
		/// </summary>
		private string sRed;
		private string sGreen;
		private string sBlue;
		private string sHue;
		private string sSat;
		private string sLum;

		/// <summary>
		/// Working ("new") color. setColor forces it opaque; it is Empty only when the constructor
		/// received an empty color.
		/// </summary>
		private System.Drawing.Color m_color;
		/// <summary>
		/// Re-entrancy guard. While RefreshControls writes to the numeric boxes, it makes their
		/// ValueChanged handler and UpdateColorFromHsl return early.
		/// </summary>
		private bool m_updating;

		internal MoreColors()
		{
			InitializeComponent();
			InitializeLocalizations();
		}

        private GrapeCity.Spreadsheet.IWorkbook iWorkbook;
	    /// <summary>
	    /// Undefined colors become opaque black; other colors are resolved to ARGB through the
	    /// workbook's color manager before being stored in m_color.
	    /// </summary>
	    internal MoreColors(GrapeCity.Spreadsheet.Color color, GrapeCity.Spreadsheet.IWorkbook IWorkbook) : this()
	    {
            if (color.IsNoDefinedColor())
            {
                color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xff000000));
            }
            else
            {
                color = IWorkbook.WorkbookSet.ColorManager.ToArgbColor(IWorkbook, color);
            }
	        m_color = color.IsEmpty() ? global::System.Drawing.Color.Empty : global::System.Drawing.Color.FromArgb(color.ToArgb());
            this.iWorkbook = IWorkbook;
	    }

		private void InitializeLocalizations()
		{
			FarPoint.MultilingualResourcesManager mrmSpread = new FarPoint.MultilingualResourcesManager(typeof(MoreColors));
			// Each text is looked up by a "MoreColors.*" key, with the string from the resource
			// file passed alongside. lblColors and lblColors2 share one key.
			this.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Caption", mrmSpread.GetString("Form.Title"));
            this.btnOK.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.OK", mrmSpread.GetString("OK.Text"));
            this.btnCancel.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Cancel", mrmSpread.GetString("Cancel.Text"));
			this.lblNew.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.New", mrmSpread.GetString("New.Text"));
			this.lblCurrent.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Current", mrmSpread.GetString("Current.Text"));
			this.tabStandard.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Standard", mrmSpread.GetString("Standard.Text"));
			this.lblColors.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Colors", mrmSpread.GetString("Colors.Text"));
			this.tabCustom.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Custom", mrmSpread.GetString("Custom.Text"));
			this.lblColors2.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Colors", mrmSpread.GetString("Colors.Text"));
			this.lblColorModel.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.ColorModel", mrmSpread.GetString("ColorModel.Text"));
			// The chained assignments also cache the RGB and HSL label texts in the s* fields.
			this.lblRedHue.Text = this.sRed = Localizer.Instance.GetLocalizedText(this, "MoreColors.Red", mrmSpread.GetString("Red.Text"));
			this.lblGreenSat.Text = sGreen = Localizer.Instance.GetLocalizedText(this, "MoreColors.Green", mrmSpread.GetString("Green.Text"));
			this.lblBlueLum.Text = this.sBlue = Localizer.Instance.GetLocalizedText(this, "MoreColors.Blue", mrmSpread.GetString("Blue.Text"));
			this.lblHex.Text = Localizer.Instance.GetLocalizedText(this, "MoreColors.Hex", mrmSpread.GetString("Hex.Text"));
			sHue = Localizer.Instance.GetLocalizedText(this, "MoreColors.Hue", mrmSpread.GetString("Hue.Text"));
			sSat = Localizer.Instance.GetLocalizedText(this, "MoreColors.Sat", mrmSpread.GetString("Sat.Text"));
			this.sLum = Localizer.Instance.GetLocalizedText(this, "MoreColors.Lum", mrmSpread.GetString("Lum.Text"));
		}

		/// <summary>
		/// The top half shows the working color and the bottom half shows preview, the color the
		/// dialog opened with, matching lblNew above and lblCurrent below. For a height of 67 the
		/// top gets 33 rows and the bottom gets 34, starting at Y 33.
		/// </summary>
		private void pnlPreviewColor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rectTop = e.ClipRectangle;
			Rectangle rectBottom = rectTop;
			rectTop.Height /= 2;
			rectBottom.Height -= rectTop.Height;
			rectBottom.Y = rectTop.Bottom;

			using (Brush br = new System.Drawing.SolidBrush(this.m_color)) g.FillRectangle(br, rectTop);
			using (Brush br = new System.Drawing.SolidBrush(this.preview)) g.FillRectangle(br, rectBottom);
		}

		/// <summary>
		/// Converts m_color's ARGB into a spreadsheet color; an Empty m_color yields ARGB 0.
		/// </summary>
		public GrapeCity.Spreadsheet.Color Color
		{
			get
			{
                return GrapeCity.Spreadsheet.Color.FromArgb(m_color.ToArgb());
			}
		}

        /// <summary>
        /// Length in pixels of the luminance track. It is derived from the hue/saturation pad's
        /// height, not the slider's own height. With a pad height of 294 it is 294 - 10 - 1 = 283.
        /// </summary>
        internal int TrackLength
		{
			get { return this.pnlHueSat.Height - PreviewHeight * 2 - 1; }
		}

		/// <summary>
		/// Maps Lum to a Y position, with full luminance at the top. With TrackLength 283 and Lum
		/// 0.5 this gives 5 + round(141.5) = 5 + 142 = 147.
		/// </summary>
		private int LuminanceMarkerY
		{
			get
			{
				float areaPortion = 1 - this.Lum;
				return PreviewHeight + (int)Math.Round(this.TrackLength * areaPortion, MidpointRounding.AwayFromZero);
			}
		}

		private void MoreColors_Load(object sender, System.EventArgs e)
		{
			// Selecting RGB fires cmbColorModel_SelectedIndexChanged, which fills the numeric
			// boxes and sets the channel labels.
			this.cmbColorModel.SelectedIndex = 0;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
            return base.ProcessDialogKey(keyData);
		}

        protected override bool IsInputKey(Keys keyData)
        {
            return base.IsInputKey(keyData);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Vertical luminance strip with a triangular marker. It is drawn for the owner's current
        /// hue and saturation, and writes back only through owner.Lum.
        /// </summary>
        sealed class LuminanceSlider : Panel
        {
            private MoreColors owner;
            public LuminanceSlider(MoreColors owner)
            {
                this.owner = owner;
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserMouse | ControlStyles.Selectable | ControlStyles.UserPaint, true);
                this.TabStop = true;
            }

            /// <summary>
            /// Repaints so the marker switches between its focused and unfocused look.
            /// </summary>
            protected override void OnGotFocus(System.EventArgs e) { base.OnGotFocus(e); base.Invalidate(); }

            protected override void OnLostFocus(System.EventArgs e) { base.OnLostFocus(e); base.Invalidate(); }

            /// <summary>
            /// Draws a 12-pixel-wide strip inset 5 pixels top and bottom, one line per row.
            /// Luminance runs from 1 at the top row to 0 at the bottom row, with hue scaled by 360
            /// for HslColor.
            /// </summary>
            void PaintGradient(Graphics g)
            {
                Rectangle clientRectangle = this.ClientRectangle;
                clientRectangle.Inflate(0, -5);
                clientRectangle.Width = 12;
                MoreColors mc = (MoreColors)base.FindForm();
                float Hue = mc.Hue * 360;
                float Sat = mc.Sat;
                int X1 = clientRectangle.X;
                int X2 = clientRectangle.Right;
                int Y1 = clientRectangle.Y;
                int Y2 = clientRectangle.Bottom - 1;
                float dy = Y2 - Y1;
                for (int y = Y1; y <= Y2; y++)
                {
                    float lum = 1 - (y - Y1) / dy;
                    GrapeCity.Spreadsheet.Imaging.HslColor hsl = new GrapeCity.Spreadsheet.Imaging.HslColor(Hue, Sat, lum);
                    Pen pen = new Pen(System.Drawing.Color.FromArgb(hsl.ToArgb()));
                    g.DrawLine(pen, X1, y, X2, y);
                    pen.Dispose();
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                PaintGradient(g);

                // The marker is a left-pointing triangle with its tip at x 15 on the luminance
                // row. It is filled black when focused; otherwise it is filled gray and outlined
                // in black, with the outline pulled in one pixel.
                bool Focus = this.ContainsFocus;
                int y = owner.LuminanceMarkerY;
                PointF[] p = new PointF[3] 
					{
						new Point(15,y), 
						new Point(15+7,y-5), 
						new Point(15+7,y+5),
					};

                g.FillPolygon(Focus ? Brushes.Black : Brushes.Gray, p);
                if (!Focus)
                {
                    p[1].X--; p[1].Y++;
                    p[2].X--; p[2].Y--;
                    g.DrawPolygon(Pens.Black, p);
                }
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                if (this.isMouseDown)
                {
                    owner.Lum = this.yToLum(e.Y);
                }
            }

            /// <summary>
            /// Inverse of LuminanceMarkerY: subtracts the 5-pixel margin, clamps to 0..TrackLength
            /// and flips. With TrackLength 283, y 5 gives 1 and y 288 or below gives 0.
            /// </summary>
            private float yToLum(int y)
            {
                int max = owner.TrackLength;
                y -= 5;
                y = Math.Min(Math.Max(0, y), max);
                return 1 - (float)y / max;
            }

            private bool isMouseDown = false;
            protected override void OnMouseDown(MouseEventArgs e)
            {
                // Clicks in the top or bottom 5-pixel margins don't start a drag.
                if (e.Y < 5 || e.Y + 5 > this.Height) return;
                this.isMouseDown = true;
                owner.Lum = this.yToLum(e.Y);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                this.isMouseDown = false;
            }

            /// <summary>
            /// Arrow keys without Ctrl are consumed here, so they move the marker instead of moving
            /// focus. Up and Left raise luminance; Down and Right lower it.
            /// </summary>
            protected override bool ProcessDialogKey(Keys keyData)
            {
                if ((keyData & Keys.Control) == 0)
                {
                    // Undo Ctrl; http://blogs.msdn.com/oldnewthing/archive/2004/08/30/222552.aspx
                    Keys k = keyData & Keys.KeyCode;
                    if (k == Keys.Up || k == Keys.Down || k == Keys.Left || k == Keys.Right)
                    {
                        int direction = (k == Keys.Up || k == Keys.Left) ? -1 : 1;
                        int max = this.Height - PreviewHeight - 1;
                        int y = owner.LuminanceMarkerY + direction;
                        float oldLum = owner.Lum, lum = oldLum;
                        // Steps one pixel at a time until the quantized luminance differs from the
                        // current one or the track edge is reached, so each press moves at least
                        // one 1/255 step when possible.
                        while (y >= PreviewHeight && y <= max && lum == oldLum)
                        {
                            lum = owner.QuantizeComponent(this.yToLum(y));
                            y += direction;
                        }
                        if (lum != oldLum) owner.Lum = lum;
                        return true;
                    }
                }
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Hue/saturation pad. The instance created with isOverlay false paints the gradient and
        /// handles keys. It creates a second instance docked over itself that draws the crosshair
        /// and passes focus back to the first.
        /// </summary>
        sealed class HueSaturationPad : Panel
        {
            private MoreColors owner;
            private bool isOverlay;
            private bool isMouseDown;
            public HueSaturationPad(MoreColors owner, bool isOverlay)
            {
                this.owner = owner;
                this.isOverlay = isOverlay;
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.UserMouse | ControlStyles.Selectable, true);

                if (!this.isOverlay)
                {
                    this.TabStop = true;
                    HueSaturationPad i = new HueSaturationPad(owner, true);
                    this.Controls.Add(i);
                    i.Dock = DockStyle.Fill;
                }
            }

            /// <summary>
            /// Only the overlay runs default background painting; the gradient pad skips it because
            /// its OnPaint draws every column.
            /// </summary>
            protected override void OnPaintBackground(PaintEventArgs e) { if (this.isOverlay) base.OnPaintBackground(e); }

            /// <summary>
            /// The overlay can receive focus from clicks. It hands focus to the parent pad, which
            /// handles the arrow keys, and repaints so the crosshair color follows the focus.
            /// </summary>
            protected override void OnGotFocus(System.EventArgs e)
            {
                base.OnGotFocus(e);
                if (this.isOverlay)
                {
                    base.Invalidate();
                    this.Parent.Focus();
                }
            }

            protected override void OnLostFocus(System.EventArgs e) { base.OnLostFocus(e); if (!this.isOverlay) base.Invalidate(); }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                this.isMouseDown = true;
                this.processMousePosition(e);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (this.isMouseDown)
                {
                    this.processMousePosition(e);
                }
            }

            /// <summary>
            /// Left and Right change hue along X; Up raises saturation and Down lowers it. Each
            /// case walks pixel by pixel from the current point until the quantized value changes
            /// or the edge is passed, then returns true to keep the arrow key.
            /// </summary>
            protected override bool ProcessDialogKey(Keys keyData)
            {
                if ((keyData & Keys.Control) == 0)
                {
                    // Undo Ctrl; http://blogs.msdn.com/oldnewthing/archive/2004/08/30/222552.aspx
                    Keys k = keyData & Keys.KeyCode;
                    switch (k)
                    {
                        case Keys.Up:
                        {
                            int direction = -1;
                            int max = this.Height - 1;
                            int py; this.getPreviewPoint(out int px, out py);
                            py += direction;
                            float oldSat = this.owner.Sat, sat = oldSat;
                            while (py >= 0 && py <= max && sat == oldSat)
                            {
                                sat = this.owner.QuantizeComponent(this.yToSat(py));
                                py += direction;
                            }
                            if (sat != oldSat) this.owner.Sat = sat;
                            return true;
                        }
                        case Keys.Down:
                        {
                            int direction = 1;
                            int max = this.Height - 1;
                            int py; this.getPreviewPoint(out int px, out py);
                            py += direction;
                            float oldSat = this.owner.Sat, sat = oldSat;
                            while (py >= 0 && py <= max && sat == oldSat)
                            {
                                sat = this.owner.QuantizeComponent(this.yToSat(py));
                                py += direction;
                            }
                            if (sat != oldSat) this.owner.Sat = sat;
                            return true;
                        }
                        case Keys.Left:
                        {
                            int direction = -1;
                            int max = this.Width - 1;
                            int px; this.getPreviewPoint(out px, out int py);
                            px += direction;
                            float oldHue = this.owner.Hue, hue = oldHue;
                            while (px >= 0 && px <= max && hue == oldHue)
                            {
                                hue = this.owner.QuantizeComponent(this.xToHue(px));
                                px += direction;
                            }
                            if (hue != oldHue) this.owner.Hue = hue;
                            return true;
                        }
                        case Keys.Right:
                        {
                            int direction = 1;
                            int max = this.Width - 1;
                            int px; this.getPreviewPoint(out px, out int py);
                            px += direction;
                            float oldHue = this.owner.Hue, hue = oldHue;
                            while (px >= 0 && px <= max && hue == oldHue)
                            {
                                hue = this.owner.QuantizeComponent(this.xToHue(px));
                                px += direction;
                            }
                            if (hue != oldHue) this.owner.Hue = hue;
                            return true;
                        }
                    }
                }

                return base.ProcessDialogKey(keyData);
            }

            /// <summary>
            /// Clamps x to 0..Width-1 and scales to 0..1; with Width 398, x 397 or beyond gives hue
            /// 1.
            /// </summary>
            private float xToHue(int x)
            {
                int max = this.Width - 1;
                return (float)Math.Min(Math.Max(x, 0), max) / max;
            }

            /// <summary>
            /// Same clamp on Y, flipped so the top row is saturation 1 and the bottom row is 0.
            /// </summary>
            private float yToSat(int y)
            {
                int max = this.Height - 1;
                return 1 - (float)Math.Min(Math.Max(y, 0), max) / max;
            }

            /// <summary>
            /// Sets Hue before Sat and refreshes only when either value differs. temp true keeps
            /// the HSL just set instead of recomputing it from RGB.
            /// </summary>
            private void processMousePosition(MouseEventArgs e)
            {
                float hue = this.xToHue(e.X);
                float sat = this.yToSat(e.Y);
                if (this.owner.Hue != hue || this.owner.Sat != sat)
                {
                    this.owner.Hue = hue;
                    this.owner.Sat = sat;
                    this.owner.RefreshControls(temp: true);
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                this.isMouseDown = false;
            }

            /// <summary>
            /// Converts the owner's HSL fields back to pad pixels. With width 398 and hue 0.5, px =
            /// round(198.5) = 199; saturation 1 gives py 0.
            /// </summary>
            private void getPreviewPoint(out int px, out int py)
            {
                Rectangle rc = this.ClientRectangle;

                px = (int)Math.Round(this.owner.m_hue * (rc.Width - 1), MidpointRounding.AwayFromZero);

                int rangeY = rc.Height - 1;
                py = rangeY - (int)Math.Round(this.owner.m_sat * rangeY, MidpointRounding.AwayFromZero);
            }

            /// <summary>
            /// The overlay draws four 5-by-3 or 3-by-5 bars 5 to 9 pixels from the point, leaving
            /// the point itself clear; they are black while the pad has focus and white otherwise.
            /// The pad draws, for each column, a vertical gradient from full saturation at the top
            /// to none at the bottom, at luminance 0.5.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                Rectangle clientRectangle = this.ClientRectangle;
                Graphics g = e.Graphics;

                if (this.isOverlay)
                {
                    Brush brush = this.Parent.ContainsFocus ? Brushes.Black : Brushes.White;
                    this.getPreviewPoint(out int x, out int y);
                    g.FillRectangle(brush, x - 9, y - 1, 5, 3);
                    g.FillRectangle(brush, x + 5, y - 1, 5, 3);
                    g.FillRectangle(brush, x - 1, y - 9, 3, 5);
                    g.FillRectangle(brush, x - 1, y + 5, 3, 5);
                }
                else
                {
                    int Y1 = clientRectangle.Y;
                    int Y2 = clientRectangle.Bottom;
                    int X1 = clientRectangle.X;
                    int X2 = clientRectangle.Right - 1;
                    int dx = X2 - X1;
                    for (int x = X1; x <= X2; x++)
                    {
                        Single hue = (x - X1) * 360f / dx;

                        GrapeCity.Spreadsheet.Imaging.HslColor hsl1 = new GrapeCity.Spreadsheet.Imaging.HslColor(hue, 1f, 0.5f);
                        GrapeCity.Spreadsheet.Imaging.HslColor hsl2 = new GrapeCity.Spreadsheet.Imaging.HslColor(hue, 0f, 0.5f);
                        System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(x, Y1), new Point(x, Y2), System.Drawing.Color.FromArgb(hsl1.ToArgb()), System.Drawing.Color.FromArgb(hsl2.ToArgb()));

                        Pen pen = new Pen(brush);
                        g.DrawLine(pen, x, Y1, x, Y2);
                        pen.Dispose();
                        brush.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// show more-color dialog.
        /// </summary>
        internal DialogResult ShowColorDialog( IWin32Window owner, GrapeCity.Spreadsheet.Color color, GrapeCity.Spreadsheet.IWorkbook iwkb )
        {
            // setColor needs iWorkbook, so it is assigned first. preview is copied after setColor
            // so the "Current" half shows the color the dialog starts with.
            iWorkbook = iwkb;
            setColor( color );

			this.preview = this.m_color;
            return base.ShowDialog( owner );
        }

        /// <summary>
        /// Hides Form.ShowDialog so that callers holding a MoreColors reference still go through
        /// ShowColorDialog, which resets preview to the present working color.
        /// </summary>
        public new DialogResult ShowDialog( IWin32Window owner )
        {
            return this.ShowColorDialog( owner, GrapeCity.Spreadsheet.Color.FromArgb( m_color.ToArgb() ), iWorkbook );
        }

		private System.Drawing.Color preview;

		private void OK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog; Cancel works through the form's
			// CancelButton.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Empty colors are ignored. The value is resolved to ARGB, and only a change of ARGB
		/// updates m_color (forced opaque), the palette selection and every control. Passing false
		/// to RefreshControls recomputes HSL from the new RGB.
		/// </summary>
		private void setColor(GrapeCity.Spreadsheet.Color value)
		{
			if (! value.IsEmpty())
			{
				value = iWorkbook.WorkbookSet.ColorManager.ToArgbColor( iWorkbook, value );
				int v = value.ToArgb();
				if (v != this.m_color.ToArgb())
				{
					this.m_color = System.Drawing.Color.FromArgb( v | unchecked((int)0xff000000) );
					hexagon.SelectedColor = m_color;
					this.RefreshControls( false );
				}
			}
		}

		private void hexagon_queryValue( object sender, QueryValueEventArgs e)
		{
			// The palette reports its choice as a System.Drawing.Color in e.Result.
			var csColor = (System.Drawing.Color)e.Result;
			this.setColor( GrapeCity.Spreadsheet.Color.FromArgb( csColor.ToArgb() ) );
		}

		internal Rectangle GetHexagonBounds(int width, int alpha)
		{
			return this.hexagon.GetSwatchBounds(width, alpha);
		}

        /// <summary>
        /// Rounds a 0..1 component to the nearest 1/255 step. For example, 0.5 gives 127.5, which
        /// rounds away from zero to 128, and 128/255 is about 0.50196.
        /// </summary>
        internal float QuantizeComponent(float x) { return (float)(Math.Round(x * byte.MaxValue, MidpointRounding.AwayFromZero) / byte.MaxValue); }

        protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			// The preview split depends on the panel's size, so it is repainted when the form is
			// resized.
			this.pnlPreviewColor.Invalidate();
		}

		protected override void OnShown(System.EventArgs e)
		{
            // Fills the HSL fields, numeric boxes and hex box from the starting color before the
            // palette selection is applied.
            this.RefreshControls( false );

			if (!this.m_color.IsEmpty)
			{
				this.hexagon.SelectedColor = System.Drawing.Color.FromArgb( this.m_color.ToArgb() );
				// When the palette leaves its selection empty after the assignment, the dialog
				// opens on the Custom tab instead.
				if (this.hexagon.SelectedColor.IsEmpty)
					this.tabControl1.SelectedTab = this.tabCustom;
			}

			base.OnShown(e);
		}

		/// <summary>
		/// With temp false, HSL is recomputed from m_color's RGB. Because m_updating is already
		/// set, the setters don't rebuild m_color and their RefreshControls calls return at once.
		/// With temp true the existing HSL is kept, for example after a drag on the pad. The
		/// numeric boxes are filled in the selected model, each scaled to 0..255 in HSL mode.
		/// </summary>
		internal void RefreshControls( bool temp )
		{
			if (this.m_updating) return;
			this.m_updating = true;
			GrapeCity.Spreadsheet.Imaging.HslColor hsl = GrapeCity.Spreadsheet.Imaging.HslColor.FromRGB(this.m_color.ToArgb());
			if (!temp)
			{
				this.Hue = hsl.Hue / 360;
				this.Sat = hsl.Saturation;
				this.Lum = hsl.Luminosity;
			}
			if (this.cmbColorModel.SelectedIndex == 0)
			{
                this.numRedHue.Value = this.m_color.R;
                this.numGreenSat.Value = this.m_color.G;
                this.numBlueLum.Value = this.m_color.B;
			}
			else
			{
                this.numRedHue.Value = (int)Math.Round(this.Hue * byte.MaxValue, MidpointRounding.AwayFromZero);
                this.numGreenSat.Value = (int)Math.Round(this.Sat * byte.MaxValue, MidpointRounding.AwayFromZero);
                this.numBlueLum.Value = (int)Math.Round(this.Lum * byte.MaxValue, MidpointRounding.AwayFromZero);
			}

			// The guard is cleared before the hex and preview update, which doesn't go through the
			// numeric handlers.
			this.m_updating = false;

			this.UpdateHexAndPreview();
			this.pnlArrow.Invalidate();
			this.pnlHueSat.Invalidate();
		}

		private void UpdateColorFromHsl()
		{
			if (this.m_updating) return;

			// Hue is kept in 0..1, so it is scaled by 360 for HslColor.
			GrapeCity.Spreadsheet.Imaging.HslColor hsl = new GrapeCity.Spreadsheet.Imaging.HslColor(this.m_hue * 360, this.m_sat, this.m_lum);
			this.m_color = System.Drawing.Color.FromArgb(hsl.ToArgb());
		}

		private void UpdateHexAndPreview()
		{
			// Writes the color in HTML form, for example "#FF8000".
			this.txtHex.Text = ColorTranslator.ToHtml(this.m_color);
			this.pnlPreviewColor.Invalidate();
		}

		private float m_hue;
		/// <summary>
		/// The setter quantizes and acts only on a real change, which stops loops between the pad,
		/// keys and numeric box. In HSL mode it syncs the hue box directly; in RGB mode
		/// RefreshControls(true) pushes the new RGB into the boxes without touching HSL.
		/// </summary>
		private float Hue
		{
			get { return this.m_hue; }
			set
			{
				value = QuantizeComponent(value);
				if (this.m_hue != value)
				{
					this.m_hue = value;
					this.UpdateColorFromHsl();
					if (this.IsHslModel)
					{
						decimal z = (decimal)Math.Round(value * byte.MaxValue, MidpointRounding.AwayFromZero);
						if (this.numRedHue.Value != z) this.numRedHue.Value = z;
						this.UpdateHexAndPreview();
						this.pnlHueSat.Invalidate();
					}
					else
					{
						this.RefreshControls( temp: true );
					}
					this.pnlHueSat.Invalidate();
				}
			}
		}

		private float m_sat;
		/// <summary>
		/// Same pattern as Hue, for saturation and the green/saturation box.
		/// </summary>
		private float Sat
		{
			get { return this.m_sat; }
			set
			{
				value = QuantizeComponent(value);
				if (this.m_sat != value)
				{
					this.m_sat = value;
					this.UpdateColorFromHsl();
					if (this.IsHslModel)
					{
						decimal z = (decimal)Math.Round(value * byte.MaxValue, MidpointRounding.AwayFromZero);
						if (this.numGreenSat.Value != z) this.numGreenSat.Value = z;
						this.UpdateHexAndPreview();
						this.pnlHueSat.Invalidate();
					}
					else
					{
						this.RefreshControls(temp: true);
					}
					this.pnlHueSat.Invalidate();
				}
			}
		}

		private float m_lum;
		/// <summary>
		/// Same pattern as Hue, for luminance, repainting the slider instead of the pad.
		/// </summary>
		private float Lum
		{
			get { return this.m_lum; }
			set
			{
				value = QuantizeComponent(value);
				if (this.m_lum != value)
				{
					this.m_lum = value;
					this.UpdateColorFromHsl();
					if (this.IsHslModel)
					{
						decimal z = (decimal)Math.Round(value * byte.MaxValue, MidpointRounding.AwayFromZero);
						if (this.numBlueLum.Value != z) this.numBlueLum.Value = z;
						this.UpdateHexAndPreview();
						this.pnlArrow.Invalidate();
					}
					else
					{
						this.RefreshControls(temp: true);
					}
					this.pnlArrow.Invalidate();
				}
			}
		}

		private bool IsHslModel
		{
			// Index 1 is the "HSL" item; index 0 is "RGB".
			get { return this.cmbColorModel.SelectedIndex == 1; }
		}

		private void cmbColorModel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// temp true re-fills the boxes in the newly chosen model from the current HSL fields,
			// so switching models doesn't round HSL through RGB.
			this.RefreshControls(temp: true);
			if (this.IsHslModel)
			{
				this.lblRedHue.Text = this.sHue;
				this.lblGreenSat.Text = this.sSat;
				this.lblBlueLum.Text = this.sLum;
			}
			else
			{
				this.lblRedHue.Text = this.sRed;
				this.lblGreenSat.Text = this.sGreen;
				this.lblBlueLum.Text = this.sBlue;
			}
		}

		/// <summary>
		/// In HSL mode the box value is divided by 255 and written straight to the field, bypassing
		/// the setter. For example, 128 gives hue 0.50196, about 180.7 degrees. In RGB mode the new
		/// channel is combined with the other two current channels and passed through setColor.
		/// </summary>
		private void numRedHueGrnSatBluLum_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.m_updating) return;
			if (sender == this.numRedHue)
			{
				if (this.IsHslModel)
				{
					float hue = (float)(this.numRedHue.Value / 255m);
					if (hue != this.m_hue)
					{
						this.m_hue = hue;
						this.UpdateColorFromHsl();
						this.RefreshControls( true );
					}
				}
				else
				{
					int n = (int)this.numRedHue.Value;
                    var w = GrapeCity.Spreadsheet.Color.FromArgb(n, this.m_color.G, this.m_color.B);
					this.setColor( w );
				}
			}
			else if (sender == this.numGreenSat)
			{
				if (this.IsHslModel)
				{
					float sat = (float)(this.numGreenSat.Value / 255m);
					if (sat != this.m_sat)
					{
						this.m_sat = sat;
						this.UpdateColorFromHsl();
						this.RefreshControls( true );
					}
				}
				else
				{
					int n = (int)this.numGreenSat.Value;
                    var w = GrapeCity.Spreadsheet.Color.FromArgb(this.m_color.R, n, this.m_color.B);
					this.setColor( w );
				}
			}
			else
			{
				if (this.IsHslModel)
				{
					float lum = (float)(this.numBlueLum.Value / 255m);
					if (lum != this.m_lum)
					{
						this.m_lum = lum;
						this.UpdateColorFromHsl();
						this.RefreshControls( true );
					}
				}
				else
				{
					int n = (int)this.numBlueLum.Value;
                    var w = GrapeCity.Spreadsheet.Color.FromArgb(this.m_color.R, this.m_color.G, n);
					this.setColor( w );
				}
			}
		}

		/// <summary>
		/// Runs only if the user edited the text. It is parsed with the workbook's color converter.
		/// A failed parse restores the text from m_color, selects it, shows a message and cancels
		/// validation so focus stays in the box.
		/// </summary>
		private void txtHex_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.txtHex.Modified)
			{
					var result = GrapeCity.Spreadsheet.Data.BuiltInConverters.ColorConverter.Convert( this.txtHex.Text, this.iWorkbook );
					if (result.IsEmpty())
					{
						this.RefreshControls( temp: false );
						this.txtHex.SelectAll();
                        System.Windows.Forms.MessageBox.Show( "This is not a valid color." );
						e.Cancel = true;
					}
					else
					{
						this.setColor( result );
					}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: the tab control spans six rows on the left, and OK, Cancel and the
		/// preview sit in the right column. The custom tab's side panel stacks the pad and slider
		/// over the model combo, three numeric boxes limited to 0..255 and the hex box. The combo's
		/// item order gives RGB index 0 and HSL index 1, which IsHslModel relies on.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlPreviewColor = new System.Windows.Forms.Panel();
			this.lblNew = new System.Windows.Forms.Label();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabStandard = new System.Windows.Forms.TabPage();
			this.lblColors = new System.Windows.Forms.Label();
			this.hexagon = new HexagonalColorPalette();
			this.tabCustom = new System.Windows.Forms.TabPage();
			this.pnlHueSat = new MoreColors.HueSaturationPad(this, false);
			this.pnlArrow = new MoreColors.LuminanceSlider(this);
			this.lblColors2 = new System.Windows.Forms.Label();
			this.lblColorModel = new System.Windows.Forms.Label();
			this.lblRedHue = new System.Windows.Forms.Label();
			this.lblGreenSat = new System.Windows.Forms.Label();
			this.lblBlueLum = new System.Windows.Forms.Label();
			this.lblHex = new System.Windows.Forms.Label();
			this.cmbColorModel = new System.Windows.Forms.ComboBox();
			this.numRedHue = new System.Windows.Forms.NumericUpDown();
			this.numGreenSat = new System.Windows.Forms.NumericUpDown();
			this.numBlueLum = new System.Windows.Forms.NumericUpDown();
			this.txtHex = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.sidePanel = new System.Windows.Forms.TableLayoutPanel();
			this.tabPageStdLayout = new System.Windows.Forms.TableLayoutPanel();
			this.tabControl1.SuspendLayout();
			this.tabStandard.SuspendLayout();
			this.tabCustom.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			this.sidePanel.SuspendLayout();
			this.tabPageStdLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numRedHue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numGreenSat)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numBlueLum)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.Location = new System.Drawing.Point(470, 6);
			this.btnOK.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 16;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.Location = new System.Drawing.Point(470, 35);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
			this.btnCancel.TabIndex = 17;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// pnlPreviewColor
			// 
			this.pnlPreviewColor.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.pnlPreviewColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlPreviewColor.Location = new System.Drawing.Point(473, 400);
			this.pnlPreviewColor.Name = "pnlPreviewColor";
			this.pnlPreviewColor.Size = new System.Drawing.Size(68, 68);
			this.pnlPreviewColor.Margin = new System.Windows.Forms.Padding(10, 3, 12, 3);
			this.pnlPreviewColor.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPreviewColor_Paint);
			// 
			// lblNew
			// 
			this.lblNew.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.lblNew.AutoSize = true;
			this.lblNew.Name = "lblNew";
			this.lblNew.Text = "New";
			this.lblNew.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblCurrent
			// 
			this.lblCurrent.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.lblCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblCurrent.AutoSize = true;
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.Size = new System.Drawing.Size(68, 17);
			this.lblCurrent.Text = "Current";
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tabControl1.Controls.Add(this.tabStandard);
			this.tabControl1.Controls.Add(this.tabCustom);
			this.tabControl1.Location = new System.Drawing.Point(6, 6);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(455, 485);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.TabIndex = 5;
			// 
			// tabStandard
			// 
			this.tabStandard.Controls.Add(this.tabPageStdLayout);
			this.tabStandard.Location = new System.Drawing.Point(4, 24);
			this.tabStandard.Name = "tabStandard";
			this.tabStandard.Padding = new System.Windows.Forms.Padding(3);
			this.tabStandard.Size = new System.Drawing.Size(447, 457);
			this.tabStandard.TabIndex = 0;
			this.tabStandard.Text = "Standard";
			this.tabStandard.UseVisualStyleBackColor = true;
			// 
			// tabPageStdLayout
			// 
			this.tabPageStdLayout.AutoSize = true;
			this.tabPageStdLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tabPageStdLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPageStdLayout.ColumnCount = 1;
			this.tabPageStdLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tabPageStdLayout.Controls.Add(this.lblColors, 0, 0);
			this.tabPageStdLayout.Controls.Add(this.hexagon, 0, 1);
			this.tabPageStdLayout.RowCount = 2;
			this.tabPageStdLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tabPageStdLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			// 
			// lblColors
			// 
			this.lblColors.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblColors.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblColors.AutoSize = true;
			this.lblColors.Name = "lblColors";
			this.lblColors.TabIndex = 1;
			this.lblColors.Text = "&Colors:";
			// 
			// hexagon
			// 
			this.hexagon.Dock = System.Windows.Forms.DockStyle.Fill;
			this.hexagon.Location = new System.Drawing.Point(0, 20);
			this.hexagon.Name = "colorHexagon1";
			this.hexagon.SelectedColor = System.Drawing.Color.Empty;
			this.hexagon.Size = new System.Drawing.Size(150, 150);
			this.hexagon.TabIndex = 1;
			this.hexagon.Text = "colorHexagon1";
			this.hexagon.ColorChanged += new QueryValueHandler(this.hexagon_queryValue);
			// 
			// sidePanel
			// 
			this.sidePanel.AutoSize = true;
			this.sidePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.sidePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sidePanel.ColumnCount = 3;
			this.sidePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.sidePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.sidePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.sidePanel.Controls.Add(this.lblColors2, 0, 0);
			this.sidePanel.Controls.Add(this.pnlHueSat, 0, 1);
			this.sidePanel.Controls.Add(this.pnlArrow, 2, 1);
			this.sidePanel.SetColumnSpan(this.pnlHueSat, 2);
			this.sidePanel.Controls.Add(this.lblColorModel, 0, 2);
			this.sidePanel.Controls.Add(this.cmbColorModel, 1, 2);
			this.sidePanel.Controls.Add(this.lblRedHue, 0, 3);
			this.sidePanel.Controls.Add(this.numRedHue, 1, 3);
			this.sidePanel.Controls.Add(this.lblGreenSat, 0, 4);
			this.sidePanel.Controls.Add(this.numGreenSat, 1, 4);
			this.sidePanel.Controls.Add(this.lblBlueLum, 0, 5);
			this.sidePanel.Controls.Add(this.numBlueLum, 1, 5);
			this.sidePanel.Controls.Add(this.lblHex, 0, 6);
			this.sidePanel.Controls.Add(this.txtHex, 1, 6);
			this.sidePanel.RowCount = 7;
			this.sidePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.sidePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.sidePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.sidePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.sidePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.sidePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.sidePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			// 
			// tabCustom
			// 
			this.tabCustom.Controls.Add(this.sidePanel);
			this.tabCustom.Location = new System.Drawing.Point(4, 24);
			this.tabCustom.Name = "tabCustom";
			this.tabCustom.Padding = new System.Windows.Forms.Padding(3);
			this.tabCustom.Size = new System.Drawing.Size(447, 457);
			this.tabCustom.TabIndex = 2;
			this.tabCustom.Text = "Custom";
			this.tabCustom.UseVisualStyleBackColor = true;
			// 
			// pnlArrow
			// 
			this.pnlArrow.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlArrow.Location = new System.Drawing.Point(415, 18);
			this.pnlArrow.Name = "pnlArrow";
			this.pnlArrow.Size = new System.Drawing.Size(25, 304);
			this.pnlArrow.TabIndex = 5;
			// 
			// pnlHueSat
			// 
			this.pnlHueSat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlHueSat.Location = new System.Drawing.Point(6, 23);
			this.pnlHueSat.Name = "pnlHueSat";
			this.pnlHueSat.Size = new System.Drawing.Size(398, 294);
			this.pnlHueSat.TabIndex = 4;
			// 
			// lblColors2
			// 
			this.lblColors2.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblColors2.AutoSize = true;
			this.lblColors2.Location = new System.Drawing.Point(5, 0);
			this.lblColors2.Name = "lblColors2";
			this.lblColors2.TabIndex = 3;
			this.lblColors2.Text = "&Colors:";
			this.lblColors2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblColorModel
			// 
			this.lblColorModel.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblColorModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblColorModel.AutoSize = true;
			this.lblColorModel.Location = new System.Drawing.Point(6, 326);
			this.lblColorModel.Name = "lblColorModel";
			this.lblColorModel.TabIndex = 6;
			this.lblColorModel.Text = "Color mo&del:";
			// 
			// lblRedHue
			// 
			this.lblRedHue.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblRedHue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblRedHue.AutoSize = true;
			this.lblRedHue.Location = new System.Drawing.Point(6, 351);
			this.lblRedHue.Name = "lblRedHue";
			this.lblRedHue.TabIndex = 8;
			this.lblRedHue.Text = "&Red";
			// 
			// lblGreenSat
			// 
			this.lblGreenSat.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblGreenSat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblGreenSat.AutoSize = true;
			this.lblGreenSat.Location = new System.Drawing.Point(6, 377);
			this.lblGreenSat.Name = "lblGreenSat";
			this.lblGreenSat.TabIndex = 10;
			this.lblGreenSat.Text = "&Green";
			// 
			// lblBlueLum
			// 
			this.lblBlueLum.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblBlueLum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblBlueLum.AutoSize = true;
			this.lblBlueLum.Location = new System.Drawing.Point(6, 403);
			this.lblBlueLum.Name = "lblBlueLum";
			this.lblBlueLum.TabIndex = 12;
			this.lblBlueLum.Text = "&Blue";
			// 
			// lblHex
			// 
			this.lblHex.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblHex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblHex.AutoSize = true;
			this.lblHex.Location = new System.Drawing.Point(6, 430);
			this.lblHex.Name = "lblHex";
			this.lblHex.TabIndex = 14;
			this.lblHex.Text = "&Hex:";
			// 
			// cmbColorModel
			// 
			this.cmbColorModel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cmbColorModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbColorModel.FormattingEnabled = true;
			this.cmbColorModel.Items.AddRange(new object[] {
			"RGB",
			"HSL"});
			this.cmbColorModel.Location = new System.Drawing.Point(100, 323);
			this.cmbColorModel.Name = "cmbColorModel";
			this.cmbColorModel.Size = new System.Drawing.Size(87, 23);
			this.cmbColorModel.TabIndex = 7;
			this.cmbColorModel.SelectedIndexChanged += new System.EventHandler(this.cmbColorModel_SelectedIndexChanged);
			// 
			// numRedHue
			// 
			this.numRedHue.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.numRedHue.Location = new System.Drawing.Point(100, 349);
			this.numRedHue.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.numRedHue.Name = "numRedHue";
			this.numRedHue.Size = new System.Drawing.Size(44, 23);
			this.numRedHue.TabIndex = 9;
			this.numRedHue.Value = new decimal(new int[] { 255, 0, 0, 0 });
			this.numRedHue.ValueChanged += new System.EventHandler(this.numRedHueGrnSatBluLum_ValueChanged);
			// 
			// numGreenSat
			// 
			this.numGreenSat.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.numGreenSat.Location = new System.Drawing.Point(100, 375);
			this.numGreenSat.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.numGreenSat.Name = "numGreenSat";
			this.numGreenSat.Size = new System.Drawing.Size(44, 23);
			this.numGreenSat.TabIndex = 11;
			this.numGreenSat.Value = new decimal(new int[] { 255, 0, 0, 0 });
			this.numGreenSat.ValueChanged += new System.EventHandler(this.numRedHueGrnSatBluLum_ValueChanged);
			// 
			// numBlueLum
			// 
			this.numBlueLum.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.numBlueLum.Location = new System.Drawing.Point(100, 401);
			this.numBlueLum.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.numBlueLum.Name = "numBlueLum";
			this.numBlueLum.Size = new System.Drawing.Size(44, 23);
			this.numBlueLum.TabIndex = 13;
			this.numBlueLum.Value = new decimal(new int[] { 255, 0, 0, 0 });
			this.numBlueLum.ValueChanged += new System.EventHandler(this.numRedHueGrnSatBluLum_ValueChanged);
			// 
			// txtHex
			// 
			this.txtHex.Name = "txtHex";
			this.txtHex.Size = new System.Drawing.Size(56, 23);
			this.txtHex.TabIndex = 15;
			this.txtHex.Text = "#000000";
			this.txtHex.Validating += new System.ComponentModel.CancelEventHandler(this.txtHex_Validating);
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.AutoSize = true;
			this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.ColumnCount = 2;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.tabControl1, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.btnOK, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.btnCancel, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.lblNew, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.pnlPreviewColor, 1, 4);
			this.tableLayoutPanel.Controls.Add(this.lblCurrent, 1, 5);
			this.tableLayoutPanel.SetRowSpan(this.tabControl1, 6);
			this.tableLayoutPanel.RowCount = 6;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(9);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// MoreColors
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(325, 360);
			this.Controls.Add(this.tableLayoutPanel);
			this.MaximizeBox = true;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.MinimumSize = new System.Drawing.Size(325, 360);
			this.Name = "MoreColors";
			this.Text = "Colors";
			this.Load += new System.EventHandler(this.MoreColors_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabStandard.ResumeLayout(false);
			this.tabCustom.ResumeLayout(false);
			this.tabCustom.PerformLayout();
			this.tableLayoutPanel.ResumeLayout(false);
			this.sidePanel.ResumeLayout(false);
			this.tabPageStdLayout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numRedHue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numGreenSat)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numBlueLum)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
