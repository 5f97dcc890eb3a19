/*
 * Shows one step of a text-to-columns dialog: the user picks delimiters, whether consecutive
 * delimiters merge, and a text qualifier, and a preview sheet shows how the input lines split. The
 * constructor seeds the controls from its arguments, prepares the preview, renders it once, and
 * only then attaches the event handlers, so the initial assignments do not trigger extra
 * refreshes. Every change handler ends in ShowColumnCount, which rebuilds the preview from the
 * original lines. lastColumnCount carries the previous split width between refreshes. The
 * read-only properties return the current choices straight from the controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

internal class TextToColumnStep2Control : UserControl
{
    #region Fields

    /// <summary>
    /// The original input lines, one per preview row; they are never modified, so each refresh can
    /// start from them again.
    /// </summary>
    private string[] dataStrings;
    /// <summary>
    /// Number of split columns produced by the previous refresh, used to clear exactly those cells
    /// before the next split.
    /// </summary>
    private int lastColumnCount;
    private System.ComponentModel.IContainer components;
    private Label lblTitle;
    private GroupBox grbDelimiter;
    private CheckBox ckbOther;
    private CheckBox ckbSpace;
    private CheckBox ckbComma;
    private CheckBox ckbSemicolon;
    private CheckBox ckbTab;
    private CheckBox ckbTreat;
    private Label lblTextQualifier;
    private ComboBox cbbTextQualifier;
    private GroupBox grbDataPreview;
    private OtherDelimiterTextBox txtOther;
    internal PreviewSpread previewSpread;
    private TableLayoutPanel tlpLayout2;
    private TableLayoutPanel tlpLayout;
    private TableLayoutPanel tlpRight;

    #endregion Fields

    #region Constructor
    internal TextToColumnStep2Control(string[] dataStrings, bool isTab, bool isSemicolon, bool isComma, bool isSpace, bool isOther, bool treatConsecutiveDelimitersAsOne, char other, TextQualifier textQualifier)
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();

        // Resource
        FarPoint.MultilingualResourcesManager resource = new FarPoint.MultilingualResourcesManager(typeof(TextToColumnStep2Control));
        // Item order fixes the index mapping used below: 0 is double quote, 1 is single quote, 2
        // is the localized "none" entry wrapped in braces.
        this.cbbTextQualifier.Items.AddRange(new object[] { "\"", "'", "{" + resource.GetString("TextToColumnStep2.QualifierNone") + "}" });

        // Step 1
        this.ckbTab.Checked = isTab;
        this.ckbSemicolon.Checked = isSemicolon;
        this.ckbComma.Checked = isComma;
        this.ckbSpace.Checked = isSpace;
        this.ckbOther.Checked = isOther;
        this.ckbTreat.Checked = treatConsecutiveDelimitersAsOne;

        // Step 2
        this.txtOther.Text = other.ToString() ?? "";
        // The index mirrors the item order above; DoubleQuotation and any other unmatched value
        // keep index 0.
        int textQualifierIndex = 0;
        switch (textQualifier)
        {
            case TextQualifier.None:
                textQualifierIndex = 2;
                break;
            case TextQualifier.SingleQuotation:
                textQualifierIndex = 1;
                break;
        }
        this.cbbTextQualifier.SelectedIndex = textQualifierIndex;

        TextToColumnsPanel.ConfigureSpread(this.previewSpread, dataStrings.Length, 1, false);
        this.dataStrings = dataStrings;
        InitializeComponentStrings();

        // Done after InitializeComponentStrings because the localized label text changes the
        // label's auto-sized width; the combo box sits 5 pixels to its right.
        this.cbbTextQualifier.Left = this.lblTextQualifier.Right + 5;
        ShowColumnCount();
        AddEventHandlers();
    }
    #endregion Constructor

    #region Initialize

    private void AddEventHandlers()
    {
        this.txtOther.TextChanged += TextBox_TextChanged;
        this.txtOther.KeyDown += TextBox_KeyDown;
        this.ckbOther.CheckedChanged += RefreshPreview;
        this.ckbSpace.CheckedChanged += RefreshPreview;
        this.ckbComma.CheckedChanged += RefreshPreview;
        this.ckbSemicolon.CheckedChanged += RefreshPreview;
        this.ckbTab.CheckedChanged += RefreshPreview;
        this.ckbTreat.CheckedChanged += CkbTreat_CheckedChanged;
        this.cbbTextQualifier.SelectedIndexChanged += CbbTextQualifier_SelectedIndexChanged;
    }

    private void InitializeComponentStrings()
    {
        FarPoint.MultilingualResourcesManager resManager = new FarPoint.MultilingualResourcesManager(typeof(TextToColumnStep2Control));
        this.grbDelimiter.Text = resManager.GetString("TextToColumnStep2.GroupDelimiterTitle");
        this.ckbTab.Text = resManager.GetString("TextToColumnStep2.CheckboxTab");
        this.ckbSemicolon.Text = resManager.GetString("TextToColumnStep2.CheckboxSemicolon");
        this.ckbComma.Text = resManager.GetString("TextToColumnStep2.CheckboxComma");
        this.ckbSpace.Text = resManager.GetString("TextToColumnStep2.CheckboxSpace");
        this.ckbOther.Text = resManager.GetString("TextToColumnStep2.CheckboxOther");
        this.ckbTreat.Text = resManager.GetString("TextToColumnStep2.CheckboxTreat");
        this.lblTextQualifier.Text = resManager.GetString("TextToColumnStep2.TextQualifier");
        this.grbDataPreview.Text = resManager.GetString("TextToColumnStep2.GroupDataPreviewTitle");
        this.lblTitle.Text = resManager.GetString("TextToColumnStep2.Title");
    }

    #endregion Initialize

    #region Methods

    #region Clear

    /// <summary>
    /// Rebuilds the whole preview: column 1 holds the source text, split results fill columns 1 to
    /// N, and column 0 carries no split data.
    /// </summary>
    private void ShowColumnCount()
    {
        var worksheet = previewSpread.ActiveSheet.Worksheet;
        var inputCount = dataStrings.Length;
        for (int i = 0; i < inputCount; i++)
        {
            // Column 1 is rewritten on every call so the split always starts from the unsplit
            // lines, not from the result of a previous split.
            worksheet.SetValue(i, 1, dataStrings[i]);
        }

        // Clear
        var lastCount = this.lastColumnCount;
        if (lastCount > 1)
        {
            // Clears columns 2 through lastCount; for example, a previous 3-column split clears 2
            // columns starting at column 2. Column 1 needs no clearing because it was just
            // rewritten.
            worksheet.Clear(0, 2, inputCount, lastCount - 1, ManipulationOptions.Data);
        }

        // Calculation
        var other = this.OtherDelimiter;
        var columnCount = worksheet.GetTextToColumnsCount(
            0, 1, inputCount, 1, TextParsingType.Delimited, null,
            this.ckbTreat.Checked, this.ckbTab.Checked, this.ckbSemicolon.Checked, this.ckbComma.Checked, this.ckbSpace.Checked, this.ckbOther.Checked,
            other, this.TextQualifier);
        // One extra column for column 0; a 3-way split gives ColumnCount 4 and a last data column
        // at index 3.
        var currentCount = columnCount + 1;
        worksheet.ColumnCount = currentCount;

        // Column data types
        var dataTypes = new Tuple<int, ColumnDataType>[columnCount];
        for (int i = 0; i < columnCount; i++)
        {
            dataTypes[i] = new Tuple<int, ColumnDataType>(i, ColumnDataType.GeneralReadingOrder);
        }
        // Splitting only runs when at least one column was counted; with zero the sheet keeps a
        // single column.
        if (currentCount > 1)
        {
            worksheet.Cells[0, 1, inputCount - 1, 1].TextToColumns(
                            0, 1, TextParsingType.Delimited, this.TextQualifier,
                            this.ckbTreat.Checked, this.ckbTab.Checked, this.ckbSemicolon.Checked, this.ckbComma.Checked, this.ckbSpace.Checked, this.ckbOther.Checked,
                            other, dataTypes, '.', ',', false);
        }

        // Stored after the split so the next refresh knows how many old result columns to clear.
        this.lastColumnCount = columnCount;

        var lastColumn = currentCount - 1;
        worksheet.Columns[lastColumn].Borders[BordersIndex.EdgeRight].LineStyle = BorderLineStyle.None;

        TextToColumnsPanel.FormatBorders(worksheet);

        // Autofit
        if (currentCount > 1)
        {
            // Autofit covers only the data columns 1 through lastColumn and is skipped when there
            // are none; rows are always fitted.
            worksheet.Columns[1, lastColumn].AutoFit(true, true);
        }
        worksheet.Rows.AutoFit(true, true);
    }

    #endregion  Clear

    #region Layout

    /// <summary>
    /// Sheet text group's Layout
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GrpDataPreview_SizeChanged(object sender, EventArgs e)
    {
        // Attached to tlpLayout.SizeChanged; before the first layout pass there are no row heights
        // yet, so the method returns early.
        int[] layoutHeihts = this.tlpLayout.GetRowHeights();
        if (layoutHeihts.Length == 0)
            return;

        // Row 3 of tlpLayout holds the preview group (row 2 is the fixed 20-pixel spacer).
        int rowHeight = layoutHeihts[3];

        this.grbDataPreview.Width = this.tlpLayout.ClientSize.Width - this.tlpLayout.Margin.Vertical;
        this.grbDataPreview.Height = rowHeight - this.tlpLayout.Margin.Horizontal;

        // Insets of 20 and 40 pixels are scaled by DPIUtils.ScaleFactor; at a factor of 1.5 they
        // become 30 and 60.
        this.previewSpread.Width = this.grbDataPreview.ClientSize.Width - (int)(20f * DPIUtils.ScaleFactor);
        this.previewSpread.Height = this.grbDataPreview.ClientSize.Height - (int)(40f * DPIUtils.ScaleFactor);
    }

    #endregion Layout

    #region Events

    private void BtnDelete_Click(object sender, EventArgs e)
    {
        this.cbbTextQualifier.SelectedIndex = 0;
    }

    #region Preview

    private void RefreshPreview(object sender, System.EventArgs e)
    {
        ShowColumnCount();
    }

    #endregion  Preview

    #region TxtOther

    /// <summary>
    /// A callback when the other delimiter is changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TextBox_TextChanged(object sender, System.EventArgs e)
    {
        // Typing a character ticks the Other box first; that raises CheckedChanged, which already
        // refreshes, so returning here avoids a second refresh.
        if (this.ckbOther.Checked == false)
        {
            this.ckbOther.Checked = true;
            return;
        }

        ShowColumnCount();
    }

    /// <summary>
    /// A callback when a key is pressed in the other text box
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
        var textBox = this.txtOther;
        // Ctrl+J stores a line break as the delimiter; setting Text in code is not limited by
        // MaxLength, so the two-character newline fits. OtherDelimiter maps it back to '\n'.
        if (e.KeyCode == Keys.J && e.Modifiers == Keys.Control)
        {
            if (textBox.Text.Length == 0 || textBox.SelectionLength != 0)
            {
                var crlf = Environment.NewLine;
                textBox.Text = crlf;
                // Places the caret after the inserted newline; the Text assignment has already
                // raised TextChanged and refreshed the preview.
                textBox.Select(crlf.Length, 0);
            }
        }
    }
    #endregion

    #region CkbTreat 、cbbTextQualifier

    /// <summary>
    /// A callback when the consecutive delimiter option is changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CkbTreat_CheckedChanged(object sender, System.EventArgs e)
    {
        ShowColumnCount();
    }

    /// <summary>
    /// A callback when the text qualifier is selected
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CbbTextQualifier_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        ShowColumnCount();
    }

    #endregion CkbTreat、CbbTextQualifier

    #endregion Events

    #endregion Methods

    #region Properties

    public bool TabDelimiter
    {
        get
        {
            return this.ckbTab.Checked;
        }
    }

    public bool SemicolonDelimiter
    {
        get
        {
            return this.ckbSemicolon.Checked;
        }
    }

    public bool CommaDelimiter
    {
        get
        {
            return this.ckbComma.Checked;
        }
    }

    public bool SpaceDelimiter
    {
        get
        {
            return this.ckbSpace.Checked;
        }
    }

    public bool OtherDelimiterChecked
    {
        get
        {
            return this.ckbOther.Checked;
        }
    }

    /// <summary>
    /// Empty text yields char 0, Environment.NewLine yields '\n', and any other text yields its
    /// first character.
    /// </summary>
    public char OtherDelimiter
    {
        get
        {
            var text = this.txtOther.Text;
            if (string.IsNullOrEmpty(text))
            {
                return (char)0;
            }
            else if (text == Environment.NewLine)
            {
                return '\n';
            }
            else
            {
                return text[0];
            }
        }
    }

    public bool TreatConsecutiveDelimitersAsOne
    {
        get
        {
            return this.ckbTreat.Checked;
        }
    }

    /// <summary>
    /// Maps the selected item back by its string, so the braced "none" entry and a missing
    /// selection both fall to None.
    /// </summary>
    public TextQualifier TextQualifier
    {
        get
        {
            var item = this.cbbTextQualifier.SelectedItem;
            switch (item as string)
            {
                case "'":
                    return TextQualifier.SingleQuotation;
                case "\"":
                    return TextQualifier.DoubleQuotation;
                default:
                    return TextQualifier.None;
            }
        }
    }
    #endregion Properties

    #region Dispose

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion  Dispose

    #region Designer

    /// <summary>
    /// tlpLayout uses four rows: the title, the delimiter group beside tlpRight, a fixed 20-pixel
    /// spacer, and the preview group that GrpDataPreview_SizeChanged resizes.
    /// </summary>
    private void InitializeComponent()
    {
        this.tlpLayout = new TableLayoutPanel();
        this.tlpLayout2 = new TableLayoutPanel();
        this.tlpRight = new TableLayoutPanel();
        this.lblTitle = new Label();
        this.grbDelimiter = new GroupBox();

        this.txtOther = new OtherDelimiterTextBox();
        this.ckbOther = new CheckBox();
        this.ckbSpace = new CheckBox();
        this.ckbComma = new CheckBox();
        this.ckbSemicolon = new CheckBox();
        this.ckbTab = new CheckBox();
        this.ckbTreat = new CheckBox();
        this.lblTextQualifier = new Label();
        this.cbbTextQualifier = new ComboBox();
        this.grbDataPreview = new GroupBox();
        this.previewSpread = new PreviewSpread(null, false);

        this.tlpLayout2.SuspendLayout();
        this.tlpLayout.SuspendLayout();
        this.tlpRight.SuspendLayout();
        this.grbDelimiter.SuspendLayout();
        this.grbDataPreview.SuspendLayout();

        ((System.ComponentModel.ISupportInitialize)(this.previewSpread)).BeginInit();
        this.SuspendLayout();
        //
        // lblTitle
        //
        this.lblTitle.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.MaximumSize = new Size(500, 0);
        this.lblTitle.AutoSize = true;
        this.lblTitle.TabIndex = 0;
        this.lblTitle.Text = "This screen lets you set the delimiters your data contains.  You can see how your text is affected in the preview below.";
        // 
        // tlpLayout2
        // 
        this.tlpLayout2.AutoSize = true;
        this.tlpLayout2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tlpLayout2.Dock = DockStyle.Fill;
        this.tlpLayout2.ColumnCount = 2;
        this.tlpLayout2.ColumnStyles.Add(new ColumnStyle());  //0
        this.tlpLayout2.ColumnStyles.Add(new ColumnStyle());  //0
        this.tlpLayout2.Controls.Add(this.ckbTab, 0, 0);
        this.tlpLayout2.Controls.Add(this.ckbSemicolon, 0, 1);
        this.tlpLayout2.Controls.Add(this.ckbComma, 0, 2);
        this.tlpLayout2.Controls.Add(this.ckbSpace, 0, 3);
        this.tlpLayout2.Controls.Add(this.ckbOther, 0, 4);
        this.tlpLayout2.Controls.Add(this.txtOther, 1, 4);
        this.tlpLayout2.SetColumnSpan(this.ckbTab, 2);
        this.tlpLayout2.SetColumnSpan(this.ckbComma, 2);
        this.tlpLayout2.SetColumnSpan(this.ckbSemicolon, 2);
        this.tlpLayout2.SetColumnSpan(this.ckbSpace, 2);

        this.tlpLayout2.RowCount = 5;
        this.tlpLayout2.RowStyles.Add(new RowStyle());  //0
        this.tlpLayout2.RowStyles.Add(new RowStyle());  //0
        this.tlpLayout2.RowStyles.Add(new RowStyle());  //0
        this.tlpLayout2.RowStyles.Add(new RowStyle());  //0
        this.tlpLayout2.RowStyles.Add(new RowStyle());  //0

        this.grbDelimiter.Controls.Add(this.tlpLayout2);
        this.grbDelimiter.Name = "grbDelimiter";
        this.grbDelimiter.AutoSize = true;
        this.grbDelimiter.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.grbDelimiter.TabIndex = 0;
        this.grbDelimiter.TabStop = false;
        this.grbDelimiter.Text = "Delimiters";
        // 
        // txtOther
        // 
        this.txtOther.Dock = DockStyle.Fill;
        this.txtOther.Margin = new Padding(3, 1, 3, 3);
        this.txtOther.Name = "txtOther";
        this.txtOther.Size = new System.Drawing.Size(30, 20);
        this.txtOther.Multiline = true;
        this.txtOther.MaxLength = 1;
        this.txtOther.TabIndex = 6;
        // 
        // ckbOther
        // 
        this.ckbOther.AutoSize = true;
        this.ckbOther.Margin = new Padding(3, 1, 3, 3);
        this.ckbOther.Name = "ckbOther";
        this.ckbOther.TabIndex = 5;
        this.ckbOther.Text = "&Other:";
        this.ckbOther.UseVisualStyleBackColor = true;
        // 
        // ckbSpace
        // 
        this.ckbSpace.AutoSize = true;
        this.ckbSpace.Margin = new Padding(3, 1, 3, 1);
        this.ckbSpace.Name = "ckbSpace";
        this.ckbSpace.TabIndex = 4;
        this.ckbSpace.Text = "&Space";
        this.ckbSpace.UseVisualStyleBackColor = true;
        // 
        // ckbComma
        // 
        this.ckbComma.AutoSize = true;
        this.ckbComma.Margin = new Padding(3, 1, 3, 1);
        this.ckbComma.Name = "ckbComma";
        this.ckbComma.TabIndex = 3;
        this.ckbComma.Text = "&Comma";
        this.ckbComma.UseVisualStyleBackColor = true;
        // 
        // ckbSemicolon
        // 
        this.ckbSemicolon.AutoSize = true;
        this.ckbSemicolon.Margin = new Padding(3, 1, 3, 1);
        this.ckbSemicolon.Name = "ckbSemicolon";
        this.ckbSemicolon.TabIndex = 2;
        this.ckbSemicolon.Text = "Se&micolon";
        this.ckbSemicolon.UseVisualStyleBackColor = true;
        // 
        // ckbTab
        // 
        this.ckbTab.AutoSize = true;
        this.ckbTab.Margin = new Padding(3, 3, 3, 1);
        this.ckbTab.Name = "ckbTab";
        this.ckbTab.TabIndex = 1;
        this.ckbTab.Text = "&Tab";
        this.ckbTab.UseVisualStyleBackColor = true;
        // 
        // tlpRight
        //
        this.tlpRight.AutoSize = true;
        this.tlpRight.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tlpRight.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.tlpRight.ColumnCount = 2;
        this.tlpRight.ColumnStyles.Add(new ColumnStyle());  //0
        this.tlpRight.ColumnStyles.Add(new ColumnStyle());  //0
        this.tlpRight.Controls.Add(this.ckbTreat, 0, 0);
        this.tlpRight.Controls.Add(this.lblTextQualifier, 0, 1);
        this.tlpRight.Controls.Add(this.cbbTextQualifier, 1, 1);
        this.tlpRight.SetColumnSpan(this.ckbTreat, 2);
        this.tlpRight.RowCount = 2;
        this.tlpRight.RowStyles.Add(new RowStyle());  //0
        this.tlpRight.RowStyles.Add(new RowStyle());  //0
        // 
        // ckbTreat
        //
        this.ckbTreat.AutoSize = true;
        this.ckbTreat.Name = "ckbTreat";
        this.ckbTreat.TabIndex = 7;
        this.ckbTreat.Text = "T&reat consecutive delimiters as one";
        this.ckbTreat.UseVisualStyleBackColor = true;
        // 
        // lblTextQualifier
        //
        this.lblTextQualifier.AutoSize = true;
        this.lblTextQualifier.Name = "lblTextQualifier";
        this.lblTextQualifier.Text = "Text &qualifier:";
        this.lblTextQualifier.TabIndex = 8;
        this.lblTextQualifier.Dock = DockStyle.Left;
        this.lblTextQualifier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        // 
        // cbbTextQualifier
        //
        this.cbbTextQualifier.FormattingEnabled = true;
        this.cbbTextQualifier.Name = "cbbTextQualifier";
        this.cbbTextQualifier.Size = new System.Drawing.Size(121, 21);
        this.cbbTextQualifier.TabIndex = 9;

        // 
        // grbDataPreview
        //
        this.grbDataPreview.Controls.Add(this.previewSpread);
        this.grbDataPreview.Name = "grbDataPreview";
        this.grbDataPreview.TabIndex = 10;
        this.grbDataPreview.TabStop = false;
        this.grbDataPreview.Text = "Data preview";

        // 
        // previewSpread
        // 
        this.previewSpread.AccessibleDescription = "";
        this.previewSpread.AutoClipboard = false;
        this.previewSpread.BorderStyle = BorderStyle.None;
        this.previewSpread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
        this.previewSpread.MoveActiveOnFocus = false;
        this.previewSpread.Name = "previewRalraNo1";
        this.previewSpread.RetainSelectionBlock = false;
        this.previewSpread.SelectionBlockOptions = SelectionBlockOptions.None;
        this.previewSpread.TabIndex = 10;
        this.previewSpread.TabStop = false;
        this.previewSpread.TabStripPolicy = TabStripPolicy.Never;
        this.previewSpread.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
        this.previewSpread.IsRendering = false;
        this.previewSpread.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
        this.previewSpread.Location = new System.Drawing.Point(10, 30);
        this.previewSpread.Size = new System.Drawing.Size(100, 130);
        this.previewSpread.Margin = new Padding(9);
        // 
        // tlpLayout
        // 
        this.tlpLayout.AutoSize = true;
        this.tlpLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tlpLayout.Dock = DockStyle.Fill;
        this.tlpLayout.ColumnCount = 2;
        this.tlpLayout.ColumnStyles.Add(new ColumnStyle());  //0
        this.tlpLayout.ColumnStyles.Add(new ColumnStyle());  //0
        this.tlpLayout.Controls.Add(this.lblTitle, 0, 0);
        this.tlpLayout.Controls.Add(this.grbDelimiter, 0, 1);
        this.tlpLayout.Controls.Add(this.tlpRight, 1, 1);
        this.tlpLayout.Controls.Add(this.grbDataPreview, 0, 3);
        this.tlpLayout.SetColumnSpan(this.lblTitle, 2);
        this.tlpLayout.SetColumnSpan(this.grbDataPreview, 2);
        this.tlpLayout.RowCount = 4;
        this.tlpLayout.RowStyles.Add(new RowStyle());  //0
        this.tlpLayout.RowStyles.Add(new RowStyle());  //0       
        this.tlpLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));  //0
        this.tlpLayout.RowStyles.Add(new RowStyle());  //0
        this.tlpLayout.SizeChanged += new EventHandler(this.GrpDataPreview_SizeChanged);
        // 
        // TextToColumnStep2Control
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.Controls.Add(this.tlpLayout);
        this.Name = "TextToColumnStep2Control";
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.grbDelimiter.ResumeLayout(false);
        this.grbDelimiter.PerformLayout();

        this.grbDataPreview.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.previewSpread)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

        this.tlpLayout.ResumeLayout(false);
        this.tlpLayout2.ResumeLayout(false);
        this.tlpRight.ResumeLayout(false);
    }

    /// <summary>
    /// Multiline text box whose Win32 edit style has the auto-vertical-scroll bit cleared, so a
    /// one-line-high box holding a newline does not scroll its text out of view.
    /// </summary>
    private class OtherDelimiterTextBox : TextBox
    {
        private const int ES_AUTOVSCROLL = 0x40;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams v_params = base.CreateParams;
                // Clears only the ES_AUTOVSCROLL bit and keeps every other style bit the base
                // class set.
                v_params.Style &= ~ES_AUTOVSCROLL;
                return v_params;
            }
        }
    }
    #endregion Designer
}
