using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object holding formulas that must be parsed again when the sheet's formulas are reloaded.
    /// </summary>
    internal interface IReloadableFormula
    {
        void ReloadFormula();
    }
}
