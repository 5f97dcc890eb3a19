/*
 * Drives a modeless conditional-format dialog over a spreadsheet control. It snapshots the formats
 * already on the target ranges and scans those ranges for numeric and date bounds. While the form
 * is shown, the target formats are cleared so a subclass's RefreshRules can preview new rules, and
 * closing the form clears them again and replays the snapshot. Two style systems are prepared:
 * integer style ids that CreateStyleFormat turns into style formats, or a set of NamedStyle
 * objects when legacy style behaviour is in effect. The call order is constructor, then Open, then
 * show, then close.
 */
using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Parser = FarPoint.Win.Spread.Model.Parser;

/// <summary>
/// Base dialog whose virtual RefreshRules and CanApply are the hooks for concrete rule dialogs; the
/// preview and restore cycle depends on Open having filled targetRanges and activeSheet before the
/// form is shown.
/// </summary>
internal class ConditionalFormatForm : ModelessFormBase
{
    /// <summary>
    /// Protected flag for derived dialogs; nothing in this class reads or changes it.
    /// </summary>
    protected bool isEnabled = true;
    /// <summary>
    /// The bounds start reversed (max at double.MinValue, min at double.MaxValue), so the first
    /// real value replaces both. A pair still in this state after GetMaxMinValue means no value of
    /// that kind was found.
    /// </summary>
    protected double maxValue = double.MinValue;
    protected double minValue = double.MaxValue;
    /// <summary>
    /// Date bounds use the same reversed-sentinel convention as the numeric bounds:
    /// DateTime.MaxValue for the minimum, DateTime.MinValue for the maximum.
    /// </summary>
    protected DateTime minDate = DateTime.MaxValue;
    protected DateTime maxDate = DateTime.MinValue;
    private IContainer components = null;
    /// <summary>
    /// Set to Parser.LocalSupport in Open; ValidateFormula needs it, so validation before Open
    /// fails.
    /// </summary>
    protected Parser parser;
    protected bool isLoaded;
    protected NamedStyle greenStyle;
    protected NamedStyle lightRedStyle;
    /// <summary>
    /// Maps each localized style name to the index 1 to 6 that CreateStyleFormat understands. It is
    /// filled only on the non-legacy path; otherwise it stays null and the NamedStyle fields are
    /// used instead.
    /// </summary>
    protected Dictionary<string, int> styleIds;
    /// <summary>
    /// Created only on the legacy path; FillStyleComboBox adds the six NamedStyle objects to it.
    /// </summary>
    protected NamedStyleCollection namedStyles;
    protected NamedStyle redStyle;
    protected NamedStyle redBorderStyle;
    protected NamedStyle redTextStyle;
    protected NamedStyle yellowStyle;
    /// <summary>
    /// Operator recorded by the first Open overload; the Slot overload sets conditionKind instead,
    /// so only one of the two is meaningful for a given dialog.
    /// </summary>
    protected ComparisonOperator operatorType;
    protected Slot conditionKind;
    /// <summary>
    /// Ranges the dialog acts on. Row == -1 with Column == -1 means the whole sheet, Row == -1
    /// alone means whole columns, and Column == -1 alone means whole rows. Load, clear, apply and
    /// the bounds scan all classify ranges this way.
    /// </summary>
    protected CellRange[] targetRanges;
    protected SheetView activeSheet;
    /// <summary>
    /// Snapshots of pre-existing formats, one list per scope (column, cell, row, sheet). Lists are
    /// created lazily and only appended to, so calling LoadConditionalFormats twice would replay
    /// entries twice on close.
    /// </summary>
    protected List<ConditionalFormatInfo> columnFormats;
    protected List<ConditionalFormatInfo> cellFormats;
    protected List<ConditionalFormatInfo> rowFormats;
    protected List<ConditionalFormatInfo> sheetFormats;

