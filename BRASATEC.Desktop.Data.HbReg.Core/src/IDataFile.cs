namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// Reads the respondents of the data file in order.
    /// </summary>
    public interface IDataFile
    {
        /// <summary>
        /// Fills respondent with the next one; false at the end of the file.
        /// </summary>
        bool ReadNextRespondent(ref Respondent respondent);

        void Close();
    }
}
