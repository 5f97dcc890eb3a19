namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Changes the number format of cell styles, usually the host data it carries (<see cref="NumberFormat.CellType"/>);
    /// <see cref="Worksheet.ApplyStyleFormatter"/> runs it over each style of a block.
    /// </summary>
    public abstract class NumberFormatExtendDataModifier
    {
        /// <summary>The number format to keep in place of <paramref name="format"/> (never null: empty when unset).</summary>
        protected abstract NumberFormat Modify(NumberFormat format);

        internal NumberFormat Apply(NumberFormat format) => Modify(format);
    }
}
