using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Native;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Rich text laid out in lines for a window (tool tips, the formula IntelliSense tip): made by
    /// SpreadWindowGraphics.LayoutRichText, drawn by SpreadWindowGraphics.DrawText, asked which character
    /// lies under a point. The layout keeps the fonts of the text as they were when it was made; after
    /// the text is formatted again, a new layout is made.
    /// </summary>
    public sealed class RichTextLayout
    {
        /// <summary>What lies under a point: a character (its index in the text) on a line.</summary>
        public struct HitTestInfo
        {
            public static readonly HitTestInfo Empty = new HitTestInfo { LineIndex = -1, Index = -1 };

            /// <summary>True when the point is on a character.</summary>
            public bool HitTest;

            public int LineIndex;

            public int Index;
        }

        private struct Glyph
        {
            public int Index;
            public int Line;
            public float X;
            public float Width;
            public int Run;
        }

        private struct Line
        {
            public int Top;
            public int Height;
        }

        private readonly List<Glyph> glyphs = new List<Glyph>();
        private readonly List<Line> lines = new List<Line>();
        private readonly List<Spreadsheet.Font> fonts = new List<Spreadsheet.Font>();
        private readonly Rect bounds;

        private RichTextLayout(RichText text, Rect bounds)
        {
            Text = text;
            this.bounds = bounds;
        }

        /// <summary>The text laid out.</summary>
        public RichText Text { get; }

        /// <summary>The size the laid out text takes.</summary>
        public SizeInt Size { get; private set; }

        /// <summary>
        /// Lays out the text from the top left of the bounds: a line break starts a new line; with wrap,
        /// a line longer than the bounds' width breaks after its last space (or before the character that
        /// does not fit). The runs' fonts are taken over the font of the painting data.
        /// </summary>
        internal static RichTextLayout Create(WindowsGraphics graphics, Graphics surface, RichText text, Rect bounds, ref WindowsGraphics.TextPaintingData data, bool wrap)
        {
            var layout = new RichTextLayout(text, bounds);
            string s = text.Text;
            var runOf = new int[s.Length];
            for (int i = 0; i < s.Length; i++) runOf[i] = -1;
            for (int r = 0; r < text.RunCount; r++)
            {
                text.GetRun(r, out int start, out int length, out Spreadsheet.Font runFont);
                var font = data.Font;
                font.ApplyFont(runFont);
                layout.fonts.Add(font);
                for (int i = start; i < start + length && i < s.Length; i++) runOf[i] = r;
            }
            int plain = layout.fonts.Count;
            layout.fonts.Add(data.Font);

            var format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            var widths = new Dictionary<long, float>();
            var heights = new int[layout.fonts.Count];
            for (int f = 0; f < heights.Length; f++)
                using (var wf = graphics.GetWindowsFont(layout.fonts[f])) heights[f] = wf.GetLineHeight();

            float limit = wrap ? bounds.Width : float.MaxValue;
            int line = 0, lineStart = 0, lineHeight = 0, top = 0;
            float x = 0, maxWidth = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int run = runOf[i] < 0 ? plain : runOf[i];
                if (s[i] == '\n')
                {
                    lineHeight = Math.Max(lineHeight, heights[run]);
                    layout.lines.Add(new Line { Top = top, Height = lineHeight });
                    maxWidth = Math.Max(maxWidth, x);
                    top += lineHeight;
                    line++; lineStart = layout.glyphs.Count; lineHeight = 0; x = 0;
                    continue;
                }
                long key = ((long)run << 16) | s[i];
                if (!widths.TryGetValue(key, out float w))
                    using (var wf = graphics.GetWindowsFont(layout.fonts[run]))
                        widths[key] = w = surface.MeasureString(s[i].ToString(), wf.Font, PointF.Empty, format).Width;
                if (x + w > limit && layout.glyphs.Count > lineStart)
                {
                    // Breaks after the last space of the line, else before this character.
                    int breakAt = layout.glyphs.Count;
                    for (int g = layout.glyphs.Count - 1; g > lineStart; g--)
                        if (s[layout.glyphs[g - 1].Index] == ' ') { breakAt = g; break; }
                    float lineWidth = breakAt < layout.glyphs.Count ? layout.glyphs[breakAt].X : x;
                    layout.lines.Add(new Line { Top = top, Height = lineHeight });
                    maxWidth = Math.Max(maxWidth, lineWidth);
                    top += lineHeight;
                    line++; lineHeight = 0; x = 0;
                    for (int g = breakAt; g < layout.glyphs.Count; g++)
                    {
                        var moved = layout.glyphs[g];
                        moved.Line = line;
                        moved.X = x;
                        x += moved.Width;
                        lineHeight = Math.Max(lineHeight, heights[moved.Run]);
                        layout.glyphs[g] = moved;
                    }
                    lineStart = breakAt;
                }
                layout.glyphs.Add(new Glyph { Index = i, Line = line, X = x, Width = w, Run = run });
                x += w;
                lineHeight = Math.Max(lineHeight, heights[run]);
            }
            if (lineHeight == 0) lineHeight = heights[plain];
            layout.lines.Add(new Line { Top = top, Height = lineHeight });
            maxWidth = Math.Max(maxWidth, x);
            layout.Size = new SizeInt((int)Math.Ceiling(maxWidth), top + lineHeight);
            format.Dispose();
            return layout;
        }

        /// <summary>Draws the text, each piece of one line and one font at once, in the colour of its font.</summary>
        internal void Draw(WindowsGraphics graphics, Graphics surface, Workbook workbook)
        {
            var format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            string s = Text.Text;
            for (int g = 0; g < glyphs.Count;)
            {
                int end = g + 1;
                while (end < glyphs.Count && glyphs[end].Line == glyphs[g].Line && glyphs[end].Run == glyphs[g].Run
                    && glyphs[end].Index == glyphs[end - 1].Index + 1)
                    end++;
                var font = fonts[glyphs[g].Run].Fallback();
                var line = lines[glyphs[g].Line];
                using (var wf = graphics.GetWindowsFont(font))
                using (var brush = new SolidBrush(font.Color.IsEmpty() || font.Color.IsAutoColor() ? System.Drawing.Color.Black : System.Drawing.Color.FromArgb(font.Color.ToArgb(workbook?.Theme?.Colors))))
                {
                    int textHeight = wf.GetLineHeight();
                    string piece = s.Substring(glyphs[g].Index, glyphs[end - 1].Index - glyphs[g].Index + 1);
                    surface.DrawString(piece, wf.Font, brush, bounds.Left + glyphs[g].X, bounds.Top + line.Top + line.Height - textHeight, format);
                }
                g = end;
            }
            format.Dispose();
        }

        /// <summary>The line and the character under a point (in the coordinates of the bounds laid out in).</summary>
        public HitTestInfo HitTest(WindowsGraphics graphics, int x, int y)
        {
            int ly = y - bounds.Top;
            float lx = x - bounds.Left;
            for (int l = 0; l < lines.Count; l++)
            {
                if (ly < lines[l].Top || ly >= lines[l].Top + lines[l].Height) continue;
                foreach (var glyph in glyphs)
                    if (glyph.Line == l && lx >= glyph.X && lx < glyph.X + glyph.Width)
                        return new HitTestInfo { HitTest = true, LineIndex = l, Index = glyph.Index };
                return new HitTestInfo { HitTest = false, LineIndex = l, Index = -1 };
            }
            return HitTestInfo.Empty;
        }
    }
}
