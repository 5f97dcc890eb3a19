/*
 * Shows a small splash window with a loading message. It is fixed-size, always on top and centred
 * on screen. It has no control box or taskbar entry, so code must close it.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The screen shown while the designer starts; the designer closes it once its window shows.
    /// </summary>
    internal class StartupForm : Form
    {
        public StartupForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            // The label fills this 360 by 120 client area and centres its two lines.
            ClientSize = new Size(360, 120);
            BackColor = SystemColors.Window;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(SystemFonts.DialogFont.FontFamily, 12f),
                Text = "Spread Designer" + System.Environment.NewLine + "Loading..."
            });
        }
    }
}
