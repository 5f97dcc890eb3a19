using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The settings of the workbook and its sheets that the host gives beside the cells: workbook
    /// and sheet protection, page setup and page breaks, conditional formats, data validation,
    /// split panes, tab colour, outline summary direction and autofilter.
    /// </summary>
    internal partial class BiffWriter
    {
        /// <summary>The autofilter range of each sheet written (first row, last row, first column, last column), named _FilterDatabase in the globals.</summary>
        private readonly Dictionary<short, int[]> autoFilterRanges = new Dictionary<short, int[]>();

        /// <summary>The id of the next CONDFMT record.</summary>
        private ushort conditionalFormatId;

        /// <summary>
        /// The 16-bit password hash of a legacy password as the host keeps it (the two bytes of its
        /// hexadecimal form, high byte first); 0 for none.
        /// </summary>
        private static int PasswordKey(byte[] password)
        {
            return password == null || password.Length < 2 ? 0 : (password[0] << 8) | password[1];
        }

        /// <summary>WINDOWPROTECT, PROTECT and PASSWORD of the workbook, from a host that protects its workbook.</summary>
        private void WriteWorkbookProtection(MemoryStream ms)
        {
            byte[] password = null, revisionsPassword = null;
            bool lockStructure = false, lockWindows = false, lockRevision = false;
            IProtectionSupport protection = Host as IProtectionSupport;
            if (protection != null)
                protection.ExcelGetWorkbookProtection(ref password, ref revisionsPassword, ref lockStructure, ref lockWindows, ref lockRevision);
            BiffWriter2.WriteStructureTo(new WindowProtect { fLockWn = lockWindows }, ms);
            BiffWriter2.WriteStructureTo(new Protect { fLock = lockStructure }, ms);
            BiffWriter2.WriteStructureTo(new Password { wPassword = PasswordKey(password) }, ms);
        }

        /// <summary>
        /// PROTECT, SCENPROTECT, OBJPROTECT and PASSWORD of a protected sheet: whether objects and
        /// scenarios are locked and the password come from a host that protects its sheets.
        /// </summary>
        private void WriteSheetProtection(short sheet, MemoryStream ms)
        {
            bool isProtected = false;
            if (!Host.ExcelGetProtect(sheet, ref isProtected) || !isProtected)
                return;
            byte[] password = null;
            bool locked = true, objects = false, scenarios = false, formatCells = false, formatColumns = false, formatRows = false;
            bool insertColumns = false, insertRows = false, insertHyperlinks = false, deleteColumns = false, deleteRows = false;
            bool selectLocked = false, sort = false, autoFilter = false, pivotTables = false, selectUnlocked = false;
            IProtectionSupport protection = Host as IProtectionSupport;
            if (protection != null)
                protection.ExcelGetSheetViewProtection(sheet, ref password, ref locked, ref objects, ref scenarios, ref formatCells, ref formatColumns, ref formatRows,
                    ref insertColumns, ref insertRows, ref insertHyperlinks, ref deleteColumns, ref deleteRows, ref selectLocked, ref sort, ref autoFilter, ref pivotTables, ref selectUnlocked);
            BiffWriter2.WriteStructureTo(new Protect { fLock = true }, ms);
            BiffWriter2.WriteStructureTo(new ScenarioProtect { fScenProtect = scenarios }, ms);
            BiffWriter2.WriteStructureTo(new ObjProtect { fLockObj = objects }, ms);
            int key = PasswordKey(password);
            if (key != 0)
                BiffWriter2.WriteStructureTo(new Password { wPassword = key }, ms);
        }

        /// <summary>
        /// The page setup of a sheet from a host that gives it (SETUP), with whether the sheet is
        /// fitted to its pages (WSBOOL); null for a host that gives none.
        /// </summary>
        private Setup GetPageSetup(short sheet, out bool fitToPage)
        {
            fitToPage = false;
            JalneFenXml host = Host as JalneFenXml;
            short paperSize = 0, scale = 100, pageStart = 1, fitWidth = 1, fitHeight = 1, resolution = 600, verticalResolution = 600, copies = 1;
            bool leftToRight = false, portrait = true, noPls = false, noColor = false, draft = false, noOrient = false, usePage = false;
            byte notes = 0;
            double headerMargin = 0.5, footerMargin = 0.5;
            if (host == null || !host.ExcelGetPageSetup(sheet, ref paperSize, ref scale, ref pageStart, ref fitWidth, ref fitHeight, ref leftToRight, ref portrait, ref noPls,
                ref noColor, ref draft, ref notes, ref noOrient, ref usePage, ref resolution, ref verticalResolution, ref headerMargin, ref footerMargin, ref copies, ref fitToPage))
                return null;
            return new Setup
            {
                paperSize = paperSize, scale = scale, pageStart = pageStart, fitWidth = fitWidth, fitHeight = fitHeight,
                leftToRight = leftToRight, isPortrait = portrait, noPls = noPls, noColor = noColor, draft = draft,
                notes = notes != 0, endNote = notes == 2, noOrient = noOrient, usePage = usePage,
                iRes = resolution, iVRes = verticalResolution, numHdr = headerMargin, numFtr = footerMargin, copies = copies
            };
        }

        /// <summary>Whether the outline summary rows of a sheet sit below their groups and the summary columns right of theirs (both, for a host that does not say).</summary>
        private void GetSummaryDirection(short sheet, WsBool wsBool)
        {
            bool rowSumsBelow, colSumsRight;
            JalneFenRangeGroupSupport groups = Host as JalneFenRangeGroupSupport;
            if (groups == null || !groups.ExcelGetRangeGroupOption(sheet, out rowSumsBelow, out colSumsRight))
                rowSumsBelow = colSumsRight = true;
            wsBool.fRowSumsBelow = rowSumsBelow;
            wsBool.fColSumsRight = colSumsRight;
        }

        /// <summary>HORIZONTALPAGEBREAKS and VERTICALPAGEBREAKS: the rows and columns before which the host breaks the pages of a sheet.</summary>
        private void WritePageBreaks(short sheet, MemoryStream ms)
        {
            ArrayList rows = new ArrayList();
            if (Host.ExcelGetRowPageBreaks(sheet, rows) && rows.Count > 0)
                WriteRecord(ms, BiffRec.HORIZONTALPAGEBREAKS, w => WriteBreaks(w, rows, ColumnLimit));
            ArrayList columns = new ArrayList();
            if (Host.ExcelGetColumnPageBreaks(sheet, columns) && columns.Count > 0)
                WriteRecord(ms, BiffRec.VERTICALPAGEBREAKS, w => WriteBreaks(w, columns, 0xFFFF));
        }

        /// <summary>The breaks of a page break record, each across the whole other axis (0 to last).</summary>
        private static void WriteBreaks(BinaryWriter w, ArrayList breaks, int last)
        {
            w.Write((ushort)breaks.Count);
            foreach (object index in breaks)
            {
                w.Write((ushort)Convert.ToInt32(index));
                w.Write((ushort)0);
                w.Write((ushort)last);
            }
        }

        /// <summary>The PANE of a sheet split (not frozen) where the host splits it: the split position in twips, the top row and left column of the other panes and the active pane.</summary>
        private void WriteSplitPane(short sheet, MemoryStream ms)
        {
            int x = 0, y = 0, topRow = 0, leftColumn = 0, activePane = 3;
            if (!Host.ExcelGetPane(sheet, ref x, ref y, ref topRow, ref leftColumn, ref activePane) || (x <= 0 && y <= 0))
                return;
            WriteRecord(ms, BiffRec.PANE, w =>
            {
                w.Write((ushort)x);
                w.Write((ushort)y);
                w.Write((ushort)topRow);
                w.Write((ushort)leftColumn);
                w.Write((ushort)activePane);
            });
        }

        /// <summary>The SHEETEXT of a sheet the host gives a tab colour.</summary>
        private void WriteTabColor(short sheet, MemoryStream ms)
        {
            Color color;
            if (Host.ExcelGetSheetTabColor(sheet, out color) && !color.IsEmpty)
                BiffWriter2.WriteStructureTo(new SheetExt { frtHeader = new FrtHeader { rt = (ushort)BiffRec.SHEETEXT, grbitFrt = new FrtFlags() }, cb = 0x14, TabColor = color }, ms);
        }

        /// <summary>
        /// FILTERMODE (when rows are filtered out), AUTOFILTERINFO and an AUTOFILTER record for
        /// each column the host filters by a string, of the autofilter of a sheet; its range is
        /// kept for the _FilterDatabase name.
        /// </summary>
        private void WriteAutoFilter(short sheet, MemoryStream ms)
        {
            JalneFenXml host = Host as JalneFenXml;
            int startColumn = -1, endColumn = -1, startRow = -1, endRow = -1;
            ArrayList criteria = null;
            Hashtable filteredOut = null;
            if (host == null || !host.ExcelGetAutoFilter(sheet, ref startColumn, ref endColumn, ref startRow, ref endRow, ref criteria, ref filteredOut)
                || startColumn < 0 || endColumn < startColumn || startRow < 0 || endRow < startRow)
                return;
            autoFilterRanges[sheet] = new int[] { startRow, endRow, startColumn, endColumn };
            if (filteredOut != null && filteredOut.Count > 0)
                WriteRecord(ms, BiffRec.FILTERMODE, w => { });
            WriteRecord(ms, BiffRec.AUTOFILTERINFO, w => w.Write((ushort)(endColumn - startColumn + 1)));
            for (int i = 0; criteria != null && i < criteria.Count; i++)
            {
                string text = criteria[i] as string;
                if (string.IsNullOrEmpty(text))
                    continue;
                ushort entry = (ushort)i;
                WriteRecord(ms, BiffRec.AUTOFILTER, w =>
                {
                    w.Write(entry);
                    w.Write((ushort)0x0004);
                    // The first condition: the column equals the string; the second is unused.
                    w.Write((byte)0x06);
                    w.Write((byte)0x02);
                    w.Write(0);
                    w.Write((byte)text.Length);
                    w.Write((byte)1);
                    w.Write((ushort)0);
                    w.Write(new byte[10]);
                    XLUnicodeStringNoCch value = new XLUnicodeStringNoCch { fHighByte = BiffWriter2.NeedsUnicode(text) ? 1 : 0 };
                    value.Text = text;
                    value.Write(w);
                });
            }
        }

        /// <summary>
        /// Adds the hidden built-in _FilterDatabase name of each sheet with an autofilter, its
        /// range referenced through an XTI of this workbook's supporting book.
        /// </summary>
        private void AddFilterDatabaseNames(List<Lbl> names, List<SupBookBiff8Structure> supBooks, ExternSheet externSheet)
        {
            foreach (KeyValuePair<short, int[]> filter in autoFilterRanges)
            {
                SupBookBiff8Structure internalBook = CreateInternalSupBook();
                int book = FindSupBook(internalBook, supBooks);
                if (book == -1)
                {
                    supBooks.Add(internalBook);
                    book = supBooks.Count - 1;
                }
                short sheet = MapSheetIndex(filter.Key);
                int xti = FindXti((ushort)book, sheet, sheet, externSheet.rgXTI);
                if (xti == -1)
                {
                    externSheet.AddXti(CreateXti((ushort)book, sheet, sheet));
                    xti = externSheet.rgXTI.Length - 1;
                }
                MemoryStream area = new MemoryStream();
                BinaryWriter w = new BinaryWriter(area);
                w.Write((byte)0x3B);
                w.Write((ushort)xti);
                w.Write((ushort)filter.Value[0]);
                w.Write((ushort)filter.Value[1]);
                w.Write((ushort)filter.Value[2]);
                w.Write((ushort)filter.Value[3]);
                Lbl name = new Lbl();
                name.fHidden = true;
                name.fBuiltin = true;
                name.cch = 1;
                name.Name = new XLUnicodeStringNoCch { cch = 1, rgb = new byte[] { 0x0D } };
                name.itab = (ushort)(sheet + 1);
                name.rgce = area.ToArray();
                name.cce = (ushort)name.rgce.Length;
                names.Add(name);
            }
        }

        /// <summary>
        /// A CONDFMT record and its CF records for each range the host gives conditional formats:
        /// ranges with the same bounds share one, then each range is written cell by cell.
        /// </summary>
        private void WriteConditionalFormats(short sheet, MemoryStream ms)
        {
            int[] rows = null, columns = null;
            ArrayList[] formats = null, firstConditions = null, lastConditions = null, operators = null;
            if (!Host.ExcelGetConditionalFormats(sheet, ref rows, ref columns, ref formats, ref firstConditions, ref lastConditions, ref operators)
                || formats == null || formats.Length == 0)
                return;
            MergeIdenticalBlocks(ref rows, ref columns, ref formats, ref firstConditions, ref lastConditions, ref operators);
            ExpandRangeBlocks(ref rows, ref columns, ref formats, ref firstConditions, ref lastConditions, ref operators);
            for (int i = 0; i < formats.Length; i++)
            {
                byte[] range = new byte[8];
                for (int n = 0; n < 4; n++)
                    BitConverter.GetBytes((ushort)(n < 2 ? rows[2 * i + n] : columns[2 * i + n - 2])).CopyTo(range, 2 * n);
                int count = formats[i].Count;
                ushort id = conditionalFormatId++;
                WriteRecord(ms, BiffRec.CONDFMT, w =>
                {
                    // The number of CF records, the id, the bounds of the range and the range itself.
                    w.Write((ushort)count);
                    w.Write((ushort)(id << 1));
                    w.Write(range);
                    w.Write((ushort)1);
                    w.Write(range);
                });
                for (int j = 0; j < count; j++)
                    WriteConditionalFormat(ms, (JalneFenXF)formats[i][j], Tokens(firstConditions[i][j]), Tokens(lastConditions[i][j]), Convert.ToInt32(operators[i][j]));
            }
        }

        /// <summary>The token bytes of a condition the host converted (element 0 of its list); none for no condition.</summary>
        private static byte[] Tokens(object condition)
        {
            ArrayList list = condition as ArrayList;
            return list != null && list.Count > 0 ? (byte[])list[0] : new byte[0];
        }

        /// <summary>
        /// A CF record: a comparison of the cell value (operators 1 to 8: between, not between,
        /// equal, not equal, greater, less, greater or equal, less or equal) or a formula (0), and
        /// the font, borders and fill of its format.
        /// </summary>
        private void WriteConditionalFormat(MemoryStream ms, JalneFenXF xf, byte[] first, byte[] last, int comparison)
        {
            bool hasFont = xf.Font != null || !xf.ForeColor.IsEmpty;
            bool hasBorder = xf.BorderSet;
            bool hasFill = xf.IsBackSet && !xf.BackForeColor.IsEmpty && xf.BackForeColor != Color.Transparent;
            // Each part left out is marked unchanged: alignment, protection, number format and,
            // where the format has none, the borders and fill.
            uint flags = 0x003FF | 0x0C000 | 0x80000 | 0x100000 | 0x80000000;
            flags |= hasBorder ? 0 : 0x3C00u;
            flags |= hasFill ? 0 : 0x70000u;
            flags |= (hasFont ? 0x04000000u : 0) | (hasBorder ? 0x10000000u : 0) | (hasFill ? 0x20000000u : 0);
            WriteRecord(ms, BiffRec.CF, w =>
            {
                w.Write((byte)(comparison == 0 ? 2 : 1));
                w.Write((byte)comparison);
                w.Write((ushort)first.Length);
                w.Write((ushort)last.Length);
                w.Write(flags);
                w.Write((ushort)0);
                if (hasFont)
                    WriteConditionalFont(w, xf);
                if (hasBorder)
                {
                    int[] styles = xf.GetBorderStyle();
                    Color[] colors = xf.GetBorderColor();
                    int left = BorderStyleAt(styles, LineType.Left), right = BorderStyleAt(styles, LineType.Right);
                    int top = BorderStyleAt(styles, LineType.Top), bottom = BorderStyleAt(styles, LineType.Bottom);
                    w.Write((ushort)(left | (right << 4) | (top << 8) | (bottom << 12)));
                    w.Write((uint)(BorderColorAt(colors, LineType.Left, left) | (BorderColorAt(colors, LineType.Right, right) << 7)
                        | (BorderColorAt(colors, LineType.Top, top) << 16) | (BorderColorAt(colors, LineType.Bottom, bottom) << 23)));
                    w.Write((ushort)0);
                }
                if (hasFill)
                {
                    int color = ColorPalette.GetColorIndex(xf.BackForeColor, ColorPalette.SystemBackground) & 0x7F;
                    w.Write((ushort)(1 << 10));
                    w.Write((ushort)(color | (color << 7)));
                }
                w.Write(first);
                w.Write(last);
            });
        }

        /// <summary>
        /// The font part of a conditional format: no name or height of its own, the style, weight
        /// and underline of its font (when it has one) and its colour (when it has one).
        /// </summary>
        private static void WriteConditionalFont(BinaryWriter w, JalneFenXF xf)
        {
            Font font = xf.Font;
            w.Write(new byte[64]);
            w.Write(-1);
            w.Write(font == null ? 0 : (font.Italic ? 0x02 : 0) | (font.Strikeout ? 0x80 : 0));
            w.Write((ushort)(font != null && font.Bold ? 700 : 400));
            w.Write((ushort)0);
            w.Write((byte)(font != null && font.Underline ? 1 : 0));
            w.Write(new byte[3]);
            w.Write(xf.ForeColor.IsEmpty ? -1 : ColorPalette.GetColorIndex(xf.ForeColor, ColorPalette.FontAutomatic));
            w.Write(0);
            w.Write(font == null ? 0x82 : 0);
            w.Write(1);
            w.Write(font == null ? 1 : 0);
            w.Write(font == null ? 1 : 0);
            w.Write(0);
            w.Write(0);
            w.Write(0);
            w.Write((ushort)1);
        }

        /// <summary>
        /// DVAL and a DV record for each list the host gives its cells: the items as an explicit
        /// list (at most 255 characters in all), the ranges it applies to, and an error alert
        /// unless the list is editable.
        /// </summary>
        private void WriteValidation(short sheet, MemoryStream ms)
        {
            JalneFenBiffWrite2 host = Host as JalneFenBiffWrite2;
            ArrayList items = new ArrayList(), rows = new ArrayList(), columns = new ArrayList(), editable = new ArrayList();
            if (host == null)
                return;
            host.ExcelGetValidationData(sheet, items, rows, columns, editable);
            List<int> lists = new List<int>();
            for (int i = 0; i < items.Count; i++)
            {
                if (string.Join("\0", (string[])items[i]).Length <= 255)
                    lists.Add(i);
            }
            if (lists.Count == 0)
                return;
            WriteRecord(ms, BiffRec.DVAL, w =>
            {
                w.Write((ushort)0);
                w.Write(0);
                w.Write(0);
                w.Write(-1);
                w.Write(lists.Count);
            });
            foreach (int i in lists)
            {
                string list = string.Join("\0", (string[])items[i]);
                ArrayList rowRanges = (ArrayList)rows[i], columnRanges = (ArrayList)columns[i];
                bool isEditable = i < editable.Count && (bool)editable[i];
                WriteRecord(ms, BiffRec.DV, w =>
                {
                    // A list (3) of explicit strings (0x80) that allows blanks (0x100), with its
                    // input message (0x40000) and error alert (0x80000).
                    w.Write((uint)(0x03 | 0x80 | 0x100 | 0x40000 | (isEditable ? 0 : 0x80000)));
                    // No prompt or error titles and texts: each one empty character.
                    for (int s = 0; s < 4; s++)
                    {
                        w.Write((ushort)1);
                        w.Write((ushort)0);
                    }
                    bool unicode = BiffWriter2.NeedsUnicode(list);
                    MemoryStream text = new MemoryStream();
                    BiffWriter2.WriteStringToStreamRef(list, text, 1, ref unicode);
                    w.Write((ushort)(text.Length + 1));
                    w.Write((ushort)0);
                    w.Write((byte)0x17);
                    w.Write(text.ToArray());
                    w.Write((ushort)0);
                    w.Write((ushort)0);
                    w.Write((ushort)rowRanges.Count);
                    for (int r = 0; r < rowRanges.Count; r++)
                    {
                        object[] rowRange = (object[])rowRanges[r], columnRange = (object[])columnRanges[r];
                        w.Write((ushort)Convert.ToInt32(rowRange[0]));
                        w.Write((ushort)Convert.ToInt32(rowRange[1]));
                        w.Write((ushort)Convert.ToInt32(columnRange[0]));
                        w.Write((ushort)Convert.ToInt32(columnRange[1]));
                    }
                });
            }
        }
    }
}
