/*
 * Shows the font of a style target as an IFont. Each getter reads the target's current style
 * format and returns a part of its Font, and each setter hands target.Modify a lambda that changes
 * that part through a ref to the StyleFormat. Nothing is cached, so every read reflects the
 * target's latest state.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>The <see cref="IFont"/> of a range or a named style.</summary>
    internal sealed class FontAccessor : IFont
    {
        private readonly StyleTarget target;

        internal FontAccessor(StyleTarget target) { this.target = target; }

        /// <summary>
        /// Re-read on every access rather than stored, so values never go stale after a Modify.
        /// </summary>
        private Font Current => target.Read().Font;

        public string Name { get => Current.Name; set => target.Modify((ref StyleFormat f) => f.Font.Name = value); }

        public double Size { get => Current.Size; set => target.Modify((ref StyleFormat f) => f.Font.Size = value); }

        public bool Bold { get => Current.Bold; set => target.Modify((ref StyleFormat f) => f.Font.Bold = value); }

        public bool Italic { get => Current.Italic; set => target.Modify((ref StyleFormat f) => f.Font.Italic = value); }

        public bool Strikethrough { get => Current.Strikethrough; set => target.Modify((ref StyleFormat f) => f.Font.Strikethrough = value); }

        public UnderlineStyle Underline { get => Current.Underline; set => target.Modify((ref StyleFormat f) => f.Font.Underline = value); }

        public Color Color { get => Current.Color; set => target.Modify((ref StyleFormat f) => f.Font.Color = value); }

        public FontStyle FontStyle { get => Current.Style; set => target.Modify((ref StyleFormat f) => f.Font.Style = value); }

        public bool Superscript
        {
            get => Current.VerticalAlign == VerticalTextAlignment.Superscript;
            // Clearing writes Normal, not Inherit, so vertical alignment still counts as set and
            // overrides the style below. Clearing Subscript works the same way.
            set => target.Modify((ref StyleFormat f) => f.Font.VerticalAlign = value ? VerticalTextAlignment.Superscript : VerticalTextAlignment.Normal);
        }

        public bool Subscript
        {
            get => Current.VerticalAlign == VerticalTextAlignment.Subscript;
            set => target.Modify((ref StyleFormat f) => f.Font.VerticalAlign = value ? VerticalTextAlignment.Subscript : VerticalTextAlignment.Normal);
        }

        public ThemeFont ThemeFont { get => Current.ThemeFont; set => target.Modify((ref StyleFormat f) => f.Font.ThemeFont = value); }

        /// <summary>
        /// Overwrites every part that font sets, leaving its unset parts as they are.
        /// </summary>
        public void ApplyFont(Font font) => target.Modify((ref StyleFormat f) => f.Font.ApplyFont(font));
    }
}
