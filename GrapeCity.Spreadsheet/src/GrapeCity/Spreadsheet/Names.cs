using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The defined names of a workbook (Sheet is null) or of one sheet.</summary>
    public sealed class Names : INames
    {
        private readonly List<DefinedName> items = new List<DefinedName>();

        internal Names(Workbook workbook, Worksheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
        }

        internal Workbook Workbook { get; }

        internal Worksheet Sheet { get; }

        internal Worksheet ContextSheet => Sheet ?? (Workbook.Worksheets.Count > 0 ? Workbook.Worksheets[0] : null);

        public int Count => items.Count;

        public DefinedName this[string name] => Find(name);

        /// <summary>The name as seen from a sheet: the sheet's own name of that text, else the workbook's.</summary>
        public DefinedName this[string name, Worksheet scope] => scope?.Names.Find(name) ?? Workbook.Names.Find(name);

        public DefinedName Find(string name) => items.Find(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds (or redefines) a name; <paramref name="refersTo"/> is a formula such as "=Sheet1!$B$1".</summary>
        public DefinedName Add(string name, string refersTo)
        {
            if (!IsValidName(name))
                throw new ArgumentException("Not a valid name: " + name, nameof(name));
            var expr = Parse(refersTo);
            var n = Find(name);
            if (n != null) n.Expression = expr;
            else items.Add(n = new DefinedName(this, name, expr));
            Workbook.Invalidate();
            return n;
        }

        /// <summary>
        /// Adds (or redefines) a name with a comment; relative references in <paramref name="refersTo"/> count from cell
        /// (<paramref name="baseRow"/>, <paramref name="baseColumn"/>); <paramref name="scope"/> (null: these names) is unused here.
        /// </summary>
        public DefinedName Add(string name, string refersTo, string comment, int baseRow, int baseColumn, Worksheet scope)
        {
            if (!IsValidName(name))
                throw new ArgumentException("Not a valid name: " + name, nameof(name));
            var expr = Workbook.FormulaEngine.Parse(refersTo, ContextSheet, baseRow, baseColumn);
            var n = Find(name);
            if (n != null) n.Expression = expr;
            else items.Add(n = new DefinedName(this, name, expr));
            n.Comment = comment;
            Workbook.Invalidate();
            return n;
        }

        /// <summary>The name, or null.</summary>
        public DefinedName Get(string name) => Find(name);

        public void Clear() => items.Clear();

        /// <summary>
        /// The names of the scopes asked for: <see cref="FilterScopes.Workbook"/> the workbook's, <see cref="FilterScopes.Worksheet"/>
        /// this sheet's (of a workbook: every sheet's), <see cref="FilterScopes.WorkbookAndAllWorksheets"/> both of every sheet,
        /// <see cref="FilterScopes.All"/> those seen from here (a workbook's and every sheet's; a sheet's, with the workbook's when
        /// <paramref name="includeWorkbook"/> or <see cref="FilterOptions.Workbook"/>). Hidden names are left out, and
        /// <paramref name="options"/> keeps only names whose formula holds a cell reference (ContainsCell) or refers to
        /// anything but an error (RefersTo); the lists hold defined names only (DefinedNameOnly: tables are never among them).
        /// </summary>
        public IName[] GetNames(FilterOptions options, FilterScopes scopes, bool includeWorkbook)
        {
            var sources = new List<Names>();
            var sheets = new List<Names>();
            foreach (var sheet in Workbook.Worksheets) sheets.Add(sheet.Names);
            switch (scopes)
            {
                case FilterScopes.Workbook: sources.Add(Workbook.Names); break;
                case FilterScopes.Worksheet: if (Sheet == null) sources.AddRange(sheets); else sources.Add(this); break;
                case FilterScopes.WorkbookAndAllWorksheets: sources.Add(Workbook.Names); sources.AddRange(sheets); break;
                default:
                    sources.Add(this);
                    if (Sheet == null) sources.AddRange(sheets);
                    else if (includeWorkbook || (options & FilterOptions.Workbook) != 0) sources.Add(Workbook.Names);
                    break;
            }
            var list = new List<IName>();
            foreach (var names in sources)
                foreach (var n in names.items)
                    if (!n.Hidden && Passes(n, options)) list.Add(n);
            return list.ToArray();
        }

        private static bool Passes(DefinedName n, FilterOptions options)
        {
            if ((options & FilterOptions.RefersTo) != 0 && (n.Expression == null || n.Expression is ErrorExpression)) return false;
            if ((options & FilterOptions.ContainsCell) != 0)
            {
                bool cell = false;
                n.Expression?.Rewrite(r => { cell = true; return r; });
                if (!cell) return false;
            }
            return true;
        }

        internal Expression Parse(string refersTo) => Workbook.FormulaEngine.Parse(refersTo, ContextSheet, 0, 0);

        internal void Remove(DefinedName name)
        {
            if (items.Remove(name)) Workbook.Invalidate();
        }

        internal void Adjust(Worksheet target, bool rows, int index, int count, bool delete, int bandStart = -1, int bandEnd = -1)
        {
            var context = ContextSheet;
            if (context == null) return;
            foreach (var n in items)
                n.Expression = ReferenceAdjuster.Adjust(n.Expression, context, target, 0, 0, 0, 0, rows, index, count, delete, bandStart, bandEnd);
        }

        /// <summary>A name starts with a letter, '_' or '\', holds no spaces, and is not a cell address or TRUE/FALSE.</summary>
        public static bool IsValidName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            if (!(char.IsLetter(name[0]) || name[0] == '_' || name[0] == '\\')) return false;
            foreach (char c in name)
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '\\')) return false;
            RangeReference r = default(RangeReference);
            if (FormulaEngine.TryParseA1Reference(name, 0, 0, ref r) || FormulaEngine.TryParseR1C1Reference(name, ref r)) return false;
            return !string.Equals(name, "TRUE", StringComparison.OrdinalIgnoreCase) && !string.Equals(name, "FALSE", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// After cells were pasted from <paramref name="source"/> into the block (row, column, rowCount x columnCount) of this sheet:
        /// each name the pasted formulas use that the source sheet defines for itself and this sheet does not is defined here too,
        /// its references staying on the source sheet.
        /// </summary>
        public void CreateCustomNameWhenClipBoardPaste(int row, int column, int rowCount, int columnCount, Worksheet source)
        {
            if (Sheet == null || source == null || source == Sheet) return;
            foreach (var cell in Sheet.FormulaCellsIn(row, column, rowCount, columnCount))
                CopySheetNames(cell.formula, source);
        }

        private void CopySheetNames(Expression e, Worksheet source)
        {
            switch (e)
            {
                case NameExpression n:
                    var def = source.Names.Find(n.Name);
                    if (def == null || Find(n.Name) != null) return;
                    var expr = def.Expression?.Rewrite(r => r.SheetName == null ? new ReferenceExpression(r.Reference, source.Name) : r);
                    items.Add(new DefinedName(this, def.Name, expr) { Comment = def.Comment, Hidden = def.Hidden });
                    Workbook.Invalidate();
                    CopySheetNames(def.Expression, source);
                    break;
                case ParenthesesExpression p: CopySheetNames(p.Inner, source); break;
                case OperatorExpression o: CopySheetNames(o.Left, source); CopySheetNames(o.Right, source); break;
                case FunctionExpression f:
                    foreach (var a in f.Arguments) CopySheetNames(a, source);
                    break;
                case CallExpression call:
                    CopySheetNames(call.Callee, source);
                    foreach (var a in call.Arguments) CopySheetNames(a, source);
                    break;
            }
        }

        IName INames.this[string name] => Find(name);

        IName INames.this[string name, IWorksheet scope] => this[name, scope as Worksheet];

        IName INames.Add(string name, string refersTo) => Add(name, refersTo);

        public IEnumerator<IName> GetEnumerator()
        {
            foreach (var n in items) yield return n;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
