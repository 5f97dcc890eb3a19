/*
 * Supplies toolbox entries as a map from name to type, gives their toolbox bitmaps and creates an
 * entry by name. Derived classes fill the map through GetToolboxItemTypes, which the other members
 * read through GetToolboxItems.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread.Design;
using GrapeCity.Licenses;

#nullable enable
namespace FarPoint.Win.Spread
{
  internal abstract class ToolboxControlProvider<T> : ToolboxComponentBase<T>
  {
    /// <summary>
    /// Copies into a new dictionary, so callers get an empty map rather than null when no types are
    /// supplied.
    /// </summary>
    public virtual Dictionary<string, Type> GetToolboxItems()
    {
      Dictionary<string, Type> local = this.GetToolboxItemTypes();
      Dictionary<string, Type> dictionary = new Dictionary<string, Type>();
      if (local != null)
      {
        foreach (string key in local.Keys)
          dictionary.Add(key, local[key]);
      }
      return dictionary;
    }

    public virtual Dictionary<string, Type> GetToolboxItemTypes()
    {
      return (Dictionary<string, Type>) null;
    }

    public Image GetToolboxImage(Type type)
    {
      return GetImageHelper.GetInToolboxBitmapAttribute(type);
    }

    /// <summary>
    /// Matches names with ordinal, case-sensitive equality and returns default(T) when no entry
    /// matches.
    /// </summary>
    public T CreateByName(string name)
    {
      foreach (KeyValuePair<string, Type> keyValuePair in this.GetToolboxItems())
      {
        if (keyValuePair.Key == name)
          return (T) (object) PowerToolsLicenseProvider.CreateInstanceWithDesigntime(keyValuePair.Value);
      }
      return default (T);
    }
  }
}
