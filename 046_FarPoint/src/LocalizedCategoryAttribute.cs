/*
 * Supplies designer category names by looking up the key in SpreadResources.ResourceStrings2, and
 * returns an empty string when the manager is null or the key is not found.
 */
using System;
using System.ComponentModel;

[AttributeUsage(AttributeTargets.All)]
internal class LocalizedCategoryAttribute : CategoryAttribute
{
   public LocalizedCategoryAttribute(string category)
      : base(category)
   {
   }

   protected override string GetLocalizedString(string value)
   {
      string str = null;
      System.Resources.ResourceManager manager = SpreadResources.ResourceStrings2;
      if (manager != null)
         str = manager.GetString(value);

      return str ?? string.Empty;
   }
}
