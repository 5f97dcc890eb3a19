namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The layer under the cell styles of a grid workbook kept in the grid's own style mode: a cell
    /// of a table takes, for the parts its own style leaves unset, the formats its table style gives
    /// its place (header or total row, first or last column, row or column stripe, then the whole
    /// table), the more particular place first.
    /// </summary>
    public sealed class BelowLayerTableCompositor : IStyleLayerCompositor
    {
        public void Compose(Worksheet sheet, int row, int column, ref StyleFormat format)
        {
            Table table = sheet == null ? null : sheet.Tables.Find(row, column);
            TableStyle style = table == null ? null : table.TableStyle as TableStyle;
            if (style == null)
                return;
            Reference area = table.Location;
            bool header = table.ShowHeaders && row == area.Row;
            bool total = table.ShowTotals && row == area.Row2;
            if (header)
                Take(style, TableStyleElementType.HeaderRow, ref format);
            else if (total)
                Take(style, TableStyleElementType.TotalRow, ref format);
            if (table.ShowTableStyleFirstColumn && column == area.Column)
                Take(style, TableStyleElementType.FirstColumn, ref format);
            if (table.ShowTableStyleLastColumn && column == area.Column2)
                Take(style, TableStyleElementType.LastColumn, ref format);
            if (!header && !total && table.ShowTableStyleRowStripes)
            {
                int dataRow = row - area.Row - (table.ShowHeaders ? 1 : 0);
                Take(style, Stripe(style, dataRow, TableStyleElementType.FirstRowStripe, TableStyleElementType.SecondRowStripe), ref format);
            }
            if (table.ShowTableStyleColumnStripes)
                Take(style, Stripe(style, column - area.Column, TableStyleElementType.FirstColumnStripe, TableStyleElementType.SecondColumnStripe), ref format);
            Take(style, TableStyleElementType.WholeTable, ref format);
        }

        /// <summary>The stripe of the <paramref name="index"/>-th data row or column: the first and second stripes alternate by their sizes.</summary>
        private static TableStyleElementType Stripe(TableStyle style, int index, TableStyleElementType first, TableStyleElementType second)
        {
            int firstSize = style[first].StripeSize;
            int period = firstSize + style[second].StripeSize;
            return period <= 0 || index % period < firstSize ? first : second;
        }

        private static void Take(TableStyle style, TableStyleElementType type, ref StyleFormat format)
        {
            TableStyleElement element = style[type];
            if (!element.IsEmpty())
                format.Merge(element.Formatting.StyleFormat, false);
        }
    }
}
