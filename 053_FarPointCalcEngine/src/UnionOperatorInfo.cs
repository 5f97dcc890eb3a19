using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The list operator joining references, as in SUM((A1:A3,C1:C3)): the cells of both, one
    /// after another in one row, for the functions that take them all. Values that are not
    /// ranges cannot be joined and give #VALUE!.
    /// </summary>
    [Serializable]
    public class UnionOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return ",";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            if (!CalcHelper.IsArray(arg0) || !CalcHelper.IsArray(arg1))
            {
                return CalcError.Value;
            }
            CalcArray x = CalcHelper.ToArray(arg0);
            CalcArray y = CalcHelper.ToArray(arg1);
            object[,] cells = new object[1, x.RowCount * x.ColumnCount + y.RowCount * y.ColumnCount];
            int i = 0;
            foreach (CalcArray a in new CalcArray[] { x, y })
            {
                for (int r = 0; r < a.RowCount; r++)
                {
                    for (int c = 0; c < a.ColumnCount; c++)
                    {
                        cells[0, i++] = a.GetValue(r, c);
                    }
                }
            }
            return new ValueArray(cells);
        }
    }
}
