namespace BRASATEC.Desktop.Data.HbReg.Core
{
    using System.Collections.Generic;

    /// <summary>
    /// The variables of the data file, addressed by zero-based index, and their categories.
    /// </summary>
    public interface IVariableInfo
    {
        string GetVariableLabel(int iVar);

        HbRegVariableType GetVariableType(int iVar);

        int GetVariableCategoryCount(int iVar);

        double GetVariableCategoryValue(int iVar, int iCat);

        /// <summary>
        /// The values of the variable's categories, in category order.
        /// </summary>
        IList<double> GetVariableCategoryValues(int iVar);
    }
}
