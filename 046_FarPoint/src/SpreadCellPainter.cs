/*
 * Gives cell types a painting context: it holds the target surfaces (GDI+ Graphics, an optional
 * PDF surface and the native window graphics), the zoom and per-cell state flags, and converts
 * sheet fonts, fills, pens and colors into GDI objects for the workbook behind the active sheet
 * part. Drawing calls go to the PDF surface when one is set and otherwise to the window device
 * context. Cell rectangles come from the row and column segment lists when those contain the
 * index, and are extrapolated from the nearest segment through the layout manager otherwise. Merge
 * lookups and visible row or column stepping are answered for the printing engine through
 * ActiveView, which must be assigned before those calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Native;
using GrapeCity.Core;

/// <summary>
/// Per-cell properties such as Row, Column, Location, IsSelected and the overflow range are set by
/// the caller before each cell is painted, so one instance is reused across cells.
/// </summary>
internal sealed class SpreadCellPainter : FarPoint.Win.Spread.CellType.IPaintingContext, GrapeCity.Spreadsheet.Printing.IMergeCellSupport, GrapeCity.Spreadsheet.Printing.IWorksheetNavigator
{
	internal GrapeCity.Native.WindowsGraphics WindowGraphics;
	internal int BaseRow;
	internal int BaseColumn;
	internal FarPoint.Win.Spread.SheetView SourceSheetView;
	private bool m_isPrinting;
	internal GridLayout2 HeaderLayout;
	/// <summary>
	/// Row segments whose Start and Count give a row's top and height in device units;
	/// GetTopAndHeight reads these first.
	/// </summary>
	internal RowSegmentList RowLayout;
	internal ColumnSegmentList ColumnLayout;
	/// <summary>
	/// Passed to ActiveView when the layout manager itself finds no merge for a cell.
	/// </summary>
	internal CellLayout MergeLayout;
	internal FarPoint.Win.Spread.ExtraRendererSettings RendererSettings;
	internal FarPoint.Win.Spread.Appearance CellAppearance;
	/// <summary>
	/// Chooses which part of the worksheet Worksheet returns: the sheet itself, a header or the
	/// footer.
	/// </summary>
	internal GrapeCity.Spreadsheet.WorksheetSubType SheetSubType;
	internal bool IsPreview;
	internal bool IsHidden;
	private List<int> m_pageBreakRows;
	private List<int> m_pageBreakColumns;
	internal bool IsPrinting
	{
		get { return this.m_isPrinting; }
		set { this.m_isPrinting = value; }
	}
	public SpreadCellPainter(GrapeCity.Native.WindowsGraphics gd, System.Drawing.Graphics g, FarPoint.Win.Spread.SheetView sheetView, bool isPreview, FarPoint.PDF.PdfGraphics pdfGraphics = null, bool isPrinting = false)
	{
		WindowGraphics = gd;
		Graphics = g;
		// Without an explicit Graphics, one is taken from the device context, but only when gd is
		// a SpreadWindowGraphics; otherwise Graphics stays null.
		if (Graphics == null)
		{
			if (gd is SpreadWindowGraphics)
				Graphics = ((SpreadWindowGraphics)gd).DeviceContext as System.Drawing.Graphics;
		}
		SourceSheetView = sheetView;
		// Starts as the sheet's zoom factor (1 without a view); the setter is internal so callers
		// can fold in DPI scaling afterwards.
		ZoomFactorIncludeDpi = sheetView?.ZoomFactor ?? 1f;
		// Zeros are shown when no sheet view is given.
		DisplayZeros = sheetView?.DisplayZero ?? true;
		IsPrinting = isPrinting;
		PdfGraphics = pdfGraphics;
		IsPreview = isPreview;
	}
	internal bool IsClipped { get; set; }
	public System.Drawing.Graphics Graphics { get; private set; }
	public System.Drawing.Graphics SecondaryGraphics { get; set; }
	public FarPoint.PDF.PdfGraphics PdfGraphics { get; private set; }
	public GrapeCity.Spreadsheet.IWorksheet Worksheet
	{
		get
		{
			var ws = SourceSheetView.Worksheet;
			// Any subtype other than the default, ColumnFooter or ColumnHeader falls through to
			// the row header.
			switch (SheetSubType)
			{
				case default(GrapeCity.Spreadsheet.WorksheetSubType):
					return ws;
				case GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter:
					return ws.ColumnFooter;
				case GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader:
					return ws.ColumnHeader;
				default:
					return ws.RowHeader;
			}
		}
	}
	public bool DisplayZeros { get; private set; }
	public float ZoomFactorIncludeDpi { get; internal set; }
	public FarPoint.Win.Spread.SpreadView ActiveView { get; internal set; }
	public FarPoint.Win.Spread.CellType.PaintingLocation Location { get; internal set; }
	public int Row { get; internal set; }
	public int Column { get; internal set; }
	internal int OverflowStartRow { get; private set; }
	internal int OverflowEndRow { get; private set; }
	internal int OverflowStartColumn { get; private set; }
	internal int OverflowEndColumn { get; private set; }
	/// <summary>
	/// Stores the span's Level, Depth, Anchor and Reach as the overflow start and end row and
	/// column, then flags the format so it is painted as an overflow cell.
	/// </summary>
	internal void ApplyOverflowFlags(CellSpanInfo span, ref GrapeCity.Spreadsheet.StyleFormat styleFormat)
	{
		OverflowStartRow = span.Level;
		OverflowEndRow = span.Depth;
		OverflowStartColumn = span.Anchor;
		OverflowEndColumn = span.Reach;
		styleFormat.MarkAsOverflowCell();
	}
	public bool RightToLeft { get; internal set; }
	public bool EnableDiagonalLine { get; internal set; }
	public bool IsSelected { get; internal set; }
	public bool IsLocked { get; internal set; }
	public bool IsGrayscale { get; internal set; }
	public GrapeCity.Spreadsheet.UI.BorderLayoutEngine BorderEngine { get; set; }
	public System.Drawing.Font ToGdiFont(GrapeCity.Spreadsheet.Font origin, bool resetAttributesForEngineRendering)
	{
		// The cast requires Worksheet to be a concrete Worksheet, which rules out parts of the
		// sheet that are not.
		var workbook = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Workbook;
		// When resetting, the Style attributes are cleared, and if nothing remains the workbook's
		// Normal style font is used so a usable GDI font is always built.
		if (resetAttributesForEngineRendering)
		{
			origin.Reset(FontAttributes.Style);
			if (origin.IsEmpty())
			{
				origin = workbook.Styles.NormalStyle.Font;
			}
		}
		// The font is scaled by ZoomFactorIncludeDpi, so fonts follow both the sheet zoom and any
		// DPI factor the caller applied.
		return (System.Drawing.Font)origin.ToGdiFont(workbook, new System.Func<GrapeCity.Spreadsheet.Font, GrapeCity.Spreadsheet.Workbook, float, IDisposable, int, IDisposable>(GrapeCity.Spreadsheet.Win.FontExtension.FontCreator), ZoomFactorIncludeDpi, 0);
	}
	public System.Drawing.Brush ToGdiBrush(GrapeCity.Spreadsheet.Fill fill, System.Drawing.Rectangle grid, out bool disposable)
	{
		return fill.ToGdiBrush(((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Workbook, ref grid, out disposable);
	}
	public System.Drawing.Brush ToGdiBrush(GrapeCity.Drawing.Brush brush, System.Drawing.Rectangle grid, System.Drawing.Drawing2D.GraphicsPath path)
	{
		return GraphicsDrawingContext.CreateBrush(((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Workbook, brush, grid, path, !this.IsGrayscale, default(System.Drawing.Color), null);
	}
	public System.Drawing.Pen ToGdiPen(GrapeCity.Drawing.Pen pen, System.Drawing.Rectangle grid)
	{
		return GraphicsDrawingContext.CreatePen(((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Workbook, pen, grid, null, 1.0, !this.IsGrayscale, System.Drawing.Color.Empty, null, true);
	}
	public System.Drawing.Color ToGdiColor(GrapeCity.Spreadsheet.Color sheetColor)
	{
		// In grayscale mode the workbook color is resolved first and then reduced to gray, so
		// theme and indexed colors stay correct.
		if (!this.IsGrayscale)
		{
			return sheetColor.ToGdiColor(((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Workbook);
		}
		else
		{
			return GraphicsDrawingContext.ToGrayscaleColor(sheetColor.ToGdiColor(((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Workbook));
		}
	}
	public System.Drawing.Color SelectionBackColor { get; set; }
	public System.Drawing.Color SelectionForeColor { get; set; }
	public System.Drawing.Color LockBackColor { get; set; }
	public System.Drawing.Color LockForeColor { get; set; }
	public System.Drawing.Font SelectionFont { get; set; }
	public System.Drawing.Color ToGdiColor(GrapeCity.Core.SchemeColor themeColor)
	{
		if (!this.IsGrayscale)
		{
			return themeColor.ToGdiColor(((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Workbook);
		}
		else
		{
			return GraphicsDrawingContext.ToGrayscaleColor(themeColor.ToGdiColor(((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Workbook));
		}
	}
	/// <summary>
	/// Clipping only narrows the current region by intersection; callers have to restore the
	/// previous clip themselves.
	/// </summary>
	public void ClipRegion(float x, float y, float x2, float y2)
	{
		var g4Print = PdfGraphics;
		if (g4Print != null)
		{
			g4Print.SetClip(System.Drawing.RectangleF.FromLTRB(x, y, x2, y2), CombineMode.Intersect);
		}
		else
		{
			// Without a PDF surface, WindowGraphics has to be a SpreadWindowGraphics, or the cast
			// throws.
			var graphics = ((SpreadWindowGraphics)WindowGraphics).DeviceContext as System.Drawing.Graphics;
			graphics.IntersectClip(System.Drawing.RectangleF.FromLTRB(x, y, x2, y2));
		}
	}
	public void DrawLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2)
	{
		var g4Print = PdfGraphics;
		if (g4Print != null)
		{
			// The PDF path goes through DrawStyledLine so the pen's style is reproduced on the PDF
			// surface.
			GraphicsRenderer.DrawStyledLine(g4Print, pen, x1, y1, x2, y2);
		}
		else
		{
			var graphics = ((SpreadWindowGraphics)WindowGraphics).DeviceContext as System.Drawing.Graphics;
			graphics.DrawLine(pen, new PointF((float)(x1), (float)(y1)), new PointF((float)(x2), (float)(y2)));
		}
	}
	/// <summary>
	/// Height is computed before the row index is incremented, so it always belongs to the
	/// requested row. Example for a row before the first segment: first segment Origin 10, Start
	/// 100, rows of 20: row 7 gives 100 − 40 (rows 8..9) − 20 = 40.
	/// </summary>
	private void GetTopAndHeight(FarPoint.Win.Spread.SpreadView m_sheetView, int row, out int top, out int height)
	{
		var rh = RowLayout;
		var rangeInfo = rh.GetSegment(row);
		if (rangeInfo != null)
		{
			top = (rangeInfo.Start);
			height = (rangeInfo.Count);
		}
		else
		{
			// Row heights use the plain zoom; showing formulas doubles only column widths.
			var scaleDimension = m_sheetView.ScaleDimensionX;
			var layoutManager = SourceSheetView.Worksheet.LayoutManager;
			height = ((int)layoutManager.GetDistance(row, row, scaleDimension, true));
			rangeInfo = rh.GetFirst();
			int min = (rangeInfo.Origin);
			// A row above the first segment is positioned by stepping upward from that segment's
			// top.
			if (row < min)
			{
				top = (rangeInfo.Start);
				if (++row < min)
					top -= ((int)layoutManager.GetDistance(row, min - 1, scaleDimension, true));
				top -= height;
				return;
			}
			// Rows past the last segment's origin are measured from the last segment, and any
			// other row from the first. Example: last Origin 20, StartPlusCount 300, row 23 adds
			// rows 21..22 (40) and gives top 340.
			var rowLayoutModel = rh.GetLast();
			min = (rowLayoutModel.Origin);
			if (row < min)
			{
				rowLayoutModel = rangeInfo;
				min = (rangeInfo.Origin);
			}
			top = (rowLayoutModel.StartPlusCount);
			if (++min < row)
				top += ((int)layoutManager.GetDistance(min, row - 1, scaleDimension, true));
		}
	}
	/// <summary>
	/// Column widths double when formulas are displayed. Columns outside the segment list are
	/// placed by mirrored arithmetic depending on the view direction.
	/// </summary>
	private void GetLeftAndWidthRTL(FarPoint.Win.Spread.SpreadView m_sheetView, int col, out int left, out int width)
	{
		var ch = ColumnLayout;
		var rangeInfo = ch.GetSegment(col);
		if (rangeInfo != null)
		{
			left = (rangeInfo.Start);
			width = (rangeInfo.Width);
		}
		else
		{
			var scaleDimensionX = m_sheetView.ScaleDimensionX * (Worksheet.View.DisplayFormulas ? 2 : 1);
			var layoutManager = SourceSheetView.Worksheet.LayoutManager;
			width = ((int)layoutManager.GetDistance(col, col, scaleDimensionX, false));
			// Right to left: columns before the first segment sit to its right, beginning at its
			// End. Columns after the last segment extend leftward from a segment's Start, so the
			// column's own width is subtracted at the end.
			if (!m_sheetView.IsLeftToRight())
			{
				rangeInfo = ch.GetFirst();
				int min = (rangeInfo.Index);
				if (col < min)
				{
					left = (rangeInfo.End);
					if (++col < min)
						left += ((int)layoutManager.GetDistance(col, min - 1, scaleDimensionX, false));
					return;
				}
				var columnLayoutModel = ch.GetLast();
				min = (columnLayoutModel.Index);
				if (col < min)
				{
					columnLayoutModel = rangeInfo;
					min = (rangeInfo.Index);
				}
				left = (columnLayoutModel.Start);
				if (++min < col)
					left -= ((int)layoutManager.GetDistance(min, col - 1, scaleDimensionX, false));
				left -= width;
			}
			else
			{
				// Left to right mirrors the row logic. Earlier columns step left from the first
				// segment's Start, and later columns step right from a segment's End.
				rangeInfo = ch.GetFirst();
				int min = (rangeInfo.Index);
				if (col < min)
				{
					left = (rangeInfo.Start);
					if (++col < min)
						left -= ((int)layoutManager.GetDistance(col, min - 1, scaleDimensionX, false));
					left -= width;
					return;
				}
				var columnLayoutModel = ch.GetLast();
				min = (columnLayoutModel.Index);
				if (col < min)
				{
					columnLayoutModel = rangeInfo;
					min = (rangeInfo.Index);
				}
				left = (columnLayoutModel.End);
				if (++min < col)
					left += ((int)layoutManager.GetDistance(min, col - 1, scaleDimensionX, false));
			}
		}
	}
	public System.Drawing.Rectangle GetCellBounds(FarPoint.Win.Spread.SpreadView sheetView, int row, int column)
	{
		int top, height;
		GetTopAndHeight(sheetView, row, out top, out height);
		int left, width;
		GetLeftAndWidthRTL(sheetView, column, out left, out width);
		return new System.Drawing.Rectangle(left, top, width, height);
	}
	/// <summary>
	/// A single row or single column reuses the first lookup instead of computing the same cell
	/// twice. The height runs from firstRow's top to lastRow's bottom, which assumes firstRow is
	/// not below lastRow.
	/// </summary>
	public System.Drawing.Rectangle GetRangeBounds(FarPoint.Win.Spread.SpreadView sheetView, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int topR, heightR, topL, heightL;
		GetTopAndHeight(sheetView, firstRow, out topL, out heightL);
		if (firstRow == lastRow)
		{
			topR = topL;
			heightR = heightL;
		}
		else
			GetTopAndHeight(sheetView, lastRow, out topR, out heightR);
		int leftR, widthR, leftL, widthL;
		GetLeftAndWidthRTL(sheetView, firstColumn, out leftR, out widthR);
		if (firstColumn == lastColumn)
		{
			leftL = leftR;
			widthL = widthR;
		}
		else
			GetLeftAndWidthRTL(sheetView, lastColumn, out leftL, out widthL);
		// In right to left views the first column can lie to the right of the last one, so the
		// smaller left edge is used. Example: first left 300 width 50, last left 100 width 60
		// gives left 100 and width 300 + 50 − 100 = 250.
		return leftR <= leftL ? new System.Drawing.Rectangle(leftR, topL, leftL + widthL - leftR, topR + heightR - topL) : new System.Drawing.Rectangle(leftL, topL, leftR + widthR - leftL, topR + heightR - topL);
	}
	internal List<int> PageBreakRows
	{
		get { return m_pageBreakRows; }
		set { m_pageBreakRows = value; }
	}
	internal List<int> PageBreakColumns
	{
		get { return m_pageBreakColumns; }
		set { m_pageBreakColumns = value; }
	}
	/// <summary>
	/// Real merges from the layout manager are checked first. Only when none is found is the active
	/// view asked using MergeLayout, and a hit there sets the alternate flag.
	/// </summary>
	bool IMergeCellSupport.FindMergedCell(GrapeCity.Spreadsheet.Worksheet worksheet, int rowViewIndex, int columnViewIndex, out GrapeCity.Spreadsheet.Reference mergedCell, out bool altrenateCellOfMerged)
	{
		var mcm = worksheet.LayoutManager;
		altrenateCellOfMerged = false;
		if (mcm.FindMergedCell(rowViewIndex, columnViewIndex, out mergedCell))
		{
			return true;
		}
		var spreadView = ActiveView;
		if (spreadView != null && spreadView.TryGetCellReference(rowViewIndex, columnViewIndex, MergeLayout, out mergedCell))
		{
			altrenateCellOfMerged = true;
			return true;
		}
		return false;
	}
	/// <summary>
	/// The navigator methods ignore the worksheet argument and ask ActiveView for the next or
	/// previous visible index, so ActiveView must be set before printing navigates.
	/// </summary>
	int IWorksheetNavigator.NextRow(GrapeCity.Spreadsheet.IWorksheet worksheet, int row)
	{
		return ActiveView.GetNextVisibleRow2(row);
	}
	int IWorksheetNavigator.NextColumn(GrapeCity.Spreadsheet.IWorksheet worksheet, int column)
	{
		return ActiveView.GetNextVisibleColumn(column);
	}
	int IWorksheetNavigator.PreviousRow(GrapeCity.Spreadsheet.IWorksheet worksheet, int row)
	{
		return ActiveView.GetPreviousVisibleRow2(row);
	}
	int IWorksheetNavigator.PreviousColumn(GrapeCity.Spreadsheet.IWorksheet worksheet, int column)
	{
		return ActiveView.GetPreviousVisibleColumn2(column);
	}
}
