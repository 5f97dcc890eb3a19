/*
 * Builds the OPC content-type list, the [Content_Types].xml part, when a workbook package is
 * written, and checks that list when one is read. BuildContentTypes starts from the list already
 * held in the cache state. It first drops the overrides that the part tree will produce again,
 * then adds any default extension entries that are missing. Last, it walks the XFile tree and adds
 * one override per part whose relationship type maps to a content type. One ArrayList is passed
 * through these helpers and changed in place. ToSpread is the load-side check: every override must
 * name a part that the deserializer holds.
 */
using FarPoint.Excel.EntityClassLibrary.Package;
using System.Collections;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The type is hidden from IntelliSense member lists. Every member is a constant or a static
    /// method, so nothing needs an instance.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ContentSynchronizer
    {
        /// <summary>
        /// Key used to fetch the existing content-type part from the cache state.
        /// </summary>
        public const string CONTENT_TYPE_FILENAME = "[Content_Types].xml";
        public const string THEME_TYPE = "application/vnd.openxmlformats-officedocument.theme+xml";
        public const string STYLES_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
        public const string WORKBOOK_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        /// <summary>
        /// Replaces WORKBOOK_TYPE for the officeDocument part when the cache state holds a VBA
        /// project, so a macro-enabled workbook is declared as such.
        /// </summary>
        public const string MACRO_WORKBOOK_TYPE = "application/vnd.ms-excel.sheet.macroEnabled.main+xml";
        public const string VBA_TYPE = "application/vnd.ms-office.vbaProject";
        public const string DOCUMENT_CORE_PROPERTIES_TYPE = "application/vnd.openxmlformats-package.core-properties+xml";
        public const string DOCUMENT_EXTENDED_PROPERTIES_TYPE = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
        public const string CALC_CHAIN_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.calcChain+xml";
        /// <summary>
        /// Holds the same string as DOCUMENT_EXTENDED_PROPERTIES_TYPE. In the same way,
        /// CORE_PROPERTIES_TYPE below equals DOCUMENT_CORE_PROPERTIES_TYPE.
        /// </summary>
        public const string APP_PROPERTIES_TYPE = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
        public const string CORE_PROPERTIES_TYPE = "application/vnd.openxmlformats-package.core-properties+xml";
        public const string WORKSHEET_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
        public const string SHARED_STRINGS_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        public const string COMMENTS_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
        public const string WORKBOOK_DEFAULT_FILENAME = "/xl/workbook.xml";
        public const string STYLES_DEFAULT_FILENAME = "styles.xml";
        public const string THEME_DEFAULT_FILENAME = "theme/theme1.xml";
        public const string SHARED_STRINGS_DEFAULT_FILENAME = "sharedStrings.xml";
        public const string VBA_DEFAULT_NAME = "/xl/vbaProject.bin";
        public const string DOCUMENT_CORE_PROPERTIES_DEFAULT_FILENAME = "/docProps/core.xml";
        public const string DOCUMENT_EXTENDED_PROPERTIES_DEFAULT_FILENAME = "/docProps/app.xml";
        public const string CACL_CHAIN_DEFAULT_FILENAME = "calcChain.xml";
        public const string DRAWING_TYPE = "application/vnd.openxmlformats-officedocument.drawing+xml";
        public const string PNG_TYPE = "image/png";
        public const string PNG_EXTENSION = "png";
        public const string JPEG_TYPE = "image/jpeg";
        public const string JPEG_EXTENSION = "jpeg";
        public const string BMP_TYPE = "image/bmp";
        public const string BMP_EXTENSION = "bmp";
        public const string TIFF_TYPE = "image/tiff";
        public const string TIFF_EXTENSION = "tiff";
        public const string GIF_TYPE = "image/gif";
        public const string GIF_EXTENSION = "gif";
        public const string CHART_TYPE = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
        public const string CHARTEX_TYPE = "application/vnd.ms-office.chartex+xml";
        public const string CHARTSTYLE_TYPE = "application/vnd.ms-office.chartstyle+xml";
        public const string CHARTCOLOR_TYPE = "application/vnd.ms-office.chartcolorstyle+xml";
        public const string CHARTSHEET_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
        public const string TABLE_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml";
        public const string BIN_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
        public const string RELS_TYPE = "application/vnd.openxmlformats-package.relationships+xml";
        public const string XML_TYPE = "application/xml";
        public const string BIN_EXTENSION = "bin";
        public const string RELS_EXTENSION = "rels";
        public const string XML_EXTENSION = "xml";
        public const string VML_EXTENSION = "vml";
        public const string VML_TYPE = "application/vnd.openxmlformats-officedocument.vmlDrawing";
        public const string EMF_EXTENSION = "emf";
        public const string EMF_TYPE = "image/x-emf";
        /// <summary>
        /// Makes sure items has a CT_Default entry for each of ten extensions: bin, rels, xml, bmp,
        /// png, gif, tiff, jpeg, emf and vml. Missing ones are appended in that fixed order. An
        /// existing default keeps whatever content type it already has. The comparison uses ==, so
        /// it is ordinal and case-sensitive: a "PNG" entry does not count, and a "png" entry is
        /// still added. For example, a list holding only a rels default gains nine entries.
        /// </summary>
        static void AddDefaultExtensions(ArrayList items)
        {
            // One flag per extension. Each is set by the scan below, and a clear flag means that
            // default is appended.
            bool hasBin = false;
            bool hasRels = false;
            bool hasXml = false;
            bool hasJpeg = false;
            bool hasVml = false;
            bool hasEmf = false;
            bool hasBmp = false;
            bool hasGif = false;
            bool hasPng = false;
            bool hasTiff = false;
            for (int index = 0; index < items.Count; index++)
            {
                // Only Default entries are examined here; Override entries never set a flag.
                if (items[index] is CT_Default)
                {
                    CT_Default defaultItem = items[index] as CT_Default;
                    if (defaultItem.Extension == ContentSynchronizer.BIN_EXTENSION)
                    {
                        hasBin = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.RELS_EXTENSION)
                    {
                        hasRels = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.XML_EXTENSION)
                    {
                        hasXml = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.JPEG_EXTENSION)
                    {
                        hasJpeg = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.BMP_EXTENSION)
                    {
                        hasBmp = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.PNG_EXTENSION)
                    {
                        hasPng = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.TIFF_EXTENSION)
                    {
                        hasTiff = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.GIF_EXTENSION)
                    {
                        hasGif = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.VML_EXTENSION)
                    {
                        hasVml = true;
                    }
                    if (defaultItem.Extension == ContentSynchronizer.EMF_EXTENSION)
                    {
                        hasEmf = true;
                    }
                }
            }
            if (!hasBin)
            {
                CT_Default binDefault = new CT_Default();
                binDefault.Extension = ContentSynchronizer.BIN_EXTENSION;
                binDefault.ContentType = ContentSynchronizer.BIN_TYPE;
                items.Add(binDefault);
            }
            if (!hasRels)
            {
                CT_Default relsDefault = new CT_Default();
                relsDefault.Extension = ContentSynchronizer.RELS_EXTENSION;
                relsDefault.ContentType = ContentSynchronizer.RELS_TYPE;
                items.Add(relsDefault);
            }
            if (!hasXml)
            {
                CT_Default xmlDefault = new CT_Default();
                xmlDefault.Extension = ContentSynchronizer.XML_EXTENSION;
                xmlDefault.ContentType = ContentSynchronizer.XML_TYPE;
                items.Add(xmlDefault);
            }
            if (!hasBmp)
            {
                CT_Default bmpDefault = new CT_Default();
                bmpDefault.Extension = ContentSynchronizer.BMP_EXTENSION;
                bmpDefault.ContentType = ContentSynchronizer.BMP_TYPE;
                items.Add(bmpDefault);
            }
            if (!hasPng)
            {
                CT_Default pngDefault = new CT_Default();
                pngDefault.Extension = ContentSynchronizer.PNG_EXTENSION;
                pngDefault.ContentType = ContentSynchronizer.PNG_TYPE;
                items.Add(pngDefault);
            }
            if (!hasGif)
            {
                CT_Default gifDefault = new CT_Default();
                gifDefault.Extension = ContentSynchronizer.GIF_EXTENSION;
                gifDefault.ContentType = ContentSynchronizer.GIF_TYPE;
                items.Add(gifDefault);
            }
            if (!hasTiff)
            {
                CT_Default tiffDefault = new CT_Default();
                tiffDefault.Extension = ContentSynchronizer.TIFF_EXTENSION;
                tiffDefault.ContentType = ContentSynchronizer.TIFF_TYPE;
                items.Add(tiffDefault);
            }
            if (!hasJpeg)
            {
                CT_Default jpegDefault = new CT_Default();
                jpegDefault.Extension = ContentSynchronizer.JPEG_EXTENSION;
                jpegDefault.ContentType = ContentSynchronizer.JPEG_TYPE;
                items.Add(jpegDefault);
            }
            if (!hasEmf)
            {
                CT_Default emfDefault = new CT_Default();
                emfDefault = new CT_Default();
                emfDefault.Extension = ContentSynchronizer.EMF_EXTENSION;
                emfDefault.ContentType = ContentSynchronizer.EMF_TYPE;
                items.Add(emfDefault);
            }
            if (!hasVml)
            {
                CT_Default vmlDefault = new CT_Default();
                vmlDefault.Extension = ContentSynchronizer.VML_EXTENSION;
                vmlDefault.ContentType = ContentSynchronizer.VML_TYPE;
                items.Add(vmlDefault);
            }
        }
        /// <summary>
        /// Returns null when the file is null, the state is null, or the root has no relation
        /// files, so a package with no related parts gets no content types. Existing entries are
        /// reused, so defaults and any overrides this code does not strip or regenerate survive a
        /// save. Missing defaults are then added, and overrides are appended last.
        /// </summary>
        internal static CT_Types BuildContentTypes(XFile file, CacheContext.CacheState state)
        {
            if (file == null || file.RelationFiles == null || file.RelationFiles.Count == 0 || state == null)
            {
                return null;
            }
            // Null means the cached part is absent or could not be deserialized; in that case the
            // list is rebuilt from scratch.
            ArrayList items = ContentSynchronizer.ReadExistingContentTypes(state);
            if (items == null)
            {
                items = new ArrayList();
            }
            ContentSynchronizer.AddDefaultExtensions(items);
            // AddOverrides reports false only when it receives a null argument at some level; the
            // whole build then yields null rather than a partial list.
            bool succeeded = ContentSynchronizer.AddOverrides(items, file, state);
            if (!succeeded)
            {
                return null;
            }
            CT_Types types = new CT_Types();
            // ArrayList.ToArray gives object[], which holds the mix of CT_Default and CT_Override
            // entries.
            types.Items = items.ToArray();
            return types;
        }
        /// <summary>
        /// Walks depth-first. It first adds an override for the file itself, then recurses into
        /// each value of RelationFiles. A file with an empty FileName adds nothing, but its
        /// children are still visited. Because of the &amp;&amp; short-circuit, once one child
        /// returns false the remaining siblings are not visited.
        /// </summary>
        static bool AddOverrides(ArrayList items, XFile file, CacheContext.CacheState state)
        {
            if (items == null || file == null || state == null)
            {
                return false;
            }
            bool result = true;
            if (!string.IsNullOrEmpty(file.FileName))
            {
                string contentType = GetContentType(file.FileType);
                // The relationship type is matched as an exact string. Only the officeDocument
                // part is switched to the macro-enabled type, and only when MacroDetector reports
                // a VBA project in the state.
                if (MacroDetector.HasVbaProject(state) && file.FileType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument")
                {
                    contentType = MACRO_WORKBOOK_TYPE;
                }
                // Relationship types that GetContentType does not map, such as images or VML, get
                // no override. Those parts rely on the extension defaults added earlier.
                if (!string.IsNullOrEmpty(contentType))
                {
                    CT_Override overrideItem = new CT_Override();
                    // Backslashes become forward slashes, so "xl\worksheets\sheet1.xml" is stored
                    // as "xl/worksheets/sheet1.xml".
                    overrideItem.PartName = file.FileName.Replace('\\', '/');
                    overrideItem.ContentType = contentType;
                    bool exists = false;
                    // An override counts as a duplicate only when both content type and part name
                    // match. The same part with a different type is added as a second entry.
                    foreach (object item in items)
                    {
                        if (item is CT_Override)
                        {
                            CT_Override existing = item as CT_Override;
                            if (existing.ContentType == overrideItem.ContentType && existing.PartName == overrideItem.PartName)
                            {
                                exists = true;
                                break;
                            }
                        }
                    }
                    if (!exists)
                    {
                        items.Add(overrideItem);
                    }
                }
            }
            if (file.RelationFiles != null && file.RelationFiles.Count > 0)
            {
                foreach (XFile relationFile in file.RelationFiles.Values)
                {
                    if (relationFile != null)
                    {
                        result = result && ContentSynchronizer.AddOverrides(items, relationFile, state);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Loads the cached content-type part and copies its entries into a new list. It removes
        /// every override whose type is among eleven listed types: styles, shared strings,
        /// workbook, worksheet, comments, theme, macro workbook, calc chain, drawing, chart and
        /// chartsheet. AddOverrides can then recreate them from the current part tree, so stale
        /// part names do not linger. Returns null when the part is missing or does not deserialize
        /// as CT_Types.
        /// </summary>
        static ArrayList ReadExistingContentTypes(CacheContext.CacheState state)
        {
            Stream stream = state.GetPart(ContentSynchronizer.CONTENT_TYPE_FILENAME);
            if (stream == null)
            {
                return null;
            }
            CT_Types types = ExcelXMLHelpers.CreateObjectFromStream(stream, typeof(CT_Types)) as CT_Types;
            if (types == null)
            {
                return null;
            }
            ArrayList items = new ArrayList();
            items.AddRange(types.Items);
            int index = 0;
            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // entry into the current slot. Trace [Default, Override(styles), Override(worksheet)]:
            // index 1 is removed, index stays 1, the worksheet override now there is removed, the
            // count falls to 1, and the loop ends.
            while (index < items.Count)
            {
                CT_Override overrideItem = items[index] as CT_Override;
                if (overrideItem != null)
                {
                    // Table, chartEx, chart style and chart color overrides are not in this list,
                    // so they are kept. The duplicate check in AddOverrides then stops them from
                    // being added twice when type and part name are unchanged.
                    if (overrideItem.ContentType.Equals(ContentSynchronizer.STYLES_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.SHARED_STRINGS_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.WORKBOOK_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.WORKSHEET_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.COMMENTS_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.THEME_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.MACRO_WORKBOOK_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.CALC_CHAIN_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.DRAWING_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.CHART_TYPE) || overrideItem.ContentType.Equals(ContentSynchronizer.CHARTSHEET_TYPE))
                    {
                        items.RemoveAt(index);
                        continue;
                    }
                }
                index++;
            }
            return items;
        }
        /// <summary>
        /// Maps a relationship type URI to the content type of the target part by exact,
        /// case-sensitive match. Null, empty and unknown URIs all give an empty string, which
        /// AddOverrides treats as "add no override".
        /// </summary>
        static string GetContentType(string relationshipType)
        {
            if (string.IsNullOrEmpty(relationshipType))
            {
                return string.Empty;
            }
            switch (relationshipType)
            {
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings":
                    return ContentSynchronizer.SHARED_STRINGS_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles":
                    return ContentSynchronizer.STYLES_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme":
                    return ContentSynchronizer.THEME_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument":
                    return ContentSynchronizer.WORKBOOK_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet":
                    return ContentSynchronizer.WORKSHEET_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing":
                    return ContentSynchronizer.DRAWING_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet":
                    return ContentSynchronizer.CHARTSHEET_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart":
                    return ContentSynchronizer.CHART_TYPE;
                case "http://schemas.microsoft.com/office/2014/relationships/chartEx":
                    return ContentSynchronizer.CHARTEX_TYPE;
                case "http://schemas.microsoft.com/office/2011/relationships/chartStyle":
                    return ContentSynchronizer.CHARTSTYLE_TYPE;
                case "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle":
                    return ContentSynchronizer.CHARTCOLOR_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table":
                    return ContentSynchronizer.TABLE_TYPE;
                case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments":
                    return ContentSynchronizer.COMMENTS_TYPE;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Load-time check that every Override entry names a part known to objectMapper. It stops
        /// and returns false at the first part that is missing. Default entries are not checked,
        /// null arguments give false, and an empty Items array gives true.
        /// </summary>
        public static bool ToSpread(CT_Types ctTypes, ObjectsDeserializer objectMapper)
        {
            if (ctTypes == null || objectMapper == null)
            {
                return false;
            }
            object[] items = ctTypes.Items;
            for (int index = 0; index < items.Length; index++)
            {
                object item = items[index];
                if (item is CT_Override)
                {
                    CT_Override overrideItem = (CT_Override)item;
                    if (!objectMapper.HasPart(overrideItem.PartName))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
