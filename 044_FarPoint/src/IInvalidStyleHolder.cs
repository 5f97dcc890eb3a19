/// <summary>
/// Gives access to an IInvalidStyleSource, whose InvalidCellStyle supplies an AppearanceStyleInfo.
/// </summary>
internal interface IInvalidStyleHolder
{
    IInvalidStyleSource InvalidStyleSource { get; }
}
