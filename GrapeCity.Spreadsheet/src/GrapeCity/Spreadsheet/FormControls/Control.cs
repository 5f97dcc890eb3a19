using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// The control a form-control shape holds (a check box, list box, scroll bar...; a plain one for buttons, labels
    /// and group boxes): it reads and writes its linked cell through the shape's <see cref="ControlShape.ControlFormat"/>.
    /// </summary>
    public class Control : DrawingObject, IFormControl, IControlFormat
    {
        public Control(ControlShape shape, FormControl kind)
            : base(shape?.WorksheetDrawing)
        {
            Parent = shape;
            Kind = kind;
        }

        /// <summary>The kind of form control.</summary>
        public FormControl Kind { get; }

        /// <summary>The shape holding the control.</summary>
        public ControlShape Shape => Parent as ControlShape;

        public bool Display3DShading { get; set; }

        /// <summary>How the mouse is with the control (over it, pressing it): the host sets it while the user acts.</summary>
        public ControlState State { get; set; }

        /// <summary>The control's current value as a whole number (the control format's value; a scroll bar keeps it in its linked cell,
        /// a list gives the first item shown).</summary>
        public virtual int Value
        {
            get => (int)(Shape?.ControlFormat.Value ?? 0);
            set { if (Shape != null) Shape.ControlFormat.Value = value; }
        }

        // The control's settings are those of its shape's control format.
        private IControlFormat Format => Shape.ControlFormat;

        string IControlFormat.LinkedCell { get => Format.LinkedCell; set => Format.LinkedCell = value; }

        string IControlFormat.ListFillRange { get => Format.ListFillRange; set => Format.ListFillRange = value; }

        int IControlFormat.DropDownLines { get => Format.DropDownLines; set => Format.DropDownLines = value; }

        decimal IControlFormat.Value { get => Format.Value; set => Format.Value = value; }

        decimal IControlFormat.Min { get => Format.Min; set => Format.Min = value; }

        decimal IControlFormat.Max { get => Format.Max; set => Format.Max = value; }

        decimal IControlFormat.SmallChange { get => Format.SmallChange; set => Format.SmallChange = value; }

        decimal IControlFormat.LargeChange { get => Format.LargeChange; set => Format.LargeChange = value; }

        SelectionMode IControlFormat.MultiSelect { get => Format.MultiSelect; set => Format.MultiSelect = value; }

        /// <summary>True for controls that keep their value in a linked cell (not buttons, labels or group boxes).</summary>
        public virtual bool IsLinkedCellSupported() => Kind != FormControl.Button && Kind != FormControl.Label && Kind != FormControl.GroupBox;

        /// <summary>True when a click released over the control runs its action; list boxes, scroll bars and spinners act
        /// through their own parts (items, arrows, thumb) instead.</summary>
        public virtual bool PerformActionOnClick => Kind != FormControl.ListBox && Kind != FormControl.ScrollBar && Kind != FormControl.Spinner;

        /// <summary>What the control does when the user works it (a button runs its action, a drop-down opens); nothing by default.</summary>
        public virtual void PerformAction()
        {
        }

        /// <summary>A copy of the control for a copied shape.</summary>
        internal Control CloneFor(ControlShape shape)
        {
            var copy = (Control)MemberwiseClone();
            copy.Parent = shape;
            copy.WorksheetDrawing = shape.WorksheetDrawing;
            copy.CopyState();
            return copy;
        }

        /// <summary>Gives a copy its own state (lists, selections).</summary>
        protected virtual void CopyState()
        {
        }

        /// <summary>The linked cell's value (null when there is no linked cell).</summary>
        protected object GetLinkedValue()
        {
            var place = LinkedPlace();
            return place.IsEmpty ? null : ((Worksheet)place.Worksheet).GetValue(place.Range.Row, place.Range.Column);
        }

        /// <summary>Writes the linked cell.</summary>
        protected void SetLinkedValue(object value)
        {
            var place = LinkedPlace();
            if (!place.IsEmpty)
                ((Worksheet)place.Worksheet).SetValue(place.Range.Row, place.Range.Column, value);
        }

        private WorksheetReference LinkedPlace()
        {
            var link = Shape?.ControlFormat.LinkedCell;
            var sheet = Shape?.WorksheetDrawing?.Worksheet;
            if (string.IsNullOrEmpty(link) || sheet == null) return WorksheetReference.Empty;
            return UI.UIHelper.GetWorksheetPlace(link, sheet, 0, 0, true, true);
        }
    }
}
