namespace GrapeCity.Spreadsheet
{
    /// <summary>The host parts of a worksheet's styles: the data a host keeps with styles, and the number format's host data.</summary>
    public partial class Worksheet
    {
        /// <summary>
        /// Runs <paramref name="modifier"/> over the host data of the styles of a block (row -1: whole columns,
        /// column -1: whole rows, both: the whole sheet).
        /// </summary>
        public void ApplyStyleExtend(int row, int column, int row2, int column2, StyleExtendDataModifier modifier)
        {
            if (modifier == null) return;
            ModifyBlockStyle(row, column, row2, column2, (ref StyleFormat f) => f.Extended = modifier.Apply(f.Extended));
        }

        /// <summary>Runs <paramref name="modifier"/> over the number formats of the styles of a block (-1 as in <see cref="ApplyStyleExtend"/>).</summary>
        public void ApplyStyleFormatter(int row, int column, int row2, int column2, NumberFormatExtendDataModifier modifier)
        {
            if (modifier == null) return;
            ModifyBlockStyle(row, column, row2, column2, (ref StyleFormat f) =>
            {
                var format = modifier.Apply(f.NumberFormat);
                f.NumberFormat = format != null && format.IsEmpty() ? null : format;
            });
        }

        private void ModifyBlockStyle(int row, int column, int row2, int column2, StyleModifier modifier)
        {
            if (row < 0) { row = 0; row2 = RowCount - 1; }
            if (column < 0) { column = 0; column2 = ColumnCount - 1; }
            ModifyStyle(row, column, row2 - row + 1, column2 - column + 1, modifier);
        }
    }
}
