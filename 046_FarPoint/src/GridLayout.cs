/*
 * Lays out each axis as alternating gaps and items, with HeaderColumns/HeaderRows items fixed at
 * the start, FooterColumns/FooterRows items fixed at the end and the items between them following
 * their unscaled positions, and answers per-cell bounds, scale and translation for a zoom preview.
 * Reset must run first: it stores the extent and base zoom and copies sizes and gaps from the
 * layout metrics. Edge arrays are built lazily, unscaled after Reset and scaled for the current
 * zoom ratio after each SetView. Even segment indices are gaps and odd ones are items.
 */
using System;

internal class GridLayout
{
    private readonly IPageLayoutMetrics _layout;
    private readonly IInteractionState _interaction;
    /// <summary>
    /// The ratio _currentZoom/_baseZoom is the scale given to item cells; both are equal right
    /// after Reset.
    /// </summary>
    private double _baseZoom = 1;
    private double _currentZoom = 1;
    private ContentExtent _extent;
    private ManipulationBounds _baseOffset;
    private ManipulationBounds _currentTranslation;
    /// <summary>
    /// Each edge array holds count*2+1 positions; segment j runs from edge j-1 (or 0 when j is 0)
    /// to edge j.
    /// </summary>
    private double[] _horizontalEdges;
    private double[] _verticalEdges;
    private double[] _scaledHorizontalEdges;
    private double[] _scaledVerticalEdges;
    /// <summary>
    /// Each gaps array is one longer than its sizes array; entry 0 is the gap before the first
    /// item.
    /// </summary>
    private double[] _horizontalSizes;
    private double[] _horizontalGaps;
    private double[] _verticalSizes;
    private double[] _verticalGaps;

    public GridLayout(IPageLayoutMetrics layout, IInteractionState interaction)
    {
        this._layout = layout;
        this._interaction = interaction;
    }

    /// <summary>
    /// Equals the length of the vertical edge arrays, built from FirstRow items, so it bounds the
    /// row argument of GetBounds.
    /// </summary>
    public int HorizontalSegmentCount
    {
        get
        {
            return this._layout.FirstRow * 2 + 1;
        }
    }

    public int VerticalSegmentCount
    {
        get
        {
            return this._layout.LastRow * 2 + 1;
        }
    }

    /// <summary>
    /// For edges {10,110,115}, index 1 spans 10 to 110 and index 0 spans 0 to 10.
    /// </summary>
    public RectD GetBounds(int row, int column)
    {
        if (this._horizontalEdges == null)
            this.BuildEdges(this._extent, 1.0, out this._horizontalEdges, out this._verticalEdges);
        double num1 = column == 0 ? 0.0 : this._horizontalEdges[column - 1];
        double num2 = this._horizontalEdges[column];
        double num3 = row == 0 ? 0.0 : this._verticalEdges[row - 1];
        double num4 = this._verticalEdges[row];
        return new RectD(num1, num3, num2 - num1, num4 - num3);
    }

    /// <summary>
    /// Only cells whose row and column are both odd scale; base zoom 1 and current zoom 1.5 give
    /// 1.5, every other cell gives 1.
    /// </summary>
    public double GetZoomScale(int row, int column)
    {
        return row % 2 != 1 || column % 2 != 1 ? 1.0 : this._currentZoom / this._baseZoom;
    }

    public ManipulationBounds GetTranslation(int row, int column)
    {
        if (row % 2 != 1 || column % 2 != 1)
            return new ManipulationBounds();
        if (this._horizontalEdges == null)
            this.BuildEdges(this._extent, 1.0, out this._horizontalEdges, out this._verticalEdges);
        // Segment index to item index, e.g. segment 3 is item 1.
        row = row / 2;
        column = column / 2;
        ManipulationBounds origin = this._baseOffset;
        ManipulationBounds translation = this._currentTranslation;
        // Only the item row equal to FirstColumn keeps the vertical pan and the base offset; other
        // rows scale about their top edge, and rows in the FooterRows range scale about their
        // bottom edge, overriding both.
        if (row != this._layout.FirstColumn)
        {
            translation.Y = 0.0;
            origin.Y = this._verticalEdges[row * 2];
        }
        if (row >= this._layout.FirstRow - this._layout.FooterRows)
            origin.Y = this._verticalEdges[row * 2 + 1];
        if (column != this._layout.LastColumn)
        {
            translation.X = 0.0;
            origin.X = this._horizontalEdges[column * 2];
        }
        if (column >= this._layout.LastRow - this._layout.FooterColumns)
            origin.X = this._horizontalEdges[column * 2 + 1];
        // Adding o*(1-s) after scaling by s keeps o fixed: with o.Y 100 and s 1.5 the shift is
        // -50, so 100 becomes 150 and returns to 100.
        return origin * (1.0 - this._currentZoom / this._baseZoom) + translation;
    }

    public RectD GetScaledBounds(int row, int column)
    {
        if (row % 2 != 1 || column % 2 != 1)
            return this.GetBounds(row, column);
        if (this._scaledHorizontalEdges == null)
            this.BuildEdges(this._extent, this._currentZoom / this._baseZoom, out this._scaledHorizontalEdges, out this._scaledVerticalEdges);
        double num1 = column == 0 ? 0.0 : this._scaledHorizontalEdges[column - 1];
        double num2 = this._scaledHorizontalEdges[column];
        double num3 = row == 0 ? 0.0 : this._scaledVerticalEdges[row - 1];
        double num4 = this._scaledVerticalEdges[row];
        return new RectD(num1, num3, num2 - num1, num4 - num3);
    }

