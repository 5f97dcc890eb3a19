/*
 * Declares the painting calls for the control's surroundings. Each call gets a Graphics and a
 * target area, mostly as x, y, width and height. The tab-strip calls also get the strip placement
 * and the text direction, and the range group calls get the kind of group. Only signatures are
 * declared; how each part looks is left to the implementing renderer.
 */
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the parts of the control around the cells: sheet tabs, tab strip, split boxes and bars,
    /// the scroll box corner, the gray area and the range group (outline) area.
    /// </summary>
    public interface IInterfaceRenderer
    {
        void PaintScrollBox(Graphics g, int x, int y, int width, int height);
        void PaintTabStripBackground(Graphics g, int x, int y, int width, int height, TabStripPlacement placement);
        /// <summary>
        /// Receives both font and activeFont, so the implementation chooses between them;
        /// mouseOver, focused and enabled describe the tab's state at paint time.
        /// </summary>
        void PaintSheetTab(Graphics g, int sheet, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont);
        /// <summary>
        /// Has exactly the same parameters as PaintSheetTab, so a caller can switch between the two
        /// calls without building different arguments.
        /// </summary>
        void PaintSheetTabPartial(Graphics g, int sheet, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont);
        /// <summary>
        /// Unlike the sheet-tab calls, this gets no sheet index or text, only the state, placement,
        /// direction and fonts.
        /// </summary>
        void PaintSpecialSheetTab(Graphics g, int x, int y, int width, int height, bool mouseOver, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont);
        /// <summary>
        /// The TabStripButton value selects which strip button is painted, and mouseOver and
        /// pressed give its state.
        /// </summary>
        void PaintButton(Graphics g, int x, int y, int width, int height, TabStripButton button, bool mouseOver, bool pressed, bool isLeftToRight, bool enabled);
        void PaintGrayArea(Graphics g, int x, int y, int width, int height);
        void PaintSplitBox(Graphics g, int x, int y, int width, int height);
        void PaintSplitBar(Graphics g, int x, int y, int width, int height);
        void PaintSplitBarCrossover(Graphics g, int x, int y, int width, int height);
        void PaintRangeGroupArea(Graphics g, int x, int y, int width, int height);
        void PaintRangeGroupLevelBox(Graphics g, int x, int y, int width, int height, int groupLevel, bool rowGroup, bool isLeftToRight);
        void PaintRangeGroupButton(Graphics g, int x, int y, int width, int height, GroupState groupState, bool rowGroup, bool isLeftToRight);
        /// <summary>
        /// Takes two end points instead of a rectangle.
        /// </summary>
        void PaintRangeGroupLine(Graphics g, Point startPoint, Point endPoint);
        void PaintRangeGroupPoint(Graphics g, Point point);
    }
}
