using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Supports <see cref="T:FarPoint.Win.Spread.Model.IExpressionConsumer"/> functions.
    /// </summary>
    public interface IObjectExpressionSupport
    {
        ///<summary>
        /// Adds the specified object to the internal list.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        void AttachObjectExpression(IExpressionConsumer obj);

        ///<summary>
        /// Removes the specified object from the internal list.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        bool DetachObjectExpression(IExpressionConsumer obj);

        ///<summary>
        /// Modifies the expression in the specified object at the specified index.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        void ModifyObjectExpression(IExpressionConsumer obj, int index);

        ///<summary>
        /// Gets the value of the specified object at the specified index.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        object GetValue(IExpressionConsumer obj, int index, int row, int column);

        ///<summary>
        /// Gets the formula context type of the specified object at the specified index.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        FormulaContextType GetFormulaContextType(IExpressionConsumer obj, int index);

        ///<summary>
        /// Gets the adjusting formula info of the specified object.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        List<RangeElement<ExpressionConsumerFormulaInfo>> GetAdjustingFormulaInfo(IExpressionConsumer obj);

        ///<summary>
        /// Gets the formula of the specified object at the specified index.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        string GetFormula(IExpressionConsumer obj, int index, ReferenceStyle referenceStyle);

        ///<summary>
        /// Gets the expression of the specified object at the specified index.
        ///<para>This method has been deprecated. Use GetFormula(int, int) to get formula instead.</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method has been deprecated. Use GetFormula(int, int) to get formula instead.")]
        CalcEngine.Expression GetExpression(IExpressionConsumer obj, int index);

        ///<summary>
        /// Refreshes the specified object by raising UnloadExpression event.
        ///<para>This API has been deprecated. .</para>
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API has been deprecated.")]
        void UpdateFormulasWhenModelChanged(ISheetDataModel newModel, ISheetDataModel oldModel);

        /// <summary>
        /// Turns formula text entered at the given cell into an expression. The cell matters
        /// because relative references are resolved against it; the same text parsed at another
        /// cell gives a different expression. Unlike the members above, this method is not marked
        /// obsolete.
        /// </summary>
        CalcEngine.Expression ParseFormula(int row, int column, string value);

        /// <summary>
        /// The reverse of ParseFormula: writes an expression back as text relative to the given
        /// cell. To round-trip an expression without shifting its references, pass the same row and
        /// column that were used to parse it.
        /// </summary>
        string UnparseFormula(int row, int column, CalcEngine.Expression expression);
    }
}
