/*
 * Bridges the sheets of a spreadsheet control and a family of Excel read/write interfaces. XML
 * style records become StyleInfo objects, and row heights and column widths are converted between
 * points and pixels. Row and column records apply named styles, visibility and outline groups, and
 * cells are merged into sorted lists and formulas turned into token lists. Most setters resolve
 * their target through GetSheetView, which uses spreadControl when present and activeSheet
 * otherwise. The formula path relies on per-sheet lists that are built lazily and kept in fields,
 * where index i in each list belongs to sheet i.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using FarPoint.Win;
using FarPoint.Win.Spread;

using System.Globalization;
using FarPoint.Win.Spread.CellType;

internal partial class SpreadExcelExporter : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormatApplier, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, 
    FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized, FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenBiffRead4, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3, FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport
    , FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{
	/// <summary>
	/// Builds a StyleInfo from an XML style in a fixed order: number format, then colors and font,
	/// indent, alignment, then text options, borders and lock state. Rotation, wrap and
	/// shrink-to-fit all cast si.CellType to EditBaseCellType, so whatever cell type the format
	/// step leaves must be of that kind.
	/// </summary>
	private StyleInfo CreateStyleInfo(FarPoint.Excel.ExcelXMLStyle objXMLStyle)
	{
		StyleInfo si = new StyleInfo();
		FarPoint.Excel.ExcelXFormat xf = new FarPoint.Excel.ExcelXFormat();
		xf.FormatID = objXMLStyle.NumFormatId;
		xf.Format = objXMLStyle.FormatCode;
		
		// The format runs first because it may assign si.CellType, and the later rotation, wrap
		// and shrink steps reuse that cell type instead of creating a new one.
		FormatConverter formatConverter = new FormatConverter(this, warnings);
		formatConverter.ApplyFormatToTarget(xf, si);

		si.BackColor = objXMLStyle.BackColor;
		si.ForeColor = objXMLStyle.ForeColor;
		si.Font = objXMLStyle.Font;

		if (objXMLStyle.Indent != 0)
		{
			// Each indent level counts as 9 pixels, so an indent of 2 gives a TextIndent of 18.
			float px = 9F;
			si.TextIndent = (int)(objXMLStyle.Indent * px);            
		}

		// A null value and "general" both map to General, and "centerContinuous" is treated as
		// plain Center; any other unlisted string leaves the alignment unchanged.
		switch (objXMLStyle.HorizontalAlignment)
		{
			case "left":
				si.HorizontalAlignment = CellHorizontalAlignment.Left;
				break;
			case "center":
				si.HorizontalAlignment = CellHorizontalAlignment.Center;
				break;
			case "centerContinuous":
				si.HorizontalAlignment = CellHorizontalAlignment.Center;
				break;
			case "right":
				si.HorizontalAlignment = CellHorizontalAlignment.Right;
				break;
			case "justify":
				si.HorizontalAlignment = CellHorizontalAlignment.Justify;
				break;
			case "distributed":
				si.HorizontalAlignment = CellHorizontalAlignment.Distributed;
				break;
			case "general":
			case null:
                si.HorizontalAlignment = CellHorizontalAlignment.General;
				break;
		}

		// A null value is treated as bottom; any unlisted string leaves the vertical alignment
		// unchanged.
		switch (objXMLStyle.VerticalAlignment)
		{
			case "top":
				si.VerticalAlignment = CellVerticalAlignment.Top;
				break;
			case "center":
				si.VerticalAlignment = CellVerticalAlignment.Center;
				break;
			case "bottom":
			case null:
				si.VerticalAlignment = CellVerticalAlignment.Bottom;
				break;
			case "justify":
				si.VerticalAlignment = CellVerticalAlignment.Justify;
				break;
			case "distributed":
				si.VerticalAlignment = CellVerticalAlignment.Distributed;
				break;
		}

		if (objXMLStyle.Rotation != null)
		{
			if (si.CellType == null)
				si.CellType = new GeneralCellType();

			EditBaseCellType ct = (EditBaseCellType)si.CellType;

			// The values "90", "180" and "255" map to fixed orientations; every other string is
			// parsed as a custom angle.
			switch (objXMLStyle.Rotation)
			{
				case "90":
                    ct.TextOrientation = TextOrientation.TextVerticalFlipped;
					break;
				case "180":
					ct.TextOrientation = TextOrientation.TextVertical;
					break;
				case "255":
					ct.TextOrientation = TextOrientation.TextTopDown;
					break;
				default:
					ct.TextOrientation = TextOrientation.TextRotateCustom;
					ct.TextRotationAngle = ParseRotationAngle(objXMLStyle.Rotation);
					break; 
			}
		}
		// Like rotation and shrink, wrap creates a GeneralCellType only when no cell type exists
		// yet, so all three settings land on the same instance.
		if (objXMLStyle.Wrap)
		{
			if (si.CellType == null)
				si.CellType = new GeneralCellType();

			EditBaseCellType ct = (EditBaseCellType)si.CellType;
			ct.WordWrap = true;

			// Multiline is set only for cell types that implement IMultilineSupport; other cell
			// types get word wrap alone.
			if (si.CellType is IMultilineSupport)
				((IMultilineSupport)(si.CellType)).Multiline = true;
		}
		if (objXMLStyle.ShrinkToFit)
		{
			if (si.CellType == null)
				si.CellType = new GeneralCellType();

			EditBaseCellType ct = (EditBaseCellType)si.CellType;

			ct.ShrinkToFit = true;
		}

		// A side is built only when IsSet is true. The ComplexBorder is assigned only when at
		// least one side exists, so a border with no set sides leaves si.Border untouched.
		if (objXMLStyle.Border != null)
		{
			ComplexBorderSide leftSide = null, topSide = null, rightSide = null, bottomSide = null, diagonalSide = null;

			FarPoint.Excel.Border.BorderSide side = objXMLStyle.Border.Left;
			if (side.IsSet)
				leftSide = CreateBorderSide(side.Color, side.Width, side.Style);
			side = objXMLStyle.Border.Top;
			if (side.IsSet)
				topSide = CreateBorderSide(side.Color, side.Width, side.Style);
			side = objXMLStyle.Border.Right;
			if (side.IsSet)
				rightSide = CreateBorderSide(side.Color, side.Width, side.Style);
			side = objXMLStyle.Border.Bottom;
			if (side.IsSet)
				bottomSide = CreateBorderSide(side.Color, side.Width, side.Style);
			side = objXMLStyle.Border.Diagonal;
			if (side.IsSet)
				diagonalSide = CreateBorderSide(side.Color, side.Width, side.Style);
			
			if (leftSide != null || topSide != null || rightSide != null || bottomSide != null || diagonalSide != null)
				si.Border = new ComplexBorder(leftSide, topSide, rightSide, bottomSide, diagonalSide, objXMLStyle.Border.diagonalUp, objXMLStyle.Border.diagonalDown);

		}

		si.Locked = objXMLStyle.Protect;
		return si;
	}

	/// <summary>
	/// Maps the numeric border style codes 0 to 13 to ComplexBorderSideStyle values with the given
	/// color. Any other code returns null, which the caller then passes as that side.
	/// </summary>
	private ComplexBorderSide CreateBorderSide(System.Drawing.Color c, int width, int style)
	{
		ComplexBorderSide side = null;
		switch (style)
		{
			case 0:
				side = new ComplexBorderSide(ComplexBorderSideStyle.None, c);
				break;
			case 1:
				side = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, c);
				break;
			case 2:
				side = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, c);
				break;
			case 5:
				side = new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, c);
				break;
			case 7:
				side = new ComplexBorderSide(ComplexBorderSideStyle.HairLine, c);
				break;
			case 3:
				side = new ComplexBorderSide(ComplexBorderSideStyle.Dashed, c);
				break;
			case 8:
				side = new ComplexBorderSide(ComplexBorderSideStyle.MediumDashed, c);
				break;
			case 9:
				side = new ComplexBorderSide(ComplexBorderSideStyle.DashDot, c);
				break;
			case 10:
				side = new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDot, c);
				break;
			case 13:
				side = new ComplexBorderSide(ComplexBorderSideStyle.SlantedDashDot, c);
				break;
			case 4:
				side = new ComplexBorderSide(ComplexBorderSideStyle.Dotted, c);
				break;
			case 11:
				side = new ComplexBorderSide(ComplexBorderSideStyle.DashDotDot, c);
				break;
			case 12:
				side = new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDotDot, c);
				break;
			case 6:
				side = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, c);
				break;
		}
		return side;
	}
	#region JalneFenRead Members
	/// <summary>
	/// GetSize(-1) reads the axis default size in pixels, which is converted to points; at 96
	/// PixelsPerInch a 20-pixel row gives 15 points.
	/// </summary>
	public bool ExcelGetDefaultRowHeight(short sheetIdx, ref double defaultRowHeight)
	{
		int defaultRowSize= (short)spreadControl.Sheets[sheetIdx].RowAxisModel.GetSize(-1);
		defaultRowHeight = System.Convert.ToDouble(defaultRowSize , CultureInfo.InvariantCulture) * 72 / PixelsPerInch;

		return true;
	}

	public bool ExcelSetDefaultRowHeight(short sheetIdx, double defaultRowHeight)
	{
        SheetView objSheet = GetSheetView(sheetIdx);
		// This is the inverse of the getter: 15 points at 96 PixelsPerInch gives 20 pixels.
		// Convert.ToInt32 rounds to the nearest integer.
		double h = System.Convert.ToDouble(defaultRowHeight , CultureInfo.InvariantCulture) * PixelsPerInch / 72;
		int defaultRowSize = System.Convert.ToInt32(h , CultureInfo.InvariantCulture);
        objSheet.RowAxisModel.SetSize(-1, defaultRowSize);
		return true;
	}


	public bool ExcelGetDefColWidth(short sheetIdx, ref double defaultColWidth)
	{
		short defaultColSize = (short)spreadControl.Sheets[sheetIdx].ColumnAxisModel.GetSize(-1);
        // Column widths use ColumnWidthScale as their scale, while row heights use PixelsPerInch.
        defaultColWidth = defaultColSize * 72 / ColumnWidthScale;
		return true;
	}
	public bool ExcelSetDefColWidth(short sheetIdx, double defaultColWidth)
	{
		// When a control is present, the sheet index is passed through MapSheetIndex; without a
		// control, the width goes to activeSheet.
		defaultColWidth = defaultColWidth * ColumnWidthScale / 72;
        if (spreadControl != null)
        {
            spreadControl.Sheets[MapSheetIndex(sheetIdx)].ColumnAxisModel.SetSize(-1, System.Convert.ToInt32(defaultColWidth));
        }
        else
        {
            activeSheet.ColumnAxisModel.SetSize(-1, System.Convert.ToInt32(defaultColWidth));
        }
		return true;
	}

	public bool GetScaledAxisInfo(short sheetIdx, ArrayList styles, ArrayList sizes, ArrayList options, ArrayList levels, ArrayList spans, ArrayList flags, ArrayList extra, bool rowAxis)
	{
		int rowCount = 0;
		ArrayList axisList = new ArrayList();
		// Delegates to the axis-info overload with a throwaway axis list and row counter, then
		// rewrites the sizes it filled.
		bool result = ExcelGetAxisInfo(sheetIdx, styles, sizes, options, levels, flags, spans, axisList, extra, rowAxis, ref rowCount);

		// Sizes are replaced in place by doubles (points). Row sizes come in twips and column sizes
		// in pixels, so rows and columns use different scales.
		for (int i = 0; i < sizes.Count; i++)
		{
			// Each entry must be a boxed int, or the cast throws. For rows, 300 twips become 72 *
			// 300 / 1440 = 15 points.
			int size = (int)sizes[i];
			double points = System.Convert.ToDouble(size, CultureInfo.InvariantCulture);
			if (rowAxis)
				points = 72 * points / 1440;
			else
				points = points * 72 / ColumnWidthScale;
			sizes[i] = points;
		}
		return result;
	}

	/// <summary>
	/// Applies a column record to the columns from firstCol to lastCol: named style, hiding, width
	/// and outline level.
	/// </summary>
	public bool ExcelSetColInfo(short sheetIdx, int firstCol, int lastCol, int styleIndex, double width, bool hide, byte levelOutline, bool collapsed, bool defaultFormat)
	{
		NamedStyle namedStyle = null;
		int k = 0;

		SheetView objSheet = GetSheetView(sheetIdx);

		// Without defaultFormat, a range past the sheet end is clipped. With it, the sheet grows
		// to lastCol + 1 columns, and the deserializing flag is switched off only for that resize
		// and then restored.
		if (lastCol >= objSheet.ColumnCount)
		{
			if (!defaultFormat)
				lastCol = objSheet.ColumnCount - 1;
			else
			{
				objSheet.deserializing = false;
				objSheet.ColumnCount = lastCol + 1;
				objSheet.deserializing = true;
			}
		}

		// The upper bound is also capped by the data model's column count. For example, lastCol 20
		// with a data model of 10 columns stops the loop at column 9.
		k = Math.Min(objSheet.DataModel.ColumnCount - 1, lastCol);

		// A styleIndex of -1, or an empty name, leaves namedStyle null, and SetDirectInfo then
		// receives null for every column in the range.
		if (styleIndex != -1)
		{
			string namedStyleName = NamedStyleNames[styleIndex];
			if (namedStyleName != null && namedStyleName.Length > 0)
			{
				if (spreadControl != null)
				{
					namedStyle = spreadControl.NamedStyles.Find(namedStyleName);
				}
				else
				{
					namedStyle = activeSheet.NamedStyles.Find(namedStyleName);
				}
			}
		}
        FarPoint.Win.Spread.Model.ISheetStyleModel oStyleModel = objSheet.StyleModel;
        
		for (int i = firstCol; i <= k; i++)
		{
            oStyleModel.SetDirectInfo(-1, i, namedStyle);
			// An outlined column is hidden by collapsing its range group; a column with no outline
			// level is made invisible directly.
			if (hide)
			{
				if (levelOutline > 0)
				{
					objSheet.RangeGroupModel.Expands(i,false , false);
				}
				else
				{
					objSheet.ColumnAxisModel.SetVisible(i, false);
				}
			}

			// The width is rounded but not rescaled. It is applied when it is positive or the
			// column is visible, and skipped when it equals the default size, so such columns keep
			// no explicit size.
			int size = System.Convert.ToInt32(width);
			if ((width > 0) || (!hide))
			{
				if (size != objSheet.ColumnAxisModel.GetSize(-1))
				{
                    ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)objSheet.ColumnAxisModel).SetSizeInternal(i, size, true);
				}
			}
		}

		// One range group is added per outline level over the same span, so level 3 adds three
		// nested groups.
		if (levelOutline > 0)
		{
			for (int i = 0; i < levelOutline; i++)
			{
				((IRangeGroupSupport)objSheet).AddRangeGroup(firstCol, k - firstCol + 1, false);
			}
		}
		if (collapsed)
		{
			ExpandParentGroups(objSheet, levelOutline, firstCol, false);
		}
		return true;
	}

	/// <summary>
	/// When ActiveSheetIndex is not -1, the sheet is taken from existingSheetIndex and the
	/// sheetIndex argument is ignored. Without a control, activeSheet is returned for every index.
	/// </summary>
	private SheetView GetSheetView(short sheetIndex)
	{
		if (spreadControl != null)
		{
			return spreadControl.Sheets[ActiveSheetIndex != -1 ? existingSheetIndex : sheetIndex];
		}
		else
		{
			return activeSheet;
		}
	}

	/// <summary>
	/// Resolves the sheet and forwards to the object overload, discarding the style it reports.
	/// </summary>
	public bool ExcelSetRowInfo(short sheetIndex, int row, int firstColumn, int lastColumn, int styleIndex, double height, bool hide, byte levelOutline, bool collapsed)
	{
		object oldStyleInfo;
		SheetView objSheet = GetSheetView(sheetIndex);
		return ExcelSetRowInfo(objSheet, row, firstColumn, lastColumn, styleIndex, height, hide, levelOutline, collapsed, out oldStyleInfo);
	}

	public bool ExcelSetRowInfo(short sheetIndex, int row, int firstColumn, int lastColumn, int styleIndex, double height, bool hide, byte levelOutline, bool collapsed, out object oldStyleInfo)
	{
		// Resolves the sheet through GetSheetView and forwards, passing the applied style back
		// through oldStyleInfo.
		SheetView objSheet = GetSheetView(sheetIndex);
		return ExcelSetRowInfo(objSheet, row, firstColumn, lastColumn, styleIndex, height, hide, levelOutline, collapsed, out oldStyleInfo);
	}

	/// <summary>
	/// obj must be a SheetView. A row past the end grows the sheet to row + 1 rows, with the
	/// deserializing flag cleared only for that change.
	/// </summary>
	public bool ExcelSetRowInfo(object obj, int row, int firstColumn, int lastColumn, int styleIndex, double height, bool hide, byte levelOutline, bool collapsed, out object oldStyleInfo)
	{
		StyleInfo si = null;
		SheetView objSheet = obj as SheetView;
		oldStyleInfo = null;


		if (row >= objSheet.RowCount)
		{
			objSheet.deserializing = false;
			objSheet.RowCount = row + 1;
			objSheet.deserializing = true;
		}

		// The named style is applied to the whole row, with column -1, and is also returned
		// through oldStyleInfo; it stays null when styleIndex is -1.
		if (styleIndex != -1)
		{
			string str = NamedStyleNames[styleIndex];
			si = objSheet.NamedStyles.Find(str);
			objSheet.StyleModel.SetDirectInfo(row, -1, si);

            oldStyleInfo = si;
		}
		
		// A height of -1 keeps the current size. Otherwise points become pixels, so 12 points at
		// 96 PixelsPerInch gives 16 pixels, and the size is set only when it differs from the
		// default row size.
		if (height != -1)
		{
			double h = System.Convert.ToDouble(height, CultureInfo.InvariantCulture) * PixelsPerInch / 72;
			int size = System.Convert.ToInt32(h, CultureInfo.InvariantCulture);

			if (size != objSheet.RowAxisModel.GetSize(-1))
			{
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)objSheet.RowAxisModel).SetSizeInternal(row, size, true);
			}
		}

		// Hiding and outlining mirror the column method, but pass true to select the row axis.
		if (hide)
		{
			if (levelOutline > 0)
			{
				objSheet.RangeGroupModel.Expands(row,true , false);
			}
			else
			{
				objSheet.RowAxisModel.SetVisible(row, false);
			}
		}

		if (levelOutline > 0)
		{
			// One range group is added per outline level over this single row.
			for (int i = 0; i < levelOutline; i++)
			{
				((IRangeGroupSupport)objSheet).AddRangeGroup(row, 1, true);
			}
		}
		if (collapsed)
		{
			ExpandParentGroups(objSheet, levelOutline, row, true);
		}
		return true;
	}

	public bool ExcelSetCellFormat(short sheetIdx, int row, int column, int styleIndex)
	{
		object temp;
		return ExcelSetCellFormat(sheetIdx, row, column, styleIndex, out temp);
	}


	public bool ExcelSetCellFormat(short sheetIdx, int row, int column, int styleIndex, out object outStyle)
	{
		SheetView objSheet = GetSheetView(sheetIdx);
		return ExcelSetCellFormat(objSheet, row, column, styleIndex, out outStyle);
	}

	public bool ExcelSetCellFormat(object objectSheet, int row, int column, int styleIndex, out object outStyle)
	{
        string _;
        return ExcelSetCellFormat(objectSheet, row, column, styleIndex, out outStyle, out _);
	}

    /// <summary>
    /// Only resolves the named style for styleIndex. The StyleInfo and its name come back through
    /// the out parameters, and both stay null when styleIndex is -1.
    /// </summary>
    public bool ExcelSetCellFormat(object objectSheet, int row, int column, int styleIndex, out object outStyle, out string styleName)
    {
        SheetView objSheet = (SheetView)objectSheet;
        ExcelDataHelper tempPX = objSheet.ExcelData;
        string str;
        styleName = null;
        if (styleIndex != -1)
        {
            str = NamedStyleNames[styleIndex];
            styleName = str;
            StyleInfo si = objSheet.NamedStyles.Find(str);
            outStyle = si;
        }
        else
        {
            outStyle = null;
        }
        return true;
    }

    public bool ExcelSetVisible(short sheetIdx,
		 bool visible)
	{
		SheetView objSheet = GetSheetView(sheetIdx);

		objSheet.Visible = visible;

		return true;
	}

	public bool ExcelSetCustomNames(ArrayList nati, ArrayList pic, ArrayList names)
	{
		// Forwards to the four-argument overload with null as the last argument.
		return ExcelSetCustomNames(nati, pic , names , null);
	}

	public int ExcelGetColumnHeaderRowCount(short sheet)
	{
		SheetView objSheet = GetSheetView(sheet);
		// Returns the number of rows in the column header of the resolved sheet.
		return objSheet.ColumnHeader.RowCount;
	}

	public int ExcelGetRowHeaderColumnCount(short sheet)
	{
		SheetView objSheet = GetSheetView(sheet);
		// Returns the number of columns in the row header of the resolved sheet.
		return objSheet.RowHeader.ColumnCount;
	}
    public bool ExcelSetValidationData(short sheet, ArrayList rangeData, string title, bool doCheck)
    {
        // Validation ranges are applied by ExcelLayoutHelper, which gets both the active sheet and
        // the control so it can resolve the sheet itself.
        return ExcelLayoutHelper.ApplyFormulaToRanges(sheet, rangeData, title, doCheck, activeSheet, spreadControl, warnings, this);
    }

	/// <summary>
	/// Builds three parallel per-sheet lists when shapeList is null or empty. blipList holds
	/// column-header row counts when the compatibility flag is set, anchorList holds row-header
	/// column counts when the styles flag is set, and 0 is stored otherwise; shapeList holds each
	/// data model.
	/// </summary>
	private void EnsureSheetCaches()
	{
		if (this.shapeList == null || this.shapeList.Count == 0)
		{
			this.shapeList = new ArrayList();
			this.blipList = new ArrayList();
			this.anchorList = new ArrayList();

			for (short i = 0; i < spreadControl.Sheets.Count; i++)
			{
				SheetView objSheet = spreadControl.Sheets[i];

				if (IsSaveCompatibilityFlagSet())
				{
					this.blipList.Add(objSheet.ColumnHeader.RowCount);
				}
				else
				{
					this.blipList.Add(0);
				}

				if (IsSaveStylesFlagSet())
				{
					this.anchorList.Add(objSheet.RowHeader.ColumnCount);
				}
				else
				{
					this.anchorList.Add(0);
				}

				this.shapeList.Add(objSheet.DataModel);
			}
		}
	}
	/// <summary>
	/// Builds two lists with one zero per sheet, used for formulas that belong to a cell. They are
	/// built once and reused until ClearZeroHeaderCounts drops them.
	/// </summary>
	private void EnsureZeroHeaderCounts()
	{
		if (this.chartEntries == null || this.imageEntries == null)
		{
			this.chartEntries = new ArrayList();
			this.imageEntries = new ArrayList();

			for (short i = 0; i < spreadControl.Sheets.Count; i++)
			{
				this.chartEntries.Add(0);
				this.imageEntries.Add(0);
			}
		}
	}
	/// <summary>
	/// Setting both lists to null makes the next EnsureZeroHeaderCounts call rebuild them, so a
	/// changed sheet count is picked up.
	/// </summary>
	internal void ClearZeroHeaderCounts()
	{
		if (this.chartEntries != null)
		{
			this.chartEntries.Clear();
			this.chartEntries = null;
		}
		if (this.imageEntries != null)
		{
			this.imageEntries.Clear();
			this.imageEntries = null;
		}
	}
    /// <summary>
    /// Converts the formula expression of a cell into BIFF formula tokens
    /// </summary>
    /// <param name="sheetIndex">Current sheet index</param>
    /// <param name="formulaExpression">CalcEngin Expression</param>
    public ArrayList ExcelGetCellFormula(short sheetIndex, int row, int column, object formulaExpression)
    {
        SheetView objSheetView = spreadControl.Sheets[sheetIndex];
        ArrayList tokens = null;
        // The sheet caches are built before the branch because shapeList is passed to the parser
        // in both cases.
        EnsureSheetCaches();
        FormulaParser parser = null;
        // A row and column of -1 use the header-count lists; a real cell uses the zero lists, so
        // its header offsets count as 0.
        if ((row == -1) && (column == -1))
        {
            parser = new FormulaParser(sheetIndex, row, column, this.blipList, this.anchorList, this.shapeList);
        }
        else
        {
            EnsureZeroHeaderCounts();
            parser = new FormulaParser(sheetIndex, row, column, this.chartEntries, this.imageEntries, this.shapeList);
        }
        // Names are loaded only when SharedFormulaIndexes is empty, so repeated calls reuse the
        // same list.
        if (this.SharedFormulaIndexes.Count == 0)
        {
            GetNamesWithoutOutput();
        }
        parser.ParsedTokens = this.SharedFormulaIndexes;
        parser.SheetIndexes = this.columnIndexes;
        parser.IsArrayContext = this.compatibilityMode;

        FarPoint.CalcEngine.Expression expression = formulaExpression as FarPoint.CalcEngine.Expression;

        // The data-model list is rebuilt whenever its length differs from the sheet count, for
        // example after a sheet is added.
        if ((this.dataModels == null) || (this.dataModels.Count != spreadControl.SheetCount))
        {
            this.dataModels = new ArrayList();
            for (int i = 0; i < spreadControl.SheetCount; i++)
            {
                this.dataModels.Add(spreadControl.Sheets[i].DataModel);
            }
        }
        if (expression != null)
        {
            tokens = parser.ConvertToTokens(sheetIndex, expression, this.SharedFormulaRecords, this.dataModels);
        }
        // When the expression is not a CalcEngine Expression, or conversion yields no tokens, a
        // single fixed two-byte buffer is returned so the caller always gets at least one token.
        if ((tokens == null) || (tokens.Count == 0))
        {
            byte[] buf = new byte[] { 0x1c, 0x1d };
            tokens = new ArrayList();
            tokens.Add(buf);
        }
        return tokens;
    }
	public ArrayList ExcelGetExternSheetInfo(ArrayList al)
	{
		// Returns null for every input.
		return null;
	}






	public bool ExcelGetCalcMode(short sheetIdx, ref short calcMode)
	{
		// Reports 0 when AutoCalculation is off and 1 when it is on.
		calcMode = (short)(spreadControl.Sheets[sheetIdx].AutoCalculation == false ? 0 : 1);
		return true;

	}

	/// <summary>
	/// Binary search over a list of TriCoord sorted by row, then column. find_index carries the
	/// previous position between calls: a coordinate at or after the previous one searches only
	/// after it, an earlier coordinate searches only before it, and a negative find_index searches
	/// the whole list. The method returns whether an exact match was found and leaves find_index at
	/// the insertion point.
	/// </summary>
	private bool FindInsertPosition(int row, int col, int firstRow, int firstCol, ArrayList al, ref int find_index)
	{
		bool match;

		int count = al.Count;

		if (count == 0)
		{
			find_index = 0;
			match = false;
		}
		else
		{
			int a;

			if (find_index >= 0)
			{
				if (row == firstRow && col >= firstCol)
				{
					find_index++;
					a = find_index;
					match = (col == firstCol);
				}
				else if (row > firstRow)
				{
					find_index++;
					a = find_index;
					match = false;
				}
				else
				{
					a = 0;
					count = find_index;
					match = false;
				}
			}
			else
			{
				a = 0;
				match = false;
			}

			// Trace with the list (1,1), (1,3), (2,0), previous index 0 at (1,1), and a search for
			// (1,3). The search starts at a = 1. Then m = 2 holds (2,0), so count becomes 2. Then
			// m = 1 matches, so the method returns true and find_index is 2.
			while (a < count)
			{
				int m = (a + count) / 2;
				int b = ((FarPoint.Excel.TriCoord)al[m]).Row;
                
				if ((!match) && (b == row) && (((FarPoint.Excel.TriCoord)al[m]).Col == col))
				{
					match = true;
					a = m + 1;
                    
					find_index = m + 1;
				}
				else if ((b < row) || ((b == row) && (((FarPoint.Excel.TriCoord)al[m]).Col < col)))
				{
					a = m + 1;
                    
					find_index = m + 1;
				}
				else
				{
					count = m;
                    
					find_index = m;
				}
			}
		}
		return match;
	}
	/// <summary>
	/// Merges this sheet's entries from cellData into cellList in sorted order. rowHeights holds
	/// the number of entries per sheet, so with rowHeights {3, 5} and sheetIdx 1 the range runs
	/// from 3 to 7.
	/// </summary>
	public bool ExcelGetCellInfo(short sheetIdx, ArrayList cellList, ArrayList font_list, ArrayList fmt_list, ArrayList aux_list)
	{
		int sizeCellList = cellList.Count;

		int n = 0;
		int c;
		int firstRow, firstCol, size;

		for (int i = 0; i < sheetIdx; i++)
		{
			n += rowHeights[i];
		}

		c = n + rowHeights[sheetIdx];
                    
		firstRow = -1;
		firstCol = -1;

		int row;
		int col;
		size = -1;

		for (int j = n; j < c; j++)
		{
			FarPoint.Excel.TriCoordCellData cell = cellData[j];
			row = cell.Row;
			col = cell.Col;
			// Entries with both row and column at -1 are skipped and do not move the search
			// position.
			if (row == -1 && col == -1)
				continue;

			// size keeps the last insertion point across iterations, so coordinates arriving in
			// ascending order search only the tail of the list.
			FindInsertPosition(row, col, firstRow, firstCol, cellList, ref size);
			firstRow = row;
			firstCol = col;
			if (size < sizeCellList)
			{
				cellList.Insert(size, cellData[j]);
			}
			else
			{
				cellList.Add(cellData[j]);
			}
			sizeCellList++;
		}


		// When no styles are pending, DateTime values in January or February 1900 are moved back
		// one day; for example, 15 Feb 1900 becomes 14 Feb 1900.
		if (!hasPendingStyles)
		{
			for (int j = 0, count = cellList.Count; j < count; j++)
			{
				object cellVal = ((FarPoint.Excel.TriCoordCellData)cellList[j]).Value;
				if (cellVal is DateTime)
				{
					DateTime d = (DateTime)cellVal;
					if (d.Year == 1900 && d.Month < 3)
					{
						((FarPoint.Excel.TriCoordCellData)cellList[j]).Value = d.AddDays(-1);
					}
				}
			} 
		}

		return true;
	}

	public bool ExcelGetAxisInfo(short sheetIdx, ArrayList colStyle, ArrayList colSize, ArrayList colOptions, ArrayList rowStyle, ArrayList rs, bool from_r1c1, ref int row_count)
	{
		// Returns false for every input.
		return false;
	}
	#endregion


}
