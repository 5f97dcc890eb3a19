namespace BRASATEC.Desktop.Application.Abstractions
{
    using System.Collections.Generic;

    /// <summary>
    /// Collects the problems an error query finds, in the order found.
    /// </summary>
    public class ErrorQueryResultList : List<ErrorQueryResult>
    {
        public ErrorQueryResultList()
        {
        }

        public ErrorQueryResultList(IEnumerable<ErrorQueryResult> results)
            : base(results)
        {
        }

        public void Add(ErrorQueryResultType type, string message)
        {
            Add(new ErrorQueryResult(type, message));
        }
    }
}
