namespace FarPoint.Excel
{
    /// <summary>
    /// How a drawing object follows the cells under it (the placement of Excel objects).
    /// </summary>
    public enum AnchorProperties
    {
        MOVE_AND_SIZE_WITH_CELLS = 1,
        MOVE_BUT_NO_SIZE_WITH_CELLS = 2,
        NO_MOVE_OR_SIZE_WITH_CELLS = 3,
    }
}
