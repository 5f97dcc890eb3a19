using GrapeCity.Core;

namespace GrapeCity.Drawing
{
    /// <summary>A fill of a preset pattern in a foreground colour over a background colour.</summary>
    public class PatternBrush : Brush
    {
        public PatternBrush(PatternType preset, SchemeColor foreground, SchemeColor background)
        {
            Preset = preset;
            ForegroundThemeColor = foreground;
            BackgroundThemeColor = background;
        }

        public PatternType Preset { get; set; }

        public SchemeColor ForegroundThemeColor { get; set; }

        public SchemeColor BackgroundThemeColor { get; set; }
    }
}
