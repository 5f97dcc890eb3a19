/*
 * Converts between the formula text that refers to cells, rows, columns, names and functions and
 * the expression objects built from it, and reduces the parser's operand and operator stacks into
 * expression trees. The Append methods write a coordinate in A1 or R1C1 form, and the Parse
 * methods read such text back into row and column values. Both directions depend on the same
 * shared state: hasCustomHeaders with columnHeaderRows and columnOffset, and IsExcel12 with
 * maxRows and maxColumns. Writing adds the header offsets and wraps negative values, and parsing
 * subtracts and unwraps them, so changing one side means changing the other. ReduceOperators
 * builds nodes by precedence and calls TryMergeRange to join the two ends of a range. Any lone
 * column reference left over from that is turned back into a defined name.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;

using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	public partial class Parser
	{
		/// <summary>
		/// Appends a name unquoted only when it starts with a letter or '_' and the rest is
		/// letters, digits or '_'. Otherwise it wraps the name in single quotes and doubles any
		/// embedded quote: "My Sheet" becomes 'My Sheet' and "O'Neil" becomes 'O''Neil'. A null or
		/// empty name appends nothing.
		/// </summary>
		internal static void AppendQuotedName(string name, StringBuilder builder)
		{
			if (name != null && 0 < name.Length)
			{
				bool needsQuotes = !char.IsLetter(name[0]) && name[0] != '_';
				for (int i = 1; (!needsQuotes && i < name.Length); i++)
				{
					needsQuotes = (!char.IsLetterOrDigit(name[i]) && name[i] != '_');
				}
				if (needsQuotes)
				{
					builder.Append("'");
					builder.Append(name.Replace("'", "''"));
					builder.Append("'");
				}
				else
				{
					builder.Append(name);
				}
			}
		}

		/// <summary>
		/// Linear scan that compares the name with each error's ToString() text, ignoring case
		/// under the invariant culture. Returns null when nothing matches.
		/// </summary>
		private CalcError FindCalcError(string name)
		{
			for (int i = 0; i < calcErrors.Length; i++)
			{
				if (string.Compare(name, calcErrors[i].ToString(), true, CultureInfo.InvariantCulture) == 0)
				{
					return calcErrors[i];
				}
			}
			return null;
		}

		/// <summary>
		/// This finder and the binary and postfix finders below match the operator name exactly,
		/// with case, return the first entry found and return null when none matches.
		/// </summary>
		private UnaryOperatorInfo FindPrefixOperator(string name)
		{
			for (int i = 0; i < prefixOperators.Length; i++)
			{
				if (name == prefixOperators[i].Name)
				{
					return prefixOperators[i];
				}
			}
			return null;
		}

		private BinaryOperatorInfo FindBinaryOperator(string name)
		{
			for (int i = 0; i < binaryOperators.Length; i++)
			{
				if (name == binaryOperators[i].Name)
				{
					return binaryOperators[i];
				}
			}
			return null;
		}

		private UnaryOperatorInfo FindPostfixOperator(string name)
		{
			for (int i = 0; i < postfixOperators.Length; i++)
			{
				if (name == postfixOperators[i].Name)
				{
					return postfixOperators[i];
				}
			}
			return null;
		}

        /// <summary>
        /// Matches function names case-insensitively. The text "error.type", in any case, also
        /// matches the entry whose name is exactly "ERRORTYPE".
        /// </summary>
        private FunctionInfo FindFunction(string name)
        {
            for (int i = 0; i < functions.Length; i++)
            {
                if (string.Compare(name, functions[i].Name, true, CultureInfo.InvariantCulture) == 0 || ((name.ToLowerInvariant() == "error.type") && (functions[i].Name == "ERRORTYPE")))
                {
                    return functions[i];
                }
            }
            return null;
        }

		/// <summary>
		/// Custom functions are looked up first, so a custom entry with the same key hides the
		/// built-in one in functionTable. The "error.type" alias is tried only after a direct
		/// lookup fails.
		/// </summary>
		private FunctionInfo ResolveFunction(string name, Hashtable customFunctions)
		{
			FunctionInfo info = null;
			if (customFunctions != null)
			{
				info = customFunctions[name] as FarPoint.CalcEngine.FunctionInfo;
			}
			if (info == null)
			{
				info = functionTable[name] as FunctionInfo;
				if ((info == null) && (string.Compare(name, "error.type", true, CultureInfo.InvariantCulture) == 0))
				{
					info = functionTable["ERRORTYPE"] as FunctionInfo;
				}
			}
			return info;
		}

		/// <summary>
		/// Compares runtime types, not names, so any instance of a prefix operator class counts
		/// even if it is not one of the listed instances.
		/// </summary>
		private bool IsPrefixOperatorType(FarPoint.CalcEngine.UnaryOperatorInfo op)
		{
			for (int i = 0; i < prefixOperators.Length; i++)
			{
				if (op.GetType() == prefixOperators[i].GetType())
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Higher numbers bind tighter. Unary minus (6) outranks '^' (4), so -2^2 groups as (-2)^2,
        /// and range ':' (7) binds tightest of all.
        /// </summary>
        private int GetOperatorPrecedence(FarPoint.CalcEngine.OperatorInfo op)
        {
            if (op is FarPoint.CalcEngine.UnaryOperatorInfo)
            {
                string opName = op.Name;
                switch (opName)
                {
                    case "%":
                        {
                            return 5;
                        }
                    case "-":
                    case "+":
                        {
                            return 6;
                        }
                }
            }
            // A unary operator whose name is not '%', '-' or '+' falls through to this binary
            // table. Any unlisted name gets -1.
            switch (op.Name)
            {
                case "<>":
                case "<=":
                case ">=":
                case "<":
                case "=":
                case ">":
                    {
                        return 0;
                    }
                case "&":
                    {
                        return 1;
                    }
                case "+":
                case "-":
                    {
                        return 2;
                    }
                case "*":
                case "/":
                    {
                        return 3;
                    }
                case "^":
                    {
                        return 4;
                    }
                case ":":
                    {
                        return 7;
                    }
            }
            return -1;
        }

        /// <summary>
        /// Writes nothing when the source does not implement INameSupport.
        /// </summary>
        private void AppendNameSupportName(StringBuilder builder, object source)
        {
            INameSupport support = source as INameSupport;
            if (support != null)
            {
                string name = support.Name;
                AppendQuotedName(name, builder);
            }
        }

		/// <summary>
		/// Relative columns arrive as offsets from baseColumn and absolute ones get a '$' prefix.
		/// On a negative result the method writes '?' and returns false, after the '$' if one was
		/// written.
		/// </summary>
		private bool AppendColumnLabel(StringBuilder builder, int column, bool relative, int baseColumn)
		{
			if (relative)
			{
				column += baseColumn;
			}
			else
			{
				builder.Append("$");
			}
			// In Excel12 mode a negative column wraps from the right edge: with maxColumns 100,
			// the value -1 becomes 99.
			if ((column < 0) && IsExcel12)
			{
				column = maxColumns + column;
			}
			if (column >= 0)
			{
				if (this.hasCustomHeaders)
				{
					column += this.columnOffset;
				}
				int insertAt = builder.Length;
				// Each digit of the bijective base-26 form is inserted at the same position, so
				// the higher-order letters land in front. For 0-based column 27: 28 gives 'B',
				// then 1 gives 'A', producing "AB".
				for (column++; column > 0; column = (column - 1) / 26)
				{
					builder.Insert(insertAt, (char)(0x41 + ((column - 1) % 26)));
				}
				return true;
			}
			builder.Append("?");
			return false;
		}

		/// <summary>
		/// Unlike the column version, the header row count is added before the sign check. A value
		/// that is negative only before that adjustment can therefore still be written.
		/// </summary>
		private bool AppendRowNumber(StringBuilder builder, int row, bool relative, int baseRow)
		{
			if (relative)
			{
				row += baseRow;
			}
			else
			{
				builder.Append("$");
			}
			if ((row < 0) && IsExcel12)
			{
				row = maxRows + row;
			}
			if (this.hasCustomHeaders)
			{
				row += columnHeaderRows;
			}
			if (row >= 0)
			{
				builder.Append(row + 1);
				return true;
			}
			builder.Append("?");
			return false;
		}

		/// <summary>
		/// Writes one R1C1 part. A relative zero offset writes only the prefix, so "R" means the
		/// same row and -2 gives "R[-2]". An absolute index is written 1-based, so 0 gives "R1".
		/// </summary>
		private void AppendCellPart(StringBuilder builder, string prefix, int index, bool relative)
		{
			builder.Append(prefix);
			if (relative)
			{
				if (index != 0)
				{
					builder.Append("[");
					builder.Append(index.ToString(CultureInfo.InvariantCulture.NumberFormat));
					builder.Append("]");
				}
			}
			else
			{
				if (this.hasCustomHeaders)
				{
					if (prefix == "R")
					{
						index += columnHeaderRows;
					}
					if (prefix == "C")
					{
						index += this.columnOffset;
					}
				}
				builder.Append(index + 1);
			}
		}

		/// <summary>
		/// Returns a CellExpression or null. Relative parts are stored as offsets from baseRow and
		/// baseColumn, and absolute parts as 0-based indexes. Empty text, any invalid part and any
		/// characters left over all give null.
		/// </summary>
		private CellExpression ParseCellReference(string text, int baseRow, int baseColumn, bool r1c1)
		{
			int pos = 0;
			int column = 0;
			int row = 0;
			bool rowRelative = false;
			bool columnRelative = false;
			bool rowNegative = false;
			bool columnNegative = false;
			bool valid = true;
			int length = text.Length;
			if (length == 0)
			{
				return null;
			}
			char ch = text[pos];
			if (r1c1)
			{
				// When pos reaches the end, ch keeps the last character read, so every test also
				// checks pos < length to avoid acting on that stale character.
				if (valid = valid & ((pos < length) && ((ch == 'r') || (ch == 'R'))))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				// A bracket starts a relative offset. The offset may be negative, needs at least
				// one digit and must end with ']', as in "R[-2]".
				if (rowRelative = (pos < length) && (ch == '['))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
					if (rowNegative = (pos < length) && (ch == '-'))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					valid &= (pos < length) && ('0' <= ch) && (ch <= '9');
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						// 0xccccccc is int.MaxValue / 10 rounded down, so the multiply stays in
						// range. The sign test then rejects a value whose last digit carries it
						// past int.MaxValue.
						valid &= row <= 0xccccccc;
						row = (10 * row) + (ch - '0');
						valid &= (0 <= row) && (row <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (valid = valid & ((pos < length) && (ch == ']')))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (rowNegative)
					{
						row = -row;
					}
				}
				else if (((pos < length) && ('0' <= ch)) && (ch <= '9'))
				{
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						valid &= row <= 0xccccccc;
						row = (10 * row) + (ch - '0');
						valid &= (0 <= row) && (row <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					// An absolute R1C1 index is 1-based, so "R0" is invalid and "R5" is stored as
					// row 4.
					valid &= row > 0;
					row--;
				}
				else
				{
					// A bare "R" with no number or bracket means a relative offset of zero, the
					// current row.
					rowRelative = true;
				}
				if (valid = valid & ((pos < length) && ((ch == 'c') || (ch == 'C'))))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				if (columnRelative = (pos < length) && (ch == '['))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
					if (columnNegative = (pos < length) && (ch == '-'))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					valid &= (pos < length) && ('0' <= ch) && (ch <= '9');
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						valid &= column <= 0xccccccc;
						column = (10 * column) + (ch - '0');
						valid &= (0 <= column) && (column <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (valid = valid & ((pos < length) && (ch == ']')))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (columnNegative)
					{
						column = -column;
					}
				}
				else if (((pos < length) && ('0' <= ch)) && (ch <= '9'))
				{
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						valid &= column <= 0xccccccc;
						column = (10 * column) + (ch - '0');
						valid &= (0 <= column) && (column <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					valid &= column > 0;
					column--;
				}
				else
				{
					columnRelative = true;
				}
			}
			else
			{
				// A1 form: a leading '$' makes the column absolute. Letters are uppercased under
				// the invariant culture, and at least one letter is required.
				columnRelative = (pos >= length) || (ch != '$');
				if (!columnRelative)
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				ch = char.ToUpper(ch, CultureInfo.InvariantCulture);
				valid &= (pos < length) && ('A' <= ch) && (ch <= 'Z');
				while ((pos < length) && (('A' <= ch) && (ch <= 'Z')))
				{
					// 0x4ec4ec4 is int.MaxValue / 26 rounded down, which keeps the multiply by 26
					// within the int range.
					valid &= column <= 0x4ec4ec4;
					// Bijective base 26 with A=1: "AB" gives 1 and then 26*1+2 = 28, and the
					// decrement below makes it the 0-based 27.
					column = ((0x1a * column) + ch) - 0x41 + 1;
					valid &= (0 <= column) && (column <= 0x7fffffff);
					if (++pos < length)
					{
						ch = char.ToUpper(text[pos], CultureInfo.InvariantCulture);
					}
				}
				valid &= column > 0;
				column--;
				rowRelative = (pos >= length) || (ch != '$');
				if (!rowRelative)
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				// The first row digit must be 1-9, so "A01" and "A0" are rejected.
				valid &= (pos < length) && ('1' <= ch) && (ch <= '9');
				while ((pos < length) && (('0' <= ch) && (ch <= '9')))
				{
					valid &= row <= 0xccccccc;
					row = (10 * row) + (ch - '0');
					valid &= (0 <= row) && (row <= 0x7fffffff);
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				valid &= row > 0;
				row--;
				// A1 relative parts become offsets: "B3" read at base row 1, base column 0 gives
				// row 2-1 = 1 and column 1-0 = 1.
				if (columnRelative)
				{
					column -= baseColumn;
				}
				if (rowRelative)
				{
					row -= baseRow;
				}
			}
			// Reverses the header offsets that the Append methods add, and only for absolute
			// parts, matching the writing side.
			if (this.hasCustomHeaders)
			{
				if (!rowRelative)
				{
					row -= this.columnHeaderRows;
				}
				if (!columnRelative)
				{
					column -= this.columnOffset;
				}
			}
			// Large positive relative offsets at or above these thresholds are made negative by
			// subtracting the grid size. This undoes the wrap of negative values done when
			// writing.
			if (IsExcel12)
			{
				if (rowRelative && (row >= 0xffff0))
				{
					row -= maxRows;
				}
				if (columnRelative && (column >= 0x3ff0))
				{
					column -= maxColumns;
				}
			}
			if (!valid || (pos != length))
			{
				return null;
			}
			return new CellExpression(row, column, rowRelative, columnRelative);
		}

		/// <summary>
		/// Parses a whole-row reference: "R", "R[n]" or "Rn" in R1C1, or "5" or "$5" in A1. The
		/// result uses the same offset and 0-based rules as cell parsing, and any trailing text
		/// gives null.
		/// </summary>
		private AxisReferenceExpression ParseRowReference(string text, int baseRow, bool r1c1)
		{
			int pos = 0;
			int row = 0;
			bool relative = false;
			bool negative = false;
			bool valid = true;
			int length = text.Length;
			if (length == 0)
			{
				return null;
			}
			char ch = text[pos];
			if (r1c1)
			{
				if (valid = valid & ((pos < length) && ((ch == 'r') || (ch == 'R'))))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				if (relative = (pos < length) && (ch == '['))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
					if (negative = (pos < length) && (ch == '-'))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					valid &= (pos < length) && ('0' <= ch) && (ch <= '9');
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						valid &= row <= 0xccccccc;
						row = (10 * row) + (ch - '0');
						valid &= (0 <= row) && (row <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (valid = valid & ((pos < length) && (ch == ']')))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (negative)
					{
						row = -row;
					}
				}
				else if (((pos < length) && ('0' <= ch)) && (ch <= '9'))
				{
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						valid &= row <= 0xccccccc;
						row = (10 * row) + (ch - '0');
						valid &= (0 <= row) && (row <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					valid &= row > 0;
					row--;
				}
				else
				{
					relative = true;
				}
			}
			else
			{
				relative = (pos >= length) || (ch != '$');
				if (!relative)
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				valid &= (pos < length) && ('1' <= ch) && (ch <= '9');
				while ((pos < length) && (('0' <= ch) && (ch <= '9')))
				{
					valid &= row <= 0xccccccc;
					row = (10 * row) + (ch - '0');
					valid &= (0 <= row) && (row <= 0x7fffffff);
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				valid &= row > 0;
				row--;
				if (relative)
				{
					row -= baseRow;
				}
			}
			if (this.hasCustomHeaders && (!relative))
			{
				row -= columnHeaderRows;
			}
			if (IsExcel12)
			{
				if (relative && (row >= 0xffff0))
				{
					row -= maxRows;
				}
			}
			if (!valid || (pos != length))
			{
				return null;
			}
			return new AxisReferenceExpression(text, row, true, relative);
		}

		/// <summary>
		/// Column counterpart of ParseRowReference: "C", "C[n]" or "Cn" in R1C1, or letters with an
		/// optional '$' in A1. Text made only of letters, such as a defined name, therefore parses
		/// here as a column.
		/// </summary>
		private AxisReferenceExpression ParseColumnReference(string text, int baseColumn, bool r1c1)
		{
			int pos = 0;
			int column = 0;
			bool relative = false;
			bool negative = false;
			bool valid = true;
			int length = text.Length;
			if (length == 0)
			{
				return null;
			}
			char ch = text[pos];
			if (r1c1)
			{
				if (valid = valid & ((pos < length) && ((ch == 'c') || (ch == 'C'))))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				if (relative = (pos < length) && (ch == '['))
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
					if (negative = (pos < length) && (ch == '-'))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					valid &= (pos < length) && ('0' <= ch) && (ch <= '9');
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						valid &= column <= 0xccccccc;
						column = (10 * column) + (ch - '0');
						valid &= (0 <= column) && (column <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (valid = valid & ((pos < length) && (ch == ']')))
					{
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					if (negative)
					{
						column = -column;
					}
				}
				else if (((pos < length) && ('0' <= ch)) && (ch <= '9'))
				{
					while ((pos < length) && (('0' <= ch) && (ch <= '9')))
					{
						valid &= column <= 0xccccccc;
						column = (10 * column) + (ch - '0');
						valid &= (0 <= column) && (column <= 0x7fffffff);
						if (++pos < length)
						{
							ch = text[pos];
						}
					}
					valid &= column > 0;
					column--;
				}
				else
				{
					relative = true;
				}
			}
			else
			{
				relative = (pos >= length) || (ch != '$');
				if (!relative)
				{
					if (++pos < length)
					{
						ch = text[pos];
					}
				}
				ch = char.ToUpper(ch, CultureInfo.InvariantCulture);
				valid &= (pos < length) && ('A' <= ch) && (ch <= 'Z');
				while ((pos < length) && (('A' <= ch) && (ch <= 'Z')))
				{
					valid &= column <= 0x4ec4ec4;
					column = ((0x1a * column) + ch) - 0x41 + 1;
					valid &= (0 <= column) && (column <= 0x7fffffff);
					if (++pos < length)
					{
						ch = char.ToUpper(text[pos], CultureInfo.InvariantCulture);
					}
				}
				valid &= column > 0;
				column--;
				if (relative)
				{
					column -= baseColumn;
				}
			}
			if (this.hasCustomHeaders && (!relative))
			{
				column -= this.columnOffset;
			}
			if (IsExcel12)
			{
				if (relative && (column >= 0x3ff0))
				{
					column -= maxColumns;
				}
			}
			if (!valid || (pos != length))
			{
				return null;
			}
			return new AxisReferenceExpression(text, column, false, relative);
		}

		/// <summary>
		/// Only text that passes IsName is looked up. A custom name is preferred over a model-scope
		/// name, and the resolved spelling is used in the expression. Returns null if neither
		/// lookup finds the name.
		/// </summary>
		private NameExpression ParseNameExpression(string text, object source, Hashtable customFunctions)
		{
			if (IsName(text))
			{
				string name = null;
				name = FindCustomName(source, text);
				if (name != null)
				{
					return new NameExpression(name);
				}
				name = FindModelScopeName(source, text);
				if (name != null)
				{
					return new NameExpression(name);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null unless isName is set and the source has a model-scope name matching the
		/// text.
		/// </summary>
		private ExternalNameExpression CreateExternalName(object source, string text, bool isName)
		{
			if (isName)
			{
				string name = text;
				if ((name = FindModelScopeName(source, name)) != null)
				{
					return new ExternalNameExpression(source, name);
				}
			}
			return null;
		}

		/// <summary>
		/// Every element of sources must implement INameSupport, or the cast throws. Matching
		/// ignores case, and a null or empty name returns null without scanning.
		/// </summary>
		private object FindNameSupport(string name, ArrayList sources)
		{
			if (!string.IsNullOrEmpty(name))
			{
				for (int i = 0; i < sources.Count; i++)
				{
					INameSupport support = (INameSupport)sources[i];
					if (string.Compare(name, support.Name, true, CultureInfo.InvariantCulture) == 0)
					{
						return support;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// In R1C1 mode a row is tried first, then a column, then a cell. "RC" is not a row or a
		/// column because text is left over, so it parses as the current cell. In A1 mode a cell is
		/// tried first, and the last character then chooses between a row and a column.
		/// </summary>
		private ReferenceExpression ParseReference(string text, int baseRow, int baseColumn, bool r1c1)
		{
			ReferenceExpression expression;
			if (r1c1)
			{
				expression = ParseRowReference(text, baseRow, r1c1);
				if (expression != null)
				{
					return expression;
				}
				expression = ParseColumnReference(text, baseColumn, r1c1);
				if (expression != null)
				{
					return expression;
				}
				return ParseCellReference(text, baseRow, baseColumn, r1c1);
			}
			ReferenceExpression cell = ParseCellReference(text, baseRow, baseColumn, r1c1);
			if (cell != null)
			{
				return cell;
			}
			if ((text != null) && (text.Length > 0))
			{
				char last = text[text.Length - 1];
				// Characters up to U+00FF are tested by Unicode category, and for higher
				// characters the ASCII range test is false. So "5" goes to row parsing and "A" or
				// "Sales" goes to column parsing.
				bool endsWithDigit = (last <= '\x00ff') ? (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(last) == UnicodeCategory.DecimalDigitNumber) : ((last >= '0') && (last <= '9'));
				if (endsWithDigit)
				{
					return ParseRowReference(text, baseRow, r1c1);
				}
				return ParseColumnReference(text, baseColumn, r1c1);
			}
			return null;
		}

		/// <summary>
		/// Joins the two ends of a range operator. The return value is true only when a new range
		/// was built. On false, result can still carry the start unchanged, a name made from a lone
		/// column, or null meaning the pair cannot be used.
		/// </summary>
		private bool TryMergeRange(Expression start, Expression end, Hashtable customFunctions, out Expression result)
		{
			bool merged = false;
			result = null;
			if ((start is CellExpression) || (start is ExternalCellExpression))
			{
				CellExpression endCell = end as CellExpression;
				if (endCell != null)
				{
					object source = null;
					int startRow = -1;
					int startColumn = -1;
					bool rowRelative = false;
					bool columnRelative = false;
					if (start is CellExpression)
					{
						CellExpression startCell = (CellExpression)start;
						startRow = startCell.Row;
						startColumn = startCell.Column;
						rowRelative = startCell.RowRelative;
						columnRelative = startCell.ColumnRelative;
					}
					else
					{
						ExternalCellExpression externalStart = (ExternalCellExpression)start;
						source = externalStart.Source;
						startRow = externalStart.Row;
						startColumn = externalStart.Column;
						rowRelative = externalStart.RowRelative;
						columnRelative = externalStart.ColumnRelative;
					}
					// Both ends must share relativity on each axis. The range is normalised to
					// top-left plus counts, so absolute B3:A1 gives row 0, column 0, 3 rows and 2
					// columns.
					if ((rowRelative == endCell.RowRelative) && (columnRelative == endCell.ColumnRelative))
					{
						int row = Math.Min(startRow, endCell.Row);
						int column = Math.Min(startColumn, endCell.Column);
						int rowCount = (Math.Max(startRow, endCell.Row) - row) + 1;
						int columnCount = (Math.Max(startColumn, endCell.Column) - column) + 1;
						if (this.excel12Mode)
						{
							if (rowRelative && (row >= 0xffff0))
							{
								row -= maxRows;
							}
							if (columnRelative && (column >= 0x3ff0))
							{
								column -= maxColumns;
							}
						}
						if (source == null)
						{
							result = new RangeExpression(row, column, rowCount, columnCount, rowRelative, columnRelative);
						}
						else
						{
							result = new ExternalRangeExpression(source, row, column, rowCount, columnCount, rowRelative, columnRelative);
						}
						merged = true;
					}
				}
				else
				{
					// An end that is not a cell, including null, leaves the start as the result
					// without merging.
					result = start;
				}
			}
			else if ((start is AxisReferenceExpression) || (start is ExternalAxisReferenceExpression))
			{
				object source = null;
				int startRow = -1;
				int startColumn = -1;
				bool rowRelative = false;
				bool columnRelative = false;
				bool isRow = false;
				string nameText = string.Empty;
				AxisReferenceExpression endAxis = end as AxisReferenceExpression;
				if (endAxis != null)
				{
					if (start is AxisReferenceExpression)
					{
						AxisReferenceExpression startAxis = (AxisReferenceExpression)start;
						startRow = startAxis.Row;
						startColumn = startAxis.Column;
						rowRelative = startAxis.RowRelative;
						columnRelative = startAxis.ColumnRelative;
						isRow = startAxis.IsRow;
						nameText = startAxis.Text;
					}
					else
					{
						ExternalAxisReferenceExpression externalStart = (ExternalAxisReferenceExpression)start;
						source = externalStart.Source;
						startRow = externalStart.Row;
						startColumn = externalStart.Column;
						rowRelative = externalStart.RowRelative;
						columnRelative = externalStart.ColumnRelative;
						isRow = externalStart.IsRow;
						nameText = externalStart.SheetName;
					}
					// Two rows join into a row range and two columns into a column range. A row
					// joined with a column, or ends of differing relativity, leave the result
					// null.
					if ((endAxis.IsRow && isRow) && (endAxis.RowRelative == rowRelative))
					{
						int row = Math.Min(startRow, endAxis.Row);
						int rowCount = (Math.Max(startRow, endAxis.Row) - row) + 1;
						if (IsExcel12)
						{
							if (rowRelative && (row >= 0xffff0))
							{
								row -= maxRows;
							}
						}
						if (source == null)
						{
							// A row range marks its column as -1 with a column count of 0. Column
							// ranges below use the reverse.
							result = new RangeExpression(row, -1, rowCount, 0, rowRelative, false);
						}
						else
						{
							result = new ExternalRangeExpression(source, row, -1, rowCount, 0, rowRelative, false);
						}
						merged = true;
					}
					else if ((!endAxis.IsRow && !isRow) && (endAxis.ColumnRelative == columnRelative))
					{
						int column = Math.Min(startColumn, endAxis.Column);
						int columnCount = (Math.Max(startColumn, endAxis.Column) - column) + 1;
						if (IsExcel12)
						{
							if (columnRelative && (column >= 0x3ff0))
							{
								column -= maxColumns;
							}
						}
						if (source == null)
						{
							result = new RangeExpression(-1, column, 0, columnCount, false, columnRelative);
						}
						else
						{
							result = new ExternalRangeExpression(source, -1, column, 0, columnCount, false, columnRelative);
						}
						merged = true;
					}
				}
				else
				{
					// A lone axis with no axis end: a column is kept as the result and a row
					// leaves it null. A column is dropped if the end is an external column whose
					// text is a common name in its source.
					if (start is AxisReferenceExpression)
					{
						AxisReferenceExpression startAxis = (AxisReferenceExpression)start;
						isRow = startAxis.IsRow;
						nameText = startAxis.Text;
					}
					else
					{
						ExternalAxisReferenceExpression externalStart = (ExternalAxisReferenceExpression)start;
						source = externalStart.Source;
						isRow = externalStart.IsRow;
						nameText = externalStart.SheetName;
					}
					if (!isRow)
					{
						result = start;
					}
					if (end is ExternalAxisReferenceExpression)
					{
						ExternalAxisReferenceExpression externalEnd = (ExternalAxisReferenceExpression)end;
						if ((!externalEnd.IsRow && !isRow) && HasCommonName(externalEnd.Source, externalEnd.SheetName))
						{
							result = null;
						}
					}
				}
				// A column that was not joined into a range is treated as a defined name, since
				// letter-only text such as "Sales" parses as a column. An external source without
				// that common name gets an external name. Otherwise the name is resolved in
				// nameSource, falling back to a plain NameExpression.
				if (!((merged || isRow) || (result == null)))
				{
					if ((source != null) && !HasCommonName(source, nameText))
					{
						result = CreateExternalName(source, nameText, IsName(nameText)) ?? new ExternalNameExpression(source, nameText);
					}
					else
					{
						result = (ParseNameExpression(nameText, nameSource, customFunctions) ?? new NameExpression(nameText));
					}
				}
			}
			else if (GetReferenceOperand(start) != null)
			{
				result = start;
			}
			return merged;
		}

		/// <summary>
		/// Splits a sheet-qualified reference at the separator at markers.Begin.Start and leaves
		/// both outputs unchanged when the markers do not fit. For "'It''s'!B2", the closing quote
		/// is at 6 and the separator at 7, so this gives the sheet "It's" and the reference "B2".
		/// The text must not be empty.
		/// </summary>
		private void SplitSheetName(string text, MarkerSlots markers, ref string sheetName, ref string reference)
		{
			if (text[0] == '\'')
			{
				if (markers.Anchor != null)
				{
					int quoteEnd = markers.Anchor.End;
					if ((markers.Begin != null) && (markers.Begin.Start == (quoteEnd + 1)))
					{
						sheetName = text.Substring(1, quoteEnd - 1).Replace("''", "'");
						reference = text.Substring(quoteEnd + 2, (text.Length - quoteEnd) - 2);
						return;
					}
				}
			}
			else if (markers.Begin != null)
			{
				int length = markers.Begin.Start;
				sheetName = text.Substring(0, length);
				reference = text.Substring(length + 1, (text.Length - length) - 1);
			}
		}

		/// <summary>
		/// Returns null when the text is a cell address that is also a common name in the source,
		/// so such text is not turned into an external cell. A row or column keeps its text and
		/// stores whichever index and relativity matches its axis.
		/// </summary>
		private ExternalReferenceExpression CreateExternalAxisReference(object source, string text, int baseRow, int baseColumn, bool r1c1, ArrayList sources)
		{
			ReferenceExpression expression = ParseReference(text, baseRow, baseColumn, r1c1);
			if (expression != null)
			{
				if (expression is CellExpression)
				{
					if (HasCommonName(source, text))
					{
						return null;
					}
					return new ExternalCellExpression(source, expression.Row, expression.Column, expression.RowRelative, expression.ColumnRelative);
				}
				if (expression is AxisReferenceExpression)
				{
					AxisReferenceExpression axis = expression as AxisReferenceExpression;
					return new ExternalAxisReferenceExpression(text, source, axis.IsRow ? axis.Row : axis.Column, axis.IsRow, axis.IsRow ? axis.RowRelative : axis.ColumnRelative);
				}
			}
			return null;
		}

		/// <summary>
		/// Same as CreateExternalAxisReference, with one more branch: a RangeExpression becomes an
		/// ExternalRangeExpression, under the same common-name check as cells.
		/// </summary>
		private ExternalReferenceExpression CreateExternalReference(object source, string text, int baseRow, int baseColumn, bool r1c1, ArrayList sources)
		{
			ReferenceExpression expression = ParseReference(text, baseRow, baseColumn, r1c1);
			if (expression != null)
			{
				if (expression is CellExpression)
				{
					if (HasCommonName(source, text))
					{
						return null;
					}
					return new ExternalCellExpression(source, expression.Row, expression.Column, expression.RowRelative, expression.ColumnRelative);
				}
				if (expression is AxisReferenceExpression)
				{
					AxisReferenceExpression axis = expression as AxisReferenceExpression;
					return new ExternalAxisReferenceExpression(text, source, axis.IsRow ? axis.Row : axis.Column, axis.IsRow, axis.IsRow ? axis.RowRelative : axis.ColumnRelative);
				}
				if (expression is RangeExpression)
				{
					if (HasCommonName(source, text))
					{
						return null;
					}
					return new ExternalRangeExpression(source, expression.Row, expression.Column, expression.RowCount, expression.ColumnCount, expression.RowRelative, expression.ColumnRelative);
				}
			}
			return null;
		}

		/// <summary>
		/// Folds argument separators on top of the stack into union nodes while both operands are
		/// reference-like, so "A1,B2" becomes a union of the two. Each separator needs two operands
		/// beneath it, or Pop throws.
		/// </summary>
		private void ReduceUnion(Stack operands, Stack operators)
		{
			while ((operators.Count > 0) && (operators.Peek() == argumentSeparator))
			{
				object separator = operators.Pop();
				Expression right = (Expression)operands.Pop();
				Expression left = (Expression)operands.Pop();
				if (((left is BinaryOperatorExpression) && (((BinaryOperatorExpression)left).Operator is UnionOperatorInfo)) || (((left is ReferenceExpression) || (left is ExternalReferenceExpression)) || (left is MultiRangeExpression)))
				{
					if (((right is BinaryOperatorExpression) && (((BinaryOperatorExpression)right).Operator is UnionOperatorInfo)) || (((right is ReferenceExpression) || (right is ExternalReferenceExpression)) || (right is MultiRangeExpression)))
					{
						operands.Push(new BinaryOperatorExpression(new UnionOperatorInfo(), left, right));
						continue;
					}
				}
				// A non-reference operand stops the folding. The separator and both operands are
				// pushed back in their original order so argument-list handling still sees them.
				operators.Push(separator);
				operands.Push(left);
				operands.Push(right);
				return;
			}
		}

		/// <summary>
		/// Pops and builds operator nodes while the top operator's precedence is at least
		/// minPrecedence. A minPrecedence of 0 reduces every operator, including unknown ones at
		/// -1. Returns false if a range end could not be resolved.
		/// </summary>
		private bool ReduceOperators(Stack operands, Stack operators, int minPrecedence, Hashtable customFunctions)
		{
			bool success = true;
			while ((operators.Count > 0) && ((operators.Peek() is FarPoint.CalcEngine.OperatorInfo) && ((minPrecedence == 0) || (GetOperatorPrecedence((FarPoint.CalcEngine.OperatorInfo)operators.Peek()) >= minPrecedence))))
			{
				if (operators.Peek() is FarPoint.CalcEngine.UnaryOperatorInfo)
				{
					FarPoint.CalcEngine.UnaryOperatorInfo unaryOperator = (FarPoint.CalcEngine.UnaryOperatorInfo)operators.Pop();
					Expression operand = (Expression)operands.Pop();
					operands.Push(new UnaryOperatorExpression(unaryOperator, operand));
				}
				else if (operators.Peek() is FarPoint.CalcEngine.BinaryOperatorInfo)
				{
					FarPoint.CalcEngine.BinaryOperatorInfo binaryOperator = (FarPoint.CalcEngine.BinaryOperatorInfo)operators.Pop();
					// The right operand is on top of the stack, so it is popped before the left.
					Expression right = (Expression)operands.Pop();
					Expression left = (Expression)operands.Pop();
					operands.Push(new BinaryOperatorExpression(binaryOperator, left, right));
				}
				else if (operators.Peek() is global::RangeOperatorInfo)
				{
					global::RangeOperatorInfo rangeOp = (global::RangeOperatorInfo)operators.Pop();
					Expression rangeEnd = (Expression)operands.Pop();
					Expression rangeStart = (Expression)operands.Pop();
					Expression mergedExpression = null;
					MultiRangeExpression multiRange = rangeStart as MultiRangeExpression;
					bool isMulti = multiRange != null;
					// When the start is already a multi-range, only its last reference is merged
					// with the new end, so chains extend one link at a time.
					if (!TryMergeRange(isMulti ? multiRange.LastReference : rangeStart, rangeEnd, customFunctions, out mergedExpression))
					{
						if (mergedExpression != null)
						{
							if (isMulti)
							{
								rangeStart = multiRange = new MultiRangeExpression(multiRange.FirstReference, mergedExpression);
							}
							else
							{
								rangeStart = mergedExpression;
							}
							// A start that cannot merge but is itself a reference starts a
							// multi-range. For "A1:B2:C3", the range A1:B2 and C3 become one
							// MultiRangeExpression.
							if (GetReferenceOperand(rangeEnd) != null)
							{
								mergedExpression = new MultiRangeExpression(rangeStart, rangeEnd);
							}
							else
							{
								success = false;
							}
						}
						else
						{
							success = false;
						}
					}
					else if (isMulti)
					{
						rangeStart = multiRange = new MultiRangeExpression(multiRange.FirstReference, mergedExpression);
						mergedExpression = rangeStart;
					}
					if (mergedExpression != null)
					{
						operands.Push(mergedExpression);
					}
					else
					{
						// Nothing usable was produced, so the operands and the range operator are
						// restored in order and reduction stops here.
						operands.Push(rangeStart);
						operands.Push(rangeEnd);
						operators.Push(rangeOp);
						break;
					}
				}
			}
			// A row or column left on top, alone or as the last reference of a multi-range, is
			// resolved now. A lone column becomes a name, and a lone row resolves to null, which
			// marks the reduction as failed.
			if ((minPrecedence < GetOperatorPrecedence(rangeOperator)) && (operands.Count > 0))
			{
				Expression top = (Expression)operands.Pop();
				MultiRangeExpression topMulti = top as MultiRangeExpression;
				if (topMulti != null)
				{
					top = topMulti.LastReference;
				}
				if ((top is AxisReferenceExpression) || (top is ExternalAxisReferenceExpression))
				{
					Expression resolved = null;
					TryMergeRange(top, null, customFunctions, out resolved);
					if (resolved != null)
					{
						top = resolved;
					}
					else
					{
						success = false;
					}
				}
				if (topMulti != null)
				{
					top = new MultiRangeExpression(topMulti.FirstReference, top);
				}
				operands.Push(top);
			}
			return success;
		}
	}
}
