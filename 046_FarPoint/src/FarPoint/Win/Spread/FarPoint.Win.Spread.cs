namespace FarPoint.Win.Spread {
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.ToolboxItemAttribute(false)]
    public class Office2010ColorPicker : System.Windows.Forms.Control {
        /// <summary>
        /// Backing field for Color. It starts as Black, but selectedCell stays (-1,-1) until Color
        /// is set, so no selection ring is drawn at first.
        /// </summary>
        private System.Drawing.Color color = System.Drawing.Color.Black;
        /// <summary>
        /// These five captions are filled once by LoadStrings in the constructor and drawn by
        /// OnPaint and DrawMoreColorsButton.
        /// </summary>
        private string moreColorsText;
        private string recentColorsText;
        private string standardColorsText;
        private string themeColorsText;
        private string noColorText;
        [System.ComponentModel.CategoryAttribute("Behavior")]
        [System.ComponentModel.DescriptionAttribute("Occurs when the value of the Color property changes.")]
        public event System.EventHandler SelectedColorChanged;
        [System.ComponentModel.CategoryAttribute("Data")]
        [System.ComponentModel.DescriptionAttribute("The color selected in the dialog")]
        [System.ComponentModel.DefaultValueAttribute(typeof(System.Drawing.Color), "System.Drawing.Color.Empty")]
        public System.Drawing.Color Color {
            get {
                return color;
            }
            set {
                // The field is written before UpdateSelection runs because its recent-color branch
                // reinserts the Color property value rather than the parameter.
                color = value;

                UpdateSelection(value);

                RaiseSelectedColorChanged(System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// ColumnCount is the first dimension of paletteColors and cellBounds and also the cap on
        /// the recent list. PaletteRowCount covers palette rows 0–6, and the next row index, 7, is
        /// the recent row in cellBounds.
        /// </summary>
        private const int ColumnCount = 10;
        private const int PaletteRowCount = 7;
        /// <summary>
        /// Scaled layout metrics. The defaults equal the Base constants at scale 1, and
        /// ScaleControl overwrites all of them.
        /// </summary>
        private int cellLength = 13;
        private int headerHeight = 22;
        private int cellSpacing = 5;
        private int controlWidth = 185;
        private int controlHeight = 180;
        private int edgePadding = 2;
        private int borderWidth = 1;
        private const int BaseCellLength = 13;
        private const int BaseHeaderHeight = 22;
        private const int BaseCellSpacing = 5;
        private const int BaseWidth = 185;
        private const int BaseHeight = 180;
        private const int BaseEdgePadding = 2;
        private const int BaseBorderWidth = 1;
        /// <summary>
        /// Tops of row 0, the shade block, the standard row and the recent row. At scale 1 the
        /// formulas in ScaleControl reproduce these defaults: 2*13+2*2=30, 30+13+4=47,
        /// 47+65+22+4=138 and 138+13+22+8=181.
        /// </summary>
        private int firstRowTop = 30;
        private int themeRowsTop = 47;
        private int standardRowTop = 138;
        private int recentRowTop = 181;
        private System.Drawing.Size cellSize = new System.Drawing.Size(13, 13);
        /// <summary>
        /// Cumulative scale. Each ScaleControl call multiplies into it rather than replacing it.
        /// </summary>
        private float scaleFactor = 1f;
        /// <summary>
        /// Indexed [column, row]: ten columns of seven colors each, as returned by BuildPalette.
        /// </summary>
        private System.Drawing.Color[,] paletteColors = ColorPalette2.BuildPalette();
        private System.Collections.Generic.List<System.Drawing.Color> recentColors = new System.Collections.Generic.List<System.Drawing.Color>();
        /// <summary>
        /// Bounds indexed [column, row] with eight rows, the extra row 7 being the recent colors.
        /// Filled by LayoutCells.
        /// </summary>
        private System.Drawing.Rectangle[,] cellBounds = new System.Drawing.Rectangle[10, 8];
        /// <summary>
        /// Index 0 is the top header or no-color button, 1 the standard header, 2 the more-colors
        /// button and 3 the recent header.
        /// </summary>
        private System.Drawing.Rectangle[] sectionBounds = new System.Drawing.Rectangle[4];
        private System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
        /// <summary>
        /// (-1,-1) means no cell. Otherwise X is the column and Y the row into cellBounds, with Y 7
        /// meaning a recent cell.
        /// </summary>
        private System.Drawing.Point selectedCell = new System.Drawing.Point(-1, -1);
        private System.Drawing.Point hoverCell = new System.Drawing.Point(-1, -1);
        /// <summary>
        /// moreColorsClicked and noColorSelected are written by HitTest through ref parameters in
        /// OnMouseClick, while the two hover flags are written the same way in OnMouseMove.
        /// </summary>
        private bool moreColorsClicked;
        private bool moreColorsHover;
        private bool noColorHover;
        private bool noColorSelected;
        private bool hasNoColorButton;
        public static readonly int PreferredHeight = 120;
        public static readonly int PreferredWidth = 146;
        public Office2010ColorPicker() {
            LoadStrings();

            // These styles make the control paint everything itself in OnPaint and
            // OnPaintBackground, double-buffered, and repaint on every resize.
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
        }

        private void LoadStrings() {
            moreColorsText = SpreadResources.ResourceStrings2.GetString("Office2010ColorPicker.MoreColors");
            recentColorsText = SpreadResources.ResourceStrings2.GetString("Office2010ColorPicker.RecentColors");
            standardColorsText = SpreadResources.ResourceStrings2.GetString("Office2010ColorPicker.StandardColors");
            themeColorsText = SpreadResources.ResourceStrings2.GetString("Office2010ColorPicker.ThemeColors");
            noColorText = SpreadResources.ResourceStrings2.GetString("Office2010ColorPicker.NoColor");
        }

        /// <summary>
        /// The base scaling runs first. The early return skips the rebuild when the incoming width
        /// factor equals the current cumulative scale. Otherwise scaleFactor is multiplied and
        /// every metric is recomputed from its Base constant with a truncating int cast. For
        /// example, from scale 1 with factor 1.25: cellLength 16, headerHeight 27 (from 27.5),
        /// cellSpacing 6, width 231, height 225, edgePadding 2 (from 2.5) and borderWidth 1.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified) {
            base.ScaleControl(factor, specified);
            if (scaleFactor == factor.Width) {
                return;
            }
            scaleFactor *= factor.Width;
            this.cellLength = (int)(this.scaleFactor * BaseCellLength);
            this.headerHeight = (int)(this.scaleFactor * BaseHeaderHeight);
            this.cellSpacing = (int)(this.scaleFactor * BaseCellSpacing);
            this.controlWidth = (int)(this.scaleFactor * BaseWidth);
            this.controlHeight = (int)(this.scaleFactor * BaseHeight);
            this.edgePadding = (int)(this.scaleFactor * BaseEdgePadding);
            this.borderWidth = (int)(this.scaleFactor * BaseBorderWidth);
            // Rows are stacked from the top with padding between sections. At scale 1.25 this
            // gives 16+16+4=36, then 36+16+4=56, then 56+80+27+4=167, then 167+16+27+8=218.
            firstRowTop = 2 * cellLength + 2 * edgePadding;
            themeRowsTop = firstRowTop + cellLength + 2 * edgePadding;
            standardRowTop = themeRowsTop + 5 * cellLength + headerHeight + 2 * edgePadding;
            recentRowTop = standardRowTop + cellLength + headerHeight + 4 * edgePadding;
            cellSize = new System.Drawing.Size(cellLength, cellLength);
            // Setting Size goes through SetBoundsCore, which uses controlWidth and controlHeight.
            // InitLayout then rebuilds all cell and section rectangles from the new metrics.
            Size = new System.Drawing.Size(controlWidth, controlHeight);
            InitLayout();
        }

        /// <summary>
        /// In the shown code the list only gains entries or swaps one out, so once it is non-empty
        /// this stays true and the height growth in UpdateSelection happens once.
        /// </summary>
        private bool HasRecentColors {
            get {
                return recentColors.Count > 0;
            }
        }

        /// <summary>
        /// This only switches what sectionBounds[0] draws and whether HitTest treats it as
        /// clickable. The rectangle itself is unchanged, so a repaint is enough and no relayout is
        /// needed.
        /// </summary>
        public bool HasNoColorButton {
            get {
                return hasNoColorButton;
            }
            set {
                hasNoColorButton = value;
                Invalidate();
            }
        }

        protected override void OnGotFocus(System.EventArgs e) {
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(System.EventArgs e) {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Uses ClientRectangle, so it must run after the size is set; InitLayout calls it. Section
        /// 0 is at the top, section 1 sits just under the shade block, section 3 sits under the
        /// standard row, and section 2 is anchored to the bottom of the client area so it follows
        /// height changes.
        /// </summary>
        private void LayoutCells() {
            System.Drawing.Rectangle client = ClientRectangle;
            sectionBounds[0] = new System.Drawing.Rectangle(edgePadding, edgePadding, client.Width - 2 * edgePadding, headerHeight);
            sectionBounds[1] = new System.Drawing.Rectangle(edgePadding, themeRowsTop + 5 * cellLength + 2 * edgePadding, client.Width - edgePadding, headerHeight);
            sectionBounds[2] = new System.Drawing.Rectangle(edgePadding, client.Height - headerHeight - edgePadding - borderWidth, client.Width - cellSpacing, headerHeight);

            sectionBounds[3] = new System.Drawing.Rectangle(edgePadding, standardRowTop + cellLength + 2 * edgePadding, client.Width - cellSpacing, headerHeight);

            for (int column = 0; column < ColumnCount; column++) {
                // Column x is column*(cellLength+cellSpacing)+cellSpacing. At scale 1 that places
                // column 0 at 5 and column 9 at 9*18+5=167, ending at 180 inside the width of 185.
                int left = column * (cellLength + cellSpacing) + cellSpacing;
                cellBounds[column, 0] = new System.Drawing.Rectangle(left, firstRowTop, cellLength, cellLength);
                cellBounds[column, 6] = new System.Drawing.Rectangle(left, standardRowTop, cellLength, cellLength);
                cellBounds[column, 7] = new System.Drawing.Rectangle(left, recentRowTop, cellLength, cellLength);
            }

            // Shade rows 1–5 are stacked with no vertical gap so they form one block. At scale 1,
            // row 1 starts at 47 and row 5 at 47+4*13=99.
            for (int row = 1; row < 6; row++) {
                int top = (row - 1) * cellLength + themeRowsTop;
                for (int column = 0; column < ColumnCount; column++) {
                    int left = column * (cellLength + cellSpacing) + cellSpacing;
                    System.Drawing.Point location = new System.Drawing.Point(left, top);
                    cellBounds[column, row] = new System.Drawing.Rectangle(location, cellSize);
                }
            }
        }

        /// <summary>
        /// Invalidate runs even when there are no subscribers, so the new selection is always
        /// repainted.
        /// </summary>
        private void RaiseSelectedColorChanged(System.EventArgs e) {
            if (SelectedColorChanged != null) {
                SelectedColorChanged(this, e);
            }
            Invalidate();
        }

        [System.ComponentModel.CategoryAttribute("Behavior")]
        [System.ComponentModel.DescriptionAttribute("Occurs when showing more color dialogs.")]
        public event System.EventHandler ShowMoreColorDialog;

        /// <summary>
        /// Raised by ShowColorDialog just before the modal dialog opens, and only when an owning
        /// form was found.
        /// </summary>
        private void RaiseShowMoreColorDialog(System.EventArgs e) {
            if (ShowMoreColorDialog != null) {
                ShowMoreColorDialog(this, e);
            }
        }

        /// <summary>
        /// Maps a color to a cell in a fixed order: Empty gives the no-color state, then the first
        /// palette match scanning column by column, then a recent match, and otherwise a new recent
        /// entry. Because the scan goes column first, duplicates resolve to the lowest column. For
        /// example, gray 114 exists at column 0 row 5 and column 1 row 1, and (0,5) wins. Equality
        /// is Color's ==, which also compares known-color and name state, not only RGB.
        /// </summary>
        private void UpdateSelection(System.Drawing.Color value) {
            // Empty clears the cell selection but leaves the recent list and the height unchanged.
            if (value == System.Drawing.Color.Empty) {
                noColorSelected = true;
                selectedCell = new System.Drawing.Point(-1, -1);
                return;
            }
            for (int column = 0; column < ColumnCount; column++) {
                for (int row = 0; row < PaletteRowCount; row++) {
                    if (value == paletteColors[column, row]) {
                        selectedCell = new System.Drawing.Point(column, row);
                        noColorSelected = false;
                        return;
                    }
                }
            }
            // A recent match is moved to the front, so the selection is always (0,7), the newest
            // slot, and the list length stays the same.
            for (int index = 0; index < recentColors.Count; index++) {
                if (value == recentColors[index]) {
                    noColorSelected = false;
                    recentColors.Remove(recentColors[index]);
                    recentColors.Insert(0, Color);
                    selectedCell.X = 0;
                    selectedCell.Y = 7;
                    return;
                }
            }
            // The first time a non-palette color arrives, the control grows by a header, a cell
            // row and four paddings: at scale 1, 22+13+8=43, taking 180 to 223. controlHeight must
            // change before Height is set because SetBoundsCore uses it. The more-colors rectangle
            // is then rebuilt against the new bottom, at 223-22-2-1=198, just below the recent row
            // that ends at 194.
            if (!HasRecentColors) {
                controlHeight += headerHeight + cellLength + 4 * edgePadding;
                Height = controlHeight;
                System.Drawing.Rectangle client = ClientRectangle;
                sectionBounds[2] = new System.Drawing.Rectangle(edgePadding, client.Height - headerHeight - borderWidth - edgePadding, client.Width - cellSpacing, headerHeight);
            }
            // The newest color goes first, and the list is capped at ColumnCount by dropping the
            // oldest. An eleventh distinct color pushes out the entry at index 10.
            recentColors.Insert(0, value);
            if (recentColors.Count > ColumnCount) {
                recentColors.RemoveAt(recentColors.Count - 1);
            }
            selectedCell.X = 0;
            selectedCell.Y = 7;
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseMove(e);
            // Hover state is recomputed on every move and the whole control is invalidated each
            // time.
            hoverCell = HitTest(e.Location, ref moreColorsHover, ref noColorHover);
            Invalidate();
        }

        /// <summary>
        /// Precedence is the no-color button (only when enabled), then the more-colors button, then
        /// the cells. The ref flags are written only when something is hit, so a point in empty
        /// space returns (-1,-1) and leaves both flags as they were. The header rectangles at
        /// indexes 1 and 3 are never tested.
        /// </summary>
        private System.Drawing.Point HitTest(System.Drawing.Point location, ref bool hitMoreColors, ref bool hitNoColor) {
            System.Drawing.Point cell = new System.Drawing.Point(-1, -1);
            bool found = false;
            if (hasNoColorButton && sectionBounds[0].Contains(location)) {
                hitMoreColors = false;
                hitNoColor = true;
                return cell;
            }
            if (sectionBounds[2].Contains(location)) {
                hitMoreColors = true;
                hitNoColor = false;
            } else {
                for (int column = 0; column < ColumnCount; column++) {
                    for (int row = 0; row < PaletteRowCount + 1; row++) {
                        System.Drawing.Rectangle bounds = cellBounds[column, row];
                        // Each hit area is widened to the right by cellSpacing, so the gap between
                        // columns counts toward the cell on its left.
                        bounds.Width += cellSpacing;
                        if (bounds.Contains(location)) {
                            // Row 7 rectangles exist even for empty recent slots. Such a hit still
                            // clears both flags and stops the search, but it returns (-1,-1).
                            if (row < PaletteRowCount || (row == PaletteRowCount && column < recentColors.Count)) {
                                cell.X = column;
                                cell.Y = row;
                            }
                            hitMoreColors = false;
                            hitNoColor = false;
                            found = true;
                            break;
                        }
                    }
                    if (found) {
                        break;
                    }
                }
            }
            return cell;
        }

        /// <summary>
        /// Keyboard commit uses the mouse hover cell, with the same palette-versus-recent split as
        /// clicks. Afterwards the parent container is hidden and focused whether or not a color was
        /// chosen, so this code dereferences Parent.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyData == System.Windows.Forms.Keys.Enter || e.KeyData == System.Windows.Forms.Keys.Space) {
                if (hoverCell.X > -1 && hoverCell.Y > -1) {
                    if (hoverCell.Y < PaletteRowCount) {
                        Color = paletteColors[hoverCell.X, hoverCell.Y];
                    } else if (hoverCell.X < recentColors.Count) {
                        Color = recentColors[hoverCell.X];
                    }
                }
                Parent.Hide();
                Parent.Focus();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// HitTest writes the click results straight into moreColorsClicked and noColorSelected. A
        /// returned cell comes from the palette or, for row 7, from a recent slot that HitTest has
        /// already checked against the list count.
        /// </summary>
        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseClick(e);
            System.Drawing.Point cell = HitTest(e.Location, ref moreColorsClicked, ref noColorSelected);
            if (cell.X != -1) {
                if (cell.Y < PaletteRowCount) {
                    Color = paletteColors[cell.X, cell.Y];
                } else {
                    Color = recentColors[cell.X];
                }
            } else {
                // The dialog result becomes Color, and the flag is reset afterwards so the button
                // stops drawing in its pressed state. Choosing no color sets Empty, which makes
                // UpdateSelection set noColorSelected and clear the cell.
                if (moreColorsClicked) {
                    Color = ShowColorDialog();
                    moreColorsClicked = false;
                } else if (noColorSelected) {
                    Color = System.Drawing.Color.Empty;
                    selectedCell = new System.Drawing.Point(-1, -1);
                }
            }
            Invalidate();
        }

        protected override void InitLayout() {
            base.InitLayout();
            // WinForms calls InitLayout when the control is added to a container, and ScaleControl
            // calls it too. Either way the cell and section rectangles are rebuilt.
            LayoutCells();
        }

        protected override void OnMouseLeave(System.EventArgs e) {
            base.OnMouseLeave(e);
            // Clearing every hover state here stops a hover ring or button highlight from staying
            // drawn after the pointer leaves.
            hoverCell = new System.Drawing.Point(-1, -1);
            moreColorsHover = false;
            noColorHover = false;
            Invalidate();
        }

        /// <summary>
        /// When set, this control's form owns the more-colors dialog instead of the picker's own
        /// form.
        /// </summary>
        private System.Windows.Forms.Control ownerControl;
        public System.Windows.Forms.Control OwnerControl {
            get {
                return ownerControl;
            }
            set {
                ownerControl = value;
            }
        }

        /// <summary>
        /// The dialog is seeded with the current Color. If no form is found, the dialog is not
        /// shown and the event is not raised, and the seeded value is returned.
        /// </summary>
        private System.Drawing.Color ShowColorDialog() {
            colorDialog.Color = Color;
            System.Windows.Forms.Form form;
            if (ownerControl != null) {
                form = ownerControl.FindForm();
            } else {
                form = FindForm();
            }
            if (form != null) {
                RaiseShowMoreColorDialog(System.EventArgs.Empty);
                colorDialog.ShowDialog(form);
            }
            return colorDialog.Color;
        }

        /// <summary>
        /// Fills only the clip rectangle with the palette background and skips the base painting.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent) {
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(ColorPalette2.backgroundColor);
            pevent.Graphics.FillRectangle(brush, pevent.ClipRectangle);
            brush.Dispose();
        }

        /// <summary>
        /// Paint order matters. Cells and their borders come first, then the recent row, then the
        /// selection and hover rings over the cell borders, then the outer border, and the
        /// more-colors button last. When the no-color button is enabled it replaces the theme
        /// header text.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            System.Drawing.Graphics graphics = e.Graphics;

            if (hasNoColorButton) {
                DrawNoColorButton(graphics, sectionBounds[0], noColorText);
            } else {
                DrawHeader(graphics, sectionBounds[0], themeColorsText);
            }
            DrawHeader(graphics, sectionBounds[1], standardColorsText);
            for (int column = 0; column < ColumnCount; column++) {
                System.Drawing.Color topColor = paletteColors[column, 0];
                System.Drawing.Color standardColor = paletteColors[column, 6];
                System.Drawing.SolidBrush topBrush = new System.Drawing.SolidBrush(topColor);
                System.Drawing.SolidBrush standardBrush = new System.Drawing.SolidBrush(standardColor);
                graphics.FillRectangle(topBrush, cellBounds[column, 0]);
                graphics.FillRectangle(standardBrush, cellBounds[column, 6]);
                topBrush.Dispose();
                standardBrush.Dispose();
                DrawCellBorder(graphics, cellBounds[column, 0]);
                DrawCellBorder(graphics, cellBounds[column, 6]);
            }

            // Shade rows are filled without individual borders. The loop below then draws one
            // border per column around all five shades, so each column reads as a single strip.
            for (int row = 1; row < 7; row++) {
                for (int column = 0; column < ColumnCount; column++) {
                    System.Drawing.Color cellColor = paletteColors[column, row];
                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(cellColor);
                    graphics.FillRectangle(brush, cellBounds[column, row]);
                    brush.Dispose();
                }
            }

            int shadesHeight = cellLength * 5;
            for (int column = 0; column < ColumnCount; column++) {
                int left = column * (cellLength + cellSpacing) + cellSpacing;
                System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(left, themeRowsTop, cellLength, shadesHeight);
                DrawCellBorder(graphics, bounds);
            }

            // The recent header and row are drawn only once the list has entries, matching the
            // height growth in UpdateSelection.
            if (HasRecentColors) {
                DrawHeader(graphics, sectionBounds[3], recentColorsText);
                for (int index = 0; index < recentColors.Count; index++) {
                    System.Drawing.Color recentColor = recentColors[index];
                    System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(recentColor);
                    graphics.FillRectangle(brush, cellBounds[index, 7]);
                    brush.Dispose();
                    DrawCellBorder(graphics, cellBounds[index, 7]);
                }
            }
            DrawSelection(graphics);
            DrawOuterBorder(graphics);

            DrawMoreColorsButton(graphics, sectionBounds[2]);
        }

        /// <summary>
        /// The pen width is borderWidth, so cell borders scale with the control.
        /// </summary>
        private void DrawCellBorder(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds) {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(ColorPalette2.borderColor);
            System.Drawing.Pen pen = new System.Drawing.Pen(brush);
            pen.Width = borderWidth;
            graphics.DrawRectangle(pen, bounds);
            brush.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// The selection ring is drawn first and the hover ring second, so the hover ring covers
        /// the selection when both are on the same cell.
        /// </summary>
        private void DrawSelection(System.Drawing.Graphics graphics) {
            if (selectedCell.X != -1 && selectedCell.Y != -1) {
                DrawHighlight(graphics, cellBounds[selectedCell.X, selectedCell.Y], true);
            }
            if (hoverCell.X != -1 && hoverCell.Y != -1) {
                DrawHighlight(graphics, cellBounds[hoverCell.X, hoverCell.Y], false);
            }
        }

        /// <summary>
        /// Draws two nested rectangles around the cell: the smaller one in the Outer color and a
        /// larger one, borderWidth bigger on every side, in the Inner color. With borderWidth 1,
        /// borderWidth/2 is 0, so a 13x13 cell at (5,30) gets (4,29,15,14) and then (3,28,17,16).
        /// </summary>
        private void DrawHighlight(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool selected) {
            bounds = new System.Drawing.Rectangle(bounds.X + borderWidth / 2 - borderWidth, bounds.Y + borderWidth / 2 - borderWidth, bounds.Width + 2 * (borderWidth - (borderWidth / 2)), bounds.Height + borderWidth);
            System.Drawing.SolidBrush brush = selected ? new System.Drawing.SolidBrush(ColorPalette2.selectedOuterColor) : new System.Drawing.SolidBrush(ColorPalette2.hoverOuterColor);
            System.Drawing.Pen pen = new System.Drawing.Pen(brush, borderWidth);
            graphics.DrawRectangle(pen, bounds);
            brush.Dispose();
            pen.Dispose();
            bounds = new System.Drawing.Rectangle(bounds.X - borderWidth, bounds.Y - borderWidth, bounds.Width + 2 * borderWidth, bounds.Height + 2 * borderWidth);
            brush = selected ? new System.Drawing.SolidBrush(ColorPalette2.selectedInnerColor) : new System.Drawing.SolidBrush(ColorPalette2.hoverInnerColor);
            pen = new System.Drawing.Pen(brush, borderWidth);
            graphics.DrawRectangle(pen, bounds);
            brush.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Draws black text with the control Font, laid out from the top-left of the filled
        /// rectangle.
        /// </summary>
        private void DrawHeader(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, string text) {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(ColorPalette2.buttonFillColor);
            graphics.FillRectangle(brush, bounds);
            graphics.DrawString(text, Font, System.Drawing.Brushes.Black, bounds);
            brush.Dispose();
        }

        /// <summary>
        /// Four looks come from hover crossed with selected. Only the plain state has no fill, just
        /// a border. The frame is shrunk by borderWidth so its right and bottom lines stay inside
        /// the bounds, and the text is centered both ways.
        /// </summary>
        private void DrawNoColorButton(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, string text) {
            System.Drawing.Brush brush = null;
            System.Drawing.Pen pen = null;
            if (noColorHover) {
                if (noColorSelected) {
                    brush = new System.Drawing.SolidBrush(ColorPalette2.noColorHoverSelectedFill);
                    pen = new System.Drawing.Pen(ColorPalette2.noColorHoverSelectedBorder);
                } else {
                    brush = new System.Drawing.SolidBrush(ColorPalette2.noColorHoverFill);
                    pen = new System.Drawing.Pen(ColorPalette2.noColorHoverBorder);
                }
            } else {
                if (noColorSelected) {
                    brush = new System.Drawing.SolidBrush(ColorPalette2.noColorSelectedFill);
                    pen = new System.Drawing.Pen(ColorPalette2.noColorSelectedBorder);
                } else {
                    pen = new System.Drawing.Pen(ColorPalette2.borderColor);
                }
            }
            if (brush != null) {
                graphics.FillRectangle(brush, bounds);
                brush.Dispose();
            }
            pen.Width = borderWidth;
            System.Drawing.Rectangle frame = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width - borderWidth, bounds.Height - borderWidth);
            graphics.DrawRectangle(pen, frame);
            pen.Dispose();
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            format.Alignment = System.Drawing.StringAlignment.Center;
            format.LineAlignment = System.Drawing.StringAlignment.Center;
            graphics.DrawString(text, Font, System.Drawing.Brushes.Black, bounds, format);
            format.Dispose();
        }

        /// <summary>
        /// The requested width and height are ignored, so the size always comes from controlWidth
        /// and controlHeight. Only at a cumulative scale of exactly 1.25 with recent colors present
        /// are 50 extra pixels added to the height.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified) {
            if (HasRecentColors && scaleFactor == 1.25f) {
                base.SetBoundsCore(x, y, controlWidth, controlHeight + 50, specified);
            } else {
                base.SetBoundsCore(x, y, controlWidth, controlHeight, specified);
            }
        }

        /// <summary>
        /// The icon is loaded by resource name on every paint, sized to the bounds width, and
        /// disposed at the end. The gradient fill and frame appear only while the button is hovered
        /// or clicked. At scale 1 with bounds.X 2, the icon sits at x 4 and is 18 square, the
        /// separator is at x 28 and the text starts at x 30.
        /// </summary>
        private void DrawMoreColorsButton(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds) {
            System.Drawing.Icon icon = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(Office2010ColorPicker).Assembly, "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico", bounds.Width);
            // An angle of 0 makes the gradient run left to right, from gradientStartColor to
            // white.
            System.Drawing.Brush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, ColorPalette2.gradientStartColor, System.Drawing.Color.White, 0f, false);
            System.Drawing.Pen framePen = new System.Drawing.Pen(ColorPalette2.gradientBorderColor, borderWidth);
            System.Drawing.Pen separatorPen = new System.Drawing.Pen(ColorPalette2.borderColor, borderWidth);
            if (moreColorsHover) {
                graphics.FillRectangle(gradientBrush, bounds);
                graphics.DrawRectangle(framePen, bounds);
            } else if (moreColorsClicked) {
                graphics.FillRectangle(gradientBrush, bounds);
                graphics.DrawRectangle(framePen, bounds);
            }
            System.Drawing.Rectangle iconBounds = new System.Drawing.Rectangle(bounds.X + edgePadding, bounds.Y + edgePadding, headerHeight - 2 * edgePadding, headerHeight - 2 * edgePadding);
            System.Drawing.Rectangle textBounds = new System.Drawing.Rectangle(iconBounds.X + iconBounds.Width + 4 * edgePadding, iconBounds.Y + edgePadding + borderWidth, bounds.Width, headerHeight - 2 * edgePadding);
            graphics.DrawIcon(icon, iconBounds);
            graphics.DrawLine(separatorPen, new System.Drawing.Point(bounds.X + headerHeight + 2 * edgePadding, bounds.Y + edgePadding), new System.Drawing.Point(bounds.X + headerHeight + 2 * edgePadding, bounds.Y + headerHeight - edgePadding));
            graphics.DrawString(moreColorsText, Font, System.Drawing.Brushes.Black, textBounds);
            icon.Dispose();
            gradientBrush.Dispose();
            framePen.Dispose();
            separatorPen.Dispose();
        }

        /// <summary>
        /// The right and bottom edges are pulled in by borderWidth so the default 1-pixel pen lands
        /// inside the client area.
        /// </summary>
        private void DrawOuterBorder(System.Drawing.Graphics graphics) {
            System.Drawing.Rectangle client = ClientRectangle;
            System.Drawing.Pen pen = new System.Drawing.Pen(ColorPalette2.borderColor);
            graphics.DrawRectangle(pen, 0, 0, client.Width - borderWidth, client.Height - borderWidth);
            pen.Dispose();
        }
    }
}

