/*
 * Keeps the numbers in a private two-dimensional array and mirrors it into two count boxes and a
 * grid. A change to either count goes through the overridable DimensionsEdited to SetDimensions,
 * which copies the overlapping block into a new array, rebuilds the grid and raises
 * MatrixDimensionsChanged. A finished cell edit is parsed by CellEdited: text that is not a number
 * restores the stored value, and a new number goes through the overridable SetValue before
 * MatrixValueChanged is raised. FillGrid sets the bLoading flag while it rebuilds, so the count
 * boxes it writes do not resize the matrix.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// Edits a matrix of numbers: a caption, the number of rows (unless ShowRows is off) and of
    /// columns, and a grid of the values. An edited value is told through MatrixValueChanged, a
    /// changed size (values kept where rows and columns remain) through MatrixDimensionsChanged.
    /// </summary>
    public class MatrixView : UserControl
    {
        private readonly Label lblCaption = new Label();
        private readonly FlowLayoutPanel panelDimensions = new FlowLayoutPanel();
        private readonly Label lblRows = new Label();
        private readonly NumericUpDown nudRows = new NumericUpDown();
        private readonly Label lblColumns = new Label();
        private readonly NumericUpDown nudColumns = new NumericUpDown();
        private readonly System.Windows.Forms.DataGridView gridValues = new System.Windows.Forms.DataGridView();
        /// <summary>
        /// The stored values, of which the grid is only a view; they start as one zero cell so the
        /// grid shows something at construction.
        /// </summary>
        private double[,] adMatrix = new double[1, 1];
        /// <summary>
        /// True only inside FillGrid. Setting the row box to 3 while the column box still holds the
        /// old count fires ValueChanged, and SetDimensions ignores that call while this flag is
        /// set.
        /// </summary>
        private bool bLoading;
        private bool bShowRows = true;

        public event EventHandler MatrixValueChanged;
        public event EventHandler MatrixDimensionsChanged;

        public MatrixView()
        {
            lblCaption.Dock = DockStyle.Top;
            lblCaption.Height = 18;
            lblCaption.TextAlign = ContentAlignment.MiddleLeft;

            nudRows.Name = "nudRows";
            nudColumns.Name = "nudColumns";
            gridValues.Name = "gridValues";
            lblRows.Text = "Rows";
            lblColumns.Text = "Columns";
            foreach (Label label in new[] { lblRows, lblColumns })
            {
                label.AutoSize = true;
                label.Margin = new Padding(3, 6, 3, 0);
            }
            foreach (NumericUpDown nud in new[] { nudRows, nudColumns })
            {
                nud.Minimum = 1;
                nud.Maximum = 1000;
                nud.Width = 60;
                // Either box passes both current counts, so a subclass can decide which one drives
                // the size.
                nud.ValueChanged += (s, e) => DimensionsEdited((int)nudRows.Value, (int)nudColumns.Value);
            }
            panelDimensions.Dock = DockStyle.Top;
            panelDimensions.Height = 28;
            panelDimensions.WrapContents = false;
            panelDimensions.Controls.AddRange(new Control[] { lblRows, nudRows, lblColumns, nudColumns });

            gridValues.Dock = DockStyle.Fill;
            gridValues.AllowUserToAddRows = false;
            gridValues.AllowUserToDeleteRows = false;
            gridValues.AllowUserToResizeRows = false;
            gridValues.RowHeadersWidth = 50;
            gridValues.CellEndEdit += (s, e) => CellEdited(e.RowIndex, e.ColumnIndex);

            // With docking laid out from the last added control, the caption ends up on top, the
            // count boxes below it, and the grid fills the rest.
            Controls.Add(gridValues);
            Controls.Add(panelDimensions);
            Controls.Add(lblCaption);
            FillGrid();
        }

        /// <summary>
        /// The caption above the matrix.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        /// <summary>
        /// The label of the number of columns.
        /// </summary>
        public string ColumnText
        {
            get { return lblColumns.Text; }
            set { lblColumns.Text = value; }
        }

        /// <summary>
        /// Whether the number of rows can be edited.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowRows
        {
            get { return bShowRows; }
            set
            {
                bShowRows = value;
                lblRows.Visible = value;
                nudRows.Visible = value;
            }
        }

        /// <summary>
        /// A copy of the values; setting one shows a copy of the given matrix.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double[,] Matrix
        {
            // Cloning both ways means outside code can change the values only through this
            // property, never by holding on to the array.
            get { return (double[,])adMatrix.Clone(); }
            set
            {
                adMatrix = (double[,])value.Clone();
                FillGrid();
            }
        }

        /// <summary>
        /// Gives the matrix the size asked for in the row and column counts.
        /// </summary>
        protected virtual void DimensionsEdited(int iRows, int iColumns)
        {
            // SquareMatrixView overrides this to size both dimensions from the column count.
            SetDimensions(iRows, iColumns);
        }

        /// <summary>
        /// Stores an edited value.
        /// </summary>
        protected virtual void SetValue(int iRow, int iColumn, double dValue)
        {
            adMatrix[iRow, iColumn] = dValue;
            // The grid's indexer takes the column first, unlike the array.
            gridValues[iColumn, iRow].Value = dValue;
        }

        /// <summary>
        /// Resizes the matrix, keeping the values of the rows and columns that remain, and tells of it.
        /// </summary>
        protected void SetDimensions(int iRows, int iColumns)
        {
            // A call that keeps the size does nothing and raises no event. From 2x3 to 3x2, the
            // block of rows 0 to 1 and columns 0 to 1 is copied, the new row 2 stays zero and the
            // old column 2 is dropped.
            if (bLoading || (iRows == adMatrix.GetLength(0) && iColumns == adMatrix.GetLength(1))) return;
            double[,] adNew = new double[iRows, iColumns];
            for (int i = 0; i < Math.Min(iRows, adMatrix.GetLength(0)); i++)
                for (int j = 0; j < Math.Min(iColumns, adMatrix.GetLength(1)); j++)
                    adNew[i, j] = adMatrix[i, j];
            adMatrix = adNew;
            FillGrid();
            if (MatrixDimensionsChanged != null) MatrixDimensionsChanged(this, EventArgs.Empty);
        }

        private void FillGrid()
        {
            bLoading = true;
            int iRows = adMatrix.GetLength(0);
            int iColumns = adMatrix.GetLength(1);
            // The boxes' Minimum is 1, so an assigned matrix with zero rows or columns shows 1
            // here rather than making the box reject the value.
            nudRows.Value = Math.Max(iRows, 1);
            nudColumns.Value = Math.Max(iColumns, 1);
            gridValues.Rows.Clear();
            gridValues.Columns.Clear();
            for (int j = 0; j < iColumns; j++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = (j + 1).ToString(CultureInfo.CurrentCulture);
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.ValueType = typeof(double);
                column.Width = 60;
                gridValues.Columns.Add(column);
            }
            // Rows are added only when there is at least one column, since the grid cannot hold
            // rows without columns.
            for (int i = 0; i < iRows && iColumns > 0; i++)
            {
                int iRow = gridValues.Rows.Add();
                gridValues.Rows[iRow].HeaderCell.Value = (i + 1).ToString(CultureInfo.CurrentCulture);
                for (int j = 0; j < iColumns; j++)
                    gridValues[j, iRow].Value = adMatrix[i, j];
            }
            bLoading = false;
        }

        private void CellEdited(int iRow, int iColumn)
        {
            // Negative indices come from header cells, which hold no matrix value.
            if (iRow < 0 || iColumn < 0) return;
            object value = gridValues[iColumn, iRow].Value;
            double dValue;
            // The cell may hold a typed double or raw text, so both are turned into text and
            // parsed in the current culture, the same culture FillGrid uses for the headers.
            if (value == null || !double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                // Anything that is no number gives the old value back.
                gridValues[iColumn, iRow].Value = adMatrix[iRow, iColumn];
                return;
            }
            // Confirming an unchanged value raises no event.
            if (dValue == adMatrix[iRow, iColumn]) return;
            // Virtual, so a symmetric SquareMatrixView also writes the mirror cell before the
            // single event below.
            SetValue(iRow, iColumn, dValue);
            if (MatrixValueChanged != null) MatrixValueChanged(this, EventArgs.Empty);
        }
    }
}
