using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// What blocks of a sheet hold (values, formulas, styles, comments, hyperlinks) and how its rows and columns are laid
    /// out, kept to be put back when a command is undone.
    /// </summary>
    internal sealed class CellsSnapshot
    {
        private readonly Worksheet sheet;
        private readonly List<Reference> blocks = new List<Reference>();
        private readonly Worksheet saved;
        private readonly object layout;
        private readonly List<KeyValuePair<Reference, string>> notes = new List<KeyValuePair<Reference, string>>();
        private readonly List<KeyValuePair<Reference, Hyperlink>> links = new List<KeyValuePair<Reference, Hyperlink>>();

        public CellsSnapshot(Worksheet sheet, IEnumerable<Reference> ranges)
        {
            this.sheet = sheet;
            saved = new Worksheet(sheet.Workbook, "~snapshot") { RowCount = sheet.RowCount, ColumnCount = sheet.ColumnCount };
            layout = sheet.LayoutManager.SaveState();
            foreach (var r in ranges)
            {
                var b = Whole(r);
                blocks.Add(b);
                sheet.Copy(b.Row, b.Column, b.Row, b.Column, b.RowCount, b.ColumnCount, ManipulationOptions.All, saved);
                foreach (var cm in sheet.GetCommentStorage().Items())
                    if (b.Contains(cm.Key.Row, cm.Key.Column) && cm.Value is Comment c)
                        notes.Add(new KeyValuePair<Reference, string>(cm.Key, c.Text));
                links.AddRange(sheet.HyperlinksIn(b));
            }
        }

        private Reference Whole(Reference r)
        {
            int row = r.Row < 0 ? 0 : r.Row, column = r.Column < 0 ? 0 : r.Column;
            int row2 = r.Row < 0 ? sheet.RowCount - 1 : r.Row2, column2 = r.Column < 0 ? sheet.ColumnCount - 1 : r.Column2;
            return new Reference(row, column, row2, column2);
        }

        public IList<Reference> Blocks => blocks;

        /// <summary>Puts the blocks and the layout back as they were.</summary>
        public void Restore()
        {
            foreach (var b in blocks)
            {
                saved.Copy(b.Row, b.Column, b.Row, b.Column, b.RowCount, b.ColumnCount, ManipulationOptions.All, sheet);
                var storage = sheet.GetCommentStorage();
                foreach (var cm in new List<KeyValuePair<Reference, CommentBase>>(storage.Items()))
                    if (b.Contains(cm.Key.Row, cm.Key.Column)) storage[cm.Key.Row, cm.Key.Column] = null;
                foreach (var h in sheet.HyperlinksIn(b)) sheet.SetHyperlink(h.Key.Row, h.Key.Column, null);
            }
            foreach (var n in notes) sheet.AddComment(n.Key.Row, n.Key.Column, n.Value);
            foreach (var l in links) sheet.SetHyperlink(l.Key.Row, l.Key.Column, l.Value);
            sheet.LayoutManager.RestoreState(layout);
            sheet.MarkChanged();
        }
    }
}
