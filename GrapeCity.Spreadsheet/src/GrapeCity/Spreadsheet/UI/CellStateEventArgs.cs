/*
 * Carries flags for which parts of the active cell changed. CombineCore merges another cell
 * notification into this one by OR-ing each flag, so a part reported as changed by either
 * notification stays reported until a new instance is made.
 */
namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What changed of the active cell or its values: its data, formula, style, font and alignment parts, comment, sparkline.</summary>
    public class CellStateEventArgs : StateEventArgs
    {
        public CellStateEventArgs()
            : base(StateType.Cell)
        {
        }

        /// <summary>Everything of the cells changed.</summary>
        public static CellStateEventArgs FullUpdateEventArgs => new CellStateEventArgs
        {
            FullUpdate = true, ActiveCellChanged = true, DataChanged = true, Formula = true, Style = true, Comment = true, Sparkline = true,
            Font = FontAttributes.All, Alignment = AlignmentAttributes.All,
        };

        public bool ActiveCellChanged { get; set; }

        public bool DataChanged { get; set; }

        public bool Formula { get; set; }

        public bool Style { get; set; }

        public bool Comment { get; set; }

        public bool Sparkline { get; set; }

        public FontAttributes Font { get; set; }

        public AlignmentAttributes Alignment { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            // Combine calls this only when other.Type equals this Type, and every
            // CellStateEventArgs reports StateType.Cell.
            var o = (CellStateEventArgs)other;
            ActiveCellChanged |= o.ActiveCellChanged;
            DataChanged |= o.DataChanged;
            Formula |= o.Formula;
            Style |= o.Style;
            Comment |= o.Comment;
            Sparkline |= o.Sparkline;
            // Font and Alignment combine bitwise, so the attributes changed in either notification
            // are all kept in the merged one.
            Font |= o.Font;
            Alignment |= o.Alignment;
        }
    }
}