    /// <summary>
    /// Reads the six localized style names, then picks a style system. Non-legacy controls get a
    /// name-to-index map; legacy controls, or forceLegacyApproach, get concrete NamedStyle objects
    /// with fixed colors and borders.
    /// </summary>
    public ConditionalFormatForm(RalraNo spread, bool forceLegacyApproach = false)
    {
        this.InitializeComponent();
        this.spread = spread;
        ResourceManager resmgr = null;
        resmgr = SpreadResources.ResourceStrings2;
        string strRedNameStyle = resmgr.GetString("ConditionalFormatBaseForm.RedNamedStyleName");
        string strYellowNameStyle = resmgr.GetString("ConditionalFormatBaseForm.YellowNamedStyleName");
        string strGreenNameStyle = resmgr.GetString("ConditionalFormatBaseForm.GreenNamedStyleName");
        string strLightRedFillWithDarkRedText = resmgr.GetString("ConditionalFormatBaseForm.LightRedNamedStyleName");
        string strRedText = resmgr.GetString("ConditionalFormatBaseForm.RedTextNamedStyleName");
        string strRedBorder = resmgr.GetString("ConditionalFormatBaseForm.RedBorderNamedStyleName");
        // Takes the index path only when the caller does not force legacy mode and the control's
        // LegacyBehaviors has no Style bit set.
        if (!forceLegacyApproach && (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
        {
            // Indices 1 to 6 must stay in step with the case labels of CreateStyleFormat. Two
            // identical localized names would make Add throw.
            this.styleIds = new Dictionary<string, int>();
            this.styleIds.Add(strRedNameStyle, 1);
            this.styleIds.Add(strYellowNameStyle, 2);
            this.styleIds.Add(strGreenNameStyle, 3);
            this.styleIds.Add(strLightRedFillWithDarkRedText, 4);
            this.styleIds.Add(strRedText, 5);
            this.styleIds.Add(strRedBorder, 6);
        }
        else
        {
            // The ARGB values here match the ones CreateStyleFormat uses for the same index, so
            // both paths produce the same appearance.
            this.namedStyles = new NamedStyleCollection();
            this.redStyle = new NamedStyle(strRedNameStyle);
            this.redStyle.BackColor = Color.FromArgb(0xff, 0xc7, 0xce);
            this.redStyle.ForeColor = Color.FromArgb(0x9c, 0, 0);
            this.yellowStyle = new NamedStyle(strYellowNameStyle);
            this.yellowStyle.BackColor = Color.FromArgb(0xff, 0xeb, 0x9c);
            this.yellowStyle.ForeColor = Color.FromArgb(0xd0, 0x7f, 0);
            this.greenStyle = new NamedStyle(strGreenNameStyle);
            this.greenStyle.BackColor = Color.FromArgb(0xc6, 0xef, 0xce);
            this.greenStyle.ForeColor = Color.FromArgb(0, 0x61, 0);
            this.lightRedStyle = new NamedStyle(strLightRedFillWithDarkRedText);
            this.lightRedStyle.BackColor = Color.FromArgb(0xff, 0xc7, 0xce);
            this.redTextStyle = new NamedStyle(strRedText);
            this.redTextStyle.ForeColor = Color.Red;
            this.redBorderStyle = new NamedStyle(strRedBorder);
            this.redBorderStyle.Border = new LineBorder(Color.Red);
        }
    }

    /// <summary>
    /// Builds an expression from the active text box's last text followed by condition. For
    /// example, empty LastText with condition "A1" gives "=A1"; LastText "=B2" with condition
    /// "&gt;5" gives "=B2&gt;5".
    /// </summary>
    private string ConvertToExpression(string source, string condition)
    {
        StringBuilder sb = new StringBuilder();
        if (string.IsNullOrEmpty(this.ActiveTextBox.LastText))
        {
            sb.Append('=');
        }
        else
        {
            sb.Append(this.ActiveTextBox.LastText);
        }
        sb.Append(condition);
        return sb.ToString();
    }

    /// <summary>
    /// Wraps text in double quotes unless float.TryParse, using the current culture, accepts it.
    /// For example, "12.5" stays 12.5 and abc becomes "abc". Quotes inside the text are left as
    /// they are.
    /// </summary>
    protected string QuoteIfText(string text)
    {
        float f;
        string str = text;
        if (!float.TryParse(str, out f))
        {
            str = "\"" + text + "\"";
        }
        return str;
    }

    /// <summary>
    /// Binds the dialog to spread and the target ranges. It computes value bounds when the operator
    /// needs them, ends any cell edit, marks the view as hosting a modeless form, subscribes to
    /// selection and click events, and snapshots existing formats. OnClosed undoes the
    /// subscriptions and the view flag.
    /// </summary>
    public virtual void Open(RalraNo spread, string title, string comment, ComparisonOperator type, CellRange[] useRanges)
    {
        this.Text = title;
        this.operatorType = type;
        this.targetRanges = useRanges;
        this.spread = spread;
        this.startSheet = (spread != null) ? spread.ActiveSheet : null;
        this.parser = Parser.LocalSupport;
        this.activeSheet = spread.ActiveSheet;
        // The bounds scan is skipped for IsEmpty, IsFalse and the enum's default value, which need
        // no min or max; those operators keep the field initializers' reversed sentinels.
        if (((type != ComparisonOperator.IsEmpty) && (type != default(ComparisonOperator))) && (type != ComparisonOperator.IsFalse))
        {
            this.GetMaxMinValue(out this.minValue, out this.maxValue, out this.minDate, out this.maxDate);
        }
        // Commits or cancels any in-progress cell edit before the dialog starts reading values and
        // formats.
        spread.StopCellEditing();
        spread.ActiveView.IsModelessFormShowing = true;
        if (spread != null)
        {
            // These handlers are removed in OnClosed with the same delegate targets; adding them
            // again without a close would double the subscriptions.
            spread.SelectionChanged += new SelectionChangedEventHandler(this.Spread_SelectionChanged);
            spread.SelectionChanging += new SelectionChangingEventHandler(this.Spread_SelectionChanging);
            spread.CellClick += new CellClickEventHandler(this.Spread_CellClick);
        }
        // Any title change after Open clears the previews and runs RefreshRules again, through
        // ConditionalFormatBaseForm_TextChanged.
        this.TextChanged += new EventHandler(this.ConditionalFormatBaseForm_TextChanged);
        // Must run after targetRanges and activeSheet are set, because it reads the formats of the
        // target ranges from activeSheet's style model.
        this.LoadConditionalFormats();
    }

    /// <summary>
    /// Same sequence as the ComparisonOperator overload, but it records a Slot kind and captures
    /// AnchorCell from the start sheet's active cell. ToDisplayFormula later uses AnchorCell to
    /// shift relative references.
    /// </summary>
    public virtual void Open(RalraNo spread, string title, string comment, Slot type14, CellRange[] useRanges)
    {
        this.Text = title;
        this.conditionKind = type14;
        this.targetRanges = useRanges;
        this.spread = spread;
        this.startSheet = (spread != null) ? spread.ActiveSheet : null;
        this.AnchorCell = (this.startSheet != null) ? this.startSheet.ActiveCell : null;
        this.parser = Parser.LocalSupport;
        this.activeSheet = spread.ActiveSheet;
        // The bounds scan is skipped for Slot10, Slot0 and Slot1.
        if (((type14 != Slot.Slot10) && (type14 != Slot.Slot0)) && (type14 != Slot.Slot1))
        {
            this.GetMaxMinValue(out this.minValue, out this.maxValue, out this.minDate, out this.maxDate);
        }
        spread.StopCellEditing();
        spread.ActiveView.IsModelessFormShowing = true;
        if (spread != null)
        {
            spread.SelectionChanged += new SelectionChangedEventHandler(this.Spread_SelectionChanged);
            spread.SelectionChanging += new SelectionChangingEventHandler(this.Spread_SelectionChanging);
            spread.CellClick += new CellClickEventHandler(this.Spread_CellClick);
        }
        this.TextChanged += new EventHandler(this.ConditionalFormatBaseForm_TextChanged);
        this.LoadConditionalFormats();
    }

    /// <summary>
    /// Hook for derived dialogs to apply preview rules. It is called after targets are cleared in
    /// OnShown and on title changes; the base does nothing.
    /// </summary>
    protected virtual void RefreshRules()
    {
    }

    /// <summary>
    /// Hook for derived dialogs to veto applying; the base always allows it.
    /// </summary>
    protected virtual bool CanApply()
    {
        return true;
    }

    /// <summary>
    /// Folds one model cell into the running bounds and into the type rank. The rank is 2 for a
    /// number, 1 for a date, 0 for other text, and it can only rise, so one number in a column of
    /// dates ranks the range numeric. Empty cells change nothing.
    /// </summary>
    private void DoPreaperForCalculateMaxMin(ref double min, ref double max, ref DateTime minDate, ref DateTime maxDate, ref int type, int row, int column)
    {
        // Reads by model indices; callers convert view indices first.
        object value = this.activeSheet.DataModel.GetValue(row, column);
        if (value != null)
        {
            double num2 = double.MinValue;
            DateTime dateValue = new DateTime();
            string convertResult = value.ToString();
            Type valueType = value.GetType();
            TypeCode valueTypeCode = Type.GetTypeCode(valueType);
            // Date-typed values are excluded here even if CalcConvert treats them as numbers, so
            // they go to the date branch below.
            if (FarPoint.CalcEngine.CalcConvert.IsNumber(value) && (valueTypeCode != TypeCode.DateTime))
            {
                num2 = FarPoint.CalcEngine.CalcConvert.ToDouble(value);
                type = 2;
            }
            else if (DateTime.TryParse(convertResult, out dateValue))
            {
                try
                {
                    // A parsed date also feeds the numeric bounds as its OLE Automation date;
                    // ToOADate throws OverflowException for dates too small to convert, and 0.0 is
                    // used then.
                    num2 = dateValue.ToOADate();
                }
                catch (OverflowException)
                {
                    num2 = 0.0;
                }
                // Raises the rank to date only if it is below it, so an earlier number (rank 2)
                // keeps the range numeric.
                if (type < 1)
                {
                    type = 1;
                }
            }
            else if (type < 0)
            {
                // Text lifts the rank from -1 (nothing seen) to 0 without lowering a date or
                // number rank.
                type = 0;
            }
            // Date bounds are updated for any value whose text parses as a date, numbers included;
            // GetMaxMinValue discards them later if the range ranks numeric.
            if (DateTime.TryParse(value.ToString(), out dateValue))
            {
                maxDate = (dateValue > maxDate) ? dateValue : maxDate;
                minDate = (dateValue < minDate) ? dateValue : minDate;
            }
            // double.MinValue marks no numeric value this cell, so plain text leaves min and max
            // untouched.
            if (num2 != double.MinValue)
            {
                max = (num2 > max) ? num2 : max;
                min = (num2 < min) ? num2 : min;
            }
        }
    }

    /// <summary>
    /// Scans every target range for numeric and date bounds. At the end it keeps only the pair
    /// matching the highest rank seen: rank 2 resets the date bounds, rank 1 resets the numeric
    /// bounds. Rank 0 or -1 keeps both pairs as computed.
    /// </summary>
    private void GetMaxMinValue(out double min, out double max, out DateTime minDate, out DateTime maxDate)
    {
        // Out parameters start reversed, so a range with no usable values returns the sentinels; a
        // null targetRanges returns them too.
        min = double.MaxValue;
        max = double.MinValue;
        minDate = DateTime.MaxValue;
        maxDate = DateTime.MinValue;
        if (this.targetRanges != null)
        {
            int row = -1;
            int col = -1;
            int rowIndex = 0;
            int colIndex = 0;
            int dataType = -1;
            // The rank in dataType carries across ranges, so one number in any range makes the
            // whole selection numeric.
            foreach (CellRange range in this.targetRanges)
            {
                row = -1;
                col = -1;
                rowIndex = 0;
                colIndex = 0;
                // Converts each range to a start and a size. For example, Row -1, Column 2,
                // ColumnCount 3 gives colIndex 2, col 3, rowIndex 0, and row equal to the sheet's
                // row count.
                if ((range.Row == -1) && (range.Column == -1))
                {
                    row = this.activeSheet.Rows.Count;
                    col = this.activeSheet.Columns.Count;
                }
                else if ((range.Row == -1) && (range.Column != -1))
                {
                    // Whole-column range: its own columns, but every row of the sheet.
                    colIndex = range.Column;
                    col = range.ColumnCount;
                    row = this.activeSheet.Rows.Count;
                }
                else if ((range.Row != -1) && (range.Column == -1))
                {
                    rowIndex = range.Row;
                    row = range.RowCount;
                    col = this.activeSheet.Columns.Count;
                }
                else if ((range.Row >= 0) && (range.Column >= 0))
                {
                    rowIndex = range.Row;
                    colIndex = range.Column;
                    row = range.RowCount;
                    col = range.ColumnCount;
                }
                // Data models that can enumerate non-empty cells are walked sparsely instead of
                // visiting every cell of a possibly huge range.
                if (this.activeSheet.DataModel is IOptimizedEnumerationSupport2)
                {
                    IOptimizedEnumerationSupport2 support = this.activeSheet.DataModel as IOptimizedEnumerationSupport2;
                    // Both cursors start one before the range start because NextNonEmptyRow and
                    // NextNonEmptyColumnInRow are asked for the next index after the one passed
                    // in.
                    int rowModelIndex = this.activeSheet.GetModelRowFromViewRow(rowIndex - 1);
                    int colModelIndex = this.activeSheet.GetModelColumnFromViewColumn(colIndex - 1);
                    while (true)
                    {
                        rowModelIndex = support.NextNonEmptyRow(rowModelIndex);
                        // Stops when no further non-empty row exists (-1) or the next one lies at
                        // or beyond the end of the range, rowIndex + row.
                        if ((rowModelIndex <= -1) || (rowModelIndex >= (rowIndex + row)))
                        {
                            break;
                        }
                        // The column cursor is reset for each row so every row is scanned from the
                        // range's first column.
                        colModelIndex = colIndex - 1;
                        while (true)
                        {
                            colModelIndex = support.NextNonEmptyColumnInRow(rowModelIndex, colModelIndex);
                            if ((colModelIndex <= -1) || (colModelIndex >= (colIndex + col)))
                            {
                                break;
                            }
                            this.DoPreaperForCalculateMaxMin(ref min, ref max, ref minDate, ref maxDate, ref dataType, rowModelIndex, colModelIndex);
                        }
                    }
                }
                else
                {
                    // Dense fallback: visits every view cell in the range and maps it to model
                    // indices, so sorted or reordered views read the right data.
                    for (int i = 0; i < row; i++)
                    {
                        for (int j = 0; j < col; j++)
                        {
                            int current = this.activeSheet.GetModelRowFromViewRow(rowIndex + i);
                            int currentCoulmn = this.activeSheet.GetModelColumnFromViewColumn(colIndex + j);
                            this.DoPreaperForCalculateMaxMin(ref min, ref max, ref minDate, ref maxDate, ref dataType, current, currentCoulmn);
                        }
                    }
                }
            }
            // Keeps only the bounds pair for the winning type, so a numeric range reports no date
            // bounds and a date range reports no numeric bounds.
            if (dataType == 2)
            {
                maxDate = DateTime.MinValue;
                minDate = DateTime.MaxValue;
            }
            else if (dataType == 1)
            {
                max = double.MinValue;
                min = double.MaxValue;
            }
        }
    }

    /// <summary>
    /// Linear search over the control's sheets that returns the first sheet whose name matches
    /// exactly, or null.
    /// </summary>
    private SheetView GetSheetViewBySheetName(string sheetName)
    {
        foreach (SheetView returnSheet in this.spread.Sheets)
        {
            if (returnSheet.SheetName == sheetName)
            {
                return returnSheet;
            }
        }
        return null;
    }

    /// <summary>
    /// Classifies a reference formula. It returns -3 for empty text, -2 for a reference outside its
    /// sheet, an unknown sheet, a name in A1 style, or unparsable text, 1 for a usable reference,
    /// and 0 for a multi-cell CellExpression, a range with a zero count, or a null parse result. It
    /// returns -1 when the whole text fails but some comma-separated piece parses.
    /// </summary>
    protected int ValidateFormula(string text)
    {
        // Empty text is rejected before the parser runs; a null text would throw here, outside the
        // try block.
        if (text.Length < 1)
        {
            return -3;
        }
        int Count = 0;
        Expression expression = null;
        FarPoint.Win.Spread.Model.DefaultSheetDataModel model = this.activeSheet.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
        // Each sheet's data model is passed to the parser so references to other sheets can be
        // resolved.
        ArrayList dm = new ArrayList();
        foreach (SheetView view in this.spread.Sheets)
        {
            dm.Add(view.DataModel);
        }
        try
        {
            // The parse mode follows the sheet's reference style, so "R1C1" and "A1" are read by
            // the matching rules. Row 0, column 0 is the base for relative references.
            if (this.activeSheet.ReferenceStyle == ReferenceStyle.R1C1)
            {
                expression = this.parser.Parse(text, 0, 0, true, model.GetCustomFunctions(), model.GetCustomNames(), dm);
            }
            else
            {
                expression = this.parser.Parse(text, 0, 0, false, model.GetCustomFunctions(), model.GetCustomNames(), dm);
            }
            if (expression != null)
            {
                // A single-cell reference must fall inside the active sheet's row and column
                // counts. For example, with 100 rows, row index 100 gives -2.
                if (expression is CellExpression)
                {
                    CellExpression cel = expression as CellExpression;
                    if (((cel.Row < 0) || (cel.Column < 0)) || ((cel.Row >= this.spread.ActiveSheet.RowCount) || (cel.Column >= this.spread.ActiveSheet.ColumnCount)))
                    {
                        return -2;
                    }
                    // Only a one-by-one CellExpression counts as valid; any other size returns
                    // Count, which is still 0 here.
                    if ((cel.RowCount == 1) && (cel.ColumnCount == 1))
                    {
                        return 1;
                    }
                    // Count is 0 on this path because nothing has changed it since its
                    // initialization.
                    return Count;
                }
                if (expression is RangeExpression)
                {
                    RangeExpression ran = expression as RangeExpression;
                    if (((ran.Row < 0) || (ran.Column < 0)) || ((ran.Row >= this.spread.ActiveSheet.RowCount) || (ran.Column >= this.spread.ActiveSheet.ColumnCount)))
                    {
                        return -2;
                    }
                    // A range is valid when both counts are at least 1; otherwise Count (0) is
                    // returned.
                    if (((ran.RowCount >= 1) && (ran.ColumnCount >= 1)))
                    {
                        return 1;
                    }
                    return Count;
                }
                // External references are checked against the sheet they name. The source model's
                // Name must match a sheet's SheetName; otherwise the result is -2.
                if (expression is ExternalCellExpression)
                {
                    ExternalCellExpression exCel = expression as ExternalCellExpression;
                    // The cast assumes the source is a DefaultSheetDataModel; any other model type
                    // makes the as-cast null and the exception path below runs.
                    SheetView sv = this.GetSheetViewBySheetName((exCel.Source as DefaultSheetDataModel).Name);
                    if (sv == null)
                    {
                        return -2;
                    }
                    if (((exCel.Row < 0) || (exCel.Column < 0)) || ((exCel.Row >= sv.RowCount) || (exCel.Column >= sv.ColumnCount)))
                    {
                        return -2;
                    }
                    if ((exCel.RowCount == 1) && (exCel.ColumnCount == 1))
                    {
                        return 1;
                    }
                    return Count;
                }
                if (expression is ExternalRangeExpression)
                {
                    ExternalRangeExpression exRan = expression as ExternalRangeExpression;
                    SheetView sv = this.GetSheetViewBySheetName((exRan.Source as DefaultSheetDataModel).Name);
                    if (sv == null)
                    {
                        return -2;
                    }
                    if (((exRan.Row < 0) || (exRan.Column < 0)) || ((exRan.Row >= sv.RowCount) || (exRan.Column >= sv.ColumnCount)))
                    {
                        return -2;
                    }
                    if ((exRan.RowCount >= 1) && (exRan.ColumnCount >= 1))
                    {
                        return 1;
                    }
                    return Count;
                }
                // In A1 style a name expression is treated as an invalid reference; in R1C1 style
                // it falls through to 1.
                if ((expression is NameExpression) && (this.activeSheet.ReferenceStyle != ReferenceStyle.R1C1))
                {
                    return -2;
                }
                // Any other expression kind, such as a constant or a function call, is accepted as
                // 1.
                return 1;
            }
        }
        catch (Exception)
        {
            // The whole text failed to parse, so it is retried piece by piece. Count stays -2 if
            // every piece fails and becomes -1 as soon as one non-empty piece parses. For example,
            // "A1,B2" that failed as a whole but whose "A1" parses gives -1.
            Count = -2;
            // The retry passes the calc controller's function and cell tables rather than the
            // custom ones used above.
            string[] texts = text.Split(new char[] { ',' });
            for (int i = 0; i < texts.Length; i++)
            {
                try
                {
                    if (texts[i] != "")
                    {
                        if (this.activeSheet.ReferenceStyle == ReferenceStyle.R1C1)
                        {
                            expression = this.parser.Parse(texts[i], 0, 0, true, model.CalcController.functions, model.CalcController.cells, dm);
                        }
                        else
                        {
                            expression = this.parser.Parse(texts[i], 0, 0, false, model.CalcController.functions, model.CalcController.cells, dm);
                        }
                        // Parsing stops at the first piece that parses; later pieces are not
                        // checked.
                        Count = -1;
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        // Reached only from the exception path (-1 or -2) or from a null parse result (0).
        return Count;
    }

    /// <summary>
    /// Removes conditional formats from every target range using the same classification as the
    /// bounds scan. Sheet ranges clear at (-1, -1), cell ranges clear each cell, and row or column
    /// ranges clear each whole row or column.
    /// </summary>
    protected void ClearConditionalFormats2()
    {
        int rowCount = -1;
        int columnCount = -1;
        int row = 0;
        int column = 0;
        CellRangeType rangeType = CellRangeType.Sheet;
        foreach (CellRange range in this.targetRanges)
        {
            rowCount = -1;
            columnCount = -1;
            row = 0;
            column = 0;
            rangeType = CellRangeType.Sheet;
            // A whole-sheet range is marked by both counts being 0, which sends it to the first
            // branch below.
            if ((range.Row == -1) && (range.Column == -1))
            {
                rowCount = 0;
                columnCount = 0;
            }
            else if ((range.Row == -1) && (range.Column != -1))
            {
                rangeType = CellRangeType.Column;
                column = range.Column;
                columnCount = range.ColumnCount;
            }
            else if ((range.Row != -1) && (range.Column == -1))
            {
                rangeType = CellRangeType.Row;
                row = range.Row;
                rowCount = range.RowCount;
            }
            else if ((range.Row >= 0) && (range.Column >= 0))
            {
                rangeType = CellRangeType.Cell;
                row = range.Row;
                column = range.Column;
                rowCount = range.RowCount;
                columnCount = range.ColumnCount;
            }
            // The sheet branch clears with the range's own Row and Column, which are both -1 here.
            if ((rowCount == 0) && (columnCount == 0))
            {
                if (rangeType == CellRangeType.Sheet)
                {
                    ((IConditionalFormatSupport)this.activeSheet.StyleModel).ClearConditionalFormats(range.Row, range.Column);
                }
            }
            else if ((rowCount > 0) && (columnCount > 0))
            {
                // Cell ranges have positive counts in both directions, so every cell of the block
                // is cleared one by one.
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        if (rangeType == CellRangeType.Cell)
                        {
                            ((IConditionalFormatSupport)this.activeSheet.StyleModel).ClearConditionalFormats(row + i, column + j);
                        }
                    }
                }
            }
            else
            {
                // Row and column ranges keep the unused count at -1. Taking the larger count
                // therefore gives the used one: a column range at Column 4 with ColumnCount 2 has
                // count 2 and clears columns 4 and 5 with row -1.
                int clearRow = -1;
                int clearColumn = -1;
                // Because the unused count is -1, the larger of the two is always the count that
                // was set.
                int count = (rowCount > columnCount) ? rowCount : columnCount;
                for (int i = 0; i < count; i++)
                {
                    if (rangeType == CellRangeType.Column)
                    {
                        clearRow = -1;
                        clearColumn = range.Column + i;
                    }
                    else if (rangeType == CellRangeType.Row)
                    {
                        clearRow = range.Row + i;
                        clearColumn = -1;
                    }
                    ((IConditionalFormatSupport)this.activeSheet.StyleModel).ClearConditionalFormats(clearRow, clearColumn);
                }
            }
        }
    }

    /// <summary>
    /// Snapshots the formats already on each target range into the per-scope lists, so OnClosed can
    /// put them back after previews are cleared. A location with no formats (null result) adds no
    /// entry.
    /// </summary>
    protected void LoadConditionalFormats()
    {
        ConditionalFormat[] formats = null;
        ConditionalFormatInfo info = null;
        int rowCount = -1;
        int columnCount = -1;
        int row = 0;
        int column = 0;
        CellRangeType rangeType = CellRangeType.Sheet;
        // Ranges are classified exactly as in ClearConditionalFormats2, so what is snapshotted
        // matches what is cleared.
        foreach (CellRange range in this.targetRanges)
        {
            rowCount = -1;
            columnCount = -1;
            row = 0;
            column = 0;
            rangeType = CellRangeType.Sheet;
            if ((range.Row == -1) && (range.Column == -1))
            {
                rowCount = 0;
                columnCount = 0;
            }
            else if ((range.Row == -1) && (range.Column != -1))
            {
                rangeType = CellRangeType.Column;
                column = range.Column;
                columnCount = range.ColumnCount;
            }
            else if ((range.Row != -1) && (range.Column == -1))
            {
                rangeType = CellRangeType.Row;
                row = range.Row;
                rowCount = range.RowCount;
            }
            else if ((range.Row >= 0) && (range.Column >= 0))
            {
                rangeType = CellRangeType.Cell;
                row = range.Row;
                column = range.Column;
                rowCount = range.RowCount;
                columnCount = range.ColumnCount;
            }
            // The sheet list is created even when the sheet has no formats, which leaves it empty
            // rather than null.
            if ((rowCount == 0) && (columnCount == 0))
            {
                if (this.sheetFormats == null)
                {
                    this.sheetFormats = new List<ConditionalFormatInfo>();
                }
                if (rangeType == CellRangeType.Sheet)
                {
                    formats = ((IConditionalFormatSupport)this.activeSheet.StyleModel).GetConditionalFormats(-1, -1);
                    if (formats != null)
                    {
                        info = new ConditionalFormatInfo();
                        // Row and Column are set on every pass but hold the same values, so one
                        // info holds all formats of that location.
                        for (int i = 0; i < formats.Length; i++)
                        {
                            info.Row = -1;
                            info.Column = -1;
                            info.ConditionalFormat.Add(formats[i]);
                        }
                        this.sheetFormats.Add(info);
                    }
                }
            }
            else if ((rowCount > 0) && (columnCount > 0))
            {
                if (this.cellFormats == null)
                {
                    this.cellFormats = new List<ConditionalFormatInfo>();
                }
                for (int cellRow = row; cellRow < row + rowCount; cellRow++)
                {
                    for (int cellColumn = column; cellColumn < column + columnCount; cellColumn++)
                    {
                        if (rangeType == CellRangeType.Cell)
                        {
                            // The indices are passed by reference with false as the last argument;
                            // the stored info uses whatever values the call leaves in them.
                            formats = ((IConditionalFormatSupport)this.activeSheet.StyleModel).GetCellConditionalFormats(ref cellRow, ref cellColumn, false);
                            if (formats != null)
                            {
                                info = new ConditionalFormatInfo();
                                for (int i = 0; i < formats.Length; i++)
                                {
                                    info.Row = cellRow;
                                    info.Column = cellColumn;
                                    info.ConditionalFormat.Add(formats[i]);
                                }
                                this.cellFormats.Add(info);
                            }
                        }
                    }
                }
            }
            else
            {
                int formatRow = -1;
                int formatColumn = -1;
                // Same larger-count rule as in ClearConditionalFormats2, so one pass is made per
                // row or column in the range.
                int count = (rowCount > columnCount) ? rowCount : columnCount;
                for (int k = 0; k < count; k++)
                {
                    if (rangeType == CellRangeType.Column)
                    {
                        formatColumn = column + k;
                        if (this.columnFormats == null)
                        {
                            this.columnFormats = new List<ConditionalFormatInfo>();
                        }
                        // formatColumn is passed by reference, and the value after the call is
                        // what gets recorded in info.Column.
                        formats = ((IConditionalFormatSupport)this.activeSheet.StyleModel).GetColumnConditionalFormats(ref formatColumn, false);
                        if (formats != null)
                        {
                            info = new ConditionalFormatInfo();
                            for (int i = 0; i < formats.Length; i++)
                            {
                                info.Row = -1;
                                info.Column = formatColumn;
                                info.ConditionalFormat.Add(formats[i]);
                            }
                            this.columnFormats.Add(info);
                        }
                    }
                    else if (rangeType == CellRangeType.Row)
                    {
                        formatRow = row + k;
                        if (this.rowFormats == null)
                        {
                            this.rowFormats = new List<ConditionalFormatInfo>();
                        }
                        formats = ((IConditionalFormatSupport)this.activeSheet.StyleModel).GetRowConditionalFormats(ref formatRow, false);
                        if (formats != null)
                        {
                            info = new ConditionalFormatInfo();
                            for (int i = 0; i < formats.Length; i++)
                            {
                                info.Row = formatRow;
                                info.Column = -1;
                                info.ConditionalFormat.Add(formats[i]);
                            }
                            this.rowFormats.Add(info);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replays the snapshot taken by LoadConditionalFormats. Each target range's scope selects one
    /// list, and every stored format is written back at its recorded row and column.
    /// </summary>
    protected void ApplyConditionalFormats()
    {
        CellRangeType rangeType = CellRangeType.Sheet;
        // Each list holds the formats of all ranges of its scope. The set makes sure a list is
        // replayed only once even if several target ranges share a scope; otherwise every format
        // would be written again for each range.
        HashSet<CellRangeType> replayedTypes = new HashSet<CellRangeType>();
        foreach (CellRange range in this.targetRanges)
        {
            // rangeType is not reset per range, so a range matching no branch reuses the previous
            // range's scope, or Sheet for the first range.
            if ((range.Row == -1) && (range.Column == -1))
            {
                rangeType = CellRangeType.Sheet;
            }
            else if ((range.Row == -1) && (range.Column != -1))
            {
                rangeType = CellRangeType.Column;
            }
            else if ((range.Row != -1) && (range.Column == -1))
            {
                rangeType = CellRangeType.Row;
            }
            else if ((range.Row >= 0) && (range.Column >= 0))
            {
                rangeType = CellRangeType.Cell;
            }
            List<ConditionalFormatInfo> infos = null;
            if (rangeType == CellRangeType.Sheet)
            {
                infos = this.sheetFormats;
            }
            else if (rangeType == CellRangeType.Cell)
            {
                infos = this.cellFormats;
            }
            else if (rangeType == CellRangeType.Column)
            {
                infos = this.columnFormats;
            }
            else if (rangeType == CellRangeType.Row)
            {
                infos = this.rowFormats;
            }
            // HashSet.Add returns false for a scope already replayed, so the list is skipped the
            // second time.
            if ((infos != null) && replayedTypes.Add(rangeType))
            {
                foreach (ConditionalFormatInfo info in infos)
                {
                    for (int i = 0; i < info.ConditionalFormat.Count; i++)
                    {
                        ConditionalFormat format = info.ConditionalFormat[i];
                        // Formats built from parsed expressions are restored through the
                        // expression overload; the others through the raw condition overload, so
                        // each keeps the form it was stored in.
                        if (format.FirstConditionExpression != null)
                        {
                            ((IConditionalFormatSupport)this.activeSheet.StyleModel).SetConditionalFormat(info.Row, info.Column, format.Style, format.ComparisonOperator, format.FirstConditionExpression, format.LastConditionExpression);
                        }
                        else
                        {
                            ((IConditionalFormatSupport)this.activeSheet.StyleModel).SetConditionalFormat(info.Row, info.Column, format.Style, format.ComparisonOperator, format.FirstCondition, format.LastCondition);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Designer layout: DPI-based scaling at 96 DPI and a 292 by 266 client area. Derived dialogs
    /// add their own controls.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        base.ClientSize = new Size(292, 266);
        base.Name = "ConditionalFormatBaseForm";
        this.Text = "ConditionalFormatBaseForm";
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Tear-down reverses Open. It detaches the control events, clears the view's modeless flag,
    /// removes preview formats from the targets, and replays the snapshot taken in Open.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        if (this.spread != null)
        {
            this.spread.SelectionChanging -= new SelectionChangingEventHandler(this.Spread_SelectionChanging);
            this.spread.SelectionChanged -= new SelectionChangedEventHandler(this.Spread_SelectionChanged);
            this.spread.CellClick -= new CellClickEventHandler(this.Spread_CellClick);
        }
        // Reached even when spread is null, so closing a form that never got a control
        // dereferences null here.
        this.spread.ActiveView.IsModelessFormShowing = false;
        // Clearing must come before the replay, otherwise the restored formats would sit alongside
        // the preview formats.
        this.ClearConditionalFormats2();
        this.ApplyConditionalFormats();
        base.OnClosed(e);
    }

    /// <summary>
    /// On first display, skipped in the designer, the selection in the sheets is cleared and the
    /// target formats are removed, so RefreshRules previews its rules on clean ranges.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        if (!base.DesignMode)
        {
            this.ClearSelectionInSheets(this.spread);
            // Existing formats are already saved by LoadConditionalFormats in Open, so clearing
            // here loses nothing that OnClosed does not restore.
            this.ClearConditionalFormats2();
            this.RefreshRules();
        }
        base.OnShown(e);
    }

    /// <summary>
    /// Inserts newFormat ahead of any formats already at (row, column), keeping the existing ones
    /// after it. A null activeSheet makes this a no-op.
    /// </summary>
    protected void PrependConditionalFormat(int row, int column, ConditionalFormat newFormat)
    {
        if (this.activeSheet != null)
        {
            ConditionalFormat[] existedFormat = this.activeSheet.GetConditionalFormats(row, column);
            // A null or empty result means nothing is stored, so the new format is written alone.
            if ((existedFormat != null) && (existedFormat.Length != 0))
            {
                // The existing formats are cleared before the combined array is written, so each
                // old format appears once, now after newFormat.
                List<ConditionalFormat> newlist = new List<ConditionalFormat>(existedFormat);
                newlist.Insert(0, newFormat);
                this.activeSheet.ClearConditionalFormats(row, column);
                this.activeSheet.SetConditionalFormat(row, column, newlist.ToArray());
            }
            else
            {
                this.activeSheet.SetConditionalFormat(row, column, new ConditionalFormat[] { newFormat });
            }
        }
    }

    /// <summary>
    /// Adds cfRule to the active sheet's conditional formatting collection unless it is null or
    /// already there, so repeated calls add no duplicates.
    /// </summary>
    protected void RegisterFormatting(ConditionalFormatting cfRule)
    {
        if (this.activeSheet != null)
        {
            if (!this.activeSheet.ConditionalFormatting.Contains(cfRule) && (cfRule != null))
            {
                this.activeSheet.ConditionalFormatting.Add(cfRule);
            }
        }
    }

    /// <summary>
    /// Runs on every title change after Open; clears the previews so RefreshRules starts from
    /// cleared targets.
    /// </summary>
    private void ConditionalFormatBaseForm_TextChanged(object sender, EventArgs e)
    {
        this.ClearConditionalFormats2();
        this.RefreshRules();
    }

    /// <summary>
    /// Rewrites a stored formula for display, working on the text with leading and trailing '='
    /// characters trimmed. R1C1 sheets with an active cell take the first branch; any other case
    /// takes the A1 branch. Any exception, or no usable result, returns the input unchanged.
    /// </summary>
    internal string ToDisplayFormula(string formula)
    {
        try
        {
            // The R1C1 branch needs an active cell because relative references are re-based from
            // it to AnchorCell.
            if (this.startSheet != null && this.startSheet.ReferenceStyle == ReferenceStyle.R1C1 && this.startSheet.ActiveCell != null)
            {
                List<CellRange> ranges = new List<CellRange>();
                FarPoint.Win.Spread.SheetView sheetView = null;
                // ParseExpression fills ranges with the referenced ranges and reports the sheet
                // they belong to in sheetView.
                Expression exp = this.ParseExpression(formula.Trim('='), out sheetView, ranges, false, true);
                bool rowRelative = false;
                bool colRelative = false;
                // Relative flags come from the parsed reference, same-sheet or external; other
                // expression kinds leave both false and no shifting happens.
                if (exp is ReferenceExpression)
                {
                    ReferenceExpression reExp = (ReferenceExpression)exp;
                    rowRelative = reExp.RowRelative;
                    colRelative = reExp.ColumnRelative;
                }
                else if (exp is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression exExp = (ExternalReferenceExpression)exp;
                    rowRelative = exExp.RowRelative;
                    colRelative = exExp.ColumnRelative;
                }
                // Each relative index is moved by AnchorCell minus the current active cell. For
                // example, range row 10, anchor row 2 and active row 5 give 10 + 2 - 5 = 7; a null
                // AnchorCell counts as index 0.
                for (int i = 0; i < ranges.Count; i++)
                {
                    if (rowRelative)
                    {
                        ranges[i].Row = ranges[i].Row + ((AnchorCell != null) ? AnchorCell.Row.Index : 0) - startSheet.ActiveCell.Row.Index;
                    }
                    if (colRelative)
                    {
                        ranges[i].Column = ranges[i].Column + ((AnchorCell != null) ? AnchorCell.Column.Index : 0) - startSheet.ActiveCell.Column.Index;
                    }
                }
                // The formula is rebuilt relative to startSheet, naming the referenced sheet, or
                // startSheet when the parse gave none.
                if (ranges.Count > 0 && exp != null)
                {
                    string str = GetFormula(ranges.ToArray(), false, rowRelative, colRelative, startSheet, null == sheetView ? startSheet : sheetView);
                    // An empty rebuild falls back to the original text.
                    return string.IsNullOrEmpty(str) ? formula : str;
                }
            }
            else
            {
                // Non-R1C1 path: reduces the expression to a single CellRange with its relative
                // flags and formats it without any anchor shift.
                List<CellRange> ranges = new List<CellRange>();
                FarPoint.Win.Spread.SheetView sheetView = null;
                Expression exp = this.ParseExpression(formula.Trim('='), out sheetView, ranges, false, true);
                bool rowRelative = false;
                bool colRelative = false;
                CellRange range = FarPoint.Win.Spread.ConditionalFormattingUtils.GetCellRangeFromExpression(exp, out rowRelative, out colRelative);
                if (range != null)
                {
                    string r = GetFormula(new CellRange[] { range }, true, rowRelative, colRelative, startSheet, sheetView);
                    // The rebuilt text is used only when both the input and the result are
                    // non-empty.
                    if (!string.IsNullOrEmpty(formula) && !string.IsNullOrEmpty(r))
                    {
                        return r;
                    }
                }
            }
        }
        catch
        { }
        // Reached on parse failures, non-reference formulas, or empty rebuilds, so callers always
        // get a string back.
        return formula;
    }

    /// <summary>
    /// Builds the style format for a styleIds index: 1 to 3 set both fill and font color, 4 sets
    /// fill only, 5 sets a red font, and 6 sets a red line border. The values match the legacy
    /// NamedStyle objects; an unknown index returns StyleFormat.Empty.
    /// </summary>
    internal GrapeCity.Spreadsheet.StyleFormat CreateStyleFormat(int styleIndex)
    {
        GrapeCity.Spreadsheet.StyleFormat stylelight = GrapeCity.Spreadsheet.StyleFormat.Empty;
        // Each case starts from StyleFormat.Empty and sets only what it names, so unset parts stay
        // empty and do not override the cell's own style.
        switch (styleIndex)
        {
            case 1:
                stylelight.Fill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Automatic, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.Color.FromArgb(0xff, 0xc7, 0xce));
                stylelight.Font = new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.Color.FromArgb(0x9c, 0, 0));
                break;

            case 2:
                stylelight.Fill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Automatic, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.Color.FromArgb(0xff, 0xeb, 0x9c));
                stylelight.Font = new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.Color.FromArgb(0xd0, 0x7f, 0));
                break;

            case 3:
                stylelight.Fill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Automatic, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.Color.FromArgb(0xc6, 0xef, 0xce));
                stylelight.Font = new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.Color.FromArgb(0, 0x61, 0));
                break;

            // Index 4 uses the same fill as index 1 but leaves the font color unset.
            case 4:
                stylelight.Fill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Automatic, GrapeCity.Spreadsheet.Color.Empty, GrapeCity.Spreadsheet.Color.FromArgb(0xff, 0xc7, 0xce));
                break;

            case 5:
                stylelight.Font = new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Red, 0d));
                break;

            case 6:
                // The border reuses the WinForms LineBorder type through
                // DifferentialFormatExtensions.ToBorder, so it matches the legacy redBorderStyle.
                stylelight.Border = DifferentialFormatExtensions.ToBorder(new LineBorder(Color.Red));
                break;
        }
        return stylelight;
    }

    /// <summary>
    /// Fills cbo with the style names, sizes its drop-down to the widest name, appends newtitle as
    /// the last item, and selects the first entry.
    /// </summary>
    protected void FillStyleComboBox(ComboBox cbo, string newtitle, RalraNo spread)
    {
        cbo.Items.Clear();
        int maxTextWidth = 0;
        // Mirrors the constructor's choice: index names when styleIds exists and the control is
        // not in legacy Style mode, otherwise the NamedStyle objects.
        if ((this.styleIds != null) && ((spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None))
        {
            Dictionary<string, int>.KeyCollection styleKeys = this.styleIds.Keys;
            foreach (string key in styleKeys)
            {
                cbo.Items.Add(key);
                maxTextWidth = Math.Max(System.Windows.Forms.TextRenderer.MeasureText(key, cbo.Font).Width, maxTextWidth);
            }
        }
        else
        {
            // The legacy list is ordered red, green, yellow, and so on, unlike the styleIds order
            // (red, yellow, green), so the same combo index can name a different style on each
            // path.
            this.namedStyles.Add(this.redStyle);
            this.namedStyles.Add(this.greenStyle);
            this.namedStyles.Add(this.yellowStyle);
            this.namedStyles.Add(this.lightRedStyle);
            this.namedStyles.Add(this.redTextStyle);
            this.namedStyles.Add(this.redBorderStyle);
            for (int i = 0; i < this.namedStyles.Count; i++)
            {
                cbo.Items.Add(this.namedStyles[i].Name);
                maxTextWidth = Math.Max(System.Windows.Forms.TextRenderer.MeasureText(this.namedStyles[i].Name, cbo.Font).Width, maxTextWidth);
            }
        }
        // Drop-down width is the widest measured style name plus a vertical scrollbar width and
        // the combo's left and right margins; newtitle is added afterwards and is not measured.
        cbo.DropDownWidth = maxTextWidth + SystemInformation.VerticalScrollBarWidth + cbo.Margin.Left + cbo.Margin.Right;
        cbo.Items.Add(newtitle);
        // Index 0 is always the first style name, because newtitle is appended last.
        cbo.SelectedIndex = 0;
    }

    /// <summary>
    /// Standard disposal of designer-created components, then the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
}
