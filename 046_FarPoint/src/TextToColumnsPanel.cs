/*
 * A WinForms panel that lets the user choose delimited or fixed-width text splitting and previews
 * the source lines in a spread grid. The constructor runs InitializeComponent, which builds
 * labels, radio buttons and a group box in nested table layouts, localizes their text, and then
 * adds the preview grid. The constructor then checks the radio button matching the passed
 * splitting type, and ParsingType reads the user's choice back. ConfigureSpread uses
 * MeasureCharacterSize to set the horizontal scroll step to one character width.
 */
using GrapeCity.Spreadsheet;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal class TextToColumnsPanel : UserControl
{
    /// <summary>
    /// Puts one source line per row in column 1, since column 0 is the narrow margin column made by
    /// ConfigureSpread. Row headers start at startRow + 1, so startRow 4 shows the first line as
    /// row 5.
    /// </summary>
    private void CreatePreviewSpread(string[] lines, int startRow)
    {
        var spread = new PreviewSpread(null, false);
        spread.IsRendering = false;
        spread.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
        spread.Location = new Point(3, 3);
        spread.Size = new Size(480, 123);
        // Must run before the values are set, because it sets the row and column counts and the
        // monospaced font.
        ConfigureSpread(spread, Convert.ToInt32(lines.Length), 1, true);

        var sheet = spread.ActiveSheet;
        sheet.StartingRowNumber = startRow + 1;
        sheet.Columns[1].CellType = new UniversalCellType { MeasureTextPadding = false };

        var worksheet = sheet.AsWorksheet();
        for (int i = 0; i < lines.Length; i++)
            worksheet.SetValue(i, 1, lines[i]);
        // Runs after all values are written, so column 1 is as wide as the longest line.
        worksheet.Columns[1].AutoFit(true, true);

        // Row 5 of the outer layout, directly below the preview label in row 4.
        tableLayoutPanel2.Controls.Add(spread, 0, 5);
    }
    private IContainer components;
    private Label lbDescription2, lbFixedWidthDesc, lbDelimitedDesc, lbDescription1, lbPreviewData, lbSplitOptionDesc;
    private GroupBox grbSplitOption;
    private TableLayoutPanel tableLayoutPanel1, tableLayoutPanel2;
    private RadioButton rdoDelimited, rdoFixedWidth;

    public TextToColumnsPanel(string[] sourceData, int startRow, TextParsingType splitOptions)
    {
        InitializeComponent(sourceData, startRow);

        // Any value other than Delimited selects fixed width.
        if (splitOptions == TextParsingType.Delimited)
            rdoDelimited.Checked = true;
        else
            rdoFixedWidth.Checked = true;
    }

    internal TextParsingType ParsingType =>
        rdoDelimited.Checked
            ? TextParsingType.Delimited
            : TextParsingType.FixedWidth;

    /// <summary>
    /// Each resource key is the control's Name plus ".Text", so Names must be assigned before this
    /// runs; InitializeComponent sets them first.
    /// </summary>
    private void ApplyResources()
    {
        var mrm = new MultilingualResourcesManager(typeof(TextToColumnsPanel));
        lbDescription2.Text = mrm.GetString(lbDescription2.Name + ".Text");
        lbDescription1.Text = mrm.GetString(lbDescription1.Name + ".Text");
        lbSplitOptionDesc.Text = mrm.GetString(lbSplitOptionDesc.Name + ".Text");
        grbSplitOption.Text = mrm.GetString(grbSplitOption.Name + ".Text");
        lbFixedWidthDesc.Text = mrm.GetString(lbFixedWidthDesc.Name + ".Text");
        lbDelimitedDesc.Text = mrm.GetString(lbDelimitedDesc.Name + ".Text");
        rdoDelimited.Text = mrm.GetString(rdoDelimited.Name + ".Text");
        rdoFixedWidth.Text = mrm.GetString(rdoFixedWidth.Name + ".Text");
        lbPreviewData.Text = mrm.GetString(lbPreviewData.Name + ".Text");
        this.Text = mrm.GetString("this.Text");
    }
    /// <summary>
    /// Data columns start at 1 because column 0 is the margin. With ColumnCount 4, lastColumn is 3,
    /// and columns 1 to 3 get thin lines between them. With exactly two columns, the single data
    /// column's right edge is cleared. With fewer than two columns, nothing changes.
    /// </summary>
    internal static void FormatBorders(GrapeCity.Spreadsheet.IWorksheet worksheet)
    {
        int lastColumn = worksheet.ColumnCount - 1;
        if (lastColumn > 0)
        {
            if (lastColumn > 1)
                worksheet.Columns[1, lastColumn].Borders[GrapeCity.Spreadsheet.BordersIndex.InsideVertical].LineStyle = GrapeCity.Spreadsheet.BorderLineStyle.Thin;
            else
                worksheet.Columns[1].Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeRight].LineStyle = GrapeCity.Spreadsheet.BorderLineStyle.None;
        }
    }
    internal static void ConfigureSpread(PreviewSpread spread, int rowCount, int columnCount, bool showRowHeader = false)
    {
        // Courier New is applied to the Normal style, so every cell is monospaced and fixed-width
        // text lines up by character.
        GrapeCity.Spreadsheet.Font newStyleFont = new GrapeCity.Spreadsheet.Font("Courier New", 8, GrapeCity.Spreadsheet.FontStyle.Regular,
            GrapeCity.Spreadsheet.Color.Auto, UnderlineStyle.Inherit, VerticalTextAlignment.Inherit, ThemeFont.Inherit);
        spread.AsWorkbook().Styles[BuiltInStyle.Normal].Font.ApplyFont(newStyleFont);

        var charSize = MeasureCharacterSize(spread, newStyleFont);
        spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
        spread.HorizontalScrollBarMode = HorizontalScrollMode.Pixel;
        // In pixel scroll mode, one small step moves by the measured width of one character.
        spread.HorizontalScrollBarSmallChange = charSize.Width;
        spread.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        spread.RowSplitBoxPolicy = spread.ColumnSplitBoxPolicy = SplitBoxPolicy.Never;
        spread.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
        spread.VerticalScrollBarSmallChange = 1;
        spread.ActiveSheet.RowHeaderVisible = showRowHeader;
        spread.ActiveSheet.GrayAreaBackColor = spread.ActiveSkin.GetBackColor();

        var worksheet = spread.AsWorkbook().ActiveSheet;

        var viewport = spread.GetViewportRectangle(0, 0);
        double rowHeight = worksheet.Rows[0].RowHeight;
        // Rows are raised to fill the viewport. For example, a 100 px viewport with 20 px rows
        // gives 5, so a rowCount of 3 becomes 5. The row height is read from row 0 before RowCount
        // is set.
        rowCount = Math.Max(rowCount, (int) Math.Round(viewport.Height / rowHeight, MidpointRounding.AwayFromZero));

        spread.ActiveSheet.RowCount = rowCount;
        // One extra column for the margin column 0.
        spread.ActiveSheet.ColumnCount = columnCount + 1;
        worksheet.Columns[0].ColumnWidth = 1; //Left with an extra margin
    }
    /// <summary>
    /// Measures the single-line text "a" in the given font on a graphics surface of the spread.
    /// Both graphics objects are disposed before the size is returned.
    /// </summary>
    private static GrapeCity.Drawing.SizeInt MeasureCharacterSize(PreviewSpread spread, GrapeCity.Spreadsheet.Font font)
    {
        Graphics graphics = spread.CreateGraphics();
        GrapeCity.Spreadsheet.Workbook workbook = ((RalraNo)spread).Workbook;
        GrapeCity.Native.WindowsGraphics windowsGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);
        GrapeCity.Native.TextFormatFlags flags = GrapeCity.Native.TextFormatFlags.SingleLine;

        var paintingData = GrapeCity.Native.WindowsGraphics.TextPaintingData.Empty;
        paintingData.Font = font;

        var formatResult = GrapeCity.Spreadsheet.FormatResult.Create("a", GrapeCity.Spreadsheet.DisplayValueStyle.UseCurrentUICulture, GrapeCity.Spreadsheet.FormatColorEnum.None);
        var size = windowsGraphics.MeasureText(workbook, ref formatResult, GrapeCity.Drawing.SizeInt.Empty, ref paintingData, flags);

        graphics.Dispose();
        windowsGraphics.Dispose();
        return size;
    }
    /// <summary>
    /// The null-conditional call skips disposal when components is null.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
            components?.Dispose();
        base.Dispose(disposing);
    }
    /// <summary>
    /// Layout stays suspended while controls are built. ApplyResources runs after every Name is
    /// set, and CreatePreviewSpread runs after tableLayoutPanel2 exists.
    /// </summary>
    private void InitializeComponent(string[] lines, int startRow)
    {
        tableLayoutPanel2 = new TableLayoutPanel();
        grbSplitOption = new GroupBox();
        tableLayoutPanel1 = new TableLayoutPanel();
        lbSplitOptionDesc = new Label();
        lbFixedWidthDesc = new Label();
        lbDelimitedDesc = new Label();
        rdoDelimited = new RadioButton();
        rdoFixedWidth = new RadioButton();
        lbDescription2 = new Label();
        lbDescription1 = new Label();
        lbPreviewData = new Label();
        tableLayoutPanel2.SuspendLayout();
        grbSplitOption.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // grbSplitOption
        // 
        grbSplitOption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        grbSplitOption.AutoSize = true;
        grbSplitOption.Controls.Add(tableLayoutPanel1);
        grbSplitOption.Location = new Point(3, 51);
        grbSplitOption.Margin = new Padding(3, 0, 3, 0);
        grbSplitOption.Name = "grbSplitOption";
        grbSplitOption.Size = new Size(494, 90);
        grbSplitOption.TabIndex = 5;
        grbSplitOption.TabStop = false;
        grbSplitOption.Text = nameof(grbSplitOption) + ".Text";
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.Controls.Add(lbSplitOptionDesc, 0, 0);
        tableLayoutPanel1.Controls.Add(lbFixedWidthDesc, 1, 2);
        tableLayoutPanel1.Controls.Add(lbDelimitedDesc, 1, 1);
        tableLayoutPanel1.Controls.Add(rdoDelimited, 0, 1);
        tableLayoutPanel1.Controls.Add(rdoFixedWidth, 0, 2);
        tableLayoutPanel1.Location = new Point(3, 16);
        tableLayoutPanel1.Margin = new Padding(0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 3;
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.Size = new Size(260, 52);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // lbSplitOptionDesc
        // 
        lbSplitOptionDesc.Anchor = AnchorStyles.Left;
        lbSplitOptionDesc.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(lbSplitOptionDesc, 2);
        lbSplitOptionDesc.Location = new Point(0, 0);
        lbSplitOptionDesc.Margin = new Padding(0);
        lbSplitOptionDesc.Name = "lbSplitOptionDesc";
        lbSplitOptionDesc.Padding = new Padding(5, 5, 0, 0);
        lbSplitOptionDesc.Size = new Size(120, 18);
        lbSplitOptionDesc.TabIndex = 0;
        lbSplitOptionDesc.Text = nameof(lbSplitOptionDesc) + ".Text";
        // 
        // lbFixedWidthDesc
        // 
        lbFixedWidthDesc.Anchor = AnchorStyles.Left;
        lbFixedWidthDesc.AutoSize = true;
        lbFixedWidthDesc.Location = new Point(140, 37);
        lbFixedWidthDesc.Name = "lbFixedWidthDesc";
        lbFixedWidthDesc.Size = new Size(117, 13);
        lbFixedWidthDesc.TabIndex = 1;
        lbFixedWidthDesc.Text = nameof(lbFixedWidthDesc) + ".Text";
        // 
        // lbDelimitedDesc
        // 
        lbDelimitedDesc.Anchor = AnchorStyles.Left;
        lbDelimitedDesc.AutoSize = true;
        lbDelimitedDesc.Location = new Point(140, 20);
        lbDelimitedDesc.Name = "lbDelimitedDesc";
        lbDelimitedDesc.Size = new Size(107, 13);
        lbDelimitedDesc.TabIndex = 2;
        lbDelimitedDesc.Text = nameof(lbDelimitedDesc) + ".Text";
        // 
        // rdoDelimited
        // 
        rdoDelimited.Anchor = AnchorStyles.Left;
        rdoDelimited.AutoSize = true;
        rdoDelimited.Location = new Point(0, 18);
        rdoDelimited.Margin = new Padding(0);
        rdoDelimited.Name = "rdoDelimited";
        rdoDelimited.Padding = new Padding(15, 0, 5, 0);
        rdoDelimited.Size = new Size(127, 17);
        rdoDelimited.TabIndex = 3;
        rdoDelimited.TabStop = true;
        rdoDelimited.Text = nameof(rdoDelimited) + ".Text";
        rdoDelimited.UseVisualStyleBackColor = false;
        // 
        // rdoFixedWidth
        // 
        rdoFixedWidth.Anchor = AnchorStyles.Left;
        rdoFixedWidth.AutoSize = true;
        rdoFixedWidth.Location = new Point(0, 35);
        rdoFixedWidth.Margin = new Padding(0);
        rdoFixedWidth.Name = "rdoFixedWidth";
        rdoFixedWidth.Padding = new Padding(15, 0, 5, 0);
        rdoFixedWidth.Size = new Size(137, 17);
        rdoFixedWidth.TabIndex = 4;
        rdoFixedWidth.TabStop = true;
        rdoFixedWidth.Text = nameof(rdoFixedWidth) + ".Text";
        rdoFixedWidth.UseVisualStyleBackColor = false;
        // 
        // lbDescription2
        // 
        lbDescription2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lbDescription2.AutoSize = true;
        lbDescription2.Location = new Point(3, 20);
        lbDescription2.Name = "lbDescription2";
        lbDescription2.Padding = new Padding(0, 3, 0, 0);
        lbDescription2.MaximumSize = new Size(500, 0);
        lbDescription2.TabIndex = 4;
        lbDescription2.Text = nameof(lbDescription2) + ".Text";
        // 
        // lbDescription1
        // 
        lbDescription1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lbDescription1.AutoSize = true;
        lbDescription1.Location = new Point(3, 3);
        lbDescription1.Name = "lbDescription1";
        lbDescription1.MaximumSize = new Size(500, 0);
        lbDescription1.TabIndex = 1;
        lbDescription1.Text = nameof(lbDescription1) + ".Text";
        // 
        // lbPreviewData
        // 
        lbPreviewData.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lbPreviewData.AutoSize = true;
        lbPreviewData.Location = new Point(3, 225);
        lbPreviewData.Name = "lbPreviewData";
        lbPreviewData.Size = new Size(108, 17);
        lbPreviewData.TabIndex = 8;
        lbPreviewData.Text = nameof(lbPreviewData) + ".Text";
        // 
        // tableLayoutPanel2
        // 
        tableLayoutPanel2.AutoSize = true;
        tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tableLayoutPanel2.ColumnCount = 1;
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel2.Controls.Add(lbDescription1, 0, 0);
        tableLayoutPanel2.Controls.Add(lbDescription2, 0, 1);
        tableLayoutPanel2.Controls.Add(grbSplitOption, 0, 2);
        tableLayoutPanel2.Controls.Add(lbPreviewData, 0, 4);
        tableLayoutPanel2.Name = "tableLayoutPanel1";
        tableLayoutPanel2.RowCount = 6;
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.TabIndex = 0;
        tableLayoutPanel2.Dock = DockStyle.Fill;
        //
        //Localization
        //
        ApplyResources();
        //
        //Data source preview
        //
        CreatePreviewSpread(lines, startRow);
        // 
        // TextToColumns
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(tableLayoutPanel2);
        Name = "TextToColumns1";
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ResumeLayout(false);
        PerformLayout();
        tableLayoutPanel2.ResumeLayout(false);
        grbSplitOption.ResumeLayout(false);
        grbSplitOption.PerformLayout();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
    }
}
