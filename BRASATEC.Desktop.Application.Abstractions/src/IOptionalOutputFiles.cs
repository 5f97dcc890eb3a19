namespace BRASATEC.Desktop.Application.Abstractions
{
    using System.Collections.Generic;

    /// <summary>
    /// Settings choosing which optional output files (by extension, e.g. "LOG") a run writes.
    /// </summary>
    public interface IOptionalOutputFiles
    {
        IEnumerable<string> FileExtensions { get; }

        bool GetFileOption(string fileExtension);

        void SetFileOption(string fileExtension, bool include);
    }
}
