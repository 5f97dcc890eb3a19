/*
 * Lets the user pick which columns of a worksheet range to compare when removing duplicates, then
 * runs the removal through the workbook's undo manager. The constructor decides whether the
 * range's top row is a header, from an overlapping table or the worksheet's own test. It stores
 * the range without that row, lists one item per column or merged span, and selects the data area
 * on the sheet. Toggling the header checkbox reselects the sheet area and relabels the items,
 * while the select and unselect buttons only change check marks. OK builds a RangeActionsCommand
 * from the checked item positions, and closing restores the selections and active cell captured at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Base;
using GrapeCity.Spreadsheet.Commands;
namespace FarPoint.Win.Spread.Dialogs
{
    internal partial class RemoveDuplicates : Form
    {
        /// <summary>
        /// Range being processed, with its top row dropped when headers were detected at
        /// construction.
        /// </summary>
        private Reference _selection;
        private ResourceManager _resourceManager;
        /// <summary>
        /// Header detection result from construction; it never changes, while _chkMydata tracks the
        /// user's current choice, and the pair decides where the header row lies.
        /// </summary>
        private bool _cellsHaveHeaders;
        private Worksheet _ws;
        /// <summary>
        /// Active cell and selections captured before the dialog changes them, put back in
        /// OnClosed.
        /// </summary>
        private int _selectionRow;
        private int _selectionCol;
        private GrapeCity.Spreadsheet.Reference[] _selections;

        public RemoveDuplicates(Worksheet ws, Reference cellRef)
        {
            InitializeComponent();
            _resourceManager = new MultilingualResourcesManager(typeof(RemoveDuplicates));
            InitText();
            this._ws = ws;
            this._selections = this._ws.View.GetSelections(false);
            this._ws.View.GetActiveCell(out _selectionRow, out _selectionCol);
            this._lblcolumn.MouseEnter += (object sender, System.EventArgs ea) =>
            {
                this._lblcolumn.BackColor = Color.FromArgb(217, 235, 249);
            };
            this._lblcolumn.MouseLeave += (object sender, System.EventArgs ea) =>
            {
                this._lblcolumn.BackColor = SystemColors.Window;
            };
            this._btnselectAll.Click += F_BTNSELECTALL_Click;
            this._btnunselectAll.Click += F_BTNSELECTALL_Click;
            this.AcceptButton = _btnOkay;
            bool hasHeaders;
            {
                int row = cellRef.Row;
                int column = cellRef.Column;
                // A table overlapping the target decides header presence by its ShowHeaders
                // setting; otherwise the worksheet judges from the cells.
                var refTab = ws.Tables.Find(row, column);
                if (refTab != null && refTab.Range.Overlaps(row, column, cellRef.Row2, cellRef.Column2))
                {
                    hasHeaders = refTab.ShowHeaders;
                }
                else
                {
                    hasHeaders = ws.HasHeaders(row, column, cellRef.Row2, cellRef.Column2);
                }
            }
            // store the header style that was detected.
            this._chkMydata.Checked = hasHeaders;
            if (hasHeaders)
            {
                // Drops the header row so _selection covers data only; e.g. rows 5 to 20 with
                // headers become 6 to 20.
                cellRef.Row++;
            }
            this._cellsHaveHeaders = hasHeaders;
            this._selection = cellRef;
            PopulateList(true);
            SelectColumns();
            // Attached only after Checked was set above, so the initial assignment does not
            // trigger SelectColumns and a relabel.
            this._chkMydata.CheckedChanged += F_BTNSELECTALL_Click;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // With Padding(3), Vertical and Horizontal are both 6, so the minimum grows by 24
            // pixels each way over the auto-sized client area.
            Size newSize = new Size(this.ClientSize.Width + (4 * this.Padding.Vertical), this.ClientSize.Height + (4 * this.Padding.Horizontal));
            // Turning AutoSize off lets the user resize the form, while the new minimum keeps it
            // from shrinking below the laid-out size.
            this.AutoSize = false;
            this.MinimumSize = newSize;
        }

        protected override void OnClosed(EventArgs e)
        {
            int n = this._selections.Length;
            Worksheet ws = this._ws;
            {
                // SelectColumns replaced the sheet selection, so the saved selections and active
                // cell are restored whether the dialog was accepted or cancelled.
                ws.View.ClearSelections(true);
                for (int i = 0; i < n; i++)
                {
                    ws.View.AddSelection(this._selections[i].Row, this._selections[i].Column, this._selections[i].Row2, this._selections[i].Column2, true, false);
                }
                ws.View.ClearActiveCell();
                ws.View.SetActiveCell(_selectionRow, _selectionCol, true, true);
                if (this.DialogResult == DialogResult.OK)
                {
                    SpreadWorksheetAdapter owner = ws as SpreadWorksheetAdapter;
                    if (owner != null)
                    {
                        // After an accepted removal the spread's foreground is invalidated so the
                        // changed cells repaint.
                        var view = owner.ActiveView.RalraNo;
                        view.InvalidateSpreadForeground();
                    }
                }
            }
            base.OnClosed(e);
        }

        private void F_BTNSELECTALL_Click(object sender, EventArgs e)
        {
            // Shared by three senders: the header checkbox reselects the sheet area and relabels
            // the items, Select All checks every item and Unselect All clears them.
            var bHavingHeader = sender == this._chkMydata;
            if (bHavingHeader)
            {
                SelectColumns();
            }
            // itemChecked is false only for Unselect All.
            PopulateList(false, bHavingHeader, sender != this._btnunselectAll);
        }

        private void SelectColumns()
        {
            var ws = (Worksheet)this._ws;
            var selection = this._selection;
            ws.View.ClearSelections(true);
            ws.View.ClearActiveCell();
            int rowToInvalidate;
            int rowToActivate;
            // With original rows 5 to 20: detected and checked, _selection starts at 6, so row 6
            // is activated and repainting starts at 5; not detected but checked, _selection starts
            // at 5, so 6 is activated and 5 becomes the header; unchecked, the original top row is
            // activated either way.
            if (_chkMydata.Checked)
            {
                rowToActivate = _cellsHaveHeaders ? selection.Row : selection.Row + 1;
                rowToInvalidate = rowToActivate - 1;
            }
            else
            {
                var srow = _cellsHaveHeaders ? selection.Row - 1 : selection.Row;
                rowToActivate = rowToInvalidate = srow;
            }
            var spread = ((SpreadWorksheetAdapter)ws).ActiveView.RalraNo;
            var spreadView = spread.ActiveView;
            // repaint the row header cells of the selection
            spreadView.InvalidateRowHeaderCells(rowToInvalidate, -1, selection.Row2 - rowToInvalidate + 1, -1);

            // The active cell is set first and the data area is then added as the selection.
            ws.View.SetActiveCell(rowToActivate, selection.Column, true, false);
            ws.View.AddSelection(rowToActivate, selection.Column, selection.Row2, selection.Column2, true, false);

            var colPane = spreadView.GetActiveColumnPane();
            var rowPane = spreadView.GetActiveRowPane();
            // The view scrolls to center the active cell only when it is off screen.
            if (!spread.IsCellInView(rowPane, colPane, rowToActivate, selection.Column))
            {
                spread.ShowActiveCell(VerticalPosition.Center, HorizontalPosition.Center);
            }
        }

        private void InitText()
        {
            this.Text = this._resourceManager.GetString("Title");
            this._lbldescription.Text = this._resourceManager.GetString("Descriptions");
            this._lblcolumn.Text = this._resourceManager.GetString("Columns");
            this._btnselectAll.Text = this._resourceManager.GetString("SelectAll");
            var _assembly = typeof(RemoveDuplicates).Assembly;
            // The 16-pixel icons scale with DPI; e.g. a factor of 1.5 gives 24 pixels.
            int iconSize = (int)(DPIUtils.ScaleFactor * 16);
            this._btnselectAll.Image = (Image)DPIUtils.GetIcon(_assembly, "FarPoint.Win.Spread.SpreadResources.ReDuplicatesSelectAll.ico", iconSize).ToBitmap();
            this._btnunselectAll.Text = this._resourceManager.GetString("UnSelectAll");
            this._btnunselectAll.Image = (Image)DPIUtils.GetIcon(_assembly, "FarPoint.Win.Spread.SpreadResources.ReDuplicatesUnselectAll.ico", iconSize).ToBitmap();
            this._btnOkay.Text = this._resourceManager.GetString("OK");
            this._btnCancel.Text = this._resourceManager.GetString("Cancel");
            this._chkMydata.Text = this._resourceManager.GetString("MyHeader");
        }

        private void PopulateList(bool addItems, bool bHavingHeader = false, bool itemChecked = true)
        {
            var selection = this._selection;
            // An empty range leaves the list untouched.
            if (selection.IsEmpty()) return;
            int index, count;
            // Without addItems or a header change, only the check marks are set, all to
            // itemChecked.
            if (!bHavingHeader && !addItems)
            {
                for (index = 0, count = this._chkColumns.Items.Count; index < count; index++) // only for check state change;
                {
                    this._chkColumns.SetItemChecked(index, itemChecked);
                }
                return;
            }
            int pointer = 0;
            var ws = (SpreadWorksheetAdapter)this._ws;
            var view = ws.ActiveView;
            string colNumber = _resourceManager.GetString("Column");
            string emptyHeaderLabel = _resourceManager.GetString("Column4CellEmpty");
            int startColumn = selection.Column;
            int endColumn = selection.Column2;
            for (int i = startColumn; i <= endColumn;)
            {
                string columnNameOrHeader;
                if (!this._chkMydata.Checked)
                {
                    // Without headers each item shows the caption from the last column-header row,
                    // formatted into the Column resource.
                    columnNameOrHeader = string.Format(colNumber, view.GetColumnLabel(view.ColumnHeader.RowCount - 1, i));
                }
                else
                {
                    // The header row is the detected row above _selection, or _selection's own top
                    // row when the user turned headers on.
                    var row = this._cellsHaveHeaders ? selection.Row - 1 : selection.Row;
                    columnNameOrHeader = view.Cells[row, i].Text;
                    if (string.IsNullOrEmpty(columnNameOrHeader))
                    {
                        columnNameOrHeader = string.Format(emptyHeaderLabel, view.GetColumnLabel(view.ColumnHeader.RowCount - 1, i));
                    }
                }
                if (addItems)
                {
                    this._chkColumns.Items.Add(columnNameOrHeader, itemChecked);
                }
                else
                {
                    // Relabeling walks the columns the same way as the first fill, so positions
                    // line up with the existing items.
                    this._chkColumns.Items[pointer] = columnNameOrHeader;
                }
                // increment the index offset for adding item to checklistbox from list box;
                pointer++;
                Reference mergeRange;
                // A merged cell in the top data row yields one item and skips the rest of its
                // span; e.g. columns 2 to 6 with 3 and 4 merged give items for 2, 3, 5 and 6.
                if (((LayoutManager)ws.SpreadLayout).FindMergedCell(selection.Row, i, out mergeRange))
                {
                    ((WorksheetBase)ws).RefineAccessibleRangeReference(ref mergeRange);
                    // expanding the index for merge columns;
                    i += mergeRange.ColumnCount;
                }
                else
                {
                    i++;
                }
            }
            this._chkColumns.Invalidate();
        }

        private void F_BTCANCEL_Click(object sender, EventArgs e)
        {
            // With nothing checked, OK acts like Cancel.
            if (_chkColumns.CheckedItems.Count == 0)
                this.DialogResult = DialogResult.Cancel;
            else
            {
                var array = new int[_chkColumns.CheckedItems.Count];
                // The indices are item positions in the list, not sheet column numbers.
                _chkColumns.CheckedIndices.CopyTo(array, 0);
                var selection = _selection;
                int row = selection.Row;
                int col = selection.Column;
                int row2 = selection.Row2;
                int col2 = selection.Column2;
                // Restores the detected header row so the command receives the whole range
                // together with the header choice as Yes or No.
                if (_cellsHaveHeaders)
                    row--;
                var removedupcommand = new RangeActionsCommand(this._ws, new Reference(row, col, row2, col2), array,
                                this._chkMydata.Checked ? YesNoGuess.Yes : YesNoGuess.No);
                ((SpreadWorksheetAdapter)this._ws).View.GetFirstOwner().UndoManager.Execute(removedupcommand);
                // Setting DialogResult on a modally shown form closes it, which runs OnClosed.
                this.DialogResult = DialogResult.OK;
            }
        }

    }
}
