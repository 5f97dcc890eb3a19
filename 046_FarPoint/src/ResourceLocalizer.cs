/*
 * Supplies the spreadsheet engine's localized text by looking up each key in
 * SpreadResources.ResourceStrings2 and returning the result unchanged.
 */
using System.Text;

internal sealed class ResourceLocalizer : GrapeCity.Spreadsheet.Localization.Localizer
{

    #region ctor

    public ResourceLocalizer()
    {
    }

    #endregion

    protected override string GetLocalizedText(string key)
    {

        string text = SpreadResources.ResourceStrings2.GetString(key);

        return text;
    }
}
