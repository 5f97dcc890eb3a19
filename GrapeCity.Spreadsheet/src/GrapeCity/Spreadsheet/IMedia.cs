using System.IO;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Content kept as bytes with its type (an image of a cell value).</summary>
    public interface IMedia
    {
        string ContentType { get; }

        Stream Data { get; }
    }
}
