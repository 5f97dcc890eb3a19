/*
 * Implements the notes, tag, error text, spans, style names, note-indicator appearance and
 * formulas of a cell object that can cover a rectangle of view positions, from viewrow, viewcolumn
 * to viewrow2, viewcolumn2. Most public properties forward to an internal virtual core. Getters
 * read only the first position. Most setters walk the rectangle, call IsValid for each position,
 * and then write to the data, span or style model at rowField and columnField. Style values go
 * either through extend data keyed by style id or through a loaded direct StyleInfo, depending on
 * useExtendData. Formula writes hold back change events on a default data model and recalculate
 * once at the end.
 */
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
namespace FarPoint.Win.Spread
{
	public partial class Cell
	{
		/// <summary>
		/// Parses text with the number-format formatter attached to the cell's style id and stores
		/// the result as the cell value. It returns false, changing nothing, when there is no style
		/// model, no extend data, extend data of another type, no formatter, or a formatter that
		/// reports "Text" as unsupported. It returns true only after SetValue has run.
		/// </summary>
		private bool TrySetParsedValue(ISheetDataModel sheetDataModel, string text, WorksheetStyleModel styleModel, int row, int column)
		{
			if (styleModel != null && ExtendDataStore.TryGetNumberFormatExtendData(styleModel.GetStyleId(row, column), out ISpreadWinNumberFormatExtendData data))
			{
				NumberFormatExtendData ap = data as NumberFormatExtendData;
				if (ap != null)
				{
					IFormatter formatter = ap.Formatter;
					if (formatter == null || (formatter is IPropertyAllowedSupport && !((IPropertyAllowedSupport)(object)formatter).IsPropertySupported("Text")))
					{
						return false;
					}
					string text2 = string.Empty;
					IFormatProvider formatProvider = null;
					// The formatter's current parse format is saved into text2 and formatProvider
					// and then cleared, so the parse below starts without a leftover format from
					// an earlier cell.
					if (formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
					{
						IParseFormatSupport parseFormatSupport = (IParseFormatSupport)(object)formatter;
						parseFormatSupport.GetParseFormat(row, column, ref text2, ref formatProvider);
						parseFormatSupport.SetParseFormat(row, column, string.Empty, null);
					}
					object value = formatter.Parse(text);
					// After parsing, the format the formatter now holds is read into text3 and
					// formatProvider2. The formatter gets back its saved format, and the parsed
					// format is stored on the style model for this cell. Without a parse-format
					// formatter, the style model's entry for the cell is cleared instead.
					if (formatter is IParseFormatSupport && styleModel != null)
					{
						IParseFormatSupport parseFormatSupport2 = (IParseFormatSupport)(object)formatter;
						IParseFormatSupport parseFormatSupport3 = styleModel;
						string text3 = string.Empty;
						IFormatProvider formatProvider2 = null;
						parseFormatSupport2.GetParseFormat(row, column, ref text3, ref formatProvider2);
						parseFormatSupport2.SetParseFormat(row, column, text2, formatProvider);
						parseFormatSupport3.SetParseFormat(row, column, text3, formatProvider2);
					}
					else if (styleModel != null)
					{
						IParseFormatSupport parseFormatSupport4 = styleModel;
						parseFormatSupport4.SetParseFormat(row, column, string.Empty, null);
					}
					sheetDataModel.SetValue(row, column, value);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the editor and formatter that apply to the cell. When formatWithValue is set and
		/// the style model is a worksheet style model, after a group model is unwrapped to its
		/// Target, the result comes from the sheet's style format through CellPainter and is kept
		/// in the styleFormat field. Otherwise a composite StyleInfo is built, and the
		/// alternating-row index is viewrow modulo AltRowCount; for example, viewrow 5 with
		/// AltRowCount 2 uses index 1.
		/// </summary>
		private void GetEditorAndFormatter(ISheetStyleModel customStyleModel, bool formatWithValue, out IEditor editor, out IFormatter formatter)
		{
			if (formatWithValue)
			{
				if (this.isGroupStyle)
				{
					customStyleModel = (ISheetStyleModel)((GroupStyleModel)customStyleModel).Target;
				}
				if (customStyleModel is WorksheetStyleModel)
				{
					styleFormat = sheetView.GetStyleFormat(viewrow, viewcolumn);
					editor = CellPainter.GetEditor(ref styleFormat);
					formatter = CellPainter.GetFormatter(ref styleFormat);
					return;
				}
			}
			StyleInfo styleInfo = new StyleInfo();
			customStyleModel.GetCompositeInfo(this.rowField, this.columnField, viewrow % customStyleModel.AltRowCount, styleInfo);
			editor = styleInfo.Editor;
			formatter = styleInfo.Formatter;
		}

		/// <summary>
		/// During CodeDom serialization, a cell whose 1-by-1 range lies in an array formula is not
		/// written as a plain formula, because FormulaArray covers it. In every other case the
		/// formula is written only when it is non-empty.
		/// </summary>
		internal bool ShouldSerializeFormula()
		{
			IsValid(viewrow, viewcolumn);
			SpreadWorksheet2 bz = GetWorksheet();
			if (IsInCodeDomSerialize && bz != null && bz.ContainArrayFormula(this.rowField, this.columnField, 1, 1))
			{
				return false;
			}
			return !string.IsNullOrEmpty(Formula);
		}

		/// <summary>
		/// FormulaArray is written everywhere except in CodeDom serialization.
		/// </summary>
		internal bool ShouldSerializeFormulaArray()
		{
			return !IsInCodeDomSerialize;
		}

		/// <summary>
		/// Worksheet data models give their own worksheet, and a column-footer cell over an
		/// aggregation model gives the footer sheet. Any other model gives null, which makes
		/// ShouldSerializeFormula skip its array-formula check.
		/// </summary>
		internal SpreadWorksheet2 GetWorksheet()
		{
			ISheetDataModel dataModel = GetDataModel();
			if (dataModel is WorksheetDataModel)
			{
				return ((WorksheetDataModel)(object)dataModel)._worksheet;
			}
			if (columnFooter && dataModel is AggregationDataModel)
			{
				return ((AggregationDataModel)(object)dataModel).footerSheet;
			}
			return null;
		}

		[FpDescriptionAttribute("Cell.ErrorText")]
		[TypeConverter(typeof(StringConverter))]
		[DefaultValue(null)]
		public string ErrorText
		{
			get
			{
				return ErrorTextCore;
			}
			set
			{
				ErrorTextCore = value;
			}
		}

		/// <summary>
		/// The getter returns null when the first position is not valid or the data model has no
		/// error-text support. The setter does nothing on such a model, and for each valid position
		/// it writes only when the stored text differs.
		/// </summary>
		internal virtual string ErrorTextCore
		{
			get
			{
				if (IsValid(viewrow, viewcolumn) && GetDataModel() is IErrorTextSupport)
				{
					return ((IErrorTextSupport)(object)GetDataModel()).GetCellErrorText(this.rowField, this.columnField);
				}
				return null;
			}
			set
			{
				IErrorTextSupport errorTextSupport = GetDataModel() as IErrorTextSupport;
				if (errorTextSupport != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j) && value != errorTextSupport.GetCellErrorText(this.rowField, this.columnField))
							{
								errorTextSupport.SetCellErrorText(this.rowField, this.columnField, value);
							}
						}
					}
				}
			}
		}

