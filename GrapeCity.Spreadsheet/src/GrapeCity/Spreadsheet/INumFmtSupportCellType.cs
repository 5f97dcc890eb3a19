using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A cell type that formats by a number format.</summary>
    public interface INumFmtSupportCellType
    {
        /// <summary>True when the cell type formats by a number format.</summary>
        bool Supported { get; }

        IFormatter GetFormatter(CultureInfo culture, string numberFormat);
    }
}
