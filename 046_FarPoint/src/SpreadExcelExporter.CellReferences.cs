using System.Collections.Generic;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

internal partial class SpreadExcelExporter
{
    /// <summary>
    /// The names being expanded by <see cref="ContainsCellReference"/> (a name and the model that
    /// defines it, null for the sheet's own names), so a name that refers to itself, directly or
    /// through other names, ends the walk instead of recursing for ever.
    /// </summary>
    private static readonly HashSet<KeyValuePair<string, object>> namesInExpansion = new HashSet<KeyValuePair<string, object>>();

    /// <summary>
    /// Whether an expression refers to cells: a cell or range reference, or a name of the sheet's
    /// model (or a model scope name of another model) whose definition does, looked for through
    /// parentheses, function arguments, operators and multi-ranges.
    /// </summary>
    internal static bool ContainsCellReference(Expression expression, ISheetDataModel model)
    {
        if ((object)expression == null)
            return false;
        if (expression is ReferenceExpression)
            return true;
        NameExpression name = expression as NameExpression;
        if ((object)name != null)
        {
            ICustomNameSupport names = model as ICustomNameSupport;
            return names != null && ContainsNameCellReference(name.Name, null, () => names.GetCustomName(name.Name), model);
        }
        ExternalNameExpression externalName = expression as ExternalNameExpression;
        if ((object)externalName != null)
        {
            IEnhancedCustomNameSupport source = externalName.Source as IEnhancedCustomNameSupport;
            return source != null && ContainsNameCellReference(externalName.Name, externalName.Source, () => source.GetModelScopeCustomName(externalName.Name), model);
        }
        ParenthesesExpression parentheses = expression as ParenthesesExpression;
        if ((object)parentheses != null)
            return ContainsCellReference(parentheses.Arg, model);
        FunctionExpression function = expression as FunctionExpression;
        if ((object)function != null)
        {
            for (int index = 0; index < function.ArgCount; index++)
            {
                if (ContainsCellReference(function.GetArg(index), model))
                    return true;
            }
            return false;
        }
        BinaryOperatorExpression binary = expression as BinaryOperatorExpression;
        if ((object)binary != null)
            return ContainsCellReference(binary.Arg0, model) || ContainsCellReference(binary.Arg1, model);
        MultiRangeExpression multiRange = expression as MultiRangeExpression;
        if ((object)multiRange != null)
            return ContainsCellReference(multiRange.FirstReference, model) || ContainsCellReference(multiRange.LastReference, model);
        UnaryOperatorExpression unary = expression as UnaryOperatorExpression;
        if ((object)unary != null)
            return ContainsCellReference(unary.Arg, model);
        return false;
    }

    private static bool ContainsNameCellReference(string name, object source, System.Func<Expression> definition, ISheetDataModel model)
    {
        var key = new KeyValuePair<string, object>(name, source);
        if (!namesInExpansion.Add(key))
            return false;
        try
        {
            return ContainsCellReference(definition(), model);
        }
        finally
        {
            namesInExpansion.Remove(key);
        }
    }
}
