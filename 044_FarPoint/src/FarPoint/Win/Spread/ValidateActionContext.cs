/*
 * Holds the state of one cell validation pass: the cell's row and column, the edited value, the
 * validity and focus flags, the message text, and a sparse grid of conditional actions for each
 * cell. The MatchData constructor reads the cell position and fetches the cell's current value
 * from the worksheet adapter's active view. The parameterless constructor leaves most fields for
 * internal code to fill in. CellValue normalizes the edited value for rule evaluation, and
 * IsMatched uses matchMode to decide which conditional objects take part.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Conditional;
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace FarPoint.Win.Spread
{
    public class ValidateActionContext : SpreadValidateActionContext
    {
        internal int row;
        internal int column;
        /// <summary>
        /// Starts true, so a context counts as valid until some check clears it.
        /// </summary>
        internal bool valid = true;
        internal bool changed;
        internal SheetView sheetView;
        internal ValidateReasons reasons;
        internal string info;
        internal object editedValue;
        internal object extraValue;
        internal bool flagJ;
        internal bool flagK;
        /// <summary>
        /// Each cell of this grid holds the List of ConditionalAction built by AddAction; a null
        /// entry means the cell has no actions.
        /// </summary>
        internal SparseMatrix cellGrid;
        internal System.Collections.Generic.List<ConditionalAction> pending;
        internal DataValidationEnum matchMode;
        internal bool keepFocusFlag;
        internal bool matchAll;

        internal ValidateActionContext() : base()
        {
            matchMode = DataValidationEnum.All;
            matchAll = false;
        }
        /// <summary>
        /// Row and column come from the match data, and the value is read from the active view at
        /// that cell, so it reflects what the sheet currently holds there.
        /// </summary>
        internal ValidateActionContext(ref MatchData matchData)
        {
            row = GrapeCity.Spreadsheet.Win.ConditionalFormatting.CfUtils.GetMatchDataRow(ref matchData);
            column = GrapeCity.Spreadsheet.Win.ConditionalFormatting.CfUtils.GetMatchDataColumn(ref matchData);
            SpreadWorksheetAdapter adapter = matchData.Worksheet as SpreadWorksheetAdapter;
            editedValue = adapter.ActiveView.GetValue(row, column);
            matchMode = DataValidationEnum.All;
        }

        public ValidateReasons ValidateReasons
        {
            get { return reasons; }
        }
        public bool IsValid
        {
            get { return valid; }
        }
        public bool KeepFocus
        {
            get { return keepFocusFlag; }
        }
        public bool ValueChanged
        {
            get { return changed; }
        }
        public int RowIndex
        {
            get { return row; }
        }
        public int ColumnIndex
        {
            get { return column; }
        }
        public object EditedValue
        {
            get { return editedValue; }
        }
        public string ValidateInfo
        {
            get { return info; }
            set
            {
                if (value != info)
                {
                    info = value;
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object CellValue
        {
            get
            {
                // A null value and any value whose text is empty both map to the empty primitive
                // value, so an empty-string cell is evaluated the same way as a blank one.
                if (editedValue == null || string.IsNullOrEmpty(editedValue.ToString()))
                {
                    return ExpressionUtils.CreateEmptyPrimitiveValue();
                }

                // A calculation error is replaced by its Error member, so rules see the error
                // value itself rather than the wrapper object.
                var error = editedValue as FarPoint.CalcEngine.CalcError;
                if (error != null)
                {
                    return error.Error;
                }

                return editedValue;
            }
        }


        internal void AddAction(int row, int col, ConditionalAction a)
        {
            // Nothing is stored when there is no grid, no action, or the action's _b is null. The
            // list for a cell is created on first use, and actions accumulate in call order,
            // duplicates included.
            if (cellGrid != null && a != null && a._b != null)
            {
                System.Collections.Generic.List<ConditionalAction> kl_List = cellGrid[row, col] as System.Collections.Generic.List<ConditionalAction>;
                if (kl_List == null)
                {
                    kl_List = new System.Collections.Generic.List<ConditionalAction>();
                    cellGrid[row, col] = kl_List;
                }
                kl_List.Add(a);
            }
        }
        internal void RemoveAction(int row, int col, AppearanceActionBase appearanceActionBase)
        {
            if (cellGrid != null)
            {
                // Finds the List<ConditionalAction> that AddAction created for this cell and drops
                // the entries that wrap this action.
                List<ConditionalAction> list = cellGrid[row, col] as List<ConditionalAction>;
                if (list != null)
                {
                    list.RemoveAll(entry => ReferenceEquals(entry._b, appearanceActionBase));
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsMatched(ConditionalObject conditionalObject)
        {
            // FilterOnly admits only BuiltInDataValidation objects, and ConstantOnly admits every
            // other kind. All, or any other mode, admits everything.
            switch (matchMode)
            {
                case DataValidationEnum.FilterOnly:
                    return conditionalObject is BuiltInDataValidation;
                case DataValidationEnum.ConstantOnly:
                    return !(conditionalObject is BuiltInDataValidation);
                default:
                    return true;
            }
        }

        internal void ClearCell(int row, int col)
        {
            // Drops the whole action list for the cell, unlike RemoveAction, which removes only
            // matching entries.
            cellGrid[row, col] = null;
        }

        internal void AddPending(ConditionalAction conditionalAction)
        {

            pending.Add(conditionalAction);
        }
    }
}
