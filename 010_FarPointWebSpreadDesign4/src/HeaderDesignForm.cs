/*
 * Shows a dialog for the headers of the active sheet of the grid found from the designer's root
 * node. The constructor reads the sheet's header visibility and sizes into the controls, and
 * FillCells copies the column header texts into a grid. The grid is rebuilt from the sheet
 * whenever the column header row count changes, so texts typed before that change are replaced.
 * Ok_Click writes visibility, sizes and every grid cell back to the sheet between two grid updates
 * and marks the designer dirty. With no active sheet the controls keep their defaults and OK
 * writes nothing.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;
    using FarPoint.Web.Spread.Model;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Designs the headers of the active sheet: whether the column and row headers show, how many
    /// rows the column header and how many columns the row header have, and the text of each
    /// column header cell. OK writes them to the sheet and updates the grid.
    /// </summary>
    internal class HeaderDesignForm : Form
    {
        private readonly Node _root;
        private readonly SheetView _sheet;
        private readonly CheckBox _columnHeaderVisible = new CheckBox();
        private readonly NumericUpDown _columnHeaderRows = new NumericUpDown();
        private readonly CheckBox _rowHeaderVisible = new CheckBox();
        private readonly NumericUpDown _rowHeaderColumns = new NumericUpDown();
        private readonly DataGridView _cells = new DataGridView();

        public HeaderDesignForm(Node root)
        {
            _root = root;
            _sheet = Util.GetActiveSheetView(Util.GetSpread(root));

            Text = "Header Editor";
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(600, 380);

            _columnHeaderVisible.Text = "Column header, rows:";
            _columnHeaderVisible.Name = "columnHeaderVisible";
            _columnHeaderVisible.Location = new Point(12, 12);
            _columnHeaderVisible.AutoSize = true;
            _columnHeaderRows.Name = "columnHeaderRows";
            _columnHeaderRows.Location = new Point(160, 10);
            _columnHeaderRows.Width = 60;
            _columnHeaderRows.Minimum = 1;
            _columnHeaderRows.Maximum = 100;
            _rowHeaderVisible.Text = "Row header, columns:";
            _rowHeaderVisible.Name = "rowHeaderVisible";
            _rowHeaderVisible.Location = new Point(250, 12);
            _rowHeaderVisible.AutoSize = true;
            _rowHeaderColumns.Name = "rowHeaderColumns";
            _rowHeaderColumns.Location = new Point(400, 10);
            _rowHeaderColumns.Width = 60;
            _rowHeaderColumns.Minimum = 1;
            _rowHeaderColumns.Maximum = 100;
            _cells.Name = "columnHeaderCells";
            _cells.Location = new Point(12, 44);
            _cells.Size = new Size(576, 290);
            _cells.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _cells.AllowUserToAddRows = false;
            _cells.AllowUserToDeleteRows = false;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(432, 345), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(513, 345), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ok.Click += new EventHandler(Ok_Click);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { _columnHeaderVisible, _columnHeaderRows, _rowHeaderVisible, _rowHeaderColumns, _cells, ok, cancel });

            if (_sheet != null)
            {
                _columnHeaderVisible.Checked = _sheet.ColumnHeader.Visible;
                // NumericUpDown throws when Value is set below its Minimum of 1, so a header with
                // zero rows or columns is shown as 1.
                _columnHeaderRows.Value = Math.Max(1, _sheet.ColumnHeader.RowCount);
                _rowHeaderVisible.Checked = _sheet.RowHeader.Visible;
                _rowHeaderColumns.Value = Math.Max(1, _sheet.RowHeader.ColumnCount);
                FillCells();
            }
            // Hooked after the initial values are set, so loading them does not rebuild the grid a
            // second time.
            _columnHeaderRows.ValueChanged += (s, e) => FillCells();
        }

        /// <summary>
        /// One grid row for each column header row, one grid column for each sheet column; rows
        /// beyond the sheet's header start empty.
        /// </summary>
        private void FillCells()
        {
            _cells.Rows.Clear();
            _cells.Columns.Clear();
            for (int c = 0; c < _sheet.ColumnCount; c++)
            {
                // Each grid column is titled with the sheet column's A1 letter and named "c" plus
                // its index; sorting is off so grid rows stay in header-row order.
                _cells.Columns.Add("c" + c, Util.GetColumnFormulaLetter(c, ReferenceStyle.A1));
                _cells.Columns[c].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            // A DataGridView cannot add rows while it has no columns, so a sheet with no columns
            // gets an empty grid.
            if (_sheet.ColumnCount == 0)
            {
                return;
            }
            for (int r = 0; r < _columnHeaderRows.Value; r++)
            {
                int row = _cells.Rows.Add();
                for (int c = 0; c < _sheet.ColumnCount; c++)
                {
                    // Example: with 3 header rows chosen and a sheet header of 2 rows, grid rows 0
                    // and 1 copy the sheet's texts and row 2 starts empty.
                    _cells[c, row].Value = r < _sheet.ColumnHeader.RowCount ? _sheet.ColumnHeader.Cells[r, c].Text : string.Empty;
                }
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (_sheet == null)
            {
                return;
            }
            // The grid is updated with OnlyPostData before any header value is written, and with
            // DisablePostData after the Dirty node is set.
            Util.UpdateSpread(_root, UpdateFlag.OnlyPostData);
            _sheet.ColumnHeader.Visible = _columnHeaderVisible.Checked;
            // The row count is set before the texts are written, so every grid row has a header
            // row at its index, including rows beyond the old count.
            _sheet.ColumnHeader.RowCount = (int)_columnHeaderRows.Value;
            _sheet.RowHeader.Visible = _rowHeaderVisible.Checked;
            _sheet.RowHeader.ColumnCount = (int)_rowHeaderColumns.Value;
            for (int r = 0; r < _cells.Rows.Count; r++)
            {
                for (int c = 0; c < _cells.Columns.Count; c++)
                {
                    // Convert.ToString turns a null cell value into an empty string, so a cleared
                    // grid cell clears that header text.
                    _sheet.ColumnHeader.Cells[r, c].Text = Convert.ToString(_cells[c, r].Value);
                }
            }
            Util.CreateNode(_root, "Dirty", true);
            Util.UpdateSpread(_root, UpdateFlag.DisablePostData);
        }
    }
}