    public void Reset(ContentExtent extent, double zoom, ManipulationBounds offset)
    {
        this._extent = extent;
        this._baseZoom = zoom;
        this._baseOffset = offset;
        this._currentZoom = zoom;
        this._currentTranslation = new ManipulationBounds(0.0, 0.0);
        this._horizontalEdges = null;
        this._verticalEdges = null;
        this._scaledHorizontalEdges = null;
        this._scaledVerticalEdges = null;
        // BuildEdges reads gaps[0] from these arrays, so edge queries need Reset first; index -1
        // of GetColumnWidth and GetColumnOffset gives the leading gap.
        this._horizontalSizes = new double[this._layout.LastRow];
        this._horizontalGaps = new double[this._horizontalSizes.Length + 1];
        this._horizontalGaps[0] = this._layout.GetColumnWidth(-1);
        for (int index = 0; index < this._horizontalSizes.Length; ++index)
        {
            this._horizontalSizes[index] = this._layout.GetRowHeight(index);
            this._horizontalGaps[index + 1] = this._layout.GetColumnWidth(index);
        }
        this._verticalSizes = new double[this._layout.FirstRow];
        this._verticalGaps = new double[this._verticalSizes.Length + 1];
        this._verticalGaps[0] = this._layout.GetColumnOffset(-1);
        for (int index = 0; index < this._verticalSizes.Length; ++index)
        {
            this._verticalSizes[index] = this._layout.GetRowOffset(index);
            this._verticalGaps[index + 1] = this._layout.GetColumnOffset(index);
        }
    }

    public void SetView(double zoom, ManipulationBounds translation)
    {
        // An unchanged view keeps the scaled cache and skips the interaction reset.
        if (this._currentZoom == zoom && this._currentTranslation == translation)
            return;
        this._currentZoom = zoom;
        this._currentTranslation = translation;
        // Only the scaled edges depend on zoom, so the unscaled pair stays cached.
        this._scaledHorizontalEdges = null;
        this._scaledVerticalEdges = null;
        this._interaction.Reset();
    }

    private void BuildEdges(ContentExtent extent, double scale, out double[] horizontalEdges, out double[] verticalEdges)
    {
        horizontalEdges = GridLayout.ComputeEdges(extent.Width, scale, this._layout.LastRow, this._layout.HeaderColumns, this._layout.FooterColumns, this._horizontalSizes, this._horizontalGaps);
        verticalEdges = GridLayout.ComputeEdges(extent.Height, scale, this._layout.FirstRow, this._layout.HeaderRows, this._layout.FooterRows, this._verticalSizes, this._verticalGaps);
    }

    /// <summary>
    /// Leading items are laid forward from gaps[0] with scaled sizes and every edge capped at
    /// extent. Trailing items are laid backward from extent, never below leadingEnd. Middle items
    /// sit at their unscaled running position, passed to DoubleMath.Clamp with trailingStart and
    /// leadingEnd. Gaps are never scaled.
    /// </summary>
    private static double[] ComputeEdges(double extent, double scale, int count, int leadingCount, int trailingCount, double[] sizes, double[] gaps)
    {
        double[] numArray = new double[count * 2 + 1];
        double position = gaps[0];
        double scrollPosition = position;
        for (int index = 0; index < leadingCount; ++index)
        {
            numArray[index * 2] = position;
            double size = sizes[index];
            scrollPosition += size;
            position = Math.Min(extent, position + size * scale);
            numArray[index * 2 + 1] = position;
            double gap = gaps[index + 1];
            scrollPosition += gap;
            position = Math.Min(extent, position + gap);
        }
        double leadingEnd = position;
        double trailingPosition = extent;
        for (int index = 0; index < trailingCount; ++index)
        {
            int item = count - index - 1;
            numArray[item * 2 + 2] = trailingPosition;
            trailingPosition = Math.Max(leadingEnd, trailingPosition - gaps[item + 1]);
            numArray[item * 2 + 1] = trailingPosition;
            trailingPosition = Math.Max(leadingEnd, trailingPosition - sizes[item] * scale);
        }
        double trailingStart = trailingPosition;
        for (int index = 0; index < count - leadingCount - trailingCount; ++index)
        {
            int item = index + leadingCount;
            numArray[item * 2] = DoubleMath.Clamp(scrollPosition, trailingStart, leadingEnd);
            scrollPosition += sizes[item];
            numArray[item * 2 + 1] = DoubleMath.Clamp(scrollPosition, trailingStart, leadingEnd);
            scrollPosition += gaps[item + 1];
        }
        // Pins the middle region: the first middle item starts at leadingEnd, and the last middle
        // edge and the next one both become trailingStart, so the gap between them has zero width.
        // Extent 500, scale 2, sizes {50,100,50}, gaps {10,5,5,5}, one leading and one trailing
        // item give {10,110,115,395,395,495,500}.
        numArray[leadingCount * 2] = leadingEnd;
        numArray[(count - trailingCount) * 2] = trailingStart;
        numArray[(count - trailingCount) * 2 - 1] = trailingStart;
        return numArray;
    }
}
