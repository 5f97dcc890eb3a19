namespace GrapeCity.Spreadsheet
{
    /// <summary>Data a host keeps with a style format (<see cref="StyleFormat.Extended"/>); the upper style's data wins when styles combine.</summary>
    public interface ICompositeExtendData
    {
    }
}
