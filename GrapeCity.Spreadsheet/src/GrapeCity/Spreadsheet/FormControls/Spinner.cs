using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A spinner form control: the up and down arrows of a scroll bar without its track.</summary>
    public class Spinner : ScrollBar
    {
        public Spinner(ControlShape shape)
            : base(shape, FormControl.Spinner)
        {
        }
    }
}
