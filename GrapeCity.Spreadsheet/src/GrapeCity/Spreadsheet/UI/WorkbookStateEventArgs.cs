/*
 * Workbook-type state telling whether document properties changed; merging ORs the flag.
 */
namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What changed of a workbook.</summary>
    public class WorkbookStateEventArgs : StateEventArgs
    {
        public WorkbookStateEventArgs()
            : base(StateType.Workbook)
        {
        }

        public bool DocumentProperties { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            // other must be a WorkbookStateEventArgs, or this cast throws.
            var o = (WorkbookStateEventArgs)other;
            DocumentProperties |= o.DocumentProperties;
        }
    }
}
