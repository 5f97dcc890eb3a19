using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace FarPoint.Win.Spread.Design.Wizard
{
    /// <summary>
    /// Defines members for taking over spread form UI when show wizard form.
    /// </summary>
    public interface ICustomUIService
    {
        /// <summary>
        /// Shows a form as a modal dialog box with the specified owner, and callbacks after dialog closed.
        /// </summary>
        /// <param name="form">The displayed wizard form.</param>
        /// <param name="component">The component with editing capabilities for resources.</param>
        /// <param name="callBackWhenClosed">Callbacks when is triggered after dialog is closed.</param>
        void ShowModal(Form form, IComponent component, Action<Form>? callBackWhenClosed = null);

        /// <summary>
        /// Shows a form as a dialog box with the specified owner, and with a dialog-specified return value.
        /// </summary>
        /// <param name="form">The displayed wizard form.</param>
        /// <param name="component">The component with editing capabilities for resources.</param>
        /// <param name="callBackWhenClosed">Callbacks when is triggered after dialog is closed.</param>
        /// <returns>Represents the return value from Spread wizard dialog.</returns>
        DialogResult ShowDialog(Form form, IComponent component, Action<Form>? callBackWhenClosed = null);
    }
}
