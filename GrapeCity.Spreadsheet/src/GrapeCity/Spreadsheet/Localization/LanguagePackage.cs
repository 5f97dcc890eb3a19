using System;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Localization
{
    /// <summary>
    /// The language function names and descriptions show in: the description of a function and of its arguments,
    /// and how many arguments each form of a function takes (for the formula editor's tips).
    /// </summary>
    public class LanguagePackage
    {
        public static readonly LanguagePackage English = new LanguagePackage(CultureInfo.GetCultureInfo("en-US"));

        public static readonly LanguagePackage Japanese = new LanguagePackage(CultureInfo.GetCultureInfo("ja-JP"));

        public LanguagePackage(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; }

        /// <summary>The description of a function (from the localizer's function descriptions; its name when none).</summary>
        public string GetDescription(Function function)
        {
            if (function == null) return string.Empty;
            string d = Localizer.FunctionDescriptions.GetLocalizedText(function.Name);
            return d == function.Name ? function.Name + " (" + function.Category + ")" : d;
        }

        /// <summary>The description of argument <paramref name="argument"/> of form <paramref name="overload"/>.</summary>
        public string GetArgumentDescription(Function function, int overload, int argument)
        {
            if (function == null) return string.Empty;
            string key = function.Name + ".Arg" + (argument + 1).ToString(CultureInfo.InvariantCulture);
            string d = Localizer.FunctionDescriptions.GetLocalizedText(key);
            return d == key ? "value" + (argument + 1).ToString(CultureInfo.InvariantCulture) : d;
        }

        /// <summary>The forms (sets of arguments) a function has.</summary>
        public static int GetOverloads(Function function) => function == null ? 0 : 1;

        /// <summary>How many arguments a form shows (for a function with optional repeating arguments, as many as typed plus one, when <paramref name="typed"/> is given); <paramref name="repeating"/> tells whether the last repeats.</summary>
        public static int GetArgumentCount(Function function, int overload, int typed, out bool repeating)
        {
            repeating = function != null && (function.MaxArgs < 0 || function.MaxArgs > 8);
            if (function == null) return 0;
            if (!repeating) return function.MaxArgs;
            return Math.Max(Math.Max(1, function.MinArgs), typed + 1);
        }

        public static int GetMinimumArgumentCount(Function function, int overload) => function?.MinArgs ?? 0;

        /// <summary>How typed input is read in this language (English reads "5" in a percent cell as 5%).</summary>
        public CalcLanguagePackageEditingBehaviors EditingBehaviors { get; set; } = CalcLanguagePackageEditingBehaviors.PercentageAutoFormat;

        /// <summary>The name a function shows with in this language.</summary>
        public string GetName(Function function) => function?.Name ?? string.Empty;

        /// <summary>The description of a function as a sentence, empty when there is none.</summary>
        public string GetDescription2(Function function)
        {
            if (function == null) return string.Empty;
            string d = Localizer.FunctionDescriptions.GetLocalizedText(function.Name);
            return d == function.Name ? string.Empty : d;
        }

        /// <summary>
        /// The name of argument <paramref name="argument"/> of a function ("number1", "[number2]" shown as "number2"); the
        /// repeating arguments numbered on. <paramref name="optionalIndex"/> and <paramref name="overload"/> pick the form.
        /// </summary>
        public string GetArgumentName(Function function, int argument, int optionalIndex, int overload)
        {
            if (function == null) return string.Empty;
            var a = FunctionSignatures.At(FunctionSignatures.Find(function.Name), argument);
            return a?.Name ?? "value" + (argument + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>True when argument <paramref name="argument"/> of a function may be left out.</summary>
        public bool IsOptionalArgument(Function function, int argument)
        {
            if (function == null) return true;
            var a = FunctionSignatures.At(FunctionSignatures.Find(function.Name), argument);
            return a != null ? a.Optional : argument >= function.MinArgs;
        }

        /// <summary>The kind of value argument <paramref name="argument"/> takes (Object for any value).</summary>
        public CalcEngine.ValueType GetArgumentType(Function function, int argument, int optionalIndex, int overload)
        {
            var a = FunctionSignatures.At(FunctionSignatures.Find(function?.Name), argument);
            return a?.Type ?? CalcEngine.ValueType.Object;
        }

        /// <summary>The word the function dialog shows for a kind of argument ("number", "text"...).</summary>
        public string GetArgumentTypeName(CalcEngine.ValueType type)
        {
            switch (type)
            {
                case CalcEngine.ValueType.Number: return "number";
                case CalcEngine.ValueType.Text: return "text";
                case CalcEngine.ValueType.Logical: return "logical";
                case CalcEngine.ValueType.Reference:
                case CalcEngine.ValueType.UniReference:
                case CalcEngine.ValueType.ReferenceArray:
                case CalcEngine.ValueType.UniReferenceArray: return "reference";
                case CalcEngine.ValueType.Array: return "array";
                default: return "any";
            }
        }
    }
}
