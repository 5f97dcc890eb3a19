/*
 * A custom-painted picker for spreadsheet colours. It shows a strip at the top (an
 * automatic/no-colour button, or a plain header), a row of ten theme colours with five tint rows
 * beneath, a row of named standard colours, an optional row of up to ten recent colours, and a
 * button that opens the system colour dialog. ComputeLayout turns DPI-scaled sizes into row
 * offsets, and LayoutCells turns those into the cellBounds grid and sectionBounds strips that
 * OnPaint draws and HitTest reads, so layout has to run before painting or hit testing. Mouse
 * moves go through HitTest to set the hover cell and button hover flags. Clicks, Enter/Space and
 * the colour dialog end in the SelectedColor setter, which places the colour in the grid, records
 * unmatched colours as recent, and raises ColorChanged. Palette entries are spreadsheet colours
 * resolved to drawing colours through the workbook given to SetWorkbook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.DPISupporting;

/// <summary>
/// Grid cells are addressed as [column, row]: row 0 is the theme row, rows 1 to 5 are tints, row 6
/// is the standard colours and row 7 is the recent colours.
/// </summary>
internal class ColorPickerControl : Control
{
    /// <summary>
    /// The setter stores the value, places it in the grid or recent row through UpdateSelection,
    /// then raises ColorChanged and repaints. Assigning the same colour again repeats all three
    /// steps, so listeners are notified again and a recent colour is moved back to the front.
    /// </summary>
    public GrapeCity.Spreadsheet.Color SelectedColor
    {
        get { return selectedColor; }
        set
        {
            selectedColor = value;
            UpdateSelection(value);
            OnColorChanged(EventArgs.Empty);
        }
    }
    /// <summary>
    /// Resets only the persistent selection marker and the automatic button's selected state;
    /// hoverCell is left alone, and nothing is invalidated, so the change shows at the next paint.
    /// </summary>
    public void ClearHoverSelection()
    {
        selectedCell = new Point(-1, -1);
        automaticSelected = false;
    }
    /// <summary>
    /// Raised from OnColorChanged after UpdateSelection has run, so handlers that read
    /// SelectedColor or repaint see the new selection state.
    /// </summary>
    [Category("Behavior")]
    [Description("Occurs when the value of the Color property changes.")]
    public event EventHandler ColorChanged;

    /// <summary>
    /// These are the unscaled pixel values. ComputeLayout overwrites every one of them from
    /// DPIUtils.ScaleFactor, and the row tops given here equal what it derives at a factor of 1.
    /// </summary>
    int cellSize=13,
         cellSpacing=5,
         controlWidth=185,
         baseHeight=180,
         lineWidth=1,
         themeRowTop=30,
         tintRowsTop=47,
         standardRowTop=138,
         recentRowTop=181;
    internal int buttonHeight = 22;
    internal int padding = 2;
    Size cellBoxSize = new Size(13,13);
	float scaleFactor = 1;
    /// <summary>
    /// Most recent first; UpdateSelection inserts at index 0 and trims the list to ColumnCount
    /// entries, one per cell of row 7.
    /// </summary>
    List<GrapeCity.Spreadsheet.Color> recentColors = new List<GrapeCity.Spreadsheet.Color>();
    /// <summary>
    /// Eight rows per column: the seven palette rows plus the recent row at index PaletteRowCount.
    /// </summary>
    Rectangle[,] cellBounds = new Rectangle[ColorPickerControl.ColumnCount, ColorPickerControl.PaletteRowCount + 1];
    /// <summary>
    /// Index 0 is the top strip, 1 the standard-colours header, 2 the more-colours button area and
    /// 3 the recent-colours header.
    /// </summary>
    Rectangle[] sectionBounds = new Rectangle[4];
    System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
    public static readonly int MinimumWidth = 120, MaximumWidth = 146;
    private string moreColorsText;
    private string recentColorsText;
    private string standardColorsText;
    private string themeColorsText;
    private string automaticText;
    private Button moreColorsButton;
    /// <summary>
    /// (-1, -1) means no cell; DrawSelection and the click and key handlers test for -1 before
    /// indexing cellBounds or the palette.
    /// </summary>
    private Point selectedCell = new Point(-1, -1);
    private Point hoverCell = new Point(-1, -1);

    const int ColumnCount = 10;
    const int PaletteRowCount = 7;

    /// <summary>
    /// Zero while the recent list is empty, so the control is that much shorter until the first
    /// custom colour is recorded.
    /// </summary>
    int recentRowHeight;

    /// <summary>
    /// The hover flags are written through ref parameters by HitTest, and moreColorsClicked is set
    /// by a click inside sectionBounds[2] and cleared once the dialog closes.
    /// </summary>
    bool moreColorsClicked;
    bool moreColorsHover;
    bool automaticHover;
    bool automaticSelected;
    bool recentColorsEnabled;
    bool isAutomatic;
    bool automaticButtonEnabled;

    /// <summary>
    /// Total control height; SetBoundsCore enforces it, whatever height a caller asks for.
    /// </summary>
    int TotalHeight => baseHeight + this.recentRowHeight;

    /// <summary>
    /// Keyed by column 0 to 9, each holding PaletteRowCount colours; rebuilt from scratch by
    /// BuildPalette.
    /// </summary>
    Dictionary<int, GrapeCity.Spreadsheet.Color[]> paletteColors = new Dictionary<int, GrapeCity.Spreadsheet.Color[]>();
    GrapeCity.Spreadsheet.Workbook workbook;
    GrapeCity.Spreadsheet.Color selectedColor = GrapeCity.Spreadsheet.Color.Empty;

    /// <summary>
    /// Setting Size goes through SetBoundsCore, which replaces the requested width and height with
    /// controlWidth and TotalHeight. The real effect of this call is the layout recompute that
    /// follows.
    /// </summary>
    internal void ApplySize(Size size)
    {
        this.Size = size;
        ComputeLayout();
    }

    /// <summary>
    /// Worked example at a scale of 1: cellSize 13, padding 2 and buttonHeight 22 give themeRowTop
    /// 30, tintRowsTop 47, standardRowTop 47+65+22+4 = 138 and recentRowTop 138+13+22+8 = 181. The
    /// five tint rows stack with no gap, and a header strip of buttonHeight sits between each
    /// block.
    /// </summary>
    internal void ComputeLayout()
    {
        scaleFactor = DPIUtils.ScaleFactor;
        cellSize = (int)(scaleFactor * 13);
        buttonHeight = (int)(scaleFactor * 22);
        cellSpacing = (int)(scaleFactor * 5);
        controlWidth = (int)(scaleFactor * 185);
        baseHeight = (int)(scaleFactor * 180);
        padding = (int)(scaleFactor * 2);
        lineWidth = (int)(scaleFactor * 1);
        // At a scale of 1 this is 22+13+8 = 43 pixels, enough for the recent header strip and one
        // row of cells.
        recentRowHeight = RecentColorCount > 0 ? buttonHeight + cellSize + 4 * padding : 0;
        themeRowTop = 2 * cellSize + 2 * padding;
        tintRowsTop = themeRowTop + cellSize + 2 * padding;
        standardRowTop = tintRowsTop + 5 * cellSize + buttonHeight + 2 * padding;
        recentRowTop = standardRowTop + cellSize + buttonHeight + 4 * padding;
        cellBoxSize = new Size(cellSize, cellSize);
        // Changing the size runs SetBoundsCore and then OnResize, which lays out the cells.
        // InitLayout lays them out again from the values set above.
        base.Size = new Size(controlWidth, TotalHeight);
        InitLayout();
    }

    /// <summary>
    /// Recomputes every derived pixel value whenever the form rescales the control for DPI.
    /// </summary>
    protected override void ScaleControl(SizeF scalingFactor, BoundsSpecified specified)
    {
        base.ScaleControl(scalingFactor, specified);
        ComputeLayout();
    }

    int RecentColorCount => recentColors.Count;

    /// <summary>
    /// All three features are on by default.
    /// </summary>
    public ColorPickerControl() : base()
    {
        InitializeStyles();
        isAutomatic = true;
        recentColorsEnabled = true;
        automaticButtonEnabled = true;
        // The button has to exist before LoadStrings sets its text and before ComputeLayout, whose
        // LayoutCells call sizes and positions it.
        CreateMoreColorsButton();
        LoadStrings(isAutomatic);
        BuildPalette();
        ComputeLayout();
    }

    public ColorPickerControl(bool enableAutomatic=true, bool enableCustomColor=true, bool enableRecentColor=true)
    {
        InitializeStyles();
        isAutomatic = enableAutomatic;
        recentColorsEnabled = enableCustomColor;
        automaticButtonEnabled = enableRecentColor;
        CreateMoreColorsButton();
        LoadStrings(enableAutomatic);
        BuildPalette();
        ComputeLayout();
    }

    /// <summary>
    /// UseMnemonic makes an ampersand in the resource text mark an access key. The button is a
    /// child that LayoutCells places over sectionBounds[2], and it is painted by
    /// OnMoreColorsButtonPaint rather than by the system.
    /// </summary>
    void CreateMoreColorsButton()
    {
        moreColorsButton = new Button();
        moreColorsButton.UseMnemonic = true;
        this.Controls.Add(moreColorsButton);
        moreColorsButton.MouseEnter += new EventHandler(this.OnMoreColorsButtonMouseEnter);
        moreColorsButton.MouseLeave += new EventHandler(this.OnMoreColorsButtonMouseLeave);
        moreColorsButton.Paint += new PaintEventHandler(this.OnMoreColorsButtonPaint);
        moreColorsButton.Click += new EventHandler(this.OnMoreColorsButtonClick);
    }

    /// <summary>
    /// Converts the dialog's ARGB result to a spreadsheet colour; cancelling, or finding no owner
    /// form, leaves the selection untouched.
    /// </summary>
    void OnMoreColorsButtonClick(object sender, EventArgs e)
    {
        System.Drawing.Color color = System.Drawing.Color.Empty;
        if(ShowColorDialog(out color))
        {
            GrapeCity.Spreadsheet.Color newColor = GrapeCity.Spreadsheet.Color.FromArgb(color.ToArgb());
            SelectedColor = newColor;
        }
    }

    /// <summary>
    /// Entering the button clears automaticHover so that only one button shows a hover state.
    /// </summary>
    void OnMoreColorsButtonMouseEnter(object sender, EventArgs e)
    {
        moreColorsHover = true;
        automaticHover = false;
        moreColorsButton.Invalidate();
    }

    void OnMoreColorsButtonMouseLeave(object sender, EventArgs e)
    {
        moreColorsHover = false;
        moreColorsButton.Invalidate();
    }

    /// <summary>
    /// Custom paint for the child button: a window-colour fill, then a gradient fill and frame
    /// while it is hovered or flagged as clicked, then the icon, a divider line and the
    /// mnemonic-aware text. All GDI objects created here are disposed before returning.
    /// </summary>
    void OnMoreColorsButtonPaint(object sender, PaintEventArgs e)
    {
        SolidBrush brush = new SolidBrush(System.Drawing.SystemColors.Window);
        e.Graphics.FillRectangle(brush, e.ClipRectangle);
        brush.Dispose();
        // Width and height are reduced by one so the right and bottom frame lines fall inside the
        // clip area.
        Rectangle rect = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1);
        System.Drawing.Icon icon = DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.Office2010ColorPicker).Assembly, "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico", rect.Width);
        System.Drawing.Brush backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, ColorPalette2.gradientStartColor, System.Drawing.Color.White, 0, false);
        System.Drawing.Pen backgroundPen = new System.Drawing.Pen(ColorPalette2.gradientBorderColor, lineWidth);
        System.Drawing.Pen border2Pen = new System.Drawing.Pen(ColorPalette2.borderColor, lineWidth);

        Graphics g = e.Graphics;

        if (moreColorsHover)
        {
            g.FillRectangle(backgroundBrush, rect);
            g.DrawRectangle(backgroundPen, rect);
        }
        else if (moreColorsClicked)
        {
            g.FillRectangle(backgroundBrush, rect);
            g.DrawRectangle(backgroundPen, rect);
        }

        // The icon occupies a square of buttonHeight minus two paddings, and the divider line is
        // drawn just to its right, at buttonHeight plus two paddings from the left edge.
        System.Drawing.Rectangle rcIcon = new System.Drawing.Rectangle(rect.X + padding, rect.Y + padding, buttonHeight - 2 * padding, buttonHeight - 2 * padding);
        System.Drawing.Rectangle rcText = new System.Drawing.Rectangle(rcIcon.X + rcIcon.Width + 4*padding, rcIcon.Y + padding + lineWidth, rect.Width, buttonHeight - 2 * padding);
        g.DrawIcon(icon, rcIcon);
        g.DrawLine(border2Pen, new System.Drawing.Point(rect.X + buttonHeight + 2 * padding, rect.Y + padding), new System.Drawing.Point(rect.X + buttonHeight + 2 * padding, rect.Y + buttonHeight - padding));

        // HotkeyPrefix.Show draws the ampersand-marked character underlined instead of printing
        // the ampersand, matching UseMnemonic on the button.
        StringFormat format = new StringFormat();
        format.HotkeyPrefix = HotkeyPrefix.Show;

        g.DrawString(moreColorsText, this.Font, System.Drawing.Brushes.Black, rcText, format);
        format.Dispose();
        icon.Dispose();
        backgroundBrush.Dispose();
        backgroundPen.Dispose();
        border2Pen.Dispose();
    }

    /// <summary>
    /// UserPaint with AllPaintingInWmPaint and double buffering lets OnPaintBackground and OnPaint
    /// draw the whole surface without flicker, and ResizeRedraw repaints on every size change.
    /// </summary>
    void InitializeStyles()
    {
        this.SetStyle(
            ControlStyles.UserPaint |
            ControlStyles.ResizeRedraw |
            ControlStyles.AllPaintingInWmPaint |
            ControlStyles.OptimizedDoubleBuffer 
            ,true);
    }

    /// <summary>
    /// The workbook is used to turn theme-based palette entries into drawing colours in OnPaint and
    /// when seeding the colour dialog. The palette is rebuilt and the control invalidated so the
    /// cells are redrawn with it.
    /// </summary>
    internal void SetWorkbook(GrapeCity.Spreadsheet.Workbook workbook)
    {
        this.workbook = workbook;
        BuildPalette();
    }

    /// <summary>
    /// Strings come from the resources of the FormatCells type. The top button reads as automatic
    /// or as no colour depending on the flag passed in.
    /// </summary>
    void LoadStrings(bool enableAutomatic)
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FarPoint.Win.Spread.FormatCells));
        moreColorsButton.Text = moreColorsText = resources.GetString("ColorPickerControl.MoreColor");
        recentColorsText = resources.GetString("ColorPickerControl.RecentColor");
        standardColorsText = resources.GetString("ColorPickerControl.StandardColor");
        themeColorsText = resources.GetString("ColorPickerControl.ThemeColor");
        automaticText = enableAutomatic ? resources.GetString("ColorPickerControl.Automatic") : resources.GetString("ColorPickerControl.NoColor");
    }

    /// <summary>
    /// Builds ten columns of seven colours. Rows 0 to 5 of column i are theme colour i with the
    /// tints at tints[i][0..5], where index 0 is tint 0, the plain theme colour shown in the top
    /// row. Row 6 is then replaced by a named colour per column.
    /// </summary>
    void BuildPalette()
    {
        paletteColors = new Dictionary<int, GrapeCity.Spreadsheet.Color[]>();
        Dictionary<int, double[]> tints = new Dictionary<int, double[]>() {
        { 0, new double [] { 0, -0.0499893185216834, -0.14996795556505021, -0.249946592608417, -0.3499862666707358, -0.499984740745262 } },
        { 1 ,new double [] {  0, 0.499984740745262, 0.3499862666707358, 0.249977111117893, 0.1499984740745262, 0.0499893185216834 } },
        { 2 ,new double [] {  0, -0.0999786370433668, -0.249977111117893, -0.499984740745262, -0.749992370372631, -0.8999908444471572 } },
        { 3 ,new double [] {  0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 } },
        { 4 ,new double [] {  0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 } },
        { 5 ,new double [] {  0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 } },
        { 6 ,new double [] {  0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 } },
        { 7 ,new double [] {  0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 } },
        { 8 ,new double [] {  0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 } },
        { 9 ,new double [] {  0, 0.7999816888943144, 0.5999938962981048, 0.3999755851924192, -0.249977111117893, -0.499984740745262 } }
        };

        for (int i = 0; i < ColumnCount; i++)
        {
            GrapeCity.Spreadsheet.Color[] colorArr = new GrapeCity.Spreadsheet.Color[PaletteRowCount];

            // Stops at PaletteRowCount - 1, leaving index 6 to be filled by the named colours
            // below.
            for (int j = 0; j < PaletteRowCount-1; j++)
            {
                colorArr[j] = GrapeCity.Spreadsheet.Color.FromThemeColor((GrapeCity.Core.ThemeColors)i, tints[i][j]);
            }

            paletteColors.Add(i, colorArr);
        }

        // These named colours are created with tint 0, which is what UpdateSelection compares
        // against when matching a known colour.
        paletteColors[0][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.DarkRed, 0);
        paletteColors[1][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Red, 0);
        paletteColors[2][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Orange, 0);
        paletteColors[3][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Yellow, 0);
        paletteColors[4][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.LightGreen, 0);
        paletteColors[5][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Green, 0);
        paletteColors[6][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.LightBlue, 0);
        paletteColors[7][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Blue, 0);
        paletteColors[8][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.DarkBlue, 0);
        paletteColors[9][6] = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Purple, 0);
        // Invalidate(true) also repaints the child button.
        this.Invalidate(true);
    }

 
    /// <summary>
    /// Fills sectionBounds and cellBounds from the current client size and row offsets, and moves
    /// the more-colours button to sectionBounds[2]. It runs on every resize and from InitLayout.
    /// </summary>
    void LayoutCells()
    {
        Rectangle rect = this.ClientRectangle;

        sectionBounds[0] = new Rectangle(padding, padding, rect.Width - 2 * padding, buttonHeight);
        // The standard header sits directly below the last tint row: tintRowsTop plus five cell
        // heights, plus padding.
        sectionBounds[1] = new Rectangle(padding, tintRowsTop + 5 * cellSize + 2 * padding, rect.Width- padding, buttonHeight);
        // Anchored to the bottom of the client area, so the more-colours strip moves down when the
        // recent row appears and the control grows.
        sectionBounds[2] = new Rectangle(padding, rect.Height - buttonHeight - padding - lineWidth, rect.Width - cellSpacing, buttonHeight);
        moreColorsButton.Size = sectionBounds[2].Size;
        moreColorsButton.Location = sectionBounds[2].Location;
        sectionBounds[3] = new Rectangle(padding, standardRowTop + cellSize + 2 * padding, rect.Width -  cellSpacing, buttonHeight);

        for (int i = 0; i < ColumnCount; i++)
        {
            // Columns are cellSize + cellSpacing apart with a leading gap; at a scale of 1 column
            // 9 starts at 9*18+5 = 167 and ends at 180, inside the 185-pixel width.
            int x = i * (cellSize + cellSpacing) + cellSpacing;
            cellBounds[i, 0] = new Rectangle(x, themeRowTop, cellSize, cellSize);
            // Row 6, the standard colours, and row 7, the recent colours, each get their own
            // vertical offset; rows 1 to 5 are filled in below.
            cellBounds[i, 6] = new Rectangle(x, standardRowTop, cellSize, cellSize);
            cellBounds[i, 7] = new Rectangle(x, recentRowTop , cellSize, cellSize);
        }

        for (int row = 1; row < PaletteRowCount-1; row++)
        {
            // Tint rows touch vertically: at a scale of 1 row 1 starts at 47 and row 5 at 99.
            // OnPaint frames them as one tall block per column.
            int y = (row - 1) * cellSize + tintRowsTop;
            for (int col = 0; col < ColumnCount; col++)
            {
                int x = col * (cellSize+cellSpacing) + cellSpacing;
                System.Drawing.Point leftTopPoint = new System.Drawing.Point(x, y);
                cellBounds[col, row] = new Rectangle(leftTopPoint, cellBoxSize);
            }
        }
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        LayoutCells();
    }

    /// <summary>
    /// Raises ColorChanged, then repaints the control and its child button to show the new
    /// selection.
    /// </summary>
    void OnColorChanged(EventArgs e)
    {
        if (ColorChanged != null)
        {
            ColorChanged(this, e);
        }

        Invalidate(true);
    }

    [Category("Behavior")]
    [Description("Occurs when showing more color dialogs.")]
    public event EventHandler ShowingMoreColors;

    /// <summary>
    /// Walks up from Parent to the first drop-down menu or form. A drop-down menu is closed,
    /// together with its ContextMenuStrip if it has one. A form is closed only when it has no
    /// AcceptButton. The ShowingMoreColors event is raised afterwards.
    /// </summary>
    void OnShowingMoreColors(EventArgs e)
    {
        //hide other dropdownmenus
        Control par = Parent;
        do
        {
            if (par is ToolStripDropDownMenu)
            {
                ToolStripDropDownMenu temp = (ToolStripDropDownMenu)par;
                ContextMenuStrip cms = temp.ContextMenuStrip;
                temp.Close();
                if (cms != null)
                {
                    cms.Close();
                }
                break;
            }
            // A form with an AcceptButton stays open so the dialog can return to it.
            if (par is Form)
            {
                Form temp = (Form)par;
                if (temp.AcceptButton != null)
                    break;
                temp.Close();
                break;
            }
            par = par.Parent;

        } while (par != null);

        if (ShowingMoreColors != null)
            ShowingMoreColors(this, e);
    }

    /// <summary>
    /// Sets the selection markers for a colour. Auto or undefined colours select the top button. A
    /// theme or known colour is looked up in the palette grid. Anything else, or an unmatched
    /// colour, goes into the recent row when that row is enabled.
    /// </summary>
    void UpdateSelection(GrapeCity.Spreadsheet.Color color)
    {
        // Undefined colours, such as Color.Auto set from the top button, select that button and
        // clear the cell marker.
        if (color.IsNoDefinedColor())
        {
            automaticSelected = true;
            selectedCell = new Point(-1, -1);
            return;
        }
        bool match;
        GrapeCity.Spreadsheet.Color temp;
        GrapeCity.Spreadsheet.ColorType colorType = color.Type;
        for (int i = 0; i < ColumnCount; i++)
        {
            for (int j = 0; j < PaletteRowCount; j++)
            {
                temp = paletteColors[i][j];
                if (colorType == GrapeCity.Spreadsheet.ColorType.Theme)
                {
                    // Tints are compared after rounding to four decimals, so a stored tint of
                    // 0.3999755851924192 matches an incoming 0.39997 or 0.4, because both round to
                    // 0.4.
                    match = (color.ToThemeColors() == temp.ToThemeColors() && Math.Round(color.Tint, 4) == Math.Round(temp.Tint, 4));
                }
                else if (color.IsKnownColor())
                {
                    match = (color.ToKnownColor() == temp.ToKnownColor() && Math.Round(color.Tint, 4) == Math.Round(temp.Tint, 4));
                }
                else
                {
                    match = false;
                }
                if (match)
                {
                    selectedCell = new Point(i, j);
                    automaticSelected = false;
                    return;
                }
            }
        }
        //new color
        if (recentColorsEnabled)
        {
            // A colour already in the recent list is moved to the front rather than added twice,
            // and the marker goes to the first recent cell (0, 7).
            for (int i = 0; i < RecentColorCount; i++)
            {
                if (color.Equals(recentColors[i]))
                {
                    automaticSelected = false;
                    recentColors.Remove(recentColors[i]);
                    recentColors.Insert(0, color);
                    selectedCell.X = 0;
                    selectedCell.Y = 7;
                    return;
                }
            }
        }
        // The first recent colour grows the control by recentRowHeight and moves the more-colours
        // strip to the new bottom edge before the colour is inserted at the front.
        if (recentColorsEnabled)
        {
            if (RecentColorCount == 0)
            {
                recentRowHeight = buttonHeight + cellSize + 4 * padding;
                Height = TotalHeight;
                Rectangle rect = this.ClientRectangle;
                sectionBounds[2] = new Rectangle(padding, rect.Height - buttonHeight- lineWidth - padding, rect.Width - cellSpacing, buttonHeight);
            }
            recentColors.Insert(0, color);
            selectedCell.X = 0;
            selectedCell.Y = 7;
        }
        // Only one entry can be added per call, so removing the last one keeps the list at no more
        // than ten, one per column of the recent row.
        if (RecentColorCount > ColumnCount)
        {
            recentColors.RemoveAt(RecentColorCount - 1);
        }
    }

    /// <summary>
    /// HitTest writes moreColorsHover and automaticHover directly through the ref parameters; the
    /// control is then repainted so the hover highlight follows the mouse.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        hoverCell = HitTest(e.Location, ref this.moreColorsHover, ref this.automaticHover);
        this.Invalidate();
    }

    /// <summary>
    /// Returns the (column, row) of the cell under the point, or (-1, -1). The first flag is set
    /// true for the more-colours strip, the second for the top button, and both are cleared on a
    /// grid cell. A point in no area leaves both flags as they were.
    /// </summary>
    System.Drawing.Point HitTest(System.Drawing.Point location,ref bool exitCustom,ref bool exitRecentColor)
    {
        Point p = new Point(-1, -1);
        bool exitLoop = false;
        // The top strip counts as a button only when automaticButtonEnabled is set; otherwise it
        // is a plain header and falls through to the other tests.
        if (this.automaticButtonEnabled && this.sectionBounds[0].Contains(location))
        {
            exitCustom = false;
            exitRecentColor = true;
            return p;
        }
        else if (this.sectionBounds[2].Contains(location))
        {
            // A hit on the more-colours strip returns (-1, -1) so callers treat it as a button,
            // not a cell.
            exitCustom = true;
            exitRecentColor = false;
        }
        else
        {
            // Row index j runs up to PaletteRowCount inclusive, so the recent row is tested too.
            for (int i = 0; i < ColumnCount; i++)
            {
                for (int j = 0; j <= PaletteRowCount; j++)
                {
                    Rectangle temp = cellBounds[i, j];
                    // Widening each cell by cellSpacing assigns the gap to its right to that cell,
                    // so moving across the row never drops the hover between cells.
                    temp.Width += cellSpacing;
                    if (temp.Contains(location))
                    {
                        // Recent cells count only where a colour exists; an empty recent slot
                        // still clears both flags but returns no cell.
                        if ((j < PaletteRowCount) || (j == PaletteRowCount && i < RecentColorCount))
                        {
                            p.X = i;
                            p.Y = j;
                        }
                        exitCustom = false;
                        exitRecentColor = false;
                        exitLoop = true;
                        break;
                    }
                }
                if (exitLoop)
                    break;
            }
        }

        return p;
    }

    /// <summary>
    /// M or m opens the dialog through the button whatever the resource text is, and the key is
    /// reported as handled.
    /// </summary>
    protected override bool ProcessMnemonic(Char charCode)
    {
        if ('m' == charCode || 'M' == charCode)
        {
            moreColorsButton.PerformClick();
            return true;
        }
        return base.ProcessMnemonic(charCode);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyData == Keys.Escape)
            base.OnKeyDown(e);
        else if (e.KeyData == Keys.Enter || e.KeyData == Keys.Space)
        {
            // Only rows 0 to 6 can be chosen from the keyboard; a hovered recent cell has row 7
            // and is not applied. Focus then moves to Parent either way.
            if (paletteColors.ContainsKey(hoverCell.X) && (hoverCell.X > -1) && hoverCell.Y < PaletteRowCount && hoverCell.Y > -1)
                SelectedColor = paletteColors[hoverCell.X][hoverCell.Y];
            Parent.Focus();
        }
        base.OnKeyDown(e);
    }
    /// <summary>
    /// Resolves a click to one action: a palette or recent cell, the more-colours strip, or the top
    /// button.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);
        GrapeCity.Spreadsheet.Color color = GrapeCity.Spreadsheet.Color.Empty;
        // HitTest writes moreColorsClicked and automaticHit, which picks the branch below. A click
        // on no area leaves the automatic button as it was; picking a colour releases it.
        bool automaticHit = false;
        System.Drawing.Point p = HitTest(e.Location, ref this.moreColorsClicked, ref automaticHit);
        // For row 7, HitTest only returns a column below RecentColorCount, so recentColors[p.X] is
        // in range.
        if (p.X != -1 && p.Y != -1)
        {
            if (p.Y < PaletteRowCount)
            {
                color = paletteColors[p.X][p.Y];
            }
            else
            {
                color = recentColors[p.X];
            }
            automaticSelected = false;
            SelectedColor = color;
        }
        else if(moreColorsClicked)
        {
            System.Drawing.Color clr = System.Drawing.Color.Empty;
            if(ShowColorDialog(out clr))
            {
                color = GrapeCity.Spreadsheet.Color.FromArgb(clr.ToArgb());
                automaticSelected = false;
                SelectedColor = color;
            }
            // Cleared whether the dialog was accepted or not, so the strip's pressed look ends
            // with the dialog.
            moreColorsClicked = false;
        }
        else  if (automaticHit)
        {
            // Selecting Auto makes UpdateSelection set automaticSelected, so the top button is
            // drawn as selected.
            SelectedColor = GrapeCity.Spreadsheet.Color.Auto;
            selectedCell = new System.Drawing.Point(-1, -1);
        }

        Invalidate();
    }

    /// <summary>
    /// Base initialisation is followed by a fresh cell layout, so bounds exist before the first
    /// paint.
    /// </summary>
    protected override void InitLayout()
    {
        base.InitLayout();
        LayoutCells();

    }

    /// <summary>
    /// Leaving the control clears every hover state, so no highlight stays behind.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        hoverCell = new Point(-1, -1);
        moreColorsHover = false;
        automaticHover = false;

        Invalidate();
    }

    Control ownerControl;

    /// <summary>
    /// When set, the form of this control is used as the colour dialog's owner in place of the
    /// picker's own form.
    /// </summary>
    public Control OwnerControl { get=>ownerControl; set=>ownerControl = value; }

    /// <summary>
    /// Returns true with the picked colour only when an owner form was found and the user pressed
    /// OK. The dialog opens on the current selection, resolved through the workbook, and
    /// OnShowingMoreColors closes the enclosing menu or form first.
    /// </summary>
    bool ShowColorDialog(out System.Drawing.Color color)
    {
        color = System.Drawing.Color.Empty;
        colorDialog.Color = selectedColor.ToDrawingColor(workbook);
        Form frm;
        if(ownerControl != null)
        {
            frm = ownerControl.FindForm();
        }
        else
        {
            frm = FindForm();
        }
        // Inside a drop-down (a DropDownControl shows its list in a ToolStripDropDown, which has
        // no form), the dialog is parented to the form of the control that opened the drop-down, so
        // it is not owned by the transient drop-down.
        if (frm == null)
        {
            for (Control c = ownerControl ?? this; c != null; c = c.Parent)
            {
                ToolStripDropDown dropDown = c as ToolStripDropDown;
                if (dropDown != null)
                {
                    ContextMenuStrip menu = dropDown as ContextMenuStrip;
                    // The opener is the control that holds the drop-down's owner item, or for a
                    // context menu its SourceControl. When there is neither, the active form is
                    // used.
                    Control opener = dropDown.OwnerItem != null ? dropDown.OwnerItem.Owner : (menu != null ? menu.SourceControl : null);
                    frm = opener != null ? opener.FindForm() : Form.ActiveForm;
                    break;
                }
            }
        }
        if (frm != null)
        {
            OnShowingMoreColors(EventArgs.Empty);
            if (colorDialog.ShowDialog(frm) == DialogResult.OK)
            {
                color = colorDialog.Color;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Paints the whole clip area in the palette background colour; with UserPaint set, this
    /// replaces the default background fill.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        SolidBrush brush = new SolidBrush(ColorPalette2.backgroundColor);
        e.Graphics.FillRectangle(brush, e.ClipRectangle);
        brush.Dispose();
    }

    /// <summary>
    /// Draw order matters: fills and borders first, then DrawSelection so the highlight rings sit
    /// on top of the cell borders, then the outer border and the more-colours strip.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;

        //Automatic
        if (automaticButtonEnabled)
        {
            DrawAutomaticButton(g, sectionBounds[0], automaticText);
        }
        else
        {
            // With the automatic button disabled, the top strip is a theme-colours header.
            DrawHeader(g, sectionBounds[0], themeColorsText);
        }

        //Standard Color
        DrawHeader(g, sectionBounds[1], standardColorsText);

        //Paint color table
        for (int i = 0; i < ColumnCount; i++)
        {
            // Row 0 and row 6 are filled and framed per cell here. The loop below fills rows 1 to
            // 6 again, and tint rows get only the shared column frame.
            System.Drawing.Color c = paletteColors[i][0].ToDrawingColor(workbook);
            System.Drawing.Color c1 = paletteColors[i][6].ToDrawingColor(workbook);
            System.Drawing.SolidBrush brush1 = new System.Drawing.SolidBrush(c);
            System.Drawing.SolidBrush brush2 = new System.Drawing.SolidBrush(c1);
            g.FillRectangle(brush1, cellBounds[i, 0]);
            g.FillRectangle(brush2, cellBounds[i, PaletteRowCount - 1]);
            brush1.Dispose();
            brush2.Dispose();
            DrawCellBorder(g, cellBounds[i, 0]);
            DrawCellBorder(g, cellBounds[i, PaletteRowCount - 1]);
        }

        for (int j = 1; j < PaletteRowCount; j++)
        {
            for (int i = 0; i < ColumnCount; i++)
            {
                System.Drawing.Color c = paletteColors[i][j].ToDrawingColor(workbook);
                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(c);
                g.FillRectangle(brush, cellBounds[i, j]);
                brush.Dispose();
            }
        }

        // One frame per column spans all five tint rows, since those cells stack with no gap.
        int height = cellSize * 5;

        for (int x = 0; x < ColumnCount; x++)
        {
            int left = x * (cellSize + cellSpacing) + cellSpacing;
            Rectangle rect = new Rectangle(left, tintRowsTop, cellSize, height);
            DrawCellBorder(g, rect);
        }

        //recent Color
        if (recentColorsEnabled && RecentColorCount > 0)
        {
            // The recent header and cells appear only once a colour has been recorded, matching
            // the extra height added in UpdateSelection.
            DrawHeader(g, sectionBounds[3], recentColorsText);
            for (int i = 0; i < RecentColorCount; i++)
            {
                System.Drawing.Color c = recentColors[i].ToDrawingColor(this.workbook);
                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(c);
                g.FillRectangle(brush, cellBounds[i, PaletteRowCount]);
                brush.Dispose();
                DrawCellBorder(g, cellBounds[i, PaletteRowCount]);
            }
        }
        DrawSelection(g);
        DrawBorder(g);
        DrawMoreColorsButton(g, sectionBounds[2]);
    }

    /// <summary>
    /// Frames a cell with a pen of lineWidth in the palette border colour.
    /// </summary>
    void DrawCellBorder(System.Drawing.Graphics g,System.Drawing.Rectangle rect)
    {
        SolidBrush brush= new SolidBrush(ColorPalette2.borderColor);
        Pen p = new Pen(brush);
        p.Width = lineWidth;
        g.DrawRectangle(p, rect);
        brush.Dispose();
        p.Dispose();
    }

    /// <summary>
    /// The selected cell is drawn first and the hover cell second, so when both are the same cell
    /// the hover colours end on top.
    /// </summary>
    void DrawSelection(System.Drawing.Graphics g)
    {
        if (selectedCell.X != -1 && selectedCell.Y != -1)
        {
            DrawHighlight(g, cellBounds[selectedCell.X, selectedCell.Y], true);
        }
        if (hoverCell.X != -1 && hoverCell.Y != -1)
        {
            DrawHighlight(g, cellBounds[hoverCell.X, hoverCell.Y], false);
        }
    }

    void DrawHighlight(System.Drawing.Graphics g,System.Drawing.Rectangle rect,bool fill)
    {
        // Grows the cell outward by about one line width. With lineWidth 1, lineWidth/2 is 0, so
        // the box moves up-left by 1 and grows by 2 in width and 1 in height. With lineWidth 2 it
        // moves by 1 and grows by 2 both ways.
        rect = new Rectangle(rect.X + lineWidth/2 - lineWidth, rect.Y + lineWidth/2 - lineWidth, rect.Width + 2*(lineWidth - lineWidth/2), rect.Height + lineWidth);

        SolidBrush brush = fill ? new SolidBrush(ColorPalette2.selectedOuterColor) : new SolidBrush(ColorPalette2.hoverOuterColor);
        Pen pen = new Pen(brush, lineWidth);
        g.DrawRectangle(pen, rect);
        brush.Dispose();
        pen.Dispose();
        // The second ring is drawn one line width further out on every side, around the first.
        rect = new Rectangle(rect.X - lineWidth, rect.Y - lineWidth, rect.Width + 2*lineWidth, rect.Height + 2 * lineWidth);
        brush = fill ? new SolidBrush(ColorPalette2.selectedInnerColor) : new SolidBrush(ColorPalette2.hoverInnerColor);
        pen = new Pen(brush, lineWidth);
        g.DrawRectangle(pen, rect);
        brush.Dispose();
        pen.Dispose();
    }

    /// <summary>
    /// Fills the strip in the button colour and draws the text from its top-left corner.
    /// </summary>
    void DrawHeader(System.Drawing.Graphics g,System.Drawing.Rectangle rect,string text)
    {
        SolidBrush brush = new SolidBrush(ColorPalette2.buttonFillColor);
        g.FillRectangle(brush,rect);
        g.DrawString(text, this.Font, System.Drawing.Brushes.Black, rect);
        brush.Dispose();
    }

    void DrawAutomaticButton(System.Drawing.Graphics g, System.Drawing.Rectangle rect, string text)
    {
        DrawButton(g, rect, text, this.automaticHover, this.automaticSelected);
    }

    /// <summary>
    /// Four looks: hovered and selected, hovered only, selected only, and plain. The plain look has
    /// no fill and is only framed in the border colour. Text is centred both ways.
    /// </summary>
    internal void DrawButton(System.Drawing.Graphics g, System.Drawing.Rectangle rect, string text, bool isHover, bool isSelected)
    {
        System.Drawing.Brush brush = null;
        System.Drawing.Pen pen = null;

        if (isHover)
        {
            if (isSelected)
            {
                brush = new SolidBrush(ColorPalette2.noColorHoverSelectedFill);
                pen = new System.Drawing.Pen(ColorPalette2.noColorHoverSelectedBorder);
            }
            else
            {
                brush = new SolidBrush(ColorPalette2.noColorHoverFill);
                pen = new System.Drawing.Pen(ColorPalette2.noColorHoverBorder);
            }
        }
        else
        {
            if (isSelected)
            {
                brush = new SolidBrush(ColorPalette2.noColorSelectedFill);
                pen = new System.Drawing.Pen(ColorPalette2.noColorSelectedBorder);
            }
            else
            {
                pen = new System.Drawing.Pen(ColorPalette2.borderColor);
            }
        }
        if (brush != null)
        {
            g.FillRectangle(brush, rect);
            brush.Dispose();
        }
        pen.Width = lineWidth;
        // The frame is one line width narrower and shorter so its right and bottom edges fall
        // inside rect.
        System.Drawing.Rectangle rectFrame = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width - lineWidth, rect.Height - lineWidth);
        g.DrawRectangle(pen, rectFrame);
        pen.Dispose();

        System.Drawing.StringFormat format;
        format = new System.Drawing.StringFormat();
        format.Alignment = System.Drawing.StringAlignment.Center;
        format.LineAlignment = System.Drawing.StringAlignment.Center;
        g.DrawString(text, this.Font, System.Drawing.Brushes.Black,rect,format);
        format.Dispose();
    }

    /// <summary>
    /// Every size request is replaced by controlWidth and TotalHeight, so callers cannot set a size
    /// of their own. At a scale factor of exactly 1.25 with recent colours shown, 50 pixels are
    /// added to the height.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
        if(recentColorsEnabled && RecentColorCount > 0 && scaleFactor == 1.25)
        {
            base.SetBoundsCore(x, y, controlWidth, TotalHeight + 50, specified);
            return;
        }
        else
        {
            base.SetBoundsCore(x, y, controlWidth, TotalHeight, specified);
        }
    }

    /// <summary>
    /// Draws the same icon, divider and text as the child button's Paint handler, onto the
    /// control's own surface beneath that button.
    /// </summary>
    void DrawMoreColorsButton(System.Drawing.Graphics g,System.Drawing.Rectangle rect)
    {
        System.Drawing.Icon icon = DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.Office2010ColorPicker).Assembly, "FarPoint.Win.Spread.SpreadResources.ColorPallette.ico", rect.Width);
        System.Drawing.Brush backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, ColorPalette2.gradientStartColor, System.Drawing.Color.White, 0, false);
        System.Drawing.Pen backgroundPen = new System.Drawing.Pen(ColorPalette2.gradientBorderColor, lineWidth);
        System.Drawing.Pen border2Pen = new System.Drawing.Pen(ColorPalette2.borderColor, lineWidth);

        if(moreColorsHover)
        {
            g.FillRectangle(backgroundBrush, rect);
            g.DrawRectangle(backgroundPen, rect);
        }
        else if(moreColorsClicked)
        {
            g.FillRectangle(backgroundBrush, rect);
            g.DrawRectangle(backgroundPen, rect);
        }

        System.Drawing.Rectangle rcIcon = new System.Drawing.Rectangle(rect.X + padding, rect.Y + padding, buttonHeight - 2 * padding, buttonHeight - 2 * padding);
        System.Drawing.Rectangle rcText = new System.Drawing.Rectangle(rcIcon.X+rcIcon.Width + 4 * padding, rcIcon.Y + padding + lineWidth, rect.Width , buttonHeight - 2 * padding);
        g.DrawIcon(icon, rcIcon);
        g.DrawLine(border2Pen, new System.Drawing.Point(rect.X + buttonHeight + 2 * padding,rect.Y + padding)
            , new System.Drawing.Point(rect.X + buttonHeight + 2 * padding, rect.Y+buttonHeight - padding));

        g.DrawString(moreColorsText, this.Font, System.Drawing.Brushes.Black, (System.Drawing.RectangleF)rcText);
        icon.Dispose();
        backgroundBrush.Dispose();
        backgroundPen.Dispose();
        border2Pen.Dispose();
    }

    /// <summary>
    /// Outlines the client area; subtracting lineWidth keeps the right and bottom lines inside it.
    /// </summary>
    void DrawBorder(System.Drawing.Graphics g)
    {
        //Border
        System.Drawing.Pen borderPen = new System.Drawing.Pen(ColorPalette2.borderColor);
        System.Drawing.Rectangle rect = this.ClientRectangle;
        g.DrawRectangle(borderPen, 0, 0, rect.Width - lineWidth, rect.Height - lineWidth);
        borderPen.Dispose();
    }
}
