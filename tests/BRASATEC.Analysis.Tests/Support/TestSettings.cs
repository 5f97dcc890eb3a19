using System.Globalization;
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// Application settings of the tests: files in the invariant culture (comma separated).
    /// </summary>
    internal class TestSettings : IApplicationSettings
    {
        public CultureInfo CurrentCulture => CultureInfo.InvariantCulture;
    }
}
