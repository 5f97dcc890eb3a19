// Stand-in for the vendor's DevExpress.Utils.AppearanceOptions: which parts of an appearance are applied.
using System;

namespace DevExpress.Utils
{
    /// <summary>
    /// DevExpress also has UseForeColor, UseFont and other flags; this stub has only these two.
    /// </summary>
    public class AppearanceOptions
    {
        private bool _useBackColor;
        private bool _useTextOptions;

        internal event EventHandler Changed;

        public bool UseBackColor
        {
            get => _useBackColor;
            set
            {
                _useBackColor = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool UseTextOptions
        {
            get => _useTextOptions;
            set
            {
                _useTextOptions = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
