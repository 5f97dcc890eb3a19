/*
 * A popup color chooser control that paints a ten-column grid of theme colors with five shade
 * rows, a row of standard colors, up to ten recent colors, an optional "no color" button and a
 * "more colors" button that opens a ColorDialog. CalcButtonRectangles, run from InitLayout, turns
 * the scaled layout fields into the rectangles held in _colors and _actionRectangles. OnPaint
 * draws from those same rectangles and CalcCurrentPosition hit-tests against them, so they must be
 * recalculated whenever ScaleControl changes the layout fields. Mouse movement updates the hover
 * position and flags, while a click or Enter/Space assigns the Color property. The setter locates
 * the color in the palette or history, updates the recent list, raises SelectedColorChanged and
 * repaints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides options for selecting colors for presenting.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
    public class Office2010ColorPicker : Control
    {
        /// <summary>
        /// Localized captions, loaded once in the constructor by SetTextStrings and drawn as the
        /// section labels and button texts.
        /// </summary>
        private string m_moreColors;
        private string m_recentText;
        private string m_standardText;
        private string m_themeText;
        private string m_noColor;


        /// <summary>
        /// Gets the recommended height for the control.
        /// </summary>
        public static readonly int PreferredHeight = 120;

        /// <summary>
        /// Gets the recommended width for the control.
        /// </summary>
        public static readonly int PreferredWidth = 146;

        /// <summary>
        /// Occurs when the value of the Color property changes.
        /// </summary>
        [Description("Occurs when the value of the Color property changes."), Category("Behavior")]
        public event EventHandler SelectedColorChanged;


        /// <summary>
        /// Number of swatch columns per row; it also caps how many recent colors are kept.
        /// </summary>
        private const int _NumberOfColors = 10;
        private const int _NumberOfColorRows = 7;
        private const int _StandardColorsHeight = 13;
        private const int _MoreColorsHeight = 22;
        private const int _Margin = 5;
        private const int _InitialWidth = 185;
        private const int _InitialHeight = 180;
        private const int _marginBetweenColors = 2;
        private const int _ColorBorderWidth = 1;

        /// <summary>
        /// Focus flags record the last clicked button and hover flags follow the mouse;
        /// OnMouseClick and OnMouseMove each pass their own pair by ref into CalcCurrentPosition.
        /// </summary>
        private bool _isMoreColorButtonFocused;
        private bool _isMoreColorButtonHovered;
        private bool _isNoColorButtonHovered;
        private bool _isNoColorFocused;

        private Color _color = Color.Black;
        /// <summary>
        /// Working copies of the layout constants. ScaleControl multiplies them by the accumulated
        /// factor and truncates to int, and every hit-test and paint step reads these rather than
        /// the constants.
        /// </summary>
        private int _colorRectWidthHeight = _StandardColorsHeight;
        private int _bottomHeight = _MoreColorsHeight;
        private int _margin = _Margin;
        private int _initialWidth = _InitialWidth;
        private int _initialHeight = _InitialHeight;
        private int _marginBetweenColorsDummy = _marginBetweenColors; // The name _marginBetweenColors is already used.
        private int _colorBorderWidth = _ColorBorderWidth;
        private int _themeColorsY = 30;    // Position of the top line of the "theme" colors.
        private int _shadesY = 47;    // Position of the top line of the shades of the "theme" colors.
        private int _standardColorsY = 138;    // Position of the top line of the "standard" colors.
        private int _recentColorsY = 181;   // Position of the top line of the "recent" colors.
        private Size _preferredColorRectSize = new Size(_StandardColorsHeight, _StandardColorsHeight);

        /// <summary>
        /// Each incoming scale factor is multiplied in, so this holds the product of all scalings
        /// applied so far.
        /// </summary>
        private float _dpiAdjustmentFactor = 1; // The factor to adjust the size of controls with the current DPI setting.

        /// <summary>
        /// Palette indexed [column, row], where rows 0 to 6 hold the theme row, the five shade rows
        /// and the standard row.
        /// </summary>
        private Color[,] _colorTable = OfficePalette.CreatePalette();
        /// <summary>
        /// Recent colors, newest first, with at most _NumberOfColors entries.
        /// </summary>
        private List<Color> _historyColors = new List<Color>();
        /// <summary>
        /// Swatch rectangles indexed [column, row]. Rows 0 to 5 match the palette's theme and shade
        /// rows, row 6 holds the standard colors and row 7 the recent colors.
        /// </summary>
        private Rectangle[,] _colors = new Rectangle[_NumberOfColors, 8];
        /// <summary>
        /// Index 0 is the top header (no-color button or theme label), 1 the standard-colors label,
        /// 2 the more-colors button and 3 the recent-colors label.
        /// </summary>
        private Rectangle[] _actionRectangles = new Rectangle[4];
        private ColorDialog _dlg = new ColorDialog();
        /// <summary>
        /// (-1, -1) means no swatch; a Y of 7 refers to the recent row, where X indexes
        /// _historyColors.
        /// </summary>
        private Point _selectedPosition = new Point(-1, -1);
        private Point _mouseOverPosition = new Point(-1, -1);
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Office2010ColorPicker"/> class.
        /// </summary>
        public Office2010ColorPicker()
        {
            SetTextStrings();

            // User painting with double buffering and a repaint on resize; all drawing happens in
            // OnPaintBackground and OnPaint.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        private void SetTextStrings()
        {
            m_moreColors = LocalizedText.Localize("Office2010ColorPicker.MoreColors");
            m_recentText = LocalizedText.Localize("Office2010ColorPicker.RecentColors");
            m_standardText = LocalizedText.Localize("Office2010ColorPicker.StandardColors");
            m_themeText = LocalizedText.Localize("Office2010ColorPicker.ThemeColors");
            m_noColor = LocalizedText.Localize("Office2010ColorPicker.NoColor");
        }
                
        /// <inheritdoc/>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        /// <inheritdoc/>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        private void CalcButtonRectangles() 
        {
            Rectangle clientRect = this.ClientRectangle;
            // The header spans the width inside the gap. The standard label sits just below the
            // five shade rows, at 47 + 5 * 13 + 2 * 2 = 116 by default.
            _actionRectangles[0] = new Rectangle(this._marginBetweenColorsDummy, this._marginBetweenColorsDummy, clientRect.Width - 2 * this._marginBetweenColorsDummy, this._bottomHeight);
            _actionRectangles[1] = new Rectangle(this._marginBetweenColorsDummy, this._shadesY + 5 * this._colorRectWidthHeight + 2 * this._marginBetweenColorsDummy, clientRect.Width - this._marginBetweenColorsDummy, this._bottomHeight);
            // The more-colors button is anchored to the bottom of the client area, so it moves
            // down when the control grows for the recent row.
            _actionRectangles[2] = new Rectangle(this._marginBetweenColorsDummy, clientRect.Height - this._bottomHeight - this._marginBetweenColorsDummy - this._colorBorderWidth, 
                clientRect.Width - this._margin, this._bottomHeight);

            // The recent-colors label sits just under the standard row, at 138 + 13 + 4 = 155 by
            // default.
            _actionRectangles[3] = new Rectangle(this._marginBetweenColorsDummy, this._standardColorsY + this._colorRectWidthHeight + 2 * this._marginBetweenColorsDummy, clientRect.Width - this._margin, this._bottomHeight);

            for (int i = 0; i < _NumberOfColors; ++i) 
            {
                // Columns step by swatch size plus margin; at default sizes column 3 starts at 3 *
                // 18 + 5 = 59.
                int x = i * (_colorRectWidthHeight + _margin) + _margin;
                _colors[i, 0] = new Rectangle(x, _themeColorsY, _colorRectWidthHeight, _colorRectWidthHeight);
                _colors[i, 6] = new Rectangle(x, _standardColorsY, _colorRectWidthHeight, _colorRectWidthHeight);
                _colors[i, 7] = new Rectangle(x, this._recentColorsY, _colorRectWidthHeight, _colorRectWidthHeight);
            }
            for (int j = 1; j < 6; j++)
            {
                // Shade rows are stacked with no gap, so rows 1 to 5 form one strip that OnPaint
                // frames as a single column border.
                int y = (j - 1) * _colorRectWidthHeight + _shadesY;
                for (int i = 0; i < _NumberOfColors; ++i) 
                {
                    int x = i * (_colorRectWidthHeight + _margin) + _margin;
                    Point location = new Point(x, y);
                    _colors[i, j] = new Rectangle(location, _preferredColorRectSize);
                }
            }
        }

        private event EventHandler _showMoreColorDialog;
        /// <summary>
        /// Occurs when showing more color dialogs.
        /// </summary>
        [Description("Occurs when showing more color dialogs."), Category("Behavior")]
        public event EventHandler ShowMoreColorDialog
        {
            add { _showMoreColorDialog += value; }
            remove { _showMoreColorDialog -= value; }
        }

        /// <summary>
        /// ShowDialog raises this just before the dialog opens, and only when an owning form was
        /// found.
        /// </summary>
        void OnShowMoreColorDialog(EventArgs e)
        {
            if (_showMoreColorDialog != null)
                _showMoreColorDialog(this, e);
        }

        /// <summary>
        /// Raised on every assignment to Color, even when the value is unchanged, followed by a
        /// repaint.
        /// </summary>
        private void OnSelectedColorChanged(EventArgs e)
        {
            if (SelectedColorChanged != null)
                SelectedColorChanged(this, e);

            Invalidate();
        }

        /// <summary>
        /// The color selected in the dialog
        /// </summary>
        [Description("The color selected in the dialog")]
        [DefaultValue(typeof(Color), "System.Drawing.Color.Empty")]
        [Category("Data")]
        public Color Color
        {
            get
            {
                return this._color;
            }
            set
            {
                // _color is stored before the lookup because CalpPositionFormColor reads the Color
                // property when it moves a history entry to the front.
                this._color = value;
                CalpPositionFormColor(value);
                OnSelectedColorChanged(EventArgs.Empty);
            }
        }

        /// <inheritdoc/>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The method returns early when the incoming factor equals the accumulated one.
            // Otherwise the factor is multiplied in and every layout value is rebuilt from the
            // unscaled constants.
            base.ScaleControl(factor, specified);
            if (this._dpiAdjustmentFactor == factor.Width)
            {
                return;
            }
            this._dpiAdjustmentFactor *= factor.Width;

            // Sizes are truncated. At a 1.5 factor, swatches become 19, the button height 33, the
            // margin 7 and the gap 3, while the border stays 1.
            this._colorRectWidthHeight = (int)(this._dpiAdjustmentFactor * _StandardColorsHeight);
            this._bottomHeight = (int)(this._dpiAdjustmentFactor * _MoreColorsHeight);
            this._margin = (int)(this._dpiAdjustmentFactor * _Margin);
            this._initialWidth = (int)(this._dpiAdjustmentFactor * _InitialWidth);
            this._initialHeight = (int)(this._dpiAdjustmentFactor * _InitialHeight);
            this._marginBetweenColorsDummy = (int)(this._dpiAdjustmentFactor * _marginBetweenColors);
            this._colorBorderWidth = (int)(this._dpiAdjustmentFactor * _ColorBorderWidth);

            // Section tops are rebuilt with the same formulas the defaults satisfy: 2*13 + 2*2 =
            // 30, 30 + 13 + 4 = 47, 47 + 65 + 22 + 4 = 138 and 138 + 13 + 22 + 8 = 181. At 1.5
            // they become 44, 69, 203 and 267.
            this._themeColorsY = 2 * this._colorRectWidthHeight + 2 * this._marginBetweenColorsDummy;
            this._shadesY = this._themeColorsY + this._colorRectWidthHeight + 2 * this._marginBetweenColorsDummy;
            this._standardColorsY = this._shadesY + 5 * this._colorRectWidthHeight + this._bottomHeight + 2 * this._marginBetweenColorsDummy;
            this._recentColorsY = this._standardColorsY + this._colorRectWidthHeight + this._bottomHeight + 4 * this._marginBetweenColorsDummy;
            this._preferredColorRectSize = new Size(this._colorRectWidthHeight, this._colorRectWidthHeight);
            
            // Size goes through SetBoundsCore, which substitutes the initial size, and InitLayout
            // then recalculates all hit rectangles.
            Size = new Size(this._initialWidth, this._initialHeight);

            InitLayout();
        }

        private bool HasRecentColors()
        {
            return _historyColors.Count > 0;
        }

        /// <summary>
        /// Gets/sets showing "no color" button.
        /// </summary>
        public bool HasNoColorButton
        {
            get { return this._hasNoColorButton; }
            // Setting the flag only repaints; the hit test reads the flag directly, so the header
            // becomes clickable at once.
            set
            {
                this._hasNoColorButton = value;
                Invalidate();
            }
        }

        private bool _hasNoColorButton = false;


        /// <summary>
        /// Maps a color onto the selection state. Empty selects the no-color button, a palette
        /// match selects its cell, and a history match is moved to the front. Any other color is
        /// pushed onto the history. Matching uses Color's == operator.
        /// </summary>
        private void CalpPositionFormColor(Color color)
        {
            if (color == Color.Empty) 
            {
                this._isNoColorFocused = true;
                this._selectedPosition = new Point(-1, -1);
                return;
            }
            for (int i = 0; i < _NumberOfColors; ++i) 
            {
                // Only palette rows 0 to 6 are searched, column by column, and the first match
                // wins. For example, 114,114,114 appears at [0,5] and [1,1] and selects [0,5].
                for (int j = 0; j < 7; ++j) 
                {
                    if (color == this._colorTable[i, j]) 
                    {
                        this._selectedPosition = new Point(i, j);
                        this._isNoColorFocused = false;
                        return;
                    }
                }
            }
            for (int i = 0; i < this._historyColors.Count; i++)
            {
                if (color == this._historyColors[i])
                {
                    this._isNoColorFocused = false;
                    // Moving the match to the front makes it recent cell (0, 7).
                    this._historyColors.Remove(this._historyColors[i]);
                    this._historyColors.Insert(0, Color);
                    this._selectedPosition.X = 0;
                    this._selectedPosition.Y = 7;
                    return;
                }
            }

            // The first recent color grows the control by one label, one swatch row and four gaps
            // (22 + 13 + 8 = 43, so 180 becomes 223 by default). It also re-anchors the
            // more-colors button to the new bottom.
            if (!HasRecentColors())
            {
                this._initialHeight += this._bottomHeight + this._colorRectWidthHeight + 4 * this._marginBetweenColorsDummy;
                this.Height = this._initialHeight;
                Rectangle clientRect = this.ClientRectangle;
                this._actionRectangles[2] = new Rectangle(this._marginBetweenColorsDummy, clientRect.Height - this._bottomHeight - this._colorBorderWidth - this._marginBetweenColorsDummy, clientRect.Width - this._margin, this._bottomHeight);
            }
            this._historyColors.Insert(0, color);
            
            // Inserting first and then trimming keeps at most ten entries by dropping the oldest.
            if (this._historyColors.Count > _NumberOfColors)
            {
                this._historyColors.RemoveAt(this._historyColors.Count - 1);
            }
            // A newly added color is always selected as recent cell (0, 7).
            this._selectedPosition.X = 0;
            this._selectedPosition.Y = 7;
        }


        /// <inheritdoc/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Hover writes only the hover flags, so moving the mouse never changes which button
            // counts as clicked.
            this._mouseOverPosition = CalcCurrentPosition(e.Location, ref this._isMoreColorButtonHovered, ref this._isNoColorButtonHovered);
            Invalidate();
        }

        /// <summary>
        /// Hit-tests a point against the no-color header (only when enabled), then the more-colors
        /// button, then each swatch, and returns the [column, row] cell or (-1, -1). The flags are
        /// written only when a button or swatch area is hit; a point over empty space leaves them
        /// unchanged.
        /// </summary>
        private Point CalcCurrentPosition(Point p, ref bool isMoreColorButtonFocused, ref bool isNoColorButtonFocused)
        {
            Point currentPosition = new Point(-1, -1);
            bool break2 = false;

            if (this._hasNoColorButton && _actionRectangles[0].Contains(p))
            {
                isMoreColorButtonFocused = false;
                isNoColorButtonFocused = true;
                return currentPosition;
            }
            if (_actionRectangles[2].Contains(p))
            {
                isMoreColorButtonFocused = true;
                isNoColorButtonFocused = false;
            }
            else
            {
                for (int i = 0; i < _NumberOfColors; ++i)
                {
                    for (int j = 0; j < 8; ++j)
                    {
                        Rectangle r = this._colors[i, j];
                        // Widening by the margin makes the gap to the right of a swatch count as
                        // that swatch, so there are no dead zones between columns.
                        r.Width += this._margin;

                        if (r.Contains(p))
                        {
                            // Recent cells past the current history count are not selectable but
                            // still clear both flags.
                            if (j < 7 || (j == 7 && i < this._historyColors.Count))
                            {
                                currentPosition.X = i;
                                currentPosition.Y = j;
                            }
                            isMoreColorButtonFocused = false;
                            isNoColorButtonFocused = false;
                            break2 = true;
                            break;
                        }
                    }
                    if (break2) break;
                }
            }
            return currentPosition;
        }

        /// <inheritdoc/>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter or Space applies the hovered cell only if it lies in palette rows 0 to 6, so a
            // hovered recent swatch is not applied. The parent is then hidden and focused either
            // way.
            if (e.KeyData == Keys.Return || e.KeyData == Keys.Space)
            {
                if (this._mouseOverPosition.X < this._colorTable.GetLength(0) && this._mouseOverPosition.X > -1 && this._mouseOverPosition.Y < this._colorTable.GetLength(1) && this._mouseOverPosition.Y > -1)
                {
                    this.Color = this._colorTable[this._mouseOverPosition.X, this._mouseOverPosition.Y];
                }

                this.Parent.Hide();
                this.Parent.Focus();
            }

            base.OnKeyDown(e);
        }

        /// <inheritdoc/>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Passing the focus flags by ref lets this click decide which button the branches
            // below treat as active.
            Point clickPostion = CalcCurrentPosition(e.Location, ref this._isMoreColorButtonFocused, ref this._isNoColorFocused);
            if (clickPostion.X != -1)
            {
                // Rows 0 to 6 come from the palette, and row 7 from the history list at the
                // clicked column.
                if (clickPostion.Y < 7)
                {
                    Color = this._colorTable[clickPostion.X, clickPostion.Y];
                }
                else
                {
                    Color = this._historyColors[clickPostion.X];
                }
            }
            else if (this._isMoreColorButtonFocused)
            {
                // ShowDialog seeds the dialog with the current color and returns the dialog's
                // color afterwards. When no form is found, the current color comes back and is
                // reassigned.
                Color = ShowDialog();
                this._isMoreColorButtonFocused = false;
            }
            else if (this._isNoColorFocused)
            {
                Color = Color.Empty;
                this._selectedPosition = new Point(-1, -1);
            }
            Invalidate();
        }

        /// <inheritdoc/>
        protected override void InitLayout()
        {
            base.InitLayout();
            CalcButtonRectangles();
        }

        /// <inheritdoc/>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clearing the hover state removes any hover ring or button highlight on the next
            // paint.
            this._mouseOverPosition = new Point(-1, -1);
            this._isMoreColorButtonHovered = false;
            this._isNoColorButtonHovered = false;
            Invalidate();
        }

        Control _ownerControl;
        /// <summary>
        /// Gets or sets the control that owns this instance.
        /// </summary>
        public Control OwnerControl
        {
            get
            {
                return this._ownerControl;
            }
            set
            {
                this._ownerControl = value;
            }
        }

        /// <summary>
        /// The dialog's owner is OwnerControl's form when one is set, otherwise this control's
        /// form; without a form the dialog is not shown.
        /// </summary>
        private Color ShowDialog()
        {
            this._dlg.Color = this.Color;
            Form form;
            if (this._ownerControl != null)
            {
                form = this._ownerControl.FindForm();
            }
            else
            {
                form = this.FindForm();
            }
            if (form != null)
            {
                OnShowMoreColorDialog(EventArgs.Empty);
                this._dlg.ShowDialog(form);
            }
            return this._dlg.Color;
        }

        /// <inheritdoc/>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Fills only the clip rectangle with the control background.
            Brush br = new SolidBrush(OfficePalette.controlBackground);
            pevent.Graphics.FillRectangle(br, pevent.ClipRectangle);
            br.Dispose();
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint order: labels and swatches first, then the selection and hover rings over
            // them, then the outer frame and finally the more-colors button.
            Graphics g = e.Graphics;

            if (this._hasNoColorButton)
            {
                DrawActionButton(g, this._actionRectangles[0], this.m_noColor);
            }
            else
            {
                DrawButton(g, this._actionRectangles[0], this.m_themeText);
            }
            DrawButton(g, this._actionRectangles[1], this.m_standardText);

            for (int i = 0; i < _NumberOfColors; i++)
            {
                Color c1 = this._colorTable[i, 0];
                Color c2 = this._colorTable[i, 6];

                SolidBrush backBrush = new SolidBrush(c1);
                SolidBrush backBrush2 = new SolidBrush(c2);

                g.FillRectangle(backBrush, _colors[i, 0]);
                g.FillRectangle(backBrush2, _colors[i, 6]);

                backBrush.Dispose();
                backBrush2.Dispose();

                DrawBorders(g, this._colors[i, 0]);
                DrawBorders(g, this._colors[i, 6]);
            }

            // The shade rows are filled without per-cell borders.
            for (int j = 1; j < 7; j++)
            {
                for (int i = 0; i < _NumberOfColors; i++)
                {
                    Color c = this._colorTable[i, j];
                    SolidBrush backBrush = new SolidBrush(c);
                    g.FillRectangle(backBrush, this._colors[i, j]);
                    backBrush.Dispose();
                }
            }

            // Each shade column gets one frame around its five stacked cells.
            int borderHeight = this._colorRectWidthHeight * 5;
            for (int i = 0; i < _NumberOfColors; i++)
            {
                int x = i * (_colorRectWidthHeight + _margin) + _margin;
                Rectangle border = new Rectangle(x, this._shadesY, this._colorRectWidthHeight, borderHeight);
                DrawBorders(g, border);
            }

            // The recent label and swatches appear only once a color has entered the history.
            if (HasRecentColors())
            {
                DrawButton(g, this._actionRectangles[3], this.m_recentText);

                for (int i = 0; i < this._historyColors.Count; i++)
                {
                    Color c = this._historyColors[i];
                    SolidBrush backBrush = new SolidBrush(c);
                    g.FillRectangle(backBrush, _colors[i, 7]);
                    backBrush.Dispose();
                    DrawBorders(g, _colors[i, 7]);
                }
            }

            DrawColorFocusBorders(g);
            DrawBorder(g);
            DrawMoreColorsButton(g, this._actionRectangles[2]);
        }

        /// <summary>
        /// Draws a frame one border width wide in the grid border color; GDI+ DrawRectangle covers
        /// one pixel past the right and bottom edges.
        /// </summary>
        private void DrawBorders(Graphics g, Rectangle r)
        {
            SolidBrush backBrush = new SolidBrush(OfficePalette.gridBorder);
            Pen backPen = new Pen(backBrush);
            backPen.Width = this._colorBorderWidth;
            g.DrawRectangle(backPen, r);
            backBrush.Dispose();
            backPen.Dispose();
        }

        /// <summary>
        /// The selected ring is drawn before the hover ring, so hovering the selected cell shows
        /// the hover colors on top.
        /// </summary>
        private void DrawColorFocusBorders(Graphics g)
        {
            if (this._selectedPosition.X != -1 && this._selectedPosition.Y != -1)
            {
                DrawFocusedColorBorders(g, this._colors[this._selectedPosition.X, this._selectedPosition.Y], true);
            }
            if (this._mouseOverPosition.X != -1 && this._mouseOverPosition.Y != -1)
            {
                DrawFocusedColorBorders(g, this._colors[this._mouseOverPosition.X, this._mouseOverPosition.Y], false);
            }
        }

        private void DrawFocusedColorBorders(Graphics g, Rectangle r, bool whiteBorder)
        {
            // With the default 1-pixel border, width / 2 is 0. The first ring is therefore shifted
            // up-left by 1, made 2 wider and 1 taller, and the second ring grows another border
            // width on every side.
            r = new Rectangle(
                    r.X + this._colorBorderWidth / 2 - this._colorBorderWidth,
                    r.Y + this._colorBorderWidth / 2 - this._colorBorderWidth,
                    r.Width + 2 * (this._colorBorderWidth - (this._colorBorderWidth / 2)),
                    r.Height + this._colorBorderWidth
                );

            // true picks the selected colors and false the hover colors, for both rings.
            SolidBrush backBrush = whiteBorder ? new SolidBrush(OfficePalette.selectedOuterHighlight) : new SolidBrush(OfficePalette.hoverOuterHighlight);
            Pen backPen = new Pen(backBrush, this._colorBorderWidth);
            g.DrawRectangle(backPen, r);
            backBrush.Dispose();
            backPen.Dispose();

            r = new Rectangle(r.X - this._colorBorderWidth, r.Y - this._colorBorderWidth, r.Width + 2 * this._colorBorderWidth, r.Height + 2 * this._colorBorderWidth);
            backBrush = whiteBorder ? new SolidBrush(OfficePalette.selectedInnerHighlight) : new SolidBrush(OfficePalette.hoverInnerHighlight);
            backPen = new Pen(backBrush, this._colorBorderWidth);
            g.DrawRectangle(backPen, r);
            backBrush.Dispose();
            backPen.Dispose();
        }

        private void DrawButton(Graphics g, Rectangle r, string text)
        {
            SolidBrush buttonActionRectBackBrush = new SolidBrush(OfficePalette.sectionBackground);
            g.FillRectangle(buttonActionRectBackBrush, r);

            g.DrawString(text, Font, Brushes.Black, r);
            buttonActionRectBackBrush.Dispose();
        }

        /// <summary>
        /// Draws the no-color button in four states: hovered and focused, hovered, focused, or
        /// plain with only a grid-colored frame and no fill.
        /// </summary>
        private void DrawActionButton(Graphics g, Rectangle r, string text)
        {

            Brush backBrush = null;
            Pen pen = null;

            if (this._isNoColorButtonHovered)
            {
                if (this._isNoColorFocused)
                {
                    backBrush = new SolidBrush(OfficePalette.hotSelectedNoColorFill);
                    pen = new Pen(OfficePalette.hotSelectedNoColorBorder);
                }
                else
                {
                    backBrush = new SolidBrush(OfficePalette.hotNoColorFill);
                    pen = new Pen(OfficePalette.hotNoColorBorder);
                }
            }
            else if (this._isNoColorFocused)
            {
                backBrush = new SolidBrush(OfficePalette.selectedNoColorFill);
                pen = new Pen(OfficePalette.selectedNoColorBorder);
            }
            else
            {
                pen = new Pen(OfficePalette.gridBorder);
            }

            if (backBrush != null)
            {
                g.FillRectangle(backBrush, r);
                backBrush.Dispose();
            }

            pen.Width = this._colorBorderWidth;
            // The frame is shrunk by the border width so its right and bottom lines fall inside r.
            Rectangle border = new Rectangle(r.X, r.Y, r.Width - this._colorBorderWidth, r.Height - this._colorBorderWidth);
            g.DrawRectangle(pen, border);
            pen.Dispose();

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            g.DrawString(text, Font, Brushes.Black, r, sf);
            sf.Dispose();
        }

        /// <inheritdoc/>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Requested width and height are ignored and the control keeps its computed initial
            // size. Height gets 50 extra pixels only at exactly 1.25 scaling when recent colors
            // exist.
            if (HasRecentColors() && _dpiAdjustmentFactor == 1.25f)
            {
                base.SetBoundsCore(x, y, this._initialWidth, this._initialHeight + 50, specified);
            }
            else
            {
                base.SetBoundsCore(x, y, this._initialWidth, this._initialHeight, specified);
            }
        }

        void DrawMoreColorsButton(Graphics g, Rectangle r)
        {
            // The icon is requested at the button width and disposed after drawing.
            Icon icon = DPIUtils.GetIcon(typeof(Office2010ColorPicker).Assembly, "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico", r.Width);
            Brush backBrush = new LinearGradientBrush(r, OfficePalette.hoverGradientStart, Color.White, 0f, false);
            Pen pen = new Pen(OfficePalette.hoverBorder, this._colorBorderWidth);
            Pen pen2 = new Pen(OfficePalette.gridBorder, this._colorBorderWidth);
            // Hover and focus draw the same gradient and border; otherwise only the icon, divider
            // and text are shown.
            if (this._isMoreColorButtonHovered)
            {
                g.FillRectangle(backBrush, r);
                g.DrawRectangle(pen, r);
            }
            else if (this._isMoreColorButtonFocused)
            {
                g.FillRectangle(backBrush, r);
                g.DrawRectangle(pen, r);
            }

            // At default sizes the icon box is 18 by 18 at an offset of 2. The divider sits at r.X
            // + 26, and the text starts 8 pixels past the icon.
            Rectangle iconrect = new Rectangle(r.X + _marginBetweenColorsDummy, r.Y + _marginBetweenColorsDummy, this._bottomHeight - 2 * _marginBetweenColorsDummy, this._bottomHeight - 2 * _marginBetweenColorsDummy);
            Rectangle textrect = new Rectangle(iconrect.X + iconrect.Width + 4 * _marginBetweenColorsDummy, iconrect.Y + _marginBetweenColorsDummy + this._colorBorderWidth, r.Width, this._bottomHeight - 2 * _marginBetweenColorsDummy);

            g.DrawIcon(icon, iconrect);
            g.DrawLine(pen2, new Point(r.X + this._bottomHeight + 2 * _marginBetweenColorsDummy, r.Y + _marginBetweenColorsDummy), new Point(r.X + this._bottomHeight + 2 * _marginBetweenColorsDummy, r.Y + this._bottomHeight - _marginBetweenColorsDummy));
            g.DrawString(this.m_moreColors, Font, Brushes.Black, textrect);

            icon.Dispose();
            backBrush.Dispose();
            pen.Dispose();
            pen2.Dispose();
        }

        /// <summary>
        /// The outer frame is inset by the border width at the right and bottom so it stays inside
        /// the client area.
        /// </summary>
        private void DrawBorder(Graphics g)
        {
            Rectangle clientRect = this.ClientRectangle;
            Pen backPen = new Pen(OfficePalette.gridBorder);
            g.DrawRectangle(backPen, 0, 0, clientRect.Width - this._colorBorderWidth, clientRect.Height - this._colorBorderWidth);
            backPen.Dispose();
        }

    }
}
