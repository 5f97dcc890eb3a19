using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The space operator: the cells two references have in common, as A1:C3 B2:D4 gives B2:C3.
    /// References with no cell in common give #NULL!; operands that are not references #VALUE!.
    /// </summary>
    [Serializable]
    public class IntersectOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return " ";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            CalcReference a = arg0 as CalcReference;
            CalcReference b = arg1 as CalcReference;
            if (a == null || b == null)
            {
                return CalcError.Value;
            }
            int top = Math.Max(a.Row, b.Row);
            int left = Math.Max(a.Column, b.Column);
            int bottom = Math.Min(a.Row + a.RowCount, b.Row + b.RowCount);
            int right = Math.Min(a.Column + a.ColumnCount, b.Column + b.ColumnCount);
            if (top >= bottom || left >= right)
            {
                return CalcError.Null;
            }
            return new SubReference(a, top, left, bottom - top, right - left);
        }
    }
}
