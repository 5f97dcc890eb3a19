/*
 * Edits scenario settings in a grid with one column per project variable and one row per scenario,
 * above a list of the levels of the current column's variable. Initialize builds the columns from
 * the provider's variable labels and types. Later handlers query the same provider by column
 * index, so grid column i must stay variable i. Edits leave through ValueChanged as row, column
 * and value, with categorical labels turned into their numeric category value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Data.Abstractions;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
    public partial class ScenarioSpecGrid : UserControl
    {
        public delegate void ValueChangedHandler(int r, int c, object value);

        private IProjectDataProvider _provider;

        public event ValueChangedHandler ValueChanged;

        public event DataGridViewDataErrorEventHandler DataError
        {
            add { gridOptions.DataError += value; }
            remove { gridOptions.DataError -= value; }
        }

        /// <summary>
        /// Matches the 100 rows set in the constructor, so the designer does not serialize that
        /// value.
        /// </summary>
        [DefaultValue(100)]
        public int RowCount
        {
            get { return gridOptions.RowCount; }
            set { gridOptions.RowCount = value; }
        }

        [DefaultValue(true)]
        public bool ShowRowHeader
        {
            get { return gridOptions.RowHeadersVisible; }
            set { gridOptions.RowHeadersVisible = value; }
        }

        public int SplitterDistance
        {
            get { return splitLevelValueView.SplitterDistance; }
            set { splitLevelValueView.SplitterDistance = value; }
        }

        /// <summary>
        /// Takes row first, while the inner grid's indexer takes column first.
        /// </summary>
        public object this[int r, int c]
        {
            get { return gridOptions[c, r].Value; }
            set { gridOptions[c, r].Value = value; }
        }

        public ScenarioSpecGrid()
        {
            InitializeComponent();
            RowCount = 100;
            ShowRowHeader = true;
        }

        /// <summary>
        /// Removes any existing columns and adds one per variable, so the types must have at least
        /// as many entries as the labels. Any type other than categorical or continuous throws and
        /// leaves the columns added so far in place.
        /// </summary>
        public void Initialize(IProjectDataProvider data)
        {
            _provider = data;
            string[] labels = data.VariableLabels.ToArray();
            VariableType[] types = data.VariableTypes.ToArray();
            gridOptions.ColumnCount = 0;
            for (int i = 0; i < labels.Length; i++)
            {
                switch (types[i])
                {
                    case VariableType.Categorical:
                        var comboColumn = new DataGridViewComboBoxColumn { HeaderText = labels[i] };
                        // Clamps the header-based preferred width to 100 to 150: 80 becomes 100
                        // and 210 becomes 150.
                        comboColumn.Width = Math.Max(Math.Min(comboColumn.GetPreferredWidth(DataGridViewAutoSizeColumnMode.ColumnHeader, true), 150), 100);
                        comboColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        comboColumn.Items.AddRange(data.GetCategoryLabels(i).ToArray());
                        // Categorical cells are read-only, so their values come from a
                        // double-click in the level list.
                        comboColumn.ReadOnly = true;
                        gridOptions.Columns.Add(comboColumn);
                        break;
                    case VariableType.Continuous:
                        var specColumn = new DataGridViewScenarioSpecColumn { HeaderText = labels[i] };
                        specColumn.Width = Math.Max(Math.Min(specColumn.GetPreferredWidth(DataGridViewAutoSizeColumnMode.ColumnHeader, true), 150), 100);
                        specColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        gridOptions.Columns.Add(specColumn);
                        break;
                    default:
                        throw new ArgumentException("Invalid data type for this control");
                }
            }
            gridOptions_CurrentCellChanged(this, null);
        }

        /// <summary>
        /// A cleared cell reports 0. For a categorical column the cell's label is looked up among
        /// the provider's labels, and the value at that position is sent: a label at index 2 sends
        /// GetCategoryValue(column, 2). Other columns send the raw cell value.
        /// </summary>
        private void gridOptions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (ValueChanged != null)
            {
                if (DBNull.Value.Equals(gridOptions[e.ColumnIndex, e.RowIndex].Value))
                {
                    ValueChanged(e.RowIndex, e.ColumnIndex, 0d);
                    return;
                }

                int column = e.ColumnIndex;
                if (_provider.GetVariableType(column) == VariableType.Categorical)
                {
                    List<string> categoryLabels = _provider.GetCategoryLabels(column).ToList();
                    double value = _provider.GetCategoryValue(column, categoryLabels.IndexOf(Convert.ToString(gridOptions[e.ColumnIndex, e.RowIndex].Value)));
                    ValueChanged(e.RowIndex, column, value);
                    return;
                }

                ValueChanged(e.RowIndex, column, gridOptions[e.ColumnIndex, e.RowIndex].Value);
            }
        }

        /// <summary>
        /// Clears the list first, so it stays empty in design mode or when no cell is current
        /// (column -1). Rows show the 1-based level, the label and the value.
        /// </summary>
        private void gridOptions_CurrentCellChanged(object sender, EventArgs e)
        {
            lvLevelValues.Items.Clear();
            if (DesignMode)
            {
                return;
            }

            int column = gridOptions.CurrentCellAddress.X;
            if (column == -1)
            {
                return;
            }

            if (_provider.GetVariableType(column) != VariableType.Continuous)
            {
                string[] categoryLabels = _provider.GetCategoryLabels(column).ToArray();
                double[] categoryValues = _provider.GetCategoryValues(column).ToArray();
                for (int level = 0; level < categoryLabels.Length; level++)
                {
                    var item = new ListViewItem(new[] { string.Format("{0}", level + 1), categoryLabels[level], categoryValues[level].ToString() });
                    lvLevelValues.Items.Add(item);
                }
                return;
            }

            lvLevelValues.Items.Add(new ListViewItem(new[] { "", "Not available for user-specified variables", "" }));
        }

        /// <summary>
        /// Runs only with a current column, a non-continuous variable and one selected level. A
        /// categorical cell gets the level's label, which its combo column lists. ValueChanged
        /// still gets the numeric value.
        /// </summary>
        private void lvLevelValues_DoubleClick(object sender, EventArgs e)
        {
            int column = gridOptions.CurrentCellAddress.X;
            if (column >= 0 && _provider.GetVariableType(column) != VariableType.Continuous && lvLevelValues.SelectedIndices.Count == 1)
            {
                double value = _provider.GetCategoryValue(column, lvLevelValues.SelectedIndices[0]);
                gridOptions.CurrentCell.Value = _provider.GetVariableType(column) == VariableType.Categorical
                    ? (object)_provider.GetCategoryLabels(column).ElementAt(lvLevelValues.SelectedIndices[0])
                    : value;
                ValueChanged?.Invoke(gridOptions.CurrentCellAddress.Y, gridOptions.CurrentCellAddress.X, value);
            }
        }
    }
}
