/// <summary>
/// Exposes one read-only string, ItemName.
/// </summary>
internal interface INamedItem
{
    string ItemName { get; }
}
