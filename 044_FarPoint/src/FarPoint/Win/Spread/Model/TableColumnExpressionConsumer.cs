using System.Collections.Generic;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;


namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provide an expression to one column in a table. The column which could be the header, data or total row. 
    /// It is an internal use class.
    /// </summary>
    internal class TableColumnExpressionConsumer : ITableColumnExpressionConsumer, IExpressionConsumer
    {
        CellRange _cellRange;
        string _formula;
        bool isDataFormula; 
        ITableRange _table;
        DefaultSheetDataModel model;
        IObjectExpressionSupport oeProvider;
        public bool IsDataFormula
        {
            get { return this.isDataFormula; }
        }

        /// <summary>
        /// The index is relative to the first data column of the table, so 0 is the table's first
        /// column. If the data range starts at sheet column 4 and this range is at column 6,
        /// ColumnIndex is 2.
        /// </summary>
        public int ColumnIndex
        {
            get { 
                return _cellRange.Column - _table.DataRange.Column; 
            }
            set { 
                _cellRange.Column = _table.DataRange.Column + value; 
            }
        }
        
        public string Formula
        {
            get
            {
                // When a provider is attached, it rebuilds the text from the parsed expression in
                // the model's reference style, so the cached string follows later reference
                // adjustments.
                if (oeProvider != null)
                {
                    _formula = oeProvider.GetFormula(this,0,model.ReferenceStyle);
                }
                return _formula;
            }
            set
            {
                // A failed ModifyObjectExpression restores the previous text, leaving the consumer
                // with the formula it had before the assignment.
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
                        _formula = oldFormula;
                    }
                }
            }
        }

        /// <summary>
        /// Initialize a new instance of the TableColumnExpressionConsumer class.
        /// </summary>
        /// <param name="formula">The formula to be evaluated. </param>
        /// <param name="model">The model keeps the column.</param>
        /// <param name="cellrange">The range which updates the result.</param>
        /// <param name="table">The table which keeps the column.</param>
        /// <param name="isDataFormula">Indicates the formula is data formula. </param>
        public TableColumnExpressionConsumer(string formula, DefaultSheetDataModel model, CellRange cellrange, ITableRange table, bool isDataFormula)
        {
            _formula = formula;
            _cellRange = cellrange;
            this.model = model;
            _table = table;
            this.isDataFormula = isDataFormula;
            
        }

        /// <summary>
        /// Gets the table which contains the column.
        /// </summary>
        /// <value>The <see cref="FarPoint.Win.Spread.Model.ITableRange"/> instance which contains the column.</value>
        public ITableRange Table
        {
            get
            {
                return _table;
            }
        }


        #region IExpressionConsumer Members


        /// <summary>
        /// A table column carries exactly one formula, so every index passed to the members below
        /// is treated as 0.
        /// </summary>
        int IExpressionConsumer.FormulaCount
        {
            get
            {
                return 1;
            }
        }

        string IExpressionConsumer.GetFormula(int index)
        {
            return _formula;
        }

        /// <summary>
        /// The base cell is the top-left of the column range and anchors relative references in the
        /// formula.
        /// </summary>
        int IExpressionConsumer.GetBaseRow()
        {
            return _cellRange.Row;
        }

        int IExpressionConsumer.GetBaseColumn()
        {
            return _cellRange.Column;
        }

        /// <summary>
        /// The text is stored without calling the provider, so this path never triggers
        /// ModifyObjectExpression.
        /// </summary>
        void IExpressionConsumer.SetFormula(int index, string formula)
        {
            _formula = formula;
        }

        /// <summary>
        /// A new list is built on each call, so callers may change it without touching this
        /// consumer.
        /// </summary>
        List<CellRange> IExpressionConsumer.GetCellRanges()
        {
            List<CellRange> list = new List<CellRange>();
            list.Add(_cellRange);
            return list;
        }

        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get
            {
                return oeProvider;
            }
            set
            {
                oeProvider = value;
            }
        }

        /// <summary>
        /// Change and restriction notifications are ignored, and no restriction is ever imposed on
        /// the formula.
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
