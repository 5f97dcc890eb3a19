using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A workbook: its sheets, defined names, styles, tables and pivot caches. Formulas are computed when read,
    /// and every change makes the next read compute them again.
    /// </summary>
    public class Workbook : WorkbookBase, IWorkbook
    {
        private Worksheet activeSheet;
        private int version;

        public Workbook(WorkbookSet workbookSet, string name)
            : base(workbookSet, name)
        {
            Worksheets = new Worksheets(this);
            Names = new Names(this, null);
            Styles = new StyleTable(this);
            Theme = new Theme();
            TableStyles = new TableStyles();
            PivotCaches = new PivotCaches(this);
        }

        public Worksheets Worksheets { get; }

        public Names Names { get; }

        public Styles Styles { get; }

        public Theme Theme { get; private set; }

        /// <summary>Dates count from 1904 rather than 1900.</summary>
        public bool Date1904 { get; set; }

        /// <summary>The options values of this workbook are formatted with.</summary>
        public FormatOptions FormatOptions => Date1904 ? FormatOptions.Date1904 : FormatOptions.None;

        /// <summary>Takes a copy of another theme.</summary>
        public void ApplyTheme(Theme theme)
        {
            if (theme != null) Theme = theme.Clone();
            Invalidate();
        }

        public TableStyles TableStyles { get; }

        public PivotCaches PivotCaches { get; }

        public virtual Worksheet ActiveSheet
        {
            get
            {
                if (activeSheet != null && activeSheet.Workbook == this && Worksheets.IndexOf(activeSheet) >= 0)
                    return activeSheet;
                return Worksheets.Count > 0 ? Worksheets[0] : null;
            }
            set { activeSheet = value; }
        }

        /// <summary>Bumped by every change; computed values older than it are computed again.</summary>
        internal int Version => version;

        internal void Invalidate()
        {
            unchecked { version++; }
        }

        /// <summary>Computes every formula again.</summary>
        public void Calculate()
        {
            Invalidate();
            foreach (Worksheet sheet in Worksheets)
                sheet.CalculateAll();
        }

        /// <summary>The sheet a formula names, without case.</summary>
        internal Worksheet FindSheet(string name)
        {
            foreach (Worksheet s in Worksheets)
                if (string.Equals(s.Name, name, System.StringComparison.OrdinalIgnoreCase))
                    return s;
            return null;
        }

        /// <summary>Rewrites the references of every formula and name pointing at <paramref name="sheet"/> after rows or columns moved.</summary>
        internal void AdjustReferences(Worksheet sheet, bool rows, int index, int count, bool delete)
        {
            foreach (Worksheet s in Worksheets)
                s.AdjustFormulas(sheet, rows, index, count, delete);
            Names.Adjust(sheet, rows, index, count, delete);
            foreach (Worksheet s in Worksheets)
                s.Names.Adjust(sheet, rows, index, count, delete);
            Invalidate();
        }

        #region IWorkbook

        IWorksheet IWorkbook.ActiveSheet => ActiveSheet;

        IWorksheets IWorkbook.Worksheets => Worksheets;

        INames IWorkbook.Names => Names;

        IPivotCaches IWorkbook.PivotCaches => PivotCaches;

        ITableStyles IWorkbook.TableStyles => TableStyles;

        IStyles IWorkbook.Styles => Styles;

        WorkbookSet IWorkbook.WorkbookSet => WorkbookSet;

        #endregion
    }
}
