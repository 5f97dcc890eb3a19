namespace BRASATEC.Desktop.Data.HbReg.Utilities
{
    using System;

    /// <summary>
    /// What a utility run of the HB regression program says of itself.
    /// </summary>
    public class UtilityArchiveInfo
    {
        public DateTime Created { get; set; }
    }
}
