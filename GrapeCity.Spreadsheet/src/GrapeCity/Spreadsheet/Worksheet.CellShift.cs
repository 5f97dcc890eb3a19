using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet
    {
        /// <summary>
        /// Inserts or deletes the cells of <paramref name="block"/>, moving the cells below it up or down (<paramref name="vertical"/>)
        /// or those right of it left or right, within the block's columns or rows only: their hyperlinks, notes, merged blocks,
        /// conditional formats, validations and sparklines go with them; formulas and names of the workbook that name moved cells
        /// follow them, references to deleted cells become #REF!. A merged block that lies partly in the block's columns (rows)
        /// and reaches the moving cells refuses the action, leaving everything as it was.
        /// </summary>
        internal ActionResult<Worksheet> ShiftCells(Reference block, bool vertical, bool delete)
        {
            int index = vertical ? block.Row : block.Column;
            int count = vertical ? block.RowCount : block.ColumnCount;
            int bandStart = vertical ? block.Column : block.Row, bandEnd = vertical ? block.Column2 : block.Row2;
            if (count <= 0) return ActionResult<Worksheet>.Succeeded(this);
            var move = new CellMove(this, vertical, index, count, delete, bandStart, bandEnd);
            var merges = LayoutManager.MergedCells.Find(0, 0, int.MaxValue, int.MaxValue).ToList();
            foreach (var m in merges)
                if (move.Straddles(m))
                    return ActionResult<Worksheet>.Failed(this, UI.ActionCategory.Layout, m, Localization.Localizer.Exceptions.GetLocalizedText("Worksheet.MergedCellPartly"));
            Workbook.AdjustReferences(this, vertical, index, count, delete, bandStart, bandEnd);
            MoveCells(move);
            LayoutManager.MergedCells.Clear();
            foreach (var m in merges)
                foreach (var moved in move.MapRange(m))
                    LayoutManager.MergedCells.Merge(moved.Row, moved.Column, moved.Row2, moved.Column2);
            Changed();
            return ActionResult<Worksheet>.Succeeded(this);
        }

        /// <summary>Moves what the cells hold (values, formulas, styles, hyperlinks, notes, condition ranges, sparklines) as <paramref name="move"/> says.</summary>
        private void MoveCells(CellMove move)
        {
            Remap(cells, move);
            if (hyperlinks != null) Remap(hyperlinks, move);
            if (comments != null)
            {
                var notes = comments.Items().ToList();
                comments.Clear();
                foreach (var kv in notes)
                {
                    int r = kv.Key.Row, c = kv.Key.Column;
                    if (!move.Map(ref r, ref c)) continue;
                    kv.Value.Row = r;
                    kv.Value.Column = c;
                    comments[r, c] = kv.Value;
                }
            }
            if (formatConditions != null)
            {
                formatConditions.Move(move);
                // Rules put on the sheet without a group keep ranges of their own.
                foreach (var rule in formatConditions.Rules.Where(r => r.RangeItem == null).ToList())
                {
                    var kept = rule.Ranges.SelectMany(move.MapRange).ToArray();
                    rule.SetRanges(kept);
                    if (kept.Length == 0) rule.Delete();
                }
            }
            dataValidations?.Move(move);
            sparklines?.Move(move);
        }

        private static void Remap<T>(Dictionary<long, T> items, CellMove move)
        {
            var moved = new Dictionary<long, T>();
            foreach (var kv in items)
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                if (move.Map(ref r, ref c)) moved[Key(r, c)] = kv.Value;
            }
            items.Clear();
            foreach (var kv in moved) items[kv.Key] = kv.Value;
        }

        /// <summary>
        /// What inserting or deleting cells moves besides the cells and the layout (row and column styles, hyperlinks, notes,
        /// the ranges of rules, sparklines, shape anchors, tables), to put back with <see cref="RestoreShiftState"/>; the
        /// groups of conditional formats and validations are put back by the sheet's <see cref="Commands.CellsSnapshot"/>.
        /// </summary>
        internal object SaveShiftState() => new object[]
        {
            new Dictionary<int, StyleFormat>(rowStyles),
            new Dictionary<int, StyleFormat>(columnStyles),
            hyperlinks == null ? null : new Dictionary<long, Hyperlink>(hyperlinks),
            comments?.Items().ToList(),
            formatConditions?.Rules.Select(r => Tuple.Create(r, r.Priority, r.Ranges.ToArray())).ToList(),
            sparklines?.SaveState(),
            drawing?.SaveAnchors(),
            Tables.Cast<Table>().Select(t => Tuple.Create(t, t.Location)).ToList(),
        };

        internal void RestoreShiftState(object state)
        {
            var s = (object[])state;
            void Put<TKey, TValue>(Dictionary<TKey, TValue> target, object saved)
            {
                target.Clear();
                foreach (var kv in (Dictionary<TKey, TValue>)saved) target[kv.Key] = kv.Value;
            }
            Put<int, StyleFormat>(rowStyles, s[0]);
            Put<int, StyleFormat>(columnStyles, s[1]);
            hyperlinks = s[2] == null ? null : new Dictionary<long, Hyperlink>((Dictionary<long, Hyperlink>)s[2]);
            if (s[3] != null)
            {
                comments.Clear();
                foreach (var kv in (List<KeyValuePair<Reference, CommentBase>>)s[3])
                {
                    kv.Value.Row = kv.Key.Row;
                    kv.Value.Column = kv.Key.Column;
                    comments[kv.Key.Row, kv.Key.Column] = kv.Value;
                }
            }
            if (s[4] != null)
            {
                foreach (var r in (List<Tuple<CfRule, int, Reference[]>>)s[4])
                {
                    if (r.Item1.GetFormatConditions() != formatConditions) formatConditions.Add(r.Item1);
                    r.Item1.Priority = r.Item2;
                    r.Item1.SetRanges(r.Item3);
                }
                formatConditions.Renumber();
            }
            if (s[5] != null) sparklines.RestoreState(s[5]);
            if (s[6] != null) drawing.RestoreAnchors(s[6]);
            foreach (var t in (List<Tuple<Table, Reference>>)s[7])
            {
                Tables.Restore(t.Item1);
                t.Item1.Location = t.Item2;
            }
            Changed();
        }
    }
}
