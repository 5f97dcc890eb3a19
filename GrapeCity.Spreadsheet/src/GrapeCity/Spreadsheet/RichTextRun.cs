using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A run of a <see cref="RichText"/>: the characters it covers and their font.</summary>
    [Serializable]
    public struct RichTextRun
    {
        public RichTextRun(int start, int length, Font font)
        {
            Start = start;
            Length = length;
            Font = font;
        }

        public int Start { get; }

        public int Length { get; }

        public Font Font { get; }
    }
}
