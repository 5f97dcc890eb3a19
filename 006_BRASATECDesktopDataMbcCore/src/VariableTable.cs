using System.Xml.Serialization;
using BRASATEC.Extensions.Core;
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.Data.Mbc.Core;

/// <summary>
/// A class that stores the set of variables for an MBC model.
/// </summary>
public class VariableTable : IVariableInfo, ISupportDirtyEvents, ISupportErrorQueries
{
    /// <summary>
    /// Dependencies refer to variables by their index in this list, so removing or reordering
    /// variables shifts what those indices point to.
    /// </summary>
    protected List<Variable> lstVariables = new List<Variable>();
    protected List<VariableDependency> lstDependencies = new List<VariableDependency>();

    /// <summary>
    /// Once set, this stays true until ClearDirty is called. The mutators return it, so true means
    /// the table has unsaved changes, not that this particular call changed something.
    /// </summary>
    private bool bIsDirty;

    #region Constructors

    /// <summary>
    /// A variable table.
    /// </summary>
    public VariableTable()
    {
    }

    #endregion Constructors

    private event EventHandler eventVariableLabelChanged;
    /// <summary>
    /// A handler that indicates the label of a variable or one of its categories has changed.
    /// </summary>
    public event EventHandler VariableLabelChanged
    {
        // The same handler is subscribed at most once. A repeated add is ignored, so each change
        // raises the event only once per handler.
        add
        {
            if (eventVariableLabelChanged == null || !eventVariableLabelChanged.GetInvocationList().Contains(value))
            {
                eventVariableLabelChanged += value;
            }
        }
        remove
        {
            eventVariableLabelChanged -= value;
        }
    }

    private event VariableTypeChangedHandler eventVariableTypeChanged;
    /// <summary>
    /// A handler that indicates the type of a variable has changed.
    /// </summary>
    public event VariableTypeChangedHandler VariableTypeChanged
    {
        // Duplicate subscriptions are ignored, as for VariableLabelChanged.
        add
        {
            if (eventVariableTypeChanged == null || !eventVariableTypeChanged.GetInvocationList().Contains(value))
            {
                eventVariableTypeChanged += value;
            }
        }
        remove
        {
            eventVariableTypeChanged -= value;
        }
    }

    private event VariableOffstateChangedHandler eventVariableOffstateChanged;
    /// <summary>
    /// A handler that indicates the offstate for a variable has changed.
    /// </summary>
    public event VariableOffstateChangedHandler VariableOffstateChanged
    {
        // Duplicate subscriptions are ignored, as for VariableLabelChanged.
        add
        {
            if (eventVariableOffstateChanged == null || !eventVariableOffstateChanged.GetInvocationList().Contains(value))
            {
                eventVariableOffstateChanged += value;
            }
        }
        remove
        {
            eventVariableOffstateChanged -= value;
        }
    }

    private event VariableDependencyChangedHandler eventVariableDependencyChanged;
    /// <summary>
    /// A handler that indicates the dependency for a variable has changed.
    /// </summary>
    public event VariableDependencyChangedHandler VariableDependencyChanged
    {
        // Duplicate subscriptions are ignored, as for VariableLabelChanged.
        add
        {
            if (eventVariableDependencyChanged == null || !eventVariableDependencyChanged.GetInvocationList().Contains(value))
            {
                eventVariableDependencyChanged += value;
            }
        }
        remove
        {
            eventVariableDependencyChanged -= value;
        }
    }

    /// <summary>
    /// The array of variables.
    /// </summary>
    [XmlElement("Variable")]
    public Variable[] Variables
    {
        get
        {
            // Each read makes a new array copy, so editing that array does not change the table.
            return lstVariables.ToArray();
        }
        set
        {
            // The XML serializer sets this property. A null value leaves the table with no
            // variables.
            lstVariables.Clear();
            if (value != null)
            {
                // The incoming array is copied into a new list.
                lstVariables = new List<Variable>(value);
            }
        }
    }

    /// <summary>
    /// The array of variable dependencies.
    /// </summary>
    [XmlElement("ConditionalDependency")]
    public VariableDependency[] Dependencies
    {
        get
        {
            // Returns a new array copy on each read.
            return lstDependencies.ToArray();
        }
        set
        {
            lstDependencies.Clear();
            if (value != null)
            {
                // A null value leaves the table with no dependencies.
                lstDependencies = new List<VariableDependency>(value);
            }
        }
    }

