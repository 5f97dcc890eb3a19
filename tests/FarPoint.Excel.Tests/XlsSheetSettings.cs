/*
 * Round-trips sheet and workbook settings through the binary writer and reader. SettingsHost
 * answers the writer's callbacks from its public fields, and on open the reader's callbacks set
 * those same fields. Each test fills one host, saves it as .xls with no flags, opens the file into
 * a second host and compares fields. Conditional formats and validation lists are the exception:
 * they are read into ReadRules and ReadLists, one entry per cell, instead of going back into the
 * fields they were written from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>
    /// The settings of a sheet and its workbook that the grid gives the binary writer beside its
    /// cells, saved as .xls and opened again through the host's callbacks.
    /// </summary>
    public class XlsSheetSettings
    {
        /// <summary>A rule read back: the cell, operator, first condition and format of one CF record.</summary>
        public class Rule
        {
            /// <summary>
            /// Operator holds the condition byte passed to ExcelSetConditionalFormat, Condition
            /// holds its first operand, and Fill holds the back colour of the format read with the
            /// rule. Row and Column hold a single cell, because each call is expected to carry one
            /// range.
            /// </summary>
            public int Row, Column, Operator;
            public byte[] Condition;
            public FontStyle FontStyle;
            public Color Fill;
        }

        /// <summary>
        /// A host that gives the settings of its one sheet from its fields and sets its fields from
        /// what it reads (the rules and lists read are kept apart, one a cell).
        /// </summary>
        private class SettingsHost : WorkbookHost, JalneFenBiffWrite2, JalneFenXml, IProtectionSupport, JalneFenRangeGroupSupport, JalneFenBiffRead
        {
            /// <summary>
            /// These fields serve as the source for the writer's callbacks and as the target of the
            /// reader's. The initial values (Scale 100, portrait, header margin 0.5, frozen panes,
            /// sums below and right) are what a host holds when a test leaves them unset.
            /// </summary>
            public bool Protected, ObjectsLocked, ScenariosLocked, LockStructure, LockWindows;
            public byte[] SheetPassword, WorkbookPassword;
            public short PaperSize, Scale = 100, FitWidth, FitHeight;
            public bool Portrait = true, FitToPage;
            public double HeaderMargin = 0.5;
            /// <summary>
            /// Both break lists start as empty arrays rather than null, so AddRange in the getters
            /// never receives null.
            /// </summary>
            public int[] RowBreaks = new int[0], ColumnBreaks = new int[0];
            /// <summary>
            /// RuleRows and RuleColumns hold one first/last pair per range. A null RuleFormats
            /// means the sheet has no conditional formats.
            /// </summary>
            public int[] RuleRows, RuleColumns;
            public ArrayList[] RuleFormats, RuleConditions, RuleOperators;
            /// <summary>
            /// ListItems[i] goes with ListRanges[i]. Each range is {firstRow, lastRow, firstColumn,
            /// lastColumn}, as ExcelGetValidationData reads it.
            /// </summary>
            public List<string[]> ListItems = new List<string[]>();
            public List<int[]> ListRanges = new List<int[]>();
            /// <summary>
            /// Split holds x, y, topRow, leftColumn and activePane in that order, both when written
            /// and as set by ExcelSetPane.
            /// </summary>
            public int[] Split = new int[5];
            public bool Frozen = true;
            public Color TabColor = Color.Empty;
            public bool RowSumsBelow = true, ColumnSumsRight = true;
            public int[] FilterArea;
            public ArrayList FilterCriteria;
            public List<Rule> ReadRules = new List<Rule>();
            /// <summary>
            /// Keyed by Point(column, row) of the first cell of each validation range read.
            /// </summary>
            public Dictionary<Point, string[]> ReadLists = new Dictionary<Point, string[]>();

            public SettingsHost()
            {
                // Every host starts with the sheet "Plan" holding one text cell, so the writer has
                // a sheet to write. SaveAndOpen removes it from the reading host.
                AddSheet("Plan")[0, 0].Value = "Item";
            }

            bool JalneFenBiffWrite.ExcelGetProtect(short sheetIndex, ref bool isProtected) { isProtected = Protected; return true; }
            /// <summary>
            /// An empty TabColor returns false, so no tab colour is given for the sheet.
            /// </summary>
            bool JalneFenBiffWrite.ExcelGetSheetTabColor(short sheetIndex, out Color color) { color = TabColor; return !color.IsEmpty; }
            bool JalneFenBiffWrite.ExcelGetRowPageBreaks(short sheetIndex, ArrayList pageBreaks) { pageBreaks.AddRange(RowBreaks); return true; }
            bool JalneFenBiffWrite.ExcelGetColumnPageBreaks(short sheetIndex, ArrayList pageBreaks) { pageBreaks.AddRange(ColumnBreaks); return true; }

            bool JalneFenBiffWrite.ExcelGetPane(short sheetIndex, ref int x, ref int y, ref int topRow, ref int leftColumn, ref int activePane)
            {
                x = Split[0]; y = Split[1]; topRow = Split[2]; leftColumn = Split[3]; activePane = Split[4];
                return true;
            }

            bool JalneFenBiffWrite.ExcelGetConditionalFormats(short sheetIndex, ref int[] rows, ref int[] columns, ref ArrayList[] formats, ref ArrayList[] firstConditions, ref ArrayList[] lastConditions, ref ArrayList[] operators)
            {
                rows = RuleRows; columns = RuleColumns; formats = RuleFormats; firstConditions = RuleConditions; operators = RuleOperators;
                // lastConditions gets, for each rule, a list of as many nulls as that rule has
                // formats, so no rule has a second operand.
                lastConditions = RuleFormats == null ? null : RuleFormats.Select(f => new ArrayList(new object[f.Count])).ToArray();
                // Without rules, every output is null and the call returns false.
                return RuleFormats != null;
            }

            /// <summary>
            /// Gives no defined names but still returns true.
            /// </summary>
            bool JalneFenBiffWrite2.ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames, List<short> sheetIndexes) { return true; }

            void JalneFenBiffWrite2.ExcelGetValidationData(int sheetIndex, ArrayList items, ArrayList rows, ArrayList columns, ArrayList editable)
            {
                for (int i = 0; i < ListItems.Count; i++)
                {
                    items.Add(ListItems[i]);
                    // Each list is written as one validation with a single row span and a single
                    // column span, not editable.
                    rows.Add(new ArrayList { new object[] { ListRanges[i][0], ListRanges[i][1] } });
                    columns.Add(new ArrayList { new object[] { ListRanges[i][2], ListRanges[i][3] } });
                    editable.Add(false);
                }
            }

            bool JalneFenXml.ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight, ref bool leftToRight, ref bool isPortrait, ref bool noPls, ref bool noColor, ref bool draft, ref byte notes, ref bool noOrient, ref bool usePage, ref short printRes, ref short vertPrintRes, ref double numHdr, ref double numFtr, ref short copies, ref bool fitToPage)
            {
                // Only the fields this host keeps are set. The other ref parameters stay as the
                // writer passed them.
                paperSize = PaperSize; scale = Scale; fitWidth = FitWidth; fitHeight = FitHeight; isPortrait = Portrait; numHdr = HeaderMargin; fitToPage = FitToPage;
                return true;
            }

            bool JalneFenXml.ExcelGetAutoFilter(short sheet, ref int startColumn, ref int endColumn, ref int startRow, ref int endRow, ref ArrayList filterStringList, ref Hashtable filterOutRows)
            {
                // FilterArea is {startColumn, endColumn, startRow, endRow}; null means the sheet
                // has no auto filter.
                if (FilterArea == null)
                    return false;
                startColumn = FilterArea[0]; endColumn = FilterArea[1]; startRow = FilterArea[2]; endRow = FilterArea[3];
                filterStringList = FilterCriteria;
                // filterOutRows gets a single entry, 4 mapped to 4.
                filterOutRows = new Hashtable { { 4, 4 } };
                return true;
            }

            bool JalneFenXml.ExcelSetAutoFilter(short sheet, int startColumn, int endColumn, int startRow, int endRow, ArrayList filterString)
            {
                // Stored in the same order ExcelGetAutoFilter reads it, so the test compares the
                // arrays directly.
                FilterArea = new[] { startColumn, endColumn, startRow, endRow };
                FilterCriteria = filterString;
                return true;
            }

            bool IProtectionSupport.ExcelGetWorkbookProtection(ref byte[] workbookPassword, ref byte[] revisionsPassword, ref bool lockStructure, ref bool lockWindows, ref bool lockRevision)
            {
                // The revisions password and lockRevision stay as passed.
                workbookPassword = WorkbookPassword; lockStructure = LockStructure; lockWindows = LockWindows;
                return true;
            }

            bool IProtectionSupport.ExcelSetWorkbookProtection(byte[] workbookPassword, byte[] revisionsPassword, bool lockStructure, bool lockWindows, bool lockRevision)
            {
                WorkbookPassword = workbookPassword; LockStructure = lockStructure; LockWindows = lockWindows;
                return true;
            }

            bool IProtectionSupport.ExcelGetSheetViewProtection(short sheetIndex, ref byte[] password, ref bool sheet, ref bool objects, ref bool scenarios, ref bool formatCells, ref bool formatColumns, ref bool formatRows, ref bool insertColumns, ref bool insertRows, ref bool insertHyperlinks, ref bool deleteColumns, ref bool deleteRows, ref bool selectLockedCells, ref bool sort, ref bool autoFilter, ref bool pivotTables, ref bool selectUnlockedCells)
            {
                // The return value follows Protected, so an unprotected sheet gives no view
                // protection at all. Only the sheet, objects and scenarios flags come from fields.
                password = SheetPassword; sheet = Protected; objects = ObjectsLocked; scenarios = ScenariosLocked;
                return Protected;
            }

            bool IProtectionSupport.ExcelSetSheetViewProtection(short sheetIndex, byte[] password, bool sheet, bool objects, bool scenarios, bool formatCells, bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns, bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells)
            {
                SheetPassword = password; Protected = sheet; ObjectsLocked = objects; ScenariosLocked = scenarios;
                return true;
            }

            /// <summary>
            /// Both properties report the same fields that the workbook protection callbacks read
            /// and write.
            /// </summary>
            bool IProtectionSupport.IsProtectedWorkbookStructure { get { return LockStructure; } }
            bool IProtectionSupport.IsProtectedWorkbookWindow { get { return LockWindows; } }
            /// <summary>
            /// The hashed structure getter and setter both return false, so workbook protection
            /// travels only through the byte-array password callbacks above.
            /// </summary>
            bool IProtectionSupport.ExcelSetWorkbookProtectedStructure(byte[] hashValue, byte[] saltValue, uint spinCount, bool lockStructure, string algorithmName) { return false; }
            bool IProtectionSupport.ExcelGetWorkbookProtectedStructure(ref byte[] hashValue, ref byte[] saltValue, ref uint spinCount, ref bool lockStructure, ref string algorithmName) { return false; }

            bool JalneFenRangeGroupSupport.ExcelGetRangeGroupOption(short sheet, out bool fRowSumsBelow, out bool fColSumsRight)
            {
                fRowSumsBelow = RowSumsBelow; fColSumsRight = ColumnSumsRight;
                return true;
            }

            bool JalneFenRangeGroupSupport.ExcelSetRangeGroupButton(short sheet, bool SummaryRowBelow, bool SummaryColumnRight)
            {
                RowSumsBelow = SummaryRowBelow; ColumnSumsRight = SummaryColumnRight;
                return true;
            }

            bool JalneFenBiffRead.ExcelSetPageSetup(short sheetIndex, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool portrait, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, short horizontalResolution, short verticalResolution, double headerMargin, double footerMargin, short copies)
            {
                // ExcelSetPageSetup has no fit-to-page parameter, so FitToPage is not set on read.
                // The tests check FitWidth and FitHeight instead.
                PaperSize = paperSize; Scale = scale; FitWidth = fitWidth; FitHeight = fitHeight; Portrait = portrait; HeaderMargin = headerMargin;
                return true;
            }

            bool JalneFenBiffRead.ExcelSetRowPageBreaks(short sheetIndex, int[] pageBreaks) { RowBreaks = pageBreaks; return true; }
            bool JalneFenBiffRead.ExcelSetColumnPageBreaks(short sheetIndex, int[] pageBreaks) { ColumnBreaks = pageBreaks; return true; }

            bool JalneFenBiffRead.ExcelSetConditionalFormat(short sheetIndex, int[] firstRows, int[] lastRows, int[] firstColumns, int[] lastColumns, byte condition, JalneFenXF format, bool isFontSet, FontStyle fontStyle, int fontHeight, int backColorIndex, byte[] operand1, byte[] operand2)
            {
                // Single() holds only while each call carries exactly one range. The rule test
                // expects one call per cell and rule.
                ReadRules.Add(new Rule { Row = firstRows.Single(), Column = firstColumns.Single(), Operator = condition, Condition = operand1, FontStyle = fontStyle, Fill = format.BackForeColor });
                return true;
            }

            void JalneFenBiffRead.ExcelSetValidationData(int validationSheet, int inputSheet, ArrayList inputRanges, string[] items, ArrayList validationRanges)
            {
                // Only the first validation range is used; its object[] has the row at [0] and the
                // column at [2].
                object[] cell = (object[])validationRanges[0];
                ReadLists[new Point((int)cell[2], (int)cell[0])] = items;
            }

            bool JalneFenBiffRead.ExcelSetPane(short sheetIndex, int x, int y, int topRow, int leftColumn, int activePane, bool isFrozen)
            {
                // Rebuilt in the same order ExcelGetPane reads it.
                Split = new[] { x, y, topRow, leftColumn, activePane };
                Frozen = isFrozen;
                return true;
            }

            bool JalneFenBiffRead.ExcelSetSheetTabColor(short sheetIndex, Color color) { TabColor = color; return true; }
        }

        /// <summary>
        /// Saves the host as .xls with no flags and opens it into a fresh SettingsHost. Fields the
        /// file does not set keep the SettingsHost defaults.
        /// </summary>
        private static SettingsHost SaveAndOpen(SettingsHost host)
        {
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(host).Save(file, ExcelSaveFlags.NoFlagsSet));
            file.Position = 0;
            SettingsHost read = new SettingsHost();
            // The constructor's default sheet is removed so the reading host holds only the sheets
            // from the file.
            read.Sheets.Clear();
            Assert.True(new ExcelFileHandler(read).Open(null, file, null, -1, ExcelOpenFlags.NoFlagsSet, null));
            return read;
        }

        [Fact]
        public void SheetAndWorkbookProtectionAreKept()
        {
            // Password bytes are treated as opaque and compared byte for byte after the round
            // trip. ScenariosLocked and LockWindows stay false, to check that unset flags also
            // stay false.
            SettingsHost host = new SettingsHost { Protected = true, SheetPassword = new byte[] { 0xCC, 0x3D }, ObjectsLocked = true };
            host.LockStructure = true;
            host.WorkbookPassword = new byte[] { 0x83, 0xAF };

            SettingsHost read = SaveAndOpen(host);

            Assert.True(read.Protected);
            Assert.Equal(new byte[] { 0xCC, 0x3D }, read.SheetPassword);
            Assert.True(read.ObjectsLocked);
            Assert.False(read.ScenariosLocked);
            Assert.True(read.LockStructure);
            Assert.False(read.LockWindows);
            Assert.Equal(new byte[] { 0x83, 0xAF }, read.WorkbookPassword);
        }

        [Fact]
        public void PageSetupFitToPageAndPageBreaksAreKept()
        {
            // Each value differs from the SettingsHost default, so a setting the reader drops
            // shows as a failed assert.
            SettingsHost host = new SettingsHost { PaperSize = 9, Scale = 80, Portrait = false, FitToPage = true, FitWidth = 1, FitHeight = 2, HeaderMargin = 0.4 };
            host.RowBreaks = new[] { 10, 20 };
            host.ColumnBreaks = new[] { 4 };

            SettingsHost read = SaveAndOpen(host);

            Assert.Equal(9, read.PaperSize);
            Assert.Equal(80, read.Scale);
            Assert.False(read.Portrait);
            Assert.Equal(0.4, read.HeaderMargin);
            Assert.Equal(1, read.FitWidth);
            Assert.Equal(2, read.FitHeight);
            Assert.Equal(new[] { 10, 20 }, read.RowBreaks);
            Assert.Equal(new[] { 4 }, read.ColumnBreaks);
        }

        [Fact]
        public void ConditionalFormatsAndListsAreKeptForEachCell()
        {
            // Two rules over B1:B3 given as two ranges with the same bounds: a bold yellow
            // "greater than 10" and a formula rule (TRUE).
            ExcelXFormat greater = new ExcelXFormat { Font = new Font("Arial", 10f, FontStyle.Bold), IsBackSet = true, BackForeColor = Color.Yellow };
            ExcelXFormat formula = new ExcelXFormat { IsBackSet = true, BackForeColor = Color.Red };
            // ten and isTrue are parsed operand formulas given as raw bytes. The rules read back
            // must return them unchanged.
            byte[] ten = { 0x1E, 0x0A, 0x00 }, isTrue = { 0x1D, 0x01 };
            // RuleRows {0,2,0,2} with RuleColumns all 1 are read in pairs as two ranges, each
            // covering rows 0 to 2 of column 1. Operator 5 goes with the bold yellow format and
            // operator 0 with the red formula rule.
            SettingsHost host = new SettingsHost
            {
                RuleRows = new[] { 0, 2, 0, 2 },
                RuleColumns = new[] { 1, 1, 1, 1 },
                RuleFormats = new[] { new ArrayList { greater }, new ArrayList { formula } },
                RuleConditions = new[] { new ArrayList { new ArrayList { ten } }, new ArrayList { new ArrayList { isTrue } } },
                RuleOperators = new[] { new ArrayList { 5 }, new ArrayList { 0 } }
            };
            host.ListItems.Add(new[] { "Low", "High" });
            // The range {3,4,2,2} is rows 3 to 4 of column 2. That is two cells, each read back as
            // its own list.
            host.ListRanges.Add(new[] { 3, 4, 2, 2 });

            SettingsHost read = SaveAndOpen(host);

            // Each of rows 0, 1 and 2 must get both rules, in the order written, giving 3 cells ×
            // 2 rules = 6 rules in all.
            foreach (int row in new[] { 0, 1, 2 })
            {
                Rule[] rules = read.ReadRules.Where(r => r.Row == row && r.Column == 1).ToArray();
                Assert.Equal(2, rules.Length);
                Assert.Equal(5, rules[0].Operator);
                Assert.Equal(ten, rules[0].Condition);
                Assert.Equal(FontStyle.Bold, rules[0].FontStyle);
                Assert.Equal(Color.Yellow.ToArgb(), rules[0].Fill.ToArgb());
                Assert.Equal(0, rules[1].Operator);
                Assert.Equal(isTrue, rules[1].Condition);
                Assert.Equal(Color.Red.ToArgb(), rules[1].Fill.ToArgb());
            }
            Assert.Equal(6, read.ReadRules.Count);
            // X is column 2 and Y is rows 3 and 4. The keys are sorted by row because Dictionary
            // does not guarantee enumeration order.
            Assert.Equal(new[] { new Point(2, 3), new Point(2, 4) }, read.ReadLists.Keys.OrderBy(p => p.Y));
            Assert.All(read.ReadLists.Values, items => Assert.Equal(new[] { "Low", "High" }, items));
        }

        [Fact]
        public void SplitPanesTabColorSummaryDirectionAndAutoFilterAreKept()
        {
            // The pane is split at x 1200 and y 600, with top row 5, left column 3 and active pane
            // 0. ExcelGetPane passes no frozen flag, and the pane is expected to read back
            // unfrozen even though Frozen starts true.
            SettingsHost host = new SettingsHost { Split = new[] { 1200, 600, 5, 3, 0 }, TabColor = Color.Red, RowSumsBelow = false };
            host.FilterArea = new[] { 0, 2, 0, 9 };
            // There is one criterion per filter column, 0 to 2, with empty strings for columns
            // that have none. The reader must return them in the same positions.
            host.FilterCriteria = new ArrayList { "", "Open", "" };

            SettingsHost read = SaveAndOpen(host);

            Assert.Equal(new[] { 1200, 600, 5, 3, 0 }, read.Split);
            Assert.False(read.Frozen);
            Assert.Equal(Color.Red.ToArgb(), read.TabColor.ToArgb());
            Assert.False(read.RowSumsBelow);
            Assert.True(read.ColumnSumsRight);
            Assert.Equal(new[] { 0, 2, 0, 9 }, read.FilterArea);
            // The reader hands back an ArrayList, so it is cast to strings for the comparison.
            Assert.Equal(new[] { "", "Open", "" }, read.FilterCriteria.Cast<string>());
        }
    }
}
