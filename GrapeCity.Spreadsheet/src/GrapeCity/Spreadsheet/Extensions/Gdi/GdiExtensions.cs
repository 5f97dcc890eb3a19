using System;
using System.Drawing.Drawing2D;

namespace GrapeCity.Spreadsheet.Extensions.Gdi
{
    /// <summary>
    /// Turns the model's colours, fills and fonts into GDI+ objects for painting: theme and palette colours are
    /// resolved by the workbook's theme, patterns become hatch brushes, gradients gradient brushes over the area
    /// painted, and fonts are made by the caller's font creator.
    /// </summary>
    public static class GdiExtensions
    {
        /// <summary>The colour as a GDI+ colour (theme colours from the workbook's theme; empty is transparent).</summary>
        /// <summary>A scheme colour (with its changes) as a GDI colour; empty for none.</summary>
        public static System.Drawing.Color ToGdiColor(this GrapeCity.Core.SchemeColor color, IWorkbook workbook) => color?.ToGdiColor(workbook) ?? System.Drawing.Color.Empty;

        public static System.Drawing.Color ToGdiColor(this Color color, IWorkbook workbook)
        {
            if (color.IsEmpty())
                return System.Drawing.Color.Empty;
            return System.Drawing.Color.FromArgb(color.ToArgb(workbook?.Theme?.Colors));
        }

        /// <summary>A brush painting the fill over <paramref name="rect"/>; <paramref name="dispose"/> tells the
        /// caller the brush is its own to dispose. Null when the fill paints nothing.</summary>
        public static System.Drawing.Brush ToGdiBrush(this Fill fill, IWorkbook workbook, ref System.Drawing.Rectangle rect, out bool dispose)
        {
            return CreateBrush(fill, workbook, ref rect, out dispose, false);
        }

        /// <summary>As <see cref="ToGdiBrush"/>, in shades of grey (black-and-white printing).</summary>
        public static System.Drawing.Brush ToGdiGrayscaleBrush(this Fill fill, IWorkbook workbook, ref System.Drawing.Rectangle rect, out bool dispose)
        {
            return CreateBrush(fill, workbook, ref rect, out dispose, true);
        }

        /// <summary>
        /// A GDI font for the model font: theme fonts named, unset parts from the default font, made by
        /// <paramref name="creator"/> at <paramref name="zoom"/> and <paramref name="rotation"/> (tenths of no unit:
        /// the creator's own), or a plain GDI+ font when no creator is given.
        /// </summary>
        public static IDisposable ToGdiFont(this Font font, Workbook workbook, Func<Font, Workbook, float, IDisposable, int, IDisposable> creator, float zoom, int rotation)
        {
            var render = font;
            workbook?.Theme?.GetRenderFont(workbook, ref render);
            render = render.Fallback();
            if (creator != null)
                return creator(render, workbook, zoom, null, rotation);
            var style = System.Drawing.FontStyle.Regular;
            if (render.Bold) style |= System.Drawing.FontStyle.Bold;
            if (render.Italic) style |= System.Drawing.FontStyle.Italic;
            if (render.Strikethrough) style |= System.Drawing.FontStyle.Strikeout;
            if (render.Underline != UnderlineStyle.None) style |= System.Drawing.FontStyle.Underline;
            return new System.Drawing.Font(render.Name, (float)(render.Size * zoom), style, System.Drawing.GraphicsUnit.Point);
        }

        private static System.Drawing.Brush CreateBrush(Fill fill, IWorkbook workbook, ref System.Drawing.Rectangle rect, out bool dispose, bool gray)
        {
            dispose = false;
            if (fill.IsEmpty() || fill.IsNoFill())
                return null;
            if (fill.HasGradientEffect)
            {
                var effect = workbook?.Styles is Styles styles ? styles.GetGradientEffect(fill) : GradientFillEffect.Empty;
                if (effect.IsEmpty() || rect.Width <= 0 || rect.Height <= 0)
                    return null;
                dispose = true;
                return CreateGradientBrush(effect, workbook, rect, gray);
            }
            var back = Resolve(fill.BackgroundColor, workbook, gray);
            var fore = fill.PatternColor.IsEmpty() || fill.PatternColor.IsAutoColor() ? System.Drawing.Color.Black : Resolve(fill.PatternColor, workbook, gray);
            if (fill.PatternType == PatternType.Solid || fill.PatternType == PatternType.Automatic)
            {
                if (back.IsEmpty)
                    return null;
                dispose = true;
                return new System.Drawing.SolidBrush(back);
            }
            HatchStyle hatch;
            if (!TryGetHatch(fill.PatternType, out hatch))
                return null;
            dispose = true;
            return new HatchBrush(hatch, fore, back.IsEmpty ? System.Drawing.Color.White : back);
        }

        /// <summary>The brush of a fill's pattern and colours (a hatch, or the plain colour for solid fills); null when it paints nothing or is a gradient.</summary>
        public static System.Drawing.Brush GetPatternBrush(this Fill fill, IWorkbook workbook)
        {
            if (fill.HasGradientEffect) return null;
            var rect = new System.Drawing.Rectangle(0, 0, 1, 1);
            return CreateBrush(fill, workbook, ref rect, out _, false);
        }

