using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Lets the parent style of a style be picked: "(none)", the built-in default styles and the
    /// named styles of the edited object except its own style, so that a style cannot become its
    /// own parent.
    /// </summary>
    public class ParentStyleNameConverter : StyleNameConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList values = new ArrayList();
            values.Add(null);
            foreach (NamedStyle style in NamedStyleCollection.DefaultStyles)
                values.Add(style.Name);
            string ownName = null;
            object instance = EditedObject(context);
            if (instance != null)
            {
                PropertyInfo property = instance.GetType().GetProperty("StyleName");
                if (property != null)
                    ownName = property.GetValue(instance, null) as string;
            }
            NamedStyleCollection styles = FindNamedStyles(context);
            if (styles != null)
            {
                foreach (NamedStyle style in styles)
                {
                    if (style.Name != ownName)
                        values.Add(style.Name);
                }
            }
            return new StandardValuesCollection(values);
        }
    }
}
