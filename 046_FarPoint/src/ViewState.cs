/// <summary>
/// Snapshot of a zoom and an offset whose values are set only in the constructor. The offset is
/// held as separate X and Y values, and each Offset read rebuilds a ManipulationBounds.
/// AlmostEquals compares all three values with DoubleMath.AreEqual's tolerance, while Equals
/// requires exact equality. GetHashCode XORs the three hashes, which is consistent with Equals but
/// not with AlmostEquals, so nearly equal states can hash differently.
/// </summary>
internal class ViewState
{
    public ViewState(ManipulationBounds offset, double zoom)
    {
        Offset = offset;
        Zoom = zoom;
    }

    public double Zoom
    {
        get;
        private set;
    }

    public double OffsetX
    {
        get;
        private set;
    }

    public double OffsetY
    {
        get;
        private set;
    }

    public ManipulationBounds Offset
    {
        get
        {
            return new ManipulationBounds(OffsetX, OffsetY);
        }
        private set
        {
            OffsetX = value.X;
            OffsetY = value.Y;
        }
    }

    public bool AlmostEquals(ViewState other)
    {
        return DoubleMath.AreEqual(Zoom, other.Zoom) && DoubleMath.AreEqual(OffsetX, other.OffsetX) && DoubleMath.AreEqual(OffsetY, other.OffsetY);
    }

    public override string ToString()
    {
        return string.Format("Offset: {0}; Zoom: {1}", Offset, Zoom);
    }

    public override bool Equals(object obj)
    {
        ViewState other = obj as ViewState;
        if (other == null)
        {
            return false;
        }

        return Zoom == other.Zoom && OffsetX == other.OffsetX && OffsetY == other.OffsetY;
    }

    public override int GetHashCode()
    {
        return Zoom.GetHashCode() ^ OffsetX.GetHashCode() ^ OffsetY.GetHashCode();
    }
}
