/*
 * Holds the metadata stored inside a utility archive: its generator, owning project, dependent
 * variable and creation time. It converts to and from an XML string through the generic
 * serializer.
 */
using BRASATEC.Data.XmlSerializers.Core;
using System;
using System.Diagnostics.CodeAnalysis;

namespace BRASATEC.Desktop.Data.Mbc.Utilities
{
    [ExcludeFromCodeCoverage]
    public class UtilityArchiveInfo
    {
        public string Generator { get; set; }
        public string Project { get; set; }
        public int DependentVariable { get; set; }
        public DateTime Created { get; set; }

        public UtilityArchiveInfo()
        {
            // Starts at -1 so that a new instance does not claim variable 0.
            DependentVariable = -1;
        }

        public override string ToString()
        {
            return XmlSerializer<UtilityArchiveInfo>.WriteToString(this, "");
        }

        public static UtilityArchiveInfo FromString(string s)
        {
            return XmlSerializer<UtilityArchiveInfo>.ReadFromString(s, "");
        }
    }
}
