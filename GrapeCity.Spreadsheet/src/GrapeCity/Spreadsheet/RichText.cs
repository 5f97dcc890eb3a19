using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Text of a cell or comment with runs in their own fonts.</summary>
    [Serializable]
    public sealed class RichText
    {
        private readonly List<RichTextRun> runs = new List<RichTextRun>();

        public RichText(string text)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; }

        public IList<RichTextRun> Runs => runs.AsReadOnly();

        /// <summary>Gives the characters [start, start + length) their own font; later calls win where runs overlap.</summary>
        public void SetFont(int start, int length, Font font)
        {
            if (start < 0 || length < 0 || start + length > Text.Length) throw new ArgumentOutOfRangeException(nameof(start));
            runs.Add(new RichTextRun(start, length, font));
        }

        /// <summary>The font of the character at <paramref name="index"/>, or null for the cell's own font.</summary>
        public Font GetFont(int index)
        {
            for (int i = runs.Count - 1; i >= 0; i--)
                if (index >= runs[i].Start && index < runs[i].Start + runs[i].Length)
                    return runs[i].Font;
            return null;
        }

        public override string ToString() => Text;
    }
}
