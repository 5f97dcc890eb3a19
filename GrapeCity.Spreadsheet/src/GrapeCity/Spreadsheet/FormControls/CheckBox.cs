using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A check box form control: its state is kept in its linked cell (TRUE, FALSE, or #N/A when mixed).</summary>
    public class CheckBox : Control, ICheckBox
    {
        private CheckState value = CheckState.Unchecked;

        public CheckBox(ControlShape shape)
            : base(shape, FormControl.CheckBox)
        {
        }

        public new CheckState Value
        {
            get
            {
                object linked = GetLinkedValue();
                if (linked is bool b) return b ? CheckState.Checked : CheckState.Unchecked;
                if (linked is GrapeCity.CalcEngine.CalcError) return CheckState.Indeterminate;
                return value;
            }
            set
            {
                this.value = value;
                SetLinkedValue(value == CheckState.Indeterminate ? (object)GrapeCity.CalcEngine.CalcError.NotAvailable : value == CheckState.Checked);
            }
        }

        /// <summary>Clicking turns a checked box off and any other on.</summary>
        public override void PerformAction() => Value = Value == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;

        CheckState ICheckBox.CheckState { get => Value; set => Value = value; }
    }
}
