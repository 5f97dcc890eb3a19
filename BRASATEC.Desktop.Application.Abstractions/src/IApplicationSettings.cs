namespace BRASATEC.Desktop.Application.Abstractions
{
    using System.Globalization;

    /// <summary>
    /// Settings of the application that the data and analysis code read.
    /// </summary>
    public interface IApplicationSettings
    {
        /// <summary>
        /// The culture whose list separator and number format files are read and written in.
        /// </summary>
        CultureInfo CurrentCulture { get; }
    }
}
