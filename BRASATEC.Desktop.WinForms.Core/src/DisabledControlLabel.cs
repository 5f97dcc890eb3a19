namespace BRASATEC.Desktop.WinForms.Core
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A label laid over a disabled control to say why it is disabled; its background is the back
    /// colour at the given opacity (0-255).
    /// </summary>
    public class DisabledControlLabel : Label
    {
        private int _opacity = 128;

        [DefaultValue(128)]
        public int Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                Invalidate();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(Color.FromArgb(_opacity, BackColor)))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
