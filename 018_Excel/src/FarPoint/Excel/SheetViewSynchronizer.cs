using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// Hands the sheet settings read from an Open XML worksheet part (page setup, header and
    /// footer) to the reader that holds the sheets, through the same calls the binary reader
    /// makes for its records.
    /// </summary>
    public static class SheetViewSynchronizer
    {
        /// <summary>
        /// The page setup of a sheet: pageSetup gives the paper, scale, page order and
        /// orientation, sheetPr whether the sheet is fitted to pages; the header and footer
        /// margins are in inches. Nothing is set without a page setup.
        /// </summary>
        public static void SetPageSetup(JalneFenRead reader, CT_PageSetup pageSetup, CT_SheetPr sheetPr, short sheetIndex, double headerMargin, double footerMargin)
        {
            JalneFenXml xml = reader as JalneFenXml;
            if (xml == null || pageSetup == null)
            {
                return;
            }
            bool fitToPage = sheetPr != null && sheetPr.pageSetUpPr != null && sheetPr.pageSetUpPr.fitToPage;
            bool landscape = pageSetup.orientation == ST_Orientation.landscape;
            bool portrait = pageSetup.orientation == ST_Orientation.portrait;
            xml.ExcelSetPageSetup(sheetIndex, (short)pageSetup.paperSize, (short)pageSetup.scale, (short)pageSetup.firstPageNumber,
                (short)pageSetup.fitToWidth, (short)pageSetup.fitToHeight, pageSetup.pageOrder == ST_PageOrder.overThenDown, portrait,
                pageSetup.usePrinterDefaults, pageSetup.blackAndWhite, false, (byte)pageSetup.cellComments, !landscape && !portrait,
                pageSetup.useFirstPageNumber, 0, 0, headerMargin, footerMargin, 0, fitToPage);
        }

        /// <summary>
        /// The header and footer of a sheet (the ones of odd pages, which Excel uses for every
        /// page unless told otherwise).
        /// </summary>
        public static void SetHeaderAndFooter(JalneFenRead reader, CT_HeaderFooter headerFooter, short sheetIndex)
        {
            JalneFenBiffRead biff = reader as JalneFenBiffRead;
            if (biff == null || headerFooter == null)
            {
                return;
            }
            if (headerFooter.oddHeader != null)
            {
                biff.ExcelSetHeader(sheetIndex, headerFooter.oddHeader);
            }
            if (headerFooter.oddFooter != null)
            {
                biff.ExcelSetFooter(sheetIndex, headerFooter.oddFooter);
            }
        }
    }
}
