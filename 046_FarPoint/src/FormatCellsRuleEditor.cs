/*
 * Lets a user pick a cell format for a conditional-format rule through a dialog and paints a
 * preview of that format. FormatButtonClick and PreviewPanelPaint both check the Style flag of
 * EditForm.ActiveInnerTextBox.LegacyBehaviors. When the flag is clear they use a StyleFormat and
 * GradientFillEffect, which are edited in the FormatCells dialog and exchanged through SetStyle,
 * SetGradientFill, GetStyle and GetGradientFill. When the flag is set they use five legacy fields,
 * which LegacyFormatDialog or a loaded HighlightConditionalFormattingRule fills and which SaveRule
 * and ApplyRule copy back onto such a rule. Every Format button click invalidates the preview
 * panel so that PreviewPanelPaint redraws it from the active state.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// Keeps two sets of format state side by side, and the legacy Style flag picks which one is edited
/// and previewed; rule load and save go through the legacy fields.
/// </summary>
internal class FormatCellsRuleEditor : RuleEditorBase
{
    /// <summary>
    /// Legacy format state. SetLegacyFormat sets it together with the border, formatter and colors,
    /// and ApplyLegacyFormat writes it to a highlight rule; it stays null or Color.Empty until a
    /// legacy dialog or rule supplies values.
    /// </summary>
    private SpreadFontStyle legacyFontStyle;
    /// <summary>
    /// Non-legacy format state, seeded from the edit form in the constructor and then replaced by
    /// an OK in the FormatCells dialog or by SetStyle and SetGradientFill.
    /// </summary>
    private GrapeCity.Spreadsheet.StyleFormat styleFormat;
    private GrapeCity.Spreadsheet.GradientFillEffect gradientFill;
    /// <summary>
    /// Remembers the tab last shown in the FormatCells dialog so that the next click reopens the
    /// dialog on that tab.
    /// </summary>
    private FarPoint.Win.Spread.FormatCells.FormatCellsTab selectedTab;
    private FarPoint.Win.IBorder legacyBorder;
    private FarPoint.Win.Spread.CellType.IFormatter legacyFormatter;
    /// <summary>
    /// Created on the first non-legacy paint and reused by later paints.
    /// </summary>
    private FarPoint.Win.Spread.CellType.UniversalCellType previewCellType;
    /// <summary>
    /// These resource lookups run once per type, when the static fields initialize, and the
    /// constructor copies the results onto the controls.
    /// </summary>
    private static string mainLabelText = SpreadResources.ResourceStrings2.GetString("CFFormatCellsRuleEditor.MainLabelText");
    private static string previewLabelText = SpreadResources.ResourceStrings2.GetString("CFFormatCellsRuleEditor.LabelPreviewText");
    private static string formatButtonText = SpreadResources.ResourceStrings2.GetString("CFFormatCellsRuleEditor.ButtonFormatText");

    /// <summary>
    /// Sample text shown in the preview when some format is set but the number format does not
    /// produce text of its own.
    /// </summary>
    private const string SampleText = "AaBbCcYyZz";
    private System.ComponentModel.IContainer components;
    protected internal System.Windows.Forms.Label MainLabel;
    protected internal System.Windows.Forms.Panel PreviewPanel;
    protected internal System.Windows.Forms.Label PreviewLabel;
    protected internal System.Windows.Forms.Button FormatButton;
    protected System.Windows.Forms.TableLayoutPanel MainLayout;
    protected System.Windows.Forms.TableLayoutPanel PreviewLayout;
    protected FormatCellsRuleEditor() : this(null)
    {
    }

    /// <summary>
    /// Color.Empty means "not set"; the no-format check and the text color choice in the preview
    /// compare against it.
    /// </summary>
    private System.Drawing.Color legacyBackColor = System.Drawing.Color.Empty;
    private System.Drawing.Color legacyForeColor = System.Drawing.Color.Empty;

    protected FormatCellsRuleEditor(ConditionalFormatEditForm form) : base(form)
    {
        // Must run before the text assignments below, which replace the design-time texts from
        // InitializeComponent with the resource strings.
        InitializeComponent();

        MainLabel.Text = mainLabelText;
        PreviewLabel.Text = previewLabelText;
        FormatButton.Text = formatButtonText;

        // The starting non-legacy state is taken from these edit form properties as they stand.
        styleFormat = form.SyncTextOnSelectionEnabled;
        gradientFill = form.AnchorCell;
    }

    /// <summary>
    /// Opens the dialog that matches the Style flag; only an OK result changes the stored format,
    /// and the preview is repainted either way.
    /// </summary>
    protected internal virtual void FormatButtonClick(object sender, EventArgs e)
    {
        if ((EditForm.ActiveInnerTextBox.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0)
        {
            var sheet = EditForm.StartSheet2.Worksheet;
            FarPoint.Win.Spread.Model.CellRange[] cellRanges = EditForm.StartSheet2.GetSelections();
            // The sample value is the value of the first selected range when there is a selection,
            // else the active cell's value, or null when neither exists.
            object value = null;
            if (cellRanges != null && cellRanges.Length > 0)
            {
                // Only references[0] is read, so any further selected ranges do not change the
                // sample value.
                var references = ToReferences(sheet, cellRanges);
                value = sheet.Cells[references[0].Row, references[0].Column, references[0].Row2, references[0].Column2].Value;
            }
            else
            {
                var activeCell = EditForm.StartSheet2.ActiveCell;
                if (activeCell != null)
                    value = activeCell.Value;
            }
            // The dialog is seeded with the current style, the fill and the last tab used.
            var formatCells = new FarPoint.Win.Spread.FormatCells(styleFormat, gradientFill, value, sheet, selectedTab, true, true);
            formatCells.ShowNormalFont = false;
            if (formatCells.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                styleFormat = formatCells.StyleFormat;
                gradientFill = formatCells.gradientFill;
            }
            // Stored outside the OK check, so the tab is remembered after Cancel too.
            selectedTab = formatCells.SelectedTab;
            formatCells.Dispose();
        }
        else
        {
            LegacyFormatDialog dialog = new LegacyFormatDialog(legacyFormatter, legacyFontStyle, legacyForeColor, legacyBorder, legacyBackColor);
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SetLegacyFormat(dialog.Formatter, dialog.FontStyle, dialog.TextColor, dialog.CellBorder, dialog.FillColor);
            }
            dialog.Dispose();
        }
        PreviewPanel.Invalidate();
    }

    /// <summary>
    /// Turns each start-plus-count range into an inclusive corner reference. For example, a range
    /// at Row 2, Column 3 with RowCount 4 and ColumnCount 1 becomes Reference(2, 3, 5, 3). The
    /// output has the same length and order as the input.
    /// </summary>
    private GrapeCity.Spreadsheet.Reference[] ToReferences(GrapeCity.Spreadsheet.IWorksheet worksheet, FarPoint.Win.Spread.Model.CellRange[] ranges)
    {
        int count = ranges.Length;
        GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[count];
        for (int i = 0; i < count; i++)
        {
            references[i] = new GrapeCity.Spreadsheet.Reference(ranges[i].Row, ranges[i].Column, ranges[i].Row + ranges[i].RowCount - 1, ranges[i].Column + ranges[i].ColumnCount - 1);
        }
        return references;
    }

    /// <summary>
    /// One setter for all five legacy fields, so a dialog result or a loaded rule replaces the
    /// whole legacy state at once, null values included.
    /// </summary>
    private void SetLegacyFormat(FarPoint.Win.Spread.CellType.IFormatter formatter, FarPoint.Win.Spread.SpreadFontStyle fontStyle, System.Drawing.Color foreColor, FarPoint.Win.IBorder border, System.Drawing.Color backColor)
    {
        legacyFormatter = formatter;
        legacyFontStyle = fontStyle;
        legacyForeColor = foreColor;
        legacyBorder = border;
        legacyBackColor = backColor;
    }

    /// <summary>
    /// Copies a highlight rule's format only when the Style flag is set; a null rule or any other
    /// rule type leaves the fields as they were.
    /// </summary>
    protected override void LoadRuleLegacy(FarPoint.Win.Spread.IConditionalFormattingRule rule)
    {
        base.LoadRuleLegacy(rule);

        if (rule == null)
            return;

        if (rule is HighlightConditionalFormattingRule && (EditForm.ActiveInnerTextBox.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)
        {
            HighlightConditionalFormattingRule highlightConditionalFormattingRule = (HighlightConditionalFormattingRule)rule;
            SetLegacyFormat(highlightConditionalFormattingRule.Formatter, highlightConditionalFormattingRule.FontStyle, highlightConditionalFormattingRule.ForeColor, highlightConditionalFormattingRule.Border, highlightConditionalFormattingRule.BackColor);
        }
    }

    /// <summary>
    /// Unlike LoadRuleLegacy, copies a highlight rule's format whether or not the Style flag is
    /// set.
    /// </summary>
    public override void LoadRule(FarPoint.Win.Spread.IConditionalFormattingRule rule)
    {
        base.LoadRuleLegacy(rule);

        if (rule == null)
            return;

        if (rule is HighlightConditionalFormattingRule)
        {
            HighlightConditionalFormattingRule highlightConditionalFormattingRule = (HighlightConditionalFormattingRule)rule;
            SetLegacyFormat(highlightConditionalFormattingRule.Formatter, highlightConditionalFormattingRule.FontStyle, highlightConditionalFormattingRule.ForeColor, highlightConditionalFormattingRule.Border, highlightConditionalFormattingRule.BackColor);
        }
    }

    /// <summary>
    /// Informs the base class and also stores the value that the preview and GetStyle read.
    /// </summary>
    public override void SetStyle(GrapeCity.Spreadsheet.StyleFormat style)
    {
        base.SetStyle(style);
        styleFormat = style;
    }

    public override void SetGradientFill(GrapeCity.Spreadsheet.GradientFillEffect fill)
    {
        base.SetGradientFill(fill);
        gradientFill = fill;
    }

    /// <summary>
    /// Writes the legacy fields onto a highlight rule; other rule types get only the base class
    /// handling.
    /// </summary>
    public override void SaveRule(FarPoint.Win.Spread.IConditionalFormattingRule rule)
    {
        base.SaveRule(rule);

        if (rule == null)
            return;

        if (rule is HighlightConditionalFormattingRule)
        {
            HighlightConditionalFormattingRule highlightConditionalFormattingRule = (HighlightConditionalFormattingRule)rule;
            ApplyLegacyFormat(highlightConditionalFormattingRule);
        }
    }

    /// <summary>
    /// Stricter than SaveRule: after the base call has run, a null rule throws
    /// NullReferenceException and a non-highlight rule throws InvalidCastException.
    /// </summary>
    protected override void ApplyRule(FarPoint.Win.Spread.IConditionalFormattingRule rule)
    {
        base.ApplyRule(rule);

        if (rule != null)
        {
            if (rule is HighlightConditionalFormattingRule)
            {
                HighlightConditionalFormattingRule highlightConditionalFormattingRule = (HighlightConditionalFormattingRule)rule;
                ApplyLegacyFormat(highlightConditionalFormattingRule);
            }
            else
                throw new System.InvalidCastException();
        }
        else
            throw new System.NullReferenceException();
    }

    /// <summary>
    /// Overwrites all five properties, so fields that were never set give the rule a null border or
    /// formatter and Color.Empty colors.
    /// </summary>
    private void ApplyLegacyFormat(FarPoint.Win.Spread.HighlightConditionalFormattingRule rule)
    {
        rule.FontStyle = legacyFontStyle;
        rule.ForeColor = legacyForeColor;
        rule.Border = legacyBorder;
        rule.BackColor = legacyBackColor;
        rule.Formatter = legacyFormatter;
    }

    /// <summary>
    /// Returns the stored style rather than the base class's, so callers see what the FormatCells
    /// dialog or SetStyle last produced.
    /// </summary>
    public override GrapeCity.Spreadsheet.StyleFormat GetStyle()
    {
        return styleFormat;
    }

    public override GrapeCity.Spreadsheet.GradientFillEffect GetGradientFill()
    {
        return gradientFill;
    }

    public override FarPoint.Win.Spread.IConditionalFormattingRule GetRule()
    {
        return base.GetRule();
    }

    /// <summary>
    /// Paints inside the panel's client area shrunk by 5 pixels on each side; for example, a 200 by
    /// 40 client area gives a 190 by 30 rectangle at (5, 5). The non-legacy branch returns early,
    /// and everything after it is the legacy branch.
    /// </summary>
    private void PreviewPanelPaint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        if ((EditForm.ActiveInnerTextBox.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0)
        {
            var g = e.Graphics;
            var oldClip = g.Clip;
            var rectangle = PreviewPanel.ClientRectangle;
            rectangle.Inflate(-5, -5);
            g.SetClip(rectangle, System.Drawing.Drawing2D.CombineMode.Intersect);
            var workbook = EditForm.StartSheet2.Worksheet.Workbook;
            bool needDisposeBrush = true;
            System.Drawing.Brush brush;
            // Without a gradient, the solid, none and automatic patterns fill with the background
            // color, and every other pattern gets a pattern brush.
            if (gradientFill.Equals(GrapeCity.Spreadsheet.GradientFillEffect.Empty))
            {
                needDisposeBrush = true;
                var fill = styleFormat.Fill;
                var patternType = fill.PatternType;
                if (patternType == GrapeCity.Spreadsheet.PatternType.Solid ||
                    patternType == GrapeCity.Spreadsheet.PatternType.None ||
                    patternType == GrapeCity.Spreadsheet.PatternType.Automatic)
                {
                    var backColor = fill.BackgroundColor.ToDrawingColor(workbook);
                    brush = new SolidBrush(backColor);
                }
                else
                {
                    brush = fill.GetPatternBrush(workbook);
                }
            }
            else
            {
                // The gradient helper reports through needDisposeBrush whether this method owns
                // the brush and must dispose it.
                brush = gradientFill.GetGradientBrush(workbook, ref rectangle, out needDisposeBrush);
            }
            // When there is no brush, the method ends here and draws neither text nor border.
            if (brush == null) return;
            if (brush is System.Drawing.Drawing2D.HatchBrush)
            {
                // Hatch patterns repeat every 8 pixels, so the origin is set to the rectangle
                // offset modulo 8 (Left 13 gives 5) to tie the pattern to the rectangle; it is
                // reset afterwards so later drawing is unaffected.
                g.RenderingOrigin = new System.Drawing.Point(rectangle.Left & 7, rectangle.Top & 7);
                g.FillRectangle(brush, rectangle);
                g.RenderingOrigin = System.Drawing.Point.Empty;
            }
            else
            {
                g.FillRectangle(brush, rectangle);
            }
            if (needDisposeBrush)
                brush.Dispose();


            var text = string.Empty;

            var numberFormat = styleFormat.NumberFormat;
            var font = styleFormat.Font;
            var border = styleFormat.Border;

            // Choice of preview text: a General format shows the no-format message when fill,
            // gradient, border and font are all empty, and the sample letters otherwise. A date
            // format formats 40000.0, and any other format formats -1234.56.
            var formatter = numberFormat.GetFormatter(workbook, workbook.WorkbookSet.Culture);
            if (numberFormat.Equals(GrapeCity.Spreadsheet.NumberFormat.General))
            {
                var bgFill = styleFormat.Fill;
                if (bgFill.IsEmpty() && gradientFill.Equals(GrapeCity.Spreadsheet.GradientFillEffect.Empty) &&
                    border.IsEmpty() && font.IsEmpty())
                {
                    text = SpreadResources.ResourceStrings2.GetString("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
                }
                else
                {
                    text = SampleText;
                }
            }
            else if (formatter.ContainsDateFormat())
            {
                var result = formatter.Format(40000.0, default(GrapeCity.Spreadsheet.FormatOptions));
                text = result.Text;
            }
            else
            {
                var result = formatter.Format(-1234.56, default(GrapeCity.Spreadsheet.FormatOptions));
                text = result.Text;
            }
            // Size 11 is used when the style leaves the font size unset.
            if(!font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Size))
            {
                font.Size = 11;
            }

            if (previewCellType == null) previewCellType = new UniversalCellType();
            var windowGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(e.Graphics);
            // A temporary spread with one new sheet supplies the sheet and scale mode that the
            // cell painter needs; it is disposed at the end of this branch.
            var spread = new RalraNo(EditForm.ActiveInnerTextBox.LegacyBehaviors);

            spread.AddNewSheetView(-1, null, -1, -1, true, false);

            var context = new SpreadCellPainter(windowGraphics, e.Graphics, spread.ActiveSheet, spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport);
            var executedResult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
            // An empty font falls back to Arial 12 regular in black, and the text is centered
            // horizontally and vertically.
            executedResult.Format.Font = font.IsEmpty() ? new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.FontFamily.Roman, "Arial", 12, GrapeCity.Spreadsheet.FontStyle.Regular, GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Black), GrapeCity.Spreadsheet.UnderlineStyle.None, GrapeCity.Spreadsheet.VerticalTextAlignment.None, GrapeCity.Spreadsheet.ThemeFont.None) : font;
            executedResult.Format.NumberFormat = numberFormat;
            executedResult.Format.Border = border;
            var alignment = GrapeCity.Spreadsheet.Alignment.Empty;
            alignment.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
            alignment.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Center;
            executedResult.Format.Alignment = alignment;

            var result2 = executedResult.Format.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(text, default(GrapeCity.Spreadsheet.FormatOptions));
            // The cell type draws the text with the assembled format, and then the border from
            // styleFormat is drawn on top if CellPainter returns one.
            previewCellType.PaintContent(context, rectangle, text, ref executedResult);

            var borderPreview = CellPainter.GetBorder(ref styleFormat, workbook, false);
            if (borderPreview != null)
            {
                borderPreview.Paint(g, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            }
            
            windowGraphics.Dispose();
            spread.Dispose();


            return;
        }
        string legacyText = string.Empty;
        // Legacy preview text is the no-format message when nothing is set, the sample letters
        // when only non-formatter settings are present, and otherwise the formatter's output
        // computed below.
        bool noFormatSet = legacyFormatter == null && legacyBackColor == Color.Empty && legacyForeColor == Color.Empty && legacyBorder == null
            && (legacyFontStyle == null || !legacyFontStyle.IsFontStyleSet());
        if(noFormatSet)
        {
            legacyText = SpreadResources.ResourceStrings2.GetString("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
        }
        else if(this.legacyFormatter == null)
        {
            if(this.legacyBackColor != Color.Empty || this.legacyForeColor != Color.Empty || this.legacyBorder != null || (this.legacyFontStyle != null && this.legacyFontStyle.IsFontStyleSet()))
            {
                legacyText = "AaBbCcYyZz";
            }
        }
        bool negativeRed = false;
        GeneralFormatter generalFormatter = null;
        // A GeneralCellType contributes its inner formatter. Negative numbers show in red only
        // when it is not a date format, NegativeRed is on and no explicit fore color is set.
        if(this.legacyFormatter is GeneralFormatter)
        {
            generalFormatter = (GeneralFormatter)this.legacyFormatter;
        }
        else if(this.legacyFormatter is GeneralCellType)
        {
            GeneralCellType generalCellType = (GeneralCellType)this.legacyFormatter;
            generalFormatter = generalCellType.InnerFormatter;
            if(!generalCellType.IsDateFormat && generalCellType.NegativeRed && this.legacyForeColor == Color.Empty)
            {
                negativeRed = true;
            }
        }
        // Date formatters format 40000 and all others format -1234.56, the same as the non-legacy
        // branch.
        if(generalFormatter != null)
        {
            if(generalFormatter.IsDateFormat)
            {
                legacyText = this.legacyFormatter.Format(40000);
            }
            else
            {
                legacyText = this.legacyFormatter.Format(-1234.56);
            }
        }
        else if(this.legacyFormatter != null)
        {
            legacyText = this.legacyFormatter.Format(-1234.56);
        }
        Graphics graphics = e.Graphics;
        // The legacy preview always uses Arial 12 and applies only the style flags from
        // legacyFontStyle.
        System.Drawing.Font legacyFont = new System.Drawing.Font("Arial", 12f, FarPoint.Win.Spread.SpreadFontStyle.ToDrawingFontStyle(legacyFontStyle));
        StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
        stringFormat.Alignment = StringAlignment.Center;
        stringFormat.LineAlignment = StringAlignment.Center;
        // When no back color is set, the brush color is Color.Empty, whose alpha is zero, so the
        // panel background shows through the fill.
        System.Drawing.Brush legacyBrush = new SolidBrush(this.legacyBackColor);
        System.Drawing.Rectangle legacyRectangle = PreviewPanel.ClientRectangle;
        legacyRectangle.Inflate(-5, -5);
        graphics.FillRectangle(legacyBrush, legacyRectangle);
        legacyBrush.Dispose();
        // Text color priority is the explicit fore color first, then red for negative-red general
        // formats, then black.
        Color color;
        if(this.legacyForeColor != Color.Empty)
        {
            color = this.legacyForeColor;
        }
        else if(negativeRed)
        {
            color = Color.Red;
        }
        else
        {
            color = Color.Black;
        }
        legacyBrush = new SolidBrush(color);
        graphics.DrawString(legacyText, legacyFont, legacyBrush, legacyRectangle, stringFormat);
        // Only LineBorder and ComplexBorder are painted; any other IBorder type draws nothing
        // here.
        if(this.legacyBorder is FarPoint.Win.LineBorder)
        {
            if(this.legacyBorder != null)
            {
                ((FarPoint.Win.LineBorder)this.legacyBorder).Paint(graphics, legacyRectangle.X, legacyRectangle.Y, legacyRectangle.Width, legacyRectangle.Height);
            }
        }
        else if(this.legacyBorder is FarPoint.Win.ComplexBorder && this.legacyBorder != null)
        {
            ((FarPoint.Win.ComplexBorder)this.legacyBorder).Paint(graphics, legacyRectangle.X, legacyRectangle.Y, legacyRectangle.Width, legacyRectangle.Height);
        }
        legacyBrush.Dispose();
        legacyFont.Dispose();
        stringFormat.Dispose();
    }

    /// <summary>
    /// Disposes the designer components only when disposing is true, then lets the base class
    /// release the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a one-column main layout whose second row holds a three-column preview row. The label
    /// and button size to their content, and the preview panel takes the remaining width. It also
    /// wires the panel's Paint event to PreviewPanelPaint and the button's Click event to
    /// FormatButtonClick.
    /// </summary>
    private void InitializeComponent()
    {
        PreviewLayout = new System.Windows.Forms.TableLayoutPanel();
        MainLayout = new System.Windows.Forms.TableLayoutPanel();
        MainLabel = new System.Windows.Forms.Label();
        PreviewPanel = new System.Windows.Forms.Panel();
        PreviewLabel = new System.Windows.Forms.Label();
        FormatButton = new System.Windows.Forms.Button();

        SuspendLayout();
        MainLayout.SuspendLayout();
        PreviewLayout.SuspendLayout();
        PreviewPanel.SuspendLayout();

        // 
        // MainLabel
        // 
        MainLabel.AutoSize = true;
        MainLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
        MainLabel.Name = "lblMainLabel";
        MainLabel.MinimumSize = new System.Drawing.Size(136, 21);
        MainLabel.TabIndex = 0;
        MainLabel.Text = "F&ormat only cells with:";
        MainLabel.Margin = new Padding(0, 0, 0, 5);
        MainLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        

        // 
        // PreviewPanel
        // 
        PreviewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        PreviewPanel.Dock = DockStyle.Fill;
        PreviewPanel.Name = "pnlPreview";
        PreviewPanel.Size = new System.Drawing.Size(200, 40);
        PreviewPanel.TabIndex = 52;
        PreviewPanel.Paint += PreviewPanelPaint;
        // 
        // PreviewLabel
        // 
        PreviewLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
        PreviewLabel.Dock = DockStyle.Fill;
        PreviewLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        PreviewLabel.AutoSize = true;
        PreviewLabel.Name = "lblPreview";
        PreviewLabel.TabIndex = 51;
        PreviewLabel.Text = "Preview:";
        PreviewLabel.Height = 50;
        // 
        // FormatButton
        // 
        FormatButton.Anchor = AnchorStyles.None;
        FormatButton.Name = "btnFormat";
        FormatButton.MinimumSize = new System.Drawing.Size(75, 21);
        FormatButton.Size = new System.Drawing.Size(75, 21);
        FormatButton.TabIndex = 53;
        FormatButton.Text = "&Format...";
        FormatButton.UseVisualStyleBackColor = true;
        FormatButton.Click += FormatButtonClick;
        FormatButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

        // 
        // tblPreview
        // 
        PreviewLayout.AutoSize = true;
        PreviewLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        PreviewLayout.Dock = System.Windows.Forms.DockStyle.Top;
        PreviewLayout.ColumnCount = 3;
        PreviewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        PreviewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        PreviewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        PreviewLayout.Controls.Add(PreviewLabel, 0, 0);
        PreviewLayout.Controls.Add(PreviewPanel, 1, 0);
        PreviewLayout.Controls.Add(FormatButton, 2, 0);
        PreviewLayout.Name = "tblPreview";
        PreviewLayout.RowCount = 1;
        PreviewLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        PreviewLayout.TabIndex = 99;
        PreviewLayout.Margin = new Padding(0, 3, 0, 3);

        // 
        // tblMain
        // 
        MainLayout.AutoSize = true;
        MainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        MainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        MainLayout.ColumnCount = 1;
        MainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));

        MainLayout.Controls.Add(PreviewLayout, 0, 1);
        MainLayout.Name = "tblMain";
        MainLayout.RowCount = 2;
        MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        MainLayout.TabIndex = 100;
        MainLayout.BackColor = System.Drawing.Color.White; 
        
        // 
        // FormatCellsRuleEditor
        // 
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        Controls.Add(MainLayout);
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Name = "CFormatCellsRuleEditor";
        PreviewPanel.ResumeLayout(false);
        PreviewPanel.PerformLayout();
        PreviewLayout.ResumeLayout(false);
        PreviewLayout.PerformLayout();
        MainLayout.ResumeLayout(false);
        MainLayout.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
