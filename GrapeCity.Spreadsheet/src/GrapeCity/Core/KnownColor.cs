namespace GrapeCity.Core
{
    /// <summary>Named colours; the numbers are those of the system's known colours, so they convert directly.</summary>
    public enum KnownColor
    {
        ControlText = 21,
        Transparent = 27,
        Black = 35,
        Blue = 37,
        DarkBlue = 54,
        DarkRed = 64,
        Green = 79,
        LightBlue = 97,
        LightGray = 102,
        LightGreen = 103,
        Orange = 127,
        Purple = 140,
        Red = 141,
        White = 164,
        Yellow = 166,
    }
}
