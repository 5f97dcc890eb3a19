namespace GrapeCity.Native
{
    /// <summary>Metrics of a font in pixels: ascent above the baseline and descent below it (negative).</summary>
    public struct OUTLINETEXTMETRIC
    {
        public int otmAscent;

        public int otmDescent;
    }
}