/// <summary>
/// An integer HSL value with each channel on 0–255. Hue runs around a 255-step circle where 85 and
/// 170 mark one third and two thirds. Divisions round by adding half the divisor first.
/// </summary>
internal struct HslColor2
{
    private const int DarkenAdjustment = -333;
    private const int LightenAdjustment = 500;
    private const int DefaultAdjustment = -50;
    private const int HueMax = 255;
    private const int SaturationMax = 255;
    private const int LightnessMax = 255;
    private const int TwoThirdsHue = 170;
    private int hue;
    private int saturation;
    private int lightness;
    public HslColor2(System.Drawing.Color color)
    {
        int red = color.R;
        int green = color.G;
        int blue = color.B;
        int max = System.Math.Max(System.Math.Max(red, green), blue);
        int min = System.Math.Min(System.Math.Min(red, green), blue);
        int sum = max + min;
        // This is the rounded mean of max and min. Pure red (255,0,0) gives (255*255+255)/510=128.
        lightness = ((sum * 255) + 255) / 510;
        int delta = max - min;
        // Gray has no saturation, and its hue is fixed at TwoThirdsHue.
        if (delta == 0)
        {
            saturation = 0;
            hue = TwoThirdsHue;
            return;
        }
        // Saturation is delta over sum in the dark half and delta over 510-sum in the light half,
        // scaled to 255. Red has lightness 128, uses the second branch, and gets
        // (65025+127)/255=255.
        if (lightness <= 127)
        {
            saturation = ((delta * 255) + (sum / 2)) / sum;
        }
        else
        {
            saturation = ((delta * 255) + ((510 - sum) / 2)) / (510 - sum);
        }
        // Each channel's distance from max is scaled to 0–42. For red, green and blue are both
        // (255*42+127)/255=42, so hue = 42-42 = 0. Pure green gives 85+42-42 = 85.
        int redDistance = (((max - red) * 42) + (delta / 2)) / delta;
        int greenDistance = (((max - green) * 42) + (delta / 2)) / delta;
        int blueDistance = (((max - blue) * 42) + (delta / 2)) / delta;
        if (red == max)
        {
            hue = blueDistance - greenDistance;
        }
        else
        {
            if (green == max)
            {
                hue = 85 + redDistance - blueDistance;
            }
            else
            {
                hue = TwoThirdsHue + greenDistance - redDistance;
            }
        }
        // Out-of-range hues wrap by 255, not 256, matching HueToComponent.
        if (hue < 0)
        {
            hue += 255;
        }
        if (hue > 255)
        {
            hue -= 255;
        }
    }
    public int Hue
    {
        get
        {
            return hue;
        }
    }

