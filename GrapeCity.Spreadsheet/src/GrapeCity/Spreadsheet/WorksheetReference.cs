/*
 * Pairs a worksheet with a block of its cells as an immutable value that compares by sheet
 * identity and block. The default value has no sheet and stands for "empty". IsValid checks that a
 * concrete Worksheet is still listed in its workbook and, on request, that the block lies inside
 * the sheet's row and column counts.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A block of cells of a given sheet.</summary>
    [Serializable]
    public struct WorksheetReference : IEquatable<WorksheetReference>
    {
        public WorksheetReference(IWorksheet worksheet, int row, int column)
            : this(worksheet, new Reference(row, column))
        {
        }

        public WorksheetReference(IWorksheet worksheet, int row, int column, int row2, int column2)
            : this(worksheet, new Reference(row, column, row2, column2))
        {
        }

        public WorksheetReference(IWorksheet worksheet, Reference range)
        {
            Worksheet = worksheet;
            Range = range;
        }

        /// <summary>
        /// Being the default, it has a null Worksheet and a default Range, so IsEmpty is true for
        /// it.
        /// </summary>
        public static readonly WorksheetReference Empty = default(WorksheetReference);

        public IWorksheet Worksheet { get; }

        public Reference Range { get; }

        public bool IsEmpty => Worksheet == null;

        /// <summary>True when the sheet is still in its workbook (and, when <paramref name="checkBounds"/>, the block fits the sheet).</summary>
        public bool IsValid(bool checkBounds)
        {
            // Any other IWorksheet implementation, or a null sheet, gives false.
            if (!(Worksheet is Worksheet s) || s.Workbook == null || s.Workbook.Worksheets.IndexOf(s) < 0) return false;
            // The end indices are exclusive of the counts: with RowCount 100, Row2 may be at most
            // 99.
            return !checkBounds || (Range.Row >= 0 && Range.Column >= 0 && Range.Row2 < s.RowCount && Range.Column2 < s.ColumnCount);
        }

        /// <summary>
        /// Sheets compare by identity, so two different sheet objects never match, even with equal
        /// names.
        /// </summary>
        public bool Equals(WorksheetReference other) => ReferenceEquals(Worksheet, other.Worksheet) && Range.Equals(other.Range);

        public override bool Equals(object obj) => obj is WorksheetReference w && Equals(w);

        /// <summary>
        /// A null sheet hashes as 0, so Empty hashes to the hash of the default Range.
        /// </summary>
        public override int GetHashCode() => (Worksheet?.GetHashCode() ?? 0) ^ Range.GetHashCode();

        public static bool operator ==(WorksheetReference a, WorksheetReference b) => a.Equals(b);

        public static bool operator !=(WorksheetReference a, WorksheetReference b) => !a.Equals(b);

        /// <summary>
        /// Gives an empty string for Empty, else the sheet name, "!" and the block's own text.
        /// </summary>
        public override string ToString() => IsEmpty ? string.Empty : Worksheet.Name + "!" + Range;
    }
}
