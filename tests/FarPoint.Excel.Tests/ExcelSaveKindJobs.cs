/*
 * Saves a one-sheet workbook as an .xlsx package under a given save flag and reads one part of the
 * zip back as text. A Strict save must use the Strict spreadsheet namespace with
 * conformance="strict" and keep transitional namespaces out of the workbook rels. A macro-enabled
 * save must declare its macro-enabled main content type, and a plain save must carry no Strict
 * namespace.
 */
using System.IO;
using System.IO.Compression;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>The kind of .xlsx package the grid's workbook save asks the file handler for: Strict, or macro-enabled.</summary>
    public class ExcelSaveKindJobs
    {
        private static string Part(ExcelSaveFlags flags, string name)
        {
            SettingsHost host = new SettingsHost();
            host.AddSheet("Data")[0, 0].Value = 1.0;
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(host).Save(file, ExcelSaveFlags.UseOOXMLFormat | flags));
            // ToArray copies the whole buffer whatever the stream's position, so the archive reads
            // from the start without a rewind.
            using (ZipArchive zip = new ZipArchive(new MemoryStream(file.ToArray())))
            using (StreamReader reader = new StreamReader(zip.GetEntry(name).Open()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void StrictAndMacroEnabledSavesWriteTheirKindOfPackage()
        {
            string workbook = Part(ExcelSaveFlags.SaveAsStrictOpenXml, "xl/workbook.xml");
            Assert.Contains("http://purl.oclc.org/ooxml/spreadsheetml/main", workbook);
            Assert.Contains("conformance=\"strict\"", workbook);
            Assert.DoesNotContain("schemas.openxmlformats.org/officeDocument", Part(ExcelSaveFlags.SaveAsStrictOpenXml, "xl/_rels/workbook.xml.rels"));
            Assert.Contains("application/vnd.ms-excel.sheet.macroEnabled.main+xml", Part(ExcelSaveFlags.SaveAsMacroEnabled, "[Content_Types].xml"));
            Assert.DoesNotContain("purl.oclc.org", Part(ExcelSaveFlags.NoFlagsSet, "xl/workbook.xml"));
        }
    }
}
