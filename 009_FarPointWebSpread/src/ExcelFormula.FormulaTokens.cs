/*
 * Converts between Spread formula expressions and the byte tokens of an Excel formula. Each Set*
 * method appends exactly one byte[] token to the caller's xlFormulaElement list. Relative
 * references are resolved against the row and column fields, and absolute ones against per-sheet
 * or per-source header offsets. When a reference cannot be encoded, the method falls back to a
 * two-byte reference-error token. On the reading side, BuildInfix and BuildInfixFn fold the top
 * strings of a stack into operator or function text, GetCoord formats one coordinate in A1 or R1C1
 * style, and ParseIFParams decodes IF branches into nested ExcelFormula instances. The shared
 * fields namedExpression, isNamedReference and hasExternNames change lead bytes and sheet indexes,
 * and problems go to warningList instead of aborting.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Globalization;
using FarPoint.Excel;

using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
	internal partial class ExcelFormula
	{
		#region fomula tokens
		/// <summary>
		/// Appends a two-byte token: lead byte 0x1C, then the error code chosen from calcError. A
		/// CalcError not listed here keeps err at 0, which is the same code written for
		/// CalcError.Null.
		/// </summary>
		private void SetError(ArrayList xlFormulaElement, CalcError calcError)
		{
			// The writer fills this fixed array directly, so the array added to the list holds
			// exactly the two bytes written.
			byte[] msg = new byte[2];
			MemoryStream ms = new MemoryStream(msg);
			BinaryWriter bw = new BinaryWriter(ms);
			byte err = 0;

			bw.Write((byte)0x1C);
			
			if(calcError == CalcError.DivideByZero)
				err = 0x07;
			else if(calcError == CalcError.Name)
				err = 0X1D; 
			else if(calcError == CalcError.NotAvailable)
				err = 0x2A; 
			else if(calcError == CalcError.Null)
				err = 0X00; 
			else if(calcError == CalcError.Number)
				err = 0X24; 
			else if(calcError == CalcError.Reference)
				err = 0x17; 
			else if(calcError == CalcError.Value)
				err = 0x0F;

			bw.Write(err);
			bw.Close();
			xlFormulaElement.Add(msg);
		}
		private void SetParen(ArrayList xlFormulaElement)
		{
			SetOp(xlFormulaElement, Ptg.Paren);
		}
		/// <summary>
		/// Encodes a reference into another source. The sheet index written is the position of
		/// externExpr.Source in externSheetSources, appended when absent so that repeated sources
		/// share one index, plus one when hasExternNames is set. The size checks below only log
		/// warnings and encoding continues.
		/// </summary>
		private void SetExternalReference(ArrayList xlFormulaElement, ExternalReferenceExpression externExpr, ArrayList externSheetSources, TokenClass tokenClass)
		{
			byte[] msg = null;
			ushort u1, u2, u3;
			MemoryStream ms = null; 
			BinaryWriter bw = null;
			int sourceIndex = -1;

            if (externExpr.Column + externExpr.ColumnCount > 256)
            {
                ExcelFormulaWarning(ExcelWarningCode.FormulaWarning, "Reference columns are greater than the Excel maximum of 256: Column=" + externExpr.Column.ToString(CultureInfo.InvariantCulture) + " Column Count=" + externExpr.ColumnCount.ToString(CultureInfo.InvariantCulture));
            }
            if (externExpr.Row + externExpr.RowCount > 0x10000)
            {
                ExcelFormulaWarning(ExcelWarningCode.FormulaWarning, "Reference rows are greater than the Excel maximum of 65536: Row=" + externExpr.Row.ToString(CultureInfo.InvariantCulture) + " Row Count=" + externExpr.RowCount.ToString(CultureInfo.InvariantCulture));
            }

			// A null source, or one missing from externSources, yields the same 0x1C, 0x17 pair
			// that SetError writes for CalcError.Reference.
			if (externExpr.Source == null)
			{
				msg = new byte[2];
				ms = new MemoryStream(msg);
				bw = new BinaryWriter(ms);
		
				u1 = 0x1c;
				bw.Write((byte)u1);

				u1 = 0x17;
				bw.Write((byte)u1);
			}
			else
			{
				short source = (short) externSheetSources.IndexOf(externExpr.Source);
				if (source == -1)
				{
					source = (short) externSheetSources.Add(externExpr.Source);
				}

				sourceIndex = externSources.IndexOf(externExpr.Source);
				if(sourceIndex == -1)
				{
					msg = new byte[2];
					ms = new MemoryStream(msg);
					bw = new BinaryWriter(ms);
		
					u1 = 0x1c;
					bw.Write((byte)u1);

					u1 = 0x17;
					bw.Write((byte)u1);
				}
				else
				{
					// Relative parts are offset by the current row and column fields; absolute
					// parts are offset by the header offsets stored at the source's index.
					// Example: absolute Row 2 with a stored row offset of 1 writes row 3.
					if (externExpr.RowRelative)
					{
						u2 = (ushort) (externExpr.Row + row);
					}
					else
					{
						u2 = (ushort) (externExpr.Row + (int)columnHeaderRowOffsets[sourceIndex]);
					}
					if (externExpr.ColumnRelative)
					{
						u3 = (ushort)(externExpr.Column + column) ;
					}
					else
					{
						u3 = (ushort)(externExpr.Column + (int)rowHeaderColumnOffsets[sourceIndex]);
					}

					// A range token is 11 bytes: lead byte, two-byte sheet index, first row, last
					// row, first column word, last column word.
					if (externExpr is ExternalRangeExpression)
					{
						if (this.namedExpression)
						{
							msg = new byte[11];
							ms = new MemoryStream(msg);
							bw = new BinaryWriter(ms);
							if (isNamedReference)
							{
								u1 = 0x3b;
							}
							else
							{
								u1 = 0x7b;
							}
							bw.Write((byte)u1);

							bw.Write((short)(source + (hasExternNames ? 1 : 0)));
						}
						else
						{
							// Outside a named expression the range lead byte is the same whatever
							// tokenClass is.
							msg = new byte[11];
							ms = new MemoryStream(msg);
							bw = new BinaryWriter(ms);

							u1 = 0x3b;
							bw.Write((byte)u1);
							bw.Write((short)(source + (hasExternNames ? 1 : 0)));
						}					
						bw.Write((ushort) u2);
						
						// The last row is Row + RowCount - 1 under the same offset rule; for
						// example, relative Row 4 with RowCount 3 at current row 10 gives 16.
						u2 = (ushort) ( externExpr.Row + externExpr.RowCount - 1);
						if (externExpr.RowRelative)
						{
							u2 += (ushort)row;
						}
						else
						{
							// The last row and column look up offsets by sourceIndex, as the first
							// row and column do.
							u2 += (ushort)(int)columnHeaderRowOffsets[sourceIndex];
						}
						bw.Write((ushort) u2);

						// Column words carry flags: 0x8000 when the row is relative and 0x4000
						// when the column is relative. Only the low 14 bits of the column are
						// kept.
						u3 = (ushort) ((externExpr.RowRelative ? 0x8000 : 0) + (externExpr.ColumnRelative ? 0x4000 : 0) + (u3 & 0x3FFF));  
						bw.Write((ushort) u3);

						u3 = (ushort)(externExpr.Column + externExpr.ColumnCount - 1);
						if (externExpr.ColumnRelative)
						{
							u3 += (ushort)column;
						}
						else
						{
							u3 += (ushort)(int)rowHeaderColumnOffsets[sourceIndex];
						}
						u3 = (ushort) ((externExpr.RowRelative ? 0x8000 : 0) + (externExpr.ColumnRelative ? 0x4000 : 0) + (u3 & 0x3FFF));  
						bw.Write((ushort) u3);
					}
					else
					{
						// A single-cell token is 7 bytes: lead byte, sheet index, row, flagged
						// column word.
						if (this.namedExpression)
						{
							msg = new byte[7];
							ms = new MemoryStream(msg);
							bw = new BinaryWriter(ms);

							if (isNamedReference)
							{
								u1 = 0x3a;
							}
							else
							{
								u1 = 0x7a;
							}
							bw.Write((byte)u1);
							
							bw.Write((ushort)(source + (hasExternNames ? 1 : 0)));			
						}
						else
						{
							msg = new byte[7];
							ms = new MemoryStream(msg);
							bw = new BinaryWriter(ms);
				
							// The lead byte follows tokenClass; Default falls back to the
							// isNamedReference choice used for named expressions.
							if (tokenClass == TokenClass.Reference)
							{
								u1 = 0x3a;
							}
							else if (tokenClass == TokenClass.Value)
							{
								u1 = 0x5a;
							}
							else
							{
								if (isNamedReference)
								{
									u1 = 0x3a;
								}
								else
								{
									u1 = 0x7a;
								}
							}
							bw.Write((byte)u1);

							bw.Write((ushort)(source + (hasExternNames ? 1 : 0)));
						}
						bw.Write((short) u2);
						u3 = (ushort) ((externExpr.RowRelative ? 0x8000 : 0) + (externExpr.ColumnRelative ? 0x4000 : 0) + (u3 & 0x3FFF) );  
						bw.Write((ushort) u3);
					}
				}
			}

			bw.Close();
			xlFormulaElement.Add(msg);
		}
		/// <summary>
		/// Encodes a reference on the current sheet. Both end points are range-checked after
		/// offsets are applied, and any failure sets badFormula, which makes the token the
		/// reference-error pair instead. Inside a named expression the token also carries the sheet
		/// index of externSources[this.sheet], so it is 7 or 11 bytes rather than 5 or 9.
		/// </summary>
		private void SetReference(ArrayList xlFormulaElement, ReferenceExpression refExpr, ArrayList externSheetSources, TokenClass tokenClass)
		{
			byte[] msg = null;
			ushort u1 = 0, u2 = 0, u3 = 0;
			MemoryStream ms = null; 
			BinaryWriter bw = null;
			bool badColumn = false, badRow = false, badFormula = false;

            if (refExpr.Column + refExpr.ColumnCount > 256)
            {
                ExcelFormulaWarning(ExcelWarningCode.FormulaWarning, "Reference columns are greater than the Excel maximum of 256: Column=" + refExpr.Column.ToString(CultureInfo.InvariantCulture) + " Column Count=" + refExpr.ColumnCount.ToString(CultureInfo.InvariantCulture));
                badFormula = true;
            }
            if ((refExpr.Row + refExpr.RowCount) > 0x10000)
            {
                ExcelFormulaWarning(ExcelWarningCode.FormulaWarning, "Reference rows are greater than the Excel maximum of 65536: Row=" + refExpr.Row.ToString(CultureInfo.InvariantCulture) + " Row Count=" + refExpr.RowCount.ToString(CultureInfo.InvariantCulture));
                badFormula = true;
            }
			// An absolute Row of -1 marks a reference with no row part, so the row check is
			// skipped and a range spans rows 0 through 0xFFFF. Column -1 likewise spans columns 0
			// through 0xFF.
			if ((refExpr.RowRelative == false) && refExpr.Row == -1)
			{
				badRow = true;
			}
			if ((refExpr.ColumnRelative == false) && refExpr.Column == -1)
			{
				badColumn = true;
			}
			if (!badRow && !badFormula)
			{
				// This local shadows the row field; this.row is the current cell row. Example:
				// relative Row -1 at current row 5 gives 4.
				int row = refExpr.RowRelative ? refExpr.Row + this.row : refExpr.Row;
				if (!refExpr.RowRelative)
				{
					row += (int)this.columnHeaderRowOffsets[this.sheet];
				}
				// Rows must land in 0..65535 and columns in 0..255 after offsetting. Relative Row
				// -3 at current row 1 gives -2 and fails.
				if (0 <= row && row <= 0xFFFF)
				{
					u2 = (ushort)row;
				}
				else
				{
					badFormula = true;
				}
			}
			if (!badColumn  && !badFormula)
			{
				int col =  refExpr.ColumnRelative ? refExpr.Column + this.column : refExpr.Column;
				if (!refExpr.ColumnRelative)
				{
                    // Convert.ChangeType accepts any convertible numeric type stored in the list,
                    // whereas the row offsets use a direct unboxing cast that needs a boxed int.
                    col += (int)Convert.ChangeType(rowHeaderColumnOffsets[this.sheet], typeof(int));
				}
				if (0 <= col && col < 256)
				{
					u3 = (ushort)col;
				}
				else
				{
					badFormula = true;
				}
			}
			if (!badFormula)
			{
				if (refExpr is RangeExpression)
				{
					int lastRow, lastColumn;
					// Example: absolute column 2 with Row -1 encodes rows 0 through 65535 of that
					// offset column.
					if (!badRow)
					{
						lastRow = refExpr.Row + refExpr.RowCount - 1;
						lastRow = refExpr.RowRelative ? lastRow + this.row : lastRow;
						if (!refExpr.RowRelative)
						{
							lastRow += (int)columnHeaderRowOffsets[this.sheet];
						}
					}
					else
					{
						lastRow = 0xFFFF;
					}
					if (!badColumn)
					{
						lastColumn = refExpr.Column + refExpr.ColumnCount - 1;
						lastColumn = refExpr.ColumnRelative ? lastColumn + this.column : lastColumn;
						if (!refExpr.ColumnRelative)
						{
                            lastColumn += (int)Convert.ChangeType(rowHeaderColumnOffsets[this.sheet], typeof(int));
						}
					}
					else
					{
						lastColumn = 0xFF;
					}
					// The last end point is checked by the same limits as the first; failing it
					// turns the whole token into the error pair.
					if (0 <= lastRow && lastRow <= 0xFFFF && 0 <= lastColumn && lastColumn < 0x100)
					{
						if (this.namedExpression)
						{
							msg = new byte[11];
							ms = new MemoryStream(msg);
							bw = new BinaryWriter(ms);
				
							if (isNamedReference)
							{
								u1 = 0x3b;
							}
							else
							{
								u1 = 0x7b;
							}
							bw.Write((byte)u1);

							// The sheet index is looked up, or appended, exactly as in
							// SetExternalReference.
							short source = (short) externSheetSources.IndexOf(externSources[this.sheet]);
							if (source == -1)
							{
								source = (short) externSheetSources.Add(externSources[this.sheet]);
							}
							bw.Write((short)(source + (hasExternNames ? 1 : 0)));
						}
						else
						{
							msg = new byte[9];
							ms = new MemoryStream(msg);
							bw = new BinaryWriter(ms);
				
							if (tokenClass == TokenClass.Reference)
							{
								u1 = 0x25;
							}
							else if (tokenClass == TokenClass.Value)
							{
								u1 = 0x45;
							}
							else if (tokenClass == TokenClass.Array)
							{
								 u1 = 0x65;
							}

							bw.Write((byte)u1);
						}
						// Range fields are written as first row, last row, first column word, last
						// column word, and both column words carry the same relative flags.
						bw.Write((ushort) u2);
						u2 = (ushort)lastRow; 
						bw.Write((ushort) u2);
						u2 = (ushort) ((refExpr.RowRelative ? 0x8000 : 0) + (refExpr.ColumnRelative ? 0x4000 : 0) + (u3 & 0x3FFF));  
						bw.Write((ushort) u2);
						u3 = (ushort)lastColumn;
						u2 = (ushort) ((refExpr.RowRelative ? 0x8000 : 0) + (refExpr.ColumnRelative ? 0x4000 : 0) + (u3 & 0x3FFF));  
						bw.Write((ushort) u2);
					}
					else
					{
						badFormula = true;
					}
				}
				else
				{
					if (namedExpression)
					{
						msg = new byte[7];
						ms = new MemoryStream(msg);
						bw = new BinaryWriter(ms);

						if (isNamedReference)
						{
							u1 = 0x3A;
						}
						else
						{
							u1 = 0x7A;
						}
						bw.Write((byte)u1);

						short source = (short) externSheetSources.IndexOf(externSources[this.sheet]);
						if (source == -1)
						{
							source = (short) externSheetSources.Add(externSources[this.sheet]);
						}
						bw.Write((short)(source + (hasExternNames ? 1 : 0)));
					}
					else
					{
						msg = new byte[5];
						ms = new MemoryStream(msg);
						bw = new BinaryWriter(ms);

						if (tokenClass == TokenClass.Reference)
						{
							u1 = 0x24;
						}
						else if (tokenClass == TokenClass.Value)
						{
							u1 = 0x44;
						}
						else if (tokenClass == TokenClass.Array)
						{
							u1 = 0x64;
						}
						bw.Write((byte)u1);
					}
					bw.Write((ushort) u2);
					u2 = (ushort) ((refExpr.RowRelative ? 0x8000 : 0) + (refExpr.ColumnRelative ? 0x4000 : 0) + (u3 & 0x3FFF));  
					bw.Write((ushort) u2);
				}
			}
			// The partly filled buffer is discarded and a fresh error pair appended, so every path
			// adds exactly one token.
			if (badFormula)
			{
				
				msg = new byte[2];
				msg[0] = 0x1C;
				msg[1] = 0x17;
				xlFormulaElement.Add(msg);
				return;
			}
			bw.Close();
			xlFormulaElement.Add(msg);
		}
		/// <summary>
		/// Writes an 8-byte array header: lead byte 0x60, one byte of column count minus one, then
		/// row count minus one. A count of 256 columns is written as 0; 3 columns are written as 2.
		/// Counts above the limits only log warnings.
		/// </summary>
		private void SetArray(ArrayList xlFormulaElement, int rows, int columns)
		{
			byte tmp;
			byte[] msg = new byte[8];
			MemoryStream ms = new MemoryStream(msg);
			BinaryWriter bw = new BinaryWriter(ms);

			tmp = 0x60;
			bw.Write(tmp);

			if (columns == 256)
			{
				columns = 0;
			}
			else if (columns > 256)
			{
                ExcelFormulaWarning(ExcelWarningCode.FormulaWarning, "Array column count: " + columns.ToString(CultureInfo.InvariantCulture) + ", Excel max is 256");
				columns -= 1;
			}
			else
			{
				columns -= 1;
			}
			bw.Write((byte)columns);

			if (rows > 65536)
			{
                ExcelFormulaWarning(ExcelWarningCode.FormulaWarning, "Array row count: " + rows.ToString(CultureInfo.InvariantCulture) + ", Excel max is 65536");
			}
			bw.Write((short) rows-1);
			bw.Close();
		
			xlFormulaElement.Add(msg);
		}
		/// <summary>
		/// Replaces the top two strings with left, op and right joined, the deeper entry being the
		/// left operand. For example, ["A1","B1"] with "*" becomes ["A1*B1"]. The stack needs at
		/// least two entries.
		/// </summary>
		private void BuildInfix(ArrayList stack, string op)
		{
            int e = stack.Count - 1;
            StringBuilder temp = new StringBuilder((string)stack[e - 1]);
            temp.Append(op);
            temp.Append((string)stack[e]);
            stack[e - 1] = temp.ToString();
            stack.RemoveAt(e);
		}
		/// <summary>
		/// "()" and "%" rewrite only the top entry in place. Otherwise the top argCount entries
		/// become one call string stored at the first argument's slot; for example, stack [x,a,b,c]
		/// with "SUM" and 3 gives [x,"SUM(a,b,c)"]. With argCount 0, "SUM()" is pushed as a new
		/// entry.
		/// </summary>
		private void BuildInfixFn(ArrayList stack, string op, int argCount)
		{
			int numArguments = stack.Count;
			int e = numArguments - 1;
			StringBuilder temp = new StringBuilder();

			if (op.Equals("()"))
			{
				temp.Append("(");
				temp.Append((string)stack[e]);
				temp.Append(")"); 
				stack[e] = temp.ToString();
				return;
			}
			else if (op.Equals("%"))
			{
				temp.Append((string)stack[e]);
				temp.Append("%");
				stack[e] = temp.ToString();
				return;			
			}

			temp.Append(op);
			if (argCount > 0)
			{
				temp.Append("(");
				temp.Append((string)stack[e - (argCount - 1)]);
				for (int i = argCount - 1; i > 0; --i)
				{
					// A "MissArg" entry leaves an empty slot, so IF(a,MissArg,c) reads IF(a,,c).
					// The first argument is not checked for it.
					if (((string)stack[e - i + 1]).Equals("MissArg"))
					{
						temp.Append(",");
					}
					else
					{
						temp.Append(",");
						temp.Append(stack[e - i + 1]);
					}
				}
				
				temp.Append(")");
				stack[e - (argCount - 1)] = temp.ToString();
				// Drops the argCount - 1 entries after the first argument, leaving the built
				// string on top.
				stack.RemoveRange(numArguments - (argCount - 1), argCount - 1);
			}
			else
			{
				temp.Append("()");
				stack.Add(temp.ToString());
			}
		}
		
		/// <summary>
		/// In A1 mode row and col are zero-based absolute indexes printed one-based. In R1C1 mode
		/// relative parts are printed as bracketed offsets and absolute parts one-based.
		/// </summary>
		private string GetCoord(int row, int col, bool isRowRel, bool isColRel, bool isA1, bool isWholeRow, bool isWholeCol)
		{
			string A1_CHARS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			string expr = null;
			StringBuilder refExpr = null, colExpr = null;

			if (isA1)
			{
				colExpr = new StringBuilder();

				if (col == 0)
				{
					colExpr.Append("A");
				}
				else
				{
					// Letters are base 26 with no zero digit. The first loop counts the letters,
					// and the second picks each letter, subtracting one on every place but the
					// last. For col 27, e ends at 1; span 26 gives f 0 ('A') and leaves c at 1;
					// span 1 gives f 1 ('B'), so the result is "AB". Col 25 gives "Z" and col 26
					// gives "AA".
					int c = col, base1 = 0, span = 0;
					
					int e = 0;
					int f = 0;
					while (base1 <= c)
					{
						base1 = (int)Math.Pow(((double)26), ++e);
					}
					e--;
					
					while (e >= 0)
					{						
						span = (int)Math.Pow(((double)26), (e--));						
						f = c/span - ((e == -1) ? 0 : 1);
						colExpr.Append(A1_CHARS[f]); 						
						c -= (f+1) * span;
					}
				}

				// Example: absolute row 0 and absolute column 2 give "$C$1".
				if (isRowRel)
				{
					refExpr = new StringBuilder();
					refExpr.Append((int)(row + 1));
				}
				else
				{
					refExpr = new StringBuilder("$");
					refExpr.Append((int)(row + 1));
				}

				if (!isColRel)
				{
					colExpr.Insert(0, "$");
				}

				// Whole column is tested before whole row, and each prints only its own part, e.g.
				// "$C".
				if (isWholeCol)
				{
					expr = colExpr.ToString();
				}
				else if (isWholeRow)
				{
					expr = refExpr.ToString();
				}
				else
				{
					expr = colExpr.ToString() + refExpr.ToString();
				}
			}
			else
			{
				// Relative row 0 prints "R", offset -2 prints "R[-2]", and absolute row 4 prints
				// "R5"; columns follow the same pattern with "C".
				if (!isWholeCol)
				{
					if (isRowRel)
					{
						if (row == 0)
						{
							refExpr = new StringBuilder("R");
						}
						else
						{
							refExpr = new StringBuilder("R[");
							refExpr.Append(row);
							refExpr.Append("]");
						}
					}
					else
					{
						refExpr = new StringBuilder("R");
						refExpr.Append(row + 1);
					}
				}
				if (!isWholeRow)
				{
					if (isColRel)
					{
						if (col == 0)
						{
							colExpr = new StringBuilder("C");
						}
						else
						{
							colExpr = new StringBuilder("C[");
							colExpr.Append(col);
							colExpr.Append("]");
						}
					}
					else
					{
						colExpr = new StringBuilder("C");
						colExpr.Append(col + 1);
					}
				}

				if (isWholeRow)
				{
					expr = refExpr.ToString();
				}
				else if (isWholeCol)
				{
					expr = colExpr.ToString();
				}
				else
				{
					expr = refExpr.ToString() + colExpr.ToString();
				}
			}

			return expr;
		}

		/// <summary>
		/// Reads the IF branches from formulaReader. The first trueArgLen - 4 bytes are the true
		/// branch. Next a byte is read; unless it is 0x19, nothing more is read from the stream. A
		/// record of 0x19 is followed by a skipped byte and a length, and must end with a byte of
		/// 0x22 or 0x42 plus 3 skipped bytes, else ArgumentException is thrown.
		/// </summary>
		private void ParseIFParams(ArrayList stack, int trueArgLen, ArrayList externNames, ArrayList customNames, SharedFormulaList sharedFormulaList, ArrayList sources, ref CalcError error)
		{
			BinaryReader trueFormulaReader = null, falseFormulaReader = null;
			ExcelFormula trueFormula = null, falseFormula = null;
			CalcEngine.Expression expr1 = null, expr2 = null;
			Byte[] trueFormulaBytes = this.formulaReader.ReadBytes(trueArgLen - 4);
			Byte[] detailArrayFormulaBytes = null;
			byte b;			
			
			b = this.formulaReader.ReadByte();
			if (b == 0x19)
			{
				//*******************optional start*********************//
				this.formulaReader.ReadByte();
				int tempDataLength = this.formulaReader.ReadInt16();
				// A length of 0, 3 or 6 means no false branch. A length of 7 or more means length
				// - 7 bytes of false branch follow, after which a further 0x19 record may be
				// consumed.
				switch (tempDataLength)
				{
					case (0):
					case (3):
					case (6):
						break;
					default:
						if (tempDataLength >= 7)
						{
							detailArrayFormulaBytes = this.formulaReader.ReadBytes(tempDataLength - 4 - 3);
							falseFormulaReader = ByteArrayToReader(detailArrayFormulaBytes);
							// Nested formulas get this formula's sheet, row and column, or its
							// name when one is set, and copy hasExternNames so their sheet indexes
							// shift the same way.
							if((name == null)||(name.Length == 0))
							{
								falseFormula = new ExcelFormula(falseFormulaReader, (BinaryReader)null, this.sheet, this.row, this.column, isA1RefStyle);
							}
							else
							{
								falseFormula = new ExcelFormula(falseFormulaReader, (BinaryReader)null, this.name, isA1RefStyle);
							}
							          
							falseFormula.HasExternNames = this.hasExternNames;
							b = this.formulaReader.ReadByte();
							if (b == 0x19)
							{
								this.formulaReader.ReadByte();
								tempDataLength = this.formulaReader.ReadInt16();
							}
						}
						break;
				}
				//*********************optional end********************//
				b = this.formulaReader.ReadByte();
				if (b == 0x22 || b == 0x42)
				{
					this.formulaReader.ReadBytes(3);
				}
				else
				{
					throw new System.ArgumentException("Error parsing If function");
				}				
			}
			trueFormulaReader = ByteArrayToReader(trueFormulaBytes);
			if((name == null)||(name.Length == 0))
			{
				trueFormula = new ExcelFormula(trueFormulaReader, (BinaryReader)null, this.sheet, this.row, this.column, isA1RefStyle);
			}
			else
			{
				trueFormula = new ExcelFormula(trueFormulaReader, (BinaryReader)null, this.name, isA1RefStyle);
			}
			trueFormula.hasExternNames = this.hasExternNames;

			if(falseFormula == null)
			{
				expr1 = trueFormula.ToSpreadExpression(externNames, customNames, sharedFormulaList, sources, false, ref error);
				// A conversion error clears the whole stack and returns at once, leaving error set
				// for the caller without merging the nested warnings.
				if (error != null)
				{
					stack.Clear();
					return;
				}
			}
			else
			{
				expr1 = trueFormula.ToSpreadExpression(externNames, customNames, sharedFormulaList, sources, false, ref error);
				if (error != null)
				{
					stack.Clear();
					return;
				}

				expr2 = falseFormula.ToSpreadExpression(externNames, customNames, sharedFormulaList, sources, false, ref error);
				if (error != null)
				{
					stack.Clear();
					return;
				}
			}

			warningList.AddWarnings(trueFormula.WarningMessages);
			if (falseFormula != null)
			{
				warningList.AddWarnings(falseFormula.WarningMessages);
			}

			stack.Add(expr1);
			if (expr2 != null)
			{
				stack.Add(expr2);
			}
			// The true expression is pushed before the false one, and the count passed is one more
			// than the number pushed here.
			this.BuildFn(stack, new IfFunctionInfo(), expr2 == null ? 2 : 3);
			
			trueFormulaReader.Close();
			if (falseFormulaReader != null)
			{
				falseFormulaReader.Close();
			}
		}
		/// <summary>
		/// The reader starts at the array's first byte; closing it also closes the wrapping
		/// MemoryStream.
		/// </summary>
		private BinaryReader ByteArrayToReader(Byte[] byteBuffer)
		{
			MemoryStream stream = new MemoryStream(byteBuffer);
			return new BinaryReader(stream);
		}

		#region Excel Warnings
		/// <summary>
		/// Selects the lead-byte variant of reference tokens. SetReference branches only on
		/// Reference, Value and Array, while SetExternalReference sends Default to the
		/// isNamedReference choice.
		/// </summary>
		public enum TokenClass
		{
			Reference = 0,
			Value     = 1,
			Array     = 2,
			Default   = 3
		}	
		internal enum StringConvert
		{
			None    = 0,
			Unicode = 1,	
			Ascii   = 2
		}
		/// <summary>
		/// Each overload logs to warningList and returns CalcError.Name, so a call can be returned
		/// directly as an error value.
		/// </summary>
		public CalcError ExcelFormulaWarning(ExcelWarningCode code, string info)
		{
			warningList.AddWarning(info, code);
			return CalcError.Name;
		}
		public CalcError ExcelFormulaWarning(ExcelWarningCode code, string info, int sheet, int row, int column)
		{
			warningList.AddWarning(info, code, sheet, row, column);
			return CalcError.Name;
		}
		public CalcError ExcelFormulaWarning(ExcelWarningCode code, string info, string name)
		{
			warningList.AddWarning(info, code, name);
			return CalcError.Name;
		}
		#endregion
		#endregion
	}
}
