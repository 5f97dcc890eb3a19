/// <summary>
/// Plain value holding an AxisMode with horizontal, vertical and depth values.
/// </summary>
internal struct Coordinate3D
{
    public AxisMode Mode;
    public double Horizontal;
    public double Vertical;
    public double Depth;
}
