/*
 * Maps pixel positions along a sheet's rows or columns to item indexes and back, and gathers the
 * small helper types that SpreadView's layout, editing, chart-indicator and popup code pass
 * around. ScrollIndexMapper keeps a growable window of cumulative offsets in the breakpoints list.
 * AdjustWindow or AdjustWindowBounded extend that window one item at a time in either direction,
 * and LocateIndex and GetOffsetAt answer from it. FillState2 supplies row heights and visibility,
 * while ColumnIndexMap supplies column widths and runs reversed in right-to-left layout. The popup
 * builders place a FieldPickerListBox in a scrolling panel and pass focus to it through a handler
 * object, and ChartRangeEnumerator walks the chart indicator's ranges that belong to the current
 * sheet view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Diagnostics;
using FarPoint.Win;


namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region private class ScrollIndexMapper

        private abstract partial class ScrollIndexMapper
        {
            /// <summary>
            /// Grows the cached window until internal index lies between entryCount and frontCount,
            /// so that breakpoints[index - entryCount + breakpointCount] holds the offset where
            /// that item starts. Going back, each step subtracts the newly covered item's size from
            /// leadingTotal and stores the result in the slot before the window. Going forward,
            /// each step adds the item's size to endIndex and appends it. Hidden items add zero,
            /// which creates runs of equal offsets. Example: with offsets 0,20,40 for indexes 0..2,
            /// a call with index 3 and a visible 25-pixel item 2 appends 65.
            /// </summary>
            private void AdjustWindow(int index)
            {
                while (index < entryCount)
                {
                    // The two counters move together: entryCount is the first cached internal
                    // index and breakpointCount is the list slot holding its offset.
                    entryCount--;
                    breakpointCount--;
                    // There are no free slots left at the front, so ExtendOffsets inserts a chunk
                    // to make breakpointCount valid again.
                    if (breakpointCount < 0)
                        ExtendOffsets();
                    // The item added at the front is the one at the new entryCount. Its size is
                    // the gap between its start and the old leading offset.
                    bool visible = IsItemVisibleAt(entryCount);
                    if (visible)
                    {
                        int size = GetItemSizeAt(entryCount);
                        leadingTotal -= size;
                    }
                    breakpoints[breakpointCount] = leadingTotal;
                }
                while (index > frontCount)
                {
                    frontCount++;
                    // Going forward, the newly covered item is frontCount - 1, and its size moves
                    // the end offset to the start of item frontCount.
                    bool visible = IsItemVisibleAt(frontCount - 1);
                    if (visible)
                    {
                        int size = GetItemSizeAt(frontCount - 1);
                        endIndex += size;
                    }
                    breakpoints.Add(endIndex);
                }
            }
            /// <summary>
            /// Works like AdjustWindow but is driven by a pixel position instead of an index. It
            /// extends backward while position is before leadingTotal and forward while position is
            /// past endIndex. It stops at the limits from GetCachedStart and GetCachedEnd even if
            /// position is still outside, and SearchIndex relies on this to clamp such positions to
            /// the window edge.
            /// </summary>
            private void AdjustWindowBounded(int position)
            {
                int start = GetCachedStart();
                while (position < leadingTotal)
                {
                    // The lower limit has been reached, so position stays before the window and
                    // SearchIndex reports the shortfall in remainder.
                    if (entryCount == start)
                        return;
                    entryCount--;
                    breakpointCount--;
                    if (breakpointCount < 0)
                        ExtendOffsets();
                    bool visible = IsItemVisibleAt(entryCount);
                    if (visible)
                    {
                        int size = GetItemSizeAt(entryCount);
                        leadingTotal -= size;
                    }
                    breakpoints[breakpointCount] = leadingTotal;
                }
                int end = GetCachedEnd();
                while (position > endIndex)
                {
                    // The upper limit has been reached, so position is left beyond endIndex.
                    if (frontCount == end)
                        return;
                    frontCount++;
                    bool visible = IsItemVisibleAt(frontCount - 1);
                    if (visible)
                    {
                        int size = GetItemSizeAt(frontCount - 1);
                        endIndex += size;
                    }
                    breakpoints.Add(endIndex);
                }
            }
            /// <summary>
            /// Makes room for ChunkSize more leading offsets by inserting a chunk at the start of
            /// breakpoints. It shifts breakpointCount by the same amount so it still points at
            /// entryCount's offset. The padding is int.MinValue so the list stays sorted ascending
            /// for BinarySearch. One buffer array serves every insertion because InsertRange copies
            /// its elements into the list.
            /// </summary>
            private void ExtendOffsets()
            {
                if (buffer == null)
                {
                    buffer = new int[ChunkSize];
                    for (int i = 0; i < ChunkSize; i++)
                        buffer[i] = int.MinValue;
                }
                breakpoints.InsertRange(0, buffer);
                breakpointCount += ChunkSize;
            }
            /// <summary>
            /// Converts a pixel position into an external item index. delta is the signed distance
            /// from the chosen boundary to position. remainder is nonzero only when position falls
            /// outside the reachable window or hits a padding slot. In reversed mode internal
            /// offsets grow in the opposite external direction, so delta is negated.
            /// </summary>
            public int LocateIndex(int position, bool snapBefore, out int delta, out int remainder)
            {
                // A negative fixedSize disables mapping: index 0 is returned with delta 0, and the
                // negated position goes into remainder.
                if (fixedSize < 0)
                {
                    delta = 0;
                    remainder = -position;
                    return 0;
                }
                else
                {
                    int r = ToExternalIndex(SearchIndex(position, snapBefore, out delta, out remainder));
                    if (isReversed)
                        delta = -delta;
                    return r;
                }
            }
            /// <summary>
            /// Widens the window toward position, then binary-searches the cumulative offsets. It
            /// picks an internal index by case: an exact hit, a padding hit, a position before or
            /// after the window, or a position between two boundaries.
            /// </summary>
            private int SearchIndex(int position, bool snapBefore, out int delta, out int remainder)
            {
                AdjustWindowBounded(position);
                int r = breakpoints.BinarySearch(position);
                // This is an exact hit inside the window, so position is a boundary. Hidden items
                // give equal neighbours, so the loop steps back to the first index with that
                // offset. For example, offsets 0,20,20,40 with position 20 return index 1 even if
                // the search landed on 2.
                if (r >= breakpointCount)
                {
                    delta = 0;
                    remainder = 0;
                    for (; r > breakpointCount && breakpoints[r] == breakpoints[r - 1]; r--)
                        ;
                    return r - breakpointCount + entryCount;
                }
                // This case is a hit on an int.MinValue padding slot, which is possible only when
                // position is int.MinValue. The window's first index is returned, and remainder
                // measures the gap to its offset.
                if (r >= 0)
                {
                    remainder = breakpoints[breakpointCount] - position;
                    delta = -remainder;
                    return entryCount;
                }
                // Nothing matched, so ~r is the slot of the first offset greater than position.
                r = ~r;
                // Position is before leadingTotal, which happens only after AdjustWindowBounded
                // stopped at its lower limit. The result is clamped to entryCount, and remainder
                // is the positive shortfall.
                if (r <= breakpointCount)
                {
                    int t = leadingTotal;
                    r = breakpointCount;
                    remainder = t - position;
                    delta = -remainder;
                }
                else if (r >= breakpoints.Count)
                {
                    // Position is past endIndex after the upper limit was hit. The result is the
                    // last cached index, and remainder is negative.
                    int t = endIndex;
                    r = breakpoints.Count - 1;
                    remainder = t - position;
                    delta = -remainder;
                }
                else
                {
                    // Position lies strictly between breakpoints[r - 1] and breakpoints[r]. In
                    // reversed mode the earlier boundary steps back over equal offsets, landing on
                    // the first of a run of hidden items.
                    int i = r - 1;
                    if (isReversed)
                        for (; i > breakpointCount && breakpoints[i] == breakpoints[i - 1]; i--)
                            ;
                    int t1 = breakpoints[r];
                    int t2 = breakpoints[i];
                    // snapBefore picks the boundary that comes first in external order. Normally
                    // that is the lower internal index; when reversed it is r itself, since
                    // external = fixedSize - internal there.
                    if (snapBefore)
                    {
                        if (!isReversed)
                        {
                            t1 = t2;
                            r = i;
                        }
                    }
                    else if (Math.Abs(position - t2) < Math.Abs(position - t1))
                    {
                        // Without snapBefore, the nearer boundary wins, and ties go to r. Example:
                        // for offsets 0,20,40, position 27 gives r = 2 with distances 7 and 13, so
                        // the result is index 1 with delta 7. Position 35 stays at 2 with delta
                        // -5.
                        t1 = t2;
                        r = i;
                    }
                    // delta is measured from the chosen boundary to position. remainder is zero
                    // because position lies inside the window.
                    delta = position - t1;
                    remainder = 0;
                }
                return r - breakpointCount + entryCount;
            }
            /// <summary>
            /// Returns the pixel offset where an external index starts. It grows the window through
            /// AdjustWindow, which has no limits, so any index can be reached.
            /// </summary>
            public int GetOffsetAt(int index)
            {
                index = ToInternalIndex(index);
                return ReadOffset(index);
            }
            /// <summary>
            /// Index is internal. Its list slot is its distance from entryCount added to
            /// breakpointCount.
            /// </summary>
            private int ReadOffset(int index)
            {
                AdjustWindow(index);
                return breakpoints[index - entryCount + breakpointCount];
            }

            /// <summary>
            /// Gives subclasses the owning SpreadView, through which they reach the sheet being
            /// measured.
            /// </summary>
            protected SpreadView Owner2
            {
                get
                {
                    return owner;
                }
            }

            /// <summary>
            /// Computes an internal index limit once and caches it in cachedStart, with -1 meaning
            /// not yet computed. AdjustWindowBounded uses it as its forward stop. It is the
            /// internal form of ComputeLeadingCount normally and of GetFrozenCount when reversed.
            /// </summary>
            private int GetCachedEnd()
            {
                if (cachedStart == -1)
                    cachedStart = isReversed ? ToInternalIndex(GetFrozenCount()) : ToInternalIndex(ComputeLeadingCount());
                return cachedStart;
            }
            /// <summary>
            /// Computes the matching backward stop once and caches it in cachedEnd. It is the
            /// internal form of GetFrozenCount normally and of ComputeLeadingCount when reversed.
            /// </summary>
            private int GetCachedStart()
            {
                if (cachedEnd == -1)
                    cachedEnd = isReversed ? ToInternalIndex(ComputeLeadingCount()) : ToInternalIndex(GetFrozenCount());
                return cachedEnd;
            }
            /// <summary>
            /// The item at internal index k lies between internal boundaries k and k + 1. Normally
            /// that is external item fixedSize + k. Reversed, external boundaries run downward, so
            /// it is fixedSize - k - 1; for example, fixedSize 5 and k 0 measures item 4.
            /// </summary>
            private int GetItemSizeAt(int index)
            {
                return !isReversed ? GetItemSize(ToExternalIndex(index)) : GetItemSize(ToExternalIndex(index) - 1);
            }
            /// <summary>
            /// Uses the same item mapping as GetItemSizeAt, so a size and its visibility always
            /// refer to one item.
            /// </summary>
            private bool IsItemVisibleAt(int index)
            {
                return !isReversed ? IsItemVisible(ToExternalIndex(index)) : IsItemVisible(ToExternalIndex(index) - 1);
            }
            /// <summary>
            /// Internal indexes count from fixedSize: forward normally and backward when reversed.
            /// Example: with fixedSize 3, external 7 becomes 4 normally and -4 reversed.
            /// </summary>
            private int ToInternalIndex(int index)
            {
                return !isReversed ? index - fixedSize : fixedSize - index;
            }
            /// <summary>
            /// This is the inverse of ToInternalIndex, so applying both returns the original index
            /// in either mode.
            /// </summary>
            private int ToExternalIndex(int index)
            {
                return !isReversed ? fixedSize + index : fixedSize - index;
            }
        }
        #endregion
        #region private class VScrollController

        /// <summary>
        /// This is the row mapper. It is never reversed, sizes are row heights plus the extent of
        /// expanded child views, and visibility follows GetRowVisible.
        /// </summary>
        private class FillState2 : ScrollIndexMapper
        {
            public FillState2(SpreadView owner, int fixedSize)
                : base(owner, fixedSize, false)
            {

            }
            protected override int ComputeLeadingCount()
            {
                // A view that is not the root workbook and never shows a vertical scroll bar uses
                // the frozen rows alone as its forward limit.
                if (Owner2.spreadControl.GetRootWorkbook() != Owner2 && Owner2.VerticalScrollBarPolicy == ScrollBarPolicy.Never)
                    return GetFrozenCount();
                SheetView sheet = Owner2.GetSheetView();
                // Otherwise the limit is the larger of the frozen row count, capped by RowCount,
                // and the row at the vertical scroll position. Without child relations, that row
                // first goes through the content layout engine's GetIndexAt.
                int v = Math.Min(sheet.RowCount, sheet.FrozenRowCount);
                int h = Owner2.GetVerticalScrollRow(Owner2.anchorRow7, true);
                if (!Owner2.HasVerticalChildRelations())
                    h = Owner2.contentVerticalLayoutEngine.GetIndexAt(h);
                return Math.Max(v, h);
            }
            protected override int GetFrozenCount()
            {
                SheetView sheet = Owner2.GetSheetView();
                return Math.Min(sheet.RowCount, sheet.FrozenRowCount);
            }
            /// <summary>
            /// Returns a row's height with its expanded child sheets added. For an expanded row on
            /// a sheet with child relations, each relation's child view is looked up, or created
            /// through GetChildView when absent. Each visible child then adds the value of
            /// MeasureViewWidth to the height.
            /// </summary>
            protected override int GetItemSize(int index)
            {
                SheetView sheet = Owner2.GetSheetView();  
                int v = sheet.GetRowHeightWithPreview(index); 
                // Negative indexes can reach this point when GetOffsetAt asks for a row before
                // fixedSize. They still get a height but skip the child lookup.
                if (index >= 0 && sheet.ChildRelationCount > 0 && sheet.IsRowExpanded(index))
                {
                    int cou = sheet.ChildRelationCount;
                    for (int i = 0; i < cou; i++)
                    {
                        SheetView child = sheet.FindChildView(index, i);
                        //Bug 85965 Null reference error fix.
                        if (child == null)
                        {
                            child = sheet.GetChildView(index, i);
                            if(child != null)
                            {
                                // A newly created child takes copies of the parent's default,
                                // header, corner and footer corner styles before it is measured.
                                child.DefaultStyleInternal.CopyFrom(sheet.DefaultStyleInternal);
                                child.ColumnHeader.p_a.CopyFrom(sheet.ColumnHeader.p_a);
                                child.RowHeader.DefaultStyle.CopyFrom(sheet.RowHeader.DefaultStyle);
                                child.SheetCornerStyle.CopyFrom(sheet.SheetCornerStyle);
                                child.ColumnFooterSheetCornerStyleInternal.CopyFrom(sheet.ColumnFooterSheetCornerStyleInternal);
                            }
                        }
                        if (child != null && sheet.GetChildVisible(child))
                            v += Owner2.MeasureViewWidth(child);
                    }
                }
                return v;
            }

            protected override bool IsItemVisible(int index)
            {
                return Owner2.GetSheetView().GetRowVisible(index);
            }
        };
        #endregion
        #region private class HScrollController

        /// <summary>
        /// This is the column mapper. It is reversed when the owner is right-to-left, sizes are
        /// column widths, and visibility follows GetColumnVisible.
        /// </summary>
        private class ColumnIndexMap : ScrollIndexMapper
        {
            public ColumnIndexMap(SpreadView owner, int fixedSize)
                : base(owner, fixedSize, owner.IsRightToLeft())
            {

            }
            /// <summary>
            /// The forward limit is the larger of the frozen column count, capped by ColumnCount,
            /// and the column at the horizontal scroll position for activeRowPaneIndex. That column
            /// goes through the content layout engine unless there are horizontal child relations.
            /// </summary>
            protected override int ComputeLeadingCount()
            {
                SheetView sheet = Owner2.GetSheetView();
                int v = Math.Min(sheet.ColumnCount, sheet.FrozenColumnCount);
                int h = Owner2.GetHorizontalScrollColumn(Owner2.activeRowPaneIndex, true);
                if (!Owner2.HasHorizontalChildRelations())
                    h = Owner2.contentHorizonLayoutEngine.GetIndexAt(h);
                return Math.Max(v, h);
            }
            protected override int GetFrozenCount()
            {
                SheetView sheet = Owner2.GetSheetView();
                return Math.Min(sheet.ColumnCount, sheet.FrozenColumnCount);
            }
            protected override int GetItemSize(int index)
            {
                return Owner2.GetSheetView().GetColumnWidth(index);
            }

            protected override bool IsItemVisible(int index)
            {
                return Owner2.GetSheetView().GetColumnVisible(index);
            }
        };
        #endregion
        #region class ActiveEditState

        /// <summary>
        /// Describes the cell whose rich value is being shown or edited: its row, column, bounds
        /// and value. It also carries an optional table and field index, which the insert panel
        /// uses for its title.
        /// </summary>
        internal sealed class ActiveEditState
        {
            /// <summary>
            /// Blank is a shared instance with row and column -1 and no value, so IsEmpty is true.
            /// Its fields are public and writable, and every reference to Blank sees the same
            /// object.
            /// </summary>
            public static ActiveEditState Blank = new ActiveEditState(Rectangle.Empty, -1, -1, null);
            public int rowIndex;
            public int columnIndex;
            public Rectangle bounds;
            public GrapeCity.CalcEngine.IRichValue richValue;
            public GrapeCity.Spreadsheet.Table table;
            public int fieldIndex;
            public ActiveEditState(Rectangle bounds, int row, int column, GrapeCity.CalcEngine.IRichValue value)
            {
                this.bounds = bounds;
                rowIndex = row;
                columnIndex = column;
                richValue = value;
            }
            /// <summary>
            /// Depends only on richValue; bounds, row and column are ignored.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return richValue == null;
                }
            }

            /// <summary>
            /// True only when a value exists and reports at least one field.
            /// </summary>
            public bool HasFields
            {
                get
                {
                    return richValue != null && richValue.FieldCount > 0;
                }
            }
        }
        #endregion

        #region class DropDownButtonInfo

        /// <summary>
        /// A read-only pair of a button rectangle and a visibility flag. The parameterless
        /// constructor gives an empty, hidden button.
        /// </summary>
        internal class DropDownButtonInfo
        {
            public Rectangle Bounds2
            {
                get
                {
                    return bounds;
                }
            }
            public bool IsVisible
            {
                get
                {
                    return isVisible;
                }
            }
            private Rectangle bounds = Rectangle.Empty;
            private bool isVisible;
            public DropDownButtonInfo()
            {

            }
            public DropDownButtonInfo(Rectangle bounds, bool visible)
            {
                this.bounds = bounds;
                isVisible = visible;
            }
        }
        #endregion

        #region struct CellKey

        /// <summary>
        /// A value key for a cell block given by its first and last row and column. Two keys are
        /// equal only when all four fields match.
        /// </summary>
        internal struct CellKey : IEquatable<CellKey>
        {
            private int firstRow;
            private int firstColumn;
            private int lastRow;
            private int lastColumn;
            public int FirstRow
            {
                get { return firstRow; }
            }
            public int FirstColumn
            {
                get { return firstColumn; }
            }
            public int LastRow
            {
                get { return lastRow; }
            }
            public int LastColumn
            {
                get { return lastColumn; }
            }
            public CellKey(int firstRow, int firstColumn, int lastRow, int lastColumn)
            {
                this.firstRow = firstRow;
                this.firstColumn = firstColumn;
                this.lastRow = lastRow;
                this.lastColumn = lastColumn;
            }
            public override bool Equals(object obj)
            {
                // A boxed comparison matches only another CellKey; null or any other type,
                // including SpanKey, returns false.
                return obj is CellKey && Equals((CellKey)obj);
            }
            public bool Equals(CellKey other)
            {
                return this.firstRow == other.firstRow && this.firstColumn == other.firstColumn && this.lastRow == other.lastRow && this.lastColumn == other.lastColumn;
            }
        }
        #endregion

        #region private enum ChartDataSource

        private enum ChartDataSource
        {
            RowHeader,
            ColumnHeader,
            Corner,
            Cell,
            Border,
            Fill
        }
        #endregion
        #region internal enum DragEdge

        internal enum DragEdge
        {
            Left,
            Top,
            Right,
            Bottom
        }
        #endregion
        #region class SpanKey

        /// <summary>
        /// Holds the corner rows and columns of a span. It is a class without its own Equals, so
        /// two instances compare by reference.
        /// </summary>
        private class SpanKey
        {
            private int firstRow;
            private int firstColumn;
            private int lastRow;
            private int lastColumn;
            public int FirstRow
            {
                get { return firstRow; }
            }
            public int FirstColumn
            {
                get { return firstColumn; }
            }
            public int LastRow
            {
                get { return lastRow; }
            }
            public int LastColumn
            {
                get { return lastColumn; }
            }
            /// <summary>
            /// The parameters come in the order last row, first row, last column, first column,
            /// unlike CellKey's constructor, so callers must follow this order.
            /// </summary>
            public SpanKey(int lastRow, int firstRow, int lastColumn, int firstColumn)
            {
                this.lastRow = lastRow;
                this.firstRow = firstRow;
                this.lastColumn = lastColumn;
                this.firstColumn = firstColumn;
            }
        }
        #endregion

        #region sealed class RichValueWrapper

        /// <summary>
        /// Presents an existing rich value as text. Every member forwards to inner, except that
        /// ValueType reports Text and GetText and ToString return the constructor's text. The media
        /// and primitive members cast inner, so inner must also implement IMedia and
        /// IReadonlyPrimitiveValue for them, or the cast throws InvalidCastException.
        /// </summary>
        internal sealed class RichValueWrapper : GrapeCity.CalcEngine.IRichValue, GrapeCity.CalcEngine.IReadonlyPrimitiveValue, GrapeCity.CalcEngine.ICellValue, GrapeCity.Spreadsheet.IMedia
        {
            private GrapeCity.CalcEngine.IRichValue inner;
            private string text;

            public RichValueWrapper(GrapeCity.CalcEngine.IRichValue inner, string text)
            {
                this.inner = inner;
                this.text = text;
            }

            bool? GrapeCity.CalcEngine.IRichValue.ShowDetailsIcon
            {
                get
                {
                    return inner.ShowDetailsIcon;
                }
                set
                {
                    inner.ShowDetailsIcon = value;
                }
            }
            bool GrapeCity.CalcEngine.IRichValue.IsSameField(GrapeCity.CalcEngine.IRichValue other)
            {
                return inner.IsSameField(other);
            }
            int GrapeCity.CalcEngine.IRichValue.FieldCount
            {
                get { return inner.FieldCount; }
            }

            /// <summary>
            /// Always returns Text, whatever inner's own type, so readers of the primitive value
            /// take the text path.
            /// </summary>
            GrapeCity.CalcEngine.PrimitiveValueType GrapeCity.CalcEngine.IReadonlyPrimitiveValue.ValueType
            {
                get
                {
                    return GrapeCity.CalcEngine.PrimitiveValueType.Text;
                }
            }
            string GrapeCity.Spreadsheet.IMedia.ContentType
            {
                get
                {
                    return ((GrapeCity.Spreadsheet.IMedia)inner).ContentType;
                }
            }
            System.IO.Stream GrapeCity.Spreadsheet.IMedia.Data
            {
                get
                {
                    return ((GrapeCity.Spreadsheet.IMedia)inner).Data;
                }
            }
            DateTime GrapeCity.CalcEngine.IReadonlyPrimitiveValue.GetDate(GrapeCity.CalcEngine.IEvaluationContext context, bool convert)
            {
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)inner).GetDate(context, convert);
            }
            GrapeCity.CalcEngine.CalcError GrapeCity.CalcEngine.IReadonlyPrimitiveValue.GetError(GrapeCity.CalcEngine.IEvaluationContext context)
            {
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)inner).GetError(context);
            }
            string GrapeCity.CalcEngine.IRichValue.GetFieldName(int index)
            {
                return inner.GetFieldName(index);
            }
            bool GrapeCity.CalcEngine.IReadonlyPrimitiveValue.GetLogical(GrapeCity.CalcEngine.IEvaluationContext context, bool convert)
            {
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)inner).GetLogical(context, convert);
            }
            double GrapeCity.CalcEngine.IReadonlyPrimitiveValue.GetNumber(GrapeCity.CalcEngine.IEvaluationContext context, bool convert)
            {
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)inner).GetNumber(context, convert);
            }
            object GrapeCity.CalcEngine.IReadonlyPrimitiveValue.GetObject(GrapeCity.CalcEngine.IEvaluationContext context, bool convert)
            {
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)inner).GetObject(context, convert);
            }
            /// <summary>
            /// Ignores context and convert and returns the stored text as is.
            /// </summary>
            string GrapeCity.CalcEngine.IReadonlyPrimitiveValue.GetText(GrapeCity.CalcEngine.IEvaluationContext context, bool convert)
            {
                return text;
            }
            TimeSpan GrapeCity.CalcEngine.IReadonlyPrimitiveValue.GetTime(GrapeCity.CalcEngine.IEvaluationContext context, bool convert)
            {
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)inner).GetTime(context, convert);
            }
            bool GrapeCity.CalcEngine.IRichValue.TryGetFieldValue(int index, GrapeCity.CalcEngine.IPrimitiveValue value)
            {
                return inner.TryGetFieldValue(index, value);
            }
            bool GrapeCity.CalcEngine.IRichValue.TryGetFieldValue(int index, ref GrapeCity.CalcEngine.CellValue value)
            {
                return inner.TryGetFieldValue(index, ref value);
            }
            bool GrapeCity.CalcEngine.IRichValue.TryGetFieldValue(string name, out object value)
            {
                return inner.TryGetFieldValue(name, out value);
            }
            public override string ToString()
            {
                return text;
            }
        }
        #endregion

        #region private class PaintHandlerCache

        /// <summary>
        /// A single PaintEventHandler in a static field, shared by every SpreadView instance and
        /// starting as null.
        /// </summary>
        private static class PaintHandlerCache
        {
            public static PaintEventHandler Paint2 = null;
        }
        #endregion

        #region enum AxisOrientation

        /// <summary>
        /// Off is 0 and On is 1, so a default-initialized value is Off.
        /// </summary>
        private enum AxisOrientation
        {
            Off,
            On
        }
        #endregion

        #region private sealed class ControlAddClosure1        
        /// <summary>
        /// Carries an owner and a scroll bar index so that AddControl can later add that horizontal
        /// scroll bar to the owner's control. Both fields must be set first, and the array element
        /// is read when AddControl runs, not when the fields are set.
        /// </summary>
        private sealed class ControlAddClosure1
        {
            public int index;
            public SpreadView owner;

            public ControlAddClosure1()
            {
            }

            internal void AddControl()
            {
                owner.spreadControl.Controls.Add(owner.horizontalScrollBars[index]);
            }
        }
        #endregion

        #region private sealed class ControlAddClosure2

        /// <summary>
        /// Same job as ControlAddClosure1: it adds horizontalScrollBars[index] when AddControl
        /// runs, so index and owner must already be assigned.
        /// </summary>
        private sealed class ControlAddClosure2
        {
            public int index;
            public SpreadView owner;

            public ControlAddClosure2()
            {
            }

            internal void AddControl()
            {
                owner.spreadControl.Controls.Add(owner.horizontalScrollBars[index]);
            }
        }
        #endregion

        #region private sealed class ControlAddClosure3

        /// <summary>
        /// Also adds horizontalScrollBars[index] to the owner's control collection, reading the
        /// array at call time.
        /// </summary>
        private sealed class ControlAddClosure3
        {
            public int index;
            public SpreadView owner;

            public ControlAddClosure3()
            {
            }

            internal void AddControl()
            {
                owner.spreadControl.Controls.Add(owner.horizontalScrollBars[index]);
            }
        }
        #endregion

        #region private sealed class OtherControlAddClosure1

        /// <summary>
        /// The vertical counterpart: it adds VerticalScrollBars[index] to the owner's control, and
        /// both fields must be set before AddControl.
        /// </summary>
        private sealed class OtherControlAddClosure1
        {
            public int index;
            public SpreadView owner;

            public OtherControlAddClosure1()
            {
            }

            internal void AddControl()
            {
                owner.spreadControl.Controls.Add(owner.VerticalScrollBars[index]);
            }
        }
        #endregion

        #region private sealed class HorizontalScrollBarContext

        /// <summary>
        /// Despite its name, AddControl adds the vertical scroll bar VerticalScrollBars[index],
        /// read at call time.
        /// </summary>
        private sealed class HorizontalScrollBarContext
        {
            public int index;
            public SpreadView owner;

            public HorizontalScrollBarContext()
            {
            }

            internal void AddControl()
            {
                owner.spreadControl.Controls.Add(owner.VerticalScrollBars[index]);
            }
        }
        #endregion

        #region private sealed class OtherControlAddClosure3

        /// <summary>
        /// Adds VerticalScrollBars[index] to spreadControl when AddControl runs, using the owner
        /// and index assigned beforehand.
        /// </summary>
        private sealed class OtherControlAddClosure3
        {
            public int index;
            public SpreadView owner;

            public OtherControlAddClosure3()
            {
            }

            internal void AddControl()
            {
                owner.spreadControl.Controls.Add(owner.VerticalScrollBars[index]);
            }
        }
        #endregion

        #region private sealed class DetailsPopupBuilder

        /// <summary>
        /// Builds the popup that lists a rich value's fields in a scrollable panel. It uses the
        /// owner, sheet and richValue fields, which must be set before CreateDetailsPopup runs.
        /// </summary>
        private sealed class DetailsPopupBuilder
        {
            public SpreadView owner;
            public SheetView sheet;
            public GrapeCity.CalcEngine.IRichValue richValue;

            public DetailsPopupBuilder()
            {
            }

            /// <summary>
            /// state is not used. The list is requested 274 pixels minus a scroll bar wide, and the
            /// panel is capped at 414 pixels high. Example with a 17-pixel scroll bar and a list
            /// 500 high that keeps its requested width: the list narrows from 257 to 240, and the
            /// panel becomes 414 high and max(276, 259) = 276 wide. The list is then widened to 257
            /// to fill the panel.
            /// </summary>
            internal Control CreateDetailsPopup(object state)
            {
                PopupFocusHandler handler = new PopupFocusHandler();

                ScrollHostPanel panel = new ScrollHostPanel();
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.MaximumSize = new Size(DefaultRegionSize, 414);

                int r1;
                int r2;
                int r3;
                int r4;
                int r5;
                int r6;
                // m_azw fills the six values passed to the FieldPickerListBox constructor, here
                // with true as its second argument.
                owner.m_azw(sheet, true, out r1, out r2, out r3, out r4, out r5, out r6);
                handler.content = new FieldPickerListBox(owner.spreadControl, r1, r2, r3, r4, r5, r6, richValue, true, 274 - SystemInformation.VerticalScrollBarWidth);

                // A list taller than the cap makes the panel scroll, so room for the scroll bar is
                // taken from the list width.
                if (handler.content.Height > 414)
                    handler.content.Width -= SystemInformation.VerticalScrollBarWidth;

                panel.Controls.Add(handler.content);
                // The +2 is the border allowance, also used in the width calculations below.
                int t = handler.content.Height + 2;
                panel.Height = Math.Min(414, t);
                // On overflow the panel width includes a scroll bar, and the list is sized to the
                // space left inside the border. In both branches the panel is at least 276 wide.
                if (t > 414)
                {
                    panel.Width = Math.Max(276, handler.content.Width + 2 + SystemInformation.VerticalScrollBarWidth);
                    handler.content.Width = panel.Width - SystemInformation.VerticalScrollBarWidth - 2;
                }
                else
                {
                    panel.Width = Math.Max(276, handler.content.Width + 2);
                    handler.content.Width = panel.Width - 2;
                }
                panel.AutoScroll = true;
                // Focus landing on the panel is passed to the list through the handler, which
                // holds the list reference.
                panel.GotFocus += handler.OnGotFocus;

                return panel;
            }
        }
        #endregion

        #region private sealed class PopupFocusHandler

        /// <summary>
        /// Forwards focus to its content list. content must be set before the panel's GotFocus
        /// fires.
        /// </summary>
        private sealed class PopupFocusHandler
        {
            public FieldPickerListBox content;

            public PopupFocusHandler()
            {
            }

            internal void OnGotFocus(object sender, EventArgs e)
            {
                content.Focus();
            }
        }
        #endregion

        #region private sealed class RichValueInsertContext

        /// <summary>
        /// Builds the panel that shows a rich value's fields under a bold title. It is sized from a
        /// base width of 192 and a row allowance of 30, both scaled by owner.spreadControl.p_am,
        /// and takes margin and sheet from fields set beforehand.
        /// </summary>
        private sealed class RichValueInsertContext
        {
            public SpreadView owner;
            public int margin;
            public SheetView sheet;

            public RichValueInsertContext()
            {
            }

            /// <summary>
            /// value must be an IRichValue, since it is cast directly. The title is the resource
            /// caption when the active edit state has no table, otherwise the name of that table's
            /// field at the active field index. Example with p_am 1 and margin 4: the panel is 192
            /// wide, and the scroll area and list are 188.
            /// </summary>
            internal Control CreateRichValuePanel(object value)
            {
                PanelFocusHandler handler = new PanelFocusHandler();

                int width = (int)(192 * owner.spreadControl.p_am);
                int width1 = width - margin;
                GrapeCity.Spreadsheet.Table table = owner.ActiveEditStateValue.table;
                FlowLayoutPanel panel = new FlowLayoutPanel();
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.Width = width;
                panel.BackColor = SystemColors.Window;
                Label titleLabel = new Label();
                titleLabel.RightToLeft = RightToLeft.No;
                titleLabel.BackColor = SystemColors.Window;
                titleLabel.Padding = new Padding(9, 0, 0, 0);
                titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
                titleLabel.TextAlign = ContentAlignment.MiddleLeft;
                titleLabel.Text = table == null ? SpreadResources.p_ab.GetString("RichValue.InsertCaption") : table[owner.ActiveEditStateValue.fieldIndex].Name;
                titleLabel.Anchor = AnchorStyles.Top;
                titleLabel.Dock = DockStyle.Top;
                // The title grows by margin above and below.
                titleLabel.Height = titleLabel.Height + 2 * margin;
                // r6 caps both the scroll area and the whole panel height: the title plus one
                // 30-unit row, scaled.
                int r6 = titleLabel.Height + 1 * (int)(30 * owner.spreadControl.p_am);
                ScrollHostPanel scrollPanel = new ScrollHostPanel();
                scrollPanel.BorderStyle = BorderStyle.None;

                scrollPanel.Width = width1;
                scrollPanel.Padding = new Padding(0);
                scrollPanel.Margin = new Padding(0);
                scrollPanel.MaximumSize = new Size(width - margin, r6);
                scrollPanel.AutoScroll = true;
                int r1;
                int r2;
                int r3;
                int r4;
                int r5;
                int r7;
                // Unlike the details popup, m_azw is called with false here.
                owner.m_azw(sheet, false, out r1, out r2, out r3, out r4, out r5, out r7);
                GrapeCity.CalcEngine.IRichValue richValue = (GrapeCity.CalcEngine.IRichValue)value;
                handler.content = new FieldPickerListBox(owner.spreadControl, r1, r2, r3, r4, r5, r7, richValue, false, 0);

                handler.content.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                handler.content.Width = width1;
                handler.content.Margin = new Padding(0);
                scrollPanel.Controls.Add(handler.content);
                // More than one item is taken to mean the scroll area needs a scroll bar, so the
                // title is narrowed by one scroll bar width.
                bool hasScrollBar = handler.content.Items.Count > 1;
                titleLabel.Width = hasScrollBar ? width1 - SystemInformation.VerticalScrollBarWidth : width1;
                // In right-to-left layout with a scroll bar, the title starts one scroll bar width
                // from the left edge and margin from the top.
                if (owner.IsRightToLeft() & hasScrollBar)
                {
                    titleLabel.Location = new Point(SystemInformation.VerticalScrollBarWidth, margin);
                }
                // The panel is as tall as title plus list but never above r6. The scroll area is
                // given the list's full height, which its MaximumSize limits to r6.
                int contentHeight = handler.content.Height + titleLabel.Height;
                int panelHeight = Math.Min(r6, contentHeight);
                scrollPanel.Height = handler.content.Height;
                panel.Height = panelHeight;

                panel.Controls.Add(titleLabel);
                panel.Controls.Add(scrollPanel);
                panel.GotFocus += handler.OnGotFocus;

                return panel;
            }
        }
        #endregion

        #region private sealed class PanelFocusHandler

        /// <summary>
        /// Forwards panel focus to the field list. content must be assigned before GotFocus is
        /// raised.
        /// </summary>
        private sealed class PanelFocusHandler
        {
            public FieldPickerListBox content;

            public PanelFocusHandler()
            {
            }

            internal void OnGotFocus(object sender, EventArgs e)
            {
                content.Focus();
            }
        }
        #endregion

        /// <summary>
        /// Names the part of a chart indicator under the pointer. ChartRangeEnumerator uses it to
        /// choose which ranges to yield, and None yields nothing.
        /// </summary>
        internal enum ChartDataIndicatorHoveringType
        {
            None,
            Legend,
            Title,
            Data
        }

        /// <summary>
        /// Enumerates the ranges of owner.chartIndicator that lie on the owner's current sheet
        /// view, for the part named by requestedHoveringType: Category for Title, SeriesName for
        /// Legend, and Data for Data. state drives the walk: 0 before the first MoveNext, -1 once
        /// finished, 1 to 3 after yielding a single range, 4 while walking an array, and -2 for an
        /// object GetEnumerator may still hand out.
        /// </summary>
        private sealed class ChartRangeEnumerator : IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange>, IEnumerable, IEnumerator<FarPoint.Win.Spread.Chart.SheetCellRange>, IDisposable, IEnumerator
        {
            private int state;
            private FarPoint.Win.Spread.Chart.SheetCellRange current;
            private int threadId;
            public SpreadView owner;
            private ChartDataIndicatorHoveringType hoveringType;
            public ChartDataIndicatorHoveringType requestedHoveringType;
            private SheetView sheetView;
            private FarPoint.Win.Spread.Chart.SheetCellRange[] cellRanges;
            private int rangeIndex;

            [DebuggerHidden]
            public ChartRangeEnumerator(int initialState)
            {
                // threadId records the creating thread, so GetEnumerator reuses this object only
                // from that thread.
                state = initialState;
                threadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // Dropping the references and setting state -2 stops enumeration, since MoveNext
                // returns false for -2. A later GetEnumerator call on the creating thread can hand
                // this object out again, restarting at state 0.
                sheetView = null;
                cellRanges = null;
                state = -2;
            }

            bool IEnumerator.MoveNext()
            {
                SpreadView spreadView = owner;
                switch (state)
                {
                    case 0:
                        state = -1;
                        // With no indicator host there is nothing to enumerate.
                        if (spreadView.indicatorHost == null)
                            return false;
                        sheetView = spreadView.GetSheetView();
                        switch (hoveringType)
                        {
                            case ChartDataIndicatorHoveringType.Title:
                                // Only a range on the same sheet view object is yielded. The
                                // object cast makes this a reference comparison rather than any
                                // overloaded ==.
                                if (spreadView.chartIndicator.Category != null && (object)spreadView.chartIndicator.Category.SheetView == sheetView)
                                {
                                    current = spreadView.chartIndicator.Category;
                                    state = 2;
                                    return true;
                                }
                                break;

                            case ChartDataIndicatorHoveringType.Data:
                                // A ChartIndicator exposes Data as one range; other indicators
                                // expose an array, which MoveToNextCellRange walks.
                                if (spreadView.chartIndicator is FarPoint.Win.Spread.Chart.ChartIndicator)
                                {
                                    FarPoint.Win.Spread.Chart.SheetCellRange sheetCellRange = ((FarPoint.Win.Spread.Chart.ChartIndicator)spreadView.chartIndicator).Data;
                                    if (sheetCellRange != null && (object)sheetCellRange.SheetView == sheetView)
                                    {
                                        current = sheetCellRange;
                                        state = 3;
                                        return true;
                                    }
                                    // A ChartIndicator whose range is null or on another sheet
                                    // yields nothing, and the array path is not tried.
                                    break;
                                }
                                if (spreadView.chartIndicator.Data == null)
                                    break;
                                cellRanges = spreadView.chartIndicator.Data;
                                rangeIndex = 0;
                                return MoveToNextCellRange();

                            case ChartDataIndicatorHoveringType.Legend:
                                if (spreadView.chartIndicator.SeriesName != null && (object)spreadView.chartIndicator.SeriesName.SheetView == sheetView)
                                {
                                    current = spreadView.chartIndicator.SeriesName;
                                    state = 1;
                                    return true;
                                }
                                break;
                        }
                        break;

                    // After a single range there is nothing more, so state becomes -1 and the
                    // shared exit clears sheetView.
                    case 1:
                    case 2:
                    case 3:
                        state = -1;
                        break;

                    // Resumes the array walk one past the range just yielded.
                    case 4:
                        state = -1;
                        rangeIndex++;
                        return MoveToNextCellRange();

                    default:
                        return false;
                }
                sheetView = null;
                return false;
            }

            /// <summary>
            /// Advances rangeIndex to the next non-null range on sheetView and yields it with state
            /// 4, leaving rangeIndex on that range. When none remain, it drops the array and sheet
            /// references and ends. Example: ranges [A on this sheet, null, B on another sheet, C
            /// on this sheet] yield A and then C.
            /// </summary>
            private bool MoveToNextCellRange()
            {
                for (; rangeIndex < cellRanges.Length; rangeIndex++)
                {
                    FarPoint.Win.Spread.Chart.SheetCellRange sheetCellRange = cellRanges[rangeIndex];
                    if (sheetCellRange != null && (object)sheetCellRange.SheetView == sheetView)
                    {
                        current = sheetCellRange;
                        state = 4;
                        return true;
                    }
                }
                cellRanges = null;
                sheetView = null;
                return false;
            }

            FarPoint.Win.Spread.Chart.SheetCellRange IEnumerator<FarPoint.Win.Spread.Chart.SheetCellRange>.Current
            {
                [DebuggerHidden]
                get
                {
                    return current;
                }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                // Reset is unsupported, so a fresh enumerator must come from GetEnumerator
                // instead.
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// Reuses this object when it is at state -2 and the call comes from the creating
            /// thread; otherwise it makes a new enumerator sharing owner. In both cases the
            /// hovering type is copied from requestedHoveringType now, so later changes to that
            /// field do not affect an enumeration already handed out.
            /// </summary>
            [DebuggerHidden]
            IEnumerator<FarPoint.Win.Spread.Chart.SheetCellRange> IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange>.GetEnumerator()
            {
                ChartRangeEnumerator enumerator;
                if (state == -2 && threadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new ChartRangeEnumerator(0);
                    enumerator.owner = owner;
                }
                enumerator.hoveringType = requestedHoveringType;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange>)this).GetEnumerator();
            }
        }

        /// <summary>
        /// Bundles the sheet, layout manager, range, start and end rows and columns, graphics,
        /// leading and trailing sizes, and per-row and per-column size arrays with their mode flags
        /// into one value. LayoutKind.Auto lets the runtime order the fields, so the struct has no
        /// fixed memory layout for interop.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct LayoutState
        {
            public SheetView sheet;

            public bool hasSheet;

            public GrapeCity.Spreadsheet.LayoutManager layoutManager;

            public FarPoint.Win.Spread.Model.CellRange range;

            public SpreadView owner;

            public int startRow;

            public int startColumn;

            public Graphics graphics;

            public int leadingSize;

            public int trailingSize;

            public int endRow;

            public int endColumn;

            public bool isRowMode;

            public int[] rowSizes;

            public bool isColumnMode;

            public int[] columnSizes;
        }

        /// <summary>
        /// A single-field wrapper. As a struct it is copied on assignment, so a change shows only
        /// in the variable that was written.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct BoundsHolder
        {
            public Rectangle Bounds3;
        }

        /// <summary>
        /// Wraps one position value and is copied on assignment like the other holder structs.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct PositionHolder
        {
            public int Position;
        }

        /// <summary>
        /// Wraps one size value. It has automatic layout and value semantics.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct OffsetMetrics
        {
            public int Size;
        }

        /// <summary>
        /// Wraps one cell range. Copying the struct copies the reference to the range, not the
        /// range itself.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct RangeHolder
        {
            public FarPoint.Win.Spread.Model.CellRange Range;
        }

        /// <summary>
        /// Describes a request between a source and a destination worksheet: row and column bounds,
        /// an offset and a count, plus the SpreadView it concerns.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct LayoutRequest
        {
            public GrapeCity.Spreadsheet.Worksheet fromSheet;

            public GrapeCity.Spreadsheet.Worksheet toSheet;

            public int startRow;

            public int endRow;

            public int startColumn;

            public int endColumn;

            public int offset;

            public int count;

            public SpreadView view;
        }

        /// <summary>
        /// Hidden from editor completion by EditorBrowsable(Never) while remaining public, so code
        /// can still use it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public enum SetInputMapOption
        {
            /// <summary>
            /// 使用Spread標準方案
            /// </summary>
            Default,
            /// <summary>
            /// 與 Excel 更相容的方案
            /// </summary>
            ExcelCompatibility
        }
    }
}
