namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// How serious a reported problem is; an Error stops the work that needs the object.
    /// </summary>
    public enum ErrorQueryResultType
    {
        Information,
        Warning,
        Error
    }
}
