namespace GrapeCity.Spreadsheet
{
    /// <summary>The <see cref="IBorders"/> of a range or a named style, and one of its lines (<see cref="IBorder"/>).</summary>
    internal sealed class BorderAccessor : IBorders
    {
        private static readonly BordersIndex[] edges = { BordersIndex.EdgeLeft, BordersIndex.EdgeTop, BordersIndex.EdgeRight, BordersIndex.EdgeBottom };
        private readonly StyleTarget target;
        private readonly BordersIndex[] indexes;

        internal BorderAccessor(StyleTarget target)
            : this(target, edges)
        {
        }

        private BorderAccessor(StyleTarget target, BordersIndex[] indexes)
        {
            this.target = target;
            this.indexes = indexes;
        }

        public IBorder this[BordersIndex index] => new BorderAccessor(target, new[] { index });

        private BorderLine First => target.Read().Border[indexes[0]];

        public BorderLineStyle LineStyle
        {
            get => First.Style;
            set => Set(line => new BorderLine(value, line.Color));
        }

        public Color Color
        {
            get => First.Color;
            set => Set(line => new BorderLine(line.HasSetting() ? line.Style : BorderLineStyle.Thin, value));
        }

        public void ApplyBorder(Border border) => target.Modify((ref StyleFormat f) => f.Border.Merge(border, true));

        private void Set(System.Func<BorderLine, BorderLine> change)
        {
            target.Modify((ref StyleFormat f) =>
            {
                foreach (var i in indexes)
                    f.Border[i] = change(f.Border[i]);
            });
        }
    }
}
