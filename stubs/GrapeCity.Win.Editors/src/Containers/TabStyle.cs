// Stand-in for the vendor's GrapeCity.Win.Containers.TabStyle: the colours of one tab's header (its font is the
// page's). A change of colour repaints the tab control that shows it.
using System;
using System.Drawing;
using GrapeCity.Win.Common;

namespace GrapeCity.Win.Containers
{
    public class TabStyle
    {
        private Color _backColor;
        private Color _foreColor;

        public TabStyle(Color backColor, Color foreColor, Color borderColor, Font font, TextEffect textEffect, TextHAlign textHAlign,
            TextVAlign textVAlign, ImageAlign imageAlign, TextWrapMode textWrapMode, EllipsisMode ellipsisMode, Image image,
            Image disabledImage, Margins margins, Size size, Size minimumSize)
        {
            _backColor = backColor;
            _foreColor = foreColor;
        }

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                _foreColor = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        internal event EventHandler Changed;
    }
}
