using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A workbook: its sheets, defined names, styles and theme, tables and pivot caches, protection and document
    /// properties. Formulas are computed when read, and every change makes the next read compute them again.
    /// </summary>
    public partial class Workbook : WorkbookBase, IWorkbook
    {
        private Worksheet activeSheet;
        private int version;
        private readonly List<Worksheet> selected = new List<Worksheet>();
        private readonly List<SlicerCache> slicerCaches = new List<SlicerCache>();

        public Workbook(WorkbookSet workbookSet, string name)
            : this(workbookSet, name, false)
        {
        }

        /// <summary>The factory making the workbook's parts (its set's, or the plain one).</summary>
        public SpreadsheetFactoryBridge Factory => WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance;

        /// <summary>A workbook; <paramref name="legacyMode"/> keeps the earlier grid's style behaviour.</summary>
        public Workbook(WorkbookSet workbookSet, string name, bool legacyMode)
            : base(workbookSet, name)
        {
            LegacyMode = legacyMode;
            Worksheets = new Worksheets(this);
            names = new Names(this, null);
            var factory = workbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance;
            Styles = factory.GetStyles(this, legacyMode) ?? new StyleTable(this);
            Theme = new Theme();
            TableStyles = new TableStyles();
            PivotCaches = new PivotCaches(this);
            CompatibleFeatures = new CompatibleFeatures();
            BuiltinDocumentProperties = new DocumentProperties { Created = DateTime.Now, LastModified = DateTime.Now };
            CustomDocumentProperties = new CustomDocumentProperties();
            Colors = new WorkbookColors();
            SheetTabRatio = 0.6;
        }

        private readonly Names names;

        public bool LegacyMode { get; }

        /// <summary>True while cells of this workbook are cut (not copied) to be pasted.</summary>
        public bool IsClipboardCutting => WorkbookSet?.CutCopyMode == CutCopyMode.Cut && WorkbookSet.CopyingWorkbook == this;

        public Worksheets Worksheets { get; }

        public override Names Names => names;

        public Styles Styles { get; }

        public Theme Theme { get; private set; }

        public TableStyles TableStyles { get; }

        public PivotCaches PivotCaches { get; }

        public CompatibleFeatures CompatibleFeatures { get; }

        /// <summary>How the workbook behaves when the user edits and pastes.</summary>
        public WorkbookFeatures Features { get; } = new WorkbookFeatures();

        public DocumentProperties BuiltinDocumentProperties { get; set; }

        public IDocumentProperties CustomDocumentProperties { get; }

        public IColorPalette Colors { get; }

        /// <summary>The file the workbook was opened from or saved to, or null.</summary>
        public string FullName { get; set; }

        /// <summary>The folder of <see cref="FullName"/>.</summary>
        public string Path => string.IsNullOrEmpty(FullName) ? null : System.IO.Path.GetDirectoryName(FullName);

        /// <summary>Dates count from 1904 rather than 1900.</summary>
        public bool Date1904 { get; set; }

        /// <summary>The options values of this workbook are formatted with.</summary>
        public FormatOptions FormatOptions => Date1904 ? FormatOptions.Date1904 : FormatOptions.None;

        /// <summary>The share of the window width the sheet tabs take (0..1).</summary>
        public double SheetTabRatio { get; set; }

        public WorkbookLocks Locks { get; private set; }

        public ProtectionMode Protection => Locks == WorkbookLocks.None ? ProtectionMode.None : ProtectionMode.Sheet;

        public bool ProtectStructure => (Locks & WorkbookLocks.LockStructure) != 0;

        /// <summary>The threaded comment being edited, or null.</summary>
        public ICommentThreaded EditingCommentThreaded { get; set; }

        /// <summary>The comment the mouse is over, or null.</summary>
        public object HoverComment { get; set; }

        public string[] LinkSources => new string[0];

        /// <summary>The active sheet when it is a chart sheet, else the chart selected on the active sheet, else null.</summary>
        public IChart ActiveChart
        {
            get
            {
                var sheet = ActiveSheet;
                if (sheet == null) return null;
                return sheet.Type == WorksheetType.ChartSheet ? sheet : sheet.FindChart(true);
            }
        }

        #region protection

        /// <summary>Protects the workbook with the locks; false (nothing changed) when it is protected under another password.</summary>
        public bool Protect(WorkbookLocks locks, string password)
        {
            if (Locks != WorkbookLocks.None && !string.IsNullOrEmpty(ProtectionPassword) && ProtectionPassword != password) return false;
            Locks = locks;
            ProtectionPassword = password;
            WorkbookSet?.NotifyState(new WorkbookStateEventArgs { DocumentProperties = true });
            return true;
        }

        /// <summary>Removes the protection when the password matches; true when unprotected.</summary>
        public bool Unprotect(string password)
        {
            if (!string.IsNullOrEmpty(ProtectionPassword) && ProtectionPassword != password) return false;
            Locks = WorkbookLocks.None;
            ProtectionPassword = null;
            return true;
        }

        internal string ProtectionPassword { get; private set; }

        #endregion

        #region sheets

        public ISheets Sheets => new SheetCollection(this);

        public override Worksheet ActiveSheet
        {
            get
            {
                if (activeSheet != null && activeSheet.Workbook == this && Worksheets.IndexOf(activeSheet) >= 0)
                    return activeSheet;
                return Worksheets.Count > 0 ? Worksheets[0] : null;
            }
            set
            {
                if (value == activeSheet) return;
                var ui = WorkbookSet?.UIManager;
                if (value != null && ui != null && !ui.NotifyBeforeActivateSheet(value)) return;
                activeSheet = value;
                if (value != null && !selected.Contains(value))
                {
                    selected.Clear();
                    selected.Add(value);
                }
                if (value != null)
                {
                    OnSheetActivate(value);
                    ui?.NotifyAfterActivateSheet(value);
                }
            }
        }

        public virtual int ActiveSheetIndex
        {
            get => ActiveSheet == null ? -1 : Worksheets.IndexOf(ActiveSheet);
            set => ActiveSheet = value >= 0 && value < Worksheets.Count ? Worksheets[value] : null;
        }

        /// <summary>Called when a sheet became active.</summary>
        public virtual void OnSheetActivate(ISheet sheet)
        {
        }

        /// <summary>The selected sheets (the tabs selected together); at least the active sheet.</summary>
        public ISheets SelectedSheets
        {
            get
            {
                selected.RemoveAll(s => Worksheets.IndexOf(s) < 0);
                if (selected.Count == 0 && ActiveSheet != null) selected.Add(ActiveSheet);
                return new SheetCollection(this, selected.ToArray());
            }
        }

        public bool ContainsMultipleSelectedWorksheets => SelectedSheets.Count > 1;

        /// <summary>Selects sheets; <paramref name="replace"/> drops the selection first.</summary>
        public void Select(bool replace, params Worksheet[] sheets)
        {
            if (replace) selected.Clear();
            foreach (var s in sheets)
                if (s != null && !selected.Contains(s)) selected.Add(s);
            foreach (Worksheet s in Worksheets) s.View.TabSelected = selected.Contains(s);
        }

        /// <summary>The sheet a formula names, without case.</summary>
        internal Worksheet FindSheet(string name)
        {
            foreach (Worksheet s in Worksheets)
                if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
                    return s;
            return null;
        }

        #endregion

        #region tables and names

        /// <summary>The table of that name on any sheet, or null.</summary>
        public Table GetTable(string name)
        {
            foreach (Worksheet s in Worksheets)
            {
                var t = s.Tables.FindByName(name);
                if (t != null) return t;
            }
            return null;
        }

        public bool ContainsDefinedName()
        {
            if (Names.Count > 0) return true;
            foreach (Worksheet s in Worksheets) if (s.Names.Count > 0) return true;
            return false;
        }

        public ISlicerCaches SlicerCaches => new SlicerCacheCollection(slicerCaches);

        internal List<SlicerCache> SlicerCacheList => slicerCaches;

        #endregion

        /// <summary>The ranges being copied in this workbook (the clipboard copy under way), or none.</summary>
        public WorksheetReference[] CopyingRanges => WorkbookSet?.CopyingWorkbook == this ? WorkbookSet.CopyingRanges : new WorksheetReference[0];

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

        /// <summary>Takes a copy of another theme.</summary>
        public void ApplyTheme(Theme theme)
        {
            if (theme != null) Theme = theme.Clone();
            Invalidate();
        }

        /// <summary>Empties the workbook: one new sheet, no names, default styles kept.</summary>
        public virtual void Reset()
        {
            foreach (var s in new List<Worksheet>(Worksheets)) Worksheets.Remove(s);
            Names.Clear();
            Worksheets.Add();
            activeSheet = null;
            selected.Clear();
            BuiltinDocumentProperties = new DocumentProperties { Created = DateTime.Now, LastModified = DateTime.Now };
            Invalidate();
        }

        /// <summary>Takes the workbook out of its set (discarding it when <paramref name="dispose"/>).</summary>
        public void Close(bool saveChanges, string fileName, bool dispose)
        {
            WorkbookSet?.Workbooks.Remove(this, dispose);
        }

        /// <summary>Rewrites the references of every formula and name pointing at <paramref name="sheet"/> after rows or columns moved (within a band only: see <see cref="Worksheet.AdjustFormulas"/>).</summary>
        internal void AdjustReferences(Worksheet sheet, bool rows, int index, int count, bool delete, int bandStart = -1, int bandEnd = -1)
        {
            foreach (Worksheet s in Worksheets)
                s.AdjustFormulas(sheet, rows, index, count, delete, bandStart, bandEnd);
            Names.Adjust(sheet, rows, index, count, delete, bandStart, bandEnd);
            foreach (Worksheet s in Worksheets)
                s.Names.Adjust(sheet, rows, index, count, delete, bandStart, bandEnd);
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

        public override string ToString() => Name;
    }
}
