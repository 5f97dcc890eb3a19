namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// The kind of message shown to the user.
    /// </summary>
    public enum UserInteractionIcon
    {
        Info,
        Question,
        Error
    }
}
