/*
 * Resolves attributes and elements met while a spreadsheet package is read, routing what it finds
 * into the ImportRequest carried by a WorkbookImportContext. ResolveAttribute fills the request's
 * window bounds. ResolveDrawing and ResolveElement record part URIs per sheet name and parse print
 * and page settings through one lazily created worksheet reader. When document caching is on, they
 * also store raw XML text of elements in the workbook's DocumentCaching2. Every resolve method
 * returns false when the context has no request; otherwise the return value reports whether the
 * element was consumed here.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

internal class ImportResolverImpl : SpreadBaseImportResolver
{
    /// <summary>
    /// Bit masks tested against ExcelOpenFlags. For a flag value of 513 both bits are set (513
    /// &amp; 1 == 1 and 513 &amp; 512 == 512), so ResolveElement skips its settings section but
    /// still runs raw-XML caching.
    /// </summary>
    private const int DataOnlyOpenFlag = 1;
    private const int DocumentCachingOpenFlag = 512;

    private XmlSerializationReaderCT_Worksheet worksheetReader;
    /// <summary>
    /// Creates the serialization reader on first use and runs InitIDsInternal once, against the
    /// first XmlReader passed in. Later calls return that same instance whatever reader they pass.
    /// </summary>
    internal XmlSerializationReaderCT_Worksheet GetWorksheetReader(XmlReader xmlReader)
    {
        if (this.worksheetReader == null)
        {
            this.worksheetReader = new XmlSerializationReaderCT_Worksheet();
            this.worksheetReader.InitIDsInternal(xmlReader);
        }
        return worksheetReader;
    }

    /// <summary>
    /// Handles attributes of the workbook view element by name. It returns true when the attribute
    /// was applied and false for unknown names or when there is no request, leaving those to the
    /// caller.
    /// </summary>
    public override bool ResolveAttribute(string prefix, ImportContext context, object data, XmlReader reader)
    {
        WorkbookImportContext c = context as WorkbookImportContext;
        if (c.Request == null)
        {
            return false;
        }

        // This is the request's own ViewportBounds instance, so values set across separate
        // attribute calls accumulate on one object.
        ViewportBounds info = c.Request.windowSettings;
        switch (reader.LocalName)
        {
            case "xWindow":
                // Parsed with the invariant culture. A non-integer value such as "12.5" makes
                // int.Parse throw FormatException, which is not caught here.
                info.Left = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;
            case "yWindow":
                info.Top = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;
            case "windowWidth":
                info.Width = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;
            case "windowHeight":
                info.Height = int.Parse(reader.Value, CultureInfo.InvariantCulture);
                break;
            case "visibility":
                // Only these three values are mapped. Any other value leaves Visibility unchanged
                // but still counts as handled.
                if (reader.Value == "visible")
                    info.Visibility = Anchor2.Anchor0;
                else if (reader.Value == "hidden")
                    info.Visibility = Anchor2.Anchor1;
                else if (reader.Value == "veryHidden")
                    info.Visibility = Anchor2.Anchor22;
                break;
            default:return false;
        }
        return true;
    }

    /// <summary>
    /// Handles a sheet's drawing reference. With document caching on, it records the drawing tag
    /// text and relationship id. When the chart engine is enabled, it records the referencing
    /// part's URI under the sheet name. It returns false if there is no request or no spread
    /// control; otherwise it returns true exactly when the spread's enhanced shape engine is off.
    /// </summary>
    internal override bool ResolveDrawing(PackagePart basePart, ImportContext context, string relPrefix, string relId, Worksheet ws)
    {
        WorkbookImportContext sc = context as WorkbookImportContext;
        ImportRequest request = sc.Request;
        if (request == null)
        {
            return false;
        }

        SpreadWorkbookImpl workbook = (SpreadWorkbookImpl)ws.Workbook;
        WorksheetDocumentCaching docCaching = null;
        if (sc.IsDocumentCaching())
        {
            // The workbook-level cache is created lazily, so the first sheet with a drawing
            // creates it and later sheets reuse it.
            if (workbook.documentCaching == null)
            {
                workbook.documentCaching = new DocumentCaching2();
            }
            // The per-sheet cache is looked up by sheet name together with the number of
            // relationships on the sheet part.
            docCaching = workbook.documentCaching.GetSheetCaching(ws.Name, basePart.GetRelationships().Count());
        }
        if (docCaching != null)
        {
            // Rebuilds the tag as text. For example, relPrefix "r" and relId "rId1" give <drawing
            // r:id="rId1" />.
            docCaching.drawing = string.Format("<drawing {0}:id=\"{1}\" />", relPrefix, relId);
            docCaching.drawingId = relId;
        }

        if (ws.Workbook.CompatibleFeatures.ChartEngine)
        {
            // Stores basePart.Uri, the part holding the drawing reference, not a resolved drawing
            // part. Add throws if this sheet name already has an entry.
            request.drawingUris.Add(ws.Name, basePart.Uri);
        }

        RalraNo spread = workbook.spreadControl;
        if (spread == null)
        {
            return false;
        }
        return !spread.Features.EnhancedShapeEngine;
    }

    /// <summary>
    /// Removes the sheet's drawing URI recorded earlier. Nothing is removed in document-caching
    /// mode. Dictionary.Remove on a sheet name that is absent does nothing.
    /// </summary>
    internal override void RemoveDrawing(ImportContext context, Worksheet ws)
    {
        if (context is WorkbookImportContext sc && ws != null && !sc.IsDocumentCaching())
        {
            sc.Request.drawingUris.Remove(ws.Name);
        }
    }

    /// <summary>
    /// Handles one element of a workbook or worksheet part, where data is the sheet or workbook
    /// being filled. Unless the data-only bit is set, it records drawing, picture and
    /// legacy-drawing URIs and parses print options, page setup, header/footer, sheet properties
    /// and protection into the request. When the caching bit is set, it stores the raw XML of
    /// remaining elements in the workbook or sheet cache. It returns true only when some branch
    /// consumed the element.
    /// </summary>
    public override bool ResolveElement(PackagePart basePackagePart, ImportContext context, object data, XmlReader xmlReader)
    {
        WorkbookImportContext sc = context as WorkbookImportContext;
        ImportRequest request = sc.Request;
        if (request == null)
        {
            return false;
        }

        ExcelOpenFlags flag = request.OpenFlags;
        bool isResolved = false;
        SpreadWorksheet2 sheet = data as SpreadWorksheet2;
        SpreadWorkbook workbook = null;
        WorksheetDocumentCaching docCaching = null;
        if (sheet != null)
        {
            // Chart sheets are left entirely to the caller.
            if (sheet.Type == WorksheetType.ChartSheet)
            {
                return false;
            }
            // A sheet marked Hidden is switched to Visible here, with false passed as the second
            // argument, before any of its elements are handled.
            if (sheet.Visible == SheetVisibility.Hidden)
                sheet.SetVisibility(SheetVisibility.Visible, false);

            if (sc.IsDocumentCaching())
            {
                workbook = sheet.WorkbookImpl;
                if (workbook.documentCaching == null)
                {
                    workbook.documentCaching = new DocumentCaching2();
                }
                // The same lookup ResolveDrawing uses, so both methods share one cache object per
                // sheet name.
                docCaching = workbook.documentCaching.GetSheetCaching(sheet.Name, basePackagePart.GetRelationships().Count());
            }
        }

        // Everything in this block is skipped for data-only opens; only the caching section below
        // can still consume the element.
        if (((int)flag & DataOnlyOpenFlag) != DataOnlyOpenFlag)
        {
            XmlSerializationReaderCT_Worksheet sReader = null;
            if (sheet != null)
            {
                if (sheet.Type == WorksheetType.Worksheet && sheet.WorkbookImpl.CompatibleFeatures.ShapeEngine)
                {
                    sheet.SetType(WorksheetType.Worksheet);
                }

                // Only the first part URI seen for a sheet is kept; later elements from the same
                // sheet do not overwrite it.
                if (request.worksheetUris.ContainsKey(sheet.Name) == false)
                    request.worksheetUris.Add(sheet.Name, basePackagePart.Uri);
            }

            // When the part being read is itself a drawing part, its own URI is recorded as the
            // sheet's drawing.
            if (basePackagePart != null && basePackagePart.ContentType == "application/vnd.openxmlformats-officedocument.drawing+xml")
            {
                request.drawingUris.Add(sheet.Name, basePackagePart.Uri);
            }
            else
            {
                string relID = null;
                string tagName = null;
                // Picture and legacy drawing references are recorded and consumed. In caching mode
                // their tag text is also kept so it can be written back unchanged.
                if (xmlReader.LocalName == "picture" || xmlReader.LocalName == "legacyDrawing" || xmlReader.LocalName == "legacyDrawingHF")
                {
                    if (xmlReader.LocalName == "drawingHF" && docCaching != null)
                    {
                        tagName = "drawingHF";
                        docCaching.drawingHF = ReadElementContentAttribute(xmlReader, ref relID);
                        docCaching.drawingHFId = relID;
                    }

                    else if (xmlReader.LocalName == "legacyDrawing" && docCaching != null)
                    {
                        tagName = "legacyDrawing";
                        docCaching.legacyDrawing = ReadElementContentAttribute(xmlReader, ref relID);
                        docCaching.legacyDrawingId = relID;
                    }

                    else if (xmlReader.LocalName == "legacyDrawingHF" && docCaching != null)
                    {
                        tagName = "legacyDrawingHF";
                        docCaching.legacyDrawingHF = ReadElementContentAttribute(xmlReader, ref relID);
                        docCaching.legacyDrawingHFId = relID;
                    }

                    else
                    {
                        // Without a cache, the relationship id is found by scanning all attributes
                        // for local name "id". The prefix is ignored, so r:id matches.
                        tagName = xmlReader.LocalName;
                        if (xmlReader.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (xmlReader.LocalName == "id")
                                {
                                    relID = xmlReader.Value;
                                    break;
                                }

                            }
                            while (xmlReader.MoveToNextAttribute());
                        }
                    }

                    // Resolves the relationship target against its source part. For example,
                    // source /xl/worksheets/sheet1.xml with target ../drawings/vmlDrawing1.vml
                    // gives /xl/drawings/vmlDrawing1.vml.
                    if (relID != null && basePackagePart.RelationshipExists(relID))
                    {
                        System.IO.Packaging.PackageRelationship relSection = basePackagePart.GetRelationship(relID);
                        System.IO.Packaging.PackagePart packagePart = basePackagePart.Package.GetPart(System.IO.Packaging.PackUriHelper.ResolvePartUri(relSection.SourceUri, relSection.TargetUri));
                        if (tagName == "picture")
                            request.pictureUris.Add(sheet.Name, packagePart.Uri);
                        else if (tagName == "legacyDrawing")
                            request.legacyDrawingUris.Add(sheet.Name, packagePart.Uri);
                        else if (tagName == "legacyDrawingHF") request.legacyDrawingHFUris.Add(sheet.Name, packagePart.Uri);
                    }

                    // The element counts as resolved even when no id was found or the relationship
                    // does not exist; in that case no URI is stored.
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("printOptions"))
                {
                    // Every settings branch below shares the one lazily created reader from
                    // GetWorksheetReader.
                    sReader = GetWorksheetReader(xmlReader);
                    CT_PrintOptions ps = sReader.Read81_CT_PrintOptions(xmlReader);
                    if (ps != null && sheet != null)
                        request.printOptionsBySheet.Add(sheet.Name, ps);
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("pageSetup"))
                {
                    sReader = GetWorksheetReader(xmlReader);
                    CT_PageSetup ps = sReader.Read86_CT_PageSetup(xmlReader);
                    if (ps != null && sheet != null)
                    {
                        request.pageSetupsBySheet.Add(sheet.Name, ps);
                        ((SpreadBaseImportContext)context).LoadPageSetupInfo(sheet);
                    }
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("headerFooter"))
                {
                    sReader = GetWorksheetReader(xmlReader);
                    CT_HeaderFooter ps = sReader.Read87_CT_HeaderFooter(xmlReader);
                    if (ps != null && sheet != null)
                        request.headerFootersBySheet.Add(sheet.Name, ps);
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("pageSetUpPr"))
                {
                    sReader = GetWorksheetReader(xmlReader);
                    CT_PageSetUpPr psp = sReader.Read4_CT_PageSetUpPr(xmlReader);
                    if (psp != null && sheet != null)
                    {
                        // pageSetUpPr and tabColor merge into one CT_SheetPr per sheet. Whichever
                        // arrives first creates it. For example, tabColor followed by pageSetUpPr
                        // yields a single CT_SheetPr with both fields set.
                        if (request.sheetPrsBySheet.ContainsKey(sheet.Name))
                        {
                            request.sheetPrsBySheet[sheet.Name].pageSetUpPr = psp;

                        }
                        else
                        {
                            CT_SheetPr sp = new CT_SheetPr();
                            sp.pageSetUpPr = psp;
                            request.sheetPrsBySheet.Add(sheet.Name, sp);
                        }
                    }
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("tabColor"))
                {
                    sReader = GetWorksheetReader(xmlReader);
                    CT_Color c = sReader.Read2_CT_Color(xmlReader);
                    if (c != null && sheet != null)
                    {
                        if (request.sheetPrsBySheet.ContainsKey(sheet.Name))
                        {
                            request.sheetPrsBySheet[sheet.Name].tabColor = c;

                        }
                        else
                        {
                            CT_SheetPr sp = new CT_SheetPr();
                            sp.tabColor = c;
                            request.sheetPrsBySheet.Add(sheet.Name, sp);
                        }

                    }
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("rowBreaks"))
                {
                    // Row and column breaks are read past and discarded. rowBreaksBySheet and
                    // colBreaksBySheet are not filled here.
                    OpenXmlHelper.IgnoreReadingElement(xmlReader);
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("colBreaks"))
                {
                    OpenXmlHelper.IgnoreReadingElement(xmlReader);
                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("workbookProtection") && ((int)flag & DataOnlyOpenFlag) == 0)
                {
                    request.WorkbookProtection = XmlSerializationReaderCT_Workbook.Read7_CT_WorkbookProtection(xmlReader);
                    isResolved = true;
                }

                else if (xmlReader.LocalName.Equals("sheetProtection") && ((int)flag & DataOnlyOpenFlag) == 0)
                {
                    request.SheetProtections.Add(sheet.Name, XmlSerializationReaderCT_Worksheet.Read49_CT_WorksheetProtection(xmlReader));

                    isResolved = true;
                }
                else if (xmlReader.LocalName.Equals("workbookPr"))
                {
                    // Only the date1904 attribute is taken from workbookPr; see xsrWorkbookPr.
                    xsrWorkbookPr(xmlReader, request.workbookProperties);
                    isResolved = true;
                }
            }
        }

        // This section tests the caching bit directly, so it runs whether or not the data-only
        // block above ran.
        if (((int)flag & DocumentCachingOpenFlag) != 0)
        {
            if (workbook == null)
            {
                // For workbook-level parts, data is the workbook itself rather than a sheet.
                workbook = data as SpreadWorkbook;
            }
            if (workbook != null && sheet == null)
            {
                if (workbook.documentCaching == null)
                {
                    workbook.documentCaching = new DocumentCaching2();
                }


                // The macro-enabled main part content type sets a workbook cache flag. The element
                // itself is still handled below.
                if (basePackagePart.ContentType == "application/vnd.ms-excel.sheet.macroEnabled.main+xml")
                {
                    workbook.documentCaching.workbookMarcoEnabled = true;
                }

                // Only elements not already consumed above are cached as raw XML.
                if (!isResolved)
                {
                    switch (xmlReader.LocalName)
                    {
                        case "fileSharing":
                            workbook.documentCaching.fileSharing = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "functionGroups":
                            workbook.documentCaching.functionGroups = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "oleSize":
                            workbook.documentCaching.oleSize = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "customWorkbookViews":
                            workbook.documentCaching.customWorkbookViews = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "smartTagPr":
                            workbook.documentCaching.smartTagPr = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "smartTagTypes":
                            workbook.documentCaching.smartTagTypes = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "webPublishing":
                            workbook.documentCaching.webPublishing = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "fileRecoveryPr":
                            workbook.documentCaching.fileRecoveryPr = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        case "webPublishObjects":
                            workbook.documentCaching.webPublishObjects = ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                        default:
                            // Every other unresolved workbook element is appended to others, so
                            // all of them are kept as one concatenated string in document order.
                            workbook.documentCaching.others += ReadRawOuterXml(xmlReader);
                            isResolved = true;
                            break;
                    }
                }
            }

            // Sheet-level raw caching uses docCaching, which is only assigned in the sheet branch
            // near the top when IsDocumentCaching is true.
            if (sheet != null && workbook != null)
            {
                switch (xmlReader.LocalName)
                {
                    case "sheetCalcPr":
                        docCaching.sheetCalcPr = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "protectedRanges":
                        docCaching.protectedRanges = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "scenarios":
                        docCaching.scenarios = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "dataConsolidate":
                        docCaching.dataConsolidate = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "customSheetViews":
                        // Read past and discarded; the text is not stored.
                        ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "phoneticPr":
                        // Stored as a self-closing tag rebuilt from attributes only; see
                        // ReadOnlyElement.
                        docCaching.phoneticPr = ReadOnlyElement(xmlReader);
                        isResolved = true;
                        break;
                    case "hyperlinks":
                        docCaching.hyperlinks = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "customProperties":
                        docCaching.customProperties = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "cellWatches":
                        docCaching.cellWatches = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "ignoredErrors":
                        docCaching.ignoredErrors = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "smartTags":
                        docCaching.smartTags = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "oleObjects":
                        docCaching.oleObjects = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "controls":
                        docCaching.controls = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                    case "webPublishItems":
                        docCaching.webPublishItems = ReadRawOuterXml(xmlReader);
                        isResolved = true;
                        break;
                }
            }
        }
        return isResolved;
    }

    /// <summary>
    /// Serializes the element at the reader's position, including its subtree, into a string. If
    /// the reader is not interactive, it returns an empty string without moving. If the reader is
    /// on any node other than an element or attribute, it advances one node and returns an empty
    /// string.
    /// </summary>
    private string ReadRawOuterXml(XmlReader reader)
    {
        if (reader.ReadState != ReadState.Interactive)
        {
            return string.Empty;
        }

        if (reader.NodeType != XmlNodeType.Attribute && reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            return string.Empty;
        }
        var sw = new StringWriter(CultureInfo.InvariantCulture);
        var xw = new XmlTextWriter(sw);
        // Passing true makes WriteAttributes also copy default attributes supplied by a schema or
        // DTD.
        CopyElement(xw, reader, true);
        xw.Close();
        return sw.ToString();
    }

    /// <summary>
    /// Copies nodes from reader to writer until the end of the element it started on. The loop
    /// stops at an EndElement, or an empty Element, whose local name equals the starting one. For
    /// example, &lt;a&gt;&lt;b/&gt;&lt;/a&gt; writes a, then the empty b without stopping, then
    /// stops at &lt;/a&gt;, leaving the reader on that end tag.
    /// </summary>
    public void CopyElement(System.Xml.XmlWriter writer,
        System.Xml.XmlReader reader, bool defattr
    )
    {
        if (reader == null)
            throw new System.ArgumentNullException("reader");

        char[] chars;
        // The starting local name is captured once and is the only stop condition checked.
        var name = reader.LocalName;
        bool canReadChunk = reader.CanReadValueChunk;
        do
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    writer.WriteAttributes(reader, defattr);
                    // An empty element has no EndElement node, so it is closed here, and the copy
                    // ends if it is the starting element.
                    if (reader.IsEmptyElement)
                    {
                        writer.WriteEndElement();
                        if (name.Equals(reader.LocalName))
                        {
                            return;
                        }
                    }
                    break;

                case XmlNodeType.Text:
                    if (canReadChunk)
                    {
                        // Text is copied in 1024-character chunks when the reader supports it. For
                        // example, 2500 characters go through as writes of 1024, 1024 and 452.
                        chars = new char[1024];
                        int read;
                        while ((read = reader.ReadValueChunk(chars, 0, 1024)) > 0)
                        {
                            writer.WriteChars(chars, 0, read);
                        }
                    }
                    else
                    {
                        writer.WriteString(reader.Value);
                    }
                    break;

                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;

                case XmlNodeType.CDATA:
                    writer.WriteCData(reader.Value);
                    break;

                case XmlNodeType.EntityReference:
                    writer.WriteEntityRef(reader.Name);
                    break;

                case XmlNodeType.XmlDeclaration:
                case XmlNodeType.ProcessingInstruction:
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;

                case XmlNodeType.DocumentType:
                    writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"),
                        reader.GetAttribute("SYSTEM"), reader.Value);
                    break;

                case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
                    break;

                case XmlNodeType.EndElement:
                    // WriteFullEndElement always writes an explicit end tag, even for elements
                    // with no content.
                    writer.WriteFullEndElement();
                    if (name.Equals(reader.LocalName))
                    {
                        return;
                    }
                    break;
            }
        } while (reader.Read());
    }

    /// <summary>
    /// Sets Date1904 from the date1904 attribute. The values "1" and "true" give true; any other
    /// value, including "TRUE", gives false. If the attribute is absent, the property keeps its
    /// previous value.
    /// </summary>
    private void xsrWorkbookPr(XmlReader r, WorkbookProperties workbookProperties)
    {
        bool flag = r.IsEmptyElement;
        if (r.MoveToFirstAttribute())
        {
            do
            {
                string a = r.LocalName;

                if (a == "date1904")
                {
                    workbookProperties.Date1904 = r.Value == "1" || r.Value == "true";
                }

            } while (r.MoveToNextAttribute());
        }
        // For an element with content, the reader advances one node past the start tag, leaving
        // any children for the caller to read.
        if (!flag)
        {
            r.Read();
        }
    }
    private bool xsrWorkBookPrOfSheet(XmlReader r)
    {
        bool result = false;
        while (r.Read() && r.NodeType == XmlNodeType.Element)
        {
            bool flag2 = r.IsEmptyElement;
            if (r.MoveToFirstAttribute())
            {
                do
                {
                    string a = r.LocalName;

                    if (a == "date1904 ")
                    {
                        result = r.Value == "1" || r.Value == "true";
                    }

                } while (r.MoveToNextAttribute());
            }
            if (!flag2)
            {
                while (r.Read() && r.NodeType == XmlNodeType.Element)
                {
                    r.Skip();
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Rebuilds the current element as a self-closing tag from its attributes alone; child content
    /// is not included. For example, &lt;phoneticPr fontId="1"/&gt; is returned as that same text.
    /// </summary>
    private string ReadOnlyElement(XmlReader r)
    {
        string elementString = "<" + r.LocalName;
        if (r.MoveToFirstAttribute())
        {
            elementString += " " + r.ReadOuterXml();
            while (r.MoveToNextAttribute())
            {
                elementString += " " + r.ReadOuterXml();
            }
        }
        elementString += "/>";
        return elementString;
    }

    /// <summary>
    /// Does the same as ReadOnlyElement and also returns the relationship id through relID. Only
    /// the first attribute is checked for local name "id"; if the id comes later, relID keeps the
    /// value the caller passed in.
    /// </summary>
    private string ReadElementContentAttribute(XmlReader r, ref string relID)
    {
        string elementString = "<" + r.LocalName;
        if (r.MoveToFirstAttribute())
        {
            if (r.LocalName == "id")
            {
                relID = r.Value;
            }
            elementString += " " + r.ReadOuterXml();
            while (r.MoveToNextAttribute())
            {
                elementString += " " + r.ReadOuterXml();
            }
        }
        elementString += "/>";
        return elementString;
    }
}
