/*
 * Registers, removes, looks up and enumerates custom calculation functions by name.
 * ICustomFunctionSupport2 separately adds clearing all of them.
 */
using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    public interface ICustomFunctionSupport
    {
        void AddCustomFunction(FunctionInfo functionInfo);
        void RemoveCustomFunction(string name);
        FunctionInfo GetCustomFunction(string name);
        IEnumerator GetCustomFunctionEnumerator();
    }

    public interface ICustomFunctionSupport2
    {
        void ClearCustomFunctions();
    }
}
