/*
 * Reads the block being copied from the workbook set when the command is made, and on execution
 * pastes it at the active cell of the sheet. The paste goes one of four ways: cell by cell through
 * a scratch copy of the source, so overlapping blocks read the old cells; as link formulas; with
 * column widths; or from the system clipboard's text. Undo needs SaveUndoState to have run before
 * ExecuteCore, since it restores the CellsSnapshot objects made there for the target and, for a
 * cut, the source. A cut clears the source where the target does not cover it and ends the
 * clipboard border, and Undo starts the border again as a cut. The static members check whether a
 * paste can go ahead, which clipboard formats count, and turn clipboard text into a scratch sheet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Pastes the cells being copied (the workbook set's copy, see <see cref="WorkbookSet.StartClipboardUI"/>) at the
    /// active cell of a sheet: all of them or some parts (values, formulas, formats, comments, hyperlinks, conditional
    /// formats, validations, sparklines, merges; or only the column widths), combined with the numbers there, skipping
    /// blanks, transposed, as links, or the clipboard's text. A cut moves the cells (the source is emptied). Undo puts the
    /// target (and a cut's source) back.
    /// </summary>
    public class ClipboardPasteCommand : Command
    {
        /// <summary>
        /// Cells pastes cell parts by pasteType and options. Link writes reference formulas, and
        /// Text parses the system clipboard's text. ColumnWidths also copies the source columns'
        /// widths, and with pasteType ColumnWidths copies only those.
        /// </summary>
        private enum Kind { Cells, Link, Text, ColumnWidths }

        private readonly Kind kind;
        private readonly PasteType pasteType;
        private readonly PasteSpecialOperation operation;
        private readonly bool skipBlanks, transpose;
        private readonly ManipulationOptions options;
        private Worksheet source;
        private Reference from;
        /// <summary>
        /// Filled by SaveUndoState; when a cut's source is on the target sheet, targetSnapshot
        /// covers both blocks and sourceSnapshot stays null.
        /// </summary>
        private CellsSnapshot targetSnapshot, sourceSnapshot;

        private ClipboardPasteCommand(Worksheet worksheet, Kind kind, PasteType pasteType, PasteSpecialOperation operation, bool skipBlanks, bool transpose, ManipulationOptions options)
            : base(worksheet)
        {
            this.kind = kind;
            this.pasteType = pasteType;
            this.operation = operation;
            this.skipBlanks = skipBlanks;
            this.transpose = transpose;
            this.options = options;
            // Only the first copied range is used, and cut versus copy is read once here, so a
            // later change of the workbook set's mode does not reach this command. With nothing
            // copied, source stays null and only a Text paste passes BeforeExecute.
            var copying = worksheet?.WorkbookSet?.CopyingRanges;
            if (copying != null && copying.Length > 0)
            {
                source = copying[0].Worksheet as Worksheet;
                from = copying[0].Range;
                ClearSource = worksheet.WorkbookSet.CutCopyMode == CutCopyMode.Cut;
            }
        }

        /// <summary>The copied block pasted.</summary>
        public Reference From => from;

        /// <summary>The sheet the copied block is on.</summary>
        public Worksheet SourceWorksheet => source;

        /// <summary>True for a cut: the source is emptied after the paste.</summary>
        public bool ClearSource { get; }

        /// <summary>The block pasted into (after execution).</summary>
        public Reference To { get; private set; }

        /// <summary>
        /// A partial options set narrows which parts PasteCells writes; All or None leave the
        /// choice to the paste type.
        /// </summary>
        public static ClipboardPasteCommand Paste(IWorksheet worksheet, ManipulationOptions options)
            => new ClipboardPasteCommand((Worksheet)worksheet, Kind.Cells, PasteType.All, PasteSpecialOperation.None, false, false, options);

        /// <summary>
        /// A ColumnWidths paste type becomes Kind.ColumnWidths, and with that type ExecuteCore
        /// skips PasteCells, so only the widths change.
        /// </summary>
        public static ClipboardPasteCommand PasteSpecial(IWorksheet worksheet, PasteType pasteType, PasteSpecialOperation operation, bool skipBlanks, bool transpose)
            => new ClipboardPasteCommand((Worksheet)worksheet, pasteType == PasteType.ColumnWidths ? Kind.ColumnWidths : Kind.Cells, pasteType, operation, skipBlanks, transpose, ManipulationOptions.All);

        /// <summary>Pastes formulas referring to each copied cell.</summary>
        public static ClipboardPasteCommand PasteLink(IWorksheet worksheet)
            => new ClipboardPasteCommand((Worksheet)worksheet, Kind.Link, PasteType.All, PasteSpecialOperation.None, false, false, ManipulationOptions.All);

        /// <summary>Pastes the text on the system clipboard (tabs between cells, a line a row), typed into the cells.</summary>
        /// <summary>
        /// The command pasting what the clipboard holds as a picture at the active cell: its image, or else the shapes copied
        /// last; null when there is neither. <paramref name="asLink"/> (a picture linked to its source) keeps no link here.
        /// </summary>
        public static Command PastePicture(Worksheet worksheet, bool asLink)
        {
            System.Drawing.Image image = null;
            // Clipboard access throws when the clipboard is busy (ExternalException) or the thread
            // cannot use it (ThreadStateException); either case counts as no image.
            try
            {
                if (System.Windows.Forms.Clipboard.ContainsImage()) image = System.Windows.Forms.Clipboard.GetImage();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
            // Without an image, the shapes copied last are pasted, or nothing when there are none.
            if (image == null)
                return ClipboardCopyShapeCommand.Clipboard.Count > 0 ? new ClipboardPasteShapeCommand(worksheet) : null;
            // The image is written as PNG into memory and disposed. The stream itself is handed on
            // to ShapeActionsCommand and not disposed here.
            var stream = new System.IO.MemoryStream();
            using (image) image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            // Rewound to 0 so the shape command reads the PNG from its start.
            stream.Position = 0;
            return new ShapeActionsCommand(worksheet, stream);
        }

        public static ClipboardPasteCommand PasteText(IWorksheet worksheet)
            => new ClipboardPasteCommand((Worksheet)worksheet, Kind.Text, PasteType.Values, PasteSpecialOperation.None, false, false, ManipulationOptions.All);

        /// <summary>Pastes everything and gives the target columns the widths of the copied ones.</summary>
        public static ClipboardPasteCommand KeepSourceColumnWidths(IWorksheet worksheet)
            => new ClipboardPasteCommand((Worksheet)worksheet, Kind.ColumnWidths, PasteType.All, PasteSpecialOperation.None, false, false, ManipulationOptions.All);

        /// <summary>
        /// True when the copied blocks can be pasted onto the selection: one block (or blocks of one size in a line), a target
        /// inside the sheet (transposed when <paramref name="transpose"/>), no locked cell of a protected sheet in the way.
        /// </summary>
        public static bool CanPaste(IWorksheet sourceSheet, Reference[] copied, IWorksheet target, Reference[] selection, PasteType pasteType, bool isCopy, bool checkProtection, bool transpose)
        {
            // A cut (isCopy false) of more than one block can't be pasted, nor can several copied
            // blocks go onto several selected blocks. With no selection, the target starts at row
            // 0, column 0.
            if (copied == null || copied.Length == 0 || target == null) return false;
            if (!isCopy && copied.Length > 1) return false;
            var first = copied[0];
            var sel = selection != null && selection.Length > 0 ? selection[0] : new Reference(0, 0);
            if (selection != null && selection.Length > 1 && copied.Length > 1) return false;
            // The target size is the first block's, with rows and columns swapped when
            // transposing: copied A1:B3 (3 rows, 2 columns) transposed needs 2 rows and 3 columns.
            // A negative row or column of the copied block stands for all rows or columns, counted
            // on the target sheet.
            int rows = transpose ? first.ColumnCount : first.RowCount, columns = transpose ? first.RowCount : first.ColumnCount;
            if (first.Row < 0) rows = transpose ? target.ColumnCount : target.RowCount;
            if (first.Column < 0) columns = transpose ? target.RowCount : target.ColumnCount;
            // False when the block runs past the sheet end, e.g. 2 rows from row 99 of a 100-row
            // sheet (99 + 2 > 100).
            if (sel.Row + rows > target.RowCount || sel.Column + columns > target.ColumnCount) return false;
            // Only a protected Worksheet is checked, and only for locked cells inside the target
            // block.
            if (checkProtection && target is Worksheet ws && ws.IsProtected)
            {
                if (ws.ContainsLockedCell(sel.Row, sel.Column, rows, columns)) return false;
            }
            return true;
        }

        /// <summary>True for the clipboard formats a paste can take (the model's own cells, text, bitmaps).</summary>
        public static bool CanExecuteClipboardFormat(IWorksheet worksheet, uint format)
        {
            // A format is accepted either by its numeric id or by the registered name that id maps
            // to.
            string name = System.Windows.Forms.DataFormats.GetFormat((int)format).Name;
            return format == 1 || format == 13 || format == 2 || format == 8 || format == 17
                   || name == System.Windows.Forms.DataFormats.Text || name == System.Windows.Forms.DataFormats.UnicodeText
                   || name == System.Windows.Forms.DataFormats.CommaSeparatedValue || name == System.Windows.Forms.DataFormats.Html
                   || name == System.Windows.Forms.DataFormats.Bitmap || name == "XML Spreadsheet";
        }

        /// <summary>
        /// The cells the system clipboard's text makes (a sheet holding them), with their size; null when the clipboard holds
        /// no text. <paramref name="hasFormulas"/> tells whether any of them starts with '='.
        /// </summary>
        public static Worksheet LoadWorksheetFromClipboard_ReCheck(IWorksheet worksheet, out string text, out bool hasFormulas, out int rowCount, out int columnCount)
        {
            text = null;
            hasFormulas = false;
            rowCount = columnCount = 0;
            try
            {
                if (System.Windows.Forms.Clipboard.ContainsText()) text = System.Windows.Forms.Clipboard.GetText();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
            // An empty or unreadable clipboard gives null, with the out values left at their
            // defaults.
            if (string.IsNullOrEmpty(text)) return null;
            var rows = SplitText(text);
            // The scratch sheet only holds the raw strings; ExecuteCore parses them as it pastes.
            var sheet = new Worksheet(((Worksheet)worksheet)?.Workbook, "~clipboard");
            for (int r = 0; r < rows.Count; r++)
            {
                // Lines can hold different numbers of fields; columnCount is the longest line, so
                // an "a<TAB>b" line and a "c" line give 2 columns.
                columnCount = Math.Max(columnCount, rows[r].Length);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c].StartsWith("=", StringComparison.Ordinal)) hasFormulas = true;
                    // Empty fields are stored as null, so they read as blank rather than as empty
                    // text.
                    sheet.SetValue(r, c, rows[r][c].Length == 0 ? null : rows[r][c]);
                }
            }
            rowCount = rows.Count;
            return sheet;
        }

        private static List<string[]> SplitText(string text)
        {
            var lines = new List<string[]>();
            // CRLF becomes LF before splitting, and one trailing empty line (from a final line
            // break) is dropped: "a<TAB>b<CRLF>c<CRLF>" gives rows [a, b] and [c].
            var all = text.Replace("\r\n", "\n").Split('\n');
            int n = all.Length;
            if (n > 0 && all[n - 1].Length == 0) n--;
            for (int i = 0; i < n; i++) lines.Add(all[i].Split('\t'));
            return lines;
        }

        /// <summary>
        /// Only a cut's paste reports that it stops the copy; for a cut, ExecuteCore also ends the
        /// clipboard border itself.
        /// </summary>
        public override bool StopClipboardCopying => ClearSource;

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            // Text pastes need no copied block; every other kind needs a source sheet and a
            // non-empty copied range.
            if (kind != Kind.Text && (source == null || from.IsEmpty())) return CommandResult.Failed;
            return CommandResult.Succeed;
        }

        /// <summary>The block pasted into: from the active cell, the copied block's size (turned when transposing).</summary>
        private Reference TargetBlock(int rows, int columns)
        {
            var view = Worksheet.View;
            view.GetActiveCell(out int row, out int column);
            var sel = view.ActiveSelection;
            // When the active cell lies in the active selection, the paste starts at the
            // selection's top-left: selection B2:D5 with active cell C3 pastes from B2.
            if (sel.Contains(row, column)) { row = sel.Row; column = sel.Column; }
            // The end is clipped to the last row and column, so a block that does not fit comes
            // back smaller than asked. ExecuteCore finds overflow by comparing the sizes.
            return new Reference(row, column, Math.Min(Worksheet.RowCount - 1, row + rows - 1), Math.Min(Worksheet.ColumnCount - 1, column + columns - 1));
        }

        public override void SaveUndoState()
        {
            Reference target;
            // The target is sized just as ExecuteCore will size it, so the snapshot covers each
            // cell the paste writes. Text is read from the clipboard here and again at execution.
            if (kind == Kind.Text)
            {
                LoadWorksheetFromClipboard_ReCheck(Worksheet, out _, out _, out int rows, out int columns);
                // At least 1 by 1, so an empty clipboard still gives a valid block to save.
                target = TargetBlock(Math.Max(1, rows), Math.Max(1, columns));
            }
            else
            {
                var size = Normalize(from, source);
                target = transpose ? TargetBlock(size.ColumnCount, size.RowCount) : TargetBlock(size.RowCount, size.ColumnCount);
            }
            targetSnapshot = new CellsSnapshot(Worksheet, new[] { target });
            // For a cut the source block is saved too: in its own snapshot when it is on another
            // sheet, otherwise together with the target in one snapshot that replaces the one just
            // made, so both come back in one restore.
            if (ClearSource && source != null && source != Worksheet)
                sourceSnapshot = new CellsSnapshot(source, new[] { Normalize(from, source) });
            else if (ClearSource && source != null)
                targetSnapshot = new CellsSnapshot(Worksheet, new[] { target, Normalize(from, source) });
        }

        /// <summary>
        /// A negative row or column index stands for all rows or columns: a block with Row -1 spans
        /// rows 0 to RowCount - 1 of the given sheet.
        /// </summary>
        private static Reference Normalize(Reference r, Worksheet sheet)
        {
            int row = r.Row < 0 ? 0 : r.Row, column = r.Column < 0 ? 0 : r.Column;
            int row2 = r.Row < 0 ? sheet.RowCount - 1 : r.Row2, column2 = r.Column < 0 ? sheet.ColumnCount - 1 : r.Column2;
            return new Reference(row, column, row2, column2);
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var sheet = Worksheet;
            if (kind == Kind.Text)
            {
                // The clipboard is read again here; if it no longer holds text, the paste fails
                // with no change.
                var clip = LoadWorksheetFromClipboard_ReCheck(sheet, out _, out _, out int rows, out int columns);
                if (clip == null) { result.Success = false; return; }
                var at = TargetBlock(rows, columns);
                // Both loops also stop at the sheet end. Each string goes through the sheet's
                // ParseInput for that cell before SetValue, and blank fields set the target cell
                // to null.
                for (int r = 0; r < rows && at.Row + r < sheet.RowCount; r++)
                    for (int c = 0; c < columns && at.Column + c < sheet.ColumnCount; c++)
                    {
                        var text = clip.GetValue(r, c) as string;
                        sheet.SetValue(at.Row + r, at.Column + c, text == null ? null : sheet.ParseInput(at.Row + r, at.Column + c, text));
                    }
                To = at;
                Finish(ref result, at);
                return;
            }
            var src = Normalize(from, source);
            var target = transpose ? TargetBlock(src.ColumnCount, src.RowCount) : TargetBlock(src.RowCount, src.ColumnCount);
            // TargetBlock clipped the block at the sheet end, so a target smaller than the
            // (possibly transposed) source means overflow. For example, on a 100-row sheet with
            // active row 98 and 5 copied rows, the target is rows 98 to 99, and RowCount 2 < 5.
            if (target.RowCount < (transpose ? src.ColumnCount : src.RowCount) || target.ColumnCount < (transpose ? src.RowCount : src.ColumnCount))
            {
                // Past the end of the sheet: nothing is pasted, or what fits when the workbook says so.
                if (sheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Cancel)
                {
                    result.Success = false;
                    return;
                }
                // Otherwise the source is cut down to what fits, in source orientation (target
                // columns become source rows when transposing); in the example, src keeps its
                // first 2 rows.
                int rows = transpose ? target.ColumnCount : target.RowCount, columns = transpose ? target.RowCount : target.ColumnCount;
                src = new Reference(src.Row, src.Column, src.Row + rows - 1, src.Column + columns - 1);
            }
            // The copied cells are taken first, so a target overlapping the source reads the old cells.
            var scratch = new Worksheet(source.Workbook, "~paste") { RowCount = source.RowCount, ColumnCount = source.ColumnCount };
            // The scratch sheet has the source's size, so the block keeps its coordinates there;
            // every part is copied, whatever the paste type.
            source.Copy(src.Row, src.Column, src.Row, src.Column, src.RowCount, src.ColumnCount, ManipulationOptions.All, scratch);
            // A Link paste writes formulas and nothing else, and a ColumnWidths paste type writes
            // no cells.
            if (kind == Kind.Link) PasteLinks(src, target);
            else if (pasteType != PasteType.ColumnWidths) PasteCells(scratch, src, target);
            // Widths are copied column by column from the start of the copied block, only for
            // Kind.ColumnWidths, and stop at the sheet's last column.
            if (kind == Kind.ColumnWidths)
                for (int j = 0; j < src.ColumnCount && target.Column + j < sheet.ColumnCount; j++)
                    sheet.LayoutManager.SetColumnWidth(target.Column + j, source.LayoutManager.GetColumnWidth(src.Column + j));
            if (ClearSource)
            {
                // A cut empties the source block where the target does not cover it, of every part.
                foreach (var part in FormatConditions.Cut(src, source == sheet ? target : Reference.Empty))
                    source.Clear(part.Row, part.Column, part.RowCount, part.ColumnCount, ManipulationOptions.All);
                // Once a cut is pasted the copy ends; Undo starts it again in cut mode.
                sheet.WorkbookSet?.StopClipboardUI();
            }
            To = target;
            Finish(ref result, target);
        }

        private void Finish(ref CommandResult result, Reference target)
        {
            result.Worksheet = Worksheet;
            // The target becomes the selection with its top-left cell active, and the data-changed
            // notice covers just the target block.
            result.ActiveCell = new CellReference(target.Row, target.Column);
            result.SetSelection(target);
            result.CommandAction = CommandActions.SelectCell;
            Worksheet.View.AddSelection(target.Row, target.Column, target.Row2, target.Column2, true, true);
            Worksheet.MarkChanged();
            Worksheet.WorkbookSet?.UIManager?.NotifyDataChanged(Worksheet, target.Row, target.Column, target.Row2, target.Column2, UI.ActionCategory.Value);
        }

        private void PasteLinks(Reference src, Reference target)
        {
            var engine = Worksheet.Workbook.FormulaEngine;
            for (int r = 0; r < src.RowCount; r++)
                for (int c = 0; c < src.ColumnCount; c++)
                {
                    var reference = new RangeReference(src.Row + r, src.Column + c, src.Row + r, src.Column + c);
                    // Each target cell at the same offset gets "=" followed by the A1 text of its
                    // source cell, written from the source sheet as seen on this sheet.
                    string text = FormulaEngine.UnparseA1Reference(reference, source, Worksheet);
                    Worksheet.SetFormula(target.Row + r, target.Column + c, "=" + text);
                }
        }

        private void PasteCells(Worksheet scratch, Reference src, Reference target)
        {
            var sheet = Worksheet;
            // all marks the paste types that take every part. values includes the formula types,
            // since a formula cell pasted without formulas gives its value. styles and
            // numberFormats are kept apart, so the number-format types change only the number
            // format.
            bool all = pasteType == PasteType.All || pasteType == PasteType.AllMergingConditionalFormats
                       || pasteType == PasteType.AllUsingSourceTheme || pasteType == PasteType.AllExceptBorders;
            bool values = all || pasteType == PasteType.Values || pasteType == PasteType.ValuesAndNumberFormats || pasteType == PasteType.ValuesAndSourceFormats
                          || pasteType == PasteType.Formulas || pasteType == PasteType.FormulasAndNumberFormats;
            bool formulas = all || pasteType == PasteType.Formulas || pasteType == PasteType.FormulasAndNumberFormats;
            bool styles = all || pasteType == PasteType.Formats || pasteType == PasteType.ValuesAndSourceFormats;
            bool numberFormats = pasteType == PasteType.ValuesAndNumberFormats || pasteType == PasteType.FormulasAndNumberFormats;
            bool comments = all || pasteType == PasteType.CommentsAndNotes;
            // The parts beyond the cells' values and styles, copied block-wise after them.
            var parts = all ? ManipulationOptions.All & ~(ManipulationOptions.Data | ManipulationOptions.Styles | ManipulationOptions.NumberFormats)
                : pasteType == PasteType.Formats ? ManipulationOptions.ConditionalFormats | ManipulationOptions.MergedCells
                : pasteType == PasteType.Validations ? ManipulationOptions.DataValidations : ManipulationOptions.None;
            // A plain Paste with a partial options set overrides the flags from pasteType, while
            // All and None keep them. The block parts are then limited to the hyperlinks,
            // conditional formats, validations, sparklines and merges named in options.
            if (kind == Kind.Cells && options != ManipulationOptions.All && options != ManipulationOptions.None)
            {
                values = ManipulationParts.Values(options);
                formulas = ManipulationParts.Formulas(options);
                styles = ManipulationParts.Styles(options);
                comments = ManipulationParts.Comments(options);
                parts = options & (ManipulationOptions.Hyperlinks | ManipulationOptions.ConditionalFormats | ManipulationOptions.DataValidations
                                   | ManipulationOptions.Sparklines | ManipulationOptions.MergedCells);
            }
            // Transposed, the notes go cell by cell below; the other parts keep their shape and are left.
            if (transpose) parts = ManipulationOptions.None;
            else if (comments) parts |= ManipulationOptions.Comments;
            // Offsets are in source orientation, and tr and tc swap them when transposing, so
            // source offset (1, 2) lands at target offset (2, 1).
            foreach (var offset in Offsets(scratch, src, target))
            {
                int r = offset.Key, c = offset.Value;
                int sr = src.Row + r, sc = src.Column + c;
                int tr = target.Row + (transpose ? c : r), tc = target.Column + (transpose ? r : c);
                var cell = scratch.FindCell(sr, sc);
                // A cell with neither value nor formula counts as blank, and skipBlanks then
                // leaves the target's value as it is.
                bool blank = cell == null || (cell.Value == null && cell.Formula == null);
                if (values && !(skipBlanks && blank))
                {
                    // A formula is copied as a formula only when formulas are pasted and no
                    // operation applies. Otherwise the value is pasted, and for a formula cell
                    // that is its computed value read from the source sheet.
                    if (formulas && cell?.Formula != null && operation == PasteSpecialOperation.None)
                        sheet.SetExpression(tr, tc, cell.Formula);
                    else
                    {
                        object v = cell?.Formula != null ? source.GetValue(sr, sc) : cell?.Value;
                        // With an operation, the pasted value is combined with the target's
                        // current value (see Combine).
                        if (operation != PasteSpecialOperation.None) v = Combine(sheet.GetValue(tr, tc), v);
                        sheet.SetValue(tr, tc, v);
                    }
                }
                // A blank cell's style is still pasted when the source cell has a style of its
                // own; only an unstyled blank is skipped. A missing or unstyled source cell pastes
                // StyleFormat.Empty.
                if ((styles || numberFormats) && !(skipBlanks && blank && (cell == null || !cell.HasStyle)))
                {
                    var from = cell != null && cell.HasStyle ? cell.Style : StyleFormat.Empty;
                    var to = sheet.GetStyleFormat(tr, tc, false);
                    // The number-format-only types change just that field of the target's style.
                    // AllExceptBorders takes the source style but keeps the target's border.
                    if (numberFormats && !styles) to.NumberFormat = from.NumberFormat;
                    else if (pasteType == PasteType.AllExceptBorders) { var border = to.Border; to = from; to.Border = border; }
                    else to = from;
                    sheet.SetStyleFormat(tr, tc, 1, 1, to);
                }
                // Comments go cell by cell only when transposing, because then no block parts are
                // copied.
                if (comments && transpose && scratch.GetComment(sr, sc) is CommentBase note)
                    sheet.GetCommentStorage()[tr, tc] = Worksheet.CopyComment(note, sheet, tr, tc);
            }
            // The remaining parts are copied after the cell loop, as one block from the scratch
            // sheet to the target's top-left.
            if (parts != ManipulationOptions.None)
                scratch.Copy(src.Row, src.Column, target.Row, target.Column, src.RowCount, src.ColumnCount, parts, sheet);
        }

        /// <summary>
        /// The (row, column) offsets in the copied block to paste: every cell of a small block; for a big one (whole rows or
        /// columns) only the cells stored in the source or the target, so the rest of the block is not visited.
        /// </summary>
        private IEnumerable<KeyValuePair<int, int>> Offsets(Worksheet scratch, Reference src, Reference target)
        {
            // Blocks up to 100000 cells are walked in full, row by row; 1000 rows by 100 columns
            // still is.
            if ((long)src.RowCount * src.ColumnCount <= 100000)
            {
                for (int r = 0; r < src.RowCount; r++)
                    for (int c = 0; c < src.ColumnCount; c++)
                        yield return new KeyValuePair<int, int>(r, c);
                yield break;
            }
            // Bigger blocks visit only stored cells: those of the source block in the scratch
            // copy, and those of the target, so filled target cells facing an empty source cell
            // are visited too. Each offset is keyed as the row shifted 20 bits left OR the column,
            // e.g. (3, 5) gives 3 * 1048576 + 5 = 3145733, so an offset found in both is visited
            // once.
            var seen = new HashSet<long>();
            var list = new List<KeyValuePair<int, int>>();
            foreach (var kv in scratch.CellsIn(src.Row, src.Column, src.RowCount, src.ColumnCount))
                if (seen.Add(((long)(kv.Key.r - src.Row) << 20) | (uint)(kv.Key.c - src.Column)))
                    list.Add(new KeyValuePair<int, int>(kv.Key.r - src.Row, kv.Key.c - src.Column));
            foreach (var kv in Worksheet.CellsIn(target.Row, target.Column, target.RowCount, target.ColumnCount))
            {
                // Target cells map back to source offsets, with row and column swapped when
                // transposing.
                int r = transpose ? kv.Key.c - target.Column : kv.Key.r - target.Row;
                int c = transpose ? kv.Key.r - target.Row : kv.Key.c - target.Column;
                if (seen.Add(((long)r << 20) | (uint)c)) list.Add(new KeyValuePair<int, int>(r, c));
            }
            // The list is filled completely before anything is yielded, so the paste loop's writes
            // to the target can't disturb the cell enumerations above.
            foreach (var o in list) yield return o;
        }

        private object Combine(object existing, object pasted)
        {
            // A missing value counts as 0, so adding 5 onto a blank cell gives 5. If either side
            // is not a number, such as text, the pasted value is kept as it is.
            bool a = TryNumber(existing ?? 0.0, out double x);
            bool b = TryNumber(pasted ?? 0.0, out double y);
            if (!a || !b) return pasted;
            switch (operation)
            {
                case PasteSpecialOperation.Add: return x + y;
                case PasteSpecialOperation.Subtract: return x - y;
                case PasteSpecialOperation.Multiply: return x * y;
                // Existing 10 and pasted 4 give 14, 6, 40 or 2.5; dividing by a pasted 0 gives the
                // DivideByZero error value instead of a number.
                case PasteSpecialOperation.Divide: return y == 0 ? (object)CalcError.DivideByZero : x / y;
                default: return pasted;
            }
        }

        private static bool TryNumber(object value, out double number)
        {
            // After CellValue.Normalize, a double is taken as is and a bool as 1 or 0; anything
            // else is not a number.
            var v = CellValue.Normalize(value);
            if (v is double d) { number = d; return true; }
            if (v is bool flag) { number = flag ? 1 : 0; return true; }
            number = 0;
            return false;
        }

        public override CommandResult Undo(bool notify = true)
        {
            // Fails when SaveUndoState never ran, since there is then nothing to put back.
            if (targetSnapshot == null) return CommandResult.Failed;
            targetSnapshot.Restore();
            sourceSnapshot?.Restore();
            // After a cut is undone, its source block is shown as being cut again, as it was
            // before the paste.
            if (ClearSource && source != null)
                Worksheet.WorkbookSet?.StartClipboardUI(new[] { new WorksheetReference(source, from) }, true);
            if (notify) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
