using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Lets the property grid pick the control's shortcut menu among the context menu strips of the
/// form being designed (or none).
/// </summary>
internal class ContextMenuTypeConverter : ReferenceConverter
{
    public ContextMenuTypeConverter()
        : base(typeof(ContextMenuStrip))
    {
    }
}
