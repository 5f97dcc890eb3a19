/*
 * Edits the columns of the designed spread's active sheet through a second grid, ColumnSpread,
 * where row i always stands for column i of Spread.ActiveSheet and holds four cells: visibility,
 * label, data field and cell type name. CanShow rebuilds that grid through LoadGrid before each
 * display, and LoadComboBoxColumn with GetLastDataTable fills the data-field choices from the
 * bound source. Edits go back through the event handlers. Some write one property straight to the
 * main sheet, while ApplyColumn rewrites every main column from the grid rows. GetCellTypeString
 * and GetCellTypeInstance convert between cell type objects and the names in the CellType column,
 * so the two must stay in step.
 */
#pragma warning disable 1591

using System;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Keeps this page out of the designer toolbox.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
internal class ColumnConfig : WizardPage
{
	private System.ComponentModel.Container components = null;
	private System.Windows.Forms.ToolStripButton tsp_btn_addColumn;
	private System.Windows.Forms.ToolStripButton tsp_btn_insertColumn;
	private System.Windows.Forms.ToolStripButton tsp_bth_deleteColumn;
	private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
	private System.Windows.Forms.ToolStripLabel tsp_lbl_columns;
	private System.Windows.Forms.ToolStrip tsp_columns;
	private System.Windows.Forms.CheckBox chk_autoGenerateCellTypes;
	/// <summary>
	/// Grid whose rows mirror the main sheet's columns; its row count and the main sheet's column
	/// count are kept equal by the handlers below.
	/// </summary>
	internal FarPoint.Win.Spread.RalraNo ColumnSpread;
	internal FarPoint.Win.Spread.SheetView ColumnSheet;
	private System.Windows.Forms.CheckBox chk_autoGenerateColumns;

	/// <summary>
	/// Placeholder shown in the DataField column for an empty DataField; ApplyColumn,
	/// OnGridEditChange and ResetColumnValueAndText compare cell text against it to turn it back
	/// into an empty string.
	/// </summary>
	private string strNone = "(Unbound)";
	#region " <FpColumnConfig.cs>
	// methods

