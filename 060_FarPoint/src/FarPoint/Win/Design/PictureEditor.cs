namespace FarPoint.Win.Design
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// PictureEditor overrides the ImageEditor to support the Picture editor
    /// </summary>
    public class PictureEditor : ImageEditor
    {
        /// <summary>
        /// Edit the value
        /// </summary>
        /// <param name="context">The ITypeDescriptorContext to use</param>
        /// <param name="provider">The IServiceProvider to use</param>
        /// <param name="value">The value</param>
        /// <returns>The new value</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The base ImageEditor works on Image, not Picture, so the Picture is unwrapped here
            // and rewrapped after editing; any other value type reaches the base editor as null.
            Image i = null;
            Image previousImage = null;
            if (value is Picture)
            {
                i = ((Picture)value).Image;
                previousImage = ((Picture)value).Image;
            }
            i = (Image)base.EditValue(context, provider, i);
            if (i != null)
            {
                // Returning the original Picture when the image is unchanged keeps its identity,
                // so cancelling the dialog does not replace the property value with a new object.
                if (i == previousImage)
                {
                    return value;
                }
                return new Picture(i);
            }
            // Clearing the image in the dialog clears the whole Picture, not just its image.
            return null;
        }
        /// <summary>
        /// Paint the value
        /// </summary>
        /// <param name="e">The PaintValueEventArgs to use</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            // The base painter only knows Image, so a new args object carries the unwrapped image
            // with the original context, graphics and bounds.
            Image val = null;
            if (e.Value is Picture)
            {
                val = ((Picture)e.Value).Image;
            }
            base.PaintValue(new PaintValueEventArgs(e.Context, val, e.Graphics, e.Bounds));
        }

    }
}
