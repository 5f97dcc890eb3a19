// Stand-in for the vendor's grid line setting of a combo box's list: colour and style.
using System.Drawing;

namespace GrapeCity.Win.Editors
{
    public class Line
    {
        public Color Color { get; set; }

        public LineStyle Style { get; set; }
    }
}
