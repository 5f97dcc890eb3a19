/*
 * Lets the user edit the border of a cell selection and reports the result back to the Format
 * Cells dialog. LoadSelection sets the border, the worksheet and the shape of the range, and
 * clears the edited flag. The button handlers then change the border in place and call Changed,
 * which marks the page as edited and repaints the preview. ApplyBorderFormat writes the border
 * into the style. The preview and the line style list are both drawn by BorderPainter2, and the
 * pen colour is converted through the workbook when a worksheet is loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using Color = GrapeCity.Spreadsheet.Color;
using MultilingualResourcesManager = FarPoint.MultilingualResourcesManager;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The Border page of the Format Cells dialog: a line style and colour are picked, and the
    /// presets (none, outline, inside) or the side buttons around the preview put that line on the
    /// edges of the selection's border. A side that already has the picked line is cleared by its
    /// button instead. Inside lines (horizontal, vertical) are offered only when the selection has
    /// more than one row or column and the dialog allows them.
    /// </summary>
    internal class BorderEditorControl2 : UserControl
    {
        /// <summary>
        /// The order here must match the list items, which InitializeComponent adds in this order,
        /// so that a list index maps straight to a style in SelectedLine and OnLineStyleDrawItem.
        /// </summary>
        private static readonly BorderLineStyle[] LineStyles =
        {
            BorderLineStyle.None, BorderLineStyle.Hair, BorderLineStyle.Dotted, BorderLineStyle.DashDotDot,
            BorderLineStyle.DashDot, BorderLineStyle.Dashed, BorderLineStyle.Thin, BorderLineStyle.MediumDashDotDot,
            BorderLineStyle.SlantedDashDot, BorderLineStyle.MediumDashDot, BorderLineStyle.MediumDashed,
            BorderLineStyle.Medium, BorderLineStyle.Thick, BorderLineStyle.Double
        };

        private readonly FormatCells owner;
        private Worksheet worksheet;
        /// <summary>
        /// Every button handler edits this border in place; LoadSelection replaces it as a whole.
        /// </summary>
        private Border current;
        /// <summary>
        /// Set by Changed and cleared only by LoadSelection; HasPendingEdits reports it.
        /// </summary>
        private bool edited;
        private bool multiRow;
        private bool multiColumn;
        private bool allowInside = true;
        /// <summary>
        /// Starts black, matching the black BackColor that InitializeComponent gives buttonColor.
        /// </summary>
        private Color lineColor = Color.FromArgb(0, 0, 0);

        private ListBox lineStyleList;
        private Button buttonColor;
        private Button buttonNone;
        private Button buttonOutline;
        private Button buttonInside;
        private Button buttonTop;
        private Button buttonMiddle;
        private Button buttonBottom;
        private Button buttonLeft;
        private Button buttonCenter;
        private Button buttonRight;
        private Button buttonDiagonalUp;
        private Button buttonDiagonalDown;
        private Panel panelPreview;

        public BorderEditorControl2(FormatCells owner)
        {
            this.owner = owner;
            InitializeComponent();
            // Thin is preselected; it sits at index 6 of LineStyles.
            lineStyleList.SelectedIndex = Array.IndexOf(LineStyles, BorderLineStyle.Thin);
        }

        /// <summary>
        /// The border the page shows and edits.
        /// </summary>
        internal Border CurrentBorder
        {
            get { return current; }
        }

        /// <summary>
        /// Starts the page on the common border of the selection.
        /// </summary>
        internal void LoadSelection(Worksheet worksheet, IRange range, Border border, bool allowInside)
        {
            this.worksheet = worksheet;
            this.current = border;
            this.allowInside = allowInside;
            // A null range leaves both flags false, which turns off the inside lines. A 3-row,
            // 1-column range sets only multiRow, so only the horizontal inside line is offered.
            this.multiRow = range != null && range.RowCount > 1;
            this.multiColumn = range != null && range.ColumnCount > 1;
            this.edited = false;
            UpdateButtons();
            panelPreview.Invalidate();
        }

        internal bool HasPendingEdits()
        {
            return edited;
        }

        /// <summary>
        /// Puts the edited border into the style applied to the range.
        /// </summary>
        internal bool ApplyBorderFormat(Worksheet worksheet, IRange range, ref StyleFormat style)
        {
            // The border is handed over as it stands; the result is always true.
            style.Border = current;
            return true;
        }

        internal void AttachHandlers()
        {
            // Detaching first keeps a repeated AttachHandlers call from subscribing each handler
            // twice. Removing a handler that was never added does nothing.
            DetachHandlers();
            buttonNone.Click += OnNoneClick;
            buttonOutline.Click += OnOutlineClick;
            buttonInside.Click += OnInsideClick;
            buttonTop.Click += OnSideClick;
            buttonMiddle.Click += OnSideClick;
            buttonBottom.Click += OnSideClick;
            buttonLeft.Click += OnSideClick;
            buttonCenter.Click += OnSideClick;
            buttonRight.Click += OnSideClick;
            buttonDiagonalUp.Click += OnSideClick;
            buttonDiagonalDown.Click += OnSideClick;
            buttonColor.Click += OnColorClick;
        }

        internal void DetachHandlers()
        {
            buttonNone.Click -= OnNoneClick;
            buttonOutline.Click -= OnOutlineClick;
            buttonInside.Click -= OnInsideClick;
            buttonTop.Click -= OnSideClick;
            buttonMiddle.Click -= OnSideClick;
            buttonBottom.Click -= OnSideClick;
            buttonLeft.Click -= OnSideClick;
            buttonCenter.Click -= OnSideClick;
            buttonRight.Click -= OnSideClick;
            buttonDiagonalUp.Click -= OnSideClick;
            buttonDiagonalDown.Click -= OnSideClick;
            buttonColor.Click -= OnColorClick;
        }

        private BorderLine SelectedLine
        {
            get
            {
                int index = lineStyleList.SelectedIndex;
                // With no selection the line falls back to Thin. None gives BorderLine.NoLine
                // rather than a line with style None.
                BorderLineStyle style = index < 0 ? BorderLineStyle.Thin : LineStyles[index];
                return style == BorderLineStyle.None ? BorderLine.NoLine : new BorderLine(style, lineColor);
            }
        }

        private void OnNoneClick(object sender, EventArgs e)
        {
            // Replaces the whole border, so inside lines and diagonals are cleared too.
            current = Border.NoBorder;
            Changed();
        }

        private void OnOutlineClick(object sender, EventArgs e)
        {
            BorderLine line = SelectedLine;
            current.Left = line;
            current.Top = line;
            current.Right = line;
            current.Bottom = line;
            Changed();
        }

        private void OnInsideClick(object sender, EventArgs e)
        {
            BorderLine line = SelectedLine;
            // Only the directions the selection has are set: a one-row, multi-column range gets
            // only Vertical.
            if (multiRow)
                current.Horizontal = line;
            if (multiColumn)
                current.Vertical = line;
            Changed();
        }

        /// <summary>
        /// A side button puts the picked line on its edge, or clears the edge when it already has
        /// that line.
        /// </summary>
        private void OnSideClick(object sender, EventArgs e)
        {
            BorderLine line = SelectedLine;
            // Buttons are matched by reference. Any other sender changes nothing but still marks
            // the page edited.
            if (sender == buttonTop)
                current.Top = Toggle(current.Top, line);
            else if (sender == buttonMiddle)
                current.Horizontal = Toggle(current.Horizontal, line);
            else if (sender == buttonBottom)
                current.Bottom = Toggle(current.Bottom, line);
            else if (sender == buttonLeft)
                current.Left = Toggle(current.Left, line);
            else if (sender == buttonCenter)
                current.Vertical = Toggle(current.Vertical, line);
            else if (sender == buttonRight)
                current.Right = Toggle(current.Right, line);
            else if (sender == buttonDiagonalUp)
            {
                // Both diagonals share the one Diagonal line. A click turns a diagonal off only
                // when it is shown with exactly the picked line, and it then leaves Diagonal as it
                // is for the other direction. Turning a diagonal on replaces the line for both
                // directions.
                bool off = current.DiagonalUp && current.Diagonal == line;
                current.DiagonalUp = !off;
                if (!off)
                    current.Diagonal = line;
            }
            else if (sender == buttonDiagonalDown)
            {
                bool off = current.DiagonalDown && current.Diagonal == line;
                current.DiagonalDown = !off;
                if (!off)
                    current.Diagonal = line;
            }
            Changed();
        }

        private static BorderLine Toggle(BorderLine side, BorderLine line)
        {
            // With Top set to thin black, picking thin black clears Top, while picking Medium sets
            // Top to Medium.
            return side == line ? BorderLine.NoLine : line;
        }

        private void OnColorClick(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = ToGdi(lineColor);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    System.Drawing.Color picked = dialog.Color;
                    // Alpha is carried over. Only lines picked after this use the new colour;
                    // sides already set keep theirs. The list is invalidated so its sample lines
                    // redraw in the new colour.
                    lineColor = Color.FromArgb(picked.A, picked.R, picked.G, picked.B);
                    buttonColor.BackColor = picked;
                    lineStyleList.Invalidate();
                }
            }
        }

        private void Changed()
        {
            edited = true;
            panelPreview.Invalidate();
        }

        private void UpdateButtons()
        {
            // Inside lines need allowInside and more than one row or column. Middle also needs
            // several rows, and Center several columns; the outer side buttons stay enabled.
            bool inside = allowInside && (multiRow || multiColumn);
            buttonInside.Enabled = inside;
            buttonMiddle.Enabled = inside && multiRow;
            buttonCenter.Enabled = inside && multiColumn;
        }

        private System.Drawing.Color ToGdi(Color color)
        {
            return GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(color, worksheet != null ? worksheet.Workbook : null);
        }

        /// <summary>
        /// The preview: sample text cells with the edited border around them, the inside lines
        /// between them and the diagonals across.
        /// </summary>
        private void OnPreviewPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle area = panelPreview.ClientRectangle;
            // Leaves a 12-pixel margin inside the panel for the sample cells.
            area.Inflate(-12, -12);
            g.FillRectangle(SystemBrushes.Window, panelPreview.ClientRectangle);
            IWorkbook workbook = worksheet != null ? worksheet.Workbook : null;
            // Only the four outer sides are copied, so the inside lines and diagonals are not
            // drawn along the outer edge.
            Border outline = new Border { Left = current.Left, Top = current.Top, Right = current.Right, Bottom = current.Bottom };
            BorderPainter2.Instance.DrawBorder(g, workbook, area, outline);
            int midX = area.X + area.Width / 2;
            int midY = area.Y + area.Height / 2;
            // Each inside line is drawn as the top or left edge of the lower or right half of the
            // area. With area.Y 12 and height 126, midY is 75 and the lower rectangle is 63 high.
            if (multiRow && current.Horizontal.HasSetting())
                BorderPainter2.Instance.DrawBorder(g, workbook, new Rectangle(area.X, midY, area.Width, area.Height - (midY - area.Y)), new Border { Top = current.Horizontal });
            if (multiColumn && current.Vertical.HasSetting())
                BorderPainter2.Instance.DrawBorder(g, workbook, new Rectangle(midX, area.Y, area.Width - (midX - area.X), area.Height), new Border { Left = current.Vertical });
            // Diagonals are drawn with a solid one-pixel pen whatever their style; an empty colour
            // falls back to black.
            if ((current.DiagonalUp || current.DiagonalDown) && current.Diagonal.HasSetting() && current.Diagonal.Style != BorderLineStyle.None)
            {
                using (Pen pen = new Pen(ToGdi(current.Diagonal.Color.IsEmpty() ? Color.FromArgb(0, 0, 0) : current.Diagonal.Color)))
                {
                    if (current.DiagonalDown)
                        g.DrawLine(pen, area.Left, area.Top, area.Right - 1, area.Bottom - 1);
                    if (current.DiagonalUp)
                        g.DrawLine(pen, area.Left, area.Bottom - 1, area.Right - 1, area.Top);
                }
            }
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString("Text", Font, SystemBrushes.GrayText, area, format);
            }
        }

        /// <summary>
        /// Each line style is drawn as a sample line across its item; None shows its name.
        /// </summary>
        private void OnLineStyleDrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // An index below zero gets only the background.
            if (e.Index < 0)
                return;
            BorderLineStyle style = LineStyles[e.Index];
            if (style == BorderLineStyle.None)
            {
                TextRenderer.DrawText(e.Graphics, "None", e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
            else
            {
                // A band from one pixel above the middle with 6-pixel side margins; only its Top
                // side is drawn, so the style shows as one line across the item.
                Rectangle line = new Rectangle(e.Bounds.X + 6, e.Bounds.Y + e.Bounds.Height / 2 - 1, e.Bounds.Width - 12, e.Bounds.Height / 2);
                BorderPainter2.Instance.DrawBorder(e.Graphics, worksheet != null ? worksheet.Workbook : null, line, new Border { Top = new BorderLine(style, lineColor) });
            }
            e.DrawFocusRectangle();
        }

        private static Button CreateButton(string text, Point location, Size size)
        {
            return new Button { Text = text, Location = location, Size = size, UseVisualStyleBackColor = true };
        }

        /// <summary>
        /// Labels take localized text from the FormatCells resources under their keys. The line
        /// style items are added in LineStyles order, and the list is owner-drawn at a fixed item
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
            this.SuspendLayout();
            Label labelPresets = new Label { Text = "Presets", Location = new Point(12, 8), AutoSize = true };
            resources.ApplyResources(labelPresets, "lblPresets");
            buttonNone = CreateButton("&None", new Point(40, 28), new Size(64, 40));
            buttonOutline = CreateButton("&Outline", new Point(120, 28), new Size(64, 40));
            buttonInside = CreateButton("&Inside", new Point(200, 28), new Size(64, 40));
            Label labelBorder = new Label { Text = "Border", Location = new Point(12, 80), AutoSize = true };
            resources.ApplyResources(labelBorder, "lblBorder");
            Size side = new Size(32, 28);
            buttonTop = CreateButton("T", new Point(12, 104), side);
            buttonMiddle = CreateButton("H", new Point(12, 158), side);
            buttonBottom = CreateButton("B", new Point(12, 212), side);
            buttonDiagonalUp = CreateButton("/", new Point(12, 262), side);
            buttonLeft = CreateButton("L", new Point(60, 262), side);
            buttonCenter = CreateButton("V", new Point(138, 262), side);
            buttonRight = CreateButton("R", new Point(216, 262), side);
            buttonDiagonalDown = CreateButton("\\", new Point(264, 262), side);
            panelPreview = new Panel { Location = new Point(52, 100), Size = new Size(232, 150), BorderStyle = BorderStyle.FixedSingle };
            panelPreview.Paint += OnPreviewPaint;

            Label labelLine = new Label { Text = "Line", Location = new Point(320, 8), AutoSize = true };
            resources.ApplyResources(labelLine, "lblLine");
            Label labelStyle = new Label { Text = "&Style:", Location = new Point(320, 28), AutoSize = true };
            resources.ApplyResources(labelStyle, "lblStyle");
            lineStyleList = new ListBox { Location = new Point(320, 48), Size = new Size(180, 200), DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 14, IntegralHeight = false };
            foreach (BorderLineStyle style in LineStyles)
                lineStyleList.Items.Add(style);
            lineStyleList.DrawItem += OnLineStyleDrawItem;
            Label labelColor = new Label { Text = "&Color:", Location = new Point(320, 258), AutoSize = true };
            resources.ApplyResources(labelColor, "lblColor");
            buttonColor = CreateButton(string.Empty, new Point(320, 278), new Size(180, 24));
            buttonColor.BackColor = System.Drawing.Color.Black;

            this.Controls.AddRange(new Control[] { labelPresets, buttonNone, buttonOutline, buttonInside, labelBorder, buttonTop, buttonMiddle, buttonBottom, buttonDiagonalUp, buttonLeft, buttonCenter, buttonRight, buttonDiagonalDown, panelPreview, labelLine, labelStyle, lineStyleList, labelColor, buttonColor });
            this.Name = "BorderEditorControl2";
            this.Size = new Size(524, 376);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
