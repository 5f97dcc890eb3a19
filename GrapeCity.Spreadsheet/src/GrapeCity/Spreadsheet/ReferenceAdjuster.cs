using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Moves the references of a formula after rows or columns were inserted into or deleted from a sheet;
    /// a reference whose cells were all deleted becomes #REF!.
    /// </summary>
    internal static class ReferenceAdjuster
    {
        /// <param name="bandStart">With <paramref name="bandEnd"/>: only the columns (rows moving) or rows (columns moving) between them
        /// moved (cells inserted or deleted, not whole rows or columns); a reference moves only when it lies within them. -1: all.</param>
        internal static Expression Adjust(Expression formula, Worksheet owner, Worksheet target, int row, int column, int newRow, int newColumn,
                                          bool rows, int index, int count, bool delete, int bandStart = -1, int bandEnd = -1)
        {
            return formula.Rewrite(re =>
            {
                var sheet = re.SheetName != null ? owner.Workbook.FindSheet(re.SheetName) : owner;
                var r = re.Reference;
                if (r.IsError) return re;
                // The absolute cells named now, and the ones named after the move.
                var abs = r.GetAbsoluteReference(row, column);
                int a1 = rows ? abs.Row : abs.Column, a2 = rows ? abs.Row2 : abs.Column2;
                int b1 = rows ? abs.Column : abs.Row, b2 = rows ? abs.Column2 : abs.Row2;
                bool inBand = bandStart < 0 || (b1 != -1 && b1 >= bandStart && b2 <= bandEnd);
                if (sheet == target && a1 != -1 && inBand)
                {
                    if (delete)
                    {
                        int d2 = index + count - 1;
                        if (a1 >= index && a2 <= d2)
                            return new ErrorExpression(CalcError.Reference);
                        a1 = a1 > d2 ? a1 - count : (a1 >= index ? index : a1);
                        a2 = a2 > d2 ? a2 - count : (a2 >= index ? index - 1 : a2);
                    }
                    else
                    {
                        if (a1 >= index) a1 += count;
                        if (a2 >= index) a2 += count;
                    }
                }
                else if (newRow == row && newColumn == column)
                    return re;
                // Back to the reference's own relative/absolute form, as seen from the formula's new cell.
                int r1 = rows ? a1 : abs.Row, r2 = rows ? a2 : abs.Row2, c1 = rows ? abs.Column : a1, c2 = rows ? abs.Column2 : a2;
                bool first = r.Row == Math.Min(r.Row, r.Row2) || (r.Relation & CellRelation.RowRelative) != 0;
                var moved = new RangeReference(r.Source,
                    Rel(r1, r.Relation, CellRelation.RowRelative, newRow), Rel(c1, r.Relation, CellRelation.ColumnRelative, newColumn), r.Relation,
                    Rel(r2, r.Relation2, CellRelation.RowRelative, newRow), Rel(c2, r.Relation2, CellRelation.ColumnRelative, newColumn), r.Relation2);
                return new ReferenceExpression(moved, re.SheetName);
            });
        }

        private static int Rel(int value, CellRelation relation, CellRelation flag, int origin)
        {
            if (value == -1 && (relation & flag) == 0) return -1;
            return (relation & flag) != 0 ? value - origin : value;
        }
    }
}
