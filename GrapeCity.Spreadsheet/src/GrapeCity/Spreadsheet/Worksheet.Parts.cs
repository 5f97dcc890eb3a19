using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The parts of a block a copy, move or clear takes besides its cells' values and styles, as the options name them:
    /// notes and threaded comments, hyperlinks, conditional formats, validations, sparklines and merged blocks; and the
    /// layout and styles of whole rows and columns a move or copy takes along.
    /// </summary>
    public partial class Worksheet
    {
        /// <summary>Gives the block of <paramref name="target"/> at (toRow, toColumn) the parts of the block <paramref name="from"/> of this sheet.</summary>
        private void CopyParts(Reference from, Worksheet target, int toRow, int toColumn, ManipulationOptions options)
        {
            int dr = toRow - from.Row, dc = toColumn - from.Column;
            var to = new Reference(toRow, toColumn, toRow + from.RowCount - 1, toColumn + from.ColumnCount - 1);
            if (ManipulationParts.Comments(options))
            {
                var notes = comments?.Items().Where(kv => from.Contains(kv.Key.Row, kv.Key.Column)).ToList();
                foreach (var kv in target.comments?.Items().ToList() ?? new List<KeyValuePair<Reference, CommentBase>>())
                    if (to.Contains(kv.Key.Row, kv.Key.Column)) target.comments[kv.Key.Row, kv.Key.Column] = null;
                foreach (var kv in notes ?? new List<KeyValuePair<Reference, CommentBase>>())
                    target.GetCommentStorage()[kv.Key.Row + dr, kv.Key.Column + dc] = CopyComment(kv.Value, target, kv.Key.Row + dr, kv.Key.Column + dc);
            }
            if (ManipulationParts.Hyperlinks(options))
            {
                var links = HyperlinksIn(from);
                foreach (var kv in target.HyperlinksIn(to)) target.SetHyperlink(kv.Key.Row, kv.Key.Column, null);
                foreach (var kv in links)
                    target.SetHyperlink(kv.Key.Row + dr, kv.Key.Column + dc, new Hyperlink(kv.Value.Type)
                    {
                        Address = kv.Value.Address, SubAddress = kv.Value.SubAddress, ScreenTip = kv.Value.ScreenTip, TextToDisplay = kv.Value.TextToDisplay,
                    });
            }
            if (ManipulationParts.ConditionalFormats(options) && (formatConditions != null || target.formatConditions != null))
                target.FormatConditions.CopyFrom(FormatConditions, from, toRow, toColumn);
            if (ManipulationParts.DataValidations(options) && (dataValidations != null || target.dataValidations != null))
                target.DataValidations.CopyFrom(DataValidations, from, toRow, toColumn);
            if (ManipulationParts.Sparklines(options) && (IsSparklineAvailable() || target.IsSparklineAvailable()))
            {
                target.Sparklines.Clear(to.Row, to.Column, to.Row2, to.Column2, true, false);
                Sparklines.Copy(from.Row, from.Column, target.Sparklines, toRow, toColumn, from.RowCount, from.ColumnCount);
            }
            if (ManipulationParts.MergedCells(options))
            {
                var merged = LayoutManager.MergedCells.Find(from.Row, from.Column, from.Row2, from.Column2)
                    .Where(m => from.Contains(m.Row, m.Column) && from.Contains(m.Row2, m.Column2)).ToList();
                target.LayoutManager.MergedCells.UnMerge(to.Row, to.Column, to.Row2, to.Column2, false);
                foreach (var m in merged) target.LayoutManager.MergedCells.Merge(m.Row + dr, m.Column + dc, m.Row2 + dr, m.Column2 + dc);
            }
        }

        /// <summary>A copy of a note or threaded comment (with its replies) for the cell (row, column) of <paramref name="sheet"/>.</summary>
        internal static CommentBase CopyComment(CommentBase comment, Worksheet sheet, int row, int column)
        {
            if (comment is Comment note)
                return new Comment(sheet, row, column, note.RichText?.Clone() ?? new RichText()) { Author = note.Author, Date = note.Date, Visible = note.Visible };
            var thread = (ThreadedComment)comment;
            var copy = new ThreadedComment(sheet, row, column, thread.Text(), thread.Person) { Date = thread.Date, Resolved = thread.Resolved };
            for (int i = 0; i < thread.Count; i++)
                if (thread.Replies[i] is ThreadedComment reply)
                    copy.RestoreReply(i, (ThreadedComment)CopyComment(reply, sheet, row, column));
            return copy;
        }

        /// <summary>Takes the parts the options name (beyond values, styles and comments) off a block.</summary>
        private void ClearParts(Reference block, ManipulationOptions options)
        {
            if (ManipulationParts.Hyperlinks(options))
                foreach (var kv in HyperlinksIn(block)) SetHyperlink(kv.Key.Row, kv.Key.Column, null);
            if (ManipulationParts.ConditionalFormats(options)) formatConditions?.Clear(block.Row, block.Column, block.Row2, block.Column2);
            if (ManipulationParts.DataValidations(options)) dataValidations?.Clear(block.Row, block.Column, block.Row2, block.Column2);
            if (ManipulationParts.Sparklines(options)) sparklines?.Clear(block.Row, block.Column, block.Row2, block.Column2, true, false);
            if (ManipulationParts.MergedCells(options)) LayoutManager.MergedCells.UnMerge(block.Row, block.Column, block.Row2, block.Column2, true);
        }

        /// <summary>
        /// Moves (with <paramref name="copy"/>, copies) the layout (sizes, visibility, outline levels) of <paramref name="count"/>
        /// whole rows (columns) from <paramref name="from"/> to <paramref name="to"/> of <paramref name="target"/>, and the styles
        /// they had (<paramref name="styles"/>, taken before; null: styles stay); the rows (columns) a move leaves get the defaults.
        /// </summary>
        private void MoveAxes(bool rows, int from, int to, int count, Worksheet target, List<KeyValuePair<int, StyleFormat>> styles, bool copy)
        {
            if (styles != null)
            {
                var own = rows ? rowStyles : columnStyles;
                var targetStyles = rows ? target.rowStyles : target.columnStyles;
                if (!copy) for (int i = 0; i < count; i++) own.Remove(from + i);
                for (int i = 0; i < count; i++) targetStyles.Remove(to + i);
                foreach (var kv in styles) targetStyles[kv.Key - from + to] = kv.Value;
            }
            LayoutManager.MoveAxis(rows, from, target.LayoutManager, to, count, copy);
        }

        /// <summary>The styles of the <paramref name="count"/> rows (columns) from <paramref name="from"/>.</summary>
        private List<KeyValuePair<int, StyleFormat>> AxisStyles(bool rows, int from, int count)
            => (rows ? rowStyles : columnStyles).Where(kv => kv.Key >= from && kv.Key < from + count).ToList();

        /// <summary>A block given with -1 made concrete: a row of -1 stands for whole columns, a column of -1 for whole rows (as many as both sheets have).</summary>
        private void WholeAxes(Worksheet target, ref int fromRow, ref int toRow, ref int rowCount, ref int fromColumn, ref int toColumn, ref int columnCount)
        {
            if (fromRow < 0) { fromRow = toRow = 0; rowCount = System.Math.Min(RowCount, target.RowCount); }
            if (fromColumn < 0) { fromColumn = toColumn = 0; columnCount = System.Math.Min(ColumnCount, target.ColumnCount); }
        }
    }
}
