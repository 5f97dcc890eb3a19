using System;
using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// A colour of a chart colour style that the points of a series take lighter or darker shades of.
    /// </summary>
    internal class ColorShade
    {
        private readonly Color _color;

        public ColorShade(Color color)
        {
            _color = color;
        }

        /// <summary>
        /// The colour shaded by amount: above 0 it is lightened toward white by that fraction of the
        /// way, below 0 darkened toward black (-1 is black, 1 is white); the alpha stays.
        /// </summary>
        public Color Shade(float amount)
        {
            if (_color.IsEmpty || float.IsNaN(amount) || float.IsInfinity(amount))
                return _color;
            amount = Math.Max(-1f, Math.Min(1f, amount));
            Func<int, int> shade = amount < 0
                ? new Func<int, int>(c => (int)Math.Round(c * (1 + amount)))
                : new Func<int, int>(c => (int)Math.Round(c + (255 - c) * amount));
            return Color.FromArgb(_color.A, shade(_color.R), shade(_color.G), shade(_color.B));
        }
    }
}
