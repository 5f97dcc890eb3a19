/*
 * Draws and measures a string in a rectangle for horizontal, flipped, vertical, top-down and
 * custom-angle orientations, with alignment, indent, trimming, hotkey prefixes and right-to-left
 * text. Draw and Measure send justified, distributed, top-down and custom-angle text to
 * DrawByChar's layout engine, and other text to DrawPlain, DrawTrimmed or MeasurePlain.
 * MeasurePreferred can then search for a preferred width or height. On a raster display with the
 * reflected GDI method handles enabled, GDI draws and measures; otherwise GDI+ does. Shared static
 * state is the enable flag and a cache of the last Graphics and its device technology.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using TextFormatFlags = System.Windows.Forms.TextFormatFlags;
using TextLayout = TextRendering.Layout;

namespace FarPoint.Win.Text
{
    /// <summary>
    /// TextHelper allows you to draw and measure text.
    /// </summary>
    public class TextHelper
    {
        #region Field
        /// <summary>
        /// Code points of the Unicode bidirectional controls (marks, embeddings, overrides and the
        /// pop), the two zero-width joiner controls, and the ASCII record and unit separators, kept
        /// as named char constants for internal use.
        /// </summary>
        internal const char RightToLeftMark = (char)0x200F;
        internal const char LeftToRightMark = (char)0x200E;
        internal const char RightToLeftEmbedding = (char)0x202B;
        internal const char LeftToRightEmbedding = (char)0x202A;
        internal const char RightToLeftOverride = (char)0x202E;
        internal const char LeftToRightOverride = (char)0x202D;
        internal const char PopDirectionalFormatting = (char)0x202C;
        internal const char ZeroWidthJoiner = (char)0x200D;
        internal const char ZeroWidthNonJoiner = (char)0x200C;
        internal const char RecordSeparator = (char)0x1E;
        internal const char UnitSeparator = (char)0x1F;
        /// <summary>
        /// Reflection handles for the GDI text routines, each invoked as a static method with a
        /// null target. The call sites show their shapes. GdiMeasure takes (Graphics, string, Font)
        /// and GdiMeasureSize adds a Size limit and an int flag mask; both return a Size. GdiDraw
        /// takes (Graphics, string, Font, Rectangle, Color, flags), and GdiDrawBitmap adds a
        /// background Color before the flags. Code in this class reaches them only through the four
        /// properties below.
        /// </summary>
        internal static MethodInfo GdiMeasure;
        internal static MethodInfo GdiMeasureSize;
        internal static MethodInfo GdiDraw;
        internal static MethodInfo GdiDrawBitmap;
        /// <summary>
        /// Backs the setter of UseGDITextRendering and decides whether the four method properties
        /// expose their handles. It starts true, so GDI is preferred whenever the handles are set.
        /// </summary>
        private static bool useTextRenderer = true;
        /// <summary>
        /// Cache used only by DrawPlain. When the same Graphics instance, compared by reference, is
        /// passed again, the stored GetDeviceCaps technology value is reused instead of taking the
        /// device context again. Both fields are static, so every caller shares this one slot.
        /// </summary>
        private static Graphics lastGraphics = null;
        private static int lastTechnology = 0;
        /// <summary>
        /// 8 × 1024 = 8192 characters. When wrapping is on and GDI+ measures, longer text is
        /// pre-broken into lines by WrapLongText, which also measures at most this many characters
        /// per step.
        /// </summary>
        private const int MaxTextLength = 8 * 1024; // TextMultiLine max length
        /// <summary>
        /// GetDefaultAddingSpace divides the scaled em height by this and rounds up.
        /// </summary>
        private const int AddingSpaceDivisor = 8;
        /// <summary>
        /// Index and expected result for the GetDeviceCaps technology query. A match is this
        /// class's test for drawing to a display; other devices take the GDI+ branches of the
        /// drawing and measuring code.
        /// </summary>
        private const int TechnologyIndex = 2;
        private const int RasterDisplay = 1;

        #endregion
        #region Properties
        /// <summary>
        /// Each property returns its handle only while useTextRenderer is true and null otherwise.
        /// A single null check at each call site therefore covers both an unset handle and GDI
        /// rendering turned off.
        /// </summary>
        internal static MethodInfo MeasureMethod { get { return useTextRenderer ? GdiMeasure : null; } }
        internal static MethodInfo MeasureSizeMethod { get { return useTextRenderer ? GdiMeasureSize : null; } }
        internal static MethodInfo DrawMethod { get { return useTextRenderer ? GdiDraw : null; } }
        internal static MethodInfo DrawBitmapMethod { get { return useTextRenderer ? GdiDrawBitmap : null; } }
        /// <summary>
        /// Whether to use the TextRenderer when drawing text or measuring a string.
        /// If True, use the TextRenderer by GDI.
        /// If False, use GDI+ DrawString and MeasureString.
        /// </summary>
        public static bool UseGDITextRendering
        {
            // Reads true only when the local flag and ElementWindowless.UsingTextRenderer are both
            // true. The setter writes just the local flag, and the method properties above test
            // only that flag, so setting true does not guarantee reading true.
            get
            {
                return (useTextRenderer && ElementWindowless.UsingTextRenderer);
            }
            set { useTextRenderer = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Lays the text out with the TextRendering layout engine and either paints it (toMeasure
        /// false) or returns its rotated extent (toMeasure true). Draw uses it for justified,
        /// distributed, top-down and custom-angle text, and MeasureCore calls it in Layout mode. It
        /// creates and owns a GDI font handle and a DeviceContext and releases both before
        /// returning. In paint mode the returned size starts empty, so only the width and height
        /// that ApplyOrientation removed from the rectangle come back.
        /// </summary>
        private static SizeF DrawByChar(bool toMeasure, DrawTextArgs args)
        {
            Graphics g = args.Graphics;
            string s = args.Text;
            Font font = args.Font;
            // Converts the float rectangle to integers. A width or height of at least
            // Int32.MaxValue is clamped to Int32.MaxValue instead of cast, which covers the
            // int.MaxValue width that MeasurePreferred sets for its unbounded pass.
            Rectangle rectangle = new Rectangle((int)args.Rectangle.Left, (int)args.Rectangle.Top,
                                                    args.Rectangle.Width - Int32.MaxValue >= 0 ? Int32.MaxValue : (int)args.Rectangle.Width,
                                                    args.Rectangle.Height - Int32.MaxValue >= 0 ? Int32.MaxValue : (int)args.Rectangle.Height);
            // Keeps the cell bounds as passed in. ApplyOrientation and the diagonal adjustments
            // later change rectangle, and in paint mode the clip uses rectCell except for a
            // diagonal custom-angle cell.
            Rectangle rectCell = rectangle;
            Color foreColor = args.ForeColor;
            HorizontalAlignment halign = args.HorizontalAlignment;
            VerticalAlignment valign = args.VerticalAlignment;
            TextOrientation textOrientation = args.TextOrientation;
            bool wordWrap = args.WordWrap;
            HotkeyPrefix hotkeyPrefix = args.HotkeyPrefix;
            double rotationAngle = args.RotationAngle;
            int textIndent = args.TextIndent;
            bool isRTL = args.RightToLeft;
            bool adjust = args.IsReady;
            // Extra inset used by ApplyOrientation and by the line snapping below. It is
            // AddingSpace only when IsReady is set, otherwise zero.
            int drawRectHeight = adjust ? args.AddingSpace : 0;
            bool keepAlignment = args.KeepAlignment;
            int adjustTop = args.AdjustTop;
            bool isDiagonal = args.IsDiagonal;

            // Null or empty text returns before any GDI font handle or device context is created,
            // so nothing needs releasing.
            if ((s == null) || (s == String.Empty))
                return Size.Empty;

            // Display scale relative to 96 DPI; 144 DPI gives 1.5. It only affects the font pixel
            // height below, and only when the device context reports a raster display.
            float niceScale = g.DpiX / 96;

            // The caller's angle in degrees is negated and turned into radians, so 30 degrees
            // becomes about -0.5236. sin and cos are taken before the right-to-left flip below.
            // For custom angles the flip therefore changes realthetaDBL's sign but not the stored
            // sin and cos; for every other orientation ApplyOrientation replaces all three.
            double realthetaDBL = -rotationAngle * Math.PI / 180;
            double sin = Math.Sin(realthetaDBL);
            double cos = Math.Cos(realthetaDBL);
            bool isRotateCustom = false;
            if (isRTL)
                realthetaDBL = -realthetaDBL;

            // A diagonal cell is widened by |AdjustTop| and moved left when AdjustTop is negative.
            // X 10, width 100 and AdjustTop -5 give X 5, width 105.
            if (isDiagonal)
            {
                rectangle = new Rectangle((adjustTop < 0) ? rectangle.X + adjustTop : rectangle.X, rectangle.Y, rectangle.Width + Math.Abs(adjustTop), rectangle.Height);
            }

            // ToHfont returns a new GDI font handle owned here. It is replaced below by one built
            // from an edited LOGFONT, and the final handle is deleted near the end of the method.
            IntPtr hFont = font.ToHfont();
            if (hFont == IntPtr.Zero)
                return SizeF.Empty;

            // GDI+ width of one tab, rounded up. ResolveAlignment installs it as the layout
            // factory's only tab stop.
            int tabAdvance = (int)Math.Ceiling((double)g.MeasureString("\t", font).Width);
            // Right-to-left swaps the two top-down orientations, so columns run from the opposite
            // side. The swap happens before ApplyOrientation and before every orientation test
            // below.
            if (isRTL)
            {
                if (textOrientation == TextOrientation.TextTopDown)
                    textOrientation = TextOrientation.TextTopDownRTL;
                else if (textOrientation == TextOrientation.TextTopDownRTL)
                    textOrientation = TextOrientation.TextTopDown;
            }

            // Copies of the current transform and clip. When a clip exists, its HRGN is what gets
            // applied to the DeviceContext.
            Matrix matrix = g.Transform;
            Region clip = g.Clip;
            IntPtr hRgn = IntPtr.Zero;
            if (clip != null)
                hRgn = clip.GetHrgn(g);

            DeviceContext context = new DeviceContext(g);
            float scaleWidth = 1;
            float scaleHeight = 1;
            // With a clip region, the scale factors are the ratios of the context's Extents start
            // and end values. They scale the local matrix and the clip copy, the HRGN is
            // intersected into the context's clip, and the HRGN is released. The same factors
            // scale the replacement clip in the line-snapping step; without a clip they stay 1.
            if ((clip != null) && (hRgn != IntPtr.Zero))
            {
                scaleWidth = context.Extents.Start.Numerator / context.Extents.Start.Denominator;
                scaleHeight = context.Extents.End.Numerator / context.Extents.End.Denominator;
                matrix.Scale(scaleWidth, scaleHeight);
                clip.Transform(matrix);
                context.ApplyClipRegion(hRgn, CombineMode.Intersect);
                clip.ReleaseHrgn(hRgn);
            }
            // Enabled is true only when the device reports a raster display, and it decides
            // whether the DPI factor applies to the font height.
            context.Enabled = VisualStyle.GetDeviceCaps(context.Hdc, TechnologyIndex) == RasterDisplay;

            // Reads the LOGFONT behind hFont so its quality and height can be changed before a new
            // font is created. The quality value set next depends on the context's smoothing mode
            // and text hint.
            NativeGdi.NativeLogFont logFont = new NativeGdi.NativeLogFont();
            NativeGdi.GetObject(hFont, Marshal.SizeOf(typeof(NativeGdi.NativeLogFont)), ref logFont);
            if ((context.smoothingMode == SmoothingMode.AntiAlias) && (context.TextHint == TextRenderingHint.ClearTypeGridFit))
                logFont.Quality = 4;
            // Pixel height is points × 96 / 72, times the DPI factor on a display. The fraction is
            // rounded with ToEven, so exactly .5 rounds down and anything above rounds up. 9 pt
            // gives 12, so -12; 11 pt gives 14.67, so -15; 10 pt at 144 DPI gives 20, so -20. A
            // negative LOGFONT height requests a character height rather than a cell height.
            float fontPixels = (font.SizeInPoints * 96 * ((context.Enabled) ? niceScale : 1f)) / 72f;
            logFont.Height = -(((int)fontPixels) + (int)Math.Round((double)(fontPixels - ((int)fontPixels)), MidpointRounding.ToEven));
            // A special case keyed on one font name and a size below 13 sets another quality
            // value; the height stays as computed.
            if ((font.Name == "Calibri") && (font.Size < 13))
                logFont.Quality = 3;

            // The first handle is deleted before the edited LOGFONT is realized. If
            // CreateFontIndirect fails, a fresh ToHfont handle is used, so hFont is non-zero here
            // unless both calls fail.
            if (hFont != IntPtr.Zero)
            {
                NativeGdi.DeleteObject(hFont);
                hFont = IntPtr.Zero;
            }
            hFont = NativeGdi.CreateFontIndirect(ref logFont);
            if (hFont == IntPtr.Zero)
                hFont = font.ToHfont();

            // Saved so the graphics mode can be put back after layout and again before the context
            // is released.
            DeviceMode graphicsMode = context.GraphicsMode;

            // Whether the text contains a line feed sets engine.WordWrap. The caller's wordWrap
            // goes to LimitWidth and FitToWidth instead; the two settings are independent.
            bool hasnewline = s.IndexOf('\n') > -1;
            // Start values for the amount ApplyOrientation removes from the rectangle; the result
            // is added to the returned size.
            int xchanged = rectangle.Width;
            int ychanged = rectangle.Height;

            // Normalizes angle, sin and cos for the orientation, insets the rectangle, may swap
            // alignments, and for top-down text replaces hFont with a font whose escapement is 90
            // degrees. It must run before any measuring here, because the layout uses the updated
            // rectangle and font.
            ApplyOrientation(ref realthetaDBL, ref sin, ref cos, ref isRotateCustom, textOrientation, ref rectangle, ref hFont, ref context, ref halign, ref valign, drawRectHeight);

            // Old size minus new size, so both values are positive when the rectangle shrank. A
            // width of 100 inflated by -2 on each side leaves 96, giving xchanged 4.
            ychanged -= rectangle.Height;
            xchanged -= rectangle.Width;
            // For top-down and vertical orientations the context switches graphics mode and
            // appends the rotation to its world transform while the layout runs. savedTransform is
            // put back right after engine.Layout.
            AffineMatrix savedTransform = context.WorldTransform;
            AffineMatrix transform = context.WorldTransform;
            if (textOrientation == TextOrientation.TextTopDown
                || textOrientation == TextOrientation.TextTopDownRTL
                || textOrientation == TextOrientation.TextVertical
                || textOrientation == TextOrientation.TextVerticalFlipped)
            {
                context.GraphicsMode = DeviceMode.b;
                transform.RotateBy(realthetaDBL, MatrixOrder.Append);
                context.WorldTransform = transform;
            }

            // Top-down text already uses the rotated font, so the smaller side of the measured box
            // is taken as the line height. Other orientations use the measured height.
            int height;
            if (textOrientation == TextOrientation.TextTopDown
                || textOrientation == TextOrientation.TextTopDownRTL)
            {
                Size strSize = context.MeasureText(s, hFont);
                height = strSize.Width < strSize.Height ? strSize.Width : strSize.Height;
            }
            else
                height = context.MeasureText(s, hFont).Height;

            // Length available along the rotated line, taken from the rectangle's extent at the
            // angle. For a non-zero sine, |height·cos/sin| is subtracted; sin 0.5, cos 0.866 and
            // height 12 give 20.8, truncated to 20. The result becomes the layout factory's
            // tab-settings value.
            int adjustedHeight = TextLayout.RotatedPainter.ExtentWidth(rectangle.Size, realthetaDBL);
            if (sin != 0)
                adjustedHeight -= (int)Math.Abs(height * cos / sin);

            // Extent across the rotated line. It becomes a lower bound on the layout height when
            // vertical justification is on.
            int minHeight = TextLayout.RotatedPainter.ExtentHeight(rectangle.Size, realthetaDBL);
            // Defaults before ResolveAlignment: alignX a, alignY c (d for top-down), both
            // placements a, both justifications Default. ResolveAlignment fills them from the
            // caller's alignment and the angle.
            HorizontalAlignment2 alignX = HorizontalAlignment2.a;
            VerticalAlignment2 alignY = VerticalAlignment2.c;

            if (textOrientation == TextOrientation.TextTopDown
                || textOrientation == TextOrientation.TextTopDownRTL)
                alignY = VerticalAlignment2.d;

            TextLayout.TextJustify justifyX = TextLayout.TextJustify.Default;
            TextLayout.TextJustify justifyY = TextLayout.TextJustify.Default;
            HorizontalAlignment2 placementX = HorizontalAlignment2.a;
            VerticalAlignment2 placementY = VerticalAlignment2.a;
            // The factory is passed by ref to ResolveAlignment, which sets its margins from
            // textIndent and its single tab stop.
            TextLayout.LayoutFactory factory = new TextLayout.LayoutFactory(new TextLayout.TabSettings(adjustedHeight));

            ResolveAlignment(isDiagonal, valign, halign, isRotateCustom, sin, cos, tabAdvance, textIndent, isRTL, ref alignX, ref alignY, ref justifyX, ref justifyY, ref placementX, ref placementY, ref factory);

            // Justified or distributed text is trimmed of leading and trailing whitespace on its
            // justified axis. That axis is the vertical alignment for top-down text and the
            // horizontal one otherwise.
            string s2 = s;
            TextRendering.AttachmentList attachments = new TextRendering.AttachmentList();
            if (textOrientation == TextOrientation.TextTopDown
                || textOrientation == TextOrientation.TextTopDownRTL)
            {
                if (valign == VerticalAlignment.Distributed
                    || valign == VerticalAlignment.Justify)
                    s2 = s2.Trim();
            }
            else
            {
                if (halign == HorizontalAlignment.Distributed
                    || halign == HorizontalAlignment.Justify)
                    s2 = s2.Trim();
            }

            // One ArabicTextElementList over the possibly trimmed text is shared by the parser,
            // measurer, segment painter, layout and block painter, so all of them index the same
            // elements.
            ArabicTextElementList source = new ArabicTextElementList(s2);

            TextLayout.RenderContext renderContext;
            // Top-down text gets a cached measurer and a mnemonic painter with UseCustomMeasurer
            // set; other orientations use the render context's defaults.
            if (textOrientation == TextOrientation.TextTopDown
                || textOrientation == TextOrientation.TextTopDownRTL)
            {
                renderContext = new TextLayout.RenderContext(context, new TextLayout.CachedMeasurer(), new TextLayout.MnemonicPainter());
                renderContext.UseCustomMeasurer = true;
            }
            else
                renderContext = new TextLayout.RenderContext(context);

            renderContext.HotkeyMode = hotkeyPrefix;
            renderContext.RightToLeft = isRTL;
            renderContext.FontHandle = hFont;
            renderContext.TextColor = foreColor;

            // The parser and the reader share renderContext and the hotkey mode. The attachment
            // list handed to the reader is new and empty.
            TextLayout.SegmentParser parser = new TextLayout.SegmentParser();
            parser.HotkeyMode = hotkeyPrefix;
            parser.Context2 = renderContext;

            TextLayout.TextReader txReader = new TextLayout.TextReader(renderContext, parser.Parse(source), attachments);
            txReader.Parser = parser;

            TextLayout.SegmentMeasurer measurer = new TextLayout.SegmentMeasurer(source);

            TextLayout.LayoutEngine engine = new TextLayout.LayoutEngine(factory, measurer, new TextLayout.SplitPolicy());
            engine.WordWrap = hasnewline;
            // Justified or distributed alignment on either axis forces wrapping on, which turns on
            // LimitWidth and FitToWidth even when the caller disabled wrapping.
            if (halign == HorizontalAlignment.Justify || halign == HorizontalAlignment.Distributed
                || valign == VerticalAlignment.Justify || valign == VerticalAlignment.Distributed)
                wordWrap = true;
            engine.LimitWidth = wordWrap;
            renderContext.FitToWidth = wordWrap;

            // BlockPainter receives alignY, justifyX, alignX and justifyY in that order. For the
            // two top-down orientations logical order is forced and RightToLeft is set from the
            // orientation itself, which after the swap above already reflects isRTL.
            TextLayout.BlockPainter blockPainter = new TextLayout.BlockPainter(alignY, justifyX, alignX, justifyY);
            blockPainter.RightToLeft = isRTL;
            blockPainter.HotkeyMode = hotkeyPrefix;
            if (textOrientation == TextOrientation.TextTopDownRTL)
            {
                blockPainter.IsLogicalOrder = true;
                blockPainter.RightToLeft = true;
            }
            if (textOrientation == TextOrientation.TextTopDown)
            {
                blockPainter.IsLogicalOrder = true;
                blockPainter.RightToLeft = false;
            }

            // The segment painter is told when text is top-down. It is wrapped by LayoutPainter
            // and then RotatedPainter, which receives the angle in MeasureRotated and
            // PaintRotated.
            TextLayout.SegmentPainter segmentPainter = new TextLayout.SegmentPainter(source, textOrientation == TextOrientation.TextTopDown || textOrientation == TextOrientation.TextTopDownRTL);

            TextLayout.LayoutPainter layoutPainter = new TextLayout.LayoutPainter(segmentPainter);

            TextLayout.RotatedPainter rotatedPainter = new TextLayout.RotatedPainter(layoutPainter);

            // Runs while the rotated world transform is still active for vertical and top-down
            // text.
            TextLayout.LayoutResult textLayout = engine.Layout(context, renderContext, txReader, source, attachments);

            if (textOrientation == TextOrientation.TextTopDown
                || textOrientation == TextOrientation.TextTopDownRTL
                || textOrientation == TextOrientation.TextVertical
                || textOrientation == TextOrientation.TextVerticalFlipped)
            {
                // Puts back the transform and graphics mode before the extent adjustment, block
                // painting and rotated painting, so those steps run with the context's earlier
                // state.
                context.WorldTransform = savedTransform;
                context.GraphicsMode = graphicsMode;
            }

            // With vertical justification the layout extent is raised to at least minHeight; an
            // extent of 30 in a rotated area 50 high becomes 50.
            if ((justifyY != TextLayout.TextJustify.Default)
                && (textLayout.Extent.Height < minHeight))
                textLayout.Extent.Height = minHeight;

            // In paint mode the block painter draws from the layout first. The row changes and the
            // rotated painter below then work on the same layout result.
            if (!toMeasure)
                blockPainter.Paint(textLayout, txReader, source, context, hotkeyPrefix);

            // For non-justified TextTopDown layouts, cells are arranged, the row order is
            // reversed, and rows are restacked from the top margin, each starting where the
            // previous one ends. With margin 2 and reversed row heights 20 and 15, rows start at Y
            // 2 and 22.
            if (textOrientation == TextOrientation.TextTopDown
                && (halign != HorizontalAlignment.Justify)
                && (halign != HorizontalAlignment.Distributed)
                && (textLayout.Rows != null))
            {
                for (int i = 0; i < textLayout.Rows.Length; i++)
                    textLayout.Rows[i].ArrangeCells();

                Array.Reverse(textLayout.Rows);

                for (int i = 0; i < textLayout.Rows.Length; i++)
                {
                    if (i == 0)
                        textLayout.Rows[i].Location.Y = textLayout.Margins.Top;
                    if (i > 0)
                        textLayout.Rows[i].Location.Y = textLayout.Rows[i - 1].Location.Y + textLayout.Rows[i - 1].Extent.Height;
                }
            }
            int xOffset = 0;
            int widthFix = 0;
            // Factor 1.25 for the diagonal custom-angle corrections below.
            double ConRatio = 1.25;

            // calculate width for Con angle
            if (isDiagonal && (textOrientation == TextOrientation.TextRotateCustom && rotationAngle != 0))
            {
                // Diagonal cells at a non-zero angle shift and narrow the rectangle using the
                // first cell's height or the last cell's extent height, zero when there are no
                // rows or cells. At -30 degrees sin is 0.5 and (1/sin - sin) is 1.5, so a last
                // height of 10 gives xOffset 18 (18.75 truncated) and a width reduction of 15: X
                // moves 18 and the width drops 33. At 30 degrees sin is -0.5 and cos² is 0.75, so
                // a first height of 12 gives xOffset 18 and a reduction of 22, narrowing the
                // rectangle by 40.
                int fristCharHeight = textLayout.Rows.Length == 0 ? 0
                                        : textLayout.Rows[0].Cells.Length == 0
                                        ? textLayout.Rows[0].Extent.Height
                                        : textLayout.Rows[0].Cells[0].Extent.Height; // first tx char height

                TextLayout.RowLayout lastTxLine = textLayout.Rows.Length == 0 ? null : textLayout.Rows[textLayout.Rows.Length - 1];
                int lastCharWidth = lastTxLine == null ? 0
                                        : lastTxLine.Cells.Length == 0
                                        ? 0
                                        : lastTxLine.Cells[lastTxLine.Cells.Length - 1].Extent.Height; // last tx char width

                if (rotationAngle < 0)
                {
                    xOffset = (int)(lastCharWidth * (1 / sin - sin) * ConRatio);
                    widthFix = (int)(lastCharWidth * (1 / sin - sin));
                }
                else
                {
                    xOffset = -(int)(fristCharHeight * cos * cos / sin);
                    widthFix = -(int)(fristCharHeight * cos * cos * ConRatio / sin);
                }

                rectangle.X += xOffset;
                rectangle.Width -= xOffset + widthFix;
            }
            // Measure mode returns the rotated painter's size for the final rectangle and
            // placements, and nothing is drawn.
            Size size1 = Size.Empty;
            if (toMeasure)
                size1 = rotatedPainter.MeasureRotated(renderContext, rectangle, textLayout, txReader, factory, placementX, placementY, alignX, justifyX, realthetaDBL);
            else
            {
                // Context state is saved so the clip set here, and any ReplaceClip below, are
                // undone by RestoreState after painting.
                int save2 = context.SaveState();
                //set clip rect
                if (isDiagonal && (textOrientation == TextOrientation.TextRotateCustom && rotationAngle != 0))
                    context.ApplyClip(rectangle, CombineMode.Intersect);
                else
                    context.ApplyClip(rectCell, CombineMode.Intersect);

                // Unless KeepAlignment is set, text taller than a horizontal area, or wider than a
                // vertical one, is re-placed at b or c. The area is then snapped to a whole number
                // of first-line heights.
                if (!keepAlignment)
                {
                    //change the line alignment if text is beyond the client area
                    bool needRecalculate = false;
                    if (textOrientation == TextOrientation.TextHorizontal
                        || textOrientation == TextOrientation.TextHorizontalFlipped)
                    {
                        if (rectangle.Height < textLayout.Extent.Height)
                        {
                            placementY = VerticalAlignment2.b;
                            needRecalculate = true;
                        }
                    }
                    else if (textOrientation == TextOrientation.TextVertical)
                    {
                        if (rectangle.Width < textLayout.Extent.Height)
                        {
                            placementX = HorizontalAlignment2.c;
                            needRecalculate = true;
                        }
                    }
                    else if (textOrientation == TextOrientation.TextVerticalFlipped)
                    {
                        if (rectangle.Width < textLayout.Extent.Height)
                        {
                            placementX = HorizontalAlignment2.b;
                            needRecalculate = true;
                        }
                    }

                    if (needRecalculate)
                    {
                        // Height of the first cell, or of the first row when it has no cells, or
                        // zero without rows. Zero skips the snapping.
                        int tmpheight = (textLayout.Rows.Length == 0) ? 0 :
                                         (textLayout.Rows[0].Cells.Length == 0) ? textLayout.Rows[0].Extent.Height :
                                         textLayout.Rows[0].Cells[0].Extent.Height;

                        int txcharcount;

                        Rectangle newRectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                        int newHeight = tmpheight;
                        // When the clip was scaled, the replacement clip rectangle and line height
                        // are scaled by the same factors, while rectangle itself stays unscaled.
                        if (scaleWidth != 1 || scaleHeight != 1)
                        {
                            newRectangle.X = (int)(newRectangle.X * scaleWidth);
                            newRectangle.Width = (int)(newRectangle.Width * scaleWidth);
                            newRectangle.Y = (int)(newRectangle.Y * scaleHeight);
                            newRectangle.Height = (int)(newRectangle.Height * scaleHeight);
                            newHeight = (int)(tmpheight * scaleHeight);

                        }
                        if (tmpheight > 0)
                        {
                            if (textOrientation == TextOrientation.TextHorizontal
                                || textOrientation == TextOrientation.TextHorizontalFlipped)
                            {
                                // Number of whole lines that fit, inset included. Height 50,
                                // drawRectHeight 3 and line height 16 give 53 / 16 = 3 lines, so
                                // the height becomes 48. The flipped orientation also moves Y by
                                // the difference, Y - (48 - 50) = Y + 2, which keeps the bottom
                                // edge where it was.
                                txcharcount = (rectangle.Height + drawRectHeight) / tmpheight;
                                if (rectangle.Height + drawRectHeight > tmpheight)
                                {
                                    if (textOrientation == TextOrientation.TextHorizontalFlipped)
                                        rectangle.Y -= tmpheight * txcharcount - rectangle.Height;
                                    rectangle.Height = tmpheight * txcharcount;
                                    newRectangle.Height = newHeight * txcharcount;
                                    context.ReplaceClip(newRectangle);
                                }
                            }
                            else if (textOrientation == TextOrientation.TextVertical
                                || textOrientation == TextOrientation.TextVerticalFlipped)
                            {
                                // Same snapping across the width for vertical text. TextVertical
                                // moves X by the width difference, so the right edge stays put.
                                txcharcount = (rectangle.Width + drawRectHeight) / tmpheight;
                                if (rectangle.Width + drawRectHeight > tmpheight)
                                {
                                    if (textOrientation == TextOrientation.TextVertical)
                                        rectangle.X -= tmpheight * txcharcount - rectangle.Width;
                                    rectangle.Width = tmpheight * txcharcount;
                                    newRectangle.Width = newHeight * txcharcount;
                                    context.ReplaceClip(newRectangle);
                                }
                            }
                        }
                    }
                }
                // Paints with the possibly snapped rectangle and updated placements; the diagonal
                // flag is passed through to the rotated painter.
                rotatedPainter.PaintRotated(renderContext, rectangle, textLayout, txReader, factory, placementX, placementY, alignX, justifyX, realthetaDBL, isDiagonal);

                // restore clip rect
                context.RestoreState(save2);
            }

            // release font handle
            NativeGdi.DeleteObject(hFont);
            // The graphics mode is restored again because ApplyOrientation can change it for
            // top-down text outside the layout block; after that the context is released.
            context.GraphicsMode = graphicsMode;
            context.Release();

            // The removed width and height are added back, so a measured width of 80 with xchanged
            // 4 returns 84.
            size1.Width += xchanged;
            size1.Height += ychanged;
            return size1;
        }

        /// <summary>
        /// Splits the text at each carriage return, keeping a following line feed with it as one
        /// separator. It then rebuilds the text with lines in reverse order, each line except the
        /// first followed by the separator that preceded it. "ab" CR LF "cd" CR "ef" becomes "ef"
        /// CR "cd" CR LF "ab". Empty lines are dropped together with their separator, and a line
        /// feed with no carriage return before it stays inside its line.
        /// </summary>
        private static string Replace(string s)
        {
            ArrayList linex_tmp = new ArrayList();
            ArrayList sNewLine = new ArrayList();
            string str;

            str = string.Empty;
            for (int i = 0; i < s.Length; i++)
            {
                Char ch = s[i];
                if (ch == '\r')
                {
                    linex_tmp.Add(str);
                    str = string.Empty;

                    string sPart = "" + ch;
                    if (i + 1 < s.Length && s[i + 1] == '\n')
                    {
                        sPart = sPart + "\n";
                        i++;
                    }
                    sNewLine.Add(sPart);
                }
                else
                    str = str + ch;
            }

            if (str != string.Empty)
                linex_tmp.Add(str);

            StringBuilder dataBuilder = new StringBuilder();

            for (int i = linex_tmp.Count - 1; i >= 0; i--)
            {
                if (linex_tmp[i].ToString() != string.Empty)
                {
                    if (i == 0)
                    {
                        dataBuilder.Append(linex_tmp[i].ToString());
                    }
                    else
                    {
                        dataBuilder.Append(linex_tmp[i].ToString() + sNewLine[i - 1]);
                    }
                }
            }
            s = dataBuilder.ToString();

            return s;
        }

        /// <summary>
        /// Sets the angle, its sine and cosine, the rectangle insets, the alignments and, for
        /// top-down text, the font for one orientation. textOrientation is a value parameter, so
        /// treating TextRotateCustom as horizontal here does not change the caller's orientation;
        /// only isRotateCustom reports it back.
        /// </summary>
        private static void ApplyOrientation(ref double realthetaDBL, ref double sin, ref double cos, ref bool isRotateCustom, TextOrientation textOrientation, ref Rectangle rectangle, ref IntPtr hFont, ref DeviceContext context, ref HorizontalAlignment halign, ref VerticalAlignment valign, int drawRectHeight)
        {
            // Custom angles keep the caller's angle and values. Every other orientation starts
            // from angle 0 (sin 0, cos 1) and may set its own angle below.
            if (textOrientation == TextOrientation.TextRotateCustom)
            {
                textOrientation = TextOrientation.TextHorizontal;
                isRotateCustom = true;
            }
            else
            {
                realthetaDBL = 0;
                sin = Math.Sin(realthetaDBL);
                cos = Math.Cos(realthetaDBL);
            }
            // Everything except top-down text loses 2 units on each side horizontally: X + 2,
            // width - 4.
            if (textOrientation != TextOrientation.TextTopDown && textOrientation != TextOrientation.TextTopDownRTL)
            {
                rectangle.Inflate(-2, 0);
            }
            // heightAdd equals drawRectHeight. Vertical text moves right by that amount and loses
            // twice it in width. Horizontal non-custom text moves down and loses twice it in
            // height, so drawRectHeight 3 turns height 40 at Y 0 into height 34 at Y 3. Custom
            // angles get no inset.
            int heightAdd = (drawRectHeight);
            if (textOrientation == TextOrientation.TextVertical ||
            textOrientation == TextOrientation.TextVerticalFlipped)
            {
                if (textOrientation == TextOrientation.TextVertical)
                    rectangle.Offset(heightAdd, 0);
                else//TextOrientation.TextVerticalFlipped
                    rectangle.Offset(drawRectHeight, 0);
                rectangle.Width -= drawRectHeight + heightAdd;
            }
            else if (!isRotateCustom)
            {
                rectangle.Offset(0, drawRectHeight);
                rectangle.Height -= drawRectHeight + heightAdd;
            }
            if (textOrientation == TextOrientation.TextTopDown || textOrientation == TextOrientation.TextTopDownRTL)
            {
                // Top-down text is a quarter turn added to the zero angle, drawn with a font whose
                // escapement and orientation are 900 tenths of a degree. The old handle is deleted
                // and the new one is returned through the ref parameter, so the caller owns it.
                realthetaDBL = realthetaDBL + (Math.PI / 2);
                NativeGdi.NativeLogFont LfwLogFont;
                LfwLogFont = new NativeGdi.NativeLogFont();

                NativeGdi.GetObject(hFont, Marshal.SizeOf(typeof(NativeGdi.NativeLogFont)), ref LfwLogFont);
                LfwLogFont.Orientation = 900;
                LfwLogFont.Escapement = 900;
                if (hFont != IntPtr.Zero)
                {
                    NativeGdi.DeleteObject(hFont);
                    hFont = IntPtr.Zero;
                }
                hFont = NativeGdi.CreateFontIndirect(ref LfwLogFont);
                // Graphics mode is switched as for the rotated layout; the caller restores its
                // saved mode later.
                context.GraphicsMode = DeviceMode.b;

                sin = Math.Sin(realthetaDBL);
                cos = Math.Cos(realthetaDBL);
            }
            // Upside-down text mirrors left/right and top/bottom alignment through the ref
            // parameters and uses a half-turn angle.
            if (textOrientation == TextOrientation.TextHorizontalFlipped)
            {
                if (halign == HorizontalAlignment.Left)
                    halign = HorizontalAlignment.Right;
                else if (halign == HorizontalAlignment.Right)
                    halign = HorizontalAlignment.Left;

                if (valign == VerticalAlignment.Top)
                    valign = VerticalAlignment.Bottom;
                else if (valign == VerticalAlignment.Bottom)
                    valign = VerticalAlignment.Top;

                realthetaDBL = Math.PI;
                sin = Math.Sin(realthetaDBL);
                cos = Math.Cos(realthetaDBL);
            }
            if (textOrientation == TextOrientation.TextVertical)
            {
                realthetaDBL = Math.PI / 2;
                sin = Math.Sin(realthetaDBL);
                cos = Math.Cos(realthetaDBL);
            }
            if (textOrientation == TextOrientation.TextVerticalFlipped)
            {
                realthetaDBL = -Math.PI / 2;
                sin = Math.Sin(realthetaDBL);
                cos = Math.Cos(realthetaDBL);
            }
            // Floating-point sine and cosine of quarter and half turns are not exactly zero;
            // cos(π/2) is about 6.1e-17. Snapping tiny values to 0 lets ResolveAlignment's exact
            // comparisons with 0, 1 and -1 match.
            if (Math.Abs(cos) < 0.00000000001)
                cos = 0;
            if (Math.Abs(sin) < 0.00000000001)
                sin = 0;
        }

        /// <summary>
        /// Picks the alignment rules from the rotation. sin 1 with cos 0 is a quarter turn,
        /// covering TextVertical, both top-down orientations and a custom -90 degree angle, and
        /// uses the quarter-turn rules. sin -1 uses the reverse rules, and any other angle uses the
        /// default rules. Afterwards margins are set from the indent and the tab width becomes the
        /// only tab stop.
        /// </summary>
        private static void ResolveAlignment(bool isDiagonal, VerticalAlignment valign, HorizontalAlignment halign, bool isRotateCustom, double sin, double cos, int tabAdvance, int textIndent, bool isRTL, ref HorizontalAlignment2 alignX, ref VerticalAlignment2 alignY, ref TextLayout.TextJustify justifyX, ref TextLayout.TextJustify justifyY, ref HorizontalAlignment2 placementX, ref VerticalAlignment2 placementY, ref TextLayout.LayoutFactory factory)
        {
            if (sin == 1 && cos == 0)
            {
                ResolveQuarterTurnAlignment(valign, halign, isRotateCustom, isRTL, ref alignX, ref placementX, ref placementY, ref justifyX, ref justifyY);
            }
            else if (sin == -1 && cos == 0)
            {
                ResolveReverseQuarterTurnAlignment(valign, halign, isRotateCustom, isRTL, ref alignX, ref placementY, ref placementX, ref justifyX, ref justifyY);
            }
            else
            {
                ResolveDefaultAlignment(isDiagonal, valign, halign, isRotateCustom, isRTL, ref alignX, ref placementY, ref placementX, ref justifyX, ref justifyY);
            }
            // The indent goes to the left margin when alignX is still the enum default (a) and to
            // the right margin when it is c. Center justification puts it on both margins; other
            // values leave the margins unchanged.
            if (alignX == default(HorizontalAlignment2))
                factory.DefaultStyle.LeftMargin = textIndent;
            else if (alignX == HorizontalAlignment2.c)
                factory.DefaultStyle.RightMargin = textIndent;

            if (justifyX == TextLayout.TextJustify.Center)
            {
                factory.DefaultStyle.LeftMargin = textIndent;
                factory.DefaultStyle.RightMargin = textIndent;
            }
            factory.Settings.TabStops = new int[1] { tabAdvance };
        }

        /// <summary>
        /// Maps the caller's horizontal alignment to both alignX and placementX, with left and
        /// right mirrored for right-to-left text, and the vertical alignment to placementY. For
        /// non-custom angles, Justify sets justifyX or justifyY to Distributed and Distributed sets
        /// it to Center. alignY is not touched here.
        /// </summary>
        private static void ResolveDefaultAlignment(bool isDiagonal, VerticalAlignment valign, HorizontalAlignment halign, bool isRotateCustom, bool isRTL, ref HorizontalAlignment2 alignX, ref VerticalAlignment2 placementY, ref HorizontalAlignment2 placementX, ref TextLayout.TextJustify justifyX, ref TextLayout.TextJustify justifyY)
        {
            switch (halign)
            {
                case HorizontalAlignment.Left:
                    if (!isRTL)
                    {
                        alignX = HorizontalAlignment2.b;
                        placementX = HorizontalAlignment2.b;
                    }
                    else
                    {
                        alignX = HorizontalAlignment2.c;
                        placementX = HorizontalAlignment2.c;
                    }
                    break;

                case HorizontalAlignment.Right:
                    if (!isRTL)
                    {
                        alignX = HorizontalAlignment2.c;
                        placementX = HorizontalAlignment2.c;
                    }
                    else
                    {
                        alignX = HorizontalAlignment2.b;
                        placementX = HorizontalAlignment2.b;
                    }
                    break;

                case HorizontalAlignment.Center:
                    alignX = HorizontalAlignment2.d;
                    placementX = HorizontalAlignment2.d;
                    break;

                case HorizontalAlignment.Justify:
                    if (!isRotateCustom)
                        justifyX = TextLayout.TextJustify.Distributed;
                    break;
                case HorizontalAlignment.Distributed:
                    if (!isRotateCustom)
                        justifyX = TextLayout.TextJustify.Center;
                    break;
            }
            switch (valign)
            {
                case VerticalAlignment.Top:
                    placementY = VerticalAlignment2.b;
                    break;
                case VerticalAlignment.Bottom:
                    placementY = VerticalAlignment2.c;
                    break;
                case VerticalAlignment.Center:
                    placementY = VerticalAlignment2.d;
                    break;
                case VerticalAlignment.Justify:
                    if (!isRotateCustom)
                        justifyY = TextLayout.TextJustify.Distributed;
                    break;
                case VerticalAlignment.Distributed:
                    if (!isRotateCustom)
                        justifyY = TextLayout.TextJustify.Center;
                    break;
            }
        }

        /// <summary>
        /// Reverse quarter turn. The vertical alignment drives alignX and placementY, with Top
        /// mapped to c and Bottom to b, and the horizontal alignment drives placementX.
        /// Justification swaps axes: vertical Justify or Distributed sets justifyX, and horizontal
        /// ones set justifyY.
        /// </summary>
        private static void ResolveReverseQuarterTurnAlignment(VerticalAlignment valign, HorizontalAlignment halign, bool isRotateCustom, bool isRTL, ref HorizontalAlignment2 alignX, ref VerticalAlignment2 placementY, ref HorizontalAlignment2 placementX, ref TextLayout.TextJustify justifyX, ref TextLayout.TextJustify justifyY)
        {
            switch (valign)
            {
                case VerticalAlignment.Top:
                    alignX = HorizontalAlignment2.c;
                    placementY = VerticalAlignment2.b;
                    break;

                case VerticalAlignment.Bottom:
                    alignX = HorizontalAlignment2.b;
                    placementY = VerticalAlignment2.c;
                    break;

                case VerticalAlignment.Center:
                    alignX = HorizontalAlignment2.d;
                    placementY = VerticalAlignment2.d;
                    break;
                case VerticalAlignment.Justify:
                    if (!isRotateCustom)
                        justifyX = TextLayout.TextJustify.Distributed;
                    break;
                case VerticalAlignment.Distributed:
                    if (!isRotateCustom)
                        justifyX = TextLayout.TextJustify.Center;
                    break;
            }
            switch (halign)
            {
                case HorizontalAlignment.Left:
                    if (!isRTL)
                        placementX = HorizontalAlignment2.b;
                    else
                        placementX = HorizontalAlignment2.c;
                    break;

                case HorizontalAlignment.Right:
                    if (!isRTL)
                        placementX = HorizontalAlignment2.c;
                    else
                        placementX = HorizontalAlignment2.b;
                    break;

                case HorizontalAlignment.Center:
                    placementX = HorizontalAlignment2.d;
                    break;
                case HorizontalAlignment.Justify:
                    if (!isRotateCustom)
                        justifyY = TextLayout.TextJustify.Distributed;
                    break;
                case HorizontalAlignment.Distributed:
                    if (!isRotateCustom)
                        justifyY = TextLayout.TextJustify.Center;
                    break;
            }
        }

        /// <summary>
        /// Quarter turn. Same as the reverse rules except that Top maps alignX to b and Bottom maps
        /// it to c.
        /// </summary>
        private static void ResolveQuarterTurnAlignment(VerticalAlignment valign, HorizontalAlignment halign, bool isRotateCustom, bool isRTL, ref HorizontalAlignment2 alignX, ref HorizontalAlignment2 placementX, ref VerticalAlignment2 placementY, ref TextLayout.TextJustify justifyX, ref TextLayout.TextJustify justifyY)
        {
            switch (valign)
            {
                case VerticalAlignment.Top:
                    alignX = HorizontalAlignment2.b;
                    placementY = VerticalAlignment2.b;
                    break;

                case VerticalAlignment.Bottom:
                    alignX = HorizontalAlignment2.c;
                    placementY = VerticalAlignment2.c;
                    break;

                case VerticalAlignment.Center:
                    alignX = HorizontalAlignment2.d;
                    placementY = VerticalAlignment2.d;
                    break;
                case VerticalAlignment.Justify:
                    if (!isRotateCustom)
                        justifyX = TextLayout.TextJustify.Distributed;
                    break;
                case VerticalAlignment.Distributed:
                    if (!isRotateCustom)
                        justifyX = TextLayout.TextJustify.Center;
                    break;
            }
            switch (halign)
            {
                case HorizontalAlignment.Left:
                    if (!isRTL)
                        placementX = HorizontalAlignment2.b;
                    else
                        placementX = HorizontalAlignment2.c;
                    break;

                case HorizontalAlignment.Right:
                    if (!isRTL)
                        placementX = HorizontalAlignment2.c;
                    else
                        placementX = HorizontalAlignment2.b;
                    break;

                case HorizontalAlignment.Center:
                    placementX = HorizontalAlignment2.d;
                    break;
                case HorizontalAlignment.Justify:
                    if (!isRotateCustom)
                        justifyY = TextLayout.TextJustify.Distributed;
                    break;
                case HorizontalAlignment.Distributed:
                    if (!isRotateCustom)
                        justifyY = TextLayout.TextJustify.Center;
                    break;
            }
        }

        /// <summary>
        /// Removes hotkey ampersands according to the prefix mode; any mode other than Hide or Show
        /// returns the text unchanged. Positions are looked up in the unchanged s while removals
        /// apply to the builder, so each index is reduced by times, the number of characters
        /// removed so far.
        /// </summary>
        private static string StripHotkeyPrefix(string s, HotkeyPrefix hotkeyPrefix, bool isVertical, ref TextRendering.AttachmentList attachments)
        {
            if (hotkeyPrefix == HotkeyPrefix.Hide)
            {
                // Hide drops every ampersand. In "a&b&c" the first is removed at 1, the next is
                // found at 3 in s and removed at 3 - 1 = 2, giving "abc".
                int i = s.IndexOf('&');
                StringBuilder temp = new StringBuilder(s);
                if (i != -1)
                {
                    int times = 0;
                    do
                    {
                        temp.Remove(i - times, 1);
                        times++; i = s.IndexOf('&', i + 1);
                    } while (i != -1);
                }
                s = temp.ToString();
                return s;
            }
            else if (hotkeyPrefix == HotkeyPrefix.Show)
            {
                // Show also records an attachment on the character each prefix marks in the
                // stripped text: the next character for horizontal text, the previous one for
                // vertical text. Horizontally, "a&bc" yields "abc" with an attachment at index 1.
                // Searching from i + 2 skips the character after each ampersand, so "a&&b" keeps
                // its second ampersand and becomes "a&b" with no attachment.
                int i = s.IndexOf('&');
                StringBuilder temp = new StringBuilder(s);
                if (i != -1)
                {
                    int times = 0;
                    do
                    {
                        if (i + 1 > s.Length)
                            break;
                        if (!isVertical && s[i + 1] != '&' || isVertical && i - 1 >= 0 && s[i - 1] != '&')
                        {
                            if (!isVertical)
                                attachments.Add(new TextRendering.Attachment(new TextRendering.TextRange(i - times, 1)));
                            else
                            {
                                if (i - times - 1 >= 0 && i != s.Length - 1)
                                    attachments.Add(new TextRendering.Attachment(new TextRendering.TextRange(i - times - 1, 1)));
                                if (i - times - 2 >= 0 && i == s.Length - 1)
                                    attachments.Add(new TextRendering.Attachment(new TextRendering.TextRange(i - times - 2, 1)));
                            }
                        }
                        temp.Remove(i - times, 1);
                        times++;
                        if (!isVertical)
                            i = s.IndexOf('&', i + 2);
                        else if (isVertical)
                        {
                            if (i + 1 >= s.Length)
                                break;
                            i = s.IndexOf('&', i + 1);
                        }
                        if (i == s.Length - 1)
                        {
                            temp.Remove(i - times, 1);
                            times++;
                        }
                    } while (i != -1);
                }
                s = temp.ToString();
                return s;

            }
            else
                return s;
        }

        /// <summary>
        /// Draws one string by measuring it and then offsetting the rectangle for each orientation,
        /// separate from DrawPlain. It measures with MeasureGdiString and lets an Adjust helper
        /// move the rectangle for alignment and indent. It then maps alignments for rotated text
        /// and hands off to the Draw helper for the orientation. GDI draws when the target is a
        /// raster display and DrawMethod exists, with rotated text going through a temporary
        /// bitmap; otherwise GDI+ DrawString draws.
        /// </summary>
        internal static void DrawTextCore(Graphics graphics, string text, Font font, Color foreColor, RectangleF rectangle,
                                       HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation,
                                       bool wordWrap, HotkeyPrefix hotkeyPrefix, StringTrimming stringTrim, int drawRectHeight, bool adjust, double rotationAngle,
                                       int textIndent, bool isRTL, bool preserveClipping)
        {
            // Spread Max Text Length = 33483
            if (text != null && text.Length > 33484)
                text = text.Substring(0, 33484);

            if (text != null && text.Length > 0)
            {
                // The saved state is restored before both returns, which undoes the clip
                // intersection and any transforms the orientation helpers apply.
                GraphicsState state = graphics.Save();

                graphics.IntersectClip(rectangle);
                SolidBrush brush = new SolidBrush(foreColor);

                StringFormat format = new StringFormat();
                float value = 0;
                int flags = 0;
                Rectangle bounds;
                bounds = new Rectangle();

                // Device technology is read from a temporary HDC that is released at once, since
                // GDI+ calls on this Graphics cannot run while its HDC is held.
                IntPtr hdc = graphics.GetHdc();
                bool isDisplay = NativeGdi.GetDeviceCaps(hdc, TechnologyIndex) == RasterDisplay;
                graphics.ReleaseHdc(hdc);

                format.HotkeyPrefix = hotkeyPrefix;
                // Trailing spaces always count toward measurement here; NoWrap is added when
                // wrapping is off.
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                if (!wordWrap)
                    format.FormatFlags |= StringFormatFlags.NoWrap;

                SizeF size;
                Bitmap bitmap;
                Graphics bitmapGraphics;
                // With adjust on, the text is measured as it will be trimmed and, when trimming is
                // on, measured again without trimming. The Adjust helpers use the untrimmed size
                // to drop trimming when the text fits, and they update rectangle, value, and for
                // some orientations the alignments and trimming.
                if (adjust)
                {
                    size = MeasureGdiString(graphics, text, font, rectangle, textOrientation, wordWrap, hotkeyPrefix, stringTrim, textIndent, preserveClipping);
                    SizeF size_text;

                    if (stringTrim != StringTrimming.None)
                        size_text = MeasureGdiString(graphics, text, font, rectangle, textOrientation, wordWrap, hotkeyPrefix, StringTrimming.None, textIndent, preserveClipping);
                    else
                        size_text = size;

                    if (textOrientation == TextOrientation.TextTopDown)
                        AdjustTopDown(ref rectangle, halign, valign, wordWrap, ref value, ref size);
                    else if (textOrientation == TextOrientation.TextTopDownRTL)
                        AdjustTopDownRTL(ref rectangle, halign, valign, wordWrap, ref value, ref size);
                    else if (textOrientation == TextOrientation.TextVertical)
                        AdjustVertical(graphics, text, font, ref rectangle, halign, valign, ref stringTrim, textIndent, format, ref value, isDisplay, ref size, ref size_text);
                    else if (textOrientation == TextOrientation.TextVerticalFlipped)
                        AdjustVerticalFlipped(graphics, text, font, ref rectangle, halign, valign, ref stringTrim, textIndent, format, ref value, isDisplay, ref size, ref size_text);
                    else if (textOrientation == TextOrientation.TextHorizontalFlipped)
                        AdjustHorizontalFlipped(graphics, text, font, ref rectangle, ref halign, ref valign, ref stringTrim, textIndent, format, ref value, isDisplay, ref size, ref size_text);
                    else if (textOrientation == TextOrientation.TextHorizontal)
                        AdjustHorizontal(graphics, text, font, ref rectangle, halign, valign, ref stringTrim, textIndent, format, ref value, isDisplay, ref size, ref size_text);
                }
                else
                {
                    // Without adjust, the rectangle size stands in for the text size and no
                    // offsets are applied.
                    size = new SizeF(rectangle.Width, rectangle.Height);
                }

                // For rotated text the caller's vertical alignment runs along the rotated line, so
                // it becomes format.Alignment and a matching halign for the GDI flags; on the GDI
                // path the caller's horizontal alignment becomes valign. TextVertical with valign
                // Bottom and halign Left gives Far, Right and Bottom. TextVerticalFlipped maps Top
                // to Far, and halign Left to valign Top.
                HorizontalAlignment originalHAlign = halign;
                VerticalAlignment originalVAlign = valign;
                if (textOrientation == TextOrientation.TextVertical)
                {
                    if (originalVAlign == VerticalAlignment.Center)
                    {
                        format.Alignment = StringAlignment.Center;
                        halign = HorizontalAlignment.Center;
                    }
                    else if (originalVAlign == VerticalAlignment.Bottom)
                    {
                        format.Alignment = StringAlignment.Far;
                        halign = HorizontalAlignment.Right;
                    }
                    else
                    {
                        format.Alignment = StringAlignment.Near;
                        halign = HorizontalAlignment.Left;
                    }
                    if (isDisplay && DrawMethod != null)
                    {
                        if (originalHAlign == HorizontalAlignment.Center)
                            valign = VerticalAlignment.Center;
                        else if (originalHAlign == HorizontalAlignment.Left)
                            valign = VerticalAlignment.Bottom;
                        else
                            valign = VerticalAlignment.Top;
                    }
                }
                else if (textOrientation == TextOrientation.TextVerticalFlipped)
                {
                    if (originalVAlign == VerticalAlignment.Center)
                    {
                        format.Alignment = StringAlignment.Center;
                        halign = HorizontalAlignment.Center;
                    }
                    else if (originalVAlign == VerticalAlignment.Top)
                    {
                        format.Alignment = StringAlignment.Far;
                        halign = HorizontalAlignment.Right;
                    }
                    else
                    {
                        format.Alignment = StringAlignment.Near;
                        halign = HorizontalAlignment.Left;
                    }
                    if (isDisplay && DrawMethod != null)
                    {
                        if (originalHAlign == HorizontalAlignment.Center)
                            valign = VerticalAlignment.Center;
                        else if (originalHAlign == HorizontalAlignment.Left)
                            valign = VerticalAlignment.Top;
                        else
                            valign = VerticalAlignment.Bottom;
                    }
                }
                else if (halign == HorizontalAlignment.Center)
                {
                    // Other orientations map Center and Right directly; Left keeps the
                    // StringFormat's default alignment.
                    format.Alignment = StringAlignment.Center;
                }
                else if (halign == HorizontalAlignment.Right)
                {
                    format.Alignment = StringAlignment.Far;
                }

                bitmap = null;
                bitmapGraphics = null;

                // The GDI path needs flags and integer bounds. Rotated or flipped orientations
                // also get an off-screen bitmap, sized height by width for vertical text because
                // the text is drawn into it unrotated. A non-positive bounds size returns first,
                // after restoring state and disposing the format and brush.
                if (isDisplay && DrawMethod != null)
                {
                    bool has_newLine = text.IndexOf('\n') == -1 ? false : true;
                    flags = GetTextFormatFlags(preserveClipping, wordWrap, has_newLine, hotkeyPrefix, halign, valign, stringTrim);
                    bounds = new Rectangle((int)rectangle.Left, (int)rectangle.Top, (int)Math.Ceiling((double)rectangle.Width),
                                                        (int)Math.Ceiling((double)rectangle.Height));
                    if (textOrientation != TextOrientation.TextHorizontal
                        && textOrientation != TextOrientation.TextTopDown
                        && textOrientation != TextOrientation.TextTopDownRTL)
                    {
                        if (bounds.Width <= 0 || bounds.Height <= 0)
                        {
                            graphics.Restore(state);
                            format.Dispose();
                            brush.Dispose();
                            return;
                        }
                        if (textOrientation == TextOrientation.TextVertical
                            || textOrientation == TextOrientation.TextVerticalFlipped)
                            bitmap = new Bitmap(bounds.Height, bounds.Width);
                        else
                            bitmap = new Bitmap(bounds.Width, bounds.Height);

                        bitmapGraphics = Graphics.FromImage(bitmap);
                    }
                }

                format.Trimming = stringTrim;
                // One tab stop at the measured tab width. GDI+ repeats the last tab interval, so
                // every tab advances by the same amount.
                float tabAdvance = (float)Math.Ceiling((double)graphics.MeasureString("\t", font).Width);
                format.SetTabStops(0, new float[] { tabAdvance });

                // Dispatches by orientation. value, set by the Adjust helpers, extends the GDI+
                // drawing rectangle for the vertical and flipped-horizontal paths.
                switch (textOrientation)
                {
                    case TextOrientation.TextHorizontal:
                        DrawHorizontal(graphics, text, font, foreColor, ref rectangle, brush, format, flags, ref bounds, isDisplay);
                        break;
                    case TextOrientation.TextHorizontalFlipped:
                        DrawHorizontalFlipped(graphics, text, font, foreColor, ref rectangle, brush, format, value, flags, ref bounds, isDisplay, bitmap, bitmapGraphics);
                        break;
                    case TextOrientation.TextVertical:
                        DrawVertical(graphics, text, font, foreColor, ref rectangle, brush, format, value, flags, ref bounds, isDisplay, bitmap, bitmapGraphics);
                        break;
                    case TextOrientation.TextVerticalFlipped:
                        DrawVerticalFlipped(graphics, text, font, foreColor, ref rectangle, brush, format, flags, ref bounds, isDisplay, bitmap, bitmapGraphics);
                        break;
                    case TextOrientation.TextTopDown:
                    case TextOrientation.TextTopDownRTL:
                        DrawTopDown(graphics, text, font, foreColor, ref rectangle, valign, textOrientation, wordWrap, hotkeyPrefix, stringTrim, drawRectHeight, brush, format, ref flags, isDisplay, ref size, preserveClipping);
                        break;
                }

                // release resources
                if (bitmapGraphics != null)
                    bitmapGraphics.Dispose();
                // Bitmap and bitmap Graphics are disposed before the state is restored; both are
                // null when no bitmap was needed.
                if (bitmap != null)
                    bitmap.Dispose();

                graphics.Restore(state);

                format.Dispose();
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws top-down text one character at a time. When a hotkey mode is active, an ampersand
        /// and the character after it count as one unit, and lone carriage returns are skipped.
        /// With wrapping, a first pass groups characters into columns and records each column's
        /// width, and a second pass draws them, moving right for TextTopDown or left for
        /// TextTopDownRTL. Without wrapping, each line becomes one column that may be trimmed and
        /// is aligned vertically. flags and size are overwritten for the caller.
        /// </summary>
        private static RectangleF DrawTopDown(Graphics graphics, string text, Font font, Color foreColor, ref RectangleF rectangle,
                                            VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, HotkeyPrefix hotkeyPrefix,
                                            StringTrimming stringTrim, int drawRectHeight, SolidBrush brush,
                                            StringFormat format, ref int flags, bool useGdi, ref SizeF size, bool preserveClipping)
        {
            RectangleF result = RectangleF.Empty;
            int num;
            bool hitnewline;
            string line;
            int headnum = text.Length;
            bool skipNext = false;
            bool hasnewline = text.IndexOf('\n') == -1 ? false : true;
            // Scratch storage for GDI measurements, one slot per character index.
            Size[] txtList = new Size[text.Length];
            // Flags center each unit horizontally and keep the caller's vertical alignment. The
            // format is also set to center each unit in its column and start at the top, replacing
            // the alignment DrawTextCore chose.
            flags = GetTextFormatFlags(preserveClipping, wordWrap, hasnewline, hotkeyPrefix, HorizontalAlignment.Center, valign, stringTrim);
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Near;
            if (wordWrap)
            {
                SizeF[] linex_sizeF;
                float itemWidth = 0;
                float itemHeight = 0;
                ArrayList linex = new ArrayList();
                linex_sizeF = new SizeF[text.Length];
                for (num = 0; num < headnum; num++)
                {
                    if (skipNext)
                    {
                        skipNext = false;
                        continue;
                    }

                    // num is always in range inside the loop, so this reduces to text[num] ==
                    // '\n'.
                    hitnewline = num <= headnum - 1 ? (text[num] == '\n' ? true : false) : false;//newline char

                    if (!hitnewline)
                    {
                        // With any hotkey mode other than None, an ampersand and the character
                        // after it are measured and drawn as one unit, and skipNext drops the
                        // second character on the next pass.
                        if (hotkeyPrefix != HotkeyPrefix.None && num < headnum - 1 && text[num] == '&')
                        {
                            line = "" + text[num] + text[num + 1];
                            skipNext = true;
                        }
                        else
                        {
                            line = text[num].ToString(CultureInfo.InvariantCulture);
                        }
                        // A lone carriage return is skipped without being measured, so its size
                        // slot stays zero.
                        if (line == "\r")
                            continue;

                        // On a display, GDI measures with an unbounded size and the flags;
                        // otherwise GDI+ measures with the centered format.
                        if (useGdi && MeasureSizeMethod != null)
                        {
                            txtList[num] = (Size)MeasureSizeMethod.Invoke(null, new object[] { graphics, line, font, new Size(Int32.MaxValue, Int32.MaxValue), flags }); //height
                            linex_sizeF[num] = new SizeF(txtList[num].Width, txtList[num].Height);
                        }
                        else
                        {
                            linex_sizeF[num] = graphics.MeasureString(line, font, int.MaxValue, format);
                        }
                    }
                    // Column grouping: a line feed starts a new column and records the finished
                    // column's width, and so does a unit that would make the column reach the
                    // rectangle height. With height 40 and units 15 high, the first two make 30;
                    // the third would make 45, so it starts a second column.
                    if (num == 0 && !hitnewline)
                    {
                        itemWidth = Math.Max(itemWidth, linex_sizeF[num].Width);
                        itemHeight = Math.Max(itemHeight, linex_sizeF[num].Height);
                    }
                    else
                    {
                        if (hitnewline || (wordWrap && itemHeight + linex_sizeF[num].Height >= rectangle.Height))
                        {
                            linex.Add(itemWidth);
                            itemWidth = linex_sizeF[num].Width;
                            itemHeight = linex_sizeF[num].Height;
                        }
                        else
                        {
                            itemWidth = Math.Max(itemWidth, linex_sizeF[num].Width);
                            itemHeight += linex_sizeF[num].Height;
                        }
                    }
                }
                // The open column is recorded last, so linex holds one width per column.
                linex.Add(itemWidth);

                RectangleF rect;

                // The first column sits at the left edge for TextTopDown and flush against the
                // right edge for TextTopDownRTL.
                if (textOrientation == TextOrientation.TextTopDown)
                    rect = new RectangleF(rectangle.X, rectangle.Y, (float)linex[0], rectangle.Height);
                else
                    rect = new RectangleF(rectangle.X + rectangle.Width - (float)linex[0], rectangle.Y, (float)linex[0], rectangle.Height);


                skipNext = false;
                int position_linex = 0;
                for (num = 0; num < headnum; num++)
                {
                    if (skipNext)
                    {
                        skipNext = false;
                        continue;
                    }

                    hitnewline = num <= headnum - 1 ? (text[num] == '\n' ? true : false) : false;//newline char

                    if (!hitnewline)
                    {
                        if (hotkeyPrefix != HotkeyPrefix.None && num < headnum - 1 && text[num] == '&')
                        {
                            line = "" + text[num] + text[num + 1];
                            skipNext = true;
                        }
                        else
                        {
                            line = text[num].ToString(CultureInfo.InvariantCulture);
                        }
                        if (line == "\r")
                            continue;

                        // Each unit is drawn at the top of the column space that remains, and the
                        // cursor then moves down by the unit's measured height.
                        if (useGdi && DrawMethod != null)
                        {
                            DrawMethod.Invoke(null, new object[] { graphics, line, font, new Rectangle((int)rect.X, (int)rect.Y, (int)
                                                                              rect.Width, (int)rect.Height), foreColor, flags });
                        }
                        else
                        {
                            graphics.DrawString(line, font, brush, rect, format);
                        }
                        rect.Y += linex_sizeF[num].Height;
                    }
                    // The drawing pass moves to the next column on a line feed, or when the next
                    // unit's bottom, truncated to an integer, would pass the rectangle's bottom.
                    // TextTopDown steps right by the current column's width; TextTopDownRTL steps
                    // left by the next column's width.
                    if (hitnewline || (wordWrap && num < headnum - 1 && (int)(rect.Y + linex_sizeF[num + 1].Height) > (int)(rectangle.Y + rectangle.Height)))
                    {
                        if (textOrientation == TextOrientation.TextTopDown)
                            rect = new RectangleF(rect.X + (float)linex[position_linex], rectangle.Y, (float)linex[position_linex + 1], rectangle.Height);
                        else
                            rect = new RectangleF(rect.X - (float)linex[position_linex + 1],
                                                                       rectangle.Y, (float)linex[position_linex + 1], rectangle.Height);

                        position_linex++;
                    }
                }
            }
            else if (!wordWrap)
            {
                float step_height = 0;
                float step_width = 0;
                SizeF[] linex_sizeF;
                RectangleF rect = RectangleF.Empty;
                SizeF[] each_pos_sizeF = new SizeF[text.Length];
                int hitnewline_num = 0;
                int linex_length_int = 0;

                if (textOrientation == TextOrientation.TextTopDownRTL)
                {
                    while (text.EndsWith("\n") || text.EndsWith("\r"))
                        text = text.Substring(0, text.Length - 1);
                }

                hasnewline = text.IndexOf('\n') == -1 ? false : true;

                // Number of columns: one without line feeds, otherwise the number of pieces from
                // splitting on line feeds ("ab", line feed, "cd" gives 2).
                if (!hasnewline)
                    linex_length_int = 1;
                else//number of lines
                {
                    char[] splitString = { '\n' };
                    string[] stringList = text.Split(splitString);
                    linex_length_int = stringList.Length;
                }
                linex_sizeF = new SizeF[linex_length_int];
                int[] linex = new int[linex_length_int];

                // This pass records each line's start index in linex (0 and 3 for "ab", line feed,
                // "cd"). It also records, per line, the widest unit and the sum of unit heights.
                linex[0] = 0;
                skipNext = false;
                for (num = 0; num < text.Length; num++)
                {
                    if (skipNext)
                    {
                        skipNext = false;
                        continue;
                    }

                    hitnewline = num <= headnum - 1 ? (text[num] == '\n' ? true : false) : false;//newline char

                    if (!hitnewline)
                    {
                        if (hotkeyPrefix != HotkeyPrefix.None && num < headnum - 1 && text[num] == '&')
                        {
                            line = "" + text[num] + text[num + 1];
                            skipNext = true;
                        }
                        else
                            line = text[num].ToString(CultureInfo.InvariantCulture);

                        if (line != "\r")
                        {
                            each_pos_sizeF[num] = graphics.MeasureString(line, font, int.MaxValue, format);
                            linex_sizeF[hitnewline_num].Width = Math.Max(each_pos_sizeF[num].Width, step_width);
                            linex_sizeF[hitnewline_num].Height = step_height + each_pos_sizeF[num].Height;
                            step_height += each_pos_sizeF[num].Height;
                            step_width = linex_sizeF[hitnewline_num].Width;
                        }
                    }
                    else
                    {
                        step_width = 0;
                        step_height = 0;
                        linex[hitnewline_num + 1] = num + 1;
                        hitnewline_num++;
                    }
                }
                // Column placement. TextTopDown starts at the left edge and advances by each
                // line's width. TextTopDownRTL places each column at the right edge minus
                // step_width, which starts at the first line's width and grows by the next line's
                // width after each column; in a rectangle from 0 to 100 with widths 10 and 12,
                // columns start at 90 and 78.
                hitnewline_num = 0;
                if (textOrientation == TextOrientation.TextTopDown)
                    step_width = 0;
                else
                    step_width = linex_sizeF[0].Width;
                while (hitnewline_num < linex_length_int)
                {
                    string line2 = string.Empty;
                    // Every line except the last keeps its trailing line feed, because the slice
                    // runs up to the next start index.
                    if (hitnewline_num + 1 < linex_length_int)
                        line2 = text.Substring(linex[hitnewline_num], linex[hitnewline_num + 1] - linex[hitnewline_num]);
                    else
                        line2 = text.Substring(linex[hitnewline_num], text.Length - linex[hitnewline_num]);

                    if (textOrientation == TextOrientation.TextTopDown)
                        rect = new RectangleF(rectangle.X + step_width, rectangle.Y, linex_sizeF[hitnewline_num].Width,
                                                        linex_sizeF[hitnewline_num].Height);
                    else
                        rect = new RectangleF(rectangle.X + rectangle.Width - step_width, rectangle.Y,
                                               linex_sizeF[hitnewline_num].Width,
                                               linex_sizeF[hitnewline_num].Height);
                    string resString = new string(line2.ToCharArray());

                    // Lines are trimmed to the rectangle height when the format asks for trimming.
                    // Only a line left unchanged is offset for center or bottom alignment, so a
                    // trimmed line starts at the top.
                    if (format.Trimming != StringTrimming.None)
                    {
                        TrimVerticalLine(graphics, ref line2, font, textOrientation, hotkeyPrefix, stringTrim, (int)rectangle.Height, format, ref flags, useGdi, ref size, ref txtList);
                    }

                    if (resString.Equals(line2))
                    {
                        if (valign == VerticalAlignment.Center)
                            rect.Y += (rectangle.Height - linex_sizeF[hitnewline_num].Height) / 2;
                        if (valign == VerticalAlignment.Bottom)
                            rect.Y += (rectangle.Height - linex_sizeF[hitnewline_num].Height);
                    }

                    RectangleF rect2 = rect;

                    skipNext = false;
                    // Every unit in the line is drawn with GDI+ DrawString whatever the device.
                    // The caller's size receives each unit's measurement in turn, ending with the
                    // last unit drawn.
                    for (int firstTwoIndex = 0; firstTwoIndex < line2.Length; firstTwoIndex++)
                    {
                        if (skipNext)
                        {
                            skipNext = false;
                            continue;
                        }

                        string firstTwo;
                        if (hotkeyPrefix != HotkeyPrefix.None && firstTwoIndex < line2.Length - 1 && line2[firstTwoIndex] == '&')
                        {
                            firstTwo = "" + line2[firstTwoIndex] + line2[firstTwoIndex + 1];
                            skipNext = true;
                        }
                        else
                        {
                            firstTwo = line2[firstTwoIndex].ToString(CultureInfo.InvariantCulture);
                        }

                        size = graphics.MeasureString(firstTwo, font, int.MaxValue, format);
                        graphics.DrawString(firstTwo, font, brush, rect2, format);
                        rect2.Y += size.Height;
                    }
                    if (textOrientation == TextOrientation.TextTopDown)
                        step_width += linex_sizeF[hitnewline_num].Width;
                    else
                        step_width += linex_sizeF[Math.Min(hitnewline_num + 1, linex_length_int - 1)].Width;
                    hitnewline_num++;
                }
            }
            return result;
        }

        /// <summary>
        /// Trims each line of vertically stacked text to the given height; returns true if an ellipsis was inserted.
        /// </summary>
        private static bool TrimVerticalLine(Graphics graphics, ref string text, Font font, TextOrientation textOrientation, HotkeyPrefix hotkeyPrefix, StringTrimming stringTrim, int limit, StringFormat format, ref int flags, bool useGdi, ref SizeF size, ref Size[] txtList)
        {
            // Walks the text line by line from start, adding each unit's height, with ampersand
            // pairs counted as one unit under a hotkey mode. A line that reaches a line feed
            // within limit moves start past it. The first line that exceeds limit is cut according
            // to format.Trimming, which is read instead of the stringTrim argument. The loop ends
            // when a scan reaches the end of the text; cutting the last line does this by setting
            // start to the text length.
            int newLineIndex;
            bool temp_newLine;
            string line;
            int linex_length = text.Length;
            bool skipNext = false;
            // Break characters for the word modes, in addition to whitespace.
            char[] split = new char[] { '-', '(', ')' };
            float oneWidth = 0;
            float sumHeight = 0;
            int length = -1;
            int start = 0;
            bool lineFits = false;
            bool ellipsisAdded = false;
            while (true)
            {
                temp_newLine = skipNext = false;
                length = start;
                for (; length < text.Length; length++)
                {
                    if (skipNext)
                    {
                        skipNext = false; continue;
                    }

                    temp_newLine = length <= text.Length - 1 ? (text[length] == '\n' ? true : false) : false;//newline char

                    if (!temp_newLine)
                    {
                        if (hotkeyPrefix != HotkeyPrefix.None && length < linex_length - 1 && text[length] == '&')
                        {
                            line = "" + text[length] + text[length + 1];
                            skipNext = true;
                        }
                        else
                        {
                            line = text[length].ToString(CultureInfo.InvariantCulture);
                        }

                        if (useGdi && MeasureSizeMethod != null)
                        {
                            txtList[0] = (Size)MeasureSizeMethod.Invoke(null, new object[] { graphics, line, font, new Size(Int32.MaxValue, Int32.MaxValue), flags }); //height
                            size = new SizeF(txtList[0].Width, txtList[0].Height);
                        }
                        else
                            size = graphics.MeasureString(line, font, int.MaxValue, format);

                        // sumHeight only grows within a line, so oneWidth equals the running
                        // column height. The scan stops at the first unit that passes limit,
                        // leaving length at that unit.
                        sumHeight += size.Height;
                        oneWidth = Math.Max(oneWidth, sumHeight);
                        if (oneWidth > limit)
                            break;
                    }
                    else
                    {
                        if (oneWidth <= limit)
                        {
                            lineFits = true; start = length + 1;
                        }
                        break;
                    }
                }

                if (length == text.Length)
                    break;

                if (!lineFits)
                {
                    // Character mode removes everything from max(start + 1, length) to the end of
                    // the line, so at least one character stays. With limit 40 and units 15 high,
                    // "abcd" overflows at index 2 (45) and becomes "ab".
                    if (format.Trimming == StringTrimming.Character)
                    {
                        newLineIndex = text.IndexOf("\n", start);
                        int num4 = Math.Max(start + 1, length);
                        if (newLineIndex == -1)
                        {
                            text = text.Remove(num4, text.Length - num4);
                        }
                        else
                        {
                            text = text.Remove(num4, newLineIndex - num4);
                        }
                        newLineIndex = text.IndexOf("\n", start);
                        if (newLineIndex != -1)
                        {
                            start = newLineIndex + 1;
                        }
                        else
                        {
                            start = text.Length;
                        }
                    }
                    else if (format.Trimming == StringTrimming.EllipsisCharacter)
                    {
                        // EllipsisCharacter cuts one unit earlier and inserts the marker string
                        // built from the byte pair at the cut, or appends it when the cut falls at
                        // the end of the text. In the same case "abcd" becomes "a" plus the
                        // marker, and the method will report that the marker was added.
                        newLineIndex = text.IndexOf("\n", start);
                        length -= 1;
                        int num4 = Math.Max(start + 1, length);
                        if (newLineIndex == -1)
                        {
                            text = text.Remove(num4, text.Length - num4);
                        }
                        else
                        {
                            text = text.Remove(num4, newLineIndex - num4);
                        }
                        if (Math.Max(start + 1, length) >= text.Length)
                        {
                            text = text + Encoding.Unicode.GetString(new byte[] {
                                            38,
                                            32
                                        });
                        }
                        else
                        {
                            text = text.Insert(num4, Encoding.Unicode.GetString(new byte[] {
                                            38,
                                            32
                                        }));
                        }
                        ellipsisAdded = true;
                        newLineIndex = text.IndexOf("\n", start);
                        if (newLineIndex != -1)
                        {
                            start = newLineIndex + 1;
                        }
                        else
                        {
                            start = text.Length;
                        }
                    }
                    else if (format.Trimming == StringTrimming.EllipsisPath)
                    {
                        // EllipsisPath keeps characters from both ends of the line. It starts from
                        // the heights of the first character, the marker and the last character,
                        // then alternately adds a tail character and the next head character while
                        // the sum stays below limit. flag3 records that head and tail met, and the
                        // line is then rebuilt without the marker. Otherwise head, marker and
                        // reversed tail replace the line.
                        StringBuilder fontStyleName1 = new StringBuilder();
                        StringBuilder fontStyleNameRotation = new StringBuilder();
                        bool takeHead = false;
                        int num5 = text.IndexOf("\n", start);
                        bool flag3 = false;
                        if (num5 == -1)
                        {
                            num5 = text.Length;
                        }
                        num5--;
                        length = 0;
                        fontStyleName1.Append(text[start]);

                        if (useGdi && MeasureMethod != null)
                        {
                            oneWidth = ((Size)MeasureMethod.Invoke(null, new object[] { graphics, text[start].ToString(CultureInfo.InvariantCulture), font })).Height
                                          + ((Size)MeasureMethod.Invoke(null, new object[] { graphics, Encoding.Unicode.GetString(new byte[] { 38, 32 }), font })).Height
                                          + ((Size)MeasureMethod.Invoke(null, new object[] { graphics, text[num5].ToString(CultureInfo.InvariantCulture), font })).Height;
                        }
                        else
                        {
                            oneWidth = graphics.MeasureString(text[start].ToString(CultureInfo.InvariantCulture), font).Height
                                          + graphics.MeasureString(Encoding.Unicode.GetString(new byte[] { 38, 32 }), font).Height
                                          + graphics.MeasureString(text[num5].ToString(CultureInfo.InvariantCulture), font).Height;
                        }
                        while (oneWidth < limit)
                        {
                            if (start + length + 1 == num5 - length)
                            {
                                flag3 = true;
                            }
                            if (takeHead)
                            {
                                fontStyleName1.Append(text[start + length]);

                                if (useGdi && MeasureMethod != null)
                                {
                                    oneWidth += ((Size)MeasureMethod.Invoke(null, new object[] { graphics, text[num5 - length].ToString(CultureInfo.InvariantCulture), font })).Height;
                                }
                                else
                                {
                                    oneWidth += graphics.MeasureString(text[num5 - length].ToString(CultureInfo.InvariantCulture), font).Height;
                                }

                                takeHead = false;
                            }
                            else
                            {
                                fontStyleNameRotation.Append(text[num5 - length]);

                                if (useGdi && MeasureMethod != null)
                                {
                                    oneWidth += ((Size)MeasureMethod.Invoke(null, new object[] { graphics, text[start + length + 1].ToString(CultureInfo.InvariantCulture), font })).Height;
                                }
                                else
                                {
                                    oneWidth += graphics.MeasureString(text[start + length + 1].ToString(CultureInfo.InvariantCulture), font).Height;
                                }
                                length++;
                                takeHead = true;
                            }
                        }
                        string key = null;
                        char[] fontStyleNameArray = fontStyleNameRotation.ToString().ToCharArray();
                        Array.Reverse(fontStyleNameArray);
                        if (flag3)
                        {
                            key = fontStyleName1.Append(fontStyleNameArray).ToString();
                        }
                        else
                        {
                            key = fontStyleName1.Append(Encoding.Unicode.GetString(new byte[]
                            {
                                            38,
                                            32
                            })).Append(fontStyleNameArray).ToString();
                            ellipsisAdded = true;
                        }
                        text = text.Remove(start, num5 - start + 1);
                        if (start >= text.Length)
                        {
                            text = text + key;
                        }
                        else
                        {
                            text = text.Insert(start, key);
                        }
                        newLineIndex = text.IndexOf("\n", start);
                        if (newLineIndex != -1)
                        {
                            start = newLineIndex + 1;
                        }
                        else
                        {
                            start = text.Length;
                        }
                    }//word "-", "(", ")" cut in the end
                    else if (format.Trimming == StringTrimming.EllipsisWord)
                    {
                        // EllipsisWord searches back from one unit before the overflow to the
                        // nearest whitespace or break character at or after start. It cuts there
                        // to the end of the line and inserts the marker; if nothing is found, the
                        // cut stays at max(start + 1, length - 1).
                        length -= 1;
                        int num4 = Math.Max(start + 1, length);
                        for (int num3 = num4; num3 >= start; num3--)
                        {
                            if (char.IsWhiteSpace(text, num3) || -1 != text.IndexOfAny(split, num3, 1))
                            {
                                num4 = num3;
                                break;
                            }
                        }
                        newLineIndex = text.IndexOf("\n", start);
                        if (newLineIndex == -1)
                        {
                            text = text.Remove(num4, text.Length - num4);
                        }
                        else
                        {
                            text = text.Remove(num4, newLineIndex - num4);
                        }
                        if (Math.Max(start + 1, length) >= text.Length)
                        {
                            text = text + Encoding.Unicode.GetString(new byte[] {
                                            38,
                                            32
                                        });
                        }
                        else
                        {
                            text = text.Insert(num4, Encoding.Unicode.GetString(new byte[] {
                                            38,
                                            32
                                        }));
                        }
                        ellipsisAdded = true;
                        newLineIndex = text.IndexOf("\n", start);
                        if (newLineIndex != -1)
                        {
                            start = newLineIndex + 1;
                        }
                        else
                        {
                            start = text.Length;
                        }
                    }
                    else if (format.Trimming == StringTrimming.Word)
                    {
                        // Word mode cuts at the same kind of break, searching back from the
                        // overflowing unit, and inserts no marker.
                        int num4 = length;
                        for (int num3 = num4; num3 >= start; num3--)
                        {
                            if (char.IsWhiteSpace(text, num3) || -1 != text.IndexOfAny(split, num3, 1))
                            {
                                num4 = num3;
                                break;
                            }
                        }
                        newLineIndex = text.IndexOf("\n", start);
                        if (newLineIndex == -1)
                        {
                            text = text.Remove(num4, text.Length - num4);
                        }
                        else
                        {
                            text = text.Remove(num4, newLineIndex - num4);
                        }
                        newLineIndex = text.IndexOf("\n", start);
                        if (newLineIndex != -1)
                        {
                            start = newLineIndex + 1;
                        }
                        else
                        {
                            start = text.Length;
                        }
                    }
                }
                // Counters are reset before the next line is scanned.
                oneWidth = sumHeight = 0;
                lineFits = false;
            }
            return ellipsisAdded;
        }

        /// <summary>
        /// Draws text turned a quarter turn counterclockwise, reading bottom to top. After
        /// translating by (W/2, H) and rotating -90 degrees, a local point (u, v) lands at (v +
        /// W/2, H - u). The local origin (-Y, X - W/2) therefore maps to (X, Y + H), the
        /// rectangle's bottom-left corner, and the text runs upward.
        /// </summary>
        private static void DrawVerticalFlipped(Graphics graphics, string text, Font font, Color foreColor, ref RectangleF rectangle, SolidBrush brush, StringFormat format, int flags, ref Rectangle bounds, bool isDisplay, Bitmap bitmap, Graphics bitmapGraphics)
        {
            graphics.TranslateTransform((float)rectangle.Width / 2, (float)rectangle.Height);
            graphics.RotateTransform(-90);

            // On the GDI path the text is drawn into the bitmap with a background color argument
            // that differs from the text color: black for white text, white otherwise. That color
            // is then made transparent, and the bitmap is drawn at the rotated origin.
            if (isDisplay && DrawBitmapMethod != null)
            {
                Color color = (foreColor.ToArgb() == Color.White.ToArgb()) ? Color.Black : Color.White;
                DrawBitmapMethod.Invoke(null, new object[] { bitmapGraphics, text, font, new Rectangle(0, 0, bounds.Height, bounds.Width), foreColor, color, flags });
                bitmap.MakeTransparent(color);
                graphics.DrawImage(bitmap, new PointF(-rectangle.Y, rectangle.X - rectangle.Width / 2));
            }
            else
            {
                graphics.DrawString(text, font, brush, new RectangleF(-rectangle.Y, rectangle.X - rectangle.Width / 2, rectangle.Height, rectangle.Width), format);

            }
        }
        /// <summary>
        /// Draws text turned a quarter turn clockwise, reading top to bottom. After translating by
        /// (W/2, 0) and rotating 90 degrees, local (u, v) lands at (W/2 - v, u), so the local
        /// origin (Y, -X - W/2) maps to (X + W, Y), the top-right corner. The GDI+ layout box grows
        /// by value when value is positive.
        /// </summary>
        private static void DrawVertical(Graphics graphics, string text, Font font, Color foreColor, ref RectangleF rectangle, SolidBrush brush, StringFormat format, float value, int flags, ref Rectangle bounds, bool isDisplay, Bitmap bitmap, Graphics bitmapGraphics)
        {
            graphics.TranslateTransform((float)rectangle.Width / 2, 0);
            graphics.RotateTransform(90);
            if (isDisplay && DrawBitmapMethod != null)
            {
                Color color = (foreColor.ToArgb() == Color.White.ToArgb()) ? Color.Black : Color.White;
                DrawBitmapMethod.Invoke(null, new object[] { bitmapGraphics, text, font, new Rectangle(0, 0, bounds.Height, bounds.Width), foreColor, color, flags });
                bitmap.MakeTransparent(color);
                graphics.DrawImage(bitmap, new PointF(rectangle.Y, -(rectangle.X) - rectangle.Width / 2));
            }
            else
            {

                graphics.DrawString(text, font, brush, new RectangleF(rectangle.Y, -(rectangle.X) - rectangle.Width / 2, rectangle.Height, rectangle.Width + (float)((double)value > 0 ? (double)value : 0)), format);
            }
        }
        /// <summary>
        /// Draws upside-down text. Translating by (W, H/2) and rotating 180 degrees sends (u, v) to
        /// (W - u, H/2 - v), so the local origin (-X, -(Y - 1 + H/2)) maps to (X + W, Y - 1 + H),
        /// the bottom-right corner one unit up. A positive value extends the GDI+ box.
        /// </summary>
        private static void DrawHorizontalFlipped(Graphics graphics, string text, Font font, Color foreColor, ref RectangleF rectangle, SolidBrush brush, StringFormat format, float value, int flags, ref Rectangle bounds, bool isDisplay, Bitmap bitmap, Graphics bitmapGraphics)
        {
            graphics.TranslateTransform((float)rectangle.Width, (float)rectangle.Height / 2);
            graphics.RotateTransform(180);
            if (isDisplay && DrawBitmapMethod != null)
            {

                Color color = (foreColor.ToArgb() == Color.White.ToArgb()) ? Color.Black : Color.White;
                DrawBitmapMethod.Invoke(null, new object[] { bitmapGraphics, text, font, new Rectangle(0, 0, bounds.Width, bounds.Height), foreColor, color, flags });
                bitmap.MakeTransparent(color);
                graphics.DrawImage(bitmap, new PointF(-rectangle.X, -(rectangle.Y - 1 + rectangle.Height / 2)));
            }
            else
            {
                graphics.DrawString(text, font, brush, new RectangleF(-rectangle.X, -(rectangle.Y - 1 + rectangle.Height / 2), rectangle.Width, rectangle.Height + (float)((double)value > 0 ? (double)value : 0)), format);
            }
        }
        /// <summary>
        /// GDI draws into bounds shifted one unit left, and GDI+ draws into the float rectangle. If
        /// either call throws, text longer than 1000 characters is retried with its first 1000
        /// characters through GDI+; shorter text is left undrawn and the exception is swallowed.
        /// </summary>
        private static void DrawHorizontal(Graphics graphics, string text, Font font, Color foreColor, ref RectangleF rectangle, SolidBrush brush, StringFormat format, int flags, ref Rectangle bounds, bool isDisplay)
        {
            try
            {
                if (isDisplay && DrawMethod != null)
                {
                    bounds.Offset(-1, 0);
                    DrawMethod.Invoke(null, new object[] { graphics, text, font, bounds, foreColor, flags });
                }
                else
                {
                    graphics.DrawString(text, font, brush, rectangle, format);
                }
            }
            catch
            {
                if (text != null && text.Length > 1000) // Length for 1000
                {
                    text = text.Substring(0, 1000);
                    graphics.DrawString(text, font, brush, rectangle, format);
                }
            }
        }
        /// <summary>
        /// When the rectangle is at least the untrimmed width minus one, trimming is turned off
        /// through the ref parameter and size becomes the untrimmed size.
        /// </summary>
        private static void AdjustHorizontal(Graphics graphics, string text, Font font, ref RectangleF rectangle, HorizontalAlignment halign, VerticalAlignment valign, ref StringTrimming stringTrim, int textIndent, StringFormat format, ref float value, bool isDisplay, ref SizeF size, ref SizeF size_text)
        {
            if (rectangle.Width >= size_text.Width - 1)
            {
                stringTrim = System.Drawing.StringTrimming.None;
                size = size_text;
            }

            // For GDI+ drawing only, vertical alignment moves the rectangle. Center with height 40
            // and text 16 gives value 12, so Y moves down 12. With height 10 value is -3, so Y
            // moves up 3 and the height grows to 13. Bottom does the same with the full height
            // difference.
            if (!(isDisplay && DrawMethod != null))
            {
                if (valign == VerticalAlignment.Center)
                {
                    value = rectangle.Height / 2 - (float)size.Height / 2;
                    rectangle.Y += (int)value;
                    if ((double)value < 0)
                        rectangle.Height -= (int)value;
                }
                else if (valign == VerticalAlignment.Bottom)
                {
                    value = rectangle.Height - (float)size.Height;
                    rectangle.Y += value;
                    if ((double)value < 0)
                        rectangle.Height -= value;
                }
                // Text with a line feed widens the rectangle by one space width, rounded up.
                int num = text.IndexOf("\n");
                if (num != -1)//contains lines
                {
                    float nullwidth = graphics.MeasureString(" ", font, int.MaxValue, format).Width;
                    rectangle.Width += (int)Math.Ceiling((double)nullwidth);
                    if (!text.EndsWith("\n"))
                        text = text + "\n";
                }
            }
            // The indent shifts and narrows left, distributed and justified text. Right-aligned
            // text only narrows, so its right edge stays put.
            if (halign == HorizontalAlignment.Left
                || halign == HorizontalAlignment.Distributed
                || halign == HorizontalAlignment.Justify)
            {
                rectangle.Offset(textIndent, 0);
                rectangle.Width -= textIndent;
            }
            else if (halign == HorizontalAlignment.Right)
            {
                rectangle.Width -= textIndent;
            }
        }
        /// <summary>
        /// Upside-down text mirrors both alignments through ref, so DrawTextCore's later alignment
        /// mapping and flags see the swapped values.
        /// </summary>
        private static void AdjustHorizontalFlipped(Graphics graphics, string text, Font font, ref RectangleF rectangle, ref HorizontalAlignment halign, ref VerticalAlignment valign, ref StringTrimming stringTrim, int textIndent, StringFormat format, ref float value, bool isDisplay, ref SizeF size, ref SizeF size_text)
        {
            //switch the alignment
            if (halign == HorizontalAlignment.Right)
                halign = HorizontalAlignment.Left;
            else if (halign == HorizontalAlignment.Left)
                halign = HorizontalAlignment.Right;
            if (valign == VerticalAlignment.Top)
                valign = VerticalAlignment.Bottom;
            else if (valign == VerticalAlignment.Bottom)
                valign = VerticalAlignment.Top;

            if (rectangle.Width >= size_text.Width - 1)
            {
                stringTrim = System.Drawing.StringTrimming.None;
                size = size_text;
            }
            if (!(isDisplay && DrawMethod != null))
            {
                if (valign == VerticalAlignment.Center)
                {
                    // Offsets have the opposite sign from AdjustHorizontal because this rectangle
                    // is drawn through a half turn. Center with height 40 and text 16 gives value
                    // -12 and moves Y up 12.
                    value = (float)size.Height / 2 - rectangle.Height / 2;
                    rectangle.Y += (int)value;
                }
                else if (valign == VerticalAlignment.Bottom)
                {
                    value = size.Height - rectangle.Height;
                    rectangle.Y += value;
                }

                int num = text.IndexOf("\n");
                if (num != -1)//contains lines
                {
                    // Text with a line feed widens by a space width minus one, rounded up, and
                    // moves left by that amount rounded down.
                    float nullwidth = graphics.MeasureString(" ", font, int.MaxValue, format).Width - 1;
                    rectangle.Width += (int)Math.Ceiling((double)nullwidth);
                    rectangle.Offset((int)Math.Floor(-nullwidth), 0);
                    if (!text.EndsWith("\n"))
                        text = text + "\n";
                }
            }
            if (halign == HorizontalAlignment.Left
                || halign == HorizontalAlignment.Distributed
                || halign == HorizontalAlignment.Justify)
            {
                rectangle.Offset(textIndent, 0);
                rectangle.Width -= textIndent;
            }
            else if (halign == HorizontalAlignment.Right)
            {
                rectangle.Width -= textIndent;
            }
        }
        /// <summary>
        /// Vertical text compares the untrimmed height with the rectangle height to decide whether
        /// to drop trimming. On the GDI+ path only, X then moves for center or right horizontal
        /// alignment, the way AdjustHorizontal moves Y.
        /// </summary>
        private static void AdjustVerticalFlipped(Graphics graphics, string text, Font font, ref RectangleF rectangle, HorizontalAlignment halign, VerticalAlignment valign, ref StringTrimming stringTrim, int textIndent, StringFormat format, ref float value, bool isDisplay, ref SizeF size, ref SizeF size_text)
        {
            if (rectangle.Height >= size_text.Height - 1)
            {
                stringTrim = System.Drawing.StringTrimming.None;
                size = size_text;
            }

            if (!(isDisplay && DrawMethod != null))
            {
                if (halign == HorizontalAlignment.Center)
                {
                    value = rectangle.Width / 2 - (float)size.Width / 2;
                    rectangle.X += (int)value;
                    if ((double)value < 0)
                        rectangle.Width -= (int)value;
                }
                else if (halign == HorizontalAlignment.Right)
                {
                    value = rectangle.Width - (float)size.Width;
                    rectangle.X += value;
                    if ((double)value < 0)
                        rectangle.Width -= value;
                }

                int num = text.IndexOf("\n");
                if (num != -1)//contains lines
                {
                    // Text with a line feed grows in height by a space width minus one, and moves
                    // up by it, only when the text plus that amount would reach the rectangle
                    // height.
                    float nullheight = graphics.MeasureString(" ", font, int.MaxValue, format).Width - 1;
                    if (size.Height + nullheight >= rectangle.Height)
                    {
                        rectangle.Height += (int)Math.Ceiling((double)nullheight);
                        rectangle.Offset(0, -nullheight);
                    }
                    if (!text.EndsWith("\n"))
                        text = text + "\n";
                }
            }

            // The indent reduces the height for top, distributed and justified text; bottom
            // alignment also moves the rectangle down by it. This runs on both the GDI and GDI+
            // paths.
            if (valign == VerticalAlignment.Top
                || valign == VerticalAlignment.Distributed
                || valign == VerticalAlignment.Justify)
            {
                rectangle.Height -= textIndent;
            }
            else if (valign == VerticalAlignment.Bottom)
            {
                rectangle.Height -= textIndent;
                rectangle.Offset(0, textIndent);
            }
        }
        /// <summary>
        /// Uses the same trimming test as the flipped case. The GDI+ branch moves X with reversed
        /// sign: Center by size.Width/2 - W/2 and Left by size.Width - W. With width 40 and text
        /// 16, a left-aligned rectangle moves left 24.
        /// </summary>
        private static void AdjustVertical(Graphics graphics, string text, Font font, ref RectangleF rectangle, HorizontalAlignment halign, VerticalAlignment valign, ref StringTrimming stringTrim, int textIndent, StringFormat format, ref float value, bool isDisplay, ref SizeF size, ref SizeF size_text)
        {
            if (rectangle.Height >= size_text.Height - 1)
            {
                stringTrim = System.Drawing.StringTrimming.None;
                size = size_text;
            }
            if (!(isDisplay && DrawMethod != null))
            {
                if (halign == HorizontalAlignment.Center)
                {
                    value = (float)size.Width / 2 - rectangle.Width / 2;
                    rectangle.X += (int)value;
                }
                else if (halign == HorizontalAlignment.Left)
                {
                    value = (float)size.Width - rectangle.Width;
                    rectangle.X += value;
                }
                int num = text.IndexOf("\n");
                if (num != -1)//contains lines
                {
                    float nullheight = graphics.MeasureString(" ", font, int.MaxValue, format).Width - 1;
                    rectangle.Height += (int)Math.Ceiling((double)nullheight);
                    if (!text.EndsWith("\n"))
                        text = text + "\n";
                }

                // Unlike the flipped case, the indent applies only inside the GDI+ branch. Top,
                // distributed and justified text move down and lose height; bottom text only loses
                // height.
                if (valign == VerticalAlignment.Top
                    || valign == VerticalAlignment.Distributed
                    || valign == VerticalAlignment.Justify)
                {
                    rectangle.Offset(0, textIndent);
                    rectangle.Height -= textIndent;
                }
                else if (valign == VerticalAlignment.Bottom)
                {
                    rectangle.Height -= textIndent;
                }
            }
        }
        /// <summary>
        /// Vertical, right-to-left top-down placement
        /// </summary>
        /// <param name="rectangle">Rectangle</param>
        /// <param name="halign">Horizontal</param>
        /// <param name="valign">Vertical</param>
        /// <param name="wordWrap">Word wrap</param>
        /// <param name="value">TextWidth</param>
        /// <param name="size">Measure with trimming</param>
        private static void AdjustTopDownRTL(ref RectangleF rectangle, HorizontalAlignment halign, VerticalAlignment valign, bool wordWrap, ref float value, ref SizeF size)
        {
            // Columns start from the right. With wrapping, Left and Center move the rectangle
            // relative to the text width: width 100 and text 30 move X by -70 for Left and -35 for
            // Center. Without wrapping, Center and Right move X the other way and the width
            // shrinks to the text width.
            if (wordWrap)
            {
                if (halign == HorizontalAlignment.Left)
                {
                    rectangle.Offset(size.Width - rectangle.Width, 0);
                }
                else if (halign == HorizontalAlignment.Center)
                {
                    rectangle.Offset(size.Width / 2 - rectangle.Width / 2, 0);
                }
            }
            else
            {
                //check the position of the text, must change the position of cliprect
                if (halign == HorizontalAlignment.Center)
                {
                    rectangle.Offset((rectangle.Width / 2 - size.Width / 2), 0);
                }
                else if (halign == HorizontalAlignment.Right)
                {
                    rectangle.Offset(rectangle.Width - size.Width, 0);
                }

                rectangle.Width = size.Width;
            }
            //vertical
            if (valign == VerticalAlignment.Center)
            {
                //TextWidth
                value = rectangle.Height / 2 - (float)size.Height / 2;
                // Same vertical offsets as AdjustHorizontal: a negative value moves Y up and grows
                // the height by the same amount.
                rectangle.Y += (int)value;
                if ((double)value < 0)
                    rectangle.Height -= (int)value;
            }
            else if (valign == VerticalAlignment.Bottom)
            {
                value = rectangle.Height - (float)size.Height;
                rectangle.Y += value;
                if ((double)value < 0)
                    rectangle.Height -= value;
            }
        }
        /// <summary>
        /// Vertical, top-down placement
        /// </summary>
        /// <param name="rectangle">Rectangle</param>
        /// <param name="halign">Horizontal</param>
        /// <param name="valign">Vertical</param>
        /// <param name="wordWrap">Word wrap</param>
        /// <param name="value">TextWidth</param>
        /// <param name="size">Measure with trimming</param>
        private static void AdjustTopDown(ref RectangleF rectangle, HorizontalAlignment halign, VerticalAlignment valign, bool wordWrap, ref float value, ref SizeF size)
        {
            //if hori alignment is not Left,need change the leftOffset
            if (halign == HorizontalAlignment.Center)
            {
                // Center moves X by W/2 - textW/2 and Right by W - textW; width 100 and text 30
                // give +35 and +70. Without wrapping the width then shrinks to the text width.
                rectangle.Offset((rectangle.Width / 2 - size.Width / 2), 0);
            }
            else if (halign == HorizontalAlignment.Right)
            {
                rectangle.Offset(rectangle.Width - size.Width, 0);
            }
            if (!wordWrap)
            {
                rectangle.Width = size.Width;
            }
            //vertical alignment, if top nothing changes.
            if (valign == VerticalAlignment.Center)
            {
                value = rectangle.Height / 2 - (float)size.Height / 2;
                rectangle.Y += (int)value;
                if ((double)value < 0)
                    rectangle.Height -= (int)value;
            }
            else if (valign == VerticalAlignment.Bottom)
            {
                value = rectangle.Height - (float)size.Height;
                rectangle.Y += value;
                if ((double)value < 0)
                    rectangle.Height -= value;
            }
        }
        /// <summary>
        /// Replaces Distributed with Center in the vertical alignment for TextHorizontal and
        /// TextVertical, and in the horizontal alignment for the two flipped orientations, then
        /// draws through DrawPlain.
        /// </summary>
        private static void DrawTrimmed(DrawTextArgs args)
        {
            TextOrientation textOrientation = args.TextOrientation;
            if (textOrientation == TextOrientation.TextHorizontal
                || textOrientation == TextOrientation.TextVertical)
            {
                if (args.VerticalAlignment == VerticalAlignment.Distributed)
                {
                    args.VerticalAlignment = VerticalAlignment.Center;
                }
            }
            else if (textOrientation == TextOrientation.TextHorizontalFlipped
                || textOrientation == TextOrientation.TextVerticalFlipped)
            {
                if (args.HorizontalAlignment == HorizontalAlignment.Distributed)
                {
                    args.HorizontalAlignment = HorizontalAlignment.Center;
                }
            }
            DrawPlain(args);
        }

        /// <summary>
        /// Measures text for DrawTextCore. On a display with a GDI measure handle, GDI measures
        /// within the computed limits and the method returns at once, with axes swapped for
        /// vertical text. Otherwise GDI+ character-range bounds plus corrections are used, and one
        /// unit and the indent are added along the line. Top-down text is measured unit by unit
        /// instead.
        /// </summary>
        internal static SizeF MeasureGdiString(Graphics graphics,
                                        string text,
                                        Font font,
                                        RectangleF rectangle,
                                        TextOrientation textOrientation,
                                        bool wordWrap,
                                        HotkeyPrefix hotkeyPrefix,
                                        StringTrimming stringTrim,
                                        int textIndent,
                                        bool preserveClipping)
        {
            SizeF textSize = new SizeF(0, 0);

            IntPtr hdc = graphics.GetHdc();
            bool isDisplay = NativeGdi.GetDeviceCaps(hdc, TechnologyIndex) == RasterDisplay;
            graphics.ReleaseHdc(hdc);

            if (text != null && text.Length > 0)
            {
                StringFormat format = new StringFormat();

                format.HotkeyPrefix = hotkeyPrefix;
                format.Trimming = stringTrim;

                if (!wordWrap)
                    format.FormatFlags |= StringFormatFlags.NoWrap;

                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

                bool hasNewLine = text.IndexOf('\n') > -1;
                // Flags are built for left and top alignment whatever the caller's alignment is.
                int flags = GetTextFormatFlags(preserveClipping, wordWrap, hasNewLine, hotkeyPrefix, HorizontalAlignment.Left, VerticalAlignment.Top, stringTrim);

                // A rectangle shorter than one font line is raised to the font height.
                if (rectangle.Height < font.Height)
                    rectangle.Height = font.Height;

                if (textOrientation != TextOrientation.TextTopDown
                    && textOrientation != TextOrientation.TextTopDownRTL)
                {
                    float widthForCalculate = 0;
                    float heightForCalculate = 0;
                    // Layout limits along and across the line. Wrapping bounds the line length by
                    // the rectangle and lets the height run to Int16.MaxValue (32767). Without
                    // wrapping or trimming the line length is unbounded; with trimming both are
                    // bounded. Vertical text puts the rectangle's height and width into these
                    // roles swapped.
                    switch (textOrientation)
                    {
                        case TextOrientation.TextHorizontal:
                        case TextOrientation.TextHorizontalFlipped:
                        case TextOrientation.TextRotateCustom:
                            if (wordWrap)
                            {
                                widthForCalculate = rectangle.Width;
                                heightForCalculate = Int16.MaxValue;
                            }
                            else if (stringTrim == StringTrimming.None)
                            {
                                widthForCalculate = Int16.MaxValue;
                                heightForCalculate = rectangle.Height;

                            }
                            else
                            {
                                widthForCalculate = rectangle.Width;
                                heightForCalculate = rectangle.Height;

                            }
                            break;
                        case TextOrientation.TextVertical:
                        case TextOrientation.TextVerticalFlipped:
                            if (wordWrap)
                            {
                                widthForCalculate = rectangle.Height;
                                heightForCalculate = Int16.MaxValue;
                            }
                            else if (stringTrim == StringTrimming.None)
                            {
                                widthForCalculate = Int16.MaxValue;
                                heightForCalculate = rectangle.Width;

                            }
                            else
                            {
                                widthForCalculate = rectangle.Height;
                                heightForCalculate = rectangle.Width;
                            }
                            break;
                    }
                    // A trailing CR LF is left out of the measured length, so text that is only CR
                    // LF returns a zero size.
                    int lengthForMeasure = text.Length;
                    if (text.EndsWith("\r\n"))
                        lengthForMeasure -= 2;

                    if (lengthForMeasure == 0)
                        return textSize;


                    // The GDI path returns here, so neither the extra unit nor the indent below is
                    // added to GDI results.
                    if (isDisplay && MeasureSizeMethod != null)
                    {
                        textSize = (Size)MeasureSizeMethod.Invoke(null, new object[] { graphics, text, font, new Size((int)Math.Ceiling(widthForCalculate),
                                                                                          (int)Math.Ceiling(heightForCalculate)), flags });
                        if (textOrientation == TextOrientation.TextVertical || textOrientation == TextOrientation.TextVerticalFlipped)
                            textSize = new SizeF(textSize.Height, textSize.Width);
                        return textSize;
                    }
                    else // GDI+ mode
                    {
                        // GDI+ path: takes the bounds of one character range spanning the measured
                        // text and adds the offset of those bounds from the layout origin, so
                        // leading space inside the layout counts.
                        CharacterRange[] ranges = { new CharacterRange(0, lengthForMeasure) };

                        float m_tabAdvance = (float)Math.Ceiling((double)graphics.MeasureString("\t", font).Width);
                        format.SetTabStops(0, new float[] { m_tabAdvance });

                        format.SetMeasurableCharacterRanges(ranges);

                        Region[] ranges_info = graphics.MeasureCharacterRanges(text.Substring(0, lengthForMeasure), font,
                                                                          new RectangleF(rectangle.X, rectangle.Y, widthForCalculate, heightForCalculate), format);

                        RectangleF bounds = ranges_info[0].GetBounds(graphics);

                        textSize = bounds.Size;
                        textSize.Width += bounds.X - rectangle.X;
                        textSize.Height += bounds.Y - rectangle.Y;

                        // When a line feed occurs before the last two characters, one space width
                        // is taken off the width.
                        lengthForMeasure = text.IndexOf("\n");
                        if ((0 <= lengthForMeasure) && (lengthForMeasure < (text.Length - 2)))
                        {
                            textSize.Width -= graphics.MeasureString(" ", font, int.MaxValue, format).Width;
                        }

                        foreach (Region region in ranges_info)
                        {
                            region.Dispose();
                        }

                        SizeF sizeOffset;
                        SizeF sizeOffset2;

                        // Adds 2·w("a") - w("aa"), the part of a one-string measurement that does
                        // not grow with length. With 9.2 and 15.4 that adds 3.0.
                        sizeOffset = graphics.MeasureString("a", font, 1000);
                        sizeOffset2 = graphics.MeasureString("aa", font, 1000);
                        textSize.Width += 2 * sizeOffset.Width - sizeOffset2.Width;
                    }
                }
                // GDI+ and top-down results get their final form here. Horizontal text gains one
                // unit and the indent in width. Vertical text swaps axes, then gains one unit and
                // the indent along its line, which is now the height.
                switch (textOrientation)
                {
                    case TextOrientation.TextHorizontal:
                    case TextOrientation.TextHorizontalFlipped:
                    case TextOrientation.TextRotateCustom:
                        textSize.Width += 1;
                        textSize.Width += textIndent;
                        break;
                    case TextOrientation.TextVertical:
                    case TextOrientation.TextVerticalFlipped:
                        textSize = new SizeF(textSize.Height, textSize.Width + 1);
                        textSize.Height += textIndent;
                        break;
                    case TextOrientation.TextTopDown:
                    case TextOrientation.TextTopDownRTL:
                        //when topdown
                        float maxwidth = 0;
                        // Top-down measuring simulates columns. maxwidth is the widest unit of the
                        // current column, sumwidth the widths of finished columns, and maxheight
                        // the tallest column. Without wrapping or line feeds, each unit after the
                        // first adds its height, so "abc" with units 10 × 15 measures 10 × 45.
                        // With wrapping, a column ends on a line feed or when the next unit would
                        // reach the rectangle height.
                        float maxheight = 0;
                        float sumwidth = 0;
                        float height = 0;
                        float width = 0;
                        SizeF size = new SizeF(0, 0);
                        {
                            bool hitnewline;
                            bool skipNext = false;
                            int linex_length = text.Length;
                            for (int ixv = 0; ixv < linex_length; ixv++)
                            {
                                if (skipNext)
                                {
                                    skipNext = false;
                                    continue;
                                }

                                hitnewline = ixv <= text.Length - 1 ? (text[ixv] == '\n' ? true : false) : false;//newline char

                                if (!hitnewline)
                                {
                                    string line;
                                    if (hotkeyPrefix != HotkeyPrefix.None && ixv < linex_length - 1 && text[ixv] == '&')
                                    {
                                        line = "" + text[ixv] + text[ixv + 1];
                                        skipNext = true;
                                    }
                                    else
                                    {
                                        line = text[ixv].ToString(CultureInfo.InvariantCulture);
                                    }

                                    if (line == "\r")
                                        continue;

                                    if (isDisplay && MeasureSizeMethod != null)
                                    {
                                        Size size1 = (Size)MeasureSizeMethod.Invoke(null, new object[] { graphics, line, font, new Size(Int32.MaxValue, Int32.MaxValue), flags });
                                        size = new SizeF(size1.Width, size1.Height);
                                    }
                                    else
                                    {
                                        size = graphics.MeasureString(line, font);
                                    }
                                    maxwidth = Math.Max(maxwidth, size.Width);
                                    maxheight = Math.Max(maxheight, size.Height);
                                }

                                width = Math.Max(size.Width, width);

                                if (wordWrap || hitnewline)
                                {
                                    if (!hitnewline)
                                    {
                                        height = Math.Max(height, size.Height);
                                    }
                                    if (ixv != 0)
                                    {
                                        if (hitnewline || height + size.Height >= rectangle.Height)
                                        {
                                            sumwidth += width;
                                            if (hitnewline)
                                            {
                                                maxwidth = 0;
                                                height = 0;
                                            }
                                            else
                                            {
                                                maxwidth = size.Width;
                                                height = size.Height;
                                            }

                                            width = 0;
                                        }
                                        else
                                        {
                                            height += size.Height;
                                        }
                                        maxheight = Math.Max(maxheight, height);
                                    }
                                }

                                else if (ixv != 0)
                                {
                                    maxheight += size.Height;
                                }

                            }
                        }
                        textSize = new SizeF(maxwidth + sumwidth, maxheight);
                        break;
                }
                format.Dispose();
            }
            return textSize;
        }

        /// <summary>
        /// Judge if contains trimming
        /// </summary>
        /// <param name="txtargs"></param>
        /// <returns></returns>
        private static bool IsTrimmed(DrawTextArgs txtargs)
        {
            TextOrientation textOrientation = txtargs.TextOrientation;
            HorizontalAlignment halign = txtargs.HorizontalAlignment;
            VerticalAlignment valign = txtargs.VerticalAlignment;
            StringTrimming stringTrim = txtargs.StringTrimming;
            bool wordWrap = txtargs.WordWrap;
            RectangleF rectangle = txtargs.Rectangle;

            // Custom angles and justified or distributed alignment never count as trimmed.
            if (textOrientation == TextOrientation.TextRotateCustom)
                return false;
            if (halign == HorizontalAlignment.Justify
                || halign == HorizontalAlignment.Distributed
                || valign == VerticalAlignment.Justify
                || valign == VerticalAlignment.Distributed)
                return false;

            // Only trimming without wrapping is tested. The text is measured with trimming set to
            // None, which also stops Measure from calling IsTrimmed again. The integer parts of
            // the untrimmed size and the rectangle are then compared along the line: width for
            // horizontal text, height for vertical and top-down text. 100.7 against 100.2 compares
            // 100 with 100 and reports no trimming.
            if (stringTrim != StringTrimming.None
                && !wordWrap)
            {
                txtargs.StringTrimming = System.Drawing.StringTrimming.None;//No trimming
                SizeF measured = Measure(txtargs);
                SizeF size = rectangle.Size;

                if (textOrientation == TextOrientation.TextHorizontal
                    || textOrientation == TextOrientation.TextHorizontalFlipped)
                    return ((int)measured.Width > (int)size.Width);
                else if (textOrientation == TextOrientation.TextVertical
                            || textOrientation == TextOrientation.TextVerticalFlipped)
                    return ((int)measured.Height > (int)size.Height);
                else if (textOrientation == TextOrientation.TextTopDown
                            || textOrientation == TextOrientation.TextTopDownRTL)
                    return ((int)measured.Height > (int)size.Height);
            }
            return false;
        }

        /// <summary>
        /// Builds a TextFormatFlags mask by addition. Each flag is a distinct bit added at most
        /// once, so the sum equals a bitwise OR. SingleLine is added only when there is no line
        /// feed and no wrapping. Hide adds HidePrefix, None adds NoPrefix and Show adds nothing.
        /// The three ellipsis trimmings map to their GDI flags, while Character and Word trimming
        /// add nothing.
        /// </summary>
        private static int GetTextFormatFlags(bool preserveClipping, bool wordWrap, bool hasNewLine, HotkeyPrefix hotkeyPrefix, HorizontalAlignment halign, VerticalAlignment valign, StringTrimming stringTrim)
        {
            int n;
            if (preserveClipping)
                n = (int)(TextFormatFlags.PreserveGraphicsClipping);
            else
                n = 0;

            n += (int)(TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.TextBoxControl | TextFormatFlags.ExpandTabs);

            if (hotkeyPrefix == HotkeyPrefix.Hide)
                n += (int)(TextFormatFlags.HidePrefix);
            else if (hotkeyPrefix == HotkeyPrefix.None)
                n += (int)(TextFormatFlags.NoPrefix);
            if (wordWrap)
                n += (int)(TextFormatFlags.WordBreak);
            if (!hasNewLine && !wordWrap)
                n += (int)(TextFormatFlags.SingleLine);
            if (halign == HorizontalAlignment.Center)
                n += (int)(TextFormatFlags.HorizontalCenter);
            else if (halign == HorizontalAlignment.Right)
                n += (int)(TextFormatFlags.Right);
            if (valign == VerticalAlignment.Center)
                n += (int)(TextFormatFlags.VerticalCenter);
            else if (valign == VerticalAlignment.Bottom)
                n += (int)(TextFormatFlags.Bottom);
            if (stringTrim == StringTrimming.EllipsisCharacter)
                n += (int)(TextFormatFlags.EndEllipsis);
            else if (stringTrim == StringTrimming.EllipsisPath)
                n += (int)(TextFormatFlags.PathEllipsis);
            else if (stringTrim == StringTrimming.EllipsisWord)
                n += (int)(TextFormatFlags.WordEllipsis);
            return n;
        }

        /// <summary>
        /// Same mapping as GetTextFormatFlags, except that the single-line test uses the multiline
        /// setting instead of a line-feed scan. NoClipping and PreserveGraphicsClipping are always
        /// present, and RightToLeft is added for right-to-left text. DrawPlain subtracts NoClipping
        /// from this mask, which works only because the flag is always included.
        /// </summary>
        private static int GetTextFormatFlagsEx(bool multiline, bool wordWrap, HotkeyPrefix hotkeyPrefix, HorizontalAlignment halign, VerticalAlignment valign, StringTrimming stringTrim, bool isRTL)
        {
            int n = (int)(TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.TextBoxControl | TextFormatFlags.ExpandTabs);

            n += (int)(TextFormatFlags.NoClipping);

            if (hotkeyPrefix == HotkeyPrefix.Hide)
                n += (int)(TextFormatFlags.HidePrefix);
            else if (hotkeyPrefix == HotkeyPrefix.None)
                n += (int)(TextFormatFlags.NoPrefix);
            if (wordWrap)
                n += (int)(TextFormatFlags.WordBreak);
            if (!multiline && !wordWrap)
                n += (int)(TextFormatFlags.SingleLine);
            if (halign == HorizontalAlignment.Center)
                n += (int)(TextFormatFlags.HorizontalCenter);
            else if (halign == HorizontalAlignment.Right)
                n += (int)(TextFormatFlags.Right);
            if (valign == VerticalAlignment.Center)
                n += (int)(TextFormatFlags.VerticalCenter);
            else if (valign == VerticalAlignment.Bottom)
                n += (int)(TextFormatFlags.Bottom);
            if (stringTrim == StringTrimming.EllipsisCharacter)
                n += (int)(TextFormatFlags.EndEllipsis);
            else if (stringTrim == StringTrimming.EllipsisPath)
                n += (int)(TextFormatFlags.PathEllipsis);
            else if (stringTrim == StringTrimming.EllipsisWord)
                n += (int)(TextFormatFlags.WordEllipsis);
            if (isRTL)
                n += (int)(TextFormatFlags.RightToLeft);

            n += (int)(TextFormatFlags.PreserveGraphicsClipping);
            return n;
        }

        /// <summary>
        /// Captures the current clip and translation, then saves a graphics state with no clip and
        /// the translation undone, and reapplies both so drawing continues unchanged. DrawPlain
        /// uses this pair instead of Save and Restore when GDI drawing meets a translated
        /// transform.
        /// </summary>
        private static SavedClipState DisableClipping(Graphics g)
        {
            Region clip = g.Clip;
            Matrix transform = g.Transform;
            float offsetX = transform.OffsetX;
            float offsetY = transform.OffsetY;
            // Only the offsets are kept; the Matrix copy returned by Transform is disposed at
            // once.
            transform.Dispose();
            g.ResetClip();
            g.TranslateTransform(-offsetX, -offsetY);
            GraphicsState state = g.Save();
            SavedClipState saved = new SavedClipState(state, clip, offsetX, offsetY);
            g.TranslateTransform(offsetX, offsetY);
            g.Clip = clip;
            return saved;
        }

        /// <summary>
        /// Order matters: Restore first returns to the bare saved state, and then the translation
        /// and the clip are reapplied on top of it.
        /// </summary>
        private static void RestoreClipping(Graphics g, SavedClipState saved)
        {
            g.Restore(saved.SavedState);
            g.TranslateTransform(saved.OriginX, saved.OriginY);
            g.Clip = saved.ClipRegion;
        }

        /// <summary>
        /// Draws text outside the layout engine. It picks GDI or GDI+, sets tab stops and
        /// direction, and optionally pre-wraps long text. With IsReady it measures through
        /// MeasurePlain and moves and resizes the rectangle for alignment, indent and added space.
        /// It then maps alignments for rotated text, prepares GDI flags and an off-screen bitmap
        /// when needed, draws per orientation, and restores the graphics state and clip.
        /// </summary>
        private static void DrawPlain(DrawTextArgs args)
        {
            Graphics g = args.Graphics;
            string s = args.Text;
            Font font = args.Font;
            Color foreColor = args.ForeColor;
            // With a GDI measure handle or ShouldAdjustHeight, Rectangle is used; otherwise the
            // cell rectangle is used.
            RectangleF rectangle = MeasureSizeMethod != null || args.ShouldAdjustHeight ? args.Rectangle : args.RectangleCell;
            HorizontalAlignment halign = args.HorizontalAlignment;
            VerticalAlignment valign = args.VerticalAlignment;
            TextOrientation textOrientation = args.TextOrientation;
            bool wordWrap = args.WordWrap;
            bool multiline = args.Multiline;
            HotkeyPrefix hotkeyPrefix = args.HotkeyPrefix;
            StringTrimming stringTrim = args.StringTrimming;
            int drawRectHeight = args.DrawRectHeight;
            bool adjust = args.IsReady;
            int textIndent = args.TextIndent;
            bool isRTL = args.RightToLeft;
            bool keepAlignment = args.KeepAlignment;
            // Added space applies only when IsReady is set.
            int addingSpace = adjust ? args.AddingSpace : 0;
            bool shouldAdjustHeight = args.ShouldAdjustHeight;

            // Spread Max Text Length = 33483
            if (s != null && s.Length > 33484)
                s = s.Substring(0, 33484);

            // Empty text returns before the brush and format exist.
            if (s == null || s.Length == 0)
                return;

            SolidBrush brush = new SolidBrush(foreColor);
            StringFormat format = new StringFormat();
            // Trailing spaces count only when not wrapping, whereas DrawTextCore always counts
            // them.
            if (!wordWrap)
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            float value = 0;
            int flags = 0;
            Rectangle bounds = new Rectangle();

            // The device technology is read only when a different Graphics instance arrives; see
            // lastGraphics.
            if (g != lastGraphics)
            {
                IntPtr hdc = g.GetHdc();
                lastTechnology = NativeGdi.GetDeviceCaps(hdc, TechnologyIndex);
                g.ReleaseHdc(hdc);
                lastGraphics = g;
            }
            bool isDisplay = lastTechnology == RasterDisplay;
            bool useGdiMeasure = isDisplay && MeasureSizeMethod != null;
            GraphicsState state = null;
            SavedClipState clipState = null;
            // GDI drawing with a translated transform uses DisableClipping; everything else uses a
            // plain saved state. Exactly one of state and clipState is set, and both the early
            // return and the final cleanup restore whichever was taken.
            if (isDisplay && DrawMethod != null && (g.Transform.OffsetX != 0 || g.Transform.OffsetY != 0))
                clipState = DisableClipping(g);
            else
                state = g.Save();

            // The clip is narrowed to the rectangle inside the saved state, so restoring undoes
            // it.
            g.IntersectClip(rectangle);
            format.HotkeyPrefix = hotkeyPrefix;

            // Collects the index of every tab; tabIndex starts at -2 so the loop body runs once
            // before the first search. "a", tab, "b", tab, "c" finds 1 and 3 and installs two
            // stops, each one tab width apart.
            float tabWidth = 0;
            ArrayList tabPositions = new ArrayList();
            int searchFrom = 0;
            int tabIndex = -2;
            while (tabIndex != -1)
            {
                if (tabIndex >= 0)
                {
                    tabPositions.Add(tabIndex);
                    searchFrom = tabIndex + 1;
                }
                tabIndex = s.IndexOf('\t', searchFrom);
            }
            if (tabPositions.Count > 0)
            {
                tabWidth = g.MeasureString("\t", font).Width;
                float[] tabStops = new float[tabPositions.Count];
                for (int i = 0; i < tabPositions.Count; i++)
                    tabStops[i] = tabWidth;
                format.SetTabStops(0, tabStops);
            }

            // Right-to-left sets GDI+ direction, swaps the two top-down orientations and mirrors
            // left and right alignment before any measuring.
            if (isRTL)
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                if (textOrientation == TextOrientation.TextTopDown)
                    textOrientation = TextOrientation.TextTopDownRTL;
                else if (textOrientation == TextOrientation.TextTopDownRTL)
                    textOrientation = TextOrientation.TextTopDown;
                if (halign == HorizontalAlignment.Left)
                    halign = HorizontalAlignment.Right;
                else if (halign == HorizontalAlignment.Right)
                    halign = HorizontalAlignment.Left;
            }
            if (!wordWrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            // Long wrapped text measured with GDI+ is pre-broken into lines no wider than the
            // rectangle. Trimming is set first because WrapLongText measures with this format.
            if (wordWrap && s.Length > MaxTextLength && !useGdiMeasure)
            {
                format.Trimming = stringTrim;
                s = WrapLongText(g, s, rectangle, font, format);
            }

            int topSpace = addingSpace;
            int extraSpace = 0;
            SizeF size = SizeF.Empty;
            bool clipLines;
            // First test for clipping whole lines: multi-line, unwrapped, GDI-measured text longer
            // than two characters, with character or path ellipsis, in an axis-aligned
            // orientation. After measuring, it also requires more than one line and untrimmed text
            // that overflows the rectangle across its lines.
            if (args.Multiline && !wordWrap && useGdiMeasure && s.Length > 2
                && (stringTrim == StringTrimming.EllipsisCharacter || stringTrim == StringTrimming.EllipsisPath))
                clipLines = textOrientation == TextOrientation.TextHorizontal
                    || textOrientation == TextOrientation.TextHorizontalFlipped
                    || textOrientation == TextOrientation.TextVertical
                    || textOrientation == TextOrientation.TextVerticalFlipped;
            else
                clipLines = false;
            // Top-aligned horizontal text on a display skips measuring below unless lines may be
            // clipped; the rectangle size then stands in for the text size.
            bool alignTop = isDisplay && textOrientation == TextOrientation.TextHorizontal && valign == VerticalAlignment.Top;
            bool overflow = false;
            // With GDI+ measuring, KeepNewline makes MeasurePlain keep a trailing CR LF in the
            // measured length.
            if (!useGdiMeasure)
                args.KeepNewline = true;

            if (adjust)
            {
                // MeasurePlain reads the text from args, so the truncated or pre-wrapped text is
                // written back first.
                args.Text = s;
                // With GDI+ measuring, the full AddingSpace becomes extraSpace below, which can
                // extend the rectangle.
                if (!useGdiMeasure)
                    extraSpace = args.AddingSpace;
                if (alignTop && !clipLines)
                    size = rectangle.Size;
                else
                {
                    // The measured size is rounded up to whole units.
                    size = MeasurePlain(args, false, false);
                    size = new SizeF((float)Math.Ceiling((double)size.Width), (float)Math.Ceiling((double)size.Height));
                }
                SizeF sizeText;
                // The untrimmed size is measured by setting the args' trimming to None; it drives
                // the fit test and the final clipLines decision.
                if (stringTrim != StringTrimming.None)
                {
                    args.StringTrimming = StringTrimming.None;
                    sizeText = MeasurePlain(args, false, false);
                }
                else
                    sizeText = size;

                clipLines = clipLines && s.Split(new char[] { '\n' }, StringSplitOptions.None).Length > 1
                    && (((textOrientation == TextOrientation.TextHorizontal || textOrientation == TextOrientation.TextHorizontalFlipped) && sizeText.Height > args.Rectangle.Height)
                        || ((textOrientation == TextOrientation.TextVertical || textOrientation == TextOrientation.TextVerticalFlipped) && sizeText.Width > args.Rectangle.Width));

                // Unless KeepAlignment is set, text that overflows across its lines is pinned to
                // the edge where its first line starts: Top for horizontal, Bottom for
                // upside-down, Right for vertical and Left for flipped vertical text. alignTop and
                // overflow are set with it.
                if (!keepAlignment)
                {
                    if (textOrientation == TextOrientation.TextHorizontal)
                    {
                        if (rectangle.Height < size.Height)
                        {
                            valign = VerticalAlignment.Top;
                            alignTop = true;
                            overflow = true;
                        }
                    }
                    else if (textOrientation == TextOrientation.TextHorizontalFlipped)
                    {
                        if (rectangle.Height < size.Height)
                        {
                            valign = VerticalAlignment.Bottom;
                            alignTop = true;
                            overflow = true;
                        }
                    }
                    else if (textOrientation == TextOrientation.TextVertical)
                    {
                        if (rectangle.Width < size.Width)
                        {
                            halign = HorizontalAlignment.Right;
                            alignTop = true;
                            overflow = true;
                        }
                    }
                    else if (textOrientation == TextOrientation.TextVerticalFlipped && rectangle.Width < size.Width)
                    {
                        halign = HorizontalAlignment.Left;
                        alignTop = true;
                        overflow = true;
                    }
                }

                // TextTopDown moves the rectangle as AdjustTopDown does, using the measured size.
                if (textOrientation == TextOrientation.TextTopDown)
                {
                    if (halign == HorizontalAlignment.Center)
                        rectangle.Offset(rectangle.Width / 2 - size.Width / 2, 0);
                    else if (halign == HorizontalAlignment.Right)
                        rectangle.Offset(rectangle.Width - size.Width, 0);
                    if (!wordWrap)
                        rectangle.Width = size.Width;
                    if (valign == VerticalAlignment.Center)
                    {
                        value = rectangle.Height / 2 - size.Height / 2;
                        rectangle.Y += (int)value;
                        if (value < 0)
                            rectangle.Height -= (int)value;
                    }
                    else if (valign == VerticalAlignment.Bottom)
                    {
                        value = rectangle.Height - size.Height;
                        rectangle.Y += value;
                        if (value < 0)
                            rectangle.Height -= value;
                    }
                }
                else if (textOrientation == TextOrientation.TextTopDownRTL)
                {
                    // TextTopDownRTL first removes topSpace from the top of both the rectangle and
                    // the measured height, then follows AdjustTopDownRTL's rules.
                    rectangle.Offset(0, topSpace);
                    rectangle.Height -= topSpace;
                    size.Height -= topSpace;
                    if (wordWrap)
                    {
                        if (halign == HorizontalAlignment.Left)
                            rectangle.Offset(size.Width - rectangle.Width, 0);
                        else if (halign == HorizontalAlignment.Center)
                            rectangle.Offset(size.Width / 2 - rectangle.Width / 2, 0);
                    }
                    else
                    {
                        if (halign == HorizontalAlignment.Center)
                            rectangle.Offset(rectangle.Width / 2 - size.Width / 2, 0);
                        else if (halign == HorizontalAlignment.Right)
                            rectangle.Offset(rectangle.Width - size.Width, 0);
                        rectangle.Width = size.Width;
                    }
                    if (valign == VerticalAlignment.Center)
                    {
                        value = rectangle.Height / 2 - size.Height / 2;
                        rectangle.Y += (int)value;
                        if (value < 0)
                            rectangle.Height -= (int)value;
                    }
                    else if (valign == VerticalAlignment.Bottom)
                    {
                        value = rectangle.Height - size.Height;
                        rectangle.Y += value;
                        if (value < 0)
                            rectangle.Height -= value;
                    }
                }
                else if (textOrientation == TextOrientation.TextVertical)
                {
                    // Vertical text drops trimming when the untrimmed height fits. A pinned
                    // rectangle loses topSpace in width; otherwise it extends left by extraSpace
                    // and the measured width grows with it.
                    if (rectangle.Height >= sizeText.Height - 1)
                    {
                        stringTrim = StringTrimming.None;
                        size = sizeText;
                    }
                    if (alignTop)
                        rectangle.Width -= topSpace;
                    else
                    {
                        rectangle.Offset(-extraSpace, 0);
                        rectangle.Width += extraSpace;
                        size.Width += extraSpace;
                    }
                    // Unless lines are clipped, X moves for center alignment and, when not pinned,
                    // for right alignment, by the floored difference between measured and
                    // rectangle width; the width then becomes the measured width. Width 40 with
                    // text 30 centered gives value -5, so X moves right 5.
                    if (!clipLines)
                    {
                        if (halign == HorizontalAlignment.Center)
                        {
                            value = size.Width / 2 - rectangle.Width / 2;
                            rectangle.X -= (int)Math.Floor((double)value);
                        }
                        else if (!alignTop && halign == HorizontalAlignment.Right)
                        {
                            value = size.Width - rectangle.Width;
                            rectangle.X -= (int)Math.Floor((double)value);
                        }
                        if (!alignTop)
                            rectangle.Width = size.Width;
                    }
                    // The indent runs along the rotated line: top-aligned vertical text moves down
                    // by it and loses height, and bottom-aligned text only loses height.
                    if (valign == VerticalAlignment.Top)
                    {
                        rectangle.Offset(0, textIndent);
                        rectangle.Height -= textIndent;
                    }
                    else if (valign == VerticalAlignment.Bottom)
                        rectangle.Height -= textIndent;
                }
                else if (textOrientation == TextOrientation.TextVerticalFlipped)
                {
                    // Flipped vertical text: a pinned rectangle moves right by topSpace and
                    // narrows; otherwise it widens by extraSpace on the right. Center and right
                    // alignment move X by half or all of the width difference. The indent mirrors
                    // TextVertical's, with bottom alignment moving down.
                    if (rectangle.Height >= sizeText.Height - 1)
                    {
                        stringTrim = StringTrimming.None;
                        size = sizeText;
                    }
                    if (alignTop)
                    {
                        rectangle.X += topSpace;
                        rectangle.Width -= topSpace;
                    }
                    else
                    {
                        rectangle.Width += extraSpace;
                        size.Width += extraSpace;
                    }
                    if (!clipLines)
                    {
                        if (halign == HorizontalAlignment.Center)
                        {
                            value = rectangle.Width / 2 - size.Width / 2;
                            rectangle.X += (int)value;
                        }
                        else if (halign == HorizontalAlignment.Right)
                        {
                            value = rectangle.Width - size.Width;
                            rectangle.X += (int)value;
                        }
                        if (!alignTop)
                            rectangle.Width = size.Width;
                    }
                    if (valign == VerticalAlignment.Top)
                        rectangle.Height -= textIndent;
                    else if (valign == VerticalAlignment.Bottom)
                    {
                        rectangle.Height -= textIndent;
                        rectangle.Offset(0, textIndent);
                    }
                }
                else
                {
                    // Upside-down text swaps both alignments before the rules below, so those
                    // rules work in the rotated frame.
                    if (textOrientation == TextOrientation.TextHorizontalFlipped)
                    {
                        if (halign == HorizontalAlignment.Right)
                            halign = HorizontalAlignment.Left;
                        else if (halign == HorizontalAlignment.Left)
                            halign = HorizontalAlignment.Right;
                        if (valign == VerticalAlignment.Top)
                            valign = VerticalAlignment.Bottom;
                        else if (valign == VerticalAlignment.Bottom)
                            valign = VerticalAlignment.Top;
                    }
                    // Horizontal text: a pinned rectangle moves down by topSpace; otherwise it and
                    // the measured height gain extraSpace at the bottom. Center and bottom
                    // alignment then move Y by the height difference, so height 40 and text 20
                    // centered move Y down 10. With ShouldAdjustHeight an unpinned rectangle takes
                    // the measured height.
                    if (textOrientation == TextOrientation.TextHorizontal)
                    {
                        if (alignTop)
                        {
                            rectangle.Y += topSpace;
                            rectangle.Height -= topSpace;
                        }
                        else
                        {
                            rectangle.Height += extraSpace;
                            size.Height += extraSpace;
                        }
                        if (!clipLines)
                        {
                            if (valign == VerticalAlignment.Center)
                            {
                                value = rectangle.Height / 2 - size.Height / 2;
                                rectangle.Y += (int)value;
                            }
                            else if (valign == VerticalAlignment.Bottom)
                            {
                                value = rectangle.Height - size.Height;
                                rectangle.Y += (int)value;
                            }
                            if (!alignTop)
                            {
                                if (shouldAdjustHeight)
                                    rectangle.Height = size.Height;
                            }
                        }
                        if (halign == HorizontalAlignment.Left)
                        {
                            rectangle.Offset(textIndent, 0);
                            rectangle.Width -= textIndent;
                        }
                        else if (halign == HorizontalAlignment.Right)
                            rectangle.Width -= textIndent;
                    }
                    else
                    {
                        // Upside-down text: a pinned rectangle loses topSpace in height; otherwise
                        // it grows upward by extraSpace. After the swap above, Center and Top move
                        // Y by minus the floored difference. Height 40 with text 20 gives -10 for
                        // Center, so Y increases by 10; Top, the caller's Bottom, increases Y by
                        // 20.
                        if (alignTop)
                            rectangle.Height -= topSpace;
                        else
                        {
                            rectangle.Offset(0, -extraSpace);
                            rectangle.Height += extraSpace;
                            size.Height += extraSpace;
                        }
                        if (!clipLines)
                        {
                            if (valign == VerticalAlignment.Center)
                            {
                                value = size.Height / 2 - rectangle.Height / 2;
                                rectangle.Y -= (int)Math.Floor((double)value);
                            }
                            else if (!alignTop && valign == VerticalAlignment.Top)
                            {
                                value = size.Height - rectangle.Height;
                                rectangle.Y -= (int)Math.Floor((double)value);
                            }
                            if (!alignTop)
                                rectangle.Height = size.Height;
                        }
                        if (halign == HorizontalAlignment.Left)
                        {
                            rectangle.Offset(textIndent, 0);
                            rectangle.Width -= textIndent;
                        }
                        else if (halign == HorizontalAlignment.Right)
                            rectangle.Width -= textIndent;
                    }
                }
            }
            else
            {
                // Without IsReady, the rectangle stands in for the text size.
                size = new SizeF(rectangle.Width, rectangle.Height);
            }

            // Same alignment mapping as DrawTextCore, except that right-to-left text swaps Near
            // and Far.
            HorizontalAlignment originalHAlign = halign;
            VerticalAlignment originalVAlign = valign;
            if (textOrientation == TextOrientation.TextVertical)
            {
                if (originalVAlign == VerticalAlignment.Center)
                {
                    format.Alignment = StringAlignment.Center;
                    halign = HorizontalAlignment.Center;
                }
                else if (originalVAlign == VerticalAlignment.Bottom)
                {
                    format.Alignment = isRTL ? StringAlignment.Near : StringAlignment.Far;
                    halign = HorizontalAlignment.Right;
                }
                else
                {
                    format.Alignment = isRTL ? StringAlignment.Far : StringAlignment.Near;
                    halign = HorizontalAlignment.Left;
                }
                if (isDisplay && DrawMethod != null)
                {
                    if (originalHAlign == HorizontalAlignment.Center)
                        valign = VerticalAlignment.Center;
                    else if (originalHAlign == HorizontalAlignment.Left)
                        valign = VerticalAlignment.Bottom;
                    else
                        valign = VerticalAlignment.Top;
                }
            }
            else if (textOrientation == TextOrientation.TextVerticalFlipped)
            {
                if (originalVAlign == VerticalAlignment.Center)
                {
                    format.Alignment = StringAlignment.Center;
                    halign = HorizontalAlignment.Center;
                }
                else if (originalVAlign == VerticalAlignment.Top)
                {
                    format.Alignment = isRTL ? StringAlignment.Near : StringAlignment.Far;
                    halign = HorizontalAlignment.Right;
                }
                else
                {
                    format.Alignment = isRTL ? StringAlignment.Far : StringAlignment.Near;
                    halign = HorizontalAlignment.Left;
                }
                if (isDisplay && DrawMethod != null)
                {
                    if (originalHAlign == HorizontalAlignment.Center)
                        valign = VerticalAlignment.Center;
                    else if (originalHAlign == HorizontalAlignment.Left)
                        valign = VerticalAlignment.Top;
                    else
                        valign = VerticalAlignment.Bottom;
                }
            }
            else if (halign == HorizontalAlignment.Center)
                format.Alignment = StringAlignment.Center;
            else if (halign == HorizontalAlignment.Right)
                format.Alignment = isRTL ? StringAlignment.Near : StringAlignment.Far;
            else
                format.Alignment = isRTL ? StringAlignment.Far : StringAlignment.Near;

            // The valign changes below reach only the GDI flags built in the next block, because
            // valign is reset from savedVAlign before drawing.
            VerticalAlignment savedVAlign = valign;
            if (adjust)
            {
                // Overflowing text gets LineLimit, which drops partly visible lines, when at least
                // one full font line fits across the lines, and top alignment for the flags.
                // Pinned text draws with NoClip. Otherwise, unless KeepAlignment and clipLines are
                // both set, clipped lines or ShouldAdjustHeight center the lines, and anything
                // else draws with NoClip.
                if (overflow)
                {
                    float fontHeight = (float)Math.Ceiling((double)font.GetHeight(g));
                    if (((textOrientation == TextOrientation.TextHorizontal || textOrientation == TextOrientation.TextHorizontalFlipped) && fontHeight < rectangle.Height)
                        || ((textOrientation == TextOrientation.TextVertical || textOrientation == TextOrientation.TextVerticalFlipped) && fontHeight < rectangle.Width))
                        format.FormatFlags |= StringFormatFlags.LineLimit;
                    valign = VerticalAlignment.Top;
                }
                else if (alignTop)
                    format.FormatFlags |= StringFormatFlags.NoClip;
                else if (!(keepAlignment && clipLines))
                {
                    if (clipLines || shouldAdjustHeight)
                    {
                        format.LineAlignment = StringAlignment.Center;
                        valign = VerticalAlignment.Center;
                    }
                    else
                        format.FormatFlags |= StringFormatFlags.NoClip;
                }
            }

            Bitmap bitmap = null;
            Graphics bitmapGraphics = null;
            if (isDisplay && DrawMethod != null)
            {
                // Flags and integer bounds for GDI. Negative sizes become zero, and a zero width
                // or height returns after restoring whichever state was saved.
                flags = GetTextFormatFlagsEx(multiline, wordWrap, hotkeyPrefix, halign, valign, stringTrim, isRTL);
                bounds = new Rectangle((int)rectangle.Left, (int)rectangle.Top,
                                       (int)Math.Ceiling((double)(rectangle.Width > 0 ? rectangle.Width : 0)),
                                       (int)Math.Ceiling((double)(rectangle.Height > 0 ? rectangle.Height : 0)));
                if (bounds.Height == 0 || bounds.Width == 0)
                {
                    if (state != null)
                        g.Restore(state);
                    else if (clipState != null)
                        RestoreClipping(g, clipState);
                    format.Dispose();
                    brush.Dispose();
                    return;
                }
                // A bitmap is made for every rotated or flipped orientation except top-down, and
                // for horizontal text when the transform is translated and a bitmap draw handle
                // exists. Vertical bitmaps are height by width because the text is drawn into them
                // unrotated.
                bool needsBitmap = textOrientation == TextOrientation.TextHorizontal && isDisplay && DrawBitmapMethod != null
                    && (g.Transform.OffsetX != 0 || g.Transform.OffsetY != 0);
                if (needsBitmap
                    || (textOrientation != TextOrientation.TextHorizontal
                        && textOrientation != TextOrientation.TextTopDown
                        && textOrientation != TextOrientation.TextTopDownRTL))
                {
                    if (textOrientation == TextOrientation.TextVertical || textOrientation == TextOrientation.TextVerticalFlipped)
                        bitmap = new Bitmap(bounds.Height, bounds.Width);
                    else
                        bitmap = new Bitmap(bounds.Width, bounds.Height);
                    bitmapGraphics = Graphics.FromImage(bitmap);
                    bitmapGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    bitmapGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    bitmapGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    bitmapGraphics.SmoothingMode = SmoothingMode.HighQuality;
                }
            }

            valign = savedVAlign;
            format.Trimming = stringTrim;
            // Multi-line text always ends with a line feed before drawing.
            if (s.IndexOf("\n") != -1 && !s.EndsWith("\n"))
                s += "\n";

            switch (textOrientation)
            {
                case TextOrientation.TextRotateCustom:
                    // Custom angles on a display draw into the bitmap, make its background color
                    // transparent and stretch it into the rectangle; otherwise GDI+ draws the text
                    // unrotated.
                    if (isDisplay && DrawBitmapMethod != null)
                    {
                        Color color = (foreColor.ToArgb() == Color.White.ToArgb()) ? Color.Black : Color.White;
                        DrawBitmapMethod.Invoke(null, new object[] { bitmapGraphics, s, font, new Rectangle(0, 0, bounds.Width, bounds.Height), foreColor, color, flags });
                        bitmap.MakeTransparent(color);
                        g.DrawImage(bitmap, rectangle);
                    }
                    else
                    {
                        g.DrawString(s, font, brush, rectangle, format);
                    }
                    break;

                case TextOrientation.TextHorizontal:
                    try
                    {
                        if (isDisplay && DrawMethod != null)
                        {
                            // Clipped lines or overflow remove NoClipping, which
                            // GetTextFormatFlagsEx always adds, so GDI clips to the bounds.
                            if (clipLines || overflow)
                                flags -= (int)TextFormatFlags.NoClipping;

                            // A transform with scaling, meaning either diagonal element is not 1,
                            // is handled by recording the GDI draw into a metafile sized to the
                            // bounds. The metafile is created against a reference device context
                            // from Graphics.FromHwndInternal(IntPtr.Zero) and then drawn through
                            // the scaled transform.
                            if (g.Transform.Elements[0] != 1 || g.Transform.Elements[3] != 1)
                            {
                                Graphics graphics = Graphics.FromHwndInternal(IntPtr.Zero);
                                IntPtr hdcMetaFile = graphics.GetHdc();

                                Image metaFile = new Metafile(hdcMetaFile, new Rectangle(0, 0, bounds.Width, bounds.Height),
                                                                                MetafileFrameUnit.Pixel);
                                graphics.ReleaseHdc(hdcMetaFile);
                                graphics.Dispose();

                                Graphics g2 = Graphics.FromImage(metaFile);
                                DrawMethod.Invoke(null, new object[] { g2, s, font, new Rectangle(0, 0, bounds.Width, bounds.Height), foreColor, flags });
                                g2.Dispose();
                                g.DrawImage(metaFile, bounds);
                                metaFile.Dispose();
                            }
                            else
                            {
                                DrawMethod.Invoke(null, new object[] { g, s, font, bounds, foreColor, flags });
                            }
                        }
                        else
                        {
                            g.DrawString(s, font, brush, rectangle, format);
                        }
                    }
                    catch
                    {
                        // As in DrawHorizontal, a failed draw is retried only for text longer than
                        // 1000 characters, truncated to 1000, through GDI+.
                        if (s != null && s.Length > 1000) // Length for 1000
                        {
                            s = s.Substring(0, 1000);
                            g.DrawString(s, font, brush, rectangle, format);
                        }
                    }
                    break;

                case TextOrientation.TextHorizontalFlipped:
                    // Translating by (W, H) and rotating 180 degrees sends the local origin (-X,
                    // -(Y - 1)) to (X + W, Y - 1 + H), the bottom-right corner one unit up, with
                    // the text upside down.
                    g.TranslateTransform(rectangle.Width, rectangle.Height);
                    g.RotateTransform(180f);
                    if (isDisplay && DrawBitmapMethod != null)
                    {
                        if (clipLines || overflow)
                            flags -= (int)TextFormatFlags.NoClipping;

                        Color color = (foreColor.ToArgb() == Color.White.ToArgb()) ? Color.Black : Color.White;
                        DrawBitmapMethod.Invoke(null, new object[] { bitmapGraphics, s, font, new Rectangle(0, 0, bounds.Width, bounds.Height), foreColor, color, flags });
                        bitmap.MakeTransparent(color);
                        g.DrawImage(bitmap, new PointF(-rectangle.X, -(rectangle.Y - 1)));
                    }
                    else
                    {
                        g.DrawString(s, font, brush, new RectangleF(-rectangle.X, -(rectangle.Y - 1), rectangle.Width, rectangle.Height), format);
                    }
                    break;

                case TextOrientation.TextVertical:
                    // Translating by (W, 0) and rotating 90 degrees sends local (u, v) to (W - v,
                    // u). The origin (Y, -(X - 1)) lands at (X - 1 + W, Y), near the top-right
                    // corner, and the text runs downward.
                    g.TranslateTransform(rectangle.Width, 0);
                    g.RotateTransform(90f);
                    if (isDisplay && DrawBitmapMethod != null)
                    {
                        if (clipLines || overflow)
                            flags -= (int)TextFormatFlags.NoClipping;

                        Color color = (foreColor.ToArgb() == Color.White.ToArgb()) ? Color.Black : Color.White;
                        DrawBitmapMethod.Invoke(null, new object[] { bitmapGraphics, s, font, new Rectangle(0, 0, bounds.Height, bounds.Width), foreColor, color, flags });
                        bitmap.MakeTransparent(color);
                        g.DrawImage(bitmap, new PointF(rectangle.Y, -(rectangle.X - 1)));
                    }
                    else
                    {
                        g.DrawString(s, font, brush, new RectangleF(rectangle.Y, -(rectangle.X - 1), rectangle.Height, rectangle.Width), format);
                    }
                    break;

                case TextOrientation.TextVerticalFlipped:
                    // Translating by (0, H) and rotating -90 degrees sends (u, v) to (v, H - u).
                    // The origin (-Y, X) lands at (X, Y + H), the bottom-left corner, and the text
                    // runs upward.
                    g.TranslateTransform(0, rectangle.Height);
                    g.RotateTransform(-90f);
                    if (isDisplay && DrawBitmapMethod != null)
                    {
                        if (clipLines || overflow)
                            flags -= (int)TextFormatFlags.NoClipping;

                        Color color = (foreColor.ToArgb() == Color.White.ToArgb()) ? Color.Black : Color.White;
                        DrawBitmapMethod.Invoke(null, new object[] { bitmapGraphics, s, font, new Rectangle(0, 0, bounds.Height, bounds.Width), foreColor, color, flags });
                        bitmap.MakeTransparent(color);
                        g.DrawImage(bitmap, new PointF(-rectangle.Y, rectangle.X));
                    }
                    else
                    {
                        g.DrawString(s, font, brush, new RectangleF(-rectangle.Y, rectangle.X, rectangle.Height, rectangle.Width), format);
                    }
                    break;

                // Top-down text follows DrawTopDown's column drawing, but groups columns whenever
                // wrapping is on or the text has a line feed, and on a display GDI draws each
                // unit.
                case TextOrientation.TextTopDown:
                case TextOrientation.TextTopDownRTL:
                    {
                        int index;
                        bool isNewLine;
                        string line;
                        int length = s.Length;
                        bool skipNext = false;
                        bool hasNewLine = s.IndexOf('\n') != -1;
                        Size[] txtList = new Size[s.Length];
                        // Flags are built for left and top alignment, without right-to-left.
                        flags = GetTextFormatFlagsEx(multiline, wordWrap, hotkeyPrefix, HorizontalAlignment.Left, VerticalAlignment.Top, stringTrim, false);
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Near;

                        if (wordWrap || hasNewLine)
                        {
                            float itemWidth = 0;
                            float itemHeight = 0;
                            ArrayList linex = new ArrayList();
                            SizeF[] linex_sizeF = new SizeF[s.Length];
                            for (index = 0; index < length; index++)
                            {
                                if (skipNext)
                                {
                                    skipNext = false;
                                    continue;
                                }

                                isNewLine = index <= length - 1 && s[index] == '\n';

                                if (!isNewLine)
                                {
                                    if (hotkeyPrefix != HotkeyPrefix.None && index < length - 1 && s[index] == '&')
                                    {
                                        line = "" + s[index] + s[index + 1];
                                        skipNext = true;
                                    }
                                    else
                                        line = s[index].ToString(CultureInfo.InvariantCulture);

                                    if (line == "\r")
                                        continue;

                                    if (isDisplay && MeasureSizeMethod != null)
                                    {
                                        txtList[index] = (Size)MeasureSizeMethod.Invoke(null, new object[] { g, line, font, new Size(int.MaxValue, int.MaxValue), flags });
                                        linex_sizeF[index] = new SizeF(txtList[index].Width, txtList[index].Height);
                                    }
                                    else
                                    {
                                        linex_sizeF[index] = g.MeasureString(line, font, int.MaxValue, format);
                                    }
                                }
                                if (index == 0 && !isNewLine)
                                {
                                    itemWidth = Math.Max(itemWidth, linex_sizeF[index].Width);
                                    itemHeight = Math.Max(itemHeight, linex_sizeF[index].Height);
                                }
                                else if (isNewLine || (wordWrap && itemHeight + linex_sizeF[index].Height >= rectangle.Height))
                                {
                                    linex.Add(itemWidth);
                                    itemWidth = linex_sizeF[index].Width;
                                    itemHeight = linex_sizeF[index].Height;
                                }
                                else
                                {
                                    itemWidth = Math.Max(itemWidth, linex_sizeF[index].Width);
                                    itemHeight += linex_sizeF[index].Height;
                                }
                            }
                            linex.Add(itemWidth);

                            RectangleF rect;
                            if (textOrientation == TextOrientation.TextTopDown)
                                rect = new RectangleF(rectangle.X, rectangle.Y, (float)linex[0], rectangle.Height);
                            else
                                rect = new RectangleF(rectangle.X + rectangle.Width - (float)linex[0], rectangle.Y, (float)linex[0], rectangle.Height);

                            skipNext = false;
                            int position_linex = 0;
                            for (index = 0; index < length; index++)
                            {
                                if (skipNext)
                                {
                                    skipNext = false;
                                    continue;
                                }

                                isNewLine = index <= length - 1 && s[index] == '\n';

                                if (!isNewLine)
                                {
                                    if (hotkeyPrefix != HotkeyPrefix.None && index < length - 1 && s[index] == '&')
                                    {
                                        line = "" + s[index] + s[index + 1];
                                        skipNext = true;
                                    }
                                    else
                                        line = s[index].ToString(CultureInfo.InvariantCulture);

                                    if (line == "\r")
                                        continue;

                                    if (isDisplay && DrawMethod != null)
                                    {
                                        DrawMethod.Invoke(null, new object[] { g, line, font, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height), foreColor, flags });
                                    }
                                    else
                                    {
                                        g.DrawString(line, font, brush, rect, format);
                                    }
                                    rect.Y += linex_sizeF[index].Height;
                                }
                                // Moves to the next column on a line feed, or when the next unit
                                // would pass the rectangle bottom. TextTopDown steps right by the
                                // current width and TextTopDownRTL steps left by the next width.
                                if (isNewLine || (wordWrap && index < length - 1 && (int)(rect.Y + linex_sizeF[index + 1].Height) > (int)(rectangle.Y + rectangle.Height)))
                                {
                                    if (textOrientation == TextOrientation.TextTopDown)
                                        rect = new RectangleF(rect.X + (float)linex[position_linex], rectangle.Y, (float)linex[position_linex + 1], rectangle.Height);
                                    else
                                        rect = new RectangleF(rect.X - (float)linex[position_linex + 1], rectangle.Y, (float)linex[position_linex + 1], rectangle.Height);
                                    position_linex++;
                                }
                            }
                        }
                        else
                        {
                            // A single unwrapped column. With top alignment and trimming,
                            // TrimVerticalLine cuts it to drawRectHeight, and units are drawn
                            // downward from the rectangle's top.
                            bool ellipsisAdded = false;
                            if (valign == VerticalAlignment.Top && format.Trimming != StringTrimming.None)
                            {
                                ellipsisAdded = TrimVerticalLine(g, ref s, font, textOrientation, hotkeyPrefix, stringTrim, drawRectHeight, format, ref flags, isDisplay, ref size, ref txtList);
                            }

                            RectangleF charRect = rectangle;
                            skipNext = false;
                            for (index = 0; index < s.Length; index++)
                            {
                                if (skipNext)
                                {
                                    skipNext = false;
                                    continue;
                                }

                                if (hotkeyPrefix != HotkeyPrefix.None && index < length - 1 && s[index] == '&')
                                {
                                    line = "" + s[index] + s[index + 1];
                                    skipNext = true;
                                }
                                else
                                    line = s[index].ToString(CultureInfo.InvariantCulture);

                                if (isDisplay && MeasureSizeMethod != null)
                                {
                                    txtList[0] = (Size)MeasureSizeMethod.Invoke(null, new object[] { g, line, font, new Size(int.MaxValue, int.MaxValue), flags });
                                    size = new SizeF(txtList[0].Width, txtList[0].Height);
                                }
                                else
                                {
                                    size = g.MeasureString(line, font, int.MaxValue, format);
                                }

                                if (isDisplay && DrawMethod != null)
                                {
                                    // When a marker was inserted, the last unit is drawn with
                                    // flags rebuilt with no ellipsis and with the caller's
                                    // alignment.
                                    if (index == s.Length - 1 && ellipsisAdded)
                                        flags = GetTextFormatFlagsEx(multiline, wordWrap, hotkeyPrefix, halign, valign, StringTrimming.None, isRTL);
                                    DrawMethod.Invoke(null, new object[] { g, line, font, new Rectangle((int)charRect.Left, (int)charRect.Top, (int)charRect.Width, (int)charRect.Height), foreColor, flags });
                                }
                                else
                                {
                                    // GDI+ drawing turns the format's trimming off before drawing
                                    // each unit.
                                    format.Trimming = StringTrimming.None;
                                    g.DrawString(line, font, brush, charRect, format);
                                }
                                charRect.Y += size.Height;
                            }
                        }
                        break;
                    }
            }

            // release resources
            if (bitmapGraphics != null)
                bitmapGraphics.Dispose();
            if (bitmap != null)
                bitmap.Dispose();

            // Restores whichever of the two saved states was taken at the start.
            if (clipState != null)
                RestoreClipping(g, clipState);
            else
                g.Restore(state);

            format.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Measures text outside the layout engine, with the same alignment and right-to-left
        /// handling as DrawPlain. For axis-aligned text, a display with a GDI measure handle
        /// measures through GDI and returns at once. Otherwise GDI+ MeasureString is used, with
        /// optional long-text wrapping, width fitting and line-gap correction, and the indent and
        /// added space are added on the right axes. Top-down text is measured unit by unit as
        /// columns.
        /// </summary>
        private static SizeF MeasurePlain(DrawTextArgs args, bool wrapLongText, bool fitWidth)
        {
            Graphics g = args.Graphics;
            string s = args.Text;
            Font font = args.Font;
            RectangleF rectangle = args.Rectangle;
            HorizontalAlignment halign = args.HorizontalAlignment;
            VerticalAlignment valign = args.VerticalAlignment;
            TextOrientation textOrientation = args.TextOrientation;
            bool wordWrap = args.WordWrap;
            bool multiline = args.Multiline;
            HotkeyPrefix hotkeyPrefix = args.HotkeyPrefix;
            StringTrimming stringTrim = args.StringTrimming;
            int textIndent = args.TextIndent;
            bool isRTL = args.RightToLeft;
            bool adjust = args.IsReady;
            int addingSpace = adjust ? args.AddingSpace : 0;
            SizeF textSize = new SizeF(0, 0);

            if (s != null && s.Length > 0)
            {
                IntPtr hdc = g.GetHdc();
                bool isDisplay = NativeGdi.GetDeviceCaps(hdc, TechnologyIndex) == RasterDisplay;
                g.ReleaseHdc(hdc);
                bool useGdiMeasure = isDisplay && MeasureSizeMethod != null;
                int bottomSpace = 0;
                // topSpace is AddingSpace only with IsReady. bottomSpace equals it for GDI, and is
                // topSpace minus AddingSpace for GDI+. With AddingSpace 2 and IsReady, the totals
                // are 4 for GDI and 2 for GDI+; without IsReady they are 0 and -2.
                int topSpace = addingSpace;
                int space = args.AddingSpace;
                if (useGdiMeasure)
                    bottomSpace = topSpace;
                else
                    bottomSpace = topSpace - space;

                StringFormat format = new StringFormat();
                HorizontalAlignment originalHAlign = halign;
                VerticalAlignment originalVAlign = valign;
                if (!wordWrap)
                    format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                if (isRTL)
                {
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    if (textOrientation == TextOrientation.TextTopDown)
                        textOrientation = TextOrientation.TextTopDownRTL;
                    else if (textOrientation == TextOrientation.TextTopDownRTL)
                        textOrientation = TextOrientation.TextTopDown;
                    if (halign == HorizontalAlignment.Left)
                        halign = HorizontalAlignment.Right;
                    else if (halign == HorizontalAlignment.Right)
                        halign = HorizontalAlignment.Left;
                }
                if (textOrientation == TextOrientation.TextHorizontalFlipped)
                {
                    if (halign == HorizontalAlignment.Right)
                        halign = HorizontalAlignment.Left;
                    else if (halign == HorizontalAlignment.Left)
                        halign = HorizontalAlignment.Right;
                    if (valign == VerticalAlignment.Top)
                        valign = VerticalAlignment.Bottom;
                    else if (valign == VerticalAlignment.Bottom)
                        valign = VerticalAlignment.Top;
                }
                else if (textOrientation == TextOrientation.TextVertical)
                {
                    if (originalVAlign == VerticalAlignment.Center)
                    {
                        format.Alignment = StringAlignment.Center;
                        halign = HorizontalAlignment.Center;
                    }
                    else if (originalVAlign == VerticalAlignment.Bottom)
                    {
                        format.Alignment = isRTL ? StringAlignment.Near : StringAlignment.Far;
                        halign = HorizontalAlignment.Right;
                    }
                    else
                    {
                        format.Alignment = isRTL ? StringAlignment.Far : StringAlignment.Near;
                        halign = HorizontalAlignment.Left;
                    }
                    if (isDisplay && DrawMethod != null)
                    {
                        if (originalHAlign == HorizontalAlignment.Center)
                            valign = VerticalAlignment.Center;
                        else if (originalHAlign == HorizontalAlignment.Left)
                            valign = VerticalAlignment.Bottom;
                        else
                            valign = VerticalAlignment.Top;
                    }
                }
                else if (textOrientation == TextOrientation.TextVerticalFlipped)
                {
                    if (originalVAlign == VerticalAlignment.Center)
                    {
                        format.Alignment = StringAlignment.Center;
                        halign = HorizontalAlignment.Center;
                    }
                    else if (originalVAlign == VerticalAlignment.Top)
                    {
                        format.Alignment = isRTL ? StringAlignment.Near : StringAlignment.Far;
                        halign = HorizontalAlignment.Right;
                    }
                    else
                    {
                        format.Alignment = isRTL ? StringAlignment.Far : StringAlignment.Near;
                        halign = HorizontalAlignment.Left;
                    }
                    if (isDisplay && DrawMethod != null)
                    {
                        if (originalHAlign == HorizontalAlignment.Center)
                            valign = VerticalAlignment.Center;
                        else if (originalHAlign == HorizontalAlignment.Left)
                            valign = VerticalAlignment.Top;
                        else
                            valign = VerticalAlignment.Bottom;
                    }
                }
                else if (halign == HorizontalAlignment.Center)
                    format.Alignment = StringAlignment.Center;
                else if (halign == HorizontalAlignment.Right)
                    format.Alignment = isRTL ? StringAlignment.Near : StringAlignment.Far;
                else
                    format.Alignment = isRTL ? StringAlignment.Far : StringAlignment.Near;

                format.HotkeyPrefix = hotkeyPrefix;
                format.Trimming = stringTrim;
                if (!wordWrap)
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                // Format alignment is reset to Near and line alignment to Center for measuring,
                // replacing the values chosen above; the rewritten halign and valign still reach
                // the GDI flags.
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                int flags = GetTextFormatFlagsEx(multiline, wordWrap, hotkeyPrefix, halign, valign, stringTrim, isRTL);

                // Top-down text drops the indent when centered and gets at least one font height
                // of room; its size comes from the column loop below.
                if (textOrientation == TextOrientation.TextTopDown || textOrientation == TextOrientation.TextTopDownRTL)
                {
                    if (valign == VerticalAlignment.Center)
                        textIndent = 0;
                    float minFontHeight = font.GetHeight(g);
                    if (rectangle.Height < minFontHeight)
                        rectangle.Height = minFontHeight;
                }
                else
                {
                    float widthForCalculate = 0;
                    float heightForCalculate = 0;
                    int lengthForMeasure;
                    switch (textOrientation)
                    {
                        case TextOrientation.TextHorizontal:
                        case TextOrientation.TextHorizontalFlipped:
                        case TextOrientation.TextRotateCustom:
                            // Horizontal text drops the indent when centered, and loses topSpace +
                            // bottomSpace in height but keeps at least one font height. Wrapping
                            // bounds only the width, minus the indent; no trimming leaves both
                            // limits unbounded. Trimming bounds both, except that bottom-aligned,
                            // single-line, unwrapped text keeps an unbounded height.
                            if (halign == HorizontalAlignment.Center)
                                textIndent = 0;
                            rectangle.Height -= topSpace + bottomSpace;
                            float fontHeight = font.GetHeight(g);
                            if (rectangle.Height < fontHeight)
                                rectangle.Height = fontHeight;
                            if (wordWrap)
                            {
                                widthForCalculate = rectangle.Width - textIndent;
                                heightForCalculate = float.MaxValue;
                            }
                            else if (stringTrim == StringTrimming.None)
                            {
                                widthForCalculate = float.MaxValue;
                                heightForCalculate = float.MaxValue;
                            }
                            else
                            {
                                widthForCalculate = rectangle.Width - textIndent;
                                if (valign == VerticalAlignment.Bottom && stringTrim != StringTrimming.None && !multiline && !wordWrap)
                                    heightForCalculate = float.MaxValue;
                                else
                                    heightForCalculate = rectangle.Height;
                            }
                            break;
                        case TextOrientation.TextVertical:
                        case TextOrientation.TextVerticalFlipped:
                            // Vertical text follows the same rules with the rectangle's height and
                            // width swapped.
                            if (valign == VerticalAlignment.Center)
                                textIndent = 0;
                            rectangle.Width -= topSpace + bottomSpace;
                            if (rectangle.Width < font.Height)
                                rectangle.Width = font.Height;
                            if (wordWrap)
                            {
                                widthForCalculate = rectangle.Height - textIndent;
                                heightForCalculate = float.MaxValue;
                            }
                            else if (stringTrim == StringTrimming.None)
                            {
                                widthForCalculate = float.MaxValue;
                                heightForCalculate = float.MaxValue;
                            }
                            else
                            {
                                widthForCalculate = rectangle.Height - textIndent;
                                if (valign == VerticalAlignment.Bottom && stringTrim != StringTrimming.None && !multiline && !wordWrap)
                                    heightForCalculate = float.MaxValue;
                                else
                                    heightForCalculate = rectangle.Width;
                            }
                            break;
                    }
                    // A trailing CR LF is excluded unless KeepNewline is set. Multi-line text
                    // without a final line feed gets one appended and is measured in full.
                    lengthForMeasure = s.Length;
                    if (!args.KeepNewline && s.EndsWith("\r\n"))
                        lengthForMeasure -= 2;
                    if (lengthForMeasure == 0)
                        return textSize;
                    if (s.IndexOf("\n") != -1 && !s.EndsWith("\n"))
                    {
                        s += "\n";
                        lengthForMeasure = s.Length;
                    }

                    // GDI path: limits at or beyond int.MaxValue are clamped. The indent is added
                    // to the width and the added space to the height, and axes are swapped for
                    // vertical text; the method returns here, so the switch below adds nothing
                    // more.
                    if (isDisplay && MeasureSizeMethod != null)
                    {
                        int width = widthForCalculate - int.MaxValue >= 0 ? int.MaxValue : (int)Math.Ceiling((double)widthForCalculate);
                        int height = heightForCalculate - int.MaxValue >= 0 ? int.MaxValue : (int)Math.Ceiling((double)heightForCalculate);
                        textSize = (Size)MeasureSizeMethod.Invoke(null, new object[] { g, s, font, new Size(width, height), flags });
                        textSize.Width += textIndent;
                        textSize.Height += topSpace + bottomSpace;
                        if (textOrientation == TextOrientation.TextVertical || textOrientation == TextOrientation.TextVerticalFlipped)
                            textSize = new SizeF(textSize.Height, textSize.Width);
                        return textSize;
                    }

                    // GDI+ path: one repeating tab stop, as in DrawTextCore.
                    float tabAdvance = (float)Math.Ceiling((double)g.MeasureString("\t", font).Width);
                    format.SetTabStops(0, new float[] { tabAdvance });
                    RectangleF layoutRect = new RectangleF(rectangle.X, rectangle.Y, widthForCalculate, heightForCalculate);
                    string measureText = s.Substring(0, lengthForMeasure);
                    // With wrapLongText, text over 8192 characters is broken into lines by
                    // WrapLongText and measured with NoWrap, since the breaks are already in the
                    // text.
                    if (wrapLongText && wordWrap && measureText.Length > MaxTextLength)
                    {
                        measureText = WrapLongText(g, measureText, layoutRect, font, format);
                        format.FormatFlags |= StringFormatFlags.NoWrap;
                    }
                    // With fitWidth, the text is first measured in a layout one unit wide with
                    // NoClip, so wrapping breaks at every opportunity and the width reflects the
                    // widest piece that cannot be split. The layout width is widened to at least
                    // that.
                    if (wordWrap && fitWidth)
                    {
                        StringFormat noClipFormat = new StringFormat(format);
                        noClipFormat.FormatFlags = StringFormatFlags.NoClip;
                        textSize = g.MeasureString(measureText, font, new SizeF(1, layoutRect.Height), noClipFormat);
                        layoutRect.Width = Math.Max(textSize.Width, layoutRect.Width);
                    }
                    textSize = g.MeasureString(measureText, font, layoutRect.Size, format);
                    // AdjustLineHeight subtracts the gap 2·h("A") - h("A" CR LF "A"), with a floor
                    // of zero. Heights 15 and 28 remove 2.
                    if (args.AdjustLineHeight)
                    {
                        float lineGap = Math.Max(0f, g.MeasureString("A", font, layoutRect.Size, format).Height * 2 - g.MeasureString("A\r\nA", font, layoutRect.Size, format).Height);
                        textSize.Height -= lineGap;
                    }
                }

                // Horizontal text gets the indent in width and the added space in height. Vertical
                // text swaps axes first, then gets the indent in height and the space in width.
                switch (textOrientation)
                {
                    case TextOrientation.TextHorizontal:
                    case TextOrientation.TextHorizontalFlipped:
                    case TextOrientation.TextRotateCustom:
                        textSize.Width += textIndent;
                        textSize.Height += topSpace + bottomSpace;
                        break;
                    case TextOrientation.TextVertical:
                    case TextOrientation.TextVerticalFlipped:
                        textSize = new SizeF(textSize.Height, textSize.Width);
                        textSize.Height += textIndent;
                        textSize.Width += topSpace + bottomSpace;
                        break;
                    case TextOrientation.TextTopDown:
                    case TextOrientation.TextTopDownRTL:
                        // Column simulation as in MeasureGdiString's top-down branch: finished
                        // column widths plus the current widest unit give the width, and the
                        // tallest column gives the height.
                        float maxwidth = 0;
                        float maxheight = 0;
                        float lineHeight = 0;
                        float sumwidth = 0;
                        float columnWidth = 0;
                        SizeF charSize = new SizeF(0, 0);
                        bool hitnewline;
                        bool skipNext = false;
                        int linex_length = s.Length;
                        for (int ixv = 0; ixv < linex_length; ixv++)
                        {
                            if (skipNext)
                            {
                                skipNext = false;
                                continue;
                            }

                            hitnewline = ixv <= s.Length - 1 && s[ixv] == '\n';

                            if (!hitnewline)
                            {
                                string line;
                                if (hotkeyPrefix != HotkeyPrefix.None && ixv < linex_length - 1 && s[ixv] == '&')
                                {
                                    line = "" + s[ixv] + s[ixv + 1];
                                    skipNext = true;
                                }
                                else
                                    line = s[ixv].ToString(CultureInfo.InvariantCulture);

                                if (line == "\r")
                                    continue;

                                if (isDisplay && MeasureSizeMethod != null)
                                {
                                    Size measured = (Size)MeasureSizeMethod.Invoke(null, new object[] { g, line, font, new Size(int.MaxValue, int.MaxValue), flags });
                                    charSize = new SizeF(measured.Width, measured.Height);
                                }
                                else
                                {
                                    charSize = g.MeasureString(line, font);
                                }
                                maxwidth = Math.Max(maxwidth, charSize.Width);
                                maxheight = Math.Max(maxheight, charSize.Height);
                            }

                            columnWidth = Math.Max(charSize.Width, columnWidth);

                            if (wordWrap || hitnewline)
                            {
                                if (!hitnewline)
                                    lineHeight = Math.Max(lineHeight, charSize.Height);
                                if (ixv != 0)
                                {
                                    if (hitnewline || lineHeight + charSize.Height >= rectangle.Height)
                                    {
                                        sumwidth += columnWidth;
                                        if (hitnewline)
                                        {
                                            maxwidth = 0;
                                            lineHeight = 0;
                                        }
                                        else
                                        {
                                            maxwidth = charSize.Width;
                                            lineHeight = charSize.Height;
                                        }
                                        columnWidth = 0;
                                    }
                                    else
                                    {
                                        lineHeight += charSize.Height;
                                    }
                                    maxheight = Math.Max(maxheight, lineHeight);
                                }
                            }
                            else if (ixv != 0)
                            {
                                maxheight += charSize.Height;
                            }
                        }
                        textSize = new SizeF(maxwidth + sumwidth, maxheight);
                        break;
                }
                format.Dispose();
            }
            return textSize;
        }

        /// <summary>
        /// Rebuilds text as lines that each fit the width. Each step measures up to 8192 characters
        /// into a box one and a half font lines tall with LineLimit, so charsFitted counts the
        /// characters of the first line only. Those characters are appended with their own CR and
        /// LF removed, followed by CR LF, and the rest is processed the same way. Each step takes
        /// at least one character, so the loop always ends; the format's flags are restored
        /// afterwards.
        /// </summary>
        private static string WrapLongText(Graphics g, string text, RectangleF rectangle, Font font, StringFormat format)
        {
            StringBuilder result = new StringBuilder();
            int charsFitted = 0;
            int linesFilled = 0;
            StringFormatFlags savedFlags = format.FormatFlags;
            format.FormatFlags |= StringFormatFlags.LineLimit;
            string part = null;
            do
            {
                part = text.Length > MaxTextLength ? text.Substring(0, MaxTextLength) : text;
                g.MeasureString(part, font, new SizeF(rectangle.Width, font.Height * 3 / 2), format, out charsFitted, out linesFilled);
                if (charsFitted <= 0)
                    charsFitted = 1;
                part = text.Substring(0, charsFitted);
                result.Append(part.Replace("\r", "").Replace("\n", ""));
                if (charsFitted < text.Length)
                {
                    result.Append("\r\n");
                    text = text.Substring(charsFitted, text.Length - charsFitted);
                }
                else
                {
                    text = null;
                }
            } while (text != null);
            format.FormatFlags = savedFlags;
            return result.ToString(0, result.Length);
        }

        /// <summary>
        /// Selects a new ToHfont handle into the HDC, reads the text metrics and selects the
        /// previous font back. It then deletes the handle returned by that second SelectObject,
        /// which is the one created here, and releases the HDC before returning.
        /// </summary>
        internal static NativeGdi.NativeTextMetrics GetLogFont(Graphics g, Font font)
        {
            IntPtr hdc = g.GetHdc();
            IntPtr oldFont = NativeGdi.SelectObject(hdc, font.ToHfont());
            NativeGdi.NativeTextMetrics metrics;
            metrics = new NativeGdi.NativeTextMetrics();
            NativeGdi.GetTextMetrics(hdc, ref metrics);
            oldFont = NativeGdi.SelectObject(hdc, oldFont);
            NativeGdi.DeleteObject(oldFont);
            g.ReleaseHdc(hdc);
            return metrics;
        }

        /// <summary>
        /// Scales the family's design-unit metrics to the font's line height, with factor =
        /// GetHeight / line spacing. Line spacing 2000, ascent 1600, descent 400, em 1800 and
        /// height 20 give factor 0.01, ascent 16, descent 4, em 18, external leading 0 and internal
        /// leading 2.
        /// </summary>
        internal static FontMetrics GetFontMetrics(Graphics g, Font font)
        {
            FontStyle style = font.Style;
            FontFamily family = font.FontFamily;
            FontMetrics metrics;
            metrics = new FontMetrics();
            metrics.Height = font.GetHeight(g);
            float factor = metrics.Height / family.GetLineSpacing(style);
            metrics.Ascent = family.GetCellAscent(style) * factor;
            metrics.Descent = family.GetCellDescent(style) * factor;
            metrics.EmHeight = family.GetEmHeight(style) * factor;
            metrics.ExternalLeading = metrics.Height - metrics.Ascent - metrics.Descent;
            metrics.InternalLeading = metrics.Ascent + metrics.Descent - metrics.EmHeight;
            return metrics;
        }

        /// <summary>
        /// Cell descent scaled by line height over line spacing, the same conversion GetFontMetrics
        /// uses.
        /// </summary>
        private static float GetDescent(Graphics g, Font font)
        {
            FontStyle style = font.Style;
            FontFamily family = font.FontFamily;
            return family.GetCellDescent(style) * font.GetHeight(g) / family.GetLineSpacing(style);
        }

        /// <summary>
        /// Cell ascent scaled the same way.
        /// </summary>
        private static float GetAscent(Graphics g, Font font)
        {
            FontStyle style = font.Style;
            FontFamily family = font.FontFamily;
            return family.GetCellAscent(style) * font.GetHeight(g) / family.GetLineSpacing(style);
        }

        /// <summary>
        /// Default AddingSpace for a font: an em height of 12 gives 12 / 8 = 1.5, rounded up to 2.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static int GetDefaultAddingSpace(Graphics g, Font f)
        {
            return (int)Math.Ceiling((double)(GetEmHeight(g, f) / AddingSpaceDivisor));
        }

        /// <summary>
        /// Em height in the same scaled units; GetDefaultAddingSpace builds on it.
        /// </summary>
        internal static float GetEmHeight(Graphics g, Font font)
        {
            FontStyle style = font.Style;
            FontFamily family = font.FontFamily;
            return family.GetEmHeight(style) * font.GetHeight(g) / family.GetLineSpacing(style);
        }

        /// <summary>
        /// Ascent plus descent minus em height, scaled like the other metrics.
        /// </summary>
        private static float GetInternalLeading(Graphics g, Font font)
        {
            FontStyle style = font.Style;
            FontFamily family = font.FontFamily;
            return (family.GetCellAscent(style) + family.GetCellDescent(style) - family.GetEmHeight(style)) * font.GetHeight(g) / family.GetLineSpacing(style);
        }

        /// <summary>
        /// Line spacing minus ascent and descent, scaled the same way.
        /// </summary>
        private static float GetExternalLeading(Graphics g, Font font)
        {
            FontStyle style = font.Style;
            FontFamily family = font.FontFamily;
            return (family.GetLineSpacing(style) - family.GetCellAscent(style) - family.GetCellDescent(style)) * font.GetHeight(g) / family.GetLineSpacing(style);
        }

        /// <summary>
        /// Packs the parameters into DrawTextArgs and delegates to Draw(DrawTextArgs); settings not
        /// named here stay as the new args object has them.
        /// </summary>
        public static void Draw(Graphics g, string s, Font font, Color foreColor, RectangleF rectangle, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, bool multiline, HotkeyPrefix hotkeyPrefix, StringTrimming stringTrim, int drawRectHeight, bool adjust, double rotationAngle, int textIndent, bool isRTL)
        {
            Draw(new DrawTextArgs(g, s, font, foreColor, rectangle)
            {
                HorizontalAlignment = halign,
                VerticalAlignment = valign,
                TextOrientation = textOrientation,
                WordWrap = wordWrap,
                Multiline = multiline,
                HotkeyPrefix = hotkeyPrefix,
                StringTrimming = stringTrim,
                DrawRectHeight = drawRectHeight,
                IsReady = adjust,
                RotationAngle = rotationAngle,
                TextIndent = textIndent,
                RightToLeft = isRTL
            });
        }

        /// <summary>
        /// Trimming or wrapping with no justified or distributed alignment leads to IsTrimmed, and
        /// text that overflows its trimmed axis goes to DrawTrimmed. Otherwise justified,
        /// distributed, top-down and custom-angle text goes to DrawByChar, and the rest to
        /// DrawPlain. IsTrimmed answers false whenever wrapping is on, so wrapped text always takes
        /// the later routes.
        /// </summary>
        public static void Draw(DrawTextArgs args)
        {
            TextOrientation textOrientation = args.TextOrientation;
            HorizontalAlignment halign = args.HorizontalAlignment;
            VerticalAlignment valign = args.VerticalAlignment;
            StringTrimming stringTrim = args.StringTrimming;
            bool wordWrap = args.WordWrap;
            bool trimmed = (stringTrim != StringTrimming.None || wordWrap)
                && (halign != HorizontalAlignment.Justify && halign != HorizontalAlignment.Distributed
                    && valign != VerticalAlignment.Justify && valign != VerticalAlignment.Distributed)
                && IsTrimmed(args);
            if (trimmed)
            {
                DrawTrimmed(args);
                return;
            }
            if (halign == HorizontalAlignment.Justify || halign == HorizontalAlignment.Distributed
                || valign == VerticalAlignment.Justify || valign == VerticalAlignment.Distributed
                || textOrientation == TextOrientation.TextTopDown || textOrientation == TextOrientation.TextTopDownRTL
                || textOrientation == TextOrientation.TextRotateCustom)
            {
                DrawByChar(false, args);
                return;
            }
            DrawPlain(args);
        }

        /// <summary>
        /// Builds DrawTextArgs from the parameters and measures through Measure(DrawTextArgs).
        /// </summary>
        public static SizeF Measure(Graphics g, string s, Font font, Color foreColor, RectangleF rectangle, HorizontalAlignment halign, VerticalAlignment valign, TextOrientation textOrientation, bool wordWrap, bool multiline, HotkeyPrefix hotkeyPrefix, StringTrimming stringTrim, int drawRectHeight, bool adjust, double rotationAngle, int textIndent)
        {
            DrawTextArgs args = new DrawTextArgs(g, s, font, foreColor, rectangle)
            {
                HorizontalAlignment = halign,
                VerticalAlignment = valign,
                TextOrientation = textOrientation,
                WordWrap = wordWrap,
                Multiline = multiline,
                HotkeyPrefix = hotkeyPrefix,
                StringTrimming = stringTrim,
                RotationAngle = rotationAngle,
                TextIndent = textIndent
            };
            return Measure(args);
        }

        /// <summary>
        /// Negative rectangle sizes are clamped to zero and written back before routing. Trimmed
        /// text is measured as plain text, the layout cases go to DrawByChar in measure mode, and
        /// everything else is measured as plain text. Each route goes through MeasurePreferred with
        /// long-text wrapping and width fitting on.
        /// </summary>
        public static SizeF Measure(DrawTextArgs args)
        {
            TextOrientation textOrientation = args.TextOrientation;
            HorizontalAlignment halign = args.HorizontalAlignment;
            VerticalAlignment valign = args.VerticalAlignment;
            StringTrimming stringTrim = args.StringTrimming;
            RectangleF rectangle = args.Rectangle;
            rectangle.Width = Math.Max(0f, rectangle.Width);
            rectangle.Height = Math.Max(0f, rectangle.Height);
            args.Rectangle = rectangle;
            bool trimmed = stringTrim != StringTrimming.None && IsTrimmed(args);
            if (trimmed)
                return MeasurePreferred(MeasureMode.Text, args, true, true, true);
            if (halign == HorizontalAlignment.Justify || halign == HorizontalAlignment.Distributed
                || valign == VerticalAlignment.Justify || valign == VerticalAlignment.Distributed
                || textOrientation == TextOrientation.TextTopDown || textOrientation == TextOrientation.TextTopDownRTL
                || textOrientation == TextOrientation.TextRotateCustom)
                return MeasurePreferred(MeasureMode.Layout, args, true, true, true);
            return MeasurePreferred(MeasureMode.Text, args, true, true, true);
        }

        /// <summary>
        /// Text mode measures with MeasurePlain and Layout mode with DrawByChar. Any other value
        /// falls back to MeasurePlain, and toMeasure only matters for Layout.
        /// </summary>
        private static SizeF MeasureCore(MeasureMode mode, DrawTextArgs args, bool toMeasure, bool wrapLongText, bool fitWidth)
        {
            switch (mode)
            {
                case MeasureMode.Text:
                    return MeasurePlain(args, wrapLongText, fitWidth);
                case MeasureMode.Layout:
                    return DrawByChar(toMeasure, args);
                default:
                    return MeasurePlain(args, wrapLongText, fitWidth);
            }
        }

        /// <summary>
        /// Returns the first measurement when there is no preferred-size direction, or when the
        /// text cannot rewrap: no wrapping, and in layout mode no justified or distributed
        /// alignment. Otherwise it searches by halving. Column narrows the width as far as the
        /// height still fits; Row lowers the height as far as the width still fits, staying above
        /// the starting rectangle size. args.Rectangle is changed in place during the search.
        /// </summary>
        private static SizeF MeasurePreferred(MeasureMode mode, DrawTextArgs args, bool toMeasure, bool wrapLongText, bool fitWidth)
        {
            SizeF size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
            if (args.GetPreferredSizeDirection == default(PreferredSizeDirection))
                return size;
            if (mode == MeasureMode.Layout)
            {
                if (args.HorizontalAlignment != HorizontalAlignment.Distributed && args.HorizontalAlignment != HorizontalAlignment.Justify
                    && args.VerticalAlignment != VerticalAlignment.Distributed && args.VerticalAlignment != VerticalAlignment.Justify
                    && !args.WordWrap)
                    return size;
            }
            else if (mode == MeasureMode.Text && !args.WordWrap)
                return size;

            // min and max bound the search; the starting size is the floor the search keeps above.
            int minWidth = (int)args.Rectangle.Width;
            int minHeight = (int)args.Rectangle.Height;
            int maxWidth = minWidth;
            int maxHeight = minHeight;
            int originalWidth = (int)args.Rectangle.Width;
            int originalHeight = (int)args.Rectangle.Height;
            int step = 0;
            bool converged = false;
            bool isHorizontal = args.TextOrientation == TextOrientation.TextHorizontal || args.TextOrientation == TextOrientation.TextHorizontalFlipped;
            bool isVertical = args.TextOrientation == TextOrientation.TextVertical || args.TextOrientation == TextOrientation.TextVerticalFlipped;
            bool isTopDown = args.TextOrientation == TextOrientation.TextTopDown || args.TextOrientation == TextOrientation.TextTopDownRTL;
            if (args.GetPreferredSizeDirection == PreferredSizeDirection.Column && (isHorizontal || isVertical || isTopDown))
            {
                // Column: text taller than the rectangle is first measured with unbounded width,
                // and the width becomes that result plus one. The loop halves the gap to minWidth
                // while the height fits, and on overshoot steps back up by half the remaining gap.
                // For 100 × 40 with text 60 tall at width 100 and unbounded width 300, widths go
                // 301, 201, 151, 126; if 126 is 45 tall, minWidth becomes 126 and the width rises
                // to 138.
                if (size.Height > args.Rectangle.Height)
                {
                    args.Rectangle.Width = int.MaxValue;
                    size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                    args.Rectangle.Width = size.Width + 1;
                }
                step = 2;
                while (size.Height < args.Rectangle.Height && step > 1)
                {
                    maxWidth = (int)args.Rectangle.Width;
                    if (maxWidth - minWidth > 1)
                    {
                        args.Rectangle.Width -= (maxWidth - minWidth) / 2;
                        size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                        if (size.Height < args.Rectangle.Height && size.Width >= originalWidth)
                            continue;
                    }
                    if (size.Height > args.Rectangle.Height)
                    {
                        do
                        {
                            minWidth = (int)args.Rectangle.Width;
                            if (maxWidth - minWidth <= 1)
                            {
                                // When the bounds are one unit apart, the width is set one above
                                // minWidth and measured again; step then becomes 0 and the loop
                                // ends.
                                converged = true;
                                break;
                            }
                            args.Rectangle.Width += (maxWidth - minWidth) / 2;
                            size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                        } while (size.Height > args.Rectangle.Height);
                    }
                    maxWidth = (int)args.Rectangle.Width;
                    step = maxWidth - minWidth;
                    if (converged)
                    {
                        args.Rectangle.Width += 1;
                        size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                    }
                }
            }
            else if (args.GetPreferredSizeDirection == PreferredSizeDirection.Row && (isHorizontal || isVertical || isTopDown))
            {
                // Row mirrors Column with width and height swapped, except that after the
                // unbounded pass the height is set to the result without adding one.
                if (size.Width > args.Rectangle.Width)
                {
                    args.Rectangle.Height = int.MaxValue;
                    size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                    args.Rectangle.Height = size.Height;
                }
                step = 2;
                while (size.Width < args.Rectangle.Width && step > 1)
                {
                    maxHeight = (int)args.Rectangle.Height;
                    if (maxHeight - minHeight > 1)
                    {
                        args.Rectangle.Height -= (maxHeight - minHeight) / 2;
                        size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                        if (size.Width < args.Rectangle.Width && size.Height >= originalHeight)
                            continue;
                    }
                    if (size.Width > args.Rectangle.Width)
                    {
                        do
                        {
                            minHeight = (int)args.Rectangle.Height;
                            if (maxHeight - minHeight <= 1)
                            {
                                converged = true;
                                break;
                            }
                            args.Rectangle.Height += (maxHeight - minHeight) / 2;
                            size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                        } while (size.Width > args.Rectangle.Width);
                    }
                    maxHeight = (int)args.Rectangle.Height;
                    step = maxHeight - minHeight;
                    if (converged)
                    {
                        args.Rectangle.Height += 1;
                        size = MeasureCore(mode, args, toMeasure, wrapLongText, fitWidth);
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// Returns true if Uniscribe itemizes any run of the string with either of the two flags
        /// tested here. A failure in the native call also counts as complex. The item buffer is
        /// sized at one item per character plus the terminating item and freed in every case.
        /// </summary>
        public static bool IsComplexString(string s)
        {
            bool isComplex = false;
            if (s != null && s != string.Empty)
            {
                ScriptNative.ScriptAnalysis control;
                control = new ScriptNative.ScriptAnalysis();
                ScriptNative.ScriptControl state;
                state = new ScriptNative.ScriptControl();
                int itemCount = 0;
                IntPtr items = IntPtr.Zero;
                try
                {
                    // Room for one item per character plus one; ScriptItemize writes the number of
                    // items it produced to itemCount.
                    items = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ScriptNative.ScriptItem)) * (s.Length + 1));
                    ScriptNative.ScriptItemize(s, s.Length, s.Length, ref control, ref state, items, ref itemCount);
                    // Items are read one structure at a time by advancing a 64-bit address by the
                    // structure size.
                    long address = items.ToInt64();
                    for (int i = 0; i < itemCount; i++)
                    {
                        IntPtr itemPtr = new IntPtr(address);
                        ScriptNative.ScriptItem item = (ScriptNative.ScriptItem)Marshal.PtrToStructure(itemPtr, typeof(ScriptNative.ScriptItem));
                        // The first item flagged right-to-left in either field ends the scan.
                        if (item.analysis.IsRightToLeft || item.analysis.IsLayoutRightToLeft)
                        {
                            isComplex = true;
                            break;
                        }
                        address += Marshal.SizeOf(typeof(ScriptNative.ScriptItem));
                    }
                }
                catch
                {
                    isComplex = true;
                }
                finally
                {
                    Marshal.FreeHGlobal(items);
                }
            }
            return isComplex;
        }

        /// <summary>
        /// Saved graphics state for temporarily disabling clipping
        /// </summary>
        private class SavedClipState
        {
            /// <summary>
            /// The clip captured before it was reset, the translation removed from the transform,
            /// and the state saved with neither in place.
            /// </summary>
            private Region clipRegion;
            private float originX;
            private float originY;
            private GraphicsState savedState;

            public Region ClipRegion { get { return clipRegion; } }
            public float OriginX { get { return originX; } }
            public float OriginY { get { return originY; } }
            public GraphicsState SavedState { get { return savedState; } }

            public SavedClipState(GraphicsState state, Region clip, float x, float y)
            {
                savedState = state;
                clipRegion = clip;
                originX = x;
                originY = y;
            }
        }

        /// <summary>
        /// Font measurements in the units of Font.GetHeight for the given Graphics, filled by
        /// GetFontMetrics.
        /// </summary>
        internal struct FontMetrics
        {
            public float Height;
            public float Ascent;
            public float Descent;
            public float InternalLeading;
            public float ExternalLeading;
            public float EmHeight;
        }

        /// <summary>
        /// Selects the measuring path in MeasureCore: Text uses MeasurePlain and Layout uses
        /// DrawByChar.
        /// </summary>
        internal enum MeasureMode
        {
            Text = 0,
            Layout = 1,
        }

        #endregion

    }
}
