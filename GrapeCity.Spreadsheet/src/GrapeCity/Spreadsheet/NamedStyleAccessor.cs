/*
 * Shows one named style of a Styles table through IStyle, with the style's name as its key. Each
 * getter reads the current StyleFormat by name, and each setter reads it, changes it and writes it
 * back, so the accessor keeps no copy and sees later changes to the style. Font, Interior and
 * Borders each return a new accessor that reads and writes through this one.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>A named style of a <see cref="Styles"/> table as <see cref="IStyle"/>.</summary>
    internal sealed class NamedStyleAccessor : StyleTarget, IStyle
    {
        private readonly Styles styles;

        internal NamedStyleAccessor(Styles styles, string name)
        {
            this.styles = styles;
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Enum.IsDefined with a string matches a member name exactly, case included.
        /// </summary>
        public bool BuiltIn => System.Enum.IsDefined(typeof(BuiltInStyle), Name);

        internal override StyleFormat Read() => styles.GetNamed(Name);

        internal override void Modify(StyleModifier modifier)
        {
            // The format is fetched, changed by the modifier through ref, then stored again;
            // without SetNamed the change would be lost.
            var f = styles.GetNamed(Name);
            modifier(ref f);
            styles.SetNamed(Name, f);
        }

        public bool Locked { get => Read().Protection.Locked; set => Modify((ref StyleFormat f) => f.Protection.Locked = value); }

        public bool FormulaHidden { get => Read().Protection.FormulaHidden; set => Modify((ref StyleFormat f) => f.Protection.FormulaHidden = value); }

        /// <summary>
        /// The new NumberFormat looks its built-in id up from the code.
        /// </summary>
        public string NumberFormat { get => Read().NumberFormat.FormatCode; set => Modify((ref StyleFormat f) => f.NumberFormat = new NumberFormat(value)); }

        public HorizontalAlignment HorizontalAlignment { get => Read().Alignment.HAlignment; set => Modify((ref StyleFormat f) => f.Alignment.HAlignment = value); }

        public VerticalAlignment VerticalAlignment { get => Read().Alignment.VAlignment; set => Modify((ref StyleFormat f) => f.Alignment.VAlignment = value); }

        public bool WrapText { get => Read().Alignment.WrapText; set => Modify((ref StyleFormat f) => f.Alignment.WrapText = value); }

        public int IndentLevel { get => Read().Alignment.Indent; set => Modify((ref StyleFormat f) => f.Alignment.Indent = value); }

        public IFont Font => new FontAccessor(this);

        public IInterior Interior => new InteriorAccessor(this, styles.Workbook);

        public IBorders Borders => new BorderAccessor(this);
    }
}
