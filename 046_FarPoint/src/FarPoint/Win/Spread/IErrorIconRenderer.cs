using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the icon the view shows in a cell or row header that has a validation error.
    /// </summary>
    public interface IErrorIconRenderer : IDisposable
    {
        void Paint(Graphics g, Rectangle rect);
    }
}
