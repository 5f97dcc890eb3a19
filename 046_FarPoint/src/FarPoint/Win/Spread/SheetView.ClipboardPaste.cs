/*
 * Pastes clipboard data into the sheet and, for cut and copy, snapshots conditional formats and
 * data validations into a CellInfoRange. It also finds and clears cells whose formatter hides text
 * as a password. The public ClipboardPaste overloads chain down: no options becomes All, no data
 * object becomes the system clipboard, and no selection becomes the active cell, ending in
 * PasteInternal with lightCallback false. PasteInternal either hands the whole paste to the
 * worksheet's own Paste, or may build a LegacyClipboardPasteCommand from a MemoryStream on the
 * clipboard before calling PasteClipboardData. On cut, both snapshot helpers also strip their data
 * from the source block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{
		/// <summary>
		/// A TextCellType counts as a password formatter when its PasswordChar is not the null
		/// character; any other IFormatter2 answers through ContainsPassword; null or any other
		/// formatter gives false. The TextCellType test runs first, so for that type only
		/// PasswordChar decides.
		/// </summary>
		private bool IsPasswordFormatter(IFormatter formatter)
		{
			if (formatter != null)
			{
				if (formatter is TextCellType)
				{
					TextCellType textCellType2 = formatter as TextCellType;
					return textCellType2.PasswordChar > '\0';
				}
				if (formatter is IFormatter2)
				{
					IFormatter2 formatter2 = formatter as IFormatter2;
					return formatter2.ContainsPassword;
				}
			}
			return false;
		}

		private bool IsPasswordCell(int row, int column)
		{
			IFormatter formatter;
			if (styleModel is WorksheetStyleModel)
			{
				((WorksheetStyleModel)styleModel).GetCompositeCellType(row, column, -1, out var _, out formatter);
			}
			else
			{
				StyleInfo styleInfo = new StyleInfo();
				styleModel.GetCompositeInfo(row, column, row % styleModel.AltRowCount, styleInfo);
				formatter = styleInfo.Formatter;
			}
			return IsPasswordFormatter(formatter);
		}

		/// <summary>
		/// The caller gets back clones taken before any change, plus each format's runtime ID in
		/// runtimeIds. Every format is removed from the model, and only those with cells left
		/// outside the cut block are added back, with their ranges trimmed.
		/// </summary>
		private void ReinsertConditionalFormats(IConditionalFormattingModel model, int row, int column, int rowCount, int columnCount, ref ConditionalFormatting[] formattings, ref int[] runtimeIds, int count)
		{
			ConditionalFormatting[] array = new ConditionalFormatting[count];
			List<CellRange>[] array2 = new List<CellRange>[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = formattings[i].CloneInternal(false);
				runtimeIds[i] = formattings[i].runtimeId;
				// A null or empty result means the whole format lay inside the block, so its entry
				// in array2 stays null and it is not re-added.
				List<CellRange> list = CellRangeConverter2.ExcludeBlockFromRanges(formattings[i].RangesInternal, row, column, rowCount, columnCount, RowCount, ColumnCount);
				if (list != null && list.Count != 0)
				{
					array2[i] = list;
				}
			}
			FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = ReferenceStyle;
			// Formats are re-added while the sheet is switched to R1C1; the finally block restores
			// the caller's style even if AddFormatting throws.
			ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			try
			{
				for (int j = 0; j < count; j++)
				{
					model.Remove(formattings[j]);
					if (array2[j] != null)
					{
						formattings[j].SetRanges(array2[j], true);
						// IgnoreRuntimeID is set only for the duration of AddFormatting and then
						// cleared again.
						formattings[j].IgnoreRuntimeID = true;
						(model as SheetConditionalFormattingModel).AddFormatting(false, formattings[j], true);
						formattings[j].IgnoreRuntimeID = false;
					}
				}
			}
			finally
			{
				ReferenceStyle = referenceStyle;
			}
			// The caller gets the clones taken before the ranges were changed, so it keeps the
			// full original ranges. The model holds the originals, now trimmed to the ranges that
			// CellRangeConverter2.ExcludeBlockFromRanges returned.
			formattings = array;
		}

		/// <summary>
		/// Stores one snapshot per runtime validation found in the block. If none are found,
		/// info.DataValidationInfos is left unchanged. Built-in validations also store their two
		/// formulas, asked for with true and false, relative to the top-left cell of their ranges.
		/// </summary>
		private void CopyDataValidationsToInfo(bool isCut, int firstRow, int firstColumn, int rowCount, int columnCount, CellInfoRange info)
		{
			List<DataValidation> list = ValidationsInternal?.Find(firstRow, firstColumn, rowCount, columnCount, DataValidationEnum.Runtime);
			if (list == null || list.Count == 0)
			{
				return;
			}
			DataValidationSnapshot[] array = new DataValidationSnapshot[list.Count];
			int num = 0;
			// The source block comes from info's anchor; when the anchor row or column is -1, the
			// matching count is -1 as well.
			CellRange cellRange = new CellRange(info.AnchorRow, info.AnchorColumn, (info.AnchorRow == -1) ? (-1) : info.RowCount, (info.AnchorColumn == -1) ? (-1) : info.ColumnCount);
			int row = cellRange.Row;
			int column = cellRange.Column;
			foreach (DataValidation item in list)
			{
				if (item is BuiltInDataValidation)
				{
					BuiltInDataValidation builtInDataValidation = (BuiltInDataValidation)item;
					Reference[] rangeRefs = item.GetRangeRefs();
					int topRow;
					int leftColumn;
					if (isCut)
					{
						List<CellRange> list2 = new List<CellRange>();
						for (int i = 0; i < rangeRefs.Length; i++)
						{
							CellRange cellRange2 = new CellRange(rangeRefs[i]);
							// On cut, each range is clipped to the block. For example, a range
							// with Row 2 and RowCount 8 (rows 2 to 9) against a block with Row 5
							// and RowCount 2 gives rows 5 to 6, a count of 2.
							if (cellRange2.Intersects(cellRange))
							{
								int num2 = Math.Max(cellRange2.Row, row);
								int num3 = Math.Max(cellRange2.Column, column);
								int num4 = Math.Min(cellRange2.Row + cellRange2.RowCount - 1, cellRange.Row + cellRange.RowCount - 1);
								int num5 = Math.Min(cellRange2.Column + cellRange2.ColumnCount - 1, cellRange.Column + cellRange.ColumnCount - 1);
								CellRange item2 = new CellRange(num2, num3, num4 - num2 + 1, num5 - num3 + 1);
								list2.Add(item2);
							}
						}
						// A cut validation with no overlap gets no snapshot, so fewer snapshots
						// than validations are written and the last array entries stay null.
						if (list2.Count == 0)
						{
							continue;
						}
						rangeRefs = CellRangeConverter2.ToReferenceArray(list2);
						GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(rangeRefs, out topRow, out leftColumn);
					}
					else
					{
						GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(rangeRefs, out topRow, out leftColumn);
					}
					string formula = builtInDataValidation.GetFormula(true, topRow, leftColumn);
					string formula2 = builtInDataValidation.GetFormula(false, topRow, leftColumn);
					array[num++] = new DataValidationSnapshot(item.CloneIncludeRangesAndDataValidators(), formula, formula2);
				}
				else
				{
					array[num++] = new DataValidationSnapshot(item.CloneIncludeRangesAndDataValidators(), null, null);
				}
			}
			info.DataValidationInfos = array;
			// On cut, the validations are cleared from the source block. The block is then widened
			// for borders and invalidated so that it repaints.
			if (isCut)
			{
				ValidationsInternal.ClearRange(firstRow, firstColumn, rowCount, columnCount, true);
				CellRange cellRange3 = CellRangeConverter2.ExpandRangeForBorder(new CellRange(firstRow, firstColumn, rowCount, columnCount));
				InvalidateRange(cellRange3.Row, cellRange3.Column, cellRange3.RowCount, cellRange3.ColumnCount, 0, 0);
			}
		}

		/// <summary>
		/// Does nothing while the sheet is loading or when Find returns null. Otherwise it fills
		/// info with cloned formats, their runtime IDs and the sheet name.
		/// </summary>
		private void SaveConditionalFormatting(bool isCut, int row, int column, int rowCount, int columnCount, CellInfoRange info)
		{
			if (IsLoading)
			{
				return;
			}
			IConditionalFormattingModel conditionalFormatting = ConditionalFormatting;
			ConditionalFormatting[] array = conditionalFormatting.Find(row, column, rowCount, columnCount);
			if (array == null)
			{
				return;
			}
			int num = array.Length;
			int[] array2 = new int[num];
			// On cut with a SheetConditionalFormattingModel, the formats are also trimmed out of
			// the source block in the model.
			if (isCut)
			{
				if (conditionalFormatting is SheetConditionalFormattingModel)
				{
					ReinsertConditionalFormats(conditionalFormatting, row, column, rowCount, columnCount, ref array, ref array2, num);
				}
				else
				{
					// When cutting with any other model, the formats are only cloned, and the runtime
					// IDs are left at zero.
					for (int i = 0; i < num; i++)
					{
						array[i] = array[i].CloneInternal(true);
					}
				}
			}
			else
			{
				// On copy, the formats are cloned with true and the model is left untouched.
				for (int j = 0; j < num; j++)
				{
					array[j] = array[j].CloneInternal(true);
					array2[j] = array[j].runtimeId;
				}
			}
			info.ConditionalFormattings = array;
			info.RuntimeIDs = array2;
			info.SheetName = SheetName;
		}

		/// <summary>
		/// Clears, with the Formulas and ArrayMember options, every cell in the reference whose
		/// formatter is a password formatter and that has no expression.
		/// </summary>
		internal void ClearPasswordCells(Worksheet sheet, Reference reference)
		{
			WorksheetStyleEnumerator worksheetStyleEnumerator = new WorksheetStyleEnumerator(sheet, WorksheetStyleEnumerator.Filter.Everything);
			int row = reference.Row;
			int row2 = reference.Row2;
			int column = reference.Column;
			int column2 = reference.Column2;
			// A -1 row or column stands for full columns or rows and is widened to the sheet's
			// extent; on a 100-row sheet the rows become 0 to 99.
			if (row == -1)
			{
				row = 0;
				row2 = ((WorksheetBase)sheet).RowCount - 1;
			}
			if (column == -1)
			{
				column = 0;
				column2 = ((WorksheetBase)sheet).ColumnCount - 1;
			}
			worksheetStyleEnumerator.SetRange(row, column, row2, column2);
			while (worksheetStyleEnumerator.MoveNext())
			{
				worksheetStyleEnumerator.GetCurrentExtendData(out var styleExtendData, out var numberFormatExtendData);
				CellPainter.GetCellType(styleExtendData, numberFormatExtendData, out var formatter);
				if (IsPasswordFormatter(formatter) && ((WorksheetBase)sheet).GetExpression(worksheetStyleEnumerator.RowIndex, worksheetStyleEnumerator.ColumnIndex) == null)
				{
					sheet.Clear(worksheetStyleEnumerator.RowIndex, worksheetStyleEnumerator.ColumnIndex, 1, 1, ManipulationOptions.Formulas | ManipulationOptions.ArrayMember);
				}
			}
		}

		public void ClipboardPaste()
		{
			ClipboardPaste(ClipboardPasteOptions.All);
		}

		/// <summary>
		/// Normalizes line endings and drops a single trailing CRLF before counting, so that a
		/// final line break does not add a row. Both counts are then raised to at least 1, which
		/// also covers empty text.
		/// </summary>
		internal string PrepareClipboardText(ClipboardPasteOptions pasteOption, string text, ref int rowCount, ref int columnCount)
		{
			text = SpreadSerializer.NormalizeLineEndings(text);
			if (text.EndsWith("\r\n"))
			{
				text = text.Remove(text.Length - "\r\n".Length);
			}
			SpreadSerializer.CountTextDimensions(text, ref rowCount, ref columnCount);
			if (rowCount < 1)
			{
				rowCount = 1;
			}
			if (columnCount < 1)
			{
				columnCount = 1;
			}
			return text;
		}

		public void ClipboardPaste(ClipboardPasteOptions pasteOption)
		{
			ClipboardPaste(pasteOption, Clipboard.GetDataObject());
		}

		public void ClipboardPaste(ClipboardPasteOptions pasteOption, IDataObject data)
		{
			// With no selection, the paste target is a 1x1 range at the active cell.
			CellRange selection = GetSelection(0);
			if (selection == null)
			{
				ClipboardPaste(pasteOption, data, new CellRange(activeRow, activeColumn, 1, 1));
			}
			else
			{
				ClipboardPaste(pasteOption, data, selection);
			}
		}

		public void ClipboardPaste(ClipboardPasteOptions pasteOption, IDataObject data, CellRange cellRange)
		{
			PasteInternal(pasteOption, data, cellRange, false);
		}

		internal void PasteInternal(ClipboardPasteOptions pasteOption, IDataObject data, CellRange cellRange, bool lightCallback)
		{
			MemoryStream memoryStream = null;
			LegacyClipboardPasteCommand legacyClipboardPasteCommand = null;
			RalraNo ralraNo = GetFirstOwnerSpread();
			if (ralraNo != null)
			{
				// With RichClipboard on and no light callback, the worksheet does the paste into
				// the range, or into the active cell when the range is null, and returns. On this
				// path pasteOption and data are not used.
				if (!lightCallback && ralraNo.Features.RichClipboard)
				{
					IWorksheet worksheet = this.worksheet;
					if (cellRange != null)
					{
						worksheet.Paste(worksheet.Cells[cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2], false);
						return;
					}
					worksheet.Paste(worksheet.Cells[ActiveRowIndex, ActiveColumnIndex], false);
					return;
				}
				else if ((ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
				{
					// A legacy command is considered only for All or Formatting. Whole rows or
					// columns (a -1 row or column) add RowColumnManipulationOptions, and
					// BaseManipulationOptions is always added.
					if (pasteOption == ClipboardPasteOptions.All || pasteOption == ClipboardPasteOptions.Formatting)
					{
						ManipulationOptions manipulationOptions = ((pasteOption == ClipboardPasteOptions.Formatting) ? ManipulationOptions.Formatting : ManipulationOptions.All);
						if (cellRange.Row == -1 || cellRange.Column == -1)
						{
							manipulationOptions |= RowColumnManipulationOptions;
						}
						manipulationOptions |= BaseManipulationOptions;
						// This step reads the system clipboard again rather than the data
						// argument.
						IDataObject dataObject = Clipboard.GetDataObject();
						if (dataObject.GetDataPresent(typeof(MemoryStream).FullName))
						{
							memoryStream = (MemoryStream)dataObject.GetData(typeof(MemoryStream).FullName);
						}
						// The command is created only when a MemoryStream is on the clipboard;
						// otherwise it stays null.
						legacyClipboardPasteCommand = ((memoryStream != null) ? new LegacyClipboardPasteCommand((Worksheet)Worksheet, cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, manipulationOptions, memoryStream) : null);
					}
				}
			}
			// Every path that does not return above ends here, passing -1 for both indices and the
			// legacy command and stream, either of which may be null.
			PasteClipboardData(pasteOption, data, cellRange, -1, -1, true, legacyClipboardPasteCommand, memoryStream, out var _, false, false, default(ManipulationOptions));
		}

		/// <summary>
		/// Starts the engine's import mode when start is true, and stops it otherwise.
		/// </summary>
		private void SetImportMode(FormulaEngine engine, bool start)
		{
			if (start)
			{
				engine.StartImporting();
			}
			else
			{
				engine.StopImporting();
			}
		}

		/// <summary>
		/// Starts the engine's export mode when start is true, and stops it through StopExportting
		/// otherwise.
		/// </summary>
		private void SetExportMode(FormulaEngine engine, bool start)
		{
			if (start)
			{
				engine.StartExporting();
			}
			else
			{
				engine.StopExportting();
			}
		}
	}
}
