/*
 * Turns a formula into highlighting entries in one left-to-right scan, tied to a cell, because A1
 * references are parsed relative to that cell. The constructor strips the '=', asks the engine
 * whether the text parses to set IsValidFormula, and then tokenizes whatever the answer is.
 * Tokenize keeps a stack of frames, one per open parenthesis. Commas close argument spans, and
 * closing a function's frame writes its children and close index back into its entry, then marks
 * LAMBDA and LET parameters. References and table references draw colours from a per-scan
 * dictionary keyed by their text. Entries are structs, so every change is read, modified and
 * written back into the list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The pieces of a formula an editor marks (see <see cref="SyntaxHighlightEntry"/>), found for a cell: references get
    /// colours (the same text the same colour), functions know their arguments, names are told apart from LAMBDA and
    /// LET parameters, and table references give their column.
    /// </summary>
    public class SyntaxHighlight
    {
        /// <summary>
        /// Colours are handed out in this order: the n-th distinct reference text (counting from
        /// zero) gets palette[n % 7], so the eighth distinct text reuses the first colour.
        /// </summary>
        private static readonly int[] palette = unchecked(new[] { (int)0xFF0000FF, (int)0xFFFF0000, (int)0xFF800080, (int)0xFF008000, (int)0xFF993300, (int)0xFFFF00FF, (int)0xFF008080 });
        private readonly List<SyntaxHighlightEntry> entries = new List<SyntaxHighlightEntry>();
        private readonly FormulaEngine engine;
        private readonly IReferenceSource source;
        private readonly bool r1c1;
        /// <summary>
        /// The cell the current entries were built for; Tokenize sets it before scanning because
        /// TryReference parses A1 text against it, and Accept and GetFunctionEntry compare against
        /// it to decide whether to rebuild.
        /// </summary>
        private int row, column;

        /// <summary>
        /// No sheet is given, and R1C1 reading is chosen only when an engine exists and is not in
        /// A1 mode.
        /// </summary>
        public SyntaxHighlight(FormulaEngine engine, string formula, int row, int column)
            : this(engine, formula, null, row, column, engine != null && !engine.IsA1Reference)
        {
        }

        /// <summary>The pieces of <paramref name="formula"/> ('=' optional) written for the cell (row, column) of <paramref name="source"/>.</summary>
        public SyntaxHighlight(FormulaEngine engine, string formula, IReferenceSource source, int row, int column, bool r1c1)
        {
            this.engine = engine;
            this.source = source;
            this.r1c1 = r1c1;
            // A null formula is treated as empty; only one leading '=' is removed, and every entry
            // index counts from the stripped text.
            formula = formula ?? string.Empty;
            Formula = formula.StartsWith("=", StringComparison.Ordinal) ? formula.Substring(1) : formula;
            try
            {
                // With no engine the formula is reported invalid, but tokenizing below still runs,
                // so broken formulas get entries too.
                IsValidFormula = engine != null && engine.TryParse(Formula, source, row, column, out _);
            }
            catch (NullReferenceException)
            {
                // A formula naming sheets or names needs a sheet to parse against; without one it can't be checked.
                IsValidFormula = false;
            }
            Tokenize(row, column);
        }

        /// <summary>The formula without its '='; the entries' indexes count in it.</summary>
        public string Formula { get; }

        public bool IsValidFormula { get; }

        public int Count => entries.Count;

        public SyntaxHighlightEntry this[int index] => entries[index];

        /// <summary>
        /// Each entry is copied, handed to the highlighter by ref, and stored back, so changes the
        /// highlighter makes persist in the list.
        /// </summary>
        public void Accept(ISyntaxHighlighter highlighter)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                var e = entries[i];
                highlighter.Visit(this, ref e);
                entries[i] = e;
            }
        }

        /// <summary>Visits the entries as written for the cell (row, column) (their relative references from there).</summary>
        public void Accept(ISyntaxHighlighter highlighter, int row, int column)
        {
            // Rebuilding also resets colours, because the colour dictionary lives only inside
            // Tokenize.
            if (row != this.row || column != this.column) Tokenize(row, column);
            Accept(highlighter);
        }

        /// <summary>The function whose parentheses hold <paramref name="charIndex"/> (the innermost), or an empty entry.</summary>
        public SyntaxHighlightEntry GetFunctionEntry(int charIndex)
        {
            // The innermost function wins: among entries whose '(' lies strictly before charIndex
            // and whose close index is at or after it, the greatest OpenIndex is kept. In
            // "SUM(1,MAX(2,3))" at index 11, SUM spans 3..14 and MAX spans 9..13, so MAX is
            // returned. Non-function entries carry OpenIndex -1 and never match; default is
            // returned when nothing matches.
            SyntaxHighlightEntry best = default(SyntaxHighlightEntry);
            int bestOpen = -1;
            foreach (var e in entries)
                if (e.OpenIndex >= 0 && e.OpenIndex < charIndex && charIndex <= e.CloseIndex && e.OpenIndex > bestOpen && (e.Function != null || e.CharLength > 0))
                {
                    best = e;
                    bestOpen = e.OpenIndex;
                }
            return best;
        }

        /// <summary>As <see cref="GetFunctionEntry(int)"/>, for the formula written for the cell (row, column).</summary>
        public SyntaxHighlightEntry GetFunctionEntry(int charIndex, int row, int column, bool useCache)
        {
            // With useCache true the existing entries are used even if the cell differs.
            if (!useCache && (row != this.row || column != this.column)) Tokenize(row, column);
            return GetFunctionEntry(charIndex);
        }

        #region tokenizing

        /// <summary>
        /// One frame per open parenthesis: Args collects argument spans and ArgStart is the index
        /// just after the '(' or the last comma.
        /// </summary>
        private sealed class Frame
        {
            public int Entry = -1;          // the function's entry, -1 for plain parentheses
            public int ArgStart;
            public readonly List<SyntaxHighlightEntry> Args = new List<SyntaxHighlightEntry>();
        }

        private void Tokenize(int row, int column)
        {
            this.row = row;
            this.column = column;
            entries.Clear();
            string f = Formula;
            var colours = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var frames = new Stack<Frame>();
            int i = 0;
            while (i < f.Length)
            {
                char c = f[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                // String literal: a doubled quote is an escape and is stepped over by two. Only an
                // unterminated string produces an entry, marked uncompleted and running to the
                // end; in "a""b" the scan stops at index 5 and resumes at 6.
                if (c == '"')
                {
                    int j = i + 1;
                    while (j < f.Length && !(f[j] == '"' && (j + 1 >= f.Length || f[j + 1] != '"'))) j += f[j] == '"' ? 2 : 1;
                    if (j >= f.Length) entries.Add(Piece(i, f.Length - i, new SyntaxHighlightEntry { IsUncompleted = true }));
                    i = Math.Min(f.Length, j + 1);
                    continue;
                }
                // Array constants are skipped whole with no entry; an unmatched '{' skips the rest
                // of the formula.
                if (c == '{')
                {
                    int j = f.IndexOf('}', i);
                    i = j < 0 ? f.Length : j + 1;
                    continue;
                }
                // Error literals such as #N/A are skipped without an entry.
                if (c == '#')
                {
                    int j = i + 1;
                    while (j < f.Length && (char.IsLetterOrDigit(f[j]) || f[j] == '/' || f[j] == '!' || f[j] == '?' || f[j] == '0')) j++;
                    i = j;
                    continue;
                }
                // A bare '(' pushes a frame with no function entry so that its commas split its
                // own spans and not an outer function's; a function's '(' is consumed in Word
                // instead.
                if (c == '(')
                {
                    entries.Add(new SyntaxHighlightEntry { CharIndex = i, CharLength = 1, IsParenthesis = true, OpenIndex = -1 });
                    frames.Push(new Frame { ArgStart = i + 1 });
                    i++;
                    continue;
                }
                if (c == ')')
                {
                    entries.Add(new SyntaxHighlightEntry { CharIndex = i, CharLength = 1, IsParenthesis = true, OpenIndex = -1 });
                    // An unmatched ')' still gets a parenthesis entry but closes nothing.
                    if (frames.Count > 0) CloseFrame(frames.Pop(), i, false);
                    i++;
                    continue;
                }
                // Commas outside any parentheses are skipped; inside, the span from ArgStart to
                // the comma is recorded, spaces included.
                if (c == ',' && frames.Count > 0)
                {
                    var frame = frames.Peek();
                    frame.Args.Add(new SyntaxHighlightEntry { CharIndex = frame.ArgStart, CharLength = i - frame.ArgStart, OpenIndex = -1 });
                    frame.ArgStart = i + 1;
                    i++;
                    continue;
                }
                // A run starting with a digit may be a row range: "1:3" holds a colon after its
                // first character and is not followed by a letter or '.', so it is tried as a
                // reference. Otherwise the scan continues as a number, so "1.5E+3" is consumed
                // whole.
                if (char.IsDigit(c))
                {
                    int j = i;
                    while (j < f.Length && (char.IsDigit(f[j]) || f[j] == '$' || f[j] == ':')) j++;
                    string word = f.Substring(i, j - i);
                    if (word.IndexOf(':') > 0 && (j >= f.Length || !(char.IsLetter(f[j]) || f[j] == '.')) && TryReference(word, out var rows))
                    {
                        AddReference(i, j, word, rows, null, null, false, colours);
                        i = j;
                        continue;
                    }
                    while (j < f.Length && (char.IsLetterOrDigit(f[j]) || f[j] == '.' || ((f[j] == '+' || f[j] == '-') && (f[j - 1] == 'E' || f[j - 1] == 'e')))) j++;
                    i = j;
                    continue;
                }
                // Names, cell references, sheet-prefixed references, functions and table
                // references all start with one of these characters.
                if (char.IsLetter(c) || c == '$' || c == '_' || c == '\\' || c == '\'' || c == '[')
                {
                    i = Word(i, frames, colours);
                    continue;
                }
                // Operators and other single characters produce no entry.
                i++;
            }
            // Functions left open: their last argument runs to the end and they are marked uncompleted.
            while (frames.Count > 0) CloseFrame(frames.Pop(), f.Length, true);
        }

        /// <summary>
        /// Trailing whitespace is folded into the entry: CharLength includes it and
        /// SuffixWhitespace counts it, while leading whitespace is only counted in
        /// PrefixWhitespace. For "A1  + B1", Piece(0, 2) gives CharLength 4 with SuffixWhitespace
        /// 2, so the bare text is Substring(CharIndex, CharLength - SuffixWhitespace).
        /// </summary>
        private SyntaxHighlightEntry Piece(int start, int length, SyntaxHighlightEntry entry)
        {
            string f = Formula;
            int before = 0;
            while (start - before - 1 >= 0 && char.IsWhiteSpace(f[start - before - 1])) before++;
            int after = 0;
            while (start + length + after < f.Length && char.IsWhiteSpace(f[start + length + after])) after++;
            entry.CharIndex = start;
            entry.CharLength = length + after;
            entry.PrefixWhitespace = before;
            entry.SuffixWhitespace = after;
            // An OpenIndex left at 0 on a non-function entry means it was never set, so it becomes
            // -1 and the entry is ignored by GetFunctionEntry.
            entry.OpenIndex = entry.OpenIndex == 0 && entry.Function == null ? -1 : entry.OpenIndex;
            return entry;
        }

        private void CloseFrame(Frame frame, int closeIndex, bool uncompleted)
        {
            string f = Formula;
            // The last argument is added when there is any text before the close or an earlier
            // comma: "F()" gets no arguments, while "F(1,)" ends with an empty one.
            if (closeIndex > frame.ArgStart || frame.Args.Count > 0 || f.Substring(frame.ArgStart, Math.Max(0, closeIndex - frame.ArgStart)).Trim().Length > 0)
                frame.Args.Add(new SyntaxHighlightEntry { CharIndex = frame.ArgStart, CharLength = Math.Max(0, closeIndex - frame.ArgStart), OpenIndex = -1 });
            // Plain parentheses keep their spans to themselves; only a function's entry receives
            // children, its close index (the ')' or the formula's end) and its uncompleted flag.
            if (frame.Entry < 0) return;
            var e = entries[frame.Entry];
            e.CloseIndex = closeIndex;
            e.IsUncompleted = uncompleted;
            e.SetChildren(frame.Args.ToArray());
            entries[frame.Entry] = e;
            // Inner frames close first, so every entry inside this function already exists when
            // parameters are marked.
            MarkParameters(e, frame);
        }

        /// <summary>The names LAMBDA takes and LET defines are parameters inside the function, not names of the workbook.</summary>
        private void MarkParameters(SyntaxHighlightEntry function, Frame frame)
        {
            string name = function.Function?.Name ?? Formula.Substring(function.CharIndex, function.CharLength - function.SuffixWhitespace);
            bool lambda = string.Equals(name, "LAMBDA", StringComparison.OrdinalIgnoreCase);
            bool let = string.Equals(name, "LET", StringComparison.OrdinalIgnoreCase);
            if (!lambda && !let) return;
            var parameters = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The final argument is the body and is never a parameter; for LET the odd positions
            // are values. In LET(x,1,y,2,x+y), positions 0 and 2 give {x, y}.
            for (int a = 0; a < frame.Args.Count - 1; a++)
            {
                if (let && a % 2 == 1) continue;
                string p = Formula.Substring(frame.Args[a].CharIndex, frame.Args[a].CharLength).Trim();
                if (p.Length > 0) parameters.Add(p);
            }
            // Any non-function, non-parenthesis entry strictly inside the parentheses whose text
            // matches a parameter, ignoring case, loses its name and reference meaning and its
            // colour, even if it would otherwise read as a cell reference.
            for (int k = 0; k < entries.Count; k++)
            {
                var e = entries[k];
                if (e.CharIndex <= function.OpenIndex || e.CharIndex >= function.CloseIndex || e.Function != null || e.IsParenthesis) continue;
                string text = Formula.Substring(e.CharIndex, e.CharLength - e.SuffixWhitespace);
                if (!parameters.Contains(text)) continue;
                e.IsParameter = true;
                e.IsDefinedName = false;
                e.IsEvaluatedName = false;
                e.IsReference = false;
                e.IsColorized = false;
                e.Reference = RangeReference.Empty;
                entries[k] = e;
            }
        }

        /// <summary>Reads a name, a reference (with sheets), a function name or a table reference from <paramref name="i"/>.</summary>
        private int Word(int i, Stack<Frame> frames, Dictionary<string, int> colours)
        {
            string f = Formula;
            int start = i;
            string firstSheet = null, lastSheet = null;
            // A sheet prefix: 'Sheet 1'! or Sheet1! or Sheet1:Sheet3!
            int j = i;
            // Quoted sheet prefix: doubled quotes are unescaped. If no '!' follows, the quoted
            // text is skipped with no entry.
            if (f[j] == '\'')
            {
                int k = j + 1;
                while (k < f.Length && !(f[k] == '\'' && (k + 1 >= f.Length || f[k + 1] != '\''))) k += f[k] == '\'' ? 2 : 1;
                if (k + 1 < f.Length && f[k + 1] == '!')
                {
                    // "Sheet1:Sheet3" is split at its first colon into the first and last sheets
                    // of a 3-D reference.
                    ParseSheets(f.Substring(j + 1, k - j - 1).Replace("''", "'"), out firstSheet, out lastSheet);
                    i = k + 2;
                }
                else return k + 1;
            }
            else
            {
                int k = j;
                while (k < f.Length && (char.IsLetterOrDigit(f[k]) || f[k] == '_' || f[k] == '.' || f[k] == ':' || f[k] == '$' || f[k] == '\\')) k++;
                if (k < f.Length && f[k] == '!')
                {
                    ParseSheets(f.Substring(j, k - j), out firstSheet, out lastSheet);
                    i = k + 1;
                }
            }
            int bodyStart = i;
            int end = i;
            while (end < f.Length && (char.IsLetterOrDigit(f[end]) || f[end] == '$' || f[end] == '_' || f[end] == '.' || f[end] == ':' || f[end] == '\\' || f[end] == '?')) end++;
            string body = f.Substring(bodyStart, end - bodyStart);
            // A table reference: Table1[...] or [@Column] / [Column] inside a table.
            if (end < f.Length && f[end] == '[')
                return StructuredReference(start, body, end, colours);
            int after = end;
            while (after < f.Length && char.IsWhiteSpace(f[after])) after++;
            // A function needs no sheet prefix and a '(' after optional spaces. The two recognised
            // prefixes are dropped only for lookup, so the entry still spans the written text; an
            // unknown name leaves Function null but keeps the entry. Frame.Entry points two back
            // to the function entry, past its parenthesis entry.
            if (firstSheet == null && after < f.Length && f[after] == '(' && body.Length > 0)
            {
                string name = body.StartsWith("_xlfn.", StringComparison.OrdinalIgnoreCase) ? body.Substring(6) : body.StartsWith("_xlws.", StringComparison.OrdinalIgnoreCase) ? body.Substring(6) : body;
                var entry = Piece(start, end - start, new SyntaxHighlightEntry { Function = engine?.GetFunction(name), OpenIndex = after, CloseIndex = f.Length });
                entries.Add(entry);
                entries.Add(new SyntaxHighlightEntry { CharIndex = after, CharLength = 1, IsParenthesis = true, OpenIndex = -1 });
                frames.Push(new Frame { Entry = entries.Count - 2, ArgStart = after + 1 });
                return after + 1;
            }
            // A '#' right after a reference marks a spilled range such as A1#, and it is included
            // in the entry's span.
            bool spilled = end < f.Length && f[end] == '#';
            if (body.Length > 0 && TryReference(body, out var reference))
            {
                IReferenceSource first = null, last = null;
                if (firstSheet != null)
                {
                    first = source?.FindSource(firstSheet);
                    // A single sheet serves as both first and last source; without a sheet to
                    // search, both stay null.
                    last = lastSheet != null ? source?.FindSource(lastSheet) : first;
                }
                // The colour key is the written text, including any sheet prefix and excluding
                // '#': "a1" and "A1" share a colour, while "Sheet1!A1" and "A1" do not.
                AddReference(start, spilled ? end + 1 : end, f.Substring(start, end - start), reference, first, last, spilled, colours);
                return spilled ? end + 1 : end;
            }
            // An empty body, such as a lone '$', still advances at least one character so the scan
            // always moves on.
            if (body.Length == 0) return Math.Max(end, start + 1);
            if (firstSheet == null && (string.Equals(body, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(body, "FALSE", StringComparison.OrdinalIgnoreCase)))
                return end;
            // Any other word is a defined name; it is flagged as evaluated only when the named
            // sheet, or the formula's own sheet, finds it.
            var nameEntry = new SyntaxHighlightEntry { IsDefinedName = true, OpenIndex = -1 };
            IReferenceSource nameSource = null;
            var lookup = firstSheet != null ? source?.FindSource(firstSheet) : source;
            if (lookup != null && lookup.FindName(body, out nameSource) != null)
                nameEntry.IsEvaluatedName = true;
            if (firstSheet != null) { nameEntry.FirstSource = lookup; nameEntry.LastSource = lookup; }
            entries.Add(Piece(start, end - start, nameEntry));
            return end;
        }

        private int StructuredReference(int start, string table, int open, Dictionary<string, int> colours)
        {
            string f = Formula;
            int depth = 0, k = open;
            // The scan tracks bracket depth, and a quote escapes the next character. Without a
            // matching ']' the reference runs to the end and is marked uncompleted.
            for (; k < f.Length; k++)
            {
                if (f[k] == '\'' && k + 1 < f.Length) { k++; continue; }
                if (f[k] == '[') depth++;
                else if (f[k] == ']' && --depth == 0) break;
            }
            bool complete = k < f.Length;
            int end = complete ? k + 1 : f.Length;
            string inner = f.Substring(open + 1, Math.Max(0, (complete ? k : f.Length) - open - 1));
            // A '[' inside the brackets means the two-bracket form; the field is the last part not
            // starting with '#'. "Table1[[#This Row],[Price]]" gives Price, "[@Qty]" gives Qty,
            // and "Table1[#Headers]" gives no field.
            bool two = inner.StartsWith("[", StringComparison.Ordinal) || inner.IndexOf('[') >= 0;
            string field = inner;
            if (two)
            {
                // [[#This Row],[Column]] or [[Column1]:[Column2]]: the last bracketed part that is not an item specifier.
                field = null;
                foreach (var part in inner.Split(new[] { '[', ']', ',', ':' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string p = part.Trim();
                    if (p.Length > 0 && p[0] != '#') field = p;
                }
            }
            else if (field.StartsWith("@", StringComparison.Ordinal)) field = field.Substring(1);
            if (field != null && field.StartsWith("#", StringComparison.Ordinal)) field = null;
            string key = f.Substring(start, end - start);
            // Table references share the colour dictionary with cell references, keyed by their
            // full text including the table name.
            if (!colours.TryGetValue(key, out int colour)) colours[key] = colour = palette[colours.Count % palette.Length];
            entries.Add(Piece(start, end - start, new SyntaxHighlightEntry
            {
                IsStructureReference = true,
                IsFieldName = field != null,
                FieldName = field,
                EncodeType = two ? EncodeType.TwoBrackets : EncodeType.OneBracket,
                IsColorized = true,
                ArgbColor = colour,
                IsUncompleted = !complete,
                OpenIndex = -1,
            }));
            return end;
        }

        private static void ParseSheets(string text, out string first, out string last)
        {
            int colon = text.IndexOf(':');
            // Only a colon after the first character splits the text into two sheets; otherwise
            // the whole text is a single sheet.
            if (colon > 0) { first = text.Substring(0, colon); last = text.Substring(colon + 1); }
            else { first = text; last = null; }
        }

        private bool TryReference(string text, out RangeReference reference)
        {
            reference = default(RangeReference);
            // R1C1 text is parsed without the cell, while A1 text is parsed against the row and
            // column fields set by Tokenize.
            if (r1c1) return FormulaEngine.TryParseR1C1Reference(text, ref reference);
            return FormulaEngine.TryParseA1Reference(text, row, column, ref reference);
        }

        private void AddReference(int start, int end, string text, RangeReference reference, IReferenceSource first, IReferenceSource last, bool spilled, Dictionary<string, int> colours)
        {
            // A text seen before reuses its colour; a new text takes the next palette slot,
            // counted over all distinct keys so far.
            if (!colours.TryGetValue(text, out int colour)) colours[text] = colour = palette[colours.Count % palette.Length];
            entries.Add(Piece(start, end - start, new SyntaxHighlightEntry
            {
                IsReference = true,
                IsColorized = true,
                Reference = reference,
                ArgbColor = colour,
                FirstSource = first,
                LastSource = last,
                IsSpilledCell = spilled,
                OpenIndex = -1,
            }));
        }

        #endregion
    }
}
