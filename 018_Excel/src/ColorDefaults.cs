using System.Drawing;

/// <summary>
/// Compares the colours of a shape by value when the binary drawing is built: a colour equal to a
/// default is not written, and a colour equal to NoColor (no colour) leaves the fill or line out.
/// </summary>
internal static class ColorDefaults
{
    /// <summary>No colour: the value of a fill or line colour that was never set.</summary>
    internal static readonly Color NoColor = Color.Empty;

    /// <summary>
    /// The colour as its ARGB value, so that a named colour and the same colour given by its
    /// components compare equal.
    /// </summary>
    internal static int ArgbOf(Color color)
    {
        return color.ToArgb();
    }
}
