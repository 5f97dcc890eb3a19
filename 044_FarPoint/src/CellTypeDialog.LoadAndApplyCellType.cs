/*
 * Copies the Static, ReadOnly and combo-box autocomplete settings from a cell type into dialog
 * fields, and writes those fields back onto a cell type. LoadFromCellType fills the fields and
 * ApplyToCellType reads them, so the two share state.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;

internal partial class CellTypeDialog : Form
{
	/// <summary>
	/// Each block runs only when the cell type supports that setting; fields for unsupported
	/// settings keep their previous values.
	/// </summary>
	void LoadFromCellType(ICellType cellType)
	{
		// The Static value is kept in isLoading.
		if ((ICellType)cellType is IStaticSupport)
			isLoading = Convert.ToBoolean(((IStaticSupport)cellType).Static);
		if ((ICellType)cellType is IReadOnlySupport)
			this.isInitialized = Convert.ToBoolean(((IReadOnlySupport)cellType).ReadOnly);
		if ((ICellType)cellType is ComboBoxCellType)
		{
			this.autoCompleteMode = ((ComboBoxCellType)cellType).AutoCompleteMode;
			this.autoCompleteSource = ((ComboBoxCellType)cellType).AutoCompleteSource;
			this.autoCompleteItems = ((ComboBoxCellType)cellType).AutoCompleteCustomSource;
		}
	}
	/// <summary>
	/// Uses the same type checks as LoadFromCellType, so a cell type gets back only settings it
	/// supports.
	/// </summary>
	void ApplyToCellType(ICellType cellType)
	{
		if ((ICellType)cellType is IStaticSupport)
			((IStaticSupport)cellType).Static = isLoading;
		if ((ICellType)cellType is IReadOnlySupport)
			((IReadOnlySupport)cellType).ReadOnly = this.isInitialized;
		if ((ICellType)cellType is ComboBoxCellType)
		{
			((ComboBoxCellType)cellType).AutoCompleteMode = this.autoCompleteMode;
			((ComboBoxCellType)cellType).AutoCompleteSource = this.autoCompleteSource;
			((ComboBoxCellType)cellType).AutoCompleteCustomSource = this.autoCompleteItems;
		}
	}
}
