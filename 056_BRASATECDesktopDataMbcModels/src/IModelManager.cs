/*
 * Declares per-dependent-variable model lookup and validation, both of which need the project's
 * variable information.
 */
using BRASATEC.Desktop.Data.Mbc.Core;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
    public interface IModelManager
    {
        bool IsModelValid(int iVariable, IVariableInfo varinfo, ref string[] astrErrors);
        IModel GetModel(int iVariable, IVariableInfo varinfo, bool bReadOnly);
    }
}
