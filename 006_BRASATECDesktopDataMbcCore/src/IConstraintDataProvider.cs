/*
 * Declares the source of variable specifications that constraints are built against. Each spec can
 * be looked up by position or by string id. Each GetVariableSpec overload fills caller-supplied
 * ref parameters rather than returning an object. One shape gives a single independent variable
 * with its categories; the other gives a label, several variables and a mapping. ModelChanged lets
 * consumers refresh when the specs change.
 */
using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Desktop.Data.Mbc.Core;

public interface IConstraintDataProvider
{
    event EventHandler ModelChanged;

    int NumVariableSpecs { get; }
    bool IsGroup(int idx);
    bool IsGroup(string id);
    void GetVariableSpec(int idx, ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories);
    void GetVariableSpec(int idx, ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping);
    void GetVariableSpec(string id, ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories);
    void GetVariableSpec(string id, ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping);
    string GetVariableSpecID(int idx);
    AttributeCodingMethod GetVariableSpecCoding(string id);
    bool ContainsVariableSpec(string id);
}
