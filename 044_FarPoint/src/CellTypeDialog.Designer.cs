using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using System.Data;

partial class CellTypeDialog : Form {
	
	private void ApplyComboBoxCellType(bool sender) {
#region Delegate
		MultiColumnComboBoxCellType obj_CellType;
		obj_CellType = new MultiColumnComboBoxCellType();
		
		obj_CellType.ListOffset = (int)ListOffsetNumeric.Value;
		obj_CellType.ListWidth = (int)ListWidthNumeric.Value;
		obj_CellType.DataColumn = (int)DataColumnNumeric.Value;
		obj_CellType.MaxDrop = (int)MaxDropNumeric.Value;
		obj_CellType.ColumnEdit = (int)ColumnEditNumeric.Value;
		if (ListAlignLeftRadio.Checked == true) {
			obj_CellType.ListAlignment = global::FarPoint.Win.ListAlignment.Left;
		}
		else {
			obj_CellType.ListAlignment = global::FarPoint.Win.ListAlignment.Right;
		}
		if (ButtonAlignRightRadio.Checked == true) {
			obj_CellType.ButtonAlign = global::FarPoint.Win.ButtonAlign.Left;
		}
		else {
			obj_CellType.ButtonAlign = global::FarPoint.Win.ButtonAlign.Right;
		}
		obj_CellType.AcceptsArrowKeys = (global::FarPoint.Win.SuperEdit.AcceptsArrowKeys)AcceptsArrowKeysCombo.SelectedIndex;
		obj_CellType.AutoSearch = (AutoSearch)(short)AutoSearchCombo.SelectedIndex;
		
		obj_CellType.StringTrim = (StringTrimming)ComboBox80.SelectedIndex;
		
		if (sender == true) {
			if (dataSet.Tables.Count == 0) {
				dataSet.Tables.Add(new DataTable("DataTable"));
				dataSet.Tables[0].Columns.Add(new DataColumn("Item Name"));
				dataSet.Tables[0].Columns.Add(new DataColumn("Quantity"));
				dataSet.Tables[0].Columns.Add(new DataColumn("Cost"));
			}
			
			dataSet.Tables[0].Rows.Clear();
			DataRow obj_DataRow;
			int i;
			for ((i) = 0; i <= (RalraNo3.Sheets[0].RowCount - 1); i++) {
				obj_DataRow = dataSet.Tables[0].NewRow();
				obj_DataRow["Item Name"] = RalraNo3.Sheets[0].Cells[i, 0].Value;
				obj_DataRow["Quantity"] = RalraNo3.Sheets[0].Cells[i, 1].Value;
				obj_DataRow["Cost"] = RalraNo3.Sheets[0].Cells[i, 2].Value;
				dataSet.Tables[0].Rows.Add(obj_DataRow);
			}
		}
		
		obj_CellType.DataSourceList = dataSet;
		
		
		SheetView4.Cells[0, 0].CellType = obj_CellType;
		
#endregion
	}
	
