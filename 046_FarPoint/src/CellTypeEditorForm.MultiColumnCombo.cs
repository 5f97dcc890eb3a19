/*
 * Builds and previews cell types inside a cell-type editor dialog. BuildMultiColumnComboCellType
 * reads the dialog's controls into a MultiColumnComboBoxCellType, can refill a shared DataSet from
 * a sample sheet, and puts the result on a preview cell. GetCellTypeKindFromDisplayName turns a
 * localized display string into a SlotIndex, and falls back to plugin settings when no built-in
 * name matches. PopulateSampleData fills a three-column sample sheet, and the click and notify
 * handlers keep a boolean flag in column 1 of two preview sheets. InitializeCellType stores the
 * incoming cell type and data, rebuilds the tab pages for the chosen slot, and then calls
 * ApplyCellType.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Data;
using FarPoint.Win;
using System.Resources;
using System.Reflection;

/// <summary>
/// CellTypes 에 대한 대화상자 입니다.
/// </summary>
internal partial class CellTypeEditorForm : System.Windows.Forms.Form
{
	#region Private Member Methods

	/// <summary>
	/// When settingTable is true, the first table of dataSet is rebuilt from the rows of the first
	/// sheet of FilterRangeSpreadView. When it is false, dataSet is used as it stands. In both
	/// cases the cell type gets dataSet as its list source and is placed on cell [0,0] of
	/// FilterRangeSecondSheet.
	/// </summary>
	private void BuildMultiColumnComboCellType(bool settingTable)
	{
		// create cell type
		MultiColumnComboBoxCellType aCellType = new MultiColumnComboBoxCellType();

		// setting about property of combobox 
		aCellType.ListOffset = (int)this.FilterRangeInnerFourthUpDown.Value;
		aCellType.ListWidth = (int)this.FilterRangeInnerThirdUpDown.Value;
		aCellType.DataColumn = (int)this.FilterRangeInnerFifthUpDown.Value;
		aCellType.MaxDrop = (int)this.FilterRangeInnerSecondUpDown.Value;
		aCellType.ColumnEdit = (int)this.FilterRangeInnerUpDown.Value;

		if (this.FilterRangeInnerSecondRadio.Checked)
			aCellType.ListAlignment = FarPoint.Win.ListAlignment.Left;
		else
			aCellType.ListAlignment = FarPoint.Win.ListAlignment.Right;

		if (this.FilterRangeInnerFourthRadio.Checked)
			aCellType.ButtonAlign = FarPoint.Win.ButtonAlign.Left;
		else
			aCellType.ButtonAlign = FarPoint.Win.ButtonAlign.Right;

		// Each SelectedIndex is cast straight to its enum, so the order of each combo's items must
		// match the enum's numeric values. An index of -1, meaning nothing is selected, becomes
		// the enum value -1.
		aCellType.AcceptsArrowKeys = (FarPoint.Win.SuperEdit.AcceptsArrowKeys)this.FilterRangeInnerThirdCombo.SelectedIndex;
		aCellType.AutoSearch = (FarPoint.Win.AutoSearch)this.FilterRangeInnerSecondCombo.SelectedIndex;
		aCellType.StringTrim = (StringTrimming)FilterRangeInnerCombo.SelectedIndex;


		if (settingTable)
		{
			// setting of datasource instance
			if (this.dataSet.Tables.Count == 0)
			{
				// The table and its three columns are created only on the first call and reused
				// afterwards. The names used here must match the keys used in the copy loop below.
				this.dataSet.Tables.Add(new System.Data.DataTable("DataTable"));
				this.dataSet.Tables[0].Columns.Add(new System.Data.DataColumn("Item Name"));
				this.dataSet.Tables[0].Columns.Add(new System.Data.DataColumn("Quantity"));
				this.dataSet.Tables[0].Columns.Add(new System.Data.DataColumn("Cost"));

			}

			//  remove all rows
			this.dataSet.Tables[0].Rows.Clear();
			
			System.Data.DataRow myRow = null;
			// Copies columns 0 to 2 of every sheet row into a new DataRow. For example, a RowCount
			// of 6 runs i from 0 to 5 and adds six rows, while a RowCount of 0 leaves the cleared
			// table empty.
			for (int i = 0; i <= this.FilterRangeSpreadView.Sheets[0].RowCount - 1; i++)
			{
				myRow = this.dataSet.Tables[0].NewRow();

				// Set the column values of the new row
				myRow["Item Name"] = this.FilterRangeSpreadView.Sheets[0].Cells[i, 0].Value;
				myRow["Quantity"] = this.FilterRangeSpreadView.Sheets[0].Cells[i, 1].Value;
				myRow["Cost"] = this.FilterRangeSpreadView.Sheets[0].Cells[i, 2].Value;

				this.dataSet.Tables[0].Rows.Add(myRow);
			}
		}

		// setting DataSource
		aCellType.DataSourceList = this.dataSet;

		// setting celltype
		this.FilterRangeSecondSheet.Cells[0, 0].CellType = aCellType;
	}

	/// <summary>
	/// Gets a cell type kind by its type string.
	/// </summary>
	/// <param name="_typeString">The type string.</param>
	/// <returns>SlotIndex value.</returns>
	private SlotIndex GetCellTypeKindFromDisplayName(string _typeString)
	{
		// Each check compares the string with a resource lookup, in order, and returns at the
		// first match. Because of this, two resources with identical text would always resolve to
		// the earlier slot.
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesBarcode"))
			return SlotIndex.Slot22;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesColorPicker"))
			return SlotIndex.Slot23;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesButton"))
			return SlotIndex.Slot00;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesCheckbox"))
			return SlotIndex.Slot01;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesComboBox"))
			return SlotIndex.Slot02;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesCurrency"))
			return SlotIndex.Slot03;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesDateTime"))
			return SlotIndex.Slot04;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesGeneral"))
			return SlotIndex.Slot05;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesHyperLink"))
			return SlotIndex.Slot06;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesImage"))
			return SlotIndex.Slot07;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesLabel"))
			return SlotIndex.Slot08;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesMask"))
			return SlotIndex.Slot09;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesMultiOption"))
			return SlotIndex.Slot10;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesNumber"))
			return SlotIndex.Slot11;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesPercent"))
			return SlotIndex.Slot12;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesProgress"))
			return SlotIndex.Slot13;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesRegEx"))
			return SlotIndex.Slot14;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesRichText"))
			return SlotIndex.Slot15;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesSlider"))
			return SlotIndex.Slot16;
		if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesText"))
			return SlotIndex.Slot17;
        // MultiColumnComboBox maps to Slot20 and ListBox to Slot19, so the slot numbers do not
        // follow the order of these checks.
        if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesMultiColumnComboBox"))
            return SlotIndex.Slot20;
        if (_typeString == CellTypeEditorForm.Resources.GetString("ct_CellTypesListBox"))
			return SlotIndex.Slot19;
		
		// If no built-in name matched and the plugin list exists, every plugin whose DisplayName
		// equals ItemAlignCombo.Text (not _typeString) is stored in PluginSetting, and the last
		// match wins. Slot21 is returned even when no plugin matched. With no list, the result is
		// Slot05, the same as General.
		if (this.items != null) {
			for (int i = 0; i < this.items.Count; i++)
			{
				IPluginCellTypeSetting pluginCellTypeSetting = (IPluginCellTypeSetting)this.items[i];					
				if (pluginCellTypeSetting.GetProperty("DisplayName").ToString().Equals(ItemAlignCombo.Text))
				{
					this.PluginSetting = pluginCellTypeSetting;
				}
			}
			return SlotIndex.Slot21;
		}
		return SlotIndex.Slot05;
	}

	/// <summary>
	/// 샘플 Data 를 설정한다.
	/// </summary>
	private void PopulateSampleData()
	{
		// count sets both RowCount and the loop bound, so it must not exceed the six entries held
		// in each sample array.
		int count = 6;

		int r = 0;
		string[] strarr = new string[6] { "Product A", "Product B", "Product C", "Product D", "Product E", "Product F" };
		double[] ndarr = new double[6] { 0.12, 1.12, 10.12, 100.12, 1000.12, 10000.12 };
		int[] nArr = new int[6] { 0, 1, 10, 100, 1000, 10000 };

		this.FilterRangeSheet.ColumnCount = 3;
		this.FilterRangeSheet.RowCount = count;

		// Localized header text is used when the resource manager is available, and English
		// literals are used otherwise.
		if (CellTypeEditorForm.Resources != null)
		{
			this.FilterRangeSheet.ColumnHeader.Cells[0, 0].Text = CellTypeEditorForm.Resources.GetString("DataSet_Column_ItemName");
			this.FilterRangeSheet.ColumnHeader.Cells[0, 1].Text = CellTypeEditorForm.Resources.GetString("DataSet_Column_Quantity");
			this.FilterRangeSheet.ColumnHeader.Cells[0, 2].Text = CellTypeEditorForm.Resources.GetString("DataSet_Column_Cost");
		}
		else
		{
			this.FilterRangeSheet.ColumnHeader.Cells[0, 0].Text = "Item Name";
			this.FilterRangeSheet.ColumnHeader.Cells[0, 1].Text = "Quantity";
			this.FilterRangeSheet.ColumnHeader.Cells[0, 2].Text = "Cost";
		}
		for (r = 0; r <= count - 1; r++)
		{
			this.FilterRangeSheet.Cells[r, 0].Value = strarr[r];
			this.FilterRangeSheet.Cells[r, 1].Value = nArr[r];
			this.FilterRangeSheet.Cells[r, 2].Value = ndarr[r];
		}

		// Each width is doubled from its current value, so every further call doubles it again.
		this.FilterRangeSheet.Columns[0].Width = this.FilterRangeSheet.Columns[0].Width * 2;
		this.FilterRangeSheet.Columns[1].Width = this.FilterRangeSheet.Columns[1].Width * 2;
		this.FilterRangeSheet.Columns[2].Width = this.FilterRangeSheet.Columns[2].Width * 2;
	}
	/// <summary>
	/// A click in column 1 flips the flag in cell [0,1]: null becomes true, and any other value is
	/// cast to bool and negated. Column 0's value is then handed to the cell type's editor and
	/// editing starts. After that, the flag is set back to true, so the cell ends at true whatever
	/// the toggle produced.
	/// </summary>
	private void HandleEditorCellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
	{
		if (e.Column == 1)
		{
            if (this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Value == null)
            {
                this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Value = true;
            }
            else
            {
                this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Value = !(bool)this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Value;
            }

            this.FilterSecondSpreadView.Invalidate();
			this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].CellType.SetEditorValue(this.FilterSecondSpreadView.ActiveSheet.Cells[0, 0].Value);
			this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].CellType.StartEditing(System.EventArgs.Empty, false, false);
			this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Value = true;

		}
	}
	/// <summary>
	/// Copies the component's new value into cell [0,0], which a later click in column 1 passes to
	/// the editor through SetEditorValue.
	/// </summary>
	private void HandleEditorComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
	{
		this.FilterSecondSpreadView.ActiveSheet.Cells[0, 0].Value = e.NewValue;
	}
	/// <summary>
	/// Same as the editor handler, but it targets FilterSpreadView instead of
	/// FilterSecondSpreadView.
	/// </summary>
	private void HandleMainComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
	{
		this.FilterSpreadView.ActiveSheet.Cells[0, 0].Value = e.NewValue;
	}
	/// <summary>
	/// Any editor notification marks the flag in cell [0,1] as true.
	/// </summary>
	private void HandleEditorValueNotify(object sender, FarPoint.Win.Spread.EditorNotifyEventArgs e)
	{
		this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].Value = true;
	}
	private void HandleMainValueNotify(object sender, FarPoint.Win.Spread.EditorNotifyEventArgs e)
	{
		this.FilterSpreadView.ActiveSheet.Cells[0, 1].Value = true;
	}
	/// <summary>
	/// Same toggle, editor handoff and reset to true as HandleEditorCellClick, applied to
	/// FilterSpreadView.
	/// </summary>
	private void HandleMainCellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
	{
		if (e.Column == 1)
		{
			if (this.FilterSpreadView.ActiveSheet.Cells[0, 1].Value == null)
			{
				this.FilterSpreadView.ActiveSheet.Cells[0, 1].Value = true;
			}
			else
			{
				this.FilterSpreadView.ActiveSheet.Cells[0, 1].Value = !(bool)this.FilterSpreadView.ActiveSheet.Cells[0, 1].Value;
			}
			
			this.FilterSpreadView.Invalidate();
			this.FilterSpreadView.ActiveSheet.Cells[0, 1].CellType.SetEditorValue(this.FilterSpreadView.ActiveSheet.Cells[0, 0].Value);
			this.FilterSpreadView.ActiveSheet.Cells[0, 1].CellType.StartEditing(System.EventArgs.Empty, false, false);
			this.FilterSpreadView.ActiveSheet.Cells[0, 1].Value = true;
		}
	}

	/// <summary>
	/// The call order is fixed. The cell type and source are stored first, then the property grid
	/// is initialized, then the tabs are rebuilt, and only after that is ApplyCellType run with the
	/// same arguments.
	/// </summary>
	public void InitializeCellType(ICellType value, object originalDataSource)
	{
		this.currentCellType = value;
		// An incoming plugin setting replaces the stored one only when none is stored or both have
		// the same runtime type, so a plugin picked earlier in GetCellTypeKindFromDisplayName survives a cell
		// type of another class.
		if(value != null && value is IPluginCellTypeSetting) {
			if (this.PluginSetting == null) {
				this.PluginSetting = (IPluginCellTypeSetting)value;
			} else if (Object.Equals(this.PluginSetting.GetType(), value.GetType())) {
				this.PluginSetting = (IPluginCellTypeSetting)value;
			}
		}
		// The original data source is kept in cellValue as well as being passed to ApplyCellType
		// at the end.
		this.cellValue = originalDataSource;
		InitializePropertyGrid(value);

		//Always reset the tab pages
		this.SettingsTabControl.TabPages.Clear();
		// The first tab always comes from GetTabPage for the current CellType, and the earlier
		// Clear means no pages are left over from an earlier slot.
		TabPage propGridTab = this.GetTabPage(CellType);
		this.SettingsTabControl.TabPages.Add(propGridTab);
        // Slots 00, 07, 19, 22 and 23 (Button, Image, ListBox, Barcode and ColorPicker in the name
        // lookup above) show only the first tab. Every other slot also gets ExtraPage.
        if ((CellType != SlotIndex.Slot00)
            && (CellType != SlotIndex.Slot07)
            && (CellType != SlotIndex.Slot19)
            && (CellType != SlotIndex.Slot23)
            && (CellType != SlotIndex.Slot22))
		{
			//If there is an additional tab page then add it.
			this.SettingsTabControl.TabPages.Add(this.ExtraPage);
		}

		ApplyCellType(value, originalDataSource);
	}

	#endregion Private Member Methods 
}
