/// <summary>
/// Contract exposing a readable and writable IsDirty flag.
/// </summary>
internal interface IDirtyTracking
{
    bool IsDirty { get; set; }
}
