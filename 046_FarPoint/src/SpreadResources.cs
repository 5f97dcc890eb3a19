using System.Resources;

/// <summary>
/// The string tables (and, in SpreadResources.Cursors.cs, the cursors) that the grid embeds (under FarPoint.Win.Spread.SpreadResources.*).
/// One resource manager a table: the grid's strings, and the tables of the dialogs whose keys are their
/// controls' own names.
/// </summary>
internal static partial class SpreadResources
{
    private const string BaseName = "FarPoint.Win.Spread.SpreadResources.";

    private static ResourceManager resourceStrings;
    private static ResourceManager tableStyleEditorStrings;
    private static ResourceManager tableCreatorResources;
    private static ResourceManager tableResizeFormStrings;
    private static ResourceManager inputMapEditorResources;

    /// <summary>The grid's strings: messages, exceptions, menus, dialogs, descriptions.</summary>
    public static ResourceManager ResourceStrings2
    {
        get { return resourceStrings ?? (resourceStrings = Load("Strings")); }
    }

    /// <summary>The texts of the table style editor.</summary>
    public static ResourceManager TableStyleEditorStrings
    {
        get { return tableStyleEditorStrings ?? (tableStyleEditorStrings = Load("TableStyleEditorStrings")); }
    }

    /// <summary>The texts of the form that creates a table.</summary>
    public static ResourceManager TableCreatorResources
    {
        get { return tableCreatorResources ?? (tableCreatorResources = Load("TableCreatorStrings")); }
    }

    /// <summary>The texts of the form that resizes a table.</summary>
    public static ResourceManager TableResizeFormStrings
    {
        get { return tableResizeFormStrings ?? (tableResizeFormStrings = Load("TableResizeFormStrings")); }
    }

    /// <summary>The texts of the input map editor.</summary>
    public static ResourceManager InputMapEditorResources
    {
        get { return inputMapEditorResources ?? (inputMapEditorResources = Load("InputMapEditorStrings")); }
    }

    private static ResourceManager Load(string table)
    {
        return new ResourceManager(BaseName + table, typeof(SpreadResources).Assembly);
    }
}
