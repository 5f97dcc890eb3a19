/*
 * Writes a value either by FormatType or by a format string. WriteFormatted and
 * WriteFormattedDefault also take an IFormatProvider, and WriteFormatted and WriteFormattedSimple
 * take an extra boolean.
 */
using FarPoint.Excel;
using System;

internal interface IFormattedValueWriter
{
    void WriteTyped(FormatType type, object value);

    void WriteFormatted(string format, IFormatProvider provider, object value, bool option);

    void WriteFormattedDefault(string format, IFormatProvider provider, object value);

    void WriteFormattedSimple(string format, object value, bool option);
}
