/*
 * Shows a dialog for the row template of the active sheet, which places sheet columns into a grid
 * of template cells. The constructor reads the layout mode and template size into the controls.
 * FillCells shows, for each template cell, the zero-based index of the sheet column it holds, and
 * is rerun from the sheet whenever either size changes. Ok_Click resizes the template, stores each
 * valid index or null, sets the layout mode and updates the grid. With no active sheet the form
 * keeps its defaults and OK writes nothing.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Edits the row template of the active sheet: whether rows are laid out by it, its size, and
    /// for each of its cells the sheet column shown there (empty for none). OK writes the template
    /// and updates the grid.
    /// </summary>
    internal class RowTemplateEditor : Form
    {
        private readonly Node _root;
        private readonly SheetView _sheet;
        private readonly CheckBox _useTemplate = new CheckBox();
        private readonly NumericUpDown _rows = new NumericUpDown();
        private readonly NumericUpDown _columns = new NumericUpDown();
        private readonly DataGridView _cells = new DataGridView();

        public RowTemplateEditor(Node root)
        {
            _root = root;
            _sheet = Util.GetActiveSheetView(Util.GetSpread(root));

            Text = "Row Template Editor";
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 340);

            _useTemplate.Text = "Lay rows out by the template";
            _useTemplate.Name = "useTemplate";
            _useTemplate.Location = new Point(12, 12);
            _useTemplate.AutoSize = true;
            Label rows = new Label { Text = "Rows:", Location = new Point(230, 14), AutoSize = true };
            _rows.Name = "templateRows";
            _rows.Location = new Point(275, 10);
            _rows.Width = 50;
            _rows.Minimum = 1;
            _rows.Maximum = 50;
            Label columns = new Label { Text = "Columns:", Location = new Point(340, 14), AutoSize = true };
            _columns.Name = "templateColumns";
            _columns.Location = new Point(400, 10);
            _columns.Width = 50;
            _columns.Minimum = 1;
            _columns.Maximum = 50;
            _cells.Name = "templateCells";
            _cells.Location = new Point(12, 44);
            _cells.Size = new Size(536, 250);
            _cells.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _cells.AllowUserToAddRows = false;
            _cells.AllowUserToDeleteRows = false;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(392, 305), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(473, 305), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ok.Click += new EventHandler(Ok_Click);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { _useTemplate, rows, _rows, columns, _columns, _cells, ok, cancel });

            if (_sheet != null)
            {
                LayoutTemplate template = _sheet.RowTemplate;
                _useTemplate.Checked = _sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode;
                // The size is clamped to the controls' range of 1 to 50, since setting Value
                // outside Minimum and Maximum throws; a template of 0 rows shows 1, one of 80
                // shows 50.
                _rows.Value = Math.Min(_rows.Maximum, Math.Max(1, template.RowCount));
                _columns.Value = Math.Min(_columns.Maximum, Math.Max(1, template.ColumnCount));
                FillCells();
            }
            // Hooked after the initial values so loading them does not rebuild the grid again;
            // each rebuild reads the template again, so indexes typed before a size change are
            // replaced.
            _rows.ValueChanged += (s, e) => FillCells();
            _columns.ValueChanged += (s, e) => FillCells();
        }

        private void FillCells()
        {
            LayoutTemplate template = _sheet.RowTemplate;
            _cells.Rows.Clear();
            _cells.Columns.Clear();
            for (int c = 0; c < _columns.Value; c++)
            {
                // Grid columns are headed 1, 2, 3 and so on, while the values in the cells are
                // zero-based sheet column indexes.
                _cells.Columns.Add("c" + c, (c + 1).ToString(CultureInfo.CurrentCulture));
                _cells.Columns[c].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            for (int r = 0; r < _rows.Value; r++)
            {
                int row = _cells.Rows.Add();
                for (int c = 0; c < _columns.Value; c++)
                {
                    // Cells beyond the template's current size get -1 and show empty; a template
                    // cell with DataIndex 2 shows "2", one with a negative index shows empty.
                    int index = r < template.RowCount && c < template.ColumnCount ? template.LayoutCells[r, c].DataIndex : -1;
                    _cells[c, row].Value = index >= 0 ? index.ToString(CultureInfo.CurrentCulture) : string.Empty;
                }
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (_sheet == null)
            {
                return;
            }
            // Updated with OnlyPostData before the template is touched and with DisablePostData
            // after the Dirty node is set.
            Util.UpdateSpread(_root, UpdateFlag.OnlyPostData);
            LayoutTemplate template = _sheet.RowTemplate;
            template.RowCount = (int)_rows.Value;
            // The size is set before the loop, whose bounds are these counts, so they match the
            // grid's rows and columns.
            template.ColumnCount = (int)_columns.Value;
            for (int r = 0; r < template.RowCount; r++)
            {
                for (int c = 0; c < template.ColumnCount; c++)
                {
                    int index;
                    // Only an integer from 0 to ColumnCount - 1 is kept: with 5 sheet columns "2"
                    // stores 2, while "7", "-1", "x" or an empty cell store null, leaving that
                    // template cell without a column.
                    bool set = int.TryParse(Convert.ToString(_cells[c, r].Value), NumberStyles.Integer, CultureInfo.CurrentCulture, out index) && index >= 0 && index < _sheet.ColumnCount;
                    template.LayoutDataModel.SetValue(r, c, set ? (object)index : null);
                }
            }
            // The layout mode is set after the template is filled; unchecking keeps the template
            // but lays rows out cell by cell.
            _sheet.LayoutMode = _useTemplate.Checked ? SheetView.LayoutModeType.RowTemplateLayoutMode : SheetView.LayoutModeType.CellLayoutMode;
            Util.CreateNode(_root, "Dirty", true);
            Util.UpdateSpread(_root, UpdateFlag.DisablePostData);
        }
    }
}
