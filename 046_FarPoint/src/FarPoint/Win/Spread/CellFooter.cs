/*
 * Exposes the aggregation settings of a column-footer cell and makes its formula depend on the
 * sheet's data model. The aggregation accessors do anything only when three conditions hold: the
 * footer flag given at construction is set, GetDataModel returns a model, and the cell's position
 * passes IsValid. They then read or write through that model at rowField and columnField. When a
 * condition fails, getters return None or an empty string and setters do nothing. Cells creates
 * this type for footer-area cells in its two-index lookups.
 */
using System;
using System.ComponentModel;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a footer cell.
    /// </summary>
    public class CellFooter : Cell
    {
        /// <summary>
        /// Stored apart from the base flags so the aggregation accessors can test it directly; when
        /// false they behave as if no aggregation is set.
        /// </summary>
        private bool footer;

        internal CellFooter(SheetView parent, int row, int column, bool rowHeader, bool columnHeader, bool cornerHeader, bool footer)
            : base(parent, row, column, rowHeader, columnHeader, cornerHeader, footer)
        {
            this.footer = footer;
        }

        /// <summary>
        /// Gets or sets the formula for this cell.
        /// </summary>
        public new string Formula
        {
            get
            {
                // The test is on the sheet's main data model, Models.Data, not the footer's own
                // model; without expression support the getter yields an empty string.
                if (OwningSheetView.Models.Data is Model.IExpressionSupport)
                    return base.Formula;
                return string.Empty;
            }
            set
            {
                // Without expression support the assignment is dropped silently rather than
                // throwing.
                if (OwningSheetView.Models.Data is Model.IExpressionSupport)
                    base.Formula = value;
            }
        }
        /// <summary>
        /// Gets or sets the AggregationType for this cell.
        /// </summary>
        [DefaultValue(Model.AggregationType.None)]
        [FpDescription("CellFooter.AggregationType")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Model.AggregationType AggregationType
        {
            get
            {
                // Resolution order is IAggregationSupport first, then SubDefaultSheetDataModel,
                // where any expression stored at this cell is reported as Custom. Every failed
                // gate, and a SubDefaultSheetDataModel cell with no expression, falls through to
                // None.
                if (this.footer)
                {
                    Model.ISheetDataModel dataModel = this.GetDataModel();
                    if (dataModel != null)
                    {
                        if (this.IsValid(viewrow, viewcolumn))
                        {
                            if (dataModel is Model.IAggregationSupport)
                            {
                                return ((Model.IAggregationSupport)dataModel).GetCelAggregationType(this.rowField, this.columnField);
                            }
                            else if (dataModel is Model.SubDefaultSheetDataModel)
                            {
                                CalcEngine.Expression exp = ((Model.SubDefaultSheetDataModel)dataModel).GetExpression(this.rowField, this.columnField);
                                if (exp != null)
                                    return Model.AggregationType.Custom;
                            }
                        }
                    }
                }
                return Model.AggregationType.None;
            }
            set
            {
                // Uses the same gates as the getter; a model that supports neither type, or an
                // invalid position, makes the assignment a no-op. For SubDefaultSheetDataModel the
                // value goes to SetAggregateFormula rather than being stored as a type.
                if (this.footer)
                {
                    Model.ISheetDataModel dataModel = this.GetDataModel();
                    if (dataModel != null)
                    {
                        if (this.IsValid(viewrow, viewcolumn))
                        {
                            if (dataModel is Model.IAggregationSupport)
                            {
                                ((Model.IAggregationSupport)dataModel).SetCellAggregationType(this.rowField, this.columnField, value);
                            }
                            else if (dataModel is Model.SubDefaultSheetDataModel)
                            {
                                ((Model.SubDefaultSheetDataModel)dataModel).SetAggregateFormula(this.rowField, this.columnField, value);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the AggregationFormattring for this cell.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("CellFooter.AggregationFormatString")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string AggregationFormatString
        {
            get
            {
                if (this.footer)
                {
                    Model.ISheetDataModel dataModel = this.GetDataModel();
                    // Only IAggregationSupport models carry a format; unlike AggregationType there
                    // is no SubDefaultSheetDataModel branch, so such models return an empty string
                    // here.
                    if (dataModel != null && dataModel is Model.IAggregationSupport)
                    {
                        if (IsValid(viewrow, viewcolumn))
                            return ((Model.IAggregationSupport)dataModel).GetCellAggregationFormat(this.rowField, this.columnField);
                    }
                }
                return String.Empty;
            }
            set
            {
                if (this.footer)
                {
                    Model.ISheetDataModel dataModel = this.GetDataModel();
                    // Writes are ignored under exactly the conditions that make the getter return
                    // an empty string.
                    if (dataModel != null && dataModel is Model.IAggregationSupport)
                    {
                        if (IsValid(viewrow, viewcolumn))
                        {
                            ((Model.IAggregationSupport)dataModel).SetCellAggregationFormat(this.rowField, this.columnField, value);
                        }
                    }
                }
            }
        }
    }

}
