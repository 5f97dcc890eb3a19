using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>The object a graphic frame on a sheet shows (a chart, a slicer): it paints, saves and loads itself.</summary>
    public interface IGraphicAssociatedObject
    {
        /// <summary>The core object on the sheet the host object shows (set when the host is joined to another one).</summary>
        GraphicObject GraphicObject { get; set; }

        IGraphicAssociatedObject Clone();

        bool CanExport(ExportContext context);

        string GetExportUri(ExportContext context);

        void Export(XmlWriter writer, PackagePart part, ExportContext context, ref int aAnchorRelid);

        void Import(XmlReader reader, PackagePart part, ImportContext context, Worksheet sheet);

        void PaintCore(Workbook wb, IDrawingContext dc, Rectangle bounds);

        bool PaintBorder(Workbook wb, IDrawingContext dc, Rectangle rect);

        void InflatePaintingRectangle(ref Rectangle rect);

        void SetBounds(Rectangle outerBounds);

        void MoveTo(IWorksheet targetWorksheet);

        bool Paste(IGraphicAssociatedObject source);

        object SaveState();

        void Undo(object state);

        void UpdateName(string newName);

        void NotifyUI();

        void Delete();

        /// <summary>Takes the selection off the object, or with <paramref name="onlyInnerElement"/> only off a part inside it.</summary>
        void Deselect(bool onlyInnerElement);
    }
}
