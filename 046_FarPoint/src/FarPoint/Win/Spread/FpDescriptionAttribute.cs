using System;
using System.ComponentModel;
using System.Resources;

namespace FarPoint.Win.Spread
{
   [AttributeUsage(AttributeTargets.All)]
   internal class FpDescriptionAttribute : DescriptionAttribute
   {
      ResourceManager manager;
      string descID;

      public FpDescriptionAttribute(string id)
      {
         descID = id;
         manager = new ResourceManager("FarPoint.Win.Spread.Description", GetType().Assembly);
      }

      /// <summary>
      /// Looks the ID up in SpreadResources.ResourceStrings2 each time it is read, so the text
      /// follows the current resource state rather than a cached value.
      /// </summary>
      public override string Description
      {
         get
         {
            string str = null;
            System.Resources.ResourceManager manager = global::SpreadResources.ResourceStrings2;
            if (manager != null)
               str = manager.GetString(descID);

            // An unresolved ID yields an empty description, never null.
            return str ?? string.Empty;
         }
      }
   }
}
