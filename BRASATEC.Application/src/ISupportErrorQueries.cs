using System.Collections.Generic;

namespace BRASATEC.Application
{
    /// <summary>
    /// An object that can list the problems that keep it from being used.
    /// </summary>
    public interface ISupportErrorQueries
    {
        IEnumerable<IErrorQueryInfo> QueryErrors(object obj = null);
    }
}
