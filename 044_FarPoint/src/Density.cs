/// <summary>
/// Five steps with ascending values, from Compact (0) to Wide (4).
/// </summary>
internal enum Density
{
    Compact,
    Small,
    Medium,
    Large,
    Wide
}
