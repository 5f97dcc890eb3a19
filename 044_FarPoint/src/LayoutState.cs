/// <summary>
/// Plain mutable holder of first visible row and column, row and column spans and index buffers;
/// ResourceHolder separately exposes one static ResourceManager.
/// </summary>
internal class LayoutState
{
    public int FirstVisibleRow;
    public int FirstVisibleColumn;
    public int RowSpan = 1;
    public int ColumnSpan = 1;
    public int[] RowBuffer = new int[1];
    public int[] ColumnBuffer = new int[1];
    public int[] HiddenRows = new int[] { -1 };
    public int[] HiddenColumns = new int[] { -1 };
}

internal class ResourceHolder
{
    public static System.Resources.ResourceManager Resources = SpreadResources.FolderErrorStrings;
}
