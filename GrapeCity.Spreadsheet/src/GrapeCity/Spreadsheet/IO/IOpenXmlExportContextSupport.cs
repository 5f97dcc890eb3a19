namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>What exports through an OpenXML export context.</summary>
    public interface IOpenXmlExportContextSupport
    {
        OpenXml.ExportContext ExportContext { get; }
    }
}
