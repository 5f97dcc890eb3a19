/*
 * Presents one formula, tied to a single cell range inside a table, to the formula engine as an
 * expression consumer with exactly one formula, based at the range's Row and Column. The column is
 * stored as an absolute sheet column but read and written relative to the table's data range. Once
 * an object expression provider is attached through the interface property, reading Formula asks
 * the provider for the current text. Setting Formula notifies the provider and puts the old text
 * back if that call throws.
 */
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
    internal class TableColumnExpressionConsumer : ITableColumnExpressionConsumer, IExpressionConsumer
    {
        #region members

        private Model.CellRange _cellRange;
        private string _formula;
        private bool isDataFormula;
        private ITableRange _table;
        private Model.DefaultSheetDataModel model;

        private IObjectExpressionSupport oeProvider;

        #endregion

        public bool IsDataFormula => isDataFormula;

        /// <summary>
        /// Example: a data range starting at sheet column 3 with _cellRange.Column 5 gives
        /// ColumnIndex 2; setting ColumnIndex to 4 moves the range to column 7.
        /// </summary>
        public int ColumnIndex
        {
            get
            {
                return _cellRange.Column - _table.DataRange.Column;
            }
            set
            {
                _cellRange.Column = _table.DataRange.Column + value;
            }
        }

        public string Formula
        {
            get
            {
                if (oeProvider != null)
                {
                    // The provider's text overwrites the cached _formula on every read, so the
                    // cache follows edits made through the provider; index 0 because this consumer
                    // holds one formula.
                    _formula = oeProvider.GetFormula(this, 0, model.ReferenceStyle);
                }
                return _formula;
            }
            set
            {
                // Assigning equal text does nothing, so the provider is not asked to process an
                // unchanged formula.
                if (_formula != value)
                {
                    string oldFormula = _formula;
                    _formula = value;
                    try
                    {
                        if (oeProvider != null)
                        {
                            oeProvider.ModifyObjectExpression(this, 0);
                        }
                    }
                    catch
                    {
                        // Any exception from the provider restores the previous text and is
                        // swallowed, so the caller sees no error and the old formula stays.
                        _formula = oldFormula;
                    }
                }
            }
        }

        public TableColumnExpressionConsumer(string formula, DefaultSheetDataModel model, CellRange cellrange, ITableRange table, bool isDataFormula)
        {
            this._formula = formula;
            this._cellRange = cellrange;
            this.model = model;
            this._table = table;
            this.isDataFormula = isDataFormula;
        }

        public ITableRange Table
        {
            get
            {
                return _table;
            }
        }

        #region IExpressionConsumer members

        int IExpressionConsumer.FormulaCount
        {
            get { return 1; }
        }

        /// <summary>
        /// index is ignored because FormulaCount is always 1.
        /// </summary>
        string IExpressionConsumer.GetFormula(int index)
        {
            return _formula;
        }

        int IExpressionConsumer.GetBaseRow()
        {
            return _cellRange.Row;
        }

        int IExpressionConsumer.GetBaseColumn()
        {
            return _cellRange.Column;
        }

        /// <summary>
        /// Writes the cache directly, without the provider round trip that the Formula setter
        /// makes.
        /// </summary>
        void IExpressionConsumer.SetFormula(int index, string formula)
        {
            this._formula = formula;
        }

        /// <summary>
        /// Each call builds a new list holding the one range.
        /// </summary>
        System.Collections.Generic.List<CellRange> IExpressionConsumer.GetCellRanges()
        {
            System.Collections.Generic.List<CellRange> rs = new System.Collections.Generic.List<CellRange>();
            rs.Add(_cellRange);
            return rs;
        }

        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get { return oeProvider; }
            set { oeProvider = value; }
        }

        /// <summary>
        /// Change notifications are ignored, and GetRestrictions reports no restrictions.
        /// </summary>
        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType changeType)
        {
        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition notSatisfiedConditions)
        {
        }

        #endregion
    }
}
