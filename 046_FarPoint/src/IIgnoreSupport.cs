/// <summary>
/// Held by the object that listens to changes of the base sheet while a styled cell wrapper writes
/// to it: the wrapper sets IgnoreBaseSheetChange around its own writes so the listener skips them.
/// </summary>
internal interface IIgnoreSupport
{
    bool IgnoreBaseSheetChange { get; set; }
}
