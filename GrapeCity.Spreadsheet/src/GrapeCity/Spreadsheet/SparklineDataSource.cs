using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The cells a sparkline (or its group's date axis) reads, given as a reference formula ("Sheet1!A1:E1").</summary>
    public class SparklineDataSource
    {
        public SparklineDataSource(Worksheet worksheet, string formula)
        {
            Worksheet = worksheet;
            Formula = formula;
        }

        public Worksheet Worksheet { get; }

        public string Formula { get; set; }

        /// <summary>The sheet and block the formula names, or empty when it names none.</summary>
        public WorksheetReference GetReference()
        {
            if (string.IsNullOrEmpty(Formula) || Worksheet == null) return WorksheetReference.Empty;
            string text = Formula.StartsWith("=") ? Formula : "=" + Formula;
            if (!Worksheet.Workbook.FormulaEngine.TryParse(text, Worksheet, 0, 0, out var e) || !(e is ReferenceExpression re)) return WorksheetReference.Empty;
            var sheet = re.SheetName != null ? Worksheet.Workbook.FindSheet(re.SheetName) : Worksheet;
            if (sheet == null) return WorksheetReference.Empty;
            var r = re.Reference.GetAbsoluteReference(0, 0);
            return new WorksheetReference(sheet, r.Row, r.Column, r.Row2, r.Column2);
        }

        /// <summary>The numbers of the cells, in order (null for cells without a number).</summary>
        public double?[] GetValues()
        {
            var wr = GetReference();
            if (wr.IsEmpty) return new double?[0];
            var s = (Worksheet)wr.Worksheet;
            var list = new System.Collections.Generic.List<double?>();
            for (int r = wr.Range.Row; r <= wr.Range.Row2; r++)
                for (int c = wr.Range.Column; c <= wr.Range.Column2; c++)
                    list.Add(CellValue.Normalize(s.GetValue(r, c)) is double d ? d : (double?)null);
            return list.ToArray();
        }

        public override string ToString() => Formula;
    }
}
