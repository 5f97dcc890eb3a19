namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The shapes of a sheet or a group.</summary>
    public interface IShapes : System.Collections.Generic.IEnumerable<IShape>
    {
        int Count { get; }

        IShape this[int index] { get; }

        IShape this[string name] { get; }

        /// <summary>The shapes selected (of a sheet; of a group: its selected shapes).</summary>
        IShapeRange SelectedShapes { get; }

        /// <summary>Some of the shapes as a range.</summary>
        IShapeRange Range(Shape[] shapes);

        /// <summary>Deletes every shape.</summary>
        void Delete();
    }
}
