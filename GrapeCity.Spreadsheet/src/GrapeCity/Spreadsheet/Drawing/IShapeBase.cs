/*
 * Declares the members that every shape has and that IShape builds on: name, type, rotation,
 * flips, aspect lock, connector and group state, and the format objects for connector, control,
 * fill, line, picture and text.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>What every shape has.</summary>
    public interface IShapeBase
    {
        string Name { get; set; }

        ShapeType Type { get; }

        double Rotation { get; set; }

        bool HorizontalFlip { get; set; }

        bool VerticalFlip { get; set; }

        bool LockAspectRatio { get; set; }

        bool Connector { get; }

        bool Regroupable { get; }

        IConnectorFormat ConnectorFormat { get; }

        IControlFormat ControlFormat { get; }

        IFillFormat Fill { get; }

        ILineFormat Line { get; }

        IPictureFormat PictureFormat { get; }

        ITextFrame TextFrame { get; }

        /// <summary>
        /// GroupShape answers this with a new ShapeList over its items each time it is read.
        /// </summary>
        IShapes GroupItems { get; }

        IShape ParentGroup { get; }

        void Delete();
    }
}
