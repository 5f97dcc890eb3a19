using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A cell type a host puts on cells (kept in their number format).</summary>
    public interface ICellType
    {
        /// <summary>The formatter of the cell type in a culture.</summary>
        IFormatter GetFormatter(CultureInfo culture);

        /// <summary>The number format the cell type stands for when the cell is saved.</summary>
        NumberFormat ToNumberFormat();

        /// <summary>The value typed text stands for.</summary>
        object Parse(string s);
    }
}
