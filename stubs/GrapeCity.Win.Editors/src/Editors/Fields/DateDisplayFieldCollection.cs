// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateDisplayFieldCollection: a date editor's shown layout.
using System.Collections.ObjectModel;

namespace GrapeCity.Win.Editors.Fields
{
    public class DateDisplayFieldCollection : Collection<DateDisplayField>
    {
        public void AddRange(DateDisplayField[] fields)
        {
            foreach (var field in fields)
            {
                Add(field);
            }
        }
    }
}
