/*
 * A value type that places a drawing corner at a cell's row and column plus pixel offsets inside
 * that cell, with field-by-field equality.
 */
using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>Where a corner of a drawing object sits: a cell and an offset (pixels) inside it.</summary>
    [Serializable]
    public struct AnchorPoint : IEquatable<AnchorPoint>
    {
        public AnchorPoint(int row, double rowOffset, int column, double columnOffset)
        {
            Row = row;
            RowOffset = rowOffset;
            Column = column;
            ColumnOffset = columnOffset;
        }

        /// <summary>
        /// Has all fields zero, so it equals default(AnchorPoint).
        /// </summary>
        public static readonly AnchorPoint Origin = new AnchorPoint(0, 0, 0, 0);

        public int Row { get; set; }

        public double RowOffset { get; set; }

        public int Column { get; set; }

        public double ColumnOffset { get; set; }

        /// <summary>
        /// The offsets are compared as exact doubles.
        /// </summary>
        public bool Equals(AnchorPoint other) => Row == other.Row && Column == other.Column && RowOffset == other.RowOffset && ColumnOffset == other.ColumnOffset;

        public override bool Equals(object obj) => obj is AnchorPoint a && Equals(a);

        /// <summary>
        /// Multiplying Row by 397 keeps swapped cells apart: (1, 2) gives 397 ^ 2 = 399, while (2,
        /// 1) gives 794 ^ 1 = 795.
        /// </summary>
        public override int GetHashCode() => (Row * 397) ^ Column ^ RowOffset.GetHashCode() ^ ColumnOffset.GetHashCode();
    }
}
