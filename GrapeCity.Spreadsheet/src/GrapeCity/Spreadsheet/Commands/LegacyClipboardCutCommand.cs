namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Cuts a block in the earlier grid's way: its cells go into a stream (the result's <see cref="CommandResult.CustomData"/>)
    /// and the parts <see cref="ManipulationOptions"/> names are cleared from the sheet. Undo puts them back.
    /// </summary>
    public class LegacyClipboardCutCommand : Command
    {
        private readonly Reference block;
        private CellsSnapshot before;

        public LegacyClipboardCutCommand(Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions options)
            : base(worksheet)
        {
            block = new Reference(row, column, row2, column2);
            ManipulationOptions = options;
        }

        public ManipulationOptions ManipulationOptions { get; }

        public override void SaveUndoState() => before = new CellsSnapshot(Worksheet, new[] { block });

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var parts = ManipulationOptions & ManipulationOptions.All;
            if (parts == ManipulationOptions.None) parts = ManipulationOptions.All;
            result.CustomData = LegacyClipboardData.Take(Worksheet, block, parts).ToStream();
            Worksheet.Clear(block.Row, block.Column, block.RowCount, block.ColumnCount, parts);
            result.Worksheet = Worksheet;
            result.CommandAction = CommandActions.Cut;
            result.ActionCategory = UI.ActionCategory.Value;
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (before == null) return CommandResult.Failed;
            before.Restore();
            return CommandResult.Succeed;
        }
    }
}
