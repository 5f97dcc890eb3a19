using System.Collections.Generic;
using FarPoint.Excel;

/// <summary>
/// A node of the record tree of a chart that holds other nodes (Children, in file order). It takes
/// its sheet index, chart index and sheet kind from its parent (ParentContainer); the root of a tree
/// overrides them.
/// </summary>
internal abstract class ChartContainer : ChartItem
{
    /// <summary>The child nodes, containers and records, in the order they were read or added.</summary>
    internal List<ChartItem> Children = new List<ChartItem>();

    /// <summary>The parent container; null at the root.</summary>
    internal ChartContainer ParentContainer;

    protected ChartContainer(ChartContainer parent)
    {
        this.ParentContainer = parent;
    }

    /// <summary>The sheet index of the chart; the parent's, or thrown at a root that does not override it.</summary>
    public virtual short FirstIndex
    {
        get { return this.ParentContainer.FirstIndex; }
    }

    /// <summary>The index of the chart on its sheet; the parent's.</summary>
    public virtual short SecondIndex
    {
        get { return this.ParentContainer.SecondIndex; }
    }

    public virtual ChartSheetType SheetType
    {
        get { return this.ParentContainer.SheetType; }
    }

    public ChartItem Parent
    {
        get { return this.ParentContainer; }
    }

    /// <summary>The sheet index (FirstIndex) as the chart callbacks take it.</summary>
    internal short SheetIndex
    {
        get { return this.FirstIndex; }
    }

    /// <summary>The chart index (SecondIndex) as the chart callbacks take it.</summary>
    internal short ChartIndex
    {
        get { return this.SecondIndex; }
    }

    /// <summary>The kind of sheet the chart sits on (SheetType).</summary>
    internal ChartSheetType ChartSheetKind
    {
        get { return this.SheetType; }
    }
}
