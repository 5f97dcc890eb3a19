using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet
    {
        /// <summary>
        /// Inserts or deletes the cells of <paramref name="block"/>, moving the cells below it up or down (<paramref name="vertical"/>)
        /// or those right of it left or right, within the block's columns or rows only: their hyperlinks, notes, merged blocks,
        /// conditional formats, validations, sparklines, tables and the shapes within those columns (rows) go with them; formulas
        /// and names of the workbook that name moved cells follow them, references to deleted cells become #REF!. A merged block
        /// or a table that lies partly in the block's columns (rows) and reaches the moving cells refuses the action, leaving
        /// everything as it was.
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
            foreach (Table t in Tables)
                if (move.Straddles(t.Location))
                    return ActionResult<Worksheet>.Failed(this, UI.ActionCategory.Layout, t.Location, "The cells of a table can't be shifted apart from the table.");
            Workbook.AdjustReferences(this, vertical, index, count, delete, bandStart, bandEnd);
            var shapes = drawing?.GetRectangles();
            MoveCells(move);
            Tables.Shift(move);
            drawing?.Move(move, shapes);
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

        /// <summary>
        /// Rewrites the formulas of this sheet's conditional format rules and validations after cells of <paramref name="target"/>
        /// moved, as <see cref="AdjustFormulas"/> does the cells' formulas: each is written for the top-left cell of its ranges,
        /// which moves with them.
        /// </summary>
        private void AdjustRuleFormulas(Worksheet target, bool rows, int index, int count, bool delete, int bandStart, int bandEnd)
        {
            var move = new CellMove(target, rows, index, count, delete, bandStart, bandEnd);
            Expression Adjust(Expression e, int[] at) => ReferenceAdjuster.Adjust(e, this, target, at[0], at[1], at[2], at[3], rows, index, count, delete, bandStart, bandEnd);
            foreach (var rule in formatConditions?.Rules ?? new List<CfRule>())
            {
                var at = Corners(rule.Ranges, move, target);
                for (int i = 0; at != null && i < rule.GetValuesCount(); i++)
                {
                    var v = rule.GetValue(i);
                    if (v.Formula != null) rule.SetValue(i, v.WithFormula(Adjust(v.Formula, at)));
                }
            }
            foreach (var v in dataValidations?.Groups.OfType<BuiltInDataValidation>() ?? Enumerable.Empty<BuiltInDataValidation>())
            {
                var at = Corners(v.Ranges, move, target);
                if (at != null) v.AdjustFormulas(e => Adjust(e, at), at[2], at[3]);
            }
        }

        /// <summary>The formulas of the conditional format rules and validations, to put back with <see cref="RestoreRuleFormulas"/> (an undo).</summary>
        internal object SaveRuleFormulas() => Tuple.Create(
            formatConditions?.Rules.Select(r => Tuple.Create(r, Enumerable.Range(0, r.GetValuesCount()).Select(r.GetValue).ToArray())).ToList(),
            dataValidations?.Groups.OfType<BuiltInDataValidation>().Select(v => Tuple.Create(v, v.Formula1, v.Formula2)).ToList());

        internal void RestoreRuleFormulas(object state)
        {
            var s = (Tuple<List<Tuple<CfRule, CfValue[]>>, List<Tuple<BuiltInDataValidation, string, string>>>)state;
            foreach (var r in s.Item1 ?? new List<Tuple<CfRule, CfValue[]>>())
                for (int i = 0; i < r.Item2.Length; i++) r.Item1.SetValue(i, r.Item2[i]);
            foreach (var v in s.Item2 ?? new List<Tuple<BuiltInDataValidation, string, string>>())
            {
                v.Item1.Formula1 = v.Item2;
                v.Item1.Formula2 = v.Item3;
            }
        }

        /// <summary>The top-left cell of ranges before and after <paramref name="move"/> (row, column, new row, new column), or null when none is left.</summary>
        private int[] Corners(IList<Reference> ranges, CellMove move, Worksheet target)
        {
            var moved = this == target ? ranges.SelectMany(move.MapRange).ToList() : ranges;
            if (moved.Count == 0) return null;
            ArrayHelper.FindTopLeft(ranges, out int row, out int column);
            ArrayHelper.FindTopLeft(moved, out int newRow, out int newColumn);
            return new[] { Math.Max(row, 0), Math.Max(column, 0), Math.Max(newRow, 0), Math.Max(newColumn, 0) };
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
