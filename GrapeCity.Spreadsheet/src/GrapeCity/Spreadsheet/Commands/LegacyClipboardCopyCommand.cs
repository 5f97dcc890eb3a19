using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Copies (or cuts) a block in the earlier grid's way: the block's cells go into a stream (the result's
    /// <see cref="CommandResult.CustomData"/>, a MemoryStream the grid puts on the clipboard) and the block shows as copied.
    /// </summary>
    public class LegacyClipboardCopyCommand : Command
    {
        /// <summary>Run on the sheet holding the copy before it is taken (the grid clears its password cells there).</summary>
        public delegate void FinalyClipboardCopy(Worksheet sheet, Reference reference);

        private readonly Reference block;
        private readonly bool markCopied;
        private readonly FinalyClipboardCopy finalyCopy;

        public LegacyClipboardCopyCommand(Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions options, bool cut, bool markCopied, FinalyClipboardCopy finalyCopy = null)
            : base(worksheet)
        {
            block = new Reference(row, column, row2, column2);
            ManipulationOptions = options;
            Cut = cut;
            this.markCopied = markCopied;
            this.finalyCopy = finalyCopy;
            UndoSupport = UndoSupport.None;
        }

        public ManipulationOptions ManipulationOptions { get; }

        public bool Cut { get; }

        public override bool StopClipboardCopying => false;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var sheet = Worksheet;
            if (finalyCopy != null)
            {
                // The delegate may change what is copied, so it works on a copy of the block, never on the sheet itself.
                var copy = new Worksheet(sheet.Workbook, "~clipboard") { RowCount = sheet.RowCount, ColumnCount = sheet.ColumnCount };
                sheet.Copy(block.Row, block.Column, block.Row, block.Column, block.RowCount, block.ColumnCount, ManipulationOptions.All, copy);
                finalyCopy(copy, block);
                sheet = copy;
            }
            result.CustomData = LegacyClipboardData.Take(sheet, block, ManipulationOptions).ToStream();
            if (markCopied)
            {
                var refs = new[] { new WorksheetReference(Worksheet, block) };
                Worksheet.WorkbookSet?.StartClipboardUI(refs, Cut);
                result.CopyingRanges = refs;
            }
            result.CommandAction = Cut ? CommandActions.Cut : CommandActions.Copy;
            result.ActionCategory = ActionCategory.None;
        }
    }
}
