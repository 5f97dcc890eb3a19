using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>The status bar of a spread as its elements see it: the spread, the look, the elements, painting.</summary>
    public interface IFpStatusBar
    {
        /// <summary>The spread whose sheet the bar reports on.</summary>
        RalraNo Owner { get; }

        Font Font { get; }

        Color ForeColor { get; }

        Color ZoomButtonHoverColor { get; }

        FpStatusBarElementCollection Elements { get; }

        /// <summary>Showing the bar attaches its elements to the spread; hiding it detaches them.</summary>
        bool Visible { get; set; }

        StatusBarSkin Skin { get; set; }

        void ApplySkin(StatusBarSkin statusbarSkin);

        void Invalidate(Rectangle rectangle);

        Point PointToClient(Point point);

        /// <summary>Tells the bar that an element is about to be shown or hidden from its menu.</summary>
        void FireElementVisibleChanged();
    }
}
