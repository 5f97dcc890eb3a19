// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateFieldCollection: a date editor's input layout.
using System.Collections.ObjectModel;

namespace GrapeCity.Win.Editors.Fields
{
    public class DateFieldCollection : Collection<DateField>
    {
        public void AddRange(DateField[] fields)
        {
            foreach (var field in fields)
            {
                Add(field);
            }
        }
    }
}
