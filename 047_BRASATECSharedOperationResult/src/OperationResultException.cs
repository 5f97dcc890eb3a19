/*
 * An exception that pairs its message with an OperationResultStatus, which is fixed at
 * construction because the Result setter is private.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BRASATEC.Shared.OperationResult
{
    [ExcludeFromCodeCoverage]
    public class OperationResultException : System.Exception
    {
        public OperationResultStatus Result { get; private set; }

        public OperationResultException(string message, OperationResultStatus result) : base(message)
        {
            this.Result = result;
        }
    }
}