	private ToolAction GetCellTypeKindFromName(string sender) {
		// ' Setting Cell Types 
		if (sender == Resources.GetString("ct_CellTypesButton")) {
			return ToolAction.Action0;
		}
		else if (sender == Resources.GetString("ct_CellTypesCheckbox")) {
			return ToolAction.Action1;
		}
		else if (sender == Resources.GetString("ct_CellTypesComboBox")) {
			return ToolAction.Action2;
		}
		else if (sender == Resources.GetString("ct_CellTypesCurrency")) {
			return ToolAction.Action3;
		}
		else if (sender == Resources.GetString("ct_CellTypesDateTime")) {
			return ToolAction.Action4;
		}
		else if (sender == Resources.GetString("ct_CellTypesGeneral")) {
			return ToolAction.Action5;
		}
		else if (sender == Resources.GetString("ct_CellTypesImage")) {
			return ToolAction.Action7;
		}
		else if (sender == Resources.GetString("ct_CellTypesLabel")) {
			return ToolAction.Action8;
		}
		else if (sender == Resources.GetString("ct_CellTypesHyperLink")) {
			return ToolAction.Action6;
		}
		else if (sender == Resources.GetString("ct_CellTypesMask")) {
			return ToolAction.Action9;
		}
		else if (sender == Resources.GetString("ct_CellTypesMultiOption")) {
			return ToolAction.Action10;
		}
		else if (sender == Resources.GetString("ct_CellTypesNumber")) {
			return ToolAction.Action11;
		}
		else if (sender == Resources.GetString("ct_CellTypesPercent")) {
			return ToolAction.Action12;
		}
		else if (sender == Resources.GetString("ct_CellTypesProgress")) {
			return ToolAction.Action13;
		}
		else if (sender == Resources.GetString("ct_CellTypesRegEx")) {
			return ToolAction.Action14;
		}
		else if (sender == Resources.GetString("ct_CellTypesRichText")) {
			return ToolAction.Action15;
		}
		else if (sender == Resources.GetString("ct_CellTypesSlider")) {
			return ToolAction.Action16;
		}
		else if (sender == Resources.GetString("ct_CellTypesText")) {
			return ToolAction.Action17;
		}
		else if (sender == Resources.GetString("ct_CellTypesMultiColumnComboBox")) {
			return ToolAction.Action20;
		}
		else if (sender == Resources.GetString("ct_CellTypesListBox")) {
			return ToolAction.Action19;
		}
		else if (pluginSettings != null) {
			for (int me = 0; me <= pluginSettings.Count - 1; me++) {
				if (((FarPoint.Win.Spread.CellType.IPluginCellTypeSetting)pluginSettings[me]).GetProperty("DisplayName").ToString().Equals(cellTypeCombo.Text)) {
					PluginSetting = (IPluginCellTypeSetting)pluginSettings[me];
				}
			}
			return ToolAction.Action21;
		}
		else {
			return ToolAction.Action5;
		}
	}
	
#region Tab - Multi Column ComboBox 
	private void PopulateItemsSheet() {
#region Delegate
		int ptrcount = 6;
		int ptrcount2 = 0;
		string[] str2 = new string[] { "Product A", "Product B", "Product C", "Product D", "Product E", "Product F" };
		double[] db1Total = new double[] { 0.12, 1.12, 10.12, 100.12, 1000.12, 10000.12 };
		int[] int1 = new int[] { 0, 1, 10, 100, 1000, 10000 };

        ItemsSheet.ColumnCount = 3;
        ItemsSheet.RowCount = ptrcount;
        if (Resources != null)
        {
            ItemsSheet.ColumnHeader.Cells[0, 0].Text = Resources.GetString("DataSet_Column_ItemName");
            ItemsSheet.ColumnHeader.Cells[0, 1].Text = Resources.GetString("DataSet_Column_Quantity");
            ItemsSheet.ColumnHeader.Cells[0, 2].Text = Resources.GetString("DataSet_Column_Cost");
        }
        else
        {
            ItemsSheet.ColumnHeader.Cells[0, 0].Text = "Item Name";
            ItemsSheet.ColumnHeader.Cells[0, 1].Text = "Quantity";
            ItemsSheet.ColumnHeader.Cells[0, 2].Text = "Cost";
        }
		for ((ptrcount2) = 0; ptrcount2 <= (ptrcount - 1); ptrcount2++) {
			ItemsSheet.Cells[ptrcount2, 0].Value = str2[ptrcount2];
			ItemsSheet.Cells[ptrcount2, 1].Value = int1[ptrcount2];
			ItemsSheet.Cells[ptrcount2, 2].Value = db1Total[ptrcount2];
		}
		ItemsSheet.Columns[0].Width = ItemsSheet.Columns[0].Width * 2;
		ItemsSheet.Columns[1].Width = ItemsSheet.Columns[1].Width * 2;
		ItemsSheet.Columns[2].Width = ItemsSheet.Columns[2].Width * 2;
#endregion
	}
#endregion
	
