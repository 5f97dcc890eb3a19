/*
 * Declares a cloneable renderer that paints each part of a scroll bar: arrow buttons, horizontal
 * and vertical thumbs and their grips, the track pieces, and custom buttons. Every method gets the
 * target Graphics, the part's bounds, and the FpScrollBarButton being drawn.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    public interface IScrollBarRenderer : ICloneable
    {
        void DrawArrowButton(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        void DrawHorizontalThumb(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        void DrawHorizontalThumbGrip(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        /// <summary>
        /// Tracks are drawn as two pieces: left and right on horizontal bars, upper and lower on
        /// vertical bars.
        /// </summary>
        void DrawLeftHorizontalTrack(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        void DrawLowerVerticalTrack(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        void DrawRightHorizontalTrack(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        void DrawUpperVerticalTrack(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        void DrawVerticalThumb(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        void DrawVerticalThumbGrip(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
        /// <summary>
        /// Buttons beyond the standard arrows and thumbs are painted here.
        /// </summary>
        void DrawCustomButton(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, FarPoint.Win.Spread.FpScrollBarButton element);
    }
}
