/*
 * Hosts the third wizard step, where the user picks a data format for each column of already split
 * text and sees it in a small spreadsheet preview. The constructor turns the rows into one preview
 * column per field: sheet row 1 shows each column's format label, row 2 shows the column's values
 * stacked, and row 0 and column 0 are one-pixel spacers. Clicking a preview cell calls
 * SelectColumn, which copies that column's stored ColumnDataType into the radio buttons while _f
 * is set. Changing a radio button or the date combo writes back into _e and the header label.
 * Numeric separators live in a dialog that is created lazily and reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Dialogs;
using System.Drawing;
using Color = GrapeCity.Spreadsheet.Color;

internal class TextToColumnThirdStepEditor : UserControl
{
    /// <summary>
    /// Split rows of source text; rows may have different lengths.
    /// </summary>
    private String[][] _a;
    private WizardBaseDialog _b;
    /// <summary>
    /// Spread that owns the wizard, taken from the dialog at construction.
    /// </summary>
    private RalraNo _c;
    
    /// <summary>
    /// Number of data columns, equal to the longest row's length.
    /// </summary>
    private int _d;
    /// <summary>
    /// Chosen format per data column; index i belongs to sheet column i + 1.
    /// </summary>
    private ColumnDataType[] _e;
    /// <summary>
    /// Set while SelectColumn syncs the controls, so the change handlers ignore the events this
    /// raises.
    /// </summary>
    private bool _f;
    /// <summary>
    /// Numeric settings dialog; it stays null until Advanced is first clicked.
    /// </summary>
    private NumericSettingsDialog _g;

    public TextToColumnThirdStepEditor(WizardBaseDialog wizardDialog, String[][] textArray, String range)
    {
        InitializeComponent();
        ApplyLocalization();
        _a = textArray;
        _b = wizardDialog;
        _c = wizardDialog.ParentSpread;
        // Finds the widest row. For example, rows of lengths 3, 1 and 2 give 3 preview columns.
        int len = textArray.Length;
        int cnt = 0;
        for (int i = 0; i < len; i++)
        {
            if (textArray[i].Length > cnt)
            {
                cnt = textArray[i].Length;
            }
        }

        tbDestination.Text = range;
        _d = cnt;
        _e = new ColumnDataType[_d];
        TextToColumnsPanel.ConfigurePreview(_x, 2, cnt, false);

        flattenComboBox1.Items.AddRange(new object[] {
                                                         ColumnDataType.MDY,
                                                         ColumnDataType.DMY,
                                                         ColumnDataType.YMD,
                                                         ColumnDataType.MYD,
                                                         ColumnDataType.DYM,
                                                         ColumnDataType.YDM});

        flattenComboBox1.SelectedIndex = 0;
        // FillPreview must run before the borders and AutoFit below, because AutoFit sizes columns
        // to the text it has written.
        FillPreview();
        // Makes cell (2,1) active before SelectColumn(1), so SelectColumn has a valid previous
        // cell to restore.
        _x.ActiveSheet.SetActiveCell(2,1);

        Worksheet ws = _x.ActiveSheet.Worksheet;

        _x.ActiveSheet.RowCount = 3;
        // Row 0 and column 0 are one-pixel spacers; that is why data starts at sheet row 1 and
        // column 1.
        ws.Rows[0].RowHeight = 1;
        ws.Columns[0].ColumnWidth = 1;
        ws.Columns[0].Borders[BordersIndex.EdgeRight].LineStyle = BorderLineStyle.Thin;
        if(_d >= 1)
        {
            ((IBorder)ws.Cells[1, 1, 2, _d].Borders).LineStyle = BorderLineStyle.Thin;
        }
        
        ws.Rows[1].Borders[BordersIndex.EdgeBottom].LineStyle = BorderLineStyle.Thin;

        ws.Rows[1].Locked = true;
        ws.Rows[1].Interior.Color = Color.FromArgb(SystemColors.Control.ToArgb());
        // Gives the values row the remaining client height after the header row and the 1-pixel
        // spacer. Wrapping is turned on so the newline-joined values show one per line.
        ws.Rows[2].RowHeight = (int)(_x.ClientSize.Height - ws.Rows[1].Height - 1);
        ws.Rows[2].VerticalAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Top;
        ws.Rows[2].WrapText = true;
        ws.Rows[2].Locked = true;

        if (_d >= 1)
        {
            ws.Columns[1, _d].AutoFit(true, true);
        }

        _x.CellClick += OnPreviewCellClick;
        _x.MouseDown += OnPreviewMouseDown;
        _x.CellDoubleClick += OnPreviewCellDoubleClick;
        _x.FocusRenderer = new SolidFocusIndicatorRenderer(System.Drawing.SystemColors.Window, 1);

        SelectColumn(1);
        // Handlers are attached only after the initial SelectColumn.
        AttachFormatHandlers();

        // If the measured width of columns 0 to _d is narrower than the viewport, the last column
        // takes up the rest so the grid fills the preview.
        double width = ws.LayoutManager.GetDistance(0, _d, 1, false);
        var viewportRectangle = _x.GetViewportRectangle(0,0);
        double diff = viewportRectangle.Width - width;

        if (diff > 0)
        {
            ws.Columns[_d].ColumnWidth += (int)diff;
        }
    }

	/// <summary>
	/// Sizes the preview group box to the layout's fifth row (index 4) and insets the spreadsheet
	/// inside it by 20 and 40 pixels, scaled for DPI.
	/// </summary>
	private void OnLayoutPanelSizeChanged(object sender, EventArgs e)
	{
		int[] rowHeights = tableLayoutPanel1.GetRowHeights();
		if (rowHeights.Length == 0)
		{
			return;
		}
		int result = rowHeights[4];
		groupBox4.Width = tableLayoutPanel1.ClientSize.Width - tableLayoutPanel1.Margin.Vertical;
		groupBox4.Height = result - tableLayoutPanel1.Margin.Horizontal;
		_x.Width = groupBox4.ClientSize.Width - (int)(20f * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor);
		_x.Height = groupBox4.ClientSize.Height - (int)(40f * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor);
	}

	private void OnPreviewMouseDown(object sender, MouseEventArgs e)
    {
        _x.Focus();
    }

    /// <summary>
    /// Cancelling stops the default double-click handling in the preview.
    /// </summary>
    private void OnPreviewCellDoubleClick(object sender, CellClickEventArgs e)
    {
        e.Cancel = true;
    }

    private void AttachFormatHandlers()
    {
        rbGeneral.CheckedChanged += OnDataFormatChanged;
        rbText.CheckedChanged += OnDataFormatChanged;
        rbDate.CheckedChanged += OnDataFormatChanged;
        rbColumn.CheckedChanged += OnDataFormatChanged;
        flattenComboBox1.SelectedIndexChanged += OnDateFormatChanged;
    }

    private void OnPreviewCellClick(object sender, CellClickEventArgs e)
    {
        SelectColumn(e.Column);
        e.Cancel = true;
    }

    /// <summary>
    /// p is a sheet column, so p = 1 is the first data column. Column 0 and the case of no columns
    /// are ignored, and a column beyond the data shows General. Colours are restored on the old
    /// active cell before Select moves the active cell, so the old column's highlight is cleared
    /// and the new one is drawn in inverted colours.
    /// </summary>
    private void SelectColumn(int p)
    {
        if (_e.Length == 0 || p < 1)
        {
            return;
        }

        if (_e.Length < p)
        {
            rbGeneral.Checked = true;
            return;
        }

        _f = true;
        switch (_e[p - 1])
        {
            case ColumnDataType.General:
                rbGeneral.Checked = true;
                break;
            case ColumnDataType.Text:
                rbText.Checked = true;
                break;
            case ColumnDataType.Skip:
                rbColumn.Checked = true;
                break;
            // Every value other than General, Text and Skip is a date order, so it checks Date and
            // selects the same value in the combo.
            default:
                rbDate.Checked = true;
                flattenComboBox1.SelectedItem = _e[p - 1];
                break;
        }

        Worksheet ws = (Worksheet)(this._x.ActiveSheet.AsWorksheet());
        var interior = ws.Cells[2, ws.ActiveCell.Column].Interior;
        interior.Color = Color.Window;

        ws.Cells[2, ws.ActiveCell.Column].Font.Color = Color.WindowText;

        ws.Cells[2, p].Interior.Color = Color.WindowText;
        ws.Cells[2, p].Font.Color = Color.Window;
        ws.Cells[2, p].Select();

        _f = false;
    }

    /// <summary>
    /// Picking a date order implies the Date format. The explicit call is needed because
    /// CheckedChanged does not fire when Date is already checked.
    /// </summary>
    private void OnDateFormatChanged(object sender, EventArgs e)
    {
        if (_f)
        {
            return;
        }

        rbDate.Checked = true;
        OnDataFormatChanged(rbDate, new EventArgs());
    }

    /// <summary>
    /// CheckedChanged fires on the button being unchecked as well as on the one being checked. Only
    /// the checked one is acted on. For example, going from General to Text ignores rbGeneral's
    /// event and stores Text for the active column minus one.
    /// </summary>
    private void OnDataFormatChanged(object sender, EventArgs e)
    {
        if (_f)
        {
            return;
        }

        Worksheet ws = _x.ActiveSheet.Worksheet;
        int p = ws.ActiveCell.Column - 1;
        System.Windows.Forms.RadioButton rb = (System.Windows.Forms.RadioButton)sender;
        if (p >= 0 && p < _e.Length && rb.Checked)
        {
            if (sender == rbColumn)
            {
                _e[p] = ColumnDataType.Skip;
            }
            else if (sender == rbGeneral)
            {
                _e[p] = ColumnDataType.General;
            }
            else if (sender == rbText)
            {
                _e[p] = ColumnDataType.Text;
            }
            else
            {
                _e[p] = (ColumnDataType)flattenComboBox1.SelectedItem;
            }

            // Refreshes the header label of the same sheet column.
            if (p + 1 < ws.ColumnCount)
                ws.Cells[1, p + 1].Value = ConvertColumnDataTypeToString(_e[p]);
        }
    }

    private void FillPreview()
    {
        _x.AutoFitColumnOptions = PreferredSizeColumnOptions.ExcludeHeaders;

        var ws = _x.ActiveSheet.Worksheet;

        int cnt = 0;
        int len = _a.Length;
        // Builds one column at a time from position p of each row; a row too short for p leaves a
        // null entry. For example, rows ["a","b"] and ["c"] give "a⏎c" for column 1 and "b⏎" for
        // column 2. Every column starts as General.
        for (int p = 0; p < _d; p++)
        {
            String[] array = new String[len];
            for (int i = 0; i < len; i++)
            {
                String[] rowData = _a[i];
                if (p < rowData.Length)
                {
                    array[i] = rowData[p];
                }
            }
			
            String str = string.Join(Environment.NewLine, array);

            _e[p] = ColumnDataType.General;
            ws.SetValue(2, p + 1, str);

            ws.Cells[1, p + 1].Value = ConvertColumnDataTypeToString(_e[p]);
            // cnt adds the width of column _d once per data column. If the total is under the
            // client width minus 30, column _d is widened.
            cnt += ws.Columns[_d].ColumnWidth;
        }

        if (cnt < _x.ClientSize.Width - 30)
        {
            ws.Columns[_d].ColumnWidth = _x.ClientSize.Width - ws.Columns[_d].ColumnWidth - 30;
        }
    }

    private void ApplyLocalization()
    {
        MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof (TextToColumnThirdStepEditor));
        groupBox2.Text = rm.GetString("groupBox.ColumnDataFormat");
        rbColumn.Text = rm.GetString("groupBox.SkipColumn");
        rbDate.Text = rm.GetString("groupBox.Date");
        rbText.Text = rm.GetString("groupBox.Text");
        rbGeneral.Text = rm.GetString("groupBox.General");
        label1.Text = rm.GetString("label.ColumnDataFormat");
        label3.Text = rm.GetString("label.Advanced");
        btnAdvanced.Text = rm.GetString("btn.Advanced");
        lbDestination.Text = rm.GetString("label.Destination");
        groupBox4.Text = rm.GetString("label.DataPreview");
    }

    /// <summary>
    /// Looks up localized labels for General, Text and Skip. Date orders fall back to the enum
    /// name, such as "MDY".
    /// </summary>
    private String ConvertColumnDataTypeToString(ColumnDataType p)
    {
        MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof (TextToColumnThirdStepEditor));
        switch (p)
        {
            case ColumnDataType.General:
                return rm.GetString("ColumnDataType.General");
            case ColumnDataType.Text:
                return rm.GetString("ColumnDataType.Text");
            case ColumnDataType.Skip:
                return rm.GetString("ColumnDataType.Skip");
        }

        return p.ToString();
    }

    /// <summary>
    /// Takes a snapshot of the current values, or the defaults if the dialog does not exist yet,
    /// before showing it. Any result other than OK puts them back. The dialog is reused, so
    /// confirmed settings carry over to later openings.
    /// </summary>
    private void OnAdvancedClick(object sender, EventArgs e)
    {
        String decimalSep = DecimalSeparator;
        String thousandsSep = ThousandsSeparator;
        bool trimSpaces = TrimSpaces;

        if (_g == null)
        {
            _g = new NumericSettingsDialog();
        }
        
        _g.ShowDialog(this);

        if (_g.DialogResult != System.Windows.Forms.DialogResult.OK)
        {
            DecimalSeparator = decimalSep;
            ThousandsSeparator = thousandsSep;
            TrimSpaces = trimSpaces;
        }
    }

    public String DecimalSeparator
    {
        get
        {
            if (_g == null)
            {
                return ".";
            }
            return _g.DecimalSeparator;
        }
        set
        {
            _g.DecimalSeparator = value;
        }
    }

    public String ThousandsSeparator
    {
        get
        {
            if (_g == null)
            {
                return ",";
            }
            return _g.ThousandsSeparator;
        }
        set
        {
            _g.ThousandsSeparator = value;
        }
    }

    /// <summary>
    /// Backed by the dialog's TrailingMinus property. Defaults to true before the dialog exists.
    /// </summary>
    public bool TrimSpaces
    {
        get
        {
            if (_g == null)
            {
                return true;
            }
            return _g.TrailingMinus;
        }
        set
        {
            _g.TrailingMinus = value;
        }
    }

    /// <summary>
    /// Returns the live array rather than a copy, so later edits in this control show through it.
    /// </summary>
    public ColumnDataType[] ColumnDataTypes
    {
        get
        {
            return _e;
        }
    }

    /// <summary>
    /// Starts as the range passed to the constructor and reflects whatever the user types.
    /// </summary>
    public String Destination
    {
        get
        {
            return tbDestination.Text;
        }
    }

    private IContainer components = null;

    private ModelessTextBox tbDestination;
    private GroupBox groupBox2;
    private TableLayoutPanel tableLayoutPanel5;
    private TableLayoutPanel tableLayoutPanel3;
    private TableLayoutPanel tableLayoutPanel2;
    private TableLayoutPanel tableLayoutPanel1;
    private RadioButton rbColumn;
    private RadioButton rbDate;
    private RadioButton rbText;
    private RadioButton rbGeneral;
    private Label label1;
    private GrayBorderComboBox flattenComboBox1;
    private Label label3;
    private Label lbDestination;
    private GroupBox groupBox4;
    private LockedSpread _x;
    private SheetView page;
    private Button btnAdvanced;

    /// <summary>
    /// Disposes the designer container, then the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);

    }
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
		ComponentResourceManager resources = new ComponentResourceManager(typeof(TextToColumnThirdStepEditor));
		this.tbDestination = new FarPoint.Win.Spread.ModelessTextBox();
		this.groupBox2 = new System.Windows.Forms.GroupBox();
		this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.rbColumn = new System.Windows.Forms.RadioButton();
		this.rbDate = new System.Windows.Forms.RadioButton();
		this.rbText = new System.Windows.Forms.RadioButton();
		this.rbGeneral = new System.Windows.Forms.RadioButton();
		this.label1 = new System.Windows.Forms.Label();
		this.flattenComboBox1 = new GrayBorderComboBox();
		this.label3 = new System.Windows.Forms.Label();
		this.lbDestination = new System.Windows.Forms.Label();
		this.groupBox4 = new System.Windows.Forms.GroupBox();
		this._x = new LockedSpread(null, true);
		this.page = this._x.GetSheet(0);
		this.btnAdvanced = new System.Windows.Forms.Button();
		this.groupBox2.SuspendLayout();
		this.tableLayoutPanel5.SuspendLayout();
		this.tableLayoutPanel3.SuspendLayout();
		this.tableLayoutPanel2.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		this.groupBox4.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this._x).BeginInit();
		this.SuspendLayout();
		// 
		// tbDestination
		// 
		this.tbDestination.AutoExcludeSheetName = true;
		this.tbDestination.AutoIncludeEqualSign = false;
		this.tbDestination.DisableText = "";
		this.tbDestination.FormulaAsRelative = false;
		this.tbDestination.IsCompact = false;
		this.tbDestination.LastText = "";
		this.tbDestination.Name = "tbDestination";
		this.tbDestination.Width = 200;
		this.tbDestination.Anchor = ((AnchorStyles.Left | AnchorStyles.Right));
		// 
		// lbDestination
		// 
		this.lbDestination.AutoSize = true;
		this.lbDestination.Dock = System.Windows.Forms.DockStyle.Left;
		this.lbDestination.Name = "lbDestination";
		this.lbDestination.Text = "Destination:";
		this.lbDestination.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

		// 
		// tableLayoutPanel5
		// 
		this.tableLayoutPanel5.AutoSize = true;
		this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel5.ColumnCount = 2;
		this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel5.Controls.Add(this.lbDestination, 0, 0);
		this.tableLayoutPanel5.Controls.Add(this.tbDestination, 1, 0);
		this.tableLayoutPanel5.RowCount = 1;
		this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());

		// 
		// tableLayoutPanel2
		// 
		this.tableLayoutPanel2.AutoSize = true;
		this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel2.ColumnCount = 2;
		this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel2.Controls.Add(this.rbColumn, 0, 3);
		this.tableLayoutPanel2.Controls.Add(this.flattenComboBox1, 1, 2);
		this.tableLayoutPanel2.Controls.Add(this.rbDate, 0, 2);
		this.tableLayoutPanel2.Controls.Add(this.rbText, 0, 1);
		this.tableLayoutPanel2.Controls.Add(this.rbGeneral, 0, 0);
		this.tableLayoutPanel2.SetColumnSpan(this.rbColumn, 2);
		this.tableLayoutPanel2.RowCount = 4;
		this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel2.TabStop = false;

		// 
		// groupBox2
		// 
		this.groupBox2.Padding = new System.Windows.Forms.Padding(6);
		this.groupBox2.AutoSize = true;
		this.groupBox2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.groupBox2.Controls.Add(this.tableLayoutPanel2);
		this.groupBox2.Location = new System.Drawing.Point(3, 27);
		this.groupBox2.Name = "gbColumnDataFormat";
		this.groupBox2.TabStop = false;
		this.groupBox2.Text = "Column data format";
		// 
		// flattenComboBox1
		// 
		this.flattenComboBox1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.flattenComboBox1.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
		this.flattenComboBox1.FormattingEnabled = true;
		this.flattenComboBox1.Name = "flattenComboBox1";
		this.flattenComboBox1.Size = new Size(81, 21);
		// 
		// rbColumn
		// 
		this.rbColumn.AutoSize = true;
		this.rbColumn.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
		this.rbColumn.Name = "rbColumn";
		this.rbColumn.Text = "Do not import column (skip)";
		this.rbColumn.UseVisualStyleBackColor = true;
		// 
		// rbDate
		// 
		this.rbDate.AutoSize = true;
		this.rbDate.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
		this.rbDate.Name = "rbDate";
		this.rbDate.Text = "Date:";
		this.rbDate.UseVisualStyleBackColor = true;
		// 
		// rbText
		// 
		this.rbText.AutoSize = true;
		this.rbText.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
		this.rbText.Name = "rbText";
		this.rbText.Text = "Text";
		this.rbText.UseVisualStyleBackColor = true;
		// 
		// rbGeneral
		// 
		this.rbGeneral.AutoSize = true;
		this.rbGeneral.Checked = true;
		this.rbGeneral.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
		this.rbGeneral.Name = "rbGeneral";
		this.rbGeneral.Text = "General";
		this.rbGeneral.UseVisualStyleBackColor = true;
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(3, 3);
		this.label1.Name = "lbDataFormat";
		this.label1.Size = new System.Drawing.Size(298, 13);
		this.label1.Text = "This screen lets you select each column and set Data Format.";
		// 
		// label3
		// 
		this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
		this.label3.Name = "lbAdvanced";
		this.label3.Size = new System.Drawing.Size(280, 40);
		this.label3.Text = "\'General\' converts numeric values to number, date values to dates, and all remaining values to text.";
		// 
		// groupBox4
		// 
		this.groupBox4.Controls.Add(this._x);
		this.groupBox4.Name = "gbDataPreview";
		this.groupBox4.TabStop = false;
		this.groupBox4.Text = "Data preview";
		// 
		// previewSpread
		// 
		this._x.AccessibleDescription = "Book1, Sheet1, Row 0, Column 0";
		this._x.Font = new System.Drawing.Font("Calibri", 11F);
		this._x.Location = new System.Drawing.Point(10, 30);
		this._x.Name = "previewSpread";
		this._x.IsDirty = false;
		this._x.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
		this._x.TabStop = false;
		// 
		// btnAdvanced
		// 
		this.btnAdvanced.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom));
		this.btnAdvanced.Name = "btnAdvanced";
		this.btnAdvanced.MinimumSize = new Size(85, 0);
		this.btnAdvanced.Width = 85;
		this.btnAdvanced.Text = "Advanced...";
		this.btnAdvanced.UseVisualStyleBackColor = true;
		this.btnAdvanced.Click += new System.EventHandler(this.OnAdvancedClick);
		// 
		// tableLayoutPanel3
		// 
		this.tableLayoutPanel3.AutoSize = true;
		this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.tableLayoutPanel3.ColumnCount = 1;
		this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel3.Controls.Add(this.label3, 0, 0);
		this.tableLayoutPanel3.Controls.Add(this.btnAdvanced, 0, 1);
		this.tableLayoutPanel3.RowCount = 2;
		this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel3.TabIndex = 7;
		// 
		// tableLayoutPanel1
		// 
		this.tableLayoutPanel1.AutoSize = true;
		this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel1.ColumnCount = 2;
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 1);
		this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 1);
		this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel5, 0, 2);
		this.tableLayoutPanel1.Controls.Add(this.groupBox4, 0, 4);
		this.tableLayoutPanel1.SetColumnSpan(this.label1, 2);
		this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel5, 2);
		this.tableLayoutPanel1.SetColumnSpan(this.groupBox4, 2);
		this.tableLayoutPanel1.RowCount = 5;
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.SizeChanged += this.OnLayoutPanelSizeChanged;
		this.tableLayoutPanel1.TabStop = false;


		// 
		// TextToColumn3rdStepEditor
		// 
		this.label1.TabStop = false;
		this.lbDestination.TabStop = false;
		this.label3.TabStop = false;
		this.rbGeneral.TabIndex = 0;
		this.rbText.TabIndex = 1;
		this.rbDate.TabIndex = 2;
		this.rbColumn.TabIndex = 3;
		this.flattenComboBox1.TabIndex = 4;
		this.tableLayoutPanel5.TabIndex = 5;
		this.tbDestination.TabIndex = 6;
		this.tableLayoutPanel3.TabIndex = 7;
		this.btnAdvanced.TabIndex = 8;

		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.Controls.Add(this.tableLayoutPanel1);
		this.Name = "TextToColumn3rdStepEditor";
		this.AutoSize = true;
		this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.groupBox2.ResumeLayout(false);
		this.groupBox2.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this._x)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
		tableLayoutPanel1.ResumeLayout(false);
		tableLayoutPanel2.ResumeLayout(false);
		tableLayoutPanel5.ResumeLayout(false);
		tableLayoutPanel3.ResumeLayout(false);


	}
    #endregion
}
