/*
 * Converts sheet and workbook settings between host callbacks and the Open XML object model, in
 * both directions. On save, ToSheetSettings(writer, …) asks the writer through whichever callback
 * interfaces it implements and fills CT_Worksheet fields. Along the way it moves each conditional
 * rule's format into a dxf list owned by the caller. On open, the other ToSheetSettings reads
 * those fields back out to the reader's interfaces, resolving dxf ids against the stylesheet and
 * colours against the theme and the indexed colours. Password hashes are two bytes on the host
 * side and four hex digits in the file; PasswordHash and PasswordBytes convert between the two.
 * ToDefinedNames and ToNames carry the defined names each way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// The settings of an .xlsx workbook beside its cells, asked of a JalneFenWrite on save and
    /// handed to a JalneFenRead on open: the sheet view (panes, zoom, shown elements, top-left cell,
    /// selection), print settings (margins, page setup, header and footer, print options, page
    /// breaks), tab colour, sheet and workbook protection, conditional formats, sparklines,
    /// autofilter, data validation, defined names (print area and print titles among them), the
    /// 1904 date system and calculation settings.
    /// </summary>
    internal partial class WorkbookSynchronizer
    {
        /// <summary>
        /// Namespace of the ext element that ToSparklineExtension wraps around the sparkline
        /// groups.
        /// </summary>
        private const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        /// <summary>
        /// The x14 namespace used to serialize sparkline groups, and the one matched on open to
        /// find them inside the extension.
        /// </summary>
        private const string X14Namespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
        /// <summary>
        /// Bound to the xm prefix while sparkline groups are serialized.
        /// </summary>
        private const string XmNamespace = "http://schemas.microsoft.com/office/excel/2006/main";
        /// <summary>The extension of a worksheet that holds its sparkline groups.</summary>
        private const string SparklineExtensionUri = "{05C60535-1F16-4fd2-B633-F4F36F0B64E0}";
        /// <summary>
        /// Reserved name used on save to find print titles the host already gave, and to write
        /// those it did not.
        /// </summary>
        private const string PrintTitlesName = "_xlnm.Print_Titles";

        /// <summary>
        /// Built once and reused, because an XmlSerializer built with a root attribute is not
        /// cached by the framework; building one per call would generate a new serialization
        /// assembly each time.
        /// </summary>
        private static readonly XmlSerializer sparklineSerializer = new XmlSerializer(typeof(CT_SparklineGroups), new XmlRootAttribute("sparklineGroups") { Namespace = X14Namespace });

        #region Save

        /// <summary>The rows of a sheet with the given rows (0-based) hidden, those without an entry added.</summary>
        private static CT_Row[] HideRows(CT_Row[] rows, ICollection hidden)
        {
            // Keyed by the 1-based row number, so the rows come out in ascending order, and a
            // hidden row that had no entry lands between the existing ones.
            SortedDictionary<uint, CT_Row> all = new SortedDictionary<uint, CT_Row>();
            // A null array counts as no rows; if two rows share an r, the later one wins.
            foreach (CT_Row row in rows ?? new CT_Row[0])
                all[row.r] = row;
            foreach (object index in hidden)
            {
                // Hidden indexes are 0-based and r is 1-based; for example, index 4 hides row r 5.
                uint r = (uint)Convert.ToInt32(index) + 1;
                CT_Row row;
                // A row missing from sheetData is created with only its number, so that it can
                // still carry the hidden flag.
                if (!all.TryGetValue(r, out row))
                    all[r] = row = new CT_Row { r = r, rSpecified = true };
                row.hidden = row.hiddenSpecified = true;
            }
            // SortedDictionary.Values enumerates in key order, so the returned array is sorted by
            // r.
            return new List<CT_Row>(all.Values).ToArray();
        }

        /// <summary>
        /// The conditional formats a host gives in the older form: two rows and two columns bounding each range, and
        /// for each range its formats, first and second condition texts and operator codes (those of
        /// ST_ConditionalFormattingOperator, 0xFF for a formula that is the whole condition).
        /// </summary>
        private static bool ToConditionalFormats(JalneFenXml xml, short sheet, out CT_ConditionalFormatting[] formats)
        {
            // formats stays null whenever false is returned: no xml host, the callback refused, or
            // it gave no format lists.
            formats = null;
            int[] rows = null, columns = null;
            ArrayList[] xfs = null, firsts = null, lasts = null, operators = null;
            if (xml == null || !xml.ExcelGetConditionalFormatsXML(sheet, ref rows, ref columns, ref xfs, ref firsts, ref lasts, ref operators) || xfs == null)
                return false;
            // One CT_ConditionalFormatting per range i; xfs[i], firsts[i], lasts[i] and
            // operators[i] are parallel lists holding one entry per rule.
            formats = new CT_ConditionalFormatting[xfs.Length];
            for (int i = 0; i < xfs.Length; i++)
            {
                CT_CfRule[] rules = new CT_CfRule[xfs[i].Count];
                for (int j = 0; j < rules.Length; j++)
                {
                    // 0xFF marks a rule whose formula is the whole condition, so it becomes an
                    // expression rule; any other code is a cellIs operator.
                    byte op = Convert.ToByte(operators[i][j]);
                    rules[j] = new CT_CfRule { type = op == 0xFF ? ST_CfType.expression : ST_CfType.cellIs, typeSpecified = true, dxf = StyleSynchronizer.ToDxf((JalneFenXF)xfs[i][j]) };
                    // An expression rule gets operator 0 only as a placeholder; operatorSpecified
                    // false keeps it out of the file.
                    rules[j].@operator = (ST_ConditionalFormattingOperator)(op == 0xFF ? 0 : op);
                    rules[j].operatorSpecified = op != 0xFF;
                    // Only between and notBetween take a second formula, so only they receive the
                    // lasts entry.
                    bool two = rules[j].@operator == ST_ConditionalFormattingOperator.between || rules[j].@operator == ST_ConditionalFormattingOperator.notBetween;
                    rules[j].formula = two ? new[] { (string)firsts[i][j], (string)lasts[i][j] } : new[] { (string)firsts[i][j] };
                }
                // rows[2i] and rows[2i+1] (and the same pair of columns) bound range i in either
                // order. For example, rows 5 and 2 with columns 3 and 1 give the range from (2,1)
                // to (5,3).
                string range = ExcelXMLHelpers.GetCellRange(Math.Min(rows[2 * i], rows[2 * i + 1]), Math.Min(columns[2 * i], columns[2 * i + 1]),
                    Math.Max(rows[2 * i], rows[2 * i + 1]), Math.Max(columns[2 * i], columns[2 * i + 1]));
                formats[i] = new CT_ConditionalFormatting { sqref = new[] { range }, cfRule = rules };
            }
            return true;
        }

        /// <summary>
        /// The page setup (with the header and footer margins), page breaks, tab colour,
        /// protection, autofilter, conditional formats, list validations and sparklines of a sheet. The differential
        /// format of each conditional rule is moved to dxfs, the rule keeping its index.
        /// </summary>
        private static void ToSheetSettings(JalneFenWrite writer, short sheet, CT_Worksheet worksheet, List<Dxf> dxfs)
        {
            // Each cast may fail, and a failed cast only skips the settings that need that
            // interface.
            JalneFenXml xml = writer as JalneFenXml;
            JalneFenBiffWrite biff = writer as JalneFenBiffWrite;
            CT_SheetPr properties = new CT_SheetPr();

            // Defaults used when the host reports no page setup. The header and footer margins of
            // 0.3 are then still written below.
            short paperSize = 0, scale = 100, pageStart = 1, fitWidth = 1, fitHeight = 1, printRes = 0, vertPrintRes = 0, copies = 1;
            bool leftToRight = false, portrait = true, noPls = true, noColor = false, draft = false, noOrient = true, usePage = false, fitToPage = false;
            byte notes = 0;
            double header = 0.3, footer = 0.3;
            if (xml != null && xml.ExcelGetPageSetup(sheet, ref paperSize, ref scale, ref pageStart, ref fitWidth, ref fitHeight, ref leftToRight, ref portrait, ref noPls,
                ref noColor, ref draft, ref notes, ref noOrient, ref usePage, ref printRes, ref vertPrintRes, ref header, ref footer, ref copies, ref fitToPage))
            {
                CT_PageSetup setup = new CT_PageSetup();
                // A zero or negative paper size, scale, resolution or copy count leaves the
                // attribute unset, so the file's default applies.
                if (paperSize > 0)
                    setup.paperSize = (uint)paperSize;
                if (scale > 0)
                    setup.scale = (uint)scale;
                // Negative values are clamped before the uint cast, which would otherwise turn -1
                // into 4294967295.
                setup.firstPageNumber = (uint)Math.Max((short)0, pageStart);
                setup.useFirstPageNumber = usePage;
                setup.fitToWidth = (uint)Math.Max((short)0, fitWidth);
                setup.fitToHeight = (uint)Math.Max((short)0, fitHeight);
                // leftToRight means pages are ordered across first, then down.
                setup.pageOrder = leftToRight ? ST_PageOrder.overThenDown : ST_PageOrder.downThenOver;
                // noOrient takes precedence over portrait and writes the default orientation.
                setup.orientation = noOrient ? ST_Orientation.@default : portrait ? ST_Orientation.portrait : ST_Orientation.landscape;
                setup.usePrinterDefaults = noPls;
                setup.blackAndWhite = noColor;
                setup.draft = draft;
                // A notes code above atEnd's value is not a valid ST_CellComments, so it falls
                // back to none.
                setup.cellComments = notes <= (byte)ST_CellComments.atEnd ? (ST_CellComments)notes : ST_CellComments.none;
                if (printRes > 0)
                    setup.horizontalDpi = (uint)printRes;
                if (vertPrintRes > 0)
                    setup.verticalDpi = (uint)vertPrintRes;
                if (copies > 0)
                    setup.copies = (uint)copies;
                worksheet.pageSetup = setup;
                // Fit to page is stored on sheetPr rather than on pageSetup, and the open side
                // reads it back from there.
                if (fitToPage)
                    properties.pageSetUpPr = new CT_PageSetUpPr { fitToPage = true };
            }
            // pageMargins must already be non-null here; the header and footer margins are set
            // whether or not a page setup was found.
            worksheet.pageMargins.header = header;
            worksheet.pageMargins.footer = footer;

            if (biff != null)
            {
                ArrayList rows = new ArrayList(), columns = new ArrayList();
                // A row break spans every column up to MaxColumn, and a column break spans every
                // row up to MaxRow.
                if (biff.ExcelGetRowPageBreaks(sheet, rows))
                    worksheet.rowBreaks = ToBreaks(rows, MaxColumn);
                if (biff.ExcelGetColumnPageBreaks(sheet, columns))
                    worksheet.colBreaks = ToBreaks(columns, MaxRow);
                Color tabColor;
                if (biff.ExcelGetSheetTabColor(sheet, out tabColor))
                    properties.tabColor = ExcelXMLHelpers.GetCT_ColorByColor(tabColor);
            }
            // sheetPr is attached only when it carries a tab colour or fit-to-page, so no empty
            // element is written.
            if (properties.tabColor != null || properties.pageSetUpPr != null)
                worksheet.sheetPr = properties;
            // A null result leaves the sheet unprotected in the file.
            worksheet.sheetProtection = ToSheetProtection(writer, sheet);

            if (xml != null)
            {
                int startColumn = -1, endColumn = -1, startRow = -1, endRow = -1;
                ArrayList filters = null;
                Hashtable filteredOut = null;
                // The -1 defaults fail the bounds checks, so a host that returns true without
                // filling the bounds writes no autofilter.
                if (xml.ExcelGetAutoFilter(sheet, ref startColumn, ref endColumn, ref startRow, ref endRow, ref filters, ref filteredOut)
                    && startColumn >= 0 && endColumn >= startColumn && startRow >= 0 && endRow >= startRow)
                {
                    CT_AutoFilter autoFilter = new CT_AutoFilter();
                    autoFilter.@ref = ExcelXMLHelpers.GetCellRange(startRow, startColumn, endRow, endColumn);
                    List<CT_FilterColumn> filterColumns = new List<CT_FilterColumn>();
                    // filters[i] is the text for the i-th column of the range, so colId counts
                    // from the range's first column. An empty text means the column has no filter.
                    for (int i = 0; filters != null && i < filters.Count; i++)
                    {
                        string value = filters[i] as string;
                        if (!string.IsNullOrEmpty(value))
                            filterColumns.Add(new CT_FilterColumn { colId = (uint)i, filters = new CT_Filters { filter = new[] { new CT_Filter { val = value } } } });
                    }
                    autoFilter.filterColumn = filterColumns.Count > 0 ? filterColumns.ToArray() : null;
                    worksheet.autoFilter = autoFilter;
                    // The keys of filteredOut are the 0-based rows the filter hides; they are
                    // marked hidden in sheetData.
                    if (filteredOut != null && filteredOut.Count > 0)
                        worksheet.sheetData = HideRows(worksheet.sheetData, filteredOut.Keys);
                }
            }

            CT_ConditionalFormatting[] formats = null;
            JalneFenXml5 xml5 = writer as JalneFenXml5;
            // A JalneFenXml5 host supplies the formats as ready objects; other hosts go through
            // the older callback, which ToConditionalFormats converts and which fails when xml is
            // null.
            if ((xml5 != null ? xml5.ExcelGetConditionalFormats(sheet, out formats) : ToConditionalFormats(xml, sheet, out formats)) && formats != null && formats.Length > 0)
            {
                // Rules are numbered in document order across every range. The counter advances
                // even for rules that already have a priority, so rules A (none), B (7), C (none)
                // end up as 1, 7 and 3.
                int priority = 0;
                foreach (CT_ConditionalFormatting format in formats)
                {
                    foreach (CT_CfRule rule in format.cfRule ?? new CT_CfRule[0])
                    {
                        priority++;
                        if (!rule.prioritySpecified)
                        {
                            rule.priority = priority;
                            rule.prioritySpecified = true;
                        }
                        if (rule.dxf != null)
                        {
                            // dxfId is the index the format takes in the shared list; for example,
                            // with 2 formats already there it gets 2. Clearing dxf keeps it from
                            // being written inside the rule.
                            rule.dxfId = (uint)dxfs.Count;
                            rule.dxfIdSpecified = true;
                            dxfs.Add(rule.dxf);
                            rule.dxf = null;
                        }
                    }
                }
                worksheet.conditionalFormatting = formats;
            }

            // The cast yields null for other writers, and ToValidations then returns an empty
            // array.
            CT_DataValidation[] validations = ToValidations(writer as JalneFenBiffWrite2, sheet);
            if (validations.Length > 0)
                worksheet.dataValidations = new CT_DataValidations { dataValidation = validations, count = (uint)validations.Length };

            CT_SparklineGroups groups;
            JalneFenXml3 xml3 = writer as JalneFenXml3;
            if (xml3 != null && xml3.ExcelGetSparklineGroups(sheet, out groups) && groups != null && groups.sparklineGroup != null)
            {
                // A host may leave empty places at the end of its lists.
                groups.sparklineGroup = Array.FindAll(groups.sparklineGroup, group => group != null);
                // Each group's sparkline list may have null entries too, so those are removed the
                // same way.
                foreach (CT_SparklineGroup group in groups.sparklineGroup)
                {
                    if (group.Sparklines != null && group.Sparklines.Sparkline != null)
                        group.Sparklines.Sparkline = Array.FindAll(group.Sparklines.Sparkline, sparkline => sparkline != null);
                }
                // The extension list is created only when at least one group remains, and it
                // replaces any extLst the worksheet already had.
                if (groups.sparklineGroup.Length > 0)
                {
                    worksheet.extLst = new CT_ExtensionList();
                    worksheet.extLst.ext = new XmlElement[] { ToSparklineExtension(groups) };
                }
            }
        }

        /// <summary>
        /// The lists the host gives a sheet's cells, as the binary writer's DV records have them:
        /// each an explicit list of its items (at most 255 characters in all, in quotes, split by
        /// commas) over its ranges, allowing blanks, with an error alert unless the list is editable.
        /// </summary>
        private static CT_DataValidation[] ToValidations(JalneFenBiffWrite2 host, short sheet)
        {
            // The host fills parallel lists. items[i] is the string[] of list entries; rows[i] and
            // columns[i] hold object[] {first, last} pairs, one pair per range; editable[i] is a
            // bool.
            List<CT_DataValidation> validations = new List<CT_DataValidation>();
            ArrayList items = new ArrayList(), rows = new ArrayList(), columns = new ArrayList(), editable = new ArrayList();
            if (host != null)
                host.ExcelGetValidationData(sheet, items, rows, columns, editable);
            for (int i = 0; i < items.Count; i++)
            {
                string list = string.Join(",", (string[])items[i]);
                // A list whose joined text is longer than 255 characters is skipped entirely, not
                // truncated.
                if (list.Length > 255)
                    continue;
                ArrayList rowRanges = (ArrayList)rows[i], columnRanges = (ArrayList)columns[i];
                string[] cells = new string[rowRanges.Count];
                for (int r = 0; r < cells.Length; r++)
                {
                    // Entry r of rowRanges and entry r of columnRanges together describe one
                    // rectangle of cells.
                    object[] rowRange = (object[])rowRanges[r], columnRange = (object[])columnRanges[r];
                    cells[r] = ExcelXMLHelpers.GetCellRange(Convert.ToInt32(rowRange[0]), Convert.ToInt32(columnRange[0]), Convert.ToInt32(rowRange[1]), Convert.ToInt32(columnRange[1]));
                }
                // A list with no editable entry counts as not editable.
                bool isEditable = i < editable.Count && (bool)editable[i];
                // The entries are joined with commas and put in quotes to form the list formula.
                // An editable list turns off the error alert, so any entry is accepted.
                validations.Add(new CT_DataValidation { type = ST_DataValidationType.list, allowBlank = true, showErrorMessage = !isEditable, sqref = cells, formula1 = "\"" + list + "\"" });
            }
            return validations.ToArray();
        }

        /// <summary>The manual page breaks before the given rows or columns, each reaching to max; null for none.</summary>
        private static CT_PageBreak ToBreaks(ArrayList indexes, int max)
        {
            // No breaks gives null, so the element is left out of the worksheet.
            if (indexes.Count == 0)
                return null;
            CT_PageBreak breaks = new CT_PageBreak();
            breaks.brk = new CT_Break[indexes.Count];
            for (int i = 0; i < indexes.Count; i++)
                breaks.brk[i] = new CT_Break { id = Convert.ToUInt32(indexes[i], CultureInfo.InvariantCulture), max = (uint)max, man = true };
            // Both counts are the same because every break written is manual.
            breaks.count = breaks.manualBreakCount = (uint)indexes.Count;
            return breaks;
        }

        /// <summary>
        /// The protection of a sheet, or null when it is not protected: whether it is (the binary
        /// writer callbacks), and its password and locks from a host that keeps them.
        /// </summary>
        private static CT_SheetProtection ToSheetProtection(JalneFenWrite writer, short sheet)
        {
            // The binary protect flag and the protection host's sheet flag are OR'ed together
            // below; either one protects the sheet.
            bool isProtected = false;
            JalneFenBiffWrite biff = writer as JalneFenBiffWrite;
            if (biff != null)
                biff.ExcelGetProtect(sheet, ref isProtected);
            CT_SheetProtection p = new CT_SheetProtection();
            byte[] password = null;
            IProtectionSupport protection = writer as IProtectionSupport;
            // The host fills p's lock fields directly through the ref arguments.
            if (protection != null)
                protection.ExcelGetSheetViewProtection(sheet, ref password, ref p.sheet, ref p.objects, ref p.scenarios, ref p.formatCells, ref p.formatColumns, ref p.formatRows,
                    ref p.insertColumns, ref p.insertRows, ref p.insertHyperlinks, ref p.deleteColumns, ref p.deleteRows, ref p.selectLockedCells, ref p.sort, ref p.autoFilter,
                    ref p.pivotTables, ref p.selectUnlockedCells);
            p.sheet |= isProtected;
            // An unprotected sheet gives null, even when the host supplied locks or a password.
            if (!p.sheet)
                return null;
            // Null when the host gave no password, so no hash attribute is written.
            p.password = PasswordHash(password);
            return p;
        }

        /// <summary>The protection of the workbook from a host that keeps it; null when nothing is locked.</summary>
        private static CT_WorkbookProtection ToWorkbookProtection(JalneFenWrite writer)
        {
            IProtectionSupport protection = writer as IProtectionSupport;
            byte[] workbookPassword = null, revisionsPassword = null;
            CT_WorkbookProtection p = new CT_WorkbookProtection();
            // Null when there is no host, the host reports nothing, or none of the three locks is
            // set; passwords alone are dropped.
            if (protection == null || !protection.ExcelGetWorkbookProtection(ref workbookPassword, ref revisionsPassword, ref p.lockStructure, ref p.lockWindows, ref p.lockRevision)
                || !(p.lockStructure || p.lockWindows || p.lockRevision))
                return null;
            p.workbookPassword = PasswordHash(workbookPassword);
            p.revisionsPassword = PasswordHash(revisionsPassword);
            return p;
        }

        /// <summary>A 16-bit password hash (two bytes, high byte first, as the binary reader and writer keep it) as the four hex digits of the file; null for none.</summary>
        private static string PasswordHash(byte[] password)
        {
            if (password == null || password.Length < 2)
                return null;
            // For example, bytes {0xCE, 0x4B} give 0xCE4B and the text "CE4B". Fewer than two
            // bytes give null, and bytes after the second are ignored.
            return (password[0] << 8 | password[1]).ToString("X4", CultureInfo.InvariantCulture);
        }

        /// <summary>The hash of four hex digits as two bytes, high byte first; null for none.</summary>
        private static byte[] PasswordBytes(string hash)
        {
            int value;
            // HexNumber parses digits without any prefix, so "CE4B" gives 52811, which becomes
            // {0xCE, 0x4B}. Null or unparseable text gives null.
            if (hash == null || !int.TryParse(hash, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return null;
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>The worksheet extension holding the sparkline groups.</summary>
        private static XmlElement ToSparklineExtension(CT_SparklineGroups groups)
        {
            // Binding the prefixes makes the groups serialize as x14 and xm elements.
            XmlSerializerNamespaces prefixes = new XmlSerializerNamespaces();
            prefixes.Add("x14", X14Namespace);
            prefixes.Add("xm", XmNamespace);
            StringBuilder text = new StringBuilder();
            // The groups are written to text and parsed again because the worksheet's extension
            // list holds XmlElements, not objects.
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                sparklineSerializer.Serialize(writer, groups, prefixes);
            XmlDocument document = new XmlDocument();
            document.LoadXml(text.ToString());
            XmlElement groupsElement = document.DocumentElement;
            document.RemoveChild(groupsElement);
            // The ext element comes from the same document, so the groups element can be appended
            // without importing it.
            XmlElement extension = document.CreateElement("ext", MainNamespace);
            // The uri identifies the extension as sparklines; the open side matches on it.
            extension.SetAttribute("uri", SparklineExtensionUri);
            extension.AppendChild(groupsElement);
            return extension;
        }

        /// <summary>The split of a sheet's panes that are not frozen; null when they are not split.</summary>
        private static CT_Pane ToSplitPane(JalneFenBiffWrite writer, short sheet)
        {
            // Without a host value, the active pane defaults to topLeft.
            int x = 0, y = 0, topRow = 0, leftColumn = 0, activePane = (int)ST_Pane.topLeft;
            // No pane element is produced when neither split amount is positive.
            if (writer == null || !writer.ExcelGetPane(sheet, ref x, ref y, ref topRow, ref leftColumn, ref activePane) || (x <= 0 && y <= 0))
                return null;
            CT_Pane pane = new CT_Pane();
            // A non-positive side is written as 0 and left unspecified, so only the split
            // direction that exists is written.
            pane.xSplit = Math.Max(0, x);
            pane.xSplitSpecified = x > 0;
            pane.ySplit = Math.Max(0, y);
            pane.ySplitSpecified = y > 0;
            pane.topLeftCell = CellReference(Math.Max(0, topRow), Math.Max(0, leftColumn));
            pane.activePane = (ST_Pane)activePane;
            pane.activePaneSpecified = true;
            return pane;
        }

        /// <summary>The selected ranges and active cell of a sheet, in its active pane.</summary>
        private static CT_Selection[] ToSelection(JalneFenWrite writer, short sheet, CT_Pane pane)
        {
            // Each range is expected as a Rectangle; other objects are skipped below.
            ArrayList ranges = new ArrayList();
            Point activeCell = Point.Empty;
            byte anyPane = 3;
            // A host that returns false gets no selection element at all.
            if (!writer.ExcelGetSelectionList(sheet, ranges, ref activeCell, ref anyPane))
                return null;
            CT_Selection selection = new CT_Selection();
            // The selection is tied to the active pane only when there is a pane.
            if (pane != null)
            {
                selection.pane = pane.activePane;
                selection.paneSpecified = true;
            }
            // X is the column and Y the row of the active cell; negative values become 0.
            selection.activeCell = CellReference(Math.Max(0, activeCell.Y), Math.Max(0, activeCell.X));
            List<string> references = new List<string>();
            foreach (object range in ranges)
            {
                if (!(range is Rectangle))
                    continue;
                // A range starting at -1, or of -1 cells, takes the whole row or column.
                Rectangle r = (Rectangle)range;
                // For example, X 2, Y 3, Width 2, Height 4 covers rows 3 to 6 and columns 2 to 3.
                // With Y -1 it covers rows 0 through MaxRow.
                int lastRow = r.Y < 0 || r.Height < 0 ? MaxRow : Math.Min(MaxRow, r.Y + r.Height - 1);
                int lastColumn = r.X < 0 || r.Width < 0 ? MaxColumn : Math.Min(MaxColumn, r.X + r.Width - 1);
                references.Add(ExcelXMLHelpers.GetCellRange(Math.Max(0, r.Y), Math.Max(0, r.X), lastRow, lastColumn));
            }
            // With no ranges, the active cell alone is the selection.
            selection.sqref = references.Count > 0 ? string.Join(" ", references.ToArray()) : selection.activeCell;
            return new CT_Selection[] { selection };
        }

        /// <summary>
        /// The defined names of the workbook: the custom names a host keeps as formula text (each
        /// scoped to its sheet, or to the workbook with sheet -1, the print areas and print titles
        /// among them), and the print titles of each sheet the names leave out.
        /// </summary>
        private static CT_DefinedName[] ToDefinedNames(JalneFenWrite writer, List<CT_Sheet> sheets)
        {
            List<CT_DefinedName> names = new List<CT_DefinedName>();
            Hashtable customNames = new Hashtable();
            JalneFenXml xml = writer as JalneFenXml;
            if (xml != null)
                xml.ExcelGetCustomNames(customNames);
            // Each value is expected as object[] {scope, name, formula text}; shorter or mistyped
            // entries are skipped.
            foreach (object value in customNames.Values)
            {
                object[] entry = value as object[];
                if (entry == null || entry.Length < 3 || !(entry[1] is string) || !(entry[2] is string))
                    continue;
                CT_DefinedName name = new CT_DefinedName();
                name.name = (string)entry[1];
                // The leading '=' is removed because a definedName holds the formula without it.
                name.Value = ((string)entry[2]).TrimStart('=');
                int scope = Convert.ToInt32(entry[0], CultureInfo.InvariantCulture);
                // A negative scope marks a workbook name: localSheetId stays at the placeholder 0
                // and is not written.
                name.localSheetId = (uint)Math.Max(0, scope);
                name.localSheetIdSpecified = scope >= 0;
                names.Add(name);
            }
            for (short i = 0; i < sheets.Count; i++)
            {
                uint sheetId = (uint)i;
                // Print titles the host already gave for this sheet win; ExcelGetPrintTitles only
                // fills the sheets they leave out.
                if (names.Exists(n => n.name == PrintTitlesName && n.localSheetIdSpecified && n.localSheetId == sheetId))
                    continue;
                int row = -1, column = -1, rowCount = -1, columnCount = -1;
                if (!writer.ExcelGetPrintTitles(i, ref row, ref column, ref rowCount, ref columnCount))
                    continue;
                // The sheet name is quoted with apostrophes doubled, so Q1's becomes 'Q1''s'!.
                string sheetName = "'" + sheets[i].name.Replace("'", "''") + "'!";
                List<string> titles = new List<string>();
                // Rows are 0-based, so row 0 with rowCount 2 gives $1:$2.
                if (row >= 0 && rowCount > 0)
                    titles.Add(sheetName + "$" + (row + 1) + ":$" + (row + rowCount));
                if (column >= 0 && columnCount > 0)
                    titles.Add(sheetName + "$" + ColumnName(column) + ":$" + ColumnName(column + columnCount - 1));
                if (titles.Count > 0)
                    names.Add(new CT_DefinedName { name = PrintTitlesName, localSheetId = sheetId, localSheetIdSpecified = true, Value = string.Join(",", titles.ToArray()) });
            }
            // Names sort case-insensitively; names that tie sort by sheet, with workbook names
            // (taken as -1) first.
            names.Sort((a, b) =>
            {
                int byName = string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase);
                return byName != 0 ? byName : (a.localSheetIdSpecified ? (int)a.localSheetId : -1).CompareTo(b.localSheetIdSpecified ? (int)b.localSheetId : -1);
            });
            // Null when there are no names, so no definedNames element is written.
            return names.Count > 0 ? names.ToArray() : null;
        }

        /// <summary>The letters of a 0-based column.</summary>
        private static string ColumnName(int column)
        {
            // The reference for row 0 ends in the row number 1, and column letters contain no
            // digits, so trimming '1' leaves just the letters.
            return CellReference(0, column).TrimEnd('1');
        }

        #endregion

        #region Open

        /// <summary>The 1904 date system and the protection of the workbook.</summary>
        private static void ToWorkbookSettings(JalneFenRead reader, CT_Workbook workbook, bool dataOnly)
        {
            JalneFenBiffRead biff = reader as JalneFenBiffRead;
            // A workbook without workbookPr is treated as using the 1900 date system.
            if (biff != null)
                biff.ExcelSet1904(workbook.workbookPr != null && workbook.workbookPr.date1904);
            CT_WorkbookProtection p = workbook.workbookProtection;
            IProtectionSupport protection = reader as IProtectionSupport;
            // A data-only open skips workbook protection; the hex hashes are turned back into two
            // bytes.
            if (p != null && protection != null && !dataOnly)
                protection.ExcelSetWorkbookProtection(PasswordBytes(p.workbookPassword), PasswordBytes(p.revisionsPassword), p.lockStructure, p.lockWindows, p.lockRevision);
        }

        /// <summary>
        /// Hands the settings of a sheet to the reader: its view, print settings, page breaks, tab
        /// colour, protection, autofilter, list validations, conditional formats and sparklines,
        /// and the calculation settings of the workbook (which the binary file keeps per sheet).
        /// </summary>
        private static void ToSheetSettings(JalneFenRead reader, CT_Workbook workbook, CT_Worksheet worksheet, short sheet, CT_Stylesheet stylesheet,
            EntityClassLibrary.DrawingML.CT_OfficeStyleSheet theme, bool dataOnly)
        {
            JalneFenBiffRead biff = reader as JalneFenBiffRead;
            CT_CalcPr calc = workbook.calcPr;
            // The workbook's calculation settings are repeated for each sheet, and they are set
            // even on a data-only open.
            if (biff != null && calc != null)
            {
                if (calc.calcModeSpecified)
                    biff.ExcelSetCalcMode(sheet, (short)(calc.calcMode == ST_CalcMode.manual ? 0 : calc.calcMode == ST_CalcMode.auto ? 1 : -1));
                // Iteration is always set: 0 unless the file turns it on.
                biff.ExcelSetIteration(sheet, (short)(calc.iterateSpecified && calc.iterate ? 1 : 0));
                if (calc.iterateCountSpecified)
                    biff.ExcelSetCalcCount(sheet, (int)calc.iterateCount);
                if (calc.iterateDeltaSpecified)
                    biff.ExcelSetDelta(sheet, calc.iterateDelta);
            }
            // A data-only open stops here, so only the calculation settings reach the reader.
            if (dataOnly)
                return;
            // Theme colours and indexed colours are used below to resolve the tab colour,
            // conditional formats and sparkline colours.
            ArrayList themeColors = ExcelXMLHelpers.GetColorListFromTheme(theme);
            EntityClassLibrary.SpreadsheetML.CT_RgbColor[] indexColors = stylesheet != null && stylesheet.colors != null ? stylesheet.colors.indexedColors : null;

            if (biff != null)
            {
                // Only the first sheet view is read.
                if (worksheet.sheetViews != null && worksheet.sheetViews.Length > 0)
                    ToSheetView(biff, worksheet.sheetViews[0], sheet);
                CT_PageMargins margins = worksheet.pageMargins;
                if (margins != null)
                {
                    biff.ExcelSetLeftMargin(sheet, margins.left);
                    biff.ExcelSetRightMargin(sheet, margins.right);
                    biff.ExcelSetTopMargin(sheet, margins.top);
                    biff.ExcelSetBottomMargin(sheet, margins.bottom);
                }
                CT_PrintOptions options = worksheet.printOptions;
                if (options != null)
                {
                    biff.ExcelSetHCenter(sheet, options.horizontalCentered);
                    biff.ExcelSetVCenter(sheet, options.verticalCentered);
                    biff.ExcelSetPrintGridlines(sheet, options.gridLines);
                    biff.ExcelSetPrintHeaders(sheet, options.headings);
                }
                // Only the break positions are passed; max and the manual flag are dropped.
                if (worksheet.rowBreaks != null && worksheet.rowBreaks.brk != null)
                    biff.ExcelSetRowPageBreaks(sheet, Array.ConvertAll(worksheet.rowBreaks.brk, b => (int)b.id));
                if (worksheet.colBreaks != null && worksheet.colBreaks.brk != null)
                    biff.ExcelSetColumnPageBreaks(sheet, Array.ConvertAll(worksheet.colBreaks.brk, b => (int)b.id));
                if (worksheet.sheetPr != null && worksheet.sheetPr.tabColor != null)
                    biff.ExcelSetSheetTabColor(sheet, ExcelXMLHelpers.GetColorByCT_Color(worksheet.sheetPr.tabColor, themeColors, indexColors, reader));
                CT_SheetProtection p = worksheet.sheetProtection;
                if (p != null)
                {
                    // The binary reader receives the sheet flag alone; a protection host also
                    // receives the password and every lock.
                    biff.ExcelSetProtect(sheet, p.sheet);
                    IProtectionSupport protection = reader as IProtectionSupport;
                    if (protection != null)
                        protection.ExcelSetSheetViewProtection(sheet, PasswordBytes(p.password), p.sheet, p.objects, p.scenarios, p.formatCells, p.formatColumns, p.formatRows,
                            p.insertColumns, p.insertRows, p.insertHyperlinks, p.deleteColumns, p.deleteRows, p.selectLockedCells, p.sort, p.autoFilter, p.pivotTables, p.selectUnlockedCells);
                }
            }
            // SheetViewSynchronizer checks the reader type itself. The 0.3 defaults match the ones
            // used on save.
            SheetViewSynchronizer.SetPageSetup(reader, worksheet.pageSetup, worksheet.sheetPr, sheet,
                worksheet.pageMargins != null ? worksheet.pageMargins.header : 0.3, worksheet.pageMargins != null ? worksheet.pageMargins.footer : 0.3);
            SheetViewSynchronizer.SetHeaderAndFooter(reader, worksheet.headerFooter, sheet);

            JalneFenXml xml = reader as JalneFenXml;
            int r1 = 0, c1 = 0, r2 = 0, c2 = 0;
            CT_AutoFilter autoFilter = worksheet.autoFilter;
            // The ref is parsed into its 0-based bounds; an unparseable ref means no autofilter is
            // handed over.
            if (xml != null && autoFilter != null && ExcelXMLHelpers.GetCellRange(autoFilter.@ref, ref r1, ref c1, ref r2, ref c2))
            {
                // One filter text per column of the range, empty for a column without a filter.
                ArrayList filters = new ArrayList();
                for (int c = c1; c <= c2; c++)
                    filters.Add(string.Empty);
                foreach (CT_FilterColumn column in autoFilter.filterColumn ?? new CT_FilterColumn[0])
                {
                    // colId counts from the range's first column. An id outside the range is
                    // ignored, and only the first value of each column is kept. For example, for
                    // C1:E10 a colId of 1 sets D's text.
                    if (column.colId < filters.Count && column.filters != null && column.filters.filter != null && column.filters.filter.Length > 0)
                        filters[(int)column.colId] = column.filters.filter[0].val ?? string.Empty;
                }
                xml.ExcelSetAutoFilter(sheet, c1, c2, r1, r2, filters);
            }
            if (xml != null && worksheet.dataValidations != null && worksheet.dataValidations.dataValidation != null)
            {
                foreach (CT_DataValidation validation in worksheet.dataValidations.dataValidation)
                {
                    // Only list validations that have a formula and cells are passed; every other
                    // type is skipped.
                    if (validation.type != ST_DataValidationType.list || string.IsNullOrEmpty(validation.formula1) || validation.sqref == null)
                        continue;
                    // The cells as {first row, last row, first column, last column}; a list that refuses no entry is editable.
                    ArrayList ranges = new ArrayList();
                    foreach (string range in validation.sqref)
                    {
                        if (ExcelXMLHelpers.GetCellRange(range, ref r1, ref c1, ref r2, ref c2))
                            ranges.Add(new object[] { r1, r2, c1, c2 });
                    }
                    if (ranges.Count > 0)
                        xml.ExcelSetValidationData(sheet, ranges, validation.formula1, !validation.showErrorMessage);
                }
            }

            JalneFenXml5 xml5 = reader as JalneFenXml5;
            if (xml != null && worksheet.conditionalFormatting != null)
            {
                // dxfId indexes the stylesheet's shared dxfs; an id out of range leaves the rule
                // without a format.
                Dxf[] dxfs = stylesheet != null && stylesheet.dxfs != null ? stylesheet.dxfs.dxf : null;
                foreach (CT_ConditionalFormatting format in worksheet.conditionalFormatting)
                {
                    foreach (CT_CfRule rule in format.cfRule ?? new CT_CfRule[0])
                    {
                        if (rule.dxfIdSpecified && dxfs != null && rule.dxfId < dxfs.Length)
                            rule.dxf = dxfs[rule.dxfId];
                        // Older hosts receive each rule on its own; a JalneFenXml5 host receives
                        // every range once all formats are attached, so this loop must run first.
                        if (xml5 == null)
                            ToConditionalFormat(xml, sheet, format.sqref, rule, themeColors, indexColors);
                    }
                }
                if (xml5 != null)
                    xml5.ExcelSetConditionalFormat(sheet, worksheet.conditionalFormatting, themeColors, indexColors);
            }

            JalneFenXml3 xml3 = reader as JalneFenXml3;
            if (xml3 != null && worksheet.extLst != null && worksheet.extLst.ext != null)
            {
                foreach (XmlElement extension in worksheet.extLst.ext)
                {
                    // Extensions other than the sparkline one are ignored.
                    if (extension.GetAttribute("uri") != SparklineExtensionUri)
                        continue;
                    foreach (XmlNode node in extension.ChildNodes)
                    {
                        if (node.LocalName == "sparklineGroups" && node.NamespaceURI == X14Namespace)
                            ToSparklines(xml3, sheet, EntityClassLibrary.SpreadsheetML.XmlSerializationReaderCT_Worksheet.ReadElement<CT_SparklineGroups>(new XmlNodeReader(node)), themeColors, indexColors);
                    }
                }
            }
        }

        /// <summary>
        /// Hands a host of the older form a comparison or formula rule over the cells of sqref: operator codes of
        /// ST_ConditionalFormattingOperator (0xFF a formula), the rule's format with the font style it sets.
        /// </summary>
        private static void ToConditionalFormat(JalneFenXml xml, short sheet, string[] sqref, CT_CfRule rule, ArrayList themeColors, EntityClassLibrary.SpreadsheetML.CT_RgbColor[] indexColors)
        {
            // Older hosts receive only comparison and formula rules that have at least one
            // formula; other rule types are dropped.
            if (rule.type != ST_CfType.cellIs && rule.type != ST_CfType.expression || rule.formula == null || rule.formula.Length == 0)
                return;
            ArrayList firstRows = new ArrayList(), lastRows = new ArrayList(), firstColumns = new ArrayList(), lastColumns = new ArrayList();
            int r1 = 0, c1 = 0, r2 = 0, c2 = 0;
            foreach (string range in sqref ?? new string[0])
            {
                // Ranges that fail to parse are dropped; the four lists stay parallel.
                if (ExcelXMLHelpers.GetCellRange(range, ref r1, ref c1, ref r2, ref c2))
                {
                    firstRows.Add(r1); lastRows.Add(r2); firstColumns.Add(c1); lastColumns.Add(c2);
                }
            }
            ExcelXFormat format = ExcelXMLHelpers.GetExcelXFByCT_Dxf(rule.dxf, themeColors, indexColors, xml);
            // The font style is built from whichever style flags the converted format sets.
            FontStyle style = (format.IsBoldFontStyleSet ? FontStyle.Bold : 0) | (format.IsItalicFontStyleSet ? FontStyle.Italic : 0)
                | (format.IsUnderlineFontStyleSet ? FontStyle.Underline : 0) | (format.IsStrikeoutFontStyleSet ? FontStyle.Strikeout : 0);
            // A formula rule travels as 0xFF, the same code that ToConditionalFormats reads on
            // save.
            byte op = rule.type == ST_CfType.expression ? (byte)0xFF : (byte)rule.@operator;
            // The flag tells the host whether the rule sets a font; the second formula is null
            // unless the rule has one.
            xml.ExcelSetConditionalFormat(sheet, firstRows, lastRows, firstColumns, lastColumns, op, format, rule.dxf != null && rule.dxf.font != null, style, -1,
                rule.formula[0], rule.formula.Length > 1 ? rule.formula[1] : null);
        }

        /// <summary>
        /// The view of a sheet: shown elements, top-left cell, zoom, frozen or split panes (frozen:
        /// x and y count the columns and rows; split: twips), and the selection of each pane.
        /// </summary>
        private static void ToSheetView(JalneFenBiffRead reader, CT_SheetView view, short sheet)
        {
            // Zeros, gridlines and headers default to shown when the file does not specify them.
            reader.ExcelSetDisplayElements(sheet, view.showFormulas, !view.showZerosSpecified || view.showZeros, !view.showGridLinesSpecified || view.showGridLines,
                !view.showRowColHeadersSpecified || view.showRowColHeaders, true);
            int row = 0, column = 0;
            if (view.topLeftCell != null)
                ParseReference(view.topLeftCell, out row, out column);
            reader.ExcelSetTopLeft(sheet, Math.Max(0, row), Math.Max(0, column));
            // zoomScale is a percentage, so 150 becomes a factor of 1.5.
            if (view.zoomScaleSpecified && view.zoomScale > 0)
                reader.ExcelSetZoom(sheet, view.zoomScale / 100f);
            CT_Pane pane = view.pane;
            if (pane != null)
            {
                // Reset so that a pane without a topLeftCell gets 0,0 rather than the sheet's
                // top-left cell.
                row = column = 0;
                if (pane.topLeftCell != null)
                    ParseReference(pane.topLeftCell, out row, out column);
                // The last argument is true when the pane state is given and is not a plain split.
                reader.ExcelSetPane(sheet, (int)pane.xSplit, (int)pane.ySplit, Math.Max(0, row), Math.Max(0, column),
                    (int)(pane.activePaneSpecified ? pane.activePane : ST_Pane.topLeft), pane.stateSpecified && pane.state != ST_PaneState.split);
            }
            foreach (CT_Selection selection in view.selection ?? new CT_Selection[0])
            {
                // Reset for each selection, so a missing activeCell gives 0,0.
                row = column = 0;
                if (selection.activeCell != null)
                    ParseReference(selection.activeCell, out row, out column);
                row = Math.Max(0, row);
                column = Math.Max(0, column);
                // The ranges besides the active cell alone, as the binary reader hands them.
                ArrayList firstRows = new ArrayList(), lastRows = new ArrayList(), firstColumns = new ArrayList(), lastColumns = new ArrayList();
                string[] ranges = (selection.sqref ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string range in ranges)
                {
                    int r1 = 0, c1 = 0, r2 = 0, c2 = 0;
                    // A range that is exactly the active cell is skipped, as are ranges that fail
                    // to parse.
                    if (!ExcelXMLHelpers.GetCellRange(range, ref r1, ref c1, ref r2, ref c2) || (r1 == row && r2 == row && c1 == column && c2 == column))
                        continue;
                    firstRows.Add(r1);
                    lastRows.Add(r2);
                    firstColumns.Add(c1);
                    lastColumns.Add(c2);
                }
                // The count passed is the number of sqref entries, including the skipped ones. The
                // pane defaults to topLeft.
                reader.ExcelSetSelection(sheet, (byte)(selection.paneSpecified ? selection.pane : ST_Pane.topLeft), row, column, ranges.Length, firstRows, lastRows, firstColumns, lastColumns);
            }
        }

        /// <summary>
        /// The sparkline groups of a sheet, each added before its sparklines (which name it by its
        /// place among the groups of the sheet), with the host's codes: type 0 column, 1 line, 2
        /// win/loss; empty cells 0 gaps, 1 connected, 2 zero; axis 0 custom, 1 group, 2 individual.
        /// </summary>
        private static void ToSparklines(JalneFenXml3 reader, short sheet, CT_SparklineGroups groups, ArrayList themeColors, EntityClassLibrary.SpreadsheetML.CT_RgbColor[] indexColors)
        {
            if (groups == null || groups.sparklineGroup == null)
                return;
            // Resolves each group colour through the theme and the indexed colours.
            Func<CT_Color, Color> color = c => ExcelXMLHelpers.GetColorByCT_Color(c, themeColors, indexColors, reader);
            // The group's position among this sheet's groups; each sparkline is added with it. It
            // goes up only after the group's sparklines.
            int index = 0;
            foreach (CT_SparklineGroup g in groups.sparklineGroup)
            {
                // Any type other than column or line is passed as 2.
                short type = (short)(g.Type == ST_SparklineType.column ? 0 : g.Type == ST_SparklineType.line ? 1 : 2);
                // Any mode other than gap or span is passed as 2.
                short emptyCells = (short)(g.DisplayEmptyCellAs == ST_DispBlanksAs.gap ? 0 : g.DisplayEmptyCellAs == ST_DispBlanksAs.span ? 1 : 2);
                // Subtracting the axis type's enum value from 2 turns the enum's order into the
                // host's codes.
                reader.ExcelAddSparklineGroup(sheet, color(g.SeriesColor), color(g.NegativeColor), color(g.AxisColor), color(g.MarkersColor), color(g.FirstMarkerColor),
                    color(g.LastMarkerColor), color(g.HighMarkerColor), color(g.LowMarkerColor), g.Formula, g.ManualMax, g.ManualMin, g.LineWeight, type, g.DateAxis,
                    emptyCells, g.Markers, g.High, g.Low, g.First, g.Last, g.Negative, g.DisplayXAxis, g.DisplayHidden, (short)(2 - (int)g.MinAxisType),
                    (short)(2 - (int)g.MaxAxisType), g.RightToLeft);
                if (g.Sparklines != null && g.Sparklines.Sparkline != null)
                {
                    foreach (CT_Sparkline sparkline in g.Sparklines.Sparkline)
                        reader.ExcelAddSparkline(sheet, index, sparkline.Formula, sparkline.ReferenceSequence);
                }
                index++;
            }
        }

        /// <summary>
        /// The defined names of the workbook, handed as formula text after the sheets they refer to
        /// are there. A name scoped to a sheet goes with the sheet it is read into (only the names of
        /// that sheet and of the workbook when one sheet is read); a workbook name goes with sheet -1
        /// to a host of the fifth callbacks and with the first sheet to one of the first.
        /// </summary>
        private static void ToNames(JalneFenRead reader, CT_Workbook workbook, int excelSheetIndex)
        {
            JalneFenXml xml = reader as JalneFenXml;
            if (xml == null || workbook.definedNames == null || workbook.definedNames.Length == 0)
                return;
            JalneFenXml5 xml5 = reader as JalneFenXml5;
            ArrayList sheetIndexes = new ArrayList(), names = new ArrayList(), definitions = new ArrayList();
            foreach (CT_DefinedName name in workbook.definedNames)
            {
                if (string.IsNullOrEmpty(name.name) || name.Value == null)
                    continue;
                // A name without localSheetId is a workbook name, with scope -1.
                int scope = name.localSheetIdSpecified ? (int)name.localSheetId : -1;
                // When one sheet is read, names belonging to other sheets are dropped, and that
                // sheet's names are rescoped to 0, the only sheet being read.
                if (excelSheetIndex != -1 && scope != -1)
                {
                    if (scope != excelSheetIndex)
                        continue;
                    scope = 0;
                }
                // Workbook names keep -1 for a JalneFenXml5 host and go to sheet 0 for an older
                // one.
                sheetIndexes.Add(scope == -1 && xml5 == null ? 0 : scope);
                names.Add(name.name);
                definitions.Add(name.Value);
            }
            // The fifth-callback overload takes a fourth argument, which is passed null here.
            if (xml5 != null)
                xml5.ExcelSetCustomNames(sheetIndexes, names, definitions, null);
            else
                xml.ExcelSetCustomNames(sheetIndexes, names, definitions);
        }

        #endregion
    }
}
