namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// The answers offered with a message.
    /// </summary>
    public enum UserInteractionOption
    {
        Ok,
        YesNoCancel
    }
}
