namespace GrapeCity.Spreadsheet
{
    /// <summary>One part of a table style (the header row, the first row stripe...): its format and, for stripes, how many rows or columns a stripe spans.</summary>
    public sealed class TableStyleElement
    {
        private int stripeSize = 1;

        public TableStyleElement(TableStyleElementType type)
        {
            Type = type;
            Formatting = new DifferentialFormat();
        }

        public TableStyleElementType Type { get; }

        public DifferentialFormat Formatting { get; }

        /// <summary>The rows or columns a stripe spans (1..9); 1 for elements that are not stripes.</summary>
        public int StripeSize
        {
            get => stripeSize;
            set => stripeSize = value < 1 ? 1 : value > 9 ? 9 : value;
        }

        /// <summary>True when the element formats nothing (the style does not define it).</summary>
        public bool IsEmpty() => Formatting.IsEmpty() && stripeSize == 1;

        public void Clear()
        {
            Formatting.Clear();
            stripeSize = 1;
        }

        internal TableStyleElement Clone()
        {
            var copy = new TableStyleElement(Type) { stripeSize = stripeSize };
            copy.Formatting.StyleFormat = Formatting.StyleFormat;
            return copy;
        }
    }
}
