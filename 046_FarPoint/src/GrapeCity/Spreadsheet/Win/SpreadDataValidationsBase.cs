using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The data validations of a worksheet as the grid keeps them: besides the worksheet's, the
    /// list validations read from an Excel file, and the steps of copying and loading.
    /// </summary>
    public abstract class SpreadDataValidationsBase : DataValidations
    {
        protected SpreadDataValidationsBase(Worksheet worksheet)
            : base(worksheet)
        {
        }

        /// <summary>
        /// Removes the cells from row to row2 and column to column2 from the ranges of every data
        /// validation; ranges lying wholly inside go, ranges crossing it keep their parts outside,
        /// and a validation left with no cells goes.
        /// </summary>
        internal void Clear(int row, int column, int row2, int column2)
        {
            Clear(new[] { new Reference(row, column, row2, column2) });
        }

        /// <summary>
        /// The data validations of the kind asked for that cover some cell of the block of rowCount
        /// rows and columnCount columns at (row, column), in slot order; a row of -1 asks for the
        /// whole sheet. Null when none is found. Built_In keeps the Excel-style validations,
        /// SpreadNative and Validator the grid's own (made of validators), any other kind keeps all.
        /// </summary>
        internal List<DataValidation> Find(int row, int column, int rowCount, int columnCount, DataValidationEnum kind)
        {
            bool wholeSheet = row < 0 || column < 0;
            Reference block = wholeSheet ? default(Reference) : new Reference(row, column, row + Math.Max(1, rowCount) - 1, column + Math.Max(1, columnCount) - 1);
            List<DataValidation> found = null;
            foreach (DataValidation validation in Groups)
            {
                if (validation == null || !IsOfKind(validation, kind))
                    continue;
                bool covers = wholeSheet;
                if (!covers)
                {
                    foreach (Reference range in validation.GetRangeRefs())
                    {
                        if (range.Intersects(block))
                        {
                            covers = true;
                            break;
                        }
                    }
                }
                if (covers)
                {
                    if (found == null)
                        found = new List<DataValidation>();
                    found.Add(validation);
                }
            }
            return found;
        }

        private static bool IsOfKind(DataValidation validation, DataValidationEnum kind)
        {
            switch (kind)
            {
                case DataValidationEnum.Built_In:
                    return validation is BuiltInDataValidation;
                case DataValidationEnum.SpreadNative:
                case DataValidationEnum.Validator:
                    return !(validation is BuiltInDataValidation);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Puts a data validation (back) over the ranges; when replace is set, the cells of the
        /// ranges are first taken out of the validations covering them, else the validation is
        /// only laid over them.
        /// </summary>
        internal void AddValidation(Reference[] ranges, DataValidation validation, bool replace)
        {
            if (validation == null || ranges == null)
                return;
            if (replace)
            {
                Add(validation, ranges);
            }
            else
            {
                AddGroup(validation, ranges);
            }
        }

        /// <summary>
        /// Adds an Excel-style data validation over the ranges, its formulas written for the
        /// top-left cell (anchorRow, anchorColumn) of the ranges: the worksheet model reads a rule's
        /// formulas as written for its top-left cell and moves their relative references to each
        /// judged cell. When replace is set, the cells are first taken out of the validations
        /// covering them.
        /// </summary>
        internal DataValidation AddDataValidation(int anchorRow, int anchorColumn, Reference[] ranges, DataValidationType type, DataValidationErrorStyle errorStyle, DataValidationOperator op, bool replace, string formula1, string formula2)
        {
            if (ranges == null || ranges.Length == 0)
                return null;
            if (replace)
                return Add(ranges, type, errorStyle, op, formula1, formula2);
            var validation = new BuiltInDataValidation(this, type, op, formula1, formula2) { AlertStyle = errorStyle };
            AddGroup(validation, ranges);
            return validation;
        }

        /// <summary>
        /// Applies a list validation read from an Excel file (its ranges and list formula); the
        /// grid's manager turns it into a list cell type. The base applies nothing.
        /// </summary>
        internal virtual bool ExcelSetValidationData(ArrayList parsedInfo, string formula, bool isEditable)
        {
            return false;
        }

        /// <summary>
        /// Copies the data validations into another worksheet's, the columns mapped through
        /// headerColMap (null: the same columns).
        /// </summary>
        internal virtual void SpreadWinCopyTo(DataValidations other, int[] headerColMap)
        {
            for (int i = 0; i < Count; i++)
            {
                DataValidation validation = this[i].CloneIncludeRangesAndDataValidators();
                Reference[] ranges = validation.GetRangeRefs();
                if (headerColMap != null)
                {
                    for (int j = 0; j < ranges.Length; j++)
                    {
                        Reference r = ranges[j];
                        int column = r.Column >= 0 && r.Column < headerColMap.Length ? headerColMap[r.Column] : r.Column;
                        int column2 = r.Column2 >= 0 && r.Column2 < headerColMap.Length ? headerColMap[r.Column2] : r.Column2;
                        ranges[j] = new Reference(r.Row, Math.Min(column, column2), r.Row2, Math.Max(column, column2));
                    }
                }
                validation.Ranges.Clear();
                other.Add(validation, ranges);
            }
        }

        /// <summary>
        /// Finishes the data validations after a file was loaded. The base has nothing to finish.
        /// </summary>
        internal virtual void LoadAfterImport(GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, bool updateDataValidationMap = true)
        {
        }
    }
}
