/*
 * Works out page geometry for printing a sheet and moves page setup values between a sheet's
 * PrintInfo and System.Drawing.Printing PageSettings. GetPrintCellBounds builds the paper
 * rectangle, takes the margins off it, and then the visible header bands, leaving the area where
 * cells are drawn. ApplyPageSettings and ApplyPaperSettings give LayoutCache override values
 * priority over the sheet's own settings. Page counts come from a PrintSheets pass run through
 * GetPageCount, and AddShapeToTree records the cell span that each shape covers in an R-tree.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UI;
using GrapeCity.Common;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Windows;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		/// <summary>
		/// Returns the cell area in hundredths of an inch, with zoomed header sizes taken off its
		/// top and left.
		/// </summary>
		internal RectangleF GetPrintCellBounds(SheetView sheetView)
		{
			PrintInfo printInfo = sheetView.PrintInfo;
			SpreadWorksheetAdapter formattingSheet = sheetView.Worksheet;
			GrapeCity.Spreadsheet.Printing.PaperSize paperSize = ((GrapeCity.Spreadsheet.Worksheet)formattingSheet).PageSetup.PaperSize;
			float num3;
			float num4;
			// When the paper size is -1, the PrintInfo default size is used; when it is 256, the
			// PrintInfo PaperSize is used; any other size is looked up through the worksheet.
			if (paperSize == (GrapeCity.Spreadsheet.Printing.PaperSize)(-1))
			{
				num3 = PrintInfo.DefaultPaperSize.Width;
				num4 = PrintInfo.DefaultPaperSize.Height;
			}
			else if (paperSize == (GrapeCity.Spreadsheet.Printing.PaperSize)256)
			{
				System.Drawing.Printing.PaperSize paperSize2 = printInfo.PaperSize;
				num3 = (float)paperSize2.Width;
				num4 = (float)paperSize2.Height;
			}
			else
			{
				GrapeCity.Drawing.Size val2 = formattingSheet.GetPaperDimensions(paperSize, 96);
				// The size is asked for at 96 dpi and scaled by 100/96 into hundredths of an inch,
				// so 816 becomes 850.
				num3 = (float)val2.Width * 100f / 96f;
				num4 = (float)val2.Height * 100f / 96f;
			}
			// Swapping width and height here means every later step works on the page as it will
			// be printed.
			if (printInfo.Orientation == PrintOrientation.Landscape)
			{
				float num5 = num3;
				num3 = num4;
				num4 = num5;
			}
			RectangleF rectangleF = new RectangleF(0f, 0f, num3, num4);
			PrintMargin margin = printInfo.Margin;
			float num6 = printInfo.CachedPrinterWidth;
			float num7 = printInfo.CachedPrinterHeight;
			// Each side uses the larger of its margin and the cached printer width or height. With
			// a page 850 wide, left and right margins of 75 and a cached width of 25, the width
			// comes to 700.
			float num8 = Math.Max(num6, margin.Left);
			float num9 = Math.Max(num7, margin.Top);
			float num10 = Math.Max(num6, (float)margin.Right);
			float num11 = Math.Max(num7, (float)margin.Bottom);
			// Clamping at zero keeps margins wider than the paper from producing a negative size.
			float a = Math.Max(0f, rectangleF.Width - num8 - num10);
			float b = Math.Max(0f, rectangleF.Height - num9 - num11);
			RectangleF rectangleF2 = new RectangleF(rectangleF.X + num8, rectangleF.Y + num9, a, b);
			float x = rectangleF2.X;
			float width = rectangleF2.Width;
			float num12 = rectangleF2.Y;
			float height = rectangleF2.Height;
			// A print zoom of 0 falls back to the sheet's on-screen zoom.
			float num13 = ((sheetView.PrintInfo.ZoomFactor == 0f) ? sheetView.ZoomFactor : sheetView.PrintInfo.ZoomFactor);
			if (sheetView.PrintInfo.GetShowColumnHeader(sheetView.EffectiveColumnHeaderVisible))
			{
				float num14 = 0f;
				int defaultColumnHeaderRowHeight = ActiveSkin.DefaultColumnHeaderRowHeight;
				for (int i = 0; i < sheetView.ColumnHeaderRowCount; i++)
				{
					// Hidden header rows add nothing; visible rows add their size, or the skin
					// default, times the zoom.
					float num15 = (float)((sheetView.ColumnHeaderRowAxisModel.GetVisible(i) ? sheetView.GetRowSizeOrDefault(i, defaultColumnHeaderRowHeight) : 0) * num13);
					num14 += num15;
				}
				num12 += num14;
				height -= num14;
			}
			if (sheetView.PrintInfo.GetShowRowHeader(sheetView.EffectiveRowHeaderVisible))
			{
				float num16 = 0f;
				int defaultRowHeaderColumnWidth = ActiveSkin.DefaultRowHeaderColumnWidth;
				for (int j = 0; j < sheetView.RowHeaderColumnCount; j++)
				{
					float num17 = (float)((sheetView.RowHeaderColumnAxisModel.GetVisible(j) ? sheetView.GetAxisSizeOrDefault(j, defaultRowHeaderColumnWidth) : 0) * num13);
					num16 += num17;
				}
				x += num16;
				width -= num16;
			}
			return new RectangleF(x, num12, width, height);
		}
		/// <summary>
		/// Turns the sheet into its index in Sheets and counts its pages through GetPageCount.
		/// </summary>
		private int GetSheetPageCount(SheetView sheet, bool showColumnHeaders, PrintDocument printDocument)
		{
			int index = Sheets.IndexOf(sheet);
			return GetPageCount(index, showColumnHeaders, printDocument);
		}
		/// <summary>
		/// Margins are in hundredths of an inch. They are turned into inches and then into 96-dpi
		/// pixels, rounding away from zero, so a left margin of 100 moves X by 96.
		/// </summary>
		private RectangleF DeflateByMargins(RectangleF layoutRectangle, PageSettings pageSettings)
		{
			layoutRectangle.X += (int)Math.Round(UnitConverter.InchesToPixels((double)pageSettings.Margins.Left / 100.0, 96), MidpointRounding.AwayFromZero);
			// Left and right are added together before rounding, so 50 and 50 take off 96 pixels,
			// while rounding each side on its own could give a different total.
			layoutRectangle.Width -= (int)Math.Round(UnitConverter.InchesToPixels((double)(pageSettings.Margins.Left + pageSettings.Margins.Right) / 100.0, 96), MidpointRounding.AwayFromZero);
			layoutRectangle.Y += (int)Math.Round(UnitConverter.InchesToPixels((double)pageSettings.Margins.Top / 100.0, 96), MidpointRounding.AwayFromZero);
			layoutRectangle.Height -= (int)Math.Round(UnitConverter.InchesToPixels((double)(pageSettings.Margins.Top + pageSettings.Margins.Bottom) / 100.0, 96), MidpointRounding.AwayFromZero);
			return layoutRectangle;
		}
		/// <summary>
		/// Copies orientation, margins, paper size and paper source. Color and grid settings are
		/// copied only when Excel-compatible printing is on.
		/// </summary>
		private void CopyPageSetup(SheetView sheet, PrintInfo printInfo)
		{
			bool excelCompatiblePrinting = Features.ExcelCompatiblePrinting;
			PrintInfo printInfo2 = sheet.PrintInfo;
			printInfo.Orientation = printInfo2.Orientation;
			printInfo.Margin = printInfo2.Margin;
			printInfo.PaperSize = printInfo2.PaperSize;
			printInfo.PaperSource = printInfo2.PaperSource;
			if (excelCompatiblePrinting)
			{
				printInfo.ShowColor = printInfo2.ShowColor;
				printInfo.ShowGrid = printInfo2.ShowGrid;
			}
		}
		internal void ApplyPageSettings(PageSettings pageSettings, SheetView sheet)
		{
			PrintInfo printInfo = sheet.PrintInfo;
			bool excelCompatiblePrinting = Features.ExcelCompatiblePrinting;
			// When an override exists, orientation comes from OverrideVisible and paper comes from
			// the cache defaults. Otherwise the entry for PrintSheetIndex and the sheet's
			// PrintInfo are used.
			if (LayoutCache.HasOverride())
			{
				pageSettings.Landscape = LayoutCache.OverrideVisible.Value;
				pageSettings.PaperSize = LayoutCache.DefaultPaperSize;
				pageSettings.PaperSource = LayoutCache.DefaultPaperSource;
			}
			else
			{
				pageSettings.Landscape = LayoutCache.SheetVisibility[PrintSheetIndex];
				pageSettings.PaperSize = printInfo.PaperSize;
				pageSettings.PaperSource = printInfo.PaperSource;
			}
			// Only the margins written into pageSettings are needed, so both out values are thrown
			// away.
			ApplyPrintMargins(pageSettings, printInfo, out var _, out var _);
			if (excelCompatiblePrinting)
			{
				pageSettings.Color = printInfo.ShowColor;
			}
		}
		/// <summary>
		/// Paper size and paper source each go by the same order: the cache override, then a
		/// non-null PrintInfo value, then the LayoutCache value.
		/// </summary>
		private void ApplyPaperSettings(PageSettings pageSettings, PrintInfo printInfo)
		{
			if (LayoutCache.HasOverride())
			{
				pageSettings.PaperSize = LayoutCache.DefaultPaperSize;
			}
			else if (printInfo.PaperSize != null)
			{
				pageSettings.PaperSize = printInfo.PaperSize;
			}
			else
			{
				pageSettings.PaperSize = LayoutCache.PaperSize;
			}
			if (LayoutCache.HasOverride())
			{
				pageSettings.PaperSource = LayoutCache.DefaultPaperSource;
			}
			else if (printInfo.PaperSource != null)
			{
				pageSettings.PaperSource = printInfo.PaperSource;
			}
			else
			{
				pageSettings.PaperSource = LayoutCache.PaperSource;
			}
		}
		private void AddShapeToTree(Graphics g, SheetView sheetView, SpreadDrawingContext dc, RTree<DrawingObject> itemList, IShape shape)
		{
			DrawingLayoutEngine val = (DrawingLayoutEngine)(object)((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Drawing;
			DrawingObject val2 = (DrawingObject)(object)shape;
			// The shape's display rectangle is turned into cells by moving from the origin by its
			// offset, which gives the top-left anchor, and then from that anchor by its size,
			// which gives the bottom-right.
			GrapeCity.Drawing.Rectangle displayRectangle = ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)val).GetDisplayRectangle((GrapeCity.Drawing.IDrawingContext)dc, val2);
			double num3 = GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi((GrapeCity.Drawing.IDrawingContext)dc);
			AnchorPoint anchorPoint = AnchorPoint.Origin;
			((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)val).MoveBy(ref anchorPoint, displayRectangle.X, displayRectangle.Y, num3, ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas);
			AnchorPoint anchorPoint2 = anchorPoint;
			((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)val).MoveBy(ref anchorPoint2, displayRectangle.Width, displayRectangle.Height, num3, ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.DisplayFormulas);
			// The cell span counts both ends, so a shape covering columns 2 to 4 is inserted 3
			// columns wide.
			itemList.Insert(anchorPoint.Column, anchorPoint.Row, anchorPoint2.Column - anchorPoint.Column + 1, anchorPoint2.Row - anchorPoint.Row + 1, val2);
		}
		/// <summary>
		/// Runs PrintSheets with an empty rectangle and the given row range, and returns its result
		/// as the page count.
		/// </summary>
		private int GetPageCount(int sheetIndex, bool showColumnHeaders, PrintDocument printDocument, int[] rowRange = null)
		{
			return PrintSheets(sheetIndex, showColumnHeaders, printDocument, System.Drawing.Rectangle.Empty, rowRange, null, -1);
		}
	}
}
