/*
 * Computes the screen box for a pie label set at an angle around a center. It measures the text
 * through the current OpenGL device context and pads it by a DPI-scaled margin. The file also
 * holds shared integer constants and a plain three-float point type.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

    internal static partial class ChartRenderer2
    {
        public static PaddedTextElement CreateLabelBounds(float centerX, float centerY, float frontZ, float backZ, float angle, float radius, String text, Font font, TextDirection direction, int rotation, int index)
        {
            Graphics graphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
            SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
            PointF[] linePoints;
            SizeF lineSize;
            // The measuring rectangle starts at (centerX, centerY) with Int32.MaxValue extents, so
            // the layout is not clipped. The line points and line size come back through the out
            // parameters and are handed to the result.
            SizeF textSize = renderer.MeasureTextLayout(graphics, text, font, new RectangleF(centerX, centerY, Int32.MaxValue, Int32.MaxValue), direction, rotation, out linePoints, out lineSize);
            // OuterRatio is taken as points, and dividing DPI by 72 turns it into pixels on each
            // axis.
            float paddingX = ((graphics.DpiX * ChartRenderer2.OuterRatio) / 72);
            float paddingY = ((graphics.DpiY * ChartRenderer2.OuterRatio) / 72);
            float width = textSize.Width + 2 * paddingX;
            float height = textSize.Height + 2 * paddingY;
            PaddingF padding = new PaddingF(paddingX, paddingY, paddingX, paddingY);
            PointF anchor = ChartRenderer2.ProjectToScreen(centerX + radius * (float)Math.Cos(angle * Math.PI / 180), centerY + radius * (float)Math.Sin(angle * Math.PI / 180), (frontZ + backZ) / 2);
            // The angle picks which edge meets the anchor. At 0 degrees cos is 1, so left =
            // anchor.X - width and the right edge touches the anchor. At 180 degrees left =
            // anchor.X. At 90 degrees the box is centered in x and its bottom edge lies at
            // anchor.Y.
            float left = anchor.X - (width * (1 + (float)Math.Cos(angle * Math.PI / 180)) / 2);
            float top = anchor.Y - (height * (1 + (float)Math.Sin(angle * Math.PI / 180)) / 2);
            graphics.Dispose();
            return new PaddedTextElement(left, top, left + width, top + height, padding, direction, rotation, lineSize, linePoints, index);
        }

        #region Constant Variables
        private static int cornerSegments = 4;
        private static int circleSegments = 3 * 16;
        private static int CircleSegments = 3 * 16;
        private static int DefaultDepth = 3 * 16;
        #endregion

        public struct Point3D
        {
            public float X;
            public float Y;
            public float Z;

            public Point3D(float dx, float dy, float dz)
            {
                X = dx;
                Y = dy;
                Z = dz;
            }
        }
    }
