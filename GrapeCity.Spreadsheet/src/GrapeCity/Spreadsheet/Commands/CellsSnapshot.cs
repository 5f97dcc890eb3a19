using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// What blocks of a sheet hold (values, formulas, styles, comments, hyperlinks, sparklines), the sheet's conditional
    /// formats and validations, and how its rows and columns are laid out (merged blocks too), kept to be put back when a
    /// command is undone.
    /// </summary>
    internal sealed class CellsSnapshot
    {
        // The conditional formats and validations are put back as groups, the merged blocks with the layout (not copied block by
        // block), so an undo keeps them whole.
        private const ManipulationOptions Parts = ManipulationParts.Reordered;
        private readonly Worksheet sheet;
        private readonly List<Reference> blocks = new List<Reference>();
        private readonly Worksheet saved;
        private readonly object layout, formats, validations;

        public CellsSnapshot(Worksheet sheet, IEnumerable<Reference> ranges)
        {
            this.sheet = sheet;
            saved = new Worksheet(sheet.Workbook, "~snapshot") { RowCount = sheet.RowCount, ColumnCount = sheet.ColumnCount };
            layout = sheet.LayoutManager.SaveState();
            formats = sheet.FormatConditions.SaveState();
            validations = sheet.DataValidations.SaveState();
            foreach (var r in ranges)
            {
                var b = Whole(r);
                blocks.Add(b);
                sheet.Copy(b.Row, b.Column, b.Row, b.Column, b.RowCount, b.ColumnCount, Parts, saved);
            }
        }

        private Reference Whole(Reference r)
        {
            int row = r.Row < 0 ? 0 : r.Row, column = r.Column < 0 ? 0 : r.Column;
            int row2 = r.Row < 0 ? sheet.RowCount - 1 : r.Row2, column2 = r.Column < 0 ? sheet.ColumnCount - 1 : r.Column2;
            return new Reference(row, column, row2, column2);
        }

        public IList<Reference> Blocks => blocks;

        /// <summary>Puts the blocks, the conditional formats, validations and the layout back as they were.</summary>
        public void Restore()
        {
            foreach (var b in blocks)
                saved.Copy(b.Row, b.Column, b.Row, b.Column, b.RowCount, b.ColumnCount, Parts, sheet);
            sheet.FormatConditions.RestoreState(formats);
            sheet.DataValidations.RestoreState(validations);
            sheet.LayoutManager.RestoreState(layout);
            sheet.MarkChanged();
        }
    }
}
