using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// What the grid reads of an Excel file beyond the worksheet model: attributes and elements the
    /// model does not know and the drawings of a sheet. Each hook returns true when it took the
    /// attribute, element or drawing; the base takes none.
    /// </summary>
    public class SpreadBaseImportResolver
    {
        public virtual bool ResolveAttribute(string prefix, ImportContext context, object data, XmlReader reader) => false;

        public virtual bool ResolveElement(PackagePart part, ImportContext context, object data, XmlReader reader) => false;

        internal virtual bool ResolveDrawing(PackagePart part, ImportContext context, string relationPrefix, string relationId, Worksheet worksheet) => false;

        internal virtual void RemoveDrawing(ImportContext context, Worksheet worksheet)
        {
        }
    }
}
