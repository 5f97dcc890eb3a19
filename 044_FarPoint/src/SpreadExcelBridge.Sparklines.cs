/*
 * Converts camera shapes and sparklines between a Spread sheet and the Excel-side export objects.
 * ExcelGetPictShape turns each camera shape on a sheet into an ExcelPictShape that carries start
 * and end cell anchors, pixel bounds, rotation and shadow. If any one anchor cannot be placed, it
 * returns null for the whole sheet. On import, ExcelAddSparklineGroup appends a group to the
 * sheet's SparklineContainer, and ExcelAddSparkline then fills a group picked by its index, so a
 * group must exist before its sparklines arrive. ExcelGetSparklineGroups builds the
 * CT_SparklineGroups XML model back from that container and shifts cells by the header counts when
 * the save flags ask for it. Several methods switch the sheet to A1 reference style while they
 * build formula text and restore it in a finally block.
 */
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Excel.EntityClassLibrary.LockedCanvasDrawingML;
using FarPoint.Excel.EntityClassLibrary.ChartDrawingMLChartML;
using FarPoint.Excel.EntityClassLibrary.DrawingVML;
using FarPoint.Excel.EntityClassLibrary.Chart10Presentation;
using System;
using System.Drawing;
using System.Collections;
using FarPoint.Excel.XmlSerializers;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.CalcEngine;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.UndoRedo;
using System.Collections.Generic;
using FarPoint.Win.ChartRendering;
using FarPoint.Win.Interop;
using FarPoint.Win.Chart;
using FarPoint.CalcEngine;
using FarPoint.Win.Drawing;
using FarPoint.Win.Spread.CellType.ChartCellType;
using FarPoint.Excel.EntityClassLibrary.DocPropsVTypes;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SharedStringTable;
using FarPoint.Excel.EntityClassLibrary.ChartDrawingMLStyleML;
using FarPoint.Excel.EntityClassLibrary.ChartDrawingML;
using FarPoint.Excel.EntityClassLibrary.ExtendedProperties;
using FarPoint.Excel.EntityClassLibrary.ChartDrawingMLArtNonVisualDrawing;
using FarPoint.Excel.EntityClassLibrary.DrawingVMLSpreadsheetDrawing;
using FarPoint.Excel.EntityClassLibrary.VML;
using FarPoint.Excel.EntityClassLibrary.VML.Powerpoint;
using Activesys.Ootk.Excel.Formats.Vml2;
using FarPoint.Excel.EntityClassLibrary.WordprocessingML;
using FarPoint.Excel.EntityClassLibrary.ChartDrawingML15Chart;
using FarPoint.Excel.EntityClassLibrary.ChartDrawingMLDrawing;
using FarPoint.Excel.EntityClassLibrary.ChartM2006ChartML;
using FarPoint.Excel.EntityClassLibrary.ComponentModelPropertyGridInternal.Serialization;
using FarPoint.Excel.EntityClassLibrary.Officedrawing;
using FarPoint.Excel.EntityClassLibrary.ComponentModel;
using FarPoint.Excel.EntityClassLibrary.spreadsheet;
using FarPoint.Excel.EntityClassLibrary.DrawingMLMain;
using FarPoint.Excel.EntityClassLibrary.DrawingMLMainDocument;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetDrawing;
using FarPoint.Excel.EntityClassLibrary.Calculation;
using FarPoint.Excel.EntityClassLibrary.DrawingMLChart15Chart;
using FarPoint.Excel.EntityClassLibrary.MainDocument;
using System.Xml.Serialization;
using FarPoint.Excel.EntityClassLibrary.DrawingMLDesign;
using Office;


internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite,
FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2,
FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized,
FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct,
FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2,
FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6,
FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3,
FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData,
FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{

	/// <summary>
	/// Bit tested against saveFlags; when it is set, addCellGap is true and is passed to
	/// ComputeCellSpan and to the end-anchor row height lookups.
	/// </summary>
	private const int AddCellGapFlag = 8;

	/// <summary>
	/// Bit tested against saveFlags; when it is set, the end-anchor row height comes from
	/// GetRowSize instead of the GetRowHeightInternal branch.
	/// </summary>
	private const int CurrentExcelFlag = 4096;

	#region Implement Methods

	/// <summary>
	/// Converts the camera shapes of a sheet to Excel picture shapes.
	/// </summary>
	/// <param name="sheet">sheet index you want to convert.</param>
	/// <returns>return value will be null, if a shape cannot be anchored within the sheet limits.</returns>
	public ExcelPictShape[] ExcelGetPictShape(short sheet)
	{
		FarPoint.Win.Spread.SheetView targetSheet = null;

		// With a spread control, the sheet index is mapped through MapSheetIndex; without one, the
		// bridge's single sheetView is used and the index is ignored.
		if (spreadControl != null)
		{
			targetSheet = spreadControl.Sheets[MapSheetIndex(sheet)];
		}
		else
		{
			targetSheet = sheetView;
		}

		List<ExcelPictShape> shapes = new List<ExcelPictShape>();

		FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape cameraShape = null;
		ExcelPictShape pictShape = null;

		// Counts only the camera shapes that were exported, so ids run without gaps. pictShape.Id
		// takes this value directly and the blip id takes it plus one.
		int shapeId = 0;

		// Walks every drawing object but converts only SpreadCameraShape items; other drawing
		// objects are skipped and do not advance shapeId.
		for (int index = 0; index < targetSheet.DrawingContainer.Count;index++)
		{
			object item = targetSheet.DrawingContainer.ContainedObjects[index];

			if (item is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)
			{
				cameraShape = item as FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape;
                // The correction is added to the shape's own rotation, and the combined angle
                // drives both the bounds handling and the exported RotateAngle below.
                int moreAngle = this.GetShapeRotationCorrection(cameraShape);

                RectangleF bounds;
                float angle = cameraShape.RotationAngle + moreAngle;
                bounds = cameraShape.OriginalBounds;
                // Brings the angle into 0..360 by whole turns. For example, -30 becomes 330, and
                // 750 becomes 390 and then 30. Both 0 and 360 are left as they are.
                while (angle < 0 || angle > 360)
                {
                    if (angle < 0)
                        angle += 360;
                    if (angle > 360)
                        angle -= 360;
                }

                // Depending on the helper's test of the normalized angle, the bounds are passed
                // through the helper with 90 degrees. The result feeds both the anchor search and
                // the exported pixel bounds.
                if (ExcelGeometryHelper.m_g(angle))
                  {
                    ExcelGeometryHelper.m_e((float)90, ref bounds);
                  }

                // A correction of exactly 90 or 270 is applied to the bounds separately, whatever
                // the test above decided.
                if (90 == moreAngle || 270 == moreAngle)
                {
                    ExcelGeometryHelper.m_e(moreAngle, ref bounds);

                }

                // Negative origins are clamped to 0 so the start-cell search begins inside the
                // sheet; width and height are not adjusted for the clamp.
                if (bounds.X < 0)
                {
                    bounds.X = 0;
                }
                if (bounds.Y < 0)
                {
                    bounds.Y = 0;
                }

				List<Blip> blips = new List<Blip>();

				Blip blip;

                // The metafile flag is true only when the sheet has a tiled background image and
                // its layout is Tile. ToBlipFillProperties appends to blips, and only the first
                // entry is used.
                this.ToBlipFillProperties(cameraShape.CreateMetafile(targetSheet.GetTiledBackgroundImage(true) != null && targetSheet.BackgroundImageLayout == SheetView.ImageLayout.Tile), blips, true);
				Blip firstBlip = null;
				if (blips != null && blips.Count > 0)
				{
					firstBlip = blips[0];
				}

				// These save flags decide whether header rows and columns count as sheet cells.
				// When a flag is set, every exported row or column index is shifted by the header
				// size, and GetFormulaText receives the same counts.
				bool crossColumnHeader = this.HasSaveFlag2(),
					crossRowHeader = this.HasSaveFlag4();

                blip = firstBlip;
				if (blip != null)
				{
                    // Blip ids are one-based; for example, the third exported camera shape has
                    // shapeId 2 and blip id "3".
                    blip.Id = (shapeId + 1).ToString();
				}

				// The formula text must be produced in A1 style. The finally block restores the
				// sheet's own style even if the ExcelPictShape constructor throws.
				FarPoint.Win.Spread.Model.ReferenceStyle oldReferenceStyle = targetSheet.ReferenceStyle;
				targetSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;

				try
				{
                    pictShape = new ExcelPictShape(cameraShape.GetFormulaText(crossRowHeader?targetSheet.ColumnHeader.RowCount:0, crossColumnHeader?targetSheet.RowHeader.ColumnCount:0), blip);
				}
				finally
				{
					targetSheet.ReferenceStyle = oldReferenceStyle;
				}

				int row = 0;
				int column = 0;
				double rowOffset;
				double columnOffset;

                bool addCellGap = ((int)saveFlags & AddCellGapFlag) == AddCellGapFlag;

				ShapeAnchor cell = null;
				bool success = true;
                // The drawing container may supply a ready anchor. When it does, the anchor's
                // first four values become the start row, column and offsets, and success is not
                // consulted.
                targetSheet.DrawingContainer.m_c(cameraShape, DefaultColumnWidth, DefaultRowHeight , out cell, out success);
				if (cell != null)
				{
					row = cell.p_a;
					column = cell.p_b;
					rowOffset = cell.p_c;
					columnOffset = cell.p_d;
				}
				else
                {
                    // Without an anchor, the start cell is searched from the clamped pixel origin.
                    // A failure aborts the whole call with null and discards the shapes already
                    // collected.
                    if (!ComputeCellSpan(targetSheet, bounds.Left, bounds.Top, ref row, ref column, out rowOffset, out columnOffset, addCellGap, saveFlags, cameraShape,true))
                    {
                        return null;
                    }
                }
                // Anchor indexes are sheet-relative, so the header counts chosen above are added
                // here and again for the bottom-right corner.
                pictShape.TopRow = row + (crossRowHeader ? targetSheet.ColumnHeader.RowCount : 0);
				pictShape.LeftColumn = column + (crossColumnHeader ? targetSheet.RowHeader.ColumnCount : 0);
				pictShape.TopOffSet = rowOffset;
				pictShape.LeftOffSet = columnOffset;

				// The stored end values are used only when an anchor came back and the container's
				// second check on this shape passes; otherwise the end cell is derived from the
				// shape size.
				if (cell != null && targetSheet.DrawingContainer.m_al(cameraShape))
				{
					row = cell.p_e;
					column = cell.p_f;
					rowOffset = cell.p_g;
					columnOffset = cell.p_h;
				}
				else
				{

					float width = bounds.Width,
						height = bounds.Height;



					// The start offset, capped at the start column's width, is added so that the
					// width counts from the start cell's left edge. For example, width 100, a
					// 64-wide column and offset 10 give 110.
					width += System.Math.Min(targetSheet.GetColumnWidth(column), (float)columnOffset);

					bool hiddenByFilter = targetSheet.IsRowHiddenByFilter(row);
					bool isWrapped = targetSheet.GetRowVisibleInverse(row, false);


					int rowHeight;

					// Rows at or past RowCount fall back to DefaultRowHeight on this branch. The
					// GetRowSize branch receives the same filter and visibility facts and decides
					// for itself.
					if (((int)saveFlags & CurrentExcelFlag) == CurrentExcelFlag)
					{
						rowHeight = this.GetRowSize(row, targetSheet, addCellGap, hiddenByFilter, isWrapped);
					}
					else
					{
						if (row < targetSheet.RowCount)
						{
							// The height is requested with false only for a row hidden by filter
							// whose GetRowVisibleInverse result is true and where no cell gap is
							// asked for; every other case passes true.
							rowHeight = hiddenByFilter && isWrapped && !addCellGap ? targetSheet.GetRowHeightInternal(row, false) : targetSheet.GetRowHeightInternal(row, true);
						}
						else
						{
							rowHeight = DefaultRowHeight;
						}
					}

					// The same capping applies vertically. For example, height 50, row height 20
					// and offset 30 give 50 + 20 = 70.
					height += System.Math.Min((float)rowHeight, (float)rowOffset);

					// Here row and column still hold the start cell, and ComputeCellSpan moves
					// them to the end cell. The last argument is false for this end search and
					// true for the start search.
					if (!ComputeCellSpan(targetSheet, width, height,
						ref row, ref column, out rowOffset,
						out columnOffset, addCellGap, saveFlags, cameraShape, false))
					{
						return null;
					}
				}

				pictShape.BottomRow = row  + (crossRowHeader ? targetSheet.ColumnHeader.RowCount : 0);
				pictShape.RightColumn = column + (crossColumnHeader ? targetSheet.RowHeader.ColumnCount : 0);
				pictShape.BotomOffSet = rowOffset;
				pictShape.RightOffSet = columnOffset;

				// If any corner lies past MaxRows or MaxColumns, the whole sheet fails with null.
				// An index exactly equal to a limit still passes.
				if (pictShape.TopRow > MaxRows || pictShape.LeftColumn > MaxColumns || pictShape.BottomRow > MaxRows
					|| pictShape.RightColumn > MaxColumns)
				{
					return null;
				}

				// The id is assigned only after every check has passed, so a shape that fails
				// never uses up an id.
				pictShape.Id = shapeId;
				shapeId++;

				pictShape.Image = cameraShape.Picture;
				pictShape.Text = cameraShape.Text;
				pictShape.Font = cameraShape.Font;
				pictShape.Name = cameraShape.Name;
				pictShape.FlippedVertical = cameraShape.FlipVertical;
				pictShape.FlippedHorizontal = cameraShape.FlipHorizontal;
				pictShape.AutoPict = cameraShape.needsSizeSet;

				pictShape.FillBackColor = cameraShape.BackColor;
				pictShape.FillColor = cameraShape.ForeColor;

				// The pixel bounds are the clamped and possibly transformed bounds, not
				// OriginalBounds as stored on the shape.
				pictShape.TopInPixel = bounds.Top;
				pictShape.LeftInPixel = bounds.Left;
				pictShape.BottomInPixel = bounds.Bottom;
				pictShape.RightInPixel = bounds.Right;
				//line color
                pictShape.SpreadLineDashing = cameraShape.ShapeOutlineStyle;
                pictShape.SpreadLineWeight = cameraShape.ShapeOutlineThickness;
                pictShape.LineColor = cameraShape.ShapeOutlineColor;

				pictShape.PrintObject = cameraShape.CanPrint;
				pictShape.MoveWithCells = cameraShape.DynamicMove;
				pictShape.SizeWithCells = cameraShape.DynamicSize;

                // Angles that are not a multiple of 90 are multiplied by 65596 and truncated; for
                // example, 45 becomes 2951820. The angles 0, 90, 180, 270 and 360 are written as
                // plain degrees.
                if (angle % 90 != 0)
                {
                    pictShape.RotateAngle = (int)(angle * 65596);

                }
                else
                {
                    pictShape.RotateAngle = (int)angle;
                }

                // Any shadow direction other than the enum default turns the shadow on. Otherwise
                // only ShadowOn is set and the other shadow fields keep their defaults.
                if (cameraShape.ShadowDirection != default(ShadowDirection))
                {
                    pictShape.ShadowOn = true;
                    pictShape.ShadowType = default(MsoShadowType);
                    pictShape.ShadowColor = cameraShape.ShadowColor;

                    // The shadow alpha is scaled to 0..1 before the helper call; for example, 128
                    // gives about 0.502.
                    pictShape.ShadowOpacity = ExcelGeometryHelper.m_b(cameraShape.AlphaBlendShadowColor / 255f);

                    // Left-facing directions give a negative X offset and right-facing ones a
                    // positive offset. Pure Top or Bottom leaves X at 0.
                    float shadowOffset = 0;
                    if ((ShadowDirection.Left == cameraShape.ShadowDirection)
                        || (ShadowDirection.BottomLeft == cameraShape.ShadowDirection) ||
                        (ShadowDirection.TopLeft == cameraShape.ShadowDirection))
                    {
                        shadowOffset = -cameraShape.ShadowOffsetX;
                    }
                    else if ((ShadowDirection.Right == cameraShape.ShadowDirection) ||
                        (ShadowDirection.BottomRight == cameraShape.ShadowDirection) ||
                        (ShadowDirection.TopRight == cameraShape.ShadowDirection))
                    {
                        shadowOffset = +cameraShape.ShadowOffsetX;
                    }

                    // The pixel offset times 914400 is divided by ColumnEmuFactor and truncated
                    // toward zero; the Y offset below uses RowEmuFactor in the same way.
                    pictShape.ShadowOffSetX = (int)((shadowOffset* 914400) / ColumnEmuFactor);

                    shadowOffset = 0;
                    // Top-facing directions give a negative Y offset and bottom-facing ones a
                    // positive offset. Pure Left or Right leaves Y at 0.
                    if ((ShadowDirection.Top == cameraShape.ShadowDirection) || (ShadowDirection.TopLeft == cameraShape.ShadowDirection)
                        || (ShadowDirection.TopRight == cameraShape.ShadowDirection))
                    {
                        shadowOffset = -cameraShape.ShadowOffsetY;
                    }
                    else if ((ShadowDirection.Bottom == cameraShape.ShadowDirection) ||
                        (ShadowDirection.BottomLeft == cameraShape.ShadowDirection) ||
                        (ShadowDirection.BottomRight == cameraShape.ShadowDirection))
                    {
                        shadowOffset = cameraShape.ShadowOffsetY;
                    }
                    pictShape.ShadowOffSetY = (int)((shadowOffset * 914400) / RowEmuFactor);

                }
                else
                {
                    pictShape.ShadowOn = false;
                }

				shapes.Add(pictShape);
			}
		}

		// Returns an empty array when the sheet has no camera shapes; null comes only from the
		// anchoring and limit checks above.
		return shapes.ToArray();
	}

	#endregion Implement Methods

    FarPoint.Excel.SupportedProduct FarPoint.Excel.ISupportedProduct.Product {
        get {
            // Reports the default value of SupportedProduct.
            return default(FarPoint.Excel.SupportedProduct);
        }
    }
    /// <summary>
    /// Maps 0, 1 and 2 to Column, Line and Winloss. Any other code throws a plain Exception, which
    /// ends ExcelAddSparklineGroup before the group is added.
    /// </summary>
    private FarPoint.Win.Spread.SparklineType ToSparklineType(short sparkType) {
        switch (sparkType) {
            case 0:
                return SparklineType.Column;
            case 1:
                return SparklineType.Line;
            case 2:
                return SparklineType.Winloss;
            default:
                throw new System.Exception("SparklineType");
        }
    }



    /// <summary>
    /// Maps 0, 1 and 2 to Gaps, Connect and Zero, and throws for any other code. ToDispBlanksAs
    /// maps these back to gap, span and zero on export.
    /// </summary>
    private FarPoint.Win.Spread.Chart.EmptyValueStyle ToEmptyValueStyle(short emptyValueStyle) {
        switch (emptyValueStyle) {
            case 0:
                return EmptyValueStyle.Gaps;
            case 1:
                return EmptyValueStyle.Connect;
            case 2:
                return EmptyValueStyle.Zero;
            default:
                throw new System.Exception("EmptyValueStyle");
        }
    }
    /// <summary>
    /// Maps 0, 1 and 2 to Custom, Group and Individual, and throws for any other code; it is used
    /// for both the minimum and the maximum axis type.
    /// </summary>
    private static FarPoint.Win.Spread.SparklineAxisMinMax ToSparklineAxisMinMax(short minMaxAxisType) {
        switch (minMaxAxisType) {
            case 0:
                return SparklineAxisMinMax.Custom;
            case 1:
                return SparklineAxisMinMax.Group;
            case 2:
                return SparklineAxisMinMax.Individual;
            default:
                throw new System.Exception("SparklineAxisMinMax");
        }
    }

    /// <summary>
    /// Builds one ExcelSparklineSetting from the flat import values and appends a group holding it
    /// to the sheet's SparklineContainer. ExcelAddSparkline later reaches the group by its index in
    /// that container. An invalid type, empty-value or axis code throws before anything is added.
    /// Otherwise the result is always true.
    /// </summary>
    public bool ExcelAddSparklineGroup(short sheet, Color seriesColor, Color negativeColor, Color axisColor, Color markersColor, Color firstMarkersColor, Color lastMarkersColor, Color highMarkersColor, Color lowMarkersColor, string formula, double manualMax, double manualMin, double lineWeight, short Type, bool dateAxis, short emptyValueStyle, bool markers, bool highPoint, bool lowPoint, bool firstPoint, bool lastPoint, bool negativePoint, bool displayXAxis, bool displayHidden, short minAxisType, short maxAxisType, bool rightToLeft) {
        FarPoint.Win.Spread.SheetView sheetView;
        if (spreadControl != null) {
            sheetView = spreadControl.Sheets[MapSheetIndex(sheet)];
        }
        else {
            sheetView = this.sheetView;
        }

        ExcelSparklineSetting excelSparklineSetting = new ExcelSparklineSetting();

        excelSparklineSetting.DateAxis = dateAxis;
        excelSparklineSetting.DisplayEmptyCellsAs = ToEmptyValueStyle(emptyValueStyle);
        excelSparklineSetting.DisplayHidden = displayHidden;
        excelSparklineSetting.DisplayXAxis = displayXAxis;

        excelSparklineSetting.MarkersColor = markersColor;
        excelSparklineSetting.FirstMarkerColor = firstMarkersColor;
        excelSparklineSetting.LastMarkerColor = lastMarkersColor;
        excelSparklineSetting.HighMarkerColor = highMarkersColor;
        excelSparklineSetting.LowMarkerColor = lowMarkersColor;

        excelSparklineSetting.NegativeColor = negativeColor;
        excelSparklineSetting.SeriesColor = seriesColor;
        excelSparklineSetting.AxisColor = axisColor;


        bool isPie = false;

        // The group formula is kept only if the segment parser yields at least one segment. Parse
        // exceptions are swallowed, so a bad formula leaves Formula unset instead of failing the
        // import.
        if (!string.IsNullOrEmpty(formula)) {
            try {
                System.Collections.Generic.List<FarPoint.Win.Spread.Chart.ISegmentData> segmentList = FormulaSegmentParser.m_a(formula, spreadControl, sheetView, out isPie);
                if (segmentList != null && segmentList.Count > 0) {
                    excelSparklineSetting.Formula = formula;
                }
            }
            catch {
            }
        }


        excelSparklineSetting.MinAxisType = ToSparklineAxisMinMax(minAxisType);
        excelSparklineSetting.MaxAxisType = ToSparklineAxisMinMax(maxAxisType);

        excelSparklineSetting.ManualMax = manualMax;
        excelSparklineSetting.ManualMin = manualMin;

        // Line weight is capped to (0, 3]. For example, 5 becomes 3, 0 becomes 0.75 and 1.5 is
        // kept, while a negative value leaves the setting's own default untouched.
        if (lineWeight <= 3 && lineWeight > 0) {
            excelSparklineSetting.LineWeight = lineWeight;
        }
        else if (lineWeight > 3) {
            excelSparklineSetting.LineWeight = 3;
        }
        else if (lineWeight == 0)//default 0.75
        {
            excelSparklineSetting.LineWeight = 0.75;
        }

        excelSparklineSetting.RightToLeft = rightToLeft;

        excelSparklineSetting.ShowFirst = firstPoint;
        excelSparklineSetting.ShowLast = lastPoint;
        excelSparklineSetting.ShowHigh = highPoint;
        excelSparklineSetting.ShowLow = lowPoint;
        excelSparklineSetting.ShowMarkers = markers;
        excelSparklineSetting.ShowNegative = negativePoint;


        // The group's renderer type is converted only at this point, after every setting has been
        // filled.
        ExcelSparklineGroup sparklineGroup = new ExcelSparklineGroup(excelSparklineSetting, ToSparklineType(Type));

        sheetView.SparklineContainer.Add(sparklineGroup);

        return true;
    }

    public bool ExcelAddSparkline(short sheet, int sparklineGroupIndex, string location, string formula) {
        FarPoint.Win.Spread.SheetView sheetView;
        if (spreadControl != null) {
            sheetView = spreadControl.Sheets[MapSheetIndex(sheet)];
        }
        else {
            sheetView = this.sheetView;
        }

        // The group must already have been added by ExcelAddSparklineGroup on the same sheet.
        ISparklineGroup group = sheetView.SparklineContainer[sparklineGroupIndex];


        bool refStyleR1C1 = sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

        Parser parser = new Parser();

        string fullReference;
        // The formula is read as a reference on this sheet by prefixing the quoted sheet name; for
        // example, A1 on Sheet1 becomes 'Sheet1'!A1, so the parser returns an external reference.
        fullReference = "'" + sheetView.SheetName + "'!";
        fullReference += formula;
        Expression rangeRefExp;
        // Parsed at origin 0,0 in the sheet's current reference style, with only this sheet's data
        // model available.
        rangeRefExp = parser.Parse(fullReference, 0, 0, refStyleR1C1, null, null, new ArrayList() { sheetView.DataModel });
        {
            ExternalCellExpression cellExpression = rangeRefExp as ExternalCellExpression;
            // A sparkline is added only when the reference is a single external cell. Any other
            // parse result adds nothing, and the method still returns true.
            if (cellExpression != null) {
                // The sheet prefix is stripped when the sheet name occurs anywhere in location and
                // '!' sits past index 1; for example, 'Sheet1'!A1:E1 becomes A1:E1.
                if (location != null && location.Contains(sheetView.SheetName)) {
                    int fpIndex2 = location.IndexOf('!');

                    if (fpIndex2 > 1)
                    {
                        location = location.Substring(fpIndex2 + 1);
                    }
                }

                bool isPie = false;
                // A location that yields no segments or makes the parser throw is stored as null,
                // so the sparkline keeps its cell but has no data range.
                if (!string.IsNullOrEmpty(location)) {
                    try {
                        System.Collections.Generic.List<FarPoint.Win.Spread.Chart.ISegmentData> segments = FormulaSegmentParser.m_a(location, spreadControl, sheetView, out isPie);
                        if (segments == null || 0 == segments.Count) {
                            location = null;
                        }
                    }
                    catch {
                        location = null;
                    }
                }

                // The sparkline sits at the parsed cell's row and column, in sheet coordinates
                // without header offsets.
                group.Add(new ExcelSparkline(cellExpression.Row, cellExpression.Column, location));
            }
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the XML sparkline groups from the sheet's container for export. Returns false with
    /// a null result when the sheet has no container or no groups, and true otherwise.
    /// </summary>
    public bool ExcelGetSparklineGroups(short sheet, out CT_SparklineGroups sparklineGroups)//Return null if no SparklineGroup
    {
        FarPoint.Win.Spread.SheetView sheetView;
        if (spreadControl != null) {
            sheetView = spreadControl.Sheets[MapSheetIndex(sheet)];
        }
        else {
            sheetView = this.sheetView;
        }

        if (sheetView.SparklineContainer == null || sheetView.SparklineContainer.Count == 0) {
            sparklineGroups = null;
            return false;
        }

        //Header
        int headerColumns = HasSaveFlag2() ? sheetView.RowHeaderColumnCount : 0;
        // Header sizes are added to every exported cell only when the matching save flag is set,
        // mirroring the shift used for camera shapes.
        int headerRows = HasSaveFlag4() ? sheetView.ColumnHeaderRowCount : 0;


        sparklineGroups = new CT_SparklineGroups();
        // The array is sized to the container count, but index advances only for groups whose
        // setting is an ExcelSparklineSetting, so any slots after the filled ones stay null.
        sparklineGroups.sparklineGroup = new CT_SparklineGroup[sheetView.SparklineContainer.Count];

        CT_SparklineGroup groupElement = null;

        ExcelSparklineSetting setting = null;


        Parser referenceParser = new Parser();

        CellExpression cell = null;

        int index = 0;

        // foreach casts each container item to ExcelSparklineGroup, so every item must be of that
        // type.
        foreach (FarPoint.Win.Spread.ExcelSparklineGroup item in sheetView.SparklineContainer) {
            setting = item.Setting as ExcelSparklineSetting;

            if (setting != null) {
                groupElement = new CT_SparklineGroup();

                groupElement.AxisColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.AxisColor);
                groupElement.FirstMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.FirstMarkerColor);
                groupElement.LastMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.LastMarkerColor);
                groupElement.HighMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.HighMarkerColor);
                groupElement.LowMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.LowMarkerColor);
                groupElement.MarkersColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.MarkersColor);
                groupElement.NegativeColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.NegativeColor);
                groupElement.SeriesColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.SeriesColor);

                groupElement.ManualMax = setting.ManualMax;
                groupElement.ManualMin = setting.ManualMin;

                groupElement.Low = setting.ShowLow;
                groupElement.High = setting.ShowHigh;
                groupElement.First = setting.ShowFirst;
                groupElement.Last = setting.ShowLast;
                groupElement.Negative = setting.ShowNegative;
                groupElement.Markers = setting.ShowMarkers;

                groupElement.DateAxis = setting.DateAxis;
                groupElement.DisplayHidden = setting.DisplayHidden;
                groupElement.DisplayXAxis = setting.DisplayXAxis;
                groupElement.RightToLeft = setting.RightToLeft;

                // The group type is read from the renderer rather than from the setting.
                groupElement.Type = ToSparklineTypeValue(item.Renderer);

                // A1 style is forced for all formula text in this group and restored in the
                // finally block. While it is in force, the R1C1 checks below evaluate to false.
                FarPoint.Win.Spread.Model.ReferenceStyle oldReferenceStyle = sheetView.ReferenceStyle;
                sheetView.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;

                try {
                    string formulaText = setting.Formula;
                    string sheetName = sheetView.SheetName;
                    //add the worksheet name to the formula and make sure it is in the format => worksheet_name!formula
                    if (!string.IsNullOrEmpty(formulaText) && !formulaText.Contains("!")) {
                        sheetName = "'" + sheetName + "'";
                        formulaText = sheetName + "!" + formulaText;
                    }
                    groupElement.Formula = formulaText;

                    groupElement.DisplayEmptyCellAs = ToDispBlanksAs(setting.DisplayEmptyCellsAs);
                    groupElement.LineWeight = setting.LineWeight;
                    groupElement.MaxAxisType = ToAxisMinMax(setting.MaxAxisType);
                    groupElement.MinAxisType = ToAxisMinMax(setting.MinAxisType);

                    // Null sparklines are skipped without advancing count, which leaves null slots
                    // at the end of the array.
                    if (item.Count > 0) {
                        groupElement.Sparklines = new CT_Sparklines();
                        groupElement.Sparklines.Sparkline = new CT_Sparkline[item.Count];
                        int count = 0;

                        foreach (FarPoint.Win.Spread.ExcelSparkline sparkline in item) {
                            if (sparkline != null) {
                                // The sparkline cell is shifted into export coordinates before it
                                // is used as the parse origin and as the written reference.
                                int row = sparkline.Row + headerRows;
                                int column = sparkline.Column + headerColumns;
                                groupElement.Sparklines.Sparkline[count] = new CT_Sparkline();
                                CT_Sparkline sparklineElement = groupElement.Sparklines.Sparkline[count];
                                formulaText = sparkline.Formula;
                                if (!string.IsNullOrEmpty(formulaText)) {
                                    Parser parser = new Parser();

                                    // All sheets' data models are supplied so that references into
                                    // other sheets can be parsed; without a spread control, only
                                    // this sheet is available.
                                    ArrayList sheets = new ArrayList();
                                    if (spreadControl != null) {
                                        for (int i = 0; i < spreadControl.Sheets.Count; i++) {
                                            sheets.Add(spreadControl.Sheets[i].DataModel);
                                        }
                                    }
                                    else {
                                        sheets.Add(sheetView.DataModel);
                                    }

                                    FarPoint.Win.Spread.Model.DefaultSheetDataModel dataModel = (sheetView.DataModel) as FarPoint.Win.Spread.Model.DefaultSheetDataModel;

                                    // Custom functions, names and tables come only from a
                                    // DefaultSheetDataModel; for any other model, null is passed.
                                    Hashtable customFunctions = (dataModel != null) ? dataModel.GetCustomFunctions() : null;
                                    Hashtable customNames = (dataModel != null) ? dataModel.GetCustomNames() : null;

                                    Hashtable tables = (dataModel != null) ? dataModel.GetAllTableData() : null;
                                    Expression expression = parser.Parse(formulaText, row, column, sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, customFunctions, customNames, sheets, tables);

                                    // Absolute positions inside the parsed reference are shifted
                                    // by the header counts. For example, a range at row 2, column
                                    // 0 with one header row and one header column moves to row 3,
                                    // column 1.
                                    expression = OffsetExpression(expression, sheetView, headerRows, headerColumns);

                                    formulaText = parser.Unparse(expression, row, column, sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);

                                    //add the worksheet name to the formula and make sure it is in the format => worksheet_name!formula
                                    if (!formulaText.Contains("!")) {
                                        sheetName = "'" + sheetView.SheetName + "'";
                                        formulaText = sheetName + "!" + formulaText;
                                    }
                                }
                                sparklineElement.Formula = formulaText;

                                cell = new CellExpression(row, column);
                                // The reference is unparsed at origin 0,0, so the text reflects
                                // the shifted row and column of the cell.
                                sparklineElement.ReferenceSequence = referenceParser.Unparse(cell, 0, 0, sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);

                                groupElement.Sparklines.Sparkline[count] = sparklineElement;
                                count++;
                            }

                        }
                    }
                }
                finally {
                    sheetView.ReferenceStyle = oldReferenceStyle;
                }


                sparklineGroups.sparklineGroup[index] = groupElement;
                index++;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns a new reference shifted by row and column when the expression itself is a cell or
    /// range, whether local or external. Counts, relative flags and the external source are carried
    /// over.
    /// </summary>
    private static Expression OffsetExpression(Expression expression, SheetView sheetview, int row, int column) {

        if (expression is CellExpression) {
            CellExpression cellreference = (CellExpression)expression;
            return new CellExpression(cellreference.Row + row, cellreference.Column + column
                    , cellreference.RowRelative, cellreference.ColumnRelative);
        }

        if (expression is RangeExpression) {
            RangeExpression rangeExpression = (RangeExpression)expression;
            return new RangeExpression(rangeExpression.Row + row, rangeExpression.Column + column,
                    rangeExpression.RowCount, rangeExpression.ColumnCount, rangeExpression.RowRelative,
                    rangeExpression.ColumnRelative);
        }
        if (expression is ExternalCellExpression) {
            ExternalCellExpression cellreference = (ExternalCellExpression)expression;
            return new ExternalCellExpression(cellreference.Source, cellreference.Row + row, cellreference.Column + column, cellreference.RowRelative,
                cellreference.ColumnRelative);
        }
        if (expression is ExternalRangeExpression) {
            ExternalRangeExpression rangeExpression = (ExternalRangeExpression)expression;
            return new ExternalRangeExpression(rangeExpression.Source, rangeExpression.Row + row, rangeExpression.Column + column,
                    rangeExpression.RowCount, rangeExpression.ColumnCount, rangeExpression.RowRelative,
                    rangeExpression.ColumnRelative);
        }

        // Any other expression is returned as is, including references nested inside it.
        return expression;
    }

    /// <summary>
    /// Shifts a CellRange in place: the column by the row header's column count under the first
    /// save flag, and the row by the column header's row count under the second.
    /// </summary>
    private void OffsetCellRange(CellRange cellRange, SheetView sheetView) {
        if (this.HasSaveFlag2()) {
            cellRange.Column = cellRange.Column + sheetView.RowHeaderColumnCount;
        }
        if (this.HasSaveFlag4()) {
            cellRange.Row = cellRange.Row + sheetView.ColumnHeaderRowCount;
        }
    }

    /// <summary>
    /// Converts the Spread axis type to the XML enum and falls back to group for any unlisted
    /// value.
    /// </summary>
    private ST_SparklineAxisMinMax ToAxisMinMax(SparklineAxisMinMax minmaxtype) {

        switch (minmaxtype) {
            case SparklineAxisMinMax.Custom:
                return ST_SparklineAxisMinMax.custom;
            case SparklineAxisMinMax.Group:
                return ST_SparklineAxisMinMax.group;
            case SparklineAxisMinMax.Individual:
                return ST_SparklineAxisMinMax.individual;
            default:
                return ST_SparklineAxisMinMax.group;
        }
    }

    /// <summary>
    /// Infers the XML type from the renderer class: a win/loss renderer exports as stacked, and any
    /// unrecognized or null renderer exports as line.
    /// </summary>
    private ST_SparklineType ToSparklineTypeValue(ISparklineRenderer sparklineRenderer) {
        if (sparklineRenderer is ColumnSparklineRenderer)
            return ST_SparklineType.column;
        if (sparklineRenderer is LineSparklineRenderer)
            return ST_SparklineType.line;
        if (sparklineRenderer is WinLossSparklineRenderer)
            return ST_SparklineType.stacked;
        return ST_SparklineType.line;
    }

    /// <summary>
    /// Inverse of ToDispBlanksAs: gap, span and zero map to Gaps, Connect and Zero, and any other
    /// value falls back to Gaps.
    /// </summary>
    private FarPoint.Win.Spread.Chart.EmptyValueStyle FromDispBlanksAs(ST_DispBlanksAs dispBlanksAs) {
        switch (dispBlanksAs) {
            case ST_DispBlanksAs.gap:
                return EmptyValueStyle.Gaps;
            case ST_DispBlanksAs.span:
                return EmptyValueStyle.Connect;
            case ST_DispBlanksAs.zero:
                return EmptyValueStyle.Zero;
            default:
                return EmptyValueStyle.Gaps;
        }

    }

    /// <summary>
    /// gap is also the fallback for any unlisted style, so an unknown value exports as gap.
    /// </summary>
    private ST_DispBlanksAs ToDispBlanksAs(FarPoint.Win.Spread.Chart.EmptyValueStyle emptyValueStyle) {
        switch (emptyValueStyle) {
            case EmptyValueStyle.Gaps:
                return ST_DispBlanksAs.gap;
            case EmptyValueStyle.Connect:
                return ST_DispBlanksAs.span;
            case EmptyValueStyle.Zero:
                return ST_DispBlanksAs.zero;
            default:
                return ST_DispBlanksAs.gap;
        }
    }

    #region --Chart
    /// <summary>
    /// Throws ArgumentException for a null item; any other object is accepted.
    /// </summary>
    public bool IsSupportedAnchorItem(Object item) {
        if (item == null)
        {
            throw new System.ArgumentException("item");
        }
        return true;
    }
    /// <summary>
    /// Returns fixed defaults: column 2 with X offset 12, row 2 with Y offset 22, and zero size and
    /// position.
    /// </summary>
    public void GetDefaultPositonAndSizeOfChart(out int column, out int offsetX, out int row, out int offsetY
           , out double sizeX, out double sizeY, out double xposition, out double yPosition) {
        column = 2;
        offsetX = 12;
        row = 2;
        offsetY = 22;
        sizeX = 0;
        sizeY = 0;
        xposition = 0;
        yPosition = 0;
    }
    /// <summary>
    /// Returns the same four numbers as the other overload, placed here in the x position, y
    /// position, width and height slots.
    /// </summary>
    public void GetDefaultPositonAndSizeOfChart(out double xPosition, out double yPosition, out double sizeX, out double sizeY) {
        xPosition = 2;
        yPosition = 12;
        sizeX = 2;
        sizeY = 22;
    }

    #endregion
}
