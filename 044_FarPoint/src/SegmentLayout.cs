/*
 * Splits each axis into alternating gap and content segments, and gives each segment its bounds,
 * scale and offset during a zoom. Initialize must run first: it captures the base zoom and offset
 * and reads sizes and gaps from the context. Edge arrays are built lazily and cached, base edges
 * at scale 1 and zoomed edges at the current-to-base ratio. SetZoom discards only the zoomed edges
 * and stops the state machine. Only segments that are odd on both axes scale and move; all others
 * keep scale 1 and offset zero.
 */
using System;

internal class SegmentLayout
{
    private readonly IFormulaContext _context;
    private readonly IStateMachine _stateMachine;
    private ZoomSpec _spec;
    private AxisMode _baseOffset;
    private AxisMode _currentOffset;
    /// <summary>
    /// Each edge array holds 2*count+1 boundaries, where index 2i is where content entry i starts
    /// and 2i+1 is where it ends. Null means the array has not been built yet.
    /// </summary>
    private double[] _primaryEdges;
    private double[] _secondaryEdges;
    private double[] _zoomedPrimaryEdges;
    private double[] _zoomedSecondaryEdges;
    /// <summary>
    /// _primarySizes[i] holds GetRowHeight(i), _primaryGaps[0] holds GetColumnWidth(-1), and
    /// _primaryGaps[i+1] holds GetColumnWidth(i), so there is one more gap than there are sizes.
    /// The secondary arrays follow the same pattern.
    /// </summary>
    private double[] _primarySizes;
    private double[] _primaryGaps;
    private double[] _secondarySizes;
    private double[] _secondaryGaps;
    private double _baseZoom = 1.0;
    private double _currentZoom = 1.0;

    /// <summary>
    /// Each content entry has a gap before it, plus one gap after the last entry, so 3 entries give
    /// 7 segments.
    /// </summary>
    public int HorizontalSegmentCount => _context.FirstRow * 2 + 1;

    public int VerticalSegmentCount => _context.LastRow * 2 + 1;

    public SegmentLayout(IFormulaContext context, IStateMachine stateMachine)
    {
        _context = context;
        _stateMachine = stateMachine;
    }

    /// <summary>
    /// Segment k spans from edges[k-1] to edges[k], and segment 0 starts at 0. For example, edges
    /// beginning 5, 25 put segment 1 at 5 to 25.
    /// </summary>
    public RectangleD GetCellBounds(int row, int column)
    {
        if (_primaryEdges == null) {
            ComputeEdges(_spec, 1.0, out _primaryEdges, out _secondaryEdges);
        }
        double left = ((column == 0) ? 0.0 : _primaryEdges[column - 1]);
        double right = _primaryEdges[column];
        double top = ((row == 0) ? 0.0 : _secondaryEdges[row - 1]);
        double bottom = _secondaryEdges[row];
        return new RectangleD(left, top, right - left, bottom - top);
    }

    public double GetScale(int row, int column)
    {
        if (row % 2 != 1 || column % 2 != 1) {
            return 1.0;
        }
        return _currentZoom / _baseZoom;
    }

    /// <summary>
    /// For a content segment, halves the indices to get entry numbers and picks an anchor from the
    /// base edges. The pan shift is kept only for the entry equal to FirstColumn on rows or
    /// LastColumn on columns. The result is anchor * (1 - ratio) + shift, so anchor 100 at ratio
    /// 1.5 gives -50.
    /// </summary>
    public AxisMode GetOffset(int row, int column)
    {
        if (row % 2 != 1 || column % 2 != 1) {
            return default(AxisMode);
        }
        if (_primaryEdges == null) {
            ComputeEdges(_spec, 1.0, out _primaryEdges, out _secondaryEdges);
        }
        row /= 2;
        column /= 2;
        AxisMode offset = _baseOffset;
        AxisMode shift = _currentOffset;
        if (row != _context.FirstColumn) {
            shift.p_b = 0.0;
            offset.p_b = _secondaryEdges[row * 2];
        }
        // Entries at or past FirstRow - ColumnOffset use their content end edge as the anchor
        // instead of the start edge.
        if (row >= _context.FirstRow - _context.ColumnOffset) {
            offset.p_b = _secondaryEdges[row * 2 + 1];
        }
        if (column != _context.LastColumn) {
            shift.p_a = 0.0;
            offset.p_a = _primaryEdges[column * 2];
        }
        if (column >= _context.LastRow - _context.ColumnSpan) {
            offset.p_a = _primaryEdges[column * 2 + 1];
        }
        return offset * (1.0 - _currentZoom / _baseZoom) + shift;
    }

