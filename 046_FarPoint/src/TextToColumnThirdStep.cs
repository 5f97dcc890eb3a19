/*
 * Shows the third page of a text-to-columns wizard: a preview spread with one cell per parsed
 * column, plus radio buttons and a date-order combo that choose how each column is imported. The
 * constructor joins each column's fields into one preview cell, puts type labels in the header row
 * above, and then selects the first column. Clicking a column calls SetGroupDataFormat, which
 * moves the active cell and, under the _updating flag, syncs the controls to that column's stored
 * type. Changing a radio button or date order writes the type back into _columnDataTypes at the
 * active column and refreshes its header label. Callers read ColumnDataTypes, DestinationText and
 * the separator settings, which are held by an Advanced form created on first use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FarPoint;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.DPISupporting;

using GrapeCity.Spreadsheet;

using FarPoint.Win.Spread.Dialogs;

/// <summary>
/// Represents the Step 3 Dialog in the Excel-like text to column wizard.
/// </summary>
internal class TextToColumnThirdStep : UserControl
{
    /// <summary>
    /// Jagged rows of parsed fields; rows may have different lengths, and missing trailing fields
    /// show as blanks in the preview.
    /// </summary>
    private string[][] _csvContent;
    private WizardBaseDialog _dialog;
    private RalraNo _spread;
    /// <summary>
    /// Width of the widest row, so every field in every row gets a preview column.
    /// </summary>
    private int _columnCount;
    /// <summary>
    /// One entry per data column: slot i belongs to sheet column i + 1, because sheet column 0 is a
    /// 1-pixel gutter.
    /// </summary>
    private ColumnDataType[] _columnDataTypes;
    /// <summary>
    /// Set while SetGroupDataFormat pushes stored values into the controls, so the change handlers
    /// don't write them back.
    /// </summary>
    private bool _updating;
    /// <summary>
    /// Created on first click of Advanced and then reused, so settings made there last across
    /// openings.
    /// </summary>
    private NumericSettingsForm _advancedForm;

    private System.ComponentModel.IContainer components = null;
    private ModelessTextBox destinationText;
    private GroupBox brColDtFormat;
    private TableLayoutPanel formatTable;
    private TableLayoutPanel destinationTable;
    private TableLayoutPanel mainTable;
    private TableLayoutPanel advancedTable;
    private RadioButton radioBtnColumn;
    private RadioButton radioBtnDate;
    private RadioButton radioBtnText;
    private RadioButton radioBtnGeneral;
    private Label lbDataFormat;
    private BorderedComboBox cmbGroup;
    private Label labelAdvanced;
    private Label lbDestination;
    private GroupBox brPreview;
    private PreviewSpread previewSpread;
    private SheetView previewSheet;
    private Button btnAdvance;

    /// <summary>
    /// Creates a new <see cref="TextToColumnThirdStep"/> instance.
    /// </summary>
    public TextToColumnThirdStep(WizardBaseDialog dialog, string[][] csvContent, string destination)
    {
        InitializeComponent();
        InitializeAssember();
        this._csvContent = csvContent;
        this._dialog = dialog;
        this._spread = dialog.StartSheet;
        int rowCount = csvContent.Length;
        int maxColumns = 0;


        for (int i = 0; i < rowCount; i++)
        { if (csvContent[i].Length > maxColumns) maxColumns = csvContent[i].Length; }

        destinationText.Text = destination;
        this._columnCount = maxColumns;
        this._columnDataTypes = new ColumnDataType[this._columnCount];
        TextToColumnsPanel.ConfigureSpread(this.previewSpread, 2, maxColumns, false);

        this.cmbGroup.Items.AddRange(new object[] {
            ColumnDataType.DateMDY,
            ColumnDataType.DateDMY,
            ColumnDataType.DateYMD,
            ColumnDataType.DateMYD,
            ColumnDataType.DateDYM,
            ColumnDataType.DateYDM});
        cmbGroup.SelectedIndex = 0;

        DisplayColumns();
        // Gives the active cell a data column before SetGroupDataFormat(1) runs, because that
        // method clears the highlight from the active column first.
        this.previewSpread.ActiveSheet.SetActiveCell(2, 1);
        Worksheet workBook = previewSpread.ActiveSheet.Worksheet;

        previewSpread.ActiveSheet.RowCount = 3;
        // Row 0 and column 0 are squeezed to one pixel, so the visible grid is the header row 1
        // and the content row 2.
        workBook.Rows[0].RowHeight = 1;
        workBook.Columns[0].ColumnWidth = 1;
        workBook.Columns[0].Borders[BordersIndex.EdgeRight].LineStyle = BorderLineStyle.Thin;

        if (this._columnCount >= 1)
        {     
            workBook.Cells[1, 1, 2, this._columnCount].Borders.LineStyle = BorderLineStyle.Thin;
        }

        workBook.Rows[1].Borders[BordersIndex.EdgeBottom].LineStyle = BorderLineStyle.Thin;
        workBook.Rows[1].Locked = true;
        workBook.Rows[1].Interior.Color = GrapeCity.Spreadsheet.Color.FromArgb(System.Drawing.SystemColors.Control.ToArgb());
        
        // Stretches the content row to fill what is left of the client height after the header row
        // and the 1-pixel row 0.
        workBook.Rows[2].RowHeight = (int)(previewSpread.ClientSize.Height - workBook.Rows[1].Height - 1);
        workBook.Rows[2].VerticalAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Top;
        workBook.Rows[2].WrapText = true;
        workBook.Rows[2].Locked = true;

        if (this._columnCount >= 1)
        {
            workBook.Columns[1, _columnCount].AutoFit(true, true);
        }
        this.previewSpread.CellClick += new CellClickEventHandler(OnCellClick);
        this.previewSpread.MouseDown += new MouseEventHandler(OnMouseDown);
        this.previewSpread.CellDoubleClick += new CellClickEventHandler(OnCellDoubleClick);
        // Draws the focus indicator in the window color, so the focus frame doesn't stand out from
        // the preview.
        this.previewSpread.FocusRenderer = new SolidFocusIndicatorRenderer(System.Drawing.SystemColors.Window, 1);
        
        // Selects the first data column before InitEvent hooks the change handlers, so the
        // start-up sync of the radio buttons records nothing.
        SetGroupDataFormat(1);
        InitEvent();
        
        // If the columns from 0 to the last one are narrower than the viewport, the slack goes to
        // the last column. For example, a 500-pixel viewport and 420 pixels of columns widens the
        // last column by 80.
        double width = workBook.LayoutManager.GetDistance(0, this._columnCount, 1.0, false);
        System.Drawing.Rectangle rect = previewSpread.GetViewportRectangle(0, 0);
        double defaultSpace = rect.Width - width;
        if (defaultSpace > 0)
        {
            workBook.Columns[this._columnCount].ColumnWidth += (int)defaultSpace;
        }
    }

    private void OnResize(object sender, EventArgs e)
    {
        int[] heights = mainTable.GetRowHeights();
        if (heights.Length == 0) return;
        // Row 4 of mainTable holds the preview group box; the spread inside it is inset by fixed
        // DPI-scaled amounts.
        int brHeight = heights[4];
        brPreview.Width = mainTable.ClientSize.Width - mainTable.Margin.Vertical;
        brPreview.Height = brHeight - mainTable.Margin.Horizontal;
        this.previewSpread.Width = brPreview.ClientSize.Width - (int)(20 * DPIUtils.ScaleFactor);
        this.previewSpread.Height = brPreview.ClientSize.Height - (int)(40 * DPIUtils.ScaleFactor);
    }

    private void OnMouseDown(object sender, MouseEventArgs e)
    {
        previewSpread.Focus();
    }
    private void OnCellDoubleClick(object sender, CellClickEventArgs e)
    {
        // Cancels the spread's default double-click handling on the read-only preview.
        e.Cancel = true;
    }
    private void InitEvent()
    {
        this.radioBtnGeneral.CheckedChanged += new EventHandler(OnColumnTypeChanged);
        this.radioBtnText.CheckedChanged += new EventHandler(OnColumnTypeChanged);
        this.radioBtnDate.CheckedChanged += new EventHandler(OnColumnTypeChanged);
        this.radioBtnColumn.CheckedChanged += new EventHandler(OnColumnTypeChanged);
        this.cmbGroup.SelectedIndexChanged += new EventHandler(OnCmbSelectedIndex);
        
    }

    /// <summary>
    /// A click anywhere in a column selects that column. Default click handling is cancelled
    /// because SetGroupDataFormat moves the active cell itself.
    /// </summary>
    private void OnCellClick(object sender, CellClickEventArgs e)
    {
        SetGroupDataFormat(e.Column);
        e.Cancel = true;
    }

    private void SetGroupDataFormat(int columnIndex)
    {
        // Column 0 is the gutter, and an empty array means there are no columns, so neither
        // changes the selection.
        if (this._columnDataTypes.Length == 0 || columnIndex < 1) return;
        if (this._columnDataTypes.Length < columnIndex)
        {
            // A column past the data shows General; _updating is not set here, so the handler runs
            // but rejects the out-of-range active column.
            this.radioBtnGeneral.Checked = true;
            return;
        }
        this._updating = true;
        // Sheet column N maps to slot N-1. Sheet column 0 is the 1-pixel gutter, so a click there
        // is ignored above.
        switch (this._columnDataTypes[columnIndex - 1])
        {
            case ColumnDataType.General:
                this.radioBtnGeneral.Checked = true;
                break;
            case ColumnDataType.Text:
                this.radioBtnText.Checked = true;
                break;
            case ColumnDataType.Skip:
                this.radioBtnColumn.Checked = true;
                break;
            default:
                this.radioBtnDate.Checked = true;
                this.cmbGroup.SelectedItem = this._columnDataTypes[columnIndex - 1];
                break;
        }

        // Restores normal colors on the old active column's content cell, then inverts the new one
        // to mark it. Select makes columnIndex the active cell, and OnColumnTypeChanged reads that
        // cell.
        Worksheet workbook = (Worksheet)previewSpread.ActiveSheet.AsWorksheet();
        workbook.Cells[2, workbook.ActiveCell.Column].Interior.Color = GrapeCity.Spreadsheet.Color.Window;
        workbook.Cells[2, workbook.ActiveCell.Column].Font.Color = GrapeCity.Spreadsheet.Color.WindowText;
                    
        workbook.Cells[2, columnIndex].Interior.Color = GrapeCity.Spreadsheet.Color.WindowText;
        workbook.Cells[2, columnIndex].Font.Color = GrapeCity.Spreadsheet.Color.Window;
        workbook.Cells[2, columnIndex].Select();

        this._updating = false;
    }

    private void OnCmbSelectedIndex(object sender, EventArgs e)
    {
        // Choosing a date order also stores it. If Date is already checked, CheckedChanged won't
        // fire, so the handler is called directly. If Date was not checked, the store simply
        // happens twice with the same value.
        if (this._updating) return;
        this.radioBtnDate.Checked = true;
        OnColumnTypeChanged(this.radioBtnDate, new EventArgs());
    }

    private void OnColumnTypeChanged(object sender, EventArgs e)
    {
        // CheckedChanged fires on the radio button being cleared as well as the one being set; the
        // Checked test keeps only the one being set.
        if (this._updating) return;
        Worksheet workbook = previewSpread.ActiveSheet.Worksheet;
        int columnIndex = workbook.ActiveCell.Column - 1;
        RadioButton checkBox = (RadioButton)sender;
        if (columnIndex >= 0 && columnIndex < this._columnDataTypes.Length && checkBox.Checked)
        {
            if (sender == this.radioBtnColumn)
            {                    
                this._columnDataTypes[columnIndex] = ColumnDataType.Skip;
            }
            else if (sender == this.radioBtnGeneral)
            {
                this._columnDataTypes[columnIndex] = ColumnDataType.General;
            }
            else if (sender == this.radioBtnText)
            {
                this._columnDataTypes[columnIndex] = ColumnDataType.Text;
            }
            else
            {
                // Date is the only remaining sender, so the type is the combo's current date
                // order.
                this._columnDataTypes[columnIndex] = ((ColumnDataType)(this.cmbGroup.SelectedItem));
            }

            if (columnIndex + 1 < workbook.ColumnCount)
            {
                // Header row 1 above the column shows the new type's label.
                workbook.Cells[1, columnIndex + 1].Value = GetColumnType(this._columnDataTypes[columnIndex]);
            }
        }
    }

    /// <summary>
    /// For each column j, collects field j of every row, using null for rows that are too short,
    /// and joins them with newlines into one content cell. For example, rows [a,b] and [c] give
    /// "a⏎c" for column 1 and "b⏎" for column 2. Every column starts as General.
    /// </summary>
    private void DisplayColumns()
    {
        previewSpread.AutoFitColumnOptions = PreferredSizeColumnOptions.ExcludeHeaders;
        Worksheet workbook = previewSpread.ActiveSheet.Worksheet;
        double width = 0;
        int rowCount = _csvContent.Length;
        for (int j = 0; j < this._columnCount; j++)
        {
            string[] tempStrings = new string[rowCount];
            for (int z = 0; z < rowCount; z++)
            {
                string[] parts = _csvContent[z];
                if (j < parts.Length)
                {
                    tempStrings[z] = parts[j];
                }
            }
            string colContect = string.Join(Environment.NewLine, tempStrings);
            this._columnDataTypes[j] = ColumnDataType.General;
            workbook.SetValue(2, j + 1, colContect);
            workbook.Cells[1, j + 1].Value = GetColumnType(this._columnDataTypes[j]);
            width += workbook.Columns[this._columnCount].ColumnWidth;
        }

        if (width < this.previewSpread.ClientSize.Width - 30)
        {
            workbook.Columns[this._columnCount].ColumnWidth = this.previewSpread.ClientSize.Width - workbook.Columns[this._columnCount].ColumnWidth - 30;
        }
    }
    
    private void InitializeAssember()
    {
        MultilingualResourcesManager resourceManager = new MultilingualResourcesManager(typeof(TextToColumnThirdStep));
        brColDtFormat.Text = resourceManager.GetString("groupBox.ColumnDataFormat");
        radioBtnColumn.Text = resourceManager.GetString("groupBox.SkipColumn");
        radioBtnDate.Text = resourceManager.GetString("groupBox.Date");
        radioBtnText.Text = resourceManager.GetString("groupBox.Text");
        radioBtnGeneral.Text = resourceManager.GetString("groupBox.General");
        lbDataFormat.Text = resourceManager.GetString("label.ColumnDataFormat");
        labelAdvanced.Text = resourceManager.GetString("label.Advanced");
        btnAdvance.Text = resourceManager.GetString("btn.Advanced");
        lbDestination.Text = resourceManager.GetString("label.Destination");
        brPreview.Text = resourceManager.GetString("label.DataPreview");
    }
    /// <summary>
    /// General, Text and Skip get localized labels; date orders show their enum names, such as
    /// DateMDY.
    /// </summary>
    private string GetColumnType(ColumnDataType columnDataType)
    {
        MultilingualResourcesManager resourceManager = new MultilingualResourcesManager(typeof(TextToColumnThirdStep));

        switch (columnDataType)
        {
            case ColumnDataType.General:
                return resourceManager.GetString("ColumnDataType.General");
            case ColumnDataType.Text:
                return resourceManager.GetString("ColumnDataType.Text");
            case ColumnDataType.Skip:
                return resourceManager.GetString("ColumnDataType.Skip");
            default:
                return columnDataType.ToString();
        }
    }

    private void OnAdvanceClick(object sender, EventArgs e)
    {
        // Snapshots the current settings (defaults ".", "," and true before the form exists). If
        // the dialog ends with anything other than OK, they are written back, undoing edits made
        // in the form.
        string workDecimal = DecimalSeparator;
        string workThousand = GroupSeparator;
        bool workUseNumberGrouping = UseNumberGrouping;
        if (this._advancedForm == null)
        {
            this._advancedForm = new NumericSettingsForm();
        }
        this._advancedForm.ShowDialog(this);
        if (this._advancedForm.DialogResult != DialogResult.OK)
        {
            DecimalSeparator = workDecimal;
            GroupSeparator = workThousand;
            UseNumberGrouping = workUseNumberGrouping;
        };
    }

    ///<summary>Gets or sets the Decimal Separator.</summary>
    ///<remarks>Corresponds to the Decimal Separator text box Advance dialog.</remarks>
    public string DecimalSeparator
    {
        // Getters return the defaults until the Advanced form exists; setters write straight to
        // the form, so they need it to have been created by OnAdvanceClick.
        get { return this._advancedForm == null ? "." : this._advancedForm.DecimalSeparator; }
        set { this._advancedForm.DecimalSeparator = value; }
    }

    ///<summary>Gets or sets the Thousand Separator.</summary>
    ///<remarks>Corresponds to the Thousand Separator text box Advance dialog.</remarks>
    public string GroupSeparator
    {
        get { return this._advancedForm == null ? "," : this._advancedForm.ThousandsSeparator; }
        set { this._advancedForm.ThousandsSeparator = value; }
    }

    ///<summary>Gets or sets the boolean setting of the Advance dialog.</summary>
    public bool UseNumberGrouping
    {
        // Reads and writes the form's TrailingMinus setting.
        get { return this._advancedForm == null ? true : this._advancedForm.TrailingMinus; }
        set { this._advancedForm.TrailingMinus = value; }
    }

    ///<summary>Gets the Column Data Types.</summary>
    public ColumnDataType[] ColumnDataTypes
    {
        // Returns the live array itself, so later changes on this page are seen by anyone holding
        // it.
        get { return this._columnDataTypes; }
    }

    /// <summary>
    /// Gets the destination text.
    /// </summary>
    public string DestinationText
    {
        get { return this.destinationText.Text; }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls. mainTable has five rows: the intro label; the format group next to the
    /// Advanced panel; the destination row; a 20-pixel spacer; and the preview, whose row index 4
    /// OnResize depends on.
    /// </summary>
    private void InitializeComponent()
    {
        this.destinationText = new ModelessTextBox();
        this.brColDtFormat = new GroupBox();
        this.formatTable = new TableLayoutPanel();
        this.destinationTable = new TableLayoutPanel();
        this.mainTable = new TableLayoutPanel();
        this.advancedTable = new TableLayoutPanel();
        this.cmbGroup = new BorderedComboBox();
        this.radioBtnColumn = new RadioButton();
        this.radioBtnDate = new RadioButton();
        this.radioBtnText = new RadioButton();
        this.radioBtnGeneral = new RadioButton();
        this.lbDataFormat = new Label();
        this.labelAdvanced = new Label();
        this.lbDestination = new Label();
        this.brPreview = new GroupBox();
        this.previewSpread = new PreviewSpread(null, true);
        this.previewSheet = this.previewSpread.GetSheet(0);
        this.btnAdvance = new Button();
        this.formatTable.SuspendLayout();
        this.destinationTable.SuspendLayout();
        this.mainTable.SuspendLayout();
        this.advancedTable.SuspendLayout();
        this.brColDtFormat.SuspendLayout();
        this.brPreview.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.previewSpread).BeginInit();
        this.SuspendLayout();
        // 
        // destinationText
        // 
        this.destinationText.AutoExcludeSheetName = true;
        this.destinationText.AutoIncludeEqualSign = false;
        this.destinationText.DisableText = "";
        this.destinationText.FormulaAsRelative = false;
        this.destinationText.IsCompact = false;
        this.destinationText.LastText = "";
        this.destinationText.Name = "tbDestination";
        this.destinationText.Width = 200;
        this.destinationText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        // 
        // lbDestination
        // 
        this.lbDestination.AutoSize = true;
        this.lbDestination.Dock = DockStyle.Left;
        this.lbDestination.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbDestination.Name = "lbDestination";
        this.lbDestination.Text = "Destination:";
        // 
        // destinationTable
        // 
        this.destinationTable.AutoSize = true;
        this.destinationTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.destinationTable.Dock = DockStyle.Fill;
        this.destinationTable.ColumnCount = 2;
        this.destinationTable.ColumnStyles.Add(new ColumnStyle());
        this.destinationTable.ColumnStyles.Add(new ColumnStyle());
        this.destinationTable.Controls.Add(this.destinationText, 1, 0);
        this.destinationTable.Controls.Add(this.lbDestination, 0, 0);
        this.destinationTable.RowCount = 1;
        this.destinationTable.RowStyles.Add(new RowStyle());
        // 
        // formatTable
        // 
        this.formatTable.AutoSize = true;
        this.formatTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.formatTable.Dock = DockStyle.Fill;
        this.formatTable.ColumnCount = 2;
        this.formatTable.ColumnStyles.Add(new ColumnStyle());
        this.formatTable.ColumnStyles.Add(new ColumnStyle());
        this.formatTable.Controls.Add(this.radioBtnColumn, 0, 3);
        this.formatTable.Controls.Add(this.cmbGroup, 1, 2);
        this.formatTable.Controls.Add(this.radioBtnDate, 0, 2);
        this.formatTable.Controls.Add(this.radioBtnText, 0, 1);
        this.formatTable.Controls.Add(this.radioBtnGeneral, 0, 0);
        this.formatTable.SetColumnSpan(this.radioBtnColumn, 2);
        this.formatTable.RowCount = 4;
        this.formatTable.RowStyles.Add(new RowStyle());
        this.formatTable.RowStyles.Add(new RowStyle());
        this.formatTable.RowStyles.Add(new RowStyle());
        this.formatTable.RowStyles.Add(new RowStyle());
        this.formatTable.RowStyles.Add(new RowStyle());
        this.formatTable.TabStop = false;
        // 
        // brColDtFormat
        // 
        this.brColDtFormat.Padding = new Padding(6);
        this.brColDtFormat.AutoSize = true;
        this.brColDtFormat.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.brColDtFormat.Controls.Add(this.formatTable);
        this.brColDtFormat.Location = new System.Drawing.Point(3, 27);
        this.brColDtFormat.Name = "gbColumnDataFormat";
        this.brColDtFormat.TabStop = false;
        this.brColDtFormat.Text = "Column data format";
        // 
        // cmbGroup
        // 
        this.cmbGroup.Dock = DockStyle.Fill;
        this.cmbGroup.Margin = new Padding(3, 1, 3, 1);
        this.cmbGroup.FormattingEnabled = true;
        this.cmbGroup.Name = "flattenComboBox1";
        this.cmbGroup.Size = new System.Drawing.Size(81, 21);
        // 
        // radioBtnColumn
        // 
        this.radioBtnColumn.AutoSize = true;
        this.radioBtnColumn.Margin = new Padding(3, 1, 3, 3);
        this.radioBtnColumn.Name = "rbColumn";
        this.radioBtnColumn.Text = "Do not import column (skip)";
        this.radioBtnColumn.UseVisualStyleBackColor = true;
        // 
        // radioBtnDate
        // 
        this.radioBtnDate.AutoSize = true;
        this.radioBtnDate.Margin = new Padding(3, 1, 3, 1);
        this.radioBtnDate.Name = "rbDate";
        this.radioBtnDate.Text = "Date:";
        this.radioBtnDate.UseVisualStyleBackColor = true;
        // 
        // radioBtnText
        // 
        this.radioBtnText.AutoSize = true;
        this.radioBtnText.Margin = new Padding(3, 1, 3, 1);
        this.radioBtnText.Name = "rbText";
        this.radioBtnText.Text = "Text";
        this.radioBtnText.UseVisualStyleBackColor = true;
        // 
        // radioBtnGeneral
        // 
        this.radioBtnGeneral.AutoSize = true;
        this.radioBtnGeneral.Checked = true;
        this.radioBtnGeneral.Margin = new Padding(3, 3, 3, 1);
        this.radioBtnGeneral.Name = "rbGeneral";
        this.radioBtnGeneral.Text = "General";
        this.radioBtnGeneral.UseVisualStyleBackColor = true;
        // 
        // lbDataFormat
        // 
        this.lbDataFormat.AutoSize = true;
        this.lbDataFormat.Location = new System.Drawing.Point(3, 3);
        this.lbDataFormat.Name = "lbDataFormat";
        this.lbDataFormat.Size = new System.Drawing.Size(298, 13);
        this.lbDataFormat.Text = "This screen lets you select each column and set Data Format.";
        // 
        // labelAdvanced
        // 
        this.labelAdvanced.Dock = DockStyle.Fill;
        this.labelAdvanced.Name = "lbAdvanced";
        this.labelAdvanced.Size = new System.Drawing.Size(280, 40);
        this.labelAdvanced.Text = "'General' converts numeric values to number, date values to dates, and all remaining values to text.";
        // 
        // brPreview
        // 
        this.brPreview.Controls.Add(this.previewSpread);
        this.brPreview.Name = "gbDataPreview";
        this.brPreview.TabStop = false;
        this.brPreview.Text = "Data preview";
        // 
        // previewSpread
        // 
        this.previewSpread.AccessibleDescription = "Book1, Sheet1, Row 0, Column 0";
        this.previewSpread.Font = new System.Drawing.Font("Calibri", 11f);
        this.previewSpread.Location = new System.Drawing.Point(10, 30);
        this.previewSpread.Name = "previewSpread";
        this.previewSpread.IsRendering = false;
        this.previewSpread.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
        this.previewSpread.TabStop = false;
        // 
        // btnAdvance
        // 
        this.btnAdvance.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
        this.btnAdvance.Name = "btnAdvanced";
        this.btnAdvance.MinimumSize = new System.Drawing.Size(85, 0);
        this.btnAdvance.Width = 85;
        this.btnAdvance.Text = "Advanced...";
        this.btnAdvance.UseVisualStyleBackColor = true;
        this.btnAdvance.Click += new EventHandler(OnAdvanceClick);
        // 
        // advancedTable
        // 
        this.advancedTable.AutoSize = true;
        this.advancedTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.advancedTable.Dock = DockStyle.Bottom;
        this.advancedTable.ColumnCount = 1;
        this.advancedTable.ColumnStyles.Add(new ColumnStyle());
        this.advancedTable.Controls.Add(this.labelAdvanced, 0, 0);
        this.advancedTable.Controls.Add(this.btnAdvance, 0, 1);
        this.advancedTable.RowCount = 2;
        this.advancedTable.RowStyles.Add(new RowStyle());
        this.advancedTable.RowStyles.Add(new RowStyle());
        this.advancedTable.TabIndex = 7;
        // 
        // mainTable
        // 
        this.mainTable.AutoSize = true;
        this.mainTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.mainTable.Dock = DockStyle.Fill;
        this.mainTable.ColumnCount = 2;
        this.mainTable.ColumnStyles.Add(new ColumnStyle());
        this.mainTable.ColumnStyles.Add(new ColumnStyle());
        this.mainTable.Controls.Add(this.lbDataFormat, 0, 0);
        this.mainTable.Controls.Add(this.brColDtFormat, 0, 1);
        this.mainTable.Controls.Add(this.advancedTable, 1, 1);
        this.mainTable.Controls.Add(this.destinationTable, 0, 2);
        this.mainTable.Controls.Add(this.brPreview, 0, 4);
        this.mainTable.SetColumnSpan(this.lbDataFormat, 2);
        this.mainTable.SetColumnSpan(this.destinationTable, 2);
        this.mainTable.SetColumnSpan(this.brPreview, 2);
        this.mainTable.RowCount = 5;
        this.mainTable.RowStyles.Add(new RowStyle());
        this.mainTable.RowStyles.Add(new RowStyle());
        this.mainTable.RowStyles.Add(new RowStyle());
        this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        this.mainTable.RowStyles.Add(new RowStyle());
        this.mainTable.SizeChanged += new EventHandler(OnResize);
        this.mainTable.TabStop = false;
        this.lbDataFormat.TabStop = false;
        this.lbDestination.TabStop = false;
        this.labelAdvanced.TabStop = false;
        this.radioBtnGeneral.TabIndex = 0;
        this.radioBtnText.TabIndex = 1;
        this.radioBtnDate.TabIndex = 2;
        this.radioBtnColumn.TabIndex = 3;
        this.cmbGroup.TabIndex = 4;
        this.destinationTable.TabIndex = 5;
        this.destinationText.TabIndex = 6;
        this.advancedTable.TabIndex = 7;
        this.btnAdvance.TabIndex = 8;
        // 
        // TextToColumnThirdStep
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.Controls.Add(this.mainTable);
        this.Name = "TextToColumn3rdStepEditor";
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.brColDtFormat.ResumeLayout(false);
        this.brColDtFormat.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)this.previewSpread).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
        this.mainTable.ResumeLayout(false);
        this.formatTable.ResumeLayout(false);
        this.destinationTable.ResumeLayout(false);
        this.advancedTable.ResumeLayout(false);
    }
}
