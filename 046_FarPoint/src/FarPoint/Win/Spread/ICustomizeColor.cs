using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An interface renderer whose sheet tab colours can be set.
    /// </summary>
    public interface ICustomizeColor
    {
        Color ForeColor { get; set; }
        Color SheetTabUpperNormalColor { get; set; }
        Color SheetTabLowerNormalColor { get; set; }
        Color SheetTabLowerActiveColor { get; set; }
    }
}
