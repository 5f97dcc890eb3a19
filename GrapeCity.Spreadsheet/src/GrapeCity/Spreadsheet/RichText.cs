using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Text of a cell or comment made of runs, each in its own font (an empty font takes the cell's).
    /// </summary>
    [Serializable]
    public sealed class RichText
    {
        private readonly StringBuilder text = new StringBuilder();
        private List<RichTextRun> runs = new List<RichTextRun>();

        public RichText()
        {
        }

        public RichText(string text)
        {
            Append(text);
        }

        public string Text => text.ToString();

        public int Length => text.Length;

        public int RunCount => runs.Count;

        public IList<RichTextRun> Runs => runs.AsReadOnly();

        /// <summary>Adds text in the font of the cell.</summary>
        public void Append(string value) => Append(value, Font.Empty);

        /// <summary>Adds text in its own font (joined to the last run when the fonts are the same).</summary>
        public void Append(string value, Font font)
        {
            if (string.IsNullOrEmpty(value)) return;
            if (runs.Count > 0 && runs[runs.Count - 1].Font == font)
            {
                var last = runs[runs.Count - 1];
                runs[runs.Count - 1] = new RichTextRun(last.Start, last.Length + value.Length, font);
            }
            else
                runs.Add(new RichTextRun(text.Length, value.Length, font));
            text.Append(value);
        }

        /// <summary>The start, length and font of a run.</summary>
        public void GetRun(int index, out int start, out int length, out Font font)
        {
            var r = runs[index];
            start = r.Start;
            length = r.Length;
            font = r.Font;
        }

        /// <summary>Gives all the text a font.</summary>
        public void Format(Font font) => Format(0, Length, font);

        /// <summary>Gives the characters [start, start + length) a font, splitting runs where needed.</summary>
        public void Format(int start, int length, Font font)
        {
            if (start < 0 || length < 0 || start + length > Length) throw new ArgumentOutOfRangeException(nameof(start));
            if (length == 0) return;
            var result = new List<RichTextRun>();
            foreach (var r in runs)
            {
                int rs = r.Start, re = r.Start + r.Length;
                if (re <= start || rs >= start + length) { result.Add(r); continue; }
                if (rs < start) result.Add(new RichTextRun(rs, start - rs, r.Font));
                if (re > start + length) result.Add(new RichTextRun(start + length, re - start - length, r.Font));
            }
            result.Add(new RichTextRun(start, length, font));
            result.Sort((a, b) => a.Start.CompareTo(b.Start));
            runs = Join(result);
        }

        /// <summary>Replaces the characters [start, start + length) by <paramref name="value"/> in the font of the run at start.</summary>
        public void Overwrite(int start, int length, string value)
        {
            if (start < 0 || length < 0 || start + length > Length) throw new ArgumentOutOfRangeException(nameof(start));
            var font = Font.Empty;
            foreach (var r in runs)
                if (start >= r.Start && start < r.Start + r.Length) { font = r.Font; break; }
            var old = runs;
            string all = Text;
            text.Clear();
            runs = new List<RichTextRun>();
            foreach (var r in old)
            {
                int rs = r.Start, re = r.Start + r.Length;
                if (rs < start) Append(all.Substring(rs, Math.Min(re, start) - rs), r.Font);
            }
            Append(value, font);
            foreach (var r in old)
            {
                int rs = Math.Max(r.Start, start + length), re = r.Start + r.Length;
                if (re > rs) Append(all.Substring(rs, re - rs), r.Font);
            }
        }

        private static List<RichTextRun> Join(List<RichTextRun> list)
        {
            var joined = new List<RichTextRun>();
            foreach (var r in list)
            {
                if (joined.Count > 0 && joined[joined.Count - 1].Font == r.Font && joined[joined.Count - 1].Start + joined[joined.Count - 1].Length == r.Start)
                {
                    var last = joined[joined.Count - 1];
                    joined[joined.Count - 1] = new RichTextRun(last.Start, last.Length + r.Length, r.Font);
                }
                else joined.Add(r);
            }
            return joined;
        }

        /// <summary>The font of the character at <paramref name="index"/> (empty for the cell's own).</summary>
        public Font GetFont(int index)
        {
            foreach (var r in runs)
                if (index >= r.Start && index < r.Start + r.Length) return r.Font;
            return Font.Empty;
        }

        /// <summary>The font all runs share (the parts that differ left unset).</summary>
        public Font GetCommonFont(Workbook workbook)
        {
            if (runs.Count == 0) return Font.Empty;
            var common = runs[0].Font;
            for (int i = 1; i < runs.Count; i++)
            {
                var f = runs[i].Font;
                if (f.Name != common.Name) common.Reset(FontAttributes.Name);
                if (f.Size != common.Size) common.Reset(FontAttributes.Size);
                if (f.Bold != common.Bold) common.Reset(FontAttributes.Bold);
                if (f.Italic != common.Italic) common.Reset(FontAttributes.Italic);
                if (f.Underline != common.Underline) common.Reset(FontAttributes.Underline);
                if (f.Strikethrough != common.Strikethrough) common.Reset(FontAttributes.Strikethrough);
                if (f.Color != common.Color) common.Reset(FontAttributes.Color);
                if (f.VerticalAlign != common.VerticalAlign) common.Reset(FontAttributes.VerticalAlign);
            }
            return common;
        }

        public RichText Clone()
        {
            var c = new RichText();
            c.text.Append(text);
            c.runs = new List<RichTextRun>(runs);
            return c;
        }

        /// <summary>Line breaks as "\n".</summary>
        public static string Normalize(string value) => value?.Replace("\r\n", "\n").Replace('\r', '\n');

        /// <summary>Rich text of plain text, one run in the cell's font.</summary>
        public static RichText Parse(string value) => new RichText(Normalize(value));

        public override string ToString() => Text;
    }
}