    public int Lightness
    {
        get
        {
            return lightness;
        }
    }

    public int Saturation
    {
        get
        {
            return saturation;
        }
    }

    /// <summary>
    /// At amount 0 the result has lightness*667/1000; at amount 1 it has lightness 0. For lightness
    /// 128, the darkest value is 85, and amount 0.5 gives 85-42=43. FromHsl takes lightness before
    /// saturation.
    /// </summary>
    public System.Drawing.Color Darken(float amount)
    {
        int minimum = 0;
        int darkest = GetAdjustedLightness(DarkenAdjustment, true);
        return FromHsl(hue, darkest - (int)((darkest - minimum) * amount), saturation);
    }

    public static bool operator ==(HslColor2 left, HslColor2 right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(HslColor2 left, HslColor2 right)
    {
        return !left.Equals(right);
    }

    /// <summary>
    /// All three channels must match. Equal values therefore give equal results from GetHashCode.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is HslColor2))
        {
            return false;
        }
        HslColor2 other = (HslColor2)obj;
        return hue == other.hue && saturation == other.saturation && lightness == other.lightness;
    }

    public override int GetHashCode()
    {
        return (hue << 6) | (saturation << 2) | lightness;
    }

    /// <summary>
    /// The target lightness is (lightness+256)/2, and amount moves linearly toward it. For
    /// lightness 128 the target is 192, and amount 0.5 gives 128+32=160.
    /// </summary>
    public System.Drawing.Color Lighten(float amount)
    {
        int current = lightness;
        int lightest = GetAdjustedLightness(LightenAdjustment, true);
        return FromHsl(hue, current + (int)((lightest - current) * amount), saturation);
    }

