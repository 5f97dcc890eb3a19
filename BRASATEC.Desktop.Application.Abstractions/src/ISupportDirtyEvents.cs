namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// An object that tracks whether it has unsaved changes and reports each change of that state.
    /// </summary>
    public interface ISupportDirtyEvents
    {
        event DirtyEventHandler DirtyChanged;

        bool IsDirty { get; }

        void SetDirty();

        void ClearDirty();
    }
}
