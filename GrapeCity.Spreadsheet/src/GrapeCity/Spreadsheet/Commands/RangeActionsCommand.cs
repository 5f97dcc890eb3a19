/*
 * Runs block edits on a worksheet as one undoable command: each constructor fixes one action and
 * its arguments, ExecuteCore switches on that action, and Undo restores cell snapshots.
 * SaveUndoState must run before ExecuteCore (BeforeExecute calls it) so the snapshots hold the
 * cells as they were. For a copy, move or text split it also keeps the target area, in the
 * source's snapshot when both are on one sheet and in a separate one otherwise. Whole turns
 * references with a negative row or column into concrete bounds, for both snapshotting and
 * executing.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Actions on blocks of cells kept for undo: clearing parts of blocks, copying or moving a block (to another sheet too),
    /// removing duplicate rows, splitting text into columns, clearing or removing hyperlinks. A command made only to keep
    /// blocks (<see cref="SaveUndoState"/> then <see cref="Undo"/>) puts them back as they were.
    /// </summary>
    public class RangeActionsCommand : Command
    {
        /// <summary>What a copy/move does: Paste alone copies the block, Copy | Paste moves it.</summary>
        [Flags]
        public enum Actions
        {
            None = 0,
            Copy = 1,
            Paste = 2,
            /// <summary>
            /// Only Copy and Paste are combined: Copy | Paste, which is 3, means move; each of the
            /// other values is set alone by its own constructor or factory.
            /// </summary>
            Clear = 4,
            RemoveDuplicates = 8,
            TextToColumns = 16,
            ClearHyperlinks = 32,
            RemoveHyperlinks = 64,
        }

        private readonly Actions action;
        private readonly Reference[] ranges;
        private readonly ManipulationOptions options;
        private readonly Worksheet target;
        /// <summary>
        /// In SaveUndoState and the text split, a negative value stands for the source block's own
        /// row or column.
        /// </summary>
        private readonly int targetRow, targetColumn;
        private readonly int[] columns;
        private readonly YesNoGuess header;
        /// <summary>
        /// Set only by the text-to-columns constructor; it is called with the command's sheet and
        /// returns the written area's width in columns and its height in source rows.
        /// </summary>
        private readonly Func<Worksheet, GrapeCity.Drawing.SizeInt> split;
        /// <summary>
        /// snapshot keeps the source blocks, plus the target area when it is on the same sheet;
        /// targetSnapshot keeps the target area only when it is on another sheet. Both stay null
        /// until SaveUndoState runs.
        /// </summary>
        private CellsSnapshot snapshot, targetSnapshot;

        /// <summary>Clears the parts <paramref name="options"/> names of the blocks (or only keeps them, for undo).</summary>
        public RangeActionsCommand(Worksheet worksheet, Reference[] ranges, ManipulationOptions options)
            : base(worksheet)
        {
            action = Actions.Clear;
            // A null list becomes empty, so the Clear loop does nothing and ExecuteCore reports a
            // change at cell (0,0).
            this.ranges = ranges ?? new Reference[0];
            this.options = options;
        }

        public RangeActionsCommand(Worksheet worksheet, Reference range, ManipulationOptions options)
            : this(worksheet, new[] { range }, options)
        {
        }

        /// <summary>Removes the rows of the block repeating an earlier row on <paramref name="columns"/> (offsets in the block); the header row stays.</summary>
        public RangeActionsCommand(Worksheet worksheet, Reference range, int[] columns, YesNoGuess header)
            : base(worksheet)
        {
            action = Actions.RemoveDuplicates;
            ranges = new[] { range };
            // An empty list means every column of the block is compared (see Columns).
            this.columns = columns ?? new int[0];
            this.header = header;
        }

        /// <summary>Copies (<see cref="Actions.Paste"/>) or moves (Copy | Paste) a block to (targetRow, targetColumn) of <paramref name="targetSheet"/>.</summary>
        public RangeActionsCommand(Worksheet worksheet, int row, int column, int rowCount, int columnCount, Worksheet targetSheet, int targetRow, int targetColumn,
                                   ManipulationOptions options, Actions action, bool notify)
            : base(worksheet)
        {
            // None is treated as a plain copy.
            this.action = action == Actions.None ? Actions.Paste : action;
            // rowCount and columnCount give inclusive ends: row 3 with rowCount 2 covers rows 3
            // and 4.
            ranges = new[] { new Reference(row, column, row + rowCount - 1, column + columnCount - 1) };
            target = targetSheet ?? worksheet;
            this.targetRow = targetRow;
            this.targetColumn = targetColumn;
            this.options = options;
        }

        /// <summary>Splits the texts of a block's first column into columns from (destinationRow, destinationColumn) of <paramref name="destination"/>.</summary>
        public RangeActionsCommand(Worksheet worksheet, int row, int column, int rowCount, int columnCount, Worksheet destination, int destinationRow, int destinationColumn,
                                   TextParsingType parsingType, TextQualifier textQualifier, bool consecutiveDelimiter, bool tab, bool semicolon, bool comma,
                                   bool space, bool other, char otherChar, Tuple<int, ColumnDataType>[] fieldInfo, char decimalSeparator, char thousandsSeparator,
                                   bool trailingMinusNumbers)
            : base(worksheet)
        {
            action = Actions.TextToColumns;
            ranges = new[] { new Reference(row, column, row + rowCount - 1, column + columnCount - 1) };
            target = destination ?? worksheet;
            targetRow = destinationRow;
            targetColumn = destinationColumn;
            split = sheet =>
            {
                // The fields are split on the source sheet's texts and written on the destination.
                var texts = new List<string>();
                // Only the block's first column is read, one text per row; columnCount plays no
                // part in the split.
                for (int r = row; r < row + rowCount; r++) texts.Add(sheet.GetText(r, column));
                var splitter = new TextToColumnsSplitter(parsingType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo);
                // Negative destination coordinates fall back to the source cell, so fields are
                // written from the source's row and column on the target sheet.
                int toRow = destinationRow < 0 ? row : destinationRow, toColumn = destinationColumn < 0 ? column : destinationColumn, width = 0;
                for (int i = 0; i < texts.Count; i++)
                {
                    // A null text writes nothing for its row but still counts toward the height
                    // returned.
                    if (texts[i] == null) continue;
                    var fields = splitter.Split(texts[i]);
                    int c = toColumn;
                    for (int f = 0; f < fields.Count; f++)
                    {
                        var type = splitter.TypeOf(f);
                        // Skipped fields take no column, so later fields move left.
                        if (type == ColumnDataType.Skip) continue;
                        // Fields past the target sheet's last column are dropped.
                        if (c >= target.ColumnCount) break;
                        target.SetValue(toRow + i, c, splitter.Convert(target, toRow + i, c, fields[f], type, decimalSeparator, thousandsSeparator, trailingMinusNumbers));
                        c++;
                    }
                    // width is the widest written row: rows giving 3 and 5 written fields yield 5.
                    width = Math.Max(width, c - toColumn);
                }
                // ExecuteCore hands this size back to the caller as the result's CustomData.
                return new GrapeCity.Drawing.SizeInt(width, texts.Count);
            };
        }

        /// <summary>
        /// Used by the hyperlink factories; options keep their default value.
        /// </summary>
        private RangeActionsCommand(Worksheet worksheet, Reference[] ranges, Actions action)
            : base(worksheet)
        {
            this.action = action;
            this.ranges = ranges ?? new Reference[0];
        }

        /// <summary>Takes the hyperlinks off the cells, keeping their formats.</summary>
        public static RangeActionsCommand ClearHyperlinks(Worksheet worksheet, Reference[] ranges) => new RangeActionsCommand(worksheet, ranges, Actions.ClearHyperlinks);

        /// <summary>Takes the hyperlinks and their formats (font colour and underline) off the cells.</summary>
        public static RangeActionsCommand RemoveHyperlinks(Worksheet worksheet, Reference[] ranges) => new RangeActionsCommand(worksheet, ranges, Actions.RemoveHyperlinks);

        public Actions Action => action;

        public IList<Reference> Ranges => ranges;

        public ManipulationOptions Options => options;

        /// <summary>Keeps the cells the command will change (before anything changes).</summary>
        public void BeforeExecute() => SaveUndoState();

        public override bool StopClipboardCopying => action != Actions.Clear;

        private Reference Whole(Worksheet sheet, Reference r)
        {
            // Example: Row -1 with columns 2..3 on a 100-row sheet becomes rows 0..99, columns
            // 2..3.
            int row = r.Row < 0 ? 0 : r.Row, column = r.Column < 0 ? 0 : r.Column;
            int row2 = r.Row < 0 ? sheet.RowCount - 1 : r.Row2, column2 = r.Column < 0 ? sheet.ColumnCount - 1 : r.Column2;
            return new Reference(row, column, row2, column2);
        }

        public override void SaveUndoState()
        {
            // The source blocks are kept for every action, so Undo can restore them.
            snapshot = new CellsSnapshot(Worksheet, ranges);
            if ((action & Actions.Paste) != 0 || action == Actions.TextToColumns)
            {
                // Only the first range counts for a copy, move or split.
                var b = Whole(Worksheet, ranges[0]);
                int rows = action == Actions.TextToColumns ? b.RowCount : b.RowCount;
                int tr = targetRow < 0 ? b.Row : targetRow, tc = targetColumn < 0 ? b.Column : targetColumn;
                // A split can write any number of columns, so its target area runs to the sheet's
                // last column; a copy or move keeps an area the block's size, clipped at the
                // target sheet's edge, so a 4-row block sent to row 98 of a 100-row sheet keeps
                // rows 98..99.
                var to = action == Actions.TextToColumns
                    ? new Reference(tr, tc, tr + rows - 1, target.ColumnCount - 1)
                    : new Reference(tr, tc, Math.Min(target.RowCount - 1, tr + b.RowCount - 1), Math.Min(target.ColumnCount - 1, tc + b.ColumnCount - 1));
                // On the same sheet both areas go into one snapshot that replaces the source-only
                // one, so a single Restore puts back source and target together.
                if (target == Worksheet) snapshot = new CellsSnapshot(Worksheet, new[] { b, to });
                else targetSnapshot = new CellsSnapshot(target, new[] { to });
            }
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var sheet = Worksheet;
            // changed starts as the first block and is replaced by the target area after a copy or
            // move.
            Reference changed = ranges.Length > 0 ? Whole(sheet, ranges[0]) : new Reference(0, 0);
            switch (action)
            {
                case Actions.Clear:
                    foreach (var r in ranges)
                    {
                        var b = Whole(sheet, r);
                        sheet.Clear(b.Row, b.Column, b.RowCount, b.ColumnCount, options);
                        // Hyperlinks are removed in a separate pass after Clear, when
                        // ManipulationParts.Hyperlinks(options) is true.
                        if (ManipulationParts.Hyperlinks(options))
                            foreach (var h in sheet.HyperlinksIn(b)) sheet.SetHyperlink(h.Key.Row, h.Key.Column, null);
                    }
                    break;
                case Actions.ClearHyperlinks:
                case Actions.RemoveHyperlinks:
                    foreach (var r in ranges)
                        foreach (var h in sheet.HyperlinksIn(Whole(sheet, r)))
                        {
                            sheet.SetHyperlink(h.Key.Row, h.Key.Column, null);
                            if (action == Actions.RemoveHyperlinks)
                                sheet.ModifyStyle(h.Key.Row, h.Key.Column, 1, 1, (ref StyleFormat f) => { f.Font = Font.Empty; });
                        }
                    break;
                case Actions.RemoveDuplicates:
                    RemoveDuplicateRows(Whole(sheet, ranges[0]));
                    break;
                case Actions.TextToColumns:
                    // The split writes through the lambda onto the target sheet, not through
                    // sheet.
                    result.CustomData = split(sheet);
                    break;
                default:
                    var src = Whole(sheet, ranges[0]);
                    // No options means every part of the cells is copied or moved.
                    var copyOptions = options == ManipulationOptions.None ? ManipulationOptions.All : options;
                    // The Copy bit selects Move, so Copy | Paste moves and Paste alone copies.
                    var res = (action & Actions.Copy) != 0
                        ? sheet.Move(src.Row, src.Column, targetRow, targetColumn, src.RowCount, src.ColumnCount, copyOptions, target)
                        : sheet.Copy(src.Row, src.Column, targetRow, targetColumn, src.RowCount, src.ColumnCount, copyOptions, target);
                    // On failure neither MarkChanged nor the UI notification runs.
                    if (!res.Success) { result.Success = false; return; }
                    // A 2x3 block sent to (10,4) reports rows 10..11, columns 4..6.
                    changed = new Reference(targetRow, targetColumn, targetRow + src.RowCount - 1, targetColumn + src.ColumnCount - 1);
                    break;
            }
            result.Worksheet = sheet;
            sheet.MarkChanged();
            // Paste and split report the target sheet; the other actions report the command's own
            // sheet.
            var notifySheet = (action & Actions.Paste) != 0 || action == Actions.TextToColumns ? target : sheet;
            sheet.WorkbookSet?.UIManager?.NotifyDataChanged(notifySheet, changed.Row, changed.Column, changed.Row2, changed.Column2, UI.ActionCategory.Value);
        }

        private void RemoveDuplicateRows(Reference block)
        {
            var sheet = Worksheet;
            // Only an explicit Yes leaves the first row out of the comparison; No and Guess both
            // compare it.
            int first = block.Row + (header == YesNoGuess.Yes ? 1 : 0);
            var keys = columns.Length > 0 ? columns : Columns(block.ColumnCount);
            var seen = new HashSet<string>();
            var keep = new List<int>();
            for (int r = first; r <= block.Row2; r++)
            {
                var parts = new List<string>();
                foreach (int k in keys)
                {
                    var v = CellValue.Normalize(sheet.GetValue(r, block.Column + k));
                    // Each key value becomes its type name plus its invariant, upper-cased text,
                    // so "abc" and "ABC" match while the number 1 and the text "1" do not; an
                    // empty cell becomes a fixed marker.
                    parts.Add(v == null ? "\u0001" : (v.GetType().Name + ":" + Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant()));
                }
                // HashSet.Add returns false for a repeat, so only the first row with each key is
                // kept, in sheet order.
                if (seen.Add(string.Join("\u0000", parts))) keep.Add(r);
            }
            // Returns early when every row is unique.
            if (keep.Count == block.Row2 - first + 1) return;
            // The rows are copied to a scratch sheet of the same size and the block is cleared;
            // each kept row is then copied back to the next row from first, packing them upward
            // and leaving the bottom rows cleared.
            var scratch = new Worksheet(sheet.Workbook, "~unique") { RowCount = sheet.RowCount, ColumnCount = sheet.ColumnCount };
            sheet.Copy(first, block.Column, first, block.Column, block.Row2 - first + 1, block.ColumnCount, ManipulationParts.Reordered, scratch);
            sheet.Clear(first, block.Column, block.Row2 - first + 1, block.ColumnCount, ManipulationParts.Reordered);
            for (int i = 0; i < keep.Count; i++)
                scratch.Copy(keep[i], block.Column, first + i, block.Column, 1, block.ColumnCount, ManipulationParts.Reordered, sheet);
            // Rows 1..5 where rows 3 and 5 repeat row 1 give keep = {1, 2, 4}; these return to
            // rows 1..3, and RemovedRowCount = 5 - 3 = 2.
            RemovedRowCount = block.Row2 - first + 1 - keep.Count;
        }

        /// <summary>The rows the last removal of duplicates took out.</summary>
        public int RemovedRowCount { get; private set; }

        /// <summary>
        /// Offsets 0 to count-1, which cover every column of the block.
        /// </summary>
        private static int[] Columns(int count)
        {
            var a = new int[count];
            for (int i = 0; i < count; i++) a[i] = i;
            return a;
        }

        public override CommandResult Undo(bool notify = true)
        {
            // Without SaveUndoState there is nothing to restore, so the undo fails.
            if (snapshot == null) return CommandResult.Failed;
            snapshot.Restore();
            // The target snapshot exists only when the target was another sheet.
            targetSnapshot?.Restore();
            // The whole workbook is invalidated, not just the changed area.
            if (notify) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
