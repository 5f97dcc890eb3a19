namespace UniversalDataExchangeFormat.Format
{
    /// <summary>
    /// Отчетный период данных УФОД
    /// </summary>
    public class UdefPeriod
    {
        public UdefPeriod(int year, int periodType, int periodNumber, string periodName)
        {
            Year = year;
            PeriodType = periodType;
            PeriodNumber = periodNumber;
            PeriodName = periodName;
        }

        public int Year { get; private set; }

        /// <summary>
        /// Код периодичности по справочнику НСИ
        /// </summary>
        public int PeriodType { get; private set; }

        /// <summary>
        /// Код периода по справочнику НСИ
        /// </summary>
        public int PeriodNumber { get; private set; }

        public string PeriodName { get; private set; }
    }
}
