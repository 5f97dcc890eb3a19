/*
 * Sorts a pivot table by its values, starting from one pivot cell the user picked. The constructor
 * stores the spread, table and cell and picks the starting sort orientation. The Load handler
 * presets the radio buttons from any sort order already set on the cell's innermost row or column
 * field. Only after that does it subscribe the CheckedChanged handlers, so the presets do not fire
 * them. Each new radio selection rebuilds the summary sentence through RefreshSummary. OK asks
 * PivotSelectionHelper.TryGetSortTarget for the field and value-field indexes, wraps them in a
 * SortField command and runs it through the spread's UndoManager.
 */
using System;
using FarPoint;
using FarPoint.Win;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.API.PivotTables;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Chart;

internal class PivotSortByValueForm : Form
{
	/// <summary>
	/// The instance of <see cref="IPivotTable"/> the connected to the dialog
	/// </summary>
	private IPivotTable pivotTable;
	/// <summary>
	/// The instance of <see cref="IPivotCell"/> that the context menu is connected to
	/// </summary>
	private IPivotCell selectedCell;
	/// <summary>
	/// The spread control that hosts the <see cref="IPivotTable"/>
	/// </summary>
	private RalraNo spread;
	/// <summary>
	/// Indicates if the user has choosen to sort along a row or column
	/// </summary>
	private SortOrientation sortOrientation;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.TableLayoutPanel tblMain;
	private System.Windows.Forms.TableLayoutPanel tblButtons;
	private System.Windows.Forms.TableLayoutPanel tblSortOptions1;
	/// <summary>
	/// tblSortOptions1 holds the ascending/descending pair. tblSortOptions2 holds the
	/// top-to-bottom/left-to-right pair and is set invisible in InitializeComponent, so the user
	/// never sees the direction choice.
	/// </summary>
	private System.Windows.Forms.TableLayoutPanel tblSortOptions2;
	private UnderlinedLabel lblLineSortDirection;
	private UnderlinedLabel lblLineSortOption;
	private System.Windows.Forms.RadioButton rdLargestToSmallest;
	private System.Windows.Forms.RadioButton rdSmallToLargest;
	private System.Windows.Forms.RadioButton rdLeftToRight;
	private System.Windows.Forms.RadioButton rdTopToBottom;
	/// <summary>
	/// Shows the sentence built by RefreshSummary; its designer text is replaced as soon as the
	/// form loads.
	/// </summary>
	private System.Windows.Forms.Label lblDescription;
	private UnderlinedLabel lblSummary;
	private UnderlinedLabel lblLineEnd;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btnOk;

	/// <summary>
	/// Stores the three inputs before InitializeComponent runs, because every handler and
	/// RefreshSummary reads them from these fields.
	/// </summary>
	public PivotSortByValueForm(FarPoint.Win.Spread.RalraNo spread, IPivotTable pivotTable, IPivotCell selectedCell)
	{
		this.spread = spread;
		this.pivotTable = pivotTable;
		this.selectedCell = selectedCell;
		// Uses Rows whenever the table has at least one row field, otherwise Columns. For example,
		// 2 row fields give Rows, and 0 row fields with 1 column field give Columns. Nothing in
		// OnFormLoad changes this field.
		sortOrientation = pivotTable.RowFields.Count > 0 ? SortOrientation.Rows : SortOrientation.Columns;
		InitializeComponent();
		// No handler runs here, because OnDirectionChanged is only subscribed at the end of
		// OnFormLoad.
		rdTopToBottom.Checked = true;

	}

	/// <summary>
	/// Handles a change of the sort direction
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnDirectionChanged(object sender, EventArgs e)
	{
		// CheckedChanged fires both for the button being cleared and for the one being set. The
		// Checked test keeps only the newly selected button, so the orientation changes and the
		// summary is rebuilt once per switch.
		if (sender == rdLeftToRight && rdLeftToRight.Checked)
		{
			sortOrientation = SortOrientation.Columns;
			RefreshSummary();
		}
		else if (sender == rdTopToBottom && rdTopToBottom.Checked)
		{
			sortOrientation = SortOrientation.Rows;
			RefreshSummary();
		}
	}

