/*
 * Turns calc-engine expression trees back into formula text, builds and recognizes SUBTOTAL
 * formulas for table total rows, and holds a nested reader and writer for structured table
 * references. AppendExpression checks the node's type, writes literals directly and recurses into
 * child nodes, all appending to one shared StringBuilder. It also folds the success of every
 * column and row label into one result. Separators, culture, the name source and the Excel-mode
 * flags come from Parser fields, so the output depends on how the parser was set up.
 * TableReferenceFormatter keeps a text and a position cursor: SetText must run before its reading
 * methods, and ResolveTable reads a table name and then hands off to TableReferenceParser.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using FarPoint.CalcEngine;
using TotalsCalculation = GrapeCity.Spreadsheet.TotalsCalculation;

namespace FarPoint.Win.Spread.Model
{
	public partial class Parser
	{
        // Convert the expression to a string.
        private bool AppendExpression(FarPoint.CalcEngine.Expression expr, StringBuilder buffer, int rowBase, int colBase, bool useR1C1Notation, bool setDisplayOnly)
        {
            // ok is ANDed with every label append and every recursive call, so one false anywhere
            // in the tree makes the whole result false, although the text is still written in
            // full.
            bool ok = true;
            // The branches are tested in order and only the first match writes output; an
            // expression of any type not listed appends nothing and returns true.
            if (expr is SheetExpression)
            {
                SheetExpression me = (SheetExpression)expr;
                // A sheet-qualified expression is unparsed as a whole by the worksheet engine with the
                // sheet passed in. It returns at once, so the rowBase, colBase and display flags
                // set here do not reach its children through this method.
                buffer.Append(GrapeCity.Spreadsheet.Win.ExpressionUtils.UnparseFormula(me.InnerExpression, rowBase, colBase, useR1C1Notation, me.Worksheet));
                return true;
            }
            else if (expr is FarPoint.CalcEngine.DoubleExpression)
            {
                DoubleExpression value = (DoubleExpression)expr;
                // Numbers are formatted with cachedCulture, so the decimal separator follows that
                // culture; 1.5 becomes "1,5" under a culture that uses a comma.
                buffer.Append(value.DoubleValue.ToString(cachedCulture));
            }
            else if (expr is FarPoint.CalcEngine.BooleanExpression)
            {
                BooleanExpression value = (BooleanExpression)expr;
                // Booleans are written in upper case whatever the culture.
                buffer.Append(value.BooleanValue ? "TRUE" : "FALSE");
            }
            else if (expr is FarPoint.CalcEngine.StringExpression)
            {
                StringExpression value = (StringExpression)expr;
                buffer.Append("\"");
                // Embedded quotes are doubled so the literal can be read back: He said "hi" is
                // written as "He said ""hi""".
                buffer.Append(value.StringValue.Replace("\"", "\"\""));
                buffer.Append("\"");

            }
            else if (expr is FarPoint.CalcEngine.ErrorExpression)
            {
                ErrorExpression value = (ErrorExpression)expr;
                // Error values are written with their own ToString text.
                buffer.Append(value.ErrorValue.ToString());
            }
            else if (expr is FarPoint.CalcEngine.ArrayExpression)
            {
                ArrayExpression value = (ArrayExpression)expr;

                CalcArray array = value.ArrayValue;
                // Array constants separate rows with rowSeparator and columns with
                // columnSeparator; a 2x2 array of 1,2 over 3,4 would give {1,2;3,4} if those were
                // ';' and ','.
                buffer.Append("{");
                for (int row = 0; row < array.RowCount; row++)
                {
                    if (row != 0)
                    {
                        buffer.Append(rowSeparator);
                    }

                    for (int column = 0; column < array.ColumnCount; column++)
                    {
                        if (column != 0)
                        {
                            buffer.Append(columnSeparator);
                        }

                        // A cell value of any type other than double, string, bool or CalcError
                        // writes nothing, which leaves an empty slot between two separators.
                        object o = array.GetValue(row, column);
                        if (o is double)
                        {
                            double dd = (double)o;
                            // NaN and infinity have no literal form, so the cell is written as the
                            // Number error text instead.
                            if (double.IsNaN(dd) || double.IsInfinity(dd))
                                buffer.Append(CalcError.Number.ToString());
                            else
                                buffer.Append(((double)o).ToString(cachedCulture));
                        }
                        else if (o is string)
                        {
                            buffer.Append("\"");
                            buffer.Append(((string)o).Replace("\"", "\"\""));
                            buffer.Append("\"");

                        }
                        else if (o is bool)
                        {
                            buffer.Append((bool)o ? "TRUE" : "FALSE");
                        }
                        else if (o is CalcError)
                        {
                            buffer.Append(o.ToString());
                        }
                    }
                }
                buffer.Append("}");
            }
            else if (expr is FarPoint.CalcEngine.MissingArgumentExpression)
            {
                // a missing argument writes nothing
            }
            else if (expr is FarPoint.CalcEngine.CellExpression)
            {
                CellExpression value = (CellExpression)expr;
                // In Excel12 mode with a name source, the reference is qualified with that
                // source's name and "!".
                if (IsExcel12 && nameSource != null)
                {
                    AppendNameSupportName(buffer, nameSource);
                    buffer.Append("!");
                }
                // R1C1 writes the row part and then the column part; A1 writes the column label
                // first, and relative parts are resolved against colBase and rowBase by the
                // helpers.
                if (useR1C1Notation)
                {
                    AppendCellPart(buffer, "R", value.Row, value.RowRelative);
                    AppendCellPart(buffer, "C", value.Column, value.ColumnRelative);
                }
                else
                {
                    ok &= AppendColumnLabel(buffer, value.Column, value.ColumnRelative, colBase);
                    ok &= AppendRowNumber(buffer, value.Row, value.RowRelative, rowBase);
                }
            }
            else if (expr is FarPoint.CalcEngine.RangeExpression)
            {
                RangeExpression value = (RangeExpression)expr;
                if (IsExcel12 && nameSource != null)
                {
                    AppendNameSupportName(buffer, nameSource);
                    buffer.Append("!");
                }
                if (useR1C1Notation)
                {
                    // A part is skipped when it is absolute and negative, so a range whose
                    // absolute Row is -1 writes only its column parts, like a whole-column
                    // reference.
                    if (value.RowRelative || value.Row >= 0)
                    {
                        AppendCellPart(buffer, "R", value.Row, value.RowRelative);
                    }
                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        AppendCellPart(buffer, "C", value.Column, value.ColumnRelative);
                    }
                    buffer.Append(":");
                    if (value.RowRelative || value.Row >= 0)
                    {
                        // The end row is Row + RowCount - 1; for Row 4 and RowCount 3 the range
                        // ends at row 6.
                        AppendCellPart(buffer, "R", value.Row + value.RowCount - 1, value.RowRelative);
                    }
                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        AppendCellPart(buffer, "C", value.Column + value.ColumnCount - 1, value.ColumnRelative);
                    }
                }
                else
                {
                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        ok &= AppendColumnLabel(buffer, value.Column, value.ColumnRelative, colBase);
                    }
                    if (value.RowRelative || value.Row >= 0)
                    {
                        ok &= AppendRowNumber(buffer, value.Row, value.RowRelative, rowBase);
                    }
                    buffer.Append(":");
                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        ok &= AppendColumnLabel(buffer, value.Column + value.ColumnCount - 1, value.ColumnRelative, colBase);
                    }
                    if (value.RowRelative || value.Row >= 0)
                    {
                        ok &= AppendRowNumber(buffer, value.Row + value.RowCount - 1, value.RowRelative, rowBase);
                    }
                }
            }
            else if (expr is FarPoint.CalcEngine.ExternalCellExpression)
            {
                ExternalCellExpression value = (ExternalCellExpression)expr;
                // External references are always qualified with their source's name, unlike local
                // ones, which are qualified only in Excel12 mode.
                AppendNameSupportName(buffer, value.Source);
                buffer.Append("!");
                if (useR1C1Notation)
                {
                    AppendCellPart(buffer, "R", value.Row, value.RowRelative);
                    AppendCellPart(buffer, "C", value.Column, value.ColumnRelative);
                }
                else
                {
                    ok &= AppendColumnLabel(buffer, value.Column, value.ColumnRelative, colBase);
                    ok &= AppendRowNumber(buffer, value.Row, value.RowRelative, rowBase);
                }
            }
            else if (expr is FarPoint.CalcEngine.ExternalRangeExpression)
            {
                ExternalRangeExpression value = (ExternalRangeExpression)expr;
                AppendNameSupportName(buffer, value.Source);
                buffer.Append("!");
                if (useR1C1Notation)
                {
                    if (value.RowRelative || value.Row >= 0)
                    {
                        AppendCellPart(buffer, "R", value.Row, value.RowRelative);
                    }

                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        AppendCellPart(buffer, "C", value.Column, value.ColumnRelative);
                    }

                    // When every bound is absolute and -1 and the source is a sheet, the general
                    // checks above write nothing, so the start row is written as 0 to give the
                    // range a row span.
                    if (!value.RowRelative && !value.ColumnRelative &&
                        value.Column == -1 &&
                        value.ColumnCount == -1 &&
                        value.Row == -1 &&
                        value.RowCount == -1 && value.Source is ISheetDataModel)
                    {
                        AppendCellPart(buffer, "R", 0, value.RowRelative);
                    }

                    buffer.Append(":");

                    if (value.RowRelative || value.Row >= 0)
                    {
                        AppendCellPart(buffer, "R", value.Row + value.RowCount - 1, value.RowRelative);
                    }

                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        AppendCellPart(buffer, "C", value.Column + value.ColumnCount - 1, value.ColumnRelative);
                    }

                    if (!value.RowRelative && !value.ColumnRelative &&
                        value.Column == -1 &&
                        value.ColumnCount == -1 &&
                        value.Row == -1 &&
                        value.RowCount == -1 && value.Source is ISheetDataModel)
                    {
                        // The end row of that case is the sheet's last row; on a sheet with 100
                        // rows the range covers rows 0 to 99.
                        AppendCellPart(buffer, "R", ((ISheetDataModel)value.Source).RowCount - 1, value.RowRelative);
                    }
                }
                else
                {
                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        ok &= AppendColumnLabel(buffer, value.Column,
                                        value.ColumnRelative, colBase);
                    }

                    if (value.RowRelative || value.Row >= 0)
                    {
                        ok &= AppendRowNumber(buffer, value.Row, value.RowRelative, rowBase);
                    }

                    // The A1 form of the same whole-sheet case, writing row 0 here and the sheet's
                    // last row after the colon.
                    if (!value.RowRelative && !value.ColumnRelative &&
                        value.Column == -1 &&
                        value.ColumnCount == -1 &&
                        value.Row == -1 &&
                        value.RowCount == -1 && value.Source is ISheetDataModel)
                    {
                        ok &= AppendRowNumber(buffer, 0, value.RowRelative, rowBase);
                    }

                    buffer.Append(":");

                    if (value.ColumnRelative || value.Column >= 0)
                    {
                        ok &= AppendColumnLabel(buffer, value.Column + value.ColumnCount - 1, value.ColumnRelative, colBase);
                    }

                    if (value.RowRelative || value.Row >= 0)
                    {
                        ok &= AppendRowNumber(buffer, value.Row + value.RowCount - 1, value.RowRelative, rowBase);
                    }

                    if (!value.RowRelative && !value.ColumnRelative &&
                        value.Column == -1 &&
                        value.ColumnCount == -1 &&
                        value.Row == -1 &&
                        value.RowCount == -1 && value.Source is ISheetDataModel)
                    {
                        ok &= AppendRowNumber(buffer, ((ISheetDataModel)value.Source).RowCount - 1, value.RowRelative, rowBase);
                    }
                }
            }
            else if (expr is FarPoint.CalcEngine.ExternalNameExpression)
            {
                ExternalNameExpression value = (ExternalNameExpression)expr;
                // Either interface may be absent, so each is tested on its own.
                IEnhancedCustomNameSupport enhCnts = value.Source as IEnhancedCustomNameSupport;
                ICustomNameSupport cnts = value.Source as ICustomNameSupport;
                if (enhCnts != null)
                {
                    // With enhanced name support the prefix is written only when the name is
                    // scoped to that source, or when plain name support does not list it among the
                    // common names.
                    if (HasScopeName(enhCnts, value.Name) ||
                        ((cnts != null) && !HasCommonName(cnts.GetCustomNameEnumerator(), value.Name)))
                    {
                        AppendNameSupportName(buffer, value.Source);
                        buffer.Append("!");
                    }
                }
                else
                {
                    // A source without enhanced name support always gets the prefix.
                    AppendNameSupportName(buffer, value.Source);
                    buffer.Append("!");
                }

                // Built-in defined names, which GetBuiltInDefinedNameCode marks with a code of 0
                // or more, get the "_xlnm." prefix only when flagValue and excel12Mode are both
                // set.
                if (flagValue && excel12Mode && LazyExcelHelper.GetBuiltInDefinedNameCode(value.Name) >= 0)
                {
                    buffer.Append("_xlnm.");
                }
                buffer.Append(value.Name);
            }
            else if (expr is FarPoint.CalcEngine.NameExpression)
            {
                NameExpression value = (NameExpression)expr;
                // In Excel12 mode a local name is qualified only when the name source is a sheet
                // whose cells the name refers to, and not in display-only output.
                if (IsExcel12 && nameSource != null)
                {
                    bool isInternalRef = false;
                    if (nameSource is ISheetDataModel)
                        isInternalRef = SpreadExcelExporter.ContainsCellReference(expr, (ISheetDataModel)nameSource);

                    if (isInternalRef && !setDisplayOnly)
                    {
                        AppendNameSupportName(buffer, nameSource);
                        buffer.Append("!");
                    }
                }
                else
                {
                    // Outside Excel12 mode a name is qualified only when the name source reports
                    // it as scoped there; display-only output never gets the prefix.
                    if (nameSource != null && !setDisplayOnly)
                    {
                        IEnhancedCustomNameSupport enhancedSns = nameSource as IEnhancedCustomNameSupport;
                        if (enhancedSns != null)
                        {
                            if (HasScopeName(enhancedSns, value.Name))
                            {
                                AppendNameSupportName(buffer, nameSource);
                                buffer.Append("!");
                            }
                        }
                    }
                }

                if (flagValue && excel12Mode && LazyExcelHelper.GetBuiltInDefinedNameCode(value.Name) >= 0)
                {
                    buffer.Append("_xlnm.");
                }
                buffer.Append(value.Name);
            }
            else if (expr is FarPoint.CalcEngine.UnaryOperatorExpression)
            {
                UnaryOperatorExpression value = (UnaryOperatorExpression)expr;
                // Prefix operators are written before their operand; any other unary operator is
                // written after it, as a postfix operator is.
                if (IsPrefixOperatorType(value.Operator))
                {
                    buffer.Append(((OperatorInfo)value.Operator).Name);
                    ok &= AppendExpression(value.Arg, buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
                }
                else
                {
                    ok &= AppendExpression(value.Arg, buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
                    buffer.Append(((OperatorInfo)value.Operator).Name);
                }
            }
            else if (expr is FarPoint.CalcEngine.MultiRangeExpression)
            {
                MultiRangeExpression value = (MultiRangeExpression)expr;
                // The two ends of a multi-range are joined with a colon and written recursively,
                // so each end may carry its own sheet prefix.
                ok &= AppendExpression(value.FirstReference, buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
                buffer.Append(":");
                ok &= AppendExpression(value.LastReference, buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
            }
            else if (expr is FarPoint.CalcEngine.BinaryOperatorExpression)
            {
                BinaryOperatorExpression value = (BinaryOperatorExpression)expr;
                ok &= AppendExpression(value.Arg0, buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
                // The union operator is written as the culture's list separator when local culture
                // is in use and local support is not ignored; otherwise the operator's own name is
                // used.
                if ((value.Operator is UnionOperatorInfo) && UseLocalCulture && !ignoreLocalSupport)
                {
                    buffer.Append(listSeparator.ToString());
                }
                else
                {
                    buffer.Append(value.Operator.Name);
                }
                ok &= AppendExpression(value.Arg1, buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
            }
            else if (expr is FarPoint.CalcEngine.FunctionExpression)
            {
                FunctionExpression value = (FunctionExpression)expr;
                // Convert "ErrorType" to "ERROR.TYPE".
                if (value.FunctionName.ToLower(CultureInfo.InvariantCulture) == "errortype")
                {
                    buffer.Append("ERROR.TYPE");
                }
                else
                {
                    buffer.Append(value.FunctionName);
                }
                buffer.Append("(");
                // Arguments are separated by listSeparator; a missing argument writes nothing, so
                // an empty middle argument keeps its place, as in SUM(1,,2) when the separator is
                // a comma.
                for (int arg = 0; arg < value.ArgCount; arg++)
                {
                    if (arg != 0)
                    {
                        buffer.Append(listSeparator);
                    }
                    ok &= AppendExpression(value.GetArg(arg), buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
                }
                buffer.Append(")");
            }
            else if (expr is FarPoint.CalcEngine.ParenthesesExpression)
            {
                ParenthesesExpression value = (ParenthesesExpression)expr;
                buffer.Append("(");
                ok &= AppendExpression(value.Arg, buffer, rowBase, colBase, useR1C1Notation, setDisplayOnly);
                buffer.Append(")");
            }
            else if (expr is FarPoint.CalcEngine.TableReferenceExpression)
            {
                // Structured table references are written by a new formatter that uses the
                // parser's Excel mode, culture and base table; its output does not change ok.
                TableReferenceFormatter psf = new TableReferenceFormatter(excel12Mode, cachedCulture);
                psf.Table = baseTable;
                psf.AppendReference((TableReferenceExpression)expr, buffer);
            }
            return ok;
        }

        /// <summary>
        /// A1-style shortcut: uses the current culture's separator and an empty table name.
        /// </summary>
        internal string FormatSubtotal(string columnName, TotalsCalculation calcType)
        {
            return FormatSubtotalWithSeparator(columnName, calcType, false, string.Empty);
        }

        /// <summary>
        /// Use subtotal to generate totals formula for particular column.
        /// Like SUBTOTAL(109,[Sales Amount])
        /// </summary>
        /// <param name="columnName">Name of column</param>
        /// <param name="calcType">Total function type.</param>
        /// <returns>Total formula.</returns>
        internal string FormatSubtotalWithSeparator(string columnName, TotalsCalculation calcType, bool useR1C1Notation, string tableName)
        {
            // None and any lower value produce no formula, so null means the column has no total.
            if (calcType <= TotalsCalculation.None)
            {
                return null;
            }
            int type = (int)calcType;
            // R1C1 output always uses a comma; otherwise the first character of the current thread
            // culture's list separator is used.
            Char sep = useR1C1Notation ? ',' : System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
            // A column name with a leading or trailing space is wrapped in double brackets so the
            // space is kept; with type 109, a comma, table T and column Sales Amount this gives
            // SUBTOTAL(109,T[Sales Amount]) if escaping leaves the names unchanged.
            if (columnName.StartsWith(" ") || columnName.EndsWith(" "))
            {
                return string.Format("SUBTOTAL({0}{2}{3}[[{1}]])", type, TableReferenceFormatter.EscapeColumnNameOnly(columnName, false), sep, TableReferenceFormatter.EscapeColumnNameOnly(tableName, false));
            }
            else
            {
                return string.Format("SUBTOTAL({0}{2}{3}[{1}])", type, TableReferenceFormatter.EscapeColumnNameOnly(columnName, false), sep, TableReferenceFormatter.EscapeColumnNameOnly(tableName, false));
            }
        }

        /// <summary>
        /// Reads a totals formula back into a calculation: it returns None for empty text and the
        /// value -1 for any text that is not a single SUBTOTAL call on this column with a known
        /// code.
        /// </summary>
        internal TotalsCalculation ParseSubtotalCalculation(string tableName, string columnName, string formulaString)
        {
            if (string.IsNullOrEmpty(formulaString))
            {
                return TotalsCalculation.None;
            }

            string subTotalFunc = "SUBTOTAL";
            // The four accepted spellings of the column are [col], table[col], [[col]] and
            // table[[col]], all compared without regard to case.
            string optionColumnName = string.Concat("[", columnName, "]");
            string absoluteColumnName = string.Concat(tableName, "[", columnName, "]");
            string specialColumnName = string.Concat("[[", columnName, "]]");
            string specialAbsoluteColumnName = string.Concat(tableName, "[[", columnName, "]]");

            TokenList tokens = Tokenize(formulaString);
            // A valid formula tokenizes into exactly five tokens: function name, code, separator
            // operator, column reference and closing sequence.
            if (tokens.Count != 5)
            {
                return (TotalsCalculation)(-1);
            }

            Token token = tokens[0];
            if (token.Kind != TokenKind.Literal || token.Role != TokenSubKind.Operand || !subTotalFunc.Equals(token.Name, StringComparison.OrdinalIgnoreCase))
            {
                return (TotalsCalculation)(-1);
            }
            // The end tokens and the operator are checked first, and the code token last because
            // its text must also be parsed.
            token = tokens[4];
            if (token.Kind != TokenKind.Literal || token.Role != TokenSubKind.Sequence)
            {
                return (TotalsCalculation)(-1);
            }
            token = tokens[2];
            if (token.Kind != TokenKind.Operator)
            {
                return (TotalsCalculation)(-1);
            }
            token = tokens[3];
            // The column token must have the default kind and match one of the four spellings
            // built above.
            if (token.Kind != default(TokenKind) || (!optionColumnName.Equals(token.Name, StringComparison.OrdinalIgnoreCase) && !absoluteColumnName.Equals(token.Name, StringComparison.OrdinalIgnoreCase) && !specialColumnName.Equals(token.Name, StringComparison.OrdinalIgnoreCase) && !specialAbsoluteColumnName.Equals(token.Name, StringComparison.OrdinalIgnoreCase)))
            {
                return (TotalsCalculation)(-1);
            }
            token = tokens[1];
            if (token.Kind != default(TokenKind) || token.Role != TokenSubKind.Comma)
            {
                return (TotalsCalculation)(-1);
            }

            int num2;
            // The code must be a plain integer; text that is not one, such as a reference, is
            // rejected.
            if (!int.TryParse(token.Name, out num2))
            {
                return (TotalsCalculation)(-1);
            }
            // Only the codes that ignore hidden rows are recognized: 109 maps to Sum, while 106,
            // 108 and every code below 101 give -1.
            switch (num2)
            {
                case 101:
                    return TotalsCalculation.Average;

                case 103:
                    return TotalsCalculation.Count;

                case 102:
                    return TotalsCalculation.CountNums;

                case 104:
                    return TotalsCalculation.Maximum;

                case 105:
                    return TotalsCalculation.Minimum;

                case 109:
                    return TotalsCalculation.Sum;

                case 107:
                    return TotalsCalculation.StandardDeviation;

                case 110:
                    return TotalsCalculation.Variance;
            }
            return (TotalsCalculation)(-1);
        }

        /// <summary>
        /// Writes and reads structured table references.
        /// </summary>
        internal partial class TableReferenceFormatter
        {
            /// <summary>
            /// Holds the current table reference text and a cursor into it, reads names from that
            /// text, and writes keywords for structured references.
            /// </summary>
            private Exception lastError;
            private readonly TableReferenceParser resolver;

            /// <summary>
            /// Index into text of the next unread character; the match and consume methods advance
            /// it only on success.
            /// </summary>
            private int position;
            private string text;

            /// <summary>
            /// The current table, used by ResolveTable when the text does not start with a table
            /// name.
            /// </summary>
            public ITableRange Table;
            private bool excelMode;
            private CultureInfo culture;

            /// <summary>
            /// In R1C1 output keywords are literal "#" forms; otherwise the keyword constants are
            /// used, and ThisRow becomes "@". Combined keywords return two bracketed parts, with
            /// columnRef placed between them in A1 form and a space after the comma when
            /// processTwoReferences is set. Any other keyword falls back to Data.
            /// </summary>
            public static string KeywordText(StructuredTableReferenceKeywordType keyword, bool processTwoReferences, bool useR1C1Notation, string columnRef)
            {
                switch (keyword)
                {
                    case StructuredTableReferenceKeywordType.All:
                        if (useR1C1Notation)
                        {
                            return "#All";
                        }
                        else
                        {
                            return KeywordAll;
                        }
                    case StructuredTableReferenceKeywordType.Data:
                        if (useR1C1Notation)
                        {
                            return "#Data";
                        }
                        else
                        {
                            return KeywordData;
                        }
                    case StructuredTableReferenceKeywordType.Headers:
                        if (useR1C1Notation)
                        {
                            return "#Headers";
                        }
                        else
                        {
                            return KeywordHeaders;
                        }
                    case StructuredTableReferenceKeywordType.Totals:
                        if (useR1C1Notation)
                        {
                            return "#Totals";
                        }
                        else
                        {
                            return KeywordTotals;
                        }
                    case StructuredTableReferenceKeywordType.ThisRow:
                        if (useR1C1Notation)
                        {
                            return "#This Row";
                        }
                        else
                        {
                            return "@";
                        }
                    case StructuredTableReferenceKeywordType.DataAndTotals:
                        if (processTwoReferences)
                        {
                            if (useR1C1Notation)
                                return "[#Data], [#Totals]";
                            else
                                return "[" + KeywordData + "]" + columnRef + " [" + KeywordTotals + "]";
                        }
                        else if (useR1C1Notation)
                            return "[#Data],[#Totals]";
                        else
                            return "[" + KeywordData + "]" + columnRef + "[" + KeywordTotals + "]";
                    case StructuredTableReferenceKeywordType.DataAndHeaders:
                        if (processTwoReferences)
                        {
                            if (useR1C1Notation)
                                return "[#Headers], [#Data]";
                            else
                                return "[" + KeywordHeaders + "]" + columnRef + " [" + KeywordData + "]";
                        }
                        if (useR1C1Notation)
                            return "[#Headers],[#Data]";
                        else
                            return "[" + KeywordHeaders + "]" + columnRef + "[" + KeywordData + "]";
                    default:
                        if (useR1C1Notation)
                            return "#Data";
                        else
                            return KeywordData;
                }
            }

            /// <summary>
            /// The cached separator is updated only when a different culture instance is given;
            /// passing null on a new instance matches the null field, so the separator stays ','.
            /// </summary>
            private void SetCulture(CultureInfo cultureInfo)
            {
                if (!object.ReferenceEquals(culture, cultureInfo))
                {
                    culture = cultureInfo;
                    argumentSeparator = cultureInfo.TextInfo.ListSeparator[0];
                }
            }

            /// <summary>
            /// The constructor body runs after this initializer, so SetCulture replaces the ','
            /// with the culture's separator.
            /// </summary>
            private char argumentSeparator = ',';
            internal TableReferenceFormatter(bool isStorageFormat,
                CultureInfo cultureInfo)
            {
                SetCulture(cultureInfo);
                excelMode = isStorageFormat;
                // The parser is given this formatter and the same mode, so both read and write the
                // text the same way.
                resolver = new TableReferenceParser(this, isStorageFormat);
            }

            /// <summary>
            /// Must be called before any reading method; it resets the cursor to 0. In Excel mode
            /// XML character escapes are undone first, so positions refer to the unescaped text.
            /// </summary>
            public void SetText(string s)
            {
                if (excelMode)
                {
                    text = FarPoint.Excel.ExcelXMLHelpers.UnescapeXmlChar(s);
                }
                else
                {
                    text = s;
                }
                position = 0;
            }

            private void SetPosition(int p)
            {
                position = p;
            }


            // True if c can occur inside a table reference
            public static bool IsSpecialChar(char c, bool ignoreSpaceInColumnName)
            {
                switch (c)
                {
                    case '[':
                    case ']':
                    case '#':
                    case '\'':
                        return true;
                    case '@':
                        return !ignoreSpaceInColumnName;
                    default:
                        return false;
                }
            }

            // Reads an optional table name and parses the reference that follows it.
            // Returns null when no known table is found.
            public TableReferenceExpression ResolveTable(Hashtable structTableReference)
            {
                TableReferenceExpression r = null;
                string tableName = ReadName();
                bool adjustForCurrentTable = false;
                // With no name at the cursor the current table is used, and adjustForCurrentTable
                // records that fallback.
                if (tableName == null && Table != null)
                {
                    tableName = Table.Name;
                    adjustForCurrentTable = true;
                }
                // Returns null when there is no table map, no name, or the name is not in the map
                // and the fallback does not apply because Table is not among the map's values or a
                // name was read.
                if (structTableReference == null || string.IsNullOrEmpty(tableName) ||
                    (structTableReference[tableName] == null && (!structTableReference.ContainsValue(Table) || !adjustForCurrentTable)))
                {
                    return null;
                }
                if (structTableReference[tableName] != null)
                {
                    // The success value of TryParseReference is not checked; r is whatever the
                    // parser set through its out argument.
                    resolver.TryParseReference(structTableReference[tableName] as ITableRange, adjustForCurrentTable, out r);
                }
                else
                {
                    resolver.TryParseReference(Table, adjustForCurrentTable, out r);
                }
                return r;
            }

            private int GetPosition()
            {
                return position;
            }

            // True if the input is exhausted
            private bool IsAtEnd()
            {
                return (position >= text.Length);
            }

            // True if the next character is c
            private bool PeekChar(char c)
            {
                if (position >= text.Length)
                {
                    return false;
                }
                return text[position] == c;
            }

            // If the next len characters are the argument s, we consume those characters
            // and return true.  Otherwise, we return false.  Note: ignores case
            private bool MatchKeyword(string s)
            {
                return MatchText(s, true);
            }

            // If the next len characters are the argument s, we consume those characters
            // and return true.  Otherwise, we return false.
            // In some situation, the building of table reference relies on the case of
            // characters. (eg. TotalsCalculation option)
            private bool MatchText(string s, bool ignoreCase)
            {
                // Fails without moving the cursor when too few characters remain.
                if (position + s.Length > text.Length)
                {
                    return false;
                }
                for (int i = 0; i < s.Length; ++i)
                {
                    char c1 = text[position + i];
                    char c2 = s[i];
                    if (ignoreCase)
                    {
                        // Both sides are lowered with the invariant culture so the match does not
                        // depend on the thread culture.
                        c1 = char.ToLowerInvariant(c1);
                        c2 = char.ToLowerInvariant(c2);
                    }
                    if (c1 != c2)
                    {
                        return false;
                    }
                }
                // The cursor moves only after a full match; with text "[#Data]" at position 1,
                // MatchKeyword("#data") succeeds and moves the cursor to 6.
                position = position + s.Length;
                return true;
            }

            // If the next character is c, we consume that character and return true.
            // Otherwise, we return false.
            private bool ConsumeChar(char c)
            {
                if (position >= text.Length)
                {
                    return false;
                }
                if (text[position] != c)
                {
                    return false;
                }
                position++;
                return true;
            }

            // Every parsed name is accepted.
            private bool IsValidName(string columnName)
            {
                return true;
            }

            // Parse and return a name at the current position.
            // If we fail, we return null.
            private string ReadName()
            {
                // The token is read from the current position without moving; only an accepted
                // token advances the cursor by its length.
                string columnName = ReadToken(text, position);
                if (columnName == null || !IsValidName(columnName))
                {
                    return null;
                }
                position = position + columnName.Length;
                return columnName;
            }

            /// <summary>
            /// Reads a name starting at pos without changing any state: an optional bracketed
            /// prefix is read first, then the name itself. From "Sales.Q1+" it returns "Sales.Q1",
            /// from "[x]Tbl" it returns "[x]Tbl", and from "1abc" it returns null because a digit
            /// cannot start a name.
            /// </summary>
            public static string ReadToken(string data, int pos)
            {
                int i = pos;
                if (i >= data.Length)
                {
                    return null;
                }

                char c = data[i];
                if (c == '[')
                {
                    // Scans the characters after '[' as name characters; the scan must stop on
                    // ']', so "[" at the end of the text or "[a b]" gives null.
                    while (++i < data.Length)
                    {
                        c = data[i];
                        if (!IsNameChar(c, false))
                        {
                            break;
                        }
                    }
                    if (c != ']')
                    {
                        return null;
                    }
                    // A closing ']' must be followed by a name; "[x]" at the end of the data gives
                    // null.
                    if (++i >= data.Length)
                    {
                        return null;
                    }
                    c = data[i];
                }
                if (IsNameChar(c, true))
                {
                    while (++i < data.Length)
                    {
                        c = data[i];
                        if (!IsNameChar(c, false))
                        {
                            break;
                        }
                    }
                }
                else
                {
                    return null;
                }
                // The result runs from pos to the first character that is not a name character, or
                // to the end of the data.
                return data.Substring(pos, i - pos);
            }

            // True if c may start or occur in a column name
            // Names must conform to the rules of Excel.  Quoted msdn, "When
            // you use defined names in something other than a worksheet name, you
            // must use a character or underscore character to start the name.
            // Other characters in the name can be letters, numbers, periods and
            // underscore characters. Spaces are not allowed in names."
            public static bool IsNameChar(char c, bool startname)
            {
                // Backslash, underscore and curly quotes are accepted anywhere, even as the first
                // character.
                switch (c)
                {
                    case '\\':
                    case '_':
                    case '‘':
                    case '’':
                    case '“':
                    case '”':
                        return true;
                    case '.':
                        // a period may occur in a name but not start it
                        return !startname;
                    default:
                        // A name must start with a letter, so a digit may occur inside a name but
                        // not start it.
                        if (startname)
                        {
                            return char.IsLetter(c);
                        }

                        // Anything that's a letter or digit is OK
                        if (char.IsLetterOrDigit(c))
                        {
                            return true;
                        }

                        // Characters that are neither letters nor digits are accepted by their
                        // Unicode category, so number-like letters, other numeric forms and other
                        // symbols pass.
                        UnicodeCategory t = CharUnicodeInfo.GetUnicodeCategory(c);

                        // number-like characters and other symbols are acceptable in a defined name
                        if (t == UnicodeCategory.LetterNumber ||
                                t == UnicodeCategory.OtherNumber ||
                                t == UnicodeCategory.OtherSymbol)
                        {
                            return true;
                        }
                        return false;
                }
            }
        }
    }
}
