/*
 * Paints the column-header cells of one column pane of the active sheet onto the context's
 * Graphics. It first settles the visual style, the header grid lines and their sizes, the
 * collapsed-border margins and the header rows that carry auto text, sort and filter. It then
 * clips to the pane's header rectangle and walks each visible header row segment against each
 * column band that meets the clip. For every cell it finds the merged span or the plain cell
 * bounds, composes the header style into one shared StyleInfo and Appearance, sets sort, filter,
 * hover and selection flags, and passes the display value to the renderer. It then adds filter
 * buttons, grid lines, borders, note indicators, red insert markers and selection overlays, fills
 * uncovered header space with PaintGrayArea, and restores the saved graphics state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using System.Security.Permissions;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region PaintColumnHeaders

        /// <summary>
        /// Paints the header cells of columnPane into context.Graphics. A row can count as the last
        /// header row for the pinned-column flag only when columnPane is -1. When no sheet view
        /// exists it returns before touching the Graphics. Otherwise every g.Save in the body has a
        /// matching g.Restore, so the caller gets its clip back unchanged. stateStyle and state are
        /// reused for every cell, so a per-cell property that is not reassigned on each pass
        /// carries over from the previous cell.
        /// </summary>
        void PaintColumnHeaders(CellPaintingContext context, int columnPane)
        {
            // A null sheet ends the call before anything is drawn, including the gray fill.
            SheetView sheet = GetSheetView();
            if (sheet == null)
                return;

            System.Drawing.Graphics g = context.Graphics;
            SpreadWorksheetAdapter model = sheet.Worksheet;

            // Half-sizes of the red insert-marker triangles, scaled by the owner's dimension
            // factor and truncated to whole pixels. At a factor of 1.5 the top gap is (int)7.5 = 7
            // and the left gap is 9. They are used only by the insert-marker drawing near the end
            // of the loop.
            int DISCLOSURE_TOP_GAP = (int)(5 * OwnerScaleDimension);
            int DISCLOSURE_LEFT_GAP = (int)(6 * OwnerScaleDimension);

            // Starts from the sheet's own header grid lines. These are swapped for
            // GridLineType.None below when themed painting applies, and the swapped lines then
            // feed the grid sizes, the cell bounds and DrawGridLineBevel.
            GridLine Hgl = sheet.ColumnHeaderHorizontalGridLine;
            GridLine Vgl = sheet.ColumnHeaderVerticalGridLine;

            // rows are the header row segments and cols are the column bands of this pane.
            // layoutInfo holds the merged header spans that FindFirstSpan searches for each cell.
            SegmentList rows = GetRowSegments(true);
            AxisBandList cols = GetColumnPane(columnPane, true);
            SpanList2 layoutInfo = GetColumnHeaderCellPane(columnPane);
            // Both objects are allocated once per call and refilled for each cell. ImageIndex is
            // set only here, so every cell paints with the same value.
            StyleInfo stateStyle = new StyleInfo();
            Appearance state = new Appearance();
            state.ImageIndex = HeaderIndicatorPositionAdjusting;

            // Precedence of the visual style: the default first, then Off when classic painting is
            // forced, then the sheet's own setting unless it is Inherit. A sheet-level setting
            // therefore wins even over forceClassicStyle.
            VisualStyles vs = defaultVisualStyles;
            if (forceClassicStyle)
                vs = VisualStyles.Off;
            if (sheet != null && sheet.VisualStyles != VisualStyles.Inherit)
                vs = sheet.VisualStyles;

            bool useVC = false;
            // The device caps are read through a temporary HDC, which is released right away
            // because the Graphics cannot be used while its HDC is held. The result goes into
            // state.State, and visual styles are considered only when it equals SpanKind.One.
            IntPtr dc = g.GetHdc();
            state.State = (SpanKind)VisualStyle.GetDeviceCaps(dc, 2);
            bool isDisplay = state.State == SpanKind.One;
            g.ReleaseHdc(dc);

            // compatibleMode is used only later, to turn off isContainsSelectionSet for every
            // cell.
            bool compatibleMode = IsHeaderRowIndex(columnPane);
            if (isDisplay)
            {
                // Themed drawing needs both the display check above and the application's
                // visual-style state combined with the resolved vs.
                useVC = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, vs);
            }
            
            // The first header cell decides the effective style. Its composed appearance may
            // override vs unless it says Inherit. Unless that result is Off, both grid lines
            // become None, so the sizes computed next and the bevel drawing later work from empty
            // lines.
            if (useVC && isDisplay)
            {
                VisualStyles activeVS = vs;
                if (rows != null && rows.Count > 0 && cols != null && cols.Count > 0)
                {
                    // The third argument is the row index modulo AltRowCount. For row 3 with
                    // AltRowCount 2 it passes 1, which selects the alternating-row style.
                    sheet.ColumnHeaderStyleModel.GetCompositeInfo(rows[0].Index, sheet.GetModelColumnFromViewColumn(cols[0].Index), rows[0].Index % sheet.ColumnHeaderStyleModel.AltRowCount, stateStyle);
                    stateStyle.GetAppearance(state);
                    activeVS = (state.VisualStyles == VisualStyles.Inherit) ? vs : state.VisualStyles;
                }
                // turn off grid lines unless visual styles are off
                if (activeVS != VisualStyles.Off)
                {
                    Hgl = new GridLine(GridLineType.None);
                    Vgl = new GridLine(GridLineType.None);
                }
            }

            bool rightToLeft = IsRightToLeft();
            int gridLeft = 0;
            int gridTop = 0;
            int gridRight = 0;
            int gridBottom = 0;
            // Grid-line thickness on each side of a cell comes first. The collapsed-border margins
            // are then derived from it, and they widen the clip rectangle, the merged-cell clip
            // and the border rectangle so borders on shared edges are drawn outside the cell.
            GetGridLineSizes(sheet, Vgl, Hgl, out gridTop, out gridLeft, out gridRight, out gridBottom);
            int marginLeft = 0;
            int marginRight = 0;
            int marginTop = 0;
            GetCollapsedBorderSizes(gridLeft, gridRight, gridBottom, out marginLeft, out marginRight, out marginTop);
           
            // Both selection flags start false for the whole call and are reassigned only inside
            // the legacyProtect branch of the loop.
            bool headerLock = false;
            bool headerContainsSelection = false;
            GraphicsState gs1 = null;
            GraphicsState gs2 = null;

            int autoTextRow = sheet.ColumnHeader.AutoTextIndex;
            int autoSortRow = sheet.ColumnHeader.AutoSortIndex;
            // In FilterBar mode the filter row is -2. The clamp below does not touch it and the
            // per-column lookup is skipped, so no header row matches it and no filter state is
            // set.
            int autoFilterRow = (sheet.AutoFilterMode == AutoFilterMode.FilterBar) ? -2 : sheet.ColumnHeader.AutoFilterIndex;

            // headerRect is this pane's header area. Its X and width come from the column
            // viewport, and its Y and height from the column header.
            System.Drawing.Rectangle headerRect = new System.Drawing.Rectangle(GetColumnViewportX(columnPane), GetColumnHeaderBottom(), GetColumnViewportWidth(columnPane), GetColumnHeaderHeight());
            System.Drawing.Rectangle crect = System.Drawing.Rectangle.Truncate(g.ClipBounds);
            // The current clip is widened so cells whose borders reach into it are still painted.
            // A clip of (100,0,50,20) with marginLeft 1, marginRight 1 and marginTop 1 becomes
            // (99,0,52,21).
            System.Drawing.Rectangle clipRect = new System.Drawing.Rectangle(crect.X - marginRight, crect.Y, crect.Width + marginLeft + marginRight, crect.Height + marginTop);

            // Selection painting in the headers needs legacy Protect behavior or the given
            // worksheet lock being allowed. showSelection also needs the fill handle to be
            // visible; the single & evaluates both sides.
            bool legacyProtect = ((sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0) || IsEditAllowed(sheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)16384);
            bool showSelection = IsFillHandleVisible() & legacyProtect;
            System.Drawing.Image savePicture = null;
            // The new style path is taken when the Style bit of LegacyBehaviors is clear.
            // legacyMode keeps header back colors off the skin and stops newColumnPainter from
            // running.
            bool useNewStyle = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool legacyMode = spreadControl.m_mz();
            ICellPainter newColumnPainter = spreadControl.p_af;

            bool legacyBookProtect = (model.SpreadBook.p_f & LegacyBehaviors.Protect) != 0;

            // gs1 is restored only at the very end. The header-rectangle clip is skipped when
            // classic painting is forced, so cells may then paint outside headerRect.
            gs1 = g.Save();
            if (!forceClassicStyle)
            {
                g.IntersectClip(headerRect);
            }

            // Each of the three indexes maps -1 or an out-of-range value to the last header data
            // row. With RowCount 3, an AutoTextIndex of 5 becomes 2. Values below -1, such as the
            // FilterBar -2, pass through unchanged.
            if (autoTextRow == -1 || autoTextRow >= sheet.ColumnHeaderDataModel.RowCount)
                autoTextRow = sheet.ColumnHeaderDataModel.RowCount - 1;
            if (autoSortRow == -1 || autoSortRow >= sheet.ColumnHeaderDataModel.RowCount)
                autoSortRow = sheet.ColumnHeaderDataModel.RowCount - 1;
            if (autoFilterRow == -1 || autoFilterRow >= sheet.ColumnHeaderDataModel.RowCount)
                autoFilterRow = sheet.ColumnHeaderDataModel.RowCount - 1;

            // When either list is empty, the else branch fills the whole header rectangle with the
            // gray area.
            int rows_count = rows.Count;
            int cols_count = cols.Count;
            if (rows_count > 0 && cols_count > 0)
            {
                bool isCenterCol = false;
                int centerColIndex = -1;
                int rightStickyColIndex = -1;
                // The table under the active cell marks a range of columns whose last header row
                // shows values from the table's first data row and a filter button. A
                // DataRange.Column of 2 with ColumnCount 4 gives columns 2 to 5. When the table
                // header is not visible, isCenterCol stays false and no sort bar is painted.
                TableView centerTable = sheet.GetTable(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                if (IsTableHeaderVisible(sheet, centerTable))
                {
                    centerColIndex = centerTable.DataRange.Column;
                    rightStickyColIndex = (centerColIndex + centerTable.DataRange.ColumnCount - 1);
                    isCenterCol = true;
                }

                // The context is filled once before the loop with the header subtype, the pane,
                // both caches and the span info, so painters called with it during the loop see
                // this pane's layout.
                context.subType = GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader;
                context.firstRowOffset = 0;
                context.firstColumnOffset = columnPane;
                context.rowCache = rows;
                context.columnCache = cols;
                context.mergeState = layoutInfo;
                bool canHeaderScroll = HasSheetView();
                // The pinned axis indexes and the last header row together decide
                // ShowSelectionState for cells in the final header row.
                int[] hiddenColIndices = sheet.GetPinnedAxisIndexes(false);
                int lastHeaderRow = sheet.ColumnHeader.RowCount - 1;

                // When the header can scroll, the last visible sheet column is found by searching
                // backward from the last column. Otherwise lastColIndex stays -1 and the last band
                // in cols is used instead.
                int lastColIndex = -1;
                if (canHeaderScroll)
                    lastColIndex = FindVisibleColumnBackward(sheet.ColumnCount - 1, false, false);

                SheetSegment rowLayoutModel;
                AxisBand columnLayoutModel;
                for (int j = 0; j < rows_count; j++)
                {
                    rowLayoutModel = rows[j];
                    // Header rows that do not meet the widened clip are skipped along with all
                    // their cells.
                    if (rowLayoutModel.OverlapsBody(clipRect))
                    {
                        // lastRow requires both columnPane -1 and this segment being the final
                        // header row.
                        bool lastRow = (columnPane == -1) && (rowLayoutModel.Index == lastHeaderRow);

                        for (int i = 0; i < cols_count; i++)
                        {
                            // isNullSet is reset for each cell because state is shared. It is set
                            // again only on the auto-sort row, where it switches the filter button
                            // onto the enhanced-menu path and stops the sort and filter rectangles
                            // from being recorded.
                            state.isNullSet = false;
                            columnLayoutModel = cols[i];

                            bool outOfBounds = false;
                            bool outsideClip = false;
                            // With the Default indicator a band outside the clip is simply
                            // skipped. Otherwise it is flagged outsideClip and handed to
                            // ShouldSkipColumnGrip, which may skip it or set outOfBounds by ref.
                            // An outOfBounds cell still paints but gets no value, no sort or
                            // filter state, no border and no note.
                            if (!columnLayoutModel.Intersects(clipRect))
                            {
                                if (ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Default)
                                {
                                    continue;
                                }
                                outsideClip = true;
                            }

                            if (ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && ShouldSkipColumnGrip(columnLayoutModel, outsideClip, cols_count, cols, i, ref outOfBounds, clipRect))
                                continue;

                            // Returns the merged header span covering this row and band, or null
                            // for a plain cell.
                            CellSpan cellLayoutModel = layoutInfo.FindFirstSpan(rowLayoutModel.Index, columnLayoutModel.Index);

                            int row;
                            int column;
                            int x;
                            int y;
                            int width;
                            int height;

                            if (cellLayoutModel != null)
                            {
                                // Margins apply only on the span's outer edges: left and right
                                // when the span's p_i equals this band's index, top when p_f
                                // equals this row's index. Inner slices of a merged cell therefore
                                // get no extra clip room.
                                int spanMarginLeft = (cellLayoutModel.p_i == columnLayoutModel.Index) ? marginLeft : 0;
                                int spanMarginRight = (cellLayoutModel.p_i == columnLayoutModel.Index) ? marginRight : 0;
                                int spanMarginTop = (cellLayoutModel.p_f == rowLayoutModel.Index) ? marginTop : 0;

                                // Row, column, position and size come from the span, so each band
                                // of a merged cell paints the whole merged rectangle. The clip set
                                // below limits each pass to this band's slice.
                                row = cellLayoutModel.p_c;
                                column = cellLayoutModel.p_d;
                                x = cellLayoutModel.p_l;
                                y = cellLayoutModel.p_m;
                                width = cellLayoutModel.p_p;
                                height = cellLayoutModel.p_q;

                                int clipX = columnLayoutModel.Start;
                                int clipWidth = columnLayoutModel.Size;
                                bool clipToMergeAnchor = true;
                                GrapeCity.Drawing.Rect gripBounds;

                                // In Enhanced mode TryGetColumnGripBounds may move clipX and x and
                                // resize clipWidth and width by ref, and may turn off
                                // clipToMergeAnchor. A false result skips the cell before gs2 is
                                // saved, so nothing needs restoring.
                                if (ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && !TryGetColumnGripBounds(outOfBounds, i, cellLayoutModel, columnLayoutModel, rowLayoutModel, ref clipX, ref x, ref clipWidth, ref width, ref clipToMergeAnchor, cols_count, cols, rightToLeft, false, out gripBounds))
                                {
                                    continue;
                                }

                                // gs2 is saved only for spans and restored at the end of the
                                // iteration under the same condition. With clipToMergeAnchor the
                                // slice is widened by the span margins. For example, clipX 40,
                                // width 30, marginLeft 1 and marginRight 1 give a clip from 39
                                // that is 32 wide.
                                gs2 = g.Save();
                                if (clipToMergeAnchor)
                                {
                                    g.IntersectClip(new System.Drawing.Rectangle(clipX - spanMarginLeft, rowLayoutModel.Origin - spanMarginTop, clipWidth + spanMarginLeft + spanMarginRight, rowLayoutModel.Size + spanMarginTop));
                                }
                                else
                                {
                                    g.IntersectClip(new System.Drawing.Rectangle(clipX, rowLayoutModel.Origin, clipWidth, rowLayoutModel.Size));
                                }
                            }
                            else
                            {
                                // A plain cell takes its row and column from the segment and band,
                                // and its bounds straight from their origin and size.
                                row = rowLayoutModel.Index;
                                column = columnLayoutModel.Index;
                                x = columnLayoutModel.Start;
                                y = rowLayoutModel.Origin;
                                width = columnLayoutModel.Size;
                                height = rowLayoutModel.Size;

                                if (ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                                {
                                    // In Enhanced mode x and width may be adjusted by ref for
                                    // zero-width columns before anything is drawn.
                                    AdjustColumnGripBounds(outOfBounds, i, column, cols_count, cols, ref x, ref width, rightToLeft);
                                }
                            }

                            // ml is the word-wrap flag handed to state.IsPreferredSizeCached. It
                            // defaults to true and may be replaced by the style model or by
                            // WordWrap2, where a null WordWrap2 still means true.
                            bool ml = true;

                            if (useNewStyle)
                            {
                                // A SubDefaultSheetStyleModel returns the wrap flag directly. Any
                                // other model is queried with the alternating-row index and leaves
                                // ml to the renderer. Each path falls back to the active skin's
                                // header renderer when the style has none.
                                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel hsdssm = sheet.ColumnHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                                if (hsdssm != null)
                                {
                                    hsdssm.GetCompositeInfo(row, sheet.GetModelColumnFromViewColumn(column), stateStyle, out ml);
                                    if (stateStyle.Renderer == null)
                                        stateStyle.Renderer = Owner.ActiveSkin.ColumnHeaderRenderer;
                                }
                                else
                                {
                                    sheet.ColumnHeaderStyleModel.GetCompositeInfo(row, sheet.GetModelColumnFromViewColumn(column), row % sheet.ColumnHeaderStyleModel.AltRowCount, stateStyle);
                                    if (stateStyle.Renderer == null)
                                        stateStyle.Renderer = Owner.ActiveSkin.ColumnHeaderRenderer;
                                    if (stateStyle.Renderer as ColumnHeaderRenderer != null)
                                        ml = ((ColumnHeaderRenderer)stateStyle.Renderer).WordWrap2 ?? true;
                                }
                            }
                            else
                            {
                                sheet.ColumnHeaderStyleModel.GetCompositeInfo(row, sheet.GetModelColumnFromViewColumn(column), row % sheet.ColumnHeaderStyleModel.AltRowCount, stateStyle);
                                if (stateStyle.Renderer == null)
                                    stateStyle.Renderer = Owner.ActiveSkin.ColumnHeaderRenderer;
                                if (stateStyle.Renderer is ColumnHeaderRenderer)
                                {
                                    ml = ((ColumnHeaderRenderer)stateStyle.Renderer).WordWrap2 ?? true;
                                }
                            }

                            // The enhanced context menu is used only when the sheet enables it,
                            // the column allows both filtering and auto sort, and the filter mode
                            // is EnhancedContextMenu.
                            bool useSortEnhancedContextMenu = sheet.AutoSortEnhancedContextMenu && sheet.GetColumnAllowFilter(column) && sheet.GetColumnAllowAutoSort(column) && sheet.AutoFilterMode == AutoFilterMode.EnhancedContextMenu;

                            // Looked up in model-column coordinates, cr is the header span at this
                            // cell. It is used only to move the sort and filter rows up to a
                            // span's top row.
                            CellRange cr = sheet.ColumnHeaderSpanModel.Find(row, sheet.GetModelColumnFromViewColumn(column));

                            // A per-column filter row overrides the shared one, and an invalid
                            // value falls back to the last header row. An index strictly inside a
                            // span moves to the span's top row: with a span at Row 0 and RowCount
                            // 3, index 2 becomes 0, while index 0 stays. The result persists into
                            // later cells.
                            if (sheet.AutoFilterMode != AutoFilterMode.FilterBar &&
                                sheet.ColumnAxisModel is IAutoFilterIndexSupport)
                            {
                                autoFilterRow = ((IAutoFilterIndexSupport)(sheet.ColumnAxisModel)).GetAutoFilterIndex(sheet.GetModelColumnFromViewColumn(column));
                                if (autoFilterRow < 0 || autoFilterRow >= sheet.ColumnHeaderDataModel.RowCount)
                                    autoFilterRow = sheet.ColumnHeaderDataModel.RowCount - 1;
                                if (cr != null && cr.Row < autoFilterRow && autoFilterRow < cr.Row + cr.RowCount)
                                    autoFilterRow = cr.Row;
                            }

                            // The sort row is resolved like the filter row. When the enhanced
                            // context menu is in use, the sort row is forced onto the filter row
                            // so both indicators land in the same header cell.
                            if (sheet.ColumnAxisModel is IAutoSortIndexSupport)
                            {
                                autoSortRow = ((IAutoSortIndexSupport)(sheet.ColumnAxisModel)).GetAutoSortIndex(sheet.GetModelColumnFromViewColumn(column));
                                if (autoSortRow < 0 || autoSortRow >= sheet.ColumnHeaderDataModel.RowCount)
                                    autoSortRow = sheet.ColumnHeaderDataModel.RowCount - 1;
                                if (cr != null && cr.Row < autoSortRow && autoSortRow < cr.Row + cr.RowCount)
                                    autoSortRow = cr.Row;

                                if (autoSortRow != autoFilterRow && useSortEnhancedContextMenu)
                                {
                                    autoSortRow = autoFilterRow;
                                }
                            }
                            // Header cells always paint without padding. The padding is cleared
                            // only when some padding is set.
                            if (!stateStyle.CellPadding.IsEmpty)
                                stateStyle.CellPadding.All = 0;

                            // The border is dropped when m_mz reports true. sb is used only for
                            // PaintBorder after the cell is painted.
                            IBorder sb = spreadControl.m_mz() ? null : stateStyle.Border;

                            // The composed style is copied into state before the header defaults
                            // below fill gaps. ShowActive is cleared for each cell, and only the
                            // hover logic can set it again.
                            stateStyle.GetAppearance(state);
                            state.ShowActive = false;
                            state.IsPreferredSizeCached = ml;
                            state.isAlignmentSet = spreadControl.m_mz();
                            state.ShowSelectionState = lastRow && IsIndexPinned(column, hiddenColIndices);
                            SpreadSkin skin = Owner.Skin ?? Owner.ActiveSkin;

                            // In legacy mode an empty back color stays empty instead of taking the
                            // skin's header color. The fore color falls back to the skin in every
                            // mode.
                            if (!legacyMode)
                            {
                                if (state.BackColor.IsEmpty)
                                    state.BackColor = skin.GetHeaderBackColor();
                            }

                            if (state.ForeColor.IsEmpty)
                                state.ForeColor = skin.GetHeaderForeColor();

                            // General alignment in headers means centered on both axes.
                            if (state.HorizontalAlignment == CellHorizontalAlignment.General)
                                state.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
                            if (state.VerticalAlignment == CellVerticalAlignment.General)
                                state.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;

                            state.DisplayZero = true;

                            // An unset font falls back to the control's font.
                            if (state.Font == null)
                                state.Font = spreadControl.Font;

                            state.DrawPrimaryButton = true;
                            state.DrawSecondaryButton = true;

                            // An inherited visual style on the cell resolves to the style settled
                            // at the top of the call.
                            state.VisualStyles = (state.VisualStyles == VisualStyles.Inherit) ? vs : state.VisualStyles;

                            if (!IsLeftToRight())
                                state.RightToLeft = true;

                            // These flags on the shared state are set from the cell's position:
                            // isBackColorSet only on the first row segment, isForeColorSet only on
                            // the last, and isFontSet only on the first band. isForeColorSet also
                            // gates the background phase of newColumnPainter below.
                            state.isBackColorSet = (j == 0);
                            state.isForeColorSet = (j == rows.Count - 1);

                            state.isFontSet = (i == 0);
                            // isContainsSelectionSet marks the rightmost header cell: the last
                            // visible sheet column when the header can scroll, or else the last
                            // band in cols. It is never set in compatibleMode.
                            state.isContainsSelectionSet = !compatibleMode && ((canHeaderScroll && columnLayoutModel.Index == lastColIndex) || (!canHeaderScroll && i == cols.Count - 1));

                            // If the last band runs past the header's right edge, the band before
                            // it counts as the near-right one. With a header from 0 to 500 and a
                            // last band of Index 9 starting at 480 with Size 40, the end 520
                            // exceeds 500, so nearRightIndex is 8 and isLockSet is true only for
                            // column 8.
                            AxisBand lastColumn = cols[cols.Count - 1];
                            int nearRightIndex;
                            if (lastColumn.Start + lastColumn.Size > headerRect.X + headerRect.Width)
                                nearRightIndex = lastColumn.Index - 1;
                            else
                                nearRightIndex = lastColumn.Index;
                            state.isLockSet = (columnLayoutModel.Index == nearRightIndex);

                            // The sort bar covers the table's columns, and only on the last row
                            // segment in this pane.
                            bool sortBar = isCenterCol && column >= centerColIndex && column <= rightStickyColIndex && j == rows_count - 1;

                            object value;
                            // Value lookup order: the table's first data row for sort-bar cells,
                            // then the header data model, then the column label for
                            // ColumnHeaderRenderer or the typed header value otherwise. A calc
                            // error at either stage becomes its mapped display value.
                            // Out-of-bounds cells always get null.
                            if (!outOfBounds)
                            {
                                value = null;
                                if (sortBar)
                                {
                                    value = sheet.GetModelValue(centerTable.DataRange.Row, column);

                                    if (value != null && value is GrapeCity.CalcEngine.CalcError)
                                    {
                                        GrapeCity.CalcEngine.CalcError ce = (GrapeCity.CalcEngine.CalcError)value;
                                        value = CalcValueHelper.MapError(ce);
                                    }
                                }
                                if (value == null)
                                {
                                    value = sheet.ColumnHeaderDataModel.GetValue(row, sheet.GetModelColumnFromViewColumn(column));
                                    if (value == null)
                                    {
                                        value = stateStyle.Renderer is ColumnHeaderRenderer ? sheet.GetColumnLabel(row, column) : sheet.GetColumnHeaderValue<object>(row, column);
                                    }

                                    if (value != null && value is GrapeCity.CalcEngine.CalcError)
                                    {
                                        GrapeCity.CalcEngine.CalcError ce = (GrapeCity.CalcEngine.CalcError)value;
                                        value = CalcValueHelper.MapError(ce);
                                    }
                                }
                            }
                            else
                            {
                                value = null;
                            }

                            int paintx;
                            int painty;
                            int paintWidth;
                            int paintHeight;

                            // Out-of-bounds cells shrink by the grid sizes, clamped at zero. A
                            // width of 1 with gridLeft 1 and gridRight 1 gives Max(0,-1) = 0, so
                            // the renderer call below is skipped. Other cells take their bounds
                            // from GetCellBounds, which also accounts for the style border.
                            if (outOfBounds)
                            {
                                paintx = x;
                                painty = y;

                                paintWidth = Math.Max(0, width - gridLeft - gridRight);
                                paintHeight = Math.Max(0, height - gridTop - gridBottom);
                            }
                            else
                            {
                                Rectangle cellBounds = GetCellBounds(sheet, stateStyle.Border, Vgl, Hgl,
                                    x, y, width, height);

                                paintx = cellBounds.X;
                                painty = cellBounds.Y;
                                paintWidth = cellBounds.Width;
                                paintHeight = cellBounds.Height;
                            }

                            if (legacyProtect)
                            {
                                // headerLock follows a whole-column selection. In any mode but
                                // ReadOnly, headerContainsSelection is set when selection headers
                                // are painted, no other sheet is being edited, and either some
                                // cell in the column is selected or the column is active.
                                headerLock = spreadControl.PaintSelectionHeader && sheet.SelectionModel.IsSelected(-1, column);

                                if (sheet.EffectiveOperationMode != OperationMode.ReadOnly)
                                {
                                    headerContainsSelection = (spreadControl.PaintSelectionHeader
                                        && ((EditingSheetViewIndex == -1)
                                        || (EditingSheetViewIndex == ActiveSheetIndex))
                                        && (!sheet.SelectionModel.IsAnyCellInColumnSelected(column)
                                        ? (sheet.ActiveColumnIndex == column) : true));
                                }

                                // With border selection painting and a nonzero span policy, both
                                // flags are recomputed from the band's index instead of the cell's
                                // column. A merged cell is therefore highlighted per band slice.
                                if (PaintSelectionBorder && spreadControl.PaintSelectionHeader && cellSpanPolicy != 0)
                                {
                                    //only for border selection - highlight headers accordingly
                                    headerLock = sheet.SelectionModel.IsSelected(-1, columnLayoutModel.Index);
                                    headerContainsSelection = sheet.SelectionModel.IsAnyCellInColumnSelected(columnLayoutModel.Index) || sheet.ActiveColumnIndex == columnLayoutModel.Index;
                                }
                            }

                            // Each skin style, when present, is copied into the shared state
                            // fields named here. When a skin style is absent the fields keep the
                            // values from the previous cell.
                            if (skin.HeaderSelectedStyle != null)
                            {
                                state.gridBackColor = skin.HeaderSelectedStyle.BackColor;
                                state.headerForeColor = skin.HeaderSelectedStyle.ForeColor;
                            }
                            if (skin.HeaderHoverStyle != null)
                            {
                                state.gridForeColor = skin.HeaderHoverStyle.BackColor;
                                state.rowBackColor = skin.HeaderHoverStyle.ForeColor;
                            }
                            if (skin.HeaderContainsSelectedStyle != null)
                            {
                                state.headerBackColor = skin.HeaderContainsSelectedStyle.BackColor;
                                state.rowForeColor = skin.HeaderContainsSelectedStyle.ForeColor;
                            }

                            state.SelectionFont = sheet.SelectionFont;

                            // Lock colors and lock font fall back to the sheet's values only when
                            // the cell style leaves them unset.
                            if (state.LockBackColor == System.Drawing.Color.Empty)
                                state.LockBackColor = sheet.LockBackColor;
                            if (state.LockForeColor == System.Drawing.Color.Empty)
                                state.LockForeColor = sheet.LockForeColor;
                            if (state.LockFont == null)
                                state.LockFont = sheet.LockFont;

                            // The note indicator color and size are read now and used only if a
                            // note is painted after the border.
                            Color indicatorColor = stateStyle.NoteIndicatorColor;
                            Size indicatorSize = stateStyle.NoteIndicatorSize;

                            // Forced classic painting overrides the back, selection and lock
                            // colors with a translucent yellow of alpha 60.
                            if (forceClassicStyle)
                            {
                                state.BackColor = Color.FromArgb(60, Color.Yellow);
                                state.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
                                state.LockBackColor = Color.FromArgb(60, Color.Yellow);
                            }

                            // The renderer's Picture is saved before painting and written back
                            // after the insert markers, so whatever painting changes, it does not
                            // carry over to the next cell.
                            if (stateStyle.Renderer is ColumnHeaderRenderer)
                            {
                                savePicture = ((ColumnHeaderRenderer)stateStyle.Renderer).Picture;
                            }

                            // The axis model's sort indicator is used only on the auto-sort row
                            // and only when the enhanced context menu is not in use.
                            FarPoint.Win.Spread.Model.SortIndicator s = FarPoint.Win.Spread.Model.SortIndicator.None;
                            if (!outOfBounds && row == autoSortRow && !useSortEnhancedContextMenu)
                            {
                                s = sheet.ColumnAxisModel.GetSortIndicator(sheet.GetModelColumnFromViewColumn(column));
                            }

                            state.SortState = SortState.None;
                            state.FilterState = FilterState.None;
                            if (!outOfBounds && row == autoSortRow)
                            {
                                // With the enhanced menu on, a sheet-level AutoFilter whose
                                // Range.Row is -1 supplies the sort order. Its fields are scanned
                                // in order, the key column is mapped to a view column when columns
                                // are mapped, and the first match sets ascending or descending.
                                if (sheet.AutoSortEnhancedContextMenu)
                                {
                                    GrapeCity.Spreadsheet.AutoFilter af = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).AutoFilter;
                                    if (af != null)
                                    {
                                        if (af.Range.Row == -1 && af.Sort.Count != 0)
                                        {
                                            GrapeCity.Spreadsheet.ISortFields l = af.Sort;
                                            bool isMap = sheet.HasMappedColumn;
                                            int sortCount = l.Count;
                                            for (int k = 0; k < sortCount; k++)
                                            {
                                                GrapeCity.Spreadsheet.ISortField field = l[k];
                                                int c1 = isMap ? sheet.GetViewColumnFromModelColumn(field.Key.Column) : field.Key.Column;
                                                if (column == c1)
                                                {
                                                    s = field.Order == GrapeCity.Spreadsheet.SortOrder.Ascending ? FarPoint.Win.Spread.Model.SortIndicator.Ascending : FarPoint.Win.Spread.Model.SortIndicator.Descending;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // isNullSet is true on the auto-sort row only in enhanced-menu
                                // mode. It then makes the later filter button draw with the cell's
                                // own sort and filter states.
                                state.isNullSet = useSortEnhancedContextMenu;
                            }

                            if (!outOfBounds)
                            {
                                // Each sort and filter state has a Disabled variant, chosen when
                                // the owner control is disabled. Unsorted is shown only on the
                                // auto-sort row of a column that allows auto sort.
                                if (s != FarPoint.Win.Spread.Model.SortIndicator.None)
                                {
                                    if (s == FarPoint.Win.Spread.Model.SortIndicator.Ascending)
                                        if (Owner.Enabled)
                                            state.SortState = SortState.Ascending;
                                        else
                                            state.SortState = SortState.AscendingDisabled;
                                    else
                                        if (Owner.Enabled)
                                            state.SortState = SortState.Descending;
                                        else
                                            state.SortState = SortState.DescendingDisabled;
                                }
                                else if (sheet.GetColumnAllowAutoSort(column) && row == autoSortRow)
                                {
                                    if (Owner.Enabled)
                                        state.SortState = SortState.Unsorted;
                                    else
                                        state.SortState = SortState.UnsortedDisabled;
                                }

                                // Filter state appears only outside FilterBar mode, on the filter
                                // row, for a column that allows filtering. It is active or
                                // inactive depending on whether the row filter currently filters
                                // that model column.
                                if (sheet.AutoFilterMode != AutoFilterMode.FilterBar && row == autoFilterRow && sheet.GetColumnAllowFilter(column))
                                {
                                    bool filtered = sheet.RowFilter.IsFiltered(sheet.GetModelColumnFromViewColumn(column));
                                    if (filtered)
                                    {
                                        if (Owner.Enabled)
                                            state.FilterState = FilterState.FilterActive;
                                        else
                                            state.FilterState = FilterState.FilterActiveDisabled;
                                    }
                                    else if (Owner.Enabled)
                                    {
                                        state.FilterState = FilterState.FilterInactive;
                                    }
                                    else
                                    {
                                        state.FilterState = FilterState.FilterInactiveDisabled;
                                    }
                                }
                            }

                            // Header-image renderers receive every cached scaled image, or null
                            // when the cache is empty.
                            if (stateStyle.Renderer is IHeaderImages)
                            {
                                if (scaledBitmapCache.Count > 0)
                                    ((IHeaderImages)stateStyle.Renderer).Images = GetAllImages();
                                else
                                    ((IHeaderImages)stateStyle.Renderer).Images = null;
                            }

                            // scale is compared with ZoomFactor below to decide whether DPI
                            // scaling is applied around the paint call. It also scales the note
                            // indicator size.
                            float scale = ScaleDimensionX;

                            // Cells that end up with no paint area skip the renderer, filter
                            // buttons and state recording, but still get the bevel, the border and
                            // the markers.
                            if (paintWidth > 0 && paintHeight > 0)
                            {
                                bool isEnhancedMode = stateStyle.Renderer is ISpecialSelectionRenderer;
                                // Hover handling runs only when selection is shown, no column
                                // selection is in progress and the mouse is active. While the
                                // context menu is open for a valid active column, that column
                                // stays highlighted. Otherwise the hit column is used, or the
                                // resizing column when the pointer is in a resize area. A resize
                                // band under the pointer, a hover column of -1, or a busy
                                // clipboard state with a drag column then override that choice.
                                if (showSelection && !isColumnSelecting && IsMouseActive)
                                {
                                    bool showActiveColumnHeader = false;
                                    Point point1 = spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);
                                    AxisBand ul = FindColumnResizeAt(columnPane, point1.X);
                                    HitTestInformation hti = HitTest2(point1.X, point1.Y, true, HitTestType.ColumnHeader);
                                    if (hti.Type == HitTestType.ColumnHeader)
                                    {
                                        if (activeColumnIndex != -1
                                            && (cachedColumnOffset == -2 || cachedColumnOffset == columnPane)
                                            && spreadControl.ContextMenuStrip != null && spreadControl.ContextMenuStrip.Visible)
                                        {
                                            showActiveColumnHeader = (activeColumnIndex == column);
                                        }
                                        else
                                        {
                                            int columnIndex = hti.HeaderInfo.InColumnResize ? hti.HeaderInfo.ResizingColumn : hti.HeaderInfo.Column;
                                            showActiveColumnHeader = (columnIndex == column);
                                        }
                                    }
                                    if (HoverColumnHeaderColumn == -1)
                                    {
                                        showActiveColumnHeader = false;
                                    }
                                    else if (ul != null && !isClipboardBusy)
                                    {
                                        showActiveColumnHeader = (ul.Index == column);
                                    }
                                    else if (isClipboardBusy)
                                    {
                                        showActiveColumnHeader = (dragColumnIndex == column) && (dragTarget != -2);
                                    }

                                    // Hover counts only when the pointer's viewport is this pane
                                    // and the cell is in the sort bar or the column header is
                                    // active. Enhanced renderers with a span policy restrict it to
                                    // the exact hit header row.
                                    if (showActiveColumnHeader && (sortBar || IsColumnHeaderActive) && GetColumnViewportIndexAt(point1.X) == columnPane)
                                    {
                                        if (isEnhancedMode && CellSpanSelectionPolicy != 0)
                                        {
                                            state.MouseOver = (hti.Type == HitTestType.ColumnHeader) ? (hti.HeaderInfo.Row == row) : false;
                                        }
                                        else
                                        {
                                            state.MouseOver = true;
                                        }

                                        if (!isEnhancedMode && !forceClassicStyle && state.MouseOver)
                                        {
                                            // With span policy 0, the highlight goes to the
                                            // auto-text row, or to a span covering it. A span with
                                            // p_f 0 and p_j 2 covers autoTextRow 1. Note that the
                                            // loop counter j, not the row index, is what is
                                            // compared here.
                                            if (CellSpanSelectionPolicy == 0)
                                            {
                                                state.ShowActive = (j == autoTextRow || (cellLayoutModel != null && autoTextRow >= cellLayoutModel.p_f && autoTextRow < cellLayoutModel.p_f + cellLayoutModel.p_j));
                                            }
                                            else
                                            {
                                                state.ShowActive = ((hti.Type == HitTestType.ColumnHeader) ? (hti.HeaderInfo.Row == row) : false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        state.MouseOver = false;
                                    }
                                }

                                // Forced classic painting never shows the active look. Enhanced
                                // renderers instead show it exactly when a selected column is
                                // locked in selection.
                                if (forceClassicStyle)
                                {
                                    state.ShowActive = false;
                                }
                                else if (isEnhancedMode)
                                {
                                    state.ShowActive = (showSelection && headerLock);
                                }
                                state.hasCustomAppearance = (showSelection && headerLock);
                                Rectangle paintRect2 = new Rectangle(paintx, painty, paintWidth, paintHeight);
                                bool isColContainsSelection = IsColumnInSelection(columnLayoutModel, column);
                                // Enhanced renderers show a contained selection even on a fully
                                // selected column, but drop it when rows are scrolled (top row not
                                // 0) and none are frozen. Other renderers never show a contained
                                // selection on a fully selected column.
                                if (stateStyle.Renderer is ISpecialSelectionRenderer)
                                {
                                    state.ContainsSelection = (showSelection && (headerContainsSelection || (isColContainsSelection && spreadControl.PaintSelectionHeader)));
                                    int topVisibleRow = GetViewportTopRow(0);
                                    if (headerLock && topVisibleRow != 0 && sheet.FrozenRowCount == 0)
                                        state.ContainsSelection = false;
                                }
                                else
                                {
                                    state.ContainsSelection = showSelection && (headerContainsSelection || (isColContainsSelection && spreadControl.PaintSelectionHeader)) && !headerLock;
                                }

                                // Renderers that draw their own grid lines receive the full cell
                                // rectangle instead of the rectangle inside the grid lines.
                                if (stateStyle.Renderer is IRenderCellGridLine)
                                {
                                    paintRect2 = new Rectangle(x, y, width, height);
                                }

                                // Grouped data never shows sort or filter indicators, and this is
                                // applied after the selection flags are set.
                                if (sheet.DataModel is IGroupSupport)
                                {
                                    state.SortState = SortState.None;
                                    state.FilterState = FilterState.None;
                                }

                                // ScaleDimensionX is set on every paint. ApplyDpiScaling and
                                // ResetFonts wrap the paint call only when the scale differs from
                                // ZoomFactor, so the shared state's fonts are restored for the
                                // next cell.
                                bool isZoomStateChanged = (scale != ZoomFactor);
                                state.ScaleDimensionX = spreadControl.p_al;

                                if (isZoomStateChanged)
                                {
                                    state.ApplyDpiScaling();
                                }

                                // Both calls paint the same cell. They differ only in the selected
                                // argument, which is forced false when the selection style is
                                // SelectionRenderer or None; for SelectionRenderer the overlay is
                                // drawn at the end of the iteration instead. A cell paints as
                                // disabled when the control is disabled or the sheet is protected
                                // and the cell locked.
                                if (showSelection && headerLock
                                    && ((sheet.SelectionStyle == SelectionStyles.SelectionRenderer) || (sheet.SelectionStyle == SelectionStyles.None)))
                                {
                                    IRenderer renderer = stateStyle.Renderer;

                                    if (renderer != null)
                                        StyleBridge.PaintCellWithSettings(renderer, sheet, CellType.PaintingLocation.ColumnHeader, row, column, g, paintRect2, state, value,
                                            false, (spreadControl != null && !spreadControl.Enabled) || (sheet.Protect && stateStyle.Locked), ScaleDimensionX, null);
                                }
                                else
                                {
                                    IRenderer renderer = stateStyle.Renderer;

                                    if (renderer != null)
                                        StyleBridge.PaintCellWithSettings(renderer, sheet, CellType.PaintingLocation.ColumnHeader, row, column, g, paintRect2, state, value,
                                            showSelection && headerLock, (spreadControl != null && !spreadControl.Enabled) || (sheet.Protect && stateStyle.Locked), ScaleDimensionX, null);
                                }

                                // The extra background phase runs only for enhanced renderers on
                                // the last row segment with a contained selection, outside legacy
                                // mode, and only if a painter exists.
                                if (stateStyle.Renderer is ISpecialSelectionRenderer && state.ContainsSelection && state.isForeColorSet && !legacyMode && newColumnPainter != null)
                                {
                                    newColumnPainter.PaintPhase(context, paintRect2, PaintPhase.Background);
                                }

                                if (isZoomStateChanged)
                                {
                                    state.ResetFonts();
                                }

                                // paintRect2 is stored under the view column whenever a sort or
                                // filter indicator is shown. Both branches store the filter
                                // rectangle whenever a filter state is set. Enhanced-menu cells
                                // store neither.
                                if (!state.isNullSet)
                                {
                                    if (state.SortState != SortState.None)
                                    {
                                        ColumnSortStates[column] = paintRect2;
                                        if (state.FilterState != FilterState.None)
                                            ColumnFilterStates[column] = paintRect2;
                                    }
                                    else
                                    {
                                        if (state.FilterState != FilterState.None)
                                            ColumnFilterStates[column] = paintRect2;
                                    }
                                }

                                // A table filter button is drawn on sort-bar cells when the table
                                // shows filter buttons. It is treated as protected only on a
                                // protected sheet whose first-data-row style is locked and where
                                // no listed edit permission is allowed.
                                if (sortBar && !outOfBounds && centerTable.FilterButtonVisible)
                                {
                                    bool isProtected = false;
                                    if (sheet.Protect)
                                    {
                                        GrapeCity.Spreadsheet.StyleFormat sf = sheet.GetCellStyleFormat(centerTable.DataRange.Row, column, false);

                                        bool editAllowed = legacyBookProtect || IsEditAllowed(model, (GrapeCity.Spreadsheet.WorksheetLocks)4096) ||
                                            IsEditAllowed(model, (GrapeCity.Spreadsheet.WorksheetLocks)2048);

                                        isProtected = StyleBridge.IsLocked(ref sf, useNewStyle) && !editAllowed;
                                    }

                                    // The renderer's special selection region, when given, is
                                    // excluded from the clip so the button does not cover it. The
                                    // saved state undoes this right after.
                                    GraphicsState gs = g.Save();

                                    // Honor cell type level clipping mask
                                    if (stateStyle.Renderer is ISpecialSelectionRenderer)
                                    {
                                        Region clippingRegion = ((ISpecialSelectionRenderer)stateStyle.Renderer).GetPaintSpecialActiveSelectionRegion(paintRect2, state);

                                        if (clippingRegion != null)
                                        {
                                            g.SetClip(clippingRegion, System.Drawing.Drawing2D.CombineMode.Exclude);
                                        }
                                    }

                                    PaintFilterButton(g, 0, columnPane, FilterState.None, SortState.None, centerTable,
                                        paintRect2, -1, column, isProtected);

                                    g.Restore(gs);
                                }
                                else if (state.isNullSet
                                    && state.FilterState != FilterState.None
                                    && state.SortState != SortState.None)
                                {
                                    GraphicsState gs = g.Save();

                                    // Honor cell type level clipping mask
                                    if (stateStyle.Renderer is ISpecialSelectionRenderer)
                                    {
                                        Region clippingRegion = ((ISpecialSelectionRenderer)stateStyle.Renderer).GetPaintSpecialActiveSelectionRegion(paintRect2, state);

                                        if (clippingRegion != null)
                                        {
                                            g.SetClip(clippingRegion, System.Drawing.Drawing2D.CombineMode.Exclude);
                                        }
                                    }

                                    bool editAllowed = legacyBookProtect || IsEditAllowed(model, (GrapeCity.Spreadsheet.WorksheetLocks)4096) ||
                                        IsEditAllowed(model, (GrapeCity.Spreadsheet.WorksheetLocks)2048);

                                    PaintFilterButton(g, 0, columnPane, state.FilterState, state.SortState, null,
                                        paintRect2, -1, column, !editAllowed);

                                    g.Restore(gs);
                                }
                            }

                            // The bevel is skipped when m_mz reports true or when the renderer
                            // draws its own grid lines, and it uses the cell's resolved back
                            // color.
                            if (!spreadControl.m_mz() && !(stateStyle.Renderer is IRenderCellGridLine))
                                DrawGridLineBevel(g,
                                    x, y, width, height,
                                    Hgl,
                                    Vgl,
                                    state.BackColor, IsRightToLeft(), state.IsGrayscale);

                            //Drawing: paint the border for this column header                                           
                            if (!outOfBounds)
                            {
                                // The border rectangle is widened by the full margins whatever the
                                // span position, matching the widened clip.
                                PaintBorder(g, x - marginLeft, y - marginTop,
                                    width + marginLeft + marginRight, height + marginTop,
                                    sb, rightToLeft,
                                    state.IsGrayscale, false);

                                // A note indicator is drawn only while IsMouseCaptured holds and
                                // the header cell has a note. Its size is capped by the paint area
                                // and then scaled upward: a size of 7 with paintWidth 5 and scale
                                // 1.5 gives Min 5, then ceil 7.5 = 8.
                                if (IsMouseCaptured && sheet.ColumnHeaderDataModel.GetNote(row, sheet.GetModelColumnFromViewColumn(column)) != null)
                                {
                                    int indicatorWidth = Math.Min(indicatorSize.Width, paintWidth);
                                    int indicatorHeight = Math.Min(indicatorSize.Height, paintHeight);

                                    indicatorWidth = DoubleMath.CeilToInt(indicatorWidth * scale);
                                    indicatorHeight = DoubleMath.CeilToInt(indicatorHeight * scale);

                                    // GetNoteIndicatorOffsets returns x and y offsets for the
                                    // given position and size. Right-to-left layouts add them to
                                    // the left edge, and left-to-right layouts add them to the
                                    // right edge minus the indicator width.
                                    int[] location = GetNoteIndicatorOffsets(rowLayoutModel, columnLayoutModel, cellLayoutModel, stateStyle.NoteIndicatorPosition, indicatorWidth, indicatorHeight);

                                    bool enhancedHitTesting = spreadControl.Features.EnhancedShapeEngine && !(sheet.ColumnHeaderDataModel is IGroupSupport);
                                    // The renderer comes from Enabled with enhanced hit testing
                                    // and from defaultNoteRenderer otherwise. When the result is
                                    // not an INoteIndicatorRenderer2, Enabled paints without color
                                    // at the right-edge position.
                                    INoteIndicatorRenderer2 renderer = (enhancedHitTesting ? Enabled : defaultNoteRenderer) as INoteIndicatorRenderer2;

                                    if (renderer != null)
                                    {
                                        INoteIndicatorRenderer3 renderer3 = renderer as INoteIndicatorRenderer3;
                                        if (!IsLeftToRight())
                                        {
                                            if (renderer3 != null)
                                                renderer3.Paint(g,
                                                    paintx + location[0], painty + location[1],
                                                    indicatorWidth, indicatorHeight,
                                                    indicatorColor,
                                                    stateStyle.NoteIndicatorPosition, true);
                                            else renderer.Paint(g,
                                                paintx + location[0], painty + location[1],
                                                indicatorWidth, indicatorHeight,
                                                indicatorColor);
                                        }
                                        else if (renderer3 != null)
                                            renderer3.Paint(g,
                                                paintx + paintWidth - indicatorWidth + location[0], painty + location[1],
                                                indicatorWidth, indicatorHeight,
                                                indicatorColor,
                                                stateStyle.NoteIndicatorPosition, false);
                                        else renderer.Paint(g,
                                            paintx + paintWidth - indicatorWidth + location[0], painty + location[1],
                                            indicatorWidth, indicatorHeight,
                                            indicatorColor);
                                    }
                                    else
                                    {
                                        Enabled.Paint(g,
                                            paintx + paintWidth - indicatorWidth + location[0], painty + location[1],
                                            indicatorWidth, indicatorHeight);
                                    }
                                }
                            }
                            // Insert markers need a skin, l0 false, a RowSplitIndex other than -1
                            // and this being the auto-text row. They are suppressed when the
                            // target lies in [RowSplitIndex, RowSplitIndex + insertMarkerCount +
                            // v), where v is 1 left-to-right. With split 3 and count 2, targets 3
                            // through 5 draw nothing left-to-right.
                            if (IsSkinApplied)
                            {
                                int v = 0;
                                if (IsLeftToRight())
                                    v = 1;
                                if (!l0 && RowSplitIndex != -1 && row == autoTextRow)
                                {
                                    if (insertMarkerTarget < RowSplitIndex || insertMarkerTarget >= RowSplitIndex + insertMarkerCount + v)
                                    {
                                        // A target equal to this column gets red triangles on the
                                        // left edge. At scale 1 the top one joins (x-5,y), (x+4,y)
                                        // and (x-1,y+5), and the bottom one points up from
                                        // y+height by 6. The right-edge pair is drawn for the last
                                        // band left-to-right when the target is column+1, and for
                                        // column 0 right-to-left when the target is -1.
                                        if (insertMarkerTarget == column)
                                        {
                                            // top
                                            g.FillPolygon(Brushes.Red, new Point[]{
                                                                new Point(x - DISCLOSURE_TOP_GAP, y),     // left
                                                                new Point(x + DISCLOSURE_TOP_GAP - 1, y), // right
                                                                new Point(x - 1, y + DISCLOSURE_TOP_GAP)},  // bottom
                                            System.Drawing.Drawing2D.FillMode.Winding);


                                            //bottom
                                            g.FillPolygon(Brushes.Red, new System.Drawing.Point[]{
                                                                new Point(x - DISCLOSURE_LEFT_GAP, y + height), // left
                                                                new Point(x + DISCLOSURE_LEFT_GAP - 2, y + height),  // right
                                                                new Point(x - 1, y + height - DISCLOSURE_LEFT_GAP)}, // top
                                            System.Drawing.Drawing2D.FillMode.Winding);


                                        }
                                        else if ((!rightToLeft && insertMarkerTarget == column + 1 && column == cols[cols.Count - 1].Index) ||
                                            (rightToLeft && insertMarkerTarget == -1 && column == 0))
                                        {
                                            // top
                                            g.FillPolygon(Brushes.Red, new Point[]{
                                                                new Point(x + width - DISCLOSURE_TOP_GAP, y),     // left
                                                                new Point(x + width + DISCLOSURE_TOP_GAP - 1, y), // right
                                                                new Point(x + width - 1, y + DISCLOSURE_TOP_GAP)},  // bottom
                                            System.Drawing.Drawing2D.FillMode.Winding);


                                            //bottom
                                            g.FillPolygon(Brushes.Red, new System.Drawing.Point[]{
                                                                new Point(x + width - DISCLOSURE_LEFT_GAP, y + height), // left
                                                                new Point(x + width + DISCLOSURE_LEFT_GAP - 2, y + height),  // right
                                                                new Point(x + width - 1, y + height - DISCLOSURE_LEFT_GAP)}, // top
                                            System.Drawing.Drawing2D.FillMode.Winding);

                                        }

                                        // Right-to-left, a target one column to the left of this
                                        // one also gets the right-edge pair, in addition to any
                                        // pair drawn above.
                                        if (!IsLeftToRight() && insertMarkerTarget >= 0 && insertMarkerTarget == column - 1)
                                        {
                                            // top
                                            g.FillPolygon(Brushes.Red, new Point[]{
                                                                new Point(x + width - DISCLOSURE_TOP_GAP, y),     // left
                                                                new Point(x + width + DISCLOSURE_TOP_GAP - 1, y), // right
                                                                new Point(x + width - 1, y + DISCLOSURE_TOP_GAP)},  // bottom
                                            System.Drawing.Drawing2D.FillMode.Winding);


                                            //bottom
                                            g.FillPolygon(Brushes.Red, new System.Drawing.Point[]{
                                                                new Point(x + width - DISCLOSURE_LEFT_GAP, y + height), // left
                                                                new Point(x + width + DISCLOSURE_LEFT_GAP - 2, y + height),  // right
                                                                new Point(x + width - 1, y + height - DISCLOSURE_LEFT_GAP)}, // top
                                            System.Drawing.Drawing2D.FillMode.Winding);
                                        }
                                    }
                                }
                            }

                            // restore the renderer with the picture
                            if (stateStyle.Renderer is ColumnHeaderRenderer)
                                ((ColumnHeaderRenderer)stateStyle.Renderer).Picture = savePicture;

                            // paint the selection
                            if (showSelection && headerLock && (sheet.SelectionStyle == SelectionStyles.SelectionRenderer || sheet.SelectionStyle == SelectionStyles.Both))
                            {
                                // The selection overlay is drawn after all other cell painting,
                                // only for locked selected columns when the selection style is
                                // SelectionRenderer or Both. An ISelectionPainter gets a
                                // header-specific call over the full cell rectangle.
                                if (SelectionRenderer != null)
                                {
                                    if (SelectionRenderer is ISelectionPainter)
                                    {
                                        ((ISelectionPainter)SelectionRenderer).PaintColumnHeaderSelection(g, x, y, width, height);
                                    }
                                    else
                                    {
                                        SelectionRenderer.PaintSelection(g, x, y, width, height);
                                    }
                                }
                            }

                            // This pairs with the span-only save of gs2, so the band-slice clip
                            // does not reach the next cell.
                            if (cellLayoutModel != null)
                                g.Restore(gs2);
                        }
                    }
                }

                // partial columns and rows
                rowLayoutModel = rows[rows_count - 1];
                // Uncovered header space is found from the last row segment and the first and last
                // bands. Left-to-right, the strip right of the last band and left of the first
                // band is grayed. With X 0, width 500 and a last band ending at 420, the strip is
                // 80 wide.
                columnLayoutModel = cols[cols_count - 1];
                AxisBand firstColumn = cols[0];

                if (IsLeftToRight())
                {
                    if (columnLayoutModel.Start + columnLayoutModel.Size < headerRect.X + headerRect.Width)
                    {
                        PaintGrayArea(g, columnLayoutModel.Start + columnLayoutModel.Size, headerRect.Y, headerRect.X + headerRect.Width - (columnLayoutModel.Start + columnLayoutModel.Size), headerRect.Height);
                    }
                    if (firstColumn.Start > headerRect.X)
                    {
                        PaintGrayArea(g, headerRect.X, headerRect.Y, firstColumn.Start - headerRect.X, headerRect.Height);
                    }
                }
                else
                {
                    // Right-to-left the last band is at the left, so the strip before its start
                    // and the strip after the first band's right edge are grayed instead.
                    if (headerRect.X < columnLayoutModel.Start)
                    {
                        PaintGrayArea(g, headerRect.X, headerRect.Y, columnLayoutModel.Start - headerRect.X, headerRect.Height);
                    }

                    if (firstColumn.Start + firstColumn.Size < headerRect.Right)
                    {
                        PaintGrayArea(g, firstColumn.Start + firstColumn.Size, headerRect.Y, headerRect.Right - firstColumn.Start - firstColumn.Size, headerRect.Height);
                    }
                }
                // Space below the last header row segment is grayed across the full header width.
                if ((rowLayoutModel.Origin + rowLayoutModel.Size) < (headerRect.Y + headerRect.Height))
                    PaintGrayArea(g, headerRect.X, rowLayoutModel.Origin + rowLayoutModel.Size, headerRect.Width, headerRect.Y + headerRect.Height - (rowLayoutModel.Origin + rowLayoutModel.Size));
            }
            else
            {
                // With no header rows or no bands, the whole header rectangle is grayed.
                PaintGrayArea(g, headerRect.X, headerRect.Y, headerRect.Width, headerRect.Height);
            }

            // This undoes the header-rectangle clip and every change to the clip state made since
            // gs1 was saved.
            g.Restore(gs1);
        }
        #endregion
    }
}
