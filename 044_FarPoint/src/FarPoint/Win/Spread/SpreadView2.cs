/*
 * Works out how a single spread cell is drawn: its style and conditional-format result, whether it
 * is active or selected, its border sizes, padding and group indents, and then paints its
 * background, sparkline and error icon. CreateCellRenderState is the main assembler: it calls
 * InitializeCellAppearance, which runs ApplySelectionAppearance and then PrepareCellContentArea,
 * and packs the resulting rectangles and flags into a CellPaintState. PrepareCellAppearance
 * produces a CfExecutedResult and fills an Appearance, the same kinds of values
 * CreateCellRenderState takes in by ref. Many helpers branch on a CellSpan's p_e value, treating
 * 0, 1 and 2 as separate cases. Results pass between the methods through ref and out parameters
 * rather than shared fields.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	using FarPoint.Win.Spread.Model;
	using FarPoint.Win.Spread.CellType;

	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Returns true when some column in the span has a selected cell and some row in the span
		/// has a selected cell. Only spans with p_e equal to 0 qualify. The column and row tests
		/// are independent, so for a span over columns 3–4 and rows 10–11, a selection in column 4
		/// and another in row 10 give true even if they are different cells.
		/// </summary>
		private bool IsSpanSelected(ISheetSelectionModel selModel, CellSpan span)
		{
			// A null span or any span whose p_e is not 0 is never reported as selected.
			if (span == null || span.p_e != 0)
				return false;
			// Columns run from p_i for p_k columns, and rows run from p_f for p_j rows.
			int firstColumn = span.p_i;
			int columnCount = span.p_k;
			int firstRow = span.p_f;
			int rowCount = span.p_j;
			for (int column = firstColumn; column < firstColumn + columnCount; column++) {
				if (selModel.IsAnyCellInColumnSelected(column)) {
					for (int row = firstRow; row < firstRow + rowCount; row++)
						if (selModel.IsAnyCellInRowSelected(row))
							return true;
					// The row test does not depend on the column, so after the first column that
					// has a selection, the answer is already known and the loop stops.
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Decides whether this row segment and column band lie on the span's leading edge and on
		/// its trailing edge, so borders are drawn only on the span's outside. Without a span the
		/// cell is its own span, so both flags are true. Zero-sized bands or segments are on no
		/// edge.
		/// </summary>
		private void GetEdgeFlags(SheetSegment segment, AxisBand band, CellSpan span, SheetSegment firstSegment, SheetSegment lastSegment, AxisBand firstBand, AxisBand lastBand, int lastIndex, out bool leadingEdge, out bool trailingEdge)
		{
			if (span != null) {
				if (band.Size == 0 || segment.Size == 0) {
					leadingEdge = trailingEdge = false;
					return;
				}
				// A segment leads if it is the span's first row p_f, or if it is the first visible
				// part of the span. For example, with p_m = 40 and the first segment's origin at
				// 100, max gives 100, so a span scrolled partly off the top still gets a leading
				// edge at origin 100.
				leadingEdge = segment.Index == span.p_f || Math.Max(firstSegment.Origin, span.p_m) == segment.Origin;
				// This is the mirror of the leading test, using p_g, BodyEnd and p_n, so the last
				// visible segment closes the span.
				trailingEdge = segment.Index == span.p_g || Math.Min(lastSegment.BodyEnd, span.p_n) == segment.BodyEnd;
				int bandIndex = band.Index;
				// The column test depends on layout direction. Left to right compares Start edges
				// for leading and End edges for trailing, and right to left swaps them. The row
				// flag is ANDed in, so both axes must agree.
				if (IsLeftToRight()) {
					leadingEdge = leadingEdge && (bandIndex == span.p_i || Math.Max(firstBand.Start, span.p_l) == band.Start);
					// The pane's last band index also counts as trailing, so a span cut off at the
					// pane edge still gets a closing border.
					trailingEdge = trailingEdge && (bandIndex == lastIndex || bandIndex == span.p_h || Math.Min(lastBand.End, span.p_o) == band.End);
				} else {
					leadingEdge = leadingEdge && (bandIndex == span.p_i || Math.Min(firstBand.End, span.p_o) == band.End);
					trailingEdge = trailingEdge && (bandIndex == lastIndex || bandIndex == span.p_h || Math.Max(lastBand.Start, span.p_l) == band.Start);
				}
			}
			else
				leadingEdge = trailingEdge = true;
		}

		/// <summary>
		/// Copies the cell rectangle into a separate paint rectangle, lets InitializeCellAppearance
		/// set selection, active state, border sizes, padding, group indent and the draw flag, and
		/// then builds a CellPaintState. If withoutCellBounds is true, the block of bound and
		/// border fields is skipped. The style, renderer and content-rectangle fields are set
		/// either way. shouldDraw returns the draw decision to the caller.
		/// </summary>
		private CellPaintState CreateCellRenderState(CellPaintingContext context, bool withoutCellBounds, bool isActualCell, Graphics graphics, int viewRow, int viewColumn, GridLayout layout, SheetSegment rowSegment, AxisBand columnBand, CellSpan span, SheetView sheetView, bool rightToLeft, RalraNo spread, bool hasCFFormat, int activeViewRow, int activeViewColumn, AxisBandList bands, int groupColumn, VisualStyles visualStyles, float zoom, AxisBandList headerBands, bool allowOverflow, int activeColumnIndex, int activeRowIndex, Appearance appearance, ref GrapeCity.Spreadsheet.CfExecutedResult cfResult, bool hasConditionalFormats, int cellRow, int cellColumn, ref int x, ref int y, ref int width, ref int height, FarPoint.Win.Spread.OperationMode operationMode,
		FarPoint.Win.Spread.Model.ISheetSelectionModel selModel, int anchorRow, int topRow, int leftColumn, int visibleColumnCount, int visibleRowCount, int columnCount, int rowCount, IBorder extraBorder, bool isPrinting, bool ignorePrintOpacity,
		bool showBorder, bool showText, int paddingLeft, int paddingTop, int paddingRight, bool allowWrap, object dataItem, int dataRow, int dataColumn, bool isDirty, ExtraRendererSettings rendererInfo, bool isMultiLine, bool isSelectable, bool isLocked, out bool shouldDraw, bool isDirtyPaint)
		{
			// The paint rectangle starts equal to the cell rectangle. ApplySelectionAppearance
			// then shrinks it to fit inside the borders, and PrepareCellContentArea narrows it by
			// group indents.
			int paintX = x;
			int paintY = y;
			int paintWidth = width;
			int paintHeight = height;
			bool isSelected = false;
			// This starting value does not survive: ApplySelectionAppearance always recomputes
			// isActiveCell.
			bool isActiveCell = true;
			int rowIndex = cellRow;
			int columnIndex = cellColumn;
			string errorText = null;
			Rectangle errorIconBounds = Rectangle.Empty;
			int borderTop = 0;
			int borderRight = 0;
			int borderLeft = 0;
			int borderBottom = 0;
			bool drawCell = true;
			// Style locking is used unless the control's LegacyBehaviors include the Style flag.
			// The result feeds StyleBridge.IsLocked below.
			bool useStyleLock = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;

			// cfResult.Format is passed by ref, so a CellPadding created there for a format that
			// has none is already in the format when the renderer and style values are read below.
			InitializeCellAppearance(isActualCell, context, viewRow, viewColumn, layout, rowSegment, columnBand, span, sheetView, rightToLeft, spread, hasCFFormat, activeViewRow, activeViewColumn, bands, groupColumn, visualStyles, zoom, headerBands, allowOverflow, activeColumnIndex, activeRowIndex, appearance, ref cfResult.Format, hasConditionalFormats, cellRow, cellColumn, ref x, ref y, ref width, ref height, operationMode, selModel, anchorRow, topRow, leftColumn, visibleColumnCount, visibleRowCount, columnCount, rowCount, ref paintX, ref paintY, ref paintWidth, ref paintHeight, ref isSelected, extraBorder, ref isActiveCell, ref rowIndex, ref columnIndex, ref errorText, ref errorIconBounds, ref borderTop, ref borderRight, ref borderLeft, ref borderBottom, ref drawCell, isPrinting, ignorePrintOpacity);

			CellPaintState place = new CellPaintState();
			if (!withoutCellBounds) {
				place.ShowBorder = showBorder;
				place.ShowText = showText;
				place.paddingLeft = paddingLeft;
				place.paddingTop = paddingTop;
				place.paddingRight = paddingRight;
				place.allowWrap = allowWrap;
				// Stores the original cell rectangle, the border-adjusted paint rectangle, the
				// data coordinates, the four border sizes, the error text and icon bounds, and the
				// draw flag. Several values are written to more than one field.
				place.cellSpanColumns = cellRow;
				place.textAlignment = cellColumn;
				place.columnWidth = place.verticalAlignment = x;
				place.sortOrder = place.rowHeight = place.indentLevel = y;
				place.zoomFactor = place.rowIndex = width;
				place.lineHeight = place.scrollOffsetX = place.columnIndex = height;
				place.scrollOffsetY = paintX;
				place.clipOffset = paintY;
				place.marginLeft = paintWidth;
				place.marginTop = paintHeight;
				place.drawOffsetX = dataRow;
				place.drawOffsetY = dataColumn;
				place.border = extraBorder;
				place.isRightToLeft = isActiveCell;
				place.textWidth = rowIndex;
				place.textHeight = columnIndex;
				place.caption = errorText;
				place.bounds = errorIconBounds;
				place.imageIndex = borderTop;
				place.imageOffset = borderRight;
				place.tabIndex = borderLeft;
				place.printOrder = borderBottom;
				place.isCurrentCell = drawCell;
				// x, y, width and height still hold the caller's cell rectangle here, because
				// InitializeCellAppearance receives them by ref but only passes them on by value.
				place.clipRect = new Rectangle(x, y, width, height);
				place.outerRect = place.clipRect;
				// A cell is marked as overflowing only when it belongs to a span and overflow is
				// allowed.
				place.isOverflowing = span != null && allowOverflow;
				place.isMultiLine = isMultiLine;
				place.isSelectable = isSelectable;
				place.isLocked = isLocked;
			}
			place.tag = dataItem;
			// The renderer comes from the final format, after any padding insertion, and falls
			// back to the skin renderer or DefaultCellType.
			FarPoint.Win.Spread.CellType.IRenderer renderer = StyleBridge.GetRendererOrDefault(ref cfResult.Format, this.spreadControl.LegacyBehaviors, this.spreadControl.ActiveSkin.Renderer, DefaultCellType, isPrinting, true);
			place.renderer = renderer;
			place.cfResult = cfResult;
			place.isTemplate = StyleBridge.IsLocked(ref cfResult.Format, useStyleLock);
			place.cellType = StyleBridge.GetCellType(ref cfResult.Format);
			place.backColor = StyleBridge.GetExtendBackColor(ref cfResult.Format);
			place.noteIndicatorPosition = StyleBridge.GetNotePosition(ref cfResult.Format);
			place.size = StyleBridge.GetExtendSize(ref cfResult.Format);
			place.hasFocusRect = isSelected;
			place.isDirty = isDirty;
			place.appearance = appearance;
			// innerRect is the paint rectangle after border trimming and, in the group column,
			// after group indents are removed.
			place.innerRect = new Rectangle(paintX, paintY, paintWidth, paintHeight);
			place.rendererSettings = rendererInfo;
			// PaintCellBackground later reads context.IsSelected to choose the selection
			// background.
			context.IsSelected = isSelected;
			shouldDraw = drawCell;
			place.isDirtyPaint = isDirtyPaint;
			place.themeState = span;
			// Renderers that support parse formats report a format string and culture for the data
			// cell. If the renderer leaves them unchanged, the text stays empty and the provider
			// stays null.
			if (place.renderer is FarPoint.Win.Spread.Model.IParseFormatSupport) {
				string format = string.Empty;
				System.IFormatProvider culture = null;
				((FarPoint.Win.Spread.Model.IParseFormatSupport)place.renderer).GetParseFormat(dataRow, dataColumn, ref format, ref culture);
				place.text = format;
				place.formatProvider = culture;
			}
			return place;
		}

		/// <summary>
		/// isInMerge stays true unless all of these hold: legacy border collapse is in use, the
		/// span has p_e 2, this is the actual cell, an editor is open on row p_c, and this column
		/// is on the far side of the active column from p_d. For example, with p_d = 2 and
		/// ActiveColumn = 5, column 7 gives false while column 3 stays true.
		/// </summary>
		private void ApplyEditingCellMask(bool isActualCell, SheetSegment dataInfo, AxisBand columnInfo, CellSpan cellRange, ref bool isInMerge)
		{
			isInMerge = true;
			if (!spreadControl.UsesEnhancedBorderCollapse() && cellRange != null && cellRange.p_e == 2) {
				if (isActualCell && editorControl != null && ActiveRow == cellRange.p_c) {
					if (ActiveColumn >= cellRange.p_d && columnInfo.Index >= ActiveColumn || ActiveColumn <= cellRange.p_d && columnInfo.Index <= ActiveColumn)
						isInMerge = false;
				}
			}
		}

		/// <summary>
		/// For an outlined span, sets the edge insets according to whether this column or row opens
		/// the span, then takes the bounds from the span. Otherwise the bounds come from the single
		/// band and segment.
		/// </summary>
		internal void SetCellOffsets(System.Drawing.Graphics Lu, AxisBand columnInformation, SheetSegment rowInformation, CellSpan range, bool outline, int indent2Line, int indent2, int indent2EdgeOffsetLeft, ref int row, ref int column, ref int x, ref int y, ref int width, ref int height, ref int rightEdge, ref int bottomEdge, ref int rightEdgeOffset)
		{
			if (range != null && outline) {
				// The right inset applies when the column is the span's first column p_i, or when
				// the band starts at the span's left p_l.
				if (range.p_i == columnInformation.Index || range.p_l == columnInformation.Start)
					rightEdge = indent2Line;
				else
					rightEdge = 0;
				if (range.p_i == columnInformation.Index)
					bottomEdge = indent2;
				else
					bottomEdge = 0;

				// The edge offset applies only to the span's first row p_f, or to the segment
				// whose origin equals the span's top p_m.
				if (range.p_f == rowInformation.Index || range.p_m == rowInformation.Origin)
					rightEdgeOffset = indent2EdgeOffsetLeft;
				else
					rightEdgeOffset = 0;
				ReadSpanBounds(ref row, ref column, ref x, ref y, ref width, ref height, range);
			} else
				ReadCellBounds(ref row, ref column, ref x, ref y, ref width, ref height, columnInformation, rowInformation);
		}

		/// <summary>
		/// Copies the span's anchor row p_c and column p_d, and its rectangle p_l, p_m, p_p, p_q,
		/// into the output parameters.
		/// </summary>
		private void ReadSpanBounds(ref int row, ref int column, ref int x, ref int y, ref int width, ref int height, CellSpan range)
		{
			row = range.p_c;
			column = range.p_d;
			x = range.p_l;
			y = range.p_m;
			width = range.p_p;
			height = range.p_q;
		}

		/// <summary>
		/// Copies the coordinates and rectangle of a single cell from its column band and row
		/// segment.
		/// </summary>
		private void ReadCellBounds(ref int row, ref int column, ref int x, ref int y, ref int width, ref int height, AxisBand columnBand, SheetSegment rowSegment)
		{
			row = rowSegment.Index;
			column = columnBand.Index;
			x = columnBand.Start;
			y = rowSegment.Origin;
			width = columnBand.Size;
			height = rowSegment.Size;
		}

		/// <summary>
		/// Takes the position and size from the band and segment, then shrinks only the width, by
		/// the larger of bottomMargin and topMargin2 − rightMargin, never going below 0. For
		/// example, width 80 with bottomMargin 3, topMargin2 10 and rightMargin 4 subtracts max(3,
		/// 6) = 6, giving 74.
		/// </summary>
		private void ComputeClippedBounds(ref int columnLeft, ref int rowTop, ref int columnSize, ref int rowSize, AxisBand columnBand, SheetSegment rowSegment, int topMargin, int topMargin2, int finalMargin, int bottomMargin, int leftMargin, int rightMargin)
		{
			columnLeft = columnBand.Start;
			rowTop = rowSegment.Origin;
			columnSize = columnBand.Size;
			rowSize = rowSegment.Size;
			columnSize = Math.Max(0, columnSize - Math.Max(bottomMargin, topMargin2 - rightMargin));
		}

		/// <summary>
		/// True only for renderers that implement ITextOrientationSupport2 on a cell that has no
		/// span, or whose span's p_e is not 0.
		/// </summary>
		private bool SupportsTextOrientation(StyleInfo style, CellSpan span)
		{
			return style.Renderer is FarPoint.Win.Spread.CellType.ITextOrientationSupport2 && (span == null || span.p_e != 0);
		}

		/// <summary>
		/// Returns whether the rectangle has a positive width and height, except that it returns
		/// false for the actual active cell under an open editor. That case requires the row and
		/// column to match ActiveRow and ActiveColumn, EditingSheetViewIndex to be -1, and the
		/// span, if any, to be anchored at this segment and band.
		/// </summary>
		private bool ShouldDrawCell(bool isActualCell, bool isActiveCell, int row, int column, AxisBand columnBand, SheetSegment rowSegment, CellSpan span, int width, int height)
		{
			if (!isActualCell || (isActualCell && (!(editorControl != null && row == ActiveRow && isActiveCell) || column != ActiveColumn || EditingSheetViewIndex != -1 || (span != null && (span.p_c != rowSegment.Index || span.p_d != columnBand.Index)))))
				return width > 0 && height > 0;
			return false;
		}

		/// <summary>
		/// Resolves what one cell looks like before painting: the active-cell and draw-active
		/// flags, the model coordinates, the style format and conditional-format result, the data
		/// value and renderer settings, the Appearance colors, font, buttons and visual style,
		/// widened bounds for a centered overflow header, and the extra border.
		/// </summary>
		private void PrepareCellAppearance(bool checkActiveCell, int viewRow, int viewColumn, SheetSegment rowSegment, AxisBand columnBand, CellSpan span
		, SheetView sheetView, RalraNo theSpread, bool isActiveCell, int activeRow, int activeColumn, AxisBandList bands, VisualStyles visualStyles, AxisBandList headerBands
		, bool centerHeaderOverflow, int activeViewColumn, int activeViewRow, Appearance appearance, out GrapeCity.Spreadsheet.CfExecutedResult cfResult, bool hasConditionalFormats
		, int row, int column, ref int boundX, ref int boundWidth, ref object dataItem, out int modelRow, out int modelCol, ref bool drawActiveCell, ref ExtraRendererSettings rendererInfo, ref IBorder extraBorder, bool isPrinting, bool printButtons)
		{
			VisualStyles vStyle;

			// The active-cell and drawActiveCell logic runs only when checkActiveCell is set.
			// Otherwise the incoming values are kept.
			if (checkActiveCell) {
				if (isActiveCell) {
					GridLayout pane = GetRowHeaderPane(true);
					int trailingRowStart = pane.ColumnCount;
					int trailingColumnStart = pane.RowCount;
					// An active row of -1 is treated as view row 0, so an empty active position
					// still marks the first view row.
					bool onActiveRow = viewRow == activeRow || (viewRow == 0 && activeRow == -1);
					// When the active row equals the pane's count, the last view row still counts
					// as active. This requires frozen trailing rows that do not stick to the edge,
					// and a row inside that frozen trailing block.
					if (!onActiveRow && activeRow == trailingRowStart && viewRow == trailingRowStart - 1 && sheetView.FrozenTrailingRowCount > 0 && !sheetView.StickFrozenRowsToEdge() && rowSegment.Index >= sheetView.RowCount - sheetView.FrozenTrailingRowCount)
						onActiveRow = true;
					if (onActiveRow) {
						if (viewColumn == activeColumn || (viewColumn == 0 && activeColumn == -1)) {
							isActiveCell = true;
						} else if (activeColumn == trailingColumnStart && viewColumn == trailingColumnStart - 1 && sheetView.FrozenTrailingColumnCount > 0 && !sheetView.StickFrozenColumnsToEdge() && columnBand.Index >= sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount) {
							isActiveCell = true;
						}
					}
				}

				// The active cell is drawn separately only when it is the exact active view
				// position and PaintActiveCellInSelection is off.
				drawActiveCell = isActiveCell && row == activeViewRow && column == activeViewColumn && !spreadControl.PaintActiveCellInSelection;

				// Cells inside a span with a nonzero p_e match the active position by segment and
				// band index instead of by view row and column.
				if (isActiveCell && span != null && span.p_e != 0)
				{
					drawActiveCell = activeViewRow == rowSegment.Index && activeViewColumn == columnBand.Index && !spreadControl.PaintActiveCellInSelection;
				}

				if (drawActiveCell)
				{
					// The active highlight also requires GetActiveWorkbook() to return this view.
					drawActiveCell = ReferenceEquals(GetActiveWorkbook(), this);
				}
			}

			modelRow = sheetView.GetModelRowFromViewRow(row);
			modelCol = sheetView.GetModelColumnFromViewColumn(column);

			// Style models other than WorksheetStyleModel get an empty conditional-format result
			// holding the plain cell style. Worksheet models compute the rendered style together
			// with its conditional formatting.
			if (!(sheetView.StyleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
			{
				cfResult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
				cfResult.Format = sheetView.GetCellStyleFormat(row, column, false);
			}
			else
			{
				sheetView.ApplyRenderStyle(row, column, modelRow, modelCol, out cfResult);
			}
			// Negative coordinates, such as header positions, have no data value.
			if (row >= 0 && column >= 0)
				dataItem = sheetView.GetModelValue(modelRow, modelCol);
			else
				dataItem = null;
			rendererInfo = ConditionalFormatBridge.BuildRendererSettings(cfResult, sheetView, modelRow, modelCol, ref rendererInfo);

			StyleBridge.ApplyToAppearance(ref cfResult.Format, Owner.Workbook, ref appearance, true);

			// The skin back color fills in only when the style gives no color and the sheet has no
			// background image, so a background image can show through.
			if (appearance.BackColor.IsEmpty && sheetView.BackgroundImage == null)
				appearance.BackColor = Owner.ActiveSkin.GetBackColor();
			if (appearance.Font == null)
				appearance.Font = theSpread.Font;

			appearance.DrawPrimaryButton = ShouldDrawButton(row, column);
			// Secondary buttons are hidden when printing unless printButtons is set. Edit buttons
			// are never printed.
			if (!isPrinting || printButtons)
				appearance.DrawSecondaryButton = IsSecondaryButtonCell(row, column);
			else
				appearance.DrawSecondaryButton = false;
			if (!isPrinting)
				appearance.DrawEditButton = IsEditButtonCell(row, column);
			else
				appearance.DrawEditButton = false;
			vStyle = visualStyles;
			// A sheet-level VisualStyles other than Auto overrides the control default, and the
			// Appearance keeps its own value unless that value is Auto.
			if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
				vStyle = sheetView.VisualStyles;
			appearance.VisualStyles = appearance.VisualStyles == VisualStyles.Auto ? vStyle : appearance.VisualStyles;

			// For a centered overflow header span, the bounds are widened so the header column's
			// box sits in the middle. For example, with boundX 100, boundWidth 300, Start 150 and
			// Size 50: lt = 50 and rt = 200, so boundX becomes −50 and the width becomes 450,
			// centered on 175.
			if (span != null && span.p_e == 2 && centerHeaderOverflow && appearance.HorizontalAlignment == CellHorizontalAlignment.Center) {
				AxisBand headerRanges = headerBands.FindByIndex(span.p_d);
				// In the first view column, a header band that is not found in headerBands is
				// looked up in bands instead.
				if (checkActiveCell && headerRanges == null && viewColumn == 0 && bands != null) {
					headerRanges = bands.FindByIndex(span.p_d);
				}
				if (headerRanges != null) {

					int lt = headerRanges.Start - boundX;
					int rt = (boundX + boundWidth) - headerRanges.Start - headerRanges.Size;

					if (lt > rt) {
						boundWidth = 2 * lt + headerRanges.Size;
					} else if (rt > lt) {
						boundX = headerRanges.Start - rt;
						boundWidth = 2 * rt + headerRanges.Size;
					}
				}
			}

			FarPoint.Win.Spread.CellType.IRenderer renderer = StyleBridge.GetRendererOrDefault(ref cfResult.Format, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, isPrinting, false);
			if (renderer != null) {
				bool isRotated = false;
				if (renderer is FarPoint.Win.Spread.CellType.ITextOrientationSupport2) {
					FarPoint.Win.Spread.CellType.UniversalCellType universal = renderer as FarPoint.Win.Spread.CellType.UniversalCellType;
					if (universal != null){
						TextOrientation textOrientation = TextOrientation.TextHorizontal;
						double angle = 0.0;
						// The format's TextRotation is passed with textOrientation and angle by
						// ref. The cell counts as rotated only if they come back as TextCustom
						// with a nonzero angle.
						StyleBridge.m_ar(cfResult.Format.Alignment.TextRotation, ref textOrientation, ref angle);
						isRotated = textOrientation == TextOrientation.TextCustom && angle != 0;
					}else
						isRotated = ((FarPoint.Win.Spread.CellType.ITextOrientationSupport)renderer).TextOrientation == TextOrientation.TextCustom && ((FarPoint.Win.Spread.CellType.ITextOrientationSupport)renderer).TextRotationAngle != 0;
				}

				// extraBorder is replaced only under legacy border collapse. Otherwise the
				// caller's border is kept.
				if (!spreadControl.UsesEnhancedBorderCollapse()) {
					extraBorder = StyleBridge.GetBorderFromStyle(ref cfResult.Format, Owner.Workbook, isRotated);
				}
			}
		}

		/// <summary>
		/// Sets the border sizes and the paint rectangle inside the borders, decides selection for
		/// actual cells, copies sheet-level selection, lock and null styling into the Appearance,
		/// applies print opacity and direction, and finally recomputes isActiveCell from view
		/// positions.
		/// </summary>
		private void ApplySelectionAppearance(RalraNo spd,
			bool isActualCell, ref bool isSelected,
			ref int borderTop,
			ref int borderRight,
			IBorder border,
			bool isRTL,
			ref int borderLeft,
			ref int borderBottom,
			int cellX, int cellY, int cellWidth, int cellHeight,
			int anchorRow, int topRow, int leftColumn, int visibleColumnCount, int visibleRowCount, int columnCount, int rowCount,
			ref int paintX, ref int paintY, ref int paintWidth, ref int paintHeight,
			ref bool isActiveCell, SheetView sheetView, AxisBand columnBand, SheetSegment rowSegment, CellSpan span, FarPoint.Win.Spread.Model.ISheetSelectionModel selModel,
			FarPoint.Win.Spread.OperationMode operationMode, int cellRow, int cellColumn, int activeRowIndex, int activeColumnIndex, Appearance appearance,
			int viewRow, int viewColumn, int activeViewRow, int activeViewColumn, bool isPrinting, bool ignorePrintOpacity)
		{
			GetBorderSizes(sheetView, border, sheetView.VerticalGridLine, sheetView.HorizontalGridLine
					, out borderLeft, out borderTop, out borderRight, out borderBottom);

			// The paint rectangle is the cell rectangle reduced by the border and gridline sizes,
			// as given by GetCellBounds.
			System.Drawing.Rectangle paintClip = GetCellBounds(sheetView, border, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, cellX, cellY, cellWidth, cellHeight);
			paintX = paintClip.X;
			paintY = paintClip.Y;
			paintWidth = paintClip.Width;
			paintHeight = paintClip.Height;

			if (isActualCell)
			{
				// Without a selection model nothing is selected. Non-actual cells keep the
				// isSelected value passed in, which InitializeCellAppearance clears first.
				if (selModel == null)
				{
					isSelected = false;
				}
				else
				{
					int rowIndex = rowSegment.Index;
					int colIndex = columnBand.Index;
					bool startsDrag = false;
					// startsDrag is assigned inside the condition and is evaluated only when a
					// span exists. In row mode, span cells on the active row highlight unless
					// ShouldStartSelectionDrag returns true.
					if (span != null && ((startsDrag = ShouldStartSelectionDrag(span)) || span.p_e == 1 || span.p_e == 2))
					{
						isSelected = selModel.IsSelected(rowIndex, colIndex) || operationMode == FarPoint.Win.Spread.OperationMode.RowMode && rowIndex == activeRowIndex && !startsDrag;
					}
					else
					{
						// Plain cells also count as selected when they are the active cell and
						// PaintActiveCellInSelection is on.
						isSelected = selModel.IsSelected(rowIndex, colIndex) || (operationMode == FarPoint.Win.Spread.OperationMode.RowMode && rowIndex == activeRowIndex) || (spreadControl.PaintActiveCellInSelection && activeRowIndex == rowIndex && activeColumnIndex == colIndex);
					}
				}
			}

			appearance.SelectionBackColor = sheetView.SelectionBackColor;
			appearance.SelectionForeColor = sheetView.SelectionForeColor;

			// Lock colors and the lock font are filled from the sheet only when the style leaves
			// them empty. Selection and null styling are always overwritten.
			if (appearance.LockBackColor == Color.Empty){
				appearance.LockBackColor = sheetView.LockBackColor;
			}

			if (appearance.LockForeColor == Color.Empty){
				appearance.LockForeColor = sheetView.LockForeColor;
			}

			appearance.ContainsSelection = isSelected;
			appearance.NullFont = sheetView.NullFont;
			appearance.NullForeColor = sheetView.NullForeColor;
			appearance.NullBackColor = sheetView.NullBackColor;

			if (appearance.LockFont == null){
				appearance.LockFont = sheetView.LockFont;
			}

			appearance.SelectionFont = sheetView.SelectionFont;

			if (isPrinting && !ignorePrintOpacity) {

				if (!appearance.BackColor.IsEmpty) {
					// When printing, the back color gets PrintInfo.Opacity as its alpha.
					// Transparent is first replaced by the Window color, so the alpha applies to a
					// visible color; for example, opacity 128 on red gives half-transparent red.
					appearance.BackColor = Color.FromArgb(sheetView.PrintInfo.Opacity, appearance.BackColor == Color.Transparent ? SystemColors.Window : appearance.BackColor);
				}
			}

			if (isActualCell){
				// The actual cell takes its direction from the control, while other cells use the
				// isRTL argument.
				appearance.RightToLeft = spd.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
			}else{
				appearance.RightToLeft = isRTL;
			}

			appearance.DisplayZero = sheetView.DisplayZero;

			// forceClassicStyle paints actual cells with yellow at alpha 60 for the back,
			// selection and lock colors.
			if (isActualCell && forceClassicStyle) {
				appearance.BackColor = Color.FromArgb(60, Color.Yellow);
				appearance.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
				appearance.LockBackColor = Color.FromArgb(60, Color.Yellow);
			}

			// The flag is reset and recomputed here. An active position of -1 on either axis maps
			// to view index 0.
			isActiveCell = false;

			if (isActualCell) {
				isActiveCell = (viewRow == activeViewRow || (viewRow == 0 && activeViewRow == -1)) && (viewColumn == activeViewColumn || (viewColumn == 0 && activeViewColumn == -1));
			}
		}

		/// <summary>
		/// Sets the output indices, decides whether the cell is drawn, paints nested-group indent
		/// strips in the group column, updates mouse-over and direction, and produces the final
		/// padding. x and width come back narrowed by any indents.
		/// </summary>
		private void PrepareCellContentArea(CellPaintingContext context, ref int rowIndex, ref int columnIndex, ref bool shouldDraw, AxisBand columnBand, SheetSegment rowSegment, CellSpan span, RalraNo theSpread, bool rightToLeft, float zoom, int groupColumn, bool isActualCell, bool isActiveCell, int cellRow, int cellColumn, ref int x, int y, ref int width, int height, FarPoint.Win.Spread.Model.IGroupSupport groupSupport, SheetView sheetView, ref CellPadding padding, FarPoint.Win.Spread.CellType.IRenderer renderer, CellHorizontalAlignment hAlign, Appearance appearance)
		{
			rowIndex = rowSegment.Index;
			columnIndex = columnBand.Index;
			if (shouldDraw = ShouldDrawCell(isActualCell, isActiveCell, cellRow, cellColumn, columnBand, rowSegment, span, width, height)) {
				if (groupSupport != null && cellColumn == groupColumn) {
					int indent = 0;
					int groupRow = 0;
					// Counts up to two leading group rows. Strips are painted only when rows 0 and
					// 1 are both groups; with only row 0 as a group, groupRow ends at 1 and
					// nothing is painted.
					while (groupSupport.IsGroup(groupRow) && groupRow < 2)
						groupRow++;
					if (groupRow > 1) {
						groupRow = 0;
						Graphics g = context.Graphics;
						// Walks the consecutive group rows from the top, bounded by RowCount.
						for (; groupSupport.IsGroup(groupRow) && groupRow < sheetView.RowCount; groupRow++) {
							FarPoint.Win.Spread.Model.Group group = groupSupport.GetGroup(groupRow);
							// Only groups whose first row is itself a Group, meaning nested
							// groups, add an indent strip.
							if (group.Rows[0] is FarPoint.Win.Spread.Model.Group) {
								GroupInfo info = GetGroupInfo(group, sheetView);
								indent = info.Indent;
								Brush brush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(info.IndentColor) : info.IndentColor);
								Rectangle indentRect;
								// Left to right, the strip sits at the left edge and the content
								// start moves right by indent. Right to left, the strip sits at
								// the right edge. The width shrinks in both cases.
								if (IsLeftToRight()) {
									indentRect = new Rectangle(x, y, indent, height + 1);
									x = x + indent;
								} else {
									indentRect = new Rectangle(x + width - indent, y, indent, height + 1);
								}
								// Each strip is one pixel taller than the cell and is clipped to
								// the current graphics clip. An empty result is not filled.
								indentRect.Intersect(Rectangle.Round(g.ClipBounds));
								if (!indentRect.IsEmpty) {
									g.FillRectangle(brush, indentRect);
								}
								brush.Dispose();
								width = width - indent;
							}
						}
					}
				}
				Rectangle cellRect = new Rectangle(x, y, width, height);
				if (isActualCell) {
					// The mouse position is converted to control coordinates and must also satisfy
					// IsMouseActive. MouseOver and ShowActive additionally need
					// IsFilterBarSelecting.
					bool mouseOver = cellRect.Contains(theSpread.PointToClient(System.Windows.Forms.Control.MousePosition));
					mouseOver &= IsMouseActive;
					appearance.MouseOver = mouseOver && IsFilterBarSelecting;
					appearance.ShowActive = mouseOver && IsFilterBarSelecting;
				}
				if (isActualCell) {
					appearance.RightToLeft = theSpread.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
				} else {
					appearance.RightToLeft = rightToLeft;
				}
				CellPadding cellPadding = appearance.CellPadding;
				// Right to left swaps the left and right padding and copies the result
				// immediately, so a padding left unchanged by the overflow step still ends up
				// mirrored.
				if (appearance.RightToLeft) {
					int left = cellPadding.Left;
					cellPadding.Left = cellPadding.Right;
					cellPadding.Right = left;
					padding.CopyFrom(cellPadding, true);
				}
				if (theSpread.AllowCellOverflow && renderer != null) {
					FarPoint.Win.Spread.CellType.IUniversalCellType universalCell = renderer as FarPoint.Win.Spread.CellType.IUniversalCellType;
					// When text can overflow, the padding on the side toward which text overflows
					// is removed. Left and General alignment clear the right side (the left side
					// in right to left), Center clears both sides, and Right clears the left side
					// (the right side in right to left).
					if (universalCell != null ? universalCell.CanOverflow(context) : renderer.CanOverflow()) {
						appearance.isWorkbookBound = true;
						if (hAlign == CellHorizontalAlignment.Left || hAlign == CellHorizontalAlignment.General) {
							if (appearance.RightToLeft)
								cellPadding.Left = 0;
							else
								cellPadding.Right = 0;
						} else if (hAlign == CellHorizontalAlignment.Center) {
							cellPadding.Left = 0;
							cellPadding.Right = 0;
						} else if (hAlign == CellHorizontalAlignment.Right) {
							if (appearance.RightToLeft)
								cellPadding.Right = 0;
							else
								cellPadding.Left = 0;
						}
					}
				}
				padding.CopyFrom(cellPadding, true);
			}
		}

		/// <summary>
		/// Runs in a fixed order: first ApplySelectionAppearance, which yields the border-trimmed
		/// paint rectangle, then error-field reset and padding setup, then PrepareCellContentArea,
		/// which reads that rectangle. The border comes from the conditional format with rotation
		/// not applied.
		/// </summary>
		private void InitializeCellAppearance(bool isActualCell, CellPaintingContext context, int viewRow, int viewColumn, GridLayout layout, SheetSegment rowSegment, AxisBand columnBand, CellSpan span, SheetView sheetView, bool rightToLeft, RalraNo theSpread, bool hasCFFormat, int activeViewRow,
		int activeViewColumn, AxisBandList bands, int groupColumn, VisualStyles visualStyles, float zoom, AxisBandList headerBands, bool allowOverflow, int activeColumnIndex, int activeRowIndex, Appearance appearance, ref GrapeCity.Spreadsheet.StyleFormat cfStyleFormat, bool hasConditionalFormat, int cellRow, int cellColumn,
		ref int cellX, ref int cellY, ref int cellWidth, ref int cellHeight, FarPoint.Win.Spread.OperationMode operationMode, FarPoint.Win.Spread.Model.ISheetSelectionModel selModel, int anchorRow, int topRow, int leftColumn, int visibleColumnCount, int visibleRowCount,
		int columnCount, int rowCount, ref int paintX, ref int paintY, ref int paintWidth, ref int paintHeight, ref bool isSelected, IBorder extraBorder, ref bool isActiveCell, ref int rowIndex, ref int columnIndex,
		ref string errorText, ref Rectangle errorIconBounds, ref int borderTop, ref int borderRight, ref int borderLeft, ref int borderBottom, ref bool shouldDraw, bool isPrinting, bool ignorePrintOpacity)
		{
			isSelected = false;
			ApplySelectionAppearance(theSpread, isActualCell, ref isSelected, ref borderTop, ref borderRight, StyleBridge.GetBorderFromStyle(ref cfStyleFormat, Owner.Workbook, false), rightToLeft, ref borderLeft, ref borderBottom,
				cellX, cellY, cellWidth, cellHeight, anchorRow, topRow, leftColumn, visibleColumnCount, visibleRowCount, columnCount, rowCount,
				ref paintX, ref paintY, ref paintWidth, ref paintHeight, ref isActiveCell, sheetView, columnBand, rowSegment, span, selModel,
				operationMode, cellRow, cellColumn, activeRowIndex, activeColumnIndex, appearance, viewRow, viewColumn, activeViewRow, activeViewColumn, isPrinting, ignorePrintOpacity);

			// Error text and icon bounds are always cleared here, so CellPaintState starts with no
			// error icon.
			errorText = null;
			errorIconBounds = Rectangle.Empty;

			CellPadding padding = StyleBridge.GetCellPadding(ref cfStyleFormat);
			// A format with no padding gets a new CellPadding, which is written back into the
			// format through StyleBridge.SetCellPadding before the content area uses it.
			if (padding == null) {
				padding = new CellPadding();
				StyleBridge.SetCellPadding(ref cfStyleFormat, padding);
			}

			PrepareCellContentArea(context, ref rowIndex, ref columnIndex, ref shouldDraw, columnBand, rowSegment, span, theSpread, rightToLeft, zoom, groupColumn, isActualCell, isActiveCell, cellRow, cellColumn,
				ref paintX, paintY, ref paintWidth, paintHeight, sheetView.DataModel as FarPoint.Win.Spread.Model.IGroupSupport, sheetView,
				ref padding, StyleBridge.GetRendererOrDefault(ref cfStyleFormat, this.spreadControl.LegacyBehaviors, this.spreadControl.ActiveSkin.Renderer, DefaultCellType, isPrinting, false), StyleBridge.GetHorizontalAlignment(ref cfStyleFormat), appearance);
		}

		/// <summary>
		/// Fills the cell background inside a quadrilateral built from the clip bounds, with a
		/// horizontal offset for each corner. Drawing is clipped to the bounding rectangle of that
		/// shape. The renderer must implement ITextOrientationSupport2. Universal cell types paint
		/// with the context and the conditional-format result, and other renderers paint with the
		/// Appearance.
		/// </summary>
		private void PaintCellBackground(CellPaintingContext context, object dataItem, FarPoint.Win.Spread.CellType.IRenderer renderer, bool isDisabledCell, bool allowSelectionPaint, bool suppressSelection, SelectionStyles selectionStyle, Appearance appearance, RalraNo theSpread, bool grayDisabledCells, float zoom, int topLeftOffset, int topRightOffset, int bottomLeftOffset, int bottomRightOffset, System.Drawing.Rectangle paintClipBounds, ExtraRendererSettings rendererInfo, ref GrapeCity.Spreadsheet.CfExecutedResult styleResult)
		{
			FarPoint.Win.Spread.CellType.ITextOrientationSupport2 tos = (FarPoint.Win.Spread.CellType.ITextOrientationSupport2)renderer;
			System.Drawing.Drawing2D.GraphicsPath path = new GraphicsPath();

			// Under enhanced border collapse, the bounds are recomputed with no cell border, so
			// only gridlines trim them.
			if (spreadControl.UsesEnhancedBorderCollapse()) {
				SheetView sheetView = context.sheetView;
				paintClipBounds = GetCellBounds(sheetView, null, sheetView.VerticalGridLine, sheetView.HorizontalGridLine, paintClipBounds.X, paintClipBounds.Y, paintClipBounds.Width, paintClipBounds.Height);
			}

			// The offsets move only X. For example, bounds from 10 to 60 with both top offsets at
			// 5 and both bottom offsets at 0 give a top edge from 15 to 65 and a bottom edge from
			// 10 to 60.
			System.Drawing.Point topLeft = new System.Drawing.Point(paintClipBounds.Left + topLeftOffset, paintClipBounds.Top);
			System.Drawing.Point topRight = new System.Drawing.Point(paintClipBounds.Right + topRightOffset, paintClipBounds.Top);
			System.Drawing.Point bottomRight = new System.Drawing.Point(paintClipBounds.Right + bottomRightOffset, paintClipBounds.Bottom);
			System.Drawing.Point bottomLeft = new System.Drawing.Point(paintClipBounds.Left + bottomLeftOffset, paintClipBounds.Bottom);
			path.AddPolygon(new Point[] { topLeft, topRight, bottomRight, bottomLeft });

			// The clip rectangle spans the smallest to the largest corner X; in the example above,
			// 10 to 65.
			System.Drawing.Point startPoint = new Point(Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomLeft.X, bottomRight.X)), topLeft.Y);
			System.Drawing.Point endPoint = new Point(Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomLeft.X, bottomRight.X)), topRight.Y);
			System.Drawing.Point navigatePoint = new Point(endPoint.X, bottomRight.Y);
			System.Drawing.Point addYransformed = new Point(startPoint.X, bottomLeft.Y);
			System.Drawing.Drawing2D.GraphicsPath pathLayout = new GraphicsPath();

			pathLayout.AddPolygon(new Point[] { startPoint, endPoint, navigatePoint, addYransformed });

			System.Drawing.Region rgn = new Region(pathLayout);

			Graphics g = context.Graphics;
			// The graphics state is saved before clipping and restored at the end, so the clip
			// does not leak into later painting.
			GraphicsState state = g.Save();
			g.IntersectClip(rgn);

			FarPoint.Win.Spread.CellType.IUniversalCellType universalCell = tos as FarPoint.Win.Spread.CellType.IUniversalCellType;
			bool selectedInFrozen = context.IsSelected;
			// Cells paint as disabled when the control is disabled, or when grayDisabledCells is
			// set and the cell is disabled. A null theSpread leaves only the second test.
			bool disabled = (theSpread != null ? !theSpread.Enabled : false) || grayDisabledCells && isDisabledCell;

			// The selection branch is taken only for selected cells whose selection style is
			// SelectionRenderer or None.
			if (allowSelectionPaint && selectedInFrozen && !suppressSelection && (selectionStyle == SelectionStyles.SelectionRenderer || selectionStyle == SelectionStyles.None)) {
				if (universalCell != null)
					universalCell.PaintBackground(context, paintClipBounds, path, dataItem, ref styleResult);
				else
					tos.PaintBackground(g, path, appearance, dataItem, false, disabled, zoom);
			}
			else {
				if (universalCell != null) {
					SheetView sheetView = context.sheetView;
					// In print mode with opacity below 255, the opacity is applied to the fill
					// before a universal cell type paints it.
					if (context.IsPrintMode && sheetView.PrintInfo.Opacity != 255) {
						ApplyOpacityToFill(ref styleResult, sheetView, this);
					}
					universalCell.PaintBackground(context, paintClipBounds, path, dataItem, ref styleResult);
				} else
					tos.PaintBackground(g, path, appearance, dataItem, allowSelectionPaint && selectedInFrozen && !suppressSelection, disabled, zoom);
			}

			rgn.Dispose();
			pathLayout.Dispose();
			path.Dispose();
			path = null;
			g.Restore(state);
		}

		/// <summary>
		/// Returns the bool from GrayscaleSetting when the border supports it, and false otherwise.
		/// </summary>
		internal static bool GetBorderGrayscale(IBorder extraBorder, bool useElementWindowless)
		{
			bool grayscale = false;
			if (extraBorder is IBorderGrayscaleSupport) {
				grayscale = (bool)((IBorderGrayscaleSupport)extraBorder).GrayscaleSetting(useElementWindowless);
			}
			return grayscale;
		}

		/// <summary>
		/// Returns the bool from Transform when the renderer implements IValueTransformer, and
		/// false otherwise.
		/// </summary>
		internal static bool GetSparklineGrayscale(ISparklineRenderer sparklineRenderer, bool useElementWindowless)
		{
			bool grayscale = false;
			if (sparklineRenderer is IValueTransformer) {
				grayscale = (bool)((IValueTransformer)sparklineRenderer).Transform(useElementWindowless);
			}
			return grayscale;
		}

		/// <summary>
		/// Paints the sparkline stored for this model cell, if any. Renderers that support a date
		/// axis get the painting context, and others paint from the graphics and rectangle alone.
		/// </summary>
		private void PaintSparkline(CellPaintingContext context, Graphics Lu, int sparklineX, int sparklineY, int sparklineWidth, int sparklineHeight, SheetView sheetView, int modelRow, int modelCol, bool useElementWindowless)
		{
			if (sheetView.SparklineContainer != null && !sheetView.SparklineContainer.IsEmpty) {
				Sparkline sparkline = sheetView.SparklineContainer.GetSparkline(modelRow, modelCol);
				if (sparkline != null) {
					ISparklineRenderer renderer = sparkline.Renderer;
					if (renderer != null) {
						bool grayscale = false;
						// In windowless mode, Transform is called with true before painting, and
						// after painting it is called again with the value it returned the first
						// time.
						if (useElementWindowless) {
							grayscale = GetSparklineGrayscale(renderer, useElementWindowless);
						}
						ExcelBaseSparkLineRenderer excelRenderer = renderer as ExcelBaseSparkLineRenderer;
						if (excelRenderer != null && excelRenderer.SupportsDateAxis) {
							excelRenderer.PaintSparklineValues(context, Lu, new Rectangle(sparklineX, sparklineY, sparklineWidth, sparklineHeight), sparkline);
						} else {
							renderer.PaintSparkline(Lu, new Rectangle(sparklineX, sparklineY, sparklineWidth, sparklineHeight), sparkline);
						}
						if (useElementWindowless) {
							GetSparklineGrayscale(renderer, grayscale);
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds the cell's error message and, when one applies, the rectangle for its error icon.
		/// Spans with p_e 0 look up the message by model coordinates, and all other cells by view
		/// coordinates. The icon needs AllowRowDrag, a nonempty message, and a width and height
		/// above 14 × zoom; at zoom 1.5 that means more than 21 pixels each way.
		/// </summary>
		private void ComputeErrorIconBounds(Graphics Lu, AxisBand columnInformation, SheetSegment rowInformation, CellSpan range, int leftPadding, int rightPadding, int topPadding, int leftBorder, int rightBorder, int topBorder, int leftEdge, int rightEdge, int topEdge, float zoom, int newPaintX, int newPaintY, int finalWidth, int finalHeight, SheetView sheetView, int modelRow, int modelCol, int viewRow, int viewCol, CellType.ICellType cellType, Appearance appearance, ref string valueType, ref Rectangle validationIconSpace, bool isGraphicsVisible, Rectangle clipBounds)
		{
			valueType = (range != null && range.p_e == 0) ? GetCellErrorMessage(sheetView, modelRow, modelCol) : GetCellErrorMessage(sheetView, viewRow, viewCol);
			validationIconSpace = Rectangle.Empty;

			// Each side subtracts the larger of its padding and its edge minus its border, never
			// going below 0. For example, size 100 with left max(2, 5−1) = 4 and right max(3, 2−1)
			// = 3 leaves 93.
			int contentWidth = System.Math.Max(0, columnInformation.Size - System.Math.Max(leftPadding, leftEdge - leftBorder) - System.Math.Max(rightPadding, rightEdge - rightBorder));
			int contentHeight = System.Math.Max(0, rowInformation.Size - System.Math.Max(leftPadding, leftEdge - leftBorder) - System.Math.Max(rightPadding, rightEdge - rightBorder));

			if (AllowRowDrag && !string.IsNullOrEmpty(valueType) && finalWidth > 14 * zoom && finalHeight > 14 * zoom) {
				int contentLeft = columnInformation.Start + System.Math.Max(leftPadding, leftEdge - leftBorder);
				int contentTop = rowInformation.Origin + System.Math.Max(topPadding, topEdge - topBorder);
				IErrorIconSupport errorIconSupport = cellType as IErrorIconSupport;
				Rectangle contentRect = new Rectangle(contentLeft, contentTop, contentWidth, contentHeight);
				// When isGraphicsVisible is set, the content rectangle is cut to clipBounds before
				// the icon is placed.
				Rectangle visibleRect = isGraphicsVisible ? Rectangle.Intersect(contentRect, clipBounds) : contentRect;
				contentLeft = visibleRect.X;
				contentTop = visibleRect.Y;
				contentWidth = visibleRect.Width;
				contentHeight = visibleRect.Height;

				// Cell types that implement IErrorIconSupport place their own icon, within the
				// whole span rectangle for p_e 0 spans or within the content rectangle otherwise.
				if (errorIconSupport != null)
				{
					if (range != null && range.p_e == 0)
					{
						Rectangle rangeRect = new Rectangle(newPaintX, newPaintY, finalWidth, finalHeight);
						validationIconSpace = isGraphicsVisible ? Rectangle.Intersect(rangeRect, clipBounds) : rangeRect;
					}
					else
					{
						validationIconSpace = new Rectangle(contentLeft, contentTop, contentWidth, contentHeight);
					}
					validationIconSpace = errorIconSupport.GetErrorIconBound(Lu, appearance, validationIconSpace, zoom);
					return;
				}
				if (range != null && range.p_e == 0)
				{
					validationIconSpace = CreateErrorIconRect(newPaintX, newPaintY, finalWidth, finalHeight, zoom);
					return;
				}
				validationIconSpace = CreateErrorIconRect(contentLeft, contentTop, contentWidth, contentHeight, zoom);
			}
		}

		/// <summary>
		/// Builds a 12 × 11 icon scaled by zoom, with its right side 5 × zoom in from the right
		/// edge and its top 5 × zoom above the vertical middle. For example, (0, 0, 100, 20) at
		/// zoom 1 gives (83, 5, 12, 11).
		/// </summary>
		Rectangle CreateErrorIconRect(int newPaintX, int newPaintY, int finalWidth, int finalHeight, float zoom)
		{
			return new Rectangle(newPaintX + finalWidth - (int)(17 * zoom), newPaintY + (finalHeight / 2) - (int)(5 * zoom), (int)(12 * zoom), (int)(11 * zoom));
		}

		private void PaintClippedContent(Graphics Lu, int inRangeLeft, int inRangeTop, int inRangeWidth, int inRangeHeight, string valueType, Rectangle validationIconBound, CellSpan range, SheetView sheetView, int modelRow, int modelCol)
		{
			// The icon is painted only when AllowRowDrag is set, a message exists and a bound was
			// computed. It is clipped to the given rectangle, and the graphics state is restored
			// afterward.
			if (AllowRowDrag && (!string.IsNullOrEmpty(valueType)) && (validationIconBound != Rectangle.Empty)) {
				System.Drawing.Rectangle rect = new System.Drawing.Rectangle(inRangeLeft, inRangeTop, inRangeWidth, inRangeHeight);
				System.Drawing.Drawing2D.GraphicsState state = Lu.Save();
				Lu.SetClip(rect);
				ErrorIconRenderer2.Paint(Lu, validationIconBound);
				Lu.Restore(state);
			}
		}

		/// <summary>
		/// For a centered overflow header span (p_e 2), sets the two outputs to the span's p_l and
		/// p_p. When showHeaderOverflowIconLeft is set and an editor is open in a one-row span at
		/// or right of this band, headerLabelPaddingTop becomes the edited band's start measured
		/// from p_l.
		/// </summary>
		private void AdjustCenteredButtonOffsets(CellSpan range, AxisBand columnInformation, SheetSegment rowInformation, bool allowCenterOverflow, Appearance appearance, ref int headerLabelPaddingLeft, ref int headerLabelPaddingTop, bool showHeaderOverflowIconLeft, int activeRow, int activeCol, int viewCol, SheetView sheetView)
		{

			if (range != null && range.p_e == 2 && allowCenterOverflow && appearance.HorizontalAlignment == CellHorizontalAlignment.Center) {
				headerLabelPaddingLeft = range.p_l;
				headerLabelPaddingTop = range.p_p;
			}

			if (showHeaderOverflowIconLeft) {
				if (range != null && range.p_e == 2 && allowCenterOverflow && editorControl != null && ActiveRow == range.p_c && rowInformation.Index == range.p_c && range.p_j == 1 &&
					ActiveColumn >= range.p_d && ActiveColumn < range.p_i + range.p_k && ActiveColumn >= columnInformation.Index) {
					if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center || appearance.HorizontalAlignment == CellHorizontalAlignment.Left) {
						AxisBand editingBand = GetColumnSegmentInPane(activeCol, ActiveColumn);
						// An active pane column of -1 falls back to pane column 0 when looking up
						// the edited band.
						if (editingBand == null && activeCol == -1) {
							editingBand = GetColumnSegmentInPane(0, ActiveColumn);
						}
						if (editingBand != null) {
							headerLabelPaddingTop = editingBand.Start - range.p_l;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only in the first visible column, or in column 0 when disableGroupVisibility is set,
		/// walks from the row's group up through its parents and adds up the parents' indents. For
		/// example, a group two levels deep gives levelCount 3 and adds both ancestors' indents to
		/// the left and subtracts them from the right. A top-level group has levelCount 1 and
		/// changes nothing.
		/// </summary>
		private void AdjustGroupIndentOffsets(ref int groupIndentLeft, ref int groupIndentRight, bool IsColumnHiddenInView, FarPoint.Win.Spread.Model.IGroupSupport rowGroup, int newColumn, int firstVisibleColumnInView, int modelRow, bool disableGroupVisibility, SheetView sheetView)
		{
			if (rowGroup != null) {
				if (newColumn == firstVisibleColumnInView || (disableGroupVisibility && newColumn == 0)) {
					int levelCount = 0;
					int totalIndent = 0;

					FarPoint.Win.Spread.Model.Group group = rowGroup.GetGroup(modelRow);

					while (group != null) {
						levelCount++;
						group = group.Parent;
						if (group != null) {
							GroupInfo groupInfo = GetGroupInfo(group, sheetView);
							totalIndent += groupInfo.Indent;
						}
					}
					if (levelCount > 1) {
						groupIndentLeft = groupIndentLeft + totalIndent;
						groupIndentRight = groupIndentRight - totalIndent;
					}
				}
			}
		}
	}
}
