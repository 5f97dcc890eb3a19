using System.Collections.ObjectModel;
using System.Windows.Forms;

/// <summary>
/// The formula bindings of a formula provider, one for each control that has formulas.
/// </summary>
internal class FormulaCollection : Collection<FormulaBinding>
{
    /// <summary>
    /// The binding of the control, or null when it has none.
    /// </summary>
    internal FormulaBinding Find(Control control)
    {
        foreach (FormulaBinding binding in this)
        {
            if (binding.Control == control)
                return binding;
        }
        return null;
    }
}
