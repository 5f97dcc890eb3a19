/// <summary>
/// The text rotation control of the pages of the cell type dialog: the orientation dial and the
/// degrees box of <see cref="TextRotationControl2"/>, with the captions and the angle under the
/// names those pages use.
/// </summary>
internal class TextRotationControl : TextRotationControl2
{
    /// <summary>Gets or sets the title of the orientation group.</summary>
    internal string Title
    {
        get { return GroupTitle; }
        set { GroupTitle = value; }
    }

    /// <summary>Gets or sets the text shown in the rotation dial.</summary>
    internal string PromptText
    {
        get { return ClockText; }
        set { ClockText = value; }
    }

    /// <summary>Gets or sets the text of the degrees label.</summary>
    internal string DegreeText
    {
        get { return DegreesText; }
        set { DegreesText = value; }
    }

    /// <summary>
    /// Gets or sets the angle of the text, in degrees from -90 to 90 (a value out of that range is
    /// brought back into it; fractions are dropped).
    /// </summary>
    internal double Angle
    {
        get { return Degrees; }
        set { Degrees = (int)System.Math.Max(-90.0, System.Math.Min(90.0, value)); }
    }
}
