/*
 * Carries an outcome status with an optional message; the parameterless constructor defaults to
 * Success, while the other sets both and leaves Message null when omitted.
 */
using System.Diagnostics.CodeAnalysis;

namespace BRASATEC.Shared.OperationResult
{
    [ExcludeFromCodeCoverage]
    public class OperationResult
    {
        public OperationResult()
        {
            Status = OperationResultStatus.Success;
        }

        public OperationResult(OperationResultStatus status, string message = null)
        {
            Status = status;
            Message = message;
        }

        public OperationResultStatus Status { get; set; }

        public string Message { get; set; }
    }
}
