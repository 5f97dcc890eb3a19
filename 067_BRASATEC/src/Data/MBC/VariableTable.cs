/*
 * Holds the editable list of variables and their conditional dependencies. Index-based getters and
 * setters validate indices, change the shared Variable and VariableCategory objects, and mark the
 * table dirty. Each mutating method returns the table-wide dirty flag rather than whether that
 * call changed anything. Label, type and off-state changes, dependency updates and dependency
 * removals also raise their own events, whose add accessors ignore a handler that is already
 * attached. BuildVariableTable fills the table from a data file with default names, and
 * QueryErrors checks the result for too few categories and dependencies pointing at missing
 * variables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;

using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.MBC
{
  /// <summary>
  /// A VariableTable contains the variables and their respective categories and values seen in a questionnaire data file as well as
  /// dependency relationships between variables.  MBC offers the user the opportunity to create or modify the variable table to
  /// describe what kind of data their contain in the questionnaire data file.
  /// 
  /// MBC changes the values of the categories according to both what variable category the user said was selected as well the choices
  /// the user makes in the interview.
  /// </summary>

  public class VariableTable : IVariableInfo, ISupportDirtyEvents, ISupportErrorQueries
  {
    /// <summary>
    /// Dependencies refer to variables by their position in this list.
    /// </summary>
    protected List<Variable> lstVariables = new List<Variable>();
    protected List<VariableDependency> lstDependencies = new List<VariableDependency>();
    private bool bIsDirty;

    [XmlElement("Variable")]
    public Variable[] Variables
    {
      get { return lstVariables.ToArray(); }
      // Assigning null leaves the table with no variables; otherwise the array is copied into a
      // new list.
      set { lstVariables.Clear(); if (value != null) lstVariables = new List<Variable>(value); }
    }

    [XmlElement("ConditionalDependency")]
    public VariableDependency[] Dependencies
    {
      get { return lstDependencies.ToArray(); }
      set { lstDependencies.Clear(); if (value != null) lstDependencies = new List<VariableDependency>(value); }
    }

    [XmlIgnore]
    public Variable this[int iIdx] { get { return lstVariables[iIdx]; } set { lstVariables[iIdx] = value; } }

    [XmlIgnore]
    public bool VariableCategoryValuesInitialized
    {
      get
      {
        // All-or-none rule: with three variables of which two have non-zero category values this
        // throws. With none it returns false, and with all three it returns true.
        var count = 0;
        for (int i = 0; i < lstVariables.Count; i++)
        {
          if (this[i].CategoryValuesInitialized)
            count++;
        }
        if (count != 0 && count != lstVariables.Count)
        {
          throw new Exception("Some variables have initialized category values while others do not.");
        }
        return count > 0;
      }
    }

    [XmlIgnore]
    public bool VariableLabelsInitialized
    {
      get
      {
        // Same all-or-none rule as above, counting variables that have a non-empty label.
        var count = 0;
        for (int i = 0; i < lstVariables.Count; i++)
        {
          if (this[i].Label != null && this[i].Label.Length > 0)
            count++;
        }
        if (count != 0 && count != lstVariables.Count)
        {
          throw new Exception("Some variables have initialized labels while others do not.");
        }
        return count > 0;
      }
    }

    [XmlIgnore]
    public int DependencyCount { get { return lstDependencies.Count; } }

    public VariableTable()
      : base()
    {

    }

    //
    // Events
    //
    private event EventHandler eventVariableLabelChanged;
    public event EventHandler VariableLabelChanged
    {
      add
      {
        // Attaching the same handler twice subscribes it only once; removal has no such check.
        if (eventVariableLabelChanged == null || !eventVariableLabelChanged.GetInvocationList().Contains(value))
          eventVariableLabelChanged += value;
      }
      remove { eventVariableLabelChanged -= value; }
    }

    private event VariableTypeChangedHandler eventVariableTypeChanged;
    public event VariableTypeChangedHandler VariableTypeChanged
    {
      add
      {
        if (eventVariableTypeChanged == null || !eventVariableTypeChanged.GetInvocationList().Contains(value))
          eventVariableTypeChanged += value;
      }
      remove { eventVariableTypeChanged -= value; }
    }

    private event VariableOffstateChangedHandler eventVariableOffstateChanged;
    public event VariableOffstateChangedHandler VariableOffstateChanged
    {
      add
      {
        if (eventVariableOffstateChanged == null || !eventVariableOffstateChanged.GetInvocationList().Contains(value))
          eventVariableOffstateChanged += value;
      }
      remove { eventVariableOffstateChanged -= value; }
    }

    private event VariableDependencyChangedHandler eventVariableDependencyChanged;
    public event VariableDependencyChangedHandler VariableDependencyChanged
    {
      add
      {
        if (eventVariableDependencyChanged == null || !eventVariableDependencyChanged.GetInvocationList().Contains(value))
          eventVariableDependencyChanged += value;
      }
      remove { eventVariableDependencyChanged -= value; }
    }

    //
    // Methods
    //
    [XmlIgnore]
    public int VariableCount { get { return lstVariables.Count; } }

    public string GetVariableLabel(int iVar)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
      return lstVariables[iVar].Label;
    }

    public IEnumerable<string> GetVariableLabels()
    {
      return lstVariables.Select(v => v.Label);
    }

    public int GetVariableIndex(string strLabel)
    {
      try
      {
        // Pairs each variable with its position and returns the first exact label match. First
        // throws when nothing matches, and the catch turns that into -1.
        return (lstVariables.Select((v, i) => new { Label = v.Label, Index = i }).First(x => x.Label == strLabel)).Index;
      }
      catch
      {
        return -1;
      }
    }

    public bool SetVariableLabel(int iVar, string strLabel)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();

      // The label is stored trimmed. Only a change in the trimmed text sets dirty and raises the
      // event.
      if (strLabel.Trim() != lstVariables[iVar].Label)
      {
        lstVariables[iVar].Label = strLabel.Trim();
        SetDirty();

        if (eventVariableLabelChanged != null)
          eventVariableLabelChanged(this, EventArgs.Empty);
      }

      // This is the table's overall dirty flag, so it can be true even when this call changed
      // nothing.
      return bIsDirty;
    }

    public string GetVariableInfoString(int iVar)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();

      String strInfo = lstVariables[iVar].Label;
      switch (lstVariables[iVar].VariableType)
      {
        case VariableType.Independent:
        case VariableType.Dependent:
          // Example: a categorical variable labelled Age with three categories gives "Age [x, 3
          // categories]", where x comes from ToDescription on the type.
          return String.Format("{0} [{1}, {2} categories]",
            strInfo,
            lstVariables[iVar].VariableType.ToDescription(),
            GetVariableCategoryCount(iVar));

        case VariableType.IndependentContinuous:
          return String.Format("{0} [{1}]",
            strInfo,
            lstVariables[iVar].VariableType.ToDescription());

        default:
          // Any type other than the three handled above ends here.
          throw new Exception("The attribute coding method is invalid.");
      }
    }

    /// <summary>
    /// Gets the variable type index of the variable specified by iVar.
    /// </summary>
    /// <param name="iVar">Variable identifier</param>
    /// <returns>Variable type index of variable 'iVar'</returns>
    /// <remarks>
    /// Possible variable types are:
    /// 
    /// 0: Independent Categorical
    /// 1: Dependent Categorical
    /// 2: Independent continuous
    /// 
    /// Dependent variable types cannot currently be extracted from openied data files.
    /// </remarks>
    public VariableType GetVariableType(int iVar)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();

      return lstVariables[iVar].VariableType;
    }

    public bool SetVariableType(int iVar, VariableType type)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();

      if (type != lstVariables[iVar].VariableType)
      {
        lstVariables[iVar].VariableType = type;
        SetDirty();

        if (eventVariableTypeChanged != null)
          eventVariableTypeChanged(iVar, type);
      }

      return bIsDirty;
    }

    public IEnumerable<int> DependentVariables
    {
      get
      {

        // Pairs each variable with its index before filtering, so the result is positions rather
        // than objects. The query is evaluated again each time it is enumerated.
        return lstVariables.Select((v, i) => new { Var = v, Index = i })
          .Where(x => x.Var.VariableType == VariableType.Dependent)
          .Select(x => x.Index);
      }
    }


    public bool AddVariable(Variable var)
    {
      lstVariables.Add(var);
      SetDirty();
      return bIsDirty;
    }
    public bool AddVariable(String strLabel, VariableType enumVarType)
    {
      return AddVariable(new Variable(strLabel, enumVarType));
    }

    /// <summary>
    /// Removes the variable specified by iVar from the collection of variables.
    /// </summary>
    /// <param name="iVar">The index of the variable (zero-indexed)</param>
    /// <returns></returns>
    public bool RemoveVariable(int iVar)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();

      // Later variables move down one index.
      lstVariables.RemoveAt(iVar);
      SetDirty();
      return bIsDirty;
    }

    public bool SetVariableTable(VariableTable table)
    {
      if (table != null)
      {
        // Copies the other table's lists; the variable and dependency objects in them are
        // shared, not cloned.
        this.lstVariables = new List<Variable>(table.lstVariables);
        this.lstDependencies = new List<VariableDependency>(table.lstDependencies);
        SetDirty();
      }
      return bIsDirty;
    }

    /// <summary>
    /// These getters do no range checks of their own, so a bad index fails inside the list indexer.
    /// </summary>
    public int GetVariableCategoryCount(int iVar)
    {
      return lstVariables[iVar].CategoryCount;
    }

    public string GetVariableCategoryLabel(int iVar, int iCat)
    {
      return lstVariables[iVar][iCat].Label;
    }

    public IEnumerable<string> GetVariableCategoryLabels(int iVar)
    {
      return lstVariables[iVar].Categories.Select(c => c.Label);
    }

    public bool SetVariableCategoryLabel(int iVar, int iCat, String strLabel)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
      if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();

      if (strLabel.Trim() != lstVariables[iVar][iCat].Label)
      {
        lstVariables[iVar][iCat].Label = strLabel.Trim();
        SetDirty();
      }

      return bIsDirty;
    }

    public double GetVariableCategoryValue(int iVar, int iCat)
    {
      return lstVariables[iVar][iCat].Value;
    }

    public IEnumerable<double> GetVariableCategoryValues(int iVar)
    {
      return lstVariables[iVar].Categories.Select(c => c.Value);
    }

    public bool SetVariableCategoryValue(int iVar, int iCat, double dValue)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
      if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();

      // This is an exact double comparison, so any different value marks the table dirty.
      if (dValue != lstVariables[iVar][iCat].Value)
      {
        lstVariables[iVar][iCat].Value = dValue;
        SetDirty();
      }

      return bIsDirty;
    }

    public bool GetVariableCategoryOffstate(int iVar, int iCat)
    {
      return lstVariables[iVar][iCat].Offstate;
    }

    /// <summary>
    /// Gets the offstate for a given variable
    /// </summary>
    /// <param name="iVar">The index of the variable (zero-indexed)</param>
    /// <returns>The index of the offstate of that variable</returns>
    public int GetVariableCategoryOffstate(int iVar)
    {
      // Returns the lowest category flagged as off-state, or -1 when none is. If several are
      // flagged, only the first is reported.
      for (int i = 0; i < lstVariables[iVar].CategoryCount; i++)
      {
        if (lstVariables[iVar][i].Offstate)
          return i;
      }
      //Offstate is unmarked.
      return -1;
    }

    public bool SetVariableCategoryOffstate(int iVar, int iCat, bool bOffstate)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
      if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();

      if (bOffstate != lstVariables[iVar][iCat].Offstate)
      {
        lstVariables[iVar][iCat].Offstate = bOffstate;
        SetDirty();

        if (eventVariableOffstateChanged != null)
          eventVariableOffstateChanged(iVar, iCat, bOffstate);
      }

      return bIsDirty;
    }

    public bool AddVariableCategory(int iVar, String strLabel, double dValue, bool bOffstate)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();

      // The new category is appended after the existing ones, and no event is raised.
      lstVariables[iVar].AddCategory(new VariableCategory() { Label = strLabel, Value = dValue, Offstate = bOffstate });
      SetDirty();
      return bIsDirty;
    }

    public bool RemoveVariableCategory(int iVar, int iCat)
    {
      if (iVar < 0 || iVar >= VariableCount) throw new ArgumentException();
      if (iCat < 0 || iCat >= lstVariables[iVar].CategoryCount) throw new ArgumentException();

      lstVariables[iVar].RemoveCategory(iCat);
      SetDirty();
      return bIsDirty;
    }

    public bool DoDependenciesExist { get { return lstDependencies.Count > 0; } }

    public IEnumerable<int> VariablesWithDependencies
    {
      // Yields one entry per dependency, in list order.
      get { return lstDependencies.Select(d => d.Variable1); }
    }

    public void GetDependency(int iVar1, ref int iVar2, ref int[] aiCategories)
    {
      if (!DoesDependencyExist(iVar1))
        throw new Exception("There is no dependency for the specified variable");

      // DoesDependencyExist has already thrown for zero or several matches, so exactly one remains
      // for Single.
      var d = lstDependencies.Where(d1 => d1.Variable1 == iVar1).Single();
      iVar2 = d.Variable2;
      // The caller receives the stored array itself, not a copy.
      aiCategories = d.Categories;
    }

    public int GetDependencyVariable(int iVar1)
    {
      if (!DoesDependencyExist(iVar1))
        throw new Exception("There is no dependency for the specified variable");

      return lstDependencies.Where(d1 => d1.Variable1 == iVar1).Single().Variable2;
    }

    public int[] GetDependencyCategories(int iVar1)
    {
      if (!DoesDependencyExist(iVar1))
        throw new Exception("There is no dependency for the specified variable");

      return lstDependencies.Where(d1 => d1.Variable1 == iVar1).Single().Categories;
    }

    public bool SetDependency(int iVar1, int iVar2, int[] aiCategories)
    {
      // There is at most one dependency per first variable: an existing one is updated in place,
      // and a new one is appended.
      if (DoesDependencyExist(iVar1))
      {
        var index = lstDependencies.FindIndex(d => d.Variable1 == iVar1);
        // The index was found by Variable1, so only the second variable or the category sequence
        // can differ here. SequenceEqual compares element by element, in order.
        if (iVar1 != lstDependencies[index].Variable1
          || iVar2 != lstDependencies[index].Variable2
          || !Enumerable.SequenceEqual(lstDependencies[index].Categories, aiCategories))
        {
          lstDependencies[index].Variable1 = iVar1;
          lstDependencies[index].Variable2 = iVar2;
          lstDependencies[index].Categories = aiCategories;
          SetDirty();

          if (eventVariableDependencyChanged != null)
            eventVariableDependencyChanged(iVar1);
        }
      }
      else
      {
        // Adding a new dependency marks the table dirty but raises no dependency-changed event.
        VariableDependency dep = new VariableDependency();
        dep.Variable1 = iVar1;
        dep.Variable2 = iVar2;
        dep.Categories = aiCategories;
        lstDependencies.Add(dep);
        SetDirty();
      }

      return bIsDirty;
    }

    public bool RemoveDependency(int iVar)
    {
      // Removes every dependency whose first variable matches. Dirty is set only if at least one
      // was removed.
      if (lstDependencies.RemoveAll(
        delegate(VariableDependency d)
        {
          return d.Variable1 == iVar;
        }) > 0)
        SetDirty();

      // The event fires whether or not anything was removed.
      if (eventVariableDependencyChanged != null)
        eventVariableDependencyChanged(iVar);

      return bIsDirty;
    }

    public bool DoesDependencyExist(int iVar)
    {
      // Counts the matches on the first variable: none gives false, one gives true, and more than
      // one throws. Every getter and setter that calls this passes that exception on.
      var listDepends = lstDependencies.Where(d1 => d1.Variable1 == iVar);
      if (listDepends.Count() == 0)
        return false;
      if (listDepends.Count() == 1)
        return true;

      throw new Exception("Multiple dependencies have been found for this variable.");
    }

    //
    // Methods
    //
    public void BuildVariableTable(string strDataFile, CultureInfo locale)
    {
      int[] aiNumCats = null;
      VariableType[] types = null;
      string[] aiLabels = null;
      // DataFile fills three parallel arrays, one entry per variable: category count, type and
      // label. When the labels array comes back null, default names are used.
      DataFile.BuildVariableTable(strDataFile, locale, ref aiNumCats, ref types, ref aiLabels);

      // Both lists are cleared before rebuilding, so no earlier variable or dependency survives.
      lstDependencies.Clear();
      lstVariables.Clear();

      for (int iVars = 0; iVars < aiNumCats.Length; iVars++)
      {
        // Example: category counts {2,3} with no labels give "Variable 1" with two categories and
        // "Variable 2" with three. The categories are named "Category 1" onward, all with value
        // 0.0 and no off-state.
        String strLabel = "Variable " + (iVars + 1);
        if (aiLabels != null) strLabel = aiLabels[iVars];
        
        Variable vari = new Variable(strLabel, types[iVars]);

        for (int iCats = 0; iCats < aiNumCats[iVars]; iCats++)
        {
          VariableCategory cat = new VariableCategory();
          cat.Label = "Category " + (iCats + 1);
          cat.Value = 0.0;
          cat.Offstate = false;
          vari.AddCategory(cat);
        }

        // Each AddVariable call sets dirty and fires DirtyChanged, so a rebuild raises that event
        // once per variable.
        this.AddVariable(vari);
      }
    }

    //
    // ISupportDirtyEvents
    //
    private DirtyEventHandler eventDirtyChanged;
    public event DirtyEventHandler DirtyChanged
    {
      add { eventDirtyChanged += value; }
      remove { eventDirtyChanged -= value; }
    }

    [XmlIgnore]
    public bool IsDirty { get { return bIsDirty; } }

    public void SetDirty()
    {
      // newDirty is always true here, so listeners always receive Dirty, even when the table was
      // already dirty.
      var newDirty = (bIsDirty = true);
      if (eventDirtyChanged != null)
        eventDirtyChanged(this, newDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
    }

    public void ClearDirty()
    {
      // Likewise always NotDirty, raised even when the table was already clean.
      var newDirty = bIsDirty = false;
      if (eventDirtyChanged != null)
        eventDirtyChanged(this, newDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
    }



    public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
    {
      var theQuery = new ErrorQueryList();

      // Categorical variables need at least two categories, while continuous ones only add an
      // information entry.
      if (this.VariableCount > 0)
      {
        foreach (var var in this.Variables)
        {
          switch (var.VariableType)
          {
            case VariableType.Independent:
            case VariableType.Dependent:
              if (var.CategoryCount < 2)
                theQuery.Add("Error: '{0}' [Categorical] requires at least two categories to be defined.", var.Label);
              break;
            case VariableType.IndependentContinuous:
              theQuery.Add(ErrorQueryType.Information, "Info: '{0}' is set to continuous.", var.Label);
              break;
          }
        }
      }
      else
      {
        theQuery.Add("Error: There are no defined variables.");
      }

      // Dependency numbers in messages are 1-based. A dependency with either index outside the
      // variable list produces a warning rather than an error.
      for (var i = 0; i < this.DependencyCount; i++)
      {
        var vari = this.Dependencies[i];
        if (vari.Variable1 < 0 || vari.Variable1 >= this.VariableCount ||
          vari.Variable2 < 0 || vari.Variable2 >= this.VariableCount)
          theQuery.Add(ErrorQueryType.Warning, "Warning: Ignoring variable condition #{0} because one of the variables does not exist.", i + 1);
      }

      return theQuery;
    }
  }
}
