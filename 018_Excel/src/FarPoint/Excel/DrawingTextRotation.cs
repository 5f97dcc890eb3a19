namespace FarPoint.Excel
{
    /// <summary>The orientation of the text of a drawing object (the TXO record's codes): horizontal, stacked letters, turned up (270 degrees) or down (90 degrees).</summary>
    public enum DrawingTextRotation
    {
        None = 0,
        Rotate90Hort = 1,
        RotateUpVert270 = 2,
        RotateDownVert90 = 3,
    }
}
