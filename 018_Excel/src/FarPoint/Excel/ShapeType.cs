namespace FarPoint.Excel
{
    /// <summary>
    /// Office drawing shape types (the instance field of an OfficeArtFSP record header).
    /// </summary>
    public enum ShapeType : ushort
    {
        MIN = 0,
        LINE = 20,
        PICTURE_FRAME = 75,
        NOTCHED_CIRCULAR_ARROW = 100,
        TEXT_PLAIN_TEXT = 136,
        HOST_CONTROL = 201,
        TEXT_BOX = 202,
    }
}
