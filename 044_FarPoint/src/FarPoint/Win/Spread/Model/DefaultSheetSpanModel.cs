/*
 * Keeps the merged cell spans of a sheet, either in a standalone MergedCellStorage or, once
 * attached, in a Worksheet's LayoutManager. Most members branch on whether OwnerSheet is set and
 * forward to one store or the other. Attach copies the spans from the current store into the
 * worksheet and then drops the storage, so from then on the worksheet is the only store. Add,
 * Remove, Clear and the block copy, move and swap operations raise Changing through FireChanging
 * before a change and FireChanged after it, and the block operations run only on the standalone
 * storage. Spans are saved by binary serialization as Reference arrays and by XML as CellRange
 * elements, and are read back through SpanEnumerator, on which RowColumnCursor builds sorted row
 * and column lookups.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Storages;
using System.Globalization;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the model that manages the visual span of each cell.
    /// </summary>
    [Serializable]
    public class DefaultSheetSpanModel : BaseSheetSpanModel, IRangeSupport, ISerializable, ISerializeSupport, IDeserializationCallback, ISheetSpanModelChangingEventSupport ,IEnumerable, IImportState, ISheetSpanModel
    {
        #region Field
        /// <summary>
        /// Worksheet which this model is attached to.
        /// </summary>
        internal Worksheet OwnerSheet;

        /// <summary>
        /// Span storage used when the model is not attached to a worksheet.
        /// </summary>
        internal MergedCellStorage MergedStorage;

        /// <summary>
        /// Save version that GetObjectData writes under the DefaultSheetSpanModel_saveVersion key;
        /// the deserialization constructor reads that key back, so a stream lacking it makes
        /// GetInt32 throw.
        /// </summary>
        private const int VERSION1 = 1;

        /// <summary>
        /// Backing value for the obsolete Importing property; no other member of this class reads
        /// or writes it.
        /// </summary>
        bool _importing;
        /// <summary>
        /// Holds CellRange items read from an "items" serialization entry until OnDeserialization
        /// merges them into the current store and sets the field back to null.
        /// </summary>
        [NonSerialized]
        private ArrayList _items;
        /// <summary>
        /// Handlers for the Changing event; its add and remove accessors are synchronized, and
        /// OnChanging invokes it only when at least one handler is attached.
        /// </summary>
        [NonSerialized]
        SheetSpanModelChangingEventHandler changed;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.Model.DefaultSheetSpanModel"/> class.
        /// </summary>
        public DefaultSheetSpanModel()
        {
            // A standalone model starts with its own empty storage and no worksheet, so every
            // OwnerSheet == null branch below works on this storage.
            this.MergedStorage = new MergedCellStorage(0);
        }

        /// <summary>
        /// Wraps a storage supplied by the caller instead of creating one; that storage object
        /// becomes this model's store, so merges made through the model land in it.
        /// </summary>
        internal DefaultSheetSpanModel(MergedCellStorage storage)
        {
            MergedStorage = storage;
        }
        /// <summary>
        /// Binds the model to a worksheet from the start; MergedStorage stays null, so calls go to
        /// the sheet's LayoutManager.
        /// </summary>
        internal DefaultSheetSpanModel(Worksheet sheet)
        {
            OwnerSheet = sheet;
        }
        #endregion
        #region Internal Method

        /// <summary>
        /// Every merge in the storage. Find fills a reusable buffer that can be longer than the
        /// number of hits, so the array is trimmed to that number.
        /// </summary>
        private static Reference[] FindAllMerges(MergedCellStorage storage)
        {
            Reference[] spans = null;
            int count = 0;
            // Searching from row and column 0 to int.MaxValue covers every position, so each merge
            // in the storage is a hit; spans is passed by reference for Find to fill.
            storage.Find(0, 0, int.MaxValue, int.MaxValue, ref spans, out count);
            Array.Resize(ref spans, count);
            return spans;
        }

        /// <summary>
        /// Clears every merge on the target sheet and then re-creates there each merge of this
        /// model's current store, preferring MergedStorage over OwnerSheet when both are set.
        /// Attach calls it before switching stores, and CopyFrom calls it on another model to push
        /// that model's storage spans into this model's sheet.
        /// </summary>
        internal void RebuildMerges(Worksheet sheet)
        {
            //init
            sheet.LayoutManager.UnMerge();

            //migrate from source
            Reference[] spans = null;
            if (MergedStorage != null)
            {
                spans = FindAllMerges(MergedStorage);
            }
            else if (OwnerSheet != null)
            {
                // Without a storage, the spans come from the worksheet this model is currently
                // bound to, which lets a model move its merges from one sheet to another.
                OwnerSheet.LayoutManager.FindMergedCell(0, 0, int.MaxValue, int.MaxValue, ref spans);
            }
            if ((spans != null) && (spans.Length != 0))
            {
                foreach (Reference r in spans)
                {
                    // Each span is re-created by its four corner indices with the same fixed flag
                    // pattern used by ApplyMergesFrom and OnDeserialization.
                    sheet.LayoutManager.Merge(r.Row, r.Column, r.Row2, r.Column2, false, true, false, false, true, false);
                }
            }
        }

        /// <summary>
        /// Attaching the sheet the model is already bound to does nothing. Otherwise the target
        /// sheet is emptied of merges and filled from the current store; only after that are
        /// OwnerSheet and MergedStorage switched, because RebuildMerges reads them to find its
        /// source.
        /// </summary>
        internal virtual void Attach(Worksheet sheet)
        {
            if (sheet != this.OwnerSheet)
            {
                sheet.LayoutManager.UnMerge();
                RebuildMerges(sheet);

                this.OwnerSheet = sheet;
                // With the storage dropped, OwnerSheet becomes the single store: IsEmpty, Add,
                // Find, Remove, Clear and enumeration all go to the sheet from here on, and the
                // deprecated copy, move, swap and row or column shift entry points no longer
                // change anything.
                this.MergedStorage = null;
            }
        }
        /// <summary>
        /// Replaces this model's merges with those of another model, choosing the path by which
        /// side has a worksheet: a sheet-backed source goes through ApplyMergesFrom, a
        /// storage-backed source is rebuilt into this model's sheet, and if neither has a sheet the
        /// source storage is copied span by span into a new storage for this model.
        /// </summary>
        internal void CopyFrom(DefaultSheetSpanModel defaultSpanModel)
        {
            if (defaultSpanModel.OwnerSheet != null)
            {
                this.ApplyMergesFrom(defaultSpanModel.OwnerSheet);
            }
            else
            {
                if (this.OwnerSheet != null)
                {
                    // The call runs on the source model, so RebuildMerges reads the source's
                    // MergedStorage and writes into this model's sheet after clearing its merges.
                    defaultSpanModel.RebuildMerges(OwnerSheet);
                }
                else
                {
                    Reference[] spans = FindAllMerges(defaultSpanModel.MergedStorage);
                    // A new storage object is created rather than clearing the old one, so this
                    // model stops referring to whatever storage it held before.
                    this.MergedStorage = new MergedCellStorage(0);
                    if ((spans != null) && (spans.Length != 0))
                    {
                        foreach (Reference r in spans)
                        {
                            this.MergedStorage.Merge(r.Row, r.Column, r.Row2, r.Column2);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies every merge found on the given worksheet onto this model's own worksheet after
        /// removing the merges it already has; it does nothing when this model has no OwnerSheet.
        /// UnMerge is called only when IsMergedCellAvailable reports existing merges.
        /// </summary>
        internal virtual void ApplyMergesFrom(Worksheet sheet)
        {
            if (OwnerSheet != null)
            {
                if (OwnerSheet.LayoutManager.IsMergedCellAvailable())
                {
                    OwnerSheet.LayoutManager.UnMerge();
                }

                Reference[] spans = null;

                // The search runs over rows and columns 0 to int.MaxValue, so every merge on the
                // source sheet is collected into spans.
                sheet.LayoutManager.FindMergedCell(0, 0, int.MaxValue, int.MaxValue, ref spans);

                if ((spans != null) && (spans.Length != 0))
                {
                    foreach (Reference r in spans)
                    {
                        OwnerSheet.LayoutManager.Merge(r.Row, r.Column, r.Row2, r.Column2, false, true, false, false, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the merged span that FindMergedCell or MergedStorage.Find reports for the area,
        /// or the input range itself when none is found. A negative Row or Column means the whole
        /// dimension: it becomes 0 through the last row or column of OwnerSheet, or through
        /// int.MaxValue without a sheet; for example Row = -1 on a 100-row sheet searches rows 0 to
        /// 99.
        /// </summary>
        internal CellRange GetMergedRange(CellRange range)
        {
            int row = range.Row;
            int column = range.Column;
            int row2;
            if (row < 0)
            {
                row = 0;
                row2 = OwnerSheet != null ? OwnerSheet.RowCount - 1 : int.MaxValue;
            }
            else
            {
                row2 = range.Row2;
            }
            int column2;
            if (column < 0)
            {
                column = 0;
                column2 = OwnerSheet != null ? OwnerSheet.ColumnCount - 1 : int.MaxValue;
            }
            else
            {
                column2 = range.Column2;
            }
            // The out overloads give back a single Reference, so at most one span is returned even
            // when the area covers several merges.
            if (OwnerSheet != null)
            {
                GrapeCity.Spreadsheet.Reference r;
                if (OwnerSheet.LayoutManager.FindMergedCell(row, column, row2, column2, out r))
                {
                    return new CellRange(r);
                }
                else
                {
                    // When nothing is merged there, the caller's range object comes back as is,
                    // including any negative Row or Column, not the normalized bounds.
                    return range;
                }
            }
            else
            {
                GrapeCity.Spreadsheet.Reference r;
                if (MergedStorage.Find(row, column, row2, column2, out r))
                {
                    return new CellRange(r);
                }
                else
                {
                    return range;
                }
            }
        }
        #endregion

        #region ISerializable

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.Model.DefaultSheetSpanModel"/> class using the specified serialization information and context.
        /// </summary>
        /// <param name="info">Object that stores the information required to serialize or deserialize an instance.</param>
        /// <param name="context">Data describing both the source and destination of a serialization stream.</param>
        protected DefaultSheetSpanModel(SerializationInfo info, StreamingContext context)
        {
            // A model built by deserialization is storage-backed: a new storage is created here
            // and OwnerSheet stays null until Attach.
            int saveVersion = info.GetInt32("DefaultSheetSpanModel_saveVersion");
            MergedStorage = new MergedCellStorage(0);

            // Entries are scanned by name so two layouts are accepted: a "mergedCells" array of
            // Reference values as written by GetObjectData, or an "items" ArrayList of CellRange
            // that is kept for OnDeserialization.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry current = enumerator.Current;
                if (current.Name == "items")
                {
                    _items = (ArrayList)current.Value;
                    // Returning on "items" ends the scan, so later entries in the info are not
                    // read; those ranges are merged only when OnDeserialization runs once the
                    // whole object graph has been deserialized.
                    return;
                }
                else if (current.Name == "mergedCells")
                {
                    Reference[] references = (Reference[])current.Value;
                    foreach (Reference r in references)
                    {
                        // Each stored Reference is merged directly by its corners; no events are
                        // raised because no handler can be attached before construction finishes.
                        MergedStorage.Merge(r.Row, r.Column, r.Row2, r.Column2);
                    }
                }
            }
        }

        /// <summary>
        /// Populates a the span model model with the data needed to 
        /// serialize the target object.
        /// </summary>
        /// <param name="info">The representation object.</param>
        /// <param name="context">The context for serializing.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DefaultSheetSpanModel_saveVersion", VERSION1);

            // A storage-backed model collects every merge, searching to int.MaxValue; a
            // sheet-backed model searches only rows 0 to RowCount - 1 and columns 0 to ColumnCount
            // - 1 of its sheet.
            Reference[] spans = null;
            if (OwnerSheet == null)
            {
                // Trimmed to the hits, so unused slots stay out of the serialized array.
                spans = FindAllMerges(MergedStorage);
            }
            else
            {
                OwnerSheet.LayoutManager.FindMergedCell(0, 0, OwnerSheet.RowCount - 1, OwnerSheet.ColumnCount - 1, ref spans);
            }
            // The array is stored under "mergedCells", the key the deserialization constructor
            // merges back into a new storage, so a model serialized while attached comes back
            // storage-backed.
            info.AddValue("mergedCells", spans);
        }
        #endregion ISerializable

        #region Override BaseSheetSpanModel

        /// <summary>
        /// Determines whether this span model is empty.
        /// </summary>
        /// <returns>true if this model is empty; otherwise, false.</returns>
        public override bool IsEmpty()
        {
            // A storage-backed model asks the storage; a sheet-backed model counts as empty when
            // the sheet's Cells.MergeCells is false.
            if (OwnerSheet == null)
            {
                return MergedStorage.IsEmpty();
            }
            else
            {
                return !OwnerSheet.Cells.MergeCells;
            }
        }

        /// <summary>
        /// Gets enumerator for the specificated area.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="columnCount">Column count.</param>
        /// <returns>enumerator</returns>
        public override IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount)
        {
            // SpanEnumerator widens a -1 row or column to the whole dimension and yields a
            // CellRange for each span found in the area.
            return new SpanEnumerator(this, row, column, rowCount, columnCount);
        }
        #endregion Override BaseSheetSpanModel

        #region Implement ISheetSpanModel

        /// <summary>
        /// Gets enumerator.
        /// </summary>
        /// <returns>enumerator</returns>
        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            // Passing -1 for all four arguments makes the enumerator search rows and columns 0 to
            // int.MaxValue, so foreach over the model visits every span; Serialize relies on this.
            return new SpanEnumerator(this, -1, -1, -1, -1);
        }

        /// <summary>
        /// Adds the specified span.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="columnCount">Column count.</param>
        /// <returns>true if adding span is succeeded; otherwise, false.</returns>
        public override bool Add(int row, int column, int rowCount, int columnCount)
        {
            // Indices must be non-negative and counts at least 1; a violation throws
            // ArgumentOutOfRangeException before any event fires.
            if (row < 0)
            {
                throw new System.ArgumentOutOfRangeException("row");
            }
            if (column < 0)
            {
                throw new System.ArgumentOutOfRangeException("column");
            }
            if (rowCount < 1)
            {
                throw new System.ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 1)
            {
                throw new System.ArgumentOutOfRangeException("columnCount");
            }
            // Counts become inclusive end indices: row 2 with rowCount 3 gives r2 = 4, and column
            // 5 with columnCount 1 gives c2 = 5.
            int r2 = row + rowCount - 1;
            int c2 = column + columnCount - 1;
            // SpanAdding is raised before the store is checked, so a listener can see SpanAdding
            // for an add that then returns false without a matching SpanAdded.
            FireChanging(row, column, rowCount, columnCount, SheetSpanModelChangingEventType.SpanAdding);

            if (OwnerSheet != null)
            {
                LayoutManager layout = OwnerSheet.LayoutManager;
                // When IsMergedCellAvailable reports true for the target area, nothing is merged
                // and false is returned.
                if (layout.IsMergedCellAvailable(row, column, r2, c2))
                {
                    return false;
                }
                // Merge returns an ActionResult; converting it to bool tells whether the merge
                // happened.
                ActionResult<Worksheet> result = OwnerSheet.LayoutManager.Merge(row, column, r2, c2, false, true, true, false, true, false);
                if (!(bool)result)
                {
                    // A failed merge that carries Details is turned into an exception of the type
                    // the result names; a failure without Details only returns false.
                    if(!string.IsNullOrEmpty(result.Details))
                        ActionResultThrower.ThrowException(result.Details, result.GetExceptionType());

                    return false;
                }
            }
            else
            {
                // In storage mode an area that ContainsMergedCell reports as holding a merge is
                // refused the same way.
                if (MergedStorage.ContainsMergedCell(row, column, r2, c2))
                {
                    return false;
                }
                MergedStorage.Merge(row, column, r2, c2);
            }
            // SpanAdded is raised only after a successful merge and carries the caller's start and
            // counts, not the end indices.
            FireChanged(row, column, rowCount, columnCount, SheetSpanModelEventType.SpanAdded);

            return true;

        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            // A ModelUpdating and ModelUpdated pair with all-zero coordinates marks a whole-model
            // change; it is raised even when there was nothing to clear.
            FireChanging(0, 0, 0, 0, SheetSpanModelChangingEventType.ModelUpdating);

            if (OwnerSheet != null)
            {
                // UnMerge without arguments removes every merge on the sheet, and is skipped when
                // IsMergedCellAvailable reports none.
                if (OwnerSheet.LayoutManager.IsMergedCellAvailable())
                {
                    OwnerSheet.LayoutManager.UnMerge();
                }
            }
            else
            {
                this.MergedStorage.Clear();
            }
            FireChanged(0, 0, 0, 0, SheetSpanModelEventType.ModelUpdated);
        }

        /// <summary>
        /// Finds a cell range containing the specified cell in this model.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>The cell range.</returns>
        public override CellRange Find(int row, int column)
        {
            // Negative indices throw here, so -1 is not a wildcard in Find as it is in Clear(int,
            // int, int, int) and the block operations.
            if (row < 0)
            {
                throw new System.ArgumentOutOfRangeException("row");
            }
            if (column < 0)
            {
                throw new System.ArgumentOutOfRangeException("column");
            }
            Reference r;

            if (OwnerSheet != null)
            {
                // The cell lookup yields the span FindMergedCell reports for that cell; a cell
                // with no span gives null rather than a one-cell range.
                if (OwnerSheet.LayoutManager.FindMergedCell(row, column, out r))
                {
                    return new CellRange(r);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (MergedStorage.Find(row, column, out r))
                {
                    return new CellRange(r);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Removes the specified cell range.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        public override void Remove(int row, int column)
        {
            if (row < 0)
            {
                throw new System.ArgumentOutOfRangeException("row");
            }
            if (column < 0)
            {
                throw new System.ArgumentOutOfRangeException("column");
            }
            // Events report the extent of the span that was found, not the single cell passed in,
            // so listeners see the whole area being unmerged; when no span is found at the cell
            // nothing changes and no event fires.
            if (OwnerSheet != null)
            {
                Reference r;

                if (OwnerSheet.LayoutManager.FindMergedCell(row, column, out r))
                {
                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    OwnerSheet.LayoutManager.UnMerge(row, column);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
            else
            {
                Reference r;

                if (MergedStorage.Find(row, column, out r))
                {
                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    MergedStorage.UnMerge(row, column, row, column, false);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
        }
        #endregion Implement ISheetSpanModel

        #region Depricated Method

        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        void IRangeSupport.AddRows(int index, int count)
        {
            // Only a storage-backed model shifts its spans when rows are inserted; with a
            // worksheet attached the call changes nothing.
            if (this.OwnerSheet == null)
            {
                MergedStorage.InsertRows(index, count);
            }

            return;
        }

        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        void IRangeSupport.AddColumns(int index, int count)
        {
            // Column insertion follows the same rule, shifting stored spans only when no worksheet
            // is attached.
            if (this.OwnerSheet == null)
            {
                MergedStorage.InsertColumns(index, count);
            }

            return;
        }
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        void IRangeSupport.RemoveRows(int index, int count)
        {
            if (this.OwnerSheet == null)
            {
                // RemoveRows is called with false as its last argument, as RemoveColumns is below;
                // with a worksheet attached nothing changes here.
                MergedStorage.RemoveRows(index, count, false);
            }

            return;
        }

        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        void IRangeSupport.RemoveColumns(int index, int count)
        {
            if (this.OwnerSheet == null)
            {
                MergedStorage.RemoveColumns(index, count, false);
            }

            return;
        }

        /// <summary>
        /// Moves the specified rows.
        /// </summary>
        /// <param name="fromRow">A start index of the source rows.</param>
        /// <param name="toRow">A destination index.</param>
        /// <param name="count">Row count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void MoveRows(int fromRow, int toRow, int count)
        {
            if (this.OwnerSheet == null)
            {
                // Passing -1 for the column arguments makes MoveBlock cover every column, so whole
                // rows fromRow to fromRow + count - 1 move to the rows starting at toRow.
                MoveBlock(fromRow, -1, toRow, -1, count, -1);
            }
            return;
        }

        /// <summary>
        /// Moves the specified columns.
        /// </summary>
        /// <param name="fromColumn">A start index of the source columns.</param>
        /// <param name="toColumn">A destination index.</param>
        /// <param name="count">Column count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void MoveColumns(int fromColumn, int toColumn, int count)
        {
            if (this.OwnerSheet == null)
            {
                // The row arguments are -1 here, so MoveBlock covers all rows and shifts spans
                // only along the columns.
                MoveBlock(-1, fromColumn, -1, toColumn, -1, count);
            }
            return;
        }

        /// <summary>
        /// Copies the specified rows.
        /// </summary>
        /// <param name="fromRow">A start index of the source rows.</param>
        /// <param name="toRow">A destination index.</param>
        /// <param name="count">Row count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void CopyRows(int fromRow, int toRow, int count)
        {
            if (this.OwnerSheet == null)
            {
                // Uses the same whole-row convention as MoveRows, but CopyBlock leaves the source
                // spans in place.
                CopyBlock(fromRow, -1, toRow, -1, count, -1);
            }
            return;
        }

        /// <summary>
        /// Copies the specified columns.
        /// </summary>
        /// <param name="fromColumn">A start index of the source columns.</param>
        /// <param name="toColumn">A destination index.</param>
        /// <param name="count">Column count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void CopyColumns(int fromColumn, int toColumn, int count)
        {
            if (this.OwnerSheet == null)
            {
                CopyBlock(-1, fromColumn, -1, toColumn, -1, count);
            }
            return;
        }

        /// <summary>
        /// Swaps the specified rows.
        /// </summary>
        /// <param name="fromRow">A start index of the source rows.</param>
        /// <param name="toRow">A destination index.</param>
        /// <param name="count">Row count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void SwapRows(int fromRow, int toRow, int count)
        {
            if (this.OwnerSheet == null)
            {
                // SwapBlocks exchanges the spans of the two row blocks, with -1 marking all
                // columns.
                SwapBlocks(fromRow, -1, toRow, -1, count, -1);
            }
            return;
        }

        /// <summary>
        /// Swaps the specified columns.
        /// </summary>
        /// <param name="fromColumn">A start index of the source columns.</param>
        /// <param name="toColumn">A destination index.</param>
        /// <param name="count">Column count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void SwapColumns(int fromColumn, int toColumn, int count)
        {
            if (this.OwnerSheet == null)
            {
                SwapBlocks(-1, fromColumn, -1, toColumn, -1, count);
            }
            return;
        }

        #endregion

        #region Virtual Method
        /// <summary>
        /// Clears the specificated area.
        /// </summary>
        /// <param name="row">
        /// Row index.
        /// <br>if it is -1, clear all row.</br>
        /// </param>
        /// <param name="column">
        /// Column index.
        /// <br>if it is -1, clear all column.</br>
        /// </param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="columnCount">Column count.</param>
        public virtual void Clear(int row, int column, int rowCount, int columnCount)
        {
            int r2;
            // A -1 start becomes 0 with an end of int.MaxValue; otherwise the end is start + count
            // - 1, so row 4 with rowCount 2 clears rows 4 to 5.
            if (row == -1)
            {
                row = 0;
                r2 = int.MaxValue;
            }
            else
            {
                r2 = row + rowCount - 1;
            }
            int c2;
            if (column == -1)
            {
                column = 0;
                c2 = int.MaxValue;
            }
            else
            {
                c2 = column + columnCount - 1;
            }

            if (OwnerSheet != null)
            {
                // Returns early, without events, when the sheet has no merges at all.
                if (!OwnerSheet.LayoutManager.IsMergedCellAvailable())
                {
                    return;
                }
                Reference r;

                // Events carry the extent of the one span the area search returns, while UnMerge
                // is given the whole requested area, so the notified range and the unmerged area
                // are not always the same.
                if (OwnerSheet.LayoutManager.FindMergedCell(row, column, r2, c2, out r))
                {
                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);

                    OwnerSheet.LayoutManager.UnMerge(row, column, r2, c2, false);

                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
            else
            {
                // The storage path mirrors the sheet path, with MergedStorage.IsEmpty as the early
                // exit.
                if (MergedStorage.IsEmpty())
                {
                    return;
                }
                Reference r;

                if (MergedStorage.Find(row, column, r2, c2, out r))
                {
                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);

                    MergedStorage.UnMerge(row, column, r2, c2, false);

                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
        }

        /// <summary>
        /// Copies the cell block.
        /// </summary>
        /// <param name="fromRow">A start row index of the source cell block.</param>
        /// <param name="fromColumn">A start column index of the source cell block.</param>
        /// <param name="toRow">A start row index of the destination cell block.</param>
        /// <param name="toColumn">A start column index of the destination cell block.</param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="columnCount">Column count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Only a storage-backed model copies; with a worksheet attached the call is ignored.
            if (this.OwnerSheet == null)
            {
                CopyBlock(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Copies spans from a source block to a destination block of the same size inside
        /// MergedStorage. It finds the spans in both blocks, validates them, unmerges the
        /// destination block and merges each source span again shifted by the distance between the
        /// block starts, leaving the source spans where they are. Callers in this class reach it
        /// only when OwnerSheet is null, since it uses MergedStorage directly.
        /// </summary>
        internal void CopyBlock(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Reference[] from = null;
            Reference[] to = null;
            // The caller's starts are kept for the SpanUpdating and SpanUpdated events, because
            // the -1 handling below overwrites fromRow, fromColumn, toRow and toColumn.
            int forigFromRow = fromRow;
            int forigFormColumn = fromColumn;
            int forigToRow = toRow;
            int forigToColumn = toColumn;
            int forigFromRow2 = fromRow + rowCount - 1;
            // forigToRow2 holds the source block's last column, fromColumn + columnCount - 1, and
            // serves as the column end of every source search and check.
            int forigToRow2 = fromColumn + columnCount - 1;
            int origToRow2 = toRow + rowCount - 1;
            int origToColumn2 = toColumn + columnCount - 1;

            // A -1 source row means whole columns are copied: both blocks start at row 0 and end
            // at int.MaxValue, so the row shift computed later is 0; toRow is ignored in that
            // case.
            if (fromRow == -1)
            {
                fromRow = 0;
                forigFromRow2 = int.MaxValue;
                toRow = 0;
                origToRow2 = int.MaxValue;
            }
            if (fromColumn == -1)
            {
                fromColumn = 0;
                forigToRow2 = int.MaxValue;
                toColumn = 0;
                origToColumn2 = int.MaxValue;
            }


            int countFrom;
            // Find fills the arrays by reference and reports the hit counts separately; only the
            // first countFrom and countTo entries are read.
            MergedStorage.Find(fromRow, fromColumn, forigFromRow2, forigToRow2, ref from, out countFrom);
            int countTo;
            MergedStorage.Find(toRow, toColumn, origToRow2, origToColumn2, ref to, out countTo);

            // The SpanUpdating pair for the two blocks is raised only when at least one block
            // holds a span, and the closing SpanUpdated pair uses the same condition.
            if (countFrom > 0 || countTo > 0)
            {
                FireChanging(forigFromRow, forigFormColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
                FireChanging(forigToRow, forigToColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
            }

            //OverlappingSpansOperationDetected
            Reference r;
            for (int i = 0; i < countFrom; i++)
            {
                r = from[i];
                // Because && binds tighter than ||, a source span throws the
                // OverlappingSpansOperationDetected message either when it intersects the source
                // block without IsOverlapped being true for it, or when it intersects the
                // destination block at all; these checks run before the store changes.
                if (!r.IsOverlapped(fromRow, fromColumn, forigFromRow2, forigToRow2) &&
                     r.IsIntersected(fromRow, fromColumn, forigFromRow2, forigToRow2)
                 || r.IsIntersected(toRow, toColumn, origToRow2, origToColumn2))
                {
                    throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.OverlappingSpansOperationDetected"));
                }
            }

            for (int i = 0; i < countTo; i++)
            {
                r = to[i];
                // Destination spans are held to the same rule against the destination block;
                // unlike SwapBlocks, they are not checked against the source block.
                if (!r.IsOverlapped(toRow, toColumn, origToRow2, origToColumn2) &&
                    r.IsIntersected(toRow, toColumn, origToRow2, origToColumn2))
                {
                    throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.OverlappingSpansOperationDetected"));
                }
            }

            // The destination is cleared first so the shifted source spans can be merged into it.
            if (countTo > 0)
            {
                FireChanging(toRow, toColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedStorage.UnMerge(toRow, toColumn, origToRow2, origToColumn2, false);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }

            if (countFrom > 0)
            {
                // dr and dc come from the normalized starts: fromRow 2 and toRow 10 give dr = 8,
                // so a source span on rows 3 to 4 is merged again on rows 11 to 12.
                int dr = toRow - fromRow;
                int dc = toColumn - fromColumn;

                for (int i = 0; i < countFrom; i++)
                {
                    r = from[i];
                    r.Offset(dr, dc);

                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedStorage.Merge(r.Row, r.Column, r.Row2, r.Column2);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }

            if (countFrom > 0 || countTo > 0)
            {
                FireChanged(forigFromRow, forigFormColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
                FireChanged(forigToRow, forigToColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
            }
        }

        /// <summary>
        /// Moves the cell block.
        /// </summary>
        /// <param name="fromRow">A start row index of the source cell block.</param>
        /// <param name="fromColumn">A start column index of the source cell block.</param>
        /// <param name="toRow">A start row index of the destination cell block.</param>
        /// <param name="toColumn">A start column index of the destination cell block.</param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="columnCount">Column count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (this.OwnerSheet == null)
            {
                MoveBlock(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Works like CopyBlock with the same bounds, search, checks and events, except that each
        /// source span is unmerged from its old place before being merged at the shifted place, so
        /// the spans leave the source block.
        /// </summary>
        internal void MoveBlock(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Reference[] from = null;
            Reference[] to = null;
            int forigFromRow = fromRow;
            int forigFormColumn = fromColumn;
            int forigToRow = toRow;
            int forigToColumn = toColumn;
            int forigFromRow2 = fromRow + rowCount - 1;
            int forigToRow2 = fromColumn + columnCount - 1;
            int origToRow2 = toRow + rowCount - 1;
            int origToColumn2 = toColumn + columnCount - 1;

            if (fromRow == -1)
            {
                fromRow = 0;
                forigFromRow2 = int.MaxValue;
                toRow = 0;
                origToRow2 = int.MaxValue;
            }
            if (fromColumn == -1)
            {
                fromColumn = 0;
                forigToRow2 = int.MaxValue;
                toColumn = 0;
                origToColumn2 = int.MaxValue;
            }


            int countFrom;
            MergedStorage.Find(fromRow, fromColumn, forigFromRow2, forigToRow2, ref from, out countFrom);
            int countTo;
            MergedStorage.Find(toRow, toColumn, origToRow2, origToColumn2, ref to, out countTo);

            if (countFrom > 0 || countTo > 0)
            {
                FireChanging(forigFromRow, forigFormColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
                FireChanging(forigToRow, forigToColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
            }

            // OverlappingSpansOperationDetected
            Reference r;
            for (int i = 0; i < countFrom; i++)
            {
                r = from[i];
                if (!r.IsOverlapped(fromRow, fromColumn, forigFromRow2, forigToRow2) &&
                     r.IsIntersected(fromRow, fromColumn, forigFromRow2, forigToRow2)
                 || r.IsIntersected(toRow, toColumn, origToRow2, origToColumn2))
                {
                    throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.OverlappingSpansOperationDetected"));
                }
            }
            for (int i = 0; i < countTo; i++)
            {
                r = to[i];
                if (!r.IsOverlapped(toRow, toColumn, origToRow2, origToColumn2) &&
                    r.IsIntersected(toRow, toColumn, origToRow2, origToColumn2))
                {
                    throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.OverlappingSpansOperationDetected"));
                }
            }

            if (countTo > 0)
            {
                FireChanging(toRow, toColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedStorage.UnMerge(toRow, toColumn, origToRow2, origToColumn2, false);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }

            if (countFrom > 0)
            {
                int dr = toRow - fromRow;
                int dc = toColumn - fromColumn;

                for (int i = 0; i < countFrom; i++)
                {
                    r = from[i];
                    // For each span the old area is unmerged, then the span is offset and merged
                    // again; the destination was already cleared, and the checks above reject any
                    // source span that touches the destination block.
                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    MergedStorage.UnMerge(r.Row, r.Column, r.Row2, r.Column2, false);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanRemoved);

                    // With fromColumn 0, toColumn 5 and a span on columns 1 to 2, dc = 5 and the
                    // span is merged again on columns 6 to 7.
                    r.Offset(dr, dc);

                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedStorage.Merge(r.Row, r.Column, r.Row2, r.Column2);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }

            if (countFrom > 0 || countTo > 0)
            {
                FireChanged(forigFromRow, forigFormColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
                FireChanged(forigToRow, forigToColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
            }
        }

        /// <summary>
        /// Swap the cell block.
        /// </summary>
        /// <param name="fromRow">A start row index of the source cell block.</param>
        /// <param name="fromColumn">A start column index of the source cell block.</param>
        /// <param name="toRow">A start row index of the destination cell block.</param>
        /// <param name="toColumn">A start column index of the destination cell block.</param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="columnCount">Column count.</param>
        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (this.OwnerSheet == null)
            {
                SwapBlocks(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Exchanges the spans of two equal-sized blocks in MergedStorage: spans found in each
        /// block are merged again at the matching place in the other block. Both span lists are
        /// collected before anything is unmerged, which is what lets both groups of spans be
        /// re-created after both blocks are cleared.
        /// </summary>
        internal void SwapBlocks(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Reference[] from = null;
            Reference[] to = null;
            int forigFromRow = fromRow;
            int forigFormColumn = fromColumn;
            int forigToRow = toRow;
            int forigToColumn = toColumn;
            int forigFromRow2 = fromRow + rowCount - 1;
            int forigToRow2 = fromColumn + columnCount - 1;
            int origToRow2 = toRow + rowCount - 1;
            int origToColumn2 = toColumn + columnCount - 1;

            if (fromRow == -1)
            {
                fromRow = 0;
                forigFromRow2 = int.MaxValue;
                toRow = 0;
                origToRow2 = int.MaxValue;
            }
            if (fromColumn == -1)
            {
                fromColumn = 0;
                forigToRow2 = int.MaxValue;
                toColumn = 0;
                origToColumn2 = int.MaxValue;
            }


            int countFrom;
            MergedStorage.Find(fromRow, fromColumn, forigFromRow2, forigToRow2, ref from, out countFrom);
            int countTo;
            MergedStorage.Find(toRow, toColumn, origToRow2, origToColumn2, ref to, out countTo);

            if (countFrom > 0 || countTo > 0)
            {
                FireChanging(forigFromRow, forigFormColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
                FireChanging(forigToRow, forigToColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
            }

            // OverlappingSpansOperationDetected
            Reference r;
            for (int i = 0; i < countFrom; i++)
            {
                r = from[i];
                if (!r.IsOverlapped(fromRow, fromColumn, forigFromRow2, forigToRow2) &&
                     r.IsIntersected(fromRow, fromColumn, forigFromRow2, forigToRow2)
                 || r.IsIntersected(toRow, toColumn, origToRow2, origToColumn2))
                {
                    throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.OverlappingSpansOperationDetected"));
                }
            }
            for (int i = 0; i < countTo; i++)
            {
                r = to[i];
                // Unlike CopyBlock and MoveBlock, a destination span that intersects the source
                // block also throws, since destination spans are merged into the source block
                // later.
                if (!r.IsOverlapped(toRow, toColumn, origToRow2, origToColumn2) &&
                    r.IsIntersected(toRow, toColumn, origToRow2, origToColumn2) ||
                r.IsIntersected(fromRow, fromColumn, forigFromRow2, forigToRow2))
                {
                    throw new System.Exception(SpreadResources.Strings.GetString("RalraNo.OverlappingSpansOperationDetected"));
                }
            }

            // Both blocks are emptied before any re-merge, so neither group of shifted spans lands
            // on a span left in place.
            if (countTo > 0)
            {
                FireChanging(toRow, toColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedStorage.UnMerge(toRow, toColumn, origToRow2, origToColumn2, false);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }

            if (countFrom > 0)
            {
                FireChanging(fromRow, fromColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedStorage.UnMerge(fromRow, fromColumn, forigFromRow2, forigToRow2, false);
                FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }

            if (countFrom > 0)
            {
                int dr = toRow - fromRow;
                int dc = toColumn - fromColumn;

                for (int i = 0; i < countFrom; i++)
                {
                    r = from[i];
                    r.Offset(dr, dc);

                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedStorage.Merge(r.Row, r.Column, r.Row2, r.Column2);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }

            if (countTo > 0)
            {
                // The destination spans shift the opposite way: with fromRow 2 and toRow 10 the
                // source spans move by +8 and the destination spans by -8, so a span on rows 11 to
                // 12 goes to rows 3 to 4.
                int dr = fromRow - toRow;
                int dc = fromColumn - toColumn;

                for (int i = 0; i < countTo; i++)
                {
                    r = to[i];
                    r.Offset(dr, dc);

                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedStorage.Merge(r.Row, r.Column, r.Row2, r.Column2);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }

            if (countFrom > 0 || countTo > 0)
            {
                FireChanged(forigFromRow, forigFormColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
                FireChanged(forigToRow, forigToColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
            }
        }
        #endregion

        #region ISerializeSupport

        /// <summary>
        /// Serializes the specified XmlTextWriter.
        /// </summary>
        /// <param name="w">XmlTextWriter to be written.</param>
        /// <returns>Always true.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Enumerating the model itself walks every span of the current store, each written as
            // an empty CellRange element whose four attributes use the invariant culture so the
            // numbers read back the same under any locale.
            foreach (CellRange range in this)
            {
                w.WriteStartElement("CellRange");
                w.WriteAttributeString("Row", range.Row.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("Column", range.Column.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("RowCount", range.RowCount.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("ColumnCount", range.ColumnCount.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Deserializes the specified XmlNodeReader.
        /// </summary>
        /// <param name="r">XmlNodeReader to read.</param>
        /// <returns>If succeed return true.</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // An empty element means no spans and counts as success.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // Walks nodes from the current position until an EndElement named Spans or the end of
            // input; other elements and end tags are passed over.
            while (true)
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("CellRange"))
                        {
                            // Each CellRange must carry Row, Column, RowCount and ColumnCount;
                            // when one is missing the method returns false at once, and the spans
                            // already added stay in the model.
                            if (r.MoveToAttribute("Row"))
                            {
                                int row = XmlConvert.ToInt32(r.Value);
                                if (r.MoveToAttribute("Column"))
                                {
                                    int col = XmlConvert.ToInt32(r.Value);
                                    if (r.MoveToAttribute("RowCount"))
                                    {
                                        int rowc = XmlConvert.ToInt32(r.Value);
                                        if (r.MoveToAttribute("ColumnCount"))
                                        {
                                            int colc = XmlConvert.ToInt32(r.Value);
                                            // Add applies its usual rules: its false result for an
                                            // overlapping range is ignored, and invalid values
                                            // throw ArgumentOutOfRangeException;
                                            // XmlConvert.ToInt32 throws on text that is not an
                                            // integer.
                                            Add(row, col, rowc, colc);
                                            // Moving back to the element after reading its
                                            // attributes lets Read continue from the CellRange
                                            // node rather than from an attribute.
                                            r.MoveToElement();
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("Spans"))
                        {
                            return true;
                        }
                        break;
                }

                if (!r.Read())
                {
                    return true;
                }
            }
        }
        #endregion ISerializeSupport

        #region Obsolete Properties
        /// <summary>
        /// Gets or sets a value indicating whether loaded xml file.
        /// </summary>
        /// <value>true if importing; otherwise, false.</value>
        [System.Obsolete("This property has been deprecated.")]
        [BrowsableAttribute(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool Importing
        {
            get { return _importing; }
            set { _importing = value; }
        }
        #endregion Obsolete Properties

        #region Implement IDeserializationCallback
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated.")]
        void IDeserializationCallback.OnDeserialization(object o)
        {
            // Does work only when the deserialization constructor found an "items" entry; the
            // ranges go to the storage, or to the sheet's LayoutManager if OwnerSheet has been set
            // by then.
            if (_items != null)
            {
                foreach (CellRange range in _items)
                {
                    if (OwnerSheet == null)
                    {
                        MergedStorage.Merge(range.Row, range.Column, range.Row2, range.Column2);
                    }
                    else
                    {
                        OwnerSheet.LayoutManager.Merge(range.Row, range.Column, range.Row2, range.Column2, false, true, false, false, true, false);
                    }
                }

                // Clearing the list makes a second call do nothing.
                _items = null;
            }
        }
        #endregion

        #region ISheetSpanModelChangingEventSupport 
        /// <summary>
        /// Occurs when [span changing].
        /// </summary>
        public event SheetSpanModelChangingEventHandler Changing
        {
            // Synchronized accessors lock the instance while the delegate is combined or removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                changed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                changed -= value;
            }
        }

        /// <summary>
        /// Invoked for every FireChanging call, with this model as the sender; with no handlers
        /// attached nothing is invoked.
        /// </summary>
        private void OnChanging(SheetSpanModelChangingEventArgs e)
        {
            if (changed != null)
            {
                changed.Invoke(this, e);
            }
        }

        /// <summary>
        /// Packs the four coordinates and the change type into the event args; callers pass a start
        /// plus counts, and Clear passes all zeros.
        /// </summary>
        private void FireChanging(int row, int column, int rowCount, int columnCount, SheetSpanModelChangingEventType type)
        {
            OnChanging(new SheetSpanModelChangingEventArgs(row, column, rowCount, columnCount, type));
        }

        #endregion
        #region IEnumerator

        /// <summary>
        /// Adapts the store's Reference sequence to a non-generic IEnumerator of CellRange over one
        /// area. The store is chosen in Init, so the enumerator follows whichever store the model
        /// uses when it is created or reset.
        /// </summary>
        internal class SpanEnumerator : IEnumerator
        {
            IEnumerator<Reference> _i;

            DefaultSheetSpanModel _m;
            int _row;
            int _col;
            int _row2;
            int _col2;

            public SpanEnumerator(DefaultSheetSpanModel model, int row, int column, int rowCount, int columnCount)
            {
                _m = model;
                _row = row;
                _col = column;
                // The ends are computed before the -1 check: row 5 with rowCount 3 gives _row2 =
                // 7, while row -1 is then replaced by rows 0 to int.MaxValue whatever the count
                // was.
                _row2 = _row + rowCount - 1;
                _col2 = _col + columnCount - 1;
                if (_row == -1)
                {
                    _row = 0;
                    _row2 = int.MaxValue;
                }
                if (_col == -1)
                {
                    _col = 0;
                    _col2 = int.MaxValue;
                }
                Init();
            }

            /// <summary>
            /// Reset calls Init again, which runs a new search on the store instead of rewinding
            /// the old sequence.
            /// </summary>
            void Init()
            {
                if (_m.OwnerSheet == null)
                {
                    _i = _m.MergedStorage.Find(_row, _col, _row2, _col2).GetEnumerator();
                }
                else
                {
                    _i = _m.OwnerSheet.LayoutManager.FindMergedCell(_row, _col, _row2, _col2).GetEnumerator();
                }
            }

            #region IEnumerator メンバ

            public object Current
            {
                get
                {
                    // Each read of Current wraps the current Reference in a new CellRange, so two
                    // reads give two distinct objects with the same bounds.
                    Reference r = _i.Current;
                    return new CellRange(r);
                }
            }

            public bool MoveNext()
            {
                return _i.MoveNext();
            }

            public void Reset()
            {
                Init();
            }

            #endregion
        }
        #endregion

        #region Cursor

        /// <summary>
        /// Precomputes, for one area, the sorted distinct start rows of its spans and, for each
        /// start row, the sorted distinct start columns, so a caller can step from one span origin
        /// to the next. NextRow and NextColumnInRow return the next larger stored value or -1, and
        /// store that result as CurrentRow or CurrentColumn.
        /// </summary>
        internal class RowColumnCursor : ICellCursor
        {
            SpanEnumerator ___enumerator;

            List<int> ___rows;

            Dictionary<int, List<int>> ___mergeCells;

            int ___currentRow;
            int ___currentColumn;

            public RowColumnCursor(DefaultSheetSpanModel model, int row, int column, int rowCount, int columnCount)
            {
                if (model == null)
                {
                    throw new ArgumentNullException("SpanModel");
                }

                // The cast holds because this class's GetEnumerator(int, int, int, int) returns a
                // SpanEnumerator; an override returning another enumerator type would make it
                // throw InvalidCastException.
                this.___enumerator = (SpanEnumerator)model.GetEnumerator(row, column, rowCount, columnCount);

                // All spans are read once here, so later changes to the model are not seen by this
                // cursor.
                _init();
            }

            void _init()
            {
                this.___rows = new List<int>();
                this.___mergeCells = new Dictionary<int, List<int>>();

                List<int> intList;

                while (this.___enumerator.MoveNext())
                {
                    CellRange currentCellRange = (CellRange)this.___enumerator.Current;

                    //行処理
                    if (false == this.___rows.Contains(currentCellRange.Row))
                    {
                        // Only each span's top-left corner is recorded; List.Contains keeps the
                        // rows distinct at a linear cost per span.
                        this.___rows.Add(currentCellRange.Row);
                    }

                    //列処理
                    if (this.___mergeCells.ContainsKey(currentCellRange.Row))
                    {
                        intList = this.___mergeCells[currentCellRange.Row];
                        if (false == intList.Contains(currentCellRange.Column))
                        {
                            intList.Add(currentCellRange.Column);
                        }
                    }
                    else
                    {
                        intList = new List<int>();
                        intList.Add(currentCellRange.Column);
                        this.___mergeCells.Add(currentCellRange.Row, intList);
                    }
                }

                // Sorting once after collection lets the Next methods scan in ascending order and
                // stop at the first larger value.
                foreach (int key in this.___mergeCells.Keys)
                {
                    intList = this.___mergeCells[key];
                    intList.Sort();
                }

                this.___rows.Sort();

            }

            int ICellCursor.NextColumnInRow(int currRow, int currCol)
            {
                int nextCol = -1;

                // Returns -1 when there are no spans, when currRow lies past the last stored row,
                // or when currRow has no stored start columns. With columns [1, 5] at row 2,
                // NextColumnInRow(2, 1) returns 5 and NextColumnInRow(2, 5) returns -1, since 5 is
                // not less than the last column.
                if (this.___rows.Count == 0 || this.___mergeCells.Count == 0
                    || currRow > this.___rows[this.___rows.Count - 1])
                {
                    nextCol = -1;
                }
                else if (this.___mergeCells.ContainsKey(currRow))
                {
                    List<int> cols = this.___mergeCells[currRow];

                    // Comparing against the last column first guarantees the loop below finds a
                    // larger value.
                    if (cols.Count != 0 && currCol < cols[cols.Count - 1])
                    {
                        foreach (int column in cols)
                        {

                            if (currCol < column)
                            {
                                nextCol = column;
                                break;
                            }
                        }
                    }
                }

                this.___currentColumn = nextCol;
                return nextCol;
            }

            int ICellCursor.NextRow(int currRow)
            {
                int nextRow = -1;

                // Rows are compared strictly: with rows [2, 7], NextRow(-1) gives 2, NextRow(2)
                // gives 7 and NextRow(7) gives -1.
                if (this.___rows.Count == 0
                    || currRow > this.___rows[this.___rows.Count - 1])
                {
                    nextRow = -1;
                }
                else
                {
                    foreach (int row in this.___rows)
                    {
                        if (currRow < row)
                        {
                            nextRow = row;
                            break;
                        }
                    }
                }

                // The result, including -1, becomes CurrentRow; the property setter can also
                // overwrite it directly.
                this.___currentRow = nextRow;
                return nextRow;
            }

            int ICellCursor.CurrentRow
            {
                get
                {
                    return this.___currentRow;
                }
                set
                {
                    this.___currentRow = value;
                }
            }

            int ICellCursor.CurrentColumn
            {
                get
                {
                    return this.___currentColumn;
                }
                set
                {
                    this.___currentColumn = value;
                }
            }
        }

        /// <summary>
        /// Each call builds a new cursor that reads the spans of the area at that moment; a -1 row
        /// or column selects the whole dimension, as in SpanEnumerator.
        /// </summary>
        internal RowColumnCursor CreateCursor(int row, int column, int rowCount, int columnCount)
        {
            return new RowColumnCursor(this, row, column, rowCount, columnCount);
        }


        #endregion
    }
}
