/// <summary>
/// Three consecutive layer values, numbered from zero, that are passed to cell painting calls.
/// </summary>
internal enum CellPaintLayer
{
    Primary = 0,
    Secondary = 1,
    Tertiary = 2,
}
