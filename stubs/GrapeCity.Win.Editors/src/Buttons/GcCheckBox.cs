// Stand-in for the vendor's GrapeCity.Win.Buttons.GcCheckBox: the standard CheckBox.
using System.Windows.Forms;

namespace GrapeCity.Win.Buttons
{
    public class GcCheckBox : CheckBox
    {
    }
}
