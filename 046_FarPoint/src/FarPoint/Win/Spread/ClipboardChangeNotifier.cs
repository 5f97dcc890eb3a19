using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Listens to the system clipboard for the control's window: once installed, the window is a
    /// clipboard format listener and every clipboard update raises ClipboardChanged.
    /// </summary>
    internal sealed class ClipboardChangeNotifier : NativeWindow, IDisposable
    {
        private const int WM_CLIPBOARDUPDATE = 0x031D;

        private bool installed;

        /// <summary>Raised when the contents of the clipboard changed.</summary>
        internal event EventHandler ClipboardChanged;

        /// <summary>Makes the assigned window a listener of clipboard updates.</summary>
        internal void Install()
        {
            if (!installed && Handle != IntPtr.Zero)
                installed = AddClipboardFormatListener(Handle);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CLIPBOARDUPDATE)
            {
                EventHandler handler = ClipboardChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            base.WndProc(ref m);
        }

        /// <summary>Stops listening and lets go of the window.</summary>
        public void Dispose()
        {
            if (installed && Handle != IntPtr.Zero)
                RemoveClipboardFormatListener(Handle);
            installed = false;
            ReleaseHandle();
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RemoveClipboardFormatListener(IntPtr hwnd);
    }
}
