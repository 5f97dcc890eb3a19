// Stand-in for the vendor's DevExpress.Utils.AppearanceObject: back colour and text layout of a control, applied
// by the control when the matching option is on.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        private Color _backColor = Color.Empty;

        public AppearanceObject()
        {
            Options.Changed += (sender, e) => Changed?.Invoke(this, EventArgs.Empty);
            TextOptions.Changed += (sender, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        internal event EventHandler Changed;

        public Color BackColor
        {
            get => _backColor;
            set
            {
                _backColor = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public TextOptions TextOptions { get; } = new TextOptions();
    }
}
