using BRASATEC.Desktop.Data.HbReg.Core;
using BRASATEC.Data.VariableCoding.Abstractions;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace BRASATEC.Analysis.Build.HbReg
{
   /// <summary>
   /// Codes categories of independent variables for the per-respondent regression; every method
   /// rejects any other variable type before coding.
   /// </summary>
   static internal class IndependentVariableCoder
   {
      #region Part-Worth Coding Functions
      
      /// <summary>
		/// Defines the 0-1 coding for the part-worths model
		/// </summary>
      /// <param name="varinfo">Variable information</param>
      /// <param name="var">Variable index</param>
      /// <param name="cat">Category index (zero based)</param>
		/// <returns>Unit coding</returns>
      /// <exception cref="System.Exception"></exception>
      public static int[] PartWorth(IVariableInfo varinfo, int var, int cat)
      {
         if (varinfo.GetVariableType(var) != HbRegVariableType.Independent)
         {
            throw new Exception(string.Format("The variable '{0}' cannot be coded as a part-worth function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));
         }

         // The factory's coder does the 0-1 coding over the variable's category positions (the
         // values may be unset, all 0); its result is converted to integers, so only exact 0 or 1
         // entries are meaningful here.
         var coder = Data.VariableCoding.Core.VariableCoderFactory.That.Create(
            Data.Abstractions.VariableType.Categorical
            , VariableCodingMethod.PartWorth
            , Enumerable.Range(0, varinfo.GetVariableCategoryCount(var)).Select(c => (double)c)
            , double.Epsilon
            );

         double vcat = cat;
         return coder.CodeValue(vcat).Select(x => Convert.ToInt32(x)).ToArray();
      }

      /// <summary>
		/// Defines the interpolated 0-1 coding for the part-worths model
		/// </summary>
      /// <param name="varinfo">Variable information</param>
      /// <param name="var">Variable index</param>
      /// <param name="code">Category code (zero based, may lie between categories)</param>
		/// <returns>Unit coding (array of length 'categories - 1')</returns>
      /// <exception cref="System.Exception"></exception>
      public static double[] PartWorth(IVariableInfo varinfo, int var, double code)
      {
         if (varinfo.GetVariableType(var) != HbRegVariableType.Independent)
         {
            throw new Exception(string.Format("The variable '{0}' cannot be coded as a part-worth function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));
         }
         int categories = varinfo.GetVariableCategoryCount(var);

         // A code must lie within the category range 0 to categories - 1; for example, with 4
         // categories a code of 3.2 is rejected.
         if (code < 0 || code > categories - 1d)
         {
            throw new Exception("Extrapolated values cannot be used with part worth coding.");
         }
         
         // One dummy per category after the first, so category 0 is all zeros.
         double[] dummies = new double[categories - 1];
         // double.Epsilon marks a code with no value and leaves every dummy at zero.
         if (code != double.Epsilon)
         {
            int floor = Convert.ToInt32(Math.Floor(code));
            int ceil = Convert.ToInt32(Math.Ceiling(code));
            // The fractional part weights the higher category; for example, code 1.3 gives
            // dummies[0] = 0.7 and dummies[1] = 0.3.
            double upper = code % 1;

            // Category 0 has no dummy, so for a code between 0 and 1 only the upper category gets
            // a weight.
            if (floor > 0)
               dummies[floor - 1] = 1 - upper;
            // For a whole-number code floor equals ceil, so only dummies[floor - 1] is set, to 1.
            if (floor < ceil)
               dummies[ceil - 1] = upper;
         }
         return dummies;
      }

      /// <summary>
      /// Defines the linear coding for the linear model
      /// </summary>
      /// <param name="varinfo">Variable information</param>
      /// <param name="var">Variable index</param>
      /// <param name="cat">Category index (zero based)</param>
      /// <returns>Centered and scaled category value</returns>
      /// <exception cref="System.Exception"></exception>
      public static double Linear(IVariableInfo varinfo, int var, int cat)
      {
         if (varinfo.GetVariableType(var) != HbRegVariableType.Independent)
         {
            throw new Exception(string.Format("The variable '{0}' cannot be coded as a linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));
         }

         double[] vals = varinfo.GetVariableCategoryValues(var).ToArray();
         // Centres on the mean of the category values and divides by their range; for example,
         // with values 1, 2, 3, 6, category 3 gives (6 - 3) / 5 = 0.6. Equal values give a zero
         // range.
         return (vals[cat] - vals.Average()) / (vals.Max() - vals.Min());
      }

      /// <summary>
      /// Defines the linear coding for the linear model
      /// </summary>
      /// <param name="varinfo">Variable information</param>
      /// <param name="var">Variable index</param>
      /// <param name="code">Category code</param>
      /// <returns>Centered and scaled category value</returns>
      /// <exception cref="System.Exception"></exception>
      public static double Linear(IVariableInfo varinfo, int var, double code)
      {
         if (varinfo.GetVariableType(var) != HbRegVariableType.Independent)
         {
            throw new Exception(string.Format("The variable '{0}' cannot be coded as a linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));
         }
         else if (code == double.Epsilon)
         {
            return 0.0d;
         }
         double[] vals = varinfo.GetVariableCategoryValues(var).ToArray();
         // The code is shifted by one before it is mapped onto the category values.
         return (Data.VariableCoding.Core.ValueCodeMapping.ToValue(code+1, vals) - vals.Average()) / (vals.Max() - vals.Min());
      }
      /// <summary>
      /// Defines the log-linear coding for the log-linear model
      /// </summary>
      /// <param name="varinfo">Variable information</param>
      /// <param name="var">Variable index</param>
      /// <param name="cat">Category index (zero based)</param>
      /// <returns>Centered and scaled log of the category value</returns>
      /// <exception cref="System.Exception"></exception>
      public static double LogLinear(IVariableInfo varinfo, int var, int cat)
      {
         if (varinfo.GetVariableType(var) != HbRegVariableType.Independent)
         {
            throw new Exception(string.Format("The variable '{0}' cannot be coded as a log-linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));
         }
         // Logs are taken before centring and scaling, so every category value must be positive.
         double[] vals = varinfo.GetVariableCategoryValues(var).Select(d => Math.Log(d)).ToArray();
         return (vals[cat] - vals.Average()) / (vals.Max() - vals.Min());
      }

      /// <summary>
      /// Defines the log-linear coding for the log-linear model
      /// </summary>
      /// <param name="varinfo">Variable information</param>
      /// <param name="var">Variable index</param>
      /// <param name="code">Category code</param>
      /// <returns>Centered and scaled log of the category value</returns>
      /// <exception cref="System.Exception"></exception>
      public static double LogLinear(IVariableInfo varinfo, int var, double code)
      {
         if (varinfo.GetVariableType(var) != HbRegVariableType.Independent)
         {
            throw new Exception(string.Format("The variable '{0}' cannot be coded as a log-linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));
         }
         else if (code == double.Epsilon)
         {
            return 0.0d;
         }
         double[] vals = varinfo.GetVariableCategoryValues(var).Select(d => Math.Log(d)).ToArray();
         return (Data.VariableCoding.Core.ValueCodeMapping.ToValue(code+1, vals) - vals.Average()) / (vals.Max() - vals.Min());
      }

      #endregion
   }
}