    private int GetAdjustedLightness(int adjustment, bool scale)
    {
        return AdjustLightness(lightness, adjustment, scale);
    }

    /// <summary>
    /// The adjustment is in thousandths. With scale, a positive value blends toward 256 and a
    /// negative value shrinks toward 0; long math keeps the products in range. Without scale,
    /// adjustment*255/1000 is added and the result is clamped to 0–255.
    /// </summary>
    private static int AdjustLightness(int value, int adjustment, bool scale)
    {
        if (adjustment == 0)
        {
            return value;
        }
        if (scale)
        {
            if (adjustment > 0)
            {
                return (int)((value * (1000 - adjustment) + 256L * adjustment) / 1000L);
            }
            else
            {
                return value * (adjustment + 1000) / 1000;
            }
        }
        else
        {
            int result = value;
            result += (int)(adjustment * 255L / 1000L);
            if (result < 0)
            {
                result = 0;
            }
            if (result > 255)
            {
                result = 255;
            }
            return result;
        }
    }

    /// <summary>
    /// Arguments come in the order hue, lightness, saturation. Zero saturation gives a gray whose
    /// channels equal lightness. The byte cast there is unclamped, so a lightness outside 0–255
    /// wraps.
    /// </summary>
    public static System.Drawing.Color FromHsl(int hue, int lightness, int saturation)
    {
        byte red;
        byte green;
        byte blue;
        if (saturation == 0)
        {
            byte gray = (byte)((lightness * 255) / 255);
            blue = gray;
            green = gray;
            red = gray;
        }
        else
        {
            int low;
            int high;
            if (lightness <= 127)
            {
                // Builds the high and low ends from lightness and saturation. For hue 0, lightness
                // 128 and saturation 255: high = 383-128 = 255 and low = 1. The channels then come
                // out as (255,1,1), so the round trip from pure red is not exact.
                high = (lightness * (255 + saturation) + 127) / 255;
            }
            else
            {
                high = lightness + saturation - ((lightness * saturation + 127) / 255);
            }
            low = 2 * lightness - high;
            int value = (HueToComponent(low, high, hue + 85) * 255 + 127) / 255;
            // Channel values above 255 are clamped to 255 before the byte cast.
            red = value > 255 ? (byte)255 : (byte)value;
            value = (HueToComponent(low, high, hue) * 255 + 127) / 255;
            green = value > 255 ? (byte)255 : (byte)value;
            value = (HueToComponent(low, high, hue - 85) * 255 + 127) / 255;
            blue = value > 255 ? (byte)255 : (byte)value;
        }
        return System.Drawing.Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Both strings must parse as integers, otherwise Empty is returned. Note that lightness comes
    /// before saturation here too.
    /// </summary>
    public static System.Drawing.Color FromHslText(int hue, string lightness, string saturation)
    {
        int saturationValue = 0;
        int lightnessValue = 0;
        if (int.TryParse(saturation, out saturationValue) && int.TryParse(lightness, out lightnessValue))
        {
            return FromHsl(hue, lightnessValue, saturationValue);
        }
        return System.Drawing.Color.Empty;
    }

    /// <summary>
    /// Piecewise ramp on the hue circle: rising from low to high over 0–41, flat at high until 126,
    /// falling back over 127–169, and low from 170 on. Hue is first wrapped by 255 once in either
    /// direction.
    /// </summary>
    private static int HueToComponent(int low, int high, int hue)
    {
        if (hue < 0)
        {
            hue += HueMax;
        }
        if (hue > HueMax)
        {
            hue -= HueMax;
        }
        if (hue < 42)
        {
            return low + (((high - low) * hue + 21) / 42);
        }
        if (hue < 127)
        {
            return high;
        }
        if (hue < TwoThirdsHue)
        {
            return low + ((high - low) * (TwoThirdsHue - hue) + 21) / 42;
        }
        return low;
    }

    public override string ToString()
    {
        return (hue.ToString() + ", " + lightness.ToString() + ", " + saturation.ToString());
    }

    /// <summary>
    /// A negative amount scales lightness down by that fraction, and a positive amount blends
    /// toward 255. For lightness 100, amount 0.5 gives 50+127.5, truncated to 177, while -0.5 gives
    /// 50. There is no clamping, so an amount outside -1 to 1 passes an out-of-range lightness to
    /// FromHsl.
    /// </summary>
    public System.Drawing.Color ChangeLightness(double amount)
    {
        double value;
        if (amount <= 0)
        {
            value = lightness * (1 + amount);
        }
        else
        {
            value = lightness * (1 - amount) + (255 - 255 * (1 - amount));
        }
        return FromHsl(hue, (int)value, saturation);
    }
}

/// <summary>
/// Static palette data and drawing colors shared by every picker. The color fields are public,
/// static and writable, so changing one affects all instances.
/// </summary>
internal class ColorPalette2
{
    /// <summary>
    /// Compares only the red, green and blue channels, ignoring alpha and the known-color or name
    /// state that Color's == also checks.
    /// </summary>
    public static bool SameRgb(System.Drawing.Color first, System.Drawing.Color second)
    {
        return first.R == second.R && first.G == second.G && first.B == second.B;
    }