        /// <summary>A gradient fill as a GDI brush over a rectangle (null for an empty gradient); <paramref name="dispose"/> tells the caller to dispose it.</summary>
        public static System.Drawing.Brush GetGradientBrush(this GradientFillEffect effect, IWorkbook workbook, ref System.Drawing.Rectangle rect, out bool dispose)
        {
            dispose = !effect.IsEmpty();
            return effect.IsEmpty() ? null : CreateGradientBrush(effect, workbook, rect, false);
        }

        private static System.Drawing.Brush CreateGradientBrush(GradientFillEffect effect, IWorkbook workbook, System.Drawing.Rectangle rect, bool gray)
        {
            var stops = new System.Collections.Generic.List<GradientFillEffect.Stop>();
            for (int i = 0; i < effect.Count; i++)
                stops.Add(effect[i]);
            stops.Sort((a, b) => a.Position.CompareTo(b.Position));
            var blend = new ColorBlend(stops.Count);
            for (int i = 0; i < stops.Count; i++)
            {
                blend.Colors[i] = Resolve(stops[i].Color, workbook, gray);
                blend.Positions[i] = (float)Math.Max(0, Math.Min(1, stops[i].Position));
            }
            if (stops.Count == 1 || blend.Positions[0] != 0f || blend.Positions[stops.Count - 1] != 1f)
            {
                // GDI+ wants the blend to run from 0 to 1: the end colours stretch to the edges.
                var colors = new System.Collections.Generic.List<System.Drawing.Color>(blend.Colors);
                var positions = new System.Collections.Generic.List<float>(blend.Positions);
                if (positions[0] != 0f) { colors.Insert(0, colors[0]); positions.Insert(0, 0f); }
                if (positions[positions.Count - 1] != 1f) { colors.Add(colors[colors.Count - 1]); positions.Add(1f); }
                blend = new ColorBlend(colors.Count) { Colors = colors.ToArray(), Positions = positions.ToArray() };
            }
            if (effect.IsPath)
            {
                // A path gradient runs from the centre box (Left/Top/Right/Bottom as fractions) out to the edges.
                var path = new GraphicsPath();
                path.AddRectangle(rect);
                var brush = new PathGradientBrush(path);
                brush.CenterPoint = new System.Drawing.PointF(
                    rect.X + (float)((effect.Left + effect.Right) / 2 * rect.Width),
                    rect.Y + (float)((effect.Top + effect.Bottom) / 2 * rect.Height));
                var reversed = new ColorBlend(blend.Colors.Length);
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    reversed.Colors[i] = blend.Colors[blend.Colors.Length - 1 - i];
                    reversed.Positions[i] = 1f - blend.Positions[blend.Positions.Length - 1 - i];
                }
                brush.InterpolationColors = reversed;
                return brush;
            }
            var linear = new LinearGradientBrush(rect, blend.Colors[0], blend.Colors[blend.Colors.Length - 1], (float)effect.Degree, true);
            linear.InterpolationColors = blend;
            return linear;
        }

        private static System.Drawing.Color Resolve(Color color, IWorkbook workbook, bool gray)
        {
            var c = ToGdiColor(color, workbook);
            if (!gray || c.IsEmpty)
                return c;
            int y = (int)Math.Round(c.R * 0.299 + c.G * 0.587 + c.B * 0.114);
            return System.Drawing.Color.FromArgb(c.A, y, y, y);
        }

        private static bool TryGetHatch(PatternType pattern, out HatchStyle hatch)
        {
            switch (pattern)
            {
                case PatternType.Gray75: hatch = HatchStyle.Percent75; return true;
                case PatternType.SemiGray75: hatch = HatchStyle.Percent70; return true;
                case PatternType.Gray50: hatch = HatchStyle.Percent50; return true;
                case PatternType.Gray25: hatch = HatchStyle.Percent25; return true;
                case PatternType.Gray16: hatch = HatchStyle.Percent10; return true;
                case PatternType.Gray8: hatch = HatchStyle.Percent05; return true;
                case PatternType.Down: hatch = HatchStyle.DarkDownwardDiagonal; return true;
                case PatternType.Up: hatch = HatchStyle.DarkUpwardDiagonal; return true;
                case PatternType.Checker: hatch = HatchStyle.SmallCheckerBoard; return true;
                case PatternType.CrissCross: hatch = HatchStyle.DiagonalCross; return true;
                case PatternType.Grid: hatch = HatchStyle.SmallGrid; return true;
                case PatternType.Horizontal: hatch = HatchStyle.DarkHorizontal; return true;
                case PatternType.Vertical: hatch = HatchStyle.DarkVertical; return true;
                case PatternType.LightHorizontal: hatch = HatchStyle.LightHorizontal; return true;
                case PatternType.LightVertical: hatch = HatchStyle.LightVertical; return true;
                case PatternType.LightDown: hatch = HatchStyle.LightDownwardDiagonal; return true;
                case PatternType.LightUp: hatch = HatchStyle.LightUpwardDiagonal; return true;
                default: hatch = HatchStyle.Percent50; return false;
            }
        }
    }
}
