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
