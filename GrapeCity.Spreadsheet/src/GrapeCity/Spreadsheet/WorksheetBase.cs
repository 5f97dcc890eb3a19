namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// What every sheet has: its name and its size.
    /// </summary>
    public abstract class WorksheetBase
    {
        public const int MaxRowCount = 1048576;
        public const int MaxColumnCount = 16384;

        protected WorksheetBase(string name)
        {
            Name = name;
            RowCount = MaxRowCount;
            ColumnCount = MaxColumnCount;
        }

        public virtual string Name { get; set; }

        public virtual int RowCount { get; set; }

        public virtual int ColumnCount { get; set; }

        /// <summary>The value of a cell (the computed result of its formula); null when empty.</summary>
        public abstract object GetValue(int row, int column);

        /// <summary>The value a cell holds itself (null for a cell a formula of another cell spills into).</summary>
        public abstract object GetUnspilledValue(int row, int column);

        /// <summary>The formula of a cell, or null.</summary>
        public abstract CalcEngine.Expression GetExpression(int row, int column);

        /// <summary>Clips a block to the sheet (a whole row or column given as -1 becomes all of it).</summary>
        public abstract void RefineAccessibleRangeReference(ref Reference reference);
    }
}
