using System.Collections.Generic;
using System.Globalization;
using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.Tests.Support
{
    /// <summary>
    /// Application settings in the invariant culture, with the HB output files switched off.
    /// </summary>
    internal class TestSettings : IApplicationSettings, IGraphData, IOptionalOutputFiles
    {
        public CultureInfo CurrentCulture => CultureInfo.InvariantCulture;
        public GraphData GraphData { get; set; }
        public IEnumerable<string> FileExtensions => new[] { "ALP", "PRC", "LOG" };
        public bool GetFileOption(string fileExtension) => false;
        public void SetFileOption(string fileExtension, bool include) { }
    }
}
