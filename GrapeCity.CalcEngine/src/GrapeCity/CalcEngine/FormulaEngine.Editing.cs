using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>The formula editor's side of the engine: highlighting, indenting, syntax modes, and reference text.</summary>
    public partial class FormulaEngine
    {
        private static readonly HashSet<string> futureFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ACOT", "ACOTH", "AGGREGATE", "ARABIC", "BASE", "BETA.DIST", "BETA.INV", "BINOM.DIST", "BINOM.INV", "BITAND", "BITLSHIFT",
            "BITOR", "BITRSHIFT", "BITXOR", "CEILING.MATH", "CEILING.PRECISE", "CHISQ.DIST", "CHISQ.INV", "CHISQ.TEST", "COMBINA",
            "CONCAT", "CONFIDENCE.NORM", "CONFIDENCE.T", "COT", "COTH", "COVARIANCE.P", "COVARIANCE.S", "CSC", "CSCH", "DAYS",
            "DECIMAL", "ENCODEURL", "EXPON.DIST", "F.DIST", "F.INV", "F.TEST", "FILTER", "FILTERXML", "FLOOR.MATH", "FLOOR.PRECISE",
            "FORECAST.ETS", "FORECAST.ETS.CONFINT", "FORECAST.ETS.SEASONALITY", "FORECAST.ETS.STAT",
            "FORECAST.LINEAR", "FORMULATEXT", "GAMMA", "GAMMA.DIST", "GAMMA.INV", "GAMMALN.PRECISE", "GAUSS", "HYPGEOM.DIST", "IFNA",
            "IFS", "IMCOSH", "IMCOT", "IMCSC", "IMCSCH", "IMSEC", "IMSECH", "IMSINH", "IMTAN", "ISFORMULA", "ISOWEEKNUM", "LAMBDA", "LET",
            "LOGNORM.DIST", "LOGNORM.INV", "MAXIFS", "MINIFS", "MODE.MULT", "MODE.SNGL", "MUNIT", "NEGBINOM.DIST", "NORM.DIST",
            "NORM.INV", "NORM.S.DIST", "NORM.S.INV", "NUMBERVALUE", "PDURATION", "PERCENTILE.EXC", "PERCENTILE.INC", "PERCENTRANK.EXC",
            "PERCENTRANK.INC", "PERMUTATIONA", "PHI", "POISSON.DIST", "QUARTILE.EXC", "QUARTILE.INC", "RANDARRAY", "RANK.AVG", "RANK.EQ",
            "RRI", "SEC", "SECH", "SEQUENCE", "SHEET", "SHEETS", "SINGLE", "SKEW.P", "SORT", "SORTBY", "STDEV.P", "STDEV.S", "SWITCH",
            "T.DIST", "T.DIST.2T", "T.DIST.RT", "T.INV", "T.INV.2T", "T.TEST", "TEXTJOIN", "UNICHAR", "UNICODE", "UNIQUE", "VALUETOTEXT",
            "VAR.P", "VAR.S", "WEBSERVICE", "WEIBULL.DIST", "XLOOKUP", "XMATCH", "XOR", "Z.TEST",
        };

        private bool isRequiredFullSyntax;
        private bool indexesWrappingEnabled;
        private int strictR1C1Boundary;
        private int importing;
        private int exporting;

        /// <summary>True for the functions newer than the file format's first version (written "_xlfn.NAME" in full syntax).</summary>
        public static bool IsFutureFunction(string name) => name != null && futureFunctions.Contains(name);

        /// <summary>Whether formulas are written in full syntax: newer functions with their "_xlfn." prefix, as files hold them.</summary>
        public bool GetIsRequiredFullSyntax() => isRequiredFullSyntax;

        public void SetIsRequiredFullSyntax(bool value) => isRequiredFullSyntax = value;

        /// <summary>True while formulas are written with their "_xlfn." prefixes (full syntax on, or exporting).</summary>
        internal bool WritesFullSyntax => isRequiredFullSyntax || exporting > 0;

        /// <summary>Whether relative references that run past an edge of the sheet wrap around to the other edge (else #REF!).</summary>
        public bool GetIndexesWrappingEnabled() => indexesWrappingEnabled;

        public void SetIndexesWrappingEnabled(bool value) => indexesWrappingEnabled = value;

        /// <summary>Makes R1C1 references past the sheet's edges errors again (pairs <see cref="UnstrictR1C1Boundary"/>).</summary>
        public void StrictR1C1Boundary() => strictR1C1Boundary = Math.Max(0, strictR1C1Boundary - 1);

        /// <summary>Lets R1C1 relative references past the sheet's edges wrap around (until <see cref="StrictR1C1Boundary"/>).</summary>
        public void UnstrictR1C1Boundary() => strictR1C1Boundary++;

        /// <summary>True while references wrap around the sheet's edges.</summary>
        internal bool WrapsReferences => indexesWrappingEnabled || (strictR1C1Boundary > 0 && !IsA1Reference);

        /// <summary>Marks a file being read (until <see cref="StopImporting"/>): "_xlfn." prefixes are read, names of functions not known are kept.</summary>
        public void StartImporting() => importing++;

        public void StopImporting() => importing = Math.Max(0, importing - 1);

        public bool IsImporting => importing > 0;

        /// <summary>Marks a file being written (until <see cref="StopExportting"/>): formulas are written in full syntax.</summary>
        public void StartExporting() => exporting++;

        public void StopExportting() => exporting = Math.Max(0, exporting - 1);

        public bool IsExporting => exporting > 0;

        /// <summary>The separator of function arguments and array columns.</summary>
        public char ColumnSeparator => ',';

        /// <summary>The separator of array rows.</summary>
        public char RowSeparator => ';';

        /// <summary>The culture numbers and dates in formulas are read and written in.</summary>
        public CultureInfo Culture => CurrentCulture;

        /// <summary>The pieces of a formula written for the cell the engine's context is in (see <see cref="SyntaxHighlight"/>).</summary>
        public SyntaxHighlight Highlight(string formula, bool r1c1)
            => new SyntaxHighlight(this, formula, contextSource, contextRow, contextColumn, r1c1 || !IsA1Reference);

        /// <summary>
        /// Parses formula text in the engine's context; false (and a null expression) on bad syntax unless
        /// <paramref name="throwOnError"/>, which throws FormatException then.
        /// </summary>
        public bool Parse(string formula, out Expression expression, bool throwOnError)
        {
            if (throwOnError)
            {
                expression = Parse(formula, contextSource, contextRow, contextColumn);
                return true;
            }
            return TryParse(formula, contextSource, contextRow, contextColumn, out expression);
        }

        #region reference text

        public static string UnparseA1Reference(CellReference reference) => UnparseA1Reference(new RangeReference(reference, reference));

        public static string UnparseA1Reference(CellReference reference, IReferenceSource source, IReferenceSource otherSource)
            => UnparseA1Reference(new RangeReference(reference, reference), source, otherSource);

        public static string UnparseR1C1Reference(CellReference reference) => UnparseR1C1Reference(new RangeReference(reference, reference));

        public static string UnparseR1C1Reference(CellReference reference, IReferenceSource source, IReferenceSource otherSource)
            => UnparseR1C1Reference(new RangeReference(reference, reference), source, otherSource);

        /// <summary>Appends the A1 text of a reference to <paramref name="sb"/> and gives the text appended.</summary>
        /// <summary>A cell reference in A1 form, appended to <paramref name="sb"/> (and given back).</summary>
        public static string UnparseA1Reference(CellReference reference, StringBuilder sb, IReferenceSource source, IReferenceSource otherSource)
            => UnparseA1Reference(new RangeReference(reference, reference), sb, source, otherSource);

        /// <summary>A cell reference in R1C1 form, appended to <paramref name="sb"/> (and given back).</summary>
        public static string UnparseR1C1Reference(CellReference reference, StringBuilder sb, IReferenceSource source, IReferenceSource otherSource)
            => UnparseR1C1Reference(new RangeReference(reference, reference), sb, source, otherSource);

        public static string UnparseA1Reference(RangeReference reference, StringBuilder sb, IReferenceSource source, IReferenceSource otherSource)
        {
            string text = UnparseA1Reference(reference, source, otherSource);
            sb?.Append(text);
            return text;
        }

        public static string UnparseR1C1Reference(RangeReference reference, StringBuilder sb, IReferenceSource source, IReferenceSource otherSource)
        {
            string text = UnparseR1C1Reference(reference, source, otherSource);
            sb?.Append(text);
            return text;
        }

        /// <summary>Appends a sheet's name as a formula names it ('quoted' when needed) followed by '!'.</summary>
        public static void UnparseReferenceSource(IReferenceSource source, StringBuilder sb)
        {
            if (source == null || sb == null) return;
            sb.Append(FormulaWriter.QuoteSheet(source.Name)).Append('!');
        }

        /// <summary>Appends a table column name as a structured reference writes it ([, ], #, ' escaped with ').</summary>
        public static void AppendTableColumn(string name, StringBuilder sb)
        {
            if (string.IsNullOrEmpty(name) || sb == null) return;
            foreach (char c in name)
            {
                if (c == '[' || c == ']' || c == '#' || c == '\'') sb.Append('\'');
                sb.Append(c);
            }
        }

        #endregion

        #region indenting

        /// <summary>
        /// Lays a formula out over lines so that each line fits <paramref name="width"/> (measured by
        /// <paramref name="measure"/>) and <paramref name="widthLimit"/> characters: a function call too long for its line
        /// puts each argument on a line of its own, indented <paramref name="indentSize"/> spaces a level (4 when 0), with
        /// its closing parenthesis on a line at the call's level. Line breaks are written as Environment.NewLine; the
        /// formula's own breaks are kept.
        /// </summary>
        public string AutoIndent(string formula, int width, Func<string, int> measure, int widthLimit, int indentSize)
        {
            if (string.IsNullOrEmpty(formula)) return formula;
            string text = formula.Replace("\r\n", "\n").Replace('\r', '\n');
            var lines = text.Split('\n');
            int indent = indentSize > 0 ? indentSize : 4;
            var sb = new StringBuilder();
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0) sb.Append(Environment.NewLine);
                string line = lines[i];
                if (Fits(line, width, measure, widthLimit)) { sb.Append(line); continue; }
                int lead = 0;
                while (lead < line.Length && line[lead] == ' ') lead++;
                Layout(sb, line.Substring(lead), lead, indent, width, measure, widthLimit);
            }
            return sb.ToString();
        }

        private static bool Fits(string line, int width, Func<string, int> measure, int widthLimit)
        {
            if (widthLimit > 0 && line.Length > widthLimit) return false;
            if (measure != null && width > 0 && width < int.MaxValue && measure(line) > width) return false;
            return true;
        }

        /// <summary>Writes <paramref name="part"/> at <paramref name="level"/> spaces, breaking the first call that is too long.</summary>
        private static void Layout(StringBuilder sb, string part, int level, int indent, int width, Func<string, int> measure, int widthLimit)
        {
            string pad = new string(' ', level);
            if (Fits(pad + part, width, measure, widthLimit) || !FindCall(part, out int open, out int close, out List<int> commas))
            {
                sb.Append(pad).Append(part);
                return;
            }
            sb.Append(pad).Append(part, 0, open + 1).Append(Environment.NewLine);
            int start = open + 1;
            var cuts = new List<int>(commas) { close };
            for (int k = 0; k < cuts.Count; k++)
            {
                string arg = part.Substring(start, cuts[k] - start).Trim();
                bool last = k == cuts.Count - 1;
                if (arg.Length > 0 || !last)
                {
                    Layout(sb, arg + (last ? string.Empty : ","), level + indent, indent, width, measure, widthLimit);
                    sb.Append(Environment.NewLine);
                }
                start = cuts[k] + 1;
            }
            string rest = close + 1 < part.Length ? part.Substring(close + 1) : string.Empty;
            sb.Append(pad).Append(')');
            if (rest.Length > 0) sb.Append(rest);
        }

        /// <summary>The first function call of a text at its top level: its parentheses and its top-level commas.</summary>
        private static bool FindCall(string text, out int open, out int close, out List<int> commas)
        {
            open = close = -1;
            commas = new List<int>();
            int depth = 0;
            bool inString = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') { inString = !inString; continue; }
                if (inString) continue;
                if (c == '(')
                {
                    if (depth == 0 && open < 0 && i > 0 && (char.IsLetterOrDigit(text[i - 1]) || text[i - 1] == '.' || text[i - 1] == '_'))
                        open = i;
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                    if (depth == 0 && open >= 0) { close = i; return true; }
                }
                else if (c == ',' && depth == 1 && open >= 0) commas.Add(i);
            }
            return false;
        }

        #endregion
    }
}
