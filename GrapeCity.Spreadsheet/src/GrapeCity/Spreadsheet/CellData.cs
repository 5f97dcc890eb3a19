using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// What one cell holds: a value, a formula (with its last computed value), a style.
    /// </summary>
    internal sealed class CellData
    {
        internal object Value;
        internal Expression Formula;
        internal StyleFormat Style;
        internal bool HasStyle;
        /// <summary>The block of the array formula the cell is part of (empty when none).</summary>
        internal Reference Array;
        internal bool InArray;
        internal object Computed;
        internal int ComputedVersion = -1;
        internal bool Evaluating;

        internal bool IsEmpty => Value == null && Formula == null && !HasStyle && !InArray;
    }
}
