using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the support for custom names in the data model.
    /// </summary>
    public interface ICustomNameSupport
    {
        /// <summary>
        /// Assigns the string expression to a custom name.
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <param name="value">A string that contains a cell reference or sequence of cell references.</param>
        /// <param name="baseRow">The current row index.</param>
        /// <param name="baseColumn">The current column index.</param>
        void AddCustomName(string name, string value, int baseRow, int baseColumn);

        /// <summary>
        /// Assigns the expression to a custom name.
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <param name="value">The expression to assign.</param>
        void AddCustomName(string name, Expression value);

        /// <summary>
        /// Removes the custom name.
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        void RemoveCustomName(string name);

        /// <summary>
        /// Gets the string expression of the custom name.
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <param name="baseRow">The current row index.</param>
        /// <param name="baseColumn">The current column index.</param>
        /// <returns>The string expression of the custom name.</returns>
        string GetCustomName(string name, int baseRow, int baseColumn);

        /// <summary>
        /// Gets the expression of the custom name.
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <returns>The expression of the custom name.</returns>
        Expression GetCustomName(string name);

        /// <summary>
        /// Gets the enumerator of all custom names.
        /// </summary>
        /// <returns>The enumerator of the custom names.</returns>
        IEnumerator GetCustomNameEnumerator();
    }

    /// <summary>
    /// Provides the support for clearing custom names.
    /// </summary>
    public interface ICustomNameSupport2
    {
        /// <summary>
        /// Clears all the custom names.
        /// </summary>
        void ClearCustomNames();
    }

    /// <summary>
    /// Provides the support for the verification of custom names.
    /// </summary>
    public interface ICustomNameSupport3 : ICustomNameSupport
    {
        /// <summary>
        /// Verifies the custom name.
        /// </summary>
        /// <param name="name">The name to verify.</param>
        /// <returns>The name to be used.</returns>
        string CheckName(string name);
    }
}
