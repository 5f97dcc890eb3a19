/*
 * Adds a typed Model payload to the outcome; the only constructor takes status, message and model,
 * passing status and message to the base.
 */
using System.Diagnostics.CodeAnalysis;

namespace BRASATEC.Shared.OperationResult
{
    [ExcludeFromCodeCoverage]
    public class OperationResult<TModel> : OperationResult
    {
        public OperationResult(OperationResultStatus status, string message, TModel model) : base(status, message) 
        {
            Model = model;
        }

        public TModel Model { get; set; }
    }
}
