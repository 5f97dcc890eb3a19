using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// A text column of the point data grid (category names): a cell with no value shows as empty.
  /// </summary>
  internal class NullDisplayColumn : DataGridViewTextBoxColumn
  {
    public NullDisplayColumn()
    {
      this.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.DefaultCellStyle.NullValue = string.Empty;
    }
  }
}
