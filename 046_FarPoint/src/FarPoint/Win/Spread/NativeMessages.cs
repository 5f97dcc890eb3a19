using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Window messages and pointer facts the view reads while filtering messages and placing notes.
    /// </summary>
    internal static class NativeMessages
    {
        /// <summary>WM_KEYDOWN: a key (arrow keys among them) went down.</summary>
        internal const int KeyDown = 0x0100;

        /// <summary>
        /// The bounds of the mouse cursor on the screen (its hot spot at the top left and the size
        /// of the current cursor); empty when the position is not known.
        /// </summary>
        internal static Rectangle GetCursorBounds()
        {
            Point position = Cursor.Position;
            Cursor current = Cursor.Current;
            Size size = current != null ? current.Size : Size.Empty;
            return new Rectangle(position, size);
        }

        /// <summary>Starts the system's touch keyboard (TabTip) when the system has one.</summary>
        internal static void ShowTouchKeyboard()
        {
            string path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles), @"microsoft shared\ink\TabTip.exe");
            if (System.IO.File.Exists(path))
                System.Diagnostics.Process.Start(path);
        }

        /// <summary>Closes the system's touch keyboard when it is shown.</summary>
        internal static void HideTouchKeyboard()
        {
            System.IntPtr window = FindWindow("IPTip_Main_Window", null);
            if (window != System.IntPtr.Zero)
                PostMessage(window, 0x0112 /* WM_SYSCOMMAND */, new System.IntPtr(0xF060 /* SC_CLOSE */), System.IntPtr.Zero);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern System.IntPtr FindWindow(string className, string windowName);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool PostMessage(System.IntPtr window, int message, System.IntPtr wParam, System.IntPtr lParam);
    }
}