    /// <summary>
    /// This indexer has no bounds check, so a bad index throws the list's own out-of-range
    /// exception.
    /// </summary>
    [XmlIgnore]
    public Variable this[int iIdx]
    {
        get
        {
            return lstVariables[iIdx];
        }
        set
        {
            lstVariables[iIdx] = value;
        }
    }

    /// <summary>
    /// The number of defined variables.
    /// </summary>
    [XmlIgnore]
    public int VariableCount
    {
        get
        {
            return lstVariables.Count;
        }
    }

    /// <summary>
    /// The number of defined variable dependencies.
    /// </summary>
    [XmlIgnore]
    public int DependencyCount
    {
        get
        {
            return lstDependencies.Count;
        }
    }

    /// <summary>
    /// Gets the categorical values for the specified variables or their categories are all initialized.
    /// </summary>
    [XmlIgnore]
    public bool VariableCategoryValuesInitialized
    {
        get
        {
            // The initialized state must be all or none. For example, with 3 variables, 0
            // initialized returns false and 3 returns true, but 1 or 2 throws.
            int iNumInitialized = 0;
            for (int iVar = 0; iVar < lstVariables.Count; iVar++)
            {
                if (this[iVar].CategoryValuesInitialized)
                {
                    iNumInitialized++;
                }
            }
            if (iNumInitialized != 0 && iNumInitialized != lstVariables.Count)
            {
                throw new Exception("Some variables have initialized category values while others do not.");
            }
            // An empty table reports false.
            return (iNumInitialized > 0);
        }
    }

    /// <summary>
    /// Gets the labels for the specified variables initialized.
    /// </summary>
    [XmlIgnore]
    public bool VariableLabelsInitialized
    {
        get
        {
            // A label counts as initialized when it is non-null and non-empty. The same
            // all-or-none rule applies.
            int iNumInitialized = 0;
            for (int iVar = 0; iVar < lstVariables.Count; iVar++)
            {
                if (this[iVar].Label != null && this[iVar].Label.Length > 0)
                {
                    iNumInitialized++;
                }
            }
            if (iNumInitialized != 0 && iNumInitialized != lstVariables.Count)
            {
                throw new Exception("Some variables have initialized labels while others do not.");
            }
            return  iNumInitialized > 0;
        }
    }

