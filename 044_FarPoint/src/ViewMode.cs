/// <summary>
/// Five numbered modes, Mode0 through Mode4, valued 0 through 4.
/// </summary>
internal enum ViewMode
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4
}