    /// <summary>
    /// Gap segments fall back to base bounds, and content segments use edges rebuilt at the current
    /// zoom ratio.
    /// </summary>
    public RectangleD GetCellBoundsAtZoom(int row, int column)
    {
        if (row % 2 != 1 || column % 2 != 1) {
            return GetCellBounds(row, column);
        }
        if (_zoomedPrimaryEdges == null) {
            ComputeEdges(_spec, _currentZoom / _baseZoom, out _zoomedPrimaryEdges, out _zoomedSecondaryEdges);
        }
        double left = ((column == 0) ? 0.0 : _zoomedPrimaryEdges[column - 1]);
        double right = _zoomedPrimaryEdges[column];
        double top = ((row == 0) ? 0.0 : _zoomedSecondaryEdges[row - 1]);
        double bottom = _zoomedSecondaryEdges[row];
        return new RectangleD(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Resets the pan shift to zero and drops all cached edges. The sizes read here stay in use
    /// until the next Initialize.
    /// </summary>
    public void Initialize(ZoomSpec spec, double zoom, AxisMode offset)
    {
        _spec = spec;
        _baseZoom = zoom;
        _baseOffset = offset;
        _currentZoom = zoom;
        _currentOffset = new AxisMode(0.0, 0.0);
        _primaryEdges = null;
        _secondaryEdges = null;
        _zoomedPrimaryEdges = null;
        _zoomedSecondaryEdges = null;
        _primarySizes = new double[_context.LastRow];
        _primaryGaps = new double[_primarySizes.Length + 1];
        _primaryGaps[0] = _context.GetColumnWidth(-1);
        for (int i = 0; i < _primarySizes.Length; i++) {
            _primarySizes[i] = _context.GetRowHeight(i);
            _primaryGaps[i + 1] = _context.GetColumnWidth(i);
        }
        _secondarySizes = new double[_context.FirstRow];
        _secondaryGaps = new double[_secondarySizes.Length + 1];
        _secondaryGaps[0] = _context.GetColumnLeft(-1);
        for (int j = 0; j < _secondarySizes.Length; j++) {
            _secondarySizes[j] = _context.GetRowTop(j);
            _secondaryGaps[j + 1] = _context.GetColumnLeft(j);
        }
    }

    /// <summary>
    /// The comparison is exact, so any change invalidates the zoomed edges and stops the state
    /// machine, and an identical call does nothing.
    /// </summary>
    public void SetZoom(double zoom, AxisMode offset)
    {
        if (_currentZoom != zoom || _currentOffset != offset) {
            _currentZoom = zoom;
            _currentOffset = offset;
            _zoomedPrimaryEdges = null;
            _zoomedSecondaryEdges = null;
            _stateMachine.Stop();
        }
    }

    private void ComputeEdges(ZoomSpec spec, double scale, out double[] primaryEdges, out double[] secondaryEdges)
    {
        primaryEdges = BuildEdges(spec.p_c, scale, _context.LastRow, _context.RowSpan, _context.ColumnSpan, _primarySizes, _primaryGaps);
        secondaryEdges = BuildEdges(spec.p_d, scale, _context.FirstRow, _context.RowOffset, _context.ColumnOffset, _secondarySizes, _secondaryGaps);
    }

    /// <summary>
    /// Lays out count entries along length in three passes. Leading entries go forward from the
    /// start with sizes scaled and never pass length. Trailing entries go backward from length and
    /// never pass leadingEnd. Middle entries take their unscaled positions, clamped with
    /// trailingStart and leadingEnd. Example: length 100, gaps 2,1,1,1, sizes 10,20,30, one
    /// leading, one trailing, scale 2. Entry 0 then spans 2 to 22 and entry 2 spans 39 to 99.
    /// </summary>
    private static double[] BuildEdges(double length, double scale, int count, int leading, int trailing, double[] sizes, double[] gaps)
    {
        double[] edges = new double[count * 2 + 1];
        double position = gaps[0];
        // Tracks the unscaled running position, which the middle pass uses for its entries.
        double natural = position;
        for (int i = 0; i < leading; i++) {
            edges[i * 2] = position;
            double size = sizes[i];
            natural += size;
            position = Math.Min(length, position + size * scale);
            edges[i * 2 + 1] = position;
            double gap = gaps[i + 1];
            natural += gap;
            position = Math.Min(length, position + gap);
        }
        double leadingEnd = position;
        position = length;
        for (int j = 0; j < trailing; j++) {
            int index = count - j - 1;
            edges[index * 2 + 2] = position;
            position = Math.Max(leadingEnd, position - gaps[index + 1]);
            edges[index * 2 + 1] = position;
            position = Math.Max(leadingEnd, position - sizes[index] * scale);
        }
        double trailingStart = position;
        for (int k = 0; k < count - leading - trailing; k++) {
            int index2 = k + leading;
            edges[index2 * 2] = DoubleMath.Clamp(natural, trailingStart, leadingEnd);
            natural += sizes[index2];
            edges[index2 * 2 + 1] = DoubleMath.Clamp(natural, trailingStart, leadingEnd);
            natural += gaps[index2 + 1];
        }
        // Pins the start of the first middle entry to leadingEnd and the boundaries on either side
        // of trailingStart to trailingStart. In the example above, this stretches entry 1 to span
        // 23 to 39.
        edges[leading * 2] = leadingEnd;
        edges[(count - trailing) * 2] = trailingStart;
        edges[(count - trailing) * 2 - 1] = trailingStart;
        return edges;
    }
}
