/*
 * Blurs bitmaps, builds coloured glows and composites images by working directly on locked 32-bit
 * ARGB pixel memory. In that memory each pixel is four bytes in blue, green, red, alpha order, so
 * offset 3 of a pixel is its alpha. CreateGlow pads the image, blurs its alpha with three box
 * passes whose widths come from GetBoxSizes, and then stamps that alpha onto a solid colour
 * through CopyAlphaWithOpacity. Each blur pass runs horizontally into a scratch bitmap and then
 * vertically back into the first one, so both bitmaps must stay locked for the whole pass.
 */
using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// Every method takes and returns System.Drawing bitmaps; callers own and dispose the bitmaps that
/// come back.
/// </summary>
internal static class ImageEffects
{
    private const int BytesPerPixel = 4;
    /// <summary>
    /// Returns a new bitmap in which fully transparent pixels take the given colour and every other
    /// pixel keeps its colour bytes but gets alpha 0.
    /// </summary>
    public static unsafe Bitmap ReplaceTransparentWithColor(Bitmap source, Color color)
    {
        var width = source.Width;
        var height = source.Height;
        // The clone is edited in place, so the caller's source bitmap is never written to.
        Bitmap bitmap = (Bitmap)source.
                Clone();
        var bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        var stride = bitmapData.Stride;
        var scan0 = bitmapData.Scan0;
        var pixels = (byte*)(void*)scan0;
        // Starting at byte 3 and stepping by 4 visits only alpha bytes. At 32 bits per pixel a row
        // is width*4 bytes, so stride*height covers every pixel.
        for (var i = 3; i < stride * height; i += 4)
        {
            if (pixels[i] == 0)
            {
                pixels[i] = color.A;
                // Red sits just below alpha and blue lowest, which is why the colour is written in
                // the order R, G, B going down from i.
                pixels[i - 1] = color.R;
                pixels[i - 2] = color.G;
                pixels[i - 3] = color.B;
            }
            else
            {
                pixels[i] = 0;
            }
        }
        bitmap.UnlockBits(bitmapData);
        return bitmap;
    }

    /// <summary>
    /// Draws the overlay onto a copy of the source at the given position, then puts back the
    /// source's alpha. The overlay can change colours but never the copy's transparency.
    /// </summary>
    public static Bitmap DrawImageAt(Bitmap source, double x, double y, Bitmap overlay)
    {
        var width = source.Width;
        var height = source.Height;
        Bitmap bitmap = (Bitmap)source.Clone();

        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.DrawImage(overlay, (float)x, (float)y, overlay.Width, overlay.Height);
        }

