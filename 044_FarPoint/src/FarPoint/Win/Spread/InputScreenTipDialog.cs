/*
 * Variant of the text-input dialog whose input box is widened to 320 pixels, scaled by the current
 * horizontal scale factor.
 */
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class InputScreenTipDialog : InputTextDialog
    {
        public InputScreenTipDialog() : base()
        {
            TextInputInputBox.Width = (int)(320 * currentScaleFactor.Width);
        }
    }
}
