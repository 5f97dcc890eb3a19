namespace BRASATEC.Desktop.Application.Abstractions
{
    using System;

    /// <summary>
    /// Tells whether the sender now has unsaved changes.
    /// </summary>
    public class DirtyEventArgs : EventArgs
    {
        public static readonly DirtyEventArgs Dirty = new DirtyEventArgs(true);
        public static readonly DirtyEventArgs NotDirty = new DirtyEventArgs(false);

        public DirtyEventArgs(bool isDirty)
        {
            IsDirty = isDirty;
        }

        public bool IsDirty { get; }
    }
}
