using System;
using System.Text;
using System.ComponentModel;
using FarPoint.Web.Spread.Model;
using System.Web.UI;
using System.Resources;
using System.Reflection;

namespace FarPoint.Web.Spread.Extender
{
    /// <summary>
    /// Overrideable resource based property attribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    class FpDescriptionAttribute : DescriptionAttribute
    {
        private String descID;

        /// <summary>
        /// Initializes a new instance of the <see cref="FpDescriptionAttribute"/> class
        /// </summary>
        /// <param name="id">Resource id of the attributes description.</param>
        public FpDescriptionAttribute(String id)
        {
            descID = id;
        }

        /// <summary>
        /// Gets the attribute description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            get
            {
                string desc = null;

                if (manager != null)
                {
                    // GetString returns null for a missing resource ID, and that null becomes an
                    // empty description below.
                    desc = manager.GetString(descID);
                }
                
                if (desc == null)
                {
                    return string.Empty;
                }
                else
                {
                    return desc;
                }

            }
        }

        /// <summary>
        /// The resource base name has to match the embedded resource's namespace and file name in
        /// this assembly. Otherwise, every description lookup fails.
        /// </summary>
        static ResourceManager manager = new ResourceManager("FarPoint.Web.Spread.Extender.ExtenderCellTypeDescription", typeof(FpDescriptionAttribute).Assembly);
    }
}
