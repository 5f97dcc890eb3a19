// Stand-in for the vendor's GrapeCity.Win.Containers.GcTabPage: the standard TabPage with its own header style.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Containers
{
    public class GcTabPage : TabPage
    {
        private TabStyle _tabStyle;

        public GcTabPage()
        {
            TabStyle = NewStyle();
        }

        /// <summary>The header's colours; the tab control draws the header with them.</summary>
        public TabStyle TabStyle
        {
            get { return _tabStyle; }
            set
            {
                if (_tabStyle != null)
                {
                    _tabStyle.Changed -= TabStyle_Changed;
                }
                _tabStyle = value ?? NewStyle();
                _tabStyle.Changed += TabStyle_Changed;
                Parent?.Invalidate();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Parent?.Invalidate();
        }

        private void TabStyle_Changed(object sender, EventArgs e)
        {
            Parent?.Invalidate();
        }

        /// <summary>
        /// The stub's TabStyle keeps only the two colours; the font, alignments, images, margins
        /// and sizes passed here are dropped, unlike the vendor's style.
        /// </summary>
        private static TabStyle NewStyle()
        {
            return new TabStyle(Color.Empty, Color.Empty, Color.Empty, null, Common.TextEffect.None, Common.TextHAlign.Left,
                Common.TextVAlign.Center, Common.ImageAlign.Left, Common.TextWrapMode.NoWrap, Common.EllipsisMode.None, null, null,
                new Common.Margins(0, 0, 0, 0), Size.Empty, Size.Empty);
        }
    }
}
