/*
 * Keeps touch strip text and icons in one place. Text is looked up by key in a shared
 * ResourceManager. Each icon is loaded once, into a static readonly field, during type
 * initialization before any static member is used.
 */
using System.Drawing;
using System.Resources;

internal static class TouchStripResources
{
    /// <summary>
    /// Returns the string for name in the current UI culture; ResourceManager.GetString returns
    /// null for a key it lacks rather than throwing.
    /// </summary>
    public static string GetLocalizedText(string name)
    {
        return resourceManager.GetString(name);
    }

    /// <summary>
    /// Static field initializers run before any static member is used, so GetLocalizedText can read
    /// this field although it is declared after the method.
    /// </summary>
    private static readonly ResourceManager resourceManager = SpreadResources.ResourceStrings2;
    /// <summary>
    /// Each image is created once, and every button that reads a field gets the same Image
    /// instance, shared across all strips.
    /// </summary>
    public static readonly Image TouchMenuItemDownArrowImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.TouchMenuItemDownArrow.png", true);
    public static readonly Image AutoFillImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_AutoFill.png", true);

    public static readonly Image ClearImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Clear.png", true);

    public static readonly Image DeleteImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Delete.png", true);

    /// <summary>
    /// Used by both the cell and the shape copy buttons.
    /// </summary>
    public static readonly Image CopyImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Copy.png", true);

    public static readonly Image CutImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Cut.png", true);

    public static readonly Image PasteImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Paste.png", true);

    public static readonly Image HideColumnImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_HideColumn.png", true);

    public static readonly Image HideRowImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_HideRow.png", true);

    public static readonly Image UnhideRowImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_UnHideRow.png", true);

    public static readonly Image UnhideColumnImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_UnHideColumn.png", true);
    public static readonly Image InsertRowImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_InsertRow.png", true);

    public static readonly Image InsertColumnImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_InsertColumn.png", true);

    public static readonly Image RemoveRowImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_RemoveRow.png", true);

    public static readonly Image RemoveColumnImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_RemoveColumn.png", true);

    public static readonly Image FillImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Fill.png", true);

    public static readonly Image FontImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Font.png", true);

    public static readonly Image OutlineImage = NativeMethods2.ImageResources.GetBitmap("SpreadResources.Touch_Outline.png", true);
}
