/*
 * Exports a spreadsheet control's conditional formats and sheet-level settings to an Excel writer.
 * CollectConditionalFormats first walks sheet-wide formatting rules, for the legacy format only.
 * It then walks row, column, cell and sheet-wide conditional formats, and ConvertHighlightRule and
 * ResolveExternalExpression prepare the expressions it compiles. The results go into parallel
 * outputs: two row bounds and two column bounds per block, plus one list each of styles, first
 * formula bytes, second formula bytes and type codes. The ExcelGet methods answer per-sheet
 * queries such as iteration limits, default sizes, dimensions and frozen panes, shifting positions
 * by header counts when HasColumnHeader or HasRowHeader is set. The remaining members test bits of
 * openFlags and saveFlags and derive background and row style indexes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Globalization;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Model.Parser;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;

using Strings=System.Resources.ResourceManager;
using Font=System.Drawing.Font;
using CellRange=FarPoint.Win.Spread.Model.CellRange;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
#region Conditional format
    /// <summary>
    /// Get Highlight conditional format rule data.
    /// </summary>
    /// <param name="rule">conditional format to get data</param>
    /// <param name="e1">expression 1</param>
    /// <param name="e2">expression 2</param>
    /// <param name="model">data model</param>
    /// <param name="row">the row where the conditional format at</param>
    /// <param name="column">the column where the conditional format at</param>
    /// <returns>the type of the conditional format:-1 is default, 0 is Expression, 1 is CellValueIs-Between
    /// ,2 is CellValueIs-NotBetween,3 is CellValueIs-EqualTo,4 is CellValueIs-NotEqualTo,5 is CellValueIs-GreaterThan,
    /// 6 is CellValueIs-LessThan,7 is CellValueIs-GreaterThanOrEqualTo,8 is CellValueIs-LessThanOrEqualTo.</returns>
    private int ConvertHighlightRule(HighlightConditionalFormattingRule rule, ref Expression e1, ref Expression e2, DefaultSheetDataModel model, int row, int column)
    {
        // Saves the ignoreLocalSupport switch and forces it off while the rule's formulas are
        // parsed. The finally block puts the saved value back even when parsing throws, so later
        // code sees the switch as it was before the call.
        bool val = LocalSupport.ignoreLocalSupport;
        LocalSupport.ignoreLocalSupport = false;

        try
        {

            // Stays -1 when the rule is none of the three handled kinds, or when a unary operator
            // is not among those listed below; CollectConditionalFormats then skips the rule.
            int type = -1;//default
            if (rule is UnaryComparisonConditionalFormattingRule)
            {
                UnaryComparisonConditionalFormattingRule uccr = rule as UnaryComparisonConditionalFormattingRule;
                // The unary operators map to codes 3 to 8 in the order given in the summary; for
                // example, GreaterThan yields 5.
                switch (uccr.Operator)
                {
                    case UnaryComparisonOperator.EqualTo:
                        type = 3;//ConditionType.CellValueIs, ComparisonOperator.EQUAL_TO
                        break;
                    case UnaryComparisonOperator.NotEqualTo:
                        type = 4;//ConditionType.CellValueIs, ComparisonOperator.NOT_EQUAL_TO
                        break;
                    case UnaryComparisonOperator.GreaterThan:
                        type = 5;//ConditionType.CellValueIs, ComparisonOperator.GREATER_THAN
                        break;
                    case UnaryComparisonOperator.LessThan:
                        type = 6;//ConditionType.CellValueIs, ComparisonOperator.LESS_THAN
                        break;
                    case UnaryComparisonOperator.GreaterThanOrEqualTo:
                        type = 7;//ConditionType.CellValueIs, ComparisonOperator.GREATER_THAN_OR_EQUAL
                        break;
                    case UnaryComparisonOperator.LessThanOrEqualTo:
                        type = 8;//ConditionType.CellValueIs, ComparisonOperator.LESS_THAN_OR_EQUAL
                        break;
                }

                // Without a default data model no expression is built, yet the type code is still
                // returned, so e1 and e2 keep whatever the caller passed in.
                if (model != null)
                {
                    // A non-empty formula wins over the literal value; only a null or empty
                    // formula lets Value become a constant expression. Formulas are parsed
                    // relative to row and column, in R1C1 style when the model uses that reference
                    // style.
                    string f1 = uccr.Formula;
                    if (!string.IsNullOrEmpty(f1))
                    {
                        e1 = ParseFormulaExpression(f1, row, column, model, model.ReferenceStyle == ReferenceStyle.R1C1);
                    }
                    else
                    {
                        e1 = ToExpression(uccr.Value);
                    }
                }
            }
            else if (rule is BetweenValuesConditionalFormattingRule)
            {
                BetweenValuesConditionalFormattingRule bvcfr = rule as BetweenValuesConditionalFormattingRule;
                // IsNotBetween selects 2 (not between) over 1 (between). Each bound then comes
                // from its own formula or, when that is empty, from its own value.
                type = (bvcfr.IsNotBetween ? 2 : 1);
                if (model != null)
                {
                    string f1 = bvcfr.FirstFormula;
                    if (!string.IsNullOrEmpty(f1))
                    {
                        e1 = ParseFormulaExpression(f1, row, column, model, model.ReferenceStyle == ReferenceStyle.R1C1);
                    }
                    else
                    {
                        e1 = ToExpression(bvcfr.FirstValue);
                    }

                    string f2 = bvcfr.SecondFormula;
                    if (!string.IsNullOrEmpty(f2))
                    {
                        e2 = ParseFormulaExpression(f2, row, column, model, model.ReferenceStyle == ReferenceStyle.R1C1);
                    }
                    else
                    {
                        e2 = ToExpression(bvcfr.SecondValue);
                    }
                }
            }
            else if (rule is FormulaConditionalFormattingRule)
            {
                // Expression rules fill only e1; e2 stays as passed in.
                type = 0;//ConditionType.Expression
                FormulaConditionalFormattingRule fcr = rule as FormulaConditionalFormattingRule;
                if (model != null)
                {
                    e1 = ParseFormulaExpression(fcr.Formula, row, column, model, model.ReferenceStyle == ReferenceStyle.R1C1);
                }
            }
            return type;

        }
        finally
        {
            LocalSupport.ignoreLocalSupport = val;

        }
    }

    /// <summary>
    /// Convert expression to what our support.
    /// </summary>
    /// <param name="sheet">sheet view</param>
    /// <param name="expression">expression which need to update</param>
    private bool ResolveExternalExpression(SheetView sheet, ref Expression expression)
    {
        // A null expression counts as resolved and stays null, which lets callers pass an unused
        // second operand.
        if (expression != null)
        {
            // External names and references become local forms only when they point back at this
            // sheet's own data model. Any other source makes the whole expression unresolvable,
            // and the method returns false.
            if (expression is ExternalNameExpression)
            {
                ExternalNameExpression expr = (ExternalNameExpression)expression;
                if (expr.Source == sheet.DataModel)
                    expression = new NameExpression(expr.Name);
                else
                    return false;
            }
            else if (expression is ExternalReferenceExpression)
            {
                ExternalReferenceExpression expr = (ExternalReferenceExpression)expression;
                if (expr.Source == sheet.DataModel)
                {
                    // A reference from this sheet's source that is neither a cell nor a range
                    // passes through unchanged and still counts as resolved.
                    if (expression is ExternalCellExpression)
                    {
                        ExternalCellExpression exprCell = (ExternalCellExpression)expression;
                        expression = new CellExpression(exprCell.Row, exprCell.Column, exprCell.RowRelative, exprCell.ColumnRelative);
                    }
                    else if (expression is ExternalRangeExpression)
                    {
                        ExternalRangeExpression exprRange = (ExternalRangeExpression)expression;
                        expression = new RangeExpression(exprRange.Row, exprRange.Column, exprRange.RowCount, exprRange.ColumnCount, exprRange.RowRelative, exprRange.ColumnRelative);
                    }
                }
                else
                    return false;
            }
            else if (expression is IArgumentExpressionSupport)
            {
                // Function-like expressions are walked recursively, and each resolved argument is
                // written back into the array taken from Arguments. The walk stops at the first
                // unresolved argument, so earlier arguments may already be rewritten when false is
                // returned. Arguments not exposed as an Expression array are not visited.
                IArgumentExpressionSupport argsExprSupport = (IArgumentExpressionSupport)expression;
                Expression[] args = (Expression[])(argsExprSupport.Arguments as Expression[]);
                if (args != null)
                {
                    for (int i = 0, len = args.Length; i < len; i++)
                    {
                        Expression expr = args[i];
                        if (this.ResolveExternalExpression(sheet, ref expr))
                        {
                            args[i] = expr;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Comparison from small to large.
    /// </summary>
    /// <param name="x">conditional format</param>
    /// <param name="y">conditional format</param>
    /// <returns>The difference between the lowest rule priorities of x and y.</returns>
    private static int CompareFormattingPriority(FarPoint.Win.Spread.ConditionalFormatting x, FarPoint.Win.Spread.ConditionalFormatting y)
    {
        // Subtraction gives ascending order by lowest priority. For example, lowest priorities 2
        // and 5 give -3, so x sorts first. A formatting with no rules reports -1 and sorts before
        // any whose rules have priority 0 or more.
        return GetLowestPriority(x) - GetLowestPriority(y);
    }

    /// <summary>
    /// Get the lowest priority of the rules in a conditional format.
    /// </summary>
    /// <param name="formatting">conditional format</param>
    /// <returns>The lowest priority, or -1 if there is none.</returns>
    private static int GetLowestPriority(FarPoint.Win.Spread.ConditionalFormatting formatting)
    {
        if (formatting == null)
        {
            return -1;
        }

        // Starts at int.MaxValue so that the first rule below that value lowers it. If it is never
        // lowered, because there are no rules or every priority equals int.MaxValue, the method
        // reports -1.
        int lowest = int.MaxValue;
        foreach (IConditionalFormattingRule rule in formatting.Rules)
        {
            if (rule.Priority < lowest)
            {
                lowest = rule.Priority;
            }
        }

        if (lowest == int.MaxValue)
        {
            return -1;
        }
        return lowest;
    }

    /// <summary>
    /// Get all of the conditional formats.
    /// </summary>
    /// <param name="formattingModel">Conditional formats in sheet</param>
    /// <returns>All of the conditional formats</returns>
    private List<FarPoint.Win.Spread.ConditionalFormatting> GetSortedFormattings(IConditionalFormattingModel formattingModel)
    {

        // An empty model yields null rather than an empty list.
        if (formattingModel != null && formattingModel.Count == 0)
        {
            return null;
        }

        List<FarPoint.Win.Spread.ConditionalFormatting> list = new List<FarPoint.Win.Spread.ConditionalFormatting>();

        int count = formattingModel.Count;
        list.AddRange(formattingModel);

        // List.Sort is not stable, so formattings that share the same lowest priority may come
        // back in any relative order.
        list.Sort(CompareFormattingPriority);
        return list;
    }

    /// <summary>
    /// Export all conditional format in sheet.
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="rows">The start row and end row for all of the conditional format.</param>
    /// <param name="cols">The start column and end column for all of the conditional format.</param>
    /// <param name="types">The type of all conditional format.details in HighlightConditionalFormattingRule</param>
    /// <param name="expr1s">The expression1 in all conditional formats</param>
    /// <param name="expr2s">The expression2 in all conditional formats</param>
    private bool CollectConditionalFormats(short sheetNumber, ref int[] rows, ref int[] cols, ref ArrayList[] types, ref ArrayList[] expr1s, ref ArrayList[] expr2s, ref ArrayList[] priorities, bool isXlsx)
    {
        //init data members
        SheetView sheet = this.spreadControl.Sheets[sheetNumber];
        // The selected sheet supplies the style and data models. sheetCount is used to gather
        // header sizes and data models for every sheet, because FormulaParser2 takes them as
        // per-sheet lists.
        ISheetStyleModel styleModel = sheet.Models.Style;
        ISheetDataModel dataModel = sheet.Models.Data;
        int sheetCount = this.spreadControl.SheetCount;

        // model is null when the data model is not a DefaultSheetDataModel; ConvertHighlightRule
        // then returns only the type code and builds no expressions.
        DefaultSheetDataModel model = dataModel as DefaultSheetDataModel;

        //init lists
        List<int> rowList = new List<int>();
        // rowList and colList get two entries per exported block, start then end, where an end of
        // -1 marks a span to the sheet edge. The four ArrayLists get one inner list per block in
        // the same order, so index n in each output describes block n.
        List<int> colList = new List<int>();
        ArrayList typeList = new ArrayList();
        ArrayList expr1List = new ArrayList();
        ArrayList expr2List = new ArrayList();
        ArrayList priorityList = new ArrayList();
        //init input
        ArrayList columnHeaderRowCountList = new ArrayList();//ArrayList<int>
        ArrayList rowHeaderColumnCountList = new ArrayList();//ArrayList<int>
        ArrayList dataModelList = new ArrayList();//ArrayList<DefaultSheetDataModel>

        #region Sheet
        // Sheet-wide formatting rules are exported only for the legacy format; for xlsx only the
        // ConditionalFormat region further down runs.
        if (!isXlsx)
        {
            IConditionalFormattingModel condFormattingModel = sheet.Models.ConditionalFormatting;
            // A data model that implements IGroupSupport makes the count 0, so no sheet-wide rule
            // is exported for it.
            int condFormattingCount = sheet.Models.Data is IGroupSupport
                ? 0
                : condFormattingModel.Count;
            if (condFormattingCount > 0)
            {
                for (short i = 0; i < sheetCount; i++)
                {
                    SheetView sheetView = this.spreadControl.Sheets[(int)i];
                    if (this.HasColumnHeader)
                    {
                        columnHeaderRowCountList.Add(sheetView.ColumnHeader.RowCount);
                    }
                    else
                    {
                        columnHeaderRowCountList.Add(0);
                    }

                    if (this.HasRowHeader)
                    {
                        rowHeaderColumnCountList.Add(sheetView.RowHeader.ColumnCount);
                    }
                    else
                    {
                        rowHeaderColumnCountList.Add(0);
                    }

                    dataModelList.Add(sheetView.DataModel);
                }

                // Formattings are visited in ascending lowest-priority order. orderList is not
                // null here, because GetSortedFormattings returns null only for an empty model and
                // the count is above zero.
                List<FarPoint.Win.Spread.ConditionalFormatting> orderList = this.GetSortedFormattings(condFormattingModel);

                for (int i = 0; i < condFormattingCount; i++)//loop conditional format
                {
                    FarPoint.Win.Spread.ConditionalFormatting item = orderList[i];

                    System.Collections.Generic.List<IConditionalFormattingRule> rules = item.RulesInternal;
                    int ruleCount = rules.Count;
                    System.Collections.Generic.List<CellRange> ranges = item.RangesInternal;
                    int rangeCount = ranges.Count;
                    // A formatting needs at least one rule and one range to be exported.
                    if (ruleCount > 0 && ranges.Count > 0)
                    {
                        int top;
                        int left;
                        // top and left come from the formatting as a whole and anchor formula
                        // parsing for every range, while FormulaParser2 is positioned at each
                        // range's own row and column.
                        GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.FindTopLeft(item, out top, out left);
                        for (int j = 0; j < rangeCount; j++)//loop ranges at one conditional format
                        {
                            CellRange range = ranges[j];
                            int row = range.Row;
                            int column = range.Column;
                            // num counts the rules accepted for this range. At most three are
                            // taken, and rules rejected below do not use up a slot.
                            int num = 0;

                            ArrayList styles = new ArrayList();
                            ArrayList expr1s1 = new ArrayList();
                            ArrayList expr2s1 = new ArrayList();
                            ArrayList priorities1 = new ArrayList();

                            for (int k = 0; k < ruleCount; k++)
                            {
                                if (num >= 3)
                                {
                                    break;
                                }
                                HighlightConditionalFormattingRule cfr = rules[k] as HighlightConditionalFormattingRule;
                                if (cfr != null)
                                {
                                    int type;
                                    Expression e1 = null;
                                    Expression e2 = null;
                                    //get the data
                                    type = ConvertHighlightRule(cfr, ref e1, ref e2, model, top, left);
                                    // Both operands must resolve to this sheet; a rule that refers
                                    // to another source is skipped without a warning.
                                    if (ResolveExternalExpression(sheet, ref e1)
                                        && ResolveExternalExpression(sheet, ref e2))
                                    {
                                        if (cfr is FormulaConditionalFormattingRule)
                                        {
                                            // Only formula rules get the further
                                            // ResolveExternalReferences pass on e1.
                                            e1 = ResolveExternalReferences(sheet, e1, true);
                                        }

                                        // A negative type means ConvertHighlightRule found no
                                        // mapping for the rule kind or operator.
                                        if (type >= 0)//if get right data from api
                                        {
                                            // In this region the per-range list handed to
                                            // priorityList holds the type code, and the list
                                            // handed to typeList holds the Excel format built from
                                            // the rule's style.
                                            priorities1.Add(type);
                                            styles.Add(this.ToExcelXfFull(cfr.Style.ToStyleInfo(), sheet.DefaultStyle, false, true, true, true));
                                            // Whole-row or whole-column ranges carry -1 on the
                                            // open axis, and that is clamped to 0 before the
                                            // parser is positioned.
                                            FormulaParser2 handler =
                                                new FormulaParser2(sheetNumber,
                                                (row < 0) ? 0 : row, (column < 0) ? 0 : column, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList);

                                            handler.ExternalSheets = this.customNameList;
                                            // Names are exported on demand the first time a rule
                                            // needs compiling while customNameList is still empty.
                                            if (this.customNameList.Count == 0)
                                            {
                                                this.ExportNames();
                                            }

                                            handler.ShortValues = this.nameSheetIndexes;
                                            handler.IsSharedFormula = this.compatibilityMode;

                                            // A null expression adds a null placeholder, so the
                                            // expression lists stay aligned with the type and
                                            // style lists.
                                            if (e1 != null)
                                            {
                                                expr1s1.Add(handler.BuildFormulaBytes(sheetNumber, e1, this.externNames,
                                                    this.allSheetDataModels, FormulaParser2.ArgKind.Value, FormulaParser2.ReferenceMode.Row));
                                            }
                                            else
                                            {
                                                expr1s1.Add(null);
                                            }

                                            if (e2 != null)
                                            {
                                                expr2s1.Add(handler.BuildFormulaBytes(sheetNumber, e2, this.externNames,
                                                    this.allSheetDataModels, FormulaParser2.ArgKind.Value, FormulaParser2.ReferenceMode.Row));
                                            }
                                            else
                                            {
                                                expr2s1.Add(null);
                                            }
                                            num++;
                                        }
                                    }
                                }
                            }
                            // A range with no accepted rules adds nothing to any output, which
                            // keeps all six outputs aligned.
                            if (num > 0)
                            {
                                expr1List.Add(expr1s1);
                                expr2List.Add(expr2s1);
                                priorityList.Add(priorities1);
                                typeList.Add(styles);

                                // A range row of -1 spans whole columns: the start is the first
                                // row after the column header (or 0) and the end is -1. Otherwise
                                // the row is shifted by the header rows. For example, row 2 with
                                // three rows and a one-row header gives 3 and 5.
                                if (row == -1)
                                {
                                    rowList.Add((this.HasColumnHeader ? (int)columnHeaderRowCountList[(int)sheetNumber] : 0));
                                    rowList.Add(-1);
                                }
                                else
                                {
                                    if (this.HasColumnHeader)
                                    {
                                        row += (int)columnHeaderRowCountList[(int)sheetNumber];
                                    }
                                    rowList.Add(row);
                                    rowList.Add(row + range.RowCount - 1);
                                }

                                // Columns follow the same pattern using the row-header column
                                // count. For example, column 1 with two columns and a two-column
                                // row header gives 3 and 4.
                                if (column == -1)
                                {
                                    colList.Add((this.HasRowHeader ? (int)rowHeaderColumnCountList[(int)sheetNumber] : 0));
                                    colList.Add(-1);
                                }
                                else
                                {
                                    if (this.HasRowHeader)
                                    {
                                        column += (int)rowHeaderColumnCountList[(int)sheetNumber];
                                    }
                                    colList.Add(column);
                                    colList.Add(column + range.ColumnCount - 1);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion


        #region ConditionalFormat
        // Conditional formats held in the style model are exported for both file formats, provided
        // the style model supports them and the data model is a DefaultSheetDataModel.
        if ((styleModel is IConditionalFormatSupport) && (dataModel is DefaultSheetDataModel))
        {

            // Starting both indexes at -1 makes the cell scan below begin before the first cell.
            ConditionalFormat[] cfs = null;
            int startRowIndex = -1;
            int startColumnIndex = -1;
            IConditionalFormatSupport isSupport = (IConditionalFormatSupport)(sheet.StyleModel);

            #region Get cf info
            for (short i = 0; i < sheetCount; i++)
            {
                SheetView sheetView = this.spreadControl.Sheets[(int)i];
                if (this.HasColumnHeader)
                {
                    columnHeaderRowCountList.Add(sheetView.ColumnHeader.RowCount);
                }
                else
                {
                    columnHeaderRowCountList.Add(0);
                }

                if (this.HasRowHeader)
                {
                    rowHeaderColumnCountList.Add(sheetView.RowHeader.ColumnCount);
                }
                else
                {
                    rowHeaderColumnCountList.Add(0);
                }

                dataModelList.Add(sheetView.DataModel);
            }

            // These offsets shift sheet positions by the header rows and columns when
            // HasColumnHeader or HasRowHeader is set.
            int rowOffset = (this.HasColumnHeader ? sheet.ColumnHeader.RowCount : 0);
            int columnOffset = (this.HasRowHeader ? sheet.RowHeader.ColumnCount : 0);

            #region Get RowCF
            ConditionalFormat[] rowCfs = null;
            ConditionalFormat[] columnCfs = null;
            int row = 0;
            int maxRow;
            // Row scanning stops at the target format's row limit: MaxRows for xlsx and
            // ExcelMaxRows otherwise.
            if (isXlsx)
            {
                maxRow = (sheet.RowCount > MaxRows ? MaxRows : sheet.RowCount);
            }
            else
            {
                maxRow = (sheet.RowCount > ExcelMaxRows ? ExcelMaxRows : sheet.RowCount);
            }
            for (row = 0; row < maxRow; row++)
            {
                // row is passed by reference, so the call may move the loop variable; the loop's
                // own increment then continues from wherever the call left it.
                rowCfs = isSupport.GetRowConditionalFormats(ref row, false);
                if (rowCfs != null && rowCfs.Length > 0)
                {
                    // xlsx keeps every row format. The legacy path copies at most three and
                    // records an overflow warning for the row when there are more.
                    cfs = new ConditionalFormat[isXlsx ? rowCfs.Length : Math.Min(3, rowCfs.Length)];
                    if (rowCfs.Length > 3 && !isXlsx)
                    {
                        this.AddExportWarningMessage(sheetNumber, row, -1, "errConditionalFormatOverflow", ExcelWarningCode.None);
                    }
                    Array.Copy(rowCfs, 0, cfs, 0, cfs.Length);

                    // Each row block covers that one row, from the first exported column to the
                    // sheet edge (-1). These bounds are added before the formats are converted,
                    // and a conversion exception is swallowed so that the scan moves on.
                    rowList.Add(row + rowOffset);
                    rowList.Add(row + rowOffset);
                    colList.Add(columnOffset);
                    colList.Add(-1);

                    try
                    {
                        if (isXlsx)
                        {
                            AddConditionalFormatsExcel12(sheet, model, cfs, sheetNumber, row, -1, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                        }
                        else
                        {
                            AddConditionalFormatsLegacy(sheet, model, cfs, sheetNumber, row, -1, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                        }
                    }
                    catch
                    {
                        // ignore.
                    }
                }
            }
            #endregion

            #region Get ColumnCF
            int column = 0;
            int maxColumn;
            if (isXlsx)
            {
                maxColumn = (sheet.ColumnCount > MaxColumns ? MaxColumns : sheet.ColumnCount);
            }
            else
            {
                maxColumn = (sheet.ColumnCount > ExcelMaxColumns ? ExcelMaxColumns : sheet.ColumnCount);
            }
            for (column = 0; column < maxColumn; column++)
            {
                // Column formats mirror the row pass. The column index may be advanced through the
                // ref argument, and legacy output keeps three formats and warns when there are
                // more. Each block covers one column from the first row after the header to the
                // sheet edge.
                columnCfs = isSupport.GetColumnConditionalFormats(ref column, false);
                if (columnCfs != null && columnCfs.Length > 0)
                {
                    cfs = new ConditionalFormat[isXlsx ? columnCfs.Length : Math.Min(3, columnCfs.Length)];
                    Array.Copy(columnCfs, 0, cfs, 0, cfs.Length);
                    if (columnCfs.Length > 3 && !isXlsx)
                    {
                        this.AddExportWarningMessage(sheetNumber, -1, column, "errConditionalFormatOverflow", ExcelWarningCode.None);
                    }
                    rowList.Add(rowOffset);
                    rowList.Add(-1);
                    colList.Add(column + columnOffset);
                    colList.Add(column + columnOffset);
                    try
                    {
                        if (isXlsx)
                        {
                            AddConditionalFormatsExcel12(sheet, model, cfs, sheetNumber, -1, column, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                        }
                        else
                        {
                            AddConditionalFormatsLegacy(sheet, model, cfs, sheetNumber, -1, column, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                        }
                    }
                    catch
                    {
                        // ignore.
                    }
                }
            }
            #endregion

            #region Get CellCF
            ConditionalFormat[] cellCfsNew;
            // Each call passes both indexes by reference and repeats until it returns null. The
            // code treats the indexes left after each call as the cell that the returned formats
            // belong to.
            cfs = isSupport.GetConditionalFormats(ref startRowIndex, ref startColumnIndex, true);
            int maxRowCount = (isXlsx ? MaxRows : ExcelMaxRows);
            int maxColumnCount = (isXlsx ? MaxColumns : ExcelMaxColumns);
            while (cfs != null)
            {
                // A cell past the row limit ends the scan. A cell past the column limit resets the
                // column to -1 and restarts the search on the next row, which skips the rest of
                // that row.
                if (startRowIndex >=maxRowCount)
                {
                    break;
                }
                if (startColumnIndex >= maxColumnCount)
                {
                    startColumnIndex = -1;
                    startRowIndex++;
                    cfs = isSupport.GetConditionalFormats(ref startRowIndex, ref startColumnIndex, true);
                    continue;
                }

                // For legacy output, the formats on the cell's row and column count against the
                // three-format limit, so cell formats only fill the remaining slots. For example,
                // two row formats plus one column format leave no slot, and the cell is skipped
                // without a warning. Two row formats and no column formats leave one slot, so a
                // cell with three formats keeps one and warns.
                int cfCount = 0;
                rowCfs = isSupport.GetRowConditionalFormats(ref startRowIndex, false);
                if (rowCfs != null)
                {
                    cfCount = rowCfs.Length;
                }

                if (isXlsx || cfCount < 3)
                {
                    columnCfs = isSupport.GetColumnConditionalFormats(ref startColumnIndex, false);
                    if (columnCfs != null)
                    {
                        cfCount += columnCfs.Length;
                    }
                }

                if (isXlsx || cfCount < 3)
                {
                    cellCfsNew = new ConditionalFormat[isXlsx ? cfs.Length : Math.Min(3 - cfCount, cfs.Length)];
                    if (cfs.Length + cfCount > 3 && !isXlsx)
                    {
                        this.AddExportWarningMessage(sheetNumber, startRowIndex, startColumnIndex, "errConditionalFormatOverflow", ExcelWarningCode.None);
                    }
                    Array.Copy(cfs, 0, cellCfsNew, 0, cellCfsNew.Length);
                    try
                    {
                        if (isXlsx)
                        {
                            AddConditionalFormatsExcel12(sheet, model, cellCfsNew, sheetNumber, startRowIndex, startColumnIndex, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                        }
                        else
                        {
                            AddConditionalFormatsLegacy(sheet, model, cellCfsNew, sheetNumber, startRowIndex, startColumnIndex, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                        }
                    }
                    catch
                    {
                        // ignore.
                        cfs = isSupport.GetConditionalFormats(ref startRowIndex, ref startColumnIndex, true);
                        // The search was already advanced inside the catch block, so continue
                        // skips both the bounds and the advance at the end of the loop; a failed
                        // cell adds no bounds.
                        continue;
                    }
                    // Cell bounds are added only after a successful conversion, and a single cell
                    // gives equal start and end. For example, cell (4, 2) with a one-row column
                    // header and a one-column row header gives rows 5,5 and columns 3,3.
                    rowList.Add(startRowIndex + rowOffset);
                    rowList.Add(startRowIndex + rowOffset);
                    colList.Add(startColumnIndex + columnOffset);
                    colList.Add(startColumnIndex + columnOffset);
                }
                cfs = isSupport.GetConditionalFormats(ref startRowIndex, ref startColumnIndex, true);
            }
            #endregion

            #region Get ConntinerCF
            // GetConditionalFormats(-1, -1) gives the sheet-wide formats. They are exported as one
            // block from the first exported row and column to both sheet edges, and legacy output
            // keeps the first three and warns when there are more.
            cfs = isSupport.GetConditionalFormats(-1, -1);
            if (cfs != null && cfs.Length > 0)
            {
                if (isXlsx)
                {
                    AddConditionalFormatsExcel12(sheet, model, cfs, sheetNumber, -1, -1, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                }
                else
                {
                    int num = 0;
                    if (cfs.Length > 3)
                    {
                        num = 3;
                        this.AddExportWarningMessage(sheetNumber, -1, -1, "errConditionalFormatOverflow", ExcelWarningCode.None);
                    }
                    else
                    {
                        num = cfs.Length;
                    }

                    ConditionalFormat[] cfs1 = new ConditionalFormat[num];
                    Array.Copy(cfs, 0, cfs1, 0, num);

                    AddConditionalFormatsLegacy(sheet, model, cfs1, sheetNumber, -1, -1, columnHeaderRowCountList, rowHeaderColumnCountList, dataModelList, typeList, expr1List, expr2List, priorityList);
                }

                rowList.Add(rowOffset);
                rowList.Add(-1);
                colList.Add(columnOffset);
                colList.Add(-1);
            }
            #endregion

            #endregion
        }
        #endregion

        // Every output is replaced, even with empty arrays when nothing was found, and the method
        // always reports true.
        rows = rowList.ToArray();
        cols = colList.ToArray();
        types = (ArrayList[])(typeList.ToArray(typeof(ArrayList)));
        expr1s = (ArrayList[])(expr1List.ToArray(typeof(ArrayList)));
        expr2s = (ArrayList[])(expr2List.ToArray(typeof(ArrayList)));
        priorities = (ArrayList[])(priorityList.ToArray(typeof(ArrayList)));
        return true;
    }

    #endregion

    #region Misc
    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: how many row can be calced, difference...)
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="calcCount">Max times to calc.(when iteration = true)</param>
    public bool ExcelGetCalcCount(short sheetNumber, ref short calcCount)
    {
        // MaximumIterations is clamped to 32767, the largest short, before the narrowing cast. For
        // example, 40000 becomes 32767 while 100 stays 100.
        if (this.spreadControl.Sheets[sheetNumber].MaximumIterations > 32767)
        {
            calcCount = 32767;
        }
        else
        {
            calcCount = (short)this.spreadControl.Sheets[sheetNumber].MaximumIterations;
        }
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: how many row can be calced, difference...)
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="delta">Maximum non-negative difference between two calculation iterations</param>
    public bool ExcelGetDelta(short sheetNumber, ref double delta)
    {

        // The sheet's MaximumChange is handed back unchanged.
        delta = spreadControl.Sheets[sheetNumber].MaximumChange;
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: default row height, is calc...)
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="rowHeight">row height</param>
    public bool ExcelGetDefaultRowHeight(short sheetNumber, ref short rowHeight)
    {
        // Reads the row axis size at index -1 as the default height and casts it to short, then
        // multiplies by 1440 and divides by RowEmuFactor. Convert.ToInt16 rounds the result and
        // throws if it falls outside the short range.
        rowHeight = (short)spreadControl.Sheets[sheetNumber].RowAxisModel.GetSize(-1);
        double size = Convert.ToDouble(rowHeight, System.Globalization.CultureInfo.InvariantCulture);
        size = (size * 1440) / RowEmuFactor;
        rowHeight = Convert.ToInt16(size, System.Globalization.CultureInfo.InvariantCulture);
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: default column width, default row height...)
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="columnWidth">Column width</param>
    public bool ExcelGetDefColWidth(short sheetNumber, ref short columnWidth)
    {
        // The default column width from GetSize(-1) is divided by 8 and rounded up. For example,
        // 64 gives 8 and 70 gives 9.
        short defaultColumnWidth = (short)spreadControl.Sheets[sheetNumber].ColumnAxisModel.GetSize(-1);
        columnWidth = (short)(defaultColumnWidth / 8);
        if ((defaultColumnWidth % 8) > 0)
        {
            columnWidth = (short)(columnWidth + 1);
        }
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: how many rows and columns in exported sheet... )
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="column">Number of columns in the worksheet changed when exporting.</param>
    /// <param name="row">Number of rows in the worksheet changed when exporting.</param>
    public bool ExcelGetDimensions(short sheetNumber, ref int column, ref int row)
    {
        // The counts include header rows and columns when those flags are set, matching the
        // offsets used by the conditional format export.
        SheetView sheetView = spreadControl.Sheets[sheetNumber];
        column = sheetView.Columns.Count;
        row = sheetView.Rows.Count;
        if (this.HasColumnHeader)
        {
            row = row + sheetView.ColumnHeader.RowCount;
        }
        if (this.HasRowHeader)
        {
            column = column + sheetView.RowHeader.ColumnCount;
        }
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: is show Grid Lines...)
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="showDependent">Not set by this method.</param>
    /// <param name="showPrecedent">Not set by this method.</param>
    /// <param name="showHGridLine">is Show Grid Lines</param>
    /// <param name="showHeader">is Show Row and Column Headers</param>
    /// <param name="rightToLeftOrientation">Display orientation, true = right to left, false = left to right</param>
    public bool ExcelGetDisplayElements(short sheetNumber, ref bool showDependent, ref bool showPrecedent, ref bool showHGridLine, ref bool showHeader, ref bool rightToLeftOrientation)
    {
        // Grid lines count as shown only when both the horizontal and vertical lines have a type
        // other than None and a non-empty color. showDependent and showPrecedent are left as
        // passed in.
        if (((spreadControl.Sheets[sheetNumber].HorizontalGridLine.Type == GridLineType.None) || (spreadControl.Sheets[sheetNumber].VerticalGridLine.Type == GridLineType.None)) || ((spreadControl.Sheets[sheetNumber].HorizontalGridLine.Color.IsEmpty) || (spreadControl.Sheets[sheetNumber].VerticalGridLine.Color.IsEmpty)))
        {
            showHGridLine = false;
        }
        else
        {
            showHGridLine = true;
        }
        // Headers count as shown if either the row header or the column header is visible.
        // Right-to-left follows the control, not the sheet.
        showHeader = (spreadControl.Sheets[sheetNumber].RowHeaderVisible || spreadControl.Sheets[sheetNumber].ColumnHeaderVisible) ? true : false;
        rightToLeftOrientation = spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
        return true;
    }

    /// <summary>
    /// Places the stored extern names ahead of anything already in the caller's list; a null or
    /// empty store leaves that list untouched.
    /// </summary>
    public bool ExcelGetExternNames(ArrayList externNames)
    {
        if ((this.externNames != null) && (this.externNames.Count > 0))
        {
            externNames.InsertRange(0, this.externNames);
        }
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: export font)
    /// </summary>
    /// <param name="exportFont">true, if export font will be export; otherwise,it is false.</param>
    public bool ExcelGetFontInfo(ref bool exportFont)
    {
        // Always reports that fonts are not exported.
        exportFont = false;
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(no useful.)
    /// </summary>
    /// <param name="formats"></param>
    public bool ExcelGetFormats(ArrayList formats)
    {
        // Adds nothing to formats and always returns true.
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: is freezen pane... )
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="row1">Last row of horizontal split position.</param>
    /// <param name="column1">Last column of vertical split position.</param>
    /// <param name="row2">First row of horizontal split position.</param>
    /// <param name="column2">First column of vertical split position.</param>
    public bool ExcelGetFrozen(short sheetNumber, ref int row1, ref int column1, ref int row2, ref int column2)
    {
        // Unlike the other getters here, this one maps sheetNumber through MapSheetIndex before
        // looking up the sheet.
        SheetView sheetView = this.spreadControl.Sheets[this.MapSheetIndex(sheetNumber)];
        bool isCheckRowHeader = this.HasColumnHeader;
        bool isCheckColumnHeader = this.HasRowHeader;
        // Leading frozen counts include the header rows or columns when those flags are set, while
        // trailing frozen counts are passed through without that offset. For example, two frozen
        // rows with a one-row column header give row1 = 3.
        row1 = sheetView.FrozenRowCount + (isCheckRowHeader ? sheetView.ColumnHeader.RowCount : 0);
        column1 = sheetView.FrozenColumnCount + (isCheckColumnHeader ? sheetView.RowHeader.ColumnCount : 0);
        row2 = sheetView.FrozenTrailingRowCount;
        column2 = sheetView.FrozenTrailingColumnCount;
        return true;
    }

    /// <summary>
    /// Get the custom functions defined in RalraNo.
    /// </summary>
    /// <param name="arrayList">A list contains custom functions</param>
    /// <returns>Always true.</returns>
    public bool GetCustomFunctions(ArrayList arrayList)
    {
        // Functions are gathered from every sheet in order and appended as enumerated, so a
        // function registered on several sheets appears once per sheet.
        int count = this.spreadControl.Sheets.Count;
        for (int i = 0; i < count; i++)
        {
            SheetView sheetView = this.spreadControl.Sheets[i];
            IEnumerator customFunctionEnumerator = sheetView.GetCustomFunctionEnumerator();
            while (customFunctionEnumerator.MoveNext())
            {
                arrayList.Add(customFunctionEnumerator.Current);
            }
        }
        return true;
    }


    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: allow calcalation...)
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="allowCalc">Indicate whether excel automatically uses iterative mode for circular references.</param>
    public bool ExcelGetIteration(short sheetNumber, ref short allowCalc)
    {
        // Iteration on maps to 1 and off maps to 0.
        allowCalc = spreadControl.Sheets[sheetNumber].Iteration ? (short)1 : (short)0;
        return true;
    }

    /// <summary>
    /// Get the default sheet format info stored in xl.(such as: maximum counts of iteration times.)
    /// </summary>
    /// <param name="sheetNumber">Exported sheet.</param>
    /// <param name="maxIter"> maximum counts of iteration times.</param>
    public bool GetMaxIterations(short sheetNumber, ref int maxIter)
    {
        // Unlike ExcelGetCalcCount, this returns the full int value without clamping.
        maxIter = spreadControl.Sheets[sheetNumber].MaximumIterations;
        return true;
    }
    #endregion

    #region Other method
    /// <summary>
    /// Returns null when either argument is null or when the range starts at or past the model's
    /// row or column count. Otherwise it trims the range so that it ends inside the model.
    /// </summary>
    private CellRange ClipRangeToModel(ISheetDataModel nodeDataModel, CellRange nodeRange)
    {
        if (nodeDataModel == null || nodeRange == null)
        {
            return null;
        }

        if (nodeRange.Row >= nodeDataModel.RowCount || nodeRange.Column >= nodeDataModel.ColumnCount)
        {
            return null;
        }

        CellRange exportableRange = null;
        // Trimming is applied to the object from Clone2 rather than to nodeRange. For example, a
        // 10-row model and a range from row 8 with 5 rows give a row count of 2. A range that
        // already fits is returned as the same instance.
        if (nodeRange.Row + nodeRange.RowCount - 1 >= nodeDataModel.RowCount)
        {
            exportableRange = nodeRange.Clone2();
            exportableRange.RowCount = nodeDataModel.RowCount - exportableRange.Row;
        }
        if (nodeRange.Column + nodeRange.ColumnCount - 1 >= nodeDataModel.ColumnCount)
        {
            if (exportableRange == null)
            {
                exportableRange = nodeRange.Clone2();
            }
            exportableRange.ColumnCount = nodeDataModel.ColumnCount - exportableRange.Column;
        }

        return (exportableRange == null ? nodeRange : exportableRange);
    }

    internal bool HasBasicOpenFlag()
    {
        // True when the RowHeaders bit is set in openFlags.
        return (this.openFlags & ExcelOpenFlags.RowHeaders) == ExcelOpenFlags.RowHeaders;
    }

    internal bool HasFullOpenFlags()
    {
        // Requires every bit of RowAndColumnHeaders in openFlags, not just one of them.
        return (this.openFlags & ExcelOpenFlags.RowAndColumnHeaders) == ExcelOpenFlags.RowAndColumnHeaders;
    }

    internal bool ExportFormulas
    {
        // True when the NoFormulas bit of saveFlags is set.
        get { return (this.saveFlags & ExcelSaveFlags.NoFormulas) == ExcelSaveFlags.NoFormulas; }
    }

    internal bool IsOptimized
    {
        // True when the UseOOXMLFormat bit of saveFlags is set.
        get { return (this.saveFlags & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat; }
    }

    internal bool IsOptimized2
    {
        // True when the DataOnly bit is set; GetRowStyleInfo then skips every style lookup.
        get { return (this.saveFlags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly; }
    }

    internal bool ExportAllStyles
    {
        // Needs both SaveAsViewed and UseOOXMLFormat set; either one alone gives false.
        get { return (this.saveFlags & (ExcelSaveFlags.SaveAsViewed | ExcelSaveFlags.UseOOXMLFormat)) == (ExcelSaveFlags.SaveAsViewed | ExcelSaveFlags.UseOOXMLFormat); }
    }

    internal bool ExportValues
    {
        // True when SaveAlternatingRowStyles is set; GetRowStyleInfo then falls back to
        // alternating-row styles.
        get { return (this.saveFlags & ExcelSaveFlags.SaveAlternatingRowStyles) == ExcelSaveFlags.SaveAlternatingRowStyles; }
    }

    internal bool HasColumnHeader
    {
        // Delegates to HasSaveFlag4, and all the column-header row offsets in this class read this
        // property.
        get { return this.HasSaveFlag4(); }
    }

    internal bool HasRowHeader
    {
        get { return this.HasSaveFlag2(); }
    }

    internal void GetBackgroundStyle(SheetView sheet, out int styleIndex, out StyleInfo style)
    {
        // Starts from the sheet-level composite style. With no tiled background image, a Window or
        // Transparent back color is cleared to Empty before the index is taken, and GetStyleIndex
        // is told whether a background image exists.
        style = sheet.StyleModel.GetCompositeInfo(-1, -1, -1, null);
        System.Drawing.Image background = sheet.GetTiledBackgroundImage(((this.saveFlags & ExcelSaveFlags.FillBackgroundImage) == ExcelSaveFlags.FillBackgroundImage));
        if (background == null)
        {
            if (style.BackColor.Equals(System.Drawing.SystemColors.Window)
               || style.BackColor.Equals(System.Drawing.Color.Transparent))
            {
                style.BackColor = System.Drawing.Color.Empty;
            }
        }
        styleIndex = GetStyleIndex(style, (background != null));
    }

    internal void GetRowStyleInfo(SheetExportInfo info, int row, bool isHeader, out bool hasDataSource, out bool hasStyle, out bool isHyperLink, out int styleIndex, out StyleInfo style)
    {
        SheetView sheet = info.View;
        // extend follows HasRowHeader, flag2 follows IsOptimized2 (DataOnly), flag3 follows
        // ExportAllStyles and flag4 follows ExportValues (SaveAlternatingRowStyles).
        bool extend = HasRowHeader;
        bool flag2 = IsOptimized2;
        bool flag3 = ExportAllStyles;
        bool flag4 = ExportValues;

        // The style model from GetStyleModel(false, ...) supplies the row's style. The one from
        // GetStyleModel(true, ...) only tells whether it also holds a direct or alternating style
        // for the row.
        ISheetDataModel dataModel = info.GetDataModel(false, isHeader);
        ISheetStyleModel styleModel = info.GetStyleModel(false, isHeader);
        ISheetStyleModel styleModel2 = info.GetStyleModel(true, isHeader);
        hasDataSource = false;
        hasStyle = false;
        isHyperLink = false;
        bool flag7 = false;
        bool flag10 = false;
        style = null;
        // num selects the alternating-row slot; with ExportAllStyles on a data row it is the view
        // row rather than the model row. For example, num 5 with AltRowCount 2 picks slot 1.
        int num = ((flag3 && !isHeader) ? sheet.GetViewRowFromModelRow(row) : row);
        // With DataOnly set, no style is looked up in this block or the composite block below, so
        // styleIndex ends as -1.
        if (!flag2)
        {
            if (row < dataModel.RowCount)
            {
                style = styleModel.GetDirectInfo(row, -1, null);
            }
            // flag7 records that the row has its own direct style, or an alternating one when
            // alternating styles are exported; a row beyond the data model's row count can only
            // get the alternating one.
            if (style != null)
            {
                style = new StyleInfo(style);
                flag7 = true;
            }
            else if (flag4 && ((style = styleModel.GetDirectAltRowInfo(num % styleModel.AltRowCount, null)) != null))
            {
                flag7 = true;
            }
            // flag10 records the same for the second style model, and it only feeds hasStyle.
            StyleInfo info2 = styleModel2.GetDirectInfo(row, -1, null);
            if (info2 != null)
            {
                flag10 = true;
            }
            else if (flag4 && ((info2 = styleModel2.GetDirectAltRowInfo(num % styleModel2.AltRowCount, null)) != null))
            {
                flag10 = true;
            }
        }
        // For a header row that shows the auto text (AutoTextIndex -1 or this row), hasDataSource
        // is set when the sheet's data model, or the target of a GroupDataModel, has a data
        // source.
        if (isHeader && ((sheet.ColumnHeader.AutoTextIndex == -1) || (sheet.ColumnHeader.AutoTextIndex == row)))
        {
            FarPoint.Win.Spread.Model.IDataSourceSupport support = sheet.DataModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
            if ((support != null) && (support.DataSource != null))
            {
                hasDataSource = true;
            }
            if (sheet.DataModel is FarPoint.Win.Spread.Model.GroupDataModel)
            {
                FarPoint.Win.Spread.Model.GroupDataModel model2 = (FarPoint.Win.Spread.Model.GroupDataModel)sheet.DataModel;
                FarPoint.Win.Spread.Model.IDataSourceSupport support2 = model2.TargetModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
                if ((support2 != null) && (support2.DataSource != null))
                {
                    hasDataSource = true;
                }
            }
        }
        // Headers and rows with their own style then get the full composite style, using the
        // alternating-row slot when alternating styles are exported. Rows past the data model use
        // the sheet-level composite instead.
        if (!flag2 && (isHeader || flag7))
        {
            if (flag4)
            {
                if (row < dataModel.RowCount)
                {
                    style = styleModel.GetCompositeInfo(row, -1, num % styleModel.AltRowCount, null);
                }
                else
                {
                    style = styleModel.GetCompositeInfo(-1, -1, num % styleModel.AltRowCount, null);
                }
            }
            else
            {
                style = styleModel.GetCompositeInfo(row, -1, -1, null);
            }
            flag7 = true;
        }
        // A hyperlink cell type on the resulting row style sets isHyperLink.
        if ((style != null) && (style.CellType is HyperLinkCellType))
        {
            isHyperLink = true;
        }
        // hasStyle is set only when the row header is exported: always for header rows, and for
        // data rows when either style model had a style for them.
        if (extend)
        {
            if (isHeader)
            {
                hasStyle = true;
            }
            else
            {
                hasStyle = flag10 || ((!isHeader && flag7));
            }
        }
        // A style is indexed with a flag telling whether the sheet has a tiled background image;
        // without a style the index is -1.
        if (style != null)
        {
            styleIndex = this.GetStyleIndex(style, (sheet.GetTiledBackgroundImage(true) != null));
        }
        else
        {
            styleIndex = -1;
        }
    }
    #endregion

}
