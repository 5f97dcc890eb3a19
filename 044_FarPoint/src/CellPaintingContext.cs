/*
 * Carries the per-cell painting state for a spreadsheet view and turns workbook fonts, fills, pens
 * and colors into GDI objects, with a grayscale conversion applied when IsGrayscale is set.
 * Clipping and line drawing go to PdfTarget when one was supplied, and otherwise to the device
 * context of the native window graphics. Cell and range rectangles come from the cached row
 * segments and column bands, and positions outside the caches are extrapolated with the layout
 * manager's distances. Merged-cell lookup and row and column stepping first use the layout manager
 * or the SpreadViewHost, which callers must assign before those members run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.PDF;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Core;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;

internal sealed class CellPaintingContext : IPaintingContext, IMergeCellSupport, IWorksheetNavigator
{
	#region Field Declarations

	/// <summary>
	/// Native target; IntersectClip and DrawSegment cast it to SpreadWindowGraphics whenever
	/// PdfTarget is null.
	/// </summary>
	internal WindowsGraphics nativeGraphics;

	internal int firstRowOffset;

	internal int firstColumnOffset;

	internal SheetView sheetView;

	private bool isPrintMode;

	internal GridLayout rowLayout;

	/// <summary>
	/// Cached row positions and sizes that GetRowInfo searches first and then uses as the anchor
	/// for rows that fall outside it.
	/// </summary>
	internal SegmentList rowCache;

	/// <summary>
	/// Cached column bands that GetColumnInfo uses in the same way for columns.
	/// </summary>
	internal AxisBandList columnCache;

	/// <summary>
	/// Passed to SpreadViewHost.TryGetCellReference when the layout manager reports no merge for a
	/// cell.
	/// </summary>
	internal SpanList2 mergeState;

	internal ExtraRendererSettings extraRenderer;

	internal Appearance appearance;

	/// <summary>
	/// Selects which grid the Worksheet property returns: the main sheet, a column header, a column
	/// footer or the row header.
	/// </summary>
	internal WorksheetSubType subType;

	internal bool isWindowMode;

	internal bool isCalcMode;

	private bool isPainting;

	private System.Drawing.Graphics graphics;

	private System.Drawing.Graphics bufferGraphics;

	private PdfGraphics pdfTarget;

	private bool displayZeros;

	/// <summary>
	/// Starts at the sheet view's ZoomFactor and is the scale that ToGdiFont passes when it creates
	/// fonts.
	/// </summary>
	private float zoomFactorIncludeDpi;

	private SpreadView spreadViewHost;

	private PaintingLocation location;

	private int row;

	private int column;

	/// <summary>
	/// Overflow span bounds are filled only by ApplyOverflow.
	/// </summary>
	private int overflowRowStart;

	private int overflowColumnStart;

	private int overflowRowEnd;

	private int overflowColumnEnd;

	private bool rightToLeft;

	private bool enableDiagonalLine;

	private bool isSelected;

	private bool isLocked;

	private bool isGrayscale;

	private BorderLayoutEngine borderLayout;

	private System.Drawing.Color selectionBackColor;

	private System.Drawing.Color selectionForeColor;

	private System.Drawing.Color lockBackColor;

	private System.Drawing.Color lockForeColor;

	private System.Drawing.Font selectionFont;

	private List<int> rowBreaks;

	private List<int> columnBreaks;

	#endregion

	#region IsPrintMode Properties

	internal bool IsPrintMode
	{
		get
		{
			return this.isPrintMode;
		}
		set
		{
			this.isPrintMode = value;
		}
	}

	#endregion

	#region Constructors

	/// <summary>
	/// A null g makes the context take the device context of wg, but only when wg is a
	/// SpreadWindowGraphics. Otherwise Graphics stays null. A non-null pdfGraphics sends later
	/// clipping and line drawing to the PDF.
	/// </summary>
	public CellPaintingContext(WindowsGraphics wg, System.Drawing.Graphics g, SheetView sheetView, bool isWindowMode, PdfGraphics pdfGraphics = null, bool isSelectionModePrint = false)
	{
		this.nativeGraphics = wg;
		if (g == null)
		{
			SpreadWindowGraphics wg2 = wg as SpreadWindowGraphics;
			if (wg2 != null)
			{
				this.Graphics = wg2.DeviceContext as System.Drawing.Graphics;
			}
		}
		else
		{
			this.Graphics = g;
		}
		this.sheetView = sheetView;
		this.ZoomFactorIncludeDpi = sheetView.ZoomFactor;
		this.DisplayZeros = sheetView.DisplayZero;
		// The print flag comes from the selection-print argument, not from isWindowMode.
		this.IsPrintMode = isSelectionModePrint;
		this.PdfTarget = pdfGraphics;
		this.isWindowMode = isWindowMode;
	}

	#endregion

	#region IsPainting Properties

	internal bool IsPainting
	{
		get
		{
			return this.isPainting;
		}
		set
		{
			this.isPainting = value;
		}
	}

	#endregion

	#region Graphics Properties

	public System.Drawing.Graphics Graphics
	{
		get
		{
			return this.graphics;
		}
		private set
		{
			this.graphics = value;
		}
	}

	#endregion

	#region BufferGraphics Properties

	public System.Drawing.Graphics BufferGraphics
	{
		get
		{
			return this.bufferGraphics;
		}
		set
		{
			this.bufferGraphics = value;
		}
	}

	#endregion

	#region PdfTarget Properties

	public PdfGraphics PdfTarget
	{
		get
		{
			return this.pdfTarget;
		}
		private set
		{
			this.pdfTarget = value;
		}
	}

	#endregion

	#region Worksheet Properties

	public IWorksheet Worksheet
	{
		get
		{
			// Any subtype other than None, ColumnFooter or ColumnHeader falls through to the row
			// header.
			Worksheet worksheet = this.sheetView.Worksheet;
			WorksheetSubType worksheetSubType = this.subType;
			if (worksheetSubType == WorksheetSubType.None)
			{
				return worksheet;
			}
			if (worksheetSubType != WorksheetSubType.ColumnFooter)
			{
				if (worksheetSubType == WorksheetSubType.ColumnHeader)
				{
					return worksheet.ColumnHeader;
				}
				return worksheet.RowHeader;
			}
			else
			{
				return worksheet.ColumnFooter;
			}
		}
	}

	#endregion

	#region DisplayZeros Properties

	public bool DisplayZeros
	{
		get
		{
			return this.displayZeros;
		}
		private set
		{
			this.displayZeros = value;
		}
	}

	#endregion

	#region ZoomFactorIncludeDpi Properties

	public float ZoomFactorIncludeDpi
	{
		get
		{
			return this.zoomFactorIncludeDpi;
		}
		internal set
		{
			this.zoomFactorIncludeDpi = value;
		}
	}

	#endregion

	#region SpreadView Properties

	public SpreadView SpreadViewHost
	{
		get
		{
			return this.spreadViewHost;
		}
		internal set
		{
			this.spreadViewHost = value;
		}
	}

	#endregion

	#region Location Properties

	public PaintingLocation Location
	{
		get
		{
			return this.location;
		}
		internal set
		{
			this.location = value;
		}
	}

	#endregion

	#region Row Properties

	public int Row
	{
		get
		{
			return this.row;
		}
		internal set
		{
			this.row = value;
		}
	}

	#endregion

	#region Column Properties

	public int Column
	{
		get
		{
			return this.column;
		}
		internal set
		{
			this.column = value;
		}
	}

	#endregion

	#region OverflowRowStart Properties

	internal int OverflowRowStart
	{
		get
		{
			return this.overflowRowStart;
		}
		private set
		{
			this.overflowRowStart = value;
		}
	}

	#endregion

	#region OverflowColumnStart Properties

	internal int OverflowColumnStart
	{
		get
		{
			return this.overflowColumnStart;
		}
		private set
		{
			this.overflowColumnStart = value;
		}
	}

	#endregion

	#region OverflowRowEnd Properties

	internal int OverflowRowEnd
	{
		get
		{
			return this.overflowRowEnd;
		}
		private set
		{
			this.overflowRowEnd = value;
		}
	}

	#endregion

	#region OverflowColumnEnd Properties

	internal int OverflowColumnEnd
	{
		get
		{
			return this.overflowColumnEnd;
		}
		private set
		{
			this.overflowColumnEnd = value;
		}
	}

	#endregion

	/// <summary>
	/// Stores the span bounds: p_c and p_d become the row and column start, and p_a and p_b become
	/// the row and column end. The style, passed by ref, is then flagged as an overflow cell so the
	/// caller's copy carries the mark.
	/// </summary>
	internal void ApplyOverflow(CellSpan info, ref StyleFormat styleFormat)
	{
		this.OverflowRowStart = info.p_c;
		this.OverflowColumnStart = info.p_d;
		this.OverflowRowEnd = info.p_a;
		this.OverflowColumnEnd = info.p_b;
		styleFormat.MarkAsOverflowCell();
	}

	#region RightToLeft Properties

	public bool RightToLeft
	{
		get
		{
			return this.rightToLeft;
		}
		internal set
		{
			this.rightToLeft = value;
		}
	}

	#endregion

	#region EnableDiagonalLine Properties

	public bool EnableDiagonalLine
	{
		get
		{
			return this.enableDiagonalLine;
		}
		internal set
		{
			this.enableDiagonalLine = value;
		}
	}

	#endregion

	#region IsSelected Properties

	public bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		internal set
		{
			this.isSelected = value;
		}
	}

	#endregion

	#region IsLocked Properties

	public bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		internal set
		{
			this.isLocked = value;
		}
	}

	#endregion

	#region IsGrayscale Properties

	public bool IsGrayscale
	{
		get
		{
			return this.isGrayscale;
		}
		internal set
		{
			this.isGrayscale = value;
		}
	}

	#endregion

	#region BorderLayout Properties

	public BorderLayoutEngine BorderLayout
	{
		get
		{
			return this.borderLayout;
		}
		set
		{
			this.borderLayout = value;
		}
	}

	#endregion

	#region Function which returns a System.Drawing.Font

	/// <summary>
	/// With applyDefaultReset set, the color attribute is cleared before the emptiness check, so a
	/// font that set only a color counts as empty and is replaced by the workbook's Normal style
	/// font. The result is scaled by ZoomFactorIncludeDpi.
	/// </summary>
	public System.Drawing.Font ToGdiFont(GrapeCity.Spreadsheet.Font font, bool applyDefaultReset)
	{
		Workbook workbook = ((Worksheet)this.Worksheet).Workbook;
		if (applyDefaultReset)
		{
			font.Reset(FontAttributes.Color);
			if (font.IsEmpty())
			{
				font = workbook.Styles.NormalStyle.Font;
			}
		}
		return (System.Drawing.Font)font.ToGdiFont(workbook, new Func<GrapeCity.Spreadsheet.Font, Workbook, float, IDisposable, IDisposable>(FontExtension.FontCreator), this.ZoomFactorIncludeDpi);
	}

	#endregion

	#region Function which returns a System.Drawing.Brush

	/// <summary>
	/// The release flag comes from the fill conversion and is handed back to the caller unchanged.
	/// </summary>
	public System.Drawing.Brush ToGdiBrush(GrapeCity.Spreadsheet.Fill fill, System.Drawing.Rectangle rect, out bool release)
	{
		return fill.ToGdiBrush(this.Worksheet.Workbook, ref rect, out release);
	}

	/// <summary>
	/// The drawing-context helper receives the inverse of IsGrayscale, so brushes follow the same
	/// grayscale setting as the colors.
	/// </summary>
	public System.Drawing.Brush ToGdiBrush(GrapeCity.Drawing.Brush brush, System.Drawing.Rectangle rect, GraphicsPath path)
	{
		return SpreadDrawingContext.CreateDrawingBrush(this.Worksheet.Workbook, brush, rect, path, !this.IsGrayscale, default(System.Drawing.Color), null);
	}
	#endregion

	#region Function which returns a System.Drawing.Pen

	public System.Drawing.Pen ToGdiPen(GrapeCity.Drawing.Pen pen, System.Drawing.Rectangle rect)
	{
		return SpreadDrawingContext.CreateStrokePen(this.Worksheet.Workbook, pen, rect, null, 1.0, !this.IsGrayscale, System.Drawing.Color.Empty, null, true);
	}

	#endregion

	#region Function which converts Color to System.Drawing.Color

	/// <summary>
	/// In grayscale mode the color is first resolved against the workbook and then reduced to gray,
	/// so theme colors are resolved before the conversion.
	/// </summary>
	public System.Drawing.Color ToGdiColor(GrapeCity.Spreadsheet.Color color)
	{
		if (!this.IsGrayscale)
		{
			return color.ToGdiColor(this.Worksheet.Workbook);
		}
		return SpreadDrawingContext.ToGrayscaleColor(color.ToGdiColor(this.Worksheet.Workbook));
	}

	#endregion
	#region Property
	public System.Drawing.Color SelectionBackColor
	{
		get { return selectionBackColor; }
		set { selectionBackColor = value; }
	}
	public System.Drawing.Color SelectionForeColor
	{
		get { return selectionForeColor; }
		set { selectionForeColor = value; }
	}
	public System.Drawing.Color LockBackColor
	{
		get { return lockBackColor; }
		set { lockBackColor = value; }
	}
	public System.Drawing.Color LockForeColor
	{
		get { return lockForeColor; }
		set { lockForeColor = value; }
	}
	public System.Drawing.Font SelectionFont
	{
		get { return selectionFont; }
		set { selectionFont = value; }
	}
	#endregion

	#region Function which converts SchemeColor to System.Drawing.Color

	public System.Drawing.Color ToGdiColor(SchemeColor schemeColor)
	{
		if (!this.IsGrayscale)
		{
			return schemeColor.ToGdiColor(this.Worksheet.Workbook);
		}
		return SpreadDrawingContext.ToGrayscaleColor(schemeColor.ToGdiColor(this.Worksheet.Workbook));
	}

	#endregion

	#region IntersectClip

	/// <summary>
	/// The edges are given as left, top, right and bottom. FromLTRB turns them into a width of
	/// right minus left, which must not be negative for a meaningful clip. On the GDI path the clip
	/// narrows the existing region rather than replacing it.
	/// </summary>
	public void IntersectClip(float left, float top, float right, float bottom)
	{
		PdfGraphics pdfGraphics = this.PdfTarget;
		if (pdfGraphics != null)
		{
			pdfGraphics.SetClip(RectangleF.FromLTRB(left, top, right, bottom), CombineMode.Intersect);
			return;
		}
		System.Drawing.Graphics graphics = ((SpreadWindowGraphics)this.nativeGraphics).DeviceContext as System.Drawing.Graphics;
		graphics.IntersectClip(RectangleF.FromLTRB(left, top, right, bottom));
	}

	#endregion

	#region DrawSegment
	/// <summary>
	/// PDF output goes through the styled-line helper so the pen's dash style is drawn there too.
	/// GDI uses a plain DrawLine with the same pen.
	/// </summary>
	public void DrawSegment(System.Drawing.Pen pen, float x1, float y1, float x2, float y2)
	{
		PdfGraphics pdfGraphics = this.PdfTarget;
		if (pdfGraphics != null)
		{
			DrawingHelper.DrawStyledLine(pdfGraphics, pen, x1, y1, x2, y2);
			return;
		}
		System.Drawing.Graphics graphics = ((SpreadWindowGraphics)this.nativeGraphics).DeviceContext as System.Drawing.Graphics;
		graphics.DrawLine(pen, new PointF(x1, y1), new PointF(x2, y2));
	}

	#endregion

	/// <summary>
	/// A cached row returns its origin and size directly. Otherwise the height is measured with the
	/// scale doubled when formulas are shown, and y is extrapolated from a cached anchor.
	/// </summary>
	private void GetRowInfo(SpreadView spreadView, int row, out int y, out int height)
	{
		SegmentList cellPositionAndSizeCache = this.rowCache;
		SheetSegment rowSegment = cellPositionAndSizeCache.FindSegment(row);
		if (rowSegment != null)
		{
			y = rowSegment.Origin;
			height = rowSegment.Size;
			return;
		}
		float num = spreadView.ScaleDimensionX * (float)((this.Worksheet.View.DisplayFormulas ? 2 : 1));
		LayoutManager layoutManager = this.sheetView.Worksheet.p_i;
		height = (int)layoutManager.GetDistance(row, row, (double)num, true);
		rowSegment = cellPositionAndSizeCache.GetFirst();
		int informasiki = rowSegment.Index;
		// A row above the first cached row is placed by subtracting the rows in between and then
		// its own height. For example, with the first cached row at index 10 and origin 0, and
		// rows of 20 each, row 7 gets y = 0 - 40 - 20 = -60.
		if (row < informasiki)
		{
			y = rowSegment.Origin;
			row++;
			if (row < informasiki)
			{
				y -= (int)layoutManager.GetDistance(row, informasiki - 1, (double)num, true);
			}
			y -= height;
			return;
		}
		SheetSegment informasikiBottom = cellPositionAndSizeCache.GetLast();
		informasiki = informasikiBottom.Index;
		// An uncached row that lies before the last cached index is anchored on the first cached
		// segment instead of the last.
		if (row < informasiki)
		{
			informasikiBottom = rowSegment;
			informasiki = rowSegment.Index;
		}
		// Rows below the anchor start at its body end and add the rows in between. With last index
		// 20, BodyEnd 400 and rows of 20, row 23 gives 400 + 40 = 440, and row 21 gives 400.
		y = informasikiBottom.BodyEnd;
		informasiki++;
		if (informasiki < row)
		{
			y += (int)layoutManager.GetDistance(informasiki, row - 1, (double)num, true);
			return;
		}
	}

	/// <summary>
	/// Works like GetRowInfo, but in right-to-left views the columns run leftward, so the start and
	/// end edges of the anchor swap roles.
	/// </summary>
	private void GetColumnInfo(SpreadView spreadView, int column, out int x, out int width)
	{
		AxisBandList cellPositionAndSizeCache = this.columnCache;
		AxisBand columnBand = cellPositionAndSizeCache.FindByIndex(column);
		if (columnBand != null)
		{
			x = columnBand.Start;
			width = columnBand.Size;
			return;
		}
		float num = spreadView.ScaleDimensionX * (float)((this.Worksheet.View.DisplayFormulas ? 2 : 1));
		LayoutManager layoutManager = this.sheetView.Worksheet.p_i;
		width = (int)layoutManager.GetDistance(column, column, (double)num, false);
		columnBand = cellPositionAndSizeCache.GetFirstBand();
		int informasiki = columnBand.Index;
		if (spreadView.IsLeftToRight())
		{
			if (column < informasiki)
			{
				x = columnBand.Start;
				column++;
				if (column < informasiki)
				{
					x -= (int)layoutManager.GetDistance(column, informasiki - 1, (double)num, false);
				}
				x -= width;
				return;
			}
			AxisBand informasikiRight = cellPositionAndSizeCache.GetLastBand();
			informasiki = informasikiRight.Index;
			if (column < informasiki)
			{
				informasikiRight = columnBand;
				informasiki = columnBand.Index;
			}
			x = informasikiRight.End;
			informasiki++;
			if (informasiki < column)
			{
				x += (int)layoutManager.GetDistance(informasiki, column - 1, (double)num, false);
				return;
			}
			return;
		}
		else
		{
			// In right-to-left views, columns before the first band lie to its right. Their left
			// edge is the band's End plus the columns in between, so no width is subtracted.
			if (column < informasiki)
			{
				x = columnBand.End;
				column++;
				if (column < informasiki)
				{
					x += (int)layoutManager.GetDistance(column, informasiki - 1, (double)num, false);
					return;
				}
				return;
			}
			else
			{
				AxisBand informasikiRight2 = cellPositionAndSizeCache.GetLastBand();
				informasiki = informasikiRight2.Index;
				if (column < informasiki)
				{
					informasikiRight2 = columnBand;
					informasiki = columnBand.Index;
				}
				// Columns after the anchor lie to its left. With anchor index 5 at Start 100 and
				// columns of 30, column 8 gets x = 100 - 60 - 30 = 10.
				x = informasikiRight2.Start;
				informasiki++;
				if (informasiki < column)
				{
					x -= (int)layoutManager.GetDistance(informasiki, column - 1, (double)num, false);
				}
				x -= width;
				return;
			}
		}
	}

	public System.Drawing.Rectangle GetCellBounds(SpreadView spreadView, int row, int column)
	{
		int y2;
		int height2;
		this.GetRowInfo(spreadView, row, out y2, out height2);
		int x2;
		int width2;
		this.GetColumnInfo(spreadView, column, out x2, out width2);
		return new System.Drawing.Rectangle(x2, y2, width2, height2);
	}

	/// <summary>
	/// The rows are assumed to run downward from row1 to row2. When a row or column index repeats,
	/// the first lookup is reused instead of computed a second time.
	/// </summary>
	public System.Drawing.Rectangle GetRangeBounds(SpreadView spreadView, int row1, int column1, int row2, int column2)
	{
		int height1, height2;
		int y1, y3;
		this.GetRowInfo(spreadView, row1, out y3, out height1);
		if (row1 == row2)
		{
			height2 = height1;
			y1 = y3;
		}
		else
		{
			this.GetRowInfo(spreadView, row2, out y1, out height2);
		}
		int width1, width2;
		int x1, x3;
		this.GetColumnInfo(spreadView, column1, out x3, out width1);
		if (column1 == column2)
		{
			width2 = width1;
			x1 = x3;
		}
		else
		{
			this.GetColumnInfo(spreadView, column2, out x1, out width2);
		}
		// In right-to-left layouts column2 can lie left of column1, so the rectangle starts at the
		// smaller x. For example, column1 at 200 with width 50 and column2 at 100 with width 40
		// give x = 100 and width 150.
		if (x3 <= x1)
		{
			return new System.Drawing.Rectangle(x3, y3, x1 + width2 - x3, y1 + height2 - y3);
		}
		return new System.Drawing.Rectangle(x1, y3, x3 + width1 - x1, y1 + height2 - y3);
	}

	internal List<int> RowBreaks
	{
		get
		{
			return this.rowBreaks;
		}
		set
		{
			this.rowBreaks = value;
		}
	}

	internal List<int> ColumnBreaks
	{
		get
		{
			return this.columnBreaks;
		}
		set
		{
			this.columnBreaks = value;
		}
	}

	/// <summary>
	/// Merges known to the sheet's layout manager take precedence and leave fromSpreadSheet false.
	/// The view's spans are checked only when SpreadViewHost is set.
	/// </summary>
	bool IMergeCellSupport.FindMergedCell(Worksheet sheet, int row, int column, out Reference range, out bool fromSpreadSheet)
	{
		LayoutManager layoutManager = sheet.LayoutManager;
		fromSpreadSheet = false;
		if (layoutManager.FindMergedCell(row, column, out range))
		{
			return true;
		}
		SpreadView spreadView = this.SpreadViewHost;
		if (spreadView != null && spreadView.TryGetCellReference(row, column, this.mergeState, out range))
		{
			fromSpreadSheet = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The navigator members ignore the worksheet argument and read SpreadViewHost without a null
	/// check. Forward steps use the unpinned row and column variants, while backward steps use the
	/// plain ones.
	/// </summary>
	int IWorksheetNavigator.NextRow(IWorksheet worksheet, int row)
	{
		SpreadView spreadView = this.SpreadViewHost;
		return spreadView.GetNextUnpinnedRow(row);
	}

	int IWorksheetNavigator.NextColumn(IWorksheet worksheet, int column)
	{
		SpreadView spreadView = this.SpreadViewHost;
		return spreadView.GetNextUnpinnedColumn(column);
	}

	int IWorksheetNavigator.PreviousRow(IWorksheet worksheet, int row)
	{
		SpreadView spreadView = this.SpreadViewHost;
		return spreadView.GetPreviousRow(row);
	}

	int IWorksheetNavigator.PreviousColumn(IWorksheet worksheet, int column)
	{
		SpreadView spreadView = this.SpreadViewHost;
		return spreadView.GetPreviousColumn(column);
	}
}
