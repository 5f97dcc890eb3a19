/*
 * Presents IUserInteraction requests as a standard message box shown with the given owner. It
 * turns the option and icon values into message box buttons and icon, and turns the clicked button
 * back into a UserInteractionResult.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Windows.Forms;

    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// Asks the user through a message box.
    /// </summary>
    public class SimpleInterfaceRequest : IUserInteraction
    {
        private readonly IWin32Window _owner;

        public SimpleInterfaceRequest(IWin32Window owner = null)
        {
            _owner = owner;
        }

        public UserInteractionResult Present(string message, string caption, UserInteractionOption options, UserInteractionIcon icon, string helpTopic = null)
        {
            // Only YesNoCancel gets three buttons; every other option shows a single OK button.
            MessageBoxButtons buttons = options == UserInteractionOption.YesNoCancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.OK;
            MessageBoxIcon boxIcon;
            switch (icon)
            {
                case UserInteractionIcon.Question:
                    boxIcon = MessageBoxIcon.Question;
                    break;
                case UserInteractionIcon.Error:
                    boxIcon = MessageBoxIcon.Error;
                    break;
                // Icons other than Question and Error show the information icon.
                default:
                    boxIcon = MessageBoxIcon.Information;
                    break;
            }
            // Yes, No and Cancel map one to one onto the matching results.
            switch (MessageBox.Show(_owner, message, caption, buttons, boxIcon))
            {
                case DialogResult.Yes:
                    return UserInteractionResult.Yes;
                case DialogResult.No:
                    return UserInteractionResult.No;
                case DialogResult.Cancel:
                    return UserInteractionResult.Cancel;
                // OK, and any other result, is reported as Ok.
                default:
                    return UserInteractionResult.Ok;
            }
        }
    }
}
