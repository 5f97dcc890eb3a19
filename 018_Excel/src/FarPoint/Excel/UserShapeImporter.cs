using System.Drawing;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// The user shapes of a chart (the drawing part its chart space refers to) for a host that does
    /// not keep shapes in charts (the chart reader callbacks take none): they are not taken into the
    /// chart; on the part-list route the part is recorded among the parts read.
    /// </summary>
    internal static class UserShapeImporter
    {
        /// <summary>The user shapes part of a chart read from the package.</summary>
        internal static void UpdateObjectWithoutShape(JalneFenRead reader, CT_OfficeStyleSheet theme, short sheetIndex, int shapeId, System.IO.Packaging.PackagePart userShapesPart, Rectangle chartBounds)
        {
        }

        /// <summary>The user shapes part of a chart read from the part list of the file.</summary>
        internal static void UpdateObjectWithoutShape(JalneFenRead reader, CT_OfficeStyleSheet theme, short sheetIndex, int shapeId, XFile userShapesFile, ObjectsDeserializer deserializer, Rectangle chartBounds)
        {
            deserializer.Descriptors.AddDescriptor(userShapesFile.FileName);
        }
    }
}
