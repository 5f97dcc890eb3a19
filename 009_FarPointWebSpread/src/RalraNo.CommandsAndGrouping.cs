/*
 * Handles the commands a grid raises on postback and the grouping changes it requests. Cell,
 * header, button, edit, select and update commands each build a SpreadCommandEventArgs and raise
 * the matching handler on the control returned by GetTopSpread. The default action on the active
 * sheet runs only when the handler leaves Handled false. Updates come either as an XML document of
 * changed rows (xmlDoc, read by OnUpdateUpperLevel and GetEditValue) or as posted editor values
 * (OnUpdateDownLevel), and failures clear the valid flag on the top control and raise
 * errorCommand. Grouping methods rebuild the SortInfo array of an IGroupSupport model, fire a
 * grouping event that can cancel or supply a comparer, then regroup; during an XML update,
 * grouping and data source view notices are suspended through reflection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Xml;

using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents a Spread ASP.NET Web control.
    /// </summary>
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer,
        ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        #region Command Method

        /// <summary>
        /// Applies row edits posted as XML and does nothing when no XML was posted. Each child of
        /// the data node is a row element whose key attribute is a view row index or "newRow", and
        /// it holds cell elements keyed by column index. Existing rows are validated, updated in
        /// document order and flushed; new rows are inserted afterwards.
        /// </summary>
        protected void OnUpdateUpperLevel()
        {
            // Handlers are looked up on the control returned by GetTopSpread, not on this
            // instance, and that control is passed as the sender of every event raised here.
            RalraNo topSpread = GetTopSpread();
           
            // dataModel is captured once; its ColumnCount sizes the value lists for both the
            // update and the insert loops.
            ISheetDataModel dataModel = ActiveSheetView.DataModel;
            if (xmlDoc != null)
            {
                // SelectSingleNode with //data takes the first data element anywhere in the posted
                // document.
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("//data");
                XmlNode childNode = node.FirstChild;

                // The viewport validates the first row node before any value is written; a failure
                // stops the whole update with an InvalidInput error.
                valid = viewport.ValidateEditValues(childNode);

                if (!valid)
                {
                    GetTopSpread().valid = false;
                    int key1 = -1;
                    // The error carries the failing row key, or -1 when there is no row node or
                    // the first row is the new-row entry.
                    if ((childNode != null) && (childNode.Attributes["key"].Value != "newRow"))
                        key1 = int.Parse(childNode.Attributes["key"].Value);

                    if (topSpread.errorCommand != null)
                        topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "InvalidInput", key1));
                    return;
                }
                // Records each posted existing row as a (view row, model row) pair before anything
                // changes. Updating one row can remove or reorder rows, so each later row is found
                // again through its stored model row rather than its posted view index.
                dirtyRows = new ArrayList();
                childNode = node.FirstChild;
                int row;
                while (childNode != null)
                {
                    if (childNode.Attributes["key"].Value != "newRow")
                    {
                        row = int.Parse(childNode.Attributes["key"].Value);
                        dirtyRows.Add(new Point(row, ActiveSheetView.GetModelRowFromViewRow(row)));
                    }
                    childNode = childNode.NextSibling;
                }
                // ModelChangedOnUpdate keeps dirtyRows in step while rows are updated; the handler
                // is detached again on each return path below.
                ActiveSheetView.DataModel.Changed += ModelChangedOnUpdate;

                // gs is null when the model does not support grouping, and SuspendGrouping then
                // does nothing.
                IGroupSupport gs = ActiveSheetView.DataModel as IGroupSupport;

                // Suspend grouping
                SuspendGrouping(gs, true);

                // Suspend DataSourceView changed
                IgnoreDataSourceViewChanged(ActiveSheetView.DataModel, true);
                childNode = node.FirstChild;
                ArrayList rows = new ArrayList();

                while (childNode != null)
                {
                    if (childNode.Attributes["key"].Value != "newRow")
                    {
                        int key = int.Parse(childNode.Attributes["key"].Value);
                        // Maps the posted view row to its stored model row and back to the current
                        // view row. Example: key 5 recorded as model row 8; if an earlier update
                        // removed model row 3, the pair now holds model row 7, and the current
                        // view row of model row 7 is used.
                        key = ActiveSheetView.GetViewRowFromModelRow(GetDirtyModelRow(key));
                        rows.Clear();
                        // Every column starts as the Unchanged marker, so only posted cells
                        // replace values; cell keys at or beyond the column count are skipped.
                        for (int i1 = 0; i1 < dataModel.ColumnCount; i1++)
                            rows.Add(Unchanged);
                        bool changed = false;
                        XmlNode cell = childNode.FirstChild;
                        while (cell != null)
                        {
                            int i = int.Parse(cell.Attributes["key"].Value);
                            if (rows.Count > i)
                                rows[i] = cell.InnerText;
                            cell = cell.NextSibling;
                            // A row counts as changed once it has at least one cell element, even
                            // when that cell's key was out of range.
                            changed = true;
                        }
                        
                        // When IsValid is false here, grouping, the model handler and data source
                        // notices are restored before InvalidInput is reported for this row, and
                        // no later rows are processed.
                        if (!IsValid)
                        {
                            GetTopSpread().valid = false;
                            // Resume grouping
                            SuspendGrouping(gs, false);
                            ActiveSheetView.DataModel.Changed -= ModelChangedOnUpdate;
                            IgnoreDataSourceViewChanged(ActiveSheetView.DataModel, false);
                            if (topSpread.errorCommand != null)
                                topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "InvalidInput", key));
                            dirtyRows = null;
                            return;
                        }

                        if (changed)
                        {
                            // The handler receives the view row and the value list and can take
                            // over the write by setting Handled.
                            SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "Update", key, rows);
                            if (topSpread.updateCommand != null)
                            {
                                topSpread.updateCommand(topSpread, ce);
                            }

                            if (ce.Handled == false)
                            {
                                if (ActiveSheetView != null)
                                {
                                    // Rows bound through a DataSourceID with a data source set are
                                    // written by this control's UpdateRow; all other rows are
                                    // written by the viewport.
                                    if (!String.IsNullOrEmpty(ActiveSheetView.DataSourceID)
                                        && DataSource != null && ActiveSheetView.IsRowBound(key))
                                    {
                                        IsValid = UpdateRow(key, rows);
                                    }
                                    else
                                    {
                                        IsValid = viewport.UpdateRow(key, rows);
                                    }
                                    if (IsValid == false)
                                    {
                                        GetTopSpread().valid = false;
                                        // Resume grouping
                                        SuspendGrouping(gs, false);
                                        ActiveSheetView.DataModel.Changed -= ModelChangedOnUpdate;
                                        IgnoreDataSourceViewChanged(ActiveSheetView.DataModel, false);

                                        // The reported text is the message of cachedException when
                                        // one is set, and the cache is cleared so the same
                                        // exception is not reported again.
                                        string message = "UpdateFailed";
                                        if (cachedException != null)
                                        {
                                            message = cachedException.Message;
                                            cachedException = null;
                                        }
                                        if (topSpread.errorCommand != null)
                                            topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "UpdateFailed", message));
                                        // Error text is stored per row at index key + 1, column 0,
                                        // in a sparse matrix one row larger than the sheet; a
                                        // failure on row 3 lands at [4, 0].
                                        if (errorMessage == null)
                                            errorMessage = new Model.SparseMatrix(ActiveSheetView.RowCount + 1, ActiveSheetView.ColumnCount);
                                        errorMessage[key + 1, 0] = message;
                                        dirtyRows = null;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    childNode = childNode.NextSibling;
                }
                // Pending data is flushed only when every update succeeded and the current command
                // ID does not start with Page, Next, Prev, First or Last.
                if (IsValid &&
                (cmdID == null
                    || (!cmdID.StartsWith("Page")
                    && !cmdID.StartsWith("Next")
                    && !cmdID.StartsWith("Prev")
                    && !cmdID.StartsWith("First")
                    && !cmdID.StartsWith("Last"))))
                    FlushData();
                // Resuming with group set to true regroups using the model's own SortInfo and
                // GroupComparer so updated values move to their groups; the error paths above
                // resume without regrouping.
                IgnoreDataSourceViewChanged(ActiveSheetView.DataModel, false);
                SuspendGrouping(gs, false, true);

                ActiveSheetView.DataModel.Changed -= ModelChangedOnUpdate;
                dirtyRows = null;

                // New rows are processed after all existing rows, from the same XML, and are
                // skipped entirely when deleteNewRow is set.
                childNode = node.FirstChild;
                if (!deleteNewRow)
                {
                    while (childNode != null)
                    {
                        if (childNode.Attributes["key"].Value == "newRow")
                        {
                            rows.Clear();
                            for (int i1 = 0; i1 < dataModel.ColumnCount; i1++)
                                rows.Add(Unchanged);
                            XmlNode cell;
                            for (cell = childNode.FirstChild; cell != null; cell = cell.NextSibling)
                            {
                                int i = int.Parse(cell.Attributes["key"].Value);
                                // Each cell key is used directly as an index into the list of
                                // dataModel.ColumnCount values.
                                rows[i] = cell.InnerText;
                            }
                            // The insert is reported at the sheet's current EditRow.
                            SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "Insert", ActiveSheetView.EditRow, rows);
                            if (topSpread.insertCommand != null)
                            {
                                topSpread.insertCommand(topSpread, ce);
                            }
                            if (ce.Handled == false)
                            {
                                if (ActiveSheetView != null)
                                {
                                    // With a DataSourceID and a data source the row goes through
                                    // this control's InsertRow; otherwise the viewport inserts it
                                    // at EditRow.
                                    if (!String.IsNullOrEmpty(ActiveSheetView.DataSourceID) && DataSource != null)
                                    {
                                        IsValid = InsertRow(rows);
                                    }
                                    else
                                    {
                                        IsValid = viewport.InsertRow(ActiveSheetView.EditRow, rows);
                                    }
                                    if (IsValid == false)
                                    {
                                        GetTopSpread().valid = false;
                                        string message = "InsertFailed";
                                        if (cachedException != null)
                                        {
                                            message = cachedException.Message;
                                            cachedException = null;
                                        }
                                        if (topSpread.errorCommand != null)
                                            topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "InsertFailed", message));
                                        // Returning here leaves IsNewRow, its attribute and
                                        // EditRow as they were, so the new row stays in edit mode.
                                        return;
                                    }
                                }
                            }
                        }
                        childNode = childNode.NextSibling;
                    }
                }
                // Edit state is cleared only after all rows and any new row were applied.
                IsNewRow = false;
                Attributes.Remove("IsNewRow");
                ActiveSheetView.EditRow = -1;
            }
        }

        /// <summary>
        /// Sets a property named IgnoreDataSourceViewChanged by reflection, so it affects any model
        /// type that exposes that property; a null model or one without it is left alone.
        /// </summary>
        private void IgnoreDataSourceViewChanged(ISheetDataModel dm, bool ignore)
        {
            if (dm != null)
            {
                Type dt = dm.GetType();
                PropertyInfo pi = dt.GetProperty("IgnoreDataSourceViewChanged");
                if (pi != null)
                {
                    pi.SetValue(dm, ignore, null);
                }
            }
        }

        /// <summary>
        /// Suspends or resumes grouping without regrouping.
        /// </summary>
        private void SuspendGrouping(IGroupSupport gs, bool suspend)
        {
            SuspendGrouping(gs, suspend, false);
        }

        /// <summary>
        /// Sets the SuspendGrouping property by reflection; when group is true it also regroups
        /// with the model's SortInfo and GroupComparer. A null gs or a type without that property
        /// does nothing, so no regroup happens either.
        /// </summary>
        private void SuspendGrouping(IGroupSupport gs, bool suspend, bool group)
        {
            if (gs != null)
            {
                Type gst = gs.GetType();
                PropertyInfo pi = gst.GetProperty("SuspendGrouping");
                if (pi != null)
                {
                    pi.SetValue(gs, suspend, null);
                    if (group) gs.Group(gs.SortInfo, gs.GroupComparer);
                }
            }
        }

        /// <summary>
        /// Linear search of dirtyRows for the pair whose X is the posted view row; returns its
        /// current model row, or -1 when the row was not recorded or its pair was removed.
        /// </summary>
        private int GetDirtyModelRow(int row)
        {
            foreach(Point p in dirtyRows)
            {
                if (p.X == row) return p.Y;
            }
            return -1;
        }

        /// <summary>
        /// Reacts only to RowsRemoved: drops the pair for the removed model row, then shifts each
        /// later model row down by one. Example: pairs (2,5) and (4,9) with model row 5 removed
        /// leave (4,8). Only e.Row is read, so each event is handled as one removed row.
        /// </summary>
        private void ModelChangedOnUpdate(object sender, SheetDataModelEventArgs e)
        {
            if (e.Type == SheetDataModelEventType.RowsRemoved)
            {
                foreach (Point p in dirtyRows)
                {
                    if (p.Y == e.Row)
                    {
                        // The break is needed because removing from the ArrayList inside its
                        // foreach would make the enumerator throw on its next step.
                        dirtyRows.Remove(p);
                        break;
                    }
                }
                for (int i = 0; i < dirtyRows.Count; i++)
                {
                    Point p = (Point)dirtyRows[i];
                    if (p.Y > e.Row)
                    {
                        dirtyRows[i] = new Point(p.X, p.Y - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Makes row the active row with no active column once the activeRowChanged handler has had
        /// the chance to handle it. Ignored for negative rows, when IsValid is false, or in
        /// read-only mode.
        /// </summary>
        protected void OnSelect(int row)
        {
            if (IsValid && row >= 0
                && (OperationMode != OperationMode.ReadOnly))
            {
                RalraNo topSpread = GetTopSpread();
                SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "ActiveRowChanged", row);
                if (topSpread.activeRowChanged != null)
                {
                    topSpread.activeRowChanged(topSpread, ce);
                }
                if (ce.Handled == false)
                {
                    ActiveSheetView.SelectionModel.ClearSelection();
                    ActiveSheetView.ActiveRow = row;
                    ActiveSheetView.ActiveColumn = -1;
                }
            }
        }

        /// <summary>
        /// The selection is cleared before columnHeaderClick is raised, so it stays cleared even
        /// when a handler handles the click. Unhandled clicks sort by the column when the sheet
        /// allows sorting or grouping.
        /// </summary>
        protected void OnColumnHeaderClick(int row, int column)
        {
            ActiveSheetView.SelectionModel.ClearSelection();
            SpreadCommandEventArgs ce 
                = new SpreadCommandEventArgs(ActiveSheetView, "ColumnHeaderClick", new Point(row, column));
            RalraNo topSpread = GetTopSpread();
            if (topSpread.columnHeaderClick != null)
            {
                topSpread.columnHeaderClick(topSpread, ce);
            }
            if (ce.Handled == false)
            {
                if ((this.ActiveSheetView.AllowSort || this.ActiveSheetView.AllowGroup))
                    OnSortColumn(column);
            }
        }

        /// <summary>
        /// Clears the selection and raises rowHeaderClick with the cell as a Point; there is no
        /// default action.
        /// </summary>
        protected void OnRowHeaderClick(int row, int column)
        {
            ActiveSheetView.SelectionModel.ClearSelection();
            SpreadCommandEventArgs ce 
                = new SpreadCommandEventArgs(ActiveSheetView, "RowHeaderClick", new Point(row, column));
            RalraNo topSpread = GetTopSpread();
            if (topSpread.rowHeaderClick != null)
            {
                topSpread.rowHeaderClick(topSpread, ce);
            }
        }

        /// <summary>
        /// Clears the selection, raises cellClick, and makes the clicked cell active unless the
        /// handler sets Handled.
        /// </summary>
        protected void OnCellClick(int row, int column)
        {
            RalraNo topSpread = GetTopSpread();
            
            ActiveSheetView.SelectionModel.ClearSelection();
            SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "CellClick", new Point(row, column));
            if (topSpread.cellClick != null)
            {
                topSpread.cellClick(topSpread, ce);
            }
            if (ce.Handled == false)
            {
                ActiveSheetView.ActiveRow = row;
                ActiveSheetView.ActiveColumn = column;
            }
        }

        /// <summary>
        /// Raises editCommand and, unless handled, puts row into edit mode through EditRow. In row
        /// mode the row is also made active, and with a row edit template the edit height is the
        /// row's explicitly set size, or -1 when none is set.
        /// </summary>
        protected void OnEdit(int row)
        {
            RalraNo topSpread = GetTopSpread();
            SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "Edit", row);
            if (topSpread.editCommand != null)
            {
                topSpread.editCommand(topSpread, ce);
            }
            if (ce.Handled == false)
            {
                if (ActiveSheetView.OperationMode == OperationMode.RowMode)
                {
                    if (ActiveSheetView.ActiveRow != row)
                    {
                        ActiveSheetView.SelectionModel.ClearSelection();
                        ActiveSheetView.ActiveRow = row;
                    }
                    if (ActiveSheetView.EnableRowEditTemplate && ActiveSheetView.RowEditTemplate != null)
                    {
                        ActiveSheetView.EditRowHeight = -1;
                        ISheetAxisModel sam = ActiveSheetView.RowAxisModel;
                        if (sam != null && sam.IsPropertySet(row, SheetAxisProperty.Size))
                            ActiveSheetView.EditRowHeight = sam.GetSize(row);
                    }
                }
                ActiveSheetView.EditRow = row;
            }
        }

        /// <summary>
        /// With client script enabled and a non-negative cell, that cell becomes the active cell
        /// and the only selection. buttonCommand is then raised with the command name and the cell
        /// as a Point for any row and column, negatives included.
        /// </summary>
        protected void OnButtonCmd(string cmd, int row, int column)
        {
            if (this.EnableClientScript && row >=0 && column >= 0)
            {
                ActiveSheetView.ActiveRow = row;
                ActiveSheetView.ActiveColumn = column;
                ActiveSheetView.SelectionModel.ClearSelection();
                ActiveSheetView.SelectionModel.AddSelection(row, column, 1, 1);
            }
            RalraNo topSpread = GetTopSpread();
            
            if (topSpread.buttonCommand != null)
            {
                topSpread.buttonCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, cmd, new Point(row, column)));
            }
        }

        /// <summary>
        /// Reads false when there is no active sheet or it does not allow grouping, whatever the
        /// sheet's own flag holds; the setter writes through only when the value differs.
        /// </summary>
        internal bool GroupBarVisible
        {
            get
            {
                SheetView sheet = ActiveSheetView;
                if (sheet == null || !sheet.AllowGroup)
                    return false;
                return sheet.GroupBarVisible;
            }
            set
            {
                SheetView sheet = ActiveSheetView;
                if ((sheet != null) && (sheet.GroupBarVisible != value))
                {
                    sheet.GroupBarVisible = value;
                }
            }
        }

        #endregion
        
       /// <summary>
       /// Kept in view state; false when nothing has been stored.
       /// </summary>
       [Browsable(false)]
        [DefaultValue(false)]
        public bool AllowHeaderResize
        {
            get
            {
                if (ViewState["AllowHeaderResize"] is bool)
                    return (bool)ViewState["AllowHeaderResize"];
                return false;
            }
            set
            {
                ViewState["AllowHeaderResize"] = value;
            }
        }

        /// <summary>
        /// False when there is no active sheet or the sheet has child relations; otherwise the
        /// stored view state value, false by default.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool ShowFocusRectangle
        {
            get
            {
                SheetView activeSheet = ActiveSheetView;
                if ((activeSheet == null) || (activeSheet.ChildRelationCount > 0))
                {
                    return false;
                }

                if (ViewState["ShowFocusRectangle"] is bool)
                    return (bool)ViewState["ShowFocusRectangle"];

                return false;
            }
            set
            {
                ViewState["ShowFocusRectangle"] = value;
            }
        }

        /// <summary>
        /// Falls back to Solid when view state holds no FocusBorderStyle.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(FocusBorderStyle.Solid)]
        public FocusBorderStyle FocusRectangleBorderStyle
        {
            get
            {
                if (ViewState["FocusRectangleBorderStyle"] is FocusBorderStyle)
                    return (FocusBorderStyle)ViewState["FocusRectangleBorderStyle"];

                return FocusBorderStyle.Solid;
            }
            set
            {
                ViewState["FocusRectangleBorderStyle"] = value;
            }
        }

        /// <summary>
        /// Falls back to Black when view state holds no Color.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(typeof(Color), "Black")]
        public Color FocusRectangleBorderColor
        {
            get
            {
                if (ViewState["FocusRectangleBorderColor"] is Color)
                    return (Color)ViewState["FocusRectangleBorderColor"];

                return Color.Black;
            }
            set
            {
                ViewState["FocusRectangleBorderColor"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the CSS class that is applied to the column being draged.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        public string DragColumnCssClass
        {
            get
            {
                // Null when nothing has been stored.
                return ViewState["DragColumnCssClass"] as string;
            }
            set
            {
                ViewState["DragColumnCssClass"] = value;
            }
        }

        /// <summary>
        /// Kept in view state; null when nothing has been stored.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public string GroupColumnHeaderCssClass
        {
            get
            {
                return ViewState["GroupColumnHeaderCssClass"] as string;
            }
            set
            {
                ViewState["GroupColumnHeaderCssClass"] = value;
            }
        }

        #region protected methods

        /// <summary>
        /// Moves one column from fromColumn to toColumn, with toColumn clamped to the column count.
        /// In normal mode the moved column becomes the selected, active column; otherwise the
        /// previously active column stays active at its new view position, found through the model
        /// column captured before the move.
        /// </summary>
        protected void MoveColumn(int fromColumn, int toColumn)
        {
            SheetView sheet = ActiveSheetView;
            if (sheet != null)
            {
                int activeColumn = sheet.GetModelColumnFromViewColumn(sheet.ActiveColumn);
                if (toColumn > sheet.ColumnCount)
                    toColumn = sheet.ColumnCount;

                sheet.MoveColumn(fromColumn, 1, toColumn);

                if (sheet.OperationMode == OperationMode.Normal)
                {
                    sheet.SelectionModel.ClearSelection();
                    // When moving right, the column to select is one less than toColumn;
                    // fromColumn 1 and toColumn 4 select and activate column 3.
                    if (toColumn > fromColumn)
                        toColumn--;
                    sheet.SelectionModel.AddSelection(-1, toColumn, -1, 1);
                    sheet.ActiveColumn = toColumn;
                }
                else
                {
                    sheet.ActiveColumn = sheet.GetViewColumnFromModelColumn(activeColumn);
                }
            }
        }
        
        /// <summary>
        /// Removes the group level of column from the model's sort order. When other levels remain,
        /// the grouping event fires for the new last level and the model regroups unless it is
        /// cancelled; when it was the only level, the sheet gets the target model back. The column
        /// is then moved to toColumn if column moving is allowed.
        /// </summary>
        protected void RemoveGroup(int column, int toColumn)
        {
            SheetView sheet = ActiveSheetView;
            if (sheet == null)
                return;

            sheet.SelectionModel.ClearSelection();
            
            // The load-on-demand position is reset to row 0, and IncrementLoad is set for
            // load-on-demand sheets, before the model changes.
            LastLoadedRow = 0;
            if (sheet.AllowLoadOnDemand)
            {
                IncrementLoad = true;
            }


            IGroupSupport model = sheet.DataModel as IGroupSupport;
            if (model == null)
                return;

            int len = 0;
            SortInfo[] sortInfo = model.SortInfo;
            if (sortInfo != null)
            {
                len = sortInfo.Length;
                // Copies every level except the one whose Index equals the model column of column.
                SortInfo[] newSIs = new SortInfo[len-1];
                int j = 0;
                for (int i = 0; i < len; i++)
                {
                    if (sortInfo[i].Index != sheet.GetModelColumnFromViewColumn(column))
                    {
                        newSIs[j] = sortInfo[i];
                        j++;
                    }
                }
                if (len > 1)
                {
                    GroupingEventArgs e = new GroupingEventArgs(newSIs[newSIs.Length - 1]);
                    FireGroupingEvent(e);
                    if (!e.Cancel)
                    {
                       model.Group(newSIs, e.GroupComparer);
                        FireGroupedEvent(EventArgs.Empty);
                    }
                }
                else
                {
                    // DataAutoCellTypes is off only while the target model is assigned and is then
                    // restored to its earlier value.
                    bool oldAuto = sheet.DataAutoCellTypes;
                    sheet.DataAutoCellTypes = false;
                    sheet.DataModel = model.TargetModel;
                    sheet.DataAutoCellTypes = oldAuto;                   
                }
            }
            if (sheet.AllowColumnMove)
            {
                sheet.MoveColumn(column, 1, toColumn);
            }
        }
        
        /// <summary>
        /// Moves an existing group level to a new place in the sort order. column is a view column
        /// whose model column is looked up in the levels; toColumn is a level position, where -1
        /// means first and -2 means last.
        /// </summary>
        protected void Regroup(int column, int toColumn)
        {
            SheetView sheet = ActiveSheetView;
            if (sheet == null)
                return;

            LastLoadedRow = 0;
            if (sheet.AllowLoadOnDemand)
            {
                IncrementLoad = true;
            }

            IGroupSupport model = sheet.DataModel as IGroupSupport;
            if (model == null)
                return;

            SortInfo[] sortInfo = model.SortInfo;
            if (sortInfo == null)
                return;

            int fromColumn = sheet.GetModelColumnFromViewColumn(column);
            int fromColumn2 = toColumn;

            int i;
            for (i = 0; i < sortInfo.Length; i++)
            {
                if (sortInfo[i].Index == fromColumn)
                {
                    // fromColumn is reused to hold the level index of the moving column.
                    fromColumn = i;
                    break;
                }
            }
            
            if (fromColumn2 == -1)
                fromColumn2 = 0;
            else if (fromColumn2 == -2)
                fromColumn2 = sortInfo.Length;

            {
                // Rebuilds the order: levels before fromColumn2 except the moved one, then the
                // moved level, then the rest. Example: [A,B,C] moving A with toColumn 2 gives
                // [B,A,C]; with -2 it gives [B,C,A].
                SortInfo[] newSIs = new SortInfo[sortInfo.Length];
                int j = 0;
                for (i = 0; i < fromColumn2; i++)
                {
                    if (i != fromColumn)
                    {
                        newSIs[j] = sortInfo[i];
                        j++;
                    }
                }
                newSIs[j] = sortInfo[fromColumn];
                j++;
                for (i = fromColumn2; i < sortInfo.Length; i++)
                {
                    if (i != fromColumn)
                    {
                        newSIs[j] = sortInfo[i];
                        j++;
                    }
                }
                sortInfo = newSIs;
            }
            // The grouping event receives the last level of the new order, and its comparer is
            // used for the regroup unless the event cancels.
            GroupingEventArgs e2 = new GroupingEventArgs(sortInfo[sortInfo.Length - 1]);
            FireGroupingEvent(e2);
            if (!e2.Cancel)
            {
                model.Group(sortInfo, e2.GroupComparer);
                FireGroupedEvent(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds column as a new ascending group level at level position toColumn, starting from no
        /// levels when reset is true. Column -1 ungroups instead. Nothing changes for an empty
        /// sheet, when the level count has reached GroupMaximumLevel, or when the column is already
        /// grouped.
        /// </summary>
        protected void Group(int column, int toColumn, bool reset)
        {
            SheetView sheet = ActiveSheetView;
            if (sheet == null || sheet.RowCount == 0)
                return;

            LastLoadedRow = 0;
            if (sheet.AllowLoadOnDemand)
            {
                IncrementLoad = true;
            }

            IGroupSupport model = sheet.DataModel as IGroupSupport;
            // Ungrouping only restores the group model's target model; the selection and child
            // grids are left as they are.
            if (column == -1)
            {
                // ungroup
                if (model != null)
                {
                    sheet.DataModel = model.TargetModel;
                }
                return;
            }
    
            SortInfo[] sortInfo = null;
            if (model != null)
            {
                sortInfo = model.SortInfo;
            }
            if (reset)
                sortInfo = null;

            int len = 0;
            int i;
            if (sortInfo != null)
            {
                len = sortInfo.Length;

                // With a maximum of 3 and levels [A,B,C], adding another level returns here
                // without change.
                if (len >= sheet.GroupMaximumLevel)
                    return;
                
                for(i=0;i<len;i++)
                    if(sortInfo[i].Index == sheet.GetModelColumnFromViewColumn(column))
                        return;
            }

            SortInfo[] newSIs = new SortInfo[len+1];
            if (len > 0)
            {
                // Levels before toColumn keep their place. With toColumn >= 0 the rest shift up
                // one and the new level goes at toColumn; with a negative toColumn it is appended.
                // Example: [A,B] with toColumn 1 gives [A,new,B]; with -1 it gives [A,B,new].
                for (i = 0; i < toColumn; i++)
                    newSIs[i] = sortInfo[i];

                int j;
                if (toColumn >= 0)
                {
                    for (j = Math.Max(toColumn, 0); j < sortInfo.Length; j++)
                        newSIs[j + 1] = sortInfo[j];
                    newSIs[toColumn] = new SortInfo(sheet.GetModelColumnFromViewColumn(column), true);
                }
                else
                {

                    for (j = Math.Max(toColumn + 1, 0); j < sortInfo.Length; j++)
                        newSIs[j] = sortInfo[j];
                    newSIs[len] = new SortInfo(sheet.GetModelColumnFromViewColumn(column), true);
                }
            }
            else
            {
                newSIs[len] = new SortInfo(sheet.GetModelColumnFromViewColumn(column), true);
            }

            // The event gets the last entry, newSIs[len], which is the new level only when it was
            // appended; in the [A,new,B] example it receives B.
            GroupingEventArgs e = new GroupingEventArgs(newSIs[len]);
            FireGroupingEvent(e);
            if (!e.Cancel)
            {
                // The first grouping wraps the current model in a GroupDataModel and installs it
                // on the sheet.
                if (model == null)
                {
                    model = new GroupDataModel(sheet.DataModel);
                    sheet.DataModel = model;                    
                }
                // Group footers follow the sheet's GroupFooterVisible setting each time grouping
                // is applied.
                model.EnableGroupFooter = sheet.GroupFooterVisible;
                model.Group(newSIs, e.GroupComparer);
                FireGroupedEvent(EventArgs.Empty);
                sheet.SelectionModel.ClearSelection();
                childSpreads.Clear();
            }
        }

        /// <summary>
        /// Flips the sort direction of the level whose Index equals column, changing an element of
        /// the returned SortInfo array, then regroups with the model's existing comparer. column is
        /// compared directly with the model column index, with no view-to-model mapping.
        /// </summary>
        private void ClickedGroupBar(int column)
        {
            SheetView sheet = ActiveSheetView;
            if (sheet == null)
                return;

            IGroupSupport model = sheet.DataModel as IGroupSupport;
            if (model == null)
                return;

            SortInfo[] sortInfo = model.SortInfo;
            if (sortInfo == null || sortInfo.Length == 0)
                return;

            int len = 0;
            
            if (sortInfo != null)
            {
                len = sortInfo.Length;
                for (int i = 0; i < len; i++)
                    if (sortInfo[i].Index == column)
                    {
                        sortInfo[i].Ascending = !sortInfo[i].Ascending;
                        break;
                    }
            }
            
            model.Group(sortInfo, model.GroupComparer);
            FireGroupedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the edit row height, then raises updateCommand with row -1 and no values; no
        /// default write follows.
        /// </summary>
        protected void OnUpdateRowEditTemplate()
        {
            SetEditRowHeight();
            RalraNo topSpread = GetTopSpread();
            SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "Update", -1);
            if (topSpread.updateCommand != null)
            {
                topSpread.updateCommand(topSpread, ce);
            }
        }

        /// <summary>
        /// Handles an update command. Sheets that render editors only raise updateCommand;
        /// otherwise, outside single-select, read-only and auto-postback modes, the row edit
        /// template is handled, posted XML is applied, and edit state is cleared on success. Child
        /// grids are then updated when client script is enabled, and each valid child's XML is
        /// cleared.
        /// </summary>
        protected void OnUpdate(int row)
        {
            SheetView sheet = ActiveSheetView;
            if (sheet == null)
                return;

            if (sheet != null && sheet.RenderEditors)
            {
                OnUpdateRenderEditors();
            }
            else if ((OperationMode != OperationMode.SingleSelect) && (sheet.AutoPostBack == false) && (OperationMode != OperationMode.ReadOnly))
            {
                if (sheet.EnableRowEditTemplate && sheet.RowEditTemplate != null && sheet.EditRow >= 0)
                {
                    OnUpdateRowEditTemplate();
                }
                OnUpdateUpperLevel();
                // The updated row is selected on the server only with client script off and a
                // valid update.
                if (!EnableClientScript && IsValid && row >= 0)
                    OnSelect(row);

                if(IsValid)
                {
                    sheet.EditRow = -1;
                    IsNewRow = false;
                    Attributes.Remove("IsNewRow");
                }
            }
            if (EnableClientScript && this.childSpreads.Count > 0)
            {
                for (int i = 0; i < this.childSpreads.Count; i++)
                {
                    RalraNo sp = (RalraNo)childSpreads[i];
                    if (sp != null)
                    {
                        // Children get row -1, which OnSelect ignores, so no child row is selected
                        // here.
                        sp.OnUpdate(-1);
                        if (sp.IsValid)
                        {
                            sp.ClearXMLData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only raises updateCommand with row -1; the rendered editor values are not read here.
        /// </summary>
        protected void OnUpdateRenderEditors()
        {
            RalraNo topSpread = GetTopSpread();
            SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "Update", -1);
            if (topSpread.updateCommand != null)
            {
                topSpread.updateCommand(topSpread, ce);
            }
        }

        /// <summary>
        /// Applies edits posted as editor values in row or normal mode. After the viewport
        /// validates the edit row, values are collected column by column through GetEditValue, an
        /// Insert or Update command is raised, and unhandled commands are written by the viewport.
        /// Each failure clears valid on the top control and raises errorCommand.
        /// </summary>
        protected void OnUpdateDownLevel()
        {
            RalraNo topSpread = GetTopSpread();
            if ((OperationMode == OperationMode.RowMode) || (OperationMode == OperationMode.Normal))
            {
                //call the update code in the viewport
                bool valid = viewport.OnUpdate(ActiveSheetView.EditRow);

                if (valid)
                {                    
                    ISheetDataModel dataModel = ActiveSheetView.DataModel;
                    if (dataModel == null)
                        return;

                    ArrayList rows = new ArrayList();
                    int row = ActiveSheetView.EditRow;
                    //recreate the array of values from the editors
                    if (this.IsNewRow)
                    {
                        // Row -1 makes GetEditValue read the new-row values.
                        row = -1;
                        Int32 startingCol = ActiveSheetView.firstCol;
                        object value;
                        // Loops over ColumnCount view columns starting at firstCol; hidden columns
                        // add the Unchanged marker, so each column takes one position in the list.
                        for (Int32 i = startingCol; i < (startingCol + dataModel.ColumnCount); i++)
                        {
                            if(ActiveSheetView.GetColumnVisible(i))
                            {
                                value = this.GetEditValue(row, i);
                                rows.Add(value);
                            }
                            else
                            {
                                rows.Add(Unchanged);
                            }
                        }
                        if (!IsValid)
                        {
                            GetTopSpread().valid = false;                           
                            if (topSpread.errorCommand != null)
                                topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "InvalidInput", -1));
                            return;
                        }
                        SpreadCommandEventArgs ce = new SpreadCommandEventArgs(this.ActiveSheetView, "Insert", ActiveSheetView.EditRow, rows);
                        if (topSpread.insertCommand != null)
                        {
                           topSpread.insertCommand(topSpread, ce);
                        }
                        if (!ce.Handled)
                        {                            
                            if (ActiveSheetView != null)
                            {
                                IsValid = viewport.InsertRow(ActiveSheetView.EditRow, rows);
                                if (IsValid == false)
                                {
                                    GetTopSpread().valid = false;                                   
                                    if (topSpread.errorCommand != null)
                                        topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "InsertFailed", ActiveSheetView.EditRow));
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        Int32 startingCol = this.ActiveSheetView.firstCol;
                        Boolean columnEdit;
                        StyleInfo style;
                        object value;
                        for (Int32 i = startingCol; i < (startingCol + dataModel.ColumnCount); i++)
                        {
                            // A value is read only when the model cell is editable, the cell has
                            // an editor, it is not locked under sheet protection, and the column
                            // is visible; otherwise Unchanged is added.
                            columnEdit = this.ActiveSheetView.DataModel.IsEditable(this.ActiveSheetView.GetModelRowFromViewRow(row), this.ActiveSheetView.GetModelColumnFromViewColumn(i));
                            if (columnEdit)
                            {
                                style = this.ActiveSheetView.GetStyleInfo(row, i);
                                if ((this.ActiveSheetView.GetEditor(row, i) == null) || (this.ActiveSheetView.Protect && style != null && style.IsPropertySet(SheetStyleProperty.Locked) && style.Locked)) 
                                {
                                    columnEdit = false; 
                                }
                            }
                            if (columnEdit && this.ActiveSheetView.GetColumnVisible(i))
                            {
                                value = this.GetEditValue(row, i);
                                rows.Add(value);
                            }
                            else
                            {
                                rows.Add(Unchanged);
                            }
                        }
                        if (!IsValid)
                        {
                            GetTopSpread().valid = false;                            
                            if (topSpread.errorCommand != null)
                                topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "InvalidInput", row));
                            return;
                        }
                        SpreadCommandEventArgs ce = new SpreadCommandEventArgs(ActiveSheetView, "Update", row, rows);
                        if (topSpread.updateCommand != null)
                        {
                            topSpread.updateCommand(topSpread, ce);
                        }
                        if (!ce.Handled)
                        {
                            if (ActiveSheetView != null)
                            {                                
                                IsValid = viewport.UpdateRow(row, rows);
                                if (IsValid == false)
                                {
                                    GetTopSpread().valid = false;
                                    if (topSpread.errorCommand != null)
                                        topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "UpdateFailed", row));
                                    return;
                                }
                            }
                        }
                    }
            
                    // On success the edit row, the new-row flag and its attribute are cleared.
                    if (IsValid)
                    {
                        ActiveSheetView.EditRow = -1;
                        IsNewRow = false;
                        Attributes.Remove("IsNewRow");
                        return;
                    }
                }
                else
                {
                    // A viewport validation failure also sets IsValid false and reports
                    // InvalidInput for the edit row.
                    IsValid = false;
                    GetTopSpread().valid = false;
                    if (topSpread.errorCommand != null)
                        topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "InvalidInput", ActiveSheetView.EditRow));
                }
            }
        }

        /// <summary>
        /// Returns the posted value of a cell, or the Unchanged marker when none is found. With
        /// client script the value is the text of the matching cell in the posted XML, where a
        /// negative row selects the newRow element; without it the cell's editor, or the sheet's
        /// default editor, reads the posted value by id.
        /// </summary>
        public object GetEditValue(int row, int column)
        {
            object result = Unchanged;
            
            if (EnableClientScript)
            {
                if (xmlDoc != null)
                {
                    string key = null;
                    if (row >= 0)
                    {
                        key = row.ToString();
                    }
                    else
                    {
                         key = "newRow";
                    }
                    XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("//data");
                    // Row and column enter the XPath predicates as integers or the fixed newRow
                    // text.
                    XmlNode rowNode = node.SelectSingleNode("./row[@key='" + key + "']");
                    if (rowNode != null)
                    {
                        XmlNode cellNode = rowNode.SelectSingleNode("./cell[@key='" + column + "']");
                        if (cellNode != null)
                        {
                            result = cellNode.InnerText;
                        }
                    }
                }
            }
            else
            {
                // Example: UniqueID "Spread1", separator '$', row 2 and column 3 give
                // "Spread1$2,3". The id keeps the passed row even when IsNewRow switches the
                // editor lookup to row -1.
                string valueId = this.UniqueID + this.IdSeparator + row + "," + column;

                int r = row;
                if (IsNewRow) r = -1;

                FarPoint.Web.Spread.Editor.IEditor editor 
                    = ActiveSheetView.GetEditor(r, column);
                if (editor == null)
                {
                    editor = ActiveSheetView.GetDefaultEditor();
                }
                result = editor.GetEditorValue(this, valueId);
                // A null editor value is reported as Unchanged.
                if (result == null)
                    result = Unchanged;
            }
            
            return result;
        }

        /// <summary>
        /// Returns null when the value is accepted, otherwise the editor's validation result. With
        /// user formulas on and an expression-capable model, anything the viewport reads as a
        /// formula passes without editor validation. Cells beyond the sheet's row or column count
        /// also return null.
        /// </summary>
        public string Validate(object value, int row, int column)
        {
            string result = null;
           
            if (AllowUserFormulas && ActiveSheetView.DataModel is IExpressionSupport)
            {
                string formula = viewport.GetFormula(value);
                if (formula != null) return null;
            }

            if (row < ActiveSheetView.RowCount && column < ActiveSheetView.ColumnCount)
            {
                FarPoint.Web.Spread.Editor.IEditor editor =
                    ActiveSheetView.GetEditor(row, column);
                if (editor == null)
                {
                    editor = ActiveSheetView.GetDefaultEditor();
                }
                result = editor.ValidateEditorValue(value);
                
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Gets or sets the value that indicates whether the spreadsheet is in print mode.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool IsPrint
        {
            // Reads and writes the print field directly rather than view state.
            get { return print; }
            set { this.print = value; }
        }
    }
}
