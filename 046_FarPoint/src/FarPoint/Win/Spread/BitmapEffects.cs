/*
 * Produces GDI+ bitmap effects by editing locked 32bpp ARGB pixel buffers, where each pixel is
 * four bytes in blue, green, red, alpha order. MaskWithColor swaps a shape's transparent and
 * opaque areas. OverlayImage draws one image on another but keeps the base image's alpha. AddGlow
 * pads an image, blurs it and fills the result with one color. Blurs approximate a Gaussian with
 * three box passes sized by GetBoxesForGaussian; each pass runs horizontally from one buffer into
 * a second and vertically back, so the result ends in the first buffer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FarPoint.Win.Spread
{
    static class BitmapEffects
    {
        /// <summary>
        /// Byte size of one Format32bppArgb pixel; the alpha byte sits at offset 3 of each pixel.
        /// </summary>
        const int BytesPerPixel = 4;

        /// <summary>
        /// Returns a copy in which each pixel with alpha 0 becomes sColor and every other pixel is
        /// made fully transparent with its color bytes kept, turning the shape into a colored
        /// silhouette of its background. The input bitmap is not modified.
        /// </summary>
        public static Bitmap MaskWithColor(Bitmap inputImage, Color sColor)
        {
            int width = inputImage.Width;
            int height = inputImage.Height; 
            
            Bitmap cloneImage = (Bitmap)inputImage.Clone(); 
            
            // Locking as Format32bppArgb gives four bytes per pixel whatever the bitmap's stored
            // format, which the fixed byte offsets below rely on.
            BitmapData iData = cloneImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb); 
            
            int bitDepth = iData.Stride; 
            
            IntPtr iPtr = iData.Scan0; 
            
            unsafe
            {
                byte* ptrIn = (byte*)iPtr;
                // i walks the alpha byte of each pixel (offset 3, then every 4 bytes) across
                // stride × height bytes, so i - 1, i - 2 and i - 3 are red, green and blue.
                for (int i = 3; i < bitDepth * height; i += BytesPerPixel)
                {
                    if (ptrIn[i] == 0)
                    {
                        ptrIn[i] = sColor.A;
                        ptrIn[i - 1] = sColor.R;
                        ptrIn[i - 2] = sColor.G;
                        ptrIn[i - 3] = sColor.B;
                    }
                    else
                    {
                        // Only alpha is cleared; the old color bytes stay but are invisible.
                        ptrIn[i] = 0;
                    }
                }
            }
            
            cloneImage.UnlockBits(iData); 
            
            return cloneImage;
        }

        /// <summary>
        /// Returns a copy of inputImg with target drawn at (x, y) at its own pixel size, then puts
        /// inputImg's alpha back onto the copy. Color comes from the drawing, but alpha comes from
        /// inputImg, so transparent areas of inputImg stay transparent even where target covers
        /// them.
        /// </summary>
        public static Bitmap OverlayImage(Bitmap inputImg, double x, double y, Bitmap target)
        {
            int width = inputImg.Width;
            int height = inputImg.Height;
            Bitmap outputBitmap = (Bitmap)inputImg.Clone(); 
            using (Graphics gp = Graphics.FromImage(outputBitmap)) 
            {
                gp.DrawImage(target, (float)x, (float)y, target.Width, target.Height);
            }
            
            BitmapData inputData = inputImg.LockBits(new Rectangle(0, 0, width, height),
                    ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            
            BitmapData outputData = outputBitmap.LockBits(new Rectangle(0, 0, width, height),
                    ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // Factor 1 copies alpha bytes unchanged over the whole image. Both locks share size
            // and format, which CopyAlphaChannel needs because it addresses both buffers with one
            // stride.
            CopyAlphaChannel(inputData, outputData, 0, 0, width, height, 1);
            inputImg.UnlockBits(inputData); 
            outputBitmap.UnlockBits(outputData); 
            return outputBitmap;
        }

        /// <summary>
        /// Builds a glow: a bitmap enlarged by w pixels on every side, filled with sColor and given
        /// the Gaussian-blurred alpha of inputImage scaled by sColor.A / 255. With a fully
        /// transparent sColor, it instead blurs all four channels of the padded image. If iradius
        /// is also not positive, it returns inputImage itself rather than a copy. iradius is the
        /// strength passed to GetBoxesForGaussian, not a pixel radius.
        /// </summary>
        public static Bitmap AddGlow(Bitmap inputImage, Color sColor, int iradius, int w, float reserved)
        {
            bool bblack = (0 == sColor.A); 
            float horizontalResolution = inputImage.HorizontalResolution; 
            float verticalResolution = inputImage.VerticalResolution; 
            if (bblack && (iradius <= 0))
                return inputImage; 
            int width = inputImage.Width;
            int height = inputImage.Height; 
            
            // Example: a 100 × 40 image with w = 5 gives a 110 × 50 canvas with the original drawn
            // at (5, 5), leaving margin for the blur to spread into.
            int wShadowSize = width + 2 * w; 
            int hShadowSize = height + 2 * w; 
            
            Bitmap shadowedImage = new Bitmap(wShadowSize, hShadowSize); 
            shadowedImage.SetResolution(horizontalResolution, verticalResolution);
            
            using (Graphics gp = Graphics.FromImage(shadowedImage))
            {
                gp.DrawImageUnscaled(inputImage, w, w);
            }


            if (bblack) 
            {
                // With a transparent color, the padded image's own colors and alpha are blurred in
                // place and returned.
                BoxBlur(shadowedImage, iradius);

                return shadowedImage as Bitmap;
            }
            // shadowData stays locked through all three blur passes and the final alpha copy.
            BitmapData shadowData = shadowedImage.LockBits(new Rectangle(0, 0, wShadowSize, hShadowSize), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            
            Bitmap cloneImage = new Bitmap(wShadowSize, hShadowSize);  
            cloneImage.SetResolution(horizontalResolution, verticalResolution); 
            
            BitmapData clonedData = cloneImage.LockBits(new Rectangle(0, 0, wShadowSize, hShadowSize), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            
            // Each BoxBlurAlpha call blurs shadowData's alpha into clonedData horizontally and
            // back into shadowData vertically. The three passes therefore compound in shadowData,
            // and clonedData is only scratch. Example: iradius 3 gives sizes 3, 5, 5, hence radii
            // 1, 2, 2.
            int[] boxes = GetBoxesForGaussian(iradius, 3); 
            BoxBlurAlpha(shadowData, clonedData, wShadowSize, hShadowSize, (boxes[0] - 1) / 2);
            BoxBlurAlpha(shadowData, clonedData, wShadowSize, hShadowSize, (boxes[1] - 1) / 2);
            BoxBlurAlpha(shadowData, clonedData, wShadowSize, hShadowSize, (boxes[2] - 1) / 2);
            
            // The bitmap must be unlocked before a Graphics can clear it.
            cloneImage.UnlockBits(clonedData);
            
            using (Graphics gp = Graphics.FromImage(cloneImage))
            {
                // Clear paints every pixel with sColor, alpha included; that alpha is overwritten
                // next.
                gp.Clear(sColor); 
            }
            
            clonedData = cloneImage.LockBits(new Rectangle(0, 0, wShadowSize, hShadowSize), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // Writes blurred alpha × sColor.A / 255 into the colored bitmap. Example: sColor.A 128
            // and blurred alpha 200 give about 100.4, stored as 100.
            CopyAlphaChannel(shadowData, clonedData, 0, 0, wShadowSize, hShadowSize, 1.0 / 255 * sColor.A); 
            
            cloneImage.UnlockBits(clonedData);
            shadowedImage.UnlockBits(shadowData); 
            
            // Only the padded working image is disposed; the returned bitmap and inputImage stay
            // with the caller.
            shadowedImage.Dispose(); 
            return cloneImage; 
        }

        /// <summary>
        /// Blurs inputImage in place with three box passes approximating a Gaussian of strength
        /// iradius. startChannel and endChannel are inclusive byte offsets within a pixel, from 0
        /// (blue) to 3 (alpha), so the defaults blur all four channels. The clone is scratch space
        /// of the same size; each pass goes horizontally into it and vertically back into
        /// inputImage.
        /// </summary>
        public static void BoxBlur(Bitmap inputImage, int iradius, int startChannel = 0, int endChannel = 3)
        {
            Bitmap inputCloned = inputImage.Clone() as Bitmap;
            BitmapData yfData = inputImage.LockBits(new Rectangle(0, 0, inputImage.Width, inputImage.Height),
                            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb); 
            BitmapData yfData2 = inputCloned.LockBits(new Rectangle(0, 0, inputCloned.Width, inputCloned.Height),
                            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // Example: iradius 1 gives sizes 1, 1, 3. The first two passes get radius 0 and return
            // at once, so only the last pass blurs, with radius 1.
            int[] boxes = GetBoxesForGaussian(iradius, 3); 
            BoxBlurChannels(yfData, yfData2, inputImage.Width, inputImage.Height, (boxes[0] - 1) / 2, startChannel,
                    endChannel);
            BoxBlurChannels(yfData, yfData2, inputImage.Width, inputImage.Height, (boxes[1] - 1) / 2, startChannel,
                    endChannel);
            BoxBlurChannels(yfData, yfData2, inputImage.Width, inputImage.Height, (boxes[2] - 1) / 2, startChannel,
                    endChannel);
            inputImage.UnlockBits(yfData); 
            inputCloned.UnlockBits(yfData2);
            inputCloned.Dispose(); 
        }

        /// <summary>
        /// Copies the alpha byte of each pixel in the width × height block at (x, y) from inputData
        /// to outputData, multiplied by a and rounded half away from zero. Color bytes of
        /// outputData are left as they are. Both buffers use inputData's stride, so they must share
        /// layout. Callers here pass a between 0 and 1, keeping each product within a byte.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal unsafe static void CopyAlphaChannel(BitmapData inputData, BitmapData outputData, int x, int y, int width,
                    int height,
                    double a)
        {
            int bitDepth = inputData.Stride; 
            byte* inputPtr = (byte*)inputData.Scan0 + y * bitDepth + x * 4;
            byte* outputPtr = (byte*)outputData.Scan0 + y * bitDepth + x * 4;
            // A factor of exactly 1 takes a plain byte copy, skipping the multiply and rounding
            // per pixel.
            if (a == 1)
            {
                for (int row = y, bottomExcludeRow = y + height; row < bottomExcludeRow; row++)
                {
                    int srcIndex = (x << 4) + 3;
                    for (int byteEndIndex = srcIndex + width * BytesPerPixel; srcIndex < byteEndIndex; srcIndex += BytesPerPixel)
                    {
                        outputPtr[srcIndex] = inputPtr[srcIndex];
                    }
                    // Rows advance by stride, not width × 4, so any row padding is stepped over.
                    inputPtr += bitDepth;
                    outputPtr += bitDepth;
                }
            }
            else
            {
                for (int row = y, bottomExcludeRow = y + height; row < bottomExcludeRow; row++)
                {
                    int srcIndex = (x << 4) + 3;
                    for (int byteEndIndex = srcIndex + width * BytesPerPixel; srcIndex < byteEndIndex; srcIndex += BytesPerPixel)
                    {
                        outputPtr[srcIndex] = (byte)Math.Round(inputPtr[srcIndex] * a, MidpointRounding.AwayFromZero);
                    }
                    inputPtr += bitDepth;
                    outputPtr += bitDepth;
                }
            }
        }


        /// <summary>
        /// Runs one box-blur pass over channels start to end inclusive. The horizontal pass reads
        /// iData and writes oData; the vertical pass reads oData and writes back to iData, so
        /// oData's old contents are discarded. A running sum per channel covers 2 × radius + 1
        /// pixels: each step adds the entering pixel and subtracts the leaving one, so the cost
        /// does not grow with radius. Pixels past an edge count as copies of the edge pixel, and
        /// averages are truncated by integer division.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe static void BoxBlurChannels(BitmapData iData, BitmapData oData, int width, int height,  int radius, int start = 0,
           int end = 3)
        {
            // A radius below 1 leaves both buffers untouched.
            if (radius < 1)
            {
                return;
            } 
            byte* inputPtr = (byte*)iData.Scan0;
            byte* outputPtr = (byte*)oData.Scan0; 


            int boxPixels = 2 * radius + 1; 
            // Indexed by channel byte offset 0 to 3, though only start to end are used. They hold
            // each line's window sum and its first and last pixels, which stand in for pixels past
            // either edge.
            int[] firstPixelsSum = new int[4]; 
            int[] firstPixelValue = new int[4];
            int[] lastPixelValue = new int[4];
            int byteWidth = iData.Stride; 
            for (int row = 0; row < height; row++)
            {

                int rowHead = row * byteWidth; 
                int leftEdgeHead = rowHead; 
                int rightEdgeHead = rowHead + radius * BytesPerPixel;
                int item; 
                for (item = start; item <= end; item++)
                {
                    firstPixelValue[item] = inputPtr[rowHead + item];
                    lastPixelValue[item] = inputPtr[rowHead + (width - 1) * BytesPerPixel + item];
                    // The sum starts as the window centered on position -1: radius + 1 copies of
                    // the first pixel, plus pixels 0 to radius - 1 added next. The first step
                    // below then yields the window for position 0.
                    firstPixelsSum[item] = (radius + 1) * firstPixelValue[item];
                }
                int index;
                int p;
                for (index = 0; index < radius; index++)
                {
                    for (p = start; p <= end; p++)
                    {
                        firstPixelsSum[p] += index < width ? inputPtr[rowHead + index * BytesPerPixel + p] : lastPixelValue[p];
                    }
                }

                int x = 0; 
                // Head of the row: at positions 0 to radius, the leaving pixel lies left of the
                // row, so the first pixel is subtracted. An entering pixel past the end is
                // replaced by the last pixel. Example: radius 1 and row 10, 20, 30: the start sum
                // is 2 × 10 + 10 = 30, position 0 gives (30 + 20 - 10) / 3 = 13, and position 1
                // gives (40 + 30 - 10) / 3 = 20.
                while (x <= radius && x < width)
                {
                    for (int y = start; y <= end; y++)
                    {
                        firstPixelsSum[y] += (x + radius < width ? inputPtr[rightEdgeHead + y] : lastPixelValue[y]) - firstPixelValue[y];
                        outputPtr[rowHead + y] = (byte)(firstPixelsSum[y] / boxPixels);
                    }
                    x++;
                    rightEdgeHead += BytesPerPixel; 
                    rowHead += BytesPerPixel; 
                } 
                // Middle: both window edges are inside the row, so the pixel at leftEdgeHead,
                // radius + 1 positions back, leaves and the pixel at rightEdgeHead enters.
                int bitmaphead = radius + 1;
                while (bitmaphead < width - radius)
                {
                    for (int z = start; z <= end; z++)
                    {
                        firstPixelsSum[z] += inputPtr[rightEdgeHead + z] - inputPtr[leftEdgeHead + z];
                        outputPtr[rowHead + z] = (byte)(firstPixelsSum[z] / boxPixels);
                    }
                    bitmaphead++;
                    leftEdgeHead += BytesPerPixel;
                    rightEdgeHead += BytesPerPixel;
                    rowHead += BytesPerPixel;
                }
                // Tail: the entering position is past the end, so the last pixel is added instead.
                // Starting no earlier than radius + 1 keeps narrow rows from writing head
                // positions twice.
                int newWidth = Math.Max(width - radius, radius + 1);
                while (newWidth < width)
                {
                    for (int t = start; t <= end; t++)
                    {
                        firstPixelsSum[t] += lastPixelValue[t] - inputPtr[leftEdgeHead + t];
                        outputPtr[rowHead + t] = (byte)(firstPixelsSum[t] / boxPixels);
                    }
                    newWidth++;
                    leftEdgeHead += BytesPerPixel;
                    rowHead += BytesPerPixel;
                }
            }


            // Vertical pass: row counts columns here. It repeats the head, middle and tail steps
            // down each column by stride, reading the horizontally blurred oData and writing into
            // iData.
            byteWidth = oData.Stride;
            for (int row = 0; row < width; row++)
            {
                int head = row * BytesPerPixel;
                int leftEdgeHead = head;
                int rightEdgeHead = head + radius * byteWidth; 
                int item;
                for (item = start; item <= end; item++)
                {
                    firstPixelValue[item] = outputPtr[head + item];
                    lastPixelValue[item] = outputPtr[head + (height - 1) * byteWidth + item];
                    firstPixelsSum[item] = (radius + 1) * firstPixelValue[item];
                }
                int p;
                int q;
                for (p = 0; p < radius; p++)
                {
                    for (q = start; q <= end; q++)
                    {
                        firstPixelsSum[q] += p < height ? outputPtr[head + p * byteWidth + q] : lastPixelValue[q];
                    }
                }
                int r = 0;
                while (r <= radius && r < height)
                {
                    for (int y = start; y <= end; y++)
                    {
                        firstPixelsSum[y] += (r + radius < height ? outputPtr[rightEdgeHead + y] : lastPixelValue[y]) - firstPixelValue[y];
                        inputPtr[head + y] = (byte)(firstPixelsSum[y] / boxPixels);
                    }
                    r++;
                    rightEdgeHead += byteWidth;
                    head += byteWidth;
                }
                int bitmapHead = radius + 1;
                while (bitmapHead < height - radius)
                {
                    for (int z = start; z <= end; z++)
                    {
                        firstPixelsSum[z] += outputPtr[rightEdgeHead + z] - outputPtr[leftEdgeHead + z];
                        inputPtr[head + z] = (byte)(firstPixelsSum[z] / boxPixels);
                    }
                    bitmapHead++;
                    leftEdgeHead += byteWidth;
                    rightEdgeHead += byteWidth;
                    head += byteWidth;
                }
                int newHeight = Math.Max(height - radius, radius + 1);
                while (newHeight < height)
                {
                    for (int t = start; t <= end; t++)
                    {
                        firstPixelsSum[t] += lastPixelValue[t] - outputPtr[leftEdgeHead + t];
                        inputPtr[head + t] = (byte)(firstPixelsSum[t] / boxPixels);
                    }
                    newHeight++;
                    leftEdgeHead += byteWidth;
                    head += byteWidth;
                }
            }
        }


        /// <summary>
        /// Same two-direction running-sum pass as BoxBlurChannels, limited to the alpha byte, with
        /// the result left in iData and color bytes untouched. Averages are multiplied by the
        /// reciprocal of the window size and rounded half away from zero, not truncated. With
        /// radius 1, a sum of 41 yields 14 where BoxBlurChannels gives 13. Radius 0 makes a plain
        /// copy.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe static void BoxBlurAlpha(BitmapData iData, BitmapData oData, int width, int height, int radius)
        {
            byte* inputPtr = (byte*)iData.Scan0; 
            byte* outputPtr = (byte*)oData.Scan0; 
            double boxPixels = 1.0 / (2 * radius + 1); 
            int firstPixelsum; 
            int firstPixelValue, lastPixelValue; 
            int byteWidth = iData.Stride; 
            for (int row = 0; row < height; row++)
            {
                int head = row * byteWidth; 
                int leftEdgeHead = head;
                int rightEdgeHead = head + radius * 4; 
                
                firstPixelValue = inputPtr[head + 3]; 

                lastPixelValue = inputPtr[head + (width - 1) * 4 + 3];
 
                // Start sum is the window for position -1, with the first pixel standing in for
                // the radius + 1 positions left of the row.
                firstPixelsum = (radius + 1) * firstPixelValue; 
                for (int col = 0; col < radius; col++)
                {

                    firstPixelsum += inputPtr[head + col * 4 + 3]; 
                }

                for (int col = 0; col <= radius; col++)
                {

                    firstPixelsum += inputPtr[rightEdgeHead + 3] - firstPixelValue;

                    outputPtr[head + 3] = (byte)Math.Round(firstPixelsum * boxPixels, MidpointRounding.AwayFromZero);
                    rightEdgeHead += 4; 
                    head += 4;
                }; 

                for (int col = radius + 1; col < width - radius; col++)
                {

                    firstPixelsum += inputPtr[rightEdgeHead + 3] - inputPtr[leftEdgeHead + 3];
                    outputPtr[head + 3] = (byte)Math.Round(firstPixelsum * boxPixels, MidpointRounding.AwayFromZero);
                    leftEdgeHead += 4;
                    rightEdgeHead += 4;
                    head += 4;
                }; 
                
                // Pixels past the right edge count as the row's last pixel.
                for (int col = width - radius; col < width; col++)
                {
                    firstPixelsum += lastPixelValue - inputPtr[leftEdgeHead + 3];
                    outputPtr[head + 3] = (byte)Math.Round((firstPixelsum * boxPixels), MidpointRounding.AwayFromZero);

                    leftEdgeHead += 4; 
                    head += 4; 
                }
            }

            byteWidth = oData.Stride;

            // Vertical pass: row counts columns, stepping by stride through the horizontally
            // blurred alpha.
            for (int row = 0; row < width; row++)
            {
                int head = row * 4;
                int leftEdgeHead = head; 
                int rightEdgeHead = head + radius * byteWidth;  

                firstPixelValue = outputPtr[head + 3];

                lastPixelValue = outputPtr[head + (height - 1) * byteWidth + 3];
              
                firstPixelsum = (radius + 1) * firstPixelValue; 
                for (int y = 0; y < radius; y++)
                {
                    firstPixelsum += outputPtr[head + y * byteWidth + 3];
                }
                
                for (int y = 0; y <= radius; y++)
                {

                    firstPixelsum += outputPtr[rightEdgeHead + 3] - firstPixelValue;

                    inputPtr[head + 3] = (byte)Math.Round(firstPixelsum * boxPixels, MidpointRounding.AwayFromZero);
                    rightEdgeHead += byteWidth;
                    head += byteWidth;
                }; 
                for (int y = radius + 1; y < height - radius; y++)
                {

                    firstPixelsum += outputPtr[rightEdgeHead + 3] - outputPtr[leftEdgeHead + 3];

                    inputPtr[head + 3] = (byte)Math.Round(firstPixelsum * boxPixels, MidpointRounding.AwayFromZero);
                    leftEdgeHead += byteWidth;
                    rightEdgeHead += byteWidth;
                    head += byteWidth;
                }; 

                for (int y = height - radius; y < height; y++)
                {
                    firstPixelsum += lastPixelValue - outputPtr[leftEdgeHead + 3];

                    inputPtr[head + 3] = (byte)Math.Round((firstPixelsum * boxPixels), MidpointRounding.AwayFromZero);
                    leftEdgeHead += byteWidth;
                    head += byteWidth;
                }
            }
        }

        /// <summary>
        /// Returns n odd box widths whose successive box blurs approximate a Gaussian of strength
        /// sigma. The ideal width is sqrt(6 × sigma² / n + 1), floored to an odd lower width, with
        /// the lower width plus 2 as the upper width. The count of lower widths is solved from the
        /// same 6 × sigma² term. Example: sigma 3 gives sqrt(19) ≈ 4.36, lower 3, upper 5, count
        /// (54 - 27 - 36 - 9) / -16 = 1.125 → 1, so sizes 3, 5, 5.
        /// </summary>
        private static int[] GetBoxesForGaussian(double sigma, int n)
        {
            sigma = 6.0 * sigma * sigma;
            double indian = Math.Sqrt((sigma / n) + 1);
            int y = (int)Math.Floor(indian);
            // Widths must be odd so each box has a center pixel, so an even floor drops to the odd
            // width below.
            if (y % 2 == 0)
            {
                --y;
            }
            int length = y + 2;
            double failPoint = (sigma - (n * y * y) - (4 * n * y) - (3 * n)) / ((-4 * y) - 4);
            // Math.Round rounds .5 to even by default. A count of n or more gives every box the
            // lower width: sigma 0 gives count 3, so sizes 1, 1, 1 and radius 0 throughout.
            int w = (int)Math.Round(failPoint);
            int[] sizes = new int[n];
            for (int i = 0; i < n; i++)
            {
                sizes[i] = i < w ? y : length;
            }
            return sizes;
        }
    }
}
