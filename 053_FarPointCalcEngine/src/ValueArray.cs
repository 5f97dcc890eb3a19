using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A CalcArray over a two-dimensional array of values, used for array constants and for the
    /// arrays functions and operators return.
    /// </summary>
    [Serializable]
    internal class ValueArray : CalcArray
    {
        private object[,] values;

        public ValueArray(object[,] values)
        {
            this.values = values;
        }

        public override int RowCount
        {
            get
            {
                return values.GetLength(0);
            }
        }

        public override int ColumnCount
        {
            get
            {
                return values.GetLength(1);
            }
        }

        public override object GetValue(int row, int column)
        {
            return values[row, column];
        }
    }
}
