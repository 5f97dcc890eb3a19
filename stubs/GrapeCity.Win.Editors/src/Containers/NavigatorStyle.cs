// Stand-in for the vendor's GrapeCity.Win.Containers.NavigatorStyle: the look of the buttons that scroll the tabs
// (not kept; the stand-in's tab control uses the standard scrolling).
using System.Drawing;

namespace GrapeCity.Win.Containers
{
    public class NavigatorStyle
    {
        public NavigatorStyle(Color backColor, Color foreColor, VisualStyle visualStyle, TabNavigatorType navigatorType, Size buttonSize,
            string firstToolTip, string previousToolTip, string nextToolTip, string lastToolTip)
        {
        }
    }
}