    /// <summary>
    /// In this initializer each inner brace block is one column (the first index) with its seven
    /// rows, matching paletteColors[column, row]. Each call builds a new array, so every picker
    /// owns its own copy.
    /// </summary>
    public static System.Drawing.Color[,] BuildPalette()
    {
        System.Drawing.Color[,] palette = {
            {
                Rgb(255, 255, 255),
                Rgb(210, 210, 210),
                Rgb(186, 186, 186),
                Rgb(154, 154, 154),
                Rgb(130, 130, 130),
                Rgb(114, 114, 114),
                Rgb(178, 14, 18)
            },
            {
                Rgb(0, 0, 0),
                Rgb(114, 114, 114),
                Rgb(106, 106, 106),
                Rgb(78, 78, 78),
                Rgb(54, 54, 54),
                Rgb(30, 30, 30),
                Rgb(234, 22, 30)
            },
            {
                Rgb(246, 234, 210),
                Rgb(182, 174, 166),
                Rgb(154, 150, 142),
                Rgb(114, 110, 106),
                Rgb(78, 74, 70),
                Rgb(54, 50, 50),
                Rgb(254, 186, 10)
            },
            {
                Rgb(26, 62, 114),
                Rgb(194, 206, 218),
                Rgb(134, 154, 182),
                Rgb(78, 106, 150),
                Rgb(18, 46, 82),
                Rgb(10, 30, 54),
                Rgb(255, 255, 0)
            },
            {
                Rgb(82, 122, 174),
                Rgb(210, 222, 243),
                Rgb(166, 186, 214),
                Rgb(122, 154, 194),
                Rgb(58, 86, 126),
                Rgb(38, 54, 78),
                Rgb(150, 214, 66)
            },
            {
                Rgb(186, 70, 66),
                Rgb(238, 206, 206),
                Rgb(218, 158, 158),
                Rgb(202, 114, 110),
                Rgb(134, 50, 46),
                Rgb(86, 34, 30),
                Rgb(26, 170, 66)
            },
            {
                Rgb(150, 182, 86),
                Rgb(226, 238, 210),
                Rgb(202, 218, 170),
                Rgb(174, 198, 126),
                Rgb(106, 130, 62),
                Rgb(66, 82, 38),
                Rgb(2, 178, 238)
            },
            {
                Rgb(128, 102, 160),
                Rgb(223, 216, 231),
                Rgb(191, 178, 207),
                Rgb(159, 140, 183),
                Rgb(96, 76, 120),
                Rgb(64, 51, 80),
                Rgb(0, 114, 188)
            },
            {
                Rgb(75, 172, 198),
                Rgb(210, 234, 240),
                Rgb(165, 213, 226),
                Rgb(120, 192, 212),
                Rgb(56, 129, 148),
                Rgb(37, 86, 99),
                Rgb(47, 54, 153)
            },
            {
                Rgb(245, 157, 86),
                Rgb(252, 230, 212),
                Rgb(250, 206, 170),
                Rgb(247, 181, 128),
                Rgb(183, 117, 64),
                Rgb(122, 78, 43),
                Rgb(111, 49, 152)
            }};

        return palette;
    }

