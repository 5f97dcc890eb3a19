using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A formula split into tokens for the formula editor: references (coloured in turn), function names, defined
    /// names and parentheses. <see cref="Accept"/> hands each token to a highlighter.
    /// </summary>
    public class SyntaxHighlight
    {
        private static readonly int[] palette = unchecked(new[] { (int)0xFF0000FF, (int)0xFFFF0000, (int)0xFF800080, (int)0xFF008000, (int)0xFF993300, (int)0xFFFF00FF, (int)0xFF008080 });
        private readonly List<SyntaxHighlightEntry> entries = new List<SyntaxHighlightEntry>();

        public SyntaxHighlight(FormulaEngine engine, string formula, int row, int column)
        {
            Formula = formula ?? string.Empty;
            try
            {
                IsValidFormula = engine.TryParse(Formula, null, row, column, out _);
            }
            catch (System.NullReferenceException)
            {
                // A formula naming sheets or names needs a sheet to parse against; without one it can't be checked.
                IsValidFormula = false;
            }
            Tokenize(engine, row, column);
        }

        public string Formula { get; }

        public bool IsValidFormula { get; }

        public int Count => entries.Count;

        public SyntaxHighlightEntry this[int index] => entries[index];

        public void Accept(ISyntaxHighlighter highlighter)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                var e = entries[i];
                highlighter.Visit(this, ref e);
                entries[i] = e;
            }
        }

        /// <summary>The entry of the function whose argument list holds the character at <paramref name="charIndex"/>, or an empty entry.</summary>
        public SyntaxHighlightEntry GetFunctionEntry(int charIndex)
        {
            int depth = 0;
            for (int i = System.Math.Min(charIndex, Formula.Length) - 1; i >= 0; i--)
            {
                char c = Formula[i];
                if (c == ')') depth++;
                else if (c == '(')
                {
                    if (depth == 0)
                    {
                        foreach (var e in entries)
                            if (e.Function != null && e.CharIndex + e.CharLength == i) return e;
                        return default(SyntaxHighlightEntry);
                    }
                    depth--;
                }
            }
            return default(SyntaxHighlightEntry);
        }

        private void Tokenize(FormulaEngine engine, int row, int column)
        {
            string f = Formula;
            int refs = 0;
            for (int i = 0; i < f.Length;)
            {
                char c = f[i];
                if (c == '"')
                {
                    int j = i + 1;
                    while (j < f.Length && !(f[j] == '"' && (j + 1 >= f.Length || f[j + 1] != '"'))) j += f[j] == '"' ? 2 : 1;
                    i = j + 1;
                    continue;
                }
                if (c == '(' || c == ')')
                {
                    entries.Add(new SyntaxHighlightEntry { CharIndex = i, CharLength = 1, IsParenthesis = true });
                    i++;
                    continue;
                }
                if (char.IsLetter(c) || c == '$' || c == '_' || c == '\'')
                {
                    int j = i;
                    while (j < f.Length && (char.IsLetterOrDigit(f[j]) || f[j] == '$' || f[j] == '_' || f[j] == '.' || f[j] == '!' || f[j] == ':' || f[j] == '\'')) j++;
                    string word = f.Substring(i, j - i);
                    var entry = new SyntaxHighlightEntry { CharIndex = i, CharLength = j - i };
                    RangeReference r = default(RangeReference);
                    if (j < f.Length && f[j] == '(') entry.Function = engine.GetFunction(word);
                    else if (FormulaEngine.TryParseA1Reference(word.Substring(word.LastIndexOf('!') + 1), row, column, ref r))
                    {
                        entry.IsReference = true;
                        entry.IsColorized = true;
                        entry.Reference = r;
                        entry.ArgbColor = palette[refs++ % palette.Length];
                    }
                    else entry.IsDefinedName = true;
                    entries.Add(entry);
                    i = j;
                    continue;
                }
                i++;
            }
        }
    }
}
