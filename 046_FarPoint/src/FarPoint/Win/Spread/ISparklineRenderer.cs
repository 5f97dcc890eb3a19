/*
 * Serializable renderer that draws one Sparkline into a rectangle on a Graphics.
 */
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    public interface ISparklineRenderer : ISerializable
    {
        void PaintSparkline( Graphics g, Rectangle rectangle, Sparkline sparkline );
    }
}
