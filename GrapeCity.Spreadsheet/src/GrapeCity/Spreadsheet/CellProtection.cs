/*
 * Holds a cell style's locked and formula-hidden flags, plus a bit mask recording which of them
 * were set explicitly. An unset Locked reads true and an unset FormulaHidden reads false. Merge
 * copies only the flags the other value has set.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The protection of a cell style: locked cells can't be edited and hidden formulas aren't shown while the sheet is protected.</summary>
    [Serializable]
    public struct CellProtection : IEquatable<CellProtection>
    {
        private bool locked;
        private bool hidden;
        /// <summary>
        /// Bit 1 marks Locked as set and bit 2 marks FormulaHidden; zero is Empty.
        /// </summary>
        private byte set;

        public static readonly CellProtection Empty = default(CellProtection);

        /// <summary>Locked unless set otherwise.</summary>
        public bool Locked
        {
            // Default(CellProtection) reads Locked as true even though its locked field is false.
            get => (set & 1) == 0 || locked;
            set { locked = value; set |= 1; }
        }

        public bool FormulaHidden
        {
            get => hidden;
            set { hidden = value; set |= 2; }
        }

        public bool IsLockedSet => (set & 1) != 0;

        public bool IsFormulaHiddenSet => (set & 2) != 0;

        public bool IsEmpty() => set == 0;

        public void Merge(CellProtection other, bool overwrite)
        {
            // With overwrite false, a flag already set here is kept: if this has Locked false set
            // and the other has Locked true, Locked stays false.
            if ((other.set & 1) != 0 && (overwrite || (set & 1) == 0)) Locked = other.locked;
            if ((other.set & 2) != 0 && (overwrite || (set & 2) == 0)) FormulaHidden = other.hidden;
        }

        public bool Equals(CellProtection other) => set == other.set && Locked == other.Locked && hidden == other.hidden;

        public override bool Equals(object obj) => obj is CellProtection p && Equals(p);

        public override int GetHashCode() => set ^ (Locked ? 4 : 0) ^ (hidden ? 8 : 0);
    }
}
