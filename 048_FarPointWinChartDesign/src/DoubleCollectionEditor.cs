/*
 * Collection editor for a DoubleCollection that hides the editor button when the collection is
 * bound to a data source. Unbound collections, and calls made without a context or property
 * descriptor, fall back to the base style.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// This class defines the UI visual editor for double collection.
    /// </summary>
    public class DoubleCollectionEditor : CollectionEditor
    {

        public DoubleCollectionEditor(Type type)
            : base(type)
        {
        }
        /// <summary>
        /// GetEditStyle
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a descriptor the property value cannot be read, so the base style is
            // returned.
            if (context == null || context.PropertyDescriptor == null)
            {
                return base.GetEditStyle(context);
            }

            DoubleCollection series = context.PropertyDescriptor.GetValue(context.Instance) as DoubleCollection;

            // A non-null DataSource gives None, so the property grid offers no button to edit the
            // values by hand.
            if (series != null && series.DataSource != null)
            {
                return UITypeEditorEditStyle.None;
            }
            return base.GetEditStyle(context);
        }
    }
}
