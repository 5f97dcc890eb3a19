namespace UniversalDataExchangeFormat.Format
{
    using System;

    /// <summary>
    /// Ошибка в данных УФОД
    /// </summary>
    public class UdefException : Exception
    {
        public UdefException(string message)
            : base(message)
        { }
    }
}
