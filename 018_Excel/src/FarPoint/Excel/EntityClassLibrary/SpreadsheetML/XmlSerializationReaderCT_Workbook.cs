namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml;

    /// <summary>
    /// Reads single elements of a workbook part into their entities, the reader standing on the
    /// element; reading moves it past the element.
    /// </summary>
    public static class XmlSerializationReaderCT_Workbook
    {
        public static CT_WorkbookProtection Read7_CT_WorkbookProtection(XmlReader reader)
        {
            return XmlSerializationReaderCT_Worksheet.ReadElement<CT_WorkbookProtection>(reader);
        }
    }
}
