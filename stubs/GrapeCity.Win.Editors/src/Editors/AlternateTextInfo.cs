// Stand-in for the vendor's alternate-text entry: the text (and its colour) an editor shows in place of an empty value.
using System.Drawing;

namespace GrapeCity.Win.Editors
{
    public class AlternateTextInfo
    {
        public string Text { get; set; } = "";

        public Color ForeColor { get; set; } = SystemColors.GrayText;
    }
}
