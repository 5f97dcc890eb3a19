using FarPoint.Win.Spread.Model;

/// <summary>
/// Tells the listeners of an axis model that rows or columns changed size or visibility: the
/// change event data with the old and new size and visibility of the item.
/// </summary>
internal class AxisChangeArgs : SheetAxisModelEventArgs
{
    private readonly int oldSize;
    private readonly int newSize;
    private readonly bool oldVisible;
    private readonly bool newVisible;

    public AxisChangeArgs(int index, int count, SheetAxisModelEventType type, int oldSize, int newSize, bool oldVisible, bool newVisible)
        : base(index, count, type)
    {
        this.oldSize = oldSize;
        this.newSize = newSize;
        this.oldVisible = oldVisible;
        this.newVisible = newVisible;
    }

    public int OldSize
    {
        get { return this.oldSize; }
    }

    /// <summary>Gets the size before the change (the same as <see cref="OldSize"/>).</summary>
    public int PreviousSize
    {
        get { return this.oldSize; }
    }

    public int NewSize
    {
        get { return this.newSize; }
    }

    public bool OldVisible
    {
        get { return this.oldVisible; }
    }

    public bool NewVisible
    {
        get { return this.newVisible; }
    }

    /// <summary>Gets whether the items were added.</summary>
    public bool IsNew
    {
        get { return this.Type == SheetAxisModelEventType.ItemsAdded; }
    }

    /// <summary>Gets whether the items were removed.</summary>
    public bool IsRemoved
    {
        get { return this.Type == SheetAxisModelEventType.ItemsRemoved; }
    }
}
