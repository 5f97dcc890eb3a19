/*
 * Declares delegates that convert between numbered rows of string fields and a caller's row type
 * or supply a data stream, plus the UdefDataType value kinds.
 */
namespace UniversalDataExchangeFormat.Format
{
    using System.IO;
    using UniversalDataExchangeFormat.Serialization;

    public delegate TRow UdefConverterOutput<out TRow>(int rowNumber, string[] row);

    public delegate string[] UdefConverterInput<in TRow>(int rowNumber, TRow row);

    public delegate Stream UdefDataStreamProvider();

    public enum UdefDataType
    {
        String,

        FloatingPointNumber,

        Date,

        Time,

        DateTime
    }
}
