using System;
using FarPoint.Excel;

/// <summary>
/// Receives the format that FormatConverter works out from an Excel number format code: a format
/// type, or a format string with the culture data (or the negative-red flag) to apply it, on the
/// style object it is given.
/// </summary>
internal interface IFormatApplier
{
    void ApplyFormat(FormatType formatType, object style);
    void ApplyNumberFormatWithFlag(string format, object style, bool flag);
    void ApplyNumberFormatWithProvider(string format, IFormatProvider provider, object style);
    void ApplyNumberFormat(string format, IFormatProvider provider, object style, bool negativeRed);
}
