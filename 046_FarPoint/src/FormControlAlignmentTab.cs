/*
 * A user-control tab that edits a shape's text alignment, automatic sizing and text orientation.
 * It uses two combo boxes, a check box and a small read-only spreadsheet whose cells act as the
 * orientation choices. The constructor builds the preview sheet and loads the shape's current
 * values into the controls, and only then wires events, so loading never marks the auto-size box
 * as changed. The chosen orientation is not kept in a field: it is the preview sheet's active
 * cell, which the Orientation property reads back from the cell's text rotation and sets by
 * activating a cell. Arrow keys cycle through the four orientation cells, skipping locked ones,
 * and the AcceptData overloads copy the control values out to a shape or a format command.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using HorizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;
using VerticalAlignment = GrapeCity.Spreadsheet.VerticalAlignment;
using TextOrientation = GrapeCity.Spreadsheet.Drawing.TextOrientation;

internal class FormControlAlignmentTab : UserControl, IDataAcceptor
{
    #region Fields

    /// <summary>
    /// Set only by the auto-size check box's CheckedChanged handler, which is attached after the
    /// initial value is loaded, so it stays false unless the user toggles the box;
    /// AcceptData(FormatControlCommand) uses it to leave AutoSize untouched otherwise.
    /// </summary>
    private bool _isChanged;
    private const int ROW_BUFFER = 1, COL_BUFFER = 3;
    private const int CELL_ROW_BUFFER = 1, CELL_COL_BUFFER = 3;
    private const int TEXT_BUFFER = 5;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tblMainlayout;
    private System.Windows.Forms.GroupBox grbTextAlignment;
    private System.Windows.Forms.GroupBox grbOrientation;
    private System.Windows.Forms.TableLayoutPanel tblTextAlignment;
    private System.Windows.Forms.TableLayoutPanel tblAutomaticSize;
    private System.Windows.Forms.Label lblHorizontal;
    private System.Windows.Forms.Label lblVertical;
    private BorderedComboBox cmbHorizontal;
    private BorderedComboBox cmbVertical;
    private System.Windows.Forms.CheckBox chbAutomaticSize;
    /// <summary>
    /// Preview sheet of four rows and six columns. Cells (1,1) merged to (1,5), (3,1), (3,3) and
    /// (3,5) are the orientation choices, and its active cell is the current orientation.
    /// </summary>
    private PreviewSpread ralraNo1;
    #endregion Fields

    #region Constructor

    public FormControlAlignmentTab(Shape s)
    {
        InitializeComponent();
        // Cell notes get only the horizontal and vertical orientations: InitializeSpread locks the
        // two rotated cells for them, and the auto-size box is disabled.
        var isCellNote = s is CellNote;
        if (isCellNote)
            chbAutomaticSize.Enabled = isCellNote == false;//for cellnote disable the automatic size
        // InitializeSpread must run before RegisterTextToSpreadDisplay, which writes into the
        // cells listed in _listbuffer and activates an orientation cell. ClearSelection drops the
        // sheet's initial active cell so that only the Orientation setter decides which cell is
        // active.
        InitializeSpread(isCellNote);
        ClearSelection();
        RegisterTextToSpreadDisplay(s);
        SubscribeEvents();
    }
    #endregion Constructor

    #region Properties

    internal FarPoint.Win.Spread.SheetView ActiveSheet { get { return ralraNo1.ActiveSheet; } }

    #endregion Properties

    #region TextAlignment

    /// <summary>
    /// Loads the alignment properties on to UI controls
    /// </summary>
    /// <param name="s">Control Object</param>
    private void RegisterTextToSpreadDisplay(Shape s)
    {
        // The combo boxes are filled first because the SelectedIndex values below refer to the
        // order in which ApplyLocalization adds items. An alignment outside the five listed cases
        // leaves the index as it was, which on a fresh combo box is -1.
        ApplyLocalization();
        var textFrame = s.TextFrame;
        switch (textFrame.HorizontalAlignment)
        {
            case HorizontalAlignment.Left:
                cmbHorizontal.SelectedIndex = 0;
                break;
            case HorizontalAlignment.Center:
                cmbHorizontal.SelectedIndex = 1;
                break;
            case HorizontalAlignment.Right:
                cmbHorizontal.SelectedIndex = 2;
                break;
            case HorizontalAlignment.Justify:
                cmbHorizontal.SelectedIndex = 3;
                break;
            case HorizontalAlignment.Distributed:
                cmbHorizontal.SelectedIndex = 4;
                break;
        }
        switch (textFrame.VerticalAlignment)
        {
            case VerticalAlignment.Top:
                cmbVertical.SelectedIndex = 0;
                break;
            case VerticalAlignment.Center:
                cmbVertical.SelectedIndex = 1;
                break;
            case VerticalAlignment.Bottom:
                cmbVertical.SelectedIndex = 2;
                break;
            case VerticalAlignment.Justify:
                cmbVertical.SelectedIndex = 3;
                break;
            case VerticalAlignment.Distributed:
                cmbVertical.SelectedIndex = 4;
                break;
        }
        chbAutomaticSize.Checked = textFrame.AutoSize;
        // Activates the preview cell for this orientation; see the Orientation setter.
        Orientation = textFrame.Orientation;
    }

    private void ClearSelection()
    {
        // Resets the cursor to an arrow and removes any active cell and selection, so no
        // orientation is marked until one is set.
        ralraNo1.SetCursor(CursorType.Normal, Cursors.Arrow);
        (Worksheet as Worksheet).View.ClearActiveCell();
        (Worksheet as Worksheet).View.ClearSelections(false);
    }

    private void InitializeSpread(bool isCellNote)
    {
        float orientationLabelControlHeight = 25;
        float orientationControlHeight = 29;
        float orientationControlWidth = 95;
        float orientationVerticalBuffer = 5;

        //Scaling the control for different DPIs
        double dpiScale = ralraNo1.BaseZoomFactor;
        int rowBuffer = (int)Math.Ceiling(ROW_BUFFER * dpiScale);
        int orientationControlHeightScale = (int)Math.Ceiling(orientationControlHeight * dpiScale);
        int orientationControlWidthScale = (int)Math.Ceiling(orientationControlWidth * dpiScale);
        int orientationVerticalBufferScale = (int)Math.Ceiling(orientationVerticalBuffer * dpiScale);
        int orientationLabelControlHeightScale = (int)Math.Ceiling(orientationLabelControlHeight * dpiScale);

        // Each unscaled size is multiplied by the zoom factor and rounded up separately. At factor
        // 1.0 the height is 25 + 5 + 95 + 1 = 126 and the width is 29*3 + 5*2 + 1 = 98, the sums
        // of the row heights and column widths set below. At 1.5 they become 38 + 8 + 143 + 2 =
        // 191 and 44*3 + 8*2 + 2 = 150.
        int totalCellHeight = orientationLabelControlHeightScale + orientationVerticalBufferScale + orientationControlWidthScale + rowBuffer;
        int totalCellWidth = orientationControlHeightScale * 3 + orientationVerticalBufferScale * 2 + rowBuffer;

        ralraNo1.IsInitialized = true; ralraNo1.Size = new System.Drawing.Size(totalCellWidth, totalCellHeight);
        ralraNo1.IsRendering = false; ralraNo1.Workbook = true; ralraNo1.TabStop = true; ralraNo1.MoveActiveOnFocus = true; ralraNo1.RetainSelectionBlock = true; ralraNo1.PaintActiveCellInSelection = true; ralraNo1.PaintSelectionBorder = false;
        ralraNo1.SpreadScaleMode = ScaleMode.ZoomDpiSupport; ralraNo1.SelectionRenderer = new RectangleSelectionRenderer(SystemColors.Window.ToArgb());
        // Read-only with single selection; the selected cell is painted inverted, with a
        // WindowText background and Window-coloured text.
        ActiveSheet.OperationMode = OperationMode.ReadOnly; ActiveSheet.RowCount = 4; ActiveSheet.ColumnCount = 6; ActiveSheet.SelectionBackColor = SystemColors.WindowText; ActiveSheet.SelectionForeColor = SystemColors.Window;
        ActiveSheet.SelectionPolicy = SelectionPolicy.Single; ActiveSheet.SelectionStyle = SelectionStyles.Both;
        // Column 0 and row 0 are one-unit margins, and columns 2 and 4 and row 2 are gaps. None of
        // them can take focus, which keeps the active cell off them.
        ActiveSheet.Columns[0].CanFocus = false; ActiveSheet.Columns[0].Width = 1;
        ActiveSheet.Columns[2].CanFocus = ActiveSheet.Columns[4].CanFocus = false; ActiveSheet.Columns[2].Width = ActiveSheet.Columns[4].Width = orientationVerticalBuffer;
        ActiveSheet.Columns[1].Width = orientationControlHeight; ActiveSheet.Columns[3].Width = orientationControlHeight; ActiveSheet.Columns[5].Width = orientationControlHeight;
        ActiveSheet.Rows[0].CanFocus = false; ActiveSheet.Rows[0].Height = 1;
        ActiveSheet.Rows[1].Height = orientationLabelControlHeight; ActiveSheet.Rows[2].CanFocus = false; ActiveSheet.Rows[2].Height = 5; ActiveSheet.Rows[3].Height = orientationControlWidth;

        StyleFormat sf = StyleFormat.Empty;
        // The top row's cells from column 1 to 5 merge into one wide cell for the horizontal
        // choice. It is unlocked, so the arrow-key loop always has a cell to stop on.
        IRange fpRange = this.Worksheet.Range(new Reference(1, 1, 1, 5));
        fpRange.Merge(false, true, false);
        fpRange.Locked = false;

        // Centres text horizontally and vertically in the workbook's Normal style and reuses that
        // format as the base for the three rotated cells.
        var style = ((Styles)ralraNo1.AsWorkbook().Styles);
        sf = style.GetStyleFormat(ralraNo1.AsWorkbook().Styles[BuiltInStyle.Normal]);
        var alignment = sf.Alignment;
        alignment.HAlignment = HorizontalAlignment.Center;
        alignment.VAlignment = VerticalAlignment.Center;
        sf.Alignment = alignment;
        style.Modify(BuiltInStyle.Normal, sf, false);

        // The row and column arithmetic gives (3,1), (3,3) and (3,5). Rotation 255 is what the
        // Orientation getter reads as Vertical, and 90 and -90 match its Downward and Upward
        // cases. The vertical cell is never locked; the two rotated cells are locked for cell
        // notes.
        RenderCellStyle(CELL_ROW_BUFFER + 2, 1, ref sf, 255, false);
        RenderCellStyle(CELL_ROW_BUFFER + 2, CELL_COL_BUFFER, ref sf, 90, isCellNote);
        RenderCellStyle(CELL_ROW_BUFFER + 2, CELL_COL_BUFFER + 2, ref sf, -90, isCellNote);
        // The four orientation cells, used here for their thin borders and in ApplyLocalization
        // for the preview text.
        _listbuffer = new Reference[] { new Reference(1, 1), new Reference(3, 1), new Reference(3, 3), new Reference(3, 5) };
        IRange iRange = this.Worksheet.Range(_listbuffer);
        IBorder border = iRange.Borders;
        border.LineStyle = BorderLineStyle.Thin; border.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF828790));
        (Worksheet as Worksheet).Protect(WorksheetLocks.SelectLockedCells, null);
    }

    /// <summary>
    /// Applies sf with the given rotation to one cell. Because sf is passed by reference and its
    /// rotation is overwritten, after the calls in InitializeSpread it holds the last rotation
    /// passed. Locked cells are also greyed out with a light font and a light grey fill.
    /// </summary>
    private void RenderCellStyle(int rowIndex, int colIndex, ref StyleFormat sf, int rotation, bool locked)
    {
        IRange cell = this.Worksheet.Cells[rowIndex, colIndex];
        var alignment = sf.Alignment;
        alignment.TextRotation = rotation;
        sf.Alignment = alignment;
        cell.ApplyStyleFormat(ref sf);
        cell.Locked = locked;

        if (locked)
        {
            cell.Font.Color = GrapeCity.Spreadsheet.Color.FromArgb(235, 235, 228);
            cell.Interior.Color = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.LightGray, 0d);
        }
    }

    private void ApplyLocalization()
    {
        MultilingualResourcesManager res = new MultilingualResourcesManager(typeof(FormControlAlignmentTab));
        grbTextAlignment.Text = res.GetString("grbTextAlignment");
        grbOrientation.Text = res.GetString("grbOrientation");
        lblHorizontal.Text = res.GetString("lblHorizontal");
        lblVertical.Text = res.GetString("lblVertical");
        chbAutomaticSize.Text = res.GetString("chbAutomaticSize");
        // Writes the same localized text into all four orientation cells, so each one shows it
        // with its own rotation.
        this.Worksheet.Range(_listbuffer).Value = res.GetString("lblTop");
        // Each item pairs an enum value with its label. DisplayMember and ValueMember point at the
        // tuple's Item2 and Item1, and AcceptData reads Item1 back from SelectedItem.
        cmbHorizontal.Items.Add(new Tuple<HorizontalAlignment, string>(HorizontalAlignment.Left, res.GetString("cmbHorizontal.Left")));
        cmbHorizontal.Items.Add(new Tuple<HorizontalAlignment, string>(HorizontalAlignment.Center, res.GetString("cmbHorizontal.Center")));
        cmbHorizontal.Items.Add(new Tuple<HorizontalAlignment, string>(HorizontalAlignment.Right, res.GetString("cmbHorizontal.Right")));
        cmbHorizontal.Items.Add(new Tuple<HorizontalAlignment, string>(HorizontalAlignment.Justify, res.GetString("Justify")));
        cmbHorizontal.Items.Add(new Tuple<HorizontalAlignment, string>(HorizontalAlignment.Distributed, res.GetString("Distributed")));
        cmbHorizontal.DisplayMember = "Item2";
        cmbHorizontal.ValueMember = "Item1";

        cmbVertical.Items.Add(new Tuple<VerticalAlignment, string>(VerticalAlignment.Top, res.GetString("cmbVertical.Top")));
        // Vertical Center reuses the horizontal Center label key.
        cmbVertical.Items.Add(new Tuple<VerticalAlignment, string>(VerticalAlignment.Center, res.GetString("cmbHorizontal.Center")));
        cmbVertical.Items.Add(new Tuple<VerticalAlignment, string>(VerticalAlignment.Bottom, res.GetString("cmbVertical.Bottom")));
        cmbVertical.Items.Add(new Tuple<VerticalAlignment, string>(VerticalAlignment.Justify, res.GetString("Justify")));
        cmbVertical.Items.Add(new Tuple<VerticalAlignment, string>(VerticalAlignment.Distributed, res.GetString("Distributed")));
        cmbVertical.DisplayMember = "Item2";
        cmbVertical.ValueMember = "Item1";
    }

    /// <summary>
    /// The getter reads the text rotation of the active cell: 90 is Downward, -90 is Upward, 255 is
    /// Vertical, and anything else is Horizontal, as on the merged top cell, which gets no rotation
    /// here. The setter activates the matching cell, so get and set round-trip through the sheet.
    /// </summary>
    internal TextOrientation Orientation
    {
        get
        {
            StyleFormat style = Styles.GetCommonStyle(Worksheet.ActiveCell, out var _);
            int textRotation = style.Alignment.TextRotation;

            switch (textRotation)
            {
                case 90:
                    return TextOrientation.Downward;
                case -90:
                    return TextOrientation.Upward;
                case 255:
                    return TextOrientation.Vertical;
                default:
                    return TextOrientation.Horizontal;
            }
        }
        set
        {
            switch (value)
            {
                case TextOrientation.Vertical:
                    SelectCell(3, 1);
                    break;
                case TextOrientation.Downward:
                    SelectCell(3, 3);
                    break;
                case TextOrientation.Upward:
                    SelectCell(3, 5);
                    break;
                default:
                    SelectCell(1, 1);
                    break;

            }
        }
    }
    #endregion TextAlignment

    #region UI Values <-> Control Values.

    internal void SubscribeEvents()
    {
        this.chbAutomaticSize.CheckedChanged += chbAutomaticSize_CheckedChanged;
        ralraNo1.DialogKey += ralraNo1_DialogKey;
        ralraNo1.EnterCell += ralraNo1_EnterCell;
    }

    /// <summary>
    /// Maps an orientation to its cell, as the Orientation setter does, and reports that cell's
    /// Locked flag.
    /// </summary>
    private bool IsCellLocked(TextOrientation orientation)
    {
        switch (orientation)
        {
            case TextOrientation.Vertical:
                return Worksheet.Cells[3, 1].Locked;
            case TextOrientation.Downward:
                return Worksheet.Cells[3, 3].Locked;
            case TextOrientation.Upward:
                return Worksheet.Cells[3, 5].Locked;
            default:
                return Worksheet.Cells[1, 1].Locked;
        }
    }

    /// <summary>
    /// Steps one place through the cycle Horizontal, Vertical, Downward, Upward and back to
    /// Horizontal. A true mode moves forward and false moves backward; for example, Downward with
    /// false gives Vertical.
    /// </summary>
    private TextOrientation GetOrientation(TextOrientation orientation, bool mode)
    {
        switch (orientation)
        {
            case TextOrientation.Vertical:
                orientation = (mode) ? TextOrientation.Downward : TextOrientation.Horizontal;
                break;
            case TextOrientation.Downward:
                orientation = (mode) ? TextOrientation.Upward : TextOrientation.Vertical;
                break;
            case TextOrientation.Upward:
                orientation = (mode) ? TextOrientation.Horizontal : TextOrientation.Downward;
                break;
            default:
                orientation = (mode) ? TextOrientation.Vertical : TextOrientation.Upward;
                break;
        }
        return orientation;
    }

    private void SelectCell(int rowIndex, int colIndex)
    {
        Worksheet.Cells[rowIndex, colIndex].Activate();
    }

    private void ralraNo1_EnterCell(object sender, EnterCellEventArgs e)
    {
        SelectCell(e.Row, e.Column);
    }

    /// <summary>
    /// Down and Right step forward in the cycle, while Up and Left step backward. The key is then
    /// marked handled.
    /// </summary>
    private void ralraNo1_DialogKey(object sender, DialogKeyEventArgs e)
    {
        var currentKey = e.KeyData;
        switch (currentKey)
        {
            case Keys.Up:
            case Keys.Down:
            case Keys.Left:
            case Keys.Right:
                {
                    isUpDownLeftRight(e.KeyData == Keys.Down || e.KeyData == Keys.Right);
                    e.Handled = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Steps from the current orientation and keeps stepping past locked cells. The loop ends
    /// because the Horizontal and Vertical cells are never locked. For a cell note, Down from
    /// Vertical skips the locked Downward and Upward cells and lands on Horizontal.
    /// </summary>
    void isUpDownLeftRight(bool flag)
    {

        var orientation = GetOrientation(Orientation, flag);
        while (IsCellLocked(orientation))
        {
            orientation = GetOrientation(orientation, flag);
        }
        Orientation = orientation;
    }

    internal void UnsubscribeEvents()
    {
        this.chbAutomaticSize.CheckedChanged -= chbAutomaticSize_CheckedChanged;
        ralraNo1.DialogKey -= ralraNo1_DialogKey;
        ralraNo1.EnterCell -= ralraNo1_EnterCell;
    }

    private void chbAutomaticSize_CheckedChanged(object sender, EventArgs e)
    {
        _isChanged = true;
    }

    #region FormTab
    public bool ValidateData()
    {
        return true;
    }

    /// <summary>
    /// Writes all four settings to the shape. The casts expect both combo boxes to hold a
    /// selection; RegisterTextToSpreadDisplay sets one for each of the five alignment values it
    /// maps.
    /// </summary>
    public void AcceptData(IShape s)
    {
        var textFrame = s.TextFrame;
        textFrame.AutoSize = chbAutomaticSize.Checked;
        textFrame.VerticalAlignment = ((Tuple<VerticalAlignment, string>)cmbVertical.SelectedItem).Item1;
        textFrame.HorizontalAlignment = ((Tuple<HorizontalAlignment, string>)cmbHorizontal.SelectedItem).Item1;
        textFrame.Orientation = Orientation;
    }

    /// <summary>
    /// Only the auto-size flag goes to the command, and only if the user toggled it.
    /// </summary>
    public void AcceptData(FormatControlCommand command)
    {
        if (_isChanged) command.AutoSize = chbAutomaticSize.Checked;
    }
    #endregion FormTab

    #endregion UI Values <-> Control Values.

    protected override void Dispose(bool disposing)
    {
        // Detaches the handlers before the child controls are disposed.
        UnsubscribeEvents();
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Property Definations
    IWorksheet Worksheet { get { return this.ralraNo1.ActiveSheet.Worksheet; } }

    private WorksheetView View { get { return ((Worksheet)Worksheet).View; } }

    private GrapeCity.Spreadsheet.Reference[] _listbuffer = null;
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Designer layout; the preview sheet's size set here is replaced by the scaled size computed
    /// in InitializeSpread.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMainlayout = new System.Windows.Forms.TableLayoutPanel();
        this.grbTextAlignment = new System.Windows.Forms.GroupBox();
        this.tblTextAlignment = new System.Windows.Forms.TableLayoutPanel();
        this.lblHorizontal = new System.Windows.Forms.Label();
        this.cmbHorizontal = new BorderedComboBox();
        this.lblVertical = new System.Windows.Forms.Label();
        this.cmbVertical = new BorderedComboBox();
        this.tblAutomaticSize = new System.Windows.Forms.TableLayoutPanel();
        this.chbAutomaticSize = new System.Windows.Forms.CheckBox();
        this.grbOrientation = new System.Windows.Forms.GroupBox();
        this.ralraNo1 = new PreviewSpread(null, true);
        this.tblMainlayout.SuspendLayout();
        this.grbTextAlignment.SuspendLayout();
        this.tblTextAlignment.SuspendLayout();
        this.tblAutomaticSize.SuspendLayout();
        this.grbOrientation.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).BeginInit();
        this.SuspendLayout();
        // 
        // tblMainlayout
        // 
        this.tblMainlayout.AutoSize = true;
        this.tblMainlayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMainlayout.BackColor = System.Drawing.Color.White;
        this.tblMainlayout.ColumnCount = 2;
        this.tblMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMainlayout.Controls.Add(this.grbTextAlignment, 0, 0);
        this.tblMainlayout.Controls.Add(this.tblAutomaticSize, 0, 1);
        this.tblMainlayout.Controls.Add(this.grbOrientation, 1, 0);
        this.tblMainlayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMainlayout.Location = new System.Drawing.Point(0, 0);
        this.tblMainlayout.Margin = new System.Windows.Forms.Padding(4);
        this.tblMainlayout.Name = "tblMainlayout";
        this.tblMainlayout.RowCount = 3;
        this.tblMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainlayout.Size = new System.Drawing.Size(265, 120);
        this.tblMainlayout.TabIndex = 0;
        // 
        // grbTextAlignment
        // 
        this.grbTextAlignment.AutoSize = true;
        this.grbTextAlignment.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grbTextAlignment.Controls.Add(this.tblTextAlignment);
        this.grbTextAlignment.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grbTextAlignment.Location = new System.Drawing.Point(4, 4);
        this.grbTextAlignment.Margin = new System.Windows.Forms.Padding(4);
        this.grbTextAlignment.Name = "grbTextAlignment";
        this.grbTextAlignment.Padding = new System.Windows.Forms.Padding(4);
        this.grbTextAlignment.Size = new System.Drawing.Size(237, 79);
        this.grbTextAlignment.TabIndex = 1;
        this.grbTextAlignment.TabStop = false;
        this.grbTextAlignment.Text = "Text alignment";
        // 
        // tblTextAlignment
        // 
        this.tblTextAlignment.AutoSize = true;
        this.tblTextAlignment.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblTextAlignment.ColumnCount = 3;
        this.tblTextAlignment.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
        this.tblTextAlignment.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblTextAlignment.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblTextAlignment.Controls.Add(this.lblHorizontal, 1, 0);
        this.tblTextAlignment.Controls.Add(this.cmbHorizontal, 2, 0);
        this.tblTextAlignment.Controls.Add(this.lblVertical, 1, 1);
        this.tblTextAlignment.Controls.Add(this.cmbVertical, 2, 1);
        this.tblTextAlignment.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblTextAlignment.Location = new System.Drawing.Point(4, 17);
        this.tblTextAlignment.Margin = new System.Windows.Forms.Padding(4);
        this.tblTextAlignment.Name = "tblTextAlignment";
        this.tblTextAlignment.RowCount = 2;
        this.tblTextAlignment.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblTextAlignment.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblTextAlignment.Size = new System.Drawing.Size(229, 58);
        this.tblTextAlignment.TabIndex = 2;
        // 
        // lblHorizontal
        // 
        this.lblHorizontal.AutoSize = true;
        this.lblHorizontal.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblHorizontal.Location = new System.Drawing.Point(8, 0);
        this.lblHorizontal.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lblHorizontal.Name = "lblHorizontal";
        this.lblHorizontal.Size = new System.Drawing.Size(59, 29);
        this.lblHorizontal.TabIndex = 0;
        this.lblHorizontal.Text = "&Horiziontal:";
        this.lblHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cmbHorizontal
        // 
        this.cmbHorizontal.Dock = System.Windows.Forms.DockStyle.Top;
        this.cmbHorizontal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbHorizontal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.cmbHorizontal.Location = new System.Drawing.Point(75, 4);
        this.cmbHorizontal.Margin = new System.Windows.Forms.Padding(4);
        this.cmbHorizontal.Name = "cmbHorizontal";
        this.cmbHorizontal.Size = new System.Drawing.Size(150, 21);
        this.cmbHorizontal.TabIndex = 1;
        // 
        // lblVertical
        // 
        this.lblVertical.AutoSize = true;
        this.lblVertical.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblVertical.Location = new System.Drawing.Point(8, 29);
        this.lblVertical.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lblVertical.Name = "lblVertical";
        this.lblVertical.Size = new System.Drawing.Size(41, 29);
        this.lblVertical.TabIndex = 2;
        this.lblVertical.Text = "&Virtical:";
        this.lblVertical.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cmbVertical
        // 
        this.cmbVertical.Dock = System.Windows.Forms.DockStyle.Top;
        this.cmbVertical.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbVertical.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.cmbVertical.Location = new System.Drawing.Point(75, 33);
        this.cmbVertical.Margin = new System.Windows.Forms.Padding(4);
        this.cmbVertical.Name = "cmbVertical";
        this.cmbVertical.Size = new System.Drawing.Size(150, 21);
        this.cmbVertical.TabIndex = 3;
        // 
        // tblAutomaticSize
        // 
        this.tblAutomaticSize.AutoSize = true;
        this.tblAutomaticSize.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblAutomaticSize.ColumnCount = 2;
        this.tblAutomaticSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
        this.tblAutomaticSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblAutomaticSize.Controls.Add(this.chbAutomaticSize, 1, 0);
        this.tblAutomaticSize.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblAutomaticSize.Location = new System.Drawing.Point(4, 91);
        this.tblAutomaticSize.Margin = new System.Windows.Forms.Padding(4);
        this.tblAutomaticSize.Name = "tblAutomaticSize";
        this.tblAutomaticSize.RowCount = 1;
        this.tblAutomaticSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblAutomaticSize.Size = new System.Drawing.Size(237, 25);
        this.tblAutomaticSize.TabIndex = 13;
        // 
        // chbAutomaticSize
        // 
        this.chbAutomaticSize.AutoSize = true;
        this.chbAutomaticSize.Location = new System.Drawing.Point(12, 4);
        this.chbAutomaticSize.Margin = new System.Windows.Forms.Padding(4);
        this.chbAutomaticSize.Name = "chbAutomaticSize";
        this.chbAutomaticSize.Size = new System.Drawing.Size(94, 17);
        this.chbAutomaticSize.TabIndex = 4;
        this.chbAutomaticSize.Text = "A&utomatic size";
        // 
        // grbOrientation
        // 
        this.grbOrientation.BackColor = System.Drawing.Color.Transparent;
        this.grbOrientation.Controls.Add(this.ralraNo1);
        this.grbOrientation.Location = new System.Drawing.Point(249, 4);
        this.grbOrientation.Margin = new System.Windows.Forms.Padding(4);
        this.grbOrientation.Name = "grbOrientation";
        this.grbOrientation.Padding = new System.Windows.Forms.Padding(8, 8, 8, 4);
        this.tblMainlayout.SetRowSpan(this.grbOrientation, 3);
        this.grbOrientation.MinimumSize = new System.Drawing.Size(117, 150);
        this.grbOrientation.MaximumSize = new System.Drawing.Size(117, 150);
        this.grbOrientation.TabIndex = 3;
        this.grbOrientation.TabStop = false;
        this.grbOrientation.Text = "Orie&ntation";
        // 
        // ralraNo1
        // 
        this.ralraNo1.Location = new System.Drawing.Point(9, 19);
        this.ralraNo1.Margin = new System.Windows.Forms.Padding(0);
        this.ralraNo1.Padding = new System.Windows.Forms.Padding(0);
        this.ralraNo1.Size = new System.Drawing.Size(95, 102);
        this.ralraNo1.TabIndex = 0;
        // 
        // FormControlAlignmentTab
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.tblMainlayout);
        this.Margin = new System.Windows.Forms.Padding(4);
        this.Name = "FormControlAlignmentTab";
        this.Size = new System.Drawing.Size(265, 120);
        this.tblMainlayout.ResumeLayout(false);
        this.tblMainlayout.PerformLayout();
        this.grbTextAlignment.ResumeLayout(false);
        this.grbTextAlignment.PerformLayout();
        this.tblTextAlignment.ResumeLayout(false);
        this.tblTextAlignment.PerformLayout();
        this.tblAutomaticSize.ResumeLayout(false);
        this.tblAutomaticSize.PerformLayout();
        this.grbOrientation.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}

#region Defines the colors for selected cells
/// <summary>
/// Draws the selection as a one-pixel outline in a fixed ARGB colour; this tab passes the system
/// Window colour.
/// </summary>
internal sealed class RectangleSelectionRenderer : ISelectionRenderer
{
    private int _selectionBorderColor;
    public RectangleSelectionRenderer(int selectionBorderColor)
    {
        _selectionBorderColor = selectionBorderColor;
    }
    public void PaintSelection(Graphics g, int x, int y, int width, int height)
    {
        System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(_selectionBorderColor), 1);
        // DrawRectangle covers width + 1 by height + 1 pixels, so subtracting 2 keeps the outline
        // inside the cell's bounds, with one pixel to spare on the right and bottom.
        g.DrawRectangle(p, x, y, width - 2, height - 2);
        p.Dispose();
    }
}
#endregion Defines the colors for selected cells
