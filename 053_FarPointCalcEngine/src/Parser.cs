/*
 * Parses formula text by recursive descent and writes trees back as text. Parse stores the text,
 * cursor, base cell and notation in instance fields under a lock, then ParseComparison descends
 * one method per precedence level (comparison, &, + and -, * and /, ^, %, prefix signs, :) down to
 * ParsePrimary for literals, groups, arrays, sheet prefixes, references, names and calls. Readers
 * move pos forward, and the Try readers move it back when they give up, so each alternative starts
 * from the same place. Unparse's helpers are static and use no cursor fields; they turn stored
 * offsets back into cells by adding the base cell given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Turns formula text into an expression tree and back, in A1 or R1C1 notation. Relative
    /// references are stored as offsets from the cell the formula belongs to (row, column), so the
    /// same tree written for another cell shows references moved along with it. Numbers use "."
    /// and arguments ",". A reference or name on another sheet (Sheet2!A1, 'My Sheet'!Total) keeps
    /// the sheet name as its source.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// One shared instance; Parse locks on the instance, so callers using it at the same time
        /// take turns.
        /// </summary>
        public static readonly Parser Default = new Parser();

        /// <summary>
        /// Name-to-FunctionInfo map without regard to case, filled once by FindFunction and shared
        /// by every instance.
        /// </summary>
        private static Hashtable functionTable;

        /// <summary>
        /// Cursor state of the parse in progress; it means something only inside the lock taken by
        /// Parse.
        /// </summary>
        private string text;
        private int pos;
        /// <summary>
        /// In A1 mode relative parts are stored as the cell read less this base cell; R1C1 text
        /// already gives offsets.
        /// </summary>
        private int baseRow;
        private int baseColumn;
        private bool r1c1;

        public Parser()
        {
        }

        #region Parse

        /// <summary>
        /// Parses a formula (a leading "=" is allowed) for the cell at row, column. Text that is
        /// not a formula throws FormatException with the position it stopped at.
        /// </summary>
        public Expression Parse(string formula, int row, int column, bool useR1C1)
        {
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }
            // Without the lock two threads parsing with one instance, such as Default, would move
            // the same pos through different text.
            lock (this)
            {
                text = formula;
                pos = 0;
                baseRow = row;
                baseColumn = column;
                r1c1 = useR1C1;
                SkipSpaces();
                // Only one '=' is skipped: '==1' reaches ParsePrimary at the second '=' and fails
                // with unexpected '='.
                if (Peek() == '=')
                {
                    pos++;
                }
                Expression result = ParseComparison();
                SkipSpaces();
                // Text left over after a complete expression, as the ')' of '1)', is an error
                // rather than dropped.
                if (pos < text.Length)
                {
                    throw Error("unexpected '" + text[pos] + "'");
                }
                return result;
            }
        }

        private FormatException Error(string message)
        {
            // The position is 1-based: an error at pos 0 reports position 1.
            return new FormatException("Formula error at position " + (pos + 1) + ": " + message + ".");
        }

        private char Peek()
        {
            // '\0' marks the end of text, so callers can test Peek without checking pos.
            return pos < text.Length ? text[pos] : '\0';
        }

        private void SkipSpaces()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        private bool Take(string token)
        {
            // Spaces before any token are skipped, so operators may have spaces around them: 1 + 2
            // reads like 1+2.
            SkipSpaces();
            // Ordinal and case-sensitive; a token longer than the text left does not match.
            if (string.CompareOrdinal(text, pos, token, 0, token.Length) == 0)
            {
                pos += token.Length;
                return true;
            }
            return false;
        }

        private Expression ParseComparison()
        {
            Expression left = ParseConcatenation();
            while (true)
            {
                BinaryOperatorInfo op = null;
                // Two-character operators are tried before '<' and '>', or '<=' would read as '<'
                // followed by an operand starting with '='.
                if (Take("<="))
                {
                    op = BinaryOperatorInfo.LessThanOrEqualOperator;
                }
                else if (Take(">="))
                {
                    op = BinaryOperatorInfo.GreaterThanOrEqualOperator;
                }
                else if (Take("<>"))
                {
                    op = BinaryOperatorInfo.NotEqualOperator;
                }
                else if (Take("<"))
                {
                    op = BinaryOperatorInfo.LessThanOperator;
                }
                else if (Take(">"))
                {
                    op = BinaryOperatorInfo.GreaterThanOperator;
                }
                else if (Take("="))
                {
                    op = BinaryOperatorInfo.EqualOperator;
                }
                if (op == null)
                {
                    return left;
                }
                // Left-associative, and each operand is a whole concatenation, so comparison binds
                // loosest: 1<2=TRUE is (1<2)=TRUE.
                left = new BinaryOperatorExpression(op, left, ParseConcatenation());
            }
        }

        private Expression ParseConcatenation()
        {
            Expression left = ParseAdditive();
            while (Take("&"))
            {
                // '&' binds looser than arithmetic: "a"&1+2 is "a"&(1+2), which gives a3.
                left = new BinaryOperatorExpression(BinaryOperatorInfo.ConcatenateOperator, left, ParseAdditive());
            }
            return left;
        }

        private Expression ParseAdditive()
        {
            Expression left = ParseMultiplicative();
            while (true)
            {
                // The loop builds a left-leaning tree: 5-2-1 is (5-2)-1, which is 2.
                if (Take("+"))
                {
                    left = new BinaryOperatorExpression(BinaryOperatorInfo.AddOperator, left, ParseMultiplicative());
                }
                else if (Take("-"))
                {
                    left = new BinaryOperatorExpression(BinaryOperatorInfo.SubtractOperator, left, ParseMultiplicative());
                }
                else
                {
                    return left;
                }
            }
        }

        private Expression ParseMultiplicative()
        {
            Expression left = ParsePower();
            while (true)
            {
                // '*' and '/' share one level and group from the left: 8/4*2 is (8/4)*2 = 4.
                if (Take("*"))
                {
                    left = new BinaryOperatorExpression(BinaryOperatorInfo.MultiplyOperator, left, ParsePower());
                }
                else if (Take("/"))
                {
                    left = new BinaryOperatorExpression(BinaryOperatorInfo.DivideOperator, left, ParsePower());
                }
                else
                {
                    return left;
                }
            }
        }

        private Expression ParsePower()
        {
            Expression left = ParsePercent();
            // The loop groups '^' from the left: 2^3^2 is (2^3)^2 = 64.
            while (Take("^"))
            {
                left = new BinaryOperatorExpression(BinaryOperatorInfo.ExponentOperator, left, ParsePercent());
            }
            return left;
        }

        private Expression ParsePercent()
        {
            Expression operand = ParseUnary();
            // '%' is postfix and binds tighter than '^'; it may repeat, as in 50%%.
            while (Take("%"))
            {
                operand = new UnaryOperatorExpression(UnaryOperatorInfo.PercentOperator, operand);
            }
            return operand;
        }

        /// <summary>
        /// Prefix signs bind tighter than every binary operator, so -2^2 is 4.
        /// </summary>
        private Expression ParseUnary()
        {
            // The recursion allows stacked signs: --1 is a negate of a negate.
            if (Take("-"))
            {
                return new UnaryOperatorExpression(UnaryOperatorInfo.NegateOperator, ParseUnary());
            }
            if (Take("+"))
            {
                return new UnaryOperatorExpression(UnaryOperatorInfo.PlusOperator, ParseUnary());
            }
            // Below the signs, ':' is the tightest operator: -A1:B2 negates the whole range.
            return ParseRange();
        }

        private Expression ParseRange()
        {
            Expression left = ParsePrimary();
            // A chain such as A1:B2:C3 folds from the left, each step through MakeRange.
            while (Take(":"))
            {
                Expression right = ParsePrimary();
                left = MakeRange(left, right);
            }
            return left;
        }

        /// <summary>
        /// Two cells of one sheet whose corners are of one kind make a range; any other ends (names,
        /// functions, corners that differ as $A$1:A5) make a range known only once they are evaluated,
        /// each end kept as written.
        /// </summary>
        private Expression MakeRange(Expression first, Expression last)
        {
            CellExpression a = first as CellExpression;
            CellExpression b = last as CellExpression;
            // Two plain cells merge into one block only when their $ patterns agree, since the
            // block keeps one pair of relative flags.
            if (a != null && b != null && a.RowRelative == b.RowRelative && a.ColumnRelative == b.ColumnRelative)
            {
                return Span(null, a.Row, a.Column, b.Row, b.Column, a.RowRelative, a.ColumnRelative);
            }
            // Only the first end carries a sheet in Sheet2!A1:B5; the block takes that sheet.
            ExternalCellExpression x = first as ExternalCellExpression;
            CellExpression y = last as CellExpression;
            if (x != null && y != null && x.RowRelative == y.RowRelative && x.ColumnRelative == y.ColumnRelative)
            {
                return Span(x.Source, x.Row, x.Column, y.Row, y.Column, x.RowRelative, x.ColumnRelative);
            }
            // Other pairs, such as A1:Total or INDEX(...):B9, stay as two ends for evaluation to
            // resolve.
            return new MultiRangeExpression(first, last);
        }

        /// <summary>
        /// The range between two corners of one kind.
        /// </summary>
        private Expression Span(object source, int r1, int c1, int r2, int c2, bool rowRelative, bool columnRelative)
        {
            // Corners may come in either order: B5:A1 and A1:B5 both give top row 0, column 0, 5
            // rows and 2 columns. Relative corners are offsets from one base, so their minimum is
            // still the top-left.
            int row = Math.Min(r1, r2);
            int column = Math.Min(c1, c2);
            if (source != null)
            {
                return new ExternalRangeExpression(source, row, column, Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1, rowRelative, columnRelative);
            }
            return new RangeExpression(row, column, Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1, rowRelative, columnRelative);
        }

        private Expression ParsePrimary()
        {
            SkipSpaces();
            char ch = Peek();
            if (ch == '\0')
            {
                // End of text where an operand is needed, as in '1+'.
                throw Error("expression expected");
            }
            if (ch == '(')
            {
                pos++;
                Expression inner = ParseComparison();
                // Inside parentheses a comma is the union operator, so SUM((A1,B2)) has one
                // argument built from two references.
                while (Take(","))
                {
                    inner = new BinaryOperatorExpression(BinaryOperatorInfo.UnionOperator, inner, ParseComparison());
                }
                if (!Take(")"))
                {
                    throw Error("')' expected");
                }
                // Kept as a node so Unparse writes the parentheses back.
                return new ParenthesesExpression(inner);
            }
            if (ch == '"')
            {
                return new StringExpression(ReadString());
            }
            if (ch == '#')
            {
                return new ErrorExpression(ReadError());
            }
            if (ch == '{')
            {
                return ReadArray();
            }
            if (char.IsDigit(ch) || ch == '.')
            {
                int start = pos;
                // A leading digit may start whole rows such as 2:5, tried first; otherwise pos
                // goes back and the text is read as a number.
                Expression range = TryWholeRowRange(null);
                if (range != null)
                {
                    return range;
                }
                pos = start;
                return new DoubleExpression(ReadNumber());
            }
            string sheet = null;
            if (ch == '\'')
            {
                // A quoted sheet must be followed at once by '!', with no space between.
                sheet = ReadQuotedName();
                if (Peek() != '!')
                {
                    throw Error("'!' expected");
                }
                pos++;
            }
            else
            {
                int start = pos;
                // Another book's sheet is written [Book1.xlsx]Sheet1; the book stays part of the sheet's name.
                int book = Peek() == '[' ? text.IndexOf(']', pos) + 1 - pos : 0;
                pos += Math.Max(book, 0);
                // The word may hold '.' and '$', so Sheet1.Data! also reads as a sheet.
                string word = text.Substring(start, pos - start) + ReadWord();
                if (word.Length > 0 && Peek() == '!')
                {
                    sheet = word;
                    pos++;
                }
                else
                {
                    // No '!' after it: rewind so the word is read again as a reference, name or
                    // call.
                    pos = start;
                }
            }
            return ParseNameOrReference(sheet);
        }

        private Expression ParseNameOrReference(string sheet)
        {
            // Spaces may follow the '!': Sheet2! A1 reads as Sheet2!A1.
            SkipSpaces();
            int start = pos;
            // A reference is tried before a name, so A1 is a cell; TryReference turns down text
            // such as A1B or LOG10( so it comes back here as a word.
            Expression reference = TryReference(sheet);
            if (reference != null)
            {
                return reference;
            }
            pos = start;
            string word = ReadWord();
            if (word.Length == 0)
            {
                // Nothing word-like at the cursor, as the '*' in '1+*2'.
                throw Error("unexpected '" + Peek() + "'");
            }
            if (sheet == null && Peek() == '[')
            {
                // A structured reference (Table1[Col], Table1[[#Headers],[A]:[B]]) keeps its text as the table it names.
                int open = pos, depth = 0;
                do
                {
                    // depth counts brackets, so Table1[[#Headers],[A]] ends only at its last ']'.
                    depth += text[pos] == '[' ? 1 : text[pos] == ']' ? -1 : 0;
                    pos++;
                }
                while (depth > 0 && pos < text.Length);
                if (depth > 0)
                {
                    throw Error("']' expected");
                }
                return new TableReferenceExpression(word + text.Substring(open, pos - open));
            }
            SkipSpaces();
            // A word with a sheet is never a call; the '(' of Sheet2!F(1) is left for a caller,
            // which then reports an error.
            if (sheet == null && Peek() == '(')
            {
                pos++;
                return ReadFunction(word);
            }
            // Checked only once '(' has been ruled out, so TRUE() is a call and TRUE alone a
            // constant.
            if (sheet == null && string.Compare(word, "TRUE", true, CultureInfo.InvariantCulture) == 0)
            {
                return new BooleanExpression(true);
            }
            if (sheet == null && string.Compare(word, "FALSE", true, CultureInfo.InvariantCulture) == 0)
            {
                return new BooleanExpression(false);
            }
            // Every other word is a defined name, with or without a sheet.
            return sheet == null ? new NameExpression(word) : new ExternalNameExpression(sheet, word);
        }

        private Expression ReadFunction(string name)
        {
            List<Expression> args = new List<Expression>();
            SkipSpaces();
            // F() has no arguments, while F(,) has two missing ones.
            if (Peek() == ')')
            {
                pos++;
            }
            else
            {
                while (true)
                {
                    SkipSpaces();
                    // An empty slot before ',' or ')' becomes a missing argument: IF(A1,,2) keeps
                    // three arguments and F(1,) two.
                    if (Peek() == ',' || Peek() == ')')
                    {
                        args.Add(new MissingArgumentExpression());
                    }
                    else
                    {
                        // Each argument is a full comparison, which stops at a bare comma; commas
                        // between arguments never make a union here.
                        args.Add(ParseComparison());
                    }
                    if (Take(","))
                    {
                        continue;
                    }
                    if (Take(")"))
                    {
                        break;
                    }
                    throw Error("',' or ')' expected");
                }
            }
            // A name with no built-in function still gives a call, kept by its upper-case name
            // instead of being rejected.
            FunctionInfo info = FindFunction(name);
            if (info != null)
            {
                return new FunctionExpression(info, args.ToArray());
            }
            return new FunctionExpression(name.ToUpper(CultureInfo.InvariantCulture), args.ToArray());
        }

        /// <summary>
        /// The built-in function of that name (any case; ERROR.TYPE is ERRORTYPE), or null.
        /// </summary>
        public static FunctionInfo FindFunction(string name)
        {
            // The table is built under a lock on the type and assigned to functionTable only after
            // it is filled; the lookup below runs outside the lock.
            lock (typeof(Parser))
            {
                if (functionTable == null)
                {
                    Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    // Each public static FunctionInfo field is added under its Name; a field
                    // holding anything else is skipped.
                    foreach (FieldInfo field in typeof(FunctionInfo).GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        FunctionInfo info = field.GetValue(null) as FunctionInfo;
                        if (info != null)
                        {
                            table[info.Name] = info;
                        }
                    }
                    functionTable = table;
                }
            }
            // The table key has no dot; Unparse writes ERRORTYPE back as ERROR.TYPE.
            if (string.Compare(name, "ERROR.TYPE", true, CultureInfo.InvariantCulture) == 0)
            {
                name = "ERRORTYPE";
            }
            return functionTable[name] as FunctionInfo;
        }

        private string ReadWord()
        {
            int start = pos;
            // Word characters are letters, digits, '_', '.' and '$'; in R1C1 mode also '[' and
            // ']', and '-' right after '[', so R[-1]C[2] reads as one word.
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.' || text[pos] == '$' || text[pos] == '[' && r1c1 || text[pos] == ']' && r1c1 || text[pos] == '-' && r1c1 && pos > start && text[pos - 1] == '['))
            {
                pos++;
            }
            return text.Substring(start, pos - start);
        }

        private string ReadQuotedName()
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                // A doubled quote inside the name is one quote: 'It''s' gives It's.
                if (text[pos] == '\'')
                {
                    if (pos + 1 < text.Length && text[pos + 1] == '\'')
                    {
                        sb.Append('\'');
                        pos += 2;
                        continue;
                    }
                    pos++;
                    return sb.ToString();
                }
                sb.Append(text[pos++]);
            }
            // The text ended before the closing quote.
            throw Error("closing quote expected");
        }

        private string ReadString()
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                if (text[pos] == '"')
                {
                    // A doubled quote is one quote: "say ""hi""" gives say "hi".
                    if (pos + 1 < text.Length && text[pos + 1] == '"')
                    {
                        sb.Append('"');
                        pos += 2;
                        continue;
                    }
                    pos++;
                    return sb.ToString();
                }
                sb.Append(text[pos++]);
            }
            throw Error("closing '\"' expected");
        }

        private CalcError ReadError()
        {
            // Matched without regard to case; the listed spelling is then parsed, so #n/a gives
            // the same error as #N/A. No listed name is the start of another, so the order does
            // not change the result.
            foreach (string name in new string[] { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A" })
            {
                if (string.Compare(text, pos, name, 0, name.Length, true, CultureInfo.InvariantCulture) == 0)
                {
                    pos += name.Length;
                    CalcError error;
                    CalcError.TryParse(name, out error);
                    return error;
                }
            }
            throw Error("unknown error value");
        }

        private double ReadNumber()
        {
            int start = pos;
            // Digits and dots are taken freely; 1.2.3 reaches TryParse whole and fails there.
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
            {
                pos++;
            }
            // An exponent is taken only when a digit follows 'e' and its optional sign; otherwise
            // pos goes back to the 'e', so 2E reads as 2 and leaves E for the caller.
            if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E'))
            {
                int mark = pos;
                pos++;
                if (pos < text.Length && (text[pos] == '+' || text[pos] == '-'))
                {
                    pos++;
                }
                if (pos < text.Length && char.IsDigit(text[pos]))
                {
                    while (pos < text.Length && char.IsDigit(text[pos]))
                    {
                        pos++;
                    }
                }
                else
                {
                    pos = mark;
                }
            }
            double d;
            // Invariant culture, so '.' is the decimal point whatever the thread culture.
            if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                // The error points at the start of the number, not past it.
                pos = start;
                throw Error("number expected");
            }
            return d;
        }

        private Expression ReadArray()
        {
            pos++;
            List<List<object>> rows = new List<List<object>>();
            List<object> current = new List<object>();
            rows.Add(current);
            while (true)
            {
                SkipSpaces();
                bool negative = false;
                // A sign before a constant is read here; only numbers take it, so {1,-2} holds 1
                // and -2.
                if (Peek() == '-' || Peek() == '+')
                {
                    negative = Peek() == '-';
                    pos++;
                    SkipSpaces();
                }
                char ch = Peek();
                if (ch == '"')
                {
                    current.Add(ReadString());
                }
                else if (ch == '#')
                {
                    current.Add(ReadError());
                }
                else if (char.IsDigit(ch) || ch == '.')
                {
                    double d = ReadNumber();
                    current.Add(negative ? -d : d);
                }
                else
                {
                    // Anything else must be TRUE or FALSE; references, names and an empty {} are
                    // rejected.
                    string word = ReadWord();
                    if (string.Compare(word, "TRUE", true, CultureInfo.InvariantCulture) == 0)
                    {
                        current.Add(true);
                    }
                    else if (string.Compare(word, "FALSE", true, CultureInfo.InvariantCulture) == 0)
                    {
                        current.Add(false);
                    }
                    else
                    {
                        throw Error("constant expected in array");
                    }
                }
                // ',' moves to the next column and ';' starts a new row: {1,2;3,4} is two rows of
                // two.
                if (Take(","))
                {
                    continue;
                }
                if (Take(";"))
                {
                    current = new List<object>();
                    rows.Add(current);
                    continue;
                }
                if (Take("}"))
                {
                    break;
                }
                throw Error("',', ';' or '}' expected");
            }
            // Every row must have as many values as the first.
            int columns = rows[0].Count;
            object[,] values = new object[rows.Count, columns];
            for (int r = 0; r < rows.Count; r++)
            {
                if (rows[r].Count != columns)
                {
                    throw Error("array rows differ in length");
                }
                for (int c = 0; c < columns; c++)
                {
                    values[r, c] = rows[r][c];
                }
            }
            return new ArrayExpression(values);
        }

        /// <summary>
        /// Reads a cell (A1, $B$2, R1C1, R[-1]C), a whole column (A:C) or whole row (2:5) at the
        /// position, or gives null when the text there is none. A name such as A1B stays a name.
        /// </summary>
        private Expression TryReference(string sheet)
        {
            int start = pos;
            if (!r1c1)
            {
                int c1, r1;
                bool cAbs, rAbs;
                if (ReadColumnPart(out c1, out cAbs))
                {
                    int afterColumn = pos;
                    // A cell needs a row right after the letters and neither a name character nor
                    // '(' after that: AB12 is a cell, but AB12C and LOG10( are not.
                    if (ReadRowPart(out r1, out rAbs) && !IsNameCharAt(pos) && Peek() != '(')
                    {
                        return Cell(sheet, r1, c1, !rAbs, !cAbs);
                    }
                    // Back to just after the letters to try a whole-column range.
                    pos = afterColumn;
                    // A whole column, as A:A or $B:$D.
                    if (Peek() == ':')
                    {
                        pos++;
                        int c2;
                        bool c2Abs;
                        if (ReadColumnPart(out c2, out c2Abs) && !IsNameCharAt(pos))
                        {
                            // A:C gives column 0 and count 3. Only the first end's '$' decides
                            // whether the column is stored as an offset from baseColumn.
                            int column = Math.Min(c1, c2);
                            int count = Math.Abs(c2 - c1) + 1;
                            bool relative = !cAbs;
                            int stored = relative ? column - baseColumn : column;
                            if (sheet != null)
                            {
                                // Row -1 with row count -1 and a non-relative row marks whole
                                // columns; AppendReference then writes no row part.
                                return new ExternalRangeExpression(sheet, -1, stored, -1, count, false, relative);
                            }
                            return new RangeExpression(-1, stored, -1, count, false, relative);
                        }
                    }
                }
                // Not a cell or column range: from the start again, try whole rows.
                pos = start;
                // Whole rows, as $2:$3 or Sheet2!1:1.
                Expression rows = TryWholeRowRange(sheet);
                if (rows == null)
                {
                    pos = start;
                }
                return rows;
            }
            int row = 0, column2 = 0;
            bool rowRelative, columnRelative;
            // Parts are read in the order R then C, each optional, so C5 alone has no row and C1R1
            // is not a cell.
            bool hasRow = ReadR1C1Part('R', out row, out rowRelative);
            bool hasColumn = ReadR1C1Part('C', out column2, out columnRelative);
            // R or C without a number is offset 0, so RC is the formula's own cell.
            if (hasRow && hasColumn && !IsNameCharAt(pos) && Peek() != '(')
            {
                return Cell(sheet, row, column2, rowRelative, columnRelative);
            }
            // A whole row or column stands alone, as AppendCorner writes them: R1, C[-4], R1:R2.
            if (hasRow != hasColumn && !IsNameCharAt(pos) && Peek() != '(')
            {
                int first = hasRow ? row : column2;
                int last;
                bool relative = hasRow ? rowRelative : columnRelative;
                int after = pos;
                // The second end counts only if it uses the same letter and no C follows it, so
                // R1:R2C3 is not whole rows; otherwise pos returns before ':' and the range is the
                // one row or column read. The second end's relative flag replaces the first's.
                if (!Take(":") || !ReadR1C1Part(hasRow ? 'R' : 'C', out last, out relative) || IsNameCharAt(pos) || Peek() == 'C' || Peek() == 'c')
                {
                    pos = after;
                    last = first;
                    relative = hasRow ? rowRelative : columnRelative;
                }
                // R3:R1 reads indexes 2 and 0, giving low 0 and count 3.
                int low = Math.Min(first, last);
                int count = Math.Abs(last - first) + 1;
                if (sheet != null)
                {
                    return hasRow ? new ExternalRangeExpression(sheet, low, -1, count, -1, relative, false) : new ExternalRangeExpression(sheet, -1, low, -1, count, false, relative);
                }
                return hasRow ? new RangeExpression(low, -1, count, -1, relative, false) : new RangeExpression(-1, low, -1, count, false, relative);
            }
            // Nothing fit: rewind so the text is read as a name, as for ROUND or Rate in R1C1
            // mode.
            pos = start;
            return null;
        }

        private Expression TryWholeRowRange(string sheet)
        {
            int r1, r2;
            bool a1, a2;
            // Bare row numbers exist only in A1 text. 2:5 gives row 1 and count 4, stored as an
            // offset from baseRow unless the first end has '$'.
            if (!r1c1 && ReadRowPart(out r1, out a1) && Take(":") && ReadRowPart(out r2, out a2) && !IsNameCharAt(pos))
            {
                int row = Math.Min(r1, r2);
                bool relative = !a1;
                if (sheet != null)
                {
                    return new ExternalRangeExpression(sheet, relative ? row - baseRow : row, -1, Math.Abs(r2 - r1) + 1, -1, relative, false);
                }
                return new RangeExpression(relative ? row - baseRow : row, -1, Math.Abs(r2 - r1) + 1, -1, relative, false);
            }
            return null;
        }

        private Expression Cell(string sheet, int row, int column, bool rowRelative, bool columnRelative)
        {
            // R1C1 parts already are offsets or absolute indexes and are kept as read.
            if (!r1c1)
            {
                // A1 text names the cell itself; a relative part is kept as an offset.
                if (rowRelative)
                {
                    // B3 in a formula at row 5, column 0 stores row 2 - 5 = -3 and column 1 - 0 =
                    // 1.
                    row -= baseRow;
                }
                if (columnRelative)
                {
                    column -= baseColumn;
                }
            }
            if (sheet != null)
            {
                return new ExternalCellExpression(sheet, row, column, rowRelative, columnRelative);
            }
            return new CellExpression(row, column, rowRelative, columnRelative);
        }

        private bool IsNameCharAt(int index)
        {
            // A name character after what looks like a reference makes it part of a longer word.
            return index < text.Length && (char.IsLetterOrDigit(text[index]) || text[index] == '_' || text[index] == '.');
        }

        private bool ReadColumnPart(out int column, out bool absolute)
        {
            column = -1;
            absolute = false;
            int start = pos;
            if (Peek() == '$')
            {
                absolute = true;
                pos++;
            }
            int value = 0;
            int letters = 0;
            // A fourth letter is read only to notice it and fail; the loop stops there so a long
            // word is not summed further.
            while (pos < text.Length && letters < 4 && (text[pos] >= 'A' && text[pos] <= 'Z' || text[pos] >= 'a' && text[pos] <= 'z'))
            {
                // Letters count in base 26 with A as 1: AB is 1*26 + 2 = 28, stored as column 27.
                value = value * 26 + (char.ToUpperInvariant(text[pos]) - 'A' + 1);
                letters++;
                pos++;
            }
            // The top value 16384 is XFD: 24*676 + 6*26 + 4.
            if (letters == 0 || letters > 3 || value > 16384)
            {
                pos = start;
                return false;
            }
            column = value - 1;
            return true;
        }

        private bool ReadRowPart(out int row, out bool absolute)
        {
            row = -1;
            absolute = false;
            int start = pos;
            if (Peek() == '$')
            {
                absolute = true;
                pos++;
            }
            long value = 0;
            int digits = 0;
            // At most eight digits go into a long, so the value cannot overflow before the range
            // check; rows 1 to 1048576 pass and are stored from 0.
            while (pos < text.Length && char.IsDigit(text[pos]) && digits < 8)
            {
                value = value * 10 + (text[pos] - '0');
                digits++;
                pos++;
            }
            if (digits == 0 || value < 1 || value > 1048576)
            {
                pos = start;
                return false;
            }
            row = (int)value - 1;
            return true;
        }

        /// <summary>
        /// R1 is row index 0; R[-1] the row above (relative); R alone the formula's own row.
        /// </summary>
        private bool ReadR1C1Part(char letter, out int index, out bool relative)
        {
            index = 0;
            // A letter with no number or bracket after it stays relative with offset 0.
            relative = true;
            if (char.ToUpperInvariant(Peek()) != letter)
            {
                return false;
            }
            pos++;
            // R[n] is a relative offset read from between the brackets, sign allowed: R[-2] gives
            // -2.
            if (Peek() == '[')
            {
                int close = text.IndexOf(']', pos);
                int value;
                if (close < 0 || !int.TryParse(text.Substring(pos + 1, close - pos - 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
                {
                    // A bracket with no ']' or no integer inside fails this part.
                    return false;
                }
                index = value;
                pos = close + 1;
                return true;
            }
            int start = pos;
            while (pos < text.Length && char.IsDigit(text[pos]))
            {
                pos++;
            }
            // R5 is absolute index 4; R0 fails since rows count from 1.
            if (pos > start)
            {
                int value = int.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture);
                if (value < 1)
                {
                    return false;
                }
                index = value - 1;
                relative = false;
            }
            return true;
        }

        #endregion

        #region Unparse

        /// <summary>
        /// Writes the formula text (without "=") of an expression as seen from the cell at row,
        /// column, in R1C1 notation when useR1C1 is set.
        /// </summary>
        public string Unparse(Expression expression, int row, int column, bool useR1C1)
        {
            StringBuilder sb = new StringBuilder();
            Append(sb, expression, row, column, useR1C1);
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, Expression expression, int row, int column, bool useR1C1)
        {
            if (expression is DoubleExpression)
            {
                // The "R" format round-trips, so reparsing the text gives back the same double.
                sb.Append(((DoubleExpression)expression).DoubleValue.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (expression is StringExpression)
            {
                AppendString(sb, ((StringExpression)expression).StringValue);
            }
            else if (expression is BooleanExpression)
            {
                sb.Append(((BooleanExpression)expression).BooleanValue ? "TRUE" : "FALSE");
            }
            else if (expression is ErrorExpression)
            {
                sb.Append(((ErrorExpression)expression).ErrorValue);
            }
            else if (expression is ArrayExpression)
            {
                CalcArray array = ((ArrayExpression)expression).ArrayValue;
                sb.Append('{');
                for (int r = 0; r < array.RowCount; r++)
                {
                    if (r > 0)
                    {
                        sb.Append(';');
                    }
                    for (int c = 0; c < array.ColumnCount; c++)
                    {
                        if (c > 0)
                        {
                            sb.Append(',');
                        }
                        object v = array.GetValue(r, c);
                        if (v is string)
                        {
                            AppendString(sb, (string)v);
                        }
                        else if (v is bool)
                        {
                            sb.Append((bool)v ? "TRUE" : "FALSE");
                        }
                        else if (v is double)
                        {
                            sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
                        }
                        else if (v != null)
                        {
                            // Other non-null values are written by ToString; a null entry writes
                            // nothing between its commas.
                            sb.Append(v);
                        }
                    }
                }
                sb.Append('}');
            }
            else if (expression is MissingArgumentExpression)
            {
            }
            else if (expression is ReferenceExpression)
            {
                ReferenceExpression r = (ReferenceExpression)expression;
                // A cell writes one corner, a block two joined by ':'.
                AppendReference(sb, r.Row, r.Column, r.RowCount, r.ColumnCount, r.RowRelative, r.ColumnRelative, expression is CellExpression, row, column, useR1C1);
            }
            else if (expression is ExternalReferenceExpression)
            {
                ExternalReferenceExpression r = (ExternalReferenceExpression)expression;
                // The sheet and its '!' come first, quoted when needed.
                AppendSheet(sb, r.Source);
                AppendReference(sb, r.Row, r.Column, r.RowCount, r.ColumnCount, r.RowRelative, r.ColumnRelative, expression is ExternalCellExpression, row, column, useR1C1);
            }
            else if (expression is NameExpression)
            {
                sb.Append(((NameExpression)expression).Name);
            }
            else if (expression is ExternalNameExpression)
            {
                ExternalNameExpression n = (ExternalNameExpression)expression;
                AppendSheet(sb, n.Source);
                sb.Append(n.Name);
            }
            else if (expression is FunctionExpression)
            {
                FunctionExpression f = (FunctionExpression)expression;
                // ERRORTYPE, in any case, is written back as the ERROR.TYPE the parser accepts.
                sb.Append(string.Compare(f.FunctionName, "ERRORTYPE", true, CultureInfo.InvariantCulture) == 0 ? "ERROR.TYPE" : f.FunctionName);
                sb.Append('(');
                for (int i = 0; i < f.ArgCount; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    // A missing argument writes nothing, so F(1,,2) keeps its empty slot.
                    Append(sb, f.GetArg(i), row, column, useR1C1);
                }
                sb.Append(')');
            }
            else if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression u = (UnaryOperatorExpression)expression;
                // Percent is written after its operand, every other unary operator before it.
                if (u.Operator is PercentOperatorInfo)
                {
                    Append(sb, u.Arg, row, column, useR1C1);
                    sb.Append(u.Operator.Name);
                }
                else
                {
                    sb.Append(u.Operator.Name);
                    Append(sb, u.Arg, row, column, useR1C1);
                }
            }
            else if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression b = (BinaryOperatorExpression)expression;
                Append(sb, b.Arg0, row, column, useR1C1);
                // No parentheses are added here; grouping from the text survives through
                // ParenthesesExpression nodes.
                sb.Append(b.Operator.Name);
                Append(sb, b.Arg1, row, column, useR1C1);
            }
            else if (expression is ParenthesesExpression)
            {
                sb.Append('(');
                Append(sb, ((ParenthesesExpression)expression).Arg, row, column, useR1C1);
                sb.Append(')');
            }
            else if (expression is MultiRangeExpression)
            {
                MultiRangeExpression m = (MultiRangeExpression)expression;
                Append(sb, m.FirstReference, row, column, useR1C1);
                sb.Append(':');
                Append(sb, m.LastReference, row, column, useR1C1);
            }
            else if (expression is TableReferenceExpression)
            {
                TableReferenceExpression t = (TableReferenceExpression)expression;
                // Only the table's name is written, then a keyword other than None as [#This Row]
                // or [#keyword name].
                sb.Append(SourceName(t.TableData));
                if (t.Keyword != StructuredTableReferenceKeywordType.None)
                {
                    sb.Append("[#").Append(t.Keyword == StructuredTableReferenceKeywordType.ThisRow ? "This Row" : t.Keyword.ToString()).Append(']');
                }
            }
        }

        private static void AppendString(StringBuilder sb, string s)
        {
            // Inner quotes are doubled, the inverse of what ReadString undoes.
            sb.Append('"').Append(s.Replace("\"", "\"\"")).Append('"');
        }

        private static void AppendSheet(StringBuilder sb, object source)
        {
            string name = SourceName(source);
            // Quoted when empty, when the first character is not a letter or '_', or when any
            // character is other than a letter, digit, '_' or '.': Sheet 2 is written 'Sheet 2'!,
            // and a quote inside is doubled.
            bool quote = name.Length == 0 || !char.IsLetter(name[0]) && name[0] != '_';
            foreach (char ch in name)
            {
                quote |= !char.IsLetterOrDigit(ch) && ch != '_' && ch != '.';
            }
            if (quote)
            {
                sb.Append('\'').Append(name.Replace("'", "''")).Append('\'');
            }
            else
            {
                sb.Append(name);
            }
            sb.Append('!');
        }

        /// <summary>
        /// The name of a sheet or table source: the text itself, or the source's Name property
        /// when it has one.
        /// </summary>
        private static string SourceName(object source)
        {
            if (source == null)
            {
                return string.Empty;
            }
            if (source is string)
            {
                return (string)source;
            }
            PropertyInfo property = source.GetType().GetProperty("Name", typeof(string));
            if (property != null)
            {
                // A Name property holding null gives the empty text.
                return (string)property.GetValue(source, null) ?? string.Empty;
            }
            return source.ToString();
        }

        private static void AppendReference(StringBuilder sb, int row, int column, int rowCount, int columnCount, bool rowRelative, bool columnRelative, bool single, int baseRow, int baseColumn, bool useR1C1)
        {
            // A part that is absolute with a negative index marks whole rows or columns and is
            // left out of both corners.
            bool hasRow = rowRelative || row >= 0;
            bool hasColumn = columnRelative || column >= 0;
            AppendCorner(sb, row, column, rowRelative, columnRelative, hasRow, hasColumn, baseRow, baseColumn, useR1C1);
            if (single)
            {
                return;
            }
            sb.Append(':');
            // The far corner adds size less one: row 2 with 3 rows ends at row 4. For whole
            // columns rowCount is -1, but hasRow is false, so no row is written.
            AppendCorner(sb, row + rowCount - 1, column + columnCount - 1, rowRelative, columnRelative, hasRow, hasColumn, baseRow, baseColumn, useR1C1);
        }

        private static void AppendCorner(StringBuilder sb, int row, int column, bool rowRelative, bool columnRelative, bool hasRow, bool hasColumn, int baseRow, int baseColumn, bool useR1C1)
        {
            if (useR1C1)
            {
                if (hasRow)
                {
                    sb.Append('R');
                    if (rowRelative)
                    {
                        // Offset 0 writes a bare R, which ReadR1C1Part reads back as offset 0.
                        if (row != 0)
                        {
                            sb.Append('[').Append(row).Append(']');
                        }
                    }
                    else
                    {
                        // Absolute indexes count from 0 here and from 1 in text.
                        sb.Append(row + 1);
                    }
                }
                if (hasColumn)
                {
                    sb.Append('C');
                    if (columnRelative)
                    {
                        if (column != 0)
                        {
                            sb.Append('[').Append(column).Append(']');
                        }
                    }
                    else
                    {
                        sb.Append(column + 1);
                    }
                }
                return;
            }
            if (hasColumn)
            {
                // An offset goes back to a cell by adding the base: offset -3 at row 5 gives row
                // 2, written 3. A result before the first row or column writes the text of
                // CalcError.Reference instead.
                int c = columnRelative ? column + baseColumn : column;
                if (!columnRelative)
                {
                    sb.Append('$');
                }
                sb.Append(c >= 0 ? ColumnLabel(c) : CalcError.Reference.ToString());
            }
            if (hasRow)
            {
                int r = rowRelative ? row + baseRow : row;
                if (!rowRelative)
                {
                    sb.Append('$');
                }
                sb.Append(r >= 0 ? (r + 1).ToString(CultureInfo.InvariantCulture) : CalcError.Reference.ToString());
            }
        }

        /// <summary>
        /// The letters of a zero-based column index: 0 is A, 25 Z, 26 AA.
        /// </summary>
        internal static string ColumnLabel(int column)
        {
            StringBuilder sb = new StringBuilder();
            // Bijective base 26: 27 becomes 28, (28-1)%26 = 1 gives B, then (28-1)/26 = 1 gives A
            // in front, so 27 is AB.
            for (column++; column > 0; column = (column - 1) / 26)
            {
                sb.Insert(0, (char)('A' + (column - 1) % 26));
            }
            return sb.ToString();
        }

        #endregion
    }
}
