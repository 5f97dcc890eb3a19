using System;
using System.ComponentModel;
using FarPoint.Win.Chart;

/// <summary>
/// The property grid category of a chart property ("Category_Appearance", "Category_Data"...),
/// shown as the localized text of the chart's resources; a key they do not hold is shown as it is.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
internal sealed class FpCategoryAttribute : CategoryAttribute
{
    public FpCategoryAttribute(string category)
        : base(category)
    {
    }

    protected override string GetLocalizedString(string value)
    {
        return DefaultResources.ResourceManager.GetString(value, DefaultResources.Culture);
    }
}
