using System.Collections.Generic;

namespace BRASATEC.Application
{
    /// <summary>
    /// The problems an error query found.
    /// </summary>
    public class ErrorQueryList : List<IErrorQueryInfo>
    {
    }
}
