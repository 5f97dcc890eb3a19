/*
 * Converts sheet contents to and from delimited text, XML and HTML. Text loading unpacks the
 * public overload arguments, reads the whole source into one string and passes it to
 * ApplyTextToSheet. That method clears the target, cuts the string into lines with SplitTextFields
 * and each line into fields with SplitFieldsWithQuotes, then fills column header, sheet corner,
 * row header, data and footer cells. Text saving runs the other way: BuildSheetText calls
 * BuildRangeText once per header, data or footer line and joins the results with the same
 * delimiters. Pasting goes through PasteTextToCells, which parses each field with the target
 * cell's formatter and respects protection and read-only cell types, while XML is handed to
 * Serializer and HTML to a type loaded at run time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Every method of the class is static and it has no fields, so calls share nothing but the
	/// sheet objects passed to them.
	/// </summary>
	public class SpreadSerializer
	{
		public SpreadSerializer()
		{
		}

		/// <summary>
		/// Unpacks the Unformatted, IncludeFooter and AsFormula bits of flags into the booleans the
		/// older overloads take; no other flag bit is tested. The file is read with
		/// Encoding.GetEncoding(0), the platform default encoding.
		/// </summary>
		public static void LoadTextFile(SheetView sheetView, string fileName, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, TextFileFlags flags)
		{
			SpreadSerializer.LoadTextFile(sheetView, fileName, (flags & TextFileFlags.Unformatted) != 0, includeHeaders, (flags & TextFileFlags.IncludeFooter) != 0, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0), (flags & TextFileFlags.AsFormula) != 0);
		}

		/// <summary>
		/// Same unpacking as the file overload, but the caller chooses the encoding and supplies
		/// the stream, which is read from its current position.
		/// </summary>
		public static void LoadTextFile(SheetView sheetView, Stream stream, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, TextFileFlags flags)
		{
			SpreadSerializer.LoadTextFile(sheetView, stream, (flags & TextFileFlags.Unformatted) != 0, includeHeaders, (flags & TextFileFlags.IncludeFooter) != 0, rowDelimiter, columnDelimiter, cellDelimiter, encoding, (flags & TextFileFlags.AsFormula) != 0);
		}

		/// <summary>
		/// Takes the text itself, so no reader or encoding is involved; the flags are unpacked
		/// exactly as in the other two public overloads.
		/// </summary>
		public static void LoadTextFile(SheetView sheetView, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data, TextFileFlags flags)
		{
			SpreadSerializer.LoadTextFile(sheetView, (flags & TextFileFlags.Unformatted) != 0, includeHeaders, (flags & TextFileFlags.IncludeFooter) != 0, rowDelimiter, columnDelimiter, cellDelimiter, data, (flags & TextFileFlags.AsFormula) != 0);
		}

		/// <summary>
		/// The obsolete overloads below fill in defaults and forward until they reach the file
		/// reader, the stream reader or the string overload. A missing includeFooter becomes false
		/// and a missing encoding the platform default. A missing loadFormulas becomes false on the
		/// file-name chain but true on the stream and string chains, so the same text can load
		/// differently depending on the overload used.
		/// </summary>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
		{
			SpreadSerializer.LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
		{
			SpreadSerializer.LoadTextFile(sheetView, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
		{
			SpreadSerializer.LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
		{
			SpreadSerializer.LoadTextFile(sheetView, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding, false);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
		{
			SpreadSerializer.LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
		}

		/// <summary>
		/// End of the file-name chain: the whole file is read into one string before any cell is
		/// touched, so memory use grows with file size and a read error leaves the sheet as it was.
		/// </summary>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
		{
			try
			{
				StreamReader reader = new StreamReader(fileName, encoding);
				SpreadSerializer.LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, reader.ReadToEnd(), loadFormulas);
				reader.Close();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
		{
			SpreadSerializer.LoadTextFile(sheetView, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter)
		{
			SpreadSerializer.LoadTextFile(sheetView, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
		{
			SpreadSerializer.LoadTextFile(sheetView, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
		{
			SpreadSerializer.LoadTextFile(sheetView, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, encoding, true);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
		{
			SpreadSerializer.LoadTextFile(sheetView, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
		}

		/// <summary>
		/// End of the stream chain: the text is read from the stream's position to its end and
		/// applied, then the reader is closed, which closes the caller's stream as well.
		/// </summary>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool loadFormulas)
		{
			try
			{
				StreamReader reader = new StreamReader(stream, encoding);
				SpreadSerializer.LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, reader.ReadToEnd(), loadFormulas);
				reader.Close();
			}
			catch (Exception)
			{
				throw;
			}
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data)
		{
			SpreadSerializer.LoadTextFile(sheetView, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, data);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data)
		{
			SpreadSerializer.LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, data, true);
		}

		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data, bool loadFormulas)
		{
			SpreadSerializer.LoadTextFile(sheetView, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, data, loadFormulas);
		}

		/// <summary>
		/// Every obsolete text overload ends here; a null range makes ApplyTextToSheet treat the
		/// text as covering the whole sheet, with header and footer lines allowed.
		/// </summary>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void LoadTextFile(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data, bool loadFormulas)
		{
			SpreadSerializer.ApplyTextToSheet(sheetView, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, data, loadFormulas, null);
		}

		/// <summary>
		/// Loads delimited text into the sheet. Without a range the whole sheet is cleared, leading
		/// lines go to the column header and sheet corner, trailing lines to the footer, and the
		/// rest fill the data area from view row 0. With a range only that range is cleared, header
		/// options are ignored and lines are placed from the range's top-left cell. Each non-empty
		/// field is stored as a formula, as raw text, or as the value the cell's formatter parses,
		/// in that order of preference.
		/// </summary>
		internal static void ApplyTextToSheet(SheetView sheetView, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, string data, bool loadFormulas, CellRange range)
		{
			// One StyleInfo is reused for every GetCompositeInfo call below; each call fills it
			// for the cell being written, so its contents hold only until the next call.
			StyleInfo style = new StyleInfo();
			bool hasRange = range != null;
			bool allColumns = false;
			bool allRows = false;
			int startRow = 0;
			int startColumn = 0;
			// A RowCount or ColumnCount of -1 marks an open-ended range. Example: Row 5 with
			// RowCount -1 gives allRows true and startRow 5; Row -1 with RowCount -1 gives
			// startRow 0. A range with fixed counts leaves startRow and startColumn at 0 and uses
			// range.Row and range.Column directly.
			if (hasRange)
			{
				if (range.RowCount == -1)
				{
					allRows = true;
					if (range.Row == -1)
					{
						startRow = 0;
					}
					else
					{
						startRow = range.Row;
					}
				}
				if (range.ColumnCount == -1)
				{
					allColumns = true;
					if (range.Column == -1)
					{
						startColumn = 0;
					}
					else
					{
						startColumn = range.Column;
					}
				}
			}
			// Header options apply only when no range is given; with a range every line is treated
			// as data.
			bool columnHeaders = includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly && !hasRange;
			bool rowHeaders = includeHeaders == IncludeHeaders.RowHeadersCustomOnly && !hasRange;
			bool bothHeaders = includeHeaders == IncludeHeaders.BothCustomOnly && !hasRange;
			int firstDataLine = 0;
			string[] fields;
			int modelRow;
			int modelColumn;
			// The current cursor is saved here and put back at the end of the method.
			Cursor current = Cursor.Current;
			// Null or empty delimiters fall back to a tab between fields, CR LF between lines and
			// a double quote around fields.
			if (string.IsNullOrEmpty(columnDelimiter))
			{
				columnDelimiter = "\t";
			}
			if (string.IsNullOrEmpty(rowDelimiter))
			{
				rowDelimiter = "\r\n";
			}
			if (string.IsNullOrEmpty(cellDelimiter))
			{
				cellDelimiter = "\"";
			}
			if (current != Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			// Old content is cleared first, so cells whose fields are empty end up empty instead
			// of keeping earlier values. A sheet with zero rows or zero columns is not cleared.
			if (hasRange)
			{
				sheetView.ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
			}
			else if (sheetView.RowCount != 0 && sheetView.ColumnCount != 0)
			{
				sheetView.ClearRange(-1, -1, -1, -1, true);
			}
			// One trailing row delimiter is dropped so text ending in a line break does not yield
			// an extra empty line. Example: a, tab, b, CR LF becomes a, tab, b, which is one line
			// instead of two.
			if (data.EndsWith(rowDelimiter))
			{
				data = data.Remove(data.Length - rowDelimiter.Length, rowDelimiter.Length);
			}
			// Lines are cut at row delimiters outside quoted fields. A fixed range passes its
			// RowCount as the cap on row breaks, so with a positive count at most that many lines
			// come back; an open-ended range or no range passes -1, meaning no cap.
			string[] rows = SpreadSerializer.SplitTextFields(data, rowDelimiter, columnDelimiter, cellDelimiter, hasRange ? range.RowCount : -1);
			string[] footerRows = null;
			if (includeFooter && rows.Length > sheetView.ColumnFooterRowCount)
			{
				ArrayList dataList = new ArrayList();
				ArrayList footerList = new ArrayList();
				for (int index = 0; index < rows.Length; index++)
				{
					if (index >= rows.Length - sheetView.ColumnFooterRowCount)
					{
						footerList.Add(rows[index]);
					}
					else
					{
						dataList.Add(rows[index]);
					}
				}
				rows = (string[])dataList.ToArray(typeof(string));
				footerRows = (string[])footerList.ToArray(typeof(string));
			}
			if (bothHeaders)
			{
				columnHeaders = true;
				rowHeaders = true;
			}
			// Leading lines go to the column header, one per header row, until either the lines or
			// the header rows run out.
			if (columnHeaders)
			{
				for (int headerRow = 0; headerRow < rows.Length && headerRow < sheetView.ColumnHeaderDataModel.RowCount; headerRow++)
				{
					fields = SpreadSerializer.SplitFieldsWithQuotes(rows[headerRow], rowDelimiter, columnDelimiter, cellDelimiter, -1);
					// With row headers also loaded, the first fields of a header line belong to
					// the sheet corner and the rest to the column header, shifted left by the row
					// header column count.
					if (rowHeaders)
					{
						// The data area is widened so every column header field has a column.
						// Example: 2 row header columns and 7 fields need at least 5 data columns.
						if (sheetView.DataModel.ColumnCount < fields.Length - sheetView.RowHeaderDataModel.ColumnCount)
						{
							sheetView.DataModel.ColumnCount = fields.Length - sheetView.RowHeaderDataModel.ColumnCount;
						}
						// Corner cells are addressed by field index with no view-to-model mapping.
						// This loop is bounded by RowHeaderColumnCount, while the next loop starts
						// at RowHeaderDataModel.ColumnCount.
						for (int field = 0; field < Math.Min(sheetView.RowHeaderColumnCount, fields.Length); field++)
						{
							// Empty fields are skipped here and in every loop below; such cells
							// keep the cleared state from the start of the method.
							if (fields[field] != null && fields[field].Length > 0)
							{
								modelColumn = field;
								// Formula path: the leading = is stripped before SetFormula. An
								// exception from SetFormula is caught and ignored, so a formula
								// the model rejects leaves the cell empty and loading goes on.
								if (loadFormulas && sheetView.SheetCornerDataModel is IExpressionSupport && fields[field].StartsWith("="))
								{
									try
									{
										((IExpressionSupport)sheetView.SheetCornerDataModel).SetFormula(headerRow, modelColumn, fields[field].Substring(1));
									}
									catch (Exception)
									{
									}
								}
								else if (unformatted)
								{
									sheetView.SheetCornerDataModel.SetValue(headerRow, modelColumn, fields[field]);
								}
								else
								{
									// Formatted path: the cell's composite style is looked up,
									// with the row index modulo AltRowCount choosing the
									// alternating-row style. A formatter parses the text into a
									// typed value; without one the raw string is stored.
									sheetView.SheetCornerStyleModel.GetCompositeInfo(headerRow, modelColumn, headerRow % sheetView.SheetCornerStyleModel.AltRowCount, style);
									if (style.Formatter != null)
									{
										sheetView.SheetCornerDataModel.SetValue(headerRow, modelColumn, style.Formatter.Parse(fields[field]));
										// When both the formatter and the style model take parse
										// formats, the format and provider the formatter reports
										// for this cell after parsing are written into the style
										// model at the same cell.
										if (style.Formatter is IParseFormatSupport && sheetView.SheetCornerStyleModel is IParseFormatSupport)
										{
											IParseFormatSupport formatterParse = (IParseFormatSupport)style.Formatter;
											IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.SheetCornerStyleModel;
											string parseFormat = string.Empty;
											IFormatProvider provider = null;
											formatterParse.GetParseFormat(headerRow, modelColumn, ref parseFormat, ref provider);
											styleParse.SetParseFormat(headerRow, modelColumn, parseFormat, provider);
										}
									}
									else
									{
										sheetView.SheetCornerDataModel.SetValue(headerRow, modelColumn, fields[field]);
									}
								}
							}
						}
						for (int field = sheetView.RowHeaderDataModel.ColumnCount; field < fields.Length; field++)
						{
							if (fields[field] != null && fields[field].Length > 0)
							{
								// Column header fields go through GetModelColumnFromViewColumn, so
								// each field is matched to the column shown at that view position.
								modelColumn = sheetView.GetModelColumnFromViewColumn(field - sheetView.RowHeaderDataModel.ColumnCount);
								if (loadFormulas && sheetView.ColumnHeaderDataModel is IExpressionSupport && fields[field].StartsWith("="))
								{
									try
									{
										((IExpressionSupport)sheetView.ColumnHeaderDataModel).SetFormula(headerRow, modelColumn, fields[field].Substring(1));
									}
									catch (Exception)
									{
									}
								}
								else if (unformatted)
								{
									sheetView.ColumnHeaderDataModel.SetValue(headerRow, modelColumn, fields[field]);
								}
								else
								{
									sheetView.ColumnHeaderStyleModel.GetCompositeInfo(headerRow, modelColumn, headerRow % sheetView.ColumnHeaderStyleModel.AltRowCount, style);
									if (style.Formatter != null)
									{
										sheetView.ColumnHeaderDataModel.SetValue(headerRow, modelColumn, style.Formatter.Parse(fields[field]));
										if (style.Formatter is IParseFormatSupport && sheetView.ColumnHeaderStyleModel is IParseFormatSupport)
										{
											IParseFormatSupport formatterParse = (IParseFormatSupport)style.Formatter;
											IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.ColumnHeaderStyleModel;
											string parseFormat = string.Empty;
											IFormatProvider provider = null;
											formatterParse.GetParseFormat(headerRow, modelColumn, ref parseFormat, ref provider);
											styleParse.SetParseFormat(headerRow, modelColumn, parseFormat, provider);
										}
									}
									else
									{
										sheetView.ColumnHeaderDataModel.SetValue(headerRow, modelColumn, fields[field]);
									}
								}
							}
						}
					}
					else
					{
						// Without row headers every field is a column header field, starting at
						// view column 0.
						if (sheetView.DataModel.ColumnCount < fields.Length)
						{
							sheetView.DataModel.ColumnCount = fields.Length;
						}
						for (int field = 0; field < fields.Length; field++)
						{
							if (fields[field] != null && fields[field].Length > 0)
							{
								modelColumn = sheetView.GetModelColumnFromViewColumn(field);
								if (loadFormulas && sheetView.ColumnHeaderDataModel is IExpressionSupport && fields[field].StartsWith("="))
								{
									try
									{
										((IExpressionSupport)sheetView.ColumnHeaderDataModel).SetFormula(headerRow, modelColumn, fields[field].Substring(1));
									}
									catch (Exception)
									{
									}
								}
								else if (unformatted)
								{
									sheetView.ColumnHeaderDataModel.SetValue(headerRow, modelColumn, fields[field]);
								}
								else
								{
									sheetView.ColumnHeaderStyleModel.GetCompositeInfo(headerRow, modelColumn, headerRow % sheetView.ColumnHeaderStyleModel.AltRowCount, style);
									if (style.Formatter != null)
									{
										sheetView.ColumnHeaderDataModel.SetValue(headerRow, modelColumn, style.Formatter.Parse(fields[field]));
										if (style.Formatter is IParseFormatSupport && sheetView.ColumnHeaderStyleModel is IParseFormatSupport)
										{
											IParseFormatSupport formatterParse = (IParseFormatSupport)style.Formatter;
											IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.ColumnHeaderStyleModel;
											string parseFormat = string.Empty;
											IFormatProvider provider = null;
											formatterParse.GetParseFormat(headerRow, modelColumn, ref parseFormat, ref provider);
											styleParse.SetParseFormat(headerRow, modelColumn, parseFormat, provider);
										}
									}
									else
									{
										sheetView.ColumnHeaderDataModel.SetValue(headerRow, modelColumn, fields[field]);
									}
								}
							}
						}
					}
				}
				// Data lines start after as many lines as the column header has rows, even when
				// the text had fewer lines than that; in that case no data line is read.
				firstDataLine = sheetView.ColumnHeaderDataModel.RowCount;
			}
			// A fixed range makes the data area reach its bottom-right cell. Example: Row 3 with
			// RowCount 4 and Column 1 with ColumnCount 2 grow the model to at least 7 rows and 3
			// columns.
			if (hasRange)
			{
				if (!allRows && sheetView.DataModel.RowCount < range.Row + range.RowCount)
				{
					sheetView.DataModel.RowCount = range.Row + range.RowCount;
				}
				if (!allColumns && sheetView.DataModel.ColumnCount < range.Column + range.ColumnCount)
				{
					sheetView.DataModel.ColumnCount = range.Column + range.ColumnCount;
				}
			}
			bool rowCountSet = false;
			// For the whole sheet or an open-ended row range, rows are added when the model has
			// fewer rows than lines. Lines taken by the column header are subtracted: 12 lines
			// with 2 header rows give a RowCount of 10.
			if ((allRows || !hasRange) && sheetView.DataModel.RowCount < rows.Length)
			{
				sheetView.DataModel.RowCount = (columnHeaders ? (rows.Length - sheetView.ColumnHeaderDataModel.RowCount) : rows.Length);
				rowCountSet = true;
			}
			// A fixed range whose row count was not set above is grown to reach range.Row plus
			// range.RowCount.
			if (!rowCountSet && hasRange)
			{
				sheetView.DataModel.RowCount = ((sheetView.DataModel.RowCount < range.RowCount + range.Row) ? (range.RowCount + range.Row) : sheetView.DataModel.RowCount);
			}
			// dataIndex counts the data lines processed and fixes the target view row; it advances
			// even for lines whose fields are all empty, so blank lines keep their place.
			int dataIndex = 0;
			for (int line = firstDataLine; line < rows.Length; line++)
			{
				// A fixed range passes its ColumnCount as the cap on column breaks, so with a
				// positive count extra fields to the right are cut off.
				fields = SpreadSerializer.SplitFieldsWithQuotes(rows[line], rowDelimiter, columnDelimiter, cellDelimiter, hasRange ? range.ColumnCount : -1);
				// Target view row: the range start plus dataIndex, or dataIndex alone without a
				// range. Example: a range with Row 4 puts the third data line, dataIndex 2, into
				// view row 6. The view row is then mapped to a model row so the line lands in the
				// row shown at that position.
				int viewRow = hasRange ? (dataIndex + (allRows ? startRow : range.Row)) : dataIndex;
				modelRow = sheetView.GetModelRowFromViewRow(viewRow);
				if (rowHeaders)
				{
					// Row header cells take the first RowHeaderDataModel.ColumnCount fields and
					// are addressed by field index, with no column mapping.
					for (int field = 0; field < fields.Length && field < sheetView.RowHeaderDataModel.ColumnCount; field++)
					{
						if (fields[field] != null && fields[field].Length > 0)
						{
							if (loadFormulas && sheetView.RowHeaderDataModel is IExpressionSupport && fields[field].StartsWith("="))
							{
								try
								{
									((IExpressionSupport)sheetView.RowHeaderDataModel).SetFormula(modelRow, field, fields[field].Substring(1));
								}
								catch (Exception)
								{
								}
							}
							else if (unformatted)
							{
								sheetView.RowHeaderDataModel.SetValue(modelRow, field, fields[field]);
							}
							else
							{
								// The alternating-row style index comes from the view row, while
								// the cell itself is addressed by model row.
								sheetView.RowHeaderStyleModel.GetCompositeInfo(modelRow, field, viewRow % sheetView.RowHeaderStyleModel.AltRowCount, style);
								if (style.Formatter != null)
								{
									sheetView.RowHeaderDataModel.SetValue(modelRow, field, style.Formatter.Parse(fields[field]));
									if (style.Formatter is IParseFormatSupport && sheetView.RowHeaderStyleModel is IParseFormatSupport)
									{
										IParseFormatSupport formatterParse = (IParseFormatSupport)style.Formatter;
										IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.RowHeaderStyleModel;
										string parseFormat = string.Empty;
										IFormatProvider provider = null;
										formatterParse.GetParseFormat(modelRow, field, ref parseFormat, ref provider);
										styleParse.SetParseFormat(modelRow, field, parseFormat, provider);
									}
								}
								else
								{
									sheetView.RowHeaderDataModel.SetValue(modelRow, field, fields[field]);
								}
							}
						}
					}
					// Data cells are written only when the line has more fields than there are row
					// header columns; the data area is widened to the number of remaining fields.
					if (sheetView.RowHeaderDataModel.ColumnCount < fields.Length)
					{
						if (sheetView.DataModel.ColumnCount < fields.Length - sheetView.RowHeaderDataModel.ColumnCount)
						{
							sheetView.DataModel.ColumnCount = fields.Length - sheetView.RowHeaderDataModel.ColumnCount;
						}
						// 2147483646 is int.MaxValue minus one; stopping here keeps viewRow + 1
						// below from overflowing.
						if (viewRow > 2147483646)
						{
							break;
						}
						// For open-ended ranges the data area grows one row at a time as lines
						// arrive.
						if (allRows && sheetView.DataModel.RowCount <= viewRow)
						{
							sheetView.DataModel.RowCount = viewRow + 1;
						}
						// The model row is looked up again after a possible RowCount change above.
						modelRow = sheetView.GetModelRowFromViewRow(viewRow);
						for (int field = sheetView.RowHeaderDataModel.ColumnCount; field < fields.Length; field++)
						{
							if (fields[field] != null && fields[field].Length > 0)
							{
								modelColumn = sheetView.GetModelColumnFromViewColumn(field - sheetView.RowHeaderDataModel.ColumnCount);
								if (loadFormulas && sheetView.DataModel is IExpressionSupport && fields[field].StartsWith("="))
								{
									try
									{
										((IExpressionSupport)sheetView.DataModel).SetFormula(modelRow, modelColumn, fields[field].Substring(1));
									}
									catch (Exception)
									{
									}
								}
								else if (unformatted)
								{
									sheetView.DataModel.SetValue(modelRow, modelColumn, fields[field]);
								}
								else
								{
									// Before parsing, the formatter's default parse format, asked
									// for with -1 and -1, is saved. After parsing, the format the
									// formatter reports for this cell is read, the saved default
									// is put back on the formatter, and the cell's format is
									// stored in the style model, so the formatter's default is the
									// same before and after each cell.
									sheetView.StyleModel.GetCompositeInfo(modelRow, modelColumn, viewRow % sheetView.StyleModel.AltRowCount, style);
									if (style.Formatter != null)
									{
										string savedFormat = string.Empty;
										IFormatProvider savedProvider = null;
										IParseFormatSupport formatterParse;
										if (style.Formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
										{
											formatterParse = (IParseFormatSupport)style.Formatter;
											formatterParse.GetParseFormat(-1, -1, ref savedFormat, ref savedProvider);
										}
										else
										{
											formatterParse = null;
										}
										sheetView.DataModel.SetValue(modelRow, modelColumn, style.Formatter.Parse(fields[field]));
										if (formatterParse != null)
										{
											IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.StyleModel;
											string cellFormat = string.Empty;
											IFormatProvider cellProvider = null;
											formatterParse.GetParseFormat(modelRow, modelColumn, ref cellFormat, ref cellProvider);
											formatterParse.SetParseFormat(-1, -1, savedFormat, savedProvider);
											styleParse.SetParseFormat(modelRow, modelColumn, cellFormat, cellProvider);
										}
									}
									else
									{
										sheetView.DataModel.SetValue(modelRow, modelColumn, fields[field]);
									}
								}
							}
						}
					}
				}
				else
				{
					// Without a range, or with an open-ended column range, the data area is
					// widened to the field count before the fields are written.
					if ((!hasRange || allColumns) && sheetView.DataModel.ColumnCount < fields.Length)
					{
						sheetView.DataModel.ColumnCount = fields.Length;
					}
					for (int field = 0; field < fields.Length; field++)
					{
						// Target view column: the range start plus the field index. Example:
						// range.Column 2 places field 3 in view column 5. Open-ended column ranges
						// also grow the data area one column at a time.
						int viewColumn = hasRange ? ((allColumns ? startColumn : range.Column) + field) : field;
						if (allColumns && sheetView.DataModel.ColumnCount <= viewColumn)
						{
							sheetView.DataModel.ColumnCount = viewColumn + 1;
						}
						modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
						if (fields[field] != null && fields[field].Length > 0)
						{
							if (loadFormulas && sheetView.DataModel is IExpressionSupport && fields[field].StartsWith("="))
							{
								try
								{
									((IExpressionSupport)sheetView.DataModel).SetFormula(modelRow, modelColumn, fields[field].Substring(1));
								}
								catch (Exception)
								{
								}
							}
							else if (unformatted)
							{
								sheetView.DataModel.SetValue(modelRow, modelColumn, fields[field]);
							}
							else
							{
								sheetView.StyleModel.GetCompositeInfo(modelRow, modelColumn, viewRow % sheetView.StyleModel.AltRowCount, style);
								if (style.Formatter != null)
								{
									string savedFormat = string.Empty;
									IFormatProvider savedProvider = null;
									IParseFormatSupport formatterParse;
									if (style.Formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
									{
										formatterParse = (IParseFormatSupport)style.Formatter;
										formatterParse.GetParseFormat(-1, -1, ref savedFormat, ref savedProvider);
									}
									else
									{
										formatterParse = null;
									}
									sheetView.DataModel.SetValue(modelRow, modelColumn, style.Formatter.Parse(fields[field]));
									if (formatterParse != null)
									{
										IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.StyleModel;
										string cellFormat = string.Empty;
										IFormatProvider cellProvider = null;
										// Unlike the row header branch above, the cell's parse
										// format is read from the formatter with the view row and
										// view column, and the formatter default is restored after
										// the style model has been updated.
										formatterParse.GetParseFormat(viewRow, viewColumn, ref cellFormat, ref cellProvider);
										styleParse.SetParseFormat(modelRow, sheetView.GetModelColumnFromViewColumn(viewColumn), cellFormat, cellProvider);
										formatterParse.SetParseFormat(-1, -1, savedFormat, savedProvider);
									}
								}
								else
								{
									sheetView.DataModel.SetValue(modelRow, modelColumn, fields[field]);
								}
							}
						}
					}
				}
				dataIndex++;
			}
			// Footer lines are written to footer rows by position, up to the footer's row count.
			// When row headers were loaded, the first RowHeaderDataModel.ColumnCount fields of a
			// footer line are skipped and stored nowhere.
			if (includeFooter && footerRows != null && footerRows.Length != 0)
			{
				for (int footerRow = 0; footerRow < footerRows.Length && footerRow < sheetView.ColumnFooterDataModel.RowCount; footerRow++)
				{
					fields = SpreadSerializer.SplitFieldsWithQuotes(footerRows[footerRow], rowDelimiter, columnDelimiter, cellDelimiter, -1);
					if (rowHeaders)
					{
						if (sheetView.DataModel.ColumnCount < fields.Length - sheetView.RowHeaderDataModel.ColumnCount)
						{
							sheetView.DataModel.ColumnCount = fields.Length - sheetView.RowHeaderDataModel.ColumnCount;
						}
						for (int field = sheetView.RowHeaderDataModel.ColumnCount; field < fields.Length; field++)
						{
							if (fields[field] != null && fields[field].Length > 0)
							{
								modelColumn = sheetView.GetModelColumnFromViewColumn(field - sheetView.RowHeaderDataModel.ColumnCount);
								if (loadFormulas && sheetView.ColumnFooterDataModel is IExpressionSupport && fields[field].StartsWith("="))
								{
									try
									{
										((IExpressionSupport)sheetView.ColumnFooterDataModel).SetFormula(footerRow, modelColumn, fields[field].Substring(1));
									}
									catch (Exception)
									{
									}
								}
								else if (unformatted)
								{
									sheetView.ColumnFooterDataModel.SetValue(footerRow, modelColumn, fields[field]);
								}
								else
								{
									sheetView.ColumnFooterStyleModel.GetCompositeInfo(footerRow, modelColumn, footerRow % sheetView.ColumnFooterStyleModel.AltRowCount, style);
									if (style.Formatter != null)
									{
										sheetView.ColumnFooterDataModel.SetValue(footerRow, modelColumn, style.Formatter.Parse(fields[field]));
										if (style.Formatter is IParseFormatSupport && sheetView.ColumnFooterStyleModel is IParseFormatSupport)
										{
											IParseFormatSupport formatterParse = (IParseFormatSupport)style.Formatter;
											IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.ColumnFooterStyleModel;
											string parseFormat = string.Empty;
											IFormatProvider provider = null;
											formatterParse.GetParseFormat(footerRow, modelColumn, ref parseFormat, ref provider);
											styleParse.SetParseFormat(footerRow, modelColumn, parseFormat, provider);
										}
									}
									else
									{
										sheetView.ColumnFooterDataModel.SetValue(footerRow, modelColumn, fields[field]);
									}
								}
							}
						}
					}
					else
					{
						if (sheetView.DataModel.ColumnCount < fields.Length)
						{
							sheetView.DataModel.ColumnCount = fields.Length;
						}
						for (int field = 0; field < fields.Length; field++)
						{
							if (fields[field] != null && fields[field].Length > 0)
							{
								modelColumn = sheetView.GetModelColumnFromViewColumn(field);
								if (loadFormulas && sheetView.ColumnFooterDataModel is IExpressionSupport && fields[field].StartsWith("="))
								{
									try
									{
										((IExpressionSupport)sheetView.ColumnFooterDataModel).SetFormula(footerRow, modelColumn, fields[field].Substring(1));
									}
									catch (Exception)
									{
									}
								}
								else if (unformatted)
								{
									sheetView.ColumnFooterDataModel.SetValue(footerRow, modelColumn, fields[field]);
								}
								else
								{
									sheetView.ColumnFooterStyleModel.GetCompositeInfo(footerRow, modelColumn, footerRow % sheetView.ColumnFooterStyleModel.AltRowCount, style);
									if (style.Formatter != null)
									{
										sheetView.ColumnFooterDataModel.SetValue(footerRow, modelColumn, style.Formatter.Parse(fields[field]));
										if (style.Formatter is IParseFormatSupport && sheetView.ColumnFooterStyleModel is IParseFormatSupport)
										{
											IParseFormatSupport formatterParse = (IParseFormatSupport)style.Formatter;
											IParseFormatSupport styleParse = (IParseFormatSupport)sheetView.ColumnFooterStyleModel;
											string parseFormat = string.Empty;
											IFormatProvider provider = null;
											formatterParse.GetParseFormat(footerRow, modelColumn, ref parseFormat, ref provider);
											styleParse.SetParseFormat(footerRow, modelColumn, parseFormat, provider);
										}
									}
									else
									{
										sheetView.ColumnFooterDataModel.SetValue(footerRow, modelColumn, fields[field]);
									}
								}
							}
						}
					}
				}
			}
			// Puts back the cursor saved at the start.
			Cursor.Current = current;
		}

		/// <summary>
		/// FileMode.Create makes a new file or truncates an existing one. On failure, nested
		/// TargetInvocationException wrappers are peeled off until a non-wrapper, or a wrapper with
		/// no inner exception, remains, and that exception is thrown.
		/// </summary>
		public static bool SaveXml(RalraNo spread, string fileName, SaveXMLOptions saveOption)
		{
			bool result;
			try
			{
				Stream stream = File.Open(fileName, FileMode.Create);
				result = SpreadSerializer.SaveXml(spread, stream, saveOption);
				stream.Close();
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException)
				{
					if (ex.InnerException == null)
					{
						break;
					}
					ex = ex.InnerException;
				}
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// Same as the options overload, with dataOnly choosing between DataOnly and All.
		/// </summary>
		public static bool SaveXml(RalraNo spread, string fileName, bool dataOnly)
		{
			bool result;
			try
			{
				Stream stream = File.Open(fileName, FileMode.Create);
				result = SpreadSerializer.SaveXml(spread, stream, dataOnly);
				stream.Close();
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException)
				{
					if (ex.InnerException == null)
					{
						break;
					}
					ex = ex.InnerException;
				}
				throw ex;
			}
			return result;
		}

		public static bool SaveXml(RalraNo spread, Stream stream, bool dataOnly)
		{
			return SaveXml(spread, stream, dataOnly ? SaveXMLOptions.DataOnly : SaveXMLOptions.All);
		}

		/// <summary>
		/// Writes the control to the stream as UTF-8 XML indented by two spaces, under a root named
		/// Spread. DataOnly writes only the class name, the defining assembly's name when it
		/// differs from this assembly, and a Data section; AllAndStyleMerging uses SerializeObject3
		/// and every other option SerializeObject. Returns false only when the full serializer
		/// reports failure; the stream is flushed but not closed.
		/// </summary>
		public static bool SaveXml(RalraNo spread, Stream stream, SaveXMLOptions saveOption)
		{
			bool result = true;
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			bool flag = saveOption == SaveXMLOptions.DataOnly;
			Cursor current = Cursor.Current;
			if (current != Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, Encoding.UTF8);
			xmlTextWriter.Formatting = Formatting.Indented;
			xmlTextWriter.Indentation = 2;
			xmlTextWriter.WriteStartDocument();
			// The workbook set's language package is switched to English for the whole
			// serialization and restored in the finally block, so output is produced under the
			// same language package whatever the user has chosen, and the user's choice is back
			// even when serialization throws.
			GrapeCity.Spreadsheet.IWorkbookSet workbookSet = spread.AsWorkbook().WorkbookSet;
			GrapeCity.Spreadsheet.Localization.LanguagePackage languagePackage = workbookSet.LanguagePackage;
			workbookSet.LanguagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.English;
			try
			{
				if (flag)
				{
					xmlTextWriter.WriteStartElement("Spread");
					xmlTextWriter.WriteAttributeString("class", spread.GetType().FullName);
					if (spread.GetType().Assembly != Assembly.GetExecutingAssembly())
					{
						xmlTextWriter.WriteAttributeString("assembly", spread.GetType().Assembly.GetName().Name);
					}
					xmlTextWriter.WriteComment("Data Section - This section contains the sheet data.");
					Serializer.SerializeData(spread, "Data", xmlTextWriter);
					xmlTextWriter.WriteEndElement();
				}
				else if (saveOption == SaveXMLOptions.AllAndStyleMerging)
				{
					if (!Serializer.SerializeObject3(spread, "Spread", xmlTextWriter, Assembly.GetExecutingAssembly()))
					{
						result = false;
					}
				}
				else if (!Serializer.SerializeObject(spread, "Spread", xmlTextWriter, Assembly.GetExecutingAssembly()))
				{
					result = false;
				}
				xmlTextWriter.WriteEndDocument();
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException)
				{
					if (ex.InnerException == null)
					{
						break;
					}
					ex = ex.InnerException;
				}
				throw ex;
			}
			finally
			{
				workbookSet.LanguagePackage = languagePackage;
				xmlTextWriter.Flush();
				Cursor.Current = current;
			}
			return result;
		}

		/// <summary>
		/// Sheet counterpart of the control overload, with a root named Sheet. It returns true
		/// whenever it does not throw, since the results of SerializeObject3 and SerializeObject
		/// are not checked, and it does not switch the language package.
		/// </summary>
		public static bool SaveXml(SheetView sheetView, Stream stream, SaveXMLOptions saveOption)
		{
			bool flag = saveOption == SaveXMLOptions.DataOnly;
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			Cursor current = Cursor.Current;
			if (current != Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, Encoding.UTF8);
			xmlTextWriter.Formatting = Formatting.Indented;
			xmlTextWriter.Indentation = 2;
			xmlTextWriter.WriteStartDocument();
			try
			{
				if (flag)
				{
					xmlTextWriter.WriteStartElement("Sheet");
					xmlTextWriter.WriteAttributeString("class", sheetView.GetType().FullName);
					if (sheetView.GetType().Assembly != Assembly.GetExecutingAssembly())
					{
						xmlTextWriter.WriteAttributeString("assembly", sheetView.GetType().Assembly.GetName().Name);
					}
					xmlTextWriter.WriteComment("Data Section - This section contains the sheet data.");
					Serializer.SerializeData(sheetView, "Data", xmlTextWriter);
					xmlTextWriter.WriteEndElement();
				}
				else if (saveOption == SaveXMLOptions.AllAndStyleMerging)
				{
					Serializer.SerializeObject3(sheetView, "Sheet", xmlTextWriter, Assembly.GetExecutingAssembly());
				}
				else
				{
					Serializer.SerializeObject(sheetView, "Sheet", xmlTextWriter, Assembly.GetExecutingAssembly());
				}
				xmlTextWriter.WriteEndDocument();
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException)
				{
					if (ex.InnerException == null)
					{
						break;
					}
					ex = ex.InnerException;
				}
				throw ex;
			}
			finally
			{
				xmlTextWriter.Flush();
				Cursor.Current = current;
			}
			return true;
		}

		public static bool SaveXml(SheetView sheetView, Stream stream, bool dataOnly)
		{
			return SpreadSerializer.SaveXml(sheetView, stream, dataOnly ? SaveXMLOptions.DataOnly : SaveXMLOptions.All);
		}

		/// <summary>
		/// Reads XML from the stream and deserializes the first top-level element named Sheet into
		/// the sheet. Setting XmlResolver to null stops the document from resolving external DTDs
		/// or entities. Returns false when no such element exists, otherwise the result of
		/// Deserialize.
		/// </summary>
		public static bool OpenXml(SheetView sheetView, Stream stream)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			Cursor current = Cursor.Current;
			if (current != Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			try
			{
				xmlDocument.Load(stream);
			}
			catch (Exception)
			{
				Cursor.Current = current;
				throw;
			}
			// Only top-level nodes are scanned, starting at the first child, so a leading XML
			// declaration or comment is stepped over and a Sheet element nested deeper is not
			// found.
			XmlNode xmlNode = xmlDocument.FirstChild;
			while (xmlNode != null && !xmlNode.Name.Equals("Sheet"))
			{
				xmlNode = xmlNode.NextSibling;
			}
			if (xmlNode != null)
			{
				bool result = false;
				// isCellBusy is held true while deserializing and set back to its earlier value in
				// the finally block, on success or failure.
				bool wasBusy = sheetView.isCellBusy;
				try
				{
					sheetView.isCellBusy = true;
					result = ((ISerializeSupport)sheetView).Deserialize(new XmlNodeReader(xmlNode));
				}
				catch (Exception ex)
				{
					while (ex is TargetInvocationException)
					{
						if (ex.InnerException == null)
						{
							break;
						}
						ex = ex.InnerException;
					}
					Cursor.Current = current;
					throw ex;
				}
				finally
				{
					sheetView.isCellBusy = wasBusy;
				}
				Cursor.Current = current;
				return result;
			}
			return false;
		}

		/// <summary>
		/// File-name variant for the control: loads the file and deserializes the first top-level
		/// Spread element. A load error restores the cursor and rethrows; a missing Spread element
		/// gives false.
		/// </summary>
		public static bool OpenXml(RalraNo spread, string fileName)
		{
			Cursor current = Cursor.Current;
			if (current != Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(fileName);
			}
			catch (Exception)
			{
				Cursor.Current = current;
				throw;
			}
			XmlNode xmlNode = xmlDocument.FirstChild;
			while (xmlNode != null && !xmlNode.Name.Equals("Spread"))
			{
				xmlNode = xmlNode.NextSibling;
			}
			bool result;
			try
			{
				if (xmlNode != null)
				{
					result = ((ISerializeSupport)spread).Deserialize(new XmlNodeReader(xmlNode));
				}
				else
				{
					result = false;
				}
			}
			catch (Exception ex)
			{
				while (ex is TargetInvocationException)
				{
					if (ex.InnerException == null)
					{
						break;
					}
					ex = ex.InnerException;
				}
				throw ex;
			}
			Cursor.Current = current;
			return result;
		}

		/// <summary>
		/// Stream variant of the control loader; the stream is read from its current position.
		/// </summary>
		public static bool OpenXml(RalraNo spread, Stream stream)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			Cursor current = Cursor.Current;
			if (current != Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			try
			{
				xmlDocument.Load(stream);
			}
			catch (Exception)
			{
				Cursor.Current = current;
				throw;
			}
			XmlNode xmlNode = xmlDocument.FirstChild;
			while (xmlNode != null && !xmlNode.Name.Equals("Spread"))
			{
				xmlNode = xmlNode.NextSibling;
			}
			if (xmlNode != null)
			{
				bool result = false;
				try
				{
					result = ((ISerializeSupport)spread).Deserialize(new XmlNodeReader(xmlNode));
				}
				catch (Exception ex)
				{
					while (ex is TargetInvocationException)
					{
						if (ex.InnerException == null)
						{
							break;
						}
						ex = ex.InnerException;
					}
					Cursor.Current = current;
					throw ex;
				}
				Cursor.Current = current;
				return result;
			}
			return false;
		}

		/// <summary>
		/// Writes one value during object serialization. Appearance values produce no output. A
		/// SortIndicator becomes an element named SortIndicator holding Ascending, Descending or
		/// None, whatever elementName says; any other enum value writes nothing. Values supporting
		/// ISerializeSupport are serialized under elementName, and any other value is skipped.
		/// </summary>
		internal static void WriteSerializedValue(XmlTextWriter writer, string elementName, object value)
		{
			if (value is Appearance)
			{
				return;
			}
			if (value is SortIndicator)
			{
				switch ((SortIndicator)value)
				{
				case SortIndicator.Ascending:
					writer.WriteElementString("SortIndicator", "Ascending");
					return;
				case SortIndicator.Descending:
					writer.WriteElementString("SortIndicator", "Descending");
					return;
				case SortIndicator.None:
					writer.WriteElementString("SortIndicator", "None");
					return;
				default:
					return;
				}
			}
			if (value is ISerializeSupport)
			{
				Serializer.SerializeObject(value, elementName, writer, Assembly.GetExecutingAssembly());
			}
		}

		/// <summary>
		/// Advances the reader to the closing Appearance element and returns true in every case,
		/// including when target is not an Appearance and nothing is read. Element texts are
		/// gathered into a hashtable keyed by element name, so a repeated element name makes
		/// Hashtable.Add throw.
		/// </summary>
		internal static bool ReadAppearance(object target, XmlNodeReader reader)
		{
			string name = null;
			if (target is Appearance)
			{
				Hashtable hashtable = new Hashtable();
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
					case XmlNodeType.Element:
						name = reader.Name;
						break;

					case XmlNodeType.Text:
						hashtable.Add(name, reader.Value);
						break;

					case XmlNodeType.EndElement:
						if (reader.Name.Equals("Appearance"))
						{
							return true;
						}
						break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the start of every occurrence of token in text, in ascending order, or null when
		/// there is none or either string is null or empty. Matches may overlap because the search
		/// resumes one character after each match: text aaa with token aa gives 0 and 1. A maxCount
		/// above -1 stops after that many matches.
		/// </summary>
		private static List<int> FindAllIndices(string text, string token, int maxCount)
		{
			// Tokens made only of characters below 256 are matched ordinally; a token with any
			// wider character is matched by the current culture's comparison rules.
			bool narrowChars = true;
			if (token != null)
			{
				foreach (char c in token)
				{
					if (c >= 256)
					{
						narrowChars = false;
						break;
					}
				}
			}
			StringComparison comparisonType = narrowChars ? StringComparison.Ordinal : StringComparison.CurrentCulture;
			List<int> result = null;
			int found = 0;
			int start = 0;
			if (text != null && text.Length > 0 && token != null && token.Length > 0)
			{
				result = new List<int>();
				int length = text.Length;
				int tokenLength = token.Length;
				while (found >= 0 && start <= length - tokenLength)
				{
					found = text.IndexOf(token, start, comparisonType);
					if (found != -1)
					{
						result.Add(found);
						start = found + 1;
						if (maxCount > -1 && result.Count >= maxCount)
						{
							break;
						}
					}
				}
			}
			if (result != null && result.Count > 0)
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// Removes positions where token is really part of containingToken. offset is where token
		/// sits inside containingToken; a match is dropped when containingToken appears at the
		/// match minus offset. Example: LF inside CR LF has offset 1, so an LF at 5 is removed when
		/// 4 and 5 hold CR LF. A shifted start of 0 is not checked, and nothing changes when token
		/// is not inside containingToken.
		/// </summary>
		private static void RemoveOverlappingMatches(List<int> positions, string token, string containingToken, string text)
		{
			int textLength = (text != null) ? text.Length : 0;
			int containingLength = (containingToken != null) ? containingToken.Length : 0;
			int tokenLength = (token != null) ? token.Length : 0;
			if (positions != null && textLength > 0 && containingLength > 0 && tokenLength > 0)
			{
				int offset = containingToken.IndexOf(token);
				if (offset >= 0)
				{
					int index = 0;
					while (index < positions.Count)
					{
						int start = positions[index] - offset;
						if (start > 0 && text.Substring(start, Math.Min(containingLength, textLength - start)).Equals(containingToken))
						{
							positions.RemoveRange(index, 1);
						}
						else
						{
							index++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Splits data with ParseDelimitedRows, which uses tab, Environment.NewLine and the double
		/// quote, and joins each row's fields back with tabs, giving one string per row. The three
		/// delimiter arguments are not used. Quote characters stay in the fields, and a line break
		/// inside a quoted field stays inside its row.
		/// </summary>
		internal static string[] FlattenTextRows(string data, string rowDelimiter, string columnDelimiter, string cellDelimiter)
		{
			List<List<string>> rows = SpreadSerializer.ParseDelimitedRows(data, false);
			if (rows != null)
			{
				List<string> result = new List<string>();
				foreach (List<string> row in rows)
				{
					result.Add(string.Join("\t", row.ToArray()));
				}
				return result.ToArray();
			}
			return null;
		}

		/// <summary>
		/// Cuts data into lines at rowDelimiter, leaving row delimiters inside quoted fields alone.
		/// It collects quote positions, drops doubled quotes and quotes that belong to a delimiter,
		/// keeps only quotes that open or close a field, and removes row breaks lying between an
		/// opening and a closing quote. A maxCount above -1 caps the row breaks and so the number
		/// of lines.
		/// </summary>
		internal static string[] SplitTextFields(string data, string rowDelimiter, string columnDelimiter, string cellDelimiter, int maxCount)
		{
			int length = data.Length;
			List<int> quotes;
			List<int> breaks;
			int i;
			int j;
			int quoteLength = 0;
			int columnLength = 0;
			int rowLength = 0;
			if (rowDelimiter != null && rowDelimiter.Length > 0)
			{
				rowLength = rowDelimiter.Length;
			}
			if (columnDelimiter != null && columnDelimiter.Length > 0)
			{
				columnLength = columnDelimiter.Length;
			}
			if (cellDelimiter != null && cellDelimiter.Length > 0)
			{
				quoteLength = cellDelimiter.Length;
			}
			quotes = SpreadSerializer.FindAllIndices(data, cellDelimiter, -1);
			if (quotes != null)
			{
				// Doubled quotes are escapes, not field boundaries: when quote i+1 is directly
				// followed by quote i+2, both positions are removed. Example: "a""b" has quotes at
				// 0, 2, 3 and 5; 2 and 3 are removed, leaving the pair 0 and 5.
				for (i = 0; i <= quotes.Count - 2; i++)
				{
					while (i < quotes.Count - 2 && quotes[i + 1] + quoteLength == quotes[i + 2])
					{
						quotes.RemoveRange(i + 1, 2);
					}
				}
			}
			SpreadSerializer.RemoveOverlappingMatches(quotes, cellDelimiter, rowDelimiter, data);
			SpreadSerializer.RemoveOverlappingMatches(quotes, cellDelimiter, columnDelimiter, data);
			if (quotes != null)
			{
				// Pairing pass: even-indexed quotes should open a field and odd ones close it, and
				// parity flips whenever a quote is removed so the alternation holds for the rest.
				// An opener is kept only at the start of the text or right after a column or row
				// delimiter. Example: in ab"c the quote at 2 follows b and is removed.
				int parity = 0;
				for (i = 0; i < quotes.Count; i++)
				{
					int position = quotes[i];
					// A quote after the first character but nearer the start than a column
					// delimiter's length cannot follow one, so it is removed at once; this only
					// arises with delimiters longer than one character.
					if (position > 0 && position < columnLength)
					{
						quotes.RemoveRange(i--, 1);
						parity = 1 - parity;
					}
					else
					{
						if (position > 0 && i % 2 == parity)
						{
							if (position < columnLength || !data.Substring(position - columnLength, columnLength).Equals(columnDelimiter))
							{
								if (position < rowLength || !data.Substring(position - rowLength, rowLength).Equals(rowDelimiter))
								{
									quotes.RemoveRange(i--, 1);
									parity = 1 - parity;
									continue;
								}
							}
						}
						// A closer is removed when neither a column nor a row delimiter follows
						// it; the check only runs where the text has room for both after the
						// quote, so a quote near the end of the text is kept.
						if (position < length - quoteLength && i % 2 == 1 - parity && position < length - quoteLength - columnLength && !data.Substring(position + quoteLength, columnLength).Equals(columnDelimiter) && position < length - quoteLength - rowLength && !data.Substring(position + quoteLength, rowLength).Equals(rowDelimiter))
						{
							quotes.RemoveRange(i--, 1);
							parity = 1 - parity;
						}
					}
				}
			}
			// Row break positions, capped at maxCount, minus those that fall inside a column
			// delimiter or a cell delimiter.
			breaks = SpreadSerializer.FindAllIndices(data, rowDelimiter, maxCount);
			SpreadSerializer.RemoveOverlappingMatches(breaks, rowDelimiter, columnDelimiter, data);
			SpreadSerializer.RemoveOverlappingMatches(breaks, rowDelimiter, cellDelimiter, data);
			// With no row break the whole text is one line; empty data therefore gives a single
			// empty line.
			if (breaks == null)
			{
				return new string[]
				{
					data
				};
			}
			if (quotes != null)
			{
				// Row breaks strictly between an opening and a closing quote are removed. Both
				// lists are ascending, so resume lets each quote pair continue from where the
				// previous pair stopped.
				int resume = 0;
				for (i = 0; i < quotes.Count - 1; i += 2)
				{
					j = resume;
					while (j < breaks.Count)
					{
						if (quotes[i] < breaks[j] && breaks[j] < quotes[i + 1])
						{
							breaks.RemoveRange(j, 1);
						}
						else
						{
							if (breaks[j] >= quotes[i + 1])
							{
								resume = j;
								break;
							}
							j++;
						}
					}
				}
			}
			string[] result;
			// When the cap on breaks was reached the array has one slot per break and the text
			// after the last break is dropped: maxCount 2 on three lines gives only the first two.
			// Otherwise there is one slot more than breaks.
			if (maxCount > -1 && breaks.Count >= maxCount)
			{
				result = new string[breaks.Count];
			}
			else
			{
				result = new string[breaks.Count + 1];
			}
			int start = 0;
			// Each line runs from the end of the previous break to the next break; start then
			// skips the row delimiter.
			for (j = 0; j < breaks.Count && start < data.Length; j++)
			{
				result[j] = data.Substring(start, breaks[j] - start);
				start = breaks[j] + rowLength;
			}
			// The last slot is filled only when the loop left it empty. Text ending in CR LF,
			// checked literally whatever rowDelimiter is, gives a final empty line; otherwise the
			// rest of the text is the last line, and when nothing is left the empty slot is
			// dropped. Example: a;b; with ; as delimiter gives a and b.
			if (j < result.Length)
			{
				string text = data;
				string trimmed = data.Remove(data.Length - 1, 1);
				if (text.EndsWith("\n") && trimmed.EndsWith("\r"))
				{
					result[result.Length - 1] = "";
				}
				else if (length - start > 0)
				{
					result[j] = data.Substring(start, length - start);
				}
				else
				{
					string[] shorter = new string[result.Length - 1];
					Array.Copy(result, 0, shorter, 0, result.Length - 1);
					return shorter;
				}
			}
			return result;
		}

		/// <summary>
		/// Rewrites every line break as CR LF: a lone CR, a lone LF, CR LF and LF CR each become
		/// one CR LF. Example: a, LF, b, CR, c becomes a, CR LF, b, CR LF, c, while CR CR counts as
		/// two breaks. The builder starts at twice the input length, the most the output can need.
		/// </summary>
		internal static string NormalizeNewLines(string text)
		{
			char[] separator = new char[]
			{
				'\r',
				'\n'
			};
			int i = -1;
			int start = 0;
			int length = text.Length;
			StringBuilder stringBuilder = new StringBuilder(length * 2);
			while (start < length)
			{
				i = text.IndexOfAny(separator, i + 1);
				if (i != -1)
				{
					stringBuilder.Append(text, start, i - start);
					stringBuilder.Append(separator, 0, 2);
					if (i < length - 1)
					{
						if (text[i] == separator[0])
						{
							if (text[i + 1] == separator[1])
							{
								i++;
							}
						}
						else if (text[i + 1] == separator[0])
						{
							i++;
						}
					}
					start = i + 1;
				}
				else
				{
					stringBuilder.Append(text, start, length - start);
					break;
				}
			}
			text = stringBuilder.ToString();
			return text;
		}

		/// <summary>
		/// Counts rows and the widest row's fields in tab-separated text broken by
		/// Environment.NewLine. Scanning jumps from delimiter to delimiter, so a quote opens a
		/// quoted section only at the start of the text or a field; delimiters inside it are not
		/// counted and a doubled quote does not end it. Empty text gives 1 row and 0 columns, and a
		/// trailing line break adds a row. Example: a, tab, b, CR LF, c gives 2 rows and 2 columns.
		/// </summary>
		internal static void CountTextDimensions(string text, ref int rowCount, ref int columnCount)
		{
			char quote = '"';
			char escape = '"';
			char tab = '\t';
			string newLine = Environment.NewLine;
			int columns = 0;
			rowCount = 1;
			columnCount = 0;
			char[] anyOf = new char[]
			{
				tab,
				newLine[0]
			};
			int i = 0;
			int length = text.Length;
			while (i < length)
			{
				// The quote scan leaves i just after the closing quote; a closing quote that is
				// the last character ends the scan at the end of the text, and an unclosed quote
				// runs to the end.
				if (i < length - 1 && text[i] == quote)
				{
					while (i < length)
					{
						i++;
						i = text.IndexOf(quote, i);
						if (i == -1)
						{
							i = length - 1;
							break;
						}
						if (i + 1 < length)
						{
							i++;
							if (text[i] != escape)
							{
								break;
							}
						}
					}
				}
				else
				{
					i = text.IndexOfAny(anyOf, i);
					bool isNewLine = false;
					if (i == -1)
					{
						// Past the last delimiter the row's final field is counted; the method
						// returns here unless an earlier row was already at least as wide, in
						// which case the loop is left.
						if (columnCount >= columns + 1)
						{
							break;
						}
						columnCount = columns + 1;
						return;
					}
					columns++;
					isNewLine = (text[i] == newLine[0]);
					bool isTab = text[i] == tab;
					i++;
					if (isNewLine)
					{
						// This reads the character after the newline's first character, when the
						// newline has two and the text goes on.
						if (newLine.Length > 1 && i < length && text[i] == newLine[1])
						{
							i++;
						}
						if (columnCount < columns)
						{
							columnCount = columns;
						}
						columns = 0;
						rowCount++;
					}
					// A tab as the last character still starts one more, empty field.
					if (isTab && i == length && columnCount < columns + 1)
					{
						columnCount = columns + 1;
					}
				}
			}
		}

		/// <summary>
		/// Splits tab-separated text broken by Environment.NewLine into rows of fields, with the
		/// same quote rule as CountTextDimensions. Quote characters stay in the field text, and
		/// firstRowOnly stops at the first line break. The result holds at least one row; a
		/// trailing line break leaves a final row with no fields, and a trailing tab adds an empty
		/// last field.
		/// </summary>
		internal static List<List<string>> ParseDelimitedRows(string text, bool firstRowOnly)
		{
			char quote = '"';
			char escape = '"';
			char tab = '\t';
			string newLine = Environment.NewLine;
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			rows.Add(row);
			char[] anyOf = new char[]
			{
				tab,
				newLine[0]
			};
			int start = 0;
			int i = 0;
			int length = text.Length;
			while (i < length)
			{
				if (i < length - 1 && text[i] == quote)
				{
					while (i < length)
					{
						i++;
						i = text.IndexOf(quote, i);
						if (i == -1)
						{
							i = length - 1;
							break;
						}
						if (i + 1 < length)
						{
							i++;
							if (text[i] != escape)
							{
								break;
							}
						}
					}
				}
				else
				{
					i = text.IndexOfAny(anyOf, i);
					bool isNewLine = false;
					if (i == -1)
					{
						row.Add(text.Substring(start));
						break;
					}
					// Each field is the text from start up to the delimiter just found, so a
					// quoted section just lengthens the field it belongs to.
					row.Add(text.Substring(start, i - start));
					isNewLine = (text[i] == newLine[0]);
					bool isTab = text[i] == tab;
					i++;
					if (isNewLine)
					{
						if (firstRowOnly)
						{
							break;
						}
						row = new List<string>();
						rows.Add(row);
						if (newLine.Length > 1 && i < length && text[i] == newLine[1])
						{
							i++;
						}
					}
					start = i;
					if (isTab && length == i)
					{
						row.Add(string.Empty);
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Returns the fields of the first line only, or a single empty field when that line has
		/// none; the delimiter arguments are not used.
		/// </summary>
		internal static string[] SplitFirstRow(string text, string rowDelimiter, string columnDelimiter, string cellDelimiter)
		{
			List<List<string>> rows = SpreadSerializer.ParseDelimitedRows(text, true);
			if (rows != null && rows.Count > 0 && rows[0].Count > 0)
			{
				return rows[0].ToArray();
			}
			return new string[]
			{
				string.Empty
			};
		}

		/// <summary>
		/// Returns the text after the count-th tab. Example: with a, tab, b, tab, c, count 1 gives
		/// b, tab, c and count 2 gives c; when the tabs run out or end the text, the result is
		/// empty. Quotes are not considered, and a count of zero or less returns the text
		/// unchanged.
		/// </summary>
		internal static string SkipLeadingFields(string text, int count)
		{
			if (count <= 0)
			{
				return text;
			}
			if (!string.IsNullOrEmpty(text))
			{
				int skipped = 0;
				int index = 0;
				int length = text.Length;
				while (skipped < count && index < length)
				{
					if (text[index] == '\t')
					{
						skipped++;
					}
					index++;
				}
				if (index < length)
				{
					return text.Substring(index);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Removes the outer double quotes from a field and turns each doubled quote inside into
		/// one. Scanning stops at the first lone quote followed by another character, and
		/// everything after that quote is appended as it stands. Example: "x""y" gives x"y. Text
		/// that is null, empty or does not start with a quote is returned as it is.
		/// </summary>
		private static string UnquoteField(string text)
		{
			if (string.IsNullOrEmpty(text) || !text.StartsWith("\""))
			{
				return text;
			}
			bool expectQuote = true;
			string result = string.Empty;
			for (int i = 1; i < text.Length; i++)
			{
				if (text[i] == '"')
				{
					if (expectQuote)
					{
						expectQuote = false;
						if (i + 1 < text.Length && text[i + 1] != '"')
						{
							result += text.Substring(i + 1);
							break;
						}
						continue;
					}
					else
					{
						result += text[i].ToString();
						expectQuote = true;
					}
				}
				else
				{
					result += text[i].ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// Splits one line into fields at columnDelimiter, ignoring column delimiters inside quoted
		/// fields. Doubled quotes are collapsed in the text itself before splitting, and a field
		/// wrapped in cellDelimiter loses the outer pair. With a positive maxCount the column
		/// breaks are capped so at most that many fields come back.
		/// </summary>
		internal static string[] SplitFieldsWithQuotes(string text, string rowDelimiter, string columnDelimiter, string cellDelimiter, int maxCount)
		{
			int length = text.Length;
			List<int> quotes;
			List<int> breaks;
			int i;
			int j;
			int quoteLength = 0;
			int columnLength = 0;
			int rowLength = 0;
			int start;
			int end;
			string[] result;
			StringBuilder stringBuilder = new StringBuilder();
			if (rowDelimiter != null && rowDelimiter.Length > 0)
			{
				rowLength = rowDelimiter.Length;
			}
			if (columnDelimiter != null && columnDelimiter.Length > 0)
			{
				columnLength = columnDelimiter.Length;
			}
			if (cellDelimiter != null && cellDelimiter.Length > 0)
			{
				quoteLength = cellDelimiter.Length;
			}
			quotes = SpreadSerializer.FindAllIndices(text, cellDelimiter, -1);
			SpreadSerializer.RemoveOverlappingMatches(quotes, cellDelimiter, rowDelimiter, text);
			SpreadSerializer.RemoveOverlappingMatches(quotes, cellDelimiter, columnDelimiter, text);
			if (quotes != null)
			{
				// A doubled quote is collapsed by deleting the first of the two from the text and
				// shifting later positions left. Example: "a""b" with quotes at 0, 2, 3 and 5
				// becomes "a"b" with quotes at 0 and 4. The loop runs only when at least four
				// quote positions are present.
				for (i = 0; i <= quotes.Count - 4; i += 2)
				{
					while (i < quotes.Count - 2 && quotes[i + 1] + quoteLength == quotes[i + 2])
					{
						int removeAt = quotes[i + 1];
						int resumeAt = quotes[i + 2];
						stringBuilder.Remove(0, stringBuilder.Length);
						stringBuilder.Append(text.Substring(0, removeAt));
						stringBuilder.Append(text.Substring(resumeAt, length - resumeAt));
						text = stringBuilder.ToString();
						length -= quoteLength;
						quotes.RemoveRange(i + 1, 2);
						for (int shift = i + 1; shift < quotes.Count; shift++)
						{
							quotes[shift] = quotes[shift] - quoteLength;
						}
					}
				}
			}
			// Column breaks, capped at maxCount, minus those inside a row or cell delimiter and
			// those strictly between a pair of quotes; here the pairs are taken before the opener
			// and closer checks below.
			breaks = SpreadSerializer.FindAllIndices(text, columnDelimiter, maxCount);
			SpreadSerializer.RemoveOverlappingMatches(breaks, columnDelimiter, rowDelimiter, text);
			SpreadSerializer.RemoveOverlappingMatches(breaks, columnDelimiter, cellDelimiter, text);
			if (breaks != null && quotes != null)
			{
				for (i = 0; i < quotes.Count - 1; i += 2)
				{
					j = 0;
					while (j < breaks.Count)
					{
						if (quotes[i] < breaks[j] && breaks[j] < quotes[i + 1])
						{
							breaks.RemoveRange(j, 1);
						}
						else
						{
							j++;
						}
					}
				}
			}
			// Same opener and closer pass as in SplitTextFields, run after the column breaks have
			// been filtered.
			if (quotes != null)
			{
				int parity = 0;
				for (i = 0; i < quotes.Count; i++)
				{
					int position = quotes[i];
					if (position > 0 && position < columnLength)
					{
						quotes.RemoveRange(i--, 1);
						parity = 1 - parity;
					}
					else
					{
						if (position > 0 && i % 2 == parity)
						{
							if (position < columnLength || !text.Substring(position - columnLength, columnLength).Equals(columnDelimiter))
							{
								if (position < rowLength || !text.Substring(position - rowLength, rowLength).Equals(rowDelimiter))
								{
									quotes.RemoveRange(i--, 1);
									parity = 1 - parity;
									continue;
								}
							}
						}
						if (position < length - quoteLength && i % 2 == 1 - parity && position < length - quoteLength - columnLength && !text.Substring(position + quoteLength, columnLength).Equals(columnDelimiter) && position < length - quoteLength - rowLength && !text.Substring(position + quoteLength, rowLength).Equals(rowDelimiter))
						{
							quotes.RemoveRange(i--, 1);
							parity = 1 - parity;
						}
					}
				}
			}
			// With no column break the line is one field; outer cell delimiters are removed only
			// when something lies between them, so a field of just two quotes stays as it is.
			if (breaks == null)
			{
				stringBuilder.Remove(0, stringBuilder.Length);
				if (quoteLength > 0 && text.StartsWith(cellDelimiter) && text.EndsWith(cellDelimiter) && length > quoteLength * 2)
				{
					stringBuilder.Append(text.Substring(quoteLength, length - quoteLength * 2));
				}
				else
				{
					stringBuilder.Append(text);
				}
				return new string[]
				{
					stringBuilder.ToString()
				};
			}
			// Array sizing follows SplitTextFields: one slot per break when the cap was reached,
			// otherwise one more.
			if (maxCount > -1 && maxCount <= breaks.Count)
			{
				result = new string[breaks.Count];
			}
			else
			{
				result = new string[breaks.Count + 1];
			}
			start = 0;
			// Each field runs up to the next break, the last one to the end of the text. A field
			// that starts and ends with cellDelimiter and is at least two delimiters long loses
			// them, so two quotes alone become an empty field.
			for (j = 0; j <= breaks.Count && start < text.Length && result.Length > j; j++)
			{
				end = ((j < breaks.Count) ? breaks[j] : text.Length);
				result[j] = text.Substring(start, end - start);
				if (cellDelimiter != null && result[j].Length >= quoteLength * 2 && result[j].StartsWith(cellDelimiter) && result[j].EndsWith(cellDelimiter))
				{
					result[j] = result[j].Substring(quoteLength, result[j].Length - 2 * quoteLength);
				}
				start = end + columnLength;
			}
			// When the text ends right after a column delimiter the loop stops early and the last
			// slot becomes an empty field. Example: a, tab, b, tab gives a, b and an empty third
			// field.
			if (j < result.Length)
			{
				result[j] = text.Substring(start, length - start);
				if (cellDelimiter != null && result[j].Length > quoteLength * 2 && result[j].StartsWith(cellDelimiter) && result[j].EndsWith(cellDelimiter))
				{
					result[j] = result[j].Substring(quoteLength, result[j].Length - 2 * quoteLength);
				}
			}
			return result;
		}

		/// <summary>
		/// Wrapper chain: GetRangeText asks for no formulas and no hidden-cell handling,
		/// GetRangeTextWithFlags asks for a trailing delimiter after row header text, and
		/// GetRangeTextWithVisibility passes no password list.
		/// </summary>
		internal static string GetRangeText(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter)
		{
			return SpreadSerializer.GetRangeTextWithFlags(sheetView, row, column, rowCount, columnCount, unformatted, rowHeader, columnHeader, columnFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, false, false, false);
		}

		internal static string GetRangeTextWithFlags(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, bool includeFormulas, bool skipHidden, bool countHidden)
		{
			return SpreadSerializer.GetRangeTextWithVisibility(sheetView, row, column, rowCount, columnCount, unformatted, rowHeader, columnHeader, columnFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, skipHidden, countHidden, true);
		}

		internal static string GetRangeTextWithVisibility(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, bool includeFormulas, bool skipHidden, bool countHidden, bool trailingRowHeaderDelimiter)
		{
			return SpreadSerializer.BuildRangeText(sheetView, row, column, rowCount, columnCount, unformatted, rowHeader, columnHeader, columnFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, skipHidden, countHidden, trailingRowHeaderDelimiter, null);
		}

		/// <summary>
		/// Renders one area of the sheet as delimited text; the flags pick the area, first match
		/// wins: row header, column header, column footer, else data. Each cell becomes =formula
		/// when formulas are asked for and present, otherwise its value as text, formatted unless
		/// unformatted is set. Password cells come out empty and, when passwordCells is given, are
		/// added as Points with X the model row and Y the model column.
		/// </summary>
		internal static string BuildRangeText(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, bool includeFormulas, bool skipHidden, bool countHidden, bool trailingRowHeaderDelimiter, List<Point> passwordCells)
		{
			RalraNo ralraNo = sheetView.GetFirstOwner();
			// newStyle is true when the sheet has an owner whose LegacyBehaviors lacks the Style
			// bit; it enables formatting by number format code below.
			bool newStyle = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			bool collectPasswords = passwordCells != null;
			StringBuilder stringBuilder = new StringBuilder();
			ISheetDataModel sheetDataModel;
			ISheetStyleModel sheetStyleModel;
			ISheetAxisModel rowAxisModel;
			ISheetAxisModel columnAxisModel;
			IDataSourceSupport dataSourceSupport = null;
			IExpressionSupport expressionSupport = null;
			// The row whose bound columns show data-source text; -1 means the last column header
			// row.
			int autoTextRow = sheetView.ColumnHeaderAutoTextIndex;
			int defaultHeaderSize = -1;
			// With no moved rows or columns the view and model indexes match, which the enumerator
			// path below relies on.
			bool noReordering = sheetView.rowLayout.MovedCount == 0 && sheetView.columnLayout.MovedCount == 0;
			if (autoTextRow == -1)
			{
				autoTextRow = sheetView.ColumnHeaderRowCount - 1;
			}
			if (rowHeader)
			{
				sheetDataModel = sheetView.RowHeaderDataModel;
				sheetStyleModel = (unformatted ? null : sheetView.RowHeaderStyleModel);
				rowAxisModel = sheetView.RowAxisModel;
				columnAxisModel = sheetView.RowHeaderColumnAxisModel;
				defaultHeaderSize = (ralraNo != null) ? ralraNo.ActiveSkin.DefaultRowHeaderColumnWidth : -1;
			}
			else if (columnHeader)
			{
				sheetDataModel = sheetView.ColumnHeaderDataModel;
				sheetStyleModel = (unformatted ? null : sheetView.ColumnHeaderStyleModel);
				rowAxisModel = sheetView.ColumnHeaderRowAxisModel;
				columnAxisModel = sheetView.ColumnAxisModel;
				defaultHeaderSize = (ralraNo != null) ? ralraNo.ActiveSkin.DefaultColumnHeaderRowHeight : -1;
			}
			else if (columnFooter)
			{
				sheetDataModel = sheetView.ColumnFooterDataModel;
				sheetStyleModel = (unformatted ? null : sheetView.ColumnFooterStyleModel);
				rowAxisModel = sheetView.ColumnFooterRowAxisModel;
				columnAxisModel = sheetView.ColumnAxisModel;
				defaultHeaderSize = (ralraNo != null) ? ralraNo.ActiveSkin.DefaultColumnFooterRowHeight : -1;
			}
			else
			{
				sheetDataModel = sheetView.DataModel;
				sheetStyleModel = (unformatted ? null : sheetView.StyleModel);
				rowAxisModel = sheetView.RowAxisModel;
				columnAxisModel = sheetView.ColumnAxisModel;
			}
			// Data-source support is kept only when a data source is actually set.
			if (sheetView.DataModel is IDataSourceSupport)
			{
				dataSourceSupport = (IDataSourceSupport)sheetView.DataModel;
			}
			if (dataSourceSupport != null && dataSourceSupport.DataSource == null)
			{
				dataSourceSupport = null;
			}
			if (includeFormulas)
			{
				expressionSupport = (sheetDataModel as IExpressionSupport);
			}
			// -1 for row or column means all rows or all columns of the sheet, counted from 0.
			if (row == -1)
			{
				row = 0;
				rowCount = sheetView.RowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = sheetView.ColumnCount;
			}
			int hiddenRows = 0;
			// Fast path for the default data model with no moved rows or columns: an enumerator
			// supplies the next non-empty row and column, and GetValue is called only where
			// modelColumn equals that next column, so empty cells are not read. Other models call
			// GetValue for every cell.
			bool useEnumerator = sheetDataModel != null && sheetDataModel is DefaultSheetDataModel && noReordering;
			DefaultSheetDataModel.DefaultSheetDataModelEnumerator enumerator = useEnumerator ? ((DefaultSheetDataModel)sheetDataModel).EnumValues : null;
			int nextRow = useEnumerator ? enumerator.NextNonEmptyRow(row - 1) : sheetView.GetModelRowFromViewRow(row);
			// With countHidden, each skipped hidden row widens the loop by one, so the requested
			// number of visible rows is still written. Example: row 0, rowCount 3 and row 1 hidden
			// write rows 0, 2 and 3.
			for (int viewRow = row; viewRow < row + rowCount + hiddenRows; viewRow++)
			{
				if (useEnumerator && viewRow > nextRow && nextRow != -1 && viewRow < row + rowCount + hiddenRows)
				{
					nextRow = (useEnumerator ? enumerator.NextNonEmptyRow(nextRow) : viewRow);
				}
				int modelRow;
				// Column header and footer rows are not mapped; row header and data rows go
				// through the view-to-model row mapping unless the enumerator path made them
				// equal.
				if (rowHeader)
				{
					modelRow = (useEnumerator ? viewRow : sheetView.GetModelRowFromViewRow(viewRow));
				}
				else if (columnHeader || columnFooter)
				{
					modelRow = viewRow;
				}
				else
				{
					modelRow = (useEnumerator ? viewRow : sheetView.GetModelRowFromViewRow(viewRow));
				}
				// For data and row header rows, hidden means not visible or zero height; header
				// and footer rows use only their own axis model's visibility.
				if (skipHidden)
				{
					if ((columnHeader || columnFooter) && !rowAxisModel.GetVisible(viewRow))
					{
						if (countHidden)
						{
							hiddenRows++;
						}
						continue;
					}
					if (!columnHeader && !columnFooter && (!sheetView.GetRowVisible(viewRow) || sheetView.GetRowHeight(viewRow) == 0))
					{
						if (countHidden)
						{
							hiddenRows++;
						}
						continue;
					}
				}
				int hiddenColumns = 0;
				bool appendedDelimiter = false;
				int nextColumn = useEnumerator ? enumerator.NextNonEmptyColumnInRow(nextRow, column - 1) : sheetView.GetModelColumnFromViewColumn(column);
				for (int viewColumn = column; viewColumn < column + columnCount + hiddenColumns; viewColumn++)
				{
					object value = null;
					if (useEnumerator && nextRow != -1 && nextColumn != -1 && viewColumn > nextColumn && nextColumn < column + columnCount + hiddenColumns)
					{
						nextColumn = (useEnumerator ? enumerator.NextNonEmptyColumnInRow(nextRow, nextColumn) : viewColumn);
					}
					int modelColumn;
					// Row header columns are used as given; other areas map view columns to model
					// columns.
					if (rowHeader)
					{
						modelColumn = viewColumn;
					}
					else if (columnHeader || columnFooter)
					{
						modelColumn = (useEnumerator ? viewColumn : sheetView.GetModelColumnFromViewColumn(viewColumn));
					}
					else
					{
						modelColumn = (useEnumerator ? viewColumn : sheetView.GetModelColumnFromViewColumn(viewColumn));
					}
					if (skipHidden)
					{
						if (rowHeader)
						{
							// A row header column counts as hidden when its axis marks it
							// invisible or its size is 0; GetAxisSizeOrDefault is given the skin's
							// default header width.
							if (!columnAxisModel.GetVisible(modelColumn) || sheetView.GetAxisSizeOrDefault(modelColumn, defaultHeaderSize) == 0)
							{
								if (countHidden)
								{
									hiddenColumns++;
								}
								continue;
							}
						}
						if (!rowHeader && (!sheetView.GetColumnVisible(viewColumn) || sheetView.GetColumnWidth(viewColumn) == 0))
						{
							if (countHidden)
							{
								hiddenColumns++;
							}
							continue;
						}
					}
					string formula = null;
					if (expressionSupport != null)
					{
						formula = expressionSupport.GetFormula(modelRow, modelColumn);
					}
					// In the auto-text row of a column bound to a data source, the header text
					// comes from GetColumnHeaderValue instead of the column header model.
					if (columnHeader && viewRow == autoTextRow && dataSourceSupport != null && dataSourceSupport.IsColumnBound(modelColumn))
					{
						value = sheetView.GetColumnHeaderValue<object>(viewRow, viewColumn);
					}
					else if ((useEnumerator && modelColumn == nextColumn) || !useEnumerator)
					{
						value = sheetDataModel.GetValue(modelRow, modelColumn);
					}
					string text = null;
					// A formula wins over the value and is never passed to a formatter.
					if (formula != null)
					{
						text = "=" + formula;
					}
					else if (value != null)
					{
						text = value.ToString();
					}
					if (!unformatted && formula == null && text != null)
					{
						IFormatter formatter;
						// Worksheet style models yield a composite style format. When it maps to
						// no formatter but carries a number format code and new style is on, the
						// value is formatted by the workbook's number formatter under the workbook
						// set's culture; a failed format keeps the ToString text.
						if (sheetStyleModel is WorksheetStyleModel)
						{
							GrapeCity.Spreadsheet.StyleFormat compositeStyleFormat = ((WorksheetStyleModel)sheetStyleModel).GetCompositeStyleFormat(modelRow, modelColumn, -1, true, false);
							formatter = StyleBridge.GetFormatter(ref compositeStyleFormat);
							if (newStyle && formatter == null && !string.IsNullOrEmpty(compositeStyleFormat.NumberFormatCode))
							{
								GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet;
								GrapeCity.Spreadsheet.FormatResult result = compositeStyleFormat.GetFormatter((GrapeCity.Spreadsheet.IWorkbook)worksheet.Workbook, worksheet.WorkbookSet.Culture).Format(value, worksheet.Workbook.FormatOptions);
								if (result.Success)
								{
									text = result.Text;
								}
							}
						}
						else
						{
							// Other style models fill a StyleInfo, with viewRow modulo AltRowCount
							// choosing the alternating-row style.
							StyleInfo styleInfo = new StyleInfo();
							sheetStyleModel.GetCompositeInfo(modelRow, modelColumn, viewRow % sheetStyleModel.AltRowCount, styleInfo);
							formatter = styleInfo.Formatter;
						}
						if (formatter != null)
						{
							// A password text cell, or an IFormatter2 that reports a password, is
							// written as an empty cell instead of being formatted.
							bool canFormat = true;
							if (formatter is TextCellType)
							{
								TextCellType textCellType = formatter as TextCellType;
								if (textCellType.PasswordChar > '\0')
								{
									canFormat = false;
									text = null;
									value = null;
									if (collectPasswords)
									{
										passwordCells.Add(new Point(modelRow, modelColumn));
									}
								}
							}
							else if (formatter is IFormatter2)
							{
								IFormatter2 formatter2 = formatter as IFormatter2;
								if (formatter2.ContainsPassword)
								{
									canFormat = false;
									text = null;
									value = null;
									if (collectPasswords)
									{
										passwordCells.Add(new Point(modelRow, modelColumn));
									}
								}
							}
							if (canFormat)
							{
								// IFormatter2 formatters produce clipboard text; other formatters
								// use Format.
								if (formatter is IFormatter2)
								{
									text = (formatter as IFormatter2).FormatToClipboard(value);
								}
								else
								{
									text = formatter.Format(value);
								}
							}
						}
					}
					if (text != null)
					{
						// With a cell delimiter set, line breaks become CR LF, each cell delimiter
						// is doubled, and the text is wrapped in cell delimiters when forced or
						// when it contains a cell, column or row delimiter; formulas are never
						// wrapped. Example: say "hi" becomes "say ""hi""".
						if (cellDelimiter != null && cellDelimiter.Length > 0)
						{
							text = SpreadSerializer.NormalizeNewLines(text);
							text = text.Replace(cellDelimiter, cellDelimiter + cellDelimiter);
							if (formula == null && (forceCellDelimiter || text.IndexOf(cellDelimiter) != -1 || (columnDelimiter != null && text.IndexOf(columnDelimiter) != -1) || (rowDelimiter != null && text.IndexOf(rowDelimiter) != -1)))
							{
								text = cellDelimiter + text + cellDelimiter;
							}
						}
						stringBuilder.Append(text);
					}
					// A column delimiter follows every cell but the last; row header text with
					// trailingRowHeaderDelimiter gets one after its last cell too. Nothing is
					// appended while a single-column range has produced no text yet.
					appendedDelimiter = false;
					int lastColumn = column + columnCount - 1 + hiddenColumns;
					if (columnCount > 1 || stringBuilder.Length > 0)
					{
						if ((trailingRowHeaderDelimiter && rowHeader && viewColumn <= lastColumn) || viewColumn < lastColumn)
						{
							if (columnDelimiter != null && columnDelimiter.Length > 0)
							{
								stringBuilder.Append(columnDelimiter);
								appendedDelimiter = true;
							}
						}
					}
				}
				// When the columns after the last written cell were all skipped as hidden, that
				// cell's delimiter is left at the end; it is removed here, except for row header
				// text.
				if (skipHidden && appendedDelimiter && !rowHeader)
				{
					stringBuilder.Remove(stringBuilder.Length - columnDelimiter.Length, columnDelimiter.Length);
				}
				// Each row of a multi-row range ends with a row delimiter; a single row gets one
				// only when it produced text and is not row header text.
				if (rowCount > 1 || (stringBuilder.Length > 0 && !rowHeader))
				{
					if (rowDelimiter != null && rowDelimiter.Length > 0)
					{
						stringBuilder.Append(rowDelimiter);
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// PasteText pastes without formulas and without skipping hidden cells;
		/// PasteTextWithOptions selects the tab-delimited parse.
		/// </summary>
		internal static void PasteText(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter, string data, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool growRows, bool growColumns, bool ignoreLocked)
		{
			SpreadSerializer.PasteTextWithOptions(sheetView, row, column, rowCount, columnCount, unformatted, rowHeader, columnHeader, columnFooter, data, rowDelimiter, columnDelimiter, cellDelimiter, growRows, growColumns, ignoreLocked, false, false);
		}

		internal static void PasteTextWithOptions(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter, string data, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool growRows, bool growColumns, bool ignoreLocked, bool pasteFormulas, bool skipHidden)
		{
			SpreadSerializer.PasteTextToCells(sheetView, row, column, rowCount, columnCount, unformatted, rowHeader, columnHeader, columnFooter, data, rowDelimiter, columnDelimiter, cellDelimiter, growRows, growColumns, ignoreLocked, pasteFormulas, skipHidden, true);
		}

		/// <summary>
		/// Pastes delimited text into one area starting at row and column. Lines and fields advance
		/// in step with view rows and columns, stopping at rowCount and columnCount unless growRows
		/// or growColumns lets the model grow. Each field is parsed by the target cell's formatter
		/// and written, except where a cell is locked on a protected sheet or its type is static or
		/// read-only and ignoreStatic is not set.
		/// </summary>
		internal static void PasteTextToCells(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter, string data, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool growRows, bool growColumns, bool ignoreStatic, bool pasteFormulas, bool skipHidden, bool tabDelimitedParse)
		{
			string[] lines;
			string[] fields;
			object value = null;
			string parseFormat = null;
			IFormatProvider parseProvider = null;
			int hiddenRows = 0;
			int hiddenColumns = 0;
			SpreadView focusedView = null;
			// The first view whose owner has focus receives edit-error notifications; without one,
			// invalid cells are skipped without notice.
			if (sheetView != null)
			{
				foreach (SpreadView view in sheetView.SpreadViews)
				{
					if (view.Owner.Focused)
					{
						focusedView = view;
						break;
					}
				}
			}
			// Null data pastes nothing.
			if (data == null)
			{
				return;
			}
			ISheetDataModel sheetDataModel;
			ISheetStyleModel sheetStyleModel;
			if (rowHeader)
			{
				sheetDataModel = sheetView.RowHeaderDataModel;
				sheetStyleModel = sheetView.RowHeaderStyleModel;
			}
			else if (columnHeader)
			{
				sheetDataModel = sheetView.ColumnHeaderDataModel;
				sheetStyleModel = sheetView.ColumnHeaderStyleModel;
			}
			else if (columnFooter)
			{
				sheetDataModel = sheetView.ColumnFooterDataModel;
				sheetStyleModel = sheetView.ColumnFooterStyleModel;
			}
			else
			{
				sheetDataModel = sheetView.DataModel;
				sheetStyleModel = sheetView.StyleModel;
			}
			// For header and footer areas one trailing row delimiter is removed so it does not
			// become an extra empty line; data-area text keeps it.
			if ((rowHeader || columnHeader || columnFooter) && data.EndsWith(rowDelimiter, StringComparison.Ordinal))
			{
				data = data.Substring(0, data.Length - rowDelimiter.Length);
			}
			// The tab-delimited parse ignores the given delimiters and uses tab,
			// Environment.NewLine and the double quote, leaving quotes in the fields until
			// UnquoteField; otherwise the quote-aware splitters use the given delimiters.
			if (tabDelimitedParse)
			{
				lines = SpreadSerializer.FlattenTextRows(data, rowDelimiter, columnDelimiter, cellDelimiter);
			}
			else
			{
				lines = SpreadSerializer.SplitTextFields(data, rowDelimiter, columnDelimiter, cellDelimiter, -1);
			}
			// Each line goes to the next view row; without growRows, lines past rowCount are
			// dropped.
			for (int lineIndex = 0, viewRow = row; lineIndex < lines.Length && (growRows || viewRow < row + rowCount); lineIndex++, viewRow++)
			{
				// Hidden or zero-height rows are skipped and counted in hiddenRows, which keeps
				// accumulating across lines and widens the row limit by that many; pasting stops
				// at the end of the sheet.
				if (skipHidden)
				{
					int sheetRowCount = sheetView.RowCount;
					for (; viewRow < sheetRowCount && (!sheetView.GetRowVisible(viewRow) || sheetView.GetRowHeight(viewRow) == 0); viewRow++)
					{
						hiddenRows++;
					}
					if (viewRow >= sheetRowCount || viewRow >= row + rowCount + hiddenRows)
					{
						break;
					}
				}
				// The model is grown once to fit every remaining line. Example: at view row 10
				// with 5 lines and lineIndex 1, RowCount becomes 14.
				if (growRows && viewRow >= sheetDataModel.RowCount)
				{
					sheetDataModel.RowCount = viewRow + lines.Length - lineIndex;
				}
				if (tabDelimitedParse)
				{
					fields = SpreadSerializer.SplitFirstRow(lines[lineIndex], rowDelimiter, columnDelimiter, cellDelimiter);
				}
				else
				{
					fields = SpreadSerializer.SplitFieldsWithQuotes(lines[lineIndex], rowDelimiter, columnDelimiter, cellDelimiter, -1);
				}
				// In new style mode cells without their own cell type fall back to
				// UniversalCellType, which also serves as formatter when none is set.
				RalraNo ralraNo = sheetView.RalraNo;
				bool newStyle = ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0;
				UniversalCellType universalCellType = newStyle ? UniversalCellType.Instance : null;
				for (int viewColumn = column, fieldIndex = 0; fieldIndex < fields.Length && (growColumns || viewColumn < column + columnCount); viewColumn++, fieldIndex++)
				{
					if (skipHidden)
					{
						int sheetColumnCount = sheetView.ColumnCount;
						for (; viewColumn < sheetColumnCount && (!sheetView.GetColumnVisible(viewColumn) || sheetView.GetColumnWidth(viewColumn) == 0); viewColumn++)
						{
							hiddenColumns++;
						}
						if (viewColumn >= sheetColumnCount || viewColumn >= column + columnCount + hiddenColumns)
						{
							break;
						}
					}
					// Columns grow the same way, once, to fit every remaining field of the line.
					if (growColumns && viewColumn >= sheetDataModel.ColumnCount)
					{
						sheetDataModel.ColumnCount = viewColumn + fields.Length - fieldIndex;
					}
					string text = fields[fieldIndex];
					string formula;
					// The formula test runs on the field before unquoting, so in the tab-delimited
					// parse a quoted field starting with = is treated as text.
					if (pasteFormulas && text != null && text.StartsWith("="))
					{
						formula = text.Substring(1);
					}
					else
					{
						formula = null;
					}
					if (tabDelimitedParse)
					{
						text = SpreadSerializer.UnquoteField(text);
					}
					int modelRow;
					int modelColumn;
					// Row header columns and header or footer rows are used as given; other
					// indexes go through the view-to-model mapping. A negative model index skips
					// the cell.
					if (rowHeader)
					{
						modelRow = sheetView.GetModelRowFromViewRow(viewRow);
						modelColumn = viewColumn;
					}
					else if (columnHeader || columnFooter)
					{
						modelRow = viewRow;
						modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
					}
					else
					{
						modelRow = sheetView.GetModelRowFromViewRow(viewRow);
						modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
					}
					if (modelRow >= 0 && modelColumn >= 0)
					{
						IFormatter formatter = null;
						ICellType cellType = null;
						bool locked = false;
						// Worksheet style models supply the formatter, cell type and locked state
						// through StyleBridge; other models through a StyleInfo with the
						// alternating-row style for viewRow.
						if (sheetStyleModel is WorksheetStyleModel)
						{
							GrapeCity.Spreadsheet.StyleFormat compositeStyleFormat = ((WorksheetStyleModel)sheetStyleModel).GetCompositeStyleFormat(modelRow, modelColumn, -1, false, false);
							formatter = StyleBridge.GetFormatter(ref compositeStyleFormat);
							cellType = StyleBridge.GetCellType(ref compositeStyleFormat);
							if (cellType == null)
							{
								cellType = universalCellType;
								if (formatter == null)
								{
									formatter = universalCellType;
								}
							}
							locked = StyleBridge.IsLocked(ref compositeStyleFormat, newStyle);
						}
						else
						{
							StyleInfo styleInfo = new StyleInfo();
							sheetStyleModel.GetCompositeInfo(modelRow, modelColumn, viewRow % sheetStyleModel.AltRowCount, styleInfo);
							formatter = styleInfo.Formatter;
							cellType = styleInfo.CellType;
							locked = styleInfo.Locked;
						}
						// Locked cells are written only while the sheet is unprotected.
						if (!locked || !sheetView.Protect)
						{
							if (ignoreStatic || ((!(cellType is IStaticSupport) || !((IStaticSupport)cellType).Static) && (!(cellType is IReadOnlySupport) || !((IReadOnlySupport)cellType).ReadOnly)))
							{
								// Grows by one when the target sits exactly at the current end of
								// the model.
								if (growColumns && viewColumn == sheetDataModel.ColumnCount)
								{
									sheetDataModel.ColumnCount = viewColumn + 1;
								}
								if (growRows && viewRow == sheetDataModel.RowCount)
								{
									sheetDataModel.RowCount = viewRow + 1;
								}
								bool restoreParseFormat = false;
								UniversalCellType universalFormatter = formatter as UniversalCellType;
								if (formula == null)
								{
									// Text is parsed when pasting formatted, and also for
									// three-state check boxes when unformatted; otherwise the raw
									// text is stored.
									if (!unformatted || (cellType is CheckBoxCellType && ((CheckBoxCellType)cellType).ThreeState))
									{
										string savedFormat = string.Empty;
										IFormatProvider savedProvider = null;
										if (formatter != null)
										{
											// The formatter's default parse format is saved before
											// parsing so it can be put back afterwards; universal
											// formatters skip this.
											bool supportsParseFormat = formatter is IParseFormatSupport && sheetStyleModel is IParseFormatSupport && universalFormatter == null;
											restoreParseFormat = supportsParseFormat;
											if (supportsParseFormat)
											{
												((IParseFormatSupport)formatter).GetParseFormat(-1, -1, ref savedFormat, ref savedProvider);
											}
											if (universalFormatter != null)
											{
												// UniversalCellType parses the text against the
												// worksheet and reports a number format id; when the
												// id is not 0, the built-in number format with that
												// id is applied to the worksheet cell.
												int numberFormatId;
												value = universalFormatter.ParseEditText(text, sheetView.Worksheet, out numberFormatId);
												if (numberFormatId != 0)
												{
													((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[modelRow, modelColumn].ApplyNumberFormat(GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInNumberFormat(numberFormatId, (System.Globalization.CultureInfo)null));
												}
											}
											else
											{
												value = formatter.Parse(text);
											}
											// The field is invalid when parsing gave null for
											// non-empty text or the cell type rejects the value.
											// Without a focused view the cell is skipped. With
											// one, RaiseEditError is called and ShowEditError
											// follows when it returns false; the code then goes on
											// toward writing the value.
											if ((value == null && text != null && text.Length > 0) || (cellType != null && !cellType.IsValid(value)))
											{
												if (focusedView == null)
												{
													continue;
												}
												if (!focusedView.Owner.RaiseEditError(focusedView, true, EditError.InvalidCellData, viewRow, viewColumn, "Invalid cell data.", null, false))
												{
													focusedView.Owner.ShowEditError(focusedView, EditError.InvalidCellData, viewRow, viewColumn);
												}
											}
										}
										else
										{
											value = text;
										}
										// The format the formatter reports after parsing is kept
										// in parseFormat and parseProvider for the style model,
										// and the saved default is put back on the formatter.
										if (restoreParseFormat && universalFormatter == null)
										{
											((IParseFormatSupport)formatter).GetParseFormat(-1, -1, ref parseFormat, ref parseProvider);
											((IParseFormatSupport)formatter).SetParseFormat(-1, -1, savedFormat, savedProvider);
										}
									}
									else
									{
										value = text;
									}
								}
								else
								{
									value = text;
								}
								// An empty string becomes null so empty fields clear the cell,
								// except for pasted formulas.
								if (!pasteFormulas || formula == null)
								{
									if (string.Empty.Equals(value))
									{
										value = null;
									}
								}
								// Any exception while setting the formula or value is caught below
								// and ignored, and the next field is pasted.
								try
								{
									if (formula != null && sheetDataModel is IExpressionSupport)
									{
										((IExpressionSupport)sheetDataModel).SetFormula(modelRow, modelColumn, formula);
									}
									else
									{
										// The value is written when the field is empty, when the
										// cell is not a number, currency or percent type, or when
										// the value is non-null and valid. Example: abc pasted
										// into a number cell parses to null, so the cell is not
										// written.
										if ((value == null && (text == null || text.Length == 0)) || ((!(cellType is NumberCellType) && !(cellType is CurrencyCellType) && !(cellType is PercentCellType)) || ((value != null || text.Length <= 0) && cellType.IsValid(value))))
										{
											SpreadSerializer.SetModelValue(sheetDataModel, modelRow, modelColumn, value);
										}
										// Text and IFormatter2 cell types are checked again on the
										// raw text after the write, with the same error handling
										// as above.
										if (cellType is TextCellType || cellType is IFormatter2)
										{
											if (!cellType.IsValid(text))
											{
												if (focusedView == null)
												{
													continue;
												}
												if (!focusedView.Owner.RaiseEditError(focusedView, true, EditError.InvalidCellData, viewRow, viewColumn, "Invalid cell data.", null, false))
												{
													focusedView.Owner.ShowEditError(focusedView, EditError.InvalidCellData, viewRow, viewColumn);
												}
											}
										}
										// The per-cell parse format captured above is stored in
										// the style model.
										if (!unformatted && restoreParseFormat && universalFormatter == null)
										{
											((IParseFormatSupport)sheetStyleModel).SetParseFormat(modelRow, modelColumn, parseFormat, parseProvider);
										}
									}
								}
								catch
								{
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Worksheet data models get their own SetValue overload with two extra false arguments;
		/// other models get the plain interface call.
		/// </summary>
		private static void SetModelValue(ISheetDataModel dataModel, int row, int column, object value)
		{
			WorksheetDataModel worksheetDataModel = dataModel as WorksheetDataModel;
			if (worksheetDataModel != null)
			{
				worksheetDataModel.SetValue(row, column, value, false, false);
				return;
			}
			dataModel.SetValue(row, column, value);
		}

		/// <summary>
		/// With applyRowFilter false, this delegates to the unfiltered writer. That writer passes
		/// false for the filter, so no rows are dropped.
		/// </summary>
		internal static bool SaveTextToFile(SheetView sheetView, int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool includeFormulas, bool applyRowFilter)
		{
			if (!applyRowFilter)
			{
				return SpreadSerializer.SaveTextFileEncoded(sheetView, row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding, includeFormulas);
			}
			// With the row filter, BuildSheetText leaves out rows the sheet's filter marks as
			// filtered out, and the file is created or overwritten because append is false.
			try
			{
				StreamWriter streamWriter = new StreamWriter(fileName, false, encoding);
				streamWriter.Write(SpreadSerializer.BuildSheetText(sheetView, row, column, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, true));
				streamWriter.Close();
				streamWriter.Dispose();
			}
			catch (Exception)
			{
				throw;
			}
			return true;
		}

		/// <summary>
		/// Stream variant: the writer is flushed but not closed, so the caller's stream stays open
		/// and positioned after the text.
		/// </summary>
		internal static bool SaveTextToStream(SheetView sheetView, int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool includeFormulas, bool applyRowFilter)
		{
			if (!applyRowFilter)
			{
				return SpreadSerializer.SaveTextStreamEncoded(sheetView, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, encoding, includeFormulas);
			}
			try
			{
				StreamWriter streamWriter = new StreamWriter(stream, encoding);
				streamWriter.Write(SpreadSerializer.BuildSheetText(sheetView, row, column, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, applyRowFilter));
				streamWriter.Flush();
			}
			catch (Exception)
			{
				throw;
			}
			return true;
		}

		/// <summary>
		/// Returns the text instead of writing it; the footer and the row filter are never
		/// included.
		/// </summary>
		internal static string GetTextContent(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, bool includeFormulas)
		{
			return SpreadSerializer.BuildSheetText(sheetView, row, column, rowCount, columnCount, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, false);
		}

		/// <summary>
		/// Unfiltered file writer; the text is built in full before anything is written.
		/// </summary>
		internal static bool SaveTextFileEncoded(SheetView sheetView, int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool includeFormulas)
		{
			try
			{
				StreamWriter streamWriter = new StreamWriter(fileName, false, encoding);
				streamWriter.Write(SpreadSerializer.BuildSheetText(sheetView, row, column, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, false));
				streamWriter.Close();
				streamWriter.Dispose();
			}
			catch (Exception)
			{
				throw;
			}
			return true;
		}

		/// <summary>
		/// Unfiltered stream writer; like SaveTextToStream it leaves the stream open.
		/// </summary>
		internal static bool SaveTextStreamEncoded(SheetView sheetView, int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, Encoding encoding, bool includeFormulas)
		{
			try
			{
				StreamWriter streamWriter = new StreamWriter(stream, encoding);
				streamWriter.Write(SpreadSerializer.BuildSheetText(sheetView, row, column, rowCount, columnCount, unformatted, includeHeaders, includeFooter, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, false));
				streamWriter.Flush();
			}
			catch (Exception)
			{
				throw;
			}
			return true;
		}

		/// <summary>
		/// Builds the text for a range plus the chosen headers and footer: column header lines
		/// first, then one line per data row prefixed by its row header cells, then footer lines.
		/// When the data model reports its non-empty extent, the range is first trimmed to it and
		/// then widened again wherever headers or footer hold values or formulas further out.
		/// </summary>
		internal static string BuildSheetText(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter, bool includeFormulas, bool applyRowFilter)
		{
			if (sheetView == null)
			{
				throw new ArgumentNullException("sheetView");
			}
			sheetView.ValidateRangeArguments(row, column, rowCount, columnCount);
			StringBuilder stringBuilder = new StringBuilder();
			bool columnHeaders = includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly;
			bool rowHeaders = includeHeaders == IncludeHeaders.RowHeadersCustomOnly;
			bool bothHeaders = includeHeaders == IncludeHeaders.BothCustomOnly;
			string text;
			if (string.IsNullOrEmpty(columnDelimiter))
			{
				columnDelimiter = "\t";
			}
			if (string.IsNullOrEmpty(rowDelimiter))
			{
				rowDelimiter = "\r\n";
			}
			if (string.IsNullOrEmpty(cellDelimiter))
			{
				cellDelimiter = "\"";
			}
			if (bothHeaders)
			{
				columnHeaders = true;
				rowHeaders = true;
			}
			if (row == -1)
			{
				row = 0;
				rowCount = sheetView.RowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = sheetView.ColumnCount;
			}
			int fullRowCount = rowCount;
			int fullColumnCount = columnCount;
			// Trimming to the non-empty extent. Example: 100 requested rows from row 0 with 20
			// non-empty rows leave rowCount 20. A start past the last non-empty row makes the
			// count zero or negative, and no data rows are written.
			if (sheetView.DataModel is INonEmptyCells)
			{
				rowCount = Math.Min(rowCount, ((INonEmptyCells)sheetView.DataModel).NonEmptyRowCount - row);
				columnCount = Math.Min(columnCount, ((INonEmptyCells)sheetView.DataModel).NonEmptyColumnCount - column);
			}
			// Column header and footer cells beyond the trimmed width extend columnCount to the
			// furthest one holding a value or, with includeFormulas, a formula; row header cells
			// extend rowCount the same way. Example: data ending at column 3 and a header caption
			// in column 6 give columnCount 7 from column 0.
			if (columnHeaders)
			{
				for (int i = 0; i < sheetView.ColumnHeaderDataModel.RowCount; i++)
				{
					for (int j = column + columnCount; j < column + fullColumnCount && j < sheetView.ColumnCount; j++)
					{
						if (sheetView.ColumnHeaderDataModel.GetValue(i, sheetView.GetModelColumnFromViewColumn(j)) != null && j - column + 1 > columnCount)
						{
							columnCount = j - column + 1;
						}
						if (includeFormulas && sheetView.ColumnHeaderDataModel is IExpressionSupport && ((IExpressionSupport)sheetView.ColumnHeaderDataModel).GetFormula(i, sheetView.GetModelColumnFromViewColumn(j)) != null && j - column + 1 > columnCount)
						{
							columnCount = j - column + 1;
						}
					}
				}
			}
			if (rowHeaders)
			{
				for (int j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++)
				{
					for (int i = row + rowCount; i < row + fullRowCount && i < sheetView.RowCount; i++)
					{
						if (sheetView.RowHeaderDataModel.GetValue(sheetView.GetModelRowFromViewRow(i), j) != null && i - row + 1 > rowCount)
						{
							rowCount = i - row + 1;
						}
						if (includeFormulas && sheetView.RowHeaderDataModel is IExpressionSupport && ((IExpressionSupport)sheetView.RowHeaderDataModel).GetFormula(sheetView.GetModelRowFromViewRow(i), j) != null && i - row + 1 > rowCount)
						{
							rowCount = i - row + 1;
						}
					}
				}
			}
			if (includeFooter)
			{
				for (int i = 0; i < sheetView.ColumnFooterDataModel.RowCount; i++)
				{
					for (int j = column + columnCount; j < column + fullColumnCount && j < sheetView.ColumnCount; j++)
					{
						if (sheetView.ColumnFooterDataModel.GetValue(i, sheetView.GetModelColumnFromViewColumn(j)) != null && j - column + 1 > columnCount)
						{
							columnCount = j - column + 1;
						}
						if (includeFormulas && sheetView.ColumnFooterDataModel is IExpressionSupport && ((IExpressionSupport)sheetView.ColumnFooterDataModel).GetFormula(i, sheetView.GetModelColumnFromViewColumn(j)) != null && j - column + 1 > columnCount)
						{
							columnCount = j - column + 1;
						}
					}
				}
			}
			if (columnHeaders)
			{
				for (int i = 0; i < sheetView.ColumnHeaderDataModel.RowCount; i++)
				{
					// Header and footer lines start with one column delimiter per row header
					// column, so their fields line up with the data columns that follow the row
					// header fields.
					if (rowHeaders && columnDelimiter != null && columnDelimiter.Length > 0)
					{
						for (int k = 0; k < sheetView.RowHeaderDataModel.ColumnCount; k++)
						{
							stringBuilder.Append(columnDelimiter);
						}
					}
					text = SpreadSerializer.GetRangeTextWithFlags(sheetView, i, column, 1, columnCount, unformatted, false, true, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, false, false);
					stringBuilder.Append(text);
					// An empty range text is replaced by columnCount column delimiters to keep the
					// line's shape; a row delimiter is added unless the text already ends with
					// one.
					if (text.Length == 0)
					{
						for (int k = 0; k < columnCount; k++)
						{
							stringBuilder.Append(columnDelimiter);
						}
					}
					if (rowDelimiter != null && rowDelimiter.Length > 0 && !text.EndsWith(rowDelimiter))
					{
						stringBuilder.Append(rowDelimiter);
					}
				}
			}
			// Rows are left out only when filtering was asked for and the sheet has a row filter
			// that marks the row as filtered out.
			IRowFilter rowFilter = sheetView.RowFilter;
			bool filterRows = applyRowFilter && rowFilter != null;
			for (int i = row; i < row + rowCount; i++)
			{
				if (!filterRows || !rowFilter.IsRowFilteredOut(i))
				{
					if (rowHeaders)
					{
						// Row header text for a single row comes back without a row delimiter; the
						// checks below still strip one if present and add a column delimiter when
						// missing, so the data fields follow on the same line.
						text = SpreadSerializer.GetRangeTextWithFlags(sheetView, i, 0, 1, sheetView.RowHeaderDataModel.ColumnCount, unformatted, true, false, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, false, false);
						if (text.EndsWith(rowDelimiter))
						{
							int index = text.LastIndexOf(rowDelimiter);
							text = text.Remove(index, text.Length - index);
						}
						stringBuilder.Append(text);
						if (columnDelimiter != null && columnDelimiter.Length > 0 && !text.EndsWith(columnDelimiter))
						{
							stringBuilder.Append(columnDelimiter);
						}
					}
					// Data text for the row; an empty result is padded with columnCount delimiters
					// and a row delimiter closes the line.
					text = SpreadSerializer.GetRangeTextWithFlags(sheetView, i, column, 1, columnCount, unformatted, false, false, false, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, false, false);
					stringBuilder.Append(text);
					if (columnDelimiter != null && columnDelimiter.Length > 0 && text.Length == 0)
					{
						for (int k = 0; k < columnCount; k++)
						{
							stringBuilder.Append(columnDelimiter);
						}
					}
					if (rowDelimiter != null && rowDelimiter.Length > 0 && !text.EndsWith(rowDelimiter))
					{
						stringBuilder.Append(rowDelimiter);
					}
				}
			}
			if (includeFooter)
			{
				for (int i = 0; i < sheetView.ColumnFooterDataModel.RowCount; i++)
				{
					if (rowHeaders && columnDelimiter != null && columnDelimiter.Length > 0)
					{
						for (int k = 0; k < sheetView.RowHeaderDataModel.ColumnCount; k++)
						{
							stringBuilder.Append(columnDelimiter);
						}
					}
					text = SpreadSerializer.GetRangeTextWithFlags(sheetView, i, column, 1, columnCount, unformatted, false, false, true, rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, includeFormulas, false, false);
					stringBuilder.Append(text);
					if (columnDelimiter != null && columnDelimiter.Length > 0 && text.Length == 0)
					{
						for (int k = 0; k < columnCount; k++)
						{
							stringBuilder.Append(columnDelimiter);
						}
					}
					if (rowDelimiter != null && rowDelimiter.Length > 0 && !text.EndsWith(rowDelimiter))
					{
						stringBuilder.Append(rowDelimiter);
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Returns true when the file parses as XML and has a top-level element named Spread.
		/// Malformed XML gives false; any other load error, such as a missing file, is rethrown.
		/// The whole document is loaded to answer.
		/// </summary>
		public static bool IsSpreadXmlFile(string fileName)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(fileName);
			}
			catch (XmlException)
			{
				return false;
			}
			catch (Exception)
			{
				throw;
			}
			XmlNode xmlNode = xmlDocument.FirstChild;
			while (xmlNode != null && !xmlNode.Name.Equals("Spread"))
			{
				xmlNode = xmlNode.NextSibling;
			}
			if (xmlNode != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stream variant; XmlDocument.Load reads from the stream and its position is not restored
		/// afterwards.
		/// </summary>
		public static bool IsSpreadXmlFile(Stream stream)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(stream);
			}
			catch (XmlException)
			{
				return false;
			}
			catch (Exception)
			{
				throw;
			}
			XmlNode xmlNode = xmlDocument.FirstChild;
			while (xmlNode != null && !xmlNode.Name.Equals("Spread"))
			{
				xmlNode = xmlNode.NextSibling;
			}
			if (xmlNode != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Exports through a type loaded at run time: the assembly from LoadHtmlAssembly, its
		/// Export type and a static SaveHtml method with exactly these parameter types. If any of
		/// them is missing nothing happens and no error is raised. Exceptions thrown by the export
		/// reach the caller wrapped in TargetInvocationException by MethodInfo.Invoke.
		/// </summary>
		public static void SaveHtml(SheetView sheetView, string filename)
		{
			Assembly assembly = sheetView.LoadHtmlAssembly();
			if (assembly != null)
			{
				Type type = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (type != null)
				{
					MethodInfo method = type.GetMethod("SaveHtml", new Type[]
					{
						typeof(SheetView),
						typeof(string)
					});
					if (method != null)
					{
						method.Invoke(null, new object[]
						{
							sheetView,
							filename
						});
					}
				}
			}
		}

		/// <summary>
		/// Stream counterpart, resolved by the same lookup with a Stream parameter.
		/// </summary>
		public static void SaveHtml(SheetView sheetView, Stream stream)
		{
			Assembly assembly = sheetView.LoadHtmlAssembly();
			if (assembly != null)
			{
				Type type = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (type != null)
				{
					MethodInfo method = type.GetMethod("SaveHtml", new Type[]
					{
						typeof(SheetView),
						typeof(Stream)
					});
					if (method != null)
					{
						method.Invoke(null, new object[]
						{
							sheetView,
							stream
						});
					}
				}
			}
		}

		/// <summary>
		/// Overloads without columnFooter pass false for it.
		/// </summary>
		public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, string filename)
		{
			SpreadSerializer.SaveHtmlRange(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, filename);
		}

		/// <summary>
		/// Range export resolved by the nine-parameter SaveHtmlRange signature; the arguments are
		/// boxed and passed in the same order.
		/// </summary>
		public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, string filename)
		{
			Assembly assembly = sheetView.LoadHtmlAssembly();
			if (assembly != null)
			{
				Type type = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (type != null)
				{
					MethodInfo method = type.GetMethod("SaveHtmlRange", new Type[]
					{
						typeof(SheetView),
						typeof(int),
						typeof(int),
						typeof(int),
						typeof(int),
						typeof(bool),
						typeof(bool),
						typeof(bool),
						typeof(string)
					});
					if (method != null)
					{
						method.Invoke(null, new object[]
						{
							sheetView,
							row,
							column,
							rowCount,
							columnCount,
							rowHeaders,
							columnHeaders,
							columnFooter,
							filename
						});
					}
				}
			}
		}

		public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, Stream stream)
		{
			SpreadSerializer.SaveHtmlRange(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, stream);
		}

		public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, Stream stream)
		{
			Assembly assembly = sheetView.LoadHtmlAssembly();
			if (assembly != null)
			{
				Type type = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (type != null)
				{
					MethodInfo method = type.GetMethod("SaveHtmlRange", new Type[]
					{
						typeof(SheetView),
						typeof(int),
						typeof(int),
						typeof(int),
						typeof(int),
						typeof(bool),
						typeof(bool),
						typeof(bool),
						typeof(Stream)
					});
					if (method != null)
					{
						method.Invoke(null, new object[]
						{
							sheetView,
							row,
							column,
							rowCount,
							columnCount,
							rowHeaders,
							columnHeaders,
							columnFooter,
							stream
						});
					}
				}
			}
		}

		/// <summary>
		/// StringWriter that reports UTF-8 as its encoding, so an XmlWriter writing into it
		/// declares utf-8 instead of the UTF-16 a plain StringWriter reports.
		/// </summary>
		internal class Utf8StringWriter : StringWriter
		{
			public override Encoding Encoding
			{
				get
				{
					return Encoding.UTF8;
				}
			}

			public Utf8StringWriter()
			{
			}
		}
	}
}
