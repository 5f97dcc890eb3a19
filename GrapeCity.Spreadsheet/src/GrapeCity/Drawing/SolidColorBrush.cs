/*
 * A brush that fills with one scheme colour, which can be replaced after construction.
 */
using GrapeCity.Core;

namespace GrapeCity.Drawing
{
    /// <summary>A fill of one colour.</summary>
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(SchemeColor color)
        {
            Color = color;
        }

        public SchemeColor Color { get; set; }
    }
}
