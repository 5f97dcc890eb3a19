/*
 * Nested helper types for SpreadView: keyboard actions that move focus among child controls or
 * resize and delete them, a layout engine that maps pixel positions to row or column indices, a
 * PDF grid-line painter, a conditional-format rule cache, a bitmap recolorer, a reflection-based
 * ink loader, and a windowed boundary cache for rows. The GridLinePainter works in three steps:
 * segments are added to four lists, ClipSegments splits them around a region, and DrawGridLines
 * strokes them. LayoutEngine must be attached to a sheet before its hit tests return anything but
 * -1 or empty bounds. DimensionBase keeps a sorted list of item start positions and extends it
 * lazily in both directions as queries reach past it, then binary-searches that list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Reflection;
using System.Runtime.Serialization;
using FarPoint.PDF;
using FarPoint.Win;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Chart;
using FarPoint.Excel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        private partial class ActivateNextChildAction: Action
        {
            /// <summary>
            /// The sender must be a SpreadView. Otherwise the `as` cast yields null and
            /// GetSheetView throws.
            /// </summary>
            public override void PerformAction(object? sender) 
            {   
                SpreadView spreadView = sender as SpreadView;
                SheetView sheetView = spreadView.GetSheetView();
                // Focus moves when the action is not Enabled, when the workbook's LegacyBehaviors
                // include Protect, or when the sheet is unlocked for selecting locked cells. In
                // every other case nothing happens.
                if (!Enabled || (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || SpreadView.IsSheetUnlockedFor(sheetView.Worksheet, WorksheetLocks.SelectLockedCells))
                    spreadView.FocusNextChildControl();
            } 
        }
        /// <summary>
        /// Same gate as ActivateNextChildAction, but it moves focus to the previous child control.
        /// </summary>
        private class ActivatePreviousChildAction: Action
        { 
            public ActivatePreviousChildAction() : base(false) {} 
            public override void PerformAction(object? sender) 
            {   
                SpreadView spreadView = sender as SpreadView;
                SheetView sheetView = spreadView.GetSheetView();
                if (!Enabled || (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || SpreadView.IsSheetUnlockedFor(sheetView.Worksheet, WorksheetLocks.SelectLockedCells))
                    spreadView.FocusPreviousChildControl();
            } 
        }
        /// <summary>
        /// Same gate as the focus actions, but it removes the active child control instead of
        /// moving focus.
        /// </summary>
        private class DeactivateChildAction: Action
        { 
            public DeactivateChildAction() : base(false) {} 
            public override void PerformAction(object? sender) 
            {   
                SpreadView spreadView = sender as SpreadView;
                SheetView sheetView = spreadView.GetSheetView();
                if (!Enabled || (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || SpreadView.IsSheetUnlockedFor(sheetView.Worksheet, WorksheetLocks.SelectLockedCells))
                    spreadView.RemoveActiveChildControl();
            } 
        }
        /// <summary>
        /// Forwards to IncreaseChildControlWidth. The direct cast throws InvalidCastException if
        /// the sender is not a SpreadView, and the same holds for the four actions below.
        /// </summary>
        private class PaintRefreshAction: ActionBase
        {
            public override void PerformAction(object sender) 
            {   ((SpreadView)(sender)).IncreaseChildControlWidth();} 
        }
        /// <summary>
        /// Forwards to DecreaseChildControlWidth.
        /// </summary>
        private class LayoutRefreshAction: ActionBase
        {
            public override void PerformAction(object sender) 
            {   ((SpreadView)(sender)).DecreaseChildControlWidth();} 
        }
        /// <summary>
        /// Forwards to IncreaseChildControlHeight.
        /// </summary>
        private class ScrollRefreshAction: ActionBase
        {
            public override void PerformAction(object sender) 
            {   ((SpreadView)(sender)).IncreaseChildControlHeight();} 
        }
        /// <summary>
        /// Forwards to DecreaseChildControlHeight.
        /// </summary>
        private class SelectionRefreshAction: ActionBase
        {
            public override void PerformAction(object sender) 
            {   ((SpreadView)(sender)).DecreaseChildControlHeight();} 
        }
        /// <summary>
        /// Forwards to DeleteChildControl.
        /// </summary>
        private class HeaderRefreshAction: ActionBase
        {
            public override void PerformAction(object sender) 
            {   ((SpreadView)(sender)).DeleteChildControl();} 
        }
        /// <summary>
        /// Forwards to SelectColumnLeft on the sending SpreadView.
        /// </summary>
        private class MoveToPreviousCellThenControlAction: Action
        { 
            public MoveToPreviousCellThenControlAction() : base(false) {} 
            public override void PerformAction(object? sender) 
            {   
                ((SpreadView)sender).SelectColumnLeft();
            } 
        }
        /// <summary>
        /// Forwards to SelectColumnRight on the sending SpreadView.
        /// </summary>
        private class MoveToNextCellThenControlAction: Action
        { 
            public MoveToNextCellThenControlAction() : base(false) {} 
            public override void PerformAction(object? sender) 
            {   
                ((SpreadView)sender).SelectColumnRight();
            } 
        }
        /// <summary>
        /// Wraps a location to be used as a key in a hashtable.
        /// </summary>
        private class CellLocationKey
        {
            public string Text;
            public System.Drawing.Point Location;
            /// <summary>
            /// Both fields are public and mutable, so a key must not be changed while it sits in a
            /// hashtable, or its hash no longer matches its bucket.
            /// </summary>
            public CellLocationKey(System.Drawing.Point location, string text)
            {
                Location = location;
                Text = text;
            }
            /// <summary>
            /// Two keys are equal only when both the point and the text match. The text is compared
            /// with string ==, which is ordinal and treats two nulls as equal.
            /// </summary>
            public override bool Equals(object? obj)
            {
                return obj is CellLocationKey &&
                    ((CellLocationKey)obj).Location == Location &&
                    ((CellLocationKey)obj).Text == Text;
            }
            public override int GetHashCode()
            {
                // XORs the point hash with the text hash, using 0 for null text so that keys
                // without text still hash.
                return Location.GetHashCode() ^ (Text == null ? 0 : Text.GetHashCode());
            }
        }

        /// <summary>
        /// Wrapper class for the DPI-Aware virtual layout related functions.
        /// </summary>
        private class LayoutEngine
        {
            /// <summary>
            /// When true, the axis is built with its end included. The value is passed straight to
            /// LinearRangeAxis.
            /// </summary>
            private bool includeEnd;
            /// <summary>
            /// AxisOrientation.Off selects the row path in every method below. Any other value
            /// selects the column path.
            /// </summary>
            private AxisOrientation orientation;
            /// <summary>
            /// Null until Attach succeeds. Every query checks it first and returns -1 or
            /// Rectangle.Empty while it is null.
            /// </summary>
            protected internal global::LinearRangeAxisCache RangeHandle;
            protected SheetView Sheet;
            // Constructor
            public LayoutEngine(AxisOrientation orientation, bool includeEnd = false)
            {
                this.orientation = orientation;
                this.includeEnd = includeEnd;
            }
            /// <summary>
            /// Builds a LinearRangeAxis for the sheet, registers it with the sheet's
            /// CachedLinearRangeAxisManager, and applies zoom. A null sheet leaves the engine
            /// unattached.
            /// </summary>
            public virtual void Attach(SheetView sheet)
            {
                if (sheet != null)
                {
                    // The axis is created with sheet.ScaleDimensionX for both orientations.
                    global::LinearRangeAxisCache axis =
                        new LinearRangeAxis(sheet, sheet.ScaleDimensionX, includeEnd);
                    sheet.CachedLinearRangeAxisManager.AddChild(axis);
                    RangeHandle = axis;
                    Sheet = sheet;
                    ((LinearRangeAxis)axis).ApplyZoomToAxes();
                }
            }
            /// <summary>
            /// Unregisters the axis from the sheet's manager. RangeHandle and Sheet keep their
            /// values afterwards.
            /// </summary>
            public void Detach()
            {
                if (Sheet != null && RangeHandle != null)
                {
                    Sheet.CachedLinearRangeAxisManager.RemoveChild(RangeHandle);
                }
            }
            /// <summary>
            /// Hit test that snaps to the start of the item under the position and discards the
            /// offset.
            /// </summary>
            public int FindIndex(int position)
            {
                int offset;
                return FindIndexWithSize(position, out offset);
            }
            /// <summary>
            /// Hit test in which the caller chooses whether a position between boundaries snaps to
            /// the item start or is resolved by the axis another way.
            /// </summary>
            public int FindIndexAligned(int position, bool snapToStart)
            {
                int offset;
                return HitTestIndex(position, out offset, snapToStart);
            }
            public int FindIndexWithSize(int position, out int offset)
            {
                return HitTestIndex(position, out offset, true);
            }
            /// <summary>
            /// Returns the row or column index at a pixel position and sets offset from the axis
            /// extent lookup. Returns -1 with offset 0 when unattached. Results past the last item
            /// are clamped to the last item.
            /// </summary>
            public int HitTestIndex(int position, out int offset, bool snapToStart)
            {
                // Negative positions are treated as 0, so anything above or left of the content
                // hits the first item.
                if (position < 0)
                    position = 0;

                offset = 0;
                if (RangeHandle == null)
                    return -1;
                int index;
                if (orientation == AxisOrientation.Off)
                {
                    RangeHandle.FindRowExtent(position, snapToStart, out index, out offset);
                    // Example: with RowCount 10, an extent lookup that yields index 12 becomes
                    // index 9 with offset equal to row 9's height. With RowCount 0 the index
                    // becomes -1, and GetItemBounds(-1) gives a zero height.
                    if (index >= Sheet.RowCount)
                    {
                        index = Sheet.RowCount - 1;
                        offset = GetItemBounds(index).Height;
                    }
                    return index;
                }
                else
                {
                    RangeHandle.FindColumnExtent(position, snapToStart, out index, out offset);
                    if (index >= Sheet.ColumnCount)
                    {
                        index = Sheet.ColumnCount - 1;
                        offset = GetItemBounds(index).Width;
                    }
                    return index;
                }
            }
            /// <summary>
            /// Returns an item's start and size along the engine's axis only. The other dimension
            /// stays 0. Indices below 0 or above the count, and sheets with no items, give a zero
            /// rectangle.
            /// </summary>
            public Rectangle GetItemBounds(int index)
            {
                if (RangeHandle == null)
                    return Rectangle.Empty;
                int topPaneSize = 0;
                int viewSize = 0;
                if (orientation == AxisOrientation.Off)
                {
                    if (index >= 0 && Sheet.RowCount > 0)
                    {
                        if (index < Sheet.RowCount)
                        {
                            // Row bounds come back as the start position and the size, which
                            // become the rectangle's Y and Height.
                            RangeHandle.GetRowBounds(index, out topPaneSize, out viewSize);
                        }
                        else if (index == Sheet.RowCount)
                        {
                            // An index equal to the row count maps to a zero-height rectangle at
                            // the bottom of the content, one past the last row.
                            topPaneSize = (GetContentBounds()).Bottom;
                            viewSize = 0;
                        }
                    }
                    return new Rectangle(0, topPaneSize, 0, viewSize);
                }
                else
                {
                    if (index >= 0 && Sheet.ColumnCount > 0)
                    {
                        if (index < Sheet.ColumnCount)
                        {
                            RangeHandle.GetColumnBounds(index, out topPaneSize, out viewSize);
                        }
                        // This condition is added to make sure that
                        // header resize bar is showing up when a column is removed. 
                        else if (Sheet.ColumnCount == index)
                        {
                            topPaneSize = (GetContentBounds()).Right;
                            viewSize = 0;
                        }
                    }
                    return new Rectangle(topPaneSize, 0, viewSize, 0);
                }
            }
            /// <summary>
            /// Measures total content extent as the end of the last item, meaning its start plus
            /// its size. With no items the extent is 0.
            /// </summary>
            public Rectangle GetContentBounds()
            {
                if (RangeHandle == null)
                    return Rectangle.Empty;
                int topPaneSize = 0;
                int viewSize = 0;
                if (orientation == AxisOrientation.Off)
                {
                    if (Sheet.RowCount > 0)
                        RangeHandle.GetRowBounds(Sheet.RowCount - 1, out topPaneSize, out viewSize);
                    return new Rectangle(
                        Point.Empty,
                        new Size(0, topPaneSize + viewSize));
                }
                else
                {
                    if (Sheet.ColumnCount > 0)
                        RangeHandle.GetColumnBounds(Sheet.ColumnCount - 1, out topPaneSize, out viewSize);
                    return new Rectangle(
                        Point.Empty,
                        new System.Drawing.Size(topPaneSize + viewSize, 0));
                }
            }
        }
        /// <summary>
        /// Gathers grid-line segments for PDF output into four lists: main (horizontal leading),
        /// bottom, left and right. Callers add segments, optionally call ClipSegments, then
        /// DrawGridLines.
        /// </summary>
        internal class GridLinePainter
        {
            public ArrayList MainSegments = new ArrayList();
            public ArrayList BottomSegments = new ArrayList();
            public ArrayList LeftSegments = new ArrayList();
            public ArrayList RightSegments = new ArrayList();
            /// <summary>
            /// Main and bottom segments are stroked with their Thickness. Left and right segments
            /// use their Width.
            /// </summary>
            public void AddMainSegment(PointF start, PointF end, float width, float thickness)
            {
                MainSegments.Add(new LineSegment(start, end, width, thickness));
            }
            public void AddBottomSegment(PointF start, PointF end, float width, float thickness)
            {
                BottomSegments.Add(new LineSegment(start, end, width, thickness));
            }
            public void AddLeftSegment(PointF start, PointF end, float width, float thickness)
            {
                LeftSegments.Add(new LineSegment(start, end, width, thickness));
            }
            public void AddRightSegment(PointF start, PointF end, float width, float thickness)
            {
                RightSegments.Add(new LineSegment(start, end, width, thickness));
            }
            /// <summary>
            /// Cuts every segment that crosses the region into the parts before and after it. The
            /// new pieces are appended after each list is scanned, so they are not clipped again in
            /// the same call.
            /// </summary>
            public void ClipSegments(RectangleF stRegion)
            {
                LeftSegments.AddRange(ClipVerticalRun(LeftSegments, stRegion));
                RightSegments.AddRange(ClipVerticalRun(RightSegments, stRegion));

                MainSegments.AddRange(ClipHorizontalRun(MainSegments, stRegion));
                BottomSegments.AddRange(ClipHorizontalRun(BottomSegments, stRegion));
            }
            /// <summary>
            /// For horizontal segments whose Y lies strictly inside the region's vertical span and
            /// whose X range overlaps it: the original is shortened to end one unit before the
            /// region, and a copy starting at the region's right edge is returned for appending.
            /// </summary>
            private ArrayList ClipHorizontalRun(ArrayList stLines, RectangleF stRegion)
            {
                ArrayList addList = new ArrayList();
                foreach (LineSegment stLine in stLines)
                {
                    if (stLine.Start.Y > stRegion.Y && stLine.Start.Y < (stRegion.Y + stRegion.Height) &&
                        stLine.Start.X < (stRegion.X + stRegion.Width) && stLine.End.X > stRegion.X)
                    {
                        // Example: a segment from x 0 to 100 at y 50 and a region at (40, 30, 20,
                        // 40). The original becomes 0 to 39, and a new segment from 60 to 100 is
                        // returned.
                        PointF before = new PointF(stRegion.X - 1, stLine.Start.Y);
                        PointF after = new PointF(stRegion.X + stRegion.Width,
                            stLine.Start.Y);

                        LineSegment newLine = new LineSegment(after, stLine.End, stLine.Width, stLine.Thickness);
                        stLine.End = before;

                        // If nothing is left before the region, the original takes over the after
                        // piece in place. Otherwise the after piece is returned only when it still
                        // has positive length.
                        if (stLine.Start.X >= stLine.End.X)
                        {
                            stLine.Start = newLine.Start;
                            stLine.End = newLine.End;
                        }
                        else if (newLine.Start.X < newLine.End.X)
                            addList.Add(newLine);
                    }
                }
                // return any newly created lines from the split operation
                return addList;
            }
            /// <summary>
            /// Vertical counterpart of ClipHorizontalRun. It tests Start.X against the region's
            /// horizontal span and splits along Y, using the region's top minus one and its bottom.
            /// </summary>
            private ArrayList ClipVerticalRun(ArrayList stLines, RectangleF stRegion)
            {
                ArrayList addList = new ArrayList();
                foreach (LineSegment stLine in stLines)
                {
                    if (stLine.Start.X > stRegion.X && stLine.Start.X < (stRegion.X + stRegion.Width) &&
                        stLine.Start.Y < (stRegion.Y + stRegion.Height) && stLine.End.Y > stRegion.Y)
                    {
                        PointF before = new PointF(stLine.Start.X, stRegion.Y - 1);
                        PointF after = new PointF(stLine.Start.X, stRegion.Y + stRegion.Height);

                        LineSegment newLine = new LineSegment(after, stLine.End, stLine.Width, stLine.Thickness);
                        stLine.End = before;

                        if (stLine.Start.Y >= stLine.End.Y)
                        {
                            stLine.Start = newLine.Start;
                            stLine.End = newLine.End;
                        }
                        else if (newLine.Start.Y < newLine.End.Y)
                            addList.Add(newLine);
                    }
                }
                return addList;
            }
            /// <summary>
            /// Strokes the collected segments with pens whose width is the smaller of the segment
            /// size and the grid line's inset. A result of 0 or less skips the segment. An empty
            /// color falls back to defaultColor, and each pen is disposed after its segment is
            /// drawn.
            /// </summary>
            public void DrawGridLines(PdfGraphics graphics, GridLine horizontalLine, GridLine verticalLine, Color defaultColor)
            {
                // Left and main (leading) segments are drawn only for non-Flat vertical or
                // horizontal lines. Right and bottom segments are drawn for every type, using the
                // trailing color.
                if (verticalLine.Type != GridLineType.Flat)
                {
                    foreach (LineSegment segment in LeftSegments)
                    {
                        // Example: a segment Width of 2 and a left inset of 1 give a 1-unit pen.
                        float w = Math.Min(segment.Width, (float)verticalLine.GetLeftInset());
                        if (w > 0)
                        {
                            Pen pen;
                            Color color = GetLeadingColor(verticalLine);
                            if (color.IsEmpty)
                                pen = new Pen(defaultColor, w);
                            else
                                pen = new Pen(color, w);
                            DrawVerticalLine(graphics, pen, segment.Start.X,
                                segment.Start.Y, w, segment.End.Y - segment.Start.Y);
                            pen.Dispose();
                        }
                    }
                }

                if (horizontalLine.Type != GridLineType.Flat)
                {
                    foreach (LineSegment segment in MainSegments)
                    {
                        float w = Math.Min(segment.Thickness, (float)horizontalLine.GetTopInset());
                        if (w > 0)
                        {
                            Pen pen;
                            Color color = GetLeadingColor(horizontalLine);
                            if (color.IsEmpty)
                                pen = new Pen(defaultColor, w);
                            else
                                pen = new Pen(color, w);
                            DrawHorizontalLine(graphics, pen, segment.Start.X,
                                segment.Start.Y, segment.End.X - segment.Start.X, w);
                            pen.Dispose();
                        }
                    }
                }

                foreach (LineSegment segment in RightSegments)
                {
                    float w = Math.Min(segment.Width, (float)verticalLine.GetRightInset());
                    if (w > 0)
                    {
                        Pen pen;
                        Color color = GetTrailingColor(verticalLine);
                        if (color.IsEmpty)
                            pen = new Pen(defaultColor, w);
                        else
                            pen = new Pen(color, w);
                        // Right segments are shifted left by the pen width so that the stroke lies
                        // inside the segment's X.
                        DrawVerticalLine(graphics, pen, segment.Start.X - w,
                            segment.Start.Y, w, segment.End.Y - segment.Start.Y);
                        pen.Dispose();
                    }
                }
                foreach (LineSegment segment in BottomSegments)
                {
                    float w = Math.Min(segment.Thickness, (float)horizontalLine.GetBottomInset());
                    if (w > 0)
                    {
                        Pen pen;
                        Color color = GetTrailingColor(horizontalLine);
                        if (color.IsEmpty)
                            pen = new Pen(defaultColor, w);
                        else
                            pen = new Pen(color, w);
                        // Bottom segments are shifted up by the pen width so that the stroke lies
                        // above the segment's Y.
                        DrawHorizontalLine(graphics, pen, segment.Start.X,
                            segment.Start.Y - w, segment.End.X - segment.Start.X, w);
                        pen.Dispose();
                    }
                }
            }
            /// <summary>
            /// Raised lines use the highlight on the leading side, Lowered lines use the shadow,
            /// and Flat lines use the plain color. None and unknown types give Color.Empty, which
            /// means defaultColor is used.
            /// </summary>
            private Color GetLeadingColor(GridLine line)
            {
                if (line.Type == GridLineType.None)
                    return Color.Empty;
                else if (line.Type == GridLineType.Flat)
                    return line.Color;
                else if (line.Type == GridLineType.Raised)
                    return line.HighlightColor;
                else if (line.Type == GridLineType.Lowered)
                    return line.ShadowColor;
                return Color.Empty;
            }
            /// <summary>
            /// Mirror of GetLeadingColor: Raised gives the shadow and Lowered gives the highlight
            /// on the trailing side.
            /// </summary>
            private Color GetTrailingColor(GridLine line)
            {
                if (line.Type == GridLineType.None)
                    return Color.Empty;
                else if (line.Type == GridLineType.Flat)
                    return line.Color;
                else if (line.Type == GridLineType.Raised)
                    return line.ShadowColor;
                else if (line.Type == GridLineType.Lowered)
                    return line.HighlightColor;
                return Color.Empty;
            }
            /// <summary>
            /// A pen stroke is centered on its line, so the line is moved down by half the height,
            /// rounded up, to keep the stroke below y. For example, a height of 3 moves it by 2.
            /// </summary>
            private void DrawHorizontalLine(PdfGraphics graphics, Pen pen, float x, float y, float width, float height)
            {
                graphics.DrawLine(pen,
                    x,
                    y + (int)Math.Ceiling(height / 2),
                    x + width,
                    y + (int)Math.Ceiling(height / 2));
            }
            /// <summary>
            /// Same centering as DrawHorizontalLine, applied along X by half the width, rounded up.
            /// </summary>
            private void DrawVerticalLine(PdfGraphics graphics, Pen pen, float x, float y, float width, float height)
            {
                graphics.DrawLine(pen,
                    x + (int)Math.Ceiling(width / 2),
                    y,
                    x + (int)Math.Ceiling(width / 2),
                    y + height);
            }

            /// <summary>
            /// Mutable endpoints, so the clipping code can shorten or replace a segment in place.
            /// </summary>
            internal class LineSegment
            {
                public PointF Start;
                public PointF End;
                public float Thickness;
                public float Width;

                public LineSegment() { }
                public LineSegment(PointF start, PointF end, float width, float thickness)
                {
                    Start = start;
                    End = end;
                    Width = width;
                    Thickness = thickness;
                }
            }
        }
        /// <summary>
        /// Looks up conditional-formatting rules per cell. It first checks a block table keyed by
        /// row range and then column range, and falls back to a hashtable keyed by cell.
        /// </summary>
        private class ConditionalFormatCache
        {
            /// <summary>
            /// Outer table keyed by row range, inner tables keyed by column range. Each block is a
            /// jagged array indexed by the row offset, then the column offset, within those ranges.
            /// </summary>
            public SegmentedTable<SegmentedTable<List<IConditionalFormattingRule>[][]>> Blocks;
            public Hashtable FallbackRules;
            public ConditionalFormatCache()
            {
                Blocks = new SegmentedTable<SegmentedTable<List<IConditionalFormattingRule>[][]>>();
                FallbackRules = new Hashtable();
            }
            /// <summary>
            /// Writes only to FallbackRules, under Point(column, row). Hashtable.Add throws if the
            /// same cell is added twice.
            /// </summary>
            public void AddRules(int row, int column, List<IConditionalFormattingRule> rules)
            {
                FallbackRules.Add(new Point(column, row), rules);
            }
            /// <summary>
            /// Returns the block entry when one is present and non-null. Otherwise it returns the
            /// fallback entry, or null if neither has rules for the cell.
            /// </summary>
            public List<IConditionalFormattingRule> GetRules(int row, int column)
            {
                LinearRange rowRange;
                SegmentedTable<List<IConditionalFormattingRule>[][]> columnTable;
                List<IConditionalFormattingRule>? rules = null;
                if (Blocks.TryGetValue(row, out rowRange, out columnTable))
                {
                    LinearRange columnRange;
                    List<IConditionalFormattingRule>[][] block;
                    if (columnTable.TryGetValue(column, out columnRange, out block))
                    {
                        // Example: a row range starting at 10 and row 13 give rowOffset 3, so
                        // block[3] holds that row's rules.
                        int rowOffset = row - rowRange.Start;
                        int columnOffset = column - columnRange.Start;
                        List<IConditionalFormattingRule>[] rowRules = block[rowOffset];
                        if (rowRules != null)
                            rules = rowRules[columnOffset];
                    }
                }
                if (rules != null)
                    return rules;

                Point key = new Point(column, row);
                // The Hashtable indexer returns null for a missing key, so this does not throw for
                // unknown cells.
                return (List<IConditionalFormattingRule>)FallbackRules[key];
            }
        }
        /// <summary>
        /// Mutable bag of per-cell painting state with public fields. Most flags and counters
        /// default to false or 0. DisplayText and the nullable references default to null, while
        /// Note starts as an empty string.
        /// </summary>
        internal class CellPaintContext
        {
            public bool IsVisible = true;
            public bool IsEnabled = true;
            public bool IsHovered = false;
            public bool IsPressed = false;
            public bool IsFocused = false;
            public int TextIndent = 0;
            public int PaddingLeft = 0;
            public int PaddingTop;
            public bool IsWrapped = false;
            public bool ShowText = true;
            public int OffsetX = 0;
            public int OffsetY = 0;
            public int Alignment = 0;
            public int VerticalAlignment = 0;
            public int MaxWidth = 0;
            public int MaxHeight = 0;
            public int Indent = 0;
            public int Baseline = 0;
            public int Rotation = 0;
            public int Span = 0;
            public int RowSpan = 0;

            public int ColumnSpan = 0;
            public int TabIndex = 0;
            public int Level = 0;
            public int Depth = 0;
            public int Order = 0;
            public int Priority = 0;
            public int Stage = 0;
            public object? Context = null;
            public int Row;
            public int Column;
            public bool IsMerged = false;
            public bool IsLocked = false;
            public IBorder? Border = null;
            public bool IsSelectedCell = false;
            public int TextWidth;
            public int TextHeight;
            public string DisplayText = null;
            public Rectangle TextBounds = new Rectangle();
            public ExtraRendererSettings? ExtraSettings = null;
            public int LineCount;
            public int FirstLine;
            public int LastLine;
            public int ScrollOffset;
            public bool IsClipped = false;
            public Rectangle CellBounds;
            public Rectangle ContentBounds;
            public Rectangle ClipBounds;
            public FarPoint.Win.Spread.CellType.IRenderer? Renderer;
            public bool IsReadOnly;
            public FarPoint.Win.Spread.CellType.ICellType? CellType;
            public Color BackColor = Color.Empty;

            public Size CellSize = new Size(0, 0);
            public NoteIndicatorPosition NotePosition;

            public Appearance? CellAppearance = null;
            internal CfExecutedResult ConditionalResult;
            public bool IsDirty = false;
            public CellPaintContext? Parent2 = null;
            public bool IsHidden = false;
            public CellSpanInfo? RenderContext;
            public IFormatProvider Formatter;
            public string? Note = "";
        }

        /// <summary>
        /// Immutable record of a click: sheet, row, column, count and active flag, all fixed at
        /// construction and exposed read-only.
        /// </summary>
        private class PendingClick
        {
            private FarPoint.Win.Spread.SheetView sheet;
            private int row;
            private int column;
            private int count;
            private bool isActive;
            public PendingClick(FarPoint.Win.Spread.SheetView sheet, int row, int column, int count, bool isActive)
            {
                this.sheet = sheet;
                this.row = row;
                this.column = column;
                this.count = count;
                this.isActive = isActive;
            }
            public FarPoint.Win.Spread.SheetView Sheet
            {
                get { return sheet; }
            }
            public int Row
            {
                get { return row; }
            }
            public int Column
            {
                get { return column; }
            }
            public int Count
            {
                get { return count; }
            }
            public bool IsActive
            {
                get { return isActive; }
            }
        }
        /// <summary>
        /// Mutable holder for a chart series. The property accepts null even though the constructor
        /// takes a non-null series.
        /// </summary>
        private class SeriesHolder
        {
            private FarPoint.Win.Chart.Series? series;
            public FarPoint.Win.Chart.Series? Series
            {
                get { return series; }
                set { series = value; }
            }
            public SeriesHolder(FarPoint.Win.Chart.Series series)
            {
                this.series = series;
            }
        }
        /// <summary>
        /// Application message filter that forwards every key-down message to the RalraNo control's
        /// window target.
        /// </summary>
        private class ArrowKeyMessageFilter : IMessageFilter
        {
            FarPoint.Win.Spread.RalraNo spread;
            public ArrowKeyMessageFilter(FarPoint.Win.Spread.RalraNo spread)
            {
                this.spread = spread;
            }
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == NativeMessages.KeyDown)
                {
                    // call the target to handle the message
                    spread.WindowTarget.OnMessage(ref m);
                }
                // Returning false lets the message continue through normal dispatch after the
                // forwarding, so it is not swallowed here.
                return false;
            }
        }
        /// <summary>
        /// Plain settable state: row and column indices, a depth, and selecting and dragging flags.
        /// No validation is done.
        /// </summary>
        internal class TouchStripOpenState
        {
            private int rowIndex;
            public int RowIndex
            {
                get { return rowIndex; }
                set { rowIndex = value; }
            }
            private int columnIndex;
            public int ColumnIndex
            {
                get { return columnIndex; }
                set { columnIndex = value; }
            }
            private int depth;
            public int Depth
            {
                get { return depth; }
                set { depth = value; }
            }

            private bool isSelecting;
            public bool IsSelecting
            {
                get { return isSelecting; }
                set { isSelecting = value; }
            }
            private bool isDragging;
            public bool IsDragging
            {
                get { return isDragging; }
                set { isDragging = value; }
            }
        }
        private class DialogKeyTextBox : TextBox
        {
            /// <summary>
            /// Reports the two listed key values as handled by returning true, so base dialog-key
            /// processing never sees them. All other keys go to the base TextBox.
            /// </summary>
            protected override bool ProcessDialogKey(Keys keyData)
            {
                switch (keyData)
                {
                    case (System.Windows.Forms.Keys)SpreadView.SortUnsortedImageDisabled:
                    case (System.Windows.Forms.Keys)SpreadView.EnhancedSortDescendingDisabled:
                        return true;
                }

                return base.ProcessDialogKey(keyData);
            }
        }
        /// <summary>
        /// Editor flags whose defaults are enabled and unchecked.
        /// </summary>
        private class EditorStateSnapshot
        {
            public bool IsEnabled;
            public bool IsChecked;
            public EditorStateSnapshot()
            {
                IsEnabled = true;
                IsChecked = false;
            }
        }

        /// <summary>
        /// Recolors bitmaps by replacing exact ARGB matches. Pairs are given either singly or as
        /// parallel arrays, where toColors must have at least as many entries as fromColors.
        /// </summary>
        private class ColorBitmapProcessor: FarPoint.Win.DPISupporting.IBitmapProcessing
        {
            private System.Drawing.Color[] fromColors;
            private System.Drawing.Color[] toColors;

            public ColorBitmapProcessor(Color from, Color to)
            {
                fromColors = new Color[] { from };
                toColors = new Color[] { to };
            }

            public ColorBitmapProcessor(Color[] from, Color[] to)
            {
                fromColors = from;
                toColors = to;
            }

            /// <summary>
            /// Applies each from/to pair in order to the result of the previous pair, so mappings
            /// chain. For example, red to blue then blue to green turns original red pixels green.
            /// A null bitmap is returned as is.
            /// </summary>
            public Bitmap Process(Bitmap bitmap)
            {
                if (bitmap != null)
                {
                    for (int i = 0; i < fromColors.Length; i++)
                    {
                        bitmap = RemapColor(bitmap, fromColors[i], toColors[i]);
                    }
                }
                return bitmap;
            }

            /// <summary>
            /// If from and to have the same ARGB, the input bitmap is returned unchanged. Otherwise
            /// a copy is made and every pixel matching from is set to the target. Each call visits
            /// width times height pixels through GetPixel.
            /// </summary>
            private Bitmap RemapColor(Bitmap bitmap, Color from, Color to)
            {
                if (bitmap != null)
                {
                    Color pixel;
                    // Rebuilds the target from its components, so it is an unnamed ARGB color.
                    // Matching below compares A, R, G and B directly, so named and unnamed colors
                    // with the same values are treated alike.
                    Color target = Color.FromArgb(to.A, to.R, to.G, to.B);
                    if (from.A != target.A || from.R != target.R || from.G != target.G || from.B != target.B)
                    {
                        // Make the bitmap mutable 
                        bitmap = new Bitmap(bitmap);

                        // Set the matching pixels
                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            for (int y = 0; y < bitmap.Height; y++)
                            {
                                pixel = bitmap.GetPixel(x, y);
                                if (pixel.A == from.A && pixel.R == from.R && pixel.G == from.G && pixel.B == from.B)
                                {
                                    try
                                    {
                                        bitmap.SetPixel(x, y, target);
                                    }
                                    catch (Exception) { throw; }
                                }
                            }
                        }
                    }
                }
                return bitmap;
            }
        }

        // This class is used to provide a bit of encapsulation for the ink proxy object.
        internal class InkProxyLoader
        {
            /// <summary>
            /// Stays null if the ink assembly cannot be loaded. In that case every method field
            /// below also stays null.
            /// </summary>
            private System.Reflection.Assembly inkAssembly;
            // proxy object used to get special ink information individual objects.
            private object proxy;
            private System.Reflection.MethodInfo notationStartMethod;
            private System.Reflection.MethodInfo notationStopMethod;
            private System.Reflection.MethodInfo setNotationRectangleMethod;
            private System.Reflection.MethodInfo columnPaneIndexMethod;
            private System.Reflection.MethodInfo rowPaneIndexMethod;
            private System.Reflection.MethodInfo inkRectangleMethod;
            private System.Reflection.MethodInfo inkImageMethod;
            private System.Reflection.MethodInfo invalidateMethod;
            private System.Reflection.MethodInfo controlMethod;
            private string publicKeyToken = "327c3516b1b18457";
            /// <summary>
            /// Field initializers run before the constructor body, so this version is set by the
            /// time LoadInkAssembly builds the assembly name from it.
            /// </summary>
            private string versionString = typeof(SpreadView).Assembly.GetName().Version.ToString();
            public InkProxyLoader()
            {
                LoadInkAssembly();
            }
            private void LoadInkAssembly()
            {
                try
                {
                    // Builds a full assembly name from this control's own version and a fixed
                    // token. Any load exception is swallowed and leaves the loader inert.
                    inkAssembly = System.Reflection.Assembly.Load(string.Format("FarPoint.Win.Ink, Version={0}, Culture=neutral, PublicKeyToken={1}", versionString, publicKeyToken));
                }
                catch { return; }
                // Creates the proxy and resolves each method by name. GetMethod returns null for
                // names the proxy lacks, which InvokeMethodWithArgs turns into a null result.
                if (inkAssembly != null)
                {
                    // proxy object used to get special ink information individual objects.
                    proxy = inkAssembly.CreateInstance("FarPoint.Win.Ink.InkProxy");
                    Type proxyType = proxy.GetType();
                    notationStartMethod = proxyType.GetMethod("InkStartNotation");
                    notationStopMethod = proxyType.GetMethod("InkStopNotation");
                    setNotationRectangleMethod = proxyType.GetMethod("InkSetNotationRectangle");
                    columnPaneIndexMethod = proxyType.GetMethod("InkGetColumnPaneIndex");
                    rowPaneIndexMethod = proxyType.GetMethod("InkGetRowPaneIndex");
                    inkRectangleMethod = proxyType.GetMethod("InkGetInkRectangle");
                    inkImageMethod = proxyType.GetMethod("InkGetInkImage");
                    invalidateMethod = proxyType.GetMethod("InkInvalidate");
                    controlMethod = proxyType.GetMethod("InkGetControl");
                }
            }
            // calls the specified MethodInfo Invoke with an empty set of args. Often 
            // used to execute a method that takes no params.
            public object InvokeMethod(System.Reflection.MethodInfo method)
            {
                // Passes an empty argument array, which suits methods without parameters.
                object[] args = new object[] { };
                return InvokeMethodWithArgs(method, args);
            }
            // Calls the specified MethodInfo Invoke only if the MethodInfo is not null.
            public object InvokeMethodWithArgs(System.Reflection.MethodInfo method, object[] args)
            {
                // A null method gives null without a call, so callers get null both when the
                // assembly is missing and when a method is missing. A non-null method is invoked
                // on the proxy.
                if (method != null)
                    return method.Invoke(proxy, args);
                else
                    return null;
            }

            public System.Reflection.MethodInfo NotationStartMethod
            {
                get { return notationStartMethod; }
            }

            public System.Reflection.MethodInfo NotationStopMethod
            {
                get { return notationStopMethod; }
            }

            public System.Reflection.MethodInfo SetNotationRectangleMethod
            {
                get { return setNotationRectangleMethod; }
            }

            public System.Reflection.MethodInfo ColumnPaneIndexMethod
            {
                get { return columnPaneIndexMethod; }
            }

            public System.Reflection.MethodInfo RowPaneIndexMethod
            {
                get { return rowPaneIndexMethod; }
            }

            public System.Reflection.MethodInfo InkRectangleMethod
            {
                get { return inkRectangleMethod; }
            }

            public System.Reflection.MethodInfo InkImageMethod
            {
                get { return inkImageMethod; }
            }

            public System.Reflection.MethodInfo InvalidateMethod
            {
                get { return invalidateMethod; }
            }

            public System.Reflection.MethodInfo ControlMethod
            {
                get { return controlMethod; }
            }
        }

        /// <summary>
        /// Maps between item indices and pixel positions along one axis, measured from an origin
        /// item. Start positions are cached in a window that grows lazily toward both ends and is
        /// binary-searched for hit tests. Subclasses supply the item sizes, which items take space,
        /// and the frozen and last-visible bounds.
        /// </summary>
        private abstract class DimensionBase
        {
            private SpreadView owner;

            /// <summary>
            /// Position of the boundary at relative index leadingCount, which is the start of the
            /// cached window.
            /// </summary>
            private int trailingSize;
            /// <summary>
            /// Position of the boundary at relative index trailingCount, which is the end of the
            /// cached window.
            /// </summary>
            private int leadingSize;
            /// <summary>
            /// Lowest relative index whose boundary is cached. It can go negative, for items before
            /// the origin.
            /// </summary>
            private int leadingCount;
            /// <summary>
            /// Highest relative index whose boundary is cached. Together with leadingCount it spans
            /// trailingCount minus leadingCount plus one entries.
            /// </summary>
            private int trailingCount;
            private int origin;
            /// <summary>
            /// When true, relative index k is absolute origin minus k, and positions measure
            /// distance backward from the origin.
            /// </summary>
            private bool reversed;

            /// <summary>
            /// The positions of each item relative to the origin.
            /// </summary>
            private List<int> boundaries;
            /// <summary>
            /// Slot in boundaries that holds relative index leadingCount. Slots before it are
            /// int.MinValue padding.
            /// </summary>
            private int baseIndex;
            private const int chunkSize = 100;
            /// <summary>
            /// Shared block of int.MinValue placeholders. It is created once and inserted at the
            /// front whenever the window runs out of room.
            /// </summary>
            private int[] padding;
            protected abstract int GetLastVisibleIndex();
            protected abstract int GetFrozenCount();
            protected abstract int GetItemSize(int index);
            protected abstract bool HasItemSpacing(int index);
            /// <summary>
            /// -1 means not yet computed. Once set, the value is kept, so a changed item count does
            /// not move the bounds of an existing instance.
            /// </summary>
            private int firstIndex = -1;
            private int lastIndex = -1;
            /// <summary>
            /// Starts with one boundary, position 0 for relative index 0, so the window initially
            /// covers only the origin.
            /// </summary>
            protected DimensionBase(SpreadView owner, int origin, bool reversed)
            {
                this.owner = owner;
                this.origin = origin;
                leadingCount = 0;
                trailingCount = 0;
                boundaries = new List<int>(chunkSize);
                boundaries.Add(0);
                this.reversed = reversed;
            }
            /// <summary>
            /// Extends the cached window without limit until relative index rowTopIndex lies inside
            /// it. Moving back subtracts item sizes and writes to the front. Moving forward adds
            /// item sizes and appends.
            /// </summary>
            private void ShiftWindow(int rowTopIndex)
            {
                while (rowTopIndex < leadingCount)
                {
                    leadingCount--;
                    baseIndex--;
                    if (baseIndex < 0)
                        GrowBuffer();
                    // An item for which HasSize is false adds no extent, so consecutive boundaries
                    // can be equal.
                    bool isVResizeItem = HasSize(leadingCount);
                    if (isVResizeItem)
                    {
                        int height = GetSize(leadingCount);
                        trailingSize -= height;
                    }
                    boundaries[baseIndex] = trailingSize;
                }
                // Example with 20-pixel items from a fresh start: extending to 3 appends 20, 40
                // and 60, so boundaries become [0, 20, 40, 60].
                while (rowTopIndex > trailingCount)
                {
                    trailingCount++;
                    bool isVResizeItem = HasSize(trailingCount - 1);
                    if (isVResizeItem)
                    {
                        int height = GetSize(trailingCount - 1);
                        leadingSize += height;
                    }
                    boundaries.Add(leadingSize);
                }
            }
            /// <summary>
            /// Extends the window only until the pixel position falls within it, and stops at the
            /// first and last index bounds. A position past either bound is therefore left outside
            /// the window.
            /// </summary>
            private void ShiftWindowBounded(int position)
            {
                int frozenRowCount = GetFirstIndex();
                while (position < trailingSize)
                {
                    if (leadingCount == frozenRowCount) // -1 after decrementing.
                        return;
                    leadingCount--;
                    baseIndex--;
                    if (baseIndex < 0)
                        GrowBuffer();
                    bool isVResizeItem = HasSize(leadingCount);
                    if (isVResizeItem)
                    {
                        int height = GetSize(leadingCount);
                        trailingSize -= height;
                    }
                    boundaries[baseIndex] = trailingSize;
                }
                int rowCount = GetLastIndex();
                while (position > leadingSize)
                {
                    if (trailingCount == rowCount) // +1 after incrementing.
                        return;
                    trailingCount++;
                    bool isVResizeItem = HasSize(trailingCount - 1);
                    if (isVResizeItem)
                    {
                        int height = GetSize(trailingCount - 1);
                        leadingSize += height;
                    }
                    boundaries.Add(leadingSize);
                }
            }
            /// <summary>
            /// Prepends chunkSize placeholders and advances baseIndex by the same amount, so
            /// existing entries keep their meaning. int.MinValue keeps the list sorted for
            /// BinarySearch.
            /// </summary>
            private void GrowBuffer()
            {
                if (padding == null)
                {
                    padding = new int[chunkSize];
                    for (int i = 0; i < chunkSize; i++) padding[i] = int.MinValue;
                }
                boundaries.InsertRange(0, padding);
                baseIndex += chunkSize;
            }
            /// <summary>
            /// Returns the absolute index at a pixel position, with offset being the distance from
            /// the chosen boundary and remainder being the overshoot past the window ends. When
            /// reversed, the offset is negated.
            /// </summary>
            public int GetPositionAt(int position, bool snapToStart, out int offset, out int remainder)
            {
                // A negative origin gives index 0 with remainder equal to minus the position and
                // offset 0.
                if (origin < 0)
                {
                    offset = 0;
                    remainder = -position;
                    return 0;
                }

                int index = ToAbsolute(FindPosition(position, snapToStart, out offset, out remainder));
                if (reversed)
                    offset = -offset;
                return index;
            }
            /// <summary>
            /// Works in relative indices. First the window is grown toward the position within
            /// bounds, then the cached boundaries are searched.
            /// </summary>
            private int FindPosition(int position, bool snapToStart, out int offset, out int remainder)
            {
                ShiftWindowBounded(position);
                int index;
                // BinarySearch runs over the whole list, padding included. A hit on a padding slot
                // lands in the index >= 0 branch below.
                index = boundaries.BinarySearch(position);
                // Exact hit inside the window. Equal boundaries belonging to zero-size items are
                // walked back to the first of them, so the earliest index at that position is
                // returned.
                if (index >= baseIndex)
                {
                    offset = 0;
                    remainder = 0;
                    while (index > baseIndex && boundaries[index] == boundaries[index - 1]) index--;
                    return index - baseIndex + leadingCount;
                }
                else if (index >= 0)
                {
                    // A match in padding returns the first cached index, with remainder measured
                    // to the window start.
                    remainder = (boundaries[baseIndex] - position);
                    offset = -remainder;

                    return leadingCount;
                }
                // A miss gives the complement of the insertion point, which is the first boundary
                // greater than the position.
                index = ~index;
                // The position lies before the window start, clamped by the first bound. It
                // returns the first index, with remainder equal to the start minus the position
                // and offset equal to its negative.
                if (index <= baseIndex)
                {
                    int topPaneSize = trailingSize;
                    index = baseIndex;
                    remainder = topPaneSize - position;
                    offset = -remainder;
                }
                else if (index >= boundaries.Count)
                {
                    // The position lies past the last boundary. It returns the last index with a
                    // negative remainder showing the overshoot.
                    int viewSize = leadingSize;
                    index = boundaries.Count - 1;
                    remainder = viewSize - position;
                    offset = -remainder;
                }
                else
                {
                    // Between two boundaries: low is the item's start and index is the next
                    // boundary. In reversed mode low skips back over equal boundaries.
                    int low = index - 1;
                    if (reversed) while (low > baseIndex && boundaries[low] == boundaries[low - 1]) low--;
                    int top = boundaries[index]; int mid = boundaries[low];
                    // Snapping picks the containing item's start when not reversed. When reversed,
                    // it keeps the later boundary, because relative order runs opposite to the
                    // absolute order.
                    if (snapToStart)
                    {
                        if (!reversed)
                        {
                            top = mid;
                            index = low;
                        }
                    }
                    else
                    {
                        // Without snapping, the nearer boundary wins. Example: with boundaries 20
                        // and 40, position 27 gives low with offset 7, and position 35 gives the
                        // upper boundary with offset -5.
                        if (Math.Abs(position - mid) < Math.Abs(position - top))
                        {
                            top = mid;
                            index = low;
                        }
                    }
                    offset = position - top;
                    remainder = 0;
                }
                return index - baseIndex + leadingCount;
            }
            /// <summary>
            /// Returns the cached start position of an absolute index relative to the origin,
            /// growing the window as needed. For example, with 20-pixel items and no hidden items,
            /// index origin plus 3 gives 60.
            /// </summary>
            public int GetValueAt(int index)
            {
                index = ToRelative(index);
                return GetBoundaryAt(index);
            }
            /// <summary>
            /// ShiftWindow runs first so that the slot computed from leadingCount and baseIndex is
            /// guaranteed to exist.
            /// </summary>
            private int GetBoundaryAt(int index)
            {
                ShiftWindow(index);
                return boundaries[index - leadingCount + baseIndex];
            }
            protected SpreadView Owner3
            {
                get { return owner; }
            }
            private int GetLastIndex()
            {
                // Called at the beginning because the value is held constant during
                // scroll operations, but the row count may change, e.g., when new
                // items are added.
                if (lastIndex == -1)
                    lastIndex = reversed ? ToRelative(GetFrozenCount()) : ToRelative(GetLastVisibleIndex());
                return lastIndex;
            }
            /// <summary>
            /// In reversed mode the last-visible index becomes the lower relative bound and the
            /// frozen count the upper one, because ToRelative flips the order.
            /// </summary>
            private int GetFirstIndex()
            {
                if (firstIndex == -1)
                    firstIndex = reversed ? ToRelative(GetLastVisibleIndex()) : ToRelative(GetFrozenCount());

                return firstIndex;
            }
            /// <summary>
            /// When reversed, the step from relative k to k plus 1 spans the item before absolute
            /// origin minus k, hence the minus 1.
            /// </summary>
            private int GetSize(int index)
            {
                if (!reversed)
                    return GetItemSize(ToAbsolute(index));
                else
                    return GetItemSize(ToAbsolute(index) - 1);
            }
            private bool HasSize(int index)
            {
                if (!reversed)
                    return HasItemSpacing(ToAbsolute(index));
                else
                    return HasItemSpacing(ToAbsolute(index) - 1);
            }
            /// <summary>
            /// Converts an absolute index to a signed distance in items from the origin, flipping
            /// the sign when reversed.
            /// </summary>
            private int ToRelative(int index)
            {
                if (!reversed)
                    return index - origin;
                else
                    return origin - index;
            }
            /// <summary>
            /// Inverse of ToRelative for the same reversed setting.
            /// </summary>
            private int ToAbsolute(int index)
            {
                if (!reversed)
                    return origin + index;
                else
                    return origin - index;
            }
        }

        private partial class RowDimensions : DimensionBase
        {
            /// <summary>
            /// Rows are measured forward from the origin row, never reversed.
            /// </summary>
            public RowDimensions(SpreadView owner, int origin) : base(owner, origin, false) { }
            /// <summary>
            /// Upper row bound for window growth, never below the frozen row count.
            /// </summary>
            protected override int GetLastVisibleIndex()
            {
                // A nested view that is not the root workbook and has its vertical scroll bar
                // policy set to Never cannot scroll, so the bound is just the frozen rows.
                if ((object)Owner3.spreadControl.GetRootWorkbook() != (object)Owner3 && Owner3.VerticalScrollBarPolicy == ScrollBarPolicy.Never)
                    return GetFrozenCount();
                SheetView sheetView = Owner3.GetSheetView();
                int frozenRowCount = Math.Min(sheetView.RowCount, sheetView.FrozenRowCount);
                int topPaneSize = Owner3.GetRowScrollMaximumFor(Owner3.frozenRowPane, true);
                // The scroll maximum is converted through the content layout engine's FindIndex
                // only when there are no vertical child relations. Otherwise it is used as
                // GetRowScrollMaximumFor returns it.
                if (!Owner3.HasVerticalChildRelations())
                    topPaneSize = Owner3.contentVerticalLayoutEngine.FindIndex(topPaneSize);
                return Math.Max(frozenRowCount, topPaneSize);
            }
            /// <summary>
            /// FrozenRowCount clamped to RowCount. For example, 5 rows with 8 frozen give 5.
            /// </summary>
            protected override int GetFrozenCount()
            {
                SheetView sheetView = Owner3.GetSheetView();
                return Math.Min(sheetView.RowCount, sheetView.FrozenRowCount);
            }
        }
    }
}
