using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A set of workbooks that may refer to each other, with their shared calculation settings, culture, clipboard
    /// state, command manager and the UI manager the host registered.
    /// </summary>
    public class WorkbookSet : IWorkbookSet
    {
        private readonly List<string[]> customLists = new List<string[]>();
        private UIManager uiManager;
        private CommandManager commandManager;
        private int batching;

        public WorkbookSet()
            : this(CultureInfo.CurrentCulture)
        {
        }

        public WorkbookSet(CultureInfo culture)
            : this(null, culture, false)
        {
        }

        /// <summary>A set whose objects <paramref name="factory"/> makes; <paramref name="attachCulture"/> makes formulas read and write in the culture.</summary>
        public WorkbookSet(SpreadsheetFactoryBridge factory, CultureInfo culture, bool attachCulture)
        {
            Factory = factory ?? DefaultSpreadsheetFactory.Instance;
            Culture = culture ?? CultureInfo.CurrentCulture;
            AttachCulture = attachCulture;
            Workbooks = new Workbooks(this);
            CalculationEngine = new CalculationEngine(this);
            ColorManager = new ColorManager();
            LanguagePackage = LanguagePackage.English;
            foreach (var list in DefaultCustomLists(Culture)) customLists.Add(list);
        }

        public SpreadsheetFactoryBridge Factory { get; }

        public Workbooks Workbooks { get; }

        IWorkbooks IWorkbookSet.Workbooks => Workbooks;

        public CalculationEngine CalculationEngine { get; }

        public CultureInfo Culture { get; set; }

        /// <summary>True when formulas read and write in <see cref="Culture"/> (its separators and function names).</summary>
        public bool AttachCulture { get; }

        public Behaviors DefaultBehaviors { get; set; }

        public ColorManager ColorManager { get; }

        public LanguagePackage LanguagePackage { get; set; }

        /// <summary>The localizer of the messages the model shows (the built-in English texts when not set).</summary>
        public Localizer Localizer
        {
            get => Localizer.Current;
            set => Localizer.Current = value;
        }

        /// <summary>The name of the user, written as author of comments.</summary>
        public string UserName { get; set; } = Environment.UserName;

        /// <summary>The workbook the user works in; the base gives the first one.</summary>
        /// <summary>
        /// Reads an .xlsx file into the workbook <paramref name="context"/> gives (the active one by default): its sheets, values and,
        /// unless <paramref name="valuesOnly"/>, formulas. The result tells why a file did not open (a compound file, .xls or encrypted, is of an incorrect format for this reader).
        /// </summary>
        public IO.OpenXml.OpenResult Load(System.IO.Stream stream, IO.OpenXml.ImportContext context, bool valuesOnly)
            => IO.OpenXml.XlsxReader.Read(stream, context ?? new IO.OpenXml.ImportContext(null), this, valuesOnly);

        public Workbook ActiveWorkbook => GetActiveWorkbook() ?? (Workbooks.Count > 0 ? Workbooks[0] : null);

        #region UI and commands

        /// <summary>The UI manager the host registered (told of state changes), or null.</summary>
        public UIManager UIManager => uiManager;

        public void RegisterUIManager(UIManager manager)
        {
            uiManager = manager;
            if (manager != null) manager.WorkbookSet = this;
        }

        /// <summary>Runs commands with undo; made by <see cref="CreateCommandManager"/> on first use.</summary>
        public CommandManager CommandManager => commandManager ?? (commandManager = CreateCommandManager());

        protected virtual CommandManager CreateCommandManager() => new CommandManager(this);

        internal void NotifyState(StateEventArgs e)
        {
            if (batching == 0) uiManager?.OnStateChanged(e);
        }

        public void InitializeBatching()
        {
            batching++;
            CalculationEngine.SuspendCalculation = true;
        }

        public void TerminateBatching()
        {
            if (batching == 0) return;
            if (--batching == 0)
            {
                CalculationEngine.SuspendCalculation = false;
                uiManager?.OnStateChanged(WorksheetStateEventArgs.FullUpdateEventArgs);
            }
        }

        /// <summary>Re-reads the behaviours of the set into its workbooks.</summary>
        public void UpdateBehaviors()
        {
            foreach (Workbook wb in Workbooks)
                foreach (Worksheet s in wb.Worksheets)
                    s.Behaviors = DefaultBehaviors;
        }

        #endregion

        #region clipboard

        /// <summary>What cut or copy is under way.</summary>
        public CutCopyMode CutCopyMode { get; set; }

        /// <summary>The workbook whose cells are being copied, or null.</summary>
        public Workbook CopyingWorkbook { get; private set; }

        internal WorksheetReference[] CopyingRanges { get; private set; }

        /// <summary>Marks ranges as copied (the moving border shows around them).</summary>
        public void StartClipboardUI(WorksheetReference[] ranges, bool cut)
        {
            CopyingRanges = ranges;
            CopyingWorkbook = ranges != null && ranges.Length > 0 ? ranges[0].Worksheet?.Workbook as Workbook : null;
            CutCopyMode = cut ? CutCopyMode.Cut : CutCopyMode.Copy;
            NotifyState(new SystemStateEventArgs { Clipboard = true });
        }

        public void StopClipboardUI()
        {
            CopyingRanges = null;
            CopyingWorkbook = null;
            CutCopyMode = CutCopyMode.None;
            NotifyState(new SystemStateEventArgs { Clipboard = true });
        }

        #endregion

        #region custom lists

        /// <summary>The lists a fill continues (the day and month names first).</summary>
        public int CustomListCount => customLists.Count;

        public void AddCustomList(string[] items)
        {
            if (items != null && items.Length > 0) customLists.Add((string[])items.Clone());
        }

        public string[] GetCustomListContents(int index) => index >= 0 && index < customLists.Count ? (string[])customLists[index].Clone() : null;

        /// <summary>Deletes a list the user added (the built-in lists stay); true when deleted.</summary>
        public bool DeleteCustomList(int index)
        {
            if (index < 4 || index >= customLists.Count) return false;
            customLists.RemoveAt(index);
            return true;
        }

        private static IEnumerable<string[]> DefaultCustomLists(CultureInfo culture)
        {
            var f = culture.DateTimeFormat;
            yield return Trim(f.AbbreviatedDayNames);
            yield return Trim(f.DayNames);
            yield return Trim(f.AbbreviatedMonthNames);
            yield return Trim(f.MonthNames);
        }

        private static string[] Trim(string[] names) => Array.FindAll(names, n => !string.IsNullOrEmpty(n));

        #endregion

        /// <summary>Makes the workbook objects of this set through its factory.</summary>
        protected internal virtual Workbook CreateWorkbook(string name)
        {
            var wb = Factory.NewWorkbook(this, false);
            if (wb.Name == null) wb.Name = name;
            return wb;
        }

        protected virtual Workbook GetActiveWorkbook() => null;

        protected virtual bool IsDetectCircularCellsSupported() => false;

        protected virtual bool CombineCircularCellChangedEvents => false;

        internal bool DetectCircularCells => IsDetectCircularCellsSupported();

        /// <summary>Called after a workbook left the set.</summary>
        protected virtual void OnWorkbookRemoved(Workbook workbook, bool disposeFarpointSpread)
        {
        }

        internal void RaiseWorkbookRemoved(Workbook workbook, bool dispose) => OnWorkbookRemoved(workbook, dispose);
    }
}
