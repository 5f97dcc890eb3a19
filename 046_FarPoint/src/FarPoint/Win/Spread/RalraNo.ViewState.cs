using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        private PopupManager popupManager;

        /// <summary>The drop-downs the views open over cells and headers (rich value cards, header filter menus, filter lists).</summary>
        internal PopupManager PopupManager
        {
            get { return popupManager ?? (popupManager = new PopupManager(this)); }
        }

        /// <summary>Set by the view while it paints its child views (saved and restored around the painting).</summary>
        internal bool IsPaintingChildViews;

        /// <summary>Set by the view while a modeless form (a range picker of a dialog) is shown over the control; the formula bar is not reloaded meanwhile.</summary>
        internal bool modelessFormShowing;

        /// <summary>Set while a view must not start editing when it gets the focus (the view checks it first).</summary>
        internal bool suspendEditing;

        /// <summary>Set while the sheets' header and footer area models raise their own cell changes; their inner model then forwards only note, error text and tag changes.</summary>
        internal bool suppressCellChanged;

        /// <summary>
        /// Whether the active child control holds the focus itself, so a press on it does not take
        /// the focus back to the control.
        /// </summary>
        internal bool ChildControlKeepsFocus
        {
            get
            {
                Control child = ActiveChildControl;
                return child != null && child.ContainsFocus;
            }
        }

        /// <summary>Set by the view while a touch gesture hides the auto-fill indicator; the indicator is painted again once the gesture ends.</summary>
        internal bool autoFillIndicatorSuspended;

        /// <summary>
        /// The horizontal offset of the content of a chart sheet zoomed to fit: the left content
        /// padding of a page sheet at the control's scale.
        /// </summary>
        internal int ChartsheetOffsetX
        {
            get { return (int)(ShapeResolver.ContentPadding.Left * BaseZoomFactor); }
        }

        /// <summary>
        /// The vertical offset of the content of a chart sheet zoomed to fit: the top content
        /// padding of a page sheet at the control's scale.
        /// </summary>
        internal int ChartsheetOffsetY
        {
            get { return (int)(ShapeResolver.ContentPadding.Top * BaseZoomFactor); }
        }

        private TableInteraction tableInteraction;

        /// <summary>The pointer feedback over the tables of the sheets (the column select edge of a table header).</summary>
        internal TableInteraction TableInteraction
        {
            get { return tableInteraction ?? (tableInteraction = new TableInteraction(this)); }
        }

        /// <summary>
        /// Whether a rich value shows its card: the card is opened by the ShowCard action, so the
        /// views offer it (the shortcut tip over a rich value) only while the action map holds it.
        /// </summary>
        internal bool ShowRichValueCards
        {
            get
            {
                ActionMap actionMap = GetActionMap();
                return actionMap != null && actionMap.Get(SpreadActions.ShowCard) != null;
            }
        }

        /// <summary>
        /// The column footer band of a print page (below the cells), for the page's header/footer
        /// variant (first page, even page, default); offset by the page's centring offsets when asked.
        /// </summary>
        internal RectangleF GetColumnFooterPrintBounds(SheetView sheet, int pageIndex, bool applyOffset)
        {
            return SelectPageArea(sheet, pageIndex, applyOffset, sheet.PrintInfo.ColumnHeaderBounds, sheet.PrintInfo.ColumnFooterBounds, sheet.PrintInfo.RowHeaderBounds);
        }

        /// <summary>The corner of the column footer band under the row headers of a print page.</summary>
        internal RectangleF GetColumnFooterCornerPrintBounds(SheetView sheet, int pageIndex, bool applyOffset)
        {
            return SelectPageArea(sheet, pageIndex, applyOffset, sheet.PrintInfo.RowFooterBounds, sheet.PrintInfo.TitleBounds, sheet.PrintInfo.SubtitleBounds);
        }

        /// <summary>The sheet corner of a print page, where the row headers and the column headers meet.</summary>
        internal RectangleF GetSheetCornerPrintBounds(SheetView sheet, int pageIndex, bool applyOffset)
        {
            return SelectPageArea(sheet, pageIndex, applyOffset, sheet.PrintInfo.SheetBounds, sheet.PrintInfo.HeaderBodyBounds, sheet.PrintInfo.FooterBodyBounds);
        }

        // The print layout keeps each area three times (default page, different first page, even
        // page; see CalculatePrintLayout): the one of the page is taken as GetHeaderBounds does.
        private RectangleF SelectPageArea(SheetView sheet, int pageIndex, bool applyOffset, RectangleF page, RectangleF firstPage, RectangleF evenPage)
        {
            GrapeCity.Spreadsheet.Worksheet wkSheet = sheet.Worksheet;
            RectangleF area;
            float offsetY;
            if (!IsExcelLayout && wkSheet.PageSetup.DifferentFirstPageHeaderFooter && pageIndex == 0)
            {
                area = firstPage;
                offsetY = sheet.PrintInfo.ContentWidth;
            }
            else if (!IsExcelLayout && wkSheet.PageSetup.OddAndEvenPagesHeaderFooter && pageIndex % 2 == 1)
            {
                area = evenPage;
                offsetY = sheet.PrintInfo.ContentHeight;
            }
            else
            {
                area = page;
                offsetY = sheet.PrintInfo.FooterOffset;
            }
            if (applyOffset)
                area.Offset(sheet.PrintInfo.HeaderOffset, offsetY);
            return area;
        }
    }
}
