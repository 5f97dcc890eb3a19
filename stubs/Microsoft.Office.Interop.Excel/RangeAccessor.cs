// Stand-in for the parameterised Range property of Excel's Worksheet: Range["A1"] or Range[cell1, cell2]
// gives the area; setting it writes the value (a 2-D array spreads over the area).
using System;

namespace Microsoft.Office.Interop.Excel
{
    public class RangeAccessor
    {
        private readonly Worksheet _sheet;

        internal RangeAccessor(Worksheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>The area (a Range), typed dynamic as the automation model's parameterised properties are, so a
        /// late-bound caller can set a value (e.g. a 2-D array) through it.</summary>
        public dynamic this[object Cell1, object Cell2 = null]
        {
            get { return Resolve(Cell1, Cell2); }
            set { Resolve(Cell1, Cell2).Value2 = (object)value; }
        }

        private Range Resolve(object cell1, object cell2)
        {
            Range first = ToRange(cell1);
            Range last = cell2 == null || cell2 is System.Reflection.Missing ? first : ToRange(cell2);
            return new Range(_sheet, first.Row, first.Column, last.Row + last.RowCount - 1, last.Column + last.ColumnCount - 1, Range.Kind.Cells);
        }

        private Range ToRange(object cell)
        {
            var range = cell as Range;
            if (range != null)
            {
                return range;
            }
            // An A1 reference: column letters then the row number.
            string text = Convert.ToString(cell).ToUpperInvariant();
            int i = 0;
            int column = 0;
            while (i < text.Length && char.IsLetter(text[i]))
            {
                column = column * 26 + (text[i] - 'A' + 1);
                i++;
            }
            int row = int.Parse(text.Substring(i));
            return new Range(_sheet, row, column, row, column, Range.Kind.Cells);
        }
    }
}
