using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A cursor the grid loads from its embedded resources (select, fill and drag cursors), kept
    /// with the handle it was created from and shared by all views until it is disposed.
    /// </summary>
    internal sealed class NativeCursor : IDisposable
    {
        private Cursor cursor;
        private IntPtr handle;

        public NativeCursor(Cursor cursor, IntPtr handle)
        {
            this.cursor = cursor;
            this.handle = handle;
        }

        public Cursor Cursor
        {
            get { return this.cursor; }
        }

        public void Dispose()
        {
            if (this.cursor != null)
            {
                this.cursor.Dispose();
                this.cursor = null;
            }
            this.handle = IntPtr.Zero;
        }
    }
}
