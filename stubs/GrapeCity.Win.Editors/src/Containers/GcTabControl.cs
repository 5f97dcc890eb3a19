// Stand-in for the vendor's GrapeCity.Win.Containers.GcTabControl: the standard TabControl drawing each header in
// its GcTabPage's TabStyle colours and the page's font.
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Containers
{
    public class GcTabControl : TabControl
    {
        public GcTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
            TabPages = new GcTabPageCollection(base.TabPages);
        }

        public new GcTabPageCollection TabPages { get; }

        public new TabAppearance Appearance { get; set; }

        public new TabSizeMode SizeMode { get; set; }

        public bool Flat { get; set; }

        public NavigatorStyle NavigatorStyle { get; set; }

        /// <summary>The style of headers whose page has none of its own.</summary>
        public TabStyle TabStyle { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            var page = base.TabPages[e.Index];
            var style = (page as GcTabPage)?.TabStyle;
            Color back = style != null && !style.BackColor.IsEmpty && style.BackColor != Color.Transparent ? style.BackColor : BackColor;
            Color fore = style != null && !style.ForeColor.IsEmpty ? style.ForeColor : ForeColor;
            using (var brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, page.Text, page.Font ?? Font, e.Bounds, fore,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            base.OnDrawItem(e);
        }
    }
}
