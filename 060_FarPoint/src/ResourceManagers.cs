/*
 * Builds two shared ResourceManager instances that look up exception and message strings embedded
 * in the assembly that defines BevelBorder. Each one is created once, before the class is first
 * used.
 */
using System.Resources;

internal static class ResourceManagers
{
    private static string ResourceBaseName = "FarPoint.Win.Design";

    /// <summary>
    /// Exception strings
    /// </summary>
    public static ResourceManager ExceptionResourceManager = new ResourceManager(string.Concat(ResourceBaseName, "ExceptionStrings"), typeof(FarPoint.Win.BevelBorder).Assembly);

    /// <summary>
    /// Message strings
    /// </summary>
    public static ResourceManager MessageResourceManager = new ResourceManager(string.Concat(ResourceBaseName, "MessageString"), typeof(FarPoint.Win.BevelBorder).Assembly);
}
