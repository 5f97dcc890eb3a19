// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.NumberDisplayFieldCollection: a number editor's shown layout.
using System.Collections.ObjectModel;

namespace GrapeCity.Win.Editors.Fields
{
    public class NumberDisplayFieldCollection : Collection<NumberDisplayField>
    {
        public void AddRange(NumberDisplayField[] fields)
        {
            foreach (var field in fields)
            {
                Add(field);
            }
        }
    }
}
