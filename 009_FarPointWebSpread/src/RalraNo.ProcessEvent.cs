/*
 * Handles postback commands and client-posted state for the spread control. ProcessEvent splits a
 * comma-separated command string into a name and up to two integer arguments. Except for Cancel,
 * it first calls OnUpdate, then dispatches to handlers for paging, editing, sorting, sheet tabs,
 * child views, column moves and grouping. The parsed client document in xmlDoc is shared state:
 * ProcessEvent reads it for Delete, UpdateView copies widths, heights, cells, selection, active
 * cell and scroll offsets from it, and ClearXMLData drops it once a valid event has been handled.
 * Paging keeps two values in step: StartPage, the first page in the pager's window of
 * Pager.PageCount pages, and TopRow; DoDataPage always finishes in GotoPage.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;
using System.Xml;
using System.Reflection;
using FarPoint.CalcEngine;
using System.Web.Hosting;
using System.Web;

using ExcelLite = FarPoint.Excel;
using FarPoint.Excel;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Design;
using FarPoint.PDF;
using System.Security.Permissions;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents a FarPoint Spread control for ASP.NET.
    /// </summary>
#pragma warning disable 184
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        /// <summary>
        /// Parses an event argument of the form "Command,arg1,arg2" and runs it. For example,
        /// "CellClick,3,5" gives command CellClick with arg1 3 and arg2 5, and "Next" leaves both
        /// arguments at -1. A null id does nothing.
        /// </summary>
        private void ProcessEvent(string id)
        {
            if (id == null)
            {
                return;
            }

            // -1 stands for a missing or unreadable argument, and handlers such as Edit test for
            // it.
            string command = null;
            int arg1 = -1;
            int arg2 = -1;

            string[] parts = id.Split(',');
            if (parts.Length > 0)
            {
                command = parts[0];
            }
            else
            {
                command = id;
            }

            // A bad number does not abort the event; the argument just stays -1. So "Page,x"
            // reaches OnPage(-1), which moves the pager window back one block instead of going to
            // a page.
            if (parts.Length > 1)
            {
                try
                {
                    arg1 = int.Parse(parts[1]);
                }
#pragma warning disable 168
                catch (ArgumentNullException exc)
                {
                }
                catch (OverflowException exc)
                {
                }
                catch (FormatException exc)
                {
                }
#pragma warning restore 168
            }
            if (parts.Length > 2)
            {
                try
                {
                    arg2 = int.Parse(parts[2]);
                }
#pragma warning disable 168
                catch (ArgumentNullException exc)
                {
                }
                catch (OverflowException exc)
                {
                }
                catch (FormatException exc)
                {
                }
#pragma warning restore 168
            }

            // Every command except Cancel refreshes state through OnUpdate before dispatch. Only
            // Select and Update pass their row argument; all others pass -1. deleteNewRow is reset
            // on each event so an earlier Delete cannot leak into this one.
            if (command != "Cancel")
            {
                deleteNewRow = false;
                // For a client-script Delete, the posted state says whether the active row is the
                // client's pending new row (text "newRow"), which sets deleteNewRow. When the
                // firefox flag is set, the element is looked up by its lower-case name.
                if (command == "Delete" && this.EnableClientScript && xmlDoc != null)
                {
                    string stateXPath = "/root/state/activeRow";
                    if (firefox) stateXPath = "/root/state/activerow";
                    XmlNode activeRowNode = xmlDoc.DocumentElement.SelectSingleNode(stateXPath);
                    if (activeRowNode.InnerText != null
                        && activeRowNode.InnerText.Length > 0
                        && activeRowNode.InnerText == "newRow")
                    {
                        deleteNewRow = true;
                    }
                }
                if (command == "Select" || command == "Update")
                {
                    OnUpdate(arg1);
                }
                else
                {
                    OnUpdate(-1);
                }
            }

            // Commands run only when the page is valid. Update, ActiveSpread and UpdateValues need
            // nothing beyond the OnUpdate call above. Any name not listed goes to OnButtonCmd with
            // both arguments.
            if (IsValid == true)
            {
                switch (command)
                {
                    case "Update":
                        break;
                    case "ActiveSpread":
                        break;
                    case "UpdateValues":
                        break;
                    case "SelectView":
                        if (ActiveSheetView != null)
                            OnSelectView(arg1);
                        break;
                    case "ChildView":
                        // ChildView passes the raw second field, a relation name, rather than the
                        // parsed integer.
                        OnChildView(parts[1]);
                        break;
                    case "ExpandView":
                        OnExpandView(arg1);
                        break;
                    case "Edit":
                        // Without a row argument, Edit falls back to the active row of the active
                        // sheet.
                        if (arg1 != -1)
                            OnEdit(arg1);
                        else
                            OnEdit(this.ActiveSheetView.ActiveRow);
                        break;
                    case "Add":
                        OnAdd();
                        break;
                    case "Insert":
                        OnInsert(this.ActiveSheetView.ActiveRow);
                        break;
                    case "Delete":
                        OnDelete(this.ActiveSheetView.ActiveRow);
                        break;
                    case "Cancel":
                        OnCancel();
                        break;
                    case "Next":
                        OnNextPage();
                        break;
                    case "Prev":
                        OnPrevPage();
                        break;
                    case "Page":
                        OnPage(arg1);
                        break;
                    case "First":
                        OnFirstPage();
                        break;
                    case "Last":
                        OnLastPage();
                        break;
                    case "LoadOnDemand":
                        OnLoadOnDemand();
                        break;
                    case "SortColumn":
                        OnSortColumn(arg1);
                        break;
                    case "Select":
                        // A Select command is handled on the server only when client script is off
                        // and the sheet is in single-select mode.
                        if (this.EnableClientScript == false
                            && this.OperationMode == OperationMode.SingleSelect)
                        {
                            OnSelect(arg1);
                        }
                        break;
                    case "ColumnHeaderClick":
                        OnColumnHeaderClick(arg1, arg2);
                        break;
                    case "CellClick":
                        OnCellClick(arg1, arg2);
                        break;
                    case "RowHeaderClick":
                        OnRowHeaderClick(arg1, arg2);
                        break;
                    case "TabLeft":
                        OnTabLeft();
                        break;
                    case "TabRight":
                        OnTabRight();
                        break;
                    case "Print":
                        OnPrint();
                        break;
                    case "MoveCol":
                        // The second field lists the moved columns separated by '+', and arg2 is
                        // the target. Columns are moved one at a time, and the target and the
                        // remaining indices are shifted to match the new layout. For example,
                        // "2+3" to 0 moves 2 to 0, so the target becomes 1, then moves 3 to 1.
                        string[] each = parts[1].Split('+');
                        int target = arg2;
                        int innerTarget = target;
                        int[] intarray = new int[each.Length];
                        for (int inner = 0; inner < intarray.Length; inner++)
                        {
                            intarray[inner] = Convert.ToInt32(each[inner]);
                        }
                        for (int moveInner = 0; moveInner < intarray.Length; moveInner++)
                        {
                            int moveSelected = intarray[moveInner];
                            MoveColumn(moveSelected, target);
                            innerTarget = target;
                            if (target <= moveSelected)
                            {
                                target++;
                            }
                            else
                            {// decrease values by one for remaining
                                for (int compInner = moveInner; compInner < intarray.Length; compInner++)
                                {
                                    if (intarray[compInner] < target)
                                    {
                                        intarray[compInner]--;
                                    }
                                }
                            }
                        }
                        // In Normal mode the moved block is reselected. The start column is
                        // innerTarget - count + 1, minus one when the block went right. For "2+3"
                        // to 0, innerTarget is 1 and the start is 1-2+1 = 0, so columns 0 and 1.
                        // For "1+2" to 5, the start is 5-2+1-1 = 3, so columns 3 and 4.
                        if (this.ActiveSheetView != null && intarray.Length > 0 && this.OperationMode == OperationMode.Normal)
                        {
                            int addition = innerTarget <= intarray[intarray.Length - 1] ? 0 : -1;
                            this.ActiveSheetView.SelectionModel.AddSelection(-1, innerTarget - intarray.Length + 1 + addition, -1, intarray.Length);
                        }
                        break;
                    case "Group":
                        // Each '+'-separated column in the second field is grouped at position
                        // arg2, one call per column and in list order.
                        string[] groupCols = parts[1].Split('+');
                        foreach (string groupColString in groupCols)
                        {
                            int groupCol = System.Convert.ToInt32(groupColString);
                            Group(groupCol, arg2, false);
                        }                        
                        break;
                    case "Ungroup":
                        RemoveGroup(arg1, arg2);                        
                        break;
                    case "Regroup":
                        Regroup(arg1, arg2);                        
                        break;
                    case "GroupBar":                        
                        ClickedGroupBar(arg1);                        
                        break;
                    default:
                        OnButtonCmd(command, arg1, arg2);
                        break;
                }
            }

            // The posted client document is dropped only after a valid event. When validation
            // fails, xmlDoc stays in place.
            if (IsValid == true)
            {
                ClearXMLData();
            }
        }

        /// <summary>
        /// After this runs, the Delete check in ProcessEvent and UpdateView see a null document and
        /// skip their client-state work.
        /// </summary>
        private void ClearXMLData()
        {
            this.xmlDoc = null;
        }

        /// <summary>
        /// pageIndex of 0 or more is a page number; -1 moves the pager window back one block and -2
        /// moves it forward one block. Load-on-demand, scroll offsets, selection and the active
        /// cell are reset first. Data-source paging is handed to DoDataPage.
        /// </summary>
        protected void OnPage(int pageIndex)
        {
            LastLoadedRow = 0; 
            if (this.ActiveSheetView.AllowLoadOnDemand)
            {
                this.IncrementLoad = true;
            }
            this.scrollLeft = 0;
            this.scrollTop = 0;
            this.ActiveSheetView.SelectionModel.ClearSelection();
            this.ActiveSheetView.ActiveColumn = -1;
            this.ActiveSheetView.ActiveRow   =-1;
            
            if (this.IsDataSourcePaging)
            {
                this.DoDataPage(pageIndex);
                return;
            }

            // Frozen rows repeat on every page, so a page holds PageSize minus frozen rows of
            // scrolling rows; with Safari and client script, frozen rows count as 0. A size of
            // zero or less becomes RowCount+1, which makes the whole sheet one page.
            int frozenrows = this.safari && this.EnableClientScript ? 0 : this.ActiveSheetView.FrozenRowCount;
            int pageSize = this.ActiveSheetView.PageSize - frozenrows;
            if (pageSize <= 0)
                pageSize = this.ActiveSheetView.RowCount+1;

            if (pageIndex >= 0)
            {
                // For example, PageSize 12 with 2 frozen rows gives pageSize 10, and page 3 sets
                // TopRow to 2+3*10 = 32.
                int newToprow = frozenrows + pageIndex * pageSize;
                this.ActiveSheetView.TopRow = newToprow;
                if (topRowChanged != null)
                {
                    topRowChanged(this, new SpreadCommandEventArgs(this.ActiveSheetView,"TopRowChanged",this.ActiveSheetView.TopRow,null));
                }
               
                // A page past the window moves StartPage forward by whole windows, then clamps it
                // so the window ends at the last page. Example: StartPage 0, PageCount 5, page 7
                // gives StartPage 5. RowCount 82 with pageSize 10 gives 9 pages, and 5 > 9-5
                // clamps StartPage to 4, showing pages 4 to 8.
                if (pageIndex >= this.ActiveSheetView.StartPage + Pager.PageCount)
                {
                    int pageCount=this.Pager.PageCount;
                    this.ActiveSheetView.StartPage += pageCount * ((pageIndex - this.ActiveSheetView.StartPage) / pageCount);
                    int totalPage = 0;
                    totalPage = this.ActiveSheetView.RowCount / pageSize;
                    if (this.ActiveSheetView.RowCount % pageSize > 0)
                    {
                        totalPage++;
                    }
                    if (this.ActiveSheetView.StartPage > totalPage - pageCount)
                    {
                        this.ActiveSheetView.StartPage = totalPage -pageCount;
                    }
                }
            }
            else if (pageIndex == -1)
            {
                // The window moves back one block, but not below 0. The top row's page is rounded
                // up here. If that page is no longer in the window, the view jumps to the window's
                // last page. Example: StartPage 10, PageCount 5 becomes 5; TopRow 100 with
                // pageSize 10 is page 10, outside 5 to 9, so it moves to page 9.
                int newStartPage = this.ActiveSheetView.StartPage - Pager.PageCount;
                if (newStartPage < 0)
                {
                    newStartPage = 0;
                }
                this.ActiveSheetView.StartPage = newStartPage;

                int topRowPage = this.ActiveSheetView.TopRow/pageSize;
                if (this.ActiveSheetView.TopRow % pageSize > 0)
                {
                    topRowPage++;
                }

                // only change the pager in the server case when the toprow isn't displayed
                if (topRowPage < this.ActiveSheetView.StartPage || topRowPage >= this.ActiveSheetView.StartPage + Pager.PageCount)
                {
                    int origTopRow = this.ActiveSheetView.TopRow;
                    pageIndex = this.ActiveSheetView.StartPage + Pager.PageCount - 1;
                    int newToprow = frozenrows + pageIndex * pageSize;
                    this.ActiveSheetView.TopRow = newToprow;
                    // The TopRowChanged event fires only when the top row actually moved.
                    if (topRowChanged != null && origTopRow != this.ActiveSheetView.TopRow)
                    {
                        topRowChanged(this, new SpreadCommandEventArgs(this.ActiveSheetView, "TopRowChanged", this.ActiveSheetView.TopRow, null));
                    }
                }
            }
            else if(pageIndex == -2)
            {
                // The window moves forward one block, clamped so its last page is the final page.
                // The top row's page is rounded down here. If it falls outside the window, the
                // view jumps to the window's first page.
                this.ActiveSheetView.StartPage += Pager.PageCount;
                
                int totalPage = 0;

                totalPage = this.ActiveSheetView.RowCount / pageSize;
                if (this.ActiveSheetView.RowCount % pageSize > 0)
                {
                    totalPage++;
                }
                if (this.ActiveSheetView.StartPage > totalPage - Pager.PageCount)
                {
                    this.ActiveSheetView.StartPage = totalPage - Pager.PageCount;
                }

                int topRowPage = this.ActiveSheetView.TopRow/pageSize;
                if (topRowPage < this.ActiveSheetView.StartPage || topRowPage >= this.ActiveSheetView.StartPage + Pager.PageCount)
                {
                    int origTopRow = this.ActiveSheetView.TopRow;
                    pageIndex = this.ActiveSheetView.StartPage;
                    int newToprow = frozenrows + pageIndex * pageSize;
                    this.ActiveSheetView.TopRow = newToprow;
                    if (topRowChanged != null && origTopRow != this.ActiveSheetView.TopRow)
                    {
                        topRowChanged(this, new SpreadCommandEventArgs(this.ActiveSheetView, "TopRowChanged", this.ActiveSheetView.TopRow, null));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same window rules as OnPage for data-source paging, but with the full PageSize,
        /// since frozen rows are not subtracted, and with TotalRowCount instead of RowCount. It
        /// only adjusts StartPage and sometimes pageIndex; GotoPage does the actual move.
        /// </summary>
        private void DoDataPage(int pageIndex)
        {
            int pageSize = this.ActiveSheetView.PageSize;
            if (pageIndex == -1)
            {
                int newStartPage = this.ActiveSheetView.StartPage - Pager.PageCount;
                if (newStartPage < 0)
                {
                    newStartPage = 0;
                }
                this.ActiveSheetView.StartPage = newStartPage;

                int topRowPage = this.ActiveSheetView.TopRow/pageSize;
                if (this.ActiveSheetView.TopRow % pageSize > 0)
                {
                    topRowPage++;
                }

                // only change the pager in the server case when the toprow isn't displayed
                if (topRowPage <= this.ActiveSheetView.StartPage || topRowPage >= this.ActiveSheetView.StartPage + Pager.PageCount)
                {
                    pageIndex = this.ActiveSheetView.StartPage + Pager.PageCount - 1;
                }
            }
            else if (pageIndex == -2)
            {
                this.ActiveSheetView.StartPage += Pager.PageCount;
                int totalPage = 0;

                totalPage = this.TotalRowCount / pageSize;
                if (this.TotalRowCount % pageSize > 0)
                {
                    totalPage++;
                }
                if (this.ActiveSheetView.StartPage > totalPage - Pager.PageCount)
                {
                    this.ActiveSheetView.StartPage = totalPage - Pager.PageCount;
                }

                int topRowPage = this.ActiveSheetView.TopRow/pageSize;
                if (topRowPage < this.ActiveSheetView.StartPage || topRowPage >= this.ActiveSheetView.StartPage + Pager.PageCount)
                {
                    pageIndex = this.ActiveSheetView.StartPage;                    
                }
            }
            else if (pageIndex < this.ActiveSheetView.StartPage)
            {
                int newStartPage = this.ActiveSheetView.StartPage - Pager.PageCount;
                while (newStartPage > pageIndex)
                {
                    newStartPage -= Pager.PageCount;
                }
                if (newStartPage < 0)
                {
                    newStartPage = 0;
                }
                this.ActiveSheetView.StartPage = newStartPage;                    
            }
            else if (pageIndex >= this.ActiveSheetView.StartPage + Pager.PageCount)
            {
                // For a page after the window, the start advances by whole windows and is clamped
                // against the total page count from TotalRowCount, as in OnPage.
                this.ActiveSheetView.StartPage += Pager.PageCount * ((pageIndex - this.ActiveSheetView.StartPage) / Pager.PageCount);
                int totalPage = 0;

                totalPage = this.TotalRowCount / pageSize;
                if (this.TotalRowCount % pageSize > 0)
                {
                    totalPage++;
                }
                if (this.ActiveSheetView.StartPage > totalPage - Pager.PageCount)
                {
                    this.ActiveSheetView.StartPage = totalPage - Pager.PageCount;
                }
            }

            GotoPage(pageIndex);
        }
        
        /// <summary>
        /// Clamps a proposed top row so paging does not run past the last row, never going below
        /// sv.firstRow. With PageMaxAlign, the last page is filled: RowCount 50, PageSize 12, 2
        /// frozen rows and row 45 give 50-12+2 = 40.
        /// </summary>
        private int AdjustTopRowForMaxAlign(SheetView sv, int row)
        {
            if (sv.PageMaxAlign)
            {
                int frozenrows = this.safari && this.EnableClientScript ? 0 : sv.FrozenRowCount;

                // Make sure the last page does not go over the row count.
                if (row + sv.PageSize - frozenrows > sv.RowCount)
                {
                    row = sv.RowCount - sv.PageSize + frozenrows
                          + sv.firstRow;
                }
                if (row < sv.firstRow)
                {
                    row = sv.firstRow;
                }
            }
            else
            {
                // Without max alignment, the row snaps to a page boundary and frozen rows always
                // count. Example: RowCount 50, PageSize 12, 2 frozen, row 45 gives 50/10*10+2 =
                // 52; since 52 >= 50, it becomes 52-12+2 = 42.
                int frozenrows = sv.FrozenRowCount;
                // Make sure the last page does not go over the row count.
                if (sv.PageSize > frozenrows
                    && row + sv.PageSize - frozenrows > sv.RowCount)
                {
                    row = sv.RowCount / (sv.PageSize - frozenrows)
                          * (sv.PageSize - frozenrows) + frozenrows
                          + sv.firstRow;
                }
                if (row >= sv.RowCount)
                {
                    row = row - sv.PageSize + frozenrows;
                }
                 if (row < sv.firstRow)
                {
                    row = sv.firstRow;
                }
            }
            return row;
        }

        /// <summary>
        /// Moves the active sheet to a page. It does nothing when there are no sheets or no active
        /// sheet. Like OnPage, it resets load-on-demand, selection and the active cell.
        /// </summary>
        public void GotoPage(int pageIndex)
        {
            if (this.sheetViews.Count == 0)
            {
                return;
            }
            SheetView sv = this.ActiveSheetView;
            if (sv == null)
            {
                return;
            }
            this.LastLoadedRow = 0;
            if (this.ActiveSheetView.AllowLoadOnDemand)
            {
                this.IncrementLoad = true;
            }

            this.ActiveSheetView.SelectionModel.ClearSelection();
            this.ActiveSheetView.ActiveColumn = -1;
            this.ActiveSheetView.ActiveRow = -1;

            if (this.IsDataSourcePaging)
            {
                // For data-source paging, the data model's non-public GetPagingSupport method is
                // found by reflection. Its StartRowIndex is set and the data is selected again,
                // and row numbering continues across pages. Example: PageSize 20 and page 2 give
                // StartRowIndex 40 and StartingRowNumber 41.
                this.ActiveSheetView.PageIndex = pageIndex;
                MethodInfo mi = this.ActiveSheetView.DataModel.GetType().GetMethod("GetPagingSupport", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance);
                if (mi != null)
                {
                    DefaultSheetDataModel.IPagingSupport iPagingSupport = mi.Invoke(this.ActiveSheetView.DataModel, new object[0]) as DefaultSheetDataModel.IPagingSupport;
                    if (iPagingSupport != null)
                    {
                        iPagingSupport.StartRowIndex = this.ActiveSheetView.PageSize * this.ActiveSheetView.PageIndex;
                        iPagingSupport.DoSelect(false);
                    }
                }
                this.ActiveSheetView.StartingRowNumber = this.ActiveSheetView.PageSize * pageIndex + 1;
                return;
            }

            this.scrollLeft = 0;
            this.scrollTop = 0;
            
            // Unlike OnPage, a page size of zero or less leaves the top row untouched, although
            // scroll offsets are already reset.
            int frozenrows = this.safari && this.EnableClientScript ? 0 : this.ActiveSheetView.FrozenRowCount;
            int pageSize = this.ActiveSheetView.PageSize - frozenrows;
            if (pageSize <= 0)
            {
                return;
            }
            

            // Negative indices go to the first page.
            if (pageIndex < 0)
            {
                pageIndex = 0;
            }
            if (pageIndex >= 0)
            {
                int newToprow = frozenrows + pageIndex * pageSize;
                this.ActiveSheetView.TopRow = newToprow;
                if (topRowChanged != null)
                {
                    topRowChanged(this, new SpreadCommandEventArgs(this.ActiveSheetView, "TopRowChanged", this.ActiveSheetView.TopRow, null));
                }
            }
            

            // Keeps the pager window around the target page. Before the window, the start steps
            // back by PageCount until it is at or below the page, but not below 0. Example:
            // StartPage 10, PageCount 5, page 2 gives 5, then 0.
            if (pageIndex < this.ActiveSheetView.StartPage)
            {
                int newStartPage = this.ActiveSheetView.StartPage - Pager.PageCount;
                    for (; newStartPage > pageIndex; newStartPage -= Pager.PageCount)
                    {
                    }
                    if (newStartPage < 0)
                    {
                        newStartPage = 0;
                    }
                    this.ActiveSheetView.StartPage = newStartPage;
                    int topRowPage = this.ActiveSheetView.TopRow/pageSize;
                    // only change the pager in the server case when the toprow isn't displayed
                    if (topRowPage < this.ActiveSheetView.StartPage || topRowPage >= this.ActiveSheetView.StartPage + Pager.PageCount)
                    {
                        int origTopRow = this.ActiveSheetView.TopRow;
                        this.ActiveSheetView.TopRow = this.ActiveSheetView.StartPage * pageSize;
                        if (topRowChanged != null && origTopRow != this.ActiveSheetView.TopRow)
                        {
                          topRowChanged(this, new SpreadCommandEventArgs(this.ActiveSheetView, "TopRowChanged", this.ActiveSheetView.TopRow, null));
                        }
                    }
                }
                else if (pageIndex >= this.ActiveSheetView.StartPage + Pager.PageCount)
                {
                    this.ActiveSheetView.StartPage += Pager.PageCount * ((pageIndex - this.ActiveSheetView.StartPage) / Pager.PageCount);
                    int totalPage = 0;

                    totalPage = this.ActiveSheetView.RowCount / pageSize;
                    if (this.ActiveSheetView.RowCount % pageSize > 0)
                    {
                        totalPage++;
                    }
                    if (this.ActiveSheetView.StartPage > totalPage - Pager.PageCount)
                    {
                        this.ActiveSheetView.StartPage = totalPage - Pager.PageCount;
                    }
                    int topRowPage = this.ActiveSheetView.TopRow/pageSize;
                    if (topRowPage < this.ActiveSheetView.StartPage || topRowPage >= this.ActiveSheetView.StartPage + Pager.PageCount)
                    {
                        int origTopRow = this.ActiveSheetView.TopRow;
                        this.ActiveSheetView.TopRow = this.ActiveSheetView.StartPage * pageSize;
                        if (topRowChanged != null && origTopRow != this.ActiveSheetView.TopRow)
                        {
                            topRowChanged(this, new SpreadCommandEventArgs(this.ActiveSheetView, "TopRowChanged", this.ActiveSheetView.TopRow, null));
                        }
                    }
                }
            }

        /// <summary>
        /// Copies the client-posted state into the active sheet: column widths, row heights, cell
        /// edits, title info, selection, active cell, active child and spread IDs, and scroll
        /// offsets. It does nothing without an active sheet or posted document. Each entry is read
        /// inside its own try block, so one malformed entry is skipped and the rest still apply.
        /// </summary>
        protected void UpdateView()
        {
            if (this.ActiveSheetView == null)
            {
                return;
            }
            if (xmlDoc != null)
            {
              // Each colinfo child carries its column index in the key attribute and may hold a
              // width, clamped to at least 0. A header attribute sends the width to the row
              // header's column instead of a sheet column.
              XmlNode colinfo = xmlDoc.DocumentElement.SelectSingleNode("//colinfo");
              
                 XmlNode col = colinfo.FirstChild;

                 while (col != null)
                 {
                     try
                     {
                         int key = int.Parse(col.Attributes["key"].Value);

                         XmlNode node = null;

                         node = col.SelectSingleNode("./width");

                         if (node != null && node.InnerText != null)
                         {
                             int width = Math.Max(int.Parse(node.InnerText), 0);

                             if (col.Attributes["header"] != null)
                             {
                                 this.ActiveSheetView.RowHeader.Columns[key].Width = width;
                             }
                             else
                             {
                                 this.ActiveSheetView.SetColumnWidth(key, width);
                             }
                         }
                     }
#pragma warning disable 168
                     catch (ArgumentNullException exc)
                     {
                     }
                     catch (OverflowException exc)
                     {
                     }
                     catch (FormatException exc)
                     {
                     }
#pragma warning restore 168
                     catch
                     {
                     }

                     col = col.NextSibling;
                 }
                 // Each rowinfo child carries a key and may hold a height. A header attribute
                 // targets a column header row.
                 colinfo = xmlDoc.DocumentElement.SelectSingleNode("//rowinfo");
                 
                 XmlNode row = colinfo.FirstChild;

                 while (row != null)
                 {
                     try
                     {
                         int key = int.Parse(row.Attributes["key"].Value);

                         XmlNode node = null;
                          

                         node = row.SelectSingleNode("./height");

                         if ( node != null && node.InnerText != null)
                         {
                             int height = Math.Max(int.Parse(node.InnerText), 0);
                             // Heights apply only in the cell layout mode. Header rows index
                             // ColumnHeader.Rows.
                             if (this.ActiveSheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                             {
                                 if (row.Attributes["header"] != null)
                                 {
                                     this.ActiveSheetView.ColumnHeader.Rows[key].Height = height;
                                 }
                                 else
                                 {
                                     this.ActiveSheetView.SetRowHeight(key, height);
                                 }
                             }
                         }
                     }
#pragma warning disable 168
                     catch (ArgumentNullException exc)
                     {
                     }
                     catch (OverflowException exc)
                     {
                     }
                     catch (FormatException exc)
                     {
                     }
#pragma warning restore 168
                     catch
                     {
                     }

                     row = row.NextSibling;
                 }
                 // Each cellinfo child gives row r, column c and a pos value, which are passed
                 // with the node to LoadClientSideCellChanges.
                 colinfo = xmlDoc.DocumentElement.SelectSingleNode("//cellinfo");

                 XmlNode cell = colinfo.FirstChild;

                 while (cell != null)
                 {
                     try
                     {
                          int rowNum=int.Parse(cell.Attributes["r"].Value);
                         int colNum=int.Parse(cell.Attributes["c"].Value);
                         int cellPosition=int.Parse(cell.Attributes["pos"].Value);
                                LoadClientSideCellChanges(cell, rowNum, colNum, cellPosition);
                     }
#pragma warning disable 168
                     catch (ArgumentNullException exc)
                     {
                     }
                     catch (OverflowException exc)
                     {
                     }
                     catch (FormatException exc)
                     {
                     }
#pragma warning restore 168
                     catch
                     {
                     }
                     cell = cell.NextSibling;
                 }
                 // titleinfo is optional, so it is checked for null before it is applied.
                 colinfo = xmlDoc.DocumentElement.SelectSingleNode("//titleinfo");
                 if (colinfo != null)
                 {
                     try
                     {
                         LoadClientSideTitleInfoChanges(colinfo);
                     }
#pragma warning disable 168
                    catch (ArgumentNullException exc)
                    {
                    }
                    catch (OverflowException exc)
                    {
                    }
                    catch (FormatException exc)
                    {
                    }
#pragma warning restore 168
                    catch
                    {
                    }
                 }
                // The server selection is replaced by the posted one. Negative row or column
                // values are stored as -1, and the counts are used as sent.
                this.ActiveSheetView.SelectionModel.ClearSelection();
                colinfo = xmlDoc.DocumentElement.SelectSingleNode("//selection");
                XmlNode selection = colinfo.FirstChild;
                while (selection != null)
                {
                    try
                    {
                        int selectionRow = int.Parse(selection.Attributes["row"].Value);
                        int selectionCol = int.Parse(selection.Attributes["col"].Value);
                        if (selectionRow < 0)
                        {
                            selectionRow = -1;
                        }
                        if (selectionCol < 0)
                        {
                            selectionCol = -1;
                        }
                        int rowCount = int.Parse(selection.Attributes["rowcount"].Value);
                        int colCount = int.Parse(selection.Attributes["colcount"].Value);
                        this.ActiveSheetView.SelectionModel.AddSelection(selectionRow,selectionCol,rowCount,colCount);
                    }
#pragma warning disable 168
                    catch (ArgumentNullException exc)
                    {
                    }
                    catch (OverflowException exc)
                    {
                    }
                    catch (FormatException exc)
                    {
                    }
#pragma warning restore 168
                    catch
                    {
                    }

                    selection = selection.NextSibling;
                }
                int oldActiveRow = this.ActiveSheetView.ActiveRow;
                int oldActiveColumn = this.ActiveSheetView.ActiveColumn;

                // The active row text "newRow" maps to the sheet's EditRow. "undefined" or empty
                // text leaves the active row unchanged, and any other text is parsed as a row
                // index.
                string stateXPath = "//activeRow";
                if (firefox) stateXPath = "//activerow";
                XmlNode activeRowNode = xmlDoc.DocumentElement.SelectSingleNode(stateXPath);
                if (activeRowNode != null)
                {
                    if (activeRowNode.InnerText == "newRow")
                    {
                        // new row is an invalid edtiable row
                        this.ActiveSheetView.ActiveRow = this.ActiveSheetView.EditRow;
                    }
                    else if (activeRowNode.InnerText != "undefined"
                             && activeRowNode.InnerText.Length > 0)
                    {
                        this.ActiveSheetView.ActiveRow = int.Parse(activeRowNode.InnerText);
                    }
                }

                stateXPath = "//activeColumn";
                if (firefox) stateXPath = "//activecolumn";
                // The active column follows the same "undefined" and empty rules. A parse failure
                // leaves it unchanged.
                XmlNode activeColumnNode = xmlDoc.DocumentElement.SelectSingleNode(stateXPath);
                if (activeColumnNode != null
                    && activeColumnNode.InnerText != "undefined"
                    && activeColumnNode.InnerText.Length > 0)
                {
                    try
                    {
                        this.ActiveSheetView.ActiveColumn = int.Parse(activeColumnNode.InnerText);
                    }
#pragma warning disable 168
                    catch (Exception e)
                    {
                    }
#pragma warning restore 168
                }
                // The active child and active spread are kept as the raw text IDs the client sent.
                XmlNode activeChildNode = xmlDoc.DocumentElement.SelectSingleNode("//root/activechild");
                if (activeChildNode != null)
                {
                    activeChildID = activeChildNode.InnerText;
                }
                XmlNode activeSpreadNode = xmlDoc.DocumentElement.SelectSingleNode("//root/activespread");
                if (activeSpreadNode != null)
                {
                    activeSpreadID = activeSpreadNode.InnerText;
                }
                // Scroll positions are restored from the posted values. With the firefox flag the
                // lower-case element names are used.
                stateXPath = "//root/scrollLeft";
                if (firefox) stateXPath = "//scrollleft";
                XmlNode scrollLeftNode = xmlDoc.DocumentElement.SelectSingleNode(stateXPath);
                if (scrollLeftNode != null)
                {
                    this.scrollLeft = int.Parse(scrollLeftNode.InnerText);
                }
                stateXPath = "//root/scrollTop";
                if (firefox) stateXPath = "//scrolltop";
                XmlNode scrollTopNode = xmlDoc.DocumentElement.SelectSingleNode(stateXPath);
                if (scrollTopNode != null)
                {
                    this.scrollTop = int.Parse(scrollTopNode.InnerText);
                }

            }

        }
        /// <summary>
        /// Switches the active sheet. Choosing the current index does nothing. The index is stored
        /// in view state before the checks below, so it is kept even when printing, in design mode,
        /// or when the sheet is out of range or hidden.
        /// </summary>
        protected void OnSelectView(int index)
        {
            if (index == this.ActiveSheetViewIndex)
            {
                return;
            }

            this.ViewState["ActiveSheetViewIndex"] = index;
            
            if (IsPrint || (this.Site != null && this.Site.DesignMode == true))
            {
                return;
            }
            // Only a valid, visible sheet rebuilds the control. Child spreads are dropped, the
            // control is recreated, and activeSheetChanged is raised. Scroll and load-on-demand
            // restart, then clearing ChildControlsCreated makes EnsureChildControls build the
            // children again.
            if (index >= 0 && index < Sheets.Count && Sheets[index].Visible)
            {
               //remove child spread on tab select
                childSpreads.Clear();
                this.CreateControl();

                if (activeSheetChanged != null)
                {
                     activeSheetChanged(this, new EventArgs());
                }
                this.scrollLeft = 0;
                this.scrollTop = 0;

                SheetView view = ActiveSheetView;
                if (view != null)
                {
                    view.LastLoadedRow = 0;
                    if (view.AllowLoadOnDemand)
                    {
                        IncrementLoad = true;
                    }
                }                
                
                this.ChildControlsCreated = false;
                this.EnsureChildControls();
            }
        }

        /// <summary>
        /// Toggles the row's expansion in one of three ways. A grouping model maps the row to a
        /// model row, stored in viewRow, and flips that group's Expanded flag. A hierarchical view
        /// flips the row's expansion and makes its first cell active. Otherwise, a data-source
        /// model shows the row's first child relation as ChildView, and errors from the lookup are
        /// ignored.
        /// </summary>
        protected void OnExpandView(int row)
        {
            SheetView sv = this.ActiveSheetView;
            IGroupSupport groupModel = sv.DataModel as IGroupSupport;
            if (groupModel != null)
            {
                int viewRow = sv.GetModelRowFromViewRow(row);
                if (groupModel.IsGroup(viewRow))
                {
                    Group gd = groupModel.GetGroup(viewRow);
                    if (gd != null)
                    {
                        gd.Expanded = !gd.Expanded;
                    }
                }
            }
            else
            {
                if (HierarchicalView)
                {
                    if (sv != null)
                    {
                        bool expand = !sv.IsRowExpanded(row);
                        sv.ExpandRow(row, expand);
                        sv.ActiveRow = row;
                        sv.ActiveColumn = 0;
                    }
                }
                else
                {
                    if (sv != null && sv.DataModel is IDataSourceSupport)
                    {
                        sv.ActiveRow = row;
                        SheetView child = null;
                        try
                        {
                            child = sv.GetChildView(row, 0);
                            if (sv.ChildRelationCount > 0 && child != null)
                            {
                                sv.ChildView = child;
                                OnChildViewCreated(child);
                            }
                        }
#pragma warning disable 168
                        catch (Exception e)
                        {
                        }
#pragma warning restore 168
                    }
                }
            }
        }

       
        /// <summary>
        /// Raises childViewCreated with pager settings. Only when a handler is attached, the pager
        /// is then forced to the top, and Slider mode is changed to NextPrev after the handlers
        /// run.
        /// </summary>
        internal void OnChildViewCreated(SheetView child, PagerInfo info)
        {
            if (childViewCreated != null)
            {
                childViewCreated(this, new CreateChildViewEventArgs(child, info));
                if (info != null)
                {
                    info.Position = PagerPosition.Top;

                    if (info.Mode == PagerMode.Slider)
                    {
                        info.Mode = PagerMode.NextPrev;
                    }
                }
            }
        }

        /// <summary>
        /// Raises childViewCreated without pager settings, and only when a handler is attached.
        /// </summary>
        internal void OnChildViewCreated(SheetView child)
        {
            if (childViewCreated != null)
            {
                childViewCreated(this, new CreateChildViewEventArgs(child));
            }
        }

        /// <summary>
        /// Switches or closes a child view by relation name, walking up from the active sheet. In
        /// hierarchical view it does nothing. An open child under a view whose RelationName matches
        /// is closed.
        /// </summary>
        protected void OnChildView(string relation)
        {
            if (HierarchicalView) return;

            SheetView view = ActiveSheetView;

            while (view != null)
            {
                // collapse child sheetview
                if (view.ChildView != null)
                {
                    if (view.DataModel is IDataSourceSupport
                        && view.RelationName == relation)
                    {
                        if (view.ChildView != null)
                        {
                            view.ChildView = null;
                            OnChildViewCreated(view);
                        }
                        return;
                    }
                }
                else if (view.Parent != null)
                {
                    // For a view without an open child, the parent's relations are searched for
                    // the name. A match opens that relation's view for the same parent row, taken
                    // from ParentRowIndex or 0 otherwise, and makes it the parent's ChildView.
                    if (view.Parent.DataModel is IChildModelSupport)
                    {
                        for (int i = 0; i < view.Parent.ChildRelationCount; i++)
                        {
                            if (view.Parent.GetChildRelation(i) == relation)
                            {
                                int parentRow = 0;
                                if (view.DataModel is IChildModelSupport)
                                    parentRow =
                                        ((IChildModelSupport)view.DataModel).
                                            ParentRowIndex;
                                view = view.Parent.GetChildView(parentRow, i);

                                if (view != null)
                                {
                                    view.Parent.ChildView = view;
                                    OnChildViewCreated(view);
                                }
                                return;

                            }
                        }
                    }
                }
                view = view.Parent;
            }

            // When no view in the chain matched, the child view of the sheet at
            // ActiveSheetViewIndex is closed, if that index is in range.
            if (this.ActiveSheetViewIndex >= 0 && this.ActiveSheetViewIndex < Sheets.Count)
            {
                view = Sheets[ActiveSheetViewIndex];                
            }
            if (view != null && view.ChildView != null)
            {
                view.ChildView = null;
            }
        }

        /// <summary>
        /// Moves the first visible tab right by Tab.ScrollIncrement visible sheets; hidden sheets
        /// are passed over without counting. It is then clamped so VisibleCount tabs remain, but
        /// not below 0. Example: 10 visible sheets, increment 3, VisibleCount 4: from 5 it reaches
        /// 8, which is clamped to 6.
        /// </summary>
        protected void OnTabRight()
        {
            int i = 0;
            int sheetCount = this.Sheets.Count;
            int firstVisibleTab = Tab.FirstVisibleTab;

            while (i < Tab.ScrollIncrement && firstVisibleTab < sheetCount - 1)
            {
                firstVisibleTab++;
                if (Sheets[firstVisibleTab].Visible)
                    i++;
            }

            Tab.FirstVisibleTab = firstVisibleTab;


            if (Tab.FirstVisibleTab > sheetCount - Tab.VisibleCount)
            {
                int first = sheetCount - Tab.VisibleCount;
                if (first < 0)
                {
                    first = 0;
                }
                Tab.FirstVisibleTab = first;
            }
            if (Tab.FirstVisibleTab < 0)
            {
                Tab.FirstVisibleTab = 0;
            }
        }

        /// <summary>
        /// Moves the first visible tab left by ScrollIncrement visible sheets, passing over hidden
        /// sheets without counting, and stops at sheet 0.
        /// </summary>
        protected void OnTabLeft()
        {
            int firstVisibleTab = Tab.FirstVisibleTab;

            int i = 0;
            while (i < Tab.ScrollIncrement && firstVisibleTab > 0)
            {
                firstVisibleTab--;
                if (Sheets[firstVisibleTab].Visible)
                    i++;
            }

            if (firstVisibleTab < 0)
            {
                firstVisibleTab = 0;
            }
            Tab.FirstVisibleTab = firstVisibleTab;
        }
    }
}
#pragma warning restore 184
