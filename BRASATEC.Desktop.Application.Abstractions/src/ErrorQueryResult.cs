namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// One problem found by an error query.
    /// </summary>
    public class ErrorQueryResult
    {
        public ErrorQueryResult(ErrorQueryResultType type, string message)
        {
            Type = type;
            Message = message;
        }

        public ErrorQueryResultType Type { get; }

        public string Message { get; }
    }
}
