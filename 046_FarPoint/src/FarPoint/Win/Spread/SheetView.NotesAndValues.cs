using System;
using System.Collections;
using System.ComponentModel;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the visual display grid for an individual sheet within the Spread control.
    /// </summary>
    public partial class SheetView
    {
        #region methods

        #region Axis and Size Related

        #region Error Text
        ///<summary>Sets the error text for a cell.</summary>
        ///<param name="rowIndex">An integer value representing the row index of the cell.</param>
        ///<param name="columnIndex">An integer value representing the column index of the cell.</param>
        ///<param name="errorText">A description of the error represented by the cell.</param>
        ///<example>
        ///[C#]
        ///This sets cell (0,0) to value of cell (0, 1) with string error text.
        ///<code>
        ///ralraNo1_Sheet1.SetCellErrorText(0, 0, &quot;Error value&quot;);
        ///object value = ralraNo1_Sheet1.Cells[0, 1].Value;
        ///ralraNo1_Sheet1.Cells[0, 0].Value = value;
        ///</code>
        ///</example>
        public void SetCellErrorText(int rowIndex, int columnIndex, string errorText)
        {
            // Indexes are checked against the data model's counts before view-to-model mapping.
            // The message reports the highest valid index, for example 9 for 10 rows.
            if (rowIndex < 0 || DataModel.RowCount <= rowIndex)
            {
                throw new ArgumentOutOfRangeException("row", rowIndex, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (DataModel.RowCount - 1).ToString()));
            }

            if (columnIndex < 0 || DataModel.ColumnCount <= columnIndex)
            {
                throw new ArgumentOutOfRangeException("column", columnIndex, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (DataModel.ColumnCount - 1).ToString()));
            }

            int mr = GetModelRowFromViewRow(rowIndex);
            int mc = GetModelColumnFromViewColumn(columnIndex);

            // If the data model does not support error text, the call is silently ignored.
            IErrorTextSupport data = DataModel as IErrorTextSupport;

            if (data != null)
            {
                data.SetCellErrorText(mr, mc, errorText);
            }

        }

        ///<overloads>
        ///<summary>
        /// Gets an error messages associated with a particular row.
        ///</summary>
        ///<param name="rowIndex">An integer value that represents the row index.</param>
        ///<example>
        ///[C#]
        ///This gets the error text of row 0.
        ///<code>
        ///string errorText = ralraNo1_Sheet1.GetRowErrorText(0);
        ///</code>
        ///</example>
        ///</overloads>
        public string GetRowErrorText(int rowIndex)
        {
            if (rowIndex < 0 || DataModel.RowCount <= rowIndex)
            {
                throw new ArgumentOutOfRangeException("row", rowIndex, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (DataModel.RowCount - 1).ToString()));
            }
            int mr = GetModelRowFromViewRow(rowIndex);
            Model.IErrorTextSupport data = this.DataModel as Model.IErrorTextSupport;
            if (data != null)
            {
                return data.GetRowErrorText(mr);
            }
            // If the data model does not support error text, rows read as having an empty string,
            // not null.
            return string.Empty;
        }

        ///<overloads>
        ///<summary>
        /// Sets an error message for the row.
        ///</summary>
        ///<param name="rowIndex">An integer value that represents the row index.</param>
        ///<param name="errorText">A string indicating the error message for the row.</param>
        ///<example>
        ///[C#]
        ///This sets the row error text for row 0 to "Invalid Row Data."
        ///<code>
        ///ralraNo1_Sheet1.SetRowErrorText(0, "Invalid Row Data.");
        ///</code>
        ///</example>
        ///</overloads>
        public void SetRowErrorText(int rowIndex, string errorText)
        {
            if (rowIndex < 0 || DataModel.RowCount <= rowIndex)
            {
                throw new ArgumentOutOfRangeException("row", rowIndex, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (DataModel.RowCount - 1).ToString()));
            }
            int mr = GetModelRowFromViewRow(rowIndex);
            
            Model.IErrorTextSupport data = this.DataModel as Model.IErrorTextSupport;
            if (data != null)
            {
                data.SetRowErrorText(mr, errorText);
            }
        }

        /// <summary>Gets the sheet row label based on the specified row and column.</summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <returns>The row text (label) if it exists; otherwise, null (Nothing in Visual Basic).</returns>
        public string GetRowLabel(int row, int column)
        {
            return GetRowHeaderValue<string>(row, column);
        }

        internal T GetRowHeaderValue<T>(int row, int column) where T : class
        {
            int mr = GetModelRowFromViewRow(row);
            // A view row with no model row maps below zero. It has no label rather than a lookup
            // failure.
            if (mr < 0)
                return null;
            object val = this.RowHeaderDataModel.GetValue(mr, column);
            if (val != null)
            {
                // For T = string, any stored value is turned into text. For other T, the value is
                // returned only if it is already of that type, otherwise null.
                return (typeof(T) == typeof(String) ? val.ToString() : val) as T;
            }
            // With no stored label, the automatic text goes to the AutoTextIndex column. If that
            // index is out of range, it goes to the last header column instead. Example:
            // AutoTextIndex -1 and 2 header columns give auto text in column 1 only.
            if (RowHeader.AutoTextIndex == column || ((RowHeader.AutoTextIndex < 0 || RowHeader.AutoTextIndex >= RowHeader.ColumnCount) && column == RowHeader.ColumnCount - 1))
                return (object)GetRowAutoText(row) as T;
            // Other header columns with no value give "" when T is string, and null for any other
            // T.
            return (object)(typeof(T) == typeof(String) ? "" : null) as T;
        }
        /// <summary>Sets the text (label) based on the specified row and column.</summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">The text to set.</param>
        public void SetRowLabel(int row, int column, string value)
        {
            int mr = GetModelRowFromViewRow(row);
            // An empty label is stored as null, so clearing and setting "" are the same, and
            // reading back falls through to the auto-text rules.
            this.RowHeaderDataModel.SetValue(mr, column, (value != null && value.Length > 0) ? value : null);
        }
        #endregion

        #region resizable
        internal bool GetColumnHeaderSizeable(int column)
        {
            return this.ColumnHeaderRowAxisModel.GetResizable(column);
        }
        internal bool GetColumnFooterSizeable(int column)
        {
            return this.ColumnFooterRowAxisModel.GetResizable(column);
        }
        internal void SetColumnHeaderSizeable(int column, bool value)
        {
            this.ColumnHeaderRowAxisModel.SetResizable(column, value);
        }
        internal void SetColumnFooterSizeable(int column, bool value)
        {
            this.ColumnFooterRowAxisModel.SetResizable(column, value);
        }
        #endregion

        #region mergepolicies
        internal int[] GetPinnedIndexesAfterFrozen(bool isRow)
        {
            // Pinning past the frozen area is only supported on a plain worksheet. With view index
            // mapping, a grouping data model, or range groups on either axis, no pinned indexes
            // are reported.
            if (!IsWorksheet || documentModels.IsAnyColumnViewIndexSet() || documentModels.IsAnyRowViewIndexSet() || DataModel is IGroupSupport || ((IRangeGroupSupport)this).GetRangeGroupLevels(true) > 0 || ((IRangeGroupSupport)this).GetRangeGroupLevels(false) > 0)
            {
                return Array.Empty<int>();
            }

            // The scan below assumes the pinned indexes are sorted ascending. It stops at the
            // first index not inside the frozen area.
            int[] arr = isRow ? AsWorksheet().GetPinnedRows() : AsWorksheet().GetPinnedColumns();
            int frozen = isRow ? FrozenRowCount : FrozenColumnCount;
            // With nothing frozen, every pinned index already lies beyond the frozen area, so the
            // array is returned as is.
            if (frozen == 0) { return arr; }
            int index = 0;
            for (; index < arr.Length; index++)
            {
                if (arr[index] >= frozen)
                {
                    break;
                }
            }

            // Example: pinned {0, 2, 5, 7} with 3 frozen gives index 2, and {5, 7} is copied out.
            // If every pinned index is below the frozen count, the result is empty.
            if (index < arr.Length)
            {
                int start = index;
                int len = arr.Length - index;
                int[] arr2 = new int[len];
                Array.Copy(arr, start, arr2, 0, len);
                return arr2;
            }
            return Array.Empty<int>();
        }
        #endregion

        #region visible
        ///<summary>Gets a <see cref="System.Boolean"/> value indicating whether a row can be resized.</summary>
        ///<param name="row">An integer value representing the row index.</param>
        /// <returns><see langword="true" /> if the row can be resized; otherwise, <see langword="false" />.</returns>
        public bool GetRowSizeable(int row)
        {
            int mr = GetModelRowFromViewRow(row);
            // Resizability, visibility and merge policy are stored per model row. Each view row is
            // mapped first so the setting follows the data when the view is reordered.
            return this.RowAxisModel.GetResizable(mr);
        }

        ///<summary>Sets a value indicating whether a row can be resized.</summary>
        ///<param name="row">An integer value representing the row index.</param>
        ///<param name="sizeable"><see langword="true" /> to allow resizing the row; otherwise, <see langword="false" />.</param>
        public void SetRowSizeable(int row, bool sizeable)
        {
            int mr = GetModelRowFromViewRow(row);
            this.RowAxisModel.SetResizable(mr, sizeable);
        }

        /// <summary>Gets a value indicating whether a row is visible on the sheet. </summary>
        /// <param name="row">An integer value representing the row index.</param>
        /// <returns><see langword="true" /> if the row is visible; otherwise, <see langword="false" />.</returns>
        public virtual bool GetRowVisible(int row)
        {
            return IsRowVisibleAtModel(row, GetModelRowFromViewRow(row));
        }

        internal bool GetRowVisibleForFilter(int row, bool index)
        {
            return this.IsRowVisibleFiltered(row, this.GetModelRowFromViewRow(row), !index);
        }

        internal bool IsRowVisibleAtModel(int viewRow, int modelRow)
        {
            return this.IsRowVisibleFiltered(viewRow, modelRow, false);
        }

        internal bool IsRowVisibleFiltered(int viewRow, int modelRow, bool index)
        {
            return this.IsRowVisibleCore(viewRow, modelRow, -1, index);
        }

        internal bool IsRowVisibleCore(int viewRow, int modelRow, int spanModelRow, bool index)
        {
            // viewRow -1 is let through, so a caller can ask about the header position. Anything
            // beyond the last row is invisible.
            if (viewRow < -1 || viewRow > this.RowCount - 1)
            {
                return false;
            }
            IGroupSupport gs = Models.Data as IGroupSupport;
            if (gs != null)
            {
                // When the data model groups rows, visibility comes from the group tree only, and
                // the axis and filter state below is not consulted.
                Model.Group g = gs.GetGroup(viewRow);
                bool isHeader = false;
                if (g == null)
                {
                    GroupFooter f = null;
                    // A row that is not a group header may be a group footer. In that case its
                    // owning group is used, and isHeader marks it as a footer.
                    GroupFooter footer = Models.Data is IGroupFooterSupport ? ((IGroupFooterSupport)Models.Data).GetGroupFooter(viewRow) : f;
                    g = footer != null ? footer.Group : g;
                    isHeader = footer != null;
                }
                if (g != null)
                {
                    bool val = true;
                    // A row is visible only if every ancestor group is expanded. One collapsed
                    // parent hides all rows beneath it.
                    for (Model.Group parent = g.Parent; parent != null; parent = parent.Parent)
                    {
                        if (!parent.Expanded)
                        {
                            val = false;
                            break;
                        }
                    }
                    // Footers only need expanded ancestors. A footer stays shown while its own
                    // group is collapsed.
                    if (isHeader)
                        return val;
                    // A group's header row shows when its ancestors are expanded. Its member rows
                    // also need the group itself expanded.
                    return val && (gs.IsGroup(viewRow) || g.Expanded);
                }
            }

            bool ws = this.rowAxisModel is Model.WorksheetAxisModel;
            if (ws)
            {
                // index selects the filter-aware visibility set. A row the axis shows but that
                // falls in a collapsed cell group still counts as hidden.
                if (index)
                {
                    if (RowAxisModel.GetVisible(modelRow))
                    {
                        //if cellGroup says it's hidden, all elements of the group should be shown as such
                        if (HasCollapsedGroup(viewRow, true))
                            return false;
                    }
                }
                // Model row -1 has no entry in the visibility bit set, so its answer comes from
                // the axis. Otherwise a set bit means hidden.
                if (modelRow == -1)
                    return rowAxisModel.GetVisible(modelRow);
                else
                    return !Worksheet.Layout.GetRowVisibilityInternal(index ? 1 : 0).Get(modelRow);
            }

            bool cellGroupVisible = this.RowAxisModel.GetVisible(modelRow);
            if (!cellGroupVisible)
            {
                return false;
            }
            // Outside worksheet axes, a visible row can still be hidden by a collapsed cell group
            // containing it.
            if (HasCollapsedGroup(viewRow, true))
            {
                return false;
            }

            // Only the non-index query checks the visibility bit set here. The index query falls
            // back to the axis result already computed.
            if (!index && modelRow >= 0)
            {
                return !Worksheet.Layout.GetRowVisibilityInternal(index ? 1 : 0).Get(modelRow);
            }
            return cellGroupVisible;

        }

        internal bool IsRowFilteredOut(int viewRow)
        {
            // Only a HideRowFilter marks rows as filtered out. Any other filter type never does.
            return this.rowFilter != null && this.rowFilter is HideRowFilter && rowFilter.IsRowFilteredOut(viewRow);
        }

        ///<overloads>
        ///<summary>Sets a value indicating whether a row is visible on the sheet.</summary>
        ///<param name="row">An integer value representing the row index.</param>
        ///<param name="visible"><see langword="true" /> to make the row visible; <see langword="false" /> to hide the row.</param>
        ///</overloads>
        public void SetRowVisible(int row, bool visible)
        {
            int mr = GetModelRowFromViewRow(row);
            this.RowAxisModel.SetVisible(mr, visible);
        }

        ///<overloads>
        ///<summary>Gets the <see cref="FarPoint.Win.Spread.Model.MergePolicy"/> for the row.</summary>
        ///<param name="row">An integer value that represents the row index.</param>
        ///<returns>The <see cref="FarPoint.Win.Spread.Model.MergePolicy"/> for this row.</returns>
        ///</overloads>
        public FarPoint.Win.Spread.Model.MergePolicy GetRowMerge(int row)
        {
            int mr = GetModelRowFromViewRow(row);
            return this.RowAxisModel.GetMergePolicy(mr);
        }

        ///<overloads>
        ///<summary>Sets the <see cref="FarPoint.Win.Spread.Model.MergePolicy"/> for the row.</summary>
        ///<param name="row">An integer value that represents the row index.</param>
        ///<param name="value">The <see cref="FarPoint.Win.Spread.Model.MergePolicy"/> for this row.</param>
        ///</overloads>
        public void SetRowMerge(int row, FarPoint.Win.Spread.Model.MergePolicy value)
        {
            int mr = GetModelRowFromViewRow(row);
            this.RowAxisModel.SetMergePolicy(mr, value);
        }
        #endregion

        #region sizes
        internal int GetRowHeaderColumnWidthOrDefault(int column, int defaultSize)
        {
            // A hidden header column counts as width 0, which is not -1, so the default is used only
            // for a visible column with no stored size.
            int size = rowHeaderAxisModel.GetVisible(column) ? rowHeaderAxisModel.GetSize(column) : 0;
            if (size != -1)
                return size;
            return defaultSize;
        }

        internal int GetSizeOrDefault(ISheetAxisModel axis, int row, int defaultSize)
        {
            int size = axis.GetSize(row);
            // -1 is the axis value for "no explicit size", which is replaced by the caller's
            // default.
            if (size != -1)
                return size;
            return defaultSize;
        }

        internal int GetAxisSizeOrDefault(ISheetAxisModel axis, int row, int defaultSize)
        {
            int size = axis.GetSize(row);
            if (size != -1)
                return size;
            return defaultSize;
        }

        internal void SetHeaderSize(int row, int value)
        {
            this.rowHeaderAxisModel.SetSize(row, value);
        }

        /// <overloads>
        /// <summary>Gets the width of a specified column.</summary>
        /// <param name="column">An integer value that represents the column index.</param>
        /// <returns>An integer (width in pixels).</returns>
        /// </overloads>
        public int GetColumnWidth(int column)
        {
            return GetColumnWidthCore(column, true);
        }

        internal int GetColumnWidthCore(int column, bool checkVisible)
        {

            int mc = GetModelColumnFromViewColumn(column);

            // vi ends at the first visible view column, or 0 when visibility is not checked. Only
            // that column is widened for group headers.
            int vi = 0;
            for (int mcc = ColumnCount; checkVisible && !GetColumnVisible(vi) && vi < mcc; vi++) ;
            if (column == vi)
            {
                IGroupSupport g = Models.Data as IGroupSupport;
                if (g != null)
                {
                    int rowcount = 0;
                    // Counts the consecutive group rows at the top of the data. Each is given 15
                    // pixels of indent in the first visible column. Example: 3 leading group rows
                    // make that column at least 45 pixels wide.
                    for (; g.IsGroup(rowcount) && rowcount < this.Models.Data.RowCount; rowcount++) ;
                    // A hidden first column still reports 0 here, since the group width would
                    // otherwise make it reappear.
                    if (!checkVisible || GetColumnVisible(column))
                    {
                        return Math.Max(rowcount * 15, columnAxisModel.GetSize(mc));
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            // A hidden model column reports width 0 however wide it is stored.
            if (!IsModelColumnVisible(mc))
            {
                return 0;
            }

            return this.columnAxisModel.GetSize(mc);
        }

        /// <overloads>
        /// <summary>Sets the width for a column given the column index and an integer value.</summary>
        /// <param name="column">An integer value that represents the column index.</param>
        /// <param name="value">An integer value that represents the column width in pixels.</param>
        /// <example>
        /// [Visual Basic]
        /// This example sets the width of the first column to 200 pixels.
        /// <code>
        /// RalraNo1_Sheet1.SetColumnWidth (0, 200)
        /// </code>
        /// [C#]
        /// This example sets the width of the first column to 200 pixels.
        /// <code>
        /// RalraNo1_Sheet1.SetColumnWidth (0, 200);
        /// </code>
        /// </example>
        /// </overloads>
        public void SetColumnWidth(int column, int value)
        {
            int mc = GetModelColumnFromViewColumn(column);
            int before = columnAxisModel.GetSize(mc);
            // Only a real size change is written. On a worksheet the internal setter is used with
            // fixed flags instead of the plain SetSize.
            if (before != value)
            {
                WorksheetAxisModel w = this.columnAxisModel as WorksheetAxisModel;
                if ( w != null)
                {
                    w.SetSizeInternal(mc, value, false, true, false);
                }
                else
                {
                    columnAxisModel.SetSize(mc, value);
                }                
            }
            else if (!isLoading && (this.rowAxisModel is WorksheetAxisModel))
            {
                SetColumnVisible(column, value > 0);
                return;
            }

            // Notes and hosted controls get the old and new width so they can move. They receive
            // the view column, not the model column.
            NotesContainer.OnRowsChanging(column, before, value);
            ControlContainer.OnColumnWidthChanged(column, before, value);
        }

        /// <summary>Sets the width for multiple columns given an integer value and the number of columns.</summary>
        /// <param name="column">An integer value that represents the column index.</param>
        /// <param name="count">An integer value that represents the number of columns.</param>
        /// <param name="value">An integer value that represents the column width in pixels.</param>
        /// <example>
        /// [Visual Basic]
        /// This examples sets the width of the first three columns to 200 pixels.
        /// <code>
        /// RalraNo1_Sheet1.SetMultipleColumnWidths (0, 3, 200)
        /// </code>
        /// [C#]
        /// This examples sets the width of the first three columns to 200 pixels.
        /// <code>
        /// RalraNo1_Sheet1.SetMultipleColumnWidths (0, 3, 200);
        /// </code>
        /// </example>
        public void SetMultipleColumnWidths(int column, int count, int value)
        {
            // A column of -1 always runs exactly one iteration, whatever count is, so the "-1"
            // index is passed through once.
            for (int i = column; i < column + (column == -1 ? 1 : count); i++)
            {
                SetColumnWidth(i, value);
            }
        }
        #endregion

        /// <summary>The cell note style associated with a cell at the specified row and column.</summary>
        /// <param name="row">The row index. </param>
        /// <param name="column">The column index.</param>
        /// <returns>A NoteStyle value specifying which note style is in effect for the specified cell.</returns>
        /// <overloads>
        /// <summary>
        /// Returns a NoteStyle value representing whether a cell note is displayed in popup mode, sticky mode,
        /// or hidden.</summary>
        /// </overloads>
        /// <example>
        /// [Visual Basic]
        /// This example gets the cell note style at row index 0 and column index 0.
        /// <code>
        /// Dim noteStyle As Integer
        /// noteStyle = RalraNo1_Sheet1.GetNoteStyle(0, 0)
        /// </code>
        /// [C#]
        /// This example gets the cell note style at row index 0 and column index 0.
        /// <code>
        /// int noteStyle;
        /// noteStyle = ralraNo1_Sheet1.GetNoteStyle(0, 0);
        /// </code>
        /// </example>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public FarPoint.Win.Spread.NoteStyle GetNoteStyle(int row, int column)
        {
            if (row < 0 || DataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (DataModel.RowCount - 1).ToString()));
            }
            if (column < 0 || DataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (DataModel.ColumnCount - 1).ToString()));
            }
            GrapeCity.Spreadsheet.StyleFormat style = this.GetStyleFormat(row, column, true);
            StyleExtendData data = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref style) as StyleExtendData;
            if (data != null)
            {
                return data.NoteStyle;
            }
            return FarPoint.Win.Spread.NoteStyle.PopupNote;
        }

        /// <summary>
        /// If true the cell notes associated with the cell with its comments.
        /// </summary>
        /// <overloads>
        /// <summary>
        /// Gets or sets a value indicating whether to automatically update cell notes.
        /// </summary>
        /// <value>If the value of <paramref name="AutoUpdateNotes"/> is true, comments are automatically updated.</value>
        /// </overloads>
        /// <example>
        /// [Visual Basic]
        /// This example prevents notes in the spread from automatically updating.
        /// <code>
        /// RalraNo1.Sheets(0).AutoUpdateNotes = False
        /// </code>
        /// [C#]
        /// This example prevents notes in the spread from automatically updating.
        /// <code>
        /// ralraNo1.Sheets[0].AutoUpdateNotes = false;
        /// </code>
        /// </example>
        [DefaultValue(true)]
        [FpDescription("SheetView.AutoUpdateNotes")]
        public bool AutoUpdateNotes
        {
            // The setter also raises a property change and records the value in the property
            // array, so the change is persisted, not just applied.
            get { return AutoUpdateNotes2; }
            set
            {
                AutoUpdateNotes2 = value;
                FirePropertyChanged("AutoUpdateNotes");
                UpdatePropArray("AutoUpdateNotes", AutoUpdateNotes);
            }
        }

        /// <overloads>
        /// <summary>
        /// When a change is made to a cell note, the UpdateNotes method updates the cell notes associated with the cell in the 
        /// DrawingSpace model.
        /// </summary>
        /// <param name="row">The specified cell row.</param>
        /// <param name="column">The specified cell column.</param>
        /// <example>
        /// [Visual Basic]
        /// This example creates a cell note and updates it.
        /// <code>
        /// Dim data As FarPoint.CalcEngine.CalcReference
        /// data = RalraNo1_Sheet1.CreateCalcReference(0, 0)
        /// ralraNo1.ActiveSheet.SetCellNote(2, 2, "Test")
        /// RalraNo1_Sheet1.UpdateNotes(-1, -1)
        /// </code>
        /// [C#]
        /// This example creates a cell note and updates it.
        /// <code>
        /// FarPoint.CalcEngine.CalcReference data = ralraNo1_Sheet1.CreateCalcReference(0, 0);
        /// ralraNo1.ActiveSheet.SetCellNote(2, 2, "Test");
        /// ralraNo1_Sheet1.UpdateNotes(-1, -1);
        /// </code>
        /// </example>
        /// </overloads>
        public void UpdateNotes(int row, int column)
        {
            // The public two-argument form always regenerates, so a single cell whose text was
            // cleared loses its shape.
            UpdateNotes(row, column, true);
        }

        internal DrawingSpace.Internal.CellNote CreateCellNote(int mr, int mc, int vr, int vc, string text)
        {
            // No shape is made for null or empty text, so callers can get null back.
            if (string.IsNullOrEmpty(text)) return null;

            DrawingSpace.Internal.CellNote note = new DrawingSpace.Internal.CellNote(this, mr, mc, text);

            return note;
        }

        internal DrawingSpace.Internal.CellNote CreateStickyCellNote(int mr, int mc, int vr, int vc, string text, bool sticky)
        {
            if (string.IsNullOrEmpty(text)) return null;
            DrawingSpace.Internal.CellNote note = new DrawingSpace.Internal.CellNote(this, mr, mc, text, sticky);

            return note;
        }

        private void UpdateNoteVisibility(DrawingSpace.Internal.CellNote note)
        {
            // Cells without note text are skipped, and their shape's Visible state is kept as it
            // is.
            if (string.IsNullOrEmpty(note.Text))
                return;


            int rowView = this.GetViewRowFromModelRow(note.Row);
            int columnView = this.GetViewColumnFromModelColumn(note.Column);

            // The note stores model coordinates, while GetNoteStyle wants view coordinates, so
            // they are mapped back first. Only StickyNote is left visible. Popup-sticky and popup
            // notes are hidden until shown on demand.
            var ns = GetNoteStyle(rowView, columnView);
            note.Visible = (ns == FarPoint.Win.Spread.NoteStyle.StickyNote);
            return;
        }

        internal void UpdateAllNoteVisibility()
        {
            if (notesContainer != null)
            {
                foreach (DrawingSpace.Internal.CellNote note in notesContainer.ContainedObjects)
                {
                    UpdateNoteVisibility(note);
                }
            }
        }

        /// <overloads>
        /// <summary>
        /// When a change is made to a cell note, the UpdateNotes method updates the cell notes associated with the cell in the 
        /// DrawingSpace model.
        /// </summary>
        /// <param name="row">The specified cell row.</param>
        /// <param name="column">The specified cell column.</param>
        /// <param name="regenerateNote">Indicates whether to rebuild the cell note.</param>
        /// <example>
        /// [Visual Basic]
        /// This example creates a cell note, updates the note, and regenerates the note.
        /// <code>
        /// Private Sub Button1_Click(ByVal sender As System.Object, ByVal e As System.EventArgs) Handles Button1.Click
        /// 
        ///   RalraNo1_Sheet1.SetDataModel(New worksheetDataModel())
        ///   RalraNo1_Sheet1.Cells(0, 0).Value = "100"
        ///   RalraNo1_Sheet1.Cells(0, 1).Value = "200"
        ///   RalraNo1_Sheet1.Cells(0, 2).Value = "300"
        ///   RalraNo1_Sheet1.Cells(0, 3).Value = "400"
        ///   RalraNo1_Sheet1.SetCellNote(0, 0, "Note")
        ///   RalraNo1_Sheet1.SetNoteStyle(0, 0, FarPoint.Win.Spread.NoteStyle.StickyNote)
        ///   RalraNo1_Sheet1.UpdateNotes(0, 0)
        /// 
        ///   RalraNo1_Sheet1.Rows(0).Height = RalraNo1_Sheet1.Rows(0).Height + 20
        ///   RalraNo1_Sheet1.UpdateNotes(0, 0, False) ' False makes it JUST update the note so if you reset the height
        ///   RalraNo1_Sheet1.Columns(0).Width = RalraNo1_Sheet1.Columns(0).Width + 20
        ///   RalraNo1_Sheet1.UpdateNotes(0, 0, False) ' by changing the column width, without setting the False, the SetCellRange handles the updating of the note.
        /// End Sub
        /// </code>
        /// [C#]
        /// This example creates a cell note, updates the note, and regenerates the note.
        /// <code>
        /// private void btnNotes_Click(object sender, System.EventArgs e)
        /// {
        ///   ralraNo1_Sheet1.SetDataModel(new worksheetDataModel());
        ///   ralraNo1_Sheet1.Cells[0, 0].Value = "1000";
        ///   ralraNo1_Sheet1.Cells[0, 1].Value = "2000";
        ///   ralraNo1_Sheet1.Cells[0, 2].Value = "3000";
        ///   ralraNo1_Sheet1.Cells[0, 3].Value = "4000";
        ///   ralraNo1_Sheet1.SetCellNote(0, 0, "Note");
        ///   ralraNo1_Sheet1.SetNoteStyle(0, 0, FarPoint.Win.Spread.NoteStyle.StickyNote);
        ///   ralraNo1_Sheet1.UpdateNotes(0, 0);
        /// 
        ///   ralraNo1_Sheet1.Rows[0].Height = ralraNo1_Sheet1.Rows[0].Height + 20;
        ///   ralraNo1_Sheet1.UpdateNotes(0, 0, false); // false makes it JUST update the note so if you reset the height
        ///   ralraNo1_Sheet1.Columns[0].Width = ralraNo1_Sheet1.Columns[0].Width + 20;
        ///   ralraNo1_Sheet1.UpdateNotes(0, 0, false); // by changing the column width, without setting the false, the SetCellRange handles the updating of the note.
        /// }
        /// </code>
        /// </example>
        /// </overloads>
        public void UpdateNotes(int row, int column, bool regenerateNote)
        {
            // While a range is being moved, note updates are skipped entirely, so notes are not
            // rebuilt against cells whose positions are still changing.
            if (isMovingRange)
            {
                return;
            }
            if (notesContainer != null)
            {
                int modelRow = GetModelRowFromViewRow(row);
                int modelColumn = GetModelColumnFromViewColumn(column);

                // Row and column both -1 means "all notes". This pass only removes note shapes
                // whose cell no longer has note text or now lies outside the sheet's current row
                // or column count. The second pass below creates and refreshes shapes.
                if (row == -1 && column == -1)
                {
                    // Removals are gathered first and applied after the loop, because removing
                    // from ContainedObjects while enumerating it would invalidate the enumerator.
                    System.Collections.ArrayList CantainRemove = new System.Collections.ArrayList();
                    foreach (DrawingSpace.Internal.CellNote cn in notesContainer.ContainedObjects)
                    {
                        // Shapes whose model position is already beyond the data model's size are
                        // left alone here. GetNote on those positions could not be asked safely.
                        if (cn.Row < this.dataModel.RowCount && cn.Column < this.dataModel.ColumnCount)
                        {
                            if (DataModel.GetNote(cn.Row, cn.Column) == null || cn.Row >= this.RowCount || cn.Column >= this.ColumnCount)
                            {
                                CantainRemove.Add(cn);
                            }
                        }
                    }

                    foreach (DrawingSpace.Internal.CellNote cn in CantainRemove)
                    {
                        notesContainer.ContainedObjects.Remove(cn);
                    }
                }
                else if (regenerateNote)
                {
                    string note = GetNote(row, column);
                    if (string.IsNullOrEmpty(note))
                        notesContainer.RemoveNoteAt(modelRow, modelColumn);
                }

                // The enumerator is resolved in order of preference: a group model's EnumNotes,
                // then an EnumNotes property found by reflection if its type implements
                // IOptimizedEnumerationSupport2, then the data model itself. If none applies, arr
                // stays null and the full pass does nothing.
                if (row == -1 && column == -1)
                {
                    IOptimizedEnumerationSupport2 arr;
                    GroupDataModel gm = this.dataModel as GroupDataModel;
                    if (gm != null)
                    {
                        arr = gm.EnumNotes;
                    }
                    else
                    {
                        PropertyDescriptor enumNotes = TypeDescriptor.GetProperties(this.dataModel)["EnumNotes"];
                        if (enumNotes != null && enumNotes.PropertyType.GetInterface(typeof(IOptimizedEnumerationSupport2).Name, false) != null)
                        {
                            arr = (IOptimizedEnumerationSupport2)enumNotes.GetValue(this.dataModel);
                        }
                        else
                        {
                             arr = this.dataModel as IOptimizedEnumerationSupport2;
                        }
                    }

                    if (arr != null)
                    {
                        int cols = ColumnCount;
                        // With no columns there is nothing to visit. This also avoids view/model
                        // mapping on an empty axis.
                        if (cols > 0)
                        {
                            // Row and column here are both -1, so the walk starts before the first
                            // row and the first column. Each Next call returns the next non-empty
                            // index after the one given, or -1 when none is left.
                            modelRow = arr.NextNonEmptyRow(row);
                            int viewRow, viewCol;
                            RalraNo sp = GetFirstOwnerSpread();
                            // The windowless element of the owning control is the note currently
                            // popped up, if any. It stays visible below even though its style is
                            // PopupNote.
                            object activeNote = sp != null ? sp.windowlessElement : null;
                            while (modelRow != -1)
                            {
                                modelColumn = arr.NextNonEmptyColumnInRow(modelRow, column);
                                while (modelColumn != -1)
                                {
                                    viewRow = this.GetViewRowFromModelRow(modelRow);
                                    viewCol = this.GetViewColumnFromModelColumn(modelColumn);

                                    string tag = this.GetNote(viewRow, viewCol);
                                    bool hasNote = tag != null && tag.Length > 0;
                                    NoteStyle ns = NoteStyle.Hidden;
                                    if (hasNote)
                                    {
                                        ns = GetNoteStyle(viewRow, viewCol);
                                        // In this pass only sticky and popup-sticky notes keep a
                                        // shape. A plain popup or hidden note is treated like an
                                        // absent note, and its shape is removed in the else
                                        // branch.
                                        hasNote = (ns == NoteStyle.StickyNote || ns == NoteStyle.PopupStickyNote) ;

                                    }

                                    if (hasNote)
                                    {
                                        // Notes in hidden rows or columns are neither created nor
                                        // refreshed. Any existing shape for them is kept as it is.
                                        if (GetRowVisible(viewRow) && GetColumnVisible(viewCol))
                                        {
                                            DrawingSpace.Internal.CellNote cellNote = notesContainer.FindNoteAt(modelRow, modelColumn);
                                            if (cellNote == null)
                                            {
                                                cellNote = CreateCellNote(modelRow, modelColumn, viewRow, viewCol, tag);
                                                // isAddingNote is saved and restored rather than
                                                // reset to false, so a nested add inside an outer
                                                // add leaves the outer flag intact.
                                                bool ss = isAddingNote;
                                                isAddingNote = true;
                                                notesContainer.AddNote(cellNote);
                                                isAddingNote = ss;
                                                RaiseNoteCreated(cellNote);
                                                // NoteCreated is raised for every new shape.
                                                // StickyNoteCreated is raised only when the style is
                                                // exactly StickyNote, not PopupStickyNote.
                                                if (ns == FarPoint.Win.Spread.NoteStyle.StickyNote)
                                                    RaiseStickyNoteCreated(cellNote);
                                            }
                                            else
                                            {
                                                // The && binds tighter than ||: the shape is visible
                                                // if the style is sticky, or if it is a popup note
                                                // that is the active popup. In this pass a PopupNote
                                                // never gets here, because hasNote was cleared for
                                                // it above.
                                                cellNote.Visible = ns == NoteStyle.StickyNote
                                                    || ns == NoteStyle.PopupNote
                                                        && activeNote == cellNote;
                                                cellNote.Update();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No note in the cell any more.
                                        // So, remove CellNote associated with that cell if there is.
                                        DrawingSpace.Internal.CellNote cellNote = notesContainer.FindNoteAt(modelRow, modelColumn);
                                        if (cellNote != null)
                                            notesContainer.ContainedObjects.Remove(cellNote);
                                    }

                                    // The walk continues from the current column, so each
                                    // non-empty column in the row is visited once.
                                    modelColumn = arr.NextNonEmptyColumnInRow(modelRow, modelColumn);
                                }

                                modelRow = arr.NextNonEmptyRow(modelRow);
                            }
                        }
                    }
                }
                else
                {
                    DrawingSpace.Internal.CellNote note = null;
                    FarPoint.Win.Spread.NoteStyle ns = GetNoteStyle(row, column);
                    string tag = GetNote(row, column);
                    // A null note leaves an existing shape untouched. An empty string still goes
                    // through the branch below.
                    if (tag != null)
                    {
                        bool skipUpdate = false;
                        // For popup-style notes, an update only happens when a shape already
                        // exists and is showing. A hidden popup is not created or refreshed just
                        // because the text changed.
                        if (ns != FarPoint.Win.Spread.NoteStyle.StickyNote && ns != NoteStyle.PopupStickyNote)
                        {
                            note = notesContainer.FindNoteAt(modelRow, modelColumn);
                            if (note == null || !note.Visible)
                            {
                                skipUpdate = true;
                            }
                        }

                        if (!skipUpdate && GetRowVisible(row) && GetColumnVisible(column))
                        {
                            // A new shape is created only when none exists at this model cell.
                            // Note is non-null only if the popup branch above found one.
                            if (note == null && notesContainer.FindNoteAt(modelRow, modelColumn) == null)
                            {
                                DrawingSpace.Internal.CellNote cellNote = CreateCellNote(modelRow, modelColumn, row, column, tag);
                                bool ss = isAddingNote;
                                isAddingNote = true;
                                notesContainer.AddNote(cellNote);
                                isAddingNote = ss;
                                RaiseNoteCreated(cellNote);
                                if (ns == FarPoint.Win.Spread.NoteStyle.StickyNote)
                                    RaiseStickyNoteCreated(cellNote);
                            }
                            else
                            {
                                DrawingSpace.Internal.CellNote cellNote = note ?? notesContainer.FindNoteAt(modelRow, modelColumn);
                                if (cellNote != null)
                                {
                                    // Here, unlike the full pass, a popup-sticky note stays
                                    // visible only while it is the control's active windowless
                                    // object. A plain PopupNote is hidden.
                                    cellNote.Visible = ns == NoteStyle.StickyNote
                                        || (ns == NoteStyle.PopupStickyNote && RalraNo?.ActiveWindowlessObject == cellNote);
                                    cellNote.Refresh();
                                }
                            }
                        }
                        // The text is synced whenever a shape exists, even when visibility was not
                        // refreshed, for example for a hidden row, column or popup.
                        DrawingSpace.Internal.CellNote cn = note ?? notesContainer.FindNoteAt(modelRow, modelColumn);
                        if (cn != null)
                        {
                            cn.SyncTextWithComment();
                        }
                    }
                }

                // The host is repainted after any change, because added, removed or re-shown
                // shapes are drawn by the parent.
                if (notesContainer.Parent != null)
                    notesContainer.Parent.Invalidate();
            }
        }
        #endregion

        #region values

        #region GetNote

        /// <summary>Gets the cell note (comment) from the specified row and column.</summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <returns>The comment from the specified row and column.</returns>
        /// <example>
        /// [Visual Basic]
        /// This example gets the cell note at row index 0 and column index 0.
        /// <code>
        /// Dim note As String
        /// note = RalraNo1_Sheet1.GetNote(0, 0)
        /// </code>
        /// [C#]
        /// This example gets the cell note at row index 0 and column index 0.
        /// <code>
        /// string note;
        /// note = ralraNo1_Sheet1.GetNote(0, 0);
        /// </code>
        /// </example>
        public string GetNote(int row, int column)
        {
            if (row < 0 || DataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (DataModel.RowCount - 1).ToString()));
            }
            if (column < 0 || DataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (DataModel.ColumnCount - 1).ToString()));
            }
            // A grouping data model answers notes itself, since its rows do not line up with the
            // plain data model.
            IGroupSupport g = Models.Data as IGroupSupport;
            if (g != null)
            {
                return g.GetNote(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
            }
            
            return this.dataModel.GetNote(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
                  
        }


        /// <summary>Gets the the cell Shape for the given cell</summary>
        /// <param name="row">The row index of the cell</param>
        /// <param name="column">The column index of the cell</param>
        /// <returns>An object of PSShape</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public FarPoint.Win.Spread.DrawingSpace.PSShape GetCellNoteInternal(int row, int column)
        {
            if (notesContainer == null)
                return null;
            // Returns null when the sheet has no notes container or when no shape exists at the
            // mapped model cell.
            return notesContainer.FindNoteAt(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
        }

        
        /// <summary>
        /// Sets a cell note (comment) for the specified row and column. You can use SetNote to set a cell note for the
        /// cell at the row and column and to set the text within the note to a per-specified value.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="value">The cell note (comment) text or null.</param>
        /// <example>
        /// [Visual Basic]
        /// This example sets the cell note at row index 0 and column index 0.
        /// <code>
        /// RalraNo1_Sheet1.SetNote(0, 0, "Note")
        /// </code>
        /// [C#]
        /// This example sets the cell note at row index 0 and column index 0.
        /// <code>
        /// ralraNo1_Sheet1.SetNote(0, 0, "Note");
        /// </code>
        /// </example>
        public void SetNote(int row, int column, string value)
        {
            if (row < 0 || DataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (DataModel.RowCount - 1).ToString()));
            }

            if (column < 0 || DataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (DataModel.ColumnCount - 1).ToString()));
            }


            // The text goes into the data model before the shape is touched, so GetNoteStyle and
            // later updates read the new state.
            this.dataModel.SetNote(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);
            
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);

            // Non-empty text gets a shape. A new shape starts visible only for StickyNote.
            if (value != null && value.Length > 0 && notesContainer != null)
            {
                NoteStyle ns = GetNoteStyle(row, column);
                DrawingSpace.Internal.CellNote note = notesContainer.FindNoteAt(modelRow, modelColumn);
                if (note == null)
                {
                    DrawingSpace.Internal.CellNote CreateNote = CreateStickyCellNote(modelRow, modelColumn, row, column, value, (ns == FarPoint.Win.Spread.NoteStyle.StickyNote));
                    notesContainer.AddNote(CreateNote);
                }
                else
                {
                    // An existing shape's visibility is changed only when it disagrees with the
                    // style, the sheet has a control, and the shape is not the control's active
                    // popup, so a shown popup is not closed by a text edit.
                    if (note.Visible != (ns == FarPoint.Win.Spread.NoteStyle.StickyNote) && RalraNo != null && RalraNo.ActiveWindowlessObject != note)
                    {
                        note.Visible = (ns == FarPoint.Win.Spread.NoteStyle.StickyNote);
                    }
                }
            }
            else if (notesContainer != null)
            {
                notesContainer.RemoveNoteAt(modelRow, modelColumn);
            }
            if (notesContainer != null && notesContainer.Parent != null)
                notesContainer.Parent.Invalidate();
        }
        private int GetRowHeaderWidth()
        {
            int rcliWidth = 0;
            for (int rowHeaderIndex = 0; rowHeaderIndex < this.RowHeader.ColumnCount; rowHeaderIndex++)
            {
                // Each header column's width is scaled by the horizontal factor and then truncated
                // to whole pixels, one column at a time. Example: two 40-pixel columns at 1.25
                // give 50 + 50 = 100.
                rcliWidth += (int)(this.RowHeader.Columns[rowHeaderIndex].Width * ScaleDimensionX);
            }
            return rcliWidth;
        }
        #endregion

        /// <overloads>
        /// <summary>Gets the value of a cell at the specified row and column in the Spread control sheet.</summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <returns>The cell value at the specified row and column.</returns>
        /// <example>
        /// [Visual Basic]
        /// This examples get the value of the cell at row 0 and column 0 on the specified sheet.
        /// <code>
        /// Dim value As Object
        /// value = RalraNo1_Sheet1.GetValue(0, 0)
        /// </code>
        /// [C#]
        /// This examples get the value of the cell at row 0 and column 0 on the specified sheet.
        /// <code>
        /// object value;
        /// value = ralraNo1_Sheet1.GetValue(0, 0);
        /// </code>
        /// </example>
        /// </overloads>
        public object GetValue(int row, int column)
        {
            if (row < 0 || DataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (DataModel.RowCount - 1).ToString()));
            }
            if (column < 0 || DataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (DataModel.ColumnCount - 1).ToString()));
            }
            return GetModelValue(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
        }

        internal object GetModelValue(int mr, int mc)
        {
            return this.dataModel.GetValue(mr, mc);
        }

        /// <overloads>
        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        /// <example>
        /// [Visual Basic]
        /// This example specifies a number for a cell in the control.
        /// <code>
        /// RalraNo1_Sheet1.SetValue(0, 0, 100)
        /// </code>
        /// [C#]
        /// This example specifies a number for a cell in the control.
        /// <code>
        /// ralraNo1_Sheet1.SetValue(0, 0, 100);
        /// </code>
        /// </example>
        /// </overloads>
        public void SetValue(int row, int column, object value)
        {
            SetValue(row, column, value, true);
        }

        internal void SetCalcValue(int mr, int mc, ref GrapeCity.CalcEngine.CellValue value)
        {
            // The row and column given here are mapped only when view indexes exist. Otherwise
            // they are used directly as model positions.
            if (HasViewIndexes)
            {
                mr = GetModelRowFromViewRow(mr);
                mc = GetModelColumnFromViewColumn(mc);
            }
            // A worksheet model takes the calc value as it is. Other models get it unpacked into a
            // plain CLR value by type.
            WorksheetDataModel w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(mr, mc, ref value);
                return;
            }
            switch (value.Type2)
            {
                case GrapeCity.CalcEngine.ValueType.Number:
                    this.dataModel.SetValue(mr, mc, value.Number);
                    return;
                case GrapeCity.CalcEngine.ValueType.Logical:
                    this.dataModel.SetValue(mr, mc, value.Logical);
                    return;
                case GrapeCity.CalcEngine.ValueType.Error:
                    this.dataModel.SetValue(mr, mc, value.Error);
                    return;
                case GrapeCity.CalcEngine.ValueType.Text:
                    this.dataModel.SetValue(mr, mc, value.Text);
                    return;
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    this.dataModel.SetValue(mr, mc, value.DateTime);
                    return;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    this.dataModel.SetValue(mr, mc, value.TimeSpan);
                    return;
                // Any other calc type, for example an empty value, clears the cell to null.
                default:
                    this.dataModel.SetValue(mr, mc, null);
                    return;
            }
        }

        /// <overloads>
        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to a <see langword="boolean" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        /// <example>
        /// [Visual Basic]
        /// This example specifies a <see langword="boolean" /> value for a cell.
        /// <code>
        /// RalraNo1_Sheet1.SetValue(0, 0, True)
        /// </code>
        /// [C#]
        /// This example specifies a <see langword="boolean" /> value for a cell.
        /// <code>
        /// ralraNo1_Sheet1.SetValue(0, 0, true);
        /// </code>
        /// </example>
        /// </overloads>
        public void SetValue(int row, int column, bool value)
        {
            int rowOrig, colOrig;
            // Validation and view-to-model mapping happen once here. The row and column written
            // below are model positions.
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }


        public void SetErrorValue(int row, int column, FarPoint.CalcEngine.CalcError value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            // On a worksheet the error value is written through the base model's object setter.
            if (w != null)
            {
                ((BaseSheetDataModel)w).SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }

        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to a <see cref="System.DateTime"/> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        public void SetValue(int row, int column, System.DateTime value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }

        /// <overloads>
        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to a <see langword="double" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        /// <example>
        /// [Visual Basic]
        /// <para>This examples sets the value of the cell at row 0 and column 0 to the specified value.</para>
        /// <code>
        /// RalraNo1_Sheet1.SetValue(0, 0, 100.7674)
        /// </code>
        /// [C#]
        /// This examples sets the value of the cell at row 0 and column 0 to the specified value.
        /// <code>
        /// ralraNo1_Sheet1.SetValue(0, 0, 100.7674f);
        /// </code>
        /// </example>
        /// </overloads>
        public void SetValue(int row, int column, double value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }

        /// <overloads>
        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to an <see langword="int32" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        /// <example>
        /// [Visual Basic]
        /// This examples sets the value of the cell at row 0 and column 0.
        /// <code>
        /// RalraNo1_Sheet1.SetValue(0, 0, 100)
        /// </code>
        /// [C#]
        /// This examples sets the value of the cell at row 0 and column 0.
        /// <code>
        /// ralraNo1_Sheet1.SetValue(0, 0, 100);
        /// </code>
        /// </example>
        /// </overloads>
        public void SetValue(int row, int column, int value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig,out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }

        }

        /// <summary>Sets the value of a cell at the specified row and column in the Spread control sheet to a <see langword="char" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        public void SetValue(int row, int column, char value)
        {
            // Char, sbyte, ushort, uint and ulong have no typed path and go through the object
            // overload as boxed values.
            SetValue(row, column, (object)value);
        }

        /// <summary>Sets the value of a cell at the specified row and column in the Spread control sheet to an <see langword="sbyte" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, sbyte value)
        {
            SetValue(row, column, (object)value);
        }

        /// <overloads>
        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to a <see langword="byte" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        /// <example>
        /// [Visual Basic]
        /// This example specifies a <see langword="byte" /> value for a cell.
        /// <code>
        /// RalraNo1_Sheet1.SetValue(0, 0, 225)
        /// </code>
        /// [C#]
        /// This example specifies a <see langword="byte" /> value for a cell.
        /// <code>
        /// ralraNo1_Sheet1.SetValue (0, 0, 225);
        /// </code>
        /// </example>
        /// </overloads>
        public void SetValue(int row, int column, byte value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }
        /// <overloads>
        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to an <see langword="int16" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        /// <example>
        /// [Visual Basic]
        /// This examples sets the value of the cell at row 0 and column 0.
        /// <code>
        /// RalraNo1_Sheet1.SetValue(0, 0, 100)
        /// </code>
        /// [C#]
        /// This examples sets the value of the cell at row 0 and column 0.
        /// <code>
        /// ralraNo1_Sheet1.SetValue(0, 0, 100);
        /// </code>
        /// </example>
        /// </overloads>
        public void SetValue(int row, int column, short value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }

        /// <overloads>
        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to an <see langword="uint16" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        /// <preliminary />
        /// <example>
        /// [Visual Basic]
        /// This example specifies an <see langword="unsigned int16" /> value for a cell.
        /// <code>
        /// RalraNo1_Sheet1.SetValue(0, 0, 225)
        /// </code>
        /// [C#]
        /// This example specifies a <see langword="unsigned int16 " />value for a cell.
        /// <code>
        /// ralraNo1_Sheet1.SetValue (0, 0, 225);
        /// </code>
        /// </example>
        /// </overloads>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, ushort value)
        {
            SetValue(row, column, (object)value);
        }

        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to an <see langword="uint32" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, uint value)
        {
            SetValue(row, column, (object)value);
        }

        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to an <see langword="int64" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        public void SetValue(int row, int column, long value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }

        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to an <see langword="uint64" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        [CLSCompliant(false)]
        public void SetValue(int row, int column, ulong value)
        {
            SetValue(row, column, (object)value);
        }

        /// <summary>
        /// Sets the value of a cell at the specified row and column in the Spread control sheet to a <see langword="float" /> value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">An object that represents the cell value.</param>
        public void SetValue(int row, int column, float value)
        {
            int rowOrig, colOrig;
            ValidateAndMapCell(row, column, value, true, null, out rowOrig, out colOrig);
            var w = this.dataModel as WorksheetDataModel;
            if (w != null)
            {
                w.SetValue(rowOrig, colOrig, value);
            }
            else
            {
                this.dataModel.SetValue(rowOrig, colOrig, value);
            }
        }

        #endregion values



        #endregion

    }
}
