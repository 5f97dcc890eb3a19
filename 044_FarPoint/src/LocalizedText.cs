/*
 * Looks up localized strings by key in a shared resource set.
 */
using System.Resources;

internal class LocalizedText
{
	private static ResourceManager resourceManager = SpreadResources.ResourceStrings2;

	public static string Localize(string a)
	{
		return resourceManager.GetString(a);
	}
}
