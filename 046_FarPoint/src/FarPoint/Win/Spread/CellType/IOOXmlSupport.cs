namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type that describes itself for the Office Open XML file: the value and number format
    /// its cells are saved with, the text orientation and rotation, and whether two of them save the
    /// same way.
    /// </summary>
    public interface IOOXmlSupport
    {
        /// <summary>The value the cell is saved with, or null to save the cell's own value.</summary>
        object ExcelGetValue { get; }

        /// <summary>The number format the cell is saved with, or null for the default one.</summary>
        string ExcelNumberFormat { get; }

        FarPoint.Win.TextOrientation ExcelTextOrientation { get; }

        double ExcelTextRotationAngle { get; }

        /// <summary>True when <paramref name="cellType"/> is saved the same way as this cell type.</summary>
        bool IsEquals(object cellType);
    }
}
