namespace FarPoint.Excel
{
    /// <summary>
    /// The walls of a 3-D chart as flags: back wall, side wall, floor; Walls is the back and side
    /// walls together (as the binary format's walls record formats both).
    /// </summary>
    [System.Flags]
    public enum WallType
    {
        BackWall = 1,
        SideWall = 2,
        FloorWall = 4,
        Walls = BackWall | SideWall,
    }
}
