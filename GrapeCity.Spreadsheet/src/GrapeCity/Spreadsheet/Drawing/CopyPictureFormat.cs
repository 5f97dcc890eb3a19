namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The format a range is copied as a picture in.</summary>
    public enum CopyPictureFormat
    {
        Picture = 0,
        Bitmap = 1,
    }
}
