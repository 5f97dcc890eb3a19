using FarPoint.Win.Spread;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>Default Notes indicator renderer</summary>
    /// <seealso cref="INoteIndicatorRenderer" />    
    /// <remarks>Fills the whole indicator area with a solid rectangle.</remarks>
    public class DefaultNoteIndicatorRenderer : INoteIndicatorRenderer2
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DefaultNoteIndicatorRenderer()
        {
        }

        /// <summary>Paints a red rectangle in the indicator area.</summary>
        /// <param name="g">The Spread Graphics object.</param>
        /// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="width">The width of the note indicator.</param>
        /// <param name="height">The height of the note indicator.</param>
        public void Paint(Graphics g, int x, int y, int width, int height)
        {
            // The brush is created and disposed on every call; if FillRectangle throws, it is not
            // disposed.
            Brush brush = new SolidBrush(Color.Red);
            g.FillRectangle(brush, x, y, width, height);
            brush.Dispose();
        }

        /// <summary>Paints a colored rectangle in the indicator area.</summary>
        /// <param name="g">The Spread Graphics object.</param>
        /// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="width">The width of the note indicator.</param>
        /// <param name="height">The height of the note indicator.</param>
        /// <param name="indicatorColor">The color of the note indicator.</param>
        public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
        {
            // The whole given rectangle is filled, so the indicator size is set entirely by the
            // caller's width and height.
            Brush brush = new SolidBrush(indicatorColor);
            g.FillRectangle(brush, x, y, width, height);
            brush.Dispose();
        }
    }
}
