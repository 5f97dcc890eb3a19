/*
 * Writes the workbook stream in two passes. First, each sheet substream goes into its own buffer.
 * Then the globals are written: FONT, XF, SST and the drawing group come from state the sheets
 * filled in, namely the font list, the shared string table and the drawing group builder. Last,
 * the stream position field of each BOUNDSHEET record is patched with the offset of its sheet's
 * BOF. WriteWorkbook must run before the globals' tables are complete, and every record, fixed or
 * built from host values, is framed by WriteRecord from a body written into a scratch buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace FarPoint.Excel
{
    /// <summary>
    /// Writes a BIFF8 workbook stream from what the host supplies: the workbook globals (window,
    /// fonts, number formats, cell formats, styles, sheet list, names, shared strings) followed by
    /// one substream per sheet (settings, column and row information, cells, window, selection,
    /// merged areas).
    /// </summary>
    internal partial class BiffWriter
    {
        /// <summary>The length of "Print_Titles", where the sheet number of such a name starts.</summary>
        private const int DateBaseMonth = 12;

        /// <summary>The last column of a BIFF8 sheet.</summary>
        internal const ushort ColumnLimit = 255;

        /// <summary>Pixels per character of the default font; column widths are counted in these.</summary>
        private const int columnWidthUnit = 8;

        /// <summary>The number of built-in cell formats written before the host's own.</summary>
        private const int BuiltInXFCount = 21;

        /// <summary>The cell format of a cell that has no format of its own.</summary>
        private const short DefaultCellXF = 15;

        /// <summary>
        /// The target stream; WriteWorkbook writes the finished workbook into it and leaves it
        /// positioned at 0.
        /// </summary>
        private readonly MemoryStream output;
        private readonly GrapeCity.Spreadsheet.Workbook spreadWorkbook;

        /// <summary>The default column width of the sheet being written, in characters.</summary>
        private short defaultColumnWidth = 8;

        /// <summary>The default row height of the sheet being written, in twips.</summary>
        private short defaultColumnFormat = 255;

        /// <summary>
        /// The encoded bytes of each distinct shared string, in index order, as AddSharedString
        /// built them for the SST.
        /// </summary>
        private ArrayList SharedStringData = new ArrayList();
        /// <summary>
        /// Maps each distinct string to its position in SharedStringData, so a repeated string
        /// reuses its entry.
        /// </summary>
        private Dictionary<string, int> sharedStringIndex = new Dictionary<string, int>();
        /// <summary>
        /// Counts every AddSharedString call, repeats included, unlike the distinct entries in
        /// SharedStringData.
        /// </summary>
        private int sharedStringTotal;

        /// <summary>The OBJ records of the shapes written, in order.</summary>
        private ArrayList objectList = new ArrayList();

        private ExcelHelper excelHelper;

        /// <summary>The shapes of each sheet, by sheet index.</summary>
        private Dictionary<short, ShapeEntry[]> shapeEntries = new Dictionary<short, ShapeEntry[]>();

        /// <summary>
        /// Set by BuildDrawingGroup while the globals are written, and null while no sheet has
        /// produced a drawing.
        /// </summary>
        private OfficeArtDggContainer drawingGroup;

        /// <summary>
        /// Only stores its arguments; nothing is written until WriteWorkbook runs.
        /// </summary>
        public BiffWriter(JalneFenBiffWrite host, MemoryStream stream, GrapeCity.Spreadsheet.Workbook workbook)
        {
            Host = host;
            output = stream;
            spreadWorkbook = workbook;
        }

        internal JalneFenBiffWrite Host { get; private set; }

        /// <summary>The records of the workbook this one was opened from, for a save with document caching.</summary>
        internal BiffWorkbook Workbook { get; set; }

        internal bool IsCachingEnabled { get; set; }

        /// <summary>Set when the workbook is saved with a password: a FILEPASS record is written.</summary>
        internal bool IsExternalWorkbook { get; set; }

        /// <summary>Set for a data-only save: no names, column information or row formats.</summary>
        internal bool SkipDefinedNames { get; private set; }

        /// <summary>
        /// Set at the start of WriteWorkbook; ActiveSheet relies on it to range-check the host's
        /// active tab.
        /// </summary>
        internal short SheetCount { get; private set; }

        /// <summary>
        /// Writes the whole workbook stream. Returns false when the host reports no sheets.
        /// </summary>
        internal bool WriteWorkbook(ExcelSaveFlags saveFlags)
        {
            // When the host call fails or reports zero or fewer sheets, nothing at all is written
            // to the output.
            short sheetCount = 0;
            if (!Host.ExcelGetSheetCount(ref sheetCount) || sheetCount <= 0)
                return false;
            SheetCount = sheetCount;
            // A DataOnly save makes the sheet writers skip names, axis information, page setup,
            // conditional formats and validation.
            SkipDefinedNames = (saveFlags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly;

            ArrayList formats = new ArrayList();
            Host.ExcelGetFormats(formats);
            // formats[0] is the default format that CollectFonts and WriteCellFormats read, so an
            // empty list gets a plain format here.
            if (formats.Count == 0)
                formats.Add(new ExcelXFormat());
            CollectFonts(formats);

            // The sheet substreams go first into their own buffers, because the cells fill the
            // shared string table that the globals hold.
            MemoryStream[] sheets = new MemoryStream[sheetCount];
            // These arrays are indexed by sheet and handed to WriteGlobals for the BOUNDSHEET
            // records.
            string[] sheetNames = new string[sheetCount];
            bool[] hidden = new bool[sheetCount];
            for (short i = 0; i < sheetCount; i++)
            {
                sheetNames[i] = Host.ExcelGetSheetInfo(i, ref hidden[i]);
                // A missing name falls back to a numbered one: sheet index 2 becomes "Sheet3".
                if (string.IsNullOrEmpty(sheetNames[i]))
                    sheetNames[i] = "Sheet" + (i + 1);
                sheets[i] = new MemoryStream();
                WriteSheet(i, sheets[i], saveFlags);
            }

            MemoryStream globals = new MemoryStream();
            // The returned list holds, for each sheet, the byte position within the globals of its
            // BOUNDSHEET stream-position field.
            List<long> boundSheetOffsets = WriteGlobals(globals, formats, sheetNames, hidden, saveFlags);

            // Each BOUNDSHEET gets the stream position of its sheet's BOF.
            long position = globals.Length;
            // The globals are final only now, so their length is the offset of the first sheet's
            // BOF.
            byte[] globalBytes = globals.ToArray();
            for (int i = 0; i < sheetCount; i++)
            {
                // For example, globals of 2000 bytes and a first sheet of 3000 bytes place sheet 0
                // at 2000 and sheet 1 at 5000.
                byte[] pos = BitConverter.GetBytes((uint)position);
                Array.Copy(pos, 0, globalBytes, (int)boundSheetOffsets[i], 4);
                position += sheets[i].Length;
            }

            output.Write(globalBytes, 0, globalBytes.Length);
            for (int i = 0; i < sheetCount; i++)
                sheets[i].WriteTo(output);
            // Rewinding leaves the stream ready to be read from its start by the caller.
            output.Flush();
            output.Seek(0, SeekOrigin.Begin);
            return true;
        }

        /// <summary>
        /// Writes the ActiveX and control data streams of the workbook: those of the workbook this
        /// one was opened from (the host supplies no controls of its own), else empty streams.
        /// </summary>
        internal void WriteControlStreams(MemoryStream activeX, MemoryStream controlData)
        {
            // Clearing both streams first keeps earlier content from surviving when the cached
            // workbook has no such stream.
            activeX.SetLength(0);
            controlData.SetLength(0);
            if (Workbook != null && Workbook.ActiveXStream != null)
                activeX.Write(Workbook.ActiveXStream, 0, Workbook.ActiveXStream.Length);
            if (Workbook != null && Workbook.ControlDataStream != null)
                controlData.Write(Workbook.ControlDataStream, 0, Workbook.ControlDataStream.Length);
        }

        #region Workbook globals

        private List<long> WriteGlobals(MemoryStream ms, ArrayList formats, string[] sheetNames, bool[] hidden, ExcelSaveFlags saveFlags)
        {
            // Type 0x0005 marks the workbook globals BOF, as WriteSheet uses 0x0010 for a
            // worksheet.
            WriteBof(ms, 0x0005);
            if (IsExternalWorkbook)
            {
                // RC4 FILEPASS with room for the salt, verifier and verifier hash, which the
                // password handler fills in when it encrypts the stream.
                WriteRecord(ms, BiffRec.FILEPASS, w =>
                {
                    w.Write((ushort)1);
                    w.Write((ushort)1);
                    w.Write((ushort)1);
                    w.Write(new byte[48]);
                });
            }
            WriteRecord(ms, BiffRec.INTERFACEHDR, w => w.Write((ushort)0x04B0));
            WriteRecord(ms, BiffRec.MMS, w => w.Write((ushort)0));
            WriteRecord(ms, BiffRec.INTERFACEEND, w => { });
            // The body is 2 + 1 + 109 = 112 bytes: an empty name header, then 109 spaces as
            // padding.
            WriteRecord(ms, BiffRec.WRITEACCESS, w =>
            {
                byte[] user = new byte[112];
                for (int i = 0; i < user.Length; i++)
                    user[i] = 0x20;
                w.Write((ushort)0);
                w.Write((byte)0);
                w.Write(user, 0, 109);
            });
            WriteRecord(ms, BiffRec.CODEPAGE, w => w.Write((ushort)0x04B0));
            WriteRecord(ms, BiffRec.DSF, w => w.Write((ushort)0));
            // One tab id per sheet, numbered from 1 in sheet order.
            WriteRecord(ms, BiffRec.TABID, w =>
            {
                for (int i = 0; i < sheetNames.Length; i++)
                    w.Write((ushort)(i + 1));
            });
            WriteRecord(ms, BiffRec.FNGROUPCOUNT, w => w.Write((ushort)0x000E));
            WriteWorkbookProtection(ms);
            WriteRecord(ms, BiffRec.PROT4REV, w => w.Write((ushort)0));
            WriteRecord(ms, BiffRec.PROT4REVPASS, w => w.Write((ushort)0));
            WriteWindow1(ms, sheetNames.Length);
            WriteRecord(ms, BiffRec.BACKUP, w => w.Write((ushort)0));
            WriteRecord(ms, BiffRec.HIDEOBJ, w => w.Write((ushort)0));
            WriteRecord(ms, BiffRec.DATE1904, w => w.Write((ushort)0));
            WriteRecord(ms, BiffRec.PRECISION, w => w.Write((ushort)1));
            WriteRecord(ms, BiffRec.REFRESHALL, w => w.Write((ushort)0));
            WriteRecord(ms, BiffRec.BOOKBOOL, w => w.Write((ushort)0));

            // Fonts, number formats, cell formats and styles must come in this order, since each
            // XF refers to FONT and FORMAT records by index.
            WriteFonts(ms);
            Dictionary<string, short> formatIds = WriteNumberFormats(ms, formats);
            WriteCellFormats(ms, formats, fonts, formatIds);
            WriteStyles(ms);
            WriteRecord(ms, BiffRec.USESELFS, w => w.Write((ushort)1));

            List<long> offsets = new List<long>();
            for (int i = 0; i < sheetNames.Length; i++)
            {
                // A hidden sheet gets hsState 1; every sheet is written as type 0, a worksheet.
                BoundSheet8 sheet = new BoundSheet8();
                sheet.hsState = (byte)(hidden[i] ? 1 : 0);
                sheet.SheetType = 0;
                sheet.stName = new ShortXLUnicodeString();
                sheet.stName.fHighByte = BiffWriter2.NeedsUnicode(sheetNames[i]);
                sheet.stName.Text = sheetNames[i];
                // The field recorded is the first one of the record body, just past the header;
                // WriteWorkbook overwrites it later.
                offsets.Add(ms.Length + BiffRecordHeader.HeaderSize);
                BiffWriter2.WriteStructureTo(sheet, ms);
            }
            WriteRecord(ms, BiffRec.COUNTRY, w => { w.Write((ushort)1); w.Write((ushort)1); });

            // Names go through a scratch stream so that nothing is written when none are produced.
            MemoryStream names = null;
            if (!SkipDefinedNames)
                WriteNameRecords(ref names, saveFlags);
            else
                WriteExternalLinks(ref names);
            if (names != null && names.Length > 0)
                names.WriteTo(ms);

            // This runs after every sheet has been written, so the drawing group covers the
            // drawings and shapes all the sheets added.
            WriteDrawingGroup(ms);

            MemoryStream sst = null;
            // The SST comes last, after the names and drawings, so it holds every string the sheet
            // cells added.
            WriteSharedStringTable(ref sst);
            if (sst != null)
                sst.WriteTo(ms);

            WriteRecord(ms, BiffRec.EOF, w => { });
            return offsets;
        }

        /// <summary>
        /// The version fields are fixed; only dt differs between the globals and a sheet.
        /// </summary>
        private void WriteBof(MemoryStream ms, ushort kind)
        {
            BOF bof = new BOF();
            bof.vers = 0x0600;
            bof.dt = kind;
            bof.rupBuild = 0x0DBB;
            bof.rupYear = 0x07CC;
            bof.fWin = true;
            bof.fRisc = true;
            bof.verXLHigh = 0;
            bof.verLowestBiff = 0x06;
            bof.verLastXLSaved = 0;
            BiffWriter2.WriteStructureTo(bof, ms);
        }

        /// <summary>
        /// Reads tab and scroll settings from the host, keeping the defaults set here for any value
        /// the host leaves untouched.
        /// </summary>
        private void WriteWindow1(MemoryStream ms, int sheetCount)
        {
            bool showTabs = true;
            int activeTab = 0, firstTab = 0, selectedTabs = 1, tabRatio = 600;
            Host.ExcelGetTabs(ref showTabs, ref activeTab, ref firstTab, ref selectedTabs, ref tabRatio);
            bool horizontal = true, vertical = true;
            Host.ExcelGetScroll(ref horizontal, ref vertical);
            // An active or first tab outside 0 to sheetCount - 1 falls back to the first sheet;
            // for example, tab 5 of 3 sheets becomes 0.
            if (activeTab < 0 || activeTab >= sheetCount)
                activeTab = 0;
            if (firstTab < 0 || firstTab >= sheetCount)
                firstTab = 0;
            WriteRecord(ms, BiffRec.WINDOW1, w =>
            {
                w.Write((short)0x0168);
                w.Write((short)0x001E);
                w.Write((short)0x3A5C);
                w.Write((short)0x2328);
                // The horizontal scroll bar, vertical scroll bar and tab bar set bits 0x08, 0x10
                // and 0x20.
                int flags = (horizontal ? 0x0008 : 0) | (vertical ? 0x0010 : 0) | (showTabs ? 0x0020 : 0);
                w.Write((ushort)flags);
                w.Write((ushort)activeTab);
                w.Write((ushort)firstTab);
                // At least one tab is always recorded as selected.
                w.Write((ushort)Math.Max(1, selectedTabs));
                w.Write((ushort)tabRatio);
            });
        }

        /// <summary>A font of the FONT table with its color.</summary>
        private class FontEntry
        {
            public Font Font;
            public Color Color;
        }

        /// <summary>The FONT table: the font of the default format, each further font the formats use, then those the charts of the sheets add.</summary>
        private readonly List<FontEntry> fonts = new List<FontEntry>();

        /// <summary>
        /// Builds the font list that WriteFonts and WriteCellFormats index into; it must run before
        /// either of them.
        /// </summary>
        private void CollectFonts(ArrayList formats)
        {
            JalneFenXF defaultFormat = (JalneFenXF)formats[0];
            // The default format's font, or Arial 10 when it has none, becomes entry 0; a format
            // with no font of its own is given this one.
            FontEntry defaultFont = new FontEntry { Font = defaultFormat.Font ?? new Font("Arial", 10f), Color = defaultFormat.ForeColor };
            fonts.Add(defaultFont);
            for (int i = 1; i < formats.Count; i++)
            {
                JalneFenXF xf = (JalneFenXF)formats[i];
                Font font = xf.Font ?? defaultFont.Font;
                // A font already listed with the same color is not added twice, so several formats
                // can share one entry.
                if (FindFont(fonts, font, xf.ForeColor) < 0)
                    fonts.Add(new FontEntry { Font = font, Color = xf.ForeColor });
            }
        }

        /// <summary>Writes the FONT table: the default font four times (indexes 0 to 3, index 4 is never used), then the others.</summary>
        private void WriteFonts(MemoryStream ms)
        {
            // The default font is written four times, as records 0 to 3, and the other entries
            // follow from record 4.
            for (int i = 0; i < 4; i++)
                WriteFont(ms, fonts[0]);
            for (int i = 1; i < fonts.Count; i++)
                WriteFont(ms, fonts[i]);
        }

        /// <summary>
        /// Returns the first entry whose name, point size, style and color match, or -1 when none
        /// does. Colors are compared by ARGB value, so a named color and an equal unnamed one
        /// match.
        /// </summary>
        private static int FindFont(List<FontEntry> fonts, Font font, Color color)
        {
            for (int i = 0; i < fonts.Count; i++)
            {
                Font f = fonts[i].Font;
                if (f.Name == font.Name && f.SizeInPoints == font.SizeInPoints && f.Style == font.Style && fonts[i].Color.ToArgb() == color.ToArgb())
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The font index of an entry of the font list: the default font is written as records 0
        /// to 3, entry i (from 1) as record i + 3, and index 4 names no record.
        /// </summary>
        private static short FontIndex(int listIndex)
        {
            // The BIFF font index skips 4, so list entry 1, written as the fifth record, has index
            // 5, and entry 2 has index 6.
            return (short)(listIndex == 0 ? 0 : listIndex + 4);
        }

        /// <summary>The font index of a font of a chart written, added to the FONT table when new; the default font for none.</summary>
        private int ChartFontIndex(Font font, Color color)
        {
            // A chart font is placed in the list that WriteFonts writes only later from
            // WriteGlobals, so a font added during the sheet pass still gets a FONT record.
            if (font == null)
                return 0;
            int i = FindFont(fonts, font, color);
            if (i < 0)
            {
                fonts.Add(new FontEntry { Font = font, Color = color });
                i = fonts.Count - 1;
            }
            return FontIndex(i);
        }

        /// <summary>
        /// The record's fields are the height in twips, the italic and strikeout flags, the palette
        /// color, the weight, the underline, the character set, and the name with a one-byte
        /// length.
        /// </summary>
        private void WriteFont(MemoryStream ms, FontEntry entry)
        {
            Font font = entry.Font;
            WriteRecord(ms, BiffRec.FONT, w =>
            {
                // The height is in twentieths of a point: 10 pt becomes 200 and 11.5 pt becomes
                // 230.
                w.Write((ushort)Math.Round(font.SizeInPoints * 20));
                int flags = (font.Italic ? 0x0002 : 0) | (font.Strikeout ? 0x0008 : 0);
                w.Write((ushort)flags);
                w.Write((ushort)ColorPalette.GetColorIndex(entry.Color, ColorPalette.FontAutomatic));
                // Bold maps to weight 700 and any other style to 400.
                w.Write((ushort)(font.Bold ? 700 : 400));
                w.Write((ushort)0);
                w.Write((byte)(font.Underline ? 1 : 0));
                w.Write((byte)0);
                w.Write(font.GdiCharSet);
                w.Write((byte)0);
                bool unicode = BiffWriter2.NeedsUnicode(font.Name);
                BiffWriter2.WriteStringToWriterRef(font.Name, w, 1, ref unicode);
            });
        }

        /// <summary>
        /// Writes a FORMAT record for each number format the formats name and returns the id of
        /// each format string; built-in ids below 164 are used as they are.
        /// </summary>
        private Dictionary<string, short> WriteNumberFormats(MemoryStream ms, ArrayList formats)
        {
            // Custom ids start at 164 (0xA4), the first id past the built-in range.
            Dictionary<string, short> ids = new Dictionary<string, short>();
            short next = 0xA4;
            foreach (JalneFenXF xf in formats)
            {
                // Skipped are formats with no string, those with a built-in id from 1 to 163, and
                // strings already given an id. For example, strings "0.000" and "mm/yy" get 164
                // and 165, and a second "0.000" reuses 164.
                if (string.IsNullOrEmpty(xf.Format) || xf.FormatID > 0 && xf.FormatID < 0xA4 || ids.ContainsKey(xf.Format))
                    continue;
                short id = next++;
                ids.Add(xf.Format, id);
                string code = xf.Format;
                WriteRecord(ms, BiffRec.NUMBERFORMAT, w =>
                {
                    w.Write(id);
                    bool unicode = BiffWriter2.NeedsUnicode(code);
                    BiffWriter2.WriteStringToWriterRef(code, w, 2, ref unicode);
                });
            }
            return ids;
        }

        /// <summary>
        /// Writes the XF table: 15 style formats, the default cell format (15) from formats[0],
        /// the five built-in number styles (16 to 20), then formats[1..] from index 21.
        /// </summary>
        private void WriteCellFormats(MemoryStream ms, ArrayList formats, List<FontEntry> fonts, Dictionary<string, short> formatIds)
        {
            // A format with no settings supplies the fixed fields of the built-in style records.
            ExcelXFormat style = new ExcelXFormat();
            for (int i = 0; i < 15; i++)
                WriteXF(ms, style, 0, 0, true, i == 0 ? (short)0 : (short)1);
            JalneFenXF defaultFormat = (JalneFenXF)formats[0];
            // This is XF 15, the DefaultCellXF that cells with no format of their own point at.
            WriteXF(ms, defaultFormat, 0, NumberFormatId(defaultFormat, formatIds), false, 0);
            short[] builtInNumbers = { 0x2B, 0x29, 0x2C, 0x2A, 0x09 };
            for (int i = 0; i < builtInNumbers.Length; i++)
                WriteXF(ms, style, 1, builtInNumbers[i], true, 1);
            // Host format i (from 1) lands at XF 20 + i, so formats[1] is XF 21, matching
            // BuiltInXFCount.
            for (int i = 1; i < formats.Count; i++)
            {
                JalneFenXF xf = (JalneFenXF)formats[i];
                int font = FindFont(fonts, xf.Font ?? fonts[0].Font, xf.ForeColor);
                // A font not found in the list falls back to index 0, the default font.
                WriteXF(ms, xf, FontIndex(Math.Max(0, font)), NumberFormatId(xf, formatIds), false, 0);
            }
        }

        /// <summary>
        /// The id written for the format's string wins; otherwise its own positive FormatID is
        /// used, and 0 (General) when it has neither.
        /// </summary>
        private static short NumberFormatId(JalneFenXF xf, Dictionary<string, short> formatIds)
        {
            short id;
            if (!string.IsNullOrEmpty(xf.Format) && formatIds.TryGetValue(xf.Format, out id))
                return id;
            return xf.FormatID > 0 ? xf.FormatID : (short)0;
        }

        private void WriteXF(MemoryStream ms, JalneFenXF xf, short font, short numberFormat, bool isStyle, short fontOverride)
        {
            WriteRecord(ms, BiffRec.XF, w =>
            {
                // Style records take the font passed as fontOverride, while cell records take the
                // index found from the format's font.
                w.Write(isStyle ? fontOverride : font);
                w.Write(numberFormat);
                int protection = (xf.Locked ? 0x0001 : 0) | (xf.Hidden ? 0x0002 : 0) | (isStyle ? 0x0004 : 0) | (xf.L123Prefix ? 0x0008 : 0);
                // A style record sets all twelve bits above the flags, the parent index field, to
                // ones.
                protection |= isStyle ? 0xFFF0 : 0;
                w.Write((ushort)protection);
                // The alignment byte holds the horizontal alignment in bits 0 to 2, wrap in bit 3,
                // vertical alignment in bits 4 to 6 and justify-last in bit 7.
                int alignment = (xf.AlignHorz & 0x07) | (xf.Wrap ? 0x08 : 0) | ((xf.AlignVert & 0x07) << 4) | (xf.JustLast ? 0x80 : 0);
                w.Write((byte)alignment);
                w.Write(xf.Rotation);
                // The indent uses 4 bits, then shrink-to-fit, merge, and a 2-bit reading order in
                // bits 6 and 7.
                int indent = (xf.Indent & 0x0F) | (xf.ShrinkToFit ? 0x10 : 0) | (xf.MergeCell ? 0x20 : 0) | ((xf.ReadingOrder & 0x03) << 6);
                w.Write((byte)indent);
                // 0xFC sets all six attribute-used flags for a cell XF, and a style XF sets none.
                int used = isStyle ? 0 : 0xFC;
                w.Write((byte)used);

                int[] styles = xf.BorderSet ? xf.GetBorderStyle() : null;
                Color[] colors = xf.BorderSet ? xf.GetBorderColor() : null;
                int left = BorderStyleAt(styles, LineType.Left), top = BorderStyleAt(styles, LineType.Top);
                int right = BorderStyleAt(styles, LineType.Right), bottom = BorderStyleAt(styles, LineType.Bottom);
                int diagonal = BorderStyleAt(styles, LineType.Diagonal);
                // Each side takes 4 bits: left, right, top, bottom. For example, left 1 and bottom
                // 6 give 0x6001.
                w.Write((ushort)(left | (right << 4) | (top << 8) | (bottom << 12)));
                int icvLeft = BorderColorAt(colors, LineType.Left, left), icvRight = BorderColorAt(colors, LineType.Right, right);
                // The left and right colors take 7 bits each, and the diagonal direction takes the
                // top two bits.
                w.Write((ushort)(icvLeft | (icvRight << 7) | ((xf.DiagonalStyle & 0x03) << 14)));
                int icvTop = BorderColorAt(colors, LineType.Top, top), icvBottom = BorderColorAt(colors, LineType.Bottom, bottom);
                int icvDiagonal = BorderColorAt(colors, LineType.Diagonal, diagonal);
                // Only a back color that is set, not empty and not transparent gets a solid fill
                // (pattern 1); otherwise the cell has no fill.
                bool filled = xf.IsBackSet && !xf.BackForeColor.IsEmpty && xf.BackForeColor != Color.Transparent;
                uint fillPattern = filled ? 1u : 0u;
                // The top, bottom and diagonal colors take 7 bits each, then the diagonal line
                // style at bit 21 and the fill pattern at bit 26.
                uint border2 = (uint)icvTop | ((uint)icvBottom << 7) | ((uint)icvDiagonal << 14) | ((uint)(diagonal & 0x0F) << 21) | (fillPattern << 26);
                w.Write(border2);
                int icvFore = filled ? ColorPalette.GetColorIndex(xf.BackForeColor, ColorPalette.SystemForeground) : ColorPalette.SystemForeground;
                int icvBack = filled && !xf.BackBackColor.IsEmpty ? ColorPalette.GetColorIndex(xf.BackBackColor, ColorPalette.SystemBackground) : ColorPalette.SystemBackground;
                // The pattern foreground and background colors share one word, 7 bits each,
                // defaulting to the system colors when there is no fill.
                w.Write((ushort)((icvFore & 0x7F) | ((icvBack & 0x7F) << 7)));
            });
        }

        private static int BorderStyleAt(int[] styles, LineType side)
        {
            // Returns 0, no line, when the format has no border array or the array is too short
            // for this side; only the low 4 bits are kept.
            return styles != null && styles.Length > (int)side ? styles[(int)side] & 0x0F : 0;
        }

        private static int BorderColorAt(Color[] colors, LineType side, int style)
        {
            // A side without a line writes color 0, whatever color the format gives it.
            if (style == 0)
                return 0;
            // A missing color entry maps through Color.Empty to the system foreground default.
            Color color = colors != null && colors.Length > (int)side ? colors[(int)side] : Color.Empty;
            return ColorPalette.GetColorIndex(color, ColorPalette.SystemForeground) & 0x7F;
        }

        /// <summary>
        /// Writes the built-in STYLE records: Normal on format 0, then Comma, Comma [0],
        /// Currency, Currency [0] and Percent on formats 16 to 20.
        /// </summary>
        private void WriteStyles(MemoryStream ms)
        {
            // The built-in style ids pair up in order with the XF indexes in xfs, so Comma (3)
            // goes on XF 16 and Percent (5) on XF 20.
            byte[] builtIn = { 0, 3, 6, 4, 7, 5 };
            ushort[] xfs = { 0, 16, 17, 18, 19, 20 };
            for (int i = 0; i < builtIn.Length; i++)
            {
                ushort xf = xfs[i];
                byte id = builtIn[i];
                WriteRecord(ms, BiffRec.STYLE, w =>
                {
                    // Bit 15 marks a built-in style, and the low bits hold the XF index.
                    w.Write((ushort)(0x8000 | xf));
                    w.Write(id);
                    // The level byte 0xFF is used because none of these is an outline-level style.
                    w.Write((byte)0xFF);
                });
            }
        }

        #endregion

        #region Sheet substream

        private void WriteSheet(short sheet, MemoryStream ms, ExcelSaveFlags saveFlags)
        {
            WriteBof(ms, 0x0010);

            // Each host getter may leave the default set here when it has nothing to give.
            short iterationCount = 100;
            Host.ExcelGetCalcCount(sheet, ref iterationCount);
            WriteRecord(ms, BiffRec.CALCCOUNT, w => w.Write(iterationCount));
            int refMode = 1;
            Host.ExcelGetRefMode(sheet, ref refMode);
            WriteRecord(ms, BiffRec.REFMODE, w => w.Write((ushort)refMode));
            short iteration = 0;
            Host.ExcelGetIteration(sheet, ref iteration);
            WriteRecord(ms, BiffRec.ITERATION, w => w.Write((ushort)(iteration != 0 ? 1 : 0)));
            double delta = 0.001;
            Host.ExcelGetDelta(sheet, ref delta);
            WriteRecord(ms, BiffRec.DELTA, w => w.Write(delta));
            WriteRecord(ms, BiffRec.SAVERECALC, w => w.Write((ushort)1));

            bool printHeaders = false, printGridlines = false;
            Host.ExcelGetPrintHeaders(sheet, ref printHeaders);
            Host.ExcelGetPrintGridlines(sheet, ref printGridlines);
            WriteRecord(ms, BiffRec.PRINTHEADERS, w => w.Write((ushort)(printHeaders ? 1 : 0)));
            WriteRecord(ms, BiffRec.PRINTGRIDLINES, w => w.Write((ushort)(printGridlines ? 1 : 0)));
            WriteRecord(ms, BiffRec.GRIDSET, w => w.Write((ushort)1));

            ArrayList rows = new ArrayList();
            ArrayList columns = new ArrayList();
            byte rowLevels = 0, columnLevels = 0;
            // The axis blocks are gathered before GUTS because GUTS needs the deepest outline
            // level, which GetAxisBlocks reports.
            if (!SkipDefinedNames)
            {
                GetAxisBlocks(sheet, true, rows, ref rowLevels);
                GetAxisBlocks(sheet, false, columns, ref columnLevels);
            }
            WriteRecord(ms, BiffRec.GUTS, w =>
            {
                // The gutter grows by 12 pixels per level above 17: two row levels give 41 pixels
                // and a level count of 3.
                w.Write((ushort)(rowLevels > 0 ? 12 * rowLevels + 17 : 0));
                w.Write((ushort)(columnLevels > 0 ? 12 * columnLevels + 17 : 0));
                w.Write((ushort)(rowLevels > 0 ? rowLevels + 1 : 0));
                w.Write((ushort)(columnLevels > 0 ? columnLevels + 1 : 0));
            });

            // This field holds the sheet's default row height in twips, reset for each sheet and
            // falling back to 255 when the host gives none or a value of 0 or less.
            short rowHeight = 255;
            if (Host.ExcelGetDefaultRowHeight(sheet, ref rowHeight) && rowHeight > 0)
                defaultColumnFormat = rowHeight;
            else
                defaultColumnFormat = 255;
            WriteRecord(ms, BiffRec.DEFAULTROWHEIGHT, w => { w.Write((ushort)0); w.Write((ushort)defaultColumnFormat); });

            bool fitToPage = false;
            // In a DataOnly save there is no page setup, so fit-to-page stays false as well.
            Setup setup = SkipDefinedNames ? null : GetPageSetup(sheet, out fitToPage);
            WsBool wsBool = new WsBool();
            wsBool.fShowAutoBreaks = true;
            GetSummaryDirection(sheet, wsBool);
            wsBool.fApplyStyles = false;
            wsBool.fFitToPage = fitToPage;
            BiffWriter2.WriteStructureTo(wsBool, ms);

            if (!SkipDefinedNames)
                WritePageSettings(sheet, ms, setup);
            WriteSheetProtection(sheet, ms);

            short columnWidth = 8;
            // The default column width is reset for each sheet, falling back to 8 characters when
            // the host gives none or a value of 0 or less.
            if (Host.ExcelGetDefColWidth(sheet, ref columnWidth) && columnWidth > 0)
                defaultColumnWidth = columnWidth;
            else
                defaultColumnWidth = 8;
            WriteRecord(ms, BiffRec.DEFCOLWIDTH, w => w.Write((ushort)defaultColumnWidth));

            // Cells come first, then charts, then the window records, the order the sheet
            // substream keeps.
            WriteCells(sheet, ms, rows, columns, saveFlags);
            WriteCharts(sheet, ms);

            WriteWindow2(sheet, ms);
            WriteSelections(sheet, ms);
            WriteMergeCells(sheet, ms);
            if (!SkipDefinedNames)
            {
                WriteConditionalFormats(sheet, ms);
                WriteValidation(sheet, ms);
            }
            WriteTabColor(sheet, ms);
            WriteRecord(ms, BiffRec.EOF, w => { });
        }

        /// <summary>
        /// Gathers the row (rows true) or column information of a sheet into blocks; columns at
        /// the default width with no format of their own are not listed.
        /// </summary>
        private void GetAxisBlocks(short sheet, bool rows, ArrayList blocks, ref byte levels)
        {
            // The host fills these lists in parallel by entry; a list shorter than indexes gives
            // that entry its default value.
            ArrayList indexes = new ArrayList(), sizes = new ArrayList(), hidden = new ArrayList();
            ArrayList styles = new ArrayList(), direct = new ArrayList();
            ArrayList outlineLevels = new ArrayList(), collapsed = new ArrayList(), groupCollapsed = new ArrayList();
            int levelCount = 0;
            if (!Host.ExcelGetAxisInfo(sheet, indexes, sizes, hidden, styles, direct, outlineLevels, collapsed, groupCollapsed, rows, ref levelCount))
                return;
            // Widths are compared in pixels: a default width of 8 characters is 64 pixels.
            short defaultColumnPixels = (short)(defaultColumnWidth * columnWidthUnit);
            short defaultRowTwips = 255;
            Host.ExcelGetDefaultRowHeight(sheet, ref defaultRowTwips);
            for (int i = 0; i < indexes.Count; i++)
            {
                int index = Convert.ToInt32(indexes[i]);
                // Entries outside 0 to 65535 for rows, or outside 0 to ColumnLimit for columns,
                // are dropped.
                if (index < 0 || (rows ? index > 0xFFFF : index > ColumnLimit))
                    continue;
                int size = i < sizes.Count ? Convert.ToInt32(sizes[i]) : 0;
                bool isHidden = i < hidden.Count && (bool)hidden[i];
                short style = i < styles.Count && styles[i] != null ? Convert.ToInt16(styles[i]) : (short)-1;
                byte level = i < outlineLevels.Count && outlineLevels[i] != null ? Convert.ToByte(outlineLevels[i]) : (byte)0;
                bool isCollapsed = i < collapsed.Count && collapsed[i] != null && (bool)collapsed[i];
                if (level > levels)
                    levels = level;
                if (rows)
                {
                    // A row at the default height that is not hidden, has no style (-1), no
                    // outline level and is not collapsed is left out. For example, a 255-twip
                    // plain row writes nothing.
                    bool custom = size != defaultRowTwips || isHidden || style != -1 || level != 0 || isCollapsed;
                    if (!custom)
                        continue;
                    RowBlock row = new RowBlock();
                    row._first = (ushort)index;
                    row._colFirst = 0;
                    row._last = 0;
                    // A hidden row of height 0 keeps the default height as its size and is marked
                    // zero-size instead.
                    row._size = (ushort)(isHidden && size == 0 ? defaultRowTwips : size);
                    row._isZeroSize = isHidden || size == 0;
                    row._isHidden = isHidden;
                    row._level = level;
                    row._isCollapsed = isCollapsed;
                    row.StyleIndex = style;
                    row._isDefaultStyle = style == -1;
                    blocks.Add(row);
                }
                else
                {
                    // The entry with no index stands for every column not listed (the host's default width and style).
                    bool custom = size != defaultColumnPixels || isHidden || style != -1 || level != 0 || isCollapsed;
                    // An entry with a null index is always kept. Convert.ToInt32 turns that null
                    // into 0, so its block starts at column 0 and is flagged as the default-width
                    // entry.
                    if (!custom && indexes[i] != null)
                        continue;
                    RowBlock column = new RowBlock();
                    column.IsDefaultWidthCol = indexes[i] == null;
                    column._first = (ushort)index;
                    column._last = (ushort)index;
                    column._size = (ushort)Math.Max(0, size);
                    column._isZeroSize = size == 0;
                    column._isHidden = isHidden;
                    column._level = level;
                    column._isCollapsed = isCollapsed;
                    column.StyleIndex = style;
                    blocks.Add(column);
                }
            }
        }

        private void WritePageSettings(short sheet, MemoryStream ms, Setup setup)
        {
            // Page breaks come first, then the header, footer, centering, margins and the SETUP
            // record, in that order.
            WritePageBreaks(sheet, ms);
            StringBuilder header = new StringBuilder();
            // HEADER and FOOTER are written only when the host returns a non-empty string.
            if (Host.ExcelGetHeader(sheet, header) && header.Length > 0)
                WriteRecord(ms, BiffRec.HEADER, w => BiffWriter2.WriteStringToWriter(header.ToString(), w, 2));
            StringBuilder footer = new StringBuilder();
            if (Host.ExcelGetFooter(sheet, footer) && footer.Length > 0)
                WriteRecord(ms, BiffRec.FOOTER, w => BiffWriter2.WriteStringToWriter(footer.ToString(), w, 2));
            bool hCenter = false, vCenter = false;
            Host.ExcelGetHCenter(sheet, ref hCenter);
            Host.ExcelGetVCenter(sheet, ref vCenter);
            WriteRecord(ms, BiffRec.HCENTER, w => w.Write((ushort)(hCenter ? 1 : 0)));
            WriteRecord(ms, BiffRec.VCENTER, w => w.Write((ushort)(vCenter ? 1 : 0)));
            // Each margin is reset to 0 before its query, so a getter that fails or reports 0
            // writes no margin record.
            double margin = 0;
            if (Host.ExcelGetLeftMargin(sheet, ref margin) && margin > 0)
                WriteMargin(ms, BiffRec.LEFTMARGIN, margin);
            margin = 0;
            if (Host.ExcelGetRightMargin(sheet, ref margin) && margin > 0)
                WriteMargin(ms, BiffRec.RIGHTMARGIN, margin);
            margin = 0;
            if (Host.ExcelGetTopMargin(sheet, ref margin) && margin > 0)
                WriteMargin(ms, BiffRec.TOPMARGIN, margin);
            margin = 0;
            if (Host.ExcelGetBottomMargin(sheet, ref margin) && margin > 0)
                WriteMargin(ms, BiffRec.BOTTOMMARGIN, margin);
            if (setup != null)
                BiffWriter2.WriteStructureTo(setup, ms);
        }

        private void WriteMargin(MemoryStream ms, BiffRec type, double inches)
        {
            WriteRecord(ms, type, w => w.Write(inches));
        }

        /// <summary>The DIMENSIONS record: the used rows (last one exclusive) and columns of a sheet.</summary>
        private void WriteDimensionRecord(BiffRecordHeader cv, MemoryStream ms, short nPage, int lastRow)
        {
            // The caller's header cv is written as it stands, so it must already carry the record
            // type and length.
            int columns = 0, rows = 0;
            Host.ExcelGetDimensions(nPage, ref columns, ref rows);
            columns = Math.Min(columns, ColumnLimit + 1);
            // The row count is the larger of the host's and lastRow, capped at 65536, and columns
            // are capped at 256. For example, a host value of 40 rows with lastRow 50 writes 50.
            rows = Math.Min(Math.Max(rows, lastRow), 0x10000);
            BiffWriter2.WriteRecordTo(cv, ms);
            // The body is first row 0, last row + 1 as 32-bit values, then first column 0, last
            // column + 1 and a reserved 0.
            BiffWriter2.WriteInt32To(0, ms);
            BiffWriter2.WriteInt32To(rows, ms);
            BiffWriter2.WriteInt16To(0, ms);
            BiffWriter2.WriteInt16To((short)columns, ms);
            BiffWriter2.WriteInt16To(0, ms);
        }

        private void WriteWindow2(short sheet, MemoryStream ms)
        {
            bool showFormulas = false, showZeros = true, showGridLines = true, showHeaders = true, rightToLeft = false;
            Host.ExcelGetDisplayElements(sheet, ref showFormulas, ref showZeros, ref showGridLines, ref showHeaders, ref rightToLeft);
            int topRow = 0, leftColumn = 0;
            Host.ExcelGetTopLeft(sheet, ref topRow, ref leftColumn);
            int frozenRows = 0, frozenColumns = 0, trailingRows = 0, trailingColumns = 0;
            Host.ExcelGetFrozen(sheet, ref frozenRows, ref frozenColumns, ref trailingRows, ref trailingColumns);
            bool frozen = frozenRows > 0 || frozenColumns > 0;
            Color gridColor = Host.ExcelGetRowColGridColor(sheet);
            int gridColorIndex = ColorPalette.GetColorIndex(gridColor, ColorPalette.SystemForeground);
            // The default-grid flag is set, and the index written as the system foreground, when
            // the grid color maps to the system foreground anyway.
            bool defaultGridColor = gridColorIndex == ColorPalette.SystemForeground;
            bool isSelected = sheet == ActiveSheet();
            WriteRecord(ms, BiffRec.WINDOW2, w =>
            {
                // Bit 0x0080 (outline symbols) is always set. A frozen pane sets both 0x0008 and
                // 0x0100, and the active sheet sets both the selected and the displayed bits.
                int flags = (showFormulas ? 0x0001 : 0) | (showGridLines ? 0x0002 : 0) | (showHeaders ? 0x0004 : 0)
                    | (frozen ? 0x0008 : 0) | (showZeros ? 0x0010 : 0) | (defaultGridColor ? 0x0020 : 0)
                    | (rightToLeft ? 0x0040 : 0) | 0x0080 | (frozen ? 0x0100 : 0)
                    | (isSelected ? 0x0200 | 0x0400 : 0);
                w.Write((ushort)flags);
                // The top row is clamped to 0 to 65535 and the left column to 0 to ColumnLimit.
                w.Write((ushort)Math.Max(0, Math.Min(topRow, 0xFFFF)));
                w.Write((ushort)Math.Max(0, Math.Min(leftColumn, ColumnLimit)));
                w.Write((ushort)(defaultGridColor ? ColorPalette.SystemForeground : gridColorIndex));
                w.Write((ushort)0);
                w.Write((ushort)0);
                w.Write((ushort)0);
                w.Write((uint)0);
            });
            float zoom = 1f;
            // SCL is written only for a positive zoom that differs from 100%: 0.75 gives 75/100.
            if (Host.ExcelGetZoom(sheet, ref zoom) && zoom > 0 && Math.Abs(zoom - 1f) > 0.001f)
            {
                Scl scl = new Scl();
                scl.nscl = (short)Math.Round(zoom * 100);
                scl.dscl = 100;
                BiffWriter2.WriteStructureTo(scl, ms);
            }
            if (frozen)
            {
                WriteRecord(ms, BiffRec.PANE, w =>
                {
                    // The split falls after the frozen columns and rows, and the bottom-right pane
                    // starts at the same row and column.
                    w.Write((ushort)frozenColumns);
                    w.Write((ushort)frozenRows);
                    w.Write((ushort)frozenRows);
                    w.Write((ushort)frozenColumns);
                    // The active pane is 0 (bottom right) when both rows and columns are frozen, 2
                    // (bottom left) for rows only, and 1 (top right) for columns only.
                    w.Write((ushort)(frozenRows > 0 && frozenColumns > 0 ? 0 : frozenRows > 0 ? 2 : 1));
                });
            }
            else
                WriteSplitPane(sheet, ms);
        }

        /// <summary>
        /// Queries the host's tabs again and applies the same range check as WriteWindow1, so
        /// WINDOW2 selects the same sheet that WINDOW1 names.
        /// </summary>
        private int ActiveSheet()
        {
            bool showTabs = true;
            int activeTab = 0, firstTab = 0, selectedTabs = 1, tabRatio = 600;
            Host.ExcelGetTabs(ref showTabs, ref activeTab, ref firstTab, ref selectedTabs, ref tabRatio);
            return activeTab >= 0 && activeTab < SheetCount ? activeTab : 0;
        }

        /// <summary>Writes the merged areas of a sheet, at most 1026 to a MERGECELLS record.</summary>
        private void WriteMergeCells(short sheet, MemoryStream ms)
        {
            int count = 0;
            ArrayList firstRows = new ArrayList(), lastRows = new ArrayList(), firstColumns = new ArrayList(), lastColumns = new ArrayList();
            if (!Host.ExcelGetMergeCells(sheet, ref count, firstRows, lastRows, firstColumns, lastColumns))
                return;
            List<int[]> areas = new List<int[]>();
            for (int i = 0; i < firstRows.Count; i++)
            {
                int r1 = Convert.ToInt32(firstRows[i]), r2 = Convert.ToInt32(lastRows[i]);
                int c1 = Convert.ToInt32(firstColumns[i]), c2 = Convert.ToInt32(lastColumns[i]);
                // An area whose first row or column is outside the sheet is dropped, and its last
                // row and column are clamped to the sheet's limits.
                if (r1 < 0 || c1 < 0 || r1 > 0xFFFF || c1 > ColumnLimit)
                    continue;
                areas.Add(new int[] { r1, Math.Min(r2, 0xFFFF), c1, Math.Min(c2, ColumnLimit) });
            }
            // Records are split into groups of 1026 areas, 2 + 1026 × 8 = 8210 bytes each, so 2500
            // areas go into three records: 1026, 1026 and 448.
            for (int start = 0; start < areas.Count; start += 1026)
            {
                int n = Math.Min(1026, areas.Count - start);
                int first = start;
                WriteRecord(ms, BiffRec.MERGECELLS, w =>
                {
                    w.Write((ushort)n);
                    for (int i = first; i < first + n; i++)
                    {
                        w.Write((ushort)areas[i][0]);
                        w.Write((ushort)areas[i][1]);
                        w.Write((ushort)areas[i][2]);
                        w.Write((ushort)areas[i][3]);
                    }
                });
            }
        }

        #endregion

        #region Helpers

        /// <summary>Writes a record whose body the action produces.</summary>
        private static void WriteRecord(MemoryStream ms, BiffRec type, Action<BinaryWriter> body)
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            // The body is built in a scratch stream so that its length is known before the header
            // is written.
            body(writer);
            writer.Flush();
            BiffRecordHeader header = new BiffRecordHeader();
            header.RecordType = type;
            // The length is stored as ushort, so a body is expected to fit one record;
            // WriteMergeCells and WriteDrawingGroup split their data for this.
            header.Length = (ushort)data.Length;
            BiffWriter2.WriteRecordTo(header, ms);
            data.WriteTo(ms);
        }

        /// <summary>
        /// Adds a string to the shared string table and returns its index; equal strings share
        /// one entry.
        /// </summary>
        private int AddSharedString(string text)
        {
            // The total counts every call, and only new strings get an entry. For example, "A",
            // "B", "A" gives a total of 3, two entries, and indexes 0, 1, 0.
            sharedStringTotal++;
            int index;
            if (sharedStringIndex.TryGetValue(text, out index))
                return index;
            MemoryStream data = new MemoryStream();
            bool unicode = false;
            // The encoded bytes are kept per distinct string and written out later in the SST by
            // WriteSharedStringTable.
            BiffWriter2.WriteStringField(text, false, ref unicode, false, false, data, 2, null, true);
            index = SharedStringData.Add(data.ToArray());
            sharedStringIndex.Add(text, index);
            return index;
        }

        /// <summary>Writes an XLUnicodeString (length, option byte, characters) to target.</summary>
        private void WriteXLUnicodeString(string text, bool forceEncoding, bool isUnicode, bool hasExtString, bool hasRichText, MemoryStream target, short lengthSize)
        {
            BiffWriter2.WriteStringField(text, forceEncoding, ref isUnicode, hasExtString, hasRichText, target, lengthSize, null, true);
        }

        /// <summary>
        /// The position at which a sheet of the host is written; sheets are written in the host's
        /// order, so this is the index itself (-1, the workbook, stays -1).
        /// </summary>
        private short MapSheetIndex(short sheet)
        {
            return sheet;
        }

        /// <summary>The sheet indexes mapped to their written positions, in ascending order.</summary>
        private List<short> NormalizeSheetIndexes(List<short> sheets)
        {
            List<short> list = new List<short>();
            foreach (short sheet in sheets)
                list.Add(MapSheetIndex(sheet));
            // The result is a new sorted list, and the caller's list is left unchanged.
            list.Sort();
            return list;
        }

        private ShapeEntry[] GetShapeEntries(short sheet)
        {
            ShapeEntry[] list;
            // A sheet with no recorded shapes yields an empty array, never null.
            return shapeEntries.TryGetValue(sheet, out list) ? list : new ShapeEntry[0];
        }

        private OfficeArtDggContainer GetDrawingGroup()
        {
            // Null until WriteGlobals has called BuildDrawingGroup, and also null when no sheet
            // had a drawing.
            return drawingGroup;
        }

        #endregion
    }
}
