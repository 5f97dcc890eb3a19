namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The shapes of a sheet or a group.</summary>
    public interface IShapes : System.Collections.Generic.IEnumerable<IShape>
    {
        int Count { get; }

        IShape this[int index] { get; }

        IShape this[string name] { get; }
    }
}