	/// <summary>
	/// Build a column settings page.
	/// </summary>
	public ColumnConfig()
	{
		//This call is required by the Windows.Forms Designer.
		InitializeComponent();
		// In row mode, Tab is mapped to no action for as long as the grid or a child control has
		// focus.
		var map = this.ColumnSpread.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.RowMode);
		map.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);

		// Default step name; LoadResourceStrings replaces it when the resource manager loads.
		this.StepName = "Column Settings";
		LoadResourceStrings();
	}


	/// <summary>
	/// Loads the column list before the page is shown.
	/// </summary>
	/// <returns>Returns whether the page can be shown.</returns>
	public override bool CanShow()
	{
		// Rebuilt on every call so the grid always shows the main sheet's current columns before
		// the page appears.
		LoadGrid();
		return base.CanShow();
	}


	/// <summary>
	/// Load the string resources from resource manager into this wizard control.
	/// </summary>
	private void LoadResourceStrings()
	{
		// The resource manager is loaded on first use; if it is still null, the texts set in
		// InitializeComponent stay in place.
		if (common.rm == null)
		{
			common.LoadResourceManagerForStrings();
		}
		if (common.rm != null)
		{
			this.tsp_btn_addColumn.Text = common.rm.GetString("Wizard_tsp_btn_addColumn");
			this.tsp_btn_insertColumn.Text = common.rm.GetString("Wizard_tsp_btn_insertColumn");
			this.tsp_bth_deleteColumn.Text = common.rm.GetString("Wizard_tsp_bth_deleteColumn");
			this.tsp_lbl_columns.Text = common.rm.GetString("Wizard_tsp_lbl_columns");
			this.tsp_columns.Text = common.rm.GetString("Wizard_tsp_columns");
			this.chk_autoGenerateCellTypes.Text = common.rm.GetString("Wizard_chk_autoGenerateCellTypes");
			this.chk_autoGenerateColumns.Text = common.rm.GetString("Wizard_chk_autoGenerateColumns");

			StepName = common.rm.GetString("Wizard_StepName_ColumnSettings");
		}
	}


	/// <summary>
	/// Load the information of Columns into this wizard control. 
	/// </summary>
	private void LoadGrid()
	{
		SheetView sheet = this.ColumnSpread.ActiveSheet;
		// One grid row per main sheet column. This sizing sets up the row-to-column mapping that
		// every handler relies on.
		sheet.RowCount = Spread.ActiveSheet.ColumnCount;
		sheet.ColumnCount = 4;
		sheet.Columns[0].Label = "Visible";
		sheet.Columns[1].Label = "ColumnName";
		sheet.Columns[2].Label = "DataField";
		sheet.Columns[3].Label = "CellType";
		// ApplyColumn reads the check box cells only as the texts "True" and "False".
		sheet.Columns[0].CellType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();

		var cmbMap = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
		// The choices depend on the current data source, so they are rebuilt on each load.
		LoadComboBoxColumn(cmbMap);
		sheet.Columns[2].CellType = cmbMap;

		var cmb = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
		// These names must match the cases in GetCellTypeInstance and the results of
		// GetCellTypeString. "(none)" stands for a null cell type.
		cmb.Items = new string[] {
			"(none)",
			"BarCode",
			"Button",
			"CheckBox",
			"ColorPicker",
			"ComboBox",
			"Currency",
			"DateTime",
			"Empty",
			"General",
			"HyperLink",
			"Image",
			"ListBox",
			"Mask",
			"MultiColumnComboBox",
			"MultiOption",
			"Number",
			"Percent",
			"Progress",
			"RegularExpression",
			"RichText",
			"Slider",
			"Text"
		};
		sheet.Columns[3].CellType = cmb;

		for (int i = 0; i <= sheet.RowCount - 1; i++)
		{
			if (Spread.ActiveSheet.Columns[i].Visible)
			{
				sheet.Cells[i, 0].Text = "True";
			}
			else
			{
				sheet.Cells[i, 0].Text = "False";
			}
			sheet.Cells[i, 1].Text = Spread.ActiveSheet.Columns[i].Label;
			// An empty DataField is shown as the placeholder so that it can be picked in the
			// combo.
			sheet.Cells[i, 2].Text = Convert.ToString(Spread.ActiveSheet.Columns[i].DataField == string.Empty ? strNone : Spread.ActiveSheet.Columns[i].DataField);
			// A null cell type shows as "(none)", and so does any type whose name
			// GetCellTypeString does not recognise.
			sheet.Cells[i, 3].Text = GetCellTypeString((FarPoint.Win.Spread.CellType.BaseCellType)Spread.ActiveSheet.Columns[i].CellType);
		}

		//Design Skin
		this.ColumnSpread.Skin = DefaultSpreadSkins.Default;

		// Selection works by whole row, which matches the Tab mapping set up in the constructor
		// for RowMode.
		sheet.OperationMode = FarPoint.Win.Spread.OperationMode.RowMode;

		//Load CheckBox autogeneratecolumns
		chk_autoGenerateColumns.Checked = Spread.ActiveSheet.AutoGenerateColumns;

		//Load CheckBox DataAutoCellTypes
		chk_autoGenerateCellTypes.Checked = Spread.ActiveSheet.DataAutoCellTypes;


		//disable the delete button when there are no rows.
		tsp_bth_deleteColumn.Enabled = (sheet.RowCount > 0);

		// With a grouping data model, all three column-structure buttons are disabled, overriding
		// the delete setting just made.
		if (Spread.ActiveSheet.Models.Data is IGroupSupport)
		{
			tsp_btn_addColumn.Enabled = false;
			tsp_btn_insertColumn.Enabled = false;
			tsp_bth_deleteColumn.Enabled = false;
		}

		// The auto-generate options only apply to a bound sheet, so they are disabled when there
		// is no data source.
		if (Spread.DataSource == null)
		{
			chk_autoGenerateColumns.Enabled = false;
			chk_autoGenerateCellTypes.Enabled = false;
		}
		else
		{

			chk_autoGenerateColumns.Enabled = true;
			chk_autoGenerateCellTypes.Enabled = true;
		}
	}


	/// <summary>
	/// Fill the ComboBoxCellType that userd to map the DataField for each column cell with items read from data source. 
	/// </summary>
	/// <param name="_cmbType">ComboBoxCellType to be loaded.</param>
	private void LoadComboBoxColumn(FarPoint.Win.Spread.CellType.ComboBoxCellType _cmbType)
	{
		// Without a data source, the placeholder is the only choice.
		if (Spread.DataSource == null)
		{
			_cmbType.Items = new string[1];
			_cmbType.Items[0] = strNone;
			return;
		}
		System.Data.DataTable table = GetLastDataTable();

		if (table == null)
		{
			_cmbType.Items = new string[1];
			_cmbType.Items[0] = strNone;
			return;
		}

		// One slot more than the table has columns, for the leading placeholder. Example: a table
		// with columns Id and Name gives {"(Unbound)", "Id", "Name"}.
		_cmbType.Items = new string[table.Columns.Count + 1];
		int index = 0;
		_cmbType.Items[index] = strNone;
		index++;
		foreach (System.Data.DataColumn col in table.Columns)
		{
			_cmbType.Items[index] = col.ColumnName;
			index++;
		}
	}
	

	/// <summary>
	/// Get the DataTable in last level in the chain you choosed when you config DataSource.
	/// </summary>
	/// <returns>DataTable in last level in the chain you choosed when you config DataSource.</returns>
	private DataTable GetLastDataTable()
	{
		DataTable table = null;
		DataSet set = null;
		// Only four source shapes resolve to a table. Any other source returns null, including a
		// BindingSource whose own source is not a DataSet, and the caller then offers only the
		// placeholder.
		if (Spread.DataSource is BindingSource)
		{
			BindingSource src = (BindingSource)Spread.DataSource;
			if (src.DataSource is System.Data.DataSet)
			{
				set = (System.Data.DataSet)src.DataSource;
				// An empty DataMember picks the first table; a name that matches no table makes
				// the DataSet's name lookup return null.
				table = src.DataMember == string.Empty ? set.Tables[0] : set.Tables[src.DataMember];
			}

		}
		else if (Spread.DataSource is System.Data.DataSet)
		{
			set = (System.Data.DataSet)Spread.DataSource;
			table = Spread.DataMember == string.Empty ? set.Tables[0] : set.Tables[Spread.DataMember];

		}
		else if (Spread.DataSource is DataView)
		{
			// A DataView resolves to its underlying table, so all of that table's columns are
			// offered, whatever the view's filter.
			table = ((DataView)Spread.DataSource).Table;

		}
		else if (Spread.DataSource is DataTable)
		{
			table = (DataTable)Spread.DataSource;

		}
		return table;
	}


	/// <summary>
	/// Get the Instance of Cell Type accoding to it's name.
	/// </summary>
	/// <param name="_type">Cell Type's name.</param>
	/// <returns>Instance of Cell Type that you name.</returns>
	private FarPoint.Win.Spread.CellType.BaseCellType GetCellTypeInstance(string _type)
	{
		// Names with no case, including "(none)", leave the result null, and the column gets no
		// explicit cell type.
		FarPoint.Win.Spread.CellType.BaseCellType type = null;
		switch (_type)
		{
			case "BarCode":
				type = new FarPoint.Win.Spread.CellType.BarCodeCellType();
				break;
			case "ColorPicker":
				type = new FarPoint.Win.Spread.CellType.ColorPickerCellType();
				break;
			case "Button":
				type = new FarPoint.Win.Spread.CellType.ButtonCellType();
				break;
			case "CheckBox":
				type = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
				break;
			case "ComboBox":
				type = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
				break;
			case "Currency":
				type = new FarPoint.Win.Spread.CellType.CurrencyCellType();
				break;
			case "DateTime":
				type = new FarPoint.Win.Spread.CellType.DateTimeCellType();
				break;
			case "Empty":
				type = new FarPoint.Win.Spread.CellType.EmptyCellType();
				break;
			case "General":
				type = new FarPoint.Win.Spread.CellType.GeneralCellType();
				break;
			case "HyperLink":
				type = new FarPoint.Win.Spread.CellType.HyperLinkCellType();
				break;
			case "Image":
				type = new FarPoint.Win.Spread.CellType.ImageCellType();
				break;
			case "ListBox":
				type = new FarPoint.Win.Spread.CellType.ListBoxCellType();
				break;
			case "Mask":
				type = new FarPoint.Win.Spread.CellType.MaskCellType();
				break;
			case "MultiColumnComboBox":
				type = new FarPoint.Win.Spread.CellType.MultiColumnComboBoxCellType();
				break;
			case "MultiOption":
				type = new FarPoint.Win.Spread.CellType.MultiOptionCellType();
				break;
			case "Number":
				type = new FarPoint.Win.Spread.CellType.NumberCellType();
				break;
			case "Percent":
				type = new FarPoint.Win.Spread.CellType.PercentCellType();
				break;
			case "Progress":
				type = new FarPoint.Win.Spread.CellType.ProgressCellType();
				break;
			case "RegularExpression":
				type = new FarPoint.Win.Spread.CellType.RegularExpressionCellType();
				break;
			case "RichText":
				type = new FarPoint.Win.Spread.CellType.RichTextCellType();
				break;
			case "Slider":
				type = new FarPoint.Win.Spread.CellType.SliderCellType();
				break;
			case "Text":
				type = new FarPoint.Win.Spread.CellType.TextCellType();
				break;
		}
		return type;
	}


	/// <summary>
	/// Get Cell Type's name agccoding to the instance of it.
	/// </summary>
	/// <param name="_type">Instance of Cell Type.</param>
	/// <returns>Cell Type's name.</returns>
	private string GetCellTypeString(FarPoint.Win.Spread.CellType.BaseCellType _type)
	{
		if (_type == null)
		{
			return "(none)";
		}
		Type type = _type.GetType();
		string tmp = string.Empty;
		// Matches on the simple type name only. A derived type with its own name falls through to
		// "(none)".
		switch (type.Name)
		{
			case "BarCodeCellType":
				tmp = "BarCode";
				break;
			case "ButtonCellType":
				tmp = "Button";
				break;
			case "CheckBoxCellType":
				tmp = "CheckBox";
				break;
			case "ColorPickerCellType":
				tmp = "ColorPicker";
				break;
			case "ComboBoxCellType":
				tmp = "ComboBox";
				break;
			case "CurrencyCellType":
				tmp = "Currency";
				break;
			case "DateTimeCellType":
				tmp = "DateTime";
				break;
			case "EmptyCellType":
				tmp = "Empty";
				break;
			case "GeneralCellType":
				tmp = "General";
				break;
			case "HyperLinkCellType":
				tmp = "HyperLink";
				break;
			case "ImageCellType":
				tmp = "Image";
				break;
			case "ListBoxCellType":
				tmp = "ListBox";
				break;
			case "MaskCellType":
				tmp = "Mask";
				break;
			case "MultiColumnComboBoxCellType":
				tmp = "MultiColumnComboBox";
				break;
			case "MultiOptionCellType":
				tmp = "MultiOption";
				break;
			case "NumberCellType":
				tmp = "Number";
				break;
			case "PercentCellType":
				tmp = "Percent";
				break;
			case "ProgressCellType":
				tmp = "Progress";
				break;
			case "RegularExpressionCellType":
				tmp = "RegularExpression";
				break;
			case "RichTextCellType":
				tmp = "RichText";
				break;
			case "SliderCellType":
				tmp = "Slider";
				break;
			case "TextCellType":
				tmp = "Text";
				break;
			default:
				tmp = "(none)";
				break;
		}
		return tmp;
	}


	/// <summary>
	/// Apply these column's change in this wizard control to main component.
	/// </summary>
	private void ApplyColumn()
	{
		SheetView activeSheet = Spread.ActiveSheet;
		SheetView sheet = this.ColumnSpread.ActiveSheet;
		// The grid's row count sets the main sheet's column count, so rows added or removed in the
		// grid add or drop main columns at the end.
		activeSheet.ColumnCount = sheet.RowCount;
		for (int i = 0; i <= activeSheet.ColumnCount - 1; i++)
		{
			// Only the exact text "True" makes the column visible; any other text hides it.
			if (sheet.Cells[i, 0].Text == "True")
			{
				activeSheet.Columns[i].Visible = true;
			}
			else
			{
				activeSheet.Columns[i].Visible = false;
			}

			// The placeholder becomes an empty DataField again.
			activeSheet.Columns[i].DataField = Convert.ToString(sheet.Cells[i, 2].Text == strNone ? string.Empty : sheet.Cells[i, 2].Text);
			// A label is stored only when it differs from the header the column would show anyway:
			// the grid sheet's automatic text for index i when the column is unbound, or the data
			// field name when it is bound. Otherwise the label is cleared so the default header
			// shows.
			if ((sheet.Cells[i, 2].Text == strNone && sheet.Cells[i, 1].Text != sheet.GetColumnAutoText(i)) || (sheet.Cells[i, 2].Text != strNone && sheet.Cells[i, 1].Text != sheet.Cells[i, 2].Text))
			{
				activeSheet.Columns[i].Label = sheet.Cells[i, 1].Text;
			}
			else
			{
				activeSheet.Columns[i].Label = string.Empty;
			}

			// A new default instance is built from the name each time, so settings made on the
			// column's previous cell type object are not carried over.
			activeSheet.Columns[i].CellType = GetCellTypeInstance(sheet.Cells[i, 3].Text);
			
		}
	}


	/// <summary>
	/// Reset the value and text in column cell in datagridview in this wizard control when the user adds or deletes columns. 
	/// </summary>
	/// <param name="_iStartIndex">Start index used to executing the reset operation.</param>
	/// <param name="_blnInsertColumn">Whether a column was inserted (otherwise one was deleted).</param>
	private void ResetColumnValueAndText(int _iStartIndex, bool _blnInsertColumn){
		// A negative start means there is no active row, and nothing is relabelled.
		if (_iStartIndex < 0) { return; }

		int currentColumnIndex = 0;
		// The rows from the start index onward have shifted by one. The main sheet has not shifted
		// yet when this runs, so currentColumnIndex points to the column each row held before the
		// shift. Insert at 1: row 2 reads main column 1. Delete at 1: row 1 reads main column 2.
		for (int i = _iStartIndex; i <= this.ColumnSpread.ActiveSheet.RowCount - 1; i++)
		{
			if (_blnInsertColumn)
			{
				currentColumnIndex = i - 1;
			}
			else
			{
				currentColumnIndex = i + 1;
			}

			// Only unbound rows whose main column still shows its automatic header are relabelled
			// with the automatic text for their new position; custom labels stay.
			if (this.ColumnSpread.ActiveSheet.Cells[i, 2].Text == strNone && Spread.ActiveSheet.Columns[currentColumnIndex].Label == Spread.ActiveSheet.GetColumnAutoText(currentColumnIndex))
			{
				this.ColumnSpread.ActiveSheet.Cells[i, 1].Text = this.ColumnSpread.ActiveSheet.GetColumnAutoText(i);
				
			}
		}
		
	}



	//event

	/// <summary>
	/// Handles the EditChange event.
	/// </summary>
	/// <param name="sender">Which object triggers this event.</param>
	/// <param name="e">Contains event data</param>
	public void OnGridEditChange(object sender, EditorNotifyEventArgs e)
	{
		// e.Row is the grid row and is used directly as the main sheet column index.
		SheetView activeSheet = Spread.ActiveSheet;
		SheetView sheet = this.ColumnSpread.ActiveSheet;

		////////////////Column Name column////////////////////
		if (sheet.Columns[e.Column].Label == "ColumnName")
		{
			activeSheet.Columns[e.Row].Label = e.EditingControl.Text;
		}
		////////////////// Column Name colu/////////////////

		//////////////// DataField Column//////////////////
		else if (sheet.Columns[e.Column].Label == "DataField")
		{
			// Picking a data field by hand turns auto generation off, both in the check box and on
			// the sheet.
			this.chk_autoGenerateColumns.Checked = false;
			if (e.EditingControl.Text != strNone)
			{
				activeSheet.Columns[e.Row].DataField = e.EditingControl.Text;
				// The name and type cells are refreshed from the main column after its DataField
				// changes.
				sheet.Cells[e.Row, e.Column - 1].Text = activeSheet.Columns[e.Row].Label;
				sheet.Cells[e.Row, e.Column + 1].Text = GetCellTypeString((FarPoint.Win.Spread.CellType.BaseCellType)activeSheet.Columns[e.Row].CellType);
			}
			else
			{
				activeSheet.Columns[e.Row].DataField = string.Empty;
				sheet.Cells[e.Row, e.Column - 1].Text = activeSheet.Columns[e.Row].Label;
			}
			activeSheet.AutoGenerateColumns = false;
			// Writes the chosen text into the cell, so that ApplyColumn, which reads the grid
			// cells, sees the new choice.
			sheet.Cells[e.Row, e.Column].Text = e.EditingControl.Text;
			// Rewrites every main column from the grid, not only the edited one.
			ApplyColumn();
		}
		///////////////// DataField Column//////////////////


		/////////////////Column Cell Type / ////////////////////
		else if (sheet.Columns[e.Column].Label == "CellType")
		{
			// A cell type chosen by hand for a bound column turns off automatic cell types, so the
			// choice is kept.
			if ((activeSheet.DataSource != null) && (activeSheet.Columns[e.Row].DataField != string.Empty))
			{
				activeSheet.DataAutoCellTypes = false;
				this.chk_autoGenerateCellTypes.Checked = false;
			}

			activeSheet.Columns[e.Row].CellType = GetCellTypeInstance(e.EditingControl.Text);
		}

		//Apply changes to main component.
		Host.RealTimeInit();

	}


	/// <summary>
	/// Handles the ButtonClicked event.
	/// </summary>
	/// <param name="sender">Which object triggers this event.</param>
	/// <param name="e">Contains event data</param>
	public void OnVisibleCheckClicked(object sender, EditorNotifyEventArgs e)
	{
		// Acts only when the clicked editor is a check box, and copies its state straight to the
		// matching main column.
		if (e.EditingControl is FarPoint.Win.FpCheckBox)
		{
			FarPoint.Win.FpCheckBox check = (FarPoint.Win.FpCheckBox)e.EditingControl;
			Spread.ActiveSheet.Columns[e.Row].Visible = check.Checked;
			Host.RealTimeInit();
		}
	}


	/// <summary>
	/// Handles the Click event.
	/// </summary>
	/// <param name="sender">Which object triggers this event.</param>
	/// <param name="e">Contains event data</param>
	public void OnAddDeleteColumnClick(object sender, System.EventArgs e)
	{
		// When columns are generated from a bound source, the user is asked to confirm; answering
		// No leaves both grids unchanged.
		if (Spread.ActiveSheet.AutoGenerateColumns && Spread.DataSource != null)
		{
			if (common.rm == null)
			{
				common.LoadResourceManagerForStrings();
			}
			if (DialogResult.No == MessageBox.Show(this, Convert.ToString(common.rm.GetString("WizardAddDeleteColumns1") + "\r\n" + common.rm.GetString("WizardAddDeleteColumns2")), common.rm.GetString("AutoGenColumnsTitle"), MessageBoxButtons.YesNo))
			{
				return;
			}

		}




		// Add and insert share one path and differ only in where the new row goes.
		if (((ToolStripButton)sender) == tsp_btn_addColumn || ((ToolStripButton)sender) == tsp_btn_insertColumn)
		{
			int iSelectedArea = 0;
			if (((ToolStripButton)sender) == tsp_btn_addColumn)
			{
				// Add appends the row after the last one, at index RowCount.
				iSelectedArea = Convert.ToInt32(this.ColumnSpread.ActiveSheet.RowCount);
			}
			else
			{
				// Insert uses the active row, or row 0 when no row is active (index -1).
				iSelectedArea = Convert.ToInt32(this.ColumnSpread.ActiveSheet.ActiveRowIndex == -1 ? 0 : this.ColumnSpread.ActiveSheet.ActiveRowIndex);
				this.ColumnSpread.Focus();
			}
			this.ColumnSpread.ActiveSheet.AddRows(iSelectedArea, 1);

			this.ColumnSpread.ActiveSheet.Cells[iSelectedArea, 0].Text = "True";
			// The default label is the main sheet's automatic text for the new index.
			this.ColumnSpread.ActiveSheet.Cells[iSelectedArea, 1].Text = Spread.ActiveSheet.GetColumnAutoText(iSelectedArea);
			this.ColumnSpread.ActiveSheet.Cells[iSelectedArea, 2].Text = this.strNone;
			this.ColumnSpread.ActiveSheet.Cells[iSelectedArea, 3].Text = "(none)";
			if (((ToolStripButton)sender) == tsp_btn_insertColumn)
			{
				// Must run before AddColumns below, because ResetColumnValueAndText reads the main
				// sheet's column layout from before the insert.
				ResetColumnValueAndText(iSelectedArea + 1, true);
			}
			// A main column is added at the same index, so grid rows and main columns stay
			// aligned.
			Spread.ActiveSheet.AddColumns(iSelectedArea, 1);
			if (this.ColumnSpread.ActiveSheet.RowCount > 0)
			{
				this.tsp_bth_deleteColumn.Enabled = true;
			}
		}
		else if (((ToolStripButton)sender) == tsp_bth_deleteColumn)
		{
			this.ColumnSpread.Focus();
			// The index is taken before RemoveRows, because the relabel step and the main column
			// removal both need it; it is -1 when no row is active.
			int iCurrentIndex = this.ColumnSpread.ActiveSheet.ActiveRowIndex;
			this.ColumnSpread.ActiveSheet.RemoveRows(this.ColumnSpread.ActiveSheet.ActiveRowIndex, 1);
			// Runs before RemoveColumns, so the main sheet still has the column layout from before
			// the delete.
			ResetColumnValueAndText(iCurrentIndex, false);
			if (iCurrentIndex > -1)
			{
				Spread.ActiveSheet.RemoveColumns(iCurrentIndex, 1);
			}
			if (this.ColumnSpread.ActiveSheet.RowCount < 1)
			{
				this.tsp_bth_deleteColumn.Enabled = false;
			}
		}
		// After any structural change to a bound sheet, auto generation is switched off on both
		// the check box and the sheet.
		if (Spread.DataSource != null)
		{
			this.chk_autoGenerateColumns.Checked = false;
			Spread.ActiveSheet.AutoGenerateColumns = false;
		}
		// Brings every main column, including the column count, in line with the grid.
		ApplyColumn();

		//Apply changes to main component.
		Host.RealTimeInit();
	}


	/// <summary>
	/// Handles the Click event.
	/// </summary>
	/// <param name="sender">Which object triggers this event.</param>
	/// <param name="e">Contains event data</param>
	public void OnAutoGenerateColumnsClick(object sender, System.EventArgs e)
	{
		bool blnReset = false;
		// The prompt appears only when auto generation is being turned off; a Yes answer means the
		// grid's current values are written back to the main sheet.
		if (Spread.ActiveSheet.AutoGenerateColumns && !this.chk_autoGenerateColumns.Checked)
		{
			if (common.rm == null)
			{
				common.LoadResourceManagerForStrings();
			}
			if (DialogResult.Yes == MessageBox.Show(this, Convert.ToString(common.rm.GetString("WizardReserveDataFields1") + "\r\n" + common.rm.GetString("WizardReserveDataFields2")),
			common.rm.GetString("WizardReserveDataFieldsTitle"), MessageBoxButtons.YesNo))
			{
				blnReset = true;
			}
		}

		Spread.ActiveSheet.AutoGenerateColumns = this.chk_autoGenerateColumns.Checked;

		//Apply changes to main component.
		Host.RealTimeInit();

		// Yes writes the grid to the main sheet. Otherwise the grid is reloaded from the main
		// sheet as it stands after RealTimeInit.
		if (blnReset)
		{
			ApplyColumn();
		}
		else
		{
			SheetView sheet = this.ColumnSpread.ActiveSheet;
			sheet.RowCount = Spread.ActiveSheet.ColumnCount;
			for (int i = 0; i <= Spread.ActiveSheet.ColumnCount - 1; i++)
			{
				if (Spread.ActiveSheet.Columns[i].Visible)
				{
					sheet.Cells[i, 0].Text = "True";
				}
				else
				{
					sheet.Cells[i, 0].Text = "False";
				}
				sheet.Cells[i, 1].Text = Spread.ActiveSheet.Columns[i].Label;
				sheet.Cells[i, 2].Text = Convert.ToString(Spread.ActiveSheet.Columns[i].DataField == string.Empty ? strNone : Spread.ActiveSheet.Columns[i].DataField);
				// The CellType column is refreshed only when both auto options are on; otherwise
				// the grid keeps its earlier text.
				if (Spread.ActiveSheet.AutoGenerateColumns && Spread.ActiveSheet.DataAutoCellTypes)
				{
					this.ColumnSpread.ActiveSheet.Cells[i, 3].Text = GetCellTypeString((FarPoint.Win.Spread.CellType.BaseCellType)Spread.ActiveSheet.Columns[i].CellType);
				}

			}
		}
		// Delete stays enabled only while at least one row exists.
		this.tsp_bth_deleteColumn.Enabled = (this.ColumnSpread.ActiveSheet.RowCount > 0);


	}


	/// <summary>
	/// Handles the Click event.
	/// </summary>
	/// <param name="sender">Which object triggers this event.</param>
	/// <param name="e">Contains event data</param>
	public void OnAutoGenerateCellTypesClick(object sender, System.EventArgs e)
	{
		Spread.ActiveSheet.DataAutoCellTypes = this.chk_autoGenerateCellTypes.Checked;

		if (Spread.ActiveSheet.DataAutoCellTypes)
		{
			object src = null;
			string member = "";
			src = Spread.ActiveSheet.DataSource;
			member = Spread.ActiveSheet.DataMember;
			// Setting the data source to null and back, then restoring DataMember, makes the sheet
			// bind again; the loop below then reads the cell types that result.
			Spread.ActiveSheet.DataSource = null;
			Spread.ActiveSheet.DataSource = src;
			Spread.ActiveSheet.DataMember = member;

			// Assumes the grid has at least as many rows as the main sheet has columns after
			// rebinding.
			for (int i = 0; i <= Spread.ActiveSheet.ColumnCount - 1; i++)
			{
				this.ColumnSpread.ActiveSheet.Cells[i, 3].Text = GetCellTypeString((FarPoint.Win.Spread.CellType.BaseCellType)Spread.ActiveSheet.Columns[i].CellType);
			}
		}

		//Apply changes to main component.
		Host.RealTimeInit();
	}


	/// <summary>
	/// Calling this function when the active cell changes.
	/// </summary>
	/// <param name="sender">Which object triggers this event.</param>
	/// <param name="e">EventArgs contains event datas</param>
	public void OnLeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
	{
		// Leaving the name cell empty puts back the main column's current label instead of storing
		// a blank.
		if (e.Column == 1 && this.ColumnSpread.ActiveSheet.Cells[e.Row, e.Column].Text == string.Empty)
		{
			this.ColumnSpread.ActiveSheet.Cells[e.Row, e.Column].Text = Spread.ActiveSheet.Columns[e.Row].Label;
		}
	}
	#endregion " </FpColumnConfig.cs>"


	/// <summary>
	/// Releases the designer components container when disposing.
	/// </summary>
	[System.Diagnostics.DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}


	/// <summary>
	/// Creates the controls and connects every event handler on this page; the texts set here are
	/// defaults that LoadResourceStrings may replace, and ColumnSheet's reference style is set to
	/// A1 at the end.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnConfig));
		this.tsp_btn_addColumn = new System.Windows.Forms.ToolStripButton();
		this.tsp_btn_addColumn.Click += new System.EventHandler(this.OnAddDeleteColumnClick);
		this.tsp_btn_insertColumn = new System.Windows.Forms.ToolStripButton();
		this.tsp_btn_insertColumn.Click += new System.EventHandler(this.OnAddDeleteColumnClick);
		this.tsp_bth_deleteColumn = new System.Windows.Forms.ToolStripButton();
		this.tsp_bth_deleteColumn.Click += new System.EventHandler(this.OnAddDeleteColumnClick);
		this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.tsp_lbl_columns = new System.Windows.Forms.ToolStripLabel();
		this.tsp_columns = new System.Windows.Forms.ToolStrip();
		this.chk_autoGenerateCellTypes = new System.Windows.Forms.CheckBox();
		this.chk_autoGenerateCellTypes.Click += new System.EventHandler(this.OnAutoGenerateCellTypesClick);
		this.ColumnSpread = new FarPoint.Win.Spread.RalraNo();
		this.ColumnSpread.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.OnGridEditChange);
		this.ColumnSpread.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.OnVisibleCheckClicked);
		this.ColumnSpread.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.OnLeaveCell);
		this.ColumnSheet = new FarPoint.Win.Spread.SheetView();
		this.chk_autoGenerateColumns = new System.Windows.Forms.CheckBox();
		this.chk_autoGenerateColumns.Click += new System.EventHandler(this.OnAutoGenerateColumnsClick);
		this.tsp_columns.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.ColumnSpread)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.ColumnSheet)).BeginInit();
		this.SuspendLayout();
		// 
		// tsp_btn_addColumn
		// 
		this.tsp_btn_addColumn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.tsp_btn_addColumn.Image = ((System.Drawing.Image)(resources.GetObject("tsp_btn_addColumn.Image")));
		this.tsp_btn_addColumn.Name = "tsp_btn_addColumn";
		this.tsp_btn_addColumn.Size = new System.Drawing.Size(23, 25);
		this.tsp_btn_addColumn.Text = "Add a column";
		// 
		// tsp_btn_insertColumn
		// 
		this.tsp_btn_insertColumn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.tsp_btn_insertColumn.Image = ((System.Drawing.Image)(resources.GetObject("tsp_btn_insertColumn.Image")));
		this.tsp_btn_insertColumn.ImageTransparentColor = System.Drawing.Color.Magenta;
		this.tsp_btn_insertColumn.Name = "tsp_btn_insertColumn";
		this.tsp_btn_insertColumn.Size = new System.Drawing.Size(23, 25);
		this.tsp_btn_insertColumn.Text = "Insert a column";
		// 
		// tsp_bth_deleteColumn
		// 
		this.tsp_bth_deleteColumn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.tsp_bth_deleteColumn.Image = ((System.Drawing.Image)(resources.GetObject("tsp_bth_deleteColumn.Image")));
		this.tsp_bth_deleteColumn.ImageTransparentColor = System.Drawing.Color.Magenta;
		this.tsp_bth_deleteColumn.Name = "tsp_bth_deleteColumn";
		this.tsp_bth_deleteColumn.Size = new System.Drawing.Size(23, 25);
		this.tsp_bth_deleteColumn.Text = "Delete a column";
		// 
		// toolStripSeparator1
		// 
		this.toolStripSeparator1.Name = "toolStripSeparator1";
		this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
		// 
		// tsp_lbl_columns
		// 
		this.tsp_lbl_columns.Name = "tsp_lbl_columns";
		this.tsp_lbl_columns.Size = new System.Drawing.Size(47, 25);
		this.tsp_lbl_columns.Text = "Columns";
		// 
		// tsp_columns
		// 
		this.tsp_columns.AutoSize = false;
		this.tsp_columns.BackColor = System.Drawing.Color.White;
		this.tsp_columns.Dock = System.Windows.Forms.DockStyle.None;
		this.tsp_columns.GripMargin = new System.Windows.Forms.Padding(0);
		this.tsp_columns.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.tsp_columns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsp_lbl_columns,
			this.toolStripSeparator1,
			this.tsp_btn_addColumn,
			this.tsp_btn_insertColumn,
			this.tsp_bth_deleteColumn});
		this.tsp_columns.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
		this.tsp_columns.Location = new System.Drawing.Point(0, 12);
		this.tsp_columns.Name = "tsp_columns";
		this.tsp_columns.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
		this.tsp_columns.Size = new System.Drawing.Size(160, 28);
		this.tsp_columns.TabIndex = 0;
		this.tsp_columns.Text = "toolStrip1";
		// 
		// chk_autoGenerateCellTypes
		// 
		this.chk_autoGenerateCellTypes.AutoSize = true;
		this.chk_autoGenerateCellTypes.Location = new System.Drawing.Point(315, 18);
		this.chk_autoGenerateCellTypes.Name = "chk_autoGenerateCellTypes";
		this.chk_autoGenerateCellTypes.Size = new System.Drawing.Size(140, 17);
		this.chk_autoGenerateCellTypes.TabIndex = 2;
		this.chk_autoGenerateCellTypes.Text = "Auto generate c&ell types";
		this.chk_autoGenerateCellTypes.UseVisualStyleBackColor = false;
		// 
		// ColumnSpread
		// 
		this.ColumnSpread.AccessibleDescription = "RalraNo1, Sheet1, Row 0, Column 0, ";
		this.ColumnSpread.BackColor = System.Drawing.SystemColors.Control;
		this.ColumnSpread.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.ColumnSpread.Location = new System.Drawing.Point(0, 38);
		this.ColumnSpread.Name = "RalraNo1";
		this.ColumnSpread.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.ColumnSpread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
			this.ColumnSheet});
		this.ColumnSpread.Size = new System.Drawing.Size(494, 347);
		this.ColumnSpread.TabIndex = 3;
		// 
		// ColumnSheet
		// 
		this.ColumnSheet.Reset();
		this.ColumnSheet.SheetName = "Sheet1";
		this.ColumnSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.ColumnSheet.ColumnCount = 4;
		this.ColumnSheet.ColumnHeader.Cells.Get(0, 0).Value = "Visible";
		this.ColumnSheet.ColumnHeader.Cells.Get(0, 1).Value = "ColumnName";
		this.ColumnSheet.ColumnHeader.Cells.Get(0, 2).Value = "DataField";
		this.ColumnSheet.ColumnHeader.Cells.Get(0, 3).Value = "CellType";
		this.ColumnSheet.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
		this.ColumnSheet.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
		this.ColumnSheet.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderEnhanced";
		this.ColumnSheet.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
		this.ColumnSheet.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
		this.ColumnSheet.Columns.Get(0).Label = "Visible";
		this.ColumnSheet.Columns.Get(0).Width = 70F;
		this.ColumnSheet.Columns.Get(1).Label = "ColumnName";
		this.ColumnSheet.Columns.Get(1).Width = 122F;
		this.ColumnSheet.Columns.Get(2).Label = "DataField";
		this.ColumnSheet.Columns.Get(2).Width = 123F;
		this.ColumnSheet.Columns.Get(3).Label = "CellType";
		this.ColumnSheet.Columns.Get(3).Width = 123F;
		this.ColumnSheet.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
		this.ColumnSheet.DefaultStyle.Parent = "ColumnHeaderEnhanced";
		this.ColumnSheet.RowHeader.Columns.Default.Resizable = false;
		this.ColumnSheet.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
		this.ColumnSheet.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
		this.ColumnSheet.RowHeader.DefaultStyle.Parent = "RowHeaderEnhanced";
		this.ColumnSheet.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
		this.ColumnSheet.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
		this.ColumnSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		// 
		// chk_autoGenerateColumns
		// 
		this.chk_autoGenerateColumns.AutoSize = true;
		this.chk_autoGenerateColumns.Location = new System.Drawing.Point(150, 18);
		this.chk_autoGenerateColumns.Name = "chk_autoGenerateColumns";
		this.chk_autoGenerateColumns.Size = new System.Drawing.Size(135, 17);
		this.chk_autoGenerateColumns.TabIndex = 1;
		this.chk_autoGenerateColumns.Text = "Auto generate c&olumns";
		this.chk_autoGenerateColumns.UseVisualStyleBackColor = false;
		// 
		// ColumnConfig
		// 
		this.Controls.Add(this.chk_autoGenerateColumns);
		this.Controls.Add(this.ColumnSpread);
		this.Controls.Add(this.chk_autoGenerateCellTypes);
		this.Controls.Add(this.tsp_columns);
		this.DoubleBuffered = true;
		this.Name = "FpColumnConfig";
		this.Size = new System.Drawing.Size(494, 385);
		this.StepName = "Column Settings";
		this.tsp_columns.ResumeLayout(false);
		this.tsp_columns.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.ColumnSpread)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.ColumnSheet)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}

#pragma warning restore 1591
