/*
 * Describes one column of the data file and turns its field values into text. The constructor
 * requires a number of at least 1 and a non-null code, and the other properties are set
 * afterwards. FormatData chooses its output format from DataType.
 */
namespace UniversalDataExchangeFormat.Format
{
    using System;
    using System.Globalization;
    using UniversalDataExchangeFormat.Serialization;

    /// <summary>
    /// Описывает одну колонку УФОД
    /// </summary>
    public class UdefColumn
    {
        public const string DateFormat = @"dd.MM.yyyy";
        public const string TimeFormat = @"HH:mm:ss";
        public const string DateTimeFormat = @"dd.MM.yyyy HH:mm:ss";

        public UdefColumn(int number, string kspCode)
        {
            if (number < 1)
            {
                throw new ArgumentOutOfRangeException("number");
            }
            if (kspCode == null)
            {
                throw new ArgumentNullException("kspCode");
            }
            Number = number;
            KspCode = kspCode;
        }

        /// <summary>
        /// Номер колонки, начиная с 1
        /// </summary>
        public int Number { get; private set; }

        public string KspCode { get; private set; }

        /// <summary>
        /// FormatData reads DataType only; this Type does not change how values are written.
        /// </summary>
        public columntype Type { get; set; }

        public UdefDataType DataType { get; set; }

        public string Uid { get; set; }

        public string Name { get; set; }

        public string OkeiCode { get; set; }

        public string OkeiName { get; set; }

        public bool IsCummulative { get; set; }

        /// <summary>
        /// Преобразует значение поля в строку файла данных по типу данных колонки; строки
        /// записываются как есть, null - пустой строкой
        /// </summary>
        public string FormatData(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // A string is returned unchanged whatever DataType says, so a date already given as
            // text is not reformatted.
            if (value is string)
            {
                return (string)value;
            }
            switch (DataType)
            {
                case UdefDataType.FloatingPointNumber:
                    // The invariant culture writes a dot as the decimal separator on any machine,
                    // so 2.5 becomes "2.5"; a value with no conversion to double throws here.
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case UdefDataType.Date:
                    // Date keeps day, month and four-digit year joined by dots and drops the time;
                    // Time keeps the 24-hour time with seconds; DateTime writes both, separated by
                    // a space.
                    return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString(DateFormat, CultureInfo.InvariantCulture);
                case UdefDataType.Time:
                    return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString(TimeFormat, CultureInfo.InvariantCulture);
                case UdefDataType.DateTime:
                    return Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
                default:
                    // Any other data type falls back to the value's invariant-culture text, so an
                    // int 42 gives "42".
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
