/*
 * Holds the SheetView members for moving a row, conditional formatting of one cell, cloning, HTML
 * export, add-new settings for bound data, disposal, filter-bar styles and grid lines, and adding
 * column filter items. MoveRows moves cell data through the data model's range support when it
 * can, and otherwise rotates the view-to-model row mapping and shifts the range-group indexes.
 * Both paths keep the same insert, shift and remove pattern and then notify, repaint and remap
 * CurrentPageIndex. The HTML methods reach a separately loaded assembly by reflection through
 * GetHtmlAssembly. The filter-bar properties write to FilterBarHeaderStyle2 and the grid-line
 * backing members, and then raise property-changed notices.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;

    public partial class SheetView
    {
        /// <summary>
        /// Moves one row from fromIndex to toIndex, where both are view indexes in [0, RowCount).
        /// The rows in between each shift by one toward fromIndex. isMoveInProgress is true while
        /// the move runs, so IsMoving reports it. Pass checkRestricted to enforce the
        /// restricted-rows boundary. respectLegacyProtect decides whether Protect is lifted during
        /// the data move. When fromIndex equals toIndex, nothing moves, but CurrentPageIndex is
        /// still written.
        /// </summary>
        private void MoveRows(int fromIndex, int toIndex, bool moveData, bool reserved, bool checkRestricted, bool respectLegacyProtect = false) {
            // Stays set for the whole method and is cleared only at the last step.
            this.isAddingNote = true;
            // Step direction used by the mapping rotation: +1 when moving down, -1 when moving up.
            int num = ((toIndex >= fromIndex) ? 1 : -1);
            int rowCount = this.RowCount;
            string arg = global::SpreadResources.ResourceStrings2.GetString("Exception.InvalidFromIndex");
            string str2 = global::SpreadResources.ResourceStrings2.GetString("Exception.InvalidToIndex");
            string str4 = global::SpreadResources.ResourceStrings2.GetString("Exception.MoveRows.RowsRestricted.CantMoveEmptyBeforeData");
            string str5 = global::SpreadResources.ResourceStrings2.GetString("Exception.MoveRows.RowsRestricted.CantMoveDataAfterEmpty");
            // Captured before the move so it can be remapped afterwards by the same shift the rows
            // get.
            int nextActiveRow = this.CurrentPageIndex;
            // Bounds come from RowCount read above. With 10 rows the message is formatted with 0
            // and 9. With zero rows every index fails here.
            if ((fromIndex < 0) || (fromIndex >= rowCount))
            {
                throw new IndexOutOfRangeException(string.Format(arg, 0, rowCount - 1));
            }
            if ((toIndex < 0) || (toIndex >= rowCount))
            {
                throw new IndexOutOfRangeException(string.Format(str2, 0, rowCount - 1));
            }
            // With restricted rows, only the first NonEmptyRowCount rows hold data, and a move may
            // not cross that boundary. With NonEmptyRowCount 5: 7 to 3 throws the
            // empty-before-data message, 2 to 6 throws the data-after-empty message, and 6 to 8 or
            // 1 to 4 pass.
            if (checkRestricted && this.RestrictRowsInternal)
            {
                int num4 = this.NonEmptyRowCount;
                if ((fromIndex >= num4) && (toIndex < num4))
                {
                    throw new InvalidOperationException(str4);
                }
                if ((fromIndex < num4) && (toIndex >= num4))
                {
                    throw new InvalidOperationException(str5);
                }
            }
            if (fromIndex != toIndex)
            {
                // Kept so the finally block can restore the caller's cursor after the wait cursor.
                Cursor current = Cursor.Current;
                this.isMoveInProgress = true;
                try
                {
                    // Chart data-source updates stay suspended during the move. The earlier value
                    // is put back at the end of the try block.
                    bool updateStopped = this.chartDataSourceUpdateStopped;
                    this.chartDataSourceUpdateStopped = true;
                    Cursor.Current = Cursors.WaitCursor;
                    bool movedByRange = false;
                    // The range path moves actual cell data. It needs moveData, a data model with
                    // IRangeSupport, and a sheet without child relations. Otherwise only the row
                    // mapping changes below.
                    if (moveData && (this.Models.Data is IRangeSupport) && (this.ChildRelationCount == 0))
                    {
                        // isMovingRange is saved and restored in the finally block, so a nested or
                        // outer move sees its own value again.
                        bool movingRange = this.isMovingRange;
                        try
                        {
                            this.isMovingRange = true;
                            RalraNo ralraNo = this.RalraNo;
                            // Protect is lifted during the move unless respectLegacyProtect is
                            // set, an owner exists, and the owner's LegacyBehaviors lack the
                            // Protect flag. In that one case, Protect is left as it is.
                            bool flag7 = (!respectLegacyProtect || (ralraNo == null)) || ((ralraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0);
                            // Moving down. An extra row goes in just below toIndex to receive the
                            // moved row.
                            if (fromIndex < toIndex)
                            {
                                // Original Protect value, written back in the finally block only
                                // if it was lifted.
                                bool protect = this.Protect;
                                if (flag7)
                                {
                                    this.Protect = false;
                                }
                                this.isMovingColumns = true;
                                bool exchanged = false;
                                // Special case for the unbound new row. If add-new is allowed and
                                // the row being moved is not bound to the data source, its cells
                                // are not copied. Instead the view-to-model mapping is rotated,
                                // and UnBoundNewRowIndex follows the row.
                                if (this.CanAddNew && (this.DataModel is IUnboundRowSupport) && this.DataAllowAddNewInternal)
                                {
                                    IUnboundRowSupport support = (IUnboundRowSupport) this.DataModel;
                                    if ((this.UnBoundNewRowIndex != -1) && !support.IsRowBound(this.GetModelRowFromViewRow(fromIndex)))
                                    {
                                        int num7 = this.GetModelRowFromViewRow(fromIndex);
                                        for (int num8 = fromIndex; num8 < toIndex; num8++)
                                        {
                                            this.ExchangeModelRow(num8, this.GetModelRowFromViewRow(num8 + 1));
                                        }
                                        this.ExchangeModelRow(toIndex, num7);
                                        if (fromIndex == this.UnBoundNewRowIndex)
                                        {
                                            this.UnBoundNewRowIndex = toIndex;
                                        }
                                        exchanged = true;
                                    }
                                    else
                                    {
                                        // Landing row inserted just below the target.
                                        this.AddRows(toIndex + 1, 1);
                                    }
                                }
                                else
                                {
                                    this.AddRows(toIndex + 1, 1);
                                }
                                try
                                {
                                    // Only the insert path moves cells. After an exchange, the
                                    // rows were already remapped.
                                    if (!exchanged)
                                    {
                                        // Trace for 2 to 5: row 2 goes to the new row 6, and then
                                        // rows 3..5 (toIndex - fromIndex = 3 rows) move up to
                                        // 2..4. That leaves row 5 to be removed, so the moved row
                                        // falls back to index 5.
                                        this.MoveCellBlock(fromIndex, -1, toIndex + 1, -1, 1, -1, false, false);
                                        this.MoveCellBlock(fromIndex + 1, -1, fromIndex, -1, toIndex - fromIndex, -1, false, false);
                                    }
                                }
                                finally
                                {
                                    // Runs in finally, so the inserted landing row is removed even
                                    // if a cell move throws. The two flags are set only around
                                    // this step and cleared right after.
                                    this.isRemovingColumns = true;
                                    if (!exchanged)
                                    {
                                        this.RemoveRows(toIndex, 1);
                                    }
                                    this.isRemovingColumns = false;
                                    this.isMovingColumns = false;
                                    if (flag7)
                                    {
                                        this.Protect = protect;
                                    }
                                }
                            }
                            else
                            {
                                bool protect = this.Protect;
                                if (flag7)
                                {
                                    this.Protect = false;
                                }
                                this.isMovingColumns = true;
                                bool exchanged = false;
                                if (this.CanAddNew && (this.DataModel is IUnboundRowSupport) && this.DataAllowAddNewInternal)
                                {
                                    IUnboundRowSupport support = (IUnboundRowSupport) this.DataModel;
                                    if ((this.UnBoundNewRowIndex != -1) && !support.IsRowBound(this.GetModelRowFromViewRow(fromIndex)))
                                    {
                                        int num5 = this.GetModelRowFromViewRow(fromIndex);
                                        for (int num6 = fromIndex; num6 > toIndex; num6--)
                                        {
                                            this.ExchangeModelRow(num6, this.GetModelRowFromViewRow(num6 - 1));
                                        }
                                        this.ExchangeModelRow(toIndex, num5);
                                        if (fromIndex == this.UnBoundNewRowIndex)
                                        {
                                            this.UnBoundNewRowIndex = toIndex;
                                        }
                                        exchanged = true;
                                    }
                                    else
                                    {
                                        // Inserting at toIndex shifts every row at or below it
                                        // down by one, so the source row now sits at fromIndex +
                                        // 1.
                                        this.AddRows(toIndex, 1);
                                    }
                                }
                                else
                                {
                                    this.AddRows(toIndex, 1);
                                }
                                try
                                {
                                    if (!exchanged)
                                    {
                                        // Trace for 5 to 2: after the insert at 2, the original
                                        // row 5 is at 6. It is moved to the new row 2, and rows
                                        // 3..5 now hold what used to be at 2..4.
                                        this.MoveCellBlock(fromIndex + 1, -1, toIndex, -1, 1, -1, false, false);
                                    }
                                }
                                finally
                                {
                                    this.isRemovingColumns = true;
                                    if (!exchanged)
                                    {
                                        // Removes the source row's slot at fromIndex + 1, which
                                        // closes the gap left by the cell move.
                                        this.RemoveRows(fromIndex + 1, 1);
                                    }
                                    this.isRemovingColumns = false;
                                    this.isMovingColumns = false;
                                    if (flag7)
                                    {
                                        this.Protect = protect;
                                    }
                                }
                            }
                            // Set only when the range path finished without throwing. It tells the
                            // mapping path below to skip its work.
                            movedByRange = true;
                        }
                        finally
                        {
                            this.isMovingRange = movingRange;
                        }
                    }
                    // Mapping path: the data stays in place and only the view-to-model row order
                    // changes.
                    if (!movedByRange)
                    {
                        if (fromIndex < toIndex)
                        {
                            // Range groups are shifted with the same insert, move and remove
                            // pattern used for cells, except when the model is a
                            // WorkSheetRangeGroupModel.
                            if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
                            {
                                // For 2 to 5: open index 6, move group index 2 to 6, move indexes
                                // 3..5 up to 2..4, then remove index 5.
                                this.RangeGroupModel.AddIndexes(toIndex + 1, 1, true);
                                this.RangeGroupModel.Move(fromIndex, toIndex + 1, 1, true);
                                this.RangeGroupModel.Move(fromIndex + 1, fromIndex, toIndex - fromIndex, true);
                                this.RangeGroupModel.RemoveIndexes(toIndex, 1, true);
                            }
                        }
                        else if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
                        {
                            // For 5 to 2: open index 2 (the old 5 becomes 6), move 6 to 2, then
                            // remove index 6.
                            this.RangeGroupModel.AddIndexes(toIndex, 1, true);
                            this.RangeGroupModel.Move(fromIndex + 1, toIndex, 1, true);
                            this.RangeGroupModel.RemoveIndexes(fromIndex + 1, 1, true);
                        }
                        // Walks from fromIndex toward toIndex by the step num. Each view row takes
                        // the model row of its neighbor, and toIndex finally receives the saved
                        // model row of fromIndex.
                        int num2 = this.GetModelRowFromViewRow(fromIndex);
                        int num3 = fromIndex;
                        while (num3 != toIndex)
                        {
                            this.ExchangeModelRow(num3, this.GetModelRowFromViewRow(num3 + num));
                            num3 += num;
                        }
                        this.ExchangeModelRow(toIndex, num2);
                        // Row-order listeners are told, formulas are reloaded for the new order,
                        // and cached sizes are cleared for the affected rows. For 2 and 5 that is
                        // start 2, count 4.
                        this.FirePropertyChanged("rowIndexes");
                        this.ReloadFormulas();
                        this.CachedLinearRangeAxisManager.ResetRowSizes(Math.Min(fromIndex, toIndex), Math.Abs(fromIndex - toIndex) + 1);
                    }
                    // Cleared here on success. The finally block clears it again only when
                    // invalidateOnMove is set.
                    this.isMoveInProgress = false;
                    this.chartDataSourceUpdateStopped = updateStopped;
                    // Change notice and row-changed event cover the rows from min to max
                    // inclusive, for example 2 through 5 gives start 2 and count 4.
                    this.NotifyCellRangeChanged(Math.Min(fromIndex, toIndex), -1, Math.Abs(fromIndex - toIndex) + 1, -1);
                    this.RaiseRowChanged(Math.Min(fromIndex, toIndex), Math.Abs(fromIndex - toIndex) + 1);
                }
                finally
                {
                    Cursor.Current = current;
                    if (this.invalidateOnMove)
                    {
                        this.isMoveInProgress = false;
                    }
                }
                // Repaints happen only when invalidateOnMove is set and no outer move is counted
                // in activeMoveCount. Update after Invalidate makes each owner paint right away.
                if ((this.spreadViews.Count > 0) && this.invalidateOnMove && (this.activeMoveCount <= 0))
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        view.Owner.Invalidate();
                        view.Owner.Update();
                    }
                }
            }
            // CurrentPageIndex is remapped like a row index. If it equals fromIndex, it follows
            // the moved row. If it lies inside the moved span, it shifts one step against the
            // move. For 2 to 5, a value of 4 becomes 3. For 5 to 2, a value of 3 becomes 4. Values
            // outside the span stay.
            if (nextActiveRow == fromIndex)
            {
                this.CurrentPageIndex = toIndex;
            }
            else if ((Math.Min(fromIndex, toIndex) <= nextActiveRow) && (nextActiveRow <= Math.Max(fromIndex, toIndex)))
            {
                if (fromIndex < toIndex)
                {
                    this.CurrentPageIndex = nextActiveRow - 1;
                }
                else
                {
                    this.CurrentPageIndex = nextActiveRow + 1;
                }
            }
            else
            {
                this.CurrentPageIndex = nextActiveRow;
            }
            this.isAddingNote = false;
        }

        /// <summary>
        /// Merges the first conditional format that matches the cell's value into style,
        /// overwriting its settings. This happens only when the style model supports conditional
        /// formats. Any exception inside is caught and ignored, so style keeps whatever was merged
        /// before the exception.
        /// </summary>
        private void ApplyConditionalFormat(int row, int column, ISheetStyleModel styleModel, ISheetDataModel data, StyleInfo style) {
            if (styleModel is IConditionalFormatSupport) {
                IConditionalFormatSupport support = styleModel as IConditionalFormatSupport;
                try {
                    NamedStyle validConditionalFormat;
                    object obj2 = data.GetValue(row, column);
                    // Rich-text cells hold RTF. The shared editor, created on first use, turns it
                    // into plain text before matching. Empty text becomes null. A non-string value
                    // makes the cast throw, and then no format is applied.
                    if (style.CellType is RichTextCellType) {
                        if (RichTextCellType.SharedEditor == null) {
                            RichTextCellType.SharedEditor = new RichTextEditor(false);
                        }
                        RichTextCellType.SharedEditor.Rtf = (string)obj2;
                        if (((Control)RichTextCellType.SharedEditor).Text != null && ((Control)RichTextCellType.SharedEditor).Text.Length > 0) {
                            obj2 = ((Control)RichTextCellType.SharedEditor).Text;
                        }
                        else {
                            obj2 = null;
                        }
                    }
                    if ((validConditionalFormat = support.GetValidConditionalFormat(row, column, obj2, data)) != null) {
                        style.Merge((StyleInfo) validConditionalFormat, true);
                    }
                } catch {
                }
            }
        }

        /// <summary>
        /// Returns a new array each call, so callers can change it without touching the internal
        /// view list. With no views it is empty, not null.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SpreadView[] ContainingViews {
            get {
                SpreadView[] viewArray;
                if (this.spreadViews.Count > 0) {
                    viewArray = new SpreadView[this.spreadViews.Count];
                    this.spreadViews.CopyTo(viewArray);
                }
                else {
                    viewArray = new SpreadView[0];
                }
                return viewArray;
            }
        }

        /// <summary>
        /// Copies the sheet by saving it to a memory stream and opening that stream into a new
        /// instance. The instance has the runtime type when a parameterless constructor, public or
        /// not, is found. Otherwise it is a plain SheetView.
        /// </summary>
        public SheetView Clone()
        {
            SheetView view = null;
            MemoryStream serializationStream = new MemoryStream();
            this.Save(serializationStream, false);
            Type type = base.GetType();
            string typeName = (type != null) ? type.FullName : null;
            Assembly assembly = (type != null) ? type.Assembly : Assembly.GetExecutingAssembly();
            Type type2 = assembly.GetType(typeName);
            if (type2 != null)
            {
                ConstructorInfo constructor = type2.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, (Binder) null, Type.EmptyTypes, null);
                if (constructor != null)
                {
                    view = (SheetView) constructor.Invoke(null);
                }
            }
            if (view == null)
            {
                view = new SheetView();
            }
            serializationStream.Seek(0L, SeekOrigin.Begin);
            view.Open(serializationStream);
            serializationStream.Close();
            return view;
        }

        /// <summary>
        /// Explicit ICloneable form that returns the same deep copy as Clone().
        /// </summary>
        object ICloneable.Clone() {
            return this.Clone();
        }

        [DefaultValue(VisualStyles.Auto), FpDescription("RalraNo.VisualStyles")]
        public VisualStyles VisualStyles
        {
            get
            {
                return this.VisualStyleSetting;
            }
            // Only views whose active sheet is this sheet are invalidated. The index checks keep
            // Sheets from being read out of range or without a collection.
            set
            {
                this.VisualStyleSetting = value;
                if (this.spreadViews.Count > 0)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        if ((view.Sheets != null) && (view.ActiveSheetIndex > -1) && (view.ActiveSheetIndex < view.Sheets.Count) && ReferenceEquals(view.Sheets[view.ActiveSheetIndex], this))
                        {
                            view.Invalidate();
                        }
                    }
                }
                this.FirePropertyChanged("VisualStyles");
                this.UpdatePropArray("VisualStyles", this.VisualStyles);
            }
        }

        /// <summary>
        /// Loads the HTML export add-on by name, with the same version as this assembly; both are
        /// built unsigned here, so the add-on is asked for without a public key token.
        /// Assembly.Load throws if the add-on cannot be found, so the null checks in the callers do
        /// not catch a missing add-on.
        /// </summary>
        internal Assembly GetHtmlAssembly() {
            string publicKeyToken = "null";
            // The add-on is requested with exactly this assembly's version, so the two assemblies
            // have to match.
            string version = typeof(SheetView).Assembly.GetName().Version.ToString();
            Assembly html = Assembly.Load(string.Format("FarPoint.Win.Spread.Html, version={0}, Culture=neutral, PublicKeyToken={1}", version, publicKeyToken));
            return html;
        }

        /// <summary>
        /// Calls the static Export.SaveHtml(SheetView, string) by reflection. If the type or method
        /// is absent, nothing is written and no error is raised. Exceptions thrown inside the
        /// add-on arrive wrapped in TargetInvocationException.
        /// </summary>
        public void SaveHtml(string filename) {
            Assembly html = this.GetHtmlAssembly();
            if (html != null) {
                Type type = html.GetType("FarPoint.Win.Spread.Html.Export");
                if (type != null) {
                    MethodInfo method = type.GetMethod("SaveHtml", new Type[] { typeof(SheetView), typeof(string) });
                    if (method != null) {
                        method.Invoke(null, new object[] { this, filename });
                    }
                }
            }
        }

        /// <summary>
        /// Same reflective call as the file-name overload, resolved against the Stream signature,
        /// so the caller keeps ownership of stream.
        /// </summary>
        public void SaveHtml(Stream stream) {
            Assembly html = this.GetHtmlAssembly();
            if (html != null) {
                Type type = html.GetType("FarPoint.Win.Spread.Html.Export");
                if (type != null) {
                    MethodInfo method = type.GetMethod("SaveHtml", new Type[] { typeof(SheetView), typeof(Stream) });
                    if (method != null) {
                        method.Invoke(null, new object[] { this, stream });
                    }
                }
            }
        }

        /// <summary>
        /// Forwards with columnFooter false.
        /// </summary>
        public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, string filename) {
            this.SaveHtmlRange(row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, filename);
        }

        /// <summary>
        /// Exports the block of rowCount by columnCount cells starting at row and column, through
        /// the add-on's nine-parameter SaveHtmlRange. The argument order here must match that
        /// signature exactly, or GetMethod returns null and nothing happens.
        /// </summary>
        public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, string filename) {
            Assembly html = this.GetHtmlAssembly();
            if (html != null) {
                Type type = html.GetType("FarPoint.Win.Spread.Html.Export");
                if (type != null) {
                    MethodInfo method = type.GetMethod("SaveHtmlRange", new Type[] { typeof(SheetView), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool), typeof(bool), typeof(string) });
                    if (method != null) {
                        method.Invoke(null, new object[] { this, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter, filename });
                    }
                }
            }
        }

        /// <summary>
        /// Forwards with columnFooter false.
        /// </summary>
        public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, Stream stream) {
            this.SaveHtmlRange(row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, stream);
        }

        /// <summary>
        /// Stream form of the range export. It needs the Stream overload of SaveHtmlRange in the
        /// add-on.
        /// </summary>
        public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, Stream stream) {
            Assembly html = this.GetHtmlAssembly();
            if (html != null) {
                Type type = html.GetType("FarPoint.Win.Spread.Html.Export");
                if (type != null) {
                    MethodInfo method = type.GetMethod("SaveHtmlRange", new Type[] { typeof(SheetView), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool), typeof(bool), typeof(Stream) });
                    if (method != null) {
                        method.Invoke(null, new object[] { this, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter, stream });
                    }
                }
            }
        }

        /// <summary>
        /// The add-new setting lives in a different place depending on whether the owner's designer
        /// behaviors include DesignMode. In that mode it is DataAddNewInternal on the data binding
        /// manager. Otherwise it is DataAllowAddNew on the worksheet's data manager.
        /// </summary>
        private bool allowAddNew {
            get {
                if ((this.RalraNo != null) && ((this.RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)) {
                    global::DataBindingManager manager = (global::DataBindingManager)(object)this.Worksheet.DataManager;
                    return manager.DataAddNewInternal;
                }
                else
                {
                    return ((GrapeCity.Spreadsheet.Data.DataManagerBase)this.worksheet.DataManager).DataAllowAddNew;
                }
            }
            set {

                if ((this.RalraNo != null) && ((this.RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)) {
                    global::DataBindingManager manager = (global::DataBindingManager)(object)this.Worksheet.DataManager;
                    manager.DataAddNewInternal = value;
                }
                else
                {
                    ((GrapeCity.Spreadsheet.Data.DataManagerBase)this.worksheet.DataManager).DataAllowAddNew = value;
                }
            }
        }

        [Category("Behavior"), FpDescription("SheetView.DataAllowAddNew"), DefaultValue(false)]
        public bool DataAllowAddNew
        {
            get
            {
                return this.allowAddNew;
            }
            set
            {
                // The change notice is raised after the value is stored, so listeners read the new
                // value.
                this.allowAddNew = value;
                this.FirePropertyChanged("DataAllowAddNew");
            }
        }

        /// <summary>
        /// Adds one unbound row at row and records it in UnBoundNewRowIndex, which MoveRows later
        /// follows. The data model must implement IUnboundRowSupport, or the cast throws. The flag
        /// is true only while the row is added.
        /// </summary>
        private void AddUnboundRow(int row) {
            this.isAddingUnboundRow = true;
            IUnboundRowSupport dataModel = (IUnboundRowSupport) this.dataModel;
            dataModel.AddUnboundRows(row, 1);
            this.UnBoundNewRowIndex = row;
            this.isAddingUnboundRow = false;
        }

        /// <summary>
        /// Finds the list behind the data source. An IListSource gives its list. A DataViewManager
        /// result, as a DataSet gives, is replaced by the support's data view. Otherwise a source
        /// that is itself an IList is used. The result is null unless it is an IBindingList.
        /// </summary>
        internal IBindingList GetBindingList()
        {
            IList list = null;
            IDataSourceSupport support = this.dataModel as IDataSourceSupport;
            if (support != null)
            {
                object dataSource = support.DataSource;
                if (dataSource != null)
                {
                    if (dataSource is IListSource)
                    {
                        list = ((IListSource) dataSource).GetList();
                    }
                    if (list is DataViewManager)
                    {
                        list = support.GetDataView(false);
                    }
                    else if (dataSource is IList)
                    {
                        list = (IList) dataSource;
                    }
                }
            }
            return (list as IBindingList);
        }

        /// <summary>
        /// True only when add-new is enabled, the data model supports unbound rows, and the bound
        /// list reports AllowNew. It is false when no binding list can be found.
        /// </summary>
        internal bool CanAddNew
        {
            get
            {
                if (!this.DataAllowAddNewInternal)
                {
                    return false;
                }
                IUnboundRowSupport dataModel = this.dataModel as IUnboundRowSupport;
                if (dataModel != null)
                {
                    IBindingList list = this.GetBindingList();
                    if (list != null)
                    {
                        return list.AllowNew;
                    }
                }
                return false;
            }
        }

        [FpDescription("SheetView.Disposing")]
        public event EventHandler Disposing
        {
            // Lock-free add. The combined delegate is swapped in only if the field still holds the
            // value read. Otherwise the loop retries with the newer value, so concurrent
            // subscribers are not lost.
            add
            {
                EventHandler handler2;
                EventHandler disposing = this.disposingHandlers;
                do
                {
                    handler2 = disposing;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler2, value);
                    disposing = Interlocked.CompareExchange<EventHandler>(ref this.disposingHandlers, handler3, handler2);
                }
                while (disposing != handler2);
            }
            // Same compare-and-retry loop as add, used for removal.
            remove
            {
                EventHandler handler2;
                EventHandler disposing = this.disposingHandlers;
                do
                {
                    handler2 = disposing;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler2, value);
                    disposing = Interlocked.CompareExchange<EventHandler>(ref this.disposingHandlers, handler3, handler2);
                }
                while (disposing != handler2);
            }
        }

        protected virtual void OnDisposing(EventArgs e)
        {
            if (this.disposingHandlers != null)
            {
                this.disposingHandlers(this, e);
            }
        }

        /// <summary>
        /// Cleanup runs only when disposing is true and no views hold the sheet. Otherwise only the
        /// base disposal happens. The order is: leave the owner's sheet list, raise Disposing,
        /// unhook a child sheet's data model, drop model links, dispose charts, then delete the
        /// worksheet.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if ((disposing && (this.SpreadViews != null)) && (this.SpreadViews.Count == 0))
            {
                if ((this.RalraNo != null) && this.RalraNo.Sheets.Contains(this))
                {
                    this.RalraNo.Sheets.Remove(this);
                }
                this.OnDisposing(EventArgs.Empty);
                // For a child sheet, the data model is cut from its data source and its parent
                // model.
                if (this.Parent != null)
                {
                    ISheetDataModel dataModel = this.DataModel;
                    if (dataModel is IChildModelSupport)
                    {
                        if (dataModel is IDataSourceSupport)
                        {
                            ((IDataSourceSupport) dataModel).DataSource = null;
                        }
                        ((IChildModelSupport) dataModel).Parent = null;
                    }
                }
                this.DetachModelEvents();
                this.documentModels.SheetView = null;
                this.ChildControlContainer.Owner = null;
                if ((this.ChartList != null) && (this.ChartList.Count > 0))
                {
                    this.DisposeCharts();
                }
                if (this.namedStyles != null)
                {
                    // Named styles are detached only when they are not the owner's shared
                    // collection, so the workbook keeps its own styles.
                    if ((this.RalraNo == null) || !ReferenceEquals(this.RalraNo.NamedStyles, this.namedStyles))
                    {
                        this.namedStyles.DetachWorkbook();
                    }
                }
                if (this.worksheet != null)
                {
                    this.worksheet.DeleteSheet(true);
                }
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// True while MoveRows is running.
        /// </summary>
        internal bool IsMoving
        {
            get
            {
                return this.isMoveInProgress;
            }
        }

        /// <summary>
        /// Builds the effective filter-bar header style in the given instance, or in a new one when
        /// style is null. A non-empty instance is reset first. The skin default, from the owner's
        /// active skin or the static default, is laid down, and the sheet's own filter-bar style is
        /// composed over it. The same instance is returned.
        /// </summary>
        internal StyleInfo ResolveFilterBarHeaderStyle(StyleInfo style)
        {
            if (style == null)
            {
                style = new StyleInfo();
            }
            else if (!style.IsEmpty)
            {
                style.Reset();
            }
            if (this.RalraNo != null)
            {
                style.CopyFrom(this.RalraNo.ActiveSkin.FilterBarHeaderDefaultStyle);
            }
            else
            {
                style.CopyFrom(DefaultStyleCollection.SkinFilterBarHeaderStyle);
            }
            if (this.namedStyles != null)
            {
                this.namedStyles.ComposeStyle(this.FilterBarHeaderStyle2, style, this.DefaultStyleInfo);
            }
            return style;
        }

        [Category("Appearance"), FpDescription("SheetView.FilterBarHeaderStyle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint)]
        public StyleInfo FilterBarHeaderStyle
        {
            get
            {
                return this.FilterBarHeaderStyle2;
            }
            // A NamedStyle passes its name. Any style passes its parent name. Null falls back to
            // the skin's filter-bar header style as parent, with no name.
            set
            {
                string str = null;
                string str2 = null;
                if (value != null)
                {
                    str2 = value.Parent;
                    if (value is NamedStyle)
                    {
                        str = ((NamedStyle) value).Name;
                    }
                }
                else
                {
                    str2 = DefaultStyleCollection.SkinFilterBarHeaderStyle.Name;
                }
                this.ApplyDefaultStyle(str, str2, value);
                this.FirePropertyChanged("FilterBarHeaderStyle");
            }
        }

        /// <summary>
        /// When the filter-bar style has a name, its changes are copied into the named style of
        /// that name. isUpdating guards against the copy raising this handler again. The change
        /// notice is raised in every case.
        /// </summary>
        private void OnFilterBarStyleChanged(object sender, EventArgs e) {
            if (this.FilterBarHeaderStyle2.Name.Length > 0) {
                if (this.namedStyles != null) {
                    NamedStyle style = this.namedStyles.Find(this.FilterBarHeaderStyle2.Name);
                    if ((style != null) && !this.FilterBarHeaderStyle2.isUpdating) {
                        this.FilterBarHeaderStyle2.isUpdating = true;
                        style.CopyFrom(this.FilterBarHeaderStyle2);
                        this.FilterBarHeaderStyle2.isUpdating = false;
                    }
                }
            }
            this.FirePropertyChanged("FilterBarHeaderStyle");
        }

        /// <summary>
        /// Nothing is written when the style is locked or referenced by name, because the name is
        /// serialized instead. Otherwise the style is written when, parent aside, it has settings
        /// of its own or its parent is not the skin default.
        /// </summary>
        protected bool ShouldSerializeFilterBarHeaderStyle() {
            if (this.filterBarStyleLocked || (this.FilterBarHeaderStyleName != string.Empty)) {
                return false;
            }
            else {
                StyleInfo info = new StyleInfo(this.FilterBarHeaderStyle);
                string name = info.Parent;
                info.Parent = null;
                return (!info.IsEmpty || !name.Equals(DefaultStyleCollection.SkinFilterBarHeaderStyle.Name));
            }
        }

        [Category("Appearance"), FpDescription("SheetView.FilterBarHeaderStyleName"), TypeConverter(typeof(StyleNameConverter)), NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue("")]
        public string FilterBarHeaderStyleName
        {
            get
            {
                // Null when no filter-bar style object exists.
                return ((this.FilterBarHeaderStyle2 != null) ? this.FilterBarHeaderStyle2.Name : null);
            }
            // An existing named style is used as found. An unknown non-empty name creates a new
            // empty NamedStyle with that name. Null or empty goes back to the skin default through
            // the FilterBarHeaderStyle setter.
            set
            {
                NamedStyle info;
                if (this.namedStyles != null)
                {
                    info = this.namedStyles.Find(value);
                }
                else
                {
                    info = null;
                }
                if (info != null)
                {
                    this.FilterBarHeaderStyle = info;
                }
                else if ((value != null) && (value.Length != 0))
                {
                    this.FilterBarHeaderStyle = new NamedStyle(value);
                }
                else
                {
                    this.FilterBarHeaderStyle = null;
                }
            }
        }

        [Category("Appearance"), FpDescription("SheetView.FilterBarHeaderHorizontalGridLine"), TypeConverter(typeof(global::GridLineConverter))]
        public GridLine FilterBarHeaderHorizontalGridLine
        {
            get
            {
                return this.FilterBarHeaderHorizontalGridLine2;
            }
            // Null is rejected, so the getter never returns null after a set.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.FilterBarHeaderHorizontalGridLine2 = value;
                this.FirePropertyChanged("FilterBarHeaderHorizontalGridLine");
            }
        }

        [Category("Appearance"), FpDescription("SheetView.FilterBarHeaderVerticalGridLine"), TypeConverter(typeof(global::GridLineConverter))]
        public GridLine FilterBarHeaderVerticalGridLine
        {
            get
            {
                return this.FilterBarHeaderVerticalGridLine2;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.FilterBarHeaderVerticalGridLine2 = value;
                this.FirePropertyChanged("FilterBarHeaderVerticalGridLine");
            }
        }

        internal bool ShouldSerializeFilterBarHeaderHorizontalGridLine()
        {
            GridLine filterBarHeaderHorizontalGridLine = this.FilterBarHeaderHorizontalGridLine;
            // Serialized only when some part differs from the default: Raised type, LightGray
            // color, ControlLightLight highlight, ControlDark shadow and width -1.
            return (((filterBarHeaderHorizontalGridLine != null) && ((((filterBarHeaderHorizontalGridLine.Type != GridLineType.Raised) || (filterBarHeaderHorizontalGridLine.Color != Color.LightGray)) || ((filterBarHeaderHorizontalGridLine.HighlightColor != SystemColors.ControlLightLight) || (filterBarHeaderHorizontalGridLine.ShadowColor != SystemColors.ControlDark))) || (filterBarHeaderHorizontalGridLine.Width != -1))));
        }

        internal bool ShouldSerializeFilterBarHeaderVerticalGridLine()
        {
            GridLine filterBarHeaderVerticalGridLine = this.FilterBarHeaderVerticalGridLine;
            // Same default test as the horizontal line, applied to the vertical filter-bar header
            // line.
            return (((filterBarHeaderVerticalGridLine != null) && ((((filterBarHeaderVerticalGridLine.Type != GridLineType.Raised) || (filterBarHeaderVerticalGridLine.Color != Color.LightGray)) || ((filterBarHeaderVerticalGridLine.HighlightColor != SystemColors.ControlLightLight) || (filterBarHeaderVerticalGridLine.ShadowColor != SystemColors.ControlDark))) || (filterBarHeaderVerticalGridLine.Width != -1))));
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("SheetView.FilterBarHorizontalGridLine")]
        public GridLine FilterBarHorizontalGridLine
        {
            get
            {
                return this.FilterBarHorizontalGridLine2;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.FilterBarHorizontalGridLine2 = value;
                this.FirePropertyChanged("FilterBarHorizontalGridLine");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), FpDescription("SheetView.FilterBarVerticalGridLine")]
        public GridLine FilterBarVerticalGridLine
        {
            get
            {
                return this.FilterBarVerticalGridLine2;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.FilterBarVerticalGridLine2 = value;
                this.FirePropertyChanged("FilterBarVerticalGridLine");
            }
        }

        /// <summary>
        /// Null when there is no filter bar.
        /// </summary>
        internal DefaultSheetStyleModel FilterBarInnerStyleModel
        {
            get
            {
                return this.FilterBar?.styleModel;
            }
        }

        /// <summary>
        /// Adds item as a filter for view column. The column's index inside the auto filter is the
        /// model column minus the filter range's first column, for example model 5 with range start
        /// 3 gives 2. If a non-default item with the same DisplayName exists, it is swapped with
        /// the newly added last item. Always returns true, and existingIndex is -1 when there was
        /// no match.
        /// </summary>
        internal bool InsertFilterItem(global::AutoFilterAdapter autoFilter, int column, IFilterItem item, out int existingIndex) {
            int index = this.GetModelColumnFromViewColumn(column);
            GrapeCity.Spreadsheet.AutoFilterColumn filter4 = autoFilter[index - autoFilter.Range.Column];
            int num2 = autoFilter.BinarySeachAutoFilterColumnInternal(index - autoFilter.Range.Column);
            int filterCount = filter4.FilterCount;
            existingIndex = -1;
            for (int i = 0; i < filterCount; i++) {
                global::IFilterItemProvider provider = filter4[i] as global::IFilterItemProvider;
                if (provider != null) {
                    IFilterItem existing = provider.FilterItem;
                    if (!(existing is DefaultFilterItem) && string.Equals(existing.DisplayName, item.DisplayName)) {
                        existingIndex = i;
                        break;
                    }
                }
            }
            item.SheetView = this;
            GrapeCity.Spreadsheet.Filter filter2;
            // An item that hosts its own filter supplies it once attached. Any other item is
            // wrapped in a DefaultFilterCreator.
            if (item is global::IAutoFilterHost) {
                global::IAutoFilterHost host = item as global::IAutoFilterHost;
                host.AttachSheetView(this);
                filter2 = host.Filter2;
            }
            else {
                filter2 = new global::DefaultFilterCreator(item);
            }
            autoFilter.AddFilter(filter4.ColumnIndex, filter2, false, false, false, false);
            if (existingIndex != -1) {
                autoFilter.SwapWithLastItem(existingIndex, filter4.ColumnIndex);
            }
            return true;
        }

        /// <summary>
        /// Same as SetFilterItem without appending.
        /// </summary>
        internal void AddFilterItem(int column, IFilterItem item, bool applyNow, int filterIndex = -1, int itemIndex = -1) {
            this.SetFilterItem(column, item, applyNow, false, filterIndex, itemIndex);
        }

        /// <summary>
        /// Sets item as the filter of view column and then applies it through ApplyColumnFilter.
        /// When item is non-null, the column is made ready first: auto filtering is switched on for
        /// the column if it is off and no filterIndex was given. Otherwise an empty auto-filter
        /// column with a default item is created if none exists yet.
        /// </summary>
        internal void SetFilterItem(int column, IFilterItem item, bool applyNow, bool append, int filterIndex = -1, int itemIndex = -1) {
            global::AutoFilterAdapter filter = (global::AutoFilterAdapter)this.worksheet.AutoFilter;
            if (item != null) {
                if ((filterIndex == -1) && !this.Columns[column].AllowAutoFilter) {
                    this.Columns[column].AllowAutoFilter = true;
                }
                else {
                    // Holds the model column when a column mapping exists, and the view column
                    // otherwise. The filter range's first column is then subtracted to get the
                    // auto-filter column index.
                    int viewColumn = this.HasColumnMapping ? this.GetModelColumnFromViewColumn(column) : column;
                    int autoFilterColumnIndex = viewColumn - filter.Range.Column;
                    int indexByColumnIndex = filter.GetIndexByColumnIndex(autoFilterColumnIndex);
                    // A negative result means the column has no auto-filter entry. An empty one
                    // with default list behavior is added, with a DefaultFilterItem's filter
                    // attached to it.
                    if (indexByColumnIndex < 0) {
                        GrapeCity.Spreadsheet.AutoFilterColumn autoFilterColumnEmpty = GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.GetAutoFilterColumnEmpty();
                        GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.SetColumnIndex(ref autoFilterColumnEmpty, autoFilterColumnIndex);
                        GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.SetObjectExtendata(ref autoFilterColumnEmpty, new global::FilterBehaviorData(FilterListBehavior.Default));
                        filter.AddEmptyAutoFilterColumns(ref autoFilterColumnEmpty);
                        DefaultFilterItem defaultItem = new DefaultFilterItem(this);
                        ((global::IAutoFilterHost)defaultItem).AttachSheetView(this);
                        filter.AddFilter(autoFilterColumnIndex, defaultItem.spreadFilter, false, false, false, false);
                    }
                }
            }
            // Runs for a null item too, passing it on unchanged.
            this.ApplyColumnFilter(filter, column, item, applyNow, append, false);
        }
    }
}
