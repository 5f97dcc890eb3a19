namespace BRASATEC.Desktop.Application.Abstractions
{
    using System.Collections.Generic;

    /// <summary>
    /// An object that can check itself and list what is wrong with it.
    /// </summary>
    public interface ISupportErrorQueries
    {
        /// <param name="scopeData">Optional values that narrow or inform the check.</param>
        IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> scopeData = null);
    }
}
