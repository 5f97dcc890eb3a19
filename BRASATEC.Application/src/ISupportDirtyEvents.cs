namespace BRASATEC.Application
{
    /// <summary>
    /// An object that tracks unsaved changes and tells when that state changes.
    /// </summary>
    public interface ISupportDirtyEvents
    {
        event DirtyEventHandler DirtyChanged;
        bool IsDirty { get; }
        void SetDirty();
        void ClearDirty();
    }
}
