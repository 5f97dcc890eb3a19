using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Defines the methods of the auto completion.
    /// </summary>
    public interface IAutoCompleteSupport
    {
        /// <summary>
        /// Gets or sets the AutoCompleteMode.
        /// </summary>
        AutoCompleteMode AutoCompleteMode { get; set; }

        /// <summary>
        /// Gets or sets the AutoCompleteSource.
        /// </summary>
        AutoCompleteSource AutoCompleteSource { get; set; }

        /// <summary>
        /// Gets or sets the AutoCompleteCustomSource.
        /// </summary>
        AutoCompleteStringCollection AutoCompleteCustomSource { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AutoCompleteCustomSource of ComboBox is filled automatically in runtime.
        /// </summary>
        bool AutoFillAutoCompleteCustomSource { get; set; }
    }
}
