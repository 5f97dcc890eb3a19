namespace FarPoint.Excel
{
    /// <summary>The walls of a 3-D chart: back wall, side wall, floor, or all walls.</summary>
    public enum WallType
    {
        BackWall,
        SideWall,
        FloorWall,
        Walls,
    }
}
