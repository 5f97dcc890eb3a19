/*
 * Checks how a category-name collection follows changes to its data source. After unbinding it
 * accepts added items, binding a matrix fills it, and Clear drops the binding as well as the
 * items.
 */
using System.ComponentModel;
using FarPoint.Win.Chart;
using Xunit;

public class CategoryNamesTests
{
    private class Matrix : IMatrixData
    {
        public int ColumnCount { get { return 2; } }
        public int RowCount { get { return 3; } }
        public object GetValue(int row, int column) { return "r" + row + "c" + column; }
    }

    [Fact]
    public void UnbindingLeavesAnEmptyWritableList()
    {
        StringCollectionCollection names = new StringCollectionCollection();
        names.DataSource = new BindingList<string>();
        names.DataSource = null;
        names.Add(new StringCollectionItem());
        Assert.Equal(1, names.Count);

        // The matrix has two columns and three rows, and the count of 2 shows the names follow its
        // columns.
        names.DataSource = new Matrix();
        Assert.Equal(2, names.Count);
        names.Clear();
        Assert.Null(names.DataSource);
        Assert.Equal(0, names.Count);
    }
}
