using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// A value column of the point data grid: its cells are <see cref="NumericCell"/>s.
  /// </summary>
  internal class NumericColumn : DataGridViewColumn
  {
    public NumericColumn()
      : base(new NumericCell())
    {
      this.SortMode = DataGridViewColumnSortMode.NotSortable;
    }
  }
}
