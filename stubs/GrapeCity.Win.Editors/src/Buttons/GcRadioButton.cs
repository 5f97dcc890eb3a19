// Stand-in for the vendor's GrapeCity.Win.Buttons.GcRadioButton: the standard RadioButton.
using System.Windows.Forms;

namespace GrapeCity.Win.Buttons
{
    public class GcRadioButton : RadioButton
    {
    }
}
