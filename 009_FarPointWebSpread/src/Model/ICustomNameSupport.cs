/*
 * Keeps named custom expressions, added either as text with a base row and column or as an
 * Expression, and read back in the same two forms. ICustomNameSupport2 adds clearing all names.
 */
using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    public interface ICustomNameSupport
    {
        void AddCustomName(string name, string value, int baseRow, int baseColumn);
        void AddCustomName(string name, Expression value);
        void RemoveCustomName(string name);
        string GetCustomName(string name, int baseRow, int baseColumn);
        Expression GetCustomName(string name);
        IEnumerator GetCustomNameEnumerator();
    }

    public interface ICustomNameSupport2
    {
        void ClearCustomNames();
    }
}
