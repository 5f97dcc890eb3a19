/*
 * Reports whether a chart's data changed. Merging OR-s the Data flag, so the combined notification
 * reports a data change if either one did.
 */
namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What changed of a chart.</summary>
    public class ChartStateEventArgs : StateEventArgs
    {
        public ChartStateEventArgs()
            : base(StateType.Chart)
        {
        }

        public bool Data { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            var o = (ChartStateEventArgs)other;
            Data |= o.Data;
        }
    }
}
