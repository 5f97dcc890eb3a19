/*
 * Converts a sheet's cell notes, image cells and drawing-container shapes into Excel shape arrays,
 * and adds imported Excel shapes back onto sheets. Each public method resolves its sheet the same
 * way: through spreadControl with MapSheetIndex when a control is present, otherwise activeSheet.
 * Notes are walked in model coordinates, mapped to view coordinates, and built one at a time by
 * AddNoteShape. The note result is cached per sheet index in deferredCells. Image cells come from
 * CollectImageCells as object[] entries {row, column, visible, image}, which
 * ExcelGetImageCellAsShape sizes, positions and converts with BuildExcelShape. ExcelSetShapeList
 * goes the other way, and sends each created shape to a camera list, to the deferred SheetShapes
 * map, or straight onto the sheet.
 */
using System;

using System.Collections;

using System.Collections.Generic;




using System.Drawing;

using System.Globalization;

using System.Linq;



using System.Security.Cryptography;

using System.Windows.Forms;

using FarPoint.Win;

using FarPoint.Win.Spread;

using FarPoint.Win.Spread.Model;

using FarPoint.Win.Spread.CellType;

using FarPoint.Win.Spread.DrawingSpace;

using FarPoint.Win.Spread.DrawingSpace.Internal;

using FarPoint.Excel;


using FarPoint.Excel.EntityClassLibrary.DrawingML;

using FarPoint.Win.Chart;






using System.Xml.Linq;

