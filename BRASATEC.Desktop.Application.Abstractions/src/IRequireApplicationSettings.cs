namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// An object that the application hands its settings to before use.
    /// </summary>
    public interface IRequireApplicationSettings
    {
        IApplicationSettings ApplicationSettings { get; set; }
    }
}
