/*
 * Supplies property descriptions through a DescriptionAttribute whose text is read from one of two
 * resource tables at the moment Description is requested. The id names the entry, and the thisDll
 * flag picks either this designer assembly's table or the table in the assembly that defines
 * RalraNo.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;
    using System.ComponentModel;
    using System.Resources;

    [AttributeUsage(AttributeTargets.All)]
    internal class FpDescriptionAttribute : DescriptionAttribute
    {
        private static readonly ResourceManager manager =
            new ResourceManager("FarPoint.Web.Spread.Description", typeof(RalraNo).Assembly);
        private static readonly ResourceManager designer_manager = 
            new ResourceManager("FarPoint.Web.Spread.Design4.Description", typeof(DesignerForm).Assembly);

        private readonly string descID;
        /// <summary>
        /// Defaults to false, so the one-argument constructor reads from the RalraNo assembly's
        /// table.
        /// </summary>
        private readonly bool thisDll;

        public FpDescriptionAttribute(string id)
        {
            this.descID = id;
        }
        public FpDescriptionAttribute(string id, bool thisDll)
        {
            this.descID = id;
            this.thisDll = thisDll;
        }

        public override string Description
        {
            get
            {
                string value = null;
                if (thisDll)
                {
                    if (designer_manager != null)
                        value = designer_manager.GetString(this.descID);
                }
                else
                {
                    if (manager != null)
                        value = manager.GetString(this.descID);
                }

                // If the id has no entry, the description becomes an empty string rather than
                // null.
                return value != null ? value : string.Empty;
            }
        }
    }

}
