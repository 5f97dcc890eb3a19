using System;
using System.Drawing;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Native
{
    /// <summary>
    /// Measures and draws the text of cells on a device. A host derives from it to give its device (its graphics
    /// handle); without one, text is measured on an in-memory surface.
    /// </summary>
    public abstract class WindowsGraphics : IDisposable
    {
        /// <summary>
        /// Splits text into the columns of stacked (one letter under another) text: a line break starts a new column,
        /// and a column longer than the letters that fit the height goes on in the next one (not in a chart frame,
        /// where each line keeps one column).
        /// </summary>
        public unsafe struct TextStackedLayout
        {
            private readonly char* text;
            private readonly int length;
            private readonly bool isChartFrame;
            private readonly int limit;
            private int position;
            private bool done;

            public TextStackedLayout(char* text, int length, bool isChartFrame, int textLengthLimit)
            {
                this.text = text;
                this.length = length;
                this.isChartFrame = isChartFrame;
                this.limit = textLengthLimit;
                this.position = 0;
                this.done = false;
            }

            /// <summary>The next column: its first letter and its letter count (line breaks left out); false after the last one.</summary>
            public bool MoveToNextColumn(out int start, out int count)
            {
                start = position;
                count = 0;
                if (done) return false;
                while (position < length && !IsBreak(text[position]) && (isChartFrame || limit <= 0 || count < limit))
                {
                    position++;
                    count++;
                }
                if (position < length && IsBreak(text[position]))
                {
                    // A CR LF pair is one break.
                    if (text[position] == '\r' && position + 1 < length && text[position + 1] == '\n') position++;
                    position++;
                }
                else if (position >= length)
                {
                    done = true;
                }
                return true;
            }

            private static bool IsBreak(char c) => c == '\n' || c == '\r';
        }

        /// <summary>What drawing a cell's text needs besides the text: font, padding, indent, rotation, overflow, zoom.</summary>
        public struct TextPaintingData
        {
            public static readonly TextPaintingData Empty = new TextPaintingData { ZoomFactor = 1 };

            public static TextPaintingData Create(Spreadsheet.Workbook workbook, Drawing.IDrawingContext context, ref Spreadsheet.Font font)
                => new TextPaintingData { Font = font, ZoomFactor = 1 };

            /// <summary>A field: callers pass it by reference and set its colour in place.</summary>
            public Spreadsheet.Font Font;

            public object Value { get; set; }

            public int PaddingLeft { get; set; }

            public int PaddingTop { get; set; }

            public int PaddingRight { get; set; }

            public int PaddingBottom { get; set; }

            public int Indent { get; set; }

            public Direction IndentDirection { get; set; }

            public bool IgnoreMultipleLinesIndent { get; set; }

            public int TextRotation { get; set; }

            public bool HorizontalOverflow { get; set; }

            public bool VerticalOverflow { get; set; }

            public bool? RightToLeft { get; set; }

            public bool IsGrayscale { get; set; }

            public bool AutoFormatNumber { get; set; }

            public float ZoomFactor { get; set; }

            /// <summary>The font drawn in place of <see cref="Font"/> (a selection's font), or empty. A field: callers set its colour in place.</summary>
            public Spreadsheet.Font OverrideFont;

            /// <summary>Extra space (pixels) before the text at its start side.</summary>
            public int TextPadding;

            /// <summary>The width (pixels) of a border line drawn with the text (a diagonal line of rotated text).</summary>
            public int BorderSize;

            /// <summary>The font the text is drawn with.</summary>
            internal Spreadsheet.Font DrawingFont => OverrideFont.IsEmpty() ? Font : OverrideFont;
        }

        private static readonly Bitmap measuringBitmap = new Bitmap(1, 1);
        private Graphics measuring;

        protected WindowsGraphics(int overrideDpi)
        {
            DeviceDpiY = overrideDpi > 0 ? overrideDpi : 96;
            DeviceDpiX = DeviceDpiY;
        }

        /// <summary>The horizontal resolution of the device (the same override as the vertical one).</summary>
        public int DeviceDpiX { get; }

        public int DeviceDpiY { get; }

        /// <summary>The handle of the device, when the host has one open.</summary>
        public IntPtr Hdc { get; set; }

        /// <summary>True when the device keeps the transform of the graphics it came from.</summary>
        public bool PreserveTransform { get; set; } = true;

        /// <summary>A surface that measures text for a workbook.</summary>
        public static WindowsGraphics GetMeasuringGraphics(Spreadsheet.Workbook workbook) => new MeasuringGraphics();

        private sealed class MeasuringGraphics : WindowsGraphics
        {
            internal MeasuringGraphics() : base(96) { }
        }

        /// <summary>A font size scaled by a zoom factor (rounded to whole pixels at 96 dpi).</summary>
        public static double ZoomFontSize(double size, double zoom) => zoom == 1 ? size : Math.Round(size * zoom * 96 / 72) * 72 / 96;

        protected virtual IntPtr GetHdc(bool painting = true) => Hdc;

        protected virtual void ReleaseHdc()
        {
        }

        protected virtual void AcquireDevice()
        {
        }

        protected virtual void ReleaseDevice()
        {
        }

        /// <summary>Draws a picture in a rectangle (grey when <paramref name="isGrayscale"/>); a host with a device draws it.</summary>
        protected virtual void DrawImage(IGraphic image, Drawing.Rect r, bool isGrayscale)
        {
        }

        public virtual bool IsFontExisted(string name)
        {
            using (var f = new System.Drawing.Font(name, 10))
                return string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        private Graphics Surface
        {
            get
            {
                if (measuring == null)
                {
                    var hdc = GetHdc(false);
                    measuring = hdc != IntPtr.Zero ? Graphics.FromHdc(hdc) : Graphics.FromImage(measuringBitmap);
                }
                return measuring;
            }
        }

        /// <summary>A device font of a cell font at a zoom.</summary>
        public WindowsFont GetWindowsFont(Spreadsheet.Font font, int zoomPercent = 100, bool synthesized = false)
        {
            var f = font.Fallback();
            var style = System.Drawing.FontStyle.Regular;
            if (f.Bold) style |= System.Drawing.FontStyle.Bold;
            if (f.Italic) style |= System.Drawing.FontStyle.Italic;
            if (f.Underline != UnderlineStyle.None) style |= System.Drawing.FontStyle.Underline;
            if (f.Strikethrough) style |= System.Drawing.FontStyle.Strikeout;
            return new WindowsFont(new System.Drawing.Font(f.Name, (float)(f.Size * zoomPercent / 100.0), style, GraphicsUnit.Point));
        }

        public void Delete(WindowsFont font) => font?.Dispose();

        /// <summary>The size in pixels formatted text takes (wrapped to <paramref name="limit"/>'s width when it has one).</summary>
        public Drawing.SizeInt MeasureText(Spreadsheet.Workbook workbook, ref FormatResult text, Drawing.SizeInt limit, ref TextPaintingData data, TextFormatFlags flags)
        {
            using (var wf = GetWindowsFont(data.DrawingFont, (int)Math.Round((data.ZoomFactor <= 0 ? 1 : data.ZoomFactor) * 100)))
            {
                var s = limit.Width > 0 ? Surface.MeasureString(text.UnformattedText ?? string.Empty, wf.Font, limit.Width) : Surface.MeasureString(text.UnformattedText ?? string.Empty, wf.Font);
                return new Drawing.SizeInt((int)Math.Ceiling(s.Width) + data.PaddingLeft + data.PaddingRight + data.TextPadding, (int)Math.Ceiling(s.Height) + data.PaddingTop + data.PaddingBottom);
            }
        }

        /// <summary>Draws formatted text in a rectangle.</summary>
        public void DrawText(Spreadsheet.Workbook workbook, ref FormatResult text, ref Drawing.Rect bounds, ref TextPaintingData data, TextFormatFlags flags)
        {
            var g = Surface;
            var font = data.DrawingFont.Fallback();
            using (var wf = GetWindowsFont(font, (int)Math.Round((data.ZoomFactor <= 0 ? 1 : data.ZoomFactor) * 100)))
            using (var brush = new SolidBrush(font.Color.IsEmpty() || font.Color.IsAutoColor() ? System.Drawing.Color.Black : System.Drawing.Color.FromArgb(font.Color.ToArgb(workbook?.Theme?.Colors))))
            {
                var r = new RectangleF(bounds.Left + data.PaddingLeft + data.TextPadding, bounds.Top + data.PaddingTop, bounds.Width - data.PaddingLeft - data.PaddingRight - data.TextPadding, bounds.Height - data.PaddingTop - data.PaddingBottom);
                g.DrawString(Filled(text, wf.Font, r.Width), wf.Font, brush, r);
            }
        }

        /// <summary>The text with the character of a "*x" fill (<see cref="FormatResult.RepeatIndex"/>) repeated to fill <paramref name="width"/>.</summary>
        private string Filled(FormatResult text, System.Drawing.Font font, float width)
        {
            string plain = text.UnformattedText ?? string.Empty;
            if (text.RepeatIndex < 0 || text.RepeatIndex >= (text.Text ?? string.Empty).Length) return plain;
            using (var format = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces })
            {
                string fill = text.Text.Substring(text.RepeatIndex, 1);
                float each = Surface.MeasureString(fill + fill, font, PointF.Empty, format).Width - Surface.MeasureString(fill, font, PointF.Empty, format).Width;
                int count = each > 0 ? (int)((width - Surface.MeasureString(plain, font, PointF.Empty, format).Width) / each) : 0;
                return plain.Insert(text.RepeatIndex, new string(fill[0], Math.Max(0, count)));
            }
        }

        /// <summary>The height a row needs for the font.</summary>
        /// <summary>The row height a font of the device needs: its line height and the cell's padding.</summary>
        public int GetPreferredRowHeight(WindowsFont font) => font.GetLineHeight() + 4;

        public int GetPreferredRowHeight(Spreadsheet.Font font)
        {
            using (var wf = GetWindowsFont(font)) return wf.GetLineHeight() + 4;
        }

        /// <summary>A number as text that fits the width: fewer decimals, or #'s when even the integer part doesn't fit.</summary>
        public string GetAutoNumberFormatText(object value, double width)
        {
            if (!(value is double d)) return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            using (var f = new System.Drawing.Font("Calibri", 11))
            {
                for (int decimals = 10; decimals >= 0; decimals--)
                {
                    string s = Math.Round(d, decimals).ToString("0." + new string('#', decimals), System.Globalization.CultureInfo.CurrentCulture).TrimEnd('.');
                    if (Surface.MeasureString(s, f).Width <= width) return s;
                }
                int n = Math.Max(1, (int)(width / Surface.MeasureString("#", f).Width));
                return new string('#', n);
            }
        }

        public void StartGdiPrinting()
        {
        }

        public void StopGdiPrinting()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && measuring != null)
            {
                measuring.Dispose();
                measuring = null;
                ReleaseHdc();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
