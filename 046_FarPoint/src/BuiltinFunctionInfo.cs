/*
 * Wraps a built-in calc-engine function as a FunctionInfo. The name and argument bounds come from
 * the Function object that the enum value resolves to. The description comes from the localized
 * function-description dictionary, and the category comes from a switch on the enum value that
 * picks a resource key.
 */
using System.Resources;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using Localizer = GrapeCity.Spreadsheet.Localization.Localizer;

#pragma warning disable
internal class BuiltinFunctionInfo : FarPoint.CalcEngine.FunctionInfo
{
    protected Function function;
    protected BuiltinFunction builtinFunction;

    /// <summary>
    /// Keeps both forms of the function: the resolved Function supplies Name, MinArgs, MaxArgs and
    /// the description key, while the enum value alone drives Category.
    /// </summary>
    internal BuiltinFunctionInfo(BuiltinFunction func)
    {
        function = func.GetFunction();
        builtinFunction = func;
    }

    public string Description
    {
        get
        {
            var dictionary = Localizer.FunctionDescriptions;
            // The function's Name is the lookup key, so two wrappers with the same name get the
            // same description text.
            return dictionary.GetLocalizedText(function.Name, null);
        }
    }

    public string Category
    {
        get
        {
            var value = default(string);
            // The switch yields a resource key, not display text. For example, VLOOKUP sets value
            // to "LookupandReference", and that key is then looked up in categoryResources. Only
            // the enum members listed here get a key.
            switch (builtinFunction)
            {
                case BuiltinFunction.INDIRECT:
                case BuiltinFunction.OFFSET:
                case BuiltinFunction.VLOOKUP:
                case BuiltinFunction.GETPIVOTDATA:
                case BuiltinFunction.HLOOKUP:
                case BuiltinFunction.COLUMN:
                case BuiltinFunction.COLUMNS:
                case BuiltinFunction.ROW:
                case BuiltinFunction.ROWS:
                case BuiltinFunction.INDEX:
                    value = "LookupandReference";
                    break;

                case BuiltinFunction.FIND:
                case BuiltinFunction.LEFT:
                case BuiltinFunction.RIGHT:
                case BuiltinFunction.SUBSTITUTE:
                    value = "Text";
                    break;

                case BuiltinFunction.WEBSERVICE:
                case BuiltinFunction.ENCODEURL:
                case BuiltinFunction.FILTERXML:
                    value = "Web";
                    break;

                case BuiltinFunction.RAND:
                case BuiltinFunction.RANDBETWEEN:
                case BuiltinFunction.BESSELK:
                case BuiltinFunction.BESSELY:
                case BuiltinFunction.DEGREES:
                case BuiltinFunction.SUBTOTAL:
                case BuiltinFunction.SUMPRODUCT:
                case BuiltinFunction.SUMSQ:
                    value = "Mathematical";
                    break;

                case BuiltinFunction.COUNTBLANK:
                    value = "Information";
                    break;

                case BuiltinFunction.FV:
                    value = "Financial";
                    break;
                default: break;
            }
            // Any function not named in the switch leaves value null and gets an empty category
            // without touching the resources.
            if (value != null)
            {
                return categoryResources.GetString(value);
            }
            return "";
        }
    }

    public override int MinArgs => function.MinArgs;

    public override int MaxArgs => function.MaxArgs;

    public override string Name => function.Name;

    public override object Evaluate(object[] args)
    {
        return null;
    }

    /// <summary>
    /// A single static ResourceManager is shared by all instances. It reads the
    /// "FarPoint.CalcEngine.Category" table from the assembly that defines FunctionInfo.
    /// </summary>
    private static ResourceManager categoryResources = new ResourceManager("FarPoint.CalcEngine.Category", typeof(FarPoint.CalcEngine.FunctionInfo).Assembly);
}
