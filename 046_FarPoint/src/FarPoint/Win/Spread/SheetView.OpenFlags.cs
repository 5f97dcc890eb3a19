namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Applies to this sheet, once loaded from an Excel workbook, the options it was opened with:
        /// with the legacy style behaviour, the header areas the file's first rows or columns were read
        /// into (RowHeaders, ColumnHeaders) take the header renderers of the control's skin, as the
        /// import of a file does.
        /// </summary>
        internal void ApplyOpenFlags(FarPoint.Excel.ExcelOpenFlags flags, LegacyBehaviors legacyBehaviors)
        {
            if ((legacyBehaviors & LegacyBehaviors.Style) == 0 || !IsWorksheet || RalraNo == null)
                return;
            bool rowHeaders = (flags & FarPoint.Excel.ExcelOpenFlags.RowHeaders) == FarPoint.Excel.ExcelOpenFlags.RowHeaders;
            bool columnHeaders = (flags & FarPoint.Excel.ExcelOpenFlags.ColumnHeaders) == FarPoint.Excel.ExcelOpenFlags.ColumnHeaders;
            if (!rowHeaders && !columnHeaders)
                return;
            // Protection is turned off while the header renderers are corrected, then restored.
            bool oldProtect = Protect;
            Protect = false;
            try
            {
                if (columnHeaders)
                    (ColumnHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel)?.Import_CorrectRenderer(RalraNo.ActiveSkin.ColumnHeaderRenderer);
                if (rowHeaders)
                    (RowHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel)?.Import_CorrectRenderer(RalraNo.ActiveSkin.RowHeaderRenderer);
            }
            finally
            {
                Protect = oldProtect;
            }
        }
    }
}
