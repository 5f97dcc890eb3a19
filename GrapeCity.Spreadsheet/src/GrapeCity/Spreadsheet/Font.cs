/*
 * A cell-style font that records in a bit mask which of its parts are set, so a style can override
 * only some parts of the style below it. Setters store a value and then set or clear its bit.
 * Merge copies only the parts whose bits are set, Reset clears bits along with their values, and
 * Fallback fills unset parts from Calibri 11. Name and Size return defaults when unset, while the
 * other getters return their raw fields. Equality compares the mask too, so two fonts showing the
 * same values but setting different parts are not equal.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The font of a cell style. Only the parts named by its attributes are set; the others come from the style
    /// below when styles are combined. <see cref="Empty"/> sets nothing.
    /// </summary>
    [Serializable]
    public struct Font : IEquatable<Font>
    {
        /// <summary>
        /// Null means unset; the Name getter then returns "Calibri".
        /// </summary>
        private string name;
        private double size;
        /// <summary>
        /// Holds only the bold and italic bits; strike-through is kept in its own field and
        /// combined back in by the Style getter.
        /// </summary>
        private FontStyle style;
        private bool strikethrough;
        private UnderlineStyle underline;
        private Color color;
        private VerticalTextAlignment verticalAlign;
        private FontFamily family;
        private ThemeFont themeFont;
        /// <summary>
        /// The mask of set parts, which every setter and Reset and Merge update; IsEmpty is true
        /// only while it is None.
        /// </summary>
        private FontAttributes attributes;

        /// <summary>
        /// The default struct has an empty mask, so it reads as Calibri 11 yet sets nothing.
        /// </summary>
        public static readonly Font Empty = default(Font);

        /// <summary>A font that sets only its colour.</summary>
        public Font(Color color)
            : this()
        {
            // The Color setter marks the colour only when it is not empty, so new
            // Font(Color.Empty) is still empty.
            Color = color;
        }

        /// <summary>A font that sets name and size.</summary>
        public Font(string name, double size)
            : this()
        {
            Name = name;
            Size = size;
        }

        /// <summary>A font that sets every part; Inherit values and an empty colour leave theirs unset.</summary>
        public Font(string name, double size, FontStyle style, Color color, UnderlineStyle underline, VerticalTextAlignment verticalAlign, ThemeFont themeFont)
            : this(name, size)
        {
            Style = style;
            if (!color.IsEmpty()) Color = color;
            if (underline != UnderlineStyle.Inherit) Underline = underline;
            if (verticalAlign != VerticalTextAlignment.Inherit) VerticalAlign = verticalAlign;
            if (themeFont != ThemeFont.Inherit) ThemeFont = themeFont;
        }

        /// <summary>
        /// Family is always marked as set here, even when it is NotApplicable.
        /// </summary>
        public Font(FontFamily family, string name, double size, FontStyle style, Color color, UnderlineStyle underline, VerticalTextAlignment verticalAlign, ThemeFont themeFont)
            : this(name, size, style, color, underline, verticalAlign, themeFont)
        {
            Family = family;
        }

        public FontAttributes Attributes => attributes;

        public string Name
        {
            get => name ?? "Calibri";
            // Assigning null clears the Name bit, so the name comes from the style below again.
            set { name = value; Mark(FontAttributes.Name, value != null); }
        }

        public double Size
        {
            // Returns 11 when unset, so the 0 that Reset leaves in the field is never seen. The
            // setter marks the size as set even for 0.
            get => (attributes & FontAttributes.Size) != 0 ? size : 11;
            set { size = value; attributes |= FontAttributes.Size; }
        }

        /// <summary>Weight, slant and strike-through as one value.</summary>
        public FontStyle Style
        {
            get => strikethrough ? style | FontStyle.Strikethrough : style;
            set
            {
                // For example, Bold|Strikethrough (5) stores style 1 and strikethrough true, and
                // the getter returns 5 again. The setter marks FontAttributes.Style, which is the
                // Bold and Italic bits.
                style = value & ~FontStyle.Strikethrough;
                strikethrough = (value & FontStyle.Strikethrough) != 0;
                attributes |= FontAttributes.Style;
            }
        }

        /// <summary>
        /// A GDI font for painting: the workbook's theme font resolved, at <paramref name="zoom"/>, made by
        /// <paramref name="creator"/> when given (else a System.Drawing.Font).
        /// </summary>
        public IDisposable ToGdiFont(Workbook workbook, Func<Font, Workbook, float, IDisposable, int, IDisposable> creator, float zoom, int rotation)
            => Extensions.Gdi.GdiExtensions.ToGdiFont(this, workbook, creator, zoom, rotation);

        public bool Bold
        {
            get => (style & FontStyle.Bold) != 0;
            // Changes only the bold bit of style and marks only the Bold part, leaving italic's
            // state alone.
            set { style = value ? style | FontStyle.Bold : style & ~FontStyle.Bold; attributes |= FontAttributes.Bold; }
        }

        public bool Italic
        {
            get => (style & FontStyle.Italic) != 0;
            set { style = value ? style | FontStyle.Italic : style & ~FontStyle.Italic; attributes |= FontAttributes.Italic; }
        }

        public bool Strikethrough
        {
            get => strikethrough;
            set { strikethrough = value; attributes |= FontAttributes.Strikethrough; }
        }

        public UnderlineStyle Underline
        {
            get => underline;
            // Inherit clears the Underline bit, so assigning it hands underline back to the style
            // below.
            set { underline = value; Mark(FontAttributes.Underline, value != UnderlineStyle.Inherit); }
        }

        public Color Color
        {
            get => color;
            set { color = value; Mark(FontAttributes.Color, !value.IsEmpty()); }
        }

        public VerticalTextAlignment VerticalAlign
        {
            get => verticalAlign;
            set { verticalAlign = value; Mark(FontAttributes.VerticalAlign, value != VerticalTextAlignment.Inherit); }
        }

        public FontFamily Family
        {
            get => family;
            set { family = value; attributes |= FontAttributes.Family; }
        }

        public ThemeFont ThemeFont
        {
            get => themeFont;
            set { themeFont = value; Mark(FontAttributes.ThemeFont, value != ThemeFont.Inherit); }
        }

        private void Mark(FontAttributes a, bool on)
        {
            // a may hold several bits; all of them are set or cleared together.
            if (on) attributes |= a; else attributes &= ~a;
        }

        public bool IsEmpty() => attributes == FontAttributes.None;

        /// <summary>True when every part named is set.</summary>
        public bool IsSet(FontAttributes attribute) => attribute != FontAttributes.None && (attributes & attribute) == attribute;

        /// <summary>Marks parts as set with their current values.</summary>
        public void Set(FontAttributes attribute) => attributes |= attribute;

        /// <summary>Unsets parts, so they come from the style below again.</summary>
        public void Reset(FontAttributes attribute)
        {
            // Resetting Style clears both Bold and Italic, since Style is those two bits. Each
            // field is also blanked so that Equals and Merge never see a value left over from
            // before.
            attributes &= ~attribute;
            if ((attribute & FontAttributes.Name) != 0) name = null;
            if ((attribute & FontAttributes.Size) != 0) size = 0;
            if ((attribute & FontAttributes.Bold) != 0) style &= ~FontStyle.Bold;
            if ((attribute & FontAttributes.Italic) != 0) style &= ~FontStyle.Italic;
            if ((attribute & FontAttributes.Strikethrough) != 0) strikethrough = false;
            if ((attribute & FontAttributes.Underline) != 0) underline = UnderlineStyle.None;
            if ((attribute & FontAttributes.Color) != 0) color = Color.Empty;
            if ((attribute & FontAttributes.VerticalAlign) != 0) verticalAlign = VerticalTextAlignment.None;
            if ((attribute & FontAttributes.Family) != 0) family = FontFamily.NotApplicable;
            if ((attribute & FontAttributes.ThemeFont) != 0) themeFont = ThemeFont.None;
        }

        /// <summary>Takes the parts <paramref name="other"/> sets: all of them when <paramref name="overwrite"/>, else only those unset here.</summary>
        public void Merge(Font other, bool overwrite)
        {
            // Without overwrite, only parts that other sets and this font does not are taken. For
            // example, with this font setting Name|Size (3) and other setting Size|Color (66),
            // take is 64; with overwrite it is 66.
            var take = overwrite ? other.attributes : other.attributes & ~attributes;
            if ((take & FontAttributes.Name) != 0) name = other.name;
            if ((take & FontAttributes.Size) != 0) size = other.size;
            // Bold and italic are copied bit by bit so that taking one leaves the other's value
            // here unchanged.
            if ((take & FontAttributes.Bold) != 0) style = (style & ~FontStyle.Bold) | (other.style & FontStyle.Bold);
            if ((take & FontAttributes.Italic) != 0) style = (style & ~FontStyle.Italic) | (other.style & FontStyle.Italic);
            if ((take & FontAttributes.Strikethrough) != 0) strikethrough = other.strikethrough;
            if ((take & FontAttributes.Underline) != 0) underline = other.underline;
            if ((take & FontAttributes.Color) != 0) color = other.color;
            if ((take & FontAttributes.VerticalAlign) != 0) verticalAlign = other.verticalAlign;
            if ((take & FontAttributes.Family) != 0) family = other.family;
            if ((take & FontAttributes.ThemeFont) != 0) themeFont = other.themeFont;
            // Bits are marked after the values are copied, so each taken part ends up set here
            // even when its value is blank.
            attributes |= take;
        }

        /// <summary>Sets every part <paramref name="font"/> sets.</summary>
        public void ApplyFont(Font font) => Merge(font, true);

        /// <summary>This font with its unset parts taken from the default font (Calibri 11, automatic colour).</summary>
        public Font Fallback()
        {
            // f is a copy of this struct, so Fallback leaves the font it is called on unchanged.
            var f = this;
            // The merge does not overwrite, so only parts unset here are filled. The default sets
            // name, size, bold and italic outright; colour, underline and vertical alignment count
            // as set only when those values are not empty or Inherit.
            f.Merge(new Font("Calibri", 11) { Color = Color.Auto, Underline = UnderlineStyle.None, VerticalAlign = VerticalTextAlignment.None, Style = FontStyle.Regular }, false);
            return f;
        }

        /// <summary>
        /// Compares Name through its getter but size through the raw field; the mask is compared
        /// first, so an unset name never matches a set "Calibri".
        /// </summary>
        public bool Equals(Font other) => attributes == other.attributes && Name == other.Name && size == other.size && style == other.style
            && strikethrough == other.strikethrough && underline == other.underline && color == other.color
            && verticalAlign == other.verticalAlign && family == other.family && themeFont == other.themeFont;

        public override bool Equals(object obj) => obj is Font f && Equals(f);

        /// <summary>
        /// Uses only the mask, Name, size and style, all of which Equals compares, so equal fonts
        /// hash alike.
        /// </summary>
        public override int GetHashCode() => ((int)attributes * 397) ^ Name.GetHashCode() ^ size.GetHashCode() ^ (int)style;

        public static bool operator ==(Font a, Font b) => a.Equals(b);

        public static bool operator !=(Font a, Font b) => !a.Equals(b);

        /// <summary>
        /// Shows "Empty" only when no part is set; otherwise it shows the name and size, with their
        /// defaults filled in when unset.
        /// </summary>
        public override string ToString() => IsEmpty() ? "Empty" : Name + " " + Size;
    }
}