    /// <summary>
    /// The three-argument FromArgb gives full alpha.
    /// </summary>
    private static System.Drawing.Color Rgb(int red, int green, int blue)
    {
        return System.Drawing.Color.FromArgb(red, green, blue);
    }

    public static System.Drawing.Color noColorSelectedFill = System.Drawing.Color.FromArgb(255, 192, 111);
    public static System.Drawing.Color noColorSelectedBorder = System.Drawing.Color.FromArgb(255, 171, 63);
    public static System.Drawing.Color noColorHoverSelectedFill = System.Drawing.Color.FromArgb(254, 128, 62);
    public static System.Drawing.Color noColorHoverSelectedBorder = System.Drawing.Color.FromArgb(251, 140, 60);
    public static System.Drawing.Color noColorHoverFill = System.Drawing.Color.FromArgb(255, 238, 194);
    public static System.Drawing.Color noColorHoverBorder = System.Drawing.Color.FromArgb(241, 209, 77);
    /// <summary>
    /// Selection and hover share the first ring color and differ only in the second.
    /// </summary>
    public static System.Drawing.Color selectedOuterColor = System.Drawing.Color.FromArgb(255, 226, 148);
    public static System.Drawing.Color selectedInnerColor = System.Drawing.Color.FromArgb(239, 72, 16);
    public static System.Drawing.Color hoverOuterColor = System.Drawing.Color.FromArgb(255, 226, 148);
    public static System.Drawing.Color hoverInnerColor = System.Drawing.Color.FromArgb(242, 148, 54);
    public static System.Drawing.Color borderColor = System.Drawing.Color.FromArgb(226, 228, 231);
    public static System.Drawing.Color darkBlueColor = System.Drawing.Color.FromArgb(0, 0, 128);
    public static System.Drawing.Color backgroundColor = System.Drawing.Color.FromArgb(248, 248, 248);
    public static System.Drawing.Color buttonFillColor = System.Drawing.Color.FromArgb(240, 242, 245);
    public static System.Drawing.Color gradientStartColor = System.Drawing.Color.FromArgb(253, 236, 169);
    public static System.Drawing.Color gradientBorderColor = System.Drawing.Color.FromArgb(241, 202, 88);
}

/// <summary>
/// Lets the default combo box painting run, then draws a gray 1-pixel frame and a vertical line at
/// the drop-down arrow's left edge on top of it. Simple style is skipped because it has no
/// drop-down button.
/// </summary>
internal class BorderedComboBox : System.Windows.Forms.ComboBox
{
    private const int WM_PAINT = 0xf;
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        base.WndProc(ref m);
        if (m.Msg == WM_PAINT && DropDownStyle != System.Windows.Forms.ComboBoxStyle.Simple)
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(Handle))
            {
                int arrowWidth = System.Windows.Forms.SystemInformation.HorizontalScrollBarArrowWidth;

                graphics.DrawRectangle(System.Drawing.Pens.Gray, 0, 0, Width - 1, Height - 1);
                // The Popup flat style moves the separator line one pixel further left.
                var offset = FlatStyle == System.Windows.Forms.FlatStyle.Popup ? 1 : 0;

                graphics.DrawLine(System.Drawing.Pens.Gray, Width - arrowWidth - offset, 0, Width - arrowWidth - offset, Height);
            }
        }
    }
}
