namespace BRASATEC.Desktop.WinForms.Data.Core
{
    using BRASATEC.Desktop.Legacy.Demographics;

    /// <summary>
    /// Lets the demographics file view set the file of a project's demographic data.
    /// </summary>
    public class DemographicDataToFileInfoAdapter : IDemographicFileInfo
    {
        private readonly IDemographicData _data;

        public DemographicDataToFileInfoAdapter(IDemographicData data)
        {
            _data = data;
        }

        public string DemographicsFile
        {
            get { return _data.DemographicsFile ?? string.Empty; }
            set { _data.DemographicsFile = value ?? string.Empty; }
        }
    }
}
