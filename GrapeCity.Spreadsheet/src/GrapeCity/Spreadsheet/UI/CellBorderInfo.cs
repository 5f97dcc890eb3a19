namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>The six edges of one cell laid out against its neighbours (see <see cref="BorderLayoutEngine.GetBorderLayout"/>).</summary>
    public class CellBorderInfo
    {
        public CellBorderData Top;

        public CellBorderData Left;

        public CellBorderData Bottom;

        public CellBorderData Right;

        public CellBorderData DiagonalDown;

        public CellBorderData DiagonalUp;
    }
}
