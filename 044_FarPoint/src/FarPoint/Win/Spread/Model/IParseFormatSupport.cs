using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the methods that handle a format when parsing the value.
    /// </summary>
    public interface IParseFormatSupport
    {
        /// <summary>
        /// Gets the parse format of the given cell.
        /// </summary>
        /// <param name="row">Row index of the model.</param>
        /// <param name="column">Column index of the model.</param>
        /// <param name="formatString">Format string</param>
        /// <param name="info">The System.IFormatProvider interface implemented by the formatting information.</param>
        void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info);
        /// <summary>
        /// Sets the parse format to the given cell.
        /// </summary>
        /// <param name="row">Row index of the model.</param>
        /// <param name="column">Column index of the model.</param>
        /// <param name="formatString">Format string.</param>
        /// <param name="info">The System.IFormatProvider interface implemented by the formatting information.</param>
        void SetParseFormat(int row, int column, string formatString, IFormatProvider info);
    }
}
