/// <summary>
/// Exposes one readable and writable boolean named Flag.
/// </summary>
internal interface IFlagHolder
{
    bool Flag { get; set; }
}
