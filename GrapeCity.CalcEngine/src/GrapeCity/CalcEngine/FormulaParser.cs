/*
 * Turns one formula string into an Expression tree by recursive descent, with one method per
 * precedence level from comparison down to primary items. Every method moves the single shared
 * cursor pos along text. Reading a reference is tried before reading an identifier, and pos is
 * restored when that attempt fails. A1 relative cells and whole rows or columns are stored as
 * offsets from baseRow and baseColumn, while R1C1 bracketed parts are kept as written. Parse does
 * not reset pos, so each instance parses its text once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Reads formula text (with or without the leading '=') into an <see cref="Expression"/>, in A1 or R1C1 style.
    /// Relative references are stored as offsets from the cell (baseRow, baseColumn).
    /// </summary>
    internal sealed class FormulaParser
    {
        /// <summary>
        /// Never null: a null formula becomes an empty string, which Parse then rejects as an
        /// unexpected end.
        /// </summary>
        private readonly string text;
        /// <summary>
        /// May be null; function calls then keep the upper-cased name with no resolved function.
        /// </summary>
        private readonly FormulaEngine engine;
        /// <summary>
        /// Subtracted from the zero-based row index of an A1 relative row: with baseRow 4, a
        /// relative row 3 (index 2) is stored as -2.
        /// </summary>
        private readonly int baseRow;
        private readonly int baseColumn;
        /// <summary>
        /// Only decides whether TryReference calls ReadR1C1Range or ReadA1Range; the rest of the
        /// grammar is the same in both styles.
        /// </summary>
        private readonly bool r1c1;
        /// <summary>
        /// The one cursor all reading methods advance; methods that only look ahead save it and
        /// restore it on failure.
        /// </summary>
        private int pos;

        internal FormulaParser(FormulaEngine engine, string text, int baseRow, int baseColumn, bool r1c1)
        {
            this.engine = engine;
            this.text = text ?? string.Empty;
            this.baseRow = baseRow;
            this.baseColumn = baseColumn;
            this.r1c1 = r1c1;
        }

        /// <summary>
        /// Fixed to a comma; it separates function arguments, union members in parentheses, array
        /// columns and structured reference items.
        /// </summary>
        private char ListSeparator => ',';

        /// <summary>
        /// Leading spaces and one optional '=' are skipped; anything left after the top-level
        /// comparison, such as a stray ')', is an error, so the whole text must be one expression.
        /// </summary>
        internal Expression Parse()
        {
            SkipSpaces();
            if (pos < text.Length && text[pos] == '=')
                pos++;
            var e = ParseComparison();
            SkipSpaces();
            if (pos < text.Length)
                throw Error("Unexpected '" + text[pos] + "'");
            return e;
        }

        /// <summary>
        /// The message carries the cursor position and the full text so a caller can see where
        /// reading stopped.
        /// </summary>
        private FormatException Error(string message) => new FormatException(message + " at " + pos + " in formula: " + text);

        private void SkipSpaces()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        /// <summary>
        /// Skips spaces first, then matches s exactly and case-sensitively; on no match pos still
        /// stays past the skipped spaces.
        /// </summary>
        private bool Take(string s)
        {
            SkipSpaces();
            if (string.CompareOrdinal(text, pos, s, 0, s.Length) == 0)
            {
                pos += s.Length;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lowest precedence: a left-associative chain of comparisons over concatenations, so
        /// 1&lt;2=TRUE reads as (1&lt;2)=TRUE.
        /// </summary>
        private Expression ParseComparison()
        {
            var left = ParseConcat();
            while (true)
            {
                OperatorKind k;
                // Two-character operators are tried before '<', '>' and '=' so that '<>' is not
                // read as '<' followed by '>'.
                if (Take("<>")) k = OperatorKind.NotEqual;
                else if (Take("<=")) k = OperatorKind.LessOrEqual;
                else if (Take(">=")) k = OperatorKind.GreaterOrEqual;
                else if (Take("=")) k = OperatorKind.Equal;
                else if (Take("<")) k = OperatorKind.Less;
                else if (Take(">")) k = OperatorKind.Greater;
                else return left;
                left = new OperatorExpression(k, left, ParseConcat());
            }
        }

        /// <summary>
        /// '&amp;' binds looser than + and -, so "a"&amp;1+2 joins "a" with the sum 3.
        /// </summary>
        private Expression ParseConcat()
        {
            var left = ParseAdditive();
            while (Take("&"))
                left = new OperatorExpression(OperatorKind.Concatenate, left, ParseAdditive());
            return left;
        }

        /// <summary>
        /// Left-associative: 10-3-2 builds Subtract(Subtract(10,3),2), giving 5.
        /// </summary>
        private Expression ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true)
            {
                if (Take("+")) left = new OperatorExpression(OperatorKind.Add, left, ParseMultiplicative());
                else if (Take("-")) left = new OperatorExpression(OperatorKind.Subtract, left, ParseMultiplicative());
                else return left;
            }
        }

        private Expression ParseMultiplicative()
        {
            var left = ParsePower();
            while (true)
            {
                if (Take("*")) left = new OperatorExpression(OperatorKind.Multiply, left, ParsePower());
                else if (Take("/")) left = new OperatorExpression(OperatorKind.Divide, left, ParsePower());
                else return left;
            }
        }

        /// <summary>
        /// Power is left-associative here, so 2^3^2 becomes (2^3)^2 = 64, and it sits above unary,
        /// so -2^2 reads as (-2)^2 = 4.
        /// </summary>
        private Expression ParsePower()
        {
            var left = ParseUnary();
            while (Take("^"))
                left = new OperatorExpression(OperatorKind.Power, left, ParseUnary());
            return left;
        }

        private Expression ParseUnary()
        {
            // A prefix sign recurses, so --1 is Negate(Negate(1)); the sign covers the whole
            // following operand including its ':' range and '%' suffixes, so -5% is
            // Negate(Percent(5)).
            if (Take("-")) return new OperatorExpression(OperatorKind.Negate, ParseUnary(), null);
            if (Take("+")) return new OperatorExpression(OperatorKind.Plus, ParseUnary(), null);
            var e = ParsePrimary();
            // A range between references that are not both written as cells: A1:INDEX(A1:A5,3).
            while (Take(":"))
                e = new OperatorExpression(OperatorKind.Range, e, ParsePrimary());
            // Each '%' wraps once more: 5%% is Percent(Percent(5)).
            while (Take("%"))
                e = new OperatorExpression(OperatorKind.Percent, e, null);
            return e;
        }

        /// <summary>
        /// Chooses by the first character after spaces; a reference is tried before an identifier,
        /// and whether a name is a sheet prefix, a table or a call is decided by the character
        /// right after it.
        /// </summary>
        private Expression ParsePrimary()
        {
            SkipSpaces();
            if (pos >= text.Length)
                throw Error("Unexpected end");
            char c = text[pos];
            if (c == '(')
            {
                pos++;
                // The inside is a full expression, so nested parentheses recurse back through
                // ParseComparison.
                var inner = ParseComparison();
                // A list in parentheses is the union of its references: (A1,A2).
                while (Take(ListSeparator.ToString()))
                    inner = new OperatorExpression(OperatorKind.Union, inner, ParseComparison());
                if (!Take(")")) throw Error("Missing ')'");
                return new ParenthesesExpression(inner);
            }
            if (c == '"')
                return new ConstantExpression(ReadString());
            if (c == '{')
                return ParseArray();
            if (c == '[')
            {
                // An external reference names its book before the sheet: [Book1.xlsx]Sheet1!A1.
                int close = text.IndexOf(']', pos), book = pos;
                // Only a ']' with no other '[' before it counts as a book name; otherwise the
                // bracket starts a structured reference of the current table.
                if (close > 0 && text.IndexOf('[', pos + 1, close - pos - 1) < 0)
                {
                    pos = close + 1;
                    // bookSheet keeps the brackets, e.g. "[Book1.xlsx]" joined with "Sheet1".
                    string bookSheet = text.Substring(book, pos - book) + ReadIdentifier();
                    if (pos < text.Length && text[pos] == '!')
                    {
                        pos++;
                        return SheetItem(bookSheet);
                    }
                    // Without a following '!' the text was not a book reference, so the cursor
                    // goes back to the '[' for ParseStructured.
                    pos = book;
                }
                return ParseStructured(null);
            }
            if (c == '#')
            {
                var err = ReadError();
                // A '!' right after the reference error literal is consumed too, so it does not
                // stop the parse.
                if (err == CalcError.Reference && pos < text.Length && (text[pos] == '!'))
                    pos++;
                return new ErrorExpression(err);
            }
            if (char.IsDigit(c) || c == '.')
            {
                // A row range such as 1:3 starts like a number.
                var rowRange = TryReference(null);
                if (rowRange != null) return rowRange;
                return new ConstantExpression(ReadNumber());
            }
            string sheet = null;
            int start = pos;
            if (c == '\'')
            {
                // A quoted sheet name may hold spaces and doubled quotes, and must be followed
                // directly by '!'.
                sheet = ReadQuoted('\'');
                if (pos >= text.Length || text[pos] != '!') throw Error("Missing '!' after sheet name");
                pos++;
                return SheetItem(sheet);
            }
            // "LOG10(" reads as column LOG, row 10, but is rejected because '(' follows, and then
            // reads as a function name; "Sheet1!" fails as a cell because a column has at most
            // three letters.
            var refExpr = TryReference(null);
            if (refExpr != null) return refExpr;
            string ident = ReadIdentifier();
            if (ident.Length == 0)
                throw Error("Unexpected '" + c + "'");
            // The pos + 1 check makes sure something follows the ':' before a second sheet name is
            // tried.
            if (pos + 1 < text.Length && text[pos] == ':')
            {
                // A 3-D reference runs over the sheets from one to another: Sheet1:Sheet3!A1.
                int colon = pos++;
                string last = ReadIdentifier();
                // Only a name followed by '!' completes a 3-D sheet span; otherwise pos returns to
                // the ':' so ParseUnary can read it as a range between names.
                if (last.Length > 0 && pos < text.Length && text[pos] == '!') ident += ":" + last;
                else pos = colon;
            }
            if (pos < text.Length && text[pos] == '!')
            {
                pos++;
                return SheetItem(ident);
            }
            if (pos < text.Length && text[pos] == '[')
                return ParseStructured(ident);
            SkipSpaces();
            // Spaces are allowed between a function name and its '('; the chained calls below
            // allow none.
            if (pos < text.Length && text[pos] == '(')
            {
                var args = ParseArguments();
                // Files write newer functions with a prefix ("_xlfn.CONCAT", "_xlws.SORT"): the function is the same.
                string name = ident.StartsWith("_xlfn.", StringComparison.OrdinalIgnoreCase) || ident.StartsWith("_xlws.", StringComparison.OrdinalIgnoreCase) ? ident.Substring(6) : ident;
                // With an engine and a match, the registered spelling of the name is kept;
                // otherwise the name is upper-cased and fn stays null, so unknown functions still
                // parse.
                var fn = engine?.GetFunction(name);
                Expression call = new FunctionExpression(fn != null ? fn.Name : name.ToUpperInvariant(), fn, args);
                // A call written right after one (LAMBDA(x,x+1)(2)) calls the LAMBDA it gives.
                while (pos < text.Length && text[pos] == '(')
                    call = new CallExpression(call, ParseArguments());
                return call;
            }
            // TRUE and FALSE are constants only when no '(' follows; any other bare identifier
            // becomes a name.
            if (string.Equals(ident, "TRUE", StringComparison.OrdinalIgnoreCase)) return new ConstantExpression(true);
            if (string.Equals(ident, "FALSE", StringComparison.OrdinalIgnoreCase)) return new ConstantExpression(false);
            return new NameExpression(ident);
        }

        /// <summary>What follows a sheet's name and '!': a reference, or a name of that sheet.</summary>
        private Expression SheetItem(string sheet)
        {
            // A reference is tried first, so Sheet1!A1 is a cell and Sheet1!Total a sheet-level
            // name; an empty name, as in Sheet1!(, is an error.
            var r = TryReference(sheet);
            if (r != null) return r;
            string name = ReadIdentifier();
            if (name.Length == 0) throw Error("Bad reference");
            return new NameExpression(name, sheet);
        }

        /// <summary>
        /// Reads the brackets of a structured reference after its table name (null: the table of the formula's cell):
        /// "[Col]", "[]", "[#All]", "[@Col]", "[@[A]:[B]]", "[[#Headers],[#Data],[A]:[B]]".
        /// </summary>
        private Expression ParseStructured(string table)
        {
            // Skips the opening '['; Take then lets spaces come before '@'.
            pos++;
            var specifiers = StructuredItemSpecifiers.None;
            string first = null, last = null;
            if (Take("@")) specifiers = StructuredItemSpecifiers.ThisRow;
            SkipSpaces();
            // Without an inner '[' the whole content is one item read up to the outer ']':
            // "[@Col]" gives ThisRow and Col, and "[]" gives no specifier and no column.
            if (pos >= text.Length || text[pos] != '[')
            {
                string item = ReadBracketed();
                // An item starting with '#' is a specifier ORed into the flags; otherwise a
                // non-empty item names the column.
                if (item.TrimStart().StartsWith("#", StringComparison.Ordinal)) specifiers |= Specifier(item);
                else if (item.Length > 0) first = item;
                return new StructuredReferenceExpression(table, specifiers, first, last);
            }
            // "[@[A]:[B]]" runs once: '@' sets ThisRow, then A, ':' and B fill first and last, and
            // the final Take reads the outer ']'.
            do
            {
                if (!Take("[")) throw Error("Bad structured reference");
                string item = ReadBracketed();
                // Specifiers from several items combine, as in [[#Headers],[#Data],[A]]; a column
                // item sets first, replacing any earlier one.
                if (item.TrimStart().StartsWith("#", StringComparison.Ordinal)) specifiers |= Specifier(item);
                else
                {
                    first = item;
                    if (Take(":"))
                    {
                        if (!Take("[")) throw Error("Bad structured reference");
                        last = ReadBracketed();
                    }
                }
            }
            while (Take(ListSeparator.ToString()));
            if (!Take("]")) throw Error("Missing ']'");
            return new StructuredReferenceExpression(table, specifiers, first, last);
        }

        /// <summary>The text up to the closing ']' (read past it), a ' escaping the character after it.</summary>
        private string ReadBracketed()
        {
            var sb = new StringBuilder();
            while (true)
            {
                if (pos >= text.Length) throw Error("Missing ']'");
                char ch = text[pos++];
                // The ']' is consumed before returning, so callers continue after it.
                if (ch == ']') return sb.ToString();
                // An unescaped '[' cannot appear inside an item.
                if (ch == '[') throw Error("Unexpected '['");
                // A quote takes the next character literally: "A']B" gives "A]B"; a quote at the
                // very end is kept and the loop then reports the missing ']'.
                if (ch == '\'' && pos < text.Length) ch = text[pos++];
                sb.Append(ch);
            }
        }

        /// <summary>
        /// Matching trims spaces and ignores case, so "#this row" and " #All" are accepted; any
        /// other '#' item fails.
        /// </summary>
        private StructuredItemSpecifiers Specifier(string item)
        {
            switch (item.Trim().ToUpperInvariant())
            {
                case "#ALL": return StructuredItemSpecifiers.All;
                case "#DATA": return StructuredItemSpecifiers.Data;
                case "#HEADERS": return StructuredItemSpecifiers.Headers;
                case "#TOTALS": return StructuredItemSpecifiers.Totals;
                case "#THIS ROW": return StructuredItemSpecifiers.ThisRow;
                default: throw Error("Unknown table item " + item);
            }
        }

        /// <summary>Reads "(argument, ...)" from the '(' at the current position; a left-out argument is an empty constant.</summary>
        private Expression[] ParseArguments()
        {
            // Skips the '(' that the caller has already seen.
            pos++;
            var args = new List<Expression>();
            SkipSpaces();
            // "F()" gives no arguments, not one empty one.
            if (!Take(")"))
            {
                while (true)
                {
                    SkipSpaces();
                    // An empty slot before a separator or ')' becomes ConstantExpression(null):
                    // IF(A1,,2) has three arguments and F(1,) has two.
                    if (pos < text.Length && (text[pos] == ListSeparator || text[pos] == ')'))
                        args.Add(new ConstantExpression(null));
                    else
                        args.Add(ParseComparison());
                    if (Take(")")) break;
                    if (!Take(ListSeparator.ToString())) throw Error("Missing ')'");
                }
            }
            return args.ToArray();
        }

        /// <summary>
        /// Reads letters, digits, '_', '.' and '\' and may return an empty string, which callers
        /// judge themselves; it stops at ':' and '!' so ParsePrimary can act on them.
        /// </summary>
        private string ReadIdentifier()
        {
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.' || text[pos] == '\\'))
                pos++;
            return text.Substring(start, pos - start);
        }

        private string ReadString() => ReadQuoted('"');

        /// <summary>
        /// Starts on the opening quote; a doubled quote inside stands for one, so "a""b" reads as
        /// a"b, and the closing quote is consumed.
        /// </summary>
        private string ReadQuoted(char q)
        {
            var sb = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= text.Length) throw Error("Unclosed quote");
                if (text[pos] == q)
                {
                    if (pos + 1 < text.Length && text[pos + 1] == q) { sb.Append(q); pos += 2; continue; }
                    pos++;
                    return sb.ToString();
                }
                sb.Append(text[pos++]);
            }
        }

        /// <summary>
        /// Tries each CalcError value in enum order and takes the first whose text matches at pos
        /// ignoring case; values with empty text are skipped.
        /// </summary>
        private CalcError ReadError()
        {
            foreach (CalcError e in Enum.GetValues(typeof(CalcError)))
            {
                string t = CalcErrors.ToText(e);
                if (t.Length > 0 && string.Compare(text, pos, t, 0, t.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    pos += t.Length;
                    return e;
                }
            }
            throw Error("Unknown error literal");
        }

        /// <summary>
        /// Reads digits and dots with no sign, since signs are unary operators; an 'e' counts as an
        /// exponent only when digits follow, so "1e-3" is 0.001 while "2E" reads 2 and leaves pos
        /// on the 'E'.
        /// </summary>
        private double ReadNumber()
        {
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
            if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E'))
            {
                int save = pos;
                pos++;
                if (pos < text.Length && (text[pos] == '+' || text[pos] == '-')) pos++;
                if (pos < text.Length && char.IsDigit(text[pos]))
                    while (pos < text.Length && char.IsDigit(text[pos])) pos++;
                else pos = save;
            }
            // Text such as 1.2.3 is passed whole, and double.Parse then throws FormatException
            // without the position Error adds.
            return double.Parse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads constants such as {1,2;3,4}: ',' moves to the next column and ';' starts a new
        /// row, giving a 2-by-2 array.
        /// </summary>
        private Expression ParseArray()
        {
            pos++;
            var rows = new List<List<object>> { new List<object>() };
            while (true)
            {
                SkipSpaces();
                object v;
                // A '-' before a number item negates it, so {-1} holds -1.
                bool neg = Take("-");
                SkipSpaces();
                char c = pos < text.Length ? text[pos] : '\0';
                if (c == '"') v = ReadString();
                else if (c == '#') v = ReadError();
                else if (char.IsDigit(c) || c == '.') { double d = ReadNumber(); v = neg ? -d : d; }
                else
                {
                    // Only TRUE or FALSE may appear bare; an empty item such as in {} or {1,,2}
                    // fails here.
                    string id = ReadIdentifier();
                    if (string.Equals(id, "TRUE", StringComparison.OrdinalIgnoreCase)) v = true;
                    else if (string.Equals(id, "FALSE", StringComparison.OrdinalIgnoreCase)) v = false;
                    else throw Error("Bad array item");
                }
                rows[rows.Count - 1].Add(v);
                if (Take("}")) break;
                if (Take(";")) rows.Add(new List<object>());
                else if (!Take(ListSeparator.ToString())) throw Error("Bad array");
            }
            // Every row must match the first row's width: {1,2;3} is rejected.
            int cols = rows[0].Count;
            var a = new object[rows.Count, cols];
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Count != cols) throw Error("Array rows differ in length");
                for (int j = 0; j < cols; j++) a[i, j] = rows[i][j];
            }
            return new ArrayExpression(a);
        }

        /// <summary>Reads a reference at the current position (A1:B2, A:A, 1:1, R1C1 forms); restores the position and gives null when there is none.</summary>
        private Expression TryReference(string sheet)
        {
            int save = pos;
            var r = r1c1 ? ReadR1C1Range() : ReadA1Range();
            // A match directly followed by a letter, digit, '_', '(', '!' or '[' is part of
            // something longer, such as a name, a call or a sheet prefix, so it is dropped: "A1B"
            // and "A123456789" are not read as cells.
            if (r == null || (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '(' || text[pos] == '!' || text[pos] == '[')))
            {
                pos = save;
                return null;
            }
            return new ReferenceExpression(r.Value, sheet);
        }

        private RangeReference? ReadA1Range()
        {
            int save = pos;
            if (ReadA1Cell(out int r1, out int c1, out CellRelation rel1))
            {
                int afterFirst = pos;
                // If the second endpoint is not a cell, pos goes back before the ':' so ParseUnary
                // builds a Range over whatever follows, as in A1:INDEX(A1:A5,3).
                if (pos < text.Length && text[pos] == ':')
                {
                    pos++;
                    if (ReadA1Cell(out int r2, out int c2, out CellRelation rel2))
                        return new RangeReference(r1, c1, rel1, r2, c2, rel2);
                }
                pos = afterFirst;
                return new RangeReference(r1, c1, rel1, r1, c1, rel1);
            }
            pos = save;
            // Whole columns (A:C) or whole rows (1:3).
            if (ReadColumn(out int col1, out bool colAbs1) && pos < text.Length && text[pos] == ':')
            {
                pos++;
                // With baseColumn 2, a relative A:C is stored as columns -2 to 0, while $A:$C
                // keeps 0 and 2.
                if (ReadColumn(out int col2, out bool colAbs2))
                    return new RangeReference(-1, colAbs1 ? col1 : col1 - baseColumn, colAbs1 ? CellRelation.Absolute : CellRelation.ColumnRelative,
                                              -1, colAbs2 ? col2 : col2 - baseColumn, colAbs2 ? CellRelation.Absolute : CellRelation.ColumnRelative);
            }
            pos = save;
            if (ReadRow(out int row1, out bool rowAbs1) && pos < text.Length && text[pos] == ':')
            {
                pos++;
                // Relative rows subtract baseRow the same way: with baseRow 4, 1:3 becomes rows -4
                // to -2.
                if (ReadRow(out int row2, out bool rowAbs2))
                    return new RangeReference(rowAbs1 ? row1 : row1 - baseRow, -1, rowAbs1 ? CellRelation.Absolute : CellRelation.RowRelative,
                                              rowAbs2 ? row2 : row2 - baseRow, -1, rowAbs2 ? CellRelation.Absolute : CellRelation.RowRelative);
            }
            pos = save;
            return null;
        }

        /// <summary>
        /// Reads an optional '$' and one to three letters as a base-26 number with no zero digit,
        /// made zero-based: A is 0, AB is 1*26+2-1 = 27, XFD is 16383. Works on a copy p and moves
        /// pos only on success; a fourth letter right after makes it fail.
        /// </summary>
        private bool ReadColumn(out int col, out bool abs)
        {
            col = 0;
            abs = false;
            int p = pos;
            if (p < text.Length && text[p] == '$') { abs = true; p++; }
            int start = p;
            while (p < text.Length && p - start < 3 && IsAsciiLetter(text[p]))
            {
                col = col * 26 + (char.ToUpperInvariant(text[p]) - 'A' + 1);
                p++;
            }
            if (p == start || (p < text.Length && IsAsciiLetter(text[p]))) return false;
            col--;
            pos = p;
            return true;
        }

        /// <summary>
        /// Reads an optional '$' and up to eight digits, made zero-based; row 0 and a missing
        /// number fail, so "A0" is not a cell, and a ninth digit is left for TryReference to
        /// reject.
        /// </summary>
        private bool ReadRow(out int row, out bool abs)
        {
            row = 0;
            abs = false;
            int p = pos;
            if (p < text.Length && text[p] == '$') { abs = true; p++; }
            int start = p;
            while (p < text.Length && char.IsDigit(text[p]) && p - start < 8)
                row = row * 10 + (text[p++] - '0');
            if (p == start || row == 0) return false;
            row--;
            pos = p;
            return true;
        }

        private static bool IsAsciiLetter(char c) => (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');

        /// <summary>
        /// A column must be followed directly by a row with no spaces; a part without '$' sets its
        /// relative flag and becomes an offset: with baseRow 5, "$B3" gives column 1 absolute and
        /// row 2-5 = -3 relative.
        /// </summary>
        private bool ReadA1Cell(out int row, out int col, out CellRelation rel)
        {
            row = col = 0;
            rel = CellRelation.Absolute;
            int save = pos;
            // "SUM" reads as a column but has no row, so pos goes back to its start.
            if (!ReadColumn(out col, out bool colAbs) || !ReadRow(out row, out bool rowAbs))
            {
                pos = save;
                return false;
            }
            if (!colAbs) { rel |= CellRelation.ColumnRelative; col -= baseColumn; }
            if (!rowAbs) { rel |= CellRelation.RowRelative; row -= baseRow; }
            return true;
        }

        /// <summary>
        /// Same shape as ReadA1Range: one cell, or two joined by ':', falling back to the first
        /// cell alone when the second does not read.
        /// </summary>
        private RangeReference? ReadR1C1Range()
        {
            int save = pos;
            if (!ReadR1C1Cell(out int r1, out int c1, out CellRelation rel1))
            {
                pos = save;
                return null;
            }
            int after = pos;
            if (pos < text.Length && text[pos] == ':' )
            {
                pos++;
                if (ReadR1C1Cell(out int r2, out int c2, out CellRelation rel2))
                    return new RangeReference(r1, c1, rel1, r2, c2, rel2);
            }
            pos = after;
            return new RangeReference(r1, c1, rel1, r1, c1, rel1);
        }

        /// <summary>
        /// Row and column default to -1 when their letter is absent: "C2" is column 1 with no row,
        /// and "R" alone is row offset 0 with no column.
        /// </summary>
        private bool ReadR1C1Cell(out int row, out int col, out CellRelation rel)
        {
            row = col = -1;
            rel = CellRelation.Absolute;
            bool any = false;
            if (pos < text.Length && (text[pos] == 'R' || text[pos] == 'r'))
            {
                pos++;
                any = true;
                // An R with no number means offset 0 from the current row; "ROUND" also reads R
                // this way, and TryReference then rejects it because a letter follows.
                if (!ReadR1C1Part(out row, out bool relative)) { row = 0; relative = true; }
                if (relative) rel |= CellRelation.RowRelative;
            }
            if (pos < text.Length && (text[pos] == 'C' || text[pos] == 'c'))
            {
                pos++;
                any = true;
                if (!ReadR1C1Part(out col, out bool relative)) { col = 0; relative = true; }
                if (relative) rel |= CellRelation.ColumnRelative;
            }
            return any;
        }

        /// <summary>
        /// A bracketed number is a relative offset kept as written, so R[-1] is one row up; a plain
        /// number is an absolute index made zero-based, so R3 gives 2. Neither form subtracts
        /// baseRow or baseColumn.
        /// </summary>
        private bool ReadR1C1Part(out int value, out bool relative)
        {
            value = 0;
            relative = false;
            if (pos < text.Length && text[pos] == '[')
            {
                int close = text.IndexOf(']', pos);
                // An unclosed '[' counts as no number and leaves pos on it, so the caller takes
                // offset 0 and TryReference rejects the '[' that follows.
                if (close < 0) return false;
                value = int.Parse(text.Substring(pos + 1, close - pos - 1), CultureInfo.InvariantCulture);
                pos = close + 1;
                relative = true;
                return true;
            }
            int start = pos;
            while (pos < text.Length && char.IsDigit(text[pos])) pos++;
            if (pos == start) return false;
            value = int.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture) - 1;
            return true;
        }
    }
}
