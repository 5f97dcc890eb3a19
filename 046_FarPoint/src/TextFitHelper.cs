using System;
using System.Drawing;
using System.Drawing.Text;
using FarPoint.Win;

/// <summary>
/// Computes a font size at which text fits a cell by measuring at the current font, scaling by the
/// bounds-to-text ratio and refining with up to 10 re-measurements.
/// </summary>
internal class TextFitHelper
{
    /// <summary>
    /// Sizes at or below this are treated as too small to refine; such results are reported as 1.
    /// </summary>
    const float c_fMinFontSize = 1.9f;

    public static bool FitText(
        Graphics graphics, Font font, string text, RectangleF bounds, out float autoFitFontSize,
        HorizontalAlignment horizontalAlignment,
        VerticalAlignment verticalAlignment,
        TextOrientation orientation, double angle, bool multiline, int padding, bool rightToLeft)
    {
        // A maxLineCount of -1 is passed through to the measurement unchanged.
        return FitTextWithMaxLines(graphics, font, text, bounds, out autoFitFontSize,
            horizontalAlignment, verticalAlignment, orientation, angle, multiline,
            padding, rightToLeft, -1);
    }

    public static bool FitTextWithMaxLines(
        Graphics graphics, Font font, string text, RectangleF bounds, out float autoFitFontSize,
        HorizontalAlignment horizontalAlignment,
        VerticalAlignment verticalAlignment,
        TextOrientation orientation, double angle, bool multiline, int padding, bool rightToLeft, int maxLineCount)
    {
        // Stays -1 when the function returns early because padding leaves no room.
        autoFitFontSize = -1f;

        if (orientation == TextOrientation.TextVertical || orientation == TextOrientation.TextVerticalFlipped
            || orientation == TextOrientation.TextTopDown || orientation == TextOrientation.TextTopDownRTL)
        {
            #region Downwards or Upwards
            // Vertical text runs along the height, so padding is taken from the height here and
            // only the height ratio decides whether the text fits.
            if (bounds.Height <= padding)
                return false;

            //Adjust text rectangle bounds to the padding
            bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height - padding);

            //Measure the text by the current font
            var textSize = Measure(graphics, font, text, bounds, horizontalAlignment, verticalAlignment,
                orientation, angle, maxLineCount, rightToLeft);

            //Compare height of the rectangle text bounds
            //and height of the text to calculate scaling factor
            float scaleFactor = bounds.Height / textSize.Height;

            //Initialize the returned current font size
            autoFitFontSize = font.Size * scaleFactor;

            //When the text is too large
            if (scaleFactor < 1f)
            {
                // Returns true only when shrinking was needed; autoFitFontSize is otherwise the
                // scaled-up size and is not applied.
                autoFitFontSize = DoAutoFit(
                    graphics, font, text, bounds, font.Size * scaleFactor, horizontalAlignment, verticalAlignment, orientation, angle,
                    rightToLeft, maxLineCount);
            }

            return (scaleFactor < 1f);
            #endregion
        }
        else if (orientation == TextOrientation.TextHorizontal)
        {
            #region Standard
            // Horizontal text can overflow in either direction, so the smaller of the two ratios
            // drives the shrink.
            if (bounds.Width <= padding)
                return false;

            //Adjust text rectangle bounds to the padding
            bounds = new RectangleF(bounds.X, bounds.Y,
                bounds.Width > padding ? bounds.Width - padding : 1f, bounds.Height);

            //Measure the text by the current font
            var textSize = Measure(graphics, font, text, bounds, horizontalAlignment, verticalAlignment,
                orientation, angle, maxLineCount, rightToLeft);

            //Initialize the returned current font size
            autoFitFontSize = font.Size;

            //Compare height of the rectangle text bounds with the height of the text to calculate scaling factor
            float scaleFactorH = bounds.Height / textSize.Height;
            //Compare width of the rectangle text bounds with the width of the text to calculate scaling factor
            float scaleFactorW = bounds.Width / textSize.Width;

            // Example: bounds 100x20, text 200x30 gives H=0.67 and W=0.5, so the width branch runs
            // with a start size of font.Size*0.5.
            if (scaleFactorH < scaleFactorW && scaleFactorH < 1f)
            {
                //The height of the text is larger than the width
                autoFitFontSize = DoAutoFit(
                    graphics, font, text, bounds, font.Size * scaleFactorH, horizontalAlignment, verticalAlignment, orientation, angle,
                    rightToLeft, maxLineCount);
                return true;
            }
            else if (scaleFactorW < 1f)
            {
                //The height of the text is less than the width
                //The width of the text is larger than the rectangle width 
                autoFitFontSize = autoFitFontSize = DoAutoFit(
                    graphics, font, text, bounds, font.Size * scaleFactorW, horizontalAlignment, verticalAlignment, orientation, angle,
                    rightToLeft, maxLineCount);
                return true;
            }
            // Text already fits, so autoFitFontSize keeps the original font size.
            return false;
            #endregion
        }
        else
        {
            #region Others
            // Rotated text is judged by width alone.
            if (bounds.Width <= padding)
                return false;
            //Adjust text rectangle bounds to the padding
            bounds = new RectangleF(bounds.X, bounds.Y,
                bounds.Width > padding ? bounds.Width - padding : 1f, bounds.Height);

            //Measure the text by the current font
            var textSize = Measure(graphics, font, text, bounds, horizontalAlignment, verticalAlignment,
                orientation, angle, maxLineCount, rightToLeft);

            //Compare width of the rectangle text bounds with the width of the text to calculate scaling factor
            float scaleFactor = bounds.Width / textSize.Width;

            if (scaleFactor < 1f)
            {
                autoFitFontSize = DoAutoFit(
                    graphics, font, text, bounds, font.Size * scaleFactor, horizontalAlignment, verticalAlignment, orientation, angle,
                    rightToLeft, maxLineCount);
            }

            return (scaleFactor < 1f);
            #endregion
        }
    }

    static SizeF Measure(Graphics graphics, Font font, string text, RectangleF bounds,
        HorizontalAlignment horizontalAlignment,
        VerticalAlignment verticalAlignment,
        TextOrientation orientation, double angle,
        int maxLineCount,
        bool rightToLeft)
    {
        // Measurement is done in a rectangle at the origin, so only the size of bounds matters,
        // not its position.
        var dtArgs = new FarPoint.Win.Text.DrawTextArgs(graphics, text, font, Color.Empty, new RectangleF(0f, 0f, bounds.Width, bounds.Height),maxLineCount)
        {
            HorizontalAlignment = horizontalAlignment,
            VerticalAlignment = verticalAlignment,
            TextOrientation = orientation,
            RotationAngle = angle,
            RightToLeft = rightToLeft
        };

        return FarPoint.Win.Text.TextHelper.Measure(dtArgs);
    }


    /// <summary>
    /// Starts from the estimated size and keeps shrinking while the measured width still exceeds
    /// the bounds; the loop is capped at 10 passes.
    /// </summary>
    static float DoAutoFit(
        Graphics graphics, Font font, string text, RectangleF bounds, float startSize,
        HorizontalAlignment horizontalAlignment,
        VerticalAlignment verticalAlignment,
        TextOrientation orientation, double angle, bool rightToLeft,
        int maxLineCount)
    {
        float autoFitSize = startSize;
        // This font is disposed before it is replaced and again at the end, so every font created
        // here is released.
        var newFont = new Font(font.FontFamily, autoFitSize, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        var textSize = Measure(graphics, newFont, text, bounds, 
            horizontalAlignment, verticalAlignment, orientation, angle,
            maxLineCount, rightToLeft);

        // Only width is rechecked, even for orientations whose first estimate came from height.
        bool checkLarge = textSize.Width > bounds.Width;
        int autoFitCount = 0;

        int currentMaxLineCount = maxLineCount;
        if (newFont.Size > c_fMinFontSize)
        {
            //Adjust the text size to fit
            //Limit the number of auto fits at maximum 10 so that it has not produced an infinite loop
            while (checkLarge && autoFitCount < 10 && newFont.Size > c_fMinFontSize)
            {
                autoFitSize = GetAdjustSize(newFont.Size, bounds, textSize, autoFitCount, orientation, angle);

                //When the adjustment size is too small, 
                //the rectangle text bounds is compared to the text bounds to calculate the new scale factor
                if (autoFitSize < c_fMinFontSize)
                {
                    // Returns 1 instead of a size below the minimum.
                    autoFitSize = 1f; //Set to a minimum size
                    checkLarge = false; //Exit the while loop
                }
                else
                {
                    //When the current size is not too small, 
                    //Adjust size to compare the text bounds and the rectangle text bounds again
                    newFont.Dispose();
                    newFont = new Font(font.FontFamily, autoFitSize, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                    // Lines allowed scale with the font, e.g. 3 lines at 12pt shrunk to 6pt allows
                    // ceil(3*6/12)=2 lines... ceil(1.5)=2.
                    currentMaxLineCount = (int)Math.Ceiling((maxLineCount * autoFitSize / font.Size));
                    textSize = Measure(graphics, newFont, text, bounds,
                        horizontalAlignment, verticalAlignment, orientation, angle,
                        currentMaxLineCount, rightToLeft);
                    checkLarge = textSize.Width > bounds.Width;
                }
                autoFitCount++;
            }
        }
        else
        {
            autoFitSize = 1f; //Set to a minimum size
        }

        if(newFont!=null) newFont.Dispose();

        return autoFitSize;
    }

    /// <summary>
    /// Each pass shrinks a little more than the plain ratio: the ratio factor is 1, 0.99, 0.98 ...
    /// per pass, so repeated passes keep moving toward a fit.
    /// </summary>
    static float GetAdjustSize(float currentFontSize,
        RectangleF textRectangle, SizeF textSize,
        int autoFitCount, TextOrientation orientation, double angle)
    {
        float adjustFontSize;
        float scaleWidth = textRectangle.Width / textSize.Width;
        float scaleHeightH = textRectangle.Height / textSize.Height;
        float defaultSize = -1f;

        float fAdjustRatio = 1f - autoFitCount / (float)100;
        if (orientation == TextOrientation.TextHorizontal)
        {
            // For a positive angle the size is also multiplied by |sin(angle)|; e.g. 30 degrees
            // halves it. Zero or negative angles use 1.
            double sin = (angle > 0d) ? Math.Sin(angle * (Math.PI / 180d)) : 1d;
            if (scaleHeightH < scaleWidth && scaleHeightH < 1f)
            {
                defaultSize = currentFontSize * scaleHeightH * fAdjustRatio * (float)(Math.Abs(sin));
            }
            else if (scaleWidth < 1f)
            {
                defaultSize = currentFontSize * scaleWidth * fAdjustRatio * (float)(Math.Abs(sin));
            }
        }
        else
        {
            defaultSize = currentFontSize * scaleWidth * fAdjustRatio;
        }

        // Sizes under the minimum collapse to 1, which DoAutoFit treats as the end of the loop.
        adjustFontSize = (defaultSize >= c_fMinFontSize) ? defaultSize : 1f;
        return adjustFontSize;
    }
}
