using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation;

/// <summary>
/// Custom DataGridView column for entering scenario specifications.
/// </summary>
[DataGridViewColumnDesignTimeVisible(true)]
[ExcludeFromCodeCoverage]
public class DataGridViewScenarioSpecColumn : DataGridViewTextBoxColumn
{
    /// <summary>
    /// Get or set the locale.
    /// </summary>
    public CultureInfo Locale { get; set; }

    /// <summary>
    /// Gets or sets the column's cell template.
    /// </summary>
    /// <value>
    /// The cell template.
    /// </value>
    /// <exception cref="System.InvalidCastException">Must be a DataGridViewScenarioSpecCell</exception>
    public override DataGridViewCell CellTemplate
    {
        get => base.CellTemplate;
        set
        {
            // The check asks whether the assigned cell's type can hold a
            // DataGridViewScenarioSpecCell, so a base cell type passes as well as the exact type.
            if (value != null && !value.GetType().IsAssignableFrom(typeof(DataGridViewScenarioSpecCell)))
            {
                throw new InvalidCastException("Must be a DataGridViewScenarioSpecCell");
            }

            base.CellTemplate = value;
        }
    }

    /// <summary>
    /// Instantiate a DataGridViewScenarioSpecColumn.
    /// </summary>
    public DataGridViewScenarioSpecColumn()
    {
        Locale = CultureInfo.CurrentCulture;
        CellTemplate = new DataGridViewScenarioSpecCell();
        // Fill weight only takes effect when the grid's AutoSizeColumnsMode is Fill; 1 keeps this
        // column's share small beside columns left at the default weight.
        FillWeight = 1;
    }

    /// <inheritdoc />
    public override object Clone()
    {
        // base.Clone copies the standard column settings; Locale is a new property that it does
        // not know about, so it is copied here.
        var clone = (DataGridViewScenarioSpecColumn)base.Clone();
        clone.Locale = Locale;
        return clone;
    }
}