	/// <summary>
	/// Handles the selected sort type
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnSortTypeChanged(object sender, EventArgs e)
	{
		// Only the newly checked button refreshes. The chosen order is not stored here;
		// RefreshSummary and OnOkClick read it from rdSmallToLargest each time.
		if (sender == rdLargestToSmallest && rdLargestToSmallest.Checked)
		{
			RefreshSummary();
		}
		else if (sender == rdSmallToLargest && rdSmallToLargest.Checked)
		{
			RefreshSummary();
		}
	}

	/// <summary>
	/// Runs on the Load event, after the constructor, so the controls exist and the cell and table
	/// fields are set.
	/// </summary>
	private void OnFormLoad(object sender, EventArgs e)
	{
		IPivotCell selectedCell = this.selectedCell;
		IPivotTable pivotTable = this.pivotTable;

		// Nothing below assigns any other value, so the top-to-bottom button is the one checked
		// after load.
		var mySortOrientation = SortOrientation.Rows;
		// Stays None unless an existing AutoSortOrder is found. None and Ascending both end with
		// smallest-to-largest checked.
		FieldSortType myType = FieldSortType.None;


		switch (selectedCell.PivotCellType)
		{
			case PivotCellType.Value:
				if ((pivotTable.RowFields.Count == 0) || (pivotTable.ColumnFields.Count == 0))
				{
					mySortOrientation = SortOrientation.Rows;

					rdLeftToRight.Enabled = false;
					rdTopToBottom.Enabled = false;
				}

				if (pivotTable.RowFields.Count > 0)
				{
					IPivotItems rowItems = selectedCell.RowItems;

					if (rowItems != null && rowItems.Count > 0)
					{
						// Looks up the field of the innermost (last) row item by index in
						// PivotFields. For example, with row items Region then Product, Product's
						// AutoSortOrder is used.
						IPivotField myField = pivotTable.PivotFields[rowItems[rowItems.Count - 1].Field.Index];
						if (myField.AutoSortOrder != FieldSortType.None)
						{
							myType = myField.AutoSortOrder;
						}
					}
				}

				// The column axis is consulted only when the row axis gave no order, so a row
				// field's order takes precedence over a column field's order.
				if (myType == FieldSortType.None && pivotTable.ColumnFields.Count > 0)
				{
					IPivotItems columnItems = selectedCell.ColumnItems;
					if (columnItems != null && columnItems.Count > 0)
					{
						int pos = columnItems[columnItems.Count - 1].Field.Index;

						IPivotField myField = pivotTable.PivotFields[columnItems[columnItems.Count - 1].Field.Index];
						if (myField.AutoSortOrder != FieldSortType.None)
						{
							myType = myField.AutoSortOrder;
						}
					}
				}

				if (myType == FieldSortType.Descending)
				{
					rdLargestToSmallest.Checked = true;
				}
				break;
			// A grand-total cell keeps myType at None, so it always opens on smallest-to-largest
			// with both direction buttons disabled.
			case PivotCellType.GrandTotal:
				rdLeftToRight.Enabled = false;
				rdTopToBottom.Enabled = false;
				break;
			default:
				break;
		}
		// Sets both buttons of each pair explicitly, so exactly one is checked whatever the
		// constructor or designer left.
		if (myType == FieldSortType.Descending)
		{
			rdLargestToSmallest.Checked = true;
			rdSmallToLargest.Checked = false;
		}
		else
		{
			rdSmallToLargest.Checked = true;
			rdLargestToSmallest.Checked = false;
		}
		if (mySortOrientation == SortOrientation.Rows)
		{
			rdTopToBottom.Checked = true;
			rdLeftToRight.Checked = false;
		}
		else
			{
			rdTopToBottom.Checked = false;
			rdLeftToRight.Checked = true;
		}

		// Subscribed only after the presets, so the Checked changes above do not call
		// RefreshSummary before the localized text is applied.
		rdLargestToSmallest.CheckedChanged += OnSortTypeChanged;
		rdSmallToLargest.CheckedChanged += OnSortTypeChanged;
		rdLeftToRight.CheckedChanged += OnDirectionChanged;
		rdTopToBottom.CheckedChanged += OnDirectionChanged;

		// Localized labels are applied first; RefreshSummary then overwrites lblDescription with
		// the computed sentence.
		ApplyLocalizedText();
		RefreshSummary();
	}

