/// <summary>
/// Contract that exposes a settable flag telling whether importing is under way.
/// </summary>
internal interface IImportState
{
    bool Importing { get; set; }
}
