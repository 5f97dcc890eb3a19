/*
 * Supplies the touch strips' localized strings and icon images from shared static resources.
 * Strings are looked up on each call through the ResourceManager from ResourceHolder, and
 * ResourceManager.GetString returns null for a key it does not have. Each image is loaded once,
 * during type initialization, by passing its embedded resource name and true to
 * NativeMethods.ImageResources.m_c, and the same Image instance is then shared by every button
 * that uses it. Buttons such as CopyShapeButton read these fields directly, so any failure in
 * loading would surface when the class is first used.
 */
using System.Drawing;
using System.Resources;


internal static class TouchStripResources
{
    private static readonly ResourceManager resources = ResourceHolder.Resources;

    public static string GetLocalizedText(string key)
    {
        return resources.GetString(key);
    }

    /// <summary>
    /// Static fields are initialized in source order, so resources above is already set before any
    /// image field is loaded.
    /// </summary>
    public static readonly Image downArrowImage = NativeMethods.ImageResources.m_c("SpreadResources.TouchMenuItemDownArrow.png", true);
    public static readonly Image autoFillImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_AutoFill.png", true);
    public static readonly Image clearImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Clear.png", true);
    public static readonly Image deleteImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Delete.png", true);
    public static readonly Image copyImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Copy.png", true);
    public static readonly Image cutImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Cut.png", true);
    public static readonly Image pasteImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Paste.png", true);
    public static readonly Image hideColumnImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_HideColumn.png", true);
    public static readonly Image hideRowImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_HideRow.png", true);
    public static readonly Image unhideRowImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_UnHideRow.png", true);
    public static readonly Image unhideColumnImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_UnHideColumn.png", true);
    public static readonly Image insertRowImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_InsertRow.png", true);
    public static readonly Image insertColumnImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_InsertColumn.png", true);
    public static readonly Image removeRowImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_RemoveRow.png", true);
    public static readonly Image removeColumnImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_RemoveColumn.png", true);
    public static readonly Image fillImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Fill.png", true);
    public static readonly Image fontImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Font.png", true);
    public static readonly Image outlineImage = NativeMethods.ImageResources.m_c("SpreadResources.Touch_Outline.png", true);
}
