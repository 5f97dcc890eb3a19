/*
 * Result of a conditional formatting pre-paint step: the highlight style to apply and whether the
 * step succeeded. The constructor sets only these two, so the internal Order, Dirty and
 * NeedsRefresh values start at zero or false.
 */
namespace FarPoint.Win.Spread
{
    public class PrePaintResult
    {
        internal bool needsRefresh;
        private HighlightConditionalFormattingStyle style;
        private int order;
        private bool dirty;
        private bool success;

        internal bool NeedsRefresh { get { return needsRefresh; } set { needsRefresh = value; } }

        public PrePaintResult(HighlightConditionalFormattingStyle style, bool success)
        {
            this.style = style;
            this.success = success;
        }

        public HighlightConditionalFormattingStyle Style { get { return style; } internal set { style = value; } }
        internal int Order { get { return order; } set { order = value; } }
        internal bool Dirty { get { return dirty; } set { dirty = value; } }
        public bool Success { get { return success; } internal set { success = value; } }
    }
}
