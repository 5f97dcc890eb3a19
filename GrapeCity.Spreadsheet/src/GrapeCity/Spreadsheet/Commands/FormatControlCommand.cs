/*
 * Applies the format-control dialog's result to one shape as a command that can be undone.
 * SaveUndoState clones the shape, then ExecuteCore copies the edited copy's general settings onto
 * it and writes each control setting the caller put on the command. Undo copies the clone's
 * settings back. A null property keeps the shape's own value, and for a control shape an empty
 * LinkedCell or ListFillRange clears that link. SaveUndoState has to run before ExecuteCore, or
 * Undo returns Failed.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Applies what the format-control dialog set: the edited copy's shape settings, and the control settings the
    /// dialog's pages put on the command (those left null keep the shape's); undo gives the shape back its old ones.
    /// </summary>
    public class FormatControlCommand : ShapeActionsCommand
    {
        /// <summary>
        /// The shape changed in place; edited is only read from.
        /// </summary>
        private readonly Shape shape;
        private readonly Shape edited;
        /// <summary>
        /// Set by SaveUndoState; while it is null, Undo returns Failed.
        /// </summary>
        private Shape saved;

        public FormatControlCommand(Shape shape, Shape edited)
            : base(shape?.WorksheetDrawing?.Worksheet, new[] { shape }, Actions.FormatControl)
        {
            this.shape = shape;
            this.edited = edited;
        }

        public string AlternativeText { get; set; }

        public bool? Display3DShading { get; set; }

        public bool? AutoSize { get; set; }

        public string LinkedCell { get; set; }

        public string ListFillRange { get; set; }

        public int? DropDownLines { get; set; }

        public SelectionMode? MultiSelect { get; set; }

        public decimal? Value { get; set; }

        public decimal? Min { get; set; }

        public decimal? Max { get; set; }

        public decimal? SmallChange { get; set; }

        public decimal? LargeChange { get; set; }

        /// <summary>The state a check box takes (null keeps it).</summary>
        public CheckState? CheckState { get; set; }

        /// <summary>
        /// Taken before ExecuteCore changes the shape, and Undo reads every setting back from it.
        /// </summary>
        public override void SaveUndoState() => saved = shape.Clone();

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            // The edited copy goes first, so AlternativeText and AutoSize set on the command
            // override the copy's values.
            if (edited != null) CopyShape(edited, shape);
            if (AlternativeText != null) shape.AlternativeText = AlternativeText;
            if (AutoSize.HasValue) shape.AutoSize = AutoSize.Value;
            if (shape is ControlShape cs)
            {
                var f = cs.ControlFormat;
                // Null keeps the current link, an empty string clears it to null, and any other
                // text replaces it.
                if (LinkedCell != null) f.LinkedCell = LinkedCell.Length == 0 ? null : LinkedCell;
                if (ListFillRange != null) f.ListFillRange = ListFillRange.Length == 0 ? null : ListFillRange;
                if (DropDownLines.HasValue) f.DropDownLines = DropDownLines.Value;
                if (Min.HasValue) f.Min = Min.Value;
                if (Max.HasValue) f.Max = Max.Value;
                if (SmallChange.HasValue) f.SmallChange = SmallChange.Value;
                if (LargeChange.HasValue) f.LargeChange = LargeChange.Value;
                if (Display3DShading.HasValue) cs.Control.Display3DShading = Display3DShading.Value;
                // MultiSelect only touches a ListBox and CheckState only a CheckBox; on other
                // controls these settings are ignored.
                if (MultiSelect.HasValue && cs.Control is ListBox list) list.MultiSelect = MultiSelect.Value;
                if (CheckState.HasValue && cs.Control is CheckBox box) box.Value = CheckState.Value;
                if (Value.HasValue)
                {
                    // A scroll bar takes the value through its control as an int, so the cast
                    // truncates (3.7 becomes 3). Other controls keep the decimal on the format.
                    if (cs.Control is ScrollBar bar) bar.Value = (int)Value.Value;
                    else f.Value = Value.Value;
                }
            }
            result.ActionCategory = UI.ActionCategory.Drawing;
            // Redraws the whole sheet, from cell 0,0 to the last row and column, in the drawing
            // category.
            Worksheet?.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet, 0, 0, Worksheet.RowCount - 1, Worksheet.ColumnCount - 1, UI.ActionCategory.Drawing);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (saved == null) return CommandResult.Failed;
            // The general settings come back first; the control settings follow only when both the
            // shape and the clone are control shapes.
            CopyShape(saved, shape);
            if (shape is ControlShape cs && saved is ControlShape old)
            {
                var f = cs.ControlFormat;
                var o = old.ControlFormat;
                f.LinkedCell = o.LinkedCell;
                f.ListFillRange = o.ListFillRange;
                f.DropDownLines = o.DropDownLines;
                f.Min = o.Min;
                f.Max = o.Max;
                f.SmallChange = o.SmallChange;
                f.LargeChange = o.LargeChange;
                f.Value = o.Value;
                cs.Control.Display3DShading = old.Control.Display3DShading;
                if (cs.Control is ListBox list && old.Control is ListBox oldList) list.MultiSelect = oldList.MultiSelect;
                // The check box state is put back only when this command set CheckState, while
                // MultiSelect is put back whenever both controls are list boxes.
                if (CheckState.HasValue && cs.Control is CheckBox box && old.Control is CheckBox oldBox) box.Value = oldBox.Value;
            }
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }

        /// <summary>The settings of a shape the dialog edits (name, text, placement, protection, printing).</summary>
        private static void CopyShape(Shape from, Shape to)
        {
            // Used in both directions, edited copy to shape on execute and clone to shape on undo,
            // so a setting added here is both applied and undone.
            to.Name = from.Name;
            to.AlternativeText = from.AlternativeText;
            to.Text = from.Text;
            to.TextFont = from.TextFont;
            to.Placement = from.Placement;
            to.Locked = from.Locked;
            to.LockedText = from.LockedText;
            to.PrintObject = from.PrintObject;
            to.Visible = from.Visible;
            to.LockAspectRatio = from.LockAspectRatio;
            to.AutoSize = from.AutoSize;
            to.Enabled = from.Enabled;
        }
    }
}
