// Stand-in for the vendor's GrapeCity.Win.Editors.SideButtonBase: a button shown beside an editor's text.
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Editors
{
    public abstract class SideButtonBase
    {
        public string Name { get; set; }

        public Color BackColor { get; set; }

        public int ButtonWidth { get; set; }

        public FlatButtonAppearance FlatAppearance { get; } = new Button().FlatAppearance;
    }
}
