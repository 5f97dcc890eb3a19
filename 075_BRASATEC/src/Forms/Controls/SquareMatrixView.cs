using System.ComponentModel;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A matrix view of as many rows as columns, sized by one count (the variables). A symmetric
    /// one writes an edited value to its mirror cell as well.
    /// </summary>
    public class SquareMatrixView : MatrixView
    {
        public SquareMatrixView()
        {
            ShowRows = false;
        }

        [DefaultValue(false)]
        public bool IsSymmetric { get; set; }

        /// <summary>
        /// The label of the number of variables.
        /// </summary>
        public string VariableText
        {
            get { return ColumnText; }
            set { ColumnText = value; }
        }

        protected override void DimensionsEdited(int iRows, int iColumns)
        {
            // The column count is the one shown; the rows follow it.
            SetDimensions(iColumns, iColumns);
        }

        protected override void SetValue(int iRow, int iColumn, double dValue)
        {
            base.SetValue(iRow, iColumn, dValue);
            if (IsSymmetric && iRow != iColumn) base.SetValue(iColumn, iRow, dValue);
        }
    }
}
