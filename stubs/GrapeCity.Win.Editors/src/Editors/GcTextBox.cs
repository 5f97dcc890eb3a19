// Stand-in for the vendor's GrapeCity.Win.Editors.GcTextBox: the standard TextBox with the vendor's editor settings;
// as a multi-line box, Enter breaks a line only with Ctrl held (the standard TextBox's own rule), Tab moves on.
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Editors
{
    public class GcTextBox : GcEditBase
    {
        public GcTextBox()
        {
        }

        public GcTextBox(IContainer container) : base(container)
        {
        }

        public CrLfMode AcceptsCrLf { get; set; }

        public TabCharMode AcceptsTabChar { get; set; }

        /// <summary>Dynamic: the scroll bars set in ScrollBars show as the text needs them.</summary>
        public ScrollBarMode ScrollBarMode { get; set; }
    }
}
