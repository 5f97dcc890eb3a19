/*
 * Hosts each control in a shown form, draws it into a bitmap and counts its distinct colors. A
 * control that draws only a flat rectangle fails the count, and one that throws while painting
 * fails the null check. ColorsPainted listens to Application.ThreadException while it runs,
 * because exceptions raised during DoEvents go there rather than to the test. The handler is
 * removed in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Win;
using Xunit;

/// <summary>
/// Needs a display: run under xvfb-run -a.
/// </summary>
public class ControlTests
{
    private static int ColorsPainted(Control control)
    {
        Exception failure = null;
        ThreadExceptionEventHandler handler = (s, e) => failure = e.Exception;
        Application.ThreadException += handler;
        try
        {
            using (Form form = new Form())
            {
                control.Size = new Size(160, 60);
                form.Controls.Add(control);
                form.Show();
                // Lets the pending create and paint messages run before the control is captured.
                Application.DoEvents();
                using (Bitmap bmp = new Bitmap(control.Width, control.Height))
                {
                    control.DrawToBitmap(bmp, new Rectangle(0, 0, control.Width, control.Height));
                    // Checked after DrawToBitmap, so a failure in either the first paint or the
                    // capture is caught.
                    Assert.Null(failure);
                    HashSet<int> colors = new HashSet<int>();
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        for (int y = 0; y < bmp.Height; y++)
                        {
                            colors.Add(bmp.GetPixel(x, y).ToArgb());
                        }
                    }
                    return colors.Count;
                }
            }
        }
        finally
        {
            Application.ThreadException -= handler;
        }
    }

    [Fact]
    public void BaseControlsCreateAndPaint()
    {
        Assert.True(ColorsPainted(new FpButton { Text = "OK" }) > 2);
        Assert.True(ColorsPainted(new FpCheckBox { Value = CheckValue.True }) > 2);
        Assert.True(ColorsPainted(new FpCombo { ButtonStyle = ButtonStyle.DropDown, Text = "One" }) > 2);
        // The slider is held only to more than one color, while the others must show more than
        // two.
        Assert.True(ColorsPainted(new FpSlider()) > 1);
        Assert.True(ColorsPainted(new FpProgress { Value = 50 }) > 2);
        Assert.True(ColorsPainted(new TabStrip()) > 2);
    }
}
