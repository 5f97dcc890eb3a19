/*
 * Reads and rewrites the Fill of a StyleTarget's format. Every getter reads the target afresh.
 * Every setter rebuilds the whole Fill through target.Modify and carries over the parts it doesn't
 * change.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>The <see cref="IInterior"/> of a range or a named style.</summary>
    internal sealed class InteriorAccessor : IInterior
    {
        private readonly StyleTarget target;
        private readonly Workbook workbook;

        internal InteriorAccessor(StyleTarget target, Workbook workbook)
        {
            this.target = target;
            this.workbook = workbook;
        }

        private Fill Current => target.Read().Fill;

        public Color Color
        {
            get => Current.BackgroundColor;
            // An empty color clears the fill to NoFill. Otherwise a fill that is empty or has
            // pattern None gets Solid so the color shows, and a set pattern and its color are
            // kept.
            set => target.Modify((ref StyleFormat f) =>
                f.Fill = value.IsEmpty() ? Fill.NoFill : new Fill(f.Fill.IsEmpty() || f.Fill.PatternType == PatternType.None ? PatternType.Solid : f.Fill.PatternType, f.Fill.PatternColor, value));
        }

        public PatternType Pattern
        {
            get => Current.IsEmpty() ? PatternType.None : Current.PatternType;
            set => target.Modify((ref StyleFormat f) => f.Fill = new Fill(value, f.Fill.PatternColor, f.Fill.BackgroundColor));
        }

        public Color PatternColor
        {
            get => Current.PatternColor;
            set => target.Modify((ref StyleFormat f) => f.Fill = new Fill(f.Fill.IsEmpty() ? PatternType.Solid : f.Fill.PatternType, value, f.Fill.BackgroundColor));
        }

        public void ApplyInterior(Fill fill) => target.Modify((ref StyleFormat f) => f.Fill = fill);

        /// <summary>
        /// Gives Empty when no workbook was given; otherwise the workbook's styles work the
        /// gradient out from the current fill.
        /// </summary>
        public GradientFillEffect Gradient => workbook == null ? GradientFillEffect.Empty : workbook.Styles.GetGradientEffect(Current);
    }
}
