/*
 * Builds, on demand, a tree of ChartTreeNode objects from a table of category strings and a list
 * of numeric values, for charts that group points by category. The category and value collections
 * are shared with the caller. Their Changed events, subscribed in each constructor, set the isTree
 * flag and raise TreeChanged. Depth, Root, Nodes and PointIndexes each check that flag and, while
 * it is set, rebuild everything in UpdateTreeDataEvent, which clears it at the end. Categories and
 * Values return the collections without rebuilding. A rebuild numbers nodes in creation order,
 * records the top-level point indexes, then sorts according to BuildMode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FarPoint.Win.Chart;

/// <summary>
/// Represents the internal data of the chart tree.
/// </summary>
[Serializable]
internal class ChartTreeData : ICloneable

{
    /// <summary>
    /// In the multi-level build, when true, every node that gains a child is marked not included
    /// and given value 0, and a point's value is written to its deepest node, which is then marked
    /// not included.
    /// </summary>
    private bool Separator;
    /// <summary>
    /// Deepest level reached by the last rebuild, counting the root as level 1, so a single level
    /// of categories gives 2. Depth returns it.
    /// </summary>
    private int lastLevel;
    /// <summary>
    /// Replaced on every rebuild. Its PointIndex is -1, which sets it apart from every point, since
    /// point indexes start at 0.
    /// </summary>
    private ChartTreeNode mintRootTreeNode;
    /// <summary>
    /// Dirty flag: true means the tree must be rebuilt before Depth, Root, Nodes or PointIndexes
    /// are read. It starts true and is set again by any change to the source collections.
    /// </summary>
    private bool isTree;
    /// <summary>
    /// One entry per category level, each holding one string per point. The multi-level build reads
    /// entry m, element i as the string for point i at level m.
    /// </summary>
    private StringCollectionCollection mobjXFormulaList1;
    private DoubleCollection mobjYFormulaList;
    /// <summary>
    /// Every node created by the last rebuild, in creation order, so a node's PointIndex equals its
    /// position here.
    /// </summary>
    private IList<ChartTreeNode> mlstPointIndexMap;
    /// <summary>
    /// Chooses the sort applied after each build. Only Unsorted and Descending are tested.
    /// </summary>
    internal SortOrder BuildMode;
    /// <summary>
    /// Set from the constructor's IsValueSum argument and passed to ResetTotalValue on the root
    /// after each build.
    /// </summary>
    private bool bIsVertical;
    /// <summary>
    /// Category table from the last multi-level build, transposed so that ValueTable[i][m] is point
    /// i's string at level m. Missing cells are empty strings.
    /// </summary>
    private string[][] ValueTable;
    /// <summary>
    /// Point indexes of the root's children, captured before sorting so they keep build order.
    /// </summary>
    private List<int> realSequenceIndexes = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Gets the depth of the tree.
    /// </summary>
    /// <value>The depth.</value>
    public int Depth
    {
        get 
        {
            if(isTree) UpdateTreeDataEvent();
                return lastLevel;
        }
    }

    /// <summary>
    /// Forces the next read of Depth, Root, Nodes or PointIndexes to rebuild, without raising
    /// TreeChanged.
    /// </summary>
    internal void MarkDirty()
    {
        this.isTree = true;
    }

    /// <summary>
    /// Gets value for tree category
    /// </summary>
    /// <value>The categories.</value>
    public StringCollectionCollection Categories
    {
        get
        {
            return mobjXFormulaList1;
        }
    }
 

    /// <summary>
    /// Gets tree numeric data
    /// </summary>
    /// <value>The values.</value>
    public DoubleCollection Values
    {
        get
        {
            return mobjYFormulaList;
        }
    }

    /// <summary>
    /// Gets the root node.
    /// </summary>
    /// <value>The root node.</value>
    public ChartTreeNode Root
    {
        get 
        {
            if(isTree) UpdateTreeDataEvent();
            return mintRootTreeNode;
        }
    }

    /// <summary>
    /// Gets the nodes in point index order.
    /// </summary>
    /// <value>The nodes.</value>
    public IList<ChartTreeNode> Nodes
    {
        get 
        {
            if(isTree) UpdateTreeDataEvent();
            // A new list is made on each rebuild, so a reference held from before a change keeps
            // the old nodes.
            return mlstPointIndexMap;
        }
    }

    /// <summary>
    /// Gets the point indexes of the top-level nodes.
    /// </summary>
    /// <value>The point indexes.</value>
    internal List<int> PointIndexes
    {
        get
        {
            if (isTree) UpdateTreeDataEvent();
            return realSequenceIndexes;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartTreeData"/> class.
    /// </summary>
    /// <param name="mxformula1">The categories.</param>
    /// <param name="myformula">The values.</param>
    public ChartTreeData(StringCollectionCollection mxformula1, DoubleCollection myformula,
        SortOrder mode, bool IsValueSum, bool Separator)
    {
        this.mobjXFormulaList1 = mxformula1;
        this.mobjYFormulaList = myformula;
        this.BuildMode = mode;
        this.bIsVertical = IsValueSum;
        this.Separator = Separator;
        this.isTree = true;
        // Both collections must be non-null, because subscribing to their Changed events
        // dereferences them.
        AddHandler();
    }

    /// <summary>
    /// Same as the five-argument form, with Separator false.
    /// </summary>
    public ChartTreeData(StringCollectionCollection mxformula1, DoubleCollection myformula,
        SortOrder mode, bool IsValueSum) : this(mxformula1, myformula, mode, IsValueSum, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartTreeData"/> class.
    /// </summary>
    /// <param name="treeData">The tree data.</param>
    public ChartTreeData(ChartTreeData treeData)
    {
        if (treeData == null)
        {
            throw new ArgumentNullException("treeData");
        }
        // The copy refers to the same category and value collections rather than copies. Edits
        // made through either instance reach both, and both trees are marked dirty.
        this.mobjXFormulaList1 = treeData.Categories;
        this.mobjYFormulaList = treeData.Values;
        this.BuildMode = treeData.BuildMode;
        this.bIsVertical = treeData.bIsVertical;
        this.Separator = treeData.Separator;
        this.isTree = true;
        AddHandler();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>The cloned object.</returns>
    public object Clone()
    {
        return new ChartTreeData(this);
    }

    /// <summary>
    /// Adds the handler.
    /// </summary>
    private void AddHandler()
    {
        this.mobjXFormulaList1.Changed += new EventHandler(OnXFormulaChanged);
        this.mobjYFormulaList.Changed += new EventHandler(OnYFormulaChanged);
    }

    /// <summary>
    /// Removes the handler.
    /// </summary>
    private void RemoveHandler()
    {
        // Detaches the handlers AddHandler attached. Delegates to the same instance method compare
        // equal, so the fresh delegates here match the ones subscribed.
        this.mobjXFormulaList1.Changed -= new EventHandler(OnXFormulaChanged);
        this.mobjYFormulaList.Changed -= new EventHandler(OnYFormulaChanged);
    }

    /// <summary>
    /// Called when the values change.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnYFormulaChanged(object sender, EventArgs e)
    {
        // Only marks the tree dirty and notifies. The rebuild waits until a tree property is read.
        this.isTree = true;
        this.OnTreeChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Called when the categories change.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnXFormulaChanged(object sender, EventArgs e)
    {
        this.isTree = true;
        this.OnTreeChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Updates the chart tree data.
    /// </summary>
    private void UpdateTreeDataEvent()
    {
         // The previous tree and index lists are discarded before anything is checked, so an empty
         // value list leaves a bare root.
         this.mintRootTreeNode = new ChartTreeNode();
        this.mintRootTreeNode.PointIndex = -1;
        lastLevel = 0;
        this.mlstPointIndexMap = new List<ChartTreeNode>();
        this.realSequenceIndexes = new List<int>();
        int maxPointIndex = 0;
        int maxColumnCount = mobjXFormulaList1.MaxColumnCount;
        int Count = mobjXFormulaList1.Count;
        // With no values the method returns early and leaves isTree set, so every later read
        // rebuilds again.
        if (this.Values == null || this.Values.Count == 0)
        {
            return;
        }
        else if(Count > 1)
        {
            // Only as many points as there are values are built. Example: 5 category columns and 3
            // values give 3 points.
            maxColumnCount = Math.Min(mobjXFormulaList1.MaxColumnCount, this.Values.Count);
            if (maxColumnCount == 0)
            {
                return;
            }
            ValueTable = new string[maxColumnCount][];

            // EnableCountArray[i] ends as the first level holding a non-empty string for point i,
            // or Count when all are empty. Example: with three levels holding "", "B" and "b1", it
            // is 1.
            int[] EnableCountArray = new int[maxColumnCount];
            for (int i = 0; i < maxColumnCount; i++)
            {
                ValueTable[i] = new string[Count];
                EnableCountArray[i] = Count;

                for (int m = 0; m < Count; m++)
                {
                    // A level list shorter than i contributes an empty string, so ragged levels
                    // are padded.
                    object value = mobjXFormulaList1[m].Count > i ? mobjXFormulaList1[m][i] : string.Empty;
                    ValueTable[i][m] = value.ToString();

                    if (!string.IsNullOrEmpty(ValueTable[i][m]) &&
                        m < EnableCountArray[i])
                    {
                        EnableCountArray[i] = m;
                    }
                }
            }
            ChartTreeNode parentNode = mintRootTreeNode;
            // A NaN first value selects a two-level layout. NaN values become group nodes named
            // from the second-to-last level, and other values become leaves under the latest
            // group, named from the last level. Example: values NaN, 5, 7, NaN, 2 give two groups
            // holding two leaves and one leaf, with point indexes 0 to 4 in row order.
            if (double.IsNaN(this.Values[0]))
            {
                lastLevel  = 3;
                for (int rowIndex = 0; rowIndex < maxColumnCount; rowIndex++)
                {
                    parentNode = mintRootTreeNode;
                    if (double.IsNaN(this.Values[rowIndex]))
                    {
                        ChartTreeNode tempNode = new ChartTreeNode();
                        tempNode.Category = ValueTable[rowIndex][Count - 2];
                        tempNode.PointIndex = maxPointIndex;
                        this.mlstPointIndexMap.Add(tempNode);
                        maxPointIndex++;
                        parentNode.ChildNodes.Add(tempNode);
                        tempNode.Parent = parentNode;
                        parentNode = tempNode;
                    }
                    else
                    {
                        // The root's last child is the most recent group. The NaN first value
                        // guarantees that one exists.
                        parentNode = parentNode.ChildNodes[parentNode.ChildNodes.Count - 1];
                        ChartTreeNode tempNode = new ChartTreeNode();
                        tempNode.Category = ValueTable[rowIndex][Count- 1];
                        tempNode.PointIndex = maxPointIndex;
                        tempNode.Value = this.Values[rowIndex];
                        this.mlstPointIndexMap.Add(tempNode);
                        maxPointIndex++;
                        parentNode.ChildNodes.Add(tempNode);
                        tempNode.Parent = parentNode;
                        parentNode = tempNode;
                    }
                }
            }
            else
            {
                // Otherwise each point's strings form a path from the root. Consecutive points
                // with equal leading strings share nodes, and curLevel counts depth along the
                // current path.
                int curLevel = 1;
                {
                    // Smallest first-non-empty level seen among earlier points, starting at Count.
                    int maxIndex = Count;

                    for (int rowIndex = 0; rowIndex < maxColumnCount; rowIndex++)
                    {
                        // Points whose strings are all empty are skipped and create no node.
                        if (EnableCountArray[rowIndex] < Count)
                        {

                            curLevel = 1;
                            parentNode = mintRootTreeNode;

                            bool flag = false;

                            {
                                if (EnableCountArray[rowIndex] < Count)
                                {
                                    for (int charIndex = 0; charIndex < Count; charIndex++)
                                    {
                                        bool isEmpty = string.IsNullOrEmpty(ValueTable[rowIndex][charIndex]);

                                        if (!isEmpty)
                                        {
                                            // A new node is made when the parent has no children,
                                            // when the last child's name differs, at the last
                                            // level, or when this point starts at a shallower
                                            // level than any earlier point. Otherwise the path
                                            // descends into the matching last child.
                                            if ((parentNode.ChildNodes.Count == 0) || 
                                                !parentNode.ChildNodes[parentNode.ChildNodes.Count - 1].Category.Equals(ValueTable[rowIndex][charIndex]) ||
                                                (charIndex == Count - 1) || EnableCountArray[rowIndex] < maxIndex)
                                            {
                                                ChartTreeNode node = new ChartTreeNode();
                                                node.Category = ValueTable[rowIndex][charIndex];
                                                node.PointIndex = maxPointIndex;
                                                mlstPointIndexMap.Add(node);
                                                maxPointIndex ++ ;
                                                parentNode.ChildNodes.Add(node);
                                                if (Separator)
                                                {
                                                    parentNode.isIncluded = false;
                                                    parentNode.Value = 0;
                                                }
                                                node.Parent = parentNode;
                                                parentNode = node;
                                                curLevel ++;
                                                flag = true;
                                            }
                                            else if (parentNode.ChildNodes.Count > 0)
                                            {
                                                parentNode = parentNode.ChildNodes[parentNode.ChildNodes.Count - 1];
                                                curLevel ++;
                                            }

                                            if (curLevel > lastLevel)
                                                lastLevel = curLevel;
 
                                        }
                                        else
                                            if (charIndex >= maxIndex && parentNode.ChildNodes.Count > 0)
                                            {
                                                parentNode = parentNode.ChildNodes[parentNode.ChildNodes.Count - 1];
                                                curLevel++;
 
                                            }
                                        // On the last level, and only if this point created a
                                        // node, the point's value goes to the node reached.
                                        // Negative and NaN values are stored as 0.
                                        if ((charIndex + 1 >= Count) && flag)
                                        {
                                            if (Separator == false || isEmpty == false || (parentNode.isIncluded))
                                            {

                                                parentNode.Value = (this.Values[rowIndex] >= 0) ? this.Values[rowIndex] : 0;


                                                if (!Separator)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    parentNode.isIncluded = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // maxIndex shrinks only after the point is done, so it affects
                                    // later points only.
                                    if (EnableCountArray[rowIndex] < maxIndex)
                                        maxIndex = EnableCountArray[rowIndex];                                  

                                }                                                                  
                            }
                        }
                    }
                }


            }
            // Runs on the finished tree with the bIsVertical flag, before the top-level indexes
            // are captured and the nodes are sorted.
            mintRootTreeNode.ResetTotalValue(this.bIsVertical);

        }
        else
        {
            // With one category level, its strings name the points in order. With none, an empty
            // item is used, so every category is null.
            StringCollectionItem tempItem = mobjXFormulaList1.Count == 1 ? mobjXFormulaList1[0] : new StringCollectionItem();
            lastLevel = 1;
            this.ValueTable = new string[this.Values.Count][];
            ChartTreeNode parentNode = this.mintRootTreeNode;
            int flag = 1;
            lastLevel = 2;
            for (int i = 0; i < this.Values.Count; i++)
            {
                // A value following a NaN moves the parent to the root's newest child, so each NaN
                // starts a group that takes the following values until the next NaN. With no
                // category list this step is skipped and every node stays under the root. Example:
                // values NaN, 3, 4 named G, a, b give G holding a and b, with depth 3.
                if (i > 0 && double.IsNaN(this.Values[i - 1]) && mobjXFormulaList1.Count > 0)
                {
                    parentNode = this.mintRootTreeNode.ChildNodes[this.mintRootTreeNode.ChildNodes.Count - 1];
                    flag = 2;
                }
                if (double.IsNaN(this.Values[i]))
                {
                    parentNode = this.mintRootTreeNode;
                    flag = 1;
                }
                ChartTreeNode item = new ChartTreeNode();
                // NaN and negative values are stored as 0, so group nodes carry no value of their
                // own.
                item.Value = (this.Values[i] >= 0) ? this.Values[i] : 0;
                if (i < tempItem.Count)
                {
                    if (!string.IsNullOrEmpty(tempItem[i]))
                    {
                        item.Category = tempItem[i];
                    }
                    else
                    {
                        item.Category = null;
                    }
                }
                else
                {
                    item.Category = null;
                }
                parentNode.ChildNodes.Add(item);
                item.Parent = parentNode;
                // flag is the depth below the root, so lastLevel counts the root as one level.
                if (lastLevel < (flag + 1))
                {
                    lastLevel = flag + 1;
                }
                item.PointIndex = maxPointIndex;
                this.mlstPointIndexMap.Add(item);
                maxPointIndex ++;
            }
            mintRootTreeNode.ResetTotalValue(this.bIsVertical);
        }
        // Captured before sorting, so PointIndexes reports the top-level nodes in build order even
        // after they are reordered.
        realSequenceIndexes = new List<int>() ;
        for (int i = 0; i < mintRootTreeNode.ChildNodes.Count; i++)
        {
            realSequenceIndexes.Add(mintRootTreeNode.ChildNodes[i].PointIndex);
        }
        // Unsorted calls the total-descending helper and Descending the total-ascending one. Any
        // other mode keeps build order.
        if (BuildMode == SortOrder.Unsorted)
        {
            ChartDrawingHelpers.SortNodesByTotalDesc(mintRootTreeNode);
        }
        else if (BuildMode == SortOrder.Descending)
        {
            ChartDrawingHelpers.SortNodesByTotalAsc(mintRootTreeNode);
        }

        // Cleared only after a full build. The early returns above leave it set.
        isTree = false;
    }

    /// <summary>
    /// Occurs when the tree data changes.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler TreeChanged;

    /// <summary>
    /// Raises the <see cref="E:TreeChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected virtual void OnTreeChanged(EventArgs e)
    {
        // Marks the tree dirty before subscribers run, so a handler that reads Root gets a rebuilt
        // tree.
        isTree = true;
        if (TreeChanged != null)
        {
            TreeChanged(this, e);
        }
    }
}
