using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using static FarPoint.Excel.ZipHelper;
using System.Runtime.CompilerServices;

namespace FarPoint.Excel
{
    /// <summary>
    /// The charts of an Open XML export, by name, for the object they are kept under: a chart of
    /// the grid asks for its own by the export context of the sheet drawing it writes (the context
    /// the grid hands the drawing export of this assembly; that export is not here), while the
    /// drawing parts written below keep theirs under the writer. The drawing part of a sheet, with
    /// its charts and pictures, is written and read here.
    /// </summary>
    internal partial class WorkbookSynchronizer
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, BlipChart>> chartsByContext =
            new ConditionalWeakTable<object, Dictionary<string, BlipChart>>();

        /// <summary>Keeps the charts written for a context, under their names.</summary>
        internal static void SetCharts(object context, IEnumerable<BlipChart> charts)
        {
            Dictionary<string, BlipChart> byName = chartsByContext.GetOrCreateValue(context);
            foreach (BlipChart chart in charts)
            {
                if (chart != null && chart.Name != null)
                    byName[chart.Name] = chart;
            }
        }

        /// <summary>The chart written under this name for the context, or null.</summary>
        internal static BlipChart GetChart(string name, object context)
        {
            Dictionary<string, BlipChart> byName;
            BlipChart chart;
            if (name != null && context != null && chartsByContext.TryGetValue(context, out byName) && byName.TryGetValue(name, out chart))
                return chart;
            return null;
        }

        private const string ChartNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chart";

        /// <summary>
        /// The drawing part of a sheet with the charts and pictures the writer gives for it: each chart is
        /// written as its own chart part, related to the drawing, and its graphic frame refers to
        /// it by that relationship id; the sheet refers to the drawing. The charts are kept under the
        /// writer (not an export context). Nothing is written for a sheet without a drawing.
        /// </summary>
        private static void ToDrawingParts(JalneFenWrite writer, short sheet, EntityClassLibrary.SpreadsheetML.CT_Worksheet worksheet, XFile sheetFile, MemoryFolder memorys, ExcelSaveFlags saveFlags, ref int chartCount)
        {
            List<Blip> blips = new List<Blip>();
            List<BlipChart> charts = new List<BlipChart>();
            CT_Drawing1 drawing = DrawingSynchronizer.ToObject(writer, sheet, blips, charts, saveFlags);
            if (drawing == null)
                return;
            XFile drawingFile = new XFile("/xl/drawings/drawing" + (sheet + 1) + ".xml", RelationshipHelper.DrawingRelType);
            worksheet.drawing = new EntityClassLibrary.SpreadsheetML.CT_Drawing();
            worksheet.drawing.id = sheetFile.AddRelationFile(drawingFile);
            XmlDocument document = new XmlDocument();
            XmlSerializerNamespaces chartPrefixes = new XmlSerializerNamespaces();
            chartPrefixes.Add("c", ChartNamespace);
            chartPrefixes.Add("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            chartPrefixes.Add("r", ExcelXMLHelpers.RelationshipsNamespace);
            foreach (BlipChart chart in charts)
            {
                if (chart == null || chart.ChartSpace == null || chart.GraphicalObject == null || chart.GraphicalObject.graphicData == null)
                    continue;
                chartCount++;
                XFile chartFile = new XFile("/xl/charts/chart" + chartCount + ".xml", RelationshipHelper.ChartRelType);
                string id = drawingFile.AddRelationFile(chartFile);
                XmlElement reference = document.CreateElement("c", "chart", ChartNamespace);
                reference.SetAttribute("id", ExcelXMLHelpers.RelationshipsNamespace, id);
                chart.GraphicalObject.graphicData.Any = new XmlElement[] { reference };
                memorys.CreateMemoryFile(chartFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(chart.ChartSpace, typeof(CT_ChartSpace), chartPrefixes, null));
            }
            // Each picture is a media part related to the drawing; every picture fill that shows it refers to it by that relationship.
            for (int i = 0; i < blips.Count; i++)
            {
                System.IO.Stream data = blips[i].Stream;
                if (data == null)
                    continue;
                if (data.CanSeek)
                    data.Seek(0, System.IO.SeekOrigin.Begin);
                XFile imageFile = new XFile("/xl/media/image" + (sheet + 1) + "_" + (i + 1) + "." + ImageExtension(blips[i], data), RelationshipHelper.ImageRelType);
                string id = drawingFile.AddRelationFile(imageFile);
                memorys.CreateMemoryFile(imageFile.FileName, data);
                foreach (CT_BlipFillProperties fill in blips[i].RefProperties)
                {
                    if (fill.blip == null)
                        fill.blip = new CT_Blip();
                    fill.blip.embed = id;
                }
            }
            XmlSerializerNamespaces drawingPrefixes = new XmlSerializerNamespaces();
            drawingPrefixes.Add("xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
            drawingPrefixes.Add("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            drawingPrefixes.Add("r", ExcelXMLHelpers.RelationshipsNamespace);
            memorys.CreateMemoryFile(drawingFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(drawing, typeof(CT_Drawing1), drawingPrefixes, null));
            SetCharts(writer, charts);
        }

        /// <summary>
        /// The file extension of a picture: that of its format, or emf for the enhanced metafile
        /// bytes a host hands without an image (their header says " EMF" at offset 40).
        /// </summary>
        private static string ImageExtension(Blip blip, System.IO.Stream data)
        {
            if (blip.imageData == null && data.Length > 44)
            {
                byte[] header = new byte[44];
                data.Read(header, 0, header.Length);
                data.Seek(0, System.IO.SeekOrigin.Begin);
                if (header[40] == ' ' && header[41] == 'E' && header[42] == 'M' && header[43] == 'F')
                    return ContentSynchronizer.EMF_EXTENSION;
            }
            System.Drawing.Imaging.ImageFormat format = blip.Format;
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                return ContentSynchronizer.JPEG_EXTENSION;
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                return ContentSynchronizer.GIF_EXTENSION;
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                return ContentSynchronizer.BMP_EXTENSION;
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                return ContentSynchronizer.TIFF_EXTENSION;
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                return ContentSynchronizer.EMF_EXTENSION;
            return ContentSynchronizer.PNG_EXTENSION;
        }

        /// <summary>The drawing part of a sheet handed to the reader: its pictures, shapes and charts, in the workbook's theme.</summary>
        private static void ToDrawing(JalneFenRead reader, XFile workbookFile, short sheet, XFile drawingFile, ExcelOpenFlags openFlags, MemoryFolder memorys)
        {
            XFile themeFile = workbookFile.GetFileByType(RelationshipSynchronizer.RELATIONSHIP_THEME_TYPE);
            CT_OfficeStyleSheet theme = themeFile == null ? null : ExcelXMLHelpers.CreateObjectFromStream(memorys.GetFile(themeFile.FileName), typeof(CT_OfficeStyleSheet)) as CT_OfficeStyleSheet;
            DrawingSynchronizer.ToSpread(reader, theme, sheet, drawingFile, new ObjectsDeserializer(memorys, true), openFlags);
        }
    }
}
