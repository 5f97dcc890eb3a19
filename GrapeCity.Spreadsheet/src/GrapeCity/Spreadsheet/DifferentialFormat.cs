namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A format that changes only some parts of a cell's style: the style of a conditional format rule or a table style element.
    /// </summary>
    public class DifferentialFormat
    {
        private StyleFormat format;
        private string styleDataName;

        public DifferentialFormat()
        {
        }

        internal DifferentialFormat(Styles styles)
        {
            Styles = styles;
        }

        internal Styles Styles { get; }

        public Font Font { get => format.Font; set => format.Font = value; }

        public Fill Fill { get => format.Fill; set => format.Fill = value; }

        public Border Border { get => format.Border; set => format.Border = value; }

        /// <summary>The number format code, or null when the format leaves it.</summary>
        public string NumberFormat
        {
            get => format.NumberFormat.IsEmpty() ? null : format.NumberFormat.FormatCode;
            set => format.NumberFormat = string.IsNullOrEmpty(value) ? GrapeCity.Spreadsheet.NumberFormat.Empty : new NumberFormat(value);
        }

        /// <summary>Gives the number format the host's data (its formatter), keeping the format code.</summary>
        public void SetFormatExtendData(ICellType extendData)
        {
            format.NumberFormat = new NumberFormat(format.NumberFormat.FormatCode, extendData);
        }

        /// <summary>The parts set, as a style format.</summary>
        public StyleFormat StyleFormat { get => format; set => format = value; }

        public bool IsEmpty() => format.IsEmpty();

        public void Clear()
        {
            format = StyleFormat.Empty;
            styleDataName = null;
        }

        /// <summary>Copies another format (its gradient moved from the source workbook's style table to the target's).</summary>
        public void CopyDxfFrom(DifferentialFormat source, Workbook sourceWorkbook, Workbook targetWorkbook)
        {
            format = source.format;
            styleDataName = source.styleDataName;
            if (format.Fill.HasGradientEffect && sourceWorkbook != null && targetWorkbook != null && sourceWorkbook != targetWorkbook)
                format.Fill = targetWorkbook.Styles.CreateGradientFill(sourceWorkbook.Styles.GetGradientEffect(format.Fill));
        }

        /// <summary>The colour a fill shows (solid background, else the pattern colour).</summary>
        public System.Drawing.Color GetBackgroundColor(Workbook workbook)
        {
            var c = format.Fill.BackgroundColor.IsEmpty() ? format.Fill.PatternColor : format.Fill.BackgroundColor;
            return c.IsEmpty() ? System.Drawing.Color.Empty : System.Drawing.Color.FromArgb(c.ToArgb(workbook?.Theme?.Colors));
        }

        public System.Drawing.Color GetForegroundColor(Workbook workbook)
        {
            var c = format.Font.Color;
            return c.IsEmpty() ? System.Drawing.Color.Empty : System.Drawing.Color.FromArgb(c.ToArgb(workbook?.Theme?.Colors));
        }

        /// <summary>The name of the host style this format was made from, if any.</summary>
        public string GetStyleDataName() => styleDataName;

        public void SetStyleDataName(string name) => styleDataName = name;
    }
}
