namespace GrapeCity.Spreadsheet
{
    /// <summary>A table style of a workbook.</summary>
    public sealed class TableStyle : ITableStyle
    {
        public TableStyle(string name, bool isPivotStyle, bool isTableStyle)
        {
            Name = name;
            IsPivotStyle = isPivotStyle;
            IsTableStyle = isTableStyle;
        }

        public string Name { get; }

        public bool IsPivotStyle { get; }

        public bool IsTableStyle { get; }

        public override string ToString() => Name;
    }
}
