/// <summary>
/// Holds a zoom factor and an x/y offset that are fixed after construction. The offset is kept as
/// two doubles and rebuilt as a new AxisMode on each read. Equals and GetHashCode use exact double
/// equality, while ApproximatelyEquals compares each component with DoubleMath.AreEqual.
/// </summary>
internal class ViewportState
{

    private double zoom;
    private double offsetX;
    private double offsetY;


    public ViewportState(AxisMode offset, double zoom)
    {
        Offset = offset;
        Zoom = zoom;

    }

    public double Zoom
    {
        get { return this.zoom; }
        private set { this.zoom = value; }
    }
    public double OffsetX
    {
        get { return this.offsetX; }
        private set { this.offsetX = value; }
    }
    public double OffsetY
    {
        get { return this.offsetY; }
        private set { this.offsetY = value; }
    }
    public AxisMode Offset
    {
        get { return new AxisMode(this.OffsetX, this.OffsetY); }
        // p_a becomes OffsetX and p_b becomes OffsetY.
        private set { this.OffsetX = value.p_a; this.OffsetY = value.p_b; }
    }

    public bool ApproximatelyEquals(ViewportState other)
    {
        // AreEqual allows a difference below (|a|+|b|+10)×2.22e-16. For zooms 1 and 1+1e-15 the
        // bound is about 2.66e-15, so they count as equal.
        return (
            DoubleMath.AreEqual(this.Zoom, other.Zoom)
                && DoubleMath.AreEqual(this.OffsetX, other.OffsetX)
                    && DoubleMath.AreEqual(this.OffsetY, other.OffsetY));
    }



    public override string ToString()
    {
        return string.Format("Offset: {0}; Zoom: {1}", Offset, Zoom);
    }
    public override bool Equals(object obj)
    {
        ViewportState x = obj as ViewportState;
        if (x == null) return false;

        return (this.Zoom == x.Zoom && this.OffsetX == x.OffsetX && this.OffsetY == x.OffsetY);
    }
    public override int GetHashCode()
    {
        // XOR of the three component hashes, which stays consistent with the exact comparison in
        // Equals.
        return this.Zoom.GetHashCode() ^ this.OffsetX.GetHashCode() ^ this.OffsetY.GetHashCode();
    }
}
