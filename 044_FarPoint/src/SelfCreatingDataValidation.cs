using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// SpreadDataValidation whose CreateInstance returns instances of this type.
/// </summary>
internal class SelfCreatingDataValidation : SpreadDataValidation
{
    /// <summary>
    /// The override makes every instance that this rule creates through CreateInstance of this same
    /// type, so copies keep the subclass. A base instance would lose any behaviour added here.
    /// </summary>
    internal override DataValidation CreateInstance()
    {
        return new SelfCreatingDataValidation();
    }

    /// <summary>
    /// A parameterless constructor is required because CreateInstance builds new instances with it.
    /// </summary>
    public SelfCreatingDataValidation() { }
}
