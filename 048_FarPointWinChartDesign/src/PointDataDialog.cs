/*
 * Edits the data points of one chart Series in a DataGridView dialog. The constructor that takes a
 * series builds grid columns for the concrete series type and copies the series collections into
 * rows. It then attaches context menus to each row header and, for XYZSurfaceSeries, to each
 * column header, for inserting and deleting. Edits, moves and menu actions set Modified, which
 * enables Apply. Apply, OK, or a Yes answer to the save prompt on closing write the grid back into
 * the same series collections in place. The grid's last row is its new-row placeholder, so data
 * loops stop at RowCount - 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Chart.Design.Source;

namespace FarPoint.Win.Chart.Design
{
    #region PointDataDialog
    /// <summary>
    /// OK and Cancel are the form's AcceptButton and CancelButton in the designer, so Enter and
    /// Escape reach them unless ProcessDialogKey or ProcessCmdKey intervene.
    /// </summary>
    class PointDataDialog : Form
    {
        /// <summary>
        /// The series being edited. When it is null, Init returns early and the grid stays empty.
        /// Its collections are read when the dialog opens and overwritten in place by
        /// SetChartDataFromUI.
        /// </summary>
        private Series _series;
        /// <summary>
        /// Backing value for Modified. Change it only through the property, so that ModifiedChanged
        /// fires and the Apply button follows it.
        /// </summary>
        private bool _modified;
        /// <summary>
        /// True when the series is an XYZSurfaceSeries. It switches the grid to a matrix layout
        /// where each row is one inner collection, and turns on column menus and the left and right
        /// move buttons.
        /// </summary>
        private bool _surface;
        /// <summary>
        /// Raised only while SwapColumn exchanges cell values, so pointsDataGrid_CellValueChanged
        /// neither ends edits nor marks Modified for each swapped cell.
        /// </summary>
        private bool _horizontalMove;
        /// <summary>
        /// Set by Cancel and by the window's system close command. pointDataDialog_FormClosing asks
        /// to save only when this is set and there are unsaved changes. OK closes without setting
        /// it, so no prompt appears on that path.
        /// </summary>
        private bool _closeFlag;
        /// <summary>
        /// Delegate list behind the private ModifiedChanged event.
        /// </summary>
        private EventHandler _modifiedChanged;

        /// <summary>
        /// Builds the controls and hooks the Apply-button handler only. The grid stays empty until
        /// a series is supplied through the other constructor.
        /// </summary>
        public PointDataDialog()
        {
            InitializeComponent();
            // The captions set here are assigned again from Resources in pointDataDialog_Load,
            // which runs later, so the Load values are the ones shown.
            LocaleResourceApply();
            // Subscribed before Init runs in the series constructor, so the Modified changes
            // raised while the grid is being filled already reach the Apply button.
            ModifiedChanged += new EventHandler(pointDataDialog_ModifiedChanged);
        }

        /// <summary>
        /// Looks up the button and label captions by control name in the resource set named after
        /// this form, embedded in this form's own assembly.
        /// </summary>
        private void LocaleResourceApply()
        {
            ResourceManager manager = null;
            string name = "FarPoint.Win.Chart.Design.PointDataDialog";
            manager = new ResourceManager(name, GetType().Assembly);
            if (manager != null)
            {
                btnApply.Text = manager.GetString("btnApply");
                btnCancel.Text = manager.GetString("btnCancel");
                btnOK.Text = manager.GetString("btnOK");
                lblPoint.Text = manager.GetString("lblPoint");
            }
        }

        /// <summary>
        /// Keeps Apply enabled exactly while there are unsaved changes.
        /// </summary>
        private void pointDataDialog_ModifiedChanged(object sender, EventArgs e)
        {
            btnApply.Enabled = _modified;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the controls exist and the
        /// ModifiedChanged handler is attached before Init fills the grid.
        /// </summary>
        public PointDataDialog(Series series)
            : this()
        {
            _series = series;
            Init();
        }

        /// <summary>
        /// Private event with explicit add and remove accessors that combine handlers into
        /// _modifiedChanged. OnModifiedChanged raises it.
        /// </summary>
        private event EventHandler ModifiedChanged
        {
            add
            {
                _modifiedChanged = (EventHandler)Delegate.Combine(_modifiedChanged, value);
            }
            remove
            {
                _modifiedChanged = (EventHandler)Delegate.Remove(_modifiedChanged, value);
            }
        }

        /// <summary>
        /// Raises ModifiedChanged only when the value actually flips. Repeated Modified = true
        /// calls from each row or cell event cost one Apply-button update.
        /// </summary>
        private bool Modified
        {
            get
            {
                return _modified;
            }
            set
            {
                if (_modified != value)
                {
                    _modified = value;
                    OnModifiedChanged(EventArgs.Empty);
                }
            }
        }

        #region Initialize

        /// <summary>
        /// Builds the grid in a fixed order. Columns come first, because SetChartData writes cells
        /// by column index. Data rows follow, and context menus come last, because menus are bound
        /// per existing row and column.
        /// </summary>
        private void Init()
        {
            if (_series == null)
                return;

            // Only the surface series gets the left and right buttons. The designer creates them
            // hidden.
            if (_series is XYZSurfaceSeries)
            {
                _surface = true;
                btnLeft.Visible = btnRight.Visible = true;

            }
            SetColumnHeader();
            // Each Rows.Add inside SetChartData raises RowsAdded, which sets Modified and binds
            // row menus. pointDataDialog_Load resets Modified afterwards.
            SetChartData();
            BindContextMenuAndHeader();
        }

        /// <summary>
        /// Gives every row header, including the new-row placeholder, a fresh context menu whose
        /// items carry that row's index in Tag. Because indexes are baked in, this must run again
        /// after any insert, delete or move that changes positions. Column header menus are added
        /// only for a surface series.
        /// </summary>
        private void BindContextMenuAndHeader()
        {
            foreach (DataGridViewRow row in dtGridPoints.Rows)
            {
                DataGridViewRowHeaderCell cell = row.HeaderCell;
                cell.ContextMenuStrip = CreateContextMenuRow(cell.RowIndex);
            }

            if (_surface)
            {
                foreach (DataGridViewColumn column in dtGridPoints.Columns)
                {
                    DataGridViewColumnHeaderCell cell = column.HeaderCell;
                    cell.ContextMenuStrip = CreateContextMenuColumn(cell.ColumnIndex);
                }

            }
        }

        /// <summary>
        /// Inserts a numeric column at index and fills each data row's new cell with the blank
        /// marker (NaN, via SetEmptyCell). The temporary name is replaced by UpdateColumnName,
        /// which every caller runs afterwards.
        /// </summary>
        private void AddCloumn(int index)
        {
            DataGridViewColumn column = new NumericColumn();
            column.Name = Resources.Value + index.ToString();
            dtGridPoints.Columns.Insert(index, column);
            // Stops before RowCount - 1, so the placeholder row's new cell is left untouched.
            for (int i = 0; i < dtGridPoints.RowCount - 1; i++)
            {
                DataGridViewCell cell = dtGridPoints.Rows[i].Cells[column.Index];
                SetEmptyCell(cell);
            }
            // Commits the value still held by the current cell's editor into the grid before the
            // caller continues.
            dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Works from the column of the first selected cell. With 4 columns, column 0 disables
        /// Left, column 3 disables Right, and columns 1 and 2 enable both.
        /// </summary>
        private void SetColumnButtonState(int index)
        {
            if (dtGridPoints.SelectedCells.Count > 0)
            {
                int i = dtGridPoints.SelectedCells[0].ColumnIndex;
                btnLeft.Enabled = i > 0;
                btnRight.Enabled = i < dtGridPoints.ColumnCount - 1;
            }
        }

        /// <summary>
        /// Renames every column to the Resources.Value text followed by its position (0, 1, 2,
        /// ...), so names stay in order after a column is inserted, deleted or first created.
        /// </summary>
        private void UpdateColumnName()
        {
            for (int i = 0; i < dtGridPoints.ColumnCount; i++)
            {
                DataGridViewColumn column = dtGridPoints.Columns[i];
                column.Name = Resources.Value + i.ToString();

            }
        }

        /// <summary>
        /// Same rules as the row part of pointsDataGrid_SelectionChanged. With 3 data rows plus the
        /// placeholder (RowCount 4), Up is enabled for rows 1 and 2 and Down for rows 0 and 1; the
        /// placeholder row enables neither.
        /// </summary>
        private void SetRowButtonState(int index)
        {
            if(dtGridPoints.SelectedCells.Count>0)
            {
                int i = dtGridPoints.SelectedCells[0].RowIndex;
                buttonUp.Enabled = i > 0 && i < dtGridPoints.RowCount - 1;
                buttonDown.Enabled = i < dtGridPoints.RowCount - 2;
            }
        }

        /// <summary>
        /// Returns true as soon as a cell in the row, at or to the right of startColumnIndex, holds
        /// a value by NotEmptyCell, and false when all are empty. Surface code uses it to tell a
        /// gap inside a row from trailing blanks.
        /// </summary>
        private bool IsRowEmpty(int rowIndex, int startColumnIndex)
        {
            for (int i = startColumnIndex; i < dtGridPoints.ColumnCount; i++)
            {
                DataGridViewCell cell = dtGridPoints.Rows[rowIndex].Cells[i];
                if (NotEmptyCell(cell.Value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the blank marker for a cell: NaN for a NumericCell, an empty string for any other
        /// cell. Neither marker is the text "NULL", so NotEmptyCell counts a cell blanked here as
        /// holding a value.
        /// </summary>
        private static void SetEmptyCell(DataGridViewCell cell)
        {
            if (cell is NumericCell)
                cell.Value = double.NaN;
            else
                cell.Value = string.Empty;
                
        }

        /// <summary>
        /// A value counts as empty only when it is null or its text is exactly "NULL", the marker
        /// SetChartData writes past the end of a short surface row.
        /// </summary>
        private static bool NotEmptyCell(object obj)
        {
            return obj != null && obj.ToString() != "NULL";    
        }

        /// <summary>
        /// Builds the header menu for one surface column, with columnIndex in each item's Tag for
        /// the click handlers. The item captioned Resources.AddColumn inserts after the column
        /// (index + 1). The Resources.InsertColumn item inserts at the column's own position.
        /// Delete appears only while more than one column exists.
        /// </summary>
        private ContextMenuStrip CreateContextMenuColumn(int columnIndex)
        {
            ContextMenuStrip ctmsColumn = new ContextMenuStrip();
            ctmsColumn.Opening += new CancelEventHandler(menuStrip_Opening);
            ctmsColumn.RenderMode = ToolStripRenderMode.System;

            ToolStripMenuItem mnuInsertLeft = new ToolStripMenuItem();
            mnuInsertLeft.Tag = columnIndex;
            mnuInsertLeft.Text = Resources.AddColumn;
            mnuInsertLeft.Click += new EventHandler(mnuInsertRight_Click);
            ctmsColumn.Items.Add(mnuInsertLeft);

            ToolStripMenuItem mnuInsertRight = new ToolStripMenuItem();
            mnuInsertRight.Tag = columnIndex;
            mnuInsertRight.Text = Resources.InsertColumn;
            mnuInsertRight.Click += new EventHandler(mnuInsert_Click);
            ctmsColumn.Items.Add(mnuInsertRight);

            if (dtGridPoints.ColumnCount > 1)
            {
                ToolStripMenuItem mnuDeleteColumn = new ToolStripMenuItem();
                mnuDeleteColumn.Text = Resources.DeleteColumn;
                mnuDeleteColumn.Click += new EventHandler(mnuDeleteColumn_Click);
                mnuDeleteColumn.Tag = columnIndex;
                ctmsColumn.Items.Add(new ToolStripSeparator());
                ctmsColumn.Items.Add(mnuDeleteColumn);
            }
            return ctmsColumn;
        }

        /// <summary>
        /// Builds a row header menu with rowIndex in Tag. Insert is always offered and puts a blank
        /// row at that index, above the clicked row. Delete appears only for data rows, so the
        /// new-row placeholder at RowCount - 1 is never offered for removal.
        /// </summary>
        private ContextMenuStrip CreateContextMenuRow(int rowIndex)
        {
            ContextMenuStrip ctmsRow = new ContextMenuStrip();
            ctmsRow.Opening += new CancelEventHandler(menuStrip_Opening);
            ctmsRow.RenderMode = ToolStripRenderMode.System;

            ToolStripMenuItem mnuInsert = new ToolStripMenuItem();
            mnuInsert.Tag = rowIndex;
            mnuInsert.Text = Resources.InserRow;
            mnuInsert.Click += new EventHandler(mnuInsert_Click1);
            ctmsRow.Items.Add(mnuInsert);

            if (dtGridPoints.RowCount > 1 && rowIndex < dtGridPoints.RowCount - 1)
            {
                ToolStripMenuItem mnuDelete = new ToolStripMenuItem();
                mnuDelete.Text = Resources.DeleteRow;
                mnuDelete.Click += new EventHandler(mnuDelete_Click);
                mnuDelete.Tag = rowIndex;
                ctmsRow.Items.Add(new ToolStripSeparator());
                ctmsRow.Items.Add(mnuDelete);
            }
            return ctmsRow;
        }

        /// <summary>
        /// Raises ModifiedChanged to the current subscribers, if there are any.
        /// </summary>
        private void OnModifiedChanged(EventArgs e)
        {
            if (_modifiedChanged != null)
            {
                _modifiedChanged(this, e);
            }
        }
        
        #endregion
        #region Event Handlers

        /// <summary>
        /// Suppresses every header menu while a cell is in edit mode. The user must finish or
        /// cancel the edit before inserting or deleting.
        /// </summary>
        private void menuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (dtGridPoints.IsCurrentCellInEditMode)
                e.Cancel = true;
        }

        /// <summary>
        /// Removes the column at the menu's stored index, then rebinds all header menus, because
        /// their stored indexes have shifted. It also renames the columns so names match positions.
        /// The count check repeats the menu's own rule in case columns changed after the menu was
        /// built.
        /// </summary>
        private void mnuDeleteColumn_Click(object sender, EventArgs e)
        {
            if (dtGridPoints.ColumnCount > 1)
            {
                int index = (int)(sender as ToolStripMenuItem).Tag;
                dtGridPoints.Columns.RemoveAt(index);
                Modified = true;
                BindContextMenuAndHeader();
                UpdateColumnName();
                SetColumnButtonState(index);
            }
        }

        /// <summary>
        /// Inserts at the clicked column's own index, pushing that column one place to the right.
        /// </summary>
        private void mnuInsert_Click(object sender, EventArgs e)
        {
            int index = (int)(sender as ToolStripMenuItem).Tag;
            AddCloumn(index);
            Modified = true;
            UpdateColumnName();
            BindContextMenuAndHeader();
            SetColumnButtonState(index);
        }

        /// <summary>
        /// Inserts after the clicked column. With Tag 2, the new column lands at index 3.
        /// </summary>
        private void mnuInsertRight_Click(object sender, EventArgs e)
        {
            int index = (int)(sender as ToolStripMenuItem).Tag;
            AddCloumn(index + 1);
            Modified = true;
            UpdateColumnName();
            BindContextMenuAndHeader();
            SetColumnButtonState(index);
        }

        /// <summary>
        /// Deletes the data row stored in Tag. Removal raises no RowsAdded, so this handler itself
        /// marks Modified and rebinds menus, giving rows after the deleted one their new indexes.
        /// </summary>
        private void mnuDelete_Click(object sender, EventArgs e)
        {
            if (dtGridPoints.Rows.Count > 1)
            {
                int index = (int)(sender as ToolStripMenuItem).Tag;
                dtGridPoints.Rows.RemoveAt(index);
                Modified = true;
                BindContextMenuAndHeader();
                SetRowButtonState(index);
            }
        }

        /// <summary>
        /// Builds a detached row whose cells match the current columns, blanks each cell with
        /// SetEmptyCell, and inserts it at the stored index, before the clicked row. Rows.Insert
        /// raises RowsAdded, which also marks Modified and rebinds menus.
        /// </summary>
        private void mnuInsert_Click1(object sender, EventArgs e)
        {
            int index = (int)(sender as ToolStripMenuItem).Tag;
            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(dtGridPoints);
            foreach (DataGridViewColumn column in dtGridPoints.Columns)
            {
                SetEmptyCell(row.Cells[column.Index]);
            }

            dtGridPoints.Rows.Insert(index, row);
            dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            SetRowButtonState(index);
            Modified = true;
            BindContextMenuAndHeader();
        }

        /// <summary>
        /// Runs after the series constructor has filled the grid. Filling raises RowsAdded and
        /// CellValueChanged, which set Modified, so it is reset here and Apply stays disabled until
        /// the user changes something. The up and down captions are cleared because those buttons
        /// show painted arrows.
        /// </summary>
        private void pointDataDialog_Load(object sender, EventArgs e)
        {
            Text = Resources.PointDataEditorText;
            lblPoint.Text = Resources.LblPointText;
            btnApply.Text = Resources.BtnApplyText;
            buttonDown.Text = "";
            buttonUp.Text = "";
            btnOK.Text = Resources.BtnOKText;
            btnCancel.Text = Resources.BtnCancelText;
            Modified = false;
        }

        /// <summary>
        /// btnOK carries DialogResult.OK, so the form closes after this writes the grid into the
        /// series. _closeFlag stays false, so closing does not prompt again.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            SetChartDataFromUI();
        }

        /// <summary>
        /// Sets _closeFlag before Close, so FormClosing offers to save when there are unsaved
        /// changes.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            _closeFlag = true;
            Close();
        }

        /// <summary>
        /// Writes grid contents back into the series collections, for the same series types and in
        /// the same column order that SetColumnHeader and SetChartData use. A series type not
        /// matched here is left untouched. Called by Apply, OK, and a Yes answer to the closing
        /// prompt.
        /// </summary>
        private void SetChartDataFromUI()
        {
            //set chart data by user input
            if (_series is YSeries)
            {
                    
                if (_series is LineSeries)
                {
                    LineSeries series = (LineSeries)_series;
                    SetValues(series.Values, series.CategoryNames);
                }
                else if (_series is PointSeries)
                {
                    PointSeries series = (PointSeries)_series;
                    SetValues(series.Values, series.CategoryNames);
                }
                else if (_series is BarSeries)
                {
                    BarSeries series = (BarSeries)_series;
                    SetValues(series.Values, series.CategoryNames);
                }
                else if (_series is HighLowCloseSeries)
                {
                    HighLowCloseSeries series = (HighLowCloseSeries)_series;
                    // High, low and close come from columns 0, 1 and 2. Category names are read
                    // from column 3, the column after the last numeric one.
                    SetValues(new DoubleCollection[] { series.HighValues, series.LowValues, series.CloseValues }, series.CategoryNames);
                }
                else if (_series is OpenHighLowCloseSeries)
                {
                    OpenHighLowCloseSeries series = (OpenHighLowCloseSeries)_series;
                    SetValues(new DoubleCollection[] { series.OpenValues, series.HighValues, series.LowValues, series.CloseValues }, series.CategoryNames);
                }
                else if (_series is CandlestickSeries)
                {
                    CandlestickSeries series = (CandlestickSeries)_series;
                    SetValues(new DoubleCollection[] { series.OpenValues, series.HighValues, series.LowValues, series.CloseValues }, series.CategoryNames);
                }
                else if (_series is AreaSeries)
                {
                    AreaSeries series = (AreaSeries)_series;
                    SetValues(series.Values, series.CategoryNames);
                }
                else if (_series is HighLowAreaSeries)
                {
                    HighLowAreaSeries series = (HighLowAreaSeries)_series;
                    SetValues(new DoubleCollection[] { series.HighValues, series.LowValues }, series.CategoryNames);
                }
                else if (_series is HighLowBarSeries)
                {
                    HighLowBarSeries series = (HighLowBarSeries)_series;
                    SetValues(new DoubleCollection[] { series.HighValues, series.LowValues }, series.CategoryNames);
                }
                else if (_series is BoxWhiskerSeries)
                {
                    BoxWhiskerSeries series = (BoxWhiskerSeries)_series;
                    SetValues(series.Values, series.CategoryNames);
                }
            }
            else if (_series is XYSeries)
            {
                if (_series is XYPointSeries)
                {
                    XYPointSeries series = (XYPointSeries)_series;
                    // XY series have no category column, so X and Y come from columns 0 and 1
                    // only.
                    SetValues(new DoubleCollection[] { series.XValues, series.YValues });
                }
                else if (_series is XYLineSeries)
                {
                    XYLineSeries series = (XYLineSeries)_series;
                    SetValues(new DoubleCollection[] { series.XValues, series.YValues });
                }
                else if (_series is XYBubbleSeries)
                {
                    XYBubbleSeries series = (XYBubbleSeries)_series;
                    SetValues(new DoubleCollection[] { series.XValues, series.YValues, series.SizeValues });
                }
            }
            else if (_series is XYZSeries)
            {
                if (_series is XYZPointSeries)
                {
                    XYZPointSeries series = (XYZPointSeries)_series;
                    SetValues(new DoubleCollection[] { series.XValues, series.YValues, series.ZValues });
                }
                else if (_series is XYZLineSeries)
                {
                    XYZLineSeries series = (XYZLineSeries)_series;
                    SetValues(new DoubleCollection[] { series.XValues, series.YValues, series.ZValues });
                }
                else if (_series is XYZSurfaceSeries)
                {
                    XYZSurfaceSeries series = (XYZSurfaceSeries)_series;
                    // Surface data is rebuilt from scratch. Values is cleared, then one new inner
                    // collection is added per data row, and rows may end up with different
                    // lengths.
                    int cols = dtGridPoints.ColumnCount;
                    int rows = dtGridPoints.RowCount - 1;
                    series.Values.Clear();
                    for (int i = 0; i < rows; i++)
                    {
                        DoubleCollection dc = new DoubleCollection();

                        // Within a row, a filled cell is converted and added. A blank cell becomes
                        // NaN only if some cell to its right still holds a value; otherwise the
                        // row ends there. For example, cells [1, blank, 3, blank] give [1, NaN,
                        // 3].
                        for (int j = 0; j < cols; j++)
                        {
                            double val = double.NaN;
                            if (NotEmptyCell(dtGridPoints.Rows[i].Cells[j].Value))
                            {
                                // A cell blanked by SetEmptyCell holds NaN, counts as filled, and
                                // is stored as NaN.
                                val = Convert.ToDouble(dtGridPoints.Rows[i].Cells[j].Value);
                                dc.Add(val);
                            }
                            else
                            {
                                if (IsRowEmpty(i, j))
                                {
                                    dc.Add(val);
                                    continue;
                                }
                                else
                                    break;
                            }
                        }
                        series.Values.Add(dc);
                    }
                }
            }
            else
            {
                if (_series is PieSeries)
                {
                    PieSeries series = (PieSeries)_series;
                    SetValues(series.Values, series.CategoryNames);
                }
                else if (_series is PolarSeries)
                {
                    if (_series is PolarPointSeries)
                    {
                        PolarPointSeries series = (PolarPointSeries)_series;
                        SetValues(new DoubleCollection[] { series.XValues, series.YValues });
                    }
                    else if (_series is PolarLineSeries)
                    {
                        PolarLineSeries series = (PolarLineSeries)_series;
                        SetValues(new DoubleCollection[] { series.XValues, series.YValues });
                    }
                    else if (_series is PolarAreaSeries)
                    {
                        PolarAreaSeries series = (PolarAreaSeries)_series;
                        SetValues(new DoubleCollection[] { series.XValues, series.YValues });
                    }
                }
                else if (_series is RadarSeries)
                {
                    if (_series is RadarPointSeries)
                    {
                        RadarPointSeries series = (RadarPointSeries)_series;
                        SetValues(series.Values, series.CategoryNames);
                    }
                    else if (_series is RadarLineSeries)
                    {
                        RadarLineSeries series = (RadarLineSeries)_series;
                        SetValues(series.Values, series.CategoryNames);
                    }
                    else if (_series is RadarAreaSeries)
                    {
                        RadarAreaSeries series = (RadarAreaSeries)_series;
                        SetValues(series.Values, series.CategoryNames);
                    }
                }
            }
        }

        /// <summary>
        /// Clears and recreates the grid columns for the concrete series type and sets the dialog
        /// title from Resources. Numeric data use NumericColumn, and category names use
        /// NullDisplayColumn, always placed last. SetChartData and SetChartDataFromUI address
        /// columns by these positions, so adding or reordering a column means changing all three
        /// methods together.
        /// </summary>
        private void SetColumnHeader()
        {
            dtGridPoints.Columns.Clear();

            if (_series is YSeries)
            {
                if (_series is LineSeries)
                {
                    Text = Resources.LineSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.Value;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NullDisplayColumn();
                    column2.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column2);
                }
                else if (_series is PointSeries)
                {
                    Text = Resources.PointSeries;

                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.Value;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NullDisplayColumn();
                    column2.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column2);
                }
                else if (_series is BarSeries)
                {
                    Text = Resources.BarSeries;

                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.Value;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NullDisplayColumn();
                    column2.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column2);
                }
                else if (_series is BoxWhiskerSeries)
                {
                    Text = Resources.BoxWhiskerSeries;

                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.Value;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NullDisplayColumn();
                    column2.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column2);
                }
                else if (_series is HighLowCloseSeries)
                {
                    Text = Resources.HighLowCloseSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueHigh;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueLow;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NumericColumn();
                    column3.Name = Resources.ValueClose;
                    dtGridPoints.Columns.Add(column3);

                    DataGridViewColumn column4 = new NullDisplayColumn();
                    column4.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column4);
                }
                else if (_series is OpenHighLowCloseSeries)
                {
                    Text = Resources.OpenHighLowCloseSeries;

                    DataGridViewColumn column1 = new NumericColumn();
                    column1.Name = Resources.ValueOpen;
                    dtGridPoints.Columns.Add(column1);

                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueHigh;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueLow;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NumericColumn();
                    column3.Name = Resources.ValueClose;
                    dtGridPoints.Columns.Add(column3);

                    DataGridViewColumn column4 = new NullDisplayColumn();
                    column4.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column4);
                }
                else if (_series is HighLowAreaSeries)
                {
                    Text = Resources.HighLowAreaSeries;

                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueHigh;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueLow;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NullDisplayColumn();
                    column3.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column3);
                }
                else if (_series is HighLowBarSeries)
                {
                    Text = Resources.HighLowBarSeries;

                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueHigh;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueLow;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NullDisplayColumn();
                    column3.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column3);
                }
                else if (_series is CandlestickSeries)
                {
                    Text = Resources.CandlestickSeries;

                    DataGridViewColumn column0 = new NumericColumn();
                    column0.Name = Resources.ValueOpen;
                    dtGridPoints.Columns.Add(column0);

                    DataGridViewColumn column1 = new NumericColumn();
                    column1.Name = Resources.ValueHigh;
                    dtGridPoints.Columns.Add(column1); 
                
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueLow;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueClose;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NullDisplayColumn();
                    column3.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column3);
                }
                else if (_series is AreaSeries)
                {
                    Text = Resources.AreaSeries;

                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.Value;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NullDisplayColumn();
                    column2.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column2);
                }
            }
            else if (_series is XYSeries)
            {
                if (_series is XYPointSeries)
                {
                    Text = Resources.XYPointSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueX;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueY;
                    dtGridPoints.Columns.Add(column2);
                }

                if (_series is XYLineSeries)
                {
                    Text = Resources.XYLineSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueX;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueY;
                    dtGridPoints.Columns.Add(column2);
                }
                else if (_series is XYBubbleSeries)
                {
                    Text = Resources.XYBubbleSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueX;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueY;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NumericColumn();
                    column3.Name = Resources.ValueSize;
                    dtGridPoints.Columns.Add(column3);
                }
            }
            else if (_series is XYZSeries)
            {
                if (_series is XYZPointSeries)
                {
                    Text = Resources.XYZPointSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueX;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueY;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NumericColumn();
                    column3.Name = Resources.ValueZ;
                    dtGridPoints.Columns.Add(column3);
                }

                if (_series is XYZLineSeries)
                {
                    Text = Resources.XYZLineSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.ValueX;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NumericColumn();
                    column2.Name = Resources.ValueY;
                    dtGridPoints.Columns.Add(column2);

                    DataGridViewColumn column3 = new NumericColumn();
                    column3.Name = Resources.ValueZ;
                    dtGridPoints.Columns.Add(column3);
                }
                else if (_series is XYZSurfaceSeries)
                {
                    Text = Resources.XYZSurfaceSeries;

                    XYZSurfaceSeries series = _series as XYZSurfaceSeries;
                    
                    // j starts at 1, so a surface with no data, or only empty inner collections,
                    // still gets one column. Otherwise j becomes the length of the longest inner
                    // collection: rows of lengths 3 and 5 give 5 columns.
                    int i = 0;
                    int j = 1;
                    foreach (DoubleCollection y in series.Values)
                    {
                        if (y.Count > j)
                            j = y.Count;
                    }
                    
                    // A do-while loop, so at least one column is created even when j is 1.
                    do
                    {

                        DataGridViewColumn column = new NumericColumn();
                        dtGridPoints.Columns.Add(column);
                        i++;
                    }
                    while (i < j);
                    // Naming runs after all columns exist, because names follow final positions.
                    UpdateColumnName();
                }
            }
            else
            {
                if (_series is PieSeries)
                {
                    Text = Resources.PieSeries;
                    DataGridViewColumn column = new NumericColumn();
                    column.Name = Resources.Value;
                    dtGridPoints.Columns.Add(column);

                    DataGridViewColumn column2 = new NullDisplayColumn();
                    column2.Name = Resources.Category;
                    dtGridPoints.Columns.Add(column2);
                }
                else if (_series is PolarSeries)
                {
                    if (_series is PolarPointSeries)
                    {
                        Text = Resources.PolarPointSeries;
                        DataGridViewColumn column = new NumericColumn();
                        column.Name = Resources.ValueX;
                        dtGridPoints.Columns.Add(column);

                        DataGridViewColumn column2 = new NumericColumn();
                        column2.Name = Resources.ValueY;
                        dtGridPoints.Columns.Add(column2);
                    }
                    else if (_series is PolarLineSeries)
                    {
                        Text = Resources.PolarLineSeries;
                        
                        DataGridViewColumn column = new NumericColumn();
                        column.Name = Resources.ValueX;
                        dtGridPoints.Columns.Add(column);

                        DataGridViewColumn column2 = new NumericColumn();
                        column2.Name = Resources.ValueY;
                        dtGridPoints.Columns.Add(column2);
                    }
                    else if (_series is PolarAreaSeries)
                    {
                        Text = Resources.PolarAreaSeries;
                        DataGridViewColumn column = new NumericColumn();
                        column.Name = Resources.ValueX;
                        dtGridPoints.Columns.Add(column);

                        DataGridViewColumn column2 = new NumericColumn();
                        column2.Name = Resources.ValueY;
                        dtGridPoints.Columns.Add(column2);
                    }
                }
                else if (_series is RadarSeries)
                {
                    if (_series is RadarPointSeries)
                    {
                        Text = Resources.PolarPointSeries;
                        DataGridViewColumn column = new NumericColumn();
                        column.Name = Resources.Value;
                        dtGridPoints.Columns.Add(column);

                        DataGridViewColumn column2 = new NullDisplayColumn();
                        column2.Name = Resources.Category;
                        dtGridPoints.Columns.Add(column2);
                    }
                    else if (_series is RadarLineSeries)
                    {
                        Text = Resources.RadarLineSeries;
                        DataGridViewColumn column = new NumericColumn();
                        column.Name = Resources.Value;
                        dtGridPoints.Columns.Add(column);

                        DataGridViewColumn column2 = new NullDisplayColumn();
                        column2.Name = Resources.Category;
                        dtGridPoints.Columns.Add(column2);
                    }
                    else if (_series is RadarAreaSeries)
                    {
                        Text = Resources.RadarAreaSeries;
                        DataGridViewColumn column = new NumericColumn();
                        column.Name = Resources.Value;
                        dtGridPoints.Columns.Add(column);

                        DataGridViewColumn column2 = new NullDisplayColumn();
                        column2.Name = Resources.Category;
                        dtGridPoints.Columns.Add(column2);
                    }
                }
            }
        }

        /// <summary>
        /// Copies series collections into the grid, one collection per column, at the index
        /// SetColumnHeader gave it. Each AddValues call reuses rows created by earlier columns and
        /// appends more when its collection is longer. Collections of unequal length therefore
        /// leave null cells at the bottom of the shorter columns.
        /// </summary>
        private void SetChartData()
        {
            //set chart data
            if (_series is YSeries)
            {
                if (_series is LineSeries)
                {
                    LineSeries series = (LineSeries)_series;
                    AddValues(series.Values, 0);
                    AddValues(series.CategoryNames, 1);
                }
                else if (_series is PointSeries)
                {
                    PointSeries series = (PointSeries)_series;
                    AddValues(series.Values, 0);
                    AddValues(series.CategoryNames, 1);
                }
                else if (_series is BoxWhiskerSeries)
                {
                    BoxWhiskerSeries series = (BoxWhiskerSeries)_series;
                    AddValues(series.Values, 0);
                    AddValues(series.CategoryNames, 1);
                }
                else if (_series is BarSeries)
                {
                    BarSeries series = (BarSeries)_series;
                    AddValues(series.Values, 0);
                    AddValues(series.CategoryNames, 1); 
                }
                else if (_series is HighLowCloseSeries)
                {
                    HighLowCloseSeries series = (HighLowCloseSeries)_series;
                    AddValues(series.HighValues, 0);
                    AddValues(series.LowValues, 1);
                    AddValues(series.CloseValues, 2);
                    AddValues(series.CategoryNames, 3);
                }
                else if (_series is OpenHighLowCloseSeries)
                {
                    OpenHighLowCloseSeries series = (OpenHighLowCloseSeries)_series;
                    AddValues(series.OpenValues, 0);
                    AddValues(series.HighValues, 1);
                    AddValues(series.LowValues, 2);
                    AddValues(series.CloseValues, 3);
                    AddValues(series.CategoryNames, 4);
                }
                else if (_series is CandlestickSeries)
                {
                    CandlestickSeries series = (CandlestickSeries)_series;
                    AddValues(series.OpenValues, 0);
                    AddValues(series.HighValues, 1);
                    AddValues(series.LowValues, 2);
                    AddValues(series.CloseValues, 3);
                    AddValues(series.CategoryNames, 4);
                }
                else if (_series is AreaSeries)
                {
                    AreaSeries series = (AreaSeries)_series;
                    AddValues(series.Values, 0);
                    AddValues(series.CategoryNames, 1);
                }
                else if (_series is HighLowAreaSeries)
                {
                    HighLowAreaSeries series = (HighLowAreaSeries)_series;
                    AddValues(series.HighValues, 0);
                    AddValues(series.LowValues, 1);
                    AddValues(series.CategoryNames, 2);
                }
                else if (_series is HighLowBarSeries)
                {
                    HighLowBarSeries series = (HighLowBarSeries)_series;
                    AddValues(series.HighValues, 0);
                    AddValues(series.LowValues, 1);
                    AddValues(series.CategoryNames, 2);
                }
            }
            else if (_series is XYSeries)
            {
                if (_series is XYPointSeries)
                {
                    XYPointSeries series = (XYPointSeries)_series;
                    AddValues(series.XValues, 0);
                    AddValues(series.YValues, 1);
                }
                else if (_series is XYLineSeries)
                {
                    XYLineSeries series = (XYLineSeries)_series;
                    AddValues(series.XValues, 0);
                    AddValues(series.YValues, 1);
                }
                else if (_series is XYBubbleSeries)
                {
                    XYBubbleSeries series = (XYBubbleSeries)_series;
                    AddValues(series.XValues, 0);
                    AddValues(series.YValues, 1);
                    AddValues(series.SizeValues, 2);
                }
            }
            else if (_series is XYZSeries)
            {
                if (_series is XYZPointSeries)
                {
                    XYZPointSeries series = (XYZPointSeries)_series;
                    AddValues(series.XValues, 0);
                    AddValues(series.YValues, 1);
                    AddValues(series.ZValues, 2);
                }
                else if (_series is XYZLineSeries)
                {
                    XYZLineSeries series = (XYZLineSeries)_series;
                    AddValues(series.XValues, 0);
                    AddValues(series.YValues, 1);
                    AddValues(series.ZValues, 2);
                }
                else if (_series is XYZSurfaceSeries)
                {
                    XYZSurfaceSeries series = (XYZSurfaceSeries)_series;
                    // Each inner collection of the surface becomes one grid row.
                    if (series.Values.Count > 0)
                    {
                        for (int i = 0; i < series.Values.Count; i++)
                        {
                            int rowId = dtGridPoints.Rows.Add();
                            // Counts down over every column of the row. Positions within the inner
                            // collection get its values, and the rest get the "NULL" text, which
                            // NotEmptyCell treats as empty. With 5 columns and an inner collection
                            // of 3, cells 0 to 2 hold values and cells 3 and 4 hold "NULL".
                            for (int j = System.Math.Max(series.Values[i].Count, dtGridPoints.ColumnCount); j > 0; j--)
                            {
                                if (j <= series.Values[i].Count)
                                    dtGridPoints.Rows[rowId].Cells[j - 1].Value = series.Values[i][j - 1];
                                else
                                    dtGridPoints.Rows[rowId].Cells[j - 1].Value = "NULL";
                            }
                        }
                    }
                }
            }
            else
            {
                if (_series is PieSeries)
                {
                    PieSeries series = (PieSeries)_series;
                    AddValues(series.Values, 0);
                    AddValues(series.CategoryNames, 1);
                }
                else if (_series is PolarSeries)
                {
                    if (_series is PolarPointSeries)
                    {
                        PolarPointSeries series = (PolarPointSeries)_series;
                        AddValues(series.XValues, 0);
                        AddValues(series.YValues, 1);
                    }
                    else if (_series is PolarLineSeries)
                    {
                        PolarLineSeries series = (PolarLineSeries)_series;
                        AddValues(series.XValues, 0);
                        AddValues(series.YValues, 1);
                    }
                    else if (_series is PolarAreaSeries)
                    {
                        PolarAreaSeries series = (PolarAreaSeries)_series;
                        AddValues(series.XValues, 0);
                        AddValues(series.YValues, 1);
                    }
                }
                else if (_series is RadarSeries)
                {
                    if (_series is RadarPointSeries)
                    {
                        RadarPointSeries series = (RadarPointSeries)_series;
                        AddValues(series.Values, 0);
                        AddValues(series.CategoryNames, 1);
                    }
                    else if (_series is RadarLineSeries)
                    {
                        RadarLineSeries series = (RadarLineSeries)_series;
                        AddValues(series.Values, 0);
                        AddValues(series.CategoryNames, 1);
                    }
                    else if (_series is RadarAreaSeries)
                    {
                        RadarAreaSeries series = (RadarAreaSeries)_series;
                        AddValues(series.Values, 0);
                        AddValues(series.CategoryNames, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Writes strings into column index, one per row. Row i is reused while it is an existing
        /// data row (i &lt; Rows.Count - 1, skipping the placeholder); otherwise Rows.Add appends a
        /// row and its returned index is used. Null entries become empty strings, and every text
        /// passes through ChartHelper.EscapeNewlines before it is shown.
        /// </summary>
        private void AddValues(StringCollection values, int index)
        {
            for (int i = 0; i < values.Count; i++)
            {
                int n = (i < dtGridPoints.Rows.Count - 1) ? i : dtGridPoints.Rows.Add();
                dtGridPoints.Rows[n].Cells[index].Value = ChartHelper.EscapeNewlines(values[i] != null ? values[i] : string.Empty);               
            }
        }

        /// <summary>
        /// Numeric counterpart of the string overload. It uses the same row-reuse rule and stores
        /// each value unchanged, NaN included.
        /// </summary>
        private void AddValues(DoubleCollection values, int index)
        {
            for (int i = 0; i < values.Count; i++)
            {
                int n = (i < dtGridPoints.Rows.Count - 1) ? i : dtGridPoints.Rows.Add();
                dtGridPoints.Rows[n].Cells[index].Value = values[i];
            }
        }

        /// <summary>
        /// Reads column index back into values in place: it overwrites existing entries, appends
        /// when the grid has more rows, and trims entries beyond the last one read. A blank cell
        /// (null or "NULL") becomes NaN when a filled cell lies further down; the first blank with
        /// nothing below ends the column. Example: cells [2, blank, 5, blank] give [2, NaN, 5], and
        /// a collection that held 6 entries is cut to 3.
        /// </summary>
        private void GetValues(DoubleCollection values, int index)
        {
            int i = 0;
            for (; i < dtGridPoints.RowCount - 1; i++)
            {
                object o = dtGridPoints.Rows[i].Cells[index].Value;
                if (o == null || o.ToString() == "NULL")
                {
                    if (IsEmptyRow(i, index))
                        o = Double.NaN;
                    else
                        break;
                }
                double value = Convert.ToDouble(o);

                if (i < values.Count)
                    values[i] = value;
                else
                    values.Add(value);
            }

            // Drops stale entries, so the collection's length matches the number of rows read.
            while (i < values.Count)
            {
                values.RemoveAt(i);
            }
        }
        
        /// <summary>
        /// Returns true when the cell at rowIndex, or any cell below it in columnIndex up to the
        /// last data row, holds a value by the same test as NotEmptyCell. Non-surface code uses it
        /// to tell gaps inside a column from trailing blanks.
        /// </summary>
        private bool IsEmptyRow(int rowIndex, int columnIndex)
        {
            for (int i = rowIndex; i < dtGridPoints.Rows.Count - 1; i++)
            {
                object o = dtGridPoints.Rows[i].Cells[columnIndex].Value;
                if (o != null && o.ToString() != "NULL")
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// String version of the column reader. The same gap rule decides where the column ends,
        /// but a null cell inside the column is stored as null rather than a marker. Other cell
        /// text passes through ChartHelper.UnescapeNewlines, the counterpart of the EscapeNewlines
        /// call in AddValues.
        /// </summary>
        private void GetValues(StringCollection values, int index)
        {
            int i = 0;
            for (; i < dtGridPoints.RowCount - 1; i++)
            {
                object o = dtGridPoints.Rows[i].Cells[index].Value;
                if ((o == null || o.ToString() == "NULL") && !IsEmptyRow(i, index))
                        break;
                
                string value = (o != null) ? ChartHelper.UnescapeNewlines(o.ToString()) : null;
                

                if (i < values.Count)
                    values[i] = value;
                else
                    values.Add(value);
            }

            while (i < values.Count)
            {
                values.RemoveAt(i);
            }
        }

        /// <summary>
        /// Single-value series: numbers come from column 0 and category names from column 1.
        /// </summary>
        private void SetValues(DoubleCollection doubleValues, StringCollection stringValues)
        {
            GetValues(doubleValues, 0);
            GetValues(stringValues, 1);

        }

        /// <summary>
        /// Reads column i into the i-th collection, so the array order must match the grid's column
        /// order.
        /// </summary>
        private void SetValues(DoubleCollection[] doubleValues)
        {
            for (int i = 0; i < doubleValues.Length; i++)
            {
                GetValues(doubleValues[i], i);
            }
        }

        /// <summary>
        /// Category names come from the column just after the numeric ones; with four price
        /// collections, that is column 4.
        /// </summary>
        private void SetValues(DoubleCollection[] doubleValues, StringCollection stringValues)
        {
            SetValues(doubleValues);

            GetValues(stringValues, doubleValues.Length);

        }

        #endregion

        #region Disposing

        /// <summary>
        /// Disposes designer components when disposing; base.Dispose then releases the form and its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.pnlArrowButton = new System.Windows.Forms.Panel();
            this.buttonUp = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.lblPoint = new System.Windows.Forms.Label();
            this.dtGridPoints = new System.Windows.Forms.DataGridView();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnApply = new System.Windows.Forms.Button();
            this.groupBoxSeperator = new System.Windows.Forms.GroupBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlTop.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.pnlArrowButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtGridPoints)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pnlRight);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(425, 282);
            this.pnlTop.TabIndex = 0;
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.pnlArrowButton);
            this.pnlRight.Controls.Add(this.lblPoint);
            this.pnlRight.Controls.Add(this.dtGridPoints);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.Location = new System.Drawing.Point(0, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(425, 282);
            this.pnlRight.TabIndex = 1;
            // 
            // pnlArrowButton
            // 
            this.pnlArrowButton.Controls.Add(this.buttonUp);
            this.pnlArrowButton.Controls.Add(this.btnRight);
            this.pnlArrowButton.Controls.Add(this.buttonDown);
            this.pnlArrowButton.Controls.Add(this.btnLeft);
            this.pnlArrowButton.Location = new System.Drawing.Point(388, 29);
            this.pnlArrowButton.Name = "pnlArrowButton";
            this.pnlArrowButton.Size = new System.Drawing.Size(34, 242);
            this.pnlArrowButton.TabIndex = 6;
            // 
            // buttonUp
            // 
            this.buttonUp.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.buttonUp.Location = new System.Drawing.Point(3, 3);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(25, 23);
            this.buttonUp.TabIndex = 2;
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonLeft_Paint);
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // btnRight
            // 
            this.btnRight.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnRight.Location = new System.Drawing.Point(3, 90);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(25, 23);
            this.btnRight.TabIndex = 5;
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Visible = false;
            this.btnRight.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonLeft_Paint);
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.buttonDown.Location = new System.Drawing.Point(3, 32);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(25, 23);
            this.buttonDown.TabIndex = 3;
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonLeft_Paint);
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnLeft.Location = new System.Drawing.Point(3, 61);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(25, 23);
            this.btnLeft.TabIndex = 4;
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Visible = false;
            this.btnLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonLeft_Paint);
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // lblPoint
            // 
            this.lblPoint.AutoSize = true;
            this.lblPoint.Location = new System.Drawing.Point(9, 9);
            this.lblPoint.Name = "lblPoint";
            this.lblPoint.Size = new System.Drawing.Size(65, 13);
            this.lblPoint.TabIndex = 2;
            this.lblPoint.Text = "Points Data:";
            // 
            // dtGridPoints
            // 
            this.dtGridPoints.AllowUserToResizeColumns = false;
            this.dtGridPoints.AllowUserToResizeRows = false;
            this.dtGridPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dtGridPoints.EnableHeadersVisualStyles = false;
            this.dtGridPoints.Location = new System.Drawing.Point(12, 29);
            this.dtGridPoints.MultiSelect = false;
            this.dtGridPoints.Name = "dtGridPoints";
            this.dtGridPoints.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.dtGridPoints.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dtGridPoints.RowTemplate.Height = 21;
            this.dtGridPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dtGridPoints.Size = new System.Drawing.Size(370, 242);
            this.dtGridPoints.StandardTab = true;
            this.dtGridPoints.TabIndex = 1;
            this.dtGridPoints.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.pointsDataGrid_CellValueChanged);
            this.dtGridPoints.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.pointsDataGrid_CellBeginEdit);
            this.dtGridPoints.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.pointsDataGrid_RowsAdded);
            this.dtGridPoints.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.pointsDataGrid_CellEndEdit);
            this.dtGridPoints.SelectionChanged += new System.EventHandler(this.pointsDataGrid_SelectionChanged);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnApply);
            this.pnlBottom.Controls.Add(this.groupBoxSeperator);
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 282);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(425, 54);
            this.pnlBottom.TabIndex = 1;
            // 
            // btnApply
            // 
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(338, 19);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // groupBoxSeperator
            // 
            this.groupBoxSeperator.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.groupBoxSeperator.Location = new System.Drawing.Point(8, 6);
            this.groupBoxSeperator.Name = "groupBoxSeperator";
            this.groupBoxSeperator.Size = new System.Drawing.Size(405, 10);
            this.groupBoxSeperator.TabIndex = 0;
            this.groupBoxSeperator.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(176, 19);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(257, 19);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // PointDataDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(425, 336);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PointDataDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Point Data Editor";
            this.Load += new System.EventHandler(this.pointDataDialog_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.pointDataDialog_FormClosing);
            this.pnlTop.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.pnlArrowButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dtGridPoints)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer component container. InitializeComponent never assigns it, so it stays null,
        /// and Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Label lblPoint;
        /// <summary>
        /// The point grid. It keeps its default trailing new-row placeholder, which is why data
        /// loops stop at RowCount - 1. MultiSelect is off with cell selection, so SelectedCells
        /// holds at most one cell and SelectedCells[0] is that cell.
        /// </summary>
        private System.Windows.Forms.DataGridView dtGridPoints;
        private System.Windows.Forms.GroupBox groupBoxSeperator;
        /// <summary>
        /// buttonUp and buttonDown move the selected row. Like the left and right buttons, they
        /// show arrows drawn by buttonLeft_Paint instead of text.
        /// </summary>
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button btnApply;
        /// <summary>
        /// btnRight and btnLeft start hidden and are shown by Init only for a surface series.
        /// </summary>
        private System.Windows.Forms.Button btnRight;
        private System.Windows.Forms.Button btnLeft;
        private System.Windows.Forms.Panel pnlArrowButton;

        #endregion

        #region DataGridView Event Handler
        /// <summary>
        /// Disables every move button while a cell is being edited. pointsDataGrid_CellEndEdit
        /// restores them through pointsDataGrid_SelectionChanged.
        /// </summary>
        private void pointsDataGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            buttonUp.Enabled = false;
            buttonDown.Enabled = false;
            btnRight.Enabled = false;
            btnLeft.Enabled = false;
        }

        /// <summary>
        /// Fires for rows added by AddValues, by the user typing into the placeholder row, and by
        /// Rows.Insert in menu inserts and row moves. Each time, menus are rebound so their stored
        /// indexes match the new positions.
        /// </summary>
        private void pointsDataGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            Modified = true;
            BindContextMenuAndHeader();
        }

        /// <summary>
        /// After an edit, keeps the data free of holes that would cut reading short. A cleared cell
        /// is reset to the blank marker only if a value still follows it: to its right in a surface
        /// row, below it in other columns. A filled cell blanks the empty cells before it, to its
        /// left in a surface row or above it in a column. Example: a column holding rows 0 and 1,
        /// with a number typed in row 4, gets NaN in rows 2 and 3.
        /// </summary>
        private void pointsDataGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = dtGridPoints.Rows[e.RowIndex].Cells[e.ColumnIndex];
            object value = cell.Value;

            bool hasValue = NotEmptyCell(value);

            if (!hasValue)
            {
                if (_series is XYZSurfaceSeries)
                {
                    if (IsRowEmpty(e.RowIndex, e.ColumnIndex))
                    {
                        SetEmptyCell(cell);
                    }
                }
                else
                {
                    if (IsEmptyRow(e.RowIndex, e.ColumnIndex))
                    {
                        SetEmptyCell(cell);
                    }
                }
            }

            if (hasValue)
            {
                if (_series is XYZSurfaceSeries)
                {
                    // Blanks every empty cell to the left of the edited one, so the surface row
                    // reads through without ending early.
                    for (int i = 0; i < e.ColumnIndex; i++)
                    {
                        DataGridViewCell c = dtGridPoints.Rows[e.RowIndex].Cells[i];
                        if (!NotEmptyCell(c.Value))
                            SetEmptyCell(c);
                    }
                }
                else
                {
                    // Walks upward from the edited row to row 0, blanking every empty cell above
                    // it. The edited cell itself is skipped by the test because it already holds a
                    // value.
                    for (int i = e.RowIndex; i >= 0; i--)
                    {
                        DataGridViewCell c = dtGridPoints.Rows[i].Cells[e.ColumnIndex];
                        if (!NotEmptyCell(c.Value))
                            SetEmptyCell(c);
                    }
                }
            }
            // Refreshes the move buttons that CellBeginEdit turned off.
            pointsDataGrid_SelectionChanged(dtGridPoints, EventArgs.Empty);
        }
        
        /// <summary>
        /// Sets the move buttons from the single selected cell. Down needs a data row below (index
        /// &lt; Rows.Count - 2), and Up needs a row above while excluding the placeholder. For a
        /// surface with more than one column, Left is enabled off the first column and Right off
        /// the last.
        /// </summary>
        private void pointsDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            //Set Move Button State
            if (dtGridPoints.SelectedCells.Count > 0)
            {
                int index = dtGridPoints.SelectedCells[0].RowIndex;

                if (index < dtGridPoints.Rows.Count - 2)
                {
                    buttonDown.Enabled = true;
                }
                else
                {
                    buttonDown.Enabled = false;
                }
                if (index > 0 && index < dtGridPoints.Rows.Count - 1)
                {
                    buttonUp.Enabled = true;
                }
                else
                {
                    buttonUp.Enabled = false;
                }
            }
            else
            {
                buttonDown.Enabled = false;
                buttonUp.Enabled = false;
            }

            if (dtGridPoints.SelectedCells.Count > 0 && _surface)
            {
                if (dtGridPoints.ColumnCount > 1)
                {
                    int index = dtGridPoints.SelectedCells[0].ColumnIndex;
                    if (index > 0)
                    {
                        btnLeft.Enabled = true;
                    }
                    else
                    {
                        btnLeft.Enabled = false;
                    }
                    if (index < dtGridPoints.ColumnCount - 1 && index >= 0)
                    {
                        btnRight.Enabled = true;
                    }
                    else
                    {
                        btnRight.Enabled = false;
                    }
                }
                else
                {
                    btnLeft.Enabled = false;
                    btnRight.Enabled = false;
                }
            }
        }
        
        /// <summary>
        /// Escape outside edit mode closes the form directly; during an edit it falls through, so
        /// the grid can cancel the edit. _closeFlag is not set here, so the save prompt appears
        /// only if the flag was already set.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape && !dtGridPoints.IsCurrentCellInEditMode)
            {
                Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Returning false while a cell is edited stops the dialog from handling Escape, so the
        /// form's CancelButton does not close the dialog in the middle of an edit.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape && dtGridPoints.IsCurrentCellInEditMode)
            {
                return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Any cell change outside a column swap ends the current edit and marks Modified. During
        /// SwapColumn the flag is raised and the many value writes are ignored; SwapColumn sets
        /// Modified once itself.
        /// </summary>
        private void pointsDataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!_horizontalMove)
            {
                if (dtGridPoints.IsCurrentCellInEditMode)
                    dtGridPoints.EndEdit();
                
                Modified = true;
            }
        }

        /// <summary>
        /// Prompts only when closing was started by Cancel or the window close command and there
        /// are unsaved changes. Yes writes the grid into the series and lets the form close, and No
        /// closes without writing. Cancel keeps the form open and clears _closeFlag, so a later OK
        /// does not prompt.
        /// </summary>
        private void pointDataDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Modified && _closeFlag)
            {
                DialogResult result = MessageBox.Show(Resources.SaveSettingsMsgBoxText, Resources.SaveSettingsMsgBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    SetChartDataFromUI();
                    Modified = false;
                    return;
                }
                else if(result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    _closeFlag = false;
                }
            }
        }
        /// <summary>
        /// Intercepts the system close command (title-bar close button, system menu or Alt+F4)
        /// before the form handles it. An open cell edit is ended so its value counts toward
        /// Modified, and _closeFlag is set so FormClosing offers to save.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_SYSCOMMAND = 0x112;
            const int SC_CLOSE = 0xF060;

            if (m.Msg == WM_SYSCOMMAND)
            {
                if (m.WParam.ToInt32() == SC_CLOSE)
                {
                    if (dtGridPoints.IsCurrentCellInEditMode)
                    {
                        dtGridPoints.EndEdit();
                    }
                    _closeFlag = true;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Writes the grid into the series and clears Modified, which disables Apply until the next
        /// change.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            SetChartDataFromUI();
            Modified = false;
        }

        #endregion

        /// <summary>
        /// Commits any pending edit before moving, so the typed value travels with its row. Only
        /// data rows after the first move up; the placeholder never moves.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (dtGridPoints.SelectedCells.Count > 0)
            {
                int currentIndex = dtGridPoints.SelectedCells[0].RowIndex;
                if (currentIndex > 0 && currentIndex < dtGridPoints.Rows.Count - 1)
                {
                    SwapRow(currentIndex, currentIndex - 1);
                }
            }

        }

        /// <summary>
        /// Moves the selected row to insertIndex by removing it and inserting the same row object
        /// there, then reselects the cell in the original column. Both callers pass the selected
        /// row's index as currentIndex. Rows.Insert raises RowsAdded, which rebinds row menus to
        /// the new positions.
        /// </summary>
        private void SwapRow(int currentIndex, int insertIndex)
        {
            DataGridViewRow curRow = dtGridPoints.Rows[dtGridPoints.SelectedCells[0].RowIndex];
            int columnIndex = dtGridPoints.SelectedCells[0].ColumnIndex;
            dtGridPoints.Rows.RemoveAt(currentIndex);
            dtGridPoints.Rows.Insert(insertIndex, curRow);
            DataGridViewCell cell = dtGridPoints.Rows[insertIndex].Cells[columnIndex];
            cell.Selected = true;
            Modified = true;
        }

        /// <summary>
        /// Moves down only when a data row lies below. With 3 data rows, rows 0 and 1 qualify; row
        /// 2 and the placeholder do not.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (dtGridPoints.SelectedCells.Count > 0)
            {
                int currentIndex = dtGridPoints.SelectedCells[0].RowIndex;
                if (currentIndex >= 0 && currentIndex < dtGridPoints.Rows.Count - 2)
                {
                    SwapRow(currentIndex, currentIndex + 1);
                }
            }
        }

        /// <summary>
        /// Used for surfaces, where the button is visible: exchanges the selected column's values
        /// with the column to its left. The first column cannot move left.
        /// </summary>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (dtGridPoints.SelectedCells.Count > 0)
            {
                int currentIndex = dtGridPoints.SelectedCells[0].ColumnIndex;
                if (currentIndex > 0 && currentIndex < dtGridPoints.ColumnCount)
                {
                    SwapColumn(currentIndex, currentIndex - 1);
                }
            }
        }

        /// <summary>
        /// Exchanges the cell values of two columns in every row, the placeholder included, instead
        /// of moving column objects, so column names and types stay where they are. The cell at
        /// insertIndex in the selected row is then selected, so the selection follows the moved
        /// data.
        /// </summary>
        private void SwapColumn(int currentIndex, int insertIndex)
        {
            int row = dtGridPoints.SelectedCells[0].RowIndex;
            dtGridPoints.SuspendLayout();
            // Raised before the value writes so CellValueChanged ignores them, and lowered only
            // after the loop and layout resume.
            _horizontalMove = true;
            foreach (DataGridViewRow r in dtGridPoints.Rows)
            {
                object temp = r.Cells[insertIndex].Value;
                r.Cells[insertIndex].Value = r.Cells[currentIndex].Value;
                r.Cells[currentIndex].Value = temp;
            }
            DataGridViewCell cel = dtGridPoints.Rows[row].Cells[insertIndex];
            cel.Selected = true;
            dtGridPoints.ResumeLayout();
            _horizontalMove = false;       
            Modified = true;
        }
        
        /// <summary>
        /// Exchanges the selected column's values with the column to its right. The last column
        /// cannot move right.
        /// </summary>
        private void btnRight_Click(object sender, EventArgs e)
        {
            dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (dtGridPoints.SelectedCells.Count > 0)
            {
                int currentIndex = dtGridPoints.SelectedCells[0].ColumnIndex;
                if (currentIndex >= 0 && currentIndex < dtGridPoints.ColumnCount-1)
                {
                    SwapColumn(currentIndex, currentIndex + 1);
                }
            }
        }

        /// <summary>
        /// Shared paint handler for all four arrow buttons. It draws over the standard button face,
        /// in black when the button is enabled and gray when it is disabled. The brush is created
        /// for each paint and disposed after drawing.
        /// </summary>
        private void buttonLeft_Paint(object sender, PaintEventArgs e)
        {
            Button button = sender as Button;
            Brush brush = null;
            if (button.Enabled)
                brush = new SolidBrush(Color.Black);
            else
                brush = new SolidBrush(Color.Gray);
            
            DrawTriangle(e.Graphics, button, brush);
            brush.Dispose();
        }

        /// <summary>
        /// Draws an arrow as one polygon: a triangular head with its tip at center, two base
        /// corners, and a two-pixel-wide shaft running from the base away from the tip. The branch
        /// depends only on which button is passed; any button other than up, down and left gets the
        /// right-pointing arrow.
        /// </summary>
        private void DrawTriangle(Graphics g, Button button, Brush brush)
        {
            Point center, points0, points1, pl0, pl1, pr0, pr1;
            if (button == buttonUp)
            {
                // At the designer size of 25×23, buttonUp gets its tip at (12,6) and base corners
                // at (7,11) and (17,11). Its shaft runs from y 11 to y 16, between x 11 and 13.
                center = new Point(button.Width / 2, button.Height / 2 - 5);
                points0 = new Point(center.X - 5, center.Y + 5);
                points1 = new Point(center.X + 5, center.Y + 5);
                pl0 = new Point(center.X - 1, center.Y + 5);
                pr0 = new Point(center.X + 1, center.Y + 5);
                pl1 = new Point(center.X - 1, center.Y + 10);
                pr1 = new Point(center.X + 1, center.Y + 10);
            }
            else if (button == buttonDown)
            {
                // The down arrow mirrors the up arrow with a slightly smaller head. At 25×23 the
                // tip is (12,16), the base corners are (8,12) and (16,12), and the shaft reaches
                // up to y 7.
                center = new Point(button.Width / 2, button.Height / 2 + 5);
                points0 = new Point(center.X - 4, center.Y - 4);
                points1 = new Point(center.X + 4, center.Y - 4);
                pl0 = new Point(center.X - 1, center.Y - 4);
                pr0 = new Point(center.X + 1, center.Y - 4);
                pl1 = new Point(center.X - 1, center.Y - 9);
                pr1 = new Point(center.X + 1, center.Y - 9);
            }
            else if (button == btnLeft)
            {
                // Left arrow: the tip sits five pixels left of the button's center, and the head's
                // base and the shaft extend to the right, up to ten pixels from the tip.
                center = new Point(button.Width / 2 - 5, button.Height / 2);
                points0 = new Point(center.X + 5, center.Y - 5);
                points1 = new Point(center.X + 5, center.Y + 5);
                pl0 = new Point(center.X + 5, center.Y - 1);
                pr0 = new Point(center.X + 5, center.Y + 1);
                pl1 = new Point(center.X + 10, center.Y - 1);
                pr1 = new Point(center.X + 10, center.Y + 1);
            }
            else
            {
                // Right arrow, the mirror of the left one: the tip sits five pixels right of
                // center, with the base and shaft extending leftward.
                center = new Point(button.Width / 2 + 5, button.Height / 2);
                points0 = new Point(center.X - 5, center.Y - 5);
                points1 = new Point(center.X - 5, center.Y + 5);
                pl0 = new Point(center.X - 5, center.Y - 1);
                pr0 = new Point(center.X - 5, center.Y + 1);
                pl1 = new Point(center.X - 10, center.Y - 1);
                pr1 = new Point(center.X - 10, center.Y + 1);
            }
            using (GraphicsPath path = new GraphicsPath())
            {
                // The point order traces the outline once: tip, one base corner, along the base to
                // the shaft, down one side of the shaft and back up the other, then the other base
                // corner.
                path.AddPolygon(new Point[] {
                    center,
                    points0,
                    pl0,
                    pl1,
                    pr1,
                    pr0,
                    points1});
                g.FillPath(brush, path);
                path.Dispose();
            }
        }


    }
    #endregion
}
