/*
 * Prepares and paints single grid cells for SpreadView. It turns a row band, a column segment and
 * an optional CellSpanInfo into bounds, edge flags, appearance, padding and a CellPaintContext.
 * CreateCellPaintState calls PrepareCellRenderArgs, which runs ApplySelectionAppearance (border
 * sizes, content rectangle, selection state) and then PaintGroupIndents (visibility, group indent
 * bars, padding), before copying the results into a new context. PrepareCellAppearance separately
 * fills the conditional-format result, cell value, appearance and border, and other helpers paint
 * the background, sparklines and the error icon. Several methods read shared view state such as
 * editorControl, editRow, editColumn and suppressNoteText, so results change while a cell is being
 * edited.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Returns false for a null span and for any span whose Mode is not 0. Otherwise it walks
        /// span.Row up to span.Row + span.RowCount, asking IsAnyCellInColumnSelected for each
        /// index. At the first index that answers true it walks span.Column up to span.Column +
        /// span.ColumnCount with IsAnyCellInRowSelected, returning true on the first hit. For
        /// example, Row = 2 and RowCount = 3 gives outer indices 2, 3 and 4.
        /// </summary>
        private bool IsSpanPartlySelected(ISheetSelectionModel selectionModel, CellSpanInfo span)
        {
            if (span == null || span.Mode != 0)
            {
                return false;
            }
            int start = span.Row;
            int limit = span.Row + span.RowCount;
            int index = start;
            while (index < limit)
            {
                if (selectionModel.IsAnyCellInColumnSelected(index))
                {
                    int innerStart = span.Column;
                    int innerLimit = span.Column + span.ColumnCount;
                    int innerIndex = innerStart;
                    while (innerIndex < innerLimit)
                    {
                        if (selectionModel.IsAnyCellInRowSelected(innerIndex))
                        {
                            return true;
                        }
                        innerIndex++;
                    }
                    // Only the first outer index that matches gets the inner scan; if that scan
                    // finds nothing, the method returns false without trying later outer indices.
                    break;
                }
                index++;
            }
            return false;
        }

        /// <summary>
        /// Decides whether this band and segment lie on the leading and trailing edges of the cell
        /// or span. A null span makes both flags true. A zero-width segment or zero-count band
        /// makes both false. Otherwise each flag is the AND of a band test and a column test, and
        /// the column test is mirrored for right-to-left layout.
        /// </summary>
        private void ComputeEdgeFlags(BandRange rowBand, ColumnSegment column, CellSpanInfo span, BandRange firstRowBand, BandRange lastRowBand, ColumnSegment firstColumn, ColumnSegment lastColumn, int lastColumnIndex, out bool isLeadingEdge, out bool isTrailingEdge)
        {
            if (span != null)
            {
                if (column.Width == 0 || rowBand.Count == 0)
                {
                    isLeadingEdge = isTrailingEdge = false;
                    return;
                }
                // Leading when the band origin equals span.Column, or when the later of the first
                // visible band start and span.ViewRow is this band's start. For example,
                // firstRowBand.Start = 100, span.ViewRow = 80 and rowBand.Start = 100 gives Max =
                // 100, so the band counts as leading.
                isLeadingEdge = (rowBand.Origin == span.Column || Math.Max(firstRowBand.Start, span.ViewRow) == rowBand.Start);
                isTrailingEdge = (rowBand.Origin == span.LastColumn || Math.Min(lastRowBand.StartPlusCount, span.ViewLastRow) == rowBand.StartPlusCount);
                int columnPosition = column.Index;
                if (IsLeftToRight())
                {
                    // In left-to-right layout the leading column is found by comparing starts: the
                    // larger of the first visible column's start and span.ViewColumn must equal
                    // this column's start.
                    isLeadingEdge = (isLeadingEdge && (columnPosition == span.Row || Math.Max(firstColumn.Start, span.ViewColumn) == column.Start));
                    // The last visible column index always satisfies the trailing column test,
                    // even when the span continues past it.
                    isTrailingEdge = (isTrailingEdge && (columnPosition == lastColumnIndex || columnPosition == span.LastRow || Math.Min(lastColumn.End, span.ViewLastColumn) == column.End));
                    return;
                }
                // In right-to-left layout the tests swap ends: leading compares right ends using
                // Min with ViewLastColumn, and trailing compares starts using Max with ViewColumn.
                isLeadingEdge = (isLeadingEdge && (columnPosition == span.Row || Math.Min(firstColumn.End, span.ViewLastColumn) == column.End));
                isTrailingEdge = (isTrailingEdge && (columnPosition == lastColumnIndex || columnPosition == span.LastRow || Math.Max(lastColumn.Start, span.ViewColumn) == column.Start));
                return;
            }
            else
            {
                isLeadingEdge = (isTrailingEdge = true);
            }
        }

        /// <summary>
        /// Builds the CellPaintContext for one cell. It seeds locals from the cell rectangle and
        /// passes them by reference to PrepareCellRenderArgs, which overwrites them. It then copies
        /// them into a new context and adds the renderer, lock state, cell type and note-indicator
        /// values read from result.Format. canPaint reports whether PrepareCellRenderArgs judged
        /// the cell visible. cellX, cellY, cellWidth and cellHeight are ref but are passed through
        /// to the preparer.
        /// </summary>
        private CellPaintContext CreateCellPaintState(SpreadCellPainter painter, bool skipBounds, bool isActive, Graphics graphics, int rowPane, int columnPane, GridLayout2 layout, BandRange rowBand, ColumnSegment column, CellSpanInfo span, SheetView sheet, bool rightToLeft, RalraNo spread, bool focusVisible, int activeRowPane, int activeColumnPane, ColumnSegmentList frozenColumns, int firstColumn, VisualStyles visualStyles, float zoom, ColumnSegmentList columns, bool centerAcrossSpan, int activeColumn, int activeRow, Appearance appearance, ref GrapeCity.Spreadsheet.CfExecutedResult result, bool processMerge, int row, int columnIndex, ref int cellX, ref int cellY, ref int cellWidth, ref int cellHeight, OperationMode mode, ISheetSelectionModel selectionModel, int value1, int value2, int value3, int value4, int value5, int value6, int value7, IBorder border, bool printing, bool skipOpacity, bool isVisible, bool isEnabled, int textIndent, int paddingLeft, int paddingTop, bool showText, object value, int modelRow, int modelColumn, bool isLocked, ExtraRendererSettings extraSettings, bool isWrapped, bool isHovered, bool isPressed, out bool canPaint, bool isHidden)
        {
            int contentX = cellX;
            int contentY = cellY;
            int contentWidth = cellWidth;
            int contentHeight = cellHeight;
            bool containsSelection = false;
            bool isActiveCell = true;
            int rowOrigin = row;
            int columnOrigin = columnIndex;
            string displayText = null;
            Rectangle textBounds = Rectangle.Empty;
            int borderTop = 0;
            int borderBottom = 0;
            int borderLeft = 0;
            int borderRight = 0;
            bool paintable = true;
            // True when the Style flag is absent from the control's LegacyBehaviors; IsLocked
            // below receives it.
            bool ignoreLegacyStyle = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            // result.Format goes in by reference. PrepareCellRenderArgs may store a new
            // CellPadding in it, so the renderer and property reads below see that padding.
            PrepareCellRenderArgs(isActive, painter, rowPane, columnPane, layout, rowBand, column, span, sheet, rightToLeft, spread, focusVisible, activeRowPane, activeColumnPane, frozenColumns, firstColumn, visualStyles, zoom, columns, centerAcrossSpan, activeColumn, activeRow, appearance, ref result.Format, processMerge, row, columnIndex, ref cellX, ref cellY, ref cellWidth, ref cellHeight, mode, selectionModel, value1, value2, value3, value4, value5, value6, value7, ref contentX, ref contentY, ref contentWidth, ref contentHeight, ref containsSelection, border, ref isActiveCell, ref rowOrigin, ref columnOrigin, ref displayText, ref textBounds, ref borderTop, ref borderBottom, ref borderLeft, ref borderRight, ref paintable, printing, skipOpacity);
            CellPaintContext state = new CellPaintContext();
            // With skipBounds set, none of the geometry, text or border fields below are written
            // and they keep the new context's defaults. The renderer, format-derived values and
            // ContentBounds are filled in either way.
            if (!skipBounds)
            {
                state.IsVisible = isVisible;
                state.IsEnabled = isEnabled;
                state.TextIndent = textIndent;
                state.PaddingLeft = paddingLeft;
                state.PaddingTop = paddingTop;
                state.ShowText = showText;
                // The context field names do not follow the values they get: row goes to
                // Alignment, columnIndex to VerticalAlignment, the cell rectangle to the chained
                // fields below, the content rectangle to Depth, Order, Priority and Stage, and the
                // four border sizes to LineCount, FirstLine, LastLine and ScrollOffset.
                state.Alignment = row;
                state.VerticalAlignment = columnIndex;
                // The chained assignments store the same value in several fields; for example,
                // cellHeight lands in Span, Level and Baseline.
                state.RowSpan = (state.MaxWidth = cellX);
                state.Rotation = (state.ColumnSpan = (state.MaxHeight = cellY));
                state.TabIndex = (state.Indent = cellWidth);
                state.Span = (state.Level = (state.Baseline = cellHeight));
                state.Depth = contentX;
                state.Order = contentY;
                state.Priority = contentWidth;
                state.Stage = contentHeight;
                state.Row = modelRow;
                state.Column = modelColumn;
                state.Border = border;
                state.IsSelectedCell = isActiveCell;
                state.TextWidth = rowOrigin;
                state.TextHeight = columnOrigin;
                state.DisplayText = displayText;
                state.TextBounds = textBounds;
                state.LineCount = borderTop;
                state.FirstLine = borderBottom;
                state.LastLine = borderLeft;
                state.ScrollOffset = borderRight;
                state.IsClipped = paintable;
                state.CellBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                state.ClipBounds = state.CellBounds;
                // IsDirty is set only when a span exists and center-across-span is on.
                state.IsDirty = (span != null && centerAcrossSpan);
                state.IsWrapped = isWrapped;
                state.IsHovered = isHovered;
                state.IsPressed = isPressed;
            }
            state.Context = value;
            // Passes true as the last argument here, while PrepareCellAppearance and
            // PrepareCellRenderArgs pass false for the same call.
            IRenderer renderer = CellPainter.ResolveRenderer(ref result.Format, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, printing, true);
            state.Renderer = renderer;
            state.ConditionalResult = result;
            state.IsReadOnly = CellPainter.IsLocked(ref result.Format, ignoreLegacyStyle);
            state.CellType = CellPainter.GetCellType(ref result.Format);
            state.BackColor = CellPainter.GetNoteIndicatorColor(ref result.Format);
            state.NotePosition = CellPainter.GetNoteIndicatorPosition(ref result.Format);
            state.CellSize = CellPainter.GetNoteIndicatorSize(ref result.Format);
            // The selection flag computed by ApplySelectionAppearance is stored as IsMerged and on
            // the painter, and PaintCellBackground later reads painter.IsSelected.
            state.IsMerged = containsSelection;
            state.IsLocked = isLocked;
            state.CellAppearance = appearance;
            state.ContentBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
            state.ExtraSettings = extraSettings;
            painter.IsSelected = containsSelection;
            canPaint = paintable;
            state.IsHidden = isHidden;
            state.RenderContext = span;
            // Only renderers implementing IParseFormatSupport supply a parse format. The format
            // starts as an empty string and the provider as null, and whatever the renderer writes
            // is kept in Note and Formatter.
            if (state.Renderer is IParseFormatSupport)
            {
                string parseFormat = string.Empty;
                IFormatProvider formatProvider = null;
                ((IParseFormatSupport)state.Renderer).GetParseFormat(modelRow, modelColumn, ref parseFormat, ref formatProvider);
                state.Note = parseFormat;
                state.Formatter = formatProvider;
            }
            return state;
        }

        /// <summary>
        /// Starts with visible true and clears it only when enhanced borders are off, the span has
        /// Mode 2, editing is active with an editor control, and the edit row equals span.Level.
        /// </summary>
        private void UpdateEditingVisibility(bool editing, BandRange rowBand, ColumnSegment column, CellSpanInfo span, ref bool visible)
        {
            visible = true;
            if (!spreadControl.UsesEnhancedBorders() && span != null && span.Mode == 2)
            {
                if (editing && editorControl != null && editRow == span.Level)
                {
                    // Hides columns on the same side of the edit column as the edit column lies
                    // from span.Depth. With Depth = 3 and editColumn = 5, columns with index 5 and
                    // up are hidden; with editColumn = 1, columns 0 and 1 are hidden. With
                    // editColumn equal to Depth both tests can pass, so every column is hidden.
                    if (editColumn >= span.Depth && column.Index >= editColumn || editColumn <= span.Depth && column.Index <= editColumn)
                    {
                        visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// With a span and useSpan set, the indents take the given offsets only where this segment
        /// or band starts the span, and the bounds come from the span. Otherwise the bounds come
        /// from the segment and band, and the three indents keep the values the caller passed in.
        /// </summary>
        internal void GetCellBorderOffsets(Graphics graphics, ColumnSegment column, BandRange rowBand, CellSpanInfo span, bool useSpan, int horizontalOffset, int leadingOffset, int verticalOffset, ref int row, ref int columnIndex, ref int x, ref int y, ref int width, ref int height, ref int leftIndent, ref int leadingIndent, ref int topIndent)
        {
            if (span != null && useSpan)
            {
                // The horizontal indent applies when span.Row equals the column index or
                // span.ViewColumn equals the segment start; the leading indent needs the index
                // match alone.
                leftIndent = ((span.Row == column.Index || span.ViewColumn == column.Start) ? horizontalOffset : 0);
                leadingIndent = ((span.Row == column.Index) ? leadingOffset : 0);
                topIndent = ((span.Column == rowBand.Origin || span.ViewRow == rowBand.Start) ? verticalOffset : 0);
                ReadSpanBounds(ref row, ref columnIndex, ref x, ref y, ref width, ref height, span);
                return;
            }
            ReadCellBounds(ref row, ref columnIndex, ref x, ref y, ref width, ref height, column, rowBand);
        }

        /// <summary>
        /// Fills the indices from span.Level and span.Depth and the rectangle from the span's view
        /// position and counts.
        /// </summary>
        private void ReadSpanBounds(ref int row, ref int column, ref int x, ref int y, ref int width, ref int height, CellSpanInfo span)
        {
            row = span.Level;
            column = span.Depth;
            x = span.ViewColumn;
            y = span.ViewRow;
            width = span.ViewColumnCount;
            height = span.ViewRowCount;
        }

        /// <summary>
        /// Height comes from the band's Count and width from the segment's Width.
        /// </summary>
        private void ReadCellBounds(ref int row, ref int column, ref int x, ref int y, ref int width, ref int height, ColumnSegment columnSegment, BandRange rowBand)
        {
            row = rowBand.Origin;
            column = columnSegment.Index;
            x = columnSegment.Start;
            y = rowBand.Start;
            width = columnSegment.Width;
            height = rowBand.Count;
        }

        /// <summary>
        /// Starts from the raw segment and band rectangle and narrows only the width. The width
        /// loses the larger of the right padding and the right border minus the right grid line,
        /// and never goes below zero. For example, width 80, right padding 2, right border 3 and
        /// right grid 1 gives Max(2, 2) = 2 and a width of 78.
        /// </summary>
        private void ComputeTextBounds(ref int x, ref int y, ref int width, ref int height, ColumnSegment column, BandRange rowBand, int leftPadding, int rightBorder, int leftBorder, int rightPadding, int leftGrid, int rightGrid)
        {
            x = column.Start;
            y = rowBand.Start;
            width = column.Width;
            height = rowBand.Count;
            width = Math.Max(0, width - Math.Max(rightPadding, rightBorder - rightGrid));
        }

        /// <summary>
        /// True only when the style's renderer implements ITextOrientationSupport2 and the cell has
        /// no span or its span's Mode is not 0.
        /// </summary>
        private bool IsTextOrientationCell(StyleInfo style, CellSpanInfo span)
        {
            return style.Renderer is ITextOrientationSupport2 && (span == null || span.Mode != 0);
        }

        /// <summary>
        /// Returns false for the cell under the in-place editor when this view is active: the cell
        /// is flagged active, an editor exists, row and column match the edit position, and
        /// EditingSheetViewIndex is -1. For a span it must also be painted from its anchor band and
        /// segment. Otherwise the cell counts as visible only when both width and height are
        /// positive, so a zero-width column gives false.
        /// </summary>
        private bool EvaluateEditingOverlap(bool isActive, bool isActiveCell, int row, int column, ColumnSegment columnSegment, BandRange rowBand, CellSpanInfo span, int width, int height)
        {
            if (isActive && (isActiveCell && editorControl != null && row == editRow && column == editColumn && EditingSheetViewIndex == -1 && (span == null || (span.Level == rowBand.Origin && span.Depth == columnSegment.Index))))
            {
                return false;
            }
            return width > 0 && height > 0;
        }

        /// <summary>
        /// Resolves everything about a cell's look before painting. It works out the focused-cell
        /// flag, maps view to model indices, fetches the conditional-format result and value,
        /// merges the format into appearance, picks button flags and visual style, widens x and
        /// width for center-across spans, and takes the border from the format. result, modelRow
        /// and modelColumn are always assigned.
        /// </summary>
        private void PrepareCellAppearance(bool isActiveSheet, int rowPane, int columnPane, BandRange rowBand, ColumnSegment column, CellSpanInfo span, SheetView sheet, RalraNo spread, bool showFocusedCell, int activeRowPane, int activeColumnPane, ColumnSegmentList frozenColumns, VisualStyles visualStyles, ColumnSegmentList columns, bool centerAcrossSpan, int activeColumn, int activeRow, Appearance appearance, out GrapeCity.Spreadsheet.CfExecutedResult result, bool processMerge, int row, int columnIndex, ref int x, ref int width, ref object value, out int modelRow, out int modelColumn, ref bool isActiveCell, ref ExtraRendererSettings extraSettings, ref IBorder border, bool printing, bool showSecondaryButton)
        {
            if (isActiveSheet)
            {
                if (showFocusedCell)
                {
                    GridLayout2 layout = GetViewportLayout(true);
                    int paneRowCount = layout.RowCount;
                    int paneColumnCount = layout.ColumnCount;
                    bool rowMatches = rowPane == activeRowPane || (rowPane == 0 && activeRowPane == -1);
                    // Accepts a mismatched row pane when the active pane index equals the pane
                    // count, this is the last row pane, and trailing frozen rows are not stuck to
                    // the edge. The band must also lie in the trailing frozen rows; with RowCount
                    // = 100 and FrozenTrailingRowCount = 3, that means origins 97 to 99.
                    if (!rowMatches && activeRowPane == paneRowCount && rowPane == paneRowCount - 1 && sheet.FrozenTrailingRowCount > 0 && !sheet.IsTrailingRowStickToEdge() && rowBand.Origin >= sheet.RowCount - sheet.FrozenTrailingRowCount)
                    {
                        rowMatches = true;
                    }
                    if (rowMatches)
                    {
                        if (columnPane == activeColumnPane || (columnPane == 0 && activeColumnPane == -1))
                        {
                            showFocusedCell = true;
                        }
                        else if (activeColumnPane == paneColumnCount && columnPane == paneColumnCount - 1 && sheet.FrozenTrailingColumnCount > 0 && !sheet.IsTrailingColumnStickToEdge() && column.Index >= sheet.ColumnCount - sheet.FrozenTrailingColumnCount)
                        {
                            showFocusedCell = true;
                        }
                    }
                }
                // The active cell is drawn as such only when the indices match the active position
                // and PaintActiveCellInSelection is off.
                isActiveCell = (showFocusedCell && row == activeRow && columnIndex == activeColumn && !spreadControl.PaintActiveCellInSelection);
                // For spans whose Mode is not 0, the match uses the band origin and segment index
                // instead of row and columnIndex.
                if (showFocusedCell && span != null && span.Mode != 0)
                {
                    isActiveCell = (activeRow == rowBand.Origin && activeColumn == column.Index && !spreadControl.PaintActiveCellInSelection);
                }
                if (isActiveCell)
                {
                    // A cell that passes the checks is still not active unless GetActiveWorkbook
                    // returns this view.
                    isActiveCell = GetActiveWorkbook() == this;
                }
            }
            modelRow = sheet.GetModelRowFromViewRow(row);
            modelColumn = sheet.GetModelColumnFromViewColumn(columnIndex);
            // Sheets whose style model is not a WorksheetStyleModel get an empty
            // conditional-format result carrying only the plain style format. Worksheet models
            // have ApplyRenderStyle fill the full result.
            if (!(sheet.StyleModel is WorksheetStyleModel))
            {
                result = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
                result.Format = sheet.GetStyleFormat(row, columnIndex, false);
            }
            else
            {
                sheet.ApplyRenderStyle(row, columnIndex, modelRow, modelColumn, out result);
            }
            // A negative view row or column gives a null value instead of a model lookup.
            if (row >= 0 && columnIndex >= 0)
            {
                value = sheet.GetModelValue(modelRow, modelColumn);
            }
            else
            {
                value = null;
            }
            extraSettings = CfValueConverter.GetRendererSettings(result, sheet, modelRow, modelColumn, ref extraSettings);
            CellPainter.ApplyAppearance(ref result.Format, Owner.Workbook, ref appearance, true);
            // The skin's back color is used only when the appearance has none and the sheet has no
            // background image, so an image stays visible through empty cells.
            if (appearance.BackColor.IsEmpty && sheet.BackgroundImage == null)
            {
                appearance.BackColor = Owner.ActiveSkin.GetBackColor();
            }
            if (appearance.Font == null)
            {
                appearance.Font = spread.Font;
            }
            appearance.DrawPrimaryButton = ShouldDrawPrimaryButton(row, columnIndex);
            // The secondary button is drawn on screen and, while printing, only when
            // showSecondaryButton is set. The edit button below is never drawn while printing.
            if (!printing || showSecondaryButton)
            {
                appearance.DrawSecondaryButton = ShouldDrawSecondaryButton(row, columnIndex);
            }
            else
            {
                appearance.DrawSecondaryButton = false;
            }
            if (!printing)
            {
                appearance.DrawEditButton = ShouldDrawEditButton(row, columnIndex);
            }
            else
            {
                appearance.DrawEditButton = false;
            }
            VisualStyles effectiveStyles = visualStyles;
            // A sheet-level VisualStyles other than Auto overrides the argument, and the
            // appearance keeps its own value unless that is Auto too.
            if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
            {
                effectiveStyles = sheet.VisualStyles;
            }
            appearance.VisualStyles = ((appearance.VisualStyles == VisualStyles.Auto) ? effectiveStyles : appearance.VisualStyles);
            // For a Mode 2 span with center-across-span and centered text, x and width are
            // stretched so the span.Depth column sits in the middle. This makes centered text land
            // over that column.
            if (span != null && span.Mode == 2 && centerAcrossSpan && appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
            {
                ColumnSegment segment = columns.GetSegment(span.Depth);
                // The first column pane of the active sheet also searches the frozen columns when
                // the scrolling list lacks the segment.
                if (isActiveSheet && segment == null && columnPane == 0 && frozenColumns != null)
                {
                    segment = frozenColumns.GetSegment(span.Depth);
                }
                if (segment != null)
                {
                    // leftSpace is the room before the segment and rightSpace the room after it.
                    // The larger side is mirrored and equal sides leave x and width unchanged. For
                    // example, x = 0, width = 300, segment Start 100 and Width 50 gives leftSpace
                    // 100 and rightSpace 150, so x becomes -50 and width 350, centered on 125.
                    int leftSpace = segment.Start - x;
                    int rightSpace = x + width - segment.Start - segment.Width;
                    if (leftSpace > rightSpace)
                    {
                        width = 2 * leftSpace + segment.Width;
                    }
                    else if (rightSpace > leftSpace)
                    {
                        x = segment.Start - rightSpace;
                        width = 2 * rightSpace + segment.Width;
                    }
                }
            }
            IRenderer renderer = CellPainter.ResolveRenderer(ref result.Format, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, printing, false);
            if (renderer != null)
            {
                // A custom rotation counts only when the orientation is TextRotateCustom with a
                // nonzero angle. UniversalCellType reads it from the format's TextRotation, and
                // other renderers report their own orientation and angle.
                bool customRotation = false;
                if (renderer is ITextOrientationSupport2)
                {
                    UniversalCellType universalCellType = renderer as UniversalCellType;
                    if (universalCellType != null)
                    {
                        TextOrientation textOrientation = TextOrientation.TextHorizontal;
                        double textRotationAngle = 0;
                        CellPainter.ConvertTextRotation(result.Format.Alignment.TextRotation, ref textOrientation, ref textRotationAngle);
                        customRotation = (textOrientation == TextOrientation.TextRotateCustom && textRotationAngle != 0.0);
                    }
                    else
                    {
                        customRotation = (((ITextOrientationSupport)renderer).TextOrientation == TextOrientation.TextRotateCustom && ((ITextOrientationSupport)renderer).TextRotationAngle != 0.0);
                    }
                }
                // With enhanced borders on, border keeps whatever the caller passed in.
                if (!spreadControl.UsesEnhancedBorders())
                {
                    border = CellPainter.GetBorder(ref result.Format, Owner.Workbook, customRotation);
                }
            }
        }

        /// <summary>
        /// Computes border and grid sizes and the inner content rectangle, decides whether the cell
        /// shows as selected, and copies the sheet's selection, lock, null and zero-display
        /// settings into appearance. For an inactive view containsSelection keeps the caller's
        /// value. isActiveCell is recomputed at the end from pane matching alone.
        /// </summary>
        private void ApplySelectionAppearance(RalraNo spread, bool isActive, ref bool containsSelection, ref int borderTop, ref int borderBottom, IBorder border, bool rightToLeft, ref int borderLeft, ref int borderRight, int cellX, int cellY, int cellWidth, int cellHeight, int value1, int value2, int value3, int value4, int value5, int value6, int value7, ref int contentX, ref int contentY, ref int contentWidth, ref int contentHeight, ref bool isActiveCell, SheetView sheet, ColumnSegment column, BandRange rowBand, CellSpanInfo span, ISheetSelectionModel selectionModel, OperationMode mode, int row, int columnIndex, int activeRow, int activeColumn, Appearance appearance, int rowPane, int columnPane, int activeRowPane, int activeColumnPane, bool printing, bool skipOpacity)
        {
            GetBorderGridSizes(sheet, border, sheet.VerticalGridLine, sheet.HorizontalGridLine, out borderLeft, out borderTop, out borderBottom, out borderRight);
            // The content rectangle is the cell rectangle after GetCellRectangle2 removes borders
            // and grid lines.
            Rectangle rectangle = GetCellRectangle2(sheet, border, sheet.VerticalGridLine, sheet.HorizontalGridLine, cellX, cellY, cellWidth, cellHeight);
            contentX = rectangle.X;
            contentY = rectangle.Y;
            contentWidth = rectangle.Width;
            contentHeight = rectangle.Height;
            if (isActive)
            {
                if (selectionModel == null)
                {
                    containsSelection = false;
                }
                else
                {
                    int rowPosition = rowBand.Origin;
                    int columnPosition = column.Index;
                    // For spans that draw a selection border, or have Mode 1 or 2, row mode counts
                    // the active row only when no selection border is drawn.
                    // PaintActiveCellInSelection is ignored for them.
                    bool drawsSelectionBorder = span != null && ShouldDrawSelectionBorder(span);
                    if (span != null && (drawsSelectionBorder || span.Mode == 1 || span.Mode == 2))
                    {
                        containsSelection = (selectionModel.IsSelected(rowPosition, columnPosition) || (mode == OperationMode.RowMode && rowPosition == activeRow && !drawsSelectionBorder));
                    }
                    else
                    {
                        // Plain cells count as selected when the selection model says so, when row
                        // mode is on and this is the active row, or when the active cell is
                        // painted as part of the selection.
                        containsSelection = (selectionModel.IsSelected(rowPosition, columnPosition) || (mode == OperationMode.RowMode && rowPosition == activeRow) || (spreadControl.PaintActiveCellInSelection && activeRow == rowPosition && activeColumn == columnPosition));
                    }
                }
            }
            appearance.SelectionBackColor = sheet.SelectionBackColor;
            appearance.SelectionForeColor = sheet.SelectionForeColor;
            // Lock colors and the lock font are taken from the sheet only when the appearance has
            // none. Selection and null settings are always overwritten.
            if (appearance.LockBackColor == Color.Empty)
            {
                appearance.LockBackColor = sheet.LockBackColor;
            }
            if (appearance.LockForeColor == Color.Empty)
            {
                appearance.LockForeColor = sheet.LockForeColor;
            }
            appearance.ContainsSelection = containsSelection;
            appearance.NullFont = sheet.NullFont;
            appearance.NullForeColor = sheet.NullForeColor;
            appearance.NullBackColor = sheet.NullBackColor;
            if (appearance.LockFont == null)
            {
                appearance.LockFont = sheet.LockFont;
            }
            appearance.SelectionFont = sheet.SelectionFont;
            // While printing, a non-empty back color gets its alpha from PrintInfo.Opacity unless
            // skipOpacity is set; Transparent is first replaced by the system window color.
            if (printing && !skipOpacity && !appearance.BackColor.IsEmpty)
            {
                appearance.BackColor = Color.FromArgb(sheet.PrintInfo.Opacity, (appearance.BackColor == Color.Transparent) ? SystemColors.Window : appearance.BackColor);
            }
            if (isActive)
            {
                appearance.RightToLeft = (spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes);
            }
            else
            {
                appearance.RightToLeft = rightToLeft;
            }
            appearance.DisplayZero = sheet.DisplayZero;
            // When header painting is disabled on the active view, the back, selection and lock
            // colors all become yellow with alpha 60.
            if (isActive && headerPaintingDisabled)
            {
                appearance.BackColor = Color.FromArgb(60, Color.Yellow);
                appearance.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
                appearance.LockBackColor = Color.FromArgb(60, Color.Yellow);
            }
            // Reset before the check so inactive views always report false; the active view
            // reports true when both panes match or the active pane is -1 and this is pane 0.
            isActiveCell = false;
            if (isActive)
            {
                isActiveCell = ((rowPane == activeRowPane || (rowPane == 0 && activeRowPane == -1)) && (columnPane == activeColumnPane || (columnPane == 0 && activeColumnPane == -1)));
            }
        }

        /// <summary>
        /// Sets the origin indices and the visibility flag. Only for a visible cell does it paint
        /// group indent bars, set hover state and build padding. x and width are the content
        /// rectangle passed by reference, so each bar narrows the space left for content.
        /// </summary>
        private void PaintGroupIndents(SpreadCellPainter painter, ref int rowOrigin, ref int columnOrigin, ref bool isVisible, ColumnSegment column, BandRange rowBand, CellSpanInfo span, RalraNo spread, bool rightToLeft, float zoom, int firstColumn, bool isActive, bool isActiveCell, int row, int columnIndex, ref int x, int y, ref int width, int height, IGroupSupport groupSupport, SheetView sheet, ref CellPadding cellPadding, IRenderer renderer, CellHorizontalAlignment horizontalAlignment, Appearance appearance, int cellX, int cellY, int cellWidth, int cellHeight)
        {
            rowOrigin = rowBand.Origin;
            columnOrigin = column.Index;
            if (isVisible = EvaluateEditingOverlap(isActive, isActiveCell, row, columnIndex, column, rowBand, span, width, height))
            {
                // Indent bars are drawn only in the first column and only when the data model
                // supports groups.
                if (groupSupport != null && columnIndex == firstColumn)
                {
                    int indent = 0;
                    int index = 0;
                    // Counts leading group rows but stops at 2, so index > 1 means rows 0 and 1
                    // are both groups.
                    while (groupSupport.IsGroup(index) && index < 2)
                    {
                        index++;
                    }
                    if (index > 1)
                    {
                        index = 0;
                        Graphics graphics = painter.Graphics;
                        // Walks every leading group row; a group whose first row is itself a Group
                        // adds a bar of its GroupInfo indent width.
                        while (groupSupport.IsGroup(index) && index < sheet.RowCount)
                        {
                            Group group = groupSupport.GetGroup(index);
                            if (group.Rows[0] is Group)
                            {
                                GroupInfo groupInfo = GetGroupInfoForGroup(group, sheet);
                                indent = groupInfo.Indent;
                                Brush brush = new SolidBrush((appearance.IsGrayscale ? ElementWindowless.ToGrayscale(groupInfo.IndentColor) : groupInfo.IndentColor));
                                Rectangle rectangle;
                                // Left-to-right bars stack from the left edge with x moving right.
                                // Right-to-left bars sit at the right edge of the remaining width.
                                // Width shrinks by the indent either way, and each bar is one
                                // pixel taller than the cell.
                                if (IsLeftToRight())
                                {
                                    rectangle = new Rectangle(x, y, indent, height + 1);
                                    x += indent;
                                }
                                else
                                {
                                    rectangle = new Rectangle(x + width - indent, y, indent, height + 1);
                                }
                                // The bar is clipped to the graphics clip bounds and only filled
                                // when something is left; the brush is disposed either way.
                                rectangle.Intersect(Rectangle.Round(graphics.ClipBounds));
                                if (!rectangle.IsEmpty)
                                {
                                    graphics.FillRectangle(brush, rectangle);
                                }
                                brush.Dispose();
                                width -= indent;
                            }
                            index++;
                        }
                    }
                }
                if (isActive)
                {
                    Rectangle cellBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                    // MouseOver and ShowActive are set only when the mouse is inside the cell
                    // rectangle, the mouse is active and a filter is hovered.
                    bool hovered = cellBounds.Contains(spread.PointToClient(Control.MousePosition));
                    hovered = (hovered && IsMouseActive);
                    appearance.MouseOver = (hovered && isFilterHovered);
                    appearance.ShowActive = (hovered && isFilterHovered);
                }
                if (isActive)
                {
                    if (spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                    {
                        appearance.RightToLeft = true;
                    }
                    else
                    {
                        appearance.RightToLeft = false;
                    }
                }
                else
                {
                    appearance.RightToLeft = rightToLeft;
                }
                // In right-to-left layout the left and right padding values are swapped before
                // use.
                CellPadding padding = appearance.CellPadding;
                if (appearance.RightToLeft)
                {
                    int left = padding.Left;
                    padding.Left = padding.Right;
                    padding.Right = left;
                    cellPadding.CopyFrom(padding, true);
                }
                // When overflow is allowed and the renderer can overflow, padding on the side
                // toward which text spills is zeroed. Left or General alignment clears the far
                // side, Center clears both, and Right clears the near side, with sides mirrored in
                // right-to-left layout.
                if (spread.AllowCellOverflow && renderer != null)
                {
                    IUniversalCellType universalCellType = renderer as IUniversalCellType;
                    if (universalCellType != null ? universalCellType.CanOverflow(painter) : renderer.CanOverflow())
                    {
                        appearance.IsRowSelectorVisible = true;
                        if (horizontalAlignment == CellHorizontalAlignment.Left || horizontalAlignment == CellHorizontalAlignment.General)
                        {
                            if (appearance.RightToLeft)
                            {
                                padding.Left = 0;
                            }
                            else
                            {
                                padding.Right = 0;
                            }
                        }
                        else if (horizontalAlignment == CellHorizontalAlignment.Center)
                        {
                            padding.Left = 0;
                            padding.Right = 0;
                        }
                        else if (horizontalAlignment == CellHorizontalAlignment.Right)
                        {
                            if (appearance.RightToLeft)
                            {
                                padding.Right = 0;
                            }
                            else
                            {
                                padding.Left = 0;
                            }
                        }
                    }
                }
                cellPadding.CopyFrom(padding, true);
            }
        }

        /// <summary>
        /// Runs ApplySelectionAppearance with the border taken from the style format, resets the
        /// text outputs, makes sure the format carries a CellPadding, then runs PaintGroupIndents
        /// on the content rectangle. The order matters: group indents need the content rectangle
        /// and the active-cell flag produced by the first call.
        /// </summary>
        private void PrepareCellRenderArgs(bool isActive, SpreadCellPainter painter, int rowPane, int columnPane, GridLayout2 layout, BandRange rowBand, ColumnSegment column, CellSpanInfo span, SheetView sheet, bool rightToLeft, RalraNo spread, bool focusVisible, int activeRowPane, int activeColumnPane, ColumnSegmentList frozenColumns, int firstColumn, VisualStyles visualStyles, float zoom, ColumnSegmentList columns, bool centerAcrossSpan, int activeColumn, int activeRow, Appearance appearance, ref GrapeCity.Spreadsheet.StyleFormat style, bool processMerge, int row, int columnIndex, ref int cellX, ref int cellY, ref int cellWidth, ref int cellHeight, OperationMode mode, ISheetSelectionModel selectionModel, int value1, int value2, int value3, int value4, int value5, int value6, int value7, ref int contentX, ref int contentY, ref int contentWidth, ref int contentHeight, ref bool containsSelection, IBorder border, ref bool isActiveCell, ref int rowOrigin, ref int columnOrigin, ref string displayText, ref Rectangle textBounds, ref int borderTop, ref int borderBottom, ref int borderLeft, ref int borderRight, ref bool isVisible, bool printing, bool skipOpacity)
        {
            containsSelection = false;
            ApplySelectionAppearance(spread, isActive, ref containsSelection, ref borderTop, ref borderBottom, CellPainter.GetBorder(ref style, Owner.Workbook, false), rightToLeft, ref borderLeft, ref borderRight, cellX, cellY, cellWidth, cellHeight, value1, value2, value3, value4, value5, value6, value7, ref contentX, ref contentY, ref contentWidth, ref contentHeight, ref isActiveCell, sheet, column, rowBand, span, selectionModel, mode, row, columnIndex, activeRow, activeColumn, appearance, rowPane, columnPane, activeRowPane, activeColumnPane, printing, skipOpacity);
            displayText = null;
            textBounds = Rectangle.Empty;
            CellPadding cellPadding = CellPainter.GetCellPadding(ref style);
            // A missing padding is created and stored on the format, so PaintGroupIndents always
            // has an object to copy into.
            if (cellPadding == null)
            {
                cellPadding = new CellPadding();
                CellPainter.SetCellPadding(ref style, cellPadding);
            }
            // The group source is the data model cast to IGroupSupport, which is null when the
            // model lacks group support, and then no indent bars are drawn.
            PaintGroupIndents(painter, ref rowOrigin, ref columnOrigin, ref isVisible, column, rowBand, span, spread, rightToLeft, zoom, firstColumn, isActive, isActiveCell, row, columnIndex, ref contentX, contentY, ref contentWidth, contentHeight, sheet.DataModel as IGroupSupport, sheet, ref cellPadding, CellPainter.ResolveRenderer(ref style, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, printing, false), CellPainter.GetHorizontalAlignment(ref style), appearance, cellX, cellY, cellWidth, cellHeight);
        }

        /// <summary>
        /// Paints the cell background inside a clip taken from a quadrilateral. The renderer must
        /// implement ITextOrientationSupport2, since it is cast without a check. Each corner of
        /// paintClip is shifted horizontally by its offset, so rotated text can get a slanted
        /// background.
        /// </summary>
        private void PaintCellBackground(SpreadCellPainter painter, object value, IRenderer renderer, bool showMouseOver, bool active, bool isTextRenderer, SelectionStyles selectionStyles, Appearance appearance, RalraNo spread, bool highlightHover, float zoom, int topLeftOffset, int topRightOffset, int bottomLeftOffset, int bottomRightOffset, Rectangle paintClip, ExtraRendererSettings extraSettings, ref GrapeCity.Spreadsheet.CfExecutedResult result)
        {
            ITextOrientationSupport2 textOrientationSupport = (ITextOrientationSupport2)renderer;
            GraphicsPath graphicsPath = new GraphicsPath();
            if (spreadControl.UsesEnhancedBorders())
            {
                SheetView sheet = painter.SourceSheetView;
                paintClip = GetCellRectangle2(sheet, null, sheet.VerticalGridLine, sheet.HorizontalGridLine, paintClip.X, paintClip.Y, paintClip.Width, paintClip.Height);
            }
            // For example, paintClip (10, 20, 100, 30) with bottom offsets of -10 gives corners
            // (10,20), (110,20), (100,50) and (0,50); the clip below is their bounding box from x
            // 0 to 110.
            Point point = new Point(paintClip.Left + topLeftOffset, paintClip.Top);
            Point point2 = new Point(paintClip.Right + topRightOffset, paintClip.Top);
            Point point3 = new Point(paintClip.Right + bottomRightOffset, paintClip.Bottom);
            Point point4 = new Point(paintClip.Left + bottomLeftOffset, paintClip.Bottom);
            graphicsPath.AddPolygon(new Point[]
            {
                point,
                point2,
                point3,
                point4
            });
            Point point5 = new Point(Math.Min(Math.Min(point.X, point2.X), Math.Min(point4.X, point3.X)), point.Y);
            Point point6 = new Point(Math.Max(Math.Max(point.X, point2.X), Math.Max(point4.X, point3.X)), point2.Y);
            Point pt = new Point(point6.X, point3.Y);
            Point pt2 = new Point(point5.X, point4.Y);
            GraphicsPath graphicsPath2 = new GraphicsPath();
            graphicsPath2.AddPolygon(new Point[]
            {
                point5,
                point6,
                pt,
                pt2
            });
            System.Drawing.Region region = new System.Drawing.Region(graphicsPath2);
            Graphics graphics = painter.Graphics;
            // The graphics state is saved before the clip is narrowed and restored after the
            // resources are disposed, so later drawing sees the original clip.
            GraphicsState gstate = graphics.Save();
            graphics.IntersectClip(region);
            IUniversalCellType universalCellType = textOrientationSupport as IUniversalCellType;
            bool isSelected = painter.IsSelected;
            // The disabled flag is set when the control is disabled or when hover highlighting is
            // on and the mouse is over the cell.
            bool disabled = (spread != null && !spread.Enabled) || (highlightHover && showMouseOver);
            // Selection colors come from the renderer only in the active view, for a selected
            // cell, for a non-text renderer, and when the selection style includes the renderer.
            if (active && isSelected && !isTextRenderer && (selectionStyles == SelectionStyles.SelectionRenderer || selectionStyles == SelectionStyles.Both))
            {
                if (universalCellType != null)
                {
                    universalCellType.PaintBackground(painter, paintClip, graphicsPath, value, ref result);
                }
                else
                {
                    textOrientationSupport.PaintBackground(graphics, graphicsPath, appearance, value, false, disabled, zoom);
                }
            }
            else if (universalCellType != null)
            {
                SheetView sheet = painter.SourceSheetView;
                // While printing with an opacity other than 255, the fill in the result is
                // adjusted before a universal cell type paints it.
                if (painter.IsPrinting && sheet.PrintInfo.Opacity != 255)
                {
                    ApplyOpacityToFill(ref result, sheet, this);
                }
                universalCellType.PaintBackground(painter, paintClip, graphicsPath, value, ref result);
            }
            else
            {
                textOrientationSupport.PaintBackground(graphics, graphicsPath, appearance, value, active && isSelected && !isTextRenderer, disabled, zoom);
            }
            region.Dispose();
            graphicsPath2.Dispose();
            graphicsPath.Dispose();
            graphics.Restore(gstate);
        }

        /// <summary>
        /// Returns false unless the border implements IBorderGrayscaleSupport, in which case it
        /// returns GrayscaleSetting's result cast to bool.
        /// </summary>
        internal static bool GetBorderGrayscale(IBorder border, bool enabled)
        {
            bool ret = false;
            if (border is IBorderGrayscaleSupport)
            {
                ret = (bool)((IBorderGrayscaleSupport)border).GrayscaleSetting(enabled);
            }
            return ret;
        }

        /// <summary>
        /// Returns false unless the renderer implements IValueTransformer, in which case it returns
        /// Transform's result cast to bool. PaintSparkline uses this to set a grayscale value and
        /// later pass the returned value back.
        /// </summary>
        internal static bool GetSparklineGrayscale(ISparklineRenderer renderer, bool grayscale)
        {
            bool ret = false;
            if (renderer is IValueTransformer)
            {
                ret = (bool)((IValueTransformer)renderer).Transform(grayscale);
            }
            return ret;
        }

        private void PaintSparkline(SpreadCellPainter painter, Graphics graphics, int x, int y, int width, int height, SheetView sheet, int row, int column, bool grayscaleSetting)
        {
            // Nothing is painted when the sheet has no sparkline container, the container is
            // empty, no sparkline exists at this row and column, or it has no renderer.
            if (sheet.SparklineContainer != null && !sheet.SparklineContainer.IsEmpty)
            {
                Sparkline thisSparkline = sheet.SparklineContainer.GetSparkline(row, column);
                if (thisSparkline != null)
                {
                    ISparklineRenderer rend = thisSparkline.Renderer;
                    if (rend != null)
                    {
                        bool oldGrayscale = false;
                        if (grayscaleSetting)
                        {
                            // The value returned here is passed back after painting, so grayscale
                            // is switched on only for this one paint.
                            oldGrayscale = GetSparklineGrayscale(rend, grayscaleSetting);
                        }
                        ExcelBaseSparkLineRenderer excelRenderer = rend as ExcelBaseSparkLineRenderer;
                        // Renderers with a date axis (SupportsDateAxis) take the painter as well; all others get
                        // only the graphics and bounds.
                        if (excelRenderer != null && excelRenderer.SupportsDateAxis)
                        {
                            excelRenderer.PaintSparklineValues(painter, graphics, new Rectangle(x, y, width, height), thisSparkline);
                        }
                        else
                        {
                            rend.PaintSparkline(graphics, new Rectangle(x, y, width, height), thisSparkline);
                        }

                        if (grayscaleSetting)
                        {
                            GetSparklineGrayscale(rend, oldGrayscale);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the cell's display text and, when an error icon applies, computes its bounds. A
        /// Mode 0 span reads the text from spanRow and spanColumn. errorIconBounds is Empty unless
        /// suppressNoteText is set, the text is not empty, and both width and height exceed 14
        /// times zoom; at zoom 1.5 both must be over 21.
        /// </summary>
        private void ComputeErrorIconBounds(Graphics graphics, ColumnSegment column, BandRange rowBand, CellSpanInfo span, int leftPadding, int rightPadding, int topPadding, int leftBorder, int rightBorder, int topBorder, int leftGrid, int rightGrid, int topGrid, float zoom, int x, int y, int width, int height, SheetView sheet, int spanRow, int spanColumn, int row, int columnIndex, ICellType cellType, Appearance appearance, ref string text, ref Rectangle errorIconBounds, bool clip, Rectangle paintClip)
        {
            text = ((span != null && span.Mode == 0) ? GetViewCellText(sheet, spanRow, spanColumn) : GetViewCellText(sheet, row, columnIndex));
            errorIconBounds = Rectangle.Empty;
            // The content width is the column width minus, on each side, the larger of the padding
            // and the grid line minus the border, clamped at zero.
            int contentWidth = Math.Max(0, column.Width - Math.Max(leftPadding, leftGrid - leftBorder) - Math.Max(rightPadding, rightGrid - rightBorder));
            int contentHeight = Math.Max(0, rowBand.Count - Math.Max(leftPadding, leftGrid - leftBorder) - Math.Max(rightPadding, rightGrid - rightBorder));
            if (suppressNoteText && !string.IsNullOrEmpty(text) && width > 14f * zoom && height > 14f * zoom)
            {
                int left = column.Start + Math.Max(leftPadding, leftGrid - leftBorder);
                int top = rowBand.Start + Math.Max(topPadding, topGrid - topBorder);
                IErrorIconSupport errorIconSupport = cellType as IErrorIconSupport;
                Rectangle rectangle = new Rectangle(left, top, contentWidth, contentHeight);
                // With clip set, the content rectangle is cut down to paintClip before use.
                Rectangle rectangle2 = clip ? Rectangle.Intersect(rectangle, paintClip) : rectangle;
                left = rectangle2.X;
                top = rectangle2.Y;
                contentWidth = rectangle2.Width;
                contentHeight = rectangle2.Height;
                // A cell type implementing IErrorIconSupport is given the whole span rectangle for
                // Mode 0 spans, or the content rectangle otherwise, and returns the final bounds.
                if (errorIconSupport != null)
                {
                    if (span != null && span.Mode == 0)
                    {
                        Rectangle rectangle3 = new Rectangle(x, y, width, height);
                        errorIconBounds = (clip ? Rectangle.Intersect(rectangle3, paintClip) : rectangle3);
                    }
                    else
                    {
                        errorIconBounds = new Rectangle(left, top, contentWidth, contentHeight);
                    }
                    errorIconBounds = errorIconSupport.GetErrorIconBound(graphics, appearance, errorIconBounds, zoom);
                }
                else if (span != null && span.Mode == 0)
                {
                    errorIconBounds = CreateErrorIconRectangle(x, y, width, height, zoom);
                }
                else
                {
                    errorIconBounds = CreateErrorIconRectangle(left, top, contentWidth, contentHeight, zoom);
                }
            }
        }

        /// <summary>
        /// Places a zoom-scaled box near the right end of the given rectangle, vertically centered,
        /// with sizes truncated to int. For example, (0, 0, 100, 20) at zoom 1 gives (83, 5, 12,
        /// 11), and at zoom 2 gives (66, 0, 24, 22).
        /// </summary>
        private Rectangle CreateErrorIconRectangle(int x, int y, int width, int height, float zoom)
        {
            return new Rectangle(x + width - (int)(17f * zoom), y + height / 2 - (int)(5f * zoom), (int)(12f * zoom), (int)(11f * zoom));
        }

        private void PaintErrorIcon(Graphics g, int x, int y, int width, int height, string text, Rectangle errorIconBounds, CellSpanInfo span, SheetView sheet, int row, int column)
        {
            // Paints under the same conditions ComputeErrorIconBounds used, so an Empty bounds
            // rectangle means no icon. Drawing is clipped to the cell rectangle and the graphics
            // state is restored afterward.
            if (suppressNoteText && !string.IsNullOrEmpty(text) && errorIconBounds != Rectangle.Empty)
            {
                Rectangle rectangle = new Rectangle(x, y, width, height);
                GraphicsState gstate = g.Save();
                g.SetClip(rectangle);
                errorIconRenderer.Paint(g, errorIconBounds);
                g.Restore(gstate);
            }
        }

        /// <summary>
        /// Adjusts x and width for a Mode 2 span with center-across-span. Centered text first takes
        /// the span's full view width. While the active view edits a cell in the span's row, from
        /// this column onward, width is cut to end where the edit column's segment starts.
        /// </summary>
        private void ApplyEditingAlignment(CellSpanInfo span, ColumnSegment column, BandRange rowBand, bool centerAcrossSpan, Appearance appearance, ref int x, ref int width, bool active, int rowPane, int columnPane, int columnIndex, SheetView sheet)
        {
            if ((span != null && span.Mode == 2) && centerAcrossSpan && appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
            {
                x = span.ViewColumn;
                width = span.ViewColumnCount;
            }
            if (active && (span != null && span.Mode == 2) && centerAcrossSpan)
            {
                if (this.editorControl != null && this.editRow == span.Level && rowBand.Origin == span.Level && span.ColumnCount == 1 && this.editColumn >= span.Depth && this.editColumn < span.Row + span.RowCount && this.editColumn >= column.Index)
                {
                    if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center || appearance.HorizontalAlignment == CellHorizontalAlignment.Left)
                    {
                        // The edit column's segment is looked up in this column pane, falling back
                        // to pane 0 when the pane is -1.
                        ColumnSegment segment = GetColumnPaneSegment(columnPane, this.editColumn);
                        if (segment == null && columnPane == -1)
                        {
                            segment = GetColumnPaneSegment(0, this.editColumn);
                        }
                        if (segment != null)
                        {
                            // For example, span.ViewColumn = 50 and an edit segment starting at
                            // 170 gives width 120, so painted text stops at the editor.
                            width = segment.Start - span.ViewColumn;
                        }
                    }
                }
            }
        }
    }
}
