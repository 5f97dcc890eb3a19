using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using ST_Orientation = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_Orientation;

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
        /// The page setup of a sheet: pageSetup gives the paper, scale, page order, orientation,
        /// draft quality, resolution and copies, sheetPr whether the sheet is fitted to pages; the header and footer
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
                pageSetup.usePrinterDefaults, pageSetup.blackAndWhite, pageSetup.draft, (byte)pageSetup.cellComments, !landscape && !portrait,
                pageSetup.useFirstPageNumber, (short)pageSetup.horizontalDpi, (short)pageSetup.verticalDpi, headerMargin, footerMargin, (short)pageSetup.copies, fitToPage);
        }

        private const string CommentsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";

        /// <summary>
        /// The notes of a sheet whose worksheet part has a legacy (VML) drawing: the comments part
        /// related to the worksheet part gives each note's cell and text, handed to the reader as
        /// cell notes, each shown as its note shape in the VML part says; a reader that places its
        /// notes gets a shown note's shape with its cell anchor.
        /// </summary>
        public static void ToSpread_DrawingAndNote(JalneFenRead reader, CT_OfficeStyleSheet theme, short sheetIndex, ExcelOpenFlags openFlags, GrapeCity.IO.Packaging.PackagePart legacyDrawingPart, GrapeCity.IO.Packaging.PackagePart worksheetPart)
        {
            JalneFenBiffRead biff = reader as JalneFenBiffRead;
            if (biff == null || worksheetPart == null)
            {
                return;
            }
            System.Collections.Hashtable shown = new System.Collections.Hashtable(), noteShapes = new System.Collections.Hashtable();
            if (legacyDrawingPart != null)
                VmlDrawingSerializer.LoadNoteAndPictureShapes(reader, theme, sheetIndex, shown, noteShapes, openFlags, legacyDrawingPart);
            foreach (System.IO.Packaging.PackageRelationship relationship in worksheetPart.GetRelationships())
            {
                if (relationship.RelationshipType != CommentsRelationship || relationship.TargetMode != System.IO.Packaging.TargetMode.Internal)
                {
                    continue;
                }
                Uri commentsUri = System.IO.Packaging.PackUriHelper.ResolvePartUri(worksheetPart.Uri, relationship.TargetUri);
                if (!worksheetPart.Package.PartExists(commentsUri))
                {
                    continue;
                }
                CT_Comments comments;
                using (System.IO.Stream stream = worksheetPart.Package.GetPart(commentsUri).GetStream())
                {
                    comments = ExcelXMLHelpers.CreateObjectFromStream(stream, typeof(CT_Comments)) as CT_Comments;
                }
                WorkbookSynchronizer.ToNotes(biff, sheetIndex, comments, shown, noteShapes);
            }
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
