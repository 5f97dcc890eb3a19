using System;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    #region IExpressionSupport
    /// <summary>
    /// Represent a formula which the value is restricted by outside conditions.
    /// </summary>
    [Flags]
    public enum FormulaRestrictedCondition
    {
        /// <summary>
        /// There is no restriction for formula.
        /// </summary>
        None = 0,

        /// <summary>
        /// There are relative formulas exists in the Custom Name.
        /// </summary>
        RelativeFormula = 1,

        /// <summary>
        /// The formula is the custom name.
        /// </summary>
        CustomName = 2,

        /// <summary>
        /// The formula is a range result.
        /// </summary>
        RangeResult = 4,

        /// <summary>
        /// The formula is a multi-range expression.
        /// </summary>
        MultiRangeExpression = 8,

        /// <summary>
        /// This formula is the table column formula.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Table = 16,

        /// <summary>
        /// The formula is the white list of Custom Name.
        /// </summary>
        SuppressCustomName = int.MinValue,

        /// <summary>
        /// The formula is a array expression.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        ArrayExpression = 64,
    }

    /// <summary>
    /// Specifies the kind of change of a formula.
    /// </summary>
    [Flags]
    public enum FormulaChangedType
    {
        /// <summary>
        /// The formula has changed.
        /// </summary>
        Formula = 1,

        /// <summary>
        /// The data has changed.
        /// </summary>
        Data = 2,

        /// <summary>
        /// The formula is being split.
        /// </summary>
        Splitting = 4,
    }

    /// <summary>
    /// Specifies the context in which a formula is evaluated.
    /// </summary>
    [Flags]
    public enum FormulaContextType
    {
        /// <summary>
        /// The formula has a general context.
        /// </summary>
        General = 0,

        /// <summary>
        /// The formula contains relative references.
        /// </summary>
        RelativeReference = 1,

        /// <summary>
        /// The formula contains semi-relative references.
        /// </summary>
        SemiRelativeReference = 3,

        /// <summary>
        /// The formula is sensitive to its context.
        /// </summary>
        SensitiveContext = 4,

        /// <summary>
        /// The formula is a multi-range expression.
        /// </summary>
        IsMultiRangeExpression = 8,

        /// <summary>
        /// The formula is an array expression.
        /// </summary>
        IsArrayExpression = 16,
    }

    /// <summary>
    /// Provides the support for process expressions and parsing methods.
    /// </summary>
    public interface IExpressionSupport
    {
        /// <summary>
        /// Determines and return appropriate instance of reference style for this model based on the sheet's reference style property.
        /// </summary>
        /// <returns>The reference style.</returns>
        ReferenceStyle ReferenceStyle { get; set; }

        /// <summary>
        /// Gets the string expression at the specified row and column index.
        /// </summary>
        /// <param name="row">The row index of the string expression to get.</param>
        /// <param name="column">The column index of the string expression to get.</param>
        /// <returns>The string expression as formula at the specified row and column index.</returns>
        string GetFormula(int row, int column);

        /// <summary>
        /// Sets the string expression formula in a range.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns>The expression.</returns>
        /// <param name="value">The value to set to the range.</param>
        void SetFormula(int row, int column, string value);
        //End General
        //General: Real Expression

        /// <summary>
        /// Gets the parsed expression at the specified row and column index.
        /// </summary>
        /// <param name="row">The row index of the expression to get.</param>
        /// <param name="column">The column index of the expression to get.</param>
        /// <returns>The parsed expression.</returns>
        Expression GetExpression(int row, int column);
        //End General: Real Expression

        //General
        /// <summary>
        /// Set the parsed expression in a SheetView instance.
        /// </summary>
        /// <param name="row">The row index of the expression to set.</param>
        /// <param name="column">The column index of the expression to set.</param>
        /// <param name="value">The expression to set to the cell.</param>
        void SetExpression(int row, int column, Expression value);
        //End General
    }

    /// <summary>
    ///Provides the other support for process expressions.
    /// </summary>
    public interface IExpressionSupport2
    {
        /// <summary>
        /// Gets the expression parsed from the specified string.
        /// </summary>
        /// <param name="row">The row index of the expression to get.</param>
        /// <param name="column">The column index of the expression to get.</param>
        /// <param name="value">The string to parse as expression.</param>
        /// <returns>The parsed expression, or null if parsing failed.</returns>

        Expression ParseFormula(int row, int column, string value);

        /// <summary>
        /// Converts the specified expression into string.
        /// </summary>
        /// <param name="row">The row index of the expression to convert.</param>
        /// <param name="column">The column index of the expression to convert.</param>
        /// <param name="expression">The expression to convert to string.</param>
        /// <returns> A System.String that represents the expression.</returns>
        string UnparseFormula(int row, int column, Expression expression);

        /// <summary>
        /// Evaluates the specified expression.
        /// </summary>
        /// <param name="row">The row index to evaluate the expression.</param>
        /// <param name="column">The column index to evaluate the expression.</param>
        /// <param name="expression">The expression to evaluate.</param>
        /// <returns>An System.Object that represents the result of evaluating the expression.</returns>
        object EvaluateExpression(int row, int column, Expression expression);
    }

    /// <summary>
    /// Provides the support for suspending and resuming the parsing of formulas.
    /// </summary>
    public interface ISuspendFormulaParsing
    {
        /// <summary>
        /// Suspends the parsing of formulas.
        /// </summary>
        void SuspendFormulaParsing();

        /// <summary>
        /// Resumes the parsing of formulas.
        /// </summary>
        void ResumeFormulaParsing();
    }

    /// <summary>
    /// Provides the support for finding the dependents of formulas.
    /// </summary>
    [Obsolete("This interface has been deprecated."), EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISupportFindFormulaDependent : IObjectExpressionSupport, IExpressionSupport
    {
        /// <summary>
        /// Collects the dependents of the formulas in the specified range.
        /// </summary>
        /// <param name="infoDict">The dictionary that receives the dependent information.</param>
        /// <param name="row">The first row index of the range.</param>
        /// <param name="column">The first column index of the range.</param>
        /// <param name="rowCount">The row count of the range.</param>
        /// <param name="columnCount">The column count of the range.</param>
        /// <param name="getCells">Whether to collect cell dependents.</param>
        /// <param name="getRows">Whether to collect row dependents.</param>
        /// <param name="getColumns">Whether to collect column dependents.</param>
        /// <param name="getObjects">Whether to collect object dependents.</param>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void GetDependents(Dictionary<string, FormulaDependentInfos> infoDict, int row, int column, int rowCount, int columnCount, bool getCells, bool getRows, bool getColumns, bool getObjects);

        /// <summary>
        /// Collects the dependents of the formulas in the specified table columns.
        /// </summary>
        /// <param name="infoDict">The dictionary that receives the dependent information.</param>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="tableColumnStartIndex">The first table column index.</param>
        /// <param name="tableColumnEndIndex">The last table column index.</param>
        /// <param name="getCells">Whether to collect cell dependents.</param>
        /// <param name="getRows">Whether to collect row dependents.</param>
        /// <param name="getColumns">Whether to collect column dependents.</param>
        /// <param name="getObjects">Whether to collect object dependents.</param>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void GetDependents(Dictionary<string, FormulaDependentInfos> infoDict, string tableName, int tableColumnStartIndex, int tableColumnEndIndex, bool getCells, bool getRows, bool getColumns, bool getObjects);
    }
    #endregion

    #region IObjectExpressionSupport

    /// <summary>
    /// Provides the support for process various string expressions.
    /// </summary>
    [Obsolete("This API is no longer supported."), EditorBrowsable(EditorBrowsableState.Never)]
    public interface IExpressionConsumer
    {
        /// <summary>
        /// Gets the count of various expressions which the model plug-in supports.
        /// </summary>
        /// <returns>The count of various expressions.</returns>
        int FormulaCount { get; }

        /// <summary>
        /// Gets the string expression at the index same with index of inquiry object instance.
        /// </summary>
        /// <param name="index">The index of inquiry object instance.</param>
        /// <returns>The string expression at the index same with index of inquiry object.</returns>
        string GetFormula(int index);

        /// <summary>
        /// Gets the base row of the Expression instance. SheetView is responsible for determining how it the base row is used.
        /// This value is valid only for Custom Name and condition format.
        /// </summary>
        /// <returns>The base row.</returns>
        int GetBaseRow();

        /// <summary>
        /// Gets the base column of the Expression instance. SheetView is responsible for determining how it the base column is used.
        /// This value is valid only for Custom Name and condition format.
        /// </summary>
        /// <returns>The base column.</returns>
        int GetBaseColumn();

        /// <summary>
        /// Sets the string expression at the index same with index of inquiry object instance.
        /// </summary>
        /// <param name="index">The index of inquiry object instance.</param>
        /// <param name="formula">The string expression at the index same with index of inquiry object instance.</param>
        /// <remarks>If the formula is not correct original "#REF!" is returned subsequently at formula evaluation.</remarks>
        void SetFormula(int index, string formula);

        /// <summary>
        /// Gets the cell ranges array on which various string expressions of inquiry object are based.
        /// </summary>
        /// <returns>The cell ranges array.</returns>
        List<CellRange> GetCellRanges();

        /// <summary>
        /// Gets or sets the IObjectExpressionSupport instance provided by the model plug-in.
        /// </summary>
        /// <value>The ObjectExpressionProvider to set.</value>
        IObjectExpressionSupport ObjectExpressionProvider { get; set; }

        /// <summary>
        /// The notification for change at the index same with index of inquiry object instance.
        /// </summary>
        /// <param name="index">The index of inquiry object instance.</param>
        /// <param name="changeType">The FormulaChangedType instance indicates the type of change.</param>
        void NotifyChanged(int index, FormulaChangedType changeType);

        /// <summary>
        /// Gets the restricted condition of formula described by IExpressionConsumer.  
        /// </summary>
        /// <param name="index">The index of inquiry object instance.</param>
        FormulaRestrictedCondition GetRestrictions(int index);

        /// <summary>
        /// The notification for not satisfied condition. Model plug-in can assert with this notification.
        /// </summary>
        /// <param name="index">The index of inquiry object instance.</param>
        /// <param name="notSatisfiedConditions">The type of not satisfied conditions.</param>
        void NotifyNotSatisfied(int index, FormulaRestrictedCondition notSatisfiedConditions);
    }

    /// <summary>
    /// Provides the access to single instance of IExpressionConsumer from each other.
    /// </summary>
    public interface IObjectExpressionSupport
    {
        /// <summary>
        /// Attaches an IExpressionConsumer instance to the manager object instance for updating period notification and
        /// notice the fact that the IExpressionConsumer instance is correctly set in.
        /// The correctly set cell ranges with this IExpressionConsumer is notammount with the accurate propagation.
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to be attached.</param>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void AttachObjectExpression(IExpressionConsumer obj);

        /// <summary>
        /// Detaches an IExpressionConsumer instance from the manager object instance.
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to be detached.</param>
        /// <returns>true if the IExpressionConsumer is detached, false otherwise.</returns>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool DetachObjectExpression(IExpressionConsumer obj);

        /// <summary>
        /// Informs an IExpressionConsumer instance of the update from other objects such as Spreadsheets or Form objects causes the change
        /// of string expression that the IExpressionConsumer instance referenced.
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to notiy the update information.</param>
        /// <param name="index">The index of inquiry object instance.</param>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ModifyObjectExpression(IExpressionConsumer obj, int index);

        /// <summary>
        /// Gets the evaluation result of string expression of IExpressionConsumer instance.
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to evaluate its string expression.</param>
        /// <param name="index">The index of inquiry object instance.</param>
        /// <param name="row">The inquiry SheetView instance row.</param>
        /// <param name="column">The inquiry SheetView instance column.</param>
        /// <returns>A object of evaluation result.</returns>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        object GetValue(IExpressionConsumer obj, int index, int row, int column);


        /// <summary>
        /// Gets the restricted condition of formula described by IExpressionConsumer.  
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to inquiry condition.</param>
        /// <param name="index">The index of inquiry object instance.</param>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        FormulaContextType GetFormulaContextType(IExpressionConsumer obj, int index);

        /// <summary>
        /// Gets the information needed to adjust the formulas of the IExpressionConsumer instance.
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to inquiry.</param>
        /// <returns>The list of the formula information ranges.</returns>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        List<RangeElement<ExpressionConsumerFormulaInfo>> GetAdjustingFormulaInfo(IExpressionConsumer obj);

        /// <summary>
        /// Gets the string expression of the IExpressionConsumer instance in the specified reference style.
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to inquiry.</param>
        /// <param name="index">The index of inquiry object instance.</param>
        /// <param name="referenceStyle">The reference style of the returned formula.</param>
        /// <returns>The string expression.</returns>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string GetFormula(IExpressionConsumer obj, int index, ReferenceStyle referenceStyle);

        /// <summary>
        /// Gets the expression which the plug-in consumer object provides at the specified index. 
        /// </summary>
        /// <param name="obj">The IExpressionConsumer instance to inquiry.</param>
        /// <param name="index">The zero-based index to get the expression.</param>
        /// <returns>The expression</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use GetFormula(int, int) to get formula instead.")]
        Expression GetExpression(IExpressionConsumer obj, int index);

        /// <summary>
        /// Updates the FormulaExpression when the model changes using AdjustFormulaExpressionWhenModelChanged.
        /// </summary>
        /// <param name="newModel">Model instance as DataSource after changing.</param>
        /// <param name="oldModel">Model instance as DataSource before changing.</param>
        /// <remarks>
        /// Use this function to update FormulaExpressions belonging to this model when the model has changed.
        /// This function is normally called directly by SheetView when
        /// - SheetView is initialized.
        /// - Model is set to SheetView.
        /// - Sheet is removed or added.
        /// - Activated sheet is changed.
        /// </remarks>
        [Obsolete("This API has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void UpdateFormulasWhenModelChanged(ISheetDataModel newModel, ISheetDataModel oldModel);

        /// <summary>
        /// Converts the specified string into expression.
        /// </summary>
        /// <param name="row">The row index of the expression to convert.</param>
        /// <param name="column">The column index of the expression to convert.</param>
        /// <param name="value">The string to convert to an expression.</param>
        /// <returns>The parsed expression, or null if parsing failed.</returns>
        Expression ParseFormula(int row, int column, string value);

        /// <summary>
        /// Converts the specified expression into string.
        /// </summary>
        /// <param name="row">The row index of the expression to convert.</param>
        /// <param name="column">The column index of the expression to convert.</param>
        /// <param name="expression">The expression to convert to string.</param>
        /// <returns>A System.String that represents the expression.</returns>
        string UnparseFormula(int row, int column, Expression expression);
    }
    #endregion
}
