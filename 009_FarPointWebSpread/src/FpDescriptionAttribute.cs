/*
 * Supplies designer description text by looking its ID up in the FarPoint.Web.Spread.Description
 * string resources of the assembly holding RalraNo, and resolves the ID again each time
 * Description is read.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Reflection;


namespace FarPoint.Web.Spread
{
    [AttributeUsage(AttributeTargets.All)]
    internal class FpDescriptionAttribute : DescriptionAttribute
    {
        private string descID;

        static ResourceManager manager = new ResourceManager("FarPoint.Web.Spread.Description", typeof(RalraNo).Assembly);

        public FpDescriptionAttribute(string id)
        {
            descID = id;
        }

        public override string Description
        {
            get
            {
                String desc = null;

                if (manager != null)
                {
                    desc = manager.GetString(descID);
                }

                // GetString returns null for an ID it does not find, so an unknown ID shows as an
                // empty description rather than null.
                if (desc == null)
                    return string.Empty;
                else
                    return desc;
            }

        }

    }
}
