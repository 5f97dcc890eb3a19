using FarPoint.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    ///  Provides data for the FarPoint.Win.Spread.ValidateActionEventHandler.
    /// </summary>
    public class ValidateActionContext : SpreadValidateActionContext
    {
        // Fields
        internal int row;
        internal int column;
        internal bool changed;
        internal SheetView sheetView;
        internal ValidateReasons reasons;
        internal string infoText;
        internal object editValue;
        internal object originalValue;
        internal bool suppressed;
        internal bool pending;
        internal SparseMatrix cellTable;
        internal List<ValidateActionState> pendingActions;
        internal DataValidationEnum matchMode;
        internal bool focusRetained;
        internal bool useConditions;
        /// <summary>
        /// A context starts out valid, and stays valid until the validation sets this to false.
        /// </summary>
        internal bool valid = true;

        /// <summary>
        /// Constructs an object of ValidateActionContext.
        /// </summary>
        internal ValidateActionContext()
        {
            this.matchMode = DataValidationEnum.All;
            this.useConditions = false;
        }

        /// <summary>
        /// Builds the context for one cell found by conditional matching; editValue holds the
        /// cell's current value rather than an edited one.
        /// </summary>
        internal ValidateActionContext(ref MatchData md)
        {
            this.row = CfUtils.GetMatchDataRow(ref md);
            this.column = CfUtils.GetMatchDataColumn(ref md);
            // The cast gives null for a different worksheet type, and the next line would then
            // throw.
            SpreadWorksheet2 worksheet = md.Worksheet as SpreadWorksheet2;
            this.editValue = worksheet.SheetView.GetValue(this.row, this.column);
            this.matchMode = DataValidationEnum.All;
        }

        // Properties
        /// <summary>
        /// Gets a bitmask indicating the reason for the cell value validation.
        /// </summary>
        /// <returns>The reason for the validation.</returns>
        public ValidateReasons ValidateReasons
        {
            get
            {
                return this.reasons;
            }
        }

        /// <summary>
        /// Gets a bool.
        /// </summary>
        /// <value>A bool indicating a validation failure.</value>
        /// <returns>A bool indicating a validation failure.</returns>
        public bool IsValid
        {
            get
            {
                return this.valid;
            }
        }

        /// <summary>
        /// Gets whether to keep focus on the target cell after the validation.
        /// </summary>
        /// <value>Whether to keep focus on the target cell after the validation.</value>
        /// <returns>Whether to keep focus on the target cell after the validation.</returns>
        public bool KeepFocus
        {
            get
            {
                return this.focusRetained;
            }
        }

        /// <summary>
        /// TRUE if the validated value has changed; otherwise, FALSE.
        /// </summary>
        /// <returns>A boolean value indicating if the cell value has changed.</returns>
        public bool ValueChanged
        {
            get
            {
                return this.changed;
            }
        }

        /// <summary>
        /// Gets the index of the row containing the validated value.
        /// </summary>
        /// <value>The index of the row containing the validated value.</value>
        /// <returns>The index of the row containing the validated value.</returns>
        public int RowIndex
        {
            get
            {
                return this.row;
            }
        }

        /// <summary>
        /// Gets the index of the column containing the validated value.
        /// </summary>
        /// <value>The index of the column containing the validated value.</value>
        /// <returns>The index of the column containing the validated value.</returns>
        public int ColumnIndex
        {
            get
            {
                return this.column;
            }
        }

        /// <summary>
        /// Gets the new, edited value of the specified cell. 
        /// </summary>
        /// <value>An object containing the value of the validating cell.</value>
        /// <returns>An object with the validated value.</returns>
        public object EditedValue
        {
            get
            {
                return this.editValue;
            }
        }
        /// <summary>
        /// Gets or sets the details about validation result, such as the error message for validation failure.
        /// </summary>
        /// <value>The details about validation result.</value>
        /// <returns>The details about validation result.</returns>
        public string ValidateInfo
        {
            get
            {
                return infoText;
            }
            set
            {
                if (value != infoText)
                {
                    this.infoText = value;
                }
            }
        }

        /// <summary>
        /// Gets the original value of the specified cell.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object CellValue
        {
            get
            {
                // Null and empty-text values are both mapped to the engine's empty value, so "" is
                // treated the same as no value.
                if (this.editValue == null || string.IsNullOrEmpty(this.editValue.ToString()))
                {
                    return ExpressionUtils.CreateEmptyPrimitiveValue();
                }
                else if (this.editValue is CalcError)
                {
                    // Unwraps a CalcError so conditions compare against the error value instead of
                    // the wrapper object.
                    CalcError e = this.editValue as CalcError;
                    return GrapeCity.CalcEngine.CalcErrors.TryParse(e.ToString(), out var error) ? error : e;
                }
                else
                {
                    return this.editValue;
                }
            }
        }

        /// <summary>
        /// x and y index cellTable. The call silently does nothing when the table, the pipe or its
        /// Action is null. Several states can accumulate per cell.
        /// </summary>
        internal void AddCellAction(int x, int y, ValidateActionState pipe)
        {
            if (this.cellTable != null
                        && pipe != null
                        && pipe.Action != null)
            {
                List<ValidateActionState> pipeList = this.cellTable[x, y] as List<ValidateActionState>;
                if (pipeList == null)
                {
                    pipeList = new List<ValidateActionState>();
                    this.cellTable[x, y] = pipeList;
                }
                pipeList.Add(pipe);
            }
        }

        /// <summary>
        /// Drops the states that AddCellAction stored for this action in the cell's list.
        /// </summary>
        internal void RemoveCellAction(int x, int y, AppearanceActionBase action)
        {
            if (this.cellTable != null)
            {
                List<ValidateActionState> list = this.cellTable[x, y] as List<ValidateActionState>;
                if (list != null)
                {
                    list.RemoveAll(state => ReferenceEquals(state.Action, action));
                }
            }
        }

        /// <summary>
        /// Determines whether the conditional object applies to the current validation scope.
        /// </summary>
        /// <param name="conditionalObject">The conditional object to check.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsMatched(GrapeCity.Spreadsheet.DataValidation conditionalObject)
        {
            // Built_In keeps only BuiltInDataValidation, SpreadNative keeps everything else, and
            // All (the default) matches every object.
            switch (matchMode)
            {
                case DataValidationEnum.Built_In:
                    {
                        return conditionalObject is BuiltInDataValidation;
                    }
                case DataValidationEnum.SpreadNative:
                    {
                        return !(conditionalObject is BuiltInDataValidation);
                    }
                default:
                    {
                        return true;
                    }
            }
        }

        /// <summary>
        /// Assumes cellTable is not null, unlike AddCellAction.
        /// </summary>
        internal void ClearCell(int x, int y)
        {
            this.cellTable[x, y] = null;
        }
        /// <summary>
        /// pendingActions is never created here and must be assigned before use, or Add throws
        /// NullReferenceException.
        /// </summary>
        internal void AddPendingAction(ValidateActionState pipe)
        {
            this.pendingActions.Add(pipe);
        }

    }
}
