/*
 * Supplies an Excel export writer with data from a Spread control: cell formats, merged ranges,
 * defined names, the reference mode, outline gutter levels and the grid color. It does this
 * through IOptimizedMemoryExcelExport and the public Excel* methods. Merged ranges come back as
 * four parallel lists of inclusive start and end rows and columns, with header spans shifted by
 * header sizes depending on HasSaveFlag4 and HasSaveFlag2. Defined names are gathered in two
 * passes that share customNameList, nameSheetIndexes and sheetNameIndexes. The first pass
 * registers each name once per scope and fixes its position; the second, run only when a value
 * list is passed, builds formula tokens for those positions and adds print areas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FarPoint;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal partial class SpreadExcelBridge : IOptimizedMemoryExcelExport {
    /// <summary>
    /// Hands the exporter a SheetExportInfo built from the sheet index widened to int and the
    /// matching SheetView from GetSheet.
    /// </summary>
    IExportExcelSheetInfo IOptimizedMemoryExcelExport.GetExportSheetInfo(short sheet) {
        return new SheetExportInfo(this, (int) sheet, GetSheet(sheet));
    }

    /// <summary>
    /// Builds the workbook default cell format from the control's "ExcelDefaultStyle" named style
    /// if present, otherwise from a clone of the data-area default. The control font is filled in
    /// when the style has none, and the style is passed to ToExcelXf as its own parent.
    /// </summary>
    JalneFenXF IOptimizedMemoryExcelExport.GetDefaultStyle() {
        ExcelXFormat f = new ExcelXFormat();

        StyleInfo defaultStyle = new StyleInfo();
        if (this.spreadControl != null) {
            defaultStyle = this.spreadControl.NamedStyles.Find("ExcelDefaultStyle");
        }
        // Covers both a missing control and a control whose named styles gave no match.
        if (defaultStyle == null) {
            defaultStyle = (StyleInfo) DefaultStyleCollection.DataAreaDefault.Clone();
        }
        if (defaultStyle.Font == null) {
            defaultStyle.Font = this.spreadControl.Font;
        }
        f = (ExcelXFormat) ToExcelXf(defaultStyle, defaultStyle, false, false, false);

        return f;
    }

    /// <summary>
    /// Returns the format table in a fixed order that format indexes rely on. Entry 0 is the
    /// default style, built the same way as GetDefaultStyle. Entry k+1 is StyleInfos[k] converted
    /// with that default as its parent, for k below StyleIndex.Count; with three indexed styles the
    /// list holds four formats.
    /// </summary>
    System.Collections.ArrayList IOptimizedMemoryExcelExport.GetExportFormats() {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        ExcelXFormat item = new ExcelXFormat();

        StyleInfo defaultStyle = new StyleInfo();
        if (this.spreadControl != null) {
            defaultStyle = this.spreadControl.NamedStyles.Find("ExcelDefaultStyle");
        }
        if (defaultStyle == null) {
            defaultStyle = (StyleInfo) DefaultStyleCollection.DataAreaDefault.Clone();
        }
        if (defaultStyle.Font == null) {
            defaultStyle.Font = this.spreadControl.Font;
        }
        item = (ExcelXFormat) ToExcelXf(defaultStyle, defaultStyle, false, false, false);
        list.Add(item);

        int cellStyles = this.StyleIndex.Count;
        for (int i = 0; i < cellStyles; i++) {
            // Passing defaultStyle as the parent lets each cell style be converted relative to the
            // workbook default rather than on its own.
            item = (ExcelXFormat) ToExcelXf(StyleInfos[i], defaultStyle, false, false, false);
            list.Add(item);
        }

        if (list.Count > 0) {
            return list;
        }
        return null;
    }

    /// <summary>
    /// Linear scan that reports whether any already-kept range contains the candidate according to
    /// CellRange.Contains.
    /// </summary>
    private static bool ContainsRange(System.Collections.ArrayList list, FarPoint.Win.Spread.Model.CellRange range) {
        foreach (FarPoint.Win.Spread.Model.CellRange testRange in list) {
            if (testRange.Contains(range)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Drops every kept range that the new range contains. Matches are gathered in a second list
    /// first, because removing from an ArrayList while a foreach walks it throws
    /// InvalidOperationException.
    /// </summary>
    private static void RemoveContainedRanges(System.Collections.ArrayList list, FarPoint.Win.Spread.Model.CellRange range) {
        System.Collections.ArrayList list2 = new System.Collections.ArrayList();
        foreach (FarPoint.Win.Spread.Model.CellRange testRange in list) {
            if (range.Contains(testRange)) {
                list2.Add(testRange);
            }
        }

        foreach (FarPoint.Win.Spread.Model.CellRange testRange in list2) {
            list.Remove(testRange);
        }
    }

    /// <summary>
    /// Reduces a span enumeration to its outermost ranges. A range contained in one already kept is
    /// skipped, and a range that contains kept ones replaces them and is appended at the end. The
    /// input enumerator is reset first, and the enumerator of a new list is returned, so callers
    /// read the reduced list rather than the span model.
    /// </summary>
    private static System.Collections.IEnumerator DeduplicateRanges(System.Collections.IEnumerator enmtr) {
        enmtr.Reset();
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        FarPoint.Win.Spread.Model.CellRange range = null;
        while (enmtr.MoveNext()) {
            range = (FarPoint.Win.Spread.Model.CellRange) enmtr.Current;
            // The containment check runs before removal, so a range swallowed by an earlier one
            // never removes anything itself.
            if (!ContainsRange(list, range)) {
                RemoveContainedRanges(list, range);
                list.Add(range);
            }
        }
        return list.GetEnumerator();
    }

    /// <summary>
    /// Appends the sheet-corner spans to the four corner lists, after deduplicating them and
    /// clipping them to the corner data model. This happens only when both HasSaveFlag4 and
    /// HasSaveFlag2 are true and the sheet allows a table corner. Corner spans take no offset, and
    /// index rises by one per range appended.
    /// </summary>
    internal void AddTableCornerSpans(short index1, ref int index, System.Collections.ArrayList row1, 
        System.Collections.ArrayList row2, System.Collections.ArrayList col1, System.Collections.ArrayList col2) {
        SheetView view1 = this.spreadControl.Sheets[(int) index1];
        ISheetSpanModel source = view1.SpanModel;
        System.Collections.IEnumerator testEnumerator = null;
        FarPoint.Win.Spread.Model.CellRange range = null;

        bool isBasedTable = (this.saveFlags & (ExcelSaveFlags.SaveAsViewed | ExcelSaveFlags.Exchangeable))
            == (ExcelSaveFlags.SaveAsViewed | ExcelSaveFlags.Exchangeable);

        bool flag3 = HasSaveFlag4();
        bool flag4 = HasSaveFlag2();
        bool cornerRange = this.ExportMode == ExcelFormatVersion.Custom;

        if ((flag4 & flag3) && view1.AllowTableCorner) {
            source = view1.SheetCornerSpanModel;
            if (!source.IsEmpty()) {
                testEnumerator = DeduplicateRanges(source.GetEnumerator(0, 0, view1.ColumnHeaderRowCount, view1.RowHeaderColumnCount));
                testEnumerator.Reset();
                while (testEnumerator.MoveNext()) {
                    int num2 = 0;
                    int num3 = 0;
                    index++;
                    range = ClipRangeToModel(view1.SheetCornerDataModel, (FarPoint.Win.Spread.Model.CellRange) testEnumerator.Current);
                    num2 = range.Row;
                    num3 = range.Column;
                    row1.Add(num2);
                    col1.Add(num3);
                    // Height and width are capped at the header sizes. For example, a corner span
                    // at row 0 with RowCount 3 on a sheet with 2 column-header rows ends at row 0
                    // + min(2, 3) - 1 = 1.
                    row2.Add(num2 + (Math.Min(view1.ColumnHeaderRowCount, range.RowCount) - 1));
                    col2.Add(num3 + (Math.Min(view1.RowHeaderColumnCount, range.ColumnCount) - 1));
                }
            }
        }
    }

    /// <summary>
    /// Collects a sheet's merged ranges into four parallel lists: start row, end row, start column
    /// and end column, all inclusive. The order is column headers, row headers, table corner, sheet
    /// data spans, then generated spans. index is incremented once per appended range, so callers
    /// can count what was added. The method always returns true.
    /// </summary>
    public bool ExcelGetMergeCells(short sheet, ref int index, System.Collections.ArrayList row1,
        System.Collections.ArrayList row2, System.Collections.ArrayList col1, System.Collections.ArrayList col2) {
        SheetView view1 = this.spreadControl.Sheets[(int) sheet];
        ISheetSpanModel source = view1.SpanModel;
        System.Collections.IEnumerator testEnumerator = null;
        FarPoint.Win.Spread.Model.CellRange range = null;

        bool flag3 = HasSaveFlag4();
        bool flag4 = HasSaveFlag2();

#pragma warning disable 219
        // ColumnHeaders
        if (HasSaveFlag4()) {
            source = view1.ColumnHeaderSpanModel;
            if (!source.IsEmpty()) {
                testEnumerator = DeduplicateRanges(source.GetEnumerator(0, 0, view1.ColumnHeaderRowCount, view1.ColumnCount));
                testEnumerator.Reset();
                // Column-header spans start right of the row-header columns when HasSaveFlag2 is
                // true. For example, a span at header row 0, column 2, sized 3 by 2, with 2 header
                // rows and 1 row-header column, becomes rows 0 to 1 and columns 3 to 4.
                int num1 = (flag4) ? view1.RowHeader.ColumnCount : 0;
                while (testEnumerator.MoveNext()) {
                    int num2 = 0;
                    int num3 = 0;
                    index++;
                    range = ClipRangeToModel(view1.ColumnHeaderDataModel, (FarPoint.Win.Spread.Model.CellRange) testEnumerator.Current);
                    num2 = range.Row;
                    num3 = range.Column + num1;
                    row1.Add(num2);
                    col1.Add(num3);
                    row2.Add(num2 + (Math.Min(view1.ColumnHeaderRowCount, range.RowCount) - 1));
                    col2.Add(num3 + range.ColumnCount - 1);
                }
            }
        }
#pragma warning restore 219
        // RowHeaders
        if (HasSaveFlag2()) {
            source = view1.RowHeaderSpanModel;
            if (!source.IsEmpty()) {
                testEnumerator = DeduplicateRanges(source.GetEnumerator(0, 0, view1.RowCount, view1.RowHeaderColumnCount));
                testEnumerator.Reset();
                // Row-header spans are pushed down by the column-header row count when
                // HasSaveFlag4 is true. Their width is capped at the row-header column count, but
                // their height is not capped.
                int num4 = (flag3) ? view1.ColumnHeader.RowCount : 0;
                while (testEnumerator.MoveNext()) {
                    int num5 = 0;
                    int num6 = 0;
                    index++;
                    range = ClipRangeToModel(view1.RowHeaderDataModel, (FarPoint.Win.Spread.Model.CellRange) testEnumerator.Current);
                    num5 = range.Row + num4;
                    num6 = range.Column;
                    row1.Add(num5);
                    col1.Add(num6);
                    row2.Add(num5 + range.RowCount - 1);
                    col2.Add(num6 + (Math.Min(view1.RowHeaderColumnCount, range.ColumnCount) - 1));
                }
            }
        }

        // Corner spans are added after both header sets, so the list order stays headers, corner,
        // data.
        AddTableCornerSpans(sheet, ref index, row1, row2, col1, col2);

        source = view1.SpanModel;
        // Shared by both AddSpanRanges calls, so a range already used as a key from the sheet span
        // model is not listed again from the generated model.
        Hashtable hashtable = new Hashtable();
        DefaultSheetSpanModel corners = null;
        // A span model is generated from identical and same-value cells only when both
        // SaveAsViewed and Exchangeable are set.
        if ((this.saveFlags & (ExcelSaveFlags.SaveAsViewed | ExcelSaveFlags.Exchangeable)) == (ExcelSaveFlags.SaveAsViewed | ExcelSaveFlags.Exchangeable)) {
            corners = BuildUsedSpanModel(view1);
        }

        if (!source.IsEmpty()) {
            this.AddSpanRanges(view1, source, hashtable, ref index, row1, row2, col1, col2);
        }
        if ((corners != null) && !corners.IsEmpty()) {
            this.AddSpanRanges(view1, corners, hashtable, ref index, row1, row2, col1, col2);
        }

        return true;

    }

    /// <summary>
    /// Finds the bounding box of used cells in view coordinates, then has SpreadView fill a fresh
    /// span model with merges of identical and same-value cells inside that box. Rows are visited
    /// in view order and mapped to model rows. Each non-empty model column is mapped back to its
    /// view column to find the column extremes. An empty model comes back when no used row has a
    /// non-empty cell.
    /// </summary>
    internal static DefaultSheetSpanModel BuildUsedSpanModel(SheetView view1) {
        DefaultSheetSpanModel actualCornerMerge = new DefaultSheetSpanModel();
        // num and num3 track the first and last used view rows, num2 and num4 the leftmost and
        // rightmost view columns; -1 means not found yet.
        int num = -1;
        int num2 = -1;
        int num3 = -1;
        int num4 = -1;
        IOptimizedEnumerationSupport2 support = view1.DataModel as IOptimizedEnumerationSupport2;
        for (int i = 0; i < view1.RowCount; i++) {
            int modelRowFromViewRow = view1.GetModelRowFromViewRow(i);
            if (support.IsRowUsed(modelRowFromViewRow)) {
                if (num == -1) {
                    num = i;
                }
                num3 = i;
                // Starting from -1 and feeding each result back walks the row's non-empty columns
                // until -1 is returned.
                int index = support.NextNonEmptyColumnInRow(modelRowFromViewRow, -1);
                if (index != -1) {
                    int viewColumnFromModelColumn = view1.GetViewColumnFromModelColumn(index);
                    // Only the first non-empty column of each row feeds the left edge, while every
                    // non-empty column feeds the right edge.
                    num2 = (num2 == -1) ? viewColumnFromModelColumn : Math.Min(num2, viewColumnFromModelColumn);
                    num4 = Math.Max(num4, viewColumnFromModelColumn);
                    while ((index = support.NextNonEmptyColumnInRow(modelRowFromViewRow, index)) != -1) {
                        viewColumnFromModelColumn = view1.GetViewColumnFromModelColumn(index);
                        num4 = Math.Max(num4, viewColumnFromModelColumn);
                    }
                }
            }
        }
        // Used rows with no non-empty column leave num2 at -1, which skips the merge step and
        // returns the empty model.
        if (((num != -1) && (num2 != -1)) && ((num3 >= num) && (num4 >= num2))) {
            SpreadView.MergeIdenticalCells(view1, actualCornerMerge, num, num2, num3, num4);
            SpreadView.SpanSameValueCells(view1, actualCornerMerge, num, num2, num3, num4);
        }
        return actualCornerMerge;
    }

    /// <summary>
    /// Appends each span of the given model over the data area. Spans are shifted down by the
    /// column-header row count when HasSaveFlag4 is true, and right by the row-header column count
    /// when HasSaveFlag2 is true. Each appended range is stored in hashtable with its index, and
    /// ranges already present as keys are skipped. For example, a span at row 4, column 1, sized 2
    /// by 3, with one header row and one header column, becomes rows 5 to 6 and columns 2 to 4.
    /// </summary>
    private void AddSpanRanges(SheetView SheetView, FarPoint.Win.Spread.Model.ISheetSpanModel range, System.Collections.Hashtable hashtable, 
        ref int index, System.Collections.ArrayList row1, System.Collections.ArrayList row2, 
        System.Collections.ArrayList col1, System.Collections.ArrayList col2) {
        if (range.IsEmpty()) {
            return;
        }
        System.Collections.IEnumerator testEnumerator = range.GetEnumerator(0, 0, SheetView.RowCount, SheetView.ColumnCount);
        testEnumerator.Reset();
        int num1 = (this.HasSaveFlag4()) ? SheetView.ColumnHeader.RowCount : 0;
        int num2 = (this.HasSaveFlag2()) ? SheetView.RowHeader.ColumnCount : 0;
        while (testEnumerator.MoveNext()) {
            // The as-cast skips any entry that is not a CellRange instead of throwing.
            FarPoint.Win.Spread.Model.CellRange range2 = testEnumerator.Current as FarPoint.Win.Spread.Model.CellRange;
            if ((range2 != null) && !hashtable.ContainsKey(range2)) {
                ++index;
                int item = range2.Row + num1;
                int col = range2.Column + num2;
                hashtable.Add(range2, index);
                row1.Add(item);
                col1.Add(col);
                row2.Add(item + range2.RowCount - 1);
                col2.Add(col + range2.ColumnCount - 1);
            }
        }
    }


    /// <summary>
    /// With every output list null, only the registration pass of ExcelGetNames can run, and only
    /// when no names are registered yet. That pass fills customNameList and the index tables for
    /// later calls.
    /// </summary>
    public bool ExportNames() {
        return ExcelGetNames(null, null, null, false);
    }

    /// <summary>
    /// True when the sheet's style model does not expose IOptimizedFilterStyleModel, or when it
    /// reports conditional formats present. It is false only for such a model with none.
    /// </summary>
    public bool IsExistOldConditionalFormat(short sheet) {
        SheetView activeSheet = spreadControl.Sheets[sheet];
        IOptimizedFilterStyleModel model = activeSheet.StyleModel as IOptimizedFilterStyleModel;

        return model == null || !model.IsConditionalFormatEmpty;
    }


    /// <summary>
    /// Same as the five-argument overload, with no sheet id list to fill.
    /// </summary>
    public bool ExcelGetNames(System.Collections.ArrayList names, System.Collections.ArrayList defValue, System.Collections.ArrayList macro, bool id) {
        return ExcelGetNames(names, defValue, macro, id, null);
    }

    /// <summary>
    /// Builds or reuses the defined-name tables and copies them into the caller's lists. When
    /// customNameList is empty, AddModelNames registers each name with its position in
    /// customNameList and its sheet in the parallel nameSheetIndexes list, using -1 for workbook
    /// scope. When defValue is given, it is padded to one slot per name and AddCustomNameRanges
    /// fills those slots with formula token lists. Print areas are added after that. The method
    /// always returns true.
    /// </summary>
    public bool ExcelGetNames(System.Collections.ArrayList names, System.Collections.ArrayList defValue, System.Collections.ArrayList macro, bool id, System.Collections.Generic.List<short> sheetIdList) {
        int sheetCount = spreadControl.Sheets.Count;
        FormulaParser2 info = null;
        // These three per-sheet lists hold, in sheet order, the data model, the column-header row
        // offset and the row-header column offset. Every FormulaParser2 built below receives them.
        System.Collections.ArrayList arrayList1 = new System.Collections.ArrayList();
        System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
        System.Collections.ArrayList arrayList3 = new System.Collections.ArrayList();
        // flag records that the per-sheet lists were already filled in the registration pass, so
        // the value pass does not append them a second time.
        bool flag = false;
        if (customNameList.Count == 0) {
            // There is one more slot than there are sheets: slot 0 holds workbook-scope names and
            // slot i+1 holds sheet i.
            sheetNameIndexes = new System.Collections.Generic.Dictionary<string, int>[sheetCount + 1];
            for (int i = 0; i < sheetCount + 1; i++) {
                sheetNameIndexes[i] = new System.Collections.Generic.Dictionary<string, int>();
            }

            for (short i = 0; i < sheetCount; i++) {
                SheetView view1 = spreadControl.Sheets[i];
                if (HasSaveFlag4()) {
                    arrayList2.Add(view1.ColumnHeader.RowCount);
                } else {
                    arrayList2.Add(0);
                }
                if (HasSaveFlag2()) {
                    arrayList3.Add(view1.RowHeader.ColumnCount);
                } else {
                    arrayList3.Add(0);
                }
                arrayList1.Add(view1.DataModel);
            }
            flag = true;

            // For each sheet, model-scope names are registered before plain custom names.
            for (short i = 0; i < sheetCount; i++) {
                SheetView activeSheet = spreadControl.Sheets[i];
                if (activeSheet.DataModel is IEnhancedCustomNameSupport && ShouldExportCustomNames()) {
                    IEnhancedCustomNameSupport up = (IEnhancedCustomNameSupport) activeSheet.DataModel;
                    System.Collections.IEnumerator enumerator = up.GetModelScopeNameEnumerator();
                    AddModelNames(enumerator, activeSheet.DataModel, i, sheetCount, info, id, true, arrayList1, arrayList2, arrayList3);
                    enumerator = up.GetCustomNameEnumerator();
                    AddModelNames(enumerator, activeSheet.DataModel, i, sheetCount, info, id, false, arrayList1, arrayList2, arrayList3);
                }
            }
        }

        if (defValue != null) {
            // Padding with null lets AddCustomNameRanges assign by position, and lets it test for
            // null when deciding whether a name already has a formula.
            while (defValue.Count < this.customNameList.Count) {
                defValue.Add(null);
            }

            if (!flag) {
                for (short i = 0; i < sheetCount; i++) {
                    SheetView view1 = spreadControl.Sheets[i];
                    if (HasSaveFlag4()) {
                        arrayList2.Add(view1.ColumnHeader.RowCount);
                    } else {
                        arrayList2.Add(0);
                    }
                    if (HasSaveFlag2()) {
                        arrayList3.Add(view1.RowHeader.ColumnCount);
                    } else {
                        arrayList3.Add(0);
                    }
                    arrayList1.Add(view1.DataModel);
                }
            }

            for (short i = 0; i < sheetCount; i++) {
                SheetView view2 = spreadControl.Sheets[i];
                if ((view2.DataModel is IEnhancedCustomNameSupport) && ShouldExportCustomNames()) {
                    IEnhancedCustomNameSupport support = view2.DataModel as IEnhancedCustomNameSupport;
                    System.Collections.IEnumerator enumerator2 = support.GetModelScopeNameEnumerator();
                    AddCustomNameRanges(defValue, enumerator2, view2.DataModel, info, i, id, true, arrayList1, arrayList2, arrayList3, sheetCount);
                    enumerator2 = support.GetCustomNameEnumerator();
                    AddCustomNameRanges(defValue, enumerator2, view2.DataModel, info, i, id, false, arrayList1, arrayList2, arrayList3, sheetCount);
                }

                // Each distinct sheet data model is added once; macro later receives the sheet
                // position of each entry in this list.
                if (allSheetDataModels.IndexOf(view2.DataModel) == -1) {
                    allSheetDataModels.Add(view2.DataModel);
                }

                // A print area is exported only when DataOnly is not set, the print type is
                // CellRange and at least one of the four bounds is not -1.
                bool excelExport = (this.saveFlags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly;
                if ((view2.PrintInfo != null) && !excelExport && (view2.PrintInfo.PrintType == PrintType.CellRange) && ((view2.PrintInfo.RowStart != -1L) || (view2.PrintInfo.RowEnd != -1L) || (view2.PrintInfo.ColStart != -1L) || (view2.PrintInfo.ColEnd != -1L))) {
                    PrintInfo printInfo = view2.PrintInfo;
                    long rowStart = printInfo.RowStart;
                    // A -1 start gives a count of -1, which is passed to the range expression
                    // unchanged. Otherwise the count is inclusive, so RowStart 2 and RowEnd 5 give
                    // 4 rows.
                    int rowCount = (rowStart == -1L) ? -1 : ((int) ((printInfo.RowEnd - rowStart) + 1L));
                    long colStart = printInfo.ColStart;
                    int colCount = (colStart == -1L) ? -1 : ((int) ((printInfo.ColEnd - colStart) + 1L));
                    string key = "Print_Area";
                    string str2 = "Print_Area" + NameSheetSeparator + (i + 1).ToString();

                    FarPoint.CalcEngine.ExternalRangeExpression argument = new FarPoint.CalcEngine.ExternalRangeExpression(view2.DataModel, (int) rowStart, (int) colStart, rowCount, colCount, false, false);

                    // If an existing custom name under the print-area name (with the "_xlnm."
                    // prefix removed) resolves to the same row, column, size, source and
                    // relativity, flag2 becomes true and no print-area entry is built.
                    FarPoint.CalcEngine.Expression reference1 = view2.GetCustomName(PrintAreaName.Replace("_xlnm.", string.Empty));
                    if (reference1 is SheetReferenceExpression) {
                        reference1 = ResolveFormulaExpression(reference1 as SheetReferenceExpression, 0, 0, view2.DataModel);
                    }

                    bool flag2 = false;
                    if ((reference1 != null) && (reference1 is FarPoint.CalcEngine.ExternalRangeExpression)) {
                        FarPoint.CalcEngine.ExternalRangeExpression expression2 = (FarPoint.CalcEngine.ExternalRangeExpression) reference1;
                        flag2 = ((((((expression2.Row == argument.Row) && (expression2.Column == argument.Column)) && ((expression2.RowCount == argument.RowCount) && (expression2.ColumnCount == argument.ColumnCount))) && ((expression2.Source == argument.Source) && (expression2.RowRelative == argument.RowRelative))) && (expression2.ColumnRelative == argument.ColumnRelative)));
                    }

                    if (!flag2) {
                        info = new FormulaParser2((int) i, 0, 0, arrayList2, arrayList3, arrayList1);
                        info.IsArray = true;
                        info.ExternalSheets = this.customNameList;
                        info.ShortValues = this.nameSheetIndexes;
                        info.IsSharedFormula = id;
                        System.Collections.ArrayList arrayList4 = info.BuildFormula(i, argument, this.externNames, this.allSheetDataModels);

                        // The print area is keyed as "Print_Area" in the sheet's own scope. An
                        // existing entry gets its formula replaced; otherwise a new name is
                        // appended with this sheet in nameSheetIndexes, keeping the name, value
                        // and sheet lists aligned.
                        if (this.sheetNameIndexes[i + 1].ContainsKey(key)) {
                            int index = this.sheetNameIndexes[i + 1][key];
                            defValue[index] = arrayList4;
                        } else {
                            this.sheetNameIndexes[i + 1].Add(key, this.customNameList.Count);
                            this.customNameList.Add(key);
                            defValue.Add(arrayList4);
                            this.nameSheetIndexes.Add((short) i);
                        }
                    }
                }
            }
        }
        // names receives the whole name list in registration order, so its positions match
        // defValue and sheetIdList.
        if (names != null) {
            names.AddRange(this.customNameList.ToArray());
        }

        if (macro != null) {
            // For each model in allSheetDataModels, macro gets that model's position among the
            // sheet models as a short, or -1 if it is not in that list.
            foreach (object m in this.allSheetDataModels) 
                macro.Add((short) arrayList1.IndexOf(m));
        }

        if (sheetIdList != null) {
            sheetIdList.Clear();
            sheetIdList.AddRange(this.nameSheetIndexes);
        }

        return true;
    }

    /// <summary>
    /// Builds formula tokens for each name from the enumerator and stores them at the position
    /// assigned during registration. Sheet-scoped names and names that refer to cells are looked up
    /// in this sheet's table, and other names in the workbook table. A missing key leaves num at
    /// -1, so the formula is built but not stored.
    /// </summary>
    private void AddCustomNameRanges(System.Collections.ArrayList value, System.Collections.IEnumerator enum1, ISheetDataModel model, FormulaParser2 info, short sheet, bool id, bool isScopeName, System.Collections.ArrayList arrayList1, System.Collections.ArrayList arrayList2, System.Collections.ArrayList arrayList3, int sheetCount) {
        IEnhancedCustomNameSupport model2 = model as IEnhancedCustomNameSupport;
        if ((enum1 != null) && (model2 != null)) {
            while (enum1.MoveNext()) {
                string key = (string) enum1.Current;
                // The result of m_ba is cached per key in definedNameFlags, and keys for which it
                // is false are skipped on this and every later call.
                if (definedNameFlags.ContainsKey(key)) {
                    if (!(definedNameFlags[key])) {
                        continue;
                    }
                } else {
                    bool flag = m_ba(key, false);
                    definedNameFlags.Add(key, flag);
                    if (!flag) {
                        continue;
                    }
                }
                object obj2 = isScopeName ? model2.GetModelScopeCustomName(key) : model2.GetCustomName(key);
                if ((obj2 != null) && (obj2 is FarPoint.CalcEngine.Expression)) {
                    if (obj2 is SheetReferenceExpression) {
                        obj2 = ResolveFormulaExpression(obj2 as SheetReferenceExpression, 0, 0, model);
                    }

                    int num;
                    string str2 = key;
                    bool flag2 = this.ContainsCellReference(obj2 as FarPoint.CalcEngine.Expression, model);
                    if (isScopeName | flag2) {
                        if (this.sheetNameIndexes[sheet + 1].TryGetValue(key, out num)) {
                            // A plain custom name that refers to cells and already has a formula
                            // from an earlier sheet keeps that first formula.
                            if ((!isScopeName & flag2) && (value[num] != null)) {
                                continue;
                            }
                        }
                        else {
                            num = -1;
                        }
                    }
                    else {
                        if (!this.sheetNameIndexes[0].TryGetValue(key, out num)) {
                            num = -1;
                        }
                    }

                    info = new FormulaParser2((int) sheet, 0, 0, arrayList2, arrayList3, arrayList1);
                    info.IsArray = true;
                    info.ExternalSheets = this.customNameList;
                    info.IsSharedFormula = id;
                    info.ShortValues = this.nameSheetIndexes;
                    // allSheetDataModels is rebuilt from all sheets whenever its length differs
                    // from the control's sheet count, so BuildFormula always gets one model per
                    // sheet.
                    if ((this.allSheetDataModels == null) || (this.allSheetDataModels.Count != this.spreadControl.SheetCount)) {
                        this.allSheetDataModels = new System.Collections.ArrayList();
                        for (int i = 0; i < sheetCount; i++) {
                            this.allSheetDataModels.Add(this.spreadControl.Sheets[i].DataModel);
                        }
                    }
                    info.SheetModel = model;
                    // Plain names that refer to cells go through ExternalizeExpressionCore with
                    // this sheet's model before tokenizing.
                    if (!isScopeName & flag2) {
                        Parser parser = new Parser();
                        obj2 = parser.ExternalizeExpressionCore(obj2 as FarPoint.CalcEngine.Expression, model, true);
                    }
                    System.Collections.ArrayList arrayList4 = info.BuildFormula(sheet, obj2 as FarPoint.CalcEngine.Expression, this.externNames, this.allSheetDataModels);
                    if (num != -1) {
                        value[num] = arrayList4;

                        bool hasScope = Parser.HasScopeName(model2, key);
                        // nameSheetIndexes becomes this sheet for scoped or cell-referring names
                        // and -1 otherwise. The exception is a plain cell-referring name that also
                        // has a scope name with the same key; its entry is left as registered.
                        if (!(!isScopeName & hasScope & flag2)) {
                            this.nameSheetIndexes[num] = isScopeName | flag2 ? sheet : (short) -1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registration pass that gives each accepted name a position in customNameList, once per
    /// scope. Model-scope names and names that refer to cells go into this sheet's table with the
    /// sheet index recorded. Other names, and all names when sheetCount is not positive, go into
    /// the workbook table with -1. A name already present in a scope is ignored there.
    /// </summary>
    private void AddModelNames(System.Collections.IEnumerator enum1, ISheetDataModel model, short sheet, int sheetCount, FormulaParser2 info, bool id, bool isScopeName, System.Collections.ArrayList arrayList1, System.Collections.ArrayList arrayList2, System.Collections.ArrayList arrayList3) {
        IEnhancedCustomNameSupport model2 = model as IEnhancedCustomNameSupport;
        if (enum1 != null) {
            while (enum1.MoveNext()) {
                string key = (string) enum1.Current;
                if (definedNameFlags.ContainsKey(key)) {
                    if (!(definedNameFlags[key])) {
                        continue;
                    }
                } else {
                    bool flag = m_ba(key, false);
                    definedNameFlags.Add(key, flag);
                    if (!flag) {
                        continue;
                    }
                }

                object obj2 = isScopeName ? model2.GetModelScopeCustomName(key) : model2.GetCustomName(key);
                if ((obj2 != null) && (obj2 is FarPoint.CalcEngine.Expression)) {
                    SheetView view = GetSheet(sheet);
                    // In Default2 export mode, table references are converted before
                    // ContainsCellReference decides which scope the name lands in.
                    if (((this.ExportMode == ExcelFormatVersion.Default2) && (view.TableViewManager.p_b > 0))) {
                        obj2 = TableUtils.ConvertTableReferences(null, -1, -1, (FarPoint.CalcEngine.Expression) obj2, true, null, new ConvertTableToRangeEventArgs(-1, -1), true, true);
                    }
                    info = new FormulaParser2((int) sheet, 0, 0, arrayList2, arrayList3, arrayList1);
                    info.IsArray = true;
                    info.ExternalSheets = this.customNameList;
                    info.ShortValues = this.nameSheetIndexes;
                    info.IsSharedFormula = id;

                    bool hasScope = Parser.HasScopeName(view.DataModel, key);
                    bool flag2 = this.ContainsCellReference(obj2 as FarPoint.CalcEngine.Expression, model);

                    if (sheetCount > 0) {
                        if (isScopeName | flag2) {
                            if (isScopeName) {
                                if (!this.sheetNameIndexes[sheet + 1].ContainsKey(key)) {
                                    this.sheetNameIndexes[sheet + 1].Add(key, this.customNameList.Count);
                                    this.customNameList.Add(key);
                                    this.nameSheetIndexes.Add(isScopeName | flag2 ? sheet : (short) -1);
                                }
                            } else if (!this.sheetNameIndexes[sheet + 1].ContainsKey(key)) {
                                this.sheetNameIndexes[sheet + 1].Add(key, this.customNameList.Count);
                                this.customNameList.Add(key);
                                this.nameSheetIndexes.Add(sheet);
                            }
                        } else if (!this.sheetNameIndexes[0].ContainsKey(key)) {
                            this.sheetNameIndexes[0].Add(key, this.customNameList.Count);
                            this.customNameList.Add(key);
                            this.nameSheetIndexes.Add((short) -1);
                        }
                    } else if (!this.sheetNameIndexes[0].ContainsKey(key)) {
                        this.sheetNameIndexes[0].Add(key, this.customNameList.Count);
                        this.customNameList.Add(key);
                        this.nameSheetIndexes.Add((short) -1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns a sheet reference expression back into formula text through the worksheet's
    /// UnParseFormula, then reparses it with ParseFormulaExpression at the same row and column.
    /// Returns null unless the model is a WorksheetDataModel and the expression is non-null.
    /// </summary>
    private FarPoint.CalcEngine.Expression ResolveFormulaExpression(SheetReferenceExpression targetVarExpression, int row, int col, ISheetDataModel rmodel) {
        WorksheetDataModel model = rmodel as WorksheetDataModel;
        if ((model != null) && (targetVarExpression != null)) {
            string str = model._worksheet.UnParseFormula(targetVarExpression.p_a, row, col, true, true);
            return this.ParseFormulaExpression(str, row, col, rmodel, true);
        }
        return null;
    }

    /// <summary>
    /// Single-entry cache keyed by model reference. Table data is fetched again only when a
    /// different model is requested, so alternating between two models refetches every time.
    /// </summary>
    private Hashtable GetTableDataCached(ITableModelSupport model) {
        if (tableDataCache == null || tableDataCache.Item1 != model) {
            tableDataCache = new Tuple<ITableModelSupport, Hashtable>(model, model.GetAllTableData());
        }
        return tableDataCache.Item2;
    }

    /// <summary>
    /// Same single-entry scheme as the table-data cache, applied to the worksheet's custom names.
    /// </summary>
    private Hashtable GetCustomNamesCached(WorksheetDataModel model) {
        if (customNameCache == null || customNameCache.Item1 != model) {
            customNameCache = new Tuple<WorksheetDataModel, Hashtable>(model, model.GetCustomNames());
        }
        return customNameCache.Item2;
    }

    /// <summary>
    /// Parses formula text in local culture against this worksheet's custom functions and cached
    /// names and the list of every sheet's data model. When the sheet has a table range manager,
    /// the table found at row and col and the cached table data are passed as well. Any parse
    /// exception yields a #REF error expression instead of propagating, and a non-worksheet model
    /// yields null.
    /// </summary>
    private FarPoint.CalcEngine.Expression ParseFormulaExpression(string formula, int row, int col, ISheetDataModel rmodel, bool arrayConvert) {
        WorksheetDataModel sheet = rmodel as WorksheetDataModel;
        if (sheet != null) {
            Parser parser = new Parser();
            parser.UseLocalCulture = true;
            System.Collections.ArrayList arrayList1 = new System.Collections.ArrayList();
            for (int i = 0; i < spreadControl.Sheets.Count; i++) {
                arrayList1.Add(spreadControl.Sheets[i].DataModel);
            }
            Hashtable customFunctions = sheet != null ? sheet.GetCustomFunctions() : null;
            Hashtable customNames = sheet != null ? this.GetCustomNamesCached(sheet) : null;
            ITableModelSupport support = sheet;
            Hashtable tableData = null;
            if (support != null && support.TableRangeManager != null) {
                parser.baseTable = support.TableRangeManager.Find(row, col);
                tableData = GetTableDataCached(sheet);
            }
            try {
                return parser.Parse(formula, row, col, arrayConvert, customFunctions, customNames, arrayList1, tableData);
            } catch (Exception) {
                return new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
            }
        }
        return null;
    }

    /// <summary>
    /// Writes 0 for R1C1 and 1 for every other reference style; always returns true.
    /// </summary>
    public bool ExcelGetRefMode(short sheet, ref int mode) {
        FarPoint.Win.Spread.Model.ReferenceStyle style1 = this.spreadControl.Sheets[(int) sheet].ReferenceStyle;
        mode = !(style1 == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1) ? ((int) 1) : ((int) 0);
        return true;
    }

    /// <summary>
    /// Walks upward from level+1, finding at each level the group that holds position pos-1. It
    /// stops at the first such group whose every position is collapsed and expands it. If some
    /// level has no group, the walk ends without expanding anything. For example, with level 0 and
    /// pos 10, it checks the level-1 group holding 9, then the level-2 group, and so on.
    /// </summary>
    private void ExpandParentGroups(SheetView view1, byte level, int pos, bool isRow) {
        bool flag = false;
        int newLevel = level + 1;
        RangeGroupInfo info = null;
        do {
            info = view1.RangeGroupModel.FindGroup(newLevel, pos - 1, isRow);
            if (info != null) {
                bool flag2 = true;
                // The scan stops at the first position that is not collapsed, which moves the
                // search one level up.
                for (int i = info.Start; (i <= info.End) && flag2; i++) {
                    bool flag3 = !view1.RangeGroupModel.IsCollapsed(i, isRow);
                    if (flag3) {
                        flag2 = false;
                    }
                }
                flag = flag2;
                newLevel++;
            }
        } while ((info != null) && !flag);
        if (flag && (info != null)) {
            view1.RangeGroupModel.ExpandGroup(info.Level, pos - 1, isRow, false);
        }
    }

    /// <summary>
    /// Expands the level+1 group holding pos-1, addressing it by its last position rather than by
    /// pos-1.
    /// </summary>
    private void ExpandGroupAt(SheetView view1, byte level, int pos, bool isRow) {
        RangeGroupInfo info = view1.RangeGroupModel.FindGroup(level + 1, pos - 1, isRow);
        if (info != null) {
            view1.RangeGroupModel.ExpandGroup(info.Level, info.End, isRow, false);
        }
    }

    /// <summary>
    /// Reports outline depth for rows and columns, adding one to any nonzero level count, so 2 row
    /// group levels give rowLevels 3 and no levels give 0. When the sheet is larger than the Excel
    /// limit, levels are dropped from the deepest down while the first group at that level starts
    /// at or past ExcelMaxRows or ExcelMaxColumns.
    /// </summary>
    public void ExcelGetGutters(short sheet, ref int rowLevels, ref int colLevels) {
        SheetView view1 = this.spreadControl.Sheets[(int) sheet];
        int num1 = view1.GetRangeGroupLevels(true);
        if (view1.RowCount > ExcelMaxRows) {
            bool flag = false;
            while (!flag && (num1 > 0)) {
                RangeGroupInfo[] info = view1.GetRangeGroupInfo(num1, true);
                if (info[0].Start < ExcelMaxRows) {
                    flag = true;
                }
                if (!flag) {
                    num1--;
                }
            }
        }
        rowLevels = (num1 == 0) ? num1 : (num1 + 1);
        num1 = view1.GetRangeGroupLevels(false);
        if (view1.ColumnCount > ExcelMaxColumns) {
            bool flag2 = false;
            while (!flag2 && (num1 > 0)) {
                RangeGroupInfo[] info2 = view1.GetRangeGroupInfo(num1, false);
                if (info2[0].Start < ExcelMaxColumns) {
                    flag2 = true;
                }
                if (!flag2) {
                    num1--;
                }
            }
        }
        colLevels = (num1 == 0) ? num1 : (num1 + 1);
    }

    /// <summary>
    /// Delegates to ExcelSheetImporter.GetGridBackColor for the requested sheet.
    /// </summary>
    public System.Drawing.Color ExcelGetRowColGridColor(short sheet) {
        return ExcelSheetImporter.GetGridBackColor(this.spreadControl.Sheets[(int) sheet]);
    }
}
