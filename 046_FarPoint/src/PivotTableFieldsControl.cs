/*
 * Lets the user lay out a pivot table with a searchable check list of its fields above four area
 * list boxes: filters, columns, rows and values. Check toggles, drag and drop and context menus
 * all funnel into AddField, MoveField, ChangeField or RemoveField. These edit the list boxes and,
 * unless the defer checkbox is checked, run the matching PivotTableCommand through the spread's
 * UndoManager. While deferred, only the lists change until btnUpdate_Click sends the whole layout
 * as one UpdateFields command. SetPivotTable must run first; LoadFields rebuilds every list from
 * the pivot table, and _isUpdating plus paired Unregister/RegisterEvents calls keep the control's
 * own list edits from re-entering its handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using Cursors = System.Windows.Forms.Cursors;

/// <summary>
/// Every item in the check list and the four area lists is a CheckItem whose Index is the pivot
/// field index, or -2 for the summation values item that can appear in the row or column area.
/// </summary>
internal class PivotTableFieldsControl : UserControl
{
	/// <summary>
	/// InitializeComponent must run before InitializeSettings, which measures text on the list
	/// boxes it creates.
	/// </summary>
	public PivotTableFieldsControl()
	{
		InitializeComponent();
		InitializeSettings();
	}

	/// <summary>
	/// These are indexes passed to GetSystemMetrics; the values it returns are the horizontal and
	/// vertical distances the mouse must travel from _startPoint before MovingOperation starts a
	/// drag.
	/// </summary>
	private const int MINDRAGX = 68;
	private const int MINDRAGY = 69;

	/// <summary>
	/// Client position of the last mouse press in any of the five lists, written by StorePointer.
	/// </summary>
	private Point _startPoint;

	// index of the "summation values" pseudo field
	private const int SummationFieldIndex = -2;

	/// <summary>
	/// Native call used by MovingOperation to read the drag thresholds.
	/// </summary>
	[DllImport("user32.dll")]
	private static extern int GetSystemMetrics(int nIndex);

	/// <summary>
	/// List box the current drag started from; set just before DoDragDrop and cleared in the drop
	/// handler's finally block. The drop handler reads the dragged item from it using the int index
	/// carried as drag data.
	/// </summary>
	private ListBox _draggingSource;
	/// <summary>
	/// Re-entrancy guard. Handlers that edit lists or run commands set it, and OnStateChanged,
	/// ListItemCheck, contextMenuItems_Click, the drop handler and btnUpdate_Click return at once
	/// while it is true, so events raised by the control's own commands do not reload the lists
	/// mid-operation.
	/// </summary>
	private bool _isUpdating = false;
	private IPivotTable _pivotTable;
	/// <summary>
	/// Supplies the UndoManager for every command, the message box caption, and the workbook whose
	/// UIManager raises StateChanged.
	/// </summary>
	private RalraNo _spread;
	/// <summary>
	/// Area, Row or Column, where UpdateShowSummationItem keeps the summation item. SetPivotTable
	/// seeds it from DataOnRows, LoadFields sets it when a row or column field has a negative
	/// index, and moves of the -2 item update it.
	/// </summary>
	private PivotFieldOrientation _addedPivotOrientation = PivotFieldOrientation.Row;
	/// <summary>
	/// Last search text; reapplied through FilterItem after reloads so the filter survives them.
	/// </summary>
	private string _searchText;
	/// <summary>
	/// Full set of check list items built by LoadFields, one per pivot field. Filtered views show a
	/// subset of these same objects, and RefreshListBoxItemCheckStatus restores check marks from
	/// them.
	/// </summary>
	private List<CheckItem> _fields;

	/// <summary>
	/// The open PivotFieldMenu, if any; while it is non-null, the next click on the check list only
	/// clears it instead of opening another menu.
	/// </summary>
	private PivotFieldMenu _summaryListForm;

	private IContainer components;

	/// <summary>
	/// Detaches from the previous spread's StateChanged before switching, so a reused control does
	/// not react to two workbooks. The new spread must be non-null because its UIManager is
	/// subscribed to at the end.
	/// </summary>
	internal void AttachSpread(RalraNo spread)
	{
		if (this._spread != null && this._spread.Workbook.WorkbookSet.UIManager != null)
		{
			this._spread.Workbook.WorkbookSet.UIManager.StateChanged -= OnStateChanged;
		}
		this._spread = spread;
		this.ptfCheckListBox.SetSpreadControl(spread);
		this.ptfListBoxColumns.InitializeTheme(spread);
		this.ptfListBoxRows.InitializeTheme(spread);
		this.ptfListBoxFilters.InitializeTheme(spread);
		this.ptfListBoxValues.InitializeTheme(spread);
		this._spread.Workbook.WorkbookSet.UIManager.StateChanged += OnStateChanged;
	}

	/// <summary>
	/// Moves an item between areas. It validates with CanMoveField, clones the item, and retargets
	/// the clone with SetFieldSource so a value-area clone gets its function, caption and format.
	/// In live mode the MoveField command runs before any list changes, so a failed command leaves
	/// the lists untouched. Returns false when validation, the command, or a duplicate in the
	/// destination stops the move.
	/// </summary>
	private bool MoveField(ListBox sourceListBox, ListBox destinationListBox, CheckItem field, int index = -1)
	{
		PivotFieldOrientation sourceOrientation = GetOrientationFromListBox(sourceListBox);
		PivotFieldOrientation destinationOrientation = GetOrientationFromListBox(destinationListBox);
		if (!CanMoveField(field.Index, destinationOrientation))
		{
			return false;
		}
		// Position in the source list, which the command uses to find the field inside its current
		// orientation; this relies on the list order matching the pivot table's order for that
		// orientation.
		int sourceIndex = sourceListBox.Items.IndexOf(field);
		CheckItem moveField = field.Clone();
		SetFieldSource(moveField, destinationOrientation);
		if (!this.chkDeleteLayoutUpdate.Checked)
		{
			Command cmd = PivotTableCommand.MoveField(this._pivotTable, sourceIndex, sourceOrientation, moveField.Orientation, index);
			if (!this._spread.UndoManager.Execute(cmd).Success)
			{
				return false;
			}
		}

		// True when the field already sits in a filter, row or column list. A field may appear
		// once among those label areas but several times in values.
		bool isFieldFromToDifferent = HasField(this.ptfListBoxFilters, field) || HasField(this.ptfListBoxRows, field) || HasField(this.ptfListBoxColumns, field);
		// Deferred mode edits only the lists; removing the field from the other label areas keeps
		// it in at most one of them.
		if (this.chkDeleteLayoutUpdate.Checked)
		{
			if (sourceListBox != this.ptfCheckListBox)
				RemoveListBoxField(sourceListBox, field);
			if (isFieldFromToDifferent)
				RemoveFieldInOtherOrientation(field);
		}
		else
		{
			// In live mode the source item is removed unless the source is the values list and the
			// field is also in a label area.
			if (sourceListBox != this.ptfListBoxValues || (sourceListBox == this.ptfListBoxValues && !isFieldFromToDifferent))
				RemoveListBoxField(sourceListBox, field);
			// For a label-area destination, a field already in that same list ends the move with
			// false; a copy in another label area is removed.
			if (!(destinationListBox == this.ptfListBoxValues) && isFieldFromToDifferent)
			{
				if (HasField(destinationListBox, field))
				{
					return false;
				}
				RemoveFieldInOtherOrientation(field);
			}
		}

		// An index outside 0..Count-1, including the default -1, appends, and index then names the
		// new last item; for example Count 3 and index 5 gives Add and index 3.
		if (index >= destinationListBox.Items.Count || index < 0)
		{
			destinationListBox.Items.Add(moveField);
			index = destinationListBox.Items.Count - 1;
		}
		else
		{
			destinationListBox.Items.Insert(index, moveField);
		}
		// The values count may have crossed two, so the summation item is added or removed here.
		UpdateShowSummationItem();
		index = Math.Min(index, destinationListBox.Items.Count - 1);

		UpdateCheckBox(moveField.Index);
		// For real fields the filter glyph flag is recomputed from the pivot field, and only that
		// check list row is invalidated so it repaints.
		if (moveField.Index != -2)
		{
			CheckItem sourceField = GetPivotTableField(this.ptfCheckListBox, moveField.Index);
			bool ChAfterCheck = IsFiltered(moveField.Index);
			if (sourceField != null && ChAfterCheck != sourceField.HasFieldValueFilter)
			{
				sourceField.HasFieldValueFilter = ChAfterCheck;
				this.ptfCheckListBox.Invalidate(this.ptfCheckListBox.GetItemRectangle(this.ptfCheckListBox.Items.IndexOf(sourceField)));
			}
		}

		return true;
	}

	// moves a field to another position inside the same list box
	private bool ChangeField(ListBox listBox, CheckItem field, int index = -1)
	{
		// The item is removed first, so index is a position in the shortened list. With [A,B,C],
		// moving A to 2 leaves [B,C]; 2 is not below Count 2, so A is appended giving [B,C,A]. The
		// command gets the pre-removal position and the final one, and the method returns true in
		// every case.
		int sourceIndex = listBox.Items.IndexOf(field);
		RemoveListBoxField(listBox, field);

		if (index >= listBox.Items.Count || index < 0)
		{
			listBox.Items.Add(field);
			index = listBox.Items.Count - 1;
		}
		else
		{
			listBox.Items.Insert(index, field);
		}

		if (!this.chkDeleteLayoutUpdate.Checked)
		{
			Command cmd = PivotTableCommand.ChangeField(this._pivotTable, sourceIndex, field.Orientation, index);
			this._spread.UndoManager.Execute(cmd);
		}
		return true;
	}

	// adds a field coming from the field check list to one of the areas
	private bool AddField(ListBox sourceListBox, ListBox destinationListBox, CheckItem field, int index = -1)
	{
		// Places a field into an area, usually from the check list, and validates with CanAddField
		// first. In live mode the AddField command runs. A date field dropped from the check list
		// into rows or columns also gets an AutoGroup command, and any failed command returns
		// false before the lists change.
		PivotFieldOrientation destinationOrientation = GetOrientationFromListBox(destinationListBox);
		if (!CanAddField(field.Index, destinationOrientation))
		{
			return false;
		}
		bool isGrouped = false;
		if (!this.chkDeleteLayoutUpdate.Checked)
		{
			Command cmd = PivotTableCommand.AddField(this._pivotTable, field.Index, destinationOrientation, index);
			if (!this._spread.UndoManager.Execute(cmd).Success)
			{
				return false;
			}
			bool toLabels = destinationListBox == this.ptfListBoxRows || destinationListBox == this.ptfListBoxColumns;
			if (sourceListBox == this.ptfCheckListBox && toLabels && this._pivotTable.PivotFields[field.Index].DataType == PivotFieldDataType.Date)
			{
				Command groupCmd = PivotTableCommand.AutoGroup(this._pivotTable, field.Index);
				if (!this._spread.UndoManager.Execute(groupCmd).Success)
				{
					return false;
				}
				isGrouped = true;
			}
		}

		// True when the field already sits in a filter, row or column list; value entries are not
		// counted.
		bool isPlaced = HasField(this.ptfListBoxFilters, field) || HasField(this.ptfListBoxRows, field) || HasField(this.ptfListBoxColumns, field);
		// Deferred mode: an item dragged from an area leaves its source, and a label-area
		// destination pulls the field out of the other label areas.
		if (this.chkDeleteLayoutUpdate.Checked)
		{
			if (sourceListBox != this.ptfCheckListBox)
				RemoveListBoxField(sourceListBox, field);
			if (destinationListBox != this.ptfListBoxValues && isPlaced)
				RemoveFieldInOtherOrientation(field);
		}
		else
		{
			if (sourceListBox != this.ptfCheckListBox)
			{
				// The source item stays only when the source is values, the destination differs,
				// and the field is also in a label area.
				if (sourceListBox == destinationListBox || sourceListBox != this.ptfListBoxValues || !isPlaced)
					RemoveListBoxField(sourceListBox, field);
			}
			if (destinationListBox != this.ptfListBoxValues && isPlaced)
			{
				if (HasField(destinationListBox, field))
				{
					return false;
				}
				RemoveFieldInOtherOrientation(field);
			}
		}

		// The destination gets its own clone, so the check list item keeps its own check and glyph
		// state. The clone is retargeted only when the areas differ, so a same-list add keeps its
		// caption.
		CheckItem newField = field.Clone();
		if (sourceListBox != destinationListBox)
		{
			SetFieldSource(newField, destinationOrientation);
		}
		if (index >= destinationListBox.Items.Count || index < 0)
		{
			destinationListBox.Items.Add(newField);
			index = destinationListBox.Items.Count - 1;
		}
		else
		{
			destinationListBox.Items.Insert(index, newField);
		}
		UpdateShowSummationItem();
		UpdateCheckBox(newField.Index);
		// AutoGroup changes the pivot table's fields, so the lists are rebuilt from it and the
		// search filter reapplied; this reload replaces the items placed above.
		if (!this.chkDeleteLayoutUpdate.Checked && isGrouped)
		{
			UpdatePivotTable_Helper();
			FilterItem(this._searchText);
		}

		// field is the source item, which is the check list item when adding from there, so its
		// filter glyph row is repainted when the flag changes.
		bool filtered = IsFiltered(field.Index);
		if (filtered != field.HasFieldValueFilter)
		{
			field.HasFieldValueFilter = filtered;
			this.ptfCheckListBox.Invalidate(this.ptfCheckListBox.GetItemRectangle(this.ptfCheckListBox.Items.IndexOf(field)));
		}
		return true;
	}

	// validation for adding a field from the field check list
	private bool CanAddField(int fieldIndex, PivotFieldOrientation toOrientation)
	{
		// Rules for a field from the check list. Grouped fields may not go to Data when the table
		// has pivot formulas. Calculated fields may go only to Data, and in live mode not a second
		// time. With formulas, a plain field may not be in Data and a label area at once, nor
		// twice in Data, and a field with calculated items may not go to Page. A broken rule shows
		// a localized warning and returns false.
		string errMsgKey = null;
		bool hasPivotFormula = this._pivotTable.PivotFormulas.Count > 0;
		IPivotField sf = this._pivotTable.PivotFields[fieldIndex];
		bool isCalculatedItems = sf.CalculatedItems.Count > 0;
		bool isCalculatedField = sf.IsCalculated;
		int groupFieldType;
		bool groupOption;
		// Only the bool result is used here; the out values are not read.
		bool isGroupField = UIHelper.IsGroupField(sf, out groupFieldType, out groupOption);
		if (isGroupField)
		{
			if (toOrientation == PivotFieldOrientation.Data && hasPivotFormula)
			{
				errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedGroupToData";
			}
		}
		else if (isCalculatedField)
		{
			if (toOrientation == PivotFieldOrientation.Data)
			{
				// The orientation checks read the pivot table's applied layout, which matches the
				// lists only in live mode; in deferred mode btnUpdate_Click checks the
				// duplicate-value and value-plus-label rules against the lists instead.
				if (!this.chkDeleteLayoutUpdate.Checked)
				{
					for (int i = 0, len = this._pivotTable.DataFields.Count; i < len; i++)
					{
						if (this._pivotTable.DataFields[i].Index == fieldIndex)
						{
							errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedToDataMultipleDataField";
							break;
						}
					}
				}
			}
			else
			{
				errMsgKey = "PivotTable.ErrorMovePivotField";
			}
		}
		else if (hasPivotFormula)
		{
			switch (toOrientation)
			{
				case PivotFieldOrientation.Row:
				case PivotFieldOrientation.Column:
					if (!this.chkDeleteLayoutUpdate.Checked && HasFieldInOrientation(fieldIndex, PivotFieldOrientation.Data))
					{
						errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedToData";
					}
					break;
				case PivotFieldOrientation.Page:
					if (isCalculatedItems)
					{
						errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedToPage";
					}
					else if (!this.chkDeleteLayoutUpdate.Checked && HasFieldInOrientation(fieldIndex, PivotFieldOrientation.Data))
					{
						errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedToData";
					}
					break;
				case PivotFieldOrientation.Data:
					if (!this.chkDeleteLayoutUpdate.Checked)
					{
						if (HasFieldInOrientation(fieldIndex, PivotFieldOrientation.Data))
						{
							errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedToDataMultipleDataField";
						}
						else if (HasFieldInOrientation(fieldIndex, PivotFieldOrientation.Column) ||
								 HasFieldInOrientation(fieldIndex, PivotFieldOrientation.Row) ||
								 HasFieldInOrientation(fieldIndex, PivotFieldOrientation.Page))
						{
							errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedToData";
						}
					}
					break;
			}
		}

		if (errMsgKey != null)
		{
			// The message text is looked up by key in this control's resources, and the caption
			// comes from the spread.
			ResourceManager errMessages = new ResourceManager(typeof(PivotTableFieldsControl));
			MessageBox.Show(errMessages.GetString(errMsgKey), this._spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
		return true;
	}

	// validation for moving a field between the areas
	private bool CanMoveField(int fieldIndex, PivotFieldOrientation toOrientation)
	{
		// Rules for moving between areas. The summation item (-2) may go only to Row or Column.
		// Grouped fields may not enter Data when formulas exist. Calculated fields may not leave
		// Data. In live mode, fields with calculated items may not go to Page. Unlike CanAddField,
		// this has no duplicate-in-Data check.
		string errMsgKey = null;
		if (fieldIndex == -2)
		{
			if (toOrientation == PivotFieldOrientation.Page || toOrientation == PivotFieldOrientation.Data)
			{
				errMsgKey = "PivotTable.ErrorMovePivotField";
			}
		}
		else
		{
			IPivotField sf = this._pivotTable.PivotFields[fieldIndex];
			bool hasPivotFormula = this._pivotTable.PivotFormulas.Count > 0;
			bool isCalculatedField = sf.IsCalculated;
			int groupFieldType;
			bool groupOption;
			bool isGroupField = UIHelper.IsGroupField(sf, out groupFieldType, out groupOption);
			bool isCalculatedItems = sf.CalculatedItems.Count > 0;
			if (isGroupField)
			{
				if (toOrientation == PivotFieldOrientation.Data && hasPivotFormula)
				{
					errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedGroupToData";
				}
			}
			else if (isCalculatedField)
			{
				if (toOrientation != PivotFieldOrientation.Data)
				{
					errMsgKey = "PivotTable.ErrorMovePivotField";
				}
			}
			else if (!this.chkDeleteLayoutUpdate.Checked && isCalculatedItems && toOrientation == PivotFieldOrientation.Page)
			{
				errMsgKey = "PivotTable.ErrorMovePivotFieldCalculatedToPage";
			}
		}
		if (errMsgKey != null)
		{
			ResourceManager errMessages = new ResourceManager(typeof(PivotTableFieldsControl));
			MessageBox.Show(errMessages.GetString(errMsgKey), this._spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads the caption from the spreadsheet library's own string table for the current culture.
	/// tryParents lets a specific culture fall back to its parent culture. ResourceSet.GetString
	/// returns null when the key is missing.
	/// </summary>
	private string GetSummaryValuesText()
	{
		const string key = "PivotTable.SummationValuesCaption";
		var asembly = typeof(Workbook).Assembly;
		var rm = new ResourceManager("GrapeCity.Spreadsheet.Resources.Strings", asembly);
		var rs = rm.GetResourceSet(CultureInfo.CurrentCulture, true, true);
		return rs.GetString(key);
	}

	// adds or removes the summation values item in the row or column area
	private void UpdateShowSummationItem()
	{
		// Keeps the rule that the summation item appears in the area named by
		// _addedPivotOrientation exactly when values holds two or more items. For example, values
		// going from 1 to 2 items appends a -2 item to rows when that area is Row; dropping back
		// to 1 removes the first -2 item found there. Any other orientation value makes this a
		// no-op.
		if (this.ptfListBoxValues.Items.Count >= 2)
		{
			switch (this._addedPivotOrientation)
			{
				case PivotFieldOrientation.Row:
					IEnumerable<CheckItem> summationsRows = this.ptfListBoxRows.Items.Cast<CheckItem>().Where(p => p.Index == -2);
					if (summationsRows.Count() <= 0)
					{
						CheckItem dummyField = new CheckItem(-2, PivotFieldOrientation.Row, GetSummaryValuesText());
						this.ptfListBoxRows.Items.Add(dummyField);
					}
					break;
				case PivotFieldOrientation.Column:
					IEnumerable<CheckItem> summationsColumns = this.ptfListBoxColumns.Items.Cast<CheckItem>().Where(p => p.Index == -2);
					if (summationsColumns.Count() <= 0)
					{
						CheckItem dummyField = new CheckItem(-2, PivotFieldOrientation.Column, GetSummaryValuesText());
						this.ptfListBoxColumns.Items.Add(dummyField);
					}
					break;
				default:
					break;
			}
		}
		else
		{
			switch (this._addedPivotOrientation)
			{
				case PivotFieldOrientation.Row:
					IEnumerable<CheckItem> summationsRows = this.ptfListBoxRows.Items.Cast<CheckItem>().Where(p => p.Index == -2);
					if (summationsRows.Count() > 0)
					{
						CheckItem dummyField = summationsRows.First();
						this.ptfListBoxRows.Items.Remove(dummyField);
						return;
					}
					break;

				case PivotFieldOrientation.Column:
					IEnumerable<CheckItem> summationsColumns = this.ptfListBoxColumns.Items.Cast<CheckItem>().Where(p => p.Index == -2);
					if (summationsColumns.Count() > 0)
					{
						CheckItem dummyField = summationsColumns.First();
						this.ptfListBoxColumns.Items.Remove(dummyField);
						return;
					}
					break;
				default:
					break;
			}
		}
	}

	// syncs the check state of the field check list with the areas
	private void UpdateCheckBox(int fieldIndex)
	{
		// For the summation item, every i from 0 to the check list count minus 1 is passed back in
		// as a field index, refreshing those fields. Callers set _isUpdating or detach handlers
		// first, so the ItemCheck raised by SetItemChecked is ignored.
		if (fieldIndex == -2)
		{
			for (int i = 0, len = this.ptfCheckListBox.Items.Count; i < len; i++)
			{
				UpdateCheckBox(i);
			}
			return;
		}
		// A field counts as checked when it is in any of the four areas.
		if (IsFieldPlaced(fieldIndex))
		{
			int index = GetIndexOfPivotTableFieldListBox(fieldIndex);
			if (index != -1)
			{
				if (!this.ptfCheckListBox.GetItemChecked(index))
				{
					this.ptfCheckListBox.SetItemChecked(index, true);
					return;
				}
			}
		}
		else
		{
			int index = GetIndexOfPivotTableFieldListBox(fieldIndex);
			if (index != -1)
			{
				if (this.ptfCheckListBox.GetItemChecked(index))
					this.ptfCheckListBox.SetItemChecked(index, false);
			}
		}
	}

	/// <summary>
	/// Position of the field in the check list as currently shown, or -1 when the search filter
	/// hides it.
	/// </summary>
	private int GetIndexOfPivotTableFieldListBox(int fieldIndex)
	{
		for (int i = 0, len = this.ptfCheckListBox.Items.Count; i < len; i++)
		{
			CheckItem field = (CheckItem)this.ptfCheckListBox.Items[i];
			if (field.Index == fieldIndex)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Removes an item from an area. The orientation is read before removal, and
	/// originalSourceIndex is its position in the source list, which DeleteField uses. Removing the
	/// summation item also clears all values. In live mode a Data removal reloads the lists from
	/// the pivot table. Returns true in every case.
	/// </summary>
	private bool RemoveField(ListBox listBox, CheckItem field, int originalSourceIndex)
	{
		PivotFieldOrientation sourceOrientation = field.Orientation;

		RemoveListBoxField(listBox, field);
		if (field.Index == -2)
		{
			this.ptfListBoxValues.Items.Clear();
		}
		UpdateShowSummationItem();
		UpdateCheckBox(field.Index);

		if (!this.chkDeleteLayoutUpdate.Checked)
		{
			Command cmd = PivotTableCommand.DeleteField(this._pivotTable, sourceOrientation, originalSourceIndex);
			this._spread.UndoManager.Execute(cmd);

			if (sourceOrientation == PivotFieldOrientation.Data)
			{
				UpdatePivotTable_Helper();
			}
		}
		return true;
	}

	/// <summary>
	/// Reloads the list boxes from the pivot table.
	/// </summary>
	private void UpdatePivotTable_Helper(bool forceUpdates = false)
	{
		// Handlers are detached because LoadFields clears lists and sets check marks, which would
		// otherwise reach ListItemCheck and the search handler. forceUpdates keeps the check
		// list's selection and scroll position.
		UnregisterEvents();
		LoadFields(forceUpdates);
		RegisterEvents();
	}

	/// <summary>
	/// Reacts only to pivot-table state events with PivotField set, reloading the lists and
	/// reapplying the search. It is skipped while _isUpdating, so the control's own commands do not
	/// reload the lists during the operation that issued them.
	/// </summary>
	private void OnStateChanged(object sender, StateEventArgs e)
	{
		if (this._isUpdating)
		{
			return;
		}
		PivotTableStateEventArgs pe = e as PivotTableStateEventArgs;
		if (pe != null)
		{
			if (pe.PivotField)
			{
				UpdatePivotTable_Helper();
				FilterItem(this._searchText);
			}
		}
	}

	/// <summary>
	/// Empty text shows every field. Whitespace-only text reaches FilterItem, which leaves the
	/// current list as it is.
	/// </summary>
	private void txtSearch_TextChanged(object sender, EventArgs e)
	{
		this._searchText = this.txtSearch.Text;

		if (string.IsNullOrEmpty(this._searchText))
		{
			DisplayAll();
			return;
		}
		FilterItem(this._searchText);
	}

	/// <summary>
	/// Shows all fields in the field check list.
	/// </summary>
	private void DisplayAll()
	{
		// Handlers are detached so the SetItemChecked calls in DisplayListBox and
		// RefreshListBoxItemCheckStatus do not reach ListItemCheck.
		UnregisterEvents();
		this.labelNoMatches.Visible = false;
		this.ptfCheckListBox.Visible = true;
		DisplayListBox(this._fields);
		RefreshListBoxItemCheckStatus();
		RegisterEvents();
	}

	/// <summary>
	/// Filters the field check list by the search text.
	/// </summary>
	private void FilterItem(string searchText)
	{
		// The search is trimmed and lowered, and text without a wildcard pattern is wrapped in
		// asterisks, so "ale" becomes "*ale*". A lone "~" is passed on unchanged. Matches keep
		// their _fields order and are the same objects. No matches swaps the list for
		// labelNoMatches. Null or whitespace repopulates nothing, since a preceding reload already
		// filled the list.
		UnregisterEvents();
		// A list control's Items cannot be edited while DataSource is set, so it is cleared before
		// DisplayListBox edits them.
		this.ptfCheckListBox.DataSource = null;
		if (string.IsNullOrWhiteSpace(searchText))
		{
			searchText = null;
		}
		else
		{
			searchText = searchText.Trim().ToLowerInvariant();
			string text = (WildcardMatcher.IsPattern(searchText) || searchText == "~") ? searchText : "*" + searchText + "*";
			SearchFilter[] filters = text == null ? null : WildcardMatcher.ToFilters(text);
			List<CheckItem> filteredItems = new List<CheckItem>();
			for (int i = 0, len = _fields.Count; i < len; i++)
			{
				CheckItem field = this._fields[i];
				if (WildcardMatcher.IsMatch(filters, field.Name))
				{
					filteredItems.Add(field);
				}
			}
			if (filteredItems.Count == 0)
			{
				this.labelNoMatches.Visible = true;
				this.ptfCheckListBox.Visible = false;
			}
			else
			{
				this.labelNoMatches.Visible = false;
				this.ptfCheckListBox.Visible = true;
			}
			DisplayListBox(filteredItems);
			RefreshListBoxItemCheckStatus();
		}
		RegisterEvents();
	}

	/// <summary>
	/// Must attach exactly what UnregisterEvents detaches, and each call must follow an unregister;
	/// otherwise handlers attach twice and fire twice. The check list's own context menu handler is
	/// attached once, when checkListBox_MouseUp builds the menu.
	/// </summary>
	private void RegisterEvents()
	{
		this.txtSearch.TextChanged += txtSearch_TextChanged;
		this.ptfCheckListBox.ItemCheck += ListItemCheck;
		this.ptfCheckListBox.MouseUp += checkListBox_MouseUp;
		this.ptfCheckListBox.DragDrop += MoveControllListBox_To_Target;
		this.ptfCheckListBox.DragEnter += DirectlyMoveControlListBox_Enter;
		this.ptfCheckListBox.MouseDown += StorePointer;
		this.ptfCheckListBox.MouseMove += MovingOperation;
		this.ptfCheckListBox.MouseClick += ptfCheckListBox_MouseClick;
		this.ptfListBoxFilters.DragDrop += MoveControllListBox_To_Target;
		this.ptfListBoxFilters.DragEnter += DirectlyMoveControlListBox_Enter;
		this.ptfListBoxFilters.MouseDown += StorePointer;
		this.ptfListBoxFilters.MouseMove += MovingOperation;
		this.ptfListBoxFilters.FieldMenu.ItemClicked += contextMenuItems_Click;
		this.ptfListBoxFilters.FieldMenu.Opening += moveMenu_OnOpening;
		this.ptfListBoxColumns.DragDrop += MoveControllListBox_To_Target;
		this.ptfListBoxColumns.DragEnter += DirectlyMoveControlListBox_Enter;
		this.ptfListBoxColumns.MouseDown += StorePointer;
		this.ptfListBoxColumns.MouseMove += MovingOperation;
		this.ptfListBoxColumns.FieldMenu.ItemClicked += contextMenuItems_Click;
		this.ptfListBoxColumns.FieldMenu.Opening += moveMenu_OnOpening;
		this.ptfListBoxRows.DragDrop += MoveControllListBox_To_Target;
		this.ptfListBoxRows.DragEnter += DirectlyMoveControlListBox_Enter;
		this.ptfListBoxRows.MouseDown += StorePointer;
		this.ptfListBoxRows.MouseMove += MovingOperation;
		this.ptfListBoxRows.FieldMenu.ItemClicked += contextMenuItems_Click;
		this.ptfListBoxRows.FieldMenu.Opening += moveMenu_OnOpening;
		this.ptfListBoxValues.DragDrop += MoveControllListBox_To_Target;
		this.ptfListBoxValues.DragEnter += DirectlyMoveControlListBox_Enter;
		this.ptfListBoxValues.MouseDown += StorePointer;
		this.ptfListBoxValues.MouseMove += MovingOperation;
		this.ptfListBoxValues.FieldMenu.ItemClicked += contextMenuItems_Click;
		this.ptfListBoxValues.FieldMenu.Opening += moveMenu_OnOpening;
		this.chkDeleteLayoutUpdate.CheckedChanged += OnCheckBoxChanged;
		this.btnUpdate.Click += btnUpdate_Click;
	}

	private void UnregisterEvents()
	{
		this.txtSearch.TextChanged -= txtSearch_TextChanged;
		this.ptfCheckListBox.ItemCheck -= ListItemCheck;
		this.ptfCheckListBox.MouseUp -= checkListBox_MouseUp;
		this.ptfCheckListBox.DragDrop -= MoveControllListBox_To_Target;
		this.ptfCheckListBox.DragEnter -= DirectlyMoveControlListBox_Enter;
		this.ptfCheckListBox.MouseDown -= StorePointer;
		this.ptfCheckListBox.MouseMove -= MovingOperation;
		this.ptfCheckListBox.MouseClick -= ptfCheckListBox_MouseClick;
		this.ptfListBoxFilters.DragDrop -= MoveControllListBox_To_Target;
		this.ptfListBoxFilters.DragEnter -= DirectlyMoveControlListBox_Enter;
		this.ptfListBoxFilters.MouseDown -= StorePointer;
		this.ptfListBoxFilters.MouseMove -= MovingOperation;
		this.ptfListBoxFilters.FieldMenu.ItemClicked -= contextMenuItems_Click;
		this.ptfListBoxFilters.FieldMenu.Opening -= moveMenu_OnOpening;
		this.ptfListBoxColumns.DragDrop -= MoveControllListBox_To_Target;
		this.ptfListBoxColumns.DragEnter -= DirectlyMoveControlListBox_Enter;
		this.ptfListBoxColumns.MouseDown -= StorePointer;
		this.ptfListBoxColumns.MouseMove -= MovingOperation;
		this.ptfListBoxColumns.FieldMenu.ItemClicked -= contextMenuItems_Click;
		this.ptfListBoxColumns.FieldMenu.Opening -= moveMenu_OnOpening;
		this.ptfListBoxRows.DragDrop -= MoveControllListBox_To_Target;
		this.ptfListBoxRows.DragEnter -= DirectlyMoveControlListBox_Enter;
		this.ptfListBoxRows.MouseDown -= StorePointer;
		this.ptfListBoxRows.MouseMove -= MovingOperation;
		this.ptfListBoxRows.FieldMenu.ItemClicked -= contextMenuItems_Click;
		this.ptfListBoxRows.FieldMenu.Opening -= moveMenu_OnOpening;
		this.ptfListBoxValues.DragDrop -= MoveControllListBox_To_Target;
		this.ptfListBoxValues.DragEnter -= DirectlyMoveControlListBox_Enter;
		this.ptfListBoxValues.MouseDown -= StorePointer;
		this.ptfListBoxValues.MouseMove -= MovingOperation;
		this.ptfListBoxValues.FieldMenu.ItemClicked -= contextMenuItems_Click;
		this.ptfListBoxValues.FieldMenu.Opening -= moveMenu_OnOpening;
		this.chkDeleteLayoutUpdate.CheckedChanged -= OnCheckBoxChanged;
		this.btnUpdate.Click -= btnUpdate_Click;
	}

	/// <summary>
	/// Filter state comes from PivotTableHelper applied to the live pivot field, not from the list
	/// item.
	/// </summary>
	private bool IsFiltered(int fieldIndex)
	{
		return PivotTableHelper.IsFiltered(this._pivotTable.PivotFields[fieldIndex]);
	}

	/// <summary>
	/// Recomputes the glyph flag of every item in _fields. The loop bound is the pivot field count,
	/// so _fields must hold one item per pivot field, as LoadFields builds it.
	/// </summary>
	private void UpdateFilterStates(int fieldIndex, bool filtered = false)
	{
		for (int i = 0, len = this._pivotTable.PivotFields.Count; i < len; i++)
		{
			this._fields[i].HasFieldValueFilter = IsFiltered(this._fields[i].Index);
		}
	}

	// rebuilds the field check list and the four areas from the pivot table
	private void LoadFields(bool keepSelection = false)
	{
		// With keepSelection the check list's selection and scroll are restored afterwards;
		// otherwise both go to 0. SyncedItems is cleared before the lists, and a null pivot table
		// leaves every list empty.
		int selectedIndex = keepSelection ? this.ptfCheckListBox.SelectedIndex : 0;
		int topIndex = keepSelection ? this.ptfCheckListBox.TopIndex : 0;
		this.ptfCheckListBox.SyncedItems = null;
		this.ptfCheckListBox.Items.Clear();
		this.ptfListBoxFilters.Items.Clear();
		this.ptfListBoxColumns.Items.Clear();
		this.ptfListBoxRows.Items.Clear();
		this.ptfListBoxValues.Items.Clear();
		if (this._pivotTable != null)
		{
			List<CheckItem> fields = new List<CheckItem>();
			for (int i = 0, len = this._pivotTable.PivotFields.Count; i < len; i++)
			{
				IPivotField pivotField = this._pivotTable.PivotFields[i];
				CheckItem item = new CheckItem(pivotField);
				item.HasFieldValueFilter = IsFiltered(item.Index);
				// A field is checked when it has a non-hidden orientation or, through SetChecked
				// below, is used as a data field.
				item.Checked = pivotField.Orientation != PivotFieldOrientation.Hidden;
				fields.Add(item);
			}
			if (this._pivotTable.FieldListSortAscending)
			{
				// Sorting uses CheckItem's own comparison and affects only the check list; the
				// area lists keep the pivot table's order, which the index-based commands rely on.
				fields.Sort();
			}
			for (int i = 0, len = this._pivotTable.PageFields.Count; i < len; i++)
			{
				this.ptfListBoxFilters.Items.Add(new CheckItem(this._pivotTable.PageFields[i]));
			}
			for (int i = 0, len = this._pivotTable.ColumnFields.Count; i < len; i++)
			{
				IPivotField columnField = this._pivotTable.ColumnFields[i];
				this.ptfListBoxColumns.Items.Add(new CheckItem(columnField));
				// A negative index here is the summation values field, so its area becomes the one
				// UpdateShowSummationItem maintains.
				if (columnField.Index < 0)
				{
					this._addedPivotOrientation = PivotFieldOrientation.Column;
				}
			}
			for (int i = 0, len = this._pivotTable.RowFields.Count; i < len; i++)
			{
				IPivotField rowField = this._pivotTable.RowFields[i];
				this.ptfListBoxRows.Items.Add(new CheckItem(rowField));
				if (rowField.Index < 0)
				{
					this._addedPivotOrientation = PivotFieldOrientation.Row;
				}
			}
			for (int i = 0, len = this._pivotTable.DataFields.Count; i < len; i++)
			{
				IPivotField dataField = this._pivotTable.DataFields[i];
				this.ptfListBoxValues.Items.Add(new CheckItem(dataField));
				SetChecked(fields, dataField.Index, true);
			}
			// The list is filled before _fields and SyncedItems are assigned, and the summation
			// item is placed last, after the value items exist.
			DisplayListBox(fields);
			this.ptfCheckListBox.SyncedItems = this._fields = fields;
			this.ptfCheckListBox.SelectedIndex = selectedIndex;
			this.ptfCheckListBox.TopIndex = topIndex;
			UpdateShowSummationItem();
		}
	}

	/// <summary>
	/// Item i was just added, so SetItemChecked(i) targets it; callers run this with ItemCheck
	/// detached.
	/// </summary>
	private void DisplayListBox(List<CheckItem> fields)
	{
		this.ptfCheckListBox.Items.Clear();
		for (int i = 0, len = fields.Count; i < len; i++)
		{
			this.ptfCheckListBox.Items.Add(fields[i]);
			this.ptfCheckListBox.SetItemChecked(i, fields[i].Checked);
		}
	}

	/// <summary>
	/// Only the first item with the index is changed.
	/// </summary>
	private void SetChecked(List<CheckItem> fields, int fieldIndex, bool isChecked)
	{
		for (int i = 0, len = fields.Count; i < len; i++)
		{
			if (fields[i].Index == fieldIndex)
			{
				fields[i].Checked = isChecked;
				return;
			}
		}
	}

	/// <summary>
	/// A left click on the glyph of a non-calculated field opens a PivotFieldMenu. It is offset
	/// left by the menu's preferred width and the list's Left; for item X 0, width 200 and Left 3
	/// it opens at -203, beside the list. Tag holds the clicked item for OnSummaryClosed. Deferred
	/// mode, or a missing spread, opens nothing.
	/// </summary>
	private void ptfCheckListBox_MouseClick(object sender, MouseEventArgs e)
	{
		if (this._summaryListForm != null)
		{
			this._summaryListForm = null;
			return;
		}

		GlyphCheckedListBox ptfCheckListBox = sender as GlyphCheckedListBox;
		int nItem = ptfCheckListBox.IndexFromPoint(e.Location);
		if (nItem < 0)
			return;
		Rectangle rectItem = ptfCheckListBox.GetItemRectangle(nItem);

		if (this.chkDeleteLayoutUpdate.Checked || this._spread == null)
			return;

		if (nItem != -1 && nItem < ptfCheckListBox.Items.Count && e.Button == MouseButtons.Left)
		{
			if (ptfCheckListBox.HitTestGlyph(nItem, rectItem, e.Location))
			{
				IPivotField field = this._pivotTable.PivotFields[((CheckItem) this.ptfCheckListBox.Items[nItem]).Index];
				if (field.IsCalculated)
				{
					return;
				}
				PivotFieldMenu summaryListForm = new PivotFieldMenu(_spread.ActiveSheet, new IPivotField[] {field});

				summaryListForm.Closed += OnSummaryClosed;
				summaryListForm.Tag = this.ptfCheckListBox.Items[nItem];

				summaryListForm.Show(this.ptfCheckListBox, new Point(rectItem.Location.X - summaryListForm.PreferredSize.Width - this.ptfCheckListBox.Left, rectItem.Y), ToolStripDropDownDirection.BelowRight);
				summaryListForm.Focus();
				this._summaryListForm = summaryListForm;
			}
		}
	}

	/// <summary>
	/// A new menu is built per click, so its Closed handler is detached here. After an item click,
	/// the filter flag is recomputed from hidden items and pivot filters, and a change refreshes
	/// every item's flag. An AppClicked close keeps _summaryListForm set, so a dismissing click on
	/// the check list does not open another menu.
	/// </summary>
	private void OnSummaryClosed(object sender, ToolStripDropDownClosedEventArgs e)
	{
		PivotFieldMenu summaryForm = (PivotFieldMenu) sender;
		summaryForm.Closed -= OnSummaryClosed;

		if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
		{
			CheckItem field = (CheckItem) summaryForm.Tag;
			IPivotField sf = this._pivotTable.PivotFields[field.Index];
			bool checkState = sf.HiddenItems.Count > 0 || sf.PivotFilters.Count > 0;
			if (checkState != field.HasFieldValueFilter)
			{
				field.HasFieldValueFilter = checkState;
				UpdateFilterStates(field.Index, checkState);
			}
			this._summaryListForm = null;
			return;
		}
		if (e.CloseReason != ToolStripDropDownCloseReason.AppClicked)
		{
			this._summaryListForm = null;
		}
	}

	/// <summary>
	/// Update is enabled only while deferred. Turning deferral off reloads the lists from the pivot
	/// table, so unapplied list edits are replaced by the applied layout.
	/// </summary>
	private void OnCheckBoxChanged(object sender, EventArgs e)
	{
		this.btnUpdate.Enabled = (this.chkDeleteLayoutUpdate.CheckState == CheckState.Checked);
		if (!this.btnUpdate.Enabled)
		{
			this.UpdatePivotTable_Helper();
			FilterItem(this._searchText);
		}
	}

	// enables the context menu items of an area list box
	private void moveMenu_OnOpening(object sender, CancelEventArgs e)
	{
		// ItemToRemove is the item the menu opened on. Up and beginning need a non-first item,
		// down and end a non-last one. The summation item cannot go to filters or values.
		// FieldSettings is off for the summation item and in deferred mode; contextMenuItems_Click
		// looks the field up by list position in the pivot table's own lists.
		ContextMenuStrip menu = (ContextMenuStrip)sender;
		AreaListBox sourceBox = (AreaListBox)menu.SourceControl;
		int nIndex = sourceBox.ItemToRemove;
		CheckItem field = (CheckItem)sourceBox.Items[nIndex];
		ContextMenuStrip contextMenu = sourceBox.FieldMenu;
		int count = sourceBox.Items.Count;
		((ToolStripMenuItem)contextMenu.Items["MoveToBeginning"]).Enabled =
		((ToolStripMenuItem)contextMenu.Items["MoveUp"]).Enabled = count > 1 && sourceBox.ItemToRemove > 0;
		((ToolStripMenuItem)contextMenu.Items["MoveToEnd"]).Enabled =
			((ToolStripMenuItem)contextMenu.Items["MoveDown"]).Enabled = count > 1 && sourceBox.ItemToRemove < (count - 1);
		((ToolStripMenuItem)contextMenu.Items["MoveToReportFilter"]).Enabled = sourceBox != this.ptfListBoxFilters && field.Index != -2;
		((ToolStripMenuItem)contextMenu.Items["MoveToRowLabels"]).Enabled = sourceBox != this.ptfListBoxRows;
		((ToolStripMenuItem)contextMenu.Items["MoveToColumnLabels"]).Enabled = sourceBox != this.ptfListBoxColumns;
		((ToolStripMenuItem)contextMenu.Items["MoveToValues"]).Enabled = sourceBox != this.ptfListBoxValues && field.Index != -2;

		if (sourceBox == this.ptfListBoxValues)
		{
			ResourceManager rm = new ResourceManager(typeof(AreaListBox));
			((ToolStripMenuItem)contextMenu.Items["FieldSettings"]).Text = rm.GetString("ValueFieldSettings");
		}
		((ToolStripMenuItem)contextMenu.Items["FieldSettings"]).Enabled = field.Index != -2 && !this.chkDeleteLayoutUpdate.Checked;
	}

	/// <summary>
	/// _isUpdating stays set for the whole action, so item-check and state events raised by the
	/// commands are ignored until it is reset at the end.
	/// </summary>
	private void contextMenuItems_Click(object sender, ToolStripItemClickedEventArgs e)
	{
		if (this._isUpdating)
		{
			return;
		}
		AreaListBox sourceBox = (AreaListBox)((ContextMenuStrip)e.ClickedItem.Owner).SourceControl;
		int sourceListBoxIndex = sourceBox.ItemToRemove;
		CheckItem selectedField = (CheckItem)sourceBox.Items[sourceListBoxIndex];
		this._isUpdating = true;
		switch (e.ClickedItem.Name)
		{
			case "MoveUp":
				ChangeField(sourceBox, selectedField, sourceListBoxIndex - 1);
				break;
			case "MoveDown":
				// ChangeField removes before inserting, so index+1 moves one step down: with
				// [A,B,C], moving A leaves [B,C] and inserting at 1 gives [B,A,C].
				ChangeField(sourceBox, selectedField, sourceListBoxIndex + 1);
				break;
			case "MoveToBeginning":
				ChangeField(sourceBox, selectedField, 0);
				break;
			case "MoveToEnd":
				// Count-1 is not below the shortened count, so the item is appended; four items
				// with item 1 chosen gives index 3 against 3 remaining items.
				ChangeField(sourceBox, selectedField, sourceBox.Items.Count - 1);
				break;
			case "MoveToReportFilter":
				if (sourceBox == this.ptfListBoxFilters)
				{
					break;
				}
				MoveField(sourceBox, this.ptfListBoxFilters, selectedField);
				break;
			case "MoveToRowLabels":
				if (sourceBox == this.ptfListBoxRows)
				{
					break;
				}
				// The summation item's new area is recorded before the move, so
				// UpdateShowSummationItem works on the right list.
				if (selectedField.Index == -2)
				{
					this._addedPivotOrientation = PivotFieldOrientation.Row;
				}
				MoveField(sourceBox, this.ptfListBoxRows, selectedField);
				break;
			case "MoveToColumnLabels":
				if (sourceBox == this.ptfListBoxColumns)
				{
					break;
				}
				if (selectedField.Index == -2)
				{
					this._addedPivotOrientation = PivotFieldOrientation.Column;
				}
				MoveField(sourceBox, this.ptfListBoxColumns, selectedField);
				break;
			case "MoveToValues":
				MoveField(sourceBox, this.ptfListBoxValues, selectedField);
				break;
			case "RemoveField":
				if (RemoveField(sourceBox, selectedField, sourceListBoxIndex) && sourceBox.Items.Count == 0)
				{
					this.chkDeleteLayoutUpdate.Focus();
				}
				break;
			case "FieldSettings":
				{
					// Value settings use the data field at the same position; label settings take
					// the field from the pivot table list matching the item's orientation. An OK
					// reloads the lists.
					if (sourceBox == this.ptfListBoxValues)
					{
						Form PivotFieldSettingsForm = BuiltInDialogs.PivotValueFieldSettings(this._spread, _pivotTable.DataFields[sourceListBoxIndex], true);
						DialogResult result = PivotFieldSettingsForm.ShowDialog();
						if (result == DialogResult.OK)
						{
							this.UpdatePivotTable_Helper();
						}
					}
					else
					{
						IPivotField field = null;
						switch (selectedField.Orientation)
						{
							case PivotFieldOrientation.Column:
								field = this._pivotTable.ColumnFields[sourceListBoxIndex];
								break;
							case PivotFieldOrientation.Row:
								field = this._pivotTable.RowFields[sourceListBoxIndex];
								break;
							case PivotFieldOrientation.Page:
								field = this._pivotTable.PageFields[sourceListBoxIndex];
								break;
						}
						Form PivotFieldSettingsForm = BuiltInDialogs.PivotFieldSettings(this._spread, field);
						DialogResult result = PivotFieldSettingsForm.ShowDialog();
						if (result == DialogResult.OK)
						{
							this.UpdatePivotTable_Helper();
						}
					}
				}
				break;
		}
		this._isUpdating = false;
	}

	// context menu of the field check list: adds the field to the chosen area
	private void checklb_move_contextMenu_Click(object sender, ToolStripItemClickedEventArgs e)
	{
		// PressedIndex is the check list row the right click was on, and the menu is closed before
		// acting. In deferred mode an already-checked field is ignored. Label areas reject a field
		// already there, while values accepts repeats.
		int nIndex = this.ptfCheckListBox.PressedIndex;
		CheckItem field = (CheckItem)this.ptfCheckListBox.Items[nIndex];
		((ContextMenuStrip)sender).Close();

		if (this._isUpdating || (this.chkDeleteLayoutUpdate.Checked && this.ptfCheckListBox.GetItemCheckState(nIndex) == CheckState.Checked))
		{
			return;
		}
		this._isUpdating = true;
		ListBox targetListBox = null;
		switch (e.ClickedItem.Name)
		{
			case "Filters":
				targetListBox = this.ptfListBoxFilters;
				break;
			case "Rows":
				targetListBox = this.ptfListBoxRows;
				break;
			case "Columns":
				targetListBox = this.ptfListBoxColumns;
				break;
			case "Values":
				targetListBox = this.ptfListBoxValues;
				break;
		}
		if (targetListBox != null &&
			(targetListBox == this.ptfListBoxValues || !HasField(targetListBox, field)))
		{
			AddField(this.ptfCheckListBox, targetListBox, field);
		}

		this._isUpdating = false;
	}

	/// <summary>
	/// Returns the insertion index for a drop at the given client point.
	/// </summary>
	private int StartLocationDrag(ListBox listBox, Point point)
	{
		// Top half of an item inserts before it, bottom half after. For item 2 at Y 34..51 with
		// height 17, Y 45 is at or past 34+8=42, so the result is 3. A point on no item gives
		// Count (append). A point mapped to an item but outside its rectangle gives 0 at or above
		// the top, or Count below the last item.
		int testValue = listBox.IndexFromPoint(point);
		if (testValue >= 0 && testValue < listBox.Items.Count)
		{
			Rectangle detectRange = listBox.GetItemRectangle(testValue);
			if (!detectRange.Contains(point))
			{
				if (point.Y <= 0)
				{
					testValue = 0;
				}
				else if (point.Y >= listBox.GetItemRectangle(listBox.Items.Count - 1).Bottom)
				{
					testValue = listBox.Items.Count;
				}
			}
			else if (point.Y >= detectRange.Y + detectRange.Height / 2)
			{
				testValue++;
			}
		}
		else
		{
			testValue = listBox.Items.Count;
		}
		return testValue;
	}

	/// <summary>
	/// A drag starts only with the left button held, movement past either threshold, and the
	/// pointer over an item; the drag data is the item's index as a boxed int. Area lists show the
	/// spread's drag cursor while over an item.
	/// </summary>
	private void MovingOperation(object sender, MouseEventArgs e)
	{
		ListBox dragSourceListBox = sender as ListBox;

		int xDiff = e.Location.X - _startPoint.X;
		int yDiff = e.Location.Y - _startPoint.Y;
		int testValue = dragSourceListBox.IndexFromPoint(e.Location);

		if (testValue >= 0 && testValue < dragSourceListBox.Items.Count)
		{
			Rectangle detectRange = dragSourceListBox.GetItemRectangle(testValue);
			if (e.Button == MouseButtons.Left && (Math.Abs(xDiff) > GetSystemMetrics(MINDRAGX) || Math.Abs(yDiff) > GetSystemMetrics(MINDRAGY)))
			{
				if (detectRange.Contains(e.Location))
				{
					this._draggingSource = dragSourceListBox;
					dragSourceListBox.DoDragDrop(testValue, DragDropEffects.Move);
				}
			}
			if (dragSourceListBox != this.ptfCheckListBox)
			{
				Cursor.Current = detectRange.Contains(e.Location) ? SpreadResources.CursorLoader.GetDragCursor(this._spread) : System.Windows.Forms.Cursors.Default;
			}
		}
	}

	/// <summary>
	/// sender is the drop target and index is the position in _draggingSource. Same list means
	/// reorder, target check list means remove, source check list means add, and anything else is a
	/// move between areas. The finally block resets the guard, the drag source and the cursor on
	/// every path.
	/// </summary>
	private void MoveControllListBox_To_Target(object sender, DragEventArgs e)
	{
		if (this._isUpdating)
		{
			return;
		}
		try
		{
			this._isUpdating = true;
			ListBox sourceBox = (ListBox) sender;
			int index = (int) e.Data.GetData(typeof(int));
			int targetListBoxIndex = this.StartLocationDrag(sourceBox, sourceBox.PointToClient(new Point(e.X, e.Y)));

			bool isInnerMove = this._draggingSource == sourceBox;
			if (isInnerMove)
			{
				// A drop inside the check list, or back onto the item's own position, does
				// nothing.
				if (sourceBox == this.ptfCheckListBox || index == targetListBoxIndex)
				{
					this._draggingSource = null;
					return;
				}
			}

			CheckItem selectedField = this._draggingSource.Items[index] as CheckItem;

			PivotFieldOrientation destinationOrientation = this.GetOrientationFromListBox(sourceBox);

			if (selectedField.Index == -2 && destinationOrientation != PivotFieldOrientation.Hidden)
			{
				if (destinationOrientation == PivotFieldOrientation.Row ||
					destinationOrientation == PivotFieldOrientation.Column)
				{
					this._addedPivotOrientation = destinationOrientation;
				}
			}

			// reorder inside the same list box
			if (isInnerMove)
			{
				if (this._draggingSource.Items.Count == 1)
				{
					this._draggingSource = null;
					return;
				}
				// The target was measured before removal, so moving downward subtracts one. With
				// [A,B,C], dragging A to below B gives target 2, then 1, and inserting into [B,C]
				// gives [B,A,C].
				ChangeField((ListBox) sender, selectedField, targetListBoxIndex > index ? targetListBoxIndex - 1 : targetListBoxIndex);
				return;
			}

			// area -> field check list
			if (sourceBox == this.ptfCheckListBox)
			{
				RemoveField(this._draggingSource, selectedField, index);
				return;
			}

			// field check list -> area
			if (this._draggingSource == this.ptfCheckListBox)
			{
				AddField(this._draggingSource, sourceBox, selectedField, targetListBoxIndex);
				return;
			}

			MoveField(this._draggingSource, sourceBox, selectedField, targetListBoxIndex);
		}
		finally
		{
			this._isUpdating = false;
			this._draggingSource = null;
			Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
	}

	/// <summary>
	/// Accepts drags whose data is an int, as MovingOperation supplies; anything else shows no drop
	/// effect.
	/// </summary>
	private void DirectlyMoveControlListBox_Enter(object sender, DragEventArgs e)
	{
		if (e.Data.GetDataPresent(typeof(int)))
		{
			e.Effect = DragDropEffects.Move;
		}
		else
		{
			e.Effect = DragDropEffects.None;
		}
	}

	private void StorePointer(object sender, MouseEventArgs e)
	{
		_startPoint = e.Location;
	}

	/// <summary>
	/// Checking sends calculated or numeric fields to values and others to rows; a refused add
	/// restores the old check state. Unchecking removes the field from every area, including all
	/// its value entries. In live mode it then applies through btnUpdate_Click and reloads with the
	/// selection kept.
	/// </summary>
	private void ListItemCheck(Object sender, ItemCheckEventArgs e)
	{
		if (this._isUpdating)
		{
			return;
		}
		this._isUpdating = true;

		CheckItem item = (CheckItem) this.ptfCheckListBox.Items[e.Index];

		if (e.NewValue == CheckState.Checked)
		{
			bool isTargetData = _pivotTable.PivotFields[item.Index].IsCalculated ||
								_pivotTable.PivotFields[item.Index].DataType == PivotFieldDataType.Number;
			if (!AddField(this.ptfCheckListBox, isTargetData ? this.ptfListBoxValues : this.ptfListBoxRows, item))
			{
				e.NewValue = e.CurrentValue;
			}
		}
		else if (e.NewValue == CheckState.Unchecked)
		{
			RemoveFieldInOtherOrientation(item);
			RemoveFieldInPivotFieldValues(item.Index);
			UpdateShowSummationItem();
			UpdateCheckBox(item.Index);
			if (!this.chkDeleteLayoutUpdate.Checked)
			{
				// btnUpdate_Click returns at once while _isUpdating is true, so the flag is
				// cleared before calling it.
				this._isUpdating = false;

				this.btnUpdate_Click(null, EventArgs.Empty);
				this.UpdatePivotTable_Helper(true);
			}
			FilterItem(this._searchText);
		}

		this._isUpdating = false;
	}

	// shows the context menu of the field check list on right click
	private void checkListBox_MouseUp(object sender, MouseEventArgs e)
	{
		// A right click opens the menu only if a row was pressed. The menu is built on first use
		// and reused. Its item names, Filters, Rows, Columns and Values, are what
		// checklb_move_contextMenu_Click switches on, and the icons are read from manifest
		// resource streams.
		int nItemTargeted = this.ptfCheckListBox.PressedIndex;
		if (nItemTargeted == -1 || e.Button != MouseButtons.Right)
			return;

		if (this.ptfCheckListBox.ContextMenuStrip == null)
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(GlyphCheckedListBox));
			ContextMenuStrip menu = new ContextMenuStrip();
			if (this._spread != null)
			{
				menu.Renderer = this._spread.ActiveSkin.ContextMenuRenderer;
			}

			void AddMenuItem(string textKey, string iconResource, string name)
			{
				Image icon = new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream(iconResource));
				ToolStripMenuItem menuItem = new ToolStripMenuItem(resources.GetString(textKey), icon);
				menuItem.Name = name;
				menu.Items.Add(menuItem);
			}

			AddMenuItem("ContextMenu.AddToReportFilter", "FarPoint.Win.Spread.SpreadResources.PivotTable.ReportFilter.ico", "Filters");
			AddMenuItem("ContextMenu.AddToRowLabels", "FarPoint.Win.Spread.SpreadResources.PivotTable.ColumnLabels.ico", "Rows");
			AddMenuItem("ContextMenu.AddToColumnLabels", "FarPoint.Win.Spread.SpreadResources.PivotTable.RowLabels.ico", "Columns");
			AddMenuItem("ContextMenu.AddToValues", "FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico", "Values");

			this.ptfCheckListBox.ContextMenuStrip = menu;
			this.ptfCheckListBox.ContextMenuStrip.ItemClicked += checklb_move_contextMenu_Click;
		}
		this.ptfCheckListBox.ContextMenuStrip.Show(this.ptfCheckListBox, e.X, e.Y);
	}

	/// <summary>
	/// Any list other than the four areas, including the check list, maps to Hidden, which the drop
	/// handler uses for the check list.
	/// </summary>
	private PivotFieldOrientation GetOrientationFromListBox(ListBox listBox)
	{
		if (listBox == this.ptfListBoxRows)
		{
			return PivotFieldOrientation.Row;
		}
		if (listBox == this.ptfListBoxColumns)
		{
			return PivotFieldOrientation.Column;
		}
		if (listBox == this.ptfListBoxFilters)
		{
			return PivotFieldOrientation.Page;
		}
		if (listBox == this.ptfListBoxValues)
		{
			return PivotFieldOrientation.Data;
		}
		return PivotFieldOrientation.Hidden;
	}

	// returns the item of the list box with the given pivot field index
	private CheckItem GetPivotTableField(ListBox lb, int index)
	{
		// Matches by pivot field index and returns the first such item, or null.
		IEnumerable<CheckItem> pivotField = lb.Items.Cast<CheckItem>().Where(p => p.Index == index);
		if (pivotField.Count() > 0)
		{
			return pivotField.First();
		}
		return null;
	}

	// returns the item of the list box with the given text
	private CheckItem FindPivotFieldFromLb(ListBox listBox, string text)
	{
		// Value items are matched by caption because one field can appear several times in values;
		// MakeUniqueCaption keeps those captions distinct.
		IEnumerable<CheckItem> pf = listBox.Items.Cast<CheckItem>().Where(p => p.Name == text);
		if (pf.Count() > 0)
		{
			return pf.First();
		}
		return null;
	}

	private string GetSummarizeByNumber(IPivotTable pt, int index, ConsolidationFunction consolfunc)
	{
		// The function name acts as a format string with the field name inserted, and the result
		// is made unique among the value captions.
		string consolidation = string.Format(PivotTableHelper.GetFunctionName(consolfunc), pt.PivotFields[index].Name);
		return MakeUniqueCaption(consolidation);
	}

	/// <summary>
	/// Sets the orientation of the item and updates its caption and data settings.
	/// </summary>
	private void SetFieldSource(CheckItem field, PivotFieldOrientation orientation)
	{
		// Label areas take the pivot field's name, while the summation item keeps its caption.
		// Data takes Sum for calculated fields and the helper's automatic function otherwise, a
		// unique caption, that function's default number format, and BaseField -1. CanMoveField
		// keeps the summation item out of Data.
		field.Orientation = orientation;
		if (orientation == PivotFieldOrientation.Row ||
			orientation == PivotFieldOrientation.Column ||
			orientation == PivotFieldOrientation.Page)
		{
			if (field.Index != -2)
			{
				IPivotField sourceField = this._pivotTable.PivotFields[field.Index];
				field.Name = sourceField.Name;
			}
		}
		else if (orientation == PivotFieldOrientation.Data)
		{
			IPivotField sourceField = this._pivotTable.PivotFields[field.Index];
			ConsolidationFunction function = sourceField.IsCalculated ? ConsolidationFunction.Sum : ConsolidationFunction.Automatic;
			field.Function = function == ConsolidationFunction.Automatic ? PivotTableHelper.GetAutoConsolidationFunction(sourceField) : function;
			field.Name = GetSummarizeByNumber(this._pivotTable, field.Index, field.Function);
			field.NumFormat = PivotTableHelper.GetDefaultNumberFormat(this._spread.Workbook, sourceField, field.Function).FormatCode;
			field.BaseField = -1;
		}
	}

	/// <summary>
	/// Appends 2, 3 and so on until no value item has the caption: if "X" exists the result is
	/// "X2", and if that exists too, "X3". Only the values list is checked.
	/// </summary>
	internal string MakeUniqueCaption(string text)
	{
		int index = 1;
		string caption = text;
		while (this.ptfListBoxValues.Items.Cast<CheckItem>().Where(p => p.Name == caption).Count() > 0)
		{
			index++;
			caption = text + index;
		}

		return caption;
	}

	// true when the field is in any of the areas
	private bool IsFieldPlaced(int index)
	{
		if (HasField(this.ptfListBoxRows, index))
		{
			return true;
		}
		if (HasField(this.ptfListBoxColumns, index))
		{
			return true;
		}
		if (HasField(this.ptfListBoxFilters, index))
		{
			return true;
		}
		if (HasField(this.ptfListBoxValues, index))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Compares only Index, so the summation item matches -2.
	/// </summary>
	private bool HasField(ListBox listBox, int index)
	{
		for (int i = 0, len = listBox.Items.Count; i < len; i++)
		{
			CheckItem field = (CheckItem)listBox.Items[i];
			if (field.Index == index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reads the pivot table's applied layout, not the list boxes; any other orientation returns
	/// false.
	/// </summary>
	private bool HasFieldInOrientation(int fieldIndex, PivotFieldOrientation orientation)
	{
		IPivotFields pivotFields;
		switch (orientation)
		{
			case PivotFieldOrientation.Column:
				pivotFields = this._pivotTable.ColumnFields;
				break;
			case PivotFieldOrientation.Data:
				pivotFields = this._pivotTable.DataFields;
				break;
			case PivotFieldOrientation.Page:
				pivotFields = this._pivotTable.PageFields;
				break;
			case PivotFieldOrientation.Row:
				pivotFields = this._pivotTable.RowFields;
				break;
			default:
				return false;
		}
		for (int i = 0, len = pivotFields.Count; i < len; i++)
		{
			IPivotField pivotField = pivotFields[i];
			if (pivotField.Index == fieldIndex)
			{
				return true;
			}
		}

		return false;
	}

	// checks whether the list box holds an item with the same pivot field index
	private bool HasField(ListBox listBox, CheckItem pivotField)
	{
		foreach (CheckItem field in listBox.Items)
		{
			if (field.Index == pivotField.Index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Value items are found by caption and others by field index; nothing happens when no match is
	/// found.
	/// </summary>
	private void RemoveListBoxField(ListBox listBox, CheckItem field)
	{
		if (listBox == this.ptfListBoxValues)
		{
			CheckItem valueField = FindPivotFieldFromLb(listBox, field.Name);
			if (valueField != null)
			{
				this.ptfListBoxValues.Items.Remove(valueField);
			}
		}
		else
		{
			CheckItem listField = GetPivotTableField(listBox, field.Index);
			if (listField != null)
			{
				listBox.Items.Remove(listField);
			}
		}
	}

	// removes the field from the filter, column and row areas
	private void RemoveFieldInOtherOrientation(CheckItem field)
	{
		// Only the label areas are cleared; value entries of the field stay.
		CheckItem found = GetPivotTableField(this.ptfListBoxFilters, field.Index);
		if (found != null)
		{
			this.ptfListBoxFilters.Items.Remove(found);
		}
		found = GetPivotTableField(this.ptfListBoxColumns, field.Index);
		if (found != null)
		{
			this.ptfListBoxColumns.Items.Remove(found);
		}
		found = GetPivotTableField(this.ptfListBoxRows, field.Index);
		if (found != null)
		{
			this.ptfListBoxRows.Items.Remove(found);
		}
	}

	private void RemoveFieldInPivotFieldValues(int fieldIndex)
	{
		// Walks backwards so RemoveAt does not shift items not yet visited.
		for (int i = this.ptfListBoxValues.Items.Count - 1; i >= 0; i--)
		{
			if (((CheckItem)this.ptfListBoxValues.Items[i]).Index == fieldIndex)
			{
				this.ptfListBoxValues.Items.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Each visible item takes the Checked value of the _fields entry with the same index.
	/// </summary>
	private void RefreshListBoxItemCheckStatus()
	{
		if (_fields == null)
		{
			return;
		}
		for (int i = 0, len = this.ptfCheckListBox.Items.Count; i < len; i++)
		{
			CheckItem field = (CheckItem) this.ptfCheckListBox.Items[i];
			for (int j = 0; j < _fields.Count; j++)
			{
				CheckItem src = this._fields[j];
				if (src.Index == field.Index)
				{
					this.ptfCheckListBox.SetItemChecked(i, src.Checked);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Assigning raises CheckedChanged, so turning deferral off while handlers are attached reloads
	/// the lists through OnCheckBoxChanged.
	/// </summary>
	internal bool DeferLayoutUpdate
	{
		get { return this.chkDeleteLayoutUpdate.Checked; }
		set { this.chkDeleteLayoutUpdate.Checked = value; }
	}

	/// <summary>
	/// Each time the control becomes visible, deferral is switched off with the handler detached
	/// around the assignment, so no reload runs.
	/// </summary>
	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		if (Visible)
		{
			this.chkDeleteLayoutUpdate.CheckedChanged -= OnCheckBoxChanged;
			this.chkDeleteLayoutUpdate.Checked = false;
			this.chkDeleteLayoutUpdate.CheckedChanged += OnCheckBoxChanged;
		}
	}

	/// <summary>
	/// Entry point for a pivot table. It clears the search, stores the table and takes the
	/// summation area from DataOnRows, so pivotTable must be non-null. It then attaches the spread
	/// and loads fields before handlers are attached, so none of that loading reaches them.
	/// </summary>
	internal void SetPivotTable(RalraNo ralraNo, IPivotTable pivotTable)
	{
		UnregisterEvents();
		this.labelNoMatches.Visible = false;
		this.ptfCheckListBox.Visible = true;
		this._searchText = null;
		this.txtSearch.InnerTextBox.ResetText();
		this._pivotTable = pivotTable;
		this._addedPivotOrientation = (this._pivotTable.DataOnRows ? PivotFieldOrientation.Row : PivotFieldOrientation.Column);
		this.AttachSpread(ralraNo);
		LoadFields(false);
		RegisterEvents();
	}

	// sets the same item height on all list boxes
	private void InitializeSettings()
	{
		// Every list gets the height of the text "Yy" or 17 pixels scaled by DPI, whichever is
		// larger; at 144 DPI, 17*1.5=25.5 rounds away from zero to 26. Text is measured with GDI+
		// or GDI to match the check list's rendering mode.
		using (Graphics graphics = this.ptfListBoxRows.CreateGraphics())
		{
			SizeF sizeF = (ptfCheckListBox.UseCompatibleTextRendering)
				? graphics.MeasureString("Yy", this.Font)
				: TextRenderer.MeasureText(graphics, "Yy", this.Font);
			int itemHeight = (int) Math.Round(Math.Max(sizeF.Height, 17.0f * graphics.DpiX / 96.0f), MidpointRounding.AwayFromZero);
			this.ptfCheckListBox.ItemHeight = this.ptfListBoxRows.ItemHeight = this.ptfListBoxColumns.ItemHeight = this.ptfListBoxFilters.ItemHeight = this.ptfListBoxValues.ItemHeight = itemHeight;
		}
	}

	private void btnUpdate_Click(object sender, EventArgs e)
	{
		if (this._isUpdating) return;

		// With pivot formulas, the lists are checked before applying. A field repeated in values,
		// tracked in a BitArray indexed by field index, or a value field also in a label area
		// shows a warning and sends nothing.
		if (this._pivotTable.PivotFormulas.Count > 0)
		{
			BitArray hasAddField = new BitArray(this._pivotTable.PivotFields.Count);
			int nCount = this.ptfListBoxValues.Items.Count;
			if (nCount > 0)
			{
				for (int i = 0; i < nCount; i++)
				{
					CheckItem field = (CheckItem) this.ptfListBoxValues.Items[i];
					if (hasAddField.Get(field.Index))
					{
						ResourceManager errMessages = new ResourceManager(typeof(PivotTableFieldsControl));
						MessageBox.Show(errMessages.GetString("PivotTable.ErrorMovePivotFieldCalculatedToDataMultipleDataField"), this._spread.MessageBoxCaption,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
					hasAddField.Set(field.Index, true);
				}

				for (int i = 0; i < nCount; i++)
				{
					CheckItem dataField = (CheckItem)this.ptfListBoxValues.Items[i];

					if (HasField(this.ptfListBoxRows, dataField.Index) || HasField(this.ptfListBoxColumns, dataField.Index) || HasField(this.ptfListBoxFilters, dataField.Index))
					{
						ResourceManager errMessages = new ResourceManager(typeof(PivotTableFieldsControl));
						MessageBox.Show(errMessages.GetString("PivotTable.ErrorMovePivotFieldCalculatedToData"), this._spread.MessageBoxCaption,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}
			}
		}

		this._isUpdating = true;

		// Rows, columns and filters are sent as (field index, orientation) pairs in list order, so
		// rows [A(0), summation] becomes (0,Row),(-2,Row). Value items are sent as pivot data
		// fields with their number formats, all in one UpdateFields command.
		List<Tuple<int, PivotFieldOrientation>> fields = new List<Tuple<int, PivotFieldOrientation>>();
		for (int i = 0, len = this.ptfListBoxRows.Items.Count; i < len; i++)
		{
			CheckItem field = (CheckItem)this.ptfListBoxRows.Items[i];

			fields.Add(new Tuple<int, PivotFieldOrientation>(field.Index, PivotFieldOrientation.Row));
		}
		for (int i = 0, len = this.ptfListBoxColumns.Items.Count; i < len; i++)
		{
			CheckItem field = (CheckItem)this.ptfListBoxColumns.Items[i];

			fields.Add(new Tuple<int, PivotFieldOrientation>(field.Index, PivotFieldOrientation.Column));
		}
		for (int i = 0, len = this.ptfListBoxFilters.Items.Count; i < len; i++)
		{
			CheckItem field = (CheckItem)this.ptfListBoxFilters.Items[i];

			fields.Add(new Tuple<int, PivotFieldOrientation>(field.Index, PivotFieldOrientation.Page));
		}
		List<Tuple<PivotDataField, string>> dataFields = new List<Tuple<PivotDataField, string>>();
		for (int i = 0, len = this.ptfListBoxValues.Items.Count; i < len; i++)
		{
			CheckItem dataField = (CheckItem)this.ptfListBoxValues.Items[i];

			dataFields.Add(new Tuple<PivotDataField, string>(dataField.GetPivotDataField(), dataField.NumFormat));
		}
		Command cmd = PivotTableCommand.UpdateFields(this._pivotTable, fields.ToArray(), dataFields.ToArray());

		this._spread.UndoManager.Execute(cmd);
		this._isUpdating = false;
	}

	/// <summary>
	/// Labels and icons are set at load time, and the icon size is 16 scaled by DPI; a scale of
	/// 1.25 gives 20.
	/// </summary>
	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		LoadResources();
	}

	internal void SetTitleVisible(bool visible = true)
	{
		this.lblPivotTableFields.Visible = visible;
	}

	private void LoadResources()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(PivotTableFieldsControl));
		int iconSize = (int)Math.Round(16f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
		this.pbColumns.BackgroundImage = EditorState.LoadBitmapFromAssembly(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.ColumnLabels.ico", iconSize);
		this.pbRows.BackgroundImage = EditorState.LoadBitmapFromAssembly(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.RowLabels.ico", iconSize);
		this.pbFilters.BackgroundImage = EditorState.LoadBitmapFromAssembly(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.ReportFilter.ico", iconSize);
		this.pbValues.BackgroundImage = EditorState.LoadBitmapFromAssembly(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico", iconSize);
		this.lblColumns.Text = resources.GetString("Columns");
		this.lblRows.Text = resources.GetString("Rows");
		this.lblValues.Text = resources.GetString("Values");
		this.lblFilters.Text = resources.GetString("Filters");
		this.lblPivotTableFields.Text = resources.GetString("PivotTableFields");
		this.lblFieldsToReport.Text = resources.GetString("FieldsToReport");
		this.lblDragFields.Text = resources.GetString("DragFields");
		this.chkDeleteLayoutUpdate.Text = resources.GetString("DeleteLayoutUpdate");
		this.btnUpdate.Text = resources.GetString("Update");
		this.labelNoMatches.Text = resources.GetString("PivotTable.NoMatches");
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		// Detaching StateChanged stops the workbook's UIManager from calling back into a disposed
		// control.
		if (this._spread != null && this._spread.Workbook.WorkbookSet.UIManager != null)
		{
			this._spread.Workbook.WorkbookSet.UIManager.StateChanged -= OnStateChanged;
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// The top split panel holds the title, search box and check list; labelNoMatches shares the
	/// check list's cell and replaces it when a search finds nothing. The bottom panel is a
	/// two-column grid of area headers and area lists, with the defer checkbox and the initially
	/// disabled Update button at the bottom.
	/// </summary>
	private void InitializeComponent()
	{
		this.labelNoMatches = new Label();
		this.splitContainer1 = new SplitContainer();
		this.tblMain = new TableLayoutPanel();
		this.tblMain1 = new TableLayoutPanel();
		this.tblButtons = new TableLayoutPanel();
		this.lblPivotTableFields = new Label();
		this.lblFieldsToReport = new Label();
		this.btnUpdate = new Button();
		this.txtSearch = new SearchTextBox();
		this.ptfCheckListBox = new GlyphCheckedListBox();
		this.lblSplitLine = new UnderlinedLabel();
		this.lblDragFields = new Label();
		this.tblLabel = new TableLayoutPanel();
		this.pbFilters = new PictureBox();
		this.lblFilters = new Label();
		this.tblColumns = new TableLayoutPanel();
		this.pbColumns = new PictureBox();
		this.lblColumns = new Label();
		this.ptfListBoxFilters = new AreaListBox();
		this.ptfListBoxColumns = new AreaListBox();
		this.tblRows = new TableLayoutPanel();
		this.pbRows = new PictureBox();
		this.lblRows = new Label();
		this.tblValues = new TableLayoutPanel();
		this.pbValues = new PictureBox();
		this.lblValues = new Label();
		this.ptfListBoxRows = new AreaListBox();
		this.ptfListBoxValues = new AreaListBox();
		this.chkDeleteLayoutUpdate = new CheckBox();
		this.splitContainer1.SuspendLayout();
		this.tblMain1.SuspendLayout();
		this.tblMain.SuspendLayout();
		this.tblLabel.SuspendLayout();
		this.tblButtons.SuspendLayout();
		((ISupportInitialize)(this.pbFilters)).BeginInit();
		this.tblColumns.SuspendLayout();
		((ISupportInitialize)(this.pbColumns)).BeginInit();
		this.tblRows.SuspendLayout();
		((ISupportInitialize)(this.pbRows)).BeginInit();
		this.tblValues.SuspendLayout();
		((ISupportInitialize)(this.pbValues)).BeginInit();
		this.SuspendLayout();

		this.labelNoMatches.AutoSize = true;
		this.labelNoMatches.TextAlign = ContentAlignment.MiddleCenter;
		this.labelNoMatches.Visible = false;
		this.labelNoMatches.Dock = DockStyle.Fill;
		this.labelNoMatches.BackColor = System.Drawing.Color.White;
		this.labelNoMatches.BorderStyle = BorderStyle.FixedSingle;
		this.labelNoMatches.Margin = new Padding(3, 3, 3, 9);
		this.labelNoMatches.TabIndex = 5;

		this.splitContainer1.Dock = DockStyle.Fill;
		this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
		this.splitContainer1.Panel1.Controls.Add(this.tblMain1);
		this.splitContainer1.Panel2.Controls.Add(this.tblMain);
		this.splitContainer1.TabStop = false;
		this.splitContainer1.Size = new Size(320, 640);
		this.splitContainer1.Panel1MinSize = 64;
		this.splitContainer1.Panel2MinSize = 160;
		this.splitContainer1.SplitterDistance = 300;
		//
		// tblMain1 - field check list
		//
		this.tblMain1.AutoSize = true;
		this.tblMain1.ColumnCount = 1;
		this.tblMain1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tblMain1.Controls.Add(this.lblPivotTableFields, 0, 0);
		this.tblMain1.Controls.Add(this.lblFieldsToReport, 0, 1);
		this.tblMain1.Controls.Add(this.txtSearch, 0, 2);
		this.tblMain1.Controls.Add(this.ptfCheckListBox, 0, 3);
		this.tblMain1.Controls.Add(this.labelNoMatches, 0, 3);
		this.tblMain1.Controls.Add(this.lblSplitLine, 0, 4);
		this.tblMain1.Dock = DockStyle.Fill;
		this.tblMain1.Location = new Point(0, 0);
		this.tblMain1.Margin = new Padding(10);
		this.tblMain1.Name = "tblMain1";

		this.tblMain1.RowCount = 5;
		this.tblMain1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		this.tblMain1.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
		this.tblMain1.Size = new Size(320, 320);
		this.tblMain1.TabIndex = 1;
		//
		// tblMain - drag and drop areas
		//
		this.tblMain.AutoSize = true;
		this.tblMain.ColumnCount = 2;
		this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		this.tblMain.Controls.Add(this.lblDragFields, 0, 0);
		this.tblMain.Controls.Add(this.tblLabel, 0, 1);
		this.tblMain.Controls.Add(this.tblColumns, 1, 1);
		this.tblMain.Controls.Add(this.ptfListBoxFilters, 0, 2);
		this.tblMain.Controls.Add(this.ptfListBoxColumns, 1, 2);
		this.tblMain.Controls.Add(this.tblRows, 0, 3);
		this.tblMain.Controls.Add(this.tblValues, 1, 3);
		this.tblMain.Controls.Add(this.ptfListBoxRows, 0, 4);
		this.tblMain.Controls.Add(this.ptfListBoxValues, 1, 4);
		this.tblMain.Controls.Add(this.tblButtons, 0, 5);
		this.tblMain.Dock = DockStyle.Fill;
		this.tblMain.Location = new Point(0, 0);
		this.tblMain.Margin = new Padding(10);
		this.tblMain.Name = "tblMain";
		this.tblMain.RowCount = 6;
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.Size = new Size(320, 320);
		this.tblMain.TabIndex = 7;
		//
		// lblPivotTableFields 
		//
		this.lblPivotTableFields.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
		this.lblPivotTableFields.Name = "lblPivotTableFields";
		this.lblPivotTableFields.Padding = new Padding(0, 3, 3, 3);
		this.lblPivotTableFields.Margin = new Padding(0, 3, 3, 3);
		this.lblPivotTableFields.Size = new Size(320, 20);
		this.lblPivotTableFields.TabIndex = 2;
		this.lblPivotTableFields.AutoSize = true;
		this.lblPivotTableFields.Dock = DockStyle.Left;
		this.lblPivotTableFields.TextAlign = ContentAlignment.MiddleLeft;
		this.lblPivotTableFields.Text = "PivotTable Fields";
		this.lblPivotTableFields.Visible = false;
		// 
		// lblFieldsToReport
		// 
		this.lblFieldsToReport.Name = "lblFieldsToReport";
		this.lblFieldsToReport.Padding = new Padding(0, 3, 3, 3);
		this.lblFieldsToReport.Margin = new Padding(0, 3, 3, 3);
		this.lblFieldsToReport.Size = new Size(160, 20);
		this.lblFieldsToReport.TabIndex = 3;
		this.lblFieldsToReport.Text = "Choose fields to add to report";
		this.lblFieldsToReport.TextAlign = ContentAlignment.MiddleLeft;
		this.lblFieldsToReport.Dock = DockStyle.Left;
		this.lblFieldsToReport.AutoSize = true;
		// 
		// txtSearch
		// 
		this.txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.txtSearch.Name = "txtSearch";
		this.txtSearch.Size = new Size(320, 22);
		this.txtSearch.TabIndex = 4;
		this.txtSearch.Margin = new Padding(3, 3, 3, 9);
		// 
		// ptfCheckListBox
		// 
		this.ptfCheckListBox.CheckOnClick = true;
		this.ptfCheckListBox.Dock = DockStyle.Fill;
		this.ptfCheckListBox.Name = "ptfCheckListBox";
		this.ptfCheckListBox.Size = new Size(160, 100);
		this.ptfCheckListBox.TabIndex = 4;
		this.ptfCheckListBox.IntegralHeight = false;
		this.ptfCheckListBox.AllowDrop = true;
		this.ptfCheckListBox.Margin = new Padding(3, 3, 3, 9);
		// 
		// lblSplitLine
		// 
		this.lblSplitLine.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
		this.lblSplitLine.Name = "lblSplitLine";
		this.lblSplitLine.Size = new Size(320, 1);
		this.lblSplitLine.TabIndex = 6;
		this.lblSplitLine.Dock = DockStyle.Bottom;
		this.lblSplitLine.TextAlign = ContentAlignment.MiddleLeft;
		this.lblSplitLine.Margin = new Padding(3, 0, 3, 0);
		this.lblSplitLine.Padding = new Padding(0);
		this.lblSplitLine.Enabled = false;
		// 
		// lblDragFields
		// 
		this.lblDragFields.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.tblMain.SetColumnSpan(this.lblDragFields, 2);
		this.lblDragFields.Name = "lblDragFields";
		this.lblDragFields.Padding = new Padding(0, 3, 3, 3);
		this.lblDragFields.Margin = new Padding(0, 3, 3, 9);
		this.lblDragFields.Size = new Size(300, 20);
		this.lblDragFields.TabIndex = 8;
		this.lblDragFields.Text = "Drag fields between areas below";
		this.lblDragFields.AutoSize = true;
		//
		// tblLabel - for filter
		//
		this.tblLabel.Dock = DockStyle.Top;
		this.tblLabel.AutoSize = true;
		this.tblLabel.ColumnCount = 2;
		this.tblLabel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblLabel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblLabel.Controls.Add(this.pbFilters, 0, 0);
		this.tblLabel.Controls.Add(this.lblFilters, 1, 0);
		this.tblLabel.Name = "tblFilters";
		this.tblLabel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblLabel.Size = new Size(160, 20);
		this.tblLabel.AutoSize = true;
		this.tblLabel.TabIndex = 9;
		this.tblLabel.Padding = new Padding(0);
		this.tblLabel.Margin = new Padding(0);
		// 
		// pbFilters
		// 
		this.pbFilters.Name = "pbFilters";
		this.pbFilters.Size = new Size(16, 16);
		this.pbFilters.TabStop = false;
		this.pbFilters.Anchor = AnchorStyles.Top | AnchorStyles.Left;
		this.pbFilters.Padding = new Padding(0);
		this.pbFilters.Margin = new Padding(0);
		this.pbFilters.BackgroundImageLayout = ImageLayout.Center;
		//
		// lblFilters
		//
		this.lblFilters.Name = "lblFilters";
		this.lblFilters.Size = new Size(160, 16);
		this.lblFilters.TabIndex = 10;
		this.lblFilters.Text = "Filters";
		this.lblFilters.TextAlign = ContentAlignment.MiddleLeft;
		this.lblFilters.Margin = new Padding(0);
		this.lblFilters.Dock = DockStyle.Left;
		this.lblFilters.AutoSize = true;
		//
		// ptfListBoxFilters - for filter
		//
		this.ptfListBoxFilters.Dock = DockStyle.Fill;
		this.ptfListBoxFilters.Name = "ptfListBoxFilters";
		this.ptfListBoxFilters.Size = new Size(160, 100);
		this.ptfListBoxFilters.TabIndex = 11;
		this.ptfListBoxFilters.AllowDrop = true;
		//
		// tblColumns - for Columns
		//
		this.tblColumns.Dock = DockStyle.Top;
		this.tblColumns.AutoSize = true;
		this.tblColumns.ColumnCount = 2;
		this.tblColumns.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblColumns.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblColumns.Controls.Add(this.pbColumns, 0, 0);
		this.tblColumns.Controls.Add(this.lblColumns, 1, 0);
		this.tblColumns.Name = "tblColumns";
		this.tblColumns.RowCount = 1;
		this.tblColumns.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblColumns.Size = new Size(160, 20);
		this.tblColumns.AutoSize = true;
		this.tblColumns.TabIndex = 12;
		this.tblColumns.Margin = new Padding(0);
		this.tblColumns.Padding = new Padding(0);
		// 
		// pbColumns
		// 
		this.pbColumns.Name = "pbColumns";
		this.pbColumns.Size = new Size(16, 16);
		this.pbColumns.TabStop = false;
		this.pbColumns.Anchor = AnchorStyles.Top | AnchorStyles.Left;
		this.pbColumns.Padding = new Padding(0);
		this.pbColumns.Margin = new Padding(0);
		this.pbColumns.BackgroundImageLayout = ImageLayout.Center;
		// 
		// lblColumns
		// 
		this.lblColumns.Name = "lblColumns";
		this.lblColumns.Size = new Size(160, 16);
		this.lblColumns.TabIndex = 13;
		this.lblColumns.Text = "Columns";
		this.lblColumns.TextAlign = ContentAlignment.MiddleLeft;
		this.lblColumns.Margin = new Padding(0);
		this.lblColumns.Dock = DockStyle.Left;
		this.lblColumns.AutoSize = true;
		// 
		// ptfListBoxColumns
		// 
		this.ptfListBoxColumns.Dock = DockStyle.Fill;
		this.ptfListBoxColumns.Name = "ptfListBoxColumns";
		this.ptfListBoxColumns.Size = new Size(160, 100);
		this.ptfListBoxColumns.TabIndex = 14;
		this.ptfListBoxColumns.AllowDrop = true;
		// 
		// tblRows
		// 
		this.tblRows.Dock = DockStyle.Top;
		this.tblRows.AutoSize = true;
		this.tblRows.ColumnCount = 2;
		this.tblRows.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblRows.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblRows.Controls.Add(this.pbRows, 0, 0);
		this.tblRows.Controls.Add(this.lblRows, 1, 0);
		this.tblRows.Name = "tblRows";
		this.tblRows.RowCount = 1;
		this.tblRows.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblRows.Size = new Size(160, 20);
		this.tblRows.TabIndex = 15;
		this.tblRows.Margin = new Padding(0);
		this.tblRows.Padding = new Padding(0);
		// 
		// pbRows
		// 
		this.pbRows.Name = "pbRows";
		this.pbRows.Size = new Size(16, 16);
		this.pbRows.TabStop = false;
		this.pbRows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this.pbRows.Padding = new Padding(0);
		this.pbRows.Margin = new Padding(0);
		this.pbRows.BackgroundImageLayout = ImageLayout.Center;
		//
		// lblRows
		//
		this.lblRows.Name = "lblRows";
		this.lblRows.Size = new Size(160, 16);
		this.lblRows.AutoSize = true;
		this.lblRows.TabIndex = 16;
		this.lblRows.Text = "Rows";
		this.lblRows.TextAlign = ContentAlignment.MiddleLeft;
		this.lblRows.Margin = new Padding(0);
		this.lblRows.Dock = DockStyle.Left;
		this.lblRows.AutoSize = true;
		// 
		// ptfListBoxRows
		// 
		this.ptfListBoxRows.Dock = DockStyle.Fill;
		this.ptfListBoxRows.Name = "ptfListBoxRows";
		this.ptfListBoxRows.Size = new Size(160, 100);
		this.ptfListBoxRows.TabIndex = 17;
		this.ptfListBoxRows.AllowDrop = true;
		// 
		// tblValues
		// 
		this.tblValues.Dock = DockStyle.Top;
		this.tblValues.AutoSize = true;
		this.tblValues.ColumnCount = 2;
		this.tblValues.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblValues.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblValues.Controls.Add(this.pbValues, 0, 0);
		this.tblValues.Controls.Add(this.lblValues, 1, 0);
		this.tblValues.Name = "tblValues";
		this.tblValues.RowCount = 1;
		this.tblValues.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblValues.AutoSize = true;
		this.tblValues.TabIndex = 18;
		this.tblValues.Margin = new Padding(0);
		this.tblValues.Padding = new Padding(0);
		// 
		// pbValues
		// 
		this.pbValues.Name = "pbValues";
		this.pbValues.Size = new Size(16, 16);
		this.pbValues.TabStop = false;
		this.pbValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this.pbValues.Padding = new Padding(0);
		this.pbValues.Margin = new Padding(0);
		this.pbValues.BackgroundImageLayout = ImageLayout.Center;
		// 
		// lblValues
		// 
		this.lblValues.Name = "lblValues";
		this.lblValues.Size = new Size(320, 16);
		this.lblValues.AutoSize = true;
		this.lblValues.TabIndex = 19;
		this.lblValues.Text = "Values";
		this.lblValues.TextAlign = ContentAlignment.MiddleLeft;
		this.lblValues.Margin = new Padding(0);
		this.lblValues.Dock = DockStyle.Left;
		this.lblValues.AutoSize = true;
		// 
		// ptfListBoxValues
		// 
		this.ptfListBoxValues.Dock = DockStyle.Fill;
		this.ptfListBoxValues.Name = "ptfListBoxValues";
		this.ptfListBoxValues.Size = new Size(160, 100);
		this.ptfListBoxValues.TabIndex = 20;
		this.ptfListBoxValues.AllowDrop = true;
		// 
		// tblButtons
		// 
		this.tblMain.SetColumnSpan(this.tblButtons, 2);
		this.tblButtons.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.tblButtons.ColumnCount = 2;
		this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblButtons.Controls.Add(this.chkDeleteLayoutUpdate, 0, 0);
		this.tblButtons.Controls.Add(this.btnUpdate, 1, 0);
		this.tblButtons.Name = "tblButtons";
		this.tblButtons.RowCount = 1;
		this.tblButtons.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblButtons.Size = new Size(160, 20);
		this.tblButtons.AutoSize = true;
		this.tblButtons.TabIndex = 21;
		this.tblButtons.Margin = new Padding(0);
		this.tblButtons.Padding = new Padding(0);
		// 
		// chkDeleteLayoutUpdate
		// 
		this.chkDeleteLayoutUpdate.AutoSize = true;
		this.chkDeleteLayoutUpdate.Margin = new Padding(3, 9, 3, 3);
		this.chkDeleteLayoutUpdate.TabIndex = 22;
		this.chkDeleteLayoutUpdate.AutoEllipsis = true;
		// 
		// btnUpdate
		// 
		this.btnUpdate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.btnUpdate.Name = "btnUpdate";
		this.btnUpdate.Text = "Update";
		this.btnUpdate.AutoSize = true;
		this.btnUpdate.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.btnUpdate.MinimumSize = new Size(60, 0);
		this.btnUpdate.TabIndex = 23;
		this.btnUpdate.Margin = new Padding(3, 9, 3, 3);
		this.btnUpdate.Enabled = false;
		// 
		// PivotTableFieldsControl
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoSize = true;
		this.Controls.Add(this.splitContainer1);
		this.Margin = new Padding(3);
		this.Name = "PivotTableFieldsControl";
		this.Size = new Size(320, 600);
		this.tblMain1.ResumeLayout(false);
		this.tblMain1.PerformLayout();
		this.splitContainer1.ResumeLayout(false);
		this.splitContainer1.PerformLayout();
		this.tblMain.ResumeLayout(false);
		this.tblMain.PerformLayout();
		this.tblLabel.ResumeLayout(false);
		this.tblLabel.PerformLayout();
		this.tblButtons.ResumeLayout(false);
		this.tblButtons.PerformLayout();
		((ISupportInitialize)(this.pbFilters)).EndInit();
		this.tblColumns.ResumeLayout(false);
		((ISupportInitialize)(this.pbColumns)).EndInit();
		this.tblRows.ResumeLayout(false);
		((ISupportInitialize)(this.pbRows)).EndInit();
		this.tblValues.ResumeLayout(false);
		((ISupportInitialize)(this.pbValues)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	private SearchTextBox txtSearch;
	private TableLayoutPanel tblMain1;
	private TableLayoutPanel tblMain;
	private TableLayoutPanel tblLabel;
	private TableLayoutPanel tblValues;
	private TableLayoutPanel tblRows;
	private TableLayoutPanel tblColumns;
	private Label lblPivotTableFields;
	private Label lblFieldsToReport;
	private Label lblFilters;
	private Label lblColumns;
	private Button btnUpdate;
	private TableLayoutPanel tblButtons;
	/// <summary>
	/// The four area lists; GetOrientationFromListBox maps them to Page, Row, Column and Data.
	/// </summary>
	private AreaListBox ptfListBoxFilters;
	private AreaListBox ptfListBoxRows;
	private AreaListBox ptfListBoxColumns;
	private AreaListBox ptfListBoxValues;
	private Label lblRows;
	private Label lblValues;
	private UnderlinedLabel lblSplitLine;
	private Label lblDragFields;
	/// <summary>
	/// Defer switch: when checked, edits change only the lists until Update is pressed.
	/// </summary>
	private CheckBox chkDeleteLayoutUpdate;
	private GlyphCheckedListBox ptfCheckListBox;
	private PictureBox pbFilters;
	private PictureBox pbColumns;
	private PictureBox pbRows;
	private PictureBox pbValues;
	private SplitContainer splitContainer1;
	private Label labelNoMatches;
}
