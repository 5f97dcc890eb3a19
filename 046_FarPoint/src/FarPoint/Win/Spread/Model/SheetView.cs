using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
#if !PocketPC && !Compact_Framework
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using FarPoint.Win;
#if !Compact_Framework && !Std_Framework
using FarPoint.Win.Spread.Design;
#endif
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
#if !CellProvider
#endif
#if !SpreadCoreNoSuppt

#endif
using System.Drawing.Text;
using FarPoint.Excel;
using FarPoint.PDF;

#else
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Resources;
using System.IO.Compression;
#endif
#if CellProvider
using System.Runtime.Serialization.Formatters.Binary;
using SerializationSupport_CP;
#endif


#if CellProvider
namespace FarPoint.Win.Spread.Model {
#else
namespace FarPoint.Win.Spread {
#endif
    /// <summary>
    /// Represents a spreadsheet with row and column headers, footers, and/or filter bar.
    /// </summary>
    public partial class SheetView :
#if !Compact_Framework
 System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
#else
        ISerializeSupport
#endif
 {
        internal void PasteClipboardData(ClipboardPasteOptions options, IDataObject data, CellRange range, int row, int column, bool isCut, GrapeCity.Spreadsheet.Commands.Command command, MemoryStream stream, out bool cancelled, bool clipboardOperation = false, bool ignoreTables = false, GrapeCity.Spreadsheet.ManipulationOptions manipulationOptions = 0)
        {
            cancelled = false;
            RalraNo _spread = GetFirstOwnerSpread();

            if (_spread != null && _spread.ActiveView.IsModelessFormShowing) 
            {
                return;
            }
            var groupInfo = Models.Data as IGroupSupport;
            if (groupInfo != null)
            {
                if (options == 0) options = ClipboardPasteOptions.Shape;
                if (options != ClipboardPasteOptions.Shape) return;
            }
            ClipboardCopyOptions clipboardCopyOptions;

            if (options == ClipboardPasteOptions.AsString) clipboardCopyOptions = ClipboardCopyOptions.AsString;
            else if (options == ClipboardPasteOptions.AsStringSkipHidden) clipboardCopyOptions = ClipboardCopyOptions.AsStringSkipHidden;
            else if (options == ClipboardPasteOptions.Values) clipboardCopyOptions = ClipboardCopyOptions.Values;
            else if (options == ClipboardPasteOptions.Formulas) clipboardCopyOptions = ClipboardCopyOptions.Formulas;
            else if (options == ClipboardPasteOptions.Formatting) clipboardCopyOptions = ClipboardCopyOptions.Formatting;
            else clipboardCopyOptions = ClipboardCopyOptions.All;


            bool asFillRange = false;
            CellRange fillRange = null;
            int rows = 0;
            int columns = 1;
            bool pasted = false;
            string clipText = null;
            ClipboardOptions _clipboardOptions = ClipboardOptions.AllHeadersAndFilterBar;
            if (spreadViews.Count > 0)
            {
                bool flag2 = false;
                foreach (SpreadView view in spreadViews)
                {
                    if (view.GetSheetView() == this)
                    {
                        if (!flag2)
                        {
                            _clipboardOptions = view.ClipboardOptions;
                            flag2 = true;
                            if (!view.Owner.ContainsFocus)
                            {
                                continue;
                            }
                            break;
                        }
                        else if (view.Owner.ContainsFocus)
                        {
                            _clipboardOptions = view.ClipboardOptions;
                            break;
                        }

                    }
                }
                if (!flag2)
                {
                    _clipboardOptions = GetFirstOwnerSpread().ClipboardOptions;
                }
            }

            if (range == null)
            {
                range = new CellRange(activeRow, activeColumn, 1, 1);
            }
            int selectionRow = (row == -1 ? (range.Row == -1 ? 0 : range.Row) : row);
            int selectionColumn = (column == -1 ? (range.Column == -1 ? 0 : range.Column) : column);
            if (activeRow != selectionRow || activeColumn != selectionColumn)
            {
                SetActiveCell(selectionRow, selectionColumn);
            }
            bool flag = (range.Column == -1) && ((_clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders);
            bool flag3 = (range.Row == -1) && ((_clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders);
            bool flag4 = flag3;
            bool flag5 = (range.Row == -1) && ((_clipboardOptions & ClipboardOptions.FilterBar) == ClipboardOptions.FilterBar);
            if (this.RestrictColumnsInternal && range.Column > this.NonEmptyColumnCount)
                return;
            if (this.RestrictRowsInternal && range.Row > this.NonEmptyRowCount)
                return;

            var batch = worksheet.WorkbookSet;
            batch.InitializeBatching();
            bool _suspendFireChanged = false;
            var defaultDataModel = this.dataModel as DefaultSheetDataModel;
            if (defaultDataModel != null)
            {
                _suspendFireChanged = defaultDataModel.SuspendFireChanged;
                defaultDataModel.IsDataChanging = true;
            }

            try
            {
                if (data != null)
                {
                    CellInfoRange _cir = null;
                    try
                    {
                        if (data.GetDataPresent(typeof(CellInfoRange))) _cir = (CellInfoRange)data.GetData(typeof(CellInfoRange));
                    }
                    catch (Exception)
                    {
                        _cir = null;
                    }
                    ClipboardBehavior behavioir = (_cir == null) ? ClipboardBehavior.Unknown : _cir.ClipboardBehavior;
                    bool isRedoUndo = ((behavioir & ClipboardBehavior.Undo) == ClipboardBehavior.Undo);

                    bool legacyPasteFormat = (_spread != null && (_spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 && (options == 0 || options == ClipboardPasteOptions.Formatting));
                    bool useSetStyle = (legacyPasteFormat && _cir != null && _cir.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1);

                    if (!isRedoUndo && _cir != null)
                    {
                        int GemBoxBaseCpyReg_Bottom = activeRow + _cir.RowCount - 1;
                        int GemBoxBaseCpyReg_right = activeColumn + _cir.ColumnCount - 1;

                        List<GrapeCity.Spreadsheet.Reference> mergeCellList = null;
                        mergeCellList = new List<GrapeCity.Spreadsheet.Reference>();

                        int r, c1;
                        int RowCount = _cir.RowCount;
                        int ColumnCount = _cir.ColumnCount;
                        if (RowCount != 1 || ColumnCount != 1)
                        {
                            for (r = 0; r < RowCount; r++)
                            {
                                for (c1 = 0; c1 < ColumnCount; c1++)
                                {
                                    CellInfo cellInfo = _cir[r, c1];
                                    if (cellInfo != null)
                                    {
                                        if (cellInfo.RowSpan != 1 || cellInfo.ColumnSpan != 1)
                                        {
                                            int mergeCell_bottom = activeRow + r + cellInfo.RowSpan - 1;
                                            int mergeCell_right = activeColumn + c1 + cellInfo.ColumnSpan - 1;
                                            mergeCellList.Add(new GrapeCity.Spreadsheet.Reference(
                                                activeRow + r, activeColumn + c1, mergeCell_bottom, mergeCell_right));

                                            GemBoxBaseCpyReg_Bottom = Math.Max(mergeCell_bottom, GemBoxBaseCpyReg_Bottom);
                                            GemBoxBaseCpyReg_right = Math.Max(mergeCell_right, GemBoxBaseCpyReg_right);
                                        }
                                    }
                                }
                            }
                        }

                        if ((options == 0 || options == ClipboardPasteOptions.Formulas))
                        {
                            Dictionary<GrapeCity.CalcEngine.RangeReference, string> needConvertCells = _cir.rangeFormulas;
                            bool flagNeedConvertCells = needConvertCells != null && needConvertCells.Count > 0;

                            Type errType;
                            string errName;
                            GrapeCity.CalcEngine.RangeReference[] refs = null;
                            string[] formulas = null;
                            List<GrapeCity.Spreadsheet.Table> arr = null;
                            GrapeCity.Spreadsheet.Worksheet headerSheet;
                            if (flagNeedConvertCells)
                            {
                                GrapeCity.CalcEngine.RangeReference clipReference = new GrapeCity.CalcEngine.RangeReference(activeRow, activeColumn, GemBoxBaseCpyReg_Bottom, GemBoxBaseCpyReg_right);
                                int index = 0;
                                int capacity = needConvertCells.Count;
                                formulas = new string[capacity];
                                refs = new GrapeCity.CalcEngine.RangeReference[capacity];
                                GrapeCity.CalcEngine.RangeReference rangeReference1;

                                int offRow = row - (_cir.AnchorRow == -1 ? 0 : _cir.AnchorRow);
                                int offCol = column - (_cir.AnchorColumn == -1 ? 0 : _cir.AnchorColumn);
                                foreach (GrapeCity.CalcEngine.RangeReference rr in needConvertCells.Keys)
                                {
                                    rangeReference1 = rr;
                                    if ((row != -1) && (column != -1))
                                    {
                                        rangeReference1.Offset(offRow, offCol);
                                    }
                                    formulas[index] = needConvertCells[rr];
                                    refs[index++] = rangeReference1.IntersectWith(ref clipReference);
                                }
                            }

                            arr = null;
                            if (options == 0 && data.GetDataPresent(typeof(TableViewClipboardInfo).FullName))
                            {
                                arr = new List<GrapeCity.Spreadsheet.Table>();
                                TableViewClipboardInfo info = (TableViewClipboardInfo)data.GetData(typeof(TableViewClipboardInfo).FullName);
                                foreach (TableView tableView1 in info.tables)
                                {
                                    arr.Add(tableView1.CreateTable(worksheet));
                                }
                            }

                            if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(
                                (GrapeCity.Spreadsheet.Worksheet)worksheet,
                                activeRow, activeColumn,
                                Math.Min(GemBoxBaseCpyReg_Bottom, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount - 1),
                                Math.Min(GemBoxBaseCpyReg_right, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount - 1),
                                arr,
                                refs,
                                formulas,
                                mergeCellList,
                                (GrapeCity.Spreadsheet.Worksheet)worksheet,
                                out errType, out errName))
                            {
                                cancelled = true;
                                return;
                            }
                            //CRUD table with header.
                            if (flag3)
                            {
                                headerSheet = worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
                                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(
                                    headerSheet,
                                    0, activeColumn,
                                    ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).RowCount - 1,
                                    GemBoxBaseCpyReg_right,
                                    null,
                                    null,
                                    null,
                                    null,
                                    headerSheet,
                                    out errType, out errName))
                                {
                                    cancelled = true;
                                    return;
                                }
                            }

                            //CRUD table with footer
                            if (flag4)
                            {
                                headerSheet = worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
                                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(
                                    headerSheet,
                                    0, activeColumn,
                                    ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).RowCount - 1,
                                    GemBoxBaseCpyReg_right,
                                    null,
                                    null,
                                    null,
                                    null,
                                    headerSheet,
                                    out errType, out errName))
                                {
                                    cancelled = true;
                                    return;
                                }
                            }

                            //CRUD table with RowHeader.
                            if (flag)
                            {
                                headerSheet = worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
                                if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ShouldStopClipboardPasting(
                                    headerSheet,
                                    activeRow, 0,
                                    GemBoxBaseCpyReg_Bottom,
                                    ((GrapeCity.Spreadsheet.WorksheetBase)headerSheet).ColumnCount - 1,
                                    null,
                                    null,
                                    null,
                                    null,
                                    headerSheet,
                                    out errType, out errName))
                                {
                                    cancelled = true;
                                    return;
                                }
                            }
                        }
                    }
                    Dictionary<string, ITableRange> excludedList = null;

                    if (options == 0 && _cir != null)
                    {
                        int tStartRow = (range.Row == -1 ? 0 : range.Row);
                        int tStartColumn = (range.Column == -1 ? 0 : range.Column);
                        int tRowCount = Math.Min(this.RowCount - tStartRow, _cir.RowCount);
                        int tColumnCount = Math.Min(this.ColumnCount - tStartColumn, _cir.ColumnCount);

                        if (tRowCount > 0 && tColumnCount > 0)
                        {
                            if (!ignoreTables)
                            {
                                TableViewManager.ClearTableFromRange(tStartRow, tStartColumn, tRowCount, tColumnCount);
                            }
                            worksheet.ClearAllArrayFormulaInRange(tStartRow, tStartColumn, tRowCount, tColumnCount, false, false);
                            ((GrapeCity.Spreadsheet.Worksheet)worksheet).Cells[tStartRow, tStartColumn, tStartRow + tRowCount - 1, tStartColumn + tColumnCount - 1].Clear(CellManipulationOptions);
                        }
                    }

                    if (spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null && !validatingCell && ((SpreadView)spreadViews[0]).Owner.PasteClipboardWithBehavior(behavioir, this, range))
                    {
                        batch.TerminateBatching();
                        return;
                    }
                    validatingCell = false;
                    clipboardPasteRaised = false;

                    Dictionary<ITableRange, ITableRange> dataRangeAndClone = null;
                    List<TableView> savedAutoFilterTableList = null;
                    if (options == 0 && data.GetDataPresent(typeof(TableViewClipboardInfo).FullName))
                    {
                        TableViewClipboardInfo info = (TableViewClipboardInfo)data.GetData(typeof(TableViewClipboardInfo).FullName);
                        int affectedRow = range.Row;
                        int affectedColumn = range.Column;
                        affectedRow = affectedRow == -1 ? 0 : affectedRow;
                        affectedColumn = affectedColumn == -1 ? 0 : affectedColumn;

                        this.PasteTables(info, ref excludedList, affectedRow, affectedColumn, isRedoUndo, out dataRangeAndClone, isCut, out savedAutoFilterTableList);
                    }

                    CellRange validPasteRange = (new CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount)).IntersectWith(new CellRange(0, 0, RowCount, ColumnCount));
                    var copiedTableX = ignoreTables || validPasteRange == null ? null : (TableModel.Count > 0 ? TableViewManager.Find(validPasteRange.Row, validPasteRange.Column, validPasteRange.RowCount, validPasteRange.ColumnCount) : null);
                    List<TableView> oldClipboardState = new List<TableView>();
                    Dictionary<string, bool[]> cachedTableColumnNames = new Dictionary<string, bool[]>();
                    List<bool> ignoreList = new List<bool>();
                    try
                    {
                        if (copiedTableX != null)
                        {
                            foreach (TableView associatedTableView in copiedTableX)
                            {
                                if (validPasteRange.Row <= associatedTableView.HeaderRowIndex && associatedTableView.HeaderRowIndex < validPasteRange.Row + validPasteRange.RowCount)
                                {
                                    ignoreList.Add(associatedTableView.IgnoreCheckColumnName);
                                    associatedTableView.IgnoreCheckColumnName = true;
                                    oldClipboardState.Add(associatedTableView);
                                    if (range.Contains(associatedTableView.DataRange) | isRedoUndo)
                                    {
                                        TableViewColumnCollection tableColumns = associatedTableView.TableColumns;
                                        bool[] names = new bool[tableColumns.Count];
                                        for (int j = 0, count = tableColumns.Count; j < count; j++)
                                        {
                                            names[j] = associatedTableView.GetColumn(j).IsDefaultName();
                                        }
                                        cachedTableColumnNames.Add(associatedTableView.Name, names);
                                    }
                                }
                            }
                        }
                        CellInfoRange ci = null;
                        try
                        {
                            if (range.Row == -1 && range.Column == -1 && range.RowCount == -1 && range.ColumnCount == -1 && data.GetDataPresent(typeof(PreviewRowInfo)))
                            {
                                if (options == 0 || options == ClipboardPasteOptions.Formatting)
                                {
                                    PreviewRowInfo = (PreviewRowInfo)data.GetData(typeof(PreviewRowInfo));
                                }
                            }

                            if (flag && flag3 && data.GetDataPresent(typeof(StyleInfo).FullName))
                            {
                                if (options == 0 || options == ClipboardPasteOptions.Formatting)
                                {
                                    StyleInfo si = (StyleInfo)data.GetData(typeof(StyleInfo).FullName);
                                    if (si != null) SheetCornerStyle = si;
                                    pasted = true;
                                }
                            }

                            if (flag3 && data.GetDataPresent(typeof(ColumnClipInfoRange)))
                            {
                                if (options == 0 || options == ClipboardPasteOptions.Formatting)
                                {
                                    ColumnClipInfoRange cr = (ColumnClipInfoRange)data.GetData(typeof(ColumnClipInfoRange));
                                    global::ColumnSortClipInfo aci = (global::ColumnSortClipInfo)data.GetData(typeof(global::ColumnSortClipInfo));

                                    CellRange autoSortRange = null;

                                    bool isEnhanced = HasAutoFilterSort();
                                    if (isEnhanced)
                                    {
                                        autoSortRange = new CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
                                    }
                                    CellRange copiedRaw = aci != null ? aci.SortState.SortRange : null;

                                    bool needClearAutoSort = false;
                                    if ((behavioir & ClipboardBehavior.Undo) != ClipboardBehavior.Undo)
                                    {
                                        if (copiedRaw != null && !needClearAutoSort)
                                        {
                                            int maxLength = aci.SortState.SortRange.ColumnCount;
                                            if (range.Column + maxLength + aci.SortState.SortRange.Column - aci.CopiedRange.Column > ColumnCount)
                                            {
                                                needClearAutoSort = true;
                                            }
                                        }

                                        if (isEnhanced && !needClearAutoSort && !range.Contains(autoSortRange))
                                        {
                                            needClearAutoSort = true;
                                        }
                                    }

                                    if (cr != null)
                                    {
                                        Cursor oldCursor = Cursor.Current;

                                        if (oldCursor != Cursors.WaitCursor)
                                        {
                                            Cursor.Current = Cursors.WaitCursor;
                                        }

                                        try
                                        {
                                            RangeGroupInfo columnsGroupInfo = null;
                                            if (activeRow == 0 && data.GetDataPresent(typeof(RangeGroupInfo[])))
                                            {
                                                columnsGroupInfo = ((RangeGroupInfo[])data.GetData(typeof(RangeGroupInfo[])))[1];
                                                if (columnsGroupInfo != null && columnsGroupInfo.HasChildren())
                                                {
                                                    RangeGroupModel.Expands(activeColumn, columnsGroupInfo.Length, false, true);
                                                }
                                            }

                                            if (activeRow == 0 && columnsGroupInfo != null && columnsGroupInfo.HasChildren())
                                            {
                                                RangeGroupModel.PasteGroup(columnsGroupInfo, activeColumn, false);
                                            }
                                            else if (range.ColumnCount != -1)
                                            {
                                                if (RangeGroupModel is WorkSheetRangeGroupModel)
                                                    ((WorkSheetRangeGroupModel)RangeGroupModel).PasteGroupInternal(new RangeGroupInfo(activeColumn, activeColumn + range.ColumnCount - 1, null), activeColumn, false, isRedoUndo);
                                                else
                                                    RangeGroupModel.PasteGroup(new RangeGroupInfo(activeColumn, activeColumn + range.ColumnCount - 1, null), activeColumn, false);
                                            }
                                            else //columns paste at column header
                                            {
                                                if (columnsGroupInfo == null)
                                                {
                                                    ((GrapeCity.Spreadsheet.LayoutManager)worksheet.Layout).ColumnOutline.Clear(activeColumn, activeColumn + range.ColumnCount - 1);
                                                }
                                            }

                                            for (int i2 = activeColumn; i2 < activeColumn + Math.Min(cr.ColumnCount, ColumnCount) && i2 < ColumnCount; i2++)
                                            {
                                                Columns[i2].DataField = cr[i2 - activeColumn].DataField;
                                                SetColumnWidth(i2, (int)cr[i2 - activeColumn].Width);
                                                SetColumnVisible(i2, cr[i2 - activeColumn].Visible);
                                                SetColumnSizeable(i2, cr[i2 - activeColumn].Resizable);
                                                SetColumnPageBreak(i2, cr[i2 - activeColumn].PageBreak);
                                                SetColumnMerge(i2, cr[i2 - activeColumn].MergePolicy);
                                                if (!needClearAutoSort)
                                                {
                                                    SetColumnSortIndicator(i2, cr[i2 - activeColumn].SortIndicator);
                                                    SetColumnAllowAutoSortInternal(i2, cr[i2 - activeColumn].AllowAutoSort, true);
                                                    SetColumnShowSortIndicator(i2, cr[i2 - activeColumn].ShowSortIndicator);
                                                    SetColumnAllowFilterInternal(i2, cr[i2 - activeColumn].AllowAutoFilter, true);
                                                    if (rowFilter != null)
                                                    {
                                                        FilterColumnDefinition fcd = rowFilter.GetFilterColumnDefinition(i2);
                                                        if (fcd != null)
                                                        {
                                                            if (rowFilter is DefaultRowFilter)
                                                            {
                                                                ((DefaultRowFilter)rowFilter).RemoveColumnInternal(fcd.ColumnIndex, true);
                                                            }
                                                            else
                                                            {
                                                                rowFilter.RemoveColumn(fcd.ColumnIndex);
                                                            }
                                                            rowFilter.AddColumn(fcd.ColumnIndex, cr[i2 - activeColumn].ListBehavior);
                                                        }
                                                    }
                                                }

                                                if (cr[i2 - activeColumn].Collapsed)
                                                {
                                                    RangeGroupModel.Expands(i2, false, false);
                                                }

                                                if (!needClearAutoSort)
                                                {
                                                    SetColumnAutoFilterIndex(i2, cr[i2 - activeColumn].AutoFilterIndex);
                                                    SetColumnAutoSortIndex(i2, cr[i2 - activeColumn].AutoSortIndex);
                                                }
                                            }

                                            if (!needClearAutoSort)
                                            {
                                                if (aci != null && AutoSortEnhancedContextMenu && this.AutoFilterMode == AutoFilterMode.EnhancedContextMenu)
                                                {
                                                    int changedColumn = range.Column - aci.CopiedRange.Column;
                                                    ComplexSortInfo[] sortStates = new ComplexSortInfo[aci.SortState.SortInfos.Length];
                                                    for (int i = 0, count = aci.SortState.SortInfos.Length; i < count; i++)
                                                    {
                                                        sortStates[i] = new ComplexSortInfo(aci.SortState.SortInfos[i]);
                                                        sortStates[i].Index += changedColumn;
                                                    }
                                                    ApplyEnhancedSortInfo(sortStates);
                                                }
                                                else if (range.Row == -1 && HasAutoFilterSort())
                                                {
                                                    CellRange currentAutoSortRange = new CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
                                                    if (range.Contains(currentAutoSortRange))
                                                    {
                                                        EnhancedSortInfo = null;
                                                    }
                                                }
                                            }

                                        }
                                        catch (ArgumentOutOfRangeException)
                                        {
                                            Cursor.Current = oldCursor;
                                        }
                                        Cursor.Current = oldCursor;
                                        pasted = true;
                                    }
                                }
                            }

                            if (flag && data.GetDataPresent(typeof(RowClipInfoRange)))
                            {
                                if (options == 0 || options == ClipboardPasteOptions.Formatting)
                                {
                                    RowClipInfoRange rr = (RowClipInfoRange)data.GetData(typeof(RowClipInfoRange));

                                    if (rr != null)
                                    {
                                        Cursor oldCursor = Cursor.Current;

                                        if (oldCursor != Cursors.WaitCursor)
                                        {
                                            Cursor.Current = Cursors.WaitCursor;
                                        }

                                        try
                                        {
                                            RangeGroupInfo rowsGroupInfo = null;
                                            if (activeColumn == 0 && data.GetDataPresent(typeof(RangeGroupInfo[])))
                                            {
                                                rowsGroupInfo = ((RangeGroupInfo[])data.GetData(typeof(RangeGroupInfo[])))[0];
                                                if (rowsGroupInfo != null && rowsGroupInfo.HasChildren())
                                                {
                                                    RangeGroupModel.Expands(activeRow, rowsGroupInfo.Length, true, true);
                                                }
                                            }

                                            if (rowsGroupInfo != null && rowsGroupInfo.HasChildren())
                                            {
                                                if (activeColumn == 0)
                                                {
                                                    RangeGroupModel.PasteGroup(rowsGroupInfo, activeRow, true);
                                                }
                                                else if (range.RowCount != -1)
                                                {
                                                    if (RangeGroupModel is WorkSheetRangeGroupModel)
                                                        ((WorkSheetRangeGroupModel)RangeGroupModel).PasteGroupInternal(new RangeGroupInfo(activeRow, activeRow + range.RowCount - 1, null), activeRow, true, isRedoUndo);
                                                    else
                                                        RangeGroupModel.PasteGroup(new RangeGroupInfo(activeRow, activeRow + range.RowCount - 1, null), activeRow, true);
                                                }
                                            }
                                            else
                                            {
                                                if (rowsGroupInfo == null)
                                                {
                                                    ((GrapeCity.Spreadsheet.LayoutManager)worksheet.Layout).RowOutline.Clear(activeRow, activeRow + range.RowCount - 1);
                                                }
                                            }
                                            bool autoRowHeightLegacyBehavior = _spread != null && ((_spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0);
                                            for (int i = activeRow; i < Math.Min(activeRow + rr.RowCount, RowCount); i++)
                                            {
                                                RowClipInfo rowClipInfo = rr[i - activeRow];
                                                if (autoRowHeightLegacyBehavior && !rowClipInfo.HasCustomHeight)
                                                {
                                                    SetViewRowHeight(i, (int)rowClipInfo.Height);
                                                }
                                                else
                                                    SetRowHeight(i, (int)rowClipInfo.Height);
                                                SetRowVisible(i, rowClipInfo.Visible);
                                                SetRowSizeable(i, rowClipInfo.Resizable);
                                                SetRowPageBreak(i, rowClipInfo.PageBreak);
                                                SetRowMerge(i, rowClipInfo.MergePolicy);
                                                SetRowErrorText(i, rowClipInfo.ErrorText);
                                                if (rowClipInfo.Collapsed)
                                                {
                                                    RangeGroupModel.Expands(i, true, false);
                                                }
                                            }
                                        }
                                        catch (ArgumentOutOfRangeException)
                                        {
                                            Cursor.Current = oldCursor;
                                        }
                                        Cursor.Current = oldCursor;
                                        pasted = true;
                                    }

                                }
                            }




                            if (data.GetDataPresent(typeof(CellInfoRange))) ci = (CellInfoRange)data.GetData(typeof(CellInfoRange));
                        }
                        catch (InvalidCastException)
                        {
                            ci = null;
                        }
                        if (ci != null && (options == 0 || options == ClipboardPasteOptions.Values || options == ClipboardPasteOptions.Formatting || options == ClipboardPasteOptions.Formulas || options == ClipboardPasteOptions.AsLink))
                        {
                            Cursor oldCursor = Cursor.Current;

                            if (oldCursor != Cursors.WaitCursor)
                            {
                                Cursor.Current = Cursors.WaitCursor;
                            }

                            if (SelectionCount >= 1)
                            {
                                CellRange selectionRange = GetSelection(0);
                                int mode_selectionRow = (selectionRange.Row == -1 ? 0 : selectionRange.Row);
                                int mode_selectionColumn = (selectionRange.Column == -1 ? 0 : selectionRange.Column);
                                int mode_rows = (selectionRange.RowCount == -1) ? RowCount : selectionRange.RowCount;
                                int mode_columns = (selectionRange.ColumnCount == -1) ? ColumnCount : selectionRange.ColumnCount;
                                if (!isRedoUndo && spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).ClipboardPasteToFill
                                    && ci.ColumnCount == 1 && ci.RowCount == 1
                                    && selectionRange != null
                                    && (mode_columns > 1 || mode_rows > 1))
                                {
                                    if (clipboardOperation || isRedoUndo) worksheet.BeginClipboardOperation();
                                    int targetColumn, targetRow;
                                    GrapeCity.Spreadsheet.Worksheet refWorkbook = null;
                                    GrapeCity.Spreadsheet.ManipulationOptions opt;
                                    if (manipulationOptions == 0)
                                    {
                                        switch (options)
                                        {
                                            case ClipboardPasteOptions.Formatting:
                                                opt = GrapeCity.Spreadsheet.ManipulationOptions.Styles | GrapeCity.Spreadsheet.ManipulationOptions.NumberFormats | GrapeCity.Spreadsheet.ManipulationOptions.RowColumnInfo;
                                                break;
                                            case ClipboardPasteOptions.All:
                                                opt = GrapeCity.Spreadsheet.ManipulationOptions.Data | GrapeCity.Spreadsheet.ManipulationOptions.Styles | GrapeCity.Spreadsheet.ManipulationOptions.NumberFormats | GrapeCity.Spreadsheet.ManipulationOptions.RowColumnInfo
                                                     | GrapeCity.Spreadsheet.ManipulationOptions.ConditionalFormats;
                                                break;
                                            default:
                                                opt = GrapeCity.Spreadsheet.ManipulationOptions.Data | GrapeCity.Spreadsheet.ManipulationOptions.RowColumnInfo | (GrapeCity.Spreadsheet.ManipulationOptions)CellManipulationOptions;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        opt = (GrapeCity.Spreadsheet.ManipulationOptions)manipulationOptions;
                                    }

                                    if (isCut)
                                    {
                                        if (options == 0 || options == ClipboardPasteOptions.Formatting)
                                        {
                                            CellInfo _cell = ci[0, 0];
                                            int cell_rowSpan = _cell.RowSpan, cell_colSpan = _cell.ColumnSpan;
                                            int spanColumns = (mode_columns / cell_colSpan + (mode_columns % cell_colSpan > 0 ? 1 : 0)) * cell_colSpan;
                                            int spanRows = (mode_rows / cell_rowSpan + (mode_rows % cell_rowSpan > 0 ? 1 : 0)) * cell_rowSpan;
                                            ClearRangeSpans(ci, mode_selectionRow, mode_selectionColumn, spanRows, spanColumns, false, false, false, false);
                                        }
                                    }
                                    for (targetRow = mode_selectionRow; targetRow < mode_selectionRow + mode_rows; targetRow++)
                                    {
                                        for (targetColumn = mode_selectionColumn; targetColumn < mode_selectionColumn + mode_columns; targetColumn++)
                                        {
                                            if (useSetStyle)
                                            {
                                                if (!isRedoUndo && Protect && IsBoundsLocked(targetRow, targetColumn, targetRow, targetColumn))
                                                {
                                                    continue;
                                                }
                                                if (stream != null)
                                                {
                                                    refWorkbook = GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream((GrapeCity.Spreadsheet.Worksheet)worksheet,
                                                        targetRow, targetColumn,
                                                        targetRow, targetColumn,
                                                        opt, stream,
                                                        refWorkbook, isCut, false);
                                                }
                                                PasteCellInfoRange(targetRow, targetColumn, 1, 1, ci, options, false, false, false, false, false, excludedList, oldClipboardState, isCut, false, stream != null, false, true);
                                                continue;
                                            }
                                            PasteCellInfoRange(targetRow, targetColumn, 1, 1, ci, options, false, false, false, false, false, excludedList, oldClipboardState, isCut, legacyPasteFormat && command != null, false, isRedoUndo, true);
                                            if (legacyPasteFormat && stream != null)
                                            {
                                                if (!isRedoUndo && Protect && IsBoundsLocked(targetRow, targetColumn, targetRow, targetColumn))
                                                {
                                                    continue;
                                                }
                                                refWorkbook = GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream((GrapeCity.Spreadsheet.Worksheet)worksheet,
                                                        targetRow, targetColumn,
                                                        targetRow, targetColumn,
                                                        opt, stream,
                                                        refWorkbook, isCut, false);
                                            }
                                        }
                                    }
                                    if (refWorkbook != null) refWorkbook.Workbook.Close(false, null, true);
                                    worksheet.EndClipboardOperation();
                                    Cursor.Current = oldCursor;
                                    RalraNo _spr = GetFirstOwnerSpread();
                                    if (!pasted && _spr != null)
                                    {
                                        _spr.RaiseClipboardPasted(this, options, range, data);
                                        clipboardPasteRaised = true;
                                    }
                                    batch.TerminateBatching();
                                    return;
                                }
                            }

                            try
                            {
                                if (spreadViews.Count > 0)
                                {
                                    foreach (SpreadView sv in SpreadViews)
                                    {
                                        sv.Owner.SuspendLayout();
                                    }
                                }
                                flag = ci.RowHeader != null &&
                                    (!ci.RowHeader.Equals(this.RowHeader) || ci.RowHeader == null && this.RowHeader != null) &&
                                    ((_clipboardOptions & ClipboardOptions.RowHeaders) == ClipboardOptions.RowHeaders);
                                if (flag)
                                {
                                    flag &= range.Column == -1 || range.ColumnCount == -1
                                        || (range.Row == 0 && range.RowCount == RowCount);
                                }

                                flag3 = ci.ColumnHeader != null &&
                                      (!ci.ColumnHeader.Equals(this.ColumnHeader) || ci.ColumnHeader == null && this.ColumnHeader != null) &&
                                      ((_clipboardOptions & ClipboardOptions.ColumnHeaders) == ClipboardOptions.ColumnHeaders);
                                if (flag3)
                                {
                                    flag3 &= range.Row == -1 || range.RowCount == -1
                                        || (range.Column == 0 && range.ColumnCount == RowCount);
                                }

                                if (clipboardOperation || isRedoUndo)
                                {
                                    worksheet.BeginClipboardOperation();
                                }

                                if (useSetStyle)
                                {
                                    if (flag3)
                                    {
                                        if (options == 0 && this.ColumnHeader.RowCount < ci.ColumnHeader.RowCount)
                                        {
                                            this.ColumnHeader.RowCount = ci.ColumnHeader.RowCount;
                                        }
                                    }

                                    if (flag)
                                    {
                                        if (options == 0 && this.RowHeader.ColumnCount < ci.RowHeader.ColumnCount)
                                        {
                                            this.RowHeader.ColumnCount = ci.RowHeader.ColumnCount;
                                        }
                                    }

                                    if (flag4)
                                    {
                                        if (options == 0 && ci.ColumnFooter != null && this.ColumnFooter.RowCount < ci.ColumnFooter.RowCount)
                                            this.ColumnFooter.RowCount = ci.ColumnFooter.RowCount;
                                    }

                                    if (isCut)
                                    {
                                        if (options == 0 || options == ClipboardPasteOptions.Formatting)
                                        {
                                            ClearRangeSpans(ci, (flag3 ? -1 : activeRow), (flag ? -1 : activeColumn), ci.RowCount, ci.ColumnCount, flag3, flag, false, false);
                                        }
                                    }

                                    GrapeCity.Spreadsheet.Commands.CommandResult result = ExecuteClipboardCommand(command, stream, isRedoUndo, range, options, isCut, manipulationOptions);

                                    PasteCellInfoRange((flag3 ? -1 : activeRow), (flag ? -1 : activeColumn), ci.RowCount, ci.ColumnCount, ci, options, flag, flag3, false, false, flag5, excludedList, oldClipboardState, isCut, false, (command != null || stream != null), false, false);

                                    if (!isRedoUndo && result.Success && result.CustomData != null)
                                    {
                                        //Retarget Converted Formula.
                                        ((GrapeCity.Spreadsheet.Worksheet)worksheet).RetargetStructuredReferenceExpressionInRange(range.Row, range.Column, range.RowCount, range.ColumnCount, (Dictionary<string, GrapeCity.Spreadsheet.Table>)result.CustomData);
                                    }

                                    if (!isRedoUndo)
                                    {
                                        SheetView copiedSheetView = GetFirstOwnerSpread().Sheets.Find(ci.SheetName);
                                        if (copiedSheetView != null && this.worksheet != copiedSheetView.worksheet)
                                        {
                                            this.worksheet.Names.CreateCustomNameWhenClipBoardPaste(range.Row, range.Column, range.RowCount, range.ColumnCount, (GrapeCity.Spreadsheet.Worksheet)copiedSheetView.worksheet);
                                        }
                                    }
                                }
                                else
                                {
                                    bool isUndo =
                                        (legacyPasteFormat && (command as GrapeCity.Spreadsheet.Commands.LegacyClipboardPasteCommand) is GrapeCity.Spreadsheet.Commands.LegacyClipboardPasteCommand clipboardPastCmd && (clipboardPastCmd.ManipulationOptions & GrapeCity.Spreadsheet.ManipulationOptions.Styles) != 0)
                                        || command is GrapeCity.Spreadsheet.Commands.AutoFillCommand;
                                    PasteCellInfoRange((flag3 ? -1 : activeRow), (flag ? -1 : activeColumn), ci.RowCount, ci.ColumnCount, ci, options, flag, flag3, false, false, flag5, excludedList, oldClipboardState, isCut, isUndo, false, isRedoUndo, false);

                                }

                                worksheet.EndClipboardOperation();
                                selectionModel.ClearSelection();
                                var fp = RalraNo;
                                if (flag && flag3)
                                {
                                    if (fp == null || (fp.SelectionBlockOptions & SelectionBlockOptions.Sheet) == SelectionBlockOptions.Sheet)
                                    {
                                        selectionModel.AddSelection(-1, -1, -1, -1);
                                    }
                                }
                                else if (flag)
                                {
                                    if (fp == null || (fp.SelectionBlockOptions & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows)
                                    {
                                        selectionModel.AddSelection(activeRow, -1, ci.RowCount, -1);
                                    }
                                }
                                else if (flag3)
                                {
                                    if (fp == null || (fp.SelectionBlockOptions & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                                    {
                                        selectionModel.AddSelection(-1, activeColumn, -1, ci.ColumnCount);
                                    }
                                }
                                else
                                {
                                    if (fp == null || (fp.SelectionBlockOptions & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                                    {
                                        selectionModel.AddSelection(activeRow, activeColumn, ci.RowCount, ci.ColumnCount);
                                    }
                                }

                                if (range.Row != activeRow || range.Column != activeColumn ||
                                    range.RowCount != ci.RowCount || range.ColumnCount != ci.ColumnCount)
                                {
                                    range = new CellRange(flag3 ? -1 : activeRow, flag ? -1 : activeColumn, flag3 ? -1 : ci.RowCount, flag ? -1 : ci.ColumnCount);
                                }
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                Cursor.Current = oldCursor;
                            }
                            finally
                            {
                                if (spreadViews.Count > 0)
                                {
                                    foreach (SpreadView sv in SpreadViews)
                                    {
                                        sv.Owner.ResumeLayout();
                                    }
                                }
                            }

                            Cursor.Current = oldCursor;
                            pasted = true;
                        }
                        else if (options == ClipboardPasteOptions.AsString || options == 0 || options == ClipboardPasteOptions.Values || options == ClipboardPasteOptions.AsStringSkipHidden)
                        {
                            if (data.GetDataPresent(DataFormats.StringFormat))
                            {
                                clipText = (string)data.GetData(DataFormats.StringFormat);
                            }
                            else if (data.GetDataPresent(DataFormats.UnicodeText))
                            {
                                clipText = (string)data.GetData(DataFormats.UnicodeText);
                            }
                            else if (data.GetDataPresent(DataFormats.OemText))
                            {
                                clipText = (string)data.GetData(DataFormats.OemText);
                            }
                            else if (data.GetDataPresent(DataFormats.Text))
                            {
                                clipText = (string)data.GetData(DataFormats.Text);
                            }

                            if (clipText != null && clipText.Length > 0)
                            {
                                clipText = PrepareClipboardText(options, clipText, ref rows, ref columns);
                                bool skipHidden = options == ClipboardPasteOptions.AsStringSkipHidden;
                                if (skipHidden)
                                {
                                    int hiddenRows = 0;
                                    int hiddenColumns = 0;
                                    int sheetRowCount = RowCount;
                                    int sheetColumnCount = ColumnCount;
                                    for (int hiddenRow = range.Row; hiddenRow < range.Row + rows + hiddenRows && hiddenRow < sheetRowCount; hiddenRow++)
                                    {
                                        if (!GetRowVisible(hiddenRow) || GetRowHeight(hiddenRow) == 0)
                                        {
                                            hiddenRows++;
                                        }
                                    }
                                    for (int hiddenColumn = range.Column; hiddenColumn < range.Column + columns + hiddenColumns && hiddenColumn < sheetColumnCount; hiddenColumn++)
                                    {
                                        if (!GetColumnVisible(hiddenColumn) || GetColumnWidth(hiddenColumn) == 0)
                                        {
                                            hiddenColumns++;
                                        }
                                    }
                                    rows += hiddenRows;
                                    columns += hiddenColumns;
                                    int maxRows = RowCount + (flag3 ? ColumnHeaderRowCount : 0) + (flag4 ? ColumnFooterRowCount : 0);
                                    int maxColumns = ColumnCount + (flag ? RowHeaderColumnCount : 0);
                                    if (rows > maxRows)
                                    {
                                        rows = maxRows;
                                    }
                                    if (columns > maxColumns)
                                    {
                                        columns = maxColumns;
                                    }
                                }
                                asFillRange = spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).ClipboardPasteToFill;
                                fillRange = range;
                                if (range.RowCount != -1 && range.RowCount != rows)
                                {
                                    range = new CellRange(range.Row, range.Column, Math.Min(rows, RowCount - range.Row), range.ColumnCount);
                                }
                                if (range.ColumnCount != -1 && range.ColumnCount != columns)
                                {
                                    range = new CellRange(range.Row, range.Column, range.RowCount, Math.Min(columns, ColumnCount - range.Column));
                                }

                                if (columns == 1 && rows == 1 && clipText != null && clipText.Length != 0 && clipText[0] == '=' && spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null && ((SpreadView)spreadViews[0]).Owner.AllowUserFormulasInternal)
                                {
                                    try
                                    {
                                        SetFormula(activeRow, activeColumn, clipText.Remove(0, 1));
                                        ((SpreadView)spreadViews[0]).Owner.RaiseUserFormulaEntered((SpreadView)spreadViews[0], activeRow, activeColumn);
                                    }
                                    catch (ParseException)
                                    {
                                        SetText(activeRow, activeColumn, clipText);
                                    }
                                }
                                else
                                {
                                    StringBuilder text = new StringBuilder();
                                    int headerRows = ColumnHeaderVisible ? ColumnHeaderRowCount : 0;
                                    int headerColumns = RowHeaderVisible ? RowHeaderColumnCount : 0;
                                    int maxFieldCount = 0;
                                    int firstDataLine = 0;
                                    string[] lines = SpreadSerializer.ReadTextAsTabRows(clipText, "\r\n", "\t", null);
                                    if (flag3)
                                    {
                                        try
                                        {
                                            int lineCount = Math.Min(lines.Length, headerRows);
                                            for (int n = 0; n < lineCount; n++)
                                            {
                                                text.AppendLine(flag ? SpreadSerializer.SkipTabFields(lines[n], headerColumns) : lines[n]);
                                            }
                                            SpreadSerializer.PasteTextWithOptions(this, 0, activeColumn, lineCount, columns, false, false, true, false, text.ToString(), "\r\n", "\t", null, false, false, false, false, skipHidden);
                                            rows -= lineCount;
                                            lineCount = lines.Length;
                                            text = new StringBuilder();
                                            clipText = null;
                                            int footerRows = ColumnFooterVisible ? this.ColumnFooter.RowCount : 0;
                                            if (lineCount - headerRows > 0)
                                            {
                                                int footerStart = Math.Max(headerRows, lineCount - footerRows);
                                                for (int n = footerStart; n < lineCount; n++)
                                                {
                                                    text.AppendLine(flag ? SpreadSerializer.SkipTabFields(lines[n], headerColumns) : lines[n]);
                                                }
                                                int footerCount = Math.Min(footerRows, lineCount - footerStart);
                                                SpreadSerializer.PasteTextWithOptions(this, 0, activeColumn, footerCount, columns, false, false, false, true, text.ToString(), "\r\n", "\t", null, false, false, false, false, skipHidden);
                                                lineCount = footerStart;
                                                rows -= footerCount;
                                                text = new StringBuilder();
                                                for (int n = headerRows; n < lineCount; n++)
                                                {
                                                    text.AppendLine(lines[n]);
                                                }
                                                clipText = text.ToString();
                                                firstDataLine = headerRows;
                                            }
                                            else
                                            {
                                                batch.TerminateBatching();
                                                return;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    if (flag)
                                    {
                                        text = new StringBuilder();
                                        try
                                        {
                                            StringBuilder dataText = new StringBuilder();
                                            for (int n = firstDataLine; n < Math.Min(lines.Length, RowCount + firstDataLine); n++)
                                            {
                                                string[] fields = SpreadSerializer.ParseFirstRow(lines[n], "\r\n", "\t", null);
                                                maxFieldCount = Math.Max(maxFieldCount, fields.Length);
                                                int headerFieldCount = Math.Min(fields.Length, headerColumns);
                                                for (int field = 0; field < headerFieldCount; field++)
                                                {
                                                    text.Append(fields[field]);
                                                    if (field < headerFieldCount - 1)
                                                    {
                                                        text.Append("\t");
                                                    }
                                                }
                                                for (int field = headerFieldCount; field < fields.Length; field++)
                                                {
                                                    dataText.Append(fields[field]);
                                                    if (field < fields.Length - 1)
                                                    {
                                                        dataText.Append("\t");
                                                    }
                                                }
                                                text.AppendLine();
                                                dataText.AppendLine();
                                            }
                                            clipText = dataText.ToString();
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            SpreadSerializer.PasteTextWithOptions(this, activeRow, 0, rows, Math.Min(maxFieldCount, headerColumns), false, true, false, false, text.ToString(), "\r\n", "\t", null, false, false, false, false, skipHidden);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    try
                                    {
                                        SpreadSerializer.PasteTextWithOptions(this, activeRow, activeColumn, rows, columns, false, false, false, false, clipText, "\r\n", "\t", null, false, false, false, false, skipHidden);
                                        int fillColumns = fillRange.Column == -1 ? ColumnCount : fillRange.ColumnCount;
                                        int fillRows = fillRange.Row == -1 ? RowCount : fillRange.RowCount;
                                        if (asFillRange && rows == 1 && columns == 1 && (fillColumns > 1 || fillRows > 1))
                                        {
                                            int fillStartRow = fillRange.Row == -1 ? 0 : fillRange.Row;
                                            int fillStartColumn = fillRange.Column == -1 ? 0 : fillRange.Column;
                                            for (int fillRow = fillStartRow; fillRow < fillStartRow + fillRows; fillRow++)
                                            {
                                                for (int fillColumn = fillStartColumn; fillColumn < fillStartColumn + fillColumns; fillColumn++)
                                                {
                                                    if (fillRow != fillStartRow || fillColumn != fillStartColumn)
                                                    {
                                                        SpreadSerializer.PasteTextWithOptions(this, fillRow, fillColumn, 1, 1, false, false, false, false, clipText, "\r\n", "\t", null, false, false, false, false, skipHidden);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                if (asFillRange)
                                {
                                    selectionModel.SetSelection(fillRange.Row, fillRange.Column, fillRange.RowCount, fillRange.ColumnCount);
                                }
                                else
                                {
                                    selectionModel.SetSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                                }
                                pasted = true;
                            }
                            else if (clipText != null && clipText.Length == 0 && options != ClipboardPasteOptions.Shape && !IsRangeLocked(range))
                            {
                                int clearColumns = range.Column == -1 ? ColumnCount : range.ColumnCount;
                                int clearRows = range.Row == -1 ? RowCount : range.RowCount;
                                int clearRow = range.Row == -1 ? 0 : range.Row;
                                int clearColumn = range.Column == -1 ? 0 : range.Column;
                                ClearRangeCore(clearRow, clearColumn, clearRows, clearColumns, true, options == ClipboardPasteOptions.AsStringSkipHidden ? ClipboardCopyOptions.AsStringSkipHidden : ClipboardCopyOptions.AsString, true, false);
                                pasted = true;
                            }
                        }

                        if (!useSetStyle && legacyPasteFormat)
                        {
                            ExecuteClipboardCommand(command, stream, isRedoUndo, range, options, isCut, manipulationOptions);
                            int firstViewRow = range.Row == -1 ? 0 : range.Row;
                            int lastViewRow = range.Row == -1 ? RowCount - 1 : range.Row2;
                            for (int viewRow = firstViewRow; viewRow <= lastViewRow; viewRow++)
                            {
                                EndPasteEdits(options, GetModelRowFromViewRow(viewRow), viewRow);
                            }
                        }
                    }
                    finally
                    {
                        // restore affected table views
                        for (int i = oldClipboardState.Count - 1; i >= 0; i--)
                        {
                            TableView affectedTableView = oldClipboardState[i];
                            affectedTableView.IgnoreCheckColumnName = ignoreList[i];

                            affectedTableView.SyncColumnNames(true, true, false, true);
                            bool[] headerIsDefaultName;
                            if (range.Contains(affectedTableView.DataRange) | isRedoUndo &&
                                cachedTableColumnNames.TryGetValue(affectedTableView.Name, out headerIsDefaultName))
                            {
                                for (int i2 = 0, count = headerIsDefaultName.Length; i2 < count; i2++)
                                {
                                    if (headerIsDefaultName[i2])
                                    {
                                        affectedTableView.SetAutoGeneratedName(i2, headerIsDefaultName[i2]);
                                    }
                                }
                            }
                        }
                        if (!isRedoUndo && worksheet.performingClipboardOperation)
                        {
                            (((GrapeCity.Spreadsheet.Worksheet)worksheet).Tables as GrapeCity.Spreadsheet.Win.SpreadTables).RegenerateColumnNamesForTablesInRange((GrapeCity.Spreadsheet.Worksheet)worksheet, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
                        }
                        RefreshSpreadViews();


                        if (_spread != null)
                        {
                            var view = _spread.ActiveView;
                            view.UpdateFormulaTextBox(false);
                            if (useSetStyle)
                            {
                                if (clipboardCopyOptions == 0 || clipboardCopyOptions == ClipboardCopyOptions.Formatting)
                                {
                                    view.SetAutoImeMode();
                                    view.ApplyImeMode();
                                }
                            }
                        }
                    }

                    if (options == ClipboardPasteOptions.Shape || options == 0)
                    {
                        if (data.GetDataPresent(SpreadChartClipboardInfo.ClipboardFormat.Name))
                        {
                            SpreadChartClipboardInfo charts = (SpreadChartClipboardInfo)data.GetData(SpreadChartClipboardInfo.ClipboardFormat.Name);
                            PasteCharts(charts, range.Row, range.Column, null);
                            pasted = true;
                        }
                    }

                    // reset back dataRangeAndClone table names
                    if (dataRangeAndClone != null)
                    {
                        bool _isCopiedTable = worksheet.WorkbookImpl.BackupIsCopiedTable();
                        foreach (KeyValuePair<ITableRange, ITableRange> keyValue in dataRangeAndClone)
                        {
                            TableView original = (TableView)keyValue.Key, clone = (TableView)keyValue.Value;
                            string tmp = original.Name;
                            original.Name = original.originalName;
                            clone.Name = tmp;
                        }

                        if (!isRedoUndo && isCut && savedAutoFilterTableList != null && savedAutoFilterTableList.Count > 0)
                        {
                            foreach (TableView tableView in savedAutoFilterTableList)
                            {
                                if (tableView.BoundTable?.AutoFilter != null)
                                {
                                    tableView.BoundTable.AutoFilter.ShowAllData(true);
                                }
                            }
                        }
                        worksheet.WorkbookImpl.RestoreIsCopiedTable(_isCopiedTable);
                    }

                }
                if (options != ClipboardPasteOptions.Shape && rowFilter != null)
                {
                    if (!(rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)rowFilter).IsManual)
                    {
                        foreach (int columnIndex in rowFilter.GetFilteredColumnIndexes())
                        {
                            string columnFilterBy = rowFilter.GetColumnFilterBy(columnIndex);
                            if (columnFilterBy != null && columnFilterBy.Length > 0)
                            {
                                AutoFilterColumn(GetViewColumnFromModelColumn(columnIndex), columnFilterBy, 0);
                            }
                        }
                    }
                }

                if (pasted && spreadViews.Count > 0 && ((SpreadView)spreadViews[0]).Owner != null)
                {
                    ((SpreadView)spreadViews[0]).Owner.RaiseClipboardPasted(this, options, asFillRange ? fillRange : range, data);
                    clipboardPasteRaised = true;
                }
            }
            finally
            {
                batch.TerminateBatching();
                if (defaultDataModel != null) defaultDataModel.SuspendFireChanged = _suspendFireChanged;
            }
            if (_spread != null && _spread.HasUIManager())
            {
                _spread.RefreshState(GrapeCity.Spreadsheet.UI.StateType.Cell);
            }
        }
    }
}
