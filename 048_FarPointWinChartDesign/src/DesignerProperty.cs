using System;
using System.Reflection;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// Reads and writes a public property of a designer or wizard form found by name, as the form
  /// type is only known at run time.
  /// </summary>
  internal static class DesignerProperty
  {
    /// <summary>
    /// Sets the property of the form; a form without such a property is left as it is.
    /// </summary>
    public static void Write(object form, string name, object value)
    {
      PropertyInfo property = form.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
      if (property != null && property.CanWrite)
      {
        property.SetValue(form, value, null);
      }
    }

    /// <summary>
    /// Gets the property of the form, or null when it has none.
    /// </summary>
    public static object Read(object form, string name)
    {
      PropertyInfo property = form.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
      if (property != null && property.CanRead)
      {
        return property.GetValue(form, null);
      }
      return null;
    }
  }
}
