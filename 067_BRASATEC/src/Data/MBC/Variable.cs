/*
 * Describes one questionnaire variable as a label, a type and an ordered list of categories, each
 * carrying a label, a numeric value and an off-state flag. VariableDependency links two variables
 * by index together with a category array, and compares instances by value. The XmlIgnore
 * attributes keep the indexer and derived properties out of XML serialization, so only the labels,
 * type and Categories array round-trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BRASATEC.Data.MBC
{
  public class VariableCategory
  {
    public String Label { get; set; }
    public double Value { get; set; }
    public bool Offstate { get; set; }

    public VariableCategory()
      : base()
    {
      this.Label = string.Empty;
      this.Value = 0.0;
      this.Offstate = false;
    }
  }

  public class Variable
  {
    List<VariableCategory> lstCategories = new List<VariableCategory>();

    public String Label { get; set; }
    public VariableType VariableType { get; set; }

    /// <summary>
    /// Reads return a new array, and writes copy the given array into a new list, so editing the
    /// array afterwards does not change the variable. The category objects themselves are shared.
    /// </summary>
    public VariableCategory[] Categories
    {
      get { return lstCategories.ToArray(); }
      set { lstCategories = new List<VariableCategory>(value); }
    }

    [XmlIgnore]
    public VariableCategory this[int iIndex] { get { return lstCategories[iIndex]; } set { lstCategories[iIndex] = value; } }
    [XmlIgnore]
    public int CategoryCount { get { return lstCategories.Count; } }
    [XmlIgnore]
    public bool CategoryValuesInitialized
    {
      // True as soon as any category value is non-zero. A variable with no categories, or with
      // every value at 0.0, counts as uninitialized.
      get
      {
        for (int iCat = 0; iCat < CategoryCount; iCat++)
        {
          if (this[iCat].Value != 0.0)
            return true;
        }
        return false;    //All categories have a value of zero.
      }
    }

    public Variable()
      : base()
    {
      this.Label = string.Empty;
      this.VariableType = VariableType.Independent;
    }

    public Variable(String strLabel, VariableType enumVarType)
      : base()
    {
      this.Label = strLabel;
      this.VariableType = enumVarType;
    }

    /// <summary>
    /// Stores the caller's list itself, so later changes the caller makes to that list show up in
    /// this variable.
    /// </summary>
    public Variable(String strLabel, VariableType enumVarType, List<VariableCategory> lstCategories)
      : base()
    {
      this.Label = strLabel;
      this.VariableType = enumVarType;
      this.lstCategories = lstCategories;
    }

    public void AddCategory(VariableCategory cat)
    {
      lstCategories.Add(cat);
    }

    public void RemoveCategory(int iIndex)
    {
      lstCategories.RemoveAt(iIndex);
    }

    public void RemoveAllCategories()
    {
      lstCategories.Clear();
    }
  }

  public class VariableDependency
  {
    public int Variable1 { get; set; }
    public int Variable2 { get; set; }
    public int[] Categories { get; set; }

    /// <summary>
    /// Compares field by field, including category order, so {1,2} and {2,1} are not equal.
    /// </summary>
    public static bool Equals(VariableDependency vd1, VariableDependency vd2)
    {
      if (vd1.Variable1 != vd2.Variable1)
        return false;
      if (vd1.Variable2 != vd2.Variable2)
        return false;
      if (vd1.Categories.Length != vd2.Categories.Length)
        return false;
      for (int i = 0; i < vd1.Categories.Length; i++)
      {
        if (vd1.Categories[i] != vd2.Categories[i])
          return false;
      }

      return true;
    }

    public override bool Equals(object o)
    {
      // Null or objects of other types are never equal to a dependency.
      VariableDependency other = o as VariableDependency;
      return !ReferenceEquals(other, null) && VariableDependency.Equals(this, other);
    }

    public override int GetHashCode()
    {
      // Combines the same values that Equals compares, so equal instances hash alike.
      unchecked
      {
        // Example: Variable1 2, Variable2 5 and Categories {1} give 2*31+5=67, then 67*31+1=2078.
        // Unchecked lets large values wrap instead of throwing.
        int hash = Variable1 * 31 + Variable2;
        if (Categories != null)
        {
          foreach (int c in Categories)
            hash = hash * 31 + c;
        }
        return hash;
      }
    }

    /// <summary>
    /// The reference check makes two nulls equal. One null and one instance are then reported
    /// unequal before any field comparison runs.
    /// </summary>
    public static bool operator ==(VariableDependency vd1, VariableDependency vd2)
    {
      if (ReferenceEquals(vd1, vd2))
        return true;
      if (ReferenceEquals(vd1, null) || ReferenceEquals(vd2, null))
        return false;
      return VariableDependency.Equals(vd1, vd2);
    }

    public static bool operator !=(VariableDependency vd1, VariableDependency vd2)
    {
      return !(vd1 == vd2);
    }

    public VariableDependency()
      : base()
    {

    }

    public VariableDependency(int iVar1, int iVar2, int[] aiCategories)
      : base()
    {
      this.Variable1 = iVar1;
      this.Variable2 = iVar2;
      this.Categories = aiCategories;
    }
  }
}
