/*
 * Defines four outcome kinds; Success, listed first, is the zero default value.
 */
namespace BRASATEC.Shared.OperationResult
{
    public enum OperationResultStatus
    {
        Success,
        Canceled,
        Warning,
        Failure
    }
}