using GrapeCity.Spreadsheet.Win;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport , JalneFenRangeGroupSupport, JalneFenBiffRead8 , IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
	/// <summary>
	/// Builds the note shapes once per sheet index and stores the array in deferredCells, so a
	/// later call with the same index returns that stored array without walking the notes again.
	/// Notes are found only through the EnumNotes of a DefaultSheetDataModel or GroupDataModel.
	/// With any other data model the result is an empty array, and that empty array is cached too.
	/// </summary>
	public FarPoint.Excel.ExcelShape[] ExcelGetNoteAsShape(int sheetIndex)
	{
		object cached = deferredCells[sheetIndex];
		if (cached == null)
		{
			SheetView sheetView = null;
			if (spreadControl != null)
			{
				sheetView = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
			}
			else
			{
				sheetView = activeSheet;
			}
			ArrayList arrayList = new ArrayList();
			IOptimizedEnumerationSupport2 optimizedEnumerationSupport2 = null;
			DefaultSheetDataModel defaultSheetDataModel = sheetView.DataModel as DefaultSheetDataModel;
			if (defaultSheetDataModel == null)
			{
				GroupDataModel groupDataModel = sheetView.DataModel as GroupDataModel;
				if (groupDataModel != null)
				{
					optimizedEnumerationSupport2 = groupDataModel.EnumNotes;
				}
			}
			else
			{
				optimizedEnumerationSupport2 = defaultSheetDataModel.EnumNotes;
			}
			if (optimizedEnumerationSupport2 != null)
			{
				// Passing -1 starts before the first note row, and a result of -1 ends the walk.
				// Columns inside each row are walked the same way.
				int modelRow = optimizedEnumerationSupport2.NextNonEmptyRow(-1);
				while (modelRow != -1)
				{
					// Both coordinate forms are passed on because AddNoteShape reads note text,
					// style and indicator by view index, but looks up the stored note by model
					// index.
					int viewRowFromModelRow = sheetView.GetViewRowFromModelRow(modelRow);
					int modelColumn = optimizedEnumerationSupport2.NextNonEmptyColumnInRow(modelRow, -1);
					while (modelColumn != -1)
					{
						int viewColumnFromModelColumn = sheetView.GetViewColumnFromModelColumn(modelColumn);
						AddNoteShape(sheetView, arrayList, viewRowFromModelRow, viewColumnFromModelColumn, modelRow, modelColumn);
						modelColumn = optimizedEnumerationSupport2.NextNonEmptyColumnInRow(modelRow, modelColumn);
					}
					modelRow = optimizedEnumerationSupport2.NextNonEmptyRow(modelRow);
				}
			}
			FarPoint.Excel.ExcelShape[] result = (FarPoint.Excel.ExcelShape[])arrayList.ToArray(typeof(FarPoint.Excel.ExcelShape));
			deferredCells.Add(sheetIndex, result);
			return result;
		}
		return (FarPoint.Excel.ExcelShape[])cached;
	}

	/// <summary>
	/// Adds at most one shape for the cell, and nothing when its note text is null or empty. Under
	/// an IMapper data model, a note whose row is negative is dropped. A cell covered by a span it
	/// does not start is also dropped, so a merged range exports its note only from its top-left
	/// cell, sized to the whole span.
	/// </summary>
	private void AddNoteShape(SheetView sheet, ArrayList list, int rowIndex, int columnIndex, int modelRowIndex, int modelColumnIndex)
	{
		string text = sheet.GetNote(rowIndex, columnIndex);
		if (!string.IsNullOrEmpty(text))
		{
			CellNote cellNote = sheet.NotesContainer.FindNoteAt(modelRowIndex, modelColumnIndex);
			NoteStyle noteStyle = sheet.GetNoteStyle(rowIndex, columnIndex);
			// Popup and popup-sticky notes may have no stored note object, so one is built
			// from the text.
			if (cellNote == null && (noteStyle == NoteStyle.PopupNote || noteStyle == NoteStyle.PopupStickyNote))
			{
				cellNote = sheet.CreateCellNote(rowIndex, columnIndex, modelRowIndex, modelColumnIndex, text);
			}

			// This check comes after a popup note may have been created, so that note is tested as
			// well.
			if (sheet.DataModel is IMapper && cellNote != null && cellNote.row < 0)
			{
				return;
			}
			ISheetSpanModel spanModel = sheet.SpanModel;
			int rowSpan = 1;
			int columnSpan = 1;
			if (spanModel != null)
			{
				// The span model is queried in view coordinates only when every bit of the mask
				// 136 is set in saveFlags; otherwise model coordinates are used.
				bool useViewCoordinates = (saveFlags & (ExcelSaveFlags)136) == (ExcelSaveFlags)136;
				int spanRow = (useViewCoordinates ? rowIndex : modelRowIndex);
				int spanColumn = (useViewCoordinates ? columnIndex : modelColumnIndex);
				System.Collections.IEnumerator enumerator = spanModel.GetEnumerator(spanRow, spanColumn, 1, 1);
				if (enumerator != null)
				{
					enumerator.Reset();
					while (enumerator.MoveNext())
					{
						FarPoint.Win.Spread.Model.CellRange cellRange = enumerator.Current as FarPoint.Win.Spread.Model.CellRange;
						if (cellRange != null)
						{
							// A span that starts above or left of this cell means the cell lies
							// inside another cell's span. Example: a 2x2 span at (2,3) drops the
							// note at (3,4), but gives the note at (2,3) rowSpan 2 and columnSpan
							// 2.
							if (cellRange.Row < spanRow || cellRange.Column < spanColumn)
							{
								cellNote = null;
								break;
							}
							rowSpan = cellRange.RowCount;
							columnSpan = cellRange.ColumnCount;
						}
					}
				}
			}
			if (cellNote != null)
			{
				NoteIndicatorPosition noteIndicatorPosition = sheet.Cells[rowIndex, columnIndex].NoteIndicatorPosition;
				// CreateNoteShape can return null, and only a non-null shape reaches the list.
				ExcelNoteShape excelNoteShape = CreateNoteShape(cellNote, sheet, noteIndicatorPosition, rowSpan, columnSpan, noteStyle);
				if (excelNoteShape != null)
				{
					list.Add(excelNoteShape);
				}
			}
		}
	}

	/// <summary>
	/// Turns each collected image cell into a borderless rectangle whose background is the cell
	/// image, placed by summing row heights and column widths. Unlike notes, nothing is cached, so
	/// every call rebuilds the shapes. The visible flag in each entry is not read here, so hidden
	/// cells still produce shapes.
	/// </summary>
	public FarPoint.Excel.ExcelShape[] ExcelGetImageCellAsShape(int sheetIndex)
	{
		SheetView sheetView = null;
		if (spreadControl != null)
		{
			sheetView = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
		}
		else
		{
			sheetView = activeSheet;
		}
	    
		ArrayList imageTypeInfoFromRowAndColumn = CollectImageCells(MapSheetIndex(sheetIndex));
		ArrayList arrayList = new ArrayList();
		// The counter is shared by all cells in one call and skips any name already taken by a
		// shape on the sheet. If ImageCell2 exists, the first cell becomes ImageCell3 and the next
		// ImageCell4.
		int shapeNumber = 2;
		for (int i = 0; i < imageTypeInfoFromRowAndColumn.Count; i++)
		{
			RectangleShape rectangleShape = new RectangleShape();
			rectangleShape.ShapeOutlineThickness = 0f;
			int row = (int)((object[])imageTypeInfoFromRowAndColumn[i])[0];
			int column = (int)((object[])imageTypeInfoFromRowAndColumn[i])[1];
			int width = 0;
			int height = 0;
			int defaultWidth = 0;
			int defaultHeight = 0;
			int rowHeight = 0;
			int columnWidth = 0;
			// Only the top-left cell of a span sums every spanned row and column. Any other cell
			// uses its own size. Example: spanned rows of 0 and 30 give height 30 and
			// defaultHeight 20+30=50.
			FarPoint.Win.Spread.Model.CellRange spanCell = sheetView.GetSpanCell(row, column);
			if (spanCell != null && spanCell.Row == row && spanCell.Column == column)
			{
				for (int j = spanCell.Row; j < spanCell.Row + spanCell.RowCount; j++)
				{
					rowHeight = sheetView.Models.RowAxis.GetSize(sheetView.GetModelRowFromViewRow(j));
					height += rowHeight;
					defaultHeight += ((rowHeight != 0) ? rowHeight : 20);
				}
				for (int k = spanCell.Column; k < spanCell.Column + spanCell.ColumnCount; k++)
				{
					columnWidth = sheetView.Models.ColumnAxis.GetSize(sheetView.GetModelColumnFromViewColumn(k));
					width += columnWidth;
					defaultWidth += ((columnWidth != 0) ? columnWidth : 60);
				}
			}
			else
			{
				columnWidth = sheetView.Models.ColumnAxis.GetSize(sheetView.GetModelColumnFromViewColumn(column));
				rowHeight = sheetView.Models.RowAxis.GetSize(sheetView.GetModelRowFromViewRow(row));
				width = columnWidth;
				height = rowHeight;
				defaultWidth = ((columnWidth != 0) ? columnWidth : 60);
				defaultHeight = ((rowHeight != 0) ? rowHeight : 20);
			}
			// A total of zero falls back to the default sums, in which each zero row counts as 20
			// and each zero column as 60. A single cell in a zero-height row therefore gets height
			// 20.
			if (height == 0)
			{
				height = defaultHeight;
			}
			if (width == 0)
			{
				width = defaultWidth;
			}
			// Cells one pixel or smaller in either direction produce no shape, which also keeps
			// the later width-1 and height-1 from reaching zero.
			if (width > 1 && height > 1)
			{
				// The offset is the sum of all rows above, with zero rows counted as 20. The shape
				// is then moved one pixel down and right and shrunk by one in each direction.
				// Columns are handled the same way with 60.
				int top = 0;
				for (int l = 0; l < row; l++)
				{
					rowHeight = sheetView.GetRowHeightInternal(l, false);
					top += ((rowHeight != 0) ? rowHeight : 20);
				}
				rectangleShape.Top = top + 1;
				int left = 0;
				for (int m = 0; m < column; m++)
				{
					columnWidth = sheetView.GetColumnWidthCore(m, false);
					left += ((columnWidth != 0) ? columnWidth : 60);
				}
				rectangleShape.Left = left + 1;
				rectangleShape.Width = width - 1;
				rectangleShape.Height = height - 1;
				rectangleShape.BackgroundImage = new Picture((Image)((object[])imageTypeInfoFromRowAndColumn[i])[3]);
				ImageCellType imageCellType = sheetView.GetCellType(row, column) as ImageCellType;
				// The render style overrides the size. Normal uses the image's own size, Stretch
				// and Tile fill the cell, and StretchAndScale fits the image while keeping its
				// aspect ratio. Example: a 100x50 cell and a 200x50 image give scaleX 0.5, scaleY
				// 1 and scale 0.5, so the shape is 99x24. Any other style keeps the width-1 and
				// height-1 set above.
				if (imageCellType != null && rectangleShape.BackgroundImage != null)
				{
					rectangleShape.BackgroundImage.Style = imageCellType.Style;
					switch (imageCellType.Style)
					{
						case RenderStyle.Normal:
							rectangleShape.Width = rectangleShape.BackgroundImage.Image.Width;
							rectangleShape.Height = rectangleShape.BackgroundImage.Image.Height;
							break;
						case RenderStyle.Stretch:
						case RenderStyle.Tile:
							rectangleShape.Width = width - 1;
							rectangleShape.Height = height - 1;
							break;
						case RenderStyle.StretchAndScale:
							double scaleX = (double)width / (double)rectangleShape.BackgroundImage.Image.Width;
							double scaleY = (double)height / (double)rectangleShape.BackgroundImage.Image.Height;
							double scale = Math.Min(scaleX, scaleY);
							rectangleShape.Width = (int)((double)rectangleShape.BackgroundImage.Image.Width * scale) - 1;
							rectangleShape.Height = (int)((double)rectangleShape.BackgroundImage.Image.Height * scale) - 1;
							break;
					}
				}
				string name;
				do
				{
					name = "ImageCell" + shapeNumber++.ToString(CultureInfo.InvariantCulture);
				}
				while (sheetView.GetShape(name) != null);
				rectangleShape.Name = name;
				// The anchor is built from the final width and height, so it has to come after the
				// style switch.
				rectangleShape.ShapeLocator = CreateCellAnchor(sheetView, row, column, spanCell, rectangleShape.Width, rectangleShape.Height);
				FarPoint.Excel.ExcelShape excelShape = BuildExcelShape(rectangleShape, sheetView, false, true, sheetIndex);
				if (excelShape != null)
				{
					// Tiled images are marked as picture fill. Every image shape is set not to
					// move or size with cells, and is tagged with its source row, column and the
					// unmapped sheet index.
					if (imageCellType != null && imageCellType.Style == RenderStyle.Tile)
					{
						excelShape.FillType = MsoFillType.MSO_FILL_PICTURE;
					}
					excelShape.Anchor = AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS;
					excelShape.ConvertedFromImageCellType = true;
					excelShape.ImageCellTypeColumn = column;
					excelShape.ImageCellTypeRow = row;
					excelShape.ImageCellTypeSheetIndex = sheetIndex;
					arrayList.Add(excelShape);
				}
			}
		}
		return (FarPoint.Excel.ExcelShape[])arrayList.ToArray(typeof(FarPoint.Excel.ExcelShape));
	}

	/// <summary>
	/// Converts each PSShape in the sheet's drawing container with CreateExcelShape. Objects that
	/// are not PSShape, null results and chart shapes are left out.
	/// </summary>
	public FarPoint.Excel.ExcelShape[] ExcelGetExcelShape(int sheetIndex)
	{
		SheetView sheetView = null;
		if (spreadControl != null)
		{
			sheetView = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
		}
		else
		{
			sheetView = activeSheet;
		}
		ArrayList arrayList = new ArrayList();
		Elements containedObjects = sheetView.DrawingContainer.ContainedObjects;
		for (int i = 0; i < containedObjects.Count; i++)
		{
			PSShape pSShape = containedObjects[i] as PSShape;
			if (pSShape != null)
			{
				FarPoint.Excel.ExcelShape excelShape = CreateExcelShape(pSShape, sheetView, sheetIndex);
				if (excelShape != null && !(excelShape is ExcelChartShape))
				{
					arrayList.Add(excelShape);
				}
			}
		}
		return (FarPoint.Excel.ExcelShape[])arrayList.ToArray(typeof(FarPoint.Excel.ExcelShape));
	}

	/// <summary>
	/// Adds imported shapes to the sheet and returns true whenever it returns. A null list changes
	/// nothing. Entries with IsGroup set are passed over here. An exception still propagates, after
	/// the finally block has run.
	/// </summary>
	public bool ExcelSetShapeList(int sheetIndex, FarPoint.Excel.ExcelShape[] list)
	{
		try
		{
			if (list == null)
			{
				return true;
			}
			SheetView sheetView = null;
			if (spreadControl != null)
			{
				sheetView = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
			}
			else
			{
				sheetView = activeSheet;
			}
			for (int i = 0; i < list.Length; i++)
			{
				bool isShape = !list[i].IsGroup;
				bool hasParent = list[i].Parent != null;
				if (isShape)
				{
					CellAnchor rotationInformation;
					PSShape pSShape = CreateShape(list[i], sheetView, sheetIndex, out rotationInformation);
					// Camera shapes are not added to the sheet here. They are collected per sheet
					// name in cameraShapesBySheet, and the list for a name is created when its
					// first camera shape arrives.
					if (pSShape is SpreadCameraShape)
					{
						List<SpreadCameraShape> cameraShapes = null;
						if (cameraShapesBySheet.ContainsKey(sheetView.SheetName))
						{
							cameraShapes = (List<SpreadCameraShape>)cameraShapesBySheet[sheetView.SheetName];
						}
						else
						{
							cameraShapes = new List<SpreadCameraShape>();
							cameraShapesBySheet.Add(sheetView.SheetName, cameraShapes);
						}
						cameraShapes.Add((SpreadCameraShape)pSShape);
					}
					else
					{
						// When open flag 8 or 4 is set and the shape does not both move and size
						// with cells, it is held per sheet in SheetShapes instead of being added
						// now.
						if (pSShape != null && (IsOpenFlag8Set() || IsOpenFlag4Set()) && (!pSShape.DynamicMove || !pSShape.DynamicSize))
						{
							if (!SheetShapes.ContainsKey(sheetView))
							{
								SheetShapes[sheetView] = new List<PSShape>();
							}
							SheetShapes[sheetView].Add(pSShape);
						}
						else
						{
							// AddShapeUniquely reports whether the shape was actually added. A
							// newly added visible shape outside the scrollable range is hidden
							// with SetVisibleSilently. If that shape is rotated and moves with
							// cells, its cell bounds are first recomputed from the rotation
							// information.
							bool added = WorkbookWriter.AddShapeUniquely(sheetView, pSShape);
							if (pSShape != null && added && pSShape.Visible && !sheetView.DrawingContainer.IsInScrollableRange(pSShape, rotationInformation))
							{
								if (pSShape.RotationAngle != 0f && pSShape.DynamicMove)
								{
									pSShape.ShapeLocator = sheetView.DrawingContainer.UpdateShapeCellBounds(pSShape, rotationInformation);
								}
								pSShape.SetVisibleSilently(false);
							}
							else if (added && pSShape != null && pSShape.DynamicMove && pSShape.Visible && rotationInformation != null && hasParent)
							{
								pSShape.ShapeLocator = sheetView.DrawingContainer.UpdateShapeCellBounds(pSShape, rotationInformation);
							}
						}
					}
				}
			}
		}
		finally
		{
			// pageCount returns to 0 on every exit, including the null-list return and exceptions.
			pageCount = 0;
		}
		return true;
	}

	/// <summary>
	/// Gathers image cells as object[] {row, column, row-and-column visible, image}, with any
	/// WrappedValue unwrapped to its NewValue before GetImage. The index is used on Sheets
	/// directly, so callers pass an already mapped index. hasRowMapping chooses between the
	/// three-pass style-enumerator path and a per-row scan.
	/// </summary>
	private ArrayList CollectImageCells(int sheetIndex)
	{
		SheetView sheetView = this.spreadControl != null ? this.spreadControl.Sheets[sheetIndex] : this.activeSheet;
		ArrayList arrayList = new ArrayList();
		bool hasRowMapping = sheetView.RowIndexes != null && sheetView.RowIndexes.PopulatedEnd > 0;
		WorksheetStyleEnumerator worksheetStyleEnumerator = null;
		if (!hasRowMapping)
		{
			int rowCount = sheetView.RowCount;
			int columnCount = sheetView.ColumnCount;
			// Keyed by Point(row, column), so each cell has at most one entry across the three
			// passes. The guards around Add matter because Dictionary.Add throws on a duplicate
			// key.
			Dictionary<Point, object[]> dictionary = new Dictionary<Point, object[]>();
			// Pass one covers columns whose column style renders as ImageCellType, checking every
			// row of such a column for an image value.
			WorksheetStyleEnumerator worksheetStyleEnumerator2 = sheetView.Worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
			while (worksheetStyleEnumerator2.MoveNext())
			{
				GrapeCity.Spreadsheet.StyleFormat currentStyleFormat = worksheetStyleEnumerator2.CurrentStyleFormat;
				ImageCellType imageCellType = CellPainter.GetRenderer(ref currentStyleFormat) as ImageCellType;
				if (imageCellType != null)
				{
					for (int i = 0; i < rowCount; i++)
					{
						object obj = sheetView.GetValue(i, worksheetStyleEnumerator2.ColumnIndex);
						if (obj is WrappedValue)
						{
							obj = ((WrappedValue)obj).NewValue;
						}
						Image image = ImageCellType.GetImage(obj);
						if (image != null)
						{
							bool rowVisible = sheetView.GetRowVisible(i);
							bool columnVisible = sheetView.GetColumnVisible(worksheetStyleEnumerator2.ColumnIndex);
							dictionary.Add(new Point(i, worksheetStyleEnumerator2.ColumnIndex), new object[]
							{
								i,
								worksheetStyleEnumerator2.ColumnIndex,
								rowVisible && columnVisible,
								image
							});
						}
					}
				}
			}
			// Pass two covers image-styled rows and skips cells that pass one already recorded.
			worksheetStyleEnumerator2 = sheetView.Worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
			while (worksheetStyleEnumerator2.MoveNext())
			{
				GrapeCity.Spreadsheet.StyleFormat currentStyleFormat = worksheetStyleEnumerator2.CurrentStyleFormat;
				ImageCellType imageCellType2 = CellPainter.GetRenderer(ref currentStyleFormat) as ImageCellType;
				if (imageCellType2 != null)
				{
					for (int j = 0; j < columnCount; j++)
					{
						Point key = new Point(worksheetStyleEnumerator2.RowIndex, j);
						object[] value;
						if (!dictionary.TryGetValue(key, out value))
						{
							object obj2 = sheetView.GetValue(worksheetStyleEnumerator2.RowIndex, j);
							if (obj2 is WrappedValue)
							{
								obj2 = ((WrappedValue)obj2).NewValue;
							}
							Image image2 = ImageCellType.GetImage(obj2);
							if (image2 != null)
							{
								bool rowVisible2 = sheetView.GetRowVisible(worksheetStyleEnumerator2.RowIndex);
								bool columnVisible2 = sheetView.GetColumnVisible(j);
								dictionary.Add(key, new object[]
								{
									worksheetStyleEnumerator2.RowIndex,
									j,
									rowVisible2 && columnVisible2,
									image2
								});
							}
						}
					}
				}
			}
			bool hasStyledImages = dictionary.Count > 0;
			// Pass three visits each styled cell. Any earlier entry is removed and re-added only
			// when the cell's own style is an image type, reusing the stored image and visible
			// flag. So an earlier entry for a cell whose own style is not an image type is
			// dropped.
			worksheetStyleEnumerator = sheetView.Worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Everything);
			while (worksheetStyleEnumerator.MoveNext())
			{
				Image image3 = null;
				GrapeCity.Spreadsheet.StyleFormat currentStyleFormat = worksheetStyleEnumerator.CurrentStyleFormat;

				ImageCellType imageCellType2 = CellPainter.GetRenderer(ref currentStyleFormat) as ImageCellType;
				Point key2 = new Point(worksheetStyleEnumerator.RowIndex, worksheetStyleEnumerator.ColumnIndex);
				object[] array = null;
				if (hasStyledImages && dictionary.TryGetValue(key2, out array))
				{
					dictionary.Remove(key2);
				}
				if (imageCellType2 != null)
				{
					if (array != null)
					{
						image3 = (Image)array[3];
					}
					else
					{
						object obj3 = sheetView.GetValue(worksheetStyleEnumerator.RowIndex, worksheetStyleEnumerator.ColumnIndex);
						if (obj3 is WrappedValue)
						{
							obj3 = ((WrappedValue)obj3).NewValue;
						}
						image3 = ImageCellType.GetImage(obj3);
					}
				}
				if (image3 != null)
				{
					bool visible;
					if (array == null)
					{
						bool rowVisible3 = sheetView.GetRowVisible(worksheetStyleEnumerator.RowIndex);
						bool columnVisible3 = sheetView.GetColumnVisible(worksheetStyleEnumerator.ColumnIndex);
						visible = (rowVisible3 && columnVisible3);
					}
					else
					{
						visible = (bool)array[2];
					}
					dictionary.Add(key2, new object[]
					{
						worksheetStyleEnumerator.RowIndex,
						worksheetStyleEnumerator.ColumnIndex,
						visible,
						image3
					});
				}
			}
			// Entries are copied out in the dictionary's enumeration order.
			foreach (object[] array2 in dictionary.Values)
			{
				arrayList.Add(array2);
			}
		}
		else
		{
			// With row mapping, every view row is scanned. An IOptimizedEnumerationSupport style
			// model skips unused model rows and yields only non-empty columns through
			// NextNonEmptyColumnInRow. Any other style model visits every column from 0 to
			// ColumnCount-1. Here only a cell-level ImageCellType renderer counts.
			for (int k = 0; k < sheetView.RowCount; k++)
			{
				int modelRowFromViewRow = sheetView.GetModelRowFromViewRow(k);
				if (!(sheetView.StyleModel is IOptimizedEnumerationSupport) || sheetView.StyleModel.IsRowUsed(modelRowFromViewRow))
				{
					bool rowVisible4 = sheetView.GetRowVisible(k);
					int column = -1;
					bool moreColumns = true;
					do
					{
						if (sheetView.StyleModel is IOptimizedEnumerationSupport)
						{
							IOptimizedEnumerationSupport optimizedEnumerationSupport = (IOptimizedEnumerationSupport)sheetView.StyleModel;
							column = optimizedEnumerationSupport.NextNonEmptyColumnInRow(modelRowFromViewRow, column);
							if (-1 == column)
							{
								moreColumns = false;
							}
						}
						else
						{
							column++;
							if (column >= sheetView.ColumnCount)
							{
								moreColumns = false;
							}
						}
						if (moreColumns)
						{
							Image image4 = null;
							ImageCellType imageCellType3 = sheetView.Cells[k, column].Renderer as ImageCellType;
							if (imageCellType3 != null)
							{
								object obj4 = sheetView.Cells[k, column].Value;
								if (obj4 is WrappedValue)
								{
									obj4 = ((WrappedValue)obj4).NewValue;
								}
								image4 = ImageCellType.GetImage(obj4);
							}
							bool columnVisible4 = sheetView.GetColumnVisible(column);
							if (image4 != null)
							{
								arrayList.Add(new object[]
								{
									k,
									column,
									rowVisible4 && columnVisible4,
									image4
								});
							}
						}
					}
					while (moreColumns);
				}
			}
		}
		// In Standard export mode, whole image-styled rows and columns are scanned as well. Cells
		// whose own renderer is ImageCellType are skipped, and in the column pass cells in
		// ImageCellType rows are skipped too.
		if (this.ExportMode == ExportMode2.Standard)
		{
			if (!hasRowMapping)
			{
				worksheetStyleEnumerator = sheetView.Worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
				// Without row mapping, the loop follows the row-style enumerator: it starts at its
				// first RowIndex and stops when MoveNext fails or the index leaves the range 0 to
				// RowCount-1. With mapping, rows 0 to RowCount-1 are walked in order, skipping
				// rows that ICellStyleQuery reports as having no row style.
				worksheetStyleEnumerator.MoveNext();
			}
			ICellStyleQuery styleModel = sheetView.StyleModel as ICellStyleQuery;
			int row = hasRowMapping ? 0 : worksheetStyleEnumerator.RowIndex;
			while (row >= 0 && row < sheetView.RowCount)
			{
				ImageCellType imageCellType4;
				int rowIndex;
				if (!hasRowMapping)
				{
					rowIndex = worksheetStyleEnumerator.RowIndex;
					GrapeCity.Spreadsheet.StyleFormat currentStyleFormat = worksheetStyleEnumerator.CurrentStyleFormat;
					imageCellType4 = CellPainter.GetRenderer(ref currentStyleFormat) as ImageCellType;
				}
				else
				{
					rowIndex = sheetView.GetModelRowFromViewRow(row);
					if (styleModel != null && !styleModel.HasRowGotRowStyle(rowIndex))
					{
						row++;
						continue;
					}
					imageCellType4 = (sheetView.Rows[row].Renderer as ImageCellType);
				}
				if (imageCellType4 != null)
				{
					bool rowVisible5 = sheetView.GetRowVisible(row);
					for (int l = 0; l < sheetView.ColumnCount; l++)
					{
						if (!(sheetView.Cells[row, l].Renderer is ImageCellType))
						{
							bool columnVisible5 = sheetView.GetColumnVisible(l);
							object obj5 = sheetView.Cells[row, l].Value;
							if (obj5 is WrappedValue)
							{
								obj5 = ((WrappedValue)obj5).NewValue;
							}
							Image image5 = ImageCellType.GetImage(obj5);
							if (image5 != null)
							{
								arrayList.Add(new object[]
								{
									row,
									l,
									rowVisible5 && columnVisible5,
									image5
								});
							}
						}
					}
				}
				if (hasRowMapping)
				{
					row++;
				}
				else if (!worksheetStyleEnumerator.MoveNext())
				{
					break;
				}
				else
				{
					row = worksheetStyleEnumerator.RowIndex;
				}
			}

			// Columns follow the same scheme, driven by ColumnIndexes and the column-style
			// enumerator.
			bool hasColumnMapping = sheetView.ColumnIndexes.PopulatedEnd > 0;
			if (!hasColumnMapping)
			{
				worksheetStyleEnumerator = sheetView.Worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
				worksheetStyleEnumerator.MoveNext();
			}
			int column = hasColumnMapping ? 0 : worksheetStyleEnumerator.ColumnIndex;
			while (column >= 0 && column < sheetView.ColumnCount)
			{
				bool columnVisible6 = sheetView.GetColumnVisible(column);
				ImageCellType imageCellType4;
				if (!hasColumnMapping)
				{
					column = worksheetStyleEnumerator.ColumnIndex;
					GrapeCity.Spreadsheet.StyleFormat currentStyleFormat = worksheetStyleEnumerator.CurrentStyleFormat;
					imageCellType4 = CellPainter.GetRenderer(ref currentStyleFormat) as ImageCellType;
				}
				else
				{
					imageCellType4 = (sheetView.Columns[column].Renderer as ImageCellType);
				}
				if (imageCellType4 != null)
				{
					for (int m = 0; m < sheetView.RowCount; m++)
					{
						// Both the cell and the row renderer are checked, so cells that are
						// image-typed at cell or row level are not taken from this column pass.
						if (!(sheetView.Cells[m, column].Renderer is ImageCellType) && !(sheetView.Rows[m].Renderer is ImageCellType))
						{
							bool rowVisible6 = sheetView.GetRowVisible(m);
							object obj6 = sheetView.Cells[m, column].Value;
							if (obj6 is WrappedValue)
							{
								obj6 = ((WrappedValue)obj6).NewValue;
							}
							Image image6 = ImageCellType.GetImage(obj6);
							if (image6 != null)
							{
								arrayList.Add(new object[]
								{
									m,
									column,
									rowVisible6 && columnVisible6,
									image6
								});
							}
						}
					}
				}
				if (hasColumnMapping)
				{
					column++;
				}
				else if (!worksheetStyleEnumerator.MoveNext())
				{
					break;
				}
				else
				{
					column = worksheetStyleEnumerator.ColumnIndex;
				}
			}
		}
		// The result may be empty. Callers read element 0 as row, 1 as column and 3 as the image.
		return arrayList;
	}

}
