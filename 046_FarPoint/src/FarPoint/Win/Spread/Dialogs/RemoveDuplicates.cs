/*
 * Shows a modal dialog where the user picks which columns of a worksheet range are compared when
 * removing duplicate rows. The constructor saves the sheet's selections and active cell, and works
 * out whether the range's first row is a header. If it is, the stored range is moved down one row.
 * It then fills the checked list with one entry per column and highlights the rows in play. The
 * header checkbox and the select/unselect buttons all go through one handler that relabels or
 * rechecks the list. OK runs an undoable RangeActionsCommand, and closing always restores the
 * saved selections and active cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread.Dialogs
{
	internal class RemoveDuplicates : Form
	{
		/// <summary>
		/// After construction this holds the data rows only; when hasHeaders is true, the header
		/// row sits at Row - 1.
		/// </summary>
		private Reference range;

		private System.Resources.ResourceManager resources;

		/// <summary>
		/// Header state found at construction and never changed afterward; the checkbox can differ
		/// from it, so row offsets are worked out from both.
		/// </summary>
		private bool hasHeaders;

		private Worksheet worksheet;

		private int activeRow;

		private int activeColumn;

		/// <summary>
		/// Selections and active cell captured before the dialog highlights anything, so OnClosed
		/// can put them back.
		/// </summary>
		private Reference[] selections;

		private global::System.ComponentModel.IContainer components;

		private Label lblDescription;

		private TableLayoutPanel tblButtons;

		private CheckBox chkMyDataHeader;

		private Button btUnSelectAll;

		private Button btSelectAll;

		private Button btOk;

		private Button btCancel;

		private TableLayoutPanel tblListItems;

		/// <summary>
		/// Holds one entry per column, or per merged span, of the range; its checked indices are
		/// what OK sends to the command.
		/// </summary>
		private ScaledCheckedListBox chkColumns;

		private Label lblColumn;

		private TableLayoutPanel tblOkCancel;

		private TableLayoutPanel tblMain;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public RemoveDuplicates(Worksheet worksheet, Reference range)
		{
			InitializeComponent();
			resources = new MultilingualResourcesManager(typeof(RemoveDuplicates));
			ResourcesToControl();
			this.worksheet = worksheet;
			selections = this.worksheet.View.GetSelections(false);
			this.worksheet.View.GetActiveCell(out activeRow, out activeColumn);
			lblColumn.MouseEnter += lbColumns_MouseEnter;
			lblColumn.MouseLeave += lbColumns_MouseLeave;
			btSelectAll.Click += BtSelectAll_Click;
			btUnSelectAll.Click += BtSelectAll_Click;
			AcceptButton = btOk;
			int row = range.Row;
			int column = range.Column;
			GrapeCity.Spreadsheet.Table table = worksheet.Tables.Find(row, column);
			// A table that overlaps the range decides through its ShowHeaders; otherwise the
			// worksheet's HasHeaders check on the range decides.
			bool @checked = ((table != null && table.Location.Overlaps(row, column, range.Row2, range.Column2)) ? table.ShowHeaders : worksheet.HasHeaders(row, column, range.Row2, range.Column2));
			chkMyDataHeader.Checked = @checked;
			if (@checked)
			{
				range.Row++;
			}
			hasHeaders = @checked;
			this.range = range;
			PopulateColumnControl(isFirst: true, isChange: false, isChangeChecked: true);
			DisplayRangeSelection();
			// Subscribed only now, so setting Checked above does not run the handler before range
			// has been assigned.
			chkMyDataHeader.CheckedChanged += BtSelectAll_Click;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// With the default padding of 3, each dimension grows by 4 × 6 = 24 pixels. Turning
			// AutoSize off then lets the user resize the dialog, but not below that size.
			Size minimumSize = new Size(base.ClientSize.Width + 4 * base.Padding.Vertical, base.ClientSize.Height + 4 * base.Padding.Horizontal);
			AutoSize = false;
			MinimumSize = minimumSize;
		}

		protected override void OnClosed(EventArgs e)
		{
			int num = selections.Length;
			Worksheet sheet = worksheet;
			sheet.View.ClearSelections(clearActiveCell: true);
			for (int i = 0; i < num; i++)
			{
				sheet.View.AddSelection(selections[i].Row, selections[i].Column, selections[i].Row2, selections[i].Column2, end: true, clearOldSelections: false);
			}
			sheet.View.ClearActiveCell();
			sheet.View.SetActiveCell(activeRow, activeColumn, show: true, clearSelections: false);
			// Only on OK, after RangeActionsCommand has run, does the view need a full cell
			// repaint.
			if (base.DialogResult == DialogResult.OK && sheet is SpreadWorksheet2 spreadWorksheet)
			{
				RalraNo ralraNo = spreadWorksheet.SheetView.RalraNo;
				ralraNo.NotifyCellFullUpdate();
			}
			base.OnClosed(e);
		}

		/// <summary>
		/// Shared by both buttons and the checkbox. Select All checks every entry and Unselect All
		/// clears them. The checkbox re-highlights the range and only relabels the entries, because
		/// isFirst is false and isChange is true, so checks are left alone.
		/// </summary>
		private void BtSelectAll_Click(object sender, EventArgs e)
		{
			bool flag = sender == chkMyDataHeader;
			if (flag)
			{
				DisplayRangeSelection();
			}
			PopulateColumnControl(false, flag, sender != btUnSelectAll);
		}

		private void DisplayRangeSelection()
		{
			SpreadWorksheet2 spreadWorksheet = (SpreadWorksheet2)worksheet;
			Reference reference = range;
			spreadWorksheet.View.ClearSelections(clearActiveCell: true);
			spreadWorksheet.View.ClearActiveCell();
			int num;
			int num2;
			if (chkMyDataHeader.Checked)
			{
				// Example: rows 4–10 with a detected header give Row = 5. Checked selects 5–10 and
				// repaints row headers from 4. Unchecked selects 4–10. Without a detected header,
				// checked starts at Row + 1.
				int num3 = (hasHeaders ? reference.Row : (reference.Row + 1));
				num = num3;
				num2 = num3 - 1;
			}
			else
			{
				int num4 = (hasHeaders ? (reference.Row - 1) : reference.Row);
				num = num4;
				num2 = num4;
			}
			RalraNo ralraNo = spreadWorksheet.SheetView.RalraNo;
			SpreadView spreadView = ralraNo.ActiveView;
			// The repaint starts at num2 so that the row leaving or joining the selection also
			// updates.
			spreadView.InvalidateRowHeaderCells(num2, -1, reference.Row2 - num2 + 1, -1);
			spreadWorksheet.View.SetActiveCell(num, reference.Column, show: true, clearSelections: false);
			spreadWorksheet.View.AddSelection(num, reference.Column, reference.Row2, reference.Column2, end: true, clearOldSelections: false);
			int num5 = spreadView.GetActiveColumnPaneIndex();
			int num6 = spreadView.GetActiveRowPaneIndex();
			if (!ralraNo.IsCellInView(num6, num5, num, reference.Column))
			{
				ralraNo.ShowActiveCell(VerticalPosition.Center, HorizontalPosition.Center);
			}
		}

		private void ResourcesToControl()
		{
			base.Text = resources.GetString("Title");
			lblDescription.Text = resources.GetString("Descriptions");
			lblColumn.Text = resources.GetString("Columns");
			btSelectAll.Text = resources.GetString("SelectAll");
			var assembly = typeof(RemoveDuplicates).Assembly;
			var width = (int)(16 * DPIUtils.ScaleFactor);
			btSelectAll.Image = DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.ReDuplicatesSelectAll.ico", width).ToBitmap();
			btUnSelectAll.Text = resources.GetString("UnSelectAll");
			btUnSelectAll.Image = DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.ReDuplicatesUnselectAll.ico", width).ToBitmap();
			btOk.Text = resources.GetString("OK");
			btCancel.Text = resources.GetString("Cancel");
			chkMyDataHeader.Text = resources.GetString("MyHeader");
		}

		private void PopulateColumnControl(bool isFirst, bool isChange, bool isChangeChecked = true)
		{
			Reference reference = range;
			if (reference.IsEmpty())
			{
				return;
			}
			// Select/Unselect path: the entries stay the same and only their checked state
			// changes.
			if (!isChange && !isFirst)
			{
				int i = 0;
				for (int num = chkColumns.Items.Count; i < num; i++)
				{
					chkColumns.SetItemChecked(i, isChangeChecked);
				}
				return;
			}
			int num2 = 0;
			SpreadWorksheet2 spreadWorksheet = (SpreadWorksheet2)worksheet;
			SheetView sheetView = spreadWorksheet.SheetView;
			string @string = resources.GetString("Column");
			string string2 = resources.GetString("Column4CellEmpty");
			int column = reference.Column;
			int column2 = reference.Column2;
			while (column <= column2)
			{
				string text;
				if (!chkMyDataHeader.Checked)
				{
					// With no header, entries use the column label from the last column-header
					// row.
					text = string.Format(@string, sheetView.GetColumnLabel(sheetView.ColumnHeader.RowCount - 1, column));
				}
				else
				{
					// Same header-row offset as DisplayRangeSelection; an empty header cell falls
					// back to the column label.
					int index = (hasHeaders ? (reference.Row - 1) : reference.Row);
					text = sheetView.Cells[index, column].Text;
					if (string.IsNullOrEmpty(text))
					{
						text = string.Format(string2, sheetView.GetColumnLabel(sheetView.ColumnHeader.RowCount - 1, column));
					}
				}
				if (isFirst)
				{
					chkColumns.Items.Add(text, isChangeChecked);
				}
				else
				{
					// Relabels in place; the number of entries cannot change because range is
					// fixed after construction.
					chkColumns.Items[num2] = text;
				}
				num2++;
				// A merged cell on the first data row counts as one entry and skips its columns.
				// Because of this, list indices can differ from column offsets.
				if (spreadWorksheet.Layout.FindMergedCell(reference.Row, column, out var mergedRange))
				{
					spreadWorksheet.RefineAccessibleRangeReference(ref mergedRange);
					column += mergedRange.ColumnCount;
				}
				else
				{
					column++;
				}
			}
			chkColumns.Invalidate();
		}

		private void lbColumns_MouseLeave(object sender, EventArgs e)
		{
			lblColumn.BackColor = SystemColors.Window;
		}

		private void lbColumns_MouseEnter(object sender, EventArgs e)
		{
			lblColumn.BackColor = Color.FromArgb(217, 235, 249);
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			// With nothing checked, the dialog closes as Cancel and the sheet is left as it was.
			if (chkColumns.CheckedItems.Count == 0)
			{
				base.DialogResult = DialogResult.Cancel;
				return;
			}
			int[] array = new int[chkColumns.CheckedItems.Count];
			chkColumns.CheckedIndices.CopyTo(array, 0);
			Reference reference = range;
			int row = reference.Row;
			int column = reference.Column;
			int row2 = reference.Row2;
			int column2 = reference.Column2;

			if (hasHeaders)
            {
				// Adds the header row back, so the command sees the whole block. YesNoGuess then
				// says whether the first row is a header. Example: data 5–10 with a header gives
				// 4–10, and an unchecked box sends No.
				row--;
			}
			RangeActionsCommand command = new RangeActionsCommand(worksheet, new Reference(row, column, row2, column2), array, chkMyDataHeader.Checked ? YesNoGuess.Yes : YesNoGuess.No);
			((SpreadWorksheet2)worksheet).SheetView.GetFirstOwnerSpread().UndoManager.Execute(command);
			base.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Builds the layout: description, button row, the Columns label above the list, then
		/// OK/Cancel. Esc maps to btCancel, which closes with Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.tblMain = new System.Windows.Forms.TableLayoutPanel();
			this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
			this.chkMyDataHeader = new System.Windows.Forms.CheckBox();
			this.btUnSelectAll = new System.Windows.Forms.Button();
			this.btSelectAll = new System.Windows.Forms.Button();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.tblListItems = new System.Windows.Forms.TableLayoutPanel();
			this.chkColumns = new ScaledCheckedListBox();
			this.lblColumn = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.tblOkCancel = new System.Windows.Forms.TableLayoutPanel();
			this.tblButtons.SuspendLayout();
			this.tblListItems.SuspendLayout();
			this.tblOkCancel.SuspendLayout();
			this.tblMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// tblButtons
			// 
			this.tblButtons.AutoSize = true;
			this.tblButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tblButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this.tblButtons.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tblButtons.ColumnCount = 3;
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblButtons.Controls.Add(this.btSelectAll, 0, 0);
			this.tblButtons.Controls.Add(this.btUnSelectAll, 1, 0);
			this.tblButtons.Controls.Add(this.chkMyDataHeader, 2, 0);
			this.tblButtons.RowCount = 1;
			this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblButtons.Name = "tblButtons";
			this.tblButtons.TabIndex = 1;
			// 
			// chkMyDataHeader
			// 
			this.chkMyDataHeader.Dock = System.Windows.Forms.DockStyle.Right;
			this.chkMyDataHeader.AutoSize = true;
			this.chkMyDataHeader.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.chkMyDataHeader.Name = "chkMyDataHeader";
			this.chkMyDataHeader.TabIndex = 3;
			this.chkMyDataHeader.Text = "My data has headers";
			this.chkMyDataHeader.UseVisualStyleBackColor = true;
			// 
			// btUnSelectAll
			// 
			this.btUnSelectAll.AutoSize = true;
			this.btUnSelectAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btUnSelectAll.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btUnSelectAll.Name = "btUnSelectAll";
			this.btUnSelectAll.Size = new System.Drawing.Size(130, 26);
			this.btUnSelectAll.TabIndex = 2;
			this.btUnSelectAll.Text = "&Unselect All";
			this.btUnSelectAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btUnSelectAll.UseVisualStyleBackColor = true;
			// 
			// btSelectAll
			// 
			this.btSelectAll.AutoSize = true;
			this.btSelectAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btSelectAll.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btSelectAll.Name = "btSelecAll";
			this.btSelectAll.Size = new System.Drawing.Size(100, 26);
			this.btSelectAll.TabIndex = 1;
			this.btSelectAll.Text = "Sekect &All";
			this.btSelectAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btSelectAll.UseVisualStyleBackColor = true;
			// 
			// btOk
			// 
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(85, 24);
			this.btOk.TabIndex = 1;
			this.btOk.Text = "OK";
			this.btOk.UseVisualStyleBackColor = true;
			this.btOk.Click += this.btOk_Click;
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(85, 24);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			// 
			// tblListItems
			// 
			this.tblListItems.AutoSize = true;
			this.tblListItems.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblListItems.BackColor = System.Drawing.Color.White;
			this.tblListItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tblListItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tblListItems.Name = "tblListItems";
			this.tblListItems.ColumnCount = 1;
			this.tblListItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblListItems.RowCount = 2;
			this.tblListItems.Controls.Add(this.lblColumn, 0, 0);
			this.tblListItems.Controls.Add(this.chkColumns, 0, 1);
			this.tblListItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tblListItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblListItems.TabIndex = 2;
			// 
			// chkColumns
			// 
			this.chkColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkColumns.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.chkColumns.CheckOnClick = true;
			this.chkColumns.FormattingEnabled = true;
			this.chkColumns.Name = "chkColumns";
			this.chkColumns.Size = new System.Drawing.Size(200, 102);
			this.chkColumns.HorizontalScrollbar = true;
			this.chkColumns.IntegralHeight = false;
			this.chkColumns.TabIndex = 2;
			// 
			// lblColumn
			// 
			this.lblColumn.AutoSize = true;
			this.lblColumn.MinimumSize = new System.Drawing.Size(0, 21);
			this.lblColumn.BackColor = System.Drawing.SystemColors.Window;
			this.lblColumn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblColumn.Margin = new System.Windows.Forms.Padding(1);
			this.lblColumn.Name = "lblColumn";
			this.lblColumn.TabIndex = 1;
			this.lblColumn.Text = "Columns";
			this.lblColumn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Text = "To delete duplicate values, select one or more columns that contain duplicates.";
			// 
			// tblOkCancel
			// 
			this.tblOkCancel.AutoSize = true;
			this.tblOkCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tblOkCancel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.tblOkCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tblOkCancel.ColumnCount = 3;
			this.tblOkCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblOkCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblOkCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblOkCancel.RowCount = 1;
			this.tblOkCancel.Controls.Add(this.btOk, 1, 0);
			this.tblOkCancel.Controls.Add(this.btCancel, 2, 0);
			this.tblOkCancel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblOkCancel.Name = "tblOkCancel";
			// 
			// tblMain
			// 
			this.tblMain.AutoSize = true;
			this.tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tblMain.ColumnCount = 1;
			this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblMain.Controls.Add(this.lblDescription, 0, 0);
			this.tblMain.Controls.Add(this.tblButtons, 0, 1);
			this.tblMain.Controls.Add(this.tblListItems, 0, 2);
			this.tblMain.Controls.Add(this.tblOkCancel, 0, 3);
			this.tblMain.RowCount = 4;
			this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblMain.Name = "tblMain";
			this.tblMain.TabIndex = 0;
			// 
			// RemoveDuplicates
			// 
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.AutoSize = true;
			this.AcceptButton = this.btOk;
			this.CancelButton = this.btCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(460, 200);
			this.MinimumSize = new System.Drawing.Size(460, 212);
			this.Controls.Add(this.tblMain);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RemoveDuplicates";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RemoveDuplicates";
			this.tblButtons.ResumeLayout(false);
			this.tblButtons.PerformLayout();
			this.tblListItems.ResumeLayout(false);
			this.tblListItems.PerformLayout();
			this.tblOkCancel.ResumeLayout(false);
			this.tblOkCancel.PerformLayout();
			this.tblMain.ResumeLayout(false);
			this.tblMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
