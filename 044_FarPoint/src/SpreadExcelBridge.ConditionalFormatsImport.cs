/*
 * Prepares sheet data for Excel export in two parts. GetAxisEntryInfo decides whether a row or
 * column (or a header row or column) needs its own entry, and if so reports its size, hidden
 * state, outline level and collapse flags. The two AddConditionalFormats methods turn a cell's
 * ConditionalFormat array into four parallel lists: styles, first formulas, second formulas and
 * operator codes. Each appends those lists to the caller's lists as one entry: the Excel12 variant
 * writes formula text through Parser.Unparse and byte operator codes, while the legacy variant
 * writes FormulaParser2 output and integer codes. ResolveExternalReferences, used for IsTrue
 * conditions, turns references back into the view's own data model into local cell and range
 * references.
 */
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread.Model;
using FarPoint.Win;
using Data = FarPoint.Excel.EntityClassLibrary.DrawingML.Data;
using Drawing = System.Drawing;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.XLS8;


internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Returns true when the entry at model index pis must be written out explicitly, and fills the
    /// out values in that case. When it returns false, the out values keep the defaults set below.
    /// rowHeader selects the header axes (column header rows or row header columns) instead of the
    /// sheet's own axes. The size is in axis units for columns and rescaled for rows.
    /// </summary>
    internal bool GetAxisEntryInfo(SheetExportInfo exportInfo, int pis, bool row, bool rowHeader, int overriddenStyleIndex, out int size, out bool hidden, out byte groupLevel, out bool readingForHiddenColumnFromXlsx, out bool collapsed)
    {
        bool result = false;
        // Every out value gets a neutral default first, so each early path that leaves result
        // false still returns size -1, not hidden, level 0 and not collapsed.
        size = -1;
        hidden = false;
        groupLevel = 0;
        collapsed = false;
        readingForHiddenColumnFromXlsx = false;
        ISheetAxisModel sheetAxisModel = null;
        SheetView sheetView2 = exportInfo.View;
        StyleInfo styleInfo = null;
        int num = -1;
        bool flag = true;
        // flag is true for rows and is HasSpans for columns. A false flag forces an entry further
        // down even when nothing else sets one.
        if (row)
        {
            sheetAxisModel = sheetView2.RowAxisModel;
        }
        else
        {
            sheetAxisModel = sheetView2.ColumnAxisModel;
            flag = exportInfo.HasSpans;
        }
        num = exportInfo.StyleIndex;
        bool flag2 = false;
        // A style index above -1 counts as an override on its own, so any entry with an overridden
        // style is written out.
        if (overriddenStyleIndex > -1)
        {
            flag2 = true;
            styleInfo = this.StyleInfos[overriddenStyleIndex];
        }
        if (rowHeader)
        {
            // For rows this reads the rows of the column header, and for columns the columns of
            // the row header. Both are indexed by pis.
            ISheetAxisModel sheetAxisModel2 = (!row) ? sheetView2.RowHeaderColumnAxisModel : sheetView2.ColumnHeaderRowAxisModel;
            RalraNo ralraNo = sheetView2.GetFirstOwner();
            // The skin default applies only when the view has an owning RalraNo. Otherwise -1 is
            // passed as the fallback size.
            int num2 = (ralraNo != null) ? ((!row) ? ralraNo.ActiveSkin.DefaultRowHeaderColumnWidth : ralraNo.ActiveSkin.DefaultColumnHeaderRowHeight) : -1;
            // A hidden header area makes every header entry count as hidden, whatever its own
            // Visible setting.
            bool flag3;
            if (row)
            {
                flag3 = sheetView2.ColumnHeaderVisible;
            }
            else
            {
                flag3 = sheetView2.RowHeaderVisible;
            }
            // A header entry is written when columns have no spans, a style is overridden, Visible
            // or Size is set explicitly on the entry, or the whole header area is hidden.
            // Otherwise result stays false and the defaults are returned.
            if (!flag || flag2 || sheetAxisModel2.IsPropertySet(pis, SheetAxisProperty.Visible) || !flag3 || sheetAxisModel2.IsPropertySet(pis, SheetAxisProperty.Size))
            {
                result = true;
                if (!flag2 && !flag)
                {
                    overriddenStyleIndex = num;
                }
                // Rows use GetSizeOrFallback and columns use GetSizeOrDefault, and both pass the
                // skin value num2 (or -1) as the fallback.
                size = ((!row) ? sheetView2.GetSizeOrDefault(sheetAxisModel2, pis, num2) : sheetView2.GetSizeOrFallback(sheetAxisModel2, pis, num2));
                if (!sheetAxisModel2.GetVisible(pis) || !flag3)
                {
                    // A hidden entry with size 0 takes the axis-wide size (index -1) instead, so
                    // the entry keeps a usable size after it is shown again.
                    if (size == 0)
                    {
                        size = ((!row) ? sheetView2.GetSizeOrDefault(sheetAxisModel2, -1, num2) : sheetView2.GetSizeOrFallback(sheetAxisModel2, -1, num2));
                    }
                    hidden = true;
                }
                else
                {
                    hidden = false;
                }
                // Only row heights are rescaled: size times 1440, divided by RowEmuFactor. Column
                // widths are returned unchanged.
                if (row)
                {
                    if (size >= 0)
                    {
                        double num3 = Convert.ToDouble(size, CultureInfo.InvariantCulture);
                        num3 = num3 * 1440.0 / SpreadExcelBridge.RowEmuFactor;
                        // Convert.ToUInt16 rounds to the nearest integer and throws
                        // OverflowException when the scaled value exceeds 65535.
                        size = Convert.ToUInt16(num3, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // A negative size is reported as -1 and is not rescaled.
                        size = -1;
                        readingForHiddenColumnFromXlsx = false;
                    }
                }
            }
        }
        else
        {
            // flag4 is the entry's visibility. The saveFlags bits choose where it comes from. Bit
            // 8 for rows maps the model row to a view row first. The 136 test needs both bit 8 and
            // bit 128.
            bool flag4 = true;
            if (row && ((int)this.saveFlags & 8) == 8)
            {
                int viewRowFromModelRow = sheetView2.GetViewRowFromModelRow(pis);
                // With bits 8 and 128 both set, the view decides row visibility. With only bit 8,
                // the row must be visible in the axis model and must not be hidden by a filter.
                if (((int)this.saveFlags & 136) == 136)
                {
                    flag4 = sheetView2.GetRowVisible(viewRowFromModelRow);
                }
                else
                {
                    flag4 = (sheetAxisModel.GetVisible(pis) && !sheetView2.IsRowHiddenByFilter(viewRowFromModelRow));
                }
            }
            else if (((int)this.saveFlags & 136) == 136)
            {
                // Rows that reach this test have bit 8 clear. The mask 136 includes bit 8, so in
                // practice this test only applies to columns, which read visibility from the view
                // column.
                if (row)
                {
                    int viewRowFromModelRow2 = sheetView2.GetViewRowFromModelRow(pis);
                    flag4 = sheetView2.GetRowVisible(viewRowFromModelRow2);
                }
                else
                {
                    int viewColumnFromModelColumn = sheetView2.GetViewColumnFromModelColumn(pis);
                    flag4 = sheetView2.GetColumnVisible(viewColumnFromModelColumn);
                }
            }
            else if (row)
            {
                // With none of these flags set, a row also counts as hidden when its range group
                // is collapsed at pis. Columns use only the axis Visible setting.
                flag4 = (sheetAxisModel.GetVisible(pis) && !sheetView2.RangeGroupModel.IsCollapsed(pis, true));
            }
            else
            {
                flag4 = sheetAxisModel.GetVisible(pis);
            }
            // The outline level b goes into groupLevel, and any nonzero level on its own forces an
            // entry.
            byte b = sheetView2.RangeGroupModel.GetOutLineLevel(row, pis);
            bool flag5 = false;
            // This looks for a group one level deeper than b at index pis - 1. If that group is
            // not collapsed, its last nested group replaces it unless that nested group is
            // expanded.
            RangeGroupInfo rangeGroupInfo = sheetView2.RangeGroupModel.FindGroup(b + 1, pis - 1, row);
            if (rangeGroupInfo != null && GroupState.Collapsed != rangeGroupInfo.State)
            {
                RangeGroupInfo lastNestedGroup = rangeGroupInfo.GetLastNestedGroup();
                if (lastNestedGroup.State != GroupState.Expanded)
                {
                    rangeGroupInfo = lastNestedGroup;
                }
            }
            if (rangeGroupInfo != null)
            {
                // collapsed is set when the chosen group is Collapsed or PartCollapsed. For
                // example, a level-2 group at pis - 1 that is PartCollapsed marks a level-1 entry
                // as collapsed.
                flag5 = (rangeGroupInfo.State == GroupState.Collapsed || rangeGroupInfo.State == GroupState.PartCollapsed);
            }
            // flag6 becomes readingForHiddenColumnFromXlsx. For rows it is set by invisibility or
            // zero height. For columns it is set only by zero width from GetColumnWidth.
            bool flag6 = row ? (!flag4 || sheetView2.RowAxisModel.GetSize(pis) == 0) : (sheetView2.GetColumnWidth(pis) == 0);
            // Bit 4096 clears the zero-height or hidden marker for rows. The ancestor walk below
            // can still set it again.
            if (row && ((int)this.saveFlags & 4096) == 4096)
            {
                flag6 = false;
            }
            // For a visible grouped row, this walks from the group at level b up through Parent.
            // Any ancestor in the Collapsed state marks the row. The walk needs IRangeGroupModel3,
            // and other group models skip it.
            if (row && b > 0 && flag4)
            {
                RangeGroupInfo rangeGroupInfo2 = null;
                if (sheetView2.RangeGroupModel is IRangeGroupModel3)
                {
                    rangeGroupInfo2 = ((IRangeGroupModel3)sheetView2.RangeGroupModel).FindGroupByIndex(b, pis, row);
                    while (rangeGroupInfo2 != null)
                    {
                        if (GroupState.Collapsed == rangeGroupInfo2.State)
                        {
                            flag6 = true;
                            break;
                        }
                        rangeGroupInfo2 = rangeGroupInfo2.Parent;
                    }
                }
            }
            // Example: a visible row at level 0, with no nearby group, no override, nonzero height
            // and no explicit Size, fails every test here. It then depends only on bit 4096 and on
            // flag.
            if ((flag2 || b != 0) || flag5 || flag6 || !flag4 || sheetAxisModel.IsPropertySet(pis, SheetAxisProperty.Size))
            {
                result = true;
            }
            // With bit 4096, a row that needs nothing else is still written out when HasRowContent
            // reports content. That call is told whether bits 8 and 128 are both set.
            if (!result && row && ((int)this.saveFlags & 4096) == 4096)
            {
                result = sheetView2.HasRowContent(pis, ((int)this.saveFlags & 136) == 136);
            }
            // Columns exported without spans are always written out.
            if (!flag)
            {
                result = true;
            }
            if (result)
            {
                if (!flag2 && !flag)
                {
                    overriddenStyleIndex = num;
                }
                // Under bit 4096 a row's size comes from BuildPreferredRowHeightOptions, cast to
                // int. In every other case it is the axis size.
                if (((int)this.saveFlags & 4096) == 4096 && row)
                {
                    size = (int)sheetView2.BuildPreferredRowHeightOptions(pis, false, false, false, false, true);
                }
                else
                {
                    size = sheetAxisModel.GetSize(pis);
                }
                if (!flag4)
                {
                    // As in the header path, a hidden entry with size 0 takes the axis default
                    // from index -1 and is marked hidden.
                    if (size == 0)
                    {
                        size = sheetAxisModel.GetSize(-1);
                    }
                    hidden = true;
                }
                else
                {
                    hidden = false;
                }
                // The row rescale here uses Convert.ToInt32, which rounds halves to even. Example:
                // 12.5 becomes 12 and 13.5 becomes 14.
                if (row)
                {
                    double num4 = Convert.ToDouble(size, CultureInfo.InvariantCulture);
                    num4 = num4 * 1440.0 / SpreadExcelBridge.RowEmuFactor;
                    size = Convert.ToInt32(num4, CultureInfo.InvariantCulture);
                }
                // groupLevel, collapsed and the zero-size marker are copied out only when an entry
                // is written. Otherwise they keep their defaults.
                groupLevel = b;
                collapsed = flag5;
                readingForHiddenColumnFromXlsx = flag6;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the Excel12 form of one cell's conditional formats: formula text, Xf values and byte
    /// operator codes. A null or empty array adds nothing to the caller's lists. result is never
    /// changed from true.
    /// </summary>
    private bool AddConditionalFormatsExcel12(SheetView sheetView, DefaultSheetDataModel dataModel, ConditionalFormat[] arrConditionalFormats, short iSheet, int rowIndex, int colIndex, ArrayList firstColumns_, ArrayList firstRows_, ArrayList firstArrays_, ArrayList cfStyles_, ArrayList cfFormulas_, ArrayList cfAddresses_, ArrayList cfOperators_)
    {
        bool result = true;
        ArrayList arrayList = new ArrayList();
        ArrayList arrayList2 = new ArrayList();
        ArrayList arrayList3 = new ArrayList();
        ArrayList arrayList4 = new ArrayList();
        Parser parser = new Parser();
        // A single Parser turns every condition of this call into text. Its header settings come
        // from the two save-flag checks below.
        parser.IsExcel12 = true;
        parser.Flagged = true;
        if (HasSaveFlag4() || HasSaveFlag2())
        {
            parser.ContainCustomRowOrColumnHeaders = true;
        }
        if (HasSaveFlag4())
        {
            // firstColumns_ and firstRows_ are indexed by sheet, so they need an int entry at
            // index iSheet whenever the matching flag is set.
            parser.ColumnHeaderRowCount = (int)firstColumns_[(int)iSheet];
        }
        if (HasSaveFlag2())
        {
            parser.RowHeaderColumnCount = (int)firstRows_[(int)iSheet];
        }
        if (arrConditionalFormats != null && arrConditionalFormats.Length != 0)
        {
            foreach (ConditionalFormat conFmt in arrConditionalFormats)
            {
                FormulaParser2 formulaParser = new FormulaParser2((int)iSheet, rowIndex, colIndex, firstColumns_, firstRows_, firstArrays_);
                string item;
                Expression expression;
                formulaParser.ExternalSheets = this.customNameList;
                formulaParser.ShortValues = this.nameSheetIndexes;
                formulaParser.IsSharedFormula = this.compatibilityMode;
                if (conFmt.FirstConditionExpression != null)
                {
                    expression = conFmt.FirstConditionExpression;
                    // IsFalse becomes NOT(condition), so the rule still fires when the stored
                    // expression evaluates to true.
                    if (conFmt.ComparisonOperator == ComparisonOperator.IsFalse)
                    {
                        expression = new FunctionExpression(new NotFunctionInfo(), new Expression[]
                        {conFmt.FirstConditionExpression});
                    }
                    else if (conFmt.ComparisonOperator == ComparisonOperator.IsEmpty)
                    {
                        // IsEmpty ignores the stored expression's content and tests ISBLANK on the
                        // cell at rowIndex, colIndex.
                        expression = new FunctionExpression(new IsBlankFunctionInfo(), new Expression[]
                        {new CellExpression(rowIndex, colIndex)});
                    }
                    else if (conFmt.ComparisonOperator == ComparisonOperator.IsTrue)
                    {
                        // For IsTrue, references to this view's own data model become local
                        // references. With false passed in, references to other models are left as
                        // they are.
                        expression = SpreadExcelBridge.ResolveExternalReferences(sheetView, expression, false);
                    }
                    // Negative row or column indices are clamped to 0 as the base for unparsing
                    // relative references.
                    item = parser.Unparse(expression, (rowIndex >= 0) ? rowIndex : 0, (colIndex >= 0) ? colIndex : 0, false);
                }
                else
                {
                    // A text condition is parsed against the clamped cell position, so relative
                    // references are read from that cell.
                    expression = dataModel.ParseFormula((rowIndex >= 0) ? rowIndex : 0, (colIndex >= 0) ? colIndex : 0, conFmt.FirstCondition);
                    if (conFmt.ComparisonOperator == ComparisonOperator.IsFalse || conFmt.ComparisonOperator == ComparisonOperator.IsTrue)
                    {
                        if (expression == null)
                        {
                            // An empty IsTrue or IsFalse condition becomes the literal TRUE or
                            // FALSE matching the operator.
                            expression = new BooleanExpression(conFmt.ComparisonOperator == ComparisonOperator.IsTrue);
                        }
                        else if (expression != null && conFmt.ComparisonOperator == ComparisonOperator.IsFalse)
                        {
                            expression = new FunctionExpression(new NotFunctionInfo(), new Expression[]
                            {expression});
                        }
                        else if (conFmt.ComparisonOperator == ComparisonOperator.IsTrue && expression != null)
                        {
                            expression = SpreadExcelBridge.ResolveExternalReferences(sheetView, expression, false);
                        }
                    }
                    else if (conFmt.ComparisonOperator == ComparisonOperator.IsEmpty)
                    {
                        // For a whole row or column (a negative index), ISBLANK refers to a
                        // relative cell at the clamped position. Otherwise it uses an
                        // absolute-form cell at the given indices.
                        if (rowIndex < 0 || colIndex < 0)
                        {
                            expression = new FunctionExpression(new IsBlankFunctionInfo(), new Expression[]
                            {new CellExpression((rowIndex >= 0) ? rowIndex : 0, (colIndex >= 0) ? colIndex : 0, true, true)});
                        }
                        else
                        {
                            expression = new FunctionExpression(new IsBlankFunctionInfo(), new Expression[]
                            {new CellExpression(rowIndex, colIndex)});
                        }
                    }
                    if (conFmt.ComparisonOperator == ComparisonOperator.IsEmpty)
                    {
                        // IsEmpty text is unparsed at base 0,0, so the relative cell built above
                        // keeps its offsets from A1.
                        item = parser.Unparse(expression, 0, 0, false);
                    }
                    else
                    {
                        item = parser.Unparse(expression, (rowIndex >= 0) ? rowIndex : 0, (colIndex >= 0) ? colIndex : 0, false);
                    }
                }
                // The four lists stay index-aligned per format: first formula, second formula,
                // style and operator code.
                arrayList2.Add(item);
                if (conFmt.LastConditionExpression != null)
                {
                    // The second condition is used by Between and NotBetween. It is unparsed even
                    // for operators that do not use it, so the lists stay aligned.
                    item = parser.Unparse(conFmt.LastConditionExpression, (rowIndex >= 0) ? rowIndex : 0, (colIndex >= 0) ? colIndex : 0, false);
                }
                else
                {
                    item = parser.Unparse(dataModel.ParseFormula((rowIndex >= 0) ? rowIndex : 0, (colIndex >= 0) ? colIndex : 0, conFmt.LastCondition), (rowIndex >= 0) ? rowIndex : 0, (colIndex >= 0) ? colIndex : 0, false);
                }
                arrayList3.Add(item);
                // Here the format's own Style is converted directly. The legacy path instead
                // composes it over the cell's style.
                arrayList.Add(this.ToExcelXf(conFmt.Style, sheetView.DefaultStyle, false, true, false));
                // Operator codes for this path: LessThan 0, LessThanOrEqualTo 1, EqualTo 2,
                // NotEqualTo 3, GreaterThanOrEqualTo 4, GreaterThan 5, Between 6, NotBetween 7.
                // IsEmpty gets 255.
                switch (conFmt.ComparisonOperator)
                {
                    case ComparisonOperator.Between:
                        arrayList4.Add((byte)6);
                        break;
                    case ComparisonOperator.EqualTo:
                        arrayList4.Add((byte)2);
                        break;
                    case ComparisonOperator.GreaterThan:
                        arrayList4.Add((byte)5);
                        break;
                    case ComparisonOperator.GreaterThanOrEqualTo:
                        arrayList4.Add((byte)4);
                        break;
                    case ComparisonOperator.IsTrue:
                        // An IsTrue or IsFalse condition with no expression and empty text takes
                        // the EqualTo code 2. Any other IsTrue or IsFalse condition takes 255,
                        // like IsEmpty.
                        if (conFmt.FirstConditionExpression == null)
                        {
                            if (conFmt.FirstCondition == null || conFmt.FirstCondition.Length == 0)
                            {
                                arrayList4.Add((byte)2);
                            }
                            else
                            {
                                arrayList4.Add((byte)255);
                            }
                        }
                        else
                        {
                            arrayList4.Add((byte)255);
                        }
                        break;
                    case ComparisonOperator.IsFalse:
                        if (conFmt.FirstConditionExpression == null)
                        {
                            if (conFmt.FirstCondition == null || conFmt.FirstCondition.Length == 0)
                            {
                                arrayList4.Add((byte)2);
                            }
                            else
                            {
                                arrayList4.Add((byte)255);
                            }
                        }
                        else
                        {
                            arrayList4.Add((byte)255);
                        }
                        break;
                    case ComparisonOperator.LessThan:
                        arrayList4.Add((byte)0);
                        break;
                    case ComparisonOperator.LessThanOrEqualTo:
                        arrayList4.Add((byte)1);
                        break;
                    case ComparisonOperator.NotBetween:
                        arrayList4.Add((byte)7);
                        break;
                    case ComparisonOperator.NotEqualTo:
                        arrayList4.Add((byte)3);
                        break;
                    case ComparisonOperator.IsEmpty:
                        arrayList4.Add((byte)255);
                        break;
                    default:
                        break;
                }
            }
            // Each of the caller's lists gets one nested ArrayList for this cell, so entries match
            // across the four lists by position.
            cfStyles_.Add(arrayList);
            cfFormulas_.Add(arrayList2);
            cfAddresses_.Add(arrayList3);
            cfOperators_.Add(arrayList4);
        }
        return result;
    }

    /// <summary>
    /// Rebuilds an expression one level deep and resolves external references to this view's model.
    /// Only the direct operands of a binary operator, or the direct arguments of a function, are
    /// examined. The first ErrorExpression produced by resolution is returned in place of the whole
    /// expression.
    /// </summary>
    internal static FarPoint.CalcEngine.Expression ResolveExternalReferences(SheetView view, FarPoint.CalcEngine.Expression exp, bool useR1C1Reference)
    {
        if (exp is BinaryOperatorExpression)
        {
            BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)exp;
            FarPoint.CalcEngine.Expression expression = binaryOperatorExpression.Arg0;
            FarPoint.CalcEngine.Expression expression2 = binaryOperatorExpression.Arg1;
            // Only operands that are ExternalReferenceExpression are resolved. Other operands are
            // kept as they are, even when they contain references of their own.
            if (binaryOperatorExpression.Arg0 is FarPoint.CalcEngine.ExternalReferenceExpression)
            {
                expression = SpreadExcelBridge.ResolveExternalReference(view, binaryOperatorExpression.Arg0, useR1C1Reference);
                if (expression is FarPoint.CalcEngine.ErrorExpression)
                {
                    return expression;
                }
            }
            if (binaryOperatorExpression.Arg1 is FarPoint.CalcEngine.ExternalReferenceExpression)
            {
                expression2 = SpreadExcelBridge.ResolveExternalReference(view, binaryOperatorExpression.Arg1, useR1C1Reference);
                if (expression2 is FarPoint.CalcEngine.ErrorExpression)
                {
                    return expression2;
                }
            }
            // A new operator node is built even when neither operand changed.
            binaryOperatorExpression = new BinaryOperatorExpression(binaryOperatorExpression.Operator, expression, expression2);
            return binaryOperatorExpression;
        }
        if (exp is FunctionExpression)
        {
            FunctionExpression functionExpression = (FunctionExpression)exp;
            int args = functionExpression.ArgCount;
            List<FarPoint.CalcEngine.Expression> list = new List<FarPoint.CalcEngine.Expression>();
            for (int i = 0; i < args; i++)
            {
                // Function arguments go through the single-reference resolver, which returns
                // non-reference arguments unchanged.
                FarPoint.CalcEngine.Expression expression3 = SpreadExcelBridge.ResolveExternalReference(view, functionExpression.GetArg(i), useR1C1Reference);
                if (expression3 is FarPoint.CalcEngine.ErrorExpression)
                {
                    return expression3;
                }
                list.Add(expression3);
            }
            return new FunctionExpression(functionExpression.Function, list.ToArray());
        }
        else
        {
            // Plain references go to the single resolver, and any other expression, such as a
            // constant, is returned as is.
            if (!(exp is ReferenceExpression))
            {
                return exp;
            }
            return SpreadExcelBridge.ResolveExternalReference(view, exp, useR1C1Reference);
        }
    }

    /// <summary>
    /// Resolves one external reference. When its Source is the view's own DataModel, it becomes a
    /// local CellExpression or RangeExpression with the same position, size and relative flags. A
    /// reference to another source is kept when useR1C1Reference is false and replaced by a
    /// Reference error when it is true.
    /// </summary>
    private static FarPoint.CalcEngine.Expression ResolveExternalReference(SheetView view, FarPoint.CalcEngine.Expression exp, bool useR1C1Reference)
    {
        // A null view or expression is passed through without change.
        if (view == null || exp == null)
        {
            return exp;
        }
        if (exp is ExternalReferenceExpression)
        {
            if (exp is ExternalRangeExpression)
            {
                ExternalRangeExpression externalRangeExpression = (ExternalRangeExpression)exp;
                // The match is by object identity with view.DataModel. Row, column, counts and
                // relative flags are carried over unchanged.
                if (((ExternalReferenceExpression)externalRangeExpression).Source == view.DataModel)
                {
                    return new RangeExpression(((ExternalReferenceExpression)externalRangeExpression).Row, ((ExternalReferenceExpression)externalRangeExpression).Column, ((ExternalReferenceExpression)externalRangeExpression).RowCount, ((ExternalReferenceExpression)externalRangeExpression).ColumnCount, ((ExternalReferenceExpression)externalRangeExpression).RowRelative, ((ExternalReferenceExpression)externalRangeExpression).ColumnRelative);
                }
                // Example: the Excel12 path passes false, so an IsTrue rule that points at another
                // sheet keeps its external reference. The legacy expression path passes true and
                // gets a Reference error instead.
                if (!useR1C1Reference)
                {
                    return exp;
                }
                return new ErrorExpression(CalcError.Reference);
            }
            else
            {
                // External cell references follow the same rule as ranges. Any other external
                // reference type is returned unchanged.
                if (exp is ExternalCellExpression)
                {
                    ExternalCellExpression externalCellExpression = (ExternalCellExpression)exp;
                    if (((ExternalReferenceExpression)externalCellExpression).Source == view.DataModel)
                    {
                        return new CellExpression(((ExternalReferenceExpression)externalCellExpression).Row, ((ExternalReferenceExpression)externalCellExpression).Column, ((ExternalReferenceExpression)externalCellExpression).RowRelative, ((ExternalReferenceExpression)externalCellExpression).ColumnRelative);
                    }
                    if (!useR1C1Reference)
                    {
                        return exp;
                    }
                    return new ErrorExpression(CalcError.Reference);
                }
                else
                {
                    return exp;
                }
            }
        }
        else
        {
            return exp;
        }
    }

    /// <summary>
    /// Builds the legacy form of one cell's conditional formats. Formulas become FormulaParser2
    /// output instead of text, styles are composed from the cell's own style, and operator codes
    /// are boxed ints. A null or empty array adds nothing. result stays true.
    /// </summary>
    private bool AddConditionalFormatsLegacy(SheetView sheetView, DefaultSheetDataModel dataModel, ConditionalFormat[] arrConditionalFormats, short iSheet, int rowIndex, int colIndex, ArrayList firstColumns_, ArrayList firstRows_, ArrayList firstArrays_, ArrayList cfStyles_, ArrayList cfFormulas_, ArrayList cfAddresses_, ArrayList cfOperators_)
    {
        bool result = true;
        ArrayList arrayList = new ArrayList();
        ArrayList arrayList2 = new ArrayList();
        ArrayList arrayList3 = new ArrayList();
        ArrayList arrayList4 = new ArrayList();
        if (arrConditionalFormats != null && arrConditionalFormats.Length != 0)
        {
            foreach (ConditionalFormat conditionalFormat in arrConditionalFormats)
            {
                // A parser is built for each format at the clamped cell position and shares this
                // instance's name and sheet tables.
                FormulaParser2 formulaParser = new FormulaParser2((int)iSheet, (rowIndex < 0) ? 0 : rowIndex, (colIndex < 0) ? 0 : colIndex, firstColumns_, firstRows_, firstArrays_);
                ArrayList arrayList5 = null;
                FarPoint.CalcEngine.Expression expression;
                // The data model's reference style is saved here because the text branches may
                // switch it to R1C1. It is restored only after both conditions are built.
                ReferenceStyle referenceStyle = dataModel.ReferenceStyle;
                formulaParser.ExternalSheets = this.customNameList;
                formulaParser.ShortValues = this.nameSheetIndexes;
                formulaParser.IsSharedFormula = this.compatibilityMode;
                if (conditionalFormat.FirstConditionExpression != null)
                {
                    expression = conditionalFormat.FirstConditionExpression;
                    // A SheetReferenceExpression is resolved against the clamped cell position
                    // before anything else is done with it.
                    if (expression is SheetReferenceExpression)
                    {
                        expression = ResolveFormulaExpression(expression as SheetReferenceExpression, (rowIndex < 0) ? 0 : rowIndex, (colIndex < 0) ? 0 : colIndex, dataModel);
                    }
                    if (conditionalFormat.ComparisonOperator == ComparisonOperator.IsFalse)
                    {
                        // This wraps the resolved expression.
                        expression = new FunctionExpression(new NotFunctionInfo(), new FarPoint.CalcEngine.Expression[]
                        {expression});
                    }
                    else if (conditionalFormat.ComparisonOperator == ComparisonOperator.IsEmpty)
                    {
                        expression = new FunctionExpression(new IsBlankFunctionInfo(), new FarPoint.CalcEngine.Expression[]
                        {new CellExpression(rowIndex, colIndex)});
                    }
                    else if (conditionalFormat.ComparisonOperator == ComparisonOperator.IsTrue)
                    {
                        // Passing true here turns references to other models into a Reference
                        // error, which is then encoded as the formula.
                        expression = SpreadExcelBridge.ResolveExternalReferences(sheetView, expression, true);
                    }
                    // An index of exactly -1 selects ReferenceMode.Column. Any other pair,
                    // including other negative values, uses ReferenceMode.Range.
                    if (rowIndex == -1 || colIndex == -1)
                    {
                        arrayList5 = formulaParser.BuildFormulaBytes(iSheet, expression, this.externNames, this.allSheetDataModels, FormulaParser2.ArgKind.Value, FormulaParser2.ReferenceMode.Column);
                    }
                    else
                    {
                        arrayList5 = formulaParser.BuildFormulaBytes(iSheet, expression, this.externNames, this.allSheetDataModels, FormulaParser2.ArgKind.Value, FormulaParser2.ReferenceMode.Range);
                    }
                }
                else
                {
                    // This sets the data model's reference style to R1C1 for this format. The
                    // original style is restored after both conditions are built.
                    if (conditionalFormat.FirstConditionDeserializedFromExpression)
                    {
                        dataModel.ReferenceStyle = ReferenceStyle.R1C1;
                    }
                    // The text is parsed with the unclamped indices and with R1C1 reading whenever
                    // the model style is R1C1.
                    expression = ParseFormulaExpression(conditionalFormat.FirstCondition, rowIndex, colIndex, dataModel, dataModel.ReferenceStyle == ReferenceStyle.R1C1);
                    if (conditionalFormat.ComparisonOperator == ComparisonOperator.IsFalse)
                    {
                        if (expression == null)
                        {
                            // An empty IsFalse condition becomes the parsed literal FALSE, and an
                            // empty IsTrue condition becomes TRUE.
                            expression = ParseFormulaExpression("FALSE", 0, 0, dataModel, dataModel.ReferenceStyle == ReferenceStyle.R1C1);
                        }
                        else
                        {
                            expression = new FunctionExpression(new NotFunctionInfo(), new FarPoint.CalcEngine.Expression[]
                            {expression});
                        }
                    }
                    else if (conditionalFormat.ComparisonOperator == ComparisonOperator.IsTrue && expression == null)
                    {
                        expression = ParseFormulaExpression("TRUE", 0, 0, dataModel, dataModel.ReferenceStyle == ReferenceStyle.R1C1);
                    }
                    else if (conditionalFormat.ComparisonOperator == ComparisonOperator.IsTrue && expression != null)
                    {
                        // For IsTrue text, foreign references become errors only when the model
                        // reads R1C1. Otherwise they are kept.
                        expression = SpreadExcelBridge.ResolveExternalReferences(sheetView, expression, dataModel.ReferenceStyle == ReferenceStyle.R1C1);
                    }
                    else if (conditionalFormat.ComparisonOperator == ComparisonOperator.IsEmpty)
                    {
                        if (rowIndex < 0 || colIndex < 0)
                        {
                            // For a negative index, ISBLANK refers to the relative cell at 0,0.
                            // Otherwise it uses the given cell.
                            expression = new FunctionExpression(new IsBlankFunctionInfo(), new FarPoint.CalcEngine.Expression[]
                            {new CellExpression(0, 0, true, true)});
                        }
                        else
                        {
                            expression = new FunctionExpression(new IsBlankFunctionInfo(), new FarPoint.CalcEngine.Expression[]
                            {new CellExpression(rowIndex, colIndex)});
                        }
                    }
                    if (rowIndex == -1 || colIndex == -1)
                    {
                        arrayList5 = formulaParser.BuildFormulaBytes(iSheet, expression, this.externNames, this.allSheetDataModels, FormulaParser2.ArgKind.Value, FormulaParser2.ReferenceMode.Column);
                    }
                    else
                    {
                        arrayList5 = formulaParser.BuildFormulaBytes(iSheet, expression, this.externNames, this.allSheetDataModels, FormulaParser2.ArgKind.Value, FormulaParser2.ReferenceMode.Range);
                    }
                }
                // The first condition's bytes go to the formula list, and the second condition's
                // result goes to the address list.
                arrayList2.Add(arrayList5);
                if (conditionalFormat.LastConditionExpression != null)
                {
                    expression = conditionalFormat.LastConditionExpression;
                    if (expression is SheetReferenceExpression)
                    {
                        expression = ResolveFormulaExpression(expression as SheetReferenceExpression, (rowIndex < 0) ? 0 : rowIndex, (colIndex < 0) ? 0 : colIndex, dataModel);
                    }
                    // The second condition uses BuildFormula with no argument kind or reference
                    // mode, unlike the first condition.
                    arrayList5 = formulaParser.BuildFormula(iSheet, expression, this.externNames, this.allSheetDataModels);
                }
                else
                {
                    if (conditionalFormat.FirstConditionDeserializedFromExpression)
                    {
                        dataModel.ReferenceStyle = ReferenceStyle.R1C1;
                    }
                    // A text second condition is parsed in the model's reference style, like the
                    // first condition.
                    arrayList5 = formulaParser.BuildFormula(iSheet, ParseFormulaExpression(conditionalFormat.LastCondition, rowIndex, colIndex, dataModel, dataModel.ReferenceStyle == ReferenceStyle.R1C1), this.externNames, this.allSheetDataModels);
                }
                arrayList3.Add(arrayList5);
                // The model's original reference style is restored here, after both conditions
                // have been parsed.
                dataModel.ReferenceStyle = referenceStyle;
                // The cell's composite style is built first and the format's Style is composed
                // over it. The Xf therefore carries the cell's base attributes as well as the
                // format's own.
                StyleInfo styleInfo = sheetView.StyleModel.GetCompositeInfo(rowIndex, colIndex, -1, null);
                styleInfo.Compose(conditionalFormat.Style);
                arrayList.Add(this.ToExcelXf(styleInfo, sheetView.DefaultStyle, false, false, false));
                // Legacy codes: Between 1, NotBetween 2, EqualTo 3, NotEqualTo 4, GreaterThan 5,
                // LessThan 6, GreaterThanOrEqualTo 7, LessThanOrEqualTo 8. IsEmpty gets 0.
                switch (conditionalFormat.ComparisonOperator)
                {
                    case ComparisonOperator.Between:
                        arrayList4.Add(1);
                        break;
                    case ComparisonOperator.EqualTo:
                        arrayList4.Add(3);
                        break;
                    case ComparisonOperator.GreaterThan:
                        arrayList4.Add(5);
                        break;
                    case ComparisonOperator.GreaterThanOrEqualTo:
                        arrayList4.Add(7);
                        break;
                    case ComparisonOperator.IsTrue:
                        // As in the Excel12 path, an IsTrue or IsFalse condition with no
                        // expression and empty text takes the EqualTo code (3 here). Any other
                        // IsTrue or IsFalse condition takes 0.
                        if (conditionalFormat.FirstConditionExpression == null)
                        {
                            if (conditionalFormat.FirstCondition == null || conditionalFormat.FirstCondition.Length == 0)
                            {
                                arrayList4.Add(3);
                            }
                            else
                            {
                                arrayList4.Add(0);
                            }
                        }
                        else
                        {
                            arrayList4.Add(0);
                        }
                        break;
                    case ComparisonOperator.IsFalse:
                        if (conditionalFormat.FirstConditionExpression == null)
                        {
                            if (conditionalFormat.FirstCondition == null || conditionalFormat.FirstCondition.Length == 0)
                            {
                                arrayList4.Add(3);
                            }
                            else
                            {
                                arrayList4.Add(0);
                            }
                        }
                        else
                        {
                            arrayList4.Add(0);
                        }
                        break;
                    case ComparisonOperator.LessThan:
                        arrayList4.Add(6);
                        break;
                    case ComparisonOperator.LessThanOrEqualTo:
                        arrayList4.Add(8);
                        break;
                    case ComparisonOperator.NotBetween:
                        arrayList4.Add(2);
                        break;
                    case ComparisonOperator.NotEqualTo:
                        arrayList4.Add(4);
                        break;
                    case ComparisonOperator.IsEmpty:
                        arrayList4.Add(0);
                        break;
                    default:
                        break;
                }
            }
            // One entry is appended per cell to each list, matching the Excel12 path's layout.
            cfStyles_.Add(arrayList);
            cfFormulas_.Add(arrayList2);
            cfAddresses_.Add(arrayList3);
            cfOperators_.Add(arrayList4);
        }
        return result;
    }

    /// <summary>
    /// Passes false as the last argument to CollectConditionalFormats, and true in the XML variant
    /// below. The ref arrays are handed through unchanged.
    /// </summary>
    public bool ExcelGetConditionalFormats(short iSheet, ref int[] arrayCounts, ref int[] formatCounts, ref ArrayList[] cfStyles2D, ref ArrayList[] cfFormulas3D, ref ArrayList[] cfAddresses3D, ref ArrayList[] cfOperators2D)
    {
        return this.CollectConditionalFormats(iSheet, ref arrayCounts, ref formatCounts, ref cfStyles2D, ref cfFormulas3D, ref cfAddresses3D, ref cfOperators2D, false);
    }

    public bool ExcelGetConditionalFormatsXML(short iSheet, ref int[] arrayCounts, ref int[] formatCounts, ref ArrayList[] cfStyles2D, ref ArrayList[] cfFormulas3D, ref ArrayList[] cfAddresses3D, ref ArrayList[] cfOperators2D)
    {
        return this.CollectConditionalFormats(iSheet, ref arrayCounts, ref formatCounts, ref cfStyles2D, ref cfFormulas3D, ref cfAddresses3D, ref cfOperators2D, true);
    }

    /// <summary>
    /// Converts a condition value to a calc expression. Null stays null, and an existing Expression
    /// is returned as is.
    /// </summary>
    private FarPoint.CalcEngine.Expression ToExpression(object condition)
    {
        if (condition == null)
        {
            return null;
        }
        if (condition is FarPoint.CalcEngine.Expression)
        {
            return condition as FarPoint.CalcEngine.Expression;
        }
        if (condition is string || condition is char)
        {
            // Strings and chars always become string literals, even when they look like numbers.
            // For example, "5" stays text.
            return new StringExpression(condition.ToString());
        }
        if (condition is DateTime)
        {
            DateTime dateTime = (DateTime)condition;
            // Dates up to and including 1900-03-01 are moved back one day before ToOADate.
            // Example: 1900-02-15 is encoded as the OA date of 1900-02-14. 1900-03-02 is not
            // shifted.
            if (dateTime.Year < 1900 || (dateTime.Year == 1900 && (dateTime.Month < 3 || (dateTime.Month == 3 && dateTime.Day == 1) || (dateTime.Month == 1 && dateTime.Day == 1))))
            {
                dateTime = dateTime.AddDays(-1.0);
            }
            return new DoubleExpression(dateTime.ToOADate());
        }
        string text = condition.ToString();
        double value;
        // Any other value is tried as a number through its ToString, parsed with the current
        // culture. The int 5 becomes DoubleExpression 5, and the bool true gives "True", which
        // fails to parse and becomes a string.
        if (double.TryParse(condition.ToString(), out value))
        {
            return new DoubleExpression(value);
        }
        return new StringExpression(text);
    }
}
