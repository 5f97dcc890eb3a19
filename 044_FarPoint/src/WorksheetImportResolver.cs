/*
 * Handles SpreadsheetML elements and attributes that the generic import does not map directly, and
 * stores what it finds in the SheetImportState reached through WorkbookImportContext.Settings.
 * ResolveAttribute takes workbook view attributes. ResolveDrawing and ResolveElement record
 * drawing, picture and legacy drawing part URIs and deserialize print, page setup, header/footer,
 * sheet property and protection elements per sheet name. When document caching is requested,
 * elements the spread model does not keep are copied as raw XML text into a DocumentCachingStore
 * through SerializeCurrentNode, CopyNode or the self-closing markup builders. The Resolve methods
 * return true when they consumed the node.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win.Spread;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Win;
using Microsoft.Xml.Serialization.GeneratedAssembly;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

using System.Xml;

internal class WorksheetImportResolver : SpreadBaseImportResolver
{
    /// <summary>
    /// Created on first use by GetWorksheetReader and then reused for every later element this
    /// resolver deserializes.
    /// </summary>
    private XmlSerializationReaderCT_Worksheet worksheetReader;

    /// <summary>
    /// Builds the generated serialization reader only once: InitIDsInternal runs with the reader
    /// from the first call, and later calls return the same instance whatever reader they pass.
    /// </summary>
    internal XmlSerializationReaderCT_Worksheet GetWorksheetReader(XmlReader reader)
    {
        if (this.worksheetReader == null)
        {
            this.worksheetReader = new XmlSerializationReaderCT_Worksheet();
            this.worksheetReader.InitIDsInternal(reader);
        }
        return this.worksheetReader;
    }

    /// <summary>
    /// Returns true for the five workbook view attributes it maps, and false for any other
    /// attribute or when no SheetImportState is attached. Numbers go through int.Parse with the
    /// invariant culture, so a non-integer value throws FormatException; for example xWindow="240"
    /// sets FirstValue to 240.
    /// </summary>
    public override bool ResolveAttribute(string name, ImportContext importContext, object target, XmlReader reader)
    {
        WorkbookImportContext context = importContext as WorkbookImportContext;
        if (context.Settings == null)
        {
            return false;
        }
        StateHolder viewSettings = context.Settings.viewSettings;
        switch (reader.LocalName)
        {
            case "xWindow":
                viewSettings.FirstValue = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;

            case "yWindow":
                viewSettings.SecondValue = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;

            // Width is stored in FourthValue and height in ThirdValue, so the slot order differs
            // from the attribute order.
            case "windowWidth":
                viewSettings.FourthValue = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;

            case "windowHeight":
                viewSettings.ThirdValue = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;

            // Maps the three visibility keywords onto ExportFormat values held in Payload; any
            // other value leaves Payload unchanged but the attribute still counts as handled.
            case "visibility":
                switch (reader.Value)
                {
                    case "visible":
                        viewSettings.Payload = ExportFormat.Text;
                        break;

                    case "hidden":
                        viewSettings.Payload = ExportFormat.Csv;
                        break;

                    case "veryHidden":
                        viewSettings.Payload = ExportFormat.Excel;
                        break;
                }

                break;

            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Called for a sheet's drawing relationship. With document caching on, it rebuilds the drawing
    /// element from the prefix and relationship id; for example, prefix r and id rId2 give
    /// &lt;drawing r:id="rId2" /&gt;. It returns false when there is no state.
    /// </summary>
    internal override bool ResolveDrawing(PackagePart part, ImportContext importContext, string prefix, string relationshipId, Worksheet sheet)
    {
        WorkbookImportContext context = importContext as WorkbookImportContext;
        SheetImportState state = context.Settings;
        if (state == null)
        {
            return false;
        }
        // The sheet's workbook is cast to RalraNoWorkbook, which holds both the document cache and
        // the spread control used below.
        RalraNoWorkbook innerWorkbook = (RalraNoWorkbook)sheet.Workbook;
        WorksheetDocumentCaching worksheetDocumentCaching = null;
        if (context.IsDocumentCaching())
        {
            // The caching store is created by the first sheet that needs it and shared by the
            // workbook's later sheets.
            if (innerWorkbook.documentCaching == null)
            {
                innerWorkbook.documentCaching = new DocumentCachingStore();
            }
            worksheetDocumentCaching = innerWorkbook.documentCaching.GetSheetCaching(((WorksheetBase)sheet).Name, part.GetRelationships().Count<PackageRelationship>());
        }
        if (worksheetDocumentCaching != null)
        {
            worksheetDocumentCaching.drawing = string.Format("<drawing {0}:id=\"{1}\" />", prefix, relationshipId);
            worksheetDocumentCaching.drawingId = relationshipId;
        }
        // The drawing part URI is kept only with the ChartEngine compatible feature; Add throws
        // ArgumentException if this sheet name already has an entry.
        if (((Workbook)innerWorkbook).CompatibleFeatures.ChartEngine)
        {
            state.drawingUris.Add(((WorksheetBase)sheet).Name, part.Uri);
        }
        RalraNo spread = innerWorkbook.SpreadControl;
        if (spread == null)
        {
            return false;
        }
        // Without a spread control the result is false; otherwise it depends only on
        // EnhancedShapeEngine, true when that feature is off and false when it is on.
        return (spread.Features.EnhancedShapeEngine ? false : true);
    }

    /// <summary>
    /// Drops the drawing URI recorded for a sheet unless document caching is on. A null context or
    /// sheet is ignored, and removing a name that was never added does nothing.
    /// </summary>
    internal override void RemoveDrawing(ImportContext importContext, Worksheet sheet)
    {
        WorkbookImportContext context = importContext as WorkbookImportContext;
        if (context != null && sheet != null && !context.IsDocumentCaching())
        {
            context.Settings.drawingUris.Remove(((WorksheetBase)sheet).Name);
        }
    }

    /// <summary>
    /// Handles one element for a worksheet or workbook target and returns true when it consumed it.
    /// Two passes run in turn. Unless DataOnly is set, sheet-related elements are parsed into
    /// SheetImportState. Then, when DocumentCaching is set, workbook elements still unhandled and
    /// selected worksheet elements are saved as XML text. A calculation sheet target is refused at
    /// once with false.
    /// </summary>
    public override bool ResolveElement(PackagePart packagePart, ImportContext importContext, object target, XmlReader reader)
    {
        WorkbookImportContext context = importContext as WorkbookImportContext;
        SheetImportState state = context.Settings;
        if (state == null)
        {
            return false;
        }
        ExcelOpenFlags openFlags = state.OpenFlags;
        bool flag = false;
        SpreadWorksheetAdapter worksheet = target as SpreadWorksheetAdapter;
        SpreadWorkbook workbook = null;
        WorksheetDocumentCaching worksheetDocumentCaching = null;
        if (worksheet != null)
        {
            if (((ISheet)worksheet).Type == WorksheetType.CalcSheet)
            {
                return false;
            }
            // A very hidden sheet is lowered to Hidden before any of its elements are handled.
            if (((Worksheet)worksheet).Visible == SheetVisibility.VeryHidden)
            {
                worksheet.SetVisibility(SheetVisibility.Hidden, false);
            }
            // Fetches the sheet's cache entry up front so that the reference and caching branches
            // below can store raw markup in it; it stays null when caching is off.
            if (context.IsDocumentCaching())
            {
                workbook = worksheet.SpreadBook;
                if (workbook.documentCaching == null)
                {
                    workbook.documentCaching = new DocumentCachingStore();
                }
                worksheetDocumentCaching = workbook.documentCaching.GetSheetCaching(((WorksheetBase)worksheet).Name, packagePart.GetRelationships().Count<PackageRelationship>());
            }
        }
        // Everything in this block is skipped when DataOnly is set, so a data-only load records no
        // layout, drawing or protection details.
        if ((openFlags & ExcelOpenFlags.DataOnly) != ExcelOpenFlags.DataOnly)
        {
            XmlSerializationReaderCT_Worksheet worksheetReader = null;
            if (worksheet != null)
            {
                // A sheet typed as Shape becomes a grid sheet when the workbook's ShapeEngine
                // feature is on.
                if (((ISheet)worksheet).Type == WorksheetType.Shape && worksheet.SpreadBook.CompatibleFeatures.ShapeEngine)
                {
                    worksheet.SetType(WorksheetType.GridSheet);
                }
                // The first part seen for a sheet name is kept; later parts with the same name are
                // not recorded.
                if (!state.worksheetUris.ContainsKey(((WorksheetBase)worksheet).Name))
                {
                    state.worksheetUris.Add(((WorksheetBase)worksheet).Name, packagePart.Uri);
                }
            }
            // A drawing part is recorded by its URI under the sheet name instead of having its
            // elements parsed.
            if (packagePart != null && packagePart.ContentType == "application/vnd.openxmlformats-officedocument.drawing+xml")
            {
                state.drawingUris.Add(((WorksheetBase)worksheet).Name, packagePart.Uri);
            }
            else
            {
                string rangeId = null;
                string localName = null;
                // For these reference elements only the relationship id matters. It is captured,
                // together with the element's markup when caching is on, and then resolved against
                // this part's relationships to the URI of the target part.
                if (reader.LocalName == "picture" || reader.LocalName == "legacyDrawing" || reader.LocalName == "legacyDrawingHF")
                {
                    if (reader.LocalName == "drawingHF" && worksheetDocumentCaching != null)
                    {
                        localName = "drawingHF";
                        worksheetDocumentCaching.drawingHF = this.BuildElementMarkupWithId(reader, ref rangeId);
                        worksheetDocumentCaching.drawingHFId = rangeId;
                    }
                    else if (reader.LocalName == "legacyDrawing" && worksheetDocumentCaching != null)
                    {
                        localName = "legacyDrawing";
                        worksheetDocumentCaching.legacyDrawing = this.BuildElementMarkupWithId(reader, ref rangeId);
                        worksheetDocumentCaching.legacyDrawingId = rangeId;
                    }
                    else if (reader.LocalName == "legacyDrawingHF" && worksheetDocumentCaching != null)
                    {
                        localName = "legacyDrawingHF";
                        worksheetDocumentCaching.legacyDrawingHF = this.BuildElementMarkupWithId(reader, ref rangeId);
                        worksheetDocumentCaching.legacyDrawingHFId = rangeId;
                    }
                    else
                    {
                        // Without a cache entry, the attributes are scanned for the local name id,
                        // which also matches a namespaced r:id.
                        localName = reader.LocalName;
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                // The scan stops at the first id attribute, so any later one is
                                // ignored.
                                if (reader.LocalName == "id")
                                {
                                    rangeId = reader.Value;
                                    break;
                                }
                            }
                            while (reader.MoveToNextAttribute());
                        }
                    }
                    // An id with no matching relationship is passed over quietly, but the element
                    // still counts as handled.
                    if (rangeId != null && packagePart.RelationshipExists(rangeId))
                    {
                        PackageRelationshipCollection relationships = packagePart.GetRelationships();
                        PackageRelationship relationship = packagePart.GetRelationship(rangeId);
                        // The target is resolved relative to the relationship's source; for
                        // example, ../drawings/vmlDrawing1.vml from /xl/worksheets/sheet1.xml
                        // becomes /xl/drawings/vmlDrawing1.vml.
                        PackagePart part = packagePart.Package.GetPart(PackUriHelper.ResolvePartUri(relationship.SourceUri, new Uri(relationship.TargetUri, UriKind.RelativeOrAbsolute)));
                        if (localName == "picture")
                        {
                            state.pictureUris.Add(((WorksheetBase)worksheet).Name, part.Uri);
                        }
                        else if (localName == "legacyDrawing")
                        {
                            state.legacyDrawingUris.Add(((WorksheetBase)worksheet).Name, part.Uri);
                        }
                        else if (localName == "legacyDrawingHF")
                        {
                            state.legacyDrawingHFUris.Add(((WorksheetBase)worksheet).Name, part.Uri);
                        }
                    }
                    flag = true;
                }
                else if (reader.LocalName.Equals("printOptions"))
                {
                    // printOptions, pageSetup and headerFooter are each deserialized with the
                    // shared generated reader and stored under the sheet name, and only when the
                    // result is non-null and the target is a worksheet.
                    worksheetReader = this.GetWorksheetReader(reader);
                    CT_PrintOptions cTPrintOption = worksheetReader.Read81_CT_PrintOptions(reader);
                    if (cTPrintOption != null && worksheet != null)
                    {
                        state.printOptions.Add(((WorksheetBase)worksheet).Name, cTPrintOption);
                    }
                    flag = true;
                }
                else if (reader.LocalName.Equals("pageSetup"))
                {
                    worksheetReader = this.GetWorksheetReader(reader);
                    CT_PageSetup cTPageSetup = worksheetReader.Read86_CT_PageSetup(reader);
                    if (cTPageSetup != null && worksheet != null)
                    {
                        // A stored page setup is followed by the context's LoadPageSetupInfo call
                        // for the same worksheet.
                        state.pageSetups.Add(((WorksheetBase)worksheet).Name, cTPageSetup);
                        ((SpreadBaseImportContext)importContext).LoadPageSetupInfo(worksheet);
                    }
                    flag = true;
                }
                else if (reader.LocalName.Equals("headerFooter"))
                {
                    worksheetReader = this.GetWorksheetReader(reader);
                    CT_HeaderFooter cTHeaderFooter = worksheetReader.Read87_CT_HeaderFooter(reader);
                    if (cTHeaderFooter != null && worksheet != null)
                    {
                        state.headerFooters.Add(((WorksheetBase)worksheet).Name, cTHeaderFooter);
                    }
                    flag = true;
                }
                else if (reader.LocalName.Equals("pageSetUpPr"))
                {
                    // pageSetUpPr and tabColor share one CT_SheetPr per sheet. The first of them
                    // creates it, and the second only sets its own property, so either order
                    // yields one object holding both.
                    worksheetReader = this.GetWorksheetReader(reader);
                    CT_PageSetUpPr cTPageSetUpPr = worksheetReader.Read4_CT_PageSetUpPr(reader);
                    if (cTPageSetUpPr != null && worksheet != null)
                    {
                        if (!state.sheetPrs.ContainsKey(((WorksheetBase)worksheet).Name))
                        {
                            CT_SheetPr cTSheetPr = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_SheetPr()
                            {
                                pageSetUpPr = cTPageSetUpPr
                            };
                            state.sheetPrs.Add(((WorksheetBase)worksheet).Name, cTSheetPr);
                        }
                        else
                        {
                            state.sheetPrs[((WorksheetBase)worksheet).Name].pageSetUpPr = cTPageSetUpPr;
                        }
                    }
                    flag = true;
                }
                else if (reader.LocalName.Equals("tabColor"))
                {
                    worksheetReader = this.GetWorksheetReader(reader);
                    CT_Color cTColor = worksheetReader.Read2_CT_Color(reader);
                    if (cTColor != null && worksheet != null)
                    {
                        if (!state.sheetPrs.ContainsKey(((WorksheetBase)worksheet).Name))
                        {
                            CT_SheetPr _cTSheetPr1 = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_SheetPr()
                            {
                                tabColor = cTColor
                            };
                            state.sheetPrs.Add(((WorksheetBase)worksheet).Name, _cTSheetPr1);
                        }
                        else
                        {
                            state.sheetPrs[((WorksheetBase)worksheet).Name].tabColor = cTColor;
                        }
                    }
                    flag = true;
                }
                else if (reader.LocalName.Equals("rowBreaks"))
                {
                    // Page breaks are read past with IgnoreReadingElement rather than
                    // deserialized, and they are still reported as handled.
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    flag = true;
                }
                else if (reader.LocalName.Equals("colBreaks"))
                {
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    flag = true;
                }
                else if (reader.LocalName.Equals("workbookProtection") && (openFlags & ExcelOpenFlags.DataOnly) == 0)
                {
                    // Workbook protection is a single value per import, so a later element
                    // replaces an earlier one.
                    state.WorkbookProtection = XmlSerializationReaderCT_Workbook.Read7_CT_WorkbookProtection(reader);
                    flag = true;
                }
                else if (reader.LocalName.Equals("sheetProtection") && (openFlags & ExcelOpenFlags.DataOnly) == 0)
                {
                    // Sheet protection goes into the dictionary behind SheetProtections, with one
                    // entry per sheet name.
                    state.SheetProtections.Add(((WorksheetBase)worksheet).Name, XmlSerializationReaderCT_Worksheet.Read49_CT_WorksheetProtection(reader));
                    flag = true;
                }
                else if (reader.LocalName.Equals("workbookPr"))
                {
                    // workbookPr supplies only the date1904 flag here; ReadWorkbookProperties also
                    // moves the reader forward.
                    this.ReadWorkbookProperties(reader, state.workbookProperties);
                    flag = true;
                }
            }
        }
        // In the caching pass, workbook-level elements are cached only if the parsing pass left
        // them unhandled, while the worksheet switch further down ignores flag.
        if ((openFlags & ExcelOpenFlags.DocumentCaching) == ExcelOpenFlags.DocumentCaching)
        {
            if (workbook == null)
            {
                // For a workbook target, the SpreadWorkbook comes straight from the target because
                // no worksheet supplied it.
                workbook = target as SpreadWorkbook;
            }
            if (workbook != null && worksheet == null)
            {
                if (workbook.documentCaching == null)
                {
                    workbook.documentCaching = new DocumentCachingStore();
                }
                // The content type of the workbook part marks a macro-enabled workbook in the
                // cache.
                if (packagePart.ContentType == "application/vnd.ms-excel.sheet.macroEnabled.main+xml")
                {
                    workbook.documentCaching.workbookMarcoEnabled = true;
                }
                // Each named workbook element goes to its own slot, and any other unhandled
                // element is appended to others in reading order. This branch therefore consumes
                // every workbook element it sees; for example, unknown elements A then B leave
                // others as the XML of A followed by that of B.
                if (!flag)
                {
                    string str = reader.LocalName;
                    string str1 = str;
                    switch (str1)
                    {
                        case "customWorkbookViews":
                        {
                            workbook.documentCaching.customWorkbookViews = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "fileSharing":
                        {
                            workbook.documentCaching.fileSharing = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "functionGroups":
                        {
                            workbook.documentCaching.functionGroups = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "oleSize":
                        {
                            workbook.documentCaching.oleSize = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "fileRecoveryPr":
                        {
                            workbook.documentCaching.fileRecoveryPr = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "smartTagPr":
                        {
                            workbook.documentCaching.smartTagPr = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "smartTagTypes":
                        {
                            workbook.documentCaching.smartTagTypes = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "webPublishing":
                        {
                            workbook.documentCaching.webPublishing = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        case "webPublishObjects":
                        {
                            workbook.documentCaching.webPublishObjects = this.SerializeCurrentNode(reader);
                            flag = true;
                            break;
                        }
                        default:
                        {
                            workbook.documentCaching.others = string.Concat(workbook.documentCaching.others, this.SerializeCurrentNode(reader));
                            flag = true;
                            break;
                        }
                    }
                }
            }
            // Per-sheet elements are copied into the sheet's cache entry and return true at once.
            // webPublishItems is checked after the switch but stored the same way, and an unlisted
            // element keeps the flag from the parsing pass.
            if (worksheet != null && workbook != null)
            {
                string localName1 = reader.LocalName;
                string str2 = localName1;
                switch (str2)
                {
                    case "hyperlinks":
                    {
                        worksheetDocumentCaching.hyperlinks = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "protectedRanges":
                    {
                        worksheetDocumentCaching.protectedRanges = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "scenarios":
                    {
                        worksheetDocumentCaching.scenarios = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "dataConsolidate":
                    {
                        worksheetDocumentCaching.dataConsolidate = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "customSheetViews":
                    {
                        this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "phoneticPr":
                    {
                        // phoneticPr keeps only its start tag and attributes, rebuilt as a
                        // self-closing element.
                        worksheetDocumentCaching.phoneticPr = this.BuildElementMarkup(reader);
                        flag = true;
                        return flag;
                    }
                    case "customProperties":
                    {
                        worksheetDocumentCaching.customProperties = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "cellWatches":
                    {
                        worksheetDocumentCaching.cellWatches = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "ignoredErrors":
                    {
                        worksheetDocumentCaching.ignoredErrors = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "controls":
                    {
                        worksheetDocumentCaching.controls = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "sheetCalcPr":
                    {
                        worksheetDocumentCaching.sheetCalcPr = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "smartTags":
                    {
                        worksheetDocumentCaching.smartTags = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                    case "oleObjects":
                    {
                        worksheetDocumentCaching.oleObjects = this.SerializeCurrentNode(reader);
                        flag = true;
                        return flag;
                    }
                }
                if (str2 == "webPublishItems")
                {
                    worksheetDocumentCaching.webPublishItems = this.SerializeCurrentNode(reader);
                    flag = true;
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns the current element and its subtree as an XML string. A reader not in the
    /// Interactive state gives an empty string without moving. On a node that is neither an element
    /// nor an attribute, it reads one node forward and returns an empty string, so the caller still
    /// makes progress.
    /// </summary>
    private string SerializeCurrentNode(XmlReader reader)
    {
        if (reader.ReadState != System.Xml.ReadState.Interactive)
        {
            return string.Empty;
        }
        if (reader.NodeType != XmlNodeType.Attribute && reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            return string.Empty;
        }
        // The invariant-culture StringWriter collects the text, and closing the XmlWriter flushes
        // it before ToString.
        StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
        XmlWriter xmlWriter = new XmlTextWriter(stringWriter);
        this.CopyNode(xmlWriter, reader, true);
        xmlWriter.Close();
        return stringWriter.ToString();
    }

    /// <summary>
    /// Copies nodes from reader to writer, starting at the current one. It stops at the end tag of
    /// an element whose local name matches the starting node's, or right after an empty element
    /// with that name, and leaves the reader on that last node rather than past it. With no match
    /// it copies until the reader is exhausted. defattr is passed to WriteAttributes and decides
    /// whether default attributes are copied.
    /// </summary>
    public void CopyNode(XmlWriter writer, XmlReader reader, bool defattr)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Only local names are compared, so prefixes and namespaces play no part in finding where
        // the copy ends.
        string localName = reader.LocalName;
        bool canReadValueChunk = reader.CanReadValueChunk;
        do
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                {
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    writer.WriteAttributes(reader, defattr);
                    // For a non-empty element, break leaves it open and the loop continues with
                    // its content.
                    if (!reader.IsEmptyElement)
                    {
                        break;
                    }
                    writer.WriteEndElement();
                    if (!localName.Equals(reader.LocalName))
                    {
                        break;
                    }
                    return;
                }
                case XmlNodeType.Text:
                {
                    // When the reader supports ReadValueChunk, text is copied in 1024-character
                    // pieces instead of through one Value string.
                    if (canReadValueChunk)
                    {
                        char[] chrArray = new char[1024];
                        int num1;
                        // ReadValueChunk returns 0 once the text node is used up, which ends the
                        // loop.
                        while ((num1 = reader.ReadValueChunk(chrArray, 0, 1024)) > 0)
                        {
                            writer.WriteChars(chrArray, 0, num1);
                        }
                    }
                    else
                    {
                        writer.WriteString(reader.Value);
                    }
                    break;
                }
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                {
                    writer.WriteWhitespace(reader.Value);
                    break;
                }
                case XmlNodeType.CDATA:
                {
                    writer.WriteCData(reader.Value);
                    break;
                }
                case XmlNodeType.EntityReference:
                {
                    writer.WriteEntityRef(reader.Name);
                    break;
                }
                // An XML declaration is written as a processing instruction with its name and
                // value.
                case XmlNodeType.ProcessingInstruction:
                case XmlNodeType.XmlDeclaration:
                {
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;
                }
                case XmlNodeType.DocumentType:
                {
                    writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
                    break;
                }
                case XmlNodeType.Comment:
                {
                    writer.WriteComment(reader.Value);
                    break;
                }
                case XmlNodeType.EndElement:
                {
                    // WriteFullEndElement writes an explicit closing tag rather than collapsing
                    // the element to a self-closing form.
                    writer.WriteFullEndElement();
                    if (!localName.Equals(reader.LocalName))
                    {
                        break;
                    }
                    return;
                }
            }
        }
        while (reader.Read());
    }

    /// <summary>
    /// Sets Date1904 from the workbookPr attributes: "1" or "true" gives true, and any other value,
    /// for example "0", gives false. Other attributes are ignored.
    /// </summary>
    private void ReadWorkbookProperties(XmlReader reader, WorkbookPropertiesInfo properties)
    {
        // IsEmptyElement is captured before moving to the attributes, because on an attribute node
        // it no longer describes the element.
        bool isEmptyElement = reader.IsEmptyElement;
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                string localName = reader.LocalName;
                if (localName == "date1904")
                {
                    properties.Date1904 = (reader.Value == "1" ? true : reader.Value == "true");
                }
            }
            while (reader.MoveToNextAttribute());
        }
        // For an element with content the reader is advanced one node, leaving the content for the
        // caller.
        if (!isEmptyElement)
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Rebuilds only the start tag as a self-closing element from the local name and each
    /// attribute's outer XML, for example &lt;phoneticPr fontId="1"/&gt;. Child content and the
    /// element's prefix are not kept.
    /// </summary>
    private string BuildElementMarkup(XmlReader reader)
    {
        string text = "<" + reader.LocalName;
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                text = text + " " + reader.ReadOuterXml();
            }
            while (reader.MoveToNextAttribute());
        }
        return text + "/>";
    }

    /// <summary>
    /// Works like BuildElementMarkup but also sets id when the first attribute's local name is id.
    /// For example, r:id="rId3" on legacyDrawing gives id rId3 and &lt;legacyDrawing
    /// r:id="rId3"/&gt;. An id in any later position is not captured, and id then keeps the value
    /// it came in with.
    /// </summary>
    private string BuildElementMarkupWithId(XmlReader reader, ref string id)
    {
        string text = "<" + reader.LocalName;
        if (reader.MoveToFirstAttribute())
        {
            if (reader.LocalName == "id")
            {
                id = reader.Value;
            }
            text = text + " " + reader.ReadOuterXml();
            while (reader.MoveToNextAttribute())
            {
                text = text + " " + reader.ReadOuterXml();
            }
        }
        return text + "/>";
    }
}
