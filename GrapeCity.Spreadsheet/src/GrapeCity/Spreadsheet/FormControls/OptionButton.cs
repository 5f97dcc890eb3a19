using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>An option button form control: of the option buttons sharing a linked cell, the cell holds the (1-based) number of the one chosen.</summary>
    public class OptionButton : Control, IOptionButton
    {
        public OptionButton(ControlShape shape)
            : base(shape, FormControl.OptionButton)
        {
        }

        /// <summary>The button's number among the option buttons of its sheet with the same linked cell.</summary>
        public int GroupIndex
        {
            get
            {
                var drawing = Shape?.WorksheetDrawing;
                if (drawing == null) return 1;
                int n = 0;
                for (int i = 0; i < drawing.Count; i++)
                    if (drawing[i] is ControlShape cs && cs.Control is OptionButton && cs.ControlFormat.LinkedCell == Shape.ControlFormat.LinkedCell)
                    {
                        n++;
                        if (cs == Shape) return n;
                    }
                return 1;
            }
        }

        public bool Checked
        {
            get => GetLinkedValue() is double d && (int)d == GroupIndex;
            set { if (value) SetLinkedValue((double)GroupIndex); }
        }

        /// <summary>The cell the button's group writes the number of the chosen button to.</summary>
        public string LinkedCell => Shape?.ControlFormat.LinkedCell;

        public override void PerformAction() => Checked = true;
    }
}
