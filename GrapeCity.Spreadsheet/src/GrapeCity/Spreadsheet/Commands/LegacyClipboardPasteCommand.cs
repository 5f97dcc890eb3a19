/*
 * Pastes a stream written by the legacy copy in four steps. BeforeExecute only checks that the
 * stream deserializes. SaveUndoState snapshots the target cells. ExecuteCore deserializes the
 * stream again and writes it through LegacyClipboardData.Put. Undo restores the snapshot. Each
 * read starts at the stream's beginning, because FromStream resets the position when the stream
 * can seek.
 */
using System.IO;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Pastes a block the earlier grid's copy put in a stream (see <see cref="LegacyClipboardCopyCommand"/>) into
    /// (row, column)-(row2, column2): repeated over the block when it is a whole multiple of the copy, only the parts
    /// <see cref="ManipulationOptions"/> names. Undo puts the block back.
    /// </summary>
    public class LegacyClipboardPasteCommand : Command
    {
        private readonly Reference block;
        private readonly Stream data;
        private CellsSnapshot before;

        public LegacyClipboardPasteCommand(Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions options, Stream data)
            : base(worksheet)
        {
            block = new Reference(row, column, row2, column2);
            ManipulationOptions = options;
            this.data = data;
        }

        public ManipulationOptions ManipulationOptions { get; }

        public override void SaveUndoState()
        {
            var copied = LegacyClipboardData.FromStream(data);
            // The snapshot covers the larger of the target block and the copied size, because Put
            // writes at least one whole copy even into a smaller target. For example, a 1x1 target
            // with a 3x2 copy snapshots 3 rows by 2 columns. The range is clipped at the sheet's
            // last row and column.
            int rows = System.Math.Max(block.RowCount, copied?.RowCount ?? 1), columns = System.Math.Max(block.ColumnCount, copied?.ColumnCount ?? 1);
            before = new CellsSnapshot(Worksheet, new[] { new Reference(block.Row, block.Column, System.Math.Min(Worksheet.RowCount - 1, block.Row + rows - 1), System.Math.Min(Worksheet.ColumnCount - 1, block.Column + columns - 1)) });
        }

        protected override CommandResult BeforeExecute(bool preCheck) => LegacyClipboardData.FromStream(data) == null ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var copied = LegacyClipboardData.FromStream(data);
            // Returns without setting the result when the stream no longer deserializes.
            if (copied == null) return;
            copied.Put(Worksheet, block.Row, block.Column, block.Row2, block.Column2, ManipulationOptions);
            result.Worksheet = Worksheet;
            result.ActionCategory = UI.ActionCategory.Value;
            // The notified range uses the same larger size, so it covers every cell Put may have
            // written.
            Worksheet.WorkbookSet?.UIManager?.NotifyDataChanged(Worksheet, block.Row, block.Column, block.Row + System.Math.Max(block.RowCount, copied.RowCount) - 1,
                block.Column + System.Math.Max(block.ColumnCount, copied.ColumnCount) - 1, UI.ActionCategory.Value);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (before == null) return CommandResult.Failed;
            before.Restore();
            return CommandResult.Succeed;
        }
    }
}
