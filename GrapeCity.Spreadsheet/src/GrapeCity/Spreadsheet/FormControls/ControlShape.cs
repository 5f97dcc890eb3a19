/*
 * A drawing shape that owns a form control and that control's settings. The constructor builds the
 * settings, which point back at the shape, and then the control for the given kind; controls read
 * their linked cell and bounds through ControlFormat. Clone replaces both in the copy so they
 * point at the copy, not the source shape.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A shape holding a form control: the control, its settings (linked cell, list range, value bounds) and its text.</summary>
    public class ControlShape : Shape
    {
        private ControlFormatData format;

        public ControlShape(WorksheetDrawing drawing, FormControl kind)
            : base(drawing, ShapeType.ControlShape)
        {
            // Owner lets the settings reach this shape's control when MultiSelect is read or
            // written.
            format = new ControlFormatData { Owner = this };
            FormControlType = kind;
            Control = CreateControl(kind);
        }

        /// <summary>The control the shape holds.</summary>
        public Control Control { get; private set; }

        /// <summary>The control's settings.</summary>
        public IControlFormat ControlFormat => format;

        protected override IControlFormat GetControlFormat() => format;

        /// <summary>The font the control's text shows in.</summary>
        public Font GetCommonFont() => TextFont;

        private Control CreateControl(FormControl kind)
        {
            // Kinds without a case get a plain Control, whose PerformAction does nothing.
            switch (kind)
            {
                case FormControl.CheckBox: return new CheckBox(this);
                case FormControl.OptionButton: return new OptionButton(this);
                case FormControl.ListBox: return new ListBox(this);
                case FormControl.ComboBox: return new DropDown(this);
                case FormControl.ScrollBar: return new ScrollBar(this);
                case FormControl.Spinner: return new Spinner(this);
                default: return new Control(this, kind);
            }
        }

        public override Shape Clone()
        {
            // The format and control are replaced below so the copy shares neither with the
            // source.
            var copy = (ControlShape)base.Clone();
            copy.format = (ControlFormatData)format.Copy();
            // MemberwiseClone copies the Owner reference, so without this the copy's MultiSelect
            // would read the source shape's list box.
            copy.format.Owner = copy;
            copy.Control = Control.CloneFor(copy);
            return copy;
        }

        private sealed class ControlFormatData : IControlFormat
        {
            internal ControlShape Owner;

            /// <summary>The list box's selection mode (one item for other controls).</summary>
            public SelectionMode MultiSelect
            {
                // Not stored here: it is forwarded to the owner's list box. Other controls read
                // One and ignore writes.
                get => Owner?.Control is ListBox list ? list.MultiSelect : SelectionMode.One;
                set { if (Owner?.Control is ListBox list) list.MultiSelect = value; }
            }

            public string LinkedCell { get; set; }

            public string ListFillRange { get; set; }

            /// <summary>
            /// Defaults: 8 drop-down lines, a range of 0 to 100, and steps of 1 and 10.
            /// </summary>
            public int DropDownLines { get; set; } = 8;

            public decimal Value { get; set; }

            public decimal Min { get; set; }

            public decimal Max { get; set; } = 100;

            public decimal SmallChange { get; set; } = 1;

            public decimal LargeChange { get; set; } = 10;

            /// <summary>
            /// A shallow copy is enough because every field is a value or a string. The caller must
            /// still reset Owner.
            /// </summary>
            public IControlFormat Copy() => (IControlFormat)MemberwiseClone();
        }
    }
}
