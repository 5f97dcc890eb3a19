/*
 * Opens a validator collection editor for the active sheet's selection and preloads it with the
 * validators already set there. On commit it writes validators to that range or clears them. While
 * the form is shown, the spread's view is flagged as showing a modeless form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;

internal class DataValidatorEditorForm : CollectionEditorForm<BaseDataValidator>
{
    private RalraNo _spread;
    public DataValidatorEditorForm(RalraNo ralraNo, bool applyValidation) : base(ralraNo, new CellValidatorTypeProvider(), null)
    {
        _spread = ralraNo;
        Text = string.Format(SpreadResources.ResourceStrings2.GetString("CollectionEditorForm:Text", CultureInfo.CurrentUICulture), "CellValidator");
        // Counts validations over all selected ranges. Preloading happens only when exactly one
        // validation is found.
        int handCount = 0;
        DataValidationManager validationManager = (DataValidationManager)ralraNo.ActiveSheet.Validations;
        CellRange[] selections = ralraNo.ActiveSheet.GetSelections();
        // With no selection, the active cell stands in as a 1×1 range.
        if (selections == null || selections.Length == 0)
        {
            selections = new CellRange[] { new CellRange(ralraNo.ActiveSheet.ActiveRowIndex, ralraNo.ActiveSheet.ActiveColumnIndex, 1, 1) };
        }
        SpreadDataValidation firstValInfo = null;
        foreach (CellRange cellRange in selections)
        {
            List<GrapeCity.Spreadsheet.DataValidation> tempValidations = ralraNo.ActiveSheet.ValidationsInternal?.Find(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, DataValidationEnum.Validator);
            handCount += tempValidations == null ? 0 : tempValidations.Count;
            // For example, two selected ranges with one validation each give a count of 2, so
            // nothing is preloaded.
            if (handCount > 1)
            {
                firstValInfo = null;
                handCount = 0;
                break;
            }
            firstValInfo = tempValidations == null ? null : tempValidations[0] as SpreadDataValidation;
        }
        // Checks whether the one validation only partly covers a selection. For example, a
        // validation on A1:A10 and a selection A5:B5 intersect, but neither contains the other.
        if (handCount == 1 && firstValInfo != null)
        {
            CellRange[] rangs = CellRangeConverter2.ToCellRangeArray(firstValInfo.GetRangeRefs());
            bool overlapsPartially = false;
            foreach (CellRange valRang in rangs)
            {
                foreach (CellRange selection in selections)
                {
                    if (!valRang.Contains(selection) && valRang.Intersects(selection))
                    {
                        overlapsPartially = true;
                        break;
                    }
                }
                if (overlapsPartially)
                {
                    break;
                }
            }
            // On a partial overlap the validators are preloaded only when `applyValidation` is
            // true.
            if (overlapsPartially && !applyValidation)
            {
                firstValInfo = null;
            }
        }

        if (firstValInfo != null)
        {
            // The validators are copied into a new array before becoming the editor's items.
            GrapeCity.Spreadsheet.DataValidator[] src = firstValInfo.GetItems();
            BaseDataValidator[] validatorList = new BaseDataValidator[src.Length];
            src.CopyTo(validatorList, 0);
            this.Items = new Collection<BaseDataValidator>(validatorList);
        }
        UpdateButtonStates();
    }

    #region protected function#################################
    /// <summary>
    /// Ends any cell edit before the form is shown and flags the view as hosting a modeless form.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        if (this._spread != null)
        {
            this._spread.StopCellEditing();
            this._spread.ActiveView.IsModelessFormShowing = true;
            this._spread.ActiveView.IsModelessSelecting = false;
        }
    }
    /// <summary>
    /// Clears the modeless flags and invalidates the spread so that it repaints after the dialog
    /// closes.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        if (this._spread != null)
        {
            this._spread.ActiveView.IsModelessFormShowing = false;
            this._spread.ActiveView.IsModelessSelecting = false;
            this._spread.Invalidate();
        }
        base.OnClosed(e);
    }
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }
    /// <summary>
    /// Allows a single selection only, unlike the action editor.
    /// </summary>
    protected override bool IsMultiSelect()
    {
        return false;
    }
    #endregion

    internal override void CommitItems(Collection<BaseDataValidator> editorItems, Collection<BaseDataValidator> originalItems)
    {
        // The target range is read again at commit time, so it follows the selection as it stands
        // then.
        CellRange[] range = _spread.ActiveSheet.GetSelections();
        if (range == null || range.Length == 0)
        {
            Array.Resize(ref range, 1);
            int activeRow = -1;
            int activeCol = -1;
            if (_spread.ActiveSheet != null)
            {
                 activeRow = _spread.ActiveSheet.ActiveRowIndex;
                 activeCol = _spread.ActiveSheet.ActiveColumnIndex;
            }
            // With no active sheet, the row, column and both counts all stay -1.
            range[0] = new CellRange(activeRow, activeCol, activeRow == -1 ? -1 : 1, activeCol == -1 ? -1 : 1);
        }
        DataValidationManager validationManager = (DataValidationManager)Spread.ActiveSheet.Validations;
        // A non-null collection replaces the range's validators; a null one clears every range.
        if (originalItems != null)
        {
            BaseDataValidator[] validators = new BaseDataValidator[originalItems.Count];
            originalItems.CopyTo(validators, 0);
            validationManager.AddValidators(range, true, validators);
        }
        else
        {
            foreach (CellRange r in range)
            {
                validationManager.ClearRange(r.Row, r.Column, r.RowCount, r.ColumnCount, true);
            }
        }
        _spread.NotifyCellDataChanged();
    }
}
