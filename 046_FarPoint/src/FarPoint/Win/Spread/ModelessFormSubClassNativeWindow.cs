/*
 * Subclasses a parent form's window so that a modeless child form follows it. The child hides when
 * the parent is minimized through a system command and reappears on restore or maximize.
 * Activation messages that point at the child are filtered out. The constructor hooks the parent's
 * handle and listens for the child closing, and either that event or certain parent messages
 * unhook it. The ModelessForm fields hiddenOnDeactivate and suppressActivation carry state between
 * these handlers.
 */
using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    internal class ModelessFormSubClassNativeWindow : NativeWindow
    {
        private Form m_Parent;
        private ModelessForm m_ThisForm;

        public ModelessFormSubClassNativeWindow(Form parentForm, ModelessForm thisForm)
        {
            m_ThisForm = thisForm;
            m_Parent = parentForm;
            // From here on, the parent's messages pass through WndProc below until ReleaseHandle
            // is called.
            AssignHandle(parentForm.Handle);
            thisForm.FormClosed += new FormClosedEventHandler(ThisForm_FormClosed);
        }


        private void ThisForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing m_ThisForm makes this handler run its cleanup only once.
            if (m_ThisForm != null)
            {
                m_ThisForm.FormClosed -= this.ThisForm_FormClosed;
                ReleaseHandle();
                m_ThisForm = null;
            }
        }


        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 16:
                    {
                        // Message 16 goes to the parent's own window target, not base.WndProc. The
                        // hook is released if afterwards the parent is disposed, has no handle, or
                        // returned a nonzero result.
                        m_Parent.WindowTarget.OnMessage(ref m);
                        if (m_Parent.IsDisposed || !m_Parent.IsHandleCreated || (m.Result != IntPtr.Zero))
                        {
                            if (m_ThisForm != null)
                            {
                                m_ThisForm.FormClosed -= this.ThisForm_FormClosed;
                            }
                            ReleaseHandle();
                        }
                        break;
                    }
                case 546:
                    // Records whether the parent is minimized when message 546 arrives, before
                    // default handling runs.
                    if ((m_Parent.WindowState == FormWindowState.Minimized))
                        m_ThisForm.suppressActivation = true;
                    else
                        m_ThisForm.suppressActivation = false;
                    base.WndProc(ref m);
                    break;
                case 6:// WM_ACTIVATE
                    IntPtr lParam = m.LParam;
                    // While the child is alive, an activation message whose LParam is the child's
                    // handle is swallowed. Every other activation message reaches the parent.
                    if(m_ThisForm.IsDisposed || lParam != m_ThisForm.Handle)
                        base.WndProc(ref m);
                    break;
                case 274: //0x0112
                    // The mask clears the low four bits of WParam, so 0xF023 becomes 0xF020 before
                    // it is compared with the commands. Default handling runs first, so the parent
                    // changes state before the child is hidden or shown.
                    NativeMethods2.WindowCommand g = (NativeMethods2.WindowCommand)((int)m.WParam & 0xFFF0);
                    base.WndProc(ref m);
                    switch (g)
                    {
                        case NativeMethods2.WindowCommand.Minimum:
                            if (m_ThisForm.Visible)
                            {
                                m_ThisForm.hiddenOnDeactivate = true;
                                m_ThisForm.Hide();
                            }
                            break;
                        case NativeMethods2.WindowCommand.Restore:
                        case NativeMethods2.WindowCommand.Maximum:
                            // Only a child hidden by the minimize branch is shown again.
                            if (m_ThisForm.hiddenOnDeactivate && !m_ThisForm.Visible)
                            {
                                m_ThisForm.Show();
                                m_ThisForm.hiddenOnDeactivate = false;
                                m_ThisForm.suppressActivation = false;
                            }
                            break;                        
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;

            }
        }
    }
}
