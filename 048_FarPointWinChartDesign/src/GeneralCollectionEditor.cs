/*
 * Collection editor that lists each item by its runtime type name, stripping the Win or Web chart
 * namespace prefix.
 */
using System.ComponentModel.Design;

namespace FarPoint.Win.Chart.Design
{
    public class GeneralCollectionEditor : CollectionEditor
    {
        public GeneralCollectionEditor(System.Type type) : base(type)
        {
        }

        protected override string GetDisplayText(object value)
        {
            string newstr = value.GetType().ToString();

            // For example, FarPoint.Win.Chart.PieSeries displays as PieSeries; other namespaces
            // keep the full name.
            if (newstr.Contains("FarPoint.Win.Chart."))
                return newstr.Replace("FarPoint.Win.Chart.", "");
            else if (newstr.Contains("FarPoint.Web.Chart."))
                return newstr.Replace("FarPoint.Web.Chart.", "");
            else
                return newstr;
        }
    }
}
