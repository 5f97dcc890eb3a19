/*
 * Defines the variable model for an MBC setup: variable types, change-notification delegates, and
 * the contract for variables, categories, offstates and dependencies. VariableTable implements it
 * over lists indexed by position, so removing a variable shifts the indices of later ones. Its
 * setters return the table's dirty flag. They raise their change event only when the stored value
 * actually differs.
 */
using System.ComponentModel;

namespace BRASATEC.Desktop.Data.Mbc.Core;

public enum MbcVariableType
{
    [Description("Independent (Categorical)")]
    Independent,
    /// <summary>
    /// VariableTable's info string shows no category count for continuous variables. Its error
    /// query requires at least two categories only for the other two types.
    /// </summary>
    [Description("Independent (Continuous)")]
    IndependentContinuous,
    [Description("Dependent")]
    Dependent,
}

public delegate void VariableDependencyChangedHandler(int iVariable);

public delegate void VariableOffstateChangedHandler(int iVariable, int iCategory, bool bOffstate);

public delegate void VariableTypeChangedHandler(int iVariable, MbcVariableType enumType);

public interface IVariableInfo
{
    event EventHandler VariableLabelChanged;
    event VariableTypeChangedHandler VariableTypeChanged;
    event VariableOffstateChangedHandler VariableOffstateChanged;
    event VariableDependencyChangedHandler VariableDependencyChanged;

    int VariableCount { get; }
    string GetVariableLabel(int iVar);
    IList<string> GetVariableLabels();
    /// <summary>
    /// VariableTable returns the index of the first exact, case-sensitive label match, or -1.
    /// </summary>
    int GetVariableIndex(string strLabel);
    bool SetVariableLabel(int iVar, string strLabel);
    string GetVariableInfoString(int iVar);

    MbcVariableType GetVariableType(int iVar);
    bool SetVariableType(int iVar, MbcVariableType type);
    IEnumerable<int> DependentVariables { get; }

    bool AddVariable(Variable var);
    bool AddVariable(string strLabel, MbcVariableType enumVarType);
    bool RemoveVariable(int iVar);
    bool SetVariableTable(VariableTable table);

    int GetVariableCategoryCount(int iVar);
    string GetVariableCategoryLabel(int iVar, int iCat);
    IList<string> GetVariableCategoryLabels(int iVar);
    bool SetVariableCategoryLabel(int iVar, int iCat, string strLabel);
    double GetVariableCategoryValue(int iVar, int iCat);
    IList<double> GetVariableCategoryValues(int iVar);
    bool SetVariableCategoryValue(int iVar, int iCat, double dValue);
    bool GetVariableCategoryOffstate(int iVar, int iCat);
    /// <summary>
    /// This overload returns the index of the first category flagged as offstate, or -1 if none is.
    /// </summary>
    int GetVariableCategoryOffstate(int iVar);
    bool SetVariableCategoryOffstate(int iVar, int iCat, bool bOffstate);
    bool AddVariableCategory(int iVar, string strLabel, double dValue, bool bOffstate);
    bool RemoveVariableCategory(int iVar, int iCat);

    /// <summary>
    /// VariableTable allows one dependency per dependent variable: lookups throw when none exists,
    /// and DoesDependencyExist throws when several are found.
    /// </summary>
    bool DoDependenciesExist { get; }
    IEnumerable<int> VariablesWithDependencies { get; }
    void GetDependency(int iVar1, ref int iVar2, ref int[] aiCategories);
    int GetDependencyVariable(int iVar1);
    int[] GetDependencyCategories(int iVar1);
    /// <summary>
    /// Replaces the existing entry for iVar1, or adds a new one.
    /// </summary>
    bool SetDependency(int iVar1, int iVar2, int[] aiCategories);
    bool RemoveDependency(int iVar);
    bool DoesDependencyExist(int iVar);

    /// <summary>
    /// VariableTable clears all variables and dependencies, then creates one variable per count
    /// read from the file, with default category labels and zero values.
    /// </summary>
    void BuildVariableTable(string strDataFile, System.Globalization.CultureInfo locale);
}
