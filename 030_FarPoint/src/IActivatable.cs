/// <summary>
/// Lets callers set or read whether an implementing object is active.
/// </summary>
internal interface IActivatable
{
    bool IsActive { set; get; }
}
