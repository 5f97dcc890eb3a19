using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// The worksheet behind a sheet view: a grid worksheet that knows the sheet view showing it and the
/// grid models bound to it (data, styles), and keeps the grid's style ids, header areas and layout
/// in step with the worksheet model.
/// </summary>
internal sealed partial class SpreadWorksheet2 : SpreadWorksheet
{
    private uint suspendCount;

    internal SpreadWorksheet2(Factory factory, string name, WorksheetType type, SpreadWorkbookImpl workbook)
        : base(workbook, name, type)
    {
    }

    #region the grid objects of the sheet

    /// <summary>The sheet view that shows this worksheet (null while none does).</summary>
    internal SheetView SheetView { get; set; }

    /// <summary>The grid workbook of the sheet.</summary>
    internal SpreadWorkbookImpl WorkbookImpl => Workbook as SpreadWorkbookImpl;

    /// <summary>The workbook set of the sheet's workbook, as the grid makes it.</summary>
    internal CustomWorkbookSet OwnerWorkbookSet => (WorkbookImpl != null ? WorkbookImpl.WorkbookSet : WorkbookSet) as CustomWorkbookSet;

    /// <summary>The grid data model bound to the sheet.</summary>
    internal WorksheetDataModel DataModel { get; set; }

    /// <summary>The grid style model bound to the sheet.</summary>
    internal WorksheetStyleModel StyleModel { get; set; }

    /// <summary>The layout of the sheet (sizes, hidden rows, merges, panes) as the grid's factory makes it.</summary>
    internal SpreadWinLayoutManager Layout => LayoutManager as SpreadWinLayoutManager;

    /// <summary>The zoom the sheet is shown with (1 is 100 %).</summary>
    internal float ZoomFactor
    {
        get { return (float)View.Zoom; }
        set { View.Zoom = value; }
    }

    /// <summary>True when the sheet was made without a name, so the grid may name it after its view.</summary>
    internal bool AllowAutoRename { get; set; }

    /// <summary>True for a sheet the grid keeps for itself (very hidden, not listed to the user).</summary>
    internal bool NameHidden { get; set; }

    /// <summary>
    /// Shows or hides the sheet; with <paramref name="notify"/> the sheet tabs are drawn again.
    /// </summary>
    internal void SetVisibility(SheetVisibility visibility, bool notify = false)
    {
        if (Visible == visibility)
            return;
        Visible = visibility;
        if (notify)
            WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip);
    }

    /// <summary>
    /// Draws a forecast table just written on the sheet as the forecast dialog's chart: headers and values for the
    /// series, the timeline column for the categories, placed one column right of the table.
    /// </summary>
    protected internal override void OnCreateForecastWorksheet(bool lineChart, Reference range, string labels)
    {
        SheetView view = SheetView;
        if (view == null)
            return;
        int x = 0;
        for (int c = 0; c <= range.Column2 + 1; c++)
            x += view.GetColumnWidth(c);
        var values = new Reference(range.Row, range.Column + 1, range.Row2, range.Column2);
        var timeline = new Reference(range.Row + 1, range.Column, range.Row2, range.Column);
        ForecastDialog.CreateForecastChart(lineChart, view, values, timeline, new Rectangle(x, view.GetRowHeight(0), 650, 370), true, labels);
    }

    #endregion

    #region updates and release

    /// <summary>Holds back the grid's updates of the sheet (nested).</summary>
    internal void SuspendUpdates()
    {
        suspendCount++;
    }

    /// <summary>Ends one <see cref="SuspendUpdates"/>.</summary>
    internal void ResumeUpdates()
    {
        if (suspendCount > 0)
            suspendCount--;
    }

    /// <summary>True while updates are held back.</summary>
    internal bool IsUpdateSuspended => suspendCount > 0;

    /// <summary>Lets go of the grid objects bound to the sheet (after its view moved to another sheet).</summary>
    internal void ReleaseResources()
    {
        DataModel = null;
        StyleModel = null;
        SheetView = null;
    }

    /// <summary>Releases the sheet and takes it out of its workbook.</summary>
    internal void DeleteSheet(bool notify = true)
    {
        ReleaseResources();
        SpreadWorkbookImpl book = WorkbookImpl;
        if (book != null && book.Worksheets.IndexOf(this) >= 0)
        {
            book.RemoveWorksheet(this);
            if (notify)
                WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip);
        }
    }

    #endregion

    #region style ids of the grid models

    /// <summary>
    /// Puts a style id changed by a cell, row or column of the grid into the style model it belongs
    /// to (through a group model's mapping to its target), and lets the model tell its listeners:
    /// <paramref name="changedProperties"/> are the style property flags that changed.
    /// </summary>
    internal void ApplyStyleId(int row, int column, int oldStyleId, int newStyleId, ISheetStyleModel styleModel, bool isGroupModel, int changedProperties = -1, bool cellTypeChanged = false, bool numberFormatChanged = false, bool fireEvent = true)
    {
        if (oldStyleId == newStyleId)
            return;
        WorksheetStyleModel worksheetStyleModel = styleModel as WorksheetStyleModel;
        if (isGroupModel)
        {
            GroupStyleModel groupStyleModel = (GroupStyleModel)styleModel;
            worksheetStyleModel = groupStyleModel.Target as WorksheetStyleModel;
            if (row <= -1 || !groupStyleModel.IsMapped())
            {
                worksheetStyleModel.SetStyleId(row, column, newStyleId, numberFormatChanged);
            }
            else
            {
                MapGroupIndex(ref row, ref column, groupStyleModel);
                if (row >= 0)
                    worksheetStyleModel.SetStyleId(row, column, newStyleId, numberFormatChanged);
            }
            if (fireEvent)
                worksheetStyleModel.FireChangedEvent(row, column, true, cellTypeChanged, changedProperties, 1, 1);
        }
        else if (worksheetStyleModel != null)
        {
            worksheetStyleModel.SetStyleId(row, column, newStyleId, numberFormatChanged);
            if (fireEvent)
                worksheetStyleModel.FireChangedEvent(row, column, true, cellTypeChanged, changedProperties, 1, 1);
        }
        else
        {
            SubDefaultSheetStyleModel subStyleModel = styleModel as SubDefaultSheetStyleModel;
            if (subStyleModel != null)
            {
                subStyleModel.SetStyleId(row, column, newStyleId, numberFormatChanged);
                if (fireEvent)
                    subStyleModel.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated, 0);
            }
        }
    }

    /// <summary>
    /// Maps a row of a group model to the row of its target model (-1, -1 when the row stands for a
    /// group header or footer, which has no target row).
    /// </summary>
    internal void MapGroupIndex(ref int row, ref int column, GroupStyleModel model)
    {
        if (model != null && model.IsMapped())
        {
            row = ((IMapperSupport)model).Mapper.GetIndex(row);
            if (row == -1 || row == -2)
            {
                row = -1;
                column = -1;
            }
        }
    }

    #endregion
}
