/*
 * A grid cell that stores scenario entries as text and colors them by kind. SetValue first resets
 * the text color to black, passes null and DBNull through unchanged, and turns doubles into
 * strings. Strings are trimmed and then sorted into blank, an N/A marker (gray), a FormulaBase
 * match (blue), a number (black) or anything else (red). Any other value type makes SetValue
 * return false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation;

/// <summary>
/// Custom DataGridViewTextBoxCell for entering scenario specifications.
/// </summary>
[ExcludeFromCodeCoverage]
public class DataGridViewScenarioSpecCell : DataGridViewTextBoxCell
{
    /// <inheritdoc />
    public override Type EditType => typeof(DataGridViewTextBoxEditingControl);

    /// <inheritdoc />
    public override Type ValueType => typeof(string);

    /// <inheritdoc />
    public override object DefaultNewRowValue => null;

    /// <summary>
    /// Instantiate a DataGridViewScenarioSpecCell.
    /// </summary>
    public DataGridViewScenarioSpecCell()
    {
        Style.Alignment = DataGridViewContentAlignment.MiddleRight;
    }

    /// <inheritdoc />
    protected override bool SetValue(int row, object value)
    {
        // Every exception, including the one thrown below for unsupported types, is turned into a
        // false return, so that value is not stored.
        try
        {
            // Default to black - if value is valid formula or value user will see it here.
            Style.ForeColor = Color.Black;

            // Pass empty values right on through
            if (value is DBNull || value == null)
            {
                return base.SetValue(row, value);
            }

            // If double, format for presentation
            if (value is double)
            {
                return base.SetValue(row, ((double)value).ToString());
            }

            if (value is string)
            {
                var enteredValue = value as string;

                if (enteredValue != null)
                {
                    // Trimming comes before every check, so "  12 " is parsed as 12 and stored
                    // without the spaces.
                    enteredValue = enteredValue.Trim();

                    // Blank?
                    if (string.IsNullOrEmpty(enteredValue))
                    {
                        Style.ForeColor = Color.Black;
                        return base.SetValue(row, enteredValue);
                    }

                    // "N/A"?
                    if (enteredValue.ToUpper() == "N/A"
                        || enteredValue.ToUpper() == "NA"
                        || enteredValue.ToUpper() == "N A")
                    {
                        Style.ForeColor = Color.Gray;
                        // Because the checks use ToUpper, "na", "n/a" and "n a" are all stored as
                        // "N/A".
                        return base.SetValue(row, "N/A");
                    }

                    // Valid formula?
                    if (FormulaBase.IsMatch(enteredValue))
                    {
                        // Formulas are tested before numbers, so text matching FormulaBase is
                        // stored as typed rather than reformatted.
                        Style.ForeColor = Color.Blue;
                        return base.SetValue(row, enteredValue);
                    }

                    // Valid number?
                    if (double.TryParse(enteredValue, out var num))
                    {
                        Style.ForeColor = Color.Black;
                        // The parsed value is stored in its reformatted form, so with a "."
                        // decimal culture "1.50" becomes "1.5".
                        return base.SetValue(row, num.ToString());
                    }

                    // Then we have junk -- clean it up here
                    Style.ForeColor = Color.Red;

                    // Text that is not recognized is still stored; it is only shown in red.
                    return base.SetValue(row, enteredValue);
                }
            }

            // Reached for any value that is not null, DBNull, double or string, such as an int.
            throw new Exception("Unrecognized type");
        }
        catch (Exception)
        {
            return false;
        }
    }
}
