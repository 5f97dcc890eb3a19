/*
 * Per-cell parse format, made of a format string and an IFormatProvider, returned through ref
 * parameters.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
    public interface IParseFormatSupport
    {
        void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info); 
        void SetParseFormat(int row, int column, string formatString, IFormatProvider info);
    }
}
