/*
 * Encodes cell and range references and array constants into fixed-size byte tokens appended to a
 * token list, rebuilds formula text from a list of operand strings, formats cell addresses in A1
 * or R1C1 style, and parses an IF whose branch bytes are handed to child parsers. The encoders and
 * the IF parser share the parser's position state: baseRow, baseColumn, _baseColumn, the
 * _rowOffsets and _columnOffsets tables indexed by baseRow, the external-workbook flags, and the
 * warnings collection. WriteReference and WriteArray each fill a private buffer through a
 * BinaryWriter and then add that buffer to tokens. ParseIfFunction reads from formulaReader and
 * expects it to sit at the IF's encoded bytes. The AddWarning variants record a message and return
 * CalcError.Name to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FarPoint.CalcEngine;

#pragma warning disable 1591
internal partial class FormulaParser2
{
	internal enum EncodingMode
	{
		Operand = 0,
		Operator = 1,
		Function = 2
	}

	/// <summary>
	/// Both writers compare these values with ==, so each call passes exactly one of them. In
	/// WriteReference's local, non-shared path, a value outside the three writes no class byte,
	/// which leaves the buffer's first byte zero.
	/// </summary>
	public enum ArgKind
	{
		Reference = 1,
		Value = 2,
		Array = 4
	}

	/// <summary>
	/// Shared makes WriteReference store relative rows and columns as the reference's own offsets
	/// instead of base-adjusted positions, and it selects a different invalid token. Column changes
	/// only the output for single, non-range references in the local workbook.
	/// </summary>
	internal enum ReferenceMode
	{
		Cell = 0,
		Column = 1,
		Shared = 2
	}

	#region Methods
	///<summary>
	///Writes the token for a cell or range reference.
	///</summary>
	///<param name="tokens">Receives the written token.</param>
	///<param name="reference">Reference expression.</param>
	///<param name="externSheets">External sheet entries.</param>
	///<param name="argKind">
	///  ArgKind.Reference - Reference token class.
	///  ArgKind.Value - Value token class.
	///  ArgKind.Array - Array token class.
	///</param>
	///<param name="mode">Kind of reference to write.</param>
	private void WriteReference(System.Collections.ArrayList tokens, ReferenceExpression reference, System.Collections.ArrayList externSheets, FormulaParser2.ArgKind argKind, FormulaParser2.ReferenceMode mode)
	{
		byte[] buffer = null;
		ushort columnBits = 0;
		ushort firstRow = 0;
		ushort firstColumn = 0;
		System.IO.MemoryStream memoryStream = null;
		System.IO.BinaryWriter binaryWriter = null;
		bool allColumns = false;
		bool allRows = false;
		bool invalid = false;
		// These checks use the unadjusted start plus count. Exceeding the limit logs a warning and
		// marks the reference invalid, which skips all encoding and falls through to the fixed
		// error token at the end. For example, Column 250 with ColumnCount 10 gives 260, which is
		// over 256.
		if (reference.Column + reference.ColumnCount > 256)
		{
			this.AddWarning(FarPoint.Excel.ExcelWarningCode.ExceedMaxExcelColumn, "Reference columns are greater than the Excel maximum of 256: Column=" + reference.Column.ToString(CultureInfo.InvariantCulture) + " Column Count=" + reference.ColumnCount.ToString(CultureInfo.InvariantCulture));
			invalid = true;
		}
		if (reference.Row + reference.RowCount > 65536)
		{
			this.AddWarning(FarPoint.Excel.ExcelWarningCode.ExceedMaxExcelColumn, "Reference rows are greater than the Excel maximum of 65536: Row=" + reference.Row.ToString(CultureInfo.InvariantCulture) + " Row Count=" + reference.RowCount.ToString(CultureInfo.InvariantCulture));
			invalid = true;
		}
		// An absolute row of -1 marks every row. No start row is computed, and a range then ends
		// at row 65535.
		if (!reference.RowRelative && reference.Row == -1)
		{
			allRows = true;
		}
		// An absolute column of -1 likewise marks every column, and a range then ends at column
		// 255.
		if (!reference.ColumnRelative && reference.Column == -1)
		{
			allColumns = true;
		}
		if (!allRows && !invalid)
		{
			// A relative row is shifted by this.baseColumn, and an absolute row gets the
			// _rowOffsets entry at baseRow. Only the relative result is range-checked against
			// 0..65535; the absolute result is cast directly.
			int row = (reference.RowRelative ? reference.Row + this.baseColumn : reference.Row);
			if (!reference.RowRelative)
			{
				try
				{
					row = row + (int)this._rowOffsets[this.baseRow];
				}
				catch (System.Exception exception)
				{
					// Any failure looking up the offset, such as baseRow falling outside
					// _rowOffsets, is rethrown with the original exception kept as InnerException.
					System.Exception wrapped = new System.Exception("ExcelFormula.SetReference(}", exception);
					throw wrapped;
				}
				firstRow = (ushort)row;
			}
			else if (0 > row || row > 65535)
			{
				invalid = true;
			}
			else
			{
				firstRow = (ushort)row;
			}
		}
		if (!allColumns && !invalid)
		{
			// Columns follow the same pattern using _baseColumn and _columnOffsets, and a relative
			// column must land in 0..255. For example, relative Column -2 with _baseColumn 5 gives
			// column 3.
			int column = (reference.ColumnRelative ? reference.Column + this._baseColumn : reference.Column);
			if (!reference.ColumnRelative)
			{
				column = column + (int)this._columnOffsets[this.baseRow];
				firstColumn = (ushort)column;
			}
			else if (0 > column || column >= 256)
			{
				invalid = true;
			}
			else
			{
				firstColumn = (ushort)column;
			}
		}
		if (!invalid)
		{
			if (reference is RangeExpression)
			{
				int lastRow;
				if (!allRows)
				{
					// The last row is Row + RowCount - 1, adjusted like the first row. A negative
					// relative result is cast through ushort, so -1 becomes 65535 and passes the
					// check below.
					lastRow = reference.Row + reference.RowCount - 1;
					lastRow = (reference.RowRelative ? lastRow + this.baseColumn : lastRow);
					if (!reference.RowRelative)
					{
						lastRow = lastRow + (int)this._rowOffsets[this.baseRow];
					}
					else if (reference.RowRelative && lastRow < 0)
					{
						lastRow = (ushort)lastRow;
					}
				}
				else
				{
					lastRow = 65535;
				}
				int lastColumn = 0;
				if (!allColumns)
				{
					lastColumn = reference.Column + reference.ColumnCount - 1;
					lastColumn = (reference.ColumnRelative ? lastColumn + this._baseColumn : lastColumn);
					if (!reference.ColumnRelative)
					{
						lastColumn = lastColumn + (int)this._columnOffsets[this.baseRow];
					}
					else if (reference.ColumnRelative && lastColumn < 0)
					{
						lastColumn = (ushort)lastColumn;
					}
				}
				else
				{
					lastColumn = 255;
				}
				bool shared = mode == FormulaParser2.ReferenceMode.Shared;
				// The last row must fit in 0..65535. The last column must fit in 0..255 when
				// absolute, or in 0..65535 when relative, which admits wrapped negative values.
				// Failing any of these marks the reference invalid.
				if (0 > lastRow || lastRow > 65535 || !(!reference.ColumnRelative && 0 <= lastColumn && lastColumn < 256 || reference.ColumnRelative && 0 <= lastColumn && lastColumn <= 65535))
				{
					invalid = true;
				}
				else
				{
					ushort columnMask;
					// The external layout is 11 bytes: a token byte, a two-byte sheet index, two
					// row words and two column words. The local layout drops the sheet index and
					// is 9 bytes. The external token byte depends only on _isFirstSheet, not on
					// argKind.
					if (this._isExternalWorkbook)
					{
						buffer = new byte[11];
						memoryStream = new System.IO.MemoryStream(buffer);
						binaryWriter = new System.IO.BinaryWriter(memoryStream);
						if (!this._isFirstSheet)
						{
							binaryWriter.Write((byte)123);
						}
						else
						{
							binaryWriter.Write((byte)59);
						}
						// The sheet index is the position of this row's external source in
						// externSheets. An unseen source is appended so that later references
						// reuse its index, and the stored index is shifted up by one when
						// _hasSheetOffset is set.
						short sheetIndex = (short)externSheets.IndexOf(this._externalSources[this.baseRow]);
						if (sheetIndex == -1)
						{
							sheetIndex = (short)externSheets.Add(this._externalSources[this.baseRow]);
						}
						binaryWriter.Write((short)(sheetIndex + (this._hasSheetOffset ? 1 : 0)));
					}
					else
					{
						buffer = new byte[9];
						memoryStream = new System.IO.MemoryStream(buffer);
						binaryWriter = new System.IO.BinaryWriter(memoryStream);
						if (!shared)
						{
							if (argKind == FormulaParser2.ArgKind.Reference)
							{
								binaryWriter.Write((byte)37);
							}
							else if (argKind == FormulaParser2.ArgKind.Value)
							{
								binaryWriter.Write((byte)69);
							}
							else if (argKind == FormulaParser2.ArgKind.Array)
							{
								binaryWriter.Write((byte)101);
							}
						}
						else if (argKind == FormulaParser2.ArgKind.Reference)
						{
							binaryWriter.Write((byte)45);
						}
						else if (argKind == FormulaParser2.ArgKind.Value)
						{
							binaryWriter.Write((byte)77);
						}
						else if (argKind == FormulaParser2.ArgKind.Array)
						{
							binaryWriter.Write((byte)109);
						}
					}
					// In shared mode a relative row is stored as the reference's own Row rather
					// than the adjusted first row.
					binaryWriter.Write((short)(shared && reference.RowRelative ? reference.Row : firstRow));
					// From here firstRow carries the last row. The second word is that value, or
					// Row + RowCount - 1 when the mode is shared and the row is relative.
					firstRow = (ushort)lastRow;
					binaryWriter.Write((short)(!reference.RowRelative || !shared ? firstRow : reference.Row + reference.RowCount - 1));
					// Each column word packs 32768 when the row is relative and 16384 when the
					// column is relative, above a column number masked to 8 bits (relative) or 14
					// bits (absolute). For example, a relative row and column at column 3 gives
					// 32768 + 16384 + 3 = 49155.
					columnMask = (reference.ColumnRelative ? (ushort)255 : (ushort)16383);
					columnBits = (ushort)((reference.RowRelative ? 32768 : 0) + (reference.ColumnRelative ? 16384 : 0) + ((shared && reference.ColumnRelative ? reference.Column : firstColumn) & columnMask));
					binaryWriter.Write(columnBits);
					// firstColumn is reused to hold the last column in the same way.
					firstColumn = (ushort)lastColumn;
					columnBits = (ushort)((reference.RowRelative ? 32768 : 0) + (reference.ColumnRelative ? 16384 : 0) + ((shared && reference.ColumnRelative ? reference.Column + reference.ColumnCount - 1 : firstColumn) & columnMask));
					binaryWriter.Write(columnBits);
				}
			}
			else
			{
				// For a CellExpression, the position is recomputed from Row + RowCount - 1 and
				// Column + ColumnCount - 1; the base applies only when relative, but the
				// offset-table entry is added either way. Whole-row or whole-column marks give
				// 65535 or 255. Other non-range references keep the first row and column computed
				// above.
				if (reference is CellExpression)
				{
					if (!allRows)
					{
						firstRow = (ushort)(reference.Row + reference.RowCount - 1);
						firstRow = (reference.RowRelative ? (ushort)((int)firstRow + this.baseColumn) : firstRow);
						firstRow = (ushort)(firstRow + (int)this._rowOffsets[this.baseRow]);
					}
					else
					{
						firstRow = 65535;
					}
					if (!allColumns)
					{
						firstColumn = (ushort)(reference.Column + reference.ColumnCount - 1);
						firstColumn = (reference.ColumnRelative ? (ushort)((int)firstColumn + this._baseColumn) : firstColumn);
						firstColumn = (ushort)(firstColumn + (int)this._columnOffsets[this.baseRow]);
					}
					else
					{
						firstColumn = 255;
					}
				}
				bool columnMode = false;
				bool sharedMode = false;
				// The external single reference is 7 bytes: a token byte, the sheet index, the row
				// and the column word. The local one is 5 bytes; only there do Column and Shared
				// take effect, and both pick the same token byte for a given argKind.
				if (this._isExternalWorkbook)
				{
					buffer = new byte[7];
					memoryStream = new System.IO.MemoryStream(buffer);
					binaryWriter = new System.IO.BinaryWriter(memoryStream);
					if (!this._isFirstSheet)
					{
						binaryWriter.Write((byte)122);
					}
					else
					{
						binaryWriter.Write((byte)58);
					}
					short sheetIndex = (short)externSheets.IndexOf(this._externalSources[this.baseRow]);
					if (sheetIndex == -1)
					{
						sheetIndex = (short)externSheets.Add(this._externalSources[this.baseRow]);
					}
					binaryWriter.Write((short)(sheetIndex + (this._hasSheetOffset ? 1 : 0)));
				}
				else
				{
					buffer = new byte[5];
					memoryStream = new System.IO.MemoryStream(buffer);
					binaryWriter = new System.IO.BinaryWriter(memoryStream);
					columnMode = mode == FormulaParser2.ReferenceMode.Column;
					sharedMode = mode == FormulaParser2.ReferenceMode.Shared;
					if (argKind == FormulaParser2.ArgKind.Reference)
					{
						if (columnMode | sharedMode)
						{
							binaryWriter.Write((byte)44);
						}
						else
						{
							binaryWriter.Write((byte)36);
						}
					}
					else if (argKind == FormulaParser2.ArgKind.Value)
					{
						if (columnMode | sharedMode)
						{
							binaryWriter.Write((byte)76);
						}
						else
						{
							binaryWriter.Write((byte)68);
						}
					}
					else if (argKind == FormulaParser2.ArgKind.Array)
					{
						if (columnMode | sharedMode)
						{
							binaryWriter.Write((byte)108);
						}
						else
						{
							binaryWriter.Write((byte)100);
						}
					}
				}
				// In column mode, a relative row or column is written as its raw offset and an
				// absolute one as 0, so the workbook position is dropped.
				if (columnMode)
				{
					binaryWriter.Write((reference.RowRelative ? (short)reference.Row : (short)0));
					ushort columnMask = (ushort)(reference.ColumnRelative ? 255 : 16383);
					columnBits = (ushort)((reference.RowRelative ? 32768 : 0) + (reference.ColumnRelative ? 16384 : 0) + ((reference.ColumnRelative ? reference.Column : 0) & columnMask));
				}
				else if (sharedMode)
				{
					binaryWriter.Write((reference.RowRelative ? (short)reference.Row : (short)firstRow));
					ushort columnMask = (ushort)(reference.ColumnRelative ? 255 : 16383);
					if (!reference.ColumnRelative)
					{
						columnBits = (ushort)((reference.RowRelative ? 32768 : 0) + (firstColumn & columnMask));
					}
					else
					{
						columnBits = (ushort)((reference.RowRelative ? 32768 : 0) + 16384 + (reference.Column & columnMask));
					}
				}
				else
				{
					binaryWriter.Write((short)firstRow);
					ushort columnMask = (ushort)(reference.ColumnRelative ? 255 : 16383);
					columnBits = (ushort)((reference.RowRelative ? 32768 : 0) + (reference.ColumnRelative ? 16384 : 0) + (firstColumn & columnMask));
				}
				binaryWriter.Write(columnBits);
			}
		}
		// An invalid reference becomes a fixed two-byte token, or in shared mode a five-byte token
		// with a fixed first byte followed by zeros.
		if (invalid)
		{
			if (mode != FormulaParser2.ReferenceMode.Shared)
			{
				buffer = new byte[2];
				buffer[0] = 28;
				buffer[1] = 23;
				tokens.Add(buffer);
				return;
			}
			buffer = new byte[5];
			buffer[0] = 74;
			tokens.Add(buffer);
			return;
		}
		// Closing the writer closes the MemoryStream, but the buffer array it wrapped stays usable
		// and is the value added to tokens.
		binaryWriter.Close();
		tokens.Add(buffer);
	}

	/// <summary>
	/// Writes the array token.
	/// </summary>
	/// <param name="tokens">Receives the written token.</param>
	/// <param name="rowCount">The row count.</param>
	/// <param name="columnCount">The column count.</param>
	/// <param name="argKind">Token class of the array.</param>
	/// <param name="useArgKind">if set to <c>true</c>, the token class follows <paramref name="argKind"/>.</param>
	private void WriteArray(System.Collections.ArrayList tokens, int rowCount, int columnCount, FormulaParser2.ArgKind argKind, bool useArgKind)
	{
		// The buffer holds a class byte, a column byte and then the row value.
		byte[] buffer = new byte[8];
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer);
		System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
		// Without useArgKind the class byte is fixed. With it, Value selects one byte and every
		// other kind selects the other.
		if (!useArgKind)
		{
			binaryWriter.Write((byte)96);
		}
		else
		{
			binaryWriter.Write((byte)(argKind == FormulaParser2.ArgKind.Value ? 64 : 96));
		}
		// The column count is stored minus one in a single byte, so 3 becomes 2 and 256 becomes 0.
		// Counts over 256 log a warning before being decremented.
		if (columnCount != 256)
		{
			if (columnCount > 256)
			{
				this.AddWarning(FarPoint.Excel.ExcelWarningCode.ExceedMaxExcelColumn, string.Concat("Array column count: ", columnCount.ToString(CultureInfo.InvariantCulture), ", Excel max is 256"));
				columnCount--;
			}
			else
			{
				columnCount--;
			}
		}
		else
		{
			columnCount = 0;
		}
		binaryWriter.Write((byte)columnCount);
		// A row count over 65536 only logs a warning; the value is still written.
		if (rowCount > 65536)
		{
			this.AddWarning(FarPoint.Excel.ExcelWarningCode.ExceedMaxExcelColumn, string.Concat("Array row count: ", rowCount.ToString(CultureInfo.InvariantCulture), ", Excel max is 65536"));
		}
		// The row count is written minus one, so 10 rows are stored as 9.
		binaryWriter.Write((short)rowCount - 1);
		binaryWriter.Close();
		tokens.Add(buffer);
	}

	/// <summary>
	/// Replaces the top two operand strings with left, operator, right. For example, ["A1","B1"]
	/// with "+" becomes ["A1+B1"]. At least two operands must be on the list.
	/// </summary>
	private void ApplyBinaryOperator(System.Collections.ArrayList operands, string operatorText)
	{
		int last = operands.Count - 1;
		string left = (string)operands[last - 1];
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(left);
		stringBuilder.Append(operatorText);
		stringBuilder.Append((string)operands[last]);
		operands[last - 1] = stringBuilder.ToString();
		operands.RemoveAt(last);
	}

	/// <summary>
	/// A name of "()" wraps the top operand in parentheses, and "%" appends a percent sign to it.
	/// Any other name consumes argumentCount operands from the top and replaces them with call
	/// text.
	/// </summary>
	private void ApplyFunction(System.Collections.ArrayList operands, string functionName, int argumentCount)
	{
		int count = operands.Count;
		int last = count - 1;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (functionName.Equals("()"))
		{
			stringBuilder.Append("(");
			stringBuilder.Append((string)operands[last]);
			stringBuilder.Append(")");
			operands[last] = stringBuilder.ToString();
			return;
		}
		if (!functionName.Equals("%"))
		{
			stringBuilder.Append(functionName);
			// With zero arguments, a new "NAME()" entry is pushed and nothing is consumed.
			if (argumentCount <= 0)
			{
				stringBuilder.Append("()");
				operands.Add(stringBuilder.ToString());
				return;
			}
			stringBuilder.Append("(");
			// Example: ["A1","B1","C1"], "SUM", 2: last is 2, so the first argument is operands[1]
			// = "B1". The loop with i = 1 adds ",C1", giving "SUM(B1,C1)" in operands[1].
			// RemoveRange(2, 1) then leaves ["A1","SUM(B1,C1)"].
			stringBuilder.Append((string)operands[last - (argumentCount - 1)]);
			for (int i = argumentCount - 1; i > 0; i--)
			{
				// A MissArg placeholder yields an empty argument slot, as in SUM(A1,,B1).
				if (((string)operands[last - i + 1]).Equals("MissArg"))
				{
					stringBuilder.Append(",");
				}
				else
				{
					stringBuilder.Append(",");
					stringBuilder.Append(operands[last - i + 1]);
				}
			}
			stringBuilder.Append(")");
			operands[last - (argumentCount - 1)] = stringBuilder.ToString();
			operands.RemoveRange(count - (argumentCount - 1), argumentCount - 1);
			return;
		}
		stringBuilder.Append((string)operands[last]);
		stringBuilder.Append("%");
		operands[last] = stringBuilder.ToString();
	}

	/// <summary>
	/// Converts a cell address to a string with case of relative or absolute.
	/// </summary>
	/// <param name="row">The row.</param>
	/// <param name="column">The col.</param>
	/// <param name="rowRelative">True if the cell's row is relative.</param>
	/// <param name="columnRelative">True if the cell's col is relative.</param>
	/// <param name="a1Style">True means using a1 style, false means use r1c1 style.</param>
	/// <param name="rowOnly">True if coverts only the cell's row.</param>
	/// <param name="columnOnly">True if coverts only the cell's col.</param>
	/// <returns>The string reference.</returns>
	private string FormatCellAddress(int row, int column, bool rowRelative, bool columnRelative, bool a1Style, bool rowOnly, bool columnOnly)
	{
		string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		string result = null;
		System.Text.StringBuilder rowText = null;
		System.Text.StringBuilder columnText = null;
		// In R1C1 style, absolute positions print one-based and relative ones as bracketed
		// offsets, with a zero offset printed as a bare R or C. For example, absolute row 4 gives
		// "R5", and relative -2 gives "R[-2]".
		if (!a1Style)
		{
			if (!columnOnly)
			{
				if (!rowRelative)
				{
					rowText = new System.Text.StringBuilder("R");
					rowText.Append(row + 1);
				}
				else if (row != 0)
				{
					rowText = new System.Text.StringBuilder("R[");
					rowText.Append(row);
					rowText.Append("]");
				}
				else
				{
					rowText = new System.Text.StringBuilder("R");
				}
			}
			if (!rowOnly)
			{
				if (!columnRelative)
				{
					columnText = new System.Text.StringBuilder("C");
					columnText.Append(column + 1);
				}
				else if (column != 0)
				{
					columnText = new System.Text.StringBuilder("C[");
					columnText.Append(column);
					columnText.Append("]");
				}
				else
				{
					columnText = new System.Text.StringBuilder("C");
				}
			}
			// rowOnly returns only the row part and columnOnly only the column part. The part that
			// was not requested is never built in R1C1 style.
			if (rowOnly)
			{
				result = rowText.ToString();
			}
			else if (columnOnly)
			{
				result = columnText.ToString();
			}
			else
			{
				result = string.Concat(rowText.ToString(), columnText.ToString());
			}
		}
		else
		{
			columnText = new System.Text.StringBuilder();
			// Columns are zero-based and map to letters A..Z, then AA onward; column 0 is appended
			// directly as "A".
			if (column == 0)
			{
				columnText.Append("A");
			}
			else
			{
				int remaining = column;
				int limit = 0;
				int digits = 0;
				// Counts the letters needed: digits rises until 26^digits exceeds the column, and
				// the decrement after the loop leaves the highest power's exponent.
				while (limit <= remaining)
				{
					digits++;
					limit = (int)Math.Pow(26, digits);
				}
				digits--;
				while (digits >= 0)
				{
					int power = (int)Math.Pow(26, digits);
					digits--;
					// Every letter except the last is offset by one. Example for column 27: the
					// power is 26 and 27/26 - 1 = 0 gives 'A', leaving 27 - 26 = 1. Then the power
					// is 1 and 1/1 = 1 gives 'B', so the result is "AB".
					int letter = remaining / power - (digits != -1 ? 1 : 0);
					columnText.Append(letters[letter]);
					remaining -= (letter + 1) * power;
				}
			}
			// The row prints one-based, with "$" in front when absolute. An absolute column gets
			// "$" inserted before its letters, so an absolute row 2 and column 27 give "$AB$3".
			if (rowRelative)
			{
				rowText = new System.Text.StringBuilder();
				rowText.Append(row + 1);
			}
			else
			{
				rowText = new System.Text.StringBuilder("$");
				rowText.Append(row + 1);
			}
			if (!columnRelative)
			{
				columnText.Insert(0, "$");
			}
			if (columnOnly)
			{
				result = columnText.ToString();
			}
			else if (rowOnly)
			{
				result = rowText.ToString();
			}
			else
			{
				result = string.Concat(columnText.ToString(), rowText.ToString());
			}
		}
		return result;
	}

	private void ParseIfFunction(System.Collections.ArrayList operands, int length, System.Collections.ArrayList externSheets, System.Collections.ArrayList names, FormulaLoader loader, System.Collections.ArrayList externalBooks, ref FarPoint.CalcEngine.CalcError error, List<Object> references)
	{
		System.IO.BinaryReader trueReader = null;
		FormulaParser2 trueParser = null;
		Expression trueExpression = null;
		Expression falseExpression = null;
		System.IO.BinaryReader falseReader = null;
		FormulaParser2 falseParser = null;
		// The first length - 4 bytes are the true branch. They are kept whole and parsed by a
		// child parser.
		byte[] trueBytes = this.formulaReader.ReadBytes(length - 4);
		byte[] falseBytes = null;
		byte token = this.formulaReader.ReadByte();
		// A marker byte of 25 introduces an options byte and a two-byte skip length. Any other
		// byte ends reading here, so only the true branch is parsed.
		if (token == 25)
		{
			byte options = this.formulaReader.ReadByte();
			int skip = (int)this.formulaReader.ReadInt16();
			switch (skip)
			{
				// A skip of 0 or 3 means there is no false branch. The next byte must be 34 or 66,
				// otherwise an ArgumentException is thrown, and its three trailing bytes are
				// discarded.
				case 0:
				case 3:
				{
					token = this.formulaReader.ReadByte();
					if (token != 34 && token != 66)
					{
						throw new System.ArgumentException(SpreadResources.Strings.GetString("RalraNo.ErrorParsingIfFunction"));
					}
					this.formulaReader.ReadBytes(3);
					break;
				}
				default:
				{
					// A skip of 7 or more gives skip - 7 bytes of false branch; for example, skip
					// 12 gives 5 bytes. A following 25 marker is consumed together with its
					// options and skip. Skips of 1, 2 and 4 to 6 read no false branch but still
					// require the closing byte.
					if (skip >= 7)
					{
						falseBytes = this.formulaReader.ReadBytes(skip - 4 - 3);
						falseReader = this.CreateReader(falseBytes);
						if (this.sheetName == null || this.sheetName.Length == 0)
						{
							// Each child parser is built from the base position when there is no
							// sheet name, and from the sheet name otherwise. It then copies this
							// parser's external names, sheet model, volatility and sheet name.
							falseParser = new FormulaParser2(falseReader, null, this.baseRow, this.baseColumn, this._baseColumn, this.isExternalBook);
						}
						else
						{
							falseParser = new FormulaParser2(falseReader, null, this.sheetName, this.isExternalBook);
						}
						falseParser.IsSharedFormula = this._hasSheetOffset;
						falseParser.ExternalNames = this.externalNames;
						falseParser.SheetModel = this.sheetModel;
						falseParser.IsVolatile = this.isVolatile;
						falseParser.sheetName = this.sheetName;
						token = this.formulaReader.ReadByte();
						if (token == 25)
						{
							options = this.formulaReader.ReadByte();
							skip = (int)this.formulaReader.ReadInt16();
						}
					}
					token = this.formulaReader.ReadByte();
					if (token != 34 && token != 66)
					{
						throw new System.ArgumentException(SpreadResources.Strings.GetString("RalraNo.ErrorParsingIfFunction"));
					}
					this.formulaReader.ReadBytes(3);
					break;
				}
			}
		}
		trueReader = this.CreateReader(trueBytes);
		if (this.sheetName == null || this.sheetName.Length == 0)
		{
			trueParser = new FormulaParser2(trueReader, null, this.baseRow, this.baseColumn, this._baseColumn, this.isExternalBook);
		}
		else
		{
			trueParser = new FormulaParser2(trueReader, null, this.sheetName, this.isExternalBook);
		}
		trueParser._hasSheetOffset = this._hasSheetOffset;
		trueParser.ExternalNames = this.externalNames;
		trueParser.SheetModel = this.sheetModel;
		trueParser.IsVolatile = this.isVolatile;
		trueParser.sheetName = this.sheetName;
		// Both branches share the externSheets, names, externalBooks and references lists. The
		// first error clears operands and returns before the IF is added.
		if (falseParser != null)
		{
			trueExpression = trueParser.ParseExpression(externSheets, names, loader, externalBooks, false, ref error, references);
			if (error != null)
			{
				operands.Clear();
				return;
			}
			falseExpression = falseParser.ParseExpression(externSheets, names, loader, externalBooks, false, ref error, references);
			if (error != null)
			{
				operands.Clear();
				return;
			}
		}
		else
		{
			trueExpression = trueParser.ParseExpression(externSheets, names, loader, externalBooks, false, ref error, references);
			if (error != null)
			{
				operands.Clear();
				return;
			}
		}
		// Warnings from the child parsers are merged into this parser's warnings.
		this.warnings.AddWarnings(trueParser.Warnings);
		if (falseParser != null)
		{
			this.warnings.AddWarnings(falseParser.Warnings);
		}
		// Pushes the true branch and then the false branch, and builds the IF with 3 arguments
		// when a false branch exists or 2 when it does not.
		operands.Add(trueExpression);
		if (falseExpression != null)
		{
			operands.Add(falseExpression);
		}
		this.AddFunction(operands, new FarPoint.CalcEngine.IfFunctionInfo(), (falseExpression != null ? 3 : 2));
		trueReader.Close();
		if (falseReader != null)
		{
			falseReader.Close();
		}
	}

	/// <summary>
	/// Returns a BinaryReader over a byte array
	/// </summary>
	/// <param name="bytes">The bytes to read.</param>
	/// <returns>The reader.</returns>
	private System.IO.BinaryReader CreateReader(byte[] bytes)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(bytes);
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
		return binaryReader;
	}

	/// <summary>
	/// Records the warning and returns CalcError.Name, so a caller can log it and produce the error
	/// value in one step.
	/// </summary>
	public FarPoint.CalcEngine.CalcError AddWarning(FarPoint.Excel.ExcelWarningCode code, string message)
	{
		this.warnings.AddWarning(message, code);
		return CalcError.Name;
	}

	/// <summary>
	/// Same as AddWarning, but also stores the sheet index, row and column that the warning refers
	/// to.
	/// </summary>
	public FarPoint.CalcEngine.CalcError AddPositionWarning(FarPoint.Excel.ExcelWarningCode code, string message, int sheetIndex, int row, int column)
	{
		this.warnings.AddWarning(message, code, sheetIndex, row, column);
		return CalcError.Name;
	}

	/// <summary>
	/// Same as AddWarning, but also stores the name that the warning concerns.
	/// </summary>
	public FarPoint.CalcEngine.CalcError AddNamedWarning(FarPoint.Excel.ExcelWarningCode code, string message, string name)
	{
		this.warnings.AddWarning(message, code, name);
		return CalcError.Name;
	}
	#endregion
}
#pragma warning restore 1591
