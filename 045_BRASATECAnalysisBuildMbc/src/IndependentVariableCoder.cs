/*
 * Codes an independent variable's category, or a fractional code, as part-worth, linear or
 * log-linear values. Every method first checks that the variable is Independent and throws
 * otherwise. The int overloads take a category index. The double overloads take a code, where
 * double.Epsilon returns all zeros or 0.0. Linear and log-linear results are centered on the mean
 * of the category values and divided by their range.
 */
namespace BRASATEC.Analysis.Build.Mbc
{
    using System;
    using System.Linq;

    using BRASATEC.Data.Abstractions;
    using BRASATEC.Data.VariableCoding.Abstractions;
    using BRASATEC.Data.VariableCoding.Core;
    using BRASATEC.Desktop.Data.Mbc.Core;

    internal static class IndependentVariableCoder
    {
        public static int[] PartWorth(IVariableInfo varinfo, int var, int cat)
        {
            if (varinfo.GetVariableType(var) != MbcVariableType.Independent)
            {
                throw new Exception("The variable '" + varinfo.GetVariableLabel(var) + "' cannot be coded as a part-worth function.  Only Independent (Categorical) variables can be used in coding.");
            }

            // Epsilon is passed to the coder as its tolerance. The coder is given the category
            // positions, not their values, so a category codes as itself even while the values
            // are unset (all 0 in a new project), which part-worth coding allows.
            var coder = VariableCoderFactory.That.Create(Data.Abstractions.VariableType.Categorical, VariableCodingMethod.PartWorth, Enumerable.Range(0, varinfo.GetVariableCategoryCount(var)).Select(c => (double)c), double.Epsilon);
            // The coder was built on positions 0..n-1, so the category index itself is the value
            // to code.
            var value = cat;

            // The coder's double output is converted to ints for the integer overload.
            return coder.CodeValue(value).Select(x =>
            {                
                return Convert.ToInt32(x);
            }).ToArray();
        }

        public static double[] PartWorth(IVariableInfo varinfo, int var, double code)
        {
            if (varinfo.GetVariableType(var) != MbcVariableType.Independent)
            {
                throw new Exception("The variable '" + varinfo.GetVariableLabel(var) + "' cannot be coded as a part-worth function.  Only Independent (Categorical) variables can be used in coding.");
            }

            int cc = varinfo.GetVariableCategoryCount(var);
            // The code must lie between 0 and the last category index.
            if (code < 0 || code > cc - 1) { throw new Exception("Extrapolated values cannot be used with part worth coding."); }

            // There is one column fewer than the category count, so category 0 codes as all zeros.
            double[] pw = new double[cc - 1];
            if (code != double.Epsilon)
            {
                int floor = Convert.ToInt32(Math.Floor(code));
                int ceil = Convert.ToInt32(Math.Ceiling(code));
                // For example, with 4 categories and code 1.25, floor is 1, ceil is 2 and frac is
                // 0.25, giving [0.75, 0.25, 0]. Code 2 gives floor = ceil = 2, giving [0, 1, 0].
                double frac = code % 1;

                if (floor > 0) { pw[floor - 1] = 1 - frac; }
                if (floor < ceil) { pw[ceil - 1] = frac; }
            }
            return pw;
        }

        public static double Linear(IVariableInfo varinfo, int var, int cat)
        {
            if (varinfo.GetVariableType(var) != MbcVariableType.Independent)
            {
                throw new Exception("The variable '" + varinfo.GetVariableLabel(var) + "' cannot be coded as a linear function.  Only Independent (Categorical) variables can be used in coding.");
            }

            var catValues = varinfo.GetVariableCategoryValues(var).ToArray();

            // For example, with values 10, 20, 30 and cat 0, the result is (10 - 20) / (30 - 10) =
            // -0.5. Equal values make the range zero, which gives NaN.
            return ((catValues[cat]) - catValues.Average()) / (catValues.Max() - catValues.Min());
        }

        public static double Linear(IVariableInfo varinfo, int var, double code)
        {
            if (varinfo.GetVariableType(var) != MbcVariableType.Independent)
            {
                throw new Exception("The variable '" + varinfo.GetVariableLabel(var) + "' cannot be coded as a linear function.  Only Independent (Categorical) variables can be used in coding.");
            }

            if (code == double.Epsilon) { return 0.0; }

            var catValues = varinfo.GetVariableCategoryValues(var).ToArray();

            // ToValue gets the code plus one, and its result is centered and scaled as in the
            // integer overload.
            var codedValue = ValueCodeMapping.ToValue(code + 1, catValues);

            return (codedValue - catValues.Average()) / (catValues.Max() - catValues.Min());
        }

        public static double LogLinear(IVariableInfo varinfo, int var, int cat)
        {
            if (varinfo.GetVariableType(var) != MbcVariableType.Independent)
            {
                throw new Exception("The variable '" + varinfo.GetVariableLabel(var) + "' cannot be coded as a log-linear function.  Only Independent (Categorical) variables can be used in coding.");
            }

            // Category values are logged first, so a zero value gives negative infinity and a
            // negative value gives NaN. For example, values 1, e, e² become 0, 1, 2, and cat 2
            // gives (2 - 1) / 2 = 0.5.
            var catValues = varinfo.GetVariableCategoryValues(var).Select(d => Math.Log(d)).ToArray();

            return (catValues[cat] - catValues.Average()) / (catValues.Max() - catValues.Min());
        }

        public static double LogLinear(IVariableInfo varinfo, int var, double code)
        {
            if (varinfo.GetVariableType(var) != MbcVariableType.Independent)
            {
                throw new Exception("The variable '" + varinfo.GetVariableLabel(var) + "' cannot be coded as a log-linear function.  Only Independent (Categorical) variables can be used in coding.");
            }

            // A code of double.Epsilon returns 0.0 before any category values are read.
            if (code == double.Epsilon) { return 0.0; }

            var catValues = varinfo.GetVariableCategoryValues(var).Select(d => Math.Log(d)).ToArray();

            var codedValue = ValueCodeMapping.ToValue(code + 1, catValues);

            return (codedValue - catValues.Average()) / (catValues.Max() - catValues.Min());
        }
    }
}
