namespace BRASATEC.Desktop.Data.HbReg.Core
{
    /// <summary>
    /// The role of a variable of the regression data file.
    /// </summary>
    public enum HbRegVariableType
    {
        /// <summary>
        /// A categorical predictor.
        /// </summary>
        Independent,

        /// <summary>
        /// The variable the model explains.
        /// </summary>
        Dependent
    }
}
