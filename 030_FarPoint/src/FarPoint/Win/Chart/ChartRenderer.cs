/*
 * Holds the abstract plot-area renderer and its helpers, followed by the layout records a renderer
 * fills while drawing. The helpers order categories on date scales, place the X axis, and decide
 * whether a value axis must be rescaled. Most record classes are fixed-length arrays that the
 * constructor allocates empty and callers fill slot by slot; many derive from SumAccumulator and
 * so carry an ErrorBars list. Error bars are built from running totals: a layout's Accumulate adds
 * each point's values, then AddErrorBars turns each bar into elements through
 * ErrorBarElement.Create and ComputeErrorRange. TreeNodeBox builds a treemap hierarchy recursively
 * from a ChartTreeNode, and the GetBounds methods fold stored coordinates into one rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Serves as the base class for PlotArea renderers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ChartRenderer
    {
        /// <summary>
        /// Draws the chart model inside the rectangle.
        /// </summary>
        public abstract void Paint(Graphics g, RectangleF rectangle, ChartModel model);

        /// <summary>
        /// Finds the chart element at a point of the drawn chart; null when the renderer finds
        /// none there.
        /// </summary>
        public virtual HitTest HitTest(Graphics g, RectangleF rectangle, ChartModel model, float x, float y)
        {
            return null;
        }

        /// <summary>
        /// The rectangle the label area of the given index takes in the chart rectangle.
        /// </summary>
        public virtual RectangleF GetLabelAreaRectangle(Graphics g, RectangleF chartRectangle, ChartModel chartModel, int labelAreaIndex)
        {
            return RectangleF.Empty;
        }

        /// <summary>
        /// The rectangle the legend area of the given index takes in the chart rectangle.
        /// </summary>
        public virtual RectangleF GetLegendAreaRectangle(Graphics g, RectangleF chartRectangle, ChartModel chartModel, int legendAreaIndex)
        {
            return RectangleF.Empty;
        }

        /// <summary>
        /// The size an axis title takes when drawn with the given font and layout.
        /// </summary>
        public virtual SizeF GetAxisTitleSize(Graphics g, PlotArea plotArea, string title, Font titleTextFont, TextDirection titleTextDirection, int titleRotationAngle)
        {
            return SizeF.Empty;
        }

        /// <summary>
        /// Takes the left fifth of Area's width and the upper half of its height, starting at
        /// Area's corner. For Area (10, 20, 500, 300) it yields (10, 20, 100, 150), and while Area
        /// is still Empty the result is a zero rectangle.
        /// </summary>
        internal RectangleF TitleBounds
        {
            get { return new RectangleF(Area.X, Area.Y, Area.Width / 5, Area.Height / 2); }
        }
        /// <summary>
        /// Starts Empty and is read by TitleBounds, so it has to be assigned before TitleBounds
        /// gives a usable rectangle.
        /// </summary>
        internal RectangleF Area = RectangleF.Empty;
        /// <summary>
        /// Fills scale.Indexes with the category position for each tick. A slot holding −1 marks a tick
        /// with no category. Nothing is done unless scale.UseDateValues is set.
        /// </summary>
        internal void AssignCategoryPositions(YPlotArea plotArea, AxisScale scale, double offset, bool singleCategory)
        {
            // For a non-date scale, scale.Indexes is left exactly as it was before the call.
            if (!scale.UseDateValues)
                return;
            // Rounds the offset up to a whole category before it goes to the first series as its
            // starting position; for example, 0.5 gives 1 and 2.0 stays 2.
            int start = (int)Math.Ceiling(offset);
            // Starting at Int32.MinValue lets any category count win. With no series at all, the
            // tick count alone sizes the result.
            int maxCategories = Int32.MinValue;
            for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
            {
                YSeries series = plotArea.Series[seriesIndex] as YSeries;
                // A composite series contributes its largest child's count, and children whose
                // CategoryNames is null are skipped. A plain series is read without a null check.
                if (series is ICompositeSeries)
                {
                    foreach (YSeries child in ((ICompositeSeries)series).Series)
                    {
                        if (child.CategoryNames != null && child.CategoryNames.Count > maxCategories)
                            maxCategories = child.CategoryNames.Count;
                    }
                }
                else
                {
                    // A plain series raises the running maximum to its own count when that count
                    // is larger.
                    if (series.CategoryNames.Count > maxCategories)
                        maxCategories = series.CategoryNames.Count;
                }
            }
            int tickCount = scale.DateTickValues.Count;
            // The slot count is the larger of the category and tick counts, so 7 categories and 5
            // ticks give 7. It sizes both the list capacity and the used array.
            int count = (maxCategories > tickCount) ? maxCategories : tickCount;
            scale.Indexes = new List<int>(count);
            // With a single category and a single slot the result is just position 0, and no
            // series is consulted.
            if (singleCategory && count == 1)
            {
                scale.Indexes.Add(0);
                return;
            }
            // Holds one flag per slot and is handed to GetCategoryEntries together with start and
            // the scale.
            bool[] used = new bool[count];
            List<SeriesEntry> entries = null;
            if (plotArea.Series.Count > 0)
            {
                // Only the first series decides the ordering. A negative result leaves Indexes partly
                // filled, possibly empty, and stops.
                int result = ((YSeries)plotArea.Series[0]).GetCategoryEntries(used, start, out entries, scale);
                if (result < 0)
                    return;
            }
            // Entries stay null when the plot area has no series, which leaves Indexes empty.
            if (entries != null)
            {
                // The first pass copies each entry's point index in entry order and writes −1 for
                // any negative index, giving one slot per entry.
                for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
                {
                    if (entries[entryIndex].PointIndex >= 0)
                        scale.Indexes.Add(entries[entryIndex].PointIndex);
                    else
                        scale.Indexes.Add(-1);
                }
                // Entries whose index is −1 or absent from Indexes are dropped. The index is
                // decremented after RemoveAt so the element that shifted into the slot is not
                // skipped.
                for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
                {
                    if (!scale.Indexes.Contains(entries[entryIndex].PointIndex) || entries[entryIndex].PointIndex == -1)
                    {
                        entries.RemoveAt(entryIndex);
                        entryIndex--;
                    }
                }
                // Sorts the surviving entries with SeriesEntryComparer. The slots keep their
                // positions; only the indexes stored in them are replaced, in sorted order.
                entries.Sort(new SeriesEntryComparer());
                // After the filter, the number of remaining entries equals the number of non −1
                // slots. Every non-negative index was copied into Indexes, and every negative one
                // either matched −1 or was missing, so it was removed; this keeps entries[next] in
                // range.
                int next = 0;
                // Example: entries with indexes 2, −1, 0 give Indexes 2, −1, 0 and the −1 entry is
                // dropped. If the comparer puts 0 before 2, Indexes becomes 0, −1, 2, so the gap
                // keeps its place.
                for (int position = 0; position < scale.Indexes.Count; position++)
                {
                    if (scale.Indexes[position] != -1)
                    {
                        // Each kept slot takes the next sorted index, so the number of −1 gaps and
                        // their positions do not change.
                        scale.Indexes[position] = entries[next].PointIndex;
                        next++;
                    }
                }
            }
        }
        /// <summary>
        /// True for any X axis location other than Origin and Far, including Value, Minimum and
        /// Maximum.
        /// </summary>
        internal bool IsXAxisInside(YPlotArea plotArea)
        {
            return (plotArea.XAxis.Location != AxisLocation.Origin && plotArea.XAxis.Location != AxisLocation.Far);
        }
        /// <summary>
        /// Value returns the custom value, and Minimum, Maximum and Origin return the matching
        /// argument. Any other location, Far included, falls through to 0.
        /// </summary>
        internal double ResolveAxisPosition(YPlotArea plotArea, double minimum, double maximum, double origin)
        {
            switch (plotArea.XAxis.Location)
            {
                case AxisLocation.Value:
                    return plotArea.XAxis.LocationCustomValue;
                case AxisLocation.Minimum:
                    return minimum;
                case AxisLocation.Maximum:
                    return maximum;
                case AxisLocation.Origin:
                    return origin;
            }
            return 0;
        }
        /// <summary>
        /// Returns true unless the Y axes all pass the check below and the relevant automatic
        /// minimum and maximum flags are both on.
        /// </summary>
        internal bool RequiresAxisRescale(PlotArea plotArea, ValueAxis axis)
        {
            // The type tests are tried in order, so a Y plot area is never treated as XY or XYZ.
            // Any other plot area type leaves yAxes null, and the method returns true.
            ValueAxisCollection yAxes = null;
            bool isY = plotArea is YPlotArea;
            bool isXY = !isY && plotArea is XYPlotArea;
            bool isXYZ = !isY && !isXY && plotArea is XYZPlotArea;
            if (isY)
                yAxes = ((YPlotArea)plotArea).YAxes;
            else if (isXY)
                yAxes = ((XYPlotArea)plotArea).YAxes;
            else if (isXYZ)
                yAxes = ((XYZPlotArea)plotArea).YAxes;
            if (yAxes == null)
                return true;
            if (isY)
            {
                // For Y plot areas every Y axis is checked. allOpposite stays true only when each
                // axis has Position OnTicks and a Location that is neither Origin nor Far; an
                // empty collection also keeps it true.
                bool allOpposite = true;
                foreach (ValueAxis yAxis in yAxes)
                {
                    if (yAxis.Position != AxisPosition.OnTicks || yAxis.Location == AxisLocation.Origin || yAxis.Location == AxisLocation.Far)
                    {
                        allOpposite = false;
                        break;
                    }
                }
                YPlotArea yPlotArea = (YPlotArea)plotArea;
                // Here the X axis's automatic flags decide, not the axis argument. For example,
                // all Y axes passing with XAxis.AutoMaximum off still returns true.
                return (!allOpposite || !yPlotArea.XAxis.AutoMaximum || !yPlotArea.XAxis.AutoMinimum);
            }
            else if (isXY || isXYZ)
            {
                XYPlotArea xyPlotArea = isXY ? (XYPlotArea)plotArea : null;
                XYZPlotArea xyzPlotArea = isXYZ ? (XYZPlotArea)plotArea : null;
                bool allOpposite = true;
                // XY and XYZ areas check only the Y axes that some series references through
                // YAxisId, so an unreferenced axis never clears allOpposite.
                if (isXY)
                {
                    foreach (XYSeries series in xyPlotArea.Series)
                    {
                        foreach (ValueAxis yAxis in yAxes)
                        {
                            if (yAxis.AxisId == series.YAxisId)
                            {
                                if (yAxis.Position != AxisPosition.OnTicks || yAxis.Location == AxisLocation.Origin || yAxis.Location == AxisLocation.Far)
                                {
                                    allOpposite = false;
                                    // This break leaves the axis loop, and the test after that
                                    // loop leaves the series loop, so the first failing axis ends
                                    // the scan.
                                    break;
                                }
                            }
                        }
                        if (!allOpposite)
                            break;
                    }
                }
                else
                {
                    foreach (XYZSeries series in xyzPlotArea.Series)
                    {
                        foreach (ValueAxis yAxis in yAxes)
                        {
                            if (yAxis.AxisId == series.YAxisId)
                            {
                                if (yAxis.Position != AxisPosition.OnTicks || yAxis.Location == AxisLocation.Origin || yAxis.Location == AxisLocation.Far)
                                {
                                    allOpposite = false;
                                    break;
                                }
                            }
                        }
                        if (!allOpposite)
                            break;
                    }
                }
                // In XY and XYZ areas, the axis argument's own AutoMinimum and AutoMaximum decide
                // together with the Y axis check.
                return (!allOpposite || !axis.AutoMinimum || !axis.AutoMaximum);
            }
            return true;
        }
    }
}

/// <summary>
/// Passes its four coordinates straight to PositionedItem and adds nothing.
/// </summary>
internal class RectangleElement : PositionedItem
{
    public RectangleElement(float left, float top, float right, float bottom) : base(left, top, right, bottom) { }
}
/// <summary>
/// Keeps a padding and an index beside the TextShape data. TextDirectionValue returns that index,
/// and LeftMargin returns the padding.
/// </summary>
internal class PaddedTextElement : TextShape
{
    private PaddingF padding;
    private int index;
    public int TextDirectionValue { get { return index; } }
    public PaddedTextElement(float left, float top, float right, float bottom, PaddingF padding, TextDirection direction, int textOption, SizeF size, PointF[] points, int index)
        : base(left, top, right, bottom, direction, textOption, size, points)
    {
        this.padding = padding;
        this.index = index;
    }
    public PaddingF LeftMargin { get { return padding; } }
}
/// <summary>
/// Holds a computed error bar as a PositionedItem whose third coordinate is 0 and whose fourth is
/// the signed length, plus a series index and a direction. TextDirectionValue reads the inherited
/// BottomMargin.
/// </summary>
internal class ErrorBarElement : PositionedItem
{
    /// <summary>
    /// Set by Create to the position of the ErrorBars object within series.ActiveErrorBars.
    /// </summary>
    public int SeriesIndex;
    public ErrorBarDirection Direction;
    public float TextDirectionValue { get { return BottomMargin; } }
    public ErrorBarElement(float left, float top, float length, int seriesIndex, ErrorBarDirection direction) : base(left, top, 0f, length)
    {
        SeriesIndex = seriesIndex;
        Direction = direction;
    }
    /// <summary>
    /// Returns null when ComputeErrorRange leaves the error as NaN. That happens for the standard
    /// deviation and standard error types with fewer than two values, and for any value type it
    /// does not handle. sum, sumOfSquares and count are the totals those two statistical types use.
    /// </summary>
    internal static ErrorBarElement Create(IChartDataModel model, Series series, ErrorBars errorBars, double value, double sum, double sumOfSquares, int count, float position, ErrorBarDirection direction = ErrorBarDirection.Y, double scale = 1d)
    {
        // The slot of this ErrorBars object among the series' active bars becomes the element's
        // SeriesIndex.
        int index = series.ActiveErrorBars.IndexOf(errorBars);
        double error, center;
        ComputeErrorRange(errorBars, value, sum, sumOfSquares, count, out error, out center, scale);
        if (double.IsNaN(error))
            return null;
        float start, length;
        // For X bars, start maps the center through ToDisplayX and then ToValueY. length is the
        // mapped distance to center plus error, taken as an absolute value so that only the flips
        // below set its sign.
        if (direction == ErrorBarDirection.X)
        {
            start = model.ToValueY(model.ToDisplayX(center));
            length = Math.Abs(model.ToValueY(model.ToDisplayX(error + center)) - start);
            // A percentage error scales with the value, so a negative value gives a negative error
            // whose sign Math.Abs discarded; negating brings it back. Value −40 at 5 percent gives
            // error −2, so the length ends negative.
            if (value < 0 && errorBars.ValueType == ErrorBarValueType.Percentage)
                length = -length;
            CoordinateMapper2D mapper = model as CoordinateMapper2D;
            // When the primary scale is inverted, the bar direction is flipped once more.
            // This is independent of the percentage flip, so both together cancel out.
            if (mapper != null && mapper.PrimaryScale != null && mapper.PrimaryScale.Inverted)
                length = -length;
            // start becomes the left coordinate and position the top.
            return new ErrorBarElement(start, position, length, index, direction);
        }
        // For Y bars, the center maps through ToPixels and then ToValueX. The same absolute
        // distance and sign flips follow, with model.AxisRange used for the inversion test.
        float top = model.ToValueX(model.ToPixels(center));
        float height = Math.Abs(model.ToValueX(model.ToPixels(error + center)) - top);
        if (value < 0 && errorBars.ValueType == ErrorBarValueType.Percentage)
            height = -height;
        if (model.AxisRange != null && model.AxisRange.Inverted)
            height = -height;
        // Here position is the left coordinate and the mapped center is the top.
        return new ErrorBarElement(position, top, height, index, direction);
    }
    /// <summary>
    /// center defaults to the point's value. error stays NaN for any value type not listed, which
    /// makes Create return null.
    /// </summary>
    internal static void ComputeErrorRange(ErrorBars errorBars, double value, double sum, double sumOfSquares, int count, out double error, out double center, double scale)
    {
        center = value;
        error = double.NaN;
        switch (errorBars.ValueType)
        {
            case ErrorBarValueType.FixedValue:
                // The fixed error is multiplied by scale, which Create defaults to 1.
                error = errorBars.Value * scale;
                break;
            case ErrorBarValueType.Percentage:
                // For example, value 40 with errorBars.Value 5 gives an error of 2.
                error = (value * errorBars.Value) / 100;
                break;
            case ErrorBarValueType.StandardDeviation:
            case ErrorBarValueType.StandardError:
                // Sample statistics need at least two values, so zero or one value yields NaN and
                // no bar.
                if (count < 2)
                {
                    error = double.NaN;
                    return;
                }
                // Computes the sample standard deviation from the running totals as (n·Σx² −
                // (Σx)²) / (n(n−1)), clamped at 0 so rounding never hands Math.Sqrt a negative.
                // For values 2, 4 and 6: sum 12, sum of squares 56, n 3 give (168 − 144)/6 = 4, so
                // the deviation is 2.
                error = Math.Sqrt(Math.Max(0, ((count * sumOfSquares) - (sum * sum)) / (count * (count - 1d))));
                // Standard deviation bars scale by errorBars.Value and center on the mean, which
                // is 4 in that example. Standard error divides by √n, giving 2/√3 ≈ 1.155, and
                // stays centered on the point's value.
                if (errorBars.ValueType == ErrorBarValueType.StandardDeviation)
                {
                    error = error * errorBars.Value;
                    center = sum / count;
                }
                else
                    error = error / Math.Sqrt(count);
                break;
        }
    }
}
/// <summary>
/// A PositionedItem with an index, which is −1 when none is given; TextDirectionValue returns it.
/// </summary>
internal class IndexedElement : PositionedItem
{
    private int index;
    public int TextDirectionValue { get { return index; } }
    public IndexedElement(float left, float top, float right, float bottom) : this(left, top, right, bottom, -1) { }
    public IndexedElement(float left, float top, float right, float bottom, int index) : base(left, top, right, bottom)
    {
        this.index = index;
    }
}
/// <summary>
/// A PositionedItem that is visible by default and holds IBoundsHolder bounds, empty until set. The
/// index constructor stores the index in the inherited TextDirectionValue.
/// </summary>
internal class SelectableLabel : PositionedItem, IBoundsHolder
{
    private bool isVisible = true;
    private RectangleF bounds;
    public SelectableLabel(float left, float top, float right, float bottom) : base(left, top, right, bottom) { }
    public SelectableLabel(float left, float top, float right, float bottom, int index) : this(left, top, right, bottom)
    {
        TextDirectionValue = index;
    }
    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }
    public RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }
}
/// <summary>
/// Has the same members, defaults and index handling as SelectableLabel.
/// </summary>
internal class SelectableMarker : PositionedItem, IBoundsHolder
{
    private bool isVisible = true;
    private RectangleF bounds;
    public SelectableMarker(float left, float top, float right, float bottom) : base(left, top, right, bottom) { }
    public SelectableMarker(float left, float top, float right, float bottom, int index) : this(left, top, right, bottom)
    {
        TextDirectionValue = index;
    }
    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }
    public RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }
}
/// <summary>
/// Three floats fixed at construction, with no setters.
/// </summary>
internal class ValueTriple
{
    private float first;
    private float second;
    private float third;
    public ValueTriple(float first, float second, float third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }
    public float First { get { return first; } }
    public float Second { get { return second; } }
    public float Third { get { return third; } }
}
/// <summary>
/// The list starts empty for every holder, and AddErrorBars appends the created elements to it.
/// </summary>
internal class ErrorBarHolder
{
    internal List<ErrorBarElement> ErrorBars = new List<ErrorBarElement>();
}
internal class LayoutNode : ElementKey
{
}
/// <summary>
/// Accumulate adds each value to a running sum, a sum of squares and a count, the three totals that
/// ComputeErrorRange takes.
/// </summary>
internal class SumAccumulator : ErrorBarHolder
{
    private double sum;
    private double sumOfSquares;
    private int count;
    internal void Accumulate(double value)
    {
        sum += value;
        sumOfSquares += value * value;
        count++;
    }
}
internal class OrderedItem : LayoutNode
{
    private int order;
    public int Order { get { return order; } set { order = value; } }
}
/// <summary>
/// Holds eleven arrays that all have the constructor's length. The constructor allocates them with
/// every slot null, including the dictionary and list slots, so callers must create each slot's
/// contents.
/// </summary>
internal class SeriesLayoutData : SumAccumulator
{
    private LayoutRectangle[] points;
    private Dictionary<ElementKey, int>[] pointIndexes;
    private Dictionary<PaddedTextElement, int>[] elementIndexes;
    private List<LayoutRectangle>[] pointLists;
    private MarkerElement[] markers;
    private List<IndexedElement>[] indexLists;
    private IndexedElement[] indexes;
    private LayoutRectangle[] leftPoints;
    private LayoutRectangle[] rightPoints;
    private LayoutRectangle[] topPoints;
    private LayoutRectangle[] bottomPoints;
    private RectangleF bounds;
    public RectangleF Bounds { get { return bounds; } set { bounds = value; } }
    public IndexedElement[] Indexes { get { return indexes; } }
    internal List<LayoutRectangle>[] PointLists { get { return pointLists; } }
    internal MarkerElement[] Markers { get { return markers; } }
    /// <summary>
    /// Reports the constructor's count, not the number of filled slots.
    /// </summary>
    internal int MarkerCount { get { return markers.Length; } }
    internal List<IndexedElement>[] IndexLists { get { return indexLists; } }
    internal Dictionary<ElementKey, int>[] PointIndexes { get { return pointIndexes; } }
    internal Dictionary<PaddedTextElement, int>[] ElementIndexes { get { return elementIndexes; } }
    internal LayoutRectangle[] LeftPoints { get { return leftPoints; } }
    internal LayoutRectangle[] RightPoints { get { return rightPoints; } }
    internal LayoutRectangle[] Points { get { return points; } }
    internal LayoutRectangle[] TopPoints { get { return topPoints; } }
    internal LayoutRectangle[] BottomPoints { get { return bottomPoints; } }
    public SeriesLayoutData(int count)
    {
        elementIndexes = new Dictionary<PaddedTextElement, int>[count];
        pointIndexes = new Dictionary<ElementKey, int>[count];
        markers = new MarkerElement[count];
        pointLists = new List<LayoutRectangle>[count];
        indexLists = new List<IndexedElement>[count];
        indexes = new IndexedElement[count];
        leftPoints = new LayoutRectangle[count];
        rightPoints = new LayoutRectangle[count];
        points = new LayoutRectangle[count];
        topPoints = new LayoutRectangle[count];
        bottomPoints = new LayoutRectangle[count];
    }
}
/// <summary>
/// The markers and labels arrays have equal length, and Count reports it. IsStacked is false unless
/// the two-argument constructor sets it.
/// </summary>
internal class PointLayoutData : SumAccumulator
{
    private bool isStacked;
    private MarkerElement[] markers;
    private PaddedTextElement[] labels;
    public PointLayoutData(int count)
    {
        markers = new MarkerElement[count];
        labels = new PaddedTextElement[count];
    }
    public PointLayoutData(int count, bool isStacked)
    {
        markers = new MarkerElement[count];
        labels = new PaddedTextElement[count];
        this.isStacked = isStacked;
    }
    public int Count { get { return labels.Length; } }
    public MarkerElement[] Markers { get { return markers; } }
    public PaddedTextElement[] Labels { get { return labels; } }
    public bool IsStacked { get { return isStacked; } }
}
/// <summary>
/// Allocates count − 1 connector slots, so 5 gives 4, and leaves the array null for count 0 or 1.
/// Its Count property returns this connector array and hides the inherited integer Count.
/// </summary>
internal class StackedLayoutData : PointLayoutData
{
    private SelectableMarker[] connectors;
    public StackedLayoutData(int count) : base(count)
    {
        if (count > 1)
            connectors = new SelectableMarker[count - 1];
    }
    public SelectableMarker[] Count { get { return connectors; } }
}
/// <summary>
/// For a node with children, builds the whole TreeNodeBox tree and keeps only the top box's
/// Children list; the top box itself is not stored. For a leaf node, Nodes stays null.
/// </summary>
internal class TreeNodeLayout : ErrorBarHolder
{
    private int level;
    private List<TreeNodeBox> nodes;
    public List<TreeNodeBox> Nodes { get { return nodes; } }
    public TreeNodeLayout(int level, RectangleF bounds, ChartTreeNode node, float horizontalGap, float verticalGap)
    {
        this.level = level;
        if (node.ChildNodes.Count > 0)
            nodes = new TreeNodeBox(bounds, node, horizontalGap, verticalGap).Children;
    }
    public int Level { get { return level; } }
}
internal class TreeNodeBox : LayoutNode
{
    private List<TreeNodeBox> children;
    private RectangleF bounds = RectangleF.Empty;
    private RectangleF contentBounds = RectangleF.Empty;
    private int pointIndex;
    private ChartTreeNode treeNode;
    public RectangleF Bounds { get { return bounds; } set { bounds = value; } }
    public List<TreeNodeBox> Children { get { return children; } }
    public RectangleF ContentBounds { get { return contentBounds; } }
    public int PointIndex { get { return pointIndex; } }
    public ChartTreeNode TreeNode { get { return treeNode; } }
    /// <summary>
    /// The least content height that must remain after one gap for children to be shown.
    /// </summary>
    private const float MinimumHeight = 1f;
    /// <summary>
    /// True only when the box's tree node has children and the content height leaves room for them.
    /// </summary>
    public bool CanShowChildren(Graphics graphics, bool showHeader, float gap)
    {
        return (TreeNode != null && TreeNode.ChildNodes != null && TreeNode.ChildNodes.Count > 0 && HasRoomForChildren(graphics, showHeader, gap));
    }
    /// <summary>
    /// Needs room for both gaps and at least MinimumHeight left after one gap. Gap 4 with height 8
    /// passes (8 ≤ 8 and 4 ≥ 1), while height 6 fails.
    /// </summary>
    private bool HasRoomForChildren(Graphics graphics, bool showHeader, float gap)
    {
        return (gap * 2 <= contentBounds.Height && contentBounds.Height - gap >= MinimumHeight);
    }
    public TreeNodeBox(RectangleF bounds, ChartTreeNode node) : this(bounds, node, 0, 0) { }
    /// <summary>
    /// Builds the box and then, recursively, one child box per treemap item. contentBounds keeps
    /// the full bounds passed in.
    /// </summary>
    public TreeNodeBox(RectangleF bounds, ChartTreeNode node, float horizontalGap, float verticalGap)
    {
        treeNode = node;
        contentBounds = bounds;
        pointIndex = node.PointIndex;
        if (node.ChildNodes.Count > 0)
        {
            // A vertical gap that would take the whole height is dropped, so height 10 with gap 5
            // sets it to 0.
            if (bounds.Height <= verticalGap * 2)
                verticalGap = 0;
            // The root lays its children out over its full bounds and passes the gaps on. Each
            // non-root box shrinks its layout area by the gaps, offsets its children by them, and
            // passes 0 on. Gaps therefore apply only inside the root's direct children.
            bool isRoot = node.Parent == null;
            TreemapLayout layout = new TreemapLayout(bounds.Width - (!isRoot ? horizontalGap : 0), bounds.Height - (!isRoot ? verticalGap : 0), node);
            // Items are matched to node.ChildNodes by position, so GetItems must return no more
            // items than the node has children, in child order.
            List<TreemapNode> items = layout.GetItems();
            children = new List<TreeNodeBox>();
            for (int index = 0; index < items.Count; index++)
            {
                // Item offsets come from the treemap layout relative to the box. Both gaps shift
                // only non-root children.
                RectangleF itemBounds = new RectangleF(bounds.X + (float)items[index].x + (!isRoot ? horizontalGap : 0), bounds.Y + (float)items[index].y + (!isRoot ? verticalGap : 0), (float)items[index].width, (float)items[index].height);
                TreeNodeBox child = new TreeNodeBox(itemBounds, node.ChildNodes[index], isRoot ? horizontalGap : 0, isRoot ? verticalGap : 0);
                children.Add(child);
            }
        }
    }
}
/// <summary>
/// Stores the four coordinates, width, height and an index. Its Order returns that index, −1 by
/// default, and hides OrderedItem's settable Order.
/// </summary>
internal class MarkerElement : OrderedItem, IBoundsHolder
{
    private float left;
    private float top;
    private float right;
    private float bottom;
    private float width;
    private float height;
    private int index;
    private bool isVisible = true;
    private RectangleF bounds;
    public int Order { get { return index; } }
    public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
    public RectangleF Bounds { get { return bounds; } set { bounds = value; } }
    public MarkerElement(float left, float top, float right, float bottom, float width, float height) : this(left, top, right, bottom, width, height, -1) { }
    public MarkerElement(float left, float top, float right, float bottom, float width, float height, int index)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
        this.width = width;
        this.height = height;
        this.index = index;
    }
    public float Left { get { return left; } }
    public float Top { get { return top; } }
    public float Right { get { return right; } }
    public float Bottom { get { return bottom; } }
    public float Width { get { return width; } }
    public float Height { get { return height; } }
}
/// <summary>
/// Item array of the given length, every slot null until callers fill it.
/// </summary>
internal class SeriesLayoutCollection : SumAccumulator
{
    private SeriesLayoutData[] items;
    public SeriesLayoutCollection(int count)
    {
        items = new SeriesLayoutData[count];
    }
    public SeriesLayoutData[] Items { get { return items; } }
}
/// <summary>
/// Item array of the given length, every slot null until callers fill it.
/// </summary>
internal class PointLayoutCollection : SumAccumulator
{
    private PointLayoutData[] items;
    public PointLayoutCollection(int count)
    {
        items = new PointLayoutData[count];
    }
    public PointLayoutData[] Items { get { return items; } }
}
/// <summary>
/// Same layout as PointLayoutCollection: an item array of the given length with null slots.
/// </summary>
internal class PointLayoutSet : SumAccumulator
{
    private PointLayoutData[] items;
    public PointLayoutSet(int count)
    {
        items = new PointLayoutData[count];
    }
    public PointLayoutData[] Items { get { return items; } }
}
/// <summary>
/// Three arrays of the same length, with Count reporting the padded-text array's length.
/// </summary>
internal class LabelLayoutData : SumAccumulator
{
    private IndexedElement[] labels;
    private ValueTriple[] values;
    private PaddedTextElement[] paddedTexts;
    public LabelLayoutData(int count)
    {
        labels = new IndexedElement[count];
        values = new ValueTriple[count];
        paddedTexts = new PaddedTextElement[count];
    }
    public int Count { get { return paddedTexts.Length; } }
    public IndexedElement[] Labels { get { return labels; } }
    public ValueTriple[] Values { get { return values; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
}
internal class LabelLayoutCollection : SumAccumulator
{
    private LabelLayoutData[] items;
    public LabelLayoutCollection(int count)
    {
        items = new LabelLayoutData[count];
    }
    public LabelLayoutData[] Items { get { return items; } }
}
/// <summary>
/// Four arrays of one length, with Count taken from the padded-text array.
/// </summary>
internal class ExtendedLayoutData : SumAccumulator
{
    private PointGroup[] groups;
    private IndexedElement[] labels;
    private ValueTriple[] values;
    private PaddedTextElement[] paddedTexts;
    public ExtendedLayoutData(int count)
    {
        groups = new PointGroup[count];
        labels = new IndexedElement[count];
        values = new ValueTriple[count];
        paddedTexts = new PaddedTextElement[count];
    }
    public int Count { get { return paddedTexts.Length; } }
    public PointGroup[] Groups { get { return groups; } }
    public IndexedElement[] Labels { get { return labels; } }
    public ValueTriple[] Values { get { return values; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
}
/// <summary>
/// Order returns the order given to the constructor, −1 by default, from its own field rather than
/// from OrderedItem.
/// </summary>
internal class PointGroup : OrderedItem
{
    private int order;
    private LayoutRectangle[] points;
    public int Order { get { return order; } }
    public PointGroup(int count) : this(count, -1) { }
    public PointGroup(int count, int order)
    {
        points = new LayoutRectangle[count];
        this.order = order;
    }
    public LayoutRectangle[] Points { get { return points; } }
}
/// <summary>
/// A rectangle usable as an ElementKey, whose position and size are fixed at construction.
/// </summary>
internal class LayoutRectangle : ElementKey
{
    private float x;
    private float y;
    private float width;
    private float height;
    public LayoutRectangle(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
    public float X { get { return x; } }
    public float Y { get { return y; } }
    public float Width { get { return width; } }
    public float Height { get { return height; } }
}
internal class ExtendedLayoutCollection : SumAccumulator
{
    private ExtendedLayoutData[] items;
    public ExtendedLayoutCollection(int count)
    {
        items = new ExtendedLayoutData[count];
    }
    public ExtendedLayoutData[] Items { get { return items; } }
}
internal class GroupedLayoutData : SumAccumulator
{
    private LayoutGroup[] groups;
    private ValueTriple[] values;
    private PaddedTextElement[] paddedTexts;
    public GroupedLayoutData(int count)
    {
        groups = new LayoutGroup[count];
        values = new ValueTriple[count];
        paddedTexts = new PaddedTextElement[count];
    }
    public LayoutGroup[] Groups { get { return groups; } }
    public int Count { get { return paddedTexts.Length; } }
    public ValueTriple[] Values { get { return values; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
    /// <summary>
    /// Folds every non-null triangle of every non-null group into one rectangle. The horizontal
    /// extent comes from Order and X2, and the vertical extent from Y1, Y2, X3 and Y3. With
    /// horizontal false the two extents swap, so the X span becomes the height.
    /// </summary>
    public RectangleF GetBounds(bool horizontal)
    {
        // Starting at the opposite extremes lets the first triangle set all four limits. With no
        // triangles the corner stays at Single.MaxValue and the size is negative infinity, because
        // MinValue − MaxValue overflows.
        float minX = Single.MaxValue, minY = Single.MaxValue, maxX = Single.MinValue, maxY = Single.MinValue;
        for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++)
        {
            LayoutGroup group = groups[groupIndex];
            if (group != null)
                for (int index = 0; index < group.Order.Length; index++)
                {
                    TrianglePoints triangle = group.Order[index];
                    if (triangle != null)
                    {
                        minX = Math.Min(minX, Math.Min(triangle.Order, triangle.X2));
                        minY = Math.Min(minY, Math.Min(triangle.Y1, triangle.Y2));
                        minY = Math.Min(minY, Math.Min(triangle.X3, triangle.Y3));
                        maxX = Math.Max(maxX, Math.Max(triangle.Order, triangle.X2));
                        maxY = Math.Max(maxY, Math.Max(triangle.Y1, triangle.Y2));
                        maxY = Math.Max(maxY, Math.Max(triangle.X3, triangle.Y3));
                    }
                }
        }
        return horizontal ? new RectangleF(minX, minY, maxX - minX, maxY - minY) : new RectangleF(minY, minX, maxY - minY, maxX - minX);
    }
}
/// <summary>
/// Order here returns the triangle array, while the constructor's order goes to OrderedItem.Order,
/// −1 by default.
/// </summary>
internal class LayoutGroup : OrderedItem
{
    private TrianglePoints[] triangles;
    public LayoutGroup(int count) : this(count, -1) { }
    public LayoutGroup(int count, int order)
    {
        triangles = new TrianglePoints[count];
        base.Order = order;
    }
    public TrianglePoints[] Order { get { return triangles; } }
}
/// <summary>
/// Six coordinates fixed at construction. The first x is exposed as Order, which hides
/// OrderedItem's settable Order.
/// </summary>
internal class TrianglePoints : OrderedItem
{
    private float x1;
    private float y1;
    private float x2;
    private float y2;
    private float x3;
    private float y3;
    public TrianglePoints(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        this.x1 = x1;
        this.y1 = y1;
        this.x2 = x2;
        this.y2 = y2;
        this.x3 = x3;
        this.y3 = y3;
    }
    public float Order { get { return x1; } }
    public float Y1 { get { return y1; } }
    public float X2 { get { return x2; } }
    public float Y2 { get { return y2; } }
    public float X3 { get { return x3; } }
    public float Y3 { get { return y3; } }
}
/// <summary>
/// Item array of the given length, every slot null until callers fill it.
/// </summary>
internal class GroupedLayoutCollection : SumAccumulator
{
    private GroupedLayoutData[] items;
    public GroupedLayoutCollection(int count)
    {
        items = new GroupedLayoutData[count];
    }
    public GroupedLayoutData[] Items { get { return items; } }
}
/// <summary>
/// Keeps separate totals for high, low and close in slots 0, 1 and 2, and AddErrorBars hands each
/// value kind its own slot.
/// </summary>
internal class HighLowLayoutData : SumAccumulator
{
    private SelectableMarker[] upperBars;
    private SelectableMarker[] lowerBars;
    private PaddedTextElement[] paddedTexts;
    private double[] sums;
    private double[] sumsOfSquares;
    private int[] counts;
    public HighLowLayoutData(int count)
    {
        upperBars = new SelectableMarker[count];
        lowerBars = new SelectableMarker[count];
        paddedTexts = new PaddedTextElement[count];
        sums = new double[3];
        sumsOfSquares = new double[3];
        counts = new int[3];
    }
    /// <summary>
    /// Every call increments all three counts, so they stay equal. Accumulate must run for all
    /// points before AddErrorBars so that statistical bars use the full totals.
    /// </summary>
    internal void Accumulate(double high, double low, double close)
    {
        sums[0] += high;
        sums[1] += low;
        sums[2] += close;
        sumsOfSquares[0] += high * high;
        sumsOfSquares[1] += low * low;
        sumsOfSquares[2] += close * close;
        counts[0]++;
        counts[1]++;
        counts[2]++;
    }
    /// <summary>
    /// Each upper bar carries the high and low error bars, and each lower bar carries the close
    /// bar. The bar's TextDirectionValue selects the point in the series value lists.
    /// </summary>
    internal void AddErrorBars(HighLowCloseSeries series, PlotContext context)
    {
        int count = Count;
        for (int index = 0; index < count; index++)
        {
            SelectableMarker bar = upperBars[index];
            if (bar != null)
            {
                // The midpoint of LeftMargin and RightMargin, so 10 and 30 give 20.
                float position = (bar.LeftMargin + bar.RightMargin) / 2;
                ErrorBars errorBars = null;
                if ((errorBars = series.HighErrorBars) != null)
                {
                    double high = series.HighValues[bar.TextDirectionValue];
                    ErrorBars.Add(ErrorBarElement.Create(context, series, errorBars, high, sums[0], sumsOfSquares[0], counts[0], position));
                }
                if ((errorBars = series.LowErrorBars) != null)
                {
                    double low = series.LowValues[bar.TextDirectionValue];
                    ErrorBars.Add(ErrorBarElement.Create(context, series, errorBars, low, sums[1], sumsOfSquares[1], counts[1], position));
                }
            }
            // The lower bar is tested on its own, so an index may have either bar or both.
            if ((bar = lowerBars[index]) != null)
            {
                float position = (bar.LeftMargin + bar.RightMargin) / 2;
                ErrorBars errorBars = null;
                if ((errorBars = series.CloseErrorBars) != null)
                {
                    double close = series.CloseValues[bar.TextDirectionValue];
                    ErrorBars.Add(ErrorBarElement.Create(context, series, errorBars, close, sums[2], sumsOfSquares[2], counts[2], position));
                }
            }
        }
    }
    public SelectableMarker[] UpperBars { get { return upperBars; } }
    public SelectableMarker[] LowerBars { get { return lowerBars; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
    public int Count { get { return paddedTexts.Length; } }
}
internal class ThreeBarLayoutData : SumAccumulator
{
    private SelectableMarker[] firstBars;
    private SelectableMarker[] secondBars;
    private SelectableMarker[] thirdBars;
    private PaddedTextElement[] paddedTexts;
    public ThreeBarLayoutData(int count)
    {
        firstBars = new SelectableMarker[count];
        secondBars = new SelectableMarker[count];
        thirdBars = new SelectableMarker[count];
        paddedTexts = new PaddedTextElement[count];
    }
    public SelectableMarker[] FirstBars { get { return firstBars; } }
    public SelectableMarker[] SecondBars { get { return secondBars; } }
    public SelectableMarker[] ThirdBars { get { return thirdBars; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
    public int Count { get { return paddedTexts.Length; } }
}
/// <summary>
/// Keeps totals for open, high, low and close in slots 0, 1, 2 and 3.
/// </summary>
internal class CandlestickLayoutData : SumAccumulator
{
    private SelectableMarker[] bars;
    private SelectableLabel[] bodies;
    private PaddedTextElement[] paddedTexts;
    private double[] sums;
    private double[] sumsOfSquares;
    private int[] counts;
    public CandlestickLayoutData(int count)
    {
        bars = new SelectableMarker[count];
        bodies = new SelectableLabel[count];
        paddedTexts = new PaddedTextElement[count];
        sums = new double[4];
        sumsOfSquares = new double[4];
        counts = new int[4];
    }
    internal void Accumulate(double open, double high, double low, double close)
    {
        sums[0] += open;
        sums[1] += high;
        sums[2] += low;
        sums[3] += close;
        sumsOfSquares[0] += open * open;
        sumsOfSquares[1] += high * high;
        sumsOfSquares[2] += low * low;
        sumsOfSquares[3] += close * close;
        counts[0]++;
        counts[1]++;
        counts[2]++;
        counts[3]++;
    }
    /// <summary>
    /// Bars carry the high and low error bars, and bodies carry the close and open ones. Each is
    /// placed at its element's margin midpoint and looks up its value by TextDirectionValue; either
    /// element may be missing for an index.
    /// </summary>
    internal void AddErrorBars(CandlestickSeries series, PlotContext context)
    {
        int count = Count;
        for (int index = 0; index < count; index++)
        {
            SelectableMarker bar = this.bars[index];
            SelectableLabel body = this.bodies[index];
            if (bar != null)
            {
                float position = (bar.LeftMargin + bar.RightMargin) / 2;
                ErrorBars errorBars = null;
                if ((errorBars = series.HighErrorBars) != null)
                {
                    double high = series.HighValues[bar.TextDirectionValue];
                    ErrorBars.Add(ErrorBarElement.Create(context, series, errorBars, high, sums[1], sumsOfSquares[1], counts[1], position));
                }
                if ((errorBars = series.LowErrorBars) != null)
                {
                    double low = series.LowValues[bar.TextDirectionValue];
                    ErrorBars.Add(ErrorBarElement.Create(context, series, errorBars, low, sums[2], sumsOfSquares[2], counts[2], position));
                }
            }
            if (body != null)
            {
                float position = (body.LeftMargin + body.RightMargin) / 2;
                ErrorBars errorBars = null;
                if ((errorBars = series.CloseErrorBars) != null)
                {
                    double close = series.CloseValues[body.TextDirectionValue];
                    ErrorBars.Add(ErrorBarElement.Create(context, series, errorBars, close, sums[3], sumsOfSquares[3], counts[3], position));
                }
                if ((errorBars = series.OpenErrorBars) != null)
                {
                    double open = series.OpenValues[body.TextDirectionValue];
                    ErrorBars.Add(ErrorBarElement.Create(context, series, errorBars, open, sums[0], sumsOfSquares[0], counts[0], position));
                }
            }
        }
    }
    public SelectableMarker[] Bars { get { return bars; } }
    public SelectableLabel[] Bodies { get { return bodies; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
    public int Count { get { return paddedTexts.Length; } }
}
/// <summary>
/// Two arrays of one length, with Count from the padded-text array.
/// </summary>
internal class BoxLayoutData : SumAccumulator
{
    private BoxElement[] items;
    private PaddedTextElement[] paddedTexts;
    public BoxLayoutData(int count)
    {
        items = new BoxElement[count];
        paddedTexts = new PaddedTextElement[count];
    }
    public BoxElement[] Items { get { return items; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
    public int Count { get { return paddedTexts.Length; } }
}
/// <summary>
/// Keeps four coordinates and is visible by default. Its order, when given, goes to
/// OrderedItem.Order.
/// </summary>
internal class BoxElement : OrderedItem, IBoundsHolder
{
    private float left;
    private float top;
    private float right;
    private float bottom;
    private bool isVisible = true;
    private RectangleF bounds;
    public BoxElement(float left, float top, float right, float bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }
    public BoxElement(float left, float top, float right, float bottom, int order) : this(left, top, right, bottom)
    {
        base.Order = order;
    }
    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }
    /// <summary>
    /// On the first read while empty, bounds are computed from the four coordinates by
    /// ChartDrawingHelpers.NormalizeRect and then cached. Setting a value overrides the cache, and
    /// setting Empty brings the computed value back on the next read.
    /// </summary>
    public RectangleF Bounds
    {
        get
        {
            if (bounds.IsEmpty)
                bounds = ChartDrawingHelpers.NormalizeRect(left, top, right, bottom);
            return bounds;
        }
        set { bounds = value; }
    }
    /// <summary>
    /// Returns the left coordinate and hides OrderedItem's settable Order.
    /// </summary>
    public float Order { get { return left; } }
    public float Top { get { return top; } }
    public float Right { get { return right; } }
    public float Bottom { get { return bottom; } }
}
/// <summary>
/// Three arrays of one length, with Count from the padded-text array.
/// </summary>
internal class StackedBoxLayoutData : SumAccumulator
{
    private AxisLayout[] boxes;
    private ValueTriple[] points;
    private PaddedTextElement[] paddedTexts;
    public StackedBoxLayoutData(int count)
    {
        boxes = new AxisLayout[count];
        points = new ValueTriple[count];
        paddedTexts = new PaddedTextElement[count];
    }
    public AxisLayout[] Boxes { get { return boxes; } }
    public ValueTriple[] Points { get { return points; } }
    public PaddedTextElement[] PaddedTexts { get { return paddedTexts; } }
    public int Count { get { return paddedTexts.Length; } }
    /// <summary>
    /// The same fold as GroupedLayoutData.GetBounds, over non-null boxes. The horizontal extent
    /// comes from Order and FourthValue, and the vertical extent from SecondValue, FifthValue,
    /// ThirdValue and SixthValue. With horizontal false the extents swap, and with no boxes the
    /// result keeps the starting extremes.
    /// </summary>
    public RectangleF GetBounds(bool horizontal)
    {
        float minX = Single.MaxValue, minY = Single.MaxValue, maxX = Single.MinValue, maxY = Single.MinValue;
        for (int index = 0; index < boxes.Length; index++)
        {
            AxisLayout box = boxes[index];
            if (box != null)
            {
                minX = Math.Min(minX, Math.Min(box.Order, box.FourthValue));
                minY = Math.Min(minY, Math.Min(box.SecondValue, box.FifthValue));
                minY = Math.Min(minY, Math.Min(box.ThirdValue, box.SixthValue));
                maxX = Math.Max(maxX, Math.Max(box.Order, box.FourthValue));
                maxY = Math.Max(maxY, Math.Max(box.SecondValue, box.FifthValue));
                maxY = Math.Max(maxY, Math.Max(box.ThirdValue, box.SixthValue));
            }
        }
        return horizontal ? new RectangleF(minX, minY, maxX - minX, maxY - minY) : new RectangleF(minY, minX, maxY - minY, maxX - minX);
    }
}
