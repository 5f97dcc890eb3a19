using System;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Runtime.Serialization;
using System.Xml;
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>Represents the custom spans in a sheet.</summary>
    /// <example>
    //// <para>The following example shows how to get and modify a default span model properties.</para>
    /// <code>
    ///Public Sub SetRowData()
    ///    Dim countRows As Integer
    ///    countRows = CInt(Me.RowCountNumK.Value)
    /// 'Get the previous number of rows
    /// Dim prevRows As Integer = Me.FpSheet1.RowCount
    ///'Me.FpSheet1.RowCount = countRows
    ///'Me.FpSheet1.SpanModel.Add(3, 3, 1, 2)
    /// 'Remove the removed rows from the SpanModel object
    /// Me.FpSheet1.SpanModel.RemoveRows(countRows, prevRows - countRows);
    /// End Sub</code>
    /// <code>
    /// private void SetRowData()
    /// {
    ///     int countRows;
    ///     countRows = (int)this.RowCountNumK.Value;
    /// //Get the previous number of rows.
    /// int prevRows = this.FpSheet1.RowCount;
    /// this.FpSheet1.RowCount = countRows;
    /// this.FpSheet1.SpanModel.Add(3, 3, 1, 2);
    /// //Remove the removed rows from the SpanModel object.
    /// this.FpSheet1.SpanModel.RemoveRows(countRows, prevRows - countRows);
    /// }</code>
    /// </example>
    [Serializable()]
    public class DefaultSheetSpanModel : BaseSheetSpanModel, IRangeSupport, ISerializable, ISerializeSupport, IEnumerable, IImportState, IDeserializationCallback, ISheetSpanModelChangingEventSupport, ISheetSpanModel
    {
        private const int CurrentVersion = 1;
        private bool _importing;

        [NonSerialized]
        private ArrayList _items;

        internal GrapeCity.Spreadsheet.Worksheet Sheet;
        internal GrapeCity.Spreadsheet.Storages.MergedCellStorage MergedCells;

        /// <summary>
        /// Initializes a new instance of the DefaultSheetSpanModel class.
        /// </summary>
        public DefaultSheetSpanModel()
        {
            MergedCells = new GrapeCity.Spreadsheet.Storages.MergedCellStorage(0);
        }

        internal DefaultSheetSpanModel(GrapeCity.Spreadsheet.Storages.MergedCellStorage storage)
        {
            MergedCells = storage;
        }

        internal DefaultSheetSpanModel(GrapeCity.Spreadsheet.Worksheet sheet)
        {
            Sheet = sheet;
        }

        /// <summary>
        /// Returns every span held in a standalone storage: searching 0..int.MaxValue on both axes
        /// meets every stored span.
        /// </summary>
        private static GrapeCity.Spreadsheet.Reference[] FindAllSpans(GrapeCity.Spreadsheet.Storages.MergedCellStorage storage)
        {
            return storage.Find(0, 0, int.MaxValue, int.MaxValue).ToArray();
        }

        /// <summary>
        /// Rebuilds the spans of the target sheet from this model, taking them from the standalone
        /// storage if there is one, otherwise from the attached sheet. The target is unmerged
        /// first, so its earlier spans never survive.
        /// </summary>
        internal void ApplySpansToSheet(GrapeCity.Spreadsheet.Worksheet sheet)
        {
            sheet.LayoutManager.UnMerge();
            GrapeCity.Spreadsheet.Reference[] references = null;
            if (MergedCells != null)
            {
                references = FindAllSpans(MergedCells);
            }
            else if (Sheet != null)
            {
                Sheet.LayoutManager.FindMergedCell(0, 0, int.MaxValue, int.MaxValue, ref references);
            }

            if (references != null && references.Length != 0)
            {
                foreach (var r in references)
                {
                    sheet.LayoutManager.Merge(r.Row, r.Column, r.Row2, r.Column2, false, true, false, false, true, false);
                }
            }
        }

        /// <summary>
        /// Moves the model onto a worksheet. From then on the sheet's layout manager holds the
        /// spans and the standalone storage is dropped, so every method below branches on whether
        /// Sheet is set.
        /// </summary>
        internal virtual void Attach(GrapeCity.Spreadsheet.Worksheet value)
        {
            // Attaching the sheet it is already on does nothing, so the spans are not cleared and
            // rebuilt.
            if (value != Sheet)
            {
                value.LayoutManager.UnMerge();
                // ApplySpansToSheet reads from Sheet or MergedCells, so it must run before these
                // two fields are reassigned.
                ApplySpansToSheet(value);
                Sheet = value;
                MergedCells = null;
            }
        }

        /// <summary>
        /// Copies the spans of another model into this one. When the source is attached to a sheet
        /// its spans are taken from that sheet; when this model is attached the source's spans are
        /// written onto it; otherwise a fresh storage is built.
        /// </summary>
        internal void CopyFrom(DefaultSheetSpanModel spanModel)
        {
            if (spanModel.Sheet != null)
            {
                TransferSpans(spanModel.Sheet);
                return;
            }

            if (Sheet != null)
            {
                spanModel.ApplySpansToSheet(Sheet);
                return;
            }

            GrapeCity.Spreadsheet.Reference[] references = FindAllSpans(spanModel.MergedCells);
            // A new storage replaces the old one, so spans this model held before are discarded
            // rather than combined with the copied ones.
            MergedCells = new GrapeCity.Spreadsheet.Storages.MergedCellStorage(0);
            if (references != null && references.Length != 0)
            {
                foreach (var r in references)
                {
                    MergedCells.Merge(r.Row, r.Column, r.Row2, r.Column2);
                }
            }
        }

        /// <summary>
        /// Replaces the spans of the attached sheet with those of the given worksheet. With no
        /// sheet attached, nothing happens.
        /// </summary>
        internal virtual void TransferSpans(GrapeCity.Spreadsheet.Worksheet value)
        {
            if (Sheet != null)
            {
                if (Sheet.LayoutManager.IsMergedCellAvailable())
                    Sheet.LayoutManager.UnMerge();

                GrapeCity.Spreadsheet.Reference[] references = null;
                value.LayoutManager.FindMergedCell(0, 0, int.MaxValue, int.MaxValue, ref references);
                if (references != null && references.Length != 0)
                {
                    foreach (var r in references)
                    {
                        Sheet.LayoutManager.Merge(r.Row, r.Column, r.Row2, r.Column2, false, true, false, false, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Widens the given range to the span it touches, if any; a negative row or column stands
        /// for every row or column, bounded by the sheet size when a sheet is attached and by
        /// int.MaxValue otherwise. When no span is found the caller's range comes back unchanged,
        /// not the widened one.
        /// </summary>
        internal CellRange ExpandToSpan(CellRange range)
        {
            int row = range.Row;
            int column = range.Column;
            int row2;
            if (row < 0)
            {
                row = 0;
                row2 = Sheet != null ? Sheet.RowCount - 1 : int.MaxValue;
            }
            else
                row2 = range.Row2;

            int column2;
            if (column < 0)
            {
                column = 0;
                column2 = Sheet != null ? Sheet.ColumnCount - 1 : int.MaxValue;
            }
            else
                column2 = range.Column2;
            GrapeCity.Spreadsheet.Reference reference;
            if (Sheet != null)
            {
                if (Sheet.LayoutManager.FindMergedCell(row, column, row2, column2, out reference))
                    return new CellRange(reference);
                else
                    return range;
            }
            else
            {
                // With no sheet attached, spans live in MergedCells, which must then be non-null.
                if (MergedCells.Find(row, column, row2, column2, out reference))
                    return new CellRange(reference);
                else
                    return range;
            }
        }
        #region  ISerializable
        /// <summary>
        /// Deserializes data
        /// </summary>
        protected DefaultSheetSpanModel(SerializationInfo info, StreamingContext c)
        {

            int version = info.GetInt32("DefaultSheetSpanModel_saveVersion");
            // A fresh standalone storage is always created here, so a deserialized model starts
            // detached from any sheet.
            this.MergedCells = new GrapeCity.Spreadsheet.Storages.MergedCellStorage(0);
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;

                if (entry.Name == "items")
                {
                    this._items = (ArrayList)entry.Value;
                    // Scanning stops at "items", so any "mergedCells" entry that follows it is not
                    // read.
                    break;
                }
                else if (entry.Name == "mergedCells")
                {
                    var spans = (GrapeCity.Spreadsheet.Reference[])entry.Value;
                    if (spans != null)
                    foreach (var span in spans)
                    {
                        MergedCells.Merge(span.Row, span.Column, span.Row2, span.Column2);
                    }
                }
            }
        }

        /// <summary>
        /// Populates SerializationInfo with data
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DefaultSheetSpanModel_saveVersion", CurrentVersion);
            GrapeCity.Spreadsheet.Reference[] references = null;
            if (Sheet == null)
            {
                references = FindAllSpans(MergedCells);
            }
            else
            {
                // When attached, only spans inside the sheet's current row and column counts are
                // saved.
                Sheet.LayoutManager.FindMergedCell(0, 0, Sheet.RowCount-1, Sheet.ColumnCount-1 , ref references);
            }

            info.AddValue("mergedCells", references);
        }
        #endregion
        #region IEnumerable
        /// <summary>Determine if there are any spans in the model.</summary>
        public override bool IsEmpty()        
        {
            // When attached, the answer comes from the sheet's MergeCells flag rather than from a
            // span search.
            return Sheet == null ? MergedCells.IsEmpty() : !Sheet.Cells.MergeCells;
        }
        /// <summary>Gets an IEnumerator object that allows enumerating the span items in this model.</summary>
        /// <param name="row">A 0 based row index to start enumerating.</param>
        /// <param name="column">A 0 based column index to start enumerating.</param>
        /// <param name="rowCount">The number of rows in the specified range to enumerate.</param>
        /// <param name="columnCount">The number of columns in the specified range to enumerate.</param>
        /// <returns>An IEnumerator enumerable object.</returns>
        public override IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount)
        {
            // Enumerates the spans that touch the given range; a row or column of -1 means that
            // axis has no bound.
            return new CellRangeEnumerator(this, row, column, rowCount, columnCount);
        }
        /// <summary>Gets an IEnumerator object that allows enumerating the span items in this model.</summary>
        /// <example>
        //// <para>The following example shows how to enumerate the span items in this model.</para>
        /// <code>     
        /// Dim iDe As IEnumerator
        /// 'Get an IEnumerator reference
        /// iDe = RalraNo1.Sheets(0).SpanModel.GetEnumerator()
        /// 'Go through all the span ranges
        /// Dim s As CellRange
        /// While iDe.MoveNext()
        ///     s = iDe.Current()
        ///     'Do your things here like
        ///     'saving each "s" reference...
        /// End While</code>
        /// <code>
        /// IEnumerator ide;
        /// // Get an IEnumerator reference
        /// ide = ralraNo1.Sheets[0].SpanModel.GetEnumerator();
        /// // Go through all the span ranges.
        /// CellRange s;
        /// while (ide.MoveNext()) 
        /// {
        ///     s = (CellRange) ide.Current;
        ///     // Do your things here like
        ///     // saving each "s" reference...
        /// }</code>
        /// </example>
        /// <returns>An IEnumerator enumerable object.</returns>
        public virtual IEnumerator GetEnumerator()
        {
            // -1 on both axes enumerates every span in the model.
            return new CellRangeEnumerator(this, -1, -1, -1, -1);
        }
        #endregion
        #region Add/Find/Remove
        /// <summary>Adds a span to the sheet model.</summary>
        /// <param name="row">0-based row index of the span to be added.</param>
        /// <param name="column">0-based row index of the span to be added.</param>
        /// <param name="rowCount">Span row count.</param>
        /// <param name="columnCount">Span column count.</param>
        /// <example>
        //// <para>The following example shows how to add a span to the model.</para>
        /// <code>
        /// FpSheet1.SpanModel.Add(3,1,2,1)</code>
        /// <code>
        /// this.FpSheet1.SpanModel.Add(3, 1, 2, 1);</code>
        /// </example>
        /// <returns>true if the Sheet contains the specified cell; otherwise, false.</returns>
        public override bool Add(int row, int column, int rowCount, int columnCount)
        {
            if (row < 0)
                throw new ArgumentOutOfRangeException("row");
            if (column < 0)
                throw new ArgumentOutOfRangeException("column");
            if (rowCount < 1)
                throw new ArgumentOutOfRangeException("rowCount");
            if (columnCount < 1)
                throw new ArgumentOutOfRangeException("columnCount");
            int toRow = row + rowCount - 1;
            int toColumn = column + columnCount - 1;
            // The Changing event fires before the overlap check, so listeners are told of an add
            // even when it ends up returning false; Changed fires only on success.
            FireChanging(row, column, rowCount, columnCount, SheetSpanModelChangingEventType.SpanAdding);
            if (Sheet != null)
            {
                var layout = Sheet.LayoutManager;
                // An area that already contains a merged cell is left untouched rather than merged
                // with it.
                if (layout.IsMergedCellAvailable(row, column, toRow, toColumn))
                {
                    return false;
                }

                var mergeResult = Sheet.LayoutManager.Merge(row, column, toRow, toColumn, false, true, true, false, true, false);
                if (!mergeResult)
                {
                    // A refused merge with details is passed to ActionExceptions.Report; one
                    // without details simply returns false.
                    if (!string.IsNullOrEmpty(mergeResult.Details))
                    {
                        ActionExceptions.ThrowException(mergeResult.Details, mergeResult.GetExceptionType());
                    }
                    return false;
                }
            }
            else
            {
                if (MergedCells.ContainsMergedCell(row, column, toRow, toColumn))
                {
                    return false;
                }
                MergedCells.Merge(row, column, toRow, toColumn);
            }
            FireChanged(row, column, rowCount, columnCount, SheetSpanModelEventType.SpanAdded);
            return true;
        }

        /// <summary>Clears out the span model.</summary>
        /// <example>
        //// <para>The following example shows how to clear span model.</para>
        /// <code>FpSheet1.SpanModel.Clear()</code>
        /// <code>this.FpSheet1.SpanModel.Clear();</code>
        /// </example>
        public override void Clear()
        {
            FireChanging(0, 0, 0, 0, SheetSpanModelChangingEventType.ModelUpdating);
            if (Sheet != null)
            {
                // The unmerge is skipped when the sheet has no merged cells.
                if (Sheet.LayoutManager.IsMergedCellAvailable())
                    Sheet.LayoutManager.UnMerge();
            }
            else
            {
                MergedCells.Clear();
            }
            FireChanged(0, 0, 0, 0, SheetSpanModelEventType.ModelUpdated);
        }
        /// <summary>Returns the CellRange for the override cell located at the specified coordinates.</summary>
        /// <param name="row">A 0 based cell row index.</param>
        /// <param name="column">A 0 based cell column index.</param>
        /// <example>
        //// <para>The following example shows how to retrieve the CellRange for the override cell located at the specified coordinates.</para>
        /// <code>dim span As CellRange = FpSheet1.SpanModel.Find(3,1)</code>
        /// <code>CellRange span = this.FpSheet1.SpanModel.Find(3, 1);</code>
        /// </example>
        /// <returns>A CellRange object which represents a merged section of cells.</returns>
        public override CellRange Find(int row, int column)
        {
            if (row < 0)
                throw new ArgumentOutOfRangeException("row");
            if (column < 0)
                throw new ArgumentOutOfRangeException("column");

            GrapeCity.Spreadsheet.Reference range;
            if (Sheet != null)
            {
                if (Sheet.LayoutManager.FindMergedCell(row, column, out range))
                {
                    return new CellRange(range);
                }
            }
            else
            {
                if (MergedCells.Find(row, column, out range))
                {
                    return new CellRange(range);
                }
            }
            return null;
        }

        /// <summary>Removes a span from the model.</summary>
        /// <param name="row">0-based row index of the span to be removed.</param>
        /// <param name="column">0-based row index of the span to be removed.</param>
        /// <example>
        //// <para>The following example shows how to remove a span from the model.</para>
        /// <code>FpSheet1.SpanModel.Remove(3,1)</code>
        /// <code>this.FpSheet1.SpanModel.Remove(3, 1);</code>
        /// </example>
        public override void Remove(int row, int column)
        {
            if (row < 0)
                throw new ArgumentOutOfRangeException("row");
            if (column < 0)
                throw new ArgumentOutOfRangeException("column");

            if (Sheet != null)
            {
                GrapeCity.Spreadsheet.Reference range;
                if (Sheet.LayoutManager.FindMergedCell(row, column, out range))
                {
                    FireChanging(range.Row, range.Column, range.RowCount, range.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    Sheet.LayoutManager.UnMerge(row, column);
                    FireChanged(range.Row, range.Column, range.RowCount, range.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
            else
            {
                GrapeCity.Spreadsheet.Reference range;
                if (MergedCells.Find(row, column, out range))
                {
                    FireChanging(range.Row, range.Column, range.RowCount, range.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    // Unmerging the one cell removes the whole span that contains it.
                    MergedCells.UnMerge(row, column, row, column, false);
                    FireChanged(range.Row, range.Column, range.RowCount, range.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
            return;
        }
        #endregion

        #region IRangeSupport
        /// <summary>Adds empty rows</summary>
        /// <param name="index">The 0 based row index to be inserted.</param>
        /// <param name="count">The number of rows to insert.</param>
        /// <example>
        //// <para>The following example shows how to add empty rows.</para>
        //// <code>FpSheet1.SpanModel.AddRows(3, 2)</code>
        /// <code>this.FpSheet1.SpanModel.AddRows(3, 2);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IRangeSupport.AddRows(int index, int count)
        {
            if (Sheet == null)
                MergedCells.InsertRows(index, count);
        }
        /// <summary>Adds empty columns</summary>
        /// <param name="index">The 0 based column index to be inserted.</param>
        /// <param name="count">The number of columns to insert.</param>
        /// <example>
        //// <para>The following example shows how to add empty columns.</para>
        //// <code>FpSheet1.SpanModel.AddColumns(3,2)</code>
        /// <code>this.FpSheet1.SpanModel.AddColumns(3, 2);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IRangeSupport.AddColumns(int index, int count)
        {
            if (Sheet == null)
                MergedCells.InsertColumns(index, count);
        }

        /// <summary>Removes rows.</summary>
        /// <param name="index">The 0 based index of the row that is deleted.</param>
        /// <param name="count">The number of rows to delete, starting at the index.</param>
        /// <example>
        //// <para>The following example shows how to remove rows.</para>
        //// <code>FpSheet1.SpanModel.RemoveRows(3,3)</code>
        /// <code>this.FpSheet1.SpanModel.RemoveRows(3, 3);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IRangeSupport.RemoveRows(int index, int count)
        {
            if (Sheet == null)
                MergedCells.RemoveRows(index, count, false);
        }
        /// <summary>Removes columns.</summary>
        /// <param name="index">The 0 based index of the column that is deleted.</param>
        /// <param name="count">The number of columns to delete, starting at the index.</param>
        /// <example>
        //// <para>The following example shows how to remove columns.</para>
        //// <code>FpSheet1.SpanModel.RemoveColumns(3,3)</code>
        /// <code>this.FpSheet1.SpanModel.RemoveColumns(3, 3);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IRangeSupport.RemoveColumns(int index, int count)
        {
            if (Sheet == null)
                MergedCells.RemoveColumns(index, count, false);
        }
        /// <summary>Moves rows.</summary>
        /// <param name="fromRow">The 0 based row index to move from.</param>
        /// <param name="toRow">The 0 based row index to move to.</param>
        /// <param name="count">The number of rows to move.</param>
        /// <example>
        //// <para>The following example shows how to move rows.</para>
        //// <code>FpSheet1.SpanModel.MoveRows(4, 1, 2)</code>
        /// <code>this.FpSheet1.SpanModel.MoveRows(4, 1, 2);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void MoveRows(int fromRow, int toRow, int count)
        {
            if (Sheet == null)
                MoveSpanRegion(fromRow, -1, toRow, -1, count, -1);
        }

        /// <summary>Moves columns.</summary>
        /// <param name="fromColumn">The 0 based column index to move from.</param>
        /// <param name="toColumn">The 0 based column index to move to.</param>
        /// <param name="count">The number of columns to move.</param>
        /// <example>
        //// <para>The following example shows how to move columns.</para>
        //// <code>FpSheet1.SpanModel.MoveColumns(5, 2, 3)</code>
        /// <code>this.FpSheet1.SpanModel.MoveColumns( 5, 2, 3);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void MoveColumns(int fromColumn, int toColumn, int count)
        {
            if (Sheet == null)
                MoveSpanRegion(-1, fromColumn, -1, toColumn, -1, count);
        }

        /// <summary>Copies rows.</summary>
        /// <param name="fromRow">The 0 based row index to copy from.</param>
        /// <param name="toRow">The 0 based row index to copy to.</param>
        /// <param name="count">The number of rows to copy.</param>
        /// <example>
        //// <para>The following example shows how to copy rows.</para>
        //// <code>FpSheet1.SpanModel.CopyRows(3, 4, 1)</code>
        /// <code>this.FpSheet1.SpanModel.CopyRows(3, 4, 1);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CopyRows(int fromRow, int toRow, int count)
        {
            if (Sheet == null)
                CopySpanRegion(fromRow, -1, toRow, -1, count, -1);
        }

        /// <summary>Copies columns.</summary>
        /// <param name="fromColumn">The 0 based column index to copy from.</param>
        /// <param name="toColumn">The 0 based column index to copy to.</param>
        /// <param name="count">The number of columns to copy.</param>
        /// <example>
        //// <para>The following example shows how to copy columns.</para>
        //// <code>FpSheet1.SpanModel.CopyColumns(3, 4, 1)</code>
        /// <code>this.FpSheet1.SpanModel.CopyColumns(3, 4, 1);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CopyColumns(int fromColumn, int toColumn, int count)
        {
            if (Sheet == null)
                CopySpanRegion(-1, fromColumn, -1, toColumn, -1, count);
        }

        /// <summary>Swaps rows.</summary>
        /// <param name="fromRow">The 0 based row index to swap.</param>
        /// <param name="toRow">The 0 based row index to swap.</param>
        /// <param name="count">The number of rows to swap.</param>
        /// <example>
        //// <para>The following example shows how to swap rows.</para>
        //// <code>FpSheet1.SpanModel.SwapRows(3, 4, 1)</code>
        /// <code>this.FpSheet1.SpanModel.SwapRows(3, 4, 1);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SwapRows(int fromRow, int toRow, int count)
        {
            if (Sheet == null)
                SwapSpanRegions(fromRow, -1, toRow, -1, count, -1);
        }

        /// <summary>Swaps columns.</summary>
        /// <param name="fromColumn">The 0 based column index to swap.</param>
        /// <param name="toColumn">The 0 based column index to swap.</param>
        /// <param name="count">The number of columns to swap.</param>
        /// <example>
        //// <para>The following example shows how to swap columns.</para>
        //// <code>FpSheet1.SpanModel.SwapColumns(3, 4, 1)</code>
        /// <code>this.FpSheet1.SpanModel.SwapColumns(3, 4, 1);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SwapColumns(int fromColumn, int toColumn, int count)
        {
            if (Sheet == null)
                SwapSpanRegions(-1, fromColumn, -1, toColumn, -1, count);
        }

        #endregion

        #region Index Based Routines
        /// <summary>Clears the spans with the specified index range.</summary>
        /// <param name="row">A 0 based row index of the range to clear (inclusive).</param>
        /// <param name="column">A 0 based column index of the range to clear (inclusive).</param>
        /// <param name="rowCount">The number of rows to clear.</param>
        /// <param name="columnCount">The number of columns to clear.</param>
        /// <example>
        //// <para>The following example shows how to clear the spans with the specified index range.</para>
        //// <code>FpSheet1.SpanModel.Clear(3,1,2,1)</code>
        /// <code>this.FpSheet1.SpanModel.Clear(3, 1, 2, 1);</code>
        /// </example>
        public virtual void Clear(int row, int column, int rowCount, int columnCount)
        {
            int toRow;
            if (row == -1)
            {
                row = 0;
                toRow = int.MaxValue;
            }
            else toRow = row + rowCount - 1;

            int toColumn;
            if (column == -1)
            {
                column = 0;
                toColumn = int.MaxValue;
            }
            else toColumn = column + columnCount - 1;

            if (Sheet != null)
            {
                // Returning early here means no event fires when there are no spans at all.
                if (!Sheet.LayoutManager.IsMergedCellAvailable())
                    return;

                GrapeCity.Spreadsheet.Reference r;
                if (Sheet.LayoutManager.FindMergedCell(row, column, toRow, toColumn, out r))
                {
                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    // The unmerge covers the whole requested range, so it can remove more spans
                    // than the single one reported to listeners.
                    Sheet.LayoutManager.UnMerge(row, column, toRow, toColumn, false);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
            else
            {
                if (MergedCells.IsEmpty())
                    return;

                GrapeCity.Spreadsheet.Reference r;
                if (MergedCells.Find(row, column, toRow, toColumn, out r))
                {
                    FireChanging(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    MergedCells.UnMerge(row, column, toRow, toColumn, false);
                    FireChanged(r.Row, r.Column, r.RowCount, r.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                }
            }
        }

        /// <summary>Copies the spans from one location to another.</summary>
        /// <param name="fromRow">The 0 based row index to copy from.</param>
        /// <param name="fromColumn">The 0 based column index to copy from.</param>
        /// <param name="toRow">The 0 based row index to copy to.</param>
        /// <param name="toColumn">The 0 based column index to copy to.</param>
        /// <param name="rowCount">The number of rows to copy.</param>
        /// <param name="columnCount">The number of columns to copy.</param>
        /// <example>
        //// <para>The following example shows how to copy the spans from one location to another.</para>
        //// <code>FpSheet1.SpanModel.Copy(3,1,2,1,3,4)</code>
        /// <code>this.FpSheet1.SpanModel.Copy(3, 1, 2, 1, 3, 4);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (Sheet == null)
                CopySpanRegion(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }
        /// <summary>
        /// Copies the spans of one region to another in the standalone storage; the source spans
        /// stay where they are. With fromRow -1 the rows are unbounded and only columns shift; with
        /// fromColumn -1 the columns are unbounded and only rows shift.
        /// </summary>
        internal void CopySpanRegion(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            GrapeCity.Spreadsheet.Reference[] overlappingFromReferences = null;
            GrapeCity.Spreadsheet.Reference[] overlappingToReferences = null;
            int oldFromRow = fromRow;
            int oldFromColumn = fromColumn;
            int oldToRow = toRow;
            int oldToColumn = toColumn;
            // The inclusive end of each range. For CopyRows(3, 4, 1) the source is row 3 to row 3
            // and the destination is row 4 to row 4, while the columns run from 0 to int.MaxValue.
            int fromRow2 = fromRow + rowCount - 1;
            int fromColumn2 = fromColumn + columnCount - 1;
            int toRow2 = toRow + rowCount - 1;
            int toColumn2 = toColumn + columnCount - 1;
            // -1 marks the whole-row or whole-column form, so both ranges are widened to the full
            // extent and the offset on that axis becomes zero.
            if (fromRow == -1)
            {
                fromRow = 0;
                fromRow2 = int.MaxValue;
                toRow = 0;
                toRow2 = int.MaxValue;
            }
            if (fromColumn == -1)
            {
                fromColumn = 0;
                fromColumn2 = int.MaxValue;
                toColumn = 0;
                toColumn2 = int.MaxValue;
            }

            GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager manager = Sheet == null ? null : Sheet.LayoutManager as GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager;
            int overlappingFromCount;
            MergedCells.Find(fromRow, fromColumn, fromRow2, fromColumn2, ref overlappingFromReferences, out overlappingFromCount);

            int overlappingToCount;
            MergedCells.Find(toRow, toColumn, toRow2, toColumn2, ref overlappingToReferences, out overlappingToCount);

            // Listeners hear about both regions only when at least one span is affected; a region
            // with no spans raises no events at all.
            if (overlappingFromCount > 0 || overlappingToCount > 0)
            {
                FireChanging(oldFromRow, oldFromColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
                FireChanging(oldToRow, oldToColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
            }
            GrapeCity.Spreadsheet.Reference origRef;
            for (int i = 0; i < overlappingFromCount; i++)
            {
                origRef = overlappingFromReferences[i];
                GrapeCity.Spreadsheet.Reference spanRef = origRef;
                // && binds tighter than ||, so this throws when a source span lies only partly
                // inside the source region, or when it also reaches into the destination region.
                // Nothing has been changed yet at this point, so a throw leaves the storage as it
                // was.
                if (!spanRef.IsOverlapped(fromRow, fromColumn, fromRow2, fromColumn2) &&
                    spanRef.IsIntersected(fromRow, fromColumn, fromRow2, fromColumn2) ||
                    spanRef.IsIntersected(toRow, toColumn, toRow2, toColumn2))
                    throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.OverlappingSpansOperationDetected"));

            }
            for (int i = 0; i < overlappingToCount; i++)
            {
                origRef = overlappingToReferences[i];
                GrapeCity.Spreadsheet.Reference spanRef = origRef;
                // A destination span that sticks out of the destination region cannot be cleared
                // cleanly, so the operation is refused before anything changes.
                if (!spanRef.IsOverlapped(toRow, toColumn, toRow2, toColumn2) &&
                    spanRef.IsIntersected(toRow, toColumn, toRow2, toColumn2))
                    throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.OverlappingSpansOperationDetected"));
            }

            // Existing destination spans are removed first so the copied spans do not overlap
            // them.
            if (overlappingToCount > 0)
            {
                FireChanging(toRow, toColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedCells.UnMerge(toRow, toColumn, toRow2, toColumn2, false);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }
            if (overlappingFromCount > 0)
            {
                // The offset that maps the source onto the destination. Copying row 3 to row 4
                // gives rowDelta 1 and columnDelta 0.
                int rowDelta = toRow - fromRow;
                int columnDelta = toColumn - fromColumn;
                for (int i = 0; i < overlappingFromCount; i++)
                {
                    origRef = overlappingFromReferences[i];
                    GrapeCity.Spreadsheet.Reference spanRef = origRef;
                    // The offset is applied to the local copy of the reference; the source span
                    // itself stays in place.
                    spanRef.Offset(rowDelta, columnDelta);
                    FireChanging(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedCells.Merge(spanRef.Row, spanRef.Column, spanRef.Row2, spanRef.Column2);
                    FireChanged(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }
            // These closing events pair with the two opening events raised above and use the
            // caller's original coordinates, including any -1.
            if (overlappingFromCount > 0 || overlappingToCount > 0)
            {
                FireChanged(oldFromRow, oldFromColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
                FireChanged(oldToRow, oldToColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
            }
        }

 
        /// <summary>Moves the spans from one location to another.</summary>
        /// <param name="fromRow">The 0 based row index to move from.</param>
        /// <param name="fromColumn">The 0 based column index to move from.</param>
        /// <param name="toRow">The 0 based row index to move to.</param>
        /// <param name="toColumn">The 0 based column index to move to.</param>
        /// <param name="rowCount">The number of rows to move.</param>
        /// <param name="columnCount">The number of columns to move.</param>
        /// <example>
        //// <para>The following example shows how to move the spans from one location to another.</para>
        //// <code>FpSheet1.SpanModel.Move(3,1,2,1,3,4)</code>
        /// <code>this.FpSheet1.SpanModel.Move(3, 1, 2, 1, 3, 4);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (Sheet == null)
                MoveSpanRegion(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }
        /// <summary>
        /// Moves the spans of one region to another in the standalone storage. Each source span is
        /// taken out and re-added at its offset, and any span already in the destination region is
        /// dropped first.
        /// </summary>
        internal void MoveSpanRegion(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            GrapeCity.Spreadsheet.Reference[] overlappingFromReferences = null;
            GrapeCity.Spreadsheet.Reference[] overlappingToReferences = null;
            int oldFromRow = fromRow;
            int oldFromColumn = fromColumn;
            int oldToRow = toRow;
            int oldToColumn = toColumn;
            int fromRow2 = fromRow + rowCount - 1;
            int fromColumn2 = fromColumn + columnCount - 1;
            int toRow2 = toRow + rowCount - 1;
            int toColumn2 = toColumn + columnCount - 1;
            if (fromRow == -1)
            {
                fromRow = 0;
                fromRow2 = int.MaxValue;
                toRow = 0;
                toRow2 = int.MaxValue;
            }
            if (fromColumn == -1)
            {
                fromColumn = 0;
                fromColumn2 = int.MaxValue;
                toColumn = 0;
                toColumn2 = int.MaxValue;
            }

            GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager manager = Sheet == null ? null : Sheet.LayoutManager as GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager;
            int overlappingFromCount;
            MergedCells.Find(fromRow, fromColumn, fromRow2, fromColumn2, ref overlappingFromReferences, out overlappingFromCount);

            int overlappingToCount;
            MergedCells.Find(toRow, toColumn, toRow2, toColumn2, ref overlappingToReferences, out overlappingToCount);

            if (overlappingFromCount > 0 || overlappingToCount > 0)
            {
                FireChanging(oldFromRow, oldFromColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
                FireChanging(oldToRow, oldToColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
            }
            GrapeCity.Spreadsheet.Reference origRef;
            for (int i = 0; i < overlappingFromCount; i++)
            {
                origRef = overlappingFromReferences[i];
                GrapeCity.Spreadsheet.Reference spanRef = origRef;
                // && binds tighter than ||, so this throws when a span sticks out of the source
                // region, or when any source span also touches the destination region.
                if (!spanRef.IsOverlapped(fromRow, fromColumn, fromRow2, fromColumn2) &&
                    spanRef.IsIntersected(fromRow, fromColumn, fromRow2, fromColumn2) ||
                    spanRef.IsIntersected(toRow, toColumn, toRow2, toColumn2))
                    throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.OverlappingSpansOperationDetected"));

            }
            for (int i = 0; i < overlappingToCount; i++)
            {
                origRef = overlappingToReferences[i];
                GrapeCity.Spreadsheet.Reference spanRef = origRef;
                if (!spanRef.IsOverlapped(toRow, toColumn, toRow2, toColumn2) &&
                    spanRef.IsIntersected(toRow, toColumn, toRow2, toColumn2))
                    throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.OverlappingSpansOperationDetected"));
            }

            // Destination spans are removed before the source spans are shifted in, otherwise the
            // shifted spans would land on cells that are still merged.
            if (overlappingToCount > 0)
            {
                FireChanging(toRow, toColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedCells.UnMerge(toRow, toColumn, toRow2, toColumn2, false);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }
            if (overlappingFromCount > 0)
            {
                int rowDelta = toRow - fromRow;
                int columnDelta = toColumn - fromColumn;
                for (int i = 0; i < overlappingFromCount; i++)
                {
                    origRef = overlappingFromReferences[i];
                    GrapeCity.Spreadsheet.Reference spanRef = origRef;
                    // The source span is unmerged before its shifted copy is merged, so a move by
                    // fewer cells than the span's own size does not collide with itself.
                    FireChanging(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelChangingEventType.SpanRemoving);
                    MergedCells.UnMerge(spanRef.Row, spanRef.Column, spanRef.Row2, spanRef.Column2, false);
                    FireChanged(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelEventType.SpanRemoved);
                    spanRef.Offset(rowDelta, columnDelta);
                    FireChanging(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedCells.Merge(spanRef.Row, spanRef.Column, spanRef.Row2, spanRef.Column2);
                    FireChanged(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }
            if (overlappingFromCount > 0 || overlappingToCount > 0)
            {
                FireChanged(oldFromRow, oldFromColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
                FireChanged(oldToRow, oldToColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
            }
        }

        /// <summary>Swaps the spans from one location to another.</summary>
        /// <param name="fromRow">The 0 based row index to swap from.</param>
        /// <param name="fromColumn">The 0 based column index to move from.</param>
        /// <param name="toRow">The 0 based row index to swap to.</param>
        /// <param name="toColumn">The 0 based column index to swap to.</param>
        /// <param name="rowCount">The number of rows to swap.</param>
        /// <param name="columnCount">The number of columns to swap.</param>
        /// <example>
        //// <para>The following example shows how to swap the spans from one location to another.</para>
        //// <code>FpSheet1.SpanModel.Swap(3,1,2,1,3,3)</code>
        /// <code>this.FpSheet1.SpanModel.Swap(3, 1, 2, 1, 3, 3);</code>
        /// </example>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (Sheet == null)
                SwapSpanRegions(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }


        /// <summary>
        /// Swaps the spans of two equally sized regions in the standalone storage. Both regions are
        /// emptied before any span is re-added, so a span moved into one region never meets a span
        /// that is still waiting to leave it.
        /// </summary>
        internal void SwapSpanRegions(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            GrapeCity.Spreadsheet.Reference[] overlappingFromReferences = null;
            GrapeCity.Spreadsheet.Reference[] overlappingToReferences = null;
            int oldFromRow = fromRow;
            int oldFromColumn = fromColumn;
            int oldToRow = toRow;
            int oldToColumn = toColumn;
            int fromRow2 = fromRow + rowCount - 1;
            int fromColumn2 = fromColumn + columnCount - 1;
            int toRow2 = toRow + rowCount - 1;
            int toColumn2 = toColumn + columnCount - 1;
            if (fromRow == -1)
            {
                fromRow = 0;
                fromRow2 = int.MaxValue;
                toRow = 0;
                toRow2 = int.MaxValue;
            }
            if (fromColumn == -1)
            {
                fromColumn = 0;
                fromColumn2 = int.MaxValue;
                toColumn = 0;
                toColumn2 = int.MaxValue;
            }

            GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager manager = Sheet == null ? null : Sheet.LayoutManager as GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager;
            int overlappingFromCount;
            MergedCells.Find(fromRow, fromColumn, fromRow2, fromColumn2, ref overlappingFromReferences, out overlappingFromCount);

            int overlappingToCount;
            MergedCells.Find(toRow, toColumn, toRow2, toColumn2, ref overlappingToReferences, out overlappingToCount);

            if (overlappingFromCount > 0 || overlappingToCount > 0)
            {
                FireChanging(oldFromRow, oldFromColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
                FireChanging(oldToRow, oldToColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanUpdating);
            }
            GrapeCity.Spreadsheet.Reference origRef;
            for (int i = 0; i < overlappingFromCount; i++)
            {
                origRef = overlappingFromReferences[i];
                GrapeCity.Spreadsheet.Reference spanRef = origRef;
                if (!spanRef.IsOverlapped(fromRow, fromColumn, fromRow2, fromColumn2) &&
                    spanRef.IsIntersected(fromRow, fromColumn, fromRow2, fromColumn2) ||
                    spanRef.IsIntersected(toRow, toColumn, toRow2, toColumn2))
                    throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.OverlappingSpansOperationDetected"));

            }
            for (int i = 0; i < overlappingToCount; i++)
            {
                origRef = overlappingToReferences[i];
                GrapeCity.Spreadsheet.Reference spanRef = origRef;
                // Unlike copy and move, a swap also rejects a destination span that reaches into
                // the source region, because both regions are emptied and refilled in the same
                // pass.
                if (!spanRef.IsOverlapped(toRow, toColumn, toRow2, toColumn2) &&
                    spanRef.IsIntersected(toRow, toColumn, toRow2, toColumn2) ||
                    spanRef.IsIntersected(fromRow, fromColumn, fromRow2, fromColumn2))
                    throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.OverlappingSpansOperationDetected"));
            }

            if (overlappingToCount > 0)
            {
                FireChanging(toRow, toColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedCells.UnMerge(toRow, toColumn, toRow2, toColumn2, false);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }
            // The source is cleared only after the destination, and both before re-adding, so the
            // offset spans below land in empty cells.
            if (overlappingFromCount > 0)
            {
                FireChanging(fromRow, fromColumn, rowCount, columnCount, SheetSpanModelChangingEventType.SpanRemoving);
                MergedCells.UnMerge(fromRow, fromColumn, fromRow2, fromColumn2, false);
                FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetSpanModelEventType.SpanRemoved);
            }

            // overlapping spans will be swapped
            if (overlappingFromCount > 0)
            {
                int rowDelta = toRow - fromRow;
                int columnDelta = toColumn - fromColumn;
                for (int i = 0; i < overlappingFromCount; i++)
                {
                    origRef = overlappingFromReferences[i];
                    GrapeCity.Spreadsheet.Reference spanRef = origRef;
                    spanRef.Offset(rowDelta, columnDelta);
                    FireChanging(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedCells.Merge(spanRef.Row, spanRef.Column, spanRef.Row2, spanRef.Column2);
                    FireChanged(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }
            // Spans from the destination travel the opposite way: rowDelta here is fromRow -
            // toRow.
            if (overlappingToCount > 0)
            {
                int rowDelta = fromRow - toRow;
                int columnDelta = fromColumn - toColumn;
                for (int i = 0; i < overlappingToCount; i++)
                {
                    origRef = overlappingToReferences[i];
                    GrapeCity.Spreadsheet.Reference spanRef = origRef;
                    spanRef.Offset(rowDelta, columnDelta);
                    FireChanging(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelChangingEventType.SpanAdding);
                    MergedCells.Merge(spanRef.Row, spanRef.Column, spanRef.Row2, spanRef.Column2);
                    FireChanged(spanRef.Row, spanRef.Column, spanRef.RowCount, spanRef.ColumnCount, SheetSpanModelEventType.SpanAdded);
                }
            }
            if (overlappingFromCount > 0 || overlappingToCount > 0)
            {
                FireChanged(oldFromRow, oldFromColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
                FireChanged(oldToRow, oldToColumn, rowCount, columnCount, SheetSpanModelEventType.SpanUpdated);
            }
        }
        #endregion
        #region ISerializeSupport methods

        /// <summary>For internal use only</summary>
        /// <param name="w"></param>
        /// <returns></returns>
       public bool Serialize(XmlTextWriter w)
        {
           foreach (CellRange cr in this)
            {
                w.WriteStartElement("CellRange");
                w.WriteAttributeString("Row", cr.Row.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("Column", cr.Column.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("RowCount", cr.RowCount.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("ColumnCount", cr.ColumnCount.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
           return true;
        }

       /// <summary>For internal use only</summary>
       /// <param name="r"></param>
       /// <returns></returns>
        public bool Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
            {
                return true;
            }

            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("CellRange"))
                        {
                            // An element missing any of the four attributes stops the read with
                            // false; spans added before it are kept.
                            if (!r.MoveToAttribute("Row"))
                                return false;
                            int row = XmlConvert.ToInt32(r.Value);
                            if (!r.MoveToAttribute("Column"))
                                return false;
                            int column = XmlConvert.ToInt32(r.Value);
                            if (!r.MoveToAttribute("RowCount"))
                                return false;
                            int rowCount = XmlConvert.ToInt32(r.Value);
                            if (!r.MoveToAttribute("ColumnCount"))
                                return false;
                            int columnCount = XmlConvert.ToInt32(r.Value);
                            this.Add(row, column, rowCount, columnCount);
                            // Moves the reader back from the attribute to the element so Read
                            // continues with the next node.
                            r.MoveToElement();
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("Spans"))
                        {
                            return true;
                        }
                        break;
                }
            }
            return true;
        }


        #endregion

        #region Importing property
        /// <summary>
        /// For interanl use only
        /// </summary>
        [Obsolete("This property has been deprecated.")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool Importing
        {
            get { return _importing; }
            set { _importing = value; }
        }
        #endregion

        #region IDeserializationCallback Members
        /// <summary>IDeserializationCallback method. Do not call directly.</summary>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_items != null)
            {
                foreach (CellRange cr in _items)
                {
                    if (Sheet == null)
                        MergedCells.Merge(cr.Row, cr.Column, cr.Row2, cr.Column2);
                    else
                        Sheet.LayoutManager.Merge(cr.Row, cr.Column, cr.Row2, cr.Column2, false, true, false,false,true,false);
                }
                _items = null;
            }
        }

        #endregion
        #region ISheetSpanModelChangingEventSupport Members
        [NonSerialized]
        private SheetSpanModelChangingEventHandler _spanModelChanging;
        /// <summary>
        /// Occurs before the Span model is changed.
        /// </summary>
        /// <example>
        //// <para>The following example shows how to respond to the SpanModelChanging event.</para>
        /// <code>Public Sub FpSheet1_SpanModel_Changing(newInfo As SheetSpanModelChangingEventArgs) Implements FarPoint.Win.Spread.Model.ISheetSpanModelChangingEventSupport.Changing
        /// LabelSpan.Text =  "Type: " + newInfo.Type.ToString() + " Row: " + newInfo.Row.ToString() + _
        /// " Column: " + newInfo.Column.ToString() + " Row Count: " + newInfo.RowCount.ToString() + " Column Count: " + _
        /// newInfo.ColumnCount.ToString()
        /// End Sub</code>
        /// <code>using FarPoint.Win.Spread.Model;
        /// private void FpSheet1_SpanModel_Changing(SheetSpanModelChangingEventArgs newInfo)
        /// {
        ///     LabelSpan.Text = "Type: " + newInfo.Type.ToString() + " Row: " + newInfo.Row.ToString() +
        ///      " Column: " + newInfo.Column.ToString() + " Row Count: " + newInfo.RowCount.ToString() +
        ///      " Column Count: " + newInfo.ColumnCount.ToString();
        /// }</code>
        /// </example>
        public event SheetSpanModelChangingEventHandler Changing
        {
            // Synchronized accessors keep concurrent subscribe and unsubscribe calls from losing
            // handlers.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                _spanModelChanging += value;
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                _spanModelChanging -= value;
            }
        }

        private void OnSpanModelChanging(SheetSpanModelChangingEventArgs e)
        {
            // Changing is raised only when handlers are present; no event object is delivered
            // otherwise.
            if (_spanModelChanging != null)
            {
                _spanModelChanging(this, e);
            }
        }
        private void FireChanging(int row, int column, int rowCount, int columnCount, SheetSpanModelChangingEventType type)
        {
            OnSpanModelChanging(new SheetSpanModelChangingEventArgs(row, column, rowCount, columnCount, type));
        }
        #endregion

        internal SpanCursor CreateCursor(int row, int column, int rowCount, int columnCount)
        {
            return new SpanCursor(this, row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Wraps the span search as a non-generic enumerator. The search runs in the constructor
        /// and again on Reset, so the spans it yields are those present at that moment.
        /// </summary>
        internal class CellRangeEnumerator : System.Collections.IEnumerator
        {
            private IEnumerator<GrapeCity.Spreadsheet.Reference> _enumerator;
            private DefaultSheetSpanModel _spanModel;
            // state
            private int _row;
            private int _column;
            private int _row2;
            private int _column2;
            public CellRangeEnumerator(
                DefaultSheetSpanModel spanModel,
                int row,
                int column,
                int rowCount,
                int columnCount)
            {
                _spanModel = spanModel;
                _row = row;
                _column = column;
                // The inclusive end of the range: row 2 with rowCount 3 gives _row2 4. A -1 start
                // makes that axis unbounded.
                _row2 = _row + rowCount - 1;
                _column2 = _column + columnCount - 1;
                if (_row == -1)
                {
                    _row = 0;
                    _row2 = int.MaxValue;
                }
                if (_column == -1)
                {
                    _column = 0;
                    _column2 = int.MaxValue;
                }
                this.Enumerate();
            }

            private void Enumerate()
            {
                if (_spanModel.Sheet == null)
                    _enumerator = _spanModel.MergedCells.Find(_row, _column, _row2, _column2).GetEnumerator();
                else
                    _enumerator = _spanModel.Sheet.LayoutManager.FindMergedCell(_row, _column, _row2, _column2).GetEnumerator();
            }
            #region IEnumerator Members

            public object Current
            {
                // Valid only after MoveNext has returned true; each read wraps the current span in
                // a new CellRange.
                get
                {
                    var r = _enumerator.Current;
                    return new CellRange(r);
                }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                this.Enumerate();
            }
            #endregion
        }

        /// <summary>
        /// Steps through span positions in row order and, within a row, in column order. Only the
        /// top-left cell of each span is listed, and the list is built once from the spans present
        /// when the cursor is created.
        /// </summary>
        internal class SpanCursor : ICursorPosition
        {
            private CellRangeEnumerator _enumerator;
            private List<int> _rows;
            private Dictionary<int, List<int>> _columns;
            
            private int _currentRow;
            private int _currentColumn;

            public SpanCursor(DefaultSheetSpanModel spanModel, int row, int column, int rowCount, int columnCount)
            {
                if (spanModel == null)
                    throw new ArgumentNullException("SpanModel");

                // The cast holds because GetEnumerator(int, int, int, int) returns a
                // CellRangeEnumerator.
                _enumerator = (CellRangeEnumerator)spanModel.GetEnumerator(row, column, rowCount, columnCount);
                Enumerate();
            }

            private void Enumerate()
            {
                _rows = new List<int>();
                _columns = new Dictionary<int, List<int>>();
                while (_enumerator.MoveNext())
                {
                    var r = (CellRange)_enumerator.Current;
                    // Rows and columns are deduplicated, so two spans starting in the same row
                    // give one row entry.
                    if (!_rows.Contains(r.Row))
                        _rows.Add(r.Row);
                    if (_columns.ContainsKey(r.Row))
                    {
                        var col = _columns[r.Row];
                        if (!col.Contains(r.Column))
                            col.Add(r.Column);
                    }
                    else
                    {
                        var col = new List<int>();
                        col.Add(r.Column);
                        _columns.Add(r.Row, col);
                    }
                }
                // Sorting lets the Next methods return the first entry larger than the current
                // one.
                foreach (var r in _columns.Keys)
                {
                    var col = _columns[r];
                    col.Sort();
                }
                _rows.Sort();
            }


            #region ICursorPosition Members

            /// <summary>
            /// Returns the next span start column in the row that lies after currColumn, or -1 when
            /// there is none; the result is also stored as the current column.
            /// </summary>
            int ICursorPosition.NextColumnInRow(int row, int currColumn)
            {
                int retval;

                if (_rows.Count == 0 || _columns.Count == 0 || row > _rows[_rows.Count - 1])
                {
                    retval = -1;
                }
                else if (_columns.ContainsKey(row))
                {
                    var col = _columns[row];
                    // When currColumn is already at or past the last column listed, the scan is
                    // skipped and -1 is returned.
                    if (col.Count == 0 || currColumn >= col[col.Count - 1])
                        retval = -1;
                    else
                    {
                        retval = -1;
                        foreach (var r in col)
                        {
                            if (currColumn < r)
                            {
                                retval = r;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    retval = -1;
                }

                _currentColumn = retval;
                return retval;
            }

            /// <summary>
            /// Returns the first span start row strictly after currRow, or -1 when there is none;
            /// the result is also stored as the current row. Asking with currRow -1 returns the
            /// first row.
            /// </summary>
            int ICursorPosition.NextRow(int currRow)
            {
                int retval;

                if (_rows.Count == 0 || currRow > _rows[_rows.Count - 1])
                {
                    retval = -1;
                }
                else
                {
                    retval = -1;
                    foreach (var r in _rows)
                    {
                        if (currRow < r)
                        {
                            retval = r;
                            break;
                        }
                    }
                }
                
                _currentRow = retval;
                return retval;
            }

            int ICursorPosition.CurrentRow
            {
                get
                {
                    return _currentRow;
                }
                set
                {
                    _currentRow = value;
                }
            }

            int ICursorPosition.CurrentColumn
            {
                get
                {
                    return _currentColumn;
                }
                set
                {
                    _currentColumn = value;
                }
            }
            #endregion
        }
    }
}
