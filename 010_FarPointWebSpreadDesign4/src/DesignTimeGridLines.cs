using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Maintains the horizontal and vertical grid line settings of a sheet.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class DesignTimeGridLines
    {
        private Color _gridLineColor;
        /// <summary>
        /// Stored as an int and cast on each access, so any value round-trips, including
        /// combinations GridLines does not define. The default of 0 reads back as GridLines.None.
        /// </summary>
        private int _gridLines;

        /// <summary>
        /// Gets or sets the horizontal and vertical gridlines of the object.
        /// </summary>
        [FpDescriptionAttribute("SheetView.GridLines")]
        [Category("GridLines")]
        public System.Web.UI.WebControls.GridLines GridLines
        {
            get
            {
                return (System.Web.UI.WebControls.GridLines)_gridLines;
            }
            set
            {
                _gridLines = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the grid lines.
        /// </summary>
        [FpDescriptionAttribute("SheetView.GridLineColor")]
        [Category("GridLines")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color LineColor
        {
            get
            {
                return _gridLineColor;
            }
            set
            {
                // Partly transparent line colors are stored opaque. For example, ARGB(64, 0, 0,
                // 255) becomes ARGB(255, 0, 0, 255). Empty and Transparent are kept.
                if (!value.IsEmpty & !(value == Color.Transparent) && !(value.A == byte.MaxValue))
                    value = Color.FromArgb(value.R, value.G, value.B);
                _gridLineColor = value;
            }
        }
    }
}
