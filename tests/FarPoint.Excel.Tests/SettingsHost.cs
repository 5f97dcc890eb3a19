/*
 * Extends the in-memory test workbook with sheet and workbook settings, so a save answers each
 * setting from the fields a load fills. Per-sheet settings sit in a dictionary keyed by sheet
 * index and are made on first touch through Of, so any callback on any sheet index works without
 * setup. Workbook-wide settings such as names, protection and iteration are plain fields. The new
 * members hide the base class's stubs of the same signature, and because the class lists its
 * interfaces again, calls through those interfaces map to these members. Most setters overwrite a
 * field, but page breaks, selections, names, validations and sparklines append, so loading twice
 * into one host doubles them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using CT_Color = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Color;
using CT_RgbColor = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_RgbColor;

namespace FarPoint.Excel.Tests
{
    /// <summary>
    /// The test workbook with the settings the grid keeps beside the cells, answered and taken
    /// through its view, print, break, tab colour, protection, name, filter, list validation,
    /// conditional format, sparkline, picture and calculation callbacks. The writer is answered
    /// from the same fields the reader fills, so a workbook saved from one host and opened into
    /// another compares field by field.
    /// </summary>
    public class SettingsHost : WorkbookHost, JalneFenBiffRead, JalneFenBiffWrite2, JalneFenXml5, JalneFenXml3, IProtectionSupport
    {
        /// <summary>
        /// Every setting of one sheet, with the defaults a new sheet starts from; the getters
        /// answer these defaults for a sheet nothing was set on.
        /// </summary>
        public class SheetSettings
        {
            /// <summary>
            /// Passed through unchanged by the zoom callbacks; a new sheet starts at 1.
            /// </summary>
            public float Zoom = 1f;
            public bool ShowGridLines = true, ShowHeaders = true;
            /// <summary>
            /// FrozenRows and FrozenColumns are answered by ExcelGetFrozen, but no callback here
            /// sets them, so they stay 0 unless assigned directly.
            /// </summary>
            public int TopRow, LeftColumn, FrozenRows, FrozenColumns;
            /// <summary>The split pane answered (x, y, top row, left column, active pane), or the pane read.</summary>
            public int[] Pane;
            /// <summary>
            /// Stored by ExcelSetPane but answered by no getter here.
            /// </summary>
            public bool PaneFrozen;
            /// <summary>
            /// X holds the column and Y the row, as ExcelSetSelection builds it.
            /// </summary>
            public Point ActiveCell;
            /// <summary>
            /// Each range has X as first column, Y as first row, and width and height as column and
            /// row counts; ExcelSetSelection appends to this list.
            /// </summary>
            public List<Rectangle> Selection = new List<Rectangle>();
            /// <summary>Left, right, top and bottom margins in inches.</summary>
            public double[] Margins = { 0.7, 0.7, 0.75, 0.75 };
            public double HeaderMargin = 0.3, FooterMargin = 0.3;
            public string Header = string.Empty, Footer = string.Empty;
            public bool HCenter, VCenter, PrintGridlines, PrintHeaders;
            /// <summary>Paper size, scale, first page number, pages wide and pages tall.</summary>
            public short[] Page = { 0, 100, 1, 1, 1 };
            public bool Landscape, FitToPage, BlackAndWhite;
            /// <summary>First row, first column, row count and column count of the print titles (-1 none).</summary>
            public int[] PrintTitles = { -1, -1, -1, -1 };
            /// <summary>
            /// Break positions as given; the page-break setters append, so two loads into one host
            /// give each break twice.
            /// </summary>
            public List<int> RowBreaks = new List<int>(), ColumnBreaks = new List<int>();
            /// <summary>
            /// Color.Empty means no tab colour, and ExcelGetSheetTabColor then returns false.
            /// </summary>
            public Color TabColor = Color.Empty;
            /// <summary>
            /// Set only by ExcelSetProtect; ExcelGetSheetViewProtection answers nothing while it is
            /// false.
            /// </summary>
            public bool Protected;
            public byte[] Password;
            /// <summary>The sixteen locks of a protected sheet, in the order of the protection callbacks (sheet first).</summary>
            public bool[] Locks = new bool[16];
            /// <summary>First column, last column, first row and last row of the autofilter, and a filter text per column.</summary>
            public int[] AutoFilter;
            /// <summary>
            /// The reader's filter list, handed back to the writer as the same ArrayList object.
            /// </summary>
            public ArrayList Filters;
            /// <summary>The rows (0-based) the autofilter hides, as keys.</summary>
            public Hashtable FilteredOut;
            /// <summary>
            /// Kept as the object graph the reader gives and handed back unchanged, or null when
            /// none were set.
            /// </summary>
            public CT_ConditionalFormatting[] ConditionalFormats;
            /// <summary>
            /// Null until a group is read or added, and ExcelGetSparklineGroups returns false while
            /// it is.
            /// </summary>
            public CT_SparklineGroups Sparklines;
            /// <summary>The list validations read: cells {first row, last row, first column, last column}, formula and whether editable.</summary>
            public List<object[]> Validations = new List<object[]>();
            /// <summary>The lists given the writer: items, cells (each {first row, last row, first column, last column}) and whether editable.</summary>
            public List<object[]> Lists = new List<object[]>();
            /// <summary>
            /// Only its twoCellAnchor entries are answered to the writer.
            /// </summary>
            public CT_Drawing1 Drawing;
            /// <summary>
            /// ExcelSetShapes replaces this list with the reader's list object.
            /// </summary>
            public List<Blip> Pictures = new List<Blip>();
        }

        /// <summary>
        /// Filled lazily by Of, one entry for every sheet index ever touched by a getter or a
        /// setter.
        /// </summary>
        private readonly Dictionary<int, SheetSettings> settings = new Dictionary<int, SheetSettings>();

        /// <summary>The defined names: scope (-1 the workbook), name and formula.</summary>
        public List<object[]> Names = new List<object[]>();
        /// <summary>
        /// LockStructure and LockWindows are also answered through IsProtectedWorkbookStructure and
        /// IsProtectedWorkbookWindow.
        /// </summary>
        public bool LockStructure, LockWindows, Date1904;
        public byte[] WorkbookPassword;
        /// <summary>
        /// CalcMode is stored by ExcelSetCalcMode but answered by no getter here.
        /// </summary>
        public short Iteration, CalcMode = 1;
        public int IterationCount = 100;
        public double Delta = 0.001;

        /// <summary>
        /// Returns a sheet's settings, adding a default SheetSettings the first time an index is
        /// seen, so a getter on an untouched sheet answers the defaults and also leaves an entry
        /// behind. An index is never added twice, because Add runs only after TryGetValue misses.
        /// </summary>
        public SheetSettings Of(int sheet)
        {
            SheetSettings s;
            if (!settings.TryGetValue(sheet, out s))
                settings.Add(sheet, s = new SheetSettings());
            return s;
        }

        // Sheet view
        public new bool ExcelGetZoom(short sheet, ref float zoom) { zoom = Of(sheet).Zoom; return true; }
        public new bool ExcelSetZoom(short sheet, float zoom) { Of(sheet).Zoom = zoom; return true; }

        /// <summary>
        /// Answers only gridlines and headers; showFormulas, showZeros and rightToLeft keep
        /// whatever the caller passed in.
        /// </summary>
        public new bool ExcelGetDisplayElements(short sheet, ref bool showFormulas, ref bool showZeros, ref bool showGridLines, ref bool showHeaders, ref bool rightToLeft)
        {
            showGridLines = Of(sheet).ShowGridLines;
            showHeaders = Of(sheet).ShowHeaders;
            return true;
        }

        /// <summary>
        /// Only gridlines and headers are kept; showFormulas, showZeros and defaultGridColor are
        /// dropped.
        /// </summary>
        public new bool ExcelSetDisplayElements(short sheet, bool showFormulas, bool showZeros, bool showGridLines, bool showHeaders, bool defaultGridColor)
        {
            Of(sheet).ShowGridLines = showGridLines;
            Of(sheet).ShowHeaders = showHeaders;
            return true;
        }

        public new bool ExcelGetTopLeft(short sheet, ref int topRow, ref int leftColumn) { topRow = Of(sheet).TopRow; leftColumn = Of(sheet).LeftColumn; return true; }
        public new bool ExcelSetTopLeft(short sheet, int topRow, int leftColumn) { Of(sheet).TopRow = topRow; Of(sheet).LeftColumn = leftColumn; return true; }
        /// <summary>
        /// trailingRows and trailingColumns keep the caller's values.
        /// </summary>
        public new bool ExcelGetFrozen(short sheet, ref int frozenRows, ref int frozenColumns, ref int trailingRows, ref int trailingColumns) { frozenRows = Of(sheet).FrozenRows; frozenColumns = Of(sheet).FrozenColumns; return true; }

        /// <summary>
        /// With no pane stored, every ref keeps the caller's value, yet the call still reports
        /// success.
        /// </summary>
        public new bool ExcelGetPane(short sheet, ref int x, ref int y, ref int topRow, ref int leftColumn, ref int activePane)
        {
            int[] pane = Of(sheet).Pane;
            if (pane != null)
            {
                x = pane[0]; y = pane[1]; topRow = pane[2]; leftColumn = pane[3]; activePane = pane[4];
            }
            return true;
        }

        /// <summary>
        /// Stored in the order ExcelGetPane reads back: x, y, top row, left column, active pane.
        /// </summary>
        public new bool ExcelSetPane(short sheet, int x, int y, int topRow, int leftColumn, int activePane, bool isFrozen)
        {
            Of(sheet).Pane = new[] { x, y, topRow, leftColumn, activePane };
            Of(sheet).PaneFrozen = isFrozen;
            return true;
        }

        /// <summary>
        /// Appends each stored range to the caller's list; pane keeps the caller's value.
        /// </summary>
        public new bool ExcelGetSelectionList(short sheet, ArrayList selectionList, ref Point activeCell, ref byte pane)
        {
            activeCell = Of(sheet).ActiveCell;
            foreach (Rectangle range in Of(sheet).Selection)
                selectionList.Add(range);
            return true;
        }

        /// <summary>
        /// Turns each inclusive range into a Rectangle: rows 2 to 4 and columns 1 to 3 become
        /// Rectangle(1, 2, 3, 3). The loop follows firstRows.Count rather than refCount, and each
        /// list entry must be a boxed int for the unboxing casts.
        /// </summary>
        public new bool ExcelSetSelection(short sheet, byte pane, int activeRow, int activeColumn, int refCount, ArrayList firstRows, ArrayList lastRows, ArrayList firstColumns, ArrayList lastColumns)
        {
            Of(sheet).ActiveCell = new Point(activeColumn, activeRow);
            for (int i = 0; i < firstRows.Count; i++)
                Of(sheet).Selection.Add(new Rectangle((int)firstColumns[i], (int)firstRows[i], (int)lastColumns[i] - (int)firstColumns[i] + 1, (int)lastRows[i] - (int)firstRows[i] + 1));
            return true;
        }

        // Print settings
        public new bool ExcelGetLeftMargin(short sheet, ref double margin) { margin = Of(sheet).Margins[0]; return true; }
        public new bool ExcelGetRightMargin(short sheet, ref double margin) { margin = Of(sheet).Margins[1]; return true; }
        public new bool ExcelGetTopMargin(short sheet, ref double margin) { margin = Of(sheet).Margins[2]; return true; }
        public new bool ExcelGetBottomMargin(short sheet, ref double margin) { margin = Of(sheet).Margins[3]; return true; }
        public new bool ExcelSetLeftMargin(short sheet, double margin) { Of(sheet).Margins[0] = margin; return true; }
        public new bool ExcelSetRightMargin(short sheet, double margin) { Of(sheet).Margins[1] = margin; return true; }
        public new bool ExcelSetTopMargin(short sheet, double margin) { Of(sheet).Margins[2] = margin; return true; }
        public new bool ExcelSetBottomMargin(short sheet, double margin) { Of(sheet).Margins[3] = margin; return true; }
        /// <summary>
        /// Both header and footer getters append to the caller's builder rather than replacing its
        /// text, so a builder that already holds text gets the stored text after it.
        /// </summary>
        public new bool ExcelGetHeader(short sheet, StringBuilder header) { header.Append(Of(sheet).Header); return true; }
        public new bool ExcelGetFooter(short sheet, StringBuilder footer) { footer.Append(Of(sheet).Footer); return true; }
        public new bool ExcelSetHeader(short sheet, string header) { Of(sheet).Header = header; return true; }
        public new bool ExcelSetFooter(short sheet, string footer) { Of(sheet).Footer = footer; return true; }
        public new bool ExcelGetHCenter(short sheet, ref bool center) { center = Of(sheet).HCenter; return true; }
        public new bool ExcelGetVCenter(short sheet, ref bool center) { center = Of(sheet).VCenter; return true; }
        public new bool ExcelGetPrintGridlines(short sheet, ref bool print) { print = Of(sheet).PrintGridlines; return true; }
        public new bool ExcelGetPrintHeaders(short sheet, ref bool print) { print = Of(sheet).PrintHeaders; return true; }
        public new bool ExcelSetHCenter(short sheet, bool center) { Of(sheet).HCenter = center; return true; }
        public new bool ExcelSetVCenter(short sheet, bool center) { Of(sheet).VCenter = center; return true; }
        public new bool ExcelSetPrintGridlines(short sheet, bool print) { Of(sheet).PrintGridlines = print; return true; }
        public new bool ExcelSetPrintHeaders(short sheet, bool print) { Of(sheet).PrintHeaders = print; return true; }

        /// <summary>
        /// Answers paper size, scale, first page and fit counts from Page, and also orientation,
        /// colour mode, header and footer margins and fit-to-page. noOrient is always answered
        /// false, and the remaining refs keep the caller's values.
        /// </summary>
        public new bool ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight, ref bool leftToRight, ref bool isPortrait, ref bool noPls, ref bool noColor, ref bool draft, ref byte notes, ref bool noOrient, ref bool usePage, ref short printRes, ref short vertPrintRes, ref double numHdr, ref double numFtr, ref short copies, ref bool fitToPage)
        {
            SheetSettings s = Of(sheet);
            paperSize = s.Page[0]; scale = s.Page[1]; pageStart = s.Page[2]; fitWidth = s.Page[3]; fitHeight = s.Page[4];
            isPortrait = !s.Landscape;
            noOrient = false;
            noColor = s.BlackAndWhite;
            numHdr = s.HeaderMargin;
            numFtr = s.FooterMargin;
            fitToPage = s.FitToPage;
            return true;
        }

        /// <summary>
        /// Page is replaced by a new array in the getter's order. A page counts as landscape only
        /// when noOrient is false, so isPortrait false with noOrient true is stored as portrait.
        /// useSmartPrint is kept as FitToPage, which the getter answers as fitToPage.
        /// </summary>
        public new bool ExcelSetPageSetup(short sheet, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool isPortrait, bool noPls, bool noColor, bool draft, byte notes, bool noOrient, bool usePage, short printRes, short vertPrintRes, double numHdr, double numFtr, short copies, bool useSmartPrint)
        {
            SheetSettings s = Of(sheet);
            s.Page = new[] { paperSize, scale, pageStart, fitWidth, fitHeight };
            s.Landscape = !isPortrait && !noOrient;
            s.BlackAndWhite = noColor;
            s.HeaderMargin = numHdr;
            s.FooterMargin = numFtr;
            s.FitToPage = useSmartPrint;
            return true;
        }

        /// <summary>
        /// Returns true when a row or a column title is set; the default {-1, -1, -1, -1} returns
        /// false, though the refs still receive the -1 values.
        /// </summary>
        public new bool ExcelGetPrintTitles(short sheet, ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            int[] titles = Of(sheet).PrintTitles;
            row = titles[0]; column = titles[1]; rowCount = titles[2]; columnCount = titles[3];
            return row >= 0 || column >= 0;
        }

        /// <summary>
        /// The getters add the stored breaks to the caller's list; the setters append to the stored
        /// list, so repeated loads accumulate.
        /// </summary>
        public new bool ExcelGetRowPageBreaks(short sheet, ArrayList pageBreaks) { pageBreaks.AddRange(Of(sheet).RowBreaks); return true; }
        public new bool ExcelGetColumnPageBreaks(short sheet, ArrayList pageBreaks) { pageBreaks.AddRange(Of(sheet).ColumnBreaks); return true; }
        public new bool ExcelSetRowPageBreaks(short sheet, int[] pageBreaks) { Of(sheet).RowBreaks.AddRange(pageBreaks); return true; }
        public new bool ExcelSetColumnPageBreaks(short sheet, int[] pageBreaks) { Of(sheet).ColumnBreaks.AddRange(pageBreaks); return true; }
        /// <summary>
        /// Returns false for Color.Empty, which is the default.
        /// </summary>
        public new bool ExcelGetSheetTabColor(short sheet, out Color color) { color = Of(sheet).TabColor; return !color.IsEmpty; }
        public new bool ExcelSetSheetTabColor(short sheet, Color color) { Of(sheet).TabColor = color; return true; }

        // Protection
        public new bool ExcelGetProtect(short sheet, ref bool isProtected) { isProtected = Of(sheet).Protected; return true; }
        public new bool ExcelSetProtect(short sheet, bool isProtected) { Of(sheet).Protected = isProtected; return true; }

        /// <summary>
        /// Answers nothing and returns false unless ExcelSetProtect marked the sheet protected. The
        /// locks map in their stored order, from index 0 sheetLock to index 15 selectUnlockedCells,
        /// and password is null when none was read.
        /// </summary>
        public bool ExcelGetSheetViewProtection(short sheet, ref byte[] password, ref bool sheetLock, ref bool objects, ref bool scenarios, ref bool formatCells, ref bool formatColumns, ref bool formatRows, ref bool insertColumns, ref bool insertRows, ref bool insertHyperlinks, ref bool deleteColumns, ref bool deleteRows, ref bool selectLockedCells, ref bool sort, ref bool autoFilter, ref bool pivotTables, ref bool selectUnlockedCells)
        {
            SheetSettings s = Of(sheet);
            if (!s.Protected)
                return false;
            bool[] l = s.Locks;
            password = s.Password;
            sheetLock = l[0]; objects = l[1]; scenarios = l[2]; formatCells = l[3]; formatColumns = l[4]; formatRows = l[5]; insertColumns = l[6]; insertRows = l[7];
            insertHyperlinks = l[8]; deleteColumns = l[9]; deleteRows = l[10]; selectLockedCells = l[11]; sort = l[12]; autoFilter = l[13]; pivotTables = l[14]; selectUnlockedCells = l[15];
            return true;
        }

        /// <summary>
        /// Leaves Protected as it is, since only ExcelSetProtect sets it, so a load must call both
        /// for ExcelGetSheetViewProtection to answer. Locks is replaced by a fresh array in the
        /// order the getter reads it.
        /// </summary>
        public bool ExcelSetSheetViewProtection(short sheet, byte[] password, bool sheetLock, bool objects, bool scenarios, bool formatCells, bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns, bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells)
        {
            Of(sheet).Password = password;
            Of(sheet).Locks = new[] { sheetLock, objects, scenarios, formatCells, formatColumns, formatRows, insertColumns, insertRows, insertHyperlinks, deleteColumns, deleteRows, selectLockedCells, sort, autoFilter, pivotTables, selectUnlockedCells };
            return true;
        }

        /// <summary>
        /// Only the workbook password and the structure and window locks round-trip;
        /// revisionsPassword and lockRevision keep the caller's values here and are dropped by the
        /// setter.
        /// </summary>
        public bool ExcelGetWorkbookProtection(ref byte[] workbookPassword, ref byte[] revisionsPassword, ref bool lockStructure, ref bool lockWindows, ref bool lockRevision)
        {
            workbookPassword = WorkbookPassword;
            lockStructure = LockStructure;
            lockWindows = LockWindows;
            return true;
        }

        public bool ExcelSetWorkbookProtection(byte[] workbookPassword, byte[] revisionsPassword, bool lockStructure, bool lockWindows, bool lockRevision)
        {
            WorkbookPassword = workbookPassword;
            LockStructure = lockStructure;
            LockWindows = lockWindows;
            return true;
        }

        public bool IsProtectedWorkbookStructure { get { return LockStructure; } }
        public bool IsProtectedWorkbookWindow { get { return LockWindows; } }
        /// <summary>
        /// Both hashed structure-protection callbacks store and answer nothing and return false.
        /// </summary>
        public bool ExcelSetWorkbookProtectedStructure(byte[] hashValue, byte[] saltValue, uint spinCount, bool lockStructure, string algorithmName) { return false; }
        public bool ExcelGetWorkbookProtectedStructure(ref byte[] hashValue, ref byte[] saltValue, ref uint spinCount, ref bool lockStructure, ref string algorithmName) { return false; }

        // Workbook data
        public new bool ExcelGetCustomNames(Hashtable customNames)
        {
            foreach (object[] name in Names)
                customNames[(string)name[1] + name[0]] = new object[] { (short)(int)name[0], name[1], name[2] };
            return true;
        }

        /// <summary>
        /// Appends one {scope, name, formula} entry per name, pairing the three lists by index.
        /// commentList is ignored, and because entries are appended, a second load duplicates every
        /// name.
        /// </summary>
        public bool ExcelSetCustomNames(ArrayList sheetIndexList, ArrayList customNameList, ArrayList customNameDefinitionList, List<string> commentList)
        {
            for (int i = 0; i < customNameList.Count; i++)
                Names.Add(new object[] { sheetIndexList[i], customNameList[i], customNameDefinitionList[i] });
            return true;
        }

        /// <summary>
        /// Returns false, leaving the refs untouched, while no range is stored. Filters and
        /// FilteredOut are handed over as stored and can be null; no setter here fills FilteredOut.
        /// </summary>
        public new bool ExcelGetAutoFilter(short sheet, ref int startColumn, ref int endColumn, ref int startRow, ref int endRow, ref ArrayList filterStringList, ref Hashtable filterOutRows)
        {
            int[] range = Of(sheet).AutoFilter;
            if (range == null)
                return false;
            startColumn = range[0]; endColumn = range[1]; startRow = range[2]; endRow = range[3];
            filterStringList = Of(sheet).Filters;
            filterOutRows = Of(sheet).FilteredOut;
            return true;
        }

        /// <summary>
        /// Stores the range in the order the getter reads it back and keeps the reader's filter
        /// list object itself.
        /// </summary>
        public new bool ExcelSetAutoFilter(short sheet, int startColumn, int endColumn, int startRow, int endRow, ArrayList filterString)
        {
            Of(sheet).AutoFilter = new[] { startColumn, endColumn, startRow, endRow };
            Of(sheet).Filters = filterString;
            return true;
        }

        /// <summary>
        /// Reader side: each call appends one {cell regions, formula, editable} entry and keeps the
        /// reader's ArrayList of regions as given.
        /// </summary>
        public new bool ExcelSetValidationData(short sheet, ArrayList cellRgnList, string formula, bool isEditable)
        {
            Of(sheet).Validations.Add(new object[] { cellRgnList, formula, isEditable });
            return true;
        }

        /// <summary>
        /// Writer side, answered from Lists rather than Validations. Each entry adds its items, one
        /// list of row pairs, one list of column pairs and its editable flag, so the four lists
        /// stay aligned by index. Cells {{2, 5, 1, 1}} become rows [{2, 5}] and columns [{1, 1}].
        /// list[1] must be an int[][].
        /// </summary>
        public new void ExcelGetValidationData(int sheet, ArrayList items, ArrayList rows, ArrayList columns, ArrayList editable)
        {
            foreach (object[] list in Of(sheet).Lists)
            {
                items.Add(list[0]);
                ArrayList rowRanges = new ArrayList(), columnRanges = new ArrayList();
                foreach (int[] cells in (int[][])list[1])
                {
                    rowRanges.Add(new object[] { cells[0], cells[1] });
                    columnRanges.Add(new object[] { cells[2], cells[3] });
                }
                rows.Add(rowRanges);
                columns.Add(columnRanges);
                editable.Add(list[2]);
            }
        }

        /// <summary>
        /// This overload adds no names and reports success.
        /// </summary>
        public bool ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames, List<short> sheetIndexes) { return true; }

        /// <summary>
        /// Passes the stored array through, which is null when none were read; the setter ignores
        /// themeColors and indexedRgbColors.
        /// </summary>
        public bool ExcelGetConditionalFormats(short sheet, out CT_ConditionalFormatting[] cfCF) { cfCF = Of(sheet).ConditionalFormats; return true; }
        public bool ExcelSetConditionalFormat(short sheet, CT_ConditionalFormatting[] cfCF, ArrayList themeColors, CT_RgbColor[] indexedRgbColors) { Of(sheet).ConditionalFormats = cfCF; return true; }

        public new bool ExcelGetIteration(short sheet, ref short iteration) { iteration = Iteration; return true; }
        /// <summary>
        /// IterationCount is narrowed to short; the default of 100 fits.
        /// </summary>
        public new bool ExcelGetCalcCount(short sheet, ref short count) { count = (short)IterationCount; return true; }
        public new bool ExcelGetDelta(short sheet, ref double delta) { delta = Delta; return true; }
        public new bool ExcelSetIteration(short sheet, short iteration) { Iteration = iteration; return true; }
        public new bool ExcelSetCalcCount(short sheet, int iterations) { IterationCount = iterations; return true; }
        public new bool ExcelSetDelta(short sheet, double delta) { Delta = delta; return true; }
        /// <summary>
        /// CalcMode and Date1904 are stored but answered by no getter here.
        /// </summary>
        public new bool ExcelSetCalcMode(short sheet, short calcMode) { CalcMode = calcMode; return true; }
        public new bool ExcelSet1904(bool is1904) { Date1904 = is1904; return true; }

        // Sparklines: the groups read are kept in the form they are written in.
        public bool ExcelGetSparklineGroups(short sheet, out CT_SparklineGroups group) { group = Of(sheet).Sparklines; return group != null; }

        /// <summary>
        /// Keeps only the series colour, formula, line weight, type, markers and high flag; the
        /// other colours, axis settings and flags are dropped. A typeIndex of 0 maps to column, 1
        /// to line and any other value to stacked. The new group gets an empty Sparkline array so
        /// ExcelAddSparkline can append to it, and the sheet's group list is made on the first
        /// call.
        /// </summary>
        public bool ExcelAddSparklineGroup(short sheet, Color colorSeries, Color colorNegative, Color colorAxis, Color colorMarkers, Color colorFirst, Color colorLast, Color colorHigh, Color colorLow,
            string formula, double manualMax, double manualMin, double lineWeight, short typeIndex, bool dateAxis, short displayEmptyCellsAs, bool markers, bool high, bool low, bool first, bool last, bool negative,
            bool displayXAxis, bool displayHidden, short minAxisType, short maxAxisType, bool rightToLeft)
        {
            CT_SparklineGroup group = new CT_SparklineGroup();
            group.SeriesColor = ExcelXMLHelpers.GetCT_ColorByColor(colorSeries);
            group.Formula = formula;
            group.LineWeight = lineWeight;
            group.Type = typeIndex == 0 ? ST_SparklineType.column : typeIndex == 1 ? ST_SparklineType.line : ST_SparklineType.stacked;
            group.Markers = markers;
            group.High = high;
            group.Sparklines = new CT_Sparklines { Sparkline = new CT_Sparkline[0] };
            CT_SparklineGroups groups = Of(sheet).Sparklines ?? (Of(sheet).Sparklines = new CT_SparklineGroups { sparklineGroup = new CT_SparklineGroup[0] });
            groups.sparklineGroup = Append(groups.sparklineGroup, group);
            return true;
        }

        /// <summary>
        /// The group index must name a group already added to this sheet, so ExcelAddSparklineGroup
        /// has to come first; otherwise the null Sparklines or the array index lookup throws.
        /// </summary>
        public bool ExcelAddSparkline(short sheet, int sparklineGroupIndex, string formula, string location)
        {
            CT_Sparklines sparklines = Of(sheet).Sparklines.sparklineGroup[sparklineGroupIndex].Sparklines;
            sparklines.Sparkline = Append(sparklines.Sparkline, new CT_Sparkline { Formula = formula, ReferenceSequence = location });
            return true;
        }

        /// <summary>
        /// Copies into a new array one element longer and puts the item last: two items become
        /// three with the new one at index 2, and an empty array becomes a one-item array.
        /// </summary>
        private static T[] Append<T>(T[] items, T item)
        {
            T[] result = new T[items.Length + 1];
            items.CopyTo(result, 0);
            result[items.Length] = item;
            return result;
        }

        // Pictures
        public new bool ExcelGetShapes(short sheet, List<CT_AbsoluteAnchor> absoluteAnchorList, List<CT_OneCellAnchor> oneCellAnchorList, List<CT_TwoCellAnchor> twoCellAnchorList, List<Blip> blips)
        {
            if (Of(sheet).Drawing != null && Of(sheet).Drawing.twoCellAnchor != null)
                twoCellAnchorList.AddRange(Of(sheet).Drawing.twoCellAnchor);
            blips.AddRange(Of(sheet).Pictures);
            return true;
        }

        /// <summary>
        /// Keeps the drawing and the reader's blip list object; themes are dropped.
        /// </summary>
        public new bool ExcelSetShapes(short sheet, CT_OfficeStyleSheet themes, CT_Drawing1 drawing, List<Blip> blips)
        {
            Of(sheet).Drawing = drawing;
            Of(sheet).Pictures = blips;
            return true;
        }

        // Callbacks of the newer interfaces the tests do not look at.
        public double ExcelGetBasedIndexPosition(short sheet, int index, int offsetIndex, bool isRowOffset) { return 0; }
        /// <summary>
        /// The error text is returned as the value itself.
        /// </summary>
        public object GetErrorValue(string errorText) { return errorText; }
        public void SetSheetViewColumnCount(int sheetIndex, int columnCount) { }
        public bool ExcelAddPictShape(short sheet, ExcelPictShape shape) { return true; }
        /// <summary>
        /// Answers no picture shapes, and ExcelAddPictShape keeps none.
        /// </summary>
        public ExcelPictShape[] ExcelGetPictShape(short sheet) { return null; }
    }
}
