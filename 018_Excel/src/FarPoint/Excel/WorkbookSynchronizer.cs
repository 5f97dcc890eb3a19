/*
 * Turns a host spreadsheet into Open XML workbook parts when saving, and reads those parts back
 * into a host when opening. On save, ToObject asks the JalneFenWrite for the sheet count, the book
 * view and the cell formats. It then builds each sheet part with its cells, rows, columns, merges
 * and print settings, plus its note and drawing parts, and registers every part as an in-memory
 * file related to the workbook file. One SharedStrings table and one list of differential formats
 * are shared by all sheets, so the styles and shared string parts can only be written after the
 * last sheet. On open, ToSpread hands styles, workbook settings, shared strings and then each
 * sheet's cells, notes and drawings to a JalneFenRead. CellReference and ParseReference convert
 * between A1 text and 0-based indexes in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using static FarPoint.Excel.ZipHelper;

namespace FarPoint.Excel
{
    /// <summary>
    /// Syncs the workbook part and the parts it owns (sheets, styles, shared strings) between the
    /// package and the host: ToObject builds them from what a JalneFenWrite supplies, ToSpread
    /// hands what they hold to a JalneFenRead.
    /// </summary>
    internal partial class WorkbookSynchronizer
    {
        /// <summary>
        /// Each sheet part is named sheetN.xml under this folder, where N is the sheet's 0-based
        /// host index plus one.
        /// </summary>
        private const string WorksheetFolder = "/xl/worksheets/";
        private const string StylesFileName = "/xl/styles.xml";
        private const string SharedStringsFileName = "/xl/sharedStrings.xml";

        /// <summary>Pixels of the widest digit of the default font; column widths count in these.</summary>
        private const double MaxDigitWidth = 7.0;

        /// <summary>Screen pixels per inch, which converts pixels and points.</summary>
        private const double PixelsPerInch = 96.0;

        /// <summary>The last row and column of an Open XML sheet (0-based).</summary>
        private const int MaxRow = 1048575;
        /// <summary>
        /// Cells, columns and rows outside these limits are skipped when saving, and column ranges
        /// read from a file are capped at MaxColumn.
        /// </summary>
        private const int MaxColumn = 16383;

        #region Save

        /// <summary>
        /// Builds the workbook part and writes the sheet, style and shared string parts it refers
        /// to into the folder, hanging them under workbookFile.
        /// </summary>
        public static CT_Workbook ToObject(JalneFenWrite writer, XFile workbookFile, ExcelSaveFlags saveFlags, MemoryFolder memorys)
        {
            // Missing inputs produce no workbook and write no parts into the folder.
            if (writer == null || workbookFile == null || memorys == null)
                return null;
            short sheetCount = 0;
            // A failed count query or a count of zero or less also ends the save with null, before
            // any part is created.
            if (!writer.ExcelGetSheetCount(ref sheetCount) || sheetCount <= 0)
                return null;

            CT_Workbook workbook = new CT_Workbook();
            SharedStrings strings = new SharedStrings();
            // DataOnly drops styles, row and column sizes, notes, drawings, print settings and
            // protection. NoFormulas only drops the formula text of cells.
            bool dataOnly = (saveFlags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly;
            bool noFormulas = (saveFlags & ExcelSaveFlags.NoFormulas) == ExcelSaveFlags.NoFormulas;

            // These defaults stand whenever the host leaves a ref argument untouched.
            bool showTabs = true, horizontal = true, vertical = true;
            int activeSheet = 0, firstSheet = 0, selectedSheets = 1, tabRatio = 600;
            writer.ExcelGetTabs(ref showTabs, ref activeSheet, ref firstSheet, ref selectedSheets, ref tabRatio);
            writer.ExcelGetScroll(ref horizontal, ref vertical);
            // An out-of-range active sheet falls back to the first sheet, so that activeTab and
            // the tabSelected flag always name a sheet that exists.
            if (activeSheet < 0 || activeSheet >= sheetCount)
                activeSheet = 0;
            CT_BookView view = new CT_BookView();
            view.showSheetTabs = showTabs;
            // Each Specified flag is set only when the value differs from the schema default of
            // true, so a default view writes no attribute.
            view.showSheetTabsSpecified = !showTabs;
            view.showHorizontalScroll = horizontal;
            view.showHorizontalScrollSpecified = !horizontal;
            view.showVerticalScroll = vertical;
            view.showVerticalScrollSpecified = !vertical;
            view.activeTab = (uint)activeSheet;
            // The active tab is written only when it is not the first sheet, which is the default.
            view.activeTabSpecified = activeSheet > 0;
            // A negative ratio is clamped to 0 before the unsigned cast, and it is written only
            // when it is positive.
            view.tabRatio = (uint)Math.Max(0, tabRatio);
            view.tabRatioSpecified = tabRatio > 0;
            workbook.bookViews = new CT_BookView[] { view };

            // The formats come first, as in the binary writer: a host gathers its cells while it lists them.
            ArrayList formats = new ArrayList();
            // The position of each entry in this list is the host style index that cells and rows
            // refer to later.
            writer.ExcelGetFormats(formats);
            // An empty list gets one default format, so the stylesheet always has at least one
            // cell format.
            if (formats.Count == 0)
                formats.Add(new ExcelXFormat());

            List<CT_Sheet> sheets = new List<CT_Sheet>();
            // Differential formats collected from all sheets, in order. Conditional formats refer
            // to them by their position in this list.
            List<Dxf> dxfs = new List<Dxf>();
            // Passed by ref to every sheet's drawing step, so chart numbering continues across
            // sheets instead of restarting at each one.
            int chartCount = 0;
            for (short i = 0; i < sheetCount; i++)
            {
                bool hidden = false;
                string name = writer.ExcelGetSheetInfo(i, ref hidden);
                // A nameless sheet gets its 1-based position as a name. For example, sheet index 2
                // becomes "Sheet3".
                if (string.IsNullOrEmpty(name))
                    name = "Sheet" + (i + 1);
                CT_Worksheet worksheet = ToWorksheet(writer, i, strings, dataOnly, noFormulas, i == activeSheet, dxfs);
                XFile sheetFile = new XFile(WorksheetFolder + "sheet" + (i + 1) + ".xml", RelationshipSynchronizer.RELATIONSHIP_WORKSHEET_TYPE);
                // The relationship id returned here is what the workbook's sheet entry stores, and
                // it is how the sheet is found again on open.
                string id = workbookFile.AddRelationFile(sheetFile);
                // Notes and drawings are added only without DataOnly. Both steps run before the
                // serialization below because they can set references on the worksheet object,
                // such as legacyDrawing.
                if (!dataOnly)
                    ToNoteParts(writer, i, worksheet, sheetFile, memorys);
                if (!dataOnly)
                    ToDrawingParts(writer, i, worksheet, sheetFile, memorys, saveFlags, ref chartCount);
                // The worksheet is serialized only now, after its note and drawing parts have
                // attached their references to it.
                memorys.CreateMemoryFile(sheetFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(worksheet, typeof(CT_Worksheet)));

                CT_Sheet sheet = new CT_Sheet();
                sheet.name = name;
                // Sheet ids are 1-based and follow host order.
                sheet.sheetId = (uint)(i + 1);
                sheet.id = id;
                // Only the hidden state is ever written here. Visible sheets leave state
                // unspecified.
                if (hidden)
                {
                    sheet.state = ST_SheetState.hidden;
                    sheet.stateSpecified = true;
                }
                sheets.Add(sheet);
            }
            workbook.sheets = sheets.ToArray();
            // Defined names are built after the full sheet list exists, because they are given
            // that list.
            workbook.definedNames = ToDefinedNames(writer, sheets);
            if (!dataOnly)
                workbook.workbookProtection = ToWorkbookProtection(writer);

            // The stylesheet is built after all sheets because the sheets fill the shared dxfs
            // list. If StyleSynchronizer returns null, no styles part is written and the collected
            // dxfs are dropped.
            CT_Stylesheet stylesheet = StyleSynchronizer.ToObject(formats);
            if (stylesheet != null)
            {
                // The differential formats of the conditional formats, which refer to them by index.
                stylesheet.dxfs.dxf = dxfs.Count > 0 ? dxfs.ToArray() : null;
                stylesheet.dxfs.count = (uint)dxfs.Count;
                stylesheet.dxfs.countSpecified = true;
                XFile stylesFile = new XFile(StylesFileName, RelationshipSynchronizer.RELATIONSHIP_STYLES_TYPE);
                workbookFile.AddRelationFile(stylesFile);
                memorys.CreateMemoryFile(stylesFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(stylesheet, typeof(CT_Stylesheet)));
            }

            // A shared string part is written only when at least one cell text went into the
            // table.
            if (strings.Count > 0)
            {
                XFile stringsFile = new XFile(SharedStringsFileName, RelationshipSynchronizer.RELATIONSHIP_SHAREDSTRINGS_TYPE);
                workbookFile.AddRelationFile(stringsFile);
                memorys.CreateMemoryFile(stringsFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(strings.ToObject(), typeof(CT_Sst)));
            }

            CT_CalcPr calc = new CT_CalcPr();
            short iteration = 0, iterationCount = 100;
            double delta = 0.001;
            // The iteration settings are read for sheet 0 only, and they are written once for the
            // whole workbook.
            writer.ExcelGetIteration(0, ref iteration);
            writer.ExcelGetCalcCount(0, ref iterationCount);
            writer.ExcelGetDelta(0, ref delta);
            if (iteration != 0)
            {
                calc.iterate = true;
                calc.iterateSpecified = true;
                // The iteration count is at least 1. For example, a host value of 0 or less
                // becomes 1.
                calc.iterateCount = (uint)Math.Max((short)1, iterationCount);
                calc.iterateCountSpecified = true;
                calc.iterateDelta = delta;
                calc.iterateDeltaSpecified = true;
            }
            // Asks the opening application to recalculate everything on load, so formula cells do
            // not depend on their stored results being current.
            calc.fullCalcOnLoad = true;
            calc.fullCalcOnLoadSpecified = true;
            workbook.calcPr = calc;
            return workbook;
        }

        /// <summary>
        /// The notes of a sheet: a comments part with the cell and text of each note, and a VML
        /// drawing part with their shapes (which Excel shows them by), both related to the sheet
        /// part, which refers to the drawing.
        /// </summary>
        private static void ToNoteParts(JalneFenWrite writer, short sheet, CT_Worksheet worksheet, XFile sheetFile, MemoryFolder memorys)
        {
            // The whole shape array is kept because it later goes to the VML serializer, while
            // only the note shapes become comments.
            ExcelShape[] shapes = writer.ExcelGetNoteAsShape(sheet);
            if (shapes == null)
                return;
            List<CT_Comment> comments = new List<CT_Comment>();
            foreach (ExcelShape shape in shapes)
            {
                ExcelNoteShape note = shape as ExcelNoteShape;
                if (note == null)
                    continue;
                CT_Comment comment = new CT_Comment();
                comment.@ref = CellReference(note.Row, note.Column);
                comment.text = new CT_Rst();
                // A note without text becomes an empty comment rather than being dropped.
                comment.text.t = note.Text ?? string.Empty;
                comments.Add(comment);
            }
            // Without notes no comments part or VML part is created, and the worksheet keeps no
            // legacyDrawing.
            if (comments.Count == 0)
                return;
            CT_Comments part = new CT_Comments();
            // A single empty author entry is listed.
            part.authors = new string[] { string.Empty };
            part.commentList = comments.ToArray();
            // The comments part is numbered by 1-based sheet position. For example, sheet 0 writes
            // /xl/comments1.xml.
            XFile commentsFile = new XFile("/xl/comments" + (sheet + 1) + ".xml", RelationshipSynchronizer.RELATIONSHIP_COMMENT_TYPE);
            sheetFile.AddRelationFile(commentsFile);
            memorys.CreateMemoryFile(commentsFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(part, typeof(CT_Comments)));

            // Excel reads VML with its usual prefixes only.
            System.Xml.Serialization.XmlSerializerNamespaces prefixes = new System.Xml.Serialization.XmlSerializerNamespaces();
            prefixes.Add("v", "urn:schemas-microsoft-com:vml");
            prefixes.Add("o", "urn:schemas-microsoft-com:office:office");
            prefixes.Add("x", "urn:schemas-microsoft-com:office:excel");
            XFile drawingFile = new XFile("/xl/drawings/vmlDrawing" + (sheet + 1) + ".vml", RelationshipHelper.VmlDrawingRelType);
            worksheet.legacyDrawing = new CT_LegacyDrawing();
            // The relationship id comes from the sheet's own relations, so legacyDrawing points
            // the sheet part at its VML part.
            worksheet.legacyDrawing.id = sheetFile.AddRelationFile(drawingFile);
            // The VML drawing is built from every shape of the sheet, not just the notes, and it
            // gets the 1-based sheet number.
            memorys.CreateMemoryFile(drawingFile.FileName, ExcelXMLHelpers.CreateStreamFromObject(VmlDrawingSerializer.CreateVmlDrawing(writer, sheet, sheet + 1, shapes),
                typeof(EntityClassLibrary.DrawingVML.CT_VMLDrawing), prefixes, null));
        }

        /// <summary>Builds the part of one sheet.</summary>
        private static CT_Worksheet ToWorksheet(JalneFenWrite writer, short sheet, SharedStrings strings, bool dataOnly, bool noFormulas, bool isActive, List<Dxf> dxfs)
        {
            CT_Worksheet worksheet = new CT_Worksheet();
            // When the writer is not a JalneFenXml, xml stays null. Then no formulas are written
            // and default row height and column width stay at their defaults.
            JalneFenXml xml = writer as JalneFenXml;

            ArrayList coords = new ArrayList(), values = new ArrayList(), formulas = new ArrayList(), styles = new ArrayList();
            // For this product the values, formulas and styles travel inside each coordinate
            // object (TriCoordCellData), so the parallel lists are not requested.
            bool isNative = writer is ISupportedProduct && ((ISupportedProduct)writer).Product == SupportedProduct.SpreadWin;
            if (isNative)
                writer.ExcelGetCellInfo(sheet, coords, null, null, null);
            else
                writer.ExcelGetCellInfo(sheet, coords, values, formulas, styles);

            // Cells are grouped by row, rows and cells in ascending order.
            SortedDictionary<int, SortedDictionary<int, CT_Cell>> rows = new SortedDictionary<int, SortedDictionary<int, CT_Cell>>();
            int lastRow = -1, lastColumn = -1;
            for (int i = 0; i < coords.Count; i++)
            {
                TriCoord coord = (TriCoord)coords[i];
                // Coordinates outside the sheet limits are skipped without notice.
                if (coord.Row < 0 || coord.Col < 0 || coord.Row > MaxRow || coord.Col > MaxColumn)
                    continue;
                TriCoordCellData native = coord as TriCoordCellData;
                // In native mode, a coordinate that is not a TriCoordCellData finds the parallel
                // lists empty, so it ends up with a null value, a null formula and style -1.
                object value = isNative && native != null ? native.Value : (i < values.Count ? values[i] : null);
                object formula = isNative && native != null ? native.Formula : (i < formulas.Count ? formulas[i] : null);
                short style = isNative && native != null ? native.StyleIndex : (i < styles.Count && styles[i] != null ? Convert.ToInt16(styles[i]) : (short)-1);

                CT_Cell cell = new CT_Cell();
                cell.r = CellReference(coord.Row, coord.Col);
                if (!dataOnly && style >= 0)
                    cell.s = (uint)(style + 1);
                if (!noFormulas && formula != null && xml != null)
                {
                    string text = xml.ExcelGetCellFormulaString(formula, coord.Row, coord.Col);
                    if (!string.IsNullOrEmpty(text))
                    {
                        cell.f = new CT_CellFormula();
                        // A leading '=' is removed, because the file stores formulas without it.
                        // For example, "=SUM(A1:A3)" becomes "SUM(A1:A3)".
                        cell.f.Value = text.StartsWith("=") ? text.Substring(1) : text;
                    }
                }
                // The formula flag makes a text result an inline str value instead of a shared
                // string.
                SetCellValue(writer, cell, value, strings, cell.f != null);
                // A cell with no value, no formula and no style is left out, so no empty c
                // elements are written.
                if (cell.v == null && cell.f == null && cell.s == 0)
                    continue;

                SortedDictionary<int, CT_Cell> row;
                if (!rows.TryGetValue(coord.Row, out row))
                {
                    row = new SortedDictionary<int, CT_Cell>();
                    rows.Add(coord.Row, row);
                }
                // If two coordinates are the same, the later one replaces the earlier cell.
                row[coord.Col] = cell;
                lastRow = Math.Max(lastRow, coord.Row);
                lastColumn = Math.Max(lastColumn, coord.Col);
            }

            worksheet.dimension = new CT_SheetDimension();
            // The last row and the last column may come from different cells. For example, cells
            // at D2 and B5 give "A1:D5". A sheet with no cells gets "A1".
            worksheet.dimension.@ref = lastRow < 0 ? "A1" : "A1:" + CellReference(lastRow, lastColumn);

            worksheet.sheetViews = new CT_SheetView[] { ToSheetView(writer, sheet, isActive) };

            CT_SheetFormatPr format = new CT_SheetFormatPr();
            // 15 points is the row height used whenever the host gives none or a non-positive one.
            format.defaultRowHeight = 15;
            double defaultRowHeight = 15, defaultColumnWidth = 0;
            if (xml != null && xml.ExcelGetDefaultRowHeight(sheet, ref defaultRowHeight) && defaultRowHeight > 0)
                format.defaultRowHeight = defaultRowHeight;
            if (xml != null && xml.ExcelGetDefColWidth(sheet, ref defaultColumnWidth) && defaultColumnWidth > 0)
            {
                // The host width is in points, converted to pixels at 96 per inch and then to
                // characters. For example, 48 points gives 64 pixels, which gives 9.140625.
                format.defaultColWidth = WidthFromPixels(defaultColumnWidth * PixelsPerInch / 72.0);
                format.defaultColWidthSpecified = true;
            }
            worksheet.sheetFormatPr = format;

            Dictionary<int, CT_Row> rowInfo = new Dictionary<int, CT_Row>();
            if (!dataOnly)
            {
                // The default width is passed so that columns at that width are skipped. It is 0
                // when no default was set.
                worksheet.cols = ToColumns(writer, sheet, format.defaultColWidthSpecified ? format.defaultColWidth : 0);
                // An empty column list is written as no cols element at all.
                if (worksheet.cols != null && worksheet.cols.Length == 0)
                    worksheet.cols = null;
                foreach (CT_Row row in ToRows(writer, sheet, format.defaultRowHeight))
                    rowInfo[(int)row.r - 1] = row;
            }

            List<CT_Row> sheetRows = new List<CT_Row>();
            // The union emits rows that have only cells and rows that have only formatting, in
            // ascending order.
            SortedSet<int> rowIndexes = new SortedSet<int>(rows.Keys);
            rowIndexes.UnionWith(rowInfo.Keys);
            foreach (int index in rowIndexes)
            {
                CT_Row row;
                if (!rowInfo.TryGetValue(index, out row))
                {
                    // A row with cells but no formatting gets a bare row element that carries only
                    // its number.
                    row = new CT_Row();
                    row.r = (uint)(index + 1);
                    row.rSpecified = true;
                }
                SortedDictionary<int, CT_Cell> cells;
                if (rows.TryGetValue(index, out cells))
                {
                    row.c = new CT_Cell[cells.Count];
                    cells.Values.CopyTo(row.c, 0);
                }
                sheetRows.Add(row);
            }
            worksheet.sheetData = sheetRows.ToArray();

            int mergeCount = 0;
            ArrayList firstRows = new ArrayList(), lastRows = new ArrayList(), firstColumns = new ArrayList(), lastColumns = new ArrayList();
            // The four lists are parallel, so entry i of each one describes the same merged area.
            if (writer.ExcelGetMergeCells(sheet, ref mergeCount, firstRows, lastRows, firstColumns, lastColumns) && firstRows.Count > 0)
            {
                List<CT_MergeCell> merged = new List<CT_MergeCell>();
                for (int i = 0; i < firstRows.Count; i++)
                {
                    CT_MergeCell area = new CT_MergeCell();
                    // For example, rows 0 to 1 and columns 0 to 2 give "A1:C2".
                    area.@ref = CellReference(Convert.ToInt32(firstRows[i]), Convert.ToInt32(firstColumns[i])) + ":" + CellReference(Convert.ToInt32(lastRows[i]), Convert.ToInt32(lastColumns[i]));
                    merged.Add(area);
                }
                worksheet.mergeCells = new CT_MergeCells();
                worksheet.mergeCells.mergeCell = merged.ToArray();
                worksheet.mergeCells.count = (uint)merged.Count;
                worksheet.mergeCells.countSpecified = true;
            }

            if (!dataOnly)
            {
                bool hCenter = false, vCenter = false, headings = false, gridLines = false;
                writer.ExcelGetHCenter(sheet, ref hCenter);
                writer.ExcelGetVCenter(sheet, ref vCenter);
                writer.ExcelGetPrintHeaders(sheet, ref headings);
                writer.ExcelGetPrintGridlines(sheet, ref gridLines);
                // Print options are written only when at least one of them is set.
                if (hCenter || vCenter || headings || gridLines)
                {
                    CT_PrintOptions options = new CT_PrintOptions();
                    // Assigning the flag to both the value and its Specified flag writes the
                    // attribute only when it is true.
                    options.horizontalCentered = options.horizontalCenteredSpecified = hCenter;
                    options.verticalCentered = options.verticalCenteredSpecified = vCenter;
                    options.headings = options.headingsSpecified = headings;
                    options.gridLines = options.gridLinesSpecified = gridLines;
                    worksheet.printOptions = options;
                }
                CT_PageMargins margins = new CT_PageMargins();
                double margin = 0;
                // The margin is reset to 0 before each query, so a failed call cannot reuse the
                // previous side's value. A failed or non-positive result takes the default of 0.7
                // or 0.75.
                margins.left = writer.ExcelGetLeftMargin(sheet, ref margin) && margin > 0 ? margin : 0.7;
                margin = 0;
                margins.right = writer.ExcelGetRightMargin(sheet, ref margin) && margin > 0 ? margin : 0.7;
                margin = 0;
                margins.top = writer.ExcelGetTopMargin(sheet, ref margin) && margin > 0 ? margin : 0.75;
                margin = 0;
                margins.bottom = writer.ExcelGetBottomMargin(sheet, ref margin) && margin > 0 ? margin : 0.75;
                worksheet.pageMargins = margins;
                // This call receives the shared dxfs list and can add differential formats to it,
                // which the stylesheet picks up later.
                ToSheetSettings(writer, sheet, worksheet, dxfs);
                StringBuilder header = new StringBuilder(), footer = new StringBuilder();
                writer.ExcelGetHeader(sheet, header);
                writer.ExcelGetFooter(sheet, footer);
                // The header and footer are written only when non-empty, and each one only when it
                // has text.
                if (header.Length > 0 || footer.Length > 0)
                {
                    worksheet.headerFooter = new CT_HeaderFooter();
                    if (header.Length > 0)
                        worksheet.headerFooter.oddHeader = header.ToString();
                    if (footer.Length > 0)
                        worksheet.headerFooter.oddFooter = footer.ToString();
                }
            }
            return worksheet;
        }

        /// <summary>Sets the value and type of a cell from a host value.</summary>
        private static void SetCellValue(JalneFenWrite writer, CT_Cell cell, object value, SharedStrings strings, bool isFormula)
        {
            // A null value leaves the cell without a value. The cell may still be kept for its
            // formula or style.
            if (value == null)
                return;
            short error = 0;
            string text = value as string;
            if (text != null)
            {
                // An empty plain text stores nothing, while an empty formula result is kept as an
                // empty str value.
                if (text.Length == 0 && !isFormula)
                    return;
                if (isFormula)
                {
                    cell.t = ST_CellType.str;
                    cell.v = text;
                }
                else
                {
                    cell.t = ST_CellType.s;
                    // The cell stores the shared string's index as invariant text, and repeated
                    // texts share one index.
                    cell.v = strings.Add(text).ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (value is bool)
            {
                cell.t = ST_CellType.b;
                // Booleans are stored as "1" or "0".
                cell.v = (bool)value ? "1" : "0";
            }
            else if (value is DateTime)
            {
                try
                {
                    // A date is stored untyped as its OLE Automation serial number, in round-trip
                    // format, so the cell reads as a number.
                    cell.v = ((DateTime)value).ToOADate().ToString("R", CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    cell.t = ST_CellType.s;
                    cell.v = strings.Add(((DateTime)value).ToShortDateString()).ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (value is TimeSpan)
            {
                TimeSpan span = (TimeSpan)value;
                // A duration is stored as a number of days. For example, 6 hours becomes 0.25. A
                // negative duration is stored as 0.
                cell.v = (span.Ticks >= 0 ? span.TotalDays : 0).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (value is double || value is float || value is decimal || value is int || value is long || value is short || value is byte || value is uint || value is ushort || value is ulong || value is sbyte)
            {
                // All numeric types are widened to double and written in invariant round-trip
                // format.
                cell.v = Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (writer.ExcelIsCalcError(value, ref error))
            {
                string errorText = ErrorText(error);
                if (errorText != null)
                {
                    cell.t = ST_CellType.e;
                    cell.v = errorText;
                }
            }
        }

        /// <summary>The text of a BIFF8 error code, or null for an unknown code.</summary>
        private static string ErrorText(short code)
        {
            // Maps the host's BErr codes to the error texts Excel uses in a cell's value.
            switch ((BErr)code)
            {
                case BErr.Null: return "#NULL!";
                case BErr.Div0: return "#DIV/0!";
                case BErr.Value: return "#VALUE!";
                case BErr.Ref: return "#REF!";
                case BErr.Name: return "#NAME?";
                case BErr.Num: return "#NUM!";
                case BErr.NA: return "#N/A";
            }
            return null;
        }

        private static CT_SheetView ToSheetView(JalneFenWrite writer, short sheet, bool isActive)
        {
            CT_SheetView view = new CT_SheetView();
            // Every sheet view refers to the single book view written by ToObject.
            view.workbookViewId = 0;
            bool showFormulas = false, showZeros = true, showGridLines = true, showHeaders = true, rightToLeft = false;
            writer.ExcelGetDisplayElements(sheet, ref showFormulas, ref showZeros, ref showGridLines, ref showHeaders, ref rightToLeft);
            view.showFormulas = view.showFormulasSpecified = showFormulas;
            view.showGridLines = showGridLines;
            // Like the book view, each display flag that defaults to true is written only when it
            // is false.
            view.showGridLinesSpecified = !showGridLines;
            view.showZeros = showZeros;
            view.showZerosSpecified = !showZeros;
            view.showRowColHeaders = showHeaders;
            view.showRowColHeadersSpecified = !showHeaders;
            view.rightToLeft = view.rightToLeftSpecified = rightToLeft;
            // Only the active sheet is marked as the selected tab.
            view.tabSelected = view.tabSelectedSpecified = isActive;
            int topRow = 0, leftColumn = 0;
            if (writer.ExcelGetTopLeft(sheet, ref topRow, ref leftColumn) && (topRow > 0 || leftColumn > 0))
                view.topLeftCell = CellReference(Math.Max(0, topRow), Math.Max(0, leftColumn));
            float zoom = 1f;
            // Zoom comes as a fraction and is stored as a percentage. For example, 1.5 becomes
            // 150. A zoom within 0.001 of 1 is left out.
            if (writer.ExcelGetZoom(sheet, ref zoom) && zoom > 0 && Math.Abs(zoom - 1f) > 0.001f)
            {
                view.zoomScale = (uint)Math.Round(zoom * 100);
                view.zoomScaleSpecified = true;
            }
            int frozenRows = 0, frozenColumns = 0, trailingRows = 0, trailingColumns = 0;
            writer.ExcelGetFrozen(sheet, ref frozenRows, ref frozenColumns, ref trailingRows, ref trailingColumns);
            // Frozen panes take precedence over a split. The pane's top-left cell is the first
            // unfrozen cell. For example, 2 frozen rows and 1 frozen column give B3 and the
            // bottomRight pane.
            if (frozenRows > 0 || frozenColumns > 0)
            {
                CT_Pane pane = new CT_Pane();
                if (frozenColumns > 0)
                {
                    pane.xSplit = frozenColumns;
                    pane.xSplitSpecified = true;
                }
                if (frozenRows > 0)
                {
                    pane.ySplit = frozenRows;
                    pane.ySplitSpecified = true;
                }
                pane.topLeftCell = CellReference(frozenRows, frozenColumns);
                pane.activePane = frozenRows > 0 && frozenColumns > 0 ? ST_Pane.bottomRight : frozenRows > 0 ? ST_Pane.bottomLeft : ST_Pane.topRight;
                pane.activePaneSpecified = true;
                pane.state = ST_PaneState.frozen;
                pane.stateSpecified = true;
                view.pane = pane;
            }
            else
                view.pane = ToSplitPane(writer as JalneFenBiffWrite, sheet);
            // The selection is built after the pane and is given it.
            view.selection = ToSelection(writer, sheet, view.pane);
            return view;
        }

        /// <summary>
        /// The column information of a sheet, one entry per column that is not at the default; the host's entry with no
        /// index stands for every column it does not list (its default width and style), as in the binary writer.
        /// </summary>
        private static CT_Col[] ToColumns(JalneFenWrite writer, short sheet, double defaultWidth)
        {
            ArrayList indexes = new ArrayList(), sizes = new ArrayList(), hidden = new ArrayList(), styles = new ArrayList(), direct = new ArrayList();
            ArrayList levels = new ArrayList(), collapsed = new ArrayList(), groupCollapsed = new ArrayList();
            int levelCount = 0;
            List<CT_Col> columns = new List<CT_Col>();
            // When the query fails, the result is an empty array, which the caller turns into no
            // cols element.
            if (!writer.ExcelGetAxisInfo(sheet, indexes, sizes, hidden, styles, direct, levels, collapsed, groupCollapsed, false, ref levelCount))
                return columns.ToArray();
            int rest = -1;
            for (int i = 0; i < indexes.Count; i++)
            {
                // Convert.ToInt32 turns a null index into 0, so the host's default entry passes
                // the range check and is handled below.
                int index = Convert.ToInt32(indexes[i]);
                if (index < 0 || index > MaxColumn)
                    continue;
                CT_Col column = ToColumn(sizes, hidden, styles, levels, collapsed, i, index, index);
                // A column is custom if its width differs from the default, or if it is hidden,
                // styled, outlined or collapsed.
                bool custom = Math.Abs(column.width - defaultWidth) > 0.0001 || column.hidden || column.styleSpecified || column.outlineLevelSpecified || column.collapsed;
                if (indexes[i] == null)
                    rest = custom ? i : -1;
                else if (custom)
                    columns.Add(column);
            }
            // Without a custom default entry, only the custom listed columns are written.
            if (rest < 0)
                return columns.ToArray();
            List<CT_Col> all = new List<CT_Col>();
            int next = 0;
            // The listed columns must be in ascending order without overlap, because each gap is
            // measured from the previous column's max. For example, with only column C listed, the
            // result is A:B from the default entry, then C, then D through the last column.
            foreach (CT_Col column in columns)
            {
                if (column.min > next + 1)
                    all.Add(ToColumn(sizes, hidden, styles, levels, collapsed, rest, next, (int)column.min - 2));
                all.Add(column);
                next = (int)column.max;
            }
            // When the last listed column is the sheet's last column, next exceeds MaxColumn and
            // no trailing entry is added.
            if (next <= MaxColumn)
                all.Add(ToColumn(sizes, hidden, styles, levels, collapsed, rest, next, MaxColumn));
            return all.ToArray();
        }

        /// <summary>The host's column entry i as the columns first to last (0-based).</summary>
        private static CT_Col ToColumn(ArrayList sizes, ArrayList hidden, ArrayList styles, ArrayList levels, ArrayList collapsed, int i, int first, int last)
        {
            // A missing size counts as 0 pixels, which also marks the column hidden below.
            int pixels = i < sizes.Count ? Convert.ToInt32(sizes[i]) : 0;
            bool isHidden = i < hidden.Count && (bool)hidden[i];
            short style = i < styles.Count && styles[i] != null ? Convert.ToInt16(styles[i]) : (short)-1;
            byte level = i < levels.Count && levels[i] != null ? Convert.ToByte(levels[i]) : (byte)0;
            CT_Col column = new CT_Col();
            column.min = (uint)(first + 1);
            column.max = (uint)(last + 1);
            column.width = WidthFromPixels(pixels);
            column.widthSpecified = true;
            // customWidth is always set because every entry carries an explicit width.
            column.customWidth = column.customWidthSpecified = true;
            column.hidden = column.hiddenSpecified = isHidden || pixels == 0;
            if (style >= 0)
            {
                // Host style n is stored as n + 1, the same shift as for cells.
                column.style = (uint)(style + 1);
                column.styleSpecified = true;
            }
            if (level > 0)
            {
                column.outlineLevel = level;
                column.outlineLevelSpecified = true;
            }
            column.collapsed = column.collapsedSpecified = i < collapsed.Count && collapsed[i] != null && (bool)collapsed[i];
            return column;
        }

        /// <summary>The row information of a sheet, one entry per row that is not at the default.</summary>
        private static List<CT_Row> ToRows(JalneFenWrite writer, short sheet, double defaultHeight)
        {
            ArrayList indexes = new ArrayList(), sizes = new ArrayList(), hidden = new ArrayList(), styles = new ArrayList(), direct = new ArrayList();
            ArrayList levels = new ArrayList(), collapsed = new ArrayList(), groupCollapsed = new ArrayList();
            int levelCount = 0;
            List<CT_Row> rows = new List<CT_Row>();
            if (!writer.ExcelGetAxisInfo(sheet, indexes, sizes, hidden, styles, direct, levels, collapsed, groupCollapsed, true, ref levelCount))
                return rows;
            for (int i = 0; i < indexes.Count; i++)
            {
                // As with columns, a null index reads as 0.
                int index = Convert.ToInt32(indexes[i]);
                if (index < 0 || index > MaxRow)
                    continue;
                // Sizes are in twentieths of a point. For example, 300 becomes a height of 15.
                double height = (i < sizes.Count ? Convert.ToInt32(sizes[i]) : 0) / 20.0;
                bool isHidden = i < hidden.Count && (bool)hidden[i];
                short style = i < styles.Count && styles[i] != null ? Convert.ToInt16(styles[i]) : (short)-1;
                byte level = i < levels.Count && levels[i] != null ? Convert.ToByte(levels[i]) : (byte)0;
                bool isCollapsed = i < collapsed.Count && collapsed[i] != null && (bool)collapsed[i];
                // A height counts as custom only if it is positive and more than 0.001 away from
                // the default, so zero-height rows do not write a height.
                bool customHeight = Math.Abs(height - defaultHeight) > 0.001 && height > 0;
                // Rows with nothing but the default are skipped.
                if (!customHeight && !isHidden && style < 0 && level == 0 && !isCollapsed)
                    continue;
                CT_Row row = new CT_Row();
                row.r = (uint)(index + 1);
                row.rSpecified = true;
                if (customHeight)
                {
                    row.ht = height;
                    row.htSpecified = true;
                    row.customHeight = row.customHeightSpecified = true;
                }
                row.hidden = row.hiddenSpecified = isHidden;
                if (style >= 0)
                {
                    row.s = (uint)(style + 1);
                    row.sSpecified = true;
                    // customFormat is set with the style, so the row style applies to the row's
                    // empty cells too.
                    row.customFormat = row.customFormatSpecified = true;
                }
                if (level > 0)
                {
                    row.outlineLevel = level;
                    row.outlineLevelSpecified = true;
                }
                row.collapsed = row.collapsedSpecified = isCollapsed;
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>The width in characters (with the cell padding) of a column of the given pixels.</summary>
        private static double WidthFromPixels(double pixels)
        {
            // Measures the width in digit widths, truncated to 1/256 of a character. For example,
            // 64 pixels gives 2340/256 = 9.140625.
            return Math.Truncate(pixels / MaxDigitWidth * 256) / 256;
        }

        /// <summary>The pixels of a column of the given width in characters.</summary>
        private static double PixelsFromWidth(double width)
        {
            // Converts back from characters to pixels: 9.140625 gives (2340 + 18) / 256 * 7 =
            // 64.48, truncated to 64. This round-trips the save-side value.
            return Math.Truncate((256 * width + Math.Truncate(128 / MaxDigitWidth)) / 256 * MaxDigitWidth);
        }

        /// <summary>The shared string table being built, with one entry per distinct string.</summary>
        private class SharedStrings
        {
            private readonly List<string> items = new List<string>();
            private readonly Dictionary<string, int> indexes = new Dictionary<string, int>();
            /// <summary>
            /// Counts every Add, duplicates included, and becomes the table's total count.
            /// </summary>
            private int total;

            public int Count
            {
                get { return items.Count; }
            }

            /// <summary>
            /// Returns the index of the text, adding it only on first sight. Equal texts compare
            /// case-sensitively.
            /// </summary>
            public int Add(string text)
            {
                total++;
                int index;
                if (!indexes.TryGetValue(text, out index))
                {
                    // New texts get the next free index. For example, "a", "b", "a" return 0, 1,
                    // 0.
                    index = items.Count;
                    items.Add(text);
                    indexes.Add(text, index);
                }
                return index;
            }

            public CT_Sst ToObject()
            {
                CT_Sst sst = new CT_Sst();
                sst.si = new CT_Rst[items.Count];
                for (int i = 0; i < items.Count; i++)
                {
                    sst.si[i] = new CT_Rst();
                    sst.si[i].t = items[i];
                }
                // For the example above, count is 3 and uniqueCount is 2.
                sst.count = (uint)total;
                sst.countSpecified = true;
                sst.uniqueCount = (uint)items.Count;
                sst.uniqueCountSpecified = true;
                return sst;
            }
        }

        #endregion

        #region Open

        /// <summary>
        /// Hands the workbook to the reader: styles, then each sheet with its settings, rows,
        /// columns, cells and merged areas. With sheetNames, only collects the sheet names. With
        /// excelSheetIndex other than -1, loads only that sheet.
        /// </summary>
        public static bool ToSpread(JalneFenRead reader, CT_Workbook workbook, XFile workbookFile, int excelSheetIndex, ArrayList sheetNames, ExcelOpenFlags openFlags, MemoryFolder memorys)
        {
            if (workbook == null || workbookFile == null || memorys == null)
                return false;
            CT_Sheet[] sheets = workbook.sheets ?? new CT_Sheet[0];
            // In names-only mode the sheet names are collected and nothing else is read, so a null
            // reader is accepted here.
            if (sheetNames != null)
            {
                foreach (CT_Sheet sheet in sheets)
                    sheetNames.Add(sheet.name);
                return true;
            }
            if (reader == null)
                return false;

            // DataOnly skips styles, theme and drawings. Cell values, notes and names are still
            // read.
            bool dataOnly = (openFlags & ExcelOpenFlags.DataOnly) == ExcelOpenFlags.DataOnly;
            CT_Stylesheet stylesheet = null;
            EntityClassLibrary.DrawingML.CT_OfficeStyleSheet theme = null;
            if (!dataOnly)
            {
                XFile stylesFile = workbookFile.GetFileByType(RelationshipSynchronizer.RELATIONSHIP_STYLES_TYPE);
                // A missing or unreadable styles part leaves the stylesheet null, and that null is
                // still passed on to the sheet settings.
                stylesheet = stylesFile == null ? null : ExcelXMLHelpers.CreateObjectFromStream(memorys.GetFile(stylesFile.FileName), typeof(CT_Stylesheet)) as CT_Stylesheet;
                XFile themeFile = workbookFile.GetFileByType(RelationshipSynchronizer.RELATIONSHIP_THEME_TYPE);
                theme = themeFile == null ? null : ExcelXMLHelpers.CreateObjectFromStream(memorys.GetFile(themeFile.FileName), typeof(EntityClassLibrary.DrawingML.CT_OfficeStyleSheet)) as EntityClassLibrary.DrawingML.CT_OfficeStyleSheet;
                // Styles reach the reader before any sheet is added.
                if (stylesheet != null)
                    StyleSynchronizer.ToSpread(reader, stylesheet, theme);
            }
            ToWorkbookSettings(reader, workbook, dataOnly);

            XFile stringsFile = workbookFile.GetFileByType(RelationshipSynchronizer.RELATIONSHIP_SHAREDSTRINGS_TYPE);
            CT_Sst sst = stringsFile == null ? null : ExcelXMLHelpers.CreateObjectFromStream(memorys.GetFile(stringsFile.FileName), typeof(CT_Sst)) as CT_Sst;
            // The shared strings are resolved once and used for every sheet.
            string[] strings = ToStrings(sst);

            // The reader's sheet index counts only the sheets that are loaded. For example,
            // loading only package sheet 2 makes it reader sheet 0.
            short target = 0;
            for (int i = 0; i < sheets.Length; i++)
            {
                if (excelSheetIndex != -1 && i != excelSheetIndex)
                    continue;
                CT_Sheet sheet = sheets[i];
                // The sheet state is 0 when the file does not specify one.
                byte state = (byte)(sheet.stateSpecified ? (int)sheet.state : 0);
                // The sheet is added even when its part is missing or unreadable, which keeps the
                // reader's numbering in step with target.
                reader.ExcelAddSheet(sheet.name, state);
                // Relation files are looked up by the relationship id that the sheet entry stores.
                XFile sheetFile = sheet.id == null ? null : workbookFile.RelationFiles[sheet.id] as XFile;
                CT_Worksheet worksheet = sheetFile == null ? null : ExcelXMLHelpers.CreateObjectFromStream(memorys.GetFile(sheetFile.FileName), typeof(CT_Worksheet)) as CT_Worksheet;
                if (worksheet != null)
                {
                    // Formulas are read unless the flags, masked by DataAndFormulasOnly, amount to
                    // DataOnly alone.
                    ToSheet(reader, worksheet, target, strings, dataOnly, (openFlags & ExcelOpenFlags.DataAndFormulasOnly) != ExcelOpenFlags.DataOnly);
                    ToSheetSettings(reader, workbook, worksheet, target, stylesheet, theme, dataOnly);
                    // The note shapes of the VML drawing give each note's shown state and, when shown, its placement.
                    Hashtable shown = new Hashtable(), noteShapes = new Hashtable();
                    XFile vmlFile = sheetFile.GetFileByType(RelationshipHelper.VmlDrawingRelType);
                    if (vmlFile != null)
                        VmlDrawingSerializer.ReadVmlObjectsWithCache(reader, null, target, vmlFile, new ObjectsDeserializer(memorys, true), shown, noteShapes, openFlags);
                    XFile commentsFile = sheetFile.GetFileByType(RelationshipSynchronizer.RELATIONSHIP_COMMENT_TYPE);
                    // Comments are handed only to readers that are JalneFenBiffRead.
                    if (commentsFile != null && reader is JalneFenBiffRead)
                        ToNotes((JalneFenBiffRead)reader, target, ExcelXMLHelpers.CreateObjectFromStream(memorys.GetFile(commentsFile.FileName), typeof(CT_Comments)) as CT_Comments, shown, noteShapes);
                    XFile drawingFile = sheetFile.GetFileByType(RelationshipHelper.DrawingRelType);
                    if (drawingFile != null && !dataOnly)
                        ToDrawing(reader, workbookFile, target, drawingFile, openFlags, memorys);
                }
                target++;
            }
            // Names are handed after all sheets have been added.
            ToNames(reader, workbook, excelSheetIndex);
            return true;
        }

        private static string[] ToStrings(CT_Sst sst)
        {
            // A missing table gives an empty array, so every shared string cell then reads as
            // null.
            if (sst == null || sst.si == null)
                return new string[0];
            string[] strings = new string[sst.si.Length];
            for (int i = 0; i < sst.si.Length; i++)
                strings[i] = ExcelXMLHelpers.GetStringByCT_Rst(sst.si[i]);
            return strings;
        }

        private static void ToSheet(JalneFenRead reader, CT_Worksheet worksheet, short sheet, string[] strings, bool dataOnly, bool formulas)
        {
            JalneFenXml xml = reader as JalneFenXml;
            // The used range, handed on as the binary reader hands its DIMENSIONS record: the host sizes the sheet by it
            // before the columns and cells come.
            if (worksheet.dimension != null && !string.IsNullOrEmpty(worksheet.dimension.@ref) && reader is JalneFenBiffRead)
            {
                // A single reference such as "A1" serves as both ends.
                string[] ends = worksheet.dimension.@ref.Split(':');
                int r1, c1, r2, c2;
                ParseReference(ends[0], out r1, out c1);
                ParseReference(ends[ends.Length - 1], out r2, out c2);
                ((JalneFenBiffRead)reader).ExcelSetDimensions(sheet, r1, r2 + 1, (short)c1, (short)(c2 + 1));
            }
            if (xml != null && !dataOnly)
            {
                if (worksheet.sheetFormatPr != null)
                {
                    xml.ExcelSetDefaultRowHeight(sheet, worksheet.sheetFormatPr.defaultRowHeight);
                    if (worksheet.sheetFormatPr.defaultColWidthSpecified)
                        xml.ExcelSetDefColWidth(sheet, PixelsFromWidth(worksheet.sheetFormatPr.defaultColWidth) * 72.0 / PixelsPerInch);
                }
                if (worksheet.cols != null)
                {
                    foreach (CT_Col column in worksheet.cols)
                    {
                        // The 1-based column range becomes 0-based, and the last column is capped
                        // at the sheet limit.
                        int first = (int)column.min - 1, last = Math.Min((int)column.max - 1, MaxColumn);
                        // -1 tells the reader that the entry carries no width.
                        double pixels = column.widthSpecified ? PixelsFromWidth(column.width) : -1;
                        // The style index goes to the reader as stored in the file.
                        xml.ExcelSetColInfo(sheet, first, last, column.styleSpecified ? (int)column.style : -1, pixels, column.hidden, column.outlineLevel, column.collapsed, false);
                    }
                }
            }

            // Shared formulas: the text of each group, by its index, and the cells of each group.
            Dictionary<uint, string> sharedText = new Dictionary<uint, string>();
            Dictionary<uint, int[]> sharedAnchor = new Dictionary<uint, int[]>();
            Dictionary<uint, ArrayList> sharedCells = new Dictionary<uint, ArrayList>();

            foreach (CT_Row row in worksheet.sheetData ?? new CT_Row[0])
            {
                // A row without a number gets -1, so its cells must carry their own references.
                int rowIndex = row.rSpecified ? (int)row.r - 1 : -1;
                // Row info is handed only when the row sets a height, a hidden state, a style or
                // an outline level.
                if (xml != null && !dataOnly && rowIndex >= 0 && (row.htSpecified || row.hiddenSpecified || row.sSpecified || row.outlineLevelSpecified))
                {
                    // Height is passed only with customHeight and style only with customFormat.
                    // Otherwise -1 tells the reader to keep its default.
                    xml.ExcelSetRowInfo(sheet, rowIndex, 0, 0, row.sSpecified && row.customFormat ? (int)row.s : -1,
                        row.htSpecified && row.customHeight ? row.ht : -1, row.hidden, row.outlineLevel, row.collapsed);
                }
                int columnIndex = -1;
                foreach (CT_Cell cell in row.c ?? new CT_Cell[0])
                {
                    // A cell without a reference takes the row's index and the column after the
                    // previous cell in that row.
                    int r = rowIndex, c = columnIndex + 1;
                    if (cell.r != null)
                        ParseReference(cell.r, out r, out c);
                    // A cell that gets a row neither from itself nor from its row is skipped.
                    if (r < 0)
                        continue;
                    columnIndex = c;

                    object value = CellValue(reader, cell, strings);
                    if (value != null)
                        reader.ExcelSetCellValue(sheet, r, c, value);
                    // s = 0 means no format, so only nonzero style indexes are handed on.
                    if (xml != null && !dataOnly && cell.s != 0)
                        xml.ExcelSetCellFormat(sheet, r, c, (int)cell.s);

                    if (cell.f != null && xml != null && formulas)
                    {
                        // Cells of a shared group are only collected here. The group is handed on
                        // after all rows, once every member is known.
                        if (cell.f.t == ST_CellFormulaType.shared && cell.f.siSpecified)
                        {
                            ArrayList cells;
                            if (!sharedCells.TryGetValue(cell.f.si, out cells))
                            {
                                cells = new ArrayList();
                                sharedCells.Add(cell.f.si, cells);
                            }
                            cells.Add(new object[] { r, c });
                            // The cell that carries the text is the group's anchor. If several
                            // cells of a group carry text, the last one wins.
                            if (!string.IsNullOrEmpty(cell.f.Value))
                            {
                                sharedText[cell.f.si] = cell.f.Value;
                                sharedAnchor[cell.f.si] = new int[] { r, c };
                            }
                        }
                        else if (!string.IsNullOrEmpty(cell.f.Value))
                        {
                            // An ordinary formula goes straight to the reader with a one-cell list
                            // of its own position.
                            ArrayList cells = new ArrayList();
                            cells.Add(new object[] { r, c });
                            xml.ExcelSetCellFormula(sheet, r, c, cell.f.Value, cells);
                        }
                    }
                }
            }
            foreach (KeyValuePair<uint, ArrayList> group in sharedCells)
            {
                string text;
                int[] anchor;
                // A group whose anchor text never appeared is dropped.
                if (sharedText.TryGetValue(group.Key, out text) && sharedAnchor.TryGetValue(group.Key, out anchor))
                    xml.ExcelSetCellFormula(sheet, anchor[0], anchor[1], text, group.Value);
            }

            // Merged areas are handed only to readers that are JalneFenBiffRead.
            if (worksheet.mergeCells != null && worksheet.mergeCells.mergeCell != null && reader is JalneFenBiffRead)
            {
                foreach (CT_MergeCell area in worksheet.mergeCells.mergeCell)
                {
                    if (string.IsNullOrEmpty(area.@ref))
                        continue;
                    string[] ends = area.@ref.Split(':');
                    int r1, c1, r2, c2;
                    ParseReference(ends[0], out r1, out c1);
                    // A reference without a colon becomes a one-cell area.
                    ParseReference(ends.Length > 1 ? ends[1] : ends[0], out r2, out c2);
                    ((JalneFenBiffRead)reader).ExcelSetMergeCells(sheet, r1, r2, c1, c2);
                }
            }
        }

        /// <summary>
        /// Hands the comments of a sheet to the reader as cell notes, each shown as its VML note
        /// shape says (by cell reference); a reader that places its notes gets a shown note's shape.
        /// </summary>
        internal static void ToNotes(JalneFenBiffRead reader, short sheet, CT_Comments comments, Hashtable shown, Hashtable noteShapes)
        {
            // The comments come back as a table of cell reference to note text.
            Hashtable notes = CommentsSynchronizer.ToSpread(comments);
            if (notes == null)
                return;
            foreach (DictionaryEntry note in notes)
            {
                int row, column;
                ParseReference((string)note.Key, out row, out column);
                // A reference that fails to parse gives -1, and that note is skipped.
                if (row >= 0 && column >= 0)
                {
                    // A note counts as shown only when the VML table holds true for its reference.
                    // A missing entry means not shown.
                    reader.ExcelSetCellNote(sheet, row, column, Equals(shown[note.Key], true), (string)note.Value);
                    // Readers that are JalneFenRead3 also get the note's shape, when one was found
                    // for that cell.
                    if (reader is JalneFenRead3 && noteShapes[note.Key] != null)
                        ((JalneFenRead3)reader).ExcelSetStickyNoteShapeInfo(sheet, (ExcelShape)noteShapes[note.Key], row, column);
                }
            }
        }

        /// <summary>The value of a cell in the form the reader takes.</summary>
        private static object CellValue(JalneFenRead reader, CT_Cell cell, string[] strings)
        {
            switch (cell.t)
            {
                // An index that is missing, unparsable or outside the table yields null, so no
                // value is set for the cell.
                case ST_CellType.s:
                    int index;
                    if (cell.v != null && int.TryParse(cell.v, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < strings.Length)
                        return strings[index];
                    return null;
                case ST_CellType.inlineStr:
                    // An inline string prefers its rich text element and falls back to the v text.
                    return cell.@is != null ? ExcelXMLHelpers.GetStringByCT_Rst(cell.@is) : cell.v;
                case ST_CellType.str:
                    return cell.v;
                case ST_CellType.b:
                    // "1" or a case-insensitive "true" reads as true, and any other text reads as
                    // false.
                    return cell.v == null ? null : cell.v == "1" || string.Equals(cell.v, "true", StringComparison.OrdinalIgnoreCase);
                case ST_CellType.e:
                    if (cell.v == null)
                        return null;
                    JalneFenXml2 xml2 = reader as JalneFenXml2;
                    // JalneFenXml2 readers turn the error text into their own error value. Other
                    // readers get the text itself.
                    return xml2 != null ? xml2.GetErrorValue(cell.v) : cell.v;
                default:
                    // Untyped cells and any other type, dates included, are parsed as invariant
                    // numbers. Unparsable text yields null.
                    double number;
                    if (cell.v != null && double.TryParse(cell.v, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        return number;
                    return null;
            }
        }

        #endregion

        #region References

        /// <summary>An A1 reference of a 0-based row and column.</summary>
        internal static string CellReference(int row, int column)
        {
            StringBuilder letters = new StringBuilder();
            // The column is converted to 1-based letters in base 26 without a zero digit. For
            // example, column 27 gives n = 28, then 'B' and 'A', so (0, 27) becomes "AB1".
            int n = column + 1;
            while (n > 0)
            {
                int rest = (n - 1) % 26;
                letters.Insert(0, (char)('A' + rest));
                n = (n - 1) / 26;
            }
            return letters.ToString() + (row + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The 0-based row and column of an A1 reference ("$" allowed); -1 for a part that is missing.</summary>
        internal static void ParseReference(string reference, out int row, out int column)
        {
            row = -1;
            column = -1;
            int i = 0, col = 0;
            // Absolute markers are removed, so "$B$3" parses as "B3", giving row 2 and column 1.
            reference = reference.Replace("$", string.Empty);
            // Letters are read case-insensitively, and each one adds its position in the alphabet
            // to a base-26 total.
            while (i < reference.Length && char.IsLetter(reference[i]))
            {
                col = col * 26 + (char.ToUpperInvariant(reference[i]) - 'A' + 1);
                i++;
            }
            // Without leading letters, the column stays -1.
            if (i > 0)
                column = col - 1;
            int r;
            // The row stays -1 when there are no digits or they do not parse, for example "B"
            // alone.
            if (i < reference.Length && int.TryParse(reference.Substring(i), NumberStyles.Integer, CultureInfo.InvariantCulture, out r))
                row = r - 1;
        }

        #endregion
    }
}
