namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// One edge of a cell as the border layout engine lays it out: the line, what the host keeps with the border, and the
    /// points of its strokes in device pixels. <see cref="Empty"/> (nothing painted) and <see cref="Default"/> (the grid
    /// line) are sentinels compared by reference.
    /// </summary>
    public class CellBorderData
    {
        public static readonly CellBorderData Empty = new CellBorderData();

        public static readonly CellBorderData Default = new CellBorderData();

        public BorderLine BorderLine;

        /// <summary>The host's own data of the border (<see cref="Border.Extended"/>).</summary>
        public object Extend;

        /// <summary>X of the stroke end points, in pairs (double lines: pairs 0-1 and 4-5; slanted dash-dot: 0-1 and 2-3).</summary>
        public double[] XData;

        public double[] YData;

        /// <summary>The box a diagonal is clipped to (two X and two Y), or null.</summary>
        public double[] ClipOffsetXData;

        public double[] ClipOffsetYData;

        /// <summary>The dash offset of each dashed stroke, so patterns run on across cells.</summary>
        public double[] StrokeDashOffsets;
    }
}
