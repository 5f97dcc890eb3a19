/// <summary>
/// Exposes one readable and writable boolean, Importing.
/// </summary>
internal interface IImportState
{
    bool Importing { get; set; }
}
