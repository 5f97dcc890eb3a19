/*
 * Hosts the in-cell text editor of a spreadsheet view: it wraps a formula text box, works out the
 * colors, font, display text and horizontal alignment for the value being edited, and answers
 * editor-host queries. LeaveCell drives a session: it records the worksheet, resolves the cell's
 * render style, and calls ApplyCellStyle, which uses GetActualAlignForValue to produce text,
 * formatter and alignment. It then loads the text box and places the caret. The formatter and
 * 1904-date flag stored there are later reused by SetValue to turn values into text. CurrentValue,
 * NumberFormatInfo and IsEditing share one lazily filled cache that every text change clears, and
 * they read the editing row and column through the worksheet set by LeaveCell, so LeaveCell must
 * run before them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using GrapeCity.Core;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.CalcEngine;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using HorizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;

internal sealed class CellEditor : SuperEditBase, IVerticalAlignmentSupport, IEditorHost
{
    /// <summary>
    /// Worksheet of the current session, assigned in LeaveCell; EditingRow, EditingColumn and
    /// Reset2 cast it to SpreadWorksheet2, so until LeaveCell has run those members fail on a null
    /// reference.
    /// </summary>
    Worksheet sheet;
    /// <summary>
    /// True while formula, numberFormat and cachedInvalidFormatPattern still hold the results of
    /// the last UpdateCellValue call; SuperEdit_TextChanged sets it back to false on every text
    /// change.
    /// </summary>
    bool cachedCellValue ;
    CellValue formula ;
    bool cachedInvalidFormatPattern ;
    NumberFormat numberFormat ;
    /// <summary>
    /// Copy of the workbook's Date1904 flag taken in LeaveCell, so SetValue can pick 1904-based
    /// date formatting without going back to the workbook.
    /// </summary>
    bool cachedDate1904 ;
    /// <summary>
    /// Formatter from the most recent ApplyCellStyle call; it stays null for null, key-press,
    /// Boolean, text and enum values, and SetValue then falls back to ToString.
    /// </summary>
    IFormatter formatter ;
    /// <summary>
    /// Zoom applied to fonts; it is handed to the text box constructor and to the text box
    /// ScaleFactor in LeaveCell.
    /// </summary>
    float zoomFactor = 1f;

    public CellEditor(float zoomFactor)
    {
        this.zoomFactor = zoomFactor;
        AutoHeight = false;
        Border = new EmptyBorder();
        SetStyle(ControlStyles.Selectable, false);
    }

    /// <summary>
    /// Builds the formula text box and subscribes SuperEdit_TextChanged, so any edit invalidates
    /// the cached cell value; Dispose removes that subscription again.
    /// </summary>
    protected override InputTextBox GetInputTextBox()
    {
        var txt = new FormulaEditorTextBox(zoomFactor );
        txt.TextChanged += SuperEdit_TextChanged;
        txt.EditModeCursorPosition = (EditModeCursorPosition)3;
        return txt;
    }

    /// <summary>
    /// Unhooks the TextChanged handler before the base disposes, since the delegate would otherwise
    /// keep a reference from the text box back to this editor.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if(textbox != null)
            {
                textbox.TextChanged -= SuperEdit_TextChanged;    
            }
        }
        base.Dispose(disposing);
    }

    void SuperEdit_TextChanged(object sender, EventArgs e)
    {
        // Clearing the flag makes the next read of CurrentValue, NumberFormatInfo or IsEditing
        // call UpdateCellValue again, so those values follow what is now typed.
        this.cachedCellValue = false;
    }

    /// <summary>
    /// Model row of the cell being edited, taken from the active view of the control that owns the
    /// worksheet's workbook; the cast throws InvalidCastException when sheet is any other Worksheet
    /// type.
    /// </summary>
    private int EditingRow
    {
        get
        {
            SpreadWorksheet2 worksheet = (SpreadWorksheet2)this.sheet;
            return worksheet.WorkbookImpl.spreadControl.ActiveView2.EditingRowModelIndex;
        }
    }

    /// <summary>
    /// Model column of the cell being edited, read through the same cast chain as EditingRow and
    /// with the same requirement that sheet is a SpreadWorksheet2.
    /// </summary>
    private int EditingColumn
    {
        get
        {
            SpreadWorksheet2 worksheet = (SpreadWorksheet2)this.sheet;
            return worksheet.WorkbookImpl.spreadControl.ActiveView2.EditingColumnModelIndex;
        }
    }

    public event EventHandler FormatChanged;
    
    public event EventHandler SelectionChanged;

    bool IEditorHost.IsMultiline
    {
        get { return true; }
    }

    /// <summary>
    /// Left empty: style changes from the host are not applied here, because colors and font come
    /// from ApplyStyleFormat and LeaveCell instead.
    /// </summary>
    void IEditorHost.ApplyStyle(Sign2 sign)
    {
    }

    void IEditorHost.Refresh()
    {
    }

    /// <summary>
    /// Moves the caret to the given index with an empty selection.
    /// </summary>
    void IEditorHost.SetCaretPosition(int position)
    {
        Select(position, 0);
    }

    /// <summary>
    /// Always reports clean, whatever has been typed.
    /// </summary>
    bool IEditorHost.IsDirty
    {
        get { return false; }
    }

    /// <summary>
    /// Turns a value into editor text. A null value gives an empty string; with a formatter from
    /// the last ApplyCellStyle call the value is formatted and falls back to ToString if formatting
    /// fails; with no formatter ToString is used directly. The options here carry only
    /// ExcelCompatible and, from cachedDate1904, Date1904, not the calc-engine flag that
    /// ConvertFormatOptions can add.
    /// </summary>
    void IEditorHost.SetValue(object value)
    {
        string text = "";
        FormulaEditorTextBox textBox = EditorTextBox;
        if (value != null)
        {
            if (this.formatter != null)
            {
                FormatResult result = this.formatter.Format(value, this.cachedDate1904 ? FormatOptions.ExcelCompatible | FormatOptions.Date1904 : FormatOptions.ExcelCompatible);
                if (result.Success)
                {
                    text = result.Text;
                }
                else
                {
                    text = value.ToString();
                }
            }
            else
            {
                text = value.ToString();
            }
        }
        textBox.Text = text;
    }

    private FormulaEditorTextBox EditorTextBox
    {
        get
        {
            return (FormulaEditorTextBox)TextboxPriv;
        }
    }

    /// <summary>
    /// Bottom margin is one sixth of the default, rounded half away from zero; for example a
    /// default of 9 gives 1.5, which rounds to 2, and a default of 3 gives 0.5, which rounds to 1.
    /// </summary>
    protected override int GetBottomMarging(int defaultValue)
    {
        return (int)Math.Round(defaultValue * 1.0f / 6, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Reports the text box font once it exists, since that is what LeaveCell and ApplyStyleFormat
    /// size; before that the base font is returned.
    /// </summary>
    public override Font GetFont()
    {
        if (textbox != null)
        {
            return textbox.Font;
        }
        return base.GetFont();
    }
    /// <summary>
    /// Builds formatting options from the workbook: ExcelCompatible always, Date1904 when the
    /// workbook uses the 1904 system, and UseCalcEngine only when the CalculationEngine bit is
    /// clear in LegacyBehaviorsValue. For example, a 1904 workbook without that legacy bit yields
    /// ExcelCompatible | Date1904 | UseCalcEngine. The cast requires a SpreadWorkbookImpl.
    /// </summary>
    private static FormatOptions ConvertFormatOptions(Workbook workbook)
    {            
        FormatOptions options = workbook.Date1904 ? FormatOptions.ExcelCompatible | FormatOptions.Date1904 : FormatOptions.ExcelCompatible;

        if ((((SpreadWorkbookImpl)workbook).LegacyBehaviorsValue & FarPoint.Win.Spread.LegacyBehaviors.CalculationEngine) == 0)
        {
            options |= FormatOptions.UseCalcEngine;
        }
        return options;
    }

    /// <summary>
    /// Produces the display text and the effective horizontal alignment for one value, starting
    /// from the style's own alignment. Only General and the fill-like alignments are changed; an
    /// explicit Left, Right or Center from the style passes through. enterKeyDown suppresses the
    /// centering of Boolean and error values, and ApplyCellStyle always passes true for it. The
    /// formatter output is set only for numbers, dates, time spans and formatted cell values.
    /// </summary>
    private static HorizontalAlignment GetActualAlignForValue(Workbook workbook, object val, bool fromKeyPress, bool enterKeyDown,
        ref StyleFormat style, out string zText, out IFormatter formatter)
    {
        zText = "";
        formatter = null;
        DisplayValueStyle valStyle;
        HorizontalAlignment result = style.Alignment.HAlignment;
        if (val == null)
        {
            // A null value has no text; while typing it forces Left, otherwise the style alignment
            // is returned unchanged.
            if (fromKeyPress)
            {
                result = HorizontalAlignment.Left;
            }
            return result;
        }
        // Typed input is shown raw and left aligned, with no number formatting, so the user sees
        // exactly what they typed.
        if (fromKeyPress)
        {
            zText = val.ToString();
            result = HorizontalAlignment.Left;
            return result;
        }
        string s;
        switch (Type.GetTypeCode(val.GetType()))
        {
            case TypeCode.Boolean:
                // Booleans are spelled TRUE or FALSE regardless of culture and, under General
                // alignment, centered.
                zText = (bool)val ? "TRUE" : "FALSE";
                if (result == HorizontalAlignment.General && !enterKeyDown)
                {
                    result = HorizontalAlignment.Center;
                }
                break;

            case TypeCode.Char:
            case TypeCode.String:
                s = val.ToString();
                // A style with QuotePrefix shows the apostrophe in the editor, so "abc" becomes
                // "'abc".
                zText = style.QuotePrefix ? "'" + s : s;
                break;

            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
                {
                    // Type.GetTypeCode returns the underlying integer code for an enum, which is
                    // why enums land among the integer cases and need this check before numeric
                    // formatting.
                    if (val.GetType().IsEnum)
                    {
                        if (val.GetType() == typeof(CalcError))
                        {
                            // Calculation errors are shown in their formula error text and
                            // centered under General, as in cell display.
                            zText = FormulaEngine.UnparseError((CalcError)val);
                            if (result == HorizontalAlignment.General && !enterKeyDown)
                            {
                                result = HorizontalAlignment.Center;
                            }
                        }
                        else
                        {
                            if (result == HorizontalAlignment.General)
                            {
                                result = HorizontalAlignment.Left;
                            }
                            zText = val.ToString();
                        }
                        break;
                    }
                    // Plain integers jump to the floating-point case so that they are formatted by
                    // the number format like any other number.
                    goto case TypeCode.Double;
                }
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                {
                    // Every numeric type is converted to double before formatting, so the cell
                    // format is applied to one common representation.
                    var num = Convert.ToDouble(val);
                    formatter = style.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
                    FormatOptions options = ConvertFormatOptions(workbook);
                    FormatResult text = formatter.Format(num, options);
                    if (!text.Success)
                    {
                        zText = num.ToString();
                    }
                    else
                    {
                        // Alignment follows how the formatter styled the result. General or
                        // CenterContinuous: numbers go Right and logical results Center. Fill:
                        // numbers go Left. Justify or Distributed: both go Center. For example, 42
                        // under General with a number format gives Right.
                        switch (result)
                        {
                            case HorizontalAlignment.General:
                            case HorizontalAlignment.CenterContinuous:                            
                                valStyle = text.DisplayStyle;
                                switch (valStyle)
                                {
                                    case DisplayValueStyle.Number:
                                        {
                                            result = HorizontalAlignment.Right;
                                            break;
                                        }
                                    case DisplayValueStyle.Logical:
                                        {
                                            result = HorizontalAlignment.Center;
                                            break;
                                        }
                                }
                                break;
                            case HorizontalAlignment.Fill:
                                valStyle = text.DisplayStyle;
                                switch (valStyle)
                                {
                                    case DisplayValueStyle.Number:
                                        {
                                            result = HorizontalAlignment.Left;
                                            break;
                                        }
                                    case DisplayValueStyle.Logical:
                                        {
                                            result = HorizontalAlignment.Center;
                                            break;
                                        }
                                }
                                break;
                            case HorizontalAlignment.Justify:
                            case HorizontalAlignment.Distributed:
                                {
                                    switch (text.DisplayStyle)
                                    {
                                        case DisplayValueStyle.Number:

                                        case DisplayValueStyle.Logical:
                                            {
                                                result = HorizontalAlignment.Center;
                                                break;
                                            }
                                    }
                                    break;
                                }
                        }
                        zText = text.Text;
                    }
                    break;
                }
            case TypeCode.DateTime:
                {
                    DateTime date = (DateTime)val;
                    formatter = style.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
                    // Dates are formatted with ExcelCompatible and, when the workbook uses it,
                    // Date1904, without the calc-engine option used for numbers.
                    var result2 = formatter.Format(date, workbook.Date1904 ? FormatOptions.ExcelCompatible | FormatOptions.Date1904 : FormatOptions.ExcelCompatible);
                    if (!result2.Success)
                    {
                        zText = date.ToString();
                    }
                    else
                    {
                        // Under General or any of the fill-like alignments, a date shown as a
                        // number goes Right and a logical result Center, so here Fill goes Right
                        // rather than Left as it does for plain numbers.
                        if ((result == HorizontalAlignment.General || result == HorizontalAlignment.Fill || result == HorizontalAlignment.Justify || result == HorizontalAlignment.CenterContinuous || result == HorizontalAlignment.Distributed))
                        {
                            valStyle = result2.DisplayStyle;
                            switch (valStyle)
                            {
                                case DisplayValueStyle.Number:
                                    {
                                        result = HorizontalAlignment.Right;
                                        break;
                                    }

                                case DisplayValueStyle.Logical:
                                    {
                                        result = HorizontalAlignment.Center;
                                        break;
                                    }
                            }
                        }
                        zText = result2.Text;
                    }
                    break;
                }
            case TypeCode.Object:
                {
                    // A FormattedCellValue carries its own format, so its formatter is taken from
                    // that format instead of from the cell style.
                    var cv = val as FormattedCellValue;

                    if (cv != null)
                    {
                        var formatter1 = cv.Format;
                        formatter = formatter1.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
                        var pv = cv.BasicValue;
                        FormatResult text = formatter.Format(pv, ConvertFormatOptions(workbook));
                        // The branch depends on the primitive kind of the wrapped value: logical
                        // and error values only adjust alignment, numbers use the same table as
                        // plain numbers, and dates and times use the same rule as DateTime values.
                        switch (pv.ValueType)
                        {
                            case PrimitiveValueType.Logical:
                            case PrimitiveValueType.Error:
                                if (result == HorizontalAlignment.General && !enterKeyDown)
                                {
                                    result = HorizontalAlignment.Center;
                                }
                                break;

                            case PrimitiveValueType.Number:
                                switch (result)
                                {
                                    case HorizontalAlignment.General:
                                    case HorizontalAlignment.CenterContinuous:
                                        switch (text.DisplayStyle)
                                        {
                                            case DisplayValueStyle.Number:
                                                result = HorizontalAlignment.Right;
                                                break;
                                            case DisplayValueStyle.Logical:
                                                result = HorizontalAlignment.Center;
                                                break;
                                        }
                                        break;
                                    case HorizontalAlignment.Fill:
                                        switch (text.DisplayStyle)
                                        {
                                            case DisplayValueStyle.Number:
                                                result = HorizontalAlignment.Left;
                                                break;
                                            case DisplayValueStyle.Logical:
                                                result = HorizontalAlignment.Center;
                                                break;
                                        }
                                        break;
                                    case HorizontalAlignment.Justify:
                                    case HorizontalAlignment.Distributed:
                                        switch (text.DisplayStyle)
                                        {
                                            case DisplayValueStyle.Number:
                                            case DisplayValueStyle.Logical:
                                                result = HorizontalAlignment.Center;
                                                break;
                                        }
                                        break;
                                }
                                zText = text.Text;
                                break;

                            case PrimitiveValueType.Date:
                            case PrimitiveValueType.Time:
                                if ((result == HorizontalAlignment.General || result == HorizontalAlignment.Fill || result == HorizontalAlignment.Justify || result == HorizontalAlignment.CenterContinuous || result == HorizontalAlignment.Distributed))
                                {
                                    switch (text.DisplayStyle)
                                    {
                                        case DisplayValueStyle.Number:
                                            result = HorizontalAlignment.Right;
                                            break;
                                        case DisplayValueStyle.Logical:
                                            result = HorizontalAlignment.Center;
                                            break;
                                    }
                                }
                                zText = text.Text;
                                break;
                        }
                    }
                    else if (val is TimeSpan span)
                    {
                        // Time spans use the cell style's formatter with the workbook options and
                        // fall back to TimeSpan.ToString when formatting fails.
                        formatter = style.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
                        var result3 = formatter.Format(span, ConvertFormatOptions(workbook));
                        if (!result3.Success)
                        {
                            zText = span.ToString();
                        }
                        else
                        {
                            if ((result == HorizontalAlignment.General || result == HorizontalAlignment.Fill || result == HorizontalAlignment.Justify || result == HorizontalAlignment.CenterContinuous || result == HorizontalAlignment.Distributed))
                            {
                                valStyle = result3.DisplayStyle;
                                switch (valStyle)
                                {
                                    case DisplayValueStyle.Number:
                                        {
                                            result = HorizontalAlignment.Right;
                                            break;
                                        }
                                    case DisplayValueStyle.Logical:
                                        {
                                            result = HorizontalAlignment.Center;
                                            break;
                                        }
                                }
                            }
                            zText = result3.Text;
                        }
                    }
                    else if (val is IRichValue richValue)
                    {
                        // Rich values supply their own text, with null replaced by an empty
                        // string; the alignment is left as the style had it.
                        zText = richValue.GetText(null, true) ?? "";
                    }
                    else
                    {
                        // Any other object is shown through ToString and left aligned under
                        // General.
                        if (result == HorizontalAlignment.General)
                        {
                            result = HorizontalAlignment.Left;
                        }
                        zText = val.ToString();
                    }
                    break;
                }
            default:
                {
                    // Remaining type codes, such as DBNull or Empty, are shown through ToString
                    // and left aligned under General.
                    if (result == HorizontalAlignment.General)
                    {
                        result = HorizontalAlignment.Left;
                    }
                    zText = val.ToString();
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Computes everything needed to show a value in the editor: text, formatter, opaque
    /// background, foreground, GDI font and WinForms alignment. The text and formatter come from
    /// val, while the alignment comes from oldval whenever the two references differ. Passing false
    /// for isMeasureText skips font creation and returns a null font.
    /// </summary>
    internal static void ApplyCellStyle(Workbook workbook, object val, object oldval, bool fromKeyPress, ref StyleFormat style,
        float zoom, out string zText, out Font font, out Color bc, out Color fc, out System.Windows.Forms.HorizontalAlignment alignment, out IFormatter formatter,bool isMeasureText = true)
    {
        bool date1904 = workbook.Date1904;
        HorizontalAlignment sourceHAlign = GetActualAlignForValue(workbook, val, fromKeyPress, true, ref style, out zText, out formatter);
        // This is a reference comparison, so two separately boxed equal values still count as
        // different and trigger the second pass.
        if (oldval != val)
        {
            sourceHAlign = GetActualAlignForValue(workbook, oldval, fromKeyPress, true, ref style, out string xText,out IFormatter xfFormatter);
        }
        // Background order: a gradient fill uses its first stop, or Window when it has no stops. A
        // fill with no pattern falls back to the workbook's Normal style using the same rules. A
        // solid pattern uses PatternColor, and any other pattern uses BackgroundColor. Empty
        // colors become SystemColors.Window.
        Fill cssFill = style.Fill;
        if (cssFill.HasGradientEffect)
        {
            GradientFillEffect effect = workbook.Styles.GetGradientEffect(cssFill);
            if (effect.Count > 0)
            {
                bc = effect[0].Color.ToDrawingColor(SystemColors.Window, workbook);
            }
            else
            {
                bc = SystemColors.Window;
            }
        }
        else if (cssFill.PatternType == PatternType.None)
        {
            cssFill = workbook.Styles.NormalStyle.Fill;
            if (cssFill.HasGradientEffect)
            {
                GradientFillEffect effect = workbook.Styles.GetGradientEffect(cssFill);
                if (effect.Count > 0)
                {
                    bc = effect[0].Color.ToDrawingColor(SystemColors.Window, workbook);
                }
                else
                {
                    bc = SystemColors.Window;
                }
            }
            else
            {
                if (cssFill.PatternType == PatternType.None)
                {
                    bc = SystemColors.Window;
                }
                else
                {
                    bc = cssFill.PatternColor.ToDrawingColor(SystemColors.Window, workbook);
                }
            }
        }
        else
        {
            switch (cssFill.PatternType)
            {
                case PatternType.None:
                    bc = SystemColors.Window; break;

                case PatternType.Solid:
                    {
                        if (cssFill.PatternColor.IsEmpty())
                        {
                            bc = SystemColors.Window;
                        }
                        else
                        {
                            bc = cssFill.PatternColor.ToDrawingColor(SystemColors.Window, workbook);
                        }
                        break;
                    }
                default:
                    {
                        if (cssFill.BackgroundColor.IsEmpty())
                        {
                            bc = SystemColors.Window;
                        }
                        else
                        {
                            bc = cssFill.BackgroundColor.ToDrawingColor(SystemColors.Window, workbook);
                        }
                        break;
                    }
            }
        }
        // The text box cannot show translucency, so alpha is forced to full while RGB is kept;
        // ARGB (128, 255, 0, 0) becomes (255, 255, 0, 0).
        if (bc.A < 255)
        {
            bc = Color.FromArgb(255, bc);
        }
        GrapeCity.Spreadsheet.Color foreColor = style.Font.Color;
        // An automatic font color maps to the system window text color; any other color is
        // converted through the workbook.
        if (foreColor.IsAutoColor())
        {
            fc = SystemColors.WindowText;
        }
        else
        {
            fc = foreColor.ToGdiColor(workbook);
        }
        GrapeCity.Spreadsheet.Font cssFont = style.Font;
        // Theme-based fonts are resolved to a concrete face on the local copy before conversion,
        // so the style itself is not changed.
        if (cssFont.ThemeFont != ThemeFont.None)
        {
            workbook.Theme.GetRenderFont(workbook, ref cssFont);
        }
        if (isMeasureText)
        {
            // With zoom the point size is scaled first, and ToGdiFont then receives a factor of 1;
            // in the other branch zoom is exactly 1, so in both cases the size adjustment is the
            // only scaling.
            if (zoom != 1f)
            {
                cssFont.Size =  WindowsGraphics.ZoomFontSize(cssFont.Size, zoom);
                font = cssFont.ToGdiFont(workbook, FontExtension.FontCreator, 1f, 0) as Font;
            }
            else
            {
                font = cssFont.ToGdiFont(workbook, FontExtension.FontCreator, zoom, 0) as Font;
            }
        }
        else
        {
            font = null;
        }
        // Spreadsheet alignments collapse onto the three WinForms values: Distributed maps to
        // Center, and any value still unresolved, such as General for text, maps to Left.
        switch (sourceHAlign)
        {
            case HorizontalAlignment.Left:
                alignment = System.Windows.Forms.HorizontalAlignment.Left;
                break;

            case HorizontalAlignment.Right:
                alignment = System.Windows.Forms.HorizontalAlignment.Right;
                break;

            case HorizontalAlignment.Center:
            case HorizontalAlignment.Distributed:
                alignment = System.Windows.Forms.HorizontalAlignment.Center;
                break;

            default:
                {
                    alignment = System.Windows.Forms.HorizontalAlignment.Left;
                    break;
                }
        }
        bool flag4 = style.Alignment.WrapText;
    }
    #region IEditorHost Members

    public event EventHandler ValidationChanged;
    
    /// <summary>
    /// Detaches the text box while base.Reset runs and puts the same instance back afterward, so
    /// the editor keeps its text box and the TextChanged subscription after a reset.
    /// </summary>
    public override void Reset()
    {
        FarPoint.Win.InputTextBox txt = TextboxPriv;
        TextboxPriv = null;
        base.Reset();
        TextboxPriv = txt;
    }

    /// <summary>
    /// Fills the value cache from the sheet at the editing row and column only when the text
    /// changed since the last fill; the flag is set after the call, so the cache counts as filled
    /// only once UpdateCellValue has returned.
    /// </summary>
    private void CalcFormulaLazily()
    {
        if (!this.cachedCellValue)
        {
            FarPoint.Win.Spread.CellType.UniversalCellType.UpdateCellValue(this.sheet, this.EditingRow, this.EditingColumn, this, out this.formula, out this.numberFormat, out this.cachedInvalidFormatPattern);
            this.cachedCellValue = true;
        }
    }

    /// <summary>
    /// Commit is decided by FormulaTextBox.IsFormulaForWorksheet for the current text, with
    /// setProcessKey passed through.
    /// </summary>
    bool IEditorHost.TryCommit(bool setProcessKey)
    {
        return FarPoint.Win.Spread.FormulaTextBox.IsFormulaForWorksheet(sheet,this, this.Text, setProcessKey);
    }

    public CellValue CurrentValue
    {
        get
        {
            CalcFormulaLazily();
            return this.formula;
        }
    }

    public NumberFormat NumberFormatInfo
    {
        get
        {
            CalcFormulaLazily();
            return this.numberFormat;
        }
    }

    public bool IsEditing
    {
        get
        {
            // Returns the cachedInvalidFormatPattern value from the lazy cache, not a separate
            // editing state.
            CalcFormulaLazily();
            return this.cachedInvalidFormatPattern;
        }
    }

    /// <summary>
    /// True exactly when the text is non-empty and contains a line feed: "a\nb" gives true, while
    /// "ab" or "" give false.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            string txt = this.Text;
            return !string.IsNullOrEmpty(txt) && !(txt.IndexOf('\n') < 0);
        }
    }

    /// <summary>
    /// Releases the text box and raises FormatChanged, passing the move direction in
    /// ReturnEventArgs, or null arguments when no direction was given.
    /// </summary>
    public void EnterCell(IWorksheet sheet, int row, int column, DirectionHolder direction)
    {
        this.EditorTextBox.Release();
        if (this.FormatChanged != null)
        {
            this.FormatChanged(this, direction == null ? null : new ReturnEventArgs<DirectionHolder>(direction));
        }
    }

    /// <summary>
    /// Releases the text box and raises SelectionChanged with empty arguments.
    /// </summary>
    public void BeginEdit(IWorksheet sheet, int row, int column)
    {
        this.EditorTextBox.Release();
        if (this.SelectionChanged != null)
        {
            this.SelectionChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Applies a style with no value, so the text is empty, the alignment result is discarded and
    /// the stored formatter becomes null; only the colors and font reach the editor. It uses sheet,
    /// so LeaveCell must have set it first.
    /// </summary>
    public void ApplyStyleFormat(ref StyleFormat style)
    {
        IFormatter xfFormatter;
        Font font;
        Color fc;
        Color bc;
        System.Windows.Forms.HorizontalAlignment align;
        string zText;
        ApplyCellStyle(this.sheet.Workbook, null, null, false, ref style, zoomFactor, out zText, out font, out bc, out fc, out align, out xfFormatter, true);
        this.formatter = xfFormatter;
        BackColor = bc;
        ForeColor = fc;
        Font = font;
    }

    /// <summary>
    /// Starts editing a cell: it records the worksheet and its 1904 flag, resets the cached
    /// formula, resolves the cell's render style including conditional formats, and applies colors,
    /// font and zoom. It then loads the text box through its BeginEdit, updates the editor bounds
    /// and places the caret. state.Tag supplies the value to show, state.State the original value
    /// used for alignment, and state.IsActive is treated as typed input.
    /// </summary>
    public void LeaveCell(IWorksheet sheet, int row, int column, EditorState2 state)
    {
        var textBox = this.EditorTextBox;

        var worksheet = (Worksheet)sheet;
        var workbook = (this.sheet = worksheet).Workbook;
        this.formula = CellValue.Invalid;
        IFormatter sourceFormatter = null;
        // resize textBox.Height
        bool multiline = textBox.Multiline;
        // Setting Multiline off and back to its original value leaves the property unchanged.
        textBox.Multiline = false;
        textBox.Multiline = multiline;
        this.cachedDate1904 = workbook.Date1904;
        string text = "";
        Font newFont;
        Color bc;
        Color fc;
        System.Windows.Forms.HorizontalAlignment newAlignment;
        object beginEditValue = state.Tag;
        CfExecutedResult cr;
        // Normalize runs only when a render style was found; otherwise cr is used as
        // GetRenderStyle returned it.
        if (worksheet.Workbook.Styles.GetRenderStyle(worksheet, row, column, CellRenderOptions.Default, out cr))
        {
            worksheet.Workbook.Styles.Normalize(ref cr);
        }
        object oldValue = state.State;
        ApplyCellStyle(workbook, beginEditValue, oldValue, state.IsActive, ref cr.Format, this.zoomFactor,
            out text, out newFont, out bc, out fc, out newAlignment, out sourceFormatter, true);
        this.formatter = sourceFormatter;
        BackColor = bc;
        ForeColor = fc;
        Font = newFont;
        textBox.ScaleFactor = this.zoomFactor;
        // When editing starts from a key press the initial text is empty, so nothing of the old
        // content is loaded as the starting text.
        if (state.EventArguments is KeyPressEventArgs)
        {
            text = "";
        }
        // With an original value, typed-input mode off and a pending ControlAction, the text box
        // first opens on the formatted original value, then the action runs against this editor,
        // and the text is finally replaced by the text computed for the begin value, in that
        // order.
        if ((oldValue != null) && !state.IsActive && (state.ControlAction != null))
        {
            string formattedText;
            Font formattedFont;
            Color formattedFc;
            Color formattedBc;
            System.Windows.Forms.HorizontalAlignment formattedXfAlignment;
            IFormatter xfFormatter;
            ApplyCellStyle(workbook, oldValue, oldValue, false, ref cr.Format, this.zoomFactor,
                out formattedText, out formattedFont, out formattedBc, out formattedFc, out formattedXfAlignment, out xfFormatter, true);
            textBox.BeginEdit(worksheet, formattedText, fc, bc, newAlignment, newFont, state);
            state.ControlAction(this);
            textBox.Text = text;
        }
        else
        {
            textBox.BeginEdit(worksheet, text, fc, bc, newAlignment, newFont, state);
        }
        ((IVerticalAlignmentSupport)this).UpdateEditorBounds();

        // Position the cursor...
        if (state.IsEnabled && state.IsBusy)
        {
            // Caret placement, first match wins: select all when busy, caret at the end when the
            // selection gripper can be shown, caret at the clicked character for mouse starts, and
            // otherwise caret at the end of any text.
            textBox.SelectAll();
        }
        else if (state.IsEnabled && this.CanShowSelectionGripper)
        {
            textBox.Select(textBox.TextLength, 0);
        }
        else if (state.IsEnabled && state.EventArguments is MouseEventArgs)
        {
            // The mouse position is converted to text box coordinates and a point above the box is
            // clamped to the first line, so the char lookup still finds a character.
            Point point = textBox.PointToClient(Control.MousePosition);

            if (point.Y < 0)
            {
                point.Y = 0;
            }
            int charIndex = textBox.GetCharIndexFromPosition(point);
            Point charPos = textBox.GetPositionFromCharIndex(charIndex);
            // A click to the right of the found character's left edge moves the caret after it; a
            // click at x = 25 on character 2, which starts at x = 20, puts the caret at index 3.
            if (point.X > charPos.X)
            {
                charIndex++;
            }
            textBox.Select(charIndex, 0);
        }
        else if (!string.IsNullOrEmpty(textBox.Text))
        {
            textBox.Select(textBox.Text.Length, 0);
        }
    }

    /// <summary>
    /// Sets the background color of the TextBox.
    /// </summary>
    public override Color BackColor
    {
        get
        {
            return base.BackColor;
        }
        set
        {
            // NullColor is given the same value, so the color used when the editor shows no value
            // matches the regular background.
            base.BackColor = this.NullColor = value;
        }
    }

    /// <summary>
    /// Always reports that null values are allowed.
    /// </summary>
    public override bool AllowNull
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Calls BuiltInDialogs.ToggleInsertFunction with the sheet view's RalraNo and null; it needs
    /// sheet to be a SpreadWorksheet2.
    /// </summary>
    void IEditorHost.Reset2()
    {
        FarPoint.Win.Spread.Dialogs.BuiltInDialogs.ToggleInsertFunction(((SpreadWorksheet2)this.sheet).SheetView.RalraNo, null);
    }

    event EventHandler IEditorHost.TextChanged
    {
        // Forwards subscriptions to this control's own TextChanged event.
        add
        {
            this.TextChanged += value;
        }
        remove
        {
            this.TextChanged -= value;
        }
    }

    string IEditorHost.SelectedText
    {
        get
        {
            var inputTextBox = EditorTextBox;
            return inputTextBox.SelectedText;
        }

        // Replaces the selected text in the text box and marks the editor as modified.
        set
        {
            var inputTextBox = EditorTextBox;
            inputTextBox.SelectedText = value;
            Modified = true;
        }
    }
    #endregion

    /// <summary>
    /// Raises ValidationChanged with empty arguments when anyone is subscribed.
    /// </summary>
    private void OnValidationChanged()
    {
        if (ValidationChanged != null)
        {
            ValidationChanged(this, EventArgs.Empty);
        }
    }
    #region IVerticalAlignmentSupport Members

    /// <summary>
    /// Gets or sets a value indicating whether to allow editor vertical alignment.
    /// </summary>
    /// <value></value>
    /// <returns>true if allow editor vertical alignment; otherwise, false.</returns>
    bool IVerticalAlignmentSupport.AllowEditorVerticalAlignment
    {
        // Always reports that vertical alignment of the editor is allowed; the setter ignores
        // assigned values.
        get { return true; }
        set { }
    }
    #endregion
}
