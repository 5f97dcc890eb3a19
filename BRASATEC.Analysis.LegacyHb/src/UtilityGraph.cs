namespace BRASATEC.Analysis.LegacyHb
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;

    /// <summary>
    /// The convergence graph of an HB run: one line per parameter over the iterations, with the
    /// end of burn-in (the convergence point) marked, drawn to a bitmap of any size.
    /// </summary>
    public class UtilityGraph
    {
        /// <summary>
        /// The line colours, used in turn by parameter (the 9th parameter takes the 1st colour).
        /// </summary>
        public static readonly Color[] GraphColors =
        {
            Color.RoyalBlue, Color.Firebrick, Color.ForestGreen, Color.DarkOrange,
            Color.MediumPurple, Color.Teal, Color.SaddleBrown, Color.DeepPink,
        };

        private readonly List<KeyValuePair<int, double[]>> _points = new List<KeyValuePair<int, double[]>>();

        public string Title { get; set; } = string.Empty;

        public string HorizontalAxis { get; set; } = string.Empty;

        public string VerticalAxis { get; set; } = string.Empty;

        /// <summary>
        /// The iteration where burn-in ends; marked by a dashed line.
        /// </summary>
        public int ConvergencePoint { get; set; }

        /// <summary>
        /// The last iteration; the right end of the horizontal axis.
        /// </summary>
        public int TotalIterations { get; set; }

        /// <summary>
        /// Adds the parameter values graphed at an iteration; the values are copied.
        /// </summary>
        public void AddIteration(int iteration, double[] values)
        {
            _points.Add(new KeyValuePair<int, double[]>(iteration, (double[])values.Clone()));
        }

        /// <summary>
        /// Draws the graph on a new bitmap of the size given.
        /// </summary>
        public Bitmap CreateGraph(Size size)
        {
            var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 8f))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                const int margin = 40;
                var plot = new Rectangle(margin, margin / 2 + font.Height, size.Width - margin - margin / 2, size.Height - 2 * margin - font.Height);
                g.DrawString(Title, font, Brushes.Black, margin, 2);
                g.DrawString(HorizontalAxis, font, Brushes.Black, plot.Left, plot.Bottom + font.Height + 2);
                g.DrawString(VerticalAxis, font, Brushes.Black, 2, plot.Top - font.Height);
                if (plot.Width <= 0 || plot.Height <= 0)
                {
                    return bitmap;
                }

                g.DrawRectangle(Pens.Gray, plot);

                double maxX = Math.Max(1, Math.Max(TotalIterations, _points.Count == 0 ? 1 : _points.Max(p => p.Key)));
                double minY = 0, maxY = 0;
                if (_points.Count > 0)
                {
                    minY = Math.Min(0, _points.Min(p => p.Value.DefaultIfEmpty(0).Min()));
                    maxY = Math.Max(0, _points.Max(p => p.Value.DefaultIfEmpty(0).Max()));
                }

                if (maxY - minY < 1e-9)
                {
                    maxY = minY + 1;
                }

                Func<double, float> toX = x => (float)(plot.Left + plot.Width * x / maxX);
                Func<double, float> toY = y => (float)(plot.Bottom - plot.Height * (y - minY) / (maxY - minY));

                g.DrawLine(Pens.LightGray, plot.Left, toY(0), plot.Right, toY(0));
                g.DrawString(maxY.ToString("G3"), font, Brushes.Black, 2, plot.Top);
                g.DrawString(minY.ToString("G3"), font, Brushes.Black, 2, plot.Bottom - font.Height);
                g.DrawString(maxX.ToString("G0"), font, Brushes.Black, plot.Right - margin, plot.Bottom + 2);

                if (ConvergencePoint > 0 && ConvergencePoint <= maxX)
                {
                    using (var pen = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
                    {
                        g.DrawLine(pen, toX(ConvergencePoint), plot.Top, toX(ConvergencePoint), plot.Bottom);
                    }
                }

                int parameters = _points.Count == 0 ? 0 : _points.Max(p => p.Value.Length);
                for (int parameter = 0; parameter < parameters; parameter++)
                {
                    var line = _points.Where(p => p.Value.Length > parameter).Select(p => new PointF(toX(p.Key), toY(p.Value[parameter]))).ToArray();
                    if (line.Length > 1)
                    {
                        using (var pen = new Pen(GraphColors[parameter % GraphColors.Length], 1.5f))
                        {
                            g.DrawLines(pen, line);
                        }
                    }
                }
            }

            return bitmap;
        }
    }
}
