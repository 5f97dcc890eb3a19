using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the support for custom functions in the data model.
    /// </summary>
    public interface ICustomFunctionSupport
    {
        /// <summary>
        /// Adds a custom function.
        /// </summary>
        /// <param name="functionInfo">The information of the function to add.</param>
        void AddCustomFunction(FunctionInfo functionInfo);

        /// <summary>
        /// Removes the custom function with the specified name.
        /// </summary>
        /// <param name="name">The name of the function to remove.</param>
        void RemoveCustomFunction(string name);

        /// <summary>
        /// Gets the custom function with the specified name.
        /// </summary>
        /// <param name="name">The name of the function to get.</param>
        /// <returns>The information of the function.</returns>
        FunctionInfo GetCustomFunction(string name);

        /// <summary>
        /// Gets the enumerator of all custom functions.
        /// </summary>
        /// <returns>The enumerator of the custom functions.</returns>
        IEnumerator GetCustomFunctionEnumerator();
    }

    /// <summary>
    /// Provides the support for clearing custom functions.
    /// </summary>
    public interface ICustomFunctionSupport2
    {
        /// <summary>
        /// Clears all the custom functions.
        /// </summary>
        void ClearCustomFunctions();
    }
}
