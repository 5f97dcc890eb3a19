namespace GrapeCity.CalcEngine
{
    /// <summary>A picture put in a cell from a file or the clipboard: its image data (a stream).</summary>
    public class LocalImage : CellImage
    {
        public LocalImage(object data)
        {
            Data = data;
        }

        public object Data { get; set; }
    }
}