		[FpDescriptionAttribute("Cell.Tag")]
		[TypeConverter(typeof(StringConverter))]
		[DefaultValue(null)]
		public object Tag
		{
			get
			{
				return TagValue;
			}
			set
			{
				TagValue = value;
			}
		}

		/// <summary>
		/// Returns null for an invalid position. The setter writes value to every valid position of
		/// the rectangle, including null.
		/// </summary>
		internal virtual object TagValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					return GetDataModel().GetTag(this.rowField, this.columnField);
				}
				return null;
			}
			set
			{
				ISheetDataModel dataModel = GetDataModel();
				if (dataModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								dataModel.SetTag(this.rowField, this.columnField, value);
							}
						}
					}
				}
			}
		}

		[FpDescriptionAttribute("Cell.Note")]
		[DefaultValue("")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string Note
		{
			get
			{
				return NoteText;
			}
			set
			{
				NoteText = value;
			}
		}

		/// <summary>
		/// A missing note and an invalid position both read as an empty string, never null.
		/// </summary>
		internal virtual string NoteText
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					ISheetDataModel dataModel = GetDataModel();
					string note = dataModel.GetNote(this.rowField, this.columnField);
					if (note == null)
					{
						return string.Empty;
					}
					return note;
				}
				return string.Empty;
			}
			set
			{
				ISheetDataModel dataModel = GetDataModel();
				if (dataModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								dataModel.SetNote(this.rowField, this.columnField, value);
								// Note display is refreshed right away only for body cells, never
								// for the sheet corner, headers or footer, and only when
								// AutoUpdateNotes is on.
								if (!sheetCorner && !rowheader && !columnheader && !columnFooter && sheetView.AutoUpdateNotes)
								{
									sheetView.UpdateNotes(i, j, false);
								}
							}
						}
					}
				}
			}
		}

		[FpDescriptionAttribute("Cell.ColumnSpan")]
		[DefaultValue(1)]
		public int ColumnSpan
		{
			get
			{
				return ColumnSpanValue;
			}
			set
			{
				ColumnSpanValue = value;
			}
		}

		/// <summary>
		/// The getter returns the span width only when a span is anchored at this cell. A cell that
		/// sits inside someone else's span reads 1.
		/// </summary>
		internal virtual int ColumnSpanValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					ISheetSpanModel sheetSpanModel = GetSpanModel();
					CellRange cellRange = sheetSpanModel.Find(this.rowField, this.columnField);
					if (cellRange != null && cellRange.Row == this.rowField && cellRange.Column == this.columnField)
					{
						return cellRange.ColumnCount;
					}
				}
				return 1;
			}
			set
			{
				// Zero and negative values are ignored. A span found for the cell counts only if
				// it is anchored here; otherwise the cell is treated as unspanned.
				if (IsValid(viewrow, viewcolumn) && 0 < value)
				{
					ISheetSpanModel sheetSpanModel = GetSpanModel();
					CellRange cellRange = sheetSpanModel.Find(this.rowField, this.columnField);
					if (cellRange != null && (cellRange.Row != this.rowField || cellRange.Column != this.columnField))
					{
						cellRange = null;
					}
					// Setting 1 on a span that is one row high removes the span. A taller span
					// keeps its rows and narrows to one column in the next branch.
					if (value == 1 && cellRange != null && cellRange.RowCount == 1)
					{
						sheetSpanModel.Remove(this.rowField, this.columnField);
						return;
					}
					// Before the resized span is added, any span anchored inside the new rectangle
					// is removed, and the row count is kept. For example, a span at (2,3) of 2
					// rows and 1 column set to 3 clears anchors in rows 2 to 3 and columns 3 to 5,
					// then adds a 2-by-3 span.
					if (cellRange != null && cellRange.ColumnCount != value)
					{
						// While the designer loads, the owning area is grown first so that the
						// span fits inside its columns.
						if (sheetView.DesignMode && sheetView.isLoading)
						{
							EnsureColumnCount(this.columnField, value);
						}
						RemoveSpanRange(sheetSpanModel, this.rowField, this.columnField, this.rowField + cellRange.RowCount - 1, this.columnField + value - 1);
						sheetSpanModel.Add(this.rowField, this.columnField, cellRange.RowCount, value);
						return;
					}
					// A cell with no span gets a new one row high. Setting 1 on an unspanned cell
					// does nothing.
					if (value != 1)
					{
						if (sheetView.DesignMode && sheetView.isLoading)
						{
							EnsureColumnCount(this.columnField, value);
						}
						int num = (cellRange == null) ? 1 : cellRange.RowCount;
						RemoveSpanRange(sheetSpanModel, this.rowField, this.columnField, this.rowField + num - 1, this.columnField + value - 1);
						sheetSpanModel.Add(this.rowField, this.columnField, num, value);
					}
				}
			}
		}

		/// <summary>
		/// Grows the column count of the area this cell belongs to, checked in the order column
		/// header, footer, row header, sheet corner, body, so that it reaches column plus
		/// columnCount. For example, column 3 with count 4 makes at least 7 columns. The count is
		/// never shrunk.
		/// </summary>
		private void EnsureColumnCount(int column, int columnCount)
		{
			if (columnheader && column + columnCount > sheetView.ColumnHeader.Columns.Count)
			{
				sheetView.ColumnHeader.Columns.Count = column + columnCount;
				return;
			}
			if (columnFooter && column + columnCount > sheetView.ColumnFooter.Columns.Count)
			{
				sheetView.ColumnFooter.Columns.Count = column + columnCount;
				return;
			}
			if (rowheader && this.columnField + columnCount > sheetView.RowHeaderColumnCount)
			{
				sheetView.RowHeaderColumnCount = column + columnCount;
				return;
			}
			if (sheetCorner && column + columnCount > sheetView.SheetCorner.ColumnCount)
			{
				sheetView.SheetCorner.ColumnCount = column + columnCount;
				return;
			}
			if (!sheetCorner && !rowheader && !columnheader && !columnFooter && column + columnCount > sheetView.ColumnCount)
			{
				sheetView.ColumnCount = column + columnCount;
			}
		}

		/// <summary>
		/// Works like EnsureColumnCount for rows: the owning area's row count grows to at least row
		/// plus rowCount, and it is never reduced.
		/// </summary>
		private void EnsureRowCount(int row, int rowCount)
		{
			if (columnheader && row + rowCount > sheetView.ColumnHeaderRowCount)
			{
				sheetView.ColumnHeaderRowCount = row + rowCount;
				return;
			}
			if (sheetCorner && row + rowCount > sheetView.SheetCorner.RowCount)
			{
				sheetView.SheetCorner.RowCount = row + rowCount;
				return;
			}
			if (columnFooter && row + rowCount > sheetView.ColumnFooter.RowCount)
			{
				sheetView.ColumnFooter.RowCount = row + rowCount;
				return;
			}
			if (rowheader && row + rowCount > sheetView.RowHeader.Rows.Count)
			{
				sheetView.RowHeader.Rows.Count = row + rowCount;
				return;
			}
			if (!sheetCorner && !rowheader && !columnheader && !columnFooter && row + rowCount > sheetView.RowCount)
			{
				sheetView.RowCount = row + rowCount;
			}
		}

		/// <summary>
		/// Both corners are inclusive, and Remove is called once for every cell in the rectangle,
		/// so any span anchored inside it is dropped.
		/// </summary>
		internal void RemoveSpanRange(ISheetSpanModel spanModel, int row1, int column1, int row2, int column2)
		{
			for (int i = row1; i <= row2; i++)
			{
				for (int j = column1; j <= column2; j++)
				{
					spanModel.Remove(i, j);
				}
			}
		}

		[DefaultValue(1)]
		[FpDescriptionAttribute("Cell.RowSpan")]
		public int RowSpan
		{
			get
			{
				return RowSpanValue;
			}
			set
			{
				RowSpanValue = value;
			}
		}

		/// <summary>
		/// Mirrors ColumnSpanValue with rows and columns swapped. Only a span anchored at this cell
		/// reports its height; every other case reads 1.
		/// </summary>
		internal virtual int RowSpanValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					ISheetSpanModel sheetSpanModel = GetSpanModel();
					CellRange cellRange = sheetSpanModel.Find(this.rowField, this.columnField);
					if (cellRange != null && cellRange.Row == this.rowField && cellRange.Column == this.columnField)
					{
						return cellRange.RowCount;
					}
				}
				return 1;
			}
			set
			{
				if (IsValid(viewrow, viewcolumn) && 0 < value)
				{
					ISheetSpanModel sheetSpanModel = GetSpanModel();
					CellRange cellRange = sheetSpanModel.Find(this.rowField, this.columnField);
					if (cellRange != null && (cellRange.Row != this.rowField || cellRange.Column != this.columnField))
					{
						cellRange = null;
					}
					// Setting 1 removes a span only when it is one column wide. A wider span keeps
					// its columns, and its row count is set to 1 below.
					if (value == 1 && cellRange != null && cellRange.ColumnCount == 1)
					{
						sheetSpanModel.Remove(this.rowField, this.columnField);
						return;
					}
					if (cellRange != null && cellRange.RowCount != value)
					{
						if (sheetView.DesignMode && sheetView.isLoading)
						{
							EnsureRowCount(this.rowField, value);
						}
						// The rectangle being cleared uses the new row count and the existing
						// column count, so spans anchored anywhere in the area the resized span
						// will cover are removed first.
						RemoveSpanRange(sheetSpanModel, this.rowField, this.columnField, this.rowField + value - 1, this.columnField + cellRange.ColumnCount - 1);
						sheetSpanModel.Add(this.rowField, this.columnField, value, cellRange.ColumnCount);
						return;
					}
					if (value != 1)
					{
						if (sheetView.DesignMode && sheetView.isLoading)
						{
							EnsureRowCount(this.rowField, value);
						}
						int num = (cellRange == null) ? 1 : cellRange.ColumnCount;
						RemoveSpanRange(sheetSpanModel, this.rowField, this.columnField, this.rowField + value - 1, this.columnField + num - 1);
						sheetSpanModel.Add(this.rowField, this.columnField, value, num);
					}
				}
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[FpDescriptionAttribute("Cell.StyleName")]
		[DefaultValue("")]
		[TypeConverter(typeof(StyleNameConverter))]
		public string StyleName
		{
			get
			{
				return StyleNameValue;
			}
			set
			{
				StyleNameValue = value;
			}
		}

		/// <summary>
		/// Reads only the name assigned directly to the cell, not an inherited one. It is empty
		/// when the style model cannot hold named styles or the position is invalid.
		/// </summary>
		internal virtual string StyleNameValue
		{
			get
			{
				ISheetStyleModel customStyleModel = GetStyleModel();
				if (IsValid(viewrow, viewcolumn) && customStyleModel is INamedStyleSupport)
				{
					return ((INamedStyleSupport)(object)customStyleModel).GetDirectName(this.rowField, this.columnField);
				}
				return string.Empty;
			}
			set
			{
				ISheetStyleModel customStyleModel = GetStyleModel();
				if (customStyleModel is INamedStyleSupport)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								((INamedStyleSupport)(object)customStyleModel).SetDirectName(this.rowField, this.columnField, value);
							}
						}
					}
				}
			}
		}

		[TypeConverter(typeof(ParentStyleNameConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[FpDescriptionAttribute("Cell.ParentStyleName")]
		public string ParentStyleName
		{
			get
			{
				return ParentStyleNameValue;
			}
			set
			{
				ParentStyleNameValue = value;
			}
		}

		/// <summary>
		/// With extend data, the parent name comes from the StyleExtendData for the cell's style
		/// id, and it is empty when none is set. Without extend data, the direct style is loaded
		/// first, but only for a valid position.
		/// </summary>
		internal virtual string ParentStyleNameValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (this.useExtendData)
					{
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out SpreadWinExtendData data))
						{
							StyleExtendData an = data as StyleExtendData;
							if (an != null && an.HasParent())
							{
								return an.Parent;
							}
						}
						return string.Empty;
					}
					LoadDirectStyle();
				}
				return this.styleInfo.Parent;
			}
			set
			{
				if (this.useExtendData)
				{
					// For a multi-cell object, each valid cell is handled on its own. Existing
					// extend data is cloned before it changes, and SetExtendData returns the id
					// that ApplyStyleId then swaps in for the old one. When the parent already
					// matches, the old id is applied unchanged.
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									StyleExtendData an = null;
									int num = GetStyleId();
									int num2 = num;
									if (ExtendDataStore.TryGetExtendData(num, out SpreadWinExtendData data))
									{
										an = (data as StyleExtendData);
										if (!an.HasParent() || an.Parent != value)
										{
											an = an.CloneInternal() as StyleExtendData;
											an.Parent = value;
											num2 = ExtendDataStore.SetExtendData(num, an, false);
										}
									}
									else
									{
										an = new StyleExtendData();
										an.Parent = value;
										num2 = ExtendDataStore.SetExtendData(num, an, false);
									}
									sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, num, num2, GetStyleModel(), this.isGroupStyle, 1024, false, false, true);
								}
							}
						}
						return;
					}
					// For a single rectangle, one modifier carries the new parent with flag 1024.
					// When view indexes exist it is applied per cell at model coordinates;
					// otherwise it is applied once over the whole view rectangle.
					StyleExtendData iWinExtendData = new StyleExtendData
					{
						Parent = value
					};
					StyleExtendModifier modifier = new StyleExtendModifier(iWinExtendData, 1024);
					if (sheetView.HasViewIndexes)
					{
						GrapeCity.Spreadsheet.Worksheet worksheet = GetTargetWorksheet();
						for (int k = viewrow; k <= viewrow2; k++)
						{
							for (int l = viewcolumn; l <= viewcolumn2; l++)
							{
								if (IsValid(k, l))
								{
									worksheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
								}
							}
						}
						return;
					}
					GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
				}
				else
				{
					// The direct-style path loads, changes and saves the style for each valid
					// position, so the save must follow the load every time.
					for (int m = viewrow; m <= viewrow2; m++)
					{
						for (int n = viewcolumn; n <= viewcolumn2; n++)
						{
							if (IsValid(m, n))
							{
								LoadDirectStyle();
								this.styleInfo.Parent = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		[FpDescriptionAttribute("Cell.NoteIndicatorColor")]
		public Color NoteIndicatorColor
		{
			get
			{
				return BackColor2;
			}
			set
			{
				BackColor2 = value;
			}
		}

		/// <summary>
		/// Same lookup as ParentStyleNameValue. When no extend data has a color set,
		/// StyleExtendData.DefaultNoteIndicatorColor is returned.
		/// </summary>
		internal virtual Color BackColor2
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (this.useExtendData)
					{
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out SpreadWinExtendData data))
						{
							StyleExtendData an = data as StyleExtendData;
							if (an != null && an.HasNoteIndicatorColor())
							{
								return an.NoteIndicatorColor;
							}
						}
						return StyleExtendData.DefaultNoteIndicatorColor;
					}
					LoadDirectStyle();
				}
				return this.styleInfo.NoteIndicatorColor;
			}
			set
			{
				if (this.useExtendData)
				{
					ISheetStyleModel customStyleModel = GetStyleModel();
					// Copy-on-write per cell, as for the parent name, with flag 8192. ApplyStyleId
					// receives both the old and the new style id.
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									StyleExtendData an = null;
									int num = GetStyleId();
									int num2 = num;
									if (ExtendDataStore.TryGetExtendData(num, out SpreadWinExtendData data))
									{
										an = (data as StyleExtendData);
										if (!an.HasNoteIndicatorColor() || an.NoteIndicatorColor != value)
										{
											an = an.CloneInternal() as StyleExtendData;
											an.NoteIndicatorColor = value;
											num2 = ExtendDataStore.SetExtendData(num, an, false);
										}
									}
									else
									{
										an = new StyleExtendData();
										an.NoteIndicatorColor = value;
										num2 = ExtendDataStore.SetExtendData(num, an, false);
									}
									sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, num, num2, customStyleModel, this.isGroupStyle, 8192, false, false, true);
								}
							}
						}
						return;
					}
					StyleExtendData iWinExtendData = new StyleExtendData
					{
						NoteIndicatorColor = value
					};
					StyleExtendModifier modifier = new StyleExtendModifier(iWinExtendData, 8192);
					if (sheetView.HasViewIndexes)
					{
						GrapeCity.Spreadsheet.Worksheet worksheet = GetTargetWorksheet();
						for (int k = viewrow; k <= viewrow2; k++)
						{
							for (int l = viewcolumn; l <= viewcolumn2; l++)
							{
								if (IsValid(k, l))
								{
									worksheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
									// After the modifier is applied, a style-changed notification
									// is raised with the same flag: per cell when view indexes
									// exist, or once for the rectangle, whose height is viewrow2 -
									// viewrow + 1 (rows 2 to 4 give 3).
									FireStyleChanged(customStyleModel, this.isGroupStyle, 8192, this.rowField, this.columnField, 1, 1, false);
								}
							}
						}
						return;
					}
					GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
					FireStyleChanged(customStyleModel, this.isGroupStyle, 8192, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
				}
				else
				{
					for (int m = viewrow; m <= viewrow2; m++)
					{
						for (int n = viewcolumn; n <= viewcolumn2; n++)
						{
							if (IsValid(m, n))
							{
								LoadDirectStyle();
								this.styleInfo.NoteIndicatorColor = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		[FpDescriptionAttribute("Cell.NoteIndicatorSize")]
		[TypeConverter(typeof(global::NoteIndicatorSizeConverter))]
		public Size NoteIndicatorSize
		{
			get
			{
				return NoteIndicatorSizeValue;
			}
			set
			{
				NoteIndicatorSizeValue = value;
			}
		}

		/// <summary>
		/// When no extend data sets a size, StyleExtendData.DefaultNoteIndicatorSize is returned.
		/// </summary>
		internal virtual Size NoteIndicatorSizeValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (this.useExtendData)
					{
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out SpreadWinExtendData data))
						{
							StyleExtendData an = data as StyleExtendData;
							if (an != null && an.HasNoteIndicatorSize())
							{
								return an.NoteIndicatorSize;
							}
						}
						return StyleExtendData.DefaultNoteIndicatorSize;
					}
					LoadDirectStyle();
				}
				return this.styleInfo.NoteIndicatorSize;
			}
			set
			{
				Size size = value;
				// Both dimensions must lie between 0 and 9999999 inclusive. The check runs before
				// any store changes, so a bad size leaves every cell as it was.
				if (size.Width < 0 || size.Width > 9999999 || size.Height < 0 || size.Height > 9999999)
				{
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidWidthAndHeight"));
				}
				if (this.useExtendData)
				{
					ISheetStyleModel customStyleModel = GetStyleModel();
					// Uses the same per-cell copy-on-write and rectangle paths as the color
					// setter, with flag 131072.
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									StyleExtendData an = null;
									int num = GetStyleId();
									int num2 = num;
									if (ExtendDataStore.TryGetExtendData(num, out SpreadWinExtendData data))
									{
										an = (data as StyleExtendData);
										if (!an.HasNoteIndicatorSize() || an.NoteIndicatorSize != value)
										{
											an = an.CloneInternal() as StyleExtendData;
											an.NoteIndicatorSize = value;
											num2 = ExtendDataStore.SetExtendData(num, an, false);
										}
									}
									else
									{
										an = new StyleExtendData();
										an.NoteIndicatorSize = value;
										num2 = ExtendDataStore.SetExtendData(num, an, false);
									}
									sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, num, num2, customStyleModel, this.isGroupStyle, 131072, false, false, true);
								}
							}
						}
						return;
					}
					StyleExtendData iWinExtendData = new StyleExtendData
					{
						NoteIndicatorSize = value
					};
					StyleExtendModifier modifier = new StyleExtendModifier(iWinExtendData, 131072);
					if (sheetView.HasViewIndexes)
					{
						GrapeCity.Spreadsheet.Worksheet worksheet = GetTargetWorksheet();
						for (int k = viewrow; k <= viewrow2; k++)
						{
							for (int l = viewcolumn; l <= viewcolumn2; l++)
							{
								if (IsValid(k, l))
								{
									worksheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
									FireStyleChanged(customStyleModel, this.isGroupStyle, 131072, this.rowField, this.columnField, 1, 1, false);
								}
							}
						}
						return;
					}
					GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
					FireStyleChanged(customStyleModel, this.isGroupStyle, 131072, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
				}
				else
				{
					// The direct-style path loads and saves the style for each valid position.
					for (int m = viewrow; m <= viewrow2; m++)
					{
						for (int n = viewcolumn; n <= viewcolumn2; n++)
						{
							if (IsValid(m, n))
							{
								LoadDirectStyle();
								this.styleInfo.NoteIndicatorSize = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		[FpDescriptionAttribute("Cell.NoteIndicatorPosition")]
		public NoteIndicatorPosition NoteIndicatorPosition
		{
			get
			{
				return NoteIndicatorPositionCore;
			}
			set
			{
				NoteIndicatorPositionCore = value;
			}
		}

		[Editor(typeof(FormulaEditor2), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[FpDescriptionAttribute("Cell.Formula")]
		[NotifyParentProperty(true)]
		public string Formula
		{
			// Returns an empty string, not null, when the position is invalid, the model lacks
			// expression support, or the cell has no formula.
			get
			{
				if (IsValid(viewrow, viewcolumn) && GetDataModel() is IExpressionSupport)
				{
					string formula = ((IExpressionSupport)(object)GetDataModel()).GetFormula(this.rowField, this.columnField);
					if (formula != null)
					{
						return formula;
					}
				}
				return string.Empty;
			}
			set
			{
				ISheetDataModel sheetDataModel = GetDataModel();
				if (sheetDataModel != null && sheetDataModel is IExpressionSupport && IsValid(viewrow, viewcolumn))
				{
					sheetView.CanSaveAsExcel(ExcelSaveFlags.NoFlagsSet);
					IRangeFormulaSetter rangeFormulaSetter = sheetDataModel as IRangeFormulaSetter;
					// The whole rectangle is set in one call only when the model supports range
					// formulas and the sheet has neither column mapping nor horizontal grid lines.
					// Even then, the bounds check must pass or nothing is set.
					if (rangeFormulaSetter != null && !sheetView.HasColumnMapping && !sheetView.HasHorizontalGridLines)
					{
						if (viewrow >= 0 && viewrow2 <= sheetDataModel.RowCount && viewcolumn >= 0 && viewcolumn2 <= sheetDataModel.ColumnCount)
						{
							rangeFormulaSetter.SetFormula(viewrow, viewcolumn, viewrow2, viewcolumn2, value);
						}
					}
					else
					{
						// Clearing the formula also clears the cell text when that text begins
						// with one of the error literals, compared case-insensitively over the
						// literal's length. For example, text "#n/a" matches "#N/A".
						if (value == null)
						{
							string[] array = new string[]
							{
								"#DIV/0!",
								"#NAME?",
								"#N/A",
								"#NULL!",
								"#NUM!",
								"#REF!",
								"#VALUE!"
							};
							for (int i = 0; i < array.Length; i++)
							{
								if (array[i].Length <= this.Text.Length && string.Compare(this.Text, 0, array[i], 0, array[i].Length, true, CultureInfo.InvariantCulture) == 0)
								{
									this.Text = null;
									IsValid(viewrow, viewcolumn);
									break;
								}
							}
						}
						DefaultSheetDataModel defaultSheetDataModel = sheetDataModel as DefaultSheetDataModel;
						bool flag;
						bool suspendFireChanged;
						bool isSpilledArrayStayhere;
						// Change events and recalculation are suspended while the cells are
						// written. The finally block restores both saved
						// settings even if SetFormula throws.
						if (defaultSheetDataModel != null)
						{
							// AutoCalculate, SuspendFireChanged and the store's IsDirty flag are
							// saved so they can be restored. IsDirty is forced to true while the
							// cells are written.
							flag = defaultSheetDataModel.CalcController.AutoCalculate;
							suspendFireChanged = defaultSheetDataModel.SuspendFireChanged;
							isSpilledArrayStayhere = defaultSheetDataModel.CalcSettingsStore.IsDirty;
							defaultSheetDataModel.CalcSettingsStore.IsDirty = true;
						}
						else
						{
							isSpilledArrayStayhere = (suspendFireChanged = false);
							flag = false;
						}
						try
						{
							if (defaultSheetDataModel != null)
							{
								defaultSheetDataModel.SuspendFireChanged = true;
							}
							((IExpressionSupport)(object)sheetDataModel).SetFormula(this.rowField, this.columnField, value);
							// The anchor gets the formula first. Every other valid position in the
							// rectangle is then written through the range setter when one exists,
							// or otherwise through GetExpression and SetExpression at the current
							// model position.
							if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
							{
								for (int j = viewrow; j <= viewrow2; j++)
								{
									for (int k = viewcolumn; k <= viewcolumn2; k++)
									{
										if (IsValid(j, k) && (j != viewrow || k != viewcolumn))
										{
											if (rangeFormulaSetter != null)
											{
												rangeFormulaSetter.SetFormula(this.rowField, this.columnField, this.rowField, this.columnField, value);
											}
											else
											{
												Expression expression = ((IExpressionSupport)(object)sheetDataModel).GetExpression(this.rowField, this.columnField);
												((IExpressionSupport)(object)sheetDataModel).SetExpression(this.rowField, this.columnField, expression);
											}
										}
									}
								}
							}
						}
						finally
						{
							if (defaultSheetDataModel != null)
							{
								defaultSheetDataModel.SuspendFireChanged = suspendFireChanged;
								defaultSheetDataModel.CalcSettingsStore.IsDirty = isSpilledArrayStayhere;
								// One recalculation runs afterwards when automatic calculation
								// is on.
								if (flag)
								{
									defaultSheetDataModel.CalcSettingsStore.Recalculate2();
								}
							}
						}
					}
				}
			}
		}

		[Editor(typeof(FormulaEditor2), typeof(UITypeEditor))]
		[FpDescriptionAttribute("Cell.Formula")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public string FormulaArray
		{
			get
			{
				return Formula;
			}
			set
			{
				// Array formulas are refused in the footer, column header, row header and sheet
				// corner, in that order, before the data model is examined.
				if (columnFooter)
				{
					throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("ArrayFormula.NotSupportInColumnFooter"));
				}
				if (columnheader)
				{
					throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("ArrayFormula.NotSupportInColumnHeader"));
				}
				if (rowheader)
				{
					throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("ArrayFormula.NotSupportInRowHeader"));
				}
				if (sheetCorner)
				{
					throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("ArrayFormula.NotSupportInSheetCorner"));
				}
				ISheetDataModel sheetDataModel = GetDataModel();
				// Nothing happens when the model lacks expression support or a row or column model
				// is enabled. On a worksheet model, column mapping or horizontal grid lines throw;
				// otherwise the array formula is set over the whole view rectangle.
				if (sheetDataModel != null && sheetDataModel is IExpressionSupport && !IsRowOrColumnModelEnabled())
				{
					if (sheetDataModel is WorksheetDataModel)
					{
						if (sheetView.HasColumnMapping || sheetView.HasHorizontalGridLines)
						{
							throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("ArrayFormula.SetArrayFormula.NotSuccess"));
						}
						((WorksheetDataModel)(object)sheetDataModel).SetFormulaArray(viewrow, viewcolumn, viewrow2, viewcolumn2, value);
						return;
					}
					else if (sheetDataModel is AggregationDataModel && columnFooter)
					{
						if (sheetView.HasColumnMapping)
						{
							throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("ArrayFormula.SetArrayFormula.NotSuccess"));
						}
						((AggregationDataModel)(object)sheetDataModel).SetFormulaArray2(viewrow, viewcolumn, viewrow2, viewcolumn2, value);
					}
				}
			}
		}
	}
}
