using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Applies a style (what the Format Cells dialog set: number format, alignment, font, border, fill, protection) to
    /// blocks of a sheet - the sheet's selection, or the blocks given - as a command that can be undone. The parts the
    /// style leaves unset keep each cell's own.
    /// </summary>
    public class FormatCellsActionCommand : Command
    {
        private CellsSnapshot before;

        /// <summary>Formats the sheet's selection; <paramref name="cellType"/> is the host's cell type set with the style (kept for the host).</summary>
        public FormatCellsActionCommand(StyleFormat style, Worksheet worksheet, bool? applyFont, object cellType)
            : base(worksheet)
        {
            Style = style;
            ApplyFont = applyFont;
            CellType = cellType;
            var list = new List<Reference>();
            if (worksheet != null)
                for (int i = 0; i < worksheet.View.SelectionCount; i++) list.Add(worksheet.View.GetSelection(i));
            References = list.ToArray();
        }

        /// <summary>Formats <paramref name="references"/>; <paramref name="userFormat"/> false leaves the font alone (null: as the style says).</summary>
        public FormatCellsActionCommand(IWorksheet worksheet, StyleFormat style, Reference[] references, bool? userFormat, bool forceNonActiveRow, bool isUndoRedoAction)
            : base((Worksheet)worksheet)
        {
            Style = style;
            ApplyFont = userFormat;
            References = references ?? new Reference[0];
        }

        public StyleFormat Style { get; }

        /// <summary>False: the style's font is not applied.</summary>
        public bool? ApplyFont { get; }

        public object CellType { get; }

        public Reference[] References { get; }

        /// <summary>The workbook of the sheet formatted.</summary>
        public Workbook Workbook => Worksheet?.Workbook;

        protected override CommandResult BeforeExecute(bool preCheck) => Worksheet == null || References.Length == 0 ? CommandResult.Failed : CommandResult.Succeed;

        public override void SaveUndoState() => before = new CellsSnapshot(Worksheet, References);

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var style = Style;
            if (ApplyFont == false) style.Font = Font.Empty;
            foreach (var r in References)
            {
                if (Worksheet.Range(r) is StyleTarget target) target.Modify((ref StyleFormat f) => f.Merge(style, true));
                Worksheet.WorkbookSet?.UIManager?.NotifyDataChanged(Worksheet, r.Row, r.Column, r.Row2, r.Column2, UI.ActionCategory.Style);
            }
            result.Worksheet = Worksheet;
            result.ActionCategory = UI.ActionCategory.Style;
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (before == null) return CommandResult.Failed;
            before.Restore();
            return CommandResult.Succeed;
        }
    }
}
