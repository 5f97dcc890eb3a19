/*
 * Panel that paints its own border after the base window procedure handles paint, erase-background
 * and non-client-paint messages, so the border lands on top of whatever the base painting
 * produced.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

internal class BorderedPanel : Panel
{
    private const int WM_PAINT = 0x000F;
    private const int WM_ERASEBKGND = 0x0014;
    private const int WM_NCPAINT = 0x0085;

    protected override void WndProc(ref Message message)
    {
        base.WndProc(ref message);
        if (((message.Msg == WM_NCPAINT) || (message.Msg == WM_ERASEBKGND)) || (message.Msg == WM_PAINT))
        {
            System.IntPtr hdc;
            hdc = ConverterRegistry.GetDCEx(message.HWnd, 1, 33);
            // A zero handle means no device context was obtained, so nothing is drawn and the
            // message result is left as the base set it.
            if (hdc != IntPtr.Zero)
            {
                using (Graphics graphics = Graphics.FromHdc(hdc))
                {
                    DrawBorder(graphics);
                }
                // The device context is released only after the Graphics built on it has been
                // disposed.
                message.Result = (IntPtr)1;
                ConverterRegistry.ReleaseDC(message.HWnd, hdc);
            }
        }
    }

    private void DrawBorder(Graphics graphics)
    {
        // FixedSingle gets a solid black frame. Fixed3D is redrawn only when visual styles are
        // active, as a themed outer rectangle with white lines one pixel inside. Width - 1 keeps
        // the right edge on the last column, for example x 0..99 for width 100.
        if (BorderStyle == BorderStyle.FixedSingle)
        {
            ControlPaint.DrawBorder(graphics, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
        }
        else if (((BorderStyle == BorderStyle.Fixed3D) && (Application.RenderWithVisualStyles && System.Windows.Forms.VisualStyles.VisualStyleInformation.IsSupportedByOS)) && System.Windows.Forms.VisualStyles.VisualStyleInformation.IsEnabledByUser)
        {
            graphics.DrawRectangle(new Pen(System.Windows.Forms.VisualStyles.VisualStyleInformation.TextControlBorder), new Rectangle(0, 0, Width - 1, Height - 1));
            var borderPen = new Pen(Color.White, 1f);
            graphics.DrawLine(borderPen, new Point(2, Height - 2), new Point(Width - 2, Height - 2));
            graphics.DrawLine(borderPen, new Point(Width - 2, 2), new Point(Width - 2, Height - 2));
            graphics.DrawLine(borderPen, new Point(1, 1), new Point(Width - 2, 1));
            graphics.DrawLine(borderPen, new Point(1, 1), new Point(1, Height - 2));
            borderPen.Dispose();
        }
    }
}
