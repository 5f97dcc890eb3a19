/*
 * Event data telling handlers whether an object now has unsaved changes.
 */
using System;

namespace BRASATEC.Application
{
    /// <summary>
    /// Carries an object's new dirty state.
    /// </summary>
    public class DirtyEventArgs : EventArgs
    {
        /// <summary>
        /// Shared instances for both states let raisers pass one without allocating.
        /// </summary>
        public static readonly DirtyEventArgs Dirty = new DirtyEventArgs(true);
        public static readonly DirtyEventArgs NotDirty = new DirtyEventArgs(false);

        public bool IsDirty { get; private set; }

        public DirtyEventArgs(bool bIsDirty)
        {
            IsDirty = bIsDirty;
        }
    }
}
