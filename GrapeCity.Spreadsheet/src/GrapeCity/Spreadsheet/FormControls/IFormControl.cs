namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A form control of a sheet (the control a control shape holds).</summary>
    public interface IFormControl
    {
        /// <summary>The shape holding the control.</summary>
        ControlShape Shape { get; }

        bool Enabled { get; set; }

        /// <summary>True when the control is drawn with 3-D shading.</summary>
        bool Display3DShading { get; set; }
    }
}