        // Drawing can change alpha where the overlay lands, so the source's alpha bytes are copied
        // over the result unscaled.
        var sourceData = source.LockBits(new Rectangle(0, 0, width, height),
            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        var resultData = bitmap.LockBits(new Rectangle(0, 0, width, height),
            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        CopyAlphaWithOpacity(sourceData, resultData, 0, 0, width, height, 1.0);
        source.UnlockBits(sourceData);
        bitmap.UnlockBits(resultData);
        return bitmap;
    }

    /// <summary>
    /// Returns a bitmap padded by padding pixels on each side that holds a blurred halo of the
    /// source's alpha in glowColor. With a fully transparent glowColor it returns the padded source
    /// blurred on all four channels instead.
    /// </summary>
    public static Bitmap CreateGlow(Bitmap source, Color glowColor, int blurRadius, int padding, float factor)
    {
        var transparentGlow = glowColor.A == 0;
        var horizontalResolution = source.HorizontalResolution;
        var verticalResolution = source.VerticalResolution;
        // Nothing to draw and nothing to blur: the caller gets the very same instance back, not a
        // copy, and must not dispose it twice.
        if (transparentGlow && blurRadius <= 0)
        {
            return source;
        }
        var width = source.Width;
        var height = source.Height;
        var paddedWidth = width + 2 * padding;
        var paddedHeight = height + 2 * padding;
        // The padding gives the blur room to spread past the source's edges. For example, a 10x10
        // source with padding 4 becomes an 18x18 canvas with the image drawn at (4, 4).
        Bitmap padded = new Bitmap(paddedWidth, paddedHeight);
        padded.SetResolution(horizontalResolution, verticalResolution);
        using (var graphics = Graphics.FromImage(padded))
        {
            graphics.DrawImageUnscaled(source, padding, padding);
        }
        // On this path padded is returned and stays undisposed, so it belongs to the caller.
        if (transparentGlow)
        {
            ApplyBoxBlur(padded, blurRadius, 0, 3);
            return padded;
        }
        var paddedData = padded.LockBits(new Rectangle(0, 0, paddedWidth, paddedHeight),
            ImageLockMode.ReadWrite,
            PixelFormat.Format32bppArgb);
        // glow first serves as the scratch buffer for the alpha blur. The blurred result ends up
        // back in paddedData.
        Bitmap glow = new Bitmap(paddedWidth, paddedHeight);
        glow.SetResolution(horizontalResolution, verticalResolution);
        var glowData = glow.LockBits(new Rectangle(0, 0, paddedWidth, paddedHeight),
            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        var boxSizes = GetBoxSizes(blurRadius, 3);
        // Each box size is odd, so (size - 1) / 2 gives the half-width. A size of 5 gives radius
        // 2.
        BoxBlurAlpha(paddedData, glowData, paddedWidth, paddedHeight, (boxSizes[0] - 1) / 2);
        BoxBlurAlpha(paddedData, glowData, paddedWidth, paddedHeight, (boxSizes[1] - 1) / 2);
        BoxBlurAlpha(paddedData, glowData, paddedWidth, paddedHeight, (boxSizes[2] - 1) / 2);
        glow.UnlockBits(glowData);
        // Clearing overwrites the scratch data with the solid glow colour, which is why glow is
        // unlocked first and then locked again.
        using (var graphics2 = Graphics.FromImage(glow))
        {
            graphics2.Clear(glowColor);
        }
        glowData = glow.LockBits(new Rectangle(0, 0, paddedWidth, paddedHeight),
            ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        // The multiplier maps glowColor.A onto 0..1, with A of 255 giving 1.0. A half-transparent
        // glow colour therefore halves every blurred alpha.
        CopyAlphaWithOpacity(paddedData, glowData, 0, 0, paddedWidth, paddedHeight, 0.00392156862745098 * glowColor.A);
        glow.UnlockBits(glowData);
        padded.UnlockBits(paddedData);
        // Only padded is disposed here. The returned glow belongs to the caller.
        padded.Dispose();
        return glow;
    }

    /// <summary>
    /// Blurs the bitmap in place over the byte channels firstChannel through lastChannel, where 0
    /// is blue and 3 is alpha, using three box passes sized for radius.
    /// </summary>
    public static void ApplyBoxBlur(Bitmap bitmap, int radius, int firstChannel = 0, int lastChannel = 3)
    {
        // The clone is only scratch space for the horizontal passes and is disposed before
        // returning.
        var buffer = bitmap.Clone() as Bitmap;
        var bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        var bufferData = buffer.LockBits(new Rectangle(0, 0, buffer.Width, buffer.Height),
            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        var boxSizes = GetBoxSizes(radius, 3);
        BoxBlurChannels(bitmapData, bufferData, bitmap.Width, bitmap.Height, (boxSizes[0] - 1) / 2, firstChannel, lastChannel);
        BoxBlurChannels(bitmapData, bufferData, bitmap.Width, bitmap.Height, (boxSizes[1] - 1) / 2, firstChannel, lastChannel);
        BoxBlurChannels(bitmapData, bufferData, bitmap.Width, bitmap.Height, (boxSizes[2] - 1) / 2, firstChannel, lastChannel);
        bitmap.UnlockBits(bitmapData);
        buffer.UnlockBits(bufferData);
        buffer.Dispose();
    }

    /// <summary>
    /// Writes each source alpha, multiplied by opacity, into the matching target alpha and leaves
    /// the target's colour bytes unchanged.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe void CopyAlphaWithOpacity(BitmapData source, BitmapData target, int left, int top,
        int width, int height,
        double opacity)
    {
        // Only the source stride advances both pointers, so both bitmaps must have the same width
        // and format.
        var stride = source.Stride;
        var sourcePixels = (byte*)(void*)source.Scan0 + top * stride + left * 4;
        var targetPixels = (byte*)(void*)target.Scan0 + top * stride + left * 4;
        // Opacity 1.0 skips the multiply-and-round and copies alpha bytes exactly.
        if (opacity == 1.0)
        {
            var row = top;
            var endRow = top + height;
            while (row < endRow)
            {
                var index = (left << 4) + 3;
                var endIndex = index + width * 4;
                while (index < endIndex)
                {
                    targetPixels[index] = sourcePixels[index];
                    index += 4;
                }
                sourcePixels += stride;
                targetPixels += stride;
                row++;
            }
            return;
        }
        var row2 = top;
        var endRow2 = top + height;
        while (row2 < endRow2)
        {
            var index2 = (left << 4) + 3;
            var endIndex2 = index2 + width * 4;
            while (index2 < endIndex2)
            {
                // Rounding away from zero sends halves upward, so alpha 255 at opacity 0.5 gives
                // 127.5, which becomes 128.
                targetPixels[index2] = (byte)System.Math.Round(sourcePixels[index2] * opacity, System.MidpointRounding.AwayFromZero);
                index2 += 4;
            }
            sourcePixels += stride;
            targetPixels += stride;
            row2++;
        }
    }

    /// <summary>
    /// Runs one box blur of half-width radius: rows go from source into buffer, then columns go
    /// from buffer back into source, so the final result lands in source. Pixels beyond an edge
    /// count as copies of the edge pixel. Results are truncated by integer division: a window sum
    /// of 10 over 3 pixels gives 3.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    private static unsafe void BoxBlurChannels(BitmapData source, BitmapData buffer, int width, int height, int radius, int firstChannel = 0, int lastChannel = 3)
    {
        // A radius below 1 leaves both bitmaps untouched. Boxes 1 wide give no blur here.
        if (radius < 1)
        {
            return;
        }
        var pixels = (byte*)(void*)source.Scan0;
        var bufferPixels = (byte*)(void*)buffer.Scan0;
        // Each output is the sum of windowSize neighbouring values divided by windowSize. The sum
        // is slid along the row, adding the entering value and removing the leaving one.
        var windowSize = 2 * radius + 1;
        var sums = new int[4];
        var firstValues = new int[4];
        var lastValues = new int[4];
        var stride = source.Stride;
        for (var y = 0; y < height; y++)
        {
            var index = y * stride;
            var trailing = index;
            var leading = index + radius * 4;
            for (var ch = firstChannel; ch <= lastChannel; ch++)
            {
                firstValues[ch] = pixels[index + ch];
                lastValues[ch] = pixels[index + (width - 1) * 4 + ch];
                // The left edge counts radius + 1 times here. Each step of the next loop removes
                // one copy, so for x = 0 the window holds radius copies of the edge plus pixels 0
                // through radius.
                sums[ch] = (radius + 1) * firstValues[ch];
            }
            for (var k = 0; k < radius; k++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    // When radius reaches past a narrow row, the right-edge value stands in for
                    // the missing pixels.
                    sums[ch] += k < width ? pixels[index + k * 4 + ch] : lastValues[ch];
                }
            }
            for (var x = 0; x <= radius && x < width; x++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    // Near the left edge the pixel leaving the window is always a clamped copy of
                    // the first pixel, so firstValues is subtracted instead of a real trailing
                    // pixel.
                    sums[ch] += (x + radius < width ? pixels[leading + ch] : lastValues[ch]) - firstValues[ch];
                    bufferPixels[index + ch] = (byte)(sums[ch] / windowSize);
                }
                leading += 4;
                index += 4;
            }
            // This middle loop only runs when width > 2 * radius + 1. The edge loops also cover
            // narrower images.
            for (var x = radius + 1; x < width - radius; x++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    sums[ch] += pixels[leading + ch] - pixels[trailing + ch];
                    bufferPixels[index + ch] = (byte)(sums[ch] / windowSize);
                }
                trailing += 4;
                leading += 4;
                index += 4;
            }
            // Starting at the larger of the two bounds keeps columns that the left-edge loop
            // already wrote from being written again. For width 3 and radius 2 the start is max(1,
            // 3) = 3, so this loop does nothing.
            for (var x = System.Math.Max(width - radius, radius + 1); x < width; x++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    sums[ch] += lastValues[ch] - pixels[trailing + ch];
                    bufferPixels[index + ch] = (byte)(sums[ch] / windowSize);
                }
                trailing += 4;
                index += 4;
            }
        }
        // The vertical pass reads the row-blurred buffer and moves one stride per pixel instead of
        // 4 bytes.
        stride = buffer.Stride;
        for (var x = 0; x < width; x++)
        {
            var index = x * 4;
            var trailing = index;
            var leading = index + radius * stride;
            for (var ch = firstChannel; ch <= lastChannel; ch++)
            {
                firstValues[ch] = bufferPixels[index + ch];
                lastValues[ch] = bufferPixels[index + (height - 1) * stride + ch];
                sums[ch] = (radius + 1) * firstValues[ch];
            }
            for (var k = 0; k < radius; k++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    sums[ch] += k < height ? bufferPixels[index + k * stride + ch] : lastValues[ch];
                }
            }
            for (var y = 0; y <= radius && y < height; y++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    sums[ch] += (y + radius < height ? bufferPixels[leading + ch] : lastValues[ch]) - firstValues[ch];
                    // Writing back into source completes the pass. The next call, or the caller,
                    // reads the blurred data from there.
                    pixels[index + ch] = (byte)(sums[ch] / windowSize);
                }
                leading += stride;
                index += stride;
            }
            for (var y = radius + 1; y < height - radius; y++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    sums[ch] += bufferPixels[leading + ch] - bufferPixels[trailing + ch];
                    pixels[index + ch] = (byte)(sums[ch] / windowSize);
                }
                trailing += stride;
                leading += stride;
                index += stride;
            }
            for (var y = System.Math.Max(height - radius, radius + 1); y < height; y++)
            {
                for (var ch = firstChannel; ch <= lastChannel; ch++)
                {
                    sums[ch] += lastValues[ch] - bufferPixels[trailing + ch];
                    pixels[index + ch] = (byte)(sums[ch] / windowSize);
                }
                trailing += stride;
                index += stride;
            }
        }
    }

    /// <summary>
    /// Same two-direction sliding box blur as BoxBlurChannels, but only on alpha. It rounds to the
    /// nearest value instead of truncating, and a radius of 0 simply copies alpha through buffer
    /// back into source.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    private static unsafe void BoxBlurAlpha(BitmapData source, BitmapData buffer, int width, int height,
        int radius)
    {
        var pixels = (byte*)(void*)source.Scan0;
        var bufferPixels = (byte*)(void*)buffer.Scan0;
        // Multiplying by the reciprocal replaces division. For radius 2 the factor is 1/5, so a
        // sum of 12 gives 2.4, which rounds to 2.
        var factor = 1.0 / (2 * radius + 1);
        var stride = source.Stride;
        for (var y = 0; y < height; y++)
        {
            var index = y * stride;
            var trailing = index;
            var leading = index + radius * 4;
            int firstValue = pixels[index + 3];
            int lastValue = pixels[index + (width - 1) * 4 + 3];
            var sum = (radius + 1) * firstValue;
            for (var k = 0; k < radius; k++)
            {
                sum += pixels[index + k * 4 + 3];
            }
            for (var x = 0; x <= radius; x++)
            {
                sum += pixels[leading + 3] - firstValue;
                bufferPixels[index + 3] = (byte)System.Math.Round(sum * factor,
                    System.MidpointRounding.AwayFromZero);
                leading += 4;
                index += 4;
            }
            for (var x = radius + 1; x < width - radius; x++)
            {
                sum += pixels[leading + 3] - pixels[trailing + 3];
                bufferPixels[index + 3] = (byte)System.Math.Round(sum * factor,
                    System.MidpointRounding.AwayFromZero);
                trailing += 4;
                leading += 4;
                index += 4;
            }
            // Right-edge pixels add the clamped last value in place of pixels past the end of the
            // row.
            for (var x = width - radius; x < width; x++)
            {
                sum += lastValue - pixels[trailing + 3];
                bufferPixels[index + 3] = (byte)System.Math.Round(sum * factor,
                    System.MidpointRounding.AwayFromZero);
                trailing += 4;
                index += 4;
            }
        }
        stride = buffer.Stride;
        // Columns are blurred from buffer back into source, so after the call the blurred alpha is
        // in source and buffer holds only intermediate values.
        for (var x = 0; x < width; x++)
        {
            var index = x * 4;
            var trailing = index;
            var leading = index + radius * stride;
            int firstValue = bufferPixels[index + 3];
            int lastValue = bufferPixels[index + (height - 1) * stride + 3];
            var sum = (radius + 1) * firstValue;
            for (var k = 0; k < radius; k++)
            {
                sum += bufferPixels[index + k * stride + 3];
            }
            for (var y = 0; y <= radius; y++)
            {
                sum += bufferPixels[leading + 3] - firstValue;
                pixels[index + 3] = (byte)System.Math.Round(sum * factor,System.MidpointRounding.AwayFromZero);
                leading += stride;
                index += stride;
            }
            for (var y = radius + 1; y < height - radius; y++)
            {
                sum += bufferPixels[leading + 3] - bufferPixels[trailing + 3];
                pixels[index + 3] = (byte)System.Math.Round(sum * factor,System.MidpointRounding.AwayFromZero);
                trailing += stride;
                leading += stride;
                index += stride;
            }
            for (var y = height - radius; y < height; y++)
            {
                sum += lastValue - bufferPixels[trailing + 3];
                pixels[index + 3] = (byte)System.Math.Round(sum * factor,
                    System.MidpointRounding.AwayFromZero);
                trailing += stride;
                index += stride;
            }
        }
    }

    /// <summary>
    /// Picks count odd box widths whose repeated box blurs together give a spread close to a
    /// Gaussian with the given sigma. The list holds lowerWidth boxes first and then boxes two
    /// wider.
    /// </summary>
    private static int[] GetBoxSizes(double sigma, int count)
    {
        // The parameter is reused to hold 6·sigma². For sigma 3 that is 54, so the ideal width is
        // sqrt(54/3 + 1) ≈ 4.36, which floors to 4 and is then made odd as 3.
        sigma = 6.0 * sigma * sigma;
        var idealWidth = System.Math.Sqrt(sigma / count + 1.0);
        var lowerWidth = (int)System.Math.Floor(idealWidth);
        if (lowerWidth % 2 == 0)
        {
            lowerWidth--;
        }
        var upperWidth = lowerWidth + 2;
        // This solves for how many of the narrower boxes to use. For sigma 3 it gives (54 − 27 −
        // 36 − 9) / −16 = 1.125, so one box of 3 and two of 5, which means radii 1, 2 and 2.
        var idealCount = (sigma - count * lowerWidth * lowerWidth -
                    4 * count * lowerWidth - 3 * count) / (-4 * lowerWidth - 4);
        // Math.Round without a mode rounds halves to the even neighbour.
        var lowerCount = (int)System.Math.Round(idealCount);
        var sizes = new int[count];
        for (var i = 0; i < count; i++)
        {
            // With sigma 0 all boxes are width 1, so every radius is 0 and BoxBlurChannels returns
            // without blurring.
            sizes[i] = i < lowerCount ? lowerWidth : upperWidth;
        }
        return sizes;
    }
}
