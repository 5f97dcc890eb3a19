namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>TextOrientation values as the callers name them.</summary>
    public enum TextOrientation
    {
        Default = 0,
        Auto = 1,
        Down = 2,
        Downwards = 3,
        Horizontal = 4,
        LeftToRight = 5,
        Normal = 6,
        PreserveExcelValue = 7,
        Realistic = 8,
        RotateDown90 = 9,
        RotateUp90 = 10,
        SnapToShape = 11,
        TextBottomUp = 12,
        TextHorizontal = 13,
        TextHorizontalFlipped = 14,
        TextRotateCustom = 15,
        TextTopDown = 16,
        TextTopDownRTL = 17,
        TextVertical = 18,
        TextVerticalFlipped = 19,
        Up = 20,
        Upwards = 21,
        Vertical = 22,
        VerticalDown = 23,
        VerticalUp = 24,
    }
}
