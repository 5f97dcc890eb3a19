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
    }
}
