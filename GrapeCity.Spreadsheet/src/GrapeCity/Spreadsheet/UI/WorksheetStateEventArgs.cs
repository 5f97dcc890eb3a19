/*
 * Worksheet-type state flags telling which parts of a sheet changed. Merged events OR each flag,
 * and a ready-made instance marks every part as changed.
 */
namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What changed of a sheet: its selection, viewport, dimensions, sort or filter.</summary>
    public class WorksheetStateEventArgs : StateEventArgs
    {
        public WorksheetStateEventArgs()
            : base(StateType.Worksheet)
        {
        }

        /// <summary>
        /// A new instance is built on each read, so a caller that changes its flags does not affect
        /// later reads.
        /// </summary>
        public static WorksheetStateEventArgs FullUpdateEventArgs => new WorksheetStateEventArgs
        {
            FullUpdate = true, Selection = true, Viewport = true, Dimensions = true, Sort = true, Filter = true,
        };

        public bool Selection { get; set; }

        public bool Viewport { get; set; }

        public bool Dimensions { get; set; }

        public bool Sort { get; set; }

        public bool Filter { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            // other must be a WorksheetStateEventArgs, or this cast throws InvalidCastException.
            var o = (WorksheetStateEventArgs)other;
            Selection |= o.Selection;
            Viewport |= o.Viewport;
            Dimensions |= o.Dimensions;
            Sort |= o.Sort;
            Filter |= o.Filter;
        }
    }
}
