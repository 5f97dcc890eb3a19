/*
 * Holds a cell style's alignment values next to a bit set that records which of them were
 * explicitly assigned. Each property setter stores its value and raises the matching flag, so a
 * part counts as set even when it is assigned its default. IsSet, Reset and Merge read and change
 * the flags together with the values, and Merge layers one alignment's set parts over or under
 * another's. Equality covers both the flags and the values.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The alignment of a cell style; only the parts it sets apply over the style below.</summary>
    [Serializable]
    public struct Alignment : IEquatable<Alignment>
    {
        private HorizontalAlignment hAlignment;
        private VerticalAlignment vAlignment;
        private bool wrapText;
        private bool shrinkToFit;
        private int textRotation;
        private int indent;
        /// <summary>
        /// One flag per settable part. A value whose flag is clear is not applied over the style
        /// below.
        /// </summary>
        private AlignmentAttributes attributes;

        /// <summary>
        /// Has no flags set, so IsEmpty is true for it.
        /// </summary>
        public static readonly Alignment Empty = default(Alignment);

        public AlignmentAttributes Attributes => attributes;

        public HorizontalAlignment HAlignment
        {
            get => hAlignment;
            set { hAlignment = value; attributes |= AlignmentAttributes.HAlignment; }
        }

        /// <summary>The vertical alignment; bottom when not set.</summary>
        public VerticalAlignment VAlignment
        {
            // An unset vertical alignment reads as Bottom, whatever the field holds.
            get => (attributes & AlignmentAttributes.VAlignment) != 0 ? vAlignment : VerticalAlignment.Bottom;
            set { vAlignment = value; attributes |= AlignmentAttributes.VAlignment; }
        }

        public bool WrapText
        {
            get => wrapText;
            set { wrapText = value; attributes |= AlignmentAttributes.WrapText; }
        }

        public bool ShrinkToFit
        {
            get => shrinkToFit;
            set { shrinkToFit = value; attributes |= AlignmentAttributes.ShrinkToFit; }
        }

        /// <summary>Degrees (-90..90), or 255 for text stacked vertically.</summary>
        public int TextRotation
        {
            get => textRotation;
            set { textRotation = value; attributes |= AlignmentAttributes.TextRotation; }
        }

        public int Indent
        {
            get => indent;
            set { indent = value; attributes |= AlignmentAttributes.Indent; }
        }

        public bool IsEmpty() => (attributes & AlignmentAttributes.All) == 0;

        /// <summary>True when every part named is set; the HorizontalAlignment* values also ask for that horizontal value.</summary>
        public bool IsSet(AlignmentAttributes attribute)
        {
            // Every plain flag asked for must be set. For example, asking for WrapText and Indent
            // when only WrapText is set gives false.
            var plain = attribute & AlignmentAttributes.All;
            if (plain != 0 && (attributes & plain) != plain) return false;
            // The horizontal-value checks need the HAlignment flag as well as the matching value,
            // so a Left still in the field with its flag clear does not count.
            bool h = (attributes & AlignmentAttributes.HAlignment) != 0;
            if ((attribute & AlignmentAttributes.HorizontalAlignmentLeft) != 0 && !(h && hAlignment == HorizontalAlignment.Left)) return false;
            if ((attribute & AlignmentAttributes.HorizontalAlignmentCenter) != 0 && !(h && hAlignment == HorizontalAlignment.Center)) return false;
            if ((attribute & AlignmentAttributes.HorizontalAlignmentRight) != 0 && !(h && hAlignment == HorizontalAlignment.Right)) return false;
            // Asking for None reports false rather than true by default.
            return attribute != AlignmentAttributes.None;
        }

        public void Reset(AlignmentAttributes attribute)
        {
            // Clears the named flags and puts each named value back to its default, so Equals,
            // which compares the fields, sees no value left over.
            attributes &= ~(attribute & AlignmentAttributes.All);
            if ((attribute & AlignmentAttributes.HAlignment) != 0) hAlignment = HorizontalAlignment.General;
            if ((attribute & AlignmentAttributes.VAlignment) != 0) vAlignment = VerticalAlignment.Bottom;
            if ((attribute & AlignmentAttributes.WrapText) != 0) wrapText = false;
            if ((attribute & AlignmentAttributes.ShrinkToFit) != 0) shrinkToFit = false;
            if ((attribute & AlignmentAttributes.TextRotation) != 0) textRotation = 0;
            if ((attribute & AlignmentAttributes.Indent) != 0) indent = 0;
        }

        /// <summary>Takes the parts <paramref name="other"/> sets: all when <paramref name="overwrite"/>, else only those unset here.</summary>
        public void Merge(Alignment other, bool overwrite)
        {
            // Without overwrite, parts already set here win. If this sets WrapText and other sets
            // WrapText and Indent, only Indent is taken.
            var take = (overwrite ? other.attributes : other.attributes & ~attributes) & AlignmentAttributes.All;
            if ((take & AlignmentAttributes.HAlignment) != 0) hAlignment = other.hAlignment;
            if ((take & AlignmentAttributes.VAlignment) != 0) vAlignment = other.vAlignment;
            if ((take & AlignmentAttributes.WrapText) != 0) wrapText = other.wrapText;
            if ((take & AlignmentAttributes.ShrinkToFit) != 0) shrinkToFit = other.shrinkToFit;
            if ((take & AlignmentAttributes.TextRotation) != 0) textRotation = other.textRotation;
            if ((take & AlignmentAttributes.Indent) != 0) indent = other.indent;
            // The taken parts become set here, so a later merge without overwrite keeps them.
            attributes |= take;
        }

        /// <summary>
        /// Compares VAlignment through the property, so two unset vertical alignments both read as
        /// Bottom.
        /// </summary>
        public bool Equals(Alignment other) => attributes == other.attributes && hAlignment == other.hAlignment && VAlignment == other.VAlignment
            && wrapText == other.wrapText && shrinkToFit == other.shrinkToFit && textRotation == other.textRotation && indent == other.indent;

        public override bool Equals(object obj) => obj is Alignment a && Equals(a);

        /// <summary>
        /// Folds the flags with the horizontal, vertical, rotation and indent values. Wrap and
        /// shrink are left out of the hash.
        /// </summary>
        public override int GetHashCode() => ((int)attributes * 397) ^ ((int)hAlignment << 4) ^ (int)vAlignment ^ (textRotation << 8) ^ indent;
    }
}
