/*
 * Wraps a style target of unknown type and forwards each style property to the target's public
 * instance property of the same name through reflection, so one editor can work on cell ranges,
 * columns, rows and styles alike. Each get and set looks the property up again on the target's
 * runtime type and reads or writes the target directly, so a change made through the wrapper shows
 * on the target at once.
 */
namespace FarPoint.Web.Spread
{
    using System.Drawing;
    using System.Reflection;
    using System.Web.UI.WebControls;

    /// <summary>
    /// The style settings of whatever the style editors work on - a cell range, a column, a row
    /// or a style - read and written through the target's own properties of the same names.
    /// </summary>
    internal class StyleWrapper
    {
        /// <summary>
        /// The object whose properties are read and written; it is not checked for null, so a null
        /// target fails on the first property access, when GetType is called on it.
        /// </summary>
        private readonly object _target;

        public StyleWrapper(object target)
        {
            _target = target;
        }

        public object Target
        {
            get { return _target; }
        }

        public FontInfo Font
        {
            get { return Get<FontInfo>("Font"); }
            set { Set("Font", value); }
        }

        public Color ForeColor
        {
            get { return Get<Color>("ForeColor"); }
            set { Set("ForeColor", value); }
        }

        public Color BackColor
        {
            get { return Get<Color>("BackColor"); }
            set { Set("BackColor", value); }
        }

        public HorizontalAlign HorizontalAlign
        {
            get { return Get<HorizontalAlign>("HorizontalAlign"); }
            set { Set("HorizontalAlign", value); }
        }

        public VerticalAlign VerticalAlign
        {
            get { return Get<VerticalAlign>("VerticalAlign"); }
            set { Set("VerticalAlign", value); }
        }

        public Background Background
        {
            get { return Get<Background>("Background"); }
            set { Set("Background", value); }
        }

        public Border Border
        {
            get { return Get<Border>("Border"); }
            set { Set("Border", value); }
        }

        public ICellType CellType
        {
            get { return Get<ICellType>("CellType"); }
            set { Set("CellType", value); }
        }

        public bool Locked
        {
            get { return Get<bool>("Locked"); }
            set { Set("Locked", value); }
        }

        private T Get<T>(string name)
        {
            // The value is cast to T, so a value-type property must have exactly type T; a boxed
            // value of another type throws InvalidCastException.
            return (T)Property(name).GetValue(_target, null);
        }

        private void Set(string name, object value)
        {
            Property(name).SetValue(_target, value, null);
        }

        private PropertyInfo Property(string name)
        {
            // GetProperty returns null when the target has no public instance property of that
            // name, and Get or Set then throws a NullReferenceException.
            return _target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
