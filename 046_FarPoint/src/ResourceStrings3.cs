using System.Globalization;
using System.Resources;

/// <summary>
/// The strings of the filters: the auto-filter and filter-bar menus, the filter dialogs, the names of the
/// filter kinds (FarPoint.Win.Spread.SpreadResources.FilterStrings).
/// </summary>
internal static partial class ResourceStrings3
{
    private static ResourceManager manager;

    private static ResourceManager Manager
    {
        get { return manager ?? (manager = new ResourceManager("FarPoint.Win.Spread.SpreadResources.FilterStrings", typeof(ResourceStrings3).Assembly)); }
    }

    /// <summary>The text of the key in the current UI culture.</summary>
    public static string GetString(string key)
    {
        return Manager.GetString(key);
    }

    /// <summary>The text of the key whatever the UI culture, for what is saved rather than shown.</summary>
    public static string GetInvariantString(string key)
    {
        return Manager.GetString(key, CultureInfo.InvariantCulture);
    }
}
