using System.Drawing;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines an object used to render sparkline.
    /// </summary>
    public interface ISparklineRenderer : System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Renders the sparkline at specific position.
        /// </summary>
        /// <param name="g">The Graphics object to draw.</param>
        /// <param name="rectangle">The rectangle valid for render.</param>
        /// <param name="sparkline">The sparkline will be rended.</param>
        void PaintSparkline(Graphics g, Rectangle rectangle, Sparkline sparkline);
    }
}
