using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// This class acts as a subclass of the Form in order to intercept the WM_ACTIVATE message to 
	/// allow the user to select items on the container form with modelessDialog|modelessWindow open.
	/// </summary>	 
	internal class ModelessFormSubClassNativeWindow : System.Windows.Forms.NativeWindow
    {
		private const int WM_ACTIVATE = 0x0006;
		private const int WM_CLOSE = 0x0010;
		private const int WM_SYSCOMMAND = 0x0112;
		private const int WM_MDIACTIVATE = 0x0222;

		private System.Windows.Forms.Form _form;
		private ModelessForm _modelessForm;

		public ModelessFormSubClassNativeWindow(System.Windows.Forms.Form form, ModelessForm modelessForm)
		{
            this._modelessForm = modelessForm;
			this._form = form;
            AssignHandle(form.Handle);
            modelessForm.FormClosed += new FormClosedEventHandler(_RemoveSubClassedNativeWindow4ClosingForm);
        }

        /// <summary>
        /// Runs once per tool window close; clearing the reference keeps a second call from
        /// releasing the handle again.
        /// </summary>
        private void _RemoveSubClassedNativeWindow4ClosingForm(object sender, FormClosedEventArgs e)
        {
            if (this._modelessForm != null)
            {
                this._modelessForm.FormClosed -= new FormClosedEventHandler(_RemoveSubClassedNativeWindow4ClosingForm);
                ReleaseHandle();
                this._modelessForm = null;
            }
        }


		/// <summary>
		/// intercepts window messages to the form (principally to intercept the WM_ACTIVATE message).
		/// </summary>
		/// <param name="m">Reference to a Message corresponding to a Window Message to the form.</param>
		protected override void WndProc(ref Message m)
		{
            switch (m.Msg)
            {
                case WM_CLOSE:                   
                    // The form processes the close first, so the checks below can see whether the
                    // window is gone or the close was cancelled.
                    this._form.WindowTarget.OnMessage(ref m);
                    // Any of these means the owner's handle is no longer usable, so the subclass
                    // lets go of it and stops listening for the tool window closing.
                    if (this._form.IsDisposed || !this._form.IsHandleCreated || !(m.Result == IntPtr.Zero))
                    {
                        //the form has been closed, so we should clean up the reference to it
                        if (this._modelessForm != null)
                        {
                            this._modelessForm.FormClosed -= new FormClosedEventHandler(_RemoveSubClassedNativeWindow4ClosingForm);
                        }
                        this.ReleaseHandle();
                        break;
                    }
                    break;
                // The flag is refreshed on every MDI activation so it reflects whether the owner
                // is minimized at that moment.
                case WM_MDIACTIVATE:
                    if (this._form.WindowState == FormWindowState.Minimized)
                        this._modelessForm._fromMinimize = true;
                    else
                        this._modelessForm._fromMinimize = false;
                    base.WndProc(ref m);
                    break;
                case WM_ACTIVATE:
                    IntPtr lParam = m.LParam;    // handle of window being (de)activated
                    
                    // Swallow the activation of the modeless window itself
                    if (_modelessForm.IsDisposed || lParam != _modelessForm.Handle)
                    {
                        base.WndProc(ref m);
                    }
                    // WM_ACTIVATE never reaches the default path; it is either forwarded here or
                    // dropped, so the owner does not react when the tool window is the other
                    // window in the activation change.
                    return;
                case WM_SYSCOMMAND:
                    global::NativeMethods.WindowCommand nType = (global::NativeMethods.WindowCommand)((int)m.WParam & 0xFFF0);
                    // The owner handles the command before the tool window is hidden or shown, so
                    // the check below acts on an owner that is already minimized or restored.
                    base.WndProc(ref m);
                    if (nType == global::NativeMethods.WindowCommand.Minimize)
                    {
                        if (_modelessForm.Visible == false)
                            break;
                        
                        // The flag records that this code did the hiding, so restore only brings
                        // back a window that was visible before the minimize.
                        _modelessForm._hiddenByActivate = true;
                        _modelessForm.Hide();
                    }
                    else if (nType == global::NativeMethods.WindowCommand.Maximize || nType == global::NativeMethods.WindowCommand.Restore)
                    {
                        // A tool window the user closed or hid deliberately stays hidden on
                        // restore.
                        if (_modelessForm._hiddenByActivate == true && _modelessForm.Visible == false)
                        {
                            _modelessForm.Show();
                            _modelessForm._hiddenByActivate = false;
                            _modelessForm._fromMinimize = false;
                        }
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
	}
}
