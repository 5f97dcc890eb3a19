using System;
using System.Drawing;
using System.Reflection;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The menu icons embedded beside a type: the image of key K is the resource "&lt;namespace of the type&gt;.Icons.K.png",
    /// given at the size asked for.
    /// </summary>
    internal class ImageLoader
    {
        private readonly Assembly assembly;
        private readonly string prefix;

        public ImageLoader(Type type)
        {
            this.assembly = type.Assembly;
            this.prefix = type.Namespace + ".Icons.";
        }

        /// <summary>The icon of the key at size x size pixels; null when there is no such icon.</summary>
        public Image GetImage(string key, int size)
        {
            using (Bitmap image = DPIUtils.GetBitmap(this.assembly, this.prefix + key + ".png"))
            {
                return image == null ? null : new Bitmap(image, size, size);
            }
        }

        /// <summary>The icon of the key at size x size pixels; an empty (transparent) image when there is no such icon.</summary>
        public Bitmap CreateChecked(string key, int size)
        {
            return (Bitmap)this.GetImage(key, size) ?? new Bitmap(size, size);
        }
    }
}