	private void HandleRightSpreadCellClick(object sender, CellClickEventArgs argphase) {
		if (argphase.Column == 1) {
			if (RalraNo2.ActiveSheet.Cells[0, 1].Value == null) {
				RalraNo2.ActiveSheet.Cells[0, 1].Value = true;
		}	else{
				RalraNo2.ActiveSheet.Cells[0, 1].Value = !(bool)RalraNo2.ActiveSheet.Cells[0, 1].Value; 
		}
			RalraNo2.Invalidate();
			RalraNo2.ActiveSheet.Cells[0, 1].CellType.SetEditorValue(RalraNo2.ActiveSheet.Cells[0, 0].Value);
			RalraNo2.ActiveSheet.Cells[0, 1].CellType.StartEditing(System.EventArgs.Empty, false, false);
			RalraNo2.ActiveSheet.Cells[0, 1].Value = true;
		}
	}
	
	private void HandleRightComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs argphase) {
		RalraNo2.ActiveSheet.Cells[0, 0].Value = argphase.NewValue;
		
	}
	
	
	private void HandleLeftComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs argphase) {
		RalraNo1.ActiveSheet.Cells[0, 0].Value = argphase.NewValue;
		
	}
	private void HandleRightEditorNotify(object sender, EditorNotifyEventArgs argphase) {
		RalraNo2.ActiveSheet.Cells[0, 1].Value = true;
	}
	
	private void HandleLeftEditorNotify(object sender, EditorNotifyEventArgs argphase) {
		RalraNo1.ActiveSheet.Cells[0, 1].Value = true;
	}
	private void HandleLeftSpreadCellClick(object sender, CellClickEventArgs argphase) {
		if (argphase.Column == 1) {
			if (RalraNo1.ActiveSheet.Cells[0, 1].Value == null) {
				RalraNo1.ActiveSheet.Cells[0, 1].Value = true;
		}	else{					
				RalraNo1.ActiveSheet.Cells[0, 1].Value = !(bool)RalraNo1.ActiveSheet.Cells[0, 1].Value; 
		}
			RalraNo1.Invalidate();
			RalraNo1.ActiveSheet.Cells[0, 1].CellType.SetEditorValue(RalraNo1.ActiveSheet.Cells[0, 0].Value);
			RalraNo1.ActiveSheet.Cells[0, 1].CellType.StartEditing(System.EventArgs.Empty, false, false);
			RalraNo1.ActiveSheet.Cells[0, 1].Value = true;
		}
	}
	
	public void SetCurrentCellType(ICellType obj, object Value) {
		currentCellType = obj;
		
		if (!(obj == null)) {
			// ' Setting CellType. 
			if (obj is IPluginCellTypeSetting) {
				if (PluginSetting == null) {
					PluginSetting = (IPluginCellTypeSetting)obj;
				}
				else if (System.Object.Equals(PluginSetting.GetType(), obj.GetType())) {
					PluginSetting = (IPluginCellTypeSetting)obj;
				}
			}
		}
		
		currentValue = Value;
		// ' Setting Value 
		LoadFromCellType(obj);
		// ' Creating Tab Page for Setting 
		
		CellTypeTabs.TabPages.Clear();
		
		// ' Tab - 1 
		TabPage TabCellType;
		TabCellType = GetTabPageForKind(ActiveCellTypeKind);

		CellTypeTabs.TabPages.Add(TabCellType);
		
		// ' Tab - CellType 
		if (ActiveCellTypeKind != ToolAction.Action0 && ActiveCellTypeKind != ToolAction.Action7 && ActiveCellTypeKind != ToolAction.Action19) {
			// 2008.07.25 Button/Image and ListBox don't create this tab 
			CellTypeTabs.TabPages.Add(ExtraPage);
		}
		
		LoadCellType(obj, Value);
	}
}
