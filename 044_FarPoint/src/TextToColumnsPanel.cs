/*
 * Shows a panel where the user chooses between splitting text by delimiters or by fixed widths,
 * above a read-only spreadsheet preview of the source lines. The constructor builds the controls,
 * fills in localized captions, adds the preview grid and then checks the radio button for the
 * given parsing type, which ParsingType reads back. ConfigurePreview and ApplyColumnBorders are
 * static, so other preview grids can share the same layout. That layout is a monospaced font, a
 * width-1 column 0 and data from column 1 on.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Color = GrapeCity.Spreadsheet.Color;
using Font = GrapeCity.Spreadsheet.Font;
using FontStyle = GrapeCity.Spreadsheet.FontStyle;
using FontFamily = GrapeCity.Drawing.FontFamily;
using HorizontalScrollMode = FarPoint.Win.HorizontalScrollMode;
using Padding = System.Windows.Forms.Padding;
using TextFormatFlags = GrapeCity.Native.TextFormatFlags;

/// <summary>
/// A UserControl whose controls are all created and laid out in code by InitializeComponent.
/// </summary>
internal class TextToColumnsPanel : UserControl
{
    private System.ComponentModel.IContainer components;
    private Label lbDescription2;
    private GroupBox grbSplitOption;
    private TableLayoutPanel splitOptionLayout;
    private TableLayoutPanel mainLayout;
    private Label lbFixedWidthDesc;
    private Label lbDelimitedDesc;
    private RadioButton rdoDelimited;
    private RadioButton rdoFixedWidth;
    private Label lbDescription1;
    private Label lbPreviewData;
    private Label lbSplitOptionDesc;

    /// <summary>
    /// ss holds the lines to preview and i is the zero-based index of the first one, shown as row
    /// number i + 1. The radio buttons exist only after InitializeComponent, so the selection is
    /// set afterwards.
    /// </summary>
    public TextToColumnsPanel(string[] ss, int i, TextParsingType tpt)
    {
        InitializeComponent(ss, i);

        if (tpt == TextParsingType.Delimited)
        {
            this.rdoDelimited.Checked = true;
        }
        else
        {
            this.rdoFixedWidth.Checked = true;
        }
    }

    /// <summary>
    /// Returns Delimited only while rdoDelimited is checked, and FixedWidth in every other case.
    /// </summary>
    internal TextParsingType ParsingType
    {
        get
        {
            if (!this.rdoDelimited.Checked)
            {
                return TextParsingType.FixedWidth;
            }
            return TextParsingType.Delimited;
        }
    }

    /// <summary>
    /// Puts one source line per row in column 1 and places the grid in row 5 of mainLayout, below
    /// the preview label in row 4.
    /// </summary>
    private void CreatePreview(string[] ss1, int i)
    {
        var spread = new LockedSpread(null, false);
        spread.IsDirty = false;
        spread.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
        spread.Location = new System.Drawing.Point(3, 3);
        spread.Size = new System.Drawing.Size(480, 123);
        ConfigurePreview(spread, ss1.Length, 1, true);

        SheetView sheet = spread.ActiveSheet;
        // Row headers are visible, so with i = 9 the first line is labelled 10.
        sheet.StartingRowNumber = i + 1;
        sheet.Columns[1].CellType = new UniversalCellType { MeasureTextPadding = false };
        IWorksheet sh = sheet.AsWorksheet();
        for (var i1 = 0; i1 < ss1.Length; i1++)
        {
            sh.SetValue(i1, 1, ss1[i1]);
        }
        // Widens column 1 to fit the longest line, and the always-on horizontal scroll bar reaches
        // the rest.
        sh.Columns[1].AutoFit(true, true);
        this.mainLayout.Controls.Add(spread, 0, 5);
    }

    /// <summary>
    /// Replaces each placeholder caption with the localized string found under the key "&lt;control
    /// name&gt;.Text".
    /// </summary>
    private void ApplyResources()
    {
        FarPoint.MultilingualResourcesManager multilingualResourcesManager =
            new FarPoint.MultilingualResourcesManager(typeof(TextToColumnsPanel));
        this.lbDescription2.Text = multilingualResourcesManager.GetString("lbDescription2.Text");
        this.lbDescription1.Text = multilingualResourcesManager.GetString("lbDescription1.Text");
        this.lbSplitOptionDesc.Text = multilingualResourcesManager.GetString("lbSplitOptionDesc.Text");
        this.grbSplitOption.Text = multilingualResourcesManager.GetString("grbSplitOption.Text");
        this.lbFixedWidthDesc.Text = multilingualResourcesManager.GetString("lbFixedWidthDesc.Text");
        this.lbDelimitedDesc.Text = multilingualResourcesManager.GetString("lbDelimitedDesc.Text");
        this.rdoDelimited.Text = multilingualResourcesManager.GetString("rdoDelimited.Text");
        this.rdoFixedWidth.Text = multilingualResourcesManager.GetString("rdoFixedWidth.Text");
        this.lbPreviewData.Text = multilingualResourcesManager.GetString("lbPreviewData.Text");
        this.Text = multilingualResourcesManager.GetString("this.Text");
    }

    /// <summary>
    /// Column 0 is the spacer, so num is the number of data columns. With ColumnCount 4, columns 1
    /// to 3 get thin lines between them. With one data column only its right edge is cleared, and
    /// with none nothing changes.
    /// </summary>
    internal static void ApplyColumnBorders(IWorksheet shtPrev)
    {
        int num = shtPrev.ColumnCount - 1;
        if (num > 0)
        {
            if (num > 1)
            {
                shtPrev.Columns[1, num].Borders[BordersIndex.InsideVertical].LineStyle = BorderLineStyle.Thin;
            }
            else
            {
                shtPrev.Columns[1].Borders[BordersIndex.EdgeRight].LineStyle = BorderLineStyle.None;
            }
        }
    }

    /// <summary>
    /// Sets the Normal style to Courier New 8, so every character has the same width. Horizontal
    /// scrolling then moves one character per small step.
    /// </summary>
    internal static void ConfigurePreview(LockedSpread spread, int rows, int cols, bool bool_1 = false)
    {
        Font font = new Font("Courier New", 8, FontStyle.Regular, Color.Auto, UnderlineStyle.Undefined,
            VerticalTextAlignment.Undefined, ThemeFont.Undefined);
        spread.AsWorkbook().Styles[BuiltInStyle.Normal].Font.ApplyFont(font);
        GrapeCity.Drawing.SizeInt sizeInt = MeasureCharSize(spread, font);
        spread.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
        spread.HorizontalScrollBarMode = HorizontalScrollMode.Pixel;
        spread.HorizontalScrollBarSmallChange = sizeInt.Width;
        spread.BorderStyle = BorderStyle.FixedSingle;
        spread.ColumnSplitBoxPolicy = spread.RowSplitBoxPolicy = SplitBoxPolicy.Never;
        spread.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
        spread.VerticalScrollBarSmallChange = 1;
        spread.ActiveSheet.RowHeaderVisible = bool_1;
        spread.ActiveSheet.GrayAreaBackColor = spread.ActiveSkin.GetBackColor();
        IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
        Rectangle viewportRectangle = spread.GetViewportRectangle(0, 0);
        double rowHeight = worksheet.Rows[0].RowHeight;
        // Grows the row count to fill the viewport. With a 120-pixel viewport, 20-pixel rows and 3
        // lines, rows becomes 6.
        rows = Math.Max(rows, (int)Math.Round(viewportRectangle.Height / rowHeight, MidpointRounding.AwayFromZero));
        spread.ActiveSheet.RowCount = rows;
        // The extra column is the spacer at index 0, so data columns are numbered from 1.
        spread.ActiveSheet.ColumnCount = cols + 1;
        worksheet.Columns[0].ColumnWidth = 1;
    }

    /// <summary>
    /// Measures the single character "a" on one line in the given font. In a monospaced font that
    /// width holds for every character. The Graphics and WindowsGraphics objects created here are
    /// disposed before returning.
    /// </summary>
    private static GrapeCity.Drawing.SizeInt MeasureCharSize(LockedSpread spread, Font font)
    {
        var graphics = spread.CreateGraphics();

        Workbook wb = ((RalraNo)spread).Workbook;
        WindowsGraphics wg = new SpreadWindowGraphics(graphics, 0);


        TextFormatFlags flags = TextFormatFlags.SingleLine;
        WindowsGraphics.TextPaintingData ctp = WindowsGraphics.TextPaintingData.Empty;
        ctp.Font = font;
        FormatResult value = FormatResult.Create(@"a");
        var size = wg.MeasureText(wb, ref value, GrapeCity.Drawing.SizeInt.Empty, ref ctp, flags);
        graphics.Dispose();
        wg.Dispose();
        return size;
    }

    /// <summary>
    /// Disposes the designer container when disposing explicitly, then lets the base class release
    /// the control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.components?.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Layout is suspended while the controls are configured and resumed at the end. ApplyResources
    /// must run after the labels exist, and CreatePreview adds the grid before layout resumes.
    /// </summary>
    private void InitializeComponent(string[] ss, int i)
    {
        this.mainLayout = new TableLayoutPanel();
        this.grbSplitOption = new GroupBox();
        this.splitOptionLayout = new TableLayoutPanel();
        this.lbSplitOptionDesc = new Label();
        this.lbFixedWidthDesc = new Label();
        this.lbDelimitedDesc = new Label();
        this.rdoDelimited = new RadioButton();
        this.rdoFixedWidth = new RadioButton();
        this.lbDescription2 = new Label();
        this.lbDescription1 = new Label();
        this.lbPreviewData = new Label();
        this.mainLayout.SuspendLayout();
        this.grbSplitOption.SuspendLayout();
        this.splitOptionLayout.SuspendLayout();
        this.SuspendLayout();

        this.grbSplitOption.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        this.grbSplitOption.AutoSize = true;
        this.grbSplitOption.Controls.Add(this.splitOptionLayout);
        this.grbSplitOption.Location = new Point(3, 51);
        this.grbSplitOption.Margin = new Padding(3, 0, 3, 0);
        this.grbSplitOption.Name = "grbSplitOption";
        this.grbSplitOption.Size = new Size(494, 90);
        this.grbSplitOption.TabIndex = 5;
        this.grbSplitOption.TabStop = false;
        this.grbSplitOption.Text = "grbSplitOption.Text";

        this.splitOptionLayout.AutoSize = true;
        this.splitOptionLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.splitOptionLayout.ColumnCount = 2;
        this.splitOptionLayout.ColumnStyles.Add(new ColumnStyle());
        this.splitOptionLayout.ColumnStyles.Add(new ColumnStyle());
        this.splitOptionLayout.Controls.Add(this.lbSplitOptionDesc, 0, 0);
        this.splitOptionLayout.Controls.Add(this.lbFixedWidthDesc, 1, 2);
        this.splitOptionLayout.Controls.Add(this.lbDelimitedDesc, 1, 1);
        this.splitOptionLayout.Controls.Add(this.rdoDelimited, 0, 1);
        this.splitOptionLayout.Controls.Add(this.rdoFixedWidth, 0, 2);
        this.splitOptionLayout.Location = new Point(3, 16);
        this.splitOptionLayout.Margin = new Padding(0);
        this.splitOptionLayout.Name = "tableLayoutPanel1";
        this.splitOptionLayout.RowCount = 3;
        this.splitOptionLayout.RowStyles.Add(new RowStyle());
        this.splitOptionLayout.RowStyles.Add(new RowStyle());
        this.splitOptionLayout.RowStyles.Add(new RowStyle());
        this.splitOptionLayout.Size = new Size(260, 52);
        this.splitOptionLayout.TabIndex = 0;

        this.lbSplitOptionDesc.Anchor = AnchorStyles.Left;
        this.lbSplitOptionDesc.AutoSize = true;
        this.splitOptionLayout.SetColumnSpan(this.lbSplitOptionDesc, 2);
        this.lbSplitOptionDesc.Location = new Point(0, 0);
        this.lbSplitOptionDesc.Margin = new Padding(0);
        this.lbSplitOptionDesc.Name = "lbSplitOptionDesc";
        this.lbSplitOptionDesc.Padding = new Padding(5, 5, 0, 0);
        this.lbSplitOptionDesc.Size = new Size(120, 18);
        this.lbSplitOptionDesc.TabIndex = 0;
        this.lbSplitOptionDesc.Text = "lbSplitOptionDesc.Text";

        this.lbFixedWidthDesc.Anchor = AnchorStyles.Left;
        this.lbFixedWidthDesc.AutoSize = true;
        this.lbFixedWidthDesc.Location = new Point(140, 37);
        this.lbFixedWidthDesc.Name = "lbFixedWidthDesc";
        this.lbFixedWidthDesc.Size = new Size(117, 13);
        this.lbFixedWidthDesc.TabIndex = 1;
        this.lbFixedWidthDesc.Text = "lbFixedWidthDesc.Text";

        this.lbDelimitedDesc.Anchor = AnchorStyles.Left;
        this.lbDelimitedDesc.AutoSize = true;
        this.lbDelimitedDesc.Location = new Point(140, 20);
        this.lbDelimitedDesc.Name = "lbDelimitedDesc";
        this.lbDelimitedDesc.Size = new Size(107, 13);
        this.lbDelimitedDesc.TabIndex = 2;
        this.lbDelimitedDesc.Text = "lbDelimitedDesc.Text";

        this.rdoDelimited.Anchor = AnchorStyles.Left;
        this.rdoDelimited.AutoSize = true;
        this.rdoDelimited.Location = new Point(0, 18);
        this.rdoDelimited.Margin = new Padding(0);
        this.rdoDelimited.Name = "rdoDelimited";
        this.rdoDelimited.Padding = new Padding(15, 0, 5, 0);
        this.rdoDelimited.Size = new Size(127, 17);
        this.rdoDelimited.TabIndex = 3;
        this.rdoDelimited.TabStop = true;
        this.rdoDelimited.Text = "rdoDelimited.Text";
        this.rdoDelimited.UseVisualStyleBackColor = false;

        this.rdoFixedWidth.Anchor = AnchorStyles.Left;
        this.rdoFixedWidth.AutoSize = true;
        this.rdoFixedWidth.Location = new Point(0, 35);
        this.rdoFixedWidth.Margin = new Padding(0);
        this.rdoFixedWidth.Name = "rdoFixedWidth";
        this.rdoFixedWidth.Padding = new Padding(15, 0, 5, 0);
        this.rdoFixedWidth.Size = new Size(137, 17);
        this.rdoFixedWidth.TabIndex = 4;
        this.rdoFixedWidth.TabStop = true;
        this.rdoFixedWidth.Text = "rdoFixedWidth.Text";
        this.rdoFixedWidth.UseVisualStyleBackColor = false;

        this.lbDescription2.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        this.lbDescription2.AutoSize = true;
        this.lbDescription2.Location = new Point(3, 20);
        this.lbDescription2.Name = "lbDescription2";
        this.lbDescription2.Padding = new Padding(0, 3, 0, 0);
        this.lbDescription2.MaximumSize = new Size(500, 0);
        this.lbDescription2.TabIndex = 4;
        this.lbDescription2.Text = "lbDescription2.Text";

        this.lbDescription1.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        this.lbDescription1.AutoSize = true;
        this.lbDescription1.Location = new Point(3, 3);
        this.lbDescription1.Name = "lbDescription1";
        this.lbDescription1.MaximumSize = new Size(500, 0);
        this.lbDescription1.TabIndex = 1;
        this.lbDescription1.Text = "lbDescription1.Text";

        this.lbPreviewData.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        this.lbPreviewData.AutoSize = true;
        this.lbPreviewData.Location = new Point(3, 225);
        this.lbPreviewData.Name = "lbPreviewData";
        this.lbPreviewData.Size = new Size(108, 17);
        this.lbPreviewData.TabIndex = 8;
        this.lbPreviewData.Text = "lbPreviewData.Text";

        this.mainLayout.AutoSize = true;
        this.mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.mainLayout.ColumnCount = 1;
        this.mainLayout.ColumnStyles.Add(new ColumnStyle());
        this.mainLayout.Controls.Add(this.lbDescription1, 0, 0);
        this.mainLayout.Controls.Add(this.lbDescription2, 0, 1);
        this.mainLayout.Controls.Add(this.grbSplitOption, 0, 2);
        this.mainLayout.Controls.Add(this.lbPreviewData, 0, 4);
        this.mainLayout.Name = "tableLayoutPanel1";
        this.mainLayout.RowCount = 6;
        this.mainLayout.RowStyles.Add(new RowStyle());
        this.mainLayout.RowStyles.Add(new RowStyle());
        this.mainLayout.RowStyles.Add(new RowStyle());
        this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        this.mainLayout.RowStyles.Add(new RowStyle());
        this.mainLayout.RowStyles.Add(new RowStyle());
        this.mainLayout.TabIndex = 0;
        this.mainLayout.Dock = DockStyle.Fill;

        this.ApplyResources();
        this.CreatePreview(ss, i);

        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.mainLayout);
        this.Name = "TextToColumns1";
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ResumeLayout(false);
        this.PerformLayout();
        this.mainLayout.ResumeLayout(false);
        this.grbSplitOption.ResumeLayout(false);
        this.grbSplitOption.PerformLayout();
        this.splitOptionLayout.ResumeLayout(false);
        this.splitOptionLayout.PerformLayout();
    }
}
