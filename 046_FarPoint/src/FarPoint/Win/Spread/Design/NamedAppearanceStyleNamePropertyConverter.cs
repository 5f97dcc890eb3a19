using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Lets the cell style name of a named appearance style be typed or picked from the named styles
    /// of the spread controls being designed (their NamedStyles property).
    /// </summary>
    internal class NamedAppearanceStyleNamePropertyConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// A name that is not listed is accepted too: the style may be added later.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList names = new ArrayList();
            if (context != null && context.Container != null)
            {
                foreach (IComponent component in context.Container.Components)
                {
                    PropertyInfo property = component.GetType().GetProperty("NamedStyles", BindingFlags.Instance | BindingFlags.Public);
                    NamedStyleCollection styles = property == null ? null : property.GetValue(component, null) as NamedStyleCollection;
                    if (styles == null)
                        continue;
                    foreach (NamedStyle style in styles)
                    {
                        if (style.Name != null && !names.Contains(style.Name))
                            names.Add(style.Name);
                    }
                }
            }
            names.Sort();
            return new StandardValuesCollection(names);
        }
    }
}
