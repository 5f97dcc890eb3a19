using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A set of workbooks that may refer to each other, with their shared calculation settings and culture.
    /// </summary>
    public class WorkbookSet
    {
        public WorkbookSet()
            : this(CultureInfo.CurrentCulture)
        {
        }

        public WorkbookSet(CultureInfo culture)
        {
            Culture = culture ?? CultureInfo.CurrentCulture;
            Workbooks = new Workbooks(this);
            CalculationEngine = new CalculationEngine(this);
        }

        public Workbooks Workbooks { get; }

        public CalculationEngine CalculationEngine { get; }

        public CultureInfo Culture { get; set; }

        public Behaviors DefaultBehaviors { get; set; }

        /// <summary>The workbook the user works in; the base gives the first one.</summary>
        public Workbook ActiveWorkbook => GetActiveWorkbook() ?? (Workbooks.Count > 0 ? Workbooks[0] : null);

        /// <summary>Makes the workbook objects of this set; a derived set makes its own kind.</summary>
        protected internal virtual Workbook CreateWorkbook(string name)
        {
            return new Workbook(this, name);
        }

        protected virtual Workbook GetActiveWorkbook() => null;

        protected virtual bool IsDetectCircularCellsSupported() => false;

        protected virtual bool CombineCircularCellChangedEvents => false;

        /// <summary>Called after a workbook left the set.</summary>
        protected virtual void OnWorkbookRemoved(Workbook workbook, bool disposeFarpointSpread)
        {
        }

        internal void RaiseWorkbookRemoved(Workbook workbook, bool dispose) => OnWorkbookRemoved(workbook, dispose);
    }
}
