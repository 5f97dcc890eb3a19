using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>How a language reads typed input.</summary>
    [Flags]
    public enum CalcLanguagePackageEditingBehaviors
    {
        None = 0,
        /// <summary>A number typed in a cell formatted as a percentage is read as a percentage ("5" is 5%).</summary>
        PercentageAutoFormat = 1,
    }
}
