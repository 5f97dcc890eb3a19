// Stand-in for Microsoft.Ink.Ink of the Tablet PC ink library.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Microsoft.Ink
{
    /// <summary>
    /// The strokes drawn on an ink picture, in ink space (HIMETRIC, 0.01 mm per unit).
    /// </summary>
    public class Ink
    {
        private const float InkUnitsPerInch = 2540f;
        private readonly Strokes strokes = new Strokes();

        public Strokes Strokes
        {
            get { return strokes; }
        }

        /// <summary>
        /// The smallest rectangle holding every stroke point, in ink space; empty with no strokes.
        /// </summary>
        public Rectangle GetBoundingBox()
        {
            bool any = false;
            int left = 0, top = 0, right = 0, bottom = 0;
            foreach (Point[] stroke in strokes.Items)
            {
                foreach (Point p in stroke)
                {
                    if (!any)
                    {
                        left = right = p.X;
                        top = bottom = p.Y;
                        any = true;
                    }
                    else
                    {
                        if (p.X < left) left = p.X;
                        if (p.X > right) right = p.X;
                        if (p.Y < top) top = p.Y;
                        if (p.Y > bottom) bottom = p.Y;
                    }
                }
            }
            return any ? Rectangle.FromLTRB(left, top, right + 1, bottom + 1) : Rectangle.Empty;
        }

        /// <summary>
        /// Writes the strokes in the given format: for Gif, a picture of the bounding box at
        /// 96 dpi with the strokes drawn in black on a transparent background.
        /// </summary>
        public byte[] Save(PersistenceFormat format)
        {
            Rectangle box = GetBoundingBox();
            float scale = 96f / InkUnitsPerInch;
            int width = System.Math.Max(1, (int)System.Math.Ceiling(box.Width * scale));
            int height = System.Math.Max(1, (int)System.Math.Ceiling(box.Height * scale));
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    using (Pen pen = new Pen(Color.Black, 2f))
                    {
                        foreach (Point[] stroke in strokes.Items)
                        {
                            PointF[] points = new PointF[stroke.Length];
                            for (int i = 0; i < stroke.Length; i++)
                            {
                                points[i] = new PointF((stroke[i].X - box.X) * scale, (stroke[i].Y - box.Y) * scale);
                            }
                            if (points.Length == 1)
                            {
                                g.FillEllipse(Brushes.Black, points[0].X - 1, points[0].Y - 1, 2, 2);
                            }
                            else if (points.Length > 1)
                            {
                                g.DrawLines(pen, points);
                            }
                        }
                    }
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Gif);
                    return stream.ToArray();
                }
            }
        }
    }
}
