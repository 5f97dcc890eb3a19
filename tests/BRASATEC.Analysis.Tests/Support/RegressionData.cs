/*
 * Serves a two-respondent regression data set from memory, as both the data source and the
 * variable description. OpenDataFile hands out a fresh queue over the same respondents on each
 * call, so every open reads from r1 again. Values holds each variable's category values, with none
 * for the rating.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Desktop.Data.HbReg.Core;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// A regression data set held in memory: variable 0 (Size, values 1-3) and 1 (Age, values
    /// 1-2) are the predictors, variable 2 the rating; respondents r1 and r2 answer two tasks each.
    /// </summary>
    internal class RegressionData : IData, IVariableInfo
    {
        /// <summary>
        /// Each task's values are in variable order Size, Age, Rating: r1's first task is size 1,
        /// age 1, rating 5.
        /// </summary>
        public readonly Respondent[] Respondents =
        {
            new Respondent { RespondentID = "r1", Tasks = new[] { Task(1, 1, 5), Task(3, 2, 9) } },
            new Respondent { RespondentID = "r2", Tasks = new[] { Task(2, 1, 4), Task(1, 2, 3) } },
        };

        private static Respondent.Task Task(params double[] values) => new Respondent.Task { Variables = values };

        private readonly string[] _labels = { "Size", "Age", "Rating" };
        /// <summary>
        /// Rating has an empty value list, so its category count is 0.
        /// </summary>
        public readonly double[][] Values = { new double[] { 1, 2, 3 }, new double[] { 1, 2 }, new double[0] };

        public IDataFile OpenDataFile() => new File(Respondents);
        public string GetVariableLabel(int iVar) => _labels[iVar];
        /// <summary>
        /// Only index 2 is the dependent; every other index, even one out of range, reports as
        /// independent.
        /// </summary>
        public HbRegVariableType GetVariableType(int iVar) => iVar == 2 ? HbRegVariableType.Dependent : HbRegVariableType.Independent;
        /// <summary>
        /// An index past 2 throws IndexOutOfRangeException from the array.
        /// </summary>
        public int GetVariableCategoryCount(int iVar) => Values[iVar].Length;
        public double GetVariableCategoryValue(int iVar, int iCat) => Values[iVar][iCat];
        public IList<double> GetVariableCategoryValues(int iVar) => Values[iVar].ToList();

        private class File : IDataFile
        {
            private readonly Queue<Respondent> _left;
            public File(IEnumerable<Respondent> respondents) { _left = new Queue<Respondent>(respondents); }

            /// <summary>
            /// Returns false once both respondents are dequeued and leaves the ref argument
            /// unchanged then.
            /// </summary>
            public bool ReadNextRespondent(ref Respondent respondent)
            {
                if (_left.Count == 0) return false;
                respondent = _left.Dequeue();
                return true;
            }

            public void Close() { }
        }
    }
}
