// Stand-in for the vendor's DevExpress.Utils.TextOptions: the text layout part of an appearance.
using System;

namespace DevExpress.Utils
{
    public class TextOptions
    {
        private HorzAlignment _hAlignment;

        internal event EventHandler Changed;

        public HorzAlignment HAlignment
        {
            get => _hAlignment;
            set
            {
                _hAlignment = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
