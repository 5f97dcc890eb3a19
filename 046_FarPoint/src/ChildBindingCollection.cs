using System.Collections.ObjectModel;

/// <summary>The formula bindings of a binding with several formulas, one per formula.</summary>
internal class ChildBindingCollection : Collection<FormulaBinding>
{
}
