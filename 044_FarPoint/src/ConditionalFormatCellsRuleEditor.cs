/*
 * A conditional-formatting rule editor panel that lets the user pick a cell format and shows a
 * preview of it. It keeps two separate sets of format state: a StyleFormat plus GradientFillEffect
 * pair, and a legacy set made of a formatter, a font style, fore and back colors and a border. On
 * every Format-button click and every preview paint, the LegacyBehaviors.Style flag on the active
 * sheet view's RalraNo decides which set is used. The button opens a dialog seeded with the
 * current state, stores what the user confirms and invalidates the preview panel, whose Paint
 * handler redraws a sample. The rule callbacks copy the legacy set from and into
 * HighlightConditionalFormattingRule objects.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;

using GdiExtensions = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions;



internal class ConditionalFormatCellsRuleEditor : RuleEditorBase
{
    #region "Fields"

    /// <summary>
    /// Sample text for the preview when some format is set but no number formatter or non-General
    /// number format produces text of its own.
    /// </summary>
    private const string PreviewTextValue = "AaBbCcYyZz";

    /// <summary>
    /// Localized when the type is first initialized and shared by every instance.
    /// </summary>
    private static string MainLabelText = LocalizedText.Localize("CFFormatCellsRuleEditor.MainLabelText");
    private static string PreviewLabelText = LocalizedText.Localize("CFFormatCellsRuleEditor.LabelPreviewText");
    private static string FormatButtonText = LocalizedText.Localize("CFFormatCellsRuleEditor.ButtonFormatText");

    #endregion

    #region "Constructors"

    /// <summary>
    /// Chains with a null context, so inlineStyle and gradientFillEffect keep their default values.
    /// </summary>
    protected ConditionalFormatCellsRuleEditor()
        : this((RuleEditorContext)null)
    {

    }

    protected ConditionalFormatCellsRuleEditor(RuleEditorContext a)
        : base(a)
    {
        // Must run first because it creates the labels and button; it also assigns English design
        // texts that the next lines replace with localized ones.
        InitializeComponent();

        this.MainLabel.Text = MainLabelText;

        this.PreviewLabel.Text = PreviewLabelText; ;
        this.FormatButton.Text = FormatButtonText;

        
        // With a context, the editor starts from that context's style and gradient; the legacy
        // fields stay at their null or Empty defaults until SetSettings runs.
        if (a != null)
        {
            this.inlineStyle = a.inlineStyle;
            this.gradientFillEffect = a.gradientFillEffect;
        }

    }
    #endregion

    #region "Event Handlers"
    /// <summary>
    /// Style and gradient state, read by the preview painter and by the dialog, and replaced on
    /// dialog OK or by ApplyStyleFormat and ApplyGradientFill.
    /// </summary>
    GrapeCity.Spreadsheet.StyleFormat inlineStyle;
    GrapeCity.Spreadsheet.GradientFillEffect gradientFillEffect;
    /// <summary>
    /// Last tab shown in the FormatCells dialog, passed back in so the dialog can reopen on it.
    /// </summary>
    FormatCells.FormatCellsTab m_selectedTab;

    protected internal virtual void OnFormatButtonClick(object sender, EventArgs e)
    {
        // Flag clear: use the FormatCells dialog with the StyleFormat state; flag set: use the
        // legacy FormatCellsForm.
        if ((this.ActiveSheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
        {
            var book = this.ActiveSheetView.Worksheet;
            // The dialog's sample value comes from the first selected range only; other selections
            // are ignored.
            CellRange[] ranges = this.ActiveSheetView.GetSelections();
            object value = null;
            if (ranges != null && ranges.Length > 0)
            {
                GrapeCity.Spreadsheet.Reference[] addresses = this.ToReferenceArray(book, ranges);
                value = book.Cells[addresses[0].Row, addresses[0].Column, addresses[0].Row2, addresses[0].Column2].Value;
            }
            else
            {
                // Without selections the active cell's value is used; if there is no active cell
                // the value stays null.
                Cell activeCell = this.ActiveSheetView.ActiveCell;
                if (activeCell != null)
                {
                    value = activeCell.Value;
                }
            }

            FormatCells fc = new FormatCells(this.inlineStyle, this.gradientFillEffect, value, book, m_selectedTab, true, true);
            fc.ShowNormalFont = false;
            if (fc.ShowDialog() == DialogResult.OK)
            {
                // Both style and gradient are replaced only when the user confirms with OK.
                this.inlineStyle = fc.StyleFormat;
                this.gradientFillEffect = fc._gradientFillEffect;
            }
            // The tab is recorded even when the dialog is cancelled.
            m_selectedTab = fc.SelectedTab;

            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            fc.Dispose();
        }
        else
        {
            // 現行の条件付き書式設定ダイアログ(LegacyBehaviors.Styleが設定されている場合)

            FormatCellsForm fm = new FormatCellsForm(_formatter, spreadFontStyle, highlightForeColor, Border, highlightBackColor);
            // On OK all five legacy fields are replaced at once through SetSettings.
            if (fm.ShowDialog() == DialogResult.OK)
            {
                SetSettings(fm.Formatter, fm.FontStyle, fm.TextColor, fm.CellBorder, fm.FillColor);
            }
            fm.Dispose();
        }
        // Both branches end here so the preview repaints with whatever state is now current.
        this.PreviewPanel.Invalidate();
    }

    /// <summary>
    /// Converts each start-plus-count CellRange into an inclusive Reference; for example Row 2,
    /// Column 3, RowCount 4, ColumnCount 1 gives (2, 3, 5, 3).
    /// </summary>
    private GrapeCity.Spreadsheet.Reference[] ToReferenceArray(GrapeCity.Spreadsheet.IWorksheet worksheet, CellRange[] ranges)
    {
        int length = ranges.Length;
        var result = new GrapeCity.Spreadsheet.Reference[length];
        for (int i = 0; i < length; ++i)
        {
            result[i] = new GrapeCity.Spreadsheet.Reference(ranges[i].Row, ranges[i].Column,
                ranges[i].Row + ranges[i].RowCount - 1, ranges[i].Column + ranges[i].ColumnCount - 1);
        }
        return result;
    }

    #endregion

    #region "Methods"

    /// <summary>
    /// Single setter for the five legacy fields; SetResult copies the same fields in the opposite
    /// direction, from the editor into a rule.
    /// </summary>
    private void SetSettings(IFormatter formatter, SpreadFontStyle spreadFontStyle, System.Drawing.Color foreColor, FarPoint.Win.IBorder border, System.Drawing.Color backColor)
    {
        _formatter = formatter;
        this.spreadFontStyle = spreadFontStyle;
        this.highlightForeColor = foreColor;
        this.Border = border;
        this.highlightBackColor = backColor;
    }

    protected override void OnRuleApplied(IConditionalFormattingRule param)
    {
        base.OnRuleApplied(param);
        // Only in legacy mode is an applied highlight rule loaded into the editor; other rule
        // types are ignored.
        if (param != null && param is HighlightConditionalFormattingRule && (this.ActiveSheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0)
        {
            HighlightConditionalFormattingRule theParam = (HighlightConditionalFormattingRule)param;
            SetSettings(theParam.Formatter, theParam.FontStyle, theParam.ForeColor, theParam.Border, theParam.BackColor);
        }
    }

    public override void HandleRuleAdded(IConditionalFormattingRule parameter)
    {
        // Any highlight rule passed here is loaded into the legacy fields, whatever the legacy
        // flag.
        base.OnRuleApplied(parameter);

        if (parameter != null && parameter is HighlightConditionalFormattingRule)
        {
            HighlightConditionalFormattingRule theParam = (HighlightConditionalFormattingRule)parameter;
            SetSettings(theParam.Formatter, theParam.FontStyle, theParam.ForeColor, theParam.Border, theParam.BackColor);
        }
    }

    public override void ApplyStyleFormat(GrapeCity.Spreadsheet.StyleFormat styleFormat)
    {
        base.ApplyStyleFormat(styleFormat);
        // The local copy is what GetStyleFormat returns and what the preview paints.
        this.inlineStyle = styleFormat;
    }

    public override void ApplyGradientFill(GrapeCity.Spreadsheet.GradientFillEffect gradientFill)
    {
        base.ApplyGradientFill(gradientFill);

        this.gradientFillEffect = gradientFill;
    }

    public override void HandleRuleRemoved(IConditionalFormattingRule parameter)
    {
        base.HandleRuleRemoved(parameter);

        // On removal the editor's legacy settings are written into the highlight rule; other rule
        // types are left untouched.
        if (parameter != null && parameter is HighlightConditionalFormattingRule)
        {
            HighlightConditionalFormattingRule x = (HighlightConditionalFormattingRule)parameter;
            SetResult(x);
        }
    }

    protected override void OnRuleReverted(IConditionalFormattingRule theParam)
    {
        base.OnRuleReverted(theParam);
        // Unlike removal, a null rule throws NullReferenceException and a rule that is not a
        // highlight rule throws InvalidCastException.
        if (theParam != null)
        {
            if (theParam is HighlightConditionalFormattingRule)
            {
                SetResult((HighlightConditionalFormattingRule)theParam);
            }
            else
            {
                throw new InvalidCastException();
            }
        }
        else
        {
            throw new NullReferenceException();
        }
    }

    /// <summary>
    /// Writes all five legacy fields, including null or Empty ones, so whatever the rule held
    /// before is overwritten.
    /// </summary>
    private void SetResult(HighlightConditionalFormattingRule theResultParam)
    {
        theResultParam.FontStyle = spreadFontStyle;
        theResultParam.ForeColor = this.highlightForeColor;
        theResultParam.Border = this.Border;
        theResultParam.BackColor = this.highlightBackColor;
        theResultParam.Formatter = _formatter;
    }

    public override GrapeCity.Spreadsheet.StyleFormat GetStyleFormat()
    {
        return this.inlineStyle;
    }

    public override GrapeCity.Spreadsheet.GradientFillEffect GetGradientFill()
    {
        return this.gradientFillEffect;
    }

    public override IConditionalFormattingRule GetCurrentRule()
    {
        // Adds nothing to the base implementation.
        return base.GetCurrentRule();
    }

    /// <summary>
    /// Paints the preview inside a 5-pixel inset of the panel, from the StyleFormat state when the
    /// legacy flag is clear and from the legacy fields otherwise.
    /// </summary>
    private void PaintPreviewPanel(object sender, PaintEventArgs e)
    {
        if ((this.ActiveSheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
        {
            Graphics graphics = e.Graphics;
            Region oldClip = graphics.Clip;

            Rectangle rect = PreviewPanel.ClientRectangle;
            // A 200×40 client area becomes a rectangle at (5, 5) with size 190×30.
            rect.Inflate(-5, -5);

            // Intersecting the clip keeps the background, text and border inside the inset
            // rectangle.
            graphics.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Intersect);

            var workbook = (GrapeCity.Spreadsheet.Workbook)this.ActiveSheetView.Worksheet.Book;


            Brush bgBrush;
            bool disposeBgBrush;

            // With no gradient, the style's Fill decides the brush: None, Solid and Automatic give
            // a solid brush of the background color, and any other pattern gives a pattern brush;
            // both are created here and must be disposed.
            if (this.gradientFillEffect.Equals(GrapeCity.Spreadsheet.GradientFillEffect.Empty))
            {
                disposeBgBrush = true;
                var background = this.inlineStyle.Fill;
                if (((background.PatternType == GrapeCity.Spreadsheet.PatternType.None) || (background.PatternType == GrapeCity.Spreadsheet.PatternType.Solid)) || (background.PatternType == GrapeCity.Spreadsheet.PatternType.Automatic))
                {
                    var foreColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(background.BackgroundColor, workbook);
                    bgBrush = new SolidBrush(foreColor);
                }
                else
                {
                    bgBrush = GdiExtensions.GetPatternBrush(ref background, workbook);
                }
            }
            else
            {
                // The gradient helper reports through disposeBgBrush whether the caller must
                // dispose the brush it returns.
                bgBrush = GdiExtensions.GetGradientBrush(ref this.gradientFillEffect, workbook, ref rect, out disposeBgBrush);  // bg : background
            }
            // Without a brush nothing is painted at all, not even the preview text.
            if (bgBrush == null)
            {
                return;
            }

            if (bgBrush is System.Drawing.Drawing2D.HatchBrush)
            {
                // The hatch origin is set to the rectangle's offset modulo 8 (Left 5 or 13 both
                // give 5) and is reset afterwards so later fills use the default origin.
                graphics.RenderingOrigin = new Point(rect.Left & 7, rect.Top & 7);
                graphics.FillRectangle(bgBrush, rect);
                graphics.RenderingOrigin = Point.Empty;
            }
            else
            {
                graphics.FillRectangle(bgBrush, rect);
            }

            if (disposeBgBrush)
            {
                bgBrush.Dispose();
            }

            // Picks the preview text: a General format shows either the localized no-format
            // message, when fill, gradient, border and font are all empty, or the sample text; a
            // date format shows the formatted number 40000; any other format shows -1234.56, so
            // its negative-number rendering is visible.
            string text = string.Empty;
            var nf = inlineStyle.NumberFormat ;
            var font = inlineStyle.Font;
            var border = inlineStyle.Border;
            var formatter = nf.GetFormatter(workbook, workbook.WorkbookSet.Culture);
            if (nf.Equals(GrapeCity.Spreadsheet.NumberFormat.General))
            {
                var inBgFill = inlineStyle.Fill;
                if (inBgFill.IsEmpty() && this.gradientFillEffect.Equals(GrapeCity.Spreadsheet.GradientFillEffect.Empty)
                    && border.IsEmpty() && font.IsEmpty())
                {
                    text = LocalizedText.Localize("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
                }
                else
                {
                    text = PreviewTextValue;
                }
            }
            else if (formatter.ContainsDateFormat())
            {
                var result = formatter.Format(40000d, GrapeCity.Spreadsheet.FormatOptions.None);
                text = result.Text;
            }
            else
            {
                var result = formatter.Format(-1234.56, GrapeCity.Spreadsheet.FormatOptions.None);
                text = result.Text;
            }

            // When the style's font has no size, 11 is used.
            if (!font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Size))
            {
                font.Size = 11;
            }

            // Created lazily on the first paint and reused afterwards.
            if (previewCellType == null)
            {
                previewCellType = new UniversalCellType();
            }

            var wg = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(e.Graphics);
            // A new RalraNo with the same legacy flags and a new sheet view is built on every
            // paint to supply the sheet for the painting context.
            var ralraNo = new RalraNo(this.ActiveSheetView.RalraNo.LegacyBehaviors);
            ralraNo.AddNewSheetView(-1, null, -1, -1, true, false);
            var context = new CellPaintingContext(wg, e.Graphics, ralraNo.ActiveSheet, ralraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
            var style = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
            // An empty font falls back to Arial 12, and the text is centered both ways.
            style.Format.Font = font.IsEmpty() ? new GrapeCity.Spreadsheet.Font("Arial", 12) : font;
            style.Format.NumberFormat = nf;
            style.Format.Border = border;
            var alignment = GrapeCity.Spreadsheet.Alignment.Empty;
            alignment.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
            alignment.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Center;
            style.Format.Alignment = alignment ;
            var formatResult = style.Format.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(text, GrapeCity.Spreadsheet.FormatOptions.None);
            // The cell type paints the text with the font, number format, border and alignment
            // gathered in style.
            previewCellType.PaintContent(context, rect, text, ref style);

            // add borderLine
            var fmtBorder = StyleBridge.GetBorderFromStyle(ref this.inlineStyle, workbook, false);
            // The border from the inline style is painted last, over the background and text.
            if (fmtBorder != null)
            {
                fmtBorder.Paint(graphics, rect.X, rect.Y, rect.Width, rect.Height);
            }

            wg.Dispose();

            // Ends the paint so the legacy drawing below runs only when the legacy flag is set.
            return;
        }

        // Legacy text: with no formatter, the localized no-format message appears when no color,
        // border or font style is set, and the sample text appears otherwise.
        string strData = string.Empty;
        if (_formatter == null && highlightBackColor == System.Drawing.Color.Empty &&
            highlightForeColor == System.Drawing.Color.Empty && Border == null && (spreadFontStyle == null || !spreadFontStyle.IsFontStyleSet()))
        {
            strData = LocalizedText.Localize("CFFormatCellsRuleEditor.PREVIEW_NO_FORMAT_SET");
        }
        else if (_formatter == null)
        {
            if (highlightBackColor != System.Drawing.Color.Empty ||
                highlightForeColor != System.Drawing.Color.Empty || Border != null || (spreadFontStyle != null && spreadFontStyle.IsFontStyleSet()))
            {
                strData = PreviewTextValue;
            }
        }
        // A GeneralCellType that is not a date format, has NegativeRed set and has no explicit
        // fore color makes the preview text red.
        bool isDataWithNegativeValue = false;
        GeneralFormatter previewPanelFormatter = null;

        if (_formatter is GeneralFormatter)
        {
            previewPanelFormatter = (GeneralFormatter)_formatter;
        }
        else if (_formatter is GeneralCellType)
        {
            GeneralCellType gct = (GeneralCellType)_formatter;
            previewPanelFormatter = gct.GetGeneralFormatter();
            if (!gct.IsDateFormat && gct.NegativeRed && highlightForeColor == Color.Empty)
            {
                isDataWithNegativeValue = true;
            }
        }

        // Any formatter overrides the text chosen above: a date formatter shows 40000 formatted,
        // anything else shows -1234.56.
        if (previewPanelFormatter != null)
        {
            if (previewPanelFormatter.IsDateFormat)
            {
                strData = _formatter.Format(40000);
            }
            else
            {
                strData = _formatter.Format(-1234.56);
            }
        }
        else if (_formatter != null)
        {
            strData = _formatter.Format(-1234.56);
        }

        Graphics g = e.Graphics;
        // The legacy preview always uses Arial 12; only the font style comes from spreadFontStyle.
        Font textFont = new System.Drawing.Font("Arial", 12.0f, SpreadFontStyle.ToDrawingFontStyle(spreadFontStyle));
        StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
        sf.Alignment = StringAlignment.Center;
        sf.LineAlignment = StringAlignment.Center;
        // Color.Empty has zero alpha, so an unset back color fills the rectangle with a
        // transparent brush.
        Brush backBrush = new SolidBrush(highlightBackColor);
        Rectangle previewRect = PreviewPanel.ClientRectangle;
        previewRect.Inflate(-5, -5);
        g.FillRectangle(backBrush, previewRect);
        backBrush.Dispose();
        // Text color precedence: an explicit fore color first, then red for the negative-red case,
        // and black otherwise.
        Color textColor = highlightForeColor != System.Drawing.Color.Empty ? highlightForeColor : isDataWithNegativeValue ? Color.Red : Color.Black;
        Brush selBkBrush = new SolidBrush(textColor);
        g.DrawString(strData, textFont, selBkBrush, previewRect, sf);
        
                    
        // Only LineBorder and ComplexBorder are painted; other IBorder types are not drawn.
        if (this.Border is FarPoint.Win.LineBorder)
        {
            FarPoint.Win.LineBorder fmtBorder = (FarPoint.Win.LineBorder)this.Border;

            if (fmtBorder != null)
            {
                fmtBorder.Paint(g, previewRect.X, previewRect.Y, previewRect.Width, previewRect.Height);
            }
        }

        else if (this.Border is FarPoint.Win.ComplexBorder)
        {
            FarPoint.Win.ComplexBorder fmtBorder = (FarPoint.Win.ComplexBorder)this.Border;

            if (fmtBorder != null)
            {
                fmtBorder.Paint(g, previewRect.X, previewRect.Y, previewRect.Width, previewRect.Height);
            }
        }
       
        // Releases the GDI objects created for this paint.
        selBkBrush.Dispose();
        textFont.Dispose();
        sf.Dispose();
    }
   
    #endregion

    /// <summary>
    /// Builds the preview row, with a label, a preview panel that takes the remaining width and a
    /// Format button, places it in the second row of a one-column main layout, and wires the Paint
    /// and Click handlers.
    /// </summary>
    private void InitializeComponent()
    {
        this.Font = new System.Drawing.Font("Meiryo UI", 9f);
        this.PreviewLayout = new System.Windows.Forms.TableLayoutPanel();
        this.MainLayout = new System.Windows.Forms.TableLayoutPanel();
        this.MainLabel = new System.Windows.Forms.Label();
        this.PreviewPanel = new System.Windows.Forms.Panel();
        this.PreviewLabel = new System.Windows.Forms.Label();
        this.FormatButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        this.MainLayout.SuspendLayout();
        this.PreviewLayout.SuspendLayout();
        this.PreviewPanel.SuspendLayout();
        // 
        // MainLabel
        // 
        this.MainLabel.AutoSize = true;
        this.MainLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.MainLabel.Name = "lblMainLabel";
        this.MainLabel.MinimumSize = new System.Drawing.Size(136, 21);
        this.MainLabel.TabIndex = 0;
        this.MainLabel.Text = "F&ormat only cells with:";
        this.MainLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
        this.MainLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // PreviewPanel
        // 
        this.PreviewPanel.BorderStyle = BorderStyle.FixedSingle;
        this.PreviewPanel.Dock = DockStyle.Fill;
        this.PreviewPanel.Name = "pnlPreview";
        this.PreviewPanel.Size = new System.Drawing.Size(200, 40);
        this.PreviewPanel.TabIndex = 52;
        this.PreviewPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintPreviewPanel);
        // 
        // PreviewLabel
        // 
        this.PreviewLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.PreviewLabel.Dock = DockStyle.Fill;
        this.PreviewLabel.TextAlign = ContentAlignment.MiddleRight;
        this.PreviewLabel.AutoSize = true;
        this.PreviewLabel.Name = "lblPreview";
        this.PreviewLabel.TabIndex = 51;
        this.PreviewLabel.Text = "Preview:";
        this.PreviewLabel.Height = 50;
        this.FormatButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.FormatButton.Name = "btnFormat";
        this.FormatButton.MinimumSize = new System.Drawing.Size(75, 21);
        this.FormatButton.Size = new System.Drawing.Size(75, 21);
        this.FormatButton.TabIndex = 53;
        this.FormatButton.Text = "&Format...";
        this.FormatButton.UseVisualStyleBackColor = true;
        this.FormatButton.Click += new System.EventHandler(this.OnFormatButtonClick);
        this.FormatButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // PreviewLayout
        // 
        this.PreviewLayout.AutoSize = true;
        this.PreviewLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.PreviewLayout.Dock = DockStyle.Top;
        this.PreviewLayout.ColumnCount = 3;
        this.PreviewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.PreviewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 100));
        this.PreviewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.PreviewLayout.Controls.Add(this.PreviewLabel, 0, 0);
        this.PreviewLayout.Controls.Add(this.PreviewPanel, 1, 0);
        this.PreviewLayout.Controls.Add(this.FormatButton, 2, 0);
        this.PreviewLayout.Name = "tblPreview";
        this.PreviewLayout.RowCount = 1;
        this.PreviewLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.PreviewLayout.TabIndex = 99;
        this.PreviewLayout.Margin = new System.Windows.Forms.Padding(0,3,0,3);
        // 
        // MainLayout
        // 
        this.MainLayout.AutoSize = true;
        this.MainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.MainLayout.Dock = DockStyle.Fill;
        this.MainLayout.ColumnCount = 1;
        this.MainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.MainLayout.Controls.Add(this.PreviewLayout, 0, 1);
        this.MainLayout.Name = "tblMain";
        this.MainLayout.RowCount = 2;
        this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.MainLayout.TabIndex = 100;
        this.MainLayout.BackColor = System.Drawing.Color.White;
        // 
        // ConditionalFormatCellsRuleEditor
        // 
        this.BorderStyle = BorderStyle.FixedSingle;
        this.Controls.Add(this.MainLayout);
        this.AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Dock = DockStyle.Fill;
        this.Name = "CFormatCellsRuleEditor";
        this.PreviewPanel.ResumeLayout(false);
        this.PreviewPanel.PerformLayout();
        this.PreviewLayout.ResumeLayout(false);
        this.PreviewLayout.PerformLayout();
        this.MainLayout.ResumeLayout(false);
        this.MainLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    
    /// <summary>
    /// When disposing with a components container, also disposes the control's Font before the
    /// container and the base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            this.Font.Dispose();
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Designer generated code
    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.IContainer components;

    #region Defined Variables

    /// <summary>
    /// Legacy format state; null or Color.Empty means not set, which the legacy paint branch uses
    /// to decide whether any format exists.
    /// </summary>
    SpreadFontStyle spreadFontStyle = null;
    protected internal System.Windows.Forms.Label MainLabel;
    IFormatter _formatter = null;
    FarPoint.Win.IBorder Border = null;
    /// <summary>
    /// Created lazily by the preview painter.
    /// </summary>
    UniversalCellType previewCellType;

    Color highlightBackColor = System.Drawing.Color.Empty;
    Color highlightForeColor = System.Drawing.Color.Empty;
    protected internal Label PreviewLabel;
    protected internal Panel PreviewPanel;
    protected internal Button FormatButton;

    #endregion

    protected TableLayoutPanel PreviewLayout; //bottom panel of the dialog
    protected TableLayoutPanel MainLayout;
    #endregion
}
