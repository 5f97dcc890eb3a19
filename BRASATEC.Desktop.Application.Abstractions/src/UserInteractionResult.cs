namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// The answer the user gave to a message.
    /// </summary>
    public enum UserInteractionResult
    {
        Ok,
        Cancel,
        Yes,
        No
    }
}
