namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// Shows a message to the user and returns the answer, so that the data code can ask without
    /// knowing the user interface. A help topic, when given, is offered with the message.
    /// </summary>
    public interface IUserInteraction
    {
        UserInteractionResult Present(string message, string caption, UserInteractionOption options, UserInteractionIcon icon, string helpTopic = null);
    }
}