	/// <summary>
	/// Refreshes the default summary text
	/// </summary>
	private void RefreshSummary()
	{
		// Builds lblDescription from the same sort target that OnOkClick will use. The resource
		// string is chosen by orientation, by whether the cell has row or column items, and by the
		// grand-total flag.
		var mgr = new MultilingualResourcesManager(typeof(PivotSortByValueForm));
		IPivotCell selectedCell = this.selectedCell;
		IPivotTable pivotTable = this.pivotTable;

		int SelectedValueFieldIndex = -1;
		int fieldIndex = -1;
		IWorksheet ws = spread.ActiveSheet.AsWorksheet();
		// Any state other than smallest-to-largest being checked counts as descending.
		FieldSortType fieldSortType = rdSmallToLargest.Checked ? FieldSortType.Ascending : FieldSortType.Descending;

		SortType sortType;
		bool isGrandTotal;
		// Same call and inputs as in OnOkClick, so the summary describes exactly the sort that OK
		// will apply.
		PivotSelectionHelper.TryGetSortTarget(pivotTable, selectedCell, sortOrientation, out fieldIndex, out SelectedValueFieldIndex, out sortType, out isGrandTotal);

		string sortTypeText = mgr.GetString(fieldSortType == FieldSortType.Ascending ? "lblAscending" : "lblDescending");
		// In this branch no pivot field caption is used; the text is built from the literal
		// "Values" and data field captions.
		if (fieldIndex == -2)
		{
			if (sortOrientation == SortOrientation.Rows)
			{
				// A value-field index of -1 gives the short summary, which names only the sort
				// order.
				if (SelectedValueFieldIndex == -1)
				{
					lblDescription.Text = string.Format(mgr.GetString("lblDescriptionColumnSummary"), sortTypeText);
				}
				else
				{
					// Column item captions are joined in order with ":". For example, East and Q1
					// give "East:Q1", which fills the third placeholder of lblDescriptionRow.
					IPivotItems oColItems = selectedCell.ColumnItems;


					string sColName = "";
					string sValueName = "Values";
					string sFieldName = pivotTable.DataFields[SelectedValueFieldIndex].Caption;
					if (oColItems != null)
					{
						int iCount = oColItems.Count;
						if (iCount > 0)
						{
							sColName = oColItems[0].Caption;
							for (int i = 1; i < iCount; i++)
							{
								sColName += ":" + oColItems[i].Caption;
							}
							string oSummaryText = mgr.GetString("lblDescriptionRow");
							lblDescription.Text = string.Format(oSummaryText, sFieldName, sortTypeText, sColName, sValueName);
							return; // early return
						}
					}

					// Reached only when the cell has no column items. For a grand total the field
					// caption fills both of the first two placeholders.
					if (isGrandTotal)
					{
						string fieldName = pivotTable.DataFields[SelectedValueFieldIndex].Caption;
						string oSummaryText = mgr.GetString("lblDescriptionSortTotalFor");
						lblDescription.Text = string.Format(oSummaryText, fieldName, fieldName, sortTypeText, sValueName);
					}
					else
					{
						string oSummaryText = mgr.GetString("lblDescriptionTopBottom");
						lblDescription.Text = string.Format(oSummaryText, sValueName, sFieldName, sortTypeText);
					}
				}
			}
			else
			{
				if (SelectedValueFieldIndex == -1)
				{
					lblDescription.Text = string.Format(mgr.GetString("lblDescriptionColumnSummary"), sortTypeText);
				}
				else
				{
					string sValueName = "Values";
					string sFieldName = pivotTable.DataFields[SelectedValueFieldIndex].Caption;
					IPivotItems oRowItems = selectedCell.RowItems;
					string sRowName = "";
					if (oRowItems != null)
					{
						int iCount = oRowItems.Count;
						if (iCount > 0)
						{
							// Reads the pivot cell in the same sheet row at the table's first
							// column. If it is a row label, its displayed text names the row
							// instead of the joined item captions.
							var vFirstCell = ws.Cells[selectedCell.Range.Row, this.pivotTable.TableRange1.Column].PivotCell;
							if (vFirstCell.PivotCellType == PivotCellType.RowLabel)
							{
								string oSummaryText = mgr.GetString("lblDescriptionColumn");
								lblDescription.Text = string.Format(oSummaryText, sFieldName, sortTypeText, vFirstCell.Range.Text, sValueName);
								return;
							}
							else
							{
								sRowName = oRowItems[0].Caption;
								for (int i = 1; i < iCount; i++)
								{
									sRowName += ":" + oRowItems[i].Caption;
								}
								string oSummaryText = mgr.GetString("lblDescriptionColumn");
								lblDescription.Text = string.Format(oSummaryText, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText, sRowName, sValueName);
								return;
							}

						}
					}
					if (isGrandTotal)
					{
						string fieldName = pivotTable.DataFields[SelectedValueFieldIndex].Caption;
						string oSummaryText = mgr.GetString("lblDescriptionSortTotalFor");
						lblDescription.Text = string.Format(oSummaryText, fieldName, fieldName, sortTypeText, sValueName);
					}
					else
					{
						string oSummaryText = mgr.GetString("lblDescriptionTopBottom");
						lblDescription.Text = string.Format(oSummaryText, sValueName, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText);
					}
				}
			}
		}
		else
		{
			// Here fieldIndex indexes PivotFields; its caption fills the last placeholder of the
			// row and column texts, or the first placeholder of the top/bottom text.
			string sColumnTitle = pivotTable.PivotFields[fieldIndex].Caption;
			string oSummaryText;
			// Look at hierarchy on current column
			if (sortOrientation == SortOrientation.Rows)
			{
				IPivotItems oColItems = selectedCell.ColumnItems;
				if (oColItems != null)
				{
					int iCount = oColItems.Count;
					if (iCount > 0)
					{
						bool bFound = false;
						// Scans one header row per column field, starting at the table's top row,
						// in the selected cell's column; the first RowLabel found supplies the
						// name. For example, a table starting at row 3 with two column fields
						// checks rows 3 and 4.
						int iStartPos = this.pivotTable.TableRange1.Row;
						for (int i = 0, iMax = this.pivotTable.ColumnFields.Count; i < iMax; i++)
						{
							var oCell = ws.Cells[iStartPos + i, selectedCell.Range.Column].PivotCell;
							if (oCell.PivotCellType == PivotCellType.RowLabel)
							{
								oSummaryText = mgr.GetString("lblDescriptionRow");
								lblDescription.Text = string.Format(oSummaryText, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText, oCell.Range.Text, sColumnTitle);
								bFound = true;
								break;
							}
						}
						if (!bFound)
						{
							string sRowName = oColItems[0].Caption;
							for (int i = 1; i < iCount; i++)
							{
								sRowName += ":" + oColItems[i].Caption;
							}
							oSummaryText = mgr.GetString("lblDescriptionRow");
							lblDescription.Text = string.Format(oSummaryText, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText, sRowName, sColumnTitle);
						}
						// Returns whether or not a label was found, so the grand-total and
						// top/bottom texts apply only to cells without column items.
						return;
					}
				}
				if (isGrandTotal)
				{
					oSummaryText = mgr.GetString("lblDescriptionSortTotalBy");
					lblDescription.Text = string.Format(oSummaryText, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText);
				}
				else
				{
					var oDataPivotField = pivotTable.DataPivotField;
					if (oDataPivotField != null && oDataPivotField.Orientation == PivotFieldOrientation.Row)
					{
						IPivotItems rowItems = selectedCell.RowItems;
						IPivotField rowPivotField = selectedCell.PivotField;
						if (rowItems != null)
						{
							int iCount = rowItems.Count;
							// The per-row "sort for" text is used only when the innermost row
							// item's field sits directly before the values field and the cell's
							// own field is a data field. For example, a values field at position 3
							// needs the innermost row field at position 2.
							if (iCount > 0 && rowItems[iCount - 1].Field.Position == oDataPivotField.Position - 1)
							{
								if (rowPivotField != null)
								{
									if (rowPivotField.Orientation == PivotFieldOrientation.Data)
									{
										string sRowName = rowItems[0].Caption;
										for (int i = 1; i < iCount; i++)
										{
											sRowName += ":" + rowItems[i].Caption;
										}
										oSummaryText = mgr.GetString("lblDescriptionSortFor");
										lblDescription.Text = string.Format(oSummaryText, "Values", sRowName, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText);
										return;
									}
								}
							}
						}
						// Falls back to the top/bottom wording when any of the nested checks
						// fails.
						oSummaryText = mgr.GetString("lblDescriptionTopBottom");
						lblDescription.Text = string.Format(oSummaryText, sColumnTitle, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText);
					}
					else
					{
						oSummaryText = mgr.GetString("lblDescriptionTopBottom");
						lblDescription.Text = string.Format(oSummaryText, sColumnTitle, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText);
					}

				}
			}
			else
			{
				IPivotItems oRowItems = selectedCell.RowItems;
				if (oRowItems != null)
				{
					int iCount = oRowItems.Count;
					if (iCount > 0)
					{
						//Title Line
						string sRowName = "";
						// These checks repeat the outer ones, so sRowName always ends up as the
						// joined row captions.
						if (oRowItems != null)
						{
							iCount = oRowItems.Count;
							if (iCount > 0)
							{
								sRowName = oRowItems[0].Caption;
								for (int i = 1; i < iCount; i++)
								{
									sRowName += ":" + oRowItems[i].Caption;
								}
							}
						}
						oSummaryText = mgr.GetString("lblDescriptionColumn");
						lblDescription.Text = string.Format(oSummaryText, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText, sRowName, sColumnTitle);
						return; // early return
					}
				}

				if (isGrandTotal)
				{
					oSummaryText = mgr.GetString("lblDescriptionSortTotalBy");
					lblDescription.Text = string.Format(oSummaryText, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText);
				}
				else
				{
					// Mirrors the row-orientation case: a column label in the table's first column
					// on the selected row supplies the name shown in the sentence.
					var vFirstCell = ws.Cells[selectedCell.Range.Row, this.pivotTable.TableRange1.Column].PivotCell;
					if (vFirstCell.PivotCellType == PivotCellType.ColumnLabel)
					{
						oSummaryText = mgr.GetString("lblDescriptionColumn");
						lblDescription.Text = string.Format(oSummaryText, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText, vFirstCell.Range.Text, sColumnTitle);
					}
					else
					{
						oSummaryText = mgr.GetString("lblDescriptionTopBottom");
						lblDescription.Text = string.Format(oSummaryText, sColumnTitle, pivotTable.DataFields[SelectedValueFieldIndex].Caption, sortTypeText);
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies culture specific text Labels
	/// </summary>
	private void ApplyLocalizedText()
	{
		// Dialog strings come from this form's own resource manager, while the OK and Cancel
		// captions come from ResourceStrings3.
		var mgr = new MultilingualResourcesManager(typeof(PivotSortByValueForm));
		Text = mgr.GetString("Title.Text");
		lblLineSortOption.Text = mgr.GetString("GroupSortOptions.Text");
		lblLineSortDirection.Text = mgr.GetString("GroupSortDirection.Text");
		rdSmallToLargest.Text = mgr.GetString("RadioSmallestToLargest.Text");
		rdLargestToSmallest.Text = mgr.GetString("RadioLargestToSmallest.Text");
		rdLeftToRight.Text = mgr.GetString("RadioLeftToRight.Text");
		rdTopToBottom.Text = mgr.GetString("RadioTopToBottom.Text");
		lblSummary.Text = mgr.GetString("LabelSummary.Text");

		btnOk.Text = ResourceStrings3.GetString("Button.OK");
		btnCancel.Text = ResourceStrings3.GetString("Button.Cancel");
	}

	/// <summary>
	/// The task to sort pivot table values
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnOkClick(object sender, EventArgs e)
	{
		IPivotCell selectedCell = this.selectedCell;
		IPivotTable pivotTable = this.pivotTable;
		int SelectedValueFieldIndex = -1;
		int fieldIndex = -1;

		FieldSortType fieldSortType = rdSmallToLargest.Checked ? FieldSortType.Ascending : FieldSortType.Descending;

		SortType sortType;
		bool isGrandTotal;
		// The target is recomputed from the current sortOrientation rather than reused from the
		// last summary refresh.
		PivotSelectionHelper.TryGetSortTarget(pivotTable, selectedCell, sortOrientation, out fieldIndex, out SelectedValueFieldIndex, out sortType, out isGrandTotal);

		// fieldIndex and SelectedValueFieldIndex are passed through unchanged, including the -2
		// and -1 values that RefreshSummary handles separately.
		Command command = PivotTableCommand.SortField(this.pivotTable, fieldIndex, fieldSortType, SelectedValueFieldIndex, sortType);
		spread.UndoManager.Execute(command);
		// btnOk has no DialogResult of its own, so this assignment is what closes the modal dialog
		// with OK. Cancel closes through its button's DialogResult instead.
		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		// components is only disposed when called from Dispose(), not from a finalizer.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds one column of rows: sort options, summary heading, description, divider, and the
	/// OK/Cancel row. The direction group is built but left invisible. AcceptButton and
	/// CancelButton map Enter and Esc to the two buttons, and Load is wired to OnFormLoad.
	/// </summary>
	private void InitializeComponent()
	{
		this.tblMain = new System.Windows.Forms.TableLayoutPanel();
		this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
		this.tblSortOptions2 = new System.Windows.Forms.TableLayoutPanel();
		this.tblSortOptions1 = new System.Windows.Forms.TableLayoutPanel();
		this.lblLineSortDirection = new UnderlinedLabel();
		this.lblLineSortOption = new UnderlinedLabel();
		this.rdLeftToRight = new System.Windows.Forms.RadioButton();
		this.rdTopToBottom = new System.Windows.Forms.RadioButton();
		this.rdLargestToSmallest = new System.Windows.Forms.RadioButton();
		this.rdSmallToLargest = new System.Windows.Forms.RadioButton();
		this.lblDescription = new System.Windows.Forms.Label();
		this.lblLineEnd = new UnderlinedLabel();
		this.lblSummary = new UnderlinedLabel();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnOk = new System.Windows.Forms.Button();
		this.tblButtons.SuspendLayout();
		this.tblSortOptions2.SuspendLayout();
		this.tblSortOptions1.SuspendLayout();
		this.tblMain.SuspendLayout();
		this.SuspendLayout();
		// 
		// tblButtons
		// 
		this.tblButtons.AutoSize = true;
		this.tblButtons.Dock = System.Windows.Forms.DockStyle.Top;
		this.tblButtons.ColumnCount = 3;
		this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tblButtons.Controls.Add(this.btnOk, 1, 0);
		this.tblButtons.Controls.Add(this.btnCancel, 2, 0);
		this.tblButtons.Margin = new System.Windows.Forms.Padding(0);
		this.tblButtons.Name = "tblButtons";
		this.tblButtons.RowCount = 1;
		this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblButtons.TabStop = false;
		this.tblMain.SetColumnSpan(this.tblButtons, 2);
		// 
		// tblSortOptions
		// 
		this.tblSortOptions1.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.tblSortOptions1.AutoSize = true;
		this.tblSortOptions1.ColumnCount = 2;
		this.tblSortOptions1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tblSortOptions1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tblSortOptions1.Controls.Add(this.lblLineSortOption, 0, 0);
		this.tblSortOptions1.Controls.Add(this.rdSmallToLargest, 0, 1);
		this.tblSortOptions1.Controls.Add(this.rdLargestToSmallest, 0, 2);
		this.tblSortOptions1.Margin = new System.Windows.Forms.Padding(0);
		this.tblSortOptions1.Name = "tblSortOptions";
		this.tblSortOptions1.RowCount = 3;
		this.tblSortOptions1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblSortOptions1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblSortOptions1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblSortOptions1.TabStop = false;
		this.tblSortOptions1.SetColumnSpan(this.lblLineSortOption, 2);
		// 
		// tblSortOptions
		// 
		this.tblSortOptions2.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.tblSortOptions2.AutoSize = true;
		this.tblSortOptions2.ColumnCount = 1;
		this.tblSortOptions2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tblSortOptions2.Controls.Add(this.lblLineSortDirection, 0, 0);
		this.tblSortOptions2.Controls.Add(this.rdTopToBottom, 0, 1);
		this.tblSortOptions2.Controls.Add(this.rdLeftToRight, 0, 2);
		this.tblSortOptions2.Margin = new System.Windows.Forms.Padding(0);
		this.tblSortOptions2.Name = "tblSortOptions";
		this.tblSortOptions2.RowCount = 3;
		this.tblSortOptions2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblSortOptions2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblSortOptions2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblSortOptions2.TabStop = false;
		this.tblSortOptions2.Visible = false;
		// 
		// tblMain
		// 
		this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tblMain.AutoSize = true;
		this.tblMain.ColumnCount = 1;
		this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tblMain.Controls.Add(this.tblSortOptions1, 0, 0);
		this.tblMain.Controls.Add(this.lblSummary, 0, 1);
		this.tblMain.Controls.Add(this.lblDescription, 0, 2);
		this.tblMain.Controls.Add(this.lblLineEnd, 0, 3);
		this.tblMain.Controls.Add(this.tblButtons, 0, 4);
		this.tblMain.Margin = new System.Windows.Forms.Padding(6);
		this.tblMain.Name = "tblMain";
		this.tblMain.RowCount = 5;
		this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMain.TabStop = false;
		this.tblMain.TabIndex = 0;
		// 
		// lblLineSortDirection
		// 
		this.lblLineSortDirection.Dock = System.Windows.Forms.DockStyle.Top;
		this.lblLineSortDirection.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
		this.lblLineSortDirection.Name = "lblLineSortDirection";
		this.lblLineSortDirection.TabIndex = 1;
		// 
		// lblLineSortOption
		// 
		this.lblLineSortOption.Dock = System.Windows.Forms.DockStyle.Top;
		this.lblLineSortOption.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
		this.lblLineSortOption.Name = "lblLineSortOption";
		this.lblLineSortOption.TabIndex = 0;
		// 
		// rdLeftToRight
		// 
		this.rdLeftToRight.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
		this.rdLeftToRight.AutoSize = true;
		this.rdLeftToRight.Location = new System.Drawing.Point(4, 26);
		this.rdLeftToRight.Name = "rdLeftToRight";
		this.rdLeftToRight.Size = new System.Drawing.Size(83, 17);
		this.rdLeftToRight.TabIndex = 3;
		this.rdLeftToRight.TabStop = true;
		this.rdLeftToRight.Text = "Left to Right";
		this.rdLeftToRight.UseVisualStyleBackColor = true;
		// 
		// rdTopToBottom
		// 
		this.rdTopToBottom.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
		this.rdTopToBottom.AutoSize = true;
		this.rdTopToBottom.Location = new System.Drawing.Point(4, 3);
		this.rdTopToBottom.Name = "rdTopToBottom";
		this.rdTopToBottom.Size = new System.Drawing.Size(92, 17);
		this.rdTopToBottom.TabIndex = 2;
		this.rdTopToBottom.TabStop = true;
		this.rdTopToBottom.Text = "Top to Bottom";
		this.rdTopToBottom.UseVisualStyleBackColor = true;
		// 
		// rdLargestToSmallest
		// 
		this.rdLargestToSmallest.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
		this.rdLargestToSmallest.AutoSize = true;
		this.rdLargestToSmallest.Name = "rdLargestToSmallest";
		this.rdLargestToSmallest.TabIndex = 1;
		this.rdLargestToSmallest.TabStop = true;
		this.rdLargestToSmallest.Text = "Largest to Smaollest";
		this.rdLargestToSmallest.UseVisualStyleBackColor = true;
		// 
		// rdSmallToLargest
		// 
		this.rdSmallToLargest.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
		this.rdSmallToLargest.AutoSize = true;
		this.rdSmallToLargest.Name = "rdSmallToLargest";
		this.rdSmallToLargest.TabIndex = 0;
		this.rdSmallToLargest.TabStop = true;
		this.rdSmallToLargest.Text = "Smallest to Largest";
		this.rdSmallToLargest.UseVisualStyleBackColor = true;
		// 
		// lblDesciption
		// 
		this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
		this.lblDescription.Margin = new System.Windows.Forms.Padding(9, 0, 0, 0);
		this.lblDescription.Name = "lblDesciption";
		this.lblDescription.TabIndex = 6;
		this.lblDescription.MinimumSize = new System.Drawing.Size(282, 63);
		this.lblDescription.Text = "Sort values by sum of cost after discount in ascending order using values in this row:";
		this.tblMain.SetColumnSpan(this.lblDescription, 2);
		// 
		// lblLineEnd
		// 
		this.lblLineEnd.Dock = System.Windows.Forms.DockStyle.Top;
		this.lblLineEnd.Margin = new System.Windows.Forms.Padding(0);
		this.lblLineEnd.Size = new System.Drawing.Size(150, 13);
		this.lblLineEnd.Name = "lblLineEnd";
		this.lblLineEnd.TabIndex = 7;
		this.lblLineEnd.Text = " ";
		this.tblMain.SetColumnSpan(this.lblLineEnd, 2);
		// 
		// lblSummary
		// 
		this.lblSummary.Dock = System.Windows.Forms.DockStyle.Top;
		this.lblSummary.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
		this.lblSummary.Name = "lblSummary";
		this.lblSummary.TabIndex = 5;
		this.lblSummary.Text = "Summary";
		this.tblMain.SetColumnSpan(this.lblSummary, 2);
		// 
		// btnCancel
		// 
		this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(80, 25);
		this.btnCancel.TabIndex = 8;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		// 
		// btnOk
		// 
		this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.btnOk.Margin = new System.Windows.Forms.Padding(3, 3, 9, 3);
		this.btnOk.Name = "btnOk";
		this.btnOk.Size = new System.Drawing.Size(80, 25);
		this.btnOk.TabIndex = 7;
		this.btnOk.Text = "OK";
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new System.EventHandler(OnOkClick);
		// 
		// PivotTableSortByValue
		// 
		this.AcceptButton = this.btnOk;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.CancelButton = this.btnCancel;
		this.Size = new System.Drawing.Size(331, 242);
		this.Padding = new System.Windows.Forms.Padding(6);
		this.AutoSize = true;
		this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Controls.Add(this.tblMain);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "PivotTableSortByValue";
		this.Text = "PivotTableSortByValue";
		this.Load += OnFormLoad;
		this.tblButtons.ResumeLayout(false);
		this.tblSortOptions2.ResumeLayout(false);
		this.tblSortOptions1.ResumeLayout(false);
		this.tblMain.ResumeLayout(false);
		this.ResumeLayout(false);

	}
}
