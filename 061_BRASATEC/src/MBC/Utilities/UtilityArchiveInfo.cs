/*
 * Holds the metadata stored in each run archive's project ID entry, with DependentVariable
 * defaulting to -1; ToString and FromString round-trip it through XmlSerializer, passing an empty
 * string as the second argument.
 */
using System;
using BRASATEC.Data;

namespace BRASATEC.MBC.Utilities
{
    /// <summary>
    /// Metadata for the .util file
    /// </summary>
    public class UtilityArchiveInfo
    {
        public string Generator { get; set; }
        public string Project { get; set; }
        public int DependentVariable { get; set; }
        public DateTime Created { get; set; }

        public UtilityArchiveInfo()
        {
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
