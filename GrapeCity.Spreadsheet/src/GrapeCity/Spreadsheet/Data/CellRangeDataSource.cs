using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>
    /// Cells named by a reference formula ("Sheet1!A1:E1", kept as written for the cell of <see cref="OriginRow"/>, <see cref="OriginColumn"/>), read as values
    /// of <typeparamref name="T"/>.
    /// </summary>
    public abstract class CellRangeDataSource<T>
    {
        protected CellRangeDataSource(Worksheet worksheet, string formula)
        {
            Worksheet = worksheet;
            Formula = formula;
        }

        /// <summary>The sheet the formula is written on (its references without a sheet name are to it).</summary>
        public Worksheet Worksheet { get; }

        public string Formula { get; set; }

        /// <summary>The sheet and block the formula names, or empty when it names none.</summary>
        public WorksheetReference Reference
        {
            get
            {
                var re = Parse(Formula, OriginRow, OriginColumn, null);
                if (re == null) return WorksheetReference.Empty;
                var sheet = re.SheetName != null ? Worksheet.Workbook.FindSheet(re.SheetName) : Worksheet;
                if (sheet == null) return WorksheetReference.Empty;
                var r = re.Reference.GetAbsoluteReference(OriginRow, OriginColumn);
                return new WorksheetReference(sheet, r.Row, r.Column, r.Row2, r.Column2);
            }
        }

        /// <summary>The values of the cells, row by row; null when the formula names no cells.</summary>
        public T[] Values
        {
            get
            {
                var wr = Reference;
                if (wr.IsEmpty) return null;
                var s = (Worksheet)wr.Worksheet;
                var list = new System.Collections.Generic.List<T>();
                for (int r = wr.Range.Row; r <= wr.Range.Row2; r++)
                    for (int c = wr.Range.Column; c <= wr.Range.Column2; c++)
                        if (ReadsHidden || (s.LayoutManager.IsRowVisible(r) && s.LayoutManager.IsColumnVisible(c)))
                            list.Add(ConvertValue(CellValue.Normalize(s.GetValue(r, c))));
                return list.ToArray();
            }
        }

        /// <summary>The cell the formula's relative references are read from.</summary>
        protected virtual int OriginRow => 0;

        protected virtual int OriginColumn => 0;

        /// <summary>Whether the cells of hidden rows and columns are read too.</summary>
        protected virtual bool ReadsHidden => true;

        /// <summary>The value of one cell as <typeparamref name="T"/>.</summary>
        protected abstract T ConvertValue(object value);

        /// <summary>The formula as a reference written for the cell (row, column), or null when it is none.</summary>
        internal ReferenceExpression Parse(string formula, int row, int column, bool? r1c1)
        {
            if (string.IsNullOrEmpty(formula) || Worksheet == null) return null;
            return Worksheet.ParseFormula(formula, row, column, !r1c1, false) as ReferenceExpression;
        }

        public override string ToString() => Formula;
    }
}
