/*
 * Declares an accumulator that stores a fit and utilities for each record and draw.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System;

    /// <summary>
    /// Stores every draw for each person.
    /// </summary>
    public interface IIndividualDrawsAccumulator : IDrawAccumulator, IDisposable
    {
        int RecordCount
        {
            get;
        }

        int DrawCount
        {
            get;
        }

        /// <summary>
        /// Get takes its outputs by ref, so an implementation may fill the caller's array or
        /// replace it.
        /// </summary>
        void Get(int idx, int draw, ref double fit, ref double[] utilities);
        void Set(int idx, int draw, double fit, double[] utilities);
    }
}
