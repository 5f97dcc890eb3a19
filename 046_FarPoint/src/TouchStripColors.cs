using System.Drawing;

/// <summary>
/// The colours of the flat touch strips (the tool strips the control shows for touch input): a
/// white strip with a grey border, grey separators and arrows, and the fills of a pressed and of
/// a hovered item.
/// </summary>
internal static class TouchStripColors
{
    /// <summary>The fill of a pressed item.</summary>
    internal static readonly Color PressedBackColor = Color.FromArgb(198, 198, 198);

    /// <summary>The fill of a hovered (selected) item.</summary>
    internal static readonly Color SelectedBackColor = Color.FromArgb(225, 225, 225);

    /// <summary>The background of a strip whose back colour was not set.</summary>
    internal static readonly Color BackColor = Color.White;

    /// <summary>The one-pixel border of a strip.</summary>
    internal static readonly Color BorderColor = Color.FromArgb(171, 171, 171);

    /// <summary>The separator lines between items.</summary>
    internal static readonly Color SeparatorColor = Color.FromArgb(212, 212, 212);

    /// <summary>The arrows of drop-down items.</summary>
    internal static readonly Color ArrowColor = Color.FromArgb(68, 68, 68);
}
