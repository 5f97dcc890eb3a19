/*
 * Defines a drop-down button element that keeps its base behavior except ToggleState, which is
 * overridden with an empty body, so calling it changes nothing.
 */
using Microsoft.Win32;




using System.Security.Permissions;


using System.Windows.Forms;



namespace FarPoint.Win

{
    public class SEditButtonElement : DropDownButtonElement

    {

        #region Constructors

        public SEditButtonElement()

        {

        }

        #endregion



        #region Methods

        public override void ToggleState()

        {
        }

        #endregion

    }
}