    /// <summary>
    /// Gets the labels for the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <returns>The label as a string.</returns>
    public string GetVariableLabel(int iVar)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        return lstVariables[iVar].Label;
    }
    /// <summary>
    /// The labels come back in variable order, so a label's position is the variable index.
    /// </summary>
    public IList<string> GetVariableLabels() => lstVariables.Select(v => v.Label).AsArray();

    /// <summary>
    /// Gets the variable index that corresponds to the specified label.
    /// </summary>
    /// <param name="strLabel">The label for which to get the variable index.</param>
    /// <returns>The variable index or -1.</returns>
    public int GetVariableIndex(string strLabel)
    {
        // Uses exact, case-sensitive matching and returns the first variable whose label matches.
        // Any failure, including no match, gives -1.
        try
        {
            return lstVariables.Select((v, i) => new { Label = v.Label, Index = i })
                               .First(x => x.Label == strLabel).Index;
        }
        catch
        {
            return -1;
        }
    }

    /// <summary>
    /// Sets the label for the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="strLabel">The label.</param>
    /// <returns><c>true</c> if the table's label value changed successfully; otherwise, <c>false</c>.</returns>
    public bool SetVariableLabel(int iVar, string strLabel)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        // The label is trimmed before it is compared and stored, so "  A " equals a stored "A" and
        // nothing is raised. A null label throws here.
        if (strLabel.Trim() != lstVariables[iVar].Label)
        {
            lstVariables[iVar].Label = strLabel.Trim();
            SetDirty();
            // The event fires only when the stored label actually changes.
            if (eventVariableLabelChanged != null)
            {
                eventVariableLabelChanged(this, EventArgs.Empty);
            }
        }
        return bIsDirty;
    }

    /// <summary>
    /// Gets the information for the specified variable as a display string.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <returns>The information as a display string.</returns>
    public string GetVariableInfoString(int iVar)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        string strLabel = lstVariables[iVar].Label;
        switch (lstVariables[iVar].VariableType)
        {
            case MbcVariableType.Independent:
            case MbcVariableType.Dependent:
                // Categorical types show their category count. Continuous types show only the
                // label and the type.
                return string.Format("{0} [{1}, {2} categories]", strLabel, lstVariables[iVar].VariableType.ToDescription(), GetVariableCategoryCount(iVar));
            case MbcVariableType.IndependentContinuous:
                return string.Format("{0} [{1}]", strLabel, lstVariables[iVar].VariableType.ToDescription());
            default:
                throw new Exception("The attribute coding method is invalid.");
        }
    }

    /// <summary>
    /// Gets the type for the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <returns>The type.</returns>
    public MbcVariableType GetVariableType(int iVar)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        return lstVariables[iVar].VariableType;
    }

    /// <summary>
    /// Sets the type for the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="type">The type.</param>
    /// <returns><c>true</c> if the table's type value changed successfully; otherwise, <c>false</c>.</returns>
    public bool SetVariableType(int iVar, MbcVariableType type)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        // The event fires only when the type really changes. Handlers receive the index and the
        // new type.
        if (type != lstVariables[iVar].VariableType)
        {
            lstVariables[iVar].VariableType = type;
            SetDirty();
            if (eventVariableTypeChanged != null)
            {
                eventVariableTypeChanged(iVar, type);
            }
        }
        return bIsDirty;
    }
    /// <summary>
    /// Yields indices in ascending order, evaluated each time it is enumerated.
    /// </summary>
    public IEnumerable<int> DependentVariables => lstVariables.Select((v, i) => new { Var = v, Index = i }).Where(x => x.Var.VariableType == MbcVariableType.Dependent).Select(x => x.Index);

    /// <summary>
    /// Adds the variable to the table.
    /// </summary>
    /// <param name="var">The variable.</param>
    /// <returns><c>true</c> if the variable was added successfully; otherwise, <c>false</c>.</returns>
    public bool AddVariable(Variable var)
    {
        lstVariables.Add(var);
        SetDirty();
        return bIsDirty;
    }

    /// <summary>
    /// Adds a variable to the table using the specified label and type.
    /// </summary>
    /// <param name="strLabel">The label.</param>
    /// <param name="enumVarType">The type.</param>
    /// <returns><c>true</c> if the variable was added successfully; otherwise, <c>false</c>.</returns>
    public bool AddVariable(string strLabel, MbcVariableType enumVarType)
    {
        return AddVariable(new Variable(strLabel, enumVarType));
    }

    /// <summary>
    /// Removes the specified variable from the table.
    /// </summary>
    /// <param name="iVar">The index of the variable to remove.</param>
    /// <returns><c>true</c> if the variable was removed successfully; otherwise, <c>false</c>.</returns>
    public bool RemoveVariable(int iVar)
    {
        // Later variables move down one index. Stored dependencies keep their old indices, and
        // QueryErrors warns about any index that is then out of range.
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        lstVariables.RemoveAt(iVar);
        SetDirty();
        return bIsDirty;
    }

    /// <summary>
    /// Sets the variable table.
    /// </summary>
    /// <param name="table">The table.</param>
    /// <returns><c>true</c> if the variable table was set successfully; otherwise, <c>false</c>.</returns>
    public bool SetVariableTable(VariableTable table)
    {
        // The lists are shared with the given table, not copied, so later edits through either
        // table affect both. A null table changes nothing. No change events are raised, only
        // DirtyChanged.
        if (table != null)
        {
            lstVariables = table.lstVariables;
            lstDependencies = table.lstDependencies;
            SetDirty();
        }
        return bIsDirty;
    }

    /// <summary>
    /// Gets the category count for the the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <returns>The category count.</returns>
    public int GetVariableCategoryCount(int iVar)
    {
        // These category getters do not validate indices, so bad ones throw the list's own
        // exceptions.
        return lstVariables[iVar].CategoryCount;
    }

    /// <summary>
    /// Gets the label for the specified category of the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="iCat">The category index.</param>
    /// <returns>The label as a string.</returns>
    public string GetVariableCategoryLabel(int iVar, int iCat)
    {
        return lstVariables[iVar][iCat].Label;
    }

    public IList<string> GetVariableCategoryLabels(int iVar) => lstVariables[iVar].Categories.Select(c => c.Label).AsArray();

    /// <summary>
    /// Sets the label for the specified category of the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="iCat">The category index.</param>
    /// <param name="strLabel">The label.</param>
    /// <returns><c>true</c> if the table's variable category label value changed successfully; otherwise, <c>false</c>.</returns>
    public bool SetVariableCategoryLabel(int iVar, int iCat, string strLabel)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();
        // Trimmed before comparing, as for variable labels. Only the dirty flag changes;
        // VariableLabelChanged is not raised for categories.
        if (strLabel.Trim() != lstVariables[iVar][iCat].Label)
        {
            lstVariables[iVar][iCat].Label = strLabel.Trim();
            SetDirty();
        }
        return bIsDirty;
    }

    /// <summary>
    /// Gets the value for the specified category of the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="iCat">The category index.</param>
    /// <returns>The value.</returns>
    public double GetVariableCategoryValue(int iVar, int iCat)
    {
        return lstVariables[iVar][iCat].Value;
    }

    public IList<double> GetVariableCategoryValues(int iVar) => lstVariables[iVar].Categories.Select(c => c.Value).AsArray();

    /// <summary>
    /// Sets the value for the specified category of the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="iCat">The category index.</param>
    /// <param name="dValue">The value.</param>
    /// <returns><c>true</c> if the table's variable category value changed successfully; otherwise, <c>false</c>.</returns>
    public bool SetVariableCategoryValue(int iVar, int iCat, double dValue)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();
        // Exact double comparison, so any different value, however small the difference, marks the
        // table dirty.
        if (dValue != lstVariables[iVar][iCat].Value)
        {
            lstVariables[iVar][iCat].Value = dValue;
            SetDirty();
        }
        return bIsDirty;
    }

    /// <summary>
    /// Gets whether the specified category of the specified variable is an offstate.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="iCat">The category index.</param>
    /// <returns><c>true</c> if the variable's category is an offstate; otherwise, <c>false</c>.</returns>
    public bool GetVariableCategoryOffstate(int iVar, int iCat)
    {
        return lstVariables[iVar][iCat].Offstate;
    }

    /// <summary>
    /// Gets the index of the offstate category for the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <returns>The offstate category index or -1.</returns>
    public int GetVariableCategoryOffstate(int iVar)
    {
        // Only the first offstate is returned, even if several categories are flagged.
        for (int iCat = 0; iCat < lstVariables[iVar].CategoryCount; iCat++)
        {
            if (lstVariables[iVar][iCat].Offstate) return iCat;
        }
        return -1;
    }

    /// <summary>
    /// Sets whether the specified category of the specified variable is an offstate.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="iCat">The category index.</param>
    /// <param name="bOffstate"><c>true</c> if the category is an offstate; otherwise, <c>false</c>.</param>
    /// <returns><c>true</c> if the table's variable category value changed successfully; otherwise, <c>false</c>.</returns>
    public bool SetVariableCategoryOffstate(int iVar, int iCat, bool bOffstate)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();
        // Setting a category as offstate does not clear the flag on the variable's other
        // categories.
        if (bOffstate != lstVariables[iVar][iCat].Offstate)
        {
            lstVariables[iVar][iCat].Offstate = bOffstate;
            SetDirty();
            if (eventVariableOffstateChanged != null)
            {
                eventVariableOffstateChanged(iVar, iCat, bOffstate);
            }
        }
        return bIsDirty;
    }

    /// <summary>
    /// Adds a category to the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="strLabel">The label.</param>
    /// <param name="dValue">The value.</param>
    /// <param name="bOffstate"><c>true</c> if the category is an offstate; otherwise, <c>false</c>.</param>
    /// <returns><c>true</c> if the category was added successfully; otherwise, <c>false</c>.</returns>
    public bool AddVariableCategory(int iVar, string strLabel, double dValue, bool bOffstate)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        // The category is appended at the end, with no check on its value or offstate flag.
        lstVariables[iVar].AddCategory(new VariableCategory { Label = strLabel, Value = dValue, Offstate = bOffstate });
        SetDirty();
        return bIsDirty;
    }

    /// <summary>
    /// Removes the specified category of the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <param name="iCat">The category index.</param>
    /// <returns><c>true</c> if the category was removed successfully; otherwise, <c>false</c>.</returns>
    public bool RemoveVariableCategory(int iVar, int iCat)
    {
        if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
        if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();
        // Dependency category lists are not renumbered when a category is removed.
        lstVariables[iVar].RemoveCategory(iCat);
        SetDirty();
        return bIsDirty;
    }

    /// <summary>
    /// Gets whether the table has any variable dependencies.
    /// </summary>
    public bool DoDependenciesExist
    {
        get
        {
            return lstDependencies.Count > 0;
        }
    }

    /// <summary>
    /// Each dependent variable appears once, since DoesDependencyExist throws if there are
    /// duplicates.
    /// </summary>
    public IEnumerable<int> VariablesWithDependencies => lstDependencies.Select(d => d.Variable1);

    /// <summary>
    /// Gets the dependency for the specified variable.
    /// </summary>
    /// <param name="iVar1">The dependent variable index.</param>
    /// <param name="iVar2">The influencing variable index.</param>
    /// <param name="aiCategories">The influencing categories.</param>
    public void GetDependency(int iVar1, ref int iVar2, ref int[] aiCategories)
    {
        // The existence check runs first, so Single below always sees exactly one match.
        if (!DoesDependencyExist(iVar1)) throw new Exception("There is no dependency for the specified variable");
        var result = lstDependencies.Where(d => d.Variable1 == iVar1).Single();

        iVar2 = result.Variable2;
        aiCategories = result.Categories;
    }

    /// <summary>
    /// Gets the influencing variable for the specified dependent variable.
    /// </summary>
    /// <param name="iVar1">The dependent variable index.</param>
    /// <returns>The influencing variable index.</returns>
    public int GetDependencyVariable(int iVar1)
    {
        if (!DoesDependencyExist(iVar1)) throw new Exception("There is no dependency for the specified variable");
        return lstDependencies.Where(d => d.Variable1 == iVar1).Single().Variable2;
    }

    /// <summary>
    /// Gets the influencing categories for the specified dependent variable.
    /// </summary>
    /// <param name="iVar1">The dependent variable index.</param>
    /// <returns>The influencing categories.</returns>
    public int[] GetDependencyCategories(int iVar1)
    {
        if (!DoesDependencyExist(iVar1)) throw new Exception("There is no dependency for the specified variable");
        return lstDependencies.Where(d => d.Variable1 == iVar1).Single().Categories;
    }

    /// <summary>
    /// Sets the dependency for the specified variable.
    /// </summary>
    /// <param name="iVar1">The dependent variable index.</param>
    /// <param name="iVar2">The influencing variable index.</param>
    /// <param name="aiCategories">The influencing categories.</param>
    /// <returns><c>true</c> if the table is dirty; otherwise, <c>false</c>.</returns>
    public bool SetDependency(int iVar1, int iVar2, int[] aiCategories)
    {
        // At most one dependency may exist per dependent variable. An existing one is updated in
        // place instead of a second one being added.
        if (DoesDependencyExist(iVar1))
        {
            int iDependency = lstDependencies.FindIndex(delegate(VariableDependency d) { return d.Variable1 == iVar1; });
            // The event and dirty flag fire only when the influencing variable or the categories
            // differ. Categories are compared by order, so {1,2} and {2,1} count as different.
            if (iVar1 != lstDependencies[iDependency].Variable1 || iVar2 != lstDependencies[iDependency].Variable2 || !lstDependencies[iDependency].Categories.SequenceEqual(aiCategories))
            {
                lstDependencies[iDependency].Variable1 = iVar1;
                lstDependencies[iDependency].Variable2 = iVar2;
                // The caller's array is stored by reference, not copied.
                lstDependencies[iDependency].Categories = aiCategories;
                SetDirty();
                eventVariableDependencyChanged?.Invoke(iVar1);
            }
        }
        else
        {
            lstDependencies.Add(new VariableDependency { Variable1 = iVar1, Variable2 = iVar2, Categories = aiCategories });
            SetDirty();
            eventVariableDependencyChanged?.Invoke(iVar1);
        }
        return bIsDirty;
    }

    /// <summary>
    /// Removes the dependency for the specified variable.
    /// </summary>
    /// <param name="iVar">The dependent variable index.</param>
    /// <returns><c>true</c> if the table is dirty; otherwise, <c>false</c>.</returns>
    public bool RemoveDependency(int iVar)
    {
        // The change event is raised even when nothing was removed, but the dirty flag is set only
        // on an actual removal.
        if (lstDependencies.RemoveAll(delegate(VariableDependency d) { return d.Variable1 == iVar; }) > 0)
        {
            SetDirty();
        }
        if (eventVariableDependencyChanged != null)
        {
            eventVariableDependencyChanged(iVar);
        }
        return bIsDirty;
    }

    /// <summary>
    /// Gets whether a dependency exists for the specified variable.
    /// </summary>
    /// <param name="iVar">The variable index.</param>
    /// <returns><c>true</c> if a depedency exists; otherwise <c>false</c>.</returns>
    /// <exception cref="System.Exception">There were multiple dependencies for the variable.</exception>
    public bool DoesDependencyExist(int iVar)
    {
        // Counts the matches: 0 gives false, 1 gives true, and any more is an error.
        var query = lstDependencies.Where(d => d.Variable1 == iVar);
        if (query.Count() == 0) return false;
        if (query.Count() == 1) return true;
        throw new Exception("Multiple dependencies have been found for this variable.");
    }

    /// <summary>
    /// Builds the initial variable table based on the specified data file.
    /// </summary>
    /// <param name="strDataFile">The path of the data file.</param>
    /// <param name="locale">The current culture.</param>
    public void BuildVariableTable(string strDataFile, System.Globalization.CultureInfo locale)
    {
        // Get the variable counts.
        int[] aiVariableCounts = null;
        MbcVariableType[] aiVariableTypes = null;
        string[] sLabel = null;

        // Gives one category count and one type per variable, and optionally labels in the same
        // order.
        DataFile.BuildVariableTable(strDataFile, locale, ref aiVariableCounts, ref aiVariableTypes, ref sLabel);

        // Existing dependencies are cleared too, since their indices would not match the new
        // variables.
        lstDependencies.Clear();
        lstVariables.Clear();
        for (int iVar = 0; iVar < aiVariableCounts.Length; iVar++)
        {
            string strLabel = string.Format("Variable {0}", iVar + 1);
            // When the file supplies no labels, names default to "Variable 1", "Variable 2" and so
            // on.
            if (sLabel != null) { strLabel = sLabel[iVar]; }

            Variable var = new Variable(strLabel, aiVariableTypes[iVar]);
            for (int iCat = 0; iCat < aiVariableCounts[iVar]; iCat++)
            {
                // Placeholder categories start as "Category 1" and up, with value 0 and no
                // offstate.
                var.AddCategory(new VariableCategory { Label = string.Format("Category {0}", iCat + 1), Value = 0.0, Offstate = false });
            }

            // Goes through AddVariable, so the table is marked dirty. No label or type events are
            // raised.
            this.AddVariable(var);
        }
    }

    #region ISupportDirtyEvents Members

    public event DirtyEventHandler DirtyChanged;

    [XmlIgnore]
    public bool IsDirty
    {
        get { return bIsDirty; }
    }

    /// <summary>
    /// This always sets the flag to true and then notifies, even when it was already true.
    /// </summary>
    public void SetDirty()
    {
        bool bOldState = true;
        bIsDirty = bOldState;
        if (this.DirtyChanged is not null)
            DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
    }

    /// <summary>
    /// Called after a save or load so that the table stops reporting unsaved changes.
    /// </summary>
    public void ClearDirty()
    {
        bIsDirty = false;
        if (this.DirtyChanged != null)
        {
            DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }
    }

    #endregion ISupportDirtyEvents Members

    #region ISupportErrorQueries Members
    public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> options = null)
    {
        var queryResult = new ErrorQueryResultList();
        // An empty table is reported as a single error, and no per-variable checks run.
        if (VariableCount > 0)
        {
            foreach (var variable in Variables)
            {
                switch (variable.VariableType)
                {
                    case MbcVariableType.Independent:
                    case MbcVariableType.Dependent:
                        // Dependent variables are checked with the same two-category minimum as
                        // categorical ones, though the message says Categorical.
                        if (variable.CategoryCount < 2)
                        {
                            queryResult.Add(ErrorQueryResultType.Error, "Error: '" + variable.Label + "' [Categorical] requires at least two categories to be defined.");
                        }
                        break;
                    case MbcVariableType.IndependentContinuous:
                        // Continuous variables are not checked for categories and produce only an
                        // information entry.
                        queryResult.Add(ErrorQueryResultType.Information, "Info: '" + variable.Label + "' is set to continuous.");
                        break;
                }
            }
        }
        else
        {
            queryResult.Add(ErrorQueryResultType.Error, "Error: There are no defined variables.");
        }

        // Dependency checks run even when there are no variables, in which case every dependency
        // is out of range.
        for (int iVariable = 0; iVariable < DependencyCount; iVariable++)
        {
            // The Dependencies property copies the list on every access inside this loop.
            var dependency = Dependencies[iVariable];
            if (dependency.Variable1 < 0 || dependency.Variable1 >= VariableCount || dependency.Variable2 < 0 || dependency.Variable2 >= VariableCount)
            {
                // The condition number counts from 1. For example, with 3 variables, a second
                // dependency that refers to index 3 gives "condition #2".
                queryResult.Add(ErrorQueryResultType.Warning, string.Format("Warning: Ignoring variable condition #{0} because one of the variables does not exist.", iVariable + 1));
            }
        }
        return queryResult;
    }

    #endregion ISupportErrorQueries Members
}
