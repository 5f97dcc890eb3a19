/*
 * Paints the row header of one row viewport. For each visible row segment and each header column,
 * it resolves the plain cell or the span that covers it, builds that cell's style and value, and
 * passes them with a per-cell appearance to the cell's renderer. The appearance carries hover,
 * selection, row selector, skin and scaling state. The row segments, column panes and span list
 * fetched at the start are also stored in the painting context, so renderers and the selection
 * painter read the same layout. After the cells come preview rows and gray fill for uncovered
 * header space. Graphics state is saved on entry and restored on exit, and each spanned cell's
 * clip is saved and restored as well.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// A negative viewportIndex skips the old row cell list and all child-expansion handling.
		/// isLastHeaderColumn can only become true when viewportIndex is -1.
		/// </summary>
		private void PaintRowHeaders(CellPaintingContext context, int viewportIndex, float scale = 1f)
		{
			// Returning here happens before any graphics state is saved, so there is nothing to
			// restore.
			SheetView sheetView = GetSheetView();
			if (sheetView == null)
			{
				return;
			}

			var g = context.Graphics;

			// These are pixel sizes for the red drag arrows drawn further down, scaled by the
			// owner's DPI factor and truncated. For example, at 1.5 arrowLen is (int)7.5 = 7 and
			// arrowWidth is 9.
			var arrowLen = (int)(5f * OwnerScaleDimension);
			var arrowWidth = (int)(6f * OwnerScaleDimension);

			GridLine rowHeaderHorizontalGridLine = sheetView.RowHeaderHorizontalGridLine;
			GridLine rowHeaderVerticalGridLine = sheetView.RowHeaderVerticalGridLine;

			SegmentList drawingInfoList = GetRowPane(viewportIndex, true);
			// The old row cells are indexed by k alongside drawingInfoList. They are only fetched,
			// and only read, when viewportIndex is not negative.
			SegmentList drawingInfoListOld = (viewportIndex >= 0) ? GetRowCell(viewportIndex) : null;
			AxisBandList ch = GetColumnPanes();
			SpanList2 spanList = GetRowHeaderCellPane(viewportIndex);
			// These two objects are reused for every cell. Each pass refills them from the style
			// model before the per-cell flags below are assigned.
			StyleInfo info = new StyleInfo();
			Appearance appearance = new Appearance();
			// Precedence runs from the default, to Off when classic style is forced, to the
			// sheet's own non-Auto setting. The sheet's setting wins even over forced classic
			// style.
			VisualStyles visualStyles = defaultVisualStyles;
			if (forceClassicStyle)
			{
				visualStyles = VisualStyles.Off;
			}
			if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
			{
				visualStyles = sheetView.VisualStyles;
			}
			bool useVisualStyle = false;
			// The device capability is read while the HDC is held, and the HDC is released at once
			// because the Graphics object cannot draw while it is held. gdi32 is true only when
			// the result maps to SpanKind.One.
			var hdc = g.GetHdc();
			appearance.State = (SpanKind)VisualStyle.GetDeviceCaps(hdc, 2);
			var gdi32 = appearance.State == SpanKind.One;
			g.ReleaseHdc(hdc);

			var isFooterViewport = IsFooterRowIndex(viewportIndex);

			if (gdi32)
			{
				useVisualStyle = VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
			}

			// When visual styles apply, the style of the first visible row at the first pane
			// column decides the theme. Any theme other than Off replaces both header grid lines
			// with None-type lines for this whole call.
			if ((useVisualStyle & gdi32))
			{
				var visualStyleTmp = visualStyles;
				if (drawingInfoList != null && drawingInfoList.Count > 0 && ch != null && ch.Count > 0)
				{
					sheetView.RowHeaderStyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(drawingInfoList[0].Index), ch[0].Index, ch[0].Index % sheetView.RowHeaderStyleModel.AltRowCount, info);
					info.GetAppearance(appearance);
					visualStyleTmp = (appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles;
				}
				if (visualStyleTmp != VisualStyles.Off)
				{
					rowHeaderHorizontalGridLine = new GridLine(GridLineType.None);
					rowHeaderVerticalGridLine = new GridLine(GridLineType.None);
				}
			}

			var isRightToLeft = IsRightToLeft();
			var multiBorderHorizontalDeltaLeft = 0;
			var multiBorderHorizontalDeltaRight = 0;
			var multiBorderHorizontalGridLineWidthTop = 0;
			var multiBorderHorizontalGridLineWidthBottom = 0;
			// The grid line widths and deltas from this call are used to shrink the inner cell
			// area for keepOut cells. The collapsed border sizes derived below widen the clip and
			// the border rectangle around each cell.
			GetGridLineSizes(sheetView, rowHeaderVerticalGridLine, rowHeaderHorizontalGridLine, out multiBorderHorizontalGridLineWidthTop, out multiBorderHorizontalDeltaLeft, out multiBorderHorizontalDeltaRight, out multiBorderHorizontalGridLineWidthBottom);
			var sheetLineSizeLeft = 0;
			var sheetLineSizeRight = 0;
			var sheetLineSizeTop = 0;
			GetCollapsedBorderSizes(multiBorderHorizontalDeltaLeft, multiBorderHorizontalDeltaRight, multiBorderHorizontalGridLineWidthBottom, out sheetLineSizeLeft, out sheetLineSizeRight, out sheetLineSizeTop);

			bool selectedHeader = false;
			bool containsSelection = false;
			SheetSegment rowInfo = null;
			AxisBand columnInfo = null;
			CellSpan cell = null;
			System.Drawing.Drawing2D.GraphicsState cellGs = null;
			var cellRow = 0;
			var cellColumn = 0;
			var cellX = 0;
			var cellY = 0;
			var cellWidth = 0;
			var cellHeight = 0;
			var rowHeaderAutoTextIndex = sheetView.RowHeader.AutoTextIndex;
			var operationMode = sheetView.EffectiveOperationMode;
			// This header rectangle is used as the clip, to locate the last fully visible row, and
			// to find the strips left uncovered by row and column segments that get gray fill at
			// the end.
			var boundsHeader = new Rectangle(GetRowHeaderRight(), GetRowViewportTop(viewportIndex), GetRowHeaderWidth(), GetColumnViewportLeft(viewportIndex));
			//get Clip
			var clip = Rectangle.Truncate(g.ClipBounds);
			// The clip is widened so that rows and columns whose collapsed borders reach into it
			// are still painted. For example, clip (100,50,200,300) with left 1, right 2 and top 1
			// becomes (98,50,203,301).
			var adjustedClip = new Rectangle(clip.X - sheetLineSizeRight, clip.Y, clip.Width + sheetLineSizeLeft + sheetLineSizeRight, clip.Height + sheetLineSizeTop);
			// protect is fixed for the whole call and gates all selection-state computation.
			// isPaintSheetProtect also requires a visible fill handle and gates selection, hover
			// and active highlighting.
			bool protect = ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None) || IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Selection);
			bool isPaintSheetProtect = IsFillHandleVisible() && protect;
			var tmpColor = Color.Empty;
			bool showRowSelector = sheetView.ShowRowSelector;
			bool editingShowRowSelector = sheetView.ShowEditingRowSelector;
			// Clamps the selector column into the header columns, with -1 meaning the last column.
			// With 3 header columns, SelectorIndex 5 gives 2, -1 gives 2, and 1 stays 1.
			var rowSelectorIndex = (sheetView.RowHeader.SelectorIndex != -1) ? ((sheetView.RowHeader.SelectorIndex > sheetView.RowHeader.ColumnCount - 1) ? sheetView.RowHeader.ColumnCount - 1 : sheetView.RowHeader.SelectorIndex) : sheetView.RowHeader.ColumnCount - 1;
			// This copy may move to a span's first column for a single cell, so it is reset to
			// rowSelectorIndex at the start of every column pass.
			var columnRowHeaderParentActiveIndex = rowSelectorIndex;
			appearance.isBorderSet = showRowSelector;

			// This outer state is restored at the end of the method. Only continue statements
			// occur after this point, so the restore always runs.
			var gs = g.Save();

			var isPrinting = spreadControl.IsPrinting();
			var selectionPainter = spreadControl.HeaderSelectionPainter;

			// The context exposes this viewport's layout caches and span list, so the selection
			// overlay painter works on the same rows and columns.
			context.subType = GrapeCity.Spreadsheet.WorksheetSubType.RowHeader;
			context.firstRowOffset = viewportIndex;
			context.firstColumnOffset = 0;
			context.rowCache = drawingInfoList;
			context.columnCache = ch;
			context.mergeState = spanList;

			var useSubStyleModel = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;

			//clip
			if (!forceClassicStyle)
			{
				g.IntersectClip(boundsHeader);
			}

			//prevent for row header out-of-range error in events.spd
			if (rowHeaderAutoTextIndex == -1 || rowHeaderAutoTextIndex >= sheetView.RowHeaderDataModel.ColumnCount)
			{
				rowHeaderAutoTextIndex = sheetView.RowHeaderDataModel.ColumnCount - 1;
			}

			// Painting needs at least one row segment, at least one pane column and visible rows.
			// Otherwise the whole header rectangle is filled gray in the else branch.
			if (drawingInfoList.Count > 0 && ch.Count > 0 && sheetView.IsRowVisibleAvailable)
			{
				bool drawHoverTriangle = false;
				if (rowHeaderHighlight)
				{
					drawHoverTriangle = true;
				}

				var hasSheetView = HasSheetView();
				var bottomRowIndex = -1;
				// bottomRowIndex is the last visible row of the whole sheet, searched backward
				// from RowCount - 1, rather than the last row on screen. isForeColorSet uses it so
				// that only the sheet's final row is flagged.
				if (hasSheetView)
				{
					bottomRowIndex = FindVisibleRowBackward(sheetView.RowCount - 1, false);
				}

				int[] pinnedRows = sheetView.GetPinnedAxisIndexes(true);
				int rowHeaderDataModelLastCol = sheetView.RowHeader.ColumnCount - 1;

				for (int k = 0; k < drawingInfoList.Count; k++)
				{
					bool keepOut = false;
					bool rowInFRange = false;
					rowInfo = drawingInfoList[k];
					// A row outside the widened clip is normally skipped. An expanded parent row
					// is tested with its old segment stretched by Extra across the full control
					// width, so a visible child area keeps it. Outside Default mode the row is
					// still processed, and rowInFRange records that it lies outside.
					if (!rowInfo.OverlapsTotal(adjustedClip))
					{
						var faged = true;
						if ((viewportIndex >= 0) && sheetView.ChildRelationCount > 0 && sheetView.IsRowExpanded(rowInfo.Index))
						{
							var tmpBounds = new Rectangle(GetRowHeaderRight(), drawingInfoListOld[k].Origin, Bounds.Width, drawingInfoListOld[k].Size + rowInfo.Extra);

							faged = !tmpBounds.IntersectsWith(adjustedClip);
						}
						if (faged && ResizeZeroIndicator == ResizeZeroIndicator.Default)
						{
							continue;
						}
						rowInFRange = faged;
					}

					// In Enhanced mode ShouldSkipRowGrip can drop the row or set keepOut. keepOut
					// rows are drawn with no value, border or note, and use a grid-line-reduced
					// inner area.
					if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
					{
						if (ShouldSkipRowGrip(rowInfo, rowInFRange, drawingInfoList.Count, drawingInfoList, k, ref keepOut, adjustedClip))
						{
							continue;
						}
					}

					for (int j = 0; j < ch.Count; j++)
					{
						columnRowHeaderParentActiveIndex = rowSelectorIndex;
						columnInfo = ch[j];
						// Columns outside the widened clip are skipped before any graphics state
						// is saved.
						if (!columnInfo.Intersects(adjustedClip))
						{
							continue;
						}

						cell = spanList.FindFirstSpan(rowInfo.Index, columnInfo.Index);
						if (cell != null)
						{
							// Border extents are added only on the span's leading column and row.
							// For example, a span starting at column 0 gets extentLeft 0 when
							// painted in column 1, so the margin opens at its outer edge only.
							var extentLeft = cell.FirstColumn == columnInfo.Index ? sheetLineSizeLeft : 0;
							var extentRight = cell.FirstColumn == columnInfo.Index ? sheetLineSizeRight : 0;
							var extentTop = cell.FirstRow == rowInfo.Index ? sheetLineSizeTop : 0;
							cellRow = cell.Row;
							cellColumn = cell.Column;
							// When the selector column falls inside this span, the selector index
							// moves to the span's column. For example, selector 2 with a span at
							// column 1 covering 3 columns gives 1, which sends the row-selector
							// logic into its span branch.
							if (columnRowHeaderParentActiveIndex >= cellColumn && columnRowHeaderParentActiveIndex < cellColumn + cell.ColumnCount)
							{
								columnRowHeaderParentActiveIndex = cellColumn;
							}
							cellX = cell.X;
							cellY = cell.Y;
							cellWidth = cell.Width;
							cellHeight = cell.Height;
							var clipY = rowInfo.Origin;
							var clipHeight = rowInfo.Size;
							var clipWithBorders = true;
							GrapeCity.Drawing.Rect gripBounds;
							// If TryGetRowGripBounds fails, the cell is skipped before cellGs is
							// saved, so there is no unmatched restore.
							if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced && !TryGetRowGripBounds(keepOut, k, cell, rowInfo, columnInfo, ref clipY, ref cellY, ref clipHeight, ref cellHeight, ref clipWithBorders, drawingInfoList.Count, drawingInfoList, false, out gripBounds))
							{
								continue;
							}

							// The whole span is painted from each row and column it covers, but
							// clipped to this column-by-row slice. The saved state is restored
							// after the cell.
							cellGs = g.Save();
							if (clipWithBorders)
							{
								g.IntersectClip(new Rectangle(columnInfo.Start - extentLeft, clipY - extentTop, columnInfo.Size + extentLeft + extentRight, clipHeight + extentTop));
							}
							else
							{
								g.IntersectClip(new Rectangle(columnInfo.Start, clipY, columnInfo.Size, clipHeight));
							}
						}
						else
						{
							// A plain cell takes its geometry straight from the row and column
							// segments. Enhanced mode may then shift its top and height for the
							// row grip.
							cellRow = rowInfo.Index;
							cellColumn = columnInfo.Index;
							cellX = columnInfo.Start;
							cellY = rowInfo.Origin;
							cellWidth = columnInfo.Size;
							cellHeight = rowInfo.Size;
							if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
							{
								AdjustRowGripBounds(keepOut, k, cellRow, drawingInfoList.Count, drawingInfoList, ref cellY, ref cellHeight);
							}
						}

						// These flags feed ShowSelectionState: only the last header column in
						// viewport -1 can show it, and only for pinned rows.
						bool isLastHeaderColumn = viewportIndex == -1 && cellColumn == rowHeaderDataModelLastCol;
						int rowHeaderDataModelRow = sheetView.GetModelRowFromViewRow(cellRow);
						bool isMultiColumns = false;
						bool isSubModelInfo = false;
						// The sub style model reports isMultiColumns directly. The fallback path
						// passes an alternating-row index, for example row 5 with AltRowCount 2
						// gives 1. It takes isMultiColumns from WordWrap2, which defaults to true
						// when unset. Both paths fall back to the active skin's row header
						// renderer.
						if (useSubStyleModel)
						{
							SubDefaultSheetStyleModel modelStyle = sheetView.RowHeaderStyleModel as SubDefaultSheetStyleModel;
							if (modelStyle != null)
							{
								modelStyle.GetCompositeInfo(rowHeaderDataModelRow, cellColumn, info, out isMultiColumns);
								if (info.Renderer == null)
								{
									info.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
								}
								isSubModelInfo = true;
							}
						}
						if (!isSubModelInfo)
						{
							sheetView.RowHeaderStyleModel.GetCompositeInfo(rowHeaderDataModelRow, cellColumn, cellRow % sheetView.RowHeaderStyleModel.AltRowCount, info);
							if (info.Renderer == null)
							{
								info.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
							}

							ColumnHeaderRenderer columnHeader = info.Renderer as ColumnHeaderRenderer;
							if (columnHeader != null)
							{
								isMultiColumns = columnHeader.WordWrap2 ?? true;
							}
						}

						// Any padding set on the header style is cleared to zero, so header
						// content uses the full inner cell.
						if (!info.CellPadding.IsEmpty)
						{
							info.CellPadding.All = 0;
						}
						// No border is passed to PaintBorder while printing.
						IBorder cellBorder = spreadControl.IsPrinting() ? null : info.Border;

						info.GetAppearance(appearance);
						appearance.IsPreferredSizeCached = isMultiColumns;
						appearance.isAlignmentSet = spreadControl.IsPrinting();
						var skin = Owner.Skin ?? Owner.ActiveSkin;

						if (!isPrinting)
						{
							// Background color is filled from the skin only on screen. When
							// printing, an empty background stays empty.
							if (appearance.BackColor.IsEmpty)
							{
								appearance.BackColor = skin.GetHeaderBackColor();
							}
						}
						if (appearance.ForeColor.IsEmpty)
						{
							// The fore color is also written into info, because the tree-picture
							// code compares info.ForeColor with tmpColor to decide when the bitmap
							// cache must be rebuilt.
							info.ForeColor = appearance.ForeColor = skin.GetHeaderForeColor();
						}
						if (appearance.HorizontalAlignment == CellHorizontalAlignment.Default)
						{
							appearance.HorizontalAlignment = CellHorizontalAlignment.Center;
						}
						if (appearance.VerticalAlignment == CellVerticalAlignment.Default)
						{
							appearance.VerticalAlignment = CellVerticalAlignment.Center;
						}
						appearance.DisplayZero = true;
						if (appearance.Font == null)
						{
							appearance.Font = spreadControl.Font;
						}
						appearance.DrawPrimaryButton = true;
						appearance.DrawSecondaryButton = true;

						appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles;

						if (!IsLeftToRight())
						{
							appearance.RightToLeft = true;
						}

						// These flags describe the cell's position. They mean first segment row,
						// final sheet row outside footer viewports, first pane column, and last
						// pane column. isContainsSelectionSet limits the selection overlay to one
						// call per row.
						appearance.isBackColorSet = (k == 0);
						appearance.isForeColorSet = !isFooterViewport && ((hasSheetView && rowInfo.Index == bottomRowIndex) || (!hasSheetView && k == drawingInfoList.Count - 1));
						appearance.isFontSet = (j == 0);
						appearance.isContainsSelectionSet = (j == ch.Count - 1);

						// This finds the last fully visible row. For example, a header bottom of
						// 400 and a last segment at origin 380, size 30, index 20 gives 410 > 400,
						// so row 19 is used.
						SheetSegment layoutInfo_Lastrow = drawingInfoList[drawingInfoList.Count - 1];
						var layoutInfoLastrow = 0;
						if ((layoutInfo_Lastrow.Origin + layoutInfo_Lastrow.Size) > boundsHeader.Y + boundsHeader.Height)
						{
							layoutInfoLastrow = layoutInfo_Lastrow.Index - 1;
						}
						else
						{
							layoutInfoLastrow = layoutInfo_Lastrow.Index;
						}
						appearance.isSelectionSet = (rowInfo.Index == layoutInfoLastrow);

						object o;
						if (!keepOut)
						{
							// Data model values take priority. A null value falls back to a
							// generated label for RowHeaderRenderer, or to the sheet's row header
							// value otherwise. Calculation errors are mapped to their display
							// form.
							o = sheetView.RowHeaderDataModel.GetValue(rowHeaderDataModelRow, cellColumn);
							if (o == null)
							{
								o = ((info.Renderer is RowHeaderRenderer) ? sheetView.GetRowLabel(cellRow, cellColumn) : sheetView.GetRowHeaderValue<object>(cellRow, cellColumn));
							}
							else
							{
								if (o is GrapeCity.CalcEngine.CalcError)
								{
									GrapeCity.CalcEngine.CalcError err = (GrapeCity.CalcEngine.CalcError)o;
									o = CalcValueHelper.MapError(err);
								}
							}
						}
						else
						{
							o = null;
						}

						var innerX = 0;
						var innerY = 0;
						var innerCellWidth = 0;
						var innerCellHeight = 0;
						// keepOut cells shrink by the grid line widths, clamped at zero. For
						// example, width 40 with deltas 1 and 1 gives 38, and width 1 gives 0.
						// Other cells get their inner bounds from GetCellBounds using border and
						// grid lines.
						if (keepOut)
						{
							innerX = cellX;
							innerY = cellY;
							innerCellWidth = System.Math.Max(0, cellWidth - multiBorderHorizontalDeltaLeft - multiBorderHorizontalDeltaRight);
							innerCellHeight = System.Math.Max(0, cellHeight - multiBorderHorizontalGridLineWidthTop - multiBorderHorizontalGridLineWidthBottom);
						}
						else
						{
							Rectangle r = GetCellBounds(sheetView, info.Border, rowHeaderVerticalGridLine, rowHeaderHorizontalGridLine, cellX, cellY, cellWidth, cellHeight);
							innerX = r.X;
							innerY = r.Y;
							innerCellWidth = r.Width;
							innerCellHeight = r.Height;
						}

						// When protect is false, selectedHeader and containsSelection keep their
						// initial false value for the whole call.
						if (protect)
						{
							// A header counts as selected when its whole row is selected, or when
							// it is the active row in RowMode.
							selectedHeader = spreadControl.PaintSelectionHeader && (sheetView.SelectionModel.IsSelected(cellRow, -1) || (operationMode == OperationMode.RowMode && cellRow == sheetView.ActiveRowIndex));

							if (sheetView.EffectiveOperationMode != OperationMode.ReadOnly)
							{
								containsSelection = spreadControl.PaintSelectionHeader && ((EditingSheetViewIndex == -1) || (EditingSheetViewIndex == ActiveSheetIndex)) && (sheetView.SelectionModel.IsAnyCellInRowSelected(cellRow) || (sheetView.ActiveRowIndex == cellRow));
							}

							// When selection borders are painted, qualifying policies recompute
							// both flags from the segment's row index instead of cellRow, which is
							// a span's origin row.
							if (this.PaintSelectionBorder && spreadControl.PaintSelectionHeader)
							{
								if ((this.CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan) || (cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan && sheetView.EffectiveOperationMode != OperationMode.MultiSelect && sheetView.EffectiveOperationMode != OperationMode.RowMode && sheetView.EffectiveOperationMode != OperationMode.SingleSelect))
								{
									selectedHeader = sheetView.SelectionModel.IsSelected(rowInfo.Index, -1);
									containsSelection = sheetView.SelectionModel.IsAnyCellInRowSelected(rowInfo.Index) || sheetView.ActiveRowIndex == rowInfo.Index;
								}
							}
						}

						appearance.ShowSelectionState = isLastHeaderColumn && IsIndexPinned(cellRow, pinnedRows);
						// Each optional skin header style contributes its two colors only when
						// present. Otherwise these fields are not assigned here.
						if (skin.HeaderSelectedStyle != null)
						{
							appearance.gridBackColor = skin.HeaderSelectedStyle.BackColor;
							appearance.headerForeColor = skin.HeaderSelectedStyle.ForeColor;
						}

						if (skin.HeaderHoverStyle != null)
						{
							appearance.gridForeColor = skin.HeaderHoverStyle.BackColor;
							appearance.rowBackColor = skin.HeaderHoverStyle.ForeColor;
						}

						if (skin.HeaderContainsSelectedStyle != null)
						{
							appearance.headerBackColor = skin.HeaderContainsSelectedStyle.BackColor;
							appearance.rowForeColor = skin.HeaderContainsSelectedStyle.ForeColor;
						}

						appearance.SelectionBackColor = sheetView.SelectionBackColor;
						appearance.SelectionForeColor = sheetView.SelectionForeColor;
						appearance.SelectionFont = sheetView.SelectionFont;

						//set Locked Cell colors
						if (appearance.LockBackColor == Color.Empty)
						{
							appearance.LockBackColor = sheetView.LockBackColor;
						}
						if (appearance.LockForeColor == Color.Empty)
						{
							appearance.LockForeColor = sheetView.LockForeColor;
						}
						if (appearance.LockFont == null)
						{
							appearance.LockFont = sheetView.LockFont;
						}

						// The note indicator color and size are read now and used only by the note
						// painting further down.
						Color c = info.NoteIndicatorColor;
						Size s = info.NoteIndicatorSize;

						// Forced classic style paints selected, locked and normal header
						// backgrounds with the same translucent yellow (alpha 60).
						if (forceClassicStyle)
						{
							appearance.SelectionBackColor = appearance.LockBackColor = Color.FromArgb(60, Color.Yellow);
							appearance.BackColor = appearance.SelectionBackColor;
						}

						Image img = null;
						bool isOverrideImage = false;
						// The tree expand picture applies only to expandable rows in the auto-text
						// column with a ColumnHeaderRenderer. If any span exists in either span
						// model, the picture is set to null. Because isOverrideImage stays false
						// in that case, the null picture is not restored. Otherwise the original
						// picture is kept in img and restored after painting.
						if ((sheetView.ChildRelationCount > 0) && (cellColumn == rowHeaderAutoTextIndex) && (info.Renderer as ColumnHeaderRenderer) != null && sheetView.GetRowExpandable(cellRow))
						{

							if (!tmpColor.Equals(info.ForeColor))
							{
								UpdateBitmapCache(info);
								tmpColor = info.ForeColor;
							}

							var hasSpans = !HasNoSpans(sheetView.SpanModel, 0, 0, sheetView.RowCount, sheetView.ColumnCount, false) || !HasNoSpans(sheetView.RowHeaderSpanModel, 0, 0, sheetView.RowCount, sheetView.RowHeaderColumnCount, false);
							ColumnHeaderRenderer renderer = (ColumnHeaderRenderer)info.Renderer;
							if (hasSpans)
							{
								renderer.Picture = null;
							}
							else
							{
								// Expanded rows use image 2, or 3 when the owner is disabled.
								// Collapsed rows use image 0, or 1 when disabled.
								if (sheetView.IsRowExpanded(cellRow))
								{
									img = renderer.Picture;
									isOverrideImage = true;
									if (Owner.Enabled)
									{
										renderer.Picture = GetImage(2);
									}
									else
									{
										renderer.Picture = GetImage(3);
									}
								}
								else
								{
									img = renderer.Picture;
									isOverrideImage = true;
									if (Owner.Enabled)
									{
										renderer.Picture = GetImage(0);
									}
									else
									{
										renderer.Picture = GetImage(1);
									}
								}
							}
						}

						// Cells with no inner area skip all renderer painting. Grid lines,
						// borders, arrows and the selection renderer below still run.
						if (innerCellWidth > 0 && innerCellHeight > 0)
						{
							// Hover starts from the header hit test. A row-resize hit overrides
							// it, and during a resize the resize target row decides. The result
							// then counts only with isPaintSheetProtect and an active mouse.
							var clientPoint = spreadControl.PointToClient(Control.MousePosition);
							var tmpHoverRow = FindRowResizeAt(viewportIndex, clientPoint.Y);
							var tmpHoverRow2 = false;
							HitTestInformation info2 = HitTest2(clientPoint.X, clientPoint.Y, true, HitTestType.RowHeader);
							if (info2.Type == HitTestType.RowHeader)
							{
								tmpHoverRow2 = info2.HeaderInfo.Row == cellRow;
							}
							if (tmpHoverRow != null && !isResizing)
							{
								tmpHoverRow2 = tmpHoverRow.Index == cellRow;
							}
							else if (isResizing)
							{
								tmpHoverRow2 = ResizeTargetIndex == cellRow && ResizeTargetType != -2;
							}
							tmpHoverRow2 &= isPaintSheetProtect && IsMouseActive;

							bool isSelectColumnor = (cell != null && rowHeaderAutoTextIndex >= cell.FirstColumn && rowHeaderAutoTextIndex < cell.FirstColumn + cell.ColumnCount);

							// MouseOver also requires IsCellSelecting and the pointer being in
							// this same viewport. Special selection renderers further require the
							// pointer to be in this header column, and isRowSelecting2 turns it
							// off.
							appearance.MouseOver = tmpHoverRow2 && IsCellSelecting && GetRowViewportIndexAt(clientPoint.Y) == viewportIndex;
							if ((info.Renderer is ISpecialSelectionRenderer) && (this.CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan))
							{
								appearance.MouseOver &= (info2.Type == HitTestType.RowHeader && info2.HeaderInfo.Column == cellColumn);
							}
							if (this.isRowSelecting2)
							{
								appearance.MouseOver = false;
							}

							// ShowActive starts from MouseOver and is narrowed to the auto-text
							// column, a span covering it, or the column under the pointer. Special
							// selection renderers replace it with selectedHeader, and classic
							// style clears it.
							appearance.ShowActive = appearance.MouseOver;
							// 22084340 - Sometimes the row header rectangle is highlighted when mouse hover
							// If cellSpanSelectionPolicy is not equal to IgnoreSpan, update appearance.ShowActive if mouse position (X, Y) also match the expected cell.
							if (this.CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan)
							{
								appearance.ShowActive &= ((j == rowHeaderAutoTextIndex) || isSelectColumnor);
							}
							else
							{
								appearance.ShowActive &= (info2.Type == HitTestType.RowHeader && info2.HeaderInfo.Column == cellColumn);
							}
							if (info.Renderer is ISpecialSelectionRenderer)
							{
								appearance.ShowActive = isPaintSheetProtect ? selectedHeader : false;
							}
							appearance.hasCustomAppearance = isPaintSheetProtect ? selectedHeader : false;
							if (forceClassicStyle)
							{
								appearance.ShowActive = false;
							}
							Rectangle rect = new Rectangle(innerX, innerY, innerCellWidth, innerCellHeight);

							// Special selection renderers can show ContainsSelection together with
							// a selected header. It is cleared only when the sheet is scrolled
							// right with no frozen columns. Other renderers never show both
							// states.
							if (protect)
							{
								bool isRowInSelection = IsRowInSelection(rowInfo, cellRow);
								if (info.Renderer is ISpecialSelectionRenderer)
								{
									appearance.ContainsSelection = isPaintSheetProtect && (containsSelection || (isRowInSelection && spreadControl.PaintSelectionHeader));
									int leftColumn = GetViewportLeftColumn(0);
									if (selectedHeader && leftColumn != 0 && sheetView.FrozenColumnCount == 0)
									{
										appearance.ContainsSelection = false;
									}
								}
								else
								{
									appearance.ContainsSelection = isPaintSheetProtect && (containsSelection || (isRowInSelection && spreadControl.PaintSelectionHeader)) && !selectedHeader;
								}
							}

							// Renderers that draw their own grid lines get the full cell
							// rectangle, and the bevel grid lines below are skipped for them.
							if (info.Renderer is IRenderCellGridLine)
							{
								rect = new Rectangle(cellX, cellY, cellWidth, cellHeight);
							}

							if (info.Renderer is IHeaderImages)
							{
								if (scaledBitmapCache.Count > 0)
								{
									((IHeaderImages)info.Renderer).Images = GetAllImages();
								}
								else
								{
									((IHeaderImages)info.Renderer).Images = null;
								}
							}

							if (drawHoverTriangle && j == columnRowHeaderParentActiveIndex)
							{
								appearance.isVerticalSet = true;
							}
							else
							{
								appearance.isVerticalSet = false;
							}

							// The single-cell branch runs unless the selector index moved to this
							// span's first column. It marks the selector column of the active row
							// as Editing, Active or Disabled, marks it Unused for other rows, and
							// sets None elsewhere. The span branch applies the same states when
							// the active row lies inside the span.
							if (cell == null || columnRowHeaderParentActiveIndex != cell.FirstColumn)
							{
								bool isActiveRow = sheetView.ActiveRowIndex == rowInfo.Index && sheetView.IsColumnVisibleAvailable;
								if (editingShowRowSelector && rowHeaderHighlight)
								{
									if (isActiveRow && j == columnRowHeaderParentActiveIndex)
									{
										appearance.RowSelector = RowSelectorState.Editing;
									}
								}
								else if (showRowSelector && j == columnRowHeaderParentActiveIndex && isActiveRow)
								{
									if (Owner.Enabled)
									{
										appearance.RowSelector = RowSelectorState.Active;
									}
									else
									{
										appearance.RowSelector = RowSelectorState.Disabled;
									}
								}
								else if ((showRowSelector || (editingShowRowSelector && appearance.isVerticalSet)) && j == columnRowHeaderParentActiveIndex && sheetView.IsColumnVisibleAvailable)
								{
									appearance.RowSelector = RowSelectorState.Unused;
								}
								else
								{
									appearance.RowSelector = RowSelectorState.None;
								}
							}
							else
							{
								bool isActiveSpan = sheetView.ActiveRowIndex >= cell.FirstRow && sheetView.ActiveRowIndex < cell.FirstRow + cell.RowCount && sheetView.IsColumnVisibleAvailable;
								if (editingShowRowSelector && rowHeaderHighlight && isActiveSpan)
								{
									appearance.RowSelector = RowSelectorState.Editing;
								}
								else if (showRowSelector && isActiveSpan)
								{
									if (Owner.Enabled)
									{
										appearance.RowSelector = RowSelectorState.Active;
									}
									else
									{
										appearance.RowSelector = RowSelectorState.Disabled;
									}
								}
								else if ((showRowSelector || editingShowRowSelector) && sheetView.IsColumnVisibleAvailable)
								{
									appearance.RowSelector = RowSelectorState.Unused;
								}
								else
								{
									appearance.RowSelector = RowSelectorState.None;
								}
							}

							// DPI scaling is applied to the reused appearance only when the scale
							// differs from the zoom. ResetFonts undoes it after painting, so later
							// cells start unscaled.
							bool isScale = !(this.ScaleDimensionX == this.ZoomFactor);

							appearance.ScaleDimensionX = spreadControl.ScaleDimension;
							if (isScale)
							{
								appearance.ApplyDpiScaling();
							}

							// The two calls differ only in the selected argument. When the
							// selection renderer style handles a selected header, false is passed
							// and SelectionRenderer draws the selection after the cell.
							if (isPaintSheetProtect && selectedHeader && (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both))
							{
								var r = info.Renderer;
								if (r != null)
								{
									StyleBridge.PaintCellWithSettings(r, sheetView, PaintingLocation.RowHeader, cellRow, cellColumn, g, rect, appearance, o, false, ((spreadControl != null && !spreadControl.Enabled) || (sheetView.Protect && info.Locked)), ScaleDimensionX, null);
								}
							}
							else
							{
								var r = info.Renderer;
								if (r != null)
								{
									StyleBridge.PaintCellWithSettings(r, sheetView, PaintingLocation.RowHeader, cellRow, cellColumn, g, rect, appearance, o, isPaintSheetProtect && selectedHeader, ((spreadControl != null && !spreadControl.Enabled) || (sheetView.Protect && info.Locked)), ScaleDimensionX, null);
								}
							}

							if ((info.Renderer is ISpecialSelectionRenderer) && appearance.ContainsSelection && appearance.isContainsSelectionSet && !isPrinting && selectionPainter != null)
							{
								selectionPainter.PaintPhase(context, rect, PaintPhase.Overlay);
							}

							if (isScale)
							{
								appearance.ResetFonts();
							}

							// The row-level error icon is tied to the pane column count and needs
							// more than 14 zoomed pixels each way. For example, the fallback
							// rectangle for rect (0,0,60,20) at scale 1 is (43,5,12,11). It is
							// drawn only if it starts right of and below the rect's origin, and
							// clipped to the rect.
							if (!keepOut && AllowColumnDrag && sheetView.DataModel is IErrorTextSupport && cellColumn == ch.Count - 1)
							{
								string errorText = GetCellErrorMessage(sheetView, cellRow, -1);
								if (!string.IsNullOrEmpty(errorText) && innerCellWidth > 14f * this.ZoomFactor && innerCellHeight > 14f * this.ZoomFactor)
								{
									var iconErrorRectangle = Rectangle.Empty;
									var errorSupport = info.CellType as IErrorIconSupport;
									if (errorSupport != null)
									{
										iconErrorRectangle = new Rectangle(innerX, innerY, innerCellWidth, innerCellHeight);
										iconErrorRectangle = errorSupport.GetErrorIconBound(g, appearance, iconErrorRectangle, ScaleDimensionX);
									}
									else
									{
										iconErrorRectangle = new Rectangle(rect.Left + rect.Width - (int)(17f * ScaleDimensionX), rect.Top + rect.Height / 2 - (int)(5f * ScaleDimensionX), (int)(12f * ScaleDimensionX), (int)(11f * ScaleDimensionX));
									}
									if (iconErrorRectangle != Rectangle.Empty && iconErrorRectangle.X > rect.X && iconErrorRectangle.Y > rect.Y)
									{
										var state = g.Save();
										g.SetClip(rect);
										ErrorIconRenderer2.Paint(g, iconErrorRectangle);
										g.Restore(state);
									}
								}
							}
						}

						// Bevel grid lines are skipped when printing and for renderers that draw
						// their own.
						if (!spreadControl.IsPrinting() && !(info.Renderer is IRenderCellGridLine))
						{
							this.DrawGridLineBevel(g, cellX, cellY, cellWidth, cellHeight, rowHeaderHorizontalGridLine, rowHeaderVerticalGridLine, appearance.BackColor, IsRightToLeft(), appearance.IsGrayscale);
						}

						if (!keepOut)
						{
							//paint cell border
							this.PaintBorder(g, cellX - sheetLineSizeLeft, cellY - sheetLineSizeTop, cellWidth + sheetLineSizeLeft + sheetLineSizeRight, cellHeight + sheetLineSizeTop, cellBorder, isRightToLeft, appearance.IsGrayscale, false);

							//Draw note indicator
							if (IsMouseCaptured && sheetView.RowHeaderDataModel.GetNote(sheetView.GetModelRowFromViewRow(cellRow), cellColumn) != null)
							{
								// The indicator size is clamped to the inner cell and then scaled
								// with ceiling. For example, size 8 in a 6-pixel-wide cell at
								// scale 1.25 gives 6, then 7.5, which rounds up to 8.
								// Right-to-left draws it at the inner left plus the offsets.
								// Left-to-right aligns it to the inner right edge.
								var indicatorWidth = Math.Min(s.Width, innerCellWidth);
								var indicatorHeight = Math.Min(s.Height, innerCellHeight);
								indicatorWidth = DoubleMath.CeilToInt(indicatorWidth * this.ScaleDimensionX);
								indicatorHeight = DoubleMath.CeilToInt(indicatorHeight * this.ScaleDimensionX);

								var tmpInfo = GetNoteIndicatorOffsets(rowInfo, columnInfo, cell, info.NoteIndicatorPosition, indicatorWidth, indicatorHeight);
								bool isenhancedShapeEngine = spreadControl.Features.EnhancedShapeEngine && !(sheetView.RowHeaderDataModel is IGroupSupport);
								var renderer = (isenhancedShapeEngine ? Enabled : defaultNoteRenderer) as INoteIndicatorRenderer2;
								if (renderer != null)
								{
									var poistionRenderer = renderer as INoteIndicatorRenderer3;
									if (!IsLeftToRight())
									{
										if (poistionRenderer != null)
										{
											poistionRenderer.Paint(g, innerX + tmpInfo[0], innerY + tmpInfo[1], indicatorWidth, indicatorHeight, c, info.NoteIndicatorPosition, true);
										}
										else
										{
											renderer.Paint(g, innerX + tmpInfo[0], innerY + tmpInfo[1], indicatorWidth, indicatorHeight, c);
										}
									}
									else
									{
										if (poistionRenderer != null)
										{
											poistionRenderer.Paint(g, innerX + innerCellWidth - indicatorWidth + tmpInfo[0], innerY + tmpInfo[1], indicatorWidth, indicatorHeight, c, info.NoteIndicatorPosition, false);

										}
										else
										{
											renderer.Paint(g, innerX + innerCellWidth - indicatorWidth + tmpInfo[0], innerY + tmpInfo[1], indicatorWidth, indicatorHeight, c);
										}
									}
								}
								else
								{
									Enabled.Paint(g, innerX + innerCellWidth - indicatorWidth + tmpInfo[0], innerY + tmpInfo[1], indicatorWidth, indicatorHeight);
								}
							}
						}

						// The red arrows mark the row edge for pendingColumn, either the top edge
						// of that row or the bottom edge of the last segment row. No arrows are
						// drawn inside the range starting at ColumnSplitIndex. For example, split
						// 3 with FocusedRowIndex 2 excludes 3 through 5.
						if (IsSkinApplied && ColumnSplitIndex != -1 && cellColumn == rowHeaderAutoTextIndex)
						{
							if (pendingColumn < ColumnSplitIndex || pendingColumn >= ColumnSplitIndex + FocusedRowIndex + 1)
							{
								if (pendingColumn == cellRow)
								{
									g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX, cellY - arrowLen), new Point(cellX, cellY + arrowLen - 1), new Point(cellX + arrowLen, cellY - 1) }, FillMode.Winding);
									g.FillPolygon(Brushes.Red, new Point[] { new Point((cellX + cellWidth), cellY - arrowWidth), new Point(cellX + cellWidth, cellY + arrowWidth - 2), new Point(cellX + cellWidth - arrowWidth, cellY - 1) }, FillMode.Winding);
								}
								else if (pendingColumn == cellRow + 1 && drawingInfoList.Count > 0 && cellRow == drawingInfoList[drawingInfoList.Count - 1].Index)
								{
									g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX, cellY + cellHeight - arrowLen), new Point(cellX, cellY + cellHeight + arrowLen - 1), new Point(cellX + arrowLen, cellY + cellHeight - 1) }, FillMode.Winding);
									g.FillPolygon(Brushes.Red, new Point[] { new Point((cellX + cellWidth), cellY + cellHeight - arrowWidth), new Point(cellX + cellWidth, cellY + cellHeight + arrowWidth - 2), new Point(cellX + cellWidth - arrowWidth, cellY + cellHeight - 1) }, FillMode.Winding);
								}
							}
						}

						//restore the tree icon picture
						if ((info.Renderer is ColumnHeaderRenderer) && isOverrideImage)
						{
							((ColumnHeaderRenderer)info.Renderer).Picture = img;
						}

						// The selection renderer draws over the full cell, not the inner area. It
						// uses the row-header-specific call when the renderer offers one.
						if (isPaintSheetProtect && selectedHeader)
						{
							//paint selection

							if ((sheetView.SelectionStyle == SelectionStyles.SelectionRenderer) ||
								 (sheetView.SelectionStyle == SelectionStyles.Both))
							{
								if (this.SelectionRenderer != null)
								{
									if (this.SelectionRenderer is ISelectionPainter)
									{
										((ISelectionPainter)this.SelectionRenderer).PaintRowHeaderSelection(g, cellX, cellY, cellWidth, cellHeight);
									}
									else
									{
										this.SelectionRenderer.PaintSelection(g, cellX, cellY, cellWidth, cellHeight);
									}
								}
							}
						}
						// Only spanned cells saved a clip state, so only they restore it here.
						if (cell != null)
						{
							g.Restore(cellGs);
						}
					}

					cellRow = rowInfo.Index;
					int cellHeight_temp = cellHeight;
					// For an expanded parent row, the old segment's area is filled gray across the
					// control width. Its height is kept so the preview row is placed below it.
					if (viewportIndex >= 0 && sheetView.ChildRelationCount > 0 && sheetView.IsRowExpanded(cellRow))
					{
						SheetSegment rowInfoOld = drawingInfoListOld[k];
						cellX = GetRowHeaderRight();
						cellY = rowInfoOld.Origin;
						this.PaintGrayArea(g, cellX, cellY, this.Bounds.Width, rowInfoOld.Size);
						cellHeight_temp = rowInfoOld.Size;
					}

					//preview row
					if (sheetView.PreviewRowInfo.Visible)
					{
						// The preview row spans the header width starting at the leading pane
						// column, which is the last column in right-to-left. When cellY is 0, its
						// top comes from the span or row bottom. Otherwise it starts below the
						// last painted cell.
						var previewHeight = rowInfo.Extra;
						var previewWidth = GetRowHeaderWidth();
						int cellX_Preview;
						if (isRightToLeft)
						{
							cellX_Preview = ch[ch.Count - 1].Start;
						}
						else
						{
							cellX_Preview = ch[0].Start;
						}
						int cellY_Preview = ((cellY == 0) ? ((cell != null) ? cell.Y + cell.Height : (rowInfo.Origin + rowInfo.Size)) : cellY + cellHeight_temp);
						Rectangle rectPreview = new Rectangle(cellX_Preview, cellY_Preview, previewWidth, previewHeight);
						this.PaintPreviewRow(g, sheetView, rectPreview, rowInfo.Index, 0, true, false, false);
					}
				}

				// The gray fill below the rows measures from the last row, using its old segment
				// when it is an expanded parent. The preview height is still taken from the
				// current segment.
				var index_last_row = (drawingInfoList.Count - 1);
				rowInfo = drawingInfoList[index_last_row];
				int previewRowHeight = rowInfo.Extra;
				if ((viewportIndex >= 0) && sheetView.IsRowExpanded(rowInfo.Index))
				{
					rowInfo = drawingInfoListOld[index_last_row];
				}

				var layoutInfo_last_ch = ch[ch.Count - 1];
				var last_ch = ch[0];
				// Gray fills the header strips that lie before the first and after the last pane
				// column, with the sides mirrored in right-to-left layout.
				if (IsLeftToRight())
				{
					if ((layoutInfo_last_ch.Start + layoutInfo_last_ch.Size) < boundsHeader.X + boundsHeader.Width)
					{
						this.PaintGrayArea(g, layoutInfo_last_ch.Start + layoutInfo_last_ch.Size, boundsHeader.Y, boundsHeader.X + boundsHeader.Width - (layoutInfo_last_ch.Start + layoutInfo_last_ch.Size), boundsHeader.Height);
					}
					if (last_ch.Start > boundsHeader.X)
					{
						this.PaintGrayArea(g, boundsHeader.X, boundsHeader.Y, last_ch.Start - boundsHeader.X, boundsHeader.Height);
					}
				}
				else
				{
					if (boundsHeader.X < layoutInfo_last_ch.Start)
					{
						this.PaintGrayArea(g, boundsHeader.X, boundsHeader.Y, layoutInfo_last_ch.Start - boundsHeader.X, boundsHeader.Height);
					}
					if (last_ch.Start + last_ch.Size < boundsHeader.Right)
					{
						this.PaintGrayArea(g, last_ch.Start + last_ch.Size, boundsHeader.Y, boundsHeader.Right - last_ch.Start - last_ch.Size, boundsHeader.Height);
					}
				}
				// With preview rows, the gap below the last row starts after its preview height.
				if (sheetView.PreviewRowInfo.Visible)
				{
					var tmpHeight = rowInfo.Origin + rowInfo.Size + previewRowHeight;
					if (tmpHeight < boundsHeader.Y + boundsHeader.Height)
					{
						this.PaintGrayArea(g, boundsHeader.X, tmpHeight, boundsHeader.Width, boundsHeader.Y + boundsHeader.Height - tmpHeight);
					}
				}
				else if (rowInfo.Origin + rowInfo.Size < boundsHeader.Y + boundsHeader.Height)
				{
					this.PaintGrayArea(g, boundsHeader.X, rowInfo.Origin + rowInfo.Size, boundsHeader.Width, boundsHeader.Y + boundsHeader.Height - (rowInfo.Origin + rowInfo.Size));
				}

				//first row header
				SheetSegment layoutInfo_first_row_1 = drawingInfoList[0];
				if (layoutInfo_first_row_1.Origin > boundsHeader.Top)
				{
					this.PaintGrayArea(g, boundsHeader.X, boundsHeader.Top, boundsHeader.Width, layoutInfo_first_row_1.Origin - boundsHeader.Y);
				}
			}
			else
			{
				this.PaintGrayArea(g, boundsHeader.X, boundsHeader.Y, boundsHeader.Width, boundsHeader.Height);
			}

			// This restores the clip and state saved on entry, undoing the header clip and any
			// drawing state changes.
			g.Restore(gs);
		}
	}
}
