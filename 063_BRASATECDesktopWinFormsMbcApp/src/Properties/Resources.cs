/*
 * Gives typed access to two bitmaps embedded in the assembly's resources through one
 * ResourceManager, created on first use and shared by both image properties.
 */
namespace BRASATEC.Desktop.WinForms.Mbc.App.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The images the part's screens take from its resources (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    // The base name must match the embedded resource's full name, or the first
                    // lookup throws MissingManifestResourceException.
                    _resourceManager = new ResourceManager("BRASATEC.Desktop.WinForms.Mbc.App.Properties.Resources", typeof(Resources).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// Left null, lookups use the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static System.Drawing.Bitmap Logit
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logit", Culture); }
        }

        internal static System.Drawing.Bitmap HB
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("HB", Culture); }
        }
    }
}
