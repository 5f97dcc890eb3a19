namespace GrapeCity.Spreadsheet.Drawing.ShapeEditingData
{
    /// <summary>ShapeEditingType values as the callers name them.</summary>
    public enum ShapeEditingType
    {
        Adjust = 0,
        ApplyingEffects = 1,
        CellEditing = 2,
        Crop = 3,
        CropFromImage = 4,
        CropPicture = 5,
        Drag = 6,
        Move = 7,
        Points = 8,
        Resize = 9,
        Rotate = 10,
        SelectDrawingObject = 11,
        TrackFormula = 12,
    }
}
