using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.Forecast;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Helpers of the dialogs over sheets: the rows or columns blocks cover, the range duplicates are removed from, fixed-width split points, slicers in a block.</summary>
    public static class SpreadsheetHelper
    {
        /// <summary>
        /// The distinct runs of rows (or columns) the blocks cover, merged and sorted: their first and last indexes;
        /// gives the number of runs.
        /// </summary>
        public static int GetDistinctRange(Reference[] ranges, bool rows, out int[] starts, out int[] ends)
        {
            var spans = (ranges ?? new Reference[0]).Select(r => rows ? Tuple.Create(r.Row, r.Row2) : Tuple.Create(r.Column, r.Column2)).OrderBy(t => t.Item1).ToList();
            var s = new List<int>();
            var e = new List<int>();
            foreach (var t in spans)
            {
                if (s.Count > 0 && t.Item1 <= e[e.Count - 1] + 1) e[e.Count - 1] = Math.Max(e[e.Count - 1], t.Item2);
                else { s.Add(t.Item1); e.Add(t.Item2); }
            }
            starts = s.ToArray();
            ends = e.ToArray();
            return starts.Length;
        }

        /// <summary>
        /// The series of FORECAST.ETS over the cells of <paramref name="values"/> and <paramref name="timeline"/> (each read
        /// row by row): sorted by time, duplicates aggregated, missing points interpolated (<paramref name="fillMissing"/> 1)
        /// or zeros (0). Null with <paramref name="error"/> None when the timeline has no even step.
        /// </summary>
        public static IEtsModel GenerateEtsModel(WorksheetReference values, WorksheetReference timeline, int fillMissing, AggregateFunction aggregation, out CalcError error)
            => EtsModel.Create(Cells(values), Cells(timeline), fillMissing == 1, aggregation, out error);

        private static List<object> Cells(WorksheetReference reference)
        {
            var sheet = (WorksheetBase)reference.Worksheet;
            var r = reference.Range;
            var list = new List<object>();
            for (int row = r.Row; row <= r.Row2; row++)
                for (int column = r.Column; column <= r.Column2; column++)
                    list.Add(CellValue.Normalize(sheet.GetValue(row, column)));
            return list;
        }

        /// <summary>
        /// The range duplicates are removed from: the table holding the block's first cell (all of it, its header too: the
        /// caller skips it), else the block cut to the cells the sheet uses; <paramref name="table"/> is that table or null.
        /// With <paramref name="dataOnly"/> a table's total row is left out.
        /// </summary>
        public static void GetRemoveDuplicatesRange(Worksheet sheet, ref Reference range, out Table table, bool dataOnly)
        {
            table = sheet.Tables.Find(Math.Max(0, range.Row), Math.Max(0, range.Column));
            if (table != null)
            {
                var t = table.Location;
                range = dataOnly && table.ShowTotals && t.RowCount > 1 ? new Reference(t.Row, t.Column, t.Row2 - 1, t.Column2) : t;
                return;
            }
            sheet.RefineAccessibleRangeReference(ref range);
        }

        /// <summary>
        /// The columns where fixed-width text splits: the positions (after the first) where every line has a space just before a
        /// character that is not one; null when there is none.
        /// </summary>
        public static int[] SplitTextPosition(string[] lines)
        {
            if (lines == null || lines.Length == 0) return null;
            int width = lines.Max(l => l?.Length ?? 0);
            var positions = new List<int>();
            for (int p = 1; p < width; p++)
            {
                bool boundary = true, any = false;
                foreach (var l in lines)
                {
                    if (string.IsNullOrEmpty(l)) continue;
                    if (p >= l.Length) continue;
                    any = true;
                    if (!(l[p - 1] == ' ' && l[p] != ' ')) { boundary = false; break; }
                }
                if (boundary && any) positions.Add(p);
            }
            return positions.Count == 0 ? null : positions.ToArray();
        }

        /// <summary>True when a slicer of the sheet is anchored in the block (-1: the whole sheet).</summary>
        public static bool ContainsSlicer(Worksheet sheet, int row = -1, int column = -1, int row2 = -1, int column2 = -1)
        {
            var drawing = sheet.Drawing;
            for (int i = 0; i < drawing.Count; i++)
            {
                if (!(drawing[i] is Drawing.GraphicFrame frame) || !(frame.GraphicObject is Slicers.Slicer)) continue;
                if (row < 0 || column < 0) return true;
                var a = frame.StartAnchorPoint;
                if (a.Row >= row && a.Row <= row2 && a.Column >= column && a.Column <= column2) return true;
            }
            return false;
        }
    }
}
