/*
 * Result of a pre-paint text step: the bounds to paint text in and whether painting should stop.
 * Success is not a constructor argument and starts true through its field initializer.
 */
using System.Drawing;

namespace FarPoint.Win.Spread
{
    public class PrePaintTextResult
    {
        private bool stopPainting;
        private Rectangle bounds;
        public bool Success { get { return success; } set { success = value; } }
        private bool success = true;

        public PrePaintTextResult(Rectangle bounds, bool stopPainting)
        {
            this.bounds = bounds;
            this.stopPainting = stopPainting;
        }

        public bool StopPainting { get { return stopPainting; } internal set { stopPainting = value; } }
        public Rectangle Bounds { get { return bounds; } internal set { bounds = value; } }
    }
}
