/// <summary>
/// The argument exception messages of the grid's strings (a null argument, a negative argument).
/// </summary>
internal static partial class SpreadResources
{
    /// <summary>The message for an argument that is null.</summary>
    public static string FromDpi18n_ArgumentException_is_null()
    {
        return ResourceStrings2.GetString("ArgumentException.IsNull");
    }

    /// <summary>The message for an argument that is negative.</summary>
    public static string FromDpi18n_ArgumentException_is_negative()
    {
        return ResourceStrings2.GetString("ArgumentException.IsNegative");
    }
}
